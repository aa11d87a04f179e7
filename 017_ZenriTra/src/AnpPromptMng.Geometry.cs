using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using AcColor = Autodesk.AutoCAD.Colors.Color;

namespace ZenriTra
{
    public partial class AnpPromptMng
    {
        #region tratteggi

        private static Hatch NewHatch(ObjectId cBoundaryId, bool bIsPatternDefault, double dElevation)
        {
            Hatch pHatch = new Hatch();
            pHatch.SetDatabaseDefaults();
            pHatch.Normal = Vector3d.ZAxis;
            pHatch.Elevation = dElevation;
            if (bIsPatternDefault)
            {
                pHatch.PatternScale = 1.0;
                pHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
            }
            else
            {
                pHatch.PatternScale = (double)Settings.Default.g_TrattAreeScale;
                pHatch.SetHatchPattern(HatchPatternType.PreDefined, Settings.Default.g_TrattAree);
            }
            return pHatch;
        }

        private static void CloseHatch(Hatch pHatch, ObjectId cBoundaryId)
        {
            ObjectIdCollection cIds = new ObjectIdCollection();
            cIds.Add(cBoundaryId);
            pHatch.Associative = true;
            pHatch.AppendLoop(HatchLoopTypes.Default, cIds);
            pHatch.EvaluateHatch(true);
        }

        /// <summary>
        /// Tratteggio del contorno pPolyId nella transazione del chiamante; con bMoveToBottom va sotto alle altre entità.
        /// </summary>
        public static AcadHatch DrawHatchOneTr(Database cDb, Transaction ta, ObjectId pPolyId, string csLayer, bool bIsPatternDefault, bool bMoveToBottom)
        {
            Hatch pHatch = NewHatch(pPolyId, bIsPatternDefault, 0.0);
            AppendEntityOneTr(cDb, ta, pHatch, csLayer);
            CloseHatch(pHatch, pPolyId);
            if (bMoveToBottom)
                HatchToBottom(cDb, ta, pHatch.ObjectId);
            return pHatch.AcadObject as AcadHatch;
        }

        private static void HatchToBottom(Database cDb, Transaction ta, ObjectId cId)
        {
            BlockTable acBlkTbl = (BlockTable)ta.GetObject(cDb.BlockTableId, OpenMode.ForRead);
            BlockTableRecord acBlkTblRec = (BlockTableRecord)ta.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForRead);
            DrawOrderTable cOrder = (DrawOrderTable)ta.GetObject(acBlkTblRec.DrawOrderTableId, OpenMode.ForWrite);
            ObjectIdCollection cIds = new ObjectIdCollection();
            cIds.Add(cId);
            cOrder.MoveToBottom(cIds);
        }

