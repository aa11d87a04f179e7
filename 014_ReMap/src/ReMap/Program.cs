/*
 * Entry point of the AutoCAD extension. It registers commands that open a palette set with main,
 * tracker and help tabs and forward to those palettes' actions, and it reads reference points
 * stored as circles with XData on the coordinates layer. Setup is deferred: Initialize hooks the
 * first Idle event, which marks the add-in open and starts listening for new documents, so a REMAP
 * issued earlier is replayed when a document is created. Commands first run InitializePalette,
 * which fixes the thread culture, builds the palette set once and reloads coordinate data into
 * both palettes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using ZenriTra;
using System.Threading;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Internal;
using System.Globalization;
using System.Xml.Linq;
using ActivationKeyCode;

namespace ReMap
{
    public class Program : IExtensionApplication
    {
        /// <summary>
        /// Palette controls are created once at type initialization and shared by all commands;
        /// these same instances are added as tabs to the palette set.
        /// </summary>
        public static AnpPaletteMainUc           m_cMainPalette    = new AnpPaletteMainUc();
        public static AnpPaletteTrackerUc        m_cTrackerPalette = new AnpPaletteTrackerUc();

        static AnpPaletteHelpUc                 m_cHelpPalette = new AnpPaletteHelpUc();

        /// <summary>
        /// Null until the first InitializePalette call; once set, it marks that the tabs and the
        /// document event hooks have been set up.
        /// </summary>
        public static PaletteSet m_cPaletteSet = null;

        public static AnProgressBar  PROGRESSBAR = null;

        static TrGpsBabelMng m_cGpsMng = new TrGpsBabelMng();
        public static TrGpsBabelMng GpsMng
        {
            get { return m_cGpsMng; }
            set { m_cGpsMng = value; }
        }

        /// <summary>
        /// Set when REMAP runs before the first Idle event; DocumentManager_DocumentCreated
        /// consumes it to show the palette once a document exists.
        /// </summary>
        static bool m_bIsCommand = false;
        /// <summary>
        /// Becomes true on the first Idle event; until then REMAP only records the request instead
        /// of opening the palette.
        /// </summary>
        static bool m_bIsOpen = false;
        /// <summary>
        /// Built once during type initialization, so it holds the application, document and
        /// database active at that moment unless its public fields are reassigned.
        /// </summary>
        static AnDocument m_cDocument = new AnDocument();
        internal static AnDocument Document
        {
            get { return m_cDocument; }
        }

        static AnpWgsTrasf  m_cTrasf = new AnpWgsTrasf();
        public static AnpWgsTrasf GetTrasformer
        {
            get { return m_cTrasf; }
            set { m_cTrasf = value; }
        }

        static List<AnPuntoGps> m_cPuntiNotiList = new List<AnPuntoGps>();
        public static List<AnPuntoGps> PuntiNotiList
        {
            get { return m_cPuntiNotiList; }
            set { m_cPuntiNotiList = value; }
        }

        /// <summary>
        /// Only hooks Idle; the real setup happens in Application_Idle the first time AutoCAD goes
        /// idle.
        /// </summary>
        void Autodesk.AutoCAD.Runtime.IExtensionApplication.Initialize()
        {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle += new EventHandler(Application_Idle);
        }

        private void Application_Idle(object sender, EventArgs e)
        {
            try
            {
                // Unsubscribes first so this setup runs only once; removing a freshly created
                // delegate works because delegates compare equal by target and method.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle -= new EventHandler(Application_Idle);
                m_bIsOpen = true;
                // From here on, creating a document replays a REMAP request that was recorded
                // while the add-in was not yet open.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentCreated += new DocumentCollectionEventHandler(DocumentManager_DocumentCreated);
            }
            catch (System.Exception ex)
            {
                // Any failure in this one-time setup shows the message and then ends the whole
                // AutoCAD process with exit code 0.
                MessageBox.Show(ex.Message, "Remap");
                Environment.Exit(0);
            }

        }

        public void Terminate()
        {
        }


        /// <summary>
        /// Can be called repeatedly: the palette set and event hooks are created only on the first
        /// call, while culture and coordinate data are refreshed every time. Returns true on every
        /// path that completes.
        /// </summary>
        static bool InitializePalette()
        {
            // Runs before LoadData so numbers converted afterwards on this thread see the en-US
            // format fixed in InitializeLanguage.
            InitializeLanguage();

            if (m_cPaletteSet == null)
            {
                // The fixed GUID identifies this palette set to AutoCAD so its placement and state
                // can be kept between sessions.
                m_cPaletteSet = new PaletteSet("ReMap", new Guid("309912F5-E0EE-4b97-A059-FA908EE1D503"));
                m_cPaletteSet.Style = PaletteSetStyles.ShowPropertiesMenu | PaletteSetStyles.ShowAutoHideButton | PaletteSetStyles.ShowCloseButton | PaletteSetStyles.NameEditable;
                m_cPaletteSet.MinimumSize = new System.Drawing.Size(210, 462);
                // Tab order matters: Activate(0), Activate(1) and Activate(2) elsewhere select
                // main, tracker and help by this insertion index.
                m_cPaletteSet.Add("ReMap", m_cMainPalette);
                m_cPaletteSet.Add("Tracker", m_cTrackerPalette);
                m_cPaletteSet.Add(AnpCustomResource.m_lblInformation, m_cHelpPalette);
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentActivated += new DocumentCollectionEventHandler(DocumentManager_DocumentActivated);
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentDestroyed += new DocumentDestroyedEventHandler(DocumentManager_DocumentDestroyed);
                // ObjectErased is hooked only on the database active when the palette set is first
                // built; documents opened later are not subscribed here.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.ObjectErased += new ObjectErasedEventHandler(Database_ObjectErased);
            }

            // Runs on every call, so each command works with coordinate data freshly re-read.
            LoadData();

            return true;
        }

        static void LoadData()
        {
            LoadCoordinates();
            GcRepositoryMng.LoadOrigini();
        }

        //Verifica di licenza
        private static bool VerifyLicense()
        {
            try
            {
                AnlLicServiceSupp ALS = new AnlLicServiceSupp("2441", false);

                if (!ALS.IsEnabled("SOFTWARE\\Microsoft\\Windows\\REMP1.18Inch\\DataInst", "Software\\Melbelix Group\\RemapFor\\CurrentVersion"))
                {
                    ActivationKeyCode.ActivationFrm ACF = new ActivationFrm("2441", "ReMap For Autocad", "SOFTWARE\\Microsoft\\Windows\\REMP1.18Inch\\DataInst", "Software\\Melbelix Group\\RemapFor\\CurrentVersion", false, false, false);
                    ACF.ShowDialog();
                    if (!ACF.BValid)
                        return false;
                }
                return true;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Scans CIRCLE entities on the coordinates layer and returns the first whose SG_PUNTO
        /// XData equals nPoint as text; for example nPoint 2 matches "2" but not "02". With no
        /// match it returns false and ObjectId.Null.
        /// </summary>
        public static bool GetCircleObj(int nPoint, out ObjectId cObjId)
        {
            cObjId = ObjectId.Null;
            ObjectId[] cObjectIdArray;
            string csPunto;
            SgLayerMng cSgLayerMng = new SgLayerMng();

            cSgLayerMng.GetEntIdArrayFromLayer(SgCommon.SgLayerCoords, "CIRCLE", out cObjectIdArray);
            foreach (ObjectId cObjId1 in cObjectIdArray)
            {
                Document.Database.GetXData(cObjId1, SgCommon.AppXDataName, "SG_PUNTO", out csPunto);
                if (csPunto == nPoint.ToString())
                {
                    cObjId = cObjId1;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same lookup as GetCircleObj but over TEXT entities, so a point's label is found
        /// separately from its circle.
        /// </summary>
        public static bool GetTextObj(int nPoint, out ObjectId cObjId)
        {
            cObjId = ObjectId.Null;
            ObjectId[] cObjectIdArray;
            string csPunto;
            SgLayerMng cSgLayerMng = new SgLayerMng();

            cSgLayerMng.GetEntIdArrayFromLayer(SgCommon.SgLayerCoords, "TEXT", out cObjectIdArray);
            foreach (ObjectId cObjId1 in cObjectIdArray)
            {
                Document.Database.GetXData(cObjId1, SgCommon.AppXDataName, "SG_PUNTO", out csPunto);
                if (csPunto == nPoint.ToString())
                {
                    cObjId = cObjId1;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A circle counts as a coordinate point only when its SG_PUNTO XData is non-empty;
        /// otherwise it returns false before reading latitude and longitude, which then stay empty
        /// strings. On success those two may still be empty, which is why GetCoordinates checks
        /// them.
        /// </summary>
        public static bool GetCoordinata(ObjectId cCircleId, out string csPunto, out string csLat, out string csLong)
        {
            csLat = "";
            csLong = "";
            Document.Database.GetXData(cCircleId, SgCommon.AppXDataName, "SG_PUNTO", out csPunto);
            if (string.IsNullOrEmpty(csPunto))
                return false;

            Document.Database.GetXData(cCircleId, SgCommon.AppXDataName, "SG_LATITUDINE", out csLat);
            Document.Database.GetXData(cCircleId, SgCommon.AppXDataName, "SG_LONGITUDINE", out csLong);
            return true;
        }

        /// <summary>
        /// Adds the circle centre's X and Y taken from the entity itself; when the XData lookup
        /// fails both stay 0.
        /// </summary>
        public static bool GetCoordinata(ObjectId cCircleId, out string csPunto, out string csLat, out string csLong, out double dX, out double dY)
        {
            dX = 0;
            dY = 0;
            bool bResult = GetCoordinata(cCircleId, out csPunto, out csLat, out csLong);
            if (bResult == false)
                return false;

            DBObject cObj;
            SgPromptMng.GetEntityById(cCircleId, out cObj);
            Circle cCircle = cObj as Circle;
            dX = cCircle.Center.X;
            dY = cCircle.Center.Y;
            return true;
        }

        /// <summary>
        /// Before AutoCAD has gone idle, the request is only recorded and
        /// DocumentManager_DocumentCreated shows the palette later; otherwise the palette set is
        /// built or refreshed and the main tab, index 0, is activated.
        /// </summary>
        [CommandMethod("REMAP")]
        public static void CmdPalette()
        {
            if (m_bIsOpen == false)
            {
                m_bIsCommand = true;
                return;
            }
            InitializePalette();
            m_cPaletteSet.Visible = true;
            m_cPaletteSet.Activate(0);
        }

        /// <summary>
        /// Shows the help tab, index 2 by the order tabs are added in InitializePalette.
        /// </summary>
        [CommandMethod("REMAPINFO")]
        public static void CmdInfo()
        {
            if (!InitializePalette())
                return;
            m_cPaletteSet.Visible = true;
            m_cPaletteSet.Activate(2);
        }

        /// <summary>
        /// This command and REMAP_ESPORTA call the same export on the main palette; only the flag
        /// differs, true here and false there.
        /// </summary>
        [CommandMethod("REMAP_PUBBLICA")]
        public static void CmdPubblica()
        {
            if (!InitializePalette())
                return;

            m_cMainPalette.ExportGoogleEarth(true);
        }

        [CommandMethod("REMAP_ESPORTA")]
        public static void CmdExport()
        {
            if (!InitializePalette())
                return;

            m_cMainPalette.ExportGoogleEarth(false);
        }

        /// <summary>
        /// GPX import and export are handed to the main palette after InitializePalette has hosted
        /// and refreshed it.
        /// </summary>
        [CommandMethod("IMPORTA_FILEGPX")]
        public static void CmdImportGpx()
        {
            if (!InitializePalette())
                return;

            m_cMainPalette.ImportFileGpx();
        }

        [CommandMethod("ESPORTA_FILEGPX")]
        public static void CmdExportGpx()
        {
            if (!InitializePalette())
                return;

            m_cMainPalette.ExportFileGpx();
        }

        [CommandMethod("REMAP_SELPOINTS")]
        public static void CmdSelPoints()
        {
            if (!InitializePalette())
                return;

            m_cMainPalette.SelectPoints();
        }

        /// <summary>
        /// Tracker is tab index 1.
        /// </summary>
        [CommandMethod("TRACKER")]
        public static void CmdTracker()
        {
            if (!InitializePalette())
                return;
            m_cPaletteSet.Visible = true;
            m_cPaletteSet.Activate(1);
        }

        /// <summary>
        /// The TRACKER_START, _STOP, _POSITION, _COORD and _IMPORT commands each forward a single
        /// call to the tracker palette once InitializePalette has run.
        /// </summary>
        [CommandMethod("TRACKER_START")]
        public static void CmdTrackerStart()
        {
            if (!InitializePalette())
                return;
            m_cTrackerPalette.Start();
        }

        [CommandMethod("TRACKER_STOP")]
        public static void CmdTrackerStop()
        {
            if (!InitializePalette())
                return;
            m_cTrackerPalette.Stop();
        }

        [CommandMethod("TRACKER_POSITION")]
        public static void CmdTrackerPos()
        {
            if (!InitializePalette())
                return;
            m_cTrackerPalette.GpsPosition();
        }

        [CommandMethod("TRACKER_COORD")]
        public static void CmdTrackerCoord()
        {
            if (!InitializePalette())
                return;
            m_cTrackerPalette.GetCoordinate();
        }

        [CommandMethod("TRACKER_IMPORT")]
        public static void CmdTrackerImport()
        {
            if (!InitializePalette())
                return;
            m_cTrackerPalette.ImportFromGarmin();
        }

        static void Database_ObjectErased(object sender, ObjectErasedEventArgs e)
        {
            if (e.DBObject is Circle)
            {
                if (e.Erased)
                    return;

                string csPunto;
                string csLat;
                string csLong;
                bool bResult = GetCoordinata(e.DBObject.ObjectId, out csPunto, out csLat, out csLong);
                if (bResult == false)
                    return;
            }
        }

        public static void InitializeLanguage()
        {
            string CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture.ToString();
            CurrentUICulture = "en-US";

            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo(CurrentUICulture, false);
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = "";
            ci.NumberFormat.NumberDecimalDigits = 6;
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            System.Threading.Thread.CurrentThread.CurrentUICulture = ci;

            // Stores the culture name in user settings and writes them out on every call, that is
            // on every palette command.
            Properties.Settings.Default.g_csCurrentCulture = CurrentUICulture;
            Properties.Settings.Default.Save();

        }

        /// <summary>
        /// Consumes a pending REMAP request at most once: the flag is cleared before the palette is
        /// shown, so later documents do not reopen it.
        /// </summary>
        static void DocumentManager_DocumentCreated(object sender, DocumentCollectionEventArgs e)
        {
            if (m_bIsCommand)
            {
                m_bIsCommand = false;

                Program.InitializePalette();
                m_cPaletteSet.Visible = true;
                m_cPaletteSet.Activate(0);
            }
        }

        /// <summary>
        /// Hooked only once the palette set exists. It checks the document held by the shared
        /// AnDocument, reloads data through InitializePalette and re-enables both palettes that
        /// DocumentDestroyed disabled.
        /// </summary>
        static void DocumentManager_DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            Autodesk.AutoCAD.ApplicationServices.Document document = Document.ActiveDocument;
            if (document == null)
                return;
            Program.InitializePalette();
            m_cMainPalette.Enabled = true;
            m_cTrackerPalette.Enabled = true;
        }

        /// <summary>
        /// Disables the main and tracker palettes whenever any document is destroyed; the next
        /// activation enables them again.
        /// </summary>
        static void DocumentManager_DocumentDestroyed(object sender, DocumentDestroyedEventArgs e)
        {
            if (m_cPaletteSet != null)
            {
                m_cMainPalette.Enabled = false;
                m_cTrackerPalette.Enabled = false;
            }
        }

        static void ps_Load(object sender, PalettePersistEventArgs e)
        {
        }
        static void ps_Save(object sender, PalettePersistEventArgs e)
        {
        }

        /// <summary>
        /// Deletes circles and texts on the coordinates layer that carry a non-empty SG_PUNTO
        /// XData; other entities on that layer are left in place.
        /// </summary>
        public static void DeleteCoordinates()
        {
            ObjectId[] cObjectIdArray;
            SgLayerMng m_cSgLayerMng = new SgLayerMng();
            m_cSgLayerMng.GetEntIdArrayFromLayer(SgCommon.SgLayerCoords, "CIRCLE,TEXT", out cObjectIdArray);
            string csPunto;
            foreach (ObjectId objId in cObjectIdArray)
            {
                Document.Database.GetXData(objId, SgCommon.AppXDataName, "SG_PUNTO", out csPunto);
                if (String.IsNullOrEmpty(csPunto))
                {
                    continue;
                }
                AnpPromptMng.DeleteEntity(objId);
            }
        }

        /// <summary>
        /// Fills two slots shown in both palettes: point "1" goes to slot 1 and any other point
        /// number to slot 2, so with several such circles the last one scanned wins. Latitude and
        /// longitude strings are converted with AnpConvertAngle.DegToDms, and a slot never filled
        /// is passed as an empty string. Always returns true.
        /// </summary>
        public static bool LoadCoordinates()
        {
            ObjectId[] cObjectIdArray;
            SgLayerMng m_cSgLayerMng = new SgLayerMng();
            m_cSgLayerMng.GetEntIdArrayFromLayer(SgCommon.SgLayerCoords, "CIRCLE", out cObjectIdArray);
            string csPunto = "";
            string csLat;
            string csLong;
            string csLat1 = "";
            string csLong1 = "";
            string csLat2 = "";
            string csLong2 = "";
            foreach (ObjectId objId in cObjectIdArray)
            {
                bool bResult = GetCoordinata(objId, out csPunto, out csLat, out csLong);
                if (bResult == false)
                    continue;

                if (csPunto == "1")
                {
                    csLat1 = AnpConvertAngle.DegToDms(AnpUtil.ConvertToDouble(csLat));
                    csLong1 = AnpConvertAngle.DegToDms(AnpUtil.ConvertToDouble(csLong));
                }
                else
                {
                    csLat2 = AnpConvertAngle.DegToDms(AnpUtil.ConvertToDouble(csLat));
                    csLong2 = AnpConvertAngle.DegToDms(AnpUtil.ConvertToDouble(csLong));
                }
            }
            m_cMainPalette.SetGrigliaCoordinates(csLat1, csLong1, csLat2, csLong2);
            m_cTrackerPalette.SetGrigliaCoordinates(csLat1, csLong1, csLat2, csLong2);
            return true;
        }

        /// <summary>
        /// Collects reference points 1 and 2, with geographic values parsed from XData and drawing
        /// positions from the circle centres. Returns 0 when both are found, 1 when point 1 is
        /// missing even if point 2 is missing too, and 2 when only point 2 is missing. Ref
        /// arguments for a missing point keep the caller's values.
        /// </summary>
        public static int GetCoordinates(ref double dLat1, ref double dLong1, ref double dLat2, ref double dLong2,
             ref double dX1, ref double dY1, ref double dX2, ref double dY2)
        {
            bool bPoint1 = false;
            bool bPoint2 = false;

            ObjectId[] cObjectIdArray;
            SgLayerMng m_cSgLayerMng = new SgLayerMng();
            m_cSgLayerMng.GetEntIdArrayFromLayer(SgCommon.SgLayerCoords, "CIRCLE", out cObjectIdArray);
            string csPunto = "";
            string csLat;
            string csLong;
            double dLat;
            double dLong;
            foreach (ObjectId objId in cObjectIdArray)
            {
                // Here dLat and dLong receive the circle centre X and Y, not latitude and
                // longitude.
                bool bResult = GetCoordinata(objId, out csPunto, out csLat, out csLong, out dLat, out dLong);
                if (bResult == false)
                    continue;
                // A circle without both latitude and longitude is skipped, so its point counts as
                // missing in the return code.
                if (string.IsNullOrEmpty(csLat) || string.IsNullOrEmpty(csLong))
                    continue;

                // Point numbers other than "1" and "2" are ignored; if a number appears twice, the
                // circle scanned later overwrites the earlier one.
                if (csPunto == "1")
                {
                    bPoint1 = true;
                    dLat1 = System.Convert.ToDouble(csLat);
                    dLong1 = System.Convert.ToDouble(csLong);
                    dX1 = dLat;
                    dY1 = dLong;
                }
                else if (csPunto == "2")
                {
                    bPoint2 = true;
                    dLat2 = System.Convert.ToDouble(csLat);
                    dLong2 = System.Convert.ToDouble(csLong);
                    dX2 = dLat;
                    dY2 = dLong;
                }
            }
            if (bPoint1 == false)
                return 1;
            if (bPoint2 == false)
                return 2;
            return 0;
        }

    }
}
