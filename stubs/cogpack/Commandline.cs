// Stand-in for the host suite's cogpack.Commandline, which can't be had: splits the command line
// that Program.Main joins into the fields Daten reads.
using System;

namespace cogpack
{
    public class Commandline
    {
        public string strProzess = "";
        public string strEdatei = "";
        public int k;
        public int ksc;
        public int maus;
        public int nn;
        public int nprob;

        /// <summary>Order: strProzess strEdatei k ksc maus nn nprob; missing fields stay empty or 0.</summary>
        public Commandline(string commandline)
        {
            string[] teile = (commandline ?? "").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (teile.Length > 0) strProzess = teile[0];
            if (teile.Length > 1) strEdatei = teile[1];
            k = Zahl(teile, 2);
            ksc = Zahl(teile, 3);
            maus = Zahl(teile, 4);
            nn = Zahl(teile, 5);
            nprob = Zahl(teile, 6);
        }

        private static int Zahl(string[] teile, int i)
        {
            return teile.Length > i ? Convert.ToInt32(teile[i]) : 0;
        }
    }
}
