using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using GallaTra.Core.Workflow;
using GallaTra.Data.Importers;

namespace GallaTra.Autocad.Wizard.Steps;

/// <summary>
/// Verifica sul terreno del caposaldo del frazionamento ante-'88: se c'è, le misure dello schema
/// sono applicate dal caposaldo; se non c'è, il caso cade sulla ricostruzione dalla mappa d'impianto.
/// </summary>
public partial class VerificaCaposaldoAnte1988StepView : UserControl, IWizardStepView
{
    private readonly RiconfinamentoWizardEngine _engine;

    public VerificaCaposaldoAnte1988StepView(RiconfinamentoWizardEngine engine)
    {
        InitializeComponent();
        _engine = engine;
        var c = engine.CaposaldoAnte1988;
        TxtCaposaldo.Text = c is null
            ? "Nessun caposaldo indicato al passo precedente."
            : $"Caposaldo {c.Id} (X={c.X:0.000}, Y={c.Y:0.000}), {engine.MisureAnte1988.Count} misure dello schema.";
        RbEsiste.IsChecked = c?.Confermato == true;
    }

    public bool Conferma(out IReadOnlyList<string> errori)
    {
        var err = new List<string>();
        var caposaldo = _engine.CaposaldoAnte1988;

        if (RbNonEsiste.IsChecked == true || caposaldo is null)
        {
            if (RbNonEsiste.IsChecked != true)
            {
                err.Add("Torna al passo precedente e indica il caposaldo, oppure dichiara che non esiste più.");
                errori = err;
                return false;
            }
            string motivo = string.IsNullOrWhiteSpace(TxtMotivo.Text)
                ? "Caposaldo del frazionamento non più esistente o alterato."
                : TxtMotivo.Text.Trim();
            _engine.CadiAFallbackMappaImpianto(motivo);
            // Lo shell avanza dopo la conferma: si riparte dallo step che nella nuova sequenza
            // precede l'orientamento dell'immagine, così il prossimo step è proprio quello.
            _engine.RipristinaStato(WizardStep.SceltaTipo, _engine.FallbackMotivo);
            errori = err;
            return true;
        }

        if (RbEsiste.IsChecked != true)
        {
            err.Add("Indica se il caposaldo esiste ancora sul terreno.");
            errori = err;
            return false;
        }

        caposaldo.Confermato = true;
        StoricoImportResult schema = new SchemaCartaceoAnte1988Builder().Costruisci(caposaldo, _engine.MisureAnte1988);
        if (schema.Punti.Count < 2)
        {
            err.Add("Nessun punto di confine calcolabile dalle misure.");
            err.AddRange(schema.Avvisi);
            errori = err;
            return false;
        }

        _engine.Caso.PuntiStorici.Clear();
        _engine.Caso.PuntiStorici.AddRange(schema.Punti);
        _engine.Caso.ConfineStorico.Clear();
        foreach (var seg in schema.SegmentiConfine)
        {
            _engine.Caso.ConfineStorico.Add((schema.Punti.First(p => p.Id == seg.DaId), schema.Punti.First(p => p.Id == seg.AId)));
        }
        errori = err;
        return true;
    }
}
