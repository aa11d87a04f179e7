/*
 * Fills the current-survey step from a survey that a host program has registered through
 * ImportatoreLibrettoEsterno.RilievoGiaCaricato, rather than from a file. The constructor and the
 * refresh button both call the same retrieval, which maps the external points to PuntoRilievo,
 * stores them in _puntiImportati and refreshes the grid. Conferma then copies the stored points
 * into the engine's case.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GallaTra.Core.Integrazione;
using GallaTra.Core.Models;
using GallaTra.Core.Workflow;

namespace GallaTra.Autocad.Wizard.Steps;

public partial class ImportRilievoStepView : UserControl, IWizardStepView
{
    private readonly RiconfinamentoWizardEngine _engine;
    /// <summary>
    /// Null until a retrieval returns points; a later retrieval that finds no provider or no points
    /// keeps the previous list.
    /// </summary>
    private IReadOnlyList<PuntoRilievo>? _puntiImportati;

    public ImportRilievoStepView(RiconfinamentoWizardEngine engine)
    {
        InitializeComponent();
        _engine = engine;
        ProvaARecuperareRilievoGiaCaricato();
    }

    /// <summary>
    /// Recupera il rilievo già caricato dal programma ospitante, se questo ne ha registrato uno.
    /// </summary>
    private void ProvaARecuperareRilievoGiaCaricato()
    {
        var provider = ImportatoreLibrettoEsterno.RilievoGiaCaricato;
        if (provider is null)
        {
            TxtEsitoImport.Text = "Nessun programma ospitante ha registrato il rilievo attuale: impossibile procedere da qui.";
            return;
        }

        // The provider delegate is called on every retrieval, so each refresh reads the host's
        // current survey.
        RisultatoImportazioneEsterna risultato = provider();
        // A null result and an empty point list are handled alike: only the message changes, and
        // existing grid rows stay.
        if (risultato is null || risultato.Punti.Count == 0)
        {
            TxtEsitoImport.Text = "Nessun rilievo disponibile in Analist al momento.";
            return;
        }

        _puntiImportati = MappaPuntiEsterni(risultato.Punti);
        // Host warnings, if any, are appended on a new line, joined with " | ".
        TxtEsitoImport.Text = $"Rilievo aggiornato da Analist: {_puntiImportati.Count} punti."
                              + (risultato.Avvisi.Count > 0 ? "\nAvvisi: " + string.Join(" | ", risultato.Avvisi) : string.Empty);
        AggiornaTabella();
    }

    private void BtnAggiornaDaNorrimex_Click(object sender, RoutedEventArgs e)
    {
        ProvaARecuperareRilievoGiaCaricato();
    }

    private void AggiornaTabella()
    {
        GridPuntiImportati.ItemsSource = _puntiImportati?
            .Select(p => new RigaPuntoImportato
            {
                Id = p.Id, X = p.X, Y = p.Y, Z = p.Z, QualitaRilievo = p.QualitaRilievo
            })
            .ToList();
    }

    /// <summary>
    /// Builds a new PuntoRilievo for each external point, copying the eight listed fields one to
    /// one.
    /// </summary>
    private static List<PuntoRilievo> MappaPuntiEsterni(IEnumerable<PuntoRilievoEsterno> punti) =>
        punti.Select(p => new PuntoRilievo
        {
            Id = p.Id, X = p.X, Y = p.Y, Z = p.Z,
            Sistema = p.Sistema, FusoUtm = p.FusoUtm, QualitaRilievo = p.QualitaRilievo, Descrizione = p.Descrizione
        }).ToList();

    public bool Conferma(out IReadOnlyList<string> errori)
    {
        var err = new List<string>();
        // At least one retrieved point is required to confirm.
        if (_puntiImportati is null || _puntiImportati.Count == 0)
        {
            err.Add("Importa prima un file con il rilievo attuale.");
            errori = err; return false;
        }
        // Replaces rather than appends, so confirming again does not duplicate survey points.
        _engine.Caso.PuntiRilievo.Clear();
        _engine.Caso.PuntiRilievo.AddRange(_puntiImportati);
        errori = err; return true;
    }

    private class RigaPuntoImportato
    {
        public required string Id { get; init; }
        public double X { get; init; }
        public double Y { get; init; }
        public double? Z { get; init; }
        public string? QualitaRilievo { get; init; }
        public string XTesto => X.ToString("0.000");
        public string YTesto => Y.ToString("0.000");
        /// <summary>
        /// A missing elevation shows a dash; Z is shown with two decimals, while X and Y use three.
        /// </summary>
        public string ZTesto => Z?.ToString("0.00") ?? "—";
    }
}
