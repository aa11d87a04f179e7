using System;
using System.Collections.Generic;

namespace EvroTec.Core.BIM.Geometry
{
    /// <summary>
    /// Static helpers for simple polygons given as vertex lists; the closing edge from the last
    /// vertex back to the first is implied, so the first vertex must not be repeated at the end.
    /// </summary>
    public static class PolygonMath
    {
        /// <summary>
        /// Tolleranza geometrica di default per il riconoscimento dei punti sui bordi.
        /// </summary>
        public const double DefaultEdgeTolerance = 1e-06;

        /// <summary>
        /// Verifica se il punto <c>pt</c> giace su un segmento <c>p0</c>--<c>p1</c>.<br/>
        /// La tolleranza <c>toll</c> e' definita sia in termini di distanza perpendicolare<br/>
        /// (disallineamento dal segmento), sia in termini di distanza longitudinale (secondo la<br/>
        /// direzione del segmento: vuol dire su di esso, non oltre gli estremi).
        /// </summary>
        static bool IsPointOnSegment(Vec2 pt, Vec2 p0, Vec2 p1, double toll)
        {
            double dx = p1.X - p0.X, dy = p1.Y - p0.Y;
            double len2 = dx * dx + dy * dy;

            // segmento degenerato
            if (len2 < 1e-20)
            {
                double dist = Math.Sqrt((pt.X - p0.X) * (pt.X - p0.X) + (pt.Y - p0.Y) * (pt.Y - p0.Y));
                return dist <= toll;
            }

            // distanza perpendicolare dalla retta (al quadrato) == cross*cross/len2
            double cross = (pt.X - p0.X) * dy - (pt.Y - p0.Y) * dx;
            // Squared distance, compared with toll squared, so no square root is needed on the
            // common path.
            double distPerp = cross * cross / len2;
            if (distPerp > toll * toll) return false;

            // la proiezione deve cadere dentro all'intervallo [0, 1]
            double t = ((pt.X - p0.X) * dx + (pt.Y - p0.Y) * dy) / len2;
            // Converts the absolute tolerance into units of t; with a segment of length 100 and
            // toll 1e-6, tTol is 1e-8.
            double tTol = toll / Math.Sqrt(len2);
            return t >= -tTol && t <= 1 + tTol;
        }

        public static bool IsPointInPolygon(Vec2 pt, IReadOnlyList<Vec2> polygon, double edgeTolerance = DefaultEdgeTolerance)
        {
            int n = polygon.Count;
            if (n < 3) return false;

            // I punti sui bordi contano come dentro
            int j = n - 1;
            // Edges are checked before the ray cast because the crossing parity is unreliable for
            // points lying on an edge.
            for (int i = 0; i < n; j = i++)
            {
                if (IsPointOnSegment(pt, polygon[i], polygon[j], edgeTolerance))
                    return true;
            }

            // Ray casting classico verso +X
            bool inside = false;
            for (int i = 0, k = n - 1; i < n; k = i++)
            {
                var pi = polygon[i];
                var pk = polygon[k];

                // In questo caso il raggio dal punto 'pt' verso +X interseca con il segmento dei vertici 'pi' --> 'pk'

                if (((pi.Y > pt.Y) != (pk.Y > pt.Y)) &&
                    (pt.X < (pk.X - pi.X) * (pt.Y - pi.Y) / (pk.Y - pi.Y) + pi.X))
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>
        /// Shoelace formula: positive for counter-clockwise order and negative for clockwise. For a
        /// unit square listed counter-clockwise, the result is 1.
        /// </summary>
        public static double SignedArea(IReadOnlyList<Vec2> polygon)
        {
            int n = polygon.Count;
            if (n < 3) return 0;

            double a = 0;
            for (int i = 0; i < n; i++)
            {
                var pi = polygon[i];
                var pj = polygon[(i + 1) % n];
                a += pi.X * pj.Y - pj.X * pi.Y;
            }
            return a / 2;
        }

        public static Vec2 Centroid(IReadOnlyList<Vec2> polygon)
        {
            int n = polygon.Count;
            if (n == 0) return new Vec2(0, 0);
            // With one or two vertices the first one is returned as is.
            if (n < 3) return polygon[0];

            double area = SignedArea(polygon);

            // Fallback Media algebrica
            if (Math.Abs(area) < 1e-10)
            {
                double sx = 0, sy = 0;
                foreach (var p in polygon) { sx += p.X; sy += p.Y; }
                return new Vec2(sx / n, sy / n);
            }

            double cx = 0, cy = 0;
            for (int i = 0; i < n; i++)
            {
                var pi = polygon[i];
                var pj = polygon[(i + 1) % n];
                double cross = pi.X * pj.Y - pj.X * pi.Y;

                cx += (pi.X + pj.X) * cross;
                cy += (pi.Y + pj.Y) * cross;
            }

            // Using the signed area makes the vertex order irrelevant, because its sign cancels
            // the sign of the cross sums.
            double denom = 1.0 / (6.0 * area);

            return new Vec2(cx * denom, cy * denom);
        }
    }
}
