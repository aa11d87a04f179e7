using System;
using System.IO;
using System.Reflection;
using Analist;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Melbelix;
using Xunit;


namespace Melbelix.Tests
{
    public class MelbelixTests : IDisposable
    {
        public void Dispose() => CommandHost.Reset();

        /// <summary>WGS84 to geocentric and back (the conversion the booklet and map imports rest on).</summary>
        [Fact]
        public void Wgs84AndCartesian_RoundTrip()
        {
            double lon = AnConvertAngle.GetRadianti(11.5), lat = AnConvertAngle.GetRadianti(45.25);
            AnConvertAngle.ConvertWGS84ToCartesiane(lon, lat, 120.0, out double x, out double y, out double z);
            // On the WGS84 ellipsoid, |(x,y,z)| lies between the polar and the equatorial radius (plus the height).
            double r = Math.Sqrt(x * x + y * y + z * z);
            Assert.InRange(r, 6356752.0, 6378137.0 + 120.0);

            AnConvertAngle.ConvertCartesianeToWGS84(x, y, z, out double lon2, out double lat2, out double alt2);

            Assert.Equal(11.5, AnConvertAngle.GetGradi(lon2), 6);
            Assert.Equal(45.25, AnConvertAngle.GetGradi(lat2), 6);
            Assert.Equal(120.0, alt2, 3);
        }

        /// <summary>
        /// The booklet exported to KML: a GPS station and its GPS point (geocentric coordinates) come out as
        /// placemarks at their latitude/longitude.
        /// </summary>
        [Fact]
        public void Libretto_GpsStation_ConvertsToKml()
        {
            WriteGpsBooklet();

            var libretto = new Libretto();
            libretto.ReadLibretto();
            string kml = "";
            Assert.True(libretto.IsGps());
            Assert.True(libretto.ConvertLibrettoToKml(ref kml));

            Assert.Contains("<name>S1</name>", kml);
            Assert.Contains("11.0000000,45.0000000", kml);
            Assert.Contains("<name>P7</name>", kml);
            Assert.Contains("11.0010000,45.0010000", kml);
            Assert.EndsWith("</kml>\n", kml);
        }

        /// <summary>A booklet without GPS stations, read before any control point was found, is not converted.</summary>
        [Fact]
        public void Libretto_WithoutGpsOrControlPoints_IsNotConverted()
        {
            string xml = "<?xml version=\"1.0\"?><Libretto><Stazione><Name>S1</Name><Commento>base</Commento><X>0</X><Y>0</Y><Z>0</Z>" +
                "<Punti><Punto><Name>P7</Name><Commento>spigolo</Commento><X>10</X><Y>5</Y><Z>0</Z></Punto></Punti></Stazione></Libretto>";
            WriteBooklet(xml);

            var libretto = new Libretto();
            libretto.ReadLibretto();
            string kml = "";
            Assert.False(libretto.IsGps());
            Assert.False(libretto.ConvertLibrettoToKml(ref kml));
            Assert.Equal("", kml);
        }

        /// <summary>
        /// A booklet without GPS stations, placed from its two control points: PF01, surveyed from both stations, has
        /// the same booklet coordinates under each, so both of its placemarks stand on the same spot.
        /// </summary>
        [Fact]
        public void Libretto_WithoutGps_PointSurveyedFromTwoStations_IsPlacedOnce()
        {
            string Punto(string name, string x, string y, string z) =>
                "<Punto><Name>" + name + "</Name><Commento></Commento><X>" + x + "</X><Y>" + y + "</Y><Z>" + z + "</Z></Punto>";
            string xml = "<?xml version=\"1.0\"?><Libretto>" +
                "<Stazione><Name>100</Name><Commento></Commento><X>0</X><Y>0</Y><Z>250</Z><Punti>" +
                Punto("PF01", "1200", "1600", "240") + Punto("PF02", "-800", "600", "260") + "</Punti></Stazione>" +
                "<Stazione><Name>200</Name><Commento></Commento><X>1500</X><Y>2000</Y><Z>235</Z><Punti>" +
                Punto("PF01", "1200", "1600", "240") + "</Punti></Stazione></Libretto>";
            WriteBooklet(xml);

            var libretto = new Libretto();
            libretto.ReadLibretto();
            // The control points as FindFiduciali leaves them: booklet coordinates and the position found.
            AnPoint pf01 = new AnPoint { Name = "PF01", X = 1200, Y = 1600, Z = 240, Latitude = 45.009, Longitude = 11.0255 };
            AnPoint pf02 = new AnPoint { Name = "PF02", X = -800, Y = 600, Z = 260, Latitude = 45.0, Longitude = 11.0 };
            libretto.ListPointCeliGPS = new System.Collections.Generic.List<AnPoint> { pf01, pf02 };
            string kml = "";
            Assert.False(libretto.IsGps());
            Assert.True(libretto.ConvertLibrettoToKml(ref kml));

            var found = System.Text.RegularExpressions.Regex.Matches(kml, "<name>PF01</name>.*?<coordinates>([^<]*)</coordinates>");
            Assert.Equal(2, found.Count);
            Assert.Equal(found[0].Groups[1].Value, found[1].Groups[1].Value);
        }

