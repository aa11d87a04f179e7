/*
 * Draws the information table under a cross-section: vertical lines from the section points to a
 * base line, then stacked labelled rows for point numbers, partial distances, progressive
 * distances and ground elevations. Below these rows it adds difference labels and further rows for
 * the project polyline and for matching sub-assembly polylines. A setting can merge section points
 * that are too close, and the later rows use the merged lists. Entities are gathered in a
 * temporary list and written to the database in one call at the end. Each ground point is also
 * appended to cTxtExport as a semicolon-separated line.
 */
using ZenriTra.Properties;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using System;
using System.Collections.Generic;
using AcadEntity = Autodesk.AutoCAD.Interop.Common.AcadEntity;

namespace ZenriTra
{
    public partial class AnpSectionsMng : IDisposable
    {
        /// <summary>
        /// Expects cPointsSection and cPointsList to be aligned, with at least one point, and
        /// cDistParzList to hold one distance per gap (Count - 1 entries). Row layout runs top-down
        /// from the base line: pStart and pEnd move down by each row's height before that row is
        /// drawn. nBordoXMax receives the final X of pEnd.
        /// </summary>
        private void DrawSectionInfo(AnpSection cSection, AnpProfile cProfile, string csSectionName, string csLayer, string csLayerProj, ObjectId cBlockId, List<Point3d> cPointsList, List<Point3d> cPointsSection, List<double> cDistParzList, Point3d cPointAsse, ref List<AcadEntity> cEntitiesList, double nFontSize, double dHeightFinche, short nColorProjIndex, double nProfileYMin, double nBordoYMax, out double nBordoXMax, double dQuotaMin, List<Point3d> cPointsProjList, ObjectId cPolyProjId, bool bDrawHatch, double dAreaSterro, double dAreaRiporto, Point3d cPDrawQuotaProj, ref List<string> cTxtExport)
        {
            // Entities drawn through AnpPromptMng go here first and reach the database only in the
            // AddEntitiesToDatabase call at the end. The left band and the bottom-right point go
            // straight into cEntitiesList.
            List<Entity> cTempEntList = new List<Entity>();
            // Minima distanza per cui disegnare distanza parziale
            double dTemp_MinDistfinche = (double)Properties.Settings.Default.g_dDistMinFinche;
            // Label height for the row captions, derived from the section font size plus 0.2 and
            // then scaled by ScaleX.
            double nFontSizePoint = (cProfile.Sections.FontSize + 0.2) * cProfile.Sections.ScaleX;
            // Crea i layer
            string sLayerSezioniProiez = AnpCommon.LayerSezioniProiez;
            ObjectId lIdLayer;
            // Each layer is created as visible. The projection, progressive-elevation and
            // difference layers take the colour from nColorProjIndex, while the others pass null.
            // lIdLayer is overwritten by every call.
            AnpLayerMng.Create(sLayerSezioniProiez, true, null, false, out lIdLayer);
            string sLayerSezioniBase = AnpCommon.LayerSezioniBase;
            AnpLayerMng.Create(sLayerSezioniBase, true, null, false, out lIdLayer);
            string sLayerSezioniProgrProiez = AnpCommon.LayerSezioniProgProiez;
            Color cLayerColorProj = Color.FromColorIndex(ColorMethod.ByColor, nColorProjIndex);
            AnpLayerMng.Create(sLayerSezioniProgrProiez, true, cLayerColorProj, false, out lIdLayer);
            string sLayerSezioniHQuot = AnpCommon.LayerSezioniQuot;
            AnpLayerMng.Create(sLayerSezioniHQuot, true, null, false, out lIdLayer);
            string sLayerSezioniProgrHQuot = AnpCommon.LayerSezioniProgQuot;
            AnpLayerMng.Create(sLayerSezioniProgrHQuot, true, cLayerColorProj, false, out lIdLayer);
            string sLayerSezioniHQuotDiff = AnpCommon.LayerSezioniDiffQuot;
            AnpLayerMng.Create(sLayerSezioniHQuotDiff, true, cLayerColorProj, false, out lIdLayer);
            string sLayerSezioniName = AnpCommon.LayerSezioniName;
            AnpLayerMng.Create(sLayerSezioniName, true, null, false, out lIdLayer);
            // Space factor
            double dSpaceFactor = dHeightFinche / 6.25;
            // Every spacing is a multiple of dSpaceFactor (dHeightFinche / 6.25), so dHeightFinche
            // 12.5 gives a factor of 2. dRiquadro, the half-length of the tick marks, equals that
            // factor.
            double dRiquadro = 1 * dSpaceFactor;
            double dQuotaYMin = cSection.QuotaRif;
            // Starts as 3.5 label heights. It is replaced below by the drawing-unit gap between
            // dQuotaMin and the reference elevation.
            double nFontSizeQuota = 3.5 * cProfile.Sections.ScaleX;
            // Creo fascia informativa a sx ------------------------------------------------------

            double dQuotaDraw = dQuotaMin - nFontSizeQuota * cProfile.Sections.ScaleYDraw;
            // Keeps the section's reference elevation unless it is zero or lies above dQuotaMin
            // minus one quota height converted to elevation units by ScaleYDraw.
            if (dQuotaYMin > dQuotaDraw || dQuotaYMin == 0)
            {
                dQuotaYMin = dQuotaMin - nFontSizeQuota * cProfile.Sections.ScaleYDraw;
                // A positive value is cut to its integer part, so 12.7 becomes 12.
                if (dQuotaYMin > 0)
                {
                    // Arrotondo a +1
                    double nDiff = dQuotaYMin - (int)dQuotaYMin;
                    dQuotaYMin -= nDiff;
                }
                else
                {
                    // A value of zero or below goes to the integer at or below it minus one: -3.2
                    // gives -3 - 1 = -4, and -3.0 also gives -4.
                    dQuotaYMin = Math.Ceiling(dQuotaYMin) - 1;
                }
            }
            // Converts the elevation gap to drawing units. For example, dQuotaMin 14, reference 12
            // and ScaleYDraw 0.1 give 20. This gap sets how far the base line sits below
            // nProfileYMin.
            nFontSizeQuota = (dQuotaMin - dQuotaYMin) / cProfile.Sections.ScaleYDraw;

            // Ciclo per accorpare distanze parziali troppo piccole
            double dQuotaYMin_AsseProj = dQuotaYMin;
            double dQuotaRif = dQuotaYMin;
            // Merging only runs when the minimum-distance setting is positive. The first point is
            // always kept.
            if (dTemp_MinDistfinche > 0)
            {
                List<Point3d> cTempPointSectList = new List<Point3d>();
                List<Point3d> cTempPointList = new List<Point3d>();
                List<double> cTempDistParzList = new List<double>();
                // Aggiungo primo punto
                cTempPointSectList.Add(cPointsSection[0]);
                cTempPointList.Add(cPointsList[0]);
                // Itero per ogni punto
                double nCumulatedDist = 0;
                // Distances accumulate until they reach the minimum, and the last point is kept
                // whatever the total. With a minimum of 1.0 and gaps 0.4, 0.3, 0.5, 2.0, points 0,
                // 3 and 4 remain, with distances 1.2 and 2.0.
                for (int i = 1; i < cPointsSection.Count; i++)
                {
                    Point3d pPGT_B = cPointsSection[i];
                    double nDistBetween = cDistParzList[i - 1];
                    // Cumulo distanza 
                    nCumulatedDist += nDistBetween;
                    // Se la distanza accumulata supera il minimo o sono all'ultimo elemento aggiungo punto B
                    if (nCumulatedDist >= dTemp_MinDistfinche || i == (cPointsSection.Count - 1))
                    {
                        cTempPointSectList.Add(pPGT_B);
                        cTempDistParzList.Add(nCumulatedDist);
                        cTempPointList.Add(cPointsList[i]);
                        // Resetto
                        nCumulatedDist = 0;
                    }
                }
                // Aggiorna liste
                cPointsSection = cTempPointSectList;
                // Only the local parameter variables are reassigned, so the caller's lists are
                // left unchanged.
                cDistParzList = cTempDistParzList;
                cPointsList = cTempPointList;
            }

            // Aggiungo linee di base
            double dYLine = nProfileYMin - nFontSizeQuota;
            // pLastVert holds the foot of the last vertical line drawn, so lines whose X is within
            // 0.05 of it are skipped. The last point is always drawn because nTotPoints then
            // equals the count.
            Point3d pLastVert = Point3d.Origin;
            int nTotPoints = 0;
            foreach (Point3d pPoint in cPointsSection)
            {
                Point3d pTempEnd = new Point3d(pPoint.X, dYLine, 0);
                nTotPoints += 1;
                // Non disegno le curve molto stratte
                if (Math.Abs(pTempEnd.X - pLastVert.X) > 0.05 || nTotPoints >= cPointsSection.Count)
                {
                    // Linea base
                    AnpPromptMng.AddLine(pPoint, pTempEnd, sLayerSezioniProiez, ref cTempEntList);
                    pLastVert = pTempEnd;
                }
            }

            // Informazioni --
            // Ricavo punto di partenza 
            Point3d pFirst = cPointsSection[0];
            // The table starts 17.5 space factors left of the first point, leaving room for the
            // row captions and the left band. It ends at the X of the last point.
            Point3d pStart = new Point3d(pFirst.X - 17.5 * dSpaceFactor, dYLine, 0);
            pFirst = cPointsSection[cPointsSection.Count - 1];
            Point3d pEnd = new Point3d(pFirst.X, dYLine, 0);
            AnpPromptMng.AddLine(pStart, pEnd, sLayerSezioniBase, ref cTempEntList);

            // Fascia informativa
            DrawSectionInfoLeft(cBlockId, csSectionName, sLayerSezioniName, sLayerSezioniHQuot, pStart, cProfile.Sections.ScaleX, cProfile.Sections.ScaleY, nFontSizePoint, dHeightFinche, dQuotaMin, dQuotaRif, nBordoYMax,
                bDrawHatch, dAreaSterro, dAreaRiporto, ref cEntitiesList);
            // The left border spans exactly the five rows below: 2.5 + 2.5 + 3.5 space factors
            // plus two rows of dHeightFinche.
            Point3d pDelimit = new Point3d(pStart.X, pStart.Y - (dSpaceFactor * 8.5 + (dHeightFinche * 2)), 0);
            AnpPromptMng.AddLine(pStart, pDelimit, sLayerSezioniHQuot, ref cTempEntList);
            // Picchetti
            string sTempText = ZenriTra.Properties.AnpCustomResource.lblPicchetti;
            // Each row caption comes from the resources unless the matching setting is non-empty.
            if (!string.IsNullOrEmpty(Properties.Settings.Default.g_csPicchetti))
            {
                sTempText = Properties.Settings.Default.g_csPicchetti;
            }
            // Moves both ends down by the row height before drawing its bottom line. Each caption
            // is centred vertically in its row.
            pStart = new Point3d(pStart.X, pStart.Y - dSpaceFactor * 2.5, 0);
            pEnd = new Point3d(pEnd.X, pEnd.Y - dSpaceFactor * 2.5, 0);
            AnpPromptMng.AddLine(pStart, pEnd, sLayerSezioniBase, ref cTempEntList);
            AnpPromptMng.AddText(sTempText, new Point3d(pStart.X + dSpaceFactor, pStart.Y + ((dSpaceFactor * 2.5) / 2 - nFontSizePoint / 2), 0), nFontSizePoint, sLayerSezioniBase, ref cTempEntList);
            // Testi picchetti
            int nPunto = 1;
            double nDistanzaParzialeSospesa = 0;
            // Numbers points from 1. The text sits dRiquadro above the row bottom, and its tick
            // runs two dRiquadro downward, crossing the bottom line. The tick is drawn even when
            // the number is not.
            for (int i = 0; i < cPointsSection.Count; i++)
            {
                Point3d pSectPoint = cPointsSection[i];
                // The first point has no previous point and is passed 9999 as its distance.
                double dDistParziale = 9999;
                if (i > 0)
                {
                    dDistParziale = cDistParzList[i - 1] / cProfile.Sections.ScaleXDraw;
                }
                Point3d pTestoPicchetto = new Point3d(pSectPoint.X, dYLine - (dSpaceFactor * 2.5) + dRiquadro, 0);
                // The distance to the previous point is converted to drawing units by ScaleXDraw.
                // When AddText returns false, that distance is carried and added to the next
                // point's distance. It is reset once a number is placed.
                if (AddText(nPunto, pTestoPicchetto, nFontSize, dDistParziale + nDistanzaParzialeSospesa, sLayerSezioniHQuot, ref cTempEntList))
                {
                    nDistanzaParzialeSospesa = 0;
                }
                else
                {
                    nDistanzaParzialeSospesa += dDistParziale;
                }
                // Lineetta
                AnpPromptMng.AddLine(pTestoPicchetto, new Point3d(pTestoPicchetto.X, pTestoPicchetto.Y - dRiquadro * 2, 0), sLayerSezioniHQuot, ref cTempEntList);
                nPunto++;
            }
            // Punti
            sTempText = ZenriTra.Properties.AnpCustomResource.lblPunti;
            if (!string.IsNullOrEmpty(Properties.Settings.Default.g_csPunti))
            {
                sTempText = Properties.Settings.Default.g_csPunti;
            }
            // The second row gets only its bottom line and caption, with no per-point text.
            pStart = new Point3d(pStart.X, pStart.Y - dSpaceFactor * 2.5, 0);
            pEnd = new Point3d(pEnd.X, pEnd.Y - dSpaceFactor * 2.5, 0);
            AnpPromptMng.AddLine(pStart, pEnd, sLayerSezioniBase, ref cTempEntList);
            AnpPromptMng.AddText(sTempText, new Point3d(pStart.X + dSpaceFactor, pStart.Y + ((dSpaceFactor * 2.5) / 2 - nFontSizePoint / 2), 0), nFontSizePoint, sLayerSezioniBase, ref cTempEntList);
            // Distanze parziali
            sTempText = ZenriTra.Properties.AnpCustomResource.lblDistParz;
            if (!string.IsNullOrEmpty(Properties.Settings.Default.g_csDistParz))
            {
                sTempText = Properties.Settings.Default.g_csDistParz;
            }
            // The partial-distance row is 3.5 space factors high, taller than the two rows above
            // it.
            pStart = new Point3d(pStart.X, pStart.Y - dSpaceFactor * 3.5, 0);
            pEnd = new Point3d(pEnd.X, pEnd.Y - dSpaceFactor * 3.5, 0);
            AnpPromptMng.AddLine(pStart, pEnd, sLayerSezioniBase, ref cTempEntList);
            AnpPromptMng.AddText(sTempText, new Point3d(pStart.X + dSpaceFactor, pStart.Y + (dSpaceFactor * 3.5) / 2 - nFontSizePoint / 2, 0), nFontSizePoint, sLayerSezioniBase, ref cTempEntList);
            // Testi
            for (int i = 1; i < cPointsSection.Count; i++)
            {
                // Each segment's text is anchored at the X of its left point on the row bottom.
                // AddText also receives the segment length in drawing units and the row height.
                Point3d pSectPointPrec = cPointsSection[i - 1];
                Point3d pSectPoint = cPointsSection[i];
                double dDistParziale = cDistParzList[i - 1];
                Point3d pTestoDistPar = new Point3d(pSectPointPrec.X, pStart.Y, 0);
                AddText(sLayerSezioniHQuot, dDistParziale, pTestoDistPar, nFontSize, dDistParziale / cProfile.Sections.ScaleXDraw, dSpaceFactor * 3.5, ref cTempEntList);
                // Lineetta
                AnpPromptMng.AddLine(new Point3d(pSectPoint.X, pStart.Y + dSpaceFactor * 3.5 + dRiquadro, 0), new Point3d(pSectPoint.X, pStart.Y - dRiquadro, 0), sLayerSezioniHQuot, ref cTempEntList);
                // Linea prima
                if (i == 1)
                {
                    // Ticks mark the right end of each segment, so the leftmost point gets its
                    // tick only on the first pass.
                    AnpPromptMng.AddLine(new Point3d(pSectPointPrec.X, pStart.Y + dSpaceFactor * 3.5 + dRiquadro, 0), new Point3d(pSectPointPrec.X, pStart.Y - dRiquadro, 0), sLayerSezioniHQuot, ref cTempEntList);
                }
            }
            // Quote progressive
            sTempText = ZenriTra.Properties.AnpCustomResource.lblDistProgr;
            if (!string.IsNullOrEmpty(Properties.Settings.Default.g_csDistProgr))
            {
                sTempText = Properties.Settings.Default.g_csDistProgr;
            }
            // The progressive-distance row has height dHeightFinche. nDistanzaParzialeOne is the
            // running total of partial distances.
            pStart = new Point3d(pStart.X, pStart.Y - dHeightFinche, 0);
            pEnd = new Point3d(pEnd.X, pEnd.Y - dHeightFinche, 0);
            AnpPromptMng.AddLine(pStart, pEnd, sLayerSezioniBase, ref cTempEntList);
            AnpPromptMng.AddText(sTempText, new Point3d(pStart.X + dSpaceFactor, pStart.Y + (dHeightFinche / 2 - nFontSizePoint / 2), 0), nFontSizePoint, sLayerSezioniBase, ref cTempEntList);
            // Testi
            double nDistanzaParzialeOne = 0;
            // This resets the carried drawing-unit distance left over from the point-number row.
            nDistanzaParzialeSospesa = 0;
            for (int i = 1; i < cPointsSection.Count; i++)
            {
                Point3d pSectPointPrec = cPointsSection[i - 1];
                Point3d pSectPoint = cPointsSection[i];
                double dDistParziale = cDistParzList[i - 1];
                nDistanzaParzialeOne += dDistParziale;
                // Testo distanza parziale Y = 0 per primo
                if (pSectPoint != cPointAsse || i == cPointsSection.Count - 1)
                {
                    // A point equal to cPointAsse gets no text and no tick unless it is the last
                    // point. Its distance still counts in the running total. Text is offset half a
                    // font height right of the point.
                    Point3d pTestoDist = new Point3d(pSectPoint.X + nFontSize / 2, pStart.Y + dRiquadro, 0);
                    if (AddVertText(nDistanzaParzialeOne, pTestoDist, nFontSize, (nDistanzaParzialeSospesa + dDistParziale) / cProfile.Sections.ScaleXDraw, ref cTempEntList, sLayerSezioniHQuot))
                    {
                        nDistanzaParzialeSospesa = 0;
                    }
                    else
                    {
                        nDistanzaParzialeSospesa += dDistParziale;
                    }
                    AnpPromptMng.AddLine(new Point3d(pSectPoint.X, pStart.Y - dRiquadro, 0), new Point3d(pSectPoint.X, pStart.Y + dRiquadro, 0), sLayerSezioniHQuot, ref cTempEntList);
                    // Linea prima
                    if (i == 1)
                    {
                        // The leftmost point is labelled 0 directly through AddVerticalText,
                        // without the carry check.
                        pTestoDist = new Point3d(pSectPointPrec.X + nFontSize / 2, pStart.Y + dRiquadro, 0);
                        AnpPromptMng.AddVerticalText(0, pTestoDist, nFontSize, sLayerSezioniHQuot, ref cTempEntList);
                        AnpPromptMng.AddLine(new Point3d(pSectPointPrec.X, pStart.Y - dRiquadro, 0), new Point3d(pSectPointPrec.X, pStart.Y + dRiquadro, 0), sLayerSezioniHQuot, ref cTempEntList);
                    }
                }
            }
            // Quote terreno
            sTempText = ZenriTra.Properties.AnpCustomResource.lblQuoteTerreno;
            if (!string.IsNullOrEmpty(Properties.Settings.Default.g_csQuoteT))
            {
                sTempText = Properties.Settings.Default.g_csQuoteT;
            }
            // The ground-elevation row, also dHeightFinche high, shows the Z of each point from
            // cPointsList.
            pStart = new Point3d(pStart.X, pStart.Y - dHeightFinche, 0);
            pEnd = new Point3d(pEnd.X, pEnd.Y - dHeightFinche, 0);
            AnpPromptMng.AddLine(pStart, pEnd, sLayerSezioniBase, ref cTempEntList);
            AnpPromptMng.AddText(sTempText, new Point3d(pStart.X + dSpaceFactor, pStart.Y + (dHeightFinche / 2 - nFontSizePoint / 2), 0), nFontSizePoint, sLayerSezioniBase, ref cTempEntList);
            // Testi
            double nDistanzaSospesa = 0;
            // nDistAcc is the running distance in data units and is used only for the export line.
            double nDistAcc = 0;
            for (int i = 0; i < cPointsSection.Count; i++)
            {
                double dDistParziale = 9999;
                if (i > 0)
                {
                    dDistParziale = cDistParzList[i - 1];
                    nDistAcc += dDistParziale;
                }
                // The carried distance adds 9999 unscaled for the first point and drawing-unit
                // distances after that. It resets only when AddVertText places the elevation.
                nDistanzaSospesa += i > 0 ? dDistParziale / cProfile.Sections.ScaleXDraw : dDistParziale;

                Point3d pSectPoint = cPointsSection[i];
                Point3d pPoint = cPointsList[i];
                Point3d pTestoQuota = new Point3d(pSectPoint.X + nFontSize / 2, pStart.Y + dRiquadro * 1.5, 0);
                // Writes one line per point as number;distance;elevation, for example
                // "3;12.50;104.27". The "n2" format uses the current culture's separators.
                cTxtExport.Add($"{(i + 1)};{nDistAcc.ToString("n2")};{pPoint.Z.ToString("n2")}");
                if (AddVertText(pPoint.Z, pTestoQuota, nFontSize, nDistanzaSospesa, ref cTempEntList, sLayerSezioniHQuot))
                {
                    nDistanzaSospesa = 0;
                }
                // Lineetta
                AnpPromptMng.AddLine(new Point3d(pSectPoint.X, pStart.Y - dRiquadro, 0), new Point3d(pSectPoint.X, pStart.Y + dRiquadro, 0), sLayerSezioniHQuot, ref cTempEntList);
                // Se è il primo corrisponde al mio Y minimo
                if (i == 0)
                {
                    // The first ground elevation is later passed to DrawFincheProj.
                    dQuotaYMin_AsseProj = pPoint.Z;
                }
            }
            // Punto estremità sx e dx
            Point3d pStartPoint = cPointsSection[0];
            Point3d pEndPoint = cPointsSection[cPointsSection.Count - 1];

            // Disegno quote progetto
            if (cPointsProjList.Count > 0)
            {
                // Difference labels need both a minimum spacing along X and a minimum absolute
                // elevation difference, each read from settings.
                double dProjDiffQuote = (double)Settings.Default.g_diffQuoteProj;
                double dProjDist = (double)Settings.Default.g_nDistQuotaProj;
                // The distance starts at 9999, so the first project point can be labelled. After
                // that, the absolute X gaps between project points accumulate.
                double dTempDist = 9999;
                for (int i = 0; i < cPointsProjList.Count; i++)
                {
                    Point3d pPointProj = cPointsProjList[i];
                    if (i > 0)
                    {
                        // Cumlo le distante
                        dTempDist = dTempDist + Math.Abs(cPointsProjList[i - 1].X - cPointsProjList[i].X);
                    }
                    // Lo inserisco distanza
                    if (dTempDist >= dProjDist)
                    {
                        // The three points share pPointProj.X, so the plane is the vertical plane
                        // at that X. It is cut against the section points between Y ± 1000.
                        Plane planeFormazione = new Plane(new Point3d(pPointProj.X, pPointProj.Y + 1000, pPointProj.Z), new Point3d(pPointProj.X, pPointProj.Y - 1000, pPointProj.Z), new Point3d(pPointProj.X, pPointProj.Y - 1000, pPointProj.Z + 10));
                        AnpPolylineMng.GetIntersectPoints(cPointsSection, planeFormazione, new Point3d(pPointProj.X, pPointProj.Y + 1000, pPointProj.Z), new Point3d(pPointProj.X, pPointProj.Y - 1000, pPointProj.Z), out List<Point3d> cPointsIntersection);
                        if (cPointsIntersection.Count > 0)
                        {
                            Point3d pFirstIntersection = cPointsIntersection[0];
                            // The vertical drawing offset is multiplied by ScaleYDraw, the inverse
                            // of the conversion used for nFontSizeQuota. Positive means the
                            // project point lies above the ground.
                            double dDiffElev = pPointProj.Y - pFirstIntersection.Y;
                            dDiffElev *= cProfile.Sections.ScaleYDraw;
                            if (Math.Abs(dDiffElev) >= dProjDiffQuote)
                            {
                                double nTempPointQuotaY = pPointProj.Y + (0.5 * dSpaceFactor);
                                bool bPrintQuota = true;
                                // When cPDrawQuotaProj is set, labels whose X falls strictly
                                // inside the 5-space-factor span to its right are suppressed.
                                if (cPDrawQuotaProj != Point3d.Origin)
                                {
                                    if (pPointProj.X > cPDrawQuotaProj.X && pPointProj.X < (cPDrawQuotaProj.X + (5 * dSpaceFactor)))
                                    {
                                        bPrintQuota = false;
                                    }
                                }
                                if (bPrintQuota)
                                {
                                    // Formato quota differenziale
                                    if (dDiffElev < 0)
                                    {
                                        // The label goes half a space factor above whichever of
                                        // the project point and the ground intersection is higher.
                                        nTempPointQuotaY = cPointsIntersection[0].Y + (0.5 * dSpaceFactor);
                                    }
                                    // The difference is rounded to three decimals, then formatted
                                    // with g_nNumCifre decimals and prefixed with the
                                    // g_csDiffQuota setting.
                                    string sDiffQuota = Properties.Settings.Default.g_csDiffQuota + Math.Round(dDiffElev, 3).ToString("n" + Properties.Settings.Default.g_nNumCifre);
                                    AddVertText(sDiffQuota, new Point3d(pPointProj.X, nTempPointQuotaY, pPointProj.Z), nFontSize, dTempDist, ref cTempEntList, sLayerSezioniHQuotDiff);
                                    // The spacing resets only when a label is drawn, so a skipped
                                    // point leaves the next point still eligible.
                                    dTempDist = 0;
                                }
                            }
                        }
                    }
                }
                // Draws the project rows below the ground row. pStart and pEnd go by reference,
                // and the bottom-right point and nBordoXMax below use whatever values they hold
                // afterwards.
                DrawFincheProj(sLayerSezioniProgrHQuot, sLayerSezioniProgrProiez, dQuotaYMin_AsseProj, dYLine, cPointsProjList, nFontSizePoint, nFontSize, dHeightFinche, dRiquadro, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw, nColorProjIndex, pStartPoint, pEndPoint, ref pStart, ref pEnd, ref cTempEntList, true, ref cTxtExport);
            }
            // Stampo anche i sub
            List<ObjectId> cTempIdList = new List<ObjectId>();
            // The handle of cBlockId is compared as a string with each sub-assembly polyline's
            // ANP_SECTION_SECTION XData to find the ones belonging to this section.
            AnpLayerMng.GetEntIdArrayFromLayer(AnpCommon.LayerSubAssembly, "LWPOLYLINE,POLYLINE", out ObjectId[] cTempArray);
            cTempIdList.AddRange(cTempArray);
            AnpPromptMng.GetHandleByObjectId(cBlockId, out long nKeyValueBlock);
            int nTempNumSub = cTempIdList.Count;
            bool bTempPrintFinchette = true;
            // Walks the polylines from the end of the list and skips the project polyline itself.
            for (int i = nTempNumSub - 1; i >= 0; i--)
            {
                ObjectId cTempId = cTempIdList[i];
                // A matching polyline is drawn when it has no ANP_SECTION_SECTIONDF XData, or when
                // that value is non-empty and not "0". It also needs more than one point.
                if (Program.AnpDocument.Database.GetXData(cTempId, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", out string sTempValue) && cTempId != cPolyProjId)
                {
                    // Controllo che il secondo codice della sezione del sublivello sia uguale al codice della sezione
                    if (nKeyValueBlock.ToString() == sTempValue)
                    {
                        // Controllo che non si debbano stampare le finchette di questo sublevel
                        if (!Program.AnpDocument.Database.GetXData(cTempId, AnpCommon.AppXDataName, "ANP_SECTION_SECTIONDF", out sTempValue) || (!string.IsNullOrEmpty(sTempValue) && sTempValue != "0"))
                        {
                            List<Point3d> cPointProjList = AnpPolylineMng.GetPoints3DFromPolyline(cTempId);
                            if (cPointProjList.Count > 1)
                            {
                                // Disegno le finchette
                                Point3d cTempPointDown = new Point3d(pStart.X, pStart.Y, 0);
                                // Copies of pStart and pEnd are passed, so every sub-assembly
                                // starts from the same position and the shared ends stay
                                // unchanged.
                                Point3d cTempPointUp = new Point3d(pEnd.X, pEnd.Y, 0);
                                DrawFincheProj(sLayerSezioniProgrHQuot, sLayerSezioniProgrProiez, dQuotaYMin_AsseProj, dYLine, cPointProjList, nFontSizePoint, nFontSize, dHeightFinche, dRiquadro, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw, nColorProjIndex, pStartPoint, pEndPoint, ref cTempPointDown, ref cTempPointUp, ref cTempEntList, bTempPrintFinchette, ref cTxtExport);
                                // Only the first sub-assembly drawn gets true for the last
                                // argument; every later one gets false.
                                bTempPrintFinchette = false;
                            }
                        }
                    }
                }
            }

            // Stampo un punto per l'estremità in basso a dx
            AcadEntity entPoint = SavePoint(csLayer, cBlockId, pEnd, "ANP_SECTION_SECTPNTBRIGHTBOTTOM");
            // The bottom-right marker is saved at pEnd under the ANP_SECTION_SECTPNTBRIGHTBOTTOM
            // key and added to cEntitiesList directly.
            cEntitiesList.Add(entPoint);
            // Aggiungo lista entità a quella maggiore
            AnpPromptMng.AddEntitiesToDatabase(cTempEntList, ref cEntitiesList);
            // The right edge reported back is pEnd.X. The row steps never change it; only the
            // reference in DrawFincheProj could.
            nBordoXMax = pEnd.X;
            // A blank line separates this section's export lines from those of the next section.
            cTxtExport.Add($" ");
        }

    }
}
