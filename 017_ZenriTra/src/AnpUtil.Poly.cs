using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    //Polilinee: proiezioni, divisione di poligoni, bersaglio, punti vicini, georeferenziazione di immagini o selezioni
    public static partial class AnpUtil
    {
        //Semi-lunghezza della perpendicolare che poi si taglia sul bordo (GetPerpendicolare senza lunghezza)
        private const double PERP_SEMI_LUNGHEZZA = 10000.0;

        #region Poligoni

        public static bool PointInPolygon(Point3d cP, Polyline cPoly)
        {
            return PointInPolygon(cP, GetVertices(cPoly));
        }

        public static bool PointOnPolygon(Point3d cP, Polyline cPoly)
        {
            List<Point3d> cVert = GetVertices(cPoly);
            if (cVert.Count > 0) cVert.Add(cVert[0]);
            return PointOnPolygon(cP, cVert);
        }

        /// <summary>
        /// Perpendicolare (in pianta) alla direzione cPPrec-cPSucc per cPoint, lunga abbastanza da essere tagliata
        /// sul bordo: cStartPoint a destra della direzione, cEndPoint a sinistra.
        /// </summary>
        public static bool GetPerpendicolare(Point3d cPPrec, Point3d cPSucc, Point3d cPoint, out Point3d cStartPoint, out Point3d cEndPoint)
        {
            return GetPerpendicolare(cPPrec, cPoint, cPSucc, PERP_SEMI_LUNGHEZZA, PERP_SEMI_LUNGHEZZA, out cEndPoint, out cStartPoint);
        }

        /// <summary>
        /// Divide il poligono con le polilinee cSplitters: ogni tratto di polilinea che attraversa una zona
        /// (da bordo a bordo) la divide in due. Le zone (chiuse, primo punto ripetuto) vanno in cResult.
        /// </summary>
        public static void SplitPolygon(List<Point3d> cPolygon, List<ObjectId> cSplitters, ref List<List<Point3d>> cResult)
        {
            List<Point3d> cRing = new List<Point3d>(cPolygon);
            if (cRing.Count > 1 && cRing[0].IsEqualTo(cRing[cRing.Count - 1])) cRing.RemoveAt(cRing.Count - 1);
            if (cRing.Count < 3) return;

            List<List<Point3d>> cZones = new List<List<Point3d>> { cRing };
            foreach (ObjectId cId in cSplitters)
            {
                List<Point3d> cLine = AnpPolylineMng.GetPoints3DFromPolyline(cId);
                if (cLine == null || cLine.Count < 2) continue;
                List<List<Point3d>> cNext = new List<List<Point3d>>();
                foreach (List<Point3d> cZone in cZones)
                    SplitRing(cZone, cLine, cNext, 0);
                cZones = cNext;
            }
            foreach (List<Point3d> cZone in cZones)
            {
                List<Point3d> cClosed = new List<Point3d>(cZone) { cZone[0] };
                cResult.Add(cClosed);
            }
        }

        private class AnpSplitHit
        {
            public double LineParam;    //indice del segmento della polilinea + parametro sul segmento
            public int Edge;            //lato dell'anello
            public double EdgeParam;
            public Point3d Point;
        }

        //Divide l'anello con il primo tratto della polilinea interno ad esso, poi le due parti
        private static void SplitRing(List<Point3d> cRing, List<Point3d> cLine, List<List<Point3d>> cOut, int nDepth)
        {
            int n = cRing.Count;
            List<AnpSplitHit> cHits = new List<AnpSplitHit>();
            for (int j = 0; j < cLine.Count - 1; j++)
                for (int i = 0; i < n; i++)
                {
                    Point3d a = cRing[i], b = cRing[(i + 1) % n];
                    if (SegmentsIntersect2d(cLine[j], cLine[j + 1], a, b, out double t, out double s))
                        cHits.Add(new AnpSplitHit { LineParam = j + t, Edge = i, EdgeParam = s, Point = a + (b - a) * s });
                }
            cHits = cHits.OrderBy(h => h.LineParam).ToList();
            for (int k = cHits.Count - 1; k > 0; k--)
                if (GetDistance2d(cHits[k].Point, cHits[k - 1].Point) < TOL * 1000) cHits.RemoveAt(k);

            for (int k = 0; k + 1 < cHits.Count && nDepth < 1000; k++)
            {
                AnpSplitHit hA = cHits[k], hB = cHits[k + 1];
                Point3d cMid = PointAtLineParam(cLine, (hA.LineParam + hB.LineParam) / 2.0);
                if (!PointInPolygon(cMid, cRing) || PointOnPolygon(cMid, new List<Point3d>(cRing) { cRing[0] })) continue;

                //tratto interno: da hA a hB con i vertici della polilinea fra i due
                List<Point3d> cChord = new List<Point3d>();
                for (int v = (int)Math.Floor(hA.LineParam) + 1; v < hB.LineParam; v++)
                    if (v > hA.LineParam) cChord.Add(cLine[v]);
                if (hA.Edge > hB.Edge || (hA.Edge == hB.Edge && hA.EdgeParam > hB.EdgeParam))
                {
                    AnpSplitHit hT = hA; hA = hB; hB = hT;
                    cChord.Reverse();
                }

                List<Point3d> cPart1 = new List<Point3d> { hA.Point };
                for (int i = hA.Edge + 1; i <= hB.Edge; i++) cPart1.Add(cRing[i]);
                cPart1.Add(hB.Point);
                for (int v = cChord.Count - 1; v >= 0; v--) cPart1.Add(cChord[v]);

                List<Point3d> cPart2 = new List<Point3d> { hB.Point };
                for (int i = hB.Edge + 1; i < n; i++) cPart2.Add(cRing[i]);
                for (int i = 0; i <= hA.Edge; i++) cPart2.Add(cRing[i]);
                cPart2.Add(hA.Point);
                cPart2.AddRange(cChord);

                DeleteDoublePointsXY(ref cPart1);
                DeleteDoublePointsXY(ref cPart2);
                if (cPart1.Count > 2) SplitRing(cPart1, cLine, cOut, nDepth + 1);
                if (cPart2.Count > 2) SplitRing(cPart2, cLine, cOut, nDepth + 1);
                return;
            }
            cOut.Add(cRing);
        }

        //Intersezione in pianta dei segmenti p1-p2 e q1-q2: t sul primo, s sul secondo (0..1)
        private static bool SegmentsIntersect2d(Point3d p1, Point3d p2, Point3d q1, Point3d q2, out double t, out double s)
        {
            t = s = 0;
            double rx = p2.X - p1.X, ry = p2.Y - p1.Y, ux = q2.X - q1.X, uy = q2.Y - q1.Y;
            double dDen = rx * uy - ry * ux;
            if (Math.Abs(dDen) < TOL) return false;
            double wx = q1.X - p1.X, wy = q1.Y - p1.Y;
            t = (wx * uy - wy * ux) / dDen;
            s = (wx * ry - wy * rx) / dDen;
            return t >= -TOL && t <= 1 + TOL && s >= -TOL && s <= 1 + TOL;
        }

        private static Point3d PointAtLineParam(List<Point3d> cLine, double dParam)
        {
            int j = Math.Min((int)Math.Floor(dParam), cLine.Count - 2);
            return cLine[j] + (cLine[j + 1] - cLine[j]) * (dParam - j);
        }

        #endregion

        #region Polilinee 3d

        /// <summary>
        /// Proietta in pianta i vertici della polilinea 3d scelta sulla linea scelta, con la loro quota:
        /// la nuova polilinea 3d giace nel piano verticale della linea.
        /// </summary>
        public static void ProjectsPoly3dOnLine()
        {
            Editor ed = Program.AnpDocument.ActiveEditor;
            PromptEntityOptions peo = new PromptEntityOptions("\n" + Properties.AnpCustomResource.msgSelPolyline);
            peo.SetRejectMessage("\n" + Properties.AnpCustomResource.msgErrObjectSel);
            peo.AddAllowedClass(typeof(Polyline3d), false);
            peo.AddAllowedClass(typeof(Polyline), false);
            PromptEntityResult perPoly = ed.GetEntity(peo);
            if (perPoly.Status != PromptStatus.OK) return;

            PromptEntityOptions peoLine = new PromptEntityOptions("\nSelect line:");
            peoLine.SetRejectMessage("\n" + Properties.AnpCustomResource.msgErrObjectSel);
            peoLine.AddAllowedClass(typeof(Line), false);
            PromptEntityResult perLine = ed.GetEntity(peoLine);
            if (perLine.Status != PromptStatus.OK) return;

            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                Entity cPoly = (Entity)ta.GetObject(perPoly.ObjectId, OpenMode.ForRead);
                Line cLine = (Line)ta.GetObject(perLine.ObjectId, OpenMode.ForRead);
                Vector3d v = new Vector3d(cLine.EndPoint.X - cLine.StartPoint.X, cLine.EndPoint.Y - cLine.StartPoint.Y, 0);
                if (v.Length < TOL) return;
                Vector3d u = v.GetNormal();

                Point3dCollection cProj = new Point3dCollection();
                foreach (Point3d p in AnpPolylineMng.GetPoints3DFromPolylineOneTr(ta, perPoly.ObjectId))
                {
                    double d = (p.X - cLine.StartPoint.X) * u.X + (p.Y - cLine.StartPoint.Y) * u.Y;
                    cProj.Add(new Point3d(cLine.StartPoint.X + u.X * d, cLine.StartPoint.Y + u.Y * d, p.Z));
                }
                BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                Append(ms, ta, new Polyline3d(Poly3dType.SimplePoly, cProj, false), cPoly.Layer);
                ta.Commit();
            }
        }

        /// <summary>
        /// Bersaglio (target) nel punto scelto: cerchio come polilinea chiusa di due archi e croce dei due diametri.
        /// </summary>
        public static void DrawPolyBersaglio()
        {
            Editor ed = Program.AnpDocument.ActiveEditor;
            PromptPointResult ppr = ed.GetPoint(new PromptPointOptions("\n" + Properties.AnpCustomResource.msgSelPoint));
            if (ppr.Status != PromptStatus.OK) return;
            PromptDistanceOptions pdo = new PromptDistanceOptions("\nRadius:");
            pdo.BasePoint = ppr.Value;
            pdo.UseBasePoint = true;
            pdo.AllowNegative = false;
            pdo.AllowZero = false;
            pdo.DefaultValue = 1.0;
            PromptDoubleResult pdr = ed.GetDistance(pdo);
            if (pdr.Status != PromptStatus.OK) return;

            Matrix3d cUcs = ed.CurrentUserCoordinateSystem;
            Point3d c = ppr.Value.TransformBy(cUcs);
            double r = pdr.Value;
            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                Polyline cCircle = new Polyline();
                cCircle.AddVertexAt(0, new Point2d(c.X - r, c.Y), 1.0, 0, 0);
                cCircle.AddVertexAt(1, new Point2d(c.X + r, c.Y), 1.0, 0, 0);
                cCircle.Closed = true;
                cCircle.Elevation = c.Z;
                Append(ms, ta, cCircle, "");

                Polyline cCrossH = new Polyline();
                cCrossH.AddVertexAt(0, new Point2d(c.X - r, c.Y), 0, 0, 0);
                cCrossH.AddVertexAt(1, new Point2d(c.X + r, c.Y), 0, 0, 0);
                cCrossH.Elevation = c.Z;
                Append(ms, ta, cCrossH, "");

                Polyline cCrossV = new Polyline();
                cCrossV.AddVertexAt(0, new Point2d(c.X, c.Y - r), 0, 0, 0);
                cCrossV.AddVertexAt(1, new Point2d(c.X, c.Y + r), 0, 0, 0);
                cCrossV.Elevation = c.Z;
                Append(ms, ta, cCrossV, "");
                ta.Commit();
            }
        }

        /// <summary>
        /// Unisce, nella direzione della polilinea, i punti del modello che le stanno entro dDistMax (in pianta):
        /// polilinea 3d dai punti ordinati per progressiva sulla polilinea.
        /// </summary>
        public static void GetPointsNearPolyline(AnpModel cModel, List<Point3d> cPolyPoints, double dDistMax)
        {
            if (cModel == null || cPolyPoints == null || cPolyPoints.Count < 2) return;
            AnpLayerMng.GetEntitiesArrayFromLayers(cModel.Layers, "POINT", out List<ObjectId> cPointsId);

            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                List<KeyValuePair<double, Point3d>> cNear = new List<KeyValuePair<double, Point3d>>();
                foreach (ObjectId cId in cPointsId)
                {
                    DBPoint cPt = ta.GetObject(cId, OpenMode.ForRead) as DBPoint;
                    if (cPt == null) continue;
                    if (GetStationOnPolyline(cPolyPoints, cPt.Position, out double dStation, out double dDist) && dDist <= dDistMax)
                        cNear.Add(new KeyValuePair<double, Point3d>(dStation, cPt.Position));
                }
                if (cNear.Count < 2)
                {
                    AnpPromptMng.WriteMessage("\n" + cNear.Count + " points");
                    return;
                }
                Point3dCollection cPoints = new Point3dCollection();
                foreach (KeyValuePair<double, Point3d> kv in cNear.OrderBy(k => k.Key)) cPoints.Add(kv.Value);

                BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                Append(ms, ta, new Polyline3d(Poly3dType.SimplePoly, cPoints, false), cModel.Layers.Count > 0 ? cModel.Layers[0].Name : "");
                ta.Commit();
            }
        }

        //Progressiva (in pianta) della proiezione del punto sulla polilinea e sua distanza dalla polilinea
        private static bool GetStationOnPolyline(List<Point3d> cPoly, Point3d cP, out double dStation, out double dDist)
        {
            dStation = 0;
            dDist = double.MaxValue;
            double dStart = 0;
            for (int i = 1; i < cPoly.Count; i++)
            {
                Point3d a = cPoly[i - 1], b = cPoly[i];
                double dLen = GetDistance2d(a, b);
                double t = dLen < TOL ? 0 : ((cP.X - a.X) * (b.X - a.X) + (cP.Y - a.Y) * (b.Y - a.Y)) / (dLen * dLen);
                t = Math.Max(0, Math.Min(1, t));
                Point3d q = a + (b - a) * t;
                double d = GetDistance2d(q, cP);
                if (d < dDist)
                {
                    dDist = d;
                    dStation = dStart + t * dLen;
                }
                dStart += dLen;
            }
            return dDist < double.MaxValue;
        }

        #endregion

        #region Georeferenziazione

        /// <summary>
        /// Porta l'immagine scelta (bOnlyImage) o gli oggetti selezionati dai due punti di partenza ai due
        /// punti di arrivo: traslazione, rotazione e scala; cMat è la trasformazione applicata.
        /// </summary>
        public static AnpCommon.Status GeoImageOrSelection(bool bOnlyImage, out Matrix3d cMat)
        {
            cMat = Matrix3d.Identity;
            Editor ed = Program.AnpDocument.ActiveEditor;
            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.MessageForAdding = bOnlyImage ? "\n" + Properties.AnpCustomResource.msgSelImageDraw : "\nSelect objects:";
            SelectionFilter cFilter = bOnlyImage ? new SelectionFilter(new[] { new TypedValue((int)DxfCode.Start, "IMAGE") }) : null;
            PromptSelectionResult psr = ed.GetSelection(pso, cFilter);
            if (psr.Status != PromptStatus.OK) return AnpCommon.Status.InvalidInput;

            Point3d[] cPts = new Point3d[4];
            string[] csMsg = { "\nFirst source point:", "\nFirst destination point:", "\nSecond source point:", "\nSecond destination point:" };
            Matrix3d cUcs = ed.CurrentUserCoordinateSystem;
            for (int i = 0; i < 4; i++)
            {
                PromptPointOptions ppo = new PromptPointOptions(csMsg[i]);
                if (i % 2 == 1)
                {
                    ppo.BasePoint = cPts[i - 1].TransformBy(cUcs.Inverse());
                    ppo.UseBasePoint = true;
                }
                PromptPointResult ppr = ed.GetPoint(ppo);
                if (ppr.Status != PromptStatus.OK) return AnpCommon.Status.InvalidInput;
                cPts[i] = ppr.Value.TransformBy(cUcs);
            }
            Vector3d vFrom = new Vector3d(cPts[2].X - cPts[0].X, cPts[2].Y - cPts[0].Y, 0);
            Vector3d vTo = new Vector3d(cPts[3].X - cPts[1].X, cPts[3].Y - cPts[1].Y, 0);
            if (vFrom.Length < TOL || vTo.Length < TOL) return AnpCommon.Status.InvalidInput;

            double dAngle = Math.Atan2(vTo.Y, vTo.X) - Math.Atan2(vFrom.Y, vFrom.X);
            cMat = Matrix3d.Scaling(vTo.Length / vFrom.Length, cPts[1]) *
                   Matrix3d.Rotation(dAngle, Vector3d.ZAxis, cPts[1]) *
                   Matrix3d.Displacement(cPts[1] - cPts[0]);

            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId cId in psr.Value.GetObjectIds())
                {
                    Entity cEnt = ta.GetObject(cId, OpenMode.ForWrite) as Entity;
                    cEnt?.TransformBy(cMat);
                }
                ta.Commit();
            }
            return AnpCommon.Status.Ok;
        }

        #endregion
    }
}
