/*
 * Reads vertex coordinates and simple shape measures out of AutoCAD polyline-like entities. The
 * entry points take an Entity, DBObject or ObjectId and test its runtime type. Polylines go to
 * type-specific vertex readers and faces go to AnpFacesMng. Lines, splines and arcs give only
 * their end points, and circles only their start point. Id-based variants open the entity through
 * AnpPromptMng, either on their own, with a caller's transaction, or with the one held in
 * AnpTransactionMng.m_ta. The other helpers turn the point lists into averages, a bounding-box
 * centre, a point-in-polygon answer, an edge ratio, corner-angle checks and a winding direction,
 * and an unsupported type gives an empty list or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace ZenriTra
{
    partial class AnpPolylineMng
    {
        /// <summary>
        /// Tests the runtime type branch by branch, and the first match wins. Polyline kinds and
        /// faces give their vertices, Line, Spline and Arc give only their two end points, and
        /// Circle gives only its start point, so the curve between those points is not sampled. Any
        /// other type, or null, leaves the list empty.
        /// </summary>
        public static List<Point3d> GetPoints3DFromPolyline(Entity cPolyEnt)
        {
            List<Point3d> res = new List<Point3d>();

            if (cPolyEnt is Polyline)
            {
                res = GetPoints3DFromPolyline(cPolyEnt as Polyline);
            }
            else if (cPolyEnt is Polyline2d)
            {
                // The out parameter replaces the empty list created above with the one the 2D
                // reader builds.
                GetPoints3DFromPolyline2D(cPolyEnt as Polyline2d, out res);
            }
            else if (cPolyEnt is Polyline3d)
            {
                GetPoints3DFromPolyline3D(cPolyEnt as Polyline3d, out res);
            }
            else if (cPolyEnt is Face)
            {
                AnpFacesMng.GetPointsFromFace(cPolyEnt, out res, true);
            }
            else if (cPolyEnt is Line)
            {
                Line cLine = cPolyEnt as Line;
                res.Add(cLine.StartPoint);
                res.Add(cLine.EndPoint);
            }
            else if (cPolyEnt is Spline)
            {
                Spline cSpline = cPolyEnt as Spline;
                res.Add(cSpline.StartPoint);
                res.Add(cSpline.EndPoint);
            }
            else if (cPolyEnt is Arc)
            {
                Arc cArc = cPolyEnt as Arc;
                res.Add(cArc.StartPoint);
                res.Add(cArc.EndPoint);
            }
            else if (cPolyEnt is Circle)
            {
                Circle cCircle = cPolyEnt as Circle;
                // A circle yields a single-item list.
                res.Add(cCircle.StartPoint);
            }
            return res;
        }

        /// <summary>
        /// Uses the same type dispatch, the same readers and the same end-point rules as the Entity
        /// overload above, so it returns the same points.
        /// </summary>
        public static List<Point3d> GetPoints3DFromPolylineEx(Entity cPolyEnt)
        {
            List<Point3d> res = new List<Point3d>();

            if (cPolyEnt is Polyline)
            {
                res = GetPoints3DFromPolyline(cPolyEnt as Polyline);
            }
            else if (cPolyEnt is Polyline2d)
            {
                GetPoints3DFromPolyline2D(cPolyEnt as Polyline2d, out res);
            }
            else if (cPolyEnt is Polyline3d)
            {
                GetPoints3DFromPolyline3D(cPolyEnt as Polyline3d, out res);
            }
            else if (cPolyEnt is Face)
            {
                AnpFacesMng.GetPointsFromFace(cPolyEnt, out res, true);
            }
            else if (cPolyEnt is Line)
            {
                Line cLine = cPolyEnt as Line;
                res.Add(cLine.StartPoint);
                res.Add(cLine.EndPoint);
            }
            else if (cPolyEnt is Spline)
            {
                Spline cSpline = cPolyEnt as Spline;
                res.Add(cSpline.StartPoint);
                res.Add(cSpline.EndPoint);
            }
            else if (cPolyEnt is Arc)
            {
                Arc cArc = cPolyEnt as Arc;
                res.Add(cArc.StartPoint);
                res.Add(cArc.EndPoint);
            }
            else if (cPolyEnt is Circle)
            {
                Circle cCircle = cPolyEnt as Circle;
                res.Add(cCircle.StartPoint);
            }
            return res;
        }

        /// <summary>
        /// Opens the entity through AnpPromptMng.GetEntityById before dispatching. A null, invalid
        /// or erased id, or a failed open, returns an empty list instead of throwing. Otherwise the
        /// branches match the Entity overload.
        /// </summary>
        public static List<Point3d> GetPoints3DFromPolyline(ObjectId cPolyId)
        {
            if (cPolyId == ObjectId.Null || !cPolyId.IsValid || cPolyId.IsErased) return new List<Point3d>();
            List<Point3d> res = new List<Point3d>();
            DBObject cEnt;
            if (!AnpPromptMng.GetEntityById(cPolyId, out cEnt)) return res;
            if (cEnt is Polyline)
            {
                res = GetPoints3DFromPolyline(cEnt as Polyline);
            }
            else if (cEnt is Polyline2d)
            {
                GetPoints3DFromPolyline2D(cEnt as Polyline2d, out res);
            }
            else if (cEnt is Polyline3d)
            {
                GetPoints3DFromPolyline3D(cEnt as Polyline3d, out res);
            }
            else if (cEnt is Face)
            {
                AnpFacesMng.GetPointsFromFace(cEnt, out res, true);
            }
            else if (cEnt is Line)
            {
                Line cLine = cEnt as Line;
                res.Add(cLine.StartPoint);
                res.Add(cLine.EndPoint);
            }
            else if (cEnt is Spline)
            {
                Spline cSpline = cEnt as Spline;
                res.Add(cSpline.StartPoint);
                res.Add(cSpline.EndPoint);
            }
            else if (cEnt is Arc)
            {
                Arc cArc = cEnt as Arc;
                res.Add(cArc.StartPoint);
                res.Add(cArc.EndPoint);
            }
            else if (cEnt is Circle)
            {
                Circle cCircle = cEnt as Circle;
                res.Add(cCircle.StartPoint);
            }
            return res;
        }

        /// <summary>
        /// For callers already inside a transaction. ta is used both to open the entity and to read
        /// the vertices of Polyline2d and Polyline3d, whose vertices are separate database objects.
        /// Faces go through GetPointsFromFaceOneTr, which receives neither the transaction nor the
        /// flag.
        /// </summary>
        public static List<Point3d> GetPoints3DFromPolylineOneTr(Transaction ta, ObjectId cPolyId)
        {
            if (cPolyId == ObjectId.Null || !cPolyId.IsValid || cPolyId.IsErased) return new List<Point3d>();
            List<Point3d> res = new List<Point3d>();
            DBObject cEnt;
            if (!AnpPromptMng.GetEntityByIdOneTr(ta, cPolyId, out cEnt)) return res;
            if (cEnt is Polyline)
            {
                res = GetPoints3DFromPolyline(cEnt as Polyline);
            }
            else if (cEnt is Polyline2d)
            {
                GetPoints3DFromPolyline2DOneTr(ta, cEnt as Polyline2d, out res);
            }
            else if (cEnt is Polyline3d)
            {
                GetPoints3DFromPolyline3DOneTr(ta, cEnt as Polyline3d, out res);
            }
            else if (cEnt is Face)
            {
                AnpFacesMng.GetPointsFromFaceOneTr(cEnt, out res);
            }
            else if (cEnt is Line)
            {
                Line cLine = cEnt as Line;
                res.Add(cLine.StartPoint);
                res.Add(cLine.EndPoint);
            }
            else if (cEnt is Spline)
            {
                Spline cSpline = cEnt as Spline;
                res.Add(cSpline.StartPoint);
                res.Add(cSpline.EndPoint);
            }
            else if (cEnt is Arc)
            {
                Arc cArc = cEnt as Arc;
                res.Add(cArc.StartPoint);
                res.Add(cArc.EndPoint);
            }
            else if (cEnt is Circle)
            {
                Circle cCircle = cEnt as Circle;
                res.Add(cCircle.StartPoint);
            }
            return res;
        }

        /// <summary>
        /// Same as the overload taking a transaction, but uses the shared AnpTransactionMng.m_ta,
        /// so the result depends on whatever transaction that field holds at call time.
        /// </summary>
        public static List<Point3d> GetPoints3DFromPolylineTr(ObjectId cPolyId)
        {
            if (cPolyId == ObjectId.Null || !cPolyId.IsValid || cPolyId.IsErased) return new List<Point3d>();
            List<Point3d> res = new List<Point3d>();
            DBObject cEnt;
            if (!AnpPromptMng.GetEntityByIdOneTr(AnpTransactionMng.m_ta, cPolyId, out cEnt)) return res;
            if (cEnt is Polyline)
            {
                res = GetPoints3DFromPolyline(cEnt as Polyline);
            }
            else if (cEnt is Polyline2d)
            {
                GetPoints3DFromPolyline2DOneTr(AnpTransactionMng.m_ta, cEnt as Polyline2d, out res);
            }
            else if (cEnt is Polyline3d)
            {
                GetPoints3DFromPolyline3DOneTr(AnpTransactionMng.m_ta, cEnt as Polyline3d, out res);
            }
            else if (cEnt is Face)
            {
                AnpFacesMng.GetPointsFromFaceOneTr(cEnt, out res);
            }
            else if (cEnt is Line)
            {
                Line cLine = cEnt as Line;
                res.Add(cLine.StartPoint);
                res.Add(cLine.EndPoint);
            }
            else if (cEnt is Spline)
            {
                Spline cSpline = cEnt as Spline;
                res.Add(cSpline.StartPoint);
                res.Add(cSpline.EndPoint);
            }
            else if (cEnt is Arc)
            {
                Arc cArc = cEnt as Arc;
                res.Add(cArc.StartPoint);
                res.Add(cArc.EndPoint);
            }
            else if (cEnt is Circle)
            {
                Circle cCircle = cEnt as Circle;
                res.Add(cCircle.StartPoint);
            }
            return res;
        }

        /// <summary>
        /// Guards the id like the 3D overloads do, then hands the opened object to the DBObject
        /// overload, which only reads Polyline and Polyline2d.
        /// </summary>
        public static List<Point2d> GetPoints2DFromPolyline(ObjectId cPolyId)
        {
            if (cPolyId == ObjectId.Null || !cPolyId.IsValid || cPolyId.IsErased) return new List<Point2d>();
            List<Point2d> res = new List<Point2d>();
            DBObject cEnt;
            if (!AnpPromptMng.GetEntityById(cPolyId, out cEnt)) return res;
            return GetPoints2DFromPolyline(cEnt);
        }

        /// <summary>
        /// Gives the arithmetic mean of the 2D vertices, not an area centroid. Example:
        /// (0,0),(4,0),(4,2) give (8/3, 2/3). If no points come back, both sums are divided by a
        /// zero count and the result is (NaN, NaN).
        /// </summary>
        public static Point2d GetBary2DFromPolyline(DBObject cPolyEnt)
        {
            List<Point2d> aPoints = AnpPolylineMng.GetPoints2DFromPolyline(cPolyEnt);
            double X = 0;
            double Y = 0;
            foreach (Point2d p in aPoints)
            {
                X += p.X;
                Y += p.Y;
            }
            X = X / aPoints.Count;
            Y = Y / aPoints.Count;
            return new Point2d(X, Y);
        }

        /// <summary>
        /// Point-in-polygon test for Polyline and Polyline2d only. The first passes its 3D vertex
        /// list and the second its 2D list to AnpUtil.PointInPolygonEx. Any other entity type
        /// returns false.
        /// </summary>
        public static bool Contains(Entity cPoly, Point3d p)
        {
            if ((cPoly as Polyline) != null)
            {
                List<Point3d> aPoints = AnpPolylineMng.GetPoints3DFromPolyline(cPoly as Polyline);

                return AnpUtil.PointInPolygonEx(p, aPoints);
            }
            else if ((cPoly as Polyline2d) != null)
            {
                List<Point2d> aPoints = new List<Point2d>();
                GetPointsFromPolyline2D(cPoly as Polyline2d, out aPoints);

                return AnpUtil.PointInPolygonEx(p, aPoints);
            }
            return false;
        }
        /// <summary>
        /// Returns the middle of the axis-aligned bounding box in X and Y, with Z set to 0.
        /// Example: extents (2,4,1) to (10,8,3) give a half-width of 4 and a half-height of 2, so
        /// the result is (6,6,0).
        /// </summary>
        public static Point3d GetCenterFromEnt(Entity cPoly)
        {
            Extents3d cBounds = cPoly.GeometricExtents;
            double width = (cBounds.MaxPoint.X - cBounds.MinPoint.X) / 2;
            double height = (cBounds.MaxPoint.Y - cBounds.MinPoint.Y) / 2;
            return new Point3d(cBounds.MinPoint.X + width, cBounds.MinPoint.Y + height, 0);
        }

        /// <summary>
        /// Averages the vertex positions from GetPoint2dAt, in the polyline's own 2D coordinates,
        /// and sets Z to 0. Example: a closed polyline with vertices (0,0),(2,0),(2,2),(0,2),(0,0)
        /// gives iNum 4 and the result (1,1,0). If iNum ends up 0, either because there are no
        /// vertices or because a closed polyline has a single vertex, the division gives NaN
        /// coordinates.
        /// </summary>
        public static Point3d GetBaryFromPolyline(Polyline cPoly)
        {
            // i am not using the last point if poly closed!
            double X = 0;
            double Y = 0;
            int iNum = cPoly.NumberOfVertices;
            if (cPoly.Closed) iNum--;
            for (int i = 0; i < iNum; i++)
            {
                Point2d p = cPoly.GetPoint2dAt(i);
                X += p.X;
                Y += p.Y;
            }
            X = X / iNum;
            Y = Y / iNum;
            return new Point3d(X, Y, 0);

        }

        /// <summary>
        /// Measures only five-vertex polylines; anything else returns 1. The result is the smaller
        /// of the two ratios between the first and second edge lengths, so it lies in (0,1]. For
        /// example, edges of 2 and 8 give 0.25. If either edge has zero length, the result is also
        /// 1.
        /// </summary>
        public static double GetFormFactor(Polyline cPolyEnt)
        {
            if (cPolyEnt.NumberOfVertices != 5) return 1;
            List<Point2d> pts = new List<Point2d>();
            pts = GetPointsFromPolyline(cPolyEnt);

            double len1 = pts[0].GetDistanceTo(pts[1]);
            double len2 = pts[1].GetDistanceTo(pts[2]);
            if (len1 != 0 && len2 != 0)
            {
                double ff1 = len1 / len2;
                double ff2 = len2 / len1;
                return Math.Min(ff1, ff2);
            }
            return 1;
        }
        /// <summary>
        /// Checks only five-vertex polylines; others return false. v1 and v3 lie on the two edges
        /// meeting at vertex 1, and v2 and v4 on those meeting at vertex 3. GetAngleTo gives the
        /// unsigned angle in radians, which is converted to degrees and compared with 90. The
        /// result is true when either corner is more than 1 degree off a right angle. A rectangle
        /// gives deviations of 0 and 0 and returns false, while edges 95 degrees apart give 5 and
        /// return true.
        /// </summary>
        public static bool IsWall(Polyline cPolyEnt)
        {
            if (cPolyEnt.NumberOfVertices != 5) return false;
            List<Point2d> pts = new List<Point2d>();
            pts = GetPointsFromPolyline(cPolyEnt);

            double len1 = pts[0].GetDistanceTo(pts[1]);
            double len2 = pts[1].GetDistanceTo(pts[2]);
            double len3 = pts[2].GetDistanceTo(pts[3]);
            double len4 = pts[3].GetDistanceTo(pts[4]);
            Vector2d v1 = new Vector2d(pts[0].ToArray()) - new Vector2d(pts[1].ToArray());
            Vector2d v2 = new Vector2d(pts[2].ToArray()) - new Vector2d(pts[3].ToArray());
            Vector2d v3 = new Vector2d(pts[1].ToArray()) - new Vector2d(pts[2].ToArray());
            Vector2d v4 = new Vector2d(pts[3].ToArray()) - new Vector2d(pts[4].ToArray());
            double a1 = Math.Abs(v3.GetAngleTo(v1)*180/Math.PI-90.0);
            double a2 = Math.Abs(v4.GetAngleTo(v2) * 180 / Math.PI - 90.0);
            if (a1 > 1.0 || a2 > 1.0) return true;
            return false;
        }
        /// <summary>
        /// Reads 2D vertices for Polyline and Polyline2d only; any other object, or null, gives an
        /// empty list.
        /// </summary>
        public static List<Point2d> GetPoints2DFromPolyline(DBObject cPolyEnt)
        {
            List<Point2d> pts = new List<Point2d>();
            if(cPolyEnt is Polyline)
            {
                pts = GetPointsFromPolyline(cPolyEnt as Polyline);
            }
            else if(cPolyEnt is Polyline2d)
            {
                GetPointsFromPolyline2D(cPolyEnt as Polyline2d, out pts);
            }
            return pts;
        }

        /// <summary>
        /// Decides winding from the signed sum of (x2 - x1) * (y2 + y1) / 2 over each edge, which is
        /// negative for a counter-clockwise ring. For the unit square (0,0),(1,0),(1,1),(0,1) the
        /// terms are 0, 0, -1, 0, so the sum is -1 and the result is true. A non-positive sum,
        /// including zero for a degenerate ring, returns true. Throws on an empty list because it
        /// reads the first item.
        /// </summary>
        public static bool GetCCW(List<Point2d> cPs2)
        {
            // Works on a copy, so appending the closing point leaves the caller's list unchanged.
            List<Point2d> aPts = new List<Point2d>(cPs2);
            // When the first and last points differ, the first is appended so the loop also sums
            // the closing edge from the last point back to the first.
            if (!aPts[0].Equals(aPts[aPts.Count - 1])) aPts.Add(aPts[0]);
            double value = 0;
            for (int i = 0; i < aPts.Count - 1; i++)
            {
                value += (aPts[i + 1].X - aPts[i].X) * (aPts[i + 1].Y + aPts[i].Y) / 2;
            }

            return value <= 0;
        }

        /// <summary>
        /// Besides the points, reports whether the entity is closed. Through bIsPoly2d it also
        /// reports whether the entity is a Polyline or Polyline2d (true) rather than a Polyline3d
        /// (false). bIsClosed keeps the caller's value when the entity cannot be opened or is none
        /// of those three types. bIsPoly2d is set to false first, so every exit assigns it.
        /// </summary>
        public static List<Point3d> GetPoints3DFromPolyline(ObjectId cPolyId, ref bool bIsClosed, out bool bIsPoly2d)
        {
            bIsPoly2d = false;
            List<Point3d> res = new List<Point3d>();
            DBObject cEnt;
            if (!AnpPromptMng.GetEntityById(cPolyId, out cEnt)) return res;
            if (cEnt is Polyline)
            {
                Polyline cPolyEnt = cEnt as Polyline;
                bIsClosed = cPolyEnt.Closed;
                res = GetPoints3DFromPolyline(cPolyEnt);
                bIsPoly2d = true;
            }
            else if (cEnt is Polyline2d)
            {
                Polyline2d cPolyEnt = cEnt as Polyline2d;
                bIsClosed = cPolyEnt.Closed;
                GetPoints3DFromPolyline2D(cPolyEnt, out res);
                bIsPoly2d = true;
            }
            else if (cEnt is Polyline3d)
            {
                Polyline3d cPolyEnt = cEnt as Polyline3d;
                bIsClosed = cPolyEnt.Closed;
                GetPoints3DFromPolyline3D(cPolyEnt, out res);
            }
            return res;
        }

        /// <summary>
        /// Gives the same outputs as the previous overload, but opens through
        /// AnpPromptMng.GetEntityByIdTr and reads Polyline2d and Polyline3d vertices with the
        /// shared AnpTransactionMng.m_ta.
        /// </summary>
        public static List<Point3d> GetPoints3DFromPolylineTr(ObjectId cPolyId, ref bool bIsClosed, out bool bIsPoly2d)
        {
            bIsPoly2d = false;
            List<Point3d> res = new List<Point3d>();
            DBObject cEnt;
            if (!AnpPromptMng.GetEntityByIdTr(cPolyId, out cEnt)) return res;
            if (cEnt is Polyline)
            {
                Polyline cPolyEnt = cEnt as Polyline;
                bIsClosed = cPolyEnt.Closed;
                res = GetPoints3DFromPolyline(cPolyEnt);
                bIsPoly2d = true;
            }
            else if (cEnt is Polyline2d)
            {
                Polyline2d cPolyEnt = cEnt as Polyline2d;
                bIsClosed = cPolyEnt.Closed;
                GetPoints3DFromPolyline2DOneTr(AnpTransactionMng.m_ta, cPolyEnt, out res);
                bIsPoly2d = true;
            }
            else if (cEnt is Polyline3d)
            {
                Polyline3d cPolyEnt = cEnt as Polyline3d;
                bIsClosed = cPolyEnt.Closed;
                GetPoints3DFromPolyline3DOneTr(AnpTransactionMng.m_ta, cPolyEnt, out res);
            }
            return res;
        }
        /// <summary>
        /// Uses the same dispatch and closed flag as the overload with bIsPoly2d, without that
        /// flag, and afterwards removes every point with a NaN coordinate.
        /// </summary>
        public static List<Point3d> GetPoints3DFromPolyline(ObjectId cPolyId, ref bool bIsClosed)
        {
            List<Point3d> res = new List<Point3d>();
            DBObject cEnt;
            if (!AnpPromptMng.GetEntityById(cPolyId, out cEnt)) return res;
            if (cEnt is Polyline)
            {
                Polyline cPolyEnt = cEnt as Polyline;
                bIsClosed = cPolyEnt.Closed;
                res = GetPoints3DFromPolyline(cPolyEnt);
            }
            else if (cEnt is Polyline2d)
            {
                Polyline2d cPolyEnt = cEnt as Polyline2d;
                bIsClosed = cPolyEnt.Closed;
                GetPoints3DFromPolyline2D(cPolyEnt, out res);
            }
            else if (cEnt is Polyline3d)
            {
                Polyline3d cPolyEnt = cEnt as Polyline3d;
                bIsClosed = cPolyEnt.Closed;
                GetPoints3DFromPolyline3D(cPolyEnt, out res);
            }
            for(int i=0; i < res.Count; i++)
            {
                Point3d p = res[i];
                // double.Equals, unlike ==, treats NaN as equal to NaN, so this test does match
                // NaN coordinates.
                if (p.X.Equals(double.NaN)|| p.Y.Equals(double.NaN) || p.Z.Equals(double.NaN))
                {
                    res.RemoveAt(i);
                    // Stepping i back after RemoveAt makes the loop re-examine the item that slid
                    // into slot i; without it, the second of two adjacent NaN points would be
                    // skipped and kept.
                    i--;
                }
            }
            return res;
        }

        /// <summary>
        /// Reads Closed from the three polyline kinds; any other entity type, or null, returns
        /// false.
        /// </summary>
        public static bool IsPolylineClosed(Entity cPolyEnt)
        {
            if (cPolyEnt is Polyline)
                return (cPolyEnt as Polyline).Closed;
            if (cPolyEnt is Polyline2d)
                return (cPolyEnt as Polyline2d).Closed;
            if (cPolyEnt is Polyline3d)
                return (cPolyEnt as Polyline3d).Closed;
            return false;
        }
        /// <summary>
        /// Builds a new list that keeps X and Y and sets Z to 0; the input list is not modified.
        /// </summary>
        public static List<Point3d> GetPoints3DNoElevation(List<AnpPoint> cPointsIn)
        {
            List<Point3d> res = new List<Point3d>();
            foreach (AnpPoint p in cPointsIn)
            {
                res.Add(new Point3d(p.Point.X, p.Point.Y, 0));
            }
            return res;
        }
        /// <summary>
        /// Applies the same flattening to plain points; an empty input gives an empty list.
        /// </summary>
        public static List<Point3d> GetPoints3DNoElevation(List<Point3d> cPointsIn)
        {
            List<Point3d> res = new List<Point3d>();
            foreach (Point3d p in cPointsIn)
            {
                res.Add(new Point3d(p.X, p.Y, 0));
            }
            return res;
        }
    }
}
