using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace ReMap.Tests
{
    /// <summary>GPX import and export, the palette's "Inserisci PDF" and the tracker's messages.</summary>
    public class GpxPdfMessageTests : IDisposable
    {
        public void Dispose() => CommandHost.Reset();

        /// <summary>
        /// The tests' files, in a folder of their own where the file dialogs open: Mono's dialog makes thumbnails of the images
        /// of the folder it shows on a thread that blocks with the window when the dialog is answered before it is done.
        /// </summary>
        private static readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "remap_gpx_pdf")).FullName;

        private static string Temp(string name)
        {
            string path = Path.Combine(Dir, name);
            File.Delete(path);
            return path;
        }

        /// <summary>The file dialog kept in the field of the owner opens on the tests' folder.</summary>
        private static void OpensInDir(object owner, string field) =>
            ((FileDialog)owner.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner)).InitialDirectory = Dir;

        /// <summary>The entities of model space.</summary>
        private static List<Entity> Drawn()
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                return ms.Cast<ObjectId>().Where(id => !id.IsErased).Select(id => (Entity)tr.GetObject(id, OpenMode.ForRead)).ToList();
            }
        }

        private Exception clickError;

        /// <summary>
        /// The waypoints dialog: waypoints and tracks both ticked, then OK, clicked once the handler has returned (OK may open
        /// another window). An error of the click is kept (and the dialog closed) for the test to show.
        /// </summary>
        private void TickAllAndOk(Form f)
        {
            foreach (TreeNode node in ((TreeView)f.Controls.Find("m_cTreeView", true)[0]).Nodes) node.Checked = true;
            OpensInDir(f, "saveFileGpxDlg");
            f.BeginInvoke((Action)(() =>
            {
                try { ((Button)f.Controls.Find("m_btnOk", true)[0]).PerformClick(); }
                catch (Exception e) { clickError = e; f.Close(); }
            }));
        }

        /// <summary>IMPORTA_FILEGPX: each waypoint is drawn (circle, point, name, coordinates) and each track as a 3D polyline.</summary>
        [Fact]
        public void ImportaFileGpx_DrawsTheWaypointsAndTheTracks()
        {
            var output = Session.Start();
            CommandsTests.Calibrate();
            string gpx = Temp("remap_import.gpx");
            File.WriteAllText(gpx, "<?xml version=\"1.0\"?>\n<gpx version=\"1.1\" creator=\"test\" xmlns=\"http://www.topografix.com/GPX/1/1\">\n" +
                "<wpt lat=\"45.004\" lon=\"11.006\"><name>P1</name></wpt>\n<wpt lat=\"45.006\" lon=\"11.008\"><name>P2</name></wpt>\n" +
                "<trk><name>Giro</name><trkseg><trkpt lat=\"45.001\" lon=\"11.001\"><ele>10</ele></trkpt><trkpt lat=\"45.002\" lon=\"11.003\"><ele>12</ele></trkpt>" +
                "<trkpt lat=\"45.003\" lon=\"11.004\"><ele>15</ele></trkpt></trkseg></trk>\n</gpx>\n");

            OpensInDir(Program.m_cMainPalette, "openFileGpx");
            Session.TypeWithDialogs(new[] { "IMPORTA_FILEGPX" }, Session.AnswerFile(gpx), TickAllAndOk);

            Assert.Null(clickError);
            List<Entity> drawn = Drawn();
            Assert.DoesNotContain("Error in", output.ToString());
            Assert.Equal(2, drawn.OfType<Circle>().Count(c => c.Layer == "TR_WAYPOINTS" && c.LineWeight == LineWeight.LineWeight100));
            Assert.Equal(2, drawn.OfType<DBPoint>().Count(p => p.Layer == "TR_WAYPOINTS"));
            Assert.Equal(2, drawn.OfType<DBText>().Count(t => t.Layer == "TR_WAYPOINTS_NOME"));
            Polyline3d track = Assert.Single(drawn.OfType<Polyline3d>(), p => p.Layer == "Giro");
            Assert.Equal(15, track.EndPoint.Z, 6);
        }

        /// <summary>ESPORTA_FILEGPX: a 3D polyline becomes a track whose points keep the vertices' heights as elevation.</summary>
        [Fact]
        public void EsportaFileGpx_WritesTheTrackElevations()
        {
            Session.Start();
            CommandsTests.Calibrate();
            ObjectId track = Session.Add(new Polyline3d(), "TRACCE");
            using (Transaction tr = track.Database.TransactionManager.StartTransaction())
            {
                var poly = (Polyline3d)tr.GetObject(track, OpenMode.ForWrite);
                foreach (Point3d p in new[] { new Point3d(100, 100, 12.5), new Point3d(500, 400, 30) })
                {
                    var v = new PolylineVertex3d(p);
                    poly.AppendVertex(v);
                    tr.AddNewlyCreatedDBObject(v, true);
                }
                tr.Commit();
            }
            string gpx = Temp("remap_export.gpx");

            Session.TypeWithDialogs(new[] { "ESPORTA_FILEGPX" },
                f =>
                {
                    var lv = (ListView)f.Controls.Find("m_cLVLayers", true)[0];
                    foreach (ListViewItem item in lv.Items) item.Checked = item.Text == "TRACCE";
                    ((Button)f.Controls.Find("m_btnOk", true)[0]).PerformClick();
                },
                TickAllAndOk,
                Session.AnswerFile(gpx));

            Assert.Null(clickError);
            XNamespace ns = "http://www.topografix.com/GPX/1/1";
            var ele = XDocument.Load(gpx).Descendants(ns + "trkpt").Select(p => double.Parse(p.Element(ns + "ele").Value, CultureInfo.InvariantCulture));
            Assert.Equal(new[] { 12.5, 30.0 }, ele);
        }

        /// <summary>"Inserisci PDF": the PDF's embedded JPEG is saved as a PNG beside it and inserted as a raster at the picked point.</summary>
        [Fact]
        public void InsertPdf_InsertsItsImageAsARaster()
        {
            Session.Start();
            string pdf = Temp("remap_map.pdf");
            string png = Temp("remap_map_1.png");
            File.WriteAllBytes(pdf, PdfWithJpeg(40, 30));
            Session.Type("REMAP");
            var button = (Button)Program.m_cMainPalette.Controls.Find("m_btnInsertPdf", true).First();
            OpensInDir(Program.m_cMainPalette, "openFilePdf");
            CommandHost.Input = new StringReader("10,20\n");

            var seen = Session.WithDialogs(() => button.PerformClick(), Session.AnswerFile(pdf));

            Assert.DoesNotContain(seen, s => s.Contains("PDF"));
            Assert.True(File.Exists(png));
            File.Delete(png); // no picture left where the file dialogs open
            RasterImage image = Assert.Single(Drawn().OfType<RasterImage>());
            Assert.True(image.Orientation.Origin.DistanceTo(new Point3d(10, 20, 0)) < 1e-6, image.Orientation.Origin.ToString());
            // One drawing unit per pixel.
            Assert.Equal(40, image.Orientation.Xaxis.Length, 6);
            Assert.Equal(30, image.Orientation.Yaxis.Length, 6);
        }

        /// <summary>TRACKER_STOP asks with the plain text of its message.</summary>
        [Fact]
        public void TrackerStop_AsksWithThePlainMessage()
        {
            Session.Start();
            var seen = Session.TypeWithDialogs(new[] { "TRACKER_STOP" }, f => f.DialogResult = DialogResult.No);
            Assert.Contains(seen, s => s.Contains("Sei sicuro di voler interrompere l'operazione?"));
        }

        /// <summary>A one-page PDF whose page shows one w x h JPEG (DCTDecode) image, made with GDI+.</summary>
        private static byte[] PdfWithJpeg(int w, int h)
        {
            byte[] jpeg;
            using (var bmp = new System.Drawing.Bitmap(w, h))
            using (var ms = new MemoryStream())
            {
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                        bmp.SetPixel(x, y, System.Drawing.Color.FromArgb(x * 6, y * 8, 100));
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                jpeg = ms.ToArray();
            }
            var pdf = new MemoryStream();
            var offsets = new List<long>();
            void Write(string s) { byte[] b = Encoding.ASCII.GetBytes(s); pdf.Write(b, 0, b.Length); }
            Write("%PDF-1.4\n");
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Resources << /XObject << /Im1 4 0 R >> >> >>",
            };
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Position);
                Write((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            offsets.Add(pdf.Position);
            Write("4 0 obj\n<< /Type /XObject /Subtype /Image /Width " + w + " /Height " + h +
                " /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length " + jpeg.Length + " >>\nstream\n");
            pdf.Write(jpeg, 0, jpeg.Length);
            Write("\nendstream\nendobj\n");
            long xref = pdf.Position;
            Write("xref\n0 5\n0000000000 65535 f \n");
            foreach (long o in offsets) Write(o.ToString("D10") + " 00000 n \n");
            Write("trailer\n<< /Size 5 /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return pdf.ToArray();
        }

        /// <summary>A track point unticked in the list is still listed, unticked, once the list is rebuilt, so it can be ticked again.</summary>
        [Fact]
        public void WayPointsDlg_UntickedPointStaysListed()
        {
            Session.Start();
            string gpx = Temp("remap_waypoints.gpx");
            File.WriteAllText(gpx, "<?xml version=\"1.0\"?>\n<gpx version=\"1.1\" creator=\"test\" xmlns=\"http://www.topografix.com/GPX/1/1\">\n" +
                "<wpt lat=\"45.004\" lon=\"11.006\"><name>P1</name></wpt>\n<wpt lat=\"45.006\" lon=\"11.008\"><name>P2</name></wpt>\n" +
                "<trk><name>Giro</name><trkseg><trkpt lat=\"45.001\" lon=\"11.001\"></trkpt><trkpt lat=\"45.002\" lon=\"11.003\"></trkpt></trkseg></trk>\n</gpx>\n");
            string[] rows = null;

            OpensInDir(Program.m_cMainPalette, "openFileGpx");
            Session.TypeWithDialogs(new[] { "IMPORTA_FILEGPX" }, Session.AnswerFile(gpx), f =>
            {
                var tree = (TreeView)f.Controls.Find("m_cTreeView", true)[0];
                var list = (ListView)f.Controls.Find("m_LVWaypoints", true)[0];
                tree.SelectedNode = tree.Nodes[1].Nodes[0];
                list.Items[0].Checked = false;
                tree.SelectedNode = tree.Nodes[0];
                tree.SelectedNode = tree.Nodes[1].Nodes[0];
                rows = list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text + (i.Checked ? " ticked" : " unticked")).ToArray();
                f.Close();
            });

            Assert.Equal(new[] { "1 unticked", "2 ticked" }, rows);
        }
    }
}
