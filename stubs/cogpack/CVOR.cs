// Stand-in for the host suite's cogpack.CVOR, which can't be had: reads the settings file that
// strProzess names, as name=value lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace cogpack
{
    public class CVOR
    {
        public int xRes, yRes, khar, iMchoiTimerInterval, tavs, kmod, kout, kva, kfmod, vscan, vtast;
        public double t1;
        public string strGXXTriple, strWavPfadUser;
        /// <summary>csaPath0 to csaPath15; folders end in '/', relative ones lie in the settings file's folder.</summary>
        public string[] csaPath = new string[16];

        public CVOR(string strProzess)
        {
            Dictionary<string, string> werte = Settings.Read(strProzess);
            xRes = Zahl(werte, "xRes");
            yRes = Zahl(werte, "yRes");
            khar = Zahl(werte, "khar");
            iMchoiTimerInterval = Zahl(werte, "iMchoiTimerInterval");
            tavs = Zahl(werte, "tavs");
            kmod = Zahl(werte, "kmod");
            kout = Zahl(werte, "kout");
            kva = Zahl(werte, "kva");
            kfmod = Zahl(werte, "kfmod");
            t1 = Convert.ToDouble(Wert(werte, "t1", "0"), CultureInfo.InvariantCulture);
            vscan = Zahl(werte, "vscan");
            vtast = Zahl(werte, "vtast");
            strGXXTriple = Settings.Get(werte, "strGXXTriple");
            strWavPfadUser = Settings.Get(werte, "strWavPfadUser");

            string ordner = Path.GetDirectoryName(Path.GetFullPath(strProzess));
            for (int i = 0; i < csaPath.Length; i++)
            {
                string pfad = Settings.Get(werte, "csaPath" + i).Trim();
                // csaPath15 is the language code, not a folder.
                if (i == 15 || pfad.Length == 0)
                {
                    csaPath[i] = pfad;
                    continue;
                }
                pfad = Path.GetFullPath(Path.Combine(ordner, pfad));
                csaPath[i] = pfad.EndsWith("/") ? pfad : pfad + "/";
            }
        }

        private static string Wert(Dictionary<string, string> werte, string name, string vorgabe)
        {
            string wert = Settings.Get(werte, name).Trim();
            return wert.Length == 0 ? vorgabe : wert;
        }

        private static int Zahl(Dictionary<string, string> werte, string name)
        {
            return Convert.ToInt32(Wert(werte, name, "0"), CultureInfo.InvariantCulture);
        }
    }
}
