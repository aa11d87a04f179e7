using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace PolylineClipper
{
    /// <summary>
    /// Turns polyline arcs (bulged segments) into chords: the boundary's vertex list and the
    /// pieces of a clipped polyline segment.
    /// </summary>
    static class BoundaryHelper
    {
        /// <summary>
        /// Vertices of the closed polyline in WCS; a bulged segment is split into pieces,
        /// nSegmentsPerCircle for a full turn (at least one per arc). The closing vertex is not
        /// repeated.
        /// </summary>
        public static List<Point2d> TessellatePolyline(Polyline cPoly, int nSegmentsPerCircle)
        {
            var cPoints = new List<Point2d>();
            int nVerts = cPoly.NumberOfVertices;
            int nSegs = cPoly.Closed ? nVerts : nVerts - 1;
            for (int i = 0; i < nVerts; i++)
            {
                Point3d ptStart = cPoly.GetPoint3dAt(i);
                cPoints.Add(new Point2d(ptStart.X, ptStart.Y));
                if (i >= nSegs)
                    continue;
                double dBulge = cPoly.GetBulgeAt(i);
                if (Math.Abs(dBulge) < 1e-9)
                    continue;
                Point3d ptEnd = cPoly.GetPoint3dAt((i + 1) % nVerts);
                double dSweep = 4 * Math.Atan(dBulge);
                int nPieces = Math.Max(1, (int)Math.Ceiling(Math.Abs(dSweep) / (2 * Math.PI) * nSegmentsPerCircle));
                List<Point2d> cArc = ArcPoints(new Point2d(ptStart.X, ptStart.Y), new Point2d(ptEnd.X, ptEnd.Y), dBulge, nPieces);
                // Primo e ultimo punto sono i vertici stessi
                for (int k = 1; k < cArc.Count - 1; k++)
                    cPoints.Add(cArc[k]);
            }
            return cPoints;
        }

        /// <summary>
        /// The chords (start, end) of the arc from p0 to p1 with the given bulge, in nSteps
        /// equal pieces (Z = 0).
        /// </summary>
        public static IEnumerable<(Point3d, Point3d)> TessellateArcSegment(Point2d p0, Point2d p1, double dBulge, int nSteps)
        {
            List<Point2d> cArc = ArcPoints(p0, p1, dBulge, Math.Max(1, nSteps));
            for (int k = 0; k < cArc.Count - 1; k++)
                yield return (new Point3d(cArc[k].X, cArc[k].Y, 0), new Point3d(cArc[k + 1].X, cArc[k + 1].Y, 0));
        }

        /// <summary>
        /// nPieces + 1 points of the arc from p0 to p1 (bulge = tan(sweep / 4), positive
        /// counter-clockwise), both ends included.
        /// </summary>
        private static List<Point2d> ArcPoints(Point2d p0, Point2d p1, double dBulge, int nPieces)
        {
            double dSweep = 4 * Math.Atan(dBulge);
            double dChord = p0.GetDistanceTo(p1);
            double dRadius = dChord / (2 * Math.Sin(Math.Abs(dSweep) / 2));
            double dMidX = (p0.X + p1.X) / 2, dMidY = (p0.Y + p1.Y) / 2;
            double dAngChord = Math.Atan2(p1.Y - p0.Y, p1.X - p0.X);
            // Distanza con segno del centro dalla corda (negativa per archi oltre il semicerchio)
            double dSagDist = dRadius * Math.Cos(Math.Abs(dSweep) / 2);
            // Il centro sta a sinistra della corda per bulge positivo (arco antiorario)
            double dSide = dBulge > 0 ? 1 : -1;
            double cx = dMidX - Math.Sin(dAngChord) * dSagDist * dSide;
            double cy = dMidY + Math.Cos(dAngChord) * dSagDist * dSide;
            double dAng0 = Math.Atan2(p0.Y - cy, p0.X - cx);
            var cPoints = new List<Point2d> { p0 };
            for (int k = 1; k < nPieces; k++)
            {
                double dAng = dAng0 + dSweep * k / nPieces;
                cPoints.Add(new Point2d(cx + dRadius * Math.Cos(dAng), cy + dRadius * Math.Sin(dAng)));
            }
            cPoints.Add(p1);
            return cPoints;
        }
    }
}
