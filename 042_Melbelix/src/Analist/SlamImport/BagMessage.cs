namespace Analist.SlamImport;

/// <summary>A single message read from a bag.</summary>
public readonly record struct BagMessage(BagConnection Connection, double TimeSec, byte[] Data)
{
    /// <summary>
    /// Kept as the raw seconds and nanoseconds so the slicer writes the time back bit for bit,
    /// without a round trip through the double.
    /// </summary>
    public uint Sec { get; init; }
    public uint Nsec { get; init; }
}
