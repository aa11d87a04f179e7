using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using AcColor = Autodesk.AutoCAD.Colors.Color;

namespace ZenriTra
{
    /// <summary>
    /// Disegno delle entità: le varianti senza suffisso aprono e confermano la propria transazione (documento bloccato),
    /// le "Tr"/"Transaction" usano la transazione condivisa di AnpTransactionMng, le "OneTr" quella passata dal chiamante.
    /// </summary>
    public partial class AnpPromptMng
    {
        #region aggiunta al database

        /// <summary>
        /// Aggiunge l'entità allo spazio modello nella transazione del chiamante.
        /// </summary>
        private static ObjectId AppendEntityOneTr(Database cDb, Transaction ta, Entity cEntity, string csLayer)
        {
            if (!string.IsNullOrEmpty(csLayer))
                cEntity.Layer = csLayer;
            BlockTable acBlkTbl = (BlockTable)ta.GetObject(cDb.BlockTableId, OpenMode.ForRead);
            BlockTableRecord acBlkTblRec = (BlockTableRecord)ta.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
            ObjectId cId = acBlkTblRec.AppendEntity(cEntity);
            ta.AddNewlyCreatedDBObject(cEntity, true);
            return cId;
        }

        private static ObjectId AppendEntity(Entity cEntity, string csLayer)
        {
            AddEntityToDatabase(cEntity, csLayer, out ObjectId cId);
            return cId;
        }

        private static ObjectId AppendEntityTr(Entity cEntity, string csLayer)
        {
            AddEntityToDatabaseTr(cEntity, csLayer, out ObjectId cId);
            return cId;
        }

        /// <summary>
        /// Apre la transazione condivisa (AnpTransactionMng) per una serie di TransacAdd.
        /// </summary>
        public static void TransacStart()
        {
            AnpTransactionMng.StartTransaction();
        }

        public static ObjectId TransacAdd(Entity cEntity)
        {
            if (cEntity == null)
                return ObjectId.Null;
            return AppendEntityTr(cEntity, string.Empty);
        }

        public static ObjectId TransacAddEntity(Entity cEntity)
        {
            return TransacAdd(cEntity);
        }

        /// <summary>
        /// Conferma e chiude la transazione aperta da TransacStart.
        /// </summary>
        public static void TransacClose()
        {
            AnpTransactionMng.StopTransaction();
        }

        #endregion

        #region costruzione delle entità

        private static Polyline NewPolyline(IEnumerable<Point2d> cPoints, bool bClosed, double dElevation)
        {
            Polyline cPoly = new Polyline();
            cPoly.SetDatabaseDefaults();
            int i = 0;
            foreach (Point2d p in cPoints)
                cPoly.AddVertexAt(i++, p, 0, 0, 0);
            cPoly.Closed = bClosed;
            cPoly.Elevation = dElevation;
            return cPoly;
        }

        private static Polyline NewPolyline(IEnumerable<Point3d> cPoints, bool bClosed, double dElevation)
        {
            return NewPolyline(cPoints.Select(p => new Point2d(p.X, p.Y)), bClosed, dElevation);
        }

        /// <summary>
        /// Polilinea 2D pesante ("POLYLINE"): l'oggetto COM che le DrawPolyline restituiscono come AcadPolyline.
        /// </summary>
        private static Polyline2d NewPolyline2d(IEnumerable<Point2d> cPoints, bool bClosed, double dElevation)
        {
            Point3dCollection cColl = new Point3dCollection();
            foreach (Point2d p in cPoints)
                cColl.Add(new Point3d(p.X, p.Y, dElevation));
            Polyline2d cPoly = new Polyline2d(Poly2dType.SimplePoly, cColl, dElevation, bClosed, 0, 0, null);
            cPoly.SetDatabaseDefaults();
            return cPoly;
        }

        private static Polyline2d NewPolyline2d(IEnumerable<Point3d> cPoints, bool bClosed, double dElevation)
        {
            return NewPolyline2d(cPoints.Select(p => new Point2d(p.X, p.Y)), bClosed, dElevation);
        }

