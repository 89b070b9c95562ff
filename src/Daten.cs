/*
 * Loads the settings, texts and road data for one run of a sign test, mostly inside the
 * constructor. The constructor's steps depend on each other in a fixed order. The command line
 * gives the process name that CVOR needs, and CVOR fills csaPath, which gives the language folder
 * strInn. testUnicode probes the E-file in that folder, and the result fixes Codepage. Codepage
 * then drives how the PRB texts, E-file, instructions and road list are read. The E-file supplies
 * the sign-file and list-file names that getCountry and the road lookup need. Static members hold
 * road geometry shared by all instances; assigning setVerhältnis recomputes the road size and
 * angle.
 */
using System;
using System.Runtime.InteropServices;

using System.IO;
using System.Text;
using cogpack;
using Microsoft.Xna.Framework;


namespace Schilderwald
{
    class Daten
    {
        
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern uint MessageBox(IntPtr hWnd, String text, String caption, uint type);

        private StreamReader file;
        private string strProzess;
        private string strEdatei;
        private int k;
        private int ksc;
        private int maus;
        private int nn;
        private int nprob;
        private int xRes;
        private int yRes;
        private int iMchoiTimerInterval;
        private int tavs;
        private int kmod;
        private int kout;
        private int kva;
        private int kfmod;
        private double t1;
        private int vscan;
        private int vtast;       	
        private string strGXXTriple;
        private string strWavPfadUser;
        private string language;
        private int charset;          
        private string strMainFont;      
              
        private string strInn;             
        private string strPrb;
        private string strPrbw;
        private string strPrbe; 
        private string strJa;
        private string strNein;
        private string strRichtig;            
        private string strFalsch;   
        private string strWelvar;
        private string strBW;
            
        private string strWeiterCap;
        private string strWeiter;
        private string strWeiterKeys;               
        private string strInstruct;
        private string strInochmal;
        private string strStarteUeb;
        private string strOK;
        private string strEnter;
        private string ja1;                       
        private string nein1;   
        
        // .pal-Dateien
		private Vector3[] pal16;
		// Spielbereich (nach Kompensation um das Verhältnis der Strasse zu anderen Dingen)
        private static Vector2 auflösungStrasse;
		//  Mittelstreifen, wenn ich eine Kamera nach unten schauen lasse
        private static int roadCentre;
        private string[] road;     
	    private bool bitcode;
	 
       	/// <summary>
       	/// START_POS and END_POS are pixel points in an image of IMAGE_SIZE; dividing by IMAGE_SIZE
       	/// turns them into fractions, e.g. start X 112/527 ≈ 0.2125 and end Y 512/512 = 1, which
       	/// winkelRechner scales to the road resolution.
       	/// </summary>
       	private static Vector2 START_POS = new Vector2(112, 0);
		private static Vector2 IMAGE_SIZE = new Vector2(527, 512);
       	private static Vector2 END_POS = new Vector2(0, 512); 
        private static Vector2 auflösung = new Vector2();
		private static Vector2 refRes = new Vector2(800, 600);
        
        /// <summary>
        /// Stays 0 until setVerhältnis is assigned, because only that setter calls winkelRechner.
        /// </summary>
        private static float STRASSENWINKEL;
        private Random rnd;
        
		//Schrittweite
		//Straße bei (X-Auflösung / 2, Y-Auflösung /6) -> FIncr=12
		//Straße bei (X-Auflösung / 2, Y-Auflösung /6 * 5 ) -> FIncr=120
        private static int fIncr;
        private bool ausnahmelaender;
        private bool ausnahmelaenderohneSchild;
		
		private CommonFunctions cf = new CommonFunctions();
		
		/// <summary>
		/// ReadEdatei fills at most indices 0 to 5: index 1 is the scene, 2 the question, and 3 and
		/// 4 are the country exception texts.
		/// </summary>
		private string[] schld = new string[80];
		public int khar {
			get;
			set;
		}
		
