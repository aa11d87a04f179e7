using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
    public partial class AnpSectionsMng
    {
        #region Disegno delle sezioni

        //Disegna tutte le sezioni del profilo affiancate a partire dal punto scelto
        public bool DrawSections(AnpProfile cProfile, List<AnpSection> cSections, bool bSelectPoint, bool bClearLayer, out Point3d cPointIns, ref List<string> cWarnings)
        {
            cPointIns = Point3d.Origin;
            if (bSelectPoint && AnpPromptMng.SelectPoint(out cPointIns, "\n" + Properties.AnpCustomResource.msgSelPoinPlot) != 0)
                return false;
            return DrawSectionsFrom(cProfile, cSections, bClearLayer, cPointIns, ref cWarnings, false);
        }

        public bool DrawSectionsTr(AnpProfile cProfile, List<AnpSection> cSections, bool bSelectPoint, bool bClearLayer, out Point3d cPointIns, ref List<string> cWarnings)
        {
            cPointIns = Point3d.Origin;
            if (bSelectPoint && AnpPromptMng.SelectPoint(out cPointIns, "\n" + Properties.AnpCustomResource.msgSelPoinPlot) != 0)
                return false;
            return DrawSectionsFrom(cProfile, cSections, bClearLayer, cPointIns, ref cWarnings, true);
        }

        //Ridisegna le sezioni date a partire dal punto (che avanza oltre l'ultima sezione disegnata)
        public bool RebuildSections(List<AnpSection> cSections, AnpProfile cProfile, bool bSelectPoint, bool bClearLayer, ref Point3d cPointIns, ref List<string> cWarnings)
        {
            if (bSelectPoint && AnpPromptMng.SelectPoint(out cPointIns, "\n" + Properties.AnpCustomResource.msgSelPoinPlot) != 0)
                return false;
            bool bOk = DrawSectionsFrom(cProfile, cSections, bClearLayer, cPointIns, ref cWarnings, false);
            cPointIns = new Point3d(cSections.Count > 0 ? cSections.Max(s => s.BordoRightBottom.X) + cProfile.Sections.WidthCol : cPointIns.X, cPointIns.Y, 0);
            return bOk;
        }

        public bool RebuildSections(List<AnpSection> cSections, AnpProfile cProfile, bool bSelectPoint, bool bClearLayer, ref Point3d cPointIns)
        {
            List<string> cWarnings = new List<string>();
            return RebuildSections(cSections, cProfile, bSelectPoint, bClearLayer, ref cPointIns, ref cWarnings);
        }

        public bool RebuildSectionsTr(List<AnpSection> cSections, AnpProfile cProfile, bool bSelectPoint, bool bClearLayer, ref Point3d cPointIns, ref List<string> cWarnings)
        {
            if (bSelectPoint && AnpPromptMng.SelectPoint(out cPointIns, "\n" + Properties.AnpCustomResource.msgSelPoinPlot) != 0)
                return false;
            return DrawSectionsFrom(cProfile, cSections, bClearLayer, cPointIns, ref cWarnings, true);
        }

        private bool DrawSectionsFrom(AnpProfile cProfile, List<AnpSection> cSections, bool bClearLayer, Point3d cPointIns, ref List<string> cWarnings, bool bTr)
        {
            if (cSections == null || cSections.Count == 0) return false;
            AnpModel cModel;
            if (!(bTr ? Program.AnpDocument.Database.GetModelTr(cProfile.ModelHandle, out cModel) : Program.AnpDocument.Database.GetModel(cProfile.ModelHandle, out cModel)))
            {
                cWarnings.Add(LastError = "Modello del profilo non trovato");
                return false;
            }
            List<AnpSection> cOrdered = OrderSections(cProfile, cSections);
            Hashtable cSectionsPoints;
            bool bPoints = bTr ? GetSectionsPointsTr(cProfile, cModel, ref cOrdered, Properties.AnpCustomResource.msgPBCreaSectionsC, 2, true, true, false, out cSectionsPoints)
                               : GetSectionsPoints(cProfile, cModel, ref cOrdered, Properties.AnpCustomResource.msgPBCreaSectionsC, 2, true, true, false, out cSectionsPoints);
            if (!bPoints) return false;
            List<AnpPoint> cPointsSectProf = GetPolyAndIntersectPoints(cOrdered, cProfile, true);
            List<string> cTxtExport = new List<string>();
            Point3d cPointPlot = cPointIns;
            bool bDrawn = false;
            foreach (AnpSection cSection in cOrdered)
            {
                List<Point3d> cPointsIntersect = cSectionsPoints[cSection] as List<Point3d>;
                if (cPointsIntersect == null || cPointsIntersect.Count < 2)
                {
                    cWarnings.Add(cSection.Name);
                    continue;
                }
                if (bClearLayer && GetSectionGroup(cSection, out Group cGroup))
                    AnpGroupMng.ClearGroup(cGroup, cProfile.Sections.PointRefId);
                cSection.PointRef = cPointPlot;
                double dXMax, dYMax;
                bool bOk = bTr ? DrawSectionTr(cSection, cPointsIntersect, cProfile, cModel, cPointPlot, true, cPointsSectProf, cProfile.Sections.DrawAreeSterroRiporto, out dXMax, out dYMax, ref cTxtExport)
                               : DrawSection(cSection, cPointsIntersect, cProfile, cModel, cPointPlot, true, cPointsSectProf, cProfile.Sections.DrawAreeSterroRiporto, out dXMax, out dYMax, ref cTxtExport);
                if (!bOk)
                {
                    cWarnings.Add(cSection.Name);
                    continue;
                }
                bDrawn = true;
                cPointPlot = new Point3d(Math.Max(dXMax, cPointPlot.X) + cProfile.Sections.WidthCol, cPointPlot.Y, 0);
            }
            return bDrawn;
        }

        //Redisegna in planimetria le linee ed i nomi delle sezioni (scala testi del profilo)
        public void ReDrawSectionsLine(AnpProfile cProfile, List<AnpSection> cSections, ref List<string> cTxtExport)
        {
            foreach (AnpSection cSection in cSections)
            {
                if (cSection.SectionLine == null) continue;
                if (cSection.TextId.IsValid && !cSection.TextId.IsErased)
                    AnpPromptMng.DeleteEntity(cSection.TextId);
                AcadText cText = DrawSecionLineName(cSection.ObjectId, cSection.Name, cSection.SectionLine, cProfile.Sections.ScalePlanimetria,
                    cProfile.Sections.FontHeightTracce, cSection.InvertName, ref cTxtExport);
                if (cText != null && cSection.GroupId.IsValid)
                    AnpGroupMng.AddItem(cSection.GroupId, cText as AcadEntity);
            }
        }
        #endregion

        #region Impaginazione

        //Dispone le sezioni disegnate su una griglia di nNumCol colonne
        public void PrintOrderSections(AnpProfile cProfile, List<AnpSection> cSections, int nNumCol, int nDistXCol, int nDistYRow, bool bGroup, int nNumRow, int nNumMaxGp,
            bool bBox, double dHFoglio, double dWFoglio, double dRaoBox, double dBoxIndex, bool bHeadOnPage, bool bOrdered)
        {
            PrintOrderSectionsEx(cProfile, cSections, nNumCol, nDistXCol, nDistYRow, bBox, dHFoglio, dWFoglio, dRaoBox, bOrdered, false, null);
        }

        public void PrintOrderSectionsTr(AnpProfile cProfile, List<AnpSection> cSections, int nNumCol, int nDistXCol, int nDistYRow, bool bGroup, int nNumRow, int nNumMaxGp,
            bool bBox, double dHFoglio, double dWFoglio, double dRaoBox, double dBoxIndex, bool bHeadOnPage, bool bOrdered)
        {
            PrintOrderSectionsEx(cProfile, cSections, nNumCol, nDistXCol, nDistYRow, bBox, dHFoglio, dWFoglio, dRaoBox, bOrdered, true, null);
        }

        //Impagina le sezioni per fogli dal punto scelto: nCol colonne e nRows righe per foglio
        public void PrintPageSections(Point3d cPointPlot, AnpProfile cProfile, List<AnpSection> cSections, int nCol, int nWidCol, int nHeigRow, bool bHeadOnPage, int nRows,
            int nMaxTx, bool bBox, double dHBox, double dWBox, double dFrame, int nBoxIndex, bool bAllProfile)
        {
            PrintOrderSectionsEx(cProfile, cSections, Math.Max(1, nCol), nWidCol, nHeigRow, bBox, dHBox, dWBox, dFrame, true, false, cPointPlot, Math.Max(1, nRows));
        }

        private void PrintOrderSectionsEx(AnpProfile cProfile, List<AnpSection> cSections, int nNumCol, int nDistXCol, int nDistYRow, bool bBox, double dHFoglio, double dWFoglio,
            double dRaoBox, bool bOrdered, bool bTr, Point3d? cStart, int nRowsPage = 0)
        {
            List<AnpSection> cList = cSections.Where(s => s.PointRef != Point3d.Origin || s.BordoLeftTop != Point3d.Origin).ToList();
            if (cList.Count == 0) return;
            if (bOrdered) cList = OrderSections(cProfile, cList);
            nNumCol = Math.Max(1, nNumCol);
            Point3d cBase = cStart ?? cList[0].BordoLeftTop;
            for (int i = 0; i < cList.Count; i++)
            {
                AnpSection cSection = cList[i];
                int nCol = i % nNumCol;
                int nRow = i / nNumCol;
                double dPageOffsetX = 0;
                if (nRowsPage > 0)
                {
                    int nPage = nRow / nRowsPage;
                    nRow = nRow % nRowsPage;
                    dPageOffsetX = nPage * (dWFoglio > 0 ? dWFoglio + dRaoBox : nNumCol * nDistXCol);
                }
                Point3d cTarget = new Point3d(cBase.X + dPageOffsetX + nCol * nDistXCol, cBase.Y - nRow * nDistYRow, 0);
                Vector3d cMove = cTarget - cSection.BordoLeftTop;
                MoveSection(cSection, cMove, bTr);
                if (bBox)
                {
                    Polyline cBox = new Polyline();
                    cBox.AddVertexAt(0, new Point2d(cSection.BordoLeftTop.X - dRaoBox, cSection.BordoLeftTop.Y + dRaoBox), 0, 0, 0);
                    cBox.AddVertexAt(1, new Point2d(cSection.BordoRightBottom.X + dRaoBox, cSection.BordoLeftTop.Y + dRaoBox), 0, 0, 0);
                    cBox.AddVertexAt(2, new Point2d(cSection.BordoRightBottom.X + dRaoBox, cSection.BordoRightBottom.Y - dRaoBox), 0, 0, 0);
                    cBox.AddVertexAt(3, new Point2d(cSection.BordoLeftTop.X - dRaoBox, cSection.BordoRightBottom.Y - dRaoBox), 0, 0, 0);
                    cBox.Closed = true;
                    AnpPolylineMng.AddPolyline(cBox, AnpCommon.LayerSezioni);
                    if (cSection.GroupId.IsValid)
                        AnpGroupMng.AddItem(cSection.GroupId, cBox.AcadObject as AcadEntity);
                }
            }
        }

        //Sposta tutte le entità del gruppo della sezione
        private static void MoveSection(AnpSection cSection, Vector3d cMove, bool bTr)
        {
            if (cMove.Length < 1e-9) return;
            List<ObjectId> cIds;
            if (!AnpGroupMng.GetGroupEnties(cSection.GroupId, out cIds)) cIds = new List<ObjectId>();
            Matrix3d cMat = Matrix3d.Displacement(cMove);
            if (bTr && AnpTransactionMng.m_ta != null)
            {
                foreach (ObjectId cId in cIds)
                    if (AnpTransactionMng.m_ta.GetObject(cId, OpenMode.ForWrite) is Entity cEnt) cEnt.TransformBy(cMat);
            }
            else
            {
                Database cDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction cTr = cDb.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId cId in cIds)
                        if (cTr.GetObject(cId, OpenMode.ForWrite) is Entity cEnt) cEnt.TransformBy(cMat);
                    cTr.Commit();
                }
            }
            cSection.BordoLeftTop += cMove;
            cSection.BordoRightBottom += cMove;
            cSection.PointRef += cMove;
            cSection.AssePointSection += cMove;
            cSection.AssePointDrawSection += cMove;
            if (cSection.AssePointSectionProj != Point3d.Origin) cSection.AssePointSectionProj += cMove;
        }
        #endregion

        #region Cancellazione e modifica

        //Cancella il disegno delle sezioni (e la linea in planimetria se richiesto)
        public bool DeleteSections(AnpProfile cProfile, List<AnpSection> cSections, bool bDeleteLine)
        {
            if (cSections == null) return false;
            foreach (AnpSection cSection in cSections)
            {
                DeleteSection(cSection, true, bDeleteLine, cProfile.Sections.PointRefId);
                if (cSection.ObjectId.IsValid && !cSection.ObjectId.IsErased)
                    AnpPromptMng.DeleteEntity(cSection.ObjectId);
            }
            return true;
        }

        //Cancella le linee, i testi e le polilinee d'ingombro del profilo
        public void DeleteIngombroSections(AnpProfile cProfile)
        {
            AnpPromptMng.GetEntitiesIdByType("LINE,TEXT,LWPOLYLINE,POLYLINE", out ObjectId[] cIds);
            foreach (ObjectId cId in cIds ?? new ObjectId[0])
            {
                if (Program.AnpDocument.Database.GetXData(cId, AnpCommon.AppXDataName, "ANP_SECTION_ING", out string csValue) && csValue == cProfile.Handle.ToString())
                    AnpPromptMng.DeleteEntity(cId);
            }
        }

        //Cancella la polilinea di progetto (sub assembly) dalle sezioni; bDrawFinche: era la polilinea principale
        public bool DeleteSectionProj(List<AnpSection> cSections, Entity cPolyline, out bool bDrawFinche)
        {
            bDrawFinche = false;
            if (cPolyline == null) return false;
            bool bFound = false;
            foreach (AnpSection cSection in cSections)
            {
                if (cSection.PolylineProjId == cPolyline.ObjectId)
                {
                    cSection.PolylineProjId = ObjectId.Null;
                    Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJID", "");
                    bDrawFinche = true;
                    bFound = true;
                }
            }
            if (!bFound && !Program.AnpDocument.Database.GetXData(cPolyline.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", out string _))
                return false;
            return AnpPromptMng.DeleteEntity(cPolyline.ObjectId);
        }

        //Sezione disegnata che contiene l'entità: 1 trovata, 0 oggetto errato, 2 sezione non valida
        public int GetSectionPolyline(Entity cEntity, List<AnpSection> cSections, out AnpSection cSection)
        {
            cSection = null;
            if (cEntity == null) return 0;
            Point3d cPoint;
            if (cEntity is BlockReference cBlock) cPoint = cBlock.Position;
            else if (cEntity is Curve cCurve) cPoint = cCurve.StartPoint;
            else return 0;
            if (!GetSectionFromPoint(cPoint, cSections, out cSection)) return 0;
            if (!cSection.PolylineSectionId.IsValid || cSection.PolylineSectionId.IsErased) return 2;
            return 1;
        }

        //Come GetSectionPolyline, per una polilinea di progetto già legata ad una sezione
        public int GetSectionPolylineDel(Entity cEntity, List<AnpSection> cSections, out AnpSection cSection)
        {
            cSection = null;
            if (cEntity == null) return 0;
            if (Program.AnpDocument.Database.GetXData(cEntity.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", out string csBlock))
            {
                foreach (AnpSection cSect in cSections)
                {
                    AnpPromptMng.GetHandleByObjectId(cSect.ObjectId, out long nHandle);
                    if (nHandle.ToString() == csBlock)
                    {
                        cSection = cSect;
                        return cSect.PolylineSectionId.IsValid ? 1 : 2;
                    }
                }
            }
            return GetSectionPolyline(cEntity, cSections, out cSection);
        }

        //Sezioni dalle linee scelte: la linea deve tagliare il tracciato
        public void InsertSectionsLine(ObjectId[] cLineIds, AnpProfile cProfile, short nColorIndex, string csPrefix, int nNumSection, List<AnpSection> cSections, ref List<string> cTxtExport)
        {
            List<Point3d> cPointsPoly = cProfile.GetPoints3DFromPolyline3D();
            foreach (ObjectId cLineId in cLineIds ?? new ObjectId[0])
            {
                if (!AnpPromptMng.GetEntityById(cLineId, out DBObject cObj) || !(cObj is Line cLine)) continue;
                int nSeg = AnpPolylineMng.GetIntersectPoints2D(cPointsPoly, cLine.StartPoint, cLine.EndPoint, out List<Point3d> cCross);
                if (cCross == null || cCross.Count == 0) continue;
                Point3d cCenter = cCross[0];
                Point3d cSegStart = cPointsPoly[0], cSegEnd = cPointsPoly[cPointsPoly.Count - 1];
                for (int i = 1; i < cPointsPoly.Count; i++)
                {
                    if (AnpUtil.PointInSegmentAndVertex(cCenter, cPointsPoly[i - 1], cPointsPoly[i]))
                    {
                        cSegStart = cPointsPoly[i - 1];
                        cSegEnd = cPointsPoly[i];
                        break;
                    }
                }
                Point2d c2 = new Point2d(cCenter.X, cCenter.Y);
                double dProfSin = c2.GetDistanceTo(new Point2d(cLine.StartPoint.X, cLine.StartPoint.Y));
                double dProfDex = c2.GetDistanceTo(new Point2d(cLine.EndPoint.X, cLine.EndPoint.Y));
                string csName = GetSectionName(csPrefix, nNumSection, cSections);
                if (DrawSectionLine(csName, cProfile, cSegStart, cCenter, cSegEnd, dProfSin, dProfDex, nColorIndex, cProfile.Handle.ToString(),
                    out Point3d cStart, out Point3d cEnd, out ObjectId _, ref cTxtExport))
                {
                    cSections.Add(new AnpSection(csName, cCenter, cStart, cEnd));
                    nNumSection++;
                }
            }
        }

        //Rinomina le sezioni scelte: prefisso + numero progressivo da nStart, saltando i nomi delle altre
        public void RenameSections(AnpProfile cProfile, ref List<AnpSection> cSectionsSel, string csPrefix, int nStart, List<AnpSection> cSectionsNoSel, ref List<string> cLog)
        {
            int nNum = nStart;
            foreach (AnpSection cSection in OrderSections(cProfile, cSectionsSel))
            {
                string csName = GetSectionName(csPrefix, nNum, cSectionsNoSel);
                cLog.Add(cSection.Name + " -> " + csName);
                cSection.Name = csName;
                if (cSection.ObjectId.IsValid)
                    Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_NAME", csName);
                if (cSection.TextId.IsValid && AnpPromptMng.GetEntityById(cSection.TextId, out DBObject cObj) && cObj is DBText)
                    AnpPromptMng.DeleteEntity(cSection.TextId);
                List<string> cTxt = new List<string>();
                if (cSection.SectionLine != null)
                {
                    AcadText cText = DrawSecionLineName(cSection.ObjectId, csName, cSection.SectionLine, cProfile.Sections.ScalePlanimetria, cProfile.Sections.FontHeightTracce, cSection.InvertName, ref cTxt);
                    if (cText != null && cSection.GroupId.IsValid) AnpGroupMng.AddItem(cSection.GroupId, cText as AcadEntity);
                }
                nNum = int.TryParse(csName.Substring(csPrefix.Length), out int n) ? n + 1 : nNum + 1;
            }
        }
        #endregion

        #region Report

        //Report dei volumi su file di testo
        private void PrintReportVolumi(AnpProfile cProfile, List<AnpSection> cSectionsList, List<AnpVolumiGroup> cVolumiGroups, string csNomeEl)
        {
            string csSezStart = cSectionsList.Count > 0 ? cSectionsList[0].Name : "";
            string csSezEnd = cSectionsList.Count > 0 ? cSectionsList[cSectionsList.Count - 1].Name : "";
            DrawTableVolumi(cProfile.Description, false, cVolumiGroups, csSezStart, csSezEnd, 0, 0, false, csNomeEl);
        }

        //Spazi per allineare la colonna di larghezza nCol dopo il testo precedente
        private static void DrawSpazi(ref TextWriter cWriter, int nCol, string csPrec)
        {
            cWriter.Write(new string(' ', Math.Max(1, nCol - (csPrec ?? "").Length)));
        }
        #endregion
    }
}
