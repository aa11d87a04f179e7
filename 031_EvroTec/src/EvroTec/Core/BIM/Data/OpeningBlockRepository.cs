/*
 * Keeps opening data in an Xrecord attached to each entity under one key: host wall handle,
 * position along the wall, width, class name, height and sill height. The same data is mirrored in
 * a static cache grouped by host wall handle. Save writes the record and updates the cache, while
 * RebuildCache clears the cache and reloads it from every block reference in model space. Callers
 * then read openings per wall from the cache through GetOpeningsForWall and GetOpeningGaps without
 * a transaction; GetOpeningGaps turns each opening into a start and end parameter interval.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Model;
using System.Collections.Generic;
using System.Linq;

namespace EvroTec.Core.BIM.Data
{
    public static class OpeningBlockRepository
    {
        /// <summary>
        /// Key under which each entity's opening Xrecord is written and read.
        /// </summary>
        private const string KEY_OPENING = "BIM_OPENING";

        /// <summary>Legge il modello Opening dall'Xrecord dell'entità.</summary>
        public static OpeningModel Load(Autodesk.AutoCAD.DatabaseServices.Transaction tr, ObjectId id)
        {
            var entity = (Entity)tr.GetObject(id, OpenMode.ForRead);
            var rb = entity.GetXRecordData(tr, KEY_OPENING);
            // A null buffer means the entity carries no opening data.
            if (rb == null) return null;

            var data = rb.AsArray();
            rb.Dispose();

            // Four values are the minimum (handle, center parameter, width, class name); fewer
            // yield null.
            if (data.Length < 4) return null;

            var model = new OpeningModel
            {
                HostWallHandle = (string)data[0].Value,
                CenterParam = (double)data[1].Value,
                Width = (double)data[2].Value,
                ClassName = (string)data[3].Value
            };

            // Height and sill height are read only when both are present, so a four- or five-value
            // record leaves them unset by this method.
            if (data.Length >= 6)
            {
                model.Height = (double)data[4].Value;
                model.SillHeight = (double)data[5].Value;
            }

            return model;
        }

        /// <summary>Scrive il modello Opening nell'Xrecord dell'entità.</summary>
        public static void Save(Autodesk.AutoCAD.DatabaseServices.Transaction tr, ObjectId id, OpeningModel model)
        {
            // Opened for write because the Xrecord is attached to the entity itself.
            var entity = (Entity)tr.GetObject(id, OpenMode.ForWrite);

            // All six values are always written in the order Load reads them, so every record
            // saved here carries height and sill height.
            using (var rb = new ResultBuffer(
                new TypedValue((int)DxfCode.Text, model.HostWallHandle),
                new TypedValue((int)DxfCode.Real, model.CenterParam),
                new TypedValue((int)DxfCode.Real, model.Width),
                new TypedValue((int)DxfCode.Text, model.ClassName),
                new TypedValue((int)DxfCode.Real, model.Height),
                new TypedValue((int)DxfCode.Real, model.SillHeight)))
            {
                entity.SetXRecord(tr, KEY_OPENING, rb);
            }

            // Unlike Load, Save also updates the cache, so the cache stays in step without a
            // rebuild.
            UpdateCacheEntry(id, model);
        }

        /// <summary>Accesso diretto alla cache senza aprire transazione.</summary>
        public static OpeningModel Peek(ObjectId id)
        {
            foreach (var list in _cache.Values)
            {
                // FirstOrDefault on a struct yields an entry whose Id is ObjectId.Null when
                // nothing matches, so the Id check separates a real hit from that default.
                var entry = list.FirstOrDefault(e => e.Id == id);
                if (entry.Id == id) return entry.Model;
            }
            return null;
        }

        /// <summary>Controlla se l'entità ha dati Opening BIM.</summary>
        public static bool HasOpeningData(ObjectId id, Autodesk.AutoCAD.DatabaseServices.Transaction tr)
        {
            var entity = (Entity)tr.GetObject(id, OpenMode.ForRead);
            var rb = entity.GetXRecordData(tr, KEY_OPENING);
            // Only checks that a record exists, not its length, so Load can still return null for
            // an entity reported true here.
            if (rb != null)
            {
                rb.Dispose();
                return true;
            }
            return false;
        }

        // ── Cache ──────────────────────────────────────────────

        private static readonly Dictionary<string, List<OpeningCacheEntry>> _cache = new Dictionary<string, List<OpeningCacheEntry>>();

        /// <summary>
        /// Pairs an entity id with its model; copies of an entry share the same model object.
        /// </summary>
        public struct OpeningCacheEntry
        {
            public ObjectId Id;
            public OpeningModel Model;
        }

        /// <summary>Ricostruisce l'intera cache dal database.</summary>
        public static void RebuildCache(Autodesk.AutoCAD.DatabaseServices.Database db)
        {
            // Cleared first so entries for erased or changed entities do not survive the rebuild.
            _cache.Clear();

            // An open-close transaction is used only for reading and is disposed without Commit.
            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                var modelSpace = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

                foreach (ObjectId id in modelSpace)
                {
                    // The class test on the ObjectId skips entities that are not block references
                    // without opening them; each block reference is then opened by Load.
                    if (id.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(BlockReference))))
                    {
                        var model = Load(tr, id);
                        if (model != null)
                        {
                            UpdateCacheEntry(id, model);
                        }
                    }
                }
            }
        }

        public static void UpdateCacheEntry(ObjectId id, OpeningModel model)
        {
            string wallHandle = model.HostWallHandle;
            // A list for a new wall handle is created on first use; lists emptied by later
            // removals stay in the map.
            if (!_cache.TryGetValue(wallHandle, out var list))
            {
                list = new List<OpeningCacheEntry>();
                _cache[wallHandle] = list;
            }

            // Removing before adding lets an opening appear once; every wall's list is
            // cleaned, so an opening moved to another wall no longer stays under its old wall.
            RemoveCacheEntry(id);
            list.Add(new OpeningCacheEntry { Id = id, Model = model });
        }

        public static void RemoveCacheEntry(ObjectId id)
        {
            foreach (var list in _cache.Values)
            {
                // Drops every entry with this id from every wall's list.
                list.RemoveAll(e => e.Id == id);
            }
        }

        public static void ClearCache()
        {
            _cache.Clear();
        }

        /// <summary>Ritorno gli opening per una data parete dalla cache.</summary>
        public static List<OpeningCacheEntry> GetOpeningsForWall(string wallHandle)
        {
            if (_cache.TryGetValue(wallHandle, out var list))
            {
                // The cached list itself is returned, so changes a caller makes to it change the
                // cache.
                return list;
            }
            // An unknown wall gets a fresh empty list that is not stored in the cache.
            return new List<OpeningCacheEntry>();
        }

        /// <summary>Restituisce i WallGap dati dalle finestre e porte associate a una parete.</summary>
        public static List<WallGap> GetOpeningGaps(string wallHandle)
        {
            var gaps = new List<WallGap>();
            var opening_entries = GetOpeningsForWall(wallHandle);

            foreach (var entry in opening_entries)
            {
                var opening = entry.Model;
                // Each gap spans the width centred on CenterParam: centre 3.0 and width 1.2 give
                // 2.4 to 3.6.
                double half_w = opening.Width / 2.0;
                double start_param = opening.CenterParam - half_w;
                double end_param = opening.CenterParam + half_w;

                // IntersectingWallId is set to the opening's own ObjectId.
                gaps.Add(new WallGap
                {
                    StartParam = start_param,
                    EndParam = end_param,
                    IntersectingWallId = entry.Id
                });
            }

            return gaps;
        }

        public static ObjectId HandleToObjectId(Autodesk.AutoCAD.DatabaseServices.Database db, string handleStr)
        {
            try
            {
                // The handle text is read as hexadecimal, so "1A3" becomes 419.
                long handleVal = global::System.Convert.ToInt64(handleStr, 16);
                var handle = new Handle(handleVal);
                // Passing false asks only for an existing id and creates none for an unknown
                // handle.
                return db.GetObjectId(false, handle, 0);
            }
            catch
            {
                // Any failure, such as a non-hex string or a failing lookup, returns ObjectId.Null
                // instead of throwing.
                return ObjectId.Null;
            }
        }
    }
}
