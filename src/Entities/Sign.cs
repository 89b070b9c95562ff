/*
 * A traffic sign on a pole appears after its activation delay, moves down along the road angle on
 * a side chosen by Daten.RoadCentre, and grows as it descends. Its type selects a cell in the sign
 * texture. On its first active Update it updates the static overtaking flags: vorNoOvertaking
 * keeps the earlier state and nachNoOvertaking takes the new one. Draw paints pole and sign and
 * writes the sign's Y into the shared YPosSign. Entity.setzeTexturenUndDaten must be called before
 * construction, since the constructor reads texStange.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Runtime.InteropServices;

namespace Schilderwald.Entities
{
    class Sign : Entity
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern uint MessageBox(System.IntPtr hWnd, string text, string caption, uint type);
        #region Konstanten

        private const int spacer = 0;
        /// <summary>
        /// Sign texture cells are 240×240, four per row.
        /// </summary>
        private const int TEXTURBREITE = 240;
        private const int TEXTURHOEHE = 240;

        #endregion

        #region Felder

        //Statische Felder für die Y-Position des nächsten Verkehrsschildes
        private static int yPosSign;
        /// <summary>
        /// Static, so all signs share the overtaking state.
        /// </summary>
        private static bool bvorNoOvertaking;
        public static bool bnachNoOvertaking;

        //Position des Schildes
        private Vector2 position;

        /// <summary>
        /// Ratio of screen height to reference height, used for the pole size and the start offset.
        /// </summary>
        private float yScale = Daten.Auflösung.Y / Daten.RefRes.Y;

        //Quellrechteck des Schildes
        private Rectangle quellRect = new Rectangle(0, 0, TEXTURBREITE, TEXTURHOEHE);

        //Letzter Verkehrszeichentyp
        private SignType lastSign = (SignType)(-1);

        //Wurde Verkehrszeichentyp geändert
        private bool geaendert;

        #endregion
        #region Konstruktor

        public Sign(SignType signType, int aktivierungsZeit)
            : base(aktivierungsZeit)
        {
            // lastSign starts as no sign type, so every sign sets geaendert and changes the
            // overtaking state when it appears.
            if (lastSign != signType)
            {
                lastSign = signType;
                // Copies the current state into vorNoOvertaking as soon as the sign is built,
                // before it appears.
                vorNoOvertaking = nachNoOvertaking;
                geaendert = true;
            }
            // Types 0–3 use row 0, types 4–7 row 1, and 8 and up row 2. Example: type 9 gives Y
            // 480 and X 240.
            if ((int)signType > 7)
            {
                quellRect.Y = 2 * TEXTURHOEHE;
                quellRect.X = TEXTURBREITE * ((int)signType - 8);
            }
            else if ((int)signType > 3)
            {
                quellRect.Y = TEXTURHOEHE;
                quellRect.X = TEXTURBREITE * ((int)signType - 4);
            }
            else
            {
                quellRect.Y = 0;
                quellRect.X = TEXTURBREITE * ((int)signType);
            }
            // With the road centre right of the middle, X starts at ProzentStartPos.X of the road
            // width, otherwise at the mirrored 1 − ProzentStartPos.X. Y is lifted by the pole
            // height plus half a sign, scaled by yScale.
            if (Daten.RoadCentre > Daten.AuflösungStrasse.X / 2)
            //Startposition am Rand.
            //Bildschirmbereich vom Y_rand der Straße beginnnend bis zum Bildschirmrand unten Y.
            //ProzentStartPos.Y * bildschirmbereich 
                position = new Vector2((int)(Daten.AuflösungStrasse.X * Daten.ProzentStartPos.X), (int)(Daten.AuflösungStrasse.Y * Daten.ProzentStartPos.Y) - (texStange.Height + TEXTURHOEHE / 2) * yScale);
            else 
                    position = new Vector2((int)(Daten.AuflösungStrasse.X * (1 - Daten.ProzentStartPos.X)), (int)(Daten.AuflösungStrasse.Y * Daten.ProzentStartPos.Y) - (texStange.Height + TEXTURHOEHE / 2) * yScale);
        }

        #endregion
        #region Eigenschaften

        public static int YPosSign
        {
            get { return yPosSign; }
            set { yPosSign = value; }
        }

        /// <summary>
        /// Overtaking state before the latest sign; nachNoOvertaking holds the state after it.
        /// </summary>
        public static bool vorNoOvertaking
        {
            get { return bvorNoOvertaking; }
            set { bvorNoOvertaking = value; }
        }

        public static bool nachNoOvertaking
        {
            get { return bnachNoOvertaking; }
            set { bnachNoOvertaking = value; }
        }

        #endregion

        #region Methoden


        #region Verkehrszeichen Aktualisierung
        //Aktualisierung der spezifischen Daten des Verkehrszeichen
        public override void Update(GameTime gameTime)
        {
            // The delay timer runs only while timeToActivate is non-negative; the −1 set on
            // leaving the screen stops it.
            if (timeToActivate >= 0)
            {
                passedTime += (int)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (passedTime >= timeToActivate)
                {
                    active = true;

                    // The horizontal drift has opposite signs for the two sides; the vertical step
                    // is shared.
                    if (Daten.RoadCentre > Daten.AuflösungStrasse.X / 2)
                        position.X -= (float)(Math.Sin(Daten.StrasenWinkel) * geschwindigkleit) * (1f + (position.Y + texStange.Width / 2) / Daten.Auflösung.Y * 0.75f);
                    else 
                        position.X += (float)(Math.Sin(Daten.StrasenWinkel) * geschwindigkleit) * (1f + (position.Y + texStange.Width / 2) / Daten.Auflösung.Y * 0.75f);
                    position.Y += (float)(Math.Cos(Daten.StrasenWinkel) * geschwindigkleit) * (1f + (position.Y + texStange.Width / 2) / Daten.Auflösung.Y * 0.75f);
                }
            }

            if (active)
            {
                // geaendert is true from construction, so this runs once, on the first active
                // Update.
                if (geaendert)
                {
                    geaendert = false;
                    vorNoOvertaking = nachNoOvertaking;
                    // With Daten.NurUeberholverbotende set, only noPassing and PassingPermitted
                    // change the flag; otherwise noLimit also clears it. Other sign types leave
                    // nachNoOvertaking unchanged.
                    if (Daten.NurUeberholverbotende)
                    {
                        if (lastSign == SignType.noPassing)
                        {
                                nachNoOvertaking = true;
                        }
                     
                        else if (lastSign == SignType.PassingPermitted)
                        {
                            nachNoOvertaking = false;
                        }
                    }
                    else
                    {

                        if (lastSign == SignType.noLimit)
                        {
                            nachNoOvertaking = false;
                        }

                        else if (lastSign == SignType.PassingPermitted)
                        {
                            nachNoOvertaking = false;
                        }

                        else if (lastSign == SignType.noPassing)
                        {
                            nachNoOvertaking = true;
                        }                        
                    }
                }

                // Switches off at the bottom edge and stops the timer.
                if (position.Y >= Daten.Auflösung.Y)
                {
                    active = false;
                    timeToActivate = -1;
                }
            }
        }

        //Zeichnung des Verkehrszeichen (Stange + Schild)
        public override void Draw(SpriteBatch spriteBatch)
        {
            int versatz;
            float skalFktr = 1;
            if (active)
            {
                Rectangle destinationRect;
                //Verhältnis des Schildes zur Stange
                float sign_anteil = 0.5f;
                //Maximale Skalierung eines Schildes 
                int skalaMax = (int)System.Math.Round(Daten.AuflösungStrasse.Y * 0.18f);

                // Example with road height 1080: skalaMax is round(194.4) = 194, and at Y 0 the
                // sign is 97 pixels square. The second size term adds to that as Y and skalFktr
                // rise.
                if (Daten.RoadCentre > Daten.AuflösungStrasse.X / 2)
                {
                    // Right side at Y 0 with skalaMax 194: 97·0.7 + 0.5·97 = 67.9 + 48.5, so
                    // versatz is 116. The left side omits the second term and gives 67.
                    versatz = (int)((skalaMax / 2) * 0.7f * (1f + position.Y / Daten.Auflösung.Y * 0.75f)
                        + ((1 - sign_anteil) * skalaMax / 2));    //wird kleiner Richtung Horizont

                    // Adds the sign height and scaled pole height to Y, so the factor exceeds 1
                    // and rises further down the screen.
                    skalFktr = 1 + (position.Y + (int)(sign_anteil * skalaMax + texStange.Height * yScale) * skalFktr) / Daten.Auflösung.Y * 0.75f; //wird größer Richtung Horizont

                    destinationRect = new Rectangle((int)(position.X - (int)(sign_anteil * skalaMax / 2 + (1 - sign_anteil) * ((position.Y / Daten.Auflösung.Y) * skalaMax)) * skalFktr + (Daten.RoadCentre - versatz)), (int)position.Y, (int)(sign_anteil * skalaMax + (1 - sign_anteil) * skalaMax * skalFktr * position.Y / Daten.Auflösung.Y), (int)(sign_anteil * skalaMax + (1 - sign_anteil) * skalaMax * skalFktr * position.Y / Daten.Auflösung.Y));

                    // The pole hangs from the sign's bottom edge, centred under it, scaled by
                    // yScale·skalFktr and tinted silver.
                    spriteBatch.Draw(texStange, new Vector2(destinationRect.X + destinationRect.Width / 2 - (int)(texStange.Width / 2 * yScale) * skalFktr, destinationRect.Y + destinationRect.Height), new Rectangle(0, 0, texStange.Width, texStange.Height), Color.Silver, 0, Vector2.Zero, yScale * skalFktr, SpriteEffects.None, 0);
                    spriteBatch.Draw(texSchilder, destinationRect, quellRect, Color.White);
                }
                else
                {
                    versatz = (int)((skalaMax / 2) * 0.7f * (1f + position.Y / Daten.Auflösung.Y * 0.75f) );    //wird kleiner Richtung Horizont

                    skalFktr = 1 + (position.Y + (int)(sign_anteil * skalaMax + texStange.Height * yScale) * skalFktr) / Daten.Auflösung.Y * 0.75f; //wird größer Richtung Horizont

                    // The left side adds versatz to move the sign past the road centre.
                    destinationRect = new Rectangle((int)(position.X) + Daten.RoadCentre + versatz, (int)position.Y, (int)(sign_anteil * skalaMax + (1 - sign_anteil) * skalaMax * skalFktr * position.Y / Daten.Auflösung.Y), (int)(sign_anteil * skalaMax + (1 - sign_anteil) * skalaMax * skalFktr * position.Y / Daten.Auflösung.Y));

                    spriteBatch.Draw(texStange, new Vector2(destinationRect.X + destinationRect.Width / 2 - (int)(texStange.Width / 2 * yScale) * skalFktr, destinationRect.Y + destinationRect.Height), new Rectangle(0, 0, texStange.Width, texStange.Height), Color.Silver, 0, Vector2.Zero, yScale * skalFktr, SpriteEffects.None, 0);
                    spriteBatch.Draw(texSchilder, destinationRect, quellRect, Color.White);
                }

                // Each drawn sign overwrites this shared value, capped at the screen height.
                YPosSign = (int)System.Math.Min(position.Y, Daten.Auflösung.Y);
            }
        }

        #endregion
        #endregion
    }
}
