using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using ZenriTra;

namespace DorbeVan
{
    /// <summary>
    /// Il plug-in: the palette set (categories and records, help), the active drawing, the database manager
    /// and its current layer (SQLite or Access), the progress bar and the WGS transformer shared by the
    /// dialogs and managers. DORBEVAN shows the palette, DORBEVANINFO its help page.
    /// </summary>
    public class Program : IExtensionApplication
    {
        public static SgPaletteMainUc m_cMainPalette = new SgPaletteMainUc();
        static SgPaletteHelpUc m_cHelpPalette = new SgPaletteHelpUc();
        public static PaletteSet m_cPaletteSet = null;

        private static readonly SgDocument m_cDocument = new SgDocument();
        private static readonly SgDBMngr m_cDBMng = new SgDBMngr();
        private static AnpWgsTrasf m_cTrasformer = new AnpWgsTrasf();

        internal static SgDocument Document
        {
            get { return m_cDocument; }
        }

        public static SgDBMngr GetDBMng
        {
            get { return m_cDBMng; }
        }

        /// <summary>The manager of the linked database's type.</summary>
        public static IDBWrapper GetDBLayer
        {
            get { return m_cDBMng.GetDBLayer; }
        }

        /// <summary>The progress bar of the running operation (set by who starts it).</summary>
        public static SgProgressBar PROGRESSBAR = null;

        public static AnpWgsTrasf GetTrasformer
        {
            get { return m_cTrasformer; }
            set { m_cTrasformer = value; }
        }

        void IExtensionApplication.Initialize()
        {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentDestroyed += DocumentManager_DocumentDestroyed;
        }

        void IExtensionApplication.Terminate()
        {
        }

        private static void DocumentManager_DocumentDestroyed(object sender, DocumentDestroyedEventArgs e)
        {
            DocumentCollection cDocs = sender as DocumentCollection;
            m_cDocument.DocumentDestroyed = cDocs == null || cDocs.MdiActiveDocument == null;
        }

        /// <summary>The palette set is made on the first call; the categories are read again on every call.</summary>
        static bool InitializePalette()
        {
            InitializeLanguage();
            if (m_cPaletteSet == null)
            {
                m_cPaletteSet = new PaletteSet("DorbeVan", new Guid("8C6E2B1A-5D37-4F0B-9E21-3A9B7C4D2E10"));
                m_cPaletteSet.Style = PaletteSetStyles.ShowPropertiesMenu | PaletteSetStyles.ShowAutoHideButton | PaletteSetStyles.ShowCloseButton;
                m_cPaletteSet.MinimumSize = new System.Drawing.Size(210, 462);
                // Tab order fixes the Activate indexes: 0 the categories, 1 the help.
                m_cPaletteSet.Add("DorbeVan", m_cMainPalette);
                m_cPaletteSet.Add("Info", m_cHelpPalette);
            }
            return m_cMainPalette.LoadTables();
        }

        [CommandMethod("DORBEVAN")]
        public static void CmdPalette()
        {
            InitializePalette();
            m_cPaletteSet.Visible = true;
            m_cPaletteSet.Activate(0);
        }

        [CommandMethod("DORBEVANINFO")]
        public static void CmdInfo()
        {
            InitializePalette();
            m_cPaletteSet.Visible = true;
            m_cPaletteSet.Activate(1);
        }

        /// <summary>
        /// Numbers are always written with "." as decimal separator, no grouping and 6 decimals, whatever the
        /// system culture, so values stored in the database and in the drawing read back alike.
        /// </summary>
        public static void InitializeLanguage()
        {
            var ci = new System.Globalization.CultureInfo("en-US", false);
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = "";
            ci.NumberFormat.NumberDecimalDigits = 6;
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
        }

        /// <summary>The first circle on the coordinates layer whose SG_PUNTO is nPoint; false and Null when none.</summary>
        public static bool GetCircleCoord(int nPoint, out ObjectId cObjId)
        {
            cObjId = ObjectId.Null;
            ObjectId[] cObjectIdArray;
            string csPunto;
            var cSgLayerMng = new SgLayerMng();
            if (!cSgLayerMng.GetEntIdArrayFromLayer(SgCommon.SgLayerCoords, "CIRCLE", out cObjectIdArray) || cObjectIdArray == null)
                return false;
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
        /// The point number (SG_PUNTO), latitude and longitude stored on a coordinate circle, and its centre;
        /// false when the circle has no point number.
        /// </summary>
        public static bool GetCoordinata(ObjectId cCircleId, out string csPunto, out string csLat, out string csLong, out double dX, out double dY)
        {
            csLat = "";
            csLong = "";
            dX = 0;
            dY = 0;
            Document.Database.GetXData(cCircleId, SgCommon.AppXDataName, "SG_PUNTO", out csPunto);
            if (string.IsNullOrEmpty(csPunto))
                return false;
            Document.Database.GetXData(cCircleId, SgCommon.AppXDataName, "SG_LATITUDINE", out csLat);
            Document.Database.GetXData(cCircleId, SgCommon.AppXDataName, "SG_LONGITUDINE", out csLong);

            DBObject cObj;
            SgPromptMng2.GetEntityById(cCircleId, out cObj);
            var cCircle = cObj as Circle;
            if (cCircle == null)
                return false;
            dX = cCircle.Center.X;
            dY = cCircle.Center.Y;
            return true;
        }
    }
}
