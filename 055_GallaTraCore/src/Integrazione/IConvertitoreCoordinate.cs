using GallaTra.Core.Enums;

namespace GallaTra.Core.Integrazione;

public class PuntoDaConvertire
{
    public required string Id { get; init; }
    public required double X { get; init; }
    public required double Y { get; init; }
    public double? Quota { get; init; }
}

/// <summary>
/// Uses generic coordinate names because the same type holds results for every
/// SistemaCoordinateEsportazione.
/// </summary>
public class PuntoConvertito
{
    public required string Id { get; init; }
    public required double Coordinata1 { get; init; }
    public required double Coordinata2 { get; init; }
    public double? Quota { get; init; }
}

/// <summary>
/// Punto di estensione per il sottoprogetto della conversione coordinate
/// (UTM / Gauss-Boaga OVEST / WGS84 geografiche). Da cablare in un progetto Wpf/Win32:
/// l'assembly non referenzia più il motore.
/// </summary>
public static class ConvertitoreCoordinateEsterno
{
    /// <summary>
    /// Null until the host assigns it, so callers must null-check before invoking.
    /// </summary>
    public static Func<IReadOnlyList<PuntoDaConvertire>, SistemaCoordinateEsportazione,
        IReadOnlyList<PuntoConvertito>>?
        Converti { get; set; }
}
