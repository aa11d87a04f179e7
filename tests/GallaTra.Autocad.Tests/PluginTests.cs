using Autodesk.AutoCAD.StandIn;
using GallaTra.Autocad.Services;
using GallaTra.Core.Enums;
using GallaTra.Core.Models;
using GallaTra.Core.Persistence;
using GallaTra.Core.Workflow;

namespace GallaTra.Autocad.Tests;

public class PluginTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    [Fact]
    public void Caricamento_RegistraIlComandoCheApreLaPalette()
    {
        Disegno.Nuovo();
        CommandHost.Load(typeof(GallaTraCommands).Assembly);

        // The palette itself is WPF and can't be shown here; the command that opens it is registered.
        Assert.Contains("RICONFINAMENTO", CommandHost.CommandNames);
        Assert.Contains(CommandHost.ExtensionApplications, a => a is GallaTraPlugin);
    }

    private static RiconfinamentoWizardEngine Engine(int punti)
    {
        var caso = new CasoRiconfinamento { Committente = "Rossi", Particelle = "12, 13", Tipo = TipoRiconfinamento.FrazionamentoPost1988 };
        for (int i = 1; i <= punti; i++)
            caso.PuntiStorici.Add(new PuntoStorico { Id = "PF" + i, X = 1000 + i * 10.125, Y = 2000 - i * 3.5, Descrizione = "punto fiduciale " + i });
        var engine = new RiconfinamentoWizardEngine(caso);
        engine.VaiAlProssimoStep();
        return engine;
    }

    [Fact]
    public void Persistenza_IlCasoSalvatoNelDisegnoSiRicarica()
    {
        var doc = Disegno.Nuovo();
        Assert.Null(CasoPersistenceService.Carica(doc));

        string json = CasoRiconfinamentoJsonSerializer.Serializza(Engine(20));
        Assert.True(json.Length > 1000);
        CasoPersistenceService.Salva(doc, json);
        // A second save replaces the stored case rather than adding to it.
        string ultimo = CasoRiconfinamentoJsonSerializer.Serializza(Engine(5));
        CasoPersistenceService.Salva(doc, ultimo);

        string? letto = CasoPersistenceService.Carica(doc);
        Assert.Equal(ultimo, letto);
        var ripristinato = CasoRiconfinamentoJsonSerializer.Deserializza(letto!);
        Assert.Equal(WizardStep.ImportDatiStorici, ripristinato.StepCorrente);
        Assert.Equal(5, ripristinato.Caso.PuntiStorici.Count);
        Assert.Equal("12, 13", ripristinato.Caso.Particelle);
    }

    [Fact]
    public void Persistenza_UnCasoLungoAttraversaIBlocchiIntatto()
    {
        var doc = Disegno.Nuovo();
        string json = CasoRiconfinamentoJsonSerializer.Serializza(Engine(40));

        CasoPersistenceService.Salva(doc, json);

        Assert.Equal(json, CasoPersistenceService.Carica(doc));
    }
}
