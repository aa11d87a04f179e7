using System;
using System.Collections.Generic;

namespace MelteRex.Core.BIM.Export
{
    /// <summary>
    /// Triangolazione di facce poligonali per la mesh GLB.
    /// Gestisce poligoni convessi (fan) e facce con holes (buchi).
    /// </summary>
    public static class GlbTriangulator
    {
        /// <summary>
        /// Triangola una lista di facce in triangoli per la mesh GLB.
        /// Triangoli semplici vengono copiati così come sono.
        /// Gli altri poligoni vengono triangolati a ventaglio dal baricentro;
        /// le facce con holes vengono prima fuse in un unico contorno, poi tagliate a orecchie.
        /// </summary>
        public static List<GlbTriangle> Triangulate(List<(List<(double X, double Y, double Z)> Points,
            List<List<(double X, double Y, double Z)>> Holes)> faces)
        {
            // Only a starting capacity. The list grows as needed, since a face with holes can
            // yield far more than four triangles.
            var triangles = new List<GlbTriangle>(faces.Count * 4);

            foreach (var (pts, holes) in faces)
            {
                // Faces with fewer than three points are dropped and add no triangles.
                if (pts.Count < 3) continue;

                // Triangolo semplice
                if (pts.Count == 3 && holes.Count == 0)
                {
                    // Kept as given, so the winding and normal follow the input vertex order.
                    triangles.Add(new GlbTriangle(pts[0], pts[1], pts[2]));
                    continue;
                }

                // Poligono semplice senza holes
                if (holes.Count == 0)
                {
                    // A fan from the centroid makes one triangle per edge, so a square gives four
                    // triangles rather than two.
                    FanTriangulate(pts, triangles);
                    continue;
                }

                // Facce con holes: fonde perimetro esterno e holes in un unico contorno
                EarClipTriangulate(MergeHoles(pts, holes), triangles);
            }

            return triangles;
        }

        /// <summary>
        /// Triangolazione a ventaglio: collega il baricentro a ogni lato del poligono.
        /// Funziona per poligoni convessi e quasi-convessi (pareti, solette).
        /// </summary>
        private static void FanTriangulate(
            List<(double X, double Y, double Z)> pts,
            List<GlbTriangle> result)
        {
            // Il vertice centrale per il fan è il baricentro dei vertici
            double cx = 0, cy = 0, cz = 0;
            // The centroid is the plain mean of the vertices. The square
            // (0,0,0),(2,0,0),(2,2,0),(0,2,0) gives (1,1,0). For strongly concave outlines this
            // point can fall outside the polygon.
            foreach (var p in pts)
            {
                cx += p.X;
                cy += p.Y;
                cz += p.Z;
            }

            int n = pts.Count;
            cx /= n;
            cy /= n;
            cz /= n;
            var centroid = (cx, cy, cz);

            for (int i = 0; i < n; i++)
            {
                // The modulo wraps the last edge back to vertex 0 and closes the outline.
                int j = (i + 1) % n;
                var tri = new GlbTriangle(centroid, pts[i], pts[j]);
                // Zero-area triangles are skipped, for example where the centroid and two
                // consecutive collinear vertices line up.
                if (!IsDegenerate(tri))
                    result.Add(tri);
            }
        }

        /// <summary>
        /// Triangolazione a orecchie di un contorno semplice anche concavo, come quello fuso da
        /// MergeHoles: ogni triangolo resta dentro il contorno, così i buchi restano aperti.
        /// </summary>
        private static void EarClipTriangulate(
            List<(double X, double Y, double Z)> pts,
            List<GlbTriangle> result)
        {
            // Normale di Newell: il suo asse dominante sceglie il piano di proiezione, il suo verso
            // rende antiorario il contorno proiettato.
            double nx = 0, ny = 0, nz = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                var a = pts[i];
                var b = pts[(i + 1) % pts.Count];
                nx += (a.Y - b.Y) * (a.Z + b.Z);
                ny += (a.Z - b.Z) * (a.X + b.X);
                nz += (a.X - b.X) * (a.Y + b.Y);
            }
            Func<(double X, double Y, double Z), (double U, double V)> uv =
                Math.Abs(nz) >= Math.Abs(nx) && Math.Abs(nz) >= Math.Abs(ny) ? p => (p.X, nz >= 0 ? p.Y : -p.Y)
                : Math.Abs(nx) >= Math.Abs(ny) ? p => (p.Y, nx >= 0 ? p.Z : -p.Z)
                : p => (p.Z, ny >= 0 ? p.X : -p.X);

            var proj = pts.ConvertAll(p => uv(p));

            // Positivo se in b il contorno gira a sinistra (vertice convesso).
            double Cross(int a, int b, int c)
            {
                var (au, av) = proj[a];
                var (bu, bv) = proj[b];
                var (cu, cv) = proj[c];
                return (bu - au) * (cv - av) - (bv - av) * (cu - au);
            }

            var idx = new List<int>(pts.Count);
            for (int i = 0; i < pts.Count; i++) idx.Add(i);

