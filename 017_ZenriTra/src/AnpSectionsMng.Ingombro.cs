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
        #region Ingombro

        //Ingombro della sezione: estremi della polilinea di progetto (o dei suoi incontri col terreno) rispetto all'asse
        public void DrawSectionIngombro(AnpProfile cProfile, AnpSection cSection, bool bIngTerreno, bool bDiffQuote, ref List<AcadEntity> cEntitiesList)
        {
            DrawSectionIngombroEx(cProfile, cSection, bIngTerreno, bDiffQuote, ref cEntitiesList, false);
        }

        public void DrawSectionIngombroTr(AnpProfile cProfile, AnpSection cSection, bool bIngTerreno, bool bDiffQuote, ref List<AcadEntity> cEntitiesList)
        {
            DrawSectionIngombroEx(cProfile, cSection, bIngTerreno, bDiffQuote, ref cEntitiesList, true);
        }

        private void DrawSectionIngombroEx(AnpProfile cProfile, AnpSection cSection, bool bIngTerreno, bool bDiffQuote, ref List<AcadEntity> cEntitiesList, bool bTr)
        {
            if (!cSection.PolylineProjId.IsValid || cSection.PolylineProjId.IsErased) return;
            List<Point3d> cPointsProj = AnpPolylineMng.GetPoints3DFromPolyline(cSection.PolylineProjId);
            if (cPointsProj.Count < 2) return;
            List<Point3d> cPointsTerr = cSection.PolylineSectionId.IsValid ? AnpPolylineMng.GetPoints3DFromPolyline(cSection.PolylineSectionId) : new List<Point3d>();
            Point3d cLeft = cPointsProj.OrderBy(p => p.X).First();
            Point3d cRight = cPointsProj.OrderBy(p => p.X).Last();
            if (bIngTerreno && cPointsTerr.Count > 1)
            {
                //estremi dove il progetto incontra il terreno
                List<Point3d> cCross = new List<Point3d>();
                for (int i = 1; i < cPointsProj.Count; i++)
                {
                    AnpPolylineMng.GetIntersectPoints2D(cPointsTerr, cPointsProj[i - 1], cPointsProj[i], out List<Point3d> cPts);
                    if (cPts != null) cCross.AddRange(cPts);
                }
                if (cCross.Count > 0)
                {
                    cLeft = cCross.OrderBy(p => p.X).First();
                    cRight = cCross.OrderBy(p => p.X).Last();
                }
            }
            double dScaleX = cProfile.Sections.ScaleXDraw != 0 ? cProfile.Sections.ScaleXDraw : 1;
            double dScaleY = cProfile.Sections.ScaleYDraw != 0 ? cProfile.Sections.ScaleYDraw : 1;
            Point3d cAsse = cSection.AssePointSectionProj != Point3d.Origin ? cSection.AssePointSectionProj : cSection.AssePointSection;
            cSection.IngombroLeft = Math.Round(Math.Abs(cAsse.X - cLeft.X) * dScaleX, 3);
            cSection.IngombroRigth = Math.Round(Math.Abs(cRight.X - cAsse.X) * dScaleX, 3);
            cSection.IngombroLeftText = FormatNum(cSection.IngombroLeft);
            cSection.IngombroRigthText = FormatNum(cSection.IngombroRigth);

            string csLayer = AnpCommon.LayerIngombro;
            string csLayerQuote = AnpCommon.LayerIngombroQuote;
            double dFont = cProfile.Sections.FontSizeDraw > 0 ? cProfile.Sections.FontSizeDraw : 1;
            double dYBottom = cSection.BordoRightBottom != Point3d.Origin ? cSection.BordoRightBottom.Y : Math.Min(cLeft.Y, cRight.Y) - 5 * dFont;
            foreach (var cItem in new[] { (cLeft, cSection.IngombroLeftText), (cRight, cSection.IngombroRigthText) })
            {
                Point3d p = cItem.Item1;
                AcadLine cLine = bTr ? AnpPromptMng.DrawLineTr(p, new Point3d(p.X, dYBottom, 0), csLayer) : AnpPromptMng.DrawLine(p, new Point3d(p.X, dYBottom, 0), csLayer);
                TagIngombro(cLine as AcadEntity, cProfile, cSection, ref cEntitiesList);
                Point3d cTextPos = new Point3d(p.X - dFont / 2, dYBottom + dFont, 0);
                AcadText cText = bTr ? AnpPromptMng.DrawTextTr(cItem.Item2, cTextPos, dFont, csLayerQuote, Math.PI / 2) : AnpPromptMng.DrawText(cItem.Item2, cTextPos, dFont, Math.PI / 2, csLayerQuote);
                TagIngombro(cText as AcadEntity, cProfile, cSection, ref cEntitiesList);
                if (bDiffQuote && cPointsTerr.Count > 1)
                {
                    //differenza di quota fra progetto e terreno all'estremo
                    double dYTerr = InterpolaY(cPointsTerr, p.X);
                    string csDiff = FormatNum((p.Y - dYTerr) * dScaleY);
                    Point3d cDiffPos = new Point3d(p.X + dFont / 2, p.Y + dFont, 0);
                    AcadText cDiff = bTr ? AnpPromptMng.DrawTextTr(csDiff, cDiffPos, dFont, csLayerQuote, Math.PI / 2) : AnpPromptMng.DrawText(csDiff, cDiffPos, dFont, Math.PI / 2, csLayerQuote);
                    TagIngombro(cDiff as AcadEntity, cProfile, cSection, ref cEntitiesList);
                }
            }
            if (cSection.ObjectId.IsValid)
            {
                if (bTr)
                {
                    Program.AnpDocument.Database.SetXDataTransaction(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_INGLEFT", cSection.IngombroLeft.ToString());
                    Program.AnpDocument.Database.SetXDataTransaction(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_INGRIGTH", cSection.IngombroRigth.ToString());
                }
                else
                {
                    Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_INGLEFT", cSection.IngombroLeft.ToString());
                    Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_INGRIGTH", cSection.IngombroRigth.ToString());
                }
            }
        }

        private static double InterpolaY(List<Point3d> cPoints, double dX)
        {
            for (int i = 1; i < cPoints.Count; i++)
            {
                Point3d a = cPoints[i - 1], b = cPoints[i];
                if ((dX - a.X) * (dX - b.X) <= 0 && Math.Abs(b.X - a.X) > 1e-12)
                    return a.Y + (b.Y - a.Y) * (dX - a.X) / (b.X - a.X);
            }
            return cPoints.OrderBy(p => Math.Abs(p.X - dX)).First().Y;
        }

        //Le entità d'ingombro portano l'handle del profilo (ANP_SECTION_ING) e della sezione (ANP_SECTION_INGS)
        private static void TagIngombro(AcadEntity cEnt, AnpProfile cProfile, AnpSection cSection, ref List<AcadEntity> cEntitiesList)
        {
            if (cEnt == null) return;
            ObjectId cId = new ObjectId(new IntPtr(cEnt.ObjectID));
            Program.AnpDocument.Database.SetXData(cId, AnpCommon.AppXDataName, "ANP_SECTION_ING", cProfile.Handle.ToString());
            Program.AnpDocument.Database.SetXData(cId, AnpCommon.AppXDataName, "ANP_SECTION_INGS", cSection.Handle.ToString());
            cEntitiesList.Add(cEnt);
        }

        //Ingombri di tutte le sezioni, con le polilinee d'ingombro in planimetria se richieste
        public void DrawSectionsIngombro(AnpProfile cProfile, List<AnpSection> cSections, bool bDrawPoly, bool bIngTerreno, bool bDiffQuote)
        {
            DeleteIngombroSections(cProfile);
            foreach (AnpSection cSection in cSections)
            {
                List<AcadEntity> cEnts = new List<AcadEntity>();
                DrawSectionIngombro(cProfile, cSection, bIngTerreno, bDiffQuote, ref cEnts);
                if (cSection.GroupId.IsValid && cEnts.Count > 0)
                    AnpGroupMng.AddItems(cSection.GroupId, cEnts);
            }
            if (bDrawPoly)
                DrawSectionsIngombroPlanimetria(cProfile, cSections);
        }

        //Polilinee d'ingombro sinistra e destra in planimetria lungo le linee di sezione
        public void DrawSectionsIngombroPlanimetria(AnpProfile cProfile, List<AnpSection> cSections)
        {
            List<Point3d> cLeft = new List<Point3d>(), cRight = new List<Point3d>();
            foreach (AnpSection cSection in OrderSections(cProfile, cSections))
            {
                if (cSection.SectionLine == null || (cSection.IngombroLeft == 0 && cSection.IngombroRigth == 0)) continue;
                Vector3d cDir = cSection.SectionLine.EndPoint - cSection.SectionLine.StartPoint;
                cDir = new Vector3d(cDir.X, cDir.Y, 0);
                if (cDir.Length < 1e-9) continue;
                cDir = cDir.GetNormal();
                Point3d cAsse = new Point3d(cSection.AssePointLine.X, cSection.AssePointLine.Y, 0);
                cLeft.Add(cAsse - cDir * cSection.IngombroLeft);
                cRight.Add(cAsse + cDir * cSection.IngombroRigth);
            }
            foreach (List<Point3d> cPoints in new[] { cLeft, cRight })
            {
                if (cPoints.Count < 2) continue;
                Polyline cPoly = new Polyline();
                for (int i = 0; i < cPoints.Count; i++)
                    cPoly.AddVertexAt(i, new Point2d(cPoints[i].X, cPoints[i].Y), 0, 0, 0);
                if (AnpPolylineMng.AddPolyline(cPoly, AnpCommon.LayerIngombro) != null)
                    Program.AnpDocument.Database.SetXData(cPoly.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_ING", cProfile.Handle.ToString());
            }
        }
        #endregion

        #region Sub assembly

        //Overload con la sezione di partenza al posto del punto d'asse e senza scarpata destra
        public bool DrawSectionsSubAssembly(ref List<AnpSection> cSectionsSel, String csName, Entity cPolyline, AnpSection cSectionStart, double dScaleX, double dScaleY, short nColorIndex,
            bool bDrawFinche, bool bCreateGrad, double dAngleS, double dAngleE, bool bIsPolyProj)
        {
            return DrawSectionsSubAssembly(ref cSectionsSel, csName, cPolyline, cSectionStart.AssePointSectionProj, dScaleX, dScaleY, nColorIndex, bDrawFinche, bCreateGrad, dAngleS, dAngleE,
                bIsPolyProj, false, 0, 0, false, (Entity)null, (Entity)null);
        }

        //Overload senza polilinee d'ingombro
        public bool DrawSectionsSubAssembly(ref List<AnpSection> cSectionsSel, String csName, Entity cPolyline, Point3d cPointAsseRif, double dScaleX, double dScaleY, short nColorIndex,
            bool bDrawFinche, bool bCreateGrad, double dAngleS, double dAngleE, bool bIsPolyProj, bool bCreateGradDex, double dAngleSDex, double dAngleEDex,
            bool bUpdAreaProj, double? dAreaProj, double? dAreaRilevato)
        {
            return DrawSectionsSubAssembly(ref cSectionsSel, csName, cPolyline, cPointAsseRif, dScaleX, dScaleY, nColorIndex, bDrawFinche, bCreateGrad, dAngleS, dAngleE,
                bIsPolyProj, bCreateGradDex, dAngleSDex, dAngleEDex, false, (Entity)null, (Entity)null);
        }

        //Copia il retino (sub assembly) in ogni sezione, riferito al punto d'asse di progetto
        public static bool DrawSectionsSubAssemblyHatch(ref List<AnpSection> cSectionsSel, string csName, Point3d cPointAsseRif, double dScaleX, double dScaleY, bool bIsPolyProj, AnpHatch cHatch)
        {
            if (cHatch == null || cHatch.Polyline == null) return false;
            List<Point3d> cBoundary = AnpPolylineMng.GetPoints3DFromPolyline(cHatch.Polyline);
            bool bDone = false;
            foreach (AnpSection cSection in cSectionsSel)
            {
                if (cSection.AssePointSectionProj == Point3d.Origin) continue;
                Vector3d cMove = cSection.AssePointSectionProj - cPointAsseRif;
                Polyline cPoly = new Polyline();
                for (int i = 0; i < cBoundary.Count; i++)
                    cPoly.AddVertexAt(i, new Point2d(cBoundary[i].X + cMove.X, cBoundary[i].Y + cMove.Y), 0, 0, 0);
                cPoly.Closed = true;
                if (AnpPolylineMng.AddPolyline(cPoly, AnpCommon.LayerSubAssembly) == null) continue;
                Database cDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                ObjectId cHatchId;
                using (Transaction cTr = cDb.TransactionManager.StartTransaction())
                {
                    BlockTable cBt = cTr.GetObject(cDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord cBtr = cTr.GetObject(cBt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    Hatch cNew = new Hatch();
                    cNew.SetDatabaseDefaults();
                    cNew.Layer = AnpCommon.LayerSubAssembly;
                    cNew.ColorIndex = cHatch.ColorIndex;
                    cHatchId = cBtr.AppendEntity(cNew);
                    cTr.AddNewlyCreatedDBObject(cNew, true);
                    cNew.SetHatchPattern(cHatch.PatternType, cHatch.PatternName);
                    cNew.AppendLoop(HatchLoopTypes.Outermost, new ObjectIdCollection(new[] { cPoly.ObjectId }));
                    cNew.EvaluateHatch(true);
                    cTr.Commit();
                }
                AnpPromptMng.GetHandleByObjectId(cSection.ObjectId, out long nBlockHandle);
                foreach (ObjectId cId in new[] { cPoly.ObjectId, cHatchId })
                {
                    Program.AnpDocument.Database.SetXData(cId, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", nBlockHandle.ToString());
                    Program.AnpDocument.Database.SetXData(cId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJNAME", csName);
                    Program.AnpDocument.Database.SetXData(cId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJSCALE", dScaleY.ToString());
                }
                if (cSection.GroupId.IsValid)
                    AnpGroupMng.AddItem(cSection.GroupId, cPoly.AcadObject as AcadEntity);
                bDone = true;
            }
            return bDone;
        }

        //Scarpata dal punto cPointGrad (riferito a cPointRef) fino al terreno di ogni sezione
        public bool DrawSectionsSubAssemblyGrad(List<AnpSection> cSectionsSel, Point3d cPointGrad, Point3d cPointRef, double dScaleX, double dScaleY, double dAngle1, double dAngle2,
            bool bIsLeft, short nColorIndex, bool bDrawFinche)
        {
            bool bDone = false;
            Vector3d cOffset = cPointGrad - cPointRef;
            foreach (AnpSection cSection in cSectionsSel)
            {
                if (cSection.AssePointSectionProj == Point3d.Origin) continue;
                Point3d cStart = cSection.AssePointSectionProj + cOffset;
                List<Point3d> cPointsTerr = AnpPolylineMng.GetPoints3DFromPolyline(cSection.PolylineSectionId);
                if (!AnpPolylineMng.GetGradingtPoint(cPointsTerr, cStart, bIsLeft, dAngle1, dAngle2, out Point3d cEnd)) continue;
                Polyline cPoly = new Polyline();
                cPoly.AddVertexAt(0, new Point2d(cStart.X, cStart.Y), 0, 0, 0);
                cPoly.AddVertexAt(1, new Point2d(cEnd.X, cEnd.Y), 0, 0, 0);
                cPoly.ColorIndex = nColorIndex;
                if (AnpPolylineMng.AddPolyline(cPoly, AnpCommon.LayerSubAssembly) == null) continue;
                AnpPromptMng.GetHandleByObjectId(cSection.ObjectId, out long nBlockHandle);
                Program.AnpDocument.Database.SetXData(cPoly.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", nBlockHandle.ToString());
                Program.AnpDocument.Database.SetXData(cPoly.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_SECTIONDF", bDrawFinche ? "1" : "0");
                Program.AnpDocument.Database.SetXData(cPoly.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJSCALE", dScaleY.ToString());
                if (cSection.GroupId.IsValid)
                    AnpGroupMng.AddItem(cSection.GroupId, cPoly.AcadObject as AcadEntity);
                bDone = true;
            }
            return bDone;
        }

        //Polilinee di progetto scelte dall'utente: ognuna diventa il progetto della sezione che la contiene
        public bool SelectAndDrawPolylinesProj(AnpProfile cProfile, List<AnpSection> cSections, ref List<string> cLog)
        {
            if (AnpPromptMng.SelectEntities("LWPOLYLINE,POLYLINE", Properties.AnpCustomResource.msgSelLine, out ObjectId[] cIds) != IDMPrompt.OK)
                return false;
            bool bDone = false;
            foreach (ObjectId cId in cIds)
            {
                if (!AnpPromptMng.GetEntityById(cId, out DBObject cObj) || !(cObj is Entity cEnt)) continue;
                if (GetSectionPolyline(cEnt, cSections, out AnpSection cSection) != 1)
                {
                    cLog.Add(cId.Handle.ToString());
                    continue;
                }
                List<AnpSection> cList = new List<AnpSection> { cSection };
                if (DrawSectionsSubAssembly(ref cList, cSection.Name + "_PRJ", cEnt, cSection.AssePointSectionProj, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw,
                    cProfile.Sections.ColorIndex, true, false, 0, 0, true, false, 0, 0, false, (Entity)null, (Entity)null))
                    bDone = true;
                else
                    cLog.Add(cSection.Name);
            }
            return bDone;
        }
        #endregion
    }
}
