using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GallaTra.Autocad.Services;
using GallaTra.Core.Validation;
using GallaTra.Core.Workflow;
using GallaTra.Data.Export;
using Microsoft.Win32;

namespace GallaTra.Autocad.Wizard.Steps;

/// <summary>
/// Presentazione del confine ripristinato (dove sarebbe stato il confine all'impianto, ricostruito
/// dalla relazione di confini), prima di generare la relazione tecnica.
/// </summary>
public partial class ConfineRipristinatoStepView : UserControl, IWizardStepView
{
    /// <summary>
    /// Wizard step that computes the restored boundary once, in the constructor; the buttons only
    /// draw or export that result.
    /// </summary>
    private readonly RiconfinamentoWizardEngine _engine;

    public ConfineRipristinatoStepView(RiconfinamentoWizardEngine engine)
    {
        InitializeComponent();
        _engine = engine;

        // Validation runs before computing so an incomplete case never reaches
        // CalcolaConfineRipristinato; on failure a boundary computed earlier is cleared, so
        // Conferma, the drawing and the export never use it.
        var errori = CasoRiconfinamentoValidator.VerificaPerConfineRipristinato(engine.Caso);
        if (errori.Count > 0) {
            engine.Caso.ConfineRipristinato.Clear();
            TxtEsito.Text = "Impossibile calcolare il confine: " + string.Join(" ", errori);
            return;
        }

        engine.CalcolaConfineRipristinato();
        TxtEsito.Text = $"Confine ripristinato calcolato: {engine.Caso.ConfineRipristinato.Count} vertici. " +
                        "Confrontalo con lo stato dei luoghi prima di generare la relazione.";
    }

    private void BtnDisegna_Click(object sender, RoutedEventArgs e)
    {
        try {
            CadBoundaryRenderer.DisegnaConfine(_engine.Caso.ConfineRipristinato);
        } catch (Exception ex) {
            TxtEsito.Text = "Errore durante il disegno: " + ex.Message;
        }
    }

    private void BtnEsportaCsv_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new SaveFileDialog { Filter = "CSV (*.csv)|*.csv", FileName = "picchettamento.csv" };
        if (dialog.ShowDialog() != true) return;
        var righe = new List<(string, double, double)>();
        var i = 1;
        // Vertices are numbered from 1 in list order, e.g. three vertices become V1, V2, V3 in the
        // CSV.
        foreach (var (x, y) in _engine.Caso.ConfineRipristinato)
            righe.Add(($"V{i++}", x, y));
        try {
            PicchettamentoCsvExporter.Esporta(dialog.FileName, righe);
            TxtEsito.Text = "Esportato in " + dialog.FileName;
        } catch (Exception ex) {
            TxtEsito.Text = "Errore durante l'esportazione: " + ex.Message;
        }
    }

    public bool Conferma(out IReadOnlyList<string> errori)
    {
        errori = Array.Empty<string>();
        // The step can be confirmed only when at least one vertex exists; no error text is
        // returned, so the wizard gets false with an empty list.
        return _engine.Caso.ConfineRipristinato.Count > 0;
    }
}
