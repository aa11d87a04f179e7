/*
 * Lets the user pick a geographic point on a map page hosted in an embedded Chromium browser and
 * hands the result back as an XML file. The page is built from an HTML template with the API key
 * substituted in, and it posts '|'-separated messages back: "isready" sets the ready flag and
 * centres the map, while "geEvent" carries a picked latitude, longitude and altitude that are
 * parsed on a worker thread and written into the numeric and DMS fields through Invoke. Editing
 * the numeric fields, typing a place or choosing a point from the PF search list leads to further
 * script calls, all of which are skipped until the ready flag is set. Pressing the assign button
 * saves the coordinates with import="OK"; closing while DialogResult is still None saves only
 * import="NO".
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Melbelix.Class.Utilities;
using CefSharp;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using CefSharp.WinForms;
using System.Xml;
using System.IO;
using Melbelix.Class;

namespace Melbelix
{
    [ComVisible(true), PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public partial class AnpGoogleEarthRemapDlg : Form
    {
        /// <summary>
        /// Altitude from the last geEvent; it is written into the ALTITUDE element on export.
        /// </summary>
        public double m_dAltitude;
        /// <summary>
        /// Latitude and longitude in decimal degrees as strings; geEvent and UpdateCoordinates
        /// overwrite them, and GoSearch reads them back.
        /// </summary>
        public string m_csLat;
        public string m_csLong;
        public string m_csGoogleKey;
        private ChromiumWebBrowser chromiumWebBrowser1;
        private BoundObject cBoundObject;
        /// <summary>
        /// Gates every script call in this class, so calls made before the page loads are dropped.
        /// Only IsReady and geReady set it to true.
        /// </summary>
        bool m_geIsReady;


        private Melbelix.Class.AnWebServer cWebSErver;

        public String CsLong
        {
            get { return this.m_csLong; }
        }

        public String CsLat
        {
            get { return this.m_csLat; }
        }

        enum FLAGTYPE { CITY, LAT_LONG };
        /// <summary>
        /// Picks the GoSearch path: typing in the location box sets CITY, and any change to the
        /// coordinates sets LAT_LONG.
        /// </summary>
        FLAGTYPE CityOrLatLong = FLAGTYPE.LAT_LONG;


        public AnpGoogleEarthRemapDlg(string csLat, string csLong, string csGoogleKey)
        {

            this.InitializeComponent();
            this.m_csLat = csLat;
            m_csLong = csLong;
            m_csGoogleKey = csGoogleKey;

            chromiumWebBrowser1 = new ChromiumWebBrowser("www.google.com");

            m_pnlGoogle.Controls.Add(chromiumWebBrowser1);


            // The template file must exist, or the constructor throws. Each "<GOOGLE_API_KEY>"
            // placeholder is replaced before the HTML is handed to the browser.
            string text = System.IO.File.ReadAllText(AnCommon.FileGERemapNewPath);
            text = text.Replace("<GOOGLE_API_KEY>", m_csGoogleKey);
            chromiumWebBrowser1.LoadHtml(text);

            chromiumWebBrowser1.JavascriptMessageReceived += ChromiumWebBrowser1_JavascriptMessageReceived;
        }

        private void ChromiumWebBrowser1_JavascriptMessageReceived(object sender, JavascriptMessageReceivedEventArgs e)
        {

            // Messages have the form "name|arg1|arg2|...". A geEvent message needs at least four
            // parts (name, lat, long, alt), or indexing throws.
            string[] evento = ((string)(e.Message)).Split('|');
            if (evento.Length == 0)
                return;

            string msg = evento[0];

            if (msg == "geEvent")
            {
                string ScreenLat = evento[1];
                string ScreenLong = evento[2];
                string ScreenAlt = evento[3];

                // geEvent runs off the UI thread, so the Write* helpers it calls must marshal to
                // the controls' thread with Invoke.
                Thread t1 = new Thread(() => geEvent(ScreenLat, ScreenLong, ScreenAlt));
                t1.Start();

            }
            else if (msg == "isready")
            {
                string status = evento[1];
                IsReady(status);

            }

        }

        /// <summary>
        /// This overload creates no browser and loads no page. A true bIsView hides the PF search
        /// group and the assign button, so the form can only display.
        /// </summary>
        public AnpGoogleEarthRemapDlg(string csLat, string csLong, bool bIsView)
        {
            this.InitializeComponent();


            this.m_csLat = csLat;
            m_csLong = csLong;

            if (bIsView == true)
            {
                m_gbRicercaPf.Visible = false;
                m_cBtnAssignCoords.Visible = false;

            }

   
        }

        private void invoke_javascript(string function, object[] args)
        {
           
            // Nothing is queued while the page is not ready; the call is simply lost.
            if (m_geIsReady)
            {
                chromiumWebBrowser1.ExecuteScriptAsync(function, args);
            }
        }

        private void invoke_toggleGeOptions()
        {
            if (m_geIsReady)
            {
                // The seven values are positional and their meaning is set by the page's
                // toggleGeOptions: status bar, grid, two fixed false, atmosphere, a fixed true,
                // navigation.
                object[] args = { m_mnuStatusBar.Checked, m_mnuGrid.Checked, false, false, m_mnuAtmosph.Checked, true, m_mnuNavigation.Checked };
                chromiumWebBrowser1.ExecuteScriptAsync("toggleGeOptions", args);
            }
        }

        private void invoke_toggleGeLayers()
        {

            if (m_geIsReady)
            {
                // Order is terrain, roads, borders, buildings. Borders come before buildings here
                // even though the menu lists them the other way round.
                object[] args = { m_mnuTerr.Checked, m_mnuRoad.Checked, m_mnuBorder.Checked, m_mnuBuild.Checked };
                chromiumWebBrowser1.ExecuteScriptAsync("toggleGeLayers", args);
            }
        }

        private void invoke_loadNetworkLink(string uri)
        {
            if (m_geIsReady)
            {
                // A missing file returns quietly, with no message.
                if (!File.Exists(uri))
                    return;

                StreamReader sr = new StreamReader(uri);
                var input = sr.ReadToEnd();
                sr.Close();

                // The raw KML text goes to the page as a single string argument.
                chromiumWebBrowser1.ExecuteScriptAsync("parseKmlFromTextarea", input);

                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while loading.
                doc.XmlResolver = null;
                doc.Load(uri);

                XmlNodeList long_points = doc.GetElementsByTagName("longitude");
                if (long_points.Count > 0)
                {
                    string lon = long_points[0].InnerText;
                }

                XmlNodeList lat_points = doc.GetElementsByTagName("latitude");
                if (lat_points.Count > 0)
                {
                    string lat = lat_points[0].InnerText;
                }
            }
        }

        private void AnGetPointsDlg_Load(object sender, EventArgs e)
        {
            this.Focus();
            m_txtLocation.Focus();
            
        }


        public void IsReady(string status)
        {
            m_geIsReady = true;

            // With no saved position, or a latitude of exactly "0", the map falls back to a text
            // search for "Italy" at zoom 4.
            if (string.IsNullOrEmpty(m_csLat) || string.IsNullOrEmpty(m_csLong) || m_csLat == "0")
            {
                FindLocation("Italy", 4);
                return;
            }

            double dLat = Convert.ToDouble(m_csLat);
            double dLong = Convert.ToDouble(m_csLong);


            // Setting the NumericUpDown value raises ValueChanged, which runs UpdateCoordinates
            // and rewrites m_csLat, m_csLong and the location text. Values outside ±90 or ±180
            // throw ArgumentOutOfRangeException.
            WriteNumLat(Convert.ToDecimal(dLat));
            WriteNumLong(Convert.ToDecimal(dLong));


            WriteTextLat(AnConvertAngle.DegToDms(dLat));
            WriteTextLong(AnConvertAngle.DegToDms(dLong));

            FindLocation(dLat, dLong, 4);
        }

        /// <summary>
        /// Does the same as IsReady, but first pushes the current menu options and layers to the
        /// page and zooms to 8 instead of 4.
        /// </summary>
        public void geReady(string earthVersion, string pluginVersion, string apiVersion)
        {
            m_geIsReady = true;

            invoke_toggleGeOptions();
            invoke_toggleGeLayers();
            if (string.IsNullOrEmpty(m_csLat) || string.IsNullOrEmpty(m_csLong) || m_csLat == "0")
            {
                FindLocation("Italy", 4);
                return;
            }
           
            double dLat = Convert.ToDouble(m_csLat);
            double dLong = Convert.ToDouble(m_csLong);


            WriteNumLat(Convert.ToDecimal(dLat));
            WriteNumLong(Convert.ToDecimal(dLong));


            WriteTextLat(AnConvertAngle.DegToDms(dLat));
            WriteTextLong(AnConvertAngle.DegToDms(dLong));

            FindLocation(dLat, dLong, 8);

        }

        public void geFailed()
        {
            MessageBox.Show("The plug-in has failed to load, try pressing the refreh button", "Ge Error!");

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

        /// <summary>
        /// Returns all zeros unless the string splits into exactly three parts. For example,
        /// "45.1|9.2|120" gives lat 45.1, long 9.2 and alt 120, while "45.1|9.2" gives 0, 0, 0.
        /// </summary>
        private void GetLatLongAlt(string csCoordinate, out double dLatitude, out double dLong, out double dAltitude)
        {
            dLatitude = 0;
            dLong = 0;
            dAltitude = 0;

            string[] l_array = csCoordinate.Split(new char[] { '|' });
            if (l_array.Length != 3)
                return;

            dLatitude = AnUtil.ConvertToDouble(l_array[0]);
            dLong = AnUtil.ConvertToDouble(l_array[1]);
            dAltitude = AnUtil.ConvertToDouble(l_array[2]);
        }

        private void m_txtLocation_KeyUp(object sender, KeyEventArgs e)
        {


        }


        /// <summary>
        /// Sends the free text typed in the location box to the page's toggleGeLocation function.
        /// An empty box does nothing.
        /// </summary>
        private void FindLocation()
        {
            string searchLocation = m_txtLocation.Text;
            if (string.IsNullOrEmpty(searchLocation))
                return;


            if (m_geIsReady)
            {
                object[] args = { searchLocation, 950 };
                chromiumWebBrowser1.ExecuteScriptAsync("toggleGeLocation", args);
            }
        }

        private void FindLocation(string csLoc, int nZoom)
        {

            if (m_geIsReady)
            {
                object[] args = { csLoc, nZoom };
                chromiumWebBrowser1.ExecuteScriptAsync("toggleGeLocation2", args);
            }
        }

        private void FindLocation(double dLat, double dLong, int nZoom)
        {
            if (m_geIsReady)
            {
                object[] args = { dLat, dLong, nZoom };
                chromiumWebBrowser1.ExecuteScriptAsync("toggleGeLocation3", args);
            }
        }

        private void m_pnlLeft_MouseEnter(object sender, EventArgs e)
        {

        }

        private void AnpGoogleEarthDlg_MouseEnter(object sender, EventArgs e)
        {

        }

        private void m_cBtnVai_Click(object sender, EventArgs e)
        {
            GoSearch();
        }

        /// <summary>
        /// In CITY mode the typed text is searched. Otherwise the map moves to the stored m_csLat
        /// and m_csLong at zoom 5, and nothing happens if either is empty.
        /// </summary>
        private void GoSearch()
        {
            if (CityOrLatLong == FLAGTYPE.CITY)
            {
                FindLocation();
                return;
            }

            if (string.IsNullOrEmpty(m_csLat) || string.IsNullOrEmpty(m_csLong))
                return;

            double dLat = Convert.ToDouble(m_csLat);
            double dLong = Convert.ToDouble(m_csLong);

            FindLocation(dLat, dLong, 5);


        }


        public void geEvent(string screenLat, string screenLong, string screenAlt)
        {
            // Commas become dots, and the value is parsed with the invariant culture, so "45,123"
            // and "45.123" both give 45.123.
            double dScreenLong = Convert.ToDouble(screenLong.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
            double dScreenLat = Convert.ToDouble(screenLat.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
            // Rounding to 10 places matches DecimalPlaces = 10 on the numeric controls. ToString
            // then formats in the current culture.
            string l_sLat = System.Math.Round(dScreenLat, 10).ToString();
            string l_sLong = System.Math.Round(dScreenLong, 10).ToString();

            m_csLat = l_sLat;
            m_csLong = l_sLong;

            

            // Each write marshals to the UI thread and fires ValueChanged. That runs
            // UpdateCoordinates, which then replaces m_csLat and m_csLong with the decimal values.
            WriteNumLat(Convert.ToDecimal(dScreenLat));
            WriteNumLong(Convert.ToDecimal(dScreenLong));


            WriteTextLat(AnConvertAngle.DegToDms(dScreenLat));
            WriteTextLong(AnConvertAngle.DegToDms(dScreenLong));



            // Altitude is parsed last. If its text is invalid, the exception is thrown after lat
            // and long have already been written.
            m_dAltitude = Convert.ToDouble(screenAlt.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);

        }

        public void WriteNumLat(decimal dLatitude)
        {
            // From a worker thread, Invoke re-enters this same method on the UI thread, where
            // InvokeRequired is false and the value is set directly. Invoke blocks until that is
            // done.
            if (m_NumLat.InvokeRequired)
            {
                Action safeAction = delegate { WriteNumLat(dLatitude); };
                m_NumLat.Invoke(safeAction);
            }
            else
            {
                m_NumLat.Value = dLatitude;
            }

        }

        public void WriteNumLong(decimal dLongitude)
        {
            if (m_NumLong.InvokeRequired)
            {
                Action safeAction = delegate { WriteNumLong(dLongitude); };
                m_NumLong.Invoke(safeAction);
            }
            else
            {
                m_NumLong.Value = dLongitude;
            }

        }



        public void WriteTextLat(string text)
        {
            if (m_cTxtLat.InvokeRequired)
            {
                Action safeAction = delegate { WriteTextLat(text); };
                m_cTxtLat.Invoke(safeAction);
            }
            else
            {
                m_cTxtLat.Text = text; ;
            }

        }

        public void WriteTextLong(string text)
        {
            if (m_cTxtLong.InvokeRequired)
            {
                Action safeAction = delegate { WriteTextLong(text); };
                m_cTxtLong.Invoke(safeAction);
            }
            else
            {
                m_cTxtLong.Text = text; ;
            }

        }

        public void geEvent(string time, string type, string sX, string sY, string cX, string cY, string screenLat, string screenLong, string screenAlt)
        {

        }

        private void m_txtLocation_KeyUp_1(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                FindLocation();
            }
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
        /// The shared sink for both numeric controls. It re-enables the assign button, rebuilds the
        /// DMS text fields and the stored strings, and echoes the DMS pair into the location box.
        /// </summary>
        private void UpdateCoordinates()
        {
            if (m_cBtnAssignCoords.Enabled == false)
                m_cBtnAssignCoords.Enabled = true;

            double dLat = (double)m_NumLat.Value;
            double dLong = (double)m_NumLong.Value;
            m_cTxtLat.Text = AnConvertAngle.DegToDms(dLat);
            m_cTxtLong.Text = AnConvertAngle.DegToDms(dLong);

            m_csLat = dLat.ToString();
            m_csLong = dLong.ToString();

            // Writing the location box raises TextChanged, which sets CITY, so the LAT_LONG
            // assignment must come after this line to keep coordinate mode.
            m_txtLocation.Text = m_cTxtLat.Text + " " + m_cTxtLong.Text;

            CityOrLatLong = FLAGTYPE.LAT_LONG;
        }

        private void m_txtLocation_TextChanged(object sender, EventArgs e)
        {
            CityOrLatLong = FLAGTYPE.CITY;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Saves a GOOGLEEXPORT document marked import="OK" with the chosen position, then
            // closes with DialogResult OK, so the FormClosed handler does not overwrite it.
            XmlDocument xmlDoc = new XmlDocument();
            XmlDeclaration xmldecl;
            xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);

            XmlElement root = xmlDoc.CreateElement("GOOGLEEXPORT");
            xmlDoc.InsertBefore(xmldecl, xmlDoc.DocumentElement);
            xmlDoc.AppendChild(root);

            root.SetAttribute("import", "OK");

            XmlElement latitude = xmlDoc.CreateElement("LATITUDINE");
            // Each element uses PrependChild, so the saved order is ALTITUDE, LONGITUDINE,
            // LATITUDINE.
            xmlDoc.DocumentElement.PrependChild(latitude);
            // The degrees are rebuilt from the DMS text fields, not from the numeric controls, so
            // the saved value keeps only the precision the DMS text holds.
            latitude.InnerText = (AnConvertAngle.DmsToDeg(this.m_cTxtLat.Text)).ToString();

            XmlElement longitude = xmlDoc.CreateElement("LONGITUDINE");
            xmlDoc.DocumentElement.PrependChild(longitude);
            longitude.InnerText = (AnConvertAngle.DmsToDeg(this.m_cTxtLong.Text)).ToString();

            XmlElement altitude = xmlDoc.CreateElement("ALTITUDE");
            xmlDoc.DocumentElement.PrependChild(altitude);
            altitude.InnerText = (m_dAltitude).ToString();

            string[] path = { AnCommon.FileXmlExportTmpPath };
            // With a single element, Path.Combine returns that path unchanged.
            string csFile = Path.Combine(path);
            xmlDoc.Save(csFile);

            DialogResult = DialogResult.OK;
            Close();
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
            // The list is cleared and the wait cursor set first. Every early return below puts the
            // cursor back to Default.
            m_cListViewPF.Items.Clear(); ;
            m_cLblPfFound.Text = "Ricerca PF in corso...";
            this.Cursor = Cursors.WaitCursor;
            AnFiducialiMng l_cFiducialiMng = new AnFiducialiMng();

            if (l_cFiducialiMng.VerifyConnection() == false)
            {
                m_cLblPfFound.Text = "Impossibile connettersi al server!" ;
                this.Cursor = Cursors.Default;
                return;
            }

            List<PF> l_pfList = new List<PF>();

            // The four boxes are combined into the single name used to search the server.
            string entityName = PF.GetPFName(m_cTxtPf.Text, m_cTxtFoglio.Text, m_cTxtAlleg.Text, m_cTxtCod.Text);

            if (l_cFiducialiMng.GetLatLongListByName(entityName, out l_pfList) == true)
            {
                m_cLblPfFound.Text = l_pfList.Count + " punti trovati";
                foreach (PF l_pf in l_pfList)
                {
                    ListViewItem l_objListViewItem = new ListViewItem();

                    l_objListViewItem.Tag = l_pf;
                    l_objListViewItem.Text = l_pf.m_csPFName;

                    m_cListViewPF.Items.Add(l_objListViewItem);
                }

                // With exactly one match, the item is selected and the selection handler is called
                // directly, so the map and the coordinates jump to it without a click.
                if (l_pfList.Count == 1)
                {
                    m_cListViewPF.Items[0].Selected = true;
                    m_cListViewPF_SelectedIndexChanged(null, null);
                }


            }
            else
                m_cLblPfFound.Text = "Nessun PF trovato." ;
            

            this.Cursor = Cursors.Default;

        }

        private void m_cListViewPF_SelectedIndexChanged(object sender, EventArgs e)
        {
            // MultiSelect is off, so at most one item is selected. Each item's Tag holds the PF it
            // was built from.
            if (m_cListViewPF.SelectedItems.Count == 0)
                return;

            PF l_pf = (PF)m_cListViewPF.SelectedItems[0].Tag;
            if (l_pf == null)
                return;

            FindLocation(l_pf.m_dLat, l_pf.m_dLong , 4);
            // Runs geEvent on the UI thread with the PF's own coordinate strings and altitude "0".
            // The Write* helpers then take their direct branch.
            geEvent(l_pf.m_csLatitude, l_pf.m_csLoncitude, "0");

        }

        private void AnpGoogleEarthRemapDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            // DialogResult is still None only when the form closes without the assign button, for
            // example from the window's close box. In that case the file is written with
            // import="NO" and no coordinates.
            if (this.DialogResult == DialogResult.None)
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);

                XmlElement root = xmlDoc.CreateElement("GOOGLEEXPORT");
                xmlDoc.InsertBefore(xmldecl, xmlDoc.DocumentElement);
                xmlDoc.AppendChild(root);

                root.SetAttribute("import", "NO");


                string[] path = { AnCommon.FileXmlExportTmpPath };
                string csFile = Path.Combine(path);
                xmlDoc.Save(csFile);

            }
        }
    }
}
