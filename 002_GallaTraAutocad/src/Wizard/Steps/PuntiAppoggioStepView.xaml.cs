using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GallaTra.Autocad.Services;
using GallaTra.Core.Enums;
using GallaTra.Core.Models;
using GallaTra.Core.Workflow;
using Autodesk.AutoCAD.DatabaseServices;

namespace GallaTra.Autocad.Wizard.Steps
{
    /// <summary>
    /// Step opzionale “Punti di appoggio”: l’utente può indicare punti sul disegno
    /// (o inserirli per coordinate) a integrazione dei PF già presenti; i cerchietti marcatori
    /// vengono ridisegnati ad ogni aggiornamento dell'elenco.
    /// </summary>
    public partial class PuntiAppoggioStepView : System.Windows.Controls.UserControl, IWizardStepView
    {
        private readonly RiconfinamentoWizardEngine _engine;
        private readonly System.Action _salvaOra;

        /// <summary>Id del punto → ObjectId del cerchietto marcatore nel disegno (registro esplicito
        /// dei marcatori effettivamente disegnati; vedi <see cref="CadAppoggioRenderer.Ridisegna"/>).</summary>
        private IReadOnlyDictionary<string, ObjectId> _cerchiDisegnati = new Dictionary<string, ObjectId>();

        public PuntiAppoggioStepView(RiconfinamentoWizardEngine engine, System.Action salvaOra)
        {
            InitializeComponent();
            _engine = engine;
            _salvaOra = salvaOra;
            Aggiorna();
        }

        private void BtnAggiungiPunto_Click(object sender, RoutedEventArgs e)
        {
            // A counter of 0 (never set) starts the numbering at PA1; the suggested id is only a
            // proposal, the user may type another.
            int prossimo = _engine.ContatorePuntiAppoggio > 0 ? _engine.ContatorePuntiAppoggio : 1;
            // Keeps picking until the user ends the pick with right click or Esc, so several
            // points can be added in one session.
            while (true)
            {
                if (!CadPointPicker.TryPickPoint(
                        "Indica sul disegno il punto di appoggio (clic destro o Esc per terminare)", out double x, out double y))
                {
                    break;
                }

                var dlg = new PuntoAppoggioDialog($"PA{prossimo}", x, y, null) { Owner = Window.GetWindow(this) };
                if (dlg.ShowDialog() != true)
                {
                    // A cancelled dialog discards only this point: the counter does not advance
                    // and picking resumes.
                    continue;
                }
                // Advances per accepted point even if the user typed a different id, so the next
                // suggestion never reuses this number.
                prossimo++;
                _engine.Caso.PuntiStorici.Add(new PuntoStorico
                {
                    Id = dlg.IdPunto,
                    X = dlg.X,
                    Y = dlg.Y,
                    Z = dlg.Quota,
                    Descrizione = dlg.Descrizione,
                    Codice = dlg.Codice,
                    FonteOrigine = TipoRiconfinamento.WizardPuntiAppoggio
                });
                _engine.ContatorePuntiAppoggio = prossimo;
                // Saved after every point, so ending the loop later loses nothing already
                // accepted.
                Aggiorna();
                _salvaOra();
            }
        }

        private void BtnInserisciManualmente_Click(object sender, RoutedEventArgs e)
        {
            int prossimo = _engine.ContatorePuntiAppoggio > 0 ? _engine.ContatorePuntiAppoggio : 1;
            var dlg = new PuntoAppoggioDialog($"PA{prossimo}") { Owner = Window.GetWindow(this) };
            if (dlg.ShowDialog() != true)
            {
                return;
            }

            _engine.Caso.PuntiStorici.Add(new PuntoStorico
            {
                Id = dlg.IdPunto,
                X = dlg.X,
                Y = dlg.Y,
                Z = dlg.Quota,
                Descrizione = dlg.Descrizione,
                Codice = dlg.Codice,
                FonteOrigine = TipoRiconfinamento.WizardPuntiAppoggio
            });
            // Same rule as picking: the counter advances only after a confirmed dialog. Unlike the
            // edit path, ids added here are not checked for the PA prefix or for duplicates.
            _engine.ContatorePuntiAppoggio = prossimo + 1;
            Aggiorna();
            _salvaOra();
        }

