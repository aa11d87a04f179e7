namespace GallaTra.Core.Enums;

/// <summary>Colore del disegno del segmento morfologico storico in su mappa dell'impianto se ci sono più proprietari (art. 24 comma 3).</summary>
public enum ColoreSegmentoStorico
{
    /// <summary>
    /// Nero is the zero value and matches the SegmentoStorico default.
    /// </summary>
    Nero, Rosso, Verde
}
