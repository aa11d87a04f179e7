/*
 * Draws section trace lines across an alignment in plan, and redraws the section drawings that
 * hang off them. Each DrawSectionLine variant finds the two end points of the trace, either by
 * offsetting the alignment segment by left and right depths or by clipping a perpendicular against
 * a border. It then draws the line on the sections trace layer, creates a block named from the
 * profile and the line handle, and links block, line and profile through XData. The Tr-suffixed
 * methods repeat the same steps through the Tr and Transaction helpers. The redraw methods clear
 * the section's old graphics and groups, look up the model by the profile's model handle, and pass
 * the points to DrawSection or DrawSectionAndProj.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using acadApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace ZenriTra
{
    public partial class AnpSectionsMng : IDisposable
    {
        #region Public
        /// <summary>
        /// Metodo che disegna una sezione
        /// </summary>
        /// <param name="csSectionName"> Nome della sezione. </param>
        /// <param name="cProfile"> Profilo della sezione. </param>
        /// <param name="cPointSegStart"> Primo punto (che implica la direzione del tracciato). </param>
        /// <param name="cPointCenter"> Punto centrale, giace sul tracciato, definisce la posizione del tracciato rispetto alla sezione. </param>
        /// <param name="cPointSegEnd"> Secondo punto (che implica la direzione del tracciato). </param>
        /// <param name="dProfondSin"> Profondità di centinatura a Sinistra. </param>
        /// <param name="dProfondDex"> Profondità di centinatura a Destra. </param>
        /// <param name="nColorIndex"> Colore della sezione. </param>
        /// <param name="csProfileHandle"> Handle del profilo. </param>
        /// <param name="cPointSezStart"> Punto iniziale della sezione. </param>
        /// <param name="cPointSezEnd"> Punto finale della sezzione. </param>
        /// <param name="cSectionId"> Id della sezione. </param>
        /// <param name="cTxtExport"> Stringhe per esportazione su testo. </param>
        /// <returns> Effettuato (si/no). </returns>
        public bool DrawSectionLine(string csSectionName, AnpProfile cProfile, Point3d cPointSegStart, Point3d cPointCenter, Point3d cPointSegEnd, double dProfondSin, double dProfondDex,
                                    short nColorIndex, string csProfileHandle, out Point3d cPointSezStart, out Point3d cPointSezEnd, out ObjectId cSectionId, ref List<string> cTxtExport)
        {
            // The out values are set before the try so that every false return hands back defined
            // values; cSectionId is never reassigned later, so it always comes back as
            // ObjectId.Null.
            cSectionId = ObjectId.Null;
            cPointSezStart = Point3d.Origin;
            cPointSezEnd = Point3d.Origin;
            try
            {
                ObjectId cLayerId;
                string csLayerName = AnpCommon.LayerSezioniTracce;
                // The layer is created first because the line drawn below is placed on it by name.
                AnpLayerMng.Create(csLayerName, true, null, false, out cLayerId);

                // dProfond is the larger of the two depths, for example Sin 12 and Dex 8 give 12;
                // it sizes the perpendicular so that both offset lines can cross it.
                double dProfond;
                if (dProfondSin > dProfondDex) dProfond = dProfondSin;
                else dProfond = dProfondDex;
                //Disegna la perpendicolare del tracciato
                DBObjectCollection cColl;
                // This temporary Line of the alignment segment is never added to the database; it
                // is only the source for the two offset curves.
                Line cLine = new Line(cPointSegStart, cPointSegEnd);
                double dX = cPointSegEnd.X - cPointSegStart.X;
                // For a vertical segment dX is 0, which would divide by zero; 0.001 makes the
                // slope very large but finite.
                if (dX == 0) dX = 0.001;
                double dM = (cPointSegEnd.Y - cPointSegStart.Y) / dX;
                // For a horizontal segment dM is 0, and -1/dM would be infinite; 0.001 turns dMp
                // into -1000, a nearly vertical perpendicular.
                if (dM == 0) dM = 0.001;
                // The negative reciprocal gives the slope perpendicular to the segment, passing
                // through cPointCenter.
                double dMp = -1/dM;
                // For example, a segment from (0,0) to (10,10) gives dM 1 and dMp -1; with center
                // (5,5) and dProfond 20, dXp is 35 and dYp is -1*30+5 = -25, so cNewP1 is
                // (35,-25).
                double dXp = cPointCenter.X + 10 + dProfond;
                double dYp = dMp * (dXp - cPointCenter.X) + cPointCenter.Y;
                Point3d cNewP1 = new Point3d(dXp, dYp, 0);

                // This is the mirrored end in X; the same example gives dXp -25 and dYp 35, so
                // cNewP2 is (-25,35). The half span of 10 + dProfond in X means an offset line at
                // most dProfond away crosses the perpendicular inside its ends, with a margin of
                // 10.
                dXp = cPointCenter.X - 10 - dProfond;
                dYp = dMp * (dXp - cPointCenter.X) + cPointCenter.Y;
                Point3d cNewP2 = new Point3d(dXp, dYp, 0);
                Line cLineProfond = new Line(cNewP1, cNewP2);

                //Disegno la sezione
                cColl = cLine.GetOffsetCurves(-dProfondDex);
                DBObjectCollection cColl2 = cLine.GetOffsetCurves(dProfondSin);
                // Both offset calls must return at least one curve; otherwise the method returns
                // false with the out points left at the origin.
                if (cColl2 != null && cColl != null && cColl2.Count > 0 && cColl.Count > 0)
                {
                    // Only the first curve of each collection is used, and it must be a Line.
                    Line cLineSin = cColl2[0] as Line;
                    Line cLineDex = cColl[0] as Line;
                    if (cLineSin != null && cLineDex != null)
                    {
                        // The plane contains the perpendicular and a third point 100000 units
                        // above its end in Z, so it stands vertically over the perpendicular in
                        // plan.
                        BoundedPlane cPlaneTemp = new BoundedPlane(cLineProfond.EndPoint, cLineProfond.StartPoint, new Point3d(cLineProfond.EndPoint.X,
                                                            cLineProfond.EndPoint.Y, cLineProfond.EndPoint.Z + 100000));

                        Point3d[] cPoint1 = null;
                        Point3d[] cPoint2 = null;

                        // Line3d is unbounded, so the crossing is found even where it lies beyond
                        // the ends of the offset segment.
                        Line3d cLineTest = new Line3d(cLineSin.StartPoint, cLineSin.EndPoint);
                        cPoint1 = cPlaneTemp.IntersectWith(cLineTest);
                        Line3d cLineTest2 = new Line3d(cLineDex.StartPoint, cLineDex.EndPoint);
                        cPoint2 = cPlaneTemp.IntersectWith(cLineTest2);
                        // If either offset does not meet the plane, control falls through to the
                        // final return false.
                        if(cPoint1 != null && cPoint1.Length > 0 && cPoint2 != null && cPoint2.Length > 0)
                        {
                            // The start point comes from the left offset and the end point from
                            // the right offset, so the trace always runs from left to right of the
                            // alignment.
                            cPointSezStart = cPoint1[0];
                            cPointSezEnd = cPoint2[0];
                            // Both ends are flattened to Z 0 before drawing.
                            cPointSezStart = new Point3d(cPointSezStart.X, cPointSezStart.Y, 0);
                            cPointSezEnd = new Point3d(cPointSezEnd.X, cPointSezEnd.Y, 0);

                            // The line is drawn as a COM AcadLine, and its ObjectID is wrapped in
                            // an IntPtr to get a managed ObjectId.
                            AcadLine cAcadLine = AnpPromptMng.DrawLine(cPointSezStart, cPointSezEnd, csLayerName, nColorIndex);
                            ObjectId cEntId = new ObjectId(new IntPtr(cAcadLine.ObjectID));

                            ObjectId cBlkId;
                            long nHandle;
                            AnpPromptMng.GetHandleByObjectId(cEntId, out nHandle);
                            // The block name joins the profile name and the line handle; for
                            // example, profile "A" and handle 1234 give "ANP_SECTION_A_1234".
                            AnpBlockMng.CreateBlock("ANP_SECTION_" + cProfile.Name + "_" + nHandle.ToString(), out cBlkId, out long nNrBlock);
                            // The block receives the caller's csProfileHandle under
                            // ANP_SECTION_BLKID.
                            Program.AnpDocument.Database.SetXData(cBlkId, AnpCommon.AppXDataName, "ANP_SECTION_BLKID", csProfileHandle);
                            long nHandleLinee;
                            // The handle is read a second time, from the raw COM ObjectID, and
                            // stored on the block under ANP_SECTION_LINEID so the block can find
                            // its line again.
                            AnpPromptMng.GetHandleByObjectId(cAcadLine.ObjectID, out nHandleLinee);
                            Program.AnpDocument.Database.SetXData(cBlkId, AnpCommon.AppXDataName, "ANP_SECTION_LINEID", nHandleLinee.ToString());
                            // cLineCalc exists only to give the label helper the trace geometry;
                            // it is not added to the drawing here.
                            Line cLineCalc = new Line(cPointSezStart, cPointSezEnd);
                            // The section name label goes into the new block, sized by the plan
                            // scale and the trace font height taken from the profile's section
                            // settings.
                            DrawSecionLineName(cBlkId, csSectionName, cLineCalc, cProfile.Sections.ScalePlanimetria,
                                               cProfile.Sections.FontHeightTracce, false, ref cTxtExport);
                            // The line itself is tagged with cProfile.Handle, which can differ
                            // from the csProfileHandle string stored on the block.
                            Program.AnpDocument.Database.SetXData(cEntId, AnpCommon.AppXDataName, "ANP_SECTION_SECT", cProfile.Handle.ToString());

                            return true;
                        }
                    }
                }
                return false;
            }
            catch
            {
                // Any exception from the geometry or database helpers is turned into false;
                // anything already drawn before the failure stays in the drawing.
                return false;
            }
        }
        /// <summary>
        /// Same geometry and the same linking steps as the overload above, but every layer,
        /// drawing, handle, block and XData step goes through its Tr or Transaction counterpart.
        /// </summary>
        public bool DrawSectionLineTr(string csSectionName, AnpProfile cProfile, Point3d cPointSegStart, Point3d cPointCenter, Point3d cPointSegEnd, double dProfondSin, double dProfondDex,
                           short nColorIndex, string csProfileHandle, out Point3d cPointSezStart, out Point3d cPointSezEnd, out ObjectId cSectionId, ref List<string> cTxtExport)
        {
            cSectionId = ObjectId.Null;
            cPointSezStart = Point3d.Origin;
            cPointSezEnd = Point3d.Origin;
            try
            {
                ObjectId cLayerId;
                string csLayerName = AnpCommon.LayerSezioniTracce;
                // The layer is created through the Transaction variant; the rest of the steps must
                // use the matching Tr helpers too.
                AnpLayerMng.CreateTransaction(csLayerName, true, null, false, out cLayerId);

                double dProfond;
                if (dProfondSin > dProfondDex) dProfond = dProfondSin;
                else dProfond = dProfondDex;
                //Disegna la perpendicolare del tracciato
                DBObjectCollection cColl;
                Line cLine = new Line(cPointSegStart, cPointSegEnd);
                double dX = cPointSegEnd.X - cPointSegStart.X;
                // For example, segment (0,0)-(0,10): dX 0 becomes 0.001, dM becomes 10000, and dMp
                // -0.0001 gives an almost horizontal perpendicular, as expected.
                if (dX == 0) dX = 0.001;
                double dM = (cPointSegEnd.Y - cPointSegStart.Y) / dX;
                if (dM == 0) dM = 0.001;
                double dMp = -1 / dM;
                double dXp = cPointCenter.X + 10 + dProfond;
                double dYp = dMp * (dXp - cPointCenter.X) + cPointCenter.Y;
                Point3d cNewP1 = new Point3d(dXp, dYp, 0);

                dXp = cPointCenter.X - 10 - dProfond;
                dYp = dMp * (dXp - cPointCenter.X) + cPointCenter.Y;
                Point3d cNewP2 = new Point3d(dXp, dYp, 0);
                Line cLineProfond = new Line(cNewP1, cNewP2);

                //Disegno la sezione
                cColl = cLine.GetOffsetCurves(-dProfondDex);
                DBObjectCollection cColl2 = cLine.GetOffsetCurves(dProfondSin);
                if (cColl2 != null && cColl != null && cColl2.Count > 0 && cColl.Count > 0)
                {
                    Line cLineSin = cColl2[0] as Line;
                    Line cLineDex = cColl[0] as Line;
                    if (cLineSin != null && cLineDex != null)
                    {
                        // The plane is the same vertical plane over the perpendicular as in the
                        // non-transaction overload.
                        BoundedPlane cPlaneTemp = new BoundedPlane(cLineProfond.EndPoint, cLineProfond.StartPoint, new Point3d(cLineProfond.EndPoint.X,
                                                            cLineProfond.EndPoint.Y, cLineProfond.EndPoint.Z + 100000));

                        Point3d[] cPoint1 = null;
                        Point3d[] cPoint2 = null;

                        Line3d cLineTest = new Line3d(cLineSin.StartPoint, cLineSin.EndPoint);
                        cPoint1 = cPlaneTemp.IntersectWith(cLineTest);
                        Line3d cLineTest2 = new Line3d(cLineDex.StartPoint, cLineDex.EndPoint);
                        cPoint2 = cPlaneTemp.IntersectWith(cLineTest2);
                        if (cPoint1 != null && cPoint1.Length > 0 && cPoint2 != null && cPoint2.Length > 0)
                        {
                            cPointSezStart = cPoint1[0];
                            cPointSezEnd = cPoint2[0];
                            cPointSezStart = new Point3d(cPointSezStart.X, cPointSezStart.Y, 0);
                            cPointSezEnd = new Point3d(cPointSezEnd.X, cPointSezEnd.Y, 0);

                            // DrawLineTr returns a COM AcadLine as well, so its ObjectID is
                            // converted the same way.
                            AcadLine cAcadLine = AnpPromptMng.DrawLineTr(cPointSezStart, cPointSezEnd, csLayerName, nColorIndex);
                            ObjectId cEntId = new ObjectId(new IntPtr(cAcadLine.ObjectID));

                            ObjectId cBlkId;
                            long nHandle;
                            // The handle lookup for the block name uses
                            // GetHandleByObjectIdTransaction, and the lookup for the line XData
                            // uses GetHandleByObjectIdTr.
                            AnpPromptMng.GetHandleByObjectIdTransaction(cEntId, out nHandle);
                            AnpBlockMng.CreateBlockTr("ANP_SECTION_" + cProfile.Name + "_" + nHandle.ToString(), out cBlkId, out long nNrBlock);
                            Program.AnpDocument.Database.SetXDataTransaction(cBlkId, AnpCommon.AppXDataName, "ANP_SECTION_BLKID", csProfileHandle);
                            long nHandleLinee;
                            AnpPromptMng.GetHandleByObjectIdTr(cAcadLine.ObjectID, out nHandleLinee);
                            Program.AnpDocument.Database.SetXDataTransaction(cBlkId, AnpCommon.AppXDataName, "ANP_SECTION_LINEID", nHandleLinee.ToString());
                            Line cLineCalc = new Line(cPointSezStart, cPointSezEnd);
                            // The label is drawn through DrawSecionLineNameTr with the same scale,
                            // font height and flag as the non-transaction path.
                            DrawSecionLineNameTr(cBlkId, csSectionName, cLineCalc, cProfile.Sections.ScalePlanimetria,
                                               cProfile.Sections.FontHeightTracce, false, ref cTxtExport);
                            Program.AnpDocument.Database.SetXDataTransaction(cEntId, AnpCommon.AppXDataName, "ANP_SECTION_SECT", cProfile.Handle.ToString());

                            return true;
                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Metodo che disegna una sezione
        /// </summary>
        /// <param name="csSectionName"> Nome della sezione. </param>
        /// <param name="cProfile"> Profilo della sezione. </param>
        /// <param name="cPointSegStart"> Primo punto (che implica la direzione del tracciato). </param>
        /// <param name="cPointCenter"> Punto centrale, giace sul tracciato, definisce la posizione del tracciato rispetto alla sezione. </param>
        /// <param name="cPointSegEnd"> Secondo punto (che implica la direzione del tracciato). </param>
        /// <param name="nColorIndex"> Colore della sezione. </param>
        /// <param name="csProfileHandle"> Hadle del profilo. </param>
        /// <param name="cPointsBorder"> Punti del bordo, se definiti la larghezza della sezione usa quello che interseca di più. </param>
        /// <param name="cPointSezStart"> Punto iniziale della sezione. </param>
        /// <param name="cPointSezEnd"> Punto finale della sezzione. </param>
        /// <param name="cSectionId"> Id della sezione. </param>
        /// <param name="cTxtExport"> Stringhe per esportazione su testo. </param>
        /// <returns> Effettuato (si/no). </returns>
        public bool DrawSectionLine(string csSectionName, AnpProfile cProfile, Point3d cPointSegStart, Point3d cPointCenter, Point3d cPointSegEnd, short nColorIndex,
                                    string csProfileHandle, List<Point3d> cPointsBorder, out Point3d cPointSezStart, out Point3d cPointSezEnd, out ObjectId cSectionId,
                                    ref List<string> cTxtExport)
        {
            // As in the first overload, cSectionId is never set beyond ObjectId.Null.
            cSectionId = ObjectId.Null;
            cPointSezStart = Point3d.Origin;
            cPointSezEnd = Point3d.Origin;
            try
            {
                ObjectId cLayerId;
                string csLayerName = AnpCommon.LayerSezioniTracce;
                AnpLayerMng.Create(csLayerName, true, null, false, out cLayerId);

                // The named arguments are crossed on purpose: the helper's cEndPoint becomes
                // cPointSezStart and its cStartPoint becomes cPointSezEnd, which sets the
                // left-to-right order of the trace.
                AnpUtil.GetPerpendicolare(cPointSegStart, cPointSegEnd, cPointCenter, cEndPoint: out cPointSezStart, cStartPoint: out cPointSezEnd);
                // Flattened to Z 0 before the intersection with the border.
                cPointSezStart = new Point3d(cPointSezStart.X, cPointSezStart.Y, 0);
                cPointSezEnd = new Point3d(cPointSezEnd.X, cPointSezEnd.Y, 0);

                // The border polyline points are intersected with the two-point perpendicular; the
                // result list drives every case below.
                AnpPolylineMng.GetIntersectPoints(cPointsBorder, new List<Point3d>() { cPointSezStart, cPointSezEnd }, out List<Point3d> cPointsIntersect);
                // With no crossing of the border there is no width to draw, so nothing is created.
                if (cPointsIntersect.Count == 0) return false;
                // With one crossing, the trace runs between that point and the center. For
                // example, a start 3 units from the crossing and an end 17 units away make the
                // crossing the start and the center the end.
                if (cPointsIntersect.Count == 1)
                {
                    double dDistance = cPointSezStart.DistanceTo(cPointsIntersect[0]);
                    double dDistanceSez = cPointSezEnd.DistanceTo(cPointsIntersect[0]);
                    if (dDistance < dDistanceSez)
                    {
                        cPointSezStart = cPointsIntersect[0];
                        cPointSezEnd = cPointCenter;
                    }
                    else { cPointSezStart = cPointCenter; cPointSezEnd = cPointsIntersect[0]; }
                }
                else
                {
                    // The left/right test normally uses the segment from the center onward; if the
                    // center equals the segment end, that segment would have zero length, so the
                    // incoming segment is used instead.
                    Point3d cTestSegStart = cPointCenter;
                    Point3d cTestSegEnd = cPointSegEnd;
                    if (cPointCenter == cPointSegEnd)
                    {
                        cTestSegStart = cPointSegStart;
                        cTestSegEnd = cPointCenter;
                    }
                    // These hold the largest distance from the center found on each side so far; 0
                    // means that side has no crossing yet.
                    double dDistSin = 0;
                    double dDistDex = 0;
                    // For each side, the crossing farthest from the center wins, so the trace
                    // spans the widest part of the border; for example, left crossings at 4 and 9
                    // pick the one at 9.
                    foreach (Point3d cPointTemp in cPointsIntersect)
                    {
                        // Points on the left of the alignment set the start, and all others set
                        // the end.
                        if (AnpUtil.IsPointLeft(cTestSegStart, cTestSegEnd, cPointTemp))
                        {
                            double dDist = cPointCenter.DistanceTo(cPointTemp);
                            if (dDist > dDistSin)
                            {
                                cPointSezStart = cPointTemp;
                                dDistSin = dDist;
                            }
                        }
                        else
                        {
                            double dDist = cPointCenter.DistanceTo(cPointTemp);
                            if (dDist > dDistDex)
                            {
                                cPointSezEnd = cPointTemp;
                                dDistDex = dDist;
                            }
                        }
                    }
                    // A side with no crossing, or only crossings exactly at the center, falls back
                    // to the center point.
                    if (dDistSin == 0) cPointSezStart = cPointCenter;
                    if (dDistDex == 0) cPointSezEnd = cPointCenter;
                }

                // The drawing, block naming, XData linking and label steps from here on are the
                // same as in the depth-based overload.
                AcadLine cAcadLine = AnpPromptMng.DrawLine(cPointSezStart, cPointSezEnd, csLayerName, nColorIndex);
                ObjectId cEntId = new ObjectId(new IntPtr(cAcadLine.ObjectID));


                ObjectId cBlkId;
                long nHandle;
                AnpPromptMng.GetHandleByObjectId(cEntId, out nHandle);
                AnpBlockMng.CreateBlock("ANP_SECTION_" + cProfile.Name + "_" + nHandle.ToString(), out cBlkId, out long nNrBlock);
                Program.AnpDocument.Database.SetXData(cBlkId, AnpCommon.AppXDataName, "ANP_SECTION_BLKID", csProfileHandle);
                long nHandleLinee;
                AnpPromptMng.GetHandleByObjectId(cAcadLine.ObjectID, out nHandleLinee);
                Program.AnpDocument.Database.SetXData(cBlkId, AnpCommon.AppXDataName, "ANP_SECTION_LINEID", nHandleLinee.ToString());
                Line cLineCalc = new Line(cPointSezStart, cPointSezEnd);
                DrawSecionLineName(cBlkId, csSectionName, cLineCalc, cProfile.Sections.ScalePlanimetria, cProfile.Sections.FontHeightTracce, false, ref cTxtExport);
                Program.AnpDocument.Database.SetXData(cEntId, AnpCommon.AppXDataName, "ANP_SECTION_SECT", cProfile.Handle.ToString());

                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Border-clipped variant using the Tr and Transaction helpers; the choice of end points
        /// follows the overload above step by step.
        /// </summary>
        public bool DrawSectionLineTr(string csSectionName, AnpProfile cProfile, Point3d cPointSegStart, Point3d cPointCenter, Point3d cPointSegEnd, short nColorIndex,
                                    string csProfileHandle, List<Point3d> cPointsBorder, out Point3d cPointSezStart, out Point3d cPointSezEnd, out ObjectId cSectionId,
                                    ref List<string> cTxtExport)
        {
            cSectionId = ObjectId.Null;
            cPointSezStart = Point3d.Origin;
            cPointSezEnd = Point3d.Origin;
            try
            {
                ObjectId cLayerId;
                string csLayerName = AnpCommon.LayerSezioniTracce;
                AnpLayerMng.CreateTransaction(csLayerName, true, null, false, out cLayerId);

                AnpUtil.GetPerpendicolare(cPointSegStart, cPointSegEnd, cPointCenter, cEndPoint: out cPointSezStart, cStartPoint: out cPointSezEnd);
                cPointSezStart = new Point3d(cPointSezStart.X, cPointSezStart.Y, 0);
                cPointSezEnd = new Point3d(cPointSezEnd.X, cPointSezEnd.Y, 0);

                // The Tr intersection helper takes an extra true argument that the non-transaction
                // call does not pass.
                AnpPolylineMng.GetIntersectPointsTr(cPointsBorder, new List<Point3d>() { cPointSezStart, cPointSezEnd }, true, out List<Point3d> cPointsIntersect);
                if (cPointsIntersect.Count == 0) return false;
                // One crossing: the trace joins the crossing to the center, on the side of
                // whichever perpendicular end was closer to it.
                if (cPointsIntersect.Count == 1)
                {
                    double dDistance = cPointSezStart.DistanceTo(cPointsIntersect[0]);
                    double dDistanceSez = cPointSezEnd.DistanceTo(cPointsIntersect[0]);
                    if (dDistance < dDistanceSez)
                    {
                        cPointSezStart = cPointsIntersect[0];
                        cPointSezEnd = cPointCenter;
                    }
                    else { cPointSezStart = cPointCenter; cPointSezEnd = cPointsIntersect[0]; }
                }
                else
                {
                    Point3d cTestSegStart = cPointCenter;
                    Point3d cTestSegEnd = cPointSegEnd;
                    // Same fallback as above, used when the center sits on the segment end.
                    if (cPointCenter == cPointSegEnd)
                    {
                        cTestSegStart = cPointSegStart;
                        cTestSegEnd = cPointCenter;
                    }
                    double dDistSin = 0;
                    double dDistDex = 0;
                    foreach (Point3d cPointTemp in cPointsIntersect)
                    {
                        if (AnpUtil.IsPointLeft(cTestSegStart, cTestSegEnd, cPointTemp))
                        {
                            double dDist = cPointCenter.DistanceTo(cPointTemp);
                            if (dDist > dDistSin)
                            {
                                cPointSezStart = cPointTemp;
                                dDistSin = dDist;
                            }
                        }
                        else
                        {
                            double dDist = cPointCenter.DistanceTo(cPointTemp);
                            if (dDist > dDistDex)
                            {
                                cPointSezEnd = cPointTemp;
                                dDistDex = dDist;
                            }
                        }
                    }
                    // Sides without a recorded crossing collapse to the center.
                    if (dDistSin == 0) cPointSezStart = cPointCenter;
                    if (dDistDex == 0) cPointSezEnd = cPointCenter;
                }

                // From here on the steps match the depth-based Tr overload.
                AcadLine cAcadLine = AnpPromptMng.DrawLineTr(cPointSezStart, cPointSezEnd, csLayerName, nColorIndex);
                ObjectId cEntId = new ObjectId(new IntPtr(cAcadLine.ObjectID));


                ObjectId cBlkId;
                long nHandle;
                AnpPromptMng.GetHandleByObjectIdTransaction(cEntId, out nHandle);
                AnpBlockMng.CreateBlockTr("ANP_SECTION_" + cProfile.Name + "_" + nHandle.ToString(), out cBlkId, out long nNrBlock);
                Program.AnpDocument.Database.SetXDataTransaction(cBlkId, AnpCommon.AppXDataName, "ANP_SECTION_BLKID", csProfileHandle);
                long nHandleLinee;
                AnpPromptMng.GetHandleByObjectIdTr(cAcadLine.ObjectID, out nHandleLinee);
                Program.AnpDocument.Database.SetXDataTransaction(cBlkId, AnpCommon.AppXDataName, "ANP_SECTION_LINEID", nHandleLinee.ToString());
                Line cLineCalc = new Line(cPointSezStart, cPointSezEnd);
                DrawSecionLineNameTr(cBlkId, csSectionName, cLineCalc, cProfile.Sections.ScalePlanimetria, cProfile.Sections.FontHeightTracce, false, ref cTxtExport);
                Program.AnpDocument.Database.SetXDataTransaction(cEntId, AnpCommon.AppXDataName, "ANP_SECTION_SECT", cProfile.Handle.ToString());

                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Metodo per il Redisegno di una sezione rispetto al profilo
        /// </summary>
        /// <param name="cSection"> Sezione grafica. </param>
        /// <param name="cSectionEnt"> Linea della sezione. </param>
        /// <param name="cProfile"> Profilo della sezione. </param>
        /// <param name="cTxtExport"> Stringhe per esportazione su testo. </param>
        public bool ReDrawSectionAndProfile(AnpSection cSection, DBObject cSectionEnt, AnpProfile cProfile, ref List<string> cTxtExport)
        {
            // The section entity must be a Line, because its start and end points define where the
            // model is sampled.
            Line cLineSectionEnt = cSectionEnt as Line;
            if (cLineSectionEnt == null)
                return false;
            // The plot reference point is needed before anything is cleared, so a failure here
            // leaves the existing drawing untouched.
            if (!GetSectionPointPlot(cSection, out Point3d cPointRef))
                return false;
            AnpModel cModel;
            // The section's group is emptied before the model lookup, so if GetModel fails below,
            // the group stays cleared and the method returns false.
            if (GetSectionGroup(cSection, out Group cSectionGroup))
                AnpGroupMng.ClearGroup(cSectionGroup, false);
            if (!Program.AnpDocument.Database.GetModel(cProfile.ModelHandle, out cModel))
                return false;
            List<AnpPoint> cPointsSectProf = new List<AnpPoint>();
            // Every section of the profile is reloaded from the database, and their crossings with
            // the profile are recomputed so that Rebuild can refresh the profile and return the
            // points where the sections meet it.
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out List<AnpSection> cSections);
            List<AnpPoint> cPointsInters = GetPolyAndIntersectPoints(cSections, cProfile, true);
            cProfile.Rebuild(cPointsInters, true, out cPointsSectProf, ref cTxtExport);
            string csName = cSection.Name;
            bool bDrawAreeSterro = cProfile.Sections.DrawAreeSterroRiporto;
            // The section points come from intersecting the trace line with the model; cPointLine
            // is the point where the trace meets the axis and is stored on the section.
            if (!GetSectionPoints(cProfile, cModel, cLineSectionEnt.StartPoint, cLineSectionEnt.EndPoint, out List<Point3d> cPointsIntersect, out Point3d cPointLine))
                return false;
            cSection.AssePointLine = cPointLine;
            // The extents returned by DrawSection are not passed back to the caller; only its
            // success flag is.
            return DrawSection(cSection, cPointsIntersect, cProfile, cModel, cPointRef, false, cPointsSectProf, bDrawAreeSterro, out double dXmax,
                                out double dYmax, ref cTxtExport);
        }
        /// <summary>
        /// Metodo per il Redisegno di una sezione
        /// </summary>
        /// <param name="cProfile"> Profilo della sezione. </param>
        /// <param name="cSection"> Sezione grafica. </param>
        /// <param name="cPointsIntersect"> Punti di intersezione della sezione con il modello. </param>
        /// <param name="cPointsProj"> Punti di intersezione della sezione con la proiezione del modello, se presenti. </param>
        /// <param name="cPointsSectionsProfile"> Punti di intersezione delle sezioni lungo il profilo. </param>
        /// <param name="nBordoXMax"> Massimo X del tracciato della sezione. </param>
        /// <param name="nBordoYMax"> Massimo Y del tracciato della sezione. </param>
        /// <param name="cTxtExport"> Stringhe per esportazione su testo. </param>
        public bool ReDrawSection(AnpProfile cProfile, AnpSection cSection, List<Point3d> cPointsIntersect, List<Point3d> cPointsProj, DBObject cSectionEnt,
                                  List<AnpPoint> cPointsSectionsProfile, bool bDeletePolyProj, out double nBordoXMax, out double nBordoYMax,
                                  ref List<string> cTxtExport)
        {
            // The extents are set to 0 first so every early false return leaves them defined.
            nBordoXMax = 0;
            nBordoYMax = 0;
            Line cLineSectionEnt = cSectionEnt as Line;
            if (cLineSectionEnt == null)
                return false;
            Point3d cPointRef = cSection.PointRef;
            // A PointRef equal to the origin is treated as unset, and the plot point is worked out
            // again.
            if (cPointRef == Point3d.Origin)
            {
                if (!GetSectionPointPlot(cSection, out cPointRef))
                    return false;
            }
            // The projection polyline is deleted only when the caller asks for it, while the 3D
            // alignment polyline is deleted every time.
            if (bDeletePolyProj) AnpPromptMng.DeleteEntity(cSection.PolylineProjId);
            AnpPromptMng.DeleteEntity(cSection.Polylinen3dTracciatoId);
            // The section group is cleared while passing the profile's PointRefId, and the group
            // of stake lines is cleared as well, before anything is redrawn.
            if (GetSectionGroup(cSection, out Group? cSectionGroup))
                AnpGroupMng.ClearGroup(cSectionGroup, cProfile.Sections.PointRefId);
            AnpGroupMng.GetGroup(cSection.PicchettiGroupId, out Group? cGroupLines);
            AnpGroupMng.ClearGroup(cGroupLines, false);
            if (!Program.AnpDocument.Database.GetModel(cProfile.ModelHandle, out AnpModel? cModel))
                return false;
            string csName = cSection.Name;
            bool bDrawAreeSterro = cProfile.Sections.DrawAreeSterroRiporto;
            bool bEffettuato;
            // A null cPointsProj selects the plain section drawing; otherwise DrawSectionAndProj
            // draws the section together with the projection points and does not receive the
            // model.
            if (cPointsProj == null)
                bEffettuato = DrawSection(cSection, cPointsIntersect, cProfile, cModel, cPointRef, false, cPointsSectionsProfile, bDrawAreeSterro,
                                            out nBordoXMax, out nBordoYMax, ref cTxtExport);
            else
                bEffettuato = DrawSectionAndProj(cSection, cPointsIntersect, cPointsProj, cProfile, cPointRef, false, cPointsSectionsProfile, bDrawAreeSterro,
                                                out nBordoXMax, out nBordoYMax, ref cTxtExport);
            return bEffettuato;
        }
        #endregion
    }
}