        /// <summary>
        /// A booklet with one GPS station S1 at 45N 11E and its point P7 at 45.001N 11.001E (geocentric, the point
        /// relative to the station), written where the part reads it.
        /// </summary>
        internal static void WriteGpsBooklet()
        {
            AnConvertAngle.ConvertWGS84ToCartesiane(AnConvertAngle.GetRadianti(11.0), AnConvertAngle.GetRadianti(45.0), 0, out double x, out double y, out double z);
            AnConvertAngle.ConvertWGS84ToCartesiane(AnConvertAngle.GetRadianti(11.001), AnConvertAngle.GetRadianti(45.001), 0, out double px, out double py, out double pz);
            string I(double d) => d.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
            string xml = "<?xml version=\"1.0\"?><Libretto><StazioneGps><Name>S1</Name><Commento>base</Commento><X>0</X><Y>0</Y><Z>0</Z>" +
                "<GpsX>" + I(x) + "</GpsX><GpsY>" + I(y) + "</GpsY><GpsZ>" + I(z) + "</GpsZ><PuntiGps><Punto><Name>P7</Name><Commento>spigolo</Commento>" +
                "<GpsX>" + I(px - x) + "</GpsX><GpsY>" + I(py - y) + "</GpsY><GpsZ>" + I(pz - z) + "</GpsZ></Punto></PuntiGps></StazioneGps></Libretto>";
            WriteBooklet(xml);
        }

        /// <summary>A booklet's XML written where the part reads it.</summary>
        internal static void WriteBooklet(string xml)
        {
            // The part joins its paths with '\\': the file test is made on that name, the XML reader reads the '/' form.
            File.WriteAllText(AnCommon.FileXmlTmpPath, xml);
            string slashed = AnCommon.FileXmlTmpPath.Replace('\\', '/');
            Directory.CreateDirectory(Path.GetDirectoryName(slashed));
            File.WriteAllText(slashed, xml);
        }

        [Fact]
        public void Dms_ParsesAndFormats()
        {
            // 45 + 30/60 + 15.5/3600
            Assert.Equal(45.5043055556, AnConvertAngle.DmsToDeg("45°30'15.5\""), 8);
            Assert.Equal(45.5043055556, AnConvertAngle.DmsToDeg(AnConvertAngle.DegToDms(45.5043055556)), 6);
        }

        /// <summary>The layer helper works on the drawing of the host (through Program.AnDocument).</summary>
        [Fact]
        public void LayerManager_CreatesTheLayerInTheDrawing()
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Reset();
            var layers = new AnLayerMngr();
            Assert.False(layers.Exist("ANP_TEST"));

            Assert.True(layers.Create("ANP_TEST", false, Color.FromColorIndex(ColorMethod.ByAci, 3), false, out ObjectId id));

            Assert.True(layers.Exist("ANP_TEST"));
            Assert.False(id.IsNull);
        }

        /// <summary>The handle of an entity of the drawing is read from its id, and reported as found.</summary>
        [Fact]
        public void PromptMng_HandleOfAnEntity_IsFound()
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Reset();
            ObjectId id = Session.Add(new Line(Point3d.Origin, new Point3d(10, 0, 0)), null);

            // AnPromptMng is internal to the part.
            MethodInfo get = typeof(AnLayerMngr).Assembly.GetType("Analist.AnPromptMng").GetMethod("GetHandleByObjectId", new[] { typeof(ObjectId), typeof(long).MakeByRefType() });
            object[] args = { id, 0L };
            Assert.True((bool)get.Invoke(null, args));
            Assert.Equal(id.Handle.Value, (long)args[1]);
        }
    }
}
