using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM;

namespace MelteRex.Core.BIM.Dimensioning;

/// <summary>
/// Collects the edges of the generated BIM 3D entities (walls, pillars, columns, slabs and ceilings) inside the selection box,
/// in UCS: lines and polyline segments as they are, solids and other entities by the twelve edges of their
/// bounding box. zPlane is the given plane or the nearest edge depth; ortho tells a view along a UCS axis.
/// </summary>
internal static class BimDim3DExtractor
{
    public static void Extract(Database db, Transaction tr, BimDim3DParams p,
        out List<BimEdge3D> edges, out double zPlane, out bool ortho)
    {
        edges = new List<BimEdge3D>();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
        var box = p.SelectionBox3D;
        var ids = new List<ObjectId>();
        foreach (ObjectId id in ms) ids.Add(id);

        foreach (ObjectId id in ids)
        {
            if (!id.IsValid || id.IsErased) continue;
            if (tr.GetObject(id, OpenMode.ForRead) is not Entity ent) continue;
            BimEntityKind? kind = Classify(ent.Layer);
            if (kind == null) continue;
            Extents3d? b = ent.Bounds;
            if (!b.HasValue || !Overlaps(b.Value, box)) continue;

            switch (ent)
            {
                case Line l:
                    Add(edges, p, l.StartPoint, l.EndPoint, kind.Value, id);
                    break;
                case Polyline pl:
                    int n = pl.NumberOfVertices;
                    for (int i = 0; i < (pl.Closed ? n : n - 1); i++)
                        Add(edges, p, pl.GetPoint3dAt(i), pl.GetPoint3dAt((i + 1) % n), kind.Value, id);
                    break;
                default:
                    var mn = b.Value.MinPoint; var mx = b.Value.MaxPoint;
                    var c = new[]
                    {
                        new Point3d(mn.X, mn.Y, mn.Z), new Point3d(mx.X, mn.Y, mn.Z), new Point3d(mx.X, mx.Y, mn.Z), new Point3d(mn.X, mx.Y, mn.Z),
                        new Point3d(mn.X, mn.Y, mx.Z), new Point3d(mx.X, mn.Y, mx.Z), new Point3d(mx.X, mx.Y, mx.Z), new Point3d(mn.X, mx.Y, mx.Z),
                    };
                    for (int i = 0; i < 4; i++)
                    {
                        Add(edges, p, c[i], c[(i + 1) % 4], kind.Value, id);
                        Add(edges, p, c[4 + i], c[4 + (i + 1) % 4], kind.Value, id);
                        Add(edges, p, c[i], c[4 + i], kind.Value, id);
                    }
                    break;
            }
        }

        if (p.ZPlane.HasValue) zPlane = p.ZPlane.Value;
        else
        {
            zPlane = double.MaxValue;
            foreach (var e in edges) zPlane = Math.Min(zPlane, Math.Min(e.StartUcs.Z, e.EndUcs.Z));
            if (edges.Count == 0) zPlane = 0;
        }

        var axis = p.ViewDirection.Length > 0 ? p.ViewDirection.GetNormal() : Vector3d.ZAxis;
        var tol = new Tolerance(0.017, 0.017);
        ortho = axis.IsParallelTo(Vector3d.XAxis, tol) || axis.IsParallelTo(Vector3d.YAxis, tol) || axis.IsParallelTo(Vector3d.ZAxis, tol);
    }

    private static void Add(List<BimEdge3D> edges, BimDim3DParams p, Point3d a, Point3d b, BimEntityKind kind, ObjectId id)
    {
        if (a.DistanceTo(b) < 1e-9) return;
        edges.Add(new BimEdge3D(p.ToUcs(a), p.ToUcs(b), kind, id));
    }

    private static BimEntityKind? Classify(string layer)
    {
        string suffix = BimLayerUtils.GetSuffix(layer);
        return suffix switch
        {
            BimLayerUtils.SUFFIX_WALL => BimEntityKind.Wall,
            BimLayerUtils.SUFFIX_PILLAR or BimLayerUtils.SUFFIX_PILLAR_LOFT => BimEntityKind.Pillar,
            BimLayerUtils.SUFFIX_COLUMN => BimEntityKind.Column,
            BimLayerUtils.SUFFIX_FLOOR or BimLayerUtils.SUFFIX_SLAB or BimLayerUtils.SUFFIX_CEILING => BimEntityKind.Floor,
            _ => null,
        };
    }

    private static bool Overlaps(Extents3d a, Extents3d b) =>
        a.MinPoint.X <= b.MaxPoint.X && a.MaxPoint.X >= b.MinPoint.X &&
        a.MinPoint.Y <= b.MaxPoint.Y && a.MaxPoint.Y >= b.MinPoint.Y &&
        a.MinPoint.Z <= b.MaxPoint.Z && a.MaxPoint.Z >= b.MinPoint.Z;
}
