using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM;
using EvroTec.Core.BIM.Model;

namespace MelteRex.Core.BIM.Export;

/// <summary>
/// Fills an IfcStep21Writer from the generated BIM solids: one storey per source (level) layer at the level's
/// base elevation; solids on the layers of prismatic elements (walls, slabs, ceilings, pillars, columns) as
/// extruded profiles (BimProfileExtractor), the others, or a profile that cannot be read, as a faceted box of
/// their extents. Lengths are written in millimetres (drawing in metres).
/// </summary>
public static class IfcModelBuilder
{
    private static readonly HashSet<string> ExtrudableSuffixes = new(StringComparer.OrdinalIgnoreCase)
    {
        BimLayerUtils.SUFFIX_WALL, BimLayerUtils.SUFFIX_FLOOR, BimLayerUtils.SUFFIX_CEILING, BimLayerUtils.SUFFIX_SLAB,
        BimLayerUtils.SUFFIX_PILLAR, BimLayerUtils.SUFFIX_PILLAR_LOFT, BimLayerUtils.SUFFIX_COLUMN,
    };

    /// <summary>True for the generated layers whose solids are prisms (a profile extruded along one axis).</summary>
    public static bool IsExtrudableSuffix(string suffix) => ExtrudableSuffixes.Contains(suffix ?? "");

    /// <summary>Adds every generated solid of the drawing; returns (extruded, faceted) counts.</summary>
    public static (int Extruded, int Faceted) Build(Database db, Transaction tr, IfcStep21Writer writer)
    {
        BimProfileExtractor.UnitScale = 1000.0;
        int extruded = 0, faceted = 0;
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
        foreach (ObjectId id in ms)
        {
            if (tr.GetObject(id, OpenMode.ForRead) is not Solid3d solid) continue;
            string suffix = BimLayerUtils.GetSuffix(solid.Layer) ?? "";
            if (suffix.Length == 0) continue;
            string source = BimLayerUtils.GetSourceLayer(solid.Layer);
            double elevation = LevelManager.HasLevel(source) ? LevelManager.Get(source).BaseElevation : 0.0;
            int storey = writer.GetOrCreateStorey(source, elevation);
            string name = source + " " + solid.Handle;

            if (IsExtrudableSuffix(suffix))
            {
                BimProfileExtractor.ProfileData? p = null;
                try { p = BimProfileExtractor.Extract(tr, id); } catch (System.Exception) { }
                if (p != null)
                {
                    writer.AddElement(suffix, name, storey, p.Polygon.Select(v => (v.X, v.Y)).ToList(), p.BaseZ, p.Height,
                        p.Inners.Select(h => h.Select(v => (v.X, v.Y)).ToList()).ToList(),
                        (IfcStep21Writer.ExtrusionAxis)(int)p.Axis);
                    extruded++;
                    continue;
                }
            }
            Extents3d? b = solid.Bounds;
            if (!b.HasValue) continue;
            writer.AddElement(suffix, name, storey, BoxFaces(b.Value.MinPoint, b.Value.MaxPoint));
            faceted++;
        }
        return (extruded, faceted);
    }

    private static List<(List<(double x, double y, double z)> outer, List<List<(double x, double y, double z)>> inner)> BoxFaces(Point3d mn, Point3d mx)
    {
        (double x, double y, double z) P(double x, double y, double z) => (x * 1000.0, y * 1000.0, z * 1000.0);
        var c = new[]
        {
            P(mn.X, mn.Y, mn.Z), P(mx.X, mn.Y, mn.Z), P(mx.X, mx.Y, mn.Z), P(mn.X, mx.Y, mn.Z),
            P(mn.X, mn.Y, mx.Z), P(mx.X, mn.Y, mx.Z), P(mx.X, mx.Y, mx.Z), P(mn.X, mx.Y, mx.Z),
        };
        int[][] quads = { new[] { 0, 3, 2, 1 }, new[] { 4, 5, 6, 7 }, new[] { 0, 1, 5, 4 }, new[] { 1, 2, 6, 5 }, new[] { 2, 3, 7, 6 }, new[] { 3, 0, 4, 7 } };
        return quads.Select(q => (q.Select(i => c[i]).ToList(), new List<List<(double x, double y, double z)>>())).ToList();
    }
}
