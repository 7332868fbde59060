/*
 * Command-line tool that turns an 8-bit uncompressed BMP fingerprint image into a minutiae
 * template file. Main activates the SDK license, reads the BMP, converts it to a raw 8-bit pixel
 * buffer with Raw.convertBMP2RAW, scores its quality, extracts the raw template and writes it as
 * text, raw bytes, packed or FMR378, as chosen by the first argument. A status other than
 * FPAPI_OPERATION_OK from the conversion or from an SDK step is printed and returned as the exit
 * code. The quality and extraction steps are timed with the performance counter.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

using Common;

namespace BMP2NORLELIO
{
    class BMP2NORLELIO
    {
        /// <summary>
        /// High-resolution counter imports from coredll.dll; Main divides counter differences by
        /// the frequency to get milliseconds.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern Boolean QueryPerformanceCounter(out Int64 lpPerformanceCount);
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern Boolean QueryPerformanceFrequency(out Int64 lpFrequency);


        /// <summary>
        /// Writes the raw template as text: the minutia count on the first line, then one
        /// comma-separated line per 16-byte record holding its four 32-bit integers.
        /// </summary>
        static void Min2Txt(string filename, Inovix_FP_SDK_API_CSWrapper.NORLELIOData inRawNORLELIO)
        {

            StreamWriter Outfile = File.CreateText(filename);
            // Integer division drops any trailing partial record; for example a Size of 488 gives
            // 30 records, and the last 8 bytes are not written.
            int number = (int)(inRawNORLELIO.Size/Inovix_FP_SDK_API_CSWrapper.MINData_Size);
            Outfile.WriteLine(String.Format("{0}", number));
            byte [] inRaw = inRawNORLELIO.Data;
            for (int i = 0; i < number; i++)
            {
                 // Record i starts at byte i*16, so record 2 reads its ints from offsets 32, 36,
                 // 40 and 44.
                 Outfile.WriteLine(String.Format("{0}, {1}, {2}, {3}",
                 System.BitConverter.ToInt32(inRaw, i*Inovix_FP_SDK_API_CSWrapper.MINData_Size),
                 System.BitConverter.ToInt32(inRaw, i*Inovix_FP_SDK_API_CSWrapper.MINData_Size + 4),
                 System.BitConverter.ToInt32(inRaw, i*Inovix_FP_SDK_API_CSWrapper.MINData_Size + 8),
                 System.BitConverter.ToInt32(inRaw, i*Inovix_FP_SDK_API_CSWrapper.MINData_Size + 12)));
            }
            Outfile.Close();
        }



        static int Main(string[] args)
        {
            Int64 t0, t1, t2;
            byte[] bmp = null;

            Console.Write(Inovix_FP_SDK_API_CSWrapper.CopyrightFPW());

            // The input and output file names are both joined to this folder, so they are looked
            // up next to the executable.
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // Activate the SDK license with your CustomerID & Token files
            LicenseCheck.ActivateSDKLicense(path + "\\CustomerID.dat", path + "\\token.dat");

            byte[] rawBuffer;
            uint Width, Height;
            int Status;
            Inovix_FP_SDK_API_CSWrapper.NORLELIOData data, outfpt;
            double quality;
            int qualityImageSize;
            // Exactly three arguments are required: format, input BMP and output file; any other
            // count prints usage and exits with 0.
            if (args.Length != 3)
            {
                Console.Write("Error arguments:\n");
                Console.Write("bmp2fpt format in.bmp outNORLELIO\n");
                Console.Write("format: 1=raw txt, 2=raw binary, 3=packed, 4=fmr378\n");
                return 0;
            }

            try
            {
                // A read failure prints the exception message and exits with -1 before any
                // conversion.
                bmp = FileUtility.ReadAllBytes(path + '\\' + args[1]);
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                return -1;
            }

            // Fails unless the data starts with BM, is 8 bits per pixel, uncompressed, and long
            // enough for the padded rows after the 1078-byte header and palette.
            Status = Raw.convertBMP2RAW(bmp, out rawBuffer, out Width, out Height);
            if (Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_OK != Status)
            {
                Console.WriteLine(String.Format("error={0} when converting raw img to bmp img",Status));
                return Status;
            }

            // Start tick for the quality timing; the frequency is read once and reused for the
            // template timing.
            QueryPerformanceCounter(out t1);
            QueryPerformanceFrequency(out t0);
            // Ticks per millisecond: at 3,000,000 ticks per second this is 3000, so a difference
            // of 6000 ticks prints 2.00 ms.
            double frequency = (double)t0 / 1000;

            // quality is kept for case 4, where it becomes the FMR378 finger quality byte.
            Status = Inovix_FP_SDK_API_CSWrapper.getFpImgQuality(rawBuffer, Width, Height, out quality, out qualityImageSize);
            if (Status != Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_OK)
            {
                Console.WriteLine(String.Format("getFpImgQuality returned error code {0}", Status));
                return Status;
            }

            
            QueryPerformanceCounter(out t2);
            Console.Write(String.Format("\ngetFpImgQuality time = {0:0.00} ms\n", (t2 - t1) / frequency));
            Console.Write(String.Format("input image quality = {0}; size = {1} in pixels\n", quality, qualityImageSize));


            QueryPerformanceCounter(out t1);
            // The wrapper copies the native template into a managed array and frees the native
            // block, so data owns its bytes.
            Status = Inovix_FP_SDK_API_CSWrapper.generateRawNORLELIO(rawBuffer, Width, Height, out data);
            if (Status != Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_OK)
            {
                Console.WriteLine(String.Format("generateRawNORLELIO returned error code {0}", Status));
                return Status;
            }

            QueryPerformanceCounter(out t2);
            Console.Write(String.Format("\ngenerateRawNORLELIO time = {0:0.00} ms\n", (t2 - t1)/frequency));
            // The minutia count is Size divided by the 16-byte record size, the same number
            // Min2Txt writes first.
            Console.Write(String.Format("template has {0} minutiae\n", data.Size/Inovix_FP_SDK_API_CSWrapper.MINData_Size));
            // The pixel buffer is no longer needed; Width and Height stay in use for the FMR378
            // record.
            rawBuffer = null;


            int format;

            // Parsed only after the template is built, so every format pays for extraction; a
            // non-numeric value makes Int32.Parse throw.
            format = Int32.Parse(args[0]);
            switch (format)
            {
                case 1:   // txt, Raw
                    Min2Txt(path + '\\' + args[2], data);
                    break;
                case 2:
                    // Format 2 writes the raw 16-byte minutia records unchanged.
                    FileUtility.WriteAllBytes(path + "\\" + args[2], data.Data);
                    break;
                case 3:
                    // The wrapper copies data into a native heap block, calls the packer, copies
                    // the packed result back and frees both native blocks.
                    Status = Inovix_FP_SDK_API_CSWrapper.RawNORLELIO_2_PackedFTP(data, out outfpt);
                    if (Status != Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_OK)
                    {
                        Console.WriteLine(String.Format("RawNORLELIO_2_PackedFTP returned error code {0}", Status));
                        return Status;
                    }
                    FileUtility.WriteAllBytes(path + "\\" + args[2], outfpt.Data);
                    break;
                // Finger position is recorded as unknown and impression as live-scan plain; the
                // UInt16 casts keep only the low 16 bits of Height and Width.
                case 4:
                    // The quality score is rounded to the nearest byte, for example 72.6 + 0.5
                    // becomes 73.
                    Status = Inovix_FP_SDK_API_CSWrapper.RawNORLELIO_2_FMR378NORLELIO(data, (byte)(quality + 0.5), Inovix_FP_SDK_API_CSWrapper.FINGPOS_UK, Inovix_FP_SDK_API_CSWrapper.IMPTYPE_LSP, (UInt16)Height, (UInt16)Width, out outfpt);
                    if (Status != Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_OK)
                    {
                        Console.WriteLine(String.Format("RawNORLELIO_2_FMR378NORLELIO returned error code {0}", Status));
                        return Status;
                    }
                    FileUtility.WriteAllBytes(path + "\\" + args[2], outfpt.Data);
                    break;
                // An unknown format prints usage, writes nothing and still returns 0.
                default:
                    Console.Write("format: 1=raw txt, 2=raw binary, 3=packed, 4=fmr378\n");
                    break;
            }
            return 0;
        }
    }
}
