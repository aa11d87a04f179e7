namespace Analist.SlamImport;

/// <summary>One topic of a bag, with the raw connection header it was recorded with.</summary>
public sealed record BagConnection(uint Id, string Topic, string MessageType)
{
    /// <summary>
    /// Holds the connection record's data block unchanged, so the slicer can copy it into new
    /// connection records as is.
    /// </summary>
    public byte[] InnerHeader { get; init; } = [];
}
