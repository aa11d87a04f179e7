/*
 * Finds the smallest closed region, formed by a set of 2D line segments, that contains a picked
 * point. Segments are first split wherever another segment's endpoint lies inside them. A graph is
 * then built whose nodes are segment indices and whose links join segments that share an endpoint
 * within the tolerance. Each segment is traced in both directions by taking the sharpest left turn
 * at every junction, producing closed vertex loops. Loops are cleaned of near-duplicate vertices,
 * and the smallest one containing the pick is returned, with counts and notes written to the
 * diagnostics object.
 */
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTec.Modules.Compute;

/// <summary>
/// One input segment; SourceTag is copied onto the pieces made by splitting and onto the vertices
/// traced from it, and a null tag becomes an empty string.
/// </summary>
public readonly struct FaceEdge
{
    public Point2d Start { get; }
    public Point2d End { get; }
    public string SourceTag { get; }

    public FaceEdge(Point2d start, Point2d end, string sourceTag = "")
    { Start = start; End = end; SourceTag = sourceTag ?? ""; }
}

/// <summary>
/// Polygon corner produced by tracing; Pt is the point where the walked segment is entered.
/// </summary>
public readonly struct FaceVertex
{
    public Point2d Pt { get; }
    public string SourceTag { get; }

    public FaceVertex(Point2d pt, string sourceTag = "")
    { Pt = pt; SourceTag = sourceTag ?? ""; }
}

/// <summary>
/// Filled by every call to FindSmallestFaceContaining, including early returns, where only
/// InputEdgeCount and a note are set.
/// </summary>
public sealed class FaceTraceDiagnostics
{
    public int InputEdgeCount { get; set; }
    public int AfterSplitEdgeCount { get; set; }
    /// <summary>
    /// Counts segments with at least three adjacent segments, since graph nodes are segments rather
    /// than points.
    /// </summary>
    public int JunctionNodeCount { get; set; }
    public int DeadEndTraceCount { get; set; }
    public bool FaceFound { get; set; }
    public double FaceAreaSqUnits { get; set; }
    public List<string> Notes { get; } = new();
}

public static class PlanarFaceTracer
{
    /// <summary>
    /// Returns null when fewer than three segments are given or no traced loop contains the pick;
    /// connectTol serves both as the endpoint-matching distance and as the minimum side length
    /// during simplification.
    /// </summary>
    public static List<FaceVertex>? FindSmallestFaceContaining(
        Point2d pick,
        List<FaceEdge> edges,
        double connectTol,
        out FaceTraceDiagnostics diag)
    {
        diag = new FaceTraceDiagnostics
        {
            InputEdgeCount = edges?.Count ?? 0
        };

        if (edges == null || edges.Count < 3)
        {
            diag.Notes.Add("Meno di 3 segmenti in ingresso — nessuna faccia possibile.");
            return null;
        }

        List<FaceEdge> split = SplitAtTJunctions(edges, connectTol);
        diag.AfterSplitEdgeCount = split.Count;

        Dictionary<int, List<int>> graph = BuildConnectivityGraph(split, connectTol);
        diag.JunctionNodeCount = graph.Count(kv => kv.Value.Count >= 3);

        List<FaceVertex>? best     = null;
        double            bestArea = double.MaxValue;
        // Holds (segment index, direction) states and is shared by all traces, so a directed
        // segment is walked at most once across the whole search; a later trace stops when it
        // reaches a state an earlier trace already used.
        var processed      = new HashSet<(int, bool)>();
        int                deadEnds = 0;

        for (int seed = 0; seed < split.Count; seed++)
        {
            // true walks the segment from Start to End, false from End to Start.
            foreach (bool fs in new[] { true, false })
            {
                if (processed.Contains((seed, fs))) continue;

                List<FaceVertex>? face = TraceFace(seed, fs, split, graph, processed, connectTol, out bool deadEnd);
                if (deadEnd) deadEnds++;
                if (face == null || face.Count < 3) continue;

                face = SimplifyPolygon(face, connectTol);
                if (face.Count < 3) continue;

                double area = Math.Abs(SignedArea(face));
                // Absolute threshold in squared drawing units that drops collapsed loops.
                if (area < 1e-6) continue;

                // Strict less-than keeps the first loop found when two have equal area.
                if (IsPointInPolygon(pick, face) && area < bestArea)
                {
                    bestArea = area;
                    best     = face;
                }
            }
        }

        diag.DeadEndTraceCount = deadEnds;
        diag.FaceFound         = best != null;
        diag.FaceAreaSqUnits   = best != null ? bestArea : 0;

        if (best == null)
        {
            diag.Notes.Add(deadEnds > 0
                ? $"{deadEnds} tracciamenti interrotti in vicolo cieco — possibile gap non modellato nel perimetro."
                : "Nessuna faccia chiusa contiene il punto indicato.");
        }

        return best;
    }

