using GallaTra.Core.Enums;

namespace GallaTra.Core.Models;

public class PuntoStorico : PuntoBase
{
    public string? NumeroPF { get; set; }
    public string? Descrizione { get; set; }
    public bool Confermato { get; set; }
    public int? CodiceAttendibilita { get; set; }
    public string? Codice { get; set; }

    /// <summary>Tipo di riconfinamento da cui proviene il punto.</summary>
    public TipoRiconfinamento FonteOrigine { get; set; }

    /// <summary>Flag interno: il punto proviene da un disegno esterno.</summary>
    public bool DisegnatoEsternamente { get; set; }
}
