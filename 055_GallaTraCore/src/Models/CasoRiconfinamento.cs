using GallaTra.Core.Enums;

namespace GallaTra.Core.Models;

/// <summary>
/// Aggregato centrale del riconfinamento: punti storici, punti rilevati, coppie comuni,
/// confine storico, confine ripristinato e picchetti.
/// </summary>
public class CasoRiconfinamento
{
    public required string Committente { get; set; }
    public required string Particelle { get; set; }
    public TipoRiconfinamento Tipo { get; set; }

    public List<PuntoStorico> PuntiStorici { get; } = [];
    public List<PuntoRilievo> PuntiRilievo { get; } = [];
    public List<PuntoComune> PuntiComuni { get; } = [];

    /// <summary>
    /// Segments hold references to points in PuntiStorici, which the serializer relies on to save
    /// them by id.
    /// </summary>
    public List<(PuntoStorico da, PuntoStorico a)> ConfineStorico { get; } = [];
    public List<(double x, double y)> ConfineRipristinato { get; } = [];
    public List<PuntoStorico> Picchetti { get; } = [];

    /// <summary>True se il calcolo è caduto in fallback.</summary>
    public bool CadutoAFallbackImpianto { get; set; }
    public RisultatoRototraslazione? UltimoRisultato { get; set; }
    /// <summary>
    /// Local time is the default; the serializer sets it again on reload, so the default applies
    /// only to new cases.
    /// </summary>
    public DateTime DataLavorazione { get; set; } = DateTime.Now;
    public string? TecnicoIncaricato { get; set; }
}
