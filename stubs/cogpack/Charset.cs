// Stand-in for the host suite's cogpack.Charset, which can't be had: reads charset.txt in the
// folder, lines of language=charset,main font.
using System;
using System.Collections.Generic;

namespace cogpack
{
    public class Charset
    {
        public int _charset;
        public string strMainFont = "";

        public Charset(string ordner, string language)
        {
            Dictionary<string, string> werte = Settings.Read(ordner + "charset.txt");
            string[] teile = Settings.Get(werte, language.ToLower()).Split(',');
            if (teile[0].Trim().Length > 0)
                _charset = Convert.ToInt32(teile[0].Trim());
            if (teile.Length > 1)
                strMainFont = teile[1].Trim();
        }
    }
}
