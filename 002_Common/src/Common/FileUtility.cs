/*
 * Reads a whole file into a byte array, or writes a byte array out as a file; each call opens its
 * own stream and closes it before returning.
 */
using System.IO;
using System.Runtime.CompilerServices;


namespace Common
{
	public class FileUtility {
		public FileUtility()
		{
		}

		public static byte[] ReadAllBytes(string path)
		{
			byte[] result;
			using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				int offset = 0;
				int remaining;
				int length = remaining = (int)fileStream.Length;
				result = new byte[length];
				// Read may return fewer bytes than requested, so the loop moves offset forward and
				// shrinks remaining until the whole length is filled.
				while (remaining > 0)
				{
					int bytesRead = fileStream.Read(result, offset, remaining);
					offset += bytesRead;
					remaining -= bytesRead;
				}
			}
			return result;
		}

		public static void WriteAllBytes(string path, byte[] data)
		{
			using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				fileStream.Write(data, 0, data.Length);
			}
		}
	}
}
