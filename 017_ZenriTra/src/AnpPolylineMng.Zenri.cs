using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    //Funzioni di AnpPolylineMng sulle liste di punti e di linee
    partial class AnpPolylineMng
    {
        //Inserisce il punto nella lista mantenendo l'ordine per X crescente
        public static List<AnpPoint> AddOrderPoint(List<AnpPoint> cPoints, AnpPoint cPoint)
        {
            int i = 0;
            while (i < cPoints.Count && cPoints[i].Point.X <= cPoint.Point.X) i++;
            cPoints.Insert(i, cPoint);
            return cPoints;
        }

        public static List<Point3d> AddOrderPoint(List<Point3d> cPoints, Point3d cPoint)
        {
            int i = 0;
            while (i < cPoints.Count && cPoints[i].X <= cPoint.X) i++;
            cPoints.Insert(i, cPoint);
            return cPoints;
        }

        //Area del poligono (metodo di Newell: vale anche per poligoni piani non orizzontali)
        public static double GetArea(List<Point3d> cPoints)
        {
            if (cPoints == null || cPoints.Count < 3) return 0;
            double nx = 0, ny = 0, nz = 0;
            for (int i = 0; i < cPoints.Count; i++)
            {
                Point3d a = cPoints[i], b = cPoints[(i + 1) % cPoints.Count];
                nx += (a.Y - b.Y) * (a.Z + b.Z);
                ny += (a.Z - b.Z) * (a.X + b.X);
                nz += (a.X - b.X) * (a.Y + b.Y);
            }
            return Math.Sqrt(nx * nx + ny * ny + nz * nz) / 2.0;
        }

        public static double GetArea(List<AnpPoint> cPoints)
        {
            return GetArea(cPoints.Select(p => p.Point).ToList());
        }

        //Area in pianta del poligono
        public static double GetArea2d(List<Point3d> cPoints)
        {
            if (cPoints == null || cPoints.Count < 3) return 0;
            double dArea = 0;
            for (int i = 0; i < cPoints.Count; i++)
            {
                Point3d a = cPoints[i], b = cPoints[(i + 1) % cPoints.Count];
                dArea += a.X * b.Y - b.X * a.Y;
            }
            return Math.Abs(dArea) / 2.0;
        }

        //Lunghezza della spezzata
        public static double Length(List<Point3d> cPoints)
        {
            double dLen = 0;
            for (int i = 1; i < cPoints.Count; i++) dLen += cPoints[i - 1].DistanceTo(cPoints[i]);
            return dLen;
        }

        public static double Length(List<AnpPoint> cPoints)
        {
            return Length(cPoints.Select(p => p.Point).ToList());
        }

        //Toglie l'ultimo punto se chiude la catena sul primo
        public static List<Point3d> OpenPointsChain(List<Point3d> cPoints)
        {
            List<Point3d> cOpen = new List<Point3d>(cPoints);
            if (cOpen.Count > 1 && cOpen[0].IsEqualTo(cOpen[cOpen.Count - 1])) cOpen.RemoveAt(cOpen.Count - 1);
            return cOpen;
        }

        //Linee fra i vertici consecutivi; con bCloseGap anche la linea di chiusura
        public static void GetLinesFromPolyline(List<Point3d> cPoints, bool bCloseGap, out List<AnpLine> cLines)
        {
            cLines = new List<AnpLine>();
            for (int i = 1; i < cPoints.Count; i++)
                cLines.Add(new AnpLine(cPoints[i - 1], cPoints[i]));
            if (bCloseGap && cPoints.Count > 2 && !cPoints[0].IsEqualTo(cPoints[cPoints.Count - 1]))
                cLines.Add(new AnpLine(cPoints[cPoints.Count - 1], cPoints[0]));
        }

        //Come sopra, ogni linea riporta la polilinea da cui proviene
        public static void GetLinesFromPolyline(List<Point3d> cPoints, bool bCloseGap, out List<AnpLine> cLines, ObjectId cPolyId)
        {
            GetLinesFromPolyline(cPoints, bCloseGap, out cLines);
            foreach (AnpLine cLine in cLines) cLine.OldObjectId = cPolyId.OldIdPtr.ToInt64();
        }

        //Punti della catena di linee, senza ripetere i punti in comune fra linee consecutive
        public static List<Point3d> GetPoints3dFromLines(List<AnpLine> cLines)
        {
            List<Point3d> cPoints = new List<Point3d>();
            foreach (AnpLine cLine in cLines)
            {
                if (cPoints.Count == 0 || !cPoints[cPoints.Count - 1].IsEqualTo(cLine.PointStart)) cPoints.Add(cLine.PointStart);
                if (!cPoints[cPoints.Count - 1].IsEqualTo(cLine.PointEnd)) cPoints.Add(cLine.PointEnd);
            }
            return cPoints;
        }

        //Intersezioni (in pianta, anche sui prolungamenti della linea) fra la curva cPolyId e l'entità
        public static Point3dCollection IntersectWith(ObjectId cPolyId, Entity cEntity)
        {
            Point3dCollection cPoints = new Point3dCollection();
            if (cEntity == null || !cPolyId.IsValid || cPolyId.IsErased) return cPoints;

            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                Entity cPoly = ta.GetObject(cPolyId, OpenMode.ForRead) as Entity;
                if (cPoly != null) cPoly.IntersectWith(cEntity, Intersect.OnBothOperands, cPoints, IntPtr.Zero, IntPtr.Zero);
                ta.Commit();
            }
            return cPoints;
        }

        //Le due spezzate si incrociano (in pianta)
        public static bool Polyline2dIntersectWith(List<Point3d> cPoly1, List<Point3d> cPoly2)
        {
            for (int i = 1; i < cPoly1.Count; i++)
                for (int j = 1; j < cPoly2.Count; j++)
                    if (AnpUtil.LineSegmentIntersects(cPoly1[i - 1], cPoly1[i], cPoly2[j - 1], cPoly2[j])) return true;
            return false;
        }

        //Punti della curva fra le progressive dStart e dEnd: estremi e vertici intermedi
        public static bool GetPolylinePointsFromProgressive(ObjectId cPolyId, double dStart, double dEnd, out List<Point3d> cPoints)
        {
            cPoints = new List<Point3d>();
            if (!cPolyId.IsValid || cPolyId.IsErased) return false;
            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                bool bRet = GetCurvePointsBetween(ta.GetObject(cPolyId, OpenMode.ForRead) as Curve, dStart, dEnd, cPoints);
                ta.Commit();
                return bRet;
            }
        }

        public static bool GetPolylinePointsFromProgressiveTr(ObjectId cPolyId, double dStart, double dEnd, out List<Point3d> cPoints)
        {
            cPoints = new List<Point3d>();
            if (!cPolyId.IsValid || cPolyId.IsErased) return false;
            return GetCurvePointsBetween(AnpTransactionMng.m_ta.GetObject(cPolyId, OpenMode.ForRead) as Curve, dStart, dEnd, cPoints);
        }

        private static bool GetCurvePointsBetween(Curve cCurve, double dStart, double dEnd, List<Point3d> cPoints)
        {
            if (cCurve == null) return false;
            double dLen = cCurve.GetDistanceAtParameter(cCurve.EndParam);
            if (dStart > dEnd) { double t = dStart; dStart = dEnd; dEnd = t; }
            dStart = Math.Max(0, dStart);
            dEnd = Math.Min(dLen, dEnd);
            cPoints.Add(cCurve.GetPointAtDist(dStart));
            for (int i = (int)Math.Ceiling(cCurve.StartParam); i <= (int)Math.Floor(cCurve.EndParam); i++)
            {
                double d = cCurve.GetDistanceAtParameter(i);
                if (d > dStart && d < dEnd) cPoints.Add(cCurve.GetPointAtParameter(i));
            }
            cPoints.Add(cCurve.GetPointAtDist(dEnd));
            return true;
        }
    }
}

