/*
 * Detects a left-button double click anywhere on screen by polling the mouse on each call and
 * keeping state between calls, so it must be called every frame for the timer to advance. A press
 * starts the timer, a release ends the first click, and a second press within 300 ms of the first
 * press returns true.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Schilderwald.Buttons.ButtonPrivat
{
    class DoubleClick
    {
        double pastTime;
        bool firstClickAktive;
        bool firstClickReleased;
        protected MouseState mouseState;

        #region Constructor
        public DoubleClick()
        {
            firstClickReleased = false;
            firstClickAktive = false;
            pastTime = 0;
        }
        #endregion
        /// <summary>
        /// Testet ob ein Doppelklick passiert ist unabhängig von der Position
        /// </summary>
        /// <param name="gameTime">Gametime vom Spiel</param>
        public bool isDoubleClick(GameTime gameTime)
        {
            mouseState = Mouse.GetState();

            if (firstClickAktive && mouseState.LeftButton == ButtonState.Released)
            {
                firstClickReleased = true;
            }
            else if (mouseState.LeftButton == ButtonState.Released)
            {
                // The timer is cleared only on release, so a button still held after a detected
                // double click cannot start a new first click.
                pastTime = 0;
            }
            
            if (firstClickAktive || (mouseState.LeftButton == ButtonState.Pressed && pastTime == 0))
            {
               
                firstClickAktive = true;

                pastTime += gameTime.ElapsedGameTime.TotalMilliseconds;

                if (firstClickReleased && mouseState.LeftButton == ButtonState.Pressed && pastTime < 300)
                {
                        firstClickReleased = false;
                        firstClickAktive = false;
                        return true;
                }

                // The timeout counts from the first press, not from its release, and it clears all
                // state so the next press starts over.
                if (pastTime >= 300)
                {
                    firstClickReleased = false;
                    pastTime = 0;
                    firstClickAktive = false;
                }
            }
            
            return false;
        }

    }
}
