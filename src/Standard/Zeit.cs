/*
 * Shared wait timer: each call adds the frame's elapsed milliseconds to one static counter and
 * returns true once the counter reaches zeit. All callers share that counter, and the overload
 * without GameTime reuses the last stored GameTime, so the other overload must run first.
 */
using Microsoft.Xna.Framework;
namespace Schilderwald.Standard
{
    class Zeit
    {

        #region Fields
        static double passedTime = 0;
        static GameTime gameTime;
        #endregion

        public static bool warten(GameTime gameTime, double zeit)
        {
            Zeit.gameTime = gameTime;
            passedTime += gameTime.ElapsedGameTime.TotalMilliseconds;
            if (passedTime < zeit)
            {
                return false;
            }
            else
            {
                // Overshoot is dropped: 1016 ms counted against 1000 restarts the count at 0, not
                // 16.
                passedTime = 0;
                return true;
            }

        }
        public static bool warten(double zeit)
        {
            passedTime += gameTime.ElapsedGameTime.TotalMilliseconds;
            if (passedTime < zeit)
            {
                return false;
            }
            else
            {
                passedTime = 0;
                return true;
            }

        }

    }
}