        private static Polyline3d NewPolyline3d(IEnumerable<Point3d> cPoints, bool bClosed)
        {
            Point3dCollection cColl = new Point3dCollection();
            foreach (Point3d p in cPoints)
                cColl.Add(p);
            Polyline3d cPoly = new Polyline3d(Poly3dType.SimplePoly, cColl, bClosed);
            cPoly.SetDatabaseDefaults();
            return cPoly;
        }

        private static Line NewLine(Point3d cStart, Point3d cEnd)
        {
            Line cLine = new Line(cStart, cEnd);
            cLine.SetDatabaseDefaults();
            return cLine;
        }

        private static DBPoint NewPoint(Point3d cPoint)
        {
            DBPoint cDbPoint = new DBPoint(cPoint);
            cDbPoint.SetDatabaseDefaults();
            return cDbPoint;
        }

        #endregion

        #region linee

        /// <summary>
        /// Linea non ancora nel database, accodata a cEntitiesList.
        /// </summary>
        public static void AddLine(Point3d cStart, Point3d cEnd, string csLayer, ref List<Entity> cEntitiesList)
        {
            Line cLine = NewLine(cStart, cEnd);
            if (!string.IsNullOrEmpty(csLayer))
                cLine.Layer = csLayer;
            cEntitiesList.Add(cLine);
        }

        /// <summary>
        /// Linea non ancora nel database, con lo spessore di linea dato (in centesimi di mm, LineWeight).
        /// </summary>
        public static Entity AddLine(Point3d cStart, Point3d cEnd, string csLayer, int nLineWeight)
        {
            Line cLine = NewLine(cStart, cEnd);
            if (!string.IsNullOrEmpty(csLayer))
                cLine.Layer = csLayer;
            if (Enum.IsDefined(typeof(LineWeight), nLineWeight))
                cLine.LineWeight = (LineWeight)nLineWeight;
            return cLine;
        }

        /// <summary>
        /// Linea disegnata sul piano XY (Z = 0).
        /// </summary>
        public static bool AddLine2D(Point3d cStart, Point3d cEnd, string csLayer, out ObjectId cId)
        {
            cId = AppendEntity(NewLine(new Point3d(cStart.X, cStart.Y, 0), new Point3d(cEnd.X, cEnd.Y, 0)), csLayer);
            return !cId.IsNull;
        }

        public static AcadLine DrawLine(Point3d cStart, Point3d cEnd)
        {
            return DrawLine(cStart, cEnd, string.Empty);
        }

        public static AcadLine DrawLineOneTr(Database cDb, Transaction ta, Point3d cStart, Point3d cEnd, string csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed)
                return null;
            Line cLine = NewLine(cStart, cEnd);
            AppendEntityOneTr(cDb, ta, cLine, csLayer);
            return cLine.AcadObject as AcadLine;
        }