    /// <summary>
    /// Each round collects all endpoints and splits every segment at the first endpoint found
    /// strictly inside it. A segment is split only once per round and its pieces are split again in
    /// later rounds, so after five rounds one input segment yields at most 32 pieces. The loop ends
    /// early when a round finds nothing.
    /// </summary>
    private static List<FaceEdge> SplitAtTJunctions(List<FaceEdge> edges, double tol)
    {
        var result = new List<FaceEdge>(edges);

        // Ripetizione limitata: spezzare un edge può far emergere nuovi endpoint interni
        for (int round = 0; round < 5; round++)
        {
            var endpoints = new List<Point2d>(result.Count * 2);
            foreach (FaceEdge e in result) { endpoints.Add(e.Start); endpoints.Add(e.End); }

            var toSplit = new List<(int idx, Point2d pt)>();

            for (int ei = 0; ei < result.Count; ei++)
            {
                foreach (Point2d ep in endpoints)
                {
                    if (IsPointOnSegMiddle(ep, result[ei], tol))
                    { toSplit.Add((ei, ep)); break; }
                }
            }

            if (toSplit.Count == 0) break;

            // Descending index order lets each replacement insert an extra item without shifting
            // the indices still waiting to be split.
            foreach (var (idx, pt) in toSplit.OrderByDescending(s => s.idx))
            {
                FaceEdge orig = result[idx];
                result.RemoveAt(idx);
                result.Insert(idx, new FaceEdge(orig.Start, pt, orig.SourceTag));
                result.Insert(idx + 1, new FaceEdge(pt, orig.End, orig.SourceTag));
            }
        }

        return result;
    }

    /// <summary>
    /// True when p lies within tol of the segment's interior, excluding a stretch of length tol at
    /// each end. Example: a segment of length 10 with tol 0.1 gives t limits of 0.01 and 0.99, so a
    /// point at t 0.5 lying 0.05 off the line counts, while one at t 0.005 does not. Segments
    /// shorter than about 1e-5 never match.
    /// </summary>
    private static bool IsPointOnSegMiddle(Point2d p, FaceEdge seg, double tol)
    {
        double dx = seg.End.X - seg.Start.X;
        double dy = seg.End.Y - seg.Start.Y;
        double len2 = dx * dx + dy * dy;
        if (len2 < 1e-10) return false;
        double len = Math.Sqrt(len2);

        double t = ((p.X - seg.Start.X) * dx + (p.Y - seg.Start.Y) * dy) / len2;
        // Dividing by len turns the end-exclusion distance into a range of the parameter t.
        if (t <= tol / len || t >= 1.0 - tol / len) return false;

        double projX = seg.Start.X + t * dx;
        double projY = seg.Start.Y + t * dy;
        return Math.Sqrt(Math.Pow(p.X - projX, 2) + Math.Pow(p.Y - projY, 2)) < tol;
    }

    /// <summary>
    /// Compares every pair, so cost grows with the square of the segment count; which ends touch is
    /// not stored, so NextFaceEdge works it out again.
    /// </summary>
    private static Dictionary<int, List<int>> BuildConnectivityGraph(List<FaceEdge> edges, double tol)
    {
        var graph = new Dictionary<int, List<int>>();
        // Every index gets a list, even isolated segments, so graph[ci] lookups never miss.
        for (int i = 0; i < edges.Count; i++) graph[i] = new List<int>();

        // Due segmenti sono adiacenti se le loro estremità coincidono (entro tol)
        double tol2 = tol * tol;
        for (int i = 0; i < edges.Count; i++)
            for (int j = i + 1; j < edges.Count; j++)
            {
                bool connected =
                    SqDist(edges[i].End,   edges[j].Start) <= tol2 ||
                    SqDist(edges[i].End,   edges[j].End)   <= tol2 ||
                    SqDist(edges[i].Start, edges[j].Start) <= tol2 ||
                    SqDist(edges[i].Start, edges[j].End)   <= tol2;

                if (!connected) continue;
                graph[i].Add(j);
                graph[j].Add(i);
            }

        return graph;
    }

