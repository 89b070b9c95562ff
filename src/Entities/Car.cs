/*
 * A car entity waits out its activation delay, then drives down the screen along the road angle,
 * drawn beside the median strip. It uses the textures and speed that Entity.setzeTexturenUndDaten
 * stores, so that must be called first. Update moves the car and switches it off once it is well
 * past the bottom edge; Draw paints it only while it is active.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Schilderwald.Entities
{
    class Car : Entity
    {
        #region Konstanten
        /// <summary>
        /// Each car type is one 205×205 column in the car texture.
        /// </summary>
        private const int TEXTURBREITE = 205;
        private const int TEXTURHOEHE = 205;
        private const int AUTO_GESCHWINDIGKEIT = 5;
        private const float AUTO_SKAL = 0.42f;
        #endregion

        #region Felder

        //Einige Autoeigenschaften
        private Vector2 position;
        private int startPositionX, xAbstand, vehiclespeed;

        //Quellrechteck des Autos
        private Rectangle quellRect = new Rectangle(0, 0, TEXTURBREITE, TEXTURHOEHE);
        private float faktor;
        private bool skalauto = true;
        cogpack.CommonFunctions cf = new cogpack.CommonFunctions();
        #endregion
        #region Konstruktor

        public Car(CarType type, int aktivierungsZeit)
            : base(aktivierungsZeit)
        {
            // The car's own speed, added to the shared speed, is scaled by cf.yScal to the road
            // height.
            vehiclespeed = cf.yScal(AUTO_GESCHWINDIGKEIT,(int)Daten.AuflösungStrasse.Y, Daten.RefRes);
            quellRect.Y = 0;
            // Picks the column by the CarType value, e.g. type 2 starts at X 410.
            quellRect.X = TEXTURBREITE * (int)type;

            position.X = (int)(Daten.AuflösungStrasse.X * Daten.ProzentStartPos.X);
            // Starts one texture height above the percentage start point.
            position.Y = (int)(Daten.AuflösungStrasse.Y * Daten.ProzentStartPos.Y) - TEXTURHOEHE;
            startPositionX = (int)position.X;

            xAbstand = cf.xScal(20, (int)Daten.Auflösung.X, Daten.RefRes);
            // Growth with Y is on when cf.fntonum of Daten.strKart and of "b010" share a set bit.
            skalauto = Convert.ToBoolean(cf.fntonum(Daten.strKart) & cf.fntonum("b010"));
        }

        #endregion

        #region Methoden
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (active)
            {
                // Before cf.xScaleFloat: Y 0 gives 0.42, and Y at the screen height gives 0.84.
                if(skalauto)
                    faktor = cf.xScaleFloat(AUTO_SKAL + position.Y / Daten.Auflösung.Y * AUTO_SKAL, (int)Daten.Auflösung.X, Daten.RefRes);
                else
                    faktor = cf.xScaleFloat(AUTO_SKAL, (int)Daten.Auflösung.X, Daten.RefRes);

                //Position anhand Mittelstreifen
                //,Konstante Vergrößerung 
                //- abstand zum Mittelsreifen beim Zeichnen durch koordinatenverzerrung bneötigt, aufgrudnn der Vergrößerung des Fahrzeugen zur Bildschirmmitte
                if (Daten.RoadCentre < Daten.AuflösungStrasse.X / 2f)
                    spriteBatch.Draw(texAutos, new Vector2(Daten.Mittelstreifenposx - quellRect.Width * faktor - xAbstand * (1 + position.Y / Daten.Auflösung.Y * 0.75f), position.Y), quellRect, Color.White, 0f, Vector2.Zero, faktor, SpriteEffects.None, 0);
                else
                    //---, -Abstand entfällt 
                    spriteBatch.Draw(texAutos, new Vector2(Daten.Mittelstreifenposx + xAbstand* (1 + position.Y / Daten.Auflösung.Y * 0.75f), position.Y), quellRect, Color.White, 0f, Vector2.Zero, faktor, SpriteEffects.None, 0);


            }
        }

        public override void Update(GameTime gameTime)
        {
            if (timeToActivate >= 0)
            {
                passedTime += (int)gameTime.ElapsedGameTime.TotalMilliseconds; 
                if (passedTime >= timeToActivate)
                {
                    active = true;
                    // The factor 1 + 0.75·Y/height makes the car move faster lower down: at mid
                    // screen it is 1.375. X shrinks with the sine of the road angle and Y grows
                    // with its cosine.
                    position.X -= (float)(Math.Sin(Daten.StrasenWinkel) * (geschwindigkleit + vehiclespeed) * (1f + position.Y / Daten.Auflösung.Y * 0.75f));
                    position.Y += (float)(Math.Cos(Daten.StrasenWinkel) * (geschwindigkleit + vehiclespeed) * (1f + position.Y / Daten.Auflösung.Y * 0.75f));
                }
            }

            // Switches off once Y is more than one texture height past the bottom; timeToActivate
            // −1 stops further movement.
            if ((position.Y - TEXTURHOEHE) > Daten.Auflösung.Y)
            {
                active = false;
                timeToActivate = -1;
            }
        }
        #endregion
    }
}
