/*
 * Activates the SDK license from two files: a 1024-byte token and a customer ID of up to 32 bytes.
 * Both are read into byte arrays and passed to the wrapper, which copies exactly 1024 and 32 bytes
 * into native buffers before the native call. The returned status is printed with a message, and
 * every status other than FPAPI_OPERATION_OK reports that the application runs in evaluation mode.
 */
using System;
using System.Runtime.CompilerServices ;
using System.IO;

namespace Common
{
    public static class LicenseCheck
    {
        public static int ActivateSDKLicense(string CustomerIdFile, string TokenFile)
        {
            byte[] Token = null;

            /* Step-1: Read Token */
            try
            {
                Token = FileUtility.ReadAllBytes(TokenFile);
            }
            catch (Exception)
            {
                Console.Write(String.Format("License file {0} not found\n", TokenFile));
                // File errors return -1 without calling the SDK.
                return -1;
            }

            // The token must be exactly 1024 bytes because the wrapper copies that many bytes from
            // it.
            if (Token.Length != 1024)
            {
                Console.Write(String.Format("{0} of {1} bytes read from {2}\n", Token.Length, 1024, TokenFile));
                return -1;
            }

            int Status;
            uint TokenYear = 0;    // The value is updated by the function EnableInovixFpSDKLicense
            uint SDKYear = 0;      // The value is updated by the function EnableInovixFpSDKLicense

            /* Step-2: Read CustomerIdFile */
            try
            {
                // The using statement has no braces, so its body is the single Read that follows.
                // Read fills at most 32 bytes; a shorter file leaves the rest of the shared static
                // array as it was.
                using (FileStream fs = File.OpenRead(CustomerIdFile))

                    fs.Read(CustomerID, 0, CustomerID.Length);
            }
            catch (Exception)
            {
                Console.Write(String.Format("CustomerID file {0} not found\n", CustomerIdFile));
                return -1;
            }

            /* Step-3: Enable Inovix sdk License */
            Status = Inovix_FP_SDK_API_CSWrapper.EnableInovixFpSDKLicense(CustomerID, Token, ref TokenYear, ref SDKYear);

            Console.Write(String.Format("Enable License returned code {0}\n", Status));
            // TokenYear and SDKYear are set by the native call through the ref parameters and are
            // printed only for the bad-year and success cases.
            switch (Status)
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

            // Returns the SDK status unchanged, so 1 means the license is enabled.
            return Status;
        }

        /// <summary>
        /// Static and shared by every call; its 32-byte length sets how much of the customer ID
        /// file is read.
        /// </summary>
        static byte[] CustomerID = new byte[32];
    }
}
