using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ZenriTra;
using Xunit;

namespace Melbelix.Tests
{
    /// <summary>
    /// The map dialogs with the browser engines' stand-ins: no page ever loads, so each dialog runs up to where it
    /// needs the page and then takes its own way out.
    /// </summary>
    public class MapDialogsTests : IDisposable
    {
        public void Dispose()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Close();
        }

        private static T Find<T>(Form f, string name) where T : Control => (T)f.Controls.Find(name, true).First();

        private static XmlElement Root(string file)
        {
            var doc = new XmlDocument();
            doc.Load(file);
            return doc.DocumentElement;
        }

        /// <summary>
        /// The import dialogs (Google Maps in Chromium, Google Earth in the WebBrowser, Microsoft maps in WebView2):
        /// the page never reports ready, so the capture button does nothing, and closing leaves "import=NO" for the host.
        /// </summary>
        [Fact]
        public void ImportDialogs_WithoutThePage_LeaveImportNo()
        {
            File.WriteAllText(AnCommon.FileGEPathNew, "<html><body><GOOGLE_API_KEY></body></html>");
            var seen = Session.WithDialogs(() =>
            {
                foreach (Form dlg in new Form[] { new AnpGoogleMapsImpDlg(true, "KEY-1"), new AnpGoogleEarthImpDlg(true, "KEY-1"), new AnpMicrosoftImpDlg(true) })
                {
                    File.WriteAllText(AnCommon.FileXmlImportTmpPath, "<GOOGLEIMPORT import=\"OK\" />");
                    dlg.Show();
                    Application.DoEvents();
                    Find<Button>(dlg, "m_cBtnAssignCoords").PerformClick();
                    Assert.True(dlg.Visible);
                    dlg.Close();
                    Assert.Equal("NO", Root(AnCommon.FileXmlImportTmpPath).GetAttribute("import"));
                }
            });
            // WebView2 can't start: the Microsoft dialog says so.
            Assert.Contains(seen, s => s.Contains("WebView2 failed to initialize"));
        }

        /// <summary>
        /// The Google Maps import dialog shown as the host shows it (modal): the capture button pressed before the page
        /// is ready doesn't end the dialog with OK, as no import was made.
        /// </summary>
        [Fact]
        public void GoogleMapsImport_CaptureBeforeThePage_GivesNoOk()
        {
            File.WriteAllText(AnCommon.FileGEPathNew, "<html><body><GOOGLE_API_KEY></body></html>");
            var dlg = new AnpGoogleMapsImpDlg(true, "KEY-1");
            DialogResult result = DialogResult.None;
            Session.WithDialogs(() => result = dlg.ShowDialog(), f =>
            {
                Find<Button>(f, "m_cBtnAssignCoords").PerformClick();
                Application.DoEvents();
                f.Close();
            });
            Assert.Equal(DialogResult.Cancel, result);
            Assert.Equal("NO", Root(AnCommon.FileXmlImportTmpPath).GetAttribute("import"));
        }

        /// <summary>
        /// The Google Earth import dialog serves its page from a local server: closed without an export, it frees the
        /// address, so a dialog opened next can serve its page there.
        /// </summary>
        [Fact]
        public void GoogleEarthImport_ClosedWithoutExport_FreesItsServer()
        {
            File.WriteAllText(AnCommon.FileGEPathNew, "<html><body><GOOGLE_API_KEY></body></html>");
            ServesThePageUntilClosed(new AnpGoogleEarthImpDlg(true, "KEY-1"), "KEY-1");
        }

        /// <summary>The Microsoft maps import dialog likewise (WebView2 can't start here; its server does).</summary>
        [Fact]
        public void MicrosoftImport_ClosedWithoutExport_FreesItsServer()
        {
            File.WriteAllText(AnCommon.FileBMPathNew, "<html><body>BING-MAP</body></html>");
            ServesThePageUntilClosed(new AnpMicrosoftImpDlg(true), "BING-MAP");
        }

        private static void ServesThePageUntilClosed(Form dlg, string page)
        {
            Session.WithDialogs(() =>
            {
                dlg.Show();
                Application.DoEvents();
                using (var web = new System.Net.WebClient())
                {
                    Assert.Contains(page, web.DownloadString("http://localhost:9999/BrasaLor/"));
                    dlg.Close();
                    Assert.Throws<System.Net.WebException>(() => web.DownloadString("http://localhost:9999/BrasaLor/"));
                }
            });
        }

        /// <summary>
        /// The remap dialogs (Google Earth and Bing, in Chromium): the reference point's latitude/longitude typed in
        /// the number boxes is shown in DMS and, on Assign, written to the export file the host reads.
        /// </summary>
        [Fact]
        public void RemapDialogs_AssignTheTypedPoint()
        {
            File.WriteAllText(AnCommon.FileGERemapNewPath, "<html><GOOGLE_API_KEY></html>");
            File.WriteAllText(AnCommon.FileBingRemapNewPath, "<html></html>");
            foreach (Form dlg in new Form[] { new AnpGoogleEarthRemapDlg("", "", "KEY-1"), new AnpBingRemapDlg("", "") })
            {
                File.Delete(AnCommon.FileXmlExportTmpPath);
                dlg.Show();
                Find<NumericUpDown>(dlg, "m_NumLat").Value = 45.5m;
                Find<NumericUpDown>(dlg, "m_NumLong").Value = 11.25m;
                Assert.Equal("45°30'0.00\"", Find<TextBox>(dlg, "m_cTxtLat").Text.Replace(',', '.'));

                Find<Button>(dlg, "m_cBtnAssignCoords").PerformClick();

                XmlElement root = Root(AnCommon.FileXmlExportTmpPath);
                Assert.Equal("OK", root.GetAttribute("import"));
                Assert.Equal(45.5, double.Parse(root["LATITUDINE"].InnerText.Replace(',', '.'), CultureInfo.InvariantCulture), 9);
                Assert.Equal(11.25, double.Parse(root["LONGITUDINE"].InnerText.Replace(',', '.'), CultureInfo.InvariantCulture), 9);
                Assert.Equal(DialogResult.OK, dlg.DialogResult);
            }
        }

