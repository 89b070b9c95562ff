/*
 * Runs a traffic-sign test as an XNA game. A road with a scrolling centre line is drawn while
 * signs and cars pass. Multiple-choice questions about the scene are then answered with radio
 * buttons, and the scores are written to a results file. Update drives a state machine over
 * gameState: StartLoad builds the menus, Start shows the instructions and an optional practice
 * run, and Load, GameLoadScene, then Countdown or WaitForUserInput lead to GameLoad and Game.
 * EvaluateQuestionsLoad and EvaluateQuestions alternate until a round's questions run out, and
 * Calculate averages the rounds, writes R.Dat and passes to End. Draw switches on the same state,
 * and for Asian languages it draws text that System.Drawing pre-renders into PNG textures instead
 * of SpriteFont strings.
 */
#region Using Statements
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Schilderwald.Entities;
using Schilderwald.Standard;
using Schilderwald.Questions;
using Schilderwald.Buttons;
using Schilderwald.Buttons.ButtonPrivat;

using Color = Microsoft.Xna.Framework.Color;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using Button = Schilderwald.Buttons.ButtonPrivat.Button;
using RadioButton = Schilderwald.Buttons.RadioButton;
#endregion

namespace Schilderwald
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Platform-invoke declaration of the Win32 MessageBox function in user32.dll; the
        /// arguments go straight to that API and the return value is the code of the button the
        /// user closed the box with.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public extern static uint MessageBox(IntPtr hWnd, String text, String caption, uint type);
        /// <summary>
        /// Created in the constructor; Initialize uses it to set the back buffer size and switch to
        /// full screen, and its device is what g refers to.
        /// </summary>
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Shorthand for graphics.GraphicsDevice, set first thing in Initialize; nearly every
        /// layout rectangle in this class is computed from its Viewport.
        /// </summary>
        GraphicsDevice g;

        /// <summary>
        /// Display aspect ratio, read from the display mode in Initialize.
        /// </summary>
        float aufloesungsverhaeltnis;
        /// <summary>
        /// Viewport height divided by Daten.RefRes.Y, set in LoadContent; sizes laid out for the
        /// reference height are multiplied by it, so with a reference height of 720 on a 1080-pixel
        /// screen everything is drawn 1.5 times as large.
        /// </summary>
        float yScale;
        /// <summary>
        /// True only after the user accepts the practice run; while it is set, answers are not
        /// scored and auswertungKontrolleUpdate counts rounds against anzahlProbe instead of
        /// anzahlRunden.
        /// </summary>
        bool isTrialRun;
        /// <summary>
        /// Set by the two-key cancel chord or by any X button; Update then stops audio every frame,
        /// and WriteRDat writes the "c" record instead of the "g" record.
        /// </summary>
        bool canceled = false;
        /// <summary>
        /// Set when the post-practice menu is reached; from then on the Start screen offers only
        /// the Weiter list instead of the yes/no question, so practice cannot be started twice.
        /// </summary>
        bool loadagain;

        /// <summary>
        /// Defaults to right-hand traffic and is replaced by daten.TrafficRight after
        /// base.Initialize; it only decides where the road lies horizontally.
        /// </summary>
        bool trafficRight = true;

        cogpack.CommonFunctions cf = new cogpack.CommonFunctions();

        /// <summary>
        /// Vertical scroll offset of the centre-line dashes in pixels, advanced on every Update by
        /// setMittelstreifenPos and kept below one scaled dash height.
        /// </summary>
        int mittelstreifenPos = 0;
        /// <summary>
        /// X of the road centre line: roadPosX plus a quarter of the viewport width, since the road
        /// is half the width.
        /// </summary>
        int mittelstreifenPosX;
        /// <summary>
        /// Left edge of the road in pixels, chosen in Initialize from the traffic side.
        /// </summary>
        int roadPosX;
        /// <summary>
        /// Shared counter with two uses: seconds left in the Countdown state (counting down to -1)
        /// and the number of practice-text rows drawn in the TrialRun state (counting up from 0).
        /// </summary>
        int countdown = 3;
        /// <summary>
        /// Length of a scene in milliseconds, set by updateGameLoad as durationPerEntity times
        /// (signs + cars + 1).
        /// </summary>
        int duration;
        /// <summary>
        /// Back buffer height, taken from daten.YRes or, when that is -1, from the display mode.
        /// </summary>
        int height;
        /// <summary>
        /// Back buffer width, chosen like height; it is also the limit used when wrapping or
        /// shrinking question text.
        /// </summary>
        int width;
        /// <summary>
        /// Road width as a fraction of the viewport width; at 0.5 a 1920-pixel screen gets a
        /// 960-pixel road whose centre line sits 480 pixels right of roadPosX.
        /// </summary>
        const float STRASSE_ZU_AUFLÖSUNG = 0.5f;

        /// <summary>
        /// Milliseconds each sign or car gets; with 3 signs and 4 cars a scene lasts 7000 × 8 =
        /// 56000 ms.
        /// </summary>
        int durationPerEntity = 7000;

        /// <summary>
        /// Number of scored rounds, replaced by daten.AnzahlGame in Initialize; the last round
        /// sends the state to Calculate.
        /// </summary>
        int anzahlRunden = 2;
        /// <summary>
        /// Number of practice rounds, replaced by daten.AnzahlProbe; zero stops the practice run
        /// from being offered.
        /// </summary>
        int anzahlProbe = 2;
        /// <summary>
        /// 1-based number of the round in progress; it is reset to 1 when practice ends, and round
        /// r's results are stored at index r - 1.
        /// </summary>
        int aktiveRunde = 1;

        /// <summary>
        /// Rebuilt on every GameLoad from daten.RoadLst; it holds the moving signs and cars and the
        /// Questions asked after that scene.
        /// </summary>
        EntityList entities;
        /// <summary>
        /// Configuration object built from the command line string; the rounds, keys, flags, texts
        /// and paths used here all come from it.
        /// </summary>
        Daten daten;
        
        /// <summary>
        /// Current state; Update and Draw both switch on it, and only the Update-side methods
        /// change it.
        /// </summary>
        GameState gameState;
        
        /// <summary>
        /// Question being shown, set by updateEvaluateQuestionsLoad and read by drawFragen and by
        /// the scoring in updateEvaluateQuestions.
        /// </summary>
        Question currentQuestion;
        
        Texture2D[] texQuestion = new Texture2D[3];
        
        /// <summary>
        /// Button lists: wantTrialRunYesNo for the first Start screen, AfterTrial for the
        /// post-practice choice, Weiter for a lone continue, Abbruch for the X on question screens
        /// and SzeneWeiter between scenes when Bitcode is set.
        /// </summary>
        MenuButtonList wantTrialRunYesNo;
        MenuButtonList AfterTrial;
        MenuButtonList Weiter;
        MenuButtonList Abbruch;
        MenuButtonList Speaker;
        MenuButtonList SzeneWeiter;

        Button trialRunYes;
        Button trialRunNo;
        Button trialRunInstru;
        Button trialRunUebstart;
        Button trialRunWeiter;
        
        /// <summary>
        /// Radio group for the answers of the current question; fragenWeiterButton is added to it,
        /// so pressing that button is reported through fragenButton.getPressedButton.
        /// </summary>
        RadioButton fragenButton;
        Button fragenWeiterButton;
        Button fragenabbruchButton;
        Button abbruchButton;
        Button speakerButton;
        Button trialabbruchButton;
        
        Button SzeneRunWeiter;
        Button SzeneabbruchButton;
        
        Texture2D texEinfachMittelstreifen;
        Texture2D texDoppelMittelstreifen;
        Texture2D texStrasse;
        Texture2D texJa;
        Texture2D texNein;
        Texture2D texWeiter;
        Texture2D texInstru;
        Texture2D texAbbruch;
        Texture2D texSpeaker;
        Texture2D texStrich;
       
        /// <summary>
        /// Textures holding Asian-language text drawn by RenderAsianText; each has a matching SizeF
        /// field giving the measured area to copy out of the fixed-size bitmap.
        /// </summary>
        private Texture2D Ueberschrifttexture;
        private Texture2D Instrutexture;
        private Texture2D Trialtexture;
        private Texture2D TrialTexttexture;
        private Texture2D TrialContinueText;
        private Texture2D SceneTexttexture;
        private Texture2D Trialsmalltexture;
        private Texture2D Scenesmalltexture;
        private Texture2D Questionsmalltexture;
        private Texture2D Questiontexture;
                
        SpriteFont fontAus;
        SpriteFont menuFont;

        /// <summary>
        /// Scratch output of RenderAsianText, overwritten on each call; callers copy it into their
        /// own size field straight after the call that produced it.
        /// </summary>
        SizeF TextSize;
        SizeF UeberschriftTextSize;
        SizeF TrialTextSize;
        SizeF InstruTextSize;
        SizeF TrialTextTextSize;
        SizeF TrialContinueTextSize;
        SizeF SceneTextTextSize;
        SizeF SmallTrialTextSize;
        SizeF SmallSceneTextSize;
        SizeF SmallQuestionTextSize;
        SizeF QuestionTextSize;

        /// <summary>
        /// True only when the spoken-instruction .wma exists; it gates MediaPlayer.Play and decides
        /// whether the speaker button shows three distinct frames.
        /// </summary>
        bool bSpeakEnable = false;
        /// <summary>
        /// Set from daten.Tavs in Initialize; it decides whether the speaker button is added to the
        /// Start menus at all.
        /// </summary>
        bool bInstrusprechen = false;

        /// <summary>
        /// One-shot request set by a speaker-button press; the end of Update turns it into stop or
        /// play and clears it.
        /// </summary>
        bool speakit = false;

        /// <summary>
        /// Base name of the instruction audio, "schwld" plus the code built by ReadInstrWav, or a
        /// "DE" fallback when that file is missing.
        /// </summary>
        string pathtoinstruwav;       
        string strInstrWav;
        string Contentsubdir;

        /// <summary>
        /// Recomputed for each dash in drawStrasse to choose the double or single centre-line
        /// texture.
        /// </summary>
        private bool bdoppleterMittelstreifen = false;
               
        string commandline;
        /// <summary>
        /// Licence text pre-rendered once in Initialize and drawn only while F9 is held.
        /// </summary>
        Texture2D Lizenztexture;
        SizeF LizenzTextSize;

        /// <summary>
        /// Read from daten.Tavs in LoadContent and copied to every button's isTouch; when set,
        /// Initialize moves the mouse to the corner.
        /// </summary>
        protected bool touch;
        /// <summary>
        /// Reader used only by ReadInstrWav; keeping it as a field lets the catch block close it
        /// after a failed parse.
        /// </summary>
        StreamReader file;
        /// <summary>
        /// Instruction audio loaded in LoadContent from pathtoinstruwav and played or stopped
        /// through speakit.
        /// </summary>
        Song song;

        #region ErgebnisvariablenSchilderwalddat
        /// <summary>
        /// First character of the country variant as configured, taken before any fallback to "de",
        /// and written to R.Dat in quotes.
        /// </summary>
        string strKkv;
        /// <summary>
        /// Number of stored rounds averaged by berechnung overall and for the first and second
        /// half.
        /// </summary>
        int countaw = 0;
        int countawh1 = 0;
        int countawh2 = 0;
        int N = 0;
        int kfb;
        /// <summary>
        /// Flag words written to R.Dat; kabot starts from daten.Kabot and gets flags OR-ed in when
        /// practice is offered or the post-practice menu appears, and kused collects flags for
        /// options the user actually took.
        /// </summary>
        long kabot;
        long kused;
        long iss;

        /// <summary>
        /// Number of scored rounds finished, updated at the end of each scored round; a cancel
        /// during practice writes 0 instead.
        /// </summary>
        int Ncancel = 0;
        /// <summary>
        /// Count of questions shown and total answer options offered, including practice;
        /// berechnung turns them into z4.
        /// </summary>
        int NchoiceFragen = 0;
        int SumOfChoices = 0;

        /// <summary>
        /// Per-round score fraction and points, indexed by aktiveRunde - 1, so rounds 1 to 20 have
        /// slots; -999 marks a round that was never completed.
        /// </summary>
        float[] ew = new float[20];
        int[] points = new int[20];
        /// <summary>
        /// Correct and wrong answer counts over scored rounds; the h1 versions count only the first
        /// half of the rounds, and the -999 starting values are replaced with 0 in Initialize or on
        /// the first scored answer.
        /// </summary>
        int nr = -999;
        int nrh1 = -999;
        int fe = -999;
        int feh1 = -999;
        /// <summary>
        /// Result fields not computed in this class keep these marker values and are written to
        /// R.Dat as they are.
        /// </summary>
        int help = -999;
        int kadap = -999;
        int kgw = 5;
        int vty = 1;
        long v1 = -30000;
        long v2 = -30000;
        long v3 = -30000;
        long v4 = -30000;
        float aw = -999;
        float awh1 = -999;
        float awh2 = -999;
        float z1 = -99999f;
        float z2 = -99999f;
        float z3 = -99999f;
        float z4 = -99999f;
        double ts = -999;
        double tk = -999;
        #endregion

        /// <summary>
        /// Guards so the Calculate state computes the averages and writes R.Dat at most once.
        /// </summary>
        bool berechnet = false;
        bool geschrieben = false;

        /// <summary>
        /// True only during frames in which F9 is held down.
        /// </summary>
        bool showLicence = false;
        bool bvalidLicence = false;
              
        // Variablen für die Anleitung
        bool bOfferProbelauf;
        /// <summary>
        /// Set when the user accepts the practice run.
        /// </summary>
        bool bOfferUsed;
        /// <summary>
        /// Three Start-screen texts: heading, instruction body and the practice-run question;
        /// ladeDateien replaces these defaults with the configured texts.
        /// </summary>
        private string[] instruktionen = {"Instruktion zu Schilderwald:","","Wünschen Sie einen Probelauf:"};
        /// <summary>
        /// Unscaled pixel width of the instruction body; the body, heading, speaker and yes/no
        /// buttons are all placed from (viewport width − instrusize × yScale) / 2 so they share one
        /// left edge.
        /// </summary>
        private int instrusize;
        /// <summary>
        /// Unscaled width of the last instruction line; trialRunWeiter is placed so its right edge
        /// ends there.
        /// </summary>
        private int instruLetzteZeileSize;
        /// <summary>
        /// Unscaled height of the whole instruction body; the speaker button is placed just below
        /// it.
        /// </summary>
        private int instruLetzteZeileY;
        string strLicence;
        /// <summary>
        /// Chosen in LoadContent from daten.kart; it picks the newer or the older car texture
        /// sheet.
        /// </summary>
        bool bNeueAutos;

        /// <summary>
        /// Throws before any window exists when the default adapter lacks the Reach profile, so the
        /// program stops instead of failing later on device creation.
        /// </summary>
        public Game1(string commandline)
        {
            this.commandline = commandline;
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            if (!GraphicsAdapter.DefaultAdapter.IsProfileSupported(GraphicsProfile.Reach))
            {
                throw new Exception("no suitable graphics card found.");
            }
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        /// 
        protected override void Initialize()
        {
            // The graphics device already exists when Initialize runs, so g can be taken from
            // graphics here.
            g=graphics.GraphicsDevice;           	

            this.IsMouseVisible = true;
            // The first Update goes to StartLoad, which calls ladeDateien; that relies on the
            // textures and fonts loaded by LoadContent.
            gameState = GameState.StartLoad;

            // Must come first, since the audio name, resolution, rounds and keys below all read
            // from daten.
            daten = new Daten(commandline);

            strInstrWav = "Instrwav";
            Contentsubdir = "Schwld/";
            // ReadInstrWav supplies the language part of the name; for a first line "DEabcdCH.wav"
            // it returns "CHDE", giving "schwldCHDE".
            pathtoinstruwav = "schwld"+this.ReadInstrWav();

            // Only the presence of the .wma file is checked here; LoadContent loads the song
            // through the content pipeline under the same name.
            string datei = "Content/" + Contentsubdir + pathtoinstruwav + ".wma";

            if (!File.Exists(datei))
            {
                // Keeps "schwld" and the first two characters of the code and forces "DE", so
                // "schwldCHFR" becomes "schwldCHDE"; spoken instructions are switched off.
                pathtoinstruwav = pathtoinstruwav.Substring(0, 8) + "DE";
                this.bSpeakEnable = false;
            }
            else
            {
                this.bSpeakEnable = true;
            }

            // A configured resolution of -1 means "use the current display mode"; the chosen value
            // is written back into daten so later readers see real numbers.
            if (daten.YRes == -1)
            {
                height = g.DisplayMode.Height;
                daten.YRes = height;
            }
            else
                height = daten.YRes;

            if (daten.XRes == -1)
            {
                width = g.DisplayMode.Width;
                daten.XRes = width;
            }
            else
                width = daten.XRes;
                       
            this.countdown = daten.Countdown;
           

            aufloesungsverhaeltnis = this.graphics.GraphicsDevice.DisplayMode.AspectRatio;

            // The back buffer takes the chosen size before ToggleFullScreen, so full screen runs
            // at that resolution.
            graphics.PreferredBackBufferWidth = width;
            graphics.PreferredBackBufferHeight = height;
            graphics.ApplyChanges();
            graphics.ToggleFullScreen();

            // Am Anfang alle Arrays auf -999 (leer) setzen
            for(int i=0; i<ew.GetLength(0);i++)
            {
                ew.SetValue(-999,i);
                points.SetValue(-999,i);
            }
            // nr and fe start at 0 so R.Dat gets real counts even when no question is answered,
            // while nrh1 and feh1 stay -999 until the first scored answer.
            nr = 0;
            fe = 0;
            // ReadCustomer also sets bvalidLicence as a side effect.
            strLicence = this.ReadCustomer();
            
            // The licence text is drawn twice: first onto a throwaway 1280×50 bitmap only to
            // measure it, then onto a bitmap sized to the measurement plus one pixel.
            Font fontLicence = new Font("Arial Unicode MS", 22, FontStyle.Regular);            
            MemoryStream memStreamLicence = new MemoryStream(256);
            Bitmap tempBitmap = new Bitmap(1280, 50);
            System.Drawing.Graphics graphicsLicence = System.Drawing.Graphics.FromImage(tempBitmap);

            graphicsLicence.DrawString(strLicence, fontLicence, Brushes.DimGray, 0, 0, StringFormat.GenericTypographic);
            this.LizenzTextSize = graphicsLicence.MeasureString(this.strLicence, fontLicence);

            tempBitmap.Dispose();
            graphicsLicence.Dispose();                                                           
            
            Bitmap TextBitmap = new Bitmap((int)this.LizenzTextSize.Width + 1, (int)this.LizenzTextSize.Height + 1);
            System.Drawing.Graphics graphicsZahlLicence = System.Drawing.Graphics.FromImage(TextBitmap);
            graphicsZahlLicence.DrawString(strLicence, fontLicence, Brushes.DimGray, 0, 0, StringFormat.GenericTypographic);
            // The bitmap is encoded as PNG into memory so Texture2D.FromStream can build a GPU
            // texture from it without a file.
            TextBitmap.Save(memStreamLicence, ImageFormat.Png);
            TextBitmap.Dispose();
            graphicsZahlLicence.Dispose();
            this.Lizenztexture = Texture2D.FromStream(GraphicsDevice, memStreamLicence);

            // XNA's base.Initialize calls LoadContent, so the code below already has yScale, touch
            // and the loaded textures, while the code above cannot use them.
            base.Initialize();

            // Assigned only after LoadContent has run, which is why LoadContent reads
            // daten.TrafficRight directly.
            this.trafficRight = daten.TrafficRight;

            if (this.trafficRight)
            // Rechtsverkehr
            {
                // On a 1000-pixel viewport the road spans 100 to 600 and the centre line sits at
                // 350.
                this.roadPosX = (int)(g.Viewport.Width * 0.1f);
            }
            else
            // Linksverkehr
            {
                // The road starts at 40% of the width; on a 1000-pixel viewport it spans 400 to
                // 900 with the centre line at 650.
                this.roadPosX = g.Viewport.Width - (int)(g.Viewport.Width * 0.6f);
            }

            this.mittelstreifenPosX = (int)(g.Viewport.Width * STRASSE_ZU_AUFLÖSUNG * 0.5f);
            mittelstreifenPosX += this.roadPosX;
            // These values go into static Daten fields so they can be reached without a Game1
            // reference.
            Daten.Mittelstreifenposx = this.mittelstreifenPosX;


        
            Daten.Auflösung = new Vector2 (g.Viewport.Width, g.Viewport.Height);
            Daten.setVerhältnis = Game1.STRASSE_ZU_AUFLÖSUNG;
            Daten.RoadCentre = this.roadPosX;

            // Resets the static sign state: no sign passed yet and a single centre line both
            // before and after it, so the first scene starts with a plain dashed line.
            Sign.YPosSign = 0;
            Sign.vorNoOvertaking = false;
            Sign.nachNoOvertaking = false;

            bdoppleterMittelstreifen = false;

            // The configured counts replace the field defaults.
            anzahlRunden = daten.AnzahlGame;
            anzahlProbe = daten.AnzahlProbe;

            bOfferProbelauf = true;
            // The practice run is offered only when at least one practice round is configured and
            // bit 4 of Kmod is set. kabot takes the Kabot value; when the practice run is offered,
            // with the b10000 flag.
            if (this.anzahlProbe == 0 || !cf.fnisbit(daten.Kmod, 4))
            {
                this.isTrialRun = false;
                this.bOfferProbelauf = false;
                // Without practice, kabot is daten.Kabot unchanged.
                kabot = (uint)daten.Kabot;
            }
            else
                kabot = ((uint)daten.Kabot | cf.fntonum("b10000"));

                    
            // Vscan and Vtast choose the two keys that cancel when held together; any value not
            // listed maps to Keys.None.
            int Vscan = daten.Vscan;
            int Vtast = daten.Vtast;
            
            if (Vscan == 8)
                Abbruchtast1 = Keys.LeftAlt;
            else if (Vscan == 4)
                Abbruchtast1 = Keys.LeftControl;
            else
                Abbruchtast1 = Keys.None;
            
            if (Vtast == 16)
                Abbruchtast2 = Keys.Q;
            else if (Vtast == 14)
                Abbruchtast2 = Keys.Back;
            else if (Vtast == 45)
                Abbruchtast2 = Keys.X;
            else if (Vtast == 46)
                Abbruchtast2 = Keys.C;
            else if (Vtast == 83)
                Abbruchtast2 = Keys.Delete;
            else
                Abbruchtast2 = Keys.None;

            // touch was set by LoadContent during base.Initialize, so this check sees the
            // configured value.
            if (touch)
            {
                Mouse.SetPosition(0, 0);
            }
            // Decides whether speaker buttons are added to the Start lists in ladeDateien.
            bInstrusprechen = cf.fnisbit(daten.Tavs, 1);
        }
        /// <summary>
        /// The keys that must both be down in the same Update to cancel the test.
        /// </summary>
        public Keys Abbruchtast1 { get; set; }
        public Keys Abbruchtast2 { get; set; }
        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // LoadContent runs inside Initialize, so this clears canceled before any Update.
            this.canceled = false;

            // Create a new SpriteBatch, which can be used to draw textures.
            this.yScale = g.Viewport.Height / Daten.RefRes.Y;
            this.daten.yScal = this.yScale;
            touch = cf.fnisbit(daten.Tavs, 2);
            
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Every asset name is prefixed with Contentsubdir, so assets are loaded relative to
            // Content/Schwld/.
            this.texStrasse = Content.Load<Texture2D>(this.Contentsubdir + "Strasse");
            this.texEinfachMittelstreifen = Content.Load<Texture2D>(this.Contentsubdir + "Mittelstreifen010");

            //Ländervariante ermitteln

            string landvariante = daten.getCountry;

            // The double centre-line texture depends on the traffic side, so a no-overtaking line
            // is drawn mirrored for left-hand traffic.
            if (daten.TrafficRight == true)
                texDoppelMittelstreifen = Content.Load<Texture2D>(this.Contentsubdir + "Mittelstreifen101");
            else
                texDoppelMittelstreifen = Content.Load<Texture2D>(this.Contentsubdir + "Mittelstreifen110");

            // Taken before the fallback below, so R.Dat records the configured country even when
            // the "de" sign set is used.
            strKkv = "" + landvariante[0];

            // Without a compiled sign sheet for this country the "de" sheet is used; Entity
            // receives the changed variant.
            if (!File.Exists(this.Content.RootDirectory + "/" + this.Contentsubdir + "schilderUndAutos/Schilder/" + "Traf_" + landvariante + ".xnb"))
                landvariante = "de";

            Texture2D autostex;

            // Any nonzero result of the AND between daten.kart and the "b100" value selects the
            // newer car sheet.
            this.bNeueAutos = System.Convert.ToBoolean(daten.kart & cf.fntonum("b100"));

            if (this.bNeueAutos)
                autostex = Content.Load<Texture2D>(this.Contentsubdir + "schilderUndAutos/Autos");
            else
                autostex = Content.Load<Texture2D>(this.Contentsubdir + "schilderUndAutos/Autos_alt");


            Texture2D stangentex = Content.Load<Texture2D>(this.Contentsubdir + "schilderUndAutos/Stange");
            Texture2D schildertex = Content.Load<Texture2D>(this.Contentsubdir + "schilderUndAutos/Schilder/" + "Traf_" + landvariante);
            
            this.texJa = Content.Load<Texture2D>(this.Contentsubdir + "hauptMenu/Ja");
            this.texNein = Content.Load<Texture2D>(this.Contentsubdir + "hauptMenu/Nein");
            this.texAbbruch = Content.Load<Texture2D>(this.Contentsubdir + "hauptMenu/Abbruch");
            this.texSpeaker = Content.Load<Texture2D>(this.Contentsubdir + "hauptMenu/Speaker");
            this.texWeiter = Content.Load<Texture2D>(this.Contentsubdir + "antwortMenu/Weiter");
            this.texInstru = Content.Load<Texture2D>(this.Contentsubdir + "hauptMenu/Instru");
            this.texStrich = Content.Load<Texture2D>(this.Contentsubdir + "hauptMenu/Strich");

            song = Content.Load<Song>(this.Contentsubdir + this.pathtoinstruwav);
            this.fontAus = Content.Load<SpriteFont>(this.Contentsubdir + "Fonts/CountDownUndProbelauf");
            menuFont = Content.Load<SpriteFont>(this.Contentsubdir + "Fonts/Menu");
            // Hands the pole, car and sign textures, variant and daten.FIncr to Entity; this must
            // happen before updateGameLoad creates an EntityList.
            Entity.setzeTexturenUndDaten (stangentex,autostex,schildertex, landvariante, daten.FIncr);
                        
            Texture2D texAntwortFeld = Content.Load<Texture2D>(this.Contentsubdir + "antwortMenu/Feld");
            Texture2D texAntwortAusgewaehlt = Content.Load<Texture2D>(this.Contentsubdir + "antwortMenu/Ausgewaehlt");
            // The answer group needs the empty field and the selected field textures plus
            // menuFont; its continue and OK captions come from daten.
            fragenButton = new RadioButton(texAntwortFeld, texAntwortAusgewaehlt, menuFont);
            fragenButton.WeiterText = daten.weiter;
            fragenButton.OKText = daten.ok;
            fragenButton.isTouch = touch;

            // Weiter-style buttons are 130×40 at reference height; their textures hold three
            // 130×60 frames stacked at y 0, 60 and 120.
            int WeiterWidth = 130;
            int WeiterHeight = 40;

            // Bottom-right placement with a 10% margin; at 1920×1080 and yScale 1.5 the button is
            // 195×60 at x = 1920 − 195 − 192 = 1533 and y = 1080 − 60 − 108 = 912.
            fragenWeiterButton = new Button(g,
               texWeiter, daten.ok,
                new Rectangle(g.Viewport.Width - (int)(WeiterWidth * yScale) - (int)(g.Viewport.Width * 0.1), (g.Viewport.Height - (int)(WeiterHeight * yScale) - (int)(g.Viewport.Height * 0.1)),
                (int)(WeiterWidth * yScale), (int)(WeiterHeight * yScale)),
                new Rectangle(0, 0, WeiterWidth, 60),
                new Rectangle(0, 60, WeiterWidth, 60),
                new Rectangle(0, 120, WeiterWidth, 60),
                Color.White, 0, menuFont);
            fragenWeiterButton.isTouch = this.touch;
            fragenButton.addButton(fragenWeiterButton);

            Abbruch = new MenuButtonList(menuFont);
            // X button in the top-right, 1.5 scaled texture widths from the right edge; the first
            // frame is the top third of the texture, and the other two are Width-sized squares
            // starting at y = Width and y = 2 × Width.
            fragenabbruchButton = new Button(g,
            this.texAbbruch, "X",
                new Rectangle(g.Viewport.Width - (int)(1.5f * this.texAbbruch.Width * yScale), (int)(0.5f * this.texAbbruch.Height * yScale / 3), (int)(this.texAbbruch.Width * yScale), (int)(this.texAbbruch.Height * yScale / 3)),
                new Rectangle(0, 0, this.texAbbruch.Width, this.texAbbruch.Height / 3),
                new Rectangle(0, this.texAbbruch.Width, this.texAbbruch.Width, this.texAbbruch.Width),
                new Rectangle(0, this.texAbbruch.Width * 2, this.texAbbruch.Width, this.texAbbruch.Width), Color.White, 1, menuFont);
            fragenabbruchButton.isTouch = this.touch;

            // The khar flag 11 controls whether abort buttons exist anywhere; drawFragen and
            // ladeDateien test the same flag.
            if (cf.fnisbit(daten.khar, 11)) Abbruch.addButton(fragenabbruchButton);

            Font Text = new Font("Arial Unicode MS", 22, FontStyle.Regular);

            Texture2D texAntwortPfeil = Content.Load<Texture2D>(this.Contentsubdir + "antwortMenu/Pfeil");
            // Each RenderAsianText call overwrites TextSize, so the size is copied right after
            // each call.
            Texture2D singleRightTex = RenderAsianText(daten.getRight(), new Size(300, 100),Text, Brushes.Black);
            SizeF singleRightTextSize = TextSize;
            Texture2D singleWrongTex = RenderAsianText(daten.getWrong(), new Size(300, 100),Text, Brushes.Black);
            SizeF singleWrongTextSize = TextSize;
            

            // Asian languages get pre-rendered right and wrong labels; other languages pass the
            // strings and let the radio group draw them with menuFont.
            if (Daten.IsAsian)
                fragenButton.setArrow(texAntwortPfeil, singleRightTex, singleRightTextSize, singleWrongTex, singleWrongTextSize);
            else
                fragenButton.setArrow(texAntwortPfeil, daten.getRight(), daten.getWrong());

        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            //zu löschende sprites werden hier entsorgt -- nicht benötigt, da der Garbage Collector das macht, da automatisch von C# gelöscht wird
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            //Allows the game to exit with back button on XBOX
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();

            // One keyboard snapshot serves both the cancel chord and the F9 check in this frame.
            KeyboardState keyboardState = Keyboard.GetState();

            // The cancel chord overrides any state before the switch, so Calculate runs in this
            // same Update and writes the "c" record.
            if (keyboardState.IsKeyDown(this.Abbruchtast1) && keyboardState.IsKeyDown(this.Abbruchtast2))
            {
                this.canceled = true;
                gameState = GameState.Calculate;
            }

            // The centre line keeps scrolling in every state; it is only visible while drawStrasse
            // draws it in the Game state.
            this.setMittelstreifenPos();


            // Check for Licence Display
            if (keyboardState.IsKeyDown(Keys.F9))
                showLicence = true;
            else
                showLicence = false;


            // Each state handler either finishes quickly and moves on, or polls buttons or timers
            // and stays in the state until a condition holds.
            switch (gameState)
            {
                case GameState.Game:
                    updateGame(gameTime); break;
                case GameState.StartLoad:
                    this.updateStartLoad(); break;
                case GameState.Start:
                    this.updateStart(); break;
                case GameState.TrialRunLoad:
                    this.updateProbelaufLoad(); break;
                case GameState.TrialRun:
                    // Stopping on every TrialRun frame ends any instruction audio as soon as
                    // practice starts.
                    MediaPlayer.Stop();
                    this.updateProbelauf(gameTime); break;
                case GameState.EvaluateQuestionsLoad:
                    this.updateEvaluateQuestionsLoad(); break;
                case GameState.EvaluateQuestions:
                    this.updateEvaluateQuestions(gameTime); break;
                case GameState.Load:                    
                    MediaPlayer.Stop();                        
                    this.updateLoad(gameTime); break;
                case GameState.Countdown:
                    this.updateCountdown(gameTime); break;
                case GameState.WaitForUserInput:
                    this.updateWaitForInput(); break;
                case GameState.GameLoad:
                    this.updateGameLoad(); break;
                case GameState.GameLoadScene:
                    // Without Bitcode the scene number shows for 2000 ms before the countdown;
                    // with Bitcode it waits for the user's continue button instead.
                    if (!this.daten.Bitcode)
                    {
                        if (Zeit.warten(gameTime, 2000)) gameState = GameState.Countdown;
                    }
                    else
                        gameState = GameState.WaitForUserInput;
                    break;
                case GameState.TrialRunQuestion:
                    this.updateProbelaufAbfrage(); break;
                case GameState.AskInstru:
                    this.updateInstrunochmalzeigen(); break;
                case GameState.Calculate:
                    // Each of berechnet and geschrieben lets its step run once; after writing, End
                    // exits on the next Update.
                    if (!berechnet)
                    {
                        this.berechnung();
                    }
                        if (!geschrieben)
                        {
                            N = this.anzahlRunden + 1;
                            this.WriteRDat(daten.csaPath[9] + "R.Dat");
                        }
                    this.gameState = GameState.End;
                    break;
                case GameState.End:
                    this.Exit(); break;
                default:
                    break;
            }
            // A speaker press toggles audio: it stops playback if playing, otherwise it plays the
            // song only when the audio file exists.
            if (speakit)
            {
                if (MediaPlayer.State == MediaState.Playing)
                    MediaPlayer.Stop();
                else if (this.bSpeakEnable)
                    MediaPlayer.Play(song);
                this.speakit = false;
            }
            // Ensures no audio continues after a cancel, whichever state set it.
            if (this.canceled)
                MediaPlayer.Stop();
            base.Update(gameTime);
        }

        /// <summary>
        /// Builds one scene: numberOfCars depends on the sign count, every entity gets
        /// durationPerEntity, and one extra slot is added to the total duration.
        /// </summary>
        protected void updateGameLoad()
        {
            this.countdown = daten.Countdown;
            int numberOfSigns = daten.numberOfSigns();
            int numberOfCars = daten.numberOfCars(numberOfSigns);
            this.entities = new EntityList(daten.RoadLst);
            this.entities.Ausnahmelaender = daten.Ausnahmelaender;
            this.entities.AusnahmelaenderohneSchild = daten.AusnahmelaenderohneSchild;
            // With 2 signs and 3 cars this gives 7000 × 6 = 42000 ms.
            this.duration = durationPerEntity * (numberOfSigns + numberOfCars+1);
            this.entities.setSequence(numberOfSigns, numberOfCars, this.durationPerEntity);
            gameState = GameState.Game;
        }

        /// <summary>
        /// Entities update until Zeit.warten reports that duration has passed; then the questions
        /// for the scene begin.
        /// </summary>
        protected void updateGame(GameTime gameTime)
        {
            if (!Zeit.warten(gameTime, this.duration))
            {
                this.objectsUpdate(gameTime);
            }
            else
                gameState = GameState.EvaluateQuestionsLoad;
        }

        protected void objectsUpdate(GameTime gameTime)
        {
            for (int i = 0; i < this.entities.Length; i++)
            {
                this.entities.getEntity(i).Update(gameTime);
            }
        }

        /// <summary>
        /// Post-practice menu: it sets loadagain so the Start screen later shows only Weiter; the
        /// Tavs flag 0 chooses between the full AfterTrial list and a single continue button.
        /// </summary>
        protected void updateProbelaufAbfrage()
        {
            this.speakit = false;
            this.loadagain = true;
            AfterTrial.Update();
            if (cf.fnisbit(daten.Tavs, 0))
            {
                // Records in kabot that the full post-practice menu was shown; repeating the OR on
                // each frame leaves the value unchanged.
                kabot = kabot | cf.fntonum("b1000000000");
                Button pressedButton = AfterTrial.getPressedButton();
                // Choosing to see the instructions again goes through AskInstru back to Start.
                if (pressedButton == this.trialRunInstru)
                {
                    this.isTrialRun = false;
                    this.gameState = GameState.AskInstru;
                }
                else if (pressedButton == this.trialRunUebstart)
                {
                    this.isTrialRun = false;
                    this.gameState = GameState.Load;
                }
                else if (pressedButton == this.abbruchButton)
                {
                    this.canceled = true;
                    this.isTrialRun = false;
                    gameState = GameState.Calculate;
                }
                else if (pressedButton == this.speakerButton)
                {
                    this.speakit = true;
                }
            }
            else
            {
                Weiter.Update();
                Button pressedButton = Weiter.getPressedButton();
                if (pressedButton == this.trialRunWeiter)
                {
                    this.isTrialRun = false;
                    this.gameState = GameState.Load;
                }
                else if (pressedButton == this.trialabbruchButton)
                {
                    this.canceled = true;
                    this.isTrialRun = false;
                    gameState = GameState.Calculate;
                }
            }
        }


        /// <summary>
        /// Moves straight on; the scene number is shown in GameLoadScene.
        /// </summary>
        protected void updateLoad(GameTime gameTime)
        {
            this.gameState = GameState.GameLoadScene;
        }

        /// <summary>
        /// Shows each number for 1000 ms; a start value of 3 shows 3, 2, 1 and 0 over four seconds,
        /// then -1 moves to GameLoad.
        /// </summary>
        protected void updateCountdown(GameTime gameTime)
        {
            if (this.countdown >= 0)
            {
                if (Zeit.warten(gameTime, 1000))
                {
                    this.countdown--;
                }
            }
            else if(this.countdown < 0)
            {
                this.gameState = GameState.GameLoad;
            }
        }

        /// <summary>
        /// Polled only when Bitcode is set; continue builds the scene, the X cancels, and anything
        /// else keeps waiting.
        /// </summary>
        protected void updateWaitForInput()
        {
            this.SzeneWeiter.Update();
            Button pressedButton = SzeneWeiter.getPressedButton();
            if (pressedButton == this.SzeneRunWeiter)
            {
                this.gameState = GameState.GameLoad;
            }
            else if (pressedButton == this.SzeneabbruchButton)
            {
                this.canceled = true;
                gameState = GameState.Calculate;
            }
            else
                this.gameState = GameState.WaitForUserInput;
        }

        /// <summary>
        /// On the first Start visit with practice offered, the yes/no list is polled; after
        /// practice, or when it is not offered, only the Weiter list is polled.
        /// </summary>
        protected void updateStart()
        {
            this.speakit = false;
            if (!this.loadagain && this.bOfferProbelauf)
            {
                this.wantTrialRunYesNo.Update();
                Button aktivButton = this.wantTrialRunYesNo.getPressedButton();

                if (aktivButton == this.trialRunNo)
                {
                    this.isTrialRun = false;                    
                    this.gameState = GameState.Load;
                }
                else if (aktivButton == this.trialRunYes)
                {
                    // Probelauf wird angenommen
                    kabot |= cf.fntonum("b10000"); //Bit5
                    kused |= cf.fntonum("b10000"); //Bit5
                    // Recorded for the record of choices; kabot and kused got the same flag just
                    // above.
                    this.bOfferUsed = true;

                    this.isTrialRun = true;
                    this.gameState = GameState.TrialRunLoad;
                } 
                else if (aktivButton == this.abbruchButton)
                {
                    this.canceled = true;
                    this.gameState = GameState.Calculate;
                }
                else if (aktivButton == this.speakerButton)
                {
                    this.speakit = true;
                }
            }
            else
            {
                this.Weiter.Update();
                Button aktivButton = this.Weiter.getPressedButton();

                // A null result means nothing was pressed this frame, and the state stays Start.
                if (aktivButton != null)
                    if (aktivButton == this.trialRunWeiter)
                    {                      
                        // Probelauf wird nicht angenommen
                        this.gameState = GameState.Load;
                    }
                    else if (aktivButton == this.speakerButton)
                    {
                        this.speakit = true;
                    }
                    else if (aktivButton == this.trialabbruchButton)
                    {
                        this.canceled = true;
                        this.gameState = GameState.Calculate;
                    }
            }
        }

        /// <summary>
        /// Builds every menu once, after LoadContent has supplied textures and fonts.
        /// </summary>
        protected void updateStartLoad()
        {
            this.ladeDateien();
            this.gameState = GameState.Start;
        }

        /// <summary>
        /// The X list is checked first, then the answer group; a press of fragenWeiterButton counts
        /// only when fragenButton.isDone.
        /// </summary>
        protected void updateEvaluateQuestions(GameTime gameTime)
        {
            Button aktivButton = this.Abbruch.getPressedButton();
           
            if (aktivButton == this.fragenabbruchButton)
            {
                this.canceled = true;
                gameState = GameState.Calculate;
            }
         

            Button pressedButton = fragenButton.getPressedButton(gameTime);

            if (pressedButton == fragenWeiterButton)
            {
                if (fragenButton.isDone)
                {
                    // evaluate
                    if (!isTrialRun)
                    {
                        // The half-counts switch from the -999 marker to 0 on the first scored
                        // answer, so they stay -999 in R.Dat when only practice was answered.
                        if (nrh1 == -999) nrh1 = 0;
                        if (feh1 == -999) feh1 = 0;

                        // The chosen radio index is compared with the question's Correct index; no
                        // choice counts as wrong.
                        if (fragenButton.RadioIndex == currentQuestion.Correct)
                        { // Frage beantwortet
                            nr++;
                            // Integer division puts rounds 1 and 2 in the first half both for 3
                            // rounds ((3+1)/2 = 2) and for 4 rounds (5/2 = 2).
                            if (this.aktiveRunde <= (this.anzahlRunden +1) / 2)
                                nrh1++;
                            // Question.setPoints records the outcome on Question's static result,
                            // from which Result and Points are later read for the round.
                            Question.setPoints(1);
                        }
                        else
                        {
                            fe++;// Frage nicht beantwortet oder falsch
                            if (this.aktiveRunde <= (this.anzahlRunden +1) / 2)
                                feh1++;
                            Question.setPoints(0);
                        }
                    }

                    // While the scene's sequence has questions left, the next one is loaded;
                    // otherwise the round is closed.
                    if (entities.Questions.QuestionRound < entities.Questions.QuestionSequence.Length)
                        gameState = GameState.EvaluateQuestionsLoad;
                    else // no more questions => more rounds?
                        this.auswertungKontrolleUpdate();
                }
            }
            else
            {
                // Until the continue press, the answer group and the X list get their per-frame
                // updates.
                fragenButton.Update();
                Abbruch.Update();
            }
        }

        /// <summary>
        /// Prepares one question: the radio group is cleared, the next question is taken from the
        /// sequence, the correct index is set, and one radio button is added per answer.
        /// </summary>
        protected void updateEvaluateQuestionsLoad()
        {
            Font fontQuestions = new Font("Arial Unicode MS", 17, FontStyle.Regular);

            fragenButton.resetRadioButton();

            currentQuestion = entities.Questions.getNextQuestionInSequence();
            fragenButton.setRichtig(currentQuestion.Correct);
            // These totals include practice questions and feed z4 in berechnung.
            SumOfChoices +=currentQuestion.Answers.Count;
            NchoiceFragen++;
            for (int i = 0; i < currentQuestion.Answers.Count; i++)
            {
                if (Daten.IsAsian)
                {
                    Texture2D TextRadioButtonTexture = RenderAsianText(currentQuestion.Answers[i], new Size(640, 80), fontQuestions, Brushes.Black);

                    // Answers start 250 reference pixels down, or lower by the height of the small
                    // practice label during practice, matching the label drawn in drawFragen.
                    fragenButton.addRadioButton((int)(((this.isTrialRun ? 250 + this.SmallTrialTextSize.Height : 250)) * this.yScale), currentQuestion.Answers[i], TextRadioButtonTexture, this.TextSize);
                }
                else
                    fragenButton.addRadioButton((int)(((this.isTrialRun ? 250 + this.menuFont.LineSpacing : 250)) * this.yScale), currentQuestion.Answers[i]);
            }
            gameState = GameState.EvaluateQuestions;
        }

        /// <summary>
        /// Ends a round: scored rounds store their result and go to the next round or to Calculate,
        /// while practice rounds loop up to anzahlProbe and then show the post-practice menu.
        /// </summary>
        protected void auswertungKontrolleUpdate()
        {
            if (!this.isTrialRun)
            {
                // Question.Result is a fraction, so 0.75 is shown as 75%.
                Question.setKontrolle = "(in Runde " + this.aktiveRunde + ") Sie haben: " + Question.Result * 100 + "%";

                if (this.aktiveRunde == this.anzahlRunden)
                    Question.Gesamtergebnis = "Ihr Gesamtergebnis nach " + this.aktiveRunde + " Runde" + (this.aktiveRunde > 1 ? "n:": ": ") + Question.Gesamt * 100 + "%";

                // Round r's Result and Points go to index r - 1; berechnung later reads ew and
                // WriteRDat reads points.
                ew.SetValue(Question.Result, this.aktiveRunde - 1);
                points.SetValue(Question.Points, this.aktiveRunde - 1);
                // Counts the finished scored rounds, so a cancel in round 3 writes 2.
                this.Ncancel = this.aktiveRunde;

                if (this.aktiveRunde == this.anzahlRunden)
                    this.gameState = GameState.Calculate;
                else
                {
                    this.aktiveRunde++;
                    this.gameState = GameState.Load;
                }
            }
            else
            {
                if (aktiveRunde < anzahlProbe)
                {
                    this.aktiveRunde++;
                    this.gameState = GameState.Load;
                }
                else
                {
                    // Resetting to 1 lets the scored rounds start counting from round 1 after
                    // practice.
                    this.aktiveRunde = 1;
                    this.gameState = GameState.TrialRunQuestion;
                }
            }
        }

        /// <summary>
        /// Adds a practice-text row every 500 ms until one more row than fits on screen has been
        /// counted, then goes to Load with the countdown restored from daten.
        /// </summary>
        protected void updateProbelauf(GameTime gameTime)
        {
            // Rows of fontAus that fit on screen; at height 1080 with a 60-pixel line spacing and
            // yScale 1.5, 1080 / 90 gives 12 rows, so the animation runs 13 steps, about 6.5 s.
            int maxZeilen = (int)(g.Viewport.Height / (fontAus.LineSpacing * this.yScale));
            if (this.countdown < maxZeilen + 1)
            {
                if (Zeit.warten(gameTime, 500))
                {
                    this.countdown++;
                }
            }
            else if (this.countdown >= maxZeilen + 1)
            {
                this.gameState = GameState.Load;
                countdown = daten.Countdown;
            }
        }

        /// <summary>
        /// Starts the practice animation with no rows drawn.
        /// </summary>
        protected void updateProbelaufLoad()
        {
            this.countdown = 0;
            gameState = GameState.TrialRun;
        }

        /// <summary>
        /// Marks in kused that the instructions were shown again, then returns to Start, where
        /// loadagain now selects the Weiter list.
        /// </summary>
        protected void updateInstrunochmalzeigen()
        {
            this.ladeDateienagain();
            this.kused |= cf.fntonum("b1000000000");
            gameState = GameState.Start;
        }

        /// <summary>
        /// Advances the dash offset by the vertical part of the scroll step and wraps it so dashes
        /// seem endless.
        /// </summary>
        protected void setMittelstreifenPos()
        {
            // The step is daten.FIncr times the cosine of the road angle, truncated to an int.
            int incr = (int)(Math.Cos(Daten.StrasenWinkel) * daten.FIncr);

            if (this.mittelstreifenPos < this.texEinfachMittelstreifen.Height * yScale)
            {
                this.mittelstreifenPos += incr;
            }
            else
            {
                // Subtracting (dash height − incr) equals adding incr and removing one dash
                // height; with height 100 and incr 8, 104 becomes 12, just as 104 + 8 − 100 would.
                this.mittelstreifenPos -= (int)(this.texEinfachMittelstreifen.Height * yScale - incr);
            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>

        protected override void Draw(GameTime gameTime)
        {
            // Gray is the menu background; drawStrasse clears again to green during the Game
            // state, which still shows its sprites because SpriteBatch in its default mode sends
            // them at End, after that Clear.
            base.GraphicsDevice.Clear(Color.Gray);

            spriteBatch.Begin();

            switch (gameState)
            {
                case GameState.Start:
                    drawMenu(this.spriteBatch); break;
                case GameState.TrialRunQuestion:
                    this.drawProbelaufMenu(this.spriteBatch); break;
                case GameState.End:
                    for (int i = 0; i < Question.getKontrolle.Count; i++)
                    {
                    }
                    break;
                case GameState.TrialRun:
                    drawProbelauf(this.spriteBatch); break;
                case GameState.EvaluateQuestions:
                    drawFragen(this.spriteBatch); break;
                case GameState.Countdown:
                    { 
                        // The number is centred using its scaled width and shown only while
                        // countdown is 0 or more, and never in Bitcode mode.
                        if (!daten.Bitcode && countdown >= 0)
                        spriteBatch.DrawString(this.fontAus, this.countdown.ToString(), new Vector2(g.Viewport.Width / 2 - (int)((this.fontAus.MeasureString(this.countdown.ToString()).X * this.yScale) / 2), g.Viewport.Height / 2 - this.fontAus.LineSpacing / 2), Color.White, 0, Vector2.Zero, this.yScale, SpriteEffects.None, 1);
                        break;
                    }
                case GameState.Game:
                    this.drawStrasse(this.spriteBatch);
                    // The road is drawn first so signs and cars appear over it.
                    for (int i = 0; i < this.entities.Length; i++)
                    {
                        this.entities.getEntity(i).Draw(spriteBatch);
                    }
                    break;
                case GameState.WaitForUserInput:
                    drawSceneNumber(this.spriteBatch);
                    break;
                case GameState.GameLoadScene:
                    drawSceneNumber(this.spriteBatch);
                    break;
            }
            // Drawn near the bottom and scaled so the licence texture spans the full display
            // width.
            if (this.showLicence)
            {
                spriteBatch.Draw(Lizenztexture, new Vector2(5, graphics.GraphicsDevice.DisplayMode.Height - (int)LizenzTextSize.Height * 2), new Rectangle(0, 0, (int)LizenzTextSize.Width + 1, (int)LizenzTextSize.Height + 1), Color.Black, 0, Vector2.Zero, graphics.GraphicsDevice.DisplayMode.Width / LizenzTextSize.Width, SpriteEffects.None, 0);
            }
            spriteBatch.End();
            
            base.Draw(gameTime);
        }
        /// <summary>
        /// Fills the Start texts from daten, measures them, and creates every menu button and list;
        /// button positions depend on these measurements, so the texts must be set first.
        /// </summary>
        private void ladeDateien()
        {
            int WeiterWidth = 130;
            int WeiterHeight = 40;

            instruktionen[0] = daten.instruUeberschrift; //Überschrift
            // Trailing newlines are removed so they do not add height or an empty last line to the
            // measurements.
            instruktionen[1] = daten.getInstructionen.TrimEnd('\n');//Instruktionstext            
            instruktionen[2] = daten.frageProbelauf(); //Probelauf?;
            
            if (Daten.IsAsian)
            {
                // For Asian text the overload without arguments renders all fixed texts, and the
                // sizes are read from their measurements.
                RenderAsianText();
                this.instrusize = (int)this.InstruTextSize.Width;
                this.instruLetzteZeileSize = (int)TrialTextSize.Width;
                this.instruLetzteZeileY = (int)InstruTextSize.Height;
            }
            else
            {
                this.instrusize = (int)menuFont.MeasureString(instruktionen[1]).X;
                // Measures the last line of the instructions, the whole text when it has only one.
                // Trailing newlines are trimmed first, so an empty final line is not counted. The
                // Weiter button is aligned to the end of that line.
                this.instruLetzteZeileSize = (int)menuFont.MeasureString(instruktionen[1].Substring(instruktionen[1].TrimEnd('\n').LastIndexOf('\n') + 1)).X;
                // Height of the whole body in menuFont units; the speaker button goes just below
                // it.
                this.instruLetzteZeileY = (int)menuFont.MeasureString(instruktionen[1]).Y;
            }

            // New lists are made on each call, so the older buttons are not carried over.
            this.wantTrialRunYesNo = new MenuButtonList(menuFont);
            this.AfterTrial = new MenuButtonList(menuFont);
            this.Weiter = new MenuButtonList(menuFont);
            this.SzeneWeiter = new MenuButtonList(menuFont);


            // Start-screen X, placed like the question-screen X in the top-right.
            this.abbruchButton = new Button(g,
                texAbbruch, "X",
                new Rectangle(g.Viewport.Width - (int)(1.5f * texAbbruch.Width * yScale), (int)(0.5f * texAbbruch.Height * yScale / 3), (int)(texAbbruch.Width * yScale), (int)(texAbbruch.Height * yScale / 3)),
                new Rectangle(0, 0, texAbbruch.Width, texAbbruch.Height / 3),
                new Rectangle(0, texAbbruch.Width, texAbbruch.Width, texAbbruch.Width),
                new Rectangle(0, texAbbruch.Width * 2, texAbbruch.Width, texAbbruch.Width), Color.White, 2, menuFont);
            this.abbruchButton.isTouch = this.touch;

            // With audio available the speaker uses three frames; without it every state uses the
            // same frame, so the button never changes look.
            if (this.bSpeakEnable)
            {
                this.speakerButton = new Button(g,
                    texSpeaker, "",
                    new Rectangle((int)((g.Viewport.Width - this.instrusize * this.yScale) / 2), g.Viewport.Height / 4 + (int)((4 + this.instruLetzteZeileY + this.texStrich.Height) * this.yScale), (int)(texSpeaker.Width * this.yScale), (int)(texSpeaker.Height * this.yScale / 3)),
                    new Rectangle(0, 0, texSpeaker.Width, texSpeaker.Height / 3),
                    new Rectangle(0, texSpeaker.Width, texSpeaker.Width, texSpeaker.Width),
                    new Rectangle(0, texSpeaker.Width * 2, texSpeaker.Width, texSpeaker.Width), Color.White, 3, menuFont);
            }
            else
            {
                this.speakerButton = new Button(g,
                    texSpeaker, "",
                    new Rectangle((int)((g.Viewport.Width - this.instrusize * this.yScale) / 2), g.Viewport.Height / 4 + (int)((4 + this.instruLetzteZeileY + this.texStrich.Height) * this.yScale), (int)(texSpeaker.Width * this.yScale), (int)(texSpeaker.Height * this.yScale / 3)),
                    new Rectangle(0, texSpeaker.Width, texSpeaker.Width, texSpeaker.Width),
                    new Rectangle(0, texSpeaker.Width, texSpeaker.Width, texSpeaker.Width),
                    new Rectangle(0, texSpeaker.Width, texSpeaker.Width, texSpeaker.Width), Color.White, 3, menuFont);
            }
            speakerButton.isTouch = this.touch;

            // Width of the practice question; the yes and no buttons go 50 reference pixels to its
            // right.
            int size;
            if (Daten.IsAsian)
                size = (int)TrialTextSize.Width;
            else
                size = (int)(menuFont.MeasureString(instruktionen[2]).X);
            //  ja/nein Knoepfe
            trialRunYes = new Button(g,
                texJa, daten.ja(),
                new Rectangle((int)((g.Viewport.Width - this.instrusize * this.yScale) / 2) + (int)((size + 50) * this.yScale), (int)(g.Viewport.Height / 4 + (6 * this.menuFont.LineSpacing + this.texStrich.Height) * this.yScale) - (int)((WeiterHeight - 10) * this.yScale), (int)(WeiterWidth * this.yScale), (int)(WeiterHeight * this.yScale)),
                new Rectangle(0, 0, WeiterWidth, 60),
                new Rectangle(0, 60, WeiterWidth, 60),
                new Rectangle(0, 120, WeiterWidth, 60),
                Color.White, 0, this.menuFont);
            trialRunYes.isTouch = this.touch;

            trialRunNo = new Button(g,
                texNein, daten.nein(),
                new Rectangle((int)((g.Viewport.Width - this.instrusize * this.yScale) / 2) + (int)((size + 50) * this.yScale), (int)(g.Viewport.Height / 4 + (6 * this.menuFont.LineSpacing + this.texStrich.Height) * this.yScale) + (int)((WeiterHeight - 10) * this.yScale), (int)(WeiterWidth * this.yScale), (int)(WeiterHeight * this.yScale)),
                new Rectangle(0, 0, WeiterWidth, 60),
                new Rectangle(0, 60, WeiterWidth, 60),
                new Rectangle(0, 120, WeiterWidth, 60),
                Color.White, 1, this.menuFont);
            trialRunNo.isTouch = this.touch;

            this.wantTrialRunYesNo.addButton(trialRunYes);
            this.wantTrialRunYesNo.addButton(trialRunNo);

            // The speaker joins the yes/no list only when the bInstrusprechen flag from daten.Tavs
            // is set.
            if (this.bInstrusprechen)
                this.wantTrialRunYesNo.addButton(speakerButton);

            //Instru noch mal zeigen?
            trialRunInstru = new Button(g,
                texInstru, daten.Instrunochmal,
                new Rectangle(g.Viewport.Width / 2 - (int)(30f * this.yScale) - (int)(((WeiterWidth * 2)) * this.yScale), g.Viewport.Height / 4 + (int)((6 * this.menuFont.LineSpacing - 30) * this.yScale), (int)(WeiterWidth * 2 * this.yScale), (int)(WeiterHeight * this.yScale)),
                new Rectangle(0, 0, WeiterWidth * 2, 60),
                new Rectangle(0, 60, WeiterWidth * 2, 60),
                new Rectangle(0, 120, WeiterWidth * 2, 60),
                Color.White, 0, this.menuFont);
            trialRunInstru.isTouch = this.touch;

            //Probelauf starten
            trialRunUebstart = new Button(g,
                texInstru, daten.starteUebung,
                new Rectangle(g.Viewport.Width / 2 + (int)(30f * this.yScale), g.Viewport.Height / 4 + (int)((6 * this.menuFont.LineSpacing - 30) * this.yScale), (int)(WeiterWidth * 2 * this.yScale), (int)(WeiterHeight * this.yScale)),
                new Rectangle(0, 0, WeiterWidth * 2, 60),
                new Rectangle(0, 60, WeiterWidth * 2, 60),
                new Rectangle(0, 120, WeiterWidth * 2, 60),
                Color.White, 1, this.menuFont);
            trialRunUebstart.isTouch = this.touch;


            this.AfterTrial.addButton(trialRunInstru);
            this.AfterTrial.addButton(trialRunUebstart);
            // The same X button object is added to both lists.
            if (cf.fnisbit(daten.khar, 11))
            {
                this.wantTrialRunYesNo.addButton(this.abbruchButton);
                this.AfterTrial.addButton(this.abbruchButton);
            }


            // Right edge aligned with the end of the last instruction line.
            trialRunWeiter = new Button(g,
                texWeiter, daten.weiter,
                new Rectangle((int)((g.Viewport.Width - this.instrusize * this.yScale) / 2) + (int)((this.instruLetzteZeileSize) * this.yScale) - (int)((WeiterWidth) * this.yScale), g.Viewport.Height / 4 + (int)((6 * this.menuFont.LineSpacing + this.texStrich.Height) * this.yScale), (int)(WeiterWidth * this.yScale), (int)(WeiterHeight * this.yScale)),
                new Rectangle(0, 0, WeiterWidth, 60),
                new Rectangle(0, 60, WeiterWidth, 60),
                new Rectangle(0, 120, WeiterWidth, 60),
                Color.White, 0, menuFont);
            trialRunWeiter.isTouch = this.touch;

            this.trialabbruchButton = new Button(g,
                this.texAbbruch, "X",
                new Rectangle(g.Viewport.Width - (int)(1.5f * this.texAbbruch.Width * yScale), (int)(0.5f * this.texAbbruch.Height * yScale / 3), (int)(this.texAbbruch.Width * yScale), (int)(this.texAbbruch.Height * yScale / 3)),
                new Rectangle(0, 0, this.texAbbruch.Width, this.texAbbruch.Height / 3),
                new Rectangle(0, this.texAbbruch.Width, this.texAbbruch.Width, this.texAbbruch.Width),
                new Rectangle(0, this.texAbbruch.Width * 2, this.texAbbruch.Width, this.texAbbruch.Width), Color.White, 1, menuFont);
            this.trialabbruchButton.isTouch = this.touch;

            
            // The Weiter list always has continue, with the speaker and X added under the same
            // flags as the yes/no list.
            Weiter.addButton(this.trialRunWeiter);
            if (this.bInstrusprechen)
                    Weiter.addButton(this.speakerButton);
            if (cf.fnisbit(daten.khar, 11))
                    Weiter.addButton(this.trialabbruchButton);
            
            
            // Centred horizontally, two button heights above the bottom edge.
            SzeneRunWeiter = new Button(this.g,
                this.texWeiter, daten.weiter,
                new Rectangle((int)((this.g.Viewport.Width - WeiterWidth * this.yScale) / 2), this.g.Viewport.Height - (int)(2 * WeiterHeight * this.yScale), (int)(WeiterWidth * this.yScale), (int)(WeiterHeight * this.yScale)),
                new Rectangle(0, 0, WeiterWidth, 60),
                new Rectangle(0, 60, WeiterWidth, 60),
                new Rectangle(0, 120, WeiterWidth, 60),
                Color.White, 0, this.menuFont);
            this.SzeneRunWeiter.isTouch = this.touch;

            SzeneabbruchButton = new Button(g,
                this.texAbbruch, "X",
                new Rectangle(g.Viewport.Width - (int)(1.5f * this.texAbbruch.Width * this.yScale), (int)(0.5f * this.texAbbruch.Height * yScale / 3), (int)(this.texAbbruch.Width * this.yScale), (int)(this.texAbbruch.Height * this.yScale / 3)),
                new Rectangle(0, 0, this.texAbbruch.Width, this.texAbbruch.Height / 3),
                new Rectangle(0, this.texAbbruch.Width, this.texAbbruch.Width, this.texAbbruch.Width),
                new Rectangle(0, this.texAbbruch.Width * 2, this.texAbbruch.Width, this.texAbbruch.Width), Color.White, 1, this.menuFont);
            SzeneabbruchButton.isTouch = this.touch;

            SzeneWeiter.addButton(SzeneRunWeiter);
            if (cf.fnisbit(daten.khar, 11))
                SzeneWeiter.addButton(SzeneabbruchButton);
        }

        private void ladeDateienagain()
        {
        }
        /// <summary>
        /// Horizontal step between practice-text rows so that the staircase from bottom-left ends
        /// at the right edge: the free width is divided by the rows that fit minus one.
        /// </summary>
        private int calculateTextOffset(string test)
        {
            if (!Daten.IsAsian)
            {
                int abstaende = (int)(g.Viewport.Height / (fontAus.LineSpacing * this.yScale)) - 1;
                // With width 1920, scaled text 480 wide and 12 rows, the step is (1920 − 480) / 11
                // = 130 pixels.
                return (int)((g.Viewport.Width - fontAus.MeasureString(test).X * yScale) / abstaende);
            }
            else
            {
                int abstaende = (int)(g.Viewport.Height / (TrialTextTextSize.Height * this.yScale)) - 1;
                return (int)((g.Viewport.Width - (int)(TrialTextTextSize.Width * this.yScale)) / abstaende);
            }

        }

        /// <summary>
        /// Draws the green background, the road strip and six centre-line dashes that grow towards
        /// the bottom to suggest perspective.
        /// </summary>
        private void drawStrasse(SpriteBatch spriteBatch)
        {
            this.IsMouseVisible = false;
            base.GraphicsDevice.Clear(Color.ForestGreen);            
            spriteBatch.Draw(this.texStrasse,
                     new Rectangle(this.roadPosX, 0, (int)(g.Viewport.Width * Game1.STRASSE_ZU_AUFLÖSUNG), g.Viewport.Height),
                     Color.White);

            //hellgraue striche in der fahrspur werden gezeichnet
            float scale = 1;
            // Dashes are laid out from the start height given by Daten.ProzentStartPos.Y.
            int midCarsY = (int)(g.Viewport.Height * Daten.ProzentStartPos.Y);
            for (int i = 0; i < 6; i++)
            {
                // The scale grows with screen depth, 1 + y / height × 0.75, so a dash at the
                // bottom is up to 1.75 times larger; each pass uses the previous dash's scale to
                // place the next.
                scale = 1 + (float)(midCarsY + (int)(this.mittelstreifenPos * scale + i * (float)this.texEinfachMittelstreifen.Height * yScale * scale)) / g.Viewport.Height * 0.75f;

                // Starting at i − 1 puts one dash above the start line so no gap opens while the
                // dashes scroll down.
                int segmentY = midCarsY + (int)(this.mittelstreifenPos * scale) + (int)((i - 1) * (float)this.texEinfachMittelstreifen.Height * yScale * scale);
                // Above the latest sign (past it) the state after that sign holds, below it the
                // state before it.
                bdoppleterMittelstreifen = segmentY < Sign.YPosSign ? Sign.nachNoOvertaking : Sign.vorNoOvertaking;

                // Dash height uses the scale squared, so lower dashes stretch more in height than
                // in width.
                spriteBatch.Draw(this.bdoppleterMittelstreifen?this.texDoppelMittelstreifen:this.texEinfachMittelstreifen,
                    new Rectangle(this.mittelstreifenPosX - (int)(this.texEinfachMittelstreifen.Width / 2 * this.yScale * scale),
                    segmentY,
                    (int)(this.texEinfachMittelstreifen.Width * this.yScale * scale), (int)((this.texEinfachMittelstreifen.Height + 1) * this.yScale * scale * scale)),
                    new Rectangle (0,0,this.texEinfachMittelstreifen.Width, this.texEinfachMittelstreifen.Height),
                    Color.LightGray);
            }
        }

        /// <summary>
        /// Start screen: a separator at a quarter of the height, the heading above it and the
        /// instructions below it, then the practice question and the active button list.
        /// </summary>
        private void drawMenu(SpriteBatch spriteBatch)
        {
            if (!Daten.IsAsian)
            {
                spriteBatch.Draw(this.texStrich,               // Position zwischen Antwortfeldern und Instr
                    new Rectangle(this.yScal(5), g.Viewport.Height / 4, g.Viewport.Width - this.yScal(10), (int)(this.texStrich.Height *this.yScale)),
                    Color.White);
                // The heading sits one scaled line above the separator, left-aligned with the
                // body.
                spriteBatch.DrawString(menuFont, instruktionen[0], new Vector2((int)((g.Viewport.Width - this.instrusize * this.yScale) / 2), g.Viewport.Height / 4 - this.menuFont.LineSpacing*this.yScale), Color.White, 0, Vector2.Zero, this.yScale, SpriteEffects.None, 1);
                spriteBatch.DrawString(menuFont, instruktionen[1], new Vector2((int)((g.Viewport.Width - this.instrusize * this.yScale) / 2), g.Viewport.Height / 4 + this.texStrich.Height*this.yScale), Color.White, 0, Vector2.Zero, this.yScale, SpriteEffects.None, 1);
            }
            else
            {
                spriteBatch.Draw(this.texStrich,               // Position zwischen Antwortfeldern und Instr
                    new Rectangle(this.yScal(5), g.Viewport.Height / 4, g.Viewport.Width - this.yScal(10), (int)(this.texStrich.Height *this.yScale)),
                    Color.White);
                spriteBatch.Draw(this.Ueberschrifttexture, new Vector2((int)((g.Viewport.Width - this.InstruTextSize.Width * this.yScale) / 2), (int)(g.Viewport.Height / 4 - (int)(this.UeberschriftTextSize.Height * this.yScale))), new Rectangle(0, 0, (int)this.UeberschriftTextSize.Width, (int)this.UeberschriftTextSize.Height), Color.White, 0, Vector2.Zero, this.yScale, SpriteEffects.None, 0);
                spriteBatch.Draw(this.Instrutexture, new Vector2((int)((g.Viewport.Width - this.InstruTextSize.Width * yScale) / 2), g.Viewport.Height / 4 + this.texStrich.Height*this.yScale), new Rectangle(0, 0, (int)InstruTextSize.Width, (int)InstruTextSize.Height), Color.White, 0, Vector2.Zero, this.yScale, SpriteEffects.None, 0);
            }

            // The practice question appears only on the first visit, when practice is offered, six
            // lines below the separator.
            if (!loadagain && bOfferProbelauf)
            {
                if (!Daten.IsAsian)
                    spriteBatch.DrawString(this.menuFont, this.instruktionen[2], new Vector2((int)((g.Viewport.Width - instrusize * yScale) / 2), g.Viewport.Height / 4 + (6 * menuFont.LineSpacing + this.texStrich.Height) * yScale), Color.White, 0, Vector2.Zero, this.yScale, SpriteEffects.None, 1);
                else
                    spriteBatch.Draw(this.Trialtexture, new Vector2((int)((g.Viewport.Width - this.InstruTextSize.Width * this.yScale) / 2), g.Viewport.Height / 4 + (6 * this.TrialTextSize.Height + this.texStrich.Height) * this.yScale), new Rectangle(0, 0, (int)this.TrialTextSize.Width, (int)this.TrialTextSize.Height), Color.White, 0, Vector2.Zero, this.yScale, SpriteEffects.None, 0);
            }

            if (gameState == GameState.Start)
                if (!loadagain && bOfferProbelauf)
                {
                    this.wantTrialRunYesNo.Draw(this.spriteBatch);
                }
                else
                {
                    this.Weiter.Draw(this.spriteBatch);
                }
        }

        /// <summary>
        /// Draws countdown copies of the practice text, each one row higher and textOffset further
        /// right, so the rows build up step by step.
        /// </summary>
        private void drawProbelauf(SpriteBatch spriteBatch)
        {
            this.IsMouseVisible = false;
            int textOffset = this.calculateTextOffset(daten.trialRun());

            for (int i = 0; i < countdown; i++)
            {
                if (!Daten.IsAsian)
                    spriteBatch.DrawString(this.fontAus, daten.trialRun(), new Vector2(i * textOffset, g.Viewport.Height - (1 + i) * this.fontAus.LineSpacing * this.yScale), Color.Black, 0, Vector2.Zero, this.yScale, SpriteEffects.None, 0);
                else
                    spriteBatch.Draw(this.TrialTexttexture, new Vector2(i * textOffset, g.Viewport.Height - (1 + i) * this.TrialTextTextSize.Height * this.yScale), new Rectangle(0, 0, (int)this.TrialTextTextSize.Width, (int)TrialTextTextSize.Height), Color.Black, 0, Vector2.Zero, this.yScale, SpriteEffects.None, 0);
            }

        }

        /// <summary>
        /// Question screen: an optional practice label and round and question info at the
        /// top-right, then the question text, the answer group and the X.
        /// </summary>
        private void drawFragen(SpriteBatch spriteBatch)
        {
            this.IsMouseVisible = true;
            string DebugInfo;
            int TopOfRadioButtons = 0;
            float SmallTextScale = 0.7f;

            // With an X button the info text starts below it, at 1.5 texture widths plus 5 pixels,
            // scaled.
            if (cf.fnisbit(daten.khar, 11))
                TopOfRadioButtons = (int)(((this.texAbbruch.Width * 1.5f) + 5) * this.yScale);
            else
                TopOfRadioButtons = 5;
            
            if (this.isTrialRun)
            {
                if (!Daten.IsAsian)
                {
                    spriteBatch.DrawString(this.menuFont, daten.trialRun(), new Vector2(g.Viewport.Width - ((int)((menuFont.MeasureString(daten.trialRun()).X + this.texAbbruch.Width / 2) * SmallTextScale * yScale)),
                        TopOfRadioButtons), Color.Black, 0, Vector2.Zero, this.yScale * SmallTextScale, SpriteEffects.None, 1);
                    TopOfRadioButtons += (int)(this.menuFont.LineSpacing * this.yScale * SmallTextScale);
                }
                else
                {
                    spriteBatch.Draw(this.Trialsmalltexture, new Vector2(g.Viewport.Width - ((int)((this.SmallTrialTextSize.Width + this.texAbbruch.Width / 2) * SmallTextScale * yScale)), TopOfRadioButtons), new Rectangle(0, 0, 200, 50), Color.Black, 0, Vector2.Zero, this.yScale * SmallTextScale, SpriteEffects.None, 0);
                    TopOfRadioButtons += (int)(this.SmallTrialTextSize.Height * this.yScale * SmallTextScale);
                }
            }
            

            // The Kmod flag 7 turns on the scene and question counters, such as "Scene: 2/3" and
            // "Question: 4/10".
            if (cf.fnisbit(daten.Kmod, 7))
            {
                if (!Daten.IsAsian)
                {
                    if (this.isTrialRun)
                        DebugInfo = daten.getScene() + ": " + this.aktiveRunde + "/" + this.anzahlProbe;
                    else
                        DebugInfo = daten.getScene() + ": " + this.aktiveRunde + "/" + this.anzahlRunden;
                    spriteBatch.DrawString(this.menuFont, DebugInfo, new Vector2(g.Viewport.Width - (int)(menuFont.MeasureString(DebugInfo).X + this.texAbbruch.Width / 2) * SmallTextScale * yScale, TopOfRadioButtons), Color.Black, 0, Vector2.Zero, this.yScale * SmallTextScale, SpriteEffects.None, 1);
                    DebugInfo = daten.getQuestion() + ": " + entities.Questions.QuestionRound + "/" + entities.Questions.QuestionSequence.Length;
                    spriteBatch.DrawString(this.menuFont, DebugInfo, new Vector2(g.Viewport.Width - (int)(menuFont.MeasureString(DebugInfo).X + this.texAbbruch.Width / 2) * SmallTextScale * yScale, TopOfRadioButtons + (int)(this.menuFont.LineSpacing * this.yScale * SmallTextScale)), Color.Black, 0, Vector2.Zero, this.yScale * SmallTextScale, SpriteEffects.None, 1);
                }
                else
                {
                    if (this.isTrialRun)
                        DebugInfo = ":" + this.aktiveRunde + "/" + this.anzahlProbe;
                    else
                        DebugInfo = ":" + this.aktiveRunde + "/" + this.anzahlRunden;
                    spriteBatch.Draw(this.Scenesmalltexture, new Vector2(g.Viewport.Width - (int)(this.SmallSceneTextSize.Width + this.menuFont.MeasureString(DebugInfo).X + this.texAbbruch.Width / 2) * SmallTextScale * yScale, TopOfRadioButtons), new Rectangle(0, 0, 200, 50), Color.Black, 0, Vector2.Zero, this.yScale * SmallTextScale, SpriteEffects.None, 1);
                    spriteBatch.DrawString(this.menuFont, DebugInfo, new Vector2(g.Viewport.Width - (int)(this.menuFont.MeasureString(DebugInfo).X + this.texAbbruch.Width / 2) * SmallTextScale * yScale, TopOfRadioButtons), Color.Black, 0, Vector2.Zero, this.yScale * SmallTextScale, SpriteEffects.None, 0);
                    DebugInfo = ":" + entities.Questions.QuestionRound + "/" + entities.Questions.QuestionSequence.Length;
                    spriteBatch.Draw(this.Questionsmalltexture, new Vector2(g.Viewport.Width - (int)(this.SmallQuestionTextSize.Width + this.menuFont.MeasureString(DebugInfo).X + this.texAbbruch.Width / 2) * SmallTextScale * yScale, TopOfRadioButtons + (int)(this.SmallSceneTextSize.Height * this.yScale * SmallTextScale)), new Rectangle(0, 0, 200, 50), Color.Black, 0, Vector2.Zero, this.yScale * SmallTextScale, SpriteEffects.None, 1);
                    spriteBatch.DrawString(this.menuFont, DebugInfo, new Vector2(g.Viewport.Width - (int)(this.menuFont.MeasureString(DebugInfo).X + this.texAbbruch.Width / 2) * SmallTextScale * yScale, TopOfRadioButtons + (int)(this.SmallSceneTextSize.Height * this.yScale * SmallTextScale)), Color.Black, 0, Vector2.Zero, this.yScale * SmallTextScale, SpriteEffects.None, 0);
                }
            }

            // Fragetexthöhe anpassen
            
            if (!Daten.IsAsian)
            {
                // Text wider than 90% of the back buffer is split at spaces into two lines; L2 is
                // not measured.
                if (menuFont.MeasureString(currentQuestion.Text).X * this.yScale > 0.9f * width)
                {
                    string L1 = "", L2 = "";
                    string[] splitFrage = currentQuestion.Text.Split(' ');
                    for (int i = 0; i < splitFrage.Length; i++)
                    {
                        // Each word goes to L1 while L1 plus that word still fits, otherwise to
                        // L2.
                        if (menuFont.MeasureString(L1 + splitFrage[i] + " ").X * this.yScale < 0.9f * width)
                        {
                            L1 = L1 + splitFrage[i] + " ";
                        }
                        else
                        {
                            L2 = L2 + splitFrage[i] + " ";
                        }
                    }

                    spriteBatch.DrawString(this.menuFont, L1, new Vector2((g.Viewport.Width - menuFont.MeasureString(L1).X * this.yScale) / 2, (isTrialRun ? this.menuFont.LineSpacing + 200 : 200) * this.yScale), Color.White, 0, Vector2.Zero, this.yScale, SpriteEffects.None, 0);
                    // L2 uses L1's width for its x, so both lines start at the same left edge.
                    spriteBatch.DrawString(this.menuFont, L2, new Vector2((g.Viewport.Width - menuFont.MeasureString(L1).X * this.yScale) / 2, (isTrialRun ? this.menuFont.LineSpacing * 2 + 200 : this.menuFont.LineSpacing + 200) * this.yScale), Color.White, 0, Vector2.Zero, this.yScale, SpriteEffects.None, 0);
                }
                else
                {
                    spriteBatch.DrawString(this.menuFont, currentQuestion.Text, new Vector2((g.Viewport.Width - menuFont.MeasureString(currentQuestion.Text).X * this.yScale) / 2, (isTrialRun ? this.menuFont.LineSpacing + 200 : 200) * this.yScale), Color.White, 0, Vector2.Zero, this.yScale, SpriteEffects.None, 0);
                }
            }
            else
            {
                // For Asian text the question is re-rendered on every frame.
                Font QuestionPngFontMedium = new Font("Arial Unicode MS", 22, FontStyle.Regular);
                // The texture of the last frame and the font are released, since this runs on
                // every frame.
                if (this.Questiontexture != null)
                    this.Questiontexture.Dispose();
                this.Questiontexture = RenderAsianText(currentQuestion.Text, new Size(1280, 80),QuestionPngFontMedium, Brushes.White);
                QuestionPngFontMedium.Dispose();
                this.QuestionTextSize = this.TextSize;
                float yScale;

                // A local yScale shadows the field; when the scaled text is wider than the back
                // buffer, it is shrunk so its width equals the back buffer width exactly.
                if (QuestionTextSize.Width * this.yScale > this.width)
                    yScale = width / QuestionTextSize.Width;
                else
                    yScale = this.yScale;

                spriteBatch.Draw(this.Questiontexture, new Vector2(g.Viewport.Width / 2 - (this.QuestionTextSize.Width * yScale) / 2, (this.isTrialRun ? this.SmallTrialTextSize.Height + 200: 200) * this.yScale), new Rectangle(0, 0, (int)this.QuestionTextSize.Width, (int)this.QuestionTextSize.Height), Color.White, 0, Vector2.Zero, yScale, SpriteEffects.None, 0);
                
            }
            fragenButton.Draw(this.spriteBatch);

            if (cf.fnisbit(daten.khar, 11))
                Abbruch.Draw(this.spriteBatch);
        }

        /// <summary>
        /// Post-practice screen: the continue question is drawn a tenth of the width from the left,
        /// then AfterTrial or Weiter, chosen by the same Tavs flag 0 as in updateProbelaufAbfrage.
        /// </summary>
        private void drawProbelaufMenu(SpriteBatch spriteBatch)
        {
            this.IsMouseVisible = true;
            if (!Daten.IsAsian)
                spriteBatch.DrawString(this.menuFont, daten.frageProbelaufFortsetzten(), new Vector2((g.Viewport.Width / 10), g.Viewport.Height / 4 + this.texStrich.Height), Color.White, 0, Vector2.Zero, this.yScale, SpriteEffects.None, 0);
            else
                spriteBatch.Draw(TrialContinueText, new Vector2((g.Viewport.Width / 10), g.Viewport.Height / 4 + this.texStrich.Height), new Rectangle (0,0,(int)this.TrialContinueTextSize.Width, (int)this.TrialContinueTextSize.Height), Color.White, 0, Vector2.Zero, this.yScale, SpriteEffects.None, 0);

            if (gameState == GameState.TrialRunQuestion && cf.fnisbit(daten.Tavs, 0))
                AfterTrial.Draw(spriteBatch);
            else if (gameState == GameState.TrialRunQuestion)
            {
                Weiter.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Centres "Scene n" on screen; in Bitcode mode it also shows the continue list and the
        /// mouse.
        /// </summary>
        private void drawSceneNumber(SpriteBatch spriteBatch)
        {
            this.IsMouseVisible = false;
            if (!Daten.IsAsian)
            {
                float x = (g.Viewport.Width - fontAus.MeasureString(daten.getScene() + " " + aktiveRunde).X * this.yScale);
                x /= 2;
                float y = (g.Viewport.Height - fontAus.LineSpacing * this.yScale);
                y /= 2;

                spriteBatch.DrawString(fontAus, daten.getScene() + " " + aktiveRunde, new Vector2(x, y), Color.White, 0, Vector2.Zero, this.yScale, SpriteEffects.None, 1);

                if (this.daten.Bitcode)
                {
                    IsMouseVisible = true;
                    this.SzeneWeiter.Draw(spriteBatch);
                }
            }
            else
            {
                // The Asian form centres a pre-rendered scene word plus the round number drawn
                // with fontAus right after it.
                float x = g.Viewport.Width / 2 - (SceneTextTextSize.Width + fontAus.MeasureString("" + aktiveRunde).X) * this.yScale / 2;
                float x1 = x + SceneTextTextSize.Width * this.yScale;
                float y = g.Viewport.Height / 2 - SceneTextTextSize.Height / 2.0f;
                float y1 = g.Viewport.Height / 2 - fontAus.LineSpacing * this.yScale / 2.0f;

                spriteBatch.Draw(SceneTexttexture, new Vector2(x,y), new Rectangle(0, 0, 300, 100), Color.White, 0, Vector2.Zero, this.yScale, SpriteEffects.None, 0);
                spriteBatch.DrawString(fontAus, ""+aktiveRunde, new Vector2(x1, y1), Color.White, 0, Vector2.Zero, this.yScale, SpriteEffects.None, 1);

                if (this.daten.Bitcode)
                {
                    IsMouseVisible = true;
                    this.SzeneWeiter.Draw(spriteBatch);
                }
            }
        }

        /// <summary>
        /// Overwrites the results file with either a "c" record (cancel) or a "g" record, an "e"
        /// line with Ncancel, and a line of comma-terminated points per round.
        /// </summary>
        private void WriteRDat(string strFilename)
        {
            // Write Log file (RQB Schilder Wald der Verkehrsregeln) in Syntax. Research Query = R
            IsMouseVisible = true;
            Mouse.SetCursor(MouseCursor.Wait);

            Encoding encoding;
            // The daten.isUnicode setting picks between UTF-16 and ASCII output.
            if (daten.isUnicode)
            {
                encoding = Encoding.Unicode;
            }
            else
            {
                encoding = Encoding.ASCII;
            }


            TextWriter tw = new StreamWriter(strFilename, false, encoding);


            // The invariant culture keeps a '.' decimal point whatever the system locale; "f6"
            // writes six decimals, so 75 becomes 75.000000.
            NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;

            if (canceled == true)
            {
                // A cancel during practice writes 0 finished rounds.
                if (isTrialRun)
                    Ncancel = 0;

                tw.Write("\"c\",");
                tw.Write(Ncancel.ToString("d", nfi));
                tw.Write(",");
                tw.Write(vty.ToString("d", nfi));
                tw.Write(",");
                tw.Write("\"" + strKkv + "\"");
                tw.Write(",");
                tw.Write(daten.kart.ToString("d", nfi));
                tw.Write(",");
                tw.Write(kabot.ToString("d", nfi));
                tw.Write(",");
                tw.Write(kused.ToString("d", nfi));
                tw.WriteLine("");
                // One entry is written per item in Question.getKontrolle; rounds never completed
                // write the -999 marker.
                for (int i = 0; i < Question.getKontrolle.Count; i++)
                {
                    tw.Write(points[i].ToString("d", nfi));
                    tw.Write(",");
                }
                tw.WriteLine("");
            }
            else
            {
                tw.Write("\"g\",");
                tw.Write(aw.ToString("f6", nfi));
                tw.Write(",");
                tw.Write(awh1.ToString("f6", nfi));
                tw.Write(",");
                tw.Write(awh2.ToString("f6", nfi));
                tw.Write(",");
                tw.Write(ts.ToString("f6", nfi));
                tw.Write(",");
                tw.Write(tk.ToString("f6", nfi));
                tw.Write(",");
                tw.Write(nr.ToString("d",nfi));
                tw.Write(",");
                tw.Write(fe.ToString("d", nfi));
                tw.Write(",");
                tw.Write(feh1.ToString("d", nfi));
                tw.Write(",");
                tw.Write(help.ToString("d", nfi));
                tw.Write(",");
                tw.Write(v1.ToString("d", nfi));
                tw.Write(",");
                tw.Write(v2.ToString("d", nfi));
                tw.Write(",");
                tw.Write(v3.ToString("d", nfi));
                tw.Write(",");
                tw.Write(z1.ToString("f6", nfi));
                tw.Write(",");
                tw.Write(z2.ToString("f6", nfi));
                tw.Write(",");
                tw.Write(z3.ToString("f6", nfi));
                tw.Write(",");
                tw.Write(N.ToString("d", nfi));
                tw.Write(",");
                tw.Write(vty.ToString("d", nfi));
                tw.Write(",");
                tw.Write("\""+this.strKkv+"\"");
                tw.Write(",");
                tw.Write(this.iss.ToString("d", nfi));
                tw.Write(",");
                tw.Write("\"\"");
                tw.Write(",");
                tw.Write(kabot.ToString("d", nfi));
                tw.Write(",");
                tw.Write(kused.ToString("d", nfi));
                tw.Write(",");
                tw.Write(daten.Kfb.ToString("d", nfi));
                tw.Write(",");
                tw.Write(daten.kart.ToString("d", nfi));
                tw.Write(",");
                tw.Write(kgw.ToString("d", nfi));
                tw.Write(",");
                tw.Write(kadap.ToString("d", nfi));
                tw.Write(",");
                tw.Write(v4.ToString("d", nfi));
                tw.Write(",");
                tw.Write(z4.ToString("f6", nfi));
                tw.WriteLine("");
                // Writes a line like "e",3 with the number of finished scored rounds.
                tw.Write("\"{0}\",{1:d}", "e", Ncancel);
                tw.WriteLine("");
                for (int i = 0; i < Question.getKontrolle.Count; i++)
                {
                    tw.Write(points[i].ToString("d", nfi));
                    tw.Write(",");
                }
                tw.WriteLine("");

            }

            tw.Flush();
            tw.Close();

            // Stops the Calculate state from writing the file a second time.
            geschrieben = true;
        }
        private void Endrechnung()
        {
        }
        /// <summary>
        /// Unicode mode passes two paths to CheckCustomer, while the other mode passes one path
        /// built from "CKON5" and csaPath entries; it sets bvalidLicence and returns the licence
        /// text without surrounding whitespace.
        /// </summary>
        private string ReadCustomer()
        {
            string strLicence;
            
            if (daten.isUnicode)
            {
                cogpack.CheckCustomer cu = new cogpack.CheckCustomer(daten.csaPath[9],daten.csaPath[0]);
                this.bvalidLicence = cu.ValidLicence;
                strLicence = cu.Licence.Trim();
            }
            else 
            {
                cogpack.CheckCustomer cu = new cogpack.CheckCustomer(daten.csaPath[9] + "CKON5" + daten.csaPath[15]);
                this.bvalidLicence = cu.ValidLicence;
                strLicence = cu.Licence.Trim();
            }
            return strLicence;
        }
        /// <summary>
        /// Averages the stored round fractions as percentages, overall and per half, skips rounds
        /// still at -999, and sets z4.
        /// </summary>
        private void berechnung()
        {
            v1 = nrh1;
            iss = cf.fntonum("b011000010111");
            float W1 = 0, W2 = 0, W3 = 0;
            // A cancelled round never stored its ew value, so it stays -999 and is left out of the
            // averages.
            for (int i = 0; i < this.aktiveRunde; i++)
            {
                if (this.ew[i] != -999)
                {
                    if (this.countaw == 0) this.aw = 0;
                    W1 += ew[i];
                    this.countaw++;

                    // With aktiveRunde 3 and ew 0.5, 0.75, 1.0 the boundary is (3+1)/2 = 2, so aw
                    // = 75, awh1 = 62.5 and awh2 = 100.
                    if (i < ((this.aktiveRunde + 1) / 2))
                    {
                        if (this.countawh1 == 0) this.awh1 = 0;
                        W2 += this.ew[i];
                        this.countawh1++;
                    }
                    else
                    {
                        if (this.countawh2 == 0) this.awh2 = 0;
                        W3 += ew[i];
                        this.countawh2++;
                    }
                }
            }
            if (this.countaw > 0)
                this.aw = W1 / this.countaw * 100;
            else
                this.aw = 0;

            if (this.countawh1 > 0)
                this.awh1 = W2 / this.countawh1 * 100;
            else
                this.awh1 = 0;

            if (this.countawh2 > 0)
                this.awh2 = W3 / this.countawh2 * 100;
            else
                this.awh2 = 0;

            if (this.NchoiceFragen > 0 && this.SumOfChoices > 0)
            {
                // Questions divided by answer options; 10 questions with 4 options each give 10 /
                // 40 = 0.25.
                this.z4 = (float)this.NchoiceFragen / this.SumOfChoices;
            }
            else
            {
                this.z4 = -999;
            }

            this.berechnet = true;
        }

        /// <summary>
        /// Draws antialiased text onto a bitmap of the given fixed size, stores the measured text
        /// size in TextSize, and returns a texture decoded from the bitmap's PNG form; text beyond
        /// the bitmap is cut off, while TextSize can still exceed it.
        /// </summary>
        private Texture2D RenderAsianText(string Text, Size BitmapSize, Font font, Brush brush)
        {
            MemoryStream memStream = new MemoryStream(256);
            Bitmap TextBitmap = new Bitmap(BitmapSize.Width, BitmapSize.Height);
            System.Drawing.Graphics graphicsTrialQuestion = System.Drawing.Graphics.FromImage(TextBitmap);

            graphicsTrialQuestion.TextRenderingHint = TextRenderingHint.AntiAlias;

            graphicsTrialQuestion.DrawString(Text, font, brush, 0, 0, StringFormat.GenericDefault);
            this.TextSize = graphicsTrialQuestion.MeasureString(Text, font);

            TextBitmap.Save(memStream, ImageFormat.Png);
            TextBitmap.Dispose();
            graphicsTrialQuestion.Dispose();

            return Texture2D.FromStream(GraphicsDevice, memStream);
        }
        /// <summary>
        /// Renders every fixed Asian-language label; it reads instruktionen, so ladeDateien fills
        /// those first, and each size is copied before the next call overwrites TextSize.
        /// </summary>
        private void RenderAsianText()
        {
            Font InstruPngFontMedium = new Font("Arial Unicode MS", 20, FontStyle.Regular);           
            Ueberschrifttexture = RenderAsianText(instruktionen[0], new Size(1280, 80), InstruPngFontMedium, Brushes.White);
            this.UeberschriftTextSize = this.TextSize;
            
            this.Instrutexture = RenderAsianText(instruktionen[1], new Size(1280, 500), InstruPngFontMedium, Brushes.White);
            this.InstruTextSize = this.TextSize;

            this.Trialtexture = RenderAsianText(instruktionen[2], new Size(1280, 80), InstruPngFontMedium, Brushes.White);
            this.TrialTextSize = this.TextSize;

            this.TrialContinueText = RenderAsianText(daten.frageProbelaufFortsetzten(), new Size(1280, 80), InstruPngFontMedium, Brushes.White);
            this.TrialContinueTextSize = this.TextSize;

            Font TrialTextPngFontMedium = new Font("Arial Unicode MS", 32, FontStyle.Regular);
            this.TrialTexttexture = RenderAsianText(daten.trialRun(), new Size(400, 100),TrialTextPngFontMedium, Brushes.Black);
            this.TrialTextTextSize = this.TextSize;

            Font ScenePngFontMedium = new Font("Arial Unicode MS", 22, FontStyle.Regular);
            this.SceneTexttexture = RenderAsianText(daten.getScene(), new Size(300, 100),ScenePngFontMedium, Brushes.White);
            this.SceneTextTextSize = this.TextSize;
            
            Font CommonSmallPngFontMedium = new Font("Arial Unicode MS", 17, FontStyle.Regular);
            this.Trialsmalltexture = RenderAsianText(daten.trialRun(), new Size(200, 50), CommonSmallPngFontMedium, Brushes.Black);
            this.SmallTrialTextSize = this.TextSize;
            this.Scenesmalltexture = RenderAsianText(daten.getScene(), new Size(200, 50), CommonSmallPngFontMedium, Brushes.Black);
            this.SmallSceneTextSize = this.TextSize;
            this.Questionsmalltexture = RenderAsianText(daten.getQuestion(), new Size(200, 50), CommonSmallPngFontMedium, Brushes.Black);
            this.SmallQuestionTextSize = this.TextSize;
        }

        /// <summary>
        /// These four helpers pass the value on with the current width or height and Daten.RefRes;
        /// drawMenu uses yScal for its side margins.
        /// </summary>
        private float xScaleFloat(float wert)
        {
          return cf.xScaleFloat(wert, width, Daten.RefRes);
        }
        private float yScaleFloat(float wert)
        {
          return cf.yScaleFloat(wert, height, Daten.RefRes);
        }
        private int xScal(int wert)
        {
          return cf.xScal(wert, width, Daten.RefRes);
        }
        private int yScal(int wert)
        {
          return cf.yScal(wert, height, Daten.RefRes);
        }

        // Lesen der Instrwav-Datei
        private string ReadInstrWav()
        {
            string path = daten.csaPath[9] + this.strInstrWav;
            if (!File.Exists(path))
                path = path + ".txt";

            try
            {
                // A Codepage of -1 lets StreamReader choose the encoding; otherwise the configured
                // code page is used.
                if (daten.Codepage == -1)
                {
                    this.file = new StreamReader(path);
                }
                else
                {
                    this.file = new StreamReader(path, System.Text.Encoding.GetEncoding(daten.Codepage));
                }

                string strwav = file.ReadLine();
                string strAus;
                // When the character five from the end is '_', three characters ending in that '_'
                // are taken; otherwise two, so "DEabcdCH.wav" yields "CH" plus the leading "DE".
                if (strwav.Substring(strwav.Length - 5, 1) == "_")
                    strAus = strwav.Substring(strwav.Length - 7, 3) + strwav.Substring(0, 2);
                else
                    strAus = strwav.Substring(strwav.Length - 6, 2) + strwav.Substring(0, 2);

                file.Close();
                return strAus;
            }
            catch (Exception e)
            {
                if (this.file != null)
                    this.file.Close();
                // Any read or parse failure closes the file and is rethrown with the original
                // exception in the message.
                throw new Exception("Error while reading INSTRWAV: " + e);
            }

        }
    }
}
