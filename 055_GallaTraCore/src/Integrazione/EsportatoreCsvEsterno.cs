namespace GallaTra.Core.Integrazione;

/// <summary>
/// Punto di estensione per il sottoprogetto della conversione coordinate (RiepilogoPunti,
/// file CSV). Da cablare in un progetto Wpf/Win32: l'assembly non referenzia più il motore.
/// </summary>
public static class EsportatoreCsvEsterno
{
    /// <summary>
    /// Null until the host assigns it, so callers must null-check before invoking.
    /// </summary>
    public static Action<IReadOnlyList<PuntoDaConvertire>, SistemaCoordinateEsportazione>? Esporta { get; set; }
}
