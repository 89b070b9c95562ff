/*
 * Checks what Daten reads from the sample data under Paths.Data: texts, country, traffic side,
 * sign and round counts, and the messages of its start errors. Each Daten gets a command line made
 * of the settings file, the task file and five numbers. Variants of the task file come from a
 * fresh temporary copy of the sample data whose level-1 parameter line is swapped through
 * GameRun.Replace. IsAsian and NurUeberholverbotende are static, so each assertion on them holds
 * for the Daten built just before it.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Schilderwald.Tests
{
    public class DatenTests
    {
        /// <summary>
        /// The five numbers after the task file fill k, ksc, maus, nn and nprob in that order, so
        /// the default is k 1, level 1, maus 0, nn 1 and nprob 1.
        /// </summary>
        static Daten Sample(string args = "schwld.e 1 1 0 1 1")
        {
            return new Daten(Paths.Data + "schwld.cfg " + args);
        }

        static string CopyOfSample()
        {
            // A GUID in the folder name gives every call its own copy, so tests that change files
            // never touch the shared sample or each other.
            string dir = Path.Combine(Path.GetTempPath(), "schwld-" + Guid.NewGuid().ToString("N"));
            GameRun.CopyDir(Paths.Data, dir);
            return dir;
        }

        /// <summary>Daten on a copy of the sample data whose level-1 parameter line is replaced.</summary>
        static Daten WithParameters(string parameters, string args = "schwld.e 1 1 0 1 1")
        {
            string dir = CopyOfSample();
            string task = dir + "/de/schwld.e";
            // As NumberOfSignsStaysWithinMinAndMax reads this line, the third and fourth fields
            // are the minimum and maximum number of signs and the sixth names the country file.
            // Replace changes nothing if the exact text is missing, and Daten then reads the
            // unchanged line.
            GameRun.Replace(task, "b111,0,3,3,3,traf_DE.txt,schwld.lst,3", parameters);
            return new Daten(dir + "/schwld.cfg " + args);
        }

        [Fact]
        public void ReadsTheSampleData()
        {
            Daten d = Sample();
            Assert.False(Daten.IsAsian);
            Assert.False(d.isUnicode);
            Assert.Equal("Szene", d.getScene());
            Assert.Equal("Frage", d.getQuestion());
            Assert.Equal("Richtig", d.getRight());
            Assert.Equal("Möchten Sie einen Probelauf machen?", d.frageProbelauf().Trim());
            Assert.Equal("Instruktion zu Schilderwald", d.instruUeberschrift);
            Assert.Contains("Merken Sie sich die Schilder", d.getInstructionen);
            Assert.Equal("DE", d.getCountry);
            Assert.True(d.TrafficRight);
            Assert.True(d.Bitcode);
            Assert.Equal(800, d.XRes);
            Assert.True(d.RoadLst[1].Split(',').Length >= 60);
        }

        [Fact]
        public void KscPicksTheLevel()
        {
            // ksc 2 selects the second level, which the sample sets to the UK, left-hand traffic
            // and no bit code.
            Daten d = Sample("schwld.e 1 2 0 1 1");
            Assert.Equal("UK", d.getCountry);
            Assert.False(d.TrafficRight);
            Assert.False(d.Bitcode);
        }

        [Fact]
        public void ExceptionCountries()
        {
            // Only the country file differs: traf_AT sets Ausnahmelaender, traf_FR sets
            // AusnahmelaenderohneSchild, and the default traf_DE sets neither.
            Daten at = WithParameters("b111,0,3,3,3,traf_AT.txt,schwld.lst,3");
            Assert.True(at.Ausnahmelaender);
            Assert.False(at.AusnahmelaenderohneSchild);
            Assert.True(Daten.NurUeberholverbotende);

            Daten fr = WithParameters("b111,0,3,3,3,traf_FR.txt,schwld.lst,3");
            Assert.False(fr.Ausnahmelaender);
            Assert.True(fr.AusnahmelaenderohneSchild);

            Daten de = Sample();
            Assert.False(de.Ausnahmelaender || de.AusnahmelaenderohneSchild);
            // NurUeberholverbotende is static, so it is checked after the DE Daten to show that
            // building a new Daten resets it.
            Assert.False(Daten.NurUeberholverbotende);
        }

        [Fact]
        public void RoundCountsAreClampedTo1To20()
        {
            // nn, the fourth number, gives AnzahlGame and nprob, the fifth, gives AnzahlProbe.
            // Both are clamped: 0 becomes 1, 25 and 30 become 20, and 7 stays 7.
            Assert.Equal(1, Sample("schwld.e 1 1 0 0 0").AnzahlGame);
            Assert.Equal(1, Sample("schwld.e 1 1 0 0 0").AnzahlProbe);
            Assert.Equal(7, Sample("schwld.e 1 1 0 7 1").AnzahlGame);
            Assert.Equal(20, Sample("schwld.e 1 1 0 25 30").AnzahlGame);
            Assert.Equal(20, Sample("schwld.e 1 1 0 25 30").AnzahlProbe);
        }

        [Fact]
        public void NumberOfSignsStaysWithinMinAndMax()
        {
            Daten d = WithParameters("b111,0,3,5,3,traf_DE.txt,schwld.lst,3");
            int[] counts = Enumerable.Range(0, 100).Select(i => d.numberOfSigns()).ToArray();
            Assert.All(counts, n => Assert.InRange(n, 3, 5));
            // All three values 3, 4 and 5 must show up in 100 draws, which shows that the range
            // includes both ends.
            Assert.Equal(3, counts.Distinct().Count());

            // A maximum below the minimum wins.
            d = WithParameters("b111,0,6,4,3,traf_DE.txt,schwld.lst,3");
            // With minimum 6 and maximum 4, every draw gives 4.
            Assert.All(Enumerable.Range(0, 20), i => Assert.Equal(4, d.numberOfSigns()));
        }

        [Fact]
        public void Errors()
        {
            // Here only the settings file is given, with no task file name after it.
            Assert.Equal("Edatei wurde nicht übergeben.", Assert.Throws<Exception>(() => new Daten(Paths.Data + "schwld.cfg")).Message);
            Assert.Equal("Edatei not found.", Assert.Throws<Exception>(() => Sample("fehlt.e 1 1 0 1 1")).Message);
            // A parameter line of three fields is too short and is reported as an efile error.
            Assert.Equal("efile error", Assert.Throws<Exception>(() => WithParameters("b111,0,3")).Message);

            // A ".txt" task file that is not UTF-16.
            string copy = CopyOfSample();
            // After the rename the plain name is missing, so the ".txt" name is opened as a
            // Unicode file, although its content is still in code page 850.
            File.Move(copy + "/de/schwld.e", copy + "/de/schwld.e.txt");
            Assert.Equal("wrong encoding in Efile", Assert.Throws<Exception>(() => new Daten(copy + "/schwld.cfg schwld.e 1 1 0 1 1")).Message);
        }
    }
}
