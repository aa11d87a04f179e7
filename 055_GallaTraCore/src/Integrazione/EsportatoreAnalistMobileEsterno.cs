namespace GallaTra.Core.Integrazione;

/// <summary>
/// Punto di estensione per il sottoprogetto "registro analisi per invio ad AnalistMobile".
/// Da cablare in un progetto Wpf/Win32: l'assembly non referenzia più il motore.
/// </summary>
public static class EsportatoreAnalistMobileEsterno
{
    /// <summary>
    /// Null until the host assigns it, so callers must null-check before invoking.
    /// </summary>
    public static Action<string, IReadOnlyList<PuntoConvertito>, SistemaCoordinateEsportazione>? Esporta { get; set; }
}
