/*
 * Loads a 1024-byte token file and a customer ID file, passes both to the wrapper's license call,
 * and prints a message for each status code that call returns. If a file can't be read or the
 * token has the wrong length, it returns -1 before the license call is made. Otherwise it returns
 * the license call's code unchanged. Every code other than success is reported as evaluation mode.
 */
using System;
using System.IO;


namespace Common
{
	public static class LicenseCheck
	{
		/// <summary>
		/// Holds 32 bytes, which is the number of bytes the wrapper copies into native memory. The
		/// buffer is static, so it is shared by all calls, and a shorter file overwrites only its
		/// leading bytes.
		/// </summary>
		private static byte[] CustomerID = new byte[32];

		public static int ActivateSDKLicense(String CustomerIdFile, String TokenFile)
		{
			byte[] token;
			int nRet = Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_ERROR;
			UInt32 TokenYear = 0;
			UInt32 SDKYear = 0;

			try
			{
				token = Common.FileUtility.ReadAllBytes(TokenFile);
			}
			catch (Exception)
			{
				Console.Write(String.Format("License file {0} not found\n", TokenFile));
				return -1;
			}

			// The wrapper copies exactly 1024 token bytes, so a token of any other length is
			// rejected here with -1.
			if (token.Length != 1024)
			{
				Console.Write(String.Format("{0} of {1} bytes read from {2}\n", token.Length, 1024, TokenFile));
				return -1;
			}

			try
			{
				using (FileStream customerIdStream = File.OpenRead(CustomerIdFile))
				{
					customerIdStream.Read(Common.LicenseCheck.CustomerID, 0, Common.LicenseCheck.CustomerID.Length);
				}
			}
			catch (Exception)
			{
				Console.Write(String.Format("CustomerID file {0} not found\n", CustomerIdFile));
				return -1;
			}

			// TokenYear and SDKYear are filled in by this call. They are printed below only for
			// the bad-year case and the success case.
			nRet = Inovix_FP_SDK_API_CSWrapper.EnableInovixFpSDKLicense(Common.LicenseCheck.CustomerID, token, ref TokenYear, ref SDKYear);

			Console.Write(String.Format("Enable License returned code {0}\n", nRet));

			switch (nRet)
			{
				case Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_ERROR:
					Console.Write("IMGAPI_OPERATION_ERROR\n");
					Console.Write("Application will run in evaluation mode\n");
					break;
				case Inovix_FP_SDK_API_CSWrapper.FPAPI_BAD_CUSTOMERID:
					Console.Write("CustomerId does not match the one stored in license token\n");
					Console.Write("Application will run in evaluation mode\n");
					break;
				case Inovix_FP_SDK_API_CSWrapper.FPAPI_BAD_SDKKEY:
					Console.Write("SDK Key does not match the one stored in license token\n");
					Console.Write("Application will run in evaluation mode\n");
					break;
				case Inovix_FP_SDK_API_CSWrapper.FPAPI_BAD_SDKYEAR:
					Console.Write(String.Format("Token Year ({0}) must be higher than SDK Year ({1})\n", TokenYear, SDKYear));
					Console.Write("Application will run in evaluation mode\n");
					break;
				case Inovix_FP_SDK_API_CSWrapper.FPAPI_BAD_HARDWAREID:
					Console.Write("SDK HardwareID Token does not match the one stored in license token\n");
					Console.Write("Application will run in evaluation mode\n");
					break;
				case Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_OK:
					Console.Write("INOVIX IMAGE SDK license enabled.\n");
					Console.Write(String.Format("TokenYear={0} SDKYear={1}\n", TokenYear, SDKYear));
					break;
				default:
					Console.Write("Unknown return code.\n");
					Console.Write("Application will run in evaluation mode\n");
					break;
			}
			return nRet;
		}


	}



}
