// Stand-in for the host suite's cogpack.Instruction, which can't be had: reads the instruction
// file instru.ins in the user's folder; the first line is the heading, the rest the text.
using System.IO;

namespace cogpack
{
    public class Instruction
    {
        public string Ueberschrift = "";
        public string InstruText = "";

        public Instruction(string ordner, int codepage)
        {
            string pfad = ordner + "instru.ins";
            using (StreamReader file = Settings.Open(pfad, codepage))
            {
                Ueberschrift = file.ReadLine() ?? "";
                InstruText = file.ReadToEnd().Replace("\r\n", "\n");
            }
        }
    }
}
