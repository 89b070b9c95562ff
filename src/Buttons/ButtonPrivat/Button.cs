/*
 * Builds an on-screen button from a sprite sheet and a caption, and turns mouse, touch and
 * keyboard input into one of three states each frame. Update reads the devices and moves
 * myButtonState between inactive, active and pressed, returning early as soon as one input source
 * settles the state. isPressed and Draw only read the state the last Update left. Draw picks the
 * sprite region and text colour from that state and sizes the caption through calculateScale. When
 * isAsian is set, the caption is not drawn with the sprite font: RenderAsianText paints it with
 * System.Drawing into a bitmap and loads that as a texture, again whenever the caption changes.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using Color = Microsoft.Xna.Framework.Color;

namespace Schilderwald.Buttons.ButtonPrivat
{
    class Button
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern uint MessageBox(IntPtr hWnd, String text, String caption, uint type);

        #region Felder

        cogpack.CommonFunctions cf = new cogpack.CommonFunctions();

        protected MouseState mouseState;
        protected KeyboardState keyboardState;
        protected TouchCollection touchCollection;
        /// <summary>
        /// Compared with the index passed to Update; only on a match does the button react as the
        /// selected one to the accept keys.
        /// </summary>
        private int buttonIndex;
        /// <summary>
        /// Refreshed on every read of AnzahlTouch.
        /// </summary>
        protected TouchPanelCapabilities tc;

        /// <summary>
        /// Written only in Update; isPressed and Draw read it.
        /// </summary>
        private MyButtonState myButtonState;
        /// <summary>
        /// Indexed by (int)MyButtonState, here and in Draw, so the enum values inactive, active and
        /// pressed must stay 0, 1 and 2.
        /// </summary>
        private Rectangle[] sourceViereck = new Rectangle[3];

        /// <summary>
        /// A 1×1 rectangle at the cursor, so the hit test can use Rectangle.Intersects with
        /// destinationViereck.
        /// </summary>
        protected Rectangle mousePositon; //Position der Maus  
        protected Rectangle touchPosition; //Position des Fingers

        //Textfont
        private SpriteFont fontButton;

        //Texture
        private Texture2D texButton;
        /// <summary>
        /// Used only when isAsian is set; RenderAsianText replaces it and disposes the previous
        /// one.
        /// </summary>
        private Texture2D TextTexture;

        // Das gezeichnete Textviereck
        private Rectangle destinationViereck;
        private Color color;


        /// <summary>
        /// Two separate accept keys, both Enter by default; Eingabe sets the first and altEingabe
        /// the second, and a key matching either can press the button.
        /// </summary>
        private Keys eingabe = Keys.Enter;
        private Keys alternativeEingabe = Keys.Enter;

        //Inhalt des Viereckes
        private string wert = "";

        //Rotation
        private Vector2 origin;

        //Drehwinkel
        private float rotation;

        //Ausgelöst
        private bool isMouseActive;
        /// <summary>
        /// Set when a key press turns the selected button to pressed. While it is set, isPressed
        /// reports false, so a keyboard press is reported one Update later, when the check on Enter
        /// in Update clears it.
        /// </summary>
        private bool isEnterActive;

        /// <summary>
        /// Scaled caption size, recomputed by calculateScale and used by Draw to centre the text.
        /// </summary>
        private int textWitdh;
        private int textHeigth;

        /// <summary>
        /// True while no counted key is held. A matching key sets it false, and it turns true again
        /// only once letzterkey is up, so a held key triggers once.
        /// </summary>
        private bool released = true;

        /// <summary>
        /// Only the key iterated last in a frame is stored, so with several keys held, released
        /// waits for that one key alone.
        /// </summary>
        private Keys letzterkey = Keys.Attn;

        private bool isAsian;

        /// <summary>
        /// Latched when a held key matches the caption; reset when the press is turned into the
        /// pressed state after the key is released.
        /// </summary>
        private bool gedrueckt;

        public Texture2D ButtonTexture { get { return TextTexture; } }

        /// <summary>
        /// Set by RenderAsianText, which the constructor already calls for isAsian buttons;
        /// calculateScale divides by it in that branch.
        /// </summary>
        public SizeF TextSize { get; set; }

        private GraphicsDevice graphicsdevice;

        #region EigeneButtonFelder

        Font font;
        /// <summary>
        /// Caption seen in the previous Update; a difference triggers a new caption texture. It
        /// starts null, so the first Update of an isAsian button renders once more.
        /// </summary>
        string alterWert;


        #endregion

        #endregion
        #region Konstruktor

        /// <summary>
        /// Source rectangles are stored under the state index so Draw can pick them by
        /// (int)myButtonState.
        /// </summary>
        public Button(GraphicsDevice gd, Texture2D texButton, string value, Rectangle destinationViereck, Rectangle sourceViereckInaktiv, Rectangle sourceViereckAktiv, Rectangle sourceViereckPressed, Color color, Vector2 origin, float rotation, int buttonIndex, SpriteFont fontButton)
        {
            this.fontButton = fontButton;
            this.buttonIndex = buttonIndex;
            this.texButton = texButton;
            this.destinationViereck = destinationViereck;
            sourceViereck[(int)MyButtonState.inactive] = sourceViereckInaktiv;
            sourceViereck[(int)MyButtonState.active] = sourceViereckAktiv;
            sourceViereck[(int)MyButtonState.pressed] = sourceViereckPressed;
            this.color = color;
            this.origin = origin;
            this.rotation = rotation;

            // An empty caption becomes "@". Draw then shows no text, and Update lets such a button
            // react to keys even when it is not selected, with F1 as an extra key.
            this.wert = value != "" ? value : "@";
            gedrueckt = false;
            // A caption of exactly "X" never takes the Asian path, whatever Daten.IsAsian says.
            isAsian = wert != "X" ? Daten.IsAsian : false;
            graphicsdevice = gd;
            #region EigeneButtonKonstruktor
            // Rendering here, right away, means TextSize and TextTexture already exist before the
            // first Draw.
            font = new Font("Arial Unicode MS", 22, FontStyle.Regular);
            if (isAsian)
                TextTexture = RenderAsianText(wert, font);

            #endregion
        }

        /// <summary>
        /// Forwards with no origin offset and no rotation.
        /// </summary>
        public Button(GraphicsDevice gd, Texture2D texButton, string value, Rectangle destinationViereck, Rectangle sourceViereckInaktiv, Rectangle sourceViereckAktiv, Rectangle sourceViereckPressed, Color color, int buttonIndex, SpriteFont fontButton)
            : this(gd, texButton, value, destinationViereck, sourceViereckInaktiv, sourceViereckAktiv, sourceViereckPressed, color, new Vector2(0, 0), 0, buttonIndex, fontButton)
        {

        }
        /// <summary>
        /// Uses the whole texture for all three states, so the button looks the same in every state
        /// apart from the text colour.
        /// </summary>
        public Button(GraphicsDevice gd, Texture2D texButton, string value, Rectangle destinationViereck, Color color, int buttonIndex, SpriteFont fontButton)
            : this(gd, texButton, value, destinationViereck, new Rectangle(0, 0, texButton.Width, texButton.Height), new Rectangle(0, 0, texButton.Width, texButton.Height),  new Rectangle(0, 0, texButton.Width, texButton.Height), color, new Vector2(0, 0), 0, buttonIndex, fontButton)
        {
        }

        #endregion
        #region Eigenschaften
        public Keys Eingabe
        {
            set
            {
                eingabe = value;
            }
        }

        public Keys altEingabe
        {
            set
            {
                alternativeEingabe = value;
            }
        }

        public string Wert
        {
            get { return wert; }
            set { wert = value; }
        }

        public bool isTouch { get; set; }

        /// <summary>
        /// Queries the panel capabilities on each read and returns the maximum touch count, or -1
        /// with no panel connected; Update reads touches only when this is above zero.
        /// </summary>
        public int AnzahlTouch
        {
            get
            {
                tc = TouchPanel.GetCapabilities();
                if (tc.IsConnected)
                    return tc.MaximumTouchCount;
                return -1;
            }
        }
        #endregion
        #region Methoden
        //Ist der Button gedrückt?
        public bool isPressed()
        {
            // A pending key or pointer press hides the pressed state. A mouse click clears
            // isMouseActive in the same Update that sets pressed, so it is reported at once.
            if (isEnterActive || isMouseActive)
                return false;
            if (myButtonState == MyButtonState.pressed)
            {
                return true;
            }
            return false;
        }



        public void Update(int index) //int nimmt Informationen zum selektierten Tab auf
        {
            // Re-renders only when the caption changed since the previous Update.
            if (isAsian&alterWert != wert)
                TextTexture = RenderAsianText(wert, font);
            alterWert = wert;
            mouseState = Mouse.GetState();
            // For an empty caption the previous keyboard snapshot stays in keyboardState.
            if (wert != "")
            {
                keyboardState = Keyboard.GetState();
            }
            if (AnzahlTouch > 0)
            {
                touchCollection = TouchPanel.GetState();

                // The first touch that lands inside makes the button active and ends Update. A
                // touch elsewhere sets inactive and the loop goes on. Any lifted touch ends
                // Update, turning a button whose touch was active into pressed.
                foreach (TouchLocation tl in touchCollection)
                {
                    if (tl.State == TouchLocationState.Pressed || tl.State == TouchLocationState.Moved)
                    {
                        touchPosition = new Rectangle((int)tl.Position.X, (int)tl.Position.Y, 1, 1);
                        if (touchPosition.Intersects(this.destinationViereck))
                        {
                            isMouseActive = true;
                            myButtonState = MyButtonState.active;
                            return;
                        }
                        myButtonState = MyButtonState.inactive;
                    }
                    else
                    {
                        if (isMouseActive)
                            myButtonState = MyButtonState.pressed;
                        isMouseActive = false;
                        return;
                    }
                }
            }
            mousePositon = new Rectangle(mouseState.X, mouseState.Y, 1, 1);

            #region H2xH
            //finger auf button //in button mit finger
            if (isTouch && mousePositon.Intersects(this.destinationViereck) && isMouseActive == false)
            {
                isMouseActive = true;
                myButtonState = MyButtonState.active;
                return;
            }

            //alternative zur pressed von touch
            //simuliert durch positon alt 0 0 + position neu button + loszlassen
            if (isTouch && mousePositon.Intersects(this.destinationViereck) && isMouseActive)
            {
                isMouseActive = false;
                myButtonState = MyButtonState.pressed;

                // Moving the cursor to the corner takes it off the button, so the following Update
                // does not start another active and pressed cycle.
                Mouse.SetPosition(0, 0);
                return;
            }

            // The left button held over the button, or the right button held anywhere, makes it
            // active.
            if ((mousePositon.Intersects(this.destinationViereck) && mouseState.LeftButton == ButtonState.Pressed) || mouseState.RightButton == ButtonState.Pressed)
            {
                isMouseActive = true;
                myButtonState = MyButtonState.active;
                return;
            }

            // A release over the button after an active press completes the click. Moving off the
            // button first clears isMouseActive below, so no press is reported.
            if (mousePositon.Intersects(this.destinationViereck) && (mouseState.LeftButton == ButtonState.Released || mouseState.RightButton == ButtonState.Released))
            {
                if (isMouseActive)
                {
                    isMouseActive = false;
                    myButtonState = MyButtonState.pressed;
                    return;
                }
            }

            if (mouseState.RightButton == ButtonState.Pressed)
            {
                myButtonState = MyButtonState.pressed;
                return;
            }

            //maus ausserhalb des Buttons
            if (!mousePositon.Intersects(this.destinationViereck))
            {
                isMouseActive = false;
            }

            // Enter must be up for this second step of a keyboard press.
            if (isEnterActive && !isMouseActive && keyboardState.IsKeyUp(Keys.Enter))
            {
                myButtonState = MyButtonState.pressed;
                isEnterActive = false;
                return;
            }

            #region wenn button letzte taste losgelassen
            // Once the last counted key is up, released becomes true and the matching loop is
            // skipped in that Update, so the release itself is what makes the press fire below.
            if (keyboardState.IsKeyUp(letzterkey) && released == false)
            {
                released = true;
            }
            #endregion
            #region erste aktion
            else
            {
                // Each held key is tested in order: "+" against either plus key, a caption
                // starting with the key name or ">" with a key named "<", cf.CheckButtonText on
                // the first caption character, the two accept keys, and F1 for "@". Only the plus,
                // accept and F1 rules need released. Example: caption "Ja" with J held gives
                // keyString "j", and "ja" starts with "j".
                foreach (Keys tastaturtasten in keyboardState.GetPressedKeys())
                {
                    string keyString = tastaturtasten.ToString().ToLower();

                    if (released && Wert.ToLower().StartsWith("+") && (tastaturtasten == Keys.OemPlus || tastaturtasten == Keys.Add))
                    {
                        gedrueckt = true;
                        released = false;
                    }
                    else if (wert.ToLower().StartsWith(keyString) ||
                        wert.ToLower().StartsWith(">") && (keyString == "<"))
                    {
                        gedrueckt = true;
                        released = false;
                    }
                    else if (wert.Trim() != "" && cf.CheckButtonText(wert.Trim().ToLower().Substring(0, 1), tastaturtasten))
                    {
                        gedrueckt = true;
                        released = false;
                    }
                    else if (released && (keyString == eingabe.ToString().ToLower() ||
                        keyString == alternativeEingabe.ToString().ToLower())) //enter mit released
                    {
                        gedrueckt = true;
                        released = false;
                    }
                    else if (released && tastaturtasten == Keys.F1 && Wert == "@")
                    {
                        gedrueckt = true;
                        released = false;
                    }

                    letzterkey = tastaturtasten;
                }
            }
            #endregion
            #region zweite und selektierte Aktion

            // Example: Enter goes down on the selected button, so gedrueckt becomes true and
            // released false while the state stays unchanged. When Enter comes up, released turns
            // true above and this branch sets pressed with isEnterActive.
            if (index == buttonIndex) //wenn aktuell selektiert ist
            {
                if (gedrueckt && released)
                {
                    gedrueckt = false;
                    myButtonState = MyButtonState.pressed;
                    isEnterActive = true;

                }
                else if (released)
                {
                    isEnterActive = false;
                    myButtonState = MyButtonState.active;
                }
            }
            else
            {
                // An unselected button reacts to keys only when its caption is "@": it is active
                // while the key is held and pressed once the key is released. Any other unselected
                // button ends inactive.
                if (Wert == "@")
                {
                    if (gedrueckt && released)
                    {
                        gedrueckt = false;
                        myButtonState = MyButtonState.pressed;
                    }
                    else if (gedrueckt && !released)
                    {
                        myButtonState = MyButtonState.active;
                    }
                    else if (released)
                    {
                        myButtonState = MyButtonState.inactive;
                    }
                }
                else
                {
                    myButtonState = MyButtonState.inactive;
                }
            }
            #endregion
            #endregion
        }

        


        //Zeichnung aller Attribute des Textbuttons
        public void Draw(SpriteBatch spriteBatch)
        {
            
            // Starts from the inactive region and black text. Active switches both the region and
            // the text colour to light green, while pressed switches only the region.
            int viereck = (int)MyButtonState.inactive; // 0-inaktiv 1-aktiv 2-gedrückt
            Color farbtext = Color.Black;
            // Must run before textx and texty, because it updates textWitdh and textHeigth, which
            // centre the caption.
            float scale = calculateScale();
            // Example: X 100, width 200 and text width 80 give 100 + 100 − 40 = 160.
            int textx = destinationViereck.X + destinationViereck.Width / 2 - textWitdh / 2;
            int texty = destinationViereck.Y + destinationViereck.Height / 2 - textHeigth / 2;
            if (myButtonState == MyButtonState.active)
            {
                viereck = (int)MyButtonState.active;
                farbtext = Color.LightGreen;
            }
            else if (myButtonState == MyButtonState.pressed)
            {
                viereck = (int)MyButtonState.pressed;
            }
            
            //Der Button
            spriteBatch.Draw(texButton, destinationViereck, sourceViereck[viereck], color, rotation, origin, SpriteEffects.None, 0);
            // A "@" button shows only its sprite.
            if (wert != "@")
            { 
                // The Asian caption texture is stretched to the button size times scale, placed at
                // the same centred corner.
                if (isAsian == false)
                    spriteBatch.DrawString(fontButton, wert, new Vector2(textx, texty), farbtext, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                else
                spriteBatch.Draw(TextTexture, new Rectangle(textx, texty, (int)(destinationViereck.Width * scale), (int)(destinationViereck.Height * scale)), farbtext);
            }
        }

        /// <summary>
        /// Returns the largest uniform scale at which the caption fits the button, the smaller of
        /// the width and height ratios.
        /// </summary>
        private float calculateScale()
        {
            int padding = 3;
            if (!isAsian)
            {
                 // Adds 3 pixels to the measured size before dividing. Example: button 200×50 and
                 // text 60×20 give 200/63 ≈ 3.17 and 50/23 ≈ 2.17. The scale is 2.17, and the text
                 // becomes about 130×43.
                 float widthScale = destinationViereck.Width / (fontButton.MeasureString(wert).X + padding),
                 heightScale = destinationViereck.Height / (fontButton.MeasureString(wert).Y + padding),
                 scale = Math.Min(widthScale, heightScale);

                textWitdh = (int)(fontButton.MeasureString(wert).X * scale);
                textHeigth = (int)(fontButton.MeasureString(wert).Y * scale);
                return scale;
            }
            else
            {
                // Uses TextSize from RenderAsianText, without padding.
                float widthScale = destinationViereck.Width / TextSize.Width,
                 heightScale = destinationViereck.Height / TextSize.Height,
                 scale = Math.Min(widthScale, heightScale);

                textWitdh = (int)(TextSize.Width * scale);
                textHeigth = (int)(TextSize.Height * scale);
                return scale;
            }


        }

        /// <summary>
        /// Paints the caption in wert in white onto a bitmap the size of the button, measures it
        /// into TextSize, and loads the bitmap as a texture through an in-memory PNG.
        /// </summary>
        private Texture2D RenderAsianText(string text, System.Drawing.Font font)
        {
            var stream = new MemoryStream(256);
            var bitmap = new System.Drawing.Bitmap(destinationViereck.Width, destinationViereck.Height);
            Graphics g = Graphics.FromImage(bitmap);
            g.DrawString(wert, font, Brushes.White, 0, 0, StringFormat.GenericTypographic);
            TextSize = g.MeasureString(wert, font);

            bitmap.Save(stream, ImageFormat.Png);
            bitmap.Dispose();
            g.Dispose();

            // The stream must be rewound before Texture2D.FromStream reads the PNG written above.
            stream.Seek(0, SeekOrigin.Begin);
            // The texture of the previous caption is released before it is replaced.
            if (TextTexture != null)
                TextTexture.Dispose();
            TextTexture = Texture2D.FromStream(graphicsdevice, stream);
            return TextTexture;
        }
        #endregion
    }
}
