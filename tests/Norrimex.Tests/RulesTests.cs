using System;
using System.Linq;
using Norrimex.Class.Model.ModelloCensuario;
using Xunit;

namespace Norrimex.Tests
{
    /// <summary>The rules of the modello censuario that the PREGEO_* commands rest on.</summary>
    public class RulesTests
    {
        private static UnitaCatastale Particella(string numero, decimal ettari) => new UnitaCatastale
        {
            Identificativo = new IdentificativoCatastale { CodiceComunale = "A509", Sezione = "", Foglio = "012", Numero = numero },
            Tipo = TipoUnita.Particella,
            CensuarioTerreni = new DatiCensuariTerreni { Qualita = "Seminativo", Classe = "2", SuperficieCatastaleHa = ettari }
        };

        [Fact]
        public void SurfacesAreSplitIntoHectaresAresAndCentiares()
        {
            SuperficieCatastale s = SuperficieCatastale.FromMetriQuadri(750m);
            Assert.Equal((0, 7, 50), (s.Ha, s.Aa, s.Ca));
            SuperficieCatastale c = SuperficieCatastale.FromCentiare(10575);
            Assert.Equal((1, 5, 75), (c.Ha, c.Aa, c.Ca));
            Assert.Throws<ArgumentOutOfRangeException>(() => SuperficieCatastale.FromEttari(-0.01m));
        }

        [Fact]
        public void LotsGetLettersInOrderOfFirstRequest()
        {
            var lotti = new LottiAllocator();
            Assert.Equal("A", lotti.LetteraPer("345"));
            Assert.Equal("B", lotti.LetteraPer("346"));
            Assert.Equal("A", lotti.LetteraPer("345"));
            for (int i = 0; i < 24; i++) lotti.LetteraPer("x" + i);
            Assert.Throws<InvalidOperationException>(() => lotti.LetteraPer("oltre Z"));
        }

        [Fact]
        public void AFrazionamentoIsCheckedForDerivedParcelsAndSurfaces()
        {
            var vuota = new PraticaPregeo();
            Assert.Equal(2, vuota.Valida().Errors.Count());

            var pratica = new PraticaPregeo { CodiceComunale = "A509" };
            var fraz = pratica.AggiungiFrazionamento(new[] { Particella("00345", 1.50m) });
            fraz.ParticelleDerivate.Add(Particella("00345", 0.80m));
            Assert.Contains(pratica.Valida().Errors, e => e.Contains("almeno 2 particelle derivate"));

            fraz.ParticelleDerivate.Add(Particella("00346", 0.60m));
            var r = pratica.Valida();
            Assert.Empty(r.Errors);
            Assert.Contains(r.Warnings, w => w.Contains("Incongruenza superfici"));
        }

        [Fact]
        public void CoordinatesGoFromWgs84ToGeocentricAndBack()
        {
            // The conversion under the GPS stations and the Google Earth export: sexagesimal text, radians, geocentric X/Y/Z.
            double dLat = AnConvertAngle.DmsToDeg("40°54'36\"N");
            Assert.Equal(40.91, dLat, 9);
            Assert.Equal(dLat, AnConvertAngle.DmsToDeg("40 54 36"), 9);
            Assert.Equal("40°54'36.00\"", AnConvertAngle.DegToDms(dLat));

            AnConvertAngle.ConvertWGS84ToCartesiane(AnConvertAngle.GetRadianti(14.79), AnConvertAngle.GetRadianti(dLat), 350.0,
                out double dX, out double dY, out double dZ);
            Assert.InRange(Math.Sqrt(dX * dX + dY * dY + dZ * dZ), 6356752.314 + 350.0, 6378137.0 + 350.0);
            AnConvertAngle.ConvertCartesianeToWGS84(dX, dY, dZ, out double dLong2, out double dLat2, out double dAlt2);
            Assert.Equal(14.79, AnConvertAngle.GetGradi(dLong2), 7);
            Assert.Equal(dLat, AnConvertAngle.GetGradi(dLat2), 7);
            Assert.Equal(350.0, dAlt2, 2);
        }
    }
}
