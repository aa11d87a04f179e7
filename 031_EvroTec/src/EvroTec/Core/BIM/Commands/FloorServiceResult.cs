/*
 * Holds an outcome (a success flag, three counts and a message) that is fixed once initialized.
 */
namespace EvroTec.Core.BIM.Commands;

public sealed class FloorServiceResult
{
    public bool Success { get; init; }
    public int Solids { get; init; }
    public int Holes { get; init; }
    public int Purged { get; init; }
    /// <summary>
    /// Starts empty rather than null when no message is given.
    /// </summary>
    public string Message { get; init; } = "";
}
