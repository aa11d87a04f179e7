/*
 * Gives BIM window polylines one extra grip at their center and, while it is dragged, slides the
 * polyline only along its host wall's axis. IsApplicable admits a Polyline only when its extension
 * dictionary holds the BIM_WINDOW entry. GetGripPoints then loads the window model, resolves its
 * wall and style, and stores the wall geometry in a per-instance context. MoveGripPointsAt reads
 * that context, projects each drag offset onto the wall axis, and records the resulting center
 * parameter in static pending fields. ConsumePendingUpdate hands that pending update out once and
 * clears the window id.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Styles;

namespace EvroTec.Core.BIM.Graphics
{
    /// <summary>
    /// GripOverrule per Polyline (finestre BIM).
    /// Mostra un grip al centro della Polyline e, durante il trascinamento, lo ridirige
    /// lungo l'asse del muro.
    /// </summary>
    public class WindowGripOverrule : GripOverrule
    {
        /// <summary>
        /// Holds the single registered overrule; non-null means Register has already run, so
        /// repeated calls add nothing.
        /// </summary>
        private static WindowGripOverrule? _instance;

        private const string MAIN_DICT = "MelteRex_BIM_Data";
        private const string KEY_WINDOW = "BIM_WINDOW";

        // Centro-param dell'ULTIMO movimento durante il drag, da applicare a
        // fine trascinamento.
        public static double PendingCenterParam { get; private set; }
        /// <summary>
        /// Null when nothing is pending; MoveGripPointsAt sets it on each move and
        /// ConsumePendingUpdate resets it.
        /// </summary>
        public static ObjectId PendingWindowId { get; private set; } = ObjectId.Null;

        /// <summary>
        /// Returns false with a null id when nothing is pending. On true the id is cleared, so a
        /// second call reports nothing, while PendingCenterParam keeps its last value.
        /// </summary>
        public static bool ConsumePendingUpdate(out ObjectId windowId, out double centerParam)
        {
            windowId = PendingWindowId;
            centerParam = PendingCenterParam;
            if (windowId.IsNull) return false;
            PendingWindowId = ObjectId.Null;
            return true;
        }

        public static void Register()
        {
            if (_instance != null) return;
            _instance = new WindowGripOverrule();
            Overrule.AddOverrule(RXObject.GetClass(typeof(Polyline)), _instance, false);
            // Turns overruling on globally; without it the added overrule is not consulted.
            Overrule.Overruling = true;
        }

        public static void Unregister()
        {
            if (_instance == null) return;
            Overrule.RemoveOverrule(RXObject.GetClass(typeof(Polyline)), _instance);
            // Clearing the instance lets a later Register add a fresh overrule.
            _instance = null;
        }

        public override bool IsApplicable(RXObject overruledSubject)
        {
            // Una finestra è una Polyline con XRecord:
            //   MelteRex_BIM_Data / BIM_WINDOW → finestra; overrule APPLICABILE
            if (overruledSubject is not Polyline pl) return false;
            if (pl.ObjectId.IsNull) return false;
            // A polyline without an extension dictionary cannot carry window data, so it keeps the
            // default grips.
            if (pl.ExtensionDictionary == ObjectId.Null) return false;

            // Any failure while opening the dictionaries counts as not a window, so the polyline
            // keeps standard grips.
            try
            {
                ObjectId extDictId = pl.ExtensionDictionary;
                using var extDict = (DBDictionary)extDictId.Open(OpenMode.ForRead);
                if (!extDict.Contains(MAIN_DICT)) return false;

                using var evroTecDict = (DBDictionary)extDict.GetAt(MAIN_DICT).Open(OpenMode.ForRead);
                // KEY_WINDOW discrimina la finestra.
                return evroTecDict.Contains(KEY_WINDOW);
            }
            catch { return false; }
        }

        public override void GetGripPoints(Entity entity, GripDataCollection grips,
            double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            // The context is reset first so that, if any check below fails, MoveGripPointsAt finds
            // it invalid and uses the base behavior instead of the previous window's wall data.
            _gripCtx = new GripContext { IsValid = false };

            // The base grips are kept, and the center grip is added alongside them.
            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);

            if (entity is not Polyline pl || pl.NumberOfVertices < 4) return;

            // The repository cache is tried first. On a miss, the model is read straight from the
            // Xrecord, which also fills the cache.
            WindowModel? model = WindowRepository.Peek(pl.ObjectId) ?? LoadWindowModelDirect(pl);
            if (model == null) return;
            WindowStyle? winStyle = WindowStyleManager.Get(model.StyleName);
            if (winStyle == null) return;

            // The center grip is added only after the wall context is built, so it appears only
            // when the drag has wall data to follow.
            if (!PrepareGripContext(pl, model, winStyle)) return;

            Point3d center = WindowGeomUtils.GetPolylineCenter(pl);

            var wgd = new WindowGripData { GripPoint = center };
            grips.Add(wgd);
        }

        // ── MoveGripPointsAt ─────────────────────────────────────────────
        // Chiamata da AutoCAD durante il drag.
        //
        // Se _gripCtx non è valido o il grip non è il nostro, si delega
        // al comportamento base.
        public override void MoveGripPointsAt(Entity entity, GripDataCollection grips,
            Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            if (!_gripCtx.IsValid) { base.MoveGripPointsAt(entity, grips, offset, bitFlags); return; }

            if (entity is not Polyline pl) { base.MoveGripPointsAt(entity, grips, offset, bitFlags); return; }

            bool hasOurGrip = false;
            foreach (GripData g in grips)
                if (g is WindowGripData) { hasOurGrip = true; break; }
            if (!hasOurGrip) { base.MoveGripPointsAt(entity, grips, offset, bitFlags); return; }

            // Only the part of the drag along the wall axis counts; the perpendicular part is
            // dropped. Example: AxisDir (1,0,0) and offset (0.5,0.3,0) give proj 0.5, and with
            // OriginalCenter 2.0 the candidate center is 2.5. ClampCenterParam then limits that
            // candidate using half the window width and the wall length.
            double proj = offset.DotProduct(_gripCtx.AxisDir);
            double halfW = _gripCtx.Width / 2.0;

            double newCenter = WindowGeomUtils.ClampCenterParam(
                _gripCtx.OriginalCenter + proj,
                halfW,
                _gripCtx.WallLength);

            // Salva per applicazione a fine drag
            PendingWindowId = _gripCtx.WindowId;
            PendingCenterParam = newCenter;

            // Sposta la polyline lungo l'asse del muro
            double shiftLen = newCenter - _gripCtx.OriginalCenter;
            var displacement = _gripCtx.AxisDir * shiftLen;
            pl.TransformBy(Matrix3d.Displacement(displacement));
        }

        // ── PrepareGripContext ───────────────────────────────────────────
        private bool PrepareGripContext(Polyline pl, WindowModel model, WindowStyle winStyle)
        {
            // The window stores its wall as a handle; a missing or erased wall means no
            // constrained grip.
            ObjectId wallId = WindowRepository.HandleToObjectId(pl.Database, model.HostWallHandle);
            if (wallId.IsNull || wallId.IsErased) return false;

            // Any exception while opening the wall or reading its data returns false and leaves
            // the context invalid.
            try
            {
                using var wallCurve = (Curve)wallId.Open(OpenMode.ForRead);

                WallModel? wallModel = WallRepository.Peek(wallCurve, false);
                if (wallModel == null) return false;

                string wallStyleName = wallModel.Style.StyleName;
                double wallOffset = wallModel.Params.JustificationOffset;
                WallStyle? stdWall = StyleManager.Get(wallStyleName);
                if (stdWall == null) return false;

                // The left and right distances come from the style thickness and the wall's
                // justification offset.
                BimGeomUtils.ComputeOffsets(stdWall.Thickness, wallOffset, out double distL, out double distR);

                // The axis is the straight start-to-end direction of the wall curve, and
                // WallLength is that same chord distance. The center parameter is therefore
                // handled as a distance along this chord.
                Vector3d axisDir = (wallCurve.EndPoint - wallCurve.StartPoint).GetNormal();

                _gripCtx = new GripContext
                {
                    IsValid = true,
                    WindowId = pl.ObjectId,
                    OriginalCenter = model.CenterParam,
                    Width = winStyle.Width,
                    WallLength = wallCurve.StartPoint.DistanceTo(wallCurve.EndPoint),
                    WallStart = wallCurve.StartPoint,
                    AxisDir = axisDir,
                    Normal = new Vector3d(-axisDir.Y, axisDir.X, 0),
                    DistL = distL,
                    DistR = distR
                };
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the window straight from its Xrecord when the repository has no cached model.
        /// </summary>
        private static WindowModel? LoadWindowModelDirect(Polyline pl)
        {
            try
            {
                if (pl.ExtensionDictionary.IsNull) return null;
                using var extDict = (DBDictionary)pl.ExtensionDictionary.Open(OpenMode.ForRead);
                if (!extDict.Contains(MAIN_DICT)) return null;
                using var evroTecDict = (DBDictionary)extDict.GetAt(MAIN_DICT).Open(OpenMode.ForRead);
                if (!evroTecDict.Contains(KEY_WINDOW)) return null;
                using var xr = (Xrecord)evroTecDict.GetAt(KEY_WINDOW).Open(OpenMode.ForRead);

                using var rb = xr.Data;
                if (rb == null) return null;
                var tv = rb.AsArray();
                // The expected order is host wall handle, style name, then center parameter. Fewer
                // than three values means no model, and values of the wrong type make the casts
                // throw, which the catch turns into null.
                if (tv.Length < 3) return null;

                var model = new WindowModel
                {
                    HostWallHandle = (string)tv[0].Value,
                    StyleName = (string)tv[1].Value,
                    CenterParam = (double)tv[2].Value
                };
                // Populate cache so next calls are fast
                WindowRepository.UpdateCacheEntry(pl.ObjectId, model);
                return model;
            }
            catch { return null; }
        }

        /// <summary>
        /// Set by GetGripPoints and read by MoveGripPointsAt on the one registered instance, so it
        /// holds the geometry of the most recent window whose grips were requested.
        /// </summary>
        private GripContext _gripCtx;
        private struct GripContext
        {
            public bool IsValid;
            public ObjectId WindowId;
            public double OriginalCenter;
            public double Width;
            public double WallLength;
            public Point3d WallStart;
            public Vector3d AxisDir;
            public Vector3d Normal;
            public double DistL;
            public double DistR;
        }
    }
}
