// Part of the stand-ins for the host suite's library: reads files of name=value lines, the form
// in which the stand-ins keep the settings and the texts.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace cogpack
{
    static class Settings
    {
        /// <summary>codepage -1 lets StreamReader detect the encoding.</summary>
        public static Dictionary<string, string> Read(string path, int codepage = -1)
        {
            var werte = new Dictionary<string, string>();
            // As in the task files, a Unicode file carries ".txt" behind the plain name.
            if (!File.Exists(path) && File.Exists(path + ".txt"))
                path = path + ".txt";
            if (!File.Exists(path))
                throw new FileNotFoundException("file not found: " + path, path);
            using (StreamReader file = Open(path, codepage))
            {
                string line;
                while ((line = file.ReadLine()) != null)
                {
                    int gleich = line.IndexOf('=');
                    if (gleich > 0)
                        werte[line.Substring(0, gleich).Trim()] = line.Substring(gleich + 1).Replace("\\n", "\n");
                }
            }
            return werte;
        }

        /// <summary>codepage -1 lets StreamReader detect the encoding.</summary>
        public static StreamReader Open(string path, int codepage)
        {
            return codepage == -1 ? new StreamReader(path) : new StreamReader(path, Encoding.GetEncoding(codepage));
        }

        public static string Get(Dictionary<string, string> werte, string name)
        {
            string wert;
            return werte.TryGetValue(name, out wert) ? wert : "";
        }
    }
}