        /// <summary>
        /// Modifica id/coordinate/quota/metadati di un punto di appoggio già inserito (strumento di
        /// avanzamento: il registro è lo stesso di <see cref="CadPfMatcher"/> e del mapping, quindi un
        /// refuso corretto qui resta effettivo per revisione e report). L'id nuovo non deve confliggere
        /// con altri punti: col rename vale lo stesso requisito di univocità del registro.
        /// </summary>
        private void BtnModificaPunto_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as System.Windows.FrameworkElement)?.Tag is not string id)
            {
                return;
            }
            PuntoStorico? punto = _engine.Caso.PuntiStorici.FirstOrDefault(p => p.Id == id);
            if (punto == null)
            {
                return;
            }

            var dlg = new PuntoAppoggioDialog(id, punto.X, punto.Y, punto.Z, punto.Descrizione, punto.Codice)
            {
                Owner = Window.GetWindow(this)
            };
            if (dlg.ShowDialog() != true)
            {
                return;
            }

            string nuovoId = dlg.IdPunto;
            // Validazioni PRIMA di toccare il registro: se falliscono non si è mutato nulla in memoria.
            if (!nuovoId.StartsWith("PA", StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show(
                    "L'identificativo di un punto di appoggio deve iniziare con \"PA\"." + System.Environment.NewLine + Messaggi.ModificheNonApplicate,
                    "Identificativo non valido", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // A case-only rename of the same point (pa3 to PA3) skips the duplicate check, while
            // the check itself compares ids exactly, case included.
            if (!string.Equals(nuovoId, id, StringComparison.OrdinalIgnoreCase)
                && _engine.Caso.PuntiStorici.Any(altro => altro.Id == nuovoId))
            {
                MessageBox.Show(
                    $"Esiste già un punto con identificativo '{nuovoId}'." + System.Environment.NewLine + Messaggi.ModificheNonApplicate,
                    "Identificativo non valido", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Coordinates are compared with exact double equality; the dialog writes them in full,
            // so unchanged values read back equal.
            if (string.Equals(nuovoId, id, StringComparison.OrdinalIgnoreCase)
                && punto.X == dlg.X && punto.Y == dlg.Y && punto.Z == dlg.Quota
                && punto.Descrizione == dlg.Descrizione && punto.Codice == dlg.Codice)
            {
                return; // nulla cambiato: niente scrittura di etichetta/parametri sul drawing
            }

            // The id is changed in place on the shared record, so every holder of this
            // PuntoStorico sees the rename.
            punto.Id = nuovoId;
            punto.X = dlg.X;
            punto.Y = dlg.Y;
            punto.Z = dlg.Quota;
            punto.Descrizione = dlg.Descrizione;
            punto.Codice = dlg.Codice;
            Aggiorna();
            _salvaOra();
        }

        /// <summary>
        /// Elimina dal wizard un punto di appoggio aggiunto per errore (non-distruttivo per il
        /// drawing contract) sia al registro sia dal disco, sincronizzando il disegno: oltre a
        /// rimuovere il punto dal registro va rimosso anche il relativo marcatore circolare (non è
        /// una xref/blocco, quindi sarebbe rimasto visibile fino al salvataggio successivo).
        /// Richiede conferma esplicita, coerente col resto dell'app.
        /// </summary>
        private void BtnEliminaPunto_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as System.Windows.FrameworkElement)?.Tag is not string id)
            {
                return;
            }
            var conferma = MessageBox.Show(
                $"Eliminare il punto di appoggio '{id}'? Verrà rimosso anche il relativo marcatore dal disegno." + System.Environment.NewLine + Messaggi.AzioneIrreversibile,
                "Conferma eliminazione", MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (conferma != MessageBoxResult.Yes)
            {
                return;
            }
            // Removes every record with this exact id, including duplicates added by the manual
            // path; Aggiorna then redraws so the marker disappears too.
            _engine.Caso.PuntiStorici.RemoveAll(p => p.Id == id);
            Aggiorna();
            _salvaOra();
        }

        private void Aggiorna()
        {
            // Only PA-prefixed records (case-insensitive) belong to this step; other historic
            // points stay in the registry but are neither listed nor drawn here.
            var appoggi = _engine.Caso.PuntiStorici
                .Where(p => p.Id.StartsWith("PA", StringComparison.OrdinalIgnoreCase))
                .ToList();
            GridPuntiAppoggio.ItemsSource = appoggi.Select(p => new RigaAppoggio
            {
                Id = p.Id,
                X = p.X,
                Y = p.Y,
                Quota = p.Z,
                Descrizione = p.Descrizione,
                Codice = p.Codice
            }).ToList();
            TxtRiepilogo.Text = $"{appoggi.Count} punti di appoggio inseriti.";

            // Ridisegna anche i cerchietti (idempotente per id) e cattura gli ObjectId dei marcatori.
            _cerchiDisegnati = CadAppoggioRenderer.Ridisegna(
                appoggi.Select(p => (p.Id, p.X, p.Y)).ToList(), RaggioMarcatori());
        }

        /// <summary>Aggiorna le coordinate del punto leggendo la posizione attuale del suo marcatore circolare nel disegno.</summary>
        private void BtnAggiornaPunto_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as System.Windows.FrameworkElement)?.Tag is not string id)
            {
                return;
            }
            var punto = _engine.Caso.PuntiStorici.FirstOrDefault(p => p.Id == id);
            if (punto == null)
            {
                return;
            }
            // Both a missing registry entry and an unreadable circle end here, leaving the point
            // unchanged.
            if (!_cerchiDisegnati.TryGetValue(id, out ObjectId cerchio)
                || !CadAppoggioRenderer.LeggiCentroCerchio(cerchio, out double x, out double y))
            {
                MessageBox.Show(
                    "Impossibile leggere la posizione del marcatore nel disegno: potrebbe essere stato" +
                    " cancellato, oppure il disegno si è ridisegnato da allora (es. per un'altra aggiunta/modifica)." +
                    " Riprova; se il problema persiste, elimina e reinserisci il punto." + System.Environment.NewLine + Messaggi.ModificheNonApplicate,
                    "Marcatore non trovato", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Only X and Y come from the marker; the elevation Z is kept as it was.
            punto.X = x;
            punto.Y = y;
            Aggiorna();
            _salvaOra();
        }

        /// <summary>
        /// The radius is 5% of DistanzaCrocicchiImmagine, at least 0.5: a distance of 20 gives 1.0,
        /// a distance of 4 gives 0.5.
        /// </summary>
        private double RaggioMarcatori()
            => System.Math.Max(_engine.DistanzaCrocicchiImmagine * 0.05, 0.5);

        private void GridPuntiAppoggio_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (GridPuntiAppoggio.SelectedItem is RigaAppoggio riga)
            {
                // The zoom window is ten marker radii, so it scales with the marker size: radius
                // 1.0 gives 10.
                CadImageInserter.ZoomSuPunto(riga.X, riga.Y, RaggioMarcatori() * 10);
            }
        }

        /// <summary>
        /// The step is optional: it always confirms, with no errors, whatever the number of points.
        /// </summary>
        public bool Conferma(out System.Collections.Generic.IReadOnlyList<string> errori)
        {
            errori = System.Array.Empty<string>();
            return true;
        }

        private class RigaAppoggio
        {
            public required string Id { get; init; }
            public double X { get; init; }
            public double Y { get; init; }
            public double? Quota { get; init; }
            public string? Descrizione { get; init; }
            public string? Codice { get; init; }

            // Formattati in stringa per la griglia.
            public string XTesto => X.ToString("0.000");
            public string YTesto => Y.ToString("0.000");
            /// <summary>
            /// A missing elevation shows a dash rather than an empty cell or zero.
            /// </summary>
            public string QuotaTesto => Quota?.ToString("0.00") ?? "—";
        }
    }
}
