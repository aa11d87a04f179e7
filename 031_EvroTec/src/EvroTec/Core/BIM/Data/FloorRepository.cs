/*
 * Stores slab data as two XRecords through DictionaryExtensions, keeping parsed models in a static
 * cache keyed by ObjectId. The first record holds the "SOLAIO" tag, both offsets and the material
 * name; the second holds a soft pointer to the slab type. Load parses both records and caches the
 * result. Save writes both records and updates the cache. Peek reads only the cache. RebuildCache,
 * GetFloorsOnLayer and GetAll all go through Load, so every scan also refreshes the cache for each
 * slab it finds.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Data
{
    /// <summary>
    /// Читает и пишет BIM-данные плиты (UpperOffset, LowerOffset) в XRecord и держит кеш.
    /// </summary>
    public static class FloorRepository
    {
        private const string KEY = "BIM_SOLAIO";
        /// <summary>Отдельная запись — тип плиты храним как ObjectId со своим кодом.</summary>
        private const string KEY_BIMTYPE = "BimType";

        public static FloorModel Load(Transaction tr, ObjectId id)
        {
            var ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
            var rb = ent.GetXRecordData(tr, KEY);
            // Returns null when there is no extension dictionary, sub-dictionary or key. In that
            // case the cache is left untouched, so an older entry for this id can remain.
            if (rb == null) return null;

            var data = rb.AsArray();
            // The values are already copied into the array, so the buffer can be released before
            // parsing.
            rb.Dispose();
            // Three values are required: the tag and two offsets. A fourth value, the material, is
            // optional, so a three-value record still loads with MaterialName left at the model's
            // default.
            if (data.Length < 3) return null;
            if ((string)data[0].Value != "SOLAIO") return null;

            var model = new FloorModel
            {
                UpperOffset = (double)data[1].Value,
                LowerOffset = (double)data[2].Value
            };
            if (data.Length >= 4)
                model.MaterialName = (string)data[3].Value;

            // Тип плиты — отдельная ObjectId-запись.
            var btRb = ent.GetXRecordData(tr, KEY_BIMTYPE);
            // Without a type record, BimType.TypeId keeps whatever value FloorModel gives it by
            // default.
            if (btRb != null)
            {
                var btData = btRb.AsArray();
                btRb.Dispose();
                // Only an entry with the soft-pointer code is accepted; any other code leaves
                // TypeId unchanged.
                if (btData.Length >= 1 && btData[0].TypeCode == (short)DxfCode.SoftPointerId)
                    model.BimType.TypeId = (ObjectId)btData[0].Value;
            }

            _cache[id] = model;  // обновляем кеш
            return model;
        }

        public static void Save(Transaction tr, ObjectId id, FloorModel model)
        {
            var ent = (Entity)tr.GetObject(id, OpenMode.ForWrite);
            // Four values are always written. A null MaterialName is stored as "CLS", so a model
            // loaded with null comes back as "CLS" after one Save.
            using (var rb = new ResultBuffer(
                new TypedValue((int)DxfCode.Text, "SOLAIO"),
                new TypedValue((int)DxfCode.Real, model.UpperOffset),
                new TypedValue((int)DxfCode.Real, model.LowerOffset),
                new TypedValue((int)DxfCode.Text, model.MaterialName ?? "CLS")))
            {
                ent.SetXRecord(tr, KEY, rb);
            }

            // A null or erased type removes the old record instead of leaving it in place, so a
            // later Load does not pick up the previous type.
            if (!model.BimType.TypeId.IsNull && !model.BimType.TypeId.IsErased)
            {
                using (var btRb = new ResultBuffer(
                    new TypedValue((int)DxfCode.SoftPointerId, model.BimType.TypeId)))
                {
                    ent.SetXRecord(tr, KEY_BIMTYPE, btRb);
                }
            }
            else
            {
                ent.RemoveXRecord(tr, KEY_BIMTYPE);
            }

            _cache[id] = model;  // обновляем кеш сразу
        }

        public static bool HasFloorData(ObjectId id, Transaction tr)
        {
            // Only checks that the record exists, not its tag or length, so this can return true
            // for an entity where Load returns null.
            var ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
            var rb = ent.GetXRecordData(tr, KEY);
            if (rb != null) { rb.Dispose(); return true; }
            return false;
        }

        /// <summary>Cache-first: возвращает данные без открытия транзакций. null если не в кеше.</summary>
        public static FloorModel Peek(ObjectId id)
            => _cache.TryGetValue(id, out var m) ? m : null;

        // ======================================================
        // Cache
        // ======================================================

        private static readonly Dictionary<ObjectId, FloorModel> _cache = new Dictionary<ObjectId, FloorModel>();

        /// <summary>
        /// Сканирует Model Space и заполняет кеш.
        /// После этого Peek() возвращает данные мгновенно без I/O.
        /// </summary>
        public static void RebuildCache(Database db)
        {
            // Clearing first drops entities that no longer carry slab data.
            _cache.Clear();
            // The transaction is owned and disposed here and never committed; it is used only for
            // reading.
            using var tr = db.TransactionManager.StartOpenCloseTransaction();
            var btr = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

            // Отбираем только Polyline-объекты, чтобы не открывать каждый объект в сцене.
            foreach (ObjectId id in btr)
            {
                if (!id.ObjectClass.IsDerivedFrom(Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(Polyline))))
                    continue;
                // Only valid records reach the cache, because Load returns early before caching
                // anything else.
                Load(tr, id);
            }
        }

        /// <summary>Удалить один объект из кеша.</summary>
        public static void RemoveCacheEntry(ObjectId id) => _cache.Remove(id);
        /// <summary>Очищает кеш.</summary>
        public static void ClearCache() => _cache.Clear();

        // ======================================================
        // Поиск по слою
        // ======================================================

        /// <summary>
        /// Возвращает все плиты (Polyline с данными BIM_SOLAIO) на указанном слое.
        /// </summary>
        public static List<(ObjectId Id, FloorModel Model)> GetFloorsOnLayer(
            Database db, Transaction tr, string layerName)
        {
            // Uses the caller's transaction, so the entities stay open as long as that transaction
            // does.
            var btr = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

            var polyClass = Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(Polyline));
            var result = new List<(ObjectId, FloorModel)>();

            foreach (ObjectId id in btr)
            {
                if (!id.ObjectClass.IsDerivedFrom(polyClass)) continue;
                var ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
                // The comparison ignores case, so layer "Solai" matches a layerName of "SOLAI".
                if (!ent.Layer.Equals(layerName, global::System.StringComparison.OrdinalIgnoreCase))
                    continue;

                var model = FloorRepository.Load(tr, id);
                if (model != null) result.Add((id, model));
            }
            return result;
        }
        /// <summary>
        /// Возвращает все плиты из сцены (любой слой) вместе с их слоем.
        /// </summary>
        public static List<(ObjectId Id, FloorModel Model, string Layer)>
            GetAll(Database db, Transaction tr)
        {
            var btr = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

            var polyClass = Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(Polyline));
            var result = new List<(ObjectId, FloorModel, string)>();

            foreach (ObjectId id in btr)
            {
                if (!id.ObjectClass.IsDerivedFrom(polyClass)) continue;
                var ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
                // Every layer is included, and the layer name comes from the same entity that was
                // opened for the check.
                var model = FloorRepository.Load(tr, id);
                if (model != null) result.Add((id, model, ent.Layer));
            }
            return result;
        }
    }
}
