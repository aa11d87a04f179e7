using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Modules.Sweep;

/// <summary>
/// Helpers to stamp / read the per-solid BIM_TAG XRecord written onto
/// generated Solid3d objects.  The tag lives in
/// <c>Solid3d.ExtensionDictionary['BIM_TAG']</c> as a ResultBuffer:
///
///   1 : "Sweep"        — marker
///   2 : IfcClass       — class hint
///   3 : OffsetZ        — same as the work item
///   4 : WorkItemId     — link back to the registry entry
///   5 : PathHandle     — informational
/// </summary>
public static class SweepSolidTag
{
    public static void Write(Transaction tr, ObjectId solidId,
                             string ifcClass, double offsetZ, string workItemId, string pathHandle)
    {
        if (tr is null) throw new ArgumentNullException(nameof(tr));

        var solid = (Solid3d)tr.GetObject(solidId, OpenMode.ForWrite);
        // The extension dictionary is created before it is read, so ExtensionDictionary is not
        // null on an untagged solid.
        solid.CreateExtensionDictionary();
        var xd = (DBDictionary)tr.GetObject(solid.ExtensionDictionary, OpenMode.ForWrite);

        // Slot positions are the contract with ReadWorkItemId, which reads index 3; moving the
        // work-item id breaks the link back to the registry.
        var data = new ResultBuffer(
            new TypedValue(1,  "Sweep"),
            new TypedValue(1,  ifcClass),
            new TypedValue(40, offsetZ),
            new TypedValue(1,  workItemId),
            new TypedValue(1,  pathHandle));

        // An existing tag is overwritten in place, so writing it again on a solid never creates a
        // second BIM_TAG record.
        if (xd.Contains("BIM_TAG"))
        {
            var xr = (Xrecord)tr.GetObject(xd.GetAt("BIM_TAG"), OpenMode.ForWrite);
            xr.Data = data;
        }
        else
        {
            var xr = new Xrecord { Data = data };
            xd.SetAt("BIM_TAG", xr);
            tr.AddNewlyCreatedDBObject(xr, true);
        }
    }

    /// <summary>Read the WorkItemId stamped on a Solid3d, or null when not
    /// tagged.</summary>
    public static string ReadWorkItemId(Transaction tr, ObjectId solidId)
    {
        // Unlike Write, a null transaction gives "not tagged" here rather than an exception.
        if (tr is null) return null;
        // Any Entity is accepted here, not only Solid3d, so a tag on another entity type can be
        // read as well.
        if (tr.GetObject(solidId, OpenMode.ForRead) is not Entity ent) return null;
        if (ent.ExtensionDictionary.IsNull) return null;

        var xd = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
        if (!xd.Contains("BIM_TAG")) return null;

        var xr = (Xrecord)tr.GetObject(xd.GetAt("BIM_TAG"), OpenMode.ForRead);
        var arr = xr.Data?.AsArray();
        // At least four slots are needed to reach the work-item id; a non-string value in that
        // slot also comes back as null.
        if (arr is null || arr.Length <= 3) return null;
        return arr[3].Value as string;
    }
}

/// <summary>
/// Snapshot of a Solid3d's user-set visual properties.
/// Captured before a regenerate delete and reapplied to the rebuilt solid,
/// so editing an existing solid never silently clobbers a colour / material /
/// linetype the user had set in AutoCAD.
///
/// Stored values are nullable, where null means "the user hadn't set this on
/// the original solid — let the hosting layer drive."
/// </summary>
public sealed class SweepSolidVisualProps
{
    /// <summary>Explicit per-entity colour, or null to inherit layer.</summary>
    public Autodesk.AutoCAD.Colors.Color ExplicitColor { get; init; }
    /// <summary>Explicit per-entity material name, or null to inherit layer.</summary>
    public string ExplicitMaterial { get; init; }
    /// <summary>Explicit per-entity linetype, or null to inherit layer.</summary>
    public string ExplicitLinetype { get; init; }
    /// <summary>Explicit per-entity lineweight, or null to inherit layer.</summary>
    public Autodesk.AutoCAD.DatabaseServices.LineWeight? ExplicitLineWeight { get; init; }
    /// <summary>Explicit per-entity transparency, or null to inherit layer.</summary>
    public double? ExplicitTransparencyAlpha { get; init; }

