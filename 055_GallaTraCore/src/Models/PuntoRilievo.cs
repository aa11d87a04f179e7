using GallaTra.Core.Enums;

namespace GallaTra.Core.Models;

public class PuntoRilievo : PuntoBase
{
    /// <summary>Sistema delle coordinate X/Y (UTM per default).</summary>
    public SistemaCoordinate Sistema { get; set; } = SistemaCoordinate.Utm;
    public int? FusoUtm { get; set; }
    public string? QualitaRilievo { get; set; }
    public string? Descrizione { get; set; }
}
