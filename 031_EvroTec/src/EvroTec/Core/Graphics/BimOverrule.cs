/*
 * Draws curves that carry BIM wall data as wall outlines in place of their own geometry, by
 * hooking AutoCAD's drawable overrule pipeline. IsApplicable picks curves with a cache of known
 * walls and a set of known non-walls. ResolveModel finds each curve's WallModel from the cache, a
 * repository peek, a last-known copy, or BimOverruleContext for transient curves. WorldDraw and
 * ViewportDraw then draw either a gray draft rectangle during grip drag or full styled segments.
 * The full path also records each drawn segment into ExplodeBuffer under the entity's id.
 * EnterGripDrag and ExitGripDrag must bracket a drag on the drawing thread, since the flag they
 * set is thread-static.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.Styles;
using EvroTec.Core.BIM.Diagnostics;
using EvroTec.Core.BIM.Geometry;

namespace EvroTec.Core.Graphics
{
    /// <summary>
    /// BimOverrule — renderizza le pareti BIM in modo procedurale (non passivo).
    ///
    /// Ad ogni ridisegno legge il WallModel dalla cache.
    /// </summary>
    public class BimOverrule : DrawableOverrule
    {
        /// <summary>Colour basis for wall segments.</summary>
        public static WallColorMode ColorMode { get; set; } = WallColorMode.ByLayer;

        /// <summary>
        /// Models for curves known to be walls; a hit makes IsApplicable true at once and is what
        /// ResolveModel returns first. Filled by UpdateCache and by ResolveModel on a successful
        /// peek.
        /// </summary>
        private static readonly Dictionary<ObjectId, WallModel> _cache = new Dictionary<ObjectId, WallModel>();
        /// <summary>
        /// Negative cache: ids probed and found not to be walls. Entries stay until ClearCache or
        /// PurgeEntity, but UpdateCache still wins because IsApplicable checks _cache before this
        /// set.
        /// </summary>
        private static readonly HashSet<ObjectId> _notBim = new HashSet<ObjectId>();
        /// <summary>
        /// Fallback models kept across ClearCache (which does not touch it); only PurgeEntity
        /// removes an entry, so a wall whose data can no longer be peeked keeps drawing with its
        /// last model.
        /// </summary>
        private static readonly Dictionary<ObjectId, WallModel> _lastKnown = new Dictionary<ObjectId, WallModel>();

        /// <summary>
        /// Per-thread reentrancy guard: while a wall is being drawn, any nested WorldDraw or
        /// ViewportDraw on the same thread falls through to native drawing.
        /// </summary>
        [ThreadStatic]
        private static bool _isDrawing;

        /// <summary>
        /// Set by EnterGripDrag; makes ResolveModel hand out topology-free copies, selects the
        /// draft drawing path and suppresses ExplodeBuffer capture.
        /// </summary>
        [ThreadStatic]
        private static bool _skipTopologyForDraw;

        /// <summary>
        /// Key for ExplodeBuffer capture, set just before drawing; for transient jig/grip curves it
        /// is ObjectId.Null.
        /// </summary>
        [ThreadStatic]
        private static ObjectId _currentCaptureId;

        /// <summary>
        /// Leaves _lastKnown intact, so walls still resolve through the fallback after a clear.
        /// </summary>
        public static void ClearCache() { _cache.Clear(); _notBim.Clear(); }

        /// <summary>
        /// Writes both the live cache and the fallback so a later failed peek still has this model.
        /// </summary>
        public static void UpdateCache(ObjectId id, WallModel m)
        {
            _cache[id] = m;
            _lastKnown[id] = m;
        }

        /// <summary>
        /// Removes the id from all three collections, so the next IsApplicable re-probes the
        /// extension dictionary from scratch.
        /// </summary>
        public static void PurgeEntity(ObjectId id)
        {
            _cache.Remove(id);
            _lastKnown.Remove(id);
            _notBim.Remove(id);
        }

        public static WallModel GetLastKnown(ObjectId id) => _lastKnown.TryGetValue(id, out var m) ? m : null;

        public static bool HasInCache(ObjectId id) => _cache.ContainsKey(id);
        public static WallModel GetFromCache(ObjectId id) => _cache.TryGetValue(id, out var m) ? m : null;

        /// <summary>Sospende topologia (ExplodeBuffer) durante drag grip; overrule resta attivo per jig/parent blocco.</summary>
        public static void EnterGripDrag() => _skipTopologyForDraw = true;

        /// <summary>Ripristina topologia dopo drag grip.</summary>
        public static void ExitGripDrag() => _skipTopologyForDraw = false;

        /// <summary>
        /// If the curve resolves to a wall, the colour is forced to ByLayer or to the style's
        /// colour index. If the style is missing or the curve is not a wall, traits are left as
        /// they were before the base call.
        /// </summary>
        public override int SetAttributes(Drawable drawable, DrawableTraits traits)
        {
            if (drawable is Curve curve)
            {
                var model = ResolveModel(curve);
                if (model != null)
                {
                    if (ColorMode == WallColorMode.ByLayer)
                    {
                        // ACI 256 means ByLayer.
                        traits.Color = 256;
                    }
                    else
                    {
                        var style = StyleManager.Get(model.Style.StyleName);
                        if (style != null)
                        {
                            traits.Color = (short)style.ColorIndex;
                        }
                    }
                }
            }
            return base.SetAttributes(drawable, traits);
        }

        /// <summary>
        /// Order matters: transient curves (null id) are decided only by the context; stored curves
        /// go through cache hit, then negative hit, then a one-time dictionary probe.
        /// </summary>
        public override bool IsApplicable(RXObject subject)
        {
            if (!(subject is Curve curve)) return false;

            // Transient jig/grip: consenti se stato e modello allineati
            if (curve.ObjectId.IsNull)
                return BimOverruleContext.ShouldOverruleTransientCurve();

            // Fast-path: cache e complement cache
            if (_cache.ContainsKey(curve.ObjectId)) return true;
            if (_notBim.Contains(curve.ObjectId)) return false;

            // Non in cache: senza extension dictionary non è una parete BIM
            if (curve.ExtensionDictionary == ObjectId.Null)
            {
                // A curve without an extension dictionary is remembered as non-BIM and never
                // opened again.
                _notBim.Add(curve.ObjectId);
                return false;
            }

            try
            {
                // If the extension dictionary is not a DBDictionary, `as` yields null and the
                // Contains call throws. The catch below then marks the curve non-BIM.
                using (var xd = curve.ExtensionDictionary.Open(OpenMode.ForRead) as DBDictionary)
                {
                    // Only negative results are cached here; a positive answer is not added to
                    // _cache, so the probe repeats until ResolveModel caches a peeked model during
                    // drawing.
                    bool isBim = xd.Contains("MelteRex_BIM_Data");
                    // Complement cache — futuri frame decisi dal set, senza re-probe
                    if (!isBim) _notBim.Add(curve.ObjectId);
                    return isBim;
                }
            }
            catch
            {
                _notBim.Add(curve.ObjectId);
                return false;
            }
        }

        /// <summary>
        /// Replaces native drawing with the wall outline when a model resolves; otherwise, and on
        /// reentry, the curve draws natively.
        /// </summary>
        public override bool WorldDraw(Drawable drawable, WorldDraw wd)
        {
            if (_isDrawing) return base.WorldDraw(drawable, wd);
            if (!(drawable is Curve curve)) return base.WorldDraw(drawable, wd);

            var model = ResolveModel(curve);
            if (model == null) return base.WorldDraw(drawable, wd);

            _isDrawing = true;
            try
            {
                // Set before the native-geometry exits too, so it always holds the curve of the
                // draw in progress.
                _currentCaptureId = curve.ObjectId;

                // Polilinea chiusa e linea degenere: mostriamo la geometria nativa.
                if (curve is Polyline pl && pl.Closed) return base.WorldDraw(drawable, wd);
                // Lines shorter than 0.001 have no usable direction for offsets, so they keep
                // their native look.
                if (curve is Line ln0 && ln0.Length < 1e-3) return base.WorldDraw(drawable, wd);

                // Durante il grip-drag: anteprima in bozza, senza topologia.
                if (_skipTopologyForDraw)
                {
                    DrawDraftWall(curve, model, wd);
                }
                else
                {
                    DrawBimWall(curve, model, wd);
                }
                // Returning true tells AutoCAD the drawing is complete and the native geometry is
                // not added.
                return true;
            }
            catch
            {
                // Any exception while drawing the wall falls back to native drawing of the curve.
                return base.WorldDraw(drawable, wd);
            }
            finally
            {
                _isDrawing = false;
            }
        }

        /// <summary>
        /// Mirrors WorldDraw, without the short-line exit, and both drawing paths here also draw
        /// the gray axis.
        /// </summary>
        public override void ViewportDraw(Drawable drawable, ViewportDraw vd)
        {
            if (_isDrawing) { base.ViewportDraw(drawable, vd); return; }
            if (!(drawable is Curve curve)) { base.ViewportDraw(drawable, vd); return; }

            var model = ResolveModel(curve);
            if (model == null) { base.ViewportDraw(drawable, vd); return; }

            // Polilinea chiusa: geometria nativa, come in WorldDraw.
            if (curve is Polyline plv && plv.Closed) { base.ViewportDraw(drawable, vd); return; }

            _isDrawing = true;
            try
            {
                _currentCaptureId = curve.ObjectId;

                // Grip-drag in corso: anteprima in bozza, senza topologia.
                if (_skipTopologyForDraw)
                {
                    DrawDraftWallViewport(curve, model, vd);
                }
                else
                {
                    DrawBimWallViewport(curve, model, vd);
                }
            }
            catch
            {
                base.ViewportDraw(drawable, vd);
            }
            finally
            {
                _isDrawing = false;
            }
        }

        /// <summary>
        /// Wraps the lookup with a timing probe tagged "[RESOLVE]"; the result is unchanged.
        /// </summary>
        private static WallModel ResolveModel(Curve curve)
        {
            long ticks = PerfProbe.Begin();
            try { return ResolveModelCore(curve); }
            finally { PerfProbe.End("[RESOLVE]", ticks); }
        }

        /// <summary>
        /// Lookup order for stored curves: cache, then WallRepository.Peek (cached on success),
        /// then _lastKnown, then the grip context. Transient curves go straight to the context.
        /// </summary>
        private static WallModel ResolveModelCore(Curve curve)
        {
            if (!curve.ObjectId.IsNull)
            {
                if (_cache.TryGetValue(curve.ObjectId, out var existing))
                {
                    // During grip drag a fresh copy with only style and parameters is returned
                    // instead of the cached instance.
                    return _skipTopologyForDraw
                        ? CloneWithoutTopology(existing)
                        : existing;
                }

                // Cache miss: legge il modello con Peek e aggiorna la cache
                var peeked = WallRepository.Peek(curve, false);
                if (peeked != null)
                {
                    _cache[curve.ObjectId] = peeked;
                    _lastKnown[curve.ObjectId] = peeked;
                    return peeked;
                }

                if (_lastKnown.TryGetValue(curve.ObjectId, out var fallback))
                {
                    return _skipTopologyForDraw
                        ? CloneWithoutTopology(fallback)
                        : fallback;
                }

                return BimOverruleContext.GetModelForRendering(curve.ObjectId);
            }

            return BimOverruleContext.GetModelForRendering(ObjectId.Null);
        }

        /// <summary>
        /// Builds a new model on every call holding only the style name and five parameters; other
        /// WallModel data is left at its defaults.
        /// </summary>
        private static WallModel CloneWithoutTopology(WallModel source)
        {
            return new WallModel
            {
                Style = new WallStyleRef { StyleName = source.Style.StyleName },
                Params = new WallParameters
                {
                    WallHeight = source.Params.WallHeight,
                    BaseHeight = source.Params.BaseHeight,
                    JustificationOffset = source.Params.JustificationOffset,
                    LevelName = source.Params.LevelName,
                    FlipNormal = source.Params.FlipNormal
                }
            };
        }

        private void DrawDraftWall(Curve curve, WallModel model, WorldDraw wd)
        {
            long ticks = PerfProbe.Begin();
            try { DrawDraftWallCore(curve, model, wd); }
            finally { PerfProbe.End("[DRAFT.W]", ticks); }
        }

        /// <summary>
        /// Draws a gray rectangle from the two wall offsets. Example: line (0,0)-(10,0) gives perp
        /// (0,1); with offsets -0.15 and 0.15, p1=(0,-0.15), p2=(10,-0.15), p3=(0,0.15),
        /// p4=(10,0.15).
        /// </summary>
        private void DrawDraftWallCore(Curve curve, WallModel model, WorldDraw wd)
        {
            var style = StyleManager.Get(model.Style.StyleName);
            // Returns before the colour is saved, so traits are untouched when the style is
            // missing.
            if (style == null) return;

            short savedColor = wd.SubEntityTraits.Color;
            wd.SubEntityTraits.Color = 8; // gray preview

            BimGeomUtils.ComputeOffsets(style.Thickness, model.Params.JustificationOffset, out double innerOffset, out double outerOffset);
            if (model.Params.FlipNormal) BimGeomUtils.FlipOffsets(ref innerOffset, ref outerOffset);

            // Disegna un rettangolo: i due lati + le due testate.
            if (curve is Line line)
            {
                var dir = line.EndPoint - line.StartPoint;
                if (dir.Length > 1e-3)
                {
                    dir = dir.GetNormal();
                    // Rotates the unit direction 90° counter-clockwise in the XY plane; Z is
                    // dropped.
                    var perp = new Vector3d(-dir.Y, dir.X, 0);
                    
                    Point3d p1 = line.StartPoint + perp * innerOffset;
                    Point3d p2 = line.EndPoint + perp * innerOffset;
                    Point3d p3 = line.StartPoint + perp * outerOffset;
                    Point3d p4 = line.EndPoint + perp * outerOffset;

                    wd.Geometry.WorldLine(p1, p2);
                    wd.Geometry.WorldLine(p3, p4);
                    wd.Geometry.WorldLine(p1, p3);
                    wd.Geometry.WorldLine(p2, p4);
                }
            }
            else
            {
                // Non-line curves get only a straight chord from start to end, not their true
                // shape.
                wd.Geometry.WorldLine(curve.StartPoint, curve.EndPoint);
            }

            wd.SubEntityTraits.Color = savedColor;
        }

        private void DrawDraftWallViewport(Curve curve, WallModel model, ViewportDraw vd)
        {
            long ticks = PerfProbe.Begin();
            try { DrawDraftWallViewportCore(curve, model, vd); }
            finally { PerfProbe.End("[DRAFT.V]", ticks); }
        }

        /// <summary>
        /// Same rectangle as the WorldDraw draft, plus the axis; the saved colour is restored only
        /// after the axis is drawn.
        /// </summary>
        private void DrawDraftWallViewportCore(Curve curve, WallModel model, ViewportDraw vd)
        {
            var style = StyleManager.Get(model.Style.StyleName);
            if (style == null) return;

            short savedColor = vd.SubEntityTraits.Color;
            vd.SubEntityTraits.Color = 8; // gray preview

            BimGeomUtils.ComputeOffsets(style.Thickness, model.Params.JustificationOffset, out double innerOffset, out double outerOffset);
            if (model.Params.FlipNormal) BimGeomUtils.FlipOffsets(ref innerOffset, ref outerOffset);

            if (curve is Line line)
            {
                var dir = line.EndPoint - line.StartPoint;
                if (dir.Length > 1e-3)
                {
                    dir = dir.GetNormal();
                    var perp = new Vector3d(-dir.Y, dir.X, 0);
                    
                    Point3d p1 = line.StartPoint + perp * innerOffset;
                    Point3d p2 = line.EndPoint + perp * innerOffset;
                    Point3d p3 = line.StartPoint + perp * outerOffset;
                    Point3d p4 = line.EndPoint + perp * outerOffset;

                    vd.Geometry.WorldLine(p1, p2);
                    vd.Geometry.WorldLine(p3, p4);
                    vd.Geometry.WorldLine(p1, p3);
                    vd.Geometry.WorldLine(p2, p4);
                }
            }
            else
            {
                vd.Geometry.WorldLine(curve.StartPoint, curve.EndPoint);
            }

            // Asse mantenuto anche in bozza (grip-drag): ancoraggio visivo per l'utente
            // durante il trascinamento, coerente col render BIM normale.
            DrawAxisVp(curve, model, vd);

            vd.SubEntityTraits.Color = savedColor;
        }

        private void DrawBimWall(Curve curve, WallModel model, WorldDraw wd)
        {
            long ticks = PerfProbe.Begin();
            try { DrawBimWallCore(curve, model, wd); }
            finally { PerfProbe.End("[DRAW.W]", ticks); }
        }

        /// <summary>
        /// Segments are recomputed from curve, model and style on every draw; each is drawn and,
        /// outside grip drag, captured for the owning wall.
        /// </summary>
        private void DrawBimWallCore(Curve curve, WallModel model, WorldDraw wd)
        {
            var style = StyleManager.Get(model.Style.StyleName);
            if (style == null) return;

            long segTicks = PerfProbe.Begin();
            var segments = WallBorderComputer.ComputeWallSegments(curve, model, style);
            PerfProbe.End(curve is Line ? "[SEG.LINE]" : "[SEG.CURVE]", segTicks);
            short originalColor = wd.SubEntityTraits.Color;
            foreach (var seg in segments)
            {
                // In ByLayer mode each segment keeps the colour in effect on entry; otherwise it
                // uses the segment's own colour index.
                wd.SubEntityTraits.Color = (ColorMode == WallColorMode.ByLayer) ? originalColor : (short)seg.ColorIndex;
                wd.Geometry.WorldLine(seg.Start, seg.End);

                // Draw-time capture: record the segment for the owning wall.
                // Skipped during grip-drag.
                if (!_skipTopologyForDraw)
                {
                    // Transient curves are captured under ObjectId.Null, because _currentCaptureId
                    // holds their null id.
                    EvroTec.Core.BIM.Data.ExplodeBuffer.Add(_currentCaptureId, seg.Start, seg.End);
                }
            }
            wd.SubEntityTraits.Color = originalColor;
        }

        private void DrawBimWallViewport(Curve curve, WallModel model, ViewportDraw vd)
        {
            long ticks = PerfProbe.Begin();
            try { DrawBimWallViewportCore(curve, model, vd); }
            finally { PerfProbe.End("[DRAW.V]", ticks); }
        }

        private void DrawBimWallViewportCore(Curve curve, WallModel model, ViewportDraw vd)
        {
            var style = StyleManager.Get(model.Style.StyleName);
            if (style == null) return;

            long segTicks = PerfProbe.Begin();
            var segments = WallBorderComputer.ComputeWallSegments(curve, model, style);
            PerfProbe.End(curve is Line ? "[SEG.LINE]" : "[SEG.CURVE]", segTicks);
            short originalColor = vd.SubEntityTraits.Color;
            foreach (var seg in segments)
            {
                vd.SubEntityTraits.Color = (ColorMode == WallColorMode.ByLayer) ? originalColor : (short)seg.ColorIndex;
                vd.Geometry.WorldLine(seg.Start, seg.End);

                // Draw-time capture: viewport path, same as WorldDraw.
                // Skipped during grip-drag.
                if (!_skipTopologyForDraw)
                {
                    // Same capture as the WorldDraw path, so each viewport draw appends segments
                    // again.
                    EvroTec.Core.BIM.Data.ExplodeBuffer.Add(_currentCaptureId, seg.Start, seg.End);
                }
            }
            vd.SubEntityTraits.Color = originalColor;

            // Drawn after the colour restore, so the axis sets its own colour.
            DrawAxisVp(curve, model, vd);
        }

        /// <summary>
        /// Draws the axis in gray between the topology's visual parameters, falling back to the
        /// curve's own range. Curves whose parameter span is under 0.001 are skipped.
        /// </summary>
        private void DrawAxisVp(Curve curve, WallModel model, ViewportDraw vd)
        {
            if (Math.Abs(curve.EndParam - curve.StartParam) < 1e-3) return;
            double aS = model.Topology.VisualStartParam ?? curve.StartParam;
            double aE = model.Topology.VisualEndParam ?? curve.EndParam;
            if (aE - aS < 1e-3) return;

            vd.SubEntityTraits.Color = 8;

            // A line is one segment; if its two endpoints coincide nothing is drawn.
            if (curve is Line)
            {
                Point3d a = EvroTec.Core.BIM.Geometry.BimGeomUtils.GetPointVirtual(curve, aS);
                Point3d b = EvroTec.Core.BIM.Geometry.BimGeomUtils.GetPointVirtual(curve, aE);
                if (a.DistanceTo(b) > 1e-3)
                {
                    vd.Geometry.WorldLine(a, b);
                    return;
                }
            }
            else
            {
                // About 12 pieces per parameter unit, clamped to 1..180. Example: span 2.5 gives
                // ceil(30)=30 pieces of 0.0833; for an arc, whose parameters are radians, that is
                // about one piece every 4.8°.
                int n = Math.Max(1, (int)Math.Ceiling(Math.Abs(aE - aS) * 12));
                n = Math.Min(n, 180);
                double step = (aE - aS) / n;
                Point3d prev = curve.GetPointAtParameter(aS);
                for (int i = 1; i <= n; i++)
                {
                    // Math.Min keeps rounding in the last step from passing aE.
                    Point3d cur = curve.GetPointAtParameter(Math.Min(aS + step * i, aE));
                    vd.Geometry.WorldLine(prev, cur);
                    prev = cur;
                }
            }
        }
    }
}
