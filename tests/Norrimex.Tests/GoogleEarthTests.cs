using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using AnJobs;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using GallaTra.Core.Integrazione;
using Norrimex.Integrazione;
using Xunit;

namespace Norrimex.Tests
{
    /// <summary>
    /// The Google Earth / KML layer (AnWgs84CoordMng) as the buttons of the Strumenti palette (AnPaletteTools, WPF: not
    /// loadable under Mono) run it, beneath their dialogs; Google Earth's plug-in program (net\MelbelixNet.exe) can't be had.
    /// A libretto with a GPS station G1 (base at 45°N 9°E, 100 m) and a celerimetric station 100 on the local frame's origin.
    /// </summary>
    [Collection("AcadHost")]
    public class GoogleEarthTests
    {
        // 50 m north of 45°N is 50 / 6367381.8 rad (the meridian's radius of curvature there) of latitude.
        private const double Lat50m = 50 / 6367381.8 * 180 / Math.PI;

        private static double[] Ecef(double dLat, double dLong, double dAlt)
        {
            AnConvertAngle.ConvertWGS84ToCartesiane(AnConvertAngle.GetRadianti(dLong), AnConvertAngle.GetRadianti(dLat), dAlt, out double x, out double y, out double z);
            return new[] { x, y, z };
        }

        internal static AnEngineMng Libretto()
        {
            CommandHost.Input = new StringReader("");
            CommandHost.Output = new StringWriter();
            CommandHost.Reset();
            CommandHost.Load(typeof(Program).Assembly);
            Program.Initialize();
            Program.EngineMng = new AnEngineMng();
            AnEngineMng cEngine = Program.EngineMng;

            double[] b = Ecef(45, 9, 100);
            double[] p = Ecef(45.001, 9, 100);
            AnStationGPS cGps = cEngine.Survey.AddStationGps("G1", 0, b[0], b[1], b[2], "base");
            cGps.AddPoint("G2", p[0] - b[0], p[1] - b[1], p[2] - b[2], 0, 0, "", "");
            // 101 due north of 100, 50 m away on the level.
            cEngine.Survey.AddStationCel("100", "stazione", 1.5).AddPoint("101", "spigolo", 0, 100, 50, 1.5);
            Analist.EngineProcess(cEngine.m_hEngine, cEngine.m_hHandleHost);
            return cEngine;
        }