    /// <summary>True when at least one of the visual slots is set and worth
    /// reapplying — callers can skip the fix-up step when nothing's there.</summary>
    public bool HasAnyOverride =>
           ExplicitColor != null
        || ExplicitMaterial != null
        || ExplicitLinetype != null
        || ExplicitLineWeight != null
        || ExplicitTransparencyAlpha != null;

    /// <summary>Read the visual properties off a Solid3d.  Values that are
    /// inherited (ColorMethod ByLayer / ByBlock, Material "Global" / "ByLayer" /
    /// "ByBlock", Linetype "ByLayer" / "ByBlock", LineWeight ByLayer / ByBlock)
    /// are returned as null so the new solid keeps inheriting instead of being
    /// pinned to a copy of the layer.  Returns null when nothing is set.</summary>
    public static SweepSolidVisualProps CaptureFrom(Autodesk.AutoCAD.DatabaseServices.Solid3d solid)
    {
        // CaptureFrom returns null both for a null solid and for a solid with nothing explicit, so
        // callers must handle null before reading HasAnyOverride.
        if (solid is null) return null;

        Autodesk.AutoCAD.Colors.Color color = null;
        string mat = null;
        string lt = null;
        Autodesk.AutoCAD.DatabaseServices.LineWeight? lw = null;

        // Colour: ByLayer or ByBlock means "inherit"; keep null.
        var c = solid.Color;
        // Colour methods other than ByLayer and ByBlock, such as ByAci or ByColor, count as
        // explicit and are kept as they are.
        if (c.ColorMethod != Autodesk.AutoCAD.Colors.ColorMethod.ByLayer
            && c.ColorMethod != Autodesk.AutoCAD.Colors.ColorMethod.ByBlock)
            color = c;

        // Material: empty, "Global", "ByLayer" or "ByBlock" mean "inherit".
        var mn = solid.Material;
        // The material names are compared without regard to case, so "bylayer" and "BYLAYER" both
        // count as inherited.
        if (!string.IsNullOrWhiteSpace(mn)
            && !mn.Equals("Global",  StringComparison.OrdinalIgnoreCase)
            && !mn.Equals("ByLayer", StringComparison.OrdinalIgnoreCase)
            && !mn.Equals("ByBlock", StringComparison.OrdinalIgnoreCase))
            mat = mn;

        // Linetype: blank / ByLayer / ByBlock → inherit.
        var lty = solid.Linetype;
        // The linetype names are compared without regard to case, so "bylayer" and "BYBLOCK" both
        // count as inherited.
        if (!string.IsNullOrWhiteSpace(lty)
            && !lty.Equals("ByLayer", StringComparison.OrdinalIgnoreCase)
            && !lty.Equals("ByBlock", StringComparison.OrdinalIgnoreCase))
            lt = lty;

        // LineWeight: ByLayer (-1) and ByBlock (-2) mean inherit.
        if (solid.LineWeight != Autodesk.AutoCAD.DatabaseServices.LineWeight.ByLayer
            && solid.LineWeight != Autodesk.AutoCAD.DatabaseServices.LineWeight.ByBlock)
            lw = solid.LineWeight;

        // Transparency is not captured.
        double? alpha = null;

        // No signal at all → caller can fall back to the layer.
        if (color == null && mat == null && lt == null && lw == null)
            return null;

        // The transparency slot is always null here, so HasAnyOverride is true only through
        // colour, material, linetype or lineweight.
        return new SweepSolidVisualProps
        {
            ExplicitColor          = color,
            ExplicitMaterial       = mat,
            ExplicitLinetype       = lt,
            ExplicitLineWeight     = lw,
            ExplicitTransparencyAlpha = alpha,
        };
    }
}
