/*
 * Reads and writes ceiling data stored as an XRecord under the key BIM_SOFFITTO on model-space
 * polylines, and keeps a static cache of models keyed by ObjectId. Load and Save both update the
 * cache, so Peek returns something for an id only after one of them has run for it, directly or
 * through a scan. RebuildCache clears the cache and runs Load on each model-space polyline inside
 * its own open-close transaction. GetCeilingsOnLayer and GetAll scan model space the same way and
 * call Load, so they refresh the cache as they go.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Data
{
    /// <summary>
    /// Repository XRecord per soffitti.
    /// Chiave: BIM_SOFFITTO
    ///   [0] DXF 1     KIND ("SOFFITTO")
    ///   [1] DXF 40    UPPER_OFFSET
    ///   [2] DXF 40    LOWER_OFFSET
    ///   [3] DXF 1     MATERIAL_NAME
    /// </summary>
    public static class CeilingRepository
    {
        private const string KEY = "BIM_SOFFITTO";

        /// <summary>
        /// A Load that returns null does not remove an existing entry, so an id keeps its last
        /// model until RemoveCacheEntry, ClearCache or RebuildCache runs.
        /// </summary>
        private static readonly Dictionary<ObjectId, CeilingModel> _cache = new Dictionary<ObjectId, CeilingModel>();

        public static CeilingModel Load(Transaction tr, ObjectId id)
        {
            ResultBuffer rb = ((Entity)(object)tr.GetObject(id, OpenMode.ForRead))
                .GetXRecordData(tr, KEY);
            // A null buffer means the entity carries no record under KEY.
            if (rb == null) return null;

            TypedValue[] vals = rb.AsArray();
            // The buffer is disposed once its values are copied into the array.
            rb.Dispose();

            // The kind tag and both offsets are required; with exactly three values MaterialName
            // is left at the model's default. For example, {"SOFFITTO", 2.7, 0.3} gives
            // UpperOffset 2.7 and LowerOffset 0.3 and reads no material.
            if (vals.Length < 3) return null;
            // Records under the same key whose first value is another kind tag are rejected.
            if ((string)vals[0].Value != "SOFFITTO")
                return null;

            CeilingModel model = new CeilingModel
            {
                UpperOffset = (double)vals[1].Value,
                LowerOffset = (double)vals[2].Value,
            };
            if (vals.Length >= 4)
                model.MaterialName = (string)vals[3].Value;

            _cache[id] = model;
            return model;
        }

        public static void Save(Transaction tr, ObjectId id, CeilingModel model)
        {
            Entity ent = (Entity)(object)tr.GetObject(id, OpenMode.ForWrite);
            // Values are written in the order Load reads them. A null MaterialName is stored as
            // "CLS", so reloading returns "CLS" instead of null.
            using (ResultBuffer rb = new ResultBuffer(
                new TypedValue((int)DxfCode.Text, "SOFFITTO"),
                new TypedValue((int)DxfCode.Real, model.UpperOffset),
                new TypedValue((int)DxfCode.Real, model.LowerOffset),
                new TypedValue((int)DxfCode.Text, model.MaterialName ?? "CLS")))
            {
                ent.SetXRecord(tr, KEY, rb);
            }
            // The cache holds the caller's own model instance, so later changes to it show through
            // Peek.
            _cache[id] = model;
        }

        /// <summary>
        /// Only checks that the record exists, not its tag or length, so this can be true for an id
        /// where Load returns null.
        /// </summary>
        public static bool HasCeilingData(ObjectId id, Transaction tr)
        {
            ResultBuffer rb = ((Entity)(object)tr.GetObject(id, OpenMode.ForRead))
                .GetXRecordData(tr, KEY);
            if (rb != null) { rb.Dispose(); return true; }
            return false;
        }

        public static CeilingModel Peek(ObjectId id)
        {
            return _cache.TryGetValue(id, out CeilingModel m) ? m : null;
        }

        public static void RebuildCache(Database db)
        {
            _cache.Clear();
            // The transaction is created here, so RebuildCache needs no caller transaction.
            using (OpenCloseTransaction otr = db.TransactionManager.StartOpenCloseTransaction())
            {
                BlockTableRecord ms = (BlockTableRecord)otr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                foreach (ObjectId id in ms)
                {
                    // Non-polylines are skipped by checking the runtime class on the ObjectId,
                    // without opening the object.
                    bool isPline = id.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Polyline)));
                    if (!isPline) continue;

                    Load(otr, id);
                }
            }
        }

        public static void RemoveCacheEntry(ObjectId id)
        {
            _cache.Remove(id);
        }

        public static void ClearCache()
        {
            _cache.Clear();
        }

        /// <summary>
        /// Restituisce tutti i soffitti (Polyline con dati BIM_SOFFITTO)
        /// il cui Layer corrisponde a quello specificato.
        /// </summary>
        public static List<(ObjectId Id, CeilingModel Model)> GetCeilingsOnLayer(Database db, Transaction tr, string layerName)
        {
            List<(ObjectId, CeilingModel)> result = new List<(ObjectId, CeilingModel)>();

            BlockTableRecord ms = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

            foreach (ObjectId id in ms)
            {
                bool isPline = id.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Polyline)));
                if (!isPline) continue;

                Entity ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
                // Layer names match case-insensitively.
                if (!ent.Layer.Equals(layerName, global::System.StringComparison.OrdinalIgnoreCase))
                    continue;

                CeilingModel model = Load(tr, id);
                if (model != null)
                    result.Add((id, model));
            }
            return result;
        }

        /// <summary>
        /// Restituisce TUTTI i soffitti (Polyline con dati BIM_SOFFITTO) di tutti i layer.
        /// </summary>
        public static List<(ObjectId Id, CeilingModel Model, string Layer)> GetAll(Database db, Transaction tr)
        {
            List<(ObjectId, CeilingModel, string)> result = new List<(ObjectId, CeilingModel, string)>();

            BlockTableRecord ms = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

            foreach (ObjectId id in ms)
            {
                bool isPline = id.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Polyline)));
                if (!isPline) continue;

                Entity ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
                // The layer is read from the entity already open for this iteration.
                CeilingModel model = Load(tr, id);
                if (model != null)
                    result.Add((id, model, ent.Layer));
            }
            return result;
        }
    }
}
