/*
 * Runs a maximised form that hosts a WebBrowser showing a page served by a local web server, and
 * calls the page's script through InvokeScript while the page calls back through
 * ObjectForScripting. Load starts the server with GoogleKey and navigates to it. The page then
 * calls IsReady or geReady, which set geIsReady, and most script wrappers check that flag first.
 * The export button passes the sample count and options to AnpGoogleEarthMng, stores the location
 * in the registry, sets BValid and closes with OK. On close the server is stopped, and unless
 * BValid is set an XML file marking import NO is written.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Microsoft.Win32;
using System.Xml;


using System.Security.Permissions;

namespace Melbelix
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public partial class AnpGoogleEarthImpDlg : Form
    {
        /// <summary>
        /// Key passed to the web server's Run and to AnpGoogleEarthMng; while it is null or empty
        /// the service checkbox cannot stay checked.
        /// </summary>
        private string m_csGoogleKey;
        /// <summary>
        /// Set true only by a completed export; FormClosed reads it to decide whether to write the
        /// "import NO" file.
        /// </summary>
        private bool m_bValid;

        /// <summary>
        /// Becomes true only when the page calls IsReady or geReady; until then the guarded script
        /// calls are skipped or return 0/false.
        /// </summary>
        private bool geIsReady = false;
        /// <summary>
        /// Started in Load; the export handler and FormClosed both stop it and set it to null, and
        /// the null checks keep it from being stopped twice.
        /// </summary>
        Melbelix.Class.AnWebServer cWebSErver = null;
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

        /// <summary>
        /// bCreaSurface shows or hides the triangle checkbox. CreateSubKey opens the registry key
        /// or creates it if absent, so reading LastLocation does not fail on a first run.
        /// </summary>
        public AnpGoogleEarthImpDlg(bool bCreaSurface, string csGoogleKey)
        {
            InitializeComponent();

            GoogleKey = csGoogleKey;

            // Setting Checked raises m_ckUseService_CheckedChanged, which leaves it checked
            // because the key is non-empty here.
            if (!String.IsNullOrEmpty(GoogleKey))
                m_ckUseService.Checked = true;

            m_ckTriangle.Visible = bCreaSurface;

            RegistryKey rKey = Registry.CurrentUser.CreateSubKey("Software\\Melbelix Group\\BrasaLor");
            Object oVal = rKey.GetValue("LastLocation");
            rKey.Close();

            if (oVal != null)
            {
                String csLocation = oVal.ToString();
                if (!String.IsNullOrEmpty(csLocation))
                    m_txtLocation.Text = csLocation;
            }
        }

        private void invoke_javascript(string function, object[] args)
        {
            if (this.geIsReady)
            {
                m_cWebBrowserGe.Document.InvokeScript(function, args);
            }
        }

        private void invoke_toggleGeOptions()
        {
            if (this.geIsReady)
            {
                // Every options menu handler sends these same two fixed flags, so the call carries
                // nothing about which item changed.
                object[] args = { true, false };
                m_cWebBrowserGe.Document.InvokeScript("toggleGeOptions", args);
            }
        }

        private void invoke_toggleGeLayers()
        {
            if (this.geIsReady)
            {
                object[] args = { };
                m_cWebBrowserGe.Document.InvokeScript("toggleGeLayers", args);
            }
        }

        /// <summary>
        /// Unlike the other wrappers this one does not check geIsReady; geReady calls it right
        /// after setting the flag.
        /// </summary>
        public void TerrainElevation(Double dValue)
        {
            object[] args = { dValue };
            m_cWebBrowserGe.Document.InvokeScript("toggleGeTerrain", args);
        }

        /// <summary>
        /// Returns silently if the page is not ready or the file is missing. Otherwise it hands the
        /// file text to the page's parseKmlFromTextarea, then parses the same file as XML and looks
        /// for the first longitude and latitude elements.
        /// </summary>
        private void invoke_loadNetworkLink(string uri)
        {
            if (this.geIsReady)
            {
                if (!File.Exists(uri))
                    return;

                StreamReader sr = new StreamReader(uri);
                String myString = sr.ReadToEnd();
                sr.Close();

                object[] kml = { myString };
                m_cWebBrowserGe.Document.InvokeScript("parseKmlFromTextarea", kml);

                XmlDocument doc = new XmlDocument();
                doc.Load(uri);
                XmlNodeList nodeList = doc.GetElementsByTagName("longitude");
                if (nodeList.Count > 0)
                {
                    String lon = nodeList[0].InnerText;
                }

                nodeList = doc.GetElementsByTagName("latitude");
                if (nodeList.Count > 0)
                {
                    String lat = nodeList[0].InnerText;
                }
            }
        }

        private void AnGetPointsDlg_Load(object sender, EventArgs e)
        {
            // This method causes the Web Browser control to display standard script error alerts in the
            // s.  Setting this property to false suppresses the alerts.  By default, this property is false.  
            // Setting this property to true does not prevent the JavaScript error console from displaying for an
            // HTML element    
            m_cWebBrowserGe.ScriptErrorsSuppressed = true;

            // Setting this property to false disables the shortcut menu for the Web Browser control.  
            // By default, this property is true. 
            m_cWebBrowserGe.IsWebBrowserContextMenuEnabled = false;

            // Setting this property to false disables all WebBrowser control shortcut keys.  
            // By default, this property is true. 
            m_cWebBrowserGe.WebBrowserShortcutsEnabled = false;

            // Setting this property to false disables the control from being a dropsite for drag-and-drop operations.
            // By default, this property is true. 
            m_cWebBrowserGe.AllowWebBrowserDrop = false;

            //Gets or sets an object that can be accessed by the control's script. 
            m_cWebBrowserGe.ObjectForScripting = this;

            // These ServicePointManager settings are process-wide, so TLS 1.2 and the raised
            // connection limit apply to every later web request in the application.
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.DefaultConnectionLimit = 9999;
            // The server answers on this localhost prefix through AnWebBrowser.SendResponse, and
            // the browser navigates to the same string, so the two URLs must match.
            cWebSErver = new Melbelix.Class.AnWebServer(Melbelix.Class.AnWebBrowser.SendResponse,
                             "http://localhost:9999/BrasaLor/");
            cWebSErver.Run(GoogleKey);
            m_cWebBrowserGe.Navigate("http://localhost:9999/BrasaLor/");
            // Focus goes to the location box; Enter in it triggers m_btnGo, which is the form's
            // AcceptButton.
            Focus();
            m_txtLocation.Focus();
        }

        /// <summary>
        /// Called from page script, which the ComVisible attribute and ObjectForScripting allow;
        /// status is ignored and only the ready flag is set.
        /// </summary>
        public void IsReady(String status)
        {
            this.geIsReady = true;
        }

        /// <summary>
        /// The flag is set first because invoke_toggleGeOptions and invoke_toggleGeLayers do
        /// nothing while geIsReady is false. An elevation of 1.0 matches m_cElevation's minimum and
        /// default.
        /// </summary>
        public void geReady(String earthVersion, String pluginVersion, String apiVersion)
        {
            geIsReady = true;

            //Inizializza Default Options
            SetTerrain();
            TerrainElevation(1.0);
            invoke_toggleGeOptions();

            //Inizializza show All Layers
            invoke_toggleGeLayers();
        }

        /// <summary>
        /// Script callback for a failed load; it leaves geIsReady unchanged.
        /// </summary>
        public void geFailed()
        {
            MessageBox.Show("The plug-in has failed to load, try pressing the refreh button",
                "Ge Error!");
        }

        /// <summary>
        /// All five options menu handlers send the same toggleGeOptions call.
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

        /// <summary>
        /// All four layer menu handlers send the same argument-less toggleGeLayers call.
        /// </summary>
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
        /// Returns 0 before the page is ready. Otherwise it takes GetAltitude's result as text and
        /// parses it with AnCommon.ConvertToDouble, after DoEvents runs pending messages.
        /// </summary>
        public double GetElevation(double dLat,double dLong)
        {
            if (!geIsReady)
                return 0;

            object[] args = { dLat, dLong };
            var oValue = m_cWebBrowserGe.Document.InvokeScript("GetAltitude", args);

            Application.DoEvents();
            return AnCommon.ConvertToDouble(oValue.ToString());
        }
       
        private void label2_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Casts the script result to bool; returns false before the page is ready.
        /// </summary>
        public bool ZoomOut()
        {
            if (!geIsReady)
                return false;

            object[] args = { };
            return (bool)m_cWebBrowserGe.Document.InvokeScript("ZoomOut", args);

        }

        public double GetLookAtRange()
        {
            if (!geIsReady)
                return 0;

            object[] args = { };
            return Convert.ToDouble(m_cWebBrowserGe.Document.InvokeScript("GetLookAtRange", args));

        }

        public bool ZoomPlane()
        {
            if (!geIsReady)
                return false;

            object[] args = {};
            return (bool)m_cWebBrowserGe.Document.InvokeScript("ZoomPlane", args);

        }


        /// <summary>
        /// x_pos/y_pos add fixed 178,98 to the form location, and left/top add 7,32 to the panel
        /// position plus the form position. For example, a form at (100,50) with the panel at
        /// (0,40) gives left 107 and top 122. TopMost stays raised only while the import runs.
        /// </summary>
        void ImportGoogleSurface(int numCampioni,
                                 bool bInportImage,
                                 bool bTriangle)
        {
            int x_pos = this.Location.X + 178;
            int y_pos = this.Location.Y + 98;
            int width = m_cWebBrowserGe.Size.Width;
            int height = m_cWebBrowserGe.Size.Height;

            int left = m_pnlGoogle.Left + Left + 7;
            int top = m_pnlGoogle.Top + Top + 32;

            TopMost = true;
            AnpGoogleEarthMng cGoogleEarthMng = new AnpGoogleEarthMng();
            cGoogleEarthMng.ImportGoogleSurface(numCampioni,
                                                bInportImage,
                                                bTriangle,
                                                this.m_cWebBrowserGe.Document,
                                                width, height, x_pos, y_pos,
                                                m_cWebBrowserGe.Handle,
                                                m_cWebBrowserGe,
                                                left, top, GoogleKey, m_ckUTM.Checked);
            TopMost = false;
        }

        /// <summary>
        /// Expects "lat|long|alt"; any other number of parts leaves all three values at 0, so
        /// "45.1|9.2" gives 0,0,0.
        /// </summary>
        private void GetLatLongAlt(String csCoordinate,out Double dLatitude,out Double dLong,out Double dAltitude)
        {
            dLatitude = 0;
            dLong = 0;
            dAltitude = 0;

            String[] strSplit = csCoordinate.Split('|');

            if (strSplit.Length != 3)
                return;

            dLatitude = AnCommon.ConvertToDouble(strSplit[0]);
            dLong = AnCommon.ConvertToDouble(strSplit[1]);
            dAltitude = AnCommon.ConvertToDouble(strSplit[2]);
        }

        private void m_txtLocation_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void m_btnGo_Click(object sender, EventArgs e)
        {
            FindLocation();
        }

        /// <summary>
        /// Empty text does nothing. m_btnGo calls this without checking geIsReady, while button1
        /// checks the flag first.
        /// </summary>
        private void FindLocation()
        {
            String csLocation = m_txtLocation.Text;
            if (String.IsNullOrEmpty(csLocation))
                return;

            object[] args = { csLocation };
            m_cWebBrowserGe.Document.InvokeScript("toggleGeLocation", args);
        }

        /// <summary>
        /// Ignored until the page is ready. The location is saved only when non-empty, so the next
        /// open pre-fills it. BValid is set before Close so that FormClosed skips the "import NO"
        /// file, and the server is nulled so FormClosed does not stop it again.
        /// </summary>
        private void m_btnExport_Click(object sender, EventArgs e)
        {
            if (!geIsReady)
                return;

            int numCampioni = (int)m_numCamp.Value;
            bool bInportImage = m_ckImageExp.Checked;
            bool bTriangle = m_ckTriangle.Checked;

            String csNameLocation = m_txtLocation.Text;

            Cursor = Cursors.WaitCursor;
            ImportGoogleSurface(numCampioni, bInportImage, bTriangle);

            Cursor = Cursors.Arrow;
            if (!String.IsNullOrEmpty(csNameLocation))
            {
                RegistryKey rkRes = Registry.CurrentUser.CreateSubKey("Software\\Melbelix Group\\BrasaLor");
                rkRes.SetValue("LastLocation", csNameLocation);
                rkRes.Close();
            }

            BValid = true;

            if (cWebSErver != null)
            {
                cWebSErver.Stop();
                cWebSErver = null;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void m_pnlLeft_MouseEnter(object sender, EventArgs e)
        {

        }

        private void AnpGoogleEarthDlg_MouseEnter(object sender, EventArgs e)
        {
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (geIsReady == true)
            {
                FindLocation();
            }
        }

        private void AnpGoogleEarthImpDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (cWebSErver != null)
            {
                cWebSErver.Stop();
                cWebSErver = null;
            }

            // Without a completed export, writes a document with root GOOGLEIMPORT and import="NO"
            // to AnCommon.FileXmlImportTmpPath, replacing any earlier file there.
            if (!BValid)
            {
                XmlDocument xmlDoc = new XmlDocument();

                //Create the xml document containe
                XmlDeclaration xmldecl;
                xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                XmlElement root = xmlDoc.CreateElement("GOOGLEIMPORT");
                xmlDoc.InsertBefore(xmldecl, xmlDoc.DocumentElement);
                xmlDoc.AppendChild(root);
                root.SetAttribute("import", "NO");

                String documentPath = AnCommon.FileXmlImportTmpPath;

                xmlDoc.Save(documentPath);
            }
        }

        /// <summary>
        /// Closes with OK but with BValid false, so FormClosed still writes the "import NO" file;
        /// an OK result alone does not mean an import happened.
        /// </summary>
        private void esciToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            BValid = false;
            Close();
        }

        /// <summary>
        /// Waits one second after the dialog before saving. The capture origin adds 3,25 to the
        /// panel and form position, unlike the 7,32 used for import.
        /// </summary>
        private void m_mnuSaveImage_Click(object sender, EventArgs e)
        {
            if (saveFileDialog1.ShowDialog() == DialogResult.Cancel)
                return;

            String csFileName = saveFileDialog1.FileName;
            Thread.Sleep(1000);

            int iScreenX = m_pnlGoogle.Left + Left + 3;
            int iScreenY = m_pnlGoogle.Top + Top + 25;

            AnpGoogleEarthMng.SaveAsBitmap(m_cWebBrowserGe, csFileName, iScreenX, iScreenY);
        }

        private void m_mnuGrid_Click(object sender, EventArgs e)
        {

        }

        private void zoomPianoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ZoomPlane();
        }

        /// <summary>
        /// Checking the box without a key shows a message and unchecks it; that uncheck re-enters
        /// this handler, which then does nothing because Checked is false.
        /// </summary>
        private void m_ckUseService_CheckedChanged(object sender, EventArgs e)
        {
            if(m_ckUseService.Checked == true)
                if (String.IsNullOrEmpty(GoogleKey))
                {
                    MessageBox.Show(AnCustomResource.msgGoogleKeyNeeded);
                    m_ckUseService.Checked = false;
                }
            
                    
        }

        private void m_ckTriangle_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void m_mnuAbout_Click(object sender, EventArgs e)
        {
            Melbelix.Dialogs.AnAboutDlg cAnAboutDlg = new Melbelix.Dialogs.AnAboutDlg();
            cAnAboutDlg.ShowDialog();
        }
    }
}
