using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Verifica de continuitate a buclei unui element BIM: muchiile se impart in
    /// nodurile de intersectie, iar tronsoanele care nu apartin niciunei bucle
    /// inchise sunt marcate ca deschise si grupate in runuri drepte.
    /// </summary>
    internal static class BimLoopAnalyzer
    {
        /// <summary>
        /// This is the default tolerance for joining vertices in Analyze, in the drawing's metre
        /// units.
        /// </summary>
        internal const double DEFAULT_SNAP_TOL = 0.001;

        // Puterea retelei auto: ~128 pasi pe latura mai mare a cutiei tronsonului.
        private const int GRID_DIV = 128;
        private const double MIN_GRID_CELL = 0.05;

        // Toleranta (m) pentru verificarea coliniaritatii punctelor unui run.
        internal const double MERGE_DIST = 0.001;

        // Colt intre tronsoane vecine (sinus al unghiului dintre ele).
        private const double CORNER_SIN = 0.001;

        // Toleranta de imbinare a capetelor in noduri la contopirea coliniara.
        private const double JOIN_TOL = 0.0001;

        internal sealed class Piece
        {
            public Point3d A, B;
            public bool Open;
        }

        internal sealed class Result
        {
            /// <summary>Per segment (in ordinea tronsoanelor utile): bucati A-B.</summary>
            public List<Piece>[] Pieces;

            public int OpenPieceCount;

            /// <summary>
            /// Bucatile deschise coalescate: bucatile alaturate din aceeasi grupa,
            /// aflate pe aceeasi dreapta, formeaza un singur run.
            /// </summary>
            public List<OpenRun> OpenRuns = new List<OpenRun>();
        }

        /// <summary>Un run de desen peste mai multe bucati deschise alaturate (A..B).</summary>
        internal sealed class OpenRun
        {
            public Point3d A, B;
            public int Segment;
        }

        /// <summary>
        /// Analizeaza o bucla BIM (ca polilinii 2D): imparte muchiile in nodurile de
        /// intersectie si marcheaza bucatile care nu inchid nicio bucla.
        /// </summary>
        /// <param name="segs">Muchiile buclei (2D, in m, in ORDINE DE CONTUR).</param>
        /// <param name="groups">Apartenenta muchiilor in grupe.</param>
        /// <param name="snapTol">Toleranta de unire a nodurilor.</param>
        internal static Result Analyze(IReadOnlyList<(Point3d a, Point3d b)> segs,
            IReadOnlyList<int> groups, double snapTol = DEFAULT_SNAP_TOL)
        {
            var b = segs.Count;
            // Celula retelei de noduri: de patru ori toleranta.
            var snap = snapTol * 4.0;
            var r = new Result { Pieces = new List<Piece>[b] };
            if (b == 0) return r;

            // --- Noduri: capetele apropiate sub toleranta se unesc ---
            var verts = new List<Point2d>();
            var snapIndex = new Dictionary<(long, long), List<int>>();
            var ia = new int[b]; var ib = new int[b];

            int VertexId(double x, double y)
            {
                var cx = (long)Math.Floor(x / snap);
                var cy = (long)Math.Floor(y / snap);
                for (var dx = -1L; dx <= 1L; dx++)
                    for (var dy = -1L; dy <= 1L; dy++)
                    {
                        if (!snapIndex.TryGetValue((cx + dx, cy + dy), out var cc)) continue;
                        foreach (var t in cc)
                        {
                            var v = verts[t];
                            // The match test is per axis, a square of side 2*snapTol, and returns
                            // the first stored vertex found. Joining is therefore not transitive:
                            // points 0.0008 apart chain onto whichever vertex was created first.
                            if (Math.Abs(v.X - x) < snapTol && Math.Abs(v.Y - y) < snapTol)
                                return t;
                        }
                    }
                var id = verts.Count;
                verts.Add(new Point2d(x, y));
                if (!snapIndex.TryGetValue((cx, cy), out var l)) snapIndex[(cx, cy)] = l = new List<int>();
                l.Add(id);
                return id;
            }

            for (var i = 0; i < b; i++)
            {
                ia[i] = VertexId(segs[i].a.X, segs[i].a.Y);
                ib[i] = VertexId(segs[i].b.X, segs[i].b.Y);
            }

            // --- Retea reala de intersectii: fiecare nod care cade pe interiorul unui
            // tronson il imparte acolo.
            var xMin = double.MaxValue; var yMin = double.MaxValue; var xMax = double.MinValue; var yMax = double.MinValue;
            foreach (var v in verts)
            {
                if (v.X < xMin) xMin = v.X; if (v.Y < yMin) yMin = v.Y;
                if (v.X > xMax) xMax = v.X; if (v.Y > yMax) yMax = v.Y;
            }
            int nVert = verts.Count;
            // The grid side is the larger bbox extent divided by 128, but never below 0.05. For
            // example a 20 m extent gives 20/128 = 0.156, while a 3 m extent gives 0.023, which is
            // raised to 0.05.
            var cell = Math.Max(Math.Max(xMax - xMin, yMax - yMin) / GRID_DIV, MIN_GRID_CELL);
            var grid = new Dictionary<(int, int), List<int>>();
            for (var i = 0; i < nVert; i++)
            {
                var key = ((int)Math.Floor((verts[i].X - xMin) / cell), (int)Math.Floor((verts[i].Y - yMin) / cell));
                if (!grid.TryGetValue(key, out var cc)) grid[key] = cc = new List<int>();
                cc.Add(i);
            }

            var adj = new List<int>[nVert];
            for (var v = 0; v < nVert; v++) adj[v] = new List<int>();
            var edgeSet = new HashSet<(int, int)>();
            var seq = new List<int>[b];
            var cutPoints = new Dictionary<int, Point3d>[b];
            for (var i = 0; i < b; i++)
            {
                var s = new List<int> { ia[i] };
                seq[i] = s;
                if (ia[i] != ib[i])
                {
                    var A = verts[ia[i]]; var B = verts[ib[i]];
                    var dx0 = B.X - A.X; var dy0 = B.Y - A.Y;
                    var len = Math.Sqrt(dx0 * dx0 + dy0 * dy0);
                    if (len >= snapTol)
                    {
                        var ux0 = dx0 / len; var uy0 = dy0 / len;
                        // The cell range is widened by snapTol on each side, so vertices just off
                        // the segment's bounding box, still within tolerance of the line, are
                        // tested too.
                        var minX = (int)Math.Floor((Math.Min(A.X, B.X) - snapTol - xMin) / cell);
                        var maxX = (int)Math.Floor((Math.Max(A.X, B.X) + snapTol - xMin) / cell);
                        var minY = (int)Math.Floor((Math.Min(A.Y, B.Y) - snapTol - yMin) / cell);
                        var maxY = (int)Math.Floor((Math.Max(A.Y, B.Y) + snapTol - yMin) / cell);
                        var inner = new List<(double off, int v)>();
                        for (var cx = minX; cx <= maxX; cx++)
                            for (var cy = minY; cy <= maxY; cy++)
                            {
                                if (!grid.TryGetValue((cx, cy), out var cc)) continue;
                                foreach (var v in cc)
                                {
                                    if (v == ia[i] || v == ib[i]) continue;
                                    var px = verts[v].X - A.X; var py = verts[v].Y - A.Y;
                                    var off = px * ux0 + py * uy0;
                                    // Offsets within snapTol of either end are skipped, so a
                                    // vertex near an endpoint does not create a near-zero-length
                                    // sub-edge.
                                    if (off <= snapTol || off >= len - snapTol) continue;
                                    // This is the perpendicular distance from the vertex to the
                                    // line, computed as a cross product with the unit direction.
                                    if (Math.Abs(px * uy0 - py * ux0) >= snapTol) continue;
                                    inner.Add((off, v));
                                }
                            }
                        // Cuts are sorted by distance from A, so the sequence s walks
                        // monotonically from ia to ib.
                        inner.Sort((p, q) => p.off.CompareTo(q.off));
                        foreach (var (off, v) in inner)
                        {
                            s.Add(v);
                            // The cut point is placed on this tronson at the
                            // projected offset, interpolating Z as well.
                            var f = off / len;
                            // The dictionary is created lazily, so it stays null for any segment
                            // with no interior cuts; PointAt checks for that null.
                            cutPoints[i] ??= new Dictionary<int, Point3d>();
                            cutPoints[i][v] = new Point3d(segs[i].a.X + (segs[i].b.X - segs[i].a.X) * f,
                                segs[i].a.Y + (segs[i].b.Y - segs[i].a.Y) * f, segs[i].a.Z + (segs[i].b.Z - segs[i].a.Z) * f);
                        }
                    }
                }
                s.Add(ib[i]);
                // AddEdge drops self-loops and duplicates, so two overlapping segments contribute
                // each shared sub-edge once, and the sub-edge counts as closed only if the
                // undirected edge survives pruning and bridge removal.
                for (var k = 1; k < s.Count; k++) AddEdge(s[k - 1], s[k]);
            }

            void AddEdge(int u, int v)
            {
                if (u == v) return;
                var key = u < v ? (u, v) : (v, u);
                if (edgeSet.Add(key)) { adj[u].Add(v); adj[v].Add(u); }
            }

            // --- Coroziune iterativa: ramurile terminale (frunze + lor coarda) nu fac bucla ---
            var deg = new int[nVert];
            var queue = new Queue<int>();
            for (var v = 0; v < nVert; v++) { deg[v] = adj[v].Count; if (deg[v] == 1) queue.Enqueue(v); }
            var removed = new HashSet<(int, int)>();
            // Leaf pruning: each vertex of degree 1 loses its only remaining edge, which may turn
            // its neighbour into a new leaf. What survives is the edges that lie on some cycle plus
            // any bridges joining cycles; the bridges are removed below, so every removed edge is open.
            while (queue.Count > 0)
            {
                var u = queue.Dequeue();
                // A vertex can be queued while at degree 1 and later drop to 0 before it is
                // dequeued; such stale entries are skipped here.
                if (deg[u] != 1) continue;
                foreach (var w in adj[u])
                {
                    var key = u < w ? (u, w) : (w, u);
                    if (removed.Contains(key)) continue;
                    removed.Add(key); deg[u]--; deg[w]--;
                    if (deg[w] == 1) queue.Enqueue(w);
                    break;
                }
            }

            // Bridges between loops survive leaf pruning but lie on no cycle; they are open too.
            var disc = new int[nVert]; var low = new int[nVert]; var time = 0;
            for (var root = 0; root < nVert; root++)
            {
                if (disc[root] != 0) continue;
                var stack = new Stack<(int v, int p, int k)>();
                disc[root] = low[root] = ++time;
                stack.Push((root, -1, 0));
                while (stack.Count > 0)
                {
                    var (v, p, k) = stack.Pop();
                    if (k < adj[v].Count)
                    {
                        stack.Push((v, p, k + 1));
                        var w = adj[v][k];
                        var key = v < w ? (v, w) : (w, v);
                        if (w == p || removed.Contains(key)) continue;
                        if (disc[w] == 0) { disc[w] = low[w] = ++time; stack.Push((w, v, 0)); }
                        else low[v] = Math.Min(low[v], disc[w]);
                    }
                    else if (p >= 0)
                    {
                        low[p] = Math.Min(low[p], low[v]);
                        if (low[v] > disc[p]) removed.Add(p < v ? (p, v) : (v, p));
                    }
                }
            }

            // No edge was pruned, so every piece closes a loop; Pieces then stays null for every
            // segment and OpenRuns stays empty.
            if (removed.Count == 0) return r;

            // --- Bucati deschise: muchiile care nu fac bucla ---
            var ops = new List<OpenPiece>();
            for (var si = 0; si < b; si++)
            {
                var s = seq[si];
                var nSub = s.Count - 1;
                if (nSub < 1) continue;
                var openSub = new bool[nSub];
                var any = false;
                for (var k = 0; k < nSub; k++)
                {
                    int u = s[k], w = s[k + 1];
                    if (u == w) continue;
                    var key = u < w ? (u, w) : (w, u);
                    openSub[k] = removed.Contains(key); if (openSub[k]) any = true;
                }
                if (!any) continue;
                var runs = new List<Piece>();
                var start = 0;
                // This groups consecutive sub-edges with the same open/closed state into one
                // Piece. For example, states [closed, open, open, closed] give three pieces:
                // closed, open, closed.
                for (var k = 1; k <= nSub; k++)
                {
                    if (k == nSub || openSub[k] != openSub[start])
                    {
                        var a = PointAt(si, s[start]);
                        var bp = PointAt(si, s[k]);
                        runs.Add(new Piece { A = a, B = bp, Open = openSub[start] });
                        if (openSub[start]) ops.Add(new OpenPiece { Seg = si, Va = s[start], Vb = s[k], A = a, B = bp });
                        start = k;
                    }
                }
                r.Pieces[si] = runs;
            }
            r.OpenRuns = BuildOpenRuns(ops, groups);
            // The count is the number of coalesced runs, not the number of raw open sub-edges.
            r.OpenPieceCount = r.OpenRuns.Count;
            return r;

            // Original endpoints keep their own Z. Interior cuts use the Z interpolated on this
            // segment, and any other vertex falls back to the segment's start Z.
            Point3d PointAt(int segIndex, int vertex) =>
                vertex == ia[segIndex] ? segs[segIndex].a :
                vertex == ib[segIndex] ? segs[segIndex].b :
                cutPoints[segIndex] != null && cutPoints[segIndex].TryGetValue(vertex, out var cut)
                    ? cut
                    : new Point3d(verts[vertex].X, verts[vertex].Y, segs[segIndex].a.Z);
        }

        private struct OpenPiece
        {
            public int Seg;
            public int Va, Vb;
            public Point3d A, B;
        }

        /// <summary>
        /// Coalescenta bucatilor deschise in runuri de desen: lantul de bucati trece
        /// printr-un vertex doar daca acesta are exact doua bucati din aceeasi grupa;
        /// lantul rezultat se taie apoi in runuri drepte.
        /// </summary>
        private static List<OpenRun> BuildOpenRuns(List<OpenPiece> ops, IReadOnlyList<int> groups)
        {
            var runs = new List<OpenRun>();
            if (ops.Count == 0) return runs;
            var inc = new Dictionary<int, List<int>>();
            void AddIncident(int vertex, int pieceIndex)
            {
                if (!inc.TryGetValue(vertex, out var l)) inc[vertex] = l = new List<int>();
                l.Add(pieceIndex);
            }
            // Traversarea trece peste un vertex doar cand cele doua bucati sunt din
            // aceeasi grupa.
            bool PassThrough(int vertex)
            {
                var l = inc[vertex];
                // A chain passes through a vertex only where exactly two pieces meet and both come
                // from the same group; junctions and group changes end a chain.
                return l.Count == 2 && groups[ops[l[0]].Seg] == groups[ops[l[1]].Seg];
            }

            for (var i = 0; i < ops.Count; i++)
            {
                if (ops[i].Va == ops[i].Vb) continue;
                AddIncident(ops[i].Va, i);
                AddIncident(ops[i].Vb, i);
            }
            var taken = new bool[ops.Count];
            for (var start = 0; start < ops.Count; start++)
            {
                if (taken[start] || ops[start].Va == ops[start].Vb) continue;
                // Porneste de la un capat al lantului.
                int first;
                if (!PassThrough(ops[start].Va)) first = ops[start].Va;
                else if (PassThrough(ops[start].Vb)) continue;
                else first = ops[start].Vb;
                var pts = new List<Point3d>();
                var segs = new List<int>();
                var vertex = first;
                var cur = start;
                while (true)
                {
                    taken[cur] = true;
                    var op = ops[cur];
                    Point3d from, to; int forward;
                    if (op.Va == vertex) { from = op.A; to = op.B; forward = op.Vb; }
                    else { from = op.B; to = op.A; forward = op.Va; }
                    if (pts.Count == 0) pts.Add(from);
                    pts.Add(to);
                    segs.Add(op.Seg);
                    if (!PassThrough(forward)) break;
                    var l = inc[forward];
                    var next = l[0] == cur ? l[1] : l[0];
                    // This stops when the walk returns to an already taken piece.
                    if (taken[next]) break;
                    vertex = forward;
                    cur = next;
                }
                // Runul se taie acolo unde lantul isi schimba directia.
                var i = 0;
                while (i < pts.Count - 1)
                {
                    var j = i + 1;
                    while (j + 1 < pts.Count && IsStraight(pts, i, j + 1)) j++;
                    // Each run is tagged with the segment of its first piece.
                    runs.Add(new OpenRun { A = pts[i], B = pts[j], Segment = segs[i] });
                    i = j;
                }
            }
            return runs;
        }

        private static bool IsStraight(List<Point3d> pts, int first, int last)
        {
            var a = pts[first]; var b = pts[last];
            var dx = b.X - a.X; var dy = b.Y - a.Y;
            var len = Math.Sqrt(dx * dx + dy * dy);
            // A span shorter than MERGE_DIST has no reliable direction, so it is never treated as
            // straight; the run then stops at j = i + 1.
            if (len < MERGE_DIST) return false;
            dx /= len; dy /= len;
            var prev = 0.0;
            for (var k = first + 1; k < last; k++)
            {
                var px = pts[k].X - a.X; var py = pts[k].Y - a.Y;
                var proj = px * dx + py * dy;
                if (Math.Abs(px * dy - py * dx) > MERGE_DIST) return false;
                // Projections must strictly increase and stay inside the span, so a chain that
                // folds back on itself is split rather than merged into one line.
                if (proj <= prev + MERGE_DIST || proj >= len - MERGE_DIST) return false;
                prev = proj;
            }
            return true;
        }

        internal sealed class MergedSegment
        {
            public Point3d A, B;
            /// <summary>
            /// This holds the index of the first source segment of the merged run.
            /// </summary>
            public int Source;       // indicele tronsonului de origine
        }

        /// <summary>
        /// Muchiile buclei se leaga in lanturi maximale (prin vertexuri cu exact doua
        /// muchii din aceeasi grupa) si fiecare lant se taie in segmente drepte.
        /// Buclele inchise incep de la primul colt gasit.
        /// </summary>
        internal static List<MergedSegment> MergeCollinear(
            IReadOnlyList<(Point3d a, Point3d b)> segs, IReadOnlyList<int> groups)
        {
            var result = new List<MergedSegment>();
            var n = segs.Count;
            if (n == 0) return result;

            // Imbinarea capetelor in noduri.
            var idx = new SnapIndex(JOIN_TOL);
            var va = new int[n]; var vb = new int[n];
            for (var i = 0; i < n; i++)
            {
                va[i] = idx.Id(segs[i].a.X, segs[i].a.Y);
                vb[i] = idx.Id(segs[i].b.X, segs[i].b.Y);
            }

            var inc = new Dictionary<int, List<int>>();
            void AddIncident(int vertex, int segIndex)
            {
                if (!inc.TryGetValue(vertex, out var l)) inc[vertex] = l = new List<int>();
                l.Add(segIndex);
            }
            // Traversarea trece peste un vertex doar cand cele doua muchii sunt din
            // aceeasi grupa.
            bool PassThrough(int vertex)
            {
                var l = inc[vertex];
                // The group index here is the segment index itself, whereas BuildOpenRuns maps
                // each piece through Seg first.
                return l.Count == 2 && groups[l[0]] == groups[l[1]];
            }

            for (var i = 0; i < n; i++)
            {
                if (va[i] == vb[i]) continue;
                AddIncident(va[i], i);
                AddIncident(vb[i], i);
            }

            var visited = new bool[n];
            void Walk(int first, int startVertex)
            {
                var pts = new List<Point3d>();
                var src = new List<int>();
                var vertex = startVertex;
                var cur = first;
                var endVertex = startVertex;
                while (true)
                {
                    visited[cur] = true;
                    Point3d from, to; int forward;
                    if (va[cur] == vertex) { from = segs[cur].a; to = segs[cur].b; forward = vb[cur]; }
                    else { from = segs[cur].b; to = segs[cur].a; forward = va[cur]; }
                    if (pts.Count == 0) pts.Add(from);
                    pts.Add(to);
                    src.Add(cur);
                    endVertex = forward;
                    if (!PassThrough(forward)) break;
                    var l = inc[forward];
                    var next = l[0] == cur ? l[1] : l[0];
                    // Reaching a visited edge means the chain has come back to its start, which
                    // closes a ring.
                    if (visited[next]) break;        // a inchis bucla
                    vertex = forward; cur = next;
                }
                // Bucla inchisa: se roteste ca sa inceapa la primul colt real.
                if (endVertex == startVertex && src.Count >= 3)
                {
                    var cnt = src.Count;
                    var corner = -1;
                    for (var k = 0; k < cnt && corner < 0; k++)
                    {
                        var p0 = pts[(k + cnt - 1) % cnt];
                        var p1 = pts[k];
                        var p2 = pts[(k + 1) % cnt];
                        var ux = p1.X - p0.X; var uy = p1.Y - p0.Y;
                        var wx = p2.X - p1.X; var wy = p2.Y - p1.Y;
                        var lu = Math.Sqrt(ux * ux + uy * uy);
                        var lw = Math.Sqrt(wx * wx + wy * wy);
                        // Degenerate neighbours with no direction cannot decide a corner.
                        if (lu < 1e-9 || lw < 1e-9) continue;
                        // This is the sine of the turn angle, |u x w| / (|u||w|), compared against
                        // 0.001.
                        if (Math.Abs(ux * wy - uy * wx) / (lu * lw) > CORNER_SIN) corner = k;
                    }
                    // If corner is 0, the ring already starts at a corner; if it is -1, no corner
                    // was found and the ring is left as walked.
                    if (corner > 0)
                    {
                        var rp = new List<Point3d>();
                        var rs = new List<int>();
                        for (var k = 0; k < cnt; k++)
                        {
                            rp.Add(pts[(corner + k) % cnt]);
                            rs.Add(src[(corner + k) % cnt]);
                        }
                        // After rotation the first point is repeated at the end, so the ring is
                        // closed again.
                        rp.Add(pts[corner]);
                        pts = rp;
                        src = rs;
                    }
                }
                // Runul se taie acolo unde lantul isi schimba directia.
                var i = 0;
                while (i < pts.Count - 1)
                {
                    var j = i + 1;
                    while (j + 1 < pts.Count && IsStraight(pts, i, j + 1)) j++;
                    result.Add(new MergedSegment { A = pts[i], B = pts[j], Source = src[i] });
                    i = j;
                }
            }

            for (var i = 0; i < n; i++)
            {
                if (visited[i]) continue;
                if (va[i] == vb[i])              // segment degenerat: se pastreaza ca atare
                {
                    visited[i] = true;
                    result.Add(new MergedSegment { A = segs[i].a, B = segs[i].b, Source = i });
                    continue;
                }
                int start;
                if (!PassThrough(va[i])) start = va[i];
                else if (PassThrough(vb[i])) continue;         // in interiorul unei verigi
                else start = vb[i];
                Walk(i, start);
            }
            // Verigile ramase (bucle inchise, ciclu complet de vertexuri de trecere).
            for (var i = 0; i < n; i++)
                if (!visited[i]) Walk(i, va[i]);
            return result;
        }

        private sealed class SnapIndex
        {
            private readonly double _tol;
            private readonly double _cell;
            private readonly List<Point2d> _pts = new List<Point2d>();
            private readonly Dictionary<(long, long), List<int>> _cells =
                new Dictionary<(long, long), List<int>>();

            /// <summary>
            /// The cell is four times the tolerance, for the same reason as in Analyze: a neighbour
            /// within tol is always found by the 3x3 cell scan.
            /// </summary>
            public SnapIndex(double tol) { _tol = tol; _cell = tol * 4.0; }

            public int Id(double x, double y)
            {
                var cx = (long)Math.Floor(x / _cell);
                var cy = (long)Math.Floor(y / _cell);
                for (var dx = -1L; dx <= 1L; dx++)
                    for (var dy = -1L; dy <= 1L; dy++)
                    {
                        if (!_cells.TryGetValue((cx + dx, cy + dy), out var cc)) continue;
                        foreach (var i in cc)
                        {
                            var p = _pts[i];
                            if (Math.Abs(p.X - x) < _tol && Math.Abs(p.Y - y) < _tol) return i;
                        }
                    }
                var id = _pts.Count;
                _pts.Add(new Point2d(x, y));
                if (!_cells.TryGetValue((cx, cy), out var l)) _cells[(cx, cy)] = l = new List<int>();
                l.Add(id);
                return id;
            }
        }
    }
}
