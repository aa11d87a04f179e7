/*
 * Stores grid lines as Xrecords in a sub-dictionary of the drawing's named objects dictionary.
 * Each grid gets one record under GRID_<id>, and a separate counter record holds the next free id.
 * Save creates the sub-dictionary on demand, writes or overwrites a record and moves the counter
 * past the saved id. GetAll, Delete and GetNextId only read what exists and return an empty list,
 * false or 1 when the sub-dictionary is missing. A static map by id mirrors every model saved or
 * read, so PeekCache answers without a transaction; callers supply the transaction and nothing
 * here commits it.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTec.Core.BIM.Data
{
    /// <summary>
    /// Persists grid rows in Xrecord (NOD_KEY sub-dictionary). Each row: Type="GRIGLIA",
    /// Id, Label, X1, Y1, Z1, X2, Y2, Z2. NOT XData.
    /// </summary>
    public static class GridRepository
    {
        /// <summary>
        /// Entry in the named objects dictionary that holds the grid sub-dictionary; every method
        /// looks it up by this key.
        /// </summary>
        private const string NOD_KEY = "MelteRex_Grid_Data";
        /// <summary>
        /// Counter record inside the same sub-dictionary; it shares the GRID_ prefix, so code that
        /// scans GRID_ keys must reject it by its failed numeric parse.
        /// </summary>
        private const string NEXT_ID_KEY = "GRID_NEXT_ID";

        // ── Write ──────────────────────────────────────────────

        /// <summary>
        /// Writes GridModel to Xrecord after assigning label. Updates cache, advances NextId.
        /// </summary>
        public static void Save(Autodesk.AutoCAD.DatabaseServices.Database db,
            Autodesk.AutoCAD.DatabaseServices.Transaction tr, GridModel model)
        {
            // Passing true opens or creates the sub-dictionary for write, which SetAt and the
            // counter update below require.
            var gridDict = GetOrCreateGridDict(db, tr, true);
            string key = $"GRID_{model.GridId}";

            // A null or empty label is stored as the id text, so grid 7 with no label is written
            // with label "7".
            string label = string.IsNullOrEmpty(model.Label) ? model.GridId.ToString() : model.Label;

            // LoadFromDict reads these values back by index: marker, id, label, start X, Y, Z,
            // then end X, Y, Z. Any reorder must be matched there, and the record must keep at
            // least nine values.
            using var rb = new ResultBuffer(
                new TypedValue(1, "GRIGLIA"),
                new TypedValue(70, (short)model.GridId),
                new TypedValue(1, label),
                new TypedValue(40, model.StartPoint.X),
                new TypedValue(40, model.StartPoint.Y),
                new TypedValue(40, model.StartPoint.Z),
                new TypedValue(40, model.EndPoint.X),
                new TypedValue(40, model.EndPoint.Y),
                new TypedValue(40, model.EndPoint.Z)
            );

            // A record already stored for this id is overwritten in place, so saving twice never
            // leaves two records for one grid.
            if (gridDict.Contains(key))
            {
                var existing = (Xrecord)tr.GetObject(gridDict.GetAt(key), OpenMode.ForWrite);
                existing.Data = rb;
            }
            else
            {
                var xr = new Xrecord { Data = rb };
                gridDict.SetAt(key, xr);
                // The new Xrecord is registered with the transaction after SetAt so the
                // transaction manages it like the opened objects.
                tr.AddNewlyCreatedDBObject(xr, true);
            }

            // The cache keeps the caller's model object itself, so later changes to that object
            // show through PeekCache until it is replaced.
            _cache[model.GridId] = model;

            // Advance NextId if needed
            int currentNext = GetNextIdInternal(gridDict, tr);
            // The counter only moves forward: saving id 5 with counter 3 sets it to 6, while
            // saving id 2 with counter 6 leaves it at 6.
            if (model.GridId >= currentNext)
                SetNextId(gridDict, tr, model.GridId + 1);
        }

        // ── Read ───────────────────────────────────────────────

        private static GridModel LoadFromDict(Transaction tr, DBDictionary gridDict, int gridId)
        {
            // Returns null when the key is absent, the data is missing or shorter than nine
            // values, or the first value is not the marker; a valid record is also stored in the
            // cache.
            string key = $"GRID_{gridId}";
            if (!gridDict.Contains(key)) return null;

            var xr = (Xrecord)tr.GetObject(gridDict.GetAt(key), OpenMode.ForRead);
            TypedValue[] vals = xr.Data?.AsArray();
            if (vals == null || vals.Length < 9) return null;

            // Validate marker
            if ((vals[0].Value as string) != "GRIGLIA") return null;

            // Values are read by position as Save writes them; the id goes through Convert, so a
            // short is accepted, while the six coordinates are cast directly and must be doubles.
            var model = new GridModel
            {
                GridId = Convert.ToInt32(vals[1].Value),
                Label = vals[2].Value as string,
                StartPoint = new Point3d(
                    (double)vals[3].Value, (double)vals[4].Value, (double)vals[5].Value),
                EndPoint = new Point3d(
                    (double)vals[6].Value, (double)vals[7].Value, (double)vals[8].Value)
            };

            // Migration: label defaults to ID string
            if (string.IsNullOrEmpty(model.Label))
                model.Label = model.GridId.ToString();

            // Reading refreshes the cache, so GetAll repopulates it for every valid record.
            _cache[model.GridId] = model;
            return model;
        }

        /// <summary>Loads all grids. Iterates DBDictionary keys GRID_&lt;ID&gt;. Sorted by GridId.</summary>
        public static List<GridModel> GetAll(Autodesk.AutoCAD.DatabaseServices.Database db,
            Autodesk.AutoCAD.DatabaseServices.Transaction tr)
        {
            var result = new List<GridModel>();
            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
            // Read-only path: with no sub-dictionary the empty list is returned and nothing is
            // created.
            if (!nod.Contains(NOD_KEY)) return result;

            var gridDict = (DBDictionary)tr.GetObject(nod.GetAt(NOD_KEY), OpenMode.ForRead);

            foreach (DBDictionaryEntry entry in gridDict)
            {
                if (!entry.Key.StartsWith("GRID_", StringComparison.Ordinal)) continue;
                // This skips the counter entry: "GRID_NEXT_ID" passes the prefix test but
                // "NEXT_ID" is not a number. Records rejected by LoadFromDict are dropped without
                // error.
                if (!int.TryParse(entry.Key.Substring(5), out int gridId)) continue;

                var model = LoadFromDict(tr, gridDict, gridId);
                if (model != null) result.Add(model);
            }

            // Ordering by the numeric id puts 2 before 10, whatever order the dictionary yields
            // its keys in.
            return result.OrderBy(m => m.GridId).ToList();
        }

        // ── Delete ─────────────────────────────────────────────

        /// <summary>Removes the Xrecord and evicts from cache.</summary>
        public static bool Delete(Autodesk.AutoCAD.DatabaseServices.Database db,
            Autodesk.AutoCAD.DatabaseServices.Transaction tr, int gridId)
        {
            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
            // Returns false without creating anything when either the sub-dictionary or the record
            // is missing.
            if (!nod.Contains(NOD_KEY)) return false;

            var gridDict = (DBDictionary)tr.GetObject(nod.GetAt(NOD_KEY), OpenMode.ForWrite);
            string key = $"GRID_{gridId}";
            if (!gridDict.Contains(key)) return false;

            var xr = (Xrecord)tr.GetObject(gridDict.GetAt(key), OpenMode.ForWrite);
            // The entry is unlinked and the Xrecord erased. The counter is left unchanged, so
            // GetNextId does not hand out the deleted id again.
            gridDict.Remove(key);
            xr.Erase();

            // Eviction keeps PeekCache from returning a deleted grid.
            _cache.Remove(gridId);
            return true;
        }

        // ── NextId helpers ─────────────────────────────────────

        public static int GetNextId(Autodesk.AutoCAD.DatabaseServices.Database db,
            Autodesk.AutoCAD.DatabaseServices.Transaction tr)
        {
            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
            // With no sub-dictionary the first id is 1; the sub-dictionary is not created here and
            // is left for Save to create.
            if (!nod.Contains(NOD_KEY)) return 1;

            var gridDict = (DBDictionary)tr.GetObject(nod.GetAt(NOD_KEY), OpenMode.ForRead);
            return GetNextIdInternal(gridDict, tr);
        }

        /// <summary>
        /// Shared by GetNextId and Save; returns 1 when the counter record is missing or empty,
        /// otherwise its first value as an int.
        /// </summary>
        private static int GetNextIdInternal(DBDictionary gridDict, Transaction tr)
        {
            if (!gridDict.Contains(NEXT_ID_KEY)) return 1;

            var xr = (Xrecord)tr.GetObject(gridDict.GetAt(NEXT_ID_KEY), OpenMode.ForRead);
            TypedValue[] vals = xr.Data?.AsArray();
            if (vals == null || vals.Length < 1) return 1;
            return Convert.ToInt32(vals[0].Value);
        }

        private static void SetNextId(DBDictionary gridDict, Transaction tr, int nextId)
        {
            // The counter is stored as one 16-bit value under the same type code Save uses for the
            // grid id.
            using var rb = new ResultBuffer(new TypedValue(70, (short)nextId));

            if (gridDict.Contains(NEXT_ID_KEY))
            {
                var xr = (Xrecord)tr.GetObject(gridDict.GetAt(NEXT_ID_KEY), OpenMode.ForWrite);
                xr.Data = rb;
            }
            else
            {
                var xr = new Xrecord { Data = rb };
                gridDict.SetAt(NEXT_ID_KEY, xr);
                tr.AddNewlyCreatedDBObject(xr, true);
            }
        }

        // ── Infra ──────────────────────────────────────────────

        private static DBDictionary GetOrCreateGridDict(Autodesk.AutoCAD.DatabaseServices.Database db,
            Autodesk.AutoCAD.DatabaseServices.Transaction tr, bool forWrite)
        {
            // The named objects dictionary is opened in the requested mode, and an existing
            // sub-dictionary is returned in that same mode.
            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId,
                forWrite ? OpenMode.ForWrite : OpenMode.ForRead);

            if (nod.Contains(NOD_KEY))
                return (DBDictionary)tr.GetObject(nod.GetAt(NOD_KEY),
                    forWrite ? OpenMode.ForWrite : OpenMode.ForRead);

            // Creating the sub-dictionary needs write access to its parent, so a parent opened for
            // read is upgraded first.
            if (!nod.IsWriteEnabled) nod.UpgradeOpen();

            var newDict = new DBDictionary();
            nod.SetAt(NOD_KEY, newDict);
            tr.AddNewlyCreatedDBObject(newDict, true);
            return newDict;
        }

        // ── Cache ──────────────────────────────────────────────

        private static readonly Dictionary<int, GridModel> _cache = new();

        /// <summary>Clears the in-memory grid cache.</summary>
        public static void ClearCache() => _cache.Clear();

        /// <summary>Returns cached GridModel or null. No open — fast.</summary>
        public static GridModel PeekCache(int id)
            => _cache.TryGetValue(id, out var m) ? m : null;
    }
}
