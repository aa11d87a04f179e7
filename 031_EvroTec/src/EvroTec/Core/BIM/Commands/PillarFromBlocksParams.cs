namespace EvroTec.Core.BIM.Commands;

/// <summary>
/// Plain record carrying the geometric/material parameters for
/// generating pillars from block references.
/// </summary>
public sealed record PillarFromBlocksParams
{
    /// <summary>
    /// Initializers read the current style each time a record is created, so later edits to
    /// PillarCurrentStyle affect new instances but never existing ones.
    /// </summary>
    public double BaseOffset { get; init; } = PillarCurrentStyle.BaseOffset;
    public double TopOffset { get; init; } = PillarCurrentStyle.TopOffset;
    public string MaterialName { get; init; } = PillarCurrentStyle.MaterialName;

    /// <summary>
    /// When true, selected blocks already carrying pillar data are
    /// re-tagged too.
    /// </summary>
    public bool RetagExisting { get; init; } = false;

    /// <summary>
    /// Same values as a plain new(); spelled out so RetagExisting is explicitly reset.
    /// </summary>
    public static PillarFromBlocksParams FromCurrentStyle() => new()
    {
        BaseOffset = PillarCurrentStyle.BaseOffset,
        TopOffset = PillarCurrentStyle.TopOffset,
        MaterialName = PillarCurrentStyle.MaterialName,
        RetagExisting = false,
    };

    /// <summary>
    /// Writes global state shared by every later default-built params object; RetagExisting is not
    /// stored.
    /// </summary>
    internal void ApplyToCurrentStyle()
    {
        PillarCurrentStyle.BaseOffset = BaseOffset;
        PillarCurrentStyle.TopOffset = TopOffset;
        PillarCurrentStyle.MaterialName = MaterialName;
    }
}
