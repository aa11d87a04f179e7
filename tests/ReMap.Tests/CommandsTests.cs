using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace ReMap.Tests
{
    public class CommandsTests : IDisposable
    {
        public void Dispose() => CommandHost.Reset();

        /// <summary>Calibration points 1 and 2 (positions typed in the drawing, latitude/longitude in the dialog).</summary>
        internal static void Calibrate() => Calibrate("45.0", "11.0", "45°0'32.40\"", "11.0127");

        /// <summary>Calibration points 1 and 2 at (0,0) and (1000,1000), with the latitudes/longitudes typed.</summary>
        internal static void Calibrate(string lat1, string long1, string lat2, string long2)
        {
            Session.TypeWithDialogs(new[] { "REMAP_SELPOINTS" }, f =>
            {
                var dlg = (AnPuntiCalibrazioneDlg)f;
                var texts = dlg.Controls.OfType<TextBox>().ToList();
                CommandHost.Input = new StringReader("0,0\n1000,1000\n");
                Session.Button(dlg, "Punto 1").PerformClick();
                Session.Button(dlg, "Punto 2").PerformClick();
                texts[0].Text = lat1; texts[1].Text = long1;
                texts[2].Text = lat2; texts[3].Text = long2;
                Session.Button(dlg, "OK").PerformClick();
            });
        }

        [Fact]
        public void RemapSelPoints_StoresBothCalibrationPoints()
        {
            Session.Start();
            Calibrate();

            double lat1 = 0, long1 = 0, lat2 = 0, long2 = 0, x1 = 0, y1 = 0, x2 = 0, y2 = 0;
            int missing = Program.GetCoordinates(ref lat1, ref long1, ref lat2, ref long2, ref x1, ref y1, ref x2, ref y2);

            Assert.Equal(0, missing);
            Assert.Equal(45.0, lat1, 6);
            Assert.Equal(11.0, long1, 6);
            Assert.Equal(45.009, lat2, 6);
            Assert.Equal(11.0127, long2, 6);
            Assert.Equal(1000.0, x2, 6);
            Assert.Equal(1000.0, y2, 6);
        }

        [Fact]
        public void Remap_AndRemapInfo_ShowThePalette()
        {
            Session.Start();
            Session.Type("REMAPINFO", "REMAP");
            Assert.NotNull(Program.m_cPaletteSet);
            Assert.True(Program.m_cPaletteSet.Visible);
        }

        [Fact]
        public void Tracker_ShowsThePalette()
        {
            Session.Start();
            Session.Type("TRACKER");
            Assert.True(Program.m_cPaletteSet.Visible);
        }

        /// <summary>REMAP_PUBBLICA: the drawing goes to temp.kmz, a KML placed with the calibration points.</summary>
        [Fact]
        public void RemapPubblica_WritesTheKmzOfTheDrawing()
        {
            Session.Start();
            Calibrate();
            Session.Add(new Line(new Point3d(0, 0, 0), new Point3d(1000, 1000, 0)), "STRADE");
            string kmz = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Melbelix Group\\Remap\\temp.kmz";
            if (File.Exists(kmz)) File.Delete(kmz);

            Session.TypeWithDialogs(new[] { "REMAP_PUBBLICA" });

            Assert.True(File.Exists(kmz));
            // The plug-in builds its paths with '\\': with MONO_IOMAP the KML is zipped into the KMZ; without it the KML
            // lands beside, named "...\\Temp\\doc.kml", and the KMZ stays empty.
            string kml;
            using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(kmz))
            {
                var entry = zip.GetEntry("doc.kml");
                kml = entry == null
                    ? File.ReadAllText(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Melbelix Group\\Remap\\Temp\\doc.kml")
                    : new StreamReader(zip.GetInputStream(entry)).ReadToEnd();
            }
            Assert.Contains("STRADE", kml);
            Assert.Contains("11.0127", kml);
        }

        private static string WaypointNode(Form f) => ((TreeView)f.Controls.Find("m_cTreeView", true)[0]).Nodes[0].Text;

        /// <summary>ESPORTA_FILEGPX: the POINTs of the chosen layers become waypoints in latitude/longitude.</summary>
        [Fact]
        public void EsportaFileGpx_ListsThePointsAsWaypoints()
        {
            Session.Start();
            Calibrate();
            Session.Add(new DBPoint(new Point3d(1000, 1000, 0)), "PUNTI");
            string node = null;
            Session.TypeWithDialogs(new[] { "ESPORTA_FILEGPX" },
                f =>
                {
                    var lv = (ListView)f.Controls.Find("m_cLVLayers", true)[0];
                    foreach (ListViewItem item in lv.Items) item.Checked = item.Text == "PUNTI";
                    ((Button)f.Controls.Find("m_btnOk", true)[0]).PerformClick();
                },
                f => { node = WaypointNode(f); f.Close(); });
            Assert.Equal("Waypoint (1 trovati)", node);
        }

        /// <summary>The reading IMPORTA_FILEGPX rests on: the waypoints of a GPX file.</summary>
        [Fact]
        public void GpxReader_ReadsTheWaypoints()
        {
            string gpx = Path.Combine(Path.GetTempPath(), "remap_test.gpx");
            File.WriteAllText(gpx, "<?xml version=\"1.0\"?>\n<gpx version=\"1.1\" creator=\"test\" xmlns=\"http://www.topografix.com/GPX/1/1\">\n" +
                "<wpt lat=\"45.01\" lon=\"11.02\"><ele>12</ele><name>P1</name></wpt>\n<wpt lat=\"45.02\" lon=\"11.03\"><name>P2</name></wpt>\n</gpx>\n");

            new AnGpxMng().LoadGPXWaypoints(gpx, out var points);

            Assert.Equal(2, points.Count);
            Assert.Equal("P1", points[0].NamePoint);
            Assert.Equal(45.01, points[0].Latitude, 6);
        }

        /// <summary>The reading of the tracks IMPORTA_FILEGPX rests on: a comment beside the points of a segment is no point.</summary>
        [Fact]
        public void GpxReader_ReadsTheTrackPointsBesideAComment()
        {
            string gpx = Path.Combine(Path.GetTempPath(), "remap_test_trk.gpx");
            File.WriteAllText(gpx, "<?xml version=\"1.0\"?>\n<gpx version=\"1.1\" creator=\"test\" xmlns=\"http://www.topografix.com/GPX/1/1\">\n" +
                "<trk><name>Giro</name><trkseg>\n<!-- partenza -->\n<trkpt lat=\"45.001\" lon=\"11.001\"><ele>10</ele></trkpt>\n" +
                "<trkpt lat=\"45.002\" lon=\"11.003\"><ele>12</ele></trkpt>\n</trkseg></trk>\n</gpx>\n");

            new AnGpxMng().LoadGPXTracks(gpx, out var tracks);

            TrTrack track = Assert.Single(tracks);
            Assert.Equal(2, track.GetWayPoints().Count);
            Assert.Equal(45.002, track.GetWayPoints()[1].Latitude, 6);
        }

        /// <summary>
        /// gpsbabel.exe can't be started: Mono either refuses the start (Win32Exception) or hands the name to the
        /// desktop's opener, which ends at once, and the command fails reading the process that has exited.
        /// </summary>
        private static string GpsBabelMissing(string command) =>
            "Error in " + command + ": (Win32Exception|InvalidOperationException: Cannot process request because the process \\(\\d+\\) has exited)";

        /// <summary>TRACKER_START needs gpsbabel.exe (not available): the command ends on the process start.</summary>
        [Fact]
        public void TrackerStart_WithoutGpsBabel_Fails()
        {
            var output = Session.Start();
            Calibrate();
            Session.TypeWithDialogs(new[] { "TRACKER_START" });
            Assert.Matches(GpsBabelMissing("TRACKER_START"), output.ToString());
        }

        [Fact]
        public void TrackerImport_WithoutGpsBabel_Fails()
        {
            var output = Session.Start();
            Session.TypeWithDialogs(new[] { "TRACKER_IMPORT" });
            Assert.Matches(GpsBabelMissing("TRACKER_IMPORT"), output.ToString());
        }

        [Fact]
        public void TrackerStop_AsksFirst()
        {
            Session.Start();
            var seen = Session.TypeWithDialogs(new[] { "TRACKER_STOP" }, f => ((Form)f).DialogResult = DialogResult.No);
            Assert.Contains(seen, s => s.Contains("interrompere"));
        }

        [Fact]
        public void TrackerPosition_OpensThePositionWindow()
        {
            Session.Start();
            Session.Type("TRACKER_POSITION");
            Assert.Single(Application.OpenForms.OfType<AnPositionDlg>());
            foreach (Form f in Application.OpenForms.OfType<AnPositionDlg>().ToList()) f.Close();
        }

        /// <summary>TRACKER_COORD: each picked point is shown in latitude/longitude through the calibration.</summary>
        [Fact]
        public void TrackerCoord_ShowsTheLatLongOfThePickedPoint()
        {
            Session.Start();
            Calibrate();
            double lat = 0, lon = 0;
            CommandHost.Input = new Answers(new[] { "TRACKER_COORD", "1000,1000" }, () =>
            {
                var dlg = Application.OpenForms.OfType<AnLatLongDlg>().Single();
                lat = dlg.Latitudine; lon = dlg.Longitudine;
            });
            CommandHost.RunScript();
            Assert.Equal(45.009, lat, 4);
            Assert.Equal(11.0127, lon, 4);
        }

        /// <summary>TRACKER_COORD west of 90° W: the picked point keeps its longitude (X of the earth-centred point below 0).</summary>
        [Fact]
        public void TrackerCoord_WestOfNinetyDegrees_ShowsTheLatLongOfThePickedPoint()
        {
            Session.Start();
            Calibrate("40.0", "-105.0", "40.009", "-104.9873");
            double lat = 0, lon = 0;
            CommandHost.Input = new Answers(new[] { "TRACKER_COORD", "1000,1000" }, () =>
            {
                var dlg = Application.OpenForms.OfType<AnLatLongDlg>().Single();
                lat = dlg.Latitudine; lon = dlg.Longitudine;
            });
            CommandHost.RunScript();
            Assert.Equal(40.009, lat, 4);
            Assert.Equal(-104.9873, lon, 4);
        }

        [Fact]
        public void RemapEsporta_WithoutCalibration_SaysPointOneIsMissing()
        {
            Session.Start();
            var seen = Session.TypeWithDialogs(new[] { "REMAP_ESPORTA" });
            Assert.Contains(seen, s => s.Contains("Punto 1 non selezionato"));
        }
    }
}

namespace ReMap.Tests
{
    /// <summary>Typed lines; when they run out, the callback looks at the screen once and Enter ends the prompt.</summary>
    internal class Answers : TextReader
    {
        private readonly System.Collections.Generic.Queue<string> lines;
        private Action atEnd;
        public Answers(string[] lines, Action atEnd) { this.lines = new System.Collections.Generic.Queue<string>(lines); this.atEnd = atEnd; }
        public override string ReadLine()
        {
            if (lines.Count > 0) return lines.Dequeue();
            if (atEnd != null) { atEnd(); atEnd = null; return ""; }
            return null;
        }
    }
}
