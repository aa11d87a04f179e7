/*
 * Turns unordered contour segments into smoothed, labelled drawing entities. OrderLines pulls
 * connected segments out of the caller's list by matching endpoints and builds one ordered point
 * chain, leaving unmatched segments in the list for later calls. The drawing overload rebuilds
 * segments from that chain and hands them to DrawSplit, or to DrawSplitTransaction when
 * isTransaction is set. Both replace each segment by a cubic whose end slopes come from the
 * bearings of neighbouring segments (via AlfaRad), optionally place spaced elevation labels,
 * transform the points by the current UCS and emit a mesh, a 3D polyline, a hatched band or points
 * according to the CtxContourLine flags. End labels come from DrawExtremeText or its transaction
 * twin, which drop any label that intersects one already in the shared text list, and
 * cContext.Offset carries across calls so band elevations depend on call order.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using System.Data.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using ZenriTra;
using ZenriTra.Properties;
using ZenriTra.Class;
using System.Drawing;

namespace ZenriTra
{
    internal partial class AnpTerrainMng
    {
        #region "Line Processing Functions"

        /// <summary>
        /// Order the line of an entire closed contour line
        /// </summary>
        /// <param name="cLines">A list of terrain report line</param>
        /// <remarks></remarks>
        public bool OrderLines(ref List<AnpLine> cLines, string csLayer, bool bLabel,
            double dSmooth, double dIntTesti, bool bIsExtremeText, double dHeighText,
            int nCifre, bool bCurve2D, double dCurve2D, ref List<AcadEntity> cEntitiesList, ref List<AcadText> cTextsList, System.Drawing.Color cColorBand, CtxContourLine cContext,
            bool isTransaction = false)
        {

            // Points of the chain being built; the seed segment supplies its two ends, and later
            // matches are inserted at the front or appended at the back.
            List<Point3d> cPoints = new List<Point3d>();
            if (cLines.Count < 1)
            {
                return false;
            }
            // The first remaining segment seeds the chain and is removed from the caller's list,
            // as is every segment joined later, so segments still in cLines on return belong to
            // other chains and can seed the next call.
            AnpLine anLine = cLines[0];
            cLines.RemoveAt(0);
            Point3d start1 = anLine.PointStart;
            Point3d end1 = anLine.PointEnd;
            cPoints.Add(start1);
            cPoints.Add(end1);
            // Endpoints count as equal when X and Y differ by less than eps2 and Z by less than
            // eps3, so Z is compared more loosely.
            const double eps2 = 0.000001;
            const double eps3 = 0.00001;
            Point3d end2, start2;
            // index scans the remaining segments; tries counts full passes that found no join, and
            // both are reset after every join.
            int index = 0;
            int tries = 0;
            while (true)
            {
                long count = cLines.Count;
                // Because index is reset after each join and wrapped at the end of a pass, this
                // exit fires once no segments remain.
                if (count == 0 || count <= index)
                {
                    break;
                }
                var p = cLines[index];
                start2 = p.PointStart;
                end2 = p.PointEnd;
                // A segment touching the chain's start extends it backwards; touching with its own
                // start means it is reversed, so its end becomes the new start. Example: chain
                // (1,0)-(2,0) and segment (1,0)-(0,0) give start1 = (0,0) and points
                // (0,0),(1,0),(2,0).
                if (Math.Abs(start1.X - start2.X) < eps2 && Math.Abs(start1.Y - start2.Y) < eps2 && Math.Abs(start1.Z - start2.Z) < eps3)
                {
                    start1 = end2;
                    cPoints.Insert(0, end2);
                    cLines.RemoveAt(index);
                    index = 0;
                    tries = 0;
                }
                else if (Math.Abs(start1.X - end2.X) < eps2 && Math.Abs(start1.Y - end2.Y) < eps2 && Math.Abs(start1.Z - end2.Z) < eps3)
                {
                    start1 = start2;
                    cPoints.Insert(0, start2);
                    cLines.RemoveAt(index);
                    index = 0;
                    tries = 0;
                }
                else if (Math.Abs(end1.X - start2.X) < eps2 && Math.Abs(end1.Y - start2.Y) < eps2 && Math.Abs(end1.Z - start2.Z) < eps3)
                {
                    // A segment whose start touches the chain's end is appended as it stands; the
                    // next branch appends a segment reversed when its end touches.
                    end1 = end2;
                    cPoints.Add(end2);
                    cLines.RemoveAt(index);
                    tries = 0;
                    index = 0;
                }
                else if (Math.Abs(end1.X - end2.X) < eps2 && Math.Abs(end1.Y - end2.Y) < eps2 && Math.Abs(end1.Z - end2.Z) < eps3)
                {
                    end1 = start2;
                    cPoints.Add(start2);
                    cLines.RemoveAt(index);
                    index = 0;
                    tries = 0;
                }
                else
                {
                    // No join at this segment: advance, and after wrapping past the last one count
                    // another fruitless pass.
                    index++;
                    if (index == cLines.Count)
                    {
                        index = 0;
                        tries++;
                    }
                    // Stop after two passes without a join, or once the chain's ends have met so a
                    // closed contour is not extended past itself; this closure test runs only
                    // after a failed match.
                    if (tries == 2 | start1.DistanceTo(end1) < eps2)
                    {
                        break;
                    }
                }
            }
            if (cPoints.Count < 2)
            {
                return false;
            }
            // Rebuild the chain as consecutive segments in order, n points giving n-1 segments,
            // which is the ordering DrawSplit relies on for its neighbour bearings.
            List<AnpLine> anLines = new List<AnpLine>();
            {
                int nSegments = cPoints.Count - 1;
                for (int j = 0; j < nSegments; j++)
                {
                    anLines.Add(new AnpLine(cPoints[j], cPoints[j + 1]));
                }
            }
            // isTransaction picks the drawing path; the smoothed points each call returns are not
            // used here.
            if (!isTransaction)
                DrawSplit(anLines, bLabel, csLayer, out List<Point3d> cPointsOut, dSmooth, dIntTesti, bIsExtremeText, dHeighText, nCifre, bCurve2D, dCurve2D, ref cEntitiesList, ref cTextsList, cColorBand, cContext);
            else
                DrawSplitTransaction(anLines, bLabel, csLayer, out List<Point3d> cPointsOut, dSmooth, dIntTesti, bIsExtremeText, dHeighText, nCifre, bCurve2D, dCurve2D, ref cEntitiesList, ref cTextsList, cColorBand, cContext);
            // True means a chain was formed and drawn, even one made of a single segment.
            return true;
        }

        /// <summary>
        /// Order the lines
        /// </summary>
        /// <param name="cLines">A list of terrain report line</param>
        /// <param name="cPoints">The ordered points</param>
        /// <remarks></remarks>
        public bool OrderLines(ref List<AnpLine> cLines, out List<Point3d> cPoints)
        {
            // Chains segments with the same tolerances and stop rules as the drawing overload but
            // only returns the ordered points; matched segments are still removed from cLines.
            cPoints = new List<Point3d>();
            if (cLines.Count < 1)
            {
                return false;
            }
            AnpLine anLine = cLines[0];
            cLines.RemoveAt(0);
            Point3d start1 = anLine.PointStart;
            Point3d end1 = anLine.PointEnd;
            cPoints.Add(start1);
            cPoints.Add(end1);
            const double eps2 = 0.000001;
            const double eps3 = 0.00001;
            Point3d end2, start2;
            int index = 0;
            int tries = 0;
            while (true)
            {
                long count = cLines.Count;
                if (count == 0 || count <= index)
                {
                    break;
                }
                AnpLine item = cLines[index];
                start2 = item.PointStart;
                end2 = item.PointEnd;
                // Joins at the chain's start are inserted at index 0, reversing the segment when
                // needed so the point order stays continuous.
                if (Math.Abs(start1.X - start2.X) < eps2 && Math.Abs(start1.Y - start2.Y) < eps2 && Math.Abs(start1.Z - start2.Z) < eps3)
                {
                    start1 = end2;
                    cPoints.Insert(0, end2);
                    cLines.RemoveAt(index);
                    index = 0;
                    tries = 0;
                }
                else if (Math.Abs(start1.X - end2.X) < eps2 && Math.Abs(start1.Y - end2.Y) < eps2 && Math.Abs(start1.Z - end2.Z) < eps3)
                {
                    start1 = start2;
                    cPoints.Insert(0, start2);
                    cLines.RemoveAt(index);
                    index = 0;
                    tries = 0;
                }
                else if (Math.Abs(end1.X - start2.X) < eps2 && Math.Abs(end1.Y - start2.Y) < eps2 && Math.Abs(end1.Z - start2.Z) < eps3)
                {
                    end1 = end2;
                    cPoints.Add(end2);
                    cLines.RemoveAt(index);
                    tries = 0;
                    index = 0;
                }
                else if (Math.Abs(end1.X - end2.X) < eps2 && Math.Abs(end1.Y - end2.Y) < eps2 && Math.Abs(end1.Z - end2.Z) < eps3)
                {
                    end1 = start2;
                    cPoints.Add(start2);
                    cLines.RemoveAt(index);
                    index = 0;
                    tries = 0;
                }
                else
                {
                    index++;
                    if (index == cLines.Count)
                    {
                        index = 0;
                        tries++;
                    }
                    // Same stop rule: two passes without a join, or a chain whose ends have met.
                    if (tries == 2 | start1.DistanceTo(end1) < eps2)
                    {
                        break;
                    }
                }
            }
            if (cPoints.Count < 2)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Splits between the pints, erodes the terrain (curvaturing it) 
        /// when calculating the creation of the secant points of a tangency arc and draws
        /// the polynom.
        /// </summary>
        /// <param name="dSmooth">Sets the time drawing smoothing</param>
        /// <param name="cLines">AnpLine object containing a set of points</param>
        /// <remarks></remarks>
        private void DrawSplit(List<AnpLine> cLines, bool bLabel, string csLayer, out List<Point3d> cPointsOut, double dSmooth, double dIntTesti, bool bIsExtremeText, double dHeighText,
            int nCifre, bool bCurve2D, double dCurve2D, ref List<AcadEntity> cEntitiesList, ref List<AcadText> cTextList, System.Drawing.Color cColorBand, CtxContourLine cContext)
        {
            // Collects the smoothed vertices; each segment contributes its start, the samples
            // along its cubic, and finally its end point.
            cPointsOut = new List<Point3d>();
            List<Point3d> ptsOthers = new List<Point3d>();
            AnpLine anpLine1 = null;
            AnpLine anpLine2 = null;
            AnpLine anpLine3 = null;
            AnpLine anpLine5 = null;
            // Current UCS matrix, applied to all output points before closure testing and drawing.
            Matrix3d UCS = Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;
            Point3d pt1;
            Point3d pt2;
            Point3d pt3;
            Point3d pt;
            Point3d ptClose = Point3d.Origin;
            double angoloRad2;
            double angoloRad3;
            double dalfa3;
            double dalfa0 = 0;
            // anpLine5 is the first segment and anpLine3 starts as the last, so the first
            // segment's start tangent looks back across the wrap-around as if the chain were
            // closed.
            anpLine5 = cLines[0];
            anpLine3 = cLines[cLines.Count - 1];
            Point3d pt4;
            double angoloRad;
            // Each segment's Alfa becomes the bearing of the chord from the previous segment's
            // start to its own end, used as the tangent at that segment's start; dalfa0 receives
            // the chord length and is overwritten later.
            for (int i = 0; i < cLines.Count; i++)
            {
                AnpLine anpLine4 = cLines[i];
                pt4 = anpLine4.PointEnd;
                pt3 = anpLine3.PointStart;
                anpLine4.Alfa = AlfaRad(pt4.X - pt3.X, pt4.Y - pt3.Y, ref dalfa0);
                anpLine3 = anpLine4;
            }
            pt4 = anpLine5.PointEnd;
            anpLine2 = cLines[cLines.Count - 1];
            pt3 = anpLine2.PointStart;
            // Bearing of the chord from the last segment's start to the first segment's end, used
            // as the end tangent of the last segment.
            angoloRad2 = AlfaRad(pt4.X - pt3.X, pt4.Y - pt3.Y, ref dalfa0);
            // -1 marks that no running label has been placed yet, so the first sample gets one
            // whenever running labels are on.
            double dSwapLength = -1;
            for (int j = 0; j < cLines.Count; j++)
            {
                anpLine1 = cLines[j];
                // End tangent of this segment: the next segment's Alfa, or the wrap-around bearing
                // when this is the last segment, found by reference comparison with anpLine2.
                angoloRad3 = (object)anpLine1 == (object)anpLine2 ? angoloRad2 : cLines[j + 1].Alfa;

                pt1 = anpLine1.PointStart;
                pt2 = anpLine1.PointEnd;
                // Bearing of the segment itself; dalfa0 becomes its length and dalfa3 half of it.
                angoloRad = AlfaRad(pt2.X - pt1.X, pt2.Y - pt1.Y, ref dalfa0);
                dalfa3 = dalfa0 / 2;
                // Segments with half-length under 0.00001 are skipped and add no points to the
                // output.
                if (Math.Abs(dalfa3) < 0.00001)
                {
                    anpLine1 = cLines[j];
                    continue;
                }
                // Turn at the start between the segment's bearing and its start tangent, wrapped
                // into -PPIG..PPIG, capped in magnitude at ANGOLOMASSIMO with its sign kept, and
                // turned into the slope v1.
                double anpLine1Angolo = angoloRad - anpLine1.Alfa;
                double dEndTurn = angoloRad - angoloRad3;
                double v1 = 0;
                double v2 = 0;
                if (anpLine1Angolo < -PPIG)
                {
                    anpLine1Angolo += 2 * PPIG;
                }
                if (anpLine1Angolo > PPIG)
                {
                    anpLine1Angolo -= 2 * PPIG;
                }
                double anpLine1Angolo2 = 1;
                if (anpLine1Angolo < 0)
                {
                    anpLine1Angolo2 = -1;
                }
                if (Math.Abs(anpLine1Angolo) > ANGOLOMASSIMO)
                {
                    anpLine1Angolo = anpLine1Angolo2 * ANGOLOMASSIMO;
                }
                v1 = Math.Tan(anpLine1Angolo);
                // The turn at the end is wrapped and capped the same way and becomes the slope v2.
                if (dEndTurn < -PPIG)
                {
                    dEndTurn += 2 * PPIG;
                }
                if (dEndTurn > PPIG)
                {
                    dEndTurn -= 2 * PPIG;
                }
                double dEndSign = 1;
                if (dEndTurn < 0)
                {
                    dEndSign = -1;
                }
                if (Math.Abs(dEndTurn) > ANGOLOMASSIMO)
                {
                    dEndTurn = dEndSign * ANGOLOMASSIMO;
                }
                v2 = Math.Tan(dEndTurn);
                // Coefficients of w(u) = d4 + d3*u + d2*u^2 + d*u^3 for u from -h to h, h =
                // dalfa3: w is 0 at both ends, so the curve passes through both endpoints, with
                // slope v1 at -h and v2 at h. Example h = 1, v1 = 0.5, v2 = 0: d = 0.125, d2 =
                // -0.125, d3 = -0.125, d4 = 0.125, so w(-1) = 0, w(1) = 0 and w'(-1) = -0.125 +
                // 0.25 + 0.375 = 0.5.
                double d = (v1 + v2) / 4 / dalfa3 / dalfa3;
                double d2 = (v2 - v1) / 4 / dalfa3;
                double d3 = -(v1 + v2) / 4;
                double d4 = dalfa3 * (v1 - v2) / 4;
                double d5 = dSmooth;
                pt = pt1;
                // Local frame about the segment midpoint: u is measured along (dCos, -dSin) and w
                // along (dSin, dCos), two perpendicular directions derived from the segment
                // bearing.
                anpLine1Angolo = angoloRad - PPIG / 2;
                // The integer part of dSmooth sets the number of samples, evenly spaced in u; a
                // 10-unit segment with dSmooth 4 has h = 5 and samples at u = -2.5, 0, 2.5 and 5,
                // the last landing on the segment end.
                double dStep = dalfa0 / d5;
                double dSin = Math.Sin(anpLine1Angolo);
                double dCos = Math.Cos(anpLine1Angolo);
                // All samples keep the midpoint's elevation.
                Point3d point = new Point3d((pt2.X + pt1.X) / 2, (pt2.Y + pt1.Y) / 2, (pt2.Z + pt1.Z) / 2);
                for (int nSample = 1; nSample <= d5; nSample++)
                {
                    double dU = -dalfa3 + dStep * nSample;
                    double dW = d4 + dU * (d3 + dU * (d2 + dU * d));
                    ptClose = new Point3d(point.X + dU * dCos + dW * dSin, point.Y + dW * dCos - dU * dSin, point.Z);
                    // The previous point is stored, not the new sample, so the segment start goes
                    // in first and the final sample is added after the loop.
                    cPointsOut.Add(pt);
                    //Generation of the times
                    if (!bIsExtremeText & bLabel && (dSwapLength > dIntTesti || dSwapLength == -1))
                    {
                        // Rotation uses the forward azimuth unless it exceeds the reverse one
                        // while being below 5, in which case the reverse is used.
                        double azRad = AnpUtil.GetAzimut(pt, ptClose);
                        double azRad2 = AnpUtil.GetAzimut(ptClose, pt);
                        if (azRad > azRad2 && azRad < 5) azRad = azRad2;
                        dSwapLength = 0;
                        // The text shows the point's own elevation with nCifre decimals, read
                        // before bCurve2D moves the insertion point to dCurve2D.
                        string szText = pt.Z.ToString("f" + nCifre.ToString());
                        if (bCurve2D)
                            pt = new Point3d(pt.X, pt.Y, dCurve2D);
                        // Running labels go on the base layer plus _FOND_TEXT, since the layer
                        // suffix below is appended only after sampling.
                        AcadText atTxt = AnpPromptMng.DrawText(szText, pt, dHeighText, azRad, csLayer + "_FOND_TEXT");
                        cEntitiesList.Add((AcadEntity)atTxt);
                    }
                    dSwapLength += pt.DistanceTo(ptClose);
                    pt = ptClose;
                }
                if (bCurve2D) ptClose = new Point3d(ptClose.X, ptClose.Y, dCurve2D);
                cPointsOut.Add(ptClose);
            }
            // Labelled curves are drawn on the _FOND layer and the others on _INT; end labels
            // later build their layer from this suffixed name.
            if (bLabel)
            {
                csLayer += "_FOND";
            }
            else
            {
                csLayer += "_INT";
            }
            if (cPointsOut.Count > 0)
            {
                int nClosed = cPointsOut.Count;
                // Ends closer than 0.001 are snapped to the exact first point so the drawn
                // polyline closes exactly.
                if (cPointsOut.ElementAt(0).DistanceTo(cPointsOut.ElementAt(nClosed - 1)) < 0.001)
                {
                    cPointsOut[nClosed - 1] = cPointsOut.ElementAt(0);
                }
                AnpUtil.TransformBy(ref cPointsOut, UCS);

                bool isClose = false;
                if (PointCollectionIsClosed(cPointsOut))
                {
                    isClose = true;
                }

                // Band3D replaces the line with an extruded mesh made only for closed curves, so
                // open curves draw nothing in that mode.
                if (cContext.Band3D)
                {
                    if (isClose)
                    {
                        AnpPromptMng.ExtrudePolylineMesh(cPointsOut, csLayer, cContext.IntercurveInt);
                    }
                } else
                {
                    // Otherwise the 3D polyline is drawn and recorded in cEntitiesList.
                    Acad3DPolyline acdPoliLine = AnpPromptMng.DrawPolyline3D(cPointsOut, csLayer, false);
                    cEntitiesList.Add((AcadEntity)acdPoliLine);
                    if (cContext.IsoBand)
                    {
                        // Band elevation: with no override it is the curve's first Z; otherwise
                        // OffsetOverride is added to what earlier calls left in cContext, so bands
                        // step up, e.g. from 100 with override 2 to 102, then 104.
                        if (cContext.OffsetOverride == 0)
                            cContext.Offset = cPointsOut[0].Z;
                        else
                            cContext.Offset += cContext.OffsetOverride;
                        // A flat polyline at that elevation is drawn and hatched with cColorBand,
                        // the hatch reaching the polyline through its ObjectID.
                        AcadPolyline acdPoliLine2 = AnpPromptMng.DrawPolyline(cPointsOut, csLayer, false, cContext.Offset);
                        AnpPromptMng.DrawHatch(new ObjectId(new IntPtr(acdPoliLine2.ObjectID)), csLayer, cColorBand, true, false, cContext.Offset);
                    }

                }

                // Sampled points are also drawn as point entities on the layer given by the
                // context.
                if (cContext.ExtractCurvePoint)
                    AnpPromptMng.DrawPoints(cPointsOut, cContext.LayerPointExtracted);

                //Generation of the last times
                if (bIsExtremeText & bLabel && cPointsOut.Count >= 2)
                {
                    // End labels need at least two points: the start label uses points 0 and 1,
                    // and open curves also get one from the last two points, with bIsLast swapping
                    // them so the label sits at the final point.
                    DrawExtremeText(cPointsOut, 0, dHeighText, nCifre, csLayer, false, ref cEntitiesList, ref cTextList);
                    if (!isClose)
                        DrawExtremeText(cPointsOut, cPointsOut.Count - 2, dHeighText, nCifre, csLayer, true, ref cEntitiesList, ref cTextList);
                }
            }
        }

        /// <summary>
        /// Mirrors DrawSplit step for step but draws through the transaction variants of the
        /// AnpPromptMng calls; unlike DrawSplit it does not record the 3D polyline in
        /// cEntitiesList, while running and end labels are still recorded.
        /// </summary>
        private void DrawSplitTransaction(List<AnpLine> cLines, bool bLabel, string csLayer, out List<Point3d> cPointsOut, double dSmooth, double dIntTesti, bool bIsExtremeText, double dHeighText,
            int nCifre, bool bCurve2D, double dCurve2D, ref List<AcadEntity> cEntitiesList, ref List<AcadText> cTextList, System.Drawing.Color cColorBand, CtxContourLine cContext)
        {
            cPointsOut = new List<Point3d>();
            List<Point3d> ptsOthers = new List<Point3d>();
            AnpLine anpLine1 = null;
            AnpLine anpLine2 = null;
            AnpLine anpLine3 = null;
            AnpLine anpLine5 = null;
            Matrix3d UCS = Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;
            Point3d pt1;
            Point3d pt2;
            Point3d pt3;
            Point3d pt;
            Point3d ptClose = Point3d.Origin;
            double angoloRad2;
            double angoloRad3;
            double dalfa3;
            double dalfa0 = 0;
            anpLine5 = cLines[0];
            anpLine3 = cLines[cLines.Count - 1];
            Point3d pt4;
            double angoloRad;
            // Start tangents and the wrap-around end tangent are built exactly as in DrawSplit.
            for (int i = 0; i < cLines.Count; i++)
            {
                AnpLine anpLine4 = cLines[i];
                pt4 = anpLine4.PointEnd;
                pt3 = anpLine3.PointStart;
                anpLine4.Alfa = AlfaRad(pt4.X - pt3.X, pt4.Y - pt3.Y, ref dalfa0);
                anpLine3 = anpLine4;
            }
            pt4 = anpLine5.PointEnd;
            anpLine2 = cLines[cLines.Count - 1];
            pt3 = anpLine2.PointStart;
            angoloRad2 = AlfaRad(pt4.X - pt3.X, pt4.Y - pt3.Y, ref dalfa0);
            double dSwapLength = -1;
            for (int j = 0; j < cLines.Count; j++)
            {
                anpLine1 = cLines[j];
                angoloRad3 = (object)anpLine1 == (object)anpLine2 ? angoloRad2 : cLines[j + 1].Alfa;

                pt1 = anpLine1.PointStart;
                pt2 = anpLine1.PointEnd;
                angoloRad = AlfaRad(pt2.X - pt1.X, pt2.Y - pt1.Y, ref dalfa0);
                dalfa3 = dalfa0 / 2;
                if (Math.Abs(dalfa3) < 0.00001)
                {
                    anpLine1 = cLines[j];
                    continue;
                }
                // Start and end turns are wrapped, capped at ANGOLOMASSIMO and turned into slopes
                // v1 and v2 as in DrawSplit.
                double anpLine1Angolo = angoloRad - anpLine1.Alfa;
                double dEndTurn = angoloRad - angoloRad3;
                double v1 = 0;
                double v2 = 0;
                if (anpLine1Angolo < -PPIG)
                {
                    anpLine1Angolo += 2 * PPIG;
                }
                if (anpLine1Angolo > PPIG)
                {
                    anpLine1Angolo -= 2 * PPIG;
                }
                double anpLine1Angolo2 = 1;
                if (anpLine1Angolo < 0)
                {
                    anpLine1Angolo2 = -1;
                }
                if (Math.Abs(anpLine1Angolo) > ANGOLOMASSIMO)
                {
                    anpLine1Angolo = anpLine1Angolo2 * ANGOLOMASSIMO;
                }
                v1 = Math.Tan(anpLine1Angolo);
                if (dEndTurn < -PPIG)
                {
                    dEndTurn += 2 * PPIG;
                }
                if (dEndTurn > PPIG)
                {
                    dEndTurn -= 2 * PPIG;
                }
                double dEndSign = 1;
                if (dEndTurn < 0)
                {
                    dEndSign = -1;
                }
                if (Math.Abs(dEndTurn) > ANGOLOMASSIMO)
                {
                    dEndTurn = dEndSign * ANGOLOMASSIMO;
                }
                v2 = Math.Tan(dEndTurn);
                // Same cubic: zero offset at both segment ends, slope v1 at the start and v2 at
                // the end.
                double d = (v1 + v2) / 4 / dalfa3 / dalfa3;
                double d2 = (v2 - v1) / 4 / dalfa3;
                double d3 = -(v1 + v2) / 4;
                double d4 = dalfa3 * (v1 - v2) / 4;
                double d5 = dSmooth;
                pt = pt1;
                anpLine1Angolo = angoloRad - PPIG / 2;
                double dStep = dalfa0 / d5;
                double dSin = Math.Sin(anpLine1Angolo);
                double dCos = Math.Cos(anpLine1Angolo);
                Point3d point = new Point3d((pt2.X + pt1.X) / 2, (pt2.Y + pt1.Y) / 2, (pt2.Z + pt1.Z) / 2);
                for (int nSample = 1; nSample <= d5; nSample++)
                {
                    double dU = -dalfa3 + dStep * nSample;
                    double dW = d4 + dU * (d3 + dU * (d2 + dU * d));
                    ptClose = new Point3d(point.X + dU * dCos + dW * dSin, point.Y + dW * dCos - dU * dSin, point.Z);
                    // The previous point is stored first, so the segment start precedes its
                    // samples and the final sample is added after the loop.
                    cPointsOut.Add(pt);
                    //Generation of the times
                    if (!bIsExtremeText & bLabel && (dSwapLength > dIntTesti || dSwapLength == -1))
                    {
                        double azRad = AnpUtil.GetAzimut(pt, ptClose);
                        double azRad2 = AnpUtil.GetAzimut(ptClose, pt);
                        if (azRad > azRad2 && azRad < 5) azRad = azRad2;
                        dSwapLength = 0;
                        string szText = pt.Z.ToString("f" + nCifre.ToString());
                        if (bCurve2D)
                            pt = new Point3d(pt.X, pt.Y, dCurve2D);
                        // Running labels are created through DrawTextTransaction on the _FOND_TEXT
                        // layer.
                        AcadText atTxt = AnpPromptMng.DrawTextTransaction(szText, pt, dHeighText, azRad, csLayer + "_FOND_TEXT");
                        cEntitiesList.Add((AcadEntity)atTxt);
                    }
                    dSwapLength += pt.DistanceTo(ptClose);
                    pt = ptClose;
                }
                if (bCurve2D) ptClose = new Point3d(ptClose.X, ptClose.Y, dCurve2D);
                cPointsOut.Add(ptClose);
            }
            if (bLabel)
            {
                csLayer += "_FOND";
            }
            else
            {
                csLayer += "_INT";
            }
            if (cPointsOut.Count > 0)
            {
                int nClosed = cPointsOut.Count;
                // Near-closed ends are snapped together before the UCS transform, as in DrawSplit.
                if (cPointsOut.ElementAt(0).DistanceTo(cPointsOut.ElementAt(nClosed - 1)) < 0.001)
                {
                    cPointsOut[nClosed - 1] = cPointsOut.ElementAt(0);
                }
                AnpUtil.TransformBy(ref cPointsOut, UCS);

                bool isClose = false;
                if (PointCollectionIsClosed(cPointsOut))
                {
                    isClose = true;
                }

                if(cContext.Band3D)
                {
                    if (isClose)
                    {
                        AnpPromptMng.ExtrudePolylineMeshTransaction(cPointsOut, csLayer, cContext.IntercurveInt);
                    }
                }
                else
                {
                    // The 3D polyline is added without a reference kept in cEntitiesList.
                    AnpPromptMng.Add3DPolyTransaction(cPointsOut, csLayer);
                    if (cContext.IsoBand)
                    {
                        // Band elevation follows the same rule and shares cContext.Offset with
                        // DrawSplit calls.
                        if (cContext.OffsetOverride == 0)
                            cContext.Offset = cPointsOut[0].Z;
                        else
                            cContext.Offset += cContext.OffsetOverride;
                        // The hatch takes the polyline returned by DrawPolylineTransaction
                        // directly, with the band colour converted to an AutoCAD colour.
                        AnpPromptMng.DrawHatchTransaction(AnpPromptMng.DrawPolylineTransaction(cPointsOut, csLayer, false, cContext.Offset), csLayer, Autodesk.AutoCAD.Colors.Color.FromColor(cColorBand), true, false, cContext.Offset);
                    }
                }

                if (cContext.ExtractCurvePoint)
                    AnpPromptMng.DrawPointsTransaction(cPointsOut, cContext.LayerPointExtracted);

                //Generation of the last times
                if (bIsExtremeText & bLabel && cPointsOut.Count >= 2)
                {
                    // End labels as in DrawSplit, created through the transaction variant.
                    DrawExtremeTextTransaction(cPointsOut, 0, dHeighText, nCifre, csLayer, false, ref cEntitiesList, ref cTextList);
                    if (!isClose)
                        DrawExtremeTextTransaction(cPointsOut, cPointsOut.Count - 2, dHeighText, nCifre, csLayer, true, ref cEntitiesList, ref cTextList);
                }
            }
        }

        /// <summary>
        /// A list counts as closed only with more than two points and ends within 0.001 inclusive;
        /// a two-point list is open even if both points coincide.
        /// </summary>
        public static bool PointCollectionIsClosed(List<Point3d> cPointsOut)
        {
            int nCounter = cPointsOut.Count;
            if (nCounter <= 2)
            {
                return false;
            }
            if (cPointsOut.ElementAt(0).DistanceTo(cPointsOut.ElementAt(nCounter - 1)) <= 0.001)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Generate the extreme times
        /// </summary>
        /// <param name="cPointsOut">List of points</param>
        /// <param name="index">Index where generating the time</param>
        /// <param name="bIsLast">Indicate if the time is the the last</param>
        private void DrawExtremeText(List<Point3d> cPointsOut, int index, double dHeighText, int nCifre, String csLayer, bool bIsLast,
            ref List<AcadEntity> cEntitiesList, ref List<AcadText> cTextList)
        {
            // Espressione per la determinazione di una posizione valida per la quota della curva
            Point3d ptBeg = Point3d.Origin;
            // ptBeg is the labelled end of the curve and ptEnd its neighbour; for the last label
            // the pair is swapped so ptBeg is the final point.
            Point3d ptEnd = Point3d.Origin;
            if (!bIsLast)
            {
                ptBeg = cPointsOut[index];
                ptEnd = cPointsOut[index + 1];
            }
            else
            {
                ptBeg = cPointsOut[index + 1];
                ptEnd = cPointsOut[index];
            }

            // Chord deltas from ptEnd to ptBeg; since Acos takes |dx| over the length, cosalfa is
            // the chord's angle to the X axis, from 0 to a quarter turn.
            double dlalfa = ptBeg.X - ptEnd.X;
            double dlbeta = ptBeg.Y - ptEnd.Y;
            double c = Math.Sqrt(dlalfa * dlalfa + dlbeta * dlbeta);
            // Calcolo dell'angolo alpha: angolo in coordinate polari corrispondente alla posizione del punto rispetto al punto precedente
            double cosalfa = Math.Acos(Math.Abs(dlalfa) / c);
            // The label is pushed four text heights past ptBeg, away from ptEnd, except when the
            // curve ends heading +X on a mostly horizontal chord or -Y on a mostly vertical one,
            // where it sits at ptBeg.
            double dhalf = dHeighText * 4;
            if ((Math.Abs(dlalfa) > Math.Abs(dlbeta) && ptBeg.X > ptEnd.X) | (Math.Abs(dlalfa) < Math.Abs(dlbeta) && ptBeg.Y < ptEnd.Y))
            {
                dhalf = 0;
            }
            // The offsets take their signs from the chord so the shift continues beyond ptBeg.
            // Example: ptBeg (0,0), ptEnd (10,0), height 1: cosalfa 0, dhalf 4, deltaX -4,
            // insertion at (-4,0).
            double deltaX = Math.Abs(dhalf * Math.Cos(cosalfa));
            double deltaY = Math.Abs(dhalf * Math.Sin(cosalfa));
            if (ptBeg.Y < ptEnd.Y)
            {
                deltaY = -deltaY;
            }
            if (ptBeg.X < ptEnd.X)
            {
                deltaX = -deltaX;
            }
            Point3d pointInsert;
            pointInsert = new Point3d(ptBeg.X + deltaX, ptBeg.Y + deltaY, ptBeg.Z);
            // Rotation switches to the reverse azimuth when either of these comparisons against 5
            // holds.
            double azRad = AnpUtil.GetAzimut(ptBeg, ptEnd);
            double azRad2 = AnpUtil.GetAzimut(ptEnd, ptBeg);
            if (azRad < azRad2 && azRad2 > 5 || azRad < 5 && azRad > azRad2) azRad = azRad2;
            // End labels go on the suffixed layer plus _TEXT, so a labelled curve's end text lands
            // on the _FOND_TEXT layer like its running labels.
            AcadText atlastTExt = AnpPromptMng.DrawText(ptBeg.Z.ToString("f" + nCifre.ToString()), pointInsert, dHeighText, azRad, csLayer + "_TEXT");
            bool anpFounded = false;
            // The new label survives only if it intersects none of the end labels already in
            // cTextList, with extension on both; at the first hit it is deleted, so labels placed
            // by earlier calls win.
            foreach (AcadText item in cTextList)
            {
                double[] dHits = (double[])atlastTExt.IntersectWith((object)item, AcExtendOption.acExtendBoth);
                if (dHits.Length != 0)
                {
                    atlastTExt.Delete();
                    anpFounded = true;
                    break;
                }
            }
            if (!anpFounded)
            {
                // Kept labels join both lists, and cTextList is what later end labels are tested
                // against.
                cEntitiesList.Add((AcadEntity)atlastTExt);
                cTextList.Add(atlastTExt);
            }
        }

        /// <summary>
        /// Generate the extreme times
        /// </summary>
        /// <param name="cPointsOut">List of points</param>
        /// <param name="index">Index where generating the time</param>
        /// <param name="bIsLast">Indicate if the time is the the last</param>
        private void DrawExtremeTextTransaction(List<Point3d> cPointsOut, int index, double dHeighText, int nCifre, String csLayer, bool bIsLast,
            ref List<AcadEntity> cEntitiesList, ref List<AcadText> cTextList)
        {
            // Espressione per la determinazione di una posizione valida per la quota della curva
            Point3d ptBeg = Point3d.Origin;
            Point3d ptEnd = Point3d.Origin;
            // Placement, rotation and overlap test match DrawExtremeText; the label is created
            // through DrawTextTransaction instead.
            if (!bIsLast)
            {
                ptBeg = cPointsOut[index];
                ptEnd = cPointsOut[index + 1];
            }
            else
            {
                ptBeg = cPointsOut[index + 1];
                ptEnd = cPointsOut[index];
            }

            double dlalfa = ptBeg.X - ptEnd.X;
            double dlbeta = ptBeg.Y - ptEnd.Y;
            double c = Math.Sqrt(dlalfa * dlalfa + dlbeta * dlbeta);
            // Calcolo dell'angolo alpha: angolo in coordinate polari corrispondente alla posizione del punto rispetto al punto precedente
            double cosalfa = Math.Acos(Math.Abs(dlalfa) / c);
            double dhalf = dHeighText * 4;
            if ((Math.Abs(dlalfa) > Math.Abs(dlbeta) && ptBeg.X > ptEnd.X) | (Math.Abs(dlalfa) < Math.Abs(dlbeta) && ptBeg.Y < ptEnd.Y))
            {
                dhalf = 0;
            }
            double deltaX = Math.Abs(dhalf * Math.Cos(cosalfa));
            double deltaY = Math.Abs(dhalf * Math.Sin(cosalfa));
            if (ptBeg.Y < ptEnd.Y)
            {
                deltaY = -deltaY;
            }
            if (ptBeg.X < ptEnd.X)
            {
                deltaX = -deltaX;
            }
            Point3d pointInsert;
            pointInsert = new Point3d(ptBeg.X + deltaX, ptBeg.Y + deltaY, ptBeg.Z);
            double azRad = AnpUtil.GetAzimut(ptBeg, ptEnd);
            double azRad2 = AnpUtil.GetAzimut(ptEnd, ptBeg);
            if (azRad < azRad2 && azRad2 > 5 || azRad < 5 && azRad > azRad2) azRad = azRad2;
            AcadText atlastTExt = AnpPromptMng.DrawTextTransaction(ptBeg.Z.ToString("f" + nCifre.ToString()), pointInsert, dHeighText, azRad, csLayer + "_TEXT");
            bool anpFounded = false;
            // A colliding label is deleted and left out of both lists; otherwise it is recorded
            // like in DrawExtremeText.
            foreach (AcadText item in cTextList)
            {
                double[] dHits = (double[])atlastTExt.IntersectWith((object)item, AcExtendOption.acExtendBoth);
                if (dHits.Length != 0)
                {
                    atlastTExt.Delete();
                    anpFounded = true;
                    break;
                }
            }
            if (!anpFounded)
            {
                cEntitiesList.Add((AcadEntity)atlastTExt);
                cTextList.Add(atlastTExt);
            }
        }

        /// <summary>
        /// Gets alpha angle
        /// </summary>
        /// <param name="dx">Distance on x</param>
        /// <param name="dy">Distance on y</param>
        /// <param name="dDist">OUT: distance of the vector</param>
        private double AlfaRad(double dx, double dy, ref double dDist)
        {
            // Returns atan(dx/dy), a bearing measured from the Y axis toward X, shifted by PPIG
            // when dy is negative and by 2*PPIG if still negative, and writes the vector length to
            // dDist. Example: dx 1, dy -1 gives atan(-1) + PPIG; dx -1, dy 1 gives atan(-1) +
            // 2*PPIG.
            dDist = Math.Sqrt(dx * dx + dy * dy);
            if (dy != 0)
            {
                double alfa = Math.Atan(dx / dy);
                if (dy < 0)
                {
                    alfa += PPIG;
                }
                if (alfa < 0)
                {
                    alfa += 2 * PPIG;
                }
                return alfa;
            }
            // A zero vector returns the marker -1000 with dDist set to 0; vectors along X return
            // PPIG/2 or 3*PPIG/2 by the sign of dx.
            if (dx == 0)
            {
                return -1000;
            }
            if (dx > 0)
            {
                return PPIG / 2;
            }
            return 3 * PPIG / 2;
        }
        #endregion
    }
}
