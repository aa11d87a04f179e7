/*
 * Turns a closed 3D border polyline into a fan of slope lines that run from border points to a set
 * of faces, then optionally draws the lines and a polyline through their ends in the AutoCAD
 * drawing. Each CreateSpianamento method first samples the border, then picks a direction for each
 * sample point. Next it asks the GetLineSbancamento helpers for at most one line per point and
 * finally drops lines that cross lines already kept. The Tr variants follow the same steps but use
 * the Tr drawing and intersection helpers. CreateSurface and CreateSurfaceTr validate a terrain
 * context, build a bordered surface with a new manager instance and save it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using AcadApp = Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using ZenriTra.Class.AnpBase;

namespace ZenriTra
{
    partial class AnpTerrainMng
    {
        /// <summary>
        /// Fixed absolute paths, all in one data folder, for an XYZ point file and two OBJ mesh
        /// files.
        /// </summary>
        const string csFileTrn = @"C:\Melbelix Group\Data\main_model.xyz";
        const string csFileIntObj = @"C:\Melbelix Group\Data\int_model.obj";
        const string csFileExtObj = @"C:\Melbelix Group\Data\ext_model.obj";

        private double m_dCurveToll;

        private StreamWriter writer;

        public string LastError;

        AnpBorder Border;
        AnpModel Model;


        /// <summary>
        /// Reads and writes the backing flag directly, with no validation or side effects.
        /// </summary>
        public bool ClearBeforeTriangulate
        {
            get
            {
                return m_bClearBeforeTriangulate;
            }
            set
            {
                m_bClearBeforeTriangulate = value;
            }
        }

        /// <summary>
        /// Builds one slope line per sampled border point, keeping only lines that don't cross a
        /// line kept earlier. In the normal mode lines point away from the polygon interior;
        /// bIsInverse makes them point into it. The accepted end points come back in cPointsSpOut,
        /// the sampled border in cPointsSplit, and the drawn lines in cLinesSb, which stays empty
        /// unless bDrawLine is set.
        /// </summary>
        public void CreateSpianamentoPoly3D(string csLayer,
                                                List<Point3d> cPolyPoints,
                                                List<AnpEntity> cFacesList, 
                                                double dAngleS, double dAngleE, 
                                                double dCampionamento, 
                                                bool bDrawLine, bool bDrawPolyline,
                                                ref List<AcadApp.AcadEntity> cEntitiesList,
                                                out List<Point3d> cPointsSpOut,
                                                out List<Point3d> cPointsSplit,
                                                string csDescrProgressBar,
                                                bool bIsInverse,
                                                out List<AnpLine> cLinesSb,
                                                List<AnpProgrAngle> cAnglesList,
                                                out ObjectId cPolyBorderId)
        {
            // All out parameters except cPointsSplit are set up front, so the early returns on a
            // geometry error still leave the caller with empty lists and a null id.
            cPointsSpOut = new List<Point3d>();
            cLinesSb = new List<AnpLine>();
            cPolyBorderId = ObjectId.Null;

            List<AnpPoint> cAnpPoints;
            // A positive spacing resamples the border along its length; zero or a negative value
            // keeps only the original vertices, all typed as model points.
            if (dCampionamento > 0)
            {
                AnpPolylineMng.SplitPoly3DArray(dCampionamento, cPolyPoints, true, out cAnpPoints);
            }
            else
            {
                AnpUtil.GetAnpPoints(cPolyPoints, AnpPointType.MODELPOINT, out cAnpPoints);
            }
            AnpUtil.GetPoints(cAnpPoints, out cPointsSplit);

            bool bUseProgAngles = false;

            // Progressive angles are used only when at least two ranges are given; one range or
            // none leaves the fixed dAngleS/dAngleE in force for every point.
            if (cAnglesList != null && cAnglesList.Count > 1)
            {
                bUseProgAngles = true;
                List<Point3d> cPointsAngle = new List<Point3d>();
                for (int i = 0; i < cAnpPoints.Count; i++)
                {
                    AnpPoint a = cAnpPoints[i];
                    cPointsAngle.Add(a.Point);
                    // The length runs from the first point to the current one and ignores
                    // elevation. It is recomputed from the growing list on every pass, so the cost
                    // grows with the square of the point count.
                    double dLength = AnpPolylineMng.GetPolylineLengthNoElevation(cPointsAngle);
                    // The first range with ProgStart <= length < ProgEnd wins. For example, with
                    // ranges [0,10) and [10,20), a point 12 units along takes the second range's
                    // angles. A point that matches no range keeps the angles it already had.
                    foreach (AnpProgrAngle ype in cAnglesList)
                    {
                        if (dLength >= ype.ProgStart && dLength < ype.ProgEnd)
                        {
                            a.AngleInf = ype.AngleInf;
                            a.AngleSup = ype.AngleSup;
                            break;
                        }
                    }
                    // The modified copy is stored back so the angle change is kept in the list.
                    cAnpPoints[i] = a;
                }
            }

            List<Point3d> cPExtremeList = new List<Point3d>();
            List<Point3d> cPSpecularList = new List<Point3d>();
            List<bool> cIsBarycentrikList = new List<bool>();

            Point3d cPFirstPoly = cAnpPoints[0].Point;
            // Builds three parallel lists with one entry per sample point: a candidate end point,
            // an opposite end point and a flag that chooses between them in the main loop.
            for (int j = 0; j < cAnpPoints.Count; j++)
            {
                Point3d cPCurr = cAnpPoints[j].Point;
                Point3d cPPrec = GetPrecModelPoint(cAnpPoints, j).Point;
                Point3d cPSucc = GetSuccModelPoint(cAnpPoints, j).Point;

                // Only model points try the centroid method; split points go straight to the
                // perpendicular method below.
                if (cAnpPoints[j].PointType == AnpPointType.MODELPOINT)
                {
                    Line cLineSucc = new Line(cPCurr, cPSucc);
                    Line cLinePrec = new Line(cPCurr, cPPrec);

                    // The longer neighbouring leg is cut to the length of the shorter one, so the
                    // centroid of the triangle stays close to the bisector of the corner, whatever
                    // the leg lengths.
                    if (cLineSucc.Length < cLinePrec.Length)
                    {
                        cPPrec = AnpUtil.GetLineExtention(cPCurr, cPPrec, cLineSucc.Length);
                    }
                    else
                    {
                        cPSucc = AnpUtil.GetLineExtention(cPCurr, cPSucc, cLinePrec.Length);
                    }
                    Point3d cPBaricentro = AnpUtil.GetBaricentro(cPCurr, cPSucc, cPPrec);
                    Point3d cPSpecular = AnpUtil.GetSpecularPoint(cPCurr, cPBaricentro);
                    // On a nearly straight corner the centroid falls almost onto the current
                    // point, so it and its mirror nearly coincide. For collinear neighbours the
                    // distance is 0, which is under 0.02, so the code uses the perpendicular
                    // instead.
                    if (cPBaricentro.DistanceTo(cPSpecular) > 0.02)
                    {
                        cPExtremeList.Add(cPBaricentro);
                        cPSpecularList.Add(cPSpecular);
                        // A true flag selects the centroid and a false flag its mirror. In normal
                        // mode the centroid is kept only when it lies outside the border; in
                        // inverse mode only when it lies inside.
                        if (!bIsInverse)
                        {
                            if (AnpUtil.PointInPolygon(cPBaricentro, cPolyPoints))
                            {
                                cIsBarycentrikList.Add(false);
                            }
                            else
                            {
                                cIsBarycentrikList.Add(true);
                            }
                        }
                        else
                        {
                            if (AnpUtil.PointInPolygon(cPBaricentro, cPolyPoints))
                            {
                                cIsBarycentrikList.Add(true);
                            }
                            else
                            {
                                cIsBarycentrikList.Add(false);
                            }
                        }
                        // Skips the perpendicular code, because this point already has its entries
                        // in all three lists.
                        continue;
                    }
                }

                Point3d cPExtremePExtr1, cPExtremePExtr2;
                // The two points 100 units along the perpendicular at the current point give the
                // two candidate directions, one on each side of the border.
                if (!AnpUtil.GetPerpendicolare(cPPrec, cPSucc, cPCurr, 100, out cPExtremePExtr1, out cPExtremePExtr2))
                {
                    AnpCommon.AnpMessageError(Properties.AnpCustomResource.msgErrCreazioneSpianamento);
                    return;
                }
                cPExtremeList.Add(cPExtremePExtr1);
                cPSpecularList.Add(cPExtremePExtr2);
                Point3d cPNoSectionPoint1;
                Point3d cPNoSectionPoint2;
                // The same perpendicular at 0.001 gives two probe points just beside the border,
                // used only to tell which side is inside.
                if (!AnpUtil.GetPerpendicolare(cPPrec, cPSucc, cPCurr, 0.001, out cPNoSectionPoint1, out cPNoSectionPoint2))
                {
                    AnpCommon.AnpMessageError(Properties.AnpCustomResource.msgErrCreazioneSpianamento);
                    return;
                }

                // In normal mode, when neither probe point is inside a false flag is added, so
                // cIsBarycentrikList stays index-aligned with cAnpPoints; the
                // Count check in the main loop only guards against reading past its end.
                if (!bIsInverse)
                {
                    // In normal mode the side opposite the inside probe is chosen. If probe 1 is
                    // inside, false selects the second end point; if probe 2 is inside, true
                    // selects the first.
                    if (AnpUtil.PointInPolygon(cPNoSectionPoint1, cPolyPoints))
                    {
                        cIsBarycentrikList.Add(false);
                    }
                    else if (AnpUtil.PointInPolygon(cPNoSectionPoint2, cPolyPoints))
                    {
                        cIsBarycentrikList.Add(true);
                    }
                    else
                    {
                        cIsBarycentrikList.Add(false);
                    }
                }
                else
                {
                    // In inverse mode only probe 1 is tested: if it is inside, its own side is
                    // used, otherwise the other side is.
                    if (AnpUtil.PointInPolygon(cPNoSectionPoint1, cPolyPoints))
                    {
                        cIsBarycentrikList.Add(true);
                    }
                    else
                    {
                        cIsBarycentrikList.Add(false);
                    }
                }
            }

            List<AnpLine> cLinesSbAll = new List<AnpLine>();
            List<AnpLine> cLinesSbVertex = new List<AnpLine>();

            // Both angles are given in degrees and converted to radians here; with progressive
            // angles they are overwritten for each point.
            dAngleS = AnpUtil.GetRadianti(dAngleS);
            dAngleE = AnpUtil.GetRadianti(dAngleE);

            // The bar is sized to the number of sample points, and the loop below reports progress
            // as i + 1, so the last step equals the count.
            Program.AnpProgressBar = new AnpProgressBar(csDescrProgressBar, csDescrProgressBar + " " + Properties.AnpCustomResource.msgInCorso, true, 2, cAnpPoints.Count);
            Program.AnpProgressBar.Show(Program.MainPalette);
            Program.ProgressBarChanged(csDescrProgressBar, true, cAnpPoints.Count);

            for (int i = 0; i < cAnpPoints.Count; i++)
            {
                Program.ProgressBarChanged2(csDescrProgressBar + " " + Properties.AnpCustomResource.msgInCorso, false, i + 1);
                Point3d cPEnd = cPSpecularList[i];

                // The length check keeps the flag lookup from reading past the end of the list;
                // without a flag the mirror point is used.
                if (cIsBarycentrikList.Count > i)
                {
                    if (cIsBarycentrikList[i])
                    {
                        cPEnd = cPExtremeList[i];
                    }
                }

                AnpPoint cAnpPoint = cAnpPoints[i];
                // The end point of a model point is pushed to 100 units from the point along its
                // chosen direction. Split points keep the end point they already have.
                if (cAnpPoint.PointType == AnpPointType.MODELPOINT)
                {
                    cPEnd = AnpUtil.GetLineExtention(cAnpPoint.Point, cPEnd, 100);
                }
                if (bUseProgAngles)
                {
                    // The upper angle of the range becomes the first angle and the lower one the
                    // second, matching the order in which GetLineSbancamento tries them.
                    dAngleS = AnpUtil.GetRadianti(cAnpPoint.AngleSup);
                    dAngleE = AnpUtil.GetRadianti(cAnpPoint.AngleInf);
                }
                GetLineSbancamento(cFacesList, cAnpPoint, dAngleS, dAngleE, cPEnd, cPolyPoints, bIsInverse, 
                                        ref cLinesSbAll, ref cLinesSbVertex);
            }

            // A greedy filter in the order of cLinesSbAll: the first line is always kept, and each
            // later line is kept only if it crosses no line kept so far. Reordering the input can
            // change which lines survive.
            List<AnpLine> cLinesSbNoCross = new List<AnpLine>();
            foreach (AnpLine cSbLine in cLinesSbAll)
            {
                bool bIntFound = false;
                foreach (AnpLine cSbNoCrossLine in cLinesSbNoCross)
                {
                    if (AnpUtil.LineSegmentIntersects(cSbLine.PointStart, cSbLine.PointEnd, cSbNoCrossLine.PointStart, cSbNoCrossLine.PointEnd))
                    {
                        bIntFound = true;
                        break;
                    }
                }
                if (!bIntFound)
                {
                    // End points are collected in the order their lines are kept, which is also
                    // the vertex order of the outline polyline drawn below.
                    cPointsSpOut.Add(cSbLine.PointEnd);
                    cLinesSbNoCross.Add(cSbLine);
                    if (bDrawLine)
                    {
                        AcadApp.AcadLine pEntity = AnpPromptMng.DrawLine(cSbLine.PointStart, cSbLine.PointEnd, csLayer);
                        cEntitiesList.Add((AcadApp.AcadEntity)pEntity);
                        cLinesSb.Add(cSbLine);
                    }
                }
            }

            if (bDrawPolyline)
            {
                // The border is drawn whenever bDrawPolyline is set. The outline through the slope
                // ends is drawn only if at least one line survived, and only that outline's id is
                // returned.
                AcadApp.Acad3DPolyline pEntityBorder = AnpPromptMng.DrawPolyline3D(cPolyPoints, csLayer, false, true);
                cEntitiesList.Add((AcadApp.AcadEntity)pEntityBorder);
                if (cPointsSpOut.Count > 0)
                {
                    pEntityBorder = AnpPromptMng.DrawPolyline3D(cPointsSpOut, csLayer, false, true);
                    cEntitiesList.Add((AcadApp.AcadEntity)pEntityBorder);
                    // The COM object id is turned into a managed ObjectId through its native
                    // pointer value.
                    cPolyBorderId = new ObjectId((IntPtr)pEntityBorder.ObjectID);
                }
            }
        }

        /// <summary>
        /// Follows the same steps as CreateSpianamentoPoly3D: sampling, progressive angles,
        /// direction flags, crossing filter and drawing. It draws with DrawLineTr and
        /// DrawPolyline3DTr and finds lines with GetLineSbancamentoTr, which skips null faces.
        /// </summary>
        public void CreateSpianamentoPoly3DTr(string csLayer,
                                              List<Point3d> cPolyPoints,
                                              List<AnpEntity> cFacesList,
                                              double dAngleS,
                                              double dAngleE,
                                              double dCampionamento,
                                              bool bDrawLine,
                                              bool bDrawPolyline,
                                              ref List<AcadApp.AcadEntity> cEntitiesList,
                                              out List<Point3d> cPointsSpOut,
                                              out List<Point3d> cPointsSplit,
                                              string csDescrProgressBar,
                                              bool bIsInverse,
                                              out List<AnpLine> cLinesSb,
                                              List<AnpProgrAngle> cAnglesList,
                                              out ObjectId cPolyBorderId)
        {
            cPointsSpOut = new List<Point3d>();
            cLinesSb = new List<AnpLine>();
            cPolyBorderId = ObjectId.Null;

            List<AnpPoint> cAnpPoints;
            // Resampling applies only for a positive spacing; otherwise every original vertex
            // becomes a model point and no extra points are added between them.
            if (dCampionamento > 0)
            {
                AnpPolylineMng.SplitPoly3DArray(dCampionamento, cPolyPoints, true, out cAnpPoints);
            }
            else
            {
                AnpUtil.GetAnpPoints(cPolyPoints, AnpPointType.MODELPOINT, out cAnpPoints);
            }
            AnpUtil.GetPoints(cAnpPoints, out cPointsSplit);

            bool bUseProgAngles = false;

            if (cAnglesList != null && cAnglesList.Count > 1)
            {
                bUseProgAngles = true;
                List<Point3d> cPointsAngle = new List<Point3d>();
                for (int i = 0; i < cAnpPoints.Count; i++)
                {
                    AnpPoint a = cAnpPoints[i];
                    cPointsAngle.Add(a.Point);
                    // Each point is measured by its planar distance along the border from the
                    // first point, so the first point always sits at 0 and falls in a range only
                    // if ProgStart is 0 or less.
                    double dLength = AnpPolylineMng.GetPolylineLengthNoElevation(cPointsAngle);
                    foreach (AnpProgrAngle ype in cAnglesList)
                    {
                        if (dLength >= ype.ProgStart && dLength < ype.ProgEnd)
                        {
                            a.AngleInf = ype.AngleInf;
                            a.AngleSup = ype.AngleSup;
                            break;
                        }
                    }
                    cAnpPoints[i] = a;
                }
            }

            List<Point3d> cPExtremeList = new List<Point3d>();
            List<Point3d> cPSpecularList = new List<Point3d>();
            List<bool> cIsBarycentrikList = new List<bool>();

            Point3d cPFirstPoly = cAnpPoints[0].Point;
            for (int j = 0; j < cAnpPoints.Count; j++)
            {
                Point3d cPCurr = cAnpPoints[j].Point;
                Point3d cPPrec = GetPrecModelPoint(cAnpPoints, j).Point;
                Point3d cPSucc = GetSuccModelPoint(cAnpPoints, j).Point;

                // Split points never use the centroid rule, so their direction always comes from
                // the perpendicular to the line joining their model neighbours.
                if (cAnpPoints[j].PointType == AnpPointType.MODELPOINT)
                {
                    Line cLineSucc = new Line(cPCurr, cPSucc);
                    Line cLinePrec = new Line(cPCurr, cPPrec);

                    if (cLineSucc.Length < cLinePrec.Length)
                    {
                        cPPrec = AnpUtil.GetLineExtention(cPCurr, cPPrec, cLineSucc.Length);
                    }
                    else
                    {
                        cPSucc = AnpUtil.GetLineExtention(cPCurr, cPSucc, cLinePrec.Length);
                    }
                    Point3d cPBaricentro = AnpUtil.GetBaricentro(cPCurr, cPSucc, cPPrec);
                    Point3d cPSpecular = AnpUtil.GetSpecularPoint(cPCurr, cPBaricentro);
                    // The 0.02 limit is a distance in drawing units between the centroid and its
                    // mirror, not an angle. Below it the corner counts as straight.
                    if (cPBaricentro.DistanceTo(cPSpecular) > 0.02)
                    {
                        cPExtremeList.Add(cPBaricentro);
                        cPSpecularList.Add(cPSpecular);
                        if (!bIsInverse)
                        {
                            if (AnpUtil.PointInPolygon(cPBaricentro, cPolyPoints))
                            {
                                cIsBarycentrikList.Add(false);
                            }
                            else
                            {
                                cIsBarycentrikList.Add(true);
                            }
                        }
                        else
                        {
                            if (AnpUtil.PointInPolygon(cPBaricentro, cPolyPoints))
                            {
                                cIsBarycentrikList.Add(true);
                            }
                            else
                            {
                                cIsBarycentrikList.Add(false);
                            }
                        }
                        continue;
                    }
                }

                Point3d cPExtremePExtr1, cPExtremePExtr2;
                // Any failure to build a perpendicular stops the whole run after one error
                // message. Lines found so far are discarded and nothing is drawn.
                if (!AnpUtil.GetPerpendicolare(cPPrec, cPSucc, cPCurr, 100, out cPExtremePExtr1, out cPExtremePExtr2))
                {
                    AnpCommon.AnpMessageError(Properties.AnpCustomResource.msgErrCreazioneSpianamento);
                    return;
                }
                cPExtremeList.Add(cPExtremePExtr1);
                cPSpecularList.Add(cPExtremePExtr2);
                Point3d cPNoSectionPoint1;
                Point3d cPNoSectionPoint2;
                // The 0.001 probes sit just beside the current point, so the inside test checks
                // the sides right at the border rather than far from it.
                if (!AnpUtil.GetPerpendicolare(cPPrec, cPSucc, cPCurr, 0.001, out cPNoSectionPoint1, out cPNoSectionPoint2))
                {
                    AnpCommon.AnpMessageError(Properties.AnpCustomResource.msgErrCreazioneSpianamento);
                    return;
                }

                // As in the non-Tr version, a point with neither probe inside adds a false flag in
                // normal mode, so flags stay aligned with points.
                if (!bIsInverse)
                {
                    if (AnpUtil.PointInPolygon(cPNoSectionPoint1, cPolyPoints))
                    {
                        cIsBarycentrikList.Add(false);
                    }
                    else if (AnpUtil.PointInPolygon(cPNoSectionPoint2, cPolyPoints))
                    {
                        cIsBarycentrikList.Add(true);
                    }
                    else
                    {
                        cIsBarycentrikList.Add(false);
                    }
                }
                else
                {
                    // In inverse mode a true flag points the line at the side whose probe lies
                    // inside the polygon.
                    if (AnpUtil.PointInPolygon(cPNoSectionPoint1, cPolyPoints))
                    {
                        cIsBarycentrikList.Add(true);
                    }
                    else
                    {
                        cIsBarycentrikList.Add(false);
                    }
                }
            }

            List<AnpLine> cLinesSbAll = new List<AnpLine>();
            List<AnpLine> cLinesSbVertex = new List<AnpLine>();

            dAngleS = AnpUtil.GetRadianti(dAngleS);
            dAngleE = AnpUtil.GetRadianti(dAngleE);

            Program.AnpProgressBar = new AnpProgressBar(csDescrProgressBar, csDescrProgressBar + " " + Properties.AnpCustomResource.msgInCorso, true, 2, cAnpPoints.Count);
            Program.AnpProgressBar.Show(Program.MainPalette);
            Program.ProgressBarChanged(csDescrProgressBar, true, cAnpPoints.Count);

            for (int i = 0; i < cAnpPoints.Count; i++)
            {
                Program.ProgressBarChanged2(csDescrProgressBar + " " + Properties.AnpCustomResource.msgInCorso, false, i + 1);
                // The mirror point is the default end point; it is replaced only when the flag for
                // this index exists and is true.
                Point3d cPEnd = cPSpecularList[i];

                if (cIsBarycentrikList.Count > i)
                {
                    if (cIsBarycentrikList[i])
                    {
                        cPEnd = cPExtremeList[i];
                    }
                }

                AnpPoint cAnpPoint = cAnpPoints[i];
                if (cAnpPoint.PointType == AnpPointType.MODELPOINT)
                {
                    // The end point is moved to 100 units from the model point along the chosen
                    // direction, giving the intersection search below a fixed length.
                    cPEnd = AnpUtil.GetLineExtention(cAnpPoint.Point, cPEnd, 100);
                }
                if (bUseProgAngles)
                {
                    dAngleS = AnpUtil.GetRadianti(cAnpPoint.AngleSup);
                    dAngleE = AnpUtil.GetRadianti(cAnpPoint.AngleInf);
                }
                // Each call adds at most one line for this point, so cLinesSbAll ends with no more
                // lines than there are sample points.
                GetLineSbancamentoTr(cFacesList, cAnpPoint, dAngleS, dAngleE, cPEnd, cPolyPoints, bIsInverse,
                                        ref cLinesSbAll, ref cLinesSbVertex);
            }

            List<AnpLine> cLinesSbNoCross = new List<AnpLine>();
            foreach (AnpLine cSbLine in cLinesSbAll)
            {
                bool bIntFound = false;
                foreach (AnpLine cSbNoCrossLine in cLinesSbNoCross)
                {
                    // A line that crosses any line kept earlier is dropped; lines that don't meet
                    // any earlier line are kept.
                    if (AnpUtil.LineSegmentIntersects(cSbLine.PointStart, cSbLine.PointEnd, cSbNoCrossLine.PointStart, cSbNoCrossLine.PointEnd))
                    {
                        bIntFound = true;
                        break;
                    }
                }
                if (!bIntFound)
                {
                    cPointsSpOut.Add(cSbLine.PointEnd);
                    cLinesSbNoCross.Add(cSbLine);
                    // Only lines that are drawn are returned in cLinesSb; without bDrawLine that
                    // list stays empty, while cPointsSpOut still gets every kept end.
                    if (bDrawLine)
                    {
                        AcadApp.AcadLine pEntity = AnpPromptMng.DrawLineTr(cSbLine.PointStart, cSbLine.PointEnd, csLayer);
                        cEntitiesList.Add((AcadApp.AcadEntity)pEntity);
                        cLinesSb.Add(cSbLine);
                    }
                }
            }

            if (bDrawPolyline)
            {
                AcadApp.Acad3DPolyline pEntityBorder = AnpPromptMng.DrawPolyline3DTr(cPolyPoints, csLayer, false, true);
                cEntitiesList.Add((AcadApp.AcadEntity)pEntityBorder);
                if (cPointsSpOut.Count > 0)
                {
                    pEntityBorder = AnpPromptMng.DrawPolyline3DTr(cPointsSpOut, csLayer, false, true);
                    cEntitiesList.Add((AcadApp.AcadEntity)pEntityBorder);
                    // cPolyBorderId stays null when no outline is drawn, either because
                    // bDrawPolyline is false or because no line survived.
                    cPolyBorderId = new ObjectId((IntPtr)pEntityBorder.ObjectID);
                }
            }
        }



        /// <summary>
        /// Returns the context's own validation status unchanged when it is not Ok. Otherwise it
        /// builds the bordered surface into a fresh entity list and stores that list on the
        /// context. It then saves the surface and returns Ok once CreateSurfaceWithBorders has
        /// succeeded.
        /// </summary>
        internal AnpCommon.Status CreateSurface(AnpTerrainContext cTerContext)
        {

            AnpCommon.Status cStatus = cTerContext.IsValid();
            if (cStatus != AnpCommon.Status.Ok)
            {
                return cStatus;
            }
            List<AcadApp.AcadEntity> cEntitiesList = new List<AcadApp.AcadEntity>();
            // The work is done by a new manager instance, so this instance's fields are neither
            // read nor changed by the build.
            AnpTerrainMng cAnpTMng = new AnpTerrainMng();
            if (!cAnpTMng.CreateSurfaceWithBorders(cTerContext.Layer, (short)cTerContext.ColorIndex,
                                                           cTerContext.ModelToSurf, cTerContext.Surface.GroupId,
                                                           cTerContext.Border, cTerContext.Surface.Borders,
                                                           1e6,
                                                           false,
                                                           ref cEntitiesList,
                                                           cTerContext.Surface.FileReportName, 1, false))
            {
                return AnpCommon.Status.Error;
            }
            cTerContext.EntitiesList = cEntitiesList;

            // The id is copied into a local because a ref argument needs a variable, not a
            // property.
            ObjectId cObjId = cTerContext.Surface.ObjectId;
            cAnpTMng.SaveSurface(ref cObjId,
                                        cTerContext.Surface.Name,
                                        -1,
                                        cTerContext.Layer,
                                        cEntitiesList, cTerContext.ModelToSurf.Handle, (short)cTerContext.ColorIndex,
                                        cTerContext.Surface.FileReportName,
                                        1e6,
                                        false, false,
                                        cTerContext.Border, cTerContext.Surface.Borders,
                                        cTerContext.Surface.IsProgetto, false, true);
            return AnpCommon.Status.Ok;
        }



        /// <summary>
        /// Follows the same order as CreateSurface: validate, build with
        /// CreateSurfaceWithBordersExTr, store the entities, then save with SaveSurfaceTr.
        /// </summary>
        internal AnpCommon.Status CreateSurfaceTr(AnpTerrainContext cTerContext)
        {

            AnpCommon.Status cStatus = cTerContext.IsValid();
            if (cStatus != AnpCommon.Status.Ok)
            {
                return cStatus;
            }
            List<AcadApp.AcadEntity> cEntitiesList = new List<AcadApp.AcadEntity>();
            AnpTerrainMng cAnpTMng = new AnpTerrainMng();
            if (!cAnpTMng.CreateSurfaceWithBordersExTr(cTerContext.Layer, (short)cTerContext.ColorIndex,
                                                           cTerContext.ModelToSurf, cTerContext.Surface.GroupId,
                                                           cTerContext.Border, cTerContext.Surface.Borders,
                                                           1e6,
                                                           false,
                                                           ref cEntitiesList,
                                                           cTerContext.Surface.FileReportName, 1, false))
            {
                // A failed build returns Error before the context's entity list is changed, so the
                // context keeps whatever list it had before.
                return AnpCommon.Status.Error;
            }
            cTerContext.EntitiesList = cEntitiesList;

            ObjectId cObjId = cTerContext.Surface.ObjectId;
            cAnpTMng.SaveSurfaceTr(ref cObjId,
                                        cTerContext.Surface.Name,
                                        -1,
                                        cTerContext.Layer,
                                        cEntitiesList, cTerContext.ModelToSurf.Handle, (short)cTerContext.ColorIndex,
                                        cTerContext.Surface.FileReportName,
                                        1e6,
                                        false, false,
                                        cTerContext.Border, cTerContext.Surface.Borders,
                                        cTerContext.Surface.IsProgetto, false, true);
            return AnpCommon.Status.Ok;
        }


        /// <summary>
        /// Walks the faces in list order and adds at most one line from the point to the first
        /// accepted intersection, so an earlier face wins over a later one. For each face the first
        /// angle is tried with the true flag, then the second angle with the false flag. Both
        /// searches run from the point towards cPEnd with the same limit of 100.
        /// </summary>
        private void GetLineSbancamento(List<AnpEntity> cFacesList,
                AnpPoint cAnpPoint,
                double dAngleS,
                double dAngleE,
                Point3d cPEnd,
                List<Point3d> cPolyPoints,
                bool bIsInverse,
                ref List<AnpLine> cLines,
                ref List<AnpLine> cLinesVertex)
        {
            foreach (AnpEntity cEntity in cFacesList)
            {

                Point3d cIntPoint;
                if (AnpFacesMng.FindElevation(cEntity.Points, cAnpPoint.Point, cAnpPoint.Point, cPEnd, dAngleS, true, 100,
                                                            out cIntPoint))
                {
                    bool bPointIn = AnpUtil.PointInPolygon(cIntPoint, cPolyPoints);
                    // An intersection is accepted when it lies on the required side, outside the
                    // border in normal mode or inside it in inverse mode, or when it matches a
                    // border vertex exactly.
                    if ((!bPointIn && !bIsInverse) || (bPointIn && bIsInverse) || cPolyPoints.Contains(cIntPoint))
                    {
                        AnpLine cNewLine = new AnpLine(cAnpPoint.Point, cIntPoint);
                        cLines.Add(cNewLine);
                        // A line from the first angle goes into the vertex list whenever it starts
                        // at a model point.
                        if (cAnpPoint.PointType == AnpPointType.MODELPOINT)
                        {
                            cLinesVertex.Add(cNewLine);
                        }
                        // Stops at the first accepted line, so the second angle is tried on this
                        // face only when the first gave nothing acceptable.
                        break;
                    }
                }

                if (AnpFacesMng.FindElevation(cEntity.Points, cAnpPoint.Point, cAnpPoint.Point, cPEnd, dAngleE, false, 100,
                                                            out cIntPoint))
                {
                    bool bPointIn = AnpUtil.PointInPolygon(cIntPoint, cPolyPoints);
                    if ((!bPointIn && !bIsInverse) || (bPointIn && bIsInverse) || cPolyPoints.Contains(cIntPoint))
                    {
                        AnpLine cNewLine = new AnpLine(cAnpPoint.Point, cIntPoint);
                        cLines.Add(cNewLine);
                        // Lines from the second angle join the vertex list only in normal mode; in
                        // inverse mode they are added to cLines alone.
                        if (cAnpPoint.PointType == AnpPointType.MODELPOINT && !bIsInverse)
                        {
                            cLinesVertex.Add(cNewLine);
                        }
                        break;
                    }
                }

            }
        }


        /// <summary>
        /// Does the same face scan as GetLineSbancamento but hands each angle test to
        /// TryIntersectSbanc, which takes the lists by ref. A true result from it ends the scan, so
        /// at most one accepted test stops the loop for this point.
        /// </summary>
        private void GetLineSbancamentoTr(List<AnpEntity> cFacesList,
                                          AnpPoint cAnpPoint,
                                          double dAngleS,
                                          double dAngleE,
                                          Point3d cPEnd,
                                          List<Point3d> cPolyPoints,
                                          bool bIsInverse,
                                          ref List<AnpLine> cLines,
                                          ref List<AnpLine> cLinesVertex)
        {
            foreach (AnpEntity cEntity in cFacesList)
            {
                // Null entries in the face list are skipped instead of being read.
                if (cEntity == null)
                {
                    continue;
                }
                if (TryIntersectSbanc(cEntity.Points, cAnpPoint.Point, cPEnd, dAngleS, true, cPolyPoints, bIsInverse,
                    ref cLines, ref cLinesVertex))
                {
                    break;
                }
                // The second angle, with the false flag, is tried on a face only when the first
                // angle gave no accepted result on that same face.
                if (TryIntersectSbanc(cEntity.Points, cAnpPoint.Point, cPEnd, dAngleE, false, cPolyPoints, bIsInverse,
                    ref cLines, ref cLinesVertex))
                {
                    break;
                }
            }
        }
    }
}