            while (idx.Count > 3)
            {
                bool cut = false;
                for (int s = 0; s < idx.Count && !cut; s++)
                {
                    int a = idx[(s + idx.Count - 1) % idx.Count], b = idx[s], c = idx[(s + 1) % idx.Count];
                    // Un vertice riflesso non è un orecchio; uno allineato si toglie senza area.
                    if (Cross(a, b, c) < 0) continue;
                    // Nessun altro vertice strettamente dentro il triangolo: i vertici doppi del
                    // ponte cadono sul bordo e non lo bloccano.
                    bool inside = false;
                    foreach (int o in idx)
                    {
                        if (o != a && o != b && o != c && Cross(a, b, o) > 0 && Cross(b, c, o) > 0 && Cross(c, a, o) > 0)
                        {
                            inside = true;
                            break;
                        }
                    }
                    if (inside) continue;

                    var tri = new GlbTriangle(pts[a], pts[b], pts[c]);
                    if (!IsDegenerate(tri))
                        result.Add(tri);
                    idx.RemoveAt(s);
                    cut = true;
                }

                // Nessun orecchio (contorno numericamente degenere): il resto va a ventaglio.
                if (!cut)
                {
                    FanTriangulate(idx.ConvertAll(k => pts[k]), result);
                    return;
                }
            }

            var last = new GlbTriangle(pts[idx[0]], pts[idx[1]], pts[idx[2]]);
            if (!IsDegenerate(last))
                result.Add(last);
        }

        /// <summary>
        /// Crea un singolo poligono che collega il perimetro esterno ai buchi.
        /// Fa un passaggio "bridge" per fondere i contorni.
        /// </summary>
        private static List<(double X, double Y, double Z)> MergeHoles(
            List<(double X, double Y, double Z)> outer,
            List<List<(double X, double Y, double Z)>> inners)
        {
            // Works on a copy, so the caller's outer list is not modified.
            var merged = new List<(double, double, double)>(outer);

            foreach (var inner in inners)
            {
                // Holes with fewer than three points are ignored.
                if (inner.Count < 3) continue;

                // Trova i due vertici più vicini tra outer e inner
                int bestOi = 0, bestIi = 0;
                double bestDist = double.MaxValue;

                // The search runs over the merged outline so far, so a later hole can bridge to a
                // vertex of an earlier hole. The cost is outline size times hole size per hole.
                for (int oi = 0; oi < merged.Count; oi++)
                    for (int ii = 0; ii < inner.Count; ii++)
                    {
                        double d = Dist3D(merged[oi], inner[ii]);
                        if (d < bestDist) { bestDist = d; bestOi = oi; bestIi = ii; }
                    }

                // Costruisci il poligono fondendo (bridge)
                var newMerged = new List<(double, double, double)>(merged.Count + inner.Count + 2);

                // Aggiungi outer fino al punto di bridge
                newMerged.AddRange(merged.GetRange(0, bestOi + 1));

                // Aggiungi inner partendo dal punto di bridge
                for (int k = 0; k <= inner.Count; k++)
                    newMerged.Add(inner[(bestIi + k) % inner.Count]);

                // Riprendi outer dopo il bridge
                newMerged.AddRange(merged.GetRange(bestOi, merged.Count - bestOi));

                merged = newMerged;
            }

            return merged;
        }

        /// <summary>
        /// Verifica se un triangolo è degenere (area quasi nulla).
        /// </summary>
        private static bool IsDegenerate(GlbTriangle tri)
        {
            // Calcola area con formula: area = 0.5 * |AB × AC|
            double dx1 = tri.V1.X - tri.V0.X;
            double dy1 = tri.V1.Y - tri.V0.Y;
            double dz1 = tri.V1.Z - tri.V0.Z;

            double dx2 = tri.V2.X - tri.V0.X;
            double dy2 = tri.V2.Y - tri.V0.Y;
            double dz2 = tri.V2.Z - tri.V0.Z;

            double cx = dy1 * dz2 - dz1 * dy2;
            double cy = dz1 * dx2 - dx1 * dz2;
            double cz = dx1 * dy2 - dy1 * dx2;

            // This is the squared cross-product length, so 1e-20 means |AB × AC| < 1e-10, an area
            // under 5e-11.
            double mag = cx * cx + cy * cy + cz * cz;
            return mag < 1e-20; // area ≈ 0
        }

        /// <summary>Distanza 3D tra due vertici.</summary>
        private static double Dist3D(
            (double X, double Y, double Z) a,
            (double X, double Y, double Z) b)
        {
            double dx = a.X - b.X, dy = a.Y - b.Y, dz = a.Z - b.Z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>Struttura per un triangolo della mesh GLB.</summary>
        public readonly struct GlbTriangle
        {
            /// <summary>
            /// The normal is fixed at construction from the vertex order. Swapping two vertices
            /// flips it.
            /// </summary>
            public readonly (double X, double Y, double Z) V0, V1, V2;
            public readonly (double X, double Y, double Z) Normal;

            public GlbTriangle((double X, double Y, double Z) v0,
                               (double X, double Y, double Z) v1,
                               (double X, double Y, double Z) v2)
            {
                V0 = v0; V1 = v1; V2 = v2;

                // Calcola normale: cross(V1-V0, V2-V0)
                Normal = ComputeNormal(v0, v1, v2);
            }

            private static (double, double, double) ComputeNormal(
                (double X, double Y, double Z) a,
                (double X, double Y, double Z) b,
                (double X, double Y, double Z) c)
            {
                double ux = b.X - a.X, uy = b.Y - a.Y, uz = b.Z - a.Z;
                double vx = c.X - a.X, vy = c.Y - a.Y, vz = c.Z - a.Z;

                double nx = uy * vz - uz * vy;
                double ny = uz * vx - ux * vz;
                double nz = ux * vy - uy * vx;

                double mag = Math.Sqrt(nx * nx + ny * ny + nz * nz);
                // Faces too small to normalise get a fixed unit normal and never divide by near
                // zero.
                if (mag < 1e-12)
                    return (0, 0, 1); // Z up per facce degeneri

                return (nx / mag, ny / mag, nz / mag);
            }
        }
    }
}