		public string[] csaPath {
			get;
			set;
		}
		
		public Vector3[] pal64 {
			get;
			set;
		}

		public static int RoadCentre {
			get { return roadCentre;}
			set { roadCentre = value;}
		}
		
		public static Vector2 AuflösungStrasse {
			get {
				return auflösungStrasse;
			}
		}
        
		public static Vector2 Auflösung {
			get {
				return auflösung;
			}
			set {
				auflösung = value;
			}
		}
		
		/// <summary>
		/// Write-only; Auflösung must already be set, because the road width is auflösung.X times
		/// the value and the height is copied unchanged. For example, 800x600 with 0.5 gives
		/// 400x600, and the angle is then recomputed.
		/// </summary>
		public static float setVerhältnis {
			set {
				auflösungStrasse.X = auflösung.X * value;
				auflösungStrasse.Y = auflösung.Y;
				STRASSENWINKEL = winkelRechner();
			}

		}
		
		public static int Mittelstreifenposx {
			get;
			set;
		}

		/// <summary>
		/// Takes the angle of the line between the start and end points after scaling to
		/// auflösungStrasse. With 400x600: xAustand = 0.2125·400 − 0 ≈ 85, yAustand = 0 − 1·600 =
		/// −600, and |atan(85/−600)| ≈ 0.141 radians.
		/// </summary>
		private static float winkelRechner() {
			Vector2 prozentEndPos = new Vector2(1.0f / IMAGE_SIZE.X * END_POS.X, 1.0f / IMAGE_SIZE.Y * END_POS.Y);
			
			float xAustand = ProzentStartPos.X * auflösungStrasse.X - prozentEndPos.X * auflösungStrasse.X;
			float yAustand = ProzentStartPos.Y * auflösungStrasse.Y - prozentEndPos.Y * auflösungStrasse.Y;
			
			return (float)Math.Abs(Math.Atan(xAustand/yAustand));
		}
        public static int StartPosY {
        	get {return (int)START_POS.Y;}
        	
        }
        
        public static Vector2 ProzentStartPos {
        	get {
        		return new Vector2(1.0f / IMAGE_SIZE.X * START_POS.X, 1.0f / IMAGE_SIZE.Y * START_POS.Y);
        	}
        }
        
        public static float StrasenWinkel {
        	get {
	        	return STRASSENWINKEL;
        	}
        }
       
		public static Vector2 RefRes {
        	get { return refRes;}
        	
        }
		
		public bool isUnicode {
			get;
			set;
		}
		
		public static bool IsAsian {
			get;
			set;
		}
		
		private static bool nurUeberholverbotende = false;
		
		public static bool NurUeberholverbotende {
			get {
				return nurUeberholverbotende;
			}
		}
		
		private bool trafficRight = true;
		
		public bool TrafficRight {
			get {
				return trafficRight;
			}
		}
		
		
		public bool Ausnahmelaender {
			get {
				return ausnahmelaender;
			}
		}
		
		
		public bool AusnahmelaenderohneSchild {
			get {
				return ausnahmelaenderohneSchild;
			}
		}
		
		/// <summary>
		/// Clamps nn into 1..20, so 0 gives 1 and 35 gives 20; AnzahlProbe does the same for nprob.
		/// </summary>
		public int AnzahlGame {
			get {
				return Math.Max(1, Math.Min(nn, 20));
			}
		}
		
		public int AnzahlProbe {
			get {
				return Math.Max(1, Math.Min(nprob, 20));
			}
		}
				
