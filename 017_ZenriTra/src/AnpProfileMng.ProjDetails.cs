/*
 * Draws, inside an open AutoCAD transaction, the annotations that go with a project line on a
 * longitudinal profile. These are its layer, elevation-difference labels against the ground
 * profile, a table of grouped slopes, and rows of elevations, progressive distances and slopes for
 * another project projected onto the profile. DrawProfileProjDetailsTr orders the project
 * polyline's vertices left to right and raises the caller's upper border to the highest vertex. It
 * then labels elevation differences at sampled points and merges consecutive segments into slopes,
 * which it returns in cPendenzeList. When the profile carries a separate slope polyline, that
 * polyline is rescaled, annotated, moved above the drawing, grouped and recorded in XData, and the
 * inline slope table is skipped. DrawOtherProfileProjInfo stacks its rows downward by moving the
 * shared cPointH1 and cPointH2 corners, so each row starts below the one drawn before it.
 */
using System;
using System.Collections.Generic;
using AcadCom = Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using ZenriTra.Properties;

namespace ZenriTra
{
    public partial class AnpProfileMng : IDisposable
    {
        /******************************************************************
        Disegna il tracciato del progetto con eventuali pendenze e quote
        ******************************************************************/

        private void DrawProfileProjDetailsTr(AnpProfile cProfile, string csLayer, string csLayerPend, ObjectId cPolylineProjId, List<AnpPoint> cPointsProfile, double dFontSize, double dScaleY, ref List<AcadCom.AcadEntity> cEntitiesList, bool bDrawPendenze, ref double dBordoYMax, out List<double> cPendenzeList, out List<Point3d> cPointsProjList, List<Point3d> cPointsCampProj)
        {
            // Both outputs start empty, so the early return on an invalid polyline still hands
            // back empty lists. dRatio, the horizontal scale, sizes every offset and text height
            // of the slope table.
            cPointsProjList = new List<Point3d>();
            cPendenzeList = new List<double>();

            double dRatio = cProfile.ScaleX;

            // An erased or invalid project polyline leaves nothing to annotate, so the method ends
            // before touching the slope polyline.
            if (!cPolylineProjId.IsValid || cPolylineProjId.IsErased)
            {
                return;
            }

            ObjectId cPolylinePendProgrId = cProfile.PolylinePendenzeId;

            // The slope polyline id is passed by reference to the rescaling helper, so the points
            // read next come from whatever id it leaves behind.
            DrawPolyProjScaleTr(ref cPolylinePendProgrId, cProfile.ScaleYDraw);

            List<Point3d> cPointsProjPendProgr = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, cPolylinePendProgrId);
            // A slope polyline with at least two vertices gets its own annotated group, and that
            // group takes the place of the inline slope table further down.
            if (cPointsProjPendProgr.Count > 1)
            {
                AnpGroupMng.ClearGroupTransaction(cProfile.PendenzeGroupId);

                List<AcadCom.AcadEntity> cEntitiesPendenze = new List<AcadCom.AcadEntity>();
                AnpUtil.DrawPendenzeTr(cPolylinePendProgrId, csLayerPend, cProfile.ScaleX, cProfile.ScaleY, 1.2, ref cEntitiesPendenze, true, false);

                // The slope drawing is lifted to 32 scaled units above the border as passed in,
                // before the project vertices raise it below; with ScaleX 2 and a border at 150
                // this level is 214.
                double dBordoYMaxView = dBordoYMax + 32 * dRatio;
                // The highest vertex of the slope polyline is the reference point: the annotations
                // and the polyline itself are each moved between that vertex and the point at the
                // same X on the lifted level.
                Point3d cPointYMax = AnpUtil.GetMaxPointY(cPointsProjPendProgr);
                AnpPromptMng.MoveEntitiesTr(cEntitiesPendenze, new Point3d(cPointYMax.X, dBordoYMaxView, 0), cPointYMax);
                AnpPromptMng.MoveByEntityIdTr(cPolylinePendProgrId, cPointYMax, new Point3d(cPointYMax.X, dBordoYMaxView, 0));
                AcadCom.AcadGroup cGroup = AnpGroupMng.CreateGroupTransaction(cProfile.GroupName + "_PENDENZE", cEntitiesPendenze);
                // The COM group exposes its object id as an integer, which is wrapped back into a
                // managed ObjectId to reach its handle; the handle value is stored as text in the
                // profile's XData under ANP_PROFILE_PENDENZEGID.
                ObjectId cObjectId = new ObjectId(new IntPtr(((AcadCom.IAcadGroup)cGroup).ObjectID));
                Handle cHandlePendCurve = cObjectId.Handle;
                long nHandlePendCurve = cHandlePendCurve.Value;
                string csPendenzeId = nHandlePendCurve.ToString();
                Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PENDENZEGID", csPendenzeId);

                // The slope polyline's handle is recorded on the profile, and the vertical scale
                // it was drawn at is recorded on the polyline itself.
                AnpPromptMng.GetHandleByObjectIdTransaction(cPolylinePendProgrId, out long cPendenzeId);
                Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPENDENZEID", cPendenzeId.ToString());
                Program.AnpDocument.Database.SetXDataTransaction(cPolylinePendProgrId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROJSCALE", cProfile.ScaleYDraw.ToString());

                // Clearing the flag only affects this call, since it is a value parameter: the
                // inline slope table and its per-slope texts below are skipped, yet cPendenzeList
                // is still filled.
                bDrawPendenze = false;
            }

            List<Point3d> cPointsProfileCurvePoints = new List<Point3d>();
            // The ground profile is reduced to plain points so that vertical planes can be
            // intersected with it when labelling elevation differences.
            AnpUtil.GetPoints(cPointsProfile, out cPointsProfileCurvePoints);

            DBObject cDbObject = null;
            // The project polyline is moved onto the requested layer through its COM counterpart;
            // an object that is not a COM entity keeps its layer.
            AnpPromptMng.GetEntityByIdOneTr(AnpTransactionMng.m_ta, cPolylineProjId, out cDbObject);
            AcadCom.AcadEntity cAcadEntity = cDbObject.AcadObject as AcadCom.AcadEntity;
            if (cAcadEntity != null)
            {
                cAcadEntity.Layer = csLayer;
            }

            cPointsProjList = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, cPolylineProjId);
            // With fewer than two vertices no segment exists, so no labels or slopes are produced;
            // the caller receives the list as read and an empty slope list.
            if (cPointsProjList == null || cPointsProjList.Count < 2)
            {
                return;
            }

