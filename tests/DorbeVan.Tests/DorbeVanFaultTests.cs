using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace DorbeVan.Tests
{
    /// <summary>Jobs of the palette on plain input that the reviewed faults broke.</summary>
    public class DorbeVanFaultTests : IDisposable
    {
        public void Dispose() => CommandHost.Reset();

        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        private static SgPaletteMainUc Palette()
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Load(typeof(Program).Assembly);
            Session.Type("DORBEVAN");
            return Program.m_cMainPalette;
        }

        /// <summary>Category Pali and a closed polyline with its record (DorbeVanTests' own helper).</summary>
        private static ObjectId StoreRecordForNewPolyline()
            => (ObjectId)typeof(DorbeVanTests).GetMethod("StoreRecordForNewPolyline", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

        [Fact]
        public void KmzExportOfADrawingWithAPolylineWritesWellFormedKml()
        {
            using (new TestDatabase())
            {
                CommandHost.Reset();
                SgPaletteMainUc palette = Palette();
                var points = new[] { (n: "1", x: 1512000.0, y: 5034000.0, lat: 45.5, lon: 11.5), (n: "2", x: 1513000.0, y: 5035000.0, lat: 45.509, lon: 11.5128) };
                foreach (var p in points)
                {
                    ObjectId id = Session.Add(new Circle(new Point3d(p.x, p.y, 0), Vector3d.ZAxis, 1), SgCommon.SgLayerCoords);
                    Program.Document.Database.SetXData(id, SgCommon.AppXDataName, "SG_PUNTO", p.n);
                    Program.Document.Database.SetXData(id, SgCommon.AppXDataName, "SG_LATITUDINE", p.lat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    Program.Document.Database.SetXData(id, SgCommon.AppXDataName, "SG_LONGITUDINE", p.lon.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                // An open polyline on a layer of its own.
                var pl = new Polyline();
                pl.AddVertexAt(0, new Point2d(points[0].x, points[0].y), 0, 0, 0);
                pl.AddVertexAt(1, new Point2d(points[0].x + 500, points[0].y), 0, 0, 0);
                pl.AddVertexAt(2, new Point2d(points[1].x, points[1].y), 0, 0, 0);
                Session.Add(pl, "CONFINI");
                string dir = Path.Combine(Path.GetTempPath(), "dorbevan_kmz_" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                ((SaveFileDialog)typeof(SgPaletteMainUc).GetField("saveKmlDlg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(palette)).InitialDirectory = dir;

                // The KMZ is written, then handed to the program that opens it (Google Earth), which is not here.
                Exception opened = Record.Exception(() => Session.WithDialogs(() => Find<Button>(palette, "m_cBtnExportKmz").PerformClick(), Session.AnswerFile(Path.Combine(dir, "rilievo"))));
                string[] kmz = Directory.GetFiles(dir, "*.kmz");
                string kml = null;
                if (kmz.Length == 1)
                {
                    using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(kmz[0]))
                    using (var reader = new StreamReader(zip.GetInputStream(zip.GetEntry("doc.kml"))))
                        kml = reader.ReadToEnd();
                }
                Directory.Delete(dir, true);
                Assert.True(opened == null || opened is System.ComponentModel.Win32Exception, opened?.ToString());
                Assert.True(kml != null, "no KMZ written");

                // The document parses as XML, and the polyline is a line placemark in its layer's folder.
                XNamespace k = "http://www.opengis.net/kml/2.2";
                XDocument doc = XDocument.Parse(kml);
                XElement polyline = doc.Descendants(k + "Placemark").Single(p => ((string)p.Element(k + "name")).StartsWith("polyline_"));
                Assert.NotNull(polyline.Element(k + "LineString"));
                Assert.Equal("CONFINI", (string)polyline.Parent.Element(k + "name"));
            }
        }

        [Fact]
        public void SearchWithOrLeavesDeletedRecordsOut()
        {
            using (new TestDatabase())
            {
                StoreRecordForNewPolyline();
                Assert.True(Program.GetDBLayer.GetColumnsFromTable("Pali", out List<DataColumn> cols));
                var panel = new FlowLayoutPanel();
                foreach (DataColumn c in cols)
                {
                    var f = new SgField();
                    Assert.True(f.ParseToField(c));
                    panel.Controls.Add(new SgTextBoxUcSQL(f));
                }
                // Material "Legno" OR height 7.5: the record (Cemento, 7.5) matches by its height.
                foreach (SgTextBoxUcSQL box in panel.Controls) box.m_cCmbCongiunzione.SelectedIndex = 1;
                panel.Controls.Cast<SgTextBoxUcSQL>().Single(t => t.CsFieldName == "csMateriale").m_cTxtValue.Text = "Legno";
                panel.Controls.Cast<SgTextBoxUcSQL>().Single(t => t.CsFieldName == "dAltezza").m_cTxtValue.Text = "7.5";
                Assert.True(SgSQLSupport.DoSearchQuery("Pali", null, panel.Controls), SgSQLSupport.CsErrorStatus);
                Assert.Single(Program.GetDBLayer.DT.Rows);

                // Once the record is deleted, the same search finds nothing.
                Assert.True(Program.GetDBLayer.ExecuteQuery("UPDATE Pali SET Pali_IsDeleted = 1;"), Program.GetDBLayer.CsErrorStatus);
                Assert.True(SgSQLSupport.DoSearchQuery("Pali", null, panel.Controls), SgSQLSupport.CsErrorStatus);
                Assert.Empty(Program.GetDBLayer.DT.Rows);
            }
        }
    }
}
