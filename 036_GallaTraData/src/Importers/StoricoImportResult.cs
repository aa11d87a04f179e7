using GallaTra.Core.Models;

namespace GallaTra.Data.Importers;

/// <summary>
/// Risultato di un'importazione dello storico: i punti letti dal file di origine,
/// i segmenti di confine e gli avvisi sulle righe ignorate o non riconosciute.
/// L'importazione non si blocca su un singolo record malformato: lo segnala e continua.
/// </summary>
public record StoricoImportResult(
    IReadOnlyList<PuntoStorico> Punti,
    IReadOnlyList<SegmentoStorico> SegmentiConfine,
    IReadOnlyList<string> Avvisi);