    private static double SqDist(Point2d a, Point2d b)
    {
        double dx = a.X - b.X, dy = a.Y - b.Y;
        return dx * dx + dy * dy;
    }

    private static bool PointsCoincide(Point2d a, Point2d b, double tol)
        => SqDist(a, b) <= tol * tol;

    /// <summary>
    /// Adds the entry point of each directed segment as a vertex and follows NextFaceEdge until the
    /// walk returns to the start state, meets an already processed state, or uses up maxSteps,
    /// which exceeds the 2n possible directed states. A dead end discards the partial loop, returns
    /// null and sets hitDeadEnd.
    /// </summary>
    private static List<FaceVertex>? TraceFace(
        int startIdx, bool startFs, List<FaceEdge> edges,
        Dictionary<int, List<int>> graph,
        HashSet<(int, bool)> processed,
        double tol,
        out bool hitDeadEnd)
    {
        hitDeadEnd = false;
        var poly = new List<FaceVertex>();

        int ci = startIdx;
        bool fs = startFs;
        int maxSteps = edges.Count * 2 + 4;

        for (int step = 0; step < maxSteps; step++)
        {
            var state = (ci, fs);
            if (processed.Contains(state)) break;
            processed.Add(state);

            FaceEdge e = edges[ci];
            poly.Add(new FaceVertex(fs ? e.Start : e.End, e.SourceTag));

            (int next, bool nextFs) = NextFaceEdge(ci, fs, edges, graph, tol);
            if (next < 0) { hitDeadEnd = true; return null; }

            ci = next;
            fs = nextFs;

            if (ci == startIdx && fs == startFs) break;
        }

        return poly.Count >= 3 ? poly : null;
    }

    /// <summary>
    /// A seguito del tracciamento: al junction uscente dall'endpoint del segmento corrente,
    /// sceglie il segmento adiacente alla massima svolta antioraria — wall-face standard.
    /// </summary>
    private static (int idx, bool fs) NextFaceEdge(
        int ci, bool fs,
        List<FaceEdge> edges,
        Dictionary<int, List<int>> graph,
        double tol)
    {
        FaceEdge fromE = edges[ci];
        Point2d startPt = fs ? fromE.Start : fromE.End;
        Point2d junctPt = fs ? fromE.End   : fromE.Start;

        // inAngle points from the junction back along the current segment. Example: walking from
        // (0,0) to (1,0) gives inAngle π; an exit up to (1,1) gives delta π/2, straight on to
        // (2,0) gives π, and down gives 3π/2, so the smallest delta picks the left turn.
        double inAngle = Math.Atan2(startPt.Y - junctPt.Y, startPt.X - junctPt.X);

        double bestDelta = double.MaxValue;
        int bestIdx = -1;
        bool bestFs = false;

        foreach (int ni in graph[ci])
        {
            FaceEdge nE = edges[ni];
            bool nfs;
            Point2d nextEnd;

            // When both ends of a neighbour lie on the junction, the Start branch wins.
            if (PointsCoincide(nE.Start, junctPt, tol)) { nfs = true; nextEnd = nE.End; }
            else if (PointsCoincide(nE.End, junctPt, tol)) { nfs = false; nextEnd = nE.Start; }
            else continue;

            // Also skips any overlapping duplicate that would lead straight back to the current
            // start point.
            if (PointsCoincide(nextEnd, startPt, tol)) continue; // coda del lato corrente

            double outAngle = Math.Atan2(nextEnd.Y - junctPt.Y, nextEnd.X - junctPt.X);
            double delta = inAngle - outAngle;
            while (delta < 0) delta += 2 * Math.PI;
            while (delta >= 2 * Math.PI) delta -= 2 * Math.PI;

            if (delta < bestDelta) { bestDelta = delta; bestIdx = ni; bestFs = nfs; }
        }

        // bestIdx stays -1 when no neighbour continues from the junction, which TraceFace treats
        // as a dead end.
        return (bestIdx, bestFs);
    }

