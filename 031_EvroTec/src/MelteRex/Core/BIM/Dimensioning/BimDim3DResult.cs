namespace MelteRex.Core.BIM.Dimensioning;

/// <summary>
/// Risultato dell'operazione di quotatura 3D BIM normativa.
/// </summary>
/// <param name="DimensionsCreated">Numero totale di quote 3D generate.</param>
/// <param name="EdgesProcessed">Numero di spigoli processati dal pipeline.</param>
/// <param name="UsedFallback">True se il pipeline ha usato il fallback 2D (XY planar).</param>
/// <param name="Success">True se l'operazione è andata a buon fine.</param>
/// <param name="Message">Messaggio descrittivo (per log/balloon).</param>
public sealed record BimDim3DResult(
    int DimensionsCreated,
    int EdgesProcessed,
    bool UsedFallback,
    bool Success,
    string Message)
{
    /// <summary>
    /// Risultato vuoto con messaggio di errore.
    /// </summary>
    public static BimDim3DResult Empty(string reason) => new(
        DimensionsCreated: 0,
        EdgesProcessed: 0,
        UsedFallback: false,
        Success: false,
        Message: reason);

    /// <summary>
    /// Risultato positivo.
    /// </summary>
    public static BimDim3DResult Ok(int dims, int edges, bool fallback) => new(
        DimensionsCreated: dims,
        EdgesProcessed: edges,
        UsedFallback: fallback,
        Success: true,
        Message: $"Generate {dims} quote 3D su {edges} spigoli" + (fallback ? " [fallback 2D]." : "."));
}
