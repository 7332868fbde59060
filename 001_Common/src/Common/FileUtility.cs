using System.IO;

namespace Common
{
    public class FileUtility
    {
        /// <summary>
        /// Loops because a single FileStream.Read may return fewer bytes than requested.
        /// </summary>
        public static byte[] ReadAllBytes(string path)
        {
            byte[] bytes;
            using (var fStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                int n = 0;
                int N = (int)fStream.Length;
                bytes = new byte[N];
                while (N > 0)
                {
                    int nn = fStream.Read(bytes, n, N);
                    n += nn;
                    N -= nn;
                }
                
            }
            return bytes;
        }

        public static void WriteAllBytes(string path, byte[] data)
        {
            using (var fStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                fStream.Write(data, 0, data.Length);
            }
        }
    }
}
