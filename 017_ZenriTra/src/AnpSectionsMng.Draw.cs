using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
    public partial class AnpSectionsMng
    {
        #region Testi delle finche

        //Formato dei numeri delle finche
        private static string FormatNum(double dValue)
        {
            return dValue.ToString("n" + Properties.Settings.Default.g_nNumCifre);
        }

        //Numero del picchetto: scritto solo se lo spazio dal precedente basta per il testo
        private bool AddText(int nPunto, Point3d cPoint, double dFontSize, double dDistDisp, string csLayer, ref List<Entity> cEntitiesList)
        {
            if (dDistDisp < dFontSize) return false;
            string csText = nPunto.ToString();
            AnpPromptMng.AddText(csText, new Point3d(cPoint.X - csText.Length * dFontSize * 0.4, cPoint.Y, 0), dFontSize, csLayer, ref cEntitiesList);
            return true;
        }

        //Valore (distanza parziale) centrato nella cella lunga dDistDraw e alta dHeight
        private void AddText(string csLayer, double dValue, Point3d cPoint, double dFontSize, double dDistDraw, double dHeight, ref List<Entity> cEntitiesList)
        {
            string csText = FormatNum(dValue);
            double dTextWidth = csText.Length * dFontSize * 0.8;
            double dX = cPoint.X + dDistDraw / 2 - dTextWidth / 2;
            double dY = cPoint.Y + dHeight / 2 - dFontSize / 2;
            AnpPromptMng.AddText(csText, new Point3d(dX, dY, 0), dFontSize, csLayer, ref cEntitiesList);
        }

        //Testo verticale: scritto solo se lo spazio dal precedente basta per il testo
        private bool AddVertText(string csText, Point3d cPoint, double dFontSize, double dDistDisp, ref List<Entity> cEntitiesList, string csLayer)
        {
            if (dDistDisp < dFontSize) return false;
            AnpPromptMng.AddVerticalText(csText, cPoint, dFontSize, csLayer, ref cEntitiesList);
            return true;
        }

        private bool AddVertText(double dValue, Point3d cPoint, double dFontSize, double dDistDisp, ref List<Entity> cEntitiesList, string csLayer)
        {
            return AddVertText(FormatNum(dValue), cPoint, dFontSize, dDistDisp, ref cEntitiesList, csLayer);
        }

        //Finche di progetto nella transazione corrente
        private void DrawFincheProjTr(string csLayerProjQuot, string csLayerProjProiez, double dQuotaRif, double nYMin, List<Point3d> cPointsProjList, double dFontFinche, double nFontSize, double dHeightFinche, double dHeightSeg, double dScalaX, double dScalaY, short nColorProjIndex, Point3d cPointSectionStart, Point3d cPointSectionEnd, ref Point3d cPointH1, ref Point3d cPointH2, ref List<Entity> cEntitiesList, bool bDrawLine, ref List<string> cTxtExport)
        {
            DrawFincheProj(csLayerProjQuot, csLayerProjProiez, dQuotaRif, nYMin, cPointsProjList, dFontFinche, nFontSize, dHeightFinche, dHeightSeg, dScalaX, dScalaY, nColorProjIndex, cPointSectionStart, cPointSectionEnd, ref cPointH1, ref cPointH2, ref cEntitiesList, bDrawLine, ref cTxtExport);
        }
        #endregion

        #region Punti di riferimento

        //Punto di riferimento del disegno: breve linea il cui StartPoint è il punto, l'handle è salvato sul blocco
        private AcadEntity SavePoint(string csLayer, ObjectId cBlockId, Point3d cPoint, string csKey)
        {
            AcadLine cLine = AnpPromptMng.DrawLine(cPoint, new Point3d(cPoint.X, cPoint.Y + 0.001, cPoint.Z), csLayer);
            if (cLine == null) return null;
            AnpPromptMng.GetHandleByObjectId(cLine.ObjectID, out long nHandle);
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, csKey, nHandle.ToString());
            return cLine as AcadEntity;
        }

        private AcadEntity SavePointTr(string csLayer, ObjectId cBlockId, Point3d cPoint, string csKey)
        {
            AcadLine cLine = AnpPromptMng.DrawLineTr(cPoint, new Point3d(cPoint.X, cPoint.Y + 0.001, cPoint.Z), csLayer);
            if (cLine == null) return null;
            AnpPromptMng.GetHandleByObjectIdTr(cLine.ObjectID, out long nHandle);
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, csKey, nHandle.ToString());
            return cLine as AcadEntity;
        }
        #endregion

        #region Linea e nome della sezione in planimetria

        //Nome della sezione scritto all'estremo della traccia (all'inizio se invertito), parallelo alla traccia
        public AcadText DrawSecionLineName(ObjectId cBlockId, string csName, Line cLine, double dScale, double dFontHeight, bool bInvert, ref List<string> cTxtExport)
        {
            GetSectionNamePosition(cLine, dScale, dFontHeight, bInvert, out Point3d cPos, out double dHeight, out double dAngle);
            AnpLayerMng.Create(AnpCommon.LayerSezioniTracceName, out ObjectId _);
            AcadText cText = AnpPromptMng.DrawText(csName, cPos, dHeight, dAngle, AnpCommon.LayerSezioniTracceName);
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_NAME", csName);
            SaveSectionNameId(cBlockId, cText, false);
            cTxtExport?.Add(csName);
            return cText;
        }

        public AcadText DrawSecionLineNameTr(ObjectId cBlockId, string csName, Line cLine, double dScale, double dFontHeight, bool bInvert, ref List<string> cTxtExport)
        {
            GetSectionNamePosition(cLine, dScale, dFontHeight, bInvert, out Point3d cPos, out double dHeight, out double dAngle);
            AnpLayerMng.CreateTransaction(AnpCommon.LayerSezioniTracceName, out ObjectId _);
            AcadText cText = AnpPromptMng.DrawTextTr(csName, cPos, dHeight, AnpCommon.LayerSezioniTracceName, dAngle);
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_NAME", csName);
            SaveSectionNameId(cBlockId, cText, true);
            cTxtExport?.Add(csName);
            return cText;
        }

        private static void GetSectionNamePosition(Line cLine, double dScale, double dFontHeight, bool bInvert, out Point3d cPos, out double dHeight, out double dAngle)
        {
            dHeight = dFontHeight * (dScale > 0 ? dScale : 1);
            Point3d cFrom = bInvert ? cLine.EndPoint : cLine.StartPoint;
            Point3d cTo = bInvert ? cLine.StartPoint : cLine.EndPoint;
            Vector3d cDir = new Vector3d(cTo.X - cFrom.X, cTo.Y - cFrom.Y, 0);
            dAngle = Math.Atan2(cDir.Y, cDir.X);
            Vector3d cUnit = cDir.Length > 0 ? cDir.GetNormal() : Vector3d.XAxis;
            cPos = new Point3d(cTo.X + cUnit.X * dHeight * 0.5, cTo.Y + cUnit.Y * dHeight * 0.5, 0);
        }

        private static void SaveSectionNameId(ObjectId cBlockId, AcadText cText, bool bTr)
        {
            if (cText == null || !cBlockId.IsValid) return;
            AnpPromptMng.GetHandleByObjectId(cText.ObjectID, out long nHandle);
            if (bTr)
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_TEXTID", nHandle.ToString());
            else
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_TEXTID", nHandle.ToString());
        }
        #endregion

        #region Sub assembly

        //Sub assembly della sezione (polilinee legate al blocco o alla linea di sezione): layer e scala del disegno
        private void DrawSubAssemblies(string csLayer, ObjectId cLineId, ObjectId cBlockId, double dScaleX, double dScaleY, AnpSection cSection, AnpProfile cProfile)
        {
            foreach (ObjectId cSubId in GetSubAssemblies(cLineId, cBlockId, cSection))
            {
                AnpPromptMng.SetLayerEntity(cSubId, csLayer);
                DrawSubAssemblyScale(cSection, cProfile, cSubId);
            }
        }

        private void DrawSubAssembliesTr(string csLayer, ObjectId cLineId, ObjectId cBlockId, double dScaleX, double dScaleY, AnpSection cSection, AnpProfile cProfile)
        {
            foreach (ObjectId cSubId in GetSubAssemblies(cLineId, cBlockId, cSection))
            {
                AnpPromptMng.SetLayerEntityOneTr(AnpTransactionMng.m_ta, cSubId, csLayer);
                DrawSubAssemblyScaleTr(cSection, cProfile, cSubId);
            }
        }

        private static List<ObjectId> GetSubAssemblies(ObjectId cLineId, ObjectId cBlockId, AnpSection cSection)
        {
            List<ObjectId> cSubs = new List<ObjectId>();
            AnpPromptMng.GetHandleByObjectId(cBlockId, out long nBlockHandle);
            long nLineHandle = 0;
            if (cLineId.IsValid) AnpPromptMng.GetHandleByObjectId(cLineId, out nLineHandle);
            AnpLayerMng.GetEntIdArrayFromLayer(AnpCommon.LayerSubAssembly, "LWPOLYLINE,POLYLINE,HATCH", out ObjectId[] cIds);
            foreach (ObjectId cId in cIds ?? new ObjectId[0])
            {
                if (cId == cSection.PolylineProjId || cId.IsErased) continue;
                if (Program.AnpDocument.Database.GetXData(cId, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", out string csValue)
                    && (csValue == nBlockHandle.ToString() || (nLineHandle != 0 && csValue == nLineHandle.ToString())))
                    cSubs.Add(cId);
            }
            return cSubs;
        }
        #endregion

        #region Asse di progetto

        //Punto d'asse del progetto nel disegno della sezione: freccia e quota di progetto
        public bool DrawPointAxeProj(AnpSection cSection, ObjectId cBlockId, AnpProfile cProfile, List<AnpPoint> cPointsProfileSectList, Point3d cPointAsse, double dQuotaAsse,
            Point3d cPointAsseSect, bool bDrawText, Point3d cPointAsseDraw, ref List<AcadEntity> cEntitiesList, out Point3d cPointAxeIns, out Point3d cPDrawQuotaProj)
        {
            return DrawPointAxeProjEx(cSection, cBlockId, cProfile, cPointsProfileSectList, cPointAsse, dQuotaAsse, cPointAsseSect, bDrawText, cPointAsseDraw, ref cEntitiesList, out cPointAxeIns, out cPDrawQuotaProj, false);
        }

        public bool DrawPointAxeProjTr(AnpSection cSection, ObjectId cBlockId, AnpProfile cProfile, List<AnpPoint> cPointsProfileSectList, Point3d cPointAsse, double dQuotaAsse,
            Point3d cPointAsseSect, bool bDrawText, Point3d cPointAsseDraw, ref List<AcadEntity> cEntitiesList, out Point3d cPointAxeIns, out Point3d cPDrawQuotaProj)
        {
            return DrawPointAxeProjEx(cSection, cBlockId, cProfile, cPointsProfileSectList, cPointAsse, dQuotaAsse, cPointAsseSect, bDrawText, cPointAsseDraw, ref cEntitiesList, out cPointAxeIns, out cPDrawQuotaProj, true);
        }

        private bool DrawPointAxeProjEx(AnpSection cSection, ObjectId cBlockId, AnpProfile cProfile, List<AnpPoint> cPointsProfileSectList, Point3d cPointAsse, double dQuotaAsse,
            Point3d cPointAsseSect, bool bDrawText, Point3d cPointAsseDraw, ref List<AcadEntity> cEntitiesList, out Point3d cPointAxeIns, out Point3d cPDrawQuotaProj, bool bTr)
        {
            cPointAxeIns = Point3d.Origin;
            cPDrawQuotaProj = Point3d.Origin;
            double dQuotaProj;
            bool bOk = bTr ? GetQuotaAxeProjPointTr(cProfile, cPointsProfileSectList, cPointAsse, out dQuotaProj)
                           : GetQuotaAxeProjPoint(cProfile, cPointsProfileSectList, cPointAsse, out dQuotaProj);
            if (!bOk) return false;

            double dScaleY = cProfile.Sections.ScaleYDraw != 0 ? cProfile.Sections.ScaleYDraw : 1;
            double dScaleX = cProfile.Sections.ScaleX != 0 ? cProfile.Sections.ScaleX : 1;
            cPointAxeIns = new Point3d(cPointAsseSect.X, cPointAsseSect.Y + (dQuotaProj - dQuotaAsse) / dScaleY, 0);
            string csLayer = AnpCommon.LayerSezioniAsse;
            //freccia verso il basso sul punto di progetto
            Point3d cTop = new Point3d(cPointAxeIns.X, cPointAxeIns.Y + 1.0 * dScaleX, 0);
            AddAxeLine(cTop, cPointAxeIns, csLayer, bTr, ref cEntitiesList);
            AddAxeLine(cPointAxeIns, new Point3d(cPointAxeIns.X - 0.5 * dScaleX, cTop.Y, 0), csLayer, bTr, ref cEntitiesList);
            AddAxeLine(cPointAxeIns, new Point3d(cPointAxeIns.X + 0.5 * dScaleX, cTop.Y, 0), csLayer, bTr, ref cEntitiesList);
            if (bDrawText)
            {
                double dFont = cProfile.Sections.FontSizeDraw > 0 ? cProfile.Sections.FontSizeDraw : 1;
                cPDrawQuotaProj = new Point3d(cPointAxeIns.X + dFont / 2, cTop.Y + dFont / 2, 0);
                AcadText cText = bTr ? AnpPromptMng.DrawTextTr(FormatNum(dQuotaProj), cPDrawQuotaProj, dFont, csLayer)
                                     : AnpPromptMng.DrawText(FormatNum(dQuotaProj), cPDrawQuotaProj, dFont, csLayer);
                if (cText != null) cEntitiesList.Add(cText as AcadEntity);
            }
            cSection.AssePointSectionProj = cPointAxeIns;
            AcadEntity cEnt = bTr ? SavePointTr(csLayer, cBlockId, cPointAxeIns, "ANP_SECTION_PNTASSEPROJID")
                                  : SavePoint(csLayer, cBlockId, cPointAxeIns, "ANP_SECTION_PNTASSEPROJID");
            if (cEnt != null) cEntitiesList.Add(cEnt);
            return true;
        }

        private static void AddAxeLine(Point3d p1, Point3d p2, string csLayer, bool bTr, ref List<AcadEntity> cEntitiesList)
        {
            AcadLine cLine = bTr ? AnpPromptMng.DrawLineTr(p1, p2, csLayer) : AnpPromptMng.DrawLine(p1, p2, csLayer);
            if (cLine != null) cEntitiesList.Add(cLine as AcadEntity);
        }
        #endregion
    }
}
