using System;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
namespace EvroTec.Core.BIM.Commands;

/// <summary>
/// Rezolva proprietatile vizuale ale clonelor la scriere in layout, dupa <see cref="PlotColorMode"/>.
/// </summary>
internal static class PlotVisualResolver
{
    // Dispatcher: rezolva culoarea clonei in functie de modul de culoare ales.
    internal static void Apply(Entity clone, string sourceLayer, Transaction tr, Database db, PlotColorMode colorMode)
    {
        switch (colorMode)
        {
            case PlotColorMode.Resolved:
            // Resolved copies the source layer's values into the clone, so the sheet no longer
            // depends on that layer.
            ApplyResolved(clone, sourceLayer, tr, db);
            return;
            case PlotColorMode.ByBlock:
            ApplyByBlock(clone);
            return;
            case PlotColorMode.Preserve:
            default:
            // Preserve and any unknown mode leave the clone untouched.
            return;
        }
    }

    // -------------------------------------------------------------------------
    // Helpers interne
    // -------------------------------------------------------------------------

    // Rezolva proprietatile mostenite la momentul clonarii: culoarea, linetype-ul,
    // grosimea si transparenta ByLayer/ByBlock iau valorile layer-ului-sursa.
    private static void ApplyResolved(Entity clone, string sourceLayer, Transaction tr, Database db)
    {
        var layer = OpenSourceLayer(sourceLayer, tr, db);
        // The clone is left as it is, not defaulted, when its source layer is missing.
        if (layer is null) return; // layer-ul-sursa disparut -> ramane neschimbat
        // Both ByLayer and ByBlock colours take the layer colour, since a clone on a sheet has no
        // enclosing block to inherit from.
        if (IsInherited(clone.Color))
            clone.Color = layer.Color;
        if (IsLinetypeInherited(clone))
        {
            var id = layer.LinetypeObjectId;
            // A null or invalid linetype id on the layer leaves the clone's linetype unchanged.
            if (!id.IsNull && id.IsValid) clone.LinetypeId = id;
        }
        // Only ByLayer weights are replaced; a ByBlock weight on the clone stays as it is.
        if (clone.LineWeight == LineWeight.ByLayer)
        {
            var lw = layer.LineWeight;
            // The layer's weight is copied only when it is concrete, so the clone never ends up
            // with an inherited weight.
            if (lw != LineWeight.ByLayer && lw != LineWeight.ByBlock)
                clone.LineWeight = lw;
        }
        // Transparenta ByLayer ia valoarea layer-ului, daca aceasta nu e tot ByLayer.
        if (clone.Transparency.IsByLayer)
        {
            var t = layer.Transparency;
            if (!t.IsByLayer) clone.Transparency = t;
        }
    }

    // Seteaza culoarea, grosimea si linetype-ul clonei pe ByBlock.
    private static void ApplyByBlock(Entity clone)
    {
        // Index 0 with the ByBlock method is the ByBlock colour.
        clone.Color = Color.FromColorIndex(ColorMethod.ByBlock, 0);
        clone.LineWeight = LineWeight.ByBlock;
        // Setting the linetype by name assumes the ByBlock linetype record exists in the database.
        clone.Linetype = "ByBlock";
        // Transparenta ramane neschimbata.
    }

    // Layer-ul-sursa din tabela de layere a desenului. Null = nu exista.
    private static LayerTableRecord? OpenSourceLayer(string layerName, Transaction tr, Database db)
    {
        try
        {
            var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            // Has is checked first because the indexer throws for a missing name.
            if (!lt.Has(layerName)) return null;
            return (LayerTableRecord)tr.GetObject(lt[layerName], OpenMode.ForRead);
        }
        catch { return null; }
    }

    private static bool IsInherited(Color color) =>
        color.ColorMethod == ColorMethod.ByLayer
        || color.ColorMethod == ColorMethod.ByBlock;

    private static bool IsLinetypeInherited(Entity clone)
    {
        var lt = clone.Linetype;
        return string.Equals(lt, "ByLayer", StringComparison.OrdinalIgnoreCase)
            || string.Equals(lt, "ByBlock", StringComparison.OrdinalIgnoreCase);
    }
}
