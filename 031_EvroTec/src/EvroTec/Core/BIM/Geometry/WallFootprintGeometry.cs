/*
 * Computes a wall's 2D plan footprint as closed in-memory polylines that belong to no database,
 * using only the straight chord between the curve's start and end points. When the style has
 * layers, each layer gets its own faces and end cuts from the model's topology slice pivots, and
 * the results are stitched into one ring and simplified. Otherwise a single strip is built from
 * the style thickness and justification. End-cap fill triangles from the topology come out as
 * separate triangles. All intersections are taken in the XY plane, and the caller owns and must
 * dispose every returned polyline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Styles;

namespace EvroTec.Core.BIM.Geometry
{
    /// <summary>
    /// Geometria Footprint per parieti (impronta planimetrica).
    /// Esegue l'offset della polilinea in-memoria (senza aprire transazioni).
    /// </summary>
    public static class WallFootprintGeometry
    {
        /// <summary>
        /// Length and parallelism tolerance, used for too-short axes, collapsed slices and
        /// near-parallel line pairs.
        /// </summary>
        private const double TOLL = 0.001;
        /// <summary>
        /// Distance under which ring vertices count as duplicates or as lying on the line through
        /// their neighbours.
        /// </summary>
        private const double MERGE_TOL = 1e-07;

        /// <summary>
        /// Impronta della parete lungo la corda tra punto iniziale e finale della curva.
        /// I riempimenti di testata calcolati vengono scartati.
        /// </summary>
        public static Polyline GetLineWallFootprint(
            Curve curve,
            WallModel model,
            WallStyle style)
        {
            // The fills are in-memory polylines that nobody else owns, so this overload disposes
            // them itself.
            var fp = GetLineWallFootprint(curve, model, style, out var fills);
            foreach (var f in fills) f.Dispose();
            return fp;
        }

        public static Polyline GetLineWallFootprint(
            Curve curve,
            WallModel model,
            WallStyle style,
            out List<Polyline> fills)
        {
            // I riempimenti di testata (triangoli tra segmenti adiacenti)
            fills = BuildFillPolylines(model);

            // Se lo stile possiede strati geometrici, delega nuovamente il controllo al calcolatore multi-strato
            var layeredPoly = ComputeLayeredProfile(curve, model, style);
            // The layered path wins whenever it produces a ring; its null result (no layers, a
            // too-short chord or fewer than 3 points left) falls through to the single-thickness
            // strip.
            if (layeredPoly != null) return layeredPoly;

            // Fallback o parete monostrato
            BimGeomUtils.ComputeOffsets(style.Thickness, model.Params.JustificationOffset, out double distL, out double distR);

            // FlipNormal reaches the single-layer path here and the layered path inside
            // ComputeLayerOffsets, so both paths honour it.
            if (model.Params.FlipNormal)
            {
                BimGeomUtils.FlipOffsets(ref distL, ref distR);
            }

            // The result can be null when the chord is shorter than TOLL or a slice line runs
            // parallel to the axis.
            return ComputeLineProfileCore(curve, model, distL, distR);
        }

        /// <summary>
        /// Costruisce il profilo stratificato come un'unica polilinea CHIUSA ad anello.
        /// Ogni strato viene tagliato dai propri pivot di testata (Topology.Layers);
        /// se il taglio rende lo strato degenere, i suoi estremi restano perpendicolari all'asse.
        /// </summary>
        private static Polyline? ComputeLayeredProfile(Curve curve, WallModel model, WallStyle style)
        {
            // A null result means "not layered", which the caller treats as a request for the
            // single-layer strip.
            if (style?.Layers == null || style.Layers.Count == 0) return null;

            Point3d axisStart = curve.StartPoint;
            Point3d axisEnd = curve.EndPoint;
            Vector3d axisDir = axisEnd - axisStart;

            // The chord length is checked before normalising, so a closed or zero-length curve
            // never produces a zero direction vector.
            if (axisDir.Length < TOLL) return null;
            axisDir = axisDir.GetNormal();
            // Left-hand normal of the chord: a direction (1,0,0) gives normal (0,1,0), so positive
            // offsets lie to the left.
            Vector3d normal = new Vector3d(-axisDir.Y, axisDir.X, 0);

            var offs = BimGeomUtils.ComputeLayerOffsets(style.Layers, model.Params.JustificationOffset,
                                                        model.Params.FlipNormal);
            // Layer indices are sorted by left offset, largest first, with ties in index order;
            // offsets [(0.1,-0.1),(0.3,0.1)] give the order [1,0], so the ring crosses the layers
            // from one side to the other.
            List<int> order = Enumerable.Range(0, offs.Count)
                                        .OrderByDescending(i => offs[i].Item1)
                                        .ThenBy(i => i)
                                        .ToList();
            int nOrd = order.Count;
            var sL = new Point3d[nOrd]; var sR = new Point3d[nOrd];
            var eL = new Point3d[nOrd]; var eR = new Point3d[nOrd];

            for (int k = 0; k < nOrd; k++)
            {
                int i = order[k];
                WallLayerTopology? lt = null;
                if (model.Topology.Layers != null)
                    model.Topology.Layers.TryGetValue(i, out lt);

                var (distL, distR) = offs[i];
                // The start ends are computed with axisStart as the base point and the end ends
                // with axisEnd; a layer without topology keeps ends square to the axis.
                EndPoints(axisStart, axisStart, axisDir, normal, distL, distR,
                          lt?.StartSlicePivot, lt?.StartSliceDir, out sL[k], out sR[k]);
                EndPoints(axisStart, axisEnd, axisDir, normal, distL, distR,
                          lt?.EndSlicePivot, lt?.EndSliceDir, out eL[k], out eR[k]);

                // Stations are signed distances along the axis, used to detect a cut that crosses
                // over or shrinks a face to near zero.
                double stSL = Station(axisStart, axisDir, sL[k]);
                double stSR = Station(axisStart, axisDir, sR[k]);
                double stEL = Station(axisStart, axisDir, eL[k]);
                double stER = Station(axisStart, axisDir, eR[k]);

                // Taglio degenere (faccia annullata o invertita): estremi perpendicolari all'asse
                if (stEL - stSL <= TOLL || stER - stSR <= TOLL)
                {
                    // Both ends are reset together, so a layer is never half sliced and half
                    // square.
                    EndPoints(axisStart, axisStart, axisDir, normal, distL, distR, null, null, out sL[k], out sR[k]);
                    EndPoints(axisStart, axisEnd, axisDir, normal, distL, distR, null, null, out eL[k], out eR[k]);
                }
            }

            // Anello: testata iniziale del primo strato, estremi finali di tutti gli strati,
            // poi ritorno lungo le testate iniziali in ordine inverso.
            var ring = new List<Point2d>(4 * nOrd) { To2d(sL[0]) };
            // Ring for two layers: sL0, eL0, eR0, eL1, eR1, sR1, sL1, sR0, which is 4·n points;
            // shared faces between layers produce duplicate or collinear points that Simplify
            // removes.
            for (int k = 0; k < nOrd; k++)
            {
                ring.Add(To2d(eL[k]));
                ring.Add(To2d(eR[k]));
            }
            // sL[0] is skipped on the way back because it already opens the ring, and the polyline
            // closes back to it.
            for (int k = nOrd - 1; k >= 0; k--)
            {
                ring.Add(To2d(sR[k]));
                if (k > 0) ring.Add(To2d(sL[k]));
            }

            // Removes duplicates and collinear points from the ring and can leave it with fewer
            // than 3 vertices.
            var profileCoords = Simplify(ring);
            // Fewer than 3 distinct points cannot enclose an area, so the layered path gives up.
            if (profileCoords.Count < 3) return null;

            var poly = new Polyline(profileCoords.Count);
            for (int k = 0; k < profileCoords.Count; k++)
                poly.AddVertexAt(k, profileCoords[k], 0.0, 0.0, 0.0);
            poly.Closed = true;
            return poly;
        }

        /// <summary>
        /// Triangoli di testata (terne di punti da StartFillPoly/EndFillPoly): chiusura tra
        /// segmenti adiacenti. Degeneri (collineari) saltati. Polilinee solo in memoria.
        /// </summary>
        private static List<Polyline> BuildFillPolylines(WallModel model)
        {
            var list = new List<Polyline>();
            // A missing model or topology yields an empty list, not null, so callers can always
            // iterate and dispose it.
            if (model?.Topology == null) return list;
            AddFill(list, model.Topology.StartFillPoly);
            AddFill(list, model.Topology.EndFillPoly);
            return list;
        }

        private static void AddFill(List<Polyline> list, List<Point3d>? tris)
        {
            if (tris == null) return;
            // Points are read in groups of three, and a trailing one or two points that do not
            // complete a triangle are ignored.
            for (int t = 0; t + 2 < tris.Count; t += 3)
            {
                var a = To2d(tris[t]); var b = To2d(tris[t + 1]); var c = To2d(tris[t + 2]);
                // The cross product is twice the triangle's area; below 2e-9 the three points are
                // treated as collinear and skipped.
                if (Math.Abs((b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X)) < 2e-9)
                    continue;
                var poly = new Polyline(3);
                poly.AddVertexAt(0, a, 0.0, 0.0, 0.0);
                poly.AddVertexAt(1, b, 0.0, 0.0, 0.0);
                poly.AddVertexAt(2, c, 0.0, 0.0, 0.0);
                poly.Closed = true;
                list.Add(poly);
            }
        }

        private static void EndPoints(Point3d axisStart, Point3d axisPt, Vector3d axisDir, Vector3d normal,
                                      double offL, double offR, Point3d? pivot, Vector3d? dir,
                                      out Point3d pL, out Point3d pR)
        {
            // The default is square ends: both points lie on the normal through axisPt, at
            // distances offL and offR.
            pL = axisPt + normal * offL; pR = axisPt + normal * offR;
            // A slice needs both a pivot and a direction; with only one of them the square ends
            // are kept.
            if (!pivot.HasValue || !dir.HasValue) return;
            var axL = axisStart + normal * offL; var axR = axisStart + normal * offR;
            var iL = IntersectInfinite(axL, axisDir, pivot.Value, dir.Value);
            var iR = IntersectInfinite(axR, axisDir, pivot.Value, dir.Value);
            // Each face line runs parallel to the axis through the offset start point and is cut
            // by the slice line; a face parallel to the slice keeps its square point.
            if (iL.HasValue) pL = iL.Value; if (iR.HasValue) pR = iR.Value;
        }

        /// <summary>
        /// Projection onto the unit axis direction, so the value is the distance from axisStart
        /// measured along the axis.
        /// </summary>
        private static double Station(Point3d axisStart, Vector3d axisDir, Point3d p) => (p - axisStart).DotProduct(axisDir);

        private static List<Point2d> Simplify(List<Point2d> pts)
        {
            var list = new List<Point2d>(pts.Count);
            foreach (var p in pts)
            {
                // Consecutive points closer than MERGE_TOL collapse to the first one kept.
                if (list.Count == 0 || list[list.Count - 1].GetDistanceTo(p) > MERGE_TOL) list.Add(p);
            }
            while (list.Count > 1 && list[0].GetDistanceTo(list[list.Count - 1]) <= MERGE_TOL) list.RemoveAt(list.Count - 1);
            // Removes one near-collinear vertex at a time and restarts the scan, because each
            // removal changes its neighbours' lines; it stops at 3 vertices so a triangle
            // survives.
            bool changed = true;
            while (changed && list.Count > 3)
            {
                changed = false;
                for (int i = 0; i < list.Count; i++)
                {
                    // The indices wrap around, so the first and last vertices are also tested
                    // against their ring neighbours.
                    var prev = list[(i - 1 + list.Count) % list.Count];
                    var cur = list[i];
                    var next = list[(i + 1) % list.Count];
                    if (DistanceToLine(cur, prev, next) <= MERGE_TOL)
                    {
                        list.RemoveAt(i);
                        changed = true;
                        break;
                    }
                }
            }
            return list;
        }

        private static double DistanceToLine(Point2d q, Point2d p, Point2d r)
        {
            double dx = r.X - p.X, dy = r.Y - p.Y;
            double norm = Math.Sqrt(dx * dx + dy * dy);
            // When p and r coincide the line is undefined, so the distance to that point is used
            // instead.
            if (norm < 1e-12) return q.GetDistanceTo(p);
            // Cross product divided by the base length gives the perpendicular distance, for
            // example q=(1,1), p=(0,0), r=(2,0) gives |2·1−0|/2 = 1.
            return Math.Abs(dx * (q.Y - p.Y) - dy * (q.X - p.X)) / norm;
        }
        private static Polyline? ComputeLineProfileCore(Curve curve, WallModel model, double distL, double distR)
        {
            Point3d axisStart = curve.StartPoint;
            Point3d axisEnd = curve.EndPoint;

            Vector3d axisDir = axisEnd - axisStart;
            if (axisDir.Length < TOLL) return null;
            axisDir = axisDir.GetNormal();
            
            Vector3d normal = new Vector3d(-axisDir.Y, axisDir.X, 0);
            Point3d pL1 = axisStart + normal * distL;
            Point3d pR1 = axisStart + normal * distR;

            // Only the lowest-keyed layer's topology is used, since this path draws a single
            // strip.
            var topo = model.Topology.Layers != null && model.Topology.Layers.Count > 0
                      ? model.Topology.Layers.OrderBy(kv => kv.Key).First().Value
                      : null;
            // Missing slices default to lines through the chord ends along the normal, which gives
            // a plain rectangle.
            Point3d pivotT1 = topo?.StartSlicePivot ?? axisStart;
            Vector3d dirT1 = topo?.StartSliceDir ?? normal;
            Point3d pivotT2 = topo?.EndSlicePivot ?? axisEnd;
            Vector3d dirT2 = topo?.EndSliceDir ?? normal;
            var startL = IntersectInfinite(pL1, axisDir, pivotT1, dirT1);
            var endL = IntersectInfinite(pL1, axisDir, pivotT2, dirT2);
            var startR = IntersectInfinite(pR1, axisDir, pivotT1, dirT1);
            var endR = IntersectInfinite(pR1, axisDir, pivotT2, dirT2);

            // If any face runs parallel to a slice line, no quadrilateral can be formed, so the
            // result is null.
            if (!startL.HasValue || !endL.HasValue || !startR.HasValue || !endR.HasValue)
                return null;

            // Vertex order goes out along the left face and back along the right, giving a
            // non-self-intersecting quad.
            var poly = new Polyline(4);
            poly.AddVertexAt(0, To2d(startL.Value), 0.0, 0.0, 0.0);
            poly.AddVertexAt(1, To2d(endL.Value), 0.0, 0.0, 0.0);
            poly.AddVertexAt(2, To2d(endR.Value), 0.0, 0.0, 0.0);
            poly.AddVertexAt(3, To2d(startR.Value), 0.0, 0.0, 0.0);
            poly.Closed = true;
            return poly;
        }

        private static Point3d? IntersectInfinite(Point3d p1, Vector3d d1, Point3d p2, Vector3d d2)
        {
            // This is the 2D cross product of the directions; since d2 need not be unit length,
            // the TOLL test depends on both vectors' magnitudes.
            double denom = d1.X * d2.Y - d1.Y * d2.X;
            if (Math.Abs(denom) < TOLL) return null;
            // Solving p1 + t·d1 = p2 + s·d2: for p1=(0,1), d1=(1,0), p2=(5,0), d2=(0,1), denom is
            // 1 and t is 5, giving (5,1).
            double t = ((p2.X - p1.X) * d2.Y - (p2.Y - p1.Y) * d2.X) / denom;
            return p1 + d1 * t;
        }

        /// <summary>
        /// Z is dropped because the footprint is a plan polyline; any elevation is lost here.
        /// </summary>
        private static Point2d To2d(Point3d p) => new Point2d(p.X, p.Y);
    }
}