        public Daten(string commandline)
        {          
        
        	// ReadCommandline must come first, since ReadCVOR opens its data with strProzess.
        	ReadCommandline(commandline);                     
            ReadCVOR();
            
			// language-Ton\language-GRAPHIC\strInn
			language = csaPath[15].ToLower();
			// IsAsian is static, so the last constructed instance decides it for all; only "kr"
			// and "jp" count, after lower-casing.
			if (language == "kr" || language == "jp") { 
				IsAsian = true;
			} else { 
				IsAsian = false;
			}
			
            // strInn must be set here, before testUnicode, which looks for the E-file in this
            // folder.
            strInn = csaPath[1] + language + "/";
            isUnicode = testUnicode();
            // The seed is t1 truncated to int, so equal t1 values give equal sequences of sign and
            // car counts.
            rnd = new Random((int)t1);

           /* Bitcode */
			Kfb = kfmod & 1564;
    
            // -1 marks Unicode mode: TXT2StringArray then uses Encoding.Unicode, and ReadEdatei
            // uses a StreamReader without an explicit encoding; otherwise code page 850 is used.
            if (isUnicode) {
            	Codepage = -1; 
            } else {
            	Codepage = 850;
            	
            }
            
     		// File charset-c
            ReadCharset();
     		// File ?engl-p.prb öä
            ReadPRB();

            /**********
             * BEGINN Strings aus Code Standardcharset indem e übergeben wird
             *********/
            
            // File js.txx Efiledatei
            string s = strInn + strEdatei;
            // Must run before getCountry and the road lookup, because it sets strSchFile, strLfile
            // and the schld exception texts.
            ReadEdatei(s, Codepage);
            // Contains is a substring test on the upper-cased exception text, not a match against
            // separate list entries. Reading getCountry also sets trafficRight as a side effect.
            ausnahmelaender = getAusnahmen().Contains(getCountry);
            ausnahmelaenderohneSchild = getAusnahmenohneStreckengebotschild().Contains(getCountry);
            
            nurUeberholverbotende = ausnahmelaender || ausnahmelaenderohneSchild;
            // File js??$.ins
             ReadInstructions(csaPath[9], Codepage);
            /**********
             * END Strings aus Code Standardcharset
             *********/
            bitcode = Convert.ToBoolean((kart & cf.fntonum("b001")));
            kabot |= cf.fntonum("b10000000"); 
            
            // US-Map nutzen "*_US.LST"
            if (getCountry.ToUpper().Equals("US") && File.Exists(strInn + strLfile.ToUpper().Replace(".LST", "_US.LST"))) {
            	strLfile = strLfile.ToUpper().Replace(".LST", "_US.LST");
            }
            
			// LstDatei. Straßennetz einlesen
            s = strInn + strLfile;
            // road stays null if neither the name nor the name plus ".txt" exists.
            road = TXT2StringArray(s);
        }

        /// <summary>
        /// Uses the same encoding choice as the rest of the class, retries with ".txt" appended,
        /// and returns null rather than throwing when neither path exists.
        /// </summary>
        string[] TXT2StringArray(string FullPath) {
            System.Text.Encoding e;
            if (isUnicode) {
                e = System.Text.Encoding.Unicode;
            	
            } else {
            	e = System.Text.Encoding.GetEncoding(Codepage);
            }
			string[] csa = null;
			
			if (!File.Exists(FullPath)) {
				FullPath = FullPath + ".txt";
			}
			
            if (File.Exists(FullPath)) {
                 csa = File.ReadAllLines(FullPath, e);
            }
			
			return csa;
		}
				        
        public string[] RoadLst {
        	get {
        		return road;
        	}
        }
        
        /// <summary>
        /// Takes the text between the first "_" and the first ".", e.g. "sch_de.lst" gives "DE". A
        /// code of "X" is replaced by characters 2–3 of strGXXTriple. Each read also resets
        /// trafficRight.
        /// </summary>
        public string getCountry {
			get {
				string country = strSchFile.Substring(strSchFile.IndexOf("_") + 1, strSchFile.IndexOf(".") - (strSchFile.IndexOf("_") + 1)).ToUpper();
				
				if (country.Equals("X")) {
					country = strGXXTriple.Substring(2, 2).ToUpper();
				}
				
				testTrafficRight(country);
				return country;
			}
        }
        
