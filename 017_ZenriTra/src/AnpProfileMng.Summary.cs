/*
 * Builds the summary table drawn beside a profile, computes the slope figures shown in it, and
 * draws a profile by sampling elevations from a DSM raster. DrawTableRiepilogoTr takes the
 * projection polyline's vertices and the elevation and partial-distance lists. From them it
 * derives the highest and lowest elevation, their difference, the plan length and the developed
 * length, then asks GetPendenzeTr for the minimum, maximum and average slope, drawing lines and
 * texts that it collects in the caller's entity list. Both profile overloads of GetPendenze turn
 * polyline segments into percentage slopes and hand them to the list overload for the statistics.
 * The Tr methods read geometry through the shared transaction AnpTransactionMng.m_ta, so it must
 * be open when they run. IsDsmProfile looks for an image on the model's layers whose path matches
 * the DSM path kept in the drawing dictionary, and DmsProfileDraw samples a DSM at each polyline
 * vertex and passes the points to DrawProfileFromPoly3d.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using System.Windows.Forms;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace ZenriTra
{
    public partial class AnpProfileMng : IDisposable
    {
        /// <summary>
        /// Draw profile table
        /// </summary>
        /// <param name="cProfile"></param>
        /// <param name="csLayer"></param>
        /// <param name="cPolylineProjId"></param>
        /// <param name="cDistParzList"></param>
        /// <param name="cQuoteList"></param>
        /// <param name="nFontSize"></param>
        /// <param name="nBordoXMax"></param>
        /// <param name="nBordoYMax"></param>
        /// <param name="csProfileName"></param>
        private void DrawTableRiepilogoTr(AnpProfile cProfile,
            string csLayer,
            ObjectId cPolylineProjId,
            List<double> cDistParzList,
            List<double> cQuoteList,
            double nFontSize,
            double nBordoXMax,
            double nBordoYMax,
            string csProfileName,
            ref List<AcadEntity> cEntitiesList)
        {
            //Check input
            if (!cPolylineProjId.IsValid || cPolylineProjId.IsErased)
                return;

            // Number of decimals used by every "n" format string below, read from the application
            // settings.
            int nNumCifre = Properties.Settings.Default.g_nNumCifre;

            double nScale = cProfile.ScaleX;
            // The font size argument is replaced here: body text is 2 units and the title 3.2
            // units, each times the profile's X scale, so at ScaleX 50 they become 100 and 160.
            nFontSize = 2.0 * nScale;
            double nTitleFontSize = 3.2 * nScale;

            //Punti della proiezione
            List<Point3d> pts3dProj = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, cPolylineProjId);

            // The starting values lie outside the expected range, so the first elevation replaces
            // both; with an empty cQuoteList they stay unchanged and the height difference comes
            // out as -19998.
            double nQuotaMon = -9999;
            double nQuotaVall = 9999;
            double nLungh = 0;
            double nLunSv = 0;

            string sPMedia = "";
            string sPMax = "";
            string sPMin = "";

            List<double> cPendenzeList = new List<double>();

            for (int i = 1; i < pts3dProj.Count; i++)
            {
                Point3d pt0 = pts3dProj[i - 1];
                Point3d pt1 = pts3dProj[i];
                Line ln = new Line(pt0, pt1);

                double pend = 2.0;

                if ((pt1.X - pt0.X) != 0)
                    pend = (pt1.Y - pt0.Y) / (pt1.X - pt0.X);

                double _pend = Math.Round(pend * 100, 2);
                if (_pend > 200)
                    _pend = 200;
                else if (_pend < -200)
                    _pend = -200;

                cPendenzeList.Add(_pend);
            }

            //Calcolo quota monte e valle
            foreach (double n in cQuoteList)
            {
                if (n > nQuotaMon)
                    nQuotaMon = n;
                if (n < nQuotaVall)
                    nQuotaVall = n;
            }
            // Rounding to three decimals happens before the subtraction, so the height difference
            // is taken from the rounded elevations.
            nQuotaMon = Math.Round(nQuotaMon, 3);
            nQuotaVall = Math.Round(nQuotaVall, 3);

            //Dislivello
            double nDislivello = nQuotaMon - nQuotaVall;
            nDislivello = Math.Round(nDislivello, 3);


            //Applica la scala di disegno solo alla Y
            List<Point3d> pts3dProjDrawed = new List<Point3d>();
            // With no vertical exaggeration the same list instance is reused. Otherwise each Y
            // offset from the first vertex is multiplied: first Y 100, a vertex at Y 110 and
            // ScaleYDraw 2.5 give a drawn Y of 125.
            if (cProfile.ScaleYDraw == 1.0)
            {
                pts3dProjDrawed = pts3dProj;
            }
            else
            {
                // The first vertex is the anchor and keeps its Y; this index needs the polyline to
                // have at least one vertex.
                double nY0 = pts3dProj[0].Y;
                for (int i = 0; i < pts3dProj.Count; i++)
                {
                    Point3d pt = pts3dProj[i];
                    double nDy = pt.Y - nY0;
                    nDy = nDy * cProfile.ScaleYDraw;

                    double nNewY = nY0 + nDy;
                    pts3dProjDrawed.Add(new Point3d(pt.X, nNewY, pt.Z));
                }
            }

            // Lunghezze
            for (int i = 1; i < pts3dProjDrawed.Count; i++)
            {
                // Developed length sums segment lengths on the scaled points, so it grows with
                // ScaleYDraw: segment (0,0)-(3,1) is about 3.16 long, but at scale 4 it becomes
                // (0,0)-(3,4) with length 5.
                Point3d pt0 = pts3dProjDrawed[i - 1];
                Point3d pt1 = pts3dProjDrawed[i];
                Line ln = new Line(pt0, pt1);

                nLunSv = nLunSv + ln.Length;
            }
            nLunSv = Math.Round(nLunSv, 3);

            //Sviluppo planimetrico
            foreach (double n in cDistParzList)
            {
                // Plan length is the plain sum of the partial distances passed in; an empty list
                // gives 0.
                nLungh = nLungh + n;
            }
            nLungh = Math.Round(nLungh, 3);

            //Calcolo pendenze
            if (GetPendenzeTr(cProfile, out double nPMin, out double nPMax, out double nPMedia))
            {
                // Reached only when GetPendenzeTr finds vertices; otherwise the three strings stay
                // empty and the slope value cells are drawn blank.
                sPMin = nPMin.ToString("n" + nNumCifre) + " %";
                sPMax = nPMax.ToString("n" + nNumCifre) + " %";
                sPMedia = nPMedia.ToString("n" + nNumCifre) + " %";
            }

            //Disegna la tabella
            //Linee parallele
            int nYOffset = 10 + 10 + 4;
            // With nYOffset 24 the frame is 80*nScale wide, from nBordoXMax-80*nScale to
            // nBordoXMax, and runs from 34*nScale to 84*nScale above nBordoYMax. lnLeft and
            // lnRight are its horizontal edges, and lnTop and lnBottom are its vertical edges.
            AcadLine lnLeft = AnpPromptMng.DrawLineTr(new Point3d(nBordoXMax - 80 * nScale, nBordoYMax + (60 + nYOffset) * nScale, 0),
                new Point3d(nBordoXMax, nBordoYMax + (60 + nYOffset) * nScale, 0), csLayer);
            // Every drawn entity is appended to cEntitiesList, which gives the caller the full set
            // of table objects.
            cEntitiesList.Add(lnLeft as AcadEntity);

            AcadLine lnRight = AnpPromptMng.DrawLineTr(new Point3d(nBordoXMax - 80 * nScale, nBordoYMax + (10 + nYOffset) * nScale, 0),
                new Point3d(nBordoXMax, nBordoYMax + (10 + nYOffset) * nScale, 0), csLayer);
            cEntitiesList.Add(lnRight as AcadEntity);

            //Linee verticali
            AcadLine lnTop = AnpPromptMng.DrawLineTr(new Point3d(nBordoXMax - 80 * nScale, nBordoYMax + (60 + nYOffset) * nScale, 0),
                new Point3d(nBordoXMax - 80 * nScale, nBordoYMax + (10 + nYOffset) * nScale, 0), csLayer);
            cEntitiesList.Add(lnTop as AcadEntity);

            AcadLine lnBottom = AnpPromptMng.DrawLineTr(new Point3d(nBordoXMax, nBordoYMax + (60 + nYOffset) * nScale, 0),
                new Point3d(nBordoXMax, nBordoYMax + (10 + nYOffset) * nScale, 0), csLayer);
            cEntitiesList.Add(lnBottom as AcadEntity);

            //Testi
            AcadText txtProfName = AnpPromptMng.DrawTextTr(csProfileName.ToUpper(), new Point3d(nBordoXMax - 75 * nScale, nBordoYMax + (55.6 + nYOffset) * nScale, 0),
                nTitleFontSize, csLayer);
            // Labels sit 75*nScale left of nBordoXMax and values 25*nScale left of it. Baselines
            // step down by 5 scaled units from 55.6 for the name, through 51.6 for the title, to
            // 46.6 down to 11.6 for the seven data rows.
            cEntitiesList.Add(txtProfName as AcadEntity);

            AcadText txtProfTit = AnpPromptMng.DrawTextTr(ZenriTra.Properties.AnpCustomResource.lbltbProfTitolo, new Point3d(nBordoXMax - 75 * nScale, nBordoYMax + (51.6 + nYOffset) * nScale, 0),
                nFontSize, csLayer);
            cEntitiesList.Add(txtProfTit as AcadEntity);

            //Quota monte
            AcadText txtQuotaMonTitle = AnpPromptMng.DrawText(ZenriTra.Properties.AnpCustomResource.lbltbProfQuotaMonte, new Point3d(nBordoXMax - 75 * nScale, nBordoYMax + (46.6 + nYOffset) * nScale, 0),
                nFontSize, csLayer);
            cEntitiesList.Add(txtQuotaMonTitle as AcadEntity);

            // The "n" format adds group separators by the current culture, so with nNumCifre 2 a
            // value of 1234.567 prints as "1,234.57" under an English culture.
            AcadText txtQuotaMon = AnpPromptMng.DrawTextTr(nQuotaMon.ToString("n" + nNumCifre), new Point3d(nBordoXMax - 25 * nScale, nBordoYMax + (46.6 + nYOffset) * nScale, 0),
                nFontSize, csLayer);
            cEntitiesList.Add(txtQuotaMon as AcadEntity);

            //Quota valle
            AcadText txtQuotaVal = AnpPromptMng.DrawTextTr(ZenriTra.Properties.AnpCustomResource.lbltbProfQuotaValle, new Point3d(nBordoXMax - 75 * nScale, nBordoYMax + (41.6 + nYOffset) * nScale, 0),
                nFontSize, csLayer);
            cEntitiesList.Add(txtQuotaVal as AcadEntity);

            AcadText txtQuotaVall = AnpPromptMng.DrawTextTr(nQuotaVall.ToString("n" + nNumCifre), new Point3d(nBordoXMax - 25 * nScale, nBordoYMax + (41.6 + nYOffset) * nScale, 0),
                nFontSize, csLayer);
            cEntitiesList.Add(txtQuotaVall as AcadEntity);

            //Lunghezza
            AcadText txtLunghezza = AnpPromptMng.DrawTextTr(ZenriTra.Properties.AnpCustomResource.lbltbProfLungh, new Point3d(nBordoXMax - 75 * nScale, nBordoYMax + (36.6 + nYOffset) * nScale, 0),
                nFontSize, csLayer);
            cEntitiesList.Add(txtLunghezza as AcadEntity);

            AcadText txtLung = AnpPromptMng.DrawTextTr(nLungh.ToString("n" + nNumCifre), new Point3d(nBordoXMax - 25 * nScale, nBordoYMax + (36.6 + nYOffset) * nScale, 0),
                nFontSize, csLayer);
            cEntitiesList.Add(txtLung as AcadEntity);

            //Sviluppo
            AcadText txtSviluppo = AnpPromptMng.DrawTextTr(ZenriTra.Properties.AnpCustomResource.lbltbProfLunghSv, new Point3d(nBordoXMax - 75 * nScale, nBordoYMax + (31.6 + nYOffset) * nScale, 0),
                nFontSize, csLayer);
            cEntitiesList.Add(txtSviluppo as AcadEntity);

            AcadText txtSvil = AnpPromptMng.DrawTextTr(nLunSv.ToString("n" + nNumCifre), new Point3d(nBordoXMax - 25 * nScale, nBordoYMax + (31.6 + nYOffset) * nScale, 0),
                nFontSize, csLayer);
            cEntitiesList.Add(txtSvil as AcadEntity);

            //Dislivello
            AcadText txtDislivelloTitle = AnpPromptMng.DrawTextTr(ZenriTra.Properties.AnpCustomResource.lbltbProfDislivello, new Point3d(nBordoXMax - 75 * nScale, nBordoYMax + (26.6 + nYOffset) * nScale, 0),
                nFontSize, csLayer);
            cEntitiesList.Add(txtDislivelloTitle as AcadEntity);

            AcadText txtDislivello = AnpPromptMng.DrawTextTr(nDislivello.ToString("n" + nNumCifre), new Point3d(nBordoXMax - 25 * nScale, nBordoYMax + (26.6 + nYOffset) * nScale, 0),
                nFontSize, csLayer);
            cEntitiesList.Add(txtDislivello as AcadEntity);

            //Pendenze

            //Min
            AcadText txtPendMin = AnpPromptMng.DrawTextTr(ZenriTra.Properties.AnpCustomResource.lbltbProfPendMin, new Point3d(nBordoXMax - 75 * nScale, nBordoYMax + (21.6 + nYOffset) * nScale, 0),
               nFontSize, csLayer);
            cEntitiesList.Add(txtPendMin as AcadEntity);

            AcadText txtPendenzaMin = AnpPromptMng.DrawTextTr(sPMin, new Point3d(nBordoXMax - 25 * nScale, nBordoYMax + (21.6 + nYOffset) * nScale, 0),
                nFontSize, csLayer);
            cEntitiesList.Add(txtPendenzaMin as AcadEntity);
            // The handle of each slope value text is stored as a decimal string in XData on the
            // profile object, under its own key, which ties the min, max and average texts to the
            // profile.
            AnpPromptMng.GetHandleByObjectIdTr(txtPendenzaMin.ObjectID, out long cHandle0);
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_TEXTPMIN", cHandle0.ToString());

            //Max
            AcadText txtPendMax = AnpPromptMng.DrawTextTr(ZenriTra.Properties.AnpCustomResource.lbltbProfPendMax, new Point3d(nBordoXMax - 75 * nScale, nBordoYMax + (16.6 + nYOffset) * nScale, 0),
               nFontSize, csLayer);
            cEntitiesList.Add(txtPendMax as AcadEntity);

            AcadText txtPendenzaMax = AnpPromptMng.DrawTextTr(sPMax, new Point3d(nBordoXMax - 25 * nScale, nBordoYMax + (16.6 + nYOffset) * nScale, 0),
                nFontSize, csLayer);
            cEntitiesList.Add(txtPendenzaMax as AcadEntity);
            AnpPromptMng.GetHandleByObjectIdTr(txtPendenzaMax.ObjectID, out long cHandle1);
            // Same link for the maximum slope text, under its own key.
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_TEXTPMAX", cHandle1.ToString());

            //Media
            AcadText txtPendMedia = AnpPromptMng.DrawTextTr(ZenriTra.Properties.AnpCustomResource.lbltbProfPendMedia, new Point3d(nBordoXMax - 75 * nScale, nBordoYMax + (11.6 + nYOffset) * nScale, 0),
               nFontSize, csLayer);
            cEntitiesList.Add(txtPendMedia as AcadEntity);

            AcadText txtPendenzaMedia = AnpPromptMng.DrawTextTr(sPMedia, new Point3d(nBordoXMax - 25 * nScale, nBordoYMax + (11.6 + nYOffset) * nScale, 0),
                nFontSize, csLayer);
            cEntitiesList.Add(txtPendenzaMedia as AcadEntity);
            AnpPromptMng.GetHandleByObjectIdTr(txtPendenzaMedia.ObjectID, out long cHandle2);
            // Same link for the average slope text.
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_TEXTPMEDIA", cHandle2.ToString());

        }

        /// <summary>
        /// This function calculates the signed min and max slope and the average absolute slope
        /// </summary>
        /// <param name="cPendenzeList"></param>
        /// <param name="dPendMin"></param>
        /// <param name="dPendMax"></param>
        /// <param name="dPendMedia"></param>
        /// <returns></returns>
        public bool GetPendenze(List<double> cPendenzeList, out double dPendMin, out double dPendMax, out double dPendMedia)
        {
            // Max starts at -200, so the first element always replaces it. Min starts at 200, so
            // only elements with magnitude below 200 can replace it. With an empty list min and
            // max stay 200 and -200.
            dPendMin = 200;
            dPendMax = -200;
            dPendMedia = 0;

            double nSum = 0;
            foreach (double d in cPendenzeList)
            {
                nSum = nSum + Math.Abs(d);
            }

            // The average is taken over absolute values, so climbs and descents don't cancel; an
            // empty list gives 0/0, which is NaN for doubles.
            dPendMedia = nSum / cPendenzeList.Count;

            bool bFlagMax = true;
            bool bFlagMin = true;

            foreach (double d in cPendenzeList)
            {
                // Min and max are chosen by magnitude, and the flags keep the sign of the winning
                // element; on a tie the first one wins. Example: [3, -5, -1] gives max -5, min -1
                // and average 3.
                if (Math.Abs(d) > dPendMax)
                {
                    dPendMax = Math.Abs(d);
                    if (d < 0) bFlagMax = false;
                    else bFlagMax = true;
                }
                if (Math.Abs(d) < dPendMin)
                {
                    dPendMin = Math.Abs(d);
                    if (d < 0) bFlagMin = false;
                    else bFlagMin = true;
                }
            }

            // The sign of the element that produced each extreme is put back on the magnitude.
            if (!bFlagMax) dPendMax = -dPendMax;
            if (!bFlagMin) dPendMin = -dPendMin;

            dPendMin = Math.Round(dPendMin, 3);
            dPendMax = Math.Round(dPendMax, 3);
            dPendMedia = Math.Round(dPendMedia, 3);

            // The result is always true, whatever the list holds.
            return true;
        }
        /// <summary>
        /// Retrieve pendency from pendency or profile
        /// </summary>
        /// <param name="cProfile"></param>
        /// <param name="dPendMin"></param>
        /// <param name="dPendMax"></param>
        /// <param name="dPendMedia"></param>
        /// <returns></returns>
        public bool GetPendenze(AnpProfile cProfile, out double dPendMin, out double dPendMax, out double dPendMedia)
        {
            // These start values are replaced by the list overload's outputs once it runs; they
            // survive only when false is returned.
            dPendMin = 100;
            dPendMax = -100;
            dPendMedia = 0;

            List<double> cPendenzeList = new List<double>();
            //Pendenza
            List<Point3d> pts3dProj = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylinePendenzeId);
            // The slope polyline is preferred; if it yields no vertices the projection polyline is
            // used, and false comes back only when both are empty.
            if (pts3dProj.Count == 0)
            {
                pts3dProj = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineProjId); //Se non c'è la pendenza calcolo la pendenza per la proiezione
                if(pts3dProj.Count == 0)
                    return false;
            }

            for (int i = 1; i < pts3dProj.Count; i++)
            {
                Point3d pt0 = pts3dProj[i - 1];
                Point3d pt1 = pts3dProj[i];

                // A segment with no horizontal run gets 2.0, which becomes 200 percent at
                // ScaleYDraw 1.
                double pend = 2.0;

                if ((pt1.X - pt0.X) != 0)
                    pend = (pt1.Y - pt0.Y) / (pt1.X - pt0.X);

                // The segment slope is multiplied by the vertical drawing scale: (0,0)-(10,1) is
                // 0.1, giving 10 percent at ScaleYDraw 1 and 20 percent at 2.
                pend = pend * cProfile.ScaleYDraw; //Scala di disegno

                cPendenzeList.Add(pend * 100);
            }

            // The list overload always returns true, so this method's result depends only on
            // finding vertices.
            GetPendenze(cPendenzeList, out dPendMin, out dPendMax, out dPendMedia);

            return true;
        }
        /// <summary>
        /// Retrieve pendency from pendency or profile (Transactions)
        /// </summary>
        /// <param name="cProfile"></param>
        /// <param name="dPendMin"></param>
        /// <param name="dPendMax"></param>
        /// <param name="dPendMedia"></param>
        /// <returns></returns>
        public bool GetPendenzeTr(AnpProfile cProfile, out double dPendMin, out double dPendMax, out double dPendMedia)
        {
            // Same computation as the overload above, but vertices are read through the shared
            // AnpTransactionMng.m_ta transaction; this is the variant DrawTableRiepilogoTr calls.
            dPendMin = 100;
            dPendMax = -100;
            dPendMedia = 0;

            List<double> cPendenzeList = new List<double>();
            //Pendenza
            List<Point3d> pts3dProj = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, cProfile.PolylinePendenzeId);
            // Falls back to the projection polyline when the slope polyline has no vertices, and
            // fails only if both are empty.
            if (pts3dProj.Count == 0)
            {
                pts3dProj = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, cProfile.PolylineProjId); //Se non c'è la pendenza calcolo la pendenza per la proiezione
                if (pts3dProj.Count == 0)
                    return false;
            }

            for (int i = 1; i < pts3dProj.Count; i++)
            {
                Point3d pt0 = pts3dProj[i - 1];
                Point3d pt1 = pts3dProj[i];

                // A segment with no horizontal run gets 2.0 before scaling, giving 200 percent at
                // ScaleYDraw 1.
                double pend = 2.0;

                if ((pt1.X - pt0.X) != 0)
                    pend = (pt1.Y - pt0.Y) / (pt1.X - pt0.X);

                pend = pend * cProfile.ScaleYDraw;

                // Stored in percent, scaled by ScaleYDraw, without rounding; the list overload
                // rounds the results.
                cPendenzeList.Add(pend * 100);
            }

            GetPendenze(cPendenzeList, out dPendMin, out dPendMax, out dPendMedia);

            return true;
        }

        /// <summary>
        /// Check if model is a DSM profile
        /// </summary>
        /// <param name="cModel"></param>
        /// <param name="csDsmPath"></param>
        /// <returns></returns>
        private bool IsDsmProfile(AnpModel cModel, out string csDsmPath)
        {
            // Stays empty on null input; otherwise csDsmPath ends up holding whatever the last
            // dictionary read produced, even when false is returned.
            csDsmPath = string.Empty;
            if (cModel == null)
                return false;

            bool bRet = false;

            //Check models
            if (cModel != null)
            {
                List<string> cLayerList = new List<string>();
                AnpModelMng.GetLayersFromModel(cModel, out cLayerList);

                foreach (string sLayer in cLayerList)
                {
                    // Only entities of type "IMAGE" on each layer are examined; layers with none
                    // are skipped.
                    AnpLayerMng.GetEntIdArrayFromLayer(sLayer, "IMAGE", out ObjectId[] cEntIdArray);
                    if (cEntIdArray.Length == 0)
                        continue;

                    foreach (ObjectId cId in cEntIdArray)
                    {
                        AnpPromptMng.GetRasteImageById(cId, out AnpRasterImage cRasterImage);
                        // The DSM path comes from the drawing's dictionary entry "DSM_IMAGE_PATH"
                        // and is read again for every image.
                        AnpPromptMng.ReadFromDbDictionary("DSM_IMAGE_PATH", ref csDsmPath);
                        // An empty stored path ends the scan of this layer's images with false;
                        // the outer loop still moves on to the next layer.
                        if (string.IsNullOrEmpty(csDsmPath))
                        {
                            bRet = false;
                            break;
                        }

                        string csFileName = System.IO.Path.GetFileNameWithoutExtension(csDsmPath);

                        string csRelPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(csDsmPath), csFileName);
                        // The match is a substring test of the DSM file name without extension
                        // against the image path, so a DSM named "dem" also matches an image at
                        // "dem_2.tif". A match ends only this layer's image loop.
                        if (cRasterImage.Path.Contains(csFileName))
                        {
                            bRet = true;
                            break;
                        }
                    }
                }
            }

            return bRet;
        }
        /// <summary>
        /// Draw Dms Profile
        /// </summary>
        /// <param name="cProfile"></param>
        /// <param name="cEntity"></param>
        /// <param name="cPointPlot"></param>
        /// <param name="csDsmPath"></param>
        /// <param name="csError"></param>
        /// <returns></returns>
        private AnpCommon.Status DmsProfileDraw(AnpProfile cProfile, Entity cEntity, Point3d cPointPlot, string csDsmPath, out string csError)
        {
            csError = string.Empty;

            try
            {
                #region Controls
                //Controls
                if (cProfile == null || cEntity == null || string.IsNullOrEmpty(csDsmPath))
                {
                    // A null profile or entity, or an empty DSM path, returns InvalidInput before
                    // anything is sampled or drawn.
                    csError = "Error on draw Dms profile: invalid imput";
                    return AnpCommon.Status.InvalidInput;
                }
                #endregion

                //Progress bar
                Program.AnpProgressBar = new AnpProgressBar(ZenriTra.Properties.AnpCustomResource.msgPBCreaProfile,
                    ZenriTra.Properties.AnpCustomResource.msgPBCreaProfileC, true, 3, 10);
                // The bar is shown on the main palette, and DoEvents lets it paint before the
                // sampling loop runs on the same thread.
                Program.AnpProgressBar.Show(Program.MainPalette);
                System.Windows.Forms.Application.DoEvents();

                //Get Polyline
                List<Point3d> pts3d = AnpPolylineMng.GetPoints3DFromPolyline(cEntity.ObjectId);

                //Open image
                AnGdalNet.Status nStatus = AnGdalNet.AnGdalNet.DataSetOpen(csDsmPath, AnGdalNet.GBand.One);
                // A failure to open band one of the raster becomes an exception carrying the
                // wrapper's last error; the catch below turns it into Status.Error.
                if (nStatus != AnGdalNet.Status.Ok) throw new System.Exception(AnGdalNet.AnGdalNet.LastError);

                //Get profile altimetry data
                List<Point3d> pts3dProj = new List<Point3d>();
                Point3d cProjPt = Point3d.Origin;
                Point3d cRefPt = Point3d.Origin;
                float elValue = 0;
                foreach (Point3d pt in pts3d)
                {
                    // The vertex is made image-relative: X from the image position, Y from its top
                    // edge (position Y plus height). Example: image at (1000, 2000) with height
                    // 500 and vertex (1100, 2300) give (100, -200).
                    cRefPt = new Point3d(pt.X - AnpPromptMng.gAnImageParameters.Position.X, pt.Y - AnpPromptMng.gAnImageParameters.Position.Y - AnpPromptMng.gAnImageParameters.Height, 0);
                    if (AnpPromptMng.gAnImageParameters.GetPixelCoord(cRefPt, out int nPixelX, out int nPixelY) == AnpCommon.Status.Ok)
                    {
                        elValue = AnGdalNet.AnGdalNet.DataSetGetValue(nPixelX + 1, nPixelY + 1); //01 based is for Gdal - Y inverted
                        // Vertices whose sample equals -10000 are left out of the profile.
                        if (elValue == -10000f)
                            continue;
                    }

                    // Plan X and Y are kept and the sampled elevation becomes Z.
                    cProjPt = new Point3d(pt.X, pt.Y, elValue);
                    pts3dProj.Add(cProjPt);
                }

                // An exception is raised if no vertex survived sampling, or if the polyline had
                // none.
                if (pts3dProj.Count == 0)
                    throw new System.Exception("Inconsistent Polyline vertex");

                //Convert in anppoint
                List<AnpPoint> cAnpPoints;
                // The sampled points become model-type AnpPoints, the form DrawProfileFromPoly3d
                // takes.
                AnpUtil.GetAnpPoints(pts3dProj, AnpPointType.MODELPOINT, out cAnpPoints);

                // The first sampled point is passed as the last argument, along with three fixed
                // flags.
                DrawProfileFromPoly3d(cProfile, cPointPlot, cAnpPoints, false, false, true, pts3dProj[0]);
                // The drawing is regenerated so the new profile appears.
                AnpPromptMng.Regen();

            }
            catch (System.Exception ex)
            {
                // Any exception in the try block, including the GDAL and vertex errors, is
                // reported through csError with this prefix.
                csError = "Error on draw Dms profile: " + ex.Message;
                return AnpCommon.Status.Error;
            }
            finally
            {
                // Closing in finally removes the bar after a completed draw and after a caught
                // exception alike.
                Program.AnpProgressBar.Close();
            }

            return AnpCommon.Status.Ok;

        }
    }
}
