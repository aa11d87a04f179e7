/*
 * Hosts a Matterport tour in an embedded WebView2 browser and links it to the active AutoCAD
 * drawing in both directions. Camera poses posted by the page's script arrive in
 * WebMngr_WebMessageReceived, are debounced by a timer, and then recentre the drawing view and
 * place an arrow block at the matching drawing point. In the other direction, block references are
 * turned into AnMt3DObject contexts by SetContext and uploaded with their .glb model by
 * DoSyncBlock through a multipart REST call. The id returned by the server is posted back to the
 * page and stored as XData on the block. The tour URL is validated, saved in the drawing
 * dictionary and read back when the browser starts.
 */
using ZenriTra.Class;
using ZenriTra.Class.Matterport;
using ZenriTra.Properties;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using static Autodesk.AutoCAD.EditorInput.PromptGetOptions;

namespace ZenriTra.Dialogs.Matterport
{
    public partial class AnMtMatterportDlg : Form
    {

        private Point2d lastPoint;
        /// <summary>
        /// Latest pose received in "mode.inside"; it is overwritten by each new message and read
        /// only when the debounce timer fires.
        /// </summary>
        private MatterportPose lastPose;
        /// <summary>
        /// Created on the first inside pose and reused afterwards; it is restarted on every pose so
        /// the drawing updates once per pause in camera movement.
        /// </summary>
        private Timer debounceTimer;
        private Point3d cLastRotation;
        /// <summary>
        /// Page opened in the system browser by the help button.
        /// </summary>
        private static string m_csHelpUrl = @"https://help.tourbridge.example/matterport-digital-sync/";
        #region Constructors
        ///----------------------------------------------------------------------------
        public AnMtMatterportDlg()
        {
            // Must run first: it creates WebMngr, which InitializeWebView uses. InitializeWebView
            // is async void, so the constructor carries on after its first await, before the
            // browser runtime is ready.
            InitializeComponent();
            InitializeWebView();
            Closed += new EventHandler(WebDialog_Closed);
        }
        ///----------------------------------------------------------------------------
        private void WebDialog_Closed(object sender, EventArgs e)
        {
            // Detaches the handlers before disposing the browser so no page message or navigation
            // event reaches a disposed control.
            WebMngr.WebMessageReceived -= WebMngr_WebMessageReceived;
            WebMngr.CoreWebView2.NavigationCompleted -= CoreWebView2_NavigationCompleted;
            if (WebMngr.CoreWebView2 != null) WebMngr.CoreWebView2.Stop();
            WebMngr.Dispose();           
        }
        /// <summary>
        /// //--------------------------------------------------------------------------
        /// </summary>
        internal void InitInterface()
        {
            //Get remote url previous set
            string csUrl = string.Empty;
            // Reads the URL that m_btnNavigate_Click stored in the drawing dictionary, so each
            // drawing remembers its own tour. Navigating needs WebMngr.CoreWebView2, which is null
            // until InitializeWebView has finished.
            AnpPromptMng.ReadFromDbDictionary("MATTERSALES_SYNC_URL", ref csUrl);
            m_txtUrl.Text = csUrl;
            if (!string.IsNullOrEmpty(m_txtUrl.Text))
            {
                WebMngr.CoreWebView2.Navigate(m_txtUrl.Text);
                WebMngr.Visible = true;
            }
            else
            {
                // Placeholder text; it contains spaces, so ValidateUrl rejects it if Enter is
                // pressed before a real URL is pasted.
                m_txtUrl.Text = "Paste here Matterport URL";
                WebMngr.Visible = false;
            }
        }
        ///----------------------------------------------------------------------------
        private async void InitializeWebView()
        {
            // Control initial configuration 
            if (WebMngr.CoreWebView2 == null)
            {
                // Runs only when the core browser is not yet created. Any failure is reported at
                // the command prompt and returns early, leaving CoreWebView2 null so the
                // subscription block below is skipped.
                try
                {
                    // Define the path to the WebView2 runtime folder
                    string loaderDllFolderPath = Path.Combine(
                        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                        "runtimes", "win-x64", "native");
                    // Set the path for the WebView2 runtime folder
                    CoreWebView2Environment.SetLoaderDllFolderPath(loaderDllFolderPath);

                    // User data path
                    string userDataFolder = Path.Combine(Path.GetTempPath(), @"Melbelix_WebView2_Data");

                    // Define custom environment options
                    CoreWebView2EnvironmentOptions envOptions = new CoreWebView2EnvironmentOptions(
                        additionalBrowserArguments: null,
                        language: null,
                        targetCompatibleBrowserVersion: null,
                        allowSingleSignOnUsingOSPrimaryAccount: false,
                        customSchemeRegistrations: null
                    );

                    // Create the environment with the defined options
                    CoreWebView2Environment webView2Environment = await CoreWebView2Environment.CreateAsync(null, userDataFolder, envOptions);
                    // Binds the control to the custom environment; the native loader folder next
                    // to this assembly and a user data folder under the temp path are set above
                    // before the environment is created.
                    await WebMngr.EnsureCoreWebView2Async(webView2Environment);

                    WebMngr.DefaultBackgroundColor = Color.White;
                }
                catch (Exception excep)
                {
                    AnpPromptMng.WriteMessage("\n WebView2 initialization error: " + excep.Message);
                    return;
                }
            }

            if (WebMngr.CoreWebView2 != null)
            {
                // Sottoscrivo l'evento WebMessageReceived
                WebMngr.CoreWebView2.WebMessageReceived -= WebMngr_WebMessageReceived;
                // Removing the handler before adding it keeps a single subscription if this method
                // runs more than once.
                WebMngr.CoreWebView2.WebMessageReceived += WebMngr_WebMessageReceived;

                //Get remote url previous set
                string csUrl = string.Empty;
                AnpPromptMng.ReadFromDbDictionary("MATTERSALES_SYNC_URL", ref csUrl);
                m_txtUrl.Text = csUrl;
                if (!string.IsNullOrEmpty(m_txtUrl.Text))
                {
                    // Restores the stored tour; with no stored URL the browser stays hidden and
                    // focus goes to the URL box so the user can paste one.
                    WebMngr.CoreWebView2.Navigate(m_txtUrl.Text);
                    WebMngr.Visible = true;
                }
                else
                {
                    WebMngr.Visible = false;
                    m_txtUrl.Focus();
                }
            }
        }
        //---------------------------------------------------------------------------
        private void WebMngr_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            try
            {
                // Any message that fails to deserialize, or any error here, is swallowed so a
                // malformed post from the page cannot break the dialog.
                MatterportPose pose = JsonConvert.DeserializeObject<MatterportPose>(e.WebMessageAsJson);
                // Poses from other modes are ignored, so the drawing follows the camera only while
                // it is inside the model.
                if (pose.Mode == "mode.inside")
                {
                    lastPose = pose;

                    // (Ri)Crea il timer
                    if (debounceTimer == null)
                    {
                        debounceTimer = new Timer();
                        debounceTimer.Interval = 350; // millisecondi, puoi regolare
                        debounceTimer.Tick += DebounceTimer_Tick;
                    }

                    // Stop then Start resets the countdown: a burst of poses 100 ms apart never
                    // fires Tick, and Tick runs 350 ms after the last one.
                    debounceTimer.Stop();
                    debounceTimer.Start();
                }
            }catch(Exception excep)
            {

            }
            
        }
        //---------------------------------------------------------------------------
        private void DebounceTimer_Tick(object sender, EventArgs e)
        {
            // Stopped at once so Tick runs one time per burst, not every 350 ms while idle.
            debounceTimer.Stop();

            if (lastPose != null)
            {
                // Crea il punto 3D
                Point3d point3d = new Point3d(lastPose.Pos.X, -lastPose.Pos.Z, lastPose.Pos.Y);

                // Imposta direzione della telecamera (es. guarda verso Z negativo)
                SetCameraViewFromMatterport(point3d, new Vector3d(0, 0, 1));

                // Turns the yaw in degrees into radians in the range 0 to 2π: -90 becomes 270
                // degrees, about 4.712 rad, while 45 stays 45 degrees, about 0.785 rad.
                double yawRadians = (lastPose.Rot.Y < 0) ? (360 + lastPose.Rot.Y) * (Math.PI / 180.0) : lastPose.Rot.Y * (Math.PI / 180.0);

                AnpCloudPointsMng.AddArrowBlock(new Point3d(lastPose.Pos.X, -lastPose.Pos.Z, lastPose.Pos.Y), yawRadians);
            }
        }
        ///---------------------------------------------------------------------------
        private void CoreWebView2_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // Polls every 100 ms until the page exposes mpSdk, then subscribes to camera pose
            // changes and sends each pose to the host with postMessage, which raises
            // WebMngr_WebMessageReceived above.
            string script =
                @"
                (function() {
                const checkVar = () => {
                    if (mpSdk !== undefined) {
                        let lastSent = 0;
                        const throttleDelay = 2000; // ogni 2000ms
                        const now = Date.now();
                        if (now - lastSent > throttleDelay) {
                            lastSent = now;
                            mpSdk.Camera.pose.subscribe(function (pose) {
                                poseCache = pose;
                                window.chrome.webview.postMessage(pose);
                            });
                        }
                    } else {
                        setTimeout(checkVar, 100); // riprova tra 100ms
                    }
                };
                checkVar();
            })();";

