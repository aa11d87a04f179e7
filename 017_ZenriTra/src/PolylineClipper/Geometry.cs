using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace PolylineClipper
{
    /// <summary>
    /// Planar helpers of the clipper: the kept piece of a segment, the crossings of a segment
    /// with a circle or with another segment, and the point-in-polygon test.
    /// </summary>
    static class Geometry
    {
        const double Eps = 1e-12;

        /// <summary>
        /// A piece of a clipped segment, from P0 to P1.
        /// </summary>
        public readonly struct Seg
        {
            public readonly Point3d P0;
            public readonly Point3d P1;

            public Seg(Point3d p0, Point3d p1)
            {
                P0 = p0;
                P1 = p1;
            }
        }

        /// <summary>
        /// Parameters u in [0, 1] along a -> b where the segment crosses the circle (center, r).
        /// </summary>
        public static IEnumerable<double> CircleSegmentIntersection(Point2d center, double r, Point2d a, Point2d b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            double fx = a.X - center.X, fy = a.Y - center.Y;
            double qa = dx * dx + dy * dy;
            if (qa < Eps) yield break;
            double qb = 2 * (fx * dx + fy * dy);
            double qc = fx * fx + fy * fy - r * r;
            double disc = qb * qb - 4 * qa * qc;
            if (disc < 0) yield break;
            double sq = Math.Sqrt(disc);
            double u1 = (-qb - sq) / (2 * qa);
            double u2 = (-qb + sq) / (2 * qa);
            if (u1 >= 0 && u1 <= 1) yield return u1;
            if (sq > Eps && u2 >= 0 && u2 <= 1) yield return u2;
        }

        /// <summary>
        /// Parameter t along p0 -> p1 where it crosses the segment a -> b; NaN when they don't
        /// cross (or are parallel).
        /// </summary>
        public static double SegSegT(Point2d p0, Point2d p1, Point2d a, Point2d b)
        {
            double rx = p1.X - p0.X, ry = p1.Y - p0.Y;
            double sx = b.X - a.X, sy = b.Y - a.Y;
            double den = rx * sy - ry * sx;
            if (Math.Abs(den) < Eps) return double.NaN;
            double qx = a.X - p0.X, qy = a.Y - p0.Y;
            double t = (qx * sy - qy * sx) / den;
            double u = (qx * ry - qy * rx) / den;
            if (t < 0 || t > 1 || u < 0 || u > 1) return double.NaN;
            return t;
        }

        /// <summary>
        /// Even-odd (ray casting) test of p against the closed polygon poly.
        /// </summary>
        public static bool IsPointInside(Point2d p, IList<Point2d> poly)
        {
            bool inside = false;
            int n = poly.Count;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                Point2d pi = poly[i], pj = poly[j];
                if ((pi.Y > p.Y) != (pj.Y > p.Y) &&
                    p.X < (pj.X - pi.X) * (p.Y - pi.Y) / (pj.Y - pi.Y) + pi.X)
                    inside = !inside;
            }
            return inside;
        }
    }
}
