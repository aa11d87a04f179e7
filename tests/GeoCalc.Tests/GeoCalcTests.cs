using System.Collections.Generic;
using System.IO;
using GeoCalc;
using Xunit;

namespace GeoCalc.Tests
{
    public class GeoCalcTests
    {
        [Fact]
        public void StartGeoCalc_WithPoints_RunsTheInverseFromTheBase()
        {
            List<GcPunto> punti = new List<GcPunto>()
            {
                new GcPunto("BASE", 0, 0, 100, "GPS"),
                new GcPunto("P1", 0, 1, 112.5, ""),
                new GcPunto("P2", 1, 0, 90, ""),
            };

            using (GcMainForm cForm = Program.StartGeoCalc(null, punti, GcConversionType.CalcInversa))
            {
                Assert.True(cForm.Visible);
                Assert.Equal(2, cForm.Inverse.Count);
                GcInversa cP1 = cForm.Inverse[0];
                Assert.Equal("BASE", cP1.Da);
                Assert.Equal("P1", cP1.A);
                Assert.Equal(111319.491, cP1.Distanza, 3);  // one degree along the equator
                Assert.Equal(90, cP1.Azimut, 6);
                Assert.Equal(12.5, cP1.Dislivello, 6);
                Assert.Equal(110574.389, cForm.Inverse[1].Distanza, 2); // one degree of meridian from the equator
                Assert.Equal(0, cForm.Inverse[1].Azimut, 6);
            }
        }

        [Fact]
        public void StartGeoCalc_WithFolder_ConvertsEnteredPointsAndSavesThem()
        {
            string csFolder = Path.Combine(Path.GetTempPath(), "geocalc_" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(csFolder);
            try
            {
                using (GcMainForm cForm = Program.StartGeoCalc(null, csFolder))
                {
                    cForm.Punti.Add(new GcPunto("A", 45, 9));
                    cForm.Conversione = GcConversionType.WGS84UTM;
                    cForm.FusoUtm = 32;
                    cForm.Calcola();

                    Assert.Equal(500000, cForm.Punti[0].Est, 3);
                    Assert.Equal(4982950.4, cForm.Punti[0].Nord, 1);
                    string csFile = Path.Combine(csFolder, "out.csv");
                    cForm.Salva(csFile);
                    Assert.Equal("A;;45.000000000;9.000000000;0.000;500000.000;4982950.400;0.000", File.ReadAllLines(csFile)[1]);
                }
            }
            finally { Directory.Delete(csFolder, true); }
        }

        [Theory]
        [InlineData(GcConversionType.WGS84UTM, GcConversionType.UTMWGS84)]
        [InlineData(GcConversionType.WGS84GAUSS, GcConversionType.GAUSSWGS84)]
        [InlineData(GcConversionType.WGS84CARTESIANE, GcConversionType.CARTESIANEWGS84)]
        [InlineData(GcConversionType.WGS84CASSINI, GcConversionType.CASSINIWGS84)]
        public void Conversions_RoundTripBackToWgs84(GcConversionType eAndata, GcConversionType eRitorno)
        {
            List<GcPunto> punti = new List<GcPunto>() { new GcPunto("O", 41.9, 12.5, 50, ""), new GcPunto("Q", 41.95, 12.61, 75, "") };
            GcCalcolo.Calcola(punti, eAndata, 33);
            double dEst = punti[1].Est;
            punti[1].Latitudine = punti[1].Longitudine = 0;

            GcCalcolo.Calcola(punti, eRitorno, 33);

            Assert.NotEqual(0, dEst);
            Assert.Equal(41.95, punti[1].Latitudine, 7);
            Assert.Equal(12.61, punti[1].Longitudine, 7);
            Assert.Equal(75, punti[1].Altitudine, 3);
        }

        [Fact]
        public void Conversions_KnownValuesAndGaussZones()
        {
            List<GcPunto> punti = new List<GcPunto>() { new GcPunto("E", 0, 0, 0, "") };
            GcCalcolo.Calcola(punti, GcConversionType.WGS84CARTESIANE, 0);
            Assert.Equal(6378137, punti[0].Est, 3);
            Assert.Equal(0, punti[0].Nord, 3);
            Assert.Equal(0, punti[0].Quota, 3);

            List<GcPunto> cItalia = new List<GcPunto>() { new GcPunto("Milano", 45.46, 9.19, 0, ""), new GcPunto("Bari", 41.12, 16.87, 0, "") };
            GcCalcolo.Calcola(cItalia, GcConversionType.WGS84GAUSS, 0);
            Assert.InRange(cItalia[0].Est, 1500000, 1600000); // fuso Ovest
            Assert.InRange(cItalia[1].Est, 2600000, 2700000); // fuso Est
            Assert.InRange(cItalia[0].Nord, 5030000, 5040000);

            GcCalcolo.Calcola(cItalia, GcConversionType.WGS84CASSINI, 0);
            Assert.Equal(0, cItalia[0].Est, 6); // the first point is the origin
            Assert.Equal(0, cItalia[0].Nord, 6);
            Assert.Equal(32, GcCalcolo.FusoUtm(9.19));
            Assert.Equal(33, GcCalcolo.FusoUtm(16.87));
        }
    }
}
