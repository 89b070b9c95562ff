/*
 * Runs the built game end to end for the tests. Each GameRun copies the sample data to its own
 * temporary folder, starts "dotnet Schilderwald.dll" in Paths.Game with "DATA/" in the command
 * line pointing to that copy, and collects standard error. Screenshots of the root window come
 * from ImageMagick's import as PPM and are read pixel by pixel through Screen; keys and mouse go
 * through xdotool. A test constructs a GameRun, drives the game with Key, Click and
 * AnswerQuestions, then reads R.Dat or waits for the exit. Dispose kills whatever still runs and
 * deletes the copy, and the static helpers also serve tests without a running game.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace Schilderwald.Tests
{
    /// <summary>
    /// The built game started from its output folder on a copy of the sample data, in the Xvfb
    /// display of the test command, driven with xdotool the way a user drives it.
    /// </summary>
    sealed class GameRun : IDisposable
    {
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "schwld-" + Guid.NewGuid().ToString("N"));
        readonly Process process;
        readonly StringBuilder stderr = new StringBuilder();

        public GameRun(string commandline, Action<string> prepareData = null, bool waitForWindow = true)
        {
            CopyDir(Paths.Data, DataDir);
            prepareData?.Invoke(DataDir);
            // Trim turns an empty command line into just "Schilderwald.dll", which
            // StartErrorsReachTheUser relies on.
            var info = new ProcessStartInfo("dotnet", ("Schilderwald.dll " + commandline.Replace("DATA/", DataDir + "/")).Trim())
            {
                WorkingDirectory = Paths.Game,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
            };
            // OpenAL Soft's null driver lets sound start without an audio device.
            info.Environment["ALSOFT_DRIVERS"] = "null";
            process = Process.Start(info);
            // Standard output is read and dropped so that a full pipe cannot stall the game; both
            // handlers are attached before reading begins.
            process.ErrorDataReceived += (s, e) => { lock (stderr) stderr.AppendLine(e.Data); };
            process.OutputDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            process.BeginOutputReadLine();
            if (waitForWindow)
            {
                // The start screen is drawn on the gray background (also inside a smaller window).
                Until(() => Shot().Is(400, 500, 128, 128, 128), 30, "no start screen");
                // The pauses let the window settle before xdotool focuses the visible window, so
                // that later keys reach the game.
                Thread.Sleep(1000);
                Run("xdotool", "search --onlyvisible --name \"\" windowfocus");
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// The handler appends on another thread, hence the lock.
        /// </summary>
        public string Stderr { get { lock (stderr) return stderr.ToString(); } }

        /// <summary>
        /// Holding each key for 0.3 s lets the game's per-frame polling see it pressed, and the
        /// second afterwards gives the game time to react.
        /// </summary>
        public void Key(string key) { Run("xdotool", "keydown " + key + " sleep 0.3 keyup " + key); Thread.Sleep(1000); }

        public void Click(int x, int y) { Run("xdotool", "mousemove " + x + " " + y + " mousedown 1 sleep 0.3 mouseup 1"); Thread.Sleep(1000); }

        /// <summary>
        /// KeyDown and KeyUp split a key press so that a test can take a screenshot while the key
        /// is held.
        /// </summary>
        public void KeyDown(string key) { Run("xdotool", "keydown " + key); Thread.Sleep(1000); }

        public void KeyUp(string key) { Run("xdotool", "keyup " + key); Thread.Sleep(500); }

        /// <summary>Waits for the question screen (its OK button), then gives each question OK and Weiter.</summary>
        public void AnswerQuestions(int count)
        {
            // Waits up to 120 seconds for the questions. Each question then takes two clicks at
            // the same spot, OK and Weiter, so 4 questions make 8 clicks.
            Until(() => IsButton(Shot(), 655, 520), 120, "no questions");
            for (int i = 0; i < 2 * count; i++)
                Click(655, 520);
        }

        public static bool IsButton(Screen s, int x, int y)
        {
            // Either of two colours counts as a button, each channel within Screen.Is's default
            // tolerance of 8.
            return s.Is(x, y, 0xd8, 0xd8, 0xd8) || s.Is(x, y, 0xff, 0xf3, 0xa0);
        }

        public bool WaitForExit(int seconds)
        {
            // On timeout it returns false and leaves the process running; Dispose kills it.
            if (!process.WaitForExit(seconds * 1000))
                return false;
            // Without a timeout it also waits until standard error is read to its end.
            process.WaitForExit();
            return true;
        }

        /// <summary>
        /// Fails through Assert when the game does not end within 30 seconds or writes no R.Dat
        /// into the user folder of the copy.
        /// </summary>
        public string[] RDat(string userDir = "user")
        {
            Assert(WaitForExit(30), "the game did not end");
            string path = Path.Combine(DataDir, userDir, "R.Dat");
            Assert(File.Exists(path), "no R.Dat");
            byte[] bytes = File.ReadAllBytes(path);
            // A leading FF FE marks UTF-16 little endian; anything else is read as ASCII.
            Encoding e = bytes.Length > 1 && bytes[0] == 0xff && bytes[1] == 0xfe ? Encoding.Unicode : Encoding.ASCII;
            // Lines are split on LF after the CRs are dropped, so a file ending in a line break
            // gives an empty last element.
            return e.GetString(bytes).TrimStart('\uFEFF').Replace("\r", "").Split('\n');
        }

        public static Screen Shot()
        {
            // The whole image is read from standard output before waiting for the exit, so import
            // cannot block on a full pipe.
            var p = Process.Start(new ProcessStartInfo("import", "-window root -depth 8 ppm:-") { RedirectStandardOutput = true });
            var ms = new MemoryStream();
            p.StandardOutput.BaseStream.CopyTo(ms);
            p.WaitForExit();
            return new Screen(ms.ToArray());
        }

        /// <summary>
        /// The condition is tested once before any wait and then every 200 ms; once the given
        /// seconds have passed, a failing check throws with the message what.
        /// </summary>
        public static void Until(Func<bool> condition, int seconds, string what)
        {
            var sw = Stopwatch.StartNew();
            while (!condition())
            {
                Assert(sw.Elapsed.TotalSeconds < seconds, what);
                Thread.Sleep(200);
            }
        }

        static void Assert(bool condition, string what)
        {
            if (!condition) throw new Xunit.Sdk.XunitException(what);
        }

        public static void Run(string file, string args)
        {
            // Standard output is read to its end before WaitForExit.
            using (var p = Process.Start(new ProcessStartInfo(file, args) { RedirectStandardOutput = true, RedirectStandardError = true }))
            {
                p.StandardOutput.ReadToEnd();
                p.WaitForExit();
            }
        }

        /// <summary>Replaces text in a file of the copied sample data (code page 850).</summary>
        public static void Replace(string path, string from, string to)
        {
            // The whole file is decoded and written back in code page 850; when from does not
            // occur, the file is rewritten unchanged.
            var cp850 = Encoding.GetEncoding(850);
            File.WriteAllText(path, File.ReadAllText(path, cp850).Replace(from, to), cp850);
        }

        public static void CopyDir(string from, string to)
        {
            // Copies recursively. File.Copy without overwrite throws if a target exists, which a
            // fresh GUID folder avoids.
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from)) CopyDir(d, Path.Combine(to, Path.GetFileName(d)));
        }

        public void Dispose()
        {
            // Kill(true) also ends child processes; waiting for the exit before Delete lets the
            // game release its files in the folder.
            if (!process.HasExited) process.Kill(true);
            process.WaitForExit();
            Directory.Delete(DataDir, true);
        }
    }

    /// <summary>A screenshot as read from a binary PPM.</summary>
    sealed class Screen
    {
        readonly byte[] data;
        readonly int offset;
        public readonly int Width, Height;

        public Screen(byte[] ppm)
        {
            // Header: "P6", width, height, max value, each followed by white space.
            int pos = 0;
            string[] fields = new string[4];
            for (int i = 0; i < 4; i++)
            {
                while (char.IsWhiteSpace((char)ppm[pos])) pos++;
                int start = pos;
                while (!char.IsWhiteSpace((char)ppm[pos])) pos++;
                fields[i] = Encoding.ASCII.GetString(ppm, start, pos - start);
            }
            Width = int.Parse(fields[1]);
            Height = int.Parse(fields[2]);
            data = ppm;
            // One whitespace byte follows the max value, then come 3 bytes per pixel, as import
            // writes them with -depth 8.
            offset = pos + 1;
        }

        public (int R, int G, int B) this[int x, int y]
        {
            get
            {
                // Pixels are stored row by row; at width 800, pixel (400, 500) starts at offset +
                // (500 × 800 + 400) × 3 = offset + 1201200.
                int i = offset + (y * Width + x) * 3;
                return (data[i], data[i + 1], data[i + 2]);
            }
        }

        public bool Is(int x, int y, int r, int g, int b, int tolerance = 8)
        {
            var c = this[x, y];
            // Each channel must lie within the tolerance on its own.
            return Math.Abs(c.R - r) <= tolerance && Math.Abs(c.G - g) <= tolerance && Math.Abs(c.B - b) <= tolerance;
        }

    }
}
