using System;
using Microsoft.Xna.Framework;
using System.Runtime.InteropServices;

namespace Schilderwald
{
#if WINDOWS || XBOX

    static class Program
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern uint MessageBox(IntPtr hWnd, String text,
            String caption, uint type);

        static void Main(string[] args)
        {
            // Die Aufgabendateien stehen in Codepage 850.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            try
            {
                if (args.Length == 0) 
                {throw new Exception("no parameters found.");}
                else
                //Keine Kommas Erlaubt!
                for (int i=1; i<args.Length; i++)
                {args[0] = args[0]+" "+args[i];}
                using (Game1 game = new Game1(args[0]))
                {
                    game.Run();
                }
            }
            catch (Exception ex)
            {
                MessageBox((IntPtr)0, ex.ToString(), "An Error Occured!", 0);

            }
    }
    
    }
    #endif
    
}
