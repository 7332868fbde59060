using System;
using System.Runtime.InteropServices;
using System.Text;


namespace Common
{
    public static class Inovix_FP_SDK_API_CSWrapper
    {
        /** The name of the IFPAPI dynamic library */
        const string DllName = "Inovix.SDK.FP.API.dll";
        /// <summary>
        /// The byte size of one raw minutia record: four 4-byte ints, as in MINData. BMP2NORLELIO
        /// divides the template Size by it to count minutiae.
        /// </summary>
        public const int MINData_Size = 16;

        /** The following error codes are returned from the IFPAPI APIs */
        public const int FPAPI_OPERATION_OK = 1;       /* operation success code */
        public const int FPAPI_OPERATION_ERROR = -1;   /* operation error code */
        public const int FPAPI_BAD_CUSTOMERID = -2;    /* bad CustomberID error code */
        public const int FPAPI_BAD_SDKKEY = -3;        /* bad SDK key error code */
        public const int FPAPI_BAD_SDKYEAR = -4;       /* bad SDK year error code */
        public const int FPAPI_BAD_HARDWAREID = -5;    /* bad hardware ID error code */
        public const int FPAPI_LICENSE_NOT_INITIALIZED = -6;                           /* license not initialized error code */
        public const int FPAPI_ERROR_IS_NOT_FMR_TEMPLATE = -7;                         /* the input FMR template is not of FMR format */
        public const int FPAPI_ERROR_UNEXPECTED_VERSION = -8;                          /* FMR template has unexpected version */
        public const int FPAPI_ERROR_INVALID_TEMPLATE_SIZE = -9;                       /* FMR template size is invalid */
        public const int FPAPI_ERROR_ONLY_ONE_NORLELIO_SUPPORTED = -10;                     /* multiple minutiae templates */
        public const int FPAPI_ERROR_TOO_MANY_MINUTIAE = -11;                          /* exceed the maximum allowed minutiae */
        public const int FPAPI_ERROR_INVALID_IMAGE_RESOLUTION = -12;                   /* invalid image resolution */
        public const int FPAPI_ERROR_BAD_INPUT_QUALITY_VALUE = -13;                    /* bad finger quality value */
        public const int FPAPI_ERROR_BAD_INPUT_IMPRESSION_SCAN = -14;                  /* bad impression type value */
        public const int FPAPI_ERROR_BAD_FINGERPRINT_POSITION = -15;                   /* bad finger position */
        public const int FPAPI_ERROR_BAD_INPUT_NORLELIO_FORMAT = -16;                       /* bad input NORLELIO format */
        public const int FPAPI_ERROR_NON_NULL_OUTPUT_DATA_POINTER = -17;               /* non-null output data pointer */

        /** Finger Quality */
        public const int QUAL_POOR = 20;
        public const int QUAL_FAIR = 40;
        public const int QUAL_GOOD = 60;
        public const int QUAL_VGOOD = 80;
        public const int QUAL_EXCELLENT = 100;

        /** Finger Position Definition */
        public const int FINGPOS_UK = 0;   /* Unknown finger                           */
        public const int FINGPOS_RT = 1;   /* Right thumb                              */
        public const int FINGPOS_RI = 2;   /* Right index finger                       */
        public const int FINGPOS_RM = 3;   /* Right middle finger                      */
        public const int FINGPOS_RR = 4;   /* Right ring finger                        */
        public const int FINGPOS_RL = 5;   /* Right little finger                      */
        public const int FINGPOS_LT = 6;   /* Left thumb                               */
        public const int FINGPOS_LI = 7;   /* Left index finger                        */
        public const int FINGPOS_LM = 8;   /* Left middle finger                       */
        public const int FINGPOS_LR = 9;   /* Left ring finger                         */
        public const int FINGPOS_LL = 10;  /* Left little finger                       */

        /** Impression Type Definition */
        public const int IMPTYPE_LSP = 0;  /* Live-scan plain impression               */
        public const int IMPTYPE_LSR = 1;  /* Live-scan rolled impression              */
        public const int IMPTYPE_NLSP = 2; /* Non-live-scan plain impression           */
        public const int IMPTYPE_NLSR = 3; /* Non-live-scan rolled impression          */
        public const int IMPTYPE_S = 8;    /* Swiped impression                        */
        public const int IMPTYPE_LSC = 9;  /* Latent: Live scan either plain or rolled */

