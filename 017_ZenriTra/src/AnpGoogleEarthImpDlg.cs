/*
 * Hosts a WebBrowser that loads the local page at AnpCommon.FileGEPath and exposes this form to
 * that page's script, so the page can call geReady or geFailed. No script call is made until
 * geReady sets geIsReady. Menu check changes are pushed to the page's toggleGeOptions and
 * toggleGeLayers functions as full snapshots of every flag, and the search text goes to
 * toggleGeLocation. Export reads the sample count and the image and triangle options, forces a
 * fixed menu state, and hands the browser document and geometry to AnpGoogleEarthMng. It then
 * closes the dialog and sends a zoom command through AnpPromptMng.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace ZenriTra
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    [ComVisibleAttribute(true)]
    public partial class AnpGoogleEarthImpDlg : Form
    {
        /// <summary>
        /// Set only by geReady. Each InvokeScript call in this class checks it, so calls made
        /// before the page script reports ready are silently dropped.
        /// </summary>
        bool geIsReady = false;

        public AnpGoogleEarthImpDlg()
        {
            InitializeComponent();
        }

        private void invoke_javascript(string function, object[] args)
        {
            if (geIsReady)
                m_cWebBrowserGe.Document.InvokeScript(function, args);
        }

        private void invoke_toggleGeOptions()
        {
            if (geIsReady)
            {
                // Arguments are positional and must match the parameter order of the page's
                // toggleGeOptions. Overview and ruler are always sent as false, and compass as
                // true.
                object[] args = new object[7];
                args[0] = m_mnuStatusBar.Checked;
                args[1] = m_mnuGrid.Checked;
                args[2] = false; // overview
                args[3] = false; // ruler
                args[4] = m_mnuAtmosph.Checked;
                args[5] = true; // compass
                args[6] = m_mnuNavigation.Checked;
                m_cWebBrowserGe.Document.InvokeScript("toggleGeOptions", args);
            }
        }

        private void invoke_toggleGeLayers()
        {
            if (geIsReady)
            {
                // The order is terrain, roads, borders, buildings. Borders come before buildings
                // here, unlike the menu order.
                object[] args = new object[4];
                args[0] = m_mnuTerr.Checked;
                args[1] = m_mnuRoad.Checked;
                args[2] = m_mnuBorder.Checked;
                args[3] = m_mnuBuild.Checked;
                m_cWebBrowserGe.Document.InvokeScript("toggleGeLayers", args);
            }
        }

        /// <summary>
        /// Does nothing unless the page is ready and the file exists. The file is read twice: once
        /// as raw text passed to parseKmlFromTextarea, then again as an XmlDocument to look up the
        /// first longitude and latitude elements.
        /// </summary>
        private void invoke_loadNetworkLink(string uri)
        {
            if (geIsReady && File.Exists(uri))
            {
                StreamReader sr = new StreamReader(uri);
                string strData = sr.ReadToEnd();
                sr.Close();
                m_cWebBrowserGe.Document.InvokeScript("parseKmlFromTextarea", new string[] { strData });

                XmlDocument document = new XmlDocument();
                // With a null resolver, external resources referenced by the file are not fetched
                // while it loads.
                document.XmlResolver = null;
                document.Load(uri);
                XmlNodeList tag;
                tag = document.GetElementsByTagName("longitude");
                if (tag.Count > 0)
                {
                    string longi = tag[0].InnerText;
                }
                tag = document.GetElementsByTagName("latitude");
                if (tag.Count > 0)
                {
                    string lati = tag[0].InnerText;
                }
            }

        }

        private void AnGetPointsDlg_Load(object sender, EventArgs e)
        {
            m_cWebBrowserGe.IsWebBrowserContextMenuEnabled = false;
            m_cWebBrowserGe.WebBrowserShortcutsEnabled = false;
            m_cWebBrowserGe.AllowWebBrowserDrop = false;
            // Lets page script call the public methods geReady and geFailed, which relies on the
            // class being ComVisible.
            m_cWebBrowserGe.ObjectForScripting = this;
            // e la url completa ( C:/Documents/SampDoc.htm )
            m_cWebBrowserGe.Url = new Uri(AnpCommon.FileGEPath);
            Focus();
            m_txtLocation.Focus();
        }

        /// <summary>
        /// Called from page script. It pushes the current menu check states, including the designer
        /// defaults, so the view matches the menus from the start.
        /// </summary>
        public void geReady(string earthVersion, string pluginVersion, string apiVersion)
        {
            geIsReady = true;
            invoke_toggleGeOptions();
            invoke_toggleGeLayers();
        }

        /// <summary>
        /// Leaves geIsReady false, so every later script call stays a no-op.
        /// </summary>
        public void geFailed()
        {
            MessageBox.Show(Properties.AnpCustomResource.msgFailedLoadPlug, "Ge Error!");
        }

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

        private void InportGoogleSurface(int numCampioni, bool bInportImage, bool bTriangle)
        {
            // Each assignment that changes a value raises CheckStateChanged, and each of those
            // sends a full toggle call. Several script calls can therefore run before the manager
            // is invoked.
            m_mnuNavigation.Checked = false;
            m_mnuTerr.Checked = true;
            m_mnuRoad.Checked = false;
            m_mnuBorder.Checked = false;
            m_mnuBuild.Checked = false;
            m_mnuAtmosph.Checked = true;
            m_mnuStatusBar.Checked = false;
            int locx = Location.X + 178;
            int locy = Location.Y + 103;
            int w = m_cWebBrowserGe.Size.Width;
            int h = m_cWebBrowserGe.Size.Height;
            AnpGoogleEarthMng googleMng = new AnpGoogleEarthMng();
            googleMng.InportGoogleSurface(numCampioni, bInportImage, bTriangle, m_cWebBrowserGe.Document, w, h, locx, locy);
        }

        /// <summary>
        /// Expects "lat|long|alt". For example, "45.1|9.2|120" splits into three parts, each passed
        /// to AnpCommon.ConvertToDouble. "45.1|9.2" has two parts, so all three outputs stay 0.0.
        /// </summary>
        private void GetLatLongAlt(string csCoordinate, out double dLatitude, out double dLong, out double dAltitude)
        {
            dLatitude = 0.0;
            dLong = 0.0;
            dAltitude = 0.0;
            string[] strCoordinate = csCoordinate.Split('|');
            if (strCoordinate.Length != 3)
                return;
            dLatitude = AnpCommon.ConvertToDouble(strCoordinate[0]);
            dLong = AnpCommon.ConvertToDouble(strCoordinate[1]);
            dAltitude = AnpCommon.ConvertToDouble(strCoordinate[2]);
        }

        private void m_txtLocation_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void m_btnGo_Click(object sender, EventArgs e)
        {
            FindLocation();
        }

        private void FindLocation()
        {
            // Both the Go button and button1 route here. Go is the AcceptButton, so pressing Enter
            // also searches. Empty text sends nothing.
            string locationToFind = m_txtLocation.Text;
            if (String.IsNullOrEmpty(locationToFind))
                return;
            if (geIsReady)
            {
                object[] args = new object[1];
                args[0] = locationToFind;
                m_cWebBrowserGe.Document.InvokeScript("toggleGeLocation", args);
            }
        }

        private void m_btnExport_Click(object sender, EventArgs e)
        {
            // The designer limits this value to 5..1000 with a default of 20, so the cast to int
            // cannot overflow.
            int numCampioni = (int)m_numCamp.Value;
            bool bInportImage = m_ckImageExp.Checked;
            bool bTriangle = m_ckTriangle.Checked;
            // The import runs synchronously on the UI thread, and the wait cursor covers its
            // duration.
            Cursor = Cursors.WaitCursor;
            InportGoogleSurface(numCampioni, bInportImage, bTriangle);
            Cursor = Cursors.Arrow;
            DialogResult = DialogResult.OK;
            // The dialog is closed before the zoom command is sent.
            this.Close();

            AnpPromptMng.SendToAcadCommand("_zoom _e ");
        }

        private void m_pnlLeft_MouseEnter(object sender, EventArgs e)
        {
            // Help text in the description label switches between two resource messages depending
            // on whether the mouse is over the left panel or the form.
            m_txtDescription.Text = Properties.AnpCustomResource.msgGoogleHlp1;
        }

        private void AnpGoogleEarthDlg_MouseEnter(object sender, EventArgs e)
        {
            m_txtDescription.Text = Properties.AnpCustomResource.msgGoogleHlp2;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            FindLocation();
        }
    }
}
