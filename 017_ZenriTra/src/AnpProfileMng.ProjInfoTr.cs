/*
 * Draws the project-profile annotation strips under an AutoCAD profile, a double frame around a
 * drawing area and a summary table, collecting each created entity into a caller-supplied list.
 * DrawProfileProjInfoOneTr works inside the caller's transaction and steps cPointH1/cPointH2
 * downward one row at a time, so each labelled row it or its helpers draw lands below the previous
 * one and the row order fixes the layout. While it draws, it also returns per-point elevations,
 * per-segment scaled distances and cumulative progressives. DrawTableRiepilogo turns the elevation
 * and distance lists into min/max, length and slope figures, draws them as a boxed table and
 * records the handles of the three slope texts as XData on the profile object. DrawBorder and
 * DrawTableRiepilogo draw with the non-transaction helpers.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using GApp = Autodesk.AutoCAD.ApplicationServices.Application;
using GAppDoc = Autodesk.AutoCAD.ApplicationServices.Document;
using GAppDocMgr = Autodesk.AutoCAD.ApplicationServices.DocumentCollection;
using GColor = Autodesk.AutoCAD.Colors.Color;
using ZenriTra.Properties;
using System.Windows.Media.Media3D;
using ActivationKeyCode;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;
using System.Windows;
using System.Windows.Forms;
using Autodesk.AutoCAD.Interop.Common;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;

namespace ZenriTra
{
    public partial class AnpProfileMng : IDisposable 
    {
        /// <summary>
        /// Requires at least one point in cPointsProjList, because cPointsProjList[0] is read
        /// unconditionally; an empty list throws. cQuoteProjList gets one value per point and
        /// cDistParzProjList one value per segment. cDistProgProjList gets one value per point, but
        /// only when there are two or more points, because its first entry is added inside the
        /// segment loop. cPointH1 and cPointH2 come back lowered by every row drawn here and in the
        /// helpers, ready for whatever the caller draws next.
        /// </summary>
        private void DrawProfileProjInfoOneTr(GAppDoc cDoc, Database cCurDB, Transaction ta, AnpProfile cProfile, string csLayer, List<Point3d> cPointsProjList, double dQuotaRif,
            Point3d cPointProfileStart, Point3d cPointProfileEnd, double nYMin, short nColorIndex, 
            ref Point3d cPointH1, ref Point3d cPointH2, ref List<AcadEntity> cEntitiesList,
            out List<double> cDistParzProjList, out List<double> cQuoteProjList, out List<double> cDistProgProjList)
        {
            double nFontSize = cProfile.FontSizeDraw;
            double nHeightFinche = cProfile.HeightFincheDraw; //Finche
            // Tick and spacing unit derived from the row height: a row height of 25 gives 2, and
            // the 0.70 factor on the next lines gives tick half-lengths of 1.4.
            double nQuoteOnLineSize = nHeightFinche / 12.5;
            // Row labels are slightly larger than the base font and scaled by ScaleX: FontSize 2.5
            // with ScaleX 1 gives 2.7.
            double nFincheFontSize = (cProfile.FontSize + 0.2) * cProfile.ScaleX;
            double nQuoteOnLineSize2 = 0.70 * nQuoteOnLineSize;

            string csLayerProj = AnpCommon.LayerProfiliProgProiez;
            // One colour built from nColorIndex is shared by the vertex drop-line layer and the
            // row-text layer; the base-line layer is created with no colour.
            GColor gColor = GColor.FromColorIndex(ColorMethod.ByColor, nColorIndex);
            ObjectId cObjId;
            AnpLayerMng.CreateOneTr(cCurDB, ta, csLayerProj, false, gColor, false, out cObjId);
            string csLayerLine = AnpCommon.LayerProfiliProjBase;
            AnpLayerMng.Create(csLayerLine, true, null, false, out cObjId);
            string csLayerTextFinche = AnpCommon.LayerProfiliProgQuot;
            AnpLayerMng.CreateOneTr(cCurDB, ta, csLayerTextFinche, true, gColor, false, out cObjId);

            //
            // Layout Finche (Progressive del profile progetto)
            //
            

            cDistParzProjList = new List<double>();
            // Outputs are created before any drawing so they exist even when every view flag is
            // off.
            cQuoteProjList = new List<double>();
            cDistProgProjList = new List<double>();

            //
            // Creazione rettangolo o linea di base - ex DrawRectOrBase
            //
            double nHeightLayoutFinchee = 0; // Altezza totale funzione dei vari piani da stampare
            // Total strip height, used only for the left closing line. With DrawProfileSections
            // set, a single row is reserved. Otherwise two rows are reserved when both elevation
            // and progressive rows are on, and one row when only one of them is on. Each of the
            // three extra rows adds 7 tick units, so a row height of 25 with both rows and one
            // extra row gives 50 + 14 = 64.
            if (cProfile.DrawProfileSections || cProfile.Finche.ViewFincaQuoteProg || cProfile.Finche.ViewFincaDistProgrProg)
            {
                int nRowsHeight = 2;
                if(cProfile.DrawProfileSections)
                {
                    nRowsHeight = 1;
                }
                else if (!cProfile.Finche.ViewFincaQuoteProg || !cProfile.Finche.ViewFincaDistProgrProg)
                {
                    nRowsHeight = 1;
                }
                nHeightLayoutFinchee = nHeightFinche * nRowsHeight;
            }
            if (cProfile.Finche.ViewFincaPicchettiProg)
            {
                nHeightLayoutFinchee += (7 * nQuoteOnLineSize);
            }
            if (cProfile.Finche.ViewFincaPendenzeProg)
            {
                nHeightLayoutFinchee += (7 * nQuoteOnLineSize);
            }
            if (cProfile.Finche.ViewFincaPendenzeGradProg)
            {
                nHeightLayoutFinchee += (7 * nQuoteOnLineSize);
            }

            // The vertical edge runs from the current top point down the full height computed
            // above, before any row moves cPointH1.
            if (nHeightLayoutFinchee > 0)
            {
                var pta1In = new Point3d(cPointH1.X, cPointH1.Y - nHeightLayoutFinchee, 0.0);
                AcadLine line = AnpPromptMng.DrawLineOneTr(cCurDB, ta, cPointH1, pta1In, csLayerLine);
                cEntitiesList.Add(line as AcadEntity);
            }

            //
            // Quota profilo progetto
            //
            if (!cProfile.DrawProfileSections)
            {
                // The elevation row is drawn only in non-section mode, matching the condition used
                // for its per-vertex values further down.
                if (cProfile.Finche.ViewFincaQuoteProg)
                {

                    // A non-empty user setting replaces the resource label; an empty or null
                    // setting keeps the resource text.
                    string cs = ZenriTra.Properties.AnpCustomResource.lblQuoteProj;
                    if (!string.IsNullOrEmpty(Settings.Default.g_csQuoteP))
                    {
                        cs = Settings.Default.g_csQuoteP;
                    }

                    //Line orizzontale
                    cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - nHeightFinche, 0.0);
                    // Both ends move down together, so the rule spans the full strip width one row
                    // below the previous rule.
                    cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - nHeightFinche, 0.0);
                    AcadLine line = AnpPromptMng.DrawLineOneTr(cCurDB, ta, cPointH1, cPointH2, csLayerLine);
                    cEntitiesList.Add(line as AcadEntity);


                    //Testo quota profilo progetto
                    AcadText text = AnpPromptMng.DrawTextOneTr(cCurDB, ta, cs, new Point3d(cPointH1.X + 2 * nQuoteOnLineSize, cPointH1.Y + (nHeightFinche / 2.0 - nFontSize / 2.0), 0.0), nFincheFontSize, csLayerLine, 0.0d);
                    // Every drawn entity is appended so the caller can handle the whole annotation
                    // as a group.
                    cEntitiesList.Add(text as AcadEntity);
                }
            }

            // Horizontal gaps between consecutive points, taken as absolute values in drawing
            // units; the list holds one entry fewer than the points and is shared with the extra
            // rows.
            var lstDist = new List<double>();
            for (int i = 1; i < cPointsProjList.Count; i++)
            {
                Point3d pta1 = cPointsProjList[i - 1];
                Point3d pta2 = cPointsProjList[i];
                double dist = Math.Abs(pta2.X - pta1.X);
                lstDist.Add(dist);
            }

            for (int i = 0; i < cPointsProjList.Count; i++)
            {
                Point3d pointX = cPointsProjList[i];

                // The first point has no preceding gap, so a large placeholder distance is passed
                // to the vertical-text helper for it.
                double dist = 9999.0;
                if (i > 0)
                {
                    dist = lstDist[i - 1];
                }

                // Elevation is the reference elevation plus the vertical drawing offset from the
                // profile start, scaled back by ScaleYDraw. For example, reference 100, a point 20
                // units above the start and ScaleYDraw 0.1 give 102. It is computed for every
                // point, whatever the view flags.
                double dQuote = dQuotaRif + (pointX.Y - cPointProfileStart.Y) * cProfile.ScaleYDraw;
                cQuoteProjList.Add(dQuote);

                if (!cProfile.DrawProfileSections)
                {
                    if (cProfile.Finche.ViewFincaQuoteProg)
                    {
                        // Text is placed half a font size right of the vertex and one ScaleX unit
                        // above the current rule, which is the rule of the elevation row just
                        // drawn.
                        Point3d pointText = new Point3d(pointX.X + nFontSize / 2.0, cPointH1.Y + (1 * cProfile.ScaleX), 0.0);
                        DrawVertTextOneTr(cCurDB, ta, dQuote, pointText, nFontSize, dist, ref cEntitiesList, csLayerTextFinche);

                        // A short tick crosses the rule at the vertex, extending one tick
                        // half-length above and below it.
                        AcadLine line = AnpPromptMng.DrawLineOneTr(cCurDB, ta, new Point3d(pointX.X, cPointH1.Y - nQuoteOnLineSize2, 0.0), new Point3d(pointX.X, cPointH1.Y + nQuoteOnLineSize2, 0.0), csLayerTextFinche);
                        cEntitiesList.Add(line as AcadEntity);

                        // A drop line runs from the profile vertex straight down to nYMin on the
                        // coloured projection layer, tying the vertex to its row values.
                        var pta = new Point3d(pointX.X, nYMin, 0.0);
                        line = AnpPromptMng.DrawLineOneTr(cCurDB, ta, pointX, pta, csLayerProj);
                        cEntitiesList.Add(line as AcadEntity);
                    }
                }
            }

            //
            // Progressiva
            //
            double dProgResult = cProfile.ProgrRif;
            // The progressive row is added below the elevation row, or directly below the starting
            // point if the elevation row was skipped.
            if (!cProfile.DrawProfileSections)
            {
                if (cProfile.Finche.ViewFincaDistProgrProg)
                {
                    string cs = ZenriTra.Properties.AnpCustomResource.lblDistProgProj;
                    if(!string.IsNullOrEmpty(Settings.Default.g_csDistProgrP))
                    {
                        cs = Settings.Default.g_csDistProgrP;
                    }

                    //Line orizzontale
                    cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - nHeightFinche, 0.0);
                    // The same downward shift as the elevation row, so the two rows stack without
                    // overlapping.
                    cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - nHeightFinche, 0.0);
                    AcadLine line = AnpPromptMng.DrawLineOneTr(cCurDB, ta, cPointH1, cPointH2, csLayerLine);
                    cEntitiesList.Add(line as AcadEntity);

                    //Testo progr profilo progetto
                    AcadText text = AnpPromptMng.DrawTextOneTr(cCurDB, ta, cs, new Point3d(cPointH1.X + 2 * nQuoteOnLineSize, cPointH1.Y + (nHeightFinche / 2.0 - nFontSize / 2.0), 0.0), nFincheFontSize, csLayerLine, 0.0d);
                    cEntitiesList.Add(text as AcadEntity);
                }
            }

            // Marks whether the first point's progressive has been written; it is set on the first
            // pass of the loop below.
            bool bPrimo = false;
            // Throws on an empty point list; with one point the loop below never runs and no
            // progressive is produced.
            Point3d pointPrec = cPointsProjList[0];
            // Starting offset of the first point from the profile start, in real units: a point 10
            // drawing units right of the start with ScaleXDraw 1 gives 10, and with ProgrRif 500
            // the first progressive is 510.
            double dProgSezPrec = (pointPrec.X - cPointProfileStart.X) * cProfile.ScaleXDraw;

            for (int i = 1; i < cPointsProjList.Count; i++)
            {
                Point3d pointX = cPointsProjList[i];
                double dist = lstDist[i - 1];

                //
                // Progr primo picchetto
                //
                double dDistSue;
                // Runs once, on the first segment, to label point 0, which the segment loop
                // otherwise never visits.
                if (bPrimo == false)
                {
                    if (!cProfile.DrawProfileSections)
                    {
                        if (cProfile.Finche.ViewFincaDistProgrProg)
                        {
                            Point3d pointProg = new Point3d(pointPrec.X + nFontSize / 2.0, cPointH1.Y + (1 * cProfile.ScaleX), 0.0);
                            // The first progressive is drawn through the prompt manager's own
                            // vertical-text call, without a gap argument, and unrounded.
                            AcadText text = AnpPromptMng.DrawVertTextOneTr(cCurDB, ta, dProgResult + dProgSezPrec, pointProg, nFontSize, csLayerTextFinche);
                            cEntitiesList.Add(text as AcadEntity);

                            //Line
                            AcadLine line = AnpPromptMng.DrawLineOneTr(cCurDB, ta, new Point3d(pointPrec.X, cPointH1.Y, 0.0), new Point3d(pointPrec.X, cPointH1.Y + nQuoteOnLineSize2, 0.0), csLayerTextFinche);
                            cEntitiesList.Add(line as AcadEntity);
                        }
                    }

                    bPrimo = true;
                    // The first progressive is appended before any segment value, so this list
                    // stays one entry ahead of cDistParzProjList.
                    cDistProgProjList.Add(dProgResult + dProgSezPrec);
                }

                // Drawing X is multiplied by ScaleXDraw to get real length, as elevations above
                // are multiplied by ScaleYDraw. Example: a 50 unit drawing gap with ScaleXDraw 0.5
                // gives a partial distance of 25.
                dDistSue = (pointX.X - pointPrec.X) * cProfile.ScaleXDraw;
                // The partial distance uses the signed X difference, where lstDist uses the
                // absolute one, so a point lying left of its predecessor produces a negative
                // partial and lowers the progressive.
                cDistParzProjList.Add(dDistSue);

                // Running sum: ProgrRif plus the first-point offset plus every partial so far. For
                // example, 500 + 10 + 25 gives 535 at the second point.
                dProgSezPrec += dDistSue;
                cDistProgProjList.Add(dProgResult + dProgSezPrec);
                if (!cProfile.DrawProfileSections)
                {
                    if (cProfile.Finche.ViewFincaDistProgrProg)
                    {
                        Point3d pointText = new Point3d(pointX.X + nFontSize / 2.0, cPointH1.Y + (1 * cProfile.ScaleX), 0.0);
                        // Rounding to 2 decimals affects only the drawn text; the list above keeps
                        // the unrounded value.
                        DrawVertTextOneTr(cCurDB, ta, Math.Round(dProgResult + dProgSezPrec, 2), pointText, nFontSize, dist, ref cEntitiesList, csLayerTextFinche);

                        AcadLine line = AnpPromptMng.DrawLineOneTr(cCurDB, ta, new Point3d(pointX.X, cPointH1.Y - nQuoteOnLineSize2, 0.0), new Point3d(pointX.X, cPointH1.Y + nQuoteOnLineSize2, 0.0), csLayerTextFinche);
                        cEntitiesList.Add(line as AcadEntity);
                    }
                }

                // Advancing the previous point here makes the next partial measure only the next
                // segment.
                pointPrec = pointX;
            }

            //
            // Finche nella pagina del profilo dei progetti
            //
            if(cProfile.Finche.ViewFincaPicchettiProg)
            {
                // Extra rows run in the same order as their heights were summed, and each receives
                // cPointH1/cPointH2 by ref to continue stacking downward. They run even in section
                // mode, since they depend only on their own flags.
                DrawFincaPicchettiProgettoOneTr(cCurDB, ta, cPointsProjList, lstDist, nHeightFinche, nQuoteOnLineSize, nFontSize, nFincheFontSize, nQuoteOnLineSize2, csLayerLine, csLayerTextFinche, cProfile.ScaleXDraw, ref cPointH1, ref cPointH2, ref cEntitiesList, ZenriTra.Properties.AnpCustomResource.msgPicchetti);
            }
            if (cProfile.Finche.ViewFincaPendenzeProg)
            {
                // The two slope rows use one routine; they differ only in the boolean argument and
                // the label resource.
                DrawFincaPendenzeOneTr(cCurDB, ta, cPointsProjList, lstDist, nHeightFinche, nQuoteOnLineSize, nFontSize, nFincheFontSize, nQuoteOnLineSize2, csLayerLine, csLayerTextFinche, cProfile.ScaleXDraw, cProfile.ScaleYDraw, ref cPointH1, ref cPointH2, ref cEntitiesList, false, ZenriTra.Properties.AnpCustomResource.msgPendPrjPerc);
            }
            if (cProfile.Finche.ViewFincaPendenzeGradProg)
            {
                DrawFincaPendenzeOneTr(cCurDB, ta, cPointsProjList, lstDist, nHeightFinche, nQuoteOnLineSize, nFontSize, nFincheFontSize, nQuoteOnLineSize2, csLayerLine, csLayerTextFinche, cProfile.ScaleXDraw, cProfile.ScaleYDraw, ref cPointH1, ref cPointH2, ref cEntitiesList, true, ZenriTra.Properties.AnpCustomResource.msgPendPrjG);
            }

        }

        /// <summary>
        /// Draws two nested rectangles around the given bounds. The outer one extends 25 units left
        /// and right, 50 below and 100 above. The inner one is inset 5 units on every side and
        /// drawn in colour index 3. Margins are fixed drawing units, not scaled.
        /// </summary>
        private void DrawBorder(string csLayer, ref List<AcadEntity> cEntitiesList, double nBordoXMin, double nBordoYMin, double nBordoXMax, double nBordoYMax)
        {
            AcadLine line = AnpPromptMng.DrawLine(new Point3d(nBordoXMin - 25, nBordoYMin - 50, 0.0),
                                            new Point3d(nBordoXMax + 25, nBordoYMin - 50, 0.0), csLayer);
            cEntitiesList.Add(line as AcadEntity);

            line = AnpPromptMng.DrawLine(new Point3d(nBordoXMin - 25, nBordoYMin - 50, 0.0),
                                            new Point3d(nBordoXMin - 25, nBordoYMax + 100, 0.0), csLayer);
            cEntitiesList.Add(line as AcadEntity);

            line = AnpPromptMng.DrawLine(new Point3d(nBordoXMax + 25, nBordoYMax + 100, 0.0),
                                            new Point3d(nBordoXMin - 25, nBordoYMax + 100, 0.0), csLayer);
            cEntitiesList.Add(line as AcadEntity);

            line = AnpPromptMng.DrawLine(new Point3d(nBordoXMax + 25, nBordoYMax + 100, 0.0),
                                            new Point3d(nBordoXMax + 25, nBordoYMin - 50, 0.0), csLayer);
            cEntitiesList.Add(line as AcadEntity);


            short nColor = 3; //Verde
            // The inner frame edges mirror the outer ones at 20, 45 and 95 instead of 25, 50 and
            // 100.
            line = AnpPromptMng.DrawLine(new Point3d(nBordoXMin - 20, nBordoYMin - 45, 0.0),
                                            new Point3d(nBordoXMax + 20, nBordoYMin - 45, 0.0), csLayer, nColor);
            cEntitiesList.Add(line as AcadEntity);

            line = AnpPromptMng.DrawLine(new Point3d(nBordoXMin - 20, nBordoYMin - 45, 0.0),
                                            new Point3d(nBordoXMin - 20, nBordoYMax + 95, 0.0), csLayer, nColor);
            cEntitiesList.Add(line as AcadEntity);

            line = AnpPromptMng.DrawLine(new Point3d(nBordoXMax + 20, nBordoYMax + 95, 0.0),
                                            new Point3d(nBordoXMin - 20, nBordoYMax + 95, 0.0), csLayer, nColor);
            cEntitiesList.Add(line as AcadEntity);

            line = AnpPromptMng.DrawLine(new Point3d(nBordoXMax + 20, nBordoYMax + 95, 0.0),
                                            new Point3d(nBordoXMax + 20, nBordoYMin - 45, 0.0), csLayer, nColor);
            cEntitiesList.Add(line as AcadEntity);

        }

        /// <summary>
        /// Returns without drawing anything or writing XData when the polyline id is invalid or
        /// erased. Otherwise it reads the polyline vertices and computes slope, elevation and
        /// length figures. It then draws an 80 by 50 box, scaled by ScaleX, at the top right of the
        /// given bounds, with the profile name, a title and seven label/value rows.
        /// </summary>
        private void DrawTableRiepilogo(AnpProfile cProfile, string csLayer, ObjectId cPolylineProjId, List<double> cDistParzList, List<double> cQuoteList, double nFontSize,
            double nBordoXMax, double nBordoYMax, string csProfileName, ref List<AcadEntity> cEntitiesList)
        {

            //Polyline
            if (!cPolylineProjId.IsValid || cPolylineProjId.IsErased)
            {
                return;
            }

            //Linee
            int cifre = Settings.Default.g_nNumCifre;
            double nDrawScaleX = cProfile.ScaleX;
            // The incoming nFontSize is overwritten, so table text always scales only with ScaleX:
            // 2.0 for rows and 3.2 for the title at ScaleX 1.
            nFontSize = 2.0 * nDrawScaleX; //Testo tabella fissa 
            double nFontSizeTitolo = 3.2 * nDrawScaleX;

            var lstPoints = AnpPolylineMng.GetPoints3DFromPolyline(cPolylineProjId);

            // Starting extremes for the scan below; if cQuoteList is empty they are left
            // unchanged, and the drop becomes -19998.
            double maxquote = -9999.0;
            double minquote = 9999.0;
            double lunghsv = 0.0, lungh = 0.0;
            string pendmin, pendmax, pendmedia;
            pendmin = pendmax = pendmedia = "";
            // One slope value per polyline segment, in percent.
            List<double> perclist = new List<double>();
            for (int i = 1; i < lstPoints.Count; i++)
            {
                Point3d p1 = lstPoints[i - 1];
                Point3d p2 = lstPoints[i];

                var xline = new Line(p1, p2);

                // A vertical segment (zero run) takes the ratio 2, which becomes 200 percent.
                double perc = 2;
                if ((p2.X - p1.X) != 0)
                {
                    perc = (p2.Y - p1.Y) / (p2.X - p1.X);
                }
                // The ratio is turned into a percentage rounded to 2 decimals and clamped to ±200:
                // a rise of 3 over a run of 50 gives 6.00.
                var percento = Math.Round(perc * 100, 2);
                if(percento > 200)
                {
                    percento = 200;
                }
                else if(percento < -200)
                {
                    percento = -200;
                }
                perclist.Add(percento);
                
            }

            // The extremes come from the caller's elevation list, not from the polyline
            // coordinates.
            foreach (double rr in cQuoteList)
            {
                if (rr > maxquote)
                {
                    maxquote = rr;
                }

                if (rr < minquote)
                {
                    minquote = rr;
                }
            }
            maxquote = Math.Round(maxquote, 3);
            minquote = Math.Round(minquote, 3);
            // Both extremes are rounded before subtracting, and the result again: 105.1234 and
            // 98.5 give 105.123 − 98.5 = 6.623.
            double cdislivello = maxquote - minquote;
            cdislivello = Math.Round(cdislivello, 3);

            //
            // Punti polilinea profilo dovuti alla deformazione della scala verticale
            //
            List<Point3d> pointsProj = new List<Point3d>();
            // At a scale of exactly 1.0 the vertex list is reused as is. Otherwise each Y is
            // rescaled about the first vertex.
            if (cProfile.ScaleYDraw == 1.0)
            {
                pointsProj = lstPoints;
            }
            else
            {
                double y1 = lstPoints[0].Y;
                for (int i = 0; i < lstPoints.Count; i++)
                {
                    Point3d pointX = lstPoints[i];
                    // A vertex 10 units above the first, with ScaleYDraw 0.1, is moved to 1 unit
                    // above it; X and Z are kept.
                    double dist = (pointX.Y - y1);
                    dist = dist * cProfile.ScaleYDraw;

                    double y2 = y1 + dist;

                   
                    var pta = new Point3d(pointX.X, y2, pointX.Z);
                    pointsProj.Add(pta);
                }
            }

            //Calcolo lungh. orizz. profilo
            for (int i = 1; i < pointsProj.Count; i++)
            {
                Point3d p1 = pointsProj[i - 1];
                Point3d p2 = pointsProj[i];

                var xline = new Line(p1, p2);

                // Sums the true segment lengths of the rescaled polyline, including the vertical
                // component, unlike the horizontal sum below.
                lunghsv = lunghsv + xline.Length;
            }
            lunghsv = Math.Round(lunghsv, 3);

            // When GetPendenze returns false, the three slope strings stay empty and the table
            // shows blank values.
            if (GetPendenze(cProfile, out double pendmin0, out double pendmax0, out double pendmed0))
            {
                // The "n" format uses the current culture, with a group separator and g_nNumCifre
                // decimals.
                pendmin = pendmin0.ToString("n" + cifre) + " %";
                pendmax = pendmax0.ToString("n" + cifre) + " %";
                pendmedia = pendmed0.ToString("n" + cifre) + " %";
            }

            // The horizontal length is the sum of the caller's scaled partial distances, so
            // negative partials reduce it.
            foreach (double rr in cDistParzList)
            {
                lungh = lungh + rr;
            }
            lungh = Math.Round(lungh, 3);


            // Shifts the whole table up by 24 scaled units. At ScaleX 1 with nBordoYMax 0, the box
            // runs from Y 34 to Y 84, and from 80 units left of nBordoXMax to nBordoXMax itself.
            int rowFin = 24;
            

            //
            // Tabella riepilogo
            //
            AcadLine line = AnpPromptMng.DrawLine(new Point3d(nBordoXMax - 80 * nDrawScaleX, nBordoYMax + (60 + rowFin) * nDrawScaleX, 0.0),
                                                    new Point3d(nBordoXMax, nBordoYMax + (60 + rowFin) * nDrawScaleX, 0.0), csLayer);
            cEntitiesList.Add(line as AcadEntity);

            line = AnpPromptMng.DrawLine(new Point3d(nBordoXMax - 80 * nDrawScaleX, nBordoYMax + (10 + rowFin) * nDrawScaleX, 0.0),
                                                    new Point3d(nBordoXMax, nBordoYMax + (10 + rowFin) * nDrawScaleX, 0.0), csLayer);
            cEntitiesList.Add(line as AcadEntity);

            line = AnpPromptMng.DrawLine(new Point3d(nBordoXMax - 80 * nDrawScaleX, nBordoYMax + (60 + rowFin) * nDrawScaleX, 0.0),
                                                    new Point3d(nBordoXMax - 80 * nDrawScaleX, nBordoYMax + (10 + rowFin) * nDrawScaleX, 0.0), csLayer);
            cEntitiesList.Add(line as AcadEntity);

            line = AnpPromptMng.DrawLine(new Point3d(nBordoXMax, nBordoYMax + (60 + rowFin) * nDrawScaleX, 0.0),
                                                    new Point3d(nBordoXMax, nBordoYMax + (10 + rowFin) * nDrawScaleX, 0.0), csLayer);
            cEntitiesList.Add(line as AcadEntity);


            // The upper-cased profile name is the title; the rows below step down 5 scaled units
            // each from 51.6 + rowFin. Labels are placed 75 units left of the right edge and
            // values 25 units left of it.
            AcadText text = AnpPromptMng.DrawText(csProfileName.ToUpper(), new Point3d(nBordoXMax - 75 * nDrawScaleX, nBordoYMax + (55.6 + rowFin) * nDrawScaleX, 0.0), nFontSizeTitolo, csLayer);
            cEntitiesList.Add(text as AcadEntity);

            text = AnpPromptMng.DrawText(ZenriTra.Properties.AnpCustomResource.lbltbProfTitolo, new Point3d(nBordoXMax - 75 * nDrawScaleX, nBordoYMax + (51.6 + rowFin) * nDrawScaleX, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(text as AcadEntity);

            text = AnpPromptMng.DrawText(ZenriTra.Properties.AnpCustomResource.lbltbProfQuotaMonte, new Point3d(nBordoXMax - 75 * nDrawScaleX, nBordoYMax + (46.6 + rowFin) * nDrawScaleX, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(text as AcadEntity);
            text = AnpPromptMng.DrawText(maxquote.ToString("n" + cifre), new Point3d(nBordoXMax - 25 * nDrawScaleX, nBordoYMax + (46.6 + rowFin) * nDrawScaleX, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(text as AcadEntity);

            text = AnpPromptMng.DrawText(ZenriTra.Properties.AnpCustomResource.lbltbProfQuotaValle, new Point3d(nBordoXMax - 75 * nDrawScaleX, nBordoYMax + (41.6 + rowFin) * nDrawScaleX, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(text as AcadEntity);
            text = AnpPromptMng.DrawText(minquote.ToString("n" + cifre), new Point3d(nBordoXMax - 25 * nDrawScaleX, nBordoYMax + (41.6 + rowFin) * nDrawScaleX, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(text as AcadEntity);

            text = AnpPromptMng.DrawText(ZenriTra.Properties.AnpCustomResource.lbltbProfLungh, new Point3d(nBordoXMax - 75 * nDrawScaleX, nBordoYMax + (36.6 + rowFin) * nDrawScaleX, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(text as AcadEntity);
            text = AnpPromptMng.DrawText(lungh.ToString("n" + cifre), new Point3d(nBordoXMax - 25 * nDrawScaleX, nBordoYMax + (36.6 + rowFin) * nDrawScaleX, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(text as AcadEntity);

            text = AnpPromptMng.DrawText(ZenriTra.Properties.AnpCustomResource.lbltbProfLunghSv, new Point3d(nBordoXMax - 75 * nDrawScaleX, nBordoYMax + (31.6 + rowFin) * nDrawScaleX, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(text as AcadEntity);
            text = AnpPromptMng.DrawText(lunghsv.ToString("n" + cifre), new Point3d(nBordoXMax - 25 * nDrawScaleX, nBordoYMax + (31.6 + rowFin) * nDrawScaleX, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(text as AcadEntity);

            text = AnpPromptMng.DrawText(ZenriTra.Properties.AnpCustomResource.lbltbProfDislivello, new Point3d(nBordoXMax - 75 * nDrawScaleX, nBordoYMax + (26.6 + rowFin) * nDrawScaleX, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(text as AcadEntity);
            text = AnpPromptMng.DrawText(cdislivello.ToString("n" + cifre), new Point3d(nBordoXMax - 25 * nDrawScaleX, nBordoYMax + (26.6 + rowFin) * nDrawScaleX, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(text as AcadEntity);

            text = AnpPromptMng.DrawText(ZenriTra.Properties.AnpCustomResource.lbltbProfPendMin, new Point3d(nBordoXMax - 75 * nDrawScaleX, nBordoYMax + (21.6 + rowFin) * nDrawScaleX, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(text as AcadEntity);
            text = AnpPromptMng.DrawText(pendmin, new Point3d(nBordoXMax - 25 * nDrawScaleX, nBordoYMax + (21.6 + rowFin) * nDrawScaleX, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(text as AcadEntity);
            // The handle of the drawn minimum-slope value is written as a string into the profile
            // object's XData under a fixed key, so that text can later be found from the profile.
            AnpPromptMng.GetHandleByObjectId(text.ObjectID, out Int64 nhand);
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_TEXTPMIN", nhand.ToString());

            text = AnpPromptMng.DrawText(ZenriTra.Properties.AnpCustomResource.lbltbProfPendMax, new Point3d(nBordoXMax - 75 * nDrawScaleX, nBordoYMax + (16.6 + rowFin) * nDrawScaleX, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(text as AcadEntity);
            text = AnpPromptMng.DrawText(pendmax, new Point3d(nBordoXMax - 25 * nDrawScaleX, nBordoYMax + (16.6 + rowFin) * nDrawScaleX, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(text as AcadEntity);
            // The maximum-slope value text gets the same handle-to-XData treatment, under its own
            // key.
            AnpPromptMng.GetHandleByObjectId(text.ObjectID, out nhand);
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_TEXTPMAX", nhand.ToString());

            text = AnpPromptMng.DrawText(ZenriTra.Properties.AnpCustomResource.lbltbProfPendMedia, new Point3d(nBordoXMax - 75 * nDrawScaleX, nBordoYMax + (11.6 + rowFin) * nDrawScaleX, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(text as AcadEntity);
            text = AnpPromptMng.DrawText(pendmedia, new Point3d(nBordoXMax - 25 * nDrawScaleX, nBordoYMax + (11.6 + rowFin) * nDrawScaleX, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(text as AcadEntity);
            AnpPromptMng.GetHandleByObjectId(text.ObjectID, out nhand);
            // The same is done for the average-slope value text; the other table texts are not
            // recorded.
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_TEXTPMEDIA", nhand.ToString());
        }
    }
}
