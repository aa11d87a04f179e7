using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CalsaVo;
using Xunit;

namespace CalsaVo.Tests
{
    public class AnMobUtilsTests : IDisposable
    {
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "calsavo_" + Guid.NewGuid().ToString("N"));
        public AnMobUtilsTests() { Directory.CreateDirectory(m_dir); }
        public void Dispose() { try { Directory.Delete(m_dir, true); } catch { } }

        const long T1 = 1700000000000;
        const long T2 = 1700000600000;

        // XData of a MapMob entity: GNSS_DATA holds a JSON text of its own.
        static string Gnss(string csInner)
        {
            string csEsc = csInner.Replace("\"", "\\\"");
            return "{\"GNSS_DATA\":\"" + csEsc + "\"}";
        }

        static string Js(string cs) { return "\"" + cs.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""; }

        static string PointJson(string csName, double dLat, double dLon, double dH, string csXData, string csDescr = "", string csCode = "")
        {
            return string.Format(CultureInfo.InvariantCulture,
                "{{\"EntityName\":\"point\",\"Name\":{0},\"X\":{1},\"Y\":{2},\"Z\":{3},\"XData\":{4},\"Description\":{5},\"Code\":{6}}}",
                Js(csName), dLat, dLon, dH, Js(csXData), Js(csDescr), Js(csCode));
        }

        string WriteAnls(string csName, string csStations, params string[] entities)
        {
            string csPath = Path.Combine(m_dir, csName);
            File.WriteAllText(csPath, "{\"Version\":\"1\",\"Project\":{\"ReferenceStations\":[" + csStations + "],\"Entities\":[" + string.Join(",", entities) + "]}}");
            return csPath;
        }

        static string Ts(long n) { return DateTimeOffset.FromUnixTimeMilliseconds(n).ToLocalTime().DateTime.ToString("ddMMyyyy-HH:mm"); }

        const string Station7 = "{\"ReferenceStationId\":7,\"Lat\":0,\"Lon\":90,\"Alt\":0}";
        const string Cov = ",\"posCovNN\":0.0001,\"posCovNE\":0.00002,\"posCovND\":0.00003,\"posCovEE\":0.0004,\"posCovED\":0.00005,\"posCovDD\":0.0006";

        [Fact]
        public void Anls2Pregeo_WritesTheGpsLibrettoFromTheBase()
        {
            string csIn = WriteAnls("rilievo.anls", Station7,
                PointJson("P12a", 0, 90, 10, Gnss("{\"referenceStationId\":7,\"timestamp\":" + T1 + Cov + "}")),
                PointJson("PF01/0010/A509", 0, 90, 4, Gnss("{\"referenceStationId\":7,\"timestamp\":" + T2 + ",\"poleHeight\":2}"), "Spigolo", "FAB"),
                PointJson("Q", 0, 90, 1, ""));
            string csOut = Path.Combine(m_dir, "rilievo.dat");

            Assert.True(AnMobUtils.Anls2Pregeo(csIn, csOut), AnMobUtils.LastError);

            string[] lines = File.ReadAllLines(csOut);
            Assert.Equal(7, lines.Length);
            Assert.Equal("0|01012026|1|C606A|0010|1|MELBELIX GROUP|INGEGNERE|AVELLINO|", lines[0]);
            // Mean of the ECEF offsets (10 + 6 + 1) / 3, rounded.
            Assert.Equal("9|0|10|100|6|10.00-G,APAG 1.13|FR|Nota: |", lines[1]);
            // The base on the equator at 90°E lies on the ECEF Y axis.
            Assert.Equal("1|Base-7|0.00,6378137.00,0.00|0.0|BASE|", lines[2]);
            Assert.Equal("6|L2|" + Ts(T1) + "|" + Ts(T2) + "|RTK|PDOP=1|", lines[3]);
            Assert.Equal("2|12|0.000,10.000,0.000|0.000100000,0.000020000,0.000030000,0.000400000,0.000050000,0.000600000|PDOP=1|0|", lines[4]);
            // The pole height is added to the height; without a covariance one is made up.
            Assert.Matches(@"^2\|PF01/0010/A509\|0\.000,6\.000,0\.000\|(0\.0000\d{5},){5}0\.0000\d{5}\|PDOP=1\|2\|Spigolo-FAB\|$", lines[5]);
            // No station in its data: it goes under the base, named by its digits or "1".
            Assert.Matches(@"^2\|1\|0\.000,1\.000,0\.000\|", lines[6]);
        }