        private void testTrafficRight(string country) {
        	// Only AU, JP and UK switch to left-hand traffic; every other code sets it back to
        	// true.
        	if (country.Equals("AU") || country.Equals("JP") || country.Equals("UK")) {
        		trafficRight = false;
        	} else {
        		trafficRight = true;
        	}
        }
        
        public string getInstructionen {
        	get {
        		return instruText;
        	}
        }  
        
        /// <summary>
        /// Returns a value from min to max inclusive when max ≥ min; e.g. 2 and 5 give 2..5. When
        /// max &lt; min, Next(min, min) yields min and Math.Min cuts it to max, so 6 and 3 give 3.
        /// </summary>
        public int numberOfSigns() {
        	int min = nMinSign;
			int max = nMaxSign;
	
			return Math.Min(rnd.Next(min, Math.Max(max+1, min)), max);
        }   
        /// <summary>
        /// The argument is ignored; the result lies from 0 up to one below the smaller of nMaxKfz
        /// and nMaxSign, and a limit of 0 gives 0.
        /// </summary>
        public int numberOfCars(int schilder) {
			return rnd.Next(0, Math.Min(nMaxKfz, nMaxSign));
        }
        public string getScene() {
			return schld[1];
        }
        public string getWrong() {
			return strFalsch;
        }
        public string getRight() {
			return strRichtig;
        }
        public string getQuestion() {
			return schld[2];
        }
        
        /* 
         *Ausnahmen, die nur für Mittel und Hochgeschwindigkeitsstraßen gilt,
         */
        public string getAusnahmen() {
			return schld[3].ToUpper();
        }
        
        /* 
         *Ausnahmen, die für alle Formen der Geschwindigkeitsbeschränkung gilt
         */
        public string getAusnahmenohneStreckengebotschild() {
            return schld[4].ToUpper();
        }

		protected void ReadCommandline(string commandline) {
			Commandline cmdl = new Commandline(commandline);
			
			strProzess = cmdl.strProzess;
			strEdatei = cmdl.strEdatei;
			// Stops construction early, since every later step needs the E-file name.
			if (strEdatei.Length == 0) {throw new Exception("Edatei wurde nicht übergeben.");}
			k = cmdl.k;
			ksc = cmdl.ksc;
			maus = cmdl.maus;
			nn = cmdl.nn;
			nprob = cmdl.nprob;	
		}

		protected void ReadCVOR() {
			// Copies the screen size, mode values, timing seed t1, the path table csaPath and the
			// audio path out of the CVOR settings into this instance.
			CVOR cvor = new CVOR(strProzess);
			xRes = cvor.xRes;
			yRes = cvor.yRes;
			khar = cvor.khar;
			iMchoiTimerInterval = cvor.iMchoiTimerInterval;
			tavs = cvor.tavs;
			kmod = cvor.kmod;
			kout = cvor.kout;
			kva = cvor.kva;
			kfmod = cvor.kfmod;
			t1 = cvor.t1;
			vscan = cvor.vscan; 
			vtast = cvor.vtast;      	
			csaPath = cvor.csaPath;
			strGXXTriple = cvor.strGXXTriple;
			strWavPfadUser = cvor.strWavPfadUser;
		}
		
		protected void ReadCharset() {
			// Reads the charset number and main font for the language in csaPath[15] from the
			// folder in csaPath[0].
			Charset cs = new Charset(csaPath[0], csaPath[15]);
			charset = cs._charset;          
			strMainFont = cs.strMainFont;

		}
		
