using System;
using System.Collections.Generic;
using System.Windows;
using GallaTra.Autocad.Services;
using GallaTra.Autocad.Wizard.Steps;
using GallaTra.Core.Persistence;
using GallaTra.Core.Workflow;
using DocumentoAcad = Autodesk.AutoCAD.ApplicationServices.Document;

namespace GallaTra.Autocad.Wizard
{
    /// <summary>
    /// Cornice del wizard guidato: mostra titolo e istruzioni dello step corrente,
    /// ospita la vista specifica dello step e offre Indietro/Avanti.
    /// </summary>
    public partial class WizardShell : System.Windows.Controls.UserControl
    {
        private RiconfinamentoWizardEngine _engine;
        private DocumentoAcad _documentoCorrente;
        /// <summary>
        /// The timer ticks on the UI thread, so saves never run alongside button handlers.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer _timerAutosalvataggio;

        public WizardShell()
        {
            InitializeComponent();

            _timerAutosalvataggio = new System.Windows.Threading.DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(5)
            };
            _timerAutosalvataggio.Tick += (_, _) => SalvaStatoCorrente();
        }

        /// <summary>
        /// Carica il caso memorizzato nel disegno dato (oppure un caso vuoto se non ce n'è uno)
        /// e mostra lo step corrente.
        /// </summary>
        public void CaricaPerDocumento(DocumentoAcad doc)
        {
            // Set before the null check, so a null document also stops later autosaves, which skip
            // when there is no current document.
            _documentoCorrente = doc;

            if (doc == null)
            {
                _engine = NuovoEngine();
                MostraStepCorrente();
                return;
            }

            string contenuto = CasoPersistenceService.Carica(doc);
            // A null content means the drawing holds no saved case, and an empty one is started
            // instead.
            _engine = contenuto != null
                ? CasoRiconfinamentoJsonSerializer.Deserializza(contenuto)
                : NuovoEngine();

            // Riallinea lo step corrente ai dati ripristinati.
            _engine.AllineaDopoRipristino();

            MostraStepCorrente();
            // The timer starts only once a real document is loaded. Calling Start again while it
            // is already running leaves it running.
            _timerAutosalvataggio.Start();
        }

        /// <summary>
        /// Serializza lo stato corrente e lo memorizza nel documento indicato. Usato sia
        /// dall'autosalvataggio sul documento corrente sia dalla palette quando un documento
        /// sta per perdere il contesto attivo.
        /// </summary>
        public void SalvaStatoSulDocumento(DocumentoAcad doc)
        {
            if (_engine == null)
                return;

            try
            {
                string json = CasoRiconfinamentoJsonSerializer.Serializza(_engine);
                CasoPersistenceService.Salva(doc, json);
            }
            catch
            {
                // Una lettura/scrittura fallita non deve bloccare il lavoro dell'utente.
            }
        }

        private void SalvaStatoCorrente()
        {
            if (_documentoCorrente == null)
                return;
            SalvaStatoSulDocumento(_documentoCorrente);
        }

        /// <summary>
        /// Forza il salvataggio immediato, da invocare dopo un evento significativo
        /// senza attendere il timer.
        /// </summary>
        public void SalvaOra()
        {
            SalvaStatoCorrente();
        }

        /// <summary>Da chiamare alla chiusura della palette, per fermare l'autosalvataggio.</summary>
        public void Ferma()
        {
            _timerAutosalvataggio.Stop();
        }

        private RiconfinamentoWizardEngine NuovoEngine()
        {
            var caso = new GallaTra.Core.Models.CasoRiconfinamento
            {
                Committente = string.Empty,
                Particelle = string.Empty,
                Tipo = GallaTra.Core.Enums.TipoRiconfinamento.FrazionamentoPost1988
            };
            return new RiconfinamentoWizardEngine(caso);
        }

        private void MostraStepCorrente()
        {
            if (_engine == null)
                return;

            WizardStep step = _engine.StepCorrente;

            var testi = GallaTra.Core.Workflow.WizardStepText.Testi;
            // The indexer throws if a step has no text entry, so every WizardStep value needs one
            // in Testi.
            var (titolo, istruzioni) = testi[step];
            TitoloStep.Text = titolo;
            IstruzioniStep.Text = istruzioni;
            // SalvaOra is passed in so a step view can save at once after a significant edit.
            ContenutoStep.Content = StepViewFactory.Crea(step, _engine, SalvaOra);

            var sequenza = _engine.SequenzaCorrente();
            // Back is disabled on the first step of the current sequence and whenever the sequence
            // is empty.
            BtnIndietro.IsEnabled = sequenza.Count > 0 && sequenza[0] != step;

            // This step is checked before the last-step test, so Next stays disabled on it even if
            // it ends the sequence.
            // WizardStep.InformazioneCuscinetti non esiste nel Core (055): finché non vi è aggiunto,
            // il controllo resta fuori.
            //if (step == WizardStep.InformazioneCuscinetti)
            //{
            //    BtnAvanti.Content = "Avanti";
            //    BtnAvanti.IsEnabled = false;
            //    return;
            //}

            if (EUltimoStepDellaSequenza(sequenza, step))
            {
                BtnAvanti.Content = "Chiudi";
                BtnAvanti.IsEnabled = true;
                return;
            }

            // RelazioneTecnica only gets a different label; pressing it still goes through the
            // normal Conferma and advance path.
            BtnAvanti.Content = step == WizardStep.RelazioneTecnica ? "Concludi pratica" : "Avanti";
            BtnAvanti.IsEnabled = true;
        }

        private static bool EUltimoStepDellaSequenza(IReadOnlyList<WizardStep> sequenza, WizardStep step)
        {
            return sequenza.Count > 0 && sequenza[sequenza.Count - 1] == step;
        }

        private void BtnIndietro_Click(object sender, RoutedEventArgs e)
        {
            _engine?.TornaAlloStepPrecedente();
            MostraStepCorrente();
            SalvaStatoCorrente();
        }

        private void BtnAvanti_Click(object sender, RoutedEventArgs e)
        {
            if (_engine == null)
                return;

            // On the last step, Next acts as Close: it saves, then asks the palette to hide
            // without calling Conferma.
            if (EUltimoStepDellaSequenza(_engine.SequenzaCorrente(), _engine.StepCorrente))
            {
                SalvaStatoCorrente();
                RichiestaChiusura?.Invoke();
                return;
            }

            // Se la vista dello step respinge la conferma, resta sullo step e mostra gli ostacoli.
            if (ContenutoStep.Content is IWizardStepView vista &&
                !vista.Conferma(out IReadOnlyList<string> ostacoli))
            {
                System.Windows.MessageBox.Show(
                    string.Join("\n", ostacoli),
                    "Controlla prima di proseguire",
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }

            _engine.VaiAlProssimoStep();
            MostraStepCorrente();
            // Saving happens after the move, so the stored case already records the new current
            // step.
            SalvaStatoCorrente();
        }

        public event Action RichiestaChiusura;
    }
}
