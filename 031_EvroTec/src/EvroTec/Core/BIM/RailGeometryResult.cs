/*
 * Holds the solids produced for a railing, its posts and handrail, together with any warnings. The
 * constructor replaces null lists with empty arrays, so Posts and Warnings are never null.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Core.BIM;

/// <summary>
/// Risultato della generazione della geometria del parapetto.
/// </summary>
public sealed class RailGeometryResult
{
    public IReadOnlyList<Solid3d> Posts { get; }
    public Solid3d Handrail { get; }
    /// <summary>
    /// Warnings alone do not make a result invalid.
    /// </summary>
    public bool IsValid => Posts?.Count > 0 || Handrail != null;
    public IReadOnlyList<string> Warnings { get; }

    public RailGeometryResult(
        IReadOnlyList<Solid3d> posts,
        Solid3d handrail,
        IReadOnlyList<string> warnings)
    {
        Posts    = posts    ?? global::System.Array.Empty<Solid3d>();
        Handrail = handrail;
        Warnings = warnings ?? global::System.Array.Empty<string>();
    }
}
