using System.Collections.Generic;
using System.Windows.Controls;
using GallaTra.Core.Enums;
using GallaTra.Core.Workflow;

namespace GallaTra.Autocad.Wizard.Steps;

/// <summary>
/// Primo step: il tipo di pratica (da cui dipende la sequenza degli step successivi) e i dati
/// della pratica citati nella relazione.
/// </summary>
public partial class SceltaTipoStepView : UserControl, IWizardStepView
{
    private readonly RiconfinamentoWizardEngine _engine;

    public SceltaTipoStepView(RiconfinamentoWizardEngine engine)
    {
        InitializeComponent();
        _engine = engine;

        RbPost1988.IsChecked = engine.Caso.Tipo == TipoRiconfinamento.FrazionamentoPost1988;
        RbAnte1988.IsChecked = engine.Caso.Tipo == TipoRiconfinamento.FrazionamentoAnte1988;
        RbMappaImpianto.IsChecked = engine.Caso.Tipo == TipoRiconfinamento.MappaImpianto;
        TxtCommittente.Text = engine.Caso.Committente;
        TxtParticelle.Text = engine.Caso.Particelle;
        TxtTecnico.Text = engine.Caso.TecnicoIncaricato ?? string.Empty;
    }

    public bool Conferma(out IReadOnlyList<string> errori)
    {
        var err = new List<string>();
        if (string.IsNullOrWhiteSpace(TxtParticelle.Text))
        {
            err.Add("Indica le particelle oggetto del riconfinamento.");
            errori = err;
            return false;
        }

        _engine.Caso.Tipo = RbAnte1988.IsChecked == true ? TipoRiconfinamento.FrazionamentoAnte1988
            : RbMappaImpianto.IsChecked == true ? TipoRiconfinamento.MappaImpianto
            : TipoRiconfinamento.FrazionamentoPost1988;
        _engine.Caso.Committente = TxtCommittente.Text.Trim();
        _engine.Caso.Particelle = TxtParticelle.Text.Trim();
        _engine.Caso.TecnicoIncaricato = string.IsNullOrWhiteSpace(TxtTecnico.Text) ? null : TxtTecnico.Text.Trim();
        errori = err;
        return true;
    }
}
