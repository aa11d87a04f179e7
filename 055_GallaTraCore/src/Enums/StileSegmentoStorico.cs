namespace GallaTra.Core.Enums;

/// <summary>
/// Stile del segmento morfologico storico sulla mappa dell'impianto. Solo se i punti storici a cui fa riferimento il segmento
/// sono significativi si può ritenere il segmento certo (continuo); altrimenti va considerato incerto.
/// </summary>
public enum StileSegmentoStorico
{
    /// <summary>
    /// Continua is the zero value and the SegmentoStorico default, so a segment is drawn certain
    /// unless a style is passed.
    /// </summary>
    Continua,
    /// <summary>Tratteggiata - ubicazione presunta (art. 30).</summary>
    Tratteggiata,
    /// <summary>Punteggiata - ubicazione presunta (art. 30).</summary>
    Punteggiata
}
