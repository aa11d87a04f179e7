/*
 * Draws the bands under a longitudinal profile drawing and holds the small text helpers they use.
 * The terrain elevation band puts a vertical elevation label at each profile point and a tick on
 * the band line. The hectometre band puts alternating filled and outlined stripes along the
 * profile, each 100 units long, and numbers them 1 to 10 in a repeating cycle. Each band method
 * moves the shared cPointH1/cPointH2 pair down by its own height, so calling the band methods one
 * after another stacks the bands. Every entity drawn is appended to cEntitiesList. The text
 * helpers draw only when the text fits the given length. They return 0 when they draw and
 * otherwise return the length, so the caller can add that length to the next gap.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.BoundaryRepresentation;

namespace ZenriTra
{
    public partial class AnpProfileMng
    {
        #region Private methods
        /// <summary>
        /// Draws the terrain elevation band inside the given database transaction. Points whose
        /// name starts with "v" are drawn on csLayerVertici and all other points on csLayerQuot.
        /// The Z of each point's ProfileSectPoint is used as its label value.
        /// </summary>
        private void DrawFincaQuoteTerrenoOneTr(Database cDb, Transaction ta, List<AnpPoint> cPointsProfile, List<double> cDistParzList, double dHeightFinche, double dFattScFinche, double dFontSize, double dFontFinche, double dHeightSeg, string csLayerBase, string csLayerQuot, string csLayerVertici, ref Point3d cPointH1, ref Point3d cPointH2, ref List<AcadEntity> cEntitiesList, bool bIsProfileEvvanix = false)
        {
            var sQuotaTerreno = Properties.AnpCustomResource.lblQuoteTerreno;
            // A non-empty setting replaces the resource label; bIsProfileEvvanix only changes its
            // case.
            if (!string.IsNullOrEmpty(Settings.Default.g_csQuoteT))
            {
                sQuotaTerreno = Settings.Default.g_csQuoteT;
            }
            if (bIsProfileEvvanix)
            {
                sQuotaTerreno = sQuotaTerreno.ToUpper();
            }

            // Disegno riquadro per linea con quote terreno
            cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - dHeightFinche, 0);
            // Both band corners are ref parameters, so the caller gets them back lowered by
            // dHeightFinche, ready for the next band.
            cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - dHeightFinche, 0);
            AcadLine cLine = AnpPromptMng.DrawLineOneTr(cDb, ta, cPointH1, cPointH2, csLayerBase); cEntitiesList.Add(cLine as AcadEntity);
            // The label starts 2 * dFattScFinche right of the band's left edge and is centred
            // vertically in the band by half the font size.
            AcadText cText = AnpPromptMng.DrawTextOneTr(cDb, ta, sQuotaTerreno, new Point3d(cPointH1.X + 2 * dFattScFinche, cPointH1.Y + dHeightFinche / 2 - dFontSize / 2, 0), dFontFinche, csLayerBase, 0);
            cEntitiesList.Add(cText as AcadEntity);
            // Unused room carried from points whose labels were skipped, the last label drawn
            // (used for overlap checks), and whether the previous point was a drawn vertex.
            double nQuotRemainLength = 0;
            AcadText cLastText = null;
            bool bCheckVertSec = false;
            for (int i = 0; i < cPointsProfile.Count; i++)
            {
                string sLayerToDraw = csLayerQuot;
                // The first point has no previous gap, so 9999 makes its label always fit.
                double nDistLastPoint = 9999;
                if (i > 0)
                {
                    nDistLastPoint = cDistParzList[i - 1];
                }
                Point3d cPointTerr = cPointsProfile[i].Point;
                Point3d cPointSec = cPointsProfile[i].ProfileSectPoint;
                // Labels sit half a font size right of the point's X and one scale unit above the
                // lowered band line.
                Point3d cPointBaseQuo = new Point3d(cPointTerr.X + dFontSize / 2, cPointH1.Y + 1 * dFattScFinche, 0);
                // Only the first of two consecutive "v" points gets a forced vertex label. The
                // second one goes through the fit test like any other point.
                if (cPointsProfile[i].Name.StartsWith("v") && !bCheckVertSec)
                {
                    //Vertice -> sezione
                    AcadText cTextQuo = AnpPromptMng.DrawVertTextOneTr(cDb, ta, cPointSec.Z, cPointBaseQuo, dFontSize, csLayerVertici); cEntitiesList.Add(cTextQuo as AcadEntity);
                    // If the vertex label crosses the previous label, the previous one is deleted
                    // so the vertex elevation stays readable.
                    if (cLastText != null && ((double[])cTextQuo.IntersectWith(cLastText, AcExtendOption.acExtendBoth)).Length != 0)
                    {
                        AnpPromptMng.DeleteEntityOneTr(ta, new ObjectId(new IntPtr(cLastText.ObjectID)));
                    }
                    cLastText = cTextQuo;
                    nQuotRemainLength = 0;
                    bCheckVertSec = true;
                    // The tick drawn below for this point also goes on the vertex layer.
                    sLayerToDraw = csLayerVertici;
                }
                else
                {
                    //Par.
                    double nQuotRemainLengthNew = DrawVertTextOneTr(cDb, ta, cPointSec.Z, cPointBaseQuo, dFontSize, nDistLastPoint + nQuotRemainLength, ref cEntitiesList, sLayerToDraw);
                    // A zero result means a label was drawn, so it becomes the reference for later
                    // overlap checks. Otherwise the room is accumulated. For example, with font
                    // size 2 and gaps 1.5 then 1.0, the first label is skipped (1.5 < 2) and the
                    // second gets 2.5, so it is drawn.
                    if (nQuotRemainLengthNew == 0)
                    {
                        nQuotRemainLength = 0;
                        cLastText = cEntitiesList[cEntitiesList.Count - 1] as AcadText;
                    }
                    else
                    {
                        nQuotRemainLength = nQuotRemainLengthNew;
                    }
                    bCheckVertSec = false;
                }
                // Tick at the terrain X, spanning dHeightSeg above and below the band line.
                cLine = AnpPromptMng.DrawLineOneTr(cDb, ta, new Point3d(cPointTerr.X, cPointH1.Y - dHeightSeg, 0), new Point3d(cPointTerr.X, cPointH1.Y + dHeightSeg, 0), sLayerToDraw); cEntitiesList.Add(cLine as AcadEntity);
            }
        }

        /// <summary>
        /// Draws the hectometre band without an explicit transaction. It uses the AnpPromptMng
        /// calls that take no database or transaction, and its logic matches
        /// DrawFincaDistEttometricheOneTr.
        /// </summary>
        private void DrawFincaDistEttometriche(List<AnpPoint> cPointsProfile, double dSclaeX, List<double> cDistParzList, double dHeightFinche, double dFattScFinche, double dFontSize, double dFontFinche, double dHeightSeg, string csLayerBase, string csLayerQuot, ref Point3d cPointH1, ref Point3d cPointH2, ref List<AcadEntity> cEntitiesList, bool bDistGroup = false)
        {

            string sText = Properties.AnpCustomResource.msgDistanceHect;
            // The passed band height is overridden, so this band is always 7 scale units tall.
            dHeightFinche = 7 * dFattScFinche;
            // Disegno riquadro per linea ettometrica
            cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - dHeightFinche, 0);
            cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - dHeightFinche, 0);
            AcadLine cLine = AnpPromptMng.DrawLine(cPointH1, cPointH2, csLayerBase); cEntitiesList.Add(cLine as AcadEntity);
            double nDistAdd = 0;
            if (bDistGroup)
            {
                //Hectometre line - Vertical
                sText = Properties.AnpCustomResource.msgHectometres;
                // In grouped mode a divider is drawn 9 font units in from the left and another at
                // the right end. The label is then shifted 8.7 font units right.
                nDistAdd = 9 * dFontFinche;
                cLine = AnpPromptMng.DrawLine(new Point3d(cPointH1.X + nDistAdd, cPointH1.Y, 0), new Point3d(cPointH1.X + nDistAdd, cPointH1.Y + 7 * dFattScFinche, 0), csLayerBase); cEntitiesList.Add(cLine as AcadEntity);
                cLine = AnpPromptMng.DrawLine(new Point3d(cPointH2.X, cPointH2.Y, 0), new Point3d(cPointH2.X, cPointH2.Y + 7 * dFattScFinche, 0), csLayerBase); cEntitiesList.Add(cLine as AcadEntity);
                nDistAdd = 8.7 * dFontFinche;
            }
            //Hectometre line - Name
            AcadText cText = AnpPromptMng.DrawText(sText, new Point3d(cPointH1.X + 2 * dFattScFinche + nDistAdd, cPointH1.Y + dHeightFinche / 2 - dFontSize / 2, 0), dFontFinche, csLayerBase);
            cEntitiesList.Add(cText as AcadEntity);

            //Total profile length
            double nDistProfileTot = 0;
            foreach (double nItem in cDistParzList)
            {
                // Partial distances are divided by dSclaeX, the same factor used for the 100 unit
                // stripe length, so both are in the same drawing units.
                nDistProfileTot += nItem / dSclaeX;
            }

            //Hectometre line
            double nDistLimit100 = 100 / dSclaeX;
            // nDistLimit100 is the cumulative end of the current stripe and nDistProgTemp is one
            // stripe's length. Stripes start at the X of the first profile point, so an empty
            // point list fails here.
            double nDistProgTemp = 100 / dSclaeX;
            double nStartPx = cPointsProfile[0].Point.X;
            var bisFirstPl = true;

            // Stripe height in scale units, measured down from mid-band. It is also added unscaled
            // to the number's Y.
            double nDistFromLastChange = 0.8;
            // Labels run 1..10: at 10 the counter is set to 0 and then incremented back to 1.
            int hecCount = 1;
            while (true)
            {
                double nStartPy = cPointH1.Y + dHeightFinche / 2;
                double nEndPy = nStartPy - (nDistFromLastChange) * dFattScFinche;

                double nDistPEnd1 = nStartPx;
                double nDistPEnd2 = nStartPx + nDistProgTemp;
                bool bisEnded = false;

                if (nDistProfileTot <= nDistLimit100)
                {
                    //Last Section
                    double nDistPEnd3 = nDistProfileTot - (nDistLimit100 - nDistProgTemp);
                    // The last stripe is cut to the remaining length. For example, with total 250
                    // and stripe 100, the third pass has limit 300, so its width is 250 - (300 -
                    // 100) = 50. The stripes are therefore 0-100, 100-200 and 200-250, labelled
                    // "1" and "2".
                    nDistPEnd2 = nStartPx + nDistPEnd3;
                    bisEnded = true;
                }

                //Fill color alternately, starting with the first one
                var cPolyGon1 = AnpPromptMng.DrawPolyline(new List<Point2d>
                {
                    new Point2d(nDistPEnd1, nStartPy),
                    new Point2d(nDistPEnd2, nStartPy),
                    new Point2d(nDistPEnd2, nEndPy),
                    new Point2d(nDistPEnd1, nEndPy) }, csLayerBase, false);
                cPolyGon1.Closed = true;
                var cPolyGonId1 = new ObjectId(new IntPtr(cPolyGon1.ObjectID));
                // Odd stripes become a hatch built from the temporary polyline, which is then
                // deleted. Even stripes keep the polyline as an outline.
                if (bisFirstPl)
                {
                    var cHatch1 = AnpPromptMng.DrawHatch(cPolyGonId1, csLayerBase, true, false);
                    cEntitiesList.Add(cHatch1 as AcadEntity);
                    // Only the hatch stays in the list; the boundary polyline is removed from the
                    // drawing.
                    AnpPromptMng.DeleteEntity(cPolyGonId1);
                }
                if (!bisFirstPl)
                {
                    cEntitiesList.Add(cPolyGon1 as AcadEntity);
                }
                if (bisEnded)
                {
                    break;
                }
                // The last stripe gets no number, so the profile end is never labelled.
                var cText1 = AnpPromptMng.DrawText(hecCount.ToString(), new Point3d(nDistPEnd2, nStartPy + nDistFromLastChange + 0.5 * dFattScFinche, 0), dFontSize, csLayerBase);
                cEntitiesList.Add(cText1 as AcadEntity);
                if (hecCount == 10)
                {
                    hecCount = 0;
                }
                nDistLimit100 += nDistProgTemp;
                bisFirstPl = !bisFirstPl;

                nStartPx += nDistProgTemp;
                ++hecCount;
            }
        }

        /// <summary>
        /// Transaction-bound copy of DrawFincaDistEttometriche with the same stripe, hatch and
        /// numbering rules. Lines, text and the hatch are created through cDb and ta.
        /// </summary>
        private void DrawFincaDistEttometricheOneTr(Database cDb, Transaction ta, List<AnpPoint> cPointsProfile, double dSclaeX, List<double> cDistParzList, double dHeightFinche, double dFattScFinche, double dFontSize, double dFontFinche, double dHeightSeg, string csLayerBase, string csLayerQuot, ref Point3d cPointH1, ref Point3d cPointH2, ref List<AcadEntity> cEntitiesList, bool bDistGroup = false)
        {

            string sText = Properties.AnpCustomResource.msgDistanceHect;
            // Same fixed 7 unit band height as the non-transaction version, whatever height is
            // passed in.
            dHeightFinche = 7 * dFattScFinche;
            // Disegno riquadro per linea ettometrica
            cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - dHeightFinche, 0);
            cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - dHeightFinche, 0);
            AcadLine cLine = AnpPromptMng.DrawLineOneTr(cDb, ta, cPointH1, cPointH2, csLayerBase); cEntitiesList.Add(cLine as AcadEntity);
            double nDistAdd = 0;
            if (bDistGroup)
            {
                //Hectometre line - Vertical
                sText = Properties.AnpCustomResource.msgHectometres;
                nDistAdd = 9 * dFontFinche;
                cLine = AnpPromptMng.DrawLineOneTr(cDb, ta, new Point3d(cPointH1.X + nDistAdd, cPointH1.Y, 0), new Point3d(cPointH1.X + nDistAdd, cPointH1.Y + 7 * dFattScFinche, 0), csLayerBase); cEntitiesList.Add(cLine as AcadEntity);
                cLine = AnpPromptMng.DrawLineOneTr(cDb, ta, new Point3d(cPointH2.X, cPointH2.Y, 0), new Point3d(cPointH2.X, cPointH2.Y + 7 * dFattScFinche, 0), csLayerBase); cEntitiesList.Add(cLine as AcadEntity);
                nDistAdd = 8.7 * dFontFinche;
            }
            //Hectometre line - Name
            AcadText cText = AnpPromptMng.DrawTextOneTr(cDb, ta, sText, new Point3d(cPointH1.X + 2 * dFattScFinche + nDistAdd, cPointH1.Y + dHeightFinche / 2 - dFontSize / 2, 0), dFontFinche, csLayerBase, 0);
            cEntitiesList.Add(cText as AcadEntity);

            //Total profile length
            double nDistProfileTot = 0;
            foreach (double nItem in cDistParzList)
            {
                nDistProfileTot += nItem / dSclaeX;
            }

            //Hectometre line
            double nDistLimit100 = 100 / dSclaeX;
            double nDistProgTemp = 100 / dSclaeX;
            double nStartPx = cPointsProfile[0].Point.X;
            var bisFirstPl = true;

            double nDistFromLastChange = 0.8;
            int hecCount = 1;
            while (true)
            {
                double nStartPy = cPointH1.Y + dHeightFinche / 2;
                double nEndPy = nStartPy - (nDistFromLastChange) * dFattScFinche;

                double nDistPEnd1 = nStartPx;
                double nDistPEnd2 = nStartPx + nDistProgTemp;
                bool bisEnded = false;

                if (nDistProfileTot <= nDistLimit100)
                {
                    //Last Section
                    double nDistPEnd3 = nDistProfileTot - (nDistLimit100 - nDistProgTemp);
                    nDistPEnd2 = nStartPx + nDistPEnd3;
                    bisEnded = true;
                }

                //Fill color alternately, starting with the first one
                var cPolyGon1 = AnpPromptMng.DrawPolylineOneTr(new List<Point2d>
                {
                    new Point2d(nDistPEnd1, nStartPy),
                    new Point2d(nDistPEnd2, nStartPy),
                    new Point2d(nDistPEnd2, nEndPy),
                    new Point2d(nDistPEnd1, nEndPy) }, csLayerBase, false);
                cPolyGon1.Closed = true;
                var cPolyGonId1 = new ObjectId(new IntPtr(cPolyGon1.ObjectID));
                if (bisFirstPl)
                {
                    // The hatch is created in the same transaction before its boundary polyline is
                    // deleted there.
                    var cHatch1 = AnpPromptMng.DrawHatchOneTr(cDb, ta, cPolyGonId1, csLayerBase, true, false);
                    cEntitiesList.Add(cHatch1 as AcadEntity);
                    AnpPromptMng.DeleteEntityOneTr(ta, cPolyGonId1);
                }
                if (!bisFirstPl)
                {
                    cEntitiesList.Add(cPolyGon1 as AcadEntity);
                }
                if (bisEnded)
                {
                    break;
                }
                // Each stripe except the last is numbered at its right end, cycling 1..10.
                var cText1 = AnpPromptMng.DrawTextOneTr(cDb, ta, hecCount.ToString(), new Point3d(nDistPEnd2, nStartPy + nDistFromLastChange + 0.5 * dFattScFinche, 0), dFontSize, csLayerBase, 0);
                cEntitiesList.Add(cText1 as AcadEntity);
                if (hecCount == 10)
                {
                    hecCount = 0;
                }
                nDistLimit100 += nDistProgTemp;
                bisFirstPl = !bisFirstPl;

                nStartPx += nDistProgTemp;
                ++hecCount;
            }
        }

        /// <summary>
        /// Collects the section points of MODELPOINT and NONE points only and passes them to
        /// AnpUtil.GetQuotaMin. Points of other types have no effect on the result.
        /// </summary>
        private static double GetQuotaMin(List<AnpPoint> cPointsProfile)
        {
            var pointsqueue = new List<Point3d>();
            foreach (AnpPoint cPoint in cPointsProfile)
            {
                if (cPoint.PointType == AnpPointType.MODELPOINT || cPoint.PointType == AnpPointType.NONE)
                {
                    pointsqueue.Add(cPoint.ProfileSectPoint);
                }
            }
            return AnpUtil.GetQuotaMin(pointsqueue);
        }

        /// <summary>
        /// Fits a text into a cell nLength wide and nHeight tall. If every character fits side by
        /// side, the text is drawn horizontally. If only one character's height fits, it is drawn
        /// vertically. Otherwise nothing is drawn and nLength is returned.
        /// </summary>
        private double DrawText(string csTextValue, Point3d cPointDraw, double nFontSize, double nLength, double nHeight, ref List<AcadEntity> cEntitiesList, string csLayer, double dFattScFinche)
        {
            int nCount = csTextValue.Length;
            if (nFontSize * nCount <= nLength)
            {
                // Horizontal placement: offset by half the cell minus two font sizes, and centred
                // in height. For example, font 2 and length 15 for "12.345" (needs 12) gives X +
                // 3.5.
                double nNewX = cPointDraw.X + nLength / 2 - nFontSize * 2;
                double nNewY = cPointDraw.Y + nHeight / 2 - nFontSize / 2;
                cPointDraw = new Point3d(nNewX, nNewY, cPointDraw.Z);
                AcadText cText = AnpPromptMng.DrawText(csTextValue, cPointDraw, nFontSize, csLayer);
                cEntitiesList.Add(cText as AcadEntity);
                return 0;
            }
            else if (nFontSize <= nLength)
            {
                // Vertical placement: just right of the cell centre, one scale unit above the
                // base. With font 2 and length 8, X + 5 is used.
                double nNewX = cPointDraw.X + nLength / 2 + nFontSize / 2;
                double nNewY = cPointDraw.Y + 1 * dFattScFinche;
                cPointDraw = new Point3d(nNewX, nNewY, cPointDraw.Z);
                AcadText cText = AnpPromptMng.DrawVertText(csTextValue, cPointDraw, nFontSize, csLayer, -1);
                cEntitiesList.Add(cText as AcadEntity);
                return 0;
            }
            // Returning the unused length lets the caller add it to the next cell.
            return nLength;
        }

        private double DrawTextOneTr(Database cDb, Transaction ta, string csTextValue, Point3d cPointDraw, double nFontSize, double nLength, double nHeight, ref List<AcadEntity> cEntitiesList, string csLayer, double dFattScFinche)
        {
            int nCount = csTextValue.Length;
            if (nFontSize * nCount <= nLength)
            {
                double nNewX = cPointDraw.X + nLength / 2 - nFontSize * 2;
                double nNewY = cPointDraw.Y + nHeight / 2 - nFontSize / 2;
                cPointDraw = new Point3d(nNewX, nNewY, cPointDraw.Z);
                AcadText cText = AnpPromptMng.DrawTextOneTr(cDb, ta, csTextValue, cPointDraw, nFontSize, csLayer, 0);
                cEntitiesList.Add(cText as AcadEntity);
                return 0;
            }
            else if (nFontSize <= nLength)
            {
                double nNewX = cPointDraw.X + nLength / 2 + nFontSize / 2;
                double nNewY = cPointDraw.Y + 1 * dFattScFinche;
                cPointDraw = new Point3d(nNewX, nNewY, cPointDraw.Z);
                AcadText cText = AnpPromptMng.DrawVertTextOneTr(cDb, ta, csTextValue, cPointDraw, nFontSize, csLayer, -1);
                cEntitiesList.Add(cText as AcadEntity);
                return 0;
            }
            return nLength;
        }

        /// <summary>
        /// Formats the number and then applies the horizontal/vertical fit rules of the string
        /// overload.
        /// </summary>
        private double DrawText(double nValue, Point3d cPointDraw, double nFontSize, double nLength, double nHeight, ref List<AcadEntity> cEntitiesList, string csLayer, double dFattScFinche)
        {
            int nNumCifre = Settings.Default.g_nNumCifre;
            // Rounds to 3 decimals, then formats with g_nNumCifre decimals using the "n" format.
            // Group separators and the decimal mark depend on the current culture, so 1234.5 with
            // 2 digits gives "1,234.50" under en-US.
            string sTextCount = Math.Round(nValue, 3).ToString("n" + nNumCifre);
            return DrawText(sTextCount, cPointDraw, nFontSize, nLength, nHeight, ref cEntitiesList, csLayer, dFattScFinche);
        }

        private double DrawTextOneTr(Database cDb, Transaction ta, double nValue, Point3d cPointDraw, double nFontSize, double nLength, double nHeight, ref List<AcadEntity> cEntitiesList, string csLayer, double dFattScFinche)
        {
            int nNumCifre = Settings.Default.g_nNumCifre;
            string sTextCount = Math.Round(nValue, 3).ToString("n" + nNumCifre);
            return DrawTextOneTr(cDb, ta, sTextCount, cPointDraw, nFontSize, nLength, nHeight, ref cEntitiesList, csLayer, dFattScFinche);
        }

        /// <summary>
        /// Draws the integer at the exact point only if all its digits fit side by side; no
        /// vertical fallback.
        /// </summary>
        private double DrawText(int nValue, Point3d cPointDraw, double nFontSize, double nLength, ref List<AcadEntity> cEntitiesList, string csLayer)
        {
            if (nFontSize * (nValue.ToString().Length) <= nLength)
            {
                AcadText cText = AnpPromptMng.DrawText(nValue.ToString(), cPointDraw, nFontSize, csLayer);
                cEntitiesList.Add(cText as AcadEntity);
                return 0;
            }
            return nLength;
        }

        /// <summary>
        /// Always draws and returns true. The X shift uses integer division of the length, so a 5
        /// character text moves left by 2 * dScale, not 2.5.
        /// </summary>
        private bool DrawText(string nText, Point3d cPointDraw, double nFontSize, double nLength, double dScale, ref List<AcadEntity> cEntitiesList, string csLayer)
        {
            int nCount = nText.Length;
            // The shift depends on the character count and dScale, not on the font size.
            double nNewX = cPointDraw.X - ((nCount / 2) * dScale);
            AcadText cText = AnpPromptMng.DrawText(nText, new Point3d(nNewX, cPointDraw.Y, 0), nFontSize, csLayer);
            cEntitiesList.Add(cText as AcadEntity);
            return true;
        }

        private bool DrawTextOneTr(Database cDb, Transaction ta, string nText, Point3d cPointDraw, double nFontSize, double nLength, double dScale, ref List<AcadEntity> cEntitiesList, string csLayer)
        {
            int nCount = nText.Length;
            double nNewX = cPointDraw.X - ((nCount / 2) * dScale);
            AcadText cText = AnpPromptMng.DrawTextOneTr(cDb, ta, nText, new Point3d(nNewX, cPointDraw.Y, 0), nFontSize, csLayer, 0);
            cEntitiesList.Add(cText as AcadEntity);
            return true;
        }

        /// <summary>
        /// Same as the integer overload, for a ready string: drawn at the point only if fontSize *
        /// length fits.
        /// </summary>
        private double DrawText(string nText, Point3d cPointDraw, double nFontSize, double nLength, ref List<AcadEntity> cEntitiesList, string csLayer)
        {
            if (nFontSize * (nText.Length) <= nLength)
            {
                AcadText cText = AnpPromptMng.DrawText(nText, cPointDraw, nFontSize, csLayer);
                cEntitiesList.Add(cText as AcadEntity);
                return 0;
            }
            return nLength;
        }

        private double DrawTextOneTr(Database cDb, Transaction ta, string nText, Point3d cPointDraw, double nFontSize, double nLength, ref List<AcadEntity> cEntitiesList, string csLayer)
        {
            if (nFontSize * (nText.Length) <= nLength)
            {
                AcadText cText = AnpPromptMng.DrawTextOneTr(cDb, ta, nText, cPointDraw, nFontSize, csLayer, 0);
                cEntitiesList.Add(cText as AcadEntity);
                return 0;
            }
            return nLength;
        }

        /// <summary>
        /// Vertical labels need only one font size of room. Otherwise the length is returned for
        /// the caller to accumulate, as the terrain band does.
        /// </summary>
        private double DrawVertText(double nValue, Point3d cPointDraw, double dFontSize, double nLength, ref List<AcadEntity> cEntitiesList, string csLayer)
        {
            if (dFontSize <= nLength)
            {
                AcadText cText = AnpPromptMng.DrawVertText(nValue, cPointDraw, dFontSize, csLayer);
                cEntitiesList.Add(cText as AcadEntity);
                return 0;
            }
            return nLength;
        }

        /// <summary>
        /// Transaction version used by the terrain band; its 0 or length result drives the carried
        /// room there.
        /// </summary>
        private double DrawVertTextOneTr(Database cDb, Transaction ta, double nValue, Point3d cPointDraw, double dFontSize, double nLength, ref List<AcadEntity> cEntitiesList, string csLayer)
        {
            if (dFontSize <= nLength)
            {
                AcadText cText = AnpPromptMng.DrawVertTextOneTr(cDb, ta, nValue, cPointDraw, dFontSize, csLayer);
                cEntitiesList.Add(cText as AcadEntity);
                return 0;
            }
            return nLength;
        }

        private double DrawVertText(string nText, Point3d cPointDraw, double dFontSize, double nLength, ref List<AcadEntity> cEntitiesList, string csLayer)
        {
            if (dFontSize <= nLength)
            {
                AcadText cText = AnpPromptMng.DrawVertText(nText, cPointDraw, dFontSize, csLayer, -1);
                cEntitiesList.Add(cText as AcadEntity);
                return 0;
            }
            return nLength;
        }

        /// <summary>
        /// Takes no database or transaction parameters. It uses the ones held in
        /// AnpTransactionMng's static fields, so those must refer to an open transaction when this
        /// is called.
        /// </summary>
        private double DrawVertTextTr(string nText, Point3d cPointDraw, double dFontSize, double nLength, ref List<AcadEntity> cEntitiesList, string csLayer)
        {
            if (dFontSize <= nLength)
            {
                // The -1 passed here matches the string vertical overload above.
                AcadText cText = AnpPromptMng.DrawVertTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, nText, cPointDraw, dFontSize, csLayer, -1);
                cEntitiesList.Add(cText as AcadEntity);
                return 0;
            }
            return nLength;
        }

        /// <summary>
        /// Same fit rule as the other vertical overloads, with an explicit colour index passed
        /// through to the drawn text.
        /// </summary>
        private double DrawVertText(double nValue, Point3d cPointDraw, double nFontSize, double nLength, ref List<AcadEntity> cEntitiesList, string csLayer, short nColorIndex)
        {
            if (nFontSize <= nLength)
            {
                AcadText cText = AnpPromptMng.DrawVertText(nValue, cPointDraw, nFontSize, csLayer, nColorIndex);
                cEntitiesList.Add(cText as AcadEntity);
                return 0;
            }
            return nLength;
        }
        #endregion
    }
}
