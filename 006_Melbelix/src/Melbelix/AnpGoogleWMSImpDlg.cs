/*
 * Runs a map dialog where the user picks a province, a municipality and a sheet from linked combo
 * boxes, finds places in an embedded browser page, and can then import a WMS image. The form and
 * the page talk both ways: the form calls page functions through Document.InvokeScript, and the
 * page calls back the public methods IsReady, geReady and geFailed because the form is its
 * ObjectForScripting. geIsReady holds back most script calls until the page reports that it is
 * ready. Choosing a province loads municipalities and TAF records into m_cTaf. Choosing a
 * municipality narrows those records to sheet numbers, and choosing a sheet centres the map on the
 * mean of the matching records' coordinates. When the form closes, BValid decides whether an XML
 * file marking the import as declined is written.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Drawing;
using MetadataExtractor;
using Newtonsoft.Json;
using System.Net;
using Melbelix.Class;
using InterTAF;
using Melbelix.Dialogs;
using System.Diagnostics;
namespace Melbelix
{
    [ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public partial class AnpGoogleWMSImpDlg : Form
    {
        /// <summary>
        /// Every TAF record loaded for the current province by loadComuni; the municipality and
        /// sheet handlers search this list and never reload it themselves.
        /// </summary>
        private System.Collections.Generic.List<ItfTAF> m_cTaf = new System.Collections.Generic.List<ItfTAF>();
        /// <summary>
        /// Subset of m_cTaf matching the current municipality, or municipality plus sheet; it is
        /// replaced on each of those selections.
        /// </summary>
        private System.Collections.Generic.List<ItfTAF> m_cTAFSelectedList = new System.Collections.Generic.List<ItfTAF>();
        /// <summary>
        /// True while the picture box shows its small size, so the next click on it enlarges the
        /// picture; it starts true, so the first click enlarges.
        /// </summary>
        private bool m_bExpand = true;

        /// <summary>
        /// Coordinate strings from the constructor; IsReady parses them to place a startup marker,
        /// and they stay null if the province list fails to load.
        /// </summary>
        private string m_csLat;
        private string m_csLong;
        private string m_csGoogleKey;
        /// <summary>
        /// Set true only by the export path; while it is false, FormClosed writes the "import NO"
        /// XML file.
        /// </summary>
        bool m_bValid;
        /// <summary>
        /// Becomes true when the page calls IsReady or geReady; until then the guarded script
        /// helpers return without calling the page.
        /// </summary>
        bool geIsReady = false;
        /// <summary>
        /// Centre of the last chosen sheet, computed by GetCentralGeoCoordinate in
        /// comboBoxFoglio_SelectedIndexChanged.
        /// </summary>
        private double m_dLatCentroFoglio;
        private double m_dLongCentroFoglio;

        #region Web server
        /// <summary>
        /// Stopped in m_btnExport_Click when it is not null.
        /// </summary>
        AnWebServer cWebSErver;
        #endregion
        /// <summary>
        /// Key handed to the Google and WMS import managers in ImportGoogleSurface and
        /// ImportWMSImage.
        /// </summary>
        public string GoogleKey
        {
            get { return m_csGoogleKey; }
            set { m_csGoogleKey = value; }
        }
        public bool BValid
        {
            get { return m_bValid; }
            set { m_bValid = value; }
        }
        private string m_csBingMapsAPIKey = "YOUR_BING_MAPS_API_KEY";
        
        
        /// <summary>
        /// bCreaSurface is not read here. The last searched location is restored from the current
        /// user's registry key, and the province combo is filled from AnpWMSImageMng.GetProvince.
        /// If that lookup fails, the constructor returns early, so the coordinates are never stored
        /// and no startup marker is placed.
        /// </summary>
        public AnpGoogleWMSImpDlg(bool bCreaSurface, string csGoogleKey, string csLat, string csLong)
        {
            InitializeComponent();
            GoogleKey = csGoogleKey;
            
            Microsoft.Win32.RegistryKey LocalKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Melbelix Group\\BrasaLor");
            object o = LocalKey.GetValue("LastLocation");
            LocalKey.Close();
            // GetValue yields null when "LastLocation" has never been written by
            // m_btnExport_Click, so the text box keeps its designer text.
            if (o != null)
            {
                string csLastLocation = o.ToString();
                if (!string.IsNullOrEmpty(csLastLocation))
                {
                    m_txtLocation.Text = csLastLocation;
                }
            }
            System.Collections.Generic.Dictionary<string, string> cDic = null;
            if (!AnpWMSImageMng.GetProvince(out cDic))
            {
                return;
            }
            comboBoxProvincia.Enabled = true;
            // A Dictionary is bound through a BindingSource, so each item is a KeyValuePair; the
            // province name (Value) is shown and the code (Key) is the selected value.
            comboBoxProvincia.DataSource = new BindingSource(cDic, null);
            comboBoxProvincia.DisplayMember = "Value";
            comboBoxProvincia.ValueMember = "Key";
            m_csLat = csLat;
            m_csLong = csLong;
            m_btnOpenImage.Visible = true;
            button3.Visible = true;
            button4.Visible = true;
            // Parcel search stays disabled until a sheet is chosen and its centre found.
            m_txtParticella.Enabled = false;
            m_btnRicercaParticella.Enabled = false;
        }

        #region Javascript helper methods
        /// <summary>
        /// Every guarded helper below returns silently before the page has reported readiness, so
        /// early calls are dropped rather than queued.
        /// </summary>
        void invoke_javascript(string function, object[] args)
        {
            if (!geIsReady) return;
            this.m_cWebBrowserGe.Document.InvokeScript(function, args);
        }
        void invoke_toggleGeOptions()
        {
            if (!geIsReady) return;
            // The same fixed arguments are sent whichever status menu item changed; the menu
            // items' check states are not passed on.
            object[] args = new object[] { true, false };
            this.m_cWebBrowserGe.Document.InvokeScript("toggleGeOptions", args);
        }
        void invoke_toggleGeLayers()
        {
            if (!geIsReady) return;
            object[] args = new object[] { };
            this.m_cWebBrowserGe.Document.InvokeScript("toggleGeLayers", args);
        }
        /// <summary>
        /// Unlike the helpers above, this calls the page without checking geIsReady; geReady calls
        /// it only after setting the flag.
        /// </summary>
        public void TerrainElevation(double dValue)
        {
            object[] args = new object[] { dValue };
            m_cWebBrowserGe.Document.InvokeScript("toggleGeTerrain", args);
        }
        /// <summary>
        /// Reads the whole KML file as text and hands it to the page's parseKmlFromTextarea; it
        /// does nothing if the page is not ready or the path does not exist.
        /// </summary>
        void invoke_loadNetworkLink(string uri)
        {
            if (!geIsReady) return;
            if (!File.Exists(uri)) return;
            StreamReader cReader = new StreamReader(uri);
            string kmlAsString = cReader.ReadToEnd();
            cReader.Close();
            this.m_cWebBrowserGe.Document.InvokeScript("parseKmlFromTextarea", new string[] { kmlAsString });
            XmlDocument cDocument = new XmlDocument();
            cDocument.Load(uri);
            XmlNodeList Longitude = cDocument.GetElementsByTagName("longitude");
            string lon = string.Empty;
            if (Longitude.Count > 0) lon = Longitude[0].InnerText;
            XmlNodeList Latitude = cDocument.GetElementsByTagName("latitude");
            string lat = string.Empty;
            if (Latitude.Count > 0) lat = Latitude[0].InnerText;
        }                
        #endregion

        /// <summary>
        /// Script errors, the browser context menu, shortcuts and drag-drop are turned off before
        /// navigation. ObjectForScripting must be set before Navigate so that the loaded page can
        /// call IsReady and geReady on this form.
        /// </summary>
        private void AnpGoogleWMSImpDlg_Load(object sender, EventArgs e)
        {
            m_cWebBrowserGe.ScriptErrorsSuppressed = true;
            this.m_cWebBrowserGe.IsWebBrowserContextMenuEnabled = false;
            m_cWebBrowserGe.WebBrowserShortcutsEnabled = false;
            m_cWebBrowserGe.AllowWebBrowserDrop = false;
            m_cWebBrowserGe.ObjectForScripting = this;
            
            m_cWebBrowserGe.Navigate( AnCommon.FileGEPathWms);
            this.Focus();
            m_txtLocation.Focus();
        }
        /// <summary>
        /// Called from page script. If both constructor coordinates parse as doubles, a marker is
        /// added there; an unparsable value skips the marker but still leaves the page marked
        /// ready.
        /// </summary>
        public void IsReady(string status)
        {                  
            geIsReady = true;
            if (!string.IsNullOrEmpty(m_csLat) && !string.IsNullOrEmpty(m_csLong))
            {
                double dLat = 0;
                if (!double.TryParse(m_csLat, out dLat)) return;
                double dLong = 0;
                if (!double.TryParse(m_csLong, out dLong)) return;
                this.m_cWebBrowserGe.Document.InvokeScript("addMarker",new object[] { dLat, dLong});
            }
            
        }
        /// <summary>
        /// Page callback with version strings that are not used; it marks the page ready, then sets
        /// terrain, elevation, options and layers in that order.
        /// </summary>
        public void geReady(string earthVersion, string pluginVersion, string apiVersion)
        {
            geIsReady = true;
            SetTerrain();
            TerrainElevation(1);
            invoke_toggleGeOptions();
            invoke_toggleGeLayers();            
        }
        public void geFailed()
        {
            MessageBox.Show("The plug-in has failed to load, try pressing the refreh button", "Ge Error!");
        }
        /// <summary>
        /// The status bar, grid, atmosphere, navigation and scale handlers all send the same
        /// toggleGeOptions call; the terrain, road, building and border handlers send
        /// toggleGeLayers.
        /// </summary>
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
        private void scalaToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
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
        public void SetTerrain()
        {
        }

        /// <summary>
        /// The page's GetAltitude result is turned into a string and then into a double through
        /// AnCommon.ConvertToDouble; 0 is returned when the page is not ready, which cannot be told
        /// apart from a real altitude of zero.
        /// </summary>
        public double GetElevation(double dLat, double dLong)
        {
            if (geIsReady)
            {
                object[] args = new object[] { dLat, dLong };
                var value2 = m_cWebBrowserGe.Document.InvokeScript("GetAltitude", args);
                Application.DoEvents();
                return AnCommon.ConvertToDouble(value2.ToString());
            }
            return 0;
        }
        private void label2_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// The script result is cast straight to bool, so the page function must return a boolean;
        /// false also means the page is not ready.
        /// </summary>
        public bool ZoomOut()
        {
            if (geIsReady)
            {
                object[] args = new object[] { };
                return (bool)m_cWebBrowserGe.Document.InvokeScript("ZoomOut", args);
            }
            return false;
        }
        /// <summary>
        /// The script result is cast straight to double; 0 means the page is not ready.
        /// </summary>
        public double GetLookAtRange()
        {
            if (geIsReady)
            {
                object[] args = new object[] { };
                return (double)m_cWebBrowserGe.Document.InvokeScript("GetLookAtRange", args);
            }
            return 0;
        }
        public bool ZoomPlane()
        {
            if (geIsReady)
            {
                object[] args = new object[] { };
                return (bool)m_cWebBrowserGe.Document.InvokeScript("ZoomPlane", args);
            }
            return false;
        }     

        /// <summary>
        /// Fixed offsets turn the form and panel positions into screen positions for the import
        /// manager. For a form at (100, 50): x = 278 and y = 148. The form stays TopMost only for
        /// the length of the synchronous import call.
        /// </summary>
        private void ImportGoogleSurface(int numCampioni, bool bInportImage, bool bTriangle)
        {
            int x = this.Location.X + 178;
            int y = this.Location.Y + 98;
            int idWidth = m_cWebBrowserGe.Size.Width;
            int idHeight = m_cWebBrowserGe.Size.Height;
            int barSize = m_pnlGoogle.Left + this.Left + 7;
            int barTop = m_pnlGoogle.Top + this.Top + 32;
            this.TopMost = true;

            AnpGoogleEarthMng cExportGe = new AnpGoogleEarthMng();
            cExportGe.ImportGoogleSurface(numCampioni, bInportImage, bTriangle,
                m_cWebBrowserGe.Document,
                idWidth,
                idHeight,
                x,
                y,
                m_cWebBrowserGe.Handle,
                m_cWebBrowserGe, barSize, barTop, GoogleKey, true);
            this.TopMost = false;
        }

        /// <summary>
        /// Same position arithmetic as ImportGoogleSurface, but it calls AnpWMSImageMng and passes
        /// no final flag.
        /// </summary>
        private void ImportWMSImage(int numCampioni, bool bInportImage, bool bTriangle)
        {
            int x = this.Location.X + 178;
            int y = this.Location.Y + 98;
            int idWidth = m_cWebBrowserGe.Size.Width;
            int idHeight = m_cWebBrowserGe.Size.Height;
            int barSize = m_pnlGoogle.Left + this.Left + 7;
            int barTop = m_pnlGoogle.Top + this.Top + 32;
             

            this.TopMost = true;
            AnpWMSImageMng cExportWMS = new AnpWMSImageMng();
            cExportWMS.ImportWMSImage(numCampioni, bInportImage, bTriangle,
                m_cWebBrowserGe.Document,
                idWidth,
                idHeight,
                x,
                y,
                m_cWebBrowserGe.Handle,
                m_cWebBrowserGe, barSize, barTop, GoogleKey);
            this.TopMost = false;
        }
        /// <summary>
        /// Expects "lat|long|alt", for example "45.1|9.2|120" gives 45.1, 9.2 and 120 through
        /// AnCommon.ConvertToDouble. Any count of fields other than three leaves all three outputs
        /// at 0.
        /// </summary>
        void GetLatLongAlt(string csCoordinate, out double dLatitude, out double dLong, out double dAltitude)
        {
            dLatitude = 0;
            dLong = 0;
            dAltitude = 0;
            string[] vArr = csCoordinate.Split('|');
            if (vArr.Length != 3) return;
            dLatitude = AnCommon.ConvertToDouble(vArr[0]);
            dLong = AnCommon.ConvertToDouble(vArr[1]);
            dAltitude = AnCommon.ConvertToDouble(vArr[2]);
        }
        private void m_txtLocation_KeyUp(object sender, KeyEventArgs e)
        {
           
        }
        private void m_btnGo_Click(object sender, EventArgs e)
        {
            FindLocation(m_txtLocation.Text);
        }

        

        /// <summary>
        /// Empty text is ignored. Only the place text is sent to toggleGeLocation2, so the page
        /// does the geocoding.
        /// </summary>
        private void FindLocation(string csLocalita, int zoom = 16)
        {
            if (string.IsNullOrEmpty(csLocalita)) return;
            object[] args = new object[] { csLocalita };
            m_cWebBrowserGe.Document.InvokeScript("toggleGeLocation2", args);
        }
        /// <summary>
        /// Sends latitude, longitude and zoom to toggleGeLocation; the sheet handler uses zoom 18.
        /// </summary>
        private void FindCoordinate(double csLAt, double csLong, int zoom = 16)
        {
            object[] args = new object[] { csLAt, csLong, zoom };
            m_cWebBrowserGe.Document.InvokeScript("toggleGeLocation", args);
        }
        /// <summary>
        /// Takes coordinates[0] as latitude and coordinates[1] as longitude from the first resource
        /// of the first resource set. An empty resourceSets array gives NoResult with both outputs
        /// at 0.
        /// </summary>
        private AnCommon.Status ProcessResultMicrosoft(string csJsonResponse, out double dLat, out double dLong)
        {
            dLat = 0;
            dLong = 0;
            dynamic data = Newtonsoft.Json.Linq.JObject.Parse(csJsonResponse);
            if (data.resourceSets.Count <= 0) return AnCommon.Status.NoResult;
            dLat = data.resourceSets[0].resources[0].point.coordinates[0];
            dLong = data.resourceSets[0].resources[0].point.coordinates[1];
            return AnCommon.Status.Ok;
        }
        /// <summary>
        /// Empty input gives InvalidInput. Any exception while creating the request, getting the
        /// response or reading it gives GoogleServerError, and csJsonResponse then keeps the value
        /// it had on entry.
        /// </summary>
        private AnCommon.Status ProcessWebRequest(string csRequest, ref string csJsonResponse)
        {
            
            if (string.IsNullOrEmpty(csRequest)) return AnCommon.Status.InvalidInput;
            try
            {
                WebRequest cRequest = WebRequest.Create(csRequest);
                WebResponse cWebresponse = cRequest.GetResponse();
                StreamReader sr = new StreamReader(cWebresponse.GetResponseStream());
                csJsonResponse = sr.ReadToEnd();
                sr.Close();
                cWebresponse.Close();
            }
            catch (Exception)
            {
                
                return AnCommon.Status.GoogleServerError;
            }
            return AnCommon.Status.Ok;
        }

        /// <summary>
        /// Overload taking coordinates; it calls a different page function than the string
        /// overload.
        /// </summary>
        private void FindLocation(double dLat, double dLong)
        {
            object[] args = new object[] { dLat, dLong };
            m_cWebBrowserGe.Document.InvokeScript("toggleGeLocationCoordinate", args);
        }

        /// <summary>
        /// Wired to button5. It imports with zero samples, no image and no triangles while the wait
        /// cursor shows, then saves the search text to the registry for the next constructor call.
        /// BValid must be set before Close so that FormClosed skips writing the "import NO" file.
        /// </summary>
        private void m_btnExport_Click(object sender, EventArgs e)
        {
            if (!geIsReady) return;
             int numCampioni = 0;
            string csKey = m_txtLocation.Text;
            this.Cursor = Cursors.WaitCursor;
            ImportWMSImage(numCampioni, false, false);
            
               
            this.Cursor = Cursors.Arrow;
            if (!string.IsNullOrEmpty(csKey))
            {
                Microsoft.Win32.RegistryKey LocalKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Melbelix Group\\BrasaLor");
                LocalKey.SetValue("LastLocation", csKey);
                LocalKey.Close();
            }

            BValid = true;
            if (cWebSErver != null) cWebSErver.Stop();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void m_pnlLeft_MouseEnter(object sender, EventArgs e)
        {
        }

        private void AnpGoogleEarthDlg_MouseEnter(object sender, EventArgs e)
        {
        }

        
        

        /// <summary>
        /// Searches the text box location, but only after the page is ready.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (!geIsReady) return;
            FindLocation(m_txtLocation.Text);
        }

        /// <summary>
        /// When the form closes without a valid export, it writes a small XML file,
        /// &lt;GOOGLEIMPORT import="NO"/&gt; with a UTF-8 declaration, to
        /// AnCommon.FileXmlImportTmpPath, overwriting any earlier file.
        /// </summary>
        private void AnpGoogleWMSImpDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (BValid) return;
            XmlDocument xDoc = new XmlDocument();
            XmlDeclaration declaration = xDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            XmlElement root = xDoc.CreateElement("GOOGLEIMPORT");
            // The declaration is inserted first, while DocumentElement is still null, so it comes
            // before the root element.
            xDoc.InsertBefore(declaration, xDoc.DocumentElement);
            xDoc.AppendChild(root);
            root.SetAttribute("import", "NO");
            string csPath = AnCommon.FileXmlImportTmpPath;
            xDoc.Save(csPath);
        }
        /// <summary>
        /// BValid is cleared so that closing writes the "import NO" file.
        /// </summary>
        private void esciToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            BValid = false;
            this.Close();
        }
        
        
        private void comboBox4_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Province change. It clears and disables the parcel, municipality and sheet controls
        /// before loading the new municipalities, so stale lower-level choices never remain. The
        /// cursor is reset in finally even on early returns.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                ComboBox cComboBox = (ComboBox)sender;
                m_txtParticella.Text = string.Empty;
                m_txtParticella.Enabled = false;
                m_btnRicercaParticella.Enabled = false;
                comboBoxComune.DataSource = null;
                comboBoxComune.Enabled = false;

                comboBoxFoglio.DataSource = null;
                comboBoxFoglio.Enabled = false;

                string csCode = string.Empty;
                string csProvincia = string.Empty;
                // When SelectedValue is the whole pair, as happens when no ValueMember applies
                // yet, only the code is read and the province name stays empty.
                if (cComboBox.SelectedValue is System.Collections.Generic.KeyValuePair<string, string>)
                {
                    csCode = ((System.Collections.Generic.KeyValuePair<string, string>)cComboBox.SelectedValue).Key;
                }
                else
                {
                    csCode = cComboBox.SelectedValue.ToString();
                    csProvincia = cComboBox.Text;
                }
                if (string.IsNullOrEmpty(csCode)) return;
                if (!this.loadComuni(csCode, csProvincia)) return;
                // The zoom argument is not forwarded by the string FindLocation, so only "name
                // code" is searched.
                this.FindLocation(csProvincia + " " + csCode, 10);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }


        }
        /// <summary>
        /// Binds municipalities with the key shown and the value stored, the reverse of the
        /// province combo. It then loads the province's TAF records into m_cTaf, which the
        /// municipality and sheet handlers depend on. It returns false for an empty code or a
        /// failed lookup, so the caller then skips the map search.
        /// </summary>
        private bool loadComuni(string csCodProv, string csProvincia)
        {
            if (string.IsNullOrEmpty(csCodProv)) return false;
            System.Collections.Generic.Dictionary<string, string> cDic = null;
            if (!AnpWMSImageMng.GetComuni(csCodProv, out cDic)) return false;
            comboBoxComune.Enabled = true;
            comboBoxComune.DataSource = new BindingSource(cDic, null);
            comboBoxComune.DisplayMember = "Key";
            comboBoxComune.ValueMember = "Value";
            ItfTAFManagement ItfMng = new ItfTAFManagement();
            ItfMng.LoadTAF(csProvincia, ref m_cTaf);
            return true;
        }
        
        private void comboBoxComune_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cComboBox = (ComboBox)sender;

            string csCode = string.Empty;
            string csName = string.Empty;

            string csProv = string.Empty;
            string csProvName = string.Empty;

            // The pair-or-value check mirrors the province handler, because either form can arrive
            // as SelectedValue.
            if (comboBoxProvincia.SelectedValue is System.Collections.Generic.KeyValuePair<string, string>)
            {
                csProv = ((System.Collections.Generic.KeyValuePair<string, string>)comboBoxProvincia.SelectedValue).Key;
            }
            else
            {
                csProv = comboBoxProvincia.SelectedValue.ToString();
                csProvName = comboBoxProvincia.Text;
            }
            if (cComboBox.SelectedValue is System.Collections.Generic.KeyValuePair<string, string>)
            {
                csCode = ((System.Collections.Generic.KeyValuePair<string, string>)cComboBox.SelectedValue).Key;
            }
            else
            {
                if (cComboBox.SelectedValue == null) return ;
                csCode = cComboBox.SelectedValue.ToString();
                csName = cComboBox.Text;
            }

            // Only the value branch sets csName, so a selection arriving as a whole pair stops
            // here without filling the sheets.
            if (string.IsNullOrEmpty(csName)) return ;

            

            ItfTAFManagement ItfMng = new ItfTAFManagement();
            // Empty sheet and parcel filters select every TAF record of this municipality;
            // GetFogli turns them into the sheet number list.
            m_cTAFSelectedList = ItfMng.FindTAF(csCode, "", "", m_cTaf);
            System.Collections.Generic.List<string> cFogliList = ItfMng.GetFogli(m_cTAFSelectedList, true);
            
            comboBoxFoglio.Items.Clear();
            // A blank first entry plus SelectedIndex = 0 leaves no sheet chosen; the sheet handler
            // ignores the blank item.
            comboBoxFoglio.Items.Add("");
            comboBoxFoglio.Items.AddRange(cFogliList.ToArray());
            comboBoxFoglio.Enabled = true;
            comboBoxFoglio.SelectedIndex = 0;

            this.FindLocation(csName + " " + csProv, 16);
        }

        /// <summary>
        /// Only numeric sheet entries go on. Each matching TAF record's name is resolved to
        /// coordinates, points with zero or negative latitude or longitude are dropped, and the map
        /// zooms to the spherical mean of the rest. The parcel controls are enabled only when at
        /// least one point survives.
        /// </summary>
        private void comboBoxFoglio_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cComboBox = (ComboBox)sender;
            string csCode = string.Empty;
            
            csCode = cComboBox.SelectedItem != null ? cComboBox.SelectedItem.ToString() : "";
            if (string.IsNullOrEmpty(csCode)) return;
            if (!int.TryParse(csCode, out int lFoglio)) return;
            string csComune = string.Empty;
            string csComuneName = string.Empty;

            string csSez = string.Empty;
            string csSez_Desc = string.Empty;

            string csProv = string.Empty;
            string csProvName = string.Empty;

            if (comboBoxProvincia.SelectedValue is System.Collections.Generic.KeyValuePair<string, string>)
            {
                csProv = ((System.Collections.Generic.KeyValuePair<string, string>)comboBoxProvincia.SelectedValue).Key;
            }
            else
            {
                string q = comboBoxProvincia.SelectedValue.ToString();
                csProvName = comboBoxProvincia.Text;
            }
            if (comboBoxComune.SelectedValue is System.Collections.Generic.KeyValuePair<string, string>)
            {
                csComune = ((System.Collections.Generic.KeyValuePair<string, string>)comboBoxComune.SelectedValue).Key;
            }
            else
            {
                // Unlike the province branch above, this branch reads SelectedValue without a null
                // check.
                csComune = comboBoxComune.SelectedValue.ToString();
                csComuneName = comboBoxComune.Text;
            }


            ItfTAFManagement ItfMng = new ItfTAFManagement();
            m_cTAFSelectedList = ItfMng.FindTAF(csComune, csCode, "", m_cTaf);
            if (m_cTAFSelectedList.Count <= 0) return;
            double dLat = 0;
            double dLong = 0;
            System.Collections.Generic.List<AnPoint> cPointsArea = new System.Collections.Generic.List<AnPoint>();
            foreach (ItfTAF cTaf in m_cTAFSelectedList)
            {
                ItfMng.GetLatLongByName(cTaf.Name, out dLat, out dLong);
                if (dLat <= 0 || dLong <= 0) continue;

                AnPoint cAnPoint = new AnPoint();
                cAnPoint.Latitude = dLat;
                cAnPoint.Longitude = dLong;
                cPointsArea.Add(cAnPoint);
            }
            if (cPointsArea.Count <= 0) return;
            GetCentralGeoCoordinate(cPointsArea, out dLat, out dLong);
            this.FindCoordinate(dLat, dLong, 18);    
            m_dLatCentroFoglio =dLat;
            m_dLongCentroFoglio =dLong;
            this.m_txtParticella.Enabled = true;
            this.m_txtParticella.Focus();
            this.m_btnRicercaParticella.Enabled = true;
        }

        /// <summary>
        /// A single point is returned as is. Otherwise each point becomes a unit vector, the
        /// vectors are averaged and turned back into degrees. Example: (0, 0) and (0, 90) give x =
        /// 0.5, y = 0.5, z = 0, so the longitude is atan2(0.5, 0.5) = 45 and the latitude is 0. The
        /// caller ensures the list is not empty.
        /// </summary>
        public static void GetCentralGeoCoordinate(
                IList<AnPoint> geoCoordinates, out double dLat, out double dLong)
        {
            dLat = 0; dLong = 0;
            if (geoCoordinates.Count == 1)
            {
                dLat = geoCoordinates[0].Latitude;
                dLong = geoCoordinates[0].Longitude;
                return;
            }
            double x = 0; double y = 0; double z = 0;
            foreach (AnPoint cPoint in geoCoordinates)
            {
                var latitude = cPoint.Latitude * Math.PI / 180;
                var longitude = cPoint.Longitude * Math.PI / 180;

                x += Math.Cos(latitude) * Math.Cos(longitude);
                y += Math.Cos(latitude) * Math.Sin(longitude);
                z += Math.Sin(latitude);
            }

            var total = geoCoordinates.Count;

            x = x / total;
            y = y / total;
            z = z / total;

            var centralLongitude = Math.Atan2(y, x);
            var centralSquareRoot = Math.Sqrt(x * x + y * y);
            var centralLatitude = Math.Atan2(z, centralSquareRoot);

            dLat = centralLatitude * 180 / Math.PI;
            dLong = centralLongitude * 180 / Math.PI;
        }

        /// <summary>
        /// Turns ECEF metres into geodetic coordinates with a closed-form approximation on the
        /// WGS84 ellipsoid; the latitude and longitude come out in radians. Example: (6378137, 0,
        /// 0) gives teta = 0, latitude 0, longitude 0, N2 = Re and altitude 0.
        /// </summary>
        public static void ConvertCartesianeToWGS84(double dX, double dY, double dZ,
                    out double dLong, out double dLat, out double dAlt)
        {
            //parametri geometrici ellissoide WGS84
            double Re = 6378137.0000;       //raggio equatoriale terrestre
            double Rp = 6356752.3141;       //raggio polare terrestre
            // e2 is the first eccentricity squared (relative to Re) and e12 the second (relative
            // to Rp); both feed the latitude formula.
            double e2 = (Math.Pow(Re, 2) - Math.Pow(Rp, 2)) / Math.Pow(Re, 2);
            double r = Math.Sqrt((Math.Pow(dX, 2)) + (Math.Pow(dY, 2)));
            double e12 = (Math.Pow(Re, 2) - Math.Pow(Rp, 2)) / Math.Pow(Rp, 2);
            double teta = Math.Atan((dZ * Re) / (r * Rp));
            
            double dLat2 = Math.Atan((dZ + e12 * Rp * Math.Pow(Math.Sin(teta), 3)) /
                        (r - e2 * Re * Math.Pow(Math.Cos(teta), 3)));
            dLat = dLat2;
            double dLong2 = Math.Atan2(dY, dX);
            dLong = dLong2;
            double N2 = Re / Math.Sqrt(1 - e2 * Math.Pow(Math.Sin(dLat), 2));
            dAlt = (r / Math.Cos(dLat2)) - N2;
            //N = raggio di curvatura verticale = Re / sqrt(1 - e2*sen(L)^2)
        }
        
        /// <summary>
        /// Inverse of ConvertCartesianeToWGS84; dLat and dLong must be in radians because they go
        /// straight into Math.Sin and Math.Cos. Example: latitude 0, longitude 0, altitude 0 give N
        /// = Re, so X = 6378137, Y = 0 and Z = 0.
        /// </summary>
        private void ConvertWGS84ToCartesiane(double dLong, double dLat, double dAlt,
                                    out double dX, out double dY, out double dZ)
        {
            //parametri geometrici ellissoide WGS84
            double Re = 6378137.0000;       //raggio equatoriale terrestre
            double Rp = 6356752.3141;       //raggio polare terrestre
            double e2 = (Math.Pow(Re, 2) - Math.Pow(Rp, 2)) / Math.Pow(Re, 2);
            double dN = Re/ Math.Sqrt(1 - e2 * Math.Pow(Math.Sin(dLat), 2));
            //x = (N+h) * cos(L)*cos(p)
            dX = (dN+dAlt)* Math.Cos(dLat) * Math.Cos(dLong);
            //y =  (N+h) * cos(L)*sin(p)
            dY = (dN + dAlt) * Math.Cos(dLat) * Math.Sin(dLong);
            //z =  ( N*(1-e2)+h) * sin(L)
            dZ = ((dN * (1 - e2)) +dAlt) * Math.Sin(dLat);
        }



        /// <summary>
        /// Plain arithmetic mean of the X and Y values with Z set to 0, for example (0,0) and (2,4)
        /// give (1,2); unlike GetCentralGeoCoordinate it treats the values as flat coordinates.
        /// </summary>
        internal AnPoint GetBaricentro(List<AnPoint> cPointsArea)
        {
            double x = 0; double y = 0;
            foreach (AnPoint cPoint in cPointsArea)
            {
                x = x + cPoint.X;
                y = y + cPoint.Y;
            }
            double dblX = x / cPointsArea.Count;
            double dblY = y / cPointsArea.Count;
            return new AnPoint(dblX, dblY, 0);
        }

        /// <summary>
        /// Asks AnPromptMng for an image and the coordinates taken from it. Cancel returns at once,
        /// Ok places a marker and shows the image, and any other status shows csError.
        /// </summary>
        private void m_btnOpenImage_Click(object sender, EventArgs e)
        {
            string csError = string.Empty;
            double dLat = 0;
            double dLong = 0;
            string csPath = string.Empty;
            AnCommon.Status cReturn = AnPromptMng.GetLatLongByImage(out csPath, out dLat, out dLong, out csError);
            if (cReturn == AnCommon.Status.Cancel) return;
            switch (cReturn)
            {
                case AnCommon.Status.Ok:
                case AnCommon.Status.Cancel:
                    //GoMarker
                    if (dLat <= 0 || dLong <= 0)
                    {
                        MessageBox.Show("Invalid coordinate");
                        return;
                    }
                    this.m_cWebBrowserGe.Document.InvokeScript("addMarker", new object[] { dLat, dLong });
                    
                    if (!string.IsNullOrEmpty(csPath))
                    {
                        m_pictureBox.Image = Image.FromFile(csPath);
                        m_pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
                        // Landscape images get 300x200 and portrait or square ones 200x300; this
                        // matches the small state of m_pictureBox_Click.
                        if (m_pictureBox.Image.Width > m_pictureBox.Image.Height)
                        {
                            m_pictureBox.Size = new Size(300, 200);
                        }
                        else
                        {
                            m_pictureBox.Size = new Size(200, 300);
                        }
                        m_pictureBox.Visible = true;
                    }
                    return;
            }
            MessageBox.Show(csError, "BrasaLor");
            return;

        }

        /// <summary>
        /// Switches the size on each click: landscape images between 300x200 and 900x600, portrait
        /// or square ones between 200x300 and 600x900, with m_bExpand tracking the current state.
        /// </summary>
        private void m_pictureBox_Click(object sender, EventArgs e)
        {
            int cx = m_pictureBox.Image.Width;
            int cy= m_pictureBox.Image.Height;
            if (m_bExpand)
            {
                if (cx > cy)
                {
                    m_pictureBox.Size = new Size(900, 600);
                }
                else
                {
                    m_pictureBox.Size = new Size(600, 900);
                }
                    m_bExpand = false;
                return;
            }
            if (m_pictureBox.Image.Width > m_pictureBox.Image.Height)
            {
                m_pictureBox.Size = new Size(300, 200);
            }
            else
            {
                m_pictureBox.Size = new Size(200, 300);
            }
            m_bExpand = true;
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.info-site.example/");
        }

        /// <summary>
        /// Opens the dialog modally with this form as owner.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            AnpSisterDlg cDlg = new AnpSisterDlg();
            cDlg.ShowDialog(this);
        }

        private void m_btnRicercaParticella_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Opens the settings dialog modally with this form as owner.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            AnpSisterSettingsDlg cDlg = new AnpSisterSettingsDlg();
            cDlg.ShowDialog(this);
        }
    }    
}
