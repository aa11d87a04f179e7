using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices; using AcadDWG = Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    public partial class AnpSectionsMng
    {
        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Elimina una sezione
        /// </summary>
        /// <param name="cSection"></param>
        /// <param name="bDeleteLine"></param>
        /// <param name="cExcludeId"></param>
        /// <remarks></remarks>
        public void DeleteSectionTr(AnpSection cSection, bool bDeleteLine, ObjectId cExcludeId)
        {
            // Pulisce il gruppo sezione, cancella la linea di riferimento ed i punti sulla linea se necessario
            AnpGroupMng.ClearGroupTr(cSection.GroupId, cExcludeId);

            // Elimina la linea se serve
            if (bDeleteLine)
            {
                // Elimina il gruppo
                AnpGroupMng.DeleteTr(cSection.GroupId);
            }

            // Pulisce il gruppo dei picchetti
            AnpGroupMng.ClearGroupTransaction(cSection.PicchettiGroupId);

            // Elimina il blocco ed i sottoblocchi se necessario
            if (bDeleteLine)
            {
                // Elimina la linea
                AnpPromptMng.DeleteEntityTr(cSection.LineId);
                // Elimina il testo
                AnpPromptMng.DeleteEntityTr(cSection.TextId);

                // Elimina il blocco ed i sottoblocchi se necessario
                if (!AnpBlockMng.DeleteTr(cSection.ObjectId))
                {
                    // Elimina il riferimento al blocco
                    Program.AnpDocument.Database.SetXDataTransaction(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_BLKID", "");
                }
            }

            // In ogni caso elimina la polilinea se necessario
            AnpPromptMng.DeleteEntityTr(cSection.PolylineProjId);
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Elimina una sezione
        /// </summary>
        /// <param name="cSection"></param>
        /// <param name="bDeleteSection"></param>
        /// <param name="cExcludeId"></param>
        /// <remarks></remarks>
        public void DeleteSection(AnpSection cSection, bool bDeleteSection, bool bDeleteLine, ObjectId cExcludeId)
        {
            Group cGrp = null;
            if (bDeleteSection && GetSectionGroup(cSection, out cGrp))
            {
                // Pulisce il gruppo sezione, cancella la linea di riferimento ed i punti sulla linea se necessario
                AnpGroupMng.ClearGroup(cGrp, cExcludeId);
                // Elimina la linea se serve
                if (bDeleteLine)
                {
                    // Elimina il gruppo
                    AnpGroupMng.Delete(cGrp.ObjectId);
                }
            }

            // Pulisce il gruppo dei picchetti
            AnpGroupMng.ClearGroup(cSection.PicchettiGroupId);

            // Elimina il blocco ed i sottoblocchi se necessario
            if (bDeleteLine)
            {
                // Elimina la linea
                AnpPromptMng.DeleteEntity(cSection.LineId);
                // Elimina il testo
                AnpPromptMng.DeleteEntity(cSection.TextId);

                // Elimina il blocco ed i sottoblocchi se necessario
                if (!AnpBlockMng.Delete(cSection.ObjectId))
                {
                    // Elimina il riferimento al blocco
                    Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_BLKID", "");
                }
            }

            // In ogni caso elimina la polilinea in 3D se necessario
            AnpPromptMng.DeleteEntity(cSection.Polylinen3dTracciatoId);

            // Elimina se necessario solo la polilinea in memoria
            if (bDeleteSection)
            {
                // Elimina la polilinea se serve
                AnpPromptMng.DeleteEntity(cSection.PolylineProjId);
            }
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Elimina una sezione
        /// </summary>
        /// <param name="cSection"></param>
        /// <param name="bDeleteSection"></param>
        /// <param name="cExcludeId"></param>
        /// <remarks></remarks>
        public void DeleteSectionTr(AnpSection cSection, bool bDeleteSection, bool bDeleteLine, ObjectId cExcludeId)
        {
            Group cGrp = null;
            if (bDeleteSection && GetSectionGroupTr(cSection, out cGrp))
            {
                // Pulisce il gruppo sezione, cancella la linea di riferimento ed i punti sulla linea se necessario
                AnpGroupMng.ClearGroupTr(cGrp, cExcludeId);
                // Elimina la linea se serve
                if (bDeleteLine)
                {
                    // Elimina il gruppo
                    AnpGroupMng.DeleteTr(cGrp.ObjectId);
                }
            }

            // Pulisce il gruppo dei picchetti
            AnpGroupMng.ClearGroupTr(cSection.PicchettiGroupId);

            // Elimina il blocco ed i sottoblocchi se necessario
            if (bDeleteLine)
            {
                // Elimina la linea
                AnpPromptMng.DeleteEntityTr(cSection.LineId);
                // Elimina il testo
                AnpPromptMng.DeleteEntityTr(cSection.TextId);

                // Elimina il blocco ed i sottoblocchi se necessario
                if (!AnpBlockMng.DeleteTr(cSection.ObjectId))
                {
                    // Elimina il riferimento al blocco
                    Program.AnpDocument.Database.SetXDataTransaction(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_BLKID", "");
                }
            }

            // In ogni caso elimina la polilinea in 3D se necessario
            AnpPromptMng.DeleteEntityTr(cSection.Polylinen3dTracciatoId);

            // Elimina se necessario solo la polilinea in memoria
            if (bDeleteSection)
            {
                // Elimina la polilinea se serve
                AnpPromptMng.DeleteEntityTr(cSection.PolylineProjId);
            }
        }


        /// \brief   Draws section info LEFT TOP.
        ///
        /// In the first step all the section info are drawn on the left top piece of sheet.
        /// In this step the sections are scaled and the sheets are rotated so this method
        /// is useful just to creare one sheet but the main goal of the method is to call it
        /// for each sheet and keep an action log with cells values inside to speed up next
        /// series of requests.
        ///
        /// \param cBlockId Section block id.
        /// \param csName Section name.
        /// \param csLayer Layer name to draw.
        /// \param csLayerQuot Layer name to place quotas.
        /// \param cPointH1 Sheet left top point (exclusive).
        /// \param dScalaX X Scale suggestion for sections (i.e. 200 = 1:200).
        /// \param dScalaY Y Scale suggestion for sections (i.e. 200 = 1:200).
        /// \param dHeightFinche dHeightFinche.
        /// \param dQuotaMin dQuotaMin.
        /// \param dQuotaRif dQuotaRif.
        /// \param nBordoYMax Sheet bounding box minY.
        private void DrawSectionInfoLeft(ObjectId cBlockId, String csName, String csLayer, String csLayerQuot, Point3d cPointH1, double dScalaX, double dScalaY,
                                        double nFontSize, double dHeightFinche, double dQuotaMin, double dQuotaRif, double nBordoYMax, bool bDrawHatch, double dAreaSterro, double dAreaRiporto, ref List<AcadEntity> cEntitiesList)
        {
            // One cell is a sixth and a quarter of the table height, e.g. dHeightFinche 12.5 gives
            // nCellHeight 2. Every offset below is a multiple of this cell.
            double nCellHeight = dHeightFinche / 6.25;

            // Calcolo il blocco in cui posizionare le informazioni.
            Point3d cPointH1e = new Point3d(cPointH1.X, cPointH1.Y + (7.5 * nCellHeight), 0);
            // The scales arrive as fractions and are shown as a ratio, e.g. dScalaX 0.2 gives 200
            // and the label "1:200".
            double dScalaX2 = dScalaX * 1000.0;
            double dScalaY2 = dScalaY * 1000.0;
            string lunghezza = ZenriTra.Properties.AnpCustomResource.lblLunghezze;
            // A non-empty label in the user settings replaces the resource label, and an empty one
            // keeps the resource text.
            if (!string.IsNullOrEmpty(Settings.Default.g_csLunghezze))
            {
                lunghezza = Settings.Default.g_csLunghezze;
            }
            string altezza = ZenriTra.Properties.AnpCustomResource.lblAltezze;
            if (!string.IsNullOrEmpty(Settings.Default.g_csAltezze))
            {
                altezza = Settings.Default.g_csAltezze;
            }
            AcadText cText = AnpPromptMng.DrawText(altezza + "1:" + dScalaY2.ToString(), new Point3d(cPointH1e.X + (1 * nCellHeight), cPointH1e.Y + nFontSize * 2, 0), nFontSize, csLayerQuot);
            cEntitiesList.Add(cText as AcadEntity);
            cText = AnpPromptMng.DrawText(lunghezza + "1:" + dScalaX2.ToString(), new Point3d(cPointH1e.X + (1 * nCellHeight), cPointH1e.Y, 0), nFontSize, csLayerQuot);
            cEntitiesList.Add(cText as AcadEntity);
            // The section name sits 18 cells above the scale labels, or 10 when no areas are
            // drawn, e.g. 36 or 20 drawing units with a cell of 2.
            double dSectionTextOffsetY = 18; // distance between section name and the bottom of the side parameters list
            if (!bDrawHatch)
            {
                dSectionTextOffsetY = 10; // on last sheet there is only one section and we must limit the vertical distance from left info
            }
            Point3d cSectionNamePoint = new Point3d(cPointH1e.X + (1 * nCellHeight), cPointH1e.Y  + (dSectionTextOffsetY * nCellHeight), 0);
            cText = AnpPromptMng.DrawText(csName, cSectionNamePoint, nFontSize * 2, csLayer);
            cEntitiesList.Add(cText as AcadEntity);

            //Salvo l'handle del nome della sezione
            long nIntHandle;
            // The name text's handle is stored on the section block so the name can be found again
            // from the block.
            AnpPromptMng.GetHandleByObjectId(cText.ObjectID, out nIntHandle);
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_NAMEID", nIntHandle.ToString());

            // Aggiungo un AcadPoint in corrispondenza del nome della sezione, notare che questo punto è spostato verso l'alto per questioni di grafica
            // per calcolare l'origine reale occorre scendere di circa 20cm
            // Il punto altezza si trova a circa 1.25 metri a seconda dello zoom scelto e 15 cm a destra
            AcadEntity cPointSect = SavePoint(csLayer, cBlockId, cSectionNamePoint, "ANP_SECTION_SECTPNTBLEFTTOP");
            cEntitiesList.Add(cPointSect);

            //Salvo la distanza dal bordo superiore in un attributo la distanza sarà poi calcolata nella DrawSheetFramesEntities
            //e spostata di conseguenza
            double dPointH1Y = nBordoYMax - cSectionNamePoint.Y;
            // The COM ObjectID is turned into a managed ObjectId so the XData can be written
            // through the database helper.
            ObjectId cSectPointPntId = new ObjectId((IntPtr)cPointSect.ObjectID);
            Program.AnpDocument.Database.SetXData(cSectPointPntId, AnpCommon.AppXDataName, "ANP_LINE_SECTPNTBLEFTTOP", dPointH1Y.ToString());
			
            //Linea di riferimento in basso a sinistra e al centro delle quote
            cPointH1e = new Point3d(cPointH1.X, cPointH1.Y, 0); // H1 point is already moved from page top/left corner
            // These three lines draw the reference marker: a line from cell 1 to 9.75 at height 1,
            // then two strokes meeting at cell 8.75 on the base line.
            AcadLine cLine = AnpPromptMng.DrawLine(new Point3d(cPointH1e.X + (1 * nCellHeight), cPointH1e.Y + (1 * nCellHeight), 0), new Point3d(cPointH1e.X + (9.75 * nCellHeight), cPointH1e.Y + (1 * nCellHeight), 0), csLayerQuot);
            cEntitiesList.Add(cLine as AcadEntity);
            cLine = AnpPromptMng.DrawLine(new Point3d(cPointH1e.X + (9.75 * nCellHeight), cPointH1e.Y + (1 * nCellHeight), 0), new Point3d(cPointH1e.X + (8.75 * nCellHeight), cPointH1e.Y, 0), csLayerQuot); //trattino oriiontale in basso a destra
            cEntitiesList.Add(cLine as AcadEntity);
            cLine = AnpPromptMng.DrawLine(new Point3d(cPointH1e.X + (7.75 * nCellHeight), cPointH1e.Y + (1 * nCellHeight), 0), new Point3d(cPointH1e.X + (8.75 * nCellHeight), cPointH1e.Y, 0), csLayerQuot);//trattino inclinato
            cEntitiesList.Add(cLine as AcadEntity);
            //Draw RifQuota centrato in bottom left
            Point3d cRefQuotaPoint = new Point3d(cPointH1e.X + (1 * nCellHeight), cPointH1e.Y + (1.25 * nCellHeight), 0);
            cText = AnpPromptMng.DrawText(dQuotaRif, cRefQuotaPoint, nFontSize, csLayerQuot);
            cEntitiesList.Add(cText as AcadEntity);

            // Aggiungo un AcadPoint in corrispondenza della quota di riferimento
            AcadEntity cPointRif = SavePoint(csLayer, cBlockId, new Point3d(cPointH1e.X + (8.75 * nCellHeight), cPointH1e.Y, 0), "ANP_SECTION_QUOTARIF");
            cEntitiesList.Add(cPointRif);

            // Salvo la quota di riferimento sul database
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_QUOTARIFVAL", dQuotaRif.ToString());

            if (bDrawHatch)
            {

                string AreaSt = ZenriTra.Properties.AnpCustomResource.lblAreaSterro;
                if (!string.IsNullOrEmpty(Settings.Default.g_csAreaSt))
                {
                    AreaSt = Settings.Default.g_csAreaSt;
                }
                // When the custom cut label holds the fill wording, the resource cut label is used
                // instead, so the two labels never read the same.
                if (AreaSt == "Area di Riporto: ")
                {
                    AreaSt = ZenriTra.Properties.AnpCustomResource.lblAreaSterro;
                }
                string AreaRpt = ZenriTra.Properties.AnpCustomResource.lblAreaRiporto;
                if (!string.IsNullOrEmpty(Settings.Default.g_csAreaRpt))
                {
                    AreaRpt = Settings.Default.g_csAreaRpt;
                }
                // The same guard applies the other way for the fill label.
                if (AreaRpt == "Area di Sterro: ")
                {
                    AreaRpt = ZenriTra.Properties.AnpCustomResource.lblAreaRiporto;
                }

                // Area di sterro
                string strNumber;
                // An area of exactly zero draws no label, so each line appears only for a non-zero
                // area.
                if (dAreaSterro != 0)
                {
                    // The cut label starts 17 cells above the base and one cell in, e.g. 34 and 2
                    // units with a cell of 2.
                    cPointH1e = new Point3d(cPointH1e.X + (1 * nCellHeight), cPointH1e.Y + (17 * nCellHeight), 0);
                    double d = Math.Round(dAreaSterro, 3);
                    // The value is first rounded to 3 decimals and then formatted with g_nNumCifre
                    // decimals, so asking for more than 3 only adds trailing zeros.
                    strNumber = d.ToString("n" + Settings.Default.g_nNumCifre.ToString());
                    cText = AnpPromptMng.DrawText(AreaSt + strNumber, cPointH1e, nFontSize, csLayer);
                    cEntitiesList.Add(cText as AcadEntity);
                }

                // Area di riporto
                if (dAreaRiporto != 0)
                {
                    // The fill label is placed two font heights below the current point, which is
                    // below the cut label when one was drawn.
                    cPointH1e = new Point3d(cPointH1e.X, cPointH1e.Y - (nFontSize * 2), 0);
                    double d1 = Math.Round(dAreaRiporto, 3);
                    string strNumber1 = d1.ToString("n" + Settings.Default.g_nNumCifre.ToString());
                    cText = AnpPromptMng.DrawText(AreaRpt + strNumber1, cPointH1e, nFontSize, csLayer);
                    cEntitiesList.Add(cText as AcadEntity);
                }
            }
        }

        /// \brief   Draws section info LEFT TOP.
        ///
        /// In the first step all the section info are drawn on the left top piece of sheet.
        /// In this step the sections are scaled and the sheets are rotated so this method
        /// is useful just to creare one sheet but the main goal of the method is to call it
        /// for each sheet and keep an action log with cells values inside to speed up next
        /// series of requests.
        ///
        /// \param cBlockId Section block id.
        /// \param csName Section name.
        /// \param csLayer Layer name to draw.
        /// \param csLayerQuot Layer name to place quotas.
        /// \param cPointH1 Sheet left top point (exclusive).
        /// \param dScalaX X Scale suggestion for sections (i.e. 200 = 1:200).
        /// \param dScalaY Y Scale suggestion for sections (i.e. 200 = 1:200).
        /// \param dHeightFinche dHeightFinche.
        /// \param dQuotaMin dQuotaMin.
        /// \param dQuotaRif dQuotaRif.
        /// \param nBordoYMax Sheet bounding box minY.
        private void DrawSectionInfoLeftTr(ObjectId cBlockId, String csName, String csLayer, String csLayerQuot, Point3d cPointH1, double dScalaX, double dScalaY,
                                        double nFontSize, double dHeightFinche, double dQuotaMin, double dQuotaRif, double nBordoYMax, bool bDrawHatch, double dAreaSterro, double dAreaRiporto, ref List<AcadEntity> cEntitiesList)
        {
            // One cell is a sixth and a quarter of the table height, e.g. dHeightFinche 12.5 gives
            // nCellHeight 2.
            double nCellHeight = dHeightFinche / 6.25;

            // Calcolo il blocco in cui posizionare le informazioni.
            Point3d cPointH1e = new Point3d(cPointH1.X, cPointH1.Y + (7.5 * nCellHeight), 0);
            // The scales arrive as fractions and are shown as a ratio, e.g. dScalaY 0.1 gives 100
            // and the label "1:100".
            double dScalaX2 = dScalaX * 1000.0;
            double dScalaY2 = dScalaY * 1000.0;
            string lunghezza = ZenriTra.Properties.AnpCustomResource.lblLunghezze;
            if (!string.IsNullOrEmpty(Settings.Default.g_csLunghezze))
            {
                lunghezza = Settings.Default.g_csLunghezze;
            }
            string altezza = ZenriTra.Properties.AnpCustomResource.lblAltezze;
            if (!string.IsNullOrEmpty(Settings.Default.g_csAltezze))
            {
                altezza = Settings.Default.g_csAltezze;
            }
            AcadText cText = AnpPromptMng.DrawTextTr(altezza + "1:" + dScalaY2.ToString(), new Point3d(cPointH1e.X + (1 * nCellHeight), cPointH1e.Y + nFontSize * 2, 0), nFontSize, csLayerQuot);
            cEntitiesList.Add(cText as AcadEntity);
            cText = AnpPromptMng.DrawTextTr(lunghezza + "1:" + dScalaX2.ToString(), new Point3d(cPointH1e.X + (1 * nCellHeight), cPointH1e.Y, 0), nFontSize, csLayerQuot);
            cEntitiesList.Add(cText as AcadEntity);
            // The section name sits 18 cells above the scale labels, or 10 when no areas are
            // drawn.
            double dSectionTextOffsetY = 18; // distance between section name and the bottom of the side parameters list
            if (!bDrawHatch)
            {
                dSectionTextOffsetY = 10; // on last sheet there is only one section and we must limit the vertical distance from left info
            }
            Point3d cSectionNamePoint = new Point3d(cPointH1e.X + (1 * nCellHeight), cPointH1e.Y + (dSectionTextOffsetY * nCellHeight), 0);
            cText = AnpPromptMng.DrawTextTr(csName, cSectionNamePoint, nFontSize * 2, csLayer);
            cEntitiesList.Add(cText as AcadEntity);

            //Salvo l'handle del nome della sezione
            long nIntHandle;
            // The name text's handle is stored on the section block so the name can be found again
            // from the block.
            AnpPromptMng.GetHandleByObjectIdTr(cText.ObjectID, out nIntHandle);
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_NAMEID", nIntHandle.ToString());

            // Aggiungo un AcadPoint in corrispondenza del nome della sezione, notare che questo punto è spostato verso l'alto per questioni di grafica
            // per calcolare l'origine reale occorre scendere di circa 20cm
            // Il punto altezza si trova a circa 1.25 metri a seconda dello zoom scelto e 15 cm a destra
            AcadEntity cPointSect = SavePointTr(csLayer, cBlockId, cSectionNamePoint, "ANP_SECTION_SECTPNTBLEFTTOP");
            cEntitiesList.Add(cPointSect);

            //Salvo la distanza dal bordo superiore in un attributo la distanza sarà poi calcolata nella DrawSheetFramesEntities
            //e spostata di conseguenza
            double dPointH1Y = nBordoYMax - cSectionNamePoint.Y;
            ObjectId cSectPointPntId = new ObjectId((IntPtr)cPointSect.ObjectID);
            Program.AnpDocument.Database.SetXDataTransaction(cSectPointPntId, AnpCommon.AppXDataName, "ANP_LINE_SECTPNTBLEFTTOP", dPointH1Y.ToString());

            //Linea di riferimento in basso a sinistra e al centro delle quote
            cPointH1e = new Point3d(cPointH1.X, cPointH1.Y, 0); // H1 point is already moved from page top/left corner
            AcadLine cLine = AnpPromptMng.DrawLineTr(new Point3d(cPointH1e.X + (1 * nCellHeight), cPointH1e.Y + (1 * nCellHeight), 0), new Point3d(cPointH1e.X + (9.75 * nCellHeight), cPointH1e.Y + (1 * nCellHeight), 0), csLayerQuot);
            cEntitiesList.Add(cLine as AcadEntity);
            cLine = AnpPromptMng.DrawLineTr(new Point3d(cPointH1e.X + (9.75 * nCellHeight), cPointH1e.Y + (1 * nCellHeight), 0), new Point3d(cPointH1e.X + (8.75 * nCellHeight), cPointH1e.Y, 0), csLayerQuot); //trattino oriiontale in basso a destra
            cEntitiesList.Add(cLine as AcadEntity);
            cLine = AnpPromptMng.DrawLineTr(new Point3d(cPointH1e.X + (7.75 * nCellHeight), cPointH1e.Y + (1 * nCellHeight), 0), new Point3d(cPointH1e.X + (8.75 * nCellHeight), cPointH1e.Y, 0), csLayerQuot);//trattino inclinato
            cEntitiesList.Add(cLine as AcadEntity);
            //Draw RifQuota centrato in bottom left
            Point3d cRefQuotaPoint = new Point3d(cPointH1e.X + (1 * nCellHeight), cPointH1e.Y + (1.25 * nCellHeight), 0);
            // The drawn elevation is rounded, formatted and stripped of group commas, e.g. 1234.5
            // with 2 digits becomes "1234.50". The XData below still keeps the unrounded value.
            double roundRefQuota = Math.Round(dQuotaRif, 3);
            cText = AnpPromptMng.DrawTextTr(roundRefQuota.ToString("n" + Settings.Default.g_nNumCifre.ToString()).Replace(",",""), cRefQuotaPoint, nFontSize, csLayerQuot);
            cEntitiesList.Add(cText as AcadEntity);

            // Aggiungo un AcadPoint in corrispondenza della quota di riferimento
            AcadEntity cPointRif = SavePointTr(csLayer, cBlockId, new Point3d(cPointH1e.X + (8.75 * nCellHeight), cPointH1e.Y, 0), "ANP_SECTION_QUOTARIF");
            cEntitiesList.Add(cPointRif);

            // Salvo la quota di riferimento sul database
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_QUOTARIFVAL", dQuotaRif.ToString());

            if (bDrawHatch)
            {

                string AreaSt = ZenriTra.Properties.AnpCustomResource.lblAreaSterro;
                if (!string.IsNullOrEmpty(Settings.Default.g_csAreaSt))
                {
                    AreaSt = Settings.Default.g_csAreaSt;
                }
                // When the custom cut label holds the fill wording, the resource cut label is used
                // instead.
                if (AreaSt== "Area di Riporto: ")
                {
                    AreaSt = ZenriTra.Properties.AnpCustomResource.lblAreaSterro;
                }
                string AreaRpt = ZenriTra.Properties.AnpCustomResource.lblAreaRiporto;
                if (!string.IsNullOrEmpty(Settings.Default.g_csAreaRpt))
                {
                    AreaRpt = Settings.Default.g_csAreaRpt;
                }
                // The same guard applies the other way for the fill label.
                if (AreaRpt == "Area di Sterro: ")
                {
                    AreaRpt = ZenriTra.Properties.AnpCustomResource.lblAreaRiporto;
                }

                // Area di sterro
                if (dAreaSterro != 0)
                {
                    // The cut label starts 17 cells above the base and one cell in.
                    cPointH1e = new Point3d(cPointH1e.X + (1 * nCellHeight), cPointH1e.Y + (17 * nCellHeight), 0);
                    double d = Math.Round(dAreaSterro, 3);
                    string strNumber = d.ToString("n" + Settings.Default.g_nNumCifre.ToString());
                    cText = AnpPromptMng.DrawTextTr(AreaSt + strNumber, cPointH1e, nFontSize, csLayer);
                    cEntitiesList.Add(cText as AcadEntity);
                }

                // Area di riporto
                if (dAreaRiporto != 0)
                {
                    // The fill label is placed two font heights below the current point, which is
                    // below the cut label when one was drawn.
                    cPointH1e = new Point3d(cPointH1e.X, cPointH1e.Y - (nFontSize * 2), 0);
                    double d1 = Math.Round(dAreaRiporto, 3);
                    string strNumber1 = d1.ToString("n" + Settings.Default.g_nNumCifre.ToString());
                    cText = AnpPromptMng.DrawTextTr(AreaRpt + strNumber1, cPointH1e, nFontSize, csLayer);
                    cEntitiesList.Add(cText as AcadEntity);
                }
            }
        }

        /// <summary>
        /// Inserisce il blocco nei punti rappresentativi delle sezioni
        /// </summary>
        /// <param name="cBlock"></param>
        public void InsertSectionsBlock(BlockReference cBlock, List<AnpSection> cSectionsSel, Point3d cPointRif)
        {
            // This is the offset of the picked block from the reference point. Each copy is moved
            // by the same offset from its section's projected axis point.
            double dDiffX = cBlock.Position.X - cPointRif.X;
            double dDiffY = cBlock.Position.Y - cPointRif.Y;
            // bFirst stays false until the first copy is inserted, so nPolyHandle is the handle of
            // that first block.
            bool bFirst = false; long nPolyHandle = 0;
            for (int i = 0; i < cSectionsSel.Count; i++)
            {
                AnpSection cSection = cSectionsSel[i];
                // Sections whose projected axis point is the origin get no block.
                if (cSection.AssePointSectionProj != Point3d.Origin)
                {
                    // Calcola il nuovo punto
                    Point3d cPoint = cSection.AssePointSectionProj;
                    Point3d cPointIns = new Point3d(cPoint.X + dDiffX, cPoint.Y + dDiffY, 0);
                    ObjectId cBlockId;
                    AnpBlockMng.InsertBlk(cBlock, cPointIns, out cBlockId);
                    // Every copy gets the handle of the first inserted block as its
                    // ANP_SECTION_POLYPROJ value, and that first block carries its own handle.
                    if (!bFirst)
                    {
                        bFirst = true;
                        AnpPromptMng.GetHandleByObjectId(cBlockId, out nPolyHandle);
                    }

                    // Setta gli xdata del blocco associandolo ad a una sezione
                    Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", cSection.Handle.ToString());
                    // Associa ogni blocco alla polyline 2d in genere unica
                    Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJ", nPolyHandle.ToString());
                }
            }
        }

        /// <summary>
        /// Disegna le sezioni 
        /// </summary>
        /// <param name="cSectionsSel"></param>
        /// <param name="csName"></param>
        /// <param name="cPolyline"></param>
        /// <param name="cPointAsseRif"></param>
        /// <param name="dScaleX"></param>
        /// <param name="dScaleY"></param>
        /// <param name="nColorIndex"></param>
        /// <param name="bIsPolyProj"></param>
        /// <returns></returns>
        public bool DrawSectionsSubAssembly(ref List<AnpSection> cSectionsSel, String csName, Entity cPolyline, Point3d cPointAsseRif, double dScaleX, double dScaleY, short nColorIndex,
            bool bDrawFinche, bool bCreateGrad, double dAngleS, double dAngleE, bool bIsPolyProj,
            bool bCreateGradDex, double dAngleSDex, double dAngleEDex, bool bExtendIng, Entity cPolyIngSin, Entity cPolyIngDex)
        {
            // Trasforma in lista di punti la spezzata da trasferire
            List<Point3d> lstP3Pline = AnpPolylineMng.GetPoints3DFromPolyline(cPolyline.ObjectId);
            // A polyline with fewer than two vertices cannot be projected, so nothing is drawn.
            if (lstP3Pline.Count <= 1)
            {
                return false;
            }
            // The vertices are reversed when needed so that X increases from the first point to
            // the last.
            if (lstP3Pline[0].X > lstP3Pline[lstP3Pline.Count - 1].X)
            {
                lstP3Pline = AnpUtil.InvertList(lstP3Pline);
            }

            // When two neighbouring vertices share an X, the later one is pushed 0.005 to the
            // right, so that no segment is vertical. The shift can carry on to the next equal X.
            for (int i = 1; i < lstP3Pline.Count; i++)
            {
                Point3d cP0 = lstP3Pline[i - 1];
                Point3d cP1 = lstP3Pline[i];
                if (cP1.X == cP0.X)
                {
                    cP1 = new Point3d(cP0.X + 0.005, cP1.Y, 0);
                    lstP3Pline[i] = cP1;
                }
            }

            // Prepara la lista di punti per le sezioni
            string csLyrName = AnpCommon.LayerSubAssembly;
            ObjectId cLayerId;
            AnpLayerMng.Create(csLyrName, true, null, false, out cLayerId);
            // A reference axis point at the origin is taken as not set, so a warning is shown and
            // the call fails.
            if (cPointAsseRif == Point3d.Origin)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrInsSezStradale2);
                return false;
            }

            // Trasforma in lista di punti i due ingombri
            List<Point3d> lstIngombroSin = new List<Point3d>();
            List<Point3d> lstIngombroDex = new List<Point3d>();
            // The outline polylines are read only when extension is requested, and a null outline
            // leaves its list empty.
            if (bExtendIng)
            {
                if (cPolyIngSin != null)
                {
                    lstIngombroSin = AnpPolylineMng.GetPoints3DFromPolyline(cPolyIngSin.ObjectId);
                }
                if (cPolyIngDex != null)
                {
                    lstIngombroDex = AnpPolylineMng.GetPoints3DFromPolyline(cPolyIngDex.ObjectId);
                }
            }

            // Trasforma la polyline in una lista di distanze dall'asse centrale del tracciato
            List<Point2d> lstDistance = new List<Point2d>();
            string lstPoints = "";
            foreach (Point3d cP in lstP3Pline)
            {
                // Each vertex is stored as an offset from the reference axis point, so the same
                // shape can be placed on any section.
                double dDistY = (cP.Y - cPointAsseRif.Y);
                double dDistX = (cP.X - cPointAsseRif.X);
                Point2d cDist = new Point2d(dDistX, dDistY);
                lstDistance.Add(cDist);
                // The offsets are also saved as text in the form "x!y!x!y!...", with a trailing
                // separator.
                lstPoints += dDistX.ToString() + "!" + dDistY.ToString() + "!";
            }

            // Creo la lista delle sezioni
            string csPolyHandle = cPolyline.Handle.Value.ToString();
            string csTemp;
            // If the given polyline already carries a projection handle, that older handle is kept
            // and the given polyline is erased. Otherwise the polyline's own handle is used.
            if (Program.AnpDocument.Database.GetXData(cPolyline.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJ", out csTemp))
            {
                // Trova la polyline proj e la cancello essendo l'handle più vecchio da quello appena disegnato
                csPolyHandle = csTemp;

                // cancella la vecchia polyline
                AnpPromptMng.DeleteEntity(cPolyline.ObjectId);
            }

            foreach (AnpSection cSection in cSectionsSel)
            {
                // Sections with no projected axis point, that is one equal to the origin, are
                // skipped.
                if (cSection.AssePointSectionProj != Point3d.Origin)
                {
                    List<Point3d> lstConvPnt = new List<Point3d>();
                    Point3d cPoint = cSection.AssePointSectionProj;
                    foreach (Point2d cDist in lstDistance)
                    {
                        Point3d cNewPoint = new Point3d(cPoint.X + cDist.X, cPoint.Y + cDist.Y, 0);
                        lstConvPnt.Add(cNewPoint);
                    }

                    // Estende l'ingombro ai lati
                    if (bExtendIng)
                    {
                        Point3d cLftIng = Point3d.Origin, cRgtIng = Point3d.Origin;
                        GetPointsIngombro(cSection, lstIngombroSin, lstIngombroDex, ref lstConvPnt, out cLftIng, out cRgtIng);
                    }

                    // The first converted point is captured before any grading point is inserted
                    // at the front. The distances saved below are measured from it.
                    Point3d cYMinPntSrc = lstConvPnt[0];
                    List<Point3d> lstSctPnts = AnpPolylineMng.GetPoints3DFromPolyline(cSection.PolylineSectionId);
                    // A grading point is added at the start only if one is found on the section
                    // polyline; if none is found, the shape is left as it is.
                    if (bCreateGrad)
                    {
                        Point3d cGradStart;
                        if (AnpPolylineMng.GetGradingtPoint(lstSctPnts, lstConvPnt[0],
                            true, dAngleS, dAngleE, out cGradStart))
                        {
                            lstConvPnt.Insert(0, cGradStart);
                        }
                    }

                    if (bCreateGradDex)
                    {
                        Point3d cGradEnd;
                        if (AnpPolylineMng.GetGradingtPoint(lstSctPnts, lstConvPnt[lstConvPnt.Count - 1],
                            false, dAngleSDex, dAngleEDex, out cGradEnd))
                        {
                            lstConvPnt.Add(cGradEnd);
                        }
                    }

                    // Crea la nuova polyline
                    AcadPolyline cPolylineProj = AnpPromptMng.DrawPolyline(lstConvPnt, csLyrName, nColorIndex, false);
                    // The COM ObjectID is turned into a managed ObjectId for the XData writes.
                    ObjectId cPolyId = new ObjectId((IntPtr)cPolylineProj.ObjectID);

                    // Setta xdata associanto la polyline alla sezione
                    Program.AnpDocument.Database.SetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", cSection.Handle.ToString());

                    // Se viene chiesto inserisce la finche
                    if (bDrawFinche)
                    {
                        Program.AnpDocument.Database.SetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_SECTIONDF", "1");
                    }
                    else
                    {
                        Program.AnpDocument.Database.SetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_SECTIONDF", "0");
                    }

                    // Imposta xdata per il riferimento alla polyline di riferimento
                    Program.AnpDocument.Database.SetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJ", csPolyHandle);
                    Program.AnpDocument.Database.SetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJNAME", csName);

                    // The Y gap is stored multiplied by the vertical scale, while the X gap is
                    // stored unscaled and taken from AssePointSection rather than the projected
                    // point.
                    if (lstConvPnt.Count > 0)
                    {
                        // distanza dal primo punto utente utile per ingombri ecc
                        double ydist = (cSection.AssePointSectionProj.Y - cYMinPntSrc.Y);
                        Program.AnpDocument.Database.SetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJDIFF", (ydist * dScaleY).ToString());
                        double xdist = (cSection.AssePointSection.X - cYMinPntSrc.X);
                        Program.AnpDocument.Database.SetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJXDIFF", xdist.ToString());
                    }
                    Program.AnpDocument.Database.SetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_POINTPROJPREC", cSection.AssePointSectionProj.Y.ToString());
                    Program.AnpDocument.Database.SetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJSCX", dScaleX.ToString());
                    Program.AnpDocument.Database.SetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJSCY", dScaleY.ToString());
                    Program.AnpDocument.Database.SetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJPNTS", lstPoints);
                    Program.AnpDocument.Database.SetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJCOLOR", nColorIndex.ToString());
                    if (bCreateGrad)
                    {
                        // The slope angle is stretched by the vertical scale through its tangent.
                        // For example, 45° with dScaleY 2 gives atan(2), about 63.43°, stored in
                        // radians.
                        double dRawTanStart = Math.Tan(dAngleS);
                        double dScaledTanStart = Math.Atan(dRawTanStart * dScaleY);
                        Program.AnpDocument.Database.SetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADSTART", dScaledTanStart.ToString());
                        double dRawTanEnd = Math.Tan(dAngleE);
                        double dScaledTanEnd = Math.Atan(dRawTanEnd * dScaleY);
                        Program.AnpDocument.Database.SetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADEND", dScaledTanEnd.ToString());
                    }

                    // Se viene richiesto di memorizzare il percorso 2D elimina la vecchia polyline di percorso usata nel progetto
                    if (bIsPolyProj)
                    {
                        // The previous projection is erased only if it still exists and is not the
                        // new polyline, then the section is pointed at the new one.
                        if (cSection.PolylineProjId.IsValid)
                        {
                            if (!cSection.PolylineProjId.IsErased && cPolyId != cSection.PolylineProjId)
                            {
                                AnpPromptMng.DeleteEntity(cSection.PolylineProjId);
                            }
                        }
                        cSection.PolylineProjId = cPolyId;
                        long nIntHandle;
                        AnpPromptMng.GetHandleByObjectId(cPolyId, out nIntHandle);
                        // The new polyline's handle is stored on the section object so the link
                        // survives a reload.
                        Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJID", nIntHandle.ToString());
                    }
                }
            }
            return true;
        }

    }
}