        // A 40 x 20 m raster image in the drawing (AnPromptMng.InsertRasterImage stops at the stand-in's draw order table).
        private static long RasterImage(string csFile, string csLayer, Point3d cOrigin, double dWidth, double dHeight)
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                ObjectId dictId = RasterImageDef.CreateImageDictionary(db);
                var dict = (DBDictionary)tr.GetObject(dictId, OpenMode.ForWrite);
                var def = new RasterImageDef { SourceFileName = csFile };
                def.Load();
                ObjectId defId = dict.SetAt("GE_TEST", def);
                tr.AddNewlyCreatedDBObject(def, true);
                var image = new Autodesk.AutoCAD.DatabaseServices.RasterImage { ImageDefId = defId, Layer = csLayer };
                image.Orientation = new CoordinateSystem3d(cOrigin, new Vector3d(dWidth, 0, 0), new Vector3d(0, dHeight, 0));
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                ms.AppendEntity(image);
                tr.AddNewlyCreatedDBObject(image, true);
                tr.Commit();
                return Program.PromptMng.GetObjectIdValue(image.ObjectId);
            }
        }

        [Fact]
        public void Wgs84TransformationGivesTheLibrettoInLatitudeAndLongitude()
        {
            // "Trasforma WGS84"/"Esporta coordinate WGS84": the GPS stations from their geocentric base and vectors, the
            // celerimetric points through the local frame of the first GPS base; in degrees.
            Libretto();
            Assert.True(AnWgs84CoordMng.GetCoordsWgs84Libretto(out List<AnGlobalStationGPS> cPoints));
            Assert.Equal(new[] { "G1", "G2", "100", "101" }, cPoints.Select(c => c.Name));
            AnGlobalStationGPS g1 = cPoints[0], g2 = cPoints[1], s100 = cPoints[2], p101 = cPoints[3];
            Assert.Equal((45.0, 9.0, 100.0), (Math.Round(g1.Latitudine, 7), Math.Round(g1.Longitudine, 7), Math.Round(g1.Altitudine, 3)));
            Assert.Equal(45.001, g2.Latitudine, 7);
            Assert.Equal((45.0, 9.0), (Math.Round(s100.Latitudine, 7), Math.Round(s100.Longitudine, 7)));
            Assert.Equal(45 + Lat50m, p101.Latitudine, 7);
            Assert.Equal(9.0, p101.Longitudine, 7);

            // The CSV file of "Esporta coordinate WGS84" (sexagesimal form: 45°00'00.00").
            string csPath = Path.Combine(Path.GetTempPath(), "norrimex_wgs84_" + Guid.NewGuid().ToString("N") + ".csv");
            Assert.True(AnWgs84CoordMng.EsportaFileWgs84Libretto(csPath, true));
            string[] acLines = File.ReadAllLines(csPath);
            Assert.Equal(4, acLines.Length);
            Assert.StartsWith("G2,45°0'3.60\",9°0'0.00\",100.000,", acLines[1]);

            // The same points projected (UTM zone 32: 9°E is its central meridian).
            Assert.True(AnWgs84CoordMng.TransformLibretto(AnTypeCoord.UTM, 32, out ObservableCollection<AnGlobalPoint> cUtm));
            Assert.Equal(500000.0, cUtm[0].Position.X, 3);
            Assert.Equal(4982950.400 + 0.9996 * 50, cUtm[3].Position.Y, 2);
        }

        [Fact]
        public void KmlExportWritesTheLibrettoAndTheDrawingsOtherLayers()
        {
            // "Esporta KMZ"/"Visualizza in Google Earth" after their dialog: the temporary XML the plug-in turns into KML,
            // with the entities of the drawing's other layers as KML placemarks relative to the GPS base.
            AnEngineMng cEngine = Libretto();
            cEngine.DrawLibretto(true, false, false);
            cEngine.GetCoord("G1", out double gx, out double gy, out double gz, out int nAtt);
            Program.LayerMng.Create("STRADE", 1, out long nLayerId);
            Program.PromptMng.AddLine(gx, gy, 0, gx, gy + 50, 0, "STRADE", 1, "", out long nLineId);
            string csJpg = Path.Combine(Path.GetTempPath(), "norrimex_ge_" + Guid.NewGuid().ToString("N") + ".jpg");
            using (var bmp = new System.Drawing.Bitmap(4, 2))
                bmp.Save(csJpg, System.Drawing.Imaging.ImageFormat.Jpeg);
            long nImageId = RasterImage(csJpg, "STRADE", new Point3d(gx, gy, 0), 40, 20);

            MethodInfo export = typeof(AnWgs84CoordMng).GetMethod("EsportaFileXmlLibretto", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.True((bool)export.Invoke(null, new object[] { true, true }));

            XmlDocument doc = new XmlDocument();
            doc.Load(AnCommon.GETmpFilePath);
            Assert.Equal("100", doc.SelectSingleNode("/root/Stazione/Name").InnerText);
            Assert.Equal("101", doc.SelectSingleNode("/root/Stazione/Punti/Punto/Name").InnerText);
            Assert.Equal("G1", doc.SelectSingleNode("/root/StazioneGps/Name").InnerText);
            Assert.Equal("G2", doc.SelectSingleNode("/root/StazioneGps/PuntiGps/PuntoGps/Name").InnerText);

            // The line (red, ACI 1: KML colour ff0000ff) from the base to 50 m north of it, as longitude,latitude,altitude.
            string csKml = doc.SelectSingleNode("/root/OtherEntities").InnerText;
            Assert.Contains("<name>line_" + nLineId + "</name>", csKml);
            Assert.Contains("<color>ff0000ff</color><width>2</width>", csKml);
            string[] acCoords = csKml.Split(new[] { "<coordinates>\n" }, StringSplitOptions.None)[1].Split('\n')[0].Split(' ');
            double[] a = acCoords[0].Split(',').Select(s => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            double[] b = acCoords[1].Split(',').Select(s => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            Assert.Equal(9.0, a[0], 7);
            Assert.Equal(45.0, a[1], 7);
            Assert.Equal(9.0, b[0], 7);
            Assert.Equal(45 + Lat50m, b[1], 7);
            // The raster image: copied into the folder the local server (GEServer, port 8080) serves, and laid over the ground.
            Assert.Contains("<GroundOverlay>\n<name>raster_" + nImageId + "</name>\n<Icon><href>http://localhost:8080/raster_" + nImageId + ".jpg</href>", csKml);
            Assert.Contains("<gx:LatLonQuad>\n<coordinates>\n9,45,0 ", csKml);
            Assert.Equal(File.ReadAllBytes(csJpg), File.ReadAllBytes(AnCommon.ServerFolderPath + "\\raster_" + nImageId + ".jpg"));
            // What is drawn on the libretto's own layers (points, circles, names) stays out of the placemarks.
            Program.LayerMng.GetEntitiesArrayFromLayer(Properties.Settings.Default.LayerCerchiPunti, "", out List<long> cCircles);
            Assert.NotEmpty(cCircles);
            Assert.Single(csKml.Split(new[] { "<Placemark>" }, StringSplitOptions.None).Skip(1));
        }

        [Fact]
        public void GoogleEarthImportMakesAGpsStationFromThePickedPoints()
        {
            // "Importa da Google Earth" after the plug-in's run: its XML becomes a GPS station on the first point, whose
            // vectors reach the others.
            Libretto();
            Program.EngineMng = new AnEngineMng();
            File.WriteAllText(AnCommon.GEImportFilePath,
                "<GOOGLEIMPORT import=\"SI\"><POINTS>" +
                "<POINT Latitude=\"45.0\" Longitude=\"9.0\" Z=\"100\" Rectangle=\"BL\" />" +
                "<POINT Latitude=\"45.001\" Longitude=\"9.0\" Z=\"100\" Rectangle=\"TL\" />" +
                "<POINT Latitude=\"45.001\" Longitude=\"9.002\" Z=\"110\" Rectangle=\"TR\" />" +
                "</POINTS></GOOGLEIMPORT>");
            Assert.True(AnWgs84CoordMng.ImportFileXmlGE());

            Program.EngineMng.GetLibrettoGPS(out List<AnGlobalStationGPS> cStations);
            AnGlobalStationGPS cBase = Assert.Single(cStations);
            Assert.Equal("1", cBase.Name);
            Assert.Equal((45.0, 9.0), (Math.Round(cBase.Latitudine, 7), Math.Round(cBase.Longitudine, 7)));
            Assert.Equal(new[] { "2", "3" }, cBase.PointsList.Select(p => p.Name));
            AnGlobalStationGPS p3 = cBase.PointsList[1];
            Assert.Equal((45.001, 9.002, 110.0), (Math.Round(p3.Latitudine, 7), Math.Round(p3.Longitudine, 7), Math.Round(p3.Altitudine, 3)));

            // An import the user cancelled in Google Earth (import="NO") makes nothing.
            Program.EngineMng = new AnEngineMng();
            File.WriteAllText(AnCommon.GEImportFilePath, "<GOOGLEIMPORT import=\"NO\"><POINTS><POINT Latitude=\"45\" Longitude=\"9\" Z=\"0\" /></POINTS></GOOGLEIMPORT>");
            Assert.False(AnWgs84CoordMng.ImportFileXmlGE());
            Program.EngineMng.GetLibrettoGPS(out cStations);
            Assert.Empty(cStations);
        }

        [Fact]
        public void IntegrazioneBridgesAnswerGallaTrasExportHooks()
        {
            // 055's hooks (read by 002's picchetti wizard) point at 053's exports once registered. Each export first shows
            // a WPF dialog (no PresentationFramework under Mono), where it stops here.
            EsportatoreCsvBridge.Registra();
            EsportatoreAnalistMobileBridge.Registra();
            Exception csv = Record.Exception(() => EsportatoreCsvEsterno.Esporta(new List<PuntoDaConvertire>(), SistemaCoordinateEsportazione.Wgs84Geografiche));
            Exception mobile = Record.Exception(() => EsportatoreAnalistMobileEsterno.Esporta("", new List<PuntoConvertito>(), SistemaCoordinateEsportazione.Locale));
            Assert.Contains("PresentationFramework", csv?.ToString() ?? "");
            Assert.Contains("PresentationFramework", mobile?.ToString() ?? "");

            // The zones the CSV export projects into: UTM 6° bands from 180°W; Gauss-Boaga Ovest below 12°E, Est from it.
            Func<string, double, int> zone = (name, dLong) => (int)typeof(EsportatoreCsvBridge)
                .GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { dLong });
            Assert.Equal((32, 33, 32), (zone("GetUtmZone", 9.0), zone("GetUtmZone", 12.5), zone("GetUtmZone", -351.0)));
            Assert.Equal((1, 2), (zone("GetGaussBoagaZoneGaussBoaga", 11.99), zone("GetGaussBoagaZoneGaussBoaga", 12.0)));
        }

        [Fact]
        public void ConvertCoordMatchesKnownProjections()
        {
            // Reference values from PROJ (cs2cs): UTM on WGS84; Gauss-Boaga on Roma40 (towgs84 -104.1,-49.1,-9.9).
            AnConvertCoord.ConvertWGS84ToUTM(9.0, 45.0, 32, out double e, out double n);
            Assert.Equal((500000.000, 4982950.400), (Math.Round(e, 3), Math.Round(n, 3)));
            AnConvertCoord.ConvertWGS84ToUTM(12.5, 41.9, 33, out e, out n);
            Assert.Equal((292624.875, 4641695.878), (Math.Round(e, 2), Math.Round(n, 2)), new RoundedPair(0.01));
            AnConvertCoord.ConvertWGS84ToGaussBoaga(9.0, 45.0, 1, out e, out n);
            Assert.Equal((1500032.198, 4983063.348), (e, n), new RoundedPair(0.01));
            AnConvertCoord.ConvertWGS84ToGaussBoaga(12.5, 41.9, 2, out e, out n);
            Assert.Equal((2312641.476, 4641800.515), (e, n), new RoundedPair(0.01));
            AnConvertCoord.ConvertWGS84ToCartesiane(0, AnConvertCoord.GetRadianti(45.0), 0, out double x, out double y, out double z);
            Assert.Equal((4517590.879, 0.0, 4487348.409), (x, y, z), new RoundedTriple(0.001));
        }

        private class RoundedPair : IEqualityComparer<(double, double)>
        {
            private readonly double tol;
            public RoundedPair(double tol) { this.tol = tol; }
            public bool Equals((double, double) a, (double, double) b) => Math.Abs(a.Item1 - b.Item1) <= tol && Math.Abs(a.Item2 - b.Item2) <= tol;
            public int GetHashCode((double, double) a) => 0;
        }

        private class RoundedTriple : IEqualityComparer<(double, double, double)>
        {
            private readonly double tol;
            public RoundedTriple(double tol) { this.tol = tol; }
            public bool Equals((double, double, double) a, (double, double, double) b) =>
                Math.Abs(a.Item1 - b.Item1) <= tol && Math.Abs(a.Item2 - b.Item2) <= tol && Math.Abs(a.Item3 - b.Item3) <= tol;
            public int GetHashCode((double, double, double) a) => 0;
        }
    }
}
