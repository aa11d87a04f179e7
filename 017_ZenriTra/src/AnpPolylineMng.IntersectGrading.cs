/*
 * Finds where two point-list profiles cross, and where grading lines cast from a point or from a
 * profile end meet a profile, working in the XY plane. Most searches come down to one step. A
 * vertical plane (a line in XY extruded along Z) is built and handed, with two bounding points, to
 * a plane overload that returns points of a point list. GetIntersectPoints and
 * GetIntersectPointsTr sweep each segment of the shorter list across the longer one and can add
 * end-point fallbacks. The two GetGradingtPoint overloads cast sloped lines at an angle in
 * radians, then retry with the mirrored slope or a constant-X line. GetOffsetPoints turns an
 * AutoCAD offset curve into a point list.
 */
using System;

using Autodesk.AutoCAD.Geometry;

using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra;

internal partial class AnpPolylineMng
{
    /// <summary>
    /// Fills cPointsIntersectList with the distinct points where the two lists cross, or leaves it
    /// empty when either list has fewer than two points. When bGetFirstEndLastPoint is set, it also
    /// tries to add a point for each end of cPointsPoly2 that is not already a crossing.
    /// </summary>
    public static void GetIntersectPoints(List<Point3d> cPointsPoly1, List<Point3d> cPointsPoly2, bool bGetFirstEndLastPoint, out List<Point3d> cPointsIntersectList)
    {
        cPointsIntersectList = new List<Point3d>();

        if (cPointsPoly1.Count < 2 || cPointsPoly2.Count < 2)
            return;

        // The progress bar is sized by cPointsPoly1.Count and the loop reports the segment index
        // i. A cancel request returns with whatever crossings were gathered so far.
        Program.ProgressBarChanged(Properties.AnpCustomResource.msgDrawSurfaceCutAndFill, true, cPointsPoly1.Count);

        List<Point3d> cPointSmall, cPointBig;

        // Sweeping the shorter list keeps the number of plane searches to its segment count. On
        // equal counts, cPointsPoly2 is the one swept.
        if (cPointsPoly1.Count < cPointsPoly2.Count)
        {
            cPointSmall = cPointsPoly1;
            cPointBig = cPointsPoly2;
        }
        else
        {
            cPointBig = cPointsPoly1;
            cPointSmall = cPointsPoly2;
        }

        for (int i = 1; i < cPointSmall.Count; i++)
        {
            if (Program.AnpProgressBar.CancelExecute)
                return;

            Program.ProgressBarChanged2(Properties.AnpCustomResource.msgDisAreeSterroRip, false, i);

            Point3d cPoint1 = cPointSmall[i - 1];

            Point3d cPoint2 = cPointSmall[i];

            // The third point sits straight above cPoint2 in Z, so the plane is the vertical plane
            // through the segment. cPoint1 and cPoint2 are passed along as the bounds of the
            // search.
            Plane pPoly1 = new(cPoint1, cPoint2, new Point3d(cPoint2.X, cPoint2.Y, cPoint2.Z + 100000));

            List<Point3d> cPointListToAdd;

            GetIntersectPoints(cPointBig, pPoly1, cPoint1, cPoint2,  out cPointListToAdd);

            foreach (Point3d pp in cPointListToAdd)
            {
                // Contains compares by Point3d equality, so a crossing returned by two adjacent
                // segments, such as at a shared vertex, is kept once.
                if (!cPointsIntersectList.Contains(pp))
                    cPointsIntersectList.Add(pp);
            }
        }

        //Definim la primera intersección de polilínies

        if (bGetFirstEndLastPoint)
        {
            // Both end checks use the first and last points of cPointsPoly2, whichever list was
            // swept above.
            Point3d cPointSmallFirst = cPointsPoly2[0];

            Point3d cPointSmallLast = cPointsPoly2[cPointsPoly2.Count - 1];

            bool bSalir = false;

            // An end counts as already found when a crossing lies within 0.02 of it in X and in Y.
            // Z is not compared.
            foreach (Point3d P in cPointsIntersectList)
            {
                if (Math.Abs(P.X - cPointSmallFirst.X) < 0.02 && Math.Abs(P.Y - cPointSmallFirst.Y) < 0.02 && Math.Abs(P.Y - cPointSmallFirst.Y) < 0.02)
                {
                    bSalir = true;
                    break;
                }
            }

            if (!bSalir)
            {
                // This is a constant-X vertical plane through the end, running from Y-1000 to
                // Y+1000, searched on cPointsPoly1. Only the first returned point is added.
                Plane pPoly1 = new(new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y - 1000, cPointSmallFirst.Z), new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y + 1000, cPointSmallFirst.Z), new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y + 1000, cPointSmallFirst.Z + 10));