            WebMngr.ExecuteScriptAsync(script);
        }
        ///---------------------------------------------------------------------------
        private void AnMtMatterportDlg_Load(object sender, EventArgs e)
        {

        }
        ///---------------------------------------------------------------------------    
        private void AnMtMatterportDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling the close and hiding instead keeps this instance, its loaded page and its
            // handlers alive so the dialog can be shown again without reloading.
            e.Cancel = true;
            this.Hide();
        }
        ///----------------------------------------------------------------------------
        public void SetCameraViewFromMatterport(Point3d target, Vector3d direction)
        {
            // Ottieni documento attivo e correlato editor
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // The target becomes the centre of the current view and the normalized direction its
            // view direction; other view settings come from the current view unchanged.
            Editor ed = doc.Editor;
            Transaction tr1;

            using (tr1 = doc.TransactionManager.StartTransaction())
            {
                ViewTableRecord view = ed.GetCurrentView();

                // Calcola la direzione della vista
                Vector3d viewDir = direction.GetNormal();

                // Imposta i dati della vista
                view.Target = target;
                view.ViewDirection = viewDir;
                ed.SetCurrentView(view);

                tr1.Commit();
            }
        }
        ///---------------------------------------------------------------------------
        private void m_btnNavigate_Click(object sender, EventArgs e)
        {
            // Reached from the paste button and from Enter in the URL box; an invalid URL hides
            // the browser and stores nothing.
            string csUrl = m_txtUrl.Text.Trim();

            if (!ValidateUrl(csUrl))
            {
                WebMngr.Visible = false;
                return;
            }

            if (!Regex.IsMatch(csUrl, @"^https?:\/\/", RegexOptions.IgnoreCase))
            {
                csUrl = "https://" + csUrl;
                m_txtUrl.Text = csUrl;
            }

            WebMngr.Visible = true;

            WebMngr.CoreWebView2.Navigate(csUrl);

            // Saved only after a valid URL, so InitializeWebView and InitInterface restore it the
            // next time the drawing is used.
            AnpPromptMng.WriteToDbDictionary("MATTERSALES_SYNC_URL", csUrl);
        }
        ///---------------------------------------------------------------------------
        ///<summary>Url validation</summary>
        private bool ValidateUrl(string csUrl)
        {

            if (string.IsNullOrEmpty(csUrl)) return false;

            // Optional http or https scheme, a host ending in a dot and at least two letters, an
            // optional port and an optional path without spaces. "localhost" fails because it has
            // no dot part; "a.bc:8080/x" passes.
            string pattern = @"^(https?:\/\/)?([a-zA-Z0-9\-\.]+)(\.[a-zA-Z]{2,})(:\d+)?(\/[^\s]*)?$";
            return Regex.IsMatch(csUrl, pattern, RegexOptions.IgnoreCase);
        }
        ///---------------------------------------------------------------------------
        private void m_btnPaste_Click(object sender, EventArgs e)
        {
            if (Clipboard.ContainsText())
            {
                string csText = Clipboard.GetText();
                m_txtUrl.Text = csText;

                // The box is updated even with empty clipboard text, but navigation runs only when
                // there is text.
                if (string.IsNullOrEmpty(csText)) return;

                m_btnNavigate_Click(sender, e);
            }
        }
        ///---------------------------------------------------------------------------
        private void m_txtUrl_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) m_btnNavigate_Click(sender, e);
        }
        ///---------------------------------------------------------------------------
        private void m_btnHelp_Click(object sender, EventArgs e)
        {
            AnpCommon.GoToUrl(m_csHelpUrl);
        }
        ///---------------------------------------------------------------------------
        private void m_pickBlock_Click(object sender, EventArgs e)
        {
            // The finally block hides the progress bar whether or not the sync throws;
            // PrepareContext may leave it unset and the null-conditional then skips the hide.
            try
            {
                AnMt3DObject oContext;
                if (!PrepareContext(out oContext) || oContext == null) return;
                // A fixed bar for a single block: both values are set to the halfway point and
                // then to full before the upload starts.
                Program.AnpProgressBar = new AnpProgressBar("Melbelix MatterSync", "synchronization...", false, 10, 10);
                Program.AnpProgressBar.SetProgressBarValue(5);
                Program.AnpProgressBar.SetProgressBarValue2(10);
                ((Control)Program.AnpProgressBar).Show();

                DoSyncBlock(oContext);
            }
            finally
            {
                ((Control)Program.AnpProgressBar)?.Hide();
            }
        }
        ///---------------------------------------------------------------------------
        private bool PrepareContext(out AnMt3DObject cContext)
        {
            cContext = null;
            try
            {
                Entity entity;
                // A positive result from SelectEntity is treated as a failed or cancelled pick,
                // restricted here to block references.
                if (AnpPromptMng.SelectEntity(out entity, "INSERT", Properties.AnpCustomResource.msgBlockSel, "") > 0)
                {
                    AnpPromptMng.WriteMessage("\n Invalid block selection");
                    return false;
                }

                BlockReference blockRef = entity as BlockReference;

                if (blockRef == null)
                {
                    AnpPromptMng.WriteMessage("\n Block not founded");
                    return false;
                }

                // All further data (stored id, geometry, .glb path, project key) is gathered by
                // SetContext, which reports its own errors.
                if (!SetContext(out cContext, blockRef)) return false;

                return true;
            }
            catch (Exception excep)
            {
                return false;
            }
        }
        ///---------------------------------------------------------------------------
        private bool SetContext(out AnMt3DObject cContext, BlockReference cBlockRef)
        {
            cContext = null;
            try
            {
                cContext = new AnMt3DObject();
                cContext.BlockId = cBlockRef.Id;

                #region Get Oid from 3D Object Block
                string csOid;
                // Reads the server id saved by an earlier upload; it is kept only when it parses
                // as a positive integer, so DoSyncBlock can tell a new object from one already
                // uploaded.
                Program.AnpDocument.Database.GetXData(cContext.BlockId, "MATTERSYNC", "OBJECT3D_OID", out csOid);
                int iOid;
                if (!string.IsNullOrEmpty(csOid) && int.TryParse(csOid, out iOid) && iOid > 0)
                {
                    cContext.Object3DOid = iOid;
                }
                #endregion

                // Get the position of the block
                cContext.Pos = new AnMt3D(cBlockRef.Position.X, cBlockRef.Position.Z, -cBlockRef.Position.Y);
                // Position goes back to the pose layout as (X, Z, -Y): block at (1, -3, 2) gives
                // (1, 2, 3), the inverse of the mapping in DebounceTimer_Tick.
                cContext.Scale = new AnMt3D(cBlockRef.ScaleFactors.X, cBlockRef.ScaleFactors.Y, cBlockRef.ScaleFactors.Z);

                // Get the extente size of the block
                Extents3d extents = cBlockRef.GeometricExtents;
                // Width, depth and height come from the world-space bounding box, so they include
                // the block's scale and rotation; they are stored as (width, height, depth) to
                // match the position axis order.
                double width = extents.MaxPoint.X - extents.MinPoint.X;
                double depth = extents.MaxPoint.Y - extents.MinPoint.Y;
                double height = extents.MaxPoint.Z - extents.MinPoint.Z;
                cContext.Size = new AnMt3D(width, height, depth);

                double azimuthRadians = 0.0;
                azimuthRadians = (2 * Math.PI) - cBlockRef.Rotation;
                azimuthRadians -= 0.5 * Math.PI;
                // The three steps reduce to Rotation minus π: a block rotated 0 gives -π, one
                // rotated π/2 gives -π/2; the angle is stored as rotation around the second
                // (vertical) axis.
                azimuthRadians = Math.PI / 2 - azimuthRadians;
                cContext.Rotation = new AnMt3D(0.0, azimuthRadians, 0.0);

                cContext.Lock = false;

                #region Get Path of glb
                string csGlbFolder = Settings.Default.g_GlbFolder;
                // A missing folder setting opens the parameter dialog; cancelling it stops the
                // context with an error message.
                if (string.IsNullOrEmpty(csGlbFolder) && new AnMtClassifyParamDlg().ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    AnpPromptMng.WriteMessage("\n Glb folder empty");
                    return false;
                }

                // The model file is found by block name: a block named "Chair" needs "Chair.glb"
                // in the configured folder, else the block is skipped.
                string csFile = cBlockRef.Name + ".glb";
                string csPath = Path.Combine(csGlbFolder, csFile);
                if (!File.Exists(csPath))
                {
                    AnpPromptMng.WriteMessage("Glb file " + csPath + " not exist");
                    return false;
                }
                cContext.GlbFilePath = csPath;
                #endregion

                #region Get the key from custom url
                string tmpUrl = new Uri(m_txtUrl.Text).AbsolutePath;
                string csPrjOidCrypt = Path.GetFileName(tmpUrl);
                cContext.PrjOidCrypt = csPrjOidCrypt;
                #endregion

                return true;
            }
            catch (Exception excep)
            {
                AnpPromptMng.WriteMessage("\n SetContext exception: " + excep.Message);
                return false;
            }
        }
        ///---------------------------------------------------------------------------
        private void DoSyncBlock(AnMt3DObject cContext)
        {
            try
            {
                // Each failure below, validation, HTTP or server status, ends in the single catch,
                // so one bad block is reported and a batch in DoSyncAllBlock goes on to the next.
                if (cContext == null) throw new Exception("Invalid 3D Object Context");
                if (string.IsNullOrEmpty(cContext.PrjOidCrypt)) throw new Exception("Project oid is empty");
                if (string.IsNullOrEmpty(cContext.GlbFilePath)) throw new Exception("Glb path is empty");

                var glbUpload = Path.GetFileName(cContext.GlbFilePath);

                var options = new RestClientOptions("https://work.tourbridge.example");

                var client = new RestClient(options);

                var request = new RestRequest("/it-it/admin/MPPromotionWeb/Matterport/FactoryObject3D", Method.Post);
                request.AlwaysMultipartFormData = true;
                request.AddFile("Attach", cContext.GlbFilePath);
                // The id is sent only when the block already holds one from an earlier upload;
                // without it the request carries no Oid field.
                if (cContext.Object3DOid > 0)
                {
                    request.AddParameter("Oid", cContext.Object3DOid);
                }
                request.AddParameter("FileName", glbUpload);
                request.AddParameter("PrjOidCrypt", cContext.PrjOidCrypt);
                request.AddParameter("XPos", cContext.Pos.X);
                request.AddParameter("YPos", cContext.Pos.Y);
                request.AddParameter("ZPos", cContext.Pos.Z);
                request.AddParameter("XSize", cContext.Size.X);
                request.AddParameter("YSize", cContext.Size.Y);
                request.AddParameter("ZSize", cContext.Size.Z);
                request.AddParameter("XScale", "1");
                request.AddParameter("YScale", "1");
                request.AddParameter("ZScale", "1");
                request.AddParameter("XRotation", cContext.Rotation.X);
                request.AddParameter("YRotation", cContext.Rotation.Y);
                request.AddParameter("ZRotation", cContext.Rotation.Z);
                request.AddParameter("Lock", cContext.Lock);

                RestResponse response = client.Execute(request);

                // Any HTTP status other than 200 is treated as an error, using the transport error
                // message.
                if (response.StatusCode != HttpStatusCode.OK) throw new Exception(response.ErrorMessage);

                ApiResponse cOBJ = JsonConvert.DeserializeObject<ApiResponse>(response.Content);

                // A status of 0 in the JSON body is success; any other value carries the server
                // message.
                if (cOBJ.Status != 0) throw new Exception(cOBJ.StatusMessage);

                #region Send message to js
                int iObj3DOid = cOBJ.Object3DOid;
                // Costruisci il messaggio da inviare a JS
                string script = $@"window.postMessage({{action: 'mp_obj3D_add', Object3DOid: {iObj3DOid.ToString()}}}, '*');";

                // Esegui lo script JavaScript nel browser
                WebMngr.ExecuteScriptAsync(script);
                #endregion

                // Saving the returned id on the block means the next sync of this block sends it
                // as Oid.
                Program.AnpDocument.Database.SetXData(cContext.BlockId, "MATTERSYNC", "OBJECT3D_OID", iObj3DOid.ToString());
            }
            catch (Exception excep)
            {
                AnpPromptMng.WriteMessage("\n Error on upload block: " + excep.Message);
            }
        }
        ///---------------------------------------------------------------------------
        private void m_btnUploadAll_Click(object sender, EventArgs e)
        {
            DoSyncAllBlock();
        }
        ///---------------------------------------------------------------------------
        private void DoSyncAllBlock()
        {
            try
            {

                List<AnMt3DObject> oObjList;
                if (!GetAllBlcoks(out oObjList)) throw new Exception("Error on get all blocks");

                // The bar runs from 0 to the block count; an empty list shows a bar with no steps
                // and uploads nothing.
                Program.AnpProgressBar = new AnpProgressBar("Melbelix MatterSync", "synchronization...", false, oObjList.Count, oObjList.Count);
                Program.AnpProgressBar.SetProgressBarValue(0);
                Program.AnpProgressBar.SetProgressBarValue2(0);
                ((Control)Program.AnpProgressBar).Show();

                // Starts at 1 so the bar shows each block as done after its upload: with 3 blocks
                // the values go 1, 2, 3.
                int iProgress = 1;
                foreach (AnMt3DObject cObj in oObjList)
                {
                    DoSyncBlock(cObj);
                    Program.AnpProgressBar.SetProgressBarValue(iProgress);
                    Program.AnpProgressBar.SetProgressBarValue2(iProgress);
                    iProgress++;
                }
            }
            catch (Exception excep)
            {
                AnpPromptMng.WriteMessage(excep.Message);
            }
            finally
            {
                ((Control)Program.AnpProgressBar)?.Hide();
                // Cleared so a later single-block sync does not reuse a hidden bar from this
                // batch.
                Program.AnpProgressBar = null;
            }
        }
        ///---------------------------------------------------------------------------
        private bool GetAllBlcoks(out List<AnMt3DObject> cObjectList)
        {
            cObjectList = new List<AnMt3DObject>();
            try
            {
                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                ObjectId selectedId = ObjectId.Null;

                using (doc.LockDocument())
                {
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        Editor ed = Program.AnpDocument.ActiveEditor;
                        // DXF group 0 with "INSERT" limits the selection to block references in
                        // the whole drawing.
                        SelectionFilter f = new SelectionFilter
                                            (
                                             new TypedValue[]
                                             {
                                                    new TypedValue(0, "INSERT")
                                             }
                                            );
                        PromptSelectionResult res = ed.SelectAll(f);

                        SelectionSet ss = res.Value;
                        // SelectAll yields no set when nothing matches; that counts as a failure,
                        // so a drawing without blocks makes DoSyncAllBlock report an error.
                        if (ss == null) return false;
                        ObjectId[] idArray = ss.GetObjectIds();

                        AnMt3DObject oContext = null;
                        for (int i = 0; i < idArray.Length; i++)
                        {
                            BlockReference blkref = tr.GetObject(idArray[i], OpenMode.ForRead) as BlockReference;
                            // Only references owned by model space are kept, so blocks nested in
                            // other blocks or in layouts are not uploaded.
                            if (blkref.BlockName != "*Model_Space") continue;
                            // Blocks named "ANP_ARROW" are excluded from the upload.
                            if (blkref.Name == "ANP_ARROW") continue;
                            if (blkref.IsErased) continue;
                            // A block whose context fails, for example without a matching .glb
                            // file, is skipped after SetContext prints its message.
                            if (!SetContext(out oContext, blkref)) continue;
                            cObjectList.Add(oContext);
                        }
                    }
                }
                // True even when every block was skipped; false only on a missing selection set or
                // an exception.
                return true;
            }
            catch (Exception excep)
            {
                AnpPromptMng.WriteMessage(excep.Message);
                return false;
            }
        }
        ///---------------------------------------------------------------------------
        private void AnMtMatterportDlg_MouseLeave(object sender, EventArgs e)
        {
            // When the mouse leaves the dialog, keyboard focus goes back to the drawing so typed
            // commands reach the editor.
            AnpPromptMng.SetFocusToActiveDocument();
            AnpUtil.AcSetFocus();
        }
        ///---------------------------------------------------------------------------

        #endregion

        private void AnMtMatterportDlg_Leave(object sender, EventArgs e)
        {
            // Same focus handoff as on mouse leave, for when the dialog loses focus.
            AnpPromptMng.SetFocusToActiveDocument();
            AnpUtil.AcSetFocus();
        }
    }
}