        /// <summary>
        /// The pack and FMR conversions report FPAPI_ERROR_TOO_MANY_MINUTIAE when a template goes
        /// over this count.
        /// </summary>
        public const int MAX_MINUTIAE_IN_NORLELIO = 128;/* Maximum minutiae in one NORLELIO */

        /**
           The basic structure to hold the fingerprint template
         */
        public struct IFPTData
        {
            public unsafe void* Data;
            public uint Size;
            public NORLELIOFormat Format;
        }

        public enum NORLELIOFormat
        {
            NORLELIO_FORMAT_RAW,
            NORLELIO_FORMAT_PACKED,
            NORLELIO_FORMAT_FMR378
        };

        public struct MINData
        {
        int type;
        int x;
        int y;
        int orientation;
        };

        [DllImport("coredll.dll")]
        private static extern int GetProcessHeap();
        [DllImport("coredll.dll")]
        private static extern unsafe void* HeapAlloc(int hHeap, int flags, int size);
        [DllImport("coredll.dll")]
        private static extern unsafe bool HeapFree(int hHeap, int flags, void* block);

        /// <summary>
        /// All temporary native buffers come from the process heap handle taken once here, and are
        /// released with HeapFree on the same handle.
        /// </summary>
        private static int ph = GetProcessHeap();
        private const int HEAP_ZERO_MEMORY = 0x00000008;

        /********************************
        * SDK LICENSING FUNCTIONS
        ********************************/

        /**
          The PInvoke function reporting the library copyright string
         */
        [DllImport(DllName)]
        public static extern unsafe byte* CopyrightFP();

        /**
          The PInvoke function of the function EnableInovixFpSDKLicense.
        */
        [DllImport(DllName)]
        public static extern unsafe int EnableInovixFpSDKLicense(byte* CustomerID, byte* Token, uint* TokenYear, uint* SDKYear);

        /********************************
        * SDK Functions
        ********************************/
        /**
           The PInvoke function of the function getFpImgQuality.

           Args:
              inRawIMGptr      : Pointer to the input raw 8-bit finger image of size
                              (inWidth*inHeight) bytes
              inWidth          : Horizontal resolution (in pixels)
              inHeight         : Vertical resolution (in pixels)

              outQualityScore  : Output finger quality score

           Returns:
              One of the following:
              FPAPI_OPERATION_OK
              FPAPI_BAD_CUSTOMERID
              FPAPI_BAD_SDKKEY
              FPAPI_BAD_SDKYEAR
              FPAPI_BAD_HARDWAREID
              FPAPI_OPERATION_ERROR
              FPAPI_ERROR_INVALID_IMAGE_RESOLUTION
         */
        [DllImport(DllName)]
        public static extern unsafe int getFpImgQuality(byte* inRawIMG, uint inWidth, uint inHeight, double* outQualityScore, int* outSize);

        /**
           The PInvoke function to extract the raw fingerprint template from raw image.

           Args:
               inRawIMG     :  Pointer to the input raw 8-bit finger image of size 
                               (width*height) bytes
               width        :  Horizontal resolution (in pixels)
               height       :  Vertical resolution (in pixels)

               outRawNORLELIO    :  Pointer to the output structure on successful completion.

               This function allocates the outRawNORLELIO->data, user has to call the function
               free_FPAPI_mem to reclaim the allocated memory.

           Returns:
              FPAPI_OPERATION_OK
              FPAPI_ERROR_INVALID_IMAGE_RESOLUTION
              FPAPI_ERROR_NON_NULL_OUTPUT_DATA_POINTER
              FPAPI_OPERATION_ERROR
         */
        [DllImport(DllName)]
        public static extern unsafe int generateRawNORLELIO(byte* inRawIMG, uint width, uint height, IFPTData* outRawNORLELIO);

        /**
           The PInvoke function of the function matchRawFPTs.

           Args:
              inRawNORLELIO1        : Pointer to input raw fingerprint template 
              inRawNORLELIO2        : Pointer to input raw fingerprint template 
              outMatchScore    : Output score

           Returns:
              One of the following:
              FPAPI_OPERATION_OK
              FPAPI_BAD_CUSTOMERID
              FPAPI_BAD_SDKKEY
              FPAPI_BAD_SDKYEAR
              FPAPI_BAD_HARDWAREID
              FPAPI_OPERATION_ERROR
              FPAPI_ERROR_BAD_INPUT_NORLELIO_FORMAT
              FPAPI_ERROR_INVALID_TEMPLATE_SIZE
        */
        [DllImport(DllName)]
        public static extern unsafe int matchRawFPTs(IFPTData* inRawNORLELIO1, IFPTData* inRawNORLELIO2, double* outMatchScore);