        [Fact]
        public void Anls2Pregeo_ClosedPolylineBecomesContorno_AlsoFromAnlz()
        {
            string csPoly = "{\"EntityName\":\"polyline\",\"Name\":\"100\",\"Closed\":true,\"Points\":[" +
                PointJson("", 0, 90, 0, "") + "," + PointJson("", 0, 90.001, 0, "") + "," + PointJson("", 0.001, 90, 0, "") + "]}";
            string csIn = WriteAnls("lotto.anls", Station7,
                PointJson("1", 0, 90, 0, Gnss("{\"referenceStationId\":7" + Cov + "}")),
                PointJson("2", 0, 90.001, 0, Gnss("{\"referenceStationId\":7" + Cov + "}")),
                csPoly);
            string csOut = Path.Combine(m_dir, "lotto.dat");
            Assert.True(AnMobUtils.Anls2Pregeo(csIn, csOut), AnMobUtils.LastError);
            string[] lines = File.ReadAllLines(csOut);
            // The third vertex is no point of the survey: it is numbered from the polyline (100 + 2).
            Assert.Equal(new[] { "6|Contorno|", "7|4|1|2|102|1|RC|" }, lines.Skip(lines.Length - 2).ToArray());
            Assert.Contains(lines, l => l.StartsWith("2|102|"));

            // The same survey zipped as .anlz is unpacked beside it and gives the same outline.
            string csAnlz = Path.Combine(m_dir, "lotto2.anlz");
            using (ZipArchive cZip = ZipFile.Open(csAnlz, ZipArchiveMode.Create))
                cZip.CreateEntryFromFile(csIn, "lotto2.anls");
            string csOut2 = Path.Combine(m_dir, "lotto2.dat");
            Assert.True(AnMobUtils.Anls2Pregeo(csAnlz, csOut2), AnMobUtils.LastError);
            Assert.True(File.Exists(Path.Combine(m_dir, "lotto2 Data", "lotto2.anls")));
            Assert.Equal("7|4|1|2|102|1|RC|", File.ReadAllLines(csOut2).Last());
        }

        [Fact]
        public void Anls2Pregeo_MissingInputFails()
        {
            Assert.False(AnMobUtils.Anls2Pregeo(Path.Combine(m_dir, "manca.anls"), Path.Combine(m_dir, "out.dat")));
            Assert.Equal("Invalid input/output file", AnMobUtils.LastError);
            Assert.False(File.Exists(Path.Combine(m_dir, "out.dat")));
        }

        const string CsvHeader = "Nome,Punto Lat.,Punto Lon.,Punto H.,Punto ECEF X,Punto ECEF Y,Punto ECEF Z,Base,Base Lat.,Base Lon.,Base H.,Base ECEF X,Base ECEF Y,Base ECEF Z,Base H.Ant.,Codice,Desc.,";

        [Fact]
        public void EcefCsv_ToPregeoEcefAndWgsFiles()
        {
            string csCsv = Path.Combine(m_dir, "gnss.csv");
            File.WriteAllText(csCsv, CsvHeader + "\r\n" +
                "P1,40 30 0,14 15 0,100.5,4000010.5,1000020.25,4100000,B1,40 0 0,14 0 0,90,4000000,1000000,4100000,1.5,C1,D1,\r\n" +
                "P2,40 30 36,14 15 0,101,3999990,999990,4100001,B1,40 0 0,14 0 0,90,4000000,1000000,4100000,1.5,C2,D2,\r\n");

            List<GnssBase> bases = AnMobUtils.ReadFileEcef(csCsv);
            Assert.Single(bases);
            Assert.Equal(2, bases[0].Points.Count);
            Assert.Equal(40.51, bases[0].Points[1].LatitudeDecimal.Value, 9);

            string csOut = Path.Combine(m_dir, "gnss.dat");
            AnMobUtils.PregeoEcefWrite(bases, csOut);
            string[] lines = File.ReadAllLines(csOut);
            Assert.Equal(6, lines.Length);
            Assert.Equal("1|B1|4000000.000,1000000.000,4100000.000|0,0,0,0,0,0|BASE|", lines[2]);
            Assert.Equal("2|P1|10.500,20.250,0.000|0,0,0,0,0,0|PDOP=1|0|", lines[4]);
            Assert.Equal("2|P2|-10.000,-10.000,1.000|0,0,0,0,0,0|PDOP=1|0|", lines[5]);

            AnMobUtils.PregeoWgsWrite(bases, csOut);
            Assert.Equal(new[] { "B1,40.000000000,14.000000000,90.000", "P1,40.500000000,14.250000000,100.500", "P2,40.510000000,14.250000000,101.000" },
                File.ReadAllLines(Path.ChangeExtension(csOut, ".txt")));
        }

