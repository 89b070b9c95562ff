using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Schilderwald.Buttons
{ 
    /// <summary>
    /// Holds menu buttons, moves the focus with arrow keys, Tab and first letters, and reports
    /// which button was pressed.
    /// </summary>
    class MenuButtonList
    {        
        //Tastatur 
        protected KeyboardState keyboardState;
        private int buttonindex;
        private SpriteFont buttonFont;
        private cogpack.CommonFunctions cf = new cogpack.CommonFunctions();

        private List<ButtonPrivat.Button> buttonList;
        private int index;   
    
        private int start;
        private bool released = true;
        private Keys letzterkey = Keys.Attn;
        private bool boolUp;
        private bool boolDown;
        private Keys[] pressedKeys;
        private String gedrueckteTaste;
       
        /// <summary>
        /// erzeugeMenuButtonListe
        /// </summary>
         
        /// <param name="fontButton">Font des Buttons</param>
        /// 
        public MenuButtonList(SpriteFont fontButton)
        {
            //Button-Fonts           
            buttonFont = fontButton;
            buttonindex = 0;
            this.buttonList = new List<ButtonPrivat.Button>();
            this.index = 0;

        }

        /// <summary>
        /// erzeugeMenuButtonListe
        /// </summary>
        /// <param name="gd">GraphicsDevice für die Anwendung</param>
        /// <param name="texButton">Base Texture für den Button</param>                        
        /// <param name="value">Text auf dem Button angezeigt werden soll (Richtungen für die Steuerung)</param>
        /// <param name="destinationViereck">Rechteck an der der spriteBatch-Service den Button positioniert</param>
        /// <param name="sourceViereckInaktiv">Aussenstruktur des Buttons, wenn er Inaktiv ist (im Focus)</param>
        /// <param name="sourceViereckAktiv">Aussenstruktur des Buttons, wenn er nicht im Focus ist</param>
        /// <param name="sourceViereckPressed">Aussentsruktur des Buttons, wenn er gedrückt worden ist</param>
        public void addButton(GraphicsDevice gd, Texture2D texButton, String value,
        Rectangle destinationViereck, Rectangle sourceViereckInaktiv, Rectangle sourceViereckAktiv, Rectangle sourceViereckPressed,
            Color color, Vector2 origin, float rotation)
        {
            // An empty text is replaced by "@" because keyboard selection takes the first
            // character of Wert and would fail on an empty string.
            if (value == "") { value = "@"; }
            this.buttonList.Add(new ButtonPrivat.Button(gd, texButton, value, destinationViereck, sourceViereckInaktiv, sourceViereckAktiv, sourceViereckPressed, color, origin, rotation, buttonindex++, buttonFont));  
        }

        /// <summary>
        /// erzeugeMenuButtonListe
        /// </summary>
        /// <param name="gd">GraphicsDevice für die Anwendung</param>
        /// <param name="texButton">Base Texture für den Button</param>                        
        /// <param name="value">Text auf dem Button angezeigt werden soll (Richtungen für die Steuerung)</param>
        /// <param name="destinationViereck">Rechteck an der der spriteBatch-Service den Button positioniert</param>
        /// <param name="sourceViereckInaktiv">Aussenstruktur des Buttons, wenn er Inaktiv ist (im Focus)</param>
        /// <param name="sourceViereckAktiv">Aussenstruktur des Buttons, wenn er nicht im Focus ist</param>
        /// <param name="sourceViereckPressed">Aussentsruktur des Buttons, wenn er gedrückt worden ist</param>
        public void addButton(GraphicsDevice gd, Texture2D texButton, String value,
          Rectangle destinationViereck, Rectangle sourceViereckInaktiv, Rectangle sourceViereckAktiv, Rectangle sourceViereckPressed,
                          Color color)
        {
            

            if (value == "") {value = "@";}
            this.buttonList.Add(new ButtonPrivat.Button(gd, texButton, value, destinationViereck, sourceViereckInaktiv, sourceViereckAktiv, sourceViereckPressed, color, buttonindex++, buttonFont)); 
        }

        /// <summary>
        /// erzeugeMenuButtonListe
        /// </summary>
        /// <param name="gd">GraphicsDevice für die Anwendung</param>
        /// <param name="texButton">Base Texture für den Button</param>                        
        /// <param name="value">Text auf dem Button angezeigt werden soll (Richtungen für die Steuerung)</param>
        /// <param name="destinationViereck">Rechteck an der der spriteBatch-Service den Button positioniert</param>
        public void addButton(GraphicsDevice gd, Texture2D texButton, String value,
        Rectangle destinationViereck, Color color)
        {            

                if (value == "") { value = "@"; }
                this.buttonList.Add(new ButtonPrivat.Button(gd, texButton, value, destinationViereck, color, buttonindex++, buttonFont)); 
        }

        /// <summary>
        /// Unlike the other overloads, buttonindex is not advanced and the text is not checked, so
        /// an empty text here can make Update fail.
        /// </summary>
        public void addButton(ButtonPrivat.Button button)
        {
            this.buttonList.Add(button);
        }

        /// <summary>
        /// Each button is updated with the focused index before its pressed state is read; only the
        /// first pressed button is returned, and none while a selection key is still held.
        /// </summary>
        public ButtonPrivat.Button getPressedButton()
        {

            for (int i = 0; i < buttonList.Count; i++)
            {
                buttonList[i].Update(index);

                if (buttonList[i].isPressed() && released)
                {
                    return buttonList[i] ;
                }
                
            }
            return null;

        }

        public void Update()
        {
            this.keyboardState = Keyboard.GetState();


            // Up, Left and Shift+Tab are tested first, so Shift+Tab counts as backwards and never
            // falls through to the plain Tab branch.
            if (keyboardState.IsKeyDown(Keys.Up) || keyboardState.IsKeyDown(Keys.Left) ||
                (keyboardState.IsKeyDown(Keys.Tab) && (keyboardState.IsKeyDown(Keys.LeftShift) || keyboardState.IsKeyDown(Keys.RightShift))))
            {
                this.boolUp = true;
                this.boolDown = false;
            }
            else if(keyboardState.IsKeyDown(Keys.Down) || keyboardState.IsKeyDown(Keys.Right) ||
                    keyboardState.IsKeyDown(Keys.Tab))
                {
                    this.boolUp = false;
                    this.boolDown = true;
                }
            else if (this.boolDown)
            {
                this.boolDown = false;
                // With an empty list, Count - 1 is -1, so index still steps upward without
                // wrapping.
                if (this.index != this.buttonList.Count - 1)
                {
                    this.index = this.index + 1;
                }
                else
                {
                    this.index = 0;
                }

            }
            else if (this.boolUp)
            {
                this.boolUp = false;
                if (this.index != 0)
                {
                    this.index = this.index - 1;
                }
                else
                {
                    this.index = this.buttonList.Count - 1;
                }
            }
            else if (keyboardState.IsKeyUp(letzterkey) && !released)
            {
                released = true;

            }
            else
            {
                this.pressedKeys = keyboardState.GetPressedKeys();
                foreach (Keys k in pressedKeys)
                {
                    gedrueckteTaste = k.ToString().ToLower();

                    for (int i = start; i < this.buttonList.Count; i++)
                    {
                        // Only the first character of the trimmed, lower-cased button text is
                        // compared, so buttons sharing a first letter are reached in turn through
                        // start; a text of spaces alone has no such character.
                        if (buttonList[i].Wert.Trim() != "" && cf.CheckButtonText(buttonList[i].Wert.Trim().Substring(0, 1).ToLower(), k))
                        {
                            letzterkey = k;
                            // The next search for the same letter begins after the button that
                            // gets the focus, so repeated presses cycle through matching buttons;
                            // past the last button it wraps to 0.
                            start = (released ? i : index) + 1;
                            if (start > (buttonList.Count - 1)) start = 0;

                            // A held key only moves focus once; released is set again when
                            // letzterkey goes up.
                            if (released)
                            {
                                index = i;
                                released = false;
                            }
                            break;

                        }
                        // Reset on every non-matching button, so start only carries over when the
                        // button at start itself matches.
                        start = 0;
                    }
                
                }
                
            }

        }
        
        public void Draw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < buttonList.Count; i++)
            { 
                buttonList[i].Draw(spriteBatch);
            }
        }




    }
}