    /// <summary>
    /// Removes one vertex per pass when it lies closer than tol to a neighbour, then restarts the
    /// scan. guard caps the passes at twice the original vertex count, and the loop stops once
    /// fewer than three vertices remain.
    /// </summary>
    private static List<FaceVertex> SimplifyPolygon(List<FaceVertex> poly, double tol)
    {
        var result = new List<FaceVertex>(poly);
        bool changed = true;
        int guard = poly.Count * 2;

        while (changed && result.Count >= 3 && guard-- > 0)
        {
            changed = false;
            int n = result.Count;
            for (int i = 0; i < n; i++)
            {
                int prev = (i - 1 + n) % n;
                int next = (i + 1) % n;

                Point2d prevPt = result[prev].Pt;
                Point2d curPt  = result[i].Pt;
                Point2d nextPt = result[next].Pt;

                // Rimozione vertice duplicato: prev-cur oppure cur-next < tol
                if (Dist2D(prevPt, curPt) < tol || Dist2D(curPt, nextPt) < tol)
                {
                    // Fonde il lato corto proiettando i due lati che lo affiancano
                    int prevPrev = (prev - 1 + n) % n;
                    int nextNext = (next + 1) % n;
                    Point2d pp = result[prevPrev].Pt;
                    Point2d nn = result[nextNext].Pt;

                    // The neighbour on the short side is moved to where the lines of the two
                    // adjoining sides meet, so removing the vertex leaves no small jog; if those
                    // lines are parallel, the neighbour stays and only the vertex is removed.
                    if (Dist2D(prevPt, curPt) < tol)
                    {
                        Point2d? intersection = LineIntersect2D(pp, prevPt, curPt, nextPt);
                        if (intersection.HasValue)
                            result[prev] = new FaceVertex(intersection.Value, result[prev].SourceTag);
                    }
                    else
                    {
                        Point2d? intersection = LineIntersect2D(prevPt, curPt, nextPt, nn);
                        if (intersection.HasValue)
                            result[next] = new FaceVertex(intersection.Value, result[next].SourceTag);
                    }

                    result.RemoveAt(i);
                    changed = true;
                    break;
                }
            }
        }

        return result;
    }

    private static double Dist2D(Point2d a, Point2d b)
        => Math.Sqrt(Math.Pow(a.X - b.X, 2) + Math.Pow(a.Y - b.Y, 2));

    /// <summary>
    /// Shoelace sum; counterclockwise loops give a negative result, e.g. the unit square
    /// (0,0),(1,0),(1,1),(0,1) gives -1, which is why the caller takes the absolute value.
    /// </summary>
    private static double SignedArea(List<FaceVertex> poly)
    {
        double area = 0;
        int n = poly.Count;
        for (int i = 0, j = n - 1; i < n; j = i++)
            area += (poly[j].Pt.X + poly[i].Pt.X) * (poly[j].Pt.Y - poly[i].Pt.Y);
        return area * 0.5;
    }

    /// <summary>
    /// Even-odd ray cast toward +X; the straddle test ensures yi differs from yj before the
    /// division.
    /// </summary>
    private static bool IsPointInPolygon(Point2d pt, List<FaceVertex> poly)
    {
        int n = poly.Count;
        bool inside = false;
        for (int i = 0, j = n - 1; i < n; j = i++)
        {
            double xi = poly[i].Pt.X, yi = poly[i].Pt.Y;
            double xj = poly[j].Pt.X, yj = poly[j].Pt.Y;
            if (((yi > pt.Y) != (yj > pt.Y)) &&
                (pt.X < (xj - xi) * (pt.Y - yi) / (yj - yi) + xi))
                inside = !inside;
        }
        return inside;
    }

    /// <summary>
    /// Intersects the infinite lines p1p2 and p3p4, so the result can lie beyond either segment;
    /// returns null when the cross product of the two directions is below 1e-10 in absolute value,
    /// a threshold that depends on drawing scale.
    /// </summary>
    private static Point2d? LineIntersect2D(Point2d p1, Point2d p2, Point2d p3, Point2d p4)
    {
        double d1x = p2.X - p1.X, d1y = p2.Y - p1.Y;
        double d2x = p4.X - p3.X, d2y = p4.Y - p3.Y;
        double det = d1x * d2y - d1y * d2x;
        if (Math.Abs(det) < 1e-10) return null;
        double t = ((p3.X - p1.X) * d2y - (p3.Y - p1.Y) * d2x) / det;
        return new Point2d(p1.X + t * d1x, p1.Y + t * d1y);
    }
}
