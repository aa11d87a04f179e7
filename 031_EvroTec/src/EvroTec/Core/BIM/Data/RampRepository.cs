using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Data
{
    /// <summary>
    /// Persistenza dei dati rampa su/da XRecord "BIM_RAMP".
    /// Ogni rampa è rappresentata da:
    ///   - BIM_RAMP sull'entità 3D (Solid3d o Polyline di falda)
    ///   - BIM_RAMP sulla curva del lato destro (se lato A3 Both)
    /// </summary>
    public static class RampRepository
    {
        // ─────────────── Salva ───────────────

        /// <summary>
        /// Salva i dati rampa come XRecord "BIM_RAMP" su una entità.
        /// Layout: [70]=1, [1]=RampName, [70]=Side(int), [40]=WidthLeft, [40]=WidthRight,
        ///   [40]=BaseZ, [40]=TopZ, [40]=SlabThicknessStart, [40]=SlabThicknessEnd,
        ///   [40]=TransitionLength, [40]=LevelInterval,
        ///   [1]=SourceLayer, [1]=RightCurveHandle, [1]=ConnectedLandingHandle
        /// </summary>
        public static void SaveRamp(Transaction tr, ObjectId entityId, RampModel model)
        {
            // The field order is the contract with LoadRamp, which reads by position. The leading
            // 70=1 sits at index 0 and is never checked on load. Null strings are stored as "RP"
            // or "" so that all 14 values are always present.
            var rb = new ResultBuffer(
                new TypedValue(70, (short)1),
                new TypedValue(1, model.RampName ?? "RP"),
                new TypedValue(70, (short)(int)model.Side),
                new TypedValue(40, model.WidthLeft),
                new TypedValue(40, model.WidthRight),
                new TypedValue(40, model.BaseZAbsolute),
                new TypedValue(40, model.TopZAbsolute),
                new TypedValue(40, model.SlabThicknessStart),
                new TypedValue(40, model.SlabThicknessEnd),
                new TypedValue(40, model.TransitionLength),
                new TypedValue(40, model.LevelInterval),
                new TypedValue(1, model.SourceLayer ?? ""),
                new TypedValue(1, model.RightCurveHandle ?? ""),
                new TypedValue(1, model.ConnectedLandingHandle ?? ""));

            // The buffer is disposed after writing, so WriteXRecord must not keep it.
            using (rb)
                BimLayerUtils.WriteXRecord(tr, entityId, "BIM_RAMP", rb);
        }

        /// <summary>
        /// Legge il BIM_RAMP da un'entità.
        /// </summary>
        public static RampModel? LoadRamp(Transaction tr, ObjectId entityId)
        {
            var rb = BimLayerUtils.ReadXRecord(tr, entityId, "BIM_RAMP");
            if (rb == null) return null;
            var t = rb.AsArray();
            // Records with fewer than 14 values give null instead of a partial model. Extra
            // trailing values are ignored.
            if (t.Length < 14) return null;
            try
            {
                // The hard casts throw if a value has an unexpected DXF type, for example a short
                // where a double is expected; the catch then turns that into null.
                return new RampModel
                {
                    RampName = t[ 1].Value as string ?? "RP",
                    Side = (RampSide)(short)t[2].Value!,
                    WidthLeft = (double)t[3].Value!,
                    WidthRight = (double)t[4].Value!,
                    BaseZAbsolute = (double)t[5].Value!,
                    TopZAbsolute = (double)t[6].Value!,
                    SlabThicknessStart = (double)t[7].Value!,
                    SlabThicknessEnd = (double)t[8].Value!,
                    TransitionLength = (double)t[9].Value!,
                    LevelInterval = (double)t[10].Value!,
                    SourceLayer = t[11].Value as string ?? "",
                    RightCurveHandle = t[12].Value as string ?? "",
                    ConnectedLandingHandle = t[13].Value as string ?? "",
                };
            }
            catch { return null; }
        }

        // ─────────────── Ricerca rampe nel disegno ───────────────

        /// <summary>
        /// Cerca tutte le curve che portano il BIM_RAMP e sono sul layer indicato.
        /// Ritorna (ObjectId, RampModel, Curve).
        /// </summary>
        public static List<(ObjectId Id, RampModel Model, Curve Curve)> FindRampsOnLayer(
            Database db, Transaction tr, string layerName)
        {
            var result = new List<(ObjectId, RampModel, Curve)>();
            // Only the current space is scanned, model or paper, not every layout, so ramps in
            // other spaces are not found.
            var ms = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead);

            foreach (ObjectId id in ms)
            {
                try
                {
                    var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent == null || ent.IsErased) continue;
                    if (!ent.Layer.Equals(layerName, StringComparison.OrdinalIgnoreCase)) continue;
                    // Solids are skipped here; only curves that carry BIM_RAMP are returned.
                    if (ent is not Curve curve) continue;
                    // This cheaper existence check comes before the full parse; records that are
                    // present but malformed are still dropped by LoadRamp.
                    if (!BimLayerUtils.HasXRecord(tr, id, "BIM_RAMP")) continue;

                    var model = LoadRamp(tr, id);
                    if (model != null)
                        result.Add((id, model, curve));
                }
                catch { /* skip */ }
            }
            return result;
        }

        // ─────────────── Purge rampe dal DB ───────────────

        /// <summary>
        /// Cancella tutti i Solid3d sul layer indicato che hanno XRecord "RAMP_SRC"
        /// con il dato handle.
        /// </summary>
        public static int PurgeRampSolids(Database db, Transaction tr, string targetLayer, string srcHandle)
        {
            return PurgeBySrcHandle(db, tr, targetLayer, srcHandle, onlySolid3d: true);
        }

        /// <summary>
        /// Cancella tutte le entità sul layer indicato che hanno
        /// XRecord "RAMP_SRC" con il dato handle.
        /// </summary>
        public static int PurgeRamp2D(Database db, Transaction tr, string sourceLayer, string srcHandle)
        {
            return PurgeBySrcHandle(db, tr, sourceLayer, srcHandle, onlySolid3d: false);
        }

        private static int PurgeBySrcHandle(Database db, Transaction tr,
            string layerName, string srcHandle, bool onlySolid3d)
        {
            var ms = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead);
            // IDs are collected first and erased afterwards, so the block record is not changed
            // while it is being enumerated.
            var toErase = new List<ObjectId>();

            foreach (ObjectId id in ms)
            {
                try
                {
                    var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent == null || ent.IsErased) continue;
                    if (!ent.Layer.Equals(layerName, StringComparison.OrdinalIgnoreCase)) continue;
                    if (onlySolid3d && ent is not Solid3d) continue;

                    string? src = BimLayerUtils.ReadXRecordString(tr, id, "RAMP_SRC");
                    // The handle match ignores case because handles are hex strings. A missing
                    // RAMP_SRC gives null, which never matches a non-null srcHandle.
                    if (string.Equals(src, srcHandle, StringComparison.OrdinalIgnoreCase))
                        toErase.Add(id);
                }
                catch { }
            }

            foreach (ObjectId id in toErase)
                ((Entity)tr.GetObject(id, OpenMode.ForWrite)).Erase();

            return toErase.Count;
        }

        // ─────────────── Estrai curva lato destro ───────────────

        /// <summary>
        /// Se la rampa è lato Both, ritorna la curva destra
        /// leggendo il handle in RightCurveHandle. Altrimenti ritorna null.
        /// </summary>
        public static Curve? GetRightCurve(Database db, Transaction tr, RampModel model)
        {
            if (model.Side != RampSide.Both) return null;
            if (string.IsNullOrWhiteSpace(model.RightCurveHandle)) return null;

            try
            {
                // The stored handle is parsed as hexadecimal, for example "2A3F" becomes 10815. A
                // bad string throws and is caught, giving null.
                long hVal = Convert.ToInt64(model.RightCurveHandle, 16);
                var handle = new Handle(hVal);
                // A handle that is no longer in the database, such as a deleted curve, gives null
                // instead of a throw.
                if (!db.TryGetObjectId(handle, out var id)) return null;
                return tr.GetObject(id, OpenMode.ForRead) as Curve;
            }
            catch { return null; }
        }
    }
}
