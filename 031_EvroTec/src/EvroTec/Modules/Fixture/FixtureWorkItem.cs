using System;
using System.Collections.Generic;

namespace EvroTec.Modules.Fixture;

/// <summary>
/// One source: one generated prism / hexahedron. Persisted in the drawing as
/// XRECORD under NOD (<c>FXT_WI_###</c>).
/// </summary>
/// <param name="Id">Unique identifier (<c>FXT_WI_001</c>, …).</param>
/// <param name="Name">Display name — typically zone / space name.</param>
/// <param name="BaseZ">Elevation of the bottom base of the prism relative to the host.</param>
/// <param name="Thickness">Prism height (above BaseZ), positive in drawing units (mm).</param>
/// <param name="IfcClass">Target IFC class (<see cref="FixtureConstants.DefaultIfcClass"/> in minimal version).</param>
/// <param name="SourceHandles">Handles of source polylines — used for cleanup.</param>
/// <param name="TaperAngleDeg">
/// Taper angle of the side faces in degrees, valid in <c>[-</c>
/// <see cref="FixtureConstants.TaperMaxDeg"/><c>, +TaperMaxDeg]</c>.
/// <c>0</c> = classic prism.
/// </param>
public sealed record FixtureWorkItem(
    string Id,
    string Name,
    double BaseZ,
    double Thickness,
    string IfcClass,
    IReadOnlyList<string> SourceHandles,
    double TaperAngleDeg = FixtureConstants.TaperDefaultDeg)
{
    /// <summary>Validates the record and throws <see cref="ArgumentException"/>.</summary>
    public void Validate()
    {
        // Every rule here must hold before FixtureRegistry.Save writes the record; a failing item
        // throws and nothing is written.
        if (string.IsNullOrWhiteSpace(Id))
            throw new ArgumentException("WorkItem Id cannot be empty.", nameof(Id));
        if (string.IsNullOrWhiteSpace(Name))
            throw new ArgumentException("WorkItem Name cannot be empty.", nameof(Name));
        // Zero thickness is rejected as well as negative, so the prism always has a non-zero
        // height.
        if (Thickness <= 0)
            throw new ArgumentException("Thickness must be positive.", nameof(Thickness));
        // An item must own at least one source handle; an empty list is treated like null.
        if (SourceHandles is null || SourceHandles.Count == 0)
            throw new ArgumentException("At least one source handle is required.", nameof(SourceHandles));

        // The bound is inclusive: exactly ±44° passes, 44.0001° throws.
        if (Math.Abs(TaperAngleDeg) > FixtureConstants.TaperMaxDeg)
            throw new ArgumentException(
                $"TaperAngleDeg must be in [{-FixtureConstants.TaperMaxDeg}, " +
                $"+{FixtureConstants.TaperMaxDeg}].",
                nameof(TaperAngleDeg));
    }
}
