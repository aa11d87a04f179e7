/*
 * Shows the residuals of the roto-translation between historic and current common points, so the
 * operator can exclude suspect points and see the effect straight away. Ricalcola drives
 * everything: it runs on construction and again whenever a row's Incluso checkbox changes, writing
 * the flag back into the engine's case and then rebuilding the residual grid, the pairwise
 * tolerance grid and, when a historic boundary exists, the restored boundary. The report panel is
 * a separate action that exports a drawing extract and then a Word document. Conferma accepts the
 * step only when the case passes the transformation validation.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GallaTra.Autocad.Services;
using GallaTra.Core.Enums;
using GallaTra.Core.Models;
using GallaTra.Core.Validation;
using GallaTra.Core.Workflow;
using GallaTra.Data.Export;
using Microsoft.Win32;

namespace GallaTra.Autocad.Wizard.Steps;

public partial class ControlloScartiStepView : UserControl, IWizardStepView
{
    private readonly RiconfinamentoWizardEngine _engine;
    /// <summary>
    /// Replaced with a new collection on every Ricalcola, so rows never outlive one computation.
    /// </summary>
    private ObservableCollection<RigaScarto> _righe = new();
    // False while the included points cannot determine a transformation, so the stored restored
    // boundary belongs to an earlier point set.
    private bool _confineAggiornato = true;

    public ControlloScartiStepView(RiconfinamentoWizardEngine engine)
    {
        InitializeComponent();
        _engine = engine;
        CmbZona.SelectedIndex = 0;
        // The report panel appears on the flows that end here without a RelazioneTecnica step: the original
        // map, the post-1988 booklet, or a case that fell back to the original map.
        var mostraRelazione = engine.Caso.Tipo == TipoRiconfinamento.MappaImpianto ||
                              engine.Caso.CadutoAFallbackImpianto ||
                              engine.Caso.Tipo == TipoRiconfinamento.FrazionamentoPost1988;
        PannelloRelazione.Visibility = mostraRelazione ? Visibility.Visible : Visibility.Collapsed;
        // This must be set before Ricalcola below, because RicalcolaConfineRipristinato uses this
        // visibility as its gate.
        PannelloConfineRipristinato.Visibility = engine.Caso.ConfineStorico.Count > 0
            ? Visibility.Visible : Visibility.Collapsed;
        Ricalcola();
    }

    private void BtnGeneraRelazione_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new SaveFileDialog {
            Filter = "Documento Word (*.docx)|*.docx",
            FileName = "Relazione_Riconfinamento_" + _engine.Caso.Particelle + ".docx"
        };
        // Cancelling the dialog returns before the button is disabled, so no UI state needs
        // restoring.
        if (dialog.ShowDialog() != true) return;

        // Prima l'estratto di disegno, poi il documento Word: in un'unica azione con la barra per
        // tutta la durata.
        BtnGeneraRelazione.IsEnabled = false;
        BarraProgressoRelazione.Visibility = Visibility.Visible;
        TxtEsitoRelazione.Text = "Esportazione dell'estratto di disegno in corso...";
        // Called after each status text change, before the long step that follows it.
        PompaMessaggiUi.Esegui();
        // The image path may be null; the report is then generated without it, and any warning is
        // appended to the success message.
        var (percorsoImmagine, avvisoImmagine) = CadEsportatoreImmagine.ProvaEsportareEstrattoRilievo(_engine);

        TxtEsitoRelazione.Text = "Generazione del documento Word in corso...";
        PompaMessaggiUi.Esegui();

        try {
            RelazioneTecnicaDocxGenerator.Genera(dialog.FileName, _engine.Caso, percorsoImmagine);
            TxtEsitoRelazione.Text = "Relazione generata: " + dialog.FileName +
                                      (avvisoImmagine != null ? "\n(" + avvisoImmagine + ")" : "");
            EsploraFile.SelezionaFile(dialog.FileName);
        } catch (System.Exception ex) {
            TxtEsitoRelazione.Text = "Errore durante la generazione: " + ex.Message +
                                      DiagnosticaAssemblyOpenXml.Descrizione();
        } finally {
            // Pulizia del file temporaneo anche se la generazione del documento è fallita.
            if (percorsoImmagine != null) {
                try { System.IO.File.Delete(percorsoImmagine); } catch { /* file temporaneo: best effort */ }
            }
            BarraProgressoRelazione.Visibility = Visibility.Collapsed;
            // Re-enabling in finally keeps the button usable after a failed generation.
            BtnGeneraRelazione.IsEnabled = true;
        }
    }

    /// <summary>
    /// Each call rebuilds every row from a fresh result, so a checkbox change discards the old rows
    /// along with their callbacks.
    /// </summary>
    private void Ricalcola()
    {
        var risultato = _engine.RicalcolaTrasformazione();
        _righe = new ObservableCollection<RigaScarto>(risultato.Scarti.Select(s => {
            var riga = new RigaScarto {
                IdPunto = s.IdPunto,
                Dx = s.Dx,
                Dy = s.Dy,
                Scarto = s.ScartoPlanimetrico,
                EOutlierSospetto = s.EOutlierSospetto,
                Incluso = s.Incluso,
            };
            // Assigned after the initializer has set Incluso, so building a row never triggers a
            // recompute. The lookup uses the historic Id, and First throws if no common point has
            // that Id.
            riga.IncludedChanged = () => {
                var punto = _engine.Caso.PuntiComuni.First(p => p.Storico.Id == riga.IdPunto);
                punto.Incluso = riga.Incluso;
                // The recursive call is bounded because the row setter ignores unchanged values.
                Ricalcola();
            };
            return riga;
        }));
        GridScarti.ItemsSource = _righe;
        TxtRiepilogo.Text = risultato.Indeterminato
            ? "Non ci sono abbastanza punti inclusi per calcolare la trasformazione (minimo 2)."
            : $"σ₀ = {risultato.Sigma0:0.000} m su {risultato.NumeroPuntiUsati} punti inclusi. " +
              "I punti segnalati come possibile anomalia hanno uno scarto superiore alla norma: togli la spunta " +
              "'Incluso' per escluderli se ritieni che il punto sia stato alterato.";
        // The tolerance table reads the Incluso flags from the case, which the callback has
        // already updated.
        RicalcolaTolleranzeDecreto();
        RicalcolaConfineRipristinato(risultato);
    }

    /// <summary>
    /// When the result is indeterminate, the stored boundary is left untouched but flagged as
    /// stale. The draw and export buttons check _confineAggiornato, so they refuse that outdated
    /// geometry.
    /// </summary>
    private void RicalcolaConfineRipristinato(RisultatoRototraslazione risultato)
    {
        if (PannelloConfineRipristinato.Visibility != Visibility.Visible) return;
        if (risultato.Indeterminato) {
            _confineAggiornato = false;
            TxtEsitoConfineRipristinato.Text =
                "Non ancora calcolabile: servono almeno 2 punti comuni inclusi nel calcolo sopra.";
            return;
        }
        _engine.CalcolaConfineRipristinato();
        _confineAggiornato = true;
        // A computation can succeed yet produce fewer than 2 vertices, for example when the
        // historic boundary has unusable vertices.
        TxtEsitoConfineRipristinato.Text = _engine.Caso.ConfineRipristinato.Count >= 2
            ? $"Confine ripristinato calcolato: {_engine.Caso.ConfineRipristinato.Count} vertici."
            : "Il confine storico non ha vertici utilizzabili.";
    }

    private void BtnDisegnaConfineRipristinato_Click(object sender, RoutedEventArgs e)
    {
        // Drawing needs at least 2 vertices, while the CSV export below accepts a single vertex.
        if (!_confineAggiornato || _engine.Caso.ConfineRipristinato.Count < 2) {
            TxtEsitoConfineRipristinato.Text = "Non c'è un confine ripristinato da disegnare.";
            return;
        }
        try {
            CadBoundaryRenderer.DisegnaConfine(_engine.Caso.ConfineRipristinato);
            TxtEsitoConfineRipristinato.Text =
                $"Confine disegnato nel disegno corrente ({_engine.Caso.ConfineRipristinato.Count} vertici).";
        } catch (System.Exception ex) {
            TxtEsitoConfineRipristinato.Text = "Errore durante il disegno: " + ex.Message;
        }
    }

    private void BtnEsportaConfineRipristinatoCsv_Click(object sender, RoutedEventArgs e)
    {
        if (!_confineAggiornato || _engine.Caso.ConfineRipristinato.Count == 0) {
            TxtEsitoConfineRipristinato.Text = "Non c'è un confine ripristinato da esportare.";
            return;
        }
        var dialog = new SaveFileDialog { Filter = "CSV (*.csv)|*.csv", FileName = "picchettamento.csv" };
        if (dialog.ShowDialog() != true) return;
        var righe = new System.Collections.Generic.List<(string, double, double)>();
        var i = 1;
        // Vertices are labelled V1, V2, … in boundary order.
        foreach (var (x, y) in _engine.Caso.ConfineRipristinato)
            righe.Add(($"V{i++}", x, y));
        try {
            PicchettamentoCsvExporter.Esporta(dialog.FileName, righe);
            TxtEsitoConfineRipristinato.Text = "Esportato in " + dialog.FileName;
        } catch (System.Exception ex) {
            TxtEsitoConfineRipristinato.Text = "Errore durante l'esportazione: " + ex.Message;
        }
    }

    private void RicalcolaTolleranzeDecreto()
    {
        // With no selection (index -1) zone 0 is used. The combo's item order must match the
        // ZonaRilievo values, because the index is cast directly.
        var zona = (ZonaRilievo)(CmbZona.SelectedIndex < 0 ? 0 : CmbZona.SelectedIndex);
        var inclusi = _engine.Caso.PuntiComuni.Where(p => p.Incluso).ToList();
        var righe = new System.Collections.Generic.List<RigaTolleranza>();
        // Every unordered pair of included points is compared, so n points give n(n-1)/2 rows, for
        // example 4 points give 6 rows. With fewer than 2 included points the grid is empty.
        for (var i = 0; i < inclusi.Count; i++) {
            for (var j = i + 1; j < inclusi.Count; j++) {
                var p1 = inclusi[i];
                var p2 = inclusi[j];
                var dStorica = Distanza(p1.Storico.X, p1.Storico.Y, p2.Storico.X, p2.Storico.Y);
                var dMisurata = Distanza(p1.Attuale.X, p1.Attuale.Y, p2.Attuale.X, p2.Attuale.Y);
                // For each pair, the historic distance is compared with the measured distance
                // under the selected zone's tolerance. The validator also returns the discrepancy
                // and the allowed tolerance for display.
                var entro = TolleranzaRilievoValidator.EntroTolleranza(dStorica, dMisurata, zona, out var scarto, out var tolleranza);
                righe.Add(new RigaTolleranza {
                    Coppia = $"{p1.Storico.Id} – {p2.Storico.Id}",
                    D = dStorica, DMisurata = dMisurata, Scarto = scarto, Tolleranza = tolleranza, EntroTolleranza = entro,
                });
            }
        }
        GridTolleranze.ItemsSource = righe;
    }

    /// <summary>
    /// Plain Euclidean distance, for example (0,0) to (3,4) gives 5.
    /// </summary>
    private static double Distanza(double x1, double y1, double x2, double y2) =>
        System.Math.Sqrt(System.Math.Pow(x2 - x1, 2) + System.Math.Pow(y2 - y1, 2));

    /// <summary>
    /// Changing the zone updates only the tolerance table; the transformation does not depend on
    /// it.
    /// </summary>
    private void CmbZona_SelectionChanged(object sender, SelectionChangedEventArgs e) =>
        RicalcolaTolleranzeDecreto();

    public bool Conferma(out IReadOnlyList<string> errori)
    {
        // Only the first list from the validator becomes the step's errors; the second is
        // discarded.
        var (ammesse, _) = CasoRiconfinamentoValidator.VerificaPerTrasformazione(_engine.Caso);
        errori = ammesse;
        return ammesse.Count == 0;
    }

    /// <summary>
    /// Grid row for one point's residual. Incluso is the only mutable value, and changing it
    /// notifies both the grid and the owning view.
    /// </summary>
    private sealed class RigaScarto : System.ComponentModel.INotifyPropertyChanged
    {
        private bool _incluso;
        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
        public System.Action? IncludedChanged;

        public required string IdPunto { get; init; }
        public double Dx { get; init; }
        public double Dy { get; init; }
        public double Scarto { get; init; }
        public bool EOutlierSospetto { get; init; }

        public bool Incluso {
            get => _incluso;
            set {
                // Skipping unchanged values prevents redundant recomputes and breaks the loop
                // through Ricalcola.
                if (_incluso == value) return;
                _incluso = value;
                PropertyChanged?.Invoke(this, new(nameof(Incluso)));
                IncludedChanged?.Invoke();
            }
        }

        /// <summary>
        /// The text properties give the grid fixed three-decimal strings.
        /// </summary>
        public string DxTesto => Dx.ToString("0.000");
        public string DyTesto => Dy.ToString("0.000");
        public string ScartoTesto => Scarto.ToString("0.000");
        /// <summary>"OK" per i punti inclusi senza anomalia, "Possibile anomalia" per i punti inclusi ma con scarto
        /// sospetto, "Escluso dall'operatore" per i punti tolti dalla spunta "Incluso".</summary>
        public string Stato => !Incluso ? "Escluso dall'operatore" : EOutlierSospetto ? "Possibile anomalia" : "OK";
    }

    /// <summary>
    /// Immutable row for one point pair in the tolerance table, with values formatted to three
    /// decimals.
    /// </summary>
    private sealed class RigaTolleranza
    {
        public required string Coppia { get; init; }
        public double D { get; init; }
        public double DMisurata { get; init; }
        public double Scarto { get; init; }
        public double Tolleranza { get; init; }
        public bool EntroTolleranza { get; init; }

        public string DTesto => D.ToString("0.000");
        public string DMisurataTesto => DMisurata.ToString("0.000");
        public string ScartoTesto => Scarto.ToString("0.000");
        public string TolleranzaTesto => Tolleranza.ToString("0.000");
        public string Esito => EntroTolleranza ? "OK" : "Fuori tolleranza";
    }
}
