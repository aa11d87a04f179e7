// Stand-in for Triangle.NET (TriangleNet.Mesh): a constrained Delaunay triangulation written from 017_ZenriTra's
// callers. Bowyer-Watson insertion, then each segment is recovered by edge flips; triangles reachable from a
// hole seed, or (when not Convex) from the hull without crossing a segment, are removed.
using System;
using System.Collections.Generic;
using System.Linq;
using TriangleNet.Data;
using TriangleNet.Geometry;

namespace TriangleNet
{
    public enum TriangulationAlgorithm
    {
        Dwyer,
        Incremental,
        SweepLine
    }

    /// <summary>Options of the triangulation.</summary>
    public class Behavior
    {
        /// <summary>The algorithm asked for; every choice gives the same Delaunay result here.</summary>
        public TriangulationAlgorithm Algorithm { get; set; } = TriangulationAlgorithm.Dwyer;

        /// <summary>True keeps the whole convex hull; false removes what lies outside the segments.</summary>
        public bool Convex { get; set; }
    }

    public class Mesh
    {
        private List<Vertex> m_cVerts;
        private List<int[]> m_cTris;

        public Behavior Behavior { get; } = new Behavior();
        public ICollection<Triangle> Triangles { get; private set; } = new List<Triangle>();

        public void Triangulate(InputGeometry input)
        {
            // Punti coincidenti: restano uno
            m_cVerts = new List<Vertex>();
            var cMap = new int[input.Points.Count];
            var cSeen = new Dictionary<(double, double), int>();
            for (int i = 0; i < input.Points.Count; i++)
            {
                Vertex v = input.Points[i];
                if (!cSeen.TryGetValue((v.X, v.Y), out int k))
                {
                    k = m_cVerts.Count;
                    cSeen[(v.X, v.Y)] = k;
                    m_cVerts.Add(v);
                }
                cMap[i] = k;
            }
            if (m_cVerts.Count < 3)
            {
                Triangles = new List<Triangle>();
                return;
            }
            int n = m_cVerts.Count;
            Delaunay();
            var cConstrained = new HashSet<(int, int)>();
            foreach (var s in input.Segments)
            {
                int a = cMap[s.P0], b = cMap[s.P1];
                if (a == b) continue;
                InsertSegment(a, b);
                cConstrained.Add(Key(a, b));
            }
            // Via i triangoli del super-triangolo (servivano al recupero dei segmenti sul bordo)
            m_cTris = m_cTris.Where(t => t[0] < n && t[1] < n && t[2] < n).ToList();
            m_cVerts.RemoveRange(n, 3);
            RemoveExterior(cConstrained, input.Holes);
            Triangles = m_cTris.Select(t => new Triangle(m_cVerts[t[0]], m_cVerts[t[1]], m_cVerts[t[2]])).ToList();
        }

        private static (int, int) Key(int a, int b) => a < b ? (a, b) : (b, a);

        private double Orient(int a, int b, double px, double py)
        {
            Vertex va = m_cVerts[a], vb = m_cVerts[b];
            return (vb.X - va.X) * (py - va.Y) - (vb.Y - va.Y) * (px - va.X);
        }

        private double Orient(int a, int b, int c) => Orient(a, b, m_cVerts[c].X, m_cVerts[c].Y);

        #region Bowyer-Watson
        private void Delaunay()
        {
            int n = m_cVerts.Count;
            double minX = m_cVerts.Min(v => v.X), maxX = m_cVerts.Max(v => v.X);
            double minY = m_cVerts.Min(v => v.Y), maxY = m_cVerts.Max(v => v.Y);
            double d = Math.Max(maxX - minX, maxY - minY) * 1000 + 1;
            double cx = (minX + maxX) / 2, cy = (minY + maxY) / 2;
            m_cVerts.Add(new Vertex(cx - d, cy - d, 0, 0));
            m_cVerts.Add(new Vertex(cx + d, cy - d, 0, 0));
            m_cVerts.Add(new Vertex(cx, cy + d, 0, 0));
            var cTris = new List<int[]> { new[] { n, n + 1, n + 2 } };
            var cCircles = new List<(double X, double Y, double R2)> { Circle(n, n + 1, n + 2) };
            for (int p = 0; p < n; p++)
            {
                double px = m_cVerts[p].X, py = m_cVerts[p].Y;
                var cEdges = new Dictionary<(int, int), (int, int)>();
                for (int t = cTris.Count - 1; t >= 0; t--)
                {
                    var c = cCircles[t];
                    double dx = px - c.X, dy = py - c.Y;
                    if (dx * dx + dy * dy > c.R2)
                        continue;
                    int[] tri = cTris[t];
                    for (int e = 0; e < 3; e++)
                    {
                        int a = tri[e], b = tri[(e + 1) % 3];
                        var k = Key(a, b);
                        if (cEdges.ContainsKey(k)) cEdges.Remove(k);
                        else cEdges[k] = (a, b);
                    }
                    cTris[t] = cTris[cTris.Count - 1];
                    cCircles[t] = cCircles[cCircles.Count - 1];
                    cTris.RemoveAt(cTris.Count - 1);
                    cCircles.RemoveAt(cCircles.Count - 1);
                }
                foreach (var e in cEdges.Values)
                {
                    cTris.Add(new[] { e.Item1, e.Item2, p });
                    cCircles.Add(Circle(e.Item1, e.Item2, p));
                }
            }
            m_cTris = cTris;
        }

