using GallaTra.Core.Enums;
using GallaTra.Core.Integrazione;
using GallaTra.Core.Models;
using GallaTra.Core.Persistence;
using GallaTra.Core.Workflow;

namespace GallaTra.Core.Tests;

// One class: the tests touch the static host hook ImportatoreLibrettoEsterno, so they run in sequence.
public class WorkflowTests
{
    private static CasoRiconfinamento Caso(TipoRiconfinamento tipo) => new() { Committente = "Rossi", Particelle = "12, 13", Tipo = tipo };

    [Fact]
    public void Engine_WalksTheStandardSequence_ForwardAndBack()
    {
        var engine = new RiconfinamentoWizardEngine(Caso(TipoRiconfinamento.FrazionamentoPost1988));

        Assert.Equal(WizardStep.SceltaTipo, engine.StepCorrente);
        Assert.False(engine.TornaAlloStepPrecedente());
        Assert.True(engine.VaiAlProssimoStep());
        Assert.True(engine.VaiAlProssimoStep());
        Assert.Equal(WizardStep.ImportRilievoAttuale, engine.StepCorrente);
        Assert.True(engine.TornaAlloStepPrecedente());
        Assert.Equal(WizardStep.ImportDatiStorici, engine.StepCorrente);
        while (engine.VaiAlProssimoStep()) { }
        Assert.Equal(WizardStep.Completato, engine.StepCorrente);
        // Ogni passo di ogni sequenza ha il suo testo di aiuto.
        Assert.All(Enum.GetValues(typeof(WizardStep)).Cast<WizardStep>(), s => Assert.True(WizardStepText.Testi.ContainsKey(s)));
    }

    [Fact]
    public void Engine_SkipsSurveyImport_WhenTheHostAlreadyLoadedIt()
    {
        var engine = new RiconfinamentoWizardEngine(Caso(TipoRiconfinamento.FrazionamentoPost1988));
        engine.RipristinaStato(WizardStep.ImportDatiStorici, null);
        ImportatoreLibrettoEsterno.RilievoGiaCaricato = () => new RisultatoImportazioneEsterna
        {
            Punti = { new PuntoRilievoEsterno { Id = "101", X = 1, Y = 2, FusoUtm = 33 } },
        };
        try
        {
            Assert.True(engine.VaiAlProssimoStep());
        }
        finally
        {
            ImportatoreLibrettoEsterno.RilievoGiaCaricato = null;
        }

        Assert.Equal(WizardStep.AbbinamentoPuntiComuni, engine.StepCorrente);
        var p = Assert.Single(engine.Caso.PuntiRilievo);
        Assert.Equal("101", p.Id);
        Assert.Equal(SistemaCoordinate.Utm, p.Sistema);
    }

    [Fact]
    public void Engine_Ante1988_FallsBackToTheMapSequence()
    {
        var engine = new RiconfinamentoWizardEngine(Caso(TipoRiconfinamento.FrazionamentoAnte1988));
        Assert.Contains(WizardStep.VerificaCaposaldoAnte1988, engine.SequenzaCorrente());

        engine.CadiAFallbackMappaImpianto("caposaldo demolito");

        Assert.Equal(WizardStep.OrientamentoImmagineImpianto, engine.StepCorrente);
        Assert.Equal("caposaldo demolito", engine.FallbackMotivo);
        Assert.DoesNotContain(WizardStep.VerificaCaposaldoAnte1988, engine.SequenzaCorrente());
        engine.RipristinaStato(WizardStep.ControlloScarti, engine.FallbackMotivo);
        Assert.False(engine.VaiAlProssimoStep()); // la sequenza della mappa finisce a ControlloScarti
    }

