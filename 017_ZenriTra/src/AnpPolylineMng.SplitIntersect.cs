/*
 * Resamples vertex chains and curves into point lists, and finds where chains cross a line, a
 * plane or another chain, in AutoCAD model space. The split methods walk a curve by parameter, or
 * a chain by distance along it. The chain versions put the original vertices (as MODELPOINT
 * AnpPoints) in the output among new station points (SECTIONPOINT), ordered by distance along the
 * path; some of them build a polyline from the vertices only to measure distances. The segment
 * scans treat each consecutive vertex pair as a segment and first reject segments whose XY extent
 * misses the query line. They return the 1-based index of the first segment with a hit, or 0. The
 * scans without the Tr suffix lock the active document and open a transaction around the work; the
 * Tr ones do not.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace ZenriTra
{
    partial class AnpPolylineMng
    {
        #region METODI CLASSE RAMO
        /// <summary>
        /// Samples the curve at evenly spaced parameter values and appends the points to the
        /// caller's list, keeping what is already there. The parameter range gets 30 steps when the
        /// curve is shorter than 0.2 and 90 otherwise, so short curves are sampled more coarsely.
        /// The start and end points are always included, and the method always returns true.
        /// </summary>
        public static bool SplitCurveForCuting(Curve cCurve, ref List<Point3d> cArrayNewVtx)
        {
            double dpst = cCurve.StartParam;
            double dpnd = cCurve.EndParam;
            // The distance at the end parameter is the curve length, used here only to pick the
            // step count.
            double dLenbulge = cCurve.GetDistanceAtParameter(dpnd);
            double dPasso = 0;

            if (dLenbulge < 0.2)
                dPasso = 3;
            else
                dPasso = 9;

            // Example: parameters 0 to 2 on a curve 5 long give (2 - 0) / 9 / 10 = 1/45, so about
            // 90 intervals; a curve 0.1 long uses divisor 3 and about 30 intervals.
            dPasso = (dpnd - dpst) / dPasso / 10;

            Point3d cPoint = cCurve.GetPointAtParameter(dpst);
            cArrayNewVtx.Add(cPoint);

            double i = dpst + dPasso;
            // The loop runs while i stays below the end parameter, so the end point is never
            // produced here; it is added once after the loop. Sampling starts one step after the
            // start parameter.
            while (i < dpnd)
            {
                cPoint = cCurve.GetPointAtParameter(i);
                cArrayNewVtx.Add(cPoint);
                i = i + dPasso;
            }
            cPoint = cCurve.GetPointAtParameter(dpnd);
            cArrayNewVtx.Add(cPoint);

            return true;
        }
        /// <summary>
        /// Resamples a vertex chain at a fixed distance dLen, starting with the first vertex and
        /// ending at the last. With bVertex false the spacing runs on across vertices, carrying
        /// leftover distance from segment to segment. With bVertex true each segment's start vertex
        /// is emitted and spacing restarts from it. Returns false with an empty list when there are
        /// no vertices.
        /// </summary>
        public static bool SplitPolyArray(double dLen, List<Point3d> cArrayVtx, bool bPoly2d, bool bVertex, out List<Point3d> cArrayNewVtx)
        {
            cArrayNewVtx = new List<Point3d>();
            if (cArrayVtx.Count == 0)
                return false;

            Point3d cPoint = cArrayVtx[0];
            cArrayNewVtx.Add(cPoint);

            Point3d cPointStart, cPointEnd;
            double dLenTot = 0, dLenLast = 0;
            for (int i = 0; i < cArrayVtx.Count - 1; i++)
            {
                cPointStart = cArrayVtx[i];
                cPointEnd = cArrayVtx[i + 1];
                // With bPoly2d the lengths are measured, and the generated points placed, at Z =
                // 0.
                if (bPoly2d)
                {
                    cPointStart = new Point3d(cPointStart.X, cPointStart.Y, 0);
                    cPointEnd = new Point3d(cPointEnd.X, cPointEnd.Y, 0);
                }
                if (bVertex)
                    cArrayNewVtx.Add(cPointStart);

                LineSegment3d cLine = new LineSegment3d(cPointStart, cPointEnd);
                // dLenTmp is the distance from the segment start where the next point goes; it
                // restarts at dLen on every segment and is adjusted below when leftover distance
                // is carried.
                double dLenTmp = dLen;

                // dLenTot is the current segment's length; the distance already run since the
                // previous point over shorter segments is carried in dLenLast.
                dLenTot = cPointStart.DistanceTo(cPointEnd);

                Point3d cPointLast = cPointEnd;
                // A point is placed on this segment only when the distance still left from the
                // previous point (dLen - dLenLast) fits inside this segment.
                if (dLenTmp - dLenLast < dLenTot)
                {
                    if (!bVertex)
                    {
                        // The first point on this segment sits dLen - dLenLast from its start,
                        // closing the interval begun on earlier segments; dLenTmp then moves one
                        // full dLen past it. Example: dLen 3 and dLenLast 2 give a point at 1 and
                        // dLenTmp = 3 + 1 = 4.
                        cPointLast = cLine.BaryComb((dLenTmp - dLenLast) / dLenTot);
                        cArrayNewVtx.Add(cPointLast);
                        dLenTmp += dLen - dLenLast;
                    }

                    // The remaining points are placed dLen apart while they stay strictly inside
                    // the segment, so no point is produced exactly on the end vertex here.
                    while (dLenTmp < dLenTot)
                    {
                        cPointLast = cLine.BaryComb(dLenTmp / dLenTot);
                        cArrayNewVtx.Add(cPointLast);
                        dLenTmp += dLen;
                    }

                    // The leftover is the distance from the last placed point to the segment end,
                    // and the next segment subtracts it from dLen. Example: segments 5 and 4 long
                    // with dLen 3 place points at 3 and 6 along the path, with dLenLast 2 after
                    // the first segment.
                    if (!bVertex)
                        dLenLast = cPointLast.DistanceTo(cPointEnd);
                }
                else
                    dLenLast = bVertex ? 0 : dLenLast + dLenTot;
            }

            // The last vertex is appended unless the last generated point already lies within
            // 0.001 of it. In the 5-and-4 example the last point is 1 short of the end, so the end
            // vertex is added.
            if (cArrayNewVtx[cArrayNewVtx.Count - 1].DistanceTo(cArrayVtx[cArrayVtx.Count - 1]) > 0.001)
            {
                cArrayNewVtx.Add(cArrayVtx[cArrayVtx.Count - 1]);
            }

            return true;
        }
        /// <summary>
        /// Puts the chain's vertices among station points placed every dLen along a polyline built
        /// from them, in order of distance. Each pass first adds every vertex lying before the
        /// current station distance that is not yet in the result, then adds the station itself.
        /// Example: length 10, dLen 4 and one inner vertex at 5 give start, station 4, vertex 5,
        /// station 8, end. Returns false for an empty list.
        /// </summary>
        public static bool SplitPoly2DArray(double dLen, List<Point3d> cArrayVtx, out List<AnpPoint> cArrayNewVtx)
        {
            cArrayNewVtx = new List<AnpPoint>();
            if (cArrayVtx.Count == 0)
                return false;

            cArrayVtx = GetPoints3DNoElevation(cArrayVtx);
            List<AnpPoint> cArrayAnpVtx;
            // The result takes the same AnpPoint instances as cArrayAnpVtx, so the Contains checks
            // below recognise vertices already taken, including the first one added next.
            AnpUtil.GetAnpPoints(cArrayVtx, AnpPointType.MODELPOINT, out cArrayAnpVtx);

            cArrayNewVtx.Add(cArrayAnpVtx[0]);

            Polyline cPoly = GetPolyline(cArrayVtx);
            double dPasso = dLen;

            double dDist = cPoly.Length;
            while (true)
            {
                foreach (AnpPoint cPoint in cArrayAnpVtx)
                {
                    // Distances are queried with Z forced to 0, so each vertex is located on the
                    // polyline by its XY only.
                    if (cPoly.GetDistAtPoint(new Point3d(cPoint.Point.X, cPoint.Point.Y, 0)) < dPasso && !cArrayNewVtx.Contains(cPoint))
                    {
                        cArrayNewVtx.Add(cPoint);
                    }
                }

                // The break test comes after the vertex scan, so vertices between the last station
                // and the end, the end vertex included, are collected first. A station exactly at
                // the total length is still placed, because the test is strictly greater.
                if (dPasso > dDist)
                    break;

                Point3d cPointPasso = cPoly.GetPointAtDist(dPasso);
                cArrayNewVtx.Add(new AnpPoint("", cPointPasso, AnpPointType.SECTIONPOINT));
                dPasso += dLen;
            }
            AnpPoint cAnpPointEnd = cArrayAnpVtx[cArrayAnpVtx.Count - 1];
            // The last vertex is appended only when the loop has not already added it.
            if (!cArrayNewVtx.Contains(cAnpPointEnd))
                cArrayNewVtx.Add(cAnpPointEnd);

            return true;
        }
        /// <summary>
        /// Measures along a Polyline2d that AnpPromptMng.DrawPolyline draws into the drawing and
        /// that is erased at the end, so an active document is needed. A pass that adds a vertex
        /// places no station; the station distance just advances by dLen. With bDrawVertex it first
        /// drops back to that vertex's distance, so spacing restarts from the vertex. The stop test
        /// is &gt;=, so no station is placed exactly at the end.
        /// </summary>
        public static bool SplitPoly2DArray(double dLen, List<Point3d> cArrayVtx, bool bDrawVertex, out List<AnpPoint> cArrayNewVtx)
        {
            cArrayNewVtx = new List<AnpPoint>();
            if (cArrayVtx.Count == 0)
                return false;

            cArrayVtx = GetPoints3DNoElevation(cArrayVtx);
            List<AnpPoint> cArrayAnpVtx;
            AnpUtil.GetAnpPoints(cArrayVtx, AnpPointType.MODELPOINT, out cArrayAnpVtx);

            cArrayNewVtx.Add(cArrayAnpVtx[0]);

            // The COM polyline is set to elevation 0 and then reopened through its ObjectID as a
            // managed entity, so the Curve distance queries below can be used on it.
            AcadPolyline cAcadPoly = AnpPromptMng.DrawPolyline(cArrayVtx, "", false, 0);
            cAcadPoly.Elevation = 0;
            DBObject cObj;
            AnpPromptMng.GetEntityById(new ObjectId(new IntPtr(cAcadPoly.ObjectID)), out cObj);

            Polyline2d cPoly2D = cObj as Polyline2d;
            double dPasso = dLen;

            double dDist = cPoly2D.Length;
            while (true)
            {
                bool bSomevtx = false;
                foreach (AnpPoint cPoint in cArrayAnpVtx)
                {
                    double dDistPoint = cPoly2D.GetDistAtPoint(new Point3d(cPoint.Point.X, cPoint.Point.Y,
                        0));
                    // With bDrawVertex, lowering dPasso to this vertex's distance means vertices
                    // farther along are not taken in the same pass. Example, dLen 4 and a vertex
                    // at 5: the pass at 8 adds the vertex, and dPasso becomes 5 and then 9, the
                    // next station. Without bDrawVertex dPasso goes from 8 to 12 and no station is
                    // placed at 8.
                    if (dDistPoint < dPasso && !cArrayNewVtx.Contains(cPoint))
                    {
                        cArrayNewVtx.Add(cPoint);
                        if (bDrawVertex)
                            dPasso = dDistPoint;
                        bSomevtx = true;
                    }
                }

                if (dPasso >= dDist)
                    break;

                // A station is placed only in passes that found no new vertex.
                if (bSomevtx)
                    dPasso += dLen;
                else
                {
                    Point3d cPointPasso = cPoly2D.GetPointAtDist(dPasso);
                    cArrayNewVtx.Add(new AnpPoint("", cPointPasso, AnpPointType.SECTIONPOINT));
                    dPasso += dLen;
                }
            }
            AnpPoint cAnpPointEnd = cArrayAnpVtx[cArrayAnpVtx.Count - 1];
            cArrayNewVtx.Add(cAnpPointEnd);

            // Erases the temporary polyline drawn above; the result holds only points taken from
            // it.
            AnpPromptMng.DeleteEntity(cPoly2D);

            return true;
        }
        /// <summary>
        /// Runs the same steps as the bDrawVertex overload of SplitPoly2DArray. The temporary
        /// polyline is drawn, opened and erased through the DrawPolylineOneTr, GetEntityByIdTr and
        /// DeleteEntityTr helpers, and the last one takes its ObjectId.
        /// </summary>
        public static bool SplitPoly2DArrayTr(double dLen, List<Point3d> cArrayVtx, bool bDrawVertex, out List<AnpPoint> cArrayNewVtx)
        {
            cArrayNewVtx = new List<AnpPoint>();
            if (cArrayVtx.Count == 0)
                return false;

            cArrayVtx = GetPoints3DNoElevation(cArrayVtx);
            List<AnpPoint> cArrayAnpVtx;
            AnpUtil.GetAnpPoints(cArrayVtx, AnpPointType.MODELPOINT, out cArrayAnpVtx);

            cArrayNewVtx.Add(cArrayAnpVtx[0]);

            AcadPolyline cAcadPoly = AnpPromptMng.DrawPolylineOneTr(cArrayVtx, "", false, 0);
            cAcadPoly.Elevation = 0;
            DBObject cObj;
            AnpPromptMng.GetEntityByIdTr(new ObjectId(new IntPtr(cAcadPoly.ObjectID)), out cObj);

            Polyline2d cPoly2D = cObj as Polyline2d;
            double dPasso = dLen;

            double dDist = cPoly2D.Length;
            while (true)
            {
                bool bSomevtx = false;
                foreach (AnpPoint cPoint in cArrayAnpVtx)
                {
                    double dDistPoint = cPoly2D.GetDistAtPoint(new Point3d(cPoint.Point.X, cPoint.Point.Y,
                        0));
                    if (dDistPoint < dPasso && !cArrayNewVtx.Contains(cPoint))
                    {
                        cArrayNewVtx.Add(cPoint);
                        if (bDrawVertex)
                            dPasso = dDistPoint;
                        bSomevtx = true;
                    }
                }

                if (dPasso >= dDist)
                    break;

                if (bSomevtx)
                    dPasso += dLen;
                else
                {
                    Point3d cPointPasso = cPoly2D.GetPointAtDist(dPasso);
                    cArrayNewVtx.Add(new AnpPoint("", cPointPasso, AnpPointType.SECTIONPOINT));
                    dPasso += dLen;
                }
            }
            AnpPoint cAnpPointEnd = cArrayAnpVtx[cArrayAnpVtx.Count - 1];
            cArrayNewVtx.Add(cAnpPointEnd);

            AnpPromptMng.DeleteEntityTr(cPoly2D.ObjectId);

            return true;
        }
        /// <summary>
        /// Builds a Polyline3d through the vertices, never added to the drawing, and returns
        /// stations along it. Each original vertex gets a section point 0.1 before it and another
        /// 0.1 after it. dPasso is not a spacing here: the step is Length / (dPasso * vertex
        /// count), so length 100, dPasso 2 and 5 vertices give a step of 10. Returns false for
        /// fewer than two vertices.
        /// </summary>
        public static bool SplitPoly3DArray(double dPasso, List<Point3d> cArrayVtx, bool bIsClosed, out List<AnpPoint> cArrayNewVtx)
        {
            cArrayNewVtx = new List<AnpPoint>();
            if (cArrayVtx.Count < 2)
                return false;

            Point3dCollection cPoints3dCol = new Point3dCollection(cArrayVtx.ToArray());
            // Built closed only when bIsClosed is set; then Length and the distances include the
            // closing segment back to the first vertex.
            Polyline3d cPoly = new Polyline3d(Poly3dType.SimplePoly, cPoints3dCol, bIsClosed);
            dPasso = cPoly.Length / (dPasso * cArrayVtx.Count);
            List<AnpPoint> cArrayAnpVtx;
            AnpUtil.GetAnpPoints(cArrayVtx, AnpPointType.MODELPOINT, out cArrayAnpVtx);

            // With a closed polyline the first vertex opens the list. Otherwise the first pass of
            // the loop picks it up, since its distance 0 is below the first step.
            if (bIsClosed)
            {
                cArrayNewVtx.Add(cArrayAnpVtx[0]);
            }
            // A section point 0.1 from the start is added whether the polyline is closed or not.
            Point3d cPointPasso = cPoly.GetPointAtDist(0.1);
            cArrayNewVtx.Add(new AnpPoint("", cPointPasso, AnpPointType.SECTIONPOINT));

            double dPassoPrec = dPasso;

            double dDist = cPoly.Length;
            Point3d cPoint1 = Point3d.Origin;
            while (true)
            {
                foreach (AnpPoint cPoint in cArrayAnpVtx)
                {
                    // An exception for a vertex skips it in this pass only; it is tried again in
                    // later passes because it is still not in the list.
                    try
                    {
                        double dDistPoint = cPoly.GetDistAtPoint(cPoint.Point);
                        if (dDistPoint < dPasso && !cArrayNewVtx.Contains(cPoint))
                        {
                            // The point before is skipped for vertices within 0.1 of the start,
                            // and the point after for vertices within 1 of the end, so both
                            // distance queries stay inside the curve.
                            if (dDistPoint > 0.1)
                            {
                                cPointPasso = cPoly.GetPointAtDist(dDistPoint - 0.1);
                                cArrayNewVtx.Add(new AnpPoint("", cPointPasso, AnpPointType.SECTIONPOINT));
                            }
                            cArrayNewVtx.Add(cPoint);
                            if (dDistPoint < cPoly.Length - 1)
                            {
                                cPointPasso = cPoly.GetPointAtDist(dDistPoint + 0.1);
                                cArrayNewVtx.Add(new AnpPoint("", cPointPasso, AnpPointType.SECTIONPOINT));
                            }
                        }
                    }
                    catch
                    {

                    }
                }
                // Stops once the station distance passes the length, after the scan above has
                // collected the remaining vertices.
                if (dPasso > dDist)
                    break;
                // A station exactly at the length is pulled back by 0.001 so the point query stays
                // just inside the curve. For any step above 0.001, the next increment then passes
                // the length and ends the loop.
                if (dPasso >= cPoly.Length)
                {
                    dPasso -= 0.001;
                }

                bool bPointFound = false;
                // The station point is skipped when it lies within 0.1 of any original vertex.
                cPoint1 = cPoly.GetPointAtDist(dPasso);
                foreach (AnpPoint cPoint in cArrayAnpVtx)
                {
                    if (cPoint.Point.DistanceTo(cPoint1) <= 0.1)
                        bPointFound = true;
                }
                if (!bPointFound)
                    cArrayNewVtx.Add(new AnpPoint("", cPoint1, AnpPointType.SECTIONPOINT));
                // dPassoPrec keeps the fixed step, because dPasso itself is advanced and may have
                // been pulled back.
                dPasso += dPassoPrec;
            }
            // The list closes with a section point 0.1 before the end, then the last vertex if no
            // pass has added it.
            cPointPasso = cPoly.GetPointAtDist(cPoly.Length - 0.1);
            cArrayNewVtx.Add(new AnpPoint("", cPointPasso, AnpPointType.SECTIONPOINT));
            if (!cArrayNewVtx.Contains(cArrayAnpVtx[cArrayAnpVtx.Count - 1]))
                cArrayNewVtx.Add(cArrayAnpVtx[cArrayAnpVtx.Count - 1]);

            return true;
        }
        
        #endregion METODI CLASSE RAMO
        #region metodi intersezioni

        /// <summary>
        /// Reads the Polyline3d's vertices through GetPoints3DFromPolyline3D, passes them to the
        /// list overload and returns its result.
        /// </summary>
        public static int GetIntersectPoints(Polyline3d cPoly, Plane cPlane, Point3d cPointLineStart, Point3d
            cPointLineEnd, out List<Point3d> cPointsIntersectList)
        {
            cPointsIntersectList = new List<Point3d>();

            List<Point3d> cPoint3dList;
            GetPoints3DFromPolyline3D(cPoly, out cPoint3dList);

            return GetIntersectPoints(cPoint3dList, cPlane, cPointLineStart, cPointLineEnd, out cPointsIntersectList);
        }

        /// <summary>
        /// Finds where the segment from cPointLineStart to cPointLineEnd crosses each chain segment
        /// and collects every such point. It returns the index i of the first segment with a hit
        /// (that segment ends at vertex i), or 0 when there is none; a hit can never give 0 because
        /// i starts at 1. The transaction is never committed, so disposing it ends it without
        /// changes.
        /// </summary>
        public static int GetIntersectPoints2D(List<Point3d> cPointsList, Point3d
            cPointLineStart, Point3d
            cPointLineEnd, out List<Point3d> cPointsIntersectList)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction cTransaction = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                int nRes = 0;
                cPointsIntersectList = new List<Point3d>();

                int nLenVtx = cPointsList.Count;

                for (int i = 1; i < nLenVtx; i++)
                {
                    Point3d cPoint1 = cPointsList[i - 1];
                    Point3d cPoint2 = cPointsList[i];

                    // Four bounding-box rejections, Y and then X: a segment whose extent does not
                    // overlap the line's extent cannot cross it. Only X and Y are compared.
                    if (Math.Max(cPointLineStart.Y, cPointLineEnd.Y) < Math.Min(cPoint1.Y,
                            cPoint2.Y))
                        continue;

                    if (Math.Min(cPointLineStart.Y, cPointLineEnd.Y) >
                        Math.Max(cPoint1.Y, cPoint2.Y))
                        continue;

                    if (Math.Max(cPointLineStart.X, cPointLineEnd.X) < Math.Min(cPoint1.X,
                            cPoint2.X))
                        continue;

                    if (Math.Min(cPointLineStart.X, cPointLineEnd.X) >
                        Math.Max(cPoint1.X, cPoint2.X))
                        continue;

                    Point3d cPointIntersect;
                    // The point from AnpUtil.LineIntersection is kept only if
                    // PointInSegmentAndVertex accepts it on both the query segment and the chain
                    // segment.
                    AnpUtil.LineIntersection(cPoint1, cPoint2, cPointLineStart, cPointLineEnd, true,
                                    out cPointIntersect);

                    if (AnpUtil.PointInSegmentAndVertex(cPointIntersect, cPointLineStart, cPointLineEnd)
                        && AnpUtil.PointInSegmentAndVertex(cPointIntersect, cPoint1, cPoint2))
                    {
                        cPointsIntersectList.Add(cPointIntersect);

                        if (nRes == 0)
                        {
                            nRes = i;
                        }
                    }
                }
                return nRes;
            }
        }
        /// <summary>
        /// Runs the same scan as GetIntersectPoints2D without locking the document or opening a
        /// transaction.
        /// </summary>
        public static int GetIntersectPoints2DTr(List<Point3d> cPointsList, Point3d
            cPointLineStart, Point3d
            cPointLineEnd, out List<Point3d> cPointsIntersectList)
        {
            int nRes = 0;
            cPointsIntersectList = new List<Point3d>();

            int nLenVtx = cPointsList.Count;

            for (int i = 1; i < nLenVtx; i++)
            {
                Point3d cPoint1 = cPointsList[i - 1];
                Point3d cPoint2 = cPointsList[i];

                if (Math.Max(cPointLineStart.Y, cPointLineEnd.Y) < Math.Min(cPoint1.Y,
                        cPoint2.Y))
                    continue;

                if (Math.Min(cPointLineStart.Y, cPointLineEnd.Y) >
                    Math.Max(cPoint1.Y, cPoint2.Y))
                    continue;

                if (Math.Max(cPointLineStart.X, cPointLineEnd.X) < Math.Min(cPoint1.X,
                        cPoint2.X))
                    continue;

                if (Math.Min(cPointLineStart.X, cPointLineEnd.X) >
                    Math.Max(cPoint1.X, cPoint2.X))
                    continue;

                Point3d cPointIntersect;
                AnpUtil.LineIntersection(cPoint1, cPoint2, cPointLineStart, cPointLineEnd, true,
                                out cPointIntersect);

                if (AnpUtil.PointInSegmentAndVertex(cPointIntersect, cPointLineStart, cPointLineEnd)
                    && AnpUtil.PointInSegmentAndVertex(cPointIntersect, cPoint1, cPoint2))
                {
                    cPointsIntersectList.Add(cPointIntersect);

                    if (nRes == 0)
                    {
                        nRes = i;
                    }
                }
            }
            return nRes;
        }
        /// <summary>
        /// Works like GetIntersectPoints2D, except that the candidate is where the line through
        /// each chain segment meets cPlane. It is kept only if it lies on both segments per
        /// PointInSegmentAndVertex, and a null or empty result from IntersectWith adds nothing.
        /// </summary>
        public static int GetIntersectPoints(List<Point3d> cPointsList, Plane cPlane, Point3d
            cPointLineStart, Point3d
            cPointLineEnd, out List<Point3d> cPointsIntersectList)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction cTransaction = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                int nRes = 0;
                cPointsIntersectList = new List<Point3d>();

                int nLenVtx = cPointsList.Count;

                for (int i = 1; i < nLenVtx; i++)
                {
                    Point3d cPoint1 = cPointsList[i - 1];
                    Point3d cPoint2 = cPointsList[i];

                    if (Math.Max(cPointLineStart.Y, cPointLineEnd.Y) < Math.Min(cPoint1.Y,
                            cPoint2.Y))
                        continue;

                    if (Math.Min(cPointLineStart.Y, cPointLineEnd.Y) >
                        Math.Max(cPoint1.Y, cPoint2.Y))
                        continue;

                    if (Math.Max(cPointLineStart.X, cPointLineEnd.X) <
                        Math.Min(cPoint1.X,
                            cPoint2.X))
                        continue;

                    // This one X test allows 0.0002 of slack: a chain segment ending at X 5.0 is
                    // still tested against a line starting at X 5.0001.
                    if (Math.Min(cPointLineStart.X, cPointLineEnd.X) -
                        Math.Max(cPoint1.X, cPoint2.X) > 0.0002)
                        continue;

                    Point3d[] cArrayPointsIntersect = null;

                    // Line3d is unbounded, so the plane hit can fall outside the segment; the
                    // checks below discard such points.
                    Line3d cLine3d = new Line3d(cPoint1, cPoint2);
                    cArrayPointsIntersect = cPlane.IntersectWith(cLine3d);

                    if (cArrayPointsIntersect != null && cArrayPointsIntersect.Length > 0)
                        foreach (Point3d cPointIntersect in cArrayPointsIntersect)
                        {
                            if (AnpUtil.PointInSegmentAndVertex(cPointIntersect, cPointLineStart, cPointLineEnd)
                                && AnpUtil.PointInSegmentAndVertex(cPointIntersect, cPoint1, cPoint2))
                            {
                                cPointsIntersectList.Add(cPointIntersect);

                                if (nRes == 0)
                                {
                                    nRes = i;
                                }
                            }
                        }
                }
                return nRes;
            }
        }
        /// <summary>
        /// Runs the same plane scan as GetIntersectPoints with a Plane, without the document lock
        /// and transaction.
        /// </summary>
        public static int GetIntersectPointsTr(List<Point3d> cPointsList, Plane cPlane, Point3d
            cPointLineStart, Point3d
            cPointLineEnd, out List<Point3d> cPointsIntersectList)
        {
            int nRes = 0;
            cPointsIntersectList = new List<Point3d>();

            int nLenVtx = cPointsList.Count;

            for (int i = 1; i < nLenVtx; i++)
            {
                Point3d cPoint1 = cPointsList[i - 1];
                Point3d cPoint2 = cPointsList[i];

                if (Math.Max(cPointLineStart.Y, cPointLineEnd.Y) < Math.Min(cPoint1.Y,
                        cPoint2.Y))
                    continue;

                if (Math.Min(cPointLineStart.Y, cPointLineEnd.Y) >
                    Math.Max(cPoint1.Y, cPoint2.Y))
                    continue;

                if (Math.Max(cPointLineStart.X, cPointLineEnd.X) <
                    Math.Min(cPoint1.X,
                        cPoint2.X))
                    continue;

                if (Math.Min(cPointLineStart.X, cPointLineEnd.X) -
                    Math.Max(cPoint1.X, cPoint2.X) > 0.0002)
                    continue;

                Point3d[] cArrayPointsIntersect = null;

                Line3d cLine3d = new Line3d(cPoint1, cPoint2);
                cArrayPointsIntersect = cPlane.IntersectWith(cLine3d);

                if (cArrayPointsIntersect != null && cArrayPointsIntersect.Length > 0)
                    foreach (Point3d cPointIntersect in cArrayPointsIntersect)
                    {
                        if (AnpUtil.PointInSegmentAndVertex(cPointIntersect, cPointLineStart, cPointLineEnd)
                            && AnpUtil.PointInSegmentAndVertex(cPointIntersect, cPoint1, cPoint2))
                        {
                            cPointsIntersectList.Add(cPointIntersect);

                            if (nRes == 0)
                            {
                                nRes = i;
                            }
                        }
                    }
            }
            return nRes;
        }
        /// <summary>
        /// Tests every pair of segments, one from each chain, with AnpUtil.LineSegmentIntersects.
        /// nPoints counts the pairs reported as intersecting, and the result is true when it is
        /// above zero. A chain with fewer than two points has no segments and gives false.
        /// </summary>
        public static bool IsPolyline2dIntersect(List<Point3d> cPointsPoly1, List<Point3d> cPointsPoly2,
            out int nPoints)
        {
            nPoints = 0;

            for (int i = 1; i < cPointsPoly1.Count; i++)
            {
                Point3d cPoint1 = cPointsPoly1[i - 1];
                Point3d cPoint2 = cPointsPoly1[i];

                for (int j = 1; j < cPointsPoly2.Count; j++)
                {
                    Point3d cPoint3 = cPointsPoly2[j - 1];
                    Point3d cPoint4 = cPointsPoly2[j];

                    if (AnpUtil.LineSegmentIntersects(cPoint1, cPoint2, cPoint3, cPoint4))
                    {
                        nPoints += 1;
                    }
                }
            }
            if (nPoints > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Returns true as soon as any vertex of the first chain lies inside the second, per
        /// AnpUtil.PointInPolygon. Only vertices are tested, so crossing edges with every vertex
        /// outside give false, and an empty first list gives false.
        /// </summary>
        public static bool IsVertexPolyline2dInclused(List<Point3d> cPointsPoly1, List<Point3d> cPointsPoly2)
        {
            foreach (Point3d cPoint in cPointsPoly1)
            {
                if (AnpUtil.PointInPolygon(cPoint, cPointsPoly2))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Collects the points where the second chain crosses the first, segment by segment. Each
        /// segment of the first chain becomes a vertical plane through its two ends and a third
        /// point 100000 above its end. The plane overload of GetIntersectPoints then finds where
        /// the second chain's segments meet that plane within both segments. Points already in the
        /// result per Contains are not added again.
        /// </summary>
        public static void GetIntersectPoints(List<Point3d> cPointsPoly1, List<Point3d> cPointsPoly2,
            out List<Point3d> cPointsIntersectList)
        {
            cPointsIntersectList = new List<Point3d>();
            for (int i = 1; i < cPointsPoly1.Count; i++)
            {
                Point3d cPoint1 = cPointsPoly1[i - 1];
                Point3d cPoint2 = cPointsPoly1[i];
                Point3d cPoint3 = new Point3d(cPoint2.X, cPoint2.Y, cPoint2.Z + 100000);
                Plane cPlane = new Plane(cPoint1, cPoint2, cPoint3);

                List<Point3d> cIntPoints;
                // Each call locks the document and opens its own transaction; the returned segment
                // index is not used here.
                GetIntersectPoints(cPointsPoly2, cPlane, cPoint1, cPoint2, out cIntPoints);

                foreach (Point3d cPoint in cIntPoints)
                {
                    if (!cPointsIntersectList.Contains(cPoint))
                        cPointsIntersectList.Add(cPoint);
                }
            }
        }
        #endregion
    }
}