namespace ZenriTra
{
    partial class AnpPolylineMng
    {
        /// <summary>
        /// Unisce le linee che si toccano agli estremi in polilinee 3d sul layer csLayer (una per catena).
        /// </summary>
        public static void JoinLines(ObjectId[] cLinesId, string csLayer)
        {
            const double TOL = 1e-6;
            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                List<Point3d[]> cSegs = new List<Point3d[]>();
                foreach (ObjectId id in cLinesId)
                    if (ta.GetObject(id, OpenMode.ForRead) is Line l && !l.IsErased)
                        cSegs.Add(new[] { l.StartPoint, l.EndPoint });

                BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                while (cSegs.Count > 0)
                {
                    List<Point3d> cChain = new List<Point3d>(cSegs[0]);
                    cSegs.RemoveAt(0);
                    bool bGrown = true;
                    while (bGrown)
                    {
                        bGrown = false;
                        for (int i = 0; i < cSegs.Count; i++)
                        {
                            Point3d a = cSegs[i][0], b = cSegs[i][1];
                            Point3d first = cChain[0], last = cChain[cChain.Count - 1];
                            if (last.DistanceTo(a) < TOL) cChain.Add(b);
                            else if (last.DistanceTo(b) < TOL) cChain.Add(a);
                            else if (first.DistanceTo(b) < TOL) cChain.Insert(0, a);
                            else if (first.DistanceTo(a) < TOL) cChain.Insert(0, b);
                            else continue;
                            cSegs.RemoveAt(i);
                            bGrown = true;
                            break;
                        }
                    }
                    Polyline3d cPoly = new Polyline3d(Poly3dType.SimplePoly, new Point3dCollection(cChain.ToArray()), false);
                    if (!string.IsNullOrEmpty(csLayer)) cPoly.Layer = csLayer;
                    ms.AppendEntity(cPoly);
                    ta.AddNewlyCreatedDBObject(cPoly, true);
                }
                ta.Commit();
            }
        }
    }
}

