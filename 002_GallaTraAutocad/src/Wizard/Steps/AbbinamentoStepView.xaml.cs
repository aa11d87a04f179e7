/*
 * Lets the user pair historical or support points with surveyed points, and shows how well each
 * pair fits. The constructor keeps only the stored pairs whose two points still exist in the case;
 * if none are left, it matches the points by id automatically. Every edit goes through Aggiorna:
 * automatic matching, a manual pair, a removal or ticking the Incluso box. Aggiorna rebuilds both
 * free-point lists and the pair grid, runs HelmertSolver for residuals and σ₀, copies the pairs
 * back into the case and calls the save callback. Selecting a list item zooms AutoCAD on it, and
 * picking in the drawing selects the nearest free point.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GallaTra.Autocad.Services;
using GallaTra.Core.Integrazione;
using GallaTra.Core.Models;
using GallaTra.Core.Transform;
using GallaTra.Core.Workflow;

namespace GallaTra.Autocad.Wizard.Steps
{
    public partial class AbbinamentoStepView : UserControl, IWizardStepView
    {
        /// <summary>
        /// Shared wizard state: its Caso supplies the point sets, and its PuntiComuni list is
        /// overwritten from _abbinamenti on every refresh.
        /// </summary>
        private readonly RiconfinamentoWizardEngine _engine;
        /// <summary>
        /// Invoked at the end of every Aggiorna, including the one run by the constructor, so each
        /// edit is persisted immediately.
        /// </summary>
        private readonly Action _salvaOra;

        /// <summary>
        /// Margine attorno al punto rilevato scelto in tabella usato per lo zoom in AutoCAD.
        /// </summary>
        private const double MargineZoomPunto = 1.5;

        /// <summary>
        /// Working list of pairs and the source of truth for this step. It is built with ToList, so
        /// it is never the same instance as Caso.PuntiComuni; Aggiorna relies on this when it
        /// clears that list.
        /// </summary>
        private List<PuntoComune> _abbinamenti = new List<PuntoComune>();

        public AbbinamentoStepView(RiconfinamentoWizardEngine engine, Action salvaOra)
        {
            InitializeComponent();
            _engine = engine;
            _salvaOra = salvaOra;
            // Checked once here and again in the click handler, because the external delegate may
            // be absent.
            BtnRototrasla.Visibility = RototraslatoreLibrettoEsterno.Rototrasla != null
                ? Visibility.Visible
                : Visibility.Collapsed;

            // Drops stale pairs: a stored pair whose historical id, say "12", is no longer in
            // PuntiStorici is discarded rather than kept with a point that has vanished.
            var idStorici = _engine.Caso.PuntiStorici.Select(p => p.Id).ToHashSet();
            var idRilevati = _engine.Caso.PuntiRilievo.Select(p => p.Id).ToHashSet();

            _abbinamenti = _engine.Caso.PuntiComuni
                .Where(a => idStorici.Contains(a.Storico.Id) && idRilevati.Contains(a.Attuale.Id))
                .ToList();

            // Both branches end in Aggiorna, so the filtered or matched list is saved straight
            // away.
            if (_abbinamenti.Count == 0)
            {
                Riabbina();
            }
            else
            {
                Aggiorna();
            }
        }

        /// <summary>
        /// Rifà l'abbinamento automatico per id, ma *solo* tra i punti che ancora non hanno
        /// nessun abbinamento: i già abbinati (manuali o precedenti) restano nella coppia scelta.
        /// </summary>
        private void Riabbina()
        {
            // Ids already used on either side are excluded, so automatic matching can never put a
            // point into a second pair; the new pairs are appended after the existing ones.
            var idStoriciAbbinati = _abbinamenti.Select(a => a.Storico.Id).ToHashSet();
            var idRilevatiAbbinati = _abbinamenti.Select(a => a.Attuale.Id).ToHashSet();

            var storiciLiberi = _engine.Caso.PuntiStorici
                .Where(p => !idStoriciAbbinati.Contains(p.Id)).ToList();
            var rilevatiLibere = _engine.Caso.PuntiRilievo
                .Where(p => !idRilevatiAbbinati.Contains(p.Id)).ToList();

            _abbinamenti.AddRange(PointMatcher.AbbinaPerId(storiciLiberi, rilevatiLibere));
            Aggiorna();
        }

        private void Aggiorna()
        {
            var idStoriciAbbinati = _abbinamenti.Select(a => a.Storico.Id).ToHashSet();
            var idRilevatiAbbinati = _abbinamenti.Select(a => a.Attuale.Id).ToHashSet();

            // Ids are ordered as strings, not numbers, so "10" is listed before "9". Only points
            // not yet in a pair appear.
            ListStoriciDisponibili.ItemsSource = _engine.Caso.PuntiStorici
                .Where(p => !idStoriciAbbinati.Contains(p.Id))
                .OrderBy(p => p.Id)
                .Select(p => new RigaPuntoDisponibile { Id = p.Id, X = p.X, Y = p.Y })
                .ToList();

            ListRilevatiDisponibili.ItemsSource = _engine.Caso.PuntiRilievo
                .Where(p => !idRilevatiAbbinati.Contains(p.Id))
                .OrderBy(p => p.Id)
                .Select(p => new RigaPuntoDisponibile { Id = p.Id, X = p.X, Y = p.Y })
                .ToList();

            // The solver gets every pair; the summary reports how many points it actually used.
            var risultato = HelmertSolver.Risolvi(_abbinamenti);
            // Se il solver considera il problema indeterminato gli scarti non vengono mostrati,
            // invece di mettere un numero che non è stato calcolato.
            var scartiPerId = risultato.Indeterminato
                ? new Dictionary<string, double>()
                : risultato.Scarti.ToDictionary(s => s.IdPunto, s => s.ScartoPlanimetrico);

            var righe = _abbinamenti.Select(a =>
            {
                // Residuals are looked up by the historical id. When none exists, ScartoCalcolato
                // is false and ScartoTesto shows a dash instead of a misleading 0.
                var riga = new RigaAbbinamento
                {
                    IdStorico = a.Storico.Id,
                    IdRilevato = a.Attuale.Id,
                    Scarto = scartiPerId.TryGetValue(a.Storico.Id, out var s) ? s : 0,
                    ScartoCalcolato = scartiPerId.ContainsKey(a.Storico.Id),
                    Incluso = a.Incluso,
                };
                // Writes the checkbox state back into the shared PuntoComune and rebuilds
                // everything, so residuals and σ₀ reflect the new inclusion; the grid then
                // receives fresh row objects.
                riga.IncludedChanged = () =>
                {
                    a.Incluso = riga.Incluso;
                    Aggiorna();
                };
                return riga;
            }).ToList();
            GridAbbinamenti.ItemsSource = righe;

            var inclusi = _abbinamenti.Count(a => a.Incluso);
            TxtRiepilogo.Text =
                $"{_abbinamenti.Count} punti abbinati ({inclusi} inclusi nel calcolo) " +
                $"su {_engine.Caso.PuntiStorici.Count} storici/di appoggio e " +
                $"{_engine.Caso.PuntiRilievo.Count} rilevati." +
                (risultato.Indeterminato
                    ? " Servono almeno 2 punti inclusi per calcolare gli scarti."
                    : $" σ₀ = {risultato.Sigma0:0.000} m su {risultato.NumeroPuntiUsati} punti inclusi.");

            // Clear then AddRange replaces the case's pairs in place rather than assigning a new
            // list.
            _engine.Caso.PuntiComuni.Clear();
            _engine.Caso.PuntiComuni.AddRange(_abbinamenti);

            _salvaOra();
        }

        /// <summary>Raggio di riferimento per lo zoom: il 5% della distanza tra i crocicchi
        /// dell'immagine, mai sotto 0,5.</summary>
        private double RaggioMarcatori() =>
            Math.Max(_engine.DistanzaCrocicchiImmagine * 0.05, 0.5);

        /// <summary>
        /// Selezione di un punto in una delle due liste: viene zoomato in AutoCAD, con una
        /// finestra più ampia per i punti storici e stretta per i punti rilevati.
        /// </summary>
        private void ListaDisponibili_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Rebinding ItemsSource clears the selection and raises this event with no item, which
            // this guard ignores.
            if (sender is not ListBox lista || lista.SelectedItem is not RigaPuntoDisponibile riga)
            {
                return;
            }

            lista.ScrollIntoView(lista.SelectedItem);

            // Both lists share this handler, so the control name decides the zoom. A historical
            // point zooms with five times the marker radius, for example 10 when the radius is 2;
            // a surveyed point uses the fixed 1.5 margin.
            if (((Control)sender).Name == nameof(ListStoriciDisponibili))
            {
                CadImageInserter.ZoomSuPunto(riga.X, riga.Y, RaggioMarcatori() * 5);
            }
            else if (((Control)sender).Name == nameof(ListRilevatiDisponibili))
            {
                CadImageInserter.ZoomSuPunto(riga.X, riga.Y, MargineZoomPunto);
            }
        }

        /// <summary>
        /// Fa cliccare un punto nel disegno, cerca il più vicino tra i punti storici liberi e
        /// quelli rilevati liberi, e lo seleziona nella lista corrispondente.
        /// </summary>
        private void BtnSelezionaDalDisegno_Click(object sender, RoutedEventArgs e)
        {
            // If the user cancels the pick, nothing changes.
            if (!CadPointPicker.TryPickPoint(
                    "Clicca il punto da selezionare (storico o rilevato)",
                    out var x, out var y))
            {
                return;
            }

            // Only free points, the ones still listed, are searched; paired points cannot be
            // picked this way.
            var storiciVisibili = (ListStoriciDisponibili.ItemsSource as IEnumerable<RigaPuntoDisponibile>)?.ToList()
                ?? new List<RigaPuntoDisponibile>();
            var rilevatiVisibili = (ListRilevatiDisponibili.ItemsSource as IEnumerable<RigaPuntoDisponibile>)?.ToList()
                ?? new List<RigaPuntoDisponibile>();

            RigaPuntoDisponibile? piuVicino = null;
            var isStorico = false;
            // Starting at MaxValue lets the first row always win. The comparison is strict, so on
            // an exact tie the historical point, scanned first, is kept.
            var distanzaMinima = double.MaxValue;

            foreach (var riga in storiciVisibili)
            {
                var d = Distanza(riga, x, y);
                if (d < distanzaMinima)
                {
                    distanzaMinima = d;
                    piuVicino = riga;
                    isStorico = true;
                }
            }

            foreach (var riga in rilevatiVisibili)
            {
                var d = Distanza(riga, x, y);
                if (d < distanzaMinima)
                {
                    distanzaMinima = d;
                    piuVicino = riga;
                    isStorico = false;
                }
            }

            // Happens only when both lists are empty.
            if (piuVicino == null)
            {
                MessageBox.Show("Nessun punto ancora da abbinare trovato.", "Seleziona dal disegno",
                    MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            if (isStorico)
            {
                // Setting SelectedItem raises SelectionChanged, which then zooms on the chosen
                // point.
                ListStoriciDisponibili.SelectedItem = piuVicino;
            }
            else
            {
                ListRilevatiDisponibili.SelectedItem = piuVicino;
            }
        }

        /// <summary>
        /// Plane distance on X and Y only; height plays no part.
        /// </summary>
        private static double Distanza(RigaPuntoDisponibile riga, double x, double y)
        {
            var dx = riga.X - x;
            var dy = riga.Y - y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        private void BtnRiabbinamento_Click(object sender, RoutedEventArgs e) => Riabbina();

        /// <summary>
        /// Abbina a mano il punto storico e il punto rilevato attualmente selezionati nelle due
        /// liste: serve quando il riabbinamento automatico per id non basta.
        /// </summary>
        private void BtnAbbinaManuale_Click(object sender, RoutedEventArgs e)
        {
            // Both lists must have a selection. Each row's id was taken from the case, so First
            // finds the matching point.
            if (ListStoriciDisponibili.SelectedItem is not RigaPuntoDisponibile storicoSel ||
                ListRilevatiDisponibili.SelectedItem is not RigaPuntoDisponibile rilevatoSel)
            {
                MessageBox.Show(
                    "Seleziona un punto storico e un punto rilevato da abbinare.",
                    "Abbinamento manuale", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            var storico = _engine.Caso.PuntiStorici.First(p => p.Id == storicoSel.Id);
            var rilevato = _engine.Caso.PuntiRilievo.First(p => p.Id == rilevatoSel.Id);
            _abbinamenti.Add(new PuntoComune { Storico = storico, Attuale = rilevato });
            // After the refresh the two points disappear from the free lists, which also clears
            // both selections.
            Aggiorna();
        }

        private void BtnRimuoviAbbinamento_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag carries the historical id of its row.
            if (sender is not FrameworkElement fe || fe.Tag is not string idStorico)
            {
                return;
            }

            // Removing by historical id returns both points of the pair to the free lists.
            _abbinamenti.RemoveAll(a => a.Storico.Id == idStorico);
            Aggiorna();
        }

        private void BtnRototrasla_Click(object sender, RoutedEventArgs e)
        {
            if (RototraslatoreLibrettoEsterno.Rototrasla == null)
            {
                return;
            }

            // Uses the same threshold of 2 included pairs as Conferma and the summary.
            var inclusi = _abbinamenti.Where(a => a.Incluso).ToList();
            if (inclusi.Count < 2)
            {
                MessageBox.Show(
                    "Servono almeno 2 punti abbinati e inclusi per rototraslare il libretto.",
                    "Rototraslazione", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Le coordinate note sono quelle dei punti storici; il nome nel libretto
            // è l'id del punto rilevato di ogni abbinamento.
            var noti = inclusi.Select(a => new PuntoNotoPerRototraslazione
            {
                NomePuntoLibretto = a.Attuale.Id,
                Est = a.Storico.X,
                Nord = a.Storico.Y,
                Quota = a.Storico.Z,
            }).ToList();

            // The delegate reports success as a bool, which only changes the message shown.
            var ok = RototraslatoreLibrettoEsterno.Rototrasla!(noti);

            TxtEsitoRototraslazione.Text = ok
                ? $"Libretto rototraslato in Analist su {noti.Count} punti noti."
                : "La rototraslazione non è riuscita. Controlla il disegno in Analist.";
        }

        /// <summary>
        /// Blocks moving past this step until at least 2 pairs are included; the messages are
        /// returned to the wizard through errori.
        /// </summary>
        public bool Conferma(out IReadOnlyList<string> errori)
        {
            var lista = new List<string>();

            var inclusi = _abbinamenti.Count(a => a.Incluso);
            if (inclusi < 2)
            {
                lista.Add(
                    $"Servono almeno 2 punti abbinati e inclusi nel calcolo (trovati {inclusi}). " +
                    "Abbina manualmente altri punti, o riattiva quelli esclusi con la colonna \"Incluso\".");
            }

            errori = lista;
            return lista.Count == 0;
        }

        /// <summary>
        /// Un punto ancora da abbinare, mostrato in una delle due liste. L'aggiornamento
        /// dei numeri avviene per ri-binding dell'intero ItemsSource.
        /// </summary>
        private sealed class RigaPuntoDisponibile
        {
            public required string Id { get; init; }
            public double X { get; init; }
            public double Y { get; init; }

            public override string ToString() => $"{Id}   (X={X:0.00}, Y={Y:0.00})";
        }

        /// <summary>
        /// Una riga della tabella degli abbinamenti storico↔rilevato.
        /// </summary>
        private sealed class RigaAbbinamento : INotifyPropertyChanged
        {
            public required string IdStorico { get; init; }
            public required string IdRilevato { get; init; }
            public double Scarto { get; init; }
            public bool ScartoCalcolato { get; init; }
            private bool _incluso;
            public bool Incluso
            {
                get => _incluso;
                set
                {
                    // Skipping unchanged values stops a binding write of the same value from
                    // triggering a full rebuild.
                    if (_incluso == value) return;
                    _incluso = value;
                    // The UI is notified first, then the callback runs Aggiorna, which replaces
                    // this row with a new one.
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Incluso)));
                    IncludedChanged?.Invoke();
                }
            }

            public Action? IncludedChanged { get; set; }

            public string ScartoTesto => ScartoCalcolato ? Scarto.ToString("0.000") : "—";

            public event PropertyChangedEventHandler? PropertyChanged;
        }
    }
}