		protected void ReadPRB() {
			// Uses Codepage, so it must run after the Unicode check has set it.
			PRB prb = new PRB(strInn, Codepage);
			strPrb = prb.strPrb;
			strPrbw = prb.strPrbw;
			strPrbe = prb.strPrbe; 
			strJa = prb.strJa;
			strNein = prb.strNein;
			strRichtig = prb.strRichtig;            
			strFalsch = prb.strFalsch;   
			strWelvar = prb.strWelvar;
			strBW = prb.strBW;
			
			strWeiterCap = prb.strWeiterCaption;
			strWeiter = prb.strWeiter;
			strWeiterKeys = prb.strWeiterKeys;               
			strInstruct = prb.strInstruct;
			strInochmal = prb.strInochmal;
			strStarteUeb = prb.strStarteUeb;
			strOK = prb.strOK;
			strEnter = prb.strEnter;

		}
		
		protected void Read_PAL64() {
			// Loads the "stdvga64" palette from the folder in csaPath[0]; Read_PAL16 loads
			// "stdvga16" into pal16 the same way.
			PAL64 pal = new PAL64(csaPath[0], "stdvga64");
			pal64 = pal.Pal64;
		}
		
		protected void Read_PAL16() {
			PAL64 pal = new PAL64(csaPath[0], "stdvga16");
			pal16 = pal.Pal16;
		}
		

		/* liest EDatei und gleich auch die restlichen Dinge*/
        private void ReadEdatei(string Edatei, int codepage = -1)	{                     
            string line;
            string[] texts;  
            string efp;
            
            efp = Edatei;
            
            if (!File.Exists(Edatei)) {
				efp = efp + ".txt";
			}

            
            try {               
                if (codepage == -1) { 
                	file = new StreamReader(efp);	
                } else {
               		file = new StreamReader(efp, Encoding.GetEncoding(codepage));             		
                } 
                
                // cf.Lweg returning false is treated as running past the end of the file.
                if (!cf.Lweg(file, 2)) throw new Exception ("MAIN:input past end:");
                
                // A line starting with "**" ends the text block early and stores a single space in
                // its slot. A missing line makes line null, so StartsWith throws and the load
                // fails as "efile error".
                for (int i = 0; i <= 5; i++) {    
					line = file.ReadLine();
					if (line.StartsWith("**")) {
						schld.SetValue(" ", i);
						break;		
					} else {
						schld.SetValue(line.Trim(new char[]{'"'}), i);
					}
                }
                
                // With ksc = 1 the loop body never runs; with ksc = 3 it skips two blocks of 3
                // lines each.
                for (int i = 2; i <= ksc; i++) {
                    if(! cf.Lweg(file,3)) {throw new Exception ("MAIN:input past end:"); }
                }
                cf.Lweg(file, 1);
                line = file.ReadLine(); 
                // A line with fewer than 8 fields or a non-numeric number field throws here and
                // ends up as "efile error".
                texts = line.Split(new char[]{','});
                strKart = texts[0];
                delay   = Convert.ToInt64(texts[1]);
                nMinSign = Convert.ToInt32(texts[2]);
                nMaxSign = Convert.ToInt32(texts[3]);
                nMaxKfz = Convert.ToInt32(texts[4]);
                strSchFile = texts[5];
                strLfile = texts[6];
                fIncr = Convert.ToInt32(texts[7]);
              
                kart = cf.fntonum(strKart);		

            } catch (Exception) {
                throw new Exception("efile error"); 
            } finally {
                // Closes the reader whether or not the parse succeeded.
                if (file != null) file.Close();
            }

            
	}
        
