/*
 * Hosts a page loaded from SgCommon.FileGEPath in an embedded WebBrowser and lets the user pick a
 * latitude and longitude, which the caller reads back through CsLat and CsLong. The form is the
 * browser's scripting object, so page script calls its public methods geReady, geFailed and
 * geEvent. The form in turn calls page functions by name through InvokeScript, but only after
 * geReady has set the ready flag. The menu check items, the search box, the two numeric boxes, the
 * read-only text boxes and the m_csLat/m_csLong strings are kept in step. A flag records whether
 * the last edit was typed text or a coordinate.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

using System.Runtime.InteropServices; //-- ComVisible
using System.Security.Permissions; //-- PermissionSet
using ZenriTra;

namespace DorbeVan
{
    [ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public partial class AnpGoogleEarthDlg : Form
    {
        /// <summary>
        /// CITY means the search box was last edited by typing. LAT_LONG means a coordinate was set
        /// last.
        /// </summary>
        private enum FLAGTYPE { CITY, LAT_LONG };
        private string m_csLat;
        private string m_csLong;
        /// <summary>
        /// Stays false until the page calls geReady; every call into page script checks it, so
        /// earlier calls are dropped without error.
        /// </summary>
        private bool m_geIsReady;
        private FLAGTYPE CityOrLatLong = FLAGTYPE.LAT_LONG;

        public string CsLong
        {
            get { return m_csLong; }
        }
        public string CsLat
        {
            get { return m_csLat; }
        }

        /// <summary>
        /// The strings may be empty; geReady then searches for "Italy" instead of parsing them.
        /// </summary>
        public AnpGoogleEarthDlg(string csLat, string csLong)
        {
            InitializeComponent();
            m_csLat = csLat;
            m_csLong = csLong;
        }

        private void invoke_javascript(string function, object[] args)
        {
            //-- se il plugin Ã¨ pronto
            if (m_geIsReady)
            {
                // args are passed as they stand to the named script function; nothing is returned
                // to the caller.
                m_cWebBrowserGe.Document.InvokeScript(function, args);
            }
        }

        private void invoke_toggleGeOptions()
        {
            if (m_geIsReady)
            {
                // The position of each value is what the script reads. Slots three and four are
                // always false and slot six is always true; the other four follow the menu checks.
                object[] args = new object[]
                {
                    m_mnuStatusBar.Checked, m_mnuGrid.Checked, false, false, 
                    m_mnuAtmosph.Checked, true, m_mnuNavigation.Checked 
                };

                //-- args.Length must match the args in the js function
                m_cWebBrowserGe.Document.InvokeScript("toggleGeOptions", args);
            }
        }

        private void invoke_toggleGeLayers()
        {
            if (m_geIsReady)
            {
                // Order is terrain, road, border, building, which differs from the menu order,
                // where building comes before border.
                object[] args = new object[] 
                {
                    m_mnuTerr.Checked, m_mnuRoad.Checked, m_mnuBorder.Checked, 
                    m_mnuBuild.Checked
                };

                //-- args.Length must match the args in the js function
                m_cWebBrowserGe.Document.InvokeScript("toggleGeLayers", args);
            }
        }

        private void invoke_loadNetworkLink(string uri)
        {
            if (m_geIsReady)
            {
                // A missing file returns quietly; the page is not changed.
                if (!System.IO.File.Exists(uri)) return;
                System.IO.StreamReader sr = new System.IO.StreamReader(uri);
                string txt = sr.ReadToEnd();
                sr.Close();

                // The whole file text goes to the page as a single string argument.
                m_cWebBrowserGe.Document.InvokeScript("parseKmlFromTextarea", 
                    new String[] { txt });

                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external resources the XML refers to are not fetched while
                // loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(uri);
                XmlNodeList nodeList;
                nodeList = xmlDoc.GetElementsByTagName("longitude");
                if (nodeList.Count > 0)
                {
                    String lon = nodeList[0].InnerText;
                }
                nodeList = xmlDoc.GetElementsByTagName("latitude");
                if (nodeList.Count > 0)
                {
                    String lat = nodeList[0].InnerText;
                }
            }
        }

        private void AnGetPointsDlg_Load(object sender, EventArgs e)
        {
            //-- disabilita il menu contestuale predefinito 
            m_cWebBrowserGe.IsWebBrowserContextMenuEnabled = false;

            //-- disabilita le combinazioni di tasti di webbrowser !!!
            m_cWebBrowserGe.WebBrowserShortcutsEnabled = false;
            m_cWebBrowserGe.AllowWebBrowserDrop = false;
            // Exposes this form's public methods to page script; this needs the class-level
            // ComVisible attribute.
            m_cWebBrowserGe.ObjectForScripting = this;

            m_cWebBrowserGe.Url = new Uri(SgCommon.FileGEPath);
            Focus();
            // Leaves the cursor in the search box, so Return can start a search at once.
            m_txtLocation.Focus();
        }

        private void FindLocation()
        {
            string loc = m_txtLocation.Text;
            // An empty box sends nothing to the page.
            if (string.IsNullOrEmpty(loc)) 
                return;

            if (m_geIsReady)
            {
                object[] args = new object[]                     
                {
                    loc, 950
                };
                m_cWebBrowserGe.Document.InvokeScript("toggleGeLocation2", args);
            }            
        }

        private void FindLocation(string csLoc, int nZoom)
        {
            //-- se il plugin Ă¨ pronto
            if (m_geIsReady)
            {
                object[] args = new object[] { csLoc, nZoom};
                m_cWebBrowserGe.Document.InvokeScript("toggleGeLocation2", args);
            }
        }

        private void FindLocation(double dLat, double dLong, int nZoom)
        {
            //-- se il plugin Ă¨ pronto
            if(m_geIsReady)
            {
                object[] args = new object[] { dLat, dLong, nZoom  };
                m_cWebBrowserGe.Document.InvokeScript("toggleGeLocation3", args);
            }
        }

        /// <summary>
        /// The page calls this once it is ready. It first pushes the current menu states, then
        /// moves to the starting place. Setting the numeric boxes here raises ValueChanged, which
        /// runs UpdateCoordinates.
        /// </summary>
        public void geReady(string earthVersion,
                      string pluginVersion,
                      string apiVersion)
        {
            m_geIsReady = true;
            invoke_toggleGeOptions();
            invoke_toggleGeLayers();

            if (string.IsNullOrEmpty(m_csLat) || string.IsNullOrEmpty(m_csLong))
            {
                FindLocation("Italy", 900000);
            }
            else
            {
                // Parses with the current culture, unlike geEvent, so the incoming strings must
                // use this machine's decimal separator.
                double dLat = System.Convert.ToDouble(m_csLat);
                double dLong = System.Convert.ToDouble(m_csLong);
                // A value outside the box range (±90 for latitude, ±180 for longitude) throws
                // here.
                m_NumLat.Value = System.Convert.ToDecimal(dLat);
                m_NumLong.Value = System.Convert.ToDecimal(dLong);
                m_cTxtLat.Text = AnpConvertAngle.DegToDms(dLat);
                m_cTxtLong.Text = AnpConvertAngle.DegToDms(dLong);
                FindLocation(dLat, dLong, 950);
            }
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
        /// "45.1|9.2|120" yields 45.1, 9.2 and 120. Any count of parts other than three leaves all
        /// three outputs at 0.
        /// </summary>
        private void GetLatLongAlt(
            string csCoordinate, out double dLatitude, out double dLong, out double dAltitude)
        {
            dLatitude = 0;
            dLong = 0;
            dAltitude = 0;
            string[] strCoordArray = csCoordinate.Split('|');
            if (strCoordArray.Length != 3) 
                return;

            dLatitude = SgUtil.ConvertToDouble(strCoordArray[0]);
            dLong = SgUtil.ConvertToDouble(strCoordArray[1]);
            dAltitude = SgUtil.ConvertToDouble(strCoordArray[2]);
        }

        private void m_txtLocation_KeyUp(object sender, KeyEventArgs e)
        {
            
        }

        private void m_pnlLeft_MouseEnter(object sender, EventArgs e)
        {
            
        }

        private void AnpGoogleEarthDlg_MouseEnter(object sender, EventArgs e)
        {
            
        }

        private void m_cBtnVai_Click(object sender, EventArgs e)
        {
            // CITY sends the search text. Otherwise the stored coordinate strings are sent, and
            // nothing happens if either one is empty.
            if (CityOrLatLong == FLAGTYPE.CITY)
            {
                FindLocation();
            }
            else
            {
                if (string.IsNullOrEmpty(m_csLat) || string.IsNullOrEmpty(m_csLong))
                    return;
                double dLat = System.Convert.ToDouble(m_csLat);
                double dLong = System.Convert.ToDouble(m_csLong);
                FindLocation(dLat, dLong, 950);
            }
        }

        /// <summary>
        /// Called from page script with the screen coordinates as text.
        /// </summary>
        public void geEvent(string screenLat, string screenLong, string screenAlt)
        {
            // Commas become dots and the text is parsed with the invariant culture, so "45,5" and
            // "45.5" both give 45.5 whatever the machine locale is.
            double dLong = System.Convert.ToDouble(screenLong.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
            double dLat = System.Convert.ToDouble(screenLat.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
            string csLat, csLong;
            // Rounds to 10 places, matching the DecimalPlaces of the numeric boxes.
            csLat = (System.Math.Round(dLat, 10)).ToString();
            csLong = (System.Math.Round(dLong, 10)).ToString();
            m_csLat = csLat;
            m_csLong = csLong;

            // If the value changes, this raises ValueChanged. UpdateCoordinates then rewrites
            // m_csLat/m_csLong with the unrounded ToString form and overwrites the search text.
            m_NumLat.Value = System.Convert.ToDecimal(dLat);
            m_NumLong.Value = System.Convert.ToDecimal(dLong);

            m_cTxtLat.Text = AnpConvertAngle.DegToDms(dLat);
            m_cTxtLong.Text = AnpConvertAngle.DegToDms(dLong);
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

        private void UpdateCoordinates()
        {
            // Any coordinate change enables button1, whose DialogResult is OK and closes the
            // dialog with the new values.
            if (!button1.Enabled)
            {
                button1.Enabled = true;
            }

            double dLat = (double)m_NumLat.Value;
            double dLong = (double)m_NumLong.Value;

            m_cTxtLat.Text = AnpConvertAngle.DegToDms(dLat);
            m_cTxtLong.Text = AnpConvertAngle.DegToDms(dLong);

            // Current-culture ToString, so geReady and m_cBtnVai_Click read these back with the
            // same separator.
            m_csLat = dLat.ToString();
            m_csLong = dLong.ToString();
            // Setting Text raises TextChanged, which sets the flag to CITY.
            m_txtLocation.Text = m_cTxtLat.Text + " " + m_cTxtLong.Text;
            // Must come after the Text assignment above. Otherwise the TextChanged handler would
            // leave the flag at CITY, and m_cBtnVai would search for the text instead of the
            // coordinates.
            CityOrLatLong = FLAGTYPE.LAT_LONG;
        }

        private void m_txtLocation_TextChanged(object sender, EventArgs e)
        {
            // Fires on typing and also on the assignment in UpdateCoordinates.
            CityOrLatLong = FLAGTYPE.CITY;
        }

        private void button1_Click(object sender, EventArgs e)
        {
        }
    }
}