            List<Point3d> cPointsProjOrdList = new List<Point3d>();
            // A polyline drawn right to left is reversed, so every later delta X and every slope
            // is taken in increasing X order; for example, vertices at X 50, 30, 10 become 10, 30,
            // 50.
            if (cPointsProjList[0].X > cPointsProjList[cPointsProjList.Count - 1].X)
            {
                for (int i2 = cPointsProjList.Count - 1; i2 >= 0; i2--)
                {
                    cPointsProjOrdList.Add(cPointsProjList[i2]);
                }
                cPointsProjList = cPointsProjOrdList;
            }
            // dBordoYMax is a ref value, so raising it to the highest project vertex also reaches
            // the caller.
            foreach (Point3d cPoint in cPointsProjList)
            {
                if (cPoint.Y > dBordoYMax)
                {
                    dBordoYMax = cPoint.Y;
                }
            }

            // This is the baseline of the slope table, 26 scaled units above the border. The table
            // is 4.5 units tall, so with ScaleX 1 and a border at 120 it spans Y 146 to 150.5.
            double dQuotaH = dBordoYMax + 26 * dRatio;

            //Disegna elementi pendenze
            if (bDrawPendenze)
            {
                // The header block has two horizontal rules from 35.5 scaled units left of the
                // profile start to the profile end. Verticals at the left edge and at the profile
                // start close it, so the captions sit in a 35.5-unit column before the data.
                AcadCom.AcadLine cLine1TrPend = AnpPromptMng.DrawLineOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, new Point3d(cPointsProfile[0].Point.X - 35.5 * dRatio, dQuotaH, 0), new Point3d(cPointsProfile[cPointsProfile.Count - 1].Point.X, dQuotaH, 0), csLayerPend);
                cEntitiesList.Add(cLine1TrPend as AcadCom.AcadEntity);

                AcadCom.AcadLine cLine2TrPend = AnpPromptMng.DrawLineOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, new Point3d(cPointsProfile[0].Point.X - 35.5 * dRatio, dQuotaH + 4.5 * dRatio, 0), new Point3d(cPointsProfile[cPointsProfile.Count - 1].Point.X, dQuotaH + 4.5 * dRatio, 0), csLayerPend);
                cEntitiesList.Add(cLine2TrPend as AcadCom.AcadEntity);

