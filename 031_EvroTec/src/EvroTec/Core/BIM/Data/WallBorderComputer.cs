/*
 * Builds the plan geometry of each layer of a wall from its axis curve in two forms.
 * ComputeWallSegments returns coloured edge segments, and ComputeWallFootprints returns closed
 * polylines with optional holes. Both get each layer's signed left and right distances from
 * BimGeomUtils.ComputeLayerOffsets and the layer's start and end slice pivot and direction from
 * the model topology. Each offset side is clipped where it crosses those slice lines, and a Line
 * axis is handled apart from every other curve type. The segment path adds end caps depending on
 * the join state. The footprint path closes the outline itself, snaps it to a grid and orients it
 * counter-clockwise. The caller owns the returned polylines and releases them through
 * FootprintResult.Dispose.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Core.BIM.Data {
    public static class WallBorderComputer {
        /// <summary>
        /// Shared tolerance, used both as a length (degenerate axes, short chords, caps) and as a
        /// curve-parameter span (empty trimmed ranges).
        /// </summary>
        private const double TOLL = 0.001;
        /// <summary>
        /// Tessellation density per unit of curve parameter. For an Arc the parameter is the angle
        /// in radians, so a quarter arc (span 1.5708) gives ceil(18.85) = 19 chords.
        /// </summary>
        private const int ARC_SEGS_PER_RADIAN = 12;

        /// <summary>
        /// Unità di snap della footprint (~= 1 micron): elimina il drift floating-point
        /// delle intersezioni e allinea i vertici delle facce adiacenti a una griglia
        /// comune.
        /// </summary>
        public const double FOOTPRINT_SNAP_GRID = 1e-6;
        /// <summary>
        /// Footprints whose absolute signed area falls below this are rejected as "area nulla".
        /// </summary>
        private const double FP_MIN_AREA = 1e-9;
        /// <summary>
        /// Bulges below this magnitude are treated as straight segments by the area and
        /// vertex-count checks.
        /// </summary>
        private const double FP_BULGE_ZERO = 1e-12;
        /// <summary>
        /// Distance within which a split piece's end points must match the requested trim points
        /// before FpTrim accepts that piece.
        /// </summary>
        private const double FP_PIECE_MATCH_TOL = 0.0001;
        /// <summary>
        /// FpTrim rejects an arc trim whose sweep reaches this value, because a new Arc cannot
        /// represent it.
        /// </summary>
        private const double FP_RING_SWEEP = 6.282185307179586;

        /// <summary>
        /// One straight edge of the wall drawing in world coordinates, with the colour index of the
        /// layer it belongs to.
        /// </summary>
        public struct Segment {
            public Point3d Start;
            public Point3d End;
            public int ColorIndex;

            public Segment(Point3d s, Point3d e, int colorIdx) {
                Start = s;
                End = e;
                ColorIndex = colorIdx;
            }
        }

        #region PUBLIC API (spigoli in world space)

        /// <summary>
        /// When curve is a Line, each layer goes through the exact straight-border path; any other
        /// curve is offset and tessellated into chords. Segments of all layers are appended to one
        /// list in layer order.
        /// </summary>
        public static List<Segment> ComputeWallSegments(Curve curve, EvroTec.Core.BIM.Model.WallModel model, EvroTec.Core.Styles.WallStyle style, List<EvroTec.Core.BIM.Model.WallGap> extraL = null, List<EvroTec.Core.BIM.Model.WallGap> extraR = null) {
            var result = new List<Segment>();
            // A null or empty style yields an empty list rather than an error. Null curve or model
            // are not checked here.
            if (style == null || style.Layers.Count == 0)
                return result;

            // offsets is indexed in parallel with style.Layers. DistL and DistR are the signed
            // distances of the layer's two faces from the axis, measured along the axis's left
            // normal.
            var offsets = EvroTec.Core.BIM.Geometry.BimGeomUtils.ComputeLayerOffsets(style.Layers, model.Params.JustificationOffset, model.Params.FlipNormal);

            for (int i = 0; i < style.Layers.Count; i++) {
                // A layer index that has no entry in the topology falls back to a freshly
                // constructed topology.
                var topo = model.Topology.Layers.ContainsKey(i) ? model.Topology.Layers[i] : new EvroTec.Core.BIM.Model.WallLayerTopology();

                int colorIdx = GetLayerColor(style.Layers[i], style.ColorIndex);

                if (curve is Line line) {
                    ComputeLineBorder(line, topo, offsets[i].DistL, offsets[i].DistR, colorIdx, result);
                } else {
                    ComputeSlicedCurveBorder(curve, topo, offsets[i].DistL, offsets[i].DistR, colorIdx, result);
                }
            }

            return result;
        }

        /// <summary>
        /// Draws one layer of a straight wall. Each face is the axis line shifted by distL or
        /// distR, clipped where it meets the start and end slice lines. A face is kept only if it
        /// still runs in the axis direction, and caps are added on unjoined ends.
        /// </summary>
        private static void ComputeLineBorder(Line line, EvroTec.Core.BIM.Model.WallLayerTopology topo, double distL, double distR, int colorIdx, List<Segment> result) {
            Point3d spine_start = line.StartPoint;
            Point3d spine_end = line.EndPoint;

            Vector3d axisDir = spine_end - spine_start;
            // An axis shorter than TOLL has no usable direction, so the layer produces nothing.
            if (axisDir.Length < TOLL)
                return;

            axisDir = axisDir.GetNormal();
            // Left normal of the axis, the axis direction rotated 90 degrees counter-clockwise in
            // XY. For an axis from (0,0) to (10,0) it is (0,1).
            Vector3d perp = new Vector3d(-axisDir.Y, axisDir.X, 0);

            // Only a start point is needed per face: the face is treated as an infinite line
            // through it along axisDir, so the same point serves both the start and the end
            // intersection.
            Point3d rawL_start = spine_start + perp * distL;
            Point3d rawR_start = spine_start + perp * distR;

            Point3d finalL_start, finalL_end, finalR_start, finalR_end;
            Vector3d dirIn_start, dirIn_end;

            // Without slice data, each end is cut square: the slice line passes through the spine
            // end point along the perpendicular.
            Point3d pivotIn_start = topo.StartSlicePivot ?? spine_start;
            dirIn_start = topo.StartSliceDir ?? perp;

            Point3d pivotIn_end = topo.EndSlicePivot ?? spine_end;
            dirIn_end = topo.EndSliceDir ?? perp;

            // Left Border: Intersect InFace with the new face
            var ixL_start = IntersectInfinite(rawL_start, axisDir, pivotIn_start, dirIn_start);
            // Worked case: axis (0,0)-(10,0), distL 0.15, no topology. The left face through
            // (0,0.15) meets the end slice through (10,0) along (0,1) at (10,0.15).
            var ixL_end = IntersectInfinite(rawL_start, axisDir, pivotIn_end, dirIn_end);

            // Right Border: Intersect InFace with the new face
            var ixR_start = IntersectInfinite(rawR_start, axisDir, pivotIn_start, dirIn_start);
            var ixR_end = IntersectInfinite(rawR_start, axisDir, pivotIn_end, dirIn_end);

            // A slice line parallel to the face gives no intersection, so the face end falls back
            // to the square offset of the spine end.
            finalL_start = ixL_start ?? (spine_start + perp * distL);
            finalL_end = ixL_end ?? (spine_end + perp * distL);


            finalR_start = ixR_start ?? (spine_start + perp * distR);
            finalR_end = ixR_end ?? (spine_end + perp * distR);

            // Left Border Face
            Vector3d actualDirL = finalL_end - finalL_start;
            // A face that is too short, or whose ends have crossed so it points against the axis,
            // is dropped. This happens when both slice lines cut past each other on that side.
            if (actualDirL.Length > TOLL) {
                // A negative dot product means the start and end slices crossed on this face, so
                // drawing it would produce an inverted edge.
                if (actualDirL.GetNormal().DotProduct(axisDir) > 0.0) {
                    result.Add(new Segment(finalL_start, finalL_end, colorIdx));
                }
            }

            // Right Border Face
            Vector3d actualDirR = finalR_end - finalR_start;
            if (actualDirR.Length > TOLL) {
                if (actualDirR.GetNormal().DotProduct(axisDir) > 0.0) {
                    result.Add(new Segment(finalR_start, finalR_end, colorIdx));
                }
            }

            // Add End Caps Independently
            bool addCap0 = IsUnjoined(topo.StartJoinState);
            // Caps are drawn only when the join state is one of the unjoined states. A real join
            // leaves the end open for the neighbouring wall's geometry.
            bool addCap1 = IsUnjoined(topo.EndJoinState);

            // The cap joins the two clipped face ends even when one of the faces was dropped
            // above.
            if (addCap0 && finalL_start.DistanceTo(finalR_start) > TOLL)
                result.Add(new Segment(finalL_start, finalR_start, colorIdx));

            if (addCap1 && finalL_end.DistanceTo(finalR_end) > TOLL)
                result.Add(new Segment(finalL_end, finalR_end, colorIdx));
        }

        /// <summary>
        /// Null, empty and the listed state strings count as unjoined. Any other state, including
        /// strings not listed, counts as joined and suppresses the cap.
        /// </summary>
        private static bool IsUnjoined(string state) {
            return string.IsNullOrEmpty(state) || state == "Pending" || state == "None" || state == "TrimCollinear" || state == "MasterTrimCollinear" || state == "MiterClosed";
        }

        /// <summary>
        /// Intersects two infinite lines in XY and returns the point on the first line. Z of the
        /// result comes from p1 and d1.
        /// </summary>
        private static Point3d? IntersectInfinite(Point3d p1, Vector3d d1, Point3d p2, Vector3d d2) {
            // 2D cross product of the directions. For unit vectors it is the sine of the angle
            // between them, so lines closer to parallel than this tolerance return null.
            double det = d1.X * d2.Y - d1.Y * d2.X;
            if (Math.Abs(det) < TOLL)
                return null;

            double dx = p2.X - p1.X;
            double dy = p2.Y - p1.Y;
            // Solves p1 + d1*t = p2 + d2*s for t by Cramer's rule.
            double t = (dx * d2.Y - dy * d2.X) / det;
            return p1 + d1 * t;
        }

        /// <summary>
        /// Curved-axis counterpart of ComputeLineBorder. Each face is tessellated separately, and
        /// caps are computed from tangent-offset points at the axis ends.
        /// </summary>
        private static void ComputeSlicedCurveBorder(Curve axis, EvroTec.Core.BIM.Model.WallLayerTopology topo, double distL, double distR,
                                      int colorIdx, List<Segment> result) {
            // The left face is emitted before the right face, then the caps follow.
            ProcessCurveSide(axis, topo, distL, true, colorIdx, result);
            ProcessCurveSide(axis, topo, distR, false, colorIdx, result);

            bool addCap0 = IsUnjoined(topo.StartJoinState);
            bool addCap1 = IsUnjoined(topo.EndJoinState);

            if (addCap0) ComputeCurveCap(axis, topo, distL, distR, true, colorIdx, result);
            if (addCap1) ComputeCurveCap(axis, topo, distL, distR, false, colorIdx, result);
        }

        /// <summary>
        /// Emits one face of a curved wall. A distance within TOLL slices the axis itself;
        /// otherwise every curve returned by GetOffsetCurves is sliced and tessellated.
        /// </summary>
        private static void ProcessCurveSide(Curve axis, EvroTec.Core.BIM.Model.WallLayerTopology topo, double dist, bool isLeft, int colorIdx, List<Segment> result) {
            if (Math.Abs(dist) < TOLL) {
                ExtractSlicedCurve(axis, topo, colorIdx, result);
                return;
            }

            DBObjectCollection offsetObjs = null;
            try {
                // GetOffsetCurves can return several curves or throw. Any exception is swallowed
                // by the empty catch, so that face simply contributes no segments.
                offsetObjs = axis.GetOffsetCurves(dist);
                if (offsetObjs != null && offsetObjs.Count > 0) {
                    foreach (DBObject obj in offsetObjs) {
                        if (obj is Curve offCurve) {
                            ExtractSlicedCurve(offCurve, topo, colorIdx, result);
                        }
                        // Each offset object is disposed right after use. The finally block checks
                        // IsDisposed, so objects are not disposed twice when the loop completes.
                        obj.Dispose();
                    }
                }
            } catch { }
            finally {
                // Also releases the offset objects when an exception interrupts the loop.
                if (offsetObjs != null) {
                    foreach (DBObject obj in offsetObjs) {
                        if (!obj.IsDisposed)
                            obj.Dispose();
                    }
                    offsetObjs.Dispose();
                }
            }
        }

        /// <summary>
        /// Clips a curve to the slice lines by parameter, then appends it as straight chords of at
        /// most 180 pieces.
        /// </summary>
        private static void ExtractSlicedCurve(Curve offCurve, EvroTec.Core.BIM.Model.WallLayerTopology topo, int colorIdx, List<Segment> result) {
            double startParam = offCurve.StartParam;
            double endParam = offCurve.EndParam;

            // A slice applies only when both pivot and direction are set. Otherwise the curve's
            // own start or end parameter is kept.
            if (topo.StartSlicePivot.HasValue && topo.StartSliceDir.HasValue) {
                var ix = IntersectCurveWithInfiniteLine(offCurve, topo.StartSlicePivot.Value, topo.StartSliceDir.Value);
                if (ix.HasValue) startParam = ix.Value;
            }

            if (topo.EndSlicePivot.HasValue && topo.EndSliceDir.HasValue) {
                var ix = IntersectCurveWithInfiniteLine(offCurve, topo.EndSlicePivot.Value, topo.EndSliceDir.Value);
                if (ix.HasValue) endParam = ix.Value;
            }

            // Slice lines can hit the curve in reverse order, so the range is reordered before
            // tessellating.
            if (startParam > endParam) { var tmp = startParam; startParam = endParam; endParam = tmp; }
            // A range below TOLL in parameter units is treated as empty.
            if (endParam - startParam < TOLL) return;

            // Chord count scales with the parameter span and is clamped to the range 1 through
            // 180.
            int segs = Math.Max(1, (int)Math.Ceiling(Math.Abs(endParam - startParam) * ARC_SEGS_PER_RADIAN));
            segs = Math.Min(segs, 180);

            double step = (endParam - startParam) / segs;
            Point3d prev = offCurve.GetPointAtParameter(startParam);
            for (int i = 1; i <= segs; i++) {
                // Math.Min keeps the last sample exactly at endParam despite floating-point
                // accumulation of step.
                Point3d next = offCurve.GetPointAtParameter(Math.Min(startParam + step * i, endParam));
                // Chords shorter than TOLL are not emitted, but prev still moves on, so the next
                // chord starts from the skipped point.
                if (prev.DistanceTo(next) > TOLL)
                    result.Add(new Segment(prev, next, colorIdx));
                // Each chord starts where the previous one ended, so kept chords share end points.
                prev = next;
            }
        }

        /// <summary>
        /// Returns the curve parameter of the first point where the curve meets the line through
        /// planePivot along planeDir, or null if they do not meet.
        /// </summary>
        private static double? IntersectCurveWithInfiniteLine(Curve curve, Point3d planePivot, Vector3d planeDir) {
            // A 20000-unit line for a unit planeDir. With Intersect.ExtendBoth both entities are
            // treated as unbounded anyway, so the length mainly gives IntersectWith a concrete
            // entity.
            using (var bigLine = new Line(planePivot - planeDir * 10000, planePivot + planeDir * 10000)) {
                var ptsIn = new Point3dCollection();
                // ExtendBoth also extends the curve, so a hit beyond its ends is reported. That
                // point is then converted by GetParamVirtualEx, not by the curve's own
                // GetParameterAtPoint.
                curve.IntersectWith(bigLine, Intersect.ExtendBoth, ptsIn, IntPtr.Zero, IntPtr.Zero);
                // Only the first reported intersection is used. When the slice line crosses the
                // curve more than once, the choice depends on the order IntersectWith reports
                // them.
                if (ptsIn.Count > 0) {
                    return EvroTec.Core.BIM.Geometry.BimGeomUtils.GetParamVirtualEx(curve, ptsIn[0]);
                }
            }
            return null;
        }

        /// <summary>
        /// Builds one end cap of a curved wall layer. The two face points at the axis end are
        /// projected along the end tangent onto the slice line, or taken as plain offsets when no
        /// slice is set or it is parallel.
        /// </summary>
        private static void ComputeCurveCap(Curve axis, EvroTec.Core.BIM.Model.WallLayerTopology topo, double distL, double distR,
                                  bool isStart, int colorIdx, List<Segment> result) {
            double param = isStart ? axis.StartParam : axis.EndParam;

            // The signs are flipped because GetOffsetPoint offsets along the tangent's left
            // normal. A positive distance passed in therefore lands on the tangent's right side.
            distL = -distL;
            distR = -distR;

            Point3d p0, p1;
            // Start and end caps use their own pivot and direction. Slice data is used only if
            // both values are set for that end.
            if (isStart && topo.StartSlicePivot.HasValue && topo.StartSliceDir.HasValue) {
                p0 = IntersectInfinite(GetOffsetPoint(axis, distL, param), GetTangent(axis, param), topo.StartSlicePivot.Value, topo.StartSliceDir.Value)
                      ?? GetOffsetPoint(axis, distL, param);
                p1 = IntersectInfinite(GetOffsetPoint(axis, distR, param), GetTangent(axis, param), topo.StartSlicePivot.Value, topo.StartSliceDir.Value)
                      ?? GetOffsetPoint(axis, distR, param);
            } else if (!isStart && topo.EndSlicePivot.HasValue && topo.EndSliceDir.HasValue) {
                p0 = IntersectInfinite(GetOffsetPoint(axis, distL, param), GetTangent(axis, param), topo.EndSlicePivot.Value, topo.EndSliceDir.Value)
                      ?? GetOffsetPoint(axis, distL, param);
                p1 = IntersectInfinite(GetOffsetPoint(axis, distR, param), GetTangent(axis, param), topo.EndSlicePivot.Value, topo.EndSliceDir.Value)
                      ?? GetOffsetPoint(axis, distR, param);
            } else {
                p0 = GetOffsetPoint(axis, distL, param);
                p1 = GetOffsetPoint(axis, distR, param);
            }

            // Faces closer than TOLL at this end produce no cap.
            if (p0.DistanceTo(p1) > TOLL)
                result.Add(new Segment(p0, p1, colorIdx));
        }

        /// <summary>
        /// Unit tangent at param. Any exception, such as one raised while normalising a zero
        /// derivative, yields the world X axis instead.
        /// </summary>
        private static Vector3d GetTangent(Curve c, double param) {
            try {
                Vector3d d = c.GetFirstDerivative(param);
                return d.GetNormal();
            } catch {
                // With the X-axis fallback, the offset in GetOffsetPoint goes along world Y.
                return Vector3d.XAxis;
            }
        }

        /// <summary>
        /// Point at param shifted by dist along the left normal of the tangent. A positive dist
        /// moves left when looking along the curve.
        /// </summary>
        private static Point3d GetOffsetPoint(Curve c, double dist, double param) {
            // Points come from BimGeomUtils.GetPointVirtual rather than Curve.GetPointAtParameter.
            Point3d pt = EvroTec.Core.BIM.Geometry.BimGeomUtils.GetPointVirtual(c, param);
            if (Math.Abs(dist) < TOLL)
                return pt;

            Vector3d d = GetTangent(c, param);
            // The tangent is flattened to XY before normalising, so offsets stay in the plan
            // plane.
            return pt + new Vector3d(-d.Y, d.X, 0).GetNormal() * dist;
        }

        #endregion

        #region FOOTPRINT PUBLIC API (2D XY)

        /// <summary>
        /// Footprint di ogni strato del muro: poligoni chiusi 2D (coordinate world)
        /// ricavati con la stessa regola dei contorni di ComputeWallSegments
        /// (stesso pivot e direzione di taglio). Spine chiuse e anelli producono
        /// anche un buco interno in Holes.
        /// Strato degenere/input non valido: niente in Outlines, motivo in
        /// Issues.
        /// </summary>
        public static FootprintResult ComputeWallFootprints(Curve curve, EvroTec.Core.BIM.Model.WallModel model, EvroTec.Core.Styles.WallStyle style) {
            // The result is returned even when it is empty, with reasons collected as strings in
            // Issues.
            var res = new FootprintResult();
            if (curve == null || model == null || style == null || style.Layers.Count == 0) {
                res.Issues.Add("input nullo o stile senza strati");
                return res;
            }

            // Same per-layer offsets as ComputeWallSegments, so footprints and border segments
            // line up.
            var offsets = EvroTec.Core.BIM.Geometry.BimGeomUtils.ComputeLayerOffsets(style.Layers, model.Params.JustificationOffset, model.Params.FlipNormal);

            for (int i = 0; i < style.Layers.Count; i++) {
                var topo = model.Topology.Layers.ContainsKey(i) ? model.Topology.Layers[i] : new EvroTec.Core.BIM.Model.WallLayerTopology();
                // Faces closer than TOLL, for example distL 0.10 and distR 0.1005, mean a layer of
                // zero thickness, which is reported and skipped.
                double distL = offsets[i].DistL, distR = offsets[i].DistR;
                if (Math.Abs(distL - distR) < TOLL) {
                    res.Issues.Add($"strato {i}: spessore nullo");
                    continue;
                }

                string why;
                // hole stays null for straight walls and open non-ring curves.
                Polyline hole = null;
                Polyline outline;
                if (curve is Line ln)
                    outline = FpBuildLine(ln, topo, distL, distR, out why);
                else
                    outline = FpBuildCurve(curve, topo, distL, distR, out hole, out why);
                // Failed layers add nothing to Outlines, Holes or LayerIndices, so these three
                // lists stay index-aligned over the successful layers only.
                if (outline == null) {
                    res.Issues.Add($"strato {i}: {why}");
                    continue;
                }
                res.Outlines.Add(outline);
                // Holes receives an entry for every outline, null when there is no hole, to keep
                // the lists parallel.
                res.Holes.Add(hole);
                res.LayerIndices.Add(i);
            }
            return res;
        }

        /// <summary>
        /// Footprint of a straight layer. The face clipping and anti-inversion test match
        /// ComputeLineBorder, but the four clipped corners become one closed quadrilateral instead
        /// of separate edges.
        /// </summary>
        private static Polyline FpBuildLine(Line line, EvroTec.Core.BIM.Model.WallLayerTopology topo, double distL, double distR, out string why) {
            why = null;
            Point3d spine_start = line.StartPoint;
            Point3d spine_end = line.EndPoint;

            Vector3d axisDir = spine_end - spine_start;
            // A zero-length axis fails with a reason instead of producing an empty list.
            if (axisDir.Length < TOLL) { why = "linea degenere"; return null; }
            axisDir = axisDir.GetNormal();
            Vector3d perp = new Vector3d(-axisDir.Y, axisDir.X, 0);

            Point3d rawL_start = spine_start + perp * distL;
            Point3d rawR_start = spine_start + perp * distR;

            Point3d pivotIn_start = topo.StartSlicePivot ?? spine_start;
            Vector3d dirIn_start = topo.StartSliceDir ?? perp;
            Point3d pivotIn_end = topo.EndSlicePivot ?? spine_end;
            Vector3d dirIn_end = topo.EndSliceDir ?? perp;

            var ixL_start = IntersectInfinite(rawL_start, axisDir, pivotIn_start, dirIn_start);
            var ixL_end = IntersectInfinite(rawL_start, axisDir, pivotIn_end, dirIn_end);
            var ixR_start = IntersectInfinite(rawR_start, axisDir, pivotIn_start, dirIn_start);
            var ixR_end = IntersectInfinite(rawR_start, axisDir, pivotIn_end, dirIn_end);

            Point3d finalL_start = ixL_start ?? (spine_start + perp * distL);
            Point3d finalL_end = ixL_end ?? (spine_end + perp * distL);
            Point3d finalR_start = ixR_start ?? (spine_start + perp * distR);
            Point3d finalR_end = ixR_end ?? (spine_end + perp * distR);

            Vector3d lSide = finalL_end - finalL_start;
            Vector3d rSide = finalR_end - finalR_start;
            // Both faces must survive the length and direction test. Otherwise a slice has cut
            // through the whole layer and no footprint is built.
            bool lOk = lSide.Length > TOLL && lSide.GetNormal().DotProduct(axisDir) > 0.0;
            bool rOk = rSide.Length > TOLL && rSide.GetNormal().DotProduct(axisDir) > 0.0;
            if (!lOk || !rOk) {
                why = "taglio ingoia il muro (anti-inversione)";
                return null;
            }
            // Corners go left start, left end, right end, right start, so the closing edges are
            // the end caps. FpBuildPolyline fixes the orientation afterwards.
            var path = new List<FpVertex> {
                new FpVertex(new Point2d(finalL_start.X, finalL_start.Y), 0),
                new FpVertex(new Point2d(finalL_end.X, finalL_end.Y), 0),
                new FpVertex(new Point2d(finalR_end.X, finalR_end.Y), 0),
                new FpVertex(new Point2d(finalR_start.X, finalR_start.Y), 0)
            };
            return FpBuildPolyline(path, out why);
        }

        /// <summary>
        /// Footprint of a curved layer. A closed axis goes to FpBuildClosedSpine. Otherwise both
        /// faces are offset and trimmed, then joined into one closed path or, if both faces are
        /// full rings, into an outline and a hole.
        /// </summary>
        private static Polyline FpBuildCurve(Curve axis, EvroTec.Core.BIM.Model.WallLayerTopology topo, double distL, double distR, out Polyline hole, out string why) {
            why = null;
            hole = null;
            if (axis.Closed)
                return FpBuildClosedSpine(axis, distL, distR, out hole, out why);

            Curve sideL = null;
            Curve sideR = null;
            try {
                // FpTrimmedSide returns a new curve owned here. The finally block disposes it even
                // on early returns.
                sideL = FpTrimmedSide(axis, topo, distL, out why);
                if (sideL == null) return null;
                sideR = FpTrimmedSide(axis, topo, distR, out why);
                if (sideR == null) return null;

                // Entrambi i lati chiusi su se stessi (anello): coppia di contorni
                // concentrici invece di un unico profilo chiuso col lato interno reversato.
                if (FpIsRing(sideL) && FpIsRing(sideR))
                    return FpBuildRingPair(FpCurveVertices(sideL), FpCurveVertices(sideR), out hole, out why);

                // The left face is traversed forward and the right face backward, so the path goes
                // around the layer. The implicit closing edge and the jump between faces form the
                // end edges.
                var path = FpCurveVertices(sideL);
                // FpReverseOpen negates bulges so that arcs keep their shape when traversed
                // backward.
                path.AddRange(FpReverseOpen(FpCurveVertices(sideR)));
                return FpBuildPolyline(path, out why);
            } finally {
                if (sideL != null && !sideL.IsDisposed) sideL.Dispose();
                if (sideR != null && !sideR.IsDisposed) sideR.Dispose();
            }
        }

        /// <summary>Curva con estremi coincidenti ma punto medio distinto: anello completo.</summary>
        private static bool FpIsRing(Curve c) {
            // End points more than TOLL apart mean an open curve.
            if (c.StartPoint.DistanceTo(c.EndPoint) >= TOLL) return false;
            var mid = c.GetPointAtParameter((c.StartParam + c.EndParam) / 2.0);
            // The midpoint test rejects a curve that has collapsed to a point, whose ends also
            // coincide.
            return mid.DistanceTo(c.StartPoint) > 0.01;
        }

        /// <summary>Anello: coppia di contorni concentrici (buco interno + corpo esterno).
        /// Il contorno con area maggiore diventa il corpo, l'altro il buco.</summary>
        private static Polyline FpBuildRingPair(List<FpVertex> a, List<FpVertex> b, out Polyline hole, out string why) {
            // FpBuildPolyline is applied to both vertex lists, so both contours are snapped and
            // counter-clockwise before their areas are compared.
            hole = null;
            var outer = FpBuildPolyline(a, out why);
            if (outer == null) { why = "anello: " + why; return null; }
            var inner = FpBuildPolyline(b, out why);
            // If the second contour fails, the first polyline is disposed here because it will not
            // be returned.
            if (inner == null) { outer.Dispose(); why = "anello: " + why; return null; }
            why = null;
            // The names outer and inner only follow argument order. The area comparison decides
            // which contour is the body, so for a spine whose offsets flip sides the roles still
            // come out right.
            if (outer.Area >= inner.Area) {
                hole = inner;
                return outer;
            }
            hole = outer;
            return inner;
        }

        /// <summary>
        /// Spina chiusa: ogni lato dello strato e' l'offset della spina stessa;
        /// i due contorni chiusi formano corpo e buco.
        /// </summary>
        private static Polyline FpBuildClosedSpine(Curve axis, double distL, double distR, out Polyline hole, out string why) {
            // Both offsets must succeed, and the sides are disposed in finally once their vertices
            // are copied out.
            why = null;
            hole = null;
            Curve sideL = null;
            Curve sideR = null;
            try {
                sideL = FpClosedOffset(axis, distL, out why);
                if (sideL == null) return null;
                sideR = FpClosedOffset(axis, distR, out why);
                if (sideR == null) return null;
                // FpClosedVertices keeps the closing bulge of each contour, unlike
                // FpCurveVertices.
                return FpBuildRingPair(FpClosedVertices(sideL), FpClosedVertices(sideR), out hole, out why);
            } finally {
                if (sideL != null && !sideL.IsDisposed) sideL.Dispose();
                if (sideR != null && !sideR.IsDisposed) sideR.Dispose();
            }
        }

        /// <summary>Offset di una spina chiusa: dist=0 -> clone; il risultato deve essere
        /// una curva chiusa singola.</summary>
        private static Curve FpClosedOffset(Curve axis, double dist, out string why) {
            why = null;
            // A zero distance returns a clone so that the caller can always dispose what it gets.
            if (Math.Abs(dist) < TOLL)
                return (Curve)axis.Clone();
            DBObjectCollection offs = null;
            try {
                // Exactly one closed offset curve is required. Offsets that split into several
                // loops or none are reported with their count.
                offs = axis.GetOffsetCurves(dist);
                if (offs == null || offs.Count != 1) {
                    why = $"offset a {dist:F3} della spina chiusa: {(offs == null ? 0 : offs.Count)} curve (atteso 1)";
                    return null;
                }
                if (!(offs[0] is Curve oc) || !oc.Closed) {
                    why = "offset della spina chiusa non e' una curva chiusa";
                    return null;
                }
                // The offset is cloned because every object in the collection is disposed in
                // finally.
                return (Curve)oc.Clone();
            } finally {
                if (offs != null) {
                    foreach (DBObject obj in offs)
                        if (!obj.IsDisposed) obj.Dispose();
                    offs.Dispose();
                }
            }
        }

        /// <summary>Vertici di un contorno chiuso: una traccia per vertice della
        /// polilinea (bulge rispettato); cerchio -> due semicerchi (bulge 1);
        /// altre curve -> raffinamento a 12 tratti per radiante (minimo 8),
        /// passo uguale, senza duplicato alla chiusura.</summary>
        private static List<FpVertex> FpClosedVertices(Curve c) {
            var v = new List<FpVertex>();
            // For a polyline, every vertex bulge is kept, including the last one, which describes
            // the closing segment.
            if (c is Polyline pl) {
                for (int i = 0, n = pl.NumberOfVertices; i < n; i++) {
                    Point3d p = pl.GetPoint3dAt(i);
                    v.Add(new FpVertex(new Point2d(p.X, p.Y), pl.GetBulgeAt(i)));
                }
            } else if (c is Circle ci) {
                // bulge +1 = semicerchio a sinistra rispetto al verso tangente.
                double b = ci.Normal.Z >= 0 ? 1.0 : -1.0;
                // Two antipodal points with bulge 1 or -1 describe the circle as two half circles.
                // FpSignedArea gives pi times the radius squared for them.
                v.Add(new FpVertex(new Point2d(ci.Center.X + ci.Radius, ci.Center.Y), b));
                v.Add(new FpVertex(new Point2d(ci.Center.X - ci.Radius, ci.Center.Y), b));
            } else {
                double sp = c.StartParam, ep = c.EndParam;
                // At least 8 and at most 180 samples. A curve with a parameter span of 2 pi gets
                // ceil(75.4) = 76.
                int segs = Math.Min(180, Math.Max(8, (int)Math.Ceiling(Math.Abs(ep - sp) * ARC_SEGS_PER_RADIAN)));
                // The loop stops before the end parameter, because on a closed curve that point
                // repeats the first sample.
                for (int i = 0; i < segs; i++) {
                    Point3d pt = c.GetPointAtParameter(sp + (ep - sp) * i / segs);
                    v.Add(new FpVertex(new Point2d(pt.X, pt.Y), 0));
                }
            }
            return v;
        }

        /// <summary>Taglio per topologia: offset della spina (clone se dist=0);
        /// params intersecati con StartSlicePivot/EndSlicePivot (stesso pivot di
        /// ComputeWallSegments), poi taglio della curva sui params.</summary>
        private static Curve FpTrimmedSide(Curve axis, EvroTec.Core.BIM.Model.WallLayerTopology topo, double dist, out string why) {
            // On every failure path, why holds the reason and null is returned.
            why = null;
            Curve off = null;
            try {
                // A zero distance uses a clone of the axis so the intermediate curve can be
                // disposed uniformly in finally.
                if (Math.Abs(dist) < TOLL) {
                    off = (Curve)axis.Clone();
                } else {
                    DBObjectCollection offs = null;
                    try {
                        offs = axis.GetOffsetCurves(dist);
                        // An offset that breaks into several curves, or none, cannot be trimmed as
                        // one face and is reported with its count.
                        if (offs == null || offs.Count != 1) {
                            why = $"offset a {dist:F3}: {(offs == null ? 0 : offs.Count)} curve (atteso 1)";
                            return null;
                        }
                        // The offset is cloned because the original objects are disposed in the
                        // inner finally. A non-curve result becomes null and is caught below.
                        off = offs[0].Clone() as Curve;
                    } finally {
                        if (offs != null) {
                            foreach (DBObject obj in offs)
                                if (!obj.IsDisposed) obj.Dispose();
                            offs.Dispose();
                        }
                    }
                }
                if (off == null) { why = "offset non e' una curva"; return null; }
                // Trim parameters come from the same slice pivots as the segment path, so
                // footprint and borders agree.
                if (!FpResolveParams(off, topo, out double sP, out double eP)) {
                    why = "tratto nullo dopo il taglio";
                    return null;
                }
                // FpTrim always returns a new object or null, so disposing off in finally does not
                // affect the result.
                return FpTrim(off, sP, eP, out why);
            } finally {
                if (off != null && !off.IsDisposed) off.Dispose();
            }
        }

        /// <summary>
        /// Same parameter resolution as ExtractSlicedCurve. It returns false when the clipped range
        /// is shorter than TOLL.
        /// </summary>
        private static bool FpResolveParams(Curve offCurve, EvroTec.Core.BIM.Model.WallLayerTopology topo, out double sP, out double eP) {
            sP = offCurve.StartParam;
            eP = offCurve.EndParam;
            if (topo.StartSlicePivot.HasValue && topo.StartSliceDir.HasValue) {
                var ix = IntersectCurveWithInfiniteLine(offCurve, topo.StartSlicePivot.Value, topo.StartSliceDir.Value);
                if (ix.HasValue) sP = ix.Value;
            }
            if (topo.EndSlicePivot.HasValue && topo.EndSliceDir.HasValue) {
                var ix = IntersectCurveWithInfiniteLine(offCurve, topo.EndSlicePivot.Value, topo.EndSliceDir.Value);
                if (ix.HasValue) eP = ix.Value;
            }
            // Reorders the range when the slice lines hit the curve in reverse order.
            if (sP > eP) { double tmp = sP; sP = eP; eP = tmp; }
            return (eP - sP) >= TOLL;
        }

        /// <summary>Taglio sul param: arco -> nuovo arco sugli angoli (sweep
        /// di un giro intero -> why); clone se la copertura e' gia' totale;
        /// altro: split e scelta del pezzo con gli estremi voluti, altrimenti
        /// polilinea campionata fra i due params.</summary>
        private static Curve FpTrim(Curve off, double sP, double eP, out string why) {
            why = null;
            // Arcs are rebuilt rather than split, treating the params as angles. The new arc
            // starts at sP and keeps the same sweep, normalised into the range from 0 to 2 pi.
            if (off is Arc arc) {
                double sweep = eP - sP;
                // A sweep at FP_RING_SWEEP or beyond cannot be expressed as one arc, so the trim
                // fails with a reason.
                if (sweep >= FP_RING_SWEEP) {
                    why = "arco con sweep >= 360 gradi";
                    return null;
                }
                return new Arc(arc.Center, arc.Normal, arc.Radius,
                    FpNormalizeAngle(sP), FpNormalizeAngle(sP + sweep));
            }
            // A range covering the whole curve within TOLL needs no split, and a clone is
            // returned.
            if (sP <= off.StartParam + TOLL && eP >= off.EndParam - TOLL)
                return (Curve)off.Clone();

            // The points at the requested params identify the wanted piece among the split
            // results.
            Point3d wantA = off.GetPointAtParameter(sP);
            Point3d wantB = off.GetPointAtParameter(eP);
            DBObjectCollection parts = null;
            try {
                // Splitting at both params can yield up to three pieces, and some may be missing
                // when a param lies at an end. Any exception falls through to sampling.
                parts = off.GetSplitCurves(new DoubleCollection(new[] { sP, eP }));
                if (parts != null) {
                    foreach (DBObject obj in parts) {
                        if (obj is Curve piece) {
                            Point3d ps = piece.StartPoint;
                            // A piece is accepted only when its start matches wantA and its end
                            // matches wantB, so a reversed piece is not accepted.
                            if (ps.DistanceTo(wantA) < FP_PIECE_MATCH_TOL) {
                                ps = piece.EndPoint;
                                if (ps.DistanceTo(wantB) < FP_PIECE_MATCH_TOL)
                                    return (Curve)piece.Clone();
                            }
                        }
                    }
                }
            } catch { } finally {
                if (parts != null) {
                    foreach (DBObject obj in parts)
                        if (!obj.IsDisposed) obj.Dispose();
                    parts.Dispose();
                }
            }
            // Fallback: an open polyline of straight chords sampled from sP to eP. It has segs + 1
            // vertices with 1 to 180 chords, so arcs in the source lose their bulges.
            int segs = Math.Min(180, Math.Max(1, (int)Math.Ceiling(Math.Abs(eP - sP) * ARC_SEGS_PER_RADIAN)));
            double step = (eP - sP) / segs;
            var pts = new Polyline();
            for (int i = 0; i <= segs; i++) {
                Point3d pt = off.GetPointAtParameter(Math.Min(sP + step * i, eP));
                pts.AddVertexAt(pts.NumberOfVertices, new Point2d(pt.X, pt.Y), 0, 0, 0);
            }
            return pts;
        }

        /// <summary>
        /// Maps an angle into the range from 0 to 2 pi.
        /// </summary>
        private static double FpNormalizeAngle(double a) {
            double tau = 2.0 * Math.PI;
            a %= tau;
            // C# % keeps the sign of the dividend, so -pi/2 stays -1.5708 after the modulo and
            // becomes 4.7124 here.
            if (a < 0) a += tau;
            return a;
        }

        /// <summary>
        /// Converts an open trimmed face into vertices whose bulge describes the segment leaving
        /// each vertex. The last vertex always has bulge 0 because nothing leaves it.
        /// </summary>
        private static List<FpVertex> FpCurveVertices(Curve c) {
            var v = new List<FpVertex>();
            if (c is Arc a) {
                // The bulge is the tangent of a quarter of the included angle, signed by the arc's
                // normal. A quarter arc (pi/2) gives tan(pi/8), about 0.4142.
                double b = Math.Tan(a.TotalAngle / 4.0) * (a.Normal.Z >= 0 ? 1.0 : -1.0);
                v.Add(new FpVertex(new Point2d(a.StartPoint.X, a.StartPoint.Y), b));
                v.Add(new FpVertex(new Point2d(a.EndPoint.X, a.EndPoint.Y), 0));
            } else if (c is Line ln) {
                v.Add(new FpVertex(new Point2d(ln.StartPoint.X, ln.StartPoint.Y), 0));
                v.Add(new FpVertex(new Point2d(ln.EndPoint.X, ln.EndPoint.Y), 0));
            } else if (c is Polyline pl) {
                int n = pl.NumberOfVertices;
                for (int i = 0; i < n; i++) {
                    Point3d p = pl.GetPoint3dAt(i);
                    // The last bulge is zeroed because on an open polyline it would describe a
                    // closing segment that the face does not have.
                    v.Add(new FpVertex(new Point2d(p.X, p.Y), i < n - 1 ? pl.GetBulgeAt(i) : 0));
                }
            } else {
                // Other curve types are sampled with straight chords, both end points included.
                double sp = c.StartParam, ep = c.EndParam;
                int segs = Math.Min(180, Math.Max(1, (int)Math.Ceiling(Math.Abs(ep - sp) * ARC_SEGS_PER_RADIAN)));
                double step = (ep - sp) / segs;
                for (int i = 0; i <= segs; i++) {
                    Point3d p = c.GetPointAtParameter(Math.Min(sp + step * i, ep));
                    v.Add(new FpVertex(new Point2d(p.X, p.Y), 0));
                }
            }
            return v;
        }

        /// <summary>
        /// Reverses an open vertex list. Reversed vertex i is original vertex k, and it takes the
        /// negated bulge of original vertex k-1, the segment now traversed from k to k-1.
        /// </summary>
        private static List<FpVertex> FpReverseOpen(List<FpVertex> v) {
            int n = v.Count;
            var rev = new List<FpVertex>(n);
            for (int i = 0; i < n; i++) {
                int k = n - 1 - i;
                // Example: [A(0.4), B(0)] becomes [B(-0.4), A(0)], and the new last vertex gets 0.
                rev.Add(new FpVertex(v[k].P, i < n - 1 ? -v[n - 2 - i].B : 0));
            }
            return rev;
        }

        /// <summary>
        /// Closed variant of FpReverseOpen: index k-1 wraps around, so the closing segment's bulge
        /// is carried too.
        /// </summary>
        private static List<FpVertex> FpReverseClosed(List<FpVertex> v) {
            int n = v.Count;
            var rev = new List<FpVertex>(n);
            for (int i = 0; i < n; i++) {
                int k = n - 1 - i;
                int prev = (k - 1 + n) % n;
                // Example: [A(a), B(b), C(c)] becomes [C(-b), B(-a), A(-c)]. Each segment keeps
                // its arc with the opposite direction of travel.
                rev.Add(new FpVertex(v[k].P, -v[prev].B));
            }
            return rev;
        }

        /// <summary>Area con segno corretta col segmentino bulge (shoelace + arco).</summary>
        private static double FpSignedArea(List<FpVertex> v) {
            // The vertex list is treated as closed, with the last vertex joined back to the first.
            int n = v.Count;
            double area = 0;
            for (int i = 0; i < n; i++) {
                Point2d p1 = v[i].P, p2 = v[(i + 1) % n].P;
                // Shoelace term, which makes counter-clockwise polygons positive.
                area += p1.X * p2.Y - p2.X * p1.Y;
            }
            area *= 0.5;
            // Adds the circular segment between each bulged edge and its chord. Its sign follows
            // the bulge, so it grows or shrinks the polygon area consistently with AutoCAD bulge
            // direction.
            for (int i = 0; i < n; i++) {
                double b = v[i].B;
                if (Math.Abs(b) < FP_BULGE_ZERO) continue;
                Point2d p1 = v[i].P, p2 = v[(i + 1) % n].P;
                double len2 = (p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y);
                // Included angle of the arc. A bulge of 1 gives pi, a half circle.
                double a = 4.0 * Math.Atan(b);
                double den = Math.Sin(a / 2.0);
                if (Math.Abs(den) < 1e-15) continue;
                // Radius squared from the chord length: the half chord equals r times sin(a/2).
                double r2 = len2 / (4.0 * den * den);
                // Segment area is r squared over two times (a - sin a). For a half circle on a
                // chord of 2R this is pi R squared over two.
                area += 0.5 * r2 * (a - Math.Sin(a));
            }
            return area;
        }

        /// <summary>Snap a griglia fissa + rifusione vertici quasi-coincidenti
        /// (dedup col bulge dell'ULTIMO dei due), chiusura, area con segno
        /// per l'orientamento (antiorario) e polilinea finale.</summary>
        private static Polyline FpBuildPolyline(List<FpVertex> path, out string why) {
            // The input list is not modified. Vertices are copied into clean.
            why = null;
            var clean = new List<FpVertex>();
            foreach (FpVertex fv in path) {
                // Rounding to FOOTPRINT_SNAP_GRID makes points that differ only by floating-point
                // noise identical, so adjacent layer contours share exact coordinates.
                Point2d p = new Point2d(
                    Math.Round(fv.P.X / FOOTPRINT_SNAP_GRID) * FOOTPRINT_SNAP_GRID,
                    Math.Round(fv.P.Y / FOOTPRINT_SNAP_GRID) * FOOTPRINT_SNAP_GRID);
                // After snapping, a point within half a grid step of the previous one is the same
                // position. The earlier vertex's segment has zero length, so the later bulge,
                // which describes the segment actually leaving this position, replaces it.
                if (clean.Count > 0 && p.GetDistanceTo(clean[clean.Count - 1].P) < (FOOTPRINT_SNAP_GRID * 0.5)) {
                    FpVertex last = clean[clean.Count - 1];
                    last.B = fv.B;
                    clean[clean.Count - 1] = last;
                    continue;
                }
                clean.Add(new FpVertex(p, fv.B));
            }
            // Drops a last vertex equal to the first. The polyline is closed explicitly below, and
            // a duplicate would make a zero-length closing edge.
            if (clean.Count > 1 && clean[0].P.GetDistanceTo(clean[clean.Count - 1].P) < (FOOTPRINT_SNAP_GRID * 0.5))
                clean.RemoveAt(clean.Count - 1);
            // Two vertices are accepted only if at least one bulge is non-zero, as for a circle
            // split into two half arcs. Two straight vertices enclose no area.
            if (clean.Count < 2 || (clean.Count == 2 && Math.Abs(clean[0].B) < FP_BULGE_ZERO && Math.Abs(clean[1].B) < FP_BULGE_ZERO)) {
                why = "contorno con meno di 3 vertici";
                return null;
            }
            double area = FpSignedArea(clean);
            if (Math.Abs(area) < FP_MIN_AREA) {
                why = "area nulla";
                return null;
            }
            // A negative area means clockwise, so the list is reversed with its bulges, making
            // every returned footprint counter-clockwise.
            if (area < 0)
                clean = FpReverseClosed(clean);
            // Constant widths are set to zero. The polyline lives only in memory and is owned by
            // the caller.
            var pl = new Polyline();
            for (int i = 0; i < clean.Count; i++)
                pl.AddVertexAt(i, clean[i].P, clean[i].B, 0, 0);
            // Closed is set after the vertices so that the last vertex's bulge shapes the closing
            // segment.
            pl.Closed = true;
            return pl;
        }

        /// <summary>
        /// Holds the per-layer footprints and owns their polylines. Dispose releases every outline
        /// and hole that is still alive.
        /// </summary>
        public sealed class FootprintResult : IDisposable {
            /// <summary>
            /// Closed counter-clockwise polylines in world XY, one per successful layer.
            /// </summary>
            public List<Polyline> Outlines { get; } = new List<Polyline>();
            /// <summary>
            /// Same length as Outlines. An entry is null when that layer has no inner contour.
            /// </summary>
            public List<Polyline> Holes { get; } = new List<Polyline>();
            /// <summary>
            /// Style layer index of each entry in Outlines and Holes.
            /// </summary>
            public List<int> LayerIndices { get; } = new List<int>();
            /// <summary>
            /// Explanations for skipped layers or invalid input. Entries mention the layer index
            /// when one applies.
            /// </summary>
            public List<string> Issues { get; } = new List<string>();

            /// <summary>
            /// Null entries in Holes are skipped, and already disposed polylines are not disposed
            /// again.
            /// </summary>
            public void Dispose() {
                foreach (var pl in Outlines)
                    if (pl != null && !pl.IsDisposed) pl.Dispose();
                foreach (var pl in Holes)
                    if (pl != null && !pl.IsDisposed) pl.Dispose();
                // Clearing the lists prevents reuse of disposed polylines. Issues is kept, so
                // messages stay readable after disposal.
                Outlines.Clear();
                Holes.Clear();
                LayerIndices.Clear();
            }
        }

        /// <summary>
        /// One path vertex: its XY position and the bulge of the segment leaving it toward the next
        /// vertex.
        /// </summary>
        private struct FpVertex {
            public Point2d P;
            /// <summary>
            /// Bulge is the tangent of a quarter of the included arc angle. Zero means a straight
            /// segment.
            /// </summary>
            public double B;
            public FpVertex(Point2d p, double b) { P = p; B = b; }
        }

        #endregion

        /// <summary>
        /// Picks the colour for a layer's segments. An explicit colour from 1 to 255 on the layer
        /// wins; otherwise the style colour is used, with 7 replaced by 8 on non-core layers.
        /// </summary>
        private static int GetLayerColor(EvroTec.Core.Styles.WallLayer layer, int defaultStyleColor) {
            // The property is found by reflection, trying LayerColorIndex first and then
            // ColorIndex. If neither exists the style-based rules below apply.
            var prop = layer.GetType().GetProperty("LayerColorIndex") ?? layer.GetType().GetProperty("ColorIndex");
            if (prop != null) {
                // Values of 0, negative values and values above 255 are ignored here, so the layer
                // falls back to the style colour.
                int setColor = (int)prop.GetValue(layer);
                if (setColor > 0 && setColor <= 255)
                    return setColor;
            }
            // Only non-core layers get the 7-to-8 substitution. Core layers always use the style
            // colour unchanged.
            if (!layer.IsCore) {
                return defaultStyleColor == 7 ? 8 : defaultStyleColor;
            }
            return defaultStyleColor;
        }
    }
}
