// Stand-in for the host suite's cogpack.PRB, which can't be had: the program's texts, read as
// name=value lines from texte.prb in the language folder.
using System.Collections.Generic;

namespace cogpack
{
    public class PRB
    {
        public string strPrb, strPrbw, strPrbe, strJa, strNein, strRichtig, strFalsch, strWelvar, strBW;
        public string strWeiterCaption, strWeiter, strWeiterKeys, strInstruct, strInochmal, strStarteUeb, strOK, strEnter;

        public PRB(string strInn, int codepage)
        {
            Dictionary<string, string> t = Settings.Read(strInn + "texte.prb", codepage);
            strPrb = Settings.Get(t, "strPrb");
            strPrbw = Settings.Get(t, "strPrbw");
            strPrbe = Settings.Get(t, "strPrbe");
            strJa = Settings.Get(t, "strJa");
            strNein = Settings.Get(t, "strNein");
            strRichtig = Settings.Get(t, "strRichtig");
            strFalsch = Settings.Get(t, "strFalsch");
            strWelvar = Settings.Get(t, "strWelvar");
            strBW = Settings.Get(t, "strBW");
            strWeiterCaption = Settings.Get(t, "strWeiterCaption");
            strWeiter = Settings.Get(t, "strWeiter");
            strWeiterKeys = Settings.Get(t, "strWeiterKeys");
            strInstruct = Settings.Get(t, "strInstruct");
            strInochmal = Settings.Get(t, "strInochmal");
            strStarteUeb = Settings.Get(t, "strStarteUeb");
            strOK = Settings.Get(t, "strOK");
            strEnter = Settings.Get(t, "strEnter");
        }
    }
}