        [Fact]
        public void EcefCsv_OneBaseWithTwoPositionsIsRefused()
        {
            string csCsv = Path.Combine(m_dir, "gnss2.csv");
            File.WriteAllText(csCsv, CsvHeader + "\n" +
                "P1,,,0,1,1,1,B1,,,0,10,10,10,0,C,D,\n" +
                "P2,,,0,1,1,1,B1,,,0,11,10,10,0,C,D,\n");
            Assert.Throws<InvalidOperationException>(() => AnMobUtils.ReadFileEcef(csCsv));
        }

        [Fact]
        public void Anls2Pregeo_UnreadableArchiveFailsWithoutOutput()
        {
            string csIn = Path.Combine(m_dir, "rilievo.anlz");
            File.WriteAllText(csIn, "not a zip");
            string csOut = Path.Combine(m_dir, "rilievo.dat");

            Assert.False(AnMobUtils.Anls2Pregeo(csIn, csOut));
            Assert.False(File.Exists(csOut));
        }

        [Fact]
        public void PregeoWgsWrite_KeepsEveryBase()
        {
            string csCsv = Path.Combine(m_dir, "gnss.csv");
            File.WriteAllText(csCsv, CsvHeader + "\r\n" +
                "P1,40 30 0,14 15 0,100.5,4000010.5,1000020.25,4100000,B1,40 0 0,14 0 0,90,4000000,1000000,4100000,1.5,C1,D1,\r\n" +
                "P2,41 30 0,15 15 0,101,4000010.5,1000020.25,4100000,B2,41 0 0,15 0 0,95,3900000,1100000,4200000,1.5,C2,D2,\r\n");
            List<GnssBase> bases = AnMobUtils.ReadFileEcef(csCsv);
            Assert.Equal(2, bases.Count);

            string csOut = Path.Combine(m_dir, "gnss.dat");
            AnMobUtils.PregeoWgsWrite(bases, csOut);
            Assert.Equal(new[] { "B1", "P1", "B2", "P2" },
                File.ReadAllLines(Path.ChangeExtension(csOut, ".txt")).Select(l => l.Split(',')[0]));
        }

        [Fact]
        public void GnssCsv_QuotedSatellitesAndEmptyLastFieldsKeepThePoint()
        {
            string csCsv = Path.Combine(m_dir, "chc.csv");
            File.WriteAllText(csCsv, "Nome,Satelliti,GDOP,HRMS,VRMS,Desc.,Soluzione\r\n" +
                "P1,\"C:, L: 27, 27\",1.5,0.01,0.02,,\r\n");

            var cRecord = GnssCsvParser.Parse(csCsv).Single();
            Assert.Equal("C:, L: 27, 27", cRecord.Satellites);
            Assert.Equal(1.5, cRecord.Gdop);
            Assert.Equal(0.02, cRecord.Vrms);
        }
    }

    public class UtmProjectorTests
    {
        [Fact]
        public void Proietta_GivesUtmOnTheCentralMeridian()
        {
            var p = UtmProjector.Proietta(45, 9, 32);
            Assert.Equal(500000.0, p.Est, 3);
            Assert.Equal(4982950.40, p.Nord, 2);
            // Southern hemisphere: false northing of 10 000 km.
            Assert.Equal(10000000.0 - 4982950.40, UtmProjector.Proietta(-45, 9, 32).Nord, 2);
            // One degree east of the meridian, the easting grows.
            Assert.InRange(UtmProjector.Proietta(45, 10, 32).Est, 578000.0, 579000.0);
        }

        [Fact]
        public void DeterminaZona_KeepsItaly32Or33()
        {
            Assert.Equal(33, UtmProjector.DeterminaZonaUTMItalia(new[] { (41.0, 14.0), (41.0, 15.6) }));
            Assert.Equal(32, UtmProjector.DeterminaZonaUTMItalia(new[] { (45.0, 5.0) }));
            Assert.Equal(33, UtmProjector.DeterminaZonaUTMItalia(new[] { (40.0, 19.5) }));
            Assert.Equal(2.0, UtmProjector.CalcolaEstMedia(new List<PuntoEcef> { new PuntoEcef { X = 1 }, new PuntoEcef { X = 3 } }));
            Assert.Throws<ArgumentException>(() => UtmProjector.CalcolaEstMedia(new List<PuntoEcef>()));
        }
    }
}