        /**
           The PInvoke function to pack the Raw NORLELIO to Packed NORLELIO.

           Args:
              inRawNORLELIO      - Pointer to the input raw fingerprint template 
              outPackedNORLELIO  - Pointer to the output packed fingerprint template

           Returns:
              FPAPI_OPERATION_OK
              FPAPI_ERROR_BAD_INPUT_NORLELIO_FORMAT
              FPAPI_ERROR_INVALID_TEMPLATE_SIZE
              FPAPI_ERROR_TOO_MANY_MINUTIAE
              FPAPI_ERROR_BAD_FINGERPRINT_POSITION
              FPAPI_ERROR_NON_NULL_OUTPUT_DATA_POINTER
              FPAPI_OPERATION_ERROR
         */
        [DllImport(DllName)]
        public static extern unsafe int RawNORLELIO_2_PackedFTP(IFPTData* inRawNORLELIO, IFPTData* outPackedNORLELIO);

        /**
           The PInvoke function to Unpack the Packed NORLELIO to Raw NORLELIO.

           Args:
              inPackedNORLELIO    - Pointer to the input packed (custom format) fingerprint template 
              outRawNORLELIO      - Pointer to the output raw fingerprint template

           Returns:
              FPAPI_OPERATION_OK
              FPAPI_ERROR_BAD_INPUT_NORLELIO_FORMAT
              FPAPI_ERROR_TOO_MANY_MINUTIAE
              FPAPI_ERROR_NON_NULL_OUTPUT_DATA_POINTER
              FPAPI_OPERATION_ERROR
         */
        [DllImport(DllName)]
        public static extern unsafe int PackedFTP_2_RawNORLELIO(IFPTData* inPackedNORLELIO, IFPTData* outRawNORLELIO);

        /**
           The PInvoke function to pack the Raw NORLELIO to FMR378 NORLELIO.

           Args:
              inRawNORLELIO        - Pointer to the input raw fingerprint template 
              finger_quality  - Finger quality fields that is stored in finger record.
                                [20 to 100] range.(QUAL_POOR, QUAL_FAIR, QUAL_GOOD, QUAL_VGOOD, QUAL_EXCELLENT)
              finger_position - Finger Location Positions them can be ORed together.
                                0 - Unknown position
                                1 - Right thumb
                                2 - Right index finger
                                3 - Right middle finger
                                4 - Right ring finger
                                5 - Right little finger
                                6 - Left thumb
                                7 - Left index finger
                                8 - Left middle finger
                                9 - Left ring finger
                                10 - Left little finger
              impression_type - Specification of acquisition technique
                                 0 - Live-scan plain
                                 1 - Live-scan rolled
                                 2 - Non-live-scan plain
                                 3 - Non-live-scan rolled
                                 8 - Swipe
                                 9 - Latent: Live scan either plain or rolled
              y_size          - Number of scan lines (vertical resolution)
              x_size          - Number of pixels in a scan line (horizontal resolution)
              outFMR378NORLELIO    - Pointer to the output FMR378 fingerprint template
        
           This function allocates the outRawNORLELIO->data, user has to call the function
           free_FPAPI_mem to reclaim the allocated memory.

           Returns:
              FPAPI_OPERATION_OK
              FPAPI_ERROR_TOO_MANY_MINUTIAE
              FPAPI_ERROR_BAD_INPUT_QUALITY_VALUE
              FPAPI_ERROR_BAD_FINGERPRINT_POSITION
              FPAPI_ERROR_BAD_INPUT_IMPRESSION_SCAN
              FPAPI_ERROR_NON_NULL_OUTPUT_DATA_POINTER
              FPAPI_OPERATION_ERROR
         */
        [DllImport(DllName)]
        public static extern unsafe int RawNORLELIO_2_FMR378NORLELIO(IFPTData* inRawNORLELIO, byte finger_quality, byte finger_position, byte impression_type, UInt16 y_size, UInt16 x_size, IFPTData* outFMR378NORLELIO);

