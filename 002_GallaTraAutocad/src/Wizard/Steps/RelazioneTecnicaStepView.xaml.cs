using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GallaTra.Autocad.Services;
using GallaTra.Core.Workflow;
using GallaTra.Data.Export;
using Microsoft.Win32;

namespace GallaTra.Autocad.Wizard.Steps;

/// <summary>
/// Generazione della relazione tecnica (documento Word con l'estratto di disegno), come nel pannello
/// relazione del controllo scarti; la pratica si conclude solo dopo averla generata.
/// </summary>
public partial class RelazioneTecnicaStepView : UserControl, IWizardStepView
{
    private readonly RiconfinamentoWizardEngine _engine;
    private bool _generata;

    public RelazioneTecnicaStepView(RiconfinamentoWizardEngine engine)
    {
        InitializeComponent();
        _engine = engine;
    }

    private void BtnGeneraRelazione_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new SaveFileDialog {
            Filter = "Documento Word (*.docx)|*.docx",
            FileName = "Relazione_Riconfinamento_" + _engine.Caso.Particelle + ".docx"
        };
        if (dialog.ShowDialog() != true) return;

        BtnGeneraRelazione.IsEnabled = false;
        BarraProgressoRelazione.Visibility = Visibility.Visible;
        TxtEsitoRelazione.Text = "Esportazione dell'estratto di disegno in corso...";
        PompaMessaggiUi.Esegui();
        var (percorsoImmagine, avvisoImmagine) = CadEsportatoreImmagine.ProvaEsportareEstrattoRilievo(_engine);

        TxtEsitoRelazione.Text = "Generazione del documento Word in corso...";
        PompaMessaggiUi.Esegui();

        try {
            RelazioneTecnicaDocxGenerator.Genera(dialog.FileName, _engine.Caso, percorsoImmagine);
            _generata = true;
            TxtEsitoRelazione.Text = "Relazione generata: " + dialog.FileName +
                                      (avvisoImmagine != null ? "\n(" + avvisoImmagine + ")" : "");
            EsploraFile.SelezionaFile(dialog.FileName);
        } catch (System.Exception ex) {
            TxtEsitoRelazione.Text = "Errore durante la generazione: " + ex.Message +
                                      DiagnosticaAssemblyOpenXml.Descrizione();
        } finally {
            if (percorsoImmagine != null) {
                try { System.IO.File.Delete(percorsoImmagine); } catch { /* file temporaneo: best effort */ }
            }
            BarraProgressoRelazione.Visibility = Visibility.Collapsed;
            BtnGeneraRelazione.IsEnabled = true;
        }
    }

    public bool Conferma(out IReadOnlyList<string> errori)
    {
        var err = new List<string>();
        if (!_generata)
            err.Add("Genera prima la relazione tecnica.");
        errori = err;
        return err.Count == 0;
    }
}
