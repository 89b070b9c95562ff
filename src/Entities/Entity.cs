using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Schilderwald.Entities
{
    /// <summary>
    /// Base of moving road objects; textures, country and speed are static and shared, so
    /// setzeTexturenUndDaten must run before any entity is built or drawn.
    /// </summary>
    abstract class Entity
    {
        #region Felder

        //Statische Texturen
        protected static Texture2D texStange;
        protected static Texture2D texAutos;
        protected static Texture2D texSchilder;
        protected static string country;

        //Geschwindigkeit der Entities
        protected static int geschwindigkleit;

        //Gibt Zeit in Milisekunden an die vergangen ist seid die Entität existiert
        protected int passedTime;

        //Gibt Auskunft ob die Entität aktiv ist, also im Bild zu sehen ist
        protected bool active;

        //Zeit in Milisekunden die vergangen sein muss seitdem die Entität exisitert, bis sie das erste Mal zu sehen ist
        protected int timeToActivate = -1;

        cogpack.CommonFunctions cf = new cogpack.CommonFunctions();
        #endregion
        #region Konstruktor

        public Entity(int timeToActivate)
        {
            this.timeToActivate = timeToActivate;
        }

        #endregion
        #region Eigenschaften

        public int TimeToActivate
        {
            get { return timeToActivate; }
            set { timeToActivate = value; }
        }

        #endregion
        #region Methoden

        //Setzt die gemeinsamen Texturen und Daten aller Entitäten
        public static void setzeTexturenUndDaten(Texture2D  texStangeSrc, Texture2D  texAutosSrc, Texture2D  texSchilderSrc, string country, int speed)
        {
           texStange = texStangeSrc;
           texAutos = texAutosSrc;
           texSchilder = texSchilderSrc;
           Entity.country = country;
           geschwindigkleit = speed;
        }
        //Update einer Entität
        public abstract void Update(GameTime gameTime);
        //Zeichnung der Entität
        public abstract void Draw(SpriteBatch spriteBatch);

        #endregion
    }
}
