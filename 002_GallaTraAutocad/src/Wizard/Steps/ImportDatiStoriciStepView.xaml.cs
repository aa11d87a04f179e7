/*
 * Collects the historical data for a boundary re-establishment case, in one of two modes fixed at
 * construction. For pre-1988 fractionations that have not fallen back to the original mapping, the
 * user types a benchmark and a list of linear measurements, and Conferma parses them into the
 * engine. Otherwise the user browses for a file, and an importer chosen by case type fills
 * _risultatoImport. That result feeds the point list, whose double-click zooms the AutoCAD view;
 * it also feeds the draw button and the merge into the case. Conferma is the only method that
 * writes to the engine's case.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GallaTra.Autocad.Services;
using GallaTra.Core.Enums;
using GallaTra.Core.Models;
using GallaTra.Core.Workflow;
using GallaTra.Data.Importers;

namespace GallaTra.Autocad.Wizard.Steps;

public partial class ImportDatiStoriciStepView : UserControl, IWizardStepView
{
    /// <summary>
    /// Shared wizard engine: its Caso is read to choose the mode and the file type, and is written
    /// only by Conferma.
    /// </summary>
    private readonly RiconfinamentoWizardEngine _engine;
    /// <summary>
    /// Last successful import; null before any import and after a failed one, which Conferma treats
    /// the same as having no file.
    /// </summary>
    private StoricoImportResult? _risultatoImport;
    /// <summary>
    /// Computed once in the constructor, so later changes to the case type do not switch panels.
    /// </summary>
    private readonly bool _modalitaAnte1988;

    /// <summary>Riga della lista punti importati: mostra id + coordinate, ma conserva le coordinate per poter zoomare.</summary>
    private sealed class RigaPuntoImportato
    {
        public required string Id { get; init; }
        public double X { get; init; }
        public double Y { get; init; }
        public required string Testo { get; init; }
        public override string ToString() => Testo;
    }

    public ImportDatiStoriciStepView(RiconfinamentoWizardEngine engine)
    {
        InitializeComponent();
        _engine = engine;
        // Both conditions are needed: a pre-1988 case with CadutoAFallbackImpianto set gets the
        // file panel and then the mapping CSV importer, like any other non-post-1988 type.
        _modalitaAnte1988 = engine.Caso.Tipo == TipoRiconfinamento.FrazionamentoAnte1988
                            && !engine.Caso.CadutoAFallbackImpianto;

        if (_modalitaAnte1988)
        {
            PannelloAnte1988.Visibility = Visibility.Visible;
        }
        else
        {
            PannelloFile.Visibility = Visibility.Visible;
            // Only post-1988 cases must have a file; every other type in file mode is labelled
            // optional, matching Conferma, which accepts a missing file unless the type is
            // FrazionamentoPost1988.
            if (_engine.Caso.Tipo != TipoRiconfinamento.FrazionamentoPost1988)
            {
                TxtTitoloFile.Text = "File dati storici (facoltativo)";
                TxtNotaFacoltativo.Visibility = Visibility.Visible;
            }
        }
    }

    private void BtnSfoglia_Click(object sender, RoutedEventArgs e)
    {
        var dlg = new Microsoft.Win32.OpenFileDialog
        {
            Filter = _engine.Caso.Tipo == TipoRiconfinamento.FrazionamentoPost1988
                ? "Libretto delle Misure (*.dat;*.txt;*.pdf)|*.dat;*.txt;*.pdf"
                : "Mappa d'impianto (*.csv)|*.csv"
        };
        // ShowDialog returns a nullable bool; a cancelled dialog leaves the previous path and
        // import untouched.
        if (dlg.ShowDialog() != true) return;
        TxtPercorsoFile.Text = dlg.FileName;

        // Same type test as the filter: post-1988 reads a measurement booklet, every other type a
        // mapping CSV.
        IStoricoImporter importer = _engine.Caso.Tipo == TipoRiconfinamento.FrazionamentoPost1988
            ? new LibrettoMisurePost1988Importer()
            : (IStoricoImporter)new MappaImpiantoImporter();

        try
        {
            _risultatoImport = importer.Importa(dlg.FileName);
            TxtEsitoImport.Text =
                $"Importati {_risultatoImport.Punti.Count} punti, {_risultatoImport.SegmentiConfine.Count} segmenti di confine.";
            // Rows are sorted by Id; a point with a NumeroPF also shows a PF note with its
            // reliability code, or "?" when that code is null.
            ListPunti.ItemsSource = _risultatoImport.Punti
                .OrderBy(p => p.Id)
                .Select(p => new RigaPuntoImportato
                {
                    Id = p.Id,
                    X = p.X,
                    Y = p.Y,
                    Testo = p.NumeroPF is null
                        ? $"{p.Id}   X={p.X:0.000}  Y={p.Y:0.000}  Z={p.Z:0.000}"
                        : $"{p.Id}   X={p.X:0.000}  Y={p.Y:0.000}  Z={p.Z:0.000}  (PF, attendibilità {p.CodiceAttendibilita?.ToString() ?? "?"})"
                })
                .ToList();
            // Drawing is enabled only when the import produced at least one point, so an empty
            // file shows a zero count and leaves the button disabled.
            BtnDisegna.IsEnabled = _risultatoImport.Punti.Count > 0;
        }
        catch (System.Exception ex)
        {
            // Any importer exception also discards the previous result, so a failed re-import
            // leaves no stale points for drawing or for Conferma.
            TxtEsitoImport.Text = "Errore durante l'importazione: " + ex.Message;
            _risultatoImport = null;
            ListPunti.ItemsSource = null;
            BtnDisegna.IsEnabled = false;
        }
    }

    /// <summary>
    /// Sposta la vista AutoCAD sul punto selezionato nella lista.
    /// </summary>
    private void ListPunti_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        // Double-clicks with no selected row are ignored; the zoom uses the X and Y kept on the
        // row, not the displayed text.
        if (ListPunti.SelectedItem is not RigaPuntoImportato riga) return;
        CadImageInserter.ZoomSuPunto(riga.X, riga.Y, 5.0);
    }

    private void BtnDisegna_Click(object sender, RoutedEventArgs e)
    {
        if (_risultatoImport is null) return;
        try
        {
            CadLibrettoStoricoRenderer.Disegna(_risultatoImport.Punti, _risultatoImport.SegmentiConfine);
        }
        catch (System.Exception ex)
        {
            // A drawing error only updates the message; the import result is kept, so the user can
            // retry.
            TxtEsitoImport.Text = "Errore durante il disegno: " + ex.Message;
        }
    }

    /// <summary>
    /// Validates the step and writes its data to the engine; every false return happens before the
    /// case is modified and carries exactly one message.
    /// </summary>
    public bool Conferma(out IReadOnlyList<string> errori)
    {
        var err = new List<string>();

        if (_modalitaAnte1988)
        {
            // All three benchmark fields are required; a blank id, or coordinates that
            // double.TryParse rejects under the current culture, stops here.
            if (string.IsNullOrWhiteSpace(TxtCaposaldoId.Text) ||
                !double.TryParse(TxtCaposaldoX.Text, out double cx) ||
                !double.TryParse(TxtCaposaldoY.Text, out double cy))
            {
                err.Add("Indica il caposaldo con le sue coordinate rilevate oggi.");
                errori = err; return false;
            }
            var caposaldo = new PuntoStorico
            {
                Id = TxtCaposaldoId.Text.Trim(),
                X = cx,
                Y = cy,
                FonteOrigine = TipoRiconfinamento.FrazionamentoAnte1988,
                Confermato = false
            };

            var misure = new List<MisuraLineare>();
            // Each non-empty line is read as id;distance;azimuth. Lines with fewer than two fields
            // or an unparsable distance are skipped silently, and a third field that does not
            // parse gives a null azimuth. For example, "12;35.4" adds (12, 35.4, null), while
            // "12;abc;10" is dropped.
            foreach (string riga in TxtMisure.Text.Split('\n', System.StringSplitOptions.RemoveEmptyEntries))
            {
                var campi = riga.Split(';');
                if (campi.Length >= 2 && double.TryParse(campi[1], out double dist))
                {
                    double? az = campi.Length >= 3 && double.TryParse(campi[2], out double a) ? a : null;
                    misure.Add(new MisuraLineare(campi[0].Trim(), dist, az));
                }
            }
            // Checked after filtering, so text made only of malformed lines fails here.
            if (misure.Count == 0)
            {
                err.Add("Inserisci almeno una misura valida (formato: id;distanza;azimut).");
                errori = err; return false;
            }

            // Replaces all historical points, including "PA" ones, with the single benchmark, and
            // replaces the measurement list rather than appending, so confirming again does not
            // accumulate entries.
            _engine.Caso.PuntiStorici.Clear();
            _engine.Caso.PuntiStorici.Add(caposaldo);
            _engine.CaposaldoAnte1988 = caposaldo;
            _engine.MisureAnte1988.Clear();
            _engine.MisureAnte1988.AddRange(misure);

            errori = err;
            return true;
        }

        bool ufficiale = _engine.Caso.Tipo == TipoRiconfinamento.FrazionamentoPost1988;

        // An import with zero points counts as no file.
        bool senzaFile = _risultatoImport is null || _risultatoImport.Punti.Count == 0;
        if (senzaFile)
        {
            if (ufficiale)
            {
                err.Add("Importa prima un file di dati storici valido.");
                errori = err; return false;
            }

            // Optional-file path: imported points and the boundary from an earlier confirmation
            // are dropped, and only "PA" points are kept.
            RimuoviPuntiNonDiAppoggio();
            _engine.Caso.ConfineStorico.Clear();
            errori = err;
            return true;
        }

        // Only "PA" points whose ids are not in this import survive from earlier confirmations; the
        // new import is then appended, so confirming twice does not duplicate imported points.
        RimuoviPuntiNonDiAppoggio();
        _engine.Caso.PuntiStorici.RemoveAll(p => _risultatoImport!.Punti.Any(n => n.Id == p.Id));

        _engine.Caso.PuntiStorici.AddRange(_risultatoImport!.Punti);

        _engine.Caso.ConfineStorico.Clear();
        // Only red segments become boundary pairs, and a segment is skipped when either endpoint
        // id is missing from this import; if ids repeat, FirstOrDefault takes the first match.
        foreach (var seg in _risultatoImport.SegmentiConfine.Where(s => s.Colore == ColoreSegmentoStorico.Rosso))
        {
            var a = _risultatoImport.Punti.FirstOrDefault(p => p.Id == seg.DaId);
            var b = _risultatoImport.Punti.FirstOrDefault(p => p.Id == seg.AId);
            if (a is not null && b is not null)
                _engine.Caso.ConfineStorico.Add((a, b));
        }

        errori = err; return true;
    }

    /// <summary>
    /// Rimuove i punti storici il cui id non inizia per "PA".
    /// </summary>
    private void RimuoviPuntiNonDiAppoggio()
    {
        // Case-insensitive, so ids starting with "pa" or "Pa" are kept as well.
        _engine.Caso.PuntiStorici.RemoveAll(p =>
            !p.Id.StartsWith("PA", System.StringComparison.OrdinalIgnoreCase));
    }
}
