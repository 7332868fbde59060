/*
 * Builds templates with BMP2NORLELIO or writes them by hand, then runs MatchNORLELIO on a list of
 * template pairs and checks the score written for each pair. Scores returns the third field of
 * each non-empty line of scores.txt, in list order. A template against itself scores 100.000000,
 * an unreadable first template -1 and an unreadable second one -2.
 */
using System.Linq;
using Xunit;

namespace Security.Tests
{
    public class MatchNORLELIOTests
    {
        static string[] Scores(Folder folder, string format, string list)
        {
            folder["list.txt"] = list;
            var (code, output) = folder.Run("MatchNORLELIO", format, "list.txt", "scores.txt");
            Assert.Equal(0, code);
            Assert.Contains("Average match time = ", output);
            return folder["scores.txt"].Split('\n').Where(line => line != "").Select(line => line.Split(", ")[2]).ToArray();
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(4)]
        public void ScoresTemplatesMadeByBMP2NORLELIO(int format)
        {
            using var folder = new Folder();
            folder.Write("a.bmp", Folder.PrintA);
            folder.Write("b.bmp", Folder.PrintB);
            Assert.Equal(0, folder.Run("BMP2NORLELIO", format.ToString(), "a.bmp", "a.t").Code);
            Assert.Equal(0, folder.Run("BMP2NORLELIO", format.ToString(), "b.bmp", "b.t").Code);
            // A missing text template, or a packed or FMR378 one that the SDK refuses; a raw binary
            // file is taken as it is. A missing file is reported in every format.
            folder.Write("bad.t", new byte[] { 5, 0, 0 });
            var bad = format == 1 ? "missing.t" : "bad.t";
            // In format 2 the bad.t lines are left out, so in every format the last two scores
            // belong to the final two pairs.
            var list = "a.t a.t\na.t b.t\n" + (format == 2 ? "" : $"{bad} a.t\na.t {bad}\n") + "a.t missing.t\nb.t b.t\n";

            var scores = Scores(folder, format.ToString(), list);
            Assert.Equal("100.000000", scores[0]);
            // Two different prints must score no more than 50.
            Assert.InRange(double.Parse(scores[1]), 0, 50);
            if (format != 2)
                Assert.Equal(new[] { "-1", "-2" }, scores.Skip(2).Take(2));
            Assert.Equal(new[] { "-2", "100.000000" }, scores.TakeLast(2));
        }

        [Fact]
        public void APairThatCannotBeMatchedStopsTheRunAndKeepsTheScoresBeforeIt()
        {
            using var folder = new Folder();
            folder.Write("a.bmp", Folder.PrintA);
            Assert.Equal(0, folder.Run("BMP2NORLELIO", "2", "a.bmp", "a.t").Code);
            folder.Write("bad.t", new byte[] { 5, 0, 0 });
            folder["list.txt"] = "a.t a.t\nbad.t a.t\na.t a.t\n";
            // The three-byte bad.t is not a whole 16-byte minutia; pairing it stops the program
            // with status 255, and scores.txt keeps only the first pair's line.
            Assert.Equal(255, folder.Run("MatchNORLELIO", "2", "list.txt", "scores.txt").Code);
            Assert.Equal(new[] { "100.000000" }, folder["scores.txt"].Split('\n').Where(line => line != "").Select(line => line.Split(", ")[2]));
        }

        [Fact]
        public void TextTemplatesAreReadUpTo128Minutiae()
        {
            using var folder = new Folder();
            // Lays count minutiae on a grid 12 wide and 20 pixels apart; for example i = 13 gives
            // the line "2, 30, 30, 91".
            string Template(int count) => count + "\n" + string.Concat(Enumerable.Range(0, count).Select(i => $"{1 + i % 2}, {10 + i % 12 * 20}, {10 + i / 12 * 20}, {i * 7 % 360}\n"));
            folder["most.t"] = Template(128);
            folder["many.t"] = Template(129);
            // The count says 2, but the second line uses a semicolon, so it does not fit the type,
            // x, y, angle form.
            folder["wrong.t"] = "2\n1, 10, 10, 90\n1; 30, 30, 90\n";

            var scores = Scores(folder, "1", "most.t most.t\nmany.t most.t\nmost.t wrong.t\n");
            // 128 minutiae are accepted, 129 in the first template give -1, and the malformed
            // second template gives -2.
            Assert.Equal(new[] { "100.000000", "-1", "-2" }, scores);
        }
    }
}
