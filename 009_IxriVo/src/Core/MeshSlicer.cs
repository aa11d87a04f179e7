using System.Numerics;
using System.Threading;

namespace IxriVo.Core;

/// <summary>
/// Concatena i segmenti d'intersezione mesh ↔ piano in contorni chiusi, espressi nelle
/// coordinate 2D del piano, e li classifica in contorni esterni e fori.
/// </summary>
public static class MeshSlicer
{
    /// <summary>Un contorno chiuso nel piano di taglio (primo punto non ripetuto in coda).</summary>
    public sealed class Loop2D
    {
        public List<Vector2> Points { get; } = new();
        /// <summary>Area con segno (positiva = antiorario).</summary>
        public double SignedArea { get; set; }
        /// <summary>True per un contorno esterno, false per un foro.</summary>
        public bool IsOuter { get; set; } = true;
        /// <summary>Per un foro: indice del contorno che lo contiene direttamente; altrimenti -1.</summary>
        public int ParentIndex { get; set; } = -1;
    }

    public sealed class SliceResult
    {
        public List<Loop2D> Loops { get; } = new();
        /// <summary>
        /// Dal piano al mondo: righe U, V, N e nella quarta riga (M41..M43) l'origine del piano.
        /// </summary>
        public Matrix4x4 PlaneToWorld { get; set; } = Matrix4x4.Identity;
        /// <summary>Catene rimaste aperte (segmenti che non chiudono un contorno).</summary>
        public int OpenChains { get; set; }
    }

    public static SliceResult BuildLoops(List<IntersectionSegment> segments, GeoPlane plane, CancellationToken ct = default)
    {
        var result = new SliceResult();
        var n = plane.Normal;
        // Any axis not parallel to the normal gives the plane's U; V completes a right-handed frame.
        var helper = Math.Abs(n.Z) < 0.9f ? Vector3.UnitZ : Vector3.UnitX;
        var u = Vector3.Normalize(Vector3.Cross(helper, n));
        var v = Vector3.Cross(n, u);
        var origin = plane.Point - n * plane.SignedDistance(plane.Point);
        result.PlaneToWorld = new Matrix4x4(
            u.X, u.Y, u.Z, 0,
            v.X, v.Y, v.Z, 0,
            n.X, n.Y, n.Z, 0,
            origin.X, origin.Y, origin.Z, 1);
        if (segments.Count == 0) return result;

        Vector2 To2D(Vector3 p) { var d = p - origin; return new Vector2(Vector3.Dot(d, u), Vector3.Dot(d, v)); }

        // Endpoints closer than the weld tolerance are one node: a tolerance relative to the
        // extent of the cut absorbs the rounding of the edge interpolation.
        var pts = new List<Vector2>(segments.Count * 2);
        foreach (var s in segments) { pts.Add(To2D(s.A)); pts.Add(To2D(s.B)); }
        float minX = pts.Min(p => p.X), maxX = pts.Max(p => p.X), minY = pts.Min(p => p.Y), maxY = pts.Max(p => p.Y);
        float tol = Math.Max(1e-6f, Math.Max(maxX - minX, maxY - minY) * 1e-6f);

        var nodeOf = new Dictionary<(long, long), int>();
        var nodes = new List<Vector2>();
        int Node(Vector2 p)
        {
            long kx = (long)Math.Floor(p.X / tol), ky = (long)Math.Floor(p.Y / tol);
            for (long dx = -1; dx <= 1; dx++)
                for (long dy = -1; dy <= 1; dy++)
                    if (nodeOf.TryGetValue((kx + dx, ky + dy), out int id) && Vector2.Distance(nodes[id], p) <= tol)
                        return id;
            nodes.Add(p);
            nodeOf[(kx, ky)] = nodes.Count - 1;
            return nodes.Count - 1;
        }

        var adjacency = new Dictionary<int, List<int>>();
        var edges = new List<(int A, int B)>();
        for (int i = 0; i < pts.Count; i += 2)
        {
            ct.ThrowIfCancellationRequested();
            int a = Node(pts[i]), b = Node(pts[i + 1]);
            if (a == b) continue; // degenerate
            int e = edges.Count;
            edges.Add((a, b));
            if (!adjacency.TryGetValue(a, out var la)) adjacency[a] = la = new List<int>();
            if (!adjacency.TryGetValue(b, out var lb)) adjacency[b] = lb = new List<int>();
            la.Add(e);
            lb.Add(e);
        }

        // Walk unused edges from node to node until the start node is reached again.
        var used = new bool[edges.Count];
        for (int e0 = 0; e0 < edges.Count; e0++)
        {
            if (used[e0]) continue;
            ct.ThrowIfCancellationRequested();
            used[e0] = true;
            int start = edges[e0].A, cur = edges[e0].B;
            var chain = new List<int> { start };
            bool closed = false;
            while (true)
            {
                if (cur == start) { closed = true; break; }
                chain.Add(cur);
                int next = -1;
                foreach (int e in adjacency[cur])
                    if (!used[e]) { next = e; break; }
                if (next < 0) break;
                used[next] = true;
                cur = edges[next].A == cur ? edges[next].B : edges[next].A;
            }
            if (!closed || chain.Count < 3) { result.OpenChains++; continue; }

            var loop = new Loop2D();
            foreach (int id in chain) loop.Points.Add(nodes[id]);
            loop.SignedArea = SignedArea(loop.Points);
            if (Math.Abs(loop.SignedArea) < (double)tol * tol) { result.OpenChains++; continue; }
            result.Loops.Add(loop);
        }

        ClassifyNesting(result.Loops);
        return result;
    }

    /// <summary>
    /// Depth = how many loops contain a loop; even depth is an outer contour, odd a hole whose
    /// parent is the smallest loop containing it. Outers are made counter-clockwise, holes
    /// clockwise.
    /// </summary>
    private static void ClassifyNesting(List<Loop2D> loops)
    {
        for (int i = 0; i < loops.Count; i++)
        {
            int depth = 0, parent = -1;
            double parentArea = double.MaxValue;
            var probe = loops[i].Points[0];
            for (int j = 0; j < loops.Count; j++)
            {
                if (i == j || Math.Abs(loops[j].SignedArea) <= Math.Abs(loops[i].SignedArea)) continue;
                if (!Contains(loops[j].Points, probe)) continue;
                depth++;
                if (Math.Abs(loops[j].SignedArea) < parentArea) { parentArea = Math.Abs(loops[j].SignedArea); parent = j; }
            }
            loops[i].IsOuter = depth % 2 == 0;
            loops[i].ParentIndex = loops[i].IsOuter ? -1 : parent;
        }

        foreach (var loop in loops)
        {
            if ((loop.SignedArea > 0) != loop.IsOuter)
            {
                loop.Points.Reverse();
                loop.SignedArea = -loop.SignedArea;
            }
        }
    }

    private static double SignedArea(List<Vector2> p)
    {
        double a = 0;
        for (int i = 0, j = p.Count - 1; i < p.Count; j = i++)
            a += (double)p[j].X * p[i].Y - (double)p[i].X * p[j].Y;
        return a * 0.5;
    }

    private static bool Contains(List<Vector2> poly, Vector2 pt)
    {
        bool inside = false;
        for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
        {
            if ((poly[i].Y > pt.Y) != (poly[j].Y > pt.Y) &&
                pt.X < (poly[j].X - poly[i].X) * (pt.Y - poly[i].Y) / (poly[j].Y - poly[i].Y) + poly[i].X)
                inside = !inside;
        }
        return inside;
    }
}
