using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using RoofSkeleton;

namespace EvroTec.Core.BIM.Commands;

/// <summary>
/// Hip-roof faces of a closed outline: the straight skeleton of the outline (RoofSkeleton.StraightSkeletonBuilder)
/// with each vertex raised by its distance from the eaves times the slope factor (rise over run).
/// </summary>
public static class StraightSkeleton
{
    public sealed record SkeletonVertex(double X, double Y, double Z);
    public sealed record SkeletonFace(List<SkeletonVertex> Vertices);
    public sealed class SkeletonResult
    {
        public List<SkeletonFace> Faces { get; } = new();
    }

    /// <param name="polygon">The outline, closed implicitly (the first point is not repeated).</param>
    /// <param name="slopeFactor">Rise per unit of horizontal distance (tan of the pitch).</param>
    public static SkeletonResult Compute(IList<(double x, double y)> polygon, double slopeFactor)
    {
        var result = new SkeletonResult();
        if (polygon == null) return result;
        var pts = polygon.Select(p => new Point3d(p.x, p.y, 0)).ToList();
        if (pts.Count > 1 && pts[0].DistanceTo(pts[pts.Count - 1]) < 1e-9) pts.RemoveAt(pts.Count - 1);
        if (pts.Count < 3) return result;
        // The builder walks the outline counter-clockwise.
        double area2 = 0;
        for (int i = 0; i < pts.Count; i++) { var a = pts[i]; var b = pts[(i + 1) % pts.Count]; area2 += a.X * b.Y - b.X * a.Y; }
        if (area2 < 0) pts.Reverse();

        // With slopeDegrees = 180/pi the builder's Z equals the skeleton height (the distance from the eaves).
        var faces = new StraightSkeletonBuilder().BuildFaces(pts, 180.0 / Math.PI);
        foreach (var f in faces)
            result.Faces.Add(new SkeletonFace(f.Select(p => new SkeletonVertex(p.X, p.Y, p.Z * slopeFactor)).ToList()));
        return result;
    }
}