        private (double, double, double) Circle(int a, int b, int c)
        {
            Vertex A = m_cVerts[a], B = m_cVerts[b], C = m_cVerts[c];
            double dd = 2 * (A.X * (B.Y - C.Y) + B.X * (C.Y - A.Y) + C.X * (A.Y - B.Y));
            if (Math.Abs(dd) < 1e-300)
                return (0, 0, double.MaxValue);
            double a2 = A.X * A.X + A.Y * A.Y, b2 = B.X * B.X + B.Y * B.Y, c2 = C.X * C.X + C.Y * C.Y;
            double ux = (a2 * (B.Y - C.Y) + b2 * (C.Y - A.Y) + c2 * (A.Y - B.Y)) / dd;
            double uy = (a2 * (C.X - B.X) + b2 * (A.X - C.X) + c2 * (B.X - A.X)) / dd;
            return (ux, uy, ((A.X - ux) * (A.X - ux) + (A.Y - uy) * (A.Y - uy)) * (1 + 1e-12));
        }
        #endregion

        #region Segmenti
        private Dictionary<(int, int), List<int>> EdgeMap()
        {
            var cMap = new Dictionary<(int, int), List<int>>();
            for (int t = 0; t < m_cTris.Count; t++)
                for (int e = 0; e < 3; e++)
                {
                    var k = Key(m_cTris[t][e], m_cTris[t][(e + 1) % 3]);
                    if (!cMap.TryGetValue(k, out var l)) cMap[k] = l = new List<int>();
                    l.Add(t);
                }
            return cMap;
        }

        private bool Crosses(int u, int v, int a, int b)
        {
            if (u == a || u == b || v == a || v == b) return false;
            double o1 = Orient(a, b, u), o2 = Orient(a, b, v), o3 = Orient(u, v, a), o4 = Orient(u, v, b);
            return ((o1 > 0 && o2 < 0) || (o1 < 0 && o2 > 0)) && ((o3 > 0 && o4 < 0) || (o3 < 0 && o4 > 0));
        }

        /// <summary>Recupera il segmento a-b scambiando le diagonali che lo attraversano.</summary>
        private void InsertSegment(int a, int b)
        {
            var cMap = EdgeMap();
            if (cMap.ContainsKey(Key(a, b)))
                return;
            var cQueue = new Queue<(int, int)>(cMap.Keys.Where(k => Crosses(k.Item1, k.Item2, a, b)));
            int nGuard = cQueue.Count * 50 + 100;
            while (cQueue.Count > 0 && nGuard-- > 0)
            {
                var (u, v) = cQueue.Dequeue();
                if (!cMap.TryGetValue(Key(u, v), out var cAdj) || cAdj.Count != 2)
                    continue;
                int[] t1 = m_cTris[cAdj[0]], t2 = m_cTris[cAdj[1]];
                int p = t1.First(x => x != u && x != v), q = t2.First(x => x != u && x != v);
                // Quadrilatero u-p-v-q strettamente convesso: p e q da lati opposti di u-v e
                // u, v da lati opposti di p-q
                bool bConvex = Orient(p, q, u) * Orient(p, q, v) < 0 && Orient(u, v, p) * Orient(u, v, q) < 0;
                if (!bConvex)
                {
                    cQueue.Enqueue((u, v));
                    continue;
                }
                // Nuovi triangoli p-q-u e q-p-v, in senso antiorario
                int[] n1 = Orient(p, q, u) > 0 ? new[] { p, q, u } : new[] { q, p, u };
                int[] n2 = Orient(q, p, v) > 0 ? new[] { q, p, v } : new[] { p, q, v };
                m_cTris[cAdj[0]] = n1;
                m_cTris[cAdj[1]] = n2;
                cMap = EdgeMap();
                if (Crosses(p, q, a, b))
                    cQueue.Enqueue((p, q));
            }
        }
        #endregion

        #region Esterno e fori
        private void RemoveExterior(HashSet<(int, int)> cConstrained, List<(double X, double Y)> cHoles)
        {
            var cMap = EdgeMap();
            var cRemove = new HashSet<int>();
            var cStack = new Stack<int>();
            if (!Behavior.Convex && cConstrained.Count > 0)
            {
                foreach (var kv in cMap)
                    if (kv.Value.Count == 1 && !cConstrained.Contains(kv.Key))
                        cStack.Push(kv.Value[0]);
            }
            foreach (var h in cHoles)
            {
                for (int t = 0; t < m_cTris.Count; t++)
                {
                    int[] tri = m_cTris[t];
                    if (Orient(tri[0], tri[1], h.X, h.Y) >= 0 && Orient(tri[1], tri[2], h.X, h.Y) >= 0 && Orient(tri[2], tri[0], h.X, h.Y) >= 0)
                    {
                        cStack.Push(t);
                        break;
                    }
                }
            }
            while (cStack.Count > 0)
            {
                int t = cStack.Pop();
                if (!cRemove.Add(t))
                    continue;
                int[] tri = m_cTris[t];
                for (int e = 0; e < 3; e++)
                {
                    var k = Key(tri[e], tri[(e + 1) % 3]);
                    if (cConstrained.Contains(k))
                        continue;
                    foreach (int o in cMap[k])
                        if (o != t && !cRemove.Contains(o))
                            cStack.Push(o);
                }
            }
            m_cTris = m_cTris.Where((t, i) => !cRemove.Contains(i)).ToList();
        }
        #endregion
    }
}