namespace ZenriTra
{
    partial class AnpPolylineMng
    {
        /// <summary>
        /// Sviluppa la polilinea scelta dall'utente: cListPoints sono i punti presi ogni dSample lungo la
        /// polilinea (in pianta, più l'ultimo vertice), cPointZero il suo primo vertice e cFlatPolyline la
        /// polilinea sviluppata (X = distanza in pianta dall'inizio, Y = quota dei vertici).
        /// </summary>
        public static bool FlatPolyline(double dSample, ref List<AnpPoint> cListPoints, ref Point3d cPointZero, out Polyline cFlatPolyline)
        {
            cFlatPolyline = null;
            if (dSample <= 0 || Program.AnpDocument.DocumentDestroyed) return false;

            Autodesk.AutoCAD.EditorInput.PromptEntityOptions peo = new Autodesk.AutoCAD.EditorInput.PromptEntityOptions("\n" + Properties.AnpCustomResource.msgSelPolyline);
            peo.SetRejectMessage("\n" + Properties.AnpCustomResource.msgErrObjectSel);
            peo.AddAllowedClass(typeof(Polyline), false);
            peo.AddAllowedClass(typeof(Polyline2d), false);
            peo.AddAllowedClass(typeof(Polyline3d), false);
            Autodesk.AutoCAD.EditorInput.PromptEntityResult per = Program.AnpDocument.ActiveEditor.GetEntity(peo);
            if (per.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK) return false;

            List<Point3d> cVertices = GetPoints3DFromPolyline(per.ObjectId);
            if (cVertices == null || cVertices.Count < 2) return false;
            cPointZero = cVertices[0];

            // distanze in pianta dei vertici dall'inizio
            List<double> cDist = new List<double> { 0 };
            for (int i = 1; i < cVertices.Count; i++)
                cDist.Add(cDist[i - 1] + AnpUtil.GetDistance2d(cVertices[i - 1], cVertices[i]));

            cFlatPolyline = new Polyline();
            for (int i = 0; i < cVertices.Count; i++)
                cFlatPolyline.AddVertexAt(i, new Point2d(cDist[i], cVertices[i].Z), 0, 0, 0);

            int nSeg = 1;
            for (double d = 0; d < cDist[cDist.Count - 1]; d += dSample)
            {
                while (nSeg < cDist.Count - 1 && cDist[nSeg] < d) nSeg++;
                double dLen = cDist[nSeg] - cDist[nSeg - 1];
                double t = dLen > 0 ? (d - cDist[nSeg - 1]) / dLen : 0;
                Point3d a = cVertices[nSeg - 1], b = cVertices[nSeg];
                cListPoints.Add(new AnpPoint("", a + (b - a) * t, AnpPointType.PROFILEPOINT));
            }
            cListPoints.Add(new AnpPoint("", cVertices[cVertices.Count - 1], AnpPointType.PROFILEPOINT));
            return true;
        }

