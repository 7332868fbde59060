using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Security.Tests
{
    /// <summary>
    /// A program folder as a user sets it up: both built .exe files, with the input files beside them,
    /// run under Mono with MONO_IOMAP=all and the stub libraries on LD_LIBRARY_PATH.
    /// </summary>
    public sealed class Folder : IDisposable
    {
#if DEBUG
        const string Configuration = "Debug";
#else
        const string Configuration = "Release";
#endif
        static readonly string Root = FindRoot();

        public readonly string Dir = Directory.CreateTempSubdirectory("security-").FullName;

        public Folder()
        {
            foreach (var (part, program) in new[] { ("001_Common", "BMP2NORLELIO"), ("002_Common", "MatchNORLELIO") })
                File.Copy(Path.Combine(Root, part, "src", program, "bin", Configuration, "net48", program + ".exe"), Path.Combine(Dir, program + ".exe"));
        }

        static string FindRoot()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Security.sln")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        public string this[string name]
        {
            get => File.ReadAllText(Path.Combine(Dir, name));
            set => File.WriteAllText(Path.Combine(Dir, name), value);
        }

        public byte[] Bytes(string name) => File.ReadAllBytes(Path.Combine(Dir, name));

        public void Write(string name, byte[] bytes) => File.WriteAllBytes(Path.Combine(Dir, name), bytes);

        /// <summary>Runs a program and returns its exit status as the shell sees it, with all it printed.</summary>
        public (int Code, string Output) Run(string program, params string[] args)
        {
            var start = new ProcessStartInfo("mono") { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Dir };
            start.ArgumentList.Add(Path.Combine(Dir, program + ".exe"));
            foreach (var arg in args)
                start.ArgumentList.Add(arg);
            start.Environment["MONO_IOMAP"] = "all";
            start.Environment["LD_LIBRARY_PATH"] = Path.Combine(Root, "stubs");
            using var process = Process.Start(start);
            var errors = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return (process.ExitCode, output + errors.Result);
        }

        public void Dispose() => Directory.Delete(Dir, true);

        /// <summary>An uncompressed 8-bit BMP with a gray palette, rows stored bottom-up and padded to 4 bytes.</summary>
        public static byte[] Bmp(int width, int height, Func<int, int, byte> pixel)
        {
            int stride = (width + 3) / 4 * 4;
            var bmp = new byte[1078 + stride * height];
            Encoding.ASCII.GetBytes("BM").CopyTo(bmp, 0);
            BitConverter.GetBytes(bmp.Length).CopyTo(bmp, 2);
            BitConverter.GetBytes(1078).CopyTo(bmp, 10);
            BitConverter.GetBytes(40).CopyTo(bmp, 14);
            BitConverter.GetBytes(width).CopyTo(bmp, 18);
            BitConverter.GetBytes(height).CopyTo(bmp, 22);
            BitConverter.GetBytes((short)1).CopyTo(bmp, 26);
            BitConverter.GetBytes((short)8).CopyTo(bmp, 28);
            for (int i = 0; i < 256; i++)
                bmp[54 + 4 * i] = bmp[55 + 4 * i] = bmp[56 + 4 * i] = (byte)i;
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    bmp[1078 + (height - 1 - y) * stride + x] = pixel(x, y);
            return bmp;
        }

        /// <summary>
        /// A fingerprint-like image: dark ridges about 9 pixels apart, bent a little, inside an oval. Each
        /// core (x, y, ±1) adds one ridge on one side of it, so a ridge ends or forks there; ridges are
        /// thin in some parts and thick in others, which gives both kinds.
        /// </summary>
        public static byte[] Finger(double angle, int[,] cores, int shiftX = 0, int shiftY = 0) => Bmp(250, 260, (x, y) =>
        {
            x -= shiftX;
            y -= shiftY;
            if (Math.Pow((x - 125) / 115.0, 2) + Math.Pow((y - 130) / 125.0, 2) > 1)
                return 220;
            double phase = 2 * Math.PI * (x * Math.Cos(angle) + y * Math.Sin(angle)) / 9 + 0.0024 * ((x - 128) * (x - 128) + (y - 128) * (y - 128)) / 9;
            for (int i = 0; i < cores.GetLength(0); i++)
                phase += cores[i, 2] * Math.Atan2(y - cores[i, 1], x - cores[i, 0]);
            return (byte)(Math.Cos(phase) < 0.5 * Math.Sin(x / 23.0 + y / 31.0) ? 40 : 200);
        });

        public static readonly byte[] PrintA = Finger(0.3, new[,] { { 70, 80, 1 }, { 170, 70, -1 }, { 120, 150, 1 }, { 80, 190, -1 }, { 190, 180, 1 }, { 125, 100, -1 } });
        public static readonly byte[] PrintB = Finger(1.2, new[,] { { 90, 60, -1 }, { 150, 110, 1 }, { 60, 140, 1 }, { 180, 200, -1 }, { 130, 210, 1 }, { 100, 170, -1 } });
    }
}
