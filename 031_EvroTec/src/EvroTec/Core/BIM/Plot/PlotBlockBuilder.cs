using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Core.BIM.Commands;

/// <summary>
/// Builds the BIM_PLOT block: copies of the entities on "&lt;layer&gt;_EXP", scaled from model units (metres)
/// to paper millimetres at 1:<c>scaleDenominator</c>, their layers and colours set by the plot profile,
/// and one reference of the block placed at the insertion point.
/// </summary>
public static class PlotBlockBuilder
{
    public static ObjectId Build(Database db, Transaction tr, BlockTableRecord msBtr, string sourceLayer,
        int scaleDenominator, Point3d insertionPoint, PlotProfile profile, out string blockDefName)
    {
        blockDefName = "";
        string expLayer = sourceLayer + "_EXP";
        var sources = new List<Entity>();
        foreach (ObjectId id in msBtr)
        {
            if (tr.GetObject(id, OpenMode.ForRead) is Entity e && !e.IsErased
                && string.Equals(e.Layer, expLayer, StringComparison.OrdinalIgnoreCase) && !(e is BlockReference))
                sources.Add(e);
        }
        if (sources.Count == 0) return ObjectId.Null;

        // Base point: lower-left corner of the geometry, so the block's origin sits on the insertion point.
        Extents3d? ext = null;
        foreach (var e in sources)
        {
            var b = e.Bounds;
            if (!b.HasValue) continue;
            if (ext.HasValue) { var x = ext.Value; x.AddExtents(b.Value); ext = x; } else ext = b;
        }
        Point3d basePt = ext?.MinPoint ?? Point3d.Origin;
        double factor = 1000.0 / Math.Max(1, scaleDenominator);
        Matrix3d toBlock = Matrix3d.Scaling(factor, Point3d.Origin) * Matrix3d.Displacement(Point3d.Origin - new Point3d(basePt.X, basePt.Y, 0));

        var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
        string baseName = "BIM_PLOT_" + sourceLayer + "_1_" + scaleDenominator;
        string name = baseName;
        for (int n = 2; bt.Has(name); n++) name = baseName + "_" + n;

        var btr = new BlockTableRecord { Name = name, Origin = Point3d.Origin };
        ObjectId btrId = bt.Add(btr);
        tr.AddNewlyCreatedDBObject(btr, true);

        var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
        foreach (var src in sources)
        {
            var copy = (Entity)src.Clone();
            copy.TransformBy(toBlock);
            string srcLayer = src.Layer.EndsWith("_EXP", StringComparison.OrdinalIgnoreCase) ? src.Layer.Substring(0, src.Layer.Length - 4) : src.Layer;
            string destLayer = profile.ResolveLayer(srcLayer);
            EnsureLayer(db, tr, destLayer, src.Layer);
            switch (profile.ColorMode)
            {
                case PlotColorMode.ByBlock:
                    copy.Color = Color.FromColorIndex(ColorMethod.ByBlock, 0);
                    copy.Layer = "0";
                    break;
                case PlotColorMode.Resolved:
                    // Colour and line weight frozen from the source layer.
                    if (src.ColorIndex == 256 && lt.Has(src.Layer))
                    {
                        var ltr = (LayerTableRecord)tr.GetObject(lt[src.Layer], OpenMode.ForRead);
                        copy.Color = ltr.Color;
                        copy.LineWeight = ltr.LineWeight;
                    }
                    copy.Layer = destLayer;
                    break;
                default:
                    copy.Layer = destLayer;
                    break;
            }
            btr.AppendEntity(copy);
            tr.AddNewlyCreatedDBObject(copy, true);
        }

        var br = new BlockReference(insertionPoint, btrId);
        var refId = msBtr.AppendEntity(br);
        tr.AddNewlyCreatedDBObject(br, true);
        blockDefName = name;
        return refId;
    }

    /// <summary>Erases the block definition with its entities (its references must already be erased).</summary>
    public static void PurgeBlockDefinition(Database db, Transaction tr, string blockDefName)
    {
        if (string.IsNullOrEmpty(blockDefName)) return;
        var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
        if (!bt.Has(blockDefName)) return;
        var btr = (BlockTableRecord)tr.GetObject(bt[blockDefName], OpenMode.ForWrite);
        foreach (ObjectId id in btr)
            if (tr.GetObject(id, OpenMode.ForWrite) is Entity e && !e.IsErased) e.Erase();
        btr.Erase();
    }

    private static void EnsureLayer(Database db, Transaction tr, string name, string likeLayer)
    {
        var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
        if (lt.Has(name)) return;
        lt.UpgradeOpen();
        var rec = new LayerTableRecord { Name = name };
        if (lt.Has(likeLayer))
        {
            var like = (LayerTableRecord)tr.GetObject(lt[likeLayer], OpenMode.ForRead);
            rec.Color = like.Color;
            rec.LineWeight = like.LineWeight;
        }
        lt.Add(rec);
        tr.AddNewlyCreatedDBObject(rec, true);
    }
}
