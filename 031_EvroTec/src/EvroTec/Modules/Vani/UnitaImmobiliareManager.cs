/*
 * Keeps a drawing's units in two static maps: units by ID, and a reverse index from vano handle to
 * unit ID. Both are loaded lazily from a dictionary stored under the drawing's named objects
 * dictionary. Every public method first calls EnsureLoaded, which reloads only when a different
 * Database is passed, so the maps reflect the last drawing seen. Each change updates the maps
 * first, then SaveToDwg rewrites the whole stored dictionary from them. RegisterUnit and
 * AddVanoToUnit refuse a handle that is already assigned to another unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Modules.Compute;

namespace EvroTec.Modules.Vani
{
    public static class UnitaImmobiliareManager
    {
        private const string NOD_KEY = "MELTEREX_BIM_UNITS";

        /// <summary>
        /// _vanoToUnit must stay consistent with the VanoHandles of the units in _cache; every
        /// mutating method updates both maps.
        /// </summary>
        private static readonly Dictionary<string, BimUnit> _cache = new();
        private static readonly Dictionary<string, string> _vanoToUnit = new();
        /// <summary>
        /// Native pointer of the Database the maps were loaded from. IntPtr.Zero means nothing is
        /// loaded.
        /// </summary>
        private static nint _loadedDbPtr = IntPtr.Zero;

        public static IReadOnlyList<BimUnit> GetAll(Database db)
        {
            EnsureLoaded(db);
            // Returns a copy, so later changes to the cache do not show in the returned list.
            return _cache.Values.ToList();
        }

        public static BimUnit? GetUnitForVano(Database db, string vanoHandle)
        {
            EnsureLoaded(db);
            // Returns null when the handle is unassigned or when its unit ID is missing from the
            // cache.
            return _vanoToUnit.TryGetValue(vanoHandle, out var unitId)
                && _cache.TryGetValue(unitId, out var unit) ? unit : null;
        }

        public static IReadOnlyList<string> GetVaniForUnit(Database db, string unitId)
        {
            EnsureLoaded(db);
            return _cache.TryGetValue(unitId, out var unit) ? unit.VanoHandles : Array.Empty<string>();
        }

        public static BimUnit RegisterUnit(Database db, string name, UnitType type,
                                           IEnumerable<string> vanoHandles)
        {
            EnsureLoaded(db);

            // Deduplica mantenendo l'ordine
            var handles = vanoHandles.Distinct().ToList();

            // Verifica conflitti: ogni vano può stare in una sola unità
            foreach (var h in handles)
            {
                // Every handle is checked before anything changes, so a conflict throws with both
                // the maps and the drawing untouched.
                if (_vanoToUnit.TryGetValue(h, out var existingUnitId) &&
                    _cache.TryGetValue(existingUnitId, out var existingUnit))
                {
                    throw new InvalidOperationException(
                        $"Il vano {h} è già assegnato all'unità '{existingUnit.Name}' ({existingUnitId}). " +
                        $"Un vano può appartenere al più a un'unità immobiliare.");
                }
            }

            // The unit ID is the first eight hex digits of a new GUID.
            string id = Guid.NewGuid().ToString("N")[..8];
            var unit = new BimUnit(id, name, type, handles);
            _cache[id] = unit;
            foreach (var h in handles)
                _vanoToUnit[h] = id;

            SaveToDwg(db);
            return unit;
        }

        public static void AddVanoToUnit(Database db, string unitId, string vanoHandle)
        {
            EnsureLoaded(db);
            if (!_cache.TryGetValue(unitId, out var unit))
                throw new ArgumentException($"Unità '{unitId}' non trovata.", nameof(unitId));

            // A vano that already belongs to this same unit passes this check and then returns
            // below without saving.
            if (_vanoToUnit.TryGetValue(vanoHandle, out var existing) && existing != unitId)
                throw new InvalidOperationException(
                    $"Il vano {vanoHandle} è già assegnato all'unità '{existing}'.");

            if (unit.VanoHandles.Contains(vanoHandle)) return; // già presente

            var newHandles = unit.VanoHandles.Append(vanoHandle).ToList();
            // BimUnit is a record, so the longer handle list is stored through a copy made with
            // with.
            _cache[unitId] = unit with { VanoHandles = newHandles };
            _vanoToUnit[vanoHandle] = unitId;
            SaveToDwg(db);
        }

        public static void RemoveVanoFromUnit(Database db, string unitId, string vanoHandle)
        {
            EnsureLoaded(db);
            // An unknown unit, or a handle that is not in the unit, makes this a no-op and nothing
            // is saved.
            if (!_cache.TryGetValue(unitId, out var unit)) return;
            if (!unit.VanoHandles.Contains(vanoHandle)) return;

            var newHandles = unit.VanoHandles.Where(h => h != vanoHandle).ToList();
            _cache[unitId] = unit with { VanoHandles = newHandles };
            _vanoToUnit.Remove(vanoHandle);
            SaveToDwg(db);
        }

        public static void RemoveUnit(Database db, string unitId)
        {
            EnsureLoaded(db);
            if (!_cache.TryGetValue(unitId, out var unit)) return;

            // Freeing the handles makes them show up in GetUnassignedVani and lets them be
            // assigned again.
            foreach (var h in unit.VanoHandles)
                _vanoToUnit.Remove(h);
            _cache.Remove(unitId);
            SaveToDwg(db);
        }

        /// <summary>
        /// Vani non ancora assegnati a nessuna unità immobiliare.
        /// </summary>
        public static IReadOnlyList<string> GetUnassignedVani(Database db)
        {
            EnsureLoaded(db);
            // Lists the handle of every vano returned by VanoManager that has no entry in the
            // reverse index.
            return VanoManager.GetAll(db)
                .Select(v => v.Handle)
                .Where(h => !_vanoToUnit.ContainsKey(h))
                .ToList();
        }

        public static void EnsureLoaded(Database db)
        {
            // A null database leaves whatever is already loaded in place.
            if (db == null) return;
            nint ptr = db.UnmanagedObject;
            if (ptr == _loadedDbPtr) return;
            LoadFromDwg(db);
            // The pointer is stored only after a successful load, so a failed load is retried on
            // the next call.
            _loadedDbPtr = ptr;
        }

        public static void ForceReload(Database db)
        {
            // Clearing the pointer forces LoadFromDwg even when db is the drawing that is already
            // loaded.
            _loadedDbPtr = IntPtr.Zero;
            _cache.Clear();
            _vanoToUnit.Clear();
            EnsureLoaded(db);
        }

        private static void LoadFromDwg(Database db)
        {
            _cache.Clear();
            _vanoToUnit.Clear();
            try
            {
                using var tr = db.TransactionManager.StartTransaction();
                var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
                // A drawing with no stored units loads as empty maps.
                if (!nod.Contains(NOD_KEY)) { tr.Commit(); return; }

                var unitsDict = (DBDictionary)tr.GetObject(nod.GetAt(NOD_KEY), OpenMode.ForRead);
                foreach (DBDictionaryEntry entry in unitsDict)
                {
                    string id = (string)entry.Key;
                    try
                    {
                        var xrec = (Xrecord)tr.GetObject(entry.Value, OpenMode.ForRead);
                        var buf = xrec.Data;
                        if (buf == null) continue;

                        // Formato: [0]=Name, [1]=UnitType, [2..n]=VanoHandles
                        var vals = buf.AsArray();
                        // Each entry needs at least a name and a type, and later values are
                        // handles, so a unit with no vani has exactly two values.
                        if (vals.Length < 2) continue;

                        string name = (string)vals[0].Value;
                        // A type string that does not parse falls back to Residenziale.
                        var type = Enum.TryParse<UnitType>((string)vals[1].Value, out var ut)
                                   ? ut : UnitType.Residenziale;

                        var handles = new List<string>();
                        for (int i = 2; i < vals.Length; i++)
                            handles.Add((string)vals[i].Value);

                        var unit = new BimUnit(id, name, type, handles);
                        _cache[id] = unit;
                        // If a handle appears in two stored units, the unit read last owns it in
                        // the reverse index.
                        foreach (var h in handles)
                            _vanoToUnit[h] = id;
                    }
                    catch { /* Entry corrotta — salta */ }
                }
                tr.Commit();
            }
            catch (System.Exception)
            {
                // A failure outside a single entry empties both maps before rethrowing, and
                // _loadedDbPtr is left unchanged.
                _cache.Clear();
                _vanoToUnit.Clear();
                throw;
            }
        }

        private static void SaveToDwg(Database db)
        {
            using var tr = db.TransactionManager.StartTransaction();
            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);

            if (nod.Contains(NOD_KEY))
            {
                // The old dictionary and each of its Xrecords are erased, ignoring failures on
                // single entries. A fresh dictionary holding the current cache replaces it.
                var oldId = nod.GetAt(NOD_KEY);
                var oldDict = (DBDictionary)tr.GetObject(oldId, OpenMode.ForWrite);
                foreach (DBDictionaryEntry e in oldDict)
                {
                    try { ((DBObject)tr.GetObject(e.Value, OpenMode.ForWrite)).Erase(); }
                    catch { }
                }
                ((DBObject)oldDict).Erase();
            }

            var unitsDict = new DBDictionary();
            nod.SetAt(NOD_KEY, unitsDict);
            tr.AddNewlyCreatedDBObject(unitsDict, true);

            foreach (var kv in _cache)
            {
                var unit = kv.Value;
                // The values follow the layout LoadFromDwg reads: the name, the type name, then
                // one string per handle.
                var values = new List<TypedValue>
                {
                    new TypedValue((int)DxfCode.ExtendedDataAsciiString, unit.Name),
                    new TypedValue((int)DxfCode.ExtendedDataAsciiString, unit.Type.ToString()),
                };
                foreach (var h in unit.VanoHandles)
                    values.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, h));

                var xrec = new Xrecord { Data = new ResultBuffer(values.ToArray()) };
                unitsDict.SetAt(kv.Key, xrec);
                tr.AddNewlyCreatedDBObject(xrec, true);
            }

            tr.Commit();
        }
    }
}
