// Stand-in for the host suite's cogpack.CommonFunctions, which can't be had: only the members
// that Schilderwald calls, written from their callers.
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace cogpack
{
    public class CommonFunctions
    {
        /// <summary>"b0101" is read as binary, anything else as a decimal number.</summary>
        public long fntonum(string wert)
        {
            wert = wert.Trim();
            if (wert.StartsWith("b", StringComparison.OrdinalIgnoreCase))
                return Convert.ToInt64(wert.Substring(1), 2);
            return Convert.ToInt64(wert);
        }

        /// <summary>True when bit number bit (0 is the lowest) is set in wert.</summary>
        public bool fnisbit(long wert, int bit)
        {
            return ((wert >> bit) & 1) == 1;
        }

        /// <summary>Skips anzahl lines; false when the file ends first.</summary>
        public bool Lweg(StreamReader file, int anzahl)
        {
            for (int i = 0; i < anzahl; i++)
            {
                if (file.ReadLine() == null)
                    return false;
            }
            return true;
        }

        /// <summary>True when the key types the given first character of a button text.</summary>
        public bool CheckButtonText(string zeichen, Keys key)
        {
            if (string.IsNullOrEmpty(zeichen))
                return false;
            char c = char.ToLowerInvariant(zeichen[0]);
            if (key >= Keys.A && key <= Keys.Z)
                return c == (char)('a' + (key - Keys.A));
            if (key >= Keys.D0 && key <= Keys.D9)
                return c == (char)('0' + (key - Keys.D0));
            if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
                return c == (char)('0' + (key - Keys.NumPad0));
            return false;
        }

        public int xScal(int wert, int aufloesung, Vector2 refRes)
        {
            return (int)(wert * aufloesung / refRes.X);
        }

        public int yScal(int wert, int aufloesung, Vector2 refRes)
        {
            return (int)(wert * aufloesung / refRes.Y);
        }

        public float xScaleFloat(float wert, int aufloesung, Vector2 refRes)
        {
            return wert * aufloesung / refRes.X;
        }

        public float yScaleFloat(float wert, int aufloesung, Vector2 refRes)
        {
            return wert * aufloesung / refRes.Y;
        }
    }
}
