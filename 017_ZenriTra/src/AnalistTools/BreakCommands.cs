using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace AnalistTools.BreakAtIntersections
{
    /// <summary>
    /// Spezza linee e polilinee dello spazio modello nei punti in cui si intersecano (in pianta,
    /// tratti rettilinei). I segmenti sono indicizzati per celle di una griglia, così si
    /// confrontano solo quelli vicini.
    /// </summary>
    public class BreakCommands
    {
        const double Eps = 1e-9;

        struct Seg
        {
            public int Curve;
            public Point3d A, B;
        }

        /// <summary>Numero di curve spezzate nell'ultima esecuzione.</summary>
        public int BrokenCount { get; private set; }

        public void BreakAllIntersectionsOptimized()
        {
            Document cDoc = Application.DocumentManager.MdiActiveDocument;
            if (cDoc == null)
                return;
            Database db = cDoc.Database;
            using (cDoc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                var cCurves = new List<Curve>();
                foreach (ObjectId cId in ms)
                {
                    var cEnt = tr.GetObject(cId, OpenMode.ForRead);
                    if (cEnt is Line || cEnt is Polyline)
                        cCurves.Add((Curve)cEnt);
                }
                List<List<Point3d>> cBreaks = FindBreakPoints(cCurves.Select(Segments).ToList());
                BrokenCount = 0;
                for (int i = 0; i < cCurves.Count; i++)
                {
                    if (cBreaks[i].Count == 0)
                        continue;
                    Curve cCurve = cCurves[i];
                    var cPts = new Point3dCollection(cBreaks[i].Select(p => cCurve.GetClosestPointTo(p, false)).ToArray());
                    DBObjectCollection cPieces = cCurve.GetSplitCurves(cPts);
                    if (cPieces.Count < 2)
                        continue;
                    foreach (DBObject o in cPieces)
                    {
                        var cPiece = (Entity)o;
                        cPiece.SetPropertiesFrom(cCurve);
                        ms.AppendEntity(cPiece);
                        tr.AddNewlyCreatedDBObject(cPiece, true);
                    }
                    cCurve.UpgradeOpen();
                    cCurve.Erase();
                    BrokenCount++;
                }
                tr.Commit();
            }
            cDoc.Editor.WriteMessage($"\n{BrokenCount} curves broken.");
        }

        private static List<(Point3d, Point3d)> Segments(Curve cCurve)
        {
            var cSegs = new List<(Point3d, Point3d)>();
            if (cCurve is Line l)
                cSegs.Add((l.StartPoint, l.EndPoint));
            else if (cCurve is Polyline pl)
            {
                int n = pl.Closed ? pl.NumberOfVertices : pl.NumberOfVertices - 1;
                for (int i = 0; i < n; i++)
                {
                    if (Math.Abs(pl.GetBulgeAt(i)) > Eps)
                        continue;
                    cSegs.Add((pl.GetPoint3dAt(i), pl.GetPoint3dAt((i + 1) % pl.NumberOfVertices)));
                }
            }
            return cSegs;
        }

        /// <summary>
        /// Per ogni curva (lista di segmenti) i punti in cui la tagliano segmenti di altre curve,
        /// esclusi gli estremi della curva stessa.
        /// </summary>
        public static List<List<Point3d>> FindBreakPoints(List<List<(Point3d, Point3d)>> cCurves)
        {
            var cSegs = new List<Seg>();
            for (int i = 0; i < cCurves.Count; i++)
                foreach (var s in cCurves[i])
                    cSegs.Add(new Seg { Curve = i, A = s.Item1, B = s.Item2 });
            var cResult = cCurves.Select(_ => new List<Point3d>()).ToList();
            if (cSegs.Count == 0)
                return cResult;

            // Griglia: lato pari alla lunghezza media dei segmenti
            double dCell = Math.Max(cSegs.Average(s => s.A.DistanceTo(s.B)), 1e-6);
            var cGrid = new Dictionary<(long, long), List<int>>();
            for (int k = 0; k < cSegs.Count; k++)
            {
                Seg s = cSegs[k];
                long x0 = (long)Math.Floor(Math.Min(s.A.X, s.B.X) / dCell), x1 = (long)Math.Floor(Math.Max(s.A.X, s.B.X) / dCell);
                long y0 = (long)Math.Floor(Math.Min(s.A.Y, s.B.Y) / dCell), y1 = (long)Math.Floor(Math.Max(s.A.Y, s.B.Y) / dCell);
                for (long x = x0; x <= x1; x++)
                    for (long y = y0; y <= y1; y++)
                    {
                        if (!cGrid.TryGetValue((x, y), out var cList))
                            cGrid[(x, y)] = cList = new List<int>();
                        cList.Add(k);
                    }
            }
            var cDone = new HashSet<(int, int)>();
            foreach (List<int> cCell in cGrid.Values)
            {
                for (int a = 0; a < cCell.Count; a++)
                    for (int b = a + 1; b < cCell.Count; b++)
                    {
                        int i = Math.Min(cCell[a], cCell[b]), j = Math.Max(cCell[a], cCell[b]);
                        Seg s1 = cSegs[i], s2 = cSegs[j];
                        if (s1.Curve == s2.Curve || !cDone.Add((i, j)))
                            continue;
                        if (!Intersect(s1, s2, out Point3d p1, out Point3d p2))
                            continue;
                        AddBreak(cResult[s1.Curve], cCurves[s1.Curve], p1);
                        AddBreak(cResult[s2.Curve], cCurves[s2.Curve], p2);
                    }
            }
            return cResult;
        }

        private static void AddBreak(List<Point3d> cBreaks, List<(Point3d, Point3d)> cSegs, Point3d p)
        {
            Point3d ptStart = cSegs[0].Item1, ptEnd = cSegs[cSegs.Count - 1].Item2;
            if (p.DistanceTo(ptStart) < 1e-6 || p.DistanceTo(ptEnd) < 1e-6)
                return;
            if (cBreaks.Any(q => q.DistanceTo(p) < 1e-6))
                return;
            cBreaks.Add(p);
        }

        /// <summary>Intersezione in pianta; p1/p2 sono i punti (con la Z) sui due segmenti.</summary>
        private static bool Intersect(Seg s1, Seg s2, out Point3d p1, out Point3d p2)
        {
            p1 = p2 = Point3d.Origin;
            double rx = s1.B.X - s1.A.X, ry = s1.B.Y - s1.A.Y;
            double sx = s2.B.X - s2.A.X, sy = s2.B.Y - s2.A.Y;
            double den = rx * sy - ry * sx;
            if (Math.Abs(den) < Eps)
                return false;
            double qx = s2.A.X - s1.A.X, qy = s2.A.Y - s1.A.Y;
            double t = (qx * sy - qy * sx) / den;
            double u = (qx * ry - qy * rx) / den;
            if (t < -Eps || t > 1 + Eps || u < -Eps || u > 1 + Eps)
                return false;
            p1 = s1.A + (s1.B - s1.A) * t;
            p2 = s2.A + (s2.B - s2.A) * u;
            return true;
        }
    }
}
