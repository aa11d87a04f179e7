/*
 * Hosts a map page in a WebView2 control, served by a local web server on localhost port 9999, and
 * turns the visible map area into a point grid that it writes as an XML import file. On load, the
 * form creates the WebView2 environment, starts the server and navigates to the page. Once the
 * page posts "isready", the geIsReady flag opens up the script calls for location search, zoom and
 * terrain. On export, the form samples latitude and longitude across the view, gets elevations and
 * saves the XML. It then stores the searched location in the registry and closes; any other close
 * writes an XML that marks the import as refused.
 */
using Melbelix;
using Melbelix.Class;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

namespace Melbelix
{
    [ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public partial class AnpMicrosoftImpDlg : Form
    {
        /// <summary>
        /// Set to true only after a full export; FormClosed reads it to decide whether to overwrite
        /// the import file with a refusal.
        /// </summary>
        private bool m_bValid;
        /// <summary>
        /// Becomes true when the hosted page posts the "isready" message or IsReady is called;
        /// until then every script call is skipped.
        /// </summary>
        private bool geIsReady;
        /// <summary>
        /// Created and started in the Load handler, so it stays null if the form closes before
        /// loading; stopped on a good export or on a refused close.
        /// </summary>
        AnWebServer cWebSErver;
        public bool BValid
        {
            get { return m_bValid; }
            set { m_bValid = value; }
        }
        public AnpMicrosoftImpDlg(bool bCreaSurface)
        {
            InitializeComponent();

            // The triangle option is only shown when the caller asks for a surface, but its
            // checked value is still read and written into the XML on export.
            this.m_ckTriangle.Visible = bCreaSurface;
            // Retrieve the last location
            RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Melbelix Group\\BrasaLor");
            // Returns null when the value was never stored, for example before the first
            // successful export.
            Object oLocation = key.GetValue("LastLocation");
            key.Close();
            if (oLocation != null)
            {
                string csLocation = oLocation.ToString();
                if (!String.IsNullOrEmpty(csLocation)) this.m_txtLocation.Text = csLocation;
            }
            TopMost = true;
        }
        /// <summary>
        /// Each argument is serialized to JSON, so strings are quoted and escaped and numbers use a
        /// dot decimal separator; for example toggleGeOptions with true and false becomes
        /// "toggleGeOptions(true,false);". The callers in this class do not await the returned
        /// task, so they go on before the script has run.
        /// </summary>
        private async Task invoke_javascript(string function, object[] args)
        {
            if (geIsReady)
            {
                string csArgs = string.Join(",", args.Select(a => System.Text.Json.JsonSerializer.Serialize(a)));
                string csScript = function + "(" + csArgs + ");";
                await m_cWebBrowserGe.ExecuteScriptAsync(csScript);
            }
        }
        private void invoke_toggleGeOptions()
        {
            if (geIsReady)
            {
                object[] args =
                {
                    true,
                    false
                };
                // Shows the page options with the first flag on and the second off, as the page
                // function reads them.
                invoke_javascript("toggleGeOptions", args);
            }
        }
        private void invoke_toggleGeLayers()
        {
            if (geIsReady)
            {
                object[] args =
                {
                };
                invoke_javascript("toggleGeOptions", args);
            }
        }
        /// <summary>
        /// Has no geIsReady check of its own; invoke_javascript drops the call while the page is
        /// not ready.
        /// </summary>
        public void TerrainElevation(double dValue)
        {
            object[] args =
            {
                dValue,
            };
            invoke_javascript("toggleGeTerrain", args);
        }
        private void invoke_loadNetworkLink(string uri)
        {
            // Makes a network link load its content

            if (geIsReady)
            {
                // A missing file is ignored without any message.
                if (!File.Exists(uri)) return;

                StreamReader sr = new StreamReader(uri);
                string csContent = sr.ReadToEnd();
                sr.Close();

                string function;
                XmlNodeList nodeListFlyTo;

                function = "parseKmlFromTextarea";
                object[] args =
                {
                    csContent
                };
                // Sends the whole file text to the page as one JSON-escaped string argument.
                invoke_javascript(function, args);

                var xmlDoc = new XmlDocument();
                // With a null resolver the XML load fetches no external DTDs or entities named in
                // the file.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(uri);

                nodeListFlyTo = xmlDoc.GetElementsByTagName("longitude");
                if (nodeListFlyTo.Count > 0) { string csLong = nodeListFlyTo[0].InnerText; }

                nodeListFlyTo = xmlDoc.GetElementsByTagName("latitude");
                if (nodeListFlyTo.Count > 0) { string csLat = nodeListFlyTo[0].InnerText; }
            }
        }
        /// <summary>
        /// The order matters: the environment and the local server must exist before
        /// EnsureCoreWebView2Async, because WebView_Initialized navigates straight to the server
        /// URL.
        /// </summary>
        private async void AnGetPointsDlg_Load(object sender, EventArgs e)
        {
            var commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // The WebView2 user data, such as cache and cookies, goes in this folder under the
            // local application data path rather than beside the executable.
            var projectAppData = Path.Combine(commonAppData, @"MatterSync");
            var webView2Environment = await CoreWebView2Environment.CreateAsync(null, projectAppData, null);

            System.Net.ServicePointManager.Expect100Continue = true;
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.DefaultConnectionLimit = 9999;
            // The prefix must match the URL that WebView_Initialized navigates to, or the page
            // will not load.
            cWebSErver = new AnWebServer(AnWebBrowser.SendResponseMicrosoft, new string[] { @"http://localhost:9999/BrasaLor/" });
            cWebSErver.RunMicrosoft();
            m_cWebBrowserGe.CoreWebView2InitializationCompleted += WebView_Initialized;
            await m_cWebBrowserGe.EnsureCoreWebView2Async(webView2Environment);
            // Remove focus from the WebView to stop ondrag cursors
            Focus();
            m_txtLocation.Focus();

        }
        /// <summary>
        /// On failure only a message box is shown; geIsReady stays false, so search, zoom and
        /// export all do nothing.
        /// </summary>
        private void WebView_Initialized(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            if (!e.IsSuccess)
            {
                MessageBox.Show("WebView2 failed to initialize: ");
                return;
            }
            // Removing before adding keeps a single subscription even if this handler runs more
            // than once.
            m_cWebBrowserGe.CoreWebView2.NavigationCompleted -= CoreWebView2_NavigationCompleted;
            m_cWebBrowserGe.CoreWebView2.NavigationCompleted += CoreWebView2_NavigationCompleted;

            m_cWebBrowserGe.Source = new Uri(@"http://localhost:9999/BrasaLor/");
            m_cWebBrowserGe.CoreWebView2.Navigate(@"http://localhost:9999/BrasaLor/");
        }
        private void CoreWebView2_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // A failed navigation leaves the message handler unhooked, so the ready message can
            // never arrive.
            if (!e.IsSuccess) return;
            var notMngrRef = m_cWebBrowserGe.CoreWebView2;
            notMngrRef.WebMessageReceived -= WebMngr_WebMessageReceived;
            notMngrRef.WebMessageReceived += WebMngr_WebMessageReceived;
        }
        private void WebMngr_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            // The message JSON is parsed and turned back into text; only a message whose text is
            // exactly "isready" changes any state, and every other message is ignored.
            dynamic oRes = JsonConvert.DeserializeObject(e.WebMessageAsJson);
            string res = oRes.ToString();
            if (res.Equals("isready")) geIsReady = true;
        }
        public void IsReady(string status)
        {
            geIsReady = true;
        }
        public void SetTerrain()
        {
        }
        /// <summary>
        /// Returns whether the zoom script was sent, not whether the page carried it out.
        /// </summary>
        public bool ZoomPlane()
        {
            if (geIsReady)
            {
                object[] args =
                {
                };
                invoke_javascript("ZoomPlane", args);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Expects "latitude|longitude|altitude", for example "45.1|9.2|120" gives 45.1, 9.2 and
        /// 120; any other count of parts leaves all three at zero.
        /// </summary>
        private void GetLatLongAlt(string csCoordinate, out double dLatitude, out double dLong, out double dAltitude)
        {
            dLatitude = dLong = dAltitude = 0;

            string[] sArray = csCoordinate.Split('|');
            if (sArray.Length != 3) return;
            dLatitude = AnCommon.ConvertToDouble(sArray[0]);
            dLong = AnCommon.ConvertToDouble(sArray[1]);
            dAltitude = AnCommon.ConvertToDouble(sArray[2]);
        }
        private void m_txtLocation_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void m_btnGo_Click(object sender, EventArgs e)
        {
            FindLocation();
        }
        /// <summary>
        /// Both the Go button, which is also the form's AcceptButton for Enter, and button1 end up
        /// here; the page function is left to resolve the text into a place.
        /// </summary>
        private void FindLocation()
        {
            if (!geIsReady) return;

            string csLocation = m_txtLocation.Text;
            if (string.IsNullOrEmpty(csLocation)) return;

            object[] args =
            {
                  csLocation
              }
            ;
            invoke_javascript("toggleGeLocation", args);
        }
        /// <summary>
        /// The arguments are fractions of the map view, from 0 to 1, as the export grid uses them.
        /// Invariant culture keeps a value like 0.05 from being written as "0,05" under a
        /// comma-decimal culture, which the script would read as two arguments.
        /// </summary>
        public async Task<string> GetCoordPixelAsync(double procX, double procY)
        {
            try
            {
                string csScript = "getCoordPixel(" + procX.ToString(CultureInfo.InvariantCulture) + ", " + procY.ToString(CultureInfo.InvariantCulture) + ")";
                string result = await m_cWebBrowserGe.CoreWebView2.ExecuteScriptAsync(csScript);
                // ExecuteScriptAsync returns the script result as JSON, so a returned string comes
                // back quoted and must be deserialized; any failure gives an empty string.
                string output = System.Text.Json.JsonSerializer.Deserialize<string>(result);
                return output;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Starts the export without awaiting it, so the click handler returns at once and errors
        /// are handled inside DoImportSurfaceAsync.
        /// </summary>
        private void m_btnExport_Click(object sender, EventArgs e)
        {
            DoImportSurfaceAsync();
        }
        /// <summary>
        /// The XML gets a GOOGLEIMPORT root, and each later PrependChild puts its node first. The
        /// final child order is UTM, TRIANGLE, POINTS, IMAGE.
        /// </summary>
        private async Task DoImportSurfaceAsync()
        {
            if (!geIsReady) return;
            try
            {
                // Take values from UI
                int numCampioni = (int)m_numCamp.Value;
                bool bGetImage = m_ckImageExp.Checked;
                bool bTriangle = m_ckTriangle.Checked;
                string csLastLocation = m_txtLocation.Text;

                this.Cursor = Cursors.WaitCursor;
                // Position of the map inside the parent
                int nLocationX = m_cWebBrowserGe.Location.X;
                int nLocationY = m_cWebBrowserGe.Location.Y;

                // Image Dimension
                int nWidth = m_cWebBrowserGe.Size.Width;
                int nHeight = m_cWebBrowserGe.Size.Height;

                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                XmlElement constructionNode = xmlDoc.CreateElement("GOOGLEIMPORT");
                xmlDoc.InsertBefore(xmldecl, xmlDoc.DocumentElement);
                xmlDoc.AppendChild(constructionNode);
                constructionNode.SetAttribute("import", "OK");

                // Use two points to calculate latitude longitude coordinates
                AnpMicrosoftMapMng.GetLatLong(await GetCoordPixelAsync(0, 1), out double dLat1, out double dLong1);
                // The view fractions (0,1) and (1,1) are the two ends of the same horizontal edge,
                // so the distance between them is the real width covered by the view.
                AnpMicrosoftMapMng.GetLatLong(await GetCoordPixelAsync(1, 1), out double dLat2, out double dLong2);
                double dX1, dY1;
                double dX2, dY2;
                double dZ1 = 0, dZ2 = 0;
                AnConvertAngle.ConvertWGS84ToCartesiane(AnUtil.GetRadianti(dLong1), AnUtil.GetRadianti(dLat1), 0, out dX1, out dY1, out dZ1);
                // Converto le coordinate in sistema cartesiano
                AnConvertAngle.ConvertWGS84ToCartesiane(AnUtil.GetRadianti(dLong2), AnUtil.GetRadianti(dLat2), 0, out dX2, out dY2, out dZ2);
                // Evaluate the distance between the two points (in meter)
                double dXDistanza = Math.Sqrt(Math.Pow(dX1 - dX2, 2) + Math.Pow(dY1 - dY2, 2) + Math.Pow(dZ1 - dZ2, 2));
                // Convert the distance in pixel
                int nX = nWidth;
                int nY = nHeight;

                // Despite the name this is pixels per meter. For example, 1000 px over 2000 m
                // gives 0.5, so a 600 px height maps to 1200 m, and dXDist comes back to 2000 m.
                // This assumes square pixels.
                double dMpp = nX / dXDistanza;
                double dYDist = nY / dMpp;
                double dXDist = nX / dMpp;

                AnpWgsTrasf cTrasformaPiano = new AnpWgsTrasf();
                int nOut = cTrasformaPiano.Create(AnUtil.GetRadianti(dLat1), AnUtil.GetRadianti(dLong1), AnUtil.GetRadianti(dLat2), AnUtil.GetRadianti(dLong2),
                                    0, 0,
                                    dXDist, 0, 0, 0);

                // A non-zero result ends the export with nothing saved.
                if (nOut != 0) return;


                int nYDiv = numCampioni;
                int nXDiv = numCampioni;
                double nXStart = 0;
                double nYStart = 1;
                double nEnd = 1;
                // The view spans 0 to 1 in each axis, so each step is 1 / numCampioni, for example
                // 0.05 with the default 20.
                double dXStep = (nEnd - nXStart) / nXDiv;
                double dYStep = (nEnd - nXStart) / nYDiv;
                double dXCoord = 0;
                double dYCoord = 0;

                XmlElement imageNode = xmlDoc.CreateElement("IMAGE");

                xmlDoc.DocumentElement.PrependChild(imageNode);

                // Riempi il disegno di immagini
                double dLatitude, dLom;
                if (bGetImage)
                {
                    int nId = AnCommon.GetImageGoogleId();
                    string csFileName = AnCommon.LocalFolderPathGEImage + "\\AN_GOOGLE_EARTH_IMG_" + nId + ".jpg";
                    using (var stream = new FileStream(csFileName, FileMode.Create))
                    {
                        // The capture covers only what the WebView shows; the size, position and
                        // plane extents written next let the reader place the image on the same
                        // plane as the points.
                        await m_cWebBrowserGe.CoreWebView2.CapturePreviewAsync(CoreWebView2CapturePreviewImageFormat.Png, stream);
                    }

                    imageNode.SetAttribute("import", "OK");
                    imageNode.SetAttribute("nWidth", nWidth.ToString());
                    imageNode.SetAttribute("nHeight", nHeight.ToString());
                    imageNode.SetAttribute("nLocationX", nLocationX.ToString());
                    imageNode.SetAttribute("nLocationY", nLocationY.ToString());
                    imageNode.SetAttribute("dXDist", dXDist.ToString());
                    imageNode.SetAttribute("dYDist", dYDist.ToString());

                    // Add the inner image
                    XmlText textImage = xmlDoc.CreateTextNode(csFileName);
                    imageNode.AppendChild(textImage);
                }
                else
                {
                    imageNode.SetAttribute("import", "NO");
                }

                // Add the cloud points
                XmlElement pointsNode = xmlDoc.CreateElement("POINTS");
                xmlDoc.DocumentElement.PrependChild(pointsNode);

                List<AnPoint> cPoints = new List<AnPoint>();
                List<double> dDXlist = new List<double>();
                List<double> dDYlist = new List<double>();

                // Gives (numCampioni + 1) squared samples, 441 with the default 20, and each one
                // awaits its own script call. Rows run from iY = n down to 0, so dYCoord rises
                // from 0 to 1.
                for (int iY = nYDiv; iY >= 0; iY--)
                {
                    dYCoord = nYStart - iY * dYStep;
                    for (int jX = 0; jX <= nXDiv; jX++)
                    {
                        dXCoord = nXStart + jX * dXStep;
                        AnpMicrosoftMapMng.GetLatLong(await GetCoordPixelAsync(dXCoord, dYCoord), out dLatitude, out dLom);
                        // Transform the point in the picture plane

                        double dX = 0, dY = 0;

                        dX = dXDist * dXCoord;                //Pixel sul piano
                        // Flips the axis so that dYCoord 0 maps to dYDist and dYCoord 1 maps to 0;
                        // with dYDist 1200 and dYCoord 0.25, dY is 900.
                        dY = dYDist - dYDist * dYCoord;

                        dDXlist.Add(dX);
                        dDYlist.Add(dY);
                        //Point
                        AnPoint cPoint = new AnPoint();
                        cPoints.Add(cPoint);
                        cPoint.X = dX;
                        cPoint.Y = dY;
                        cPoint.Latitude = dLatitude;
                        cPoint.Longitude = dLom;

                        // Set the label on the rectangle points
                        if (iY == nYDiv && jX == 0) cPoint.Commento = "TL";  // Top|Left
                        else if (iY == nXDiv && jX == nXDiv) cPoint.Commento = "TR";   // Top|Riight
                        else if (iY == 0 && jX == 0) cPoint.Commento = "BL";   // Bottom|Left
                        else if (iY == 0 && jX == nXDiv) cPoint.Commento = "BR";    // Bottom|Right
                    }
                }

                APGEKml cGeMng = new APGEKml();
                // Only the returned list is written, so the points and Z values in the XML are
                // whatever this elevation step yields.
                cGeMng.ProcessAzureElevationPoints(cPoints, out List<AnPoint> cOutPoints);

                foreach (AnPoint cPoint in cOutPoints)
                {
                    XmlElement pointNode = xmlDoc.CreateElement("POINT");
                    pointsNode.AppendChild(pointNode);

                    // ToString uses the current culture, so the decimal separator in these
                    // attributes depends on the machine settings.
                    pointNode.SetAttribute("X", cPoint.X.ToString());
                    pointNode.SetAttribute("Y", cPoint.Y.ToString());
                    pointNode.SetAttribute("Z", cPoint.Z.ToString());
                    pointNode.SetAttribute("Latitude", cPoint.Latitude.ToString());
                    pointNode.SetAttribute("Longitude", cPoint.Longitude.ToString());
                    if (!String.IsNullOrEmpty(cPoint.Commento)) pointNode.SetAttribute("Rectangle", cPoint.Commento);
                }

                //-------------------------------------------------
                // TRIANGLE 

                XmlElement trigNode = xmlDoc.CreateElement("TRIANGLE");
                xmlDoc.DocumentElement.PrependChild(trigNode);
                if (bTriangle)
                {
                    trigNode.SetAttribute("import", "OK");
                }
                else
                {
                    trigNode.SetAttribute("import", "NO");
                }

                // UTM
                XmlElement utmNode = xmlDoc.CreateElement("UTM");
                xmlDoc.DocumentElement.PrependChild(utmNode);
                if (this.m_ckUTM.Checked)
                {
                    utmNode.SetAttribute("use", "TRUE");
                }
                else
                {
                    utmNode.SetAttribute("use", "FALSE");
                }

                string csAppPath = AnCommon.FileXmlImportTmpPath;
                // The same path is written by FormClosed on a refused close, so whoever reads it
                // always finds a GOOGLEIMPORT root with an import attribute.
                xmlDoc.Save(csAppPath);

                this.Cursor = Cursors.Arrow;

                // Save the last location
                if (!String.IsNullOrEmpty(csLastLocation))
                {
                    RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Melbelix Group\\BrasaLor");
                    key.SetValue("LastLocation", csLastLocation);
                    key.Close();
                }

                // Must be set before Close, or FormClosed would overwrite the saved file with
                // import="NO".
                m_bValid = true;

                if (this.cWebSErver != null)
                {
                    // The local server is stopped here on a completed export.
                    this.cWebSErver.Stop();
                }

                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception e)
            {
                // On any error the form stays open, the cursor is not reset and no import file is
                // written here.
                Console.WriteLine(e.ToString());
            }
        }
        private void m_pnlLeft_MouseEnter(object sender, EventArgs e)
        {
        }


        private void AnpGoogleEarthDlg_MouseEnter(object sender, EventArgs e)
        {
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (geIsReady) FindLocation();
        }

        /// <summary>
        /// Runs on every close. A close without a finished export stops the server and saves a root
        /// marked import="NO" in place of any earlier content.
        /// </summary>
        private void AnpGoogleEarthImpDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (!m_bValid)
            {
                if (this.cWebSErver != null) this.cWebSErver.Stop();
                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                XmlElement constructionNode = xmlDoc.CreateElement("GOOGLEIMPORT");
                xmlDoc.InsertBefore(xmldecl, xmlDoc.DocumentElement);
                xmlDoc.AppendChild(constructionNode);
                constructionNode.SetAttribute("import", "NO");

                string csAppPath = AnCommon.FileXmlImportTmpPath;
                xmlDoc.Save(csAppPath);
            }
        }

        /// <summary>
        /// DialogResult is OK, but m_bValid is false, so FormClosed still writes the refused import
        /// file.
        /// </summary>
        private void esciToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            m_bValid = false;
            this.Close();
        }

        private void m_mnuSaveImage_Click(object sender, EventArgs e)
        {
            if (this.saveFileDialog1.ShowDialog() == DialogResult.Cancel)
                return;
            string csFileName = this.saveFileDialog1.FileName;

            // Waits one second before the image is grabbed.
            System.Threading.Thread.Sleep(1000);

            // Screen position of the capture, built from the panel offset inside the form plus the
            // form's own position, with fixed adjustments.
            int nX = m_pnlGoogle.Left + this.Left + 3;
            int nY = m_pnlGoogle.Top + this.Top + 25;
            AnpGoogleEarthMng.SaveAsBitmap(m_cWebBrowserGe, csFileName, nX, nY);
        }

        private void m_mnuGrid_Click(object sender, EventArgs e)
        {
        }

        private void zoomPianoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The boolean result is ignored, so a click before the page is ready does nothing.
            ZoomPlane();
        }

        /// <summary>
        /// Wired in the designer but empty; the checkbox matters only through the value
        /// DoImportSurfaceAsync reads.
        /// </summary>
        private void m_ckTriangle_CheckedChanged(object sender, EventArgs e)
        {
        }
    }
}
