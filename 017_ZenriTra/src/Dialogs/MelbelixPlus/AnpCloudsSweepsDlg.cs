/*
 * Lists the sweeps of the current E57 project in a grid, switches each sweep's point cloud on and
 * off through its ANP_CLOUD_n layer, zooms the drawing to the matching ANP_SWEEP block, and shows
 * a 360-degree skybox of the sweep in an embedded WebView2 page. InitInterface or LoadE57Prj sets
 * E57Project, then InitializeGrid and PopulateGrid build the rows from the project parts and the
 * layer states. A checkbox edit is committed at once, fires CellValueChanged and reaches
 * ProcessCell, which zooms, queues View360, attaches or builds the cloud with DoLoadRcp and sets
 * the layer visibility. The project file path is read from the drawing dictionary key "CUR-E57"
 * each time it is needed, and SaveProject writes the project back there. The form width switches
 * between 409 (list only) and 1091 (list plus browser).
 */
using ZenriTra.Dialogs.AnalistPlus;
using ZenriTra.Class.AnpCloud;
using ZenriTra.Properties;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.MelbelixPlus
{
    public partial class AnpCloudsSweepsDlg : Form
    {
        /// <summary>
        /// Opened in the default browser by the Help button through AnpCommon.GoToUrl.
        /// </summary>
        private string m_csHelpUrl = @"https://blog.vendor.example/matterport-cloudexplorer/";
        /// <summary>
        /// Local page loaded into webView21; InitWebview turns it into a file URL with forward
        /// slashes.
        /// </summary>
        private string m_csHtmlSourceFilePath = @"C:\Melbelix Group\Resource\www\skybox.html";
        private CheckBox headerPartCheckBox;
        private CheckBox headerCloudCheckBox;
        private CheckBox headerSweepPartCheckBox;
        /// <summary>
        /// Loaded project whose Parts list is indexed by grid row in View360, ProcessCell and
        /// SyncCloud; InitInterface sets it only while it is null, LoadE57Prj replaces it.
        /// </summary>
        private AnpE57Project E57Project;
        public static bool DisableZoom;
        /// <summary>
        /// Label ("Skybox n", n = row + 1) of the sweep last posted to the page; View360 skips
        /// posting again for the same label, and LoadE57Prj clears it so a new project is always
        /// posted.
        /// </summary>
        private string m_csCurrentSkyboxViewed = string.Empty;
        /// <summary>
        /// While true, m_cGrid_CellValueChanged returns at once, so during DoPickSweep the
        /// ProcessCell call made by SearchInGrid is not repeated by the value change it causes.
        /// </summary>
        private bool bPick = false;

        public AnpCloudsSweepsDlg()
        {
            // The controls must exist before InitWebview touches webView21.
            InitializeComponent();
            InitWebview();
            Closed += WebDialog_Closed;
        }

        /// <summary>
        /// Detaches the message handler, stops any navigation and disposes the browser control when
        /// the form closes.
        /// </summary>
        private void WebDialog_Closed(object sender, EventArgs e)
        {
            // CoreWebView2 stays null until EnsureCoreWebView2Async completes, so the handler is
            // removed only if the core was created.
            if (webView21.CoreWebView2 != null) webView21.CoreWebView2.WebMessageReceived -= WebView21_WebMessageReceived;
            webView21.CoreWebView2?.Stop();
            webView21.Dispose();
        }

        /// <summary>
        /// async void: the caller (the constructor or IsActive) gets control back at the first
        /// await and does not wait for the browser to be ready. Once the core exists, later calls
        /// do nothing except set the background colour.
        /// </summary>
        public async void InitWebview()
        {
            // Transparent background.
            webView21.DefaultBackgroundColor = Color.Transparent;

            if (webView21.CoreWebView2 == null)
            {
                string webViewRuntimeFolder = string.Empty;

                string appDataPath = System.Windows.Forms.Application.LocalUserAppDataPath;
                // The WebView2 loader DLL is looked for in runtimes\win-x64\native under the
                // folder of the host executable.
                webViewRuntimeFolder = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "runtimes", "win-x64", "native");

                // A failure to set the loader folder is only reported as a message; environment
                // creation still goes ahead.
                try
                {
                    CoreWebView2Environment.SetLoaderDllFolderPath(webViewRuntimeFolder);
                }
                catch (Exception ex)
                {
                    AnpPromptMng.WriteMessage("\nInit wb2");
                }

                CoreWebView2Environment env = await CoreWebView2Environment.CreateAsync(
                    null,
                    Path.GetTempPath(),
                    new CoreWebView2EnvironmentOptions(
                        "--allow-file-access-from-files"
                    ));

                await webView21.EnsureCoreWebView2Async(env);
                // The ?t= query holds the current ticks, so each load uses a new URL and the page
                // is not served from cache.
                webView21.Source = new Uri($"file:///{m_csHtmlSourceFilePath.Replace("\\", "/")}?t={DateTime.Now.Ticks}");
                // Removing before adding keeps the handler attached exactly once.
                webView21.CoreWebView2.WebMessageReceived -= WebView21_WebMessageReceived;
                webView21.CoreWebView2.WebMessageReceived += WebView21_WebMessageReceived;
                // Collapse to the list-only width once the browser is ready.
                Width = 409;
                loadingpanel.Visible = false;
            }
        }

        /// <summary>
        /// The page posts the string "SkyboxCaricato" when a skybox has finished loading; the
        /// loading panel is then hidden through Invoke on the UI thread.
        /// </summary>
        private void WebView21_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            if (e.TryGetWebMessageAsString() == "SkyboxCaricato")
            {
                this.Invoke(new Action(() => loadingpanel.Visible = false));
            }
        }

        /// <summary>
        /// Sends the six cube-face image URLs of a sweep to the page and opens the browser area.
        /// The row index selects E57Project.Parts[rowIndex]; the images are read from a folder next
        /// to the part's LAS file.
        /// </summary>
        private async void View360(int rowIndex)
        {
            // Out-of-range rows and a missing or empty project do nothing.
            if (rowIndex < 0 || rowIndex >= m_cGrid.Rows.Count)
                return;

            if (E57Project == null || E57Project.Parts == null || E57Project.Parts.Count <= 0)
                return;

            // Sweep task 
            string csCurEntity = "Skybox " + (rowIndex + 1).ToString();
            // For example row 2 gives "Skybox 3"; if that skybox is already shown, the browser
            // area is only reopened and nothing is posted.
            if (csCurEntity == m_csCurrentSkyboxViewed)
            {
                if (this.Width < 1091) this.Width = 1091;
                return;
            }

            try
            {
                AnpE57Part part = this.E57Project.Parts[rowIndex];
                string csProjectPath = string.Empty;
                // LasFile is relative to the folder of the project file stored under "CUR-E57".
                AnpPromptMng.ReadFromDbDictionary("CUR-E57", ref csProjectPath);
                if (string.IsNullOrEmpty(csProjectPath))
                {
                    AnpPromptMng.WriteMessage("No e57 project found");
                    return;
                }

                if (!string.IsNullOrEmpty(part.LasFile))
                {
                    // The images folder is named after the LAS file plus "_images" and sits beside
                    // it, for example "scans/Sweep1.laz" under the project folder gives
                    // "scans/Sweep1_images".
                    string csFolderName = Path.GetFileNameWithoutExtension(part.LasFile) + "_images";
                    string csImagesPath = Path.Combine(Path.GetDirectoryName(Path.Combine(Path.GetDirectoryName(csProjectPath), part.LasFile)), csFolderName);


                    // A missing or empty images folder ends the call with a message and no width
                    // change.
                    if (!Directory.Exists(csImagesPath) || Directory.GetFiles(csImagesPath).Length == 0)
                    {
                        AnpPromptMng.WriteMessage("Empty images skybox folder");
                        return;
                    }

                    var imagesBase64 = new Dictionary<string, string>();
                    foreach (var file in Directory.GetFiles(csImagesPath))
                    {

                        string key = Path.GetFileNameWithoutExtension(file);
                        imagesBase64[key] = file.Replace("\\", "/");
                    }

                    // Face names expected by the page mapped to files "Skybox 0" to "Skybox 5": 0
                    // Top, 1 Front, 2 Right, 3 Back, 4 Left, 5 Bottom.
                    var imagePaths = new Dictionary<string, string>
                {
               {"Right", "file:///" + Path.Combine(csImagesPath, "Skybox 2.jpg").Replace("\\","/") },
               {"Left",  "file:///" + Path.Combine(csImagesPath, "Skybox 4.jpg").Replace("\\","/") },
               {"Top",    "file:///" + Path.Combine(csImagesPath, "Skybox 0.jpg").Replace("\\","/") },
               {"Bottom", "file:///" + Path.Combine(csImagesPath, "Skybox 5.jpg").Replace("\\","/") },
               {"Front",   "file:///" + Path.Combine(csImagesPath, "Skybox 1.jpg").Replace("\\","/") },
               {"Back",  "file:///" + Path.Combine(csImagesPath, "Skybox 3.jpg").Replace("\\","/") }
           };

                    // The map is sent as a JSON object keyed by face name; if CoreWebView2 is
                    // still null, the resulting exception is caught below and written as a
                    // message.
                    string imageData = JsonConvert.SerializeObject(imagePaths);
                    webView21.CoreWebView2.PostWebMessageAsJson(imageData);

                }

             
                // Width 1091 opens the right-hand browser area; 409 shows only the list. Invoke
                // keeps the change on the UI thread.
                this.Invoke(new Action(() => this.Width = 1091));
                // Recorded only after the post and the resize succeed, so a failed call is retried
                // next time.
                m_csCurrentSkyboxViewed = csCurEntity;
            }
            catch (Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
            }

        }


        /// <summary>
        /// One-time setup from a project object: builds the columns and rows only when no project
        /// is loaded yet, so a second call cannot add the columns twice. Any exception is
        /// swallowed, and the width is collapsed in every case.
        /// </summary>
        public void InitInterface(AnpE57Project cE57Project)
        {
            try
            {
                if (this.E57Project != null)
                    return;
                this.E57Project = cE57Project;
                InitializeGrid();
                PopulateGrid();
                this.loadingpanel.Visible = false;
            }
            catch
            {

            }
            this.Width = 409; // senza cloud pannel
        }

        /// <summary>
        /// Starts browser creation again (no effect once the core exists), collapses to the list
        /// width and reports whether a project has been loaded.
        /// </summary>
        internal bool IsActive(string csPath)
        {
            InitWebview();

            this.Width = 409;

            if (E57Project != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Defines the three columns in this order, so PartName is index 0, IsCloudChecked 1 and
        /// ActionButton 2; SearchInGrid and m_cGrid_CellClick rely on this order. The first two
        /// bind to DataTable columns of the same name through DataPropertyName, while ActionButton
        /// has no data and is painted by M_cGrid_CellPainting. Columns and handlers are added on
        /// each call, so it must run once.
        /// </summary>
        private void InitializeGrid()
        {
            m_cGrid.AutoGenerateColumns = false;
            m_cGrid.AllowUserToAddRows = false;
            m_cGrid.ColumnHeadersDefaultCellStyle.BackColor = Color.DarkSlateBlue;
            m_cGrid.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            m_cGrid.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 10, FontStyle.Bold);
            m_cGrid.EnableHeadersVisualStyles = false;

            // Colonna PartName
            var partNameColumn = new DataGridViewTextBoxColumn
            {
                Name = "PartName",
                HeaderText = "",
                DataPropertyName = "PartName",
                ReadOnly = true,
                Width = 120
            };

            // Colonna Cloud Checkbox
            var textureColumn = new GridViewCheckBoxColumn
            {
                Name = "IsCloudChecked",
                HeaderText = "Cloud",
                DataPropertyName = "IsCloudChecked",
                Width = 120,
            };

            // Button column with no text; its icon is drawn in M_cGrid_CellPainting.
            var editColumn = new DataGridViewButtonColumn
            {
                Name = "ActionButton",
                HeaderText = string.Empty,
                Text = string.Empty,
                UseColumnTextForButtonValue = true,
                Width = 34
            };


            m_cGrid.Columns.Add(partNameColumn);
            m_cGrid.Columns.Add(textureColumn);
            m_cGrid.Columns.Add(editColumn);

            // Allinea al centro checkbox colonna
            m_cGrid.Columns["IsCloudChecked"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            // Sottoscrivi gli eventi della griglia
            m_cGrid.CellValueChanged += m_cGrid_CellValueChanged;
            // Commits a checkbox edit as soon as it is clicked, so CellValueChanged fires at once
            // rather than when the cell loses focus.
            m_cGrid.CurrentCellDirtyStateChanged += m_cGrid_CurrentCellDirtyStateChanged;
            m_cGrid.CellPainting += M_cGrid_CellPainting;

            // Row height equals the button column width, giving a square cell for the icon.
            m_cGrid.RowTemplate.Height = 34;

        }

        /// <summary>
        /// Paints each ActionButton cell normally, then draws the sweep_360 image centred on it.
        /// For a 34 by 34 cell and a 16 by 16 image, x = Left + 9 and y = Top + 9.
        /// </summary>
        private void M_cGrid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Header cells (row -1) keep their default painting.
            if (e.RowIndex < 0)
                return;

            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 &&
                m_cGrid.Columns[e.ColumnIndex].Name == "ActionButton")
            {
                e.Paint(e.CellBounds, DataGridViewPaintParts.All);
                Image img = AnpCustomResource.sweep_360;
                int imgWidth = img.Width;
                int imgHeight = img.Height;
                int x = e.CellBounds.Left + (e.CellBounds.Width - imgWidth) / 2;
                int y = e.CellBounds.Top + (e.CellBounds.Height - imgHeight) / 2;
                e.Graphics.DrawImage(img, new Rectangle(x, y, imgWidth, imgHeight));
                // Marks the cell as painted so the grid does not draw over the icon.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Builds a DataTable with one row per part whose name ends in digits. The label is "Sweep
        /// " plus that number + 1, and the box is checked when layer ANP_CLOUD_ plus number + 1
        /// exists and is on. Example: part "Sweep 0" gives label "Sweep 1" and layer ANP_CLOUD_1.
        /// </summary>
        private void PopulateGrid()
        {
            var data = new DataTable();
            data.Columns.Add("PartName", typeof(string));
            data.Columns.Add("IsCloudChecked", typeof(bool));

            bool isCloudChecked = false;
            string csPartPath = string.Empty;
            string csRefLayer = "ANP_CLOUD_";
            string csShortRef = string.Empty;
            string pattern = @"\d+$";

            // The layer lookups below use the shared transaction opened here and closed after the
            // loop.
            AnpTransactionMng.StartTransaction();
            for (int i = 0; i < E57Project.Parts.Count; i++)
            {
                isCloudChecked = false;
                // Takes the trailing digits: "Sweep 12" gives "12"; a name with no trailing digits
                // gives an empty match, TryParse fails and no row is added.
                string number = System.Text.RegularExpressions.Regex.Match(E57Project.Parts[i].Name, pattern).Value;

                // Parts whose name has no trailing number add no row; each value is written to
                // the row just added.
                if (int.TryParse(number, out int nNum))
                {
                    csShortRef = csRefLayer + (nNum + 1).ToString();
                    // A missing layer leaves the box unchecked.
                    if (AnpLayerMng.ExistTr(csShortRef))
                    {
                        AnpLayer csRefLayerRef;
                        if (!AnpLayerMng.GetLayerFromNameTransaction(csShortRef, out csRefLayerRef))
                        {
                            AnpPromptMng.WriteMessage("Impossible get visibility block: " + csPartPath);
                            isCloudChecked = false;
                        }
                        else
                        {
                            // Checked means the cloud layer is on.
                            isCloudChecked = !csRefLayerRef.IsOff;
                        }
                    }

                    // The value is written to the row just added, which is always the last row.
                    data.Rows.Add($"Sweep {nNum + 1}");
                    data.Rows[data.Rows.Count - 1]["IsCloudChecked"] = isCloudChecked;
                }


            }
            AnpTransactionMng.StopTransaction();

            // Only the three defined columns show because AutoGenerateColumns is false.
            m_cGrid.DataSource = data;

            // Imposta stato iniziale della testata delle colonne checkbox
            foreach (DataGridViewColumn column in m_cGrid.Columns)
            {
                if (column is GridViewCheckBoxColumn)
                {
                    // Sets each checkbox header to match the loaded values.
                    SyncHeaderCheckboxState(column.Index);
                }
            }
        }

        /// <summary>
        /// Commits only checkbox cells; other cells keep the default edit behaviour.
        /// </summary>
        private void m_cGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (m_cGrid.IsCurrentCellDirty)
            {
                if (m_cGrid.CurrentCell is DataGridViewCheckBoxCell)
                {
                    // Commit del valore immediatamente
                    m_cGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
        }

        /// <summary>
        /// Acts on one grid cell. A change in the cloud column loads and shows or hides that
        /// sweep's cloud; the action column zooms and opens the 360 view. Every call then gives
        /// focus back to the drawing and queues a graphics flush. bForceLoad, used by SearchInGrid,
        /// checks the box and loads the cloud whatever its current value.
        /// </summary>
        private void ProcessCell(int RowIndex, int ColumnIndex, bool bForceLoad = false)
        {
            DataTable dt = (DataTable)m_cGrid.DataSource;

            // The sweep number is taken from the label, for example "Sweep 3" gives "3".
            string csPart = dt.Rows[RowIndex]["PartName"].ToString().Replace("Sweep ", "");

            // Eye checkbox
            if (ColumnIndex == m_cGrid.Columns["IsCloudChecked"].Index && RowIndex >= 0)
            {
                string csCloudLayer = "ANP_CLOUD_" + csPart;
                // The checked value: true shows the cloud, false hides it.
                bool bHideCloud = (bool)dt.Rows[RowIndex]["IsCloudChecked"];

                if (bForceLoad)
                {
                    bHideCloud = true;
                    // Writing true into the row fires CellValueChanged; during a pick bPick keeps
                    // that event from calling ProcessCell again.
                    dt.Rows[RowIndex]["IsCloudChecked"] = true;
                }

                // se no cloud file, carica il file semi generato .la5
                if (!int.TryParse(csPart, out int nIndex))
                    return;

                if (bHideCloud)
                {
                    // For "Sweep 3": zoom to its block, queue View360 for row 2 and call
                    // DoLoadRcp(2, "ANP_CLOUD_3").
                    ZoomBlock(RowIndex);
                    // View360 is queued on the UI thread so the grid finishes handling the change
                    // first.
                    BeginInvoke(new Action(() =>
                    {
                        View360(RowIndex);
                    }));
                    DoLoadRcp(nIndex - 1, csCloudLayer, true);
                }
                else
                {
                    // Unchecking only marks the part as not visible; the cloud stays attached and
                    // its layer is turned off below.
                    this.E57Project.Parts[RowIndex].CloudVisible = false;
                }
                // The layer state follows the checked value.
                AnpLayerMng.SetVisibility(csCloudLayer, bHideCloud, true);

            }

            // Any checkbox column keeps its header box in step with the rows.
            if (RowIndex >= 0 && ColumnIndex >= 0 && m_cGrid.Columns[ColumnIndex] is GridViewCheckBoxColumn) // gestione generica asterix es "GridViewCheckBoxColumn"
            {
                SyncHeaderCheckboxState(ColumnIndex);
            }

            // The action button zooms first, then shows the skybox directly.
            if (ColumnIndex == m_cGrid.Columns["ActionButton"].Index && RowIndex >= 0)
            {
                ZoomBlock(RowIndex);
                this.View360(RowIndex);
            }

            // Focus goes back to the drawing, and the document is locked while a graphics flush is
            // queued so the layer change is redrawn.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            AnpPromptMng.SetFocusToActiveDocument();
            AnpUtil.AcSetFocus();
            using (DocumentLock docLock = doc.LockDocument())
            {
                db.TransactionManager.QueueForGraphicsFlush();
            }

            // Redraws the row so the new value and icon show.
            m_cGrid.InvalidateRow(RowIndex);
        }

        private void m_cGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (bPick) return;
            ProcessCell(e.RowIndex, e.ColumnIndex);
        }

        /// <summary>
        /// Makes sure the cloud of one part is attached on a layer and returns true on success or
        /// when it is already loaded. An existing CloudFile is attached directly; otherwise the
        /// part's LAS file is converted with DoLas57ToRcp, the .rcp is attached on layer ANP_CLOUD_
        /// plus partindex + 1 (created if missing) and its relative path is stored in the part. The
        /// finally block saves the project and hides the progress bar on every path.
        /// </summary>
        private bool DoLoadRcp(int partindex, string csLayer, bool bShowProgressBar)
        {

            try
            {
                if (E57Project == null || E57Project.Parts == null || E57Project.Parts.Count <= 0) return false;
                // The part is found by name with spaces removed, for example partindex 2 matches
                // "Sweep 2" through "Sweep2".
                AnpE57Part part = E57Project.Parts.Where(p => p.Name.Replace(" ", "") == "Sweep" + partindex.ToString()).FirstOrDefault();

                // if no rcp, is necessary to build
                string csPartPath = string.Empty;
                AnpPromptMng.ReadFromDbDictionary("CUR-E57", ref csPartPath);
                if (string.IsNullOrEmpty(csPartPath))
                {
                    AnpPromptMng.WriteMessage("No e57 project found");
                    return false;
                }

                bool bCreatePointCloud = false;
                if (!string.IsNullOrEmpty(part.CloudFile))
                {
                    string csAppPath = Path.Combine(Path.GetDirectoryName(csPartPath), part.CloudFile);
                    if (File.Exists(csAppPath))
                    {
                        // An already loaded cloud returns true at once; the finally block still
                        // saves.
                        if (AnpCloudPointsMng.CheckPointCloudLoaded(csAppPath) == true) return true; // already loade

                        ObjectId cRefId;
                        if (!AnpCloudPointsMng.AttachClouds(csAppPath, Point3d.Origin, out cRefId, csLayer))
                        {
                            AnpPromptMng.WriteMessage("Error on attach clound n." + (partindex + 1).ToString() + ": " + AnpCloudPointsMng.LastError);
                            return false;
                        }
                    }
                    else
                    {
                        bCreatePointCloud = true;
                    }
                }
                else
                {
                    bCreatePointCloud = true;
                }

                if (bCreatePointCloud)
                {
                    if (!string.IsNullOrEmpty(part.LasFile))
                    {
                        string csSourceLaz = Path.Combine(Path.GetDirectoryName(csPartPath), part.LasFile);
                        if (File.Exists(csSourceLaz))
                        {
                            if (bShowProgressBar)
                            {
                                // The progress bar is shown over the main palette only when asked;
                                // SyncCloud passes false.
                                Program.AnpProgressBar = new AnpProgressBar("Sweep " + (partindex + 1).ToString(), "processing...", false, 2, 1);
                                Program.AnpProgressBar.Show(Program.MainPalette); // non abbastanza tempo per visualizzare, e non si capisce non come porre il nuovo layer progressbar sopra il pannello attivo
                                Program.AnpProgressBar.SetProgressBarPrincValue(1);
                                Program.AnpProgressBar.SetProgressBarValue(1);
                            }

                            if (AnpCloudPointsMng.DoLas57ToRcp(csSourceLaz))
                            {
                                // The converted file has the source name with .rcp, for example
                                // "Sweep1.laz" gives "Sweep1.rcp".
                                string csRcp = Path.ChangeExtension(csSourceLaz, "rcp");



                                ObjectId cRefId = ObjectId.Null;
                                // The layer name is rebuilt from partindex, replacing the one
                                // passed in.
                                csLayer = "ANP_CLOUD_" + (partindex + 1).ToString();
                                // attach rcp
                                {

                                    if (!AnpLayerMng.Exist(csLayer))
                                    {
                                        AnpLayerMng.Create(csLayer, true, null, false, out cRefId);
                                    }
                                    else
                                    {
                                        AnpLayer csCategoryLayer;
                                        AnpLayerMng.GetLayerFromName(csLayer, out csCategoryLayer);
                                        cRefId = csCategoryLayer.ObjectId;
                                    }

                                    if (!AnpCloudPointsMng.AttachClouds(csRcp, Point3d.Origin, out _, csLayer))
                                    {
                                        AnpPromptMng.WriteMessage("Error on attach clound n." + (partindex + 1).ToString() + ": " + AnpCloudPointsMng.LastError);
                                        return false;
                                    }
                                }
                                // Stored relative to the project file so the project still
                                // resolves when its folder moves.
                                string csRelative = AnpCloudPointsMng.GetRelativePath(csPartPath, csRcp);


                                part.CloudFile = csRelative;
                                part.CloudVisible = true;
                                E57Project.Parts[partindex] = part;
                            }
                            else
                            {
                                AnpPromptMng.WriteMessage("Error on attach clound n." + (partindex + 1).ToString() + ": " + AnpCloudPointsMng.LastError);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        AnpPromptMng.WriteMessage("Error on attach clound n." + (partindex + 1).ToString() + ": " + AnpCloudPointsMng.LastError);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // Any exception returns false with no message.
                return false;
            }
            finally
            {
                SaveProject();
                Program.AnpProgressBar.Hide();
            }

        }

        /// <summary>
        /// Saves and hides instead of closing, so the dialog keeps its project and grid for the
        /// next time it is shown.
        /// </summary>
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            SaveProject();
            DialogResult = DialogResult.Cancel;
            Hide();
        }

        /// <summary>
        /// Writes E57Project to the path stored under "CUR-E57" and reports a failed save as a
        /// message.
        /// </summary>
        private void SaveProject()
        {
            string csPath = string.Empty;
            AnpPromptMng.ReadFromDbDictionary("CUR-E57", ref csPath);

            if (!AnpE57ProjectMng.SaveE57Project(E57Project, csPath))
            {
                AnpPromptMng.WriteMessage("Error on update project file");
            }

        }

        /// <summary>
        /// Sets a checkbox header from its column: all checked gives Checked, some gives
        /// Indeterminate, none gives Unchecked. Example: true, false, true gives Indeterminate. An
        /// empty grid leaves allChecked true and gives Checked; a null cell value counts as false
        /// through Convert.ToBoolean.
        /// </summary>
        private void SyncHeaderCheckboxState(int columnIndex)
        {
            bool allChecked = true;
            bool anyChecked = false;

            foreach (DataGridViewRow row in m_cGrid.Rows)
            {
                if (row.Cells[columnIndex] is DataGridViewCheckBoxCell chk)
                {
                    bool value = Convert.ToBoolean(chk.Value);
                    allChecked &= value;
                    anyChecked |= value;
                }
            }

            // Only the custom header cell type has a box to update.
            if (m_cGrid.Columns[columnIndex].HeaderCell is DatagridViewCheckBoxHeaderCell headerCell)
            {
                headerCell.SetCheckState(allChecked ? CheckState.Checked :
                                         anyChecked ? CheckState.Indeterminate :
                                         CheckState.Unchecked);
            }
        }

        private void m_btnActiveFormPolygon_Click(object sender, EventArgs e)
        {
            DoActiveFromPolygon();
        }

        /// <summary>
        /// The user picks a polyline; each ANP_SWEEP block whose insertion point lies inside it has
        /// its NUMBER or NUMERAZIONE attribute read and the matching row checked. Then the grid is
        /// searched for the last number found.
        /// </summary>
        private void DoActiveFromPolygon()
        {
            try
            {
                Entity cPolylineEnt;
                // A non-zero result means no polyline was selected.
                if (AnpPromptMng.SelectEntity(out cPolylineEnt, "LWPOLYLINE,POLYLINE", AnpCustomResource.msgSelPolyline) != 0)
                {
                    return;
                }
                // get point from polyline
                var acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("DYNMODE", 3); // dynamic input visible
                Database db = acDoc.Database;
                string csSection = string.Empty;
                using (DocumentLock acLckDoc = acDoc.LockDocument())
                {
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;


                        // get elements of polyline
                        List<Point3d> pts = AnpPolylineMng.GetPoints3DFromPolyline(cPolylineEnt.ObjectId);


                        // get blocks on polyline ref
                        foreach (ObjectId id in btr)
                        {
                            BlockReference blkRef = tr.GetObject(id, OpenMode.ForRead) as BlockReference;

                            // sweep name
                            if (blkRef == null)
                            {
                                continue;
                            }

                            var blkdef = tr.GetObject(blkRef.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;

                            if (string.Equals(blkdef.Name, "ANP_SWEEP") && AnpUtil.PointInPolygon(blkRef.Position, pts))
                            {
                                foreach (ObjectId attId in blkRef.AttributeCollection)
                                {

                                    if ((tr.GetObject(attId, OpenMode.ForWrite) is AttributeReference atref) && atref != null)
                                    {
                                        if (atref.Tag.ToUpper() == "NUMBER" || atref.Tag.ToUpper() == "NUMERAZIONE")
                                        {
                                            csSection = atref.TextString;
                                        }
                                    }
                                }

                                int nSection;
                                // A non-numeric attribute leaves the method here: the transaction
                                // is disposed without Commit and no search runs.
                                if (!int.TryParse(csSection, out nSection)) return;
                                // Row index is the number minus one, for example "4" gives row 3.
                                // Setting the value fires CellValueChanged, which runs ProcessCell
                                // and loads the cloud.
                                m_cGrid.Rows[nSection - 1].Cells["IsCloudChecked"].Value = true; // only visibility, cloud will be loaded after click value changed event, only if really visible
                            }

                        }

                        tr.Commit();
                    }
                }
                //Search and Zoom section                                        
                SearchInGrid(csSection);
                return;
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.EditorWriteMessage(ex.Message);
            }
            finally
            {
                Program.AnpProgressBar.Hide();
            }
            return;
        }
        private void m_btnSearch_Click(object sender, EventArgs e)
        {
            SearchInGrid(m_txtSearch.Text);
        }

        /// <summary>
        /// Clears the selection, then selects and scrolls to the first row whose label contains the
        /// text, ignoring case, and runs ProcessCell on column 1 (the cloud column) with forced
        /// loading. Example: "2" against "Sweep 1" to "Sweep 12" matches "Sweep 2" first. Blank
        /// text does nothing.
        /// </summary>
        private void SearchInGrid(string searchText)
        {
            if (string.IsNullOrWhiteSpace(searchText))
                return;

            bool found = false;

            // Rimuovi selezione precedente
            foreach (DataGridViewRow row in m_cGrid.Rows)
            {
                row.Selected = false;
            }

            // Esegui ricerca case-insensitive
            foreach (DataGridViewRow row in m_cGrid.Rows)
            {
                if (row.Cells["PartName"].Value != null &&
                    row.Cells["PartName"].Value.ToString().IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    row.Selected = true;
                    m_cGrid.FirstDisplayedScrollingRowIndex = row.Index; // Porta la riga in vista
                    found = true;
                    ProcessCell(row.Index, 1, true);
                    // Only the first match is handled.
                    break;
                }
            }

            if (!found)
            {
                MessageBox.Show("No Sweep found.", "Search Sweep", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void m_cGrid_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            ZoomBlock(e.RowIndex);
        }

        /// <summary>
        /// Turns the row label into a sweep number and zooms to each ANP_SWEEP block in model space
        /// whose NUMBER or NUMERAZIONE attribute equals it. The break leaves only the attribute
        /// loop, so the scan continues and any later block with the same number is zoomed to as
        /// well.
        /// </summary>
        private void ZoomBlock(int nRowIndex)
        {
            try
            {
                if (nRowIndex < 0 || nRowIndex >= m_cGrid.Rows.Count)
                    return;

                string csWantedSection = m_cGrid.Rows[nRowIndex].Cells["PartName"].Value?.ToString();

                csWantedSection = csWantedSection?.Replace("Sweep ", "");

                // A null or empty label ends the call.
                if (string.IsNullOrEmpty(csWantedSection)) return;

                string csWantedBlockName = "ANP_SWEEP";
                var acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = acDoc.Database;
                using (DocumentLock acLckDoc = acDoc.LockDocument())
                {
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;

                        foreach (ObjectId entId in btr)
                        {
                            Entity ent = tr.GetObject(entId, OpenMode.ForRead) as Entity;
                            BlockReference blkRef = ent as BlockReference;


                            // sweep name
                            if (blkRef != null)
                            {
                                var blkDef = tr.GetObject(blkRef.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;

                                if (!string.Equals(blkDef.Name, csWantedBlockName, StringComparison.OrdinalIgnoreCase))
                                    continue;

                                // Blocks without attributes cannot carry a number.
                                if (!blkDef.HasAttributeDefinitions)
                                    continue;

                                foreach (ObjectId attId in blkRef.AttributeCollection)
                                {
                                    if (tr.GetObject(attId, OpenMode.ForWrite) is AttributeReference atref && atref != null)
                                    {
                                        if (atref.Tag.ToUpper() == "NUMBER" || atref.Tag.ToUpper() == "NUMERAZIONE")
                                        {
                                            if (atref.TextString == csWantedSection)
                                            {
                                                AnpPromptMng.ZoomToEntity(ent.ObjectId);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        tr.Commit();
                    }
                }
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// A click on the name column closes the browser area and zooms; the cloud column is left
        /// to the value-change path; the action column shows the skybox; any other column only
        /// zooms.
        /// </summary>
        private void m_cGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 0)
            {
                Width = 409;
                loadingpanel.Visible = false;
                ZoomBlock(e.RowIndex);
                return;
            }
            if (e.ColumnIndex == m_cGrid.Columns["IsCloudChecked"].Index)
                return;

            if (e.ColumnIndex == m_cGrid.Columns["ActionButton"].Index)
            {
                View360(e.RowIndex);
                return;
            }

            ZoomBlock(e.RowIndex);

        }

        /// <summary>
        /// Enter runs the search with trimmed text; SuppressKeyPress keeps the key from reaching
        /// the text box.
        /// </summary>
        private void m_txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                SearchInGrid(m_txtSearch.Text.Trim());
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// On first display, attached clouds are reloaded, the project path is shown cut to 34
        /// characters and the search box gets focus.
        /// </summary>
        private void AnpCloudsSweepsDlg_Shown(object sender, EventArgs e)
        {
            SyncCloud();
            string csPath = string.Empty;
            AnpPromptMng.ReadFromDbDictionary("CUR-E57", ref csPath);
            m_txtPrjPath.Text = AnpPromptMng.ShortenPath(csPath, 34);
            m_txtSearch.TabIndex = 0;
            m_txtSearch.TabStop = true;
            m_txtSearch.Focus();
        }

        /// <summary>
        /// For each row whose layer ANP_CLOUD_ plus row + 1 exists and is on, and whose part has a
        /// CloudFile, the cloud is attached again without a progress bar. Exceptions are swallowed.
        /// </summary>
        private void SyncCloud()
        {
            try
            {
                foreach (DataGridViewRow row in m_cGrid.Rows)
                {
                    string csRefLayer = "ANP_CLOUD_" + (row.Index + 1).ToString();

                    AnpLayer csLayer;
                    AnpLayerMng.GetLayerFromName(csRefLayer, out csLayer);

                    if (csLayer != null && csLayer.IsOff == false && !string.IsNullOrEmpty(E57Project.Parts[row.Index].CloudFile))
                    {
                        DoLoadRcp(row.Index, csRefLayer, false);
                    }
                }
            }
            catch { }
        }

        private void m_btnBrowser_Click(object sender, EventArgs e)
        {
            LoadE57Prj();
        }

        /// <summary>
        /// Lets the user choose an .e57.prj file, stores its path under "CUR-E57", loads it through
        /// AnpE57ProjectMng, reads the same file again into E57Project and rebuilds the rows.
        /// Errors are written as messages.
        /// </summary>
        private void LoadE57Prj()
        {
            try
            {
                // recupero percorso project di appoggio
                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                openFileDialog.Multiselect = false;
                openFileDialog.Title = "Select e57 Project";
                openFileDialog.Filter = "e57 project|*.e57.prj";
                bool? response = openFileDialog.ShowDialog();

                // ShowDialog returns false when the user cancels.
                if ((bool)response == false) return; // not selected

                AnpPromptMng.WriteToDbDictionary("CUR-E57", openFileDialog.FileName);
                AnpE57ProjectMng.LoadE57ProjectEx(openFileDialog.FileName, false);
                AnpE57Project csE57Project = AnpE57ProjectMng.DeserializeE57Project<AnpE57Project>(File.ReadAllText(openFileDialog.FileName));


                E57Project = csE57Project;
                m_csCurrentSkyboxViewed = string.Empty;
                m_txtPrjPath.Text = AnpPromptMng.ShortenPath(openFileDialog.FileName, 34);
                m_cGrid.DataSource = null;
                PopulateGrid();
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
            }
        }

        private void m_btnHelp_Click(object sender, EventArgs e)
        {
            AnpCommon.GoToUrl(m_csHelpUrl);
        }

        /// <summary>
        /// Opens Explorer with the project file selected, only when the stored path points to an
        /// existing file.
        /// </summary>
        private void m_btnOpenFolder_Click(object sender, EventArgs e)
        {
            string csPath = string.Empty;
            AnpPromptMng.ReadFromDbDictionary("CUR-E57", ref csPath);

            if (string.IsNullOrEmpty(csPath)) return;
            if (!File.Exists(csPath)) return;
            Process.Start("explorer.exe", "/select, " + csPath);
        }

        /// <summary>
        /// Sets Visible on every model-space reference of the named block (name compared ignoring
        /// case), then regenerates the view.
        /// </summary>
        public void ToggleBlockVisibility(string blockName, bool isVisible)
        {
            var acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = acDoc.Database;
            using (DocumentLock acLckDoc = acDoc.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;


                    foreach (ObjectId id in btr)
                    {
                        BlockReference br = tr.GetObject(id, OpenMode.ForWrite) as Entity as BlockReference;
                        if (br != null)
                        {
                            var blkdef = tr.GetObject(br.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
                            if (string.Equals(blkdef.Name, blockName, StringComparison.OrdinalIgnoreCase))
                            {
                                br.Visible = isVisible;
                            }
                        }
                    }
                    tr.Commit();
                }
            }

            acDoc.Editor.Regen();
        }

        /// <summary>
        /// Sets Visible on every point cloud in model space whose layer matches the name ignoring
        /// case, then regenerates.
        /// </summary>
        public void TogglePointCloudVisibility(string pointCloudLayer, bool isVisible)
        {
            // Accesso al documento e database di AutoCAD
            var acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = acDoc.Database;

            // Lock del documento durante l'operazione
            using (DocumentLock acLckDoc = acDoc.LockDocument())
            {

                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;

                    foreach (ObjectId id in btr)
                    {
                        var ent = tr.GetObject(id, OpenMode.ForWrite) as Entity;
                        PointCloud pc = ent as PointCloud;
                        if (pc != null)
                        {
                            if (ent.Layer.Equals(pointCloudLayer, StringComparison.OrdinalIgnoreCase) == true)
                            {
                                pc.Visible = isVisible;  // rende visibile/invisibile l'intera nuvola di punti
                            }
                        }
                    }
                    tr.Commit();
                }
            }

            // forza il redraw del viewport
            acDoc.Editor.Regen();
        }

        private void m_btnPickSweep_Click(object sender, EventArgs e)
        {
            DoPickSweep();
        }

        /// <summary>
        /// The user picks a block reference; its NUMBER or NUMERAZIONE attribute is read, the
        /// trailing digits are kept and the grid is searched for them. For example an attribute
        /// "12" searches "12". bPick is true for the whole pick and is reset on cancel, on success
        /// and on error.
        /// </summary>
        private void DoPickSweep()
        {
            try
            {
                bPick = true;
                Entity ent;
                AnpPromptMng.SelectEntity(out ent, "INSERT", "Select Sweep");
                // No selection resets the flag and returns.
                if (ent == null) { bPick = false; return; }
                AnpTransactionMng.StartTransaction();
                DBObject dbObj;
                AnpPromptMng.GetEntityByIdTr(ent.ObjectId, out dbObj);

                string csSweep = string.Empty;
                var br = dbObj as BlockReference;

                foreach (ObjectId attId in br.AttributeCollection)
                {
                    if (AnpTransactionMng.m_ta.GetObject(attId, OpenMode.ForWrite) is AttributeReference atref && atref != null)
                    {
                        if (atref.Tag.ToUpper() == "NUMBER" || atref.Tag.ToUpper() == "NUMERAZIONE")
                        {
                            csSweep = atref.TextString;
                        }
                    }
                }

                // The shared transaction is closed before the search starts its own work.
                AnpTransactionMng.StopTransaction();
                string pattern = @"\d+$";
                string number = System.Text.RegularExpressions.Regex.Match(csSweep, pattern).Value;
                SearchInGrid(number.Trim());
                bPick = false;
            }
            catch (Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
                bPick = false;
            }
        }

        private void AnpCloudsSweepsDlg_FormClosing(object sender, FormClosingEventArgs e)
        {

        }

        private void AnpCloudsSweepsDlg_VisibleChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// When the pointer leaves the dialog, keyboard focus goes back to the drawing.
        /// </summary>
        private void AnpCloudsSweepsDlg_MouseLeave(object sender, EventArgs e)
        {
            AnpPromptMng.SetFocusToActiveDocument();
            AnpUtil.AcSetFocus();
        }

        /// <summary>
        /// When focus leaves the dialog, keyboard focus goes back to the drawing.
        /// </summary>
        private void AnpCloudsSweepsDlg_Leave(object sender, EventArgs e)
        {
            AnpPromptMng.SetFocusToActiveDocument();
            AnpUtil.AcSetFocus();
        }

        /// <summary>
        /// Collapses to the list-only width and hides the loading panel.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Width = 409; // senza cpanel360
            loadingpanel.Visible = false;
        }

        private void m_btnHideAll_Click(object sender, EventArgs e)
        {
            DoHideAllCloud();
        }

        /// <summary>
        /// Sets the cloud column's header box to Checked, then calls the column's non-public method
        /// of that name by reflection, passing the column index and false. If the method is not
        /// found, GetMethod returns null and the ?. skips the call.
        /// </summary>
        private void DoHideAllCloud()
        {
            if (m_cGrid.Columns["IsCloudChecked"] is GridViewCheckBoxColumn dataGridViewCheckBoxColumn)
            {
                if (dataGridViewCheckBoxColumn.HeaderCell is DatagridViewCheckBoxHeaderCell datagridViewCheckBoxHeaderCell)
                {
                    datagridViewCheckBoxHeaderCell.SetCheckState(CheckState.Checked);
                    dataGridViewCheckBoxColumn.GetType().GetMethod("datagridViewCheckBoxHeaderCell_OnCheckBoxClicked",
                          System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.
                          Invoke(dataGridViewCheckBoxColumn, new object[] { dataGridViewCheckBoxColumn.DataGridView.Columns["IsCloudChecked"].Index , false});
                }
            }
        }
    }
}