        /// <summary>
        /// Tratteggio (in una propria transazione).
        /// </summary>
        public static AcadHatch DrawHatch(ObjectId pPolyId, string csLayer, bool bIsPatternDefault, bool bMoveToBottom)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                using (Transaction ta = doc.Database.TransactionManager.StartTransaction())
                {
                    AcadHatch cHatch = DrawHatchOneTr(doc.Database, ta, pPolyId, csLayer, bIsPatternDefault, bMoveToBottom);
                    ta.Commit();
                    return cHatch;
                }
            }
        }

        /// <summary>
        /// Tratteggio di colore cColor alla quota dElevation (in una propria transazione).
        /// </summary>
        public static AcadHatch DrawHatch(ObjectId pPolyId, string csLayer, System.Drawing.Color cColor, bool bIsPatternDefault, bool bMoveToBottom, double dElevation)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = doc.Database;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    Hatch pHatch = NewHatch(pPolyId, bIsPatternDefault, dElevation);
                    pHatch.Color = AcColor.FromColor(cColor);
                    AppendEntityOneTr(db, ta, pHatch, csLayer);
                    CloseHatch(pHatch, pPolyId);
                    if (bMoveToBottom)
                        HatchToBottom(db, ta, pHatch.ObjectId);
                    ta.Commit();
                    return pHatch.AcadObject as AcadHatch;
                }
            }
        }

        /// <summary>
        /// Tratteggio pieno di colore cColor nella transazione e nel blocco del chiamante.
        /// </summary>
        public static AcadHatch DrawHatch(ObjectId pPolyId, string csLayer, System.Drawing.Color cColor, BlockTableRecord btr, Transaction trans)
        {
            AcadHatch cHatch = DrawHatch(pPolyId, csLayer, true, trans, btr);
            ((Hatch)trans.GetObject(new ObjectId(new System.IntPtr(cHatch.ObjectID)), OpenMode.ForWrite)).Color = AcColor.FromColor(cColor);
            return cHatch;
        }

        /// <summary>
        /// Tratteggio di colore cColor alla quota dElevation nella transazione condivisa.
        /// </summary>
        public static AcadHatch DrawHatchTransaction(ObjectId pPolyId, string csLayer, AcColor cColor, bool bIsPatternDefault, bool bMoveToBottom, double dElevation)
        {
            Hatch pHatch = NewHatch(pPolyId, bIsPatternDefault, dElevation);
            if (cColor != null)
                pHatch.Color = cColor;
            AppendEntityTr(pHatch, csLayer);
            CloseHatch(pHatch, pPolyId);
            if (bMoveToBottom)
                HatchToBottom(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, pHatch.ObjectId);
            return pHatch.AcadObject as AcadHatch;
        }

        #endregion

        #region regioni

        /// <summary>
        /// Regione (non nel database) dalla curva chiusa cCurve.
        /// </summary>
        public static bool RegionCreate(Curve cCurve, out Region cRegion)
        {
            cRegion = null;
            if (cCurve == null)
                return false;
            DBObjectCollection cCurves = new DBObjectCollection();
            cCurves.Add(cCurve);
            DBObjectCollection cRegions = Region.CreateFromCurves(cCurves);
            if (cRegions == null || cRegions.Count == 0)
                return false;
            cRegion = cRegions[0] as Region;
            return cRegion != null;
        }

        public static ObjectId RegionAdd(Region cRegion, string csLayer)
        {
            if (cRegion == null)
                return ObjectId.Null;
            return AppendEntity(cRegion, csLayer);
        }

        /// <summary>
        /// Regione dalla curva chiusa, aggiunta al disegno sul layer csLayer.
        /// </summary>
        public static bool AddRegion(Curve cCurve, string csLayer, out Region cRegion)
        {
            if (!RegionCreate(cCurve, out cRegion))
                return false;
            return !RegionAdd(cRegion, csLayer).IsNull;
        }

        /// <summary>
        /// Regione dalla curva chiusa; con bAddToDatabase è aggiunta nella transazione condivisa, altrimenti resta in memoria.
        /// </summary>
        public static bool AddRegionTr(Curve cCurve, string csLayer, out Region cRegion, bool bAddToDatabase)
        {
            if (!RegionCreate(cCurve, out cRegion))
                return false;
            if (!string.IsNullOrEmpty(csLayer))
                cRegion.Layer = csLayer;
            if (bAddToDatabase)
                return !AppendEntityTr(cRegion, csLayer).IsNull;
            return true;
        }

        #endregion

        #region spline

        private static Spline NewSpline(List<Point3d> cPoints, double dSmooth)
        {
            Point3dCollection cColl = new Point3dCollection();
            foreach (Point3d p in cPoints)
                cColl.Add(p);
            Spline cSpline = new Spline(cColl, 3, Math.Max(0.0, dSmooth));
            cSpline.SetDatabaseDefaults();
            return cSpline;
        }

        /// <summary>
        /// Spline per i punti (tolleranza di interpolazione dSmooth) nel disegno.
        /// </summary>
        public static AnpCommon.Status AddSpline(List<Point3d> cPoints, string csLayer, double dSmooth, out string csError)
        {
            csError = string.Empty;
            if (cPoints == null || cPoints.Count < 2)
            {
                csError = "Too few points for a spline";
                return AnpCommon.Status.InvalidInput;
            }
            try
            {
                return AppendEntity(NewSpline(cPoints, dSmooth), csLayer).IsNull ? AnpCommon.Status.Error : AnpCommon.Status.Ok;
            }
            catch (System.Exception ex)
            {
                csError = ex.Message;
                return AnpCommon.Status.Error;
            }
        }

        public static ObjectId AddSpline(List<Point3d> cPoints, string csLayer)
        {
            if (cPoints == null || cPoints.Count < 2)
                return ObjectId.Null;
            return AppendEntity(NewSpline(cPoints, 0.0), csLayer);
        }

        public static AnpCommon.Status AddSplineTransaction(List<Point3d> cPoints, string csLayer, double dSmooth, out string csError)
        {
            csError = string.Empty;
            if (cPoints == null || cPoints.Count < 2)
            {
                csError = "Too few points for a spline";
                return AnpCommon.Status.InvalidInput;
            }
            try
            {
                return AppendEntityTr(NewSpline(cPoints, dSmooth), csLayer).IsNull ? AnpCommon.Status.Error : AnpCommon.Status.Ok;
            }
            catch (System.Exception ex)
            {
                csError = ex.Message;
                return AnpCommon.Status.Error;
            }
        }

        #endregion

        #region facce e mesh

        public static Acad3DFace DrawFacesTransaction(string csLayer, Point3d cP1, Point3d cP2, Point3d cP3, Point3d cP4)
        {
            Face cFace = new Face(cP1, cP2, cP3, true, true, true, true);
            cFace.SetVertexAt(3, cP4);
            AppendEntityTr(cFace, csLayer);
            return cFace.AcadObject as Acad3DFace;
        }

        /// <summary>
        /// Mesh poligonale: cPoints i vertici, i triangoli dati dagli indici (0-based) in cV1/cV2/cV3; cColors (facoltativo) il colore di ogni faccia.
        /// </summary>
        public static AcadPolyfaceMesh DrawPolyFaceMesh(List<Point3d> cPoints, List<int> cV1, List<int> cV2, List<int> cV3, string csLayer, List<short> cColors = null)
        {
            if (Program.AnpDocument.DocumentDestroyed || cPoints == null || cPoints.Count == 0)
                return null;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = doc.Database;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    PolyFaceMesh cMesh = new PolyFaceMesh();
                    cMesh.SetDatabaseDefaults();
                    AppendEntityOneTr(db, ta, cMesh, csLayer);
                    foreach (Point3d p in cPoints)
                    {
                        PolyFaceMeshVertex cVertex = new PolyFaceMeshVertex(p);
                        cMesh.AppendVertex(cVertex);
                        ta.AddNewlyCreatedDBObject(cVertex, true);
                    }
                    int nFaces = Math.Min(cV1.Count, Math.Min(cV2.Count, cV3.Count));
                    for (int i = 0; i < nFaces; i++)
                    {
                        FaceRecord cFace = new FaceRecord((short)(cV1[i] + 1), (short)(cV2[i] + 1), (short)(cV3[i] + 1), 0);
                        if (cColors != null && i < cColors.Count)
                            cFace.ColorIndex = cColors[i];
                        cMesh.AppendFaceRecord(cFace);
                        ta.AddNewlyCreatedDBObject(cFace, true);
                    }
                    ta.Commit();
                    return cMesh.AcadObject as AcadPolyfaceMesh;
                }
            }
        }

        private static List<Face> StripFaces(List<Point3d> cSideA, List<Point3d> cSideB, Matrix3d cMat)
        {
            List<Face> cFaces = new List<Face>();
            int n = Math.Min(cSideA.Count, cSideB.Count);
            for (int i = 0; i < n - 1; i++)
            {
                Face cFace = new Face(cSideA[i].TransformBy(cMat), cSideA[i + 1].TransformBy(cMat), cSideB[i + 1].TransformBy(cMat), true, true, true, true);
                cFace.SetVertexAt(3, cSideB[i].TransformBy(cMat));
                cFaces.Add(cFace);
            }
            return cFaces;
        }

        /// <summary>
        /// Striscia di facce 3D tra due poligonali con lo stesso numero di vertici, trasformate con cMat.
        /// </summary>
        public static int DrawMeshFromStrip(List<Point3d> cSideA, List<Point3d> cSideB, string csLayer, Matrix3d cMat)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return 0;
            List<Face> cFaces = StripFaces(cSideA, cSideB, cMat);
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = doc.Database;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    foreach (Face cFace in cFaces)
                        AppendEntityOneTr(db, ta, cFace, csLayer);
                    ta.Commit();
                }
            }
            return cFaces.Count;
        }

        public static int DrawMeshFromStripTransaction(List<Point3d> cSideA, List<Point3d> cSideB, string csLayer, Matrix3d cMat)
        {
            List<Face> cFaces = StripFaces(cSideA, cSideB, cMat);
            foreach (Face cFace in cFaces)
                AppendEntityTr(cFace, csLayer);
            return cFaces.Count;
        }

        #endregion

        #region superfici

        /// <summary>
        /// Esplode le superfici di loft e ne restituisce gli spigoli (linee e polilinee ridotte a segmenti) come AnpLine,
        /// che sono anche disegnati sul layer csLayer.
        /// </summary>
        public static bool ExplodeLoftedSurface(List<ObjectId> cLoftsList, string csLayer, out List<AnpLine> cLines)
        {
            cLines = new List<AnpLine>();
            if (Program.AnpDocument.DocumentDestroyed)
                return false;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = doc.Database;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId cId in cLoftsList)
                    {
                        Entity cSurface = ta.GetObject(cId, OpenMode.ForRead) as Entity;
                        if (cSurface == null)
                            continue;
                        DBObjectCollection cParts = new DBObjectCollection();
                        cSurface.Explode(cParts);
                        foreach (DBObject cObj in cParts)
                            CollectEdges(cObj, cLines);
                    }
                    foreach (AnpLine cLine in cLines)
                        AppendEntityOneTr(db, ta, NewLine(cLine.PointStart, cLine.PointEnd), csLayer);
                    ta.Commit();
                }
            }
            return cLines.Count > 0;
        }

        private static void CollectEdges(DBObject cObj, List<AnpLine> cLines)
        {
            if (cObj is Line cLine)
            {
                cLines.Add(new AnpLine(cLine.StartPoint, cLine.EndPoint));
            }
            else if (cObj is Curve cCurve)
            {
                Point3dCollection cVertices = new Point3dCollection();
                cCurve.GetStretchPoints(cVertices);
                for (int i = 0; i < cVertices.Count - 1; i++)
                    cLines.Add(new AnpLine(cVertices[i], cVertices[i + 1]));
            }
            else if (cObj is Entity cEnt)
            {
                DBObjectCollection cSub = new DBObjectCollection();
                try
                {
                    cEnt.Explode(cSub);
                }
                catch (Autodesk.AutoCAD.Runtime.Exception)
                {
                    return;
                }
                foreach (DBObject cPart in cSub)
                    CollectEdges(cPart, cLines);
            }
        }

        /// <summary>
        /// Unisce le superfici di loft nella prima (BooleanUnion) e la porta sul layer csLayer; le altre sono cancellate.
        /// </summary>
        public static ObjectId UnionLoftedSurfaces(List<ObjectId> cLoftsList, string csLayer)
        {
            if (cLoftsList == null || cLoftsList.Count == 0 || Program.AnpDocument.DocumentDestroyed)
                return ObjectId.Null;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                using (Transaction ta = doc.Database.TransactionManager.StartTransaction())
                {
                    Autodesk.AutoCAD.DatabaseServices.Surface cFirst = ta.GetObject(cLoftsList[0], OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Surface;
                    if (cFirst == null)
                        return ObjectId.Null;
                    for (int i = 1; i < cLoftsList.Count; i++)
                    {
                        Autodesk.AutoCAD.DatabaseServices.Surface cOther = ta.GetObject(cLoftsList[i], OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Surface;
                        if (cOther == null)
                            continue;
                        cFirst.BooleanUnion(cOther);
                        cOther.Erase();
                    }
                    if (!string.IsNullOrEmpty(csLayer))
                        cFirst.Layer = csLayer;
                    ta.Commit();
                    return cFirst.ObjectId;
                }
            }
        }

        /// <summary>
        /// Converte il solido in mesh con il comando MESHSMOOTH (livello di levigatura nLevel, FACETERSMOOTHLEV), portando la
        /// mesh sul layer csLayer se dato; con bCreateMesh falso la mesh è poi esplosa in facce 3D.
        /// </summary>
        public static void MeshFromSolid(ObjectId cSolidId, uint nLevel, bool bCreateMesh, string csLayer = "")
        {
            if (Program.AnpDocument.DocumentDestroyed || cSolidId.IsNull)
                return;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Editor cEditor = Program.AnpDocument.ActiveEditor;
                Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("FACETERSMOOTHLEV", (int)Math.Min(nLevel, 4u));
                cEditor.Command("_.MESHSMOOTH", cSolidId, "");
                if (!string.IsNullOrEmpty(csLayer))
                    cEditor.Command("_.CHPROP", "_L", "", "_LA", csLayer, "");
                if (!bCreateMesh)
                    cEditor.Command("_.EXPLODE", "_L", "");
            }
        }

        #endregion

        #region calcoli sui punti

        /// <summary>
        /// Piede della perpendicolare da cPoint alla linea; Error se cade fuori dal segmento.
        /// </summary>
        public static AnpCommon.Status GetPerpendicularPointOnLine(Line cLine, Point3d cPoint, out Point3d cFoot)
        {
            cFoot = Point3d.Origin;
            if (cLine == null)
                return AnpCommon.Status.InvalidInput;
            Vector3d cDir = cLine.EndPoint - cLine.StartPoint;
            double dLen2 = cDir.DotProduct(cDir);
            if (dLen2 == 0)
                return AnpCommon.Status.InvalidInput;
            double t = (cPoint - cLine.StartPoint).DotProduct(cDir) / dLen2;
            if (t < -1e-9 || t > 1 + 1e-9)
                return AnpCommon.Status.Error;
            cFoot = cLine.StartPoint + cDir * t;
            return AnpCommon.Status.Ok;
        }

        /// <summary>
        /// Vertici (con il margine dBorder) del riquadro del testo.
        /// </summary>
        public static Point3dCollection ExtractBounds(DBText cText, double dBorder)
        {
            Point3dCollection cPoints = new Point3dCollection();
            if (!cText.Bounds.HasValue)
                return cPoints;
            Extents3d cExt = cText.Bounds.Value;
            cPoints.Add(new Point3d(cExt.MinPoint.X - dBorder, cExt.MinPoint.Y - dBorder, cExt.MinPoint.Z));
            cPoints.Add(new Point3d(cExt.MaxPoint.X + dBorder, cExt.MinPoint.Y - dBorder, cExt.MinPoint.Z));
            cPoints.Add(new Point3d(cExt.MaxPoint.X + dBorder, cExt.MaxPoint.Y + dBorder, cExt.MinPoint.Z));
            cPoints.Add(new Point3d(cExt.MinPoint.X - dBorder, cExt.MaxPoint.Y + dBorder, cExt.MinPoint.Z));
            return cPoints;
        }

        /// <summary>
        /// Polilinea chiusa (non nel database) per i vertici cPoints (in coordinate del mondo, come i limiti del testo creato
        /// nell'UCS cUcs), con spessore costante dWidth.
        /// </summary>
        public static Entity RectangleFromPointsEx(Point3dCollection cPoints, CoordinateSystem3d cUcs, double dWidth)
        {
            if (cPoints == null || cPoints.Count < 3)
                return null;
            Polyline cPoly = new Polyline();
            cPoly.SetDatabaseDefaults();
            for (int i = 0; i < cPoints.Count; i++)
                cPoly.AddVertexAt(i, new Point2d(cPoints[i].X, cPoints[i].Y), 0, dWidth, dWidth);
            cPoly.Closed = true;
            cPoly.Elevation = cPoints[0].Z;
            return cPoly;
        }

        /// <summary>
        /// Entità che attraversano la fascia larga 2*dHalfWidth attorno al segmento p1-p2, allungato di dExtension a ogni capo
        /// (cBase è il punto da cui si misura la fascia). Con bWindow solo quelle interamente dentro.
        /// </summary>
        public static List<ObjectId> GetObjectsFromSegment(Point3d p1, Point3d p2, Point3d cBase, double dHalfWidth, double dExtension, bool bWindow = false)
        {
            List<ObjectId> cIds = new List<ObjectId>();
            Vector3d cDir = (p2 - p1);
            if (cDir.Length == 0)
                return cIds;
            cDir = new Vector3d(cDir.X, cDir.Y, 0).GetNormal();
            Vector3d cNorm = new Vector3d(-cDir.Y, cDir.X, 0);
            Point3d a = cBase + (p1 - cBase) - cDir * dExtension;
            Point3d b = cBase + (p2 - cBase) + cDir * dExtension;
            Point3dCollection cPolygon = new Point3dCollection
            {
                a + cNorm * dHalfWidth,
                b + cNorm * dHalfWidth,
                b - cNorm * dHalfWidth,
                a - cNorm * dHalfWidth
            };
            Editor cEditor = Program.AnpDocument.ActiveEditor;
            PromptSelectionResult cRes = bWindow ? cEditor.SelectWindowPolygon(cPolygon) : cEditor.SelectCrossingPolygon(cPolygon);
            if (cRes.Status == PromptStatus.OK && cRes.Value != null)
                cIds.AddRange(cRes.Value.GetObjectIds());
            return cIds;
        }

        /// <summary>
        /// Entità dei tipi csTypes (filtro DXF) sul layer csLayer (vuoto = tutti) che attraversano il poligono.
        /// </summary>
        public static List<ObjectId> GetObjectsFromPolygonEX(List<Point3d> cPolygon, string csTypes, string csLayer)
        {
            List<ObjectId> cIds = new List<ObjectId>();
            Point3dCollection cColl = new Point3dCollection();
            foreach (Point3d p in cPolygon)
                cColl.Add(p);
            List<TypedValue> cFilter = new List<TypedValue>();
            if (!string.IsNullOrEmpty(csTypes))
                cFilter.Add(new TypedValue((int)DxfCode.Start, csTypes));
            if (!string.IsNullOrEmpty(csLayer))
                cFilter.Add(new TypedValue((int)DxfCode.LayerName, csLayer));
            Editor cEditor = Program.AnpDocument.ActiveEditor;
            PromptSelectionResult cRes = cFilter.Count > 0
                ? cEditor.SelectCrossingPolygon(cColl, new SelectionFilter(cFilter.ToArray()))
                : cEditor.SelectCrossingPolygon(cColl);
            if (cRes.Status == PromptStatus.OK && cRes.Value != null)
                cIds.AddRange(cRes.Value.GetObjectIds());
            return cIds;
        }

        private static bool TransformEntityIds(Matrix3d cMat, ObjectId[] cIds)
        {
            if (cIds == null || Program.AnpDocument.DocumentDestroyed)
                return false;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                using (Transaction ta = doc.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId cId in cIds)
                    {
                        Entity cEnt = ta.GetObject(cId, OpenMode.ForWrite) as Entity;
                        if (cEnt != null)
                            cEnt.TransformBy(cMat);
                    }
                    ta.Commit();
                }
            }
            return true;
        }

        /// <summary>
        /// Allinea le entità (come il comando ALLINEA con due coppie di punti, nel piano XY): cSrc[0] va su cDst[0],
        /// la direzione cSrc[0]-cSrc[1] su cDst[0]-cDst[1], con la scala del rapporto delle distanze.
        /// </summary>
        public static bool AlignEntityIds(List<Point3d> cSrc, List<Point3d> cDst, ObjectId[] cIds)
        {
            try
            {
                if (cSrc == null || cDst == null || cSrc.Count < 2 || cDst.Count < 2)
                    return false;
                Vector3d vSrc = new Vector3d(cSrc[1].X - cSrc[0].X, cSrc[1].Y - cSrc[0].Y, 0);
                Vector3d vDst = new Vector3d(cDst[1].X - cDst[0].X, cDst[1].Y - cDst[0].Y, 0);
                if (vSrc.Length == 0 || vDst.Length == 0)
                    return false;
                double dScale = vDst.Length / vSrc.Length;
                double dAngle = Math.Atan2(vDst.Y, vDst.X) - Math.Atan2(vSrc.Y, vSrc.X);
                Matrix3d cMat = Matrix3d.Displacement(cDst[0] - cSrc[0])
                    * Matrix3d.Rotation(dAngle, Vector3d.ZAxis, cSrc[0])
                    * Matrix3d.Scaling(dScale, cSrc[0]);
                return TransformEntityIds(cMat, cIds);
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        public static bool MoveEntityIds(Point3d cFrom, Point3d cTo, ObjectId[] cIds)
        {
            return TransformEntityIds(Matrix3d.Displacement(cTo - cFrom), cIds);
        }

        /// <summary>
        /// Ai punti che stanno (in pianta, entro 1 mm) su una linea del modello passa la caratteristica sterro/riporto della linea.
        /// Restituisce quanti punti sono stati aggiornati.
        /// </summary>
        public static int ApplyFeaturesToEntities(List<AnpPoint> cPoints, List<AnpLine> cLines)
        {
            const double dTol = 0.001;
            int nCount = 0;
            if (cPoints == null || cLines == null)
                return 0;
            foreach (AnpPoint cPoint in cPoints)
            {
                Point2d p = new Point2d(cPoint.X, cPoint.Y);
                foreach (AnpLine cLine in cLines)
                {
                    LineSegment2d cSeg = new LineSegment2d(new Point2d(cLine.PointStart.X, cLine.PointStart.Y), new Point2d(cLine.PointEnd.X, cLine.PointEnd.Y));
                    if (cSeg.GetDistanceTo(p) <= dTol)
                    {
                        cPoint.SterroRiporto = cLine.SterroRiporto;
                        nCount++;
                        break;
                    }
                }
            }
            return nCount;
        }

        /// <summary>
        /// Testo con valore e unità di misura (nDecimals decimali), per le legende.
        /// </summary>
        public static string GetDegree(double dValue, string csUnit, int nDecimals)
        {
            string csValue = dValue.ToString("F" + Math.Max(0, nDecimals));
            return string.IsNullOrEmpty(csUnit) ? csValue : csValue + " " + csUnit;
        }

        #endregion
    }
}
