/*
 * Immutable record of one element: its layer stack, optional laboratory Rw and Ln values with
 * source hints, linings, and a structural type that defaults to Unknown.
 */
namespace EvroTec.AcustiQ.Kernel;

public sealed record AcusticElement(
    string Handle,
    Stratigraphy Stratigraphy,
    double? RwLab = null,
    RwSource? RwSourceHint = null,
    IReadOnlyList<LiningLayer>? Linings = null,
    StructuralType Structural = StructuralType.Unknown,
    double? LnEq0WLab = null,
    RwSource? LnSourceHint = null,
    ImpactLining? ImpactLining = null,
    CeilingLining? CeilingLining = null);
