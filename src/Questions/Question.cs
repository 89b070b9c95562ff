/*
 * Holds one quiz question, with its text, type, answer texts and the index of the correct answer,
 * plus scoring that all questions share through static fields. setPoints adds a score to both the
 * current round and the running total and counts one more possible point in each. Result and
 * Gesamt turn these counts into ratios. Every constructor call clears the round counters, so a
 * round's questions must be built before it is scored.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace Schilderwald.Questions
{
    class Question
    {
        /// <summary>
        /// Round score and possible points, shared by every question and set to 0 by each
        /// constructor call.
        /// </summary>
        protected static int auswertung = 0;
        protected static int anzahlMöglicherPunkte = 0;
        /// <summary>
        /// Running totals; no member of this class resets them.
        /// </summary>
        protected static int Gesamtauswertung = 0;
        protected static int GesamtanzahlMöglicherPunkte = 0;
        protected static List<string> kontrolle = new List<string>();

        protected string text;                  //richtigzustellender Text
        protected QuestionType type;            //welches Richtigstellungsschild muss gesetzt werden
        protected List<string> answers = new List<string>();
        protected int correct = -1;

        public Question(QuestionType type, string frage)
        {
            this.type = type;
            text = frage;

            auswertung = 0;
            anzahlMöglicherPunkte = 0;
        }

        public static int Points { get { return auswertung; } }

        public static float Result
        {
            get
            {
                // Ratio of earned to possible points, e.g. 3 points over 4 calls gives 0.75;
                // before any call it reports 1.
                if (anzahlMöglicherPunkte != 0) return 1f / anzahlMöglicherPunkte * auswertung;
                return 1;
            }
        }

        public static float Gesamt
        {
            get
            {
                if (GesamtanzahlMöglicherPunkte != 0) return 1f / GesamtanzahlMöglicherPunkte * Gesamtauswertung;
                return 1;
            }
        }

        public static void setPoints(int x)
        {
            auswertung += x;
            Gesamtauswertung += x;
            anzahlMöglicherPunkte++;
            GesamtanzahlMöglicherPunkte++;
        }

        public static string Gesamtergebnis
        { get; set; }

        public static List<string> getKontrolle
        {
            get { return kontrolle; }
        }

        public static string setKontrolle
        {   
            set { kontrolle.Add(value); }
        }

        public int Correct
        {
            get { return correct; }
            set { correct = value; }
        }

        public List<string> Answers {
            get { return answers; }
        }
        #region Gets/Sets

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Setter-only: each assignment appends one more answer text to Answers.
        /// </summary>
        public string setAntwort { set { answers.Add(value); } }
        #endregion
    }
}