    [Fact]
    public void Engine_ComputesTheRestoredBoundary_ThroughTheFittedTransform()
    {
        var caso = Caso(TipoRiconfinamento.FrazionamentoPost1988);
        var a = new PuntoStorico { Id = "A", X = 0, Y = 0 };
        var b = new PuntoStorico { Id = "B", X = 10, Y = 0 };
        var c = new PuntoStorico { Id = "C", X = 10, Y = 10 };
        caso.PuntiStorici.AddRange(new[] { a, b, c });
        foreach (var s in caso.PuntiStorici)
            caso.PuntiComuni.Add(new PuntoComune { Storico = s, Attuale = new PuntoRilievo { Id = s.Id, X = s.X + 100, Y = s.Y + 200 } });
        caso.ConfineStorico.Add((a, b));
        caso.ConfineStorico.Add((b, c));
        var engine = new RiconfinamentoWizardEngine(caso);

        Assert.Throws<InvalidOperationException>(engine.CalcolaConfineRipristinato);
        var risultato = engine.RicalcolaTrasformazione();
        engine.CalcolaConfineRipristinato();

        Assert.Same(risultato, caso.UltimoRisultato);
        Assert.Equal(3, caso.ConfineRipristinato.Count);
        Assert.Equal(110, caso.ConfineRipristinato[2].x, 6);
        Assert.Equal(210, caso.ConfineRipristinato[2].y, 6);
        var est = engine.EstensioneRilievo();
        Assert.Equal((95, 195, 115, 215), (Math.Round(est.Value.MinX, 6), Math.Round(est.Value.MinY, 6), Math.Round(est.Value.MaxX, 6), Math.Round(est.Value.MaxY, 6)));
    }

    [Fact]
    public void Engine_Ante1988_UsesTheComputedPointsAsBoundary()
    {
        var caso = Caso(TipoRiconfinamento.FrazionamentoAnte1988);
        caso.PuntiStorici.Add(new PuntoStorico { Id = "C1", X = 5, Y = 6 });
        var engine = new RiconfinamentoWizardEngine(caso);

        engine.CalcolaConfineRipristinato();

        Assert.Equal((5.0, 6.0), Assert.Single(caso.ConfineRipristinato));
    }

    [Fact]
    public void Serializer_RoundTripsCaseAndWizardState()
    {
        var caso = Caso(TipoRiconfinamento.FrazionamentoAnte1988);
        var a = new PuntoStorico { Id = "A", X = 1, Y = 2, FonteOrigine = TipoRiconfinamento.FrazionamentoAnte1988 };
        var b = new PuntoStorico { Id = "B", X = 3, Y = 4 };
        caso.PuntiStorici.AddRange(new[] { a, b });
        caso.ConfineStorico.Add((a, b));
        caso.PuntiComuni.Add(new PuntoComune { Storico = a, Attuale = new PuntoRilievo { Id = "A", X = 9, Y = 9 }, Incluso = false, MotivoEsclusione = "mosso" });
        var engine = new RiconfinamentoWizardEngine(caso);
        engine.RipristinaStato(WizardStep.VerificaCaposaldoAnte1988, null);
        engine.MisureAnte1988.Add(new MisuraLineare("B", 12.5, 90));
        engine.ContatorePicchetti = 4;

        var json = CasoRiconfinamentoJsonSerializer.Serializza(engine);
        var copia = CasoRiconfinamentoJsonSerializer.Deserializza(json);

        Assert.Contains("\"FrazionamentoAnte1988\"", json);
        Assert.Equal(WizardStep.VerificaCaposaldoAnte1988, copia.StepCorrente);
        Assert.Equal(TipoRiconfinamento.FrazionamentoAnte1988, copia.Caso.Tipo);
        var seg = Assert.Single(copia.Caso.ConfineStorico);
        Assert.Same(copia.Caso.PuntiStorici[0], seg.da);
        Assert.Same(copia.Caso.PuntiStorici[1], seg.a);
        var pc = Assert.Single(copia.Caso.PuntiComuni);
        Assert.False(pc.Incluso);
        Assert.Equal("mosso", pc.MotivoEsclusione);
        Assert.Equal(new MisuraLineare("B", 12.5, 90), Assert.Single(copia.MisureAnte1988));
        Assert.Equal(4, copia.ContatorePicchetti);
        Assert.Throws<InvalidOperationException>(() => CasoRiconfinamentoJsonSerializer.Deserializza("null"));
    }
}
