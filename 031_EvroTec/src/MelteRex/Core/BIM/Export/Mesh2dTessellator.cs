/*
 * Turns an AutoCAD Solid3d into an indexed triangle mesh with per-vertex normals, and can
 * re-express that mesh as triangular IFC-style faces. Tessellate drives the solid through Brep,
 * Mesh2dFilter and Mesh2d, welds nodes that fall in the same VertexTolerance cell into shared
 * indices, and splits quads into two triangles. BuildMeshData then scales the positions and joins
 * neighbouring triangles whose normals differ by less than SmoothAngleThreshold into groups. It
 * emits one output vertex per (group, vertex) pair with an area-weighted normal, so hard edges get
 * split vertices. ToIfcFaces reads only the positions and indices of that result. Both static
 * settings are shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace MelteRex.Core.BIM.Export {

    public static class Mesh2dTessellator {

        // ── Parametri controllo qualità ───────────────────────────
        public enum Quality { Preview = 4, Standard = 8, High = 16, Ultra = 32 }

        // 20° in radianti
        public static float SmoothAngleThreshold { get; set; }
            = 0.34906587f;

        /// <summary>
        /// Edge length of the weld grid: coordinates are divided by it and rounded, so with 1e-6
        /// the points (1.0000004, 0, 0) and (1.0, 0, 0) share the key (1000000, 0, 0).
        /// </summary>
        public static double VertexTolerance { get; set; } = 1e-6;

        // ── RESULT STRUCT ─────────────────────────────────────────
        public sealed class MeshData {
            /// <summary>
            /// Flat x,y,z triples already multiplied by unitScale; Normals uses the same layout
            /// with one unit vector per vertex, and Indices holds three entries per triangle.
            /// </summary>
            public float[] Positions { get; }
            public float[] Normals   { get; }
            public int[]   Indices   { get; }
            public int     VertexCount => Positions.Length / 3;
            public int     TriangleCount => Indices.Length / 3;
            internal MeshData(float[] pos, float[] nrm, int[] idx) {
                Positions = pos;
                Normals   = nrm;
                Indices   = idx;
            }
        }

        // ═════════════════════════════════════════════════════════
        //  Tessellate — entry-point principale
        //  Deve essere chiamato dall'utente (non da un servizio asincrono)
        //  perché serve una transazione attiva per aprire il Solid3d.
        // ═════════════════════════════════════════════════════════
        public static MeshData Tessellate(
            Solid3d solid,
            Quality quality   = Quality.High,
            double  unitScale = 1.0)
        {
            if (solid == null) throw new ArgumentNullException(nameof(solid));

            Extents3d ext = solid.GeometricExtents;
            // dx is the length of the bounding-box diagonal, not the X size; a box from (0,0,0) to
            // (600,800,0) gives 1000.
            double    dx  = ext.MaxPoint.GetVectorTo(ext.MinPoint).Length;
            if (dx < 1e-10)
                throw new InvalidOperationException("Solid3d ha estensione geometrica nulla.");

            int    qInt   = (int)quality;
            // With that diagonal of 1000 and High (16), the node spacing is 62.5 and maxSub
            // becomes min(500000, 80000) = 80000; Ultra gives 31.25 and 160000.
            double nodeSp = Math.Max(dx / qInt, 1e-6);
            int    maxSub = Math.Min(500_000, qInt * 5_000);

            var rawPositions = new List<Point3d>(1024);
            var rawIndices   = new List<int>(3072);
            // Maps a quantised coordinate triple to its index in rawPositions, so nodes shared by
            // neighbouring elements collapse into one vertex.
            var hash         = new Dictionary<(long,long,long), int>(1024);

            // Reused for every element; only its first k slots are valid after the node loop.
            Span<int> quad = stackalloc int[4];

            using var brep    = new Brep(solid);
            using var meshCtl = new Mesh2dControl
            {
                MaxNodeSpacing = nodeSp,
                MaxSubdivisions = (uint)maxSub,
            };
            using var filter = new Mesh2dFilter();
            // The filter pairs the whole Brep with the control settings, and the Mesh2d built next
            // is generated from it.
            filter.Insert(brep, meshCtl);

            using var mesh2d = new Mesh2d(filter);

            // ── Element2dEnumerator ───────────────────────────────
            // Element2d e Node vengono disposti nel loop.
            using (var emtr2d = mesh2d.Element2ds.GetEnumerator()) {
                while (emtr2d.MoveNext()) {
                    using (var elem = emtr2d.Current) {
                        int k = 0;

                        using (var nodeEnum = elem.Nodes.GetEnumerator()) {
                            while (nodeEnum.MoveNext()) {
                                using (var node = nodeEnum.Current) {
                                    // Nodes past the fourth are still disposed but not stored, and
                                    // elements with fewer than three or more than four nodes emit
                                    // nothing below.
                                    if (k < 4)
                                        quad[k++] = GetOrAddVertex(node.Point, rawPositions, hash);
                                }
                            }
                        }

                        // ── Emissione triangoli ───────────────────
                        // La maggior parte degli elementi sono triangoli (k=3)
                        if (k == 3) {
                            EmitTriangle(rawIndices, quad[0], quad[1], quad[2]);
                        } else if (k == 4) {
                            // Quad → 2 triangoli
                            EmitTriangle(rawIndices, quad[0], quad[1], quad[2]);
                            // The quad is split as a fan from its first node, 0-1-2 and 0-2-3,
                            // keeping the element's node order.
                            EmitTriangle(rawIndices, quad[0], quad[2], quad[3]);
                        }
                    }
                }
            } // emtr2d.Dispose()

            // An empty result, including one where every triangle became degenerate after welding,
            // is raised as an exception rather than returned as an empty mesh.
            if (rawPositions.Count == 0 || rawIndices.Count == 0)
                throw new InvalidOperationException("Mesh2d non ha prodotto triangoli.");

            return BuildMeshData(rawPositions, rawIndices, unitScale);
        }

        // ═════════════════════════════════════════════════════════
        //  ToIfcFaces — converte MeshData in facce IFC
        //  Ogni triangolo diventa una faccia con loop di 3 vertici.
        // ═════════════════════════════════════════════════════════
        public static List<(
            List<(double X, double Y, double Z)> Outer,
            List<List<(double X, double Y, double Z)>> Inner)> ToIfcFaces(
                MeshData mesh)
        {
            if (mesh == null) throw new ArgumentNullException(nameof(mesh));

            int n = mesh.TriangleCount;
            var result = new List<(
                List<(double, double, double)>,
                List<List<(double, double, double)>>)>(n);

            float[] pos = mesh.Positions;
            int[]   idx = mesh.Indices;

            for (int tri = 0; tri < n; tri++) {
                int a = idx[tri*3], b = idx[tri*3+1], c = idx[tri*3+2];
                // Float positions are widened to double; each face gets exactly these three points
                // as its outer loop and an empty list of inner loops, and normals are not used.
                var outer = new List<(double, double, double)>(3) {
                    (pos[a*3], pos[a*3+1], pos[a*3+2]),
                    (pos[b*3], pos[b*3+1], pos[b*3+2]),
                    (pos[c*3], pos[c*3+1], pos[c*3+2]),
                };
                result.Add((outer, new List<List<(double, double, double)>>()));
            }
            return result;
        }

        // ═════════════════════════════════════════════════════════
        //  HELPERS — prima passata (Mesh2d → raw arrays)
        // ═════════════════════════════════════════════════════════

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static int GetOrAddVertex(
            Point3d pt,
            List<Point3d> positions,
            Dictionary<(long,long,long), int> hash)
        {
            // VertexTolerance is read on every call, so changing it between calls changes the grid
            // used by the next Tessellate.
            double inv = 1.0 / VertexTolerance;
            var key = ((long)Math.Round(pt.X * inv),
                       (long)Math.Round(pt.Y * inv),
                       (long)Math.Round(pt.Z * inv));

            // The first point to land in a cell keeps it: later points in the same cell get that
            // index, and their own coordinates are discarded.
            if (hash.TryGetValue(key, out int idx))
                return idx;

            idx = positions.Count;
            hash[key] = idx;
            positions.Add(pt);
            return idx;
        }

        /// <summary>
        /// Degeneracy is tested by index only, after welding, so three distinct but collinear
        /// vertices still produce a triangle.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void EmitTriangle(
            List<int> indices, int a, int b, int c)
        {
            // Salta triangoli degeneri (a==b o b==c o a==c)
            if (a == b || b == c || a == c) return;
            indices.Add(a); indices.Add(b); indices.Add(c);
        }

        // ═════════════════════════════════════════════════════════
        //  HELPERS — seconda passata (normali per-vertice crease-aware)
        //
        //  ALGORITMO:
        //  1. Normale flat per triangolo — cross product
        //  2. Edge map: per ogni edge condiviso da esattamente 2 triangoli,
        //     unisce lo smooth group se angolo < threshold
        //  3. Vertex splitting: per ogni (faceGroup, vertex)
        //     somma le normali non normalizzate (pesate per area)
        //     dei triangoli nello stesso gruppo, poi normalizza.
        //     Gruppi diversi hanno normali diverse → split automatico.
        //  4. Output: array vertici deduplicati + normali.
        //     Se un vertice appartiene a gruppi diversi,
        //     viene duplicato con la propria normale.
        // ═════════════════════════════════════════════════════════

        private static MeshData BuildMeshData(
            List<Point3d> rawPositions,
            List<int>     rawIndices,
            double        unitScale)
        {
            int rawVerts = rawPositions.Count;
            int triCount = rawIndices.Count / 3;

            // ── Copia indici ──────────────────────────────────
            int[] indices = rawIndices.ToArray();

            // ── Conversione posizioni in float[] scalate ─────────────
            // Usate sia per l'output finale sia per il calcolo normali.
            float[] outPositions = new float[rawVerts * 3];
            for (int i = 0; i < rawVerts; i++) {
                Point3d p = rawPositions[i];
                outPositions[i*3]   = (float)(p.X * unitScale);
                outPositions[i*3+1] = (float)(p.Y * unitScale);
                outPositions[i*3+2] = (float)(p.Z * unitScale);
            }

            // ── Normali flat per triangolo (normalizzate e non) ────
            var triNormals    = new (float nx, float ny, float nz)[triCount];
            var triNormalsRaw = new (float nx, float ny, float nz)[triCount];
            for (int t = 0; t < triCount; t++) {
                int i0 = indices[t*3], i1 = indices[t*3+1], i2 = indices[t*3+2];

                // Edge vectors
                float e1x = outPositions[i1*3]   - outPositions[i0*3];
                float e1y = outPositions[i1*3+1] - outPositions[i0*3+1];
                float e1z = outPositions[i1*3+2] - outPositions[i0*3+2];
                float e2x = outPositions[i2*3]   - outPositions[i0*3];
                float e2y = outPositions[i2*3+1] - outPositions[i0*3+1];
                float e2z = outPositions[i2*3+2] - outPositions[i0*3+2];

                // Cross product
                float nx = e1y*e2z - e1z*e2y;
                float ny = e1z*e2x - e1x*e2z;
                float nz = e1x*e2y - e1y*e2x;
                // The unnormalised cross product has a length of twice the triangle's area, so
                // summing these later weights each triangle by area; edges (2,0,0) and (0,3,0)
                // give (0,0,6), area 3.
                triNormalsRaw[t] = (nx, ny, nz);

                float len = MathF.Sqrt(nx*nx + ny*ny + nz*nz);
                // A zero-area triangle gets +Z here so the angle test has a defined value; its raw
                // normal stays zero and adds nothing to the vertex sums.
                triNormals[t] = len < 1e-12f
                    ? (0f, 0f, 1f)
                    : (nx/len, ny/len, nz/len);
            }

            // ── Union-Find per-triangolo ──────────────────────────────
            var parent = new int[triCount];
            // Each triangle starts as its own smoothing group until a shared edge merges it with a
            // neighbour.
            for (int t = 0; t < triCount; t++) parent[t] = t;

            // Edge map: (minV, maxV) → lista triangoli
            var edgeMap = new Dictionary<(int,int), List<int>>(triCount * 2);
            // Edges are keyed by ordered index pair, so both windings of a shared edge hit the
            // same list.
            void AddEdge(int v0, int v1, int triIdx) {
                var key = v0 < v1 ? (v0, v1) : (v1, v0);
                if (!edgeMap.TryGetValue(key, out var list)) {
                    list = new List<int>(2);
                    edgeMap[key] = list;
                }
                list.Add(triIdx);
            }

            // Path halving: each step points x at its grandparent, which keeps later lookups
            // short.
            int Find(int x) {
                while (parent[x] != x) {
                    parent[x] = parent[parent[x]];
                    x = parent[x];
                }
                return x;
            }

            void Union(int a, int b) {
                int ra = Find(a), rb = Find(b);
                // The root of a is attached under the root of b; which root wins only changes the
                // group id, not group membership.
                if (ra != rb) parent[ra] = rb;
            }

            // Costruisci edge map
            for (int t = 0; t < triCount; t++) {
                int i0 = indices[t*3], i1 = indices[t*3+1], i2 = indices[t*3+2];
                AddEdge(i0, i1, t);
                AddEdge(i1, i2, t);
                AddEdge(i2, i0, t);
            }

            // Per ogni edge con 2 triangoli: se l'angolo tra le normali
            // è sotto la soglia, unisci i due triangoli nello stesso gruppo
            float cosThresh = MathF.Cos(SmoothAngleThreshold);
            // Comparing the dot product with cos(threshold) avoids an acos per edge: at 20° the
            // cut is about 0.9397, so normals 15° apart merge and normals 25° apart stay separate.
            // Merges are transitive, so a gently curved strip can form one group even when its
            // ends differ by far more than the threshold.
            foreach (var kv in edgeMap) {
                var tris = kv.Value;
                // Only edges with exactly two triangles count: boundary edges with one triangle
                // and edges shared by three or more never merge groups.
                if (tris.Count == 2) {
                    int a = tris[0], b = tris[1];
                    var (nx1,ny1,nz1) = triNormals[a];
                    var (nx2,ny2,nz2) = triNormals[b];
                    float dot = nx1*nx2 + ny1*ny2 + nz1*nz2;
                    if (dot >= cosThresh) Union(a, b);
                }
            }

            // ── Accumula normali per-gruppo per-vertice ───────────────
            // Chiave: (groupRoot, vertexIndex) → somma normali non normalizzate
            // (pesate per area), poi normalizzate in output
            var splitNormalSum = new Dictionary<(int grp, int vtx), (float nx, float ny, float nz)>();
            for (int t = 0; t < triCount; t++) {
                // Group roots are read only after every union has been applied, so each triangle's
                // root here is final.
                int grp = Find(t);
                var (tnx, tny, tnz) = triNormalsRaw[t];
                for (int j = 0; j < 3; j++) {
                    int vi = indices[t*3 + j];
                    var key = (grp, vi);
                    if (splitNormalSum.TryGetValue(key, out var acc)) {
                        splitNormalSum[key] = (acc.nx+tnx, acc.ny+tny, acc.nz+tnz);
                    } else {
                        splitNormalSum[key] = (tnx, tny, tnz);
                    }
                }
            }

            // ── Costruisce output deduplicato ─────────────────────────
            var outPos = new List<float>(rawVerts * 3);
            var outNrm = new List<float>(rawVerts * 3);
            var outIdx = new int[triCount * 3];

            // Cache: (grp, vtx) → indice nel vertex array di output
            var outIndexMap = new Dictionary<(int grp, int vtx), int>(rawVerts * 2);

            // Output vertices are created in order of first use during the triangle walk, so a raw
            // vertex touching two groups appears twice, with the same position and different
            // normals.
            for (int t = 0; t < triCount; t++) {
                int grp = Find(t);
                for (int j = 0; j < 3; j++) {
                    int origVi = indices[t*3 + j];
                    var key = (grp, origVi);

                    if (!outIndexMap.TryGetValue(key, out int outVi)) {
                        // outVi is the next free slot; every key reached here was also filled into
                        // splitNormalSum by the loop above, so the lookup below cannot miss.
                        outVi = outPos.Count / 3;
                        outIndexMap[key] = outVi;
                        outPos.Add(outPositions[origVi * 3]);
                        outPos.Add(outPositions[origVi * 3 + 1]);
                        outPos.Add(outPositions[origVi * 3 + 2]);

                        var (snx, sny, snz) = splitNormalSum[key];
                        float sl = MathF.Sqrt(snx*snx + sny*sny + snz*snz);
                        // Opposing normals within one group, or only zero-area triangles, can sum
                        // to nearly zero; such vertices fall back to +Z.
                        if (sl > 1e-9f) {
                            outNrm.Add(snx/sl); outNrm.Add(sny/sl); outNrm.Add(snz/sl);
                        } else {
                            outNrm.Add(0f); outNrm.Add(0f); outNrm.Add(1f);
                        }
                    }
                    outIdx[t*3 + j] = outVi;
                }
            }

            // The vertex count can exceed rawVerts because of splitting, while the triangle count
            // and order match rawIndices.
            return new MeshData(outPos.ToArray(), outNrm.ToArray(), outIdx);
        }
    }
}
