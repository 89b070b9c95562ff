/*
 * Shows a centred column of answer rows with one highlighted row, plus a set of buttons, and takes
 * the choice by keyboard, mouse, touch or double click. Rows are added first with addRadioButton,
 * which also sets the scale used by setArrow and Draw. Update reads input each frame,
 * getPressedButton turns a button press or a double click on a row into a confirmation, and Draw
 * paints everything. In arrow mode a confirmation does not end the question at once: Draw shows a
 * result message and an arrow at the row set by setRichtig, and relabels button 0, and a press of
 * that button then sets isDone.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Schilderwald.Buttons.ButtonPrivat;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Schilderwald.Buttons
{
    class RadioButton
    {
        protected MouseState mouseState;
        protected KeyboardState keyboardState;

        /// <summary>
        /// A 1×1 rectangle at the pointer, set by Update and reused by getPressedButton for the
        /// double-click test, so Update should run first in each frame.
        /// </summary>
        protected Rectangle mousePositon;
        private DoubleClick doubleClick;

        /// <summary>
        /// Counter that gives each button built by the addButton overloads its own number;
        /// addButton(Button) does not advance it.
        /// </summary>
        private int buttonindex;
        /// <summary>
        /// Stays 0 until the first addRadioButton call sets it, so setArrow called before any row
        /// is added gets arrowPos 0.
        /// </summary>
        private float yScale;

        private Texture2D texFeld, texArrow, texRichtig, texFalsch, texAusgewaehltesFeld;
        private System.Drawing.SizeF SizeRichtig, SizeFalsch;

        private cogpack.CommonFunctions cf = new cogpack.CommonFunctions();
        /// <summary>
        /// Starts true, so Enter is ignored until Left/Tab, resetRadioButton or goAlong clears it;
        /// while true, a held Enter cannot fire again.
        /// </summary>
        private bool enterpressed = true;
        /// <summary>
        /// False after a letter key has moved the selection, until letzterkey is let go; meanwhile
        /// a held key cannot move the selection further.
        /// </summary>
        private bool released = true;
        private Keys letzterkey = Keys.Attn;

        private SpriteFont fontAusgabe;

        private List<Button> buttonList;

        private List<Rectangle> rectList;

        private List<string> values;
        private List<Texture2D> valuesTex;
        private List<System.Drawing.SizeF> valuesTexSize;

        private string richtig, falsch;

        /// <summary>
        /// Row whose choice counts as correct; Draw compares radioIndex with it and points the
        /// arrow at it.
        /// </summary>
        private int indexRichtig;

        /// <summary>
        /// index is the keyboard focus among the buttons, -1 meaning the rows have focus;
        /// radioIndex is the selected row; längsterText is the widest row text plus 20, in unscaled
        /// units, and sets every row's width.
        /// </summary>
        private int index, radioIndex, längsterText;
        /// <summary>
        /// start is where the next letter search begins; arrowPos is the vertical offset that
        /// centres the arrow within a row.
        /// </summary>
        private int start, arrowPos;
        /// <summary>
        /// When true, rows and result messages are drawn from textures and their given sizes
        /// instead of from strings.
        /// </summary>
        private bool isAsian;

        public string WeiterText { get; set; }
        public string OKText { get; set; }

        public bool isTouch { get; set; }

        /// <summary>
        /// boolMouse records that the left button went down inside a row, so a row is chosen only
        /// on release.
        /// </summary>
        private bool withArrow, boolMouse;

        /// <summary>
        /// Pending moves: set while a key is down and applied once, then cleared, in a later frame
        /// that reaches the final else branch of Update, so a held arrow key moves only one step.
        /// </summary>
        private bool boolUp, boolDown, boolLeft, boolRight, boolEnter;

        /// <summary>
        /// drawArrow is set when the answer is confirmed in arrow mode; done is what isDone
        /// reports.
        /// </summary>
        private bool done, drawArrow;

        
        private string gedrueckteTaste;

        public RadioButton(Texture2D texFeld, Texture2D texAusgewaehltesFeld, SpriteFont fontAusgabe)
        {
            done = false;
            doubleClick = new DoubleClick();

            this.texFeld = texFeld;
            this.texAusgewaehltesFeld = texAusgewaehltesFeld;

            buttonindex = 0;

            buttonList = new List<Button>();

            rectList = new List<Rectangle>();
            values = new List<string>();
            valuesTex = new List<Texture2D>();
            valuesTexSize = new List<System.Drawing.SizeF>();

            index = -1;
            start = 0;
            radioIndex = 0;

            this.fontAusgabe = fontAusgabe;

            isAsian = Daten.IsAsian;
        }

        public void setArrow(Texture2D texArrow, string richtig, string falsch)
        {
            this.texArrow = texArrow;
            this.richtig = richtig;
            this.falsch = falsch;

            // Centres the arrow vertically in a row: with LineSpacing 30, an arrow 20 high and
            // yScale 2, arrowPos = (60 - 40) / 2 = 10.
            arrowPos = (int)((fontAusgabe.LineSpacing * yScale - texArrow.Height * yScale) / 2f);

            withArrow = true;
        }

        public void setArrow(Texture2D texArrow, Texture2D richtig, System.Drawing.SizeF laengerichtig, Texture2D falsch, System.Drawing.SizeF laengefalsch)
        {
            // Setting isAsian switches Draw to texture rows, so the rows must then come from the
            // texture overload of addRadioButton, because Draw reads valuesTex and valuesTexSize
            // for every row.
            isAsian = true;
            this.texArrow = texArrow;
            this.texRichtig = richtig;
            this.texFalsch = falsch;
            this.SizeRichtig = laengerichtig;
            this.SizeFalsch = laengefalsch;

            arrowPos = (int)((fontAusgabe.LineSpacing * yScale - texArrow.Height * yScale) / 2f);

            withArrow = true;
        }

        public void setRichtig(int index)
        {
            indexRichtig = index;
        }

        public bool isDone
        {
            get { return done; }
        }

        /// <summary>
        /// Clears the rows and the answer state, but buttonList is kept, so the same confirm
        /// button is reused for the next question; the letter search starts at the first row.
        /// </summary>
        public void resetRadioButton()
        {
            drawArrow = false;
            done = false;

            rectList = new List<Rectangle>();
            values = new List<string>();
            valuesTex = new List<Texture2D>();
            valuesTexSize = new List<System.Drawing.SizeF>();

            radioIndex = 0;
            index = -1;
            start = 0;
            längsterText = 0;

            enterpressed = false;
        }

        public int RadioIndex
        {
            get { return radioIndex; }
            set { radioIndex = value; }
        }

        public void addRadioButton(int ersterButtonPos, string value)
        {
            //yScale für die durch die Sample-App ohne Skalierung erzeugten Koordinaten
            //auf das richtige Format zu skalieren
            yScale = Daten.Auflösung.Y / Daten.RefRes.Y;
            // All rows share this height and are stacked at this pitch.
            int höhe = (int)(fontAusgabe.LineSpacing * yScale);

            int x, y;

            //Wenn nötig verändert sich jetzt die längsteRadioButton-Rect,
            //dadurch alle anderen Rect in der List auch verändert werden,
            //sodass der RadioButton ein Rechteck bleibt
            if (längsterText - 20 < fontAusgabe.MeasureString(value).X)
            {
                //Der Text länger ist als der bisherige längste RadioButton
                //Alle Rect in der List müssen angepasst werden
                längsterText = (int)fontAusgabe.MeasureString(value).X + 20;

                // The earlier rows are re-centred with the new width, so all rows keep the same
                // left edge; like Draw, the width is scaled with yScale.
                x = (int)(Daten.Auflösung.X - längsterText * yScale) / 2;

                // Earlier rows keep their Y but take the new width, the new x and this row's
                // height.
                for(y = 0; y < rectList.Count; y++)
                {
                    rectList[y] = new Rectangle(x, rectList[y].Y, (int)(längsterText * yScale), höhe);
                }
            }

            // Example: yScale 2 and a text 100 wide give längsterText 120 and a scaled width of
            // 240; on a screen 1920 wide, x = (1920 - 240) / 2 = 840, cast to int before halving.
            x = (int)(Daten.Auflösung.X - längsterText * yScale) / 2;

            // The new row goes one row below the last. With höhe 60 and two rows stored, addY = 60
            // + 60 + 60 = 180, so even the first row sits one row height under ersterButtonPos.
            int addY = höhe;

            for (int i = 0; i < rectList.Count; i++)
            {
                addY = addY + höhe;
            }

            //rectList bekommt eine neue Rect hinzgefügt
            rectList.Add(new Rectangle(x, ersterButtonPos + addY, (int)(längsterText * yScale), höhe));

            values.Add(value);

            //Ein neuer RadioButton wurde erstellt
        }

        public void addRadioButton(int ersterButtonPos, string valuetext, Texture2D valuetexture, System.Drawing.SizeF sizef)
        {
            //yScale für die durch die Sample-App ohne Skalierung erzeugten Koordinaten
            //auf das richtige Format zu skalieren
            yScale = Daten.Auflösung.Y / Daten.RefRes.Y;
            // Height comes from the size passed for this row, not from the font; a wider row also
            // gives all earlier rows this height.
            int höhe = (int)(sizef.Height * yScale);

            int x, y;

            //Wenn nötig verändert sich jetzt die längsteRadioButton-Rect,
            //dadurch alle anderen Rect in der List auch verändert werden,
            //sodass der RadioButton ein Rechteck bleibt
            if (längsterText - 20 < sizef.Width)
            {
                //Der Text länger ist als der bisherige längste RadioButton
                //Alle Rect in der List müssen angepasst werden
                längsterText = (int)sizef.Width + 20;

                // Same re-centring as the string overload, using the given width in place of a
                // measured one.
                x = (int)(Daten.Auflösung.X - längsterText * yScale) / 2;

                for (y = 0; y < rectList.Count; y++)
                {
                    rectList[y] = new Rectangle(x, rectList[y].Y, (int)(längsterText * yScale), höhe);
                }
            }

            x = (int)(Daten.Auflösung.X - längsterText * yScale) / 2;

            int addY = höhe;

            for (int i = 0; i < rectList.Count; i++)
            {
                addY = addY + höhe;
            }

            //rectList bekommt eine neue Rect hinzgefügt
            rectList.Add(new Rectangle(x, ersterButtonPos + addY, (int)(längsterText * yScale), höhe));

            values.Add(valuetext);
            // values, valuesTex and valuesTexSize stay index-aligned with rectList, and Draw
            // relies on that.
            valuesTexSize.Add(sizef);
            valuesTex.Add(valuetexture);

            //Ein neuer RadioButton wurde erstellt
        }

        public void addButton(GraphicsDevice gd, Texture2D texButton, string value, Rectangle destinationViereck, Rectangle sourceViereckInaktiv, Rectangle sourceViereckAktiv, Rectangle sourceViereckPressed, Color color, Vector2 origin, float rotation)
        {
            buttonList.Add(new Button(gd, texButton, value, destinationViereck, sourceViereckInaktiv, sourceViereckAktiv, sourceViereckPressed, color, origin, rotation, buttonindex++, fontAusgabe));
            // A button text wider than längsterText raises it without the 20 padding; Draw takes
            // the row width from längsterText.
            if ((int)(buttonList[buttonList.Count - 1].TextSize).Width > längsterText)
            {
                längsterText = (int)buttonList[buttonList.Count - 1].TextSize.Width;
            }
        }

        public void addButton(GraphicsDevice gd, Texture2D texButton, string value, Rectangle destinationViereck, Rectangle sourceViereckInaktiv, Rectangle sourceViereckAktiv, Rectangle sourceViereckPressed, Color color)
        {
            buttonList.Add(new Button(gd, texButton, value, destinationViereck, sourceViereckInaktiv, sourceViereckAktiv, sourceViereckPressed, color, buttonindex++, fontAusgabe));
            if ((int)(buttonList[buttonList.Count - 1].TextSize).Width > längsterText)
            {
                längsterText = (int)buttonList[buttonList.Count - 1].TextSize.Width;
            }
        }

        public void addButton(GraphicsDevice gd, Texture2D texButton, string value, Rectangle destinationViereck, Color color)
        {
            buttonList.Add(new Button(gd, texButton, value, destinationViereck, color, buttonindex++, fontAusgabe));
            if ((int)(buttonList[buttonList.Count - 1].TextSize).Width > längsterText)
            {
                längsterText = (int)buttonList[buttonList.Count - 1].TextSize.Width;
            }
        }

        public void addButton(Button button)
        {
            // The button is taken as given: buttonindex and längsterText are left unchanged.
            buttonList.Add(button);
        }

        public Button getPressedButton(GameTime gameTime)
        {
            // Once the result is showing, button 0 is returned on each call without updating any
            // button; from then on only goAlong reads button 0.
            if (drawArrow)
            {
                return buttonList[0];
            }

            for (int i = 0; i < buttonList.Count; i++)
            {
                // Each button gets the focus index, -1 meaning none has focus; the first pressed
                // button in list order is returned.
                buttonList[i].Update(index);
                if (buttonList[i].isPressed())
                {
                    // In arrow mode a press only starts the result display; done comes later from
                    // goAlong.
                    if (withArrow)
                    {
                        drawArrow = true;
                    }
                    else
                    {
                        done = true;
                    }
                    return buttonList[i];
                }
            }

            // A double click on any row confirms like a button press and returns button 0, so at
            // least one button must exist; the pointer position is the one stored by the last
            // Update.
            if (doubleClick.isDoubleClick(gameTime))
            {
                for (int i = 0; i < rectList.Count; i++)
                {
                    if (mousePositon.Intersects(rectList[i]))
                    {
                        if (withArrow)
                        {
                            drawArrow = true;
                        }
                        else
                        {
                            done = true;
                        }
                        return buttonList[0];
                    }
                }
            }
            //Kein Button wurde gedrückt
            return null;
        }

        public void Update()
        {
            mouseState = Mouse.GetState();
            mousePositon = new Rectangle(mouseState.X, mouseState.Y, 1, 1);

            keyboardState = Keyboard.GetState();

            // Only the first matching branch runs; Left or Tab sets a pending focus step and
            // re-arms Enter.
            if (keyboardState.IsKeyDown(Keys.Left) || keyboardState.IsKeyDown(Keys.Tab))
            {
                boolLeft = true;
                boolRight = false;
                boolUp = false;
                boolDown = false;
                enterpressed = false;
            }
            else if (keyboardState.IsKeyDown(Keys.Right) || keyboardState.IsKeyDown(Keys.Tab))
            {
                boolLeft = false;
                boolRight = true;
                boolUp = false;
                boolDown = false;
            }
            else if (keyboardState.IsKeyDown(Keys.Up) && index == -1)
            {
                // Up and Down are taken only while the rows have focus (index -1).
                boolLeft = false;
                boolRight = false;
                boolUp = true;
                boolDown = false;
            }
            else if (keyboardState.IsKeyDown(Keys.Down) && index == -1)
            {
                boolLeft = false;
                boolRight = false;
                boolUp = false;
                boolDown = true;
            }
            else if (keyboardState.IsKeyDown(Keys.Enter) && !enterpressed)
            {
                // Enter counts once until enterpressed is cleared again; when applied, it moves
                // focus to button 0.
                boolLeft = false;
                boolRight = false;
                boolUp = false;
                boolDown = false;
                boolEnter = true;
                enterpressed = true;
            }
            else if (keyboardState.IsKeyUp(letzterkey) && !released)
            {
                // Re-arms the letter search once the last matched key is let go; nothing else
                // happens in this frame.
                released = true;
            }
            else
            {

                // Jumps to a row whose first letter matches a pressed key, as judged by
                // cf.CheckButtonText. Rows Apfel, Birne, Ananas: pressing A selects row 0 and sets
                // start to 1; after release, A searches from 1, skips Birne and selects row 2, and
                // start becomes 3, which wraps to 0; a third press selects row 0.
                foreach (Keys key in keyboardState.GetPressedKeys())
                {
                    gedrueckteTaste = key.ToString().ToLower();
                    for (int i = start; i < values.Count; i++)
                    {
                        // Compares the first letter of each row with the key; a row of spaces alone
                        // has none.
                        if (values[i].Trim() != "" && cf.CheckButtonText(values[i].Trim().Substring(0, 1).ToLower(), key))
                        {
                            // letzterkey is the key watched for release before the next jump.
                            letzterkey = key;

                            if (values.Count > 2)
                            {
                                // The next search starts after the row that gets the highlight,
                                // so pressing the same letter again moves on through all rows
                                // that share that initial.
                                start = (released ? i : radioIndex) + 1;
                            }
                            else
                            {
                                // With two rows or fewer, the next search starts at the row that
                                // was selected before this match.
                                start = radioIndex;
                            }

                            // Wraps the search start back to row 0 once it passes the last row.
                            if (start > values.Count - 1)
                            {
                                start = 0;
                            }
                            // While the key is still held, the search runs but leaves the
                            // selection alone.
                            if (!released)
                            {
                                break;
                            }
                            radioIndex = i;
                            released = false;
                            break;
                        }
                        else
                        {
                            // A non-matching row resets start for the next search only; this loop
                            // still goes on from i.
                            start = 0;
                        }
                    }
                }

                if (boolLeft)
                {
                    boolLeft = false;
                    // Left walks the focus ring forwards and Right backwards: with two buttons,
                    // Left goes -1, 0, 1, -1.
                    if (index != buttonList.Count - 1)
                    {
                        index++;
                    }
                    else
                    {
                        index = -1;
                    }
                }
                else if (boolRight)
                {
                    boolRight = false;
                    if (index != -1)
                    {
                        index--;
                    }
                    else
                    {
                        index = buttonList.Count - 1;
                    }
                }
                else if (boolDown)
                {
                    boolDown = false;
                    // Down and Up wrap around: Down on the last row goes to row 0, and Up on row 0
                    // goes to the last row.
                    if (radioIndex != rectList.Count - 1)
                    {
                        radioIndex++;
                    }
                    else
                    {
                        radioIndex = 0;
                    }
                }
                else if (boolUp)
                {
                    boolUp = false;
                    if (radioIndex != 0)
                    {
                        radioIndex--;
                    }
                    else
                    {
                        radioIndex = rectList.Count - 1;
                    }
                }
                else if (boolEnter)
                {
                    // Enter focuses button 0.
                    index = 0;
                    boolEnter = false;
                }
            }

            

            //TOUCHSCREEN LÖSUNG
            if (isTouch)
            {
                // On a touch screen, any contact with a row selects it at once; the pointer is
                // then moved to (0,0), so the next frame reads that corner instead of the old
                // touch point.
                for (int i = 0; i < rectList.Count; i++)
                {
                    if (mousePositon.Intersects(rectList[i]))
                    {
                        radioIndex = i;
                        Mouse.SetPosition(0,0);
                    }
                }
            }
            //TOUCHSCREEN LÖSUNG ENDE
            else
            {
                //Bedingung zur Radiobutton Auswahl
                //Kontroliert ob die linke Maustaste gedrückt wird (noch nicht losgelassen),
                //dann geht er in die for-Schleife
                //diese geht alle Rect in der List durch und ist die Mausposition in einem der Rect, 
                //wird die globale Variable "boolMouse" true, solange der Linke Maustaste gedrückt bleibt

                if (mouseState.LeftButton == ButtonState.Pressed && !isTouch)
                {
                    boolMouse = false;

                    for (int i = 0; i < rectList.Count; i++)
                    {
                        if (mousePositon.Intersects(rectList[i]))
                        {
                            boolMouse = true;
                        }
                    }
                }
                //Wenn der Linke Maustaste losgelassen wurde, geht er in die if-Schleife
                //So kann man in die if-Schleife nur gehen, wenn man im RadioButton Rect stehenbleibt,
                //und werden dann alle Funktionen im if-Schleife abgearbeitet 
                else if (boolMouse && !isTouch)
                {
                    boolMouse = false;

                    for (int i = 0; i < rectList.Count; i++)
                    {
                        if (mousePositon.Intersects(rectList[i]))
                        {
                            radioIndex = i;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called by Draw each frame while the result shows: button 0 is relabelled with WeiterText
        /// and given focus, and when it is pressed it gets OKText, Enter is re-armed, and true
        /// tells Draw to set done.
        /// </summary>
        private bool goAlong()
        {
            buttonList[0].Wert = WeiterText;
            buttonList[0].Eingabe = Keys.Enter;

            buttonList[0].Update(0);

            // Keeps the keyboard focus on button 0 while the result is shown.
            index = 0;

            if (buttonList[0].isPressed())
            {
                buttonList[0].Eingabe = Keys.Enter;
                buttonList[0].Wert = OKText;

                enterpressed = false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Needs at least one row, since the background starts at rectList[0].Y and is LineSpacing
        /// × row count × yScale high.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            // The same x and width as the stored rows, so the drawn rows are the ones clicked.
            int x = (int)(Daten.Auflösung.X - längsterText * yScale) / 2;

            //Draw des Hauptrects
            spriteBatch.Draw(texFeld, new Rectangle(x, rectList[0].Y, (int)(längsterText * yScale), (int)(fontAusgabe.LineSpacing * rectList.Count * yScale)), Color.White);

            //Draw der einzelnen RadioButtonRects 
            for (int i = 0; i < rectList.Count; i++)
            {
                // Only the selected row gets the highlight texture, drawn before its text.
                if (i == radioIndex)
                {
                    spriteBatch.Draw(texAusgewaehltesFeld, new Rectangle(x, rectList[i].Y, (int)(längsterText * yScale), (int)(fontAusgabe.LineSpacing * yScale)), Color.White);
                }

                //DrawString über den einzelnen RadioButtonRects 
                if (isAsian)
                {
                    // Centres the texture in the row: a row 240 wide and a texture 80 wide at
                    // yScale 2 give addx = (240 - 160) / 2 = 40.
                    int addx = ((int)(längsterText * yScale) - (int)(valuesTexSize[i].Width * yScale)) / 2;
                    spriteBatch.Draw(valuesTex[i], new Vector2(x + addx, rectList[i].Y), new Rectangle(0, 0, (int)valuesTexSize[i].Width, (int)valuesTexSize[i].Height), Color.Black, 0f, Vector2.Zero, yScale, SpriteEffects.None, 0f);

                }
                else
                {
                    // Same centring, using the measured string width.
                    int addx = ((int)(längsterText * yScale) - (int)(fontAusgabe.MeasureString(values[i]).X * yScale)) / 2;
                    spriteBatch.DrawString(fontAusgabe, values[i], new Vector2(x + addx, rectList[i].Y), Color.Black, 0f, Vector2.Zero, yScale, SpriteEffects.None, 1f);
                }
            }
            //Draw der RadioButton Buttons zu Schluss
            for (int i = 0; i < buttonList.Count; i++)
            {
                buttonList[i].Draw(spriteBatch);
            }

            //Zum Schluss das Arrow malen, wenn gedrückt
            if (withArrow && drawArrow)
            {
                // The message depends on whether the selected row is the one set by setRichtig; it
                // is centred horizontally and sits 1.5 scaled line heights above the bottom edge.
                if (radioIndex == indexRichtig)
                {
                    if (isAsian)
                    {
                        spriteBatch.Draw(texRichtig, new Vector2((Daten.Auflösung.X - SizeRichtig.Width * yScale) / 2, Daten.Auflösung.Y - SizeRichtig.Height * 1.5f * yScale), new Rectangle(0, 0, (int)SizeRichtig.Width, (int)SizeRichtig.Height), Color.LightGreen, 0f, Vector2.Zero, yScale, SpriteEffects.None, 0f);
                    }
                    else
                    {
                        spriteBatch.DrawString(fontAusgabe, richtig, new Vector2((Daten.Auflösung.X - fontAusgabe.MeasureString(richtig).X * yScale) / 2, Daten.Auflösung.Y - (fontAusgabe.LineSpacing * 1.5f * yScale)), Color.LightGreen, 0f, Vector2.Zero, yScale, SpriteEffects.None, 0f);
                    }

                }
                else
                {
                    if (isAsian)
                    {
                        spriteBatch.Draw(texFalsch, new Vector2((Daten.Auflösung.X - SizeFalsch.Width * yScale) / 2, Daten.Auflösung.Y - SizeFalsch.Height * 1.5f * yScale), new Rectangle(0, 0, (int)SizeFalsch.Width, (int)SizeFalsch.Height), Color.DarkRed, 0f, Vector2.Zero, yScale, SpriteEffects.None, 0f);
                    }
                    else
                    {
                        spriteBatch.DrawString(fontAusgabe, falsch, new Vector2((Daten.Auflösung.X - fontAusgabe.MeasureString(falsch).X * yScale) / 2, Daten.Auflösung.Y - (fontAusgabe.LineSpacing * 1.5f * yScale)), Color.DarkRed, 0f, Vector2.Zero, yScale, SpriteEffects.None, 0f);
                    }
                }

                // The arrow marks the row set by setRichtig, not the selected one; it is placed 10
                // unscaled units right of the rows and shifted down by arrowPos.
                spriteBatch.Draw(texArrow, new Vector2(x + (int)((längsterText + 10) * yScale), rectList[indexRichtig].Y + arrowPos), new Rectangle(0, 0, texArrow.Width, texArrow.Height), Color.White, 0f, Vector2.Zero, yScale, SpriteEffects.None, 0f);


                // In arrow mode, done is set here once button 0 is pressed while the result is
                // visible.
                if (goAlong())
                {
                    done = true;
                }
            }
        }
    }
}
