using GallaTra.Core.Enums;

namespace GallaTra.Core.Models;

/// <summary>
/// Segmento morfologico storico: collega due punti A e B come linea continua.
/// Distinto dal segmento catastale (suddivisione spaziale): può pendere,
/// spostarsi a tratti, deformarsi con percorsi arbitrari.
/// </summary>
/// <param name="Colore">Colore variabile (eventualmente per tratti) se ci sono più proprietari (art. 24).</param>
/// <param name="Stile">
/// Continuo = linea sicura; Punteggiato/Tratteggiato = ubicazione presunta (art. 30).
/// Sicurezza assoluta sull'ubicazione SOLO quando i punti storici a cui il segmento appartiene
/// sono significativi - altrimenti i segmenti storici vanno considerati tutti punteggiato/tratteggiato.
/// </param>
public record SegmentoStorico(
    string DaId,
    string AId,
    ColoreSegmentoStorico Colore = ColoreSegmentoStorico.Nero,
    StileSegmentoStorico Stile = StileSegmentoStorico.Continua);
