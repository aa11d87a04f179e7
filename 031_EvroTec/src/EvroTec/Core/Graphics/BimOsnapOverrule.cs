/*
 * Adds extra object snap points to AutoCAD curves that act as wall axes, placed on the two wall
 * faces and on the two end caps, after the curve's normal snaps. Register installs one shared
 * instance for Curve and its derived classes. IsApplicable narrows it to curves that have a cached
 * wall model or carry the MAIN_DICT entry. For each snap request, the natural snaps run first.
 * Then the wall model, its style and the signed face offsets are resolved, and border and cap
 * points are appended, each with geometry id 0. PerfProbe counters and timers wrap both levels
 * without changing results.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Diagnostics;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Styles;
using AcGeometry = Autodesk.AutoCAD.Geometry;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace EvroTec.Core.Graphics
{
    public class BimOsnapOverrule : OsnapOverrule
    {
        /// <summary>
        /// The single registered overrule; null means nothing is registered, which lets Register
        /// and Unregister each be called repeatedly without effect.
        /// </summary>
        private static BimOsnapOverrule _instance;
        /// <summary>
        /// Key searched for in a curve's extension dictionary to recognise a wall axis when the
        /// model cache has no entry.
        /// </summary>
        private const string MAIN_DICT = "MelteRex_BIM_Data";
        /// <summary>
        /// Tolerance used to treat lengths, distances, parameter spans and derivatives as zero.
        /// </summary>
        private const double TOLL = 1e-9;

        /// <summary>
        /// The overrule targets the Curve class, so lines, arcs and other curve subclasses all
        /// reach IsApplicable.
        /// </summary>
        private static readonly Autodesk.AutoCAD.Runtime.RXClass _curveClass =
            Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(Curve));

        public static void Register()
        {
            // A second call returns here, so the same curve class never gets the overrule twice.
            if (_instance != null) return;
            _instance = new BimOsnapOverrule();
            Autodesk.AutoCAD.Runtime.Overrule.AddOverrule(_curveClass, _instance, true);
        }

        public static void Unregister()
        {
            if (_instance == null) return;
            Autodesk.AutoCAD.Runtime.Overrule.RemoveOverrule(_curveClass, _instance);
            // Clearing the field allows a later Register to install a fresh instance.
            _instance = null;
        }

        /// <summary>
        /// Checks run from cheapest to dearest: type and database residency, then the model cache,
        /// then opening the extension dictionary. Any failure while opening answers false, so the
        /// curve keeps only its ordinary snaps.
        /// </summary>
        public override bool IsApplicable(Autodesk.AutoCAD.Runtime.RXObject subject)
        {
            if (!(subject is Curve curve)) return false;
            // A curve without an ObjectId is not in a database, so it has neither a cache entry
            // nor an extension dictionary to check.
            if (curve.ObjectId.IsNull) return false;
            PerfProbe.Count("osn.applicable", 1);

            if (BimOverrule.HasInCache(curve.ObjectId)) return true;
            // With no extension dictionary, MAIN_DICT cannot be present.
            if (curve.ExtensionDictionary == ObjectId.Null) return false;

            // fallback cold path: confirma dicionário de muro
            try
            {
                PerfProbe.Count("osn.applicable.extopen", 1);
                // The dictionary is opened read-only and closed by the using block before the
                // result is returned.
                using (var extDict = (DBDictionary)curve.ExtensionDictionary.Open(OpenMode.ForRead))
                {
                    return extDict.Contains(MAIN_DICT);
                }
            }
            catch { return false; }
        }

        /// <summary>
        /// Timing wrapper; the finally ensures PerfProbe.End runs even when a non-geometry
        /// exception escapes the base snap in the core.
        /// </summary>
        public override void GetObjectSnapPoints(
            Entity entity, ObjectSnapModes snapMode, IntPtr gsSelectionMark,
            AcGeometry.Point3d pickPoint, AcGeometry.Point3d lastPoint, AcGeometry.Matrix3d viewXform,
            AcGeometry.Point3dCollection snapPoints, AcGeometry.IntegerCollection geometryIds)
        {
            long t0 = PerfProbe.Begin();
            // The per-mode key is only built when probing is on, avoiding a string concatenation
            // per snap call otherwise.
            if (PerfProbe.Enabled) PerfProbe.Count("osn.mode." + snapMode, 1);
            try
            {
                GetObjectSnapPointsCore(entity, snapMode, gsSelectionMark, pickPoint,
                    lastPoint, viewXform, snapPoints, geometryIds);
            }
            finally { PerfProbe.End("[OSN]", t0); }
        }

        private void GetObjectSnapPointsCore(
            Entity entity, ObjectSnapModes snapMode, IntPtr gsSelectionMark,
            AcGeometry.Point3d pickPoint, AcGeometry.Point3d lastPoint,
            AcGeometry.Matrix3d viewXform,
            AcGeometry.Point3dCollection snapPoints, AcGeometry.IntegerCollection geometryIds)
        {
            // 1) Roda o snap natural do eixo
            try
            {
                // Não engolimos cegamente, apenas as exceções de geometria — qualquer outra ainda propaga.
                base.GetObjectSnapPoints(entity, snapMode, gsSelectionMark,
                    pickPoint, lastPoint, viewXform, snapPoints, geometryIds);
            }
            catch (Exception ex) when (IsGeometryError(ex))
            {
                // Tolerated geometry failures from the natural snap are only counted, so wall
                // snaps are still added afterwards.
                PerfProbe.Count("osn.base.exc", 1);
            }

            if (!(entity is Curve axis)) return;

            // Only End, Mid, Nearest and Center are served; any other mode keeps just the natural
            // snaps. Center alone still proceeds, but it only yields points for arc-shaped faces.
            if (!snapMode.HasFlag(ObjectSnapModes.ModeEnd)       // End
                && !snapMode.HasFlag(ObjectSnapModes.ModeMid)    // Mid
                && !snapMode.HasFlag(ObjectSnapModes.ModeNear)   // Nearest
                && !snapMode.HasFlag(ObjectSnapModes.ModeCen))   // Center
            {
                PerfProbe.Count("osn.skip.unhandled", 1);
                return;
            }

            WallModel model = ResolveModel(axis);
            // Each early return below leaves only the natural snaps in the collections.
            if (model == null) return;

            var style = StyleManager.Get(model.Style.StyleName);
            if (style == null) return;

            double distL, distR;
            try
            {
                // Turns the style thickness and the justification offset into signed distances for
                // the two faces; a zero distance means that face lies on the axis.
                BimGeomUtils.ComputeOffsets(style.Thickness, model.Params.JustificationOffset,
                    out distL, out distR);

                // FlipOffsets adjusts the pair when FlipNormal is set. An exception in either step
                // skips all wall snaps.
                if (model.Params.FlipNormal) BimGeomUtils.FlipOffsets(ref distL, ref distR);
            }
            catch { return; }

            // Points emitted before an exception stay in snapPoints and geometryIds, so a failure
            // midway can leave a partial set.
            try
            {
                // Sempre adicionamos nossos snaps mesmo quando o natural também "acertou".
                AddBimSnaps(axis, model, distL, distR, snapMode, pickPoint, snapPoints, geometryIds);
            }
            catch { }
        }

        private void AddBimSnaps(Curve axis, WallModel model, double distL, double distR,
                                 ObjectSnapModes mode, AcGeometry.Point3d pickPoint,
                                 AcGeometry.Point3dCollection snapPoints, AcGeometry.IntegerCollection geometryIds)
        {
            long t0 = PerfProbe.Begin();
            // A call reaching here with none of End, Mid or Nearest can only be Center-only,
            // counted as wasted work.
            if (PerfProbe.Enabled)
                PerfProbe.Count((mode & (ObjectSnapModes.ModeEnd | ObjectSnapModes.ModeMid | ObjectSnapModes.ModeNear)) != 0
                    ? "osn.bim.useful" : "osn.bim.wasted", 1);
            try
            {
                AddBimSnapsCore(axis, model, distL, distR, mode, pickPoint, snapPoints, geometryIds);
            }
            finally { PerfProbe.End("[OSN.BIM]", t0); }
        }

        private void AddBimSnapsCore(Curve axis, WallModel model, double distL, double distR,
                                     ObjectSnapModes mode, AcGeometry.Point3d pickPoint,
                                     AcGeometry.Point3dCollection snapPoints, AcGeometry.IntegerCollection geometryIds)
        {
            // Visual parameters from the topology take precedence when present; otherwise the
            // curve's own start and end parameters bound the faces.
            double sParam = model.Topology.VisualStartParam ?? axis.StartParam;
            double eParam = model.Topology.VisualEndParam ?? axis.EndParam;

            // Emission order is left face, right face, start cap, end cap, and within each segment
            // End, then Mid, then Nearest.
            AddBorderSnaps(axis, distL, sParam, eParam, mode, pickPoint, snapPoints, geometryIds);
            AddBorderSnaps(axis, distR, sParam, eParam, mode, pickPoint, snapPoints, geometryIds);
            AddCapSnaps(axis, distL, distR, sParam, mode, pickPoint, snapPoints, geometryIds);
            AddCapSnaps(axis, distL, distR, eParam, mode, pickPoint, snapPoints, geometryIds);
        }

        private void AddCapSnaps(Curve axis, double distL, double distR, double capParam,
                                 ObjectSnapModes mode, AcGeometry.Point3d pickPoint,
                                 AcGeometry.Point3dCollection snapPoints, AcGeometry.IntegerCollection geometryIds)
        {
            // Both cap corners sit at the same axis parameter, one on each face.
            var pL = GetOffsetEndpoint(axis, distL, capParam);
            var pR = GetOffsetEndpoint(axis, distR, capParam);
            // Coincident corners, such as a zero thickness, would give a degenerate cap, so it is
            // skipped.
            if (pL.DistanceTo(pR) < TOLL) return;
            // Passing no curve makes Mid the chord midpoint and Nearest the point clamped to the
            // cap segment.
            AddSegmentSnaps(null, pL, pR, mode, pickPoint, snapPoints, geometryIds);
        }

        private void AddBorderSnaps(Curve axis, double dist, double sParam, double eParam,
                                    ObjectSnapModes mode, AcGeometry.Point3d pickPoint,
                                    AcGeometry.Point3dCollection snapPoints, AcGeometry.IntegerCollection geometryIds)
        {
            // A zero parameter span gives no face to snap to.
            if (Math.Abs(eParam - sParam) < TOLL) return;

            if (Math.Abs(dist) < TOLL)
            {
                // Zero distance means the face is the axis itself, so its endpoints come straight
                // from the axis and no offset curve is built.
                var pStart = BimGeomUtils.GetPointVirtual(axis, sParam);
                var pEnd   = BimGeomUtils.GetPointVirtual(axis, eParam);
                // On an arc axis this face is the axis itself, so its midpoint is at the middle
                // angle, not on the chord.
                AddSegmentSnaps(null, pStart, pEnd, mode, pickPoint, snapPoints, geometryIds,
                    axis is Arc ? BimGeomUtils.GetPointVirtual(axis, (sParam + eParam) / 2) : (AcGeometry.Point3d?)null);
                return;
            }

            DBObjectCollection offsets = null;
            try
            {
                PerfProbe.Count("osn.getoffset", 1);
                // GetOffsetCurves returns new objects that are not in the database; each must be
                // disposed here.
                offsets = axis.GetOffsetCurves(dist);
                if (offsets == null || offsets.Count == 0) return;

                foreach (DBObject obj in offsets)
                {
                    // Non-curve results are disposed and ignored.
                    if (!(obj is Curve offCurve)) { obj.Dispose(); continue; }

                    try
                    {
                        ComputeBorderEndpoints(axis, offCurve, dist, sParam, eParam, out var pStart, out var pEnd);

                        AddSegmentSnaps(offCurve, pStart, pEnd, mode, pickPoint, snapPoints, geometryIds);

                        if (mode.HasFlag(ObjectSnapModes.ModeCen))
                        {
                            // Center snaps come only from offset pieces that are arcs, using that
                            // arc's center.
                            if (obj is Arc arc) Emit(arc.Center, snapPoints, geometryIds);
                        }
                    }
                    finally { obj.Dispose(); }
                }
            }
            finally
            {
                if (offsets != null)
                {
                    // Catches objects left undisposed when the loop exits early through an
                    // exception.
                    foreach (DBObject o in offsets)
                        if (!o.IsDisposed) o.Dispose();
                    offsets.Dispose();
                }
            }
        }

        private void AddSegmentSnaps(Curve offCurve, AcGeometry.Point3d pStart, AcGeometry.Point3d pEnd,
                                     ObjectSnapModes mode, AcGeometry.Point3d pickPoint,
                                     AcGeometry.Point3dCollection snapPoints, AcGeometry.IntegerCollection geometryIds,
                                     AcGeometry.Point3d? midOnFace = null)
        {
            // Both endpoints are emitted even when the natural End snap already found the same
            // spot.
            if (mode.HasFlag(ObjectSnapModes.ModeEnd))
            {
                Emit(pStart, snapPoints, geometryIds);
                Emit(pEnd, snapPoints, geometryIds);
            }
            // Mid prefers the supplied face midpoint, then the arc-length midpoint on a non-line
            // curve, else the straight midpoint.
            if (mode.HasFlag(ObjectSnapModes.ModeMid))
                Emit(midOnFace ?? (offCurve != null && !(offCurve is Line)
                         ? MidpointOnCurve(offCurve, pStart, pEnd)
                         : Midpoint(pStart, pEnd)),
                     snapPoints, geometryIds);

            // Nearest: ponto mais próximo na curva de offset, ou no segmento quando não há curva.
            if (mode.HasFlag(ObjectSnapModes.ModeNear))
            {
                // The offset curve is not extended, so Nearest stays on its real extent. Segment
                // example: ends (0,0) and (10,0) with pick (15,2) clamp to (10,0).
                Emit(offCurve != null ? offCurve.GetClosestPointTo(pickPoint, false)
                                      : NearestOnSegment(pStart, pEnd, pickPoint),
                     snapPoints, geometryIds);
            }
        }

        private static void ComputeBorderEndpoints(Curve axis, Curve offCurve, double dist,
                                                   double sParam, double eParam,
                                                   out AcGeometry.Point3d pStart, out AcGeometry.Point3d pEnd)
        {
            // For a line axis, axis points at the visual parameters are projected onto the
            // infinite offset line, so endpoints may lie beyond the offset curve. Example: axis
            // (0,0)–(10,0), offset starting at (0,2), point (-1,0) projects to (-1,2).
            if (axis is Line aLine)
            {
                var oLen = (aLine.EndPoint - aLine.StartPoint);
                // A zero-length axis has no direction, so the offset curve's own endpoints are
                // used.
                if (oLen.Length < TOLL)
                {
                    pStart = offCurve.StartPoint;
                    pEnd   = offCurve.EndPoint;
                    return;
                }
                var oDir = oLen.GetNormal();
                var oP0 = BimGeomUtils.GetPointVirtual(axis, sParam);
                var oP1 = BimGeomUtils.GetPointVirtual(axis, eParam);
                var offOrigin = offCurve.StartPoint;
                pStart = ProjectOnInfiniteLine(offOrigin, oDir, oP0);
                pEnd   = ProjectOnInfiniteLine(offOrigin, oDir, oP1);
                return;
            }

            // Other curves map each axis parameter through the closest point on the offset curve.
            double offStart = MapAxisToOffset(axis, offCurve, sParam);
            double offEnd   = MapAxisToOffset(axis, offCurve, eParam);
            // The two mapped parameters can come out in either order; swapping keeps pStart at the
            // lower offset parameter.
            if (offStart > offEnd)
            {
                double tmp = offStart;
                offStart = offEnd;
                offEnd = tmp;
            }
            pStart = offCurve.GetPointAtParameter(offStart);
            pEnd   = offCurve.GetPointAtParameter(offEnd);
        }

        /// <summary>
        /// Mapeia parâmetro de eixo → parâmetro da offset curve usando closest point.
        /// </summary>
        private static double MapAxisToOffset(Curve axis, Curve offCurve, double axisParam)
        {
            // Finds the closest point on the extended offset curve, then on the real one. If they
            // differ by more than 1e-6, the real point is used, keeping the result on the curve
            // itself.
            PerfProbe.Count("osn.mapaxis", 1);
            var pt = BimGeomUtils.GetPointVirtual(axis, axisParam);
            var visible = offCurve.GetClosestPointTo(pt, true);

            // Se o ponto na curva estendida difere do ponto na curva real, usa o da curva real.
            try
            {
                var trueClosest = offCurve.GetClosestPointTo(pt, false);
                if (visible.DistanceTo(trueClosest) > 1e-6)
                {
                    PerfProbe.Count("osn.map.switch", 1);
                    visible = trueClosest;
                }
            }
            catch { }

            // If the parameter lookup throws, it is retried once with the real closest point; a
            // second failure propagates to the caller.
            try
            {
                return offCurve.GetParameterAtPoint(visible);
            }
            catch
            {
                PerfProbe.Count("osn.mapaxis.exc", 1);
                visible = offCurve.GetClosestPointTo(pt, false);
                return offCurve.GetParameterAtPoint(visible);
            }
        }

        /// <summary>
        /// Uses only the first offset curve. If it is missing or anything throws, falls back to
        /// stepping perpendicular to the axis tangent in the XY plane.
        /// </summary>
        private static AcGeometry.Point3d GetOffsetEndpoint(Curve axis, double dist, double capParam)
        {
            if (Math.Abs(dist) < TOLL)
                return BimGeomUtils.GetPointVirtual(axis, capParam);

            DBObjectCollection col = null;
            try
            {
                PerfProbe.Count("osn.getoffset", 1);
                col = axis.GetOffsetCurves(dist);
                // The return inside try still runs the finally, so the offset objects are disposed
                // before the point reaches the caller.
                if (col != null && col.Count > 0 && col[0] is Curve off)
                {
                    double p = MapAxisToOffset(axis, off, capParam);
                    return off.GetPointAtParameter(p);
                }
            }
            catch { }
            finally
            {
                if (col != null)
                {
                    foreach (DBObject o in col)
                        if (!o.IsDisposed) o.Dispose();
                    col.Dispose();
                }
            }

            var d = axis.GetFirstDerivative(capParam);
            if (d.Length < TOLL)
                return BimGeomUtils.GetPointVirtual(axis, capParam);
            // (-dy, dx) rotates the tangent a quarter turn counter-clockwise. Example: tangent
            // (1,0), point (5,0), dist 2 gives (5,2), so positive distances go to the left.
            var perp = new AcGeometry.Vector3d(-d.Y, d.X, 0).GetNormal();
            var center = BimGeomUtils.GetPointVirtual(axis, capParam);
            return center + perp * dist;
        }

        /// <summary>
        /// Lookup order is cache, then repository, then the last known model; the result may be
        /// null, which cancels wall snaps.
        /// </summary>
        private static EvroTec.Core.BIM.Model.WallModel ResolveModel(Curve axis)
        {
            if (axis.ObjectId.IsNull) return null;

            var model = BimOverrule.GetFromCache(axis.ObjectId);
            if (model != null) return model;

            model = WallRepository.Peek(axis, false);
            if (model != null)
            {
                // Caching the repository result lets the next snap on this curve hit the cache
                // directly.
                BimOverrule.UpdateCache(axis.ObjectId, model);
                return model;
            }

            return BimOverrule.GetLastKnown(axis.ObjectId);
        }

        private static AcGeometry.Point3d ProjectOnInfiniteLine(
            AcGeometry.Point3d origin, AcGeometry.Vector3d dir, AcGeometry.Point3d pt)
        {
            // Expects dir to be a unit vector: the dot product is the signed distance along the
            // line from origin.
            var proj = dir * (pt - origin).DotProduct(dir);
            return origin + proj;
        }

        private static AcGeometry.Point3d NearestOnSegment(
            AcGeometry.Point3d a, AcGeometry.Point3d b, AcGeometry.Point3d p)
        {
            var segVec = b - a;
            // d2 holds the segment length, used both to normalise the direction and as the clamp
            // limit.
            double d2 = segVec.Length;
            if (d2 < TOLL) return a;
            double proj = (p - a).DotProduct(segVec / d2);
            // Clamping to [0, length] keeps the result on the segment. Example: ends (0,0) and
            // (10,0) with pick (3,5) give projection 3, so the result is (3,0).
            double clamped = Math.Max(0, Math.Min(d2, proj));
            return a + (segVec / d2) * clamped;
        }

        private static AcGeometry.Point3d Midpoint(AcGeometry.Point3d a, AcGeometry.Point3d b)
            => new AcGeometry.Point3d((a.X + b.X) / 2, (a.Y + b.Y) / 2, (a.Z + b.Z) / 2);

        private static AcGeometry.Point3d MidpointOnCurve(Curve c, AcGeometry.Point3d a, AcGeometry.Point3d b)
        {
            // Expects a and b to lie on c. The middle by arc length stays on the curve; distances
            // 2 and 8 give the point at distance 5.
            double da = c.GetDistAtPoint(a);
            double db = c.GetDistAtPoint(b);
            return c.GetPointAtDist((da + db) / 2);
        }

        private static void Emit(AcGeometry.Point3d pt, AcGeometry.Point3dCollection snapPoints,
                                 AcGeometry.IntegerCollection geometryIds)
        {
            snapPoints.Add(pt);
            // snapPoints and geometryIds are parallel lists, so every point needs exactly one id,
            // and 0 is used for all of them.
            geometryIds.Add(0);
        }

        /// <summary>
        /// Whitelist de exceções de geometria toleradas no snap natural.
        /// As demais continuam propagando.
        /// </summary>
        private static bool IsGeometryError(Exception ex)
        {
            // Matches by message text, case-insensitively; a null message becomes empty, matches
            // nothing, and so propagates.
            var msg = ex.Message ?? string.Empty;
            return msg.Contains("eGeneralModelingFailure",  StringComparison.OrdinalIgnoreCase)
                || msg.Contains("eInvalidInput",            StringComparison.OrdinalIgnoreCase)
                || msg.Contains("eOutOfRange",              StringComparison.OrdinalIgnoreCase)
                || msg.Contains("eNullObjectId",            StringComparison.OrdinalIgnoreCase);
        }
    }
}
