/*
 * Runs BMP2NORLELIO on generated BMP images in a temporary Folder and checks its exit status, its
 * printed report and the template file it writes. A good print must give a template in each of the
 * four formats. A flat image and a damaged BMP must fail with the exit codes and messages asserted
 * here.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Security.Tests
{
    public class BMP2NORLELIOTests
    {
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(4)]
        public void WritesTheTemplateInEachFormat(int format)
        {
            using var folder = new Folder();
            folder.Write("finger.bmp", Folder.PrintA);
            var (code, output) = folder.Run("BMP2NORLELIO", format.ToString(), "finger.bmp", "finger.t");
            Assert.Equal(0, code);
            var quality = Regex.Match(output, @"input image quality = (\d+); size = (\d+) in pixels\n");
            Assert.InRange(int.Parse(quality.Groups[1].Value), 60, 100);
            // The reported size must lie between half and all of the 250 by 260 image, that is
            // 32500 to 65000 pixels.
            Assert.InRange(int.Parse(quality.Groups[2].Value), 250 * 260 / 2, 250 * 260);
            int count = int.Parse(Regex.Match(output, @"template has (\d+) minutiae\n").Groups[1].Value);
            Assert.InRange(count, 4, 128);
            switch (format)
            {
                case 1:
                    var lines = folder["finger.t"].Split('\n', StringSplitOptions.RemoveEmptyEntries);
                    Assert.Equal(count.ToString(), lines[0]);
                    // Every line after the count must read type, x, y, angle with type 1 or 2, and
                    // there must be exactly as many such lines as the count says.
                    Assert.Equal(count, lines.Skip(1).Count(line => Regex.IsMatch(line, @"^[12], \d+, \d+, \d+$")));
                    Assert.Contains(lines, line => line.StartsWith("1,"));
                    Assert.Contains(lines, line => line.StartsWith("2,"));
                    break;
                case 2:
                    var raw = folder.Bytes("finger.t");
                    // Format 2 has no header, only 16 bytes per minutia, so 20 minutiae give 320
                    // bytes.
                    Assert.Equal(16 * count, raw.Length);
                    for (int i = 0; i < raw.Length; i += 16)
                    {
                        // The four 32-bit fields are type, x within the 250-pixel width, y within
                        // the 260-pixel height, and an angle from 0 to 359.
                        Assert.InRange(BitConverter.ToInt32(raw, i), 1, 2);
                        Assert.InRange(BitConverter.ToInt32(raw, i + 4), 0, 249);
                        Assert.InRange(BitConverter.ToInt32(raw, i + 8), 0, 259);
                        Assert.InRange(BitConverter.ToInt32(raw, i + 12), 0, 359);
                    }
                    break;
                default:
                    // MatchNORLELIOTests reads these back.
                    Assert.NotEmpty(folder.Bytes("finger.t"));
                    break;
            }
        }

        [Fact]
        public void ARefusedConversionIsReported()
        {
            using var folder = new Folder();
            folder.Write("blank.bmp", Folder.Bmp(250, 260, (x, y) => 128));
            var (code, output) = folder.Run("BMP2NORLELIO", "4", "blank.bmp", "blank.t");
            // The converter's -13 becomes exit status 243 as the shell sees it, 256 - 13.
            Assert.Equal(256 - 13, code);
            Assert.EndsWith("RawNORLELIO_2_FMR378NORLELIO returned error code -13\n", output);
        }

        [Theory]
        [InlineData("signature")]
        [InlineData("depth")]
        [InlineData("compression")]
        [InlineData("rows cut short")]
        public void RejectsWhatIsNotAnUncompressed8BitBmp(string fault)
        {
            // PrintA is a shared static array, so it is cloned before being damaged; writing into
            // it would change the image the other tests use.
            var bmp = (byte[])Folder.PrintA.Clone();
            switch (fault)
            {
                case "signature": bmp[1] = (byte)'A'; break;
                // Offset 28 is the bits-per-pixel field of the BMP info header and offset 30 its
                // compression field, which Bmp writes as 8 and 0.
                case "depth": bmp[28] = 24; break;
                case "compression": bmp[30] = 1; break;
                // Dropping three bytes leaves the last stored row short of its padded stride.
                default: Array.Resize(ref bmp, bmp.Length - 3); break;
            }
            using var folder = new Folder();
            folder.Write("finger.bmp", bmp);
            var (code, output) = folder.Run("BMP2NORLELIO", "1", "finger.bmp", "finger.t");
            // Exit status 255 is the program's -1 as the shell sees it.
            Assert.Equal(255, code);
            Assert.EndsWith("error=-1 when converting raw img to bmp img\n", output);
        }
    }
}
