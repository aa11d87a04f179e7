using System.Globalization;
using GallaTra.Core.Enums;
using GallaTra.Core.Models;

namespace GallaTra.Data.Importers;

/// <summary>
/// Importa la mappa d'impianto (post-1988): punti estratti dalla mappa d'impianto.
///
/// Formato punti (un file per mappa, coordinate piane):
/// <code>
/// # una riga per punto, righe vuote e righe che iniziano con # ignorate
/// &lt;id&gt;;&lt;est&gt;;&lt;nord&gt;[;&lt;descrizione&gt;]
/// </code>
///
/// Formato segmenti di confine: <c>&lt;filePunti senza estensione&gt;.confine.csv</c>,
/// due id per riga, separati da <c>;</c>:
/// <code>
/// &lt;idA&gt;;&lt;idB&gt;
/// </code>
/// Assente il file dei confini non è un errore: il confine va disegnato manualmente
/// collegando i punti importati.
/// </summary>
public class MappaImpiantoImporter : IStoricoImporter
{
    /// <summary>
    /// Points come from the given file; boundary segments come from a sibling file sharing its base
    /// name.
    /// </summary>
    public StoricoImportResult Importa(string percorsoFile)
    {
        var punti = new List<PuntoStorico>();
        var avvisi = new List<string>();

        var righe = File.ReadLines(percorsoFile).Select((r, i) => (Riga: r, Numero: i + 1));
        foreach (var (riga, numero) in righe)
        {
            var rigaPulita = riga.Trim();
            if (rigaPulita.Length == 0 || rigaPulita.StartsWith('#'))
                continue;

            // A fourth field is the description; any further fields are ignored.
            var campi = rigaPulita.Split(';');
            if (campi.Length < 3 ||
                !double.TryParse(campi[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var est) ||
                !double.TryParse(campi[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var nord))
            {
                avvisi.Add($"Riga {numero}: formato non valido (atteso id;x;y[;descrizione]), riga ignorata.");
                continue;
            }

            punti.Add(new PuntoStorico
            {
                Id = campi[0].Trim(),
                X = est,
                Y = nord,
                Descrizione = campi.Length >= 4 ? campi[3].Trim() : null,
                FonteOrigine = TipoRiconfinamento.MappaImpianto
            });
        }

        var segmenti = new List<SegmentoStorico>();
        // For "mappa.txt" this gives "mappa.confine.csv" in the same folder.
        var fileConfine = Path.ChangeExtension(percorsoFile, null) + ".confine.csv";
        if (File.Exists(fileConfine))
        {
            var righeConfine = File.ReadLines(fileConfine);
            // Lines in the boundary file with fewer than two fields are dropped with no warning,
            // and blank or "#" lines are not treated specially.
            foreach (var riga in righeConfine)
            {
                var campi = riga.Split(';');
                if (campi.Length >= 2)
                    segmenti.Add(new SegmentoStorico(campi[0].Trim(), campi[1].Trim()));
            }
        }
        else
        {
            // A missing boundary file is only a warning: points are still returned with an empty
            // segment list.
            avvisi.Add("Nessun file di confine associato trovato (*.confine.csv): il confine andrà disegnato manualmente collegando i punti importati.");
        }

        if (punti.Count == 0)
            avvisi.Add("Nessun punto letto dal file della mappa d'impianto.");

        return new StoricoImportResult(punti, segmenti, avvisi);
    }
}