        /**
           The PInvoke function to unpack the FMR378 NORLELIO to Raw NORLELIO.

           Args:
              inFMR378NORLELIO - Pointer to input FMR38 fingerprint template 
              outRawNORLELIO   - Pointer to the output raw fingerprint template

           Returns:
              FPAPI_OPERATION_OK
              FPAPI_ERROR_BAD_INPUT_NORLELIO_FORMAT
              FPAPI_ERROR_TOO_MANY_MINUTIAE
              FPAPI_ERROR_NON_NULL_OUTPUT_DATA_POINTER
              FPAPI_OPERATION_ERROR
         */
        [DllImport(DllName)]
        public static extern unsafe int FMR378NORLELIO_2_RawNORLELIO(IFPTData* inFMR378NORLELIO, IFPTData* outRawNORLELIO);

        /**
           The PInvoke function releasing memory allocated by the library.
         */
        [DllImport(DllName)]
        public static extern unsafe void free_FPAPI_mem(void* data);

        /********************************
        * Wrapped Functions for C#
        ********************************/
        public class NORLELIOData
        {
            public byte[] Data = null;
            public UInt32 Size = 0;
            public NORLELIOFormat Format;

        }

        /**
           The PInvoke function of the function EnableInovixFpSDKLicense.
         */
        public static unsafe int EnableInovixFpSDKLicense(byte[] CustomerID, byte[] Token, ref uint TokenYear, ref uint SDKYear)
        {
            int Status = 0;

            TokenYear = 0;
            SDKYear = 0;

            // The years are pinned so the native call can write them straight into the caller's
            // ref variables.
            fixed (uint* TokenYearPtr = &TokenYear, SDKYearPtr = &SDKYear)
            {
                byte* cpCustomerID = (byte*)HeapAlloc(ph, HEAP_ZERO_MEMORY, 32);
                Marshal.Copy(CustomerID, 0, (IntPtr)cpCustomerID, 32);
                byte* cpToken = (byte*)HeapAlloc(ph, HEAP_ZERO_MEMORY, 1024);
                Marshal.Copy(Token, 0, (IntPtr)cpToken, 1024);

                Status = EnableInovixFpSDKLicense(cpCustomerID, cpToken, TokenYearPtr, SDKYearPtr);

                HeapFree(ph, 0, cpCustomerID);
                HeapFree(ph, 0, cpToken);
            }

            return Status;
        }


        /// <summary>
        /// The image is pinned only for the duration of the call. It must hold at least
        /// inWidth*inHeight bytes.
        /// </summary>
        public static unsafe int getFpImgQuality(byte[] inRawIMG, uint inWidth, uint inHeight, out double outQualityScore, out int outSize)
        {
            fixed (byte* inRawIMGPtr = inRawIMG)
            {
                int Status = 0;
                // out params
                double TempQualityScore = 0.0;
                int Tempsize = 0;

                Status = getFpImgQuality(inRawIMGPtr, inWidth, inHeight, &TempQualityScore, &Tempsize);
                outQualityScore = TempQualityScore;
                outSize = Tempsize;

                return Status;
            }
        }



        /// <summary>
        /// On success, the native template is copied into a managed array and the native block is
        /// freed at once with free_FPAPI_mem, so no native memory outlives the call. On failure, a
        /// new NORLELIOData is returned with a null Data array.
        /// </summary>
        public static unsafe int generateRawNORLELIO(byte[] inRawIMG, uint width, uint height, out NORLELIOData outRawNORLELIO)
        {
            int Status = 0;

            fixed (byte* inRawIMGPtr = inRawIMG)
            {
                // Left uninitialised, but it is only read when the status is OK.
                IFPTData Output;
                Status = generateRawNORLELIO(inRawIMGPtr, width, height, &Output);

                outRawNORLELIO = new NORLELIOData();
                if (Status == FPAPI_OPERATION_OK)
                {
                    outRawNORLELIO.Size = Output.Size;
                    outRawNORLELIO.Data = new byte[outRawNORLELIO.Size];
                    System.Runtime.InteropServices.Marshal.Copy((IntPtr)Output.Data, outRawNORLELIO.Data, 0, (int)outRawNORLELIO.Size);
                    outRawNORLELIO.Format = Output.Format;
                    free_FPAPI_mem(Output.Data);
                }
                return Status;
            }
        }