        /// <summary>
        /// The constructor passes csaPath[9] and the same Codepage, so the instructions use the
        /// E-file's encoding.
        /// </summary>
        private void ReadInstructions(string path, int cp = -1) {
        	Instruction ins = new Instruction(path, cp);
			instruUeberschrift = ins.Ueberschrift;
			instruText = ins.InstruText;
        }
        

        
        /// <summary>
        /// Returns false when the E-file exists without an extension. If only the ".txt" file
        /// exists, one character is read so the reader settles its detected encoding, and only an
        /// encoding named "Unicode" passes; anything else throws. If neither file exists, it also
        /// throws.
        /// </summary>
        public  bool testUnicode() {
	 
        	if (!File.Exists(strInn + strEdatei) && File.Exists(strInn + strEdatei + ".txt")) {
				/* file wird zum lesen geöffnet wg. enumerate */
				StreamReader fileIfUnico = new StreamReader(strInn + strEdatei + ".txt");
				/* lesen */
	           	fileIfUnico.Read();
	           	
	           	if (fileIfUnico.CurrentEncoding.EncodingName == "Unicode") {
	           		fileIfUnico.Close();
	           		return true; 
	           	} else {
	           		fileIfUnico.Close();
	            	throw new Exception("wrong encoding in Efile");	         
	            }
        	} else if (File.Exists(strInn + strEdatei)) {
         		return false;
         	} else {
                throw new Exception("Edatei not found.");	         
            }

        }
		
		
        public int XRes {
    		get {
    			return xRes;
    		}
    		
    		set {
    			xRes = value;
    		}
    	}
        public int YRes {
    		get {
    			return yRes;
    		}
    		
    		set {
    			yRes = value;
    		}
    	}

        public int Vscan {
        	get {
        		return vscan;
        	}
        }
        
        public int Vtast {
        	get {
        		return vtast;
        	}
        }

        
        public bool Bitcode {
        	get {
        		return bitcode ;
        		
        	}
        	
        }
		
		
		public string trialRun() {
            return strPrb;
        }
		
		public string frageProbelauf() {
            return " " + strPrbw;
        }
		        
        public string ja() {
        	return strJa;
        }
        
        public string nein() {
        	return strNein;
        }
        
        public string frageProbelaufFortsetzten()
        {
            return" "+ strPrbe;
        }
        
             
        /// <summary>
        /// Static, so every instance shares it and each ReadEdatei overwrites it.
        /// </summary>
        public static string strKart {
        	get;
        	set;
        }

        public long delay {
        	get;
        	set;
        }

        public int nMinSign {
        	get;
        	set;
        }

        public int nMaxSign {
        	get;
        	set;
        }

        public int nMaxKfz {
        	get;
        	set;
        }

        public string strSchFile{
        	get;
        	set;
        }

        public string strLfile {
        	get;
        	set;
        }

        /// <summary>
        /// Rounds the raw step times yScal; e.g. 12 with yScal 1.5 gives 18. yScal is 0 until it is
        /// set, so FIncr reads 0 until then. The setter stores the unscaled value in the shared
        /// static field.
        /// </summary>
        public int FIncr {
        	get {
        		return (int)Math.Round(fIncr * yScal);
        	}
        	
        	set {
        		fIncr = value;
        	}
        }

        public long Kabot {
        	get{
        		return kabot;
        	}
        }

        public string strInstru {
        	get;
        	set;
        }
        
        public string weiter 
        {
        	get {
        		return strWeiter;
        	}
      	}
        
       	public string strWeiterCaption {
       		get {
           		return strWeiterCap;
       		}
        }
        
      	public string ok {
      		get{
      			return strOK;
      		}
      	}
       
      	public string Instrunochmal {
      		get{
      			return strInochmal;
      		}
      	}
       
        public string starteUebung {
        	get{
        		return strStarteUeb;
        	}
        }
        
    	public long kart { get; set;}
    	public long kabot { get; set;}

        public float yScal { get; set;}

        public string instruUeberschrift {
        	get;
        	set;
        }
        
        public string instruText {
        	get;
        	set;
        }
        
        public int Kfb {
        	set;
        	get;
        }
        
        public int Kmod {
        	get {
        		return kmod;
        	}
        }
        
        public int Tavs {
        	get{
        		return tavs;
        	}
        }
        
        
        /// <summary>
        /// A fixed value of 5, not read from any file.
        /// </summary>
        public int Countdown {
        	get{
        		return 5;
        	}
        }
        
        public int Codepage {
        	set;
        	get;
        }
    }
}
