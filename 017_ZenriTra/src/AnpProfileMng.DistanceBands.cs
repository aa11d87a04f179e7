/*
 * Draws the stacked horizontal bands under a longitudinal profile: partial distances, progressive
 * distances, project elevations, pozzetti/picchetti labels and ground elevations. Each method
 * first moves the shared ref points cPointH1/cPointH2 down by its band height, then draws a base
 * line between them and a title, and then places one label and one tick per profile point. The two
 * ref points carry the running vertical position from call to call, so bands stack downward in the
 * order the caller invokes them, and every created entity is appended to the shared cEntitiesList.
 * Labels for closely spaced points are thinned by passing the helper the distance carried since
 * the last drawn label. Points whose Name starts with "v" are treated as vertices: they get their
 * own layer, and an earlier label that intersects a new vertex label is deleted. The OneTr
 * variants create and delete entities through the Database and Transaction they are given.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using IAS = Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using ISM = Autodesk.AutoCAD.Interop;

namespace ZenriTra
{
    public partial class AnpProfileMng
    {
        #region Finche

        /// <summary>
        /// Draws the partial-distance band, with a fixed height of 7*dFattScFinche, inside the
        /// given transaction. For each consecutive pair of points it writes cDistParzList[i-1] at
        /// the X of the first point and draws a tick at the second. cDistParzList therefore needs
        /// at least Count-1 entries. With fewer than two points, only the base line and the title
        /// are drawn.
        /// </summary>
        private void DrawFincaDistParzialiOneTr(Database cDb, Transaction ta, List<AnpPoint> cPointsProfile,
            List<double> cDistParzList, double dHeightFinche, double dFattScFinche, double dFontSize,
            double dFontFinche, double dHeightSeg, string csLayerBase, string csLayerQuot,
            string csLayerVertici, double dScaleXDraw, ref Point3d cPointH1, ref Point3d cPointH2,
            ref List<AcadEntity> cEntitiesList, bool bDistGroup = false)
        {
            // Moves both ref points down by the band height, so the next band starts from here.
            // For example, dFattScFinche = 2 gives a 14-unit band.
            cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - (7 * dFattScFinche), 0.0);
            cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - (7 * dFattScFinche), 0.0);

            // The resource title is the default, and a non-empty g_csDistParz setting replaces it.
            string textDistParz = Properties.AnpCustomResource.lblDistParz;
            if (!string.IsNullOrEmpty(Settings.Default.g_csDistParz))
            {
                textDistParz = Settings.Default.g_csDistParz;
            }

            // Estensione x della quota iniziale (optional)
            double dxStart = 0;

            AcadText aTextDist;

            // subgroup "PARTIAL"
            if (bDistGroup)
            {
                // In grouped mode the title becomes msgPartial even when the setting is filled.
                textDistParz = Properties.AnpCustomResource.msgPartial;

                // The separator is drawn dxStart to the right of H1, and the base line starts from
                // that separator instead of from H1. For example, dFontFinche = 2.5 puts the
                // separator at H1.X + 22.5.
                dxStart = 9 * dFontFinche;

                // add line1 in verticale
                AcadLine aLine1 = AnpPromptMng.DrawLineOneTr(cDb, ta, new Point3d(cPointH1.X + dxStart, cPointH1.Y, 0.0),
                    new Point3d(cPointH1.X + dxStart, cPointH1.Y + (7 * dFattScFinche), 0.0), csLayerBase);
                cEntitiesList.Add(aLine1 as AcadEntity);
                // add line2 in orizzontale
                AcadLine aLine2 = AnpPromptMng.DrawLineOneTr(cDb, ta, new Point3d(cPointH1.X + dxStart, cPointH1.Y, 0.0), cPointH2, csLayerBase);
                cEntitiesList.Add(aLine2 as AcadEntity);

                // add Text valore
                dxStart = 8.7 * dFontFinche;
            }
            else
            {
                AcadLine aLine2 = AnpPromptMng.DrawLineOneTr(cDb, ta, cPointH1, cPointH2, csLayerBase);
                cEntitiesList.Add(aLine2 as AcadEntity);
            }

            // The title X is H1.X + 2*dFattScFinche + dxStart, and the title is centred on
            // 7.5*dFattScFinche, not on the 7-unit band. For example, dFattScFinche = 2 and
            // dFontSize = 2.5 give Y = H1.Y + 7.5 - 1.25 = H1.Y + 6.25.
            aTextDist = AnpPromptMng.DrawTextOneTr(cDb, ta, textDistParz,
                new Point3d(cPointH1.X + (2 * dFattScFinche) + dxStart, cPointH1.Y + ((7.5 * dFattScFinche / 2) - (dFontSize / 2)), 0.0),
                    dFontFinche, csLayerBase, 0);
            cEntitiesList.Add(aTextDist as AcadEntity);

            // Starts at 1 so that each step handles the segment from point i-1 to point i.
            for (int i = 1; i < cPointsProfile.Count; i++)
            {
                Point3d cPointA = cPointsProfile[i - 1].Point;
                Point3d cPointB = cPointsProfile[i].Point;
                double dDistParz = cDistParzList[i - 1];

                Point3d cPoint1 = new Point3d(cPointA.X, cPointH1.Y, 0.0);
                // The label is anchored at the start point's X on the band bottom. The helper also
                // receives the partial divided by dScaleXDraw and the band height.
                DrawTextOneTr(cDb, ta, dDistParz, cPoint1, dFontSize, dDistParz / dScaleXDraw, 7 * dFattScFinche, ref cEntitiesList, csLayerQuot, dFattScFinche);

                string csLayerLine = csLayerQuot;
                // A Name starting with "v" sends the tick to the vertex layer. A null Name throws
                // here.
                if (cPointsProfile[i].Name.StartsWith("v"))
                    csLayerLine = csLayerVertici;

                // The tick crosses the whole band and sticks out by dHeightSeg above and below.
                AcadLine aLine = AnpPromptMng.DrawLineOneTr(cDb, ta, new Point3d(cPointB.X, cPointH1.Y + (7 * dFattScFinche) + dHeightSeg, 0.0),
                                new Point3d(cPointB.X, cPointH1.Y - dHeightSeg, 0.0), csLayerLine);
                cEntitiesList.Add(aLine as AcadEntity);

                // The first point's tick is drawn only once, and always on the vertex layer
                // whatever its name.
                if (i == 1)
                {
                    aLine = AnpPromptMng.DrawLineOneTr(cDb, ta,
                        new Point3d(cPointA.X, cPointH1.Y + (7 * dFattScFinche) + dHeightSeg, 0.0),
                            new Point3d(cPointA.X, cPointH1.Y - dHeightSeg, 0.0), csLayerVertici);
                    cEntitiesList.Add(aLine as AcadEntity);
                }

            }

        }

        /// <summary>
        /// Draws the progressive-distance band, dHeightFinche tall, without an explicit
        /// transaction. Each point i gets dProgrRif plus the sum of the partials up to it.
        /// </summary>
        private void DrawFincaDistProgressive(List<AnpPoint> cPointsProfile,
            List<double> cDistParzList, double dHeightFinche, double dFattScFinche, double dFontSize,
            double dFontFinche, double dHeightSeg, string csLayerBase, string csLayerQuot,
            string csLayerVertici, double dProgrRif,
            ref Point3d cPointH1, ref Point3d cPointH2,
            ref List<AcadEntity> cEntitiesList, bool bDistGroup = false)
        {
            string textDistProgr = Properties.AnpCustomResource.lblDistProgr;
            if (!string.IsNullOrEmpty(Settings.Default.g_csDistProgr))
            {
                textDistProgr = Settings.Default.g_csDistProgr;
            }

            // Lowers the ref points by the full band height before anything is drawn.
            cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - dHeightFinche, 0.0);
            cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - dHeightFinche, 0.0);

            // Estensione x della quota iniziale (optional)
            double dxStart = 0;

            AcadText aTextProg;
            if (bDistGroup)
            {
                // Grouped mode uses the fixed title "PROGRESSIVE" and also adds msgDistanza left
                // of the separator. The band therefore shows two texts.
                textDistProgr = "PROGRESSIVE";
                dxStart = 9 * dFontFinche;

                // add line1 in verticale
                AcadLine aLine1 = AnpPromptMng.DrawLine(new Point3d(cPointH1.X + dxStart, cPointH1.Y, 0.0),
                    new Point3d(cPointH1.X + dxStart, cPointH1.Y + dHeightFinche, 0.0), csLayerBase);
                cEntitiesList.Add(aLine1 as AcadEntity);
                // add line2 in orizzontale
                AcadLine aLine2 = AnpPromptMng.DrawLine(new Point3d(cPointH1.X + dxStart, cPointH1.Y, 0.0), cPointH2, csLayerBase);
                cEntitiesList.Add(aLine2 as AcadEntity);

                aTextProg = AnpPromptMng.DrawText(Properties.AnpCustomResource.msgDistanza,
                    new Point3d(cPointH1.X + (2 * dFattScFinche), cPointH1.Y + ((dHeightFinche / 2) - (dFontSize / 2)), 0.0),
                        dFontFinche, csLayerBase);
                cEntitiesList.Add(aTextProg as AcadEntity);

                // add Text valore
                dxStart = 8.7 * dFontFinche;
            }
            else
            {
                AcadLine aLine2 = AnpPromptMng.DrawLine(cPointH1, cPointH2, csLayerBase);
                cEntitiesList.Add(aLine2 as AcadEntity);
            }

            aTextProg = AnpPromptMng.DrawText(textDistProgr, new Point3d(cPointH1.X + (2 * dFattScFinche) + dxStart,
                cPointH1.Y + ((dHeightFinche / 2) - (dFontSize / 2)), 0.0), dFontFinche, csLayerBase);
            cEntitiesList.Add(aTextProg as AcadEntity);

            // dSumParz is the running sum of partials. dOffsetNorm is the distance carried since
            // the last drawn label. aTextV is the last label, kept for the overlap test.
            // bAfterVert is set when the previous point was drawn as a vertex.
            double dSumParz = 0.0;
            double dOffsetNorm = 0.0;
            AcadText aTextV = null;
            bool bAfterVert = false;
            for (int i = 1; i < cPointsProfile.Count; i++)
            {
                string csLayerCurr = csLayerQuot;
                Point3d cPointA = cPointsProfile[i - 1].Point;
                Point3d cPointB = cPointsProfile[i].Point;
                double dDistParz = cDistParzList[i - 1];
                dSumParz += dDistParz;

                // Labels sit half a font height right of the point and 1*dFattScFinche above the
                // band bottom.
                Point3d cPoint1 = new Point3d(cPointB.X + (dFontSize / 2), cPointH1.Y + (1 * dFattScFinche), 0.0);
                // For example, dProgrRif = 100 with partials 20 and 15 yields 120 at point 1 and
                // 135 at point 2.
                double dProgr = dProgrRif + dSumParz;

                // Only the first of two consecutive "v" points takes this branch. The second one
                // goes through the thinning helper on the quote layer, and its tick is on the
                // quote layer too.
                if (cPointsProfile[i].Name.StartsWith("v") && !bAfterVert)
                {
                    AcadText aTextVert = AnpPromptMng.DrawVertText(dProgr, cPoint1, dFontSize, csLayerVertici);
                    cEntitiesList.Add(aTextVert as AcadEntity);

                    // elimino vertice precedente se sovrapposto
                    if (aTextV != null)
                    {
                        // A non-empty intersection array counts as overlap, and then the previous
                        // label is deleted through its ObjectID. The deleted label stays in
                        // cEntitiesList.
                        double[] intersect = (double[])aTextVert.IntersectWith(aTextV, AcExtendOption.acExtendBoth);
                        if (intersect.Length > 0)
                            AnpPromptMng.DeleteEntity(new ObjectId(new IntPtr(aTextV.ObjectID)));
                    }

                    // The vertex label becomes the new overlap reference, and the carried distance
                    // restarts from this point.
                    aTextV = aTextVert;
                    dOffsetNorm = 0;
                    bAfterVert = true;
                    csLayerCurr = csLayerVertici;
                }
                else
                {
                    // The helper gets the distance since the last drawn label, this partial plus
                    // any skipped offset. A return of 0 means a label was drawn. Any other value
                    // is that whole distance, which becomes the carried offset.
                    double dOffse = DrawVertText(dProgr, cPoint1, dFontSize, dDistParz + dOffsetNorm, ref cEntitiesList, csLayerQuot);

                    // On 0, the carried distance is cleared and the last list entry becomes the
                    // overlap reference. If that entry is not an AcadText, the reference becomes
                    // null.
                    if (dOffse == 0)
                    {
                        dOffsetNorm = 0.0;
                        aTextV = cEntitiesList[cEntitiesList.Count - 1] as AcadText;
                    }
                    else
                    {
                        dOffsetNorm = dOffse;
                    }
                    bAfterVert = false;
                }

                // The tick uses the vertex layer only when the vertex branch ran for this point.
                AcadLine aLine = AnpPromptMng.DrawLine(new Point3d(cPointB.X, cPointH1.Y - dHeightSeg, 0.0),
                                new Point3d(cPointB.X, cPointH1.Y + dHeightSeg, 0.0), csLayerCurr);
                cEntitiesList.Add(aLine as AcadEntity);

                // The reference progressive dProgrRif is labelled at point 0 only here, after
                // point 1's label, so it never becomes aTextV. If point 0 is not a vertex,
                // csLayerCurr keeps point 1's layer. For example, a vertex at point 1 puts point 0
                // on the vertex layer too.
                if (i == 1)
                {
                    if (cPointsProfile[0].Name.StartsWith("v"))
                        csLayerCurr = csLayerVertici;

                    cPoint1 = new Point3d(cPointA.X + (dFontSize / 2), cPointH1.Y + (1 * dFattScFinche), 0.0);
                    AcadText aText = AnpPromptMng.DrawVertText(dProgrRif, cPoint1, dFontSize, csLayerCurr);
                    cEntitiesList.Add(aText as AcadEntity);

                    aLine = AnpPromptMng.DrawLine(new Point3d(cPointA.X, cPointH1.Y - dHeightSeg, 0.0),
                                new Point3d(cPointA.X, cPointH1.Y + dHeightSeg, 0.0), csLayerCurr);
                    cEntitiesList.Add(aLine as AcadEntity);
                }
            }
        }


        /// <summary>
        /// Same logic as DrawFincaDistProgressive, but every line and text is created through
        /// cDb/ta. Overlapped vertex labels are deleted within the same transaction.
        /// </summary>
        private void DrawFincaDistProgressiveOneTr(Database cDb, Transaction ta, List<AnpPoint> cPointsProfile,
            List<double> cDistParzList, double dHeightFinche, double dFattScFinche, double dFontSize,
            double dFontFinche, double dHeightSeg, string csLayerBase, string csLayerQuot,
            string csLayerVertici, double dProgrRif,
            ref Point3d cPointH1, ref Point3d cPointH2,
            ref List<AcadEntity> cEntitiesList, bool bDistGroup = false)
        {
            string textDistProgr = Properties.AnpCustomResource.lblDistProgr;
            if (!string.IsNullOrEmpty(Settings.Default.g_csDistProgr))
            {
                textDistProgr = Settings.Default.g_csDistProgr;
            }

            cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - dHeightFinche, 0.0);
            cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - dHeightFinche, 0.0);

            // Estensione x della quota iniziale (optional)
            double dxStart = 0;

            AcadText aTextProg;
            if (bDistGroup)
            {
                textDistProgr = "PROGRESSIVE";
                dxStart = 9 * dFontFinche;

                // add line1 in verticale
                AcadLine aLine1 = AnpPromptMng.DrawLineOneTr(cDb, ta, new Point3d(cPointH1.X + dxStart, cPointH1.Y, 0.0),
                    new Point3d(cPointH1.X + dxStart, cPointH1.Y + dHeightFinche, 0.0), csLayerBase);
                cEntitiesList.Add(aLine1 as AcadEntity);
                // add line2 in orizzontale
                AcadLine aLine2 = AnpPromptMng.DrawLineOneTr(cDb, ta,
                    new Point3d(cPointH1.X + dxStart, cPointH1.Y, 0.0), cPointH2, csLayerBase);
                cEntitiesList.Add(aLine2 as AcadEntity);

                aTextProg = AnpPromptMng.DrawTextOneTr(cDb, ta, Properties.AnpCustomResource.msgDistanza,
                    new Point3d(cPointH1.X + (2 * dFattScFinche), cPointH1.Y + ((dHeightFinche / 2) - (dFontSize / 2)), 0.0),
                        dFontFinche, csLayerBase, 0);
                cEntitiesList.Add(aTextProg as AcadEntity);

                // add Text valore
                dxStart = 8.7 * dFontFinche;
            }
            else
            {
                AcadLine aLine2 = AnpPromptMng.DrawLineOneTr(cDb, ta, cPointH1, cPointH2, csLayerBase);
                cEntitiesList.Add(aLine2 as AcadEntity);
            }

            aTextProg = AnpPromptMng.DrawTextOneTr(cDb, ta, textDistProgr,
                new Point3d(cPointH1.X + (2 * dFattScFinche) + dxStart,
                    cPointH1.Y + ((dHeightFinche / 2) - (dFontSize / 2)), 0.0), dFontFinche, csLayerBase, 0);
            cEntitiesList.Add(aTextProg as AcadEntity);


            // Same loop state as the non-transaction version: running sum, carried distance, last
            // label and previous-was-vertex flag.
            double dSumParz = 0.0;
            double dOffsetNorm = 0.0;
            AcadText aTextV = null;
            bool bAfterVert = false;
            for (int i = 1; i < cPointsProfile.Count; i++)
            {
                string csLayerCurr = csLayerQuot;
                Point3d cPointA = cPointsProfile[i - 1].Point;
                Point3d cPointB = cPointsProfile[i].Point;
                double dDistParz = cDistParzList[i - 1];
                dSumParz += dDistParz;

                Point3d cPoint1 = new Point3d(cPointB.X + (dFontSize / 2), cPointH1.Y + (1 * dFattScFinche), 0.0);
                double dProgr = dProgrRif + dSumParz;

                // Consecutive "v" points take this branch only for the first of them.
                if (cPointsProfile[i].Name.StartsWith("v") && !bAfterVert)
                {
                    AcadText aTextVert = AnpPromptMng.DrawVertTextOneTr(cDb, ta, dProgr, cPoint1, dFontSize, csLayerVertici);
                    cEntitiesList.Add(aTextVert as AcadEntity);

                    // elimino vertice precedente se sovrapposto
                    if (aTextV != null)
                    {
                        // Overlap means a non-empty intersection result, which deletes the earlier
                        // label inside ta. The deleted label is not removed from cEntitiesList.
                        double[] intersect = (double[])aTextVert.IntersectWith(aTextV, AcExtendOption.acExtendBoth);
                        if (intersect.Length > 0)
                            AnpPromptMng.DeleteEntityOneTr(ta, new ObjectId(new IntPtr(aTextV.ObjectID))); 
                    }

                    aTextV = aTextVert;
                    dOffsetNorm = 0;
                    bAfterVert = true;
                    csLayerCurr = csLayerVertici;
                }
                else
                {
                    // The helper receives this partial plus any distance carried from skipped
                    // labels.
                    double dOffse = DrawVertTextOneTr(cDb, ta, dProgr, cPoint1, dFontSize, dDistParz + dOffsetNorm, ref cEntitiesList, csLayerQuot);

                    // On 0, the carried distance resets and the newest list entry becomes the
                    // overlap reference.
                    if (dOffse == 0)
                    {
                        dOffsetNorm = 0.0;
                        aTextV = cEntitiesList[cEntitiesList.Count - 1] as AcadText;
                    }
                    else
                    {
                        dOffsetNorm = dOffse;
                    }
                    bAfterVert = false;
                }

                AcadLine aLine = AnpPromptMng.DrawLineOneTr(cDb, ta, new Point3d(cPointB.X, cPointH1.Y - dHeightSeg, 0.0),
                                new Point3d(cPointB.X, cPointH1.Y + dHeightSeg, 0.0), csLayerCurr);
                cEntitiesList.Add(aLine as AcadEntity);

                // On the first pair, labels dProgrRif at point 0 and draws its tick. The layer
                // follows point 1's layer unless point 0 is itself a vertex.
                if (i == 1)
                {
                    if (cPointsProfile[0].Name.StartsWith("v"))
                        csLayerCurr = csLayerVertici;

                    cPoint1 = new Point3d(cPointA.X + (dFontSize / 2), cPointH1.Y + (1 * dFattScFinche), 0.0);
                    AcadText aText = AnpPromptMng.DrawVertTextOneTr(cDb, ta, dProgrRif, cPoint1, dFontSize, csLayerCurr);
                    cEntitiesList.Add(aText as AcadEntity);

                    aLine = AnpPromptMng.DrawLineOneTr(cDb, ta, new Point3d(cPointA.X, cPointH1.Y - dHeightSeg, 0.0),
                                new Point3d(cPointA.X, cPointH1.Y + dHeightSeg, 0.0), csLayerCurr);
                    cEntitiesList.Add(aLine as AcadEntity);
                }
            }
        }

        /// <summary>
        /// Draws an elevation band for plain project points. Each drawing Y is converted to an
        /// elevation relative to cPointRif. Labels are thinned using cumulative partial distances,
        /// which need at least Count-1 entries.
        /// </summary>
        private void DrawFincaQuoteProgetto(List<Point3d> cPointsProjList, List<double> cDistParzList,
            double dHeightFinche, double dFattScFinche, double dFontSize, double dFontFinche, double dHeightSeg,
            string csLayerBase, string csLayerQuot, ref Point3d cPointH1, ref Point3d cPointH2,
            ref List<AcadEntity> cEntitiesList, double dScaleYDraw,
            double dScaleX, double dQuotaRif, Point3d cPointRif, string csTextFinca)
        {
            // Lowers the ref points by dHeightFinche to open the new band.
            cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - dHeightFinche, 0.0);
            cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - dHeightFinche, 0.0);

            AcadLine aLine = AnpPromptMng.DrawLine(cPointH1, cPointH2, csLayerBase);
            cEntitiesList.Add(aLine as AcadEntity);

            AcadText aText = AnpPromptMng.DrawText(csTextFinca,
                new Point3d(cPointH1.X + (2 * dFattScFinche), cPointH1.Y + ((dHeightFinche / 2) - (dFontSize / 2)), 0.0),
                    dFontFinche, csLayerBase);
            cEntitiesList.Add(aText as AcadEntity);

            double dSumOff = 0.0;
            for (int i = 0; i < cPointsProjList.Count; i++)
            {
                Point3d pCurr = cPointsProjList[i];
                // The first point has no preceding partial, so it is passed 9999 instead.
                double dDist = 9999;
                if (i > 0)
                    dDist = cDistParzList[i - 1];

                // For example, dQuotaRif = 50, cPointRif.Y = 1000, pCurr.Y = 1010 and dScaleYDraw
                // = 0.1 give z = 51.
                double z = dQuotaRif + ((pCurr.Y - cPointRif.Y) * dScaleYDraw);

                // The vertical offset here scales with dScaleX, whereas the other bands use
                // dFattScFinche.
                Point3d cPoint1 = new Point3d(pCurr.X + (dFontSize / 2), cPointH1.Y + (1 * dScaleX), 0.0);
                double dOuoff = DrawVertText(z, cPoint1, dFontSize, dDist + dSumOff, ref cEntitiesList, csLayerQuot);
                // Unlike the ground band, a non-zero return adds the partial to the carried sum
                // instead of replacing it. For example, partials 3 and 2 with the label at point 1
                // skipped give the call for point 2 a distance of 2 + 3 = 5.
                if (dOuoff == 0)
                    dSumOff = 0.0;
                else
                    dSumOff += dDist;

                // Every project point gets a tick, whether or not its label was drawn.
                aLine = AnpPromptMng.DrawLine(new Point3d(pCurr.X, cPointH1.Y - dHeightSeg, 0.0),
                                new Point3d(pCurr.X, cPointH1.Y + dHeightSeg, 0.0), csLayerQuot);
                cEntitiesList.Add(aLine as AcadEntity);
            }

        }

        /// <summary>
        /// Draws the pozzetti band at a fixed 5*dFattScFinche height. A point is labelled with its
        /// 1-based index when bNumPicchetti is set. Otherwise it is labelled with its Picchetto
        /// string, and points whose Picchetto is null are left unlabelled.
        /// </summary>
        private void DrawFincaPozzetti(List<AnpPoint> cPointsProfile, List<double> cDistParzList,
            double dHeightFinche, double dFattScFinche, double dFontSize, double dFontFinche, double dHeightSeg,
            string csLayerBase, string csLayerQuot, bool bNumPicchetti,
            ref Point3d cPointH1, ref Point3d cPointH2,
            ref List<AcadEntity> cEntitiesList)
        {
            string text = Properties.AnpCustomResource.lblPicchetti;

            // The band height here ignores dHeightFinche and uses 5*dFattScFinche.
            cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - (5 * dFattScFinche), 0.0);
            cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - (5 * dFattScFinche), 0.0);

            AcadLine aLine = AnpPromptMng.DrawLine(cPointH1, cPointH2, csLayerBase);
            cEntitiesList.Add(aLine as AcadEntity);

            // The title Y is centred on the 5*dFattScFinche band height.
            AcadText aText = AnpPromptMng.DrawText(Properties.AnpCustomResource.msgPozzetti,
                new Point3d(cPointH1.X + (2 * dFattScFinche), cPointH1.Y + ((5 * dFattScFinche / 2) - (dFontSize / 2)), 0.0),
                    dFontFinche, csLayerBase);
            cEntitiesList.Add(aText as AcadEntity);

            int num = 1;
            double dSumOff = 0.0;
            for (int i = 0; i < cPointsProfile.Count; i++)
            {
                AnpPoint aPoint = cPointsProfile[i];
                Point3d cPointA = aPoint.Point;
                // The first point has no preceding partial and uses 9999.
                double dDistResult = 9999;
                if (i > 0)
                    dDistResult = cDistParzList[i - 1];
                Point3d cPoint1 = new Point3d(cPointA.X + (dFontSize / 2), cPointH1.Y + (1 * dFattScFinche), 0.0);

                // With bNumPicchetti off, only points that carry a Picchetto produce text.
                if (bNumPicchetti || aPoint.Picchetto != null)
                {
                    // i + 1 makes the first point read "1".
                    string csTxt = (i + 1).ToString();
                    if (!bNumPicchetti)
                        csTxt = aPoint.Picchetto;

                    // Passes the distance since the last drawn label. A return of 0 clears it, and
                    // any other return adds this partial to it.
                    double dOuoff = DrawText(csTxt.ToString(), cPoint1, dFontSize, dDistResult + dSumOff, ref cEntitiesList, csLayerQuot);
                    if (dOuoff == 0)
                    {
                        dSumOff = 0.0;
                    }
                    else
                    {
                        dSumOff += dDistResult;
                    }
                }
                else
                {
                    // Unlabelled points still add their partial, so the next label sees the full
                    // gap. An unlabelled first point adds 9999.
                    dSumOff +=dDistResult;
                }

                // A tick is drawn at every point, labelled or not.
                aLine = AnpPromptMng.DrawLine(new Point3d(cPointA.X, cPointH1.Y - dHeightSeg, 0.0),
                            new Point3d(cPointA.X, cPointH1.Y + dHeightSeg, 0.0), csLayerQuot);
                cEntitiesList.Add(aLine as AcadEntity);

                num += 1;
            }
            
        }

        /// <summary>
        /// Draws the ground-elevation band from the Z of each point's ProfileSectPoint. Vertex
        /// handling is the same as in the progressive band, and the offset carrying is the same as
        /// in the other bands.
        /// </summary>
        private void DrawFincaQuoteTerreno(List<AnpPoint> cPointsProfile, List<double> cDistParzList, 
            double dHeightFinche, double dFattScFinche, double dFontSize, double dFontFinche, double dHeightSeg, 
            string csLayerBase, string csLayerQuot, string csLayerVertici,
            ref Point3d cPointH1, ref Point3d cPointH2, ref List<AcadEntity> cEntitiesList, bool bIsProfileEvvanix = false)
        {
            // The title starts as the resource default and can be replaced by the dictionary value
            // under INFRAPRO_ASSET_LABEL_PROFILE. An empty result falls back to the default.
            string csQuoteT = Properties.AnpCustomResource.lblQuoteTerreno;
            AnpPromptMng.ReadFromDbDictionary("INFRAPRO_ASSET_LABEL_PROFILE", ref csQuoteT);
            if (string.IsNullOrEmpty(csQuoteT))
                csQuoteT = Properties.AnpCustomResource.lblQuoteTerreno;
            // The delete call runs right after the read, whatever was read and before the settings
            // override.
            AnpPromptMng.DeleteFromDbDictionary("INFRAPRO_ASSET_LABEL_PROFILE");

            // A non-empty g_csQuoteT wins over both the default and the dictionary value.
            if (!string.IsNullOrEmpty(Settings.Default.g_csQuoteT))
            {
                csQuoteT = Settings.Default.g_csQuoteT;
            }

            // bIsProfileEvvanix only upper-cases the final title.
            if (bIsProfileEvvanix)
            {
                csQuoteT = csQuoteT.ToUpper();
            }

            // Lowers the ref points by dHeightFinche to start the band.
            cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - dHeightFinche, 0.0);
            cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - dHeightFinche, 0.0);

            AcadLine aLine = AnpPromptMng.DrawLine(cPointH1, cPointH2, csLayerBase);
            cEntitiesList.Add(aLine as AcadEntity);

            AcadText aText = AnpPromptMng.DrawText(csQuoteT,
                new Point3d(cPointH1.X + (2 * dFattScFinche), cPointH1.Y + ((dHeightFinche / 2) - (dFontSize / 2)), 0.0),
                    dFontFinche, csLayerBase);
            cEntitiesList.Add(aText as AcadEntity);

            double dSumOff = 0.0;
            AcadText aTextR = null;
            bool bAfterVert = false;
            // Starts at 0, so the first point is labelled too, with 9999 as its distance.
            for (int i = 0; i < cPointsProfile.Count; i++)
            {
                string csLayerCurr = csLayerQuot;
                double dDistResult = 9999;
                if (i > 0)
                    dDistResult = cDistParzList[i - 1];

                Point3d cPointA = cPointsProfile[i].Point;
                Point3d cPointPrf = cPointsProfile[i].ProfileSectPoint;
                Point3d cPoint1 = new Point3d(cPointA.X + (dFontSize / 2), cPointH1.Y + (1 * dFattScFinche), 0.0);

                // Vertex points are labelled from ProfileSectPoint.Z on the vertex layer. A second
                // consecutive vertex falls through to the thinning helper.
                if (cPointsProfile[i].Name.StartsWith("v") && !bAfterVert)
                {
                    AcadText aTextVert = AnpPromptMng.DrawVertText(cPointPrf.Z, cPoint1, dFontSize, csLayerVertici);
                    cEntitiesList.Add(aTextVert as AcadEntity);

                    // elimino vertice precedente se sovrapposto
                    if (aTextR != null)
                    {
                        // When the new vertex label intersects the previous label, the earlier one
                        // is deleted. It remains in cEntitiesList.
                        double[] intersect = (double[])aTextVert.IntersectWith(aTextR, AcExtendOption.acExtendBoth);
                        if (intersect.Length > 0)
                            AnpPromptMng.DeleteEntity(new ObjectId(new IntPtr(aTextR.ObjectID)));
                    }

                    // The vertex label becomes the reference, and the carried distance restarts
                    // here.
                    aTextR = aTextVert;
                    dSumOff = 0;
                    bAfterVert = true;
                    csLayerCurr = csLayerVertici;
                }
                else
                {
                    // The helper receives the partial plus the distance carried since the last
                    // drawn label.
                    double dOuoff = DrawVertText(cPointPrf.Z, cPoint1, dFontSize, dDistResult + dSumOff, 
                        ref cEntitiesList, csLayerQuot);
                    if (dOuoff == 0)
                    {
                        dSumOff = 0.0;
                        aTextR = cEntitiesList[cEntitiesList.Count - 1] as AcadText;
                    }
                    else
                    {
                        // A non-zero return replaces the carried distance instead of being added
                        // to it, as in the progressive band.
                        dSumOff = dOuoff;
                    }
                    bAfterVert = false;
                }

                // The tick at each point uses the vertex layer only when the vertex branch ran.
                AcadLine aLine1 = AnpPromptMng.DrawLine(new Point3d(cPointA.X, cPointH1.Y - dHeightSeg, 0.0),
                                new Point3d(cPointA.X, cPointH1.Y + dHeightSeg, 0.0), csLayerCurr);
                cEntitiesList.Add(aLine1 as AcadEntity);
            }
        }
        #endregion
    }
}
