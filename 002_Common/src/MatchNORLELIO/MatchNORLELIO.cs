/*
 * A command-line batch matcher. It reads a list of template-file pairs and loads each pair in one
 * of four formats as a raw template. It then scores the pair with the wrapper's matcher and writes
 * one line per pair to an output file. A load failure writes -1 or -2 in place of the score, while
 * a failed match closes both files and ends the program with -1. Only the time spent inside the
 * match call is summed, and the average per matched pair is printed at the end.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Common;
using System.Reflection;
using System.Text.RegularExpressions;


namespace MatchNORLELIO
{
	class MatchNORLELIO
	{
		/// <summary>
		/// Main reads this counter before and after each match call, and reads the frequency once
		/// at the end to turn the summed ticks into milliseconds.
		/// </summary>
		[DllImport("coredll.dll", SetLastError = true)]
		public static extern bool QueryPerformanceCounter(out long lpPerformanceCount);
		[DllImport("coredll.dll", SetLastError = true)]
		public static extern bool QueryPerformanceFrequency(out long lpFrequency);

		/// <summary>
		/// Parses a text template. The first line holds the minutia count, and each following line
		/// holds one minutia. Each minutia is packed into MINData_Size bytes as four 4-byte ints:
		/// type, x, y and orientation. Example: with 2 minutiae, Data is 32 bytes long, and the
		/// second record's y starts at offset 16 + 8 = 24. outRawNORLELIO stays null only when the
		/// file can't be opened or the count line is bad or too large.
		/// </summary>
		private static Int32 loadTemplateTXT(String fileName, out Inovix_FP_SDK_API_CSWrapper.NORLELIOData outRawNORLELIO)
		{
			StreamReader sr = null;
			outRawNORLELIO = null;

			try
			{
				sr = new StreamReader(fileName);
			}
			catch (Exception x)
			{
				Console.Write(String.Format("\ncan't open file {0}\n{1}\n", fileName, x.Message));
				return Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_ERROR;
			}

			// First line contains number of minutiae
			Int32 nLines;
			if (!Int32.TryParse(sr.ReadLine(), out nLines))
			{
				Console.Write("\nWrong format line = 0\n");
				sr.Close();
				return Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_ERROR;
			}
			// Counts above MAX_MINUTIAE_IN_NORLELIO, which is 128, are rejected before the buffer
			// is sized.
			if (nLines > Inovix_FP_SDK_API_CSWrapper.MAX_MINUTIAE_IN_NORLELIO)
			{
				Console.Write(String.Format("\ntoo many minutiae {0}\n", nLines));
				sr.Close();
				return Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_ERROR;
			}
			outRawNORLELIO = new Inovix_FP_SDK_API_CSWrapper.NORLELIOData();
			// Allocate Raw NORLELIO data as 4 integers for each line we read: type, x, y, orientation;
			outRawNORLELIO.Data = new Byte[nLines * Inovix_FP_SDK_API_CSWrapper.MINData_Size];
			// If the file ends early, Size below counts only the records read.
			int i = 0;
			for (; !sr.EndOfStream && (i < nLines); i++)
			{
				// The pattern is not anchored and matches only runs of digits. Four
				// comma-separated numbers anywhere in the line therefore satisfy it.
				Regex regex = new Regex(@"(\d+)\s*,\s*(\d+)\s*,\s*(\d+)\s*,\s*(\d+)");
				Match match = regex.Match(sr.ReadLine());

				if (match.Success == false)
				{
					Console.Write(String.Format("\nWrong format line = {0}\n", i + 1));
					sr.Close();
					return Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_ERROR;
				}

				int type = Int32.Parse(match.Groups[1].Value);
				int x = Int32.Parse(match.Groups[2].Value);
				int y = Int32.Parse(match.Groups[3].Value);
				int orientation = Int32.Parse(match.Groups[4].Value);
				// Copy our Int into array of bytes.
				BitConverter.GetBytes(type).CopyTo(outRawNORLELIO.Data, (i * Inovix_FP_SDK_API_CSWrapper.MINData_Size) + 0);
				BitConverter.GetBytes(x).CopyTo(outRawNORLELIO.Data, (i * Inovix_FP_SDK_API_CSWrapper.MINData_Size) + 4);
				BitConverter.GetBytes(y).CopyTo(outRawNORLELIO.Data, (i * Inovix_FP_SDK_API_CSWrapper.MINData_Size) + 8);
				BitConverter.GetBytes(orientation).CopyTo(outRawNORLELIO.Data, (i * Inovix_FP_SDK_API_CSWrapper.MINData_Size) + 12);
			}

			sr.Close();

			outRawNORLELIO.Format = Inovix_FP_SDK_API_CSWrapper.NORLELIOFormat.NORLELIO_FORMAT_RAW;
			// Example: if 3 records were read, Size is 48, even when Data was sized for more
			// records.
			outRawNORLELIO.Size = (UInt32)(i * Inovix_FP_SDK_API_CSWrapper.MINData_Size);
			return Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_OK;
		}

		/// <summary>
		/// Loads a binary raw template as it is: Data holds the file's bytes and Size holds their
		/// count. Format is set before the read, so it is RAW even if opening the file fails.
		/// </summary>
		private static int loadTemplateRAW(String fileName, out Inovix_FP_SDK_API_CSWrapper.NORLELIOData outRawNORLELIO)
		{
			outRawNORLELIO = new Inovix_FP_SDK_API_CSWrapper.NORLELIOData();
			outRawNORLELIO.Format = Inovix_FP_SDK_API_CSWrapper.NORLELIOFormat.NORLELIO_FORMAT_RAW;
			try
			{
				using (FileStream fsSource = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				{
					// Read the source file into a byte array.
					outRawNORLELIO.Data = new byte[fsSource.Length];
					fsSource.Read(outRawNORLELIO.Data, 0, (Int32)fsSource.Length);
				}
			}
			catch (Exception x)
			{
				Console.Write(String.Format("\ncan't open file {0}\n{1}\n", fileName, x.Message));
				return Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_ERROR;
			}


			outRawNORLELIO.Size = (UInt32)outRawNORLELIO.Data.Length;

			return Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_OK;
		}

		/// <summary>
		/// Reads a packed template file and converts it to raw through the wrapper. The wrapper's
		/// status is returned as this method's result. The wrapper stages the bytes in its own
		/// native buffer, so Data is nulled once the conversion returns.
		/// </summary>
		private static int loadTemplatePKT(String fileName, out Inovix_FP_SDK_API_CSWrapper.NORLELIOData outRawNORLELIO)
		{
			Int32 res = Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_OK;
			byte[] readBytes = null;
			Inovix_FP_SDK_API_CSWrapper.NORLELIOData norleLio = new Inovix_FP_SDK_API_CSWrapper.NORLELIOData();
			try
			{
				using (FileStream fsSource = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				{
					// Read the source file into a byte array.
					readBytes = new byte[fsSource.Length];
					fsSource.Read(readBytes, 0, (Int32)fsSource.Length);
				}
			}
			catch (Exception x)
			{
				Console.Write(String.Format("\ncan't open file {0}\n{1}\n", fileName, x.Message));
				outRawNORLELIO = null;
				return Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_ERROR;
			}


			norleLio.Format = Inovix_FP_SDK_API_CSWrapper.NORLELIOFormat.NORLELIO_FORMAT_PACKED;
			norleLio.Size = (UInt32)readBytes.Length;
			norleLio.Data = readBytes;
			res = Inovix_FP_SDK_API_CSWrapper.PackedFTP_2_RawNORLELIO(norleLio, out outRawNORLELIO);
			norleLio.Data = null;

			return res;
		}

		/// <summary>
		/// Follows the same steps as loadTemplatePKT, but for an FMR378 file. Here Size is set
		/// inside the using block, right after the read.
		/// </summary>
		private static int loadFMR378(String fileName, out Inovix_FP_SDK_API_CSWrapper.NORLELIOData outRawNORLELIO)
		{
			Int32 res = Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_OK;
			Inovix_FP_SDK_API_CSWrapper.NORLELIOData fmr378 = new Inovix_FP_SDK_API_CSWrapper.NORLELIOData();
			fmr378.Data = null;
			fmr378.Format = Inovix_FP_SDK_API_CSWrapper.NORLELIOFormat.NORLELIO_FORMAT_FMR378;
			try
			{
				using (FileStream fsSource = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				{
					// Read the source file into a byte array.
					fmr378.Data = new byte[fsSource.Length];
					fsSource.Read(fmr378.Data, 0, (Int32)fsSource.Length);
					fmr378.Size = (UInt32)fmr378.Data.Length;
				}
			}
			catch (Exception x)
			{
				Console.Write(String.Format("\ncan't open file {0}\n{1}\n", fileName, x.Message));
				outRawNORLELIO = null;
				return Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_ERROR;
			}


			// FMR378 input is converted to raw here, since matching works on raw templates only.
			res = Inovix_FP_SDK_API_CSWrapper.FMR378NORLELIO_2_RawNORLELIO(fmr378, out outRawNORLELIO);
			fmr378.Data = null;
			return res;
		}



		/// <summary>
		/// Expects three arguments: a format number from 1 to 4, the pair-list file and the output
		/// file. Both files are resolved against the executable's directory. Each list line is
		/// split on single spaces, and its first two words name the template files in that same
		/// directory. A wrong argument count prints usage and returns 0.
		/// </summary>
		private static int Main(string[] args)
		{
			long t0, t1, t2;
			double t = 0;

			Int32 ret1 = 0;
			Int32 ret2 = 0;
			Inovix_FP_SDK_API_CSWrapper.NORLELIOData norlelio1 = new Inovix_FP_SDK_API_CSWrapper.NORLELIOData();
			Inovix_FP_SDK_API_CSWrapper.NORLELIOData norlelio2 = new Inovix_FP_SDK_API_CSWrapper.NORLELIOData();
			norlelio1.Data = null;
			norlelio1.Size = 0;

			norlelio2.Data = null;
			norlelio2.Size = 0;

			StreamReader rd = null;
			StreamWriter wr = null;
			Console.Write(Inovix_FP_SDK_API_CSWrapper.CopyrightFPW());
			String dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

			// The activation status is not checked here; ActivateSDKLicense prints its own
			// messages.
			LicenseCheck.ActivateSDKLicense(dir + "\\CustomerID.dat", dir + "\\token.dat");

			if (args.Length != 3)
			{
				Console.Write("Error arguments:\n");
				Console.Write("match format in_match_list.txt out_score_list.txt\n");
				Console.Write("format: 1=raw txt, 2=raw binary, 3=packed, 4=fmr378\n");
				return 0;
			}

			Int32 format = Int32.Parse(args[0]);
			rd = new StreamReader(dir + "\\" + args[1]);
			wr = new StreamWriter(dir + "\\" + args[2]);

			String fn1;
			String fn2;
			Int32 cntr = 0;

			while (!rd.EndOfStream)
			{
				String rdLine = rd.ReadLine();
				String[] rdWords = rdLine.Split(' ');
				fn1 = dir + "\\" + rdWords[0];
				fn2 = dir + "\\" + rdWords[1];

				// The format is checked again for each line. An unknown format therefore stops the
				// run only once a line has been read, and both files are closed before returning
				// 0.
				switch (format)
				{
					case 1:
						ret1 = loadTemplateTXT(fn1, out norlelio1);
						ret2 = loadTemplateTXT(fn2, out norlelio2);
						break;
					case 2:
						ret1 = loadTemplateRAW(fn1, out norlelio1);
						ret2 = loadTemplateRAW(fn2, out norlelio2);
						break;
					case 3:
						ret1 = loadTemplatePKT(fn1, out norlelio1);
						ret2 = loadTemplatePKT(fn2, out norlelio2);
						break;
					case 4:
						ret1 = loadFMR378(fn1, out norlelio1);
						ret2 = loadFMR378(fn2, out norlelio2);
						break;
					default:
						Console.Write("format: 1=raw txt, 2=raw binary, 3=packed, 4=fmr378\n");
						wr.Close();
						rd.Close();
						return 0;

				}

				// Template 1 is checked first, so when both templates fail to load, the line
				// records -1.
				if (ret1 != Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_OK)
				{
					wr.WriteLine(string.Format("{0}, {1}, -1", fn1, fn2)); // invalid minutia template 1
					continue;
				}
				if (ret2 != Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_OK)
				{
					wr.WriteLine(string.Format("{0}, {1}, -2", fn1, fn2)); // invalid minutia template 2
					continue;
				}
				Double outScore;
				QueryPerformanceCounter(out t1);
				if (Inovix_FP_SDK_API_CSWrapper.matchRawFPTs(norlelio1, norlelio2, out outScore) != Inovix_FP_SDK_API_CSWrapper.FPAPI_OPERATION_OK)
				{
					wr.Close();
					rd.Close();
					return -1;
				}
				QueryPerformanceCounter(out t2);
				// t sums the counter ticks, and cntr counts the pairs, only for matches that
				// succeeded.
				t += t2 - t1;
				wr.WriteLine(String.Format("{0}, {1}, {2:0.000000}", fn1, fn2, outScore)); // match returned okay
				Console.Write(String.Format("\r {0}", ++cntr));

				// Dropping both arrays lets them be collected before the next pair is loaded.
				norlelio1.Data = null;
				norlelio2.Data = null;

			}

			QueryPerformanceFrequency(out t0);
			// Ticks per millisecond. Example: a frequency of 3,000,000 gives 3000, so t = 6000
			// ticks over cntr = 2 matched pairs prints 1.00 ms.
			double freq = t0 / 1000.0;
			// If no pair was matched, the average is printed as 0.
			Console.Write(String.Format("\nAverage match time = {0:0.00} ms\n", (cntr > 0 ? t / cntr : 0) / freq));

			wr.Close();
			rd.Close();
			return 0;
		}
	}
}
