using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace ReMap.Tests
{
    /// <summary>The jobs of the ReMap palette's buttons (the palette opened by REMAP).</summary>
    public class PaletteTests : IDisposable
    {
        public void Dispose() => CommandHost.Reset();

        private static Button PaletteButton(string name)
        {
            Session.Type("REMAP");
            return (Button)Program.m_cMainPalette.Controls.Find(name, true).First();
        }

        // A folder of its own: a file dialog answered with a path moves into its folder, and Mono's dialog deadlocks
        // closing while it draws the thumbnails of the pictures other tests leave in the temp folder.
        private static readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "remap_palette")).FullName;

        private static string Temp(string name)
        {
            string path = Path.Combine(Dir, name);
            File.Delete(path);
            return path;
        }

        /// <summary>REMAP_ESPORTA: with the calibration points, the drawing goes to the KMZ file chosen.</summary>
        [Fact]
        public void RemapEsporta_WritesTheKmzChosen()
        {
            Session.Start();
            CommandsTests.Calibrate();
            Session.Add(new Line(new Point3d(0, 0, 0), new Point3d(1000, 1000, 0)), "STRADE");
            string kmz = Temp("remap_esporta.kmz");

            Session.TypeWithDialogs(new[] { "REMAP_ESPORTA" }, Session.AnswerFile(kmz));

            Assert.True(new FileInfo(kmz).Exists);
        }

        /// <summary>"Esporta coordinate": the two calibration points, local (Y, X) in one file and WGS84 in the other.</summary>
        [Fact]
        public void ExportCoordinate_WritesLocalAndWgs84Files()
        {
            Session.Start();
            CommandsTests.Calibrate();
            string local = Temp("remap_local.txt"), wgs = Temp("remap_wgs.txt");

            Session.WithDialogs(() => PaletteButton("m_btnExportCoordinate").PerformClick(), Session.AnswerFile(local), Session.AnswerFile(wgs));

            Assert.Equal(new[] { "P1,0,0", "P2,1000,1000" }, File.ReadAllLines(local));
            Assert.Equal(new[] { "P1,45,11", "P2,45.009,11.0127" }, File.ReadAllLines(wgs).Select(l => l.Replace("45,009", "45.009").Replace("11,0127", "11.0127")));
        }

        /// <summary>
        /// "Georeferenzia immagine" (the button's undo marks go through AutoCAD's COM document, which the host
        /// stand-in lacks, so the georeferencing beneath it is run directly): the affinity from two points picked on
        /// the image to their real X, Y turns, scales and moves the image so that the points land on the real ones.
        /// </summary>
        [Fact]
        public void GeorefImage_MovesTheImageOntoTheRealPoints()
        {
            Session.Start();
            ObjectId image = Session.Add(new RasterImage { Orientation = new CoordinateSystem3d(Point3d.Origin, new Vector3d(100, 0, 0), new Vector3d(0, 100, 0)) }, "IMMAGINI");
            var from = new System.Collections.Generic.List<MasterMap.AnpPoint>
            {
                new MasterMap.AnpPoint("1", new Point3d(0, 0, 0), MasterMap.AnpPointType.MODELPOINT),
                new MasterMap.AnpPoint("2", new Point3d(100, 0, 0), MasterMap.AnpPointType.MODELPOINT),
            };
            var to = new System.Collections.Generic.List<MasterMap.AnpPoint>
            {
                new MasterMap.AnpPoint("1", new Point3d(1000, 2000, 0), MasterMap.AnpPointType.MODELPOINT),
                new MasterMap.AnpPoint("1", new Point3d(1000, 2200, 0), MasterMap.AnpPointType.MODELPOINT),
            };
            var affine = new AnGeoAffine();
            affine.CreateFrom(from);
            affine.CreateToNew2(to);

            AnpPromptMng.GeorefImage(image, affine);

            CoordinateSystem3d o;
            using (Transaction tr = image.Database.TransactionManager.StartTransaction())
                o = ((RasterImage)tr.GetObject(image, OpenMode.ForRead)).Orientation;
            Assert.True(o.Origin.DistanceTo(new Point3d(1000, 2000, 0)) < 1e-6, o.Origin.ToString());
            Assert.True((o.Xaxis - new Vector3d(0, 200, 0)).Length < 1e-6, o.Xaxis.ToString());
        }

        /// <summary>"Georeferenzia immagine" with the real points half a turn from the points picked on the image: the image turns with them.</summary>
        [Fact]
        public void GeorefImage_HalfATurn_MovesTheImageOntoTheRealPoints()
        {
            Session.Start();
            ObjectId image = Session.Add(new RasterImage { Orientation = new CoordinateSystem3d(Point3d.Origin, new Vector3d(100, 0, 0), new Vector3d(0, 100, 0)) }, "IMMAGINI");
            var from = new System.Collections.Generic.List<MasterMap.AnpPoint>
            {
                new MasterMap.AnpPoint("1", new Point3d(0, 0, 0), MasterMap.AnpPointType.MODELPOINT),
                new MasterMap.AnpPoint("2", new Point3d(100, 0, 0), MasterMap.AnpPointType.MODELPOINT),
            };
            var to = new System.Collections.Generic.List<MasterMap.AnpPoint>
            {
                new MasterMap.AnpPoint("1", new Point3d(1000, 2000, 0), MasterMap.AnpPointType.MODELPOINT),
                new MasterMap.AnpPoint("2", new Point3d(900, 2000, 0), MasterMap.AnpPointType.MODELPOINT),
            };
            var affine = new AnGeoAffine();
            affine.CreateFrom(from);
            affine.CreateToNew2(to);

            AnpPromptMng.GeorefImage(image, affine);

            CoordinateSystem3d o;
            using (Transaction tr = image.Database.TransactionManager.StartTransaction())
                o = ((RasterImage)tr.GetObject(image, OpenMode.ForRead)).Orientation;
            Assert.True(o.Origin.DistanceTo(new Point3d(1000, 2000, 0)) < 1e-6, o.Origin.ToString());
            Assert.True((o.Xaxis - new Vector3d(-100, 0, 0)).Length < 1e-6, o.Xaxis.ToString());
        }

        /// <summary>
        /// "Inserisci PDF": a PDF with no embedded image goes to Ghostscript for the page picture; Ghostscript can't
        /// be had here, so the palette says the PDF could not be turned into an image.
        /// </summary>
        [Fact]
        public void InsertPdf_WithoutGhostscript_SaysPdfError()
        {
            Session.Start();
            string pdf = Temp("remap_plan.pdf");
            File.WriteAllBytes(pdf, MinimalPdf());

            var seen = Session.WithDialogs(() => PaletteButton("m_btnInsertPdf").PerformClick(), Session.AnswerFile(pdf));

            Assert.Contains(seen, s => s.Contains("Errore durante la creazione del documento PDF"));
        }

        /// <summary>
        /// "Inserisci PDF" with a Flate (not JPEG) greyscale image 10 pixels wide: its rows are packed 10 bytes apiece, the
        /// bitmap's 12, and each row of the PNG saved beside the PDF keeps its own grey.
        /// </summary>
        [Fact]
        public void InsertPdf_FlateImage_KeepsItsRows()
        {
            Session.Start();
            string pdf = Temp("remap_flate.pdf");
            string png = Temp("remap_flate_1.png");
            const int w = 10, h = 6;
            var grey = new byte[w * h];
            for (int i = 0; i < grey.Length; i++) grey[i] = (byte)(i / w * 40);
            var doc = new iTextSharp.text.Document();
            var ms = new MemoryStream();
            iTextSharp.text.pdf.PdfWriter.GetInstance(doc, ms);
            doc.Open();
            doc.Add(iTextSharp.text.Image.GetInstance(w, h, 1, 8, grey));
            doc.Close();
            File.WriteAllBytes(pdf, ms.ToArray());

            Session.WithDialogs(() => PaletteButton("m_btnInsertPdf").PerformClick(), Session.AnswerFile(pdf));

            Assert.True(File.Exists(png));
            byte[] saved = File.ReadAllBytes(png);
            File.Delete(png); // no picture left where the file dialogs open
            using (var bmp = new System.Drawing.Bitmap(new MemoryStream(saved)))
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                        Assert.True(bmp.GetPixel(x, y) == bmp.GetPixel(0, y), "row " + y + ", pixel " + x + ": " + bmp.GetPixel(x, y) + " != " + bmp.GetPixel(0, y));
        }

        /// <summary>A one-page PDF with empty resources (no images), its cross-reference table at the right offsets.</summary>
        private static byte[] MinimalPdf()
        {
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Resources << >> >>",
            };
            var sb = new StringBuilder("%PDF-1.4\n");
            var offsets = new int[objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                offsets[i] = sb.Length;
                sb.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = sb.Length;
            sb.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int o in offsets) sb.Append(o.ToString("D10")).Append(" 00000 n \n");
            sb.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(sb.ToString());
        }
    }
}
