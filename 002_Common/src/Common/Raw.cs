/*
 * Converts an in-memory 8-bit uncompressed BMP into a top-down raw buffer of Width times Height
 * bytes, dropping the palette and row padding. convertBMP2RAW checks the signature, bit depth and
 * compression fields, then copies each stored row. It returns 1 on success and -1 on rejected
 * input, with buffer null.
 */
using System;
using System.IO;

namespace Common
{
    public class Raw
    {
        #region RAW file functions

        private int filesize(string ifile)
        {
            return (int)new System.IO.FileInfo(ifile).Length;
        }

        private int load_file(string ifile, ref byte[] odata, ref int ofsize)
        {
            odata = System.IO.File.ReadAllBytes(ifile);
            ofsize = odata.Length;
            return 1;
        }

        private int save_file(string ofile, byte[] odata, int olen)
        {
            System.IO.File.WriteAllBytes(ofile, odata);
            return 1;
        }

        #endregion


        public static int convertBMP2RAW(byte[] bmpPointer, out byte[] buffer, out UInt32 Width, out UInt32 Height)
        {
            byte[] bmp = null;

            byte[] bmpInfo = new byte[54];

            buffer = null;
            Width = 0;
            Height = 0;

            if (bmpPointer.Length < 1079) { return -1; }

            System.Buffer.BlockCopy(bmpPointer, 0, bmpInfo, 0, 54);

            if ((bmpInfo[0] != 'B') || (bmpInfo[1] != 'M'))
            { return -1; }//Invalid bmp file

            Width = BitConverter.ToUInt32(bmpInfo, 18);
            Height = BitConverter.ToUInt32(bmpInfo, 22);

            uint padding, j;

            UInt32 Planes = 1;
            UInt16 BitsPerPixel = BitConverter.ToUInt16(bmpInfo, 28);
            j = BitConverter.ToUInt32(bmpInfo, 30);


            if ((Planes != 1) || (BitsPerPixel != 8) || (j != 0))
            { return -1; }//not a grayscale image with no compression

            // Stored rows are padded to a multiple of four bytes; width 10 gives 10 % 4 = 2, so
            // padding is 2 and each row spans 12 bytes.
            padding = Width % 4;
            if (padding != 0)
                padding = 4 - padding;
            else
                padding = 0;

            // Pixels start at 1078, the 54-byte header plus a 256-entry, four-byte palette; every
            // padded row must fit.
            if (bmpPointer.Length >= 1078 + ((long)Height * ((long)Width + padding)))
            {
                bmp = new byte[(long)Width * Height];

                if (bmp == null) { return -1; }//reserved main buffer is null

                for (j = 0; j < Height; j++)
                {
                    // BMP rows run bottom-up, so stored row j lands in output row Height - j - 1;
                    // with Height 3, row 0 becomes row 2.
                    System.Buffer.BlockCopy(bmpPointer, (int)(1078 + (j * (Width + padding))), bmp, (int)((Height - j - 1) * Width), (int)Width);
                }
                buffer = bmp;
            }
            else
            {
                bmp = null;
                buffer = null;
                return -1;
            }
            return 1;
        }
    }
}
