/*
 * Defines an AutoCAD command that asks for a polyline, shifts its vertices so the first vertex
 * sits at the origin, and passes them to RoadCurveAnalyzer.Analyze. Analyze smooths the points,
 * estimates a local radius at each point, marks runs below a maximum radius as curves, and joins
 * runs separated by small gaps. It then keeps runs that are long enough and have a finite median
 * radius within the limit. For each kept curve the command draws a short cross line at the curve's
 * path-length midpoint and a multileader showing the radius. It shifts coordinates back by the
 * same base offset and commits everything in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;

namespace RoadGeometry
{
    // =========================================================
    // ENTRY POINT AUTOCAD
    // =========================================================
    public class CurveCommands
    {
        [CommandMethod("Q_RADIUSCURVA")]
        public void QuotaRaggioCurva()
        {
            // Works on the active drawing; the document lock is needed because the command writes
            // entities into the current space.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            using (doc.LockDocument())
            {
                try
                {
                    var ppr = new PromptEntityOptions("\nSeleziona una polyline (traccia strada): ");
                    ppr.SetRejectMessage("\nSeleziona una POLYLINE.");
                    ppr.AddAllowedClass(typeof(Polyline), true);

                    PromptEntityResult per = ed.GetEntity(ppr);
                    if (per.Status != PromptStatus.OK) return;

                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        Polyline pl = tr.GetObject(per.ObjectId, OpenMode.ForRead) as Polyline;
                        if (pl == null)
                        {
                            ed.WriteMessage("\nErrore: oggetto non valido.");
                            return;
                        }

                        // ---------------------------------------------------------
                        // 1) Conversione punti AutoCAD → GpsPoint
                        // ---------------------------------------------------------
                        List<GpsPoint> pts = new List<GpsPoint>();

                        // Only vertex positions are read, so any bulge arcs between vertices do
                        // not contribute to the analysis.
                        for (int i = 0; i < pl.NumberOfVertices; i++)
                        {
                            Point2d p = pl.GetPoint2dAt(i);
                            pts.Add(new GpsPoint(p.X, p.Y));
                        }

                        // Three points are the minimum for a circumradius; the transaction is
                        // committed even though nothing was written, then the command exits.
                        if (pts.Count < 3)
                        {
                            ed.WriteMessage("\nPochi punti per analizzare curve.");
                            tr.Commit();
                            return;
                        }

                        // ---------------------------------------------------------
                        // 2) RIPORTA LE COORDINATE IN REAL SPACE
                        // ---------------------------------------------------------
                        double baseX = pts[0].X;
                        // The first vertex becomes the local origin, and Real adds it back so
                        // drawn entities land at the polyline's true position.
                        double baseY = pts[0].Y;

                        Point3d Real(double x, double y)
                            => new Point3d(x + baseX, y + baseY, 0);

                        // ---------------------------------------------------------
                        // 3) ANALISI (punti relativi = performance + robustezza)
                        // ---------------------------------------------------------
                        List<GpsPoint> relPts = new List<GpsPoint>();
                        // Subtracting the base keeps coordinate magnitudes small, so squared
                        // distances and the Heron products in the radius estimate don't lose
                        // precision when the drawing uses large world coordinates.
                        foreach (var p in pts)
                            relPts.Add(new GpsPoint(p.X - baseX, p.Y - baseY));

                        var results = RoadCurveAnalyzer.Analyze(relPts);

                        if (results.Count == 0)
                        {
                            ed.WriteMessage("\nNessuna curva da documentare.");
                            tr.Commit();
                            return;
                        }

                        // ---------------------------------------------------------
                        // 4) DISEGNO NELLO SPAZIO CORRENTE
                        // ---------------------------------------------------------
                        BlockTableRecord ms = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);

                        // With a unit normal, the cross line spans 2 * gapLen = 10 units centred
                        // on the midpoint; for example, mid (0,0) with normal (0,1) gives
                        // endpoints (0,5) and (0,-5) before the base offset is added.
                        const double gapLen = 5.0;  // semilunghezza gap stradale

                        foreach (var curve in results)
                        {
                            // --- LUNGHEZZA CURVA ---
                            double total = 0;

                            // cumDist[i] is the path length from the curve's first point to point
                            // i. For points (0,0),(3,4),(6,8) it holds 0,5,10, total is 10 and
                            // targetDist is 5.
                            double[] cumDist = new double[curve.Points.Count];
                            cumDist[0] = 0;

                            for (int i = 1; i < curve.Points.Count; i++)
                            {
                                double dx = curve.Points[i].X - curve.Points[i - 1].X;
                                double dy = curve.Points[i].Y - curve.Points[i - 1].Y;
                                total += Math.Sqrt(dx * dx + dy * dy);
                                cumDist[i] = total;
                            }

                            // A curve whose points all coincide has no length to halve, so it is
                            // skipped.
                            if (total < 1e-6) continue;

                            double targetDist = total / 2.0;

                            // --- TROVA PUNTO AL 50% ---
                            int w = 1;
                            // w stops at the first point whose cumulative distance reaches half
                            // the length. Since the last entry equals total, which is at least
                            // targetDist, w never runs past the array; in the example,
                            // cumDist[1]=5 stops it at w=1.
                            while (w < cumDist.Length && cumDist[w] < targetDist)
                                w++;

                            int v = w - 1;

                            double segLen = cumDist[w] - cumDist[v];
                            // Skips duplicate consecutive points, which would otherwise cause a
                            // division by zero in t.
                            if (segLen < 1e-6) continue;

                            // t is the fraction along segment v→w where the midpoint lies; in the
                            // example, t=(5-0)/5=1, so mid is (3,4).
                            double t = (targetDist - cumDist[v]) / segLen;

                            double mx = curve.Points[v].X + t * (curve.Points[w].X - curve.Points[v].X);
                            double my = curve.Points[v].Y + t * (curve.Points[w].Y - curve.Points[v].Y);

                            GpsPoint mid = new GpsPoint(mx, my);

                            // --- NORMALE AL SEGMENTO ---
                            double dx2 = curve.Points[w].X - curve.Points[v].X;
                            double dy2 = curve.Points[w].Y - curve.Points[v].Y;
                            double L = Math.Sqrt(dx2 * dx2 + dy2 * dy2);
                            if (L < 1e-6) continue;

                            dx2 /= L;
                            dy2 /= L;

                            // Rotating the unit direction (dx,dy) by 90 degrees counterclockwise
                            // gives the normal (-dy,dx).
                            double nx = -dy2;
                            double ny = dx2;

                            // normale verso il lato dentro la curva
                            double Nx = curve.Points[v].X - mid.X;
                            double Ny = curve.Points[v].Y - mid.Y;
                            if (nx * Nx + ny * Ny > 0) { nx = -nx; ny = -ny; }

                            // --- LINEA GAP ---
                            Point3d p1 = Real(mid.X + nx * gapLen, mid.Y + ny * gapLen);
                            Point3d p2 = Real(mid.X - nx * gapLen, mid.Y - ny * gapLen);

                            if (p1.DistanceTo(p2) < 0.01) continue;

                            Line line = new Line(p1, p2);
                            ms.AppendEntity(line);
                            tr.AddNewlyCreatedDBObject(line, true);

                            // --- MLEADER EXTERNO ---
                            Point3d anchor = Real(mid.X, mid.Y);
                            // The text point lies 2 units beyond the +normal end of the cross
                            // line, so the label sits just outside the line.
                            Point3d textPt = Real(mid.X + nx * (gapLen + 2.0),
                                                  mid.Y + ny * (gapLen + 2.0));

                            MLeader ml = new MLeader();
                            ml.ContentType = ContentType.MTextContent;

                            int leaderIndex = ml.AddLeader();
                            int lineIndex = ml.AddLeaderLine(leaderIndex);

                            ml.AddFirstVertex(lineIndex, anchor);
                            ml.AddLastVertex(lineIndex, textPt);

                            MText mtxt = new MText();
                            // Radius is shown with one decimal, e.g. 123.456 becomes "R = 123.5
                            // m".
                            mtxt.Contents = $"R = {curve.Radius:F1} m";
                            mtxt.TextHeight = 2.5;
                            mtxt.Location = textPt;
                            mtxt.Attachment = AttachmentPoint.MiddleLeft;

                            ml.MText = mtxt;

                            ms.AppendEntity(ml);
                            tr.AddNewlyCreatedDBObject(ml, true);
                        }

                        // A single commit covers every line and leader. If an exception is thrown
                        // first, the transaction is disposed without committing and none of the
                        // new entities are kept.
                        tr.Commit();
                        ed.WriteMessage($"\nDocumentate {results.Count} curve.");
                    }
                }
                catch (Autodesk.AutoCAD.Runtime.Exception ex)
                {
                    // Only AutoCAD runtime exceptions are reported here; other exception types
                    // propagate out of the command.
                    ed.WriteMessage("\nErrore: " + ex.Message);
                }
            }
        }
    }



// =========================================================
// STRUTTURE BASE
// =========================================================
public struct GpsPoint
    {
        /// <summary>
        /// A value type, so each list element holds its own copy of X and Y.
        /// </summary>
        public double X;
        public double Y;
        public GpsPoint(double x, double y) { X = x; Y = y; }
    }

    public class CurveResult
    {
        /// <summary>
        /// Inclusive indices into the smoothed point list. Smoothing keeps the point count, so they
        /// line up with the polyline's vertex positions.
        /// </summary>
        public int StartIndex;
        public int EndIndex;
        public double Radius;
        /// <summary>
        /// Smoothed points of the run in coordinates relative to the first vertex, as extracted by
        /// GetRange.
        /// </summary>
        public List<GpsPoint> Points;
    }

    /// <summary>
    /// Stateless static pipeline; Analyze is the entry point and calls the other helpers in order.
    /// </summary>
    public class RoadCurveAnalyzer
    {
        // =========================================================
        // DISTANZA
        // =========================================================
        private static double Dist(GpsPoint a, GpsPoint b)
        {
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) +
                             (a.Y - b.Y) * (a.Y - b.Y));
        }

        // =========================================================
        // SMOOTHING REALE (Savitzky–Golay semplificato)
        // =========================================================
        public static List<GpsPoint> SmoothSG(List<GpsPoint> pts)
        {
            // The seven weights sum to 21, matching norm, so a constant input comes out unchanged.
            // Indices outside the list are clamped, so the first and last points reuse the end
            // values. The output has the same count as the input, and an empty input gives an
            // empty list.
            int k = 3;
            double[] coeff =
            {
            -2, 3, 6, 7, 6, 3, -2
        };
            double norm = 21.0;

            var output = new List<GpsPoint>();

            for (int i = 0; i < pts.Count; i++)
            {
                double sx = 0, sy = 0;

                for (int j = -k; j <= k; j++)
                {
                    int idx = i + j;
                    if (idx < 0) idx = 0;
                    if (idx >= pts.Count) idx = pts.Count - 1;

                    sx += pts[idx].X * coeff[j + k];
                    sy += pts[idx].Y * coeff[j + k];
                }

                output.Add(new GpsPoint(sx / norm, sy / norm));
            }

            return output;
        }

        // =========================================================
        // RAGGIO LOCALE — finestra ±4 punti
        // =========================================================
        private static double LocalRadiusWindow(List<GpsPoint> pts, int i, int win = 4)
        {
            // Uses the circumradius of the triangle formed by point i and the points up to win
            // steps before and after it: R = abc / (4 * area), with area from Heron's formula. The
            // window is clipped at the list ends. Example: A(0,0), B(1,1), C(2,0) gives a=√2, b=2,
            // c=√2 and area 1, so R = 4 / 4 = 1.
            int start = Math.Max(0, i - win);
            int end = Math.Min(pts.Count - 1, i + win);

            var A = pts[start];
            var B = pts[i];
            var C = pts[end];

            double a = Dist(B, C);
            double b = Dist(A, C);
            double c = Dist(A, B);

            double s = (a + b + c) / 2.0;
            double area = Math.Sqrt(s * (s - a) * (s - b) * (s - c));

            // Nearly collinear points give a near-zero area, which is treated as a straight
            // stretch with infinite radius.
            if (area < 1e-6) return double.PositiveInfinity;

            return (a * b * c) / (4.0 * area);
        }

        // =========================================================
        // RAGGIO MEDIO ROBUSTO — mediana locale
        // =========================================================
        private static double ComputeMedianRadius(List<GpsPoint> pts)
        {
            // Only interior points are used. A two-point segment therefore yields no values and is
            // reported as infinite.
            var R = new List<double>();
            for (int i = 1; i < pts.Count - 1; i++)
                R.Add(LocalRadiusWindow(pts, i, 4));

            if (R.Count == 0) return double.PositiveInfinity;

            // Infinite radii sort to the end. Index Count/2 picks the upper middle value, so radii
            // 10, 12, ∞ give 12.
            R.Sort();
            return R[R.Count / 2];
        }

        // =========================================================
        // DETECT SEGMENTI RAW
        // =========================================================
        private static List<(int, int)> DetectRawSegments(List<GpsPoint> pts, double maxCurveRadius)
        {
            // R[0] and the last entry stay 0 but are never read by the scan below.
            double[] R = new double[pts.Count];

            for (int i = 1; i < pts.Count - 1; i++)
                R[i] = LocalRadiusWindow(pts, i, 4);

            var segments = new List<(int, int)>();
            bool inside = false;
            int start = 0;

            // A run is closed at the first point whose radius is at or above the limit, and that
            // point is included as the run's end. A run still open at the end closes on the last
            // index.
            for (int i = 1; i < R.Length - 1; i++)
            {
                bool curve = R[i] < maxCurveRadius;

                if (curve && !inside)
                {
                    inside = true;
                    start = i;
                }

                if (!curve && inside)
                {
                    inside = false;
                    segments.Add((start, i));
                }
            }

            if (inside)
                segments.Add((start, R.Length - 1));

            return segments;
        }

        // =========================================================
        // FONDE SEGMENTI MICROSCOPICI
        // =========================================================
        private static List<(int, int)> MergeTinySegments(List<(int, int)> segs, int minGap = 3)
        {
            // Expects runs in ascending order, as DetectRawSegments produces them. A run starting
            // within minGap indices of the current end is absorbed; for example, (2,8) and (10,15)
            // become (2,15) because 10-8=2.
            if (segs.Count == 0) return segs;

            var merged = new List<(int, int)>();

            int curStart = segs[0].Item1;
            int curEnd = segs[0].Item2;

            for (int s = 1; s < segs.Count; s++)
            {
                var (st, en) = segs[s];

                if (st - curEnd <= minGap)
                {
                    curEnd = en; // fonde
                    continue;
                }

                merged.Add((curStart, curEnd));
                curStart = st;
                curEnd = en;
            }

            merged.Add((curStart, curEnd));
            return merged;
        }

        // =========================================================
        // FUNZIONE PRINCIPALE
        // =========================================================
        public static List<CurveResult> Analyze(
            List<GpsPoint> pts,
            double maxCurveRadius = 250.0,
            double minCurveLength = 3.0)
        {
            // Short tracks of fewer than 25 points are smoothed once, and longer ones twice.
            bool cleanMode = pts.Count < 25;
            pts = SmoothSG(pts);
            if (!cleanMode)
                pts = SmoothSG(pts);

            var rawSegs = DetectRawSegments(pts, maxCurveRadius);
            var segments = MergeTinySegments(rawSegs, 3);

            var results = new List<CurveResult>();

            foreach (var (start, end) in segments)
            {
                // GetRange takes end - start + 1 points, so both run endpoints are included.
                var segment = pts.GetRange(start, end - start + 1);

                double l = 0;
                for (int i = 1; i < segment.Count; i++)
                    l += Dist(segment[i], segment[i - 1]);

                // Length is measured along the smoothed points in drawing units, so runs shorter
                // than minCurveLength are dropped.
                if (l < minCurveLength) continue;

                // The median is recomputed on the extracted run alone, where radius windows are
                // clipped to the run. It can therefore come out infinite or above the limit and be
                // rejected.
                double Rmed = ComputeMedianRadius(segment);

                if (double.IsInfinity(Rmed)) continue;
                if (Rmed > maxCurveRadius) continue;

                results.Add(new CurveResult
                {
                    StartIndex = start,
                    EndIndex = end,
                    Radius = Rmed,
                    Points = segment
                });
            }

            return results;
        }
    }
}