        /// <summary>
        /// The Google Earth remap dialog opened with no reference point: the search button pressed before a place is
        /// typed has nothing to look for, and the dialog goes on.
        /// </summary>
        [Fact]
        public void GoogleEarthRemap_SearchWithoutAPoint_DoesNothing()
        {
            File.WriteAllText(AnCommon.FileGERemapNewPath, "<html><GOOGLE_API_KEY></html>");
            var dlg = new AnpGoogleEarthRemapDlg("", "", "KEY-1");
            dlg.Show();
            Find<Button>(dlg, "m_cBtnVai").PerformClick();
            Assert.True(dlg.Visible);
        }

        /// <summary>
        /// The booklet on the map (Chromium): a GPS booklet fills the station tree without looking up reference
        /// points, and "Salva KML" writes the booklet's KML to the file chosen.
        /// </summary>
        [Fact]
        public void LibrettoDialog_ShowsTheStationsAndSavesTheKml()
        {
            MelbelixTests.WriteGpsBooklet();
            File.WriteAllText(AnCommon.FileGEPatLibretto, "<html><GOOGLE_API_KEY></html>");
            string kml = Path.Combine(Path.GetTempPath(), "melbelix_libretto.kml");
            File.Delete(kml);
            var dlg = new AnpGoogleEarthLibrettoDlg("KEY-1");
            dlg.Show();

            TreeNode station = Find<TreeView>(dlg, "m_tvLibretto").Nodes[0].Nodes.Cast<TreeNode>().Single();
            Assert.Equal("S1", station.Text);
            Assert.Equal("P7", station.Nodes[0].Text);

            var menu = (ToolStripMenuItem)typeof(AnpGoogleEarthLibrettoDlg).GetField("salvaKmlToolStripMenuItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dlg);
            Session.WithDialogs(() => menu.PerformClick(), Session.AnswerFile(kml));

            string text = File.ReadAllText(kml);
            Assert.Contains("<name>S1</name>", text);
            Assert.Contains("11.0010000,45.0010000", text);
        }

        /// <summary>
        /// The local plane the map imports sample into (two WGS84 points taken as (0,0) and (d,0)): the second point
        /// lands at (d,0), a point between them halfway; two equal points make no plane.
        /// </summary>
        [Fact]
        public void WgsPlane_PutsTheTwoPointsOnTheXAxis()
        {
            double R(double deg) => AnConvertAngle.GetRadianti(deg);
            AnConvertAngle.ConvertWGS84ToCartesiane(R(11.0), R(45.0), 0, out double x1, out double y1, out double z1);
            AnConvertAngle.ConvertWGS84ToCartesiane(R(11.01), R(45.0), 0, out double x2, out double y2, out double z2);
            double d = Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1) + (z2 - z1) * (z2 - z1));
            var plane = new AnpWgsTrasf();
            Assert.Equal(0, plane.Create(R(45.0), R(11.0), R(45.0), R(11.01), 0, 0, d, 0, 0, 0));

            double x = 0, y = 0, z = 0;
            plane.Wgs2Loc(R(45.0), R(11.01), 0, ref x, ref y, ref z);
            Assert.Equal(d, x, 3);
            Assert.Equal(0, y, 3);
            plane.Wgs2Loc(R(45.0), R(11.005), 0, ref x, ref y, ref z);
            Assert.Equal(d / 2, x, 1);
            Assert.Equal(1, plane.Create(R(45.0), R(11.0), R(45.0), R(11.0), 0, 0, d, 0, 0, 0));
        }

        /// <summary>
        /// West of 90°W (negative geocentric X) the plane is the same: with the two points on a parallel, a point north
        /// of the first one lands on the Y axis at its distance, at height 0.
        /// </summary>
        [Fact]
        public void WgsPlane_WestOf90W_PutsNorthOnTheYAxis()
        {
            double R(double deg) => AnConvertAngle.GetRadianti(deg);
            double Dist(double lon, double lat)
            {
                AnConvertAngle.ConvertWGS84ToCartesiane(R(-100.0), R(40.0), 0, out double x1, out double y1, out double z1);
                AnConvertAngle.ConvertWGS84ToCartesiane(R(lon), R(lat), 0, out double x2, out double y2, out double z2);
                return Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1) + (z2 - z1) * (z2 - z1));
            }
            double north = Dist(-100.0, 40.01);
            var plane = new AnpWgsTrasf();
            Assert.Equal(0, plane.Create(R(40.0), R(-100.0), R(40.0), R(-99.99), 0, 0, Dist(-99.99, 40.0), 0, 0, 0));

            double x = 0, y = 0, z = 0;
            plane.Wgs2Loc(R(40.01), R(-100.0), 0, ref x, ref y, ref z);
            Assert.Equal(0, x, 0);
            Assert.Equal(north, Math.Abs(y), 0);
            Assert.Equal(0, z, 0);
        }
    }
}
