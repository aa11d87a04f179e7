/*
 * Keeps per-layer sets of primitive handles with dirty flags in one static in-memory table. The
 * table is stored in the drawing's named objects dictionary under one key, as one Xrecord per
 * layer holding Text/Int16 pairs of handle and flags. Calls that change the table first run
 * EnsureLoaded, which reloads it whenever the database pointer differs from the one last loaded,
 * then OR in or remove flags and set a pending flag. FlushToDwg writes the whole table back only
 * to that same database and clears the pending flag. Readers such as GetFlags, GetDirtyHandles and
 * the diagnostic summary read the in-memory table directly without loading.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace EvroTec.Core.BIM.Logic
{
    /// <summary>
    /// All state is static, so one table serves the whole process and holds the data of only one
    /// database at a time.
    /// </summary>
    public static class BimDirtyTracker
    {
        /// <summary>
        /// Bits combine freely, and every value fits a short, so it round-trips through the Int16
        /// slot of the Xrecord; ForceRegen sits at bit 7 (value 128).
        /// </summary>
        [global::System.Flags]
        public enum DirtyFlags : short
        {
            None = 0,
            Geometry = 1 << 0,
            Params = 1 << 1,
            Openings = 1 << 2,
            Missing3D = 1 << 3,
            ForceRegen = 1 << 7
        }

        private const string NOD_KEY = "MELTEREX_BIM_DIRTY";

        /// <summary>
        /// The outer key is the layer name and the inner key is the source handle, both compared
        /// case-insensitively; MarkLayerDirty with an empty handle sequence can leave an empty
        /// layer entry here.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, DirtyFlags>>
            _state = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Set when the in-memory table differs from what was last loaded or saved; FlushToDwg
        /// writes only when it is set.
        /// </summary>
        private static bool _isDirty = false;
        /// <summary>
        /// While set, EnsureLoaded returns early, so nothing reloads and clears the table during
        /// SaveToDwg.
        /// </summary>
        private static bool _isSaving = false;
        /// <summary>
        /// Native identity of the database whose contents the table holds; IntPtr.Zero until the
        /// first load.
        /// </summary>
        private static IntPtr _loadedDbPtr = IntPtr.Zero;

        public static void EnsureLoaded(Database db)
        {
            if (db == null) return;
            if (_isSaving) return;
            // The same native database as last loaded means the table is current. A different one
            // triggers LoadFromDwg, which clears the table, so marks not yet flushed for the
            // previous database are discarded.
            if (db.UnmanagedObject == _loadedDbPtr) return;
            LoadFromDwg(db);
        }

        public static void MarkDirty(Database db,
                                     string layerName,
                                     string srcHandle,
                                     DirtyFlags flags)
        {
            if (string.IsNullOrEmpty(layerName) ||
                string.IsNullOrEmpty(srcHandle)) return;
            // None would leave an entry unchanged, so it is rejected before anything is loaded or
            // created.
            if (flags == DirtyFlags.None) return;

            EnsureLoaded(db);

            if (!_state.TryGetValue(layerName, out var layerDict))
            {
                layerDict = new Dictionary<string, DirtyFlags>(StringComparer.OrdinalIgnoreCase);
                _state[layerName] = layerDict;
            }
            // A missing handle yields None (0), so the OR works for new and existing entries
            // alike; e.g. an existing Params (2) marked with Geometry (1) becomes 3.
            layerDict.TryGetValue(srcHandle, out var cur);
            layerDict[srcHandle] = cur | flags;
            _isDirty = true;
        }

        public static void MarkClean(Database db, string layerName, string srcHandle)
        {
            if (string.IsNullOrEmpty(layerName) ||
                string.IsNullOrEmpty(srcHandle)) return;

            EnsureLoaded(db);

            if (!_state.TryGetValue(layerName, out var layerDict)) return;
            // If nothing was removed, nothing changed, so the pending flag stays as it was.
            if (!layerDict.Remove(srcHandle)) return;
            // Dropping the emptied layer keeps HasDirtyPrimitives and the saved Xrecords limited
            // to layers that still have handles.
            if (layerDict.Count == 0) _state.Remove(layerName);
            _isDirty = true;
        }

        /// <summary>
        /// Reads the current table without EnsureLoaded, so the result comes from whichever
        /// database was last loaded; an unknown layer or handle gives None.
        /// </summary>
        public static DirtyFlags GetFlags(string layerName, string srcHandle)
        {
            if (string.IsNullOrEmpty(layerName) ||
                string.IsNullOrEmpty(srcHandle)) return DirtyFlags.None;
            if (!_state.TryGetValue(layerName, out var d)) return DirtyFlags.None;
            d.TryGetValue(srcHandle, out var f);
            return f;
        }

        public static bool IsDirty(string layerName, string srcHandle)
            => GetFlags(layerName, srcHandle) != DirtyFlags.None;

        public static IReadOnlyList<string> GetDirtyHandles(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return Array.Empty<string>();
            if (!_state.TryGetValue(layerName, out var d)) return Array.Empty<string>();
            // Returns a copy of the keys, so callers can mark handles clean while iterating the
            // result.
            return d.Keys.ToList();
        }

        public static bool HasDirtyPrimitives(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return false;
            return _state.TryGetValue(layerName, out var d) && d.Count > 0;
        }

        public static void ClearLayer(Database db, string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return;
            EnsureLoaded(db);
            // The pending flag is set only when a layer was actually removed.
            if (!_state.Remove(layerName)) return;
            _isDirty = true;
        }

        public static void MarkLayerDirty(Database db,
                                          string layerName,
                                          IEnumerable<string> handles,
                                          DirtyFlags flags)
        {
            // An empty handle sequence still passes this check, so the layer entry is still
            // created (empty) and the pending flag still set.
            if (string.IsNullOrEmpty(layerName) ||
                handles == null || flags == DirtyFlags.None) return;
            EnsureLoaded(db);
            if (!_state.TryGetValue(layerName, out var layerDict))
            {
                layerDict = new Dictionary<string, DirtyFlags>(StringComparer.OrdinalIgnoreCase);
                _state[layerName] = layerDict;
            }
            foreach (var h in handles)
            {
                // Null or empty handles are skipped, and the rest are ORed in as in MarkDirty.
                if (string.IsNullOrEmpty(h)) continue;
                layerDict.TryGetValue(h, out var cur);
                layerDict[h] = cur | flags;
            }
            _isDirty = true;
        }

        /// <summary>
        /// Flags the host wall with Openings instead of touching any opening entries.
        /// </summary>
        public static void PropagateOpeningDirty(Database db, string wallLayerName, string wallSrcHandle)
            => MarkDirty(db, wallLayerName, wallSrcHandle, DirtyFlags.Openings);

        public static void PropagateGeomToOpenings(Database db,
                                                   string wallLayerName,
                                                   string wallSrcHandle,
                                                   IEnumerable<string> openingHandles)
            => MarkDirty(db, wallLayerName, wallSrcHandle, DirtyFlags.Geometry);

        public static void FlushToDwg(Database db)
        {
            // Writes only when something changed, and only to the database the table was loaded
            // from, so another drawing never receives this table.
            if (db == null || !_isDirty || db.UnmanagedObject != _loadedDbPtr) return;
            // The finally block resets both flags even if the save throws, so EnsureLoaded is not
            // left blocked by _isSaving.
            try { SaveToDwg(db); }
            finally { _isSaving = false; _isDirty = false; }
        }

        public static bool HasPendingFlush => _isDirty;

        public static string GetDiagnosticSummary(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return "(layer name null)";
            if (!_state.TryGetValue(layerName, out var d) || d.Count == 0)
                return $"Layer \"{layerName}\": tutti CLEAN";

            var sb = new global::System.Text.StringBuilder();
            sb.AppendLine($"Layer \"{layerName}\": {d.Count} primitive dirty");
            // The first three categories are exclusive in precedence order: Geometry outranks
            // Params and Params outranks Openings, so Geometry|Params (3) counts only under
            // DIRTY_GEOM. Missing3D and ForceRegen are counted independently and may overlap the
            // others.
            int gc = d.Count(kv => (kv.Value & DirtyFlags.Geometry) != 0);
            int pc = d.Count(kv => (kv.Value & DirtyFlags.Params) != 0
                                && (kv.Value & DirtyFlags.Geometry) == 0);
            int oc = d.Count(kv => (kv.Value & DirtyFlags.Openings) != 0
                                && (kv.Value & DirtyFlags.Geometry) == 0
                                && (kv.Value & DirtyFlags.Params) == 0);
            int mc = d.Count(kv => (kv.Value & DirtyFlags.Missing3D) != 0);
            int fc = d.Count(kv => (kv.Value & DirtyFlags.ForceRegen) != 0);

            sb.AppendLine($"  DIRTY_GEOM    : {gc}");
            sb.AppendLine($"  DIRTY_PARAM   : {pc}");
            sb.AppendLine($"  DIRTY_OPEN    : {oc}");
            sb.AppendLine($"  MISSING_3D    : {mc}");
            sb.AppendLine($"  FORCE_REGEN   : {fc}");

            // Per-handle lines are sorted by handle so the listing order is stable.
            foreach (var kv in d.OrderBy(x => x.Key))
                sb.AppendLine($"    [{kv.Key}] {FlagsToString(kv.Value)}");
            return sb.ToString();
        }

        /// <summary>
        /// Each access builds a new outer dictionary, but the inner read-only views wrap the live
        /// layer dictionaries, so they reflect later marks.
        /// </summary>
        public static IReadOnlyDictionary<string, IReadOnlyDictionary<string, DirtyFlags>> AllState
            => _state.ToDictionary(
                   kvp => kvp.Key,
                   kvp => (IReadOnlyDictionary<string, DirtyFlags>)
                          new global::System.Collections.ObjectModel.ReadOnlyDictionary<string, DirtyFlags>(kvp.Value),
                   StringComparer.OrdinalIgnoreCase);

        // ══════════════════════════════════════════════════════════
        // Persistenza NOD
        // ══════════════════════════════════════════════════════════

        private static void LoadFromDwg(Database db)
        {
            // The table is replaced wholesale; nothing from a previously loaded database survives.
            _state.Clear();
            _isDirty = false;

            using var tr = db.TransactionManager.StartTransaction();
            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
            // A drawing without the key loads as an empty table but is still recorded as loaded,
            // so EnsureLoaded does not retry it on every call.
            if (!nod.Contains(NOD_KEY))
            {
                tr.Commit();
                _loadedDbPtr = db.UnmanagedObject;
                return;
            }

            var trackDict = (DBDictionary)tr.GetObject(nod.GetAt(NOD_KEY), OpenMode.ForRead);

            foreach (DBDictionaryEntry entry in trackDict)
            {
                // Casting to DictionaryEntry exposes the layer name and the Xrecord id; an entry
                // whose key or value does not cast is skipped.
                var rawEntry = (global::System.Collections.DictionaryEntry)entry;
                string layerKey;
                ObjectId xrawId;
                try
                {
                    layerKey = (string)rawEntry.Key;
                    xrawId = (ObjectId)rawEntry.Value;
                }
                catch { continue; }

                // A failure while reading one layer's Xrecord skips only that layer; the others
                // still load.
                try
                {
                    var xrec = (Xrecord)tr.GetObject(xrawId, OpenMode.ForRead);
                    if (xrec?.Data == null) continue;

                    var dict = new Dictionary<string, DirtyFlags>(StringComparer.OrdinalIgnoreCase);
                    var arr = xrec.Data.AsArray();
                    // Data is read as handle/flags pairs. The i + 1 < Length test drops a trailing
                    // unpaired value: e.g. 5 values yield pairs at offsets 0 and 2 only.
                    for (int i = 0; i + 1 < arr.Length; i += 2)
                    {
                        // A pair with the wrong type codes is skipped, but the scan stays on even
                        // offsets, so the next pair is read normally.
                        if (arr[i].TypeCode != (short)DxfCode.Text) continue;
                        if (arr[i + 1].TypeCode != (short)DxfCode.Int16) continue;
                        string? rawHandle = arr[i].Value as string;
                        if (string.IsNullOrEmpty(rawHandle)) continue;

                        short flagsRaw;
                        try { flagsRaw = (short)arr[i + 1].Value; }
                        catch { continue; }

                        var flags = (DirtyFlags)flagsRaw;
                        // None entries are not loaded, and a layer with no surviving pairs is left
                        // out of the table.
                        if (flags != DirtyFlags.None)
                            dict[rawHandle] = flags;
                    }

                    if (dict.Count > 0)
                        _state[layerKey] = dict;
                }
                catch { /* corrotto: skip */ }
            }

            tr.Commit();
            _loadedDbPtr = db.UnmanagedObject;
        }

        private static void SaveToDwg(Database db)
        {
            // Set before the transaction starts, so an EnsureLoaded call during the save cannot
            // reload and clear the table.
            _isSaving = true;
            // The snapshot copies entries into lists with None filtered out, so the write does not
            // enumerate the live dictionaries.
            var snapshot = _state.ToDictionary(
                kvp => kvp.Key,
                kvp => kvp.Value.Where(kv => kv.Value != DirtyFlags.None).ToList(),
                StringComparer.OrdinalIgnoreCase);

            using var tr = db.TransactionManager.StartTransaction();
            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
            DBDictionary trackDict;

            // The old tracking dictionary and its Xrecords are erased and rebuilt instead of
            // updated, so layers cleared since the last load disappear from the drawing.
            if (nod.Contains(NOD_KEY))
            {
                var oldDict = (DBDictionary)tr.GetObject(nod.GetAt(NOD_KEY), OpenMode.ForWrite);
                // Ids are collected first, so no entry is erased while the dictionary is being
                // enumerated.
                var entryIds = new List<ObjectId>();

                foreach (DBDictionaryEntry entry in oldDict)
                {
                    var rawEntry = (global::System.Collections.DictionaryEntry)entry;
                    try { entryIds.Add((ObjectId)rawEntry.Value); }
                    catch { }
                }
                foreach (var id in entryIds)
                {
                    try { tr.GetObject(id, OpenMode.ForWrite).Erase(); }
                    catch { }
                }
                oldDict.Erase();
            }

            trackDict = new DBDictionary();
            // SetAt attaches the fresh dictionary under the same key, and AddNewlyCreatedDBObject
            // registers it with the transaction.
            nod.SetAt(NOD_KEY, trackDict);
            tr.AddNewlyCreatedDBObject(trackDict, add: true);

            foreach (var kvp in snapshot)
            {
                var dirtyList = kvp.Value;
                // A layer whose handles were all None produces no Xrecord.
                if (dirtyList.Count == 0) continue;

                var buffer = new List<TypedValue>(dirtyList.Count * 2);
                foreach (var kv in dirtyList)
                {
                    buffer.Add(new TypedValue((short)DxfCode.Text, kv.Key));
                    // Flags are stored as Int16, in the pair layout LoadFromDwg expects; e.g.
                    // GEOM|OPEN is written as 5.
                    buffer.Add(new TypedValue((short)DxfCode.Int16, (short)kv.Value));
                }

                var xrec = new Xrecord
                {
                    Data = new ResultBuffer(buffer.ToArray())
                };
                trackDict.SetAt(kvp.Key, xrec);
                tr.AddNewlyCreatedDBObject(xrec, add: true);
            }

            tr.Commit();
            // After the commit the drawing matches the table, so this database counts as loaded.
            _loadedDbPtr = db.UnmanagedObject;
            _isSaving = false;
        }

        private static string FlagsToString(DirtyFlags f)
        {
            // Names follow bit order and are joined by '|'; e.g. 3 gives GEOM|PARAM, and a value
            // with only unnamed bits gives an empty string.
            if (f == DirtyFlags.None) return "CLEAN";
            var parts = new List<string>(4);
            if ((f & DirtyFlags.Geometry) != 0) parts.Add("GEOM");
            if ((f & DirtyFlags.Params) != 0) parts.Add("PARAM");
            if ((f & DirtyFlags.Openings) != 0) parts.Add("OPEN");
            if ((f & DirtyFlags.Missing3D) != 0) parts.Add("MISSING");
            if ((f & DirtyFlags.ForceRegen) != 0) parts.Add("FORCE");
            return string.Join("|", parts);
        }
    }
}
