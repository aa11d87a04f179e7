using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using GallaTra.Autocad.Services;
using GallaTra.Core.Enums;
using GallaTra.Core.Integrazione;
using GallaTra.Core.Models;
using GallaTra.Core.Workflow;

namespace GallaTra.Autocad.Wizard.Steps;

/// <summary>Step 2: clic + dialog per ogni punto (solo picchetti).</summary>
public partial class DefinizionePicchettiStepView : UserControl, IWizardStepView
{
    private readonly RiconfinamentoWizardEngine _engine;
    private readonly Action _salvaOra;

    public DefinizionePicchettiStepView(RiconfinamentoWizardEngine engine, Action salvaOra)
    {
        InitializeComponent();
        _engine = engine;
        _salvaOra = salvaOra;
        // Se nessun programma ospitante fornisce la misura (MisuraPicchettoEsterno),
        // il pulsante resta quello tradizionale (clic sul disegno + dialog).
        BtnAggiungiPunto.Content = MisuraPicchettoEsterno.Misura is null
            ? "Aggiungi punto picchetto (clic sul disegno)"
            : "Aggiungi punto picchetto (misura in Analist)";

        // Le conversioni UTM/Gauss Boaga/WGS84 vengono dal programma ospitante
        // (vedi EsportatoreCsvEsterno); se non ne è stato registrato nessuno,
        // questi selettori non promettono qualcosa che il formato non farebbe.
        var conversioneDisponibile = EsportatoreCsvEsterno.Esporta is not null;
        // The converted systems are enabled only when the host has registered a converter. Locale
        // stays checked by default, so the export still works without one.
        RbUtm.IsEnabled = conversioneDisponibile;
        RbGaussBoaga.IsEnabled = conversioneDisponibile;
        RbWgs84.IsEnabled = conversioneDisponibile;
        TxtConversioneNonDisponibile.Text = conversioneDisponibile
            ? string.Empty
            : "UTM, Gauss Boaga e WGS84 non disponibili qui: nessun programma ospitante ha registrato una conversione dal sistema locale.";

        // The mobile export is available only when the host has registered a writer. The tooltip
        // explains the disabled button.
        var analistMobileDisponibile = EsportatoreAnalistMobileEsterno.Esporta is not null;
        BtnEsportaAnalistMobile.IsEnabled = analistMobileDisponibile;
        BtnEsportaAnalistMobile.ToolTip = analistMobileDisponibile
            ? null
            : "Nessun programma ospitante ha registrato la scrittura del formato .anls.";

        // Fills the grid and redraws the markers for points already saved in the job.
        Aggiorna();
    }

    private void BtnAggiungiPunto_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // Se è stata registrata la misura "in stile Analist", questa diventa il modo
        // principale di aggiungere un punto picchetto.
        if (MisuraPicchettoEsterno.Misura is { } misura)
        {
            AggiungiTramiteAnalist(misura);
            return;
        }

