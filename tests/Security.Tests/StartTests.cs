/*
 * Checks what BMP2NORLELIO and MatchNORLELIO print before any work: a banner, a report on
 * token.dat and CustomerID.dat in the program folder, and a usage text when the arguments are
 * wrong. The exit status is 0 in every case tested here.
 */
using System.Linq;
using Xunit;

namespace Security.Tests
{
    /// <summary>What both programs do before their work: the banner, the licence check and the arguments.</summary>
    public class StartTests
    {
        [Theory]
        [InlineData("BMP2NORLELIO", "bmp2fpt format in.bmp outNORLELIO")]
        [InlineData("MatchNORLELIO", "match format in_match_list.txt out_score_list.txt")]
        public void OtherThanThreeArgumentsPrintsUsage(string program, string usage)
        {
            using var folder = new Folder();
            // Four arguments are one too many, yet the program still exits with 0.
            var (code, output) = folder.Run(program, "1", "2", "3", "4");
            Assert.Equal(0, code);
            Assert.StartsWith("Fingerprint SDK stand-in", output);
            Assert.EndsWith($"Error arguments:\n{usage}\nformat: 1=raw txt, 2=raw binary, 3=packed, 4=fmr378\n", output);
        }

        [Theory]
        [InlineData("BMP2NORLELIO", -1, 32, "License file {0}\\token.dat not found\n")]
        [InlineData("MatchNORLELIO", -1, 32, "License file {0}\\token.dat not found\n")]
        [InlineData("BMP2NORLELIO", 1000, 32, "1000 of 1024 bytes read from {0}\\token.dat\n")]
        [InlineData("MatchNORLELIO", 1025, 32, "1025 of 1024 bytes read from {0}\\token.dat\n")]
        [InlineData("BMP2NORLELIO", 1024, -1, "CustomerID file {0}\\CustomerID.dat not found\n")]
        [InlineData("MatchNORLELIO", 1024, -1, "CustomerID file {0}\\CustomerID.dat not found\n")]
        [InlineData("BMP2NORLELIO", 1024, 32, "Enable License returned code -3\nSDK Key does not match the one stored in license token\nApplication will run in evaluation mode\n")]
        [InlineData("MatchNORLELIO", 1024, 10, "Enable License returned code -3\nSDK Key does not match the one stored in license token\nApplication will run in evaluation mode\n")]
        public void LicenceCheckReportsAndTheProgramGoesOn(string program, int tokenBytes, int customerIdBytes, string report)
        {
            using var folder = new Folder();
            if (tokenBytes >= 0)
                folder.Write("token.dat", Enumerable.Repeat((byte)7, tokenBytes).ToArray());
            if (customerIdBytes >= 0)
                folder.Write("CustomerID.dat", Enumerable.Repeat((byte)'1', customerIdBytes).ToArray());
            // No arguments are given, so each report must be followed directly by the usage error,
            // showing the run goes on past the licence check.
            var (code, output) = folder.Run(program);
            Assert.Equal(0, code);
            // The report names the files with a backslash after the folder path, so the temporary
            // path is put into it.
            Assert.Contains("\n" + string.Format(report, folder.Dir) + "Error arguments:\n", output);
        }

        [Theory]
        [InlineData("BMP2NORLELIO", "finger.bmp", "out.t")]
        [InlineData("MatchNORLELIO", "list.txt", "scores.txt")]
        public void UnknownFormatIsNamed(string program, string input, string output)
        {
            using var folder = new Folder();
            folder.Write("finger.bmp", Folder.PrintA);
            folder["list.txt"] = "a.t a.t\n";
            // Format 5 is outside 1 to 4; the program exits with 0 after listing the valid
            // formats.
            var run = folder.Run(program, "5", input, output);
            Assert.Equal(0, run.Code);
            Assert.EndsWith("\nformat: 1=raw txt, 2=raw binary, 3=packed, 4=fmr378\n", run.Output);
        }
    }
}
