/*
 * End-to-end tests of whole jobs. Each test starts the game through GameRun on a fresh copy of the
 * sample data, answers its screens with keys and clicks, and checks screenshot pixels and the
 * records in R.Dat. The assembly-wide attribute below turns off parallel tests, since all runs
 * share one display, one pointer and one keyboard focus, and the other test classes share Daten's
 * and Sign's static state.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Schilderwald.Tests
{
    /// <summary>One test a job, through the running program as a user drives it.</summary>
    public class JobTests
    {
        /// <summary>
        /// GameRun replaces DATA/ with its copy; this is level 1 with one game round and one
        /// practice round.
        /// </summary>
        const string German = "DATA/schwld.cfg schwld.e 1 1 0 1 1";

        /// <summary>The scene screen's Weiter button, or the road if it went straight on.</summary>
        static void PressSceneWeiter(GameRun run, string key = "w")
        {
            Screen s = null;
            // The lambda keeps its last screenshot in s, so the check after the wait uses the same
            // image; grass at (20, 300) means the scene already moved on to the road.
            GameRun.Until(() => GameRun.IsButton(s = GameRun.Shot(), 400, 540) || s.Is(20, 300, 34, 139, 34), 60, "no scene screen");
            if (GameRun.IsButton(s, 400, 540))
                run.Key(key);
        }

        static void AssertGoodRecord(string[] rdat, int questions)
        {
            // The first line must be a "g" record whose fields 6 and 7 add up to the number of
            // answered questions, followed by an "e" record and a line holding one integer and a
            // comma.
            string[] g = rdat[0].Split(',');
            Assert.Equal("\"g\"", g[0]);
            Assert.Equal(questions, int.Parse(g[6]) + int.Parse(g[7]));
            Assert.StartsWith("\"e\",", rdat[1]);
            Assert.Matches(@"^-?\d+,$", rdat[2]);
        }

        [Fact]
        public void WholeSession()
        {
            using (var run = new GameRun(German))
            {
                // "n" declines the practice run, so the scored scene follows.
                run.Key("n");
                PressSceneWeiter(run);
                run.AnswerQuestions(4);
                AssertGoodRecord(run.RDat(), 4);
            }
            // Instructions of one line, and a button caption of spaces alone.
            using (var run = new GameRun(German, dir => File.WriteAllText(dir + "/user/instru.ins", "Instruktion\r\nEine Zeile.\r\n")))
            {
                // These runs only need to get past the scene screen with such texts.
                run.Key("n");
                PressSceneWeiter(run);
            }
            // Settings.Read does not trim values, so strJa becomes a single space.
            using (var run = new GameRun(German, dir => GameRun.Replace(dir + "/de/texte.prb", "strJa=Ja", "strJa= ")))
            {
                run.Key("n");
                PressSceneWeiter(run);
            }
            // At 640 × 480 the answer rows are scaled by 0.8; a click on the right end of the last
            // drawn row picks it. The window sits in the middle of the screen, while the game reads
            // the pointer from the screen's corner.
            using (var run = new GameRun("DATA/schwld.cfg schwld.e 1 2 0 1 1", dir =>
            {
                GameRun.Replace(dir + "/schwld.cfg", "xRes=800\r\nyRes=600", "xRes=640\r\nyRes=480");
                GameRun.Replace(dir + "/de/schwld.e", "b110,0,3,3,3", "b110,0,2,2,1");
            }))
            {
                run.Key("n");
                Screen s = GameRun.Shot();
                // The first non-black pixel from the left at y 300, and from the top at x 400,
                // give the corner of the centred window.
                int ox = Enumerable.Range(0, 400).First(x => !s.Is(x, 300, 0, 0, 0)), oy = Enumerable.Range(0, 300).First(y => !s.Is(400, y, 0, 0, 0));
                GameRun.Until(() => GameRun.IsButton(s = GameRun.Shot(), ox + 480, oy + 405), 90, "no questions");
                // The lowest non-gray pixel down the column at ox+320, between oy+200 and oy+439,
                // moved 5 pixels up, lies in the last row; right is the last non-gray pixel along
                // that row, 3 pixels in.
                int bottom = Enumerable.Range(oy + 200, 240).Last(y => !s.Is(ox + 320, y, 128, 128, 128)) - 5;
                int right = Enumerable.Range(ox + 320, 310).Last(x => !s.Is(x, bottom, 128, 128, 128)) - 3;
                // White marks the row as not picked yet; light blue after the click marks it as
                // picked.
                Assert.True(s.Is(right, bottom, 255, 255, 255), "last row not highlighted yet");
                run.Click(right - ox, bottom - oy);
                Assert.True(GameRun.Shot().Is(right, bottom, 160, 200, 255), "the last row is picked");
            }
        }

        [Fact]
        public void PracticeRunIsNotScored()
        {
            using (var run = new GameRun(German))
            {
                run.Key("j");
                PressSceneWeiter(run);
                run.AnswerQuestions(4);
                // The after-practice menu: Instruktion leads back to the start screen.
                GameRun.Until(() => !GameRun.IsButton(GameRun.Shot(), 655, 520), 10, "questions do not end");
                // "i" goes back to the start screen and "w" then leads to the scored run, so R.Dat
                // holds one good record of 4 questions.
                run.Key("i");
                run.Key("w");
                PressSceneWeiter(run);
                run.AnswerQuestions(4);
                AssertGoodRecord(run.RDat(), 4);
            }
            // Without the after-practice menu (Tavs bit 0) only Weiter and the cancel button
            // follow; Down moves the focus to the cancel button.
            using (var run = new GameRun(German, dir => GameRun.Replace(dir + "/schwld.cfg", "tavs=3", "tavs=0")))
            {
                run.Key("j");
                PressSceneWeiter(run);
                run.AnswerQuestions(4);
                GameRun.Until(() => !GameRun.IsButton(GameRun.Shot(), 655, 520), 10, "questions do not end");
                run.Key("Down");
                run.Key("Return");
                // Return on the cancel button ends the job, and the test expects a cancel record.
                Assert.StartsWith("\"c\",", run.RDat()[0]);
            }
        }

        [Fact]
        public void CancelWritesACancelRecord()
        {
            using (var run = new GameRun(German))
            {
                // The click lands on the start screen at (760, 40), and the test expects a cancel
                // record.
                run.Click(760, 40);
                Assert.StartsWith("\"c\",", run.RDat()[0]);
            }
            using (var run = new GameRun(German))
            {
                // Ctrl+Q reaches the game window, which the GameRun constructor focused.
                GameRun.Run("xdotool", "keydown ctrl+q sleep 0.3 keyup ctrl+q");
                Assert.StartsWith("\"c\",", run.RDat()[0]);
            }
        }

        [Fact]
        public void StartErrorsReachTheUser()
        {
            // With no arguments at all, the game must exit within 30 s and print its error to
            // standard error.
            using (var run = new GameRun("", waitForWindow: false))
            {
                Assert.True(run.WaitForExit(30));
                Assert.Contains("An Error Occured!", run.Stderr);
                Assert.Contains("System.Exception: no parameters found.", run.Stderr);
            }
            using (var run = new GameRun("DATA/schwld.cfg fehlt.e 1 1 0 1 1", waitForWindow: false))
            {
                Assert.True(run.WaitForExit(30));
                Assert.Contains("Edatei not found.", run.Stderr);
            }
        }

        /// <summary>
        /// Counts pixels with red below 60 in rows 450 to 599, across x 0 to 799.
        /// </summary>
        static int DarkPixelsAtBottom(Screen s)
        {
            int n = 0;
            for (int y = 450; y < 600; y++)
                for (int x = 0; x < 800; x++)
                    if (s[x, y].R < 60) n++;
            return n;
        }

        [Fact]
        public void F9ShowsTheRefusingLicenceLine()
        {
            using (var run = new GameRun(German))
            {
                // With F9 up, the bottom area has no dark pixel; while F9 is held, CheckCustomer's
                // refusal text must draw more than 100.
                Assert.Equal(0, DarkPixelsAtBottom(GameRun.Shot()));
                run.KeyDown("F9");
                Screen held = GameRun.Shot();
                run.KeyUp("F9");
                Assert.True(DarkPixelsAtBottom(held) > 100);
            }
        }

        [Fact]
        public void LeftHandTrafficPutsTheRoadOnTheRight()
        {
            // ksc 2 picks the level that DatenTests reads as UK with left-hand traffic.
            using (var run = new GameRun("DATA/schwld.cfg schwld.e 1 2 0 1 1"))
            {
                run.Key("n");
                // Scene word and countdown, then the road.
                Screen s = null;
                // Grass at (100, 50) shows that the road scene is up; gray road at x 330 and 700
                // and grass at 760 put the road on the right half.
                GameRun.Until(() => (s = GameRun.Shot()).Is(100, 50, 34, 139, 34), 30, "no road");
                Assert.True(s.Is(330, 50, 80, 80, 80) && s.Is(700, 50, 80, 80, 80), "road on the right half");
                Assert.True(s.Is(760, 50, 34, 139, 34), "grass right of the road");
            }
        }

        [Fact]
        public void KoreanSession()
        {
            using (var run = new GameRun("DATA/schwld_kr.cfg schwld.e 1 1 0 1 1"))
            {
                // The Korean run answers the start question with Down and Return instead of a
                // letter key, and uses Return for the scene's Weiter.
                run.Key("Down");
                run.Key("Return");
                PressSceneWeiter(run, "Return");
                run.AnswerQuestions(4);
                // This settings file's user folder is user_kr.
                AssertGoodRecord(run.RDat("user_kr"), 4);
            }
        }

        /// <summary>
        /// 's' single median, 'D' double, one letter per median row, top to bottom; the median is
        /// drawn in light gray.
        /// </summary>
        static string Median(Screen s)
        {
            var rows = new StringBuilder();
            for (int y = 0; y < 600; y++)
            {
                int runs = 0;
                // Searches x 265 to 294 and counts a run at each light-gray pixel whose left
                // neighbour is not light gray, so two separate lines give 2 runs and a 'D'.
                for (int x = 265; x < 295; x++)
                    if (s.Is(x, y, 211, 211, 211, 12) && !s.Is(x - 1, y, 211, 211, 211, 12)) runs++;
                // Rows without the median add nothing.
                if (runs > 0) rows.Append(runs > 1 ? 'D' : 's');
            }
            return rows.ToString();
        }

        [Fact]
        public void MedianTurnsDoubleAfterNoPassing()
        {
            // Four signs a scene; after every preset sign the road list goes on with no passing (1),
            // then passing permitted (2).
            using (var run = new GameRun(German, dir =>
            {
                var cp850 = Encoding.GetEncoding(850);
                // Minimum and maximum are both 4 signs.
                GameRun.Replace(dir + "/de/schwld.e", "b111,0,3,3,3", "b111,0,4,4,3");
                string[] lst = File.ReadAllLines(dir + "/de/schwld.lst", cp850);
                // The second line of the road list becomes 8 copies of the same nine numbers; the
                // other lines are kept.
                lst[1] = string.Join(",", Enumerable.Repeat("3,1,2,4,1,2,8,1,2", 8));
                File.WriteAllLines(dir + "/de/schwld.lst", lst, cp850);
            }))
            {
                run.Key("n");
                PressSceneWeiter(run);
                // Single, double above the sign and single below, all double, single above and
                // double below, all single again.
                var seen = new List<string>();
                var clock = System.Diagnostics.Stopwatch.StartNew();
                string[] expected = { "s", "Ds", "D", "sD", "s" };
                int reached = 0;
                while (reached < expected.Length)
                {
                    Assert.True(clock.Elapsed.TotalSeconds < 90, "median states seen: " + string.Join(" ", seen));
                    string m = Median(GameRun.Shot());
                    // A mixed frame is named by the kind nearer the top: D above s is "Ds".
                    string kind = m.Contains('D') && m.Contains('s') ? (m.IndexOf('D') < m.IndexOf('s') ? "Ds" : "sD") : m.Contains('D') ? "D" : "s";
                    // Only frames with more than 100 median rows count; seen records each change
                    // of kind for the failure message.
                    if (m.Length > 100 && (seen.Count == 0 || seen[seen.Count - 1] != kind)) seen.Add(kind);
                    // The kinds must appear in the expected order; other kinds may show between
                    // them without failing, until 90 seconds have passed.
                    if (m.Length > 100 && kind == expected[reached]) reached++;
                }
            }
        }
    }
}
