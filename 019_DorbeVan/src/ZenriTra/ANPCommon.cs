/*
 * Static helpers for code running inside AutoCAD or a compatible host: resolving folder and file
 * paths for resources, parsing user-typed numbers that may use a comma or a dot as the decimal
 * mark, showing warning and error boxes, and holding the layer names used by drawing code. Most
 * path properties build on ExecutingAssemblyFolderPath, which asks IsAutocad which host is
 * running, so each path is recomputed on every read rather than cached. The layer names are static
 * fields shared by the whole process, and those with setters can be renamed at run time so that
 * every later read sees the new value. GetImageGoogleId and GetBoxSize stand apart: one picks the
 * next free image number, the other a scaled sheet frame size.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Globalization;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;

namespace ZenriTra
{
    /// <summary>
    /// Every member is static, so the helpers are used without an instance, and the layer-name
    /// fields act as one process-wide set of values.
    /// </summary>
    class AnpCommon//classe di routines di utilità
    {
        public static bool IsAutocad
        {
            get
            {
                // True only when the host main window caption begins with "AU" or "Au"; the test
                // is case-sensitive, so a caption starting with "au" or any other text gives
                // false. The caption is read on every call, so the answer follows the current
                // window title.
                if (Autodesk.AutoCAD.ApplicationServices.Application.MainWindow.Text.StartsWith("AU") || Autodesk.AutoCAD.ApplicationServices.Application.MainWindow.Text.StartsWith("Au")) return true;
                return false;
            }
        }

        public static string ExecutingAssemblyFolderPath//percorso sulla cartella in cui risiede la dll
        {
            get
            {
                // Folder that holds this assembly, for example C:\Prog\Bin for
                // C:\Prog\Bin\plugin.dll.
                string SubFolder = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
                // Under the AutoCAD host the resources sit next to the dll. Under any other host
                // they sit one level up, so the same example returns C:\Prog instead. Every path
                // below that derives from this property moves with this choice.
                if (IsAutocad) return SubFolder;
                string MainFolder = Directory.GetParent(SubFolder).FullName;
                return MainFolder;
            }
        }
        public static string LocalFolderPath//percorso sulla cartella dati applicazione dell'utente
        {
            get
            {
                // Roaming application-data folder plus a fixed subfolder. It is created on the
                // first read if it is missing, so reading this property touches the file system,
                // and CreateDirectory can throw if the folder cannot be made.
                string csFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Analist Group";
                if (!Directory.Exists(csFolder)) Directory.CreateDirectory(csFolder);
                return csFolder;
            }
        }

        public static string ApplicationStartupPath//percorso sulla cartella in cui risiede il launcher
        {
            get
            {
                // Folder of the executable that started the process, which inside a CAD host is
                // the host's own folder, not the folder of this assembly.
                return System.Windows.Forms.Application.StartupPath;
            }
        }

        public static string ANTextWordPath//percorso sul formattatore di testo
        {
            get
            {
                // Resolved against the launching executable's folder. ANTextWordPathAcad resolves
                // the same relative path against ExecutingAssemblyFolderPath instead. Neither
                // property checks that the file exists.
                string path = System.IO.Path.Combine(ApplicationStartupPath, "BeldaLio", "BeldaLio.exe");
                return path;
            }
        }
        public static string ANTextWordPathAcad
        {
            get
            {
                // Same relative path as ANTextWordPath, but rooted at ExecutingAssemblyFolderPath,
                // so its base follows the IsAutocad choice.
                string path = System.IO.Path.Combine(ExecutingAssemblyFolderPath, "BeldaLio", "BeldaLio.exe");
                return path;
            }
        }

        public static string SubAssembliesFolderPath//percorso sulla cartella dei sotto assiemi
        {
            get
            {
                // Plain concatenation with a backslash. Unlike ReportTrianglesErrorPath, the
                // folder is not created here, so callers must handle a missing folder.
                string path = ExecutingAssemblyFolderPath + "\\SottoAssiemi";
                return path;
            }
        }
        public static string DWTFilePath//percorso sulla anls-proj.dwt
        {
            get
            {
                // Path only; no existence check is made on the template file.
                string path = ExecutingAssemblyFolderPath + "\\anls-proj.dwt";
                return path;
            }
        }
        public static string ReportTrianglesErrorPath//percorso sulla cartella per il rendiconto errori nella triangolazione google
        {
            get
            {
                string path = ExecutingAssemblyFolderPath + "\\Report";
                // Created on demand, so callers can write report files straight into the returned
                // folder.
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                return path;
            }
        }
        public static string AppXDataName//nome AppxData
        {
            get
            {
                // Constant with no setter, so every caller gets the same string.
                return "MELBELIX_P";
            }
        }
        public static string AutocadOEMName
        {
            get
            {
                // Fixed string, not derived from the running host; IsAutocad is the member that
                // inspects the real window caption.
                return "Melbelix";
            }
        }
        public static string FileGEPath
        {
            get
            {
                // Built from ExecutingAssemblyFolderPath like the other resource paths; nothing
                // checks that the file is present.
                return ExecutingAssemblyFolderPath + @"\sgeApp.htm";
            }
        }
        public static string FileCodeXML
        {
            get
            {
                // Same pattern as FileGEPath: a path only, with no existence check.
                return ExecutingAssemblyFolderPath + @"\codici.xml";
            }
        }

        public static bool IsNumeric(string csExpression, out double retNum)
        {
            // Parses with the en-US culture after turning every comma into a dot, so "1,5" and
            // "1.5" both give 1.5, and a comma is therefore always read as the decimal mark.
            // NumberStyles.Any also admits surrounding spaces, a sign, an exponent and a currency
            // symbol. A null csExpression throws at Replace before any parsing.
            CultureInfo culture = new CultureInfo("en-US");
            NumberFormatInfo format = culture.NumberFormat;
            
            //con tastiere inglesi al posto della virgola viene restituito punto
            //con tastiere italiane virgola Template Win7 (ok)
            //con tastiere italiane virgola Template Win10 (restituisce errore, non converto la virgola in punto)
            csExpression = csExpression.Replace(',','.');
            
            //aggiungo NumberStyles.Any altrimenti 1 viene convertito in 1.00
            bool bFlag = double.TryParse(System.Convert.ToString(csExpression), NumberStyles.Any, culture, out retNum);
            // On failure TryParse sets retNum to 0, so this flag is the only way to tell a failed
            // parse from a real zero.
            return bFlag;
        }

        public static bool IsNumeric(string csExpression)
        {
            // Same comma-to-dot normalisation and parse as the overload above, but only the
            // success flag is kept and the parsed number is dropped.
            CultureInfo culture = new CultureInfo("en-US");
            NumberFormatInfo format = culture.NumberFormat;
            
            //con tastiere inglesi al posto della virgola viene restituito punto
            //con tastiere italiane virgola Template Win7 (ok)
            //con tastiere italiane virgola Template Win10 (restituisce errore, non converto la virgola in punto)
            csExpression = csExpression.Replace(',', '.');

            // Overwritten by TryParse in every case; the initial value is never returned.
            double retNum = 0;            

            //aggiungo NumberStyles.Any altrimenti 1 viene convertito in 1.00
            bool bFlag = double.TryParse(System.Convert.ToString(csExpression), NumberStyles.Any, culture, out retNum);
            return bFlag;
        }
        public static double ConvertToDouble(string csExpression)
        {
            // Same parse again, but the success flag is ignored. Unparsable input such as "abc"
            // yields 0, exactly like "0", so call IsNumeric first when 0 is a meaningful value.
            CultureInfo culture = new CultureInfo("en-US");
            NumberFormatInfo format = culture.NumberFormat;

            //con tastiere inglesi al posto della virgola viene restituito punto
            //con tastiere italiane virgola Template Win7 (ok)
            //con tastiere italiane virgola Template Win10 (restituisce errore, non converto la virgola in punto)
            csExpression = csExpression.Replace(',', '.');

            double retNum = 0;

            //aggiungo NumberStyles.Any altrimenti 1 viene convertito in 1.00
            double.TryParse(System.Convert.ToString(csExpression), NumberStyles.Any, culture, out retNum);
            return retNum;
        }

        public static void AnpMessageWarning(string csText)
        { 
            // Modal box with an empty caption and a single OK button; it blocks the calling thread
            // until the user dismisses it.
            MessageBox.Show(csText,"",MessageBoxButtons.OK,MessageBoxIcon.Warning);
        }

        public static void AnpMessageError(string csText)
        {
            // Identical to AnpMessageWarning except for the error icon.
            MessageBox.Show(csText, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Default layer names for section drawings. Each is a static field shared by the whole
        /// process. Properties with a setter let code rename a layer at run time, and every later
        /// read, from any caller, returns the new name.
        /// </summary>
        static string m_cLayerSezioni = "ANP_SEZIONI";
        static string m_cLayerSezioniTerr = "ANP_SEZIONI_TERRENO";
        static string m_cLayerSezioniName = "ANP_SEZIONI_NOME";
        static string m_cLayerSezioniTracce = "ANP_SEZIONI_TRACCE";
        static string m_cLayerProfiliTracce = "ANP_PROFILI_TRACCE";
        static string m_cLayerSezioniTracceName = "ANP_SEZIONI_TRACCE_NOME";
        static string m_cLayerSezioniProiez = "ANP_SEZIONI_PROIEZ";
        static string m_cLayerSezioniQuot = "ANP_SEZIONI_QUOTATURE";
        static string m_cLayerSezioniBase = "ANP_SEZIONI_BASE";
        static string m_cLayerSezioniProj = "ANP_SEZIONI_PROGETTO";
        static string m_cLayerSubAssebbly = "ANP_SEZIONI_ELSTRADE";
        static string m_cLayerSezioniAsse = "ANP_SEZIONI_ASSE";
        static string m_cLayerSezioniAsseProj = "ANP_SEZIONI_ASSE_PROG";
        static string m_cLayerSezioniProgProiez = "ANP_SEZIONI_PROG_PROIEZ";
        static string m_cLayerSezioniProjBase = "ANP_SEZIONI_PROG_BASE";
        static string m_cLayerSezioniProgQuot = "ANP_SEZIONI_PROG_QUOTATURE";

        /// <summary>
        /// No setter, so code outside this class cannot change this name, and it keeps its initial
        /// value.
        /// </summary>
        public static string LayerSezioni
        {
            get
            {
                return m_cLayerSezioni;
            }
        }
        /// <summary>
        /// Writable: a value assigned here replaces the default for every later reader until it is
        /// set again or the process ends.
        /// </summary>
        public static string LayerSezioniTerr
        {
            get { return m_cLayerSezioniTerr; }
            set { m_cLayerSezioniTerr = value; }
        }
        public static string LayerSezioniName
        {
            get { return m_cLayerSezioniName; }
            set { m_cLayerSezioniName = value; }
        }
        public static string LayerSezioniTracce
        {
            get { return m_cLayerSezioniTracce; }
        }
        public static string LayerProfiliTracce
        {
            get { return m_cLayerProfiliTracce; }
            set { m_cLayerProfiliTracce = value; }
        }
        public static string LayerSezioniTracceName
        {
            get { return m_cLayerSezioniTracceName; }
        }
        public static string LayerSezioniProiez
        {
            get { return m_cLayerSezioniProiez; }
        }
        public static string LayerSezioniQuot 
        {
            get { return m_cLayerSezioniQuot; }
        }
        public static string LayerSezioniBase 
        {
            get { return m_cLayerSezioniBase; }
            set { m_cLayerSezioniBase = value; }
        }
        public static string LayerSezioniProj 
        {
            get { return m_cLayerSezioniProj; }
        }
        public static string LayerSubAssebbly
        {
            get { return m_cLayerSubAssebbly; }
            set { m_cLayerSubAssebbly = value; }
        }
        public static string LayerSezioniAsse 
        {
            get { return m_cLayerSezioniAsse; }
            set { m_cLayerSezioniAsse = value; }
        }
        public static string LayerSezioniAsseProj 
        {
            get { return m_cLayerSezioniAsseProj; }
            set { m_cLayerSezioniAsseProj = value; }
        }
        public static string LayerSezioniProgProiez 
        {
            get { return m_cLayerSezioniProgProiez; }
        }
        public static string LayerSezioniProjBase 
        {
            get { return m_cLayerSezioniProjBase; }
            set { m_cLayerSezioniProjBase = value; }
        }
        public static string LayerSezioniProgQuot 
        {
            get { return m_cLayerSezioniProgQuot; }
        }


        /// <summary>
        /// Default layer names for profile drawings. They follow the same rule as the section
        /// layers: the read-only ones keep their default, and a value set on a writable one applies
        /// to all later readers.
        /// </summary>
        static string m_cLayerProfiliTracc = "ANP_PROFILI_TRACCIATO";
        static string m_cLayerProfiliTracc2D = "ANP_PROFILI_TRACCIATO2D";
        static string m_cLayerProfili = "ANP_PROFILI";
        static string m_cLayerProfiliTerr = "ANP_PROFILI_TERRENO";
        static string m_cLayerProfiliBase = "ANP_PROFILI_BASE";
        static string m_cLayerProfiliQuot = "ANP_PROFILI_QUOTATURE";
        static string m_cLayerProfiliSectBase = "ANP_PROFILI_SEZ_BASE";
        static string m_cLayerProfiliSectQuot = "ANP_PROFILI_SEZ_QUOTATURE";
        static string m_cLayerProfiliProiez = "ANP_PROFILI_PROIEZ";
        static string m_cLayerProfiliProj = "ANP_PROFILI_PROGETTO";
        static string m_cLayerProfiliProgQuot = "ANP_PROFILI_PROG_QUOTATURE";
        static string m_cLayerProfiliProjBase = "ANP_PROFILI_PROG_BASE";
        static string m_cLayerProfiliProgProiez = "ANP_PROFILI_PROG_PROIEZ";
        static string m_cLayerProfiliPendenze = "ANP_PROFILI_PENDENZE";
        static string m_cLayerPicchettiPlan = "ANP_PROFILI_PICCHETTI";

        public static string LayerProfiliTracc
        {
            get
            {
                return m_cLayerProfiliTracc;
            }
            set
            {
                m_cLayerProfiliTracc = value;
            }
        }
        public static string LayerProfiliTracc2D
        {
            get
            {
                return m_cLayerProfiliTracc2D;
            }
            set
            {
                m_cLayerProfiliTracc2D = value;
            }
        }
        /// <summary>
        /// No setter, unlike most of the neighbouring profile layers, so this name always stays at
        /// its initial value.
        /// </summary>
        public static string LayerProfili
        {
            get
            {
                return m_cLayerProfili;
            }
        }
        public static string LayerProfiliTerr
        {
            get
            {
                return m_cLayerProfiliTerr;
            }
            set
            {
                m_cLayerProfiliTerr = value;
            }
        }
        public static string LayerProfiliBase
        {
            get
            {
                return m_cLayerProfiliBase;
            }
            set
            {
                m_cLayerProfiliBase = value;
            }
        }
        public static string LayerProfiliQuot
        {
            get
            {
                return m_cLayerProfiliQuot;
            }
        }
        public static string LayerProfiliSectBase
        {
            get
            {
                return m_cLayerProfiliSectBase;
            }
            set
            {
                m_cLayerProfiliSectBase = value;
            }
        }
        public static string LayerProfiliSectQuot
        {
            get
            {
                return m_cLayerProfiliSectQuot;
            }
            set
            {
                m_cLayerProfiliSectQuot = value;
            }
        }
        public static string LayerProfiliProiez
        {
            get
            {
                return m_cLayerProfiliProiez;
            }
        }
        public static string LayerProfiliProj
        {
            get
            {
                return m_cLayerProfiliProj;
            }
        }
        public static string LayerProfiliProgQuot
        {
            get
            {
                return m_cLayerProfiliProgQuot;
            }
        }
        public static string LayerProfiliProjBase
        {
            get
            {
                return m_cLayerProfiliProjBase;
            }
            set
            {
                m_cLayerProfiliProjBase = value;
            }
        }
        public static string LayerProfiliProgProiez
        {
            get
            {
                return m_cLayerProfiliProgProiez;
            }
        }
        public static string LayerProfiliPendenze
        {
            get
            {
                return m_cLayerProfiliPendenze;
            }
            set
            {
                m_cLayerProfiliPendenze = value;
            }
        }
        public static string LayerPicchettiPlan
        {
            get
            {
                return m_cLayerPicchettiPlan;
            }
            set
            {
                m_cLayerPicchettiPlan = value;
            }
        }
        /// <summary>
        /// Returns the smallest positive integer n for which no file named AN_GOOGLE_EARTH_IMG_n,
        /// with any extension, exists in the image folder under LocalFolderPath. For example, with
        /// _1.png, _2.jpg and _4.png present, 1 and 2 are taken and 3 is returned, which fills the
        /// gap instead of continuing after 4. An empty folder gives 1.
        /// </summary>
        public static int GetImageGoogleId()
        {
            // Creating the folder first lets Directory.GetFiles run on a fresh profile, where it
            // would otherwise throw for a missing directory.
            string csFolder = LocalFolderPath + "\\Melbelix\\GoogleImage";
            if (!Directory.Exists(csFolder)) Directory.CreateDirectory(csFolder);
            // The listing is taken once and the returned number is not reserved. The caller must
            // create the file before the next call for the index to move on.
            string[] csFiles = Directory.GetFiles(csFolder);
            int index = 1;
            // The loop always ends: at most csFiles.Length indices can match, so index never goes
            // beyond csFiles.Length + 1.
            while (true)
            {
                if (!ExistFileGooleImage(csFiles, index)) break;
                index++;
            }
            return index;
        }
        /// <summary>
        /// Linear scan that compares each file's name, without folder and extension, to the prefix
        /// plus the index. The == comparison is ordinal and case-sensitive, so
        /// AN_GOOGLE_EARTH_IMG_01 does not count as index 1, and neither does a name that differs
        /// only in letter case.
        /// </summary>
        private static bool ExistFileGooleImage(string[] csFiles, int index)
        {
            string csPart = "AN_GOOGLE_EARTH_IMG_" + index;
            foreach (string csFile in csFiles)
            {
                string csFileName = Path.GetFileNameWithoutExtension(csFile);
                if (csPart == csFileName) return true;
            }

            return false;
        }

        /// <summary>
        /// Default layer names for the remaining drawing groups. They follow the same shared-state
        /// rule as the section and profile layers: some names are read-only and the rest are
        /// writable.
        /// </summary>
        private static string m_csLayerSterro = "ANP_STERRO";
        private static string m_csLayerSterroBorder = "ANP_STERRO_BORDO";
        private static string m_csLayerRiporto = "ANP_RIPORTO";
        private static string m_csLayerRiportoBorder = "ANP_RIPORTO_BORDO";
        private static string m_csLayerStRipVincStart = "ANP_STERRO_RIPORTO_VINC_INIZIO";
        private static string m_csLayerStRipVincEnd = "ANP_STERRO_RIPORTO_VINC_FINE";
        private static string m_csLayerSuperfici = "ANP_SUPERFICI";
        private static string m_csLayerPointsProg = "ANP_PUNTI_PROGETTO";
        private static string m_csLayerPointsIntersez = "ANP_PUNTI_INTERSEZIONE";
        private static string m_csLayerBordoProg = "ANP_BORDO_PROGETTO";
        private static string m_csLayerCorridor = "ANP_STRADA_EL";
        private static string m_csLayerCorridorTerr = "ANP_STRADA_TERRENO";
        private static string m_csLayerCorridorPoly = "ANP_STRADA_POLILINEE";
        private static string m_csLayerProgress = "ANP_PROGRESSIVE";
        private static string m_csLayerIngombro = "ANP_INGOMBRO";
        private static string m_csLayerIngombroQuote = "ANP_INGOMBRO_QUOTE";
        private static string m_csLayerSpianamenti = "ANP_SPIANAMENTI";
        private static string m_csLayerGoogleImg = "ANP_GOOGLE_EARTH_IMG";
        private static string m_csLayerGooglePnts = "ANP_GOOGLE_EARTH_PNTS";
        private static string m_csLayerGoogleDtm = "ANP_GOOGLE_EARTH_DTM";
        private static string m_csLayerPunti = "ANP_PUNTI";
        private static string m_csLayerPuntiCode = "ANP_PUNTI_CODICE";
        private static string m_csLayerVolumi = "ANP_VOLUMI";
        /// <summary>
        /// LayerSterro and LayerRiporto have no setter while their border layers do, so the main
        /// layers keep fixed names even after the border layers are renamed.
        /// </summary>
        public static string LayerSterro
        {
            get
            {
                return m_csLayerSterro;
            }
        }
        public static string LayerSterroBorder
        {
            get
            {
                return m_csLayerSterroBorder;
            }
            set
            {
                m_csLayerSterroBorder = value;
            }
        }
        public static string LayerRiporto
        {
            get
            {
                return m_csLayerRiporto;
            }
        }
        public static string LayerRiportoBorder
        {
            get
            {
                return m_csLayerRiportoBorder;
            }
            set
            {
                m_csLayerRiportoBorder = value;
            }
        }
        public static string LayerStRipVincStart
        {
            get
            {
                return m_csLayerStRipVincStart;
            }
            set
            {
                m_csLayerStRipVincStart = value;
            }
        }
        public static string LayerStRipVincEnd
        {
            get
            {
                return m_csLayerStRipVincEnd;
            }
            set
            {
                m_csLayerStRipVincEnd = value;
            }
        }
        public static string LayerSuperfici
        {
            get
            {
                return m_csLayerSuperfici;
            }
            set
            {
                m_csLayerSuperfici = value;
            }
        }
        public static string LayerPointsProg
        {
            get
            {
                return m_csLayerPointsProg;
            }
        }
        public static string LayerPointsIntersez
        {
            get
            {
                return m_csLayerPointsIntersez;
            }
            set
            {
                m_csLayerPointsIntersez = value;
            }
        }
        public static string LayerBordoProg
        {
            get
            {
                return m_csLayerBordoProg;
            }
        }
        public static string LayerCorridor
        {
            get
            {
                return m_csLayerCorridor;
            }
        }
        public static string LayerCorridorTerr
        {
            get
            {
                return m_csLayerCorridorTerr;
            }
            set
            {
                m_csLayerCorridorTerr = value;
            }
        }
        public static string LayerCorridorPoly
        {
            get
            {
                return m_csLayerCorridorPoly;
            }
            set
            {
                m_csLayerCorridorPoly = value;
            }
        }
        public static string LayerProgressive
        {
            get
            {
                return m_csLayerProgress;
            }
        }
        public static string LayerIngombro
        {
            get
            {
                return m_csLayerIngombro;
            }
            set
            {
                m_csLayerIngombro = value;
            }
        }
        public static string LayerIngombroQuote
        {
            get
            {
                return m_csLayerIngombroQuote;
            }
            set
            {
                m_csLayerIngombroQuote = value;
            }
        }
        public static string LayerSpianamenti
        {
            get
            {
                return m_csLayerSpianamenti;
            }
            set
            {
                m_csLayerSpianamenti = value;
            }
        }
        public static string LayerGoogleImg
        {
            get
            {
                return m_csLayerGoogleImg;
            }
            set
            {
                m_csLayerGoogleImg = value;
            }
        }
        public static string LayerGooglePnts
        {
            get
            {
                return m_csLayerGooglePnts;
            }
            set
            {
                m_csLayerGooglePnts = value;
            }
        }
        public static string LayerGoogleDtm
        {
            get
            {
                return m_csLayerGoogleDtm;
            }
            set
            {
                m_csLayerGoogleDtm = value;
            }
        }
        public static string LayerPunti
        {
            get
            {
                return m_csLayerPunti;
            }
            set
            {
                m_csLayerPunti = value;
            }
        }
        public static string LayerPuntiCode
        {
            get
            {
                return m_csLayerPuntiCode;
            }
            set
            {
                m_csLayerPuntiCode = value;
            }
        }
        public static string LayerVolumi
        {
            get
            {
                return m_csLayerVolumi;
            }
            set
            {
                m_csLayerVolumi = value;
            }
        }

        /// <summary>
        /// Sets frame dimensions for a sheet chosen by index 0 to 4, with the long side as the
        /// width (landscape), then multiplies both by dScaleX. For example, index 3 with dScaleX 2
        /// gives width 840, height 594 and dWidthBoxInt 10.
        /// </summary>
        public static void GetBoxSize(int index, double dScaleX, out double dWidthBox, out double dHeightBox, out double dWidthBoxInt)
        {
            // Zeroed first so that an index outside 0..4 falls through every branch and leaves
            // width and height at 0, while dWidthBoxInt is still set below.
            dWidthBox = 0;
            dHeightBox = 0;
            //Array A0, A1, A2, A3, A4
            if (index == 0)//A0
            {
                // ISO 216 A-series sizes in millimetres; the height is the short side.
                dHeightBox = 841;
                dWidthBox = 1189;
            }
            else if (index == 1)//A1
            {
                dHeightBox = 594;
                dWidthBox = 841;
            }
            else if (index == 2)//A2
            {
                dHeightBox = 420;
                dWidthBox = 594;
            }
            else if (index == 3)//A3
            {
                dHeightBox = 297;
                dWidthBox = 420;
            }
            else if (index == 4)//A4
            {
                dHeightBox = 210;
                dWidthBox = 297;
            }
            // Both dimensions are scaled by the same factor, and dScaleX is used as given, so a
            // zero or negative scale yields zero or negative sizes.
            dWidthBox = dWidthBox * dScaleX;
            dHeightBox = dHeightBox * dScaleX;
            // Depends only on the scale, not on the sheet index: 5 times dScaleX.
            dWidthBoxInt = 5 * dScaleX;
        }
    }
}