        /// <summary>
        /// Semplifica (Douglas-Peucker, tolleranza chiesta all'utente) le polilinee senza archi del layer
        /// della polilinea scelta.
        /// </summary>
        public static void SimplifyLayerPolylinesCommand()
        {
            if (Program.AnpDocument.DocumentDestroyed) return;
            Autodesk.AutoCAD.EditorInput.Editor ed = Program.AnpDocument.ActiveEditor;
            Autodesk.AutoCAD.EditorInput.PromptEntityOptions peo = new Autodesk.AutoCAD.EditorInput.PromptEntityOptions("\n" + Properties.AnpCustomResource.msgSelPolyline);
            peo.SetRejectMessage("\n" + Properties.AnpCustomResource.msgErrObjectSel);
            peo.AddAllowedClass(typeof(Polyline), false);
            Autodesk.AutoCAD.EditorInput.PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK) return;

            Autodesk.AutoCAD.EditorInput.PromptDoubleOptions pdo = new Autodesk.AutoCAD.EditorInput.PromptDoubleOptions("\nTolerance: ");
            pdo.AllowNegative = false;
            pdo.AllowZero = false;
            pdo.DefaultValue = 0.1;
            Autodesk.AutoCAD.EditorInput.PromptDoubleResult pdr = ed.GetDouble(pdo);
            if (pdr.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK) return;

            int nRemoved = 0;
            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                string csLayer = ((Entity)ta.GetObject(per.ObjectId, OpenMode.ForRead)).Layer;
                BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                foreach (ObjectId id in ms)
                {
                    Polyline cPoly = ta.GetObject(id, OpenMode.ForRead) as Polyline;
                    if (cPoly == null || cPoly.IsErased || cPoly.Layer != csLayer || cPoly.NumberOfVertices < 3) continue;
                    bool bArc = false;
                    for (int i = 0; i < cPoly.NumberOfVertices; i++) bArc |= cPoly.GetBulgeAt(i) != 0;
                    if (bArc) continue;

                    List<Point2d> cPts = new List<Point2d>();
                    for (int i = 0; i < cPoly.NumberOfVertices; i++) cPts.Add(cPoly.GetPoint2dAt(i));
                    bool[] bKeep = new bool[cPts.Count];
                    bKeep[0] = bKeep[cPts.Count - 1] = true;
                    DouglasPeucker(cPts, 0, cPts.Count - 1, pdr.Value, bKeep);

                    cPoly.UpgradeOpen();
                    for (int i = cPts.Count - 1; i >= 0; i--)
                    {
                        if (bKeep[i]) continue;
                        cPoly.RemoveVertexAt(i);
                        nRemoved++;
                    }
                }
                ta.Commit();
            }
            AnpPromptMng.WriteMessage("\n" + nRemoved.ToString() + " vertices removed.");
        }

        private static void DouglasPeucker(List<Point2d> cPts, int nFirst, int nLast, double dTol, bool[] bKeep)
        {
            if (nLast <= nFirst + 1) return;
            Point2d a = cPts[nFirst], b = cPts[nLast];
            Vector2d ab = b - a;
            double dMax = -1;
            int nMax = nFirst;
            for (int i = nFirst + 1; i < nLast; i++)
            {
                Vector2d ap = cPts[i] - a;
                double d = ab.Length > 0 ? Math.Abs(ab.X * ap.Y - ab.Y * ap.X) / ab.Length : ap.Length;
                if (d > dMax) { dMax = d; nMax = i; }
            }
            if (dMax <= dTol) return;
            bKeep[nMax] = true;
            DouglasPeucker(cPts, nFirst, nMax, dTol, bKeep);
            DouglasPeucker(cPts, nMax, nLast, dTol, bKeep);
        }
    }
}
