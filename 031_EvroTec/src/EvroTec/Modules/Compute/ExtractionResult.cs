using System.Collections.Generic;

namespace EvroTec.Modules.Compute;

/// <summary>
/// Composite result of an extraction pass.
/// Carries confirmed billing items, independent opening observations, and
/// per-wall openings for cutout.
///
/// Pure data container — no Autodesk dependencies.
/// </summary>
public sealed record ExtractionResult
{
    /// <summary>
    /// The three collections are stored by reference, not copied. Anything mutating the underlying
    /// list or dictionary after construction changes this result too.
    /// </summary>
    public ExtractionResult(
        IReadOnlyList<QuantityItem> Items,
        IReadOnlyList<OpeningInfo> Openings,
        IReadOnlyDictionary<string, IReadOnlyList<OpeningInfo>> OpeningsByWall)
    {
        // Openings and OpeningsByWall are set independently and are never checked against each
        // other. An opening may appear in both collections, and nothing guarantees the two agree.
        this.Items          = Items;
        this.Openings       = Openings;
        this.OpeningsByWall = OpeningsByWall;
    }

    /// <summary>Confirmed billing items — entities that deliver quantity.</summary>
    public IReadOnlyList<QuantityItem> Items { get; init; }

    /// <summary>
    /// All independent opening observations from host elements (doors, windows, caps).
    /// These are NOT billing items — they are source observations.
    /// </summary>
    public IReadOnlyList<OpeningInfo> Openings { get; init; }

    /// <summary>
    /// Per-wall openings cutting each wall.
    /// Key: wall identifier.
    /// </summary>
    public IReadOnlyDictionary<string, IReadOnlyList<OpeningInfo>> OpeningsByWall { get; init; }

    /// <summary>
    /// The out order matches the constructor, which lets a positional deconstruction yield items,
    /// openings and the per-wall map in that order.
    /// </summary>
    public void Deconstruct(
        out IReadOnlyList<QuantityItem> Items,
        out IReadOnlyList<OpeningInfo> Openings,
        out IReadOnlyDictionary<string, IReadOnlyList<OpeningInfo>> OpeningsByWall)
    {
        Items          = this.Items;
        Openings       = this.Openings;
        OpeningsByWall = this.OpeningsByWall;
    }
}
