/*
 * Hosts a web page in a WinForms dialog and talks to it in both directions: menu checkmarks and
 * the location box are sent to page functions through InvokeScript, and the page calls back
 * geReady or geFailed through the scripting object set on Load. The geIsReady flag, set only by
 * geReady, gates most calls into the page. Export reads the dialog settings and runs
 * InportGoogleSurface, which waits for the view to finish streaming and reduces the view to
 * terrain. It then builds a local frame from two edge points, samples a grid of points into an
 * AutoCAD layer, and registers model and surface data through SaveSurface. GetLatLongAlt parses
 * every pipe-separated coordinate reply the page returns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public partial class AnpGoogleEarthDlg : Form
    {
        /// <summary>
        /// Set to true only in geReady, which the page calls; it is never reset. While false, the
        /// invoke helpers and FindLocation return without touching the page.
        /// </summary>
        private bool geIsReady;

        public AnpGoogleEarthDlg()
        {
            InitializeComponent();
        }

        #region GEClosedLoop

        /// <summary>
        /// Calls any named page function with positional arguments, but only once the page has
        /// reported ready; before that the call is silently dropped.
        /// </summary>
        void invoke_javascript(string function, object[] args)
        {
            if (geIsReady)
                this.m_cWebBrowserGe.Document.InvokeScript(function, args);
        }
        /// <summary>
        /// Sends all option checkmarks in one call, so toggling any single item re-sends the full
        /// set rather than a delta.
        /// </summary>
        void invoke_toggleGeOptions()
        {
            if (geIsReady)
            {
                // Position matters: the page function receives status bar, grid, two fixed false
                // values, atmosphere, a fixed true, then navigation, seven arguments in all.
                object[] args = { m_mnuStatusBar.Checked,
                              m_mnuGrid.Checked, false, false, 
                              m_mnuAtmosph.Checked, true,
                              m_mnuNavigation.Checked };
                m_cWebBrowserGe.Document.InvokeScript("toggleGeOptions", args);
            }
        }
        /// <summary>
        /// Any of the four layer menu items re-sends all four layer states together.
        /// </summary>
        void invoke_toggleGeLayers()
        {
            if (geIsReady)
            {
                // Order is terrain, road, border, building, which differs from the menu order
                // (building before border); the page function is matched by position.
                object[] args = { m_mnuTerr.Checked,
                              m_mnuRoad.Checked,
                              m_mnuBorder.Checked,
                              m_mnuBuild.Checked };
                m_cWebBrowserGe.Document.InvokeScript("toggleGeLayers", args);
            }
        }
        /// <summary>
        /// Does nothing if the page is not ready or the path does not exist on disk; otherwise it
        /// sends the whole file text to the page in a single string argument.
        /// </summary>
        void invoke_loadNetworkLink(string uri)
        {
            if (geIsReady)
            {
                // skip if the file does not exist
                if (!System.IO.File.Exists(uri))
                    return;

                // load and apply kml value to textarea
                System.IO.StreamReader sr = new System.IO.StreamReader(uri);
                String kmlText = sr.ReadToEnd();
                sr.Close();
                m_cWebBrowserGe.Document.InvokeScript("parseKmlFromTextarea", new String[] { kmlText });

                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                // With no resolver, the XML loader does not fetch external entities or DTDs
                // referenced by the file.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(uri);
            }
        }

        private void AnGetPointsDlg_Load(object sender, EventArgs e)
        {
            m_cWebBrowserGe.IsWebBrowserContextMenuEnabled = false;
            m_cWebBrowserGe.WebBrowserShortcutsEnabled = false;
            m_cWebBrowserGe.AllowWebBrowserDrop = false;

            // Exposing this form as the script object is what lets the page call the public
            // geReady and geFailed methods; the class is marked ComVisible for that reason.
            m_cWebBrowserGe.ObjectForScripting = this;            
            // Navigating here starts the page load; geIsReady stays false until the page calls
            // back, so menu changes made before then are not sent.
            m_cWebBrowserGe.Url = new Uri(AnpCommon.FileGEPath);           
            this.Focus();

            m_txtLocation.Focus();
        }

        /**
* Called from the GE plugin page when the GE plugin has initialized.
*/
        public void geReady(String earthVersion, String pluginVersion, String apiVersion)
        {
            // The flag must be set before the two pushes below, because both helpers return early
            // while it is false; this sends the designer's initial checkmarks to the page.
            geIsReady = true;
            invoke_toggleGeOptions();
            invoke_toggleGeLayers();
        }

        /// <summary>
        /// Called from the page script when it cannot start; it only shows a message and leaves
        /// geIsReady false.
        /// </summary>
        public void geFailed()
        { 
            MessageBox.Show("The plug-in has failed to load, try pressing the refreh button", "Ge Error!");
        }
        #endregion
        #region Forum Events

        private void m_mnuStatusBar_CheckStateChanged(object sender, EventArgs e)
        {
            invoke_toggleGeOptions();
        }

        private void m_mnuGrid_CheckStateChanged(object sender, EventArgs e)
        {
            invoke_toggleGeOptions();
        }
        private void m_mnuAtmosph_CheckStateChanged(object sender, EventArgs e)
        {
            invoke_toggleGeOptions();
        }

        private void m_mnuNavigation_CheckStateChanged(object sender, EventArgs e)
        {
            invoke_toggleGeOptions();
        }

        private void m_mnuTerr_CheckStateChanged(object sender, EventArgs e)
        {
            invoke_toggleGeLayers();
        }

        private void m_mnuRoad_CheckStateChanged(object sender, EventArgs e)
        {
            invoke_toggleGeLayers();
        }

        private void m_mnuBuild_CheckStateChanged(object sender, EventArgs e)
        {
            invoke_toggleGeLayers();
        }

        private void m_mnuBorder_CheckStateChanged(object sender, EventArgs e)
        {
            invoke_toggleGeLayers();
        }
        #endregion

        /// <summary>
        /// Runs synchronously on the UI thread, pumping messages by hand while it waits. Screen
        /// positions passed to the page are fractions of the view, with 0 to 1 on each axis.
        /// Returns early without drawing points if the local frame cannot be built, after the three
        /// layers have already been cleared.
        /// </summary>
        private void InportGoogleSurface(int numCampioni, bool bInportImage, bool bTriangle)
        {
            double dState;
            // This waits, pumping messages, until the page reports at least 100; the script may
            // return an integer or a double.
            do
            {
                dState = Convert.ToDouble(m_cWebBrowserGe.Document.InvokeScript("GetStreamingPercent"));
                if (dState < 100)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
            }
            while (dState < 100);

            // Setting Checked on these menu items raises CheckStateChanged whenever the value
            // changes, which re-sends options and layers to the page; the view is left with
            // terrain and atmosphere on and roads, borders, buildings, navigation and status bar
            // off.
            m_mnuNavigation.Checked = false;
            m_mnuTerr.Checked = true;
            m_mnuRoad.Checked = false;
            m_mnuBorder.Checked = false;
            m_mnuBuild.Checked = false;

            m_mnuAtmosph.Checked = true;
            m_mnuStatusBar.Checked = false;

            // A half-second pause and one message pump follow the toggles before sampling begins.
            Thread.Sleep(500);
            Application.DoEvents();

            AnpLayerMng cLayerMng = new AnpLayerMng();
            string csLayerGePnts = AnpCommon.LayerGooglePnts;
            Autodesk.AutoCAD.Colors.Color cColor = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Red);
            ObjectId objId;
            // Points and terrain layers are created red; the image layer gets no color. The same
            // out variable receives both later layer ids, so only objId (points layer) is kept for
            // the model.
            AnpLayerMng.Create(csLayerGePnts, true, cColor, false, out objId);
            ObjectId imgLayer;
            string csLayerGeDtm = AnpCommon.LayerGoogleDtm;
            AnpLayerMng.Create(csLayerGeDtm, true, cColor, false, out imgLayer);
             
            string csLayerGeImg = AnpCommon.LayerGoogleImg;
            AnpLayerMng.Create(csLayerGeImg, true, null, false, out imgLayer);

            // Clearing all three layers means each export replaces the previous import's content
            // rather than adding to it.
            AnpLayerMng.Clear(csLayerGePnts);
            AnpLayerMng.Clear(csLayerGeDtm);
            AnpLayerMng.Clear(csLayerGeImg);
            double dLatitudeN, dLongitudeN, dAltitude11;
            // Screen fraction (0, 1) and later (1, 1) are the two ends of the same view edge; the
            // NoQuota replies give the latitude, longitude and altitude used for the frame.
            object[] oParam = new object[] { 0, 1 };
            string strPoint = m_cWebBrowserGe.Document.InvokeScript("GetPointOnTerrainFromScreenCoordsNoQuota", oParam).ToString();
            GetLatLongAlt(strPoint, out dLatitudeN, out dLongitudeN, out dAltitude11);

            strPoint = m_cWebBrowserGe.Document.InvokeScript("GetPointOnTerrainFromScreenCoords", oParam).ToString();
            double dLatitudeE, dLongitudeE;
            GetLatLongAlt(strPoint, out dLatitudeE, out dLongitudeE, out dAltitude11);

            oParam = new object[] { 1, 1 };
            strPoint = m_cWebBrowserGe.Document.InvokeScript("GetPointOnTerrainFromScreenCoordsNoQuota", oParam).ToString();
            double dLatitudeO, dLongitudeO, dAltitude21;
            GetLatLongAlt(strPoint, out dLatitudeO, out dLongitudeO, out dAltitude21);

            strPoint = m_cWebBrowserGe.Document.InvokeScript("GetPointOnTerrainFromScreenCoords", oParam).ToString();
            GetLatLongAlt(strPoint, out dLatitudeE, out dLongitudeE, out dAltitude21);

            double x0 = 0;
            double y0 = 0;
            double z0 = 0;
            // Both edge points go in radians, longitude first, with their own altitudes, giving
            // two Cartesian triples whose straight-line distance d is measured below.
            AnpConvertAngle.ConvertWGS84ToCartesiane(AnpUtil.GetRadianti(dLongitudeN), AnpUtil.GetRadianti(dLatitudeN), dAltitude11, out x0, out y0, out z0);
            double x1 = 0;
            double y1 = 0;
            double z1 = 0;
            AnpConvertAngle.ConvertWGS84ToCartesiane(AnpUtil.GetRadianti(dLongitudeO), AnpUtil.GetRadianti(dLatitudeO), dAltitude21, out x1, out y1, out z1);
            double d = Math.Sqrt(Math.Pow((x0 - x1), 2) + Math.Pow((y0 - y1), 2) + Math.Pow((z0 - z1), 2));

            var width = m_cWebBrowserGe.Size.Width;

            // ratio is pixels per unit of d, and scale = width / ratio, which works out to d
            // itself: for width 800 and d 2000, ratio is 0.4 and scale 2000.
            var ratio = width / d;

            var scale = width / ratio;

            AnpWgsTrasf cWgsTrasf = new AnpWgsTrasf();
            // Builds the WGS-to-local transform from the two edge points in radians, the scale and
            // both altitudes; any nonzero result ends the import with no message.
            int nOk = cWgsTrasf.Create(AnpUtil.GetRadianti(dLatitudeN), AnpUtil.GetRadianti(dLongitudeN), 
                                        AnpUtil.GetRadianti(dLatitudeO), AnpUtil.GetRadianti(dLongitudeO),
                                        0, 0, scale, 0, dAltitude11,
                                        dAltitude21);
            if (nOk != 0)
            { 
                return;
            }

            // The grid has the same count on both axes and the loops run inclusively, so 20
            // samples gives a step of 0.05 and 21 × 21 = 441 points.
            int n = numCampioni;
            int l = numCampioni;
            double xMin = 0;
            double yMax = 1;
            double xMax = 1;
            var deltaox = (xMax - xMin) / l;
            var dy = (xMax - xMin) / n; 
            double xApp = 0;
            double yApp = 0;
            double pntZ = 0;
            //-- Importo nel dwg l'imagine a "Video" di Google Earth
            if (bInportImage)
            {
                // The counter grows before use, so each capture in a session gets a new file name
                // in the local folder.
                AnpCommon.ImageGoogleId++;
                string csImageName = AnpCommon.LocalFolderPath + "\\AN_GOOGLE_EARTH_IMG_" + AnpCommon.ImageGoogleId + ".jpg";
                System.Drawing.Rectangle cRectangle = new Rectangle(0, 0, m_cWebBrowserGe.Size.Width, m_cWebBrowserGe.Size.Height);
                // The capture rectangle is the browser's size, taken at a fixed offset from the
                // form's top-left corner; the image is inserted at the drawing origin with the
                // same scale used for the frame.
                System.Drawing.Point cOldPoint = new Point(this.Location.X + 178, this.Location.Y + 103);
                AnScreenShot.CaptureImage(cOldPoint, Point.Empty, cRectangle, csImageName);
                AnpPromptMng.InsertRasterImage(csImageName, Point3d.Origin, csLayerGeImg, scale, 0);
            }
            Program.AnpProgressBar = new AnpProgressBar(AnpCustomResource.msgGoogleCreaSup,
                AnpCustomResource.msgLetturaPunti, true, 1, 1);
            Program.AnpProgressBar.Show();
            Program.ProgressBarChanged(AnpCustomResource.msgLetturaPunti, true, n * l);
            int nIdx = 0;
            for (int j = 0; j <= n; j++)
            {
                // Rows go from the top of the view (1) down to the bottom (0); pntZ always equals
                // yApp.
                yApp = yMax - j * dy;
                pntZ = yMax - j * dy;
                for (int i = 0; i <= l; i++)
                {
                    xApp = xMin + i * deltaox;
                    oParam = new object[] { xApp, yApp };

                    // Local x and y come from this NoQuota lookup through Wgs2Loc; the transform's
                    // z output is not used.
                    strPoint = m_cWebBrowserGe.Document.InvokeScript("GetPointOnTerrainFromScreenCoordsNoQuota", oParam).ToString();
                    double dLatitude, dLongitude, dAltitude;
                    GetLatLongAlt(strPoint, out dLatitude, out dLongitude, out dAltitude);
                    
                    double dx = 0;
                    double dyLoc = 0;
                    double dz = 0;
                    cWgsTrasf.Wgs2Loc(AnpUtil.GetRadianti(dLatitude), AnpUtil.GetRadianti(dLongitude), dAltitude, ref dx, ref dyLoc, ref dz);

                    oParam = new object[] { xApp, pntZ };
                    // The second lookup at the same screen spot supplies the altitude that becomes
                    // the drawn point's Z.
                    strPoint = m_cWebBrowserGe.Document.InvokeScript("GetPointOnTerrainFromScreenCoords", oParam).ToString();
                    GetLatLongAlt(strPoint, out dLatitude, out dLongitude, out dAltitude);
                    AnpPromptMng.DrawPoint(new Point3d(dx, dyLoc, dAltitude), csLayerGePnts);
                    Program.ProgressBarChanged("Lettura punti in corso...", false, nIdx++);
                }
            }
            Program.AnpProgressBar.SetProgressBarMaxValue();
            Program.AnpProgressBar.SetProgressBarPrincValue(1);
            //-- Se il modello non esiste, lo creo
            AnpModelMng cModelMng = new AnpModelMng();
            System.Collections.Generic.List<AnpLayer> cLayerList = new System.Collections.Generic.List<AnpLayer>();
            cLayerList.Add(new AnpLayer(objId));
            AnpModel cModel;
            // A model named GOOGLE_EARTH is created on first import and reused afterwards; in both
            // branches its layer list holds only the points layer.
            if (!AnpModelMng.ExistModel("GOOGLE_EARTH"))
            {
                long handle;
                AnpModelMng.CreateModel("GOOGLE_EARTH", cLayerList, out handle);
                Program.AnpDocument.Database.GetModel(handle, out cModel);
            }
            // Se il modello esiste, lo aggiorno e inizio la creazione delle Superfici
            // controllando l'esistenza di Superfici con lo stesso nome del modello
            else
            {
                AnpModelMng.GetModelByName("GOOGLE_EARTH", out cModel);
                AnpModelMng.SaveModel("GOOGLE_EARTH", cLayerList, cModel.ObjectId);
            }
            var objList = new System.Collections.Generic.List<Autodesk.AutoCAD.Interop.Common.AcadEntity>();
            // Triangulation fills objList from the terrain layer; with the box unchecked,
            // SaveSurface still runs, with an empty list.
            if (bTriangle)
            {
                AnpTerrainMng terrainMng = new AnpTerrainMng();
                terrainMng.CreaSurfaceTriangle(csLayerGeDtm, cColor.ColorIndex, cModel, ObjectId.Null, ref objList);

            }
            SaveSurface(csLayerGeDtm, objList, cModel, cColor.ColorIndex);
            Program.AnpProgressBar.Close();
            // After the surface is saved, the progress bar is closed and the main palette is
            // reinitialized.
            Program.MainPalette.InitializeControl();
        }

        ///<summary>
        ///Crea o aggiorna un'entità di tipo Surfece con terreno o Curve di Livello.
        ///<param name="csLayerName">Nome Livello in cui è contenuta la Polyline o Quote.</param>
        ///<param name="cEntitiesList">Lista Quote o Polyline da trasformare in Surface.</param>
        ///<param name="cModel">Nome Modello che contiene la Entità da modificare   .</param>
        ///<param name="nColorIndex">ColorIndex Superfice esistente.</param>
        ///</summary>
        private void SaveSurface(string csLayerName, System.Collections.Generic.List<AcadEntity> cEntitiesList, AnpModel cModel, short nColorIndex)
        {
            // Holds either the existing surface's id or a newly created block's id; all the
            // extended data below is written onto this record.
            ObjectId objBlockTableRecord;
            // Cerco se esite la Superfice nella collection Surface
            AnpSurface cExistSurface;
            AnpSurfacesMng cTerrainMng = new AnpSurfacesMng();
            // Looks up a surface by the fixed name GOOGLE_EARTH, so repeated imports update one
            // surface instead of creating another.
            if (cTerrainMng.ExistSurface("GOOGLE_EARTH", out cExistSurface))
            {
                objBlockTableRecord = cExistSurface.ObjectId;
            }
            // Se non la trovo ne creo una nuova
            else
            {
                System.Random rand = new System.Random();
                // Random suffix in 0 to 9,999,999 gives the new block a name; nothing here checks
                // whether that name is already taken.
                int nIdx = rand.Next(10000000);
                objBlockTableRecord = ObjectId.Null;
                long handle;
                AnpBlockMng.CreateBlock("ANP_SUPERFICIE_GOOGLE_EARTH_" + nIdx.ToString(), out objBlockTableRecord, out handle);

            }
            //-- Creo il gruppo
            AcadGroup cAcadGroup = AnpGroupMng.CreateGroup("GOOGLE_EARTH", cEntitiesList);
            // Turns the COM group's object id into a managed ObjectId so its handle can be stored
            // as text below.
            ObjectId cEntGroupId = new ObjectId(new IntPtr(cAcadGroup.ObjectID));
            //-- Setto i dati nell BlockTableRecord FILL
            Program.AnpDocument.Database.SetXData(objBlockTableRecord, AnpCommon.AppXDataName, "ANP_SUPERFICIE_NAME", "GOOGLE_EARTH");
            // The group handle is written as its numeric value in decimal, while the model handle
            // is written with its own ToString.
            string csEntGroupId = cEntGroupId.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXData(objBlockTableRecord, AnpCommon.AppXDataName, "ANP_SUPERFICIE_GPID", csEntGroupId);
            Program.AnpDocument.Database.SetXData(objBlockTableRecord, AnpCommon.AppXDataName, "ANP_SUPERFICIE_MODEL", cModel.Handle.ToString());
            Program.AnpDocument.Database.SetXData(objBlockTableRecord, AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEX", nColorIndex.ToString());
            Program.AnpDocument.Database.SetXData(objBlockTableRecord, AnpCommon.AppXDataName, "ANP_SUPERFICIE_LAYERNAME", csLayerName);
            Program.AnpDocument.Database.SetXData(objBlockTableRecord, AnpCommon.AppXDataName, "ANP_SUPERFICIE_TYPE", AnpSurfaceType.TRIANGOLI.ToString());
            AnpModelMng cModelMng = new AnpModelMng();
            cModelMng.UpdateModel(csLayerName, cModel);
        }

        /// <summary>
        /// The GetLatLongAlt function will extract the double values stored in the coordinate string      
        /// </summary>
        /// <param name="csCoordinate"> string that holds latitude/longitude/altitude value.</param>
        /// <param name="dLatitude">  latitude out double       </param>
        /// <param name="dLong">long out double        </param>
        /// <param name="dAltitude">altitude out double         </param>
        private void GetLatLongAlt(string csCoordinate, out double dLatitude, out double dLong, out double dAltitude)
        {
            // All three outputs start at zero, so a reply without exactly three parts yields
            // latitude, longitude and altitude of 0.
            dLatitude = 0;
            dLong = 0;
            dAltitude = 0;
            // A reply such as "45.1|9.2|120" splits into three parts, handed in order to latitude,
            // longitude and altitude through AnpCommon.ConvertToDouble.
            string[] paramsArray = csCoordinate.Split('|');
            if (paramsArray.Length != 3)
            {
                return;
            }
            dLatitude = AnpCommon.ConvertToDouble(paramsArray[0]);
            dLong = AnpCommon.ConvertToDouble(paramsArray[1]);
            dAltitude = AnpCommon.ConvertToDouble(paramsArray[2]);
        }

        private void m_txtLocation_KeyUp(object sender, KeyEventArgs e)
        {
         }

        /// <summary>
        /// The Go button is also the form's AcceptButton, so pressing Enter in the dialog runs the
        /// same search.
        /// </summary>
        private void m_btnGo_Click(object sender, EventArgs e)
        {
            FindLocation();
        }

        /// <summary>
        /// Empty text does nothing; otherwise the raw text is passed to the page's toggleGeLocation
        /// once the page is ready.
        /// </summary>
        private void FindLocation()
        {
            string location = m_txtLocation.Text;
            if (string.IsNullOrEmpty(location)) return;
            if (geIsReady)
            {
                object[] args = { location };
                m_cWebBrowserGe.Document.InvokeScript("toggleGeLocation", args);
            }
        }

        private void m_btnExport_Click(object sender, EventArgs e)
        {   
            // Reads the sample count (designer range 5 to 1000, default 20) and the image and
            // triangle checkboxes before the long import starts.
            int nNumCamp = (int)this.m_numCamp.Value;
            bool bInsertImage = m_ckImageExp.Checked;
            bool bTriangle = m_ckTriangle.Checked;
            this.Cursor = Cursors.WaitCursor;
            // The import blocks until finished; the wait cursor is restored and the dialog closes
            // with OK even if the import returned early.
            this.InportGoogleSurface(nNumCamp, bInsertImage, bTriangle);
            this.Cursor = Cursors.Arrow;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
            // Sent after the dialog closes; the trailing space ends the command input, so the view
            // zooms to the drawing's extents and shows the new points.
            AnpPromptMng.SendToAcadCommand("_zoom _e ");
        }

        /// <summary>
        /// Hovering the left panel and the form body swaps the description label between two help
        /// texts.
        /// </summary>
        private void m_pnlLeft_MouseEnter(object sender, EventArgs e)
        {
            this.m_txtDescription.Text = AnpCustomResource.msgGoogleHlp1;
        }

        private void AnpGoogleEarthDlg_MouseEnter(object sender, EventArgs e)
        {
            this.m_txtDescription.Text = AnpCustomResource.msgGoogleHlp2;
        }
    }
}
