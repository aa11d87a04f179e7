/*
 * Hosts a map page in WebView2 inside an AutoCAD dialog and uses it to georeference a point cloud.
 * Messages posted by the page carry a type plus latitude and longitude; the message handler stores
 * them and queues an Application.Idle callback that hides the dialog and asks the user to pick the
 * matching drawing point. Once both an origin pair and an orientation pair exist, the user is
 * offered the georeference, which converts both geographic points to UTM, aligns the chosen cloud
 * onto them and can lift it by a looked-up ground elevation. Mobile survey files load as labelled
 * map markers and can be printed to a PDF report.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Newtonsoft.Json;
using ZenriTra.Class.Mapping;
using Acad = Autodesk.AutoCAD.Interop.AcadApplication;

namespace ZenriTra.Dialogs.GeoMap
{
    public partial class AnpGeoCloudDlg : Form
    {
        /// <summary>
        /// Exposed read-only; nothing in this class assigns it, and InitializeWebView keeps its own
        /// local data folder path.
        /// </summary>
        public string UserDataFolder { get; private set; }
        /// <summary>
        /// Cloud entity to georeference, filled by DoSelectCloud; ObjectId.Null tells
        /// btnGeoRef_Click to stop.
        /// </summary>
        private ObjectId cCloudId            = ObjectId.Null;
        /// <summary>
        /// Flag passed to each UTM conversion: btnGeoRef_Click sets it to true for the origin point
        /// and false for the orientation point.
        /// </summary>
        private bool bFuso                   = true;
        /// <summary>
        /// Set only after the user has picked the matching drawing point; both must be true before
        /// the georeference runs, and FormClosing clears them.
        /// </summary>
        private bool mSelectOrig             = false;
        private bool mSelectOrient           = false;
        /// <summary>
        /// Origin pair: geographic position from the map plus the picked drawing point, with the
        /// elevation found for that position in 3D mode.
        /// </summary>
        private double mLatOrg               = 0;
        private double mLonOrg               = 0;
        private double mElevOrig             = 0;
        private Point3d mAnlOrig             = Point3d.Origin;

        /// <summary>
        /// Orientation pair: a second geographic position and its drawing point, which together
        /// with the origin fixes the rotation and scale of the alignment.
        /// </summary>
        private double mLatOrient            = 0;
        private double mLonOrient            = 0;
        private Point3d mAnlOrient           = Point3d.Origin;

        /// <summary>
        /// Position and label of the last clicked marker, held until DoSelectGlobal lets the user
        /// decide whether it is the origin or the orientation point.
        /// </summary>
        private double mGlobLat              = 0;
        private double mGlobLng              = 0;
        private string mGlobalLabel          = string.Empty;

        /// <summary>
        /// Path of the loaded mobile file, used to build the default PDF name, and the parsed data
        /// whose items become map markers.
        /// </summary>
        private string m_csAnMobileFile      = String.Empty;
        private AnMobileSupport? cMobile     = null;

        public AnpGeoCloudDlg()
        {
            InitializeComponent();
            // Runs as async void, so the constructor goes on before the browser core exists;
            // navigation to the map starts only once initialization finishes.
            InitializeWebView();            
            // Registers the window handle with the Win32 clipboard format listener API;
            // WebDialog_Closed removes the same handle.
            AnReportsPlugTester.ZenriTra.Dialogs.GeoMap.NativeMethods.AddClipboardFormatListener(this.Handle);
            
            this.Closed += WebDialog_Closed;
            check3D.Checked = false;
            // The print button stays hidden until a mobile file has loaded, since the report needs
            // its items.
            btnPrint.Visible = false;
        }

        /// <summary>
        /// Creates the WebView2 environment once, then hooks page messages and loads the map page
        /// through Surf.
        /// </summary>
        private async void InitializeWebView()
        {
           
            
            if (WebMngr.CoreWebView2 == null)
            {
                try
                {
                    // The WebView2 loader DLL is looked for in runtimes\win-x64\native under the
                    // folder of this assembly rather than the default search path.
                    string csWebView2Path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), @"runtimes\win-x64\native");
                    Microsoft.Web.WebView2.Core.CoreWebView2Environment.SetLoaderDllFolderPath(csWebView2Path);
                    // Browser profile data goes to a fixed folder under the user temp path, so
                    // cache and settings persist between sessions.
                    var csUserDataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Analist_WebView2_Data");
                    var options = new Microsoft.Web.WebView2.Core.CoreWebView2EnvironmentOptions();
                    var env = await Microsoft.Web.WebView2.Core.CoreWebView2Environment.CreateAsync(
                        null,
                        csUserDataFolder,
                        options
                    );
                    // Assicurati che il control sia creato 
                    await WebMngr.EnsureCoreWebView2Async(env);
                    WebMngr.DefaultBackgroundColor = System.Drawing.Color.White;
                }
                
                catch (Exception)
                {
                    // Any failure while creating the environment leaves the control blank without
                    // a message, because neither the handler nor the page is set up.
                    return;
                }
            }

            if (WebMngr.CoreWebView2 != null)
            {
                
                // Removing before adding keeps a single subscription if this method runs again on
                // a control that is already initialized.
                WebMngr.CoreWebView2.WebMessageReceived -= CoreWebView2_WebMessageReceived;
                WebMngr.CoreWebView2.WebMessageReceived += CoreWebView2_WebMessageReceived;
                Surf();
            }
        }

        internal void SetSize()
        {
        }

        private void WebDialog_Closed(object? sender, EventArgs e)
        {
            // Detaches the page handlers, stops any load in progress and disposes the browser,
            // then unregisters the clipboard listener taken in the constructor.
            WebMngr.CoreWebView2.WebMessageReceived -= CoreWebView2_WebMessageReceived;
            WebMngr.CoreWebView2InitializationCompleted -= WebMngr_CoreWebView2InitializationCompleted;
            if (WebMngr.CoreWebView2 != null)
                WebMngr.CoreWebView2.Stop(); // blocca eventuali caricamenti
            WebMngr.Dispose();
            
            AnReportsPlugTester.ZenriTra.Dialogs.GeoMap.NativeMethods.RemoveClipboardFormatListener(this.Handle);
        }

        /// <summary>
        /// Closing is always cancelled and the form is only hidden, so the browser, markers and
        /// mobile data survive for the next Show; only the selection flags and elevation reset,
        /// which forces both points to be picked again.
        /// </summary>
        private void AnpGeoCloudDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            mSelectOrig = false;
            mSelectOrient = false;
            mElevOrig = 0;
            e.Cancel = true;
            this.Hide();
        }

        private async void AnpGeoCloudDlg_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Injects a script into every new document that waits for the map div, retrying every 500
        /// ms, and on double click converts the clicked pixel to latitude and longitude and posts
        /// them back as JSON.
        /// </summary>
        private async void WebMngr_CoreWebView2InitializationCompleted(object? sender, Microsoft.Web.WebView2.Core.CoreWebView2InitializationCompletedEventArgs e)
        {
            string script = @"
        function attachDomDblClick() {
            // Aspetta che il div 'map' sia pronto
            const mapDiv = document.getElementById('map');
            if (!mapDiv) {
                setTimeout(attachDomDblClick, 500);
                return;
            }

            mapDiv.addEventListener('dblclick', function(ev) {
                // Ricava pixel cliccato
                const x = ev.clientX;
                const y = ev.clientY;

                // Ottieni la proiezione della mappa
                const map = window.map;
                if (!map) {
                    console.log('Map object non trovato');
                    return;
                }

                const scale = Math.pow(2, map.getZoom());
                const bounds = map.getBounds();
                const topRight = map.getProjection().fromLatLngToPoint(bounds.getNorthEast());
                const bottomLeft = map.getProjection().fromLatLngToPoint(bounds.getSouthWest());

                const point = new google.maps.Point(
                    x / scale + bottomLeft.x,
                    y / scale + topRight.y
                );

                const latLng = map.getProjection().fromPointToLatLng(point);

                chrome.webview.postMessage(JSON.stringify({
                    lat: latLng.lat(),
                    lng: latLng.lng()
                }));
            });
        }

        attachDomDblClick();
    ";

            // Added with AddScriptToExecuteOnDocumentCreatedAsync, the script applies to later
            // navigations, not to a page already loaded.
            await WebMngr.CoreWebView2.AddScriptToExecuteOnDocumentCreatedAsync(script);
            WebMngr.CoreWebView2.WebMessageReceived += CoreWebView2_WebMessageReceived;
        }

        

        /// <summary>
        /// Parses the posted JSON and switches on its type field; messages of any other type are
        /// ignored.
        /// </summary>
        private void CoreWebView2_WebMessageReceived(object? sender, Microsoft.Web.WebView2.Core.CoreWebView2WebMessageReceivedEventArgs e)
        {
            var csMes       = JsonConvert.DeserializeObject<dynamic>(e.TryGetWebMessageAsString());
            string cType    = csMes.type;
            if (cType == "marker-click")
            {
                mGlobLat        = csMes.lat;
                mGlobLng        = csMes.lng;
                mGlobalLabel    = csMes.label;
                // The work is queued on Application.Idle rather than done here, so the point
                // prompt and dialogs run after the browser event has returned.
                Application.Idle += DoSelectGlobal;
            }
            else if (cType == "orient-marker") 
            {
                mLatOrient = csMes.lat;
                mLonOrient = csMes.lng;
                Application.Idle += DoSelectOrient;
            }
            else if (cType == "rightclick-copy")
            {
                mLatOrg = csMes.lat;
                mLonOrg = csMes.lng;    
                Application.Idle += DoSelectOrigin;
            }   
        }

        /// <summary>
        /// Unsubscribes first so it runs once per queued message, then shows the marker photo in a
        /// choice dialog and routes the marker coordinates to the origin or orientation slot.
        /// </summary>
        private void DoSelectGlobal(object? sender, EventArgs e)
        {
            Application.Idle -= DoSelectGlobal;            
            // The photo path is empty when no loaded item has this label, and the choice dialog
            // receives that empty path.
            GetPictureFromLabel(mGlobalLabel, out string csImage);           

            AnpGeoChoiseDlg cChoice = new AnpGeoChoiseDlg(csImage);            
            if (cChoice.ShowDialog() == DialogResult.OK)
            {
                if (cChoice.Choice == AnpGeoChoiseDlg.GeoChoice.Orig)
                {
                    mLatOrg = mGlobLat;
                    mLonOrg = mGlobLng;
                    Application.Idle += DoSelectOrigin;
                }
                else if (cChoice.Choice == AnpGeoChoiseDlg.GeoChoice.Orient)
                {
                    mLatOrient = mGlobLat;
                    mLonOrient = mGlobLng;
                    Application.Idle += DoSelectOrient;
                }
            }            
        }

        /// <summary>
        /// Hides the dialog while AutoCAD prompts for a point so the drawing is reachable, then
        /// shows it again whatever the outcome.
        /// </summary>
        private void DoSelectOrigin(object? sender, EventArgs e)
        {
            Application.Idle -= DoSelectOrigin;
            this.Hide();
            int iRes = AnpPromptMng.SelectPoint(out Point3d cStPt
                                               , ZenriTra.Properties.AnpCustomResource.msgSelectCloudPoint);
            this.Show();
            // Any result other than RTNORM, such as a cancel, leaves the previous pick and flag
            // unchanged.
            if (iRes != Constants.RTNORM) return;

            //Get autodesk coords point
            mAnlOrig    = cStPt;                
            mSelectOrig = true;
            // Whichever of the two picks completes second offers the georeference, so the origin
            // and orientation may be chosen in either order.
            if (mSelectOrient)
            {
                DoAskGeoref();
            }                        
        }

        private void DoSelectOrient(object? sender, EventArgs e)
        {            
            Application.Idle -= DoSelectOrient;
            this.Hide();
            int iRes = AnpPromptMng.SelectPoint(out Point3d cStPt
                                               , ZenriTra.Properties.AnpCustomResource.msgSelectCloudPoint);
            this.Show();
            if (iRes != Constants.RTNORM) return;

            //Get autodesk coords point
            mAnlOrient = cStPt;                
            mSelectOrient = true;
            if (mSelectOrig) 
            {
                DoAskGeoref();
            }            
        }
        
        private void DoAskGeoref()
        {
            DialogResult cRes = MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgGeoRefInfo
                                              , "Analist"
                                              , MessageBoxButtons.YesNo);
            // Yes runs the same handler as the button, including its checks for both points.
            if (cRes == DialogResult.Yes) this.btnGeoRef_Click(this, new EventArgs());
        }

        /// <summary>
        /// Keeps links that would open a new window inside this view by cancelling the popup and
        /// navigating to its address.
        /// </summary>
        void CoreWebView2_NewWindowRequested(object? sender, Microsoft.Web.WebView2.Core.CoreWebView2NewWindowRequestedEventArgs e)
        {
            e.Handled = true;
            WebMngr.CoreWebView2.Navigate(e.Uri);
        }

        /// <summary>
        /// Maps the html folder beside the assembly to a virtual host name and navigates to the map
        /// page there; returns quietly when the browser or folder is missing, and swallows errors.
        /// </summary>
        private void Surf()
        {
            try
            {
                if (WebMngr.CoreWebView2 == null) return;


                string htmlFolder = Path.Combine(
                                   Path.GetDirectoryName(System.Reflection.Assembly
                                                            .GetExecutingAssembly()
                                                            .Location) , "html");

                if (!Directory.Exists(htmlFolder)) return;

                // Mappa la cartella su un host virtuale
                WebMngr.CoreWebView2.SetVirtualHostNameToFolderMapping(
                    "analist.local",
                    htmlFolder,
                    Microsoft.Web.WebView2.Core.CoreWebView2HostResourceAccessKind.Allow
                );

                // Ora carica la pagina
                string url = "http://analist.local/googlemap.html";
                WebMngr.CoreWebView2.Navigate(url);
                // The parent is painted white to match the browser background while the page
                // loads.
                if (WebMngr.Parent != null) WebMngr.Parent.BackColor = Color.White;
                WebMngr.Visible = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Places one marker with a fixed label at fixed coordinates and zooms the map to all
        /// markers.
        /// </summary>
        private async void btnPickPos_Click(object sender, EventArgs e)
        {
            double lat = 40.9032262;
            double lng = 14.8156728;
            string label = "P1";
            // Numbers are written with the invariant culture so the script always gets a dot as
            // decimal separator; under a comma culture 40,5 would split into two arguments.
            string script = $@"
    addLabeledMarker({lat.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                     {lng.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                     '{label}');
    zoomToMarkers();
";

            await WebMngr.CoreWebView2.ExecuteScriptAsync(script);
        }

        private async void button1_Click_1(object sender, EventArgs e)
        {
            await WebMngr.CoreWebView2.ExecuteScriptAsync("zoomToMarkers();");
        }

        #region GEOREFERENCE

        /// <summary>
        /// With more than one cloud the user picks one in the drawing; with one or none, the id
        /// left by CountCloudPoints is kept and the caller stops on ObjectId.Null.
        /// </summary>
        private void DoSelectCloud()
        {
            //If more than one cloud          
            if (AnpCloudPointsMng.CountCloudPoints(out cCloudId) > 1)
            {
                this.Hide();
                // Get cloud position points
                AnpPromptMng.SetFocusToActiveDocument();
                bool bRes = AnpCloudPointsMng.GetCloudPoints(out cCloudId);
                this.Show();                
                if (!bRes) 
                { 
                    // A failed or cancelled pick clears the id so btnGeoRef_Click ends its undo
                    // mark and returns.
                    cCloudId = ObjectId.Null;
                    return;
                }
            }            
        }

        /// <summary>
        /// Aligns the chosen cloud from its two picked points onto their UTM positions inside one
        /// undo mark, so a single undo reverts alignment and lift together.
        /// </summary>
        private async void btnGeoRef_Click(object sender, EventArgs e)
        {
            // Must Select Start And Orient Points
            if (!mSelectOrig) 
            {
                MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgSelPointStart);
                return;
            }

            if (!mSelectOrient) 
            {
                MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgSelDirezione);
                return;
            }

            ((IAcadDocument)Program.AnpDocument.ActiveAcadDocument).StartUndoMark();

            // Get cloud to georef
            DoSelectCloud();
            // The early return must close the undo mark opened above, or later edits would join
            // this group.
            if (cCloudId == ObjectId.Null)
            {
                ((IAcadDocument)Program.AnpDocument.ActiveAcadDocument).EndUndoMark();
                return;
            }
            // Z is dropped from both source points so the alignment works in plan; height is
            // applied separately afterwards.
            Point3d cAnlOrig     = new Point3d(mAnlOrig.X, mAnlOrig.Y, 0);
            Point3d cAnlOrient   = new Point3d(mAnlOrient.X, mAnlOrient.Y, 0);
            List<Point3d> cSelFrom = new List<Point3d>();
            cSelFrom.Add(cAnlOrig);
            cSelFrom.Add(cAnlOrient);

            // Get UTM Points
            AnGdalNet.AnGdalNet.SetVariablesEx();
            List<Point3d> cPointsTo = new List<Point3d>();
            bFuso = true;
            AnpPointsMng.ConvertWGS84ToUTM(mLatOrg
                                      , mLonOrg
                                      , out double dUTMOriginX
                                      , out double dUTMOriginY
                                      , bFuso);

            bFuso = false;
            AnpPointsMng.ConvertWGS84ToUTM(mLatOrient
                                      , mLonOrient
                                      , out double dUTMOrientX
                                      , out double dUTMOrientY
                                      , bFuso);

            

            // In 3D mode the ground height at the origin is fetched; for a result of 123.456 the
            // button shows Z:123.46 m and the cloud is later lifted by 123.456.
            if (check3D.Checked)
            {
                try
                {
                    ElevationService cElevMng = new ElevationService();
                    AnpPromptMng.WriteMessage($"GeoRef 3D, Call elevation service");
                    double? dRes = await cElevMng.GetElevationAsync(mLatOrg, mLonOrg);
                    if (dRes != null)
                    {
                        mElevOrig = (double)dRes;
                        btnElev.Text = $"Z:{(double)dRes:F2} m";
                    }
                    else
                    {
                        mElevOrig = 0;
                    }

                }
                catch (Exception cXc)
                {
                    // If the call throws, mElevOrig keeps whatever value it held before this run.
                    AnpPromptMng.WriteMessage($"GeoRef 3D error{cXc.Message}");
                }
            }

            Point3d cTo = new Point3d(dUTMOriginX, dUTMOriginY, 0);
            cPointsTo.Add(cTo);
            Point3d cOtr = new Point3d(dUTMOrientX, dUTMOrientY, 0);
            cPointsTo.Add(cOtr);
            // Make affine transform to cloud
            AnpPromptMng.AlignEntity(cCloudId, cAnlOrig, cAnlOrient, cTo, cOtr);

            // A zero elevation skips the lift, so a looked-up height of exactly zero and a failed
            // lookup look the same here.
            if (mElevOrig != 0 && check3D.Checked)
            {                                              
                Point3d cBaseTo = new Point3d(dUTMOriginX, dUTMOriginY, 0);
                Point3d cOffsTo = new Point3d(dUTMOriginX
                                            , dUTMOriginY
                                            , mElevOrig);

                // Moves the cloud straight up from (X, Y, 0) to (X, Y, elevation) at the UTM
                // origin.
                AnpPromptMng.TraslateEentity(cCloudId, cBaseTo, cOffsTo, null);
            }
            // Make zoom to selection
            Application.Idle += DoZoom;
            ((IAcadDocument)Program.AnpDocument.ActiveAcadDocument).EndUndoMark();
        }

        /// <summary>
        /// Runs once after the handler finishes, then zooms the drawing to extents so the moved
        /// cloud is in view.
        /// </summary>
        private void DoZoom(object? sender, EventArgs e)
        {
            Application.Idle -= DoZoom;
            AnpPromptMng.ZoomExtents();
        }

        private void btnZoom_Click(object sender, EventArgs e)
        {
            AnpPromptMng.ZoomExtents();
        }

        #endregion

        private void btnHelp_Click(object sender, EventArgs e)
        {
            AnpUtil.OpenLinkWeb("https://youtu.be/Ydv1JUlZyWs");
        }

        /// <summary>
        /// Returns true whenever mobile items are loaded, even with no match; the out path is empty
        /// when nothing matches or nothing is loaded.
        /// </summary>
        private bool GetPictureFromLabel(string label, out string csImage)
        {
            csImage = string.Empty;
            if (cMobile != null && cMobile.Items.Count > 0)
            {
                csImage = cMobile.Items.Where(i => i.Name == label)
                                       .Select(i => i.PhotoPath).FirstOrDefault() ?? string.Empty;

                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Clears items and map markers from an earlier load before asking for the next file, so a
        /// cancelled dialog leaves the map empty.
        /// </summary>
        private async void btnMobile_Click(object sender, EventArgs e)
        {

            if (cMobile != null && cMobile.Items.Count > 0)
            {
                cMobile.Items.Clear();
                await WebMngr.CoreWebView2.ExecuteScriptAsync("clearMarkers();");
            }

            using (var csyou = new OpenFileDialog())
            {
                csyou.Filter = "Analist Mobile|*.anls;*.anlz";
                if (csyou.ShowDialog() == DialogResult.Cancel) return;
                cMobile = new AnMobileSupport();
                // On a load failure the new, unloaded instance stays in cMobile and no markers are
                // added.
                if (!cMobile.Load(csyou.FileName))
                {
                    AnpPromptMng.WriteMessage("Error loading file");
                    return;
                }

                m_csAnMobileFile = csyou.FileName;
            }

            btnPrint.Visible = true;

            foreach (var csPnt in cMobile.Items)
            {
                double lat = Convert.ToDouble(csPnt.Lat);
                double lng = Convert.ToDouble(csPnt.Lon);
                string label = csPnt.Name;

                // The label goes through JSON serialization so quotes and backslashes come out as
                // a valid JavaScript string literal.
                string script = $@"addLabeledMarker({lat.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                     {lng.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                     {JsonConvert.SerializeObject(label)});";

                // Esegui lo script
                await WebMngr.CoreWebView2.ExecuteScriptAsync(script);
            }

            // After all markers are added the map zooms to fit them.
            await WebMngr.CoreWebView2.ExecuteScriptAsync("zoomToMarkers();");
        }

        /// <summary>
        /// Writes a survey PDF for the loaded mobile items and opens it with the shell association.
        /// </summary>
        private async void btnPrint_Click(object sender, EventArgs e)
        {


            if (cMobile == null || cMobile.Items.Count == 0)
            {
                MessageBox.Show("No mobile data loaded");
                return;
            }

            string outputPdfPath;

            try
            {
                
                // Suggests the mobile file name with a pdf extension, without its folder, since
                // the dialog starts in Documents.
                outputPdfPath = Path.ChangeExtension(m_csAnMobileFile, "pdf");
                outputPdfPath = Path.GetFileName(outputPdfPath);

                using (var sfd = new SaveFileDialog())
                {
                    sfd.Filter = "PDF file (*.pdf)|*.pdf";
                    sfd.DefaultExt = "pdf";
                    sfd.AddExtension = true;
                    sfd.OverwritePrompt = true;
                    sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    sfd.FileName = outputPdfPath;
                    if (sfd.ShowDialog() != DialogResult.OK) return;
                    outputPdfPath = sfd.FileName;
                }

                Cursor.Current = Cursors.WaitCursor;

                // Azioni che non toccano la UI
                await Task.Run(() =>
                {
                    // Report generation runs on a worker thread so the dialog stays responsive; it
                    // reads the item list as it is when the task starts.
                    var ctx = new AnReportsPlug.Class.AnReportSurveyCntx(cMobile.Items, outputPdfPath);

                    if (!AnReportsPlug.Manager.AnReportMngr.DoPrintReportSurvey(ctx))
                    {
                        MessageBox.Show(AnReportsPlug.Manager.AnReportMngr.LastError);
                        return;
                    }


                    // The PDF opens only if its folder exists; a failed report returns before this
                    // step.
                    if (Directory.Exists(Path.GetDirectoryName(outputPdfPath)))
                    {
                        Process.Start(new ProcessStartInfo
                        {
                            FileName = outputPdfPath,
                            UseShellExecute = true
                        });
                    }
                });
            }
            catch (Exception cXc)
            {
                AnpPromptMng.WriteMessage("Print Analist mobile report error: " + cXc.Message);
                return;
            }
            finally
            {
                // The wait cursor is reset on every path, including cancel, error and success.
                Cursor.Current = Cursors.Default;
            }
        }

        
    }
}
