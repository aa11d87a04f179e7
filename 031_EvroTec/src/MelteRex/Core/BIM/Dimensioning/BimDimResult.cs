/*
 * Reports the outcome of a dimensioning run: three counts, a success flag and a message, built
 * through two factory methods.
 */
namespace MelteRex.Core.BIM.Dimensioning;

/// <summary>
/// Risultato dell'operazione di quotatura BIM.
/// </summary>
public sealed record BimDimResult(
    int    DimensionsCreated,
    int    EntitiesProcessed,
    int    OpeningsFound,
    bool   Success,
    string Message)
{
    /// <summary>
    /// Failure result: every count is zero and the reason becomes the message.
    /// </summary>
    public static BimDimResult Empty(string reason) =>
        new(0, 0, 0, false, reason);

    public static BimDimResult Ok(int dims, int ents, int openings) =>
        new(dims, ents, openings, true,
            $"Generate {dims} quote su {ents} entità ({openings} aperture).");
}
