namespace EvroTec.AcustiQ.Kernel;

/// <summary>
/// A single flanking path between the emitting and receiving rooms of a verification.
/// <paramref name="EmittingElementHandle"/> is the flanking element in the source room;
/// <paramref name="ReceivingElementHandle"/> is the flanking element in the receiving room.
/// </summary>
public sealed record FlankingPath(
    PathType Type,
    string JunctionId,
    string EmittingElementHandle,
    string ReceivingElementHandle);