                GetIntersectPoints(cPointsPoly1, pPoly1, new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y - 1000, cPointSmallFirst.Z), new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y + 1000, cPointSmallFirst.Z), out List<Point3d> cPointInMod);

                if (cPointInMod.Count > 0)
                {
                    cPointsIntersectList.Add(cPointInMod[0]);
                }
                else
                {
                    // If cPointsPoly1 has nothing at that X, the roles swap: a constant-X plane
                    // through cPointsPoly1's first point is searched on cPointsPoly2.
                    cPointSmallFirst = cPointsPoly1[0];

                    pPoly1 = new(new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y - 1000, cPointSmallFirst.Z), new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y + 1000, cPointSmallFirst.Z), new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y + 1000, cPointSmallFirst.Z + 10));

                    GetIntersectPoints(cPointsPoly2, pPoly1, new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y - 1000, cPointSmallFirst.Z), new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y + 1000, cPointSmallFirst.Z), out cPointInMod);

                    if (cPointInMod.Count > 0)
                        cPointsIntersectList.Add(cPointInMod[0]);
                }
            }

            //Definim l'ultima intersecció de polilínies

            bSalir = false;

            // The last end is tested against the list as it now stands, including any first-end
            // point just added.
            foreach (Point3d P in cPointsIntersectList)
            {
                if (Math.Abs(P.X - cPointSmallLast.X) < 0.02 && Math.Abs(P.Y - cPointSmallLast.Y) < 0.02 && Math.Abs(P.Y - cPointSmallLast.Y) < 0.02)
                {
                    bSalir = true;
                    break;
                }
            }

            if (!bSalir)
            {
                Plane pPoly1 = new(new Point3d(cPointSmallLast.X, cPointSmallLast.Y - 1000, cPointSmallLast.Z), new Point3d(cPointSmallLast.X, cPointSmallLast.Y + 1000, cPointSmallLast.Z), new Point3d(cPointSmallLast.X, cPointSmallLast.Y + 1000, cPointSmallLast.Z + 10));

                GetIntersectPoints(cPointsPoly1, pPoly1, new Point3d(cPointSmallLast.X, cPointSmallLast.Y - 1000, cPointSmallLast.Z), new Point3d(cPointSmallLast.X, cPointSmallLast.Y + 1000, cPointSmallLast.Z), out List<Point3d> cPointInMod);

                if (cPointInMod.Count > 0)
                {
                    cPointsIntersectList.Add(cPointInMod[0]);

                    // Returning here ends the method, so no further last-end fallback runs.
                    return;
                }

                cPointSmallLast = cPointsPoly1[cPointsPoly1.Count - 1];

                pPoly1 = new(new Point3d(cPointSmallLast.X, cPointSmallLast.Y - 1000, cPointSmallLast.Z), new Point3d(cPointSmallLast.X, cPointSmallLast.Y + 1000, cPointSmallLast.Z), new Point3d(cPointSmallLast.X, cPointSmallLast.Y + 1000, cPointSmallLast.Z + 10));

                GetIntersectPoints(cPointsPoly2, pPoly1, new Point3d(cPointSmallLast.X, cPointSmallLast.Y - 1000, cPointSmallLast.Z), new Point3d(cPointSmallLast.X, cPointSmallLast.Y + 1000, cPointSmallLast.Z), out cPointInMod);

                if (cPointInMod.Count > 0)
                {
                    cPointsIntersectList.Add(cPointInMod[0]);

                    return;
                }

                // As a last resort, cPointsPoly1's last point is added unchanged, but only when
                // its X is smaller than the X of cPointsPoly2's last point. Otherwise the list
                // gets no last-end point.
                if (cPointSmallLast.X < cPointsPoly2[cPointsPoly2.Count - 1].X)
                    cPointsIntersectList.Add(cPointSmallLast);
            }
        }
    }

    /// <summary>
    /// Follows the same sweep and end-point fallbacks as GetIntersectPoints step for step. The
    /// difference is that every plane search goes through the GetIntersectPointsTr plane overload,
    /// so results follow that overload. Keep the two methods in step when changing either one's
    /// flow.
    /// </summary>
    public static void GetIntersectPointsTr(List<Point3d> cPointsPoly1, List<Point3d> cPointsPoly2, bool bGetFirstEndLastPoint, out List<Point3d> cPointsIntersectList)
    {
        cPointsIntersectList = new List<Point3d>();

        if (cPointsPoly1.Count < 2 || cPointsPoly2.Count < 2)
            return;

        Program.ProgressBarChanged(Properties.AnpCustomResource.msgDrawSurfaceCutAndFill, true, cPointsPoly1.Count);

        List<Point3d> cPointSmall, cPointBig;

        if (cPointsPoly1.Count < cPointsPoly2.Count)
        {
            cPointSmall = cPointsPoly1;
            cPointBig = cPointsPoly2;
        }
        else
        {
            cPointBig = cPointsPoly1;
            cPointSmall = cPointsPoly2;
        }

        for (int i = 1; i < cPointSmall.Count; i++)
        {
            if (Program.AnpProgressBar.CancelExecute)
                return;

            Program.ProgressBarChanged2(Properties.AnpCustomResource.msgDisAreeSterroRip, false, i);

            Point3d cPoint1 = cPointSmall[i - 1];

            Point3d cPoint2 = cPointSmall[i];

            Plane pPoly1 = new(cPoint1, cPoint2, new Point3d(cPoint2.X, cPoint2.Y, cPoint2.Z + 100000));

            List<Point3d> cPointListToAdd;

            GetIntersectPointsTr(cPointBig, pPoly1, cPoint1, cPoint2, out cPointListToAdd);

            foreach (Point3d pp in cPointListToAdd)
            {
                if (!cPointsIntersectList.Contains(pp))
                    cPointsIntersectList.Add(pp);
            }
        }

        //Definim la primera intersección de polilínies

        if (bGetFirstEndLastPoint)
        {
            Point3d cPointSmallFirst = cPointsPoly2[0];

            Point3d cPointSmallLast = cPointsPoly2[cPointsPoly2.Count - 1];

            bool bSalir = false;

            foreach (Point3d P in cPointsIntersectList)
            {
                if (Math.Abs(P.X - cPointSmallFirst.X) < 0.02 && Math.Abs(P.Y - cPointSmallFirst.Y) < 0.02 && Math.Abs(P.Y - cPointSmallFirst.Y) < 0.02)
                {
                    bSalir = true;
                    break;
                }
            }

            if (!bSalir)
            {
                Plane pPoly1 = new(new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y - 1000, cPointSmallFirst.Z), new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y + 1000, cPointSmallFirst.Z), new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y + 1000, cPointSmallFirst.Z + 10));

                GetIntersectPointsTr(cPointsPoly1, pPoly1, new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y - 1000, cPointSmallFirst.Z), new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y + 1000, cPointSmallFirst.Z), out List<Point3d> cPointInMod);

                if (cPointInMod.Count > 0)
                {
                    cPointsIntersectList.Add(cPointInMod[0]);
                }
                else
                {
                    cPointSmallFirst = cPointsPoly1[0];

                    pPoly1 = new(new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y - 1000, cPointSmallFirst.Z), new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y + 1000, cPointSmallFirst.Z), new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y + 1000, cPointSmallFirst.Z + 10));

                    GetIntersectPointsTr(cPointsPoly2, pPoly1, new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y - 1000, cPointSmallFirst.Z), new Point3d(cPointSmallFirst.X, cPointSmallFirst.Y + 1000, cPointSmallFirst.Z), out cPointInMod);

                    if (cPointInMod.Count > 0)
                        cPointsIntersectList.Add(cPointInMod[0]);
                }
            }

            //Definim l'ultima intersecció de polilínies

            bSalir = false;

            foreach (Point3d P in cPointsIntersectList)
            {
                if (Math.Abs(P.X - cPointSmallLast.X) < 0.02 && Math.Abs(P.Y - cPointSmallLast.Y) < 0.02 && Math.Abs(P.Y - cPointSmallLast.Y) < 0.02)
                {
                    bSalir = true;
                    break;
                }
            }

            if (!bSalir)
            {
                Plane pPoly1 = new(new Point3d(cPointSmallLast.X, cPointSmallLast.Y - 1000, cPointSmallLast.Z), new Point3d(cPointSmallLast.X, cPointSmallLast.Y + 1000, cPointSmallLast.Z), new Point3d(cPointSmallLast.X, cPointSmallLast.Y + 1000, cPointSmallLast.Z + 10));

                GetIntersectPointsTr(cPointsPoly1, pPoly1, new Point3d(cPointSmallLast.X, cPointSmallLast.Y - 1000, cPointSmallLast.Z), new Point3d(cPointSmallLast.X, cPointSmallLast.Y + 1000, cPointSmallLast.Z), out List<Point3d> cPointInMod);

                if (cPointInMod.Count > 0)
                {
                    cPointsIntersectList.Add(cPointInMod[0]);

                    return;
                }

                cPointSmallLast = cPointsPoly1[cPointsPoly1.Count - 1];

                pPoly1 = new(new Point3d(cPointSmallLast.X, cPointSmallLast.Y - 1000, cPointSmallLast.Z), new Point3d(cPointSmallLast.X, cPointSmallLast.Y + 1000, cPointSmallLast.Z), new Point3d(cPointSmallLast.X, cPointSmallLast.Y + 1000, cPointSmallLast.Z + 10));

                GetIntersectPointsTr(cPointsPoly2, pPoly1, new Point3d(cPointSmallLast.X, cPointSmallLast.Y - 1000, cPointSmallLast.Z), new Point3d(cPointSmallLast.X, cPointSmallLast.Y + 1000, cPointSmallLast.Z), out cPointInMod);

                if (cPointInMod.Count > 0)
                {
                    cPointsIntersectList.Add(cPointInMod[0]);

                    return;
                }

                if (cPointSmallLast.X < cPointsPoly2[cPointsPoly2.Count - 1].X)
                    cPointsIntersectList.Add(cPointSmallLast);
            }
        }
    }

    /// <summary>
    /// Finds where a grading line from cPointGrad meets cPointsPolyModel. It returns true with the
    /// point in cPointOut, or false with cPointOut left at the origin. bIsLeft picks the side: the
    /// left side first tries the run from dAngleS, the right side the run from dAngleE, both angles
    /// in radians.
    /// </summary>
    public static bool GetGradingtPoint(List<Point3d> cPointsPolyModel, Point3d cPointGrad, bool bIsLeft, double dAngleS, double dAngleE, out Point3d cPointOut)
    {
        cPointOut = Point3d.Origin;

        // A zero angle would divide by tan(0) = 0 below, so it is nudged to a tiny positive value.
        if (dAngleS == 0)
            dAngleS = 0.000001;
        if (dAngleE == 0)
            dAngleE = 0.000001;

        if (cPointsPolyModel.Count < 2)
            return false;

        // Turns each angle into the X run for a Y rise of 1000. For example, dAngleS = π/4 gives
        // tan 1 and dTgs = 1000, while π/6 gives tan about 0.577 and dTgs about 1732, a flatter
        // line.
        double dTgs = 1000 / Math.Tan(dAngleS);

        double dTge = 1000 / Math.Tan(dAngleE);

        double dTg = dTgs;

        if (!bIsLeft)
            dTg = dTge;
        
        // The plane's trace passes through (X+dTg, Y-1000) and (X-dTg, Y+1000) around cPointGrad,
        // so it crosses cPointGrad with slope -1000/dTg. With dTg = 1000 that is slope -1, with Y
        // rising as X falls.
        Plane pGradTransLeft = new(new Point3d(cPointGrad.X + dTg, cPointGrad.Y - 1000, cPointGrad.Z), new Point3d(cPointGrad.X - dTg, cPointGrad.Y + 1000, cPointGrad.Z), new Point3d(cPointGrad.X - dTg, cPointGrad.Y + 1000, cPointGrad.Z + 10));

        GetIntersectPoints(cPointsPolyModel, pGradTransLeft,
                new Point3d(cPointGrad.X - dTg, cPointGrad.Y - 1000, cPointGrad.Z),
                new Point3d(cPointGrad.X + dTg, cPointGrad.Y + 1000, cPointGrad.Z), out List<Point3d> cPointGradTrans);

        // On the left, a hit at or left of cPointGrad is wanted. When the first hit lies to its
        // right, or there is none, the mirrored rising line with the dAngleE run is tried.
        // Precedence groups the test as ((hit to the right) || no hit) && bIsLeft.
        if ((cPointGradTrans.Count > 0 && cPointGradTrans[0].X > cPointGrad.X || cPointGradTrans.Count == 0) && bIsLeft)
        {
            pGradTransLeft = new Plane(new Point3d(cPointGrad.X - dTge, cPointGrad.Y - 1000, cPointGrad.Z), new Point3d(cPointGrad.X + dTge, cPointGrad.Y + 1000, cPointGrad.Z), new Point3d(cPointGrad.X + dTge, cPointGrad.Y + 1000, cPointGrad.Z + 10));

            GetIntersectPoints(cPointsPolyModel, pGradTransLeft,
                    new Point3d(cPointGrad.X + dTge, cPointGrad.Y - 1000, cPointGrad.Z),
                    new Point3d(cPointGrad.X - dTge, cPointGrad.Y + 1000, cPointGrad.Z), out cPointGradTrans);

            // Rounding both X values to two decimals lets a hit that lands on cPointGrad's X, up
            // to rounding noise, pass the side test.
            if (cPointGradTrans.Count > 0 && Math.Round(cPointGradTrans[0].X, 2) <= Math.Round(cPointGrad.X, 2))
            { 
                cPointOut = cPointGradTrans[0];

                return true;
            }
        }

        //Al final calcularem el caso de la derecha de rodillo

        else if (!bIsLeft && (cPointGradTrans.Count > 0 && cPointGradTrans[0].X < cPointGrad.X || cPointGradTrans.Count == 0))
        {
            // Mirrors the left-side retry. When the first hit lies left of cPointGrad or none was
            // found, the rising line with the dAngleS run is tried, and its first hit is kept only
            // at or right of cPointGrad after rounding.
            pGradTransLeft = new(new Point3d(cPointGrad.X - dTgs, cPointGrad.Y - 1000, cPointGrad.Z), new Point3d(cPointGrad.X + dTgs, cPointGrad.Y + 1000, cPointGrad.Z), new Point3d(cPointGrad.X + dTgs, cPointGrad.Y + 1000, cPointGrad.Z + 10));

            GetIntersectPoints(cPointsPolyModel, pGradTransLeft,
                    new Point3d(cPointGrad.X - dTgs, cPointGrad.Y - 1000, cPointGrad.Z),
                    new Point3d(cPointGrad.X + dTgs, cPointGrad.Y + 1000, cPointGrad.Z), out cPointGradTrans);

            if (cPointGradTrans.Count > 0 && Math.Round(cPointGradTrans[0].X, 2) >= Math.Round(cPointGrad.X, 2))
            {
                cPointOut = cPointGradTrans[0];
                return true;
            }
        }
        else 
        { 
            // Reached when the first search already hit on the wanted side, or when a left-side
            // first hit lies exactly at cPointGrad's X, so that hit is returned as is.
            if (cPointGradTrans.Count > 0)
            {
                cPointOut = cPointGradTrans[0];
                return true;
            }
        }

        // When neither slope gives a usable hit, cPointGrad must lie inside the model's X range on
        // its side, or the method gives up. For the left side it must be at or right of the first
        // point; for the right side, at or left of the last point.
        if (bIsLeft)
        {
            if (cPointGrad.X < cPointsPolyModel[0].X)
                return false;
        }
        else
        {
            if (cPointGrad.X > cPointsPolyModel[cPointsPolyModel.Count - 1].X)
                return false;
        }

        Point3d cPointA = Point3d.Origin;
        Point3d cPointB = Point3d.Origin;

        if (bIsLeft)
        {
            // Builds a line at constant X through the model's end point on the chosen side, 2000
            // long in Y, with Z set to 0.
            cPointA = new Point3d(cPointsPolyModel[0].X, cPointsPolyModel[0].Y + 1000, 0);
            cPointB = new Point3d(cPointsPolyModel[0].X, cPointsPolyModel[0].Y - 1000, 0);
        }
        else
        {
            cPointA = new Point3d(cPointsPolyModel[cPointsPolyModel.Count - 1].X, cPointsPolyModel[cPointsPolyModel.Count - 1].Y + 1000, 0);
            cPointB = new Point3d(cPointsPolyModel[cPointsPolyModel.Count - 1].X, cPointsPolyModel[cPointsPolyModel.Count - 1].Y - 1000, 0);
        }

        Line3d pVertical = new Line3d(cPointA,cPointB);

        // On the left, the slope depends on height. Below the first model point, the line falls
        // toward +X with the dAngleS run; at or above it, the line rises toward +X with the
        // dAngleE run. Example with all Z at 0: cPointGrad at (10, 0), first model point at (0, 5)
        // and dTgs = 1000 give the line Y = 10 - X, which meets X = 0 at (0, 10).
        if (bIsLeft)
        {
            if (cPointGrad.Y < cPointsPolyModel[0].Y)
            {
                cPointA = new Point3d(cPointGrad.X + dTgs, cPointGrad.Y - 1000, cPointGrad.Z);

                cPointB = new Point3d(cPointGrad.X - dTgs, cPointGrad.Y + 1000, cPointGrad.Z);

                Line3d pGradSx = new Line3d(cPointA, cPointB);

                // IntersectWith can come back null or empty when the two lines do not meet, so
                // both cases are checked before taking the first point.
                Point3d[] GPoints = (Point3d[])pVertical.IntersectWith(pGradSx);

                if (GPoints != null && GPoints.Length > 0)
                {
                    cPointOut = GPoints[0];

                    return true;
                }
            }
        }

        if (bIsLeft)
        {
            if (cPointGrad.Y >= cPointsPolyModel[0].Y)
            {
                cPointA = new Point3d(cPointGrad.X - dTge, cPointGrad.Y - 1000, cPointGrad.Z);

                cPointB = new Point3d(cPointGrad.X + dTge, cPointGrad.Y + 1000, cPointGrad.Z);

                Line3d pGradSx = new Line3d(cPointA, cPointB);

                Point3d[] GPoints = (Point3d[])pVertical.IntersectWith(pGradSx);

                if (GPoints != null && GPoints.Length > 0)
                {
                    cPointOut = GPoints[0];

                    return true;
                }
            }
        }

        // On the right, at or above the last model point, the line uses the dAngleE run and falls
        // toward +X. Below it, the line uses the dAngleS run and rises toward +X.
        if (!bIsLeft)
        {
            if (cPointGrad.Y >= cPointsPolyModel[cPointsPolyModel.Count - 1].Y)
            {
                cPointA = new Point3d(cPointGrad.X + dTge, cPointGrad.Y - 1000, cPointGrad.Z);

                cPointB = new Point3d(cPointGrad.X - dTge, cPointGrad.Y + 1000, cPointGrad.Z);

                Line3d pGradSx = new Line3d(cPointA, cPointB);

                Point3d[] GPoints = (Point3d[])pVertical.IntersectWith(pGradSx);

                if (GPoints != null && GPoints.Length > 0)
                {
                    cPointOut = GPoints[0];

                    return true;
                }
            }
        }

        if (!bIsLeft)
        {
            if (cPointGrad.Y < cPointsPolyModel[cPointsPolyModel.Count - 1].Y)
            {
                cPointA = new Point3d(cPointGrad.X - dTgs, cPointGrad.Y - 1000, cPointGrad.Z);

                cPointB = new Point3d(cPointGrad.X + dTgs, cPointGrad.Y + 1000, cPointGrad.Z);

                Line3d pGradSx = new Line3d(cPointA, cPointB);

                Point3d[] GPoints = (Point3d[])pVertical.IntersectWith(pGradSx);

                if (GPoints != null && GPoints.Length > 0)
                {
                    cPointOut = GPoints[0];

                    return true;
                }
            }
        }

        // No construction produced a point, so cPointOut stays at the origin.
        return false;

    }

    /// <summary>
    /// Finds where a grading line from one end of cPointsPoly2 meets cPointsPoly1; bIsFirst picks
    /// the first end, otherwise the last is used. It returns false at once when the lists already
    /// cross within 0.02 of that end. Otherwise it tries a falling line, its rising mirror and a
    /// constant-X line in turn.
    /// </summary>
    public static bool GetGradingtPoint(List<Point3d> cPointsPoly1, List<Point3d> cPointsPoly2, bool bIsFirst, double dAngle, out Point3d cPointOut)
    {
        cPointOut = Point3d.Origin;

        // Same nudge as in the other overload, which keeps 1000 / Math.Tan(dAngle) from dividing
        // by zero.
        if (dAngle == 0)
            dAngle = 0.000001;

        List<Point3d> cPointsIntersectList = [];

        if (cPointsPoly1.Count < 2 || cPointsPoly2.Count < 2)
            return false;

        // Uses the same segment sweep as GetIntersectPoints, but always runs over cPointsPoly1,
        // with no progress bar and no cancel check.
        for (int i = 1; i < cPointsPoly1.Count; i++)
        {
            Point3d cPoint1 = cPointsPoly1[i - 1];

            Point3d cPoint2 = cPointsPoly1[i];

            Plane pPoly1 = new(cPoint1, cPoint2, new Point3d(cPoint2.X, cPoint2.Y, cPoint2.Z + 100000));

            GetIntersectPoints(cPointsPoly2, pPoly1, cPoint1, cPoint2, out List<Point3d> cPointListToAdd);

            foreach (Point3d pp in cPointListToAdd)
            {
                if (!cPointsIntersectList.Contains(pp))
                    cPointsIntersectList.Add(pp);
            }
        }

        Point3d cPointSmall;

        cPointSmall = cPointsPoly2[0];

        if (!bIsFirst)
            cPointSmall = cPointsPoly2[cPointsPoly2.Count - 1];
        
        bool bSalir = false;
        
        foreach (Point3d P in cPointsIntersectList)
        {
            // A crossing within 0.02 of the chosen end in X and Y means no grading line is needed,
            // so false is returned with cPointOut at the origin.
            if (Math.Abs(P.X - cPointSmall.X) < 0.02 && Math.Abs(P.Y - cPointSmall.Y) < 0.02 && Math.Abs(P.Y - cPointSmall.Y) < 0.02)
            {
                bSalir = true;
                
                return false; 
            }
        }
         
        if (!bSalir)
        {
            // The run for a Y rise of 1000 is 1000/tan(dAngle). For example, dAngle = π/3 gives
            // tan about 1.732 and dT about 577, a steep line.
            double dT = 1000 / Math.Tan(dAngle);

            // The first try is a line through the chosen end that falls toward +X.
            Plane pPoly1 = new(new Point3d(cPointSmall.X + dT, cPointSmall.Y - 1000, cPointSmall.Z), new Point3d(cPointSmall.X - dT, cPointSmall.Y + 1000, cPointSmall.Z), new Point3d(cPointSmall.X - dT, cPointSmall.Y + 1000, cPointSmall.Z + 10));

            GetIntersectPoints(cPointsPoly1, pPoly1, new Point3d(cPointSmall.X - dT, cPointSmall.Y - 1000, cPointSmall.Z), new Point3d(cPointSmall.X + dT, cPointSmall.Y + 1000, cPointSmall.Z), out List<Point3d> cPointInMod);

            // For the first end, the hit must lie at or left of cPointsPoly2's first X. When it
            // lies right of it, the rising mirror is tried. If that also fails, control drops to
            // the constant-X plane below.
            if (cPointInMod.Count > 0 && cPointInMod[0].X > cPointsPoly2[0].X && bIsFirst)
            {
                pPoly1 = new Plane(new Point3d(cPointSmall.X - dT, cPointSmall.Y - 1000, cPointSmall.Z), new Point3d(cPointSmall.X + dT, cPointSmall.Y + 1000, cPointSmall.Z), new Point3d(cPointSmall.X + dT, cPointSmall.Y + 1000, cPointSmall.Z + 10));

                GetIntersectPoints(cPointsPoly1, pPoly1, new Point3d(cPointSmall.X + dT, cPointSmall.Y - 1000, cPointSmall.Z), new Point3d(cPointSmall.X - dT, cPointSmall.Y + 1000, cPointSmall.Z), out cPointInMod);

                if (cPointInMod.Count > 0 && cPointInMod[0].X < cPointsPoly2[0].X)
                {
                    cPointOut = cPointInMod[0];

                    return true;
                }
            }
            else if (cPointInMod.Count > 0 && cPointInMod[0].X < cPointsPoly2[cPointsPoly2.Count - 1].X && !bIsFirst)
            {
                // For the last end, the hit must lie at or right of cPointsPoly2's last X, so when
                // the first try lands left of it, the rising mirror is tried.
                pPoly1 = new Plane(new Point3d(cPointSmall.X - dT, cPointSmall.Y - 1000, cPointSmall.Z), new Point3d(cPointSmall.X + dT, cPointSmall.Y + 1000, cPointSmall.Z), new Point3d(cPointSmall.X + dT, cPointSmall.Y + 1000, cPointSmall.Z + 10));

                GetIntersectPoints(cPointsPoly1, pPoly1, new Point3d(cPointSmall.X - dT, cPointSmall.Y - 1000, cPointSmall.Z), new Point3d(cPointSmall.X + dT, cPointSmall.Y + 1000, cPointSmall.Z), out cPointInMod);

                if (cPointInMod.Count > 0)
                {
                    if (cPointInMod[0].X >= cPointsPoly2[cPointsPoly2.Count - 1].X)
                    {
                        cPointOut = cPointInMod[0];

                        return true;
                    }
                }

                // If the mirror also misses, the search turns around: a falling line through
                // cPointsPoly1's first point is searched on cPointsPoly2. Its first hit is
                // returned without any side test.
                cPointSmall = cPointsPoly1[0];

                pPoly1 = new(new Point3d(cPointSmall.X + dT, cPointSmall.Y - 1000, cPointSmall.Z), new Point3d(cPointSmall.X - dT, cPointSmall.Y + 1000, cPointSmall.Z), new Point3d(cPointSmall.X - dT, cPointSmall.Y + 1000, cPointSmall.Z + 10));

                GetIntersectPoints(cPointsPoly2, pPoly1, new Point3d(cPointSmall.X + dT, cPointSmall.Y - 1000, cPointSmall.Z), new Point3d(cPointSmall.X - dT, cPointSmall.Y + 1000, cPointSmall.Z), out cPointInMod);

                if (cPointInMod.Count > 0)
                {
                    cPointOut = cPointInMod[0];

                    return true;
                }

                // Restores cPointsPoly2's last point so the constant-X plane below starts from the
                // chosen end again.
                cPointSmall = cPointsPoly2[cPointsPoly2.Count - 1];
            }
            else if (cPointInMod.Count > 0)
            {
                // Reached when the first hit already lies on the wanted side: at or left of the
                // first X for the first end, or at or right of the last X for the last end.
                cPointOut = cPointInMod[0];

                return true;
            }

            // As a last resort, a constant-X vertical plane through cPointSmall, which at this
            // point is cPointsPoly2's chosen end, is searched on cPointsPoly1.
            pPoly1 = new(new Point3d(cPointSmall.X, cPointSmall.Y - 1000, cPointSmall.Z), new Point3d(cPointSmall.X, cPointSmall.Y + 1000, cPointSmall.Z), new Point3d(cPointSmall.X, cPointSmall.Y + 1000, cPointSmall.Z + 10));

            GetIntersectPoints(cPointsPoly1, pPoly1, new Point3d(cPointSmall.X, cPointSmall.Y - 1000, cPointSmall.Z), new Point3d(cPointSmall.X, cPointSmall.Y + 1000, cPointSmall.Z), out cPointInMod);

            if (cPointInMod.Count > 0)
            {
                cPointOut = cPointInMod[0];

                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Offsets pl by dOffsetXY with AutoCAD's GetOffsetCurves and returns the vertices of the first
    /// resulting curve. The list stays empty when no curve comes back. The sign of dOffsetXY picks
    /// the side of the offset.
    /// </summary>
    public static void GetOffsetPoints(Polyline pl, double dOffsetXY, out List<Point3d> cPointsOffset)
    {
        cPointsOffset = new List<Point3d>();

        DBObjectCollection lCurvas_ = pl.GetOffsetCurves(dOffsetXY);

        if (lCurvas_.Count > 0)
        {
            // Only the first curve is used, and any others in the collection are ignored. The
            // as-cast yields null for a curve that is not a Polyline.
            Polyline polyCurva = lCurvas_[0] as Polyline;

            cPointsOffset = GetPoints3DFromPolyline(polyCurva);

            for (int j = 0; j < cPointsOffset.Count; j++)
            {
                Point3d pp = cPointsOffset[j];

                cPointsOffset[j] = new Point3d(pp.X, pp.Y, pp.Z);
            }
        }
    }
}
