/*
 * Records which visual properties a solid sets explicitly instead of inheriting them from its
 * layer or block, so they can be applied to the generated prism. CaptureFrom keeps each property
 * only when it is neither ByLayer nor ByBlock, and returns null when no property qualifies.
 * HasAnyOverride reports whether an instance holds any value.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using System;

namespace EvroTec.Modules.Fixture;

/// <summary>
/// Explicit visual characteristics of a source solid (non-ByLayer color,
/// Material, Linetype, LineWeight). Captured from the source solid so they
/// can be reapplied on the generated prism.
/// </summary>
public sealed class SolidVisualProps
{
    public Color? ExplicitColor { get; init; }
    public string? ExplicitMaterial { get; init; }
    public string? ExplicitLinetype { get; init; }
    public LineWeight? ExplicitLineWeight { get; init; }
    public double? ExplicitTransparencyAlpha { get; init; }

    /// <summary>Captures the visual characteristics of a source solid.</summary>
    public static SolidVisualProps? CaptureFrom(Solid3d? solid)
    {
        if (solid is null) return null;

        Color? color = null;
        string? material = null;
        string? linetype = null;
        LineWeight? lw = null;
        double? trans = null;

        var c = solid.Color;
        // Any other color method, such as an ACI index or a true color, counts as explicit.
        if (c.ColorMethod != ColorMethod.ByLayer && c.ColorMethod != ColorMethod.ByBlock)
            color = c;

        var mat = solid.Material;
        // "Global" is also treated as no override, so a solid using the default global material
        // captures no material.
        if (!string.IsNullOrWhiteSpace(mat)
            && !mat.Equals("Global", StringComparison.OrdinalIgnoreCase)
            && !mat.Equals("ByLayer", StringComparison.OrdinalIgnoreCase)
            && !mat.Equals("ByBlock", StringComparison.OrdinalIgnoreCase))
        {
            material = mat;
        }

        var lt = solid.Linetype;
        if (!string.IsNullOrWhiteSpace(lt)
            && !lt.Equals("ByLayer", StringComparison.OrdinalIgnoreCase)
            && !lt.Equals("ByBlock", StringComparison.OrdinalIgnoreCase))
        {
            linetype = lt;
        }

        // Only ByLayer and ByBlock are excluded, so a ByLineWeightDefault value is kept as
        // explicit.
        if (solid.LineWeight != LineWeight.ByLayer
            && solid.LineWeight != LineWeight.ByBlock)
        {
            lw = solid.LineWeight;
        }

        // When nothing explicit is found the result is null instead of an empty instance, so
        // callers can test for null.
        if (color is null && material is null && linetype is null && lw is null)
            return null;

        return new SolidVisualProps
        {
            ExplicitColor = color,
            ExplicitMaterial = material,
            ExplicitLinetype = linetype,
            ExplicitLineWeight = lw,
            ExplicitTransparencyAlpha = trans,
        };
    }

    /// <summary>Whether any visual override was captured.</summary>
    public bool HasAnyOverride =>
        ExplicitColor != null || ExplicitMaterial != null
        || ExplicitLinetype != null || ExplicitLineWeight != null
        || ExplicitTransparencyAlpha != null;
}
