using System;
using System.Runtime.CompilerServices;
using System.IO;

namespace Common
{
    public class Raw
    {
        int filesize(string ifile)
        {
            return (int)(new FileInfo(ifile).Length);
        }

        int load_file(string ifile, ref Byte[] odata, ref int ofsize)
        {
            odata = FileUtility.ReadAllBytes(ifile);

            ofsize = odata.Length;
            return 1;

        }

        int save_file(string ofile, Byte[] odata, int olen)
        {
            FileUtility.WriteAllBytes(ofile, odata);

            return 1;
        }

        /// <summary>
        /// Converts an uncompressed 8-bit BMP into a top-down Width*Height grayscale buffer with no
        /// row padding. Returns 1 on success and -1 for any rejected input, with buffer set to
        /// null.
        /// </summary>
        public static int convertBMP2RAW(Byte[] bmpPointer, out Byte[] buffer, out uint Width, out uint Height)
        {
            Byte[] IMG_Buffer = null;
            Byte[] hdrBuff = new Byte[54];
            buffer = null;
            Width = 0;
            Height = 0;

            // The smallest accepted file is the 54-byte header plus a 256-entry, 4-byte palette
            // plus one pixel. Pixel data is then read from the fixed offset 1078 (54 + 1024), and
            // the header's own data offset is not consulted.
            if (bmpPointer.Length < (54 + 1024 + 1))  // Header size = 54 and Palette size = 1024. This is a basic image.
                return -1;

            // Load the BMP Header into a byte array
            Buffer.BlockCopy(bmpPointer, 0, hdrBuff, 0, 54);

            // Check BMP file type
            if (hdrBuff[0] != 0x42 || hdrBuff[1] != 0x4D)
                return (-1);

            Width = BitConverter.ToUInt32(hdrBuff, 18);
            Height = BitConverter.ToUInt32(hdrBuff, 22);

            // Check the image depth
            uint Planes = 1;
            // Only BitCount and Compression are read from the header. Planes is fixed at 1, so its
            // part of the check never fails.
            UInt16 BitCount = BitConverter.ToUInt16(hdrBuff, 28);
            uint Compression = BitConverter.ToUInt32(hdrBuff, 30);

            if (Planes != 1 || BitCount != 8 || Compression != 0)
                return (-1);

            // A negative (top-down) height reads as a huge one; an image larger than the file is rejected.
            if ((UInt64)Width * Height > (UInt64)bmpPointer.Length)
                return -1;

            // Allocate buffer for image
            IMG_Buffer = new Byte[Width * Height];

            if (IMG_Buffer == null)
                return -1;

            // Find line width
            uint ldiff = Width % 4;
            // BMP rows are padded to a multiple of 4 bytes. For example, Width 250 gives 250 % 4 =
            // 2, so 2 padding bytes and a stride of 252.
            if (ldiff != 0)
                ldiff = 4 - ldiff;
            else
                ldiff = 0;

            // Copy IMG data into line buffer in preparation for line arrangement
            if (bmpPointer.Length >= (1078 + (Height * (Width + ldiff))))
            {
                for (uint iindex = 0; iindex < Height; iindex++)
                {
                    // BMP rows are stored bottom-up. Source row i goes to output row Height-1-i,
                    // which makes the buffer top-down.
                    Buffer.BlockCopy(bmpPointer, 1078 + (int)(iindex * (Width + ldiff)), IMG_Buffer, (((int)Height - (int)iindex) - 1) * (int)Width, (int)Width);
                }

                buffer = IMG_Buffer;
            }
            else
            {
                IMG_Buffer = null;
                buffer = null;
                return -1;
            }

            return (1);

        }
    }

}
