/*
 * Lets the user load a raster image into the active AutoCAD drawing, pick control points on it and
 * pair each picked drawing position with real east/north coordinates, then fit a Helmert
 * roto-translation from them. The constructor restores its state from the wizard engine. Every
 * add, edit, delete, update or inclusion toggle changes the local point list and then goes through
 * Ricalcola. Ricalcola copies the list back into the engine, re-solves, rebuilds the grid rows,
 * redraws the drawing markers and updates the summary and buttons. After most changes the injected
 * save callback runs. The last solve result is what the apply and export actions use, and
 * confirming the step always succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autodesk.AutoCAD.DatabaseServices;
using GallaTra.Autocad.Services;
using GallaTra.Autocad.Wizard;
using GallaTra.Core.Models;
using GallaTra.Core.Transform;
using GallaTra.Core.Validation;
using GallaTra.Core.Workflow;
using GallaTra.Data.Export;

namespace GallaTra.Autocad.Wizard.Steps
{
    /// <summary>
    /// Passo facoltativo del wizard dedicato all'orientamento geometrico dell'immagine dell'impianto nel
    /// sistema di riferimento del disegno, tramite punti di controllo e verifica dello scarto di scala
    /// (5 per mille).
    /// </summary>
    public partial class OrientamentoImmagineImpiantoStepView : UserControl, IWizardStepView
    {
        /// <summary>
        /// Engine holding the step's persisted state (image handle, file name, world-file flag,
        /// points, counter, scale denominator, crossing distance); the view reads it on
        /// construction and writes it back on every change.
        /// </summary>
        private readonly RiconfinamentoWizardEngine _engine;
        private readonly Action _salvaOra;

        /// <summary>
        /// Working list of control points: Storico holds the position picked in the drawing,
        /// Attuale the real east/north. The Id is the key used by grid buttons, residual lookup and
        /// the marker map; with duplicate ids, edit and update touch only the first match while
        /// delete removes every match.
        /// </summary>
        private readonly List<PuntoComune> _puntiControllo = new();
        /// <summary>
        /// Null when no image is loaded or when the stored handle no longer resolves in the
        /// drawing.
        /// </summary>
        private ObjectId? _imageId;
        /// <summary>
        /// Result of the most recent solve; null before the first Ricalcola and after removal, and
        /// apply/export refuse to act while it is null or indeterminate.
        /// </summary>
        private RisultatoRototraslazione? _ultimoEsito;
        /// <summary>
        /// Id-to-marker map returned by the renderer on the last redraw, replaced on every redraw,
        /// so BtnAggiornaPunto only finds markers drawn by the latest one.
        /// </summary>
        private IReadOnlyDictionary<string, (ObjectId Cerchio, ObjectId Etichetta)> _cerchiDisegnati = new Dictionary<string, (ObjectId Cerchio, ObjectId Etichetta)>();
        /// <summary>
        /// Next numeric id offered for a new point.
        /// </summary>
        private int _contatorePunti;

        public OrientamentoImmagineImpiantoStepView(RiconfinamentoWizardEngine engine, Action salvaOra)
        {
            InitializeComponent();
            _engine = engine;
            _salvaOra = salvaOra;

            _puntiControllo.AddRange(engine.PuntiControlloImmagine);
            // A counter of 0 or less is treated as 1, so a fresh engine starts numbering at "1".
            _contatorePunti = engine.ContatorePuntiImmagine > 0 ? engine.ContatorePuntiImmagine : 1;
            // The combo texts are set before any Ricalcola call below, because Ricalcola parses
            // them back into the engine.
            CmbDenominatoreScala.Text = engine.DenominatoreScalaImmagine.ToString();
            CmbDistanzaCrocicchi.Text = engine.DistanzaCrocicchiImmagine.ToString();

            if (engine.ImmagineHandle is not null)
            {
                // Resolution can fail if the image was deleted from the drawing, leaving _imageId
                // null while saved points are kept.
                _imageId = CadImageInserter.RisolviDaHandle(engine.ImmagineHandle);
            }

            // Empty suffix when no file name is known, otherwise " (name)" appended to the status
            // messages.
            string riferimentoFile = engine.ImmagineNomeFile is null ? "" : $" ({engine.ImmagineNomeFile})";

            // Three cases: a world-file image gets points and a solve; an image or orphaned points
            // also get a solve; with neither, the points panel stays hidden.
            if (_imageId is not null && engine.ImmagineGeoreferenziataDaWorldFile)
            {
                TxtStatoImmagine.Text = $"Immagine già georeferenziata{riferimentoFile} (world file trovato al caricamento): posizionata automaticamente. Puoi comunque inserire punti di controllo per verificarla o correggerla, se necessario.";
                PannelloPunti.Visibility = Visibility.Visible;
                Ricalcola();
            }
            else if (_imageId is not null || _puntiControllo.Count > 0)
            {
                TxtStatoImmagine.Text = _imageId is not null
                    ? $"Immagine già caricata{riferimentoFile}."
                    : "L'immagine caricata in precedenza non è stata ritrovata nel disegno, ma i punti già inseriti sono stati mantenuti.";
                PannelloPunti.Visibility = Visibility.Visible;
                Ricalcola();
            }
            else
            {
                TxtStatoImmagine.Text = "Nessuna immagine caricata. Questo passo è facoltativo: puoi proseguire senza caricare nulla.";
            }

            BtnRimuoviImmagine.Visibility = _imageId is not null ? Visibility.Visible : Visibility.Collapsed;
        }

        private void BtnCaricaImmagine_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "Immagini (*.tif;*.tiff;*.jpg;*.jpeg;*.png;*.bmp)|*.tif;*.tiff;*.jpg;*.jpeg;*.png;*.bmp"
            };

            if (dialog.ShowDialog() != true)
            {
                return;
            }

            // Null means no active drawing; the out flag reports whether a world file placed the
            // image.
            ObjectId? inserita = CadImageInserter.InserisciAutoGeoreferenziata(dialog.FileName, out bool georeferenziataAutomaticamente);

            if (inserita is null)
            {
                TxtStatoImmagine.Text = "Impossibile inserire l'immagine: nessun disegno AutoCAD attivo.";
                return;
            }

            _imageId = inserita;
            // The handle is stored as a hex string, which the constructor later resolves back into
            // an ObjectId.
            _engine.ImmagineHandle = inserita.Value.Handle.Value.ToString("X");
            _engine.ImmagineNomeFile = System.IO.Path.GetFileName(dialog.FileName);
            _engine.ImmagineGeoreferenziataDaWorldFile = georeferenziataAutomaticamente;

            if (georeferenziataAutomaticamente)
            {
                TxtStatoImmagine.Text = $"Immagine georeferenziata automaticamente: {_engine.ImmagineNomeFile} (world file trovato accanto al file immagine). Posizionata nel sistema reale del disegno — puoi comunque inserire punti di controllo per verificarla.";
                PannelloPunti.Visibility = Visibility.Visible;
                Ricalcola();
            }
            else
            {
                // Without a world file there is no solve yet; the user must first add control
                // points.
                TxtStatoImmagine.Text = $"Immagine inserita: {_engine.ImmagineNomeFile}, vertice basso sinistro in (0,0), scala 1. Aggiungi ora i punti di controllo.";
                PannelloPunti.Visibility = Visibility.Visible;
            }

            BtnRimuoviImmagine.Visibility = Visibility.Visible;
            _salvaOra();
        }

        private void BtnRimuoviImmagine_Click(object sender, RoutedEventArgs e)
        {
            // The default button is No, so pressing Enter does not remove anything.
            if (MessageBox.Show(
                    "Rimuovere l'immagine dal disegno? Verranno rimossi anche gli eventuali punti di controllo già inseriti per orientarla (sono legati a questa specifica immagine). L'operazione non può essere annullata.",
                    "Conferma rimozione", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }

            if (_imageId is not null)
            {
                CadImageInserter.Rimuovi(_imageId.Value);
            }

            // Points are cleared too because their picked positions refer to the removed image.
            _imageId = null;
            _engine.ImmagineHandle = null;
            _engine.ImmagineNomeFile = null;
            _engine.ImmagineGeoreferenziataDaWorldFile = false;
            _puntiControllo.Clear();
            _contatorePunti = 1;
            _ultimoEsito = null;
            // Ricalcola is not called here, so the now-empty list must be pushed to the engine
            // explicitly.
            SincronizzaStatoConEngine();
            // Redrawing with an empty list erases every marker; size and thickness are irrelevant
            // with no points.
            _cerchiDisegnati = CadControlPointRenderer.Ridisegna(Array.Empty<(string, double, double, double, double)>(), 0, 0);
            GridPunti.ItemsSource = null;
            PannelloPunti.Visibility = Visibility.Collapsed;
            BtnRimuoviImmagine.Visibility = Visibility.Collapsed;
            TxtStatoImmagine.Text = "Immagine rimossa. Questo passo è facoltativo: puoi caricarne un'altra o proseguire senza.";
            _salvaOra();
        }

        private void BtnAggiungiPunto_Click(object sender, RoutedEventArgs e)
        {
            // Keeps asking for picks until the user cancels, so several points can be entered in
            // one go.
            while (CadPointPicker.TryPickPoint("Indica sul disegno la posizione del punto di controllo sulla mappa (clic destro o Esc per terminare)", out double xPixel, out double yPixel))
            {
                (double? estStimato, double? nordStimato) = SuggerisciCoordinate(xPixel, yPixel);

                // The dialog proposes the next counter value as id and, when available, the
                // estimated coordinates.
                var dialog = new PuntoControlloDialog(_contatorePunti.ToString(), estStimato, nordStimato)
                {
                    Owner = Window.GetWindow(this)
                };

                if (dialog.ShowDialog() == true)
                {
                    // The counter advances only on confirmation, so a cancelled dialog does not
                    // use up a number.
                    _contatorePunti++;
                    _puntiControllo.Add(new PuntoComune
                    {
                        Storico = new PuntoStorico { Id = dialog.IdPunto, X = xPixel, Y = yPixel },
                        Attuale = new PuntoRilievo { Id = dialog.IdPunto, X = dialog.Est, Y = dialog.Nord }
                    });
                    Ricalcola();
                    _salvaOra();

                    // Con esattamente 4 punti si propone di generare i punti intermedi della maglia di crocicchi.
                    if (_puntiControllo.Count == 4)
                    {
                        ProponiGenerazioneMaglia();
                    }
                }
            }
        }

        /// <summary>
        /// Stima le coordinate reali del punto appena piazzato applicando la rototraslazione calcolata
        /// sui punti già inseriti (almeno 2) e, se è nota la distanza tra i crocicchi, le arrotonda al
        /// crocicchio più vicino. Restituisce null se la stima non è possibile.
        /// </summary>
        private (double? Est, double? Nord) SuggerisciCoordinate(double xPixel, double yPixel)
        {
            if (_puntiControllo.Count < 2)
            {
                return (null, null);
            }

            // At least two points are required before solving; an indeterminate fit yields no
            // suggestion.
            RisultatoRototraslazione stima = HelmertSolver.Risolvi(_puntiControllo);

            if (stima.Indeterminato)
            {
                return (null, null);
            }

            (double xCalcolato, double yCalcolato) = stima.Parametri.Applica(xPixel, yPixel);
            double distanzaCrocicchi = _engine.DistanzaCrocicchiImmagine;

            if (distanzaCrocicchi <= 0)
            {
                return (xCalcolato, yCalcolato);
            }

            // Snaps to the nearest multiple of the crossing distance: with 100, 1234.6 gives
            // 12.346, rounded to 12, so 1200. Math.Round rounds halves to even, so 1250 gives
            // 12.5, then 12, then 1200.
            return (Math.Round(xCalcolato / distanzaCrocicchi) * distanzaCrocicchi,
                Math.Round(yCalcolato / distanzaCrocicchi) * distanzaCrocicchi);
        }

        private void BtnModificaPunto_Click(object sender, RoutedEventArgs e)
        {
            // The button Tag carries the point id bound from the grid row.
            if (sender is not Button btn || btn.Tag is not string id)
            {
                return;
            }

            PuntoComune? pc = _puntiControllo.FirstOrDefault(p => p.Storico.Id == id);

            if (pc is null)
            {
                return;
            }

            // Only east/north are edited: any id changed in the dialog is ignored, and the picked
            // position stays as it is.
            var dialog = new PuntoControlloDialog(id, pc.Attuale.X, pc.Attuale.Y)
            {
                Owner = Window.GetWindow(this)
            };

            if (dialog.ShowDialog() != true)
            {
                return;
            }

            pc.Attuale.X = dialog.Est;
            pc.Attuale.Y = dialog.Nord;
            Ricalcola();
            _salvaOra();
        }

        private void BtnEliminaPunto_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not Button btn || btn.Tag is not string id)
            {
                return;
            }

            if (MessageBox.Show(
                    $"Eliminare il punto di controllo '{id}'? Verranno rimossi anche i relativi marcatori dal disegno. L'operazione non può essere annullata.",
                    "Conferma eliminazione", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }

            // Ricalcola afterwards also redraws the markers, which removes the deleted point's
            // marker from the drawing.
            _puntiControllo.RemoveAll(p => p.Storico.Id == id);
            Ricalcola();
            _salvaOra();
        }

        private void SincronizzaStatoConEngine()
        {
            // Clearing and refilling keeps the engine list identical to the local one, including
            // removals.
            _engine.PuntiControlloImmagine.Clear();
            _engine.PuntiControlloImmagine.AddRange(_puntiControllo);
            _engine.ContatorePuntiImmagine = _contatorePunti;
        }

        // Ricalcola la rototraslazione (Helmert) sui punti inclusi e aggiorna griglia, marcatori e riepilogo.
        private void Ricalcola()
        {
            // Syncing happens before solving, so the engine holds the current points even if the
            // solve result is indeterminate.
            SincronizzaStatoConEngine();
            _ultimoEsito = HelmertSolver.Risolvi(_puntiControllo);

            // Text that does not parse becomes 0, and that 0 is also saved into the engine.
            double denominatoreScala = double.TryParse(CmbDenominatoreScala.Text, out double ds) ? ds : 0;
            _engine.DenominatoreScalaImmagine = denominatoreScala;
            _engine.DistanzaCrocicchiImmagine = double.TryParse(CmbDistanzaCrocicchi.Text, out double dc) ? dc : 0;

            var righe = _puntiControllo.Select(pc =>
            {
                // Each row finds its residual by point id among the solver's residuals.
                ScartoPunto scarto = _ultimoEsito!.Scarti.First(s => s.IdPunto == pc.Storico.Id);
                // Only the out value, the residual converted to millimetres at the map scale, is
                // used; the bool result is discarded.
                OrientamentoMappaValidator.ScartoPuntoEntroTolleranza(scarto.ScartoPlanimetrico, denominatoreScala, out double scartoPuntoMm);

                var riga = new RigaPunto
                {
                    Id = pc.Storico.Id,
                    Scarto = scarto.ScartoPlanimetrico,
                    ScartoMm = scartoPuntoMm,
                    Incluso = pc.Incluso
                };
                // The callback is assigned after the initializer has set Incluso, so building the
                // row does not trigger a recompute. A later checkbox toggle writes back to the
                // point and rebuilds all rows.
                riga.IncludedChanged = () =>
                {
                    pc.Incluso = riga.Incluso;
                    Ricalcola();
                };
                return riga;
            }).ToList();

            GridPunti.ItemsSource = righe;

            RidisegnaMarcatori();

            // With too few included points, apply and export are disabled until the fit is
            // determinate again.
            if (_ultimoEsito.Indeterminato)
            {
                TxtRiepilogoScala.Text = $"{_puntiControllo.Count(p => p.Incluso)} punti inclusi: servono almeno 2 per calcolare l'orientamento (minimo 4 consigliato dalla norma nei casi degradati, 9 in condizioni ordinarie).";
                BtnApplicaOrientamento.IsEnabled = false;
                BtnEsportaSca.IsEnabled = false;
                return;
            }

            // The out value is a fraction, so it is shown multiplied by 1000: 0.003 is displayed
            // as 3.0‰.
            bool scalaValida = OrientamentoMappaValidator.ScalaEntroTolleranza(
                denominatoreScala, _ultimoEsito.Parametri.Scala, out double scarto5Permille);

            TxtRiepilogoScala.Text = $"{_ultimoEsito.NumeroPuntiUsati} punti usati, σ₀ = {_ultimoEsito.Sigma0:0.000} m. " +
                                     $"Scarto di scala: {scarto5Permille * 1000:0.0}‰ " +
                                     (scalaValida ? "(entro la tolleranza del 5‰)." : "(FUORI tolleranza: oltre il 5‰ previsto).") +
                                     (OrientamentoMappaValidator.NumeroPuntiOttimale(_ultimoEsito.NumeroPuntiUsati) ? "" : " Nota: la norma prevede idealmente 9 punti; con un numero inferiore la verifica è su base ridotta.");

            BtnApplicaOrientamento.IsEnabled = true;
            BtnEsportaSca.IsEnabled = true;
        }

        private void RidisegnaMarcatori()
        {
            // Dimensione dei marcatori pari all'1% della dimensione maggiore dell'immagine, con un minimo di 1.
            double dimensione = 20.0;

            if (_imageId is not null)
            {
                Autodesk.AutoCAD.DatabaseServices.Extents3d? estensione = CadImageInserter.OttieniEstensione(_imageId.Value);

                if (estensione is not null)
                {
                    Autodesk.AutoCAD.DatabaseServices.Extents3d ext = estensione.Value;
                    // An image 5000 by 3000 gives 50; one 80 wide gives 0.8, raised to the minimum
                    // of 1.
                    dimensione = Math.Max(Math.Max(ext.MaxPoint.X - ext.MinPoint.X, ext.MaxPoint.Y - ext.MinPoint.Y) * 0.01, 1.0);
                }
            }

            // Border is 5% of the crossing distance with a floor of 0.5: a distance of 100 gives
            // 5, and 0 gives 0.5.
            double spessoreBordo = Math.Max(_engine.DistanzaCrocicchiImmagine * 0.05, 0.5);

            var dati = _puntiControllo.Select(pc => ((string Id, double EstPixel, double NordPixel, double XEucl, double YEucl)) (
                pc.Storico.Id, pc.Storico.X, pc.Storico.Y, pc.Attuale.X, pc.Attuale.Y)).ToList();

            // Keep the returned map so BtnAggiornaPunto can find each point's circle.
            _cerchiDisegnati = CadControlPointRenderer.Ridisegna(dati, dimensione, spessoreBordo);
        }

        private void BtnAggiornaPunto_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not Button btn || btn.Tag is not string id)
            {
                return;
            }

            PuntoComune? pc = _puntiControllo.FirstOrDefault(p => p.Storico.Id == id);

            if (pc is null)
            {
                return;
            }

            // Reads the current centre of the point's circle, so a marker dragged in the drawing
            // can be stored as the new picked position. It fails if the id is missing from the
            // last redraw or the circle can no longer be read.
            if (!_cerchiDisegnati.TryGetValue(id, out (ObjectId Cerchio, ObjectId Etichetta) oggetti) ||
                !CadControlPointRenderer.LeggiCentroCerchio(oggetti.Cerchio, out double xLetto, out double yLetto))
            {
                MessageBox.Show(
                    "Impossibile leggere la posizione del marcatore nel disegno: potrebbe essere stato cancellato, oppure il disegno si è ridisegnato da allora (es. per un'altra aggiunta/modifica). Riprova; se il problema persiste, elimina e reinserisci il punto.",
                    "Marcatore non trovato", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Only the picked side changes; the real coordinates stay as entered.
            pc.Storico.X = xLetto;
            pc.Storico.Y = yLetto;
            Ricalcola();
            _salvaOra();
        }

        // Con 4 punti inseriti: li interpreta come angoli di un rettangolo di crocicchi di passo noto e,
        // previa conferma, aggiunge alla lista i punti intermedi stimati, da verificare sul raster.
        private void ProponiGenerazioneMaglia()
        {
            // The four points are passed in list order with the known crossing distance; the
            // solver returns null or an empty list when it cannot build a grid from them.
            IReadOnlyList<CrocicchioParametrico>? generati =
                ParametricaSolver.GeneraMagliaDaAngoli(
                    _puntiControllo.Select(pc => new CrocicchioParametrico(
                        pc.Storico.X, pc.Storico.Y, pc.Attuale.X, pc.Attuale.Y)).ToList(),
                    _engine.DistanzaCrocicchiImmagine);

            if (generati is null || generati.Count == 0)
            {
                return;
            }

            if (MessageBox.Show(
                    $"I 4 punti inseriti formano un rettangolo di crocicchi (passo {_engine.DistanzaCrocicchiImmagine:0} m). " +
                    $"Generare automaticamente i {generati.Count} punti di controllo intermedi?\n\n" +
                    "Le posizioni sul disegno sono una stima (interpolazione dai 4 angoli): dopo averli generati, trascina ogni marcatore " +
                    "sul crocicchio realmente visibile sul raster e usa \"Aggiorna\" sulla riga per registrare la posizione corretta.",
                    "Genera maglia di crocicchi", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            // Generated points take consecutive ids from the counter, continuing the sequence
            // after the four corners.
            foreach (CrocicchioParametrico crocicchio in generati)
            {
                _puntiControllo.Add(new PuntoComune
                {
                    Storico = new PuntoStorico { Id = _contatorePunti.ToString(), X = crocicchio.XPixel, Y = crocicchio.YPixel },
                    Attuale = new PuntoRilievo { Id = _contatorePunti.ToString(), X = crocicchio.Est, Y = crocicchio.Nord }
                });
                _contatorePunti++;
            }

            // A single recompute and save after all generated points have been added.
            Ricalcola();
            _salvaOra();
        }

        private void BtnApplicaOrientamento_Click(object sender, RoutedEventArgs e)
        {
            // Applying needs both an image and a determinate fit.
            if (_imageId is null || _ultimoEsito is null || _ultimoEsito.Indeterminato)
            {
                TxtStatoImmagine.Text = "Carica un'immagine e aggiungi almeno 2 punti di controllo prima.";
                return;
            }

            // Moves the image using the parameters of the last solve; the returned flag drives the
            // status message.
            bool ok = CadImageOrienter.Applica(_imageId.Value, _ultimoEsito.Parametri);
            TxtStatoImmagine.Text = ok
                ? "Orientamento applicato: l'immagine è stata riposizionata nel sistema reale."
                : "Errore durante l'applicazione dell'orientamento.";

            if (ok)
            {
                // Marker layers are frozen only after a successful apply.
                CadControlPointRenderer.CongelaLayerRelativi();
            }

            _salvaOra();
        }

        private void BtnEsportaSca_Click(object sender, RoutedEventArgs e)
        {
            if (_ultimoEsito is null || _ultimoEsito.Indeterminato)
            {
                return;
            }

            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "File Scarti (*.sca)|*.sca",
                FileName = "orientamento.sca"
            };

            if (dialog.ShowDialog() != true)
            {
                return;
            }

            // The denominator is re-parsed from the combo text with the same rule as Ricalcola:
            // unparsable text gives 0.
            double denominatoreScala = double.TryParse(CmbDenominatoreScala.Text, out double ds) ? ds : 0;
            // The chosen file name without extension becomes the survey name, e.g.
            // "orientamento.sca" gives "orientamento".
            string nomeRilievo = System.IO.Path.GetFileNameWithoutExtension(dialog.FileName);
            FileScartiWriter.Scrivi(dialog.FileName, nomeRilievo, denominatoreScala, _ultimoEsito, _puntiControllo);
            TxtStatoImmagine.Text = "File Scarti esportato: " + dialog.FileName;
        }

        public bool Conferma(out IReadOnlyList<string> errori)
        {
            // The step is optional, so confirmation always succeeds with no errors.
            errori = Array.Empty<string>();
            return true;
        }

        /// <summary>
        /// Grid row for one point, showing its residual and an inclusion checkbox that is linked
        /// back to the point through IncludedChanged.
        /// </summary>
        private sealed class RigaPunto : System.ComponentModel.INotifyPropertyChanged
        {
            private bool _incluso;
            public Action? IncludedChanged { get; set; }

            public required string Id { get; init; }
            public double Scarto { get; init; }
            public double ScartoMm { get; init; }

            public bool Incluso
            {
                get => _incluso;
                set
                {
                    // Setting the same value raises nothing, so re-binding an unchanged checkbox
                    // does not start a recompute.
                    if (_incluso == value)
                    {
                        return;
                    }

                    _incluso = value;
                    PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Incluso)));
                    // The callback runs after the change notification, once the new value is
                    // stored.
                    IncludedChanged?.Invoke();
                }
            }

            /// <summary>
            /// Residual shown with three decimals, the millimetre value below with two.
            /// </summary>
            public string ScartoTesto => Scarto.ToString("0.000");
            public string ScartoMmTesto => ScartoMm.ToString("0.00");

            public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
        }
    }
}
