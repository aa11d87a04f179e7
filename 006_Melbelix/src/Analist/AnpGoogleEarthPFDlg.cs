/*
 * Hosts a web page in m_cWebBrowserGe and drives it through script calls. The page is loaded from
 * AnCommon.FileGEPathNew and reaches this form's public methods through ObjectForScripting. Menu
 * check items push view options and layers to the page. Typed or page-sent locations go to the
 * page together with a CoordinateReceivedCallback, which receives the coordinates, looks up PF
 * markers within the chosen radius and fills both the list and the map. The page must call IsReady
 * or geReady before most calls take effect. Closing without a DialogResult writes an XML file
 * marking the import as refused.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Xml;
using System.Runtime.InteropServices;
using Analist.Class;

namespace Analist
{
    [ComVisible(true)]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public partial class AnpGoogleEarthPFDlg : Form
    {
        /// <summary>
        /// Set only by the page callbacks IsReady and geReady and never cleared. Until then the
        /// guarded wrappers do nothing and return 0 or false. TerrainElevation and the list
        /// double-click do not check it.
        /// </summary>
        bool geIsReady = false;

        public AnpGoogleEarthPFDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards any arguments to the named script function, or drops the call silently while
        /// the page is not ready.
        /// </summary>
        void invoke_javascript(string function, params object[] args)
        {
            if (geIsReady)
            {
                m_cWebBrowserGe.Document.InvokeScript(function, args);
            }
        }

        void invoke_toggleGeOptions()
        {
            if (geIsReady)
            {
                // Positional array whose order must match the script's parameters. Slots three,
                // six and eight are fixed at false, true and false and have no menu item.
                object[] p = { m_mnuStatusBar.Checked, m_mnuGrid.Checked, false, m_mnuItenScale.Checked, m_mnuAtmosph.Checked, true, m_mnuNavigation.Checked, false };
                m_cWebBrowserGe.Document.InvokeScript("toggleGeOptions", p);
            }
        }

        void invoke_toggleGeLayers()
        {
            if (geIsReady)
            {
                // Order is terrain, road, border, buildings, which is not the order the items
                // appear in the Layers menu.
                object[] p = { m_mnuTerr.Checked, m_mnuRoad.Checked, m_mnuBorder.Checked, m_mnuBuild.Checked };
                m_cWebBrowserGe.Document.InvokeScript("toggleGeLayers", p);
            }
        }

        /// <summary>
        /// Unlike the other wrappers, it sends the value without checking geIsReady.
        /// </summary>
        void TerrainElevation(double dValue)
        {
            object[] p = { dValue };
            m_cWebBrowserGe.Document.InvokeScript("toggleGeTerrain", p);
        }

        void invoke_loadNetworkLink(string uri)
        {
            if (geIsReady)
            {
                // A missing file returns without any script call.
                if (!File.Exists(uri))
                {
                    return;
                }

                StreamReader oStreamReader = new StreamReader(uri);
                string strContent = oStreamReader.ReadToEnd();
                oStreamReader.Close();

                // The whole file content goes to the script as a single string argument.
                m_cWebBrowserGe.Document.InvokeScript("parseKmlFromTextarea", new string[] { strContent });

                // The file is read a second time as XML, so a parse failure here is raised after
                // the script has already received the text.
                XmlDocument oDoc = new XmlDocument();
                oDoc.Load(uri);

                XmlNodeList oTofind = oDoc.GetElementsByTagName("longitude");
                if (oTofind.Count > 0)
                {
                    XmlNode oNode = oTofind[0];
                    string strValue = oNode.InnerText;
                }

                oTofind = oDoc.GetElementsByTagName("latitude");
                if (oTofind.Count > 0)
                {
                    XmlNode oNode = oTofind[0];
                    string strValue = oNode.InnerText;
                }
            }
        }

        /// <summary>
        /// Browser menus, shortcuts and drag-drop are disabled. ObjectForScripting is set before
        /// the Url so the page can call back as soon as it runs.
        /// </summary>
        private void AnGetPointsDlg_Load(object sender, EventArgs e)
        {
            m_cWebBrowserGe.IsWebBrowserContextMenuEnabled = false;
            m_cWebBrowserGe.WebBrowserShortcutsEnabled = false;
            m_cWebBrowserGe.AllowWebBrowserDrop = false;
            m_cWebBrowserGe.ObjectForScripting = this;

            m_cWebBrowserGe.Url = new Uri(AnCommon.FileGEPathNew);

            Focus();
            m_txtLocation.Focus();
        }
        /// <summary>
        /// Page callback; the status text is ignored, and any call marks the page ready.
        /// </summary>
        public void IsReady(string status)
        {
            geIsReady = true;
        }
        /// <summary>
        /// Alternative readiness callback; the three version strings are ignored.
        /// </summary>
        public void geReady(string earthVersion, string pluginVersion, string apiVersion)
        {
            geIsReady = true;
        }

        public void geFailed()
        {
            // geIsReady stays false, so later guarded calls remain no-ops.
            MessageBox.Show("The plug-in has failed to load, try pressing the refreh button", "Ge Error!");
        }

        /// <summary>
        /// Each of the five option items resends the full option set, not just the changed flag.
        /// Setting Checked from code also fires this handler whenever the state actually changes.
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
        /// Each layer item resends all four layer flags.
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

            // Checking from code fires m_mnuTerr_CheckStateChanged and so pushes the layers. If
            // the item is already checked, no event fires.
            m_mnuTerr.Checked = true;
        }

        public double GetElevation(double dLat, double dLong)
        {
            if (geIsReady)
            {
                object[] p = { dLat, dLong };
                object oRet = m_cWebBrowserGe.Document.InvokeScript("GetAltitude", p);
                // The script result is turned into text and parsed with AnCommon.ConvertToDouble.
                // When the page is not ready, 0 is returned, which cannot be told apart from a
                // real zero result.
                return AnCommon.ConvertToDouble(oRet.ToString());
            }
            return 0;
        }

        public bool ZoomOut()
        {
            if (geIsReady)
            {
                object[] p = { };
                // The cast requires the script to return a boolean; any other result throws.
                return (bool)m_cWebBrowserGe.Document.InvokeScript("ZoomOut", p);
            }
            return false;
        }

        public bool ZoomPlane()
        {
            if (geIsReady)
            {
                object[] p = { };
                return (bool)m_cWebBrowserGe.Document.InvokeScript("ZoomPlane", p);
            }
            return false;
        }

        void ImportGoogleSurface(int numCampioni, bool bInportImage, bool bTriangle)
        {
            // Each change of state here triggers a script call through the menu handlers. The
            // states are not restored afterwards.
            m_mnuNavigation.Checked = false;
            m_mnuRoad.Checked = false;
            m_mnuBorder.Checked = false;
            m_mnuAtmosph.Checked = true;
            m_mnuStatusBar.Checked = false;
            m_mnuItenScale.Checked = false;

            // Fixed offsets from the form's position, for example a form at (100, 50) gives
            // screenLeft 278 and screenTop 148.
            int screenLeft = Location.X + 178, screenTop = Location.Y + 98;

            int screenWidth = m_cWebBrowserGe.Size.Width, screenHeight = m_cWebBrowserGe.Size.Height;
            int geLeft, geTop;

            geLeft = m_pnlGoogle.Left + Left + 4;
            geTop = m_pnlGoogle.Top + Top + 26;

            // Kept on top while AnpGoogleEarthMng reads the browser area, then released.
            TopMost = true;
            AnpGoogleEarthMng Ge = new AnpGoogleEarthMng();
            Ge.ImportGoogleSurface(numCampioni, bInportImage, bTriangle, m_cWebBrowserGe.Document,
                                    screenWidth, screenHeight, screenLeft, screenTop,
                                    m_cWebBrowserGe.Handle, m_cWebBrowserGe, geLeft, geTop, string.Empty, true);

            TopMost = false;
        }

        private void GetLatLongAlt(string csCoordinate, out double dLatitude, out double dLong, out double dAltitude)
        {
            dLatitude = 0;
            dLong = 0;
            dAltitude = 0;

            // Expects "lat|long|alt", for example "45.1|9.2|120" gives 45.1, 9.2 and 120. Any
            // other part count leaves all three outputs at 0.
            string[] cPoints = csCoordinate.Split(new char[] { '|' });

            if (cPoints.Length != 3)
            {
                return;
            }

            dLatitude = AnCommon.ConvertToDouble(cPoints[0]);
            dLong = AnCommon.ConvertToDouble(cPoints[1]);
            dAltitude = AnCommon.ConvertToDouble(cPoints[2]);
        }

        private void FindLocation()
        {
            string strWordSearch = m_txtLocation.Text;

            if (string.IsNullOrEmpty(strWordSearch))
            {
                return;
            }

            if (geIsReady)
            {
                object[] p = { strWordSearch };
                // Uses toggleGeLocation with no callback, unlike GoToLocation, so no PF lookup
                // follows.
                m_cWebBrowserGe.Document.InvokeScript("toggleGeLocation", p);
            }
        }

        private void m_btnExport_Click(object sender, EventArgs e)
        {
            ZoomPlane();
            Cursor = Cursors.WaitCursor;
            Cursor = Cursors.Arrow;
            // Setting OK keeps AnpGoogleEarthImpDlg_FormClosed from writing the refused-import
            // file.
            DialogResult = System.Windows.Forms.DialogResult.OK;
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
            // Same path as pressing Enter in the location box.
            GoToLocation();
        }

        /// <summary>
        /// COM-visible object handed to the page script. DispId(0) makes OnGetCoordinate its
        /// default member, so the script can invoke the object itself as a function.
        /// </summary>
        [ComVisible(true)]
        public class CoordinateReceivedCallback
        {
            private AnpGoogleEarthPFDlg m_cDlg;
            public CoordinateReceivedCallback(AnpGoogleEarthPFDlg cDlg)
            {
                if(cDlg == null)
                {
                    throw new Exception("Finestra non valida");
                }

                m_cDlg = cDlg; 
            }

            // mark our callback as available to our Javascript

            [DispId(0)]
            public void OnGetCoordinate(object cObj)
            {
                try
                {
                    // The script must send "x|y"; any other part count shows a message and leaves
                    // the list and map unchanged.
                    var parts = cObj.ToString().Split(new char[] { '|' });
                    if(parts == null || parts.Length != 2)
                    {
                        MessageBox.Show("Località inserita non corretta");
                        return;
                    }

                    var x = AnCommon.ConvertToDouble(parts[0]);
                    var y = AnCommon.ConvertToDouble(parts[1]);
                    // The radius box allows 0 to 10 in steps of 0.5 and starts at 1.5.
                    double dKm = Convert.ToDouble (m_cDlg.m_txtRadius.Value);
                    var oResult = AnPFCollection.GetFromIntertaf(x, y, dKm);

                    if (oResult == null || oResult.Markers == null || oResult.Markers.Count == 0)
                    {
                        MessageBox.Show("Nessun PF trovato per la località inserita");
                        return;
                    }

                    // The old rows and placemarks are cleared only after a non-empty result, so a
                    // failed search keeps the previous ones on screen.
                    m_cDlg.m_cListViewPF.Items.Clear ();
                    m_cDlg.m_cListViewPF.Refresh();
                    m_cDlg.m_cWebBrowserGe.Document.InvokeScript("clearPlacemarks");

                    // Rows are sorted by CodiceComune, then Foglio. Tag keeps the marker for
                    // m_cListViewPF_DoubleClick.
                    foreach (var p in oResult.Markers.OrderBy(pf => pf.CodiceComune).ThenBy (pf => pf.Foglio))
                    {

                        var li = m_cDlg.m_cListViewPF.Items.Add(p.CodiceComune);
                        li.SubItems.Add(p.Foglio.ToString());                        
                        li.SubItems.Add(p.Title);
                        li.Tag = p;

                        m_cDlg.m_cWebBrowserGe.Document.InvokeScript("AddPlacemark", new object[] { p.Title, p.Latitude, p.Longitude });
                    }

                    m_cDlg.m_cListViewPF.Refresh();
                    m_cDlg.m_cListViewPF.Update();

                    // Scales the radius for the ZoomTo call, for example the default 1.5 gives
                    // 7500.
                    double dRaggio = 5000 * dKm;
                    m_cDlg.m_cWebBrowserGe.Document.InvokeScript("ZoomTo", new object[] { x, y, dRaggio });
                }
                catch (Exception ex)
                {
                    // Any failure, including in the lookup or the script calls, shows the message,
                    // the stack trace and the inner message.
                    MessageBox.Show("Impossibile elaborare la richiesta:\n\n" +
                        ex.Message + "\n" + ex.StackTrace + "\n" + (ex.InnerException?.ToString() != null ? ex.InnerException.Message : ""));

                }
            }
        }

        /// <summary>
        /// The result does not come back from InvokeScript. It arrives later through the callback's
        /// OnGetCoordinate.
        /// </summary>
        private void GoToLocation()
        {
            if (geIsReady)
            {
                var csLocation = m_txtLocation.Text;

                if (string.IsNullOrEmpty(csLocation))
                {
                    return;
                }

                var callback = new CoordinateReceivedCallback(this);
                object[] p = { csLocation, callback };
                m_cWebBrowserGe.Document.InvokeScript("toggleGeLocation1", p);
            }
        }
        private void AnpGoogleEarthImpDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            // None means the form was closed by Esci or the window button rather than by
            // m_btnExport_Click.
            if (DialogResult == DialogResult.None)
            {
                XmlDocument xmlDoc = new XmlDocument();

                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                XmlElement rootNode = xmlDoc.CreateElement("GOOGLEIMPORT");

                // The document is still empty, so the declaration becomes its first node, ahead of
                // the root element.
                xmlDoc.InsertBefore(xmldecl, xmlDoc.DocumentElement);
                xmlDoc.AppendChild(rootNode);

                rootNode.SetAttribute("import", "NO");

                string cPath = AnCommon.FileXmlImportTmpPath;
                // Overwrites any file already at that path.
                xmlDoc.Save(cPath);
            }
        }

        private void AnpGoogleEarthImpDlg_FormClosing(object sender, FormClosingEventArgs e)
        {

        }

        private void esciToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void m_mnuSaveImage_Click(object sender, EventArgs e)
        {
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            string cPath = saveFileDialog1.FileName;
            // Remembers the six overlay states so they can be put back after the capture. Grid,
            // atmosphere and terrain stay as they are.
            bool nav = m_mnuNavigation.Checked, road = m_mnuRoad.Checked, border = m_mnuBorder.Checked,
                build = m_mnuBuild.Checked, status = m_mnuStatusBar.Checked, scale = m_mnuItenScale.Checked;

            m_mnuNavigation.Checked = false;
            m_mnuRoad.Checked = false;
            m_mnuBorder.Checked = false;
            m_mnuBuild.Checked = false;
            m_mnuStatusBar.Checked = false;
            m_mnuItenScale.Checked = false;

            // Gives the page a second to redraw without overlays before capturing. This blocks the
            // UI thread.
            System.Threading.Thread.Sleep(1000);

            // Panel offsets of 3 and 25, differing from the 4 and 26 used in ImportGoogleSurface.
            int screenLeft = m_pnlGoogle.Left + Left + 3, screenTop = m_pnlGoogle.Top + Top + 25;
            AnpGoogleEarthMng.SaveAsBitmap(m_cWebBrowserGe, cPath, screenLeft, screenTop);

            // Restoring fires the menu handlers again, so the page gets the original options and
            // layers back.
            m_mnuNavigation.Checked = nav;
            m_mnuRoad.Checked = road;
            m_mnuBorder.Checked = border;
            m_mnuBuild.Checked = build;
            m_mnuStatusBar.Checked = status;
            m_mnuItenScale.Checked = scale;
        }

        private void m_mnuGrid_Click(object sender, EventArgs e)
        {

        }

        private void zoomPianoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ZoomPlane();
        }

        private void m_txtLocation_KeyUp_1(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                GoToLocation();
            }
        }

        private void m_cListViewPF_DoubleClick(object sender, EventArgs e)
        {
            if (m_cListViewPF.SelectedItems.Count == 0)
            {
                return;
            } 

            // The Tag is the marker stored when the row was filled; this zooms with a fixed third
            // argument of 500.
            var p = m_cListViewPF.SelectedItems[0].Tag as AnPF;
            m_cWebBrowserGe.Document.InvokeScript("ZoomTo1",
                                                        new object[] { p.Latitude, p.Longitude, 500});

        }

        /// <summary>
        /// Called by the page with coordinate strings; screenAlt is ignored.
        /// </summary>
        public void geEvent(string screenLat, string screenLong, string screenAlt)
        {
            // Commas become dots so both decimal styles parse invariantly. For example
            // "45,1234567891234" becomes 45.1234567891.
            double dLong = Convert.ToDouble(screenLong.Replace(",", "."), CultureInfo.InvariantCulture);
            string strLat = Math.Round(Convert.ToDouble(screenLat.Replace(",", "."), CultureInfo.InvariantCulture), 10).ToString(CultureInfo.InvariantCulture);
            string strLong = Math.Round(dLong, 10).ToString(CultureInfo.InvariantCulture);

            // Writes "lat,long" into the search box, so the page geocodes the coordinates like
            // typed text and the PF lookup follows.
            m_txtLocation.Text = strLat + "," + strLong;
            GoToLocation();
        }
    }
}