        /// <summary>
        /// The pattern used by each conversion wrapper: copy the input into a zeroed native heap
        /// block, call the library, copy out and free the library's output only on OK, then free
        /// the input block whatever the status.
        /// </summary>
        public static unsafe int RawNORLELIO_2_PackedFTP(NORLELIOData inRawNORLELIO, out NORLELIOData outPackedNORLELIO)
        {
            int Status = 0;

            IFPTData iRawNORLELIO;

            iRawNORLELIO.Format = inRawNORLELIO.Format;
            iRawNORLELIO.Size = inRawNORLELIO.Size;
            iRawNORLELIO.Data = HeapAlloc(ph, HEAP_ZERO_MEMORY, (int)iRawNORLELIO.Size);
            System.Runtime.InteropServices.Marshal.Copy(inRawNORLELIO.Data, 0, (IntPtr)iRawNORLELIO.Data, (int)iRawNORLELIO.Size);

            IFPTData oPackedNORLELIO;

            Status = RawNORLELIO_2_PackedFTP(&iRawNORLELIO, &oPackedNORLELIO);

            outPackedNORLELIO = new NORLELIOData();
            if (Status == FPAPI_OPERATION_OK)
            {
                outPackedNORLELIO.Format = oPackedNORLELIO.Format;
                outPackedNORLELIO.Size = oPackedNORLELIO.Size;
                outPackedNORLELIO.Data = new byte[outPackedNORLELIO.Size];
                System.Runtime.InteropServices.Marshal.Copy((IntPtr)oPackedNORLELIO.Data, outPackedNORLELIO.Data, 0, (int)outPackedNORLELIO.Size);
                free_FPAPI_mem(oPackedNORLELIO.Data);
            }
            HeapFree(ph, 0, iRawNORLELIO.Data);

            return Status;
        }

        /// <summary>
        /// The quality, position and impression values are passed through as given. The library
        /// rejects values outside its ranges with its own error codes.
        /// </summary>
        public static unsafe int RawNORLELIO_2_FMR378NORLELIO(NORLELIOData inRawNORLELIO, byte finger_quality, byte finger_position, byte impression_type, UInt16 y_size, UInt16 x_size, out NORLELIOData outFMR378NORLELIO)
        {
            int Status = 0;

            IFPTData iRawNORLELIO;

            iRawNORLELIO.Format = inRawNORLELIO.Format;
            iRawNORLELIO.Size = inRawNORLELIO.Size;
            iRawNORLELIO.Data = HeapAlloc(ph, HEAP_ZERO_MEMORY, (int)iRawNORLELIO.Size);
            Marshal.Copy(inRawNORLELIO.Data, 0, (IntPtr)iRawNORLELIO.Data, (int)iRawNORLELIO.Size);

            IFPTData oFMR378NORLELIO;

            Status = RawNORLELIO_2_FMR378NORLELIO(&iRawNORLELIO, finger_quality, finger_position, impression_type, y_size, x_size, &oFMR378NORLELIO);

            outFMR378NORLELIO = new NORLELIOData();
            if (Status == FPAPI_OPERATION_OK)
            {
                outFMR378NORLELIO.Format = oFMR378NORLELIO.Format;
                outFMR378NORLELIO.Size = oFMR378NORLELIO.Size;
                outFMR378NORLELIO.Data = new byte[outFMR378NORLELIO.Size];
                System.Runtime.InteropServices.Marshal.Copy((IntPtr)oFMR378NORLELIO.Data, outFMR378NORLELIO.Data, 0, (int)outFMR378NORLELIO.Size);
                free_FPAPI_mem(oFMR378NORLELIO.Data);
            }
            HeapFree(ph, 0, iRawNORLELIO.Data);

            return Status;
        }

        /// <summary>
        /// outMatchScore stays 0 unless the native call reports OK.
        /// </summary>
        public static unsafe int matchRawFPTs(NORLELIOData inRawNORLELIO1, NORLELIOData inRawNORLELIO2, out double outMatchScore)
        {
            int Status = 0;
            double MatchScore = 0;
            outMatchScore = 0;

            IFPTData iRawNORLELIO1;

            iRawNORLELIO1.Format = inRawNORLELIO1.Format;
            iRawNORLELIO1.Size = inRawNORLELIO1.Size;
            iRawNORLELIO1.Data = HeapAlloc(ph, HEAP_ZERO_MEMORY, (int)iRawNORLELIO1.Size);
            Marshal.Copy(inRawNORLELIO1.Data, 0, (IntPtr)iRawNORLELIO1.Data, (int)iRawNORLELIO1.Size);

            IFPTData iRawNORLELIO2;

            iRawNORLELIO2.Format = inRawNORLELIO2.Format;
            iRawNORLELIO2.Size = inRawNORLELIO2.Size;
            iRawNORLELIO2.Data = HeapAlloc(ph, HEAP_ZERO_MEMORY, (int)iRawNORLELIO2.Size);
            Marshal.Copy(inRawNORLELIO2.Data, 0, (IntPtr)iRawNORLELIO2.Data, (int)iRawNORLELIO2.Size);

            Status = matchRawFPTs(&iRawNORLELIO1, &iRawNORLELIO2, &MatchScore);

            if (Status == FPAPI_OPERATION_OK)
            {
                outMatchScore = MatchScore;
            }

            HeapFree(ph, 0, iRawNORLELIO1.Data);
            HeapFree(ph, 0, iRawNORLELIO2.Data);

            return Status;
        }

