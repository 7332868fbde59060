/*
 * Reads and writes whole files as byte arrays through FileStream, for images, templates and
 * license files.
 */
using System.IO;

namespace Common
{
    public class FileUtility
    {
        public static byte[] ReadAllBytes(string path)
        {
            byte[] bytes;
            using (var fStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                int offset = 0;
                int remaining = (int)fStream.Length;
                bytes = new byte[remaining];
                // Read may return fewer bytes than asked, so the loop advances offset until the
                // whole length, taken as an int, is filled.
                while (remaining > 0)
                {
                    int bytesRead = fStream.Read(bytes, offset, remaining);
                    offset += bytesRead;
                    remaining -= bytesRead;
                }
                
            }
            return bytes;
        }

        public static void WriteAllBytes(string path, byte[] data)
        {
            // FileMode.Create truncates an existing file, and FileShare.None blocks other access
            // until the stream closes.
            using (var fStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                fStream.Write(data, 0, data.Length);
            }
        }
    }
}