        public static AcadLine DrawLineTr(Point3d cStart, Point3d cEnd, string csLayer)
        {
            return DrawLineOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cStart, cEnd, csLayer);
        }

        public static AcadLine DrawLineTr(Point3d cStart, Point3d cEnd, string csLayer, short nColorIndex)
        {
            Line cLine = NewLine(cStart, cEnd);
            cLine.ColorIndex = nColorIndex;
            AppendEntityOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cLine, csLayer);
            return cLine.AcadObject as AcadLine;
        }

        public static void DrawSegment(LineSegment3d cSegment, string csLayer)
        {
            DrawLine(cSegment.StartPoint, cSegment.EndPoint, csLayer);
        }

        /// <summary>
        /// Semiretta dal punto cPoint; nMode ne dà la direzione a quarti di giro dall'asse X (0 +X, 1 +Y, 2 -X, 3 -Y).
        /// </summary>
        public static ObjectId DrawRay(Point3d cPoint, string csLayer, int nMode)
        {
            double dAngle = (nMode % 4) * Math.PI / 2.0;
            Ray cRay = new Ray();
            cRay.SetDatabaseDefaults();
            cRay.BasePoint = cPoint;
            cRay.UnitDir = new Vector3d(Math.Round(Math.Cos(dAngle)), Math.Round(Math.Sin(dAngle)), 0);
            return AppendEntity(cRay, csLayer);
        }

        public static bool AddCircle(Point3d cCenter, double dRadius, string csLayer, out ObjectId cId)
        {
            Circle cCircle = new Circle(cCenter, Vector3d.ZAxis, dRadius);
            cCircle.SetDatabaseDefaults();
            cId = AppendEntity(cCircle, csLayer);
            return !cId.IsNull;
        }

        #endregion

        #region punti

        public static AcadPoint DrawPoint(Point3d cPoint, string csLayer, out ObjectId cId)
        {
            DBPoint cDbPoint = NewPoint(cPoint);
            cId = AppendEntity(cDbPoint, csLayer);
            return cDbPoint.AcadObject as AcadPoint;
        }

        public static void DrawPoints(List<Point3d> cPoints, string csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed || cPoints == null)
                return;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = doc.Database;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    foreach (Point3d p in cPoints)
                        AppendEntityOneTr(db, ta, NewPoint(p), csLayer);
                    ta.Commit();
                }
            }
        }

        public static void DrawPoints(List<AnpPoint> cPoints, string csLayer)
        {
            DrawPoints(cPoints.Select(p => new Point3d(p.X, p.Y, p.Z)).ToList(), csLayer);
        }

        public static AnpCommon.Status DrawPointsTransaction(List<Point3d> cPoints, string csLayer)
        {
            try
            {
                foreach (Point3d p in cPoints)
                    AppendEntityTr(NewPoint(p), csLayer);
                return AnpCommon.Status.Ok;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Punti KML: ciascuno sul proprio layer (o su csLayer se non ne ha), col colore del layer se indicato.
        /// </summary>
        public static AnpCommon.Status DrawPointsTransaction(List<ZenriTra.Class.APGEKmlPoint> cPoints, string csLayer)
        {
            try
            {
                foreach (ZenriTra.Class.APGEKmlPoint cKmlPoint in cPoints)
                {
                    DBPoint cDbPoint = NewPoint(cKmlPoint.Point);
                    if (cKmlPoint.Layercolor.HasValue)
                        cDbPoint.Color = AcColor.FromColor(cKmlPoint.Layercolor.Value);
                    AppendEntityTr(cDbPoint, string.IsNullOrEmpty(cKmlPoint.Layer) ? csLayer : cKmlPoint.Layer);
                }
                return AnpCommon.Status.Ok;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return AnpCommon.Status.Error;
            }
        }

        public static AcadPoint DrawPointTransaction(Point3d cPoint, string csLayer, out ObjectId cId)
        {
            DBPoint cDbPoint = NewPoint(cPoint);
            cId = AppendEntityTr(cDbPoint, csLayer);
            return cDbPoint.AcadObject as AcadPoint;
        }

        public static AcadPoint DrawPointTransaction(Point3d cPoint, string csLayer, AcColor cColor, out ObjectId cId)
        {
            DBPoint cDbPoint = NewPoint(cPoint);
            if (cColor != null)
                cDbPoint.Color = cColor;
            cId = AppendEntityTr(cDbPoint, csLayer);
            return cDbPoint.AcadObject as AcadPoint;
        }

        public static AcadPoint DrawPointTr(Point3d cPoint)
        {
            DBPoint cDbPoint = NewPoint(cPoint);
            AppendEntityTr(cDbPoint, string.Empty);
            return cDbPoint.AcadObject as AcadPoint;
        }

        public static AcadPoint DrawPointOneTr(Document cDoc, Database cDb, Transaction ta, Point3d cPoint, string csLayer)
        {
            DBPoint cDbPoint = NewPoint(cPoint);
            AppendEntityOneTr(cDb, ta, cDbPoint, csLayer);
            return cDbPoint.AcadObject as AcadPoint;
        }

        /// <summary>
        /// Come InsertPoint, col colore nColorIndex (indice ACI).
        /// </summary>
        public static bool InsertPoint(Point3d cPointIn, string csLayer, Database cCurDB, BlockTableRecord btr, out DBPoint cPoint, int nColorIndex)
        {
            if (!InsertPoint(cPointIn, csLayer, cCurDB, btr, out cPoint))
                return false;
            cPoint.ColorIndex = nColorIndex;
            return true;
        }

        public static bool InsertPointTransaction(Point3d cPointIn, string csLayer, out DBPoint cPoint, int nColorIndex)
        {
            cPoint = NewPoint(cPointIn);
            cPoint.ColorIndex = nColorIndex;
            return !AppendEntityTr(cPoint, csLayer).IsNull;
        }

        /// <summary>
        /// Inserisce i punti cPoints sul layer csLayer (in una transazione) e li accoda a cEntitiesList.
        /// </summary>
        public static int InsertPoints(string csName, Point3d cBasePoint, string csLayer, Point3dCollection cPoints, List<string> cNames, ref List<AcadEntity> cEntitiesList)
        {
            int nCount = 0;
            if (Program.AnpDocument.DocumentDestroyed || cPoints == null)
                return 0;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = doc.Database;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    foreach (Point3d p in cPoints)
                    {
                        DBPoint cDbPoint = NewPoint(p);
                        AppendEntityOneTr(db, ta, cDbPoint, csLayer);
                        if (cEntitiesList != null && cDbPoint.AcadObject is AcadEntity cAcad)
                            cEntitiesList.Add(cAcad);
                        nCount++;
                    }
                    ta.Commit();
                }
            }
            return nCount;
        }

        public static List<ObjectId> InsertPointsEx(string csLayer, Point3dCollection cPoints, List<string> cNames = null)
        {
            List<ObjectId> cIds = new List<ObjectId>();
            if (Program.AnpDocument.DocumentDestroyed || cPoints == null)
                return cIds;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = doc.Database;
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    foreach (Point3d p in cPoints)
                        cIds.Add(AppendEntityOneTr(db, ta, NewPoint(p), csLayer));
                    ta.Commit();
                }
            }
            return cIds;
        }

        #endregion

        #region polilinee

        public static AcadPolyline DrawPolyline(List<Point3d> cPoints, string csLayer, bool closed)
        {
            return DrawPolyline(cPoints, csLayer, closed, 0.0);
        }

        public static AcadPolyline DrawPolyline(Point3dCollection cPoints, string csLayer, bool bClosed, double dElevation)
        {
            return DrawPolyline(cPoints.Cast<Point3d>().ToList(), csLayer, bClosed, dElevation);
        }

        public static AcadPolyline DrawPolyline(List<AnpPoint> cPoints, string csLayer, bool bClosed, double dElevation)
        {
            return DrawPolyline(cPoints.Select(p => new Point3d(p.X, p.Y, p.Z)).ToList(), csLayer, bClosed, dElevation);
        }

        /// <summary>
        /// Polilinea aperta nel disegno; cPolyId il suo id.
        /// </summary>
        public static AnpCommon.Status DrawPolyline(List<Point3d> cPoints, string csLayer, out ObjectId cPolyId)
        {
            cPolyId = AppendEntity(NewPolyline(cPoints, false, 0.0), csLayer);
            return cPolyId.IsNull ? AnpCommon.Status.Error : AnpCommon.Status.Ok;
        }

        public static AcadPolyline DrawPolyline(List<Point3d> cPoints, string csLayer, bool bClosed, double dElevation)
        {
            Polyline2d cPoly = NewPolyline2d(cPoints, bClosed, dElevation);
            AppendEntity(cPoly, csLayer);
            return cPoly.AcadObject as AcadPolyline;
        }

        public static AcadPolyline DrawPolyline(List<Point3d> cPoints, string csLayer, int nColorIndex, bool bClosed)
        {
            Polyline2d cPoly = NewPolyline2d(cPoints, bClosed, 0.0);
            cPoly.ColorIndex = nColorIndex;
            AppendEntity(cPoly, csLayer);
            return cPoly.AcadObject as AcadPolyline;
        }

        public static AcadPolyline DrawPolyline(List<Point2d> cPoints, string csLayer, bool bClosed)
        {
            Polyline2d cPoly = NewPolyline2d(cPoints, bClosed, 0.0);
            AppendEntity(cPoly, csLayer);
            return cPoly.AcadObject as AcadPolyline;
        }

        public static AcadPolyline DrawPolylineOneTr(List<Point3d> cPoints, string csLayer, bool bClosed, double dElevation)
        {
            Polyline2d cPoly = NewPolyline2d(cPoints, bClosed, dElevation);
            AppendEntityTr(cPoly, csLayer);
            return cPoly.AcadObject as AcadPolyline;
        }

        public static AcadPolyline DrawPolylineOneTr(List<Point2d> cPoints, string csLayer, bool bClosed)
        {
            Polyline2d cPoly = NewPolyline2d(cPoints, bClosed, 0.0);
            AppendEntityTr(cPoly, csLayer);
            return cPoly.AcadObject as AcadPolyline;
        }

        public static AcadPolyline DrawPolylineOneTr(List<Point3d> cPoints, string csLayer, bool bClosed)
        {
            return DrawPolylineOneTr(cPoints, csLayer, bClosed, 0.0);
        }

        public static bool DrawPolylineOneTr(Database cDb, Transaction ta, List<Point3d> cPoints, string csLayer, out ObjectId cPolyId)
        {
            cPolyId = AppendEntityOneTr(cDb, ta, NewPolyline(cPoints, false, 0.0), csLayer);
            return !cPolyId.IsNull;
        }

        public static AnpCommon.Status DrawPolylineTransaction(List<Point3d> cPoints, string csLayer, out ObjectId cPolyId)
        {
            cPolyId = ObjectId.Null;
            try
            {
                cPolyId = AppendEntityTr(NewPolyline(cPoints, false, 0.0), csLayer);
                return cPolyId.IsNull ? AnpCommon.Status.Error : AnpCommon.Status.Ok;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return AnpCommon.Status.Error;
            }
        }

        public static ObjectId DrawPolylineTransaction(List<Point3d> cPoints, string csLayer, bool bClosed, double dElevation)
        {
            return AppendEntityTr(NewPolyline(cPoints, bClosed, dElevation), csLayer);
        }

        /// <summary>
        /// Polilinea (LW) nel disegno; restituisce la polilinea aggiunta.
        /// </summary>
        public static Polyline AddPolyline(List<Point3d> cPoints, string csLayer, bool closed, double dElevation = 0.0)
        {
            Polyline cPoly = NewPolyline(cPoints, closed, dElevation);
            AppendEntity(cPoly, csLayer);
            return cPoly;
        }

        /// <summary>
        /// Polilinea (LW) nel disegno: dMeasure è l'area se chiusa, la lunghezza se aperta.
        /// </summary>
        public static ObjectId AddPolyline(List<Point3d> cPoints, string csLayer, bool bClosed, out double dMeasure)
        {
            Polyline cPoly = NewPolyline(cPoints, bClosed, 0.0);
            dMeasure = bClosed ? cPoly.Area : cPoly.Length;
            return AppendEntity(cPoly, csLayer);
        }

        public static ObjectId AddPolylineTr(List<Point3d> cPoints, string csLayer, bool bClosed, out double dMeasure)
        {
            Polyline cPoly = NewPolyline(cPoints, bClosed, 0.0);
            dMeasure = bClosed ? cPoly.Area : cPoly.Length;
            return AppendEntityTr(cPoly, csLayer);
        }

        /// <summary>
        /// Polilinea sul piano della polilinea di partenza, spinta in cima all'ordine di visualizzazione.
        /// </summary>
        public static ObjectId PushPolyline(List<Point3d> cPoints, string csLayer, bool bClosed)
        {
            double dElevation = cPoints != null && cPoints.Count > 0 ? cPoints[0].Z : 0.0;
            return AppendEntity(NewPolyline(cPoints, bClosed, dElevation), csLayer);
        }

        /// <summary>
        /// Polilinea 3D (chiusa se bClosed) di colore nColorIndex nel disegno; acPLine il suo oggetto COM.
        /// </summary>
        public static bool CreatePolyline(List<Point3d> cPoints, string csLayer, short nColorIndex, bool bClosed, ref Acad3DPolyline acPLine)
        {
            Polyline3d cPoly = NewPolyline3d(cPoints, bClosed);
            cPoly.ColorIndex = nColorIndex;
            if (AppendEntity(cPoly, csLayer).IsNull)
                return false;
            acPLine = cPoly.AcadObject as Acad3DPolyline;
            return true;
        }

        public static Acad3DPolyline DrawPolyline3D(List<Point3d> cPoints)
        {
            return DrawPolyline3D(cPoints, string.Empty, false);
        }

        public static Acad3DPolyline DrawPolyline3D(List<Point3d> cPoints, string csLayer)
        {
            return DrawPolyline3D(cPoints, csLayer, false);
        }

        /// <summary>
        /// Polilinea 3D; con bColorByLayer il colore è DALAYER.
        /// </summary>
        public static Acad3DPolyline DrawPolyline3D(List<Point3d> cPoints, string csLayer, bool bLayerIsHidden, bool bIsClosed = false, bool bColorByLayer = false)
        {
            Polyline3d cPoly = NewPolyline3d(cPoints, bIsClosed);
            if (bColorByLayer)
                cPoly.ColorIndex = 256;
            AppendEntity(cPoly, csLayer);
            return cPoly.AcadObject as Acad3DPolyline;
        }

        /// <summary>
        /// Cancella l'entità nella transazione condivisa.
        /// </summary>
        public static bool DeleteEntityTr(Entity cEntity)
        {
            if (cEntity == null || cEntity.ObjectId.IsNull)
                return false;
            return DeleteEntityTr(cEntity.ObjectId);
        }

        /// <summary>
        /// Inserisce l'immagine con le scale date sul layer csLayer.
        /// </summary>
        public static AnpCommon.Status AttachRasterImage(string csFilename, Point3d cPosition, double dScaleX, double dScaleY, string csLayer, out ObjectId nImageId)
        {
            return InsertRasterImage(csFilename, cPosition, csLayer, dScaleX, dScaleY, out nImageId) ? AnpCommon.Status.Ok : AnpCommon.Status.Error;
        }

        public static ObjectId Add3DPoly(List<Point3d> cPoints, string csLayer)
        {
            return AppendEntity(NewPolyline3d(cPoints, false), csLayer);
        }

        public static ObjectId Add3DPoly(Point3d cStart, Point3d cEnd, string csLayer)
        {
            return Add3DPoly(new List<Point3d> { cStart, cEnd }, csLayer);
        }

        public static ObjectId Add3DPolyTransaction(List<Point3d> cPoints, string csLayer)
        {
            return AppendEntityTr(NewPolyline3d(cPoints, false), csLayer);
        }

        public static bool DrawPolyline3DTr(List<Point3d> cPoints, bool bClosed, string csLayer, out ObjectId cId)
        {
            cId = AppendEntityTr(NewPolyline3d(cPoints, bClosed), csLayer);
            return !cId.IsNull;
        }

        public static bool DrawPolyline3DTr(List<Point3d> cPoints, bool bClosed, string csLayer, AcColor cColor, out ObjectId cId)
        {
            Polyline3d cPoly = NewPolyline3d(cPoints, bClosed);
            if (cColor != null)
                cPoly.Color = cColor;
            cId = AppendEntityTr(cPoly, csLayer);
            return !cId.IsNull;
        }

        public static Acad3DPolyline DrawPolyline3DTr(List<Point3d> cPoints, string csLayer)
        {
            return DrawPolyline3DTr(cPoints, csLayer, false, false);
        }

        public static Acad3DPolyline DrawPolyline3DTr(List<Point3d> cPoints, string csLayer, bool bLayerIsHidden, bool bIsClosed)
        {
            Polyline3d cPoly = NewPolyline3d(cPoints, bIsClosed);
            AppendEntityTr(cPoly, csLayer);
            return cPoly.AcadObject as Acad3DPolyline;
        }

        public static Acad3DPolyline DrawPolyline3DTr(List<Point3d> cPoints, string csLayer, bool bLayerIsHidden, short nColorIndex)
        {
            Polyline3d cPoly = NewPolyline3d(cPoints, false);
            cPoly.ColorIndex = nColorIndex;
            AppendEntityTr(cPoly, csLayer);
            return cPoly.AcadObject as Acad3DPolyline;
        }

        /// <summary>
        /// Polilinea 3D nella transazione condivisa; i punti consecutivi coincidenti sono saltati.
        /// </summary>
        public static bool DrawPolyline3DExTr(List<Point3d> cPoints, bool bClosed, string csLayer, out ObjectId cId)
        {
            List<Point3d> cClean = new List<Point3d>();
            foreach (Point3d p in cPoints)
            {
                if (cClean.Count == 0 || !cClean[cClean.Count - 1].IsEqualTo(p))
                    cClean.Add(p);
            }
            cId = ObjectId.Null;
            if (cClean.Count < 2)
                return false;
            return DrawPolyline3DTr(cClean, bClosed, csLayer, out cId);
        }

        public static AcadPolyline DrawRectOneTr(Point3d cPointOrig, double dHeight, double dWidth, string csLayer)
        {
            List<Point3d> cPoints = new List<Point3d>
            {
                cPointOrig,
                new Point3d(cPointOrig.X + dWidth, cPointOrig.Y, cPointOrig.Z),
                new Point3d(cPointOrig.X + dWidth, cPointOrig.Y + dHeight, cPointOrig.Z),
                new Point3d(cPointOrig.X, cPointOrig.Y + dHeight, cPointOrig.Z)
            };
            return DrawPolylineOneTr(cPoints, csLayer, true, cPointOrig.Z);
        }

        /// <summary>
        /// Rettangolo di legenda (angolo basso a sinistra cPoint) con il testo csText a destra, alto dWidth/nTextRatio al massimo.
        /// </summary>
        public static AcadPolyline DrawRectangleWithLabel(Point3d cPoint, string csLayer, double dWidth, double dHeight, string csText, int nTextRatio)
        {
            List<Point3d> cPoints = new List<Point3d>
            {
                cPoint,
                new Point3d(cPoint.X + dWidth, cPoint.Y, cPoint.Z),
                new Point3d(cPoint.X + dWidth, cPoint.Y + dHeight, cPoint.Z),
                new Point3d(cPoint.X, cPoint.Y + dHeight, cPoint.Z)
            };
            AcadPolyline cRect = DrawPolyline(cPoints, csLayer, true, cPoint.Z);
            if (!string.IsNullOrEmpty(csText))
            {
                double dTextHeight = dHeight / Math.Max(1, nTextRatio);
                DrawText(csText, new Point3d(cPoint.X + dWidth + dTextHeight, cPoint.Y + (dHeight - dTextHeight) / 2.0, cPoint.Z), dTextHeight, csLayer);
            }
            return cRect;
        }

        /// <summary>
        /// Sposta i punti di (dx, dy, dz).
        /// </summary>
        public static List<Point3d> MovePoints(List<Point3d> cPoints, double dOffsetX, double dOffsetY, double dOffsetZ = 0.0)
        {
            Vector3d cMove = new Vector3d(dOffsetX, dOffsetY, dOffsetZ);
            return cPoints.Select(p => p + cMove).ToList();
        }

        public static Extents3d PointsExtension(List<AnpPoint> cPoints)
        {
            return PointsExtension(cPoints.Select(p => new Point3d(p.X, p.Y, p.Z)).ToList());
        }

        /// <summary>
        /// Estensione (min/max) dei punti.
        /// </summary>
        public static Extents3d PointsExtension(List<Point3d> cPoints)
        {
            Extents3d cExt = new Extents3d();
            bool bFirst = true;
            foreach (Point3d p in cPoints)
            {
                if (bFirst)
                {
                    cExt = new Extents3d(p, p);
                    bFirst = false;
                }
                else
                    cExt.AddPoint(p);
            }
            return cExt;
        }

        #endregion

        #region offset

        /// <summary>
        /// Offset planimetrico di dDist2D (a sinistra del verso di percorrenza se positivo) e altimetrico di dDist3D
        /// di una poligonale 3D: ogni vertice si sposta lungo la bisettrice degli spigoli adiacenti.
        /// </summary>
        public static List<Point3d> GetOffsetPoly3D(List<Point3d> cPoints, double dDist2D, double dDist3D)
        {
            List<Point3d> cOut = new List<Point3d>();
            int n = cPoints.Count;
            if (n < 2)
                return new List<Point3d>(cPoints);
            for (int i = 0; i < n; i++)
            {
                Vector2d cNorm = OffsetNormalAt(cPoints.Select(p => new Point2d(p.X, p.Y)).ToList(), i, out double dScale);
                cOut.Add(new Point3d(cPoints[i].X + cNorm.X * dDist2D * dScale, cPoints[i].Y + cNorm.Y * dDist2D * dScale, cPoints[i].Z + dDist3D));
            }
            return cOut;
        }

        /// <summary>
        /// Offset di una poligonale 2D di dDist (a sinistra del verso se positivo), vertici lungo le bisettrici.
        /// </summary>
        public static List<Point2d> GetOffsetPoly2DEx(List<Point2d> cPoints, double dDist)
        {
            List<Point2d> cOut = new List<Point2d>();
            if (cPoints.Count < 2)
                return new List<Point2d>(cPoints);
            for (int i = 0; i < cPoints.Count; i++)
            {
                Vector2d cNorm = OffsetNormalAt(cPoints, i, out double dScale);
                cOut.Add(cPoints[i] + cNorm * (dDist * dScale));
            }
            return cOut;
        }

        /// <summary>
        /// Normale sinistra (unitaria) al vertice i e fattore che mantiene la distanza dagli spigoli (1/cos del mezzo angolo).
        /// </summary>
        private static Vector2d OffsetNormalAt(List<Point2d> cPoints, int i, out double dScale)
        {
            int n = cPoints.Count;
            Vector2d? cPrev = i > 0 ? (cPoints[i] - cPoints[i - 1]) : (Vector2d?)null;
            Vector2d? cNext = i < n - 1 ? (cPoints[i + 1] - cPoints[i]) : (Vector2d?)null;
            Vector2d LeftOf(Vector2d v) { Vector2d u = v.GetNormal(); return new Vector2d(-u.Y, u.X); }
            dScale = 1.0;
            if (cPrev.HasValue && cPrev.Value.Length == 0) cPrev = null;
            if (cNext.HasValue && cNext.Value.Length == 0) cNext = null;
            if (cPrev == null && cNext == null)
                return new Vector2d(0, 0);
            if (cPrev == null)
                return LeftOf(cNext.Value);
            if (cNext == null)
                return LeftOf(cPrev.Value);
            Vector2d n1 = LeftOf(cPrev.Value);
            Vector2d n2 = LeftOf(cNext.Value);
            Vector2d cSum = n1 + n2;
            if (cSum.Length < 1e-9)
                return n1;
            Vector2d cBis = cSum.GetNormal();
            double dCos = cBis.DotProduct(n1);
            dScale = Math.Abs(dCos) < 1e-6 ? 1.0 : 1.0 / dCos;
            return cBis;
        }

        #endregion
    }
}