        public static unsafe int PackedFTP_2_RawNORLELIO(NORLELIOData inPackedNORLELIO, out NORLELIOData outRawNORLELIO)
        {
            int Status = 0;

            IFPTData iPackedNORLELIO;

            iPackedNORLELIO.Format = inPackedNORLELIO.Format;
            iPackedNORLELIO.Size = inPackedNORLELIO.Size;
            iPackedNORLELIO.Data = HeapAlloc(ph, HEAP_ZERO_MEMORY, (int)iPackedNORLELIO.Size);
            System.Runtime.InteropServices.Marshal.Copy(inPackedNORLELIO.Data, 0, (IntPtr)iPackedNORLELIO.Data, (int)iPackedNORLELIO.Size);

            IFPTData oRawNORLELIO;

            Status = PackedFTP_2_RawNORLELIO(&iPackedNORLELIO, &oRawNORLELIO);

            outRawNORLELIO = new NORLELIOData();
            if (Status == FPAPI_OPERATION_OK)
            {
                outRawNORLELIO.Format = oRawNORLELIO.Format;
                outRawNORLELIO.Size = oRawNORLELIO.Size;
                outRawNORLELIO.Data = new byte[outRawNORLELIO.Size];
                System.Runtime.InteropServices.Marshal.Copy((IntPtr)oRawNORLELIO.Data, outRawNORLELIO.Data, 0, (int)outRawNORLELIO.Size);
                free_FPAPI_mem(oRawNORLELIO.Data);
            }

            HeapFree(ph, 0, iPackedNORLELIO.Data);

            return Status;
        }

        public static unsafe int FMR378NORLELIO_2_RawNORLELIO(NORLELIOData inFMR378NORLELIO, out NORLELIOData outRawNORLELIO)
        {
            int Status = 0;

            IFPTData iFMR378NORLELIO;

            iFMR378NORLELIO.Format = inFMR378NORLELIO.Format;
            iFMR378NORLELIO.Size = inFMR378NORLELIO.Size;
            iFMR378NORLELIO.Data = HeapAlloc(ph, HEAP_ZERO_MEMORY, (int)iFMR378NORLELIO.Size);

            Marshal.Copy(inFMR378NORLELIO.Data, 0, (IntPtr)iFMR378NORLELIO.Data, (int)iFMR378NORLELIO.Size);

            IFPTData oRawNORLELIO;

            Status = FMR378NORLELIO_2_RawNORLELIO(&iFMR378NORLELIO, &oRawNORLELIO);

            outRawNORLELIO = new NORLELIOData();
            if (Status == FPAPI_OPERATION_OK)
            {
                outRawNORLELIO.Format = oRawNORLELIO.Format;
                outRawNORLELIO.Size = oRawNORLELIO.Size;
                outRawNORLELIO.Data = new byte[outRawNORLELIO.Size];
                System.Runtime.InteropServices.Marshal.Copy((IntPtr)oRawNORLELIO.Data, outRawNORLELIO.Data, 0, (int)outRawNORLELIO.Size);
                free_FPAPI_mem(oRawNORLELIO.Data);
            }

            HeapFree(ph, 0, iFMR378NORLELIO.Data);

            return Status;
        }

        /**
           The PInvoke function of the function CopyrightFP.
         */
        public static unsafe string CopyrightFPW()
        {
            // Reads the NUL-terminated native string byte by byte and decodes it as UTF-8. The
            // native buffer is never freed here.
            byte* tmp_str = CopyrightFP();

            int len = 0;
            while (tmp_str[len] != 0x0)
            {
                len++;
            }

            byte[] byteStrArray = new byte[len];

            for (int i = 0; i < len; i++)
                byteStrArray[i] = tmp_str[i];

            return System.Text.Encoding.UTF8.GetString(byteStrArray, 0, byteStrArray.Length);
        }
    }
}
