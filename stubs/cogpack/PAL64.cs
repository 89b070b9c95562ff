// Stand-in for the host suite's cogpack.PAL64, which can't be had: reads the palette name.pal in
// the folder, one "r g b" line (0 to 255) per colour.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;

namespace cogpack
{
    public class PAL64
    {
        private readonly Vector3[] farben;

        public PAL64(string ordner, string name)
        {
            var liste = new List<Vector3>();
            foreach (string line in File.ReadAllLines(ordner + name + ".pal"))
            {
                string[] t = line.Split(new char[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length == 3)
                    liste.Add(new Vector3(Convert.ToInt32(t[0]), Convert.ToInt32(t[1]), Convert.ToInt32(t[2])) / 255f);
            }
            farben = liste.ToArray();
        }

        public Vector3[] Pal64 { get { return farben; } }
        public Vector3[] Pal16 { get { return farben; } }
    }
}
