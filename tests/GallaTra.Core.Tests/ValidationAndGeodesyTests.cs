using GallaTra.Core.Enums;
using GallaTra.Core.Geodesy;
using GallaTra.Core.Models;
using GallaTra.Core.Validation;

namespace GallaTra.Core.Tests;

public class ValidationAndGeodesyTests
{
    [Fact]
    public void CaseValidator_ReportsWhatIsMissing()
    {
        var caso = new CasoRiconfinamento { Committente = "", Particelle = "", Tipo = TipoRiconfinamento.FrazionamentoPost1988 };
        Assert.Equal(2, CasoRiconfinamentoValidator.VerificaPerAbbinamento(caso).Count);

        var s = new PuntoStorico { Id = "A" };
        caso.PuntiComuni.Add(new PuntoComune { Storico = s, Attuale = new PuntoRilievo { Id = "A" } });
        caso.PuntiComuni.Add(new PuntoComune { Storico = s, Attuale = new PuntoRilievo { Id = "B" } });
        var (problemi, raccomandazioni) = CasoRiconfinamentoValidator.VerificaPerTrasformazione(caso);
        Assert.Empty(problemi);
        Assert.Single(raccomandazioni);
        caso.PuntiComuni[1].Incluso = false;
        Assert.Single(CasoRiconfinamentoValidator.VerificaPerTrasformazione(caso).Problemi);

        Assert.Equal(2, CasoRiconfinamentoValidator.VerificaPerConfineRipristinato(caso).Count);
        caso.Tipo = TipoRiconfinamento.FrazionamentoAnte1988;
        Assert.Single(CasoRiconfinamentoValidator.VerificaPerConfineRipristinato(caso)); // mancano i punti dal caposaldo
    }

    [Fact]
    public void MapOrientationValidator_ChecksScaleResidualAndPointCount()
    {
        Assert.True(OrientamentoMappaValidator.ScalaEntroTolleranza(2000, 1.004, out var rel));
        Assert.Equal(0.00398, rel, 5);
        Assert.False(OrientamentoMappaValidator.ScalaEntroTolleranza(2000, 1.01, out _));
        Assert.False(OrientamentoMappaValidator.ScalaEntroTolleranza(0, 1, out var nan));
        Assert.True(double.IsNaN(nan));

        Assert.True(OrientamentoMappaValidator.ScartoPuntoEntroTolleranza(0.5, 2000, out var mm));
        Assert.Equal(0.25, mm, 9);
        Assert.False(OrientamentoMappaValidator.ScartoPuntoEntroTolleranza(0.6, 2000, out _));

        Assert.False(OrientamentoMappaValidator.NumeroPuntiSufficiente(3));
        Assert.True(OrientamentoMappaValidator.NumeroPuntiSufficiente(4));
        Assert.False(OrientamentoMappaValidator.NumeroPuntiOttimale(8));
        Assert.True(OrientamentoMappaValidator.NumeroPuntiOttimale(9));
    }

    [Fact]
    public void SurveyToleranceValidator_GrowsWithDistanceUpTo300m()
    {
        Assert.Equal(0.18, TolleranzaRilievoValidator.TolleranzaMetri(100, ZonaRilievo.UrbanaOEspansioneUrbanistica), 9);
        Assert.Equal(0.55, TolleranzaRilievoValidator.TolleranzaMetri(300, ZonaRilievo.ExtraurbanaPianeggianteOOndulata), 9);
        Assert.Equal(0.3, TolleranzaRilievoValidator.TolleranzaMetri(100, ZonaRilievo.ExtraurbanaTerrenoSfavorevole), 9);

        Assert.True(TolleranzaRilievoValidator.EntroTolleranza(100, 100.1, ZonaRilievo.UrbanaOEspansioneUrbanistica, out var scarto, out var tol));
        Assert.Equal(0.1, scarto, 9);
        Assert.Equal(0.18, tol, 9);
        Assert.False(TolleranzaRilievoValidator.EntroTolleranza(100, 100.2, ZonaRilievo.UrbanaOEspansioneUrbanistica, out _, out _));
    }

    [Fact]
    public void Utm_ProjectsOnTheCentralMeridian_AndRoundTrips()
    {
        var (e, n, zona, nord) = UtmConverter.GeograficheToUtm(45, 9);
        Assert.Equal(500000, e, 3);
        Assert.Equal(4982950.40, n, 1);
        Assert.Equal(32, zona);
        Assert.True(nord);

        var (e2, n2, z2, nord2) = UtmConverter.GeograficheToUtm(41.9, 12.5);
        Assert.Equal(33, z2);
        var (lat, lon) = UtmConverter.UtmToGeografiche(e2, n2, z2, nord2);
        Assert.Equal(41.9, lat, 7);
        Assert.Equal(12.5, lon, 7);

        var (_, nSud, _, nordSud) = UtmConverter.GeograficheToUtm(-45, 9);
        Assert.False(nordSud);
        Assert.Equal(10_000_000 - 4982950.40, nSud, 1);
    }
}