        AggiungiConClickEDialog();
    }

    private void AggiungiTramiteAnalist(Func<IReadOnlyList<PicchettoMisurato>> misura)
    {
        IReadOnlyList<PicchettoMisurato> picchettiMisurati;
        try
        {
            // Any exception from the host measurement is shown to the user and ends the click, so
            // the job is left unchanged and nothing is saved.
            picchettiMisurati = misura();
        }
        catch (Exception ex)
        {
            System.Windows.MessageBox.Show(
                "Errore durante la misura in Analist: " + ex.Message,
                "Aggiungi punto picchetto",
                System.Windows.MessageBoxButton.OK,
                System.Windows.MessageBoxImage.Error);
            return;
        }

        // An empty list adds nothing and skips both the refresh and the save.
        if (picchettiMisurati.Count == 0)
        {
            return; // l'utente ha rinunciato, niente da aggiungere
        }

        // I punti misurati sono già disegnati dal programma ospitante:
        // qui entrano solo nell'elenco.
        foreach (var misurato in picchettiMisurati)
        {
            _engine.Caso.Picchetti.Add(new PuntoStorico
            {
                Id = misurato.Nome,
                X = misurato.Est,
                Y = misurato.Nord,
                Z = misurato.Quota,
                FonteOrigine = TipoRiconfinamento.Picchetto,
                DisegnatoEsternamente = true,
            });
        }
        Aggiorna();
        // Persiste subito: se il plugin si chiude di colpo prima del
        // completamento, i punti non vanno persi.
        _salvaOra();
    }

    private void AggiungiConClickEDialog()
    {
        // Parte dal contatore corrente; se è a zero riparte da 1.
        var prossimo = _engine.ContatorePicchetti > 0 ? _engine.ContatorePicchetti : 1;
        // Keeps picking until the pick is cancelled, so several points can be added in one click.
        // A cancelled dialog only skips that point and the loop goes on.
        while (true)
        {
            if (!Services.CadPointPicker.TryPickPoint("Indica sul disegno il punto picchetto (clic destro o Esc per terminare)",
                    out double est, out double nord))
            {
                break;
            }

            // The proposed name is "PI" plus the counter. A saved counter of 7 proposes "PI7", and
            // a counter of zero proposes "PI1". The user can change the name, so ids are not
            // guaranteed to be unique.
            var dialog = new PuntoPicchettoDialog($"PI{prossimo}", est, nord)
            {
                Owner = System.Windows.Window.GetWindow(this),
            };
            if (dialog.ShowDialog() == true)
            {
                // The counter moves on only for confirmed points. A cancelled dialog proposes the
                // same number again on the next pick.
                prossimo++;
                _engine.Caso.Picchetti.Add(new PuntoStorico
                {
                    Id = dialog.IdPunto,
                    X = est,
                    Y = nord,
                    Z = dialog.Quota,
                    Descrizione = dialog.Descrizione,
                    Codice = dialog.Codice,
                    FonteOrigine = TipoRiconfinamento.Picchetto,
                });
                // The counter is written back to the engine after each confirmed point, so the
                // next session of this step carries on the numbering.
                _engine.ContatorePicchetti = prossimo;
                Aggiorna();
                // Persiste subito: se il plugin si chiude di colpo prima del
                // completamento, i punti non vanno persi.
                _salvaOra();
            }
        }
    }

    private void BtnEliminaPunto_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // The delete button carries the point id in its Tag. Without a string there is nothing to
        // match, so the click is ignored.
        if ((sender as System.Windows.FrameworkElement)?.Tag is not string id)
        {
            return;
        }
        // Only the first match decides which confirmation text is shown. The removal below still
        // drops every point with that id.
        var picchetto = _engine.Caso.Picchetti.FirstOrDefault(p => p.Id == id);
        if (picchetto is null)
        {
            return;
        }

        // An externally drawn point is removed from the host's book only when the host has
        // registered a delete. Otherwise it is only taken off this list.
        var eliminaDaAnalist =
            picchetto.DisegnatoEsternamente && MisuraPicchettoEsterno.Elimina is not null;

        // Three texts cover the three cases: a point drawn here, whose marker goes away on redraw;
        // an external point removed from the host as well; and an external point kept by the host.
        var testoConfirm = !picchetto.DisegnatoEsternamente
            ? $"Eliminare il punto picchetto '{id}'? Verrà rimosso anche il relativo marcatore dal disegno. L'operazione non può essere annullata."
            : eliminaDaAnalist
                ? $"Eliminare il punto picchetto '{id}'? Verrà rimosso anche dal libretto di Analist, da cui è stato misurato. L'operazione non può essere annullata."
                : $"Togliere il punto picchetto '{id}' da questo elenco? Resta comunque nel libretto di Analist, da cui è stato misurato — qui si toglie solo dalla lista e dall'esportazione di questo plugin. L'operazione non può essere annullata.";

        var conferma = System.Windows.MessageBox.Show(
            testoConfirm,
            "Conferma eliminazione",
            System.Windows.MessageBoxButton.YesNo,
            System.Windows.MessageBoxImage.Warning,
            System.Windows.MessageBoxResult.No);

        if (conferma != System.Windows.MessageBoxResult.Yes)
        {
            return;
        }

        // The host delete runs before the local removal. If it throws, the point stays in the list
        // and nothing is saved, so the two lists stay in step.
        if (eliminaDaAnalist)
        {
            try
            {
                MisuraPicchettoEsterno.Elimina!(id);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(
                    $"Errore durante l'eliminazione dal libretto di Analist: {ex.Message}\n\nIl punto resta comunque nell'elenco di questo plugin.",
                    "Errore",
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Error);
                return;
            }
        }

        // Removes every entry with this id, including duplicates.
        _engine.Caso.Picchetti.RemoveAll(p => p.Id == id);
        Aggiorna();
        // Coerente con l'aggiunta di un punto: persiste subito,
        // così un'eliminazione fatta prima di chiudere il plugin non va persa.
        _salvaOra();
    }

    private void Aggiorna()
    {
        // Rebuilds the grid from a fresh snapshot each time, since the list of points is not
        // observable and the grid would not see additions or removals.
        GridPicchetti.ItemsSource = _engine.Caso.Picchetti.Select(p => new RigaPicchetto
        {
            Id = p.Id,
            X = p.X,
            Y = p.Y,
            Quota = p.Z,
            Descrizione = p.Descrizione,
            Codice = p.Codice,
        }).ToList();
        // Only points drawn here are passed to the renderer, which redraws the whole set. A
        // deleted local point's marker disappears this way.
        TxtRiepilogo.Text = $"{_engine.Caso.Picchetti.Count} punti picchetto inseriti.";
        // I punti disegnati esternamente hanno già il loro marcatore sul disegno:
        // ridisegnarli produrrebbe marcatori doppi.
        GallaTra.Autocad.Services.CadPicchettoRenderer.Ridisegna(
            _engine.Caso.Picchetti
                .Where(p => !p.DisegnatoEsternamente)
                .Select(p => (p.Id, p.X, p.Y))
                .ToList(),
            RaggioMarcatori());
    }

    /// Raggio dei marker picchetto proporzionato alla distanza tra crocicchi
    /// del raster di storico (5%, minimo 0.5)
    private double RaggioMarcatori() => Math.Max(_engine.DistanzaCrocicchiImmagine * 0.05, 0.5);

    private void GridPicchetti_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        if (GridPicchetti.SelectedItem is RigaPicchetto p)
        {
            // Zooms to ten times the marker radius. With a crosshair spacing of 100 the radius is
            // 5 and the zoom is 50. With a spacing of 5 the radius is held at 0.5 and the zoom is
            // 5.
            GallaTra.Autocad.Services.CadImageInserter.ZoomSuPunto(p.X, p.Y, RaggioMarcatori() * 10.0);
        }
    }

    private sealed class RigaPicchetto
    {
        public required string Id { get; init; }
        public double X { get; init; }
        public double Y { get; init; }
        public double? Quota { get; init; }
        public string? Descrizione { get; init; }
        public string? Codice { get; init; }
        /// <summary>
        /// Est and Nord use three decimals and the height uses two. A point with no height shows a
        /// dash.
        /// </summary>
        public string XTesto => X.ToString("0.000");
        public string YTesto => Y.ToString("0.000");
        public string QuotaTesto => Quota?.ToString("0.00") ?? "—";
    }

    /// Scelta del sistema di coordinate da esportare e punti da esportare
    /// (sole letture, nessuna modifica al disegno)
    private (System.Collections.Generic.IReadOnlyList<PuntoConvertito>?, string, SistemaCoordinateEsportazione)
        PreparaPuntiEsportazione(bool perAnalistMobile = false)
    {
        var picchetti = _engine.Caso.Picchetti;

        Action<System.Collections.Generic.IReadOnlyList<PuntoDaConvertire>,
            SistemaCoordinateEsportazione> esporta;
        SistemaCoordinateEsportazione sistema;
        // Conversion is used only when a non-local system is chosen and the host has registered a
        // converter (for the mobile export, also the coordinate converter). Otherwise the points go
        // out in local coordinates.
        if (RbLocale.IsChecked != true && EsportatoreCsvEsterno.Esporta is { } conv
            && (!perAnalistMobile || ConvertitoreCoordinateEsterno.Converti is not null))
        {
            esporta = conv;
            // WGS84 is the fallback when neither UTM nor Gauss Boaga is checked.
            sistema = RbUtm.IsChecked == true ? SistemaCoordinateEsportazione.Utm
                : RbGaussBoaga.IsChecked == true ? SistemaCoordinateEsportazione.GaussBoaga
                : SistemaCoordinateEsportazione.Wgs84Geografiche;
        }
        else
        {
            // Nessuna conversione registrata o sistema locale scelto: punti
            // esportati in coordinate locali, senza alcuna conversione
            return (picchetti
                    .Select(p => new PuntoConvertito { Id = p.Id, Coordinata1 = p.X, Coordinata2 = p.Y, Quota = p.Z })
                    .ToList(),
                "Locale (sistema del disegno)",
                SistemaCoordinateEsportazione.Locale);
        }

        var daConvertire = picchetti
            .Select(p => new PuntoDaConvertire { Id = p.Id, X = p.X, Y = p.Y, Quota = p.Z })
            .ToList();
        // The CSV export hands the points and the chosen system to the host's CSV writer, which
        // returns no list; the mobile export takes the list converted by the host's converter.
        IReadOnlyList<PuntoConvertito>? convertiti = null;
        if (perAnalistMobile)
            convertiti = ConvertitoreCoordinateEsterno.Converti!(daConvertire, sistema);
        else
            esporta(daConvertire, sistema);

        var nomeSistema = sistema switch
        {
            SistemaCoordinateEsportazione.GaussBoaga => "Gauss Boaga",
            SistemaCoordinateEsportazione.Utm => "UTM",
            _ => "WGS84 (geografiche)",
        };

        return (convertiti, nomeSistema, sistema);
    }

    private void BtnEsporta_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // Blocks exporting an empty job and tells the user why.
        if (_engine.Caso.Picchetti.Count == 0)
        {
            System.Windows.MessageBox.Show("Aggiungi prima almeno un punto picchetto.", "Esportazione",
                System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
            return;
        }
        _ = PreparaPuntiEsportazione();
    }

    private void BtnEsportaAnalistMobile_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // The button is disabled when no writer is registered. This check also covers a writer
        // missing at click time.
        if (EsportatoreAnalistMobileEsterno.Esporta is not { } esportatore)
        {
            return;
        }
        if (_engine.Caso.Picchetti.Count == 0)
        {
            System.Windows.MessageBox.Show("Aggiungi prima almeno un punto picchetto.", "Esportazione",
                System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
            return;
        }

        // The system name is used only to report the result of the export.
        var (puntiConvertiti, nomeSistema, sistema) = PreparaPuntiEsportazione(perAnalistMobile: true);

        try
        {
            // Titolo vuoto: quello di default lo prepara il programma ospitante.
            esportatore(string.Empty, puntiConvertiti!, sistema);
            TxtEsitoEsportazione.Text = $"Esportati {puntiConvertiti!.Count} punti "
                + $"(sistema: {nomeSistema}).";
        }
        catch (Exception ex)
        {
            System.Windows.MessageBox.Show("Errore durante l'esportazione per Analist Mobile: " + ex.Message,
                "Errore", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }
    }

    public bool Conferma(out IReadOnlyList<string> errori)
    {
        var list = new List<string>();
        // The step cannot be confirmed without at least one point.
        if (_engine.Caso.Picchetti.Count == 0)
        {
            list.Add("Aggiungi almeno un punto picchetto prima di proseguire.");
        }

        errori = list;
        return list.Count == 0;
    }
}