                AcadCom.AcadLine cLine3TrPend = AnpPromptMng.DrawLineOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, new Point3d(cPointsProfile[0].Point.X, dQuotaH + 4.5 * dRatio, 0), new Point3d(cPointsProfile[0].Point.X, dQuotaH, 0), csLayerPend);
                cEntitiesList.Add(cLine3TrPend as AcadCom.AcadEntity);

                AcadCom.AcadLine cLineVertLeftTrPend = AnpPromptMng.DrawLineOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, new Point3d(cPointsProfile[0].Point.X - 35.5 * dRatio, dQuotaH + 4.5 * dRatio, 0), new Point3d(cPointsProfile[0].Point.X - 35.5 * dRatio, dQuotaH, 0), csLayerPend);
                cEntitiesList.Add(cLineVertLeftTrPend as AcadCom.AcadEntity);

                // The title sits at the left edge, while the three row captions start 25 units in
                // and step down by 1.3 units. This matches the H, L and P texts written for each
                // slope.
                AcadCom.AcadText cTextTitlePendTrPend = AnpPromptMng.DrawTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, AnpCustomResource.lblPendenza, new Point3d(cPointsProfile[0].Point.X - 35.5 * dRatio, dQuotaH + 2.5 * dRatio, 0), 1.4 * dRatio, csLayerPend, 0);
                cEntitiesList.Add(cTextTitlePendTrPend as AcadCom.AcadEntity);

                AcadCom.AcadText cTextDiffQuotaPendTrPend = AnpPromptMng.DrawTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, AnpCustomResource.msgDiffQuota, new Point3d(cPointsProfile[0].Point.X - 35.5 * dRatio + 25 * dRatio, dQuotaH + 2.95 * dRatio, 0), 1.0 * dRatio, csLayerPend, 0);
                cEntitiesList.Add(cTextDiffQuotaPendTrPend as AcadCom.AcadEntity);

                AcadCom.AcadText cTextDistPendTrPend = AnpPromptMng.DrawTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, AnpCustomResource.msgDistanza, new Point3d(cPointsProfile[0].Point.X - 35.5 * dRatio + 25 * dRatio, dQuotaH + 2.95 * dRatio - 1.3 * dRatio, 0), 1.0 * dRatio, csLayerPend, 0);
                cEntitiesList.Add(cTextDistPendTrPend as AcadCom.AcadEntity);

                AcadCom.AcadText cTextPendPendTrPend = AnpPromptMng.DrawTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, AnpCustomResource.msgPendenza, new Point3d(cPointsProfile[0].Point.X - 35.5 * dRatio + 25 * dRatio, dQuotaH + 2.95 * dRatio - 1.3 * dRatio - 1.3 * dRatio, 0), 1.0 * dRatio, csLayerPend, 0);
                cEntitiesList.Add(cTextPendPendTrPend as AcadCom.AcadEntity);
            }

            //Quote di progetto
            double dDiffQuote = (double)Settings.Default.g_diffQuoteProj;
            // dDiffQuote is the smallest elevation difference worth labelling, and dDistanzaQuote
            // is the smallest horizontal gap between labels. dLastDistQuota starts at 9999, so the
            // first sampled point always passes the gap test.
            double dDistanzaQuote = (double)Settings.Default.g_nDistQuotaProj;
            double dLastDistQuota = 9999;
            double dLastDiffQuote = 0;
            for (int i = 0; i < cPointsCampProj.Count; i++)
            {
                Point3d cPoint = cPointsCampProj[i];
                if (i > 0)
                {
                    Point3d cLastPoint = cPointsCampProj[i - 1];
                    // The gap grows by the horizontal step to each sample until a label is placed.
                    // With a 5-unit spacing and samples at X 0, 2, 4 and 7 after a label at 0, the
                    // samples at 2 and 4 are skipped and 7 is tried.
                    dLastDistQuota = dLastDistQuota + Math.Abs(cPoint.X - cLastPoint.X);
                    if (dLastDistQuota < dDistanzaQuote)
                    {
                        continue;
                    }
                }
                // All three points share the sample's X, so this is the vertical plane X =
                // cPoint.X. Intersecting it with the ground profile between 1000 units above and
                // below the sample finds the ground level under the project point.
                Plane cPlaneInt = new Plane(new Point3d(cPoint.X, cPoint.Y + 1000, cPoint.Z), new Point3d(cPoint.X, cPoint.Y - 1000, cPoint.Z), new Point3d(cPoint.X, cPoint.Y - 1000, cPoint.Z + 10));

                List<Point3d> cListPointsInt = new List<Point3d>();
                AnpPolylineMng.GetIntersectPointsTr(cPointsProfileCurvePoints, cPlaneInt, new Point3d(cPoint.X, cPoint.Y + 1000, cPoint.Z), new Point3d(cPoint.X, cPoint.Y - 1000, cPoint.Z), out cListPointsInt);
                // Samples with no ground under them, or still within one font height of the last
                // label, are passed over without resetting the gap.
                if (cListPointsInt.Count <= 0 || dLastDistQuota <= dFontSize)
                {
                    continue;
                }
                Point3d cFirstInt = cListPointsInt[0];
                // This is the project-minus-ground difference, converted by dScaleY and rounded to
                // two decimals, so it is positive when the project is above the ground. For
                // example, a 1.5-unit drawing gap with dScaleY 0.2 gives 0.3.
                double dDiffInt = Math.Round((cPoint.Y - cFirstInt.Y) * dScaleY, 2);
                if (Math.Abs(dDiffInt) < dDiffQuote)
                {
                    continue;
                }
                // A value within 0.1 of the last one and less than four font heights away is
                // skipped. dLastDiffQuote still moves to it, so a slow drift is compared step by
                // step rather than against the last drawn label.
                if (Math.Abs(dDiffInt - dLastDiffQuote) < 0.1 && dLastDistQuota < dFontSize * 4)
                {
                    dLastDiffQuote = dDiffInt;
                    continue;
                }
                // The label is anchored one scaled unit above the higher of the two lines. That is
                // the project point normally, and the ground intersection when the project lies
                // below the ground.
                double dQuoteHRif = cPoint.Y + 1 * dRatio;
                if (dDiffInt < 0)
                {
                    cFirstInt = cListPointsInt[0];
                    dQuoteHRif = cFirstInt.Y + 1 * dRatio;
                }
                // The gap minus half a font height is handed to DrawVertTextTr. Only a zero return
                // resets the gap and the last value; any other return leaves the gap accumulating
                // as if nothing had been placed.
                double dDistance = dLastDistQuota - dFontSize / 2;
                string csQuota = string.Concat(Settings.Default.g_csDiffQuota, Math.Round(dDiffInt, 3).ToString("n" + Settings.Default.g_nNumCifre));
                dDistance = DrawVertTextTr(csQuota, new Point3d(cPoint.X, dQuoteHRif, cPoint.Z), dFontSize, dDistance, ref cEntitiesList, csLayer);
                if (dDistance != 0)
                {
                    continue;
                }
                dLastDiffQuote = dDiffInt;
                dLastDistQuota = 0;
            }

            //Differenze di quota e distanze tra i punti del progetto
            List<Point3d> cPointsProjList_1 = new List<Point3d>();
            // cPointsProjList_1 ends up holding the same vertices in the same order. The two delta
            // lists have one entry per segment, with X kept in drawing units and Y multiplied by
            // dScaleY.
            cPointsProjList_1.Add(cPointsProjList[0]);
            List<double> cListDeltaYDist = new List<double>();
            List<double> cListDeltaXDist = new List<double>();
            for (int j = 1; j < cPointsProjList.Count; j++)
            {
                Point3d cPoint1 = cPointsProjList[j - 1];
                Point3d cPoint2 = cPointsProjList[j];
                double dDeltaX = cPoint2.X - cPoint1.X;
                double dDeltaY = (cPoint2.Y - cPoint1.Y) * dScaleY;
                cPointsProjList_1.Add(cPoint2);
                cListDeltaXDist.Add(dDeltaX);
                cListDeltaYDist.Add(dDeltaY);
            }

            //Pendenze di progetto
            var nPendenzaMin = Settings.Default.g_distPendenze;
            // g_distPendenze is the horizontal run, in drawing units, that closes a slope; shorter
            // segments are merged with the following ones into one slope.
            var nNumCifre = Settings.Default.g_nNumCifre;
            Point3d cPointXY1 = cPointsProjList_1[0];
            double dDeltaYTot = 0;
            double dDeltaXTot = 0;
            double dPendenza;
            // The loop covers every segment but the last. It adds segment k-1 to the running
            // totals and closes a slope at vertex k once the run since the last break point
            // cPointXY1 reaches the minimum.
            for (int k = 1; k < cListDeltaYDist.Count; k++)
            {
                dDeltaYTot = dDeltaYTot + cListDeltaYDist[k - 1];
                dDeltaXTot = dDeltaXTot + cListDeltaXDist[k - 1];
                Point3d cPointXY2 = cPointsProjList_1[k];
                if (cPointXY2.X - cPointXY1.X >= nPendenzaMin || k == cPendenzeList.Count - 1)
                {
                    // This is the slope of the merged segments in percent, clamped to ±200. A rise
                    // of 1.2 over a run of 40 gives 3%, and a zero run with a nonzero rise gives
                    // an infinite value that the clamp turns into ±200.
                    dPendenza = dDeltaYTot / dDeltaXTot * 100;
                    if (dPendenza > 200)
                    {
                        dPendenza = 200;
                    }
                    if (dPendenza < -200)
                    {
                        dPendenza = -200;
                    }
                    cPendenzeList.Add(dPendenza);
                    if (bDrawPendenze)
                    {
                        // Each break gets a tick across the table, plus H, L and P texts placed
                        // 4.25 units left of the midpoint of its run and stepping down by 1.3
                        // units.
                        AcadCom.AcadLine cLine1TrPendIso = AnpPromptMng.DrawLineOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, new Point3d(cPointXY2.X, dQuotaH, 0), new Point3d(cPointXY2.X, dQuotaH + 4.5 * dRatio, 0), csLayerPend);
                        cEntitiesList.Add(cLine1TrPendIso as AcadCom.AcadEntity);

                        Point3d cTextPointTrPend = new Point3d((cPointXY2.X + cPointXY1.X) / 2 - 4.25 * dRatio, dQuotaH + 2.95 * dRatio, 0);
                        AcadCom.AcadText cText5TrPend = AnpPromptMng.DrawTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, "H= " + Math.Round(dDeltaYTot, 3).ToString("n" + nNumCifre), cTextPointTrPend, 1.0 * dRatio, csLayerPend, 0);
                        cEntitiesList.Add(cText5TrPend as AcadCom.AcadEntity);

                        cTextPointTrPend = new Point3d(cTextPointTrPend.X, cTextPointTrPend.Y - 1.3 * dRatio, 0);
                        AcadCom.AcadText cText6TrPend = AnpPromptMng.DrawTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, "L = " + Math.Round(dDeltaXTot, 3).ToString("n" + nNumCifre), cTextPointTrPend, 1.0 * dRatio, csLayerPend, 0);
                        cEntitiesList.Add(cText6TrPend as AcadCom.AcadEntity);

                        cTextPointTrPend = new Point3d(cTextPointTrPend.X, cTextPointTrPend.Y - 1.3 * dRatio, 0);
                        AcadCom.AcadText cText7TrPend = AnpPromptMng.DrawTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, "P = " + Convert.ToString(Math.Round(dPendenza, 2)) + "%", cTextPointTrPend, 1.0 * dRatio, csLayerPend, 0);
                        cEntitiesList.Add(cText7TrPend as AcadCom.AcadEntity);
                    }
                    // The running totals are reset at every break point, whether or not the
                    // slope is drawn.
                    dDeltaYTot = 0;
                    dDeltaXTot = 0;
                    cPointXY1 = cPointXY2;
                }
            }
            // The last segment is always added after the loop, so any run left open, however
            // short, becomes the final slope. With vertices at X 0, 4, 10, rises of 1 and 0 and a
            // minimum of 5, nothing closes at X 4 and the single slope is 1/10, that is 10%.
            dDeltaYTot = dDeltaYTot + cListDeltaYDist[cListDeltaYDist.Count - 1];
            dDeltaXTot = dDeltaXTot + cListDeltaXDist[cListDeltaXDist.Count - 1];
            dPendenza = dDeltaYTot / dDeltaXTot * 100;
            if (dPendenza > 200)
            {
                dPendenza = 200;
            }
            if (dPendenza < -200)
            {
                dPendenza = -200;
            }
            cPendenzeList.Add(dPendenza);

            // The closing tick is drawn at the last vertex in every case, but its texts only when
            // the final run reaches the minimum, so a short tail gets a slope in the list and no
            // label.
            if (bDrawPendenze)
            {
                Point3d cPointXY3 = cPointsProjList_1[cPointsProjList_1.Count - 1];
                double dDiff = cPointXY3.X - cPointXY1.X;

                AcadCom.AcadLine cLine1TrPendFin = AnpPromptMng.DrawLineOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, new Point3d(cPointXY3.X, dQuotaH, 0), new Point3d(cPointXY3.X, dQuotaH + 4.5 * dRatio, 0), csLayerPend);
                cEntitiesList.Add(cLine1TrPendFin as AcadCom.AcadEntity);

                if (dDiff >= nPendenzaMin)
                {
                    Point3d cTextPointFinTrPend = new Point3d((cPointXY3.X + cPointXY1.X) / 2 - 4.25 * dRatio, dQuotaH + 2.95 * dRatio, 0);
                    AcadCom.AcadText cText8TrPend = AnpPromptMng.DrawTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, "H= " + Math.Round(dDeltaYTot, 3).ToString("n" + nNumCifre), cTextPointFinTrPend, 1.0 * dRatio, csLayerPend, 0);
                    cEntitiesList.Add(cText8TrPend as AcadCom.AcadEntity);

                    cTextPointFinTrPend = new Point3d(cTextPointFinTrPend.X, cTextPointFinTrPend.Y - 1.3 * dRatio, 0);
                    AcadCom.AcadText cText9TrPend = AnpPromptMng.DrawTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, "L = " + Math.Round(dDeltaXTot, 3).ToString("n" + nNumCifre), cTextPointFinTrPend, 1.0 * dRatio, csLayerPend, 0);
                    cEntitiesList.Add(cText9TrPend as AcadCom.AcadEntity);

                    cTextPointFinTrPend = new Point3d(cTextPointFinTrPend.X, cTextPointFinTrPend.Y - 1.3 * dRatio, 0);
                    AcadCom.AcadText cText10TrPend = AnpPromptMng.DrawTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, "P = " + Convert.ToString(Math.Round(dPendenza, 2)) + "%", cTextPointFinTrPend, 1.0 * dRatio, csLayerPend, 0);
                    cEntitiesList.Add(cText10TrPend as AcadCom.AcadEntity);
                }
            }
        }

        /// <summary>
        /// Draws, below the current rows, the rows for another project whose vertices lie in this
        /// section, depending on the Finche flags and DrawProfileSections. These are elevations
        /// with drop lines to nYMin, progressive distances counted from ProgrRif, and up to two
        /// slope rows through DrawFincaPendenze. Each row moves cPointH1 and cPointH2 down before
        /// drawing, so the caller gets back the corners under the last row. cPointsProjList must
        /// hold at least one vertex, since its first item is read to start the distances.
        /// </summary>
        private void DrawOtherProfileProjInfo(
            AnpProfile cProfile,                 //Oggetto profilo scalato
            string csLayer,                      //Layer
            List<Point3d> cPointsProjList,       //Punti del progetto che appartengono alla sezione
            double dQuotaRif,                    //Quota di riferimento del profilo corrente del progetto precedente (ad esempio se è il primo è quella del progetto precedente, se sono già stati disegnati altri profili è quella del punto iniziale del progetto precedente nel profilo corrente)
            Point3d cPointProfileStart,            //Punto iniziale del profilo nel progetto corrente
            Point3d cPointProfileEnd,              //Punto finale del profilo nel progetto corrente
            double nYMin,                          //Quota minima dei progetti
            short nColorIndex,                     //Colore da utilizzare
            ref Point3d cPointH1,                        //Punto iniziale dei testi
            ref Point3d cPointH2,                        //Punto finale dei testi
            ref List<AcadCom.AcadEntity> cEntitiesList //Lista entità disegnate
        )
        {
            List<double> cListDeltaXDist = new List<double>();
            List<double> cListProgrProj = new List<double>();
            List<double> cListQuoteProj = new List<double>();
            List<double> cListDistX = new List<double>();

            double dFontSize = cProfile.FontSizeDraw;
            double dHeight = cProfile.HeightFincheDraw;
            // Sizes derive from the row height: dShortHeight is a 12.5th of it and dExtDown is the
            // half-length of the ticks crossing a row line. With a row height of 10 these are 0.8
            // and 0.56; the caption height is the font size plus 0.2, times ScaleX.
            double dShortHeight = dHeight / 12.5;
            double dScaleFont = (cProfile.FontSize + 0.2) * cProfile.ScaleX;
            double dExtDown = 0.7 * dShortHeight;

            string csLayerQuoteTerr = AnpCommon.LayerProfiliProgProiez;
            // The projection and elevation layers take the given colour index, while the base
            // layer is created without one.
            Color layerColor = Color.FromColorIndex(ColorMethod.ByColor, nColorIndex);
            ObjectId cLayerId;
            AnpLayerMng.Create(csLayerQuoteTerr, false, layerColor, false, out cLayerId);

            string csLayerBase = AnpCommon.LayerProfiliProjBase;
            AnpLayerMng.Create(csLayerBase, true, null, false, out cLayerId);

            string csLayerQuote = AnpCommon.LayerProfiliProgQuot;
            AnpLayerMng.Create(csLayerQuote, true, layerColor, false, out cLayerId);

            //Distanze orizzontali tra i punti del progetto
            for (int i = 1; i <= cPointsProjList.Count - 1; i++)
            {
                // cListDistX holds one absolute horizontal gap per segment, in drawing units, and
                // feeds the label spacing and the slope rows.
                Point3d cPointXY1 = cPointsProjList[i - 1];
                Point3d cPointXY2 = cPointsProjList[i];
                double dDeltaXDist = Math.Abs(cPointXY2.X - cPointXY1.X);
                cListDistX.Add(dDeltaXDist);
            }

            //Linea di estremità della fincatura
            double dHeightBordo = 0;
            // The left border spans every row to be drawn: one or two full rows for elevations and
            // distances, plus seven short heights per slope row. With a row height of 12.5, both
            // rows and both slope rows enabled and no sections, it is 25 + 7 + 7 = 39.
            if (cProfile.DrawProfileSections || cProfile.Finche.ViewFincaQuoteOtherProg || cProfile.Finche.ViewFincaDistProgrOtherProg)
            {
                int nNumFinche = 2;
                if (cProfile.DrawProfileSections)
                {
                    nNumFinche = 1;
                }
                else if (!cProfile.Finche.ViewFincaQuoteOtherProg || !cProfile.Finche.ViewFincaDistProgrOtherProg)
                {
                    nNumFinche = 1;
                }
                dHeightBordo = dHeight * nNumFinche;
            }
            if (cProfile.Finche.ViewFincaPendenzeOtherProg)
            {
                dHeightBordo += 7 * dShortHeight;
            }
            if (cProfile.Finche.ViewFincaPendenzeGradOtherProg)
            {
                dHeightBordo += 7 * dShortHeight;
            }
            if (dHeightBordo > 0)
            {
                // The border starts at the top corner as received, before any row moves it.
                AcadCom.AcadLine cLineBordo = AnpPromptMng.DrawLine(cPointH1, new Point3d(cPointH1.X, cPointH1.Y - dHeightBordo, 0), csLayerBase);
                cEntitiesList.Add(cLineBordo as AcadCom.AcadEntity);
            }

            if (!cProfile.DrawProfileSections)
            {
                if (cProfile.Finche.ViewFincaQuoteOtherProg)
                {
                    string csQuote = AnpCustomResource.lblQuoteProj;
                    if (!string.IsNullOrEmpty(Settings.Default.g_csQuoteP))
                    {
                        csQuote = Settings.Default.g_csQuoteP;
                    }
                    // Moving both corners down one row height first makes the new line the bottom
                    // of the row. The caption is then placed 2 short heights in from the left and
                    // centred vertically between this line and the one above.
                    cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - dHeight, 0);
                    cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - dHeight, 0);
                    AcadCom.AcadLine cLineFinche = AnpPromptMng.DrawLine(cPointH1, cPointH2, csLayerBase);
                    cEntitiesList.Add(cLineFinche as AcadCom.AcadEntity);

                    double dHeightCentre = dHeight / 2;
                    double dOffsetText = dFontSize / 2;
                    Point3d cPointQuote = new Point3d(cPointH1.X + 2 * dShortHeight, cPointH1.Y + (dHeightCentre - dOffsetText), 0);

                    AcadCom.AcadText cTextP1 = AnpPromptMng.DrawText(csQuote, cPointQuote, dScaleFont, csLayerBase);

                    cEntitiesList.Add(cTextP1 as AcadCom.AcadEntity);
                }
            }

            for (int i = 0; i < cPointsProjList.Count; i++)
            {
                Point3d cPointXY = cPointsProjList[i];
                // The first vertex has no predecessor, so 9999 lets its label pass any spacing
                // check in DrawVertText.
                double dLastDist = 9999;
                if (i > 0)
                {
                    dLastDist = cListDistX[i - 1];
                }

                // The elevation is the vertical drawing offset from the profile start, times
                // ScaleYDraw, added to dQuotaRif. With dQuotaRif 100, a vertex 4 units above the
                // start and ScaleYDraw 0.5, the label reads 102.
                double dQuota = dQuotaRif + (cPointXY.Y - cPointProfileStart.Y) * cProfile.ScaleYDraw;
                cListQuoteProj.Add(dQuota);
                if (!cProfile.DrawProfileSections)
                {
                    if (cProfile.Finche.ViewFincaQuoteOtherProg)
                    {
                        // The value is written half a font height right of the vertex and one
                        // scaled unit above the row line, and a tick crosses the line. A drop line
                        // on the projection layer then runs from the vertex down to nYMin.
                        Point3d cPoint1 = new Point3d(cPointXY.X + dFontSize / 2, cPointH1.Y + 1 * cProfile.ScaleX, 0);
                        DrawVertText(dQuota, cPoint1, dFontSize, dLastDist, ref cEntitiesList, csLayerQuote);
                        AcadCom.AcadLine cLine7 = AnpPromptMng.DrawLine(new Point3d(cPointXY.X, cPointH1.Y - dExtDown, 0), new Point3d(cPointXY.X, cPointH1.Y + dExtDown, 0), csLayerQuote);
                        cEntitiesList.Add(cLine7 as AcadCom.AcadEntity);
                        Point3d cPoint2 = new Point3d(cPointXY.X, nYMin, 0);
                        cLine7 = AnpPromptMng.DrawLine(cPointXY, cPoint2, csLayerQuoteTerr);
                        cEntitiesList.Add(cLine7 as AcadCom.AcadEntity);
                    }
                }
            }

            double dProgrRifDo = cProfile.ProgrRif;
            if (!cProfile.DrawProfileSections)
            {
                if (cProfile.Finche.ViewFincaDistProgrOtherProg)
                {
                    string csProgrRif = AnpCustomResource.lblDistProgProj;
                    if (!string.IsNullOrEmpty(Settings.Default.g_csDistProgrP))
                    {
                        csProgrRif = Settings.Default.g_csDistProgrP;
                    }
                    // This uses the same row layout as the elevation row, one row height lower.
                    cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - dHeight, 0);
                    cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - dHeight, 0);
                    AcadCom.AcadLine cLineDist = AnpPromptMng.DrawLine(cPointH1, cPointH2, csLayerBase);
                    cEntitiesList.Add(cLineDist as AcadCom.AcadEntity);
                    double dHeightCentre = dHeight / 2;
                    double dOffsetText = dFontSize / 2;
                    Point3d cPointQuote = new Point3d(cPointH1.X + 2 * dShortHeight, cPointH1.Y + (dHeightCentre - dOffsetText), 0);

                    AcadCom.AcadText cText4 = AnpPromptMng.DrawText(csProgrRif, cPointQuote, dScaleFont, csLayerBase);

                    cEntitiesList.Add(cText4 as AcadCom.AcadEntity);
                }
            }

            bool bFirst = false;
            // cPoint1_2 trails one vertex behind the loop, and dCalcoloVal is the real distance
            // from the profile start to the first vertex, using ScaleXDraw.
            Point3d cPoint1_2 = cPointsProjList[0];

            double dPoint1_2 = cPoint1_2.X;
            double dPointProfileStartX = cPointProfileStart.X;
            double dDiffStartX = dPoint1_2 - dPointProfileStartX;

            double dCalcoloVal = dDiffStartX * cProfile.ScaleXDraw;
            double dStartXREsta = dCalcoloVal;
            for (int j = 1; j < cPointsProjList.Count; j++)
            {
                Point3d cPointXY3 = cPointsProjList[j];
                double dDeltaXDist = cListDistX[j - 1];
                // On the first pass only, the first vertex gets its label ProgrRif + dCalcoloVal
                // through AnpPromptMng.DrawVertText, with no spacing argument, and an upward-only
                // tick. That value also opens cListProgrProj.
                if (!bFirst)
                {
                    if (!cProfile.DrawProfileSections && cProfile.Finche.ViewFincaDistProgrOtherProg)
                    {
                        double dPointDistanzaVX1 = cPoint1_2.X + dFontSize / 2;
                        double dPointDistanzaVY1 = cPointH1.Y + 1 * cProfile.ScaleX;
                        Point3d cPointTextDistXY1 = new Point3d(dPointDistanzaVX1, dPointDistanzaVY1, 0);
                        AcadCom.AcadText cTextDist2 = AnpPromptMng.DrawVertText(dProgrRifDo + dCalcoloVal, cPointTextDistXY1, dFontSize, csLayerQuote);
                        cEntitiesList.Add(cTextDist2 as AcadCom.AcadEntity);

                        double dPointXY1Y = cPointH1.Y;
                        double dPointXY1X = cPoint1_2.X;
                        Point3d cPointXY1 = new Point3d(dPointXY1X, dPointXY1Y, 0);
                        double dPointXY3Y = cPointH1.Y + dExtDown;
                        double dPointXY3X = cPoint1_2.X;
                        Point3d cPointXYTop = new Point3d(dPointXY3X, dPointXY3Y, 0);
                        AcadCom.AcadLine cLineDist1 = AnpPromptMng.DrawLine(cPointXY1, cPointXYTop, csLayerQuote);
                        cEntitiesList.Add(cLineDist1 as AcadCom.AcadEntity);
                    }
                    bFirst = true;
                    cListProgrProj.Add(dProgrRifDo + dCalcoloVal);
                }
                // Each segment's real length is added to the running distance. With ProgrRif 100,
                // a first vertex 4 units right of the start and ScaleXDraw 2, the first label is
                // 108, and a next vertex 3 units further reads 114.
                double dValue = (cPointXY3.X - cPoint1_2.X) * cProfile.ScaleXDraw;
                cListDeltaXDist.Add(dValue);
                dStartXREsta += dValue;
                cListProgrProj.Add(dProgrRifDo + dStartXREsta);
                // Later labels are rounded to two decimals and go through this class's
                // DrawVertText with the drawing-unit gap to the previous vertex, and each gets a
                // tick crossing the row line both ways.
                if (!cProfile.DrawProfileSections && cProfile.Finche.ViewFincaDistProgrOtherProg)
                {
                    double dPointDistanzaVX1 = cPointXY3.X + dFontSize / 2;
                    double dPointDistanzaVY1 = cPointH1.Y + 1 * cProfile.ScaleX;
                    Point3d cPointTextDistXY1 = new Point3d(dPointDistanzaVX1, dPointDistanzaVY1, 0);
                    DrawVertText(Math.Round(dProgrRifDo + dStartXREsta, 2), cPointTextDistXY1, dFontSize, dDeltaXDist, ref cEntitiesList, csLayerQuote);

                    double dPointXY2Y = cPointH1.Y - dExtDown;
                    double dPointXY2X = cPointXY3.X;
                    Point3d cPointXY2 = new Point3d(dPointXY2X, dPointXY2Y, 0);
                    double dPointXY4Y = cPointH1.Y + dExtDown;
                    double dPointXY4X = cPointXY3.X;
                    Point3d cPointXY4 = new Point3d(dPointXY4X, dPointXY4Y, 0);
                    AcadCom.AcadLine cLineDist1 = AnpPromptMng.DrawLine(cPointXY2, cPointXY4, csLayerQuote);
                    cEntitiesList.Add(cLineDist1 as AcadCom.AcadEntity);
                } //end if
                cPoint1_2 = cPointXY3;
            } //end for

            // Both slope rows use the same helper on the drawing-unit points and gaps with both
            // draw scales. The boolean is false here and true for the second row, each row passes
            // its own caption resource, and the ref corners let the second row stack under the
            // first.
            if (cProfile.Finche.ViewFincaPendenzeOtherProg)
            {
                DrawFincaPendenze(cPointsProjList, cListDistX, dHeight, dShortHeight, dFontSize, dScaleFont, dExtDown, csLayerBase, csLayerQuote, cProfile.ScaleXDraw, cProfile.ScaleYDraw, ref cPointH1, ref cPointH2, ref cEntitiesList, false, AnpCustomResource.msgPendPrjPerc);
            }

            if (cProfile.Finche.ViewFincaPendenzeGradOtherProg)
            {
                DrawFincaPendenze(cPointsProjList, cListDistX, dHeight, dShortHeight, dFontSize, dScaleFont, dExtDown, csLayerBase, csLayerQuote, cProfile.ScaleXDraw, cProfile.ScaleYDraw, ref cPointH1, ref cPointH2, ref cEntitiesList, true, AnpCustomResource.msgPendPrjG);
            }
        }
    }
}
