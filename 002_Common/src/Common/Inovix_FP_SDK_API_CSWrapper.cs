using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Common
{
	public static class Inovix_FP_SDK_API_CSWrapper
	{
		/// <summary>
		/// ****************     PUBLIC DEFINES   *******************
		/// </summary>
		const string DllName = "Inovix.SDK.FP.API.dll";

		// Minimum data size
		public const int MINData_Size		= 16;

		// Status codes
		public const int FPAPI_OPERATION_OK			= 1;
		public const int FPAPI_OPERATION_ERROR		= -1;
		public const int FPAPI_BAD_CUSTOMERID		= -2;
		public const int FPAPI_BAD_SDKKEY			= -3;
		public const int FPAPI_BAD_SDKYEAR			= -4;
		public const int FPAPI_BAD_HARDWAREID		= -5;

		public const int FPAPI_LICENSE_NOT_INITIALIZED			= -6;
		public const int FPAPI_ERROR_IS_NOT_FMR_TEMPLATE		= -7;
		public const int FPAPI_ERROR_UNEXPECTED_VERSION			= -8;
		public const int FPAPI_ERROR_INVALID_TEMPLATE_SIZE		= -9;
		public const int FPAPI_ERROR_ONLY_ONE_NORLELIO_SUPPORTED		= -10;
		public const int FPAPI_ERROR_TOO_MANY_MINUTIAE			= -11;
		public const int FPAPI_ERROR_INVALID_IMAGE_RESOLUTION	= -12;
		public const int FPAPI_ERROR_BAD_INPUT_QUALITY_VALUE	= -13;
		public const int FPAPI_ERROR_BAD_INPUT_IMPRESSION_SCAN	= -14;
		public const int FPAPI_ERROR_BAD_FINGERPRINT_POSITION	= -15;
		public const int FPAPI_ERROR_BAD_INPUT_NORLELIO_FORMAT		= -16;
		public const int FPAPI_ERROR_NON_NULL_OUTPUT_DATA_POINTER = -17;


		// Quality levels
		public const int QUAL_POOR		= 20;
		public const int QUAL_FAIR		= 40;
		public const int QUAL_GOOD		= 60;
		public const int QUAL_VGOOD		= 80;
		public const int QUAL_EXCELLENT = 100;


		// Finger position defines
		public const int FINGPOS_UK = 0;
		public const int FINGPOS_RT = 1;
		public const int FINGPOS_RI = 2;
		public const int FINGPOS_RM = 3;
		public const int FINGPOS_RR = 4;
		public const int FINGPOS_RL = 5;
		public const int FINGPOS_LT = 6;
		public const int FINGPOS_LI = 7;
		public const int FINGPOS_LM = 8;
		public const int FINGPOS_LR = 9;
		public const int FINGPOS_LL = 10;

		// Impression types
		public const int IMPTYPE_LSP = 0;
		public const int IMPTYPE_LSR = 1;
		public const int IMPTYPE_NLSP = 2;
		public const int IMPTYPE_NLSR = 3;
		public const int IMPTYPE_S = 8;
		public const int IMPTYPE_LSC = 9;

		/// <summary>
		/// The text loader rejects a template whose first line declares more minutiae than this.
		/// </summary>
		public const int MAX_MINUTIAE_IN_NORLELIO = 128;



		/// <summary>
		/// ****************     OS HEAP API (To be used internally only)  *******************
		/// </summary>

		// Coredll is the name of a Microsoft DLL used in Windows CE.
		[DllImport("coredll.dll",EntryPoint="GetProcessHeap")]
		static private extern int GetProcessHeap();

		[DllImport("coredll.dll",EntryPoint="HeapAlloc")]
		static private extern unsafe void* HeapAlloc(int hHeap, int flags, int size);

		[DllImport("coredll.dll",EntryPoint="HeapFree")]
		static private extern unsafe bool HeapFree(int hHeap, int flags, void* block);

		/// <summary>
		/// **************  IMG API for C# Callable by Compact Frameworks DLL methods
		///                Used to simplify memory allocations/deallocations *******************
		/// </summary>

		const int HEAP_ZERO_MEMORY  = 0x00000008;
		/// <summary>
		/// The process heap handle is fetched once, when the type initializes, and shared by every
		/// HeapAlloc and HeapFree below.
		/// </summary>
		static int ph = GetProcessHeap();

		/// <summary>
		/// ****************     PUBLIC DEFINES   *******************
		/// </summary>

		[StructLayout(LayoutKind.Sequential)]
		/// Struct which combines packed orientation and location:
		public struct MINData
		{
			/// <summary>
			/// Sequential layout of four ints gives 16 bytes, matching MINData_Size.
			/// </summary>
			int type; // Minutia type (Unknown, End, Bifurcation)
			int x;    // minutia X-pos
			int y;    // minutia Y-pos
			int orientation;  // orientation
		};
		/// <summary>
		/// Native-facing descriptor passed by pointer to the SDK. Field order and types must match
		/// the native struct.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct IFPTData
		{
			/// NORLELIOData struct destriptor
			public unsafe void* Data;
			public UInt32 Size;
			/// <summary>
			/// Stored as the enum's underlying int, so the values in NORLELIOFormat must match the
			/// SDK's.
			/// </summary>
			public NORLELIOFormat Format;
		}

		// Export license ID dll function
		[DllImport(DllName, EntryPoint = "CopyrightFP")]
		public static extern unsafe Byte* CopyrightFP();												// CopyRight function

		[DllImport(DllName, EntryPoint = "EnableInovixFpSDKLicense")]
		public static unsafe extern int EnableInovixFpSDKLicense(Byte* CustomerID, Byte* Token, UInt32* TokenYear, UInt32* SDKYear);

		[DllImport(DllName, EntryPoint = "getFpImgQuality")]
		public static unsafe extern int getFpImgQuality(Byte* inRawIMG, UInt32 inWidth, UInt32 inHeight, Double* outQualityScore, Int32* outSize);

		[DllImport(DllName, EntryPoint = "generateRawNORLELIO")]
		public static unsafe extern int generateRawNORLELIO(Byte* inRawIMG, UInt32 width, UInt32 height, IFPTData* outRawNORLELIO);

		[DllImport(DllName, EntryPoint = "matchRawFPTs")]
		public static unsafe extern int matchRawFPTs(IFPTData* inRawNORLELIO1, IFPTData* inRawNORLELIO2, Double* outMatchScore);

		[DllImport(DllName, EntryPoint = "RawNORLELIO_2_PackedFTP")]
		public static unsafe extern int RawNORLELIO_2_PackedFTP(IFPTData* inRawNORLELIO, IFPTData* outPackedNORLELIO);

		[DllImport(DllName, EntryPoint = "PackedFTP_2_RawNORLELIO")]
		public static unsafe extern int PackedFTP_2_RawNORLELIO(IFPTData* inPackedNORLELIO, IFPTData* outRawNORLELIO);
		
		[DllImport(DllName, EntryPoint = "RawNORLELIO_2_FMR378NORLELIO")]
		public static unsafe extern int RawNORLELIO_2_FMR378NORLELIO(IFPTData* inRawNORLELIO, Byte finger_quality, Byte finger_position, Byte impression_type, UInt16 y_size, UInt16 x_size, IFPTData* outFMR378NORLELIO);

		[DllImport(DllName, EntryPoint = "FMR378NORLELIO_2_RawNORLELIO")]
		public static unsafe extern int FMR378NORLELIO_2_RawNORLELIO(IFPTData* inFMR378NORLELIO, IFPTData* outRawNORLELIO);

		/// <summary>
		/// Buffers the SDK returns in an output IFPTData are released here, not with HeapFree.
		/// </summary>
		[DllImport(DllName, EntryPoint = "free_FPAPI_mem")]
		public static unsafe extern void free_FPAPI_mem(void* data);


		/// <summary>
		/// ****************     PUBLIC FUNCTIONS   *******************
		/// </summary>
		
		public enum NORLELIOFormat
		{
			/// <summary>
			/// These numeric values cross into native code inside IFPTData.Format and must not be
			/// renumbered.
			/// </summary>
			NORLELIO_FORMAT_RAW = 0,
			NORLELIO_FORMAT_PACKED = 1,
			NORLELIO_FORMAT_FMR378 = 2,
		}

		/// <summary>
		/// Managed counterpart of IFPTData. Data owns a managed copy of the bytes, so nothing
		/// native needs freeing once a wrapper returns.
		/// </summary>
		public class NORLELIOData
		{
			public Byte[] Data;
			public UInt32 Size;
			public NORLELIOFormat Format;
		}
		
		/// <summary>
		/// Copies exactly 32 CustomerID bytes and 1024 token bytes into zeroed native buffers.
		/// Shorter arrays make Marshal.Copy throw.
		/// </summary>
		public static int EnableInovixFpSDKLicense(Byte[] CustomerID, Byte[] Token, ref UInt32 TokenYear, ref UInt32 SDKYear)
		{
			int res = FPAPI_OPERATION_ERROR;
			TokenYear = 0;
			SDKYear = 0;
			unsafe
			{
				UInt32 tyear = 0;
				UInt32 sdkyear = 0;
				Byte* pCustomerID = (Byte*)HeapAlloc(ph, HEAP_ZERO_MEMORY, 32);
				System.Runtime.InteropServices.Marshal.Copy(CustomerID, 0, (IntPtr)(void*)pCustomerID, 32);
				Byte* pTokenBin = (Byte*)HeapAlloc(ph, HEAP_ZERO_MEMORY, 1024);
				System.Runtime.InteropServices.Marshal.Copy(Token, 0, (IntPtr)(void*)pTokenBin, 1024);
				// Taking the addresses of these stack locals is allowed because locals do not move
				// during the call.
				UInt32* pTokenYear = &tyear;
				UInt32* pSDKYear = &sdkyear;
				res = EnableInovixFpSDKLicense(pCustomerID, pTokenBin, pTokenYear, pSDKYear);
				// Both native buffers are freed before the years are copied out, since only tyear
				// and sdkyear are read afterwards.
				Inovix_FP_SDK_API_CSWrapper.HeapFree(ph, 0, (void*)pCustomerID);
				Inovix_FP_SDK_API_CSWrapper.HeapFree(ph, 0, (void*)pTokenBin);
				TokenYear = tyear;
				SDKYear = sdkyear;
			}
			return res;
		}

		public static int getFpImgQuality(Byte[] inRawIMG, UInt32 inWidth, UInt32 inHeight, out Double outQualityScore, out Int32 outSize)
		{
			int res = FPAPI_OPERATION_ERROR;
			unsafe
			{
				// Pins the managed image array so the native call sees a stable address for the
				// duration of the call.
				fixed (Byte* inRawIMGPtr = inRawIMG)
				{
					Double tmpOutQualityScore = 0;
					Int32 tmpOutSize = 0;

					res = getFpImgQuality(inRawIMGPtr, inWidth, inHeight, &tmpOutQualityScore, &tmpOutSize);

					outQualityScore = tmpOutQualityScore;
					outSize = tmpOutSize;
				}
			}
			return res;
		}

		/// <summary>
		/// On failure outRawNORLELIO is still a new object, but with null Data and Size 0.
		/// </summary>
		public static int generateRawNORLELIO(Byte[] inRawIMG, UInt32 width, UInt32 height, out NORLELIOData outRawNORLELIO)
		{
			int res = FPAPI_OPERATION_ERROR;
			unsafe
			{
				fixed (Byte* inRawIMGPtr = inRawIMG)
				{
					IFPTData tmpOutRawNORLELIO = new IFPTData();

					res = generateRawNORLELIO(inRawIMGPtr, width, height, &tmpOutRawNORLELIO);
					outRawNORLELIO = new NORLELIOData();
					if (res == Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_OK)
					{
						//Copy the returned  data to the NORLELIOData wrapper
						outRawNORLELIO.Size = tmpOutRawNORLELIO.Size;
						outRawNORLELIO.Data = new byte[outRawNORLELIO.Size];
						System.Runtime.InteropServices.Marshal.Copy((IntPtr)tmpOutRawNORLELIO.Data, outRawNORLELIO.Data, 0, (int)outRawNORLELIO.Size);
						outRawNORLELIO.Format = tmpOutRawNORLELIO.Format;
						// The SDK allocated this output buffer, so it is released with the SDK's
						// own free after the managed copy is made.
						free_FPAPI_mem(tmpOutRawNORLELIO.Data);
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Input bytes are staged in a process-heap buffer that this method owns and frees. The
		/// output buffer belongs to the SDK until free_FPAPI_mem.
		/// </summary>
		public static int RawNORLELIO_2_PackedFTP(Inovix_FP_SDK_API_CSWrapper.NORLELIOData inRawNORLELIO, out Inovix_FP_SDK_API_CSWrapper.NORLELIOData outPackedNORLELIO)
		{
			int res = Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_ERROR;
			unsafe
			{
				IFPTData tmpInRawNORLELIO = new IFPTData();
				tmpInRawNORLELIO.Format = inRawNORLELIO.Format;
				tmpInRawNORLELIO.Size = inRawNORLELIO.Size;
				// Allocate buffer and load data for Raw NORLELIO struct:
				tmpInRawNORLELIO.Data = HeapAlloc(ph, HEAP_ZERO_MEMORY, (int)tmpInRawNORLELIO.Size);
				System.Runtime.InteropServices.Marshal.Copy(inRawNORLELIO.Data, 0, (IntPtr)tmpInRawNORLELIO.Data, (int)tmpInRawNORLELIO.Size);

				// Generate packed NORLELIO struct
				IFPTData tmpOutPackedNORLELIO;
				res = Inovix_FP_SDK_API_CSWrapper.RawNORLELIO_2_PackedFTP(&tmpInRawNORLELIO, &tmpOutPackedNORLELIO);

				outPackedNORLELIO = new NORLELIOData();
				if (res == Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_OK)
				{
					//Copy the returned  data to the NORLELIOData wrapper
					outPackedNORLELIO.Format = tmpOutPackedNORLELIO.Format;
					outPackedNORLELIO.Size = tmpOutPackedNORLELIO.Size;
					outPackedNORLELIO.Data = new byte[outPackedNORLELIO.Size];
					System.Runtime.InteropServices.Marshal.Copy((IntPtr)tmpOutPackedNORLELIO.Data, outPackedNORLELIO.Data, 0, (int)outPackedNORLELIO.Size);
					Inovix_FP_SDK_API_CSWrapper.free_FPAPI_mem(tmpOutPackedNORLELIO.Data);
				}
				// Freed whether or not the conversion succeeded.
				HeapFree(ph, 0, tmpInRawNORLELIO.Data);
			}
			return res;
		}

		/// <summary>
		/// finger_quality, finger_position and impression_type take the QUAL_, FINGPOS_ and
		/// IMPTYPE_ values defined above. y_size and x_size are passed straight through.
		/// </summary>
		public static int RawNORLELIO_2_FMR378NORLELIO(Inovix_FP_SDK_API_CSWrapper.NORLELIOData inRawNORLELIO, Byte finger_quality, Byte finger_position, Byte impression_type, UInt16 y_size, UInt16 x_size, out Inovix_FP_SDK_API_CSWrapper.NORLELIOData outFMR378NORLELIO)
		{
			int res = Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_ERROR;
			unsafe
			{
				// Generate native buffer Raw NORLELIO struct:
				IFPTData tmpInRawNORLELIO = new IFPTData();
				tmpInRawNORLELIO.Format = inRawNORLELIO.Format;
				tmpInRawNORLELIO.Size = inRawNORLELIO.Size;
				// Allocate buffer and load data for Raw NORLELIO struct:
				tmpInRawNORLELIO.Data = HeapAlloc(ph, HEAP_ZERO_MEMORY, (int)tmpInRawNORLELIO.Size);
				System.Runtime.InteropServices.Marshal.Copy(inRawNORLELIO.Data, 0, (IntPtr)tmpInRawNORLELIO.Data, (int)tmpInRawNORLELIO.Size);

				// Generate FMR378 NORLELIO struct
				IFPTData tmpOutFMR378NORLELIO;
				res = Inovix_FP_SDK_API_CSWrapper.RawNORLELIO_2_FMR378NORLELIO(&tmpInRawNORLELIO, finger_quality, finger_position, impression_type, y_size, x_size, &tmpOutFMR378NORLELIO);

				outFMR378NORLELIO = new NORLELIOData();
				if (res == Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_OK)
				{
					//Copy the returned  data to the NORLELIOData wrapper
					outFMR378NORLELIO.Format = tmpOutFMR378NORLELIO.Format;
					outFMR378NORLELIO.Size = tmpOutFMR378NORLELIO.Size;
					outFMR378NORLELIO.Data = new byte[outFMR378NORLELIO.Size];
					System.Runtime.InteropServices.Marshal.Copy((IntPtr)tmpOutFMR378NORLELIO.Data, outFMR378NORLELIO.Data, 0, (int)outFMR378NORLELIO.Size);
					Inovix_FP_SDK_API_CSWrapper.free_FPAPI_mem(tmpOutFMR378NORLELIO.Data);
				}
				// The staged input buffer is freed on both success and failure.
				HeapFree(ph, 0, tmpInRawNORLELIO.Data);
			}
			return res;
		}

		/// <summary>
		/// Both templates are staged in process-heap buffers for the native call. outMatchScore
		/// stays 0 unless the SDK returns OK.
		/// </summary>
		public static int matchRawFPTs(NORLELIOData inRawNORLELIO1, NORLELIOData inRawNORLELIO2, out Double outMatchScore)
		{
			int res = FPAPI_OPERATION_ERROR;
			Double tmpOutMatchScore = 0;
			outMatchScore = 0;
			unsafe
			{

				// Generate native buffer Raw NORLELIO struct:
				IFPTData tmpInRawNORLELIO1 = new IFPTData();
				tmpInRawNORLELIO1.Format = inRawNORLELIO1.Format;
				tmpInRawNORLELIO1.Size = inRawNORLELIO1.Size;
				// Allocate buffer and load data for Raw NORLELIO struct:
				tmpInRawNORLELIO1.Data = HeapAlloc(ph, HEAP_ZERO_MEMORY, (int)tmpInRawNORLELIO1.Size);
				System.Runtime.InteropServices.Marshal.Copy(inRawNORLELIO1.Data, 0, (IntPtr)tmpInRawNORLELIO1.Data, (int)tmpInRawNORLELIO1.Size);

				// Generate native buffer Raw NORLELIO struct:
				IFPTData tmpInRawNORLELIO2 = new IFPTData();
				tmpInRawNORLELIO2.Format = inRawNORLELIO2.Format;
				tmpInRawNORLELIO2.Size = inRawNORLELIO2.Size;
				// Allocate buffer and load data for Raw NORLELIO struct:
				tmpInRawNORLELIO2.Data = HeapAlloc(ph, HEAP_ZERO_MEMORY, (int)tmpInRawNORLELIO2.Size);
				System.Runtime.InteropServices.Marshal.Copy(inRawNORLELIO2.Data, 0, (IntPtr)tmpInRawNORLELIO2.Data, (int)tmpInRawNORLELIO2.Size);

				res = matchRawFPTs(&tmpInRawNORLELIO1, &tmpInRawNORLELIO2, &tmpOutMatchScore);
				// The SDK's score is reported only on success, so callers never see a partial
				// value.
				if (res == FPAPI_OPERATION_OK)
				{ 
					outMatchScore = tmpOutMatchScore;
				}

				// Both input buffers are freed after the match regardless of the result. The match
				// has no native output buffer to release.
				HeapFree(ph, 0, tmpInRawNORLELIO1.Data);
				HeapFree(ph, 0, tmpInRawNORLELIO2.Data);
			}
			return res;
		}

		/// <summary>
		/// Same staging and ownership pattern as RawNORLELIO_2_PackedFTP, in the reverse direction.
		/// </summary>
		public static int PackedFTP_2_RawNORLELIO(Inovix_FP_SDK_API_CSWrapper.NORLELIOData inPackedNORLELIO, out Inovix_FP_SDK_API_CSWrapper.NORLELIOData outRawNORLELIO)
		{
			int res = Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_ERROR;
			unsafe
			{
				// Generate native buffer packed NORLELIO struct:
				IFPTData tmpInPackedNORLELIO = new IFPTData();
				tmpInPackedNORLELIO.Format = inPackedNORLELIO.Format;
				tmpInPackedNORLELIO.Size = inPackedNORLELIO.Size;
				// Allocate buffer and load data for packed NORLELIO struct:
				tmpInPackedNORLELIO.Data = HeapAlloc(ph, HEAP_ZERO_MEMORY, (int)tmpInPackedNORLELIO.Size);
				System.Runtime.InteropServices.Marshal.Copy(inPackedNORLELIO.Data, 0, (IntPtr)tmpInPackedNORLELIO.Data, (int)tmpInPackedNORLELIO.Size);

				// Generage raw NORLELIO struct
				IFPTData tmpOutRawNORLELIO;
				res = Inovix_FP_SDK_API_CSWrapper.PackedFTP_2_RawNORLELIO(&tmpInPackedNORLELIO, &tmpOutRawNORLELIO);

				outRawNORLELIO = new NORLELIOData();
				if (res == Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_OK)
				{
					//Copy the returned  data to the NORLELIOData wrapper
					outRawNORLELIO.Format = tmpOutRawNORLELIO.Format;
					outRawNORLELIO.Size = tmpOutRawNORLELIO.Size;
					outRawNORLELIO.Data = new byte[outRawNORLELIO.Size];
					System.Runtime.InteropServices.Marshal.Copy((IntPtr)tmpOutRawNORLELIO.Data, outRawNORLELIO.Data, 0, (int)outRawNORLELIO.Size);
					Inovix_FP_SDK_API_CSWrapper.free_FPAPI_mem(tmpOutRawNORLELIO.Data);
				}
				HeapFree(ph, 0, tmpInPackedNORLELIO.Data);
			}
			return res;
		}

		/// <summary>
		/// Same staging and ownership pattern as RawNORLELIO_2_PackedFTP. The SDK's output buffer is
		/// released with free_FPAPI_mem.
		/// </summary>
		public static int FMR378NORLELIO_2_RawNORLELIO(Inovix_FP_SDK_API_CSWrapper.NORLELIOData inFMR378NORLELIO, out Inovix_FP_SDK_API_CSWrapper.NORLELIOData outRawNORLELIO)
		{
			int res = Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_ERROR;
			unsafe
			{
				// Generate FMR native buffer NORLELIO struct:
				IFPTData tmpInFMR378NORLELIO = new IFPTData();
				tmpInFMR378NORLELIO.Format = inFMR378NORLELIO.Format;
				tmpInFMR378NORLELIO.Size = inFMR378NORLELIO.Size;
				// Allocate buffer and load data for FMR NORLELIO struct:
				tmpInFMR378NORLELIO.Data = HeapAlloc(ph, HEAP_ZERO_MEMORY, (int)tmpInFMR378NORLELIO.Size);
				System.Runtime.InteropServices.Marshal.Copy(inFMR378NORLELIO.Data, 0, (IntPtr)tmpInFMR378NORLELIO.Data, (int)tmpInFMR378NORLELIO.Size);

				// Generage Raw NORLELIO struct
				IFPTData tmpOutRawNORLELIO;
				res = Inovix_FP_SDK_API_CSWrapper.FMR378NORLELIO_2_RawNORLELIO(&tmpInFMR378NORLELIO, &tmpOutRawNORLELIO);

				outRawNORLELIO = new NORLELIOData();
				if (res == Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_OK)
				{
					//Copy the returned  data to the NORLELIOData wrapper
					outRawNORLELIO.Format = tmpOutRawNORLELIO.Format;
					outRawNORLELIO.Size = tmpOutRawNORLELIO.Size;
					outRawNORLELIO.Data = new byte[outRawNORLELIO.Size];
					System.Runtime.InteropServices.Marshal.Copy((IntPtr)tmpOutRawNORLELIO.Data, outRawNORLELIO.Data, 0, (int)outRawNORLELIO.Size);
					Inovix_FP_SDK_API_CSWrapper.free_FPAPI_mem(tmpOutRawNORLELIO.Data);
				}
				HeapFree(ph, 0, tmpInFMR378NORLELIO.Data);
			}
			return res;
		}

		/// <summary>
		/// The SDK returns a zero-terminated byte string. Its length is found by scanning for the
		/// terminator, then the bytes are decoded as UTF-8.
		/// </summary>
		public static unsafe string CopyrightFPW()
		{
			byte* r = CopyrightFP();

			int len = 0;
			while (*(r + len) != 0) len++;

			byte[] bytes = new byte[len];
			for (int i = 0; i < len; ++i) bytes[i] = *(r + i);
			return System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
		}
	}// END Inovix_FP_SDK_API_CSWrapper class definition
}
