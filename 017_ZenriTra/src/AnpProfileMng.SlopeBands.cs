/*
 * Draws the labelled bands beneath a profile: cumulative inclined distances, a 1-based number per
 * point, segment slopes and partial distances. Each band method first moves the caller's two
 * corner points down by the band height through their ref parameters. It then draws the band's
 * base line and title, walks the profile points to place labels and vertical ticks, and appends
 * every created entity to the shared cEntitiesList. Because the corners shift before drawing, the
 * order in which a caller invokes these methods sets the top-to-bottom order of the bands. Most
 * bands come in two forms: one draws through AnpPromptMng's plain helpers, and the OneTr form
 * passes a Database and Transaction to AnpPromptMng's OneTr helpers.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using System.Collections.Generic;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;
using ManagedGeom = Autodesk.AutoCAD.Geometry;
using static ZenriTra.AnpConvertAngle;
using static Autodesk.AutoCAD.EditorInput.DimensionOverride;
using Autodesk.AutoCAD.Internal;

namespace ZenriTra
{
    public partial class AnpProfileMng : IDisposable
    {

        //*********************************************************************************
        // Funzioni di gestione profili
        //*********************************************************************************
        private void DrawFincaDistInclProgr(List<AnpPoint> cPointsProfile, List<double> cDistParzList, double dHeightFinche, double dFattScFinche, double dFontSize,
            double dFontFinche, double dHeightSeg, string csLayerBase, string csLayerQuot, double dProgrRif, double dScaleYDraw,
            ref Autodesk.AutoCAD.Geometry.Point3d cPointH1, ref Point3d cPointH2, ref List<AcadEntity> cEntitiesList, bool bDistGroup)
        {
            // Draws the cumulative inclined distance band: each point shows dProgrRif plus the
            // summed slope lengths of all segments up to it. cDistParzList must hold at least one
            // entry per segment (Count - 1 entries). With fewer than two points only the base line
            // and title are drawn.
            string msgText = ZenriTra.Properties.AnpCustomResource.lblDistProgr;
            if (string.IsNullOrEmpty(ZenriTra.Properties.Settings.Default.g_csDistProgr) == false)
                msgText = ZenriTra.Properties.Settings.Default.g_csDistProgr;
            // This band is dHeightFinche tall. Both corners move down by that amount and stay
            // moved for the caller, so the next band starts below this one.
            cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - dHeightFinche, 0);
            cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - dHeightFinche, 0);
            AcadLine acLine = AnpPromptMng.DrawLine(cPointH1, cPointH2, csLayerBase);
            cEntitiesList.Add(acLine as AcadEntity);
            // The title sits 2*dFattScFinche in from the left edge and 7.5*dFattScFinche/2 -
            // dFontSize/2 above the base line. For example, dFattScFinche 1 and dFontSize 2 give
            // 3.75 - 1 = 2.75.
            AcadText acText = AnpPromptMng.DrawText(ZenriTra.Properties.AnpCustomResource.msgDistInclProg,
                new Point3d(cPointH1.X + 2 * dFattScFinche, cPointH1.Y + (7.5 * dFattScFinche / 2 - dFontSize / 2), 0), dFontFinche, csLayerBase);
            cEntitiesList.Add(acText as AcadEntity);
            // dDistOriz accumulates inclined lengths, and dDistY0 holds the label spacing carried
            // from one iteration to the next. Both start at zero on every call.
            double dDistOriz = 0;
            double dDistY0 = 0;
            for (int i = 1; i < cPointsProfile.Count; i++)
            {
                string csLayer = csLayerQuot;
                Point3d p1 = cPointsProfile[i - 1].Point;
                Point3d p2 = cPointsProfile[i].Point;
                double dDist = cDistParzList[i - 1];
                // The horizontal length comes from the list, but the rise comes from drawn Y
                // coordinates, so it is scaled back by dScaleYDraw before combining. Example:
                // dDist 30, drawn rise 0.4 and dScaleYDraw 10 give dDistY 4 and dDistZ = sqrt(900
                // + 16) ≈ 30.27.
                double dDistY = Math.Abs(p1.Y - p2.Y) * dScaleYDraw;
                double dDistZ = Math.Sqrt(dDist * dDist + dDistY * dDistY);
                dDistOriz = dDistOriz + dDistZ;
                // The label goes half a font size right of the point's X and one dFattScFinche
                // above the base line, so the vertical text stands beside its tick.
                Point3d textPoint = new Point3d(p2.X + dFontSize / 2.0, cPointH1.Y + 1 * dFattScFinche, 0);
                double dShowDist = dProgrRif + dDistOriz;
                // The available width passed in is the current segment plus dDistY0, the space
                // carried over from earlier labels. A returned height of 0 restarts the carry, and
                // any other value is that whole width, which becomes the carry, so labels crowded
                // into short segments can be spaced out.
                double dTextHeight = DrawVertText(dShowDist, textPoint, dFontSize, dDist + dDistY0, ref cEntitiesList, csLayerQuot);
                if (dTextHeight == 0)
                {
                    dDistY0 = 0;
                    AcadEntity obj = cEntitiesList.Last();
                }
                else
                {
                    dDistY0 = dTextHeight;
                }
                // Adds a tick at the segment end, 2*dHeightSeg long and centred on the base line.
                AcadLine acLine1 = AnpPromptMng.DrawLine(new Point3d(p2.X, cPointH1.Y - dHeightSeg, 0), new Point3d(p2.X, cPointH1.Y + dHeightSeg, 0), csLayer);
                cEntitiesList.Add(acLine1 as AcadEntity);
                // The loop labels segment ends only, so the first iteration also labels the start
                // point with dProgrRif itself and gives it a tick.
                if (i == 1)
                {
                    textPoint = new Point3d(p1.X + dFontSize / 2.0, cPointH1.Y + 1 * dFattScFinche, 0);
                    acText = AnpPromptMng.DrawVertText(dProgrRif, textPoint, dFontSize, csLayer);
                    cEntitiesList.Add(acText as AcadEntity);
                    acLine1 = AnpPromptMng.DrawLine(new Point3d(p1.X, cPointH1.Y - dHeightSeg, 0), new Point3d(p1.X, cPointH1.Y + dHeightSeg, 0), csLayer);
                    cEntitiesList.Add(acLine1 as AcadEntity);
                }

            }
        }
        /// <summary>
        /// Draws the same band as DrawFincaDistInclProgr, with the same slope-length sum and label
        /// carry, but creates every entity through the OneTr helpers in the given database and
        /// transaction.
        /// </summary>
        private void DrawFincaDistInclProgrOneTr(Database cDb, Transaction ta, List<AnpPoint> cPointsProfile, List<double> cDistParzList, double dHeightFinche, double dFattScFinche, double dFontSize,
            double dFontFinche, double dHeightSeg, string csLayerBase, string csLayerQuot, double dProgrRif, double dScaleYDraw,
            ref Autodesk.AutoCAD.Geometry.Point3d cPointH1, ref Point3d cPointH2, ref List<AcadEntity> cEntitiesList, bool bDistGroup)
        {
            string msgText = ZenriTra.Properties.AnpCustomResource.lblDistProgr;
            if (string.IsNullOrEmpty(ZenriTra.Properties.Settings.Default.g_csDistProgr) == false)
                msgText = ZenriTra.Properties.Settings.Default.g_csDistProgr;
            cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - dHeightFinche, 0);
            cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - dHeightFinche, 0);
            AcadLine acLine = AnpPromptMng.DrawLineOneTr(cDb, ta, cPointH1, cPointH2, csLayerBase);
            cEntitiesList.Add(acLine as AcadEntity);
            AcadText acText = AnpPromptMng.DrawTextOneTr(cDb, ta, ZenriTra.Properties.AnpCustomResource.msgDistInclProg,
                new Point3d(cPointH1.X + 2 * dFattScFinche, cPointH1.Y + (7.5 * dFattScFinche / 2 - dFontSize / 2), 0), dFontFinche, csLayerBase, 0);
            cEntitiesList.Add(acText as AcadEntity);
            double dDistOriz = 0;
            double dDistY0 = 0;
            for (int i = 1; i < cPointsProfile.Count; i++)
            {
                string csLayer = csLayerQuot;
                Point3d p1 = cPointsProfile[i - 1].Point;
                Point3d p2 = cPointsProfile[i].Point;
                double dDist = cDistParzList[i - 1];
                double dDistY = Math.Abs(p1.Y - p2.Y) * dScaleYDraw;
                double dDistZ = Math.Sqrt(dDist * dDist + dDistY * dDistY);
                dDistOriz = dDistOriz + dDistZ;
                Point3d textPoint = new Point3d(p2.X + dFontSize / 2.0, cPointH1.Y + 1 * dFattScFinche, 0);
                double dShowDist = dProgrRif + dDistOriz;
                // The carry in dDistY0 follows the same rule as in DrawFincaDistInclProgr: it
                // resets when 0 is returned and otherwise keeps the returned width.
                double dTextHeight = DrawVertTextOneTr(cDb, ta, dShowDist, textPoint, dFontSize, dDist + dDistY0, ref cEntitiesList, csLayerQuot);
                if (dTextHeight == 0)
                {
                    dDistY0 = 0;
                    AcadEntity obj = cEntitiesList.Last();
                }
                else
                {
                    dDistY0 = dTextHeight;
                }
                AcadLine acLine1 = AnpPromptMng.DrawLineOneTr(cDb, ta, new Point3d(p2.X, cPointH1.Y - dHeightSeg, 0), new Point3d(p2.X, cPointH1.Y + dHeightSeg, 0), csLayer);
                cEntitiesList.Add(acLine1 as AcadEntity);
                if (i == 1)
                {
                    textPoint = new Point3d(p1.X + dFontSize / 2.0, cPointH1.Y + 1 * dFattScFinche, 0);
                    acText = AnpPromptMng.DrawVertTextOneTr(cDb, ta, dProgrRif, textPoint, dFontSize, csLayer);
                    cEntitiesList.Add(acText as AcadEntity);
                    acLine1 = AnpPromptMng.DrawLineOneTr(cDb, ta, new Point3d(p1.X, cPointH1.Y - dHeightSeg, 0), new Point3d(p1.X, cPointH1.Y + dHeightSeg, 0), csLayer);
                    cEntitiesList.Add(acLine1 as AcadEntity);
                }

            }
        }

        //*********************************************************************************
        // Funzioni di gestione profili
        //*********************************************************************************
        private void DrawFincaPicchettiProgetto(List<Point3d> cPointsProfile, List<double> cDistParzList, double dHeightFinche, double dFattScFinche,
            double dFontSize, double dFontFinche, double dHeightSeg, string csLayerBase, string csLayerQuot, double dScaleXDraw,
            ref Autodesk.AutoCAD.Geometry.Point3d cPointH1, ref Point3d cPointH2, ref List<AcadEntity> cEntitiesList, string csTextFinca)
        {
            // Numbers every profile point from 1 upwards. Unlike the other bands it loops over
            // points rather than segments, so a single point still gets a number and a tick. The
            // band is 7*dFattScFinche tall, and both corners move down by that amount for the
            // caller.
            cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - 7 * dFattScFinche, 0);
            cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - 7 * dFattScFinche, 0);
            AcadLine acLine = AnpPromptMng.DrawLine(cPointH1, cPointH2, csLayerBase);
            cEntitiesList.Add(acLine as AcadEntity);
            AcadText acText = AnpPromptMng.DrawText(csTextFinca,
                new Point3d(cPointH1.X + 2 * dFattScFinche, cPointH1.Y + (7.5 * dFattScFinche / 2 - dFontSize / 2), 0), dFontFinche, csLayerBase);
            cEntitiesList.Add(acText as AcadEntity);
            for (int i = 0; i < cPointsProfile.Count; i++)
            {
                Point3d p = cPointsProfile[i];
                // The number sits at the point's X, dHeightSeg + dFattScFinche above the base
                // line, which puts it just over the top of the tick drawn next.
                Point3d ptIns = new Point3d(p.X, cPointH1.Y + dHeightSeg + dFattScFinche, 0);
                acText = AnpPromptMng.DrawText((i + 1).ToString(), ptIns, dFontSize, csLayerQuot);
                cEntitiesList.Add(acText as AcadEntity);
                AcadLine acLine1 = AnpPromptMng.DrawLine(new Point3d(p.X, cPointH1.Y - dHeightSeg, 0), new Point3d(p.X, cPointH1.Y + dHeightSeg, 0), csLayerQuot);
                cEntitiesList.Add(acLine1 as AcadEntity);
            }
        }
        /// <summary>
        /// OneTr counterpart of DrawFincaPicchettiProgetto. It adds the same base line, title,
        /// numbers and ticks through the given database and transaction.
        /// </summary>
        private void DrawFincaPicchettiProgettoOneTr(Database cCruDb, Transaction ta, List<Point3d> cPointsProfile, List<double> cDistParzList, double dHeightFinche, double dFattScFinche,
            double dFontSize, double dFontFinche, double dHeightSeg, string csLayerBase, string csLayerQuot, double dScaleXDraw,
            ref Autodesk.AutoCAD.Geometry.Point3d cPointH1, ref Point3d cPointH2, ref List<AcadEntity> cEntitiesList, string csTextFinca)
        {
            cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - 7 * dFattScFinche, 0);
            cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - 7 * dFattScFinche, 0);
            AcadLine acLine = AnpPromptMng.DrawLineOneTr(cCruDb, ta, cPointH1, cPointH2, csLayerBase);
            cEntitiesList.Add(acLine as AcadEntity);
            AcadText acText = AnpPromptMng.DrawTextOneTr(cCruDb, ta, csTextFinca,
                new Point3d(cPointH1.X + 2 * dFattScFinche, cPointH1.Y + (7.5 * dFattScFinche / 2 - dFontSize / 2), 0), dFontFinche, csLayerBase, 0);
            cEntitiesList.Add(acText as AcadEntity);
            for (int i = 0; i < cPointsProfile.Count; i++)
            {
                Point3d p = cPointsProfile[i];
                Point3d ptIns = new Point3d(p.X, cPointH1.Y + dHeightSeg + dFattScFinche, 0);
                acText = AnpPromptMng.DrawTextOneTr(cCruDb, ta, (i + 1).ToString(), ptIns, dFontSize, csLayerQuot, 0);
                cEntitiesList.Add(acText as AcadEntity);
                AcadLine acLine1 = AnpPromptMng.DrawLineOneTr(cCruDb, ta, new Point3d(p.X, cPointH1.Y - dHeightSeg, 0), new Point3d(p.X, cPointH1.Y + dHeightSeg, 0), csLayerQuot);
                cEntitiesList.Add(acLine1 as AcadEntity);
            }
        }

        //*********************************************************************************
        // Funzioni di gestione profili**************************************************
        private void DrawFincaPendenze(List<Point3d> cPointsProfile, List<double> cDistParzList, double dHeightFinche, double dFattScFinche,
            double dFontSize, double dFontFinche, double dHeightSeg, string csLayerBase, string csLayerQuot, double dScaleXDraw, double dScaleYDraw,
            ref Autodesk.AutoCAD.Geometry.Point3d cPointH1, ref Point3d cPointH2, ref List<AcadEntity> cEntitiesList, bool bIsGradi, string csTextFinca)
        {
            // Draws the slope band with one label per segment between consecutive points. The
            // label is a percentage, or an angle when bIsGradi is true. The band height is
            // 7*dFattScFinche, taken off both corners.
            cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - 7 * dFattScFinche, 0);
            cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - 7 * dFattScFinche, 0);
            AcadLine acLine = AnpPromptMng.DrawLine(cPointH1, cPointH2, csLayerBase);
            cEntitiesList.Add(acLine as AcadEntity);
            AcadText acText = AnpPromptMng.DrawText(csTextFinca,
                new Point3d(cPointH1.X + 2 * dFattScFinche, cPointH1.Y + (7.5 * dFattScFinche / 2 - dFontSize / 2), 0), dFontFinche, csLayerBase);
            cEntitiesList.Add(acText as AcadEntity);
            for (int i = 1; i < cPointsProfile.Count; i++)
            {
                Point3d p1 = cPointsProfile[i - 1];
                Point3d p2 = cPointsProfile[i];
                Line l = new Line(p1, p2);
                // A segment with no horizontal extent cannot be divided, so its slope stays at 2.
                // With equal X and Y scales this becomes 200, which the percentage filter below
                // drops.
                double dPend = 2;
                if (p2.X - p1.X != 0)
                    dPend = (p2.Y - p1.Y) / (p2.X - p1.X);
                // Converts the drawn slope to a real one by the ratio of the vertical and
                // horizontal drawing scales, then multiplies by 100 to get percent. Example: a
                // drawn rise of 1 over a run of 10, with dScaleYDraw 1 and dScaleXDraw 2, gives
                // 0.1 * 1 / 2 * 100 = 5.
                double dPend1 = dPend * dScaleYDraw / dScaleXDraw * 100;
                double dDist = cDistParzList[i - 1];
                Point3d ptIns = new Point3d(p1.X, cPointH1.Y, 0);
                AcadLine acLine1;
                if (bIsGradi == false)
                {
                    // Only values under 200 get a label. The test is on the signed value, so every
                    // falling segment is labelled however steep it is.
                    if (dPend1 < 200)
                        DrawText(dPend1, ptIns, dFontSize, dDist / dScaleXDraw, 7 * dFattScFinche, ref cEntitiesList, csLayerQuot, dFattScFinche);
                }
                else
                {
                    // The angle branch takes the arctangent of the same scaled slope and passes it
                    // through GetGradi. It formats the absolute value with DegToDmsLight and a
                    // degree sign, so rising and falling segments read alike. This branch has no
                    // 200 limit.
                    string csText = AnpConvertAngle.DegToDmsLight(Math.Abs(GetGradi(Math.Atan(dPend * dScaleYDraw / dScaleXDraw))), "°");
                    DrawText(csText, ptIns, dFontSize, dDist / dScaleXDraw, 7 * dFattScFinche, ref cEntitiesList, csLayerQuot, dFattScFinche);
                }
                // The tick at the segment end runs from dHeightSeg above the band top to
                // dHeightSeg below the base line, splitting the band into one cell per segment.
                // The first segment also gets a tick at its start.
                acLine1 = AnpPromptMng.DrawLine(new Point3d(p2.X, cPointH1.Y + 7 * dFattScFinche + dHeightSeg, 0), new Point3d(p2.X, cPointH1.Y - dHeightSeg, 0), csLayerQuot);
                cEntitiesList.Add(acLine1 as AcadEntity);
                if (i == 1)
                {
                    acLine1 = AnpPromptMng.DrawLine(new Point3d(p1.X, cPointH1.Y + 7 * dFattScFinche + dHeightSeg, 0), new Point3d(p1.X, cPointH1.Y - dHeightSeg, 0), csLayerQuot);
                    cEntitiesList.Add(acLine1 as AcadEntity);
                }
            }
        }
        /// <summary>
        /// OneTr counterpart of DrawFincaPendenze, with the same slope rules, percent limit and
        /// angle formatting, drawing through the given database and transaction.
        /// </summary>
        private void DrawFincaPendenzeOneTr(Database cCruDb, Transaction ta, List<Point3d> cPointsProfile, List<double> cDistParzList, double dHeightFinche, double dFattScFinche,
            double dFontSize, double dFontFinche, double dHeightSeg, string csLayerBase, string csLayerQuot, double dScaleXDraw, double dScaleYDraw,
            ref Autodesk.AutoCAD.Geometry.Point3d cPointH1, ref Point3d cPointH2, ref List<AcadEntity> cEntitiesList, bool bIsGradi, string csTextFinca)
        {
            cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - 7 * dFattScFinche, 0);
            cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - 7 * dFattScFinche, 0);
            AcadLine acLine = AnpPromptMng.DrawLineOneTr(cCruDb, ta, cPointH1, cPointH2, csLayerBase);
            cEntitiesList.Add(acLine as AcadEntity);
            AcadText acText = AnpPromptMng.DrawTextOneTr(cCruDb, ta, csTextFinca,
                new Point3d(cPointH1.X + 2 * dFattScFinche, cPointH1.Y + (7.5 * dFattScFinche / 2 - dFontSize / 2), 0), dFontFinche, csLayerBase, 0);
            cEntitiesList.Add(acText as AcadEntity);
            for (int i = 1; i < cPointsProfile.Count; i++)
            {
                Point3d p1 = cPointsProfile[i - 1];
                Point3d p2 = cPointsProfile[i];
                Line l = new Line(p1, p2);
                double dPend = 2;
                if (p2.X - p1.X != 0)
                    dPend = (p2.Y - p1.Y) / (p2.X - p1.X);
                double dPend1 = dPend * dScaleYDraw / dScaleXDraw * 100;
                double dDist = cDistParzList[i - 1];
                Point3d ptIns = new Point3d(p1.X, cPointH1.Y, 0);
                AcadLine acLine1;
                if (bIsGradi == false)
                {
                    if (dPend1 < 200)
                        DrawTextOneTr(cCruDb, ta, dPend1, ptIns, dFontSize, dDist / dScaleXDraw, 7 * dFattScFinche, ref cEntitiesList, csLayerQuot, dFattScFinche);
                }
                else
                {
                    string csText = AnpConvertAngle.DegToDmsLight(Math.Abs(GetGradi(Math.Atan(dPend * dScaleYDraw / dScaleXDraw))), "°");
                    DrawTextOneTr(cCruDb, ta, csText, ptIns, dFontSize, dDist / dScaleXDraw, 7 * dFattScFinche, ref cEntitiesList, csLayerQuot, dFattScFinche);
                }
                acLine1 = AnpPromptMng.DrawLineOneTr(cCruDb, ta, new Point3d(p2.X, cPointH1.Y + 7 * dFattScFinche + dHeightSeg, 0), new Point3d(p2.X, cPointH1.Y - dHeightSeg, 0), csLayerQuot);
                cEntitiesList.Add(acLine1 as AcadEntity);
                if (i == 1)
                {
                    acLine1 = AnpPromptMng.DrawLineOneTr(cCruDb, ta, new Point3d(p1.X, cPointH1.Y + 7 * dFattScFinche + dHeightSeg, 0), new Point3d(p1.X, cPointH1.Y - dHeightSeg, 0), csLayerQuot);
                    cEntitiesList.Add(acLine1 as AcadEntity);
                }
            }
        }

        /// <summary>
        /// Draws the partial distance band, labelling each segment with its length from
        /// cDistParzList. Ticks at points whose Name starts with a lowercase "v" go on
        /// csLayerVertici; all other ticks go on csLayerQuot.
        /// </summary>
        private void DrawFincaDistParziali(List<AnpPoint> cPointsProfile, List<double> cDistParzList, double dHeightFinche, double dFattScFinche, double dFontSize,
            double dFontFinche, double dHeightSeg, string csLayerBase, string csLayerQuot, string csLayerVertici, double dScaleXDraw, ref Autodesk.AutoCAD.Geometry.Point3d cPointH1, ref Point3d cPointH2,
            ref List<AcadEntity> cEntitiesList, bool bDistGroup)
        {
            cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - 7 * dFattScFinche, 0);
            cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - 7 * dFattScFinche, 0);
            // The title comes from the resource unless the g_csDistParz setting is non-empty, in
            // which case the setting wins. In grouped mode both are replaced by msgPartial.
            string csText = ZenriTra.Properties.AnpCustomResource.lblDistParz;
            if (string.IsNullOrEmpty(ZenriTra.Properties.Settings.Default.g_csDistParz) == false)
                csText = ZenriTra.Properties.Settings.Default.g_csDistParz;

            double dDispHoriz = 0;
            // In grouped mode the band is drawn as a sub-cell. A vertical separator goes
            // 9*dFontFinche from the left edge, and the base line starts at that separator instead
            // of at the left corner.
            if (bDistGroup)
            {
                csText = ZenriTra.Properties.AnpCustomResource.msgPartial;
                dDispHoriz = dFontFinche * 9;
                AcadLine acLine = AnpPromptMng.DrawLine(new Point3d(cPointH1.X + dDispHoriz, cPointH1.Y, 0),
                    new Point3d(cPointH1.X + dDispHoriz, cPointH1.Y + 7 * dFattScFinche, 0), csLayerBase);
                cEntitiesList.Add(acLine as AcadEntity);
                acLine = AnpPromptMng.DrawLine(new Point3d(cPointH1.X + dDispHoriz, cPointH1.Y, 0), cPointH2, csLayerBase);
                cEntitiesList.Add(acLine as AcadEntity);
                // The title offset then drops to 8.7*dFontFinche, and with the extra
                // 2*dFattScFinche indent the text lands just right of the separator. Example:
                // dFontFinche 2 and dFattScFinche 1 put the separator at 18 and the text at 17.4 +
                // 2 = 19.4.
                dDispHoriz = dFontFinche * 8.7;
            }
            else
            {
                AcadLine acLine = AnpPromptMng.DrawLine(cPointH1, cPointH2, csLayerBase);
                cEntitiesList.Add(acLine as AcadEntity);
            }
            AcadText acText = AnpPromptMng.DrawText(csText,
                new Point3d(cPointH1.X + 2 * dFattScFinche + dDispHoriz, cPointH1.Y + (7.5 * dFattScFinche / 2 - dFontSize / 2), 0), dFontFinche, csLayerBase);
            cEntitiesList.Add(acText as AcadEntity);
            // Each iteration handles the segment ending at point i, so the list must have at least
            // Count - 1 distances.
            for (int i = 1; i < cPointsProfile.Count; i++)
            {
                Point3d p1 = cPointsProfile[i - 1].Point;
                Point3d p2 = cPointsProfile[i].Point;
                double dDist = cDistParzList[i - 1];
                Point3d ptIns = new Point3d(p1.X, cPointH1.Y, 0);
                // The label starts at the segment's first point and receives the segment's drawn
                // width, dDist / dScaleXDraw, and the band height to fit within.
                DrawText(dDist, ptIns, dFontSize, dDist / dScaleXDraw, 7 * dFattScFinche, ref cEntitiesList, csLayerQuot, dFattScFinche);
                string csLayer = csLayerQuot;
                if (cPointsProfile[i].Name.StartsWith("v"))
                    csLayer = csLayerVertici;
                AcadLine acLine1 = AnpPromptMng.DrawLine(new Point3d(p2.X, cPointH1.Y + 7 * dFattScFinche + dHeightSeg, 0), new Point3d(p2.X, cPointH1.Y - dHeightSeg, 0), csLayer);
                cEntitiesList.Add(acLine1 as AcadEntity);
                // The start point of the first segment is always ticked on csLayerVertici,
                // whatever its name.
                if (i == 1)
                {
                    acLine1 = AnpPromptMng.DrawLine(new Point3d(p1.X, cPointH1.Y + 7 * dFattScFinche + dHeightSeg, 0), new Point3d(p1.X, cPointH1.Y - dHeightSeg, 0), csLayerVertici);
                    cEntitiesList.Add(acLine1 as AcadEntity);
                }
            }
        }

    }
}
