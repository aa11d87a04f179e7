using System.Collections.Generic;
using System.Windows.Controls;
using GallaTra.Core.Workflow;

namespace GallaTra.Autocad.Wizard.Steps;

/// <summary>Ultimo step: riepilogo della pratica conclusa.</summary>
public partial class CompletatoStepView : UserControl, IWizardStepView
{
    public CompletatoStepView(RiconfinamentoWizardEngine engine)
    {
        InitializeComponent();
        var caso = engine.Caso;
        TxtRiepilogo.Text =
            $"Committente: {caso.Committente}\nParticelle: {caso.Particelle}\n" +
            $"Punti comuni inclusi: {caso.PuntiComuni.FindAll(p => p.Incluso).Count}\n" +
            $"Vertici del confine ripristinato: {caso.ConfineRipristinato.Count}\n" +
            $"Punti picchetto: {caso.Picchetti.Count}" +
            (engine.FallbackMotivo is null ? "" : "\nRicostruzione dalla mappa d'impianto: " + engine.FallbackMotivo);
    }

    public bool Conferma(out IReadOnlyList<string> errori)
    {
        errori = new List<string>();
        return true;
    }
}
