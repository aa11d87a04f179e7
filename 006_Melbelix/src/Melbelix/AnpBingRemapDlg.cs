/*
 * Hosts a Chromium browser loaded with a local HTML map page and lets the user pick a latitude,
 * longitude and altitude from it. The page talks back through pipe-separated JavaScript messages:
 * "isready" sets m_geIsReady, and "geEvent" pushes coordinates into the numeric boxes, the DMS
 * text boxes and m_csLat/m_csLong. Every outbound ExecuteScriptAsync call is dropped until
 * m_geIsReady is true. Coordinates can come from map clicks, from a text or coordinate search, or
 * from a PF lookup through AnFiducialiMng. The result goes to FileXmlExportTmpPath as a
 * GOOGLEEXPORT document: import="OK" from the assign button, and import="NO" when the form closes
 * with DialogResult.None.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using System.Web;
using Autodesk.AutoCAD.DatabaseServices;
using System.Globalization;
using System.Xml;
using static Melbelix.AnCommon;
using System.Runtime.InteropServices;
using Melbelix.Class.Utilities;
using CefSharp.WinForms;

namespace Melbelix
{
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    [ComVisible(true)]
    public partial class AnpBingRemapDlg : Form

    {
        /// <summary>
        /// Tells GoSearch whether to send the typed text or the stored coordinate strings to the
        /// page.
        /// </summary>
        private enum FLAGTYPE
        {
            CITY = 0,
            LAT_LONG = 1,
        }
        /// <summary>
        /// Starts as LAT_LONG. Any change to m_txtLocation switches it to CITY, and
        /// UpdateCoordinates switches it back as its last step.
        /// </summary>
        private FLAGTYPE CityOrLatLong  = FLAGTYPE.LAT_LONG;
        /// <summary>
        /// Altitude from the most recent geEvent, written as ALTITUDE on export; set to 0 when a PF
        /// is picked.
        /// </summary>
        public double m_dAltitude;
        /// <summary>
        /// m_csLat and m_csLong are set by the constructors, geEvent and UpdateCoordinates, and
        /// GoSearch parses them back with the current culture.
        /// </summary>
        public string m_csLat = null;
        public string m_csLong = null;
        public string m_csGoogleKey;
        public string CsLong
        {
            get
            {
                return m_csLong;
            }
        }
        public string CsLat
        {
            get
            {
                return m_csLat;
            }
        }
        /// <summary>
        /// Created only by the two-argument constructor; with the three-argument constructor it
        /// stays null.
        /// </summary>
        private ChromiumWebBrowser chromiumWebBrowser1;
        private Class.Utilities.BoundObject cBoundObject;
        /// <summary>
        /// False until the page sends "isready"; every script helper checks it first.
        /// </summary>
        private bool m_geIsReady;
        private Class.AnWebServer cWebSErver;

        #region VIEW MODE
        /// <summary>
        /// Stores the starting coordinates, adds the browser to m_pnlGoogle, replaces its initial
        /// address with the HTML read from FileBingRemapNewPath, and subscribes to page messages.
        /// </summary>
        public AnpBingRemapDlg(string csLat, string csLong)
        {
            InitializeComponent();
            m_csLat = csLat;
            m_csLong = csLong;

            chromiumWebBrowser1 = new ChromiumWebBrowser("www.google.com");
            m_pnlGoogle.Controls.Add(chromiumWebBrowser1);

            string html = System.IO.File.ReadAllText(FileBingRemapNewPath);
            chromiumWebBrowser1.LoadHtml(html, false);
            chromiumWebBrowser1.JavascriptMessageReceived += ChromiumWebBrowser1_JavascriptMessageReceived;
        }

        /// <summary>
        /// Messages are split on character 124, the '|' separator. "geEvent" needs at least four
        /// parts and "isready" at least two, otherwise indexing throws IndexOutOfRangeException.
        /// Both checks run, but a given message matches at most one of them.
        /// </summary>
        private void ChromiumWebBrowser1_JavascriptMessageReceived(object sender, CefSharp.JavascriptMessageReceivedEventArgs e)
        {

            string[] args = ((string)e.Message).Split((char)124);
            if (args.Length == 0)
            {
                return;
            }

            string func = args[0];
            if (func == "geEvent")
            {

                string latitude = args[1];
                string longitude = args[2];
                string alt = args[3];

                 // The Write* helpers called from geEvent marshal to the UI thread themselves when
                 // called off it.
                 geEvent(latitude, longitude, alt); // Call your function with specified arguments
            }

            if (func == "isready")
            {

                string au_msg = args[1];

                IsReady(au_msg); // Call your function with specified arguments
            }
        }
        #endregion
        #region VIEW MODE
        /// <summary>
        /// Hides the PF search group and the assign button when bIsView is true. No browser is
        /// created here, so m_geIsReady stays false and every script helper returns without doing
        /// anything.
        /// </summary>
        public AnpBingRemapDlg(string csLat, string csLong, bool bIsView)
        {
            InitializeComponent();
            m_csLat = csLat;
            m_csLong = csLong;
            if (bIsView)
            {
                m_gbRicercaPf.Visible = false;
                m_cBtnAssignCoords.Visible = false;
            }
        }
        #endregion
        /// <summary>
        /// Generic script call, silently skipped while the page is not ready.
        /// </summary>
        private void invoke_javascript(string function, object[] args)
        {
                        if (m_geIsReady)
            {
                
                chromiumWebBrowser1.ExecuteScriptAsync(function, args);
            }
        }

        private void invoke_toggleGeOptions()
        {
            if (m_geIsReady)
            {
                // Positions matter to the page's toggleGeOptions. The third and fourth flags are
                // always false and the sixth is always true; the rest mirror the menu checks.
                object[] args = { m_mnuStatusBar.Checked, m_mnuGrid.Checked, false, false, m_mnuAtmosph.Checked, true, m_mnuNavigation.Checked };
                chromiumWebBrowser1.ExecuteScriptAsync("toggleGeOptions", args);
            }
        }
        private void invoke_toggleGeLayers()
        {
            if (m_geIsReady)
            {
                // Order is terrain, road, border, buildings, which differs from the menu order of
                // border and buildings.
                object[] args = { m_mnuTerr.Checked, m_mnuRoad.Checked, m_mnuBorder.Checked, m_mnuBuild.Checked };
                chromiumWebBrowser1.ExecuteScriptAsync("toggleGeLayers", args);
            }
        }
        /// <summary>
        /// Reads a local KML file and hands its text to the page's parseKmlFromTextarea. It returns
        /// silently when the page is not ready or the file does not exist.
        /// </summary>
        private void invoke_loadNetworkLink(string uri)
        {
            if (m_geIsReady)
            {

                // for local kml files
                if (!File.Exists(uri)) return;
                StreamReader sr = new StreamReader(uri);
                string kml = sr.ReadToEnd();
                sr.Close();

                chromiumWebBrowser1.ExecuteScriptAsync("parseKmlFromTextarea", kml);
                XmlDocument kmld = new XmlDocument();
                kmld.Load(uri);
                XmlNodeList Longitude, Latitude;
                Longitude = kmld.GetElementsByTagName("longitude");
                if (Longitude.Count>0) {  string Long = Longitude[0].InnerText; }
                Latitude = kmld.GetElementsByTagName("latitude");
                if (Latitude.Count > 0) {  string Lat = Latitude[0].InnerText; }
                
            }
        }

        /// <summary>
        /// Puts focus in the location box, so the user can type a search and press Return straight
        /// away.
        /// </summary>
        private void AnGetPointsDlg_Load(object sender, EventArgs e)
        {
            this.Focus();
            m_txtLocation.Focus();
        }

        /// <summary>
        /// IsReady and geReady both only set the flag and ignore their arguments.
        /// </summary>
        public void IsReady(string status)
        {
            m_geIsReady = true;
        }
        public void geReady(string earthVersion, string pluginVersion, string apiVersion)
        {
            m_geIsReady = true;
        }
        public void geFailed()
        {
            //Plug-in failed to load
            MessageBox.Show("The plug-in has failed to load, try pressing the refreh button", "Ge Error!");
        }

        /// <summary>
        /// Every option handler resends the whole option set, not just the item that changed.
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

        /// <summary>
        /// Likewise, every layer handler resends all four layer flags.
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

        /// <summary>
        /// Parses "lat|long|alt". Any other part count leaves all three at 0; for example
        /// "45.1|9.2|120" gives 45.1, 9.2 and 120, while "45.1|9.2" gives 0, 0 and 0.
        /// </summary>
        private void GetLatLongAlt(string csCoordinate, out double dLatitude, out double dLong, out double dAltitude)
        {
            dLatitude = 0;
            dLong = 0;
            dAltitude = 0;
            string[] strSplitedCoord = csCoordinate.Split('|');
            if (strSplitedCoord.Length != 3) return;
            dLatitude = AnUtil.ConvertToDouble(strSplitedCoord[0]);
            dLong = AnUtil.ConvertToDouble(strSplitedCoord[1]);
            dAltitude = AnUtil.ConvertToDouble(strSplitedCoord[2]);
        }

        private void m_txtLocation_KeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Sends the raw location text to toggleGeLocation; empty text or a page that is not ready
        /// does nothing.
        /// </summary>
        private void FindLocation()
        {
            
            if (!m_geIsReady) return;
            string location = m_txtLocation.Text;
            if (string.IsNullOrEmpty(location)) return;
            object[] args = { location };
            
            chromiumWebBrowser1.ExecuteScriptAsync("toggleGeLocation", args);
        }
        private void FindLocation(string csLoc, int nZoom)
        {
            if (!m_geIsReady) return;

            object[] args = { csLoc, nZoom };
            chromiumWebBrowser1.ExecuteScriptAsync("toggleGeLocation2", args);
        }
        /// <summary>
        /// Called with zoom 5 from GoSearch and zoom 4 from a PF selection.
        /// </summary>
        private void FindLocation(double dLat, double dLong, int nZoom)
        {
            if (!m_geIsReady) return;
            
            object[] args = { dLat, dLong, nZoom };
            chromiumWebBrowser1.ExecuteScriptAsync("toggleGeLocation3", args);
        }
        private void m_pnlLeft_MouseEnter(object sender, EventArgs e)
        {
        }

        private void AnpGoogleEarthDlg_MouseEnter(object sender, EventArgs e)
        {
        }

        private void m_cBtnVai_Click(object sender, System.EventArgs e)
        {
            GoSearch();
        } 

        /// <summary>
        /// In LAT_LONG mode the stored strings are parsed with the current culture, the same
        /// culture ToString used to write them. For example, "45.5" and "9.1" become
        /// FindLocation(45.5, 9.1, 5); if either string is missing, nothing happens.
        /// </summary>
        private void GoSearch()
        {
            if(CityOrLatLong == FLAGTYPE.CITY)
            {
                FindLocation();
            }
            else
            {
                if (string.IsNullOrEmpty(m_csLat) || string.IsNullOrEmpty(m_csLong))
                    return;
                double pLat = Convert.ToDouble(m_csLat); 
                double pLong = Convert.ToDouble(m_csLong);
                 FindLocation(pLat,pLong,5);
            }
            
        }
        /// <summary>
        /// Commas become dots before an invariant parse, so "45,123" and "45.123" both give 45.123.
        /// Rounding to 10 places matches the numeric boxes' DecimalPlaces.
        /// </summary>
        public void geEvent(string screenLat, string screenLong, string screenAlt)
        {

            double screenLong1=Convert.ToDouble(screenLong.Replace(",", "."), CultureInfo.InvariantCulture);
            double screenLat1=Convert.ToDouble(screenLat.Replace(",", "."), CultureInfo.InvariantCulture);

            string Latitude = Math.Round(screenLat1, 10).ToString();
            string  Longitude = Math.Round(screenLong1, 10).ToString();

            m_csLat = Latitude;
            m_csLong = Longitude;

            // Setting the numeric boxes fires ValueChanged, and when the value actually changes
            // UpdateCoordinates runs and rewrites m_csLat, m_csLong and the location text. Values
            // outside ±90 or ±180 throw ArgumentOutOfRangeException here.
            WriteNumLat((Convert.ToDecimal(screenLat1)));
            WriteNumLong(Convert.ToDecimal(screenLong1));
            WriteTextLat(AnConvertAngle.DegToDms(screenLat1));
            WriteTextLong(AnConvertAngle.DegToDms(screenLong1));


            // Altitude is stored last, so an unparsable altitude throws only after the coordinates
            // are already shown.
            m_dAltitude = Convert.ToDouble(screenAlt.Replace(",", "."), CultureInfo.InvariantCulture);
        }
         


        /// <summary>
        /// When called off the control's thread, the method re-invokes itself on that thread and
        /// then takes the else branch there.
        /// </summary>
        public void WriteNumLat(decimal dLatitude)
        {
            if (m_NumLat != null && m_NumLat.InvokeRequired)
            {
                m_NumLat.Invoke(new Action(() => { WriteNumLat(dLatitude); }));
            }
            else
            {
                m_NumLat.Value = dLatitude;
            }
        }
        public void WriteNumLong(decimal dLongitude)
        {
            if (m_NumLong != null && m_NumLong.InvokeRequired)
            {
                m_NumLong.Invoke(new Action(() => { WriteNumLong(dLongitude); }));
            }
            else
            {
                m_NumLong.Value = dLongitude;
            }
        }
        public void WriteTextLat(string text)
        {
            if (m_cTxtLat != null && m_cTxtLat.InvokeRequired)
            {
                m_cTxtLat.Invoke(new Action(() => { WriteTextLat(text); }));
            }
            else
            {
                
                    m_cTxtLat.Text = text;
                
            }
        }
        public void WriteTextLong(string text)
        {
            if (m_cTxtLong != null && m_cTxtLong.InvokeRequired)
            {
                m_cTxtLong.Invoke(new Action(() => { WriteTextLong(text); }));
            }
            else
            {
                m_cTxtLong.Text = text;
            }
        }
        public void geEvent(string time, string type, string sX, string sY, string cX, string cY, string screenLat, string screenLong, string screenAlt)
        {
        }

        /// <summary>
        /// Return always runs a text search, whatever CityOrLatLong holds.
        /// </summary>
        private void m_txtLocation_KeyUp_1(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) FindLocation();
        }

        private void m_NumLat_ValueChanged(object sender, EventArgs e)
        {
            UpdateCoordinates();
        }

        private void m_NumLong_ValueChanged(object sender, EventArgs e)
        {
            UpdateCoordinates();
        }

        /// <summary>
        /// Enables the assign button, then derives the DMS texts and the coordinate strings from
        /// the numeric boxes.
        /// </summary>
        private void UpdateCoordinates()
        {
            if (!m_cBtnAssignCoords.Enabled) m_cBtnAssignCoords.Enabled = true;

            double dLatitude = Convert.ToDouble(m_NumLat.Value);
            double dLong = Convert.ToDouble(m_NumLong.Value);

            m_cTxtLat.Text = AnConvertAngle.DegToDms(dLatitude);
            m_cTxtLong.Text = AnConvertAngle.DegToDms(dLong);

            m_csLat = dLatitude.ToString();
            m_csLong = dLong.ToString();

            // Writing this text raises TextChanged, which sets CITY, so the reset to LAT_LONG has
            // to come after this line.
            m_txtLocation.Text = m_cTxtLat.Text + " " + m_cTxtLong.Text;

            CityOrLatLong = FLAGTYPE.LAT_LONG;
        }
    

        /// <summary>
        /// Fires on programmatic changes too, not only on typing.
        /// </summary>
        private void m_txtLocation_TextChanged(object sender, EventArgs e)
        {
            CityOrLatLong = FLAGTYPE.CITY;
        }

        /// <summary>
        /// Builds GOOGLEEXPORT with import="OK". PrependChild puts each new child first, so the
        /// final order is ALTITUDE, LONGITUDINE, LATITUDINE.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            XmlDocument export = new XmlDocument();
            XmlDeclaration dec = export.CreateXmlDeclaration("1.0", "utf-8", null);
            XmlElement exportData = export.CreateElement("GOOGLEEXPORT");
            export.InsertBefore(dec, export.DocumentElement);
            export.AppendChild(exportData);
            exportData.SetAttribute("import", "OK");

            XmlElement latitude = export.CreateElement("LATITUDINE");
            export.DocumentElement.PrependChild(latitude);
            // Latitude and longitude are read back from the DMS text boxes through DmsToDeg, not
            // from m_csLat and m_csLong.
            latitude.InnerText = AnConvertAngle.DmsToDeg(m_cTxtLat.Text).ToString();

            XmlElement longitude = export.CreateElement("LONGITUDINE");
            export.DocumentElement.PrependChild(longitude);
            longitude.InnerText = AnConvertAngle.DmsToDeg(m_cTxtLong.Text).ToString();

            XmlElement altitude = export.CreateElement("ALTITUDE");
            export.DocumentElement.PrependChild(altitude);
            altitude.InnerText = m_dAltitude.ToString();

            string fnXML = FileXmlExportTmpPath;
            export.Save(fnXML);

            // DialogResult is set before Close, so FormClosed sees OK and does not overwrite the
            // file just saved.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Builds a PF name from the four text boxes and asks the server for matches. Each match
        /// goes into the list with the PF object in its Tag.
        /// </summary>
        private void button1_Click_1(object sender, EventArgs e)
        {
            m_cListViewPF.Items.Clear();
            m_cLblPfFound.Text = "Ricerca PF in corso...";
            this.Cursor = Cursors.WaitCursor;
            AnFiducialiMng cGroupPF = new AnFiducialiMng();

            // Resets the cursor and returns early when the server cannot be reached.
            if (!cGroupPF.VerifyConnection())
            {
                m_cLblPfFound.Text = "Impossibile connettersi al server!";
                this.Cursor = Cursors.Default;
                return;
            }

            List<PF> lstPfs = new List<PF>();

            string csPFName = PF.GetPFName(m_cTxtPf.Text, m_cTxtFoglio.Text, m_cTxtAlleg.Text, m_cTxtCod.Text);
            if (cGroupPF.GetLatLongListByName(csPFName, out lstPfs))
            {
                m_cLblPfFound.Text = lstPfs.Count.ToString() + " punti trovati";
                foreach (PF pf in lstPfs)
                {
                    ListViewItem item = new ListViewItem();
                    item.Tag = pf;
                    item.Text = pf.m_csPFName;
                    m_cListViewPF.Items.Add(item);
                }
                // A single match is selected and its handler is run directly, so the map moves
                // without a click.
                if (lstPfs.Count == 1)
                {
                    m_cListViewPF.Items[0].Selected = true;
                    m_cListViewPF_SelectedIndexChanged(null, null);
                }
            }
            else
            {
                m_cLblPfFound.Text = "Nessun PF trovato.";
            }

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Centers the map on the selected PF at zoom 4, then feeds its string coordinates through
        /// geEvent with altitude "0" to fill the coordinate fields.
        /// </summary>
        private void m_cListViewPF_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_cListViewPF.SelectedItems.Count == 0) return;
            PF cPF = (PF)m_cListViewPF.SelectedItems[0].Tag;
            if (cPF == null)
                return;
            FindLocation(cPF.m_dLat, cPF.m_dLong, 4);
            geEvent(cPF.m_csLatitude, cPF.m_csLoncitude, "0");
        }

        /// <summary>
        /// DialogResult None means the form closed without assigning coordinates. A GOOGLEEXPORT
        /// with import="NO" is then saved to the same path, replacing any earlier file there.
        /// </summary>
        private void AnpGoogleEarthRemapDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.DialogResult == System.Windows.Forms.DialogResult.None)
            {
                XmlDocument reImport = new XmlDocument();
                //Create the XML Declaration, and append it to XML document
                XmlDeclaration dec = reImport.CreateXmlDeclaration("1.0", "utf-8", null);
                XmlElement exportData = reImport.CreateElement("GOOGLEEXPORT");
                reImport.InsertBefore(dec, reImport.DocumentElement);
                reImport.AppendChild(exportData);
                exportData.SetAttribute("import", "NO");
                string fnXML = FileXmlExportTmpPath;
                reImport.Save(fnXML);

            }
        }
    }
}
