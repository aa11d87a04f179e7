using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalsaVo;
using Xunit;

namespace CalsaVo.Tests
{
    public class MendFaultTests : IDisposable
    {
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "calsavo_" + Guid.NewGuid().ToString("N"));
        public MendFaultTests() { Directory.CreateDirectory(m_dir); }
        public void Dispose() { try { Directory.Delete(m_dir, true); } catch { } }

        const string CsvHeader = "Nome,Punto Lat.,Punto Lon.,Punto H.,Punto ECEF X,Punto ECEF Y,Punto ECEF Z,Base,Base Lat.,Base Lon.,Base H.,Base ECEF X,Base ECEF Y,Base ECEF Z,Base H.Ant.,Codice,Desc.,";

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
}
