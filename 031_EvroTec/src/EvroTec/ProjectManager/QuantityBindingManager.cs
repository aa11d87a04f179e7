/*
 * Stores each entity's quantity bindings as one JSON string in an Xrecord under the entity's
 * extension dictionary, with a static cache keyed by handle text in front of it. Reads go through
 * GetBinding, which fills the cache from LoadFromXRecord and also caches null for entities without
 * data. Each write builds a new ComputeBinding record, persists it in its own transaction through
 * SaveToXRecord and WriteComputeBindingXRecord, and then replaces the cache entry. The cache key
 * holds no database, so entries loaded from one drawing are returned for another until Invalidate
 * clears them. MigrateAllLegacy converts older key/value Xrecords on model-space entities into
 * bindings inside a single transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Autodesk.AutoCAD.DatabaseServices;

using EvroTec.Modules.Compute;

namespace EvroTec.ProjectManager
{
    /// <summary>
    /// Manages multi-binding extension dictionary data on AutoCAD entities.
    /// Reads/writes/edits the full ComputeBinding JSON stored under the key "COMPUTE_BINDINGS"
    /// on each entity's extension dictionary.
    /// </summary>
    public static class QuantityBindingManager
    {
        /// <summary>
        /// Key of the Xrecord holding the JSON text in each entity's extension dictionary.
        /// </summary>
        private const string ExtDictKey    = "COMPUTE_BINDINGS";
        /// <summary>
        /// Legacy key/value Xrecord read by ReadLegacyXRecord and erased after migration.
        /// </summary>
        private const string LegacyExtKey  = "COMPUTE_ASSIGN";
        /// <summary>
        /// Legacy Xrecord holding a unit price override, erased together with the assignment
        /// record.
        /// </summary>
        private const string OverrideExtKey = "COMPUTE_OVERRIDE";

        /// <summary>
        /// A null value means the entity is known to have no binding, so later lookups skip the
        /// drawing. Keys ignore case, so "1A3" and "1a3" share an entry, matching the case-blind
        /// hex parse.
        /// </summary>
        private static readonly Dictionary<string, ComputeBinding?> _cache =
            new(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Database of the most recent load from the drawing; Invalidate resets it.
        /// </summary>
        private static Database? _activeDb;

        /// <summary>
        /// The same options serialize and deserialize, so enums round-trip as names and property
        /// casing does not matter on read.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOpts = new()
        {
            WriteIndented = true,
            PropertyNameCaseInsensitive = true,
            Converters = { new JsonStringEnumConverter() },
        };

        // ================================================================
        //  INVALIDATION
        // ================================================================

        public static void Invalidate(Database? db = null)
        {
            // The whole cache is cleared whatever database is passed; only the remembered database
            // depends on the argument.
            _cache.Clear();
            if (db == null || db == _activeDb)
                _activeDb = null;
        }

        /// <summary>
        /// The next GetBinding for this handle rereads the drawing.
        /// </summary>
        public static void InvalidateEntity(string handle) => _cache.Remove(handle);

        /// <summary>
        /// Sets an entry without touching the drawing; null records that the entity has no binding.
        /// </summary>
        public static void UpdateCache(string handle, ComputeBinding? binding)
            => _cache[handle] = binding;

        // ================================================================
        //  READ
        // ================================================================

        public static ComputeBinding? GetBinding(Database db, string handleHex)
        {
            // A hit returns the cached value even when it is null, so the drawing is not read
            // again.
            if (_cache.TryGetValue(handleHex, out var cached))
                return cached;

            // Missing data and load failures both come back null and are cached that way until
            // invalidated.
            var binding = LoadFromXRecord(db, handleHex);
            _cache[handleHex] = binding;
            _activeDb = db;
            return binding;
        }

        /// <summary>
        /// Handle.ToString gives the hex text used as the cache key and parsed back in
        /// LoadFromXRecord.
        /// </summary>
        public static ComputeBinding? GetBinding(Database db, ObjectId oid)
            => GetBinding(db, oid.Handle.ToString());

        public static bool HasBinding(Database db, string handleHex)
        {
            var binding = GetBinding(db, handleHex);
            // False both when no record exists and when the stored record reports no bindings.
            return binding != null && binding.HasAnyBinding;
        }

        public static IReadOnlyList<QuantityBinding> GetBindings(Database db, string handleHex)
        {
            var cb = GetBinding(db, handleHex);
            // Returns an empty array rather than null so callers can enumerate directly.
            return cb?.Bindings ?? Array.Empty<QuantityBinding>();
        }

        // ================================================================
        //  WRITE — ADD / EDIT / REMOVE
        // ================================================================

        public static string AddBinding(
            Database db,
            string handleHex,
            QuantityBinding binding,
            string? typologyId = null)
        {
            var cb = GetBinding(db, handleHex);
            List<QuantityBinding> newList;

            // The binding is appended as is; a BindingId already in the list is not merged or
            // rejected.
            if (cb == null)
                newList = new List<QuantityBinding> { binding };
            else
            {
                newList = cb.Bindings.ToList();
                newList.Add(binding);
            }

            // An explicit typologyId wins; with null the existing one is kept, and a brand-new
            // record has no typology.
            var newCb = new ComputeBinding(handleHex, typologyId ?? cb?.TypologyId, newList);
            SaveToXRecord(db, newCb);

            // A failed save throws before this point and the cache is left as it was. A handle
            // not found in the drawing is not written, yet it is still cached here.
            _cache[handleHex] = newCb;
            // The id comes from the caller's binding; none is generated here.
            return binding.BindingId;
        }

        public static bool UpdateBinding(Database db, string handleHex, QuantityBinding updatedBinding)
        {
            var cb = GetBinding(db, handleHex);
            if (cb == null) return false;

            var idx = cb.Bindings
                .Select((b, i) => (b, i))
                .FirstOrDefault(x => string.Equals(x.b.BindingId, updatedBinding.BindingId, StringComparison.OrdinalIgnoreCase)).i;

            if (idx < 0 && !cb.Bindings.Any(b => string.Equals(b.BindingId, updatedBinding.BindingId, StringComparison.OrdinalIgnoreCase)))
                return false;

            var list = cb.Bindings.ToList();
            // FindIndex decides the slot; with duplicate ids only the first match is replaced, and
            // -1 ends in false without writing.
            var realIdx = list.FindIndex(b => string.Equals(b.BindingId, updatedBinding.BindingId, StringComparison.OrdinalIgnoreCase));
            if (realIdx < 0) return false;

            list[realIdx] = updatedBinding;
            // The record is copied with the new list, keeping handle and typology, so the
            // previously cached instance is not changed.
            var newCb = cb with { Bindings = list };
            SaveToXRecord(db, newCb);
            _cache[handleHex] = newCb;
            return true;
        }

        public static bool RemoveBinding(Database db, string handleHex, string bindingId)
        {
            var cb = GetBinding(db, handleHex);
            if (cb == null) return false;

            // Every entry with that id is dropped, ignoring case, so duplicates all go at once.
            var list = cb.Bindings
                .Where(b => !string.Equals(b.BindingId, bindingId, StringComparison.OrdinalIgnoreCase))
                .ToList();
            // An unchanged count means no id matched, so nothing is written.
            if (list.Count == cb.Bindings.Count) return false;

            var newCb = cb with { Bindings = list };
            // An empty list erases the Xrecord instead of storing an empty array, and the cache
            // gets null so HasBinding reports false.
            if (list.Count == 0)
                DeleteXRecord(db, handleHex);
            else
                SaveToXRecord(db, newCb);

            _cache[handleHex] = list.Count > 0 ? newCb : null;
            return true;
        }

        public static void ClearAllBindings(Database db, string handleHex)
        {
            // Nothing is read first; the delete and the null cache entry happen whether or not a
            // record existed.
            DeleteXRecord(db, handleHex);
            _cache[handleHex] = null;
        }

        public static void SetTypology(Database db, string handleHex, string typologyId)
        {
            var cb = GetBinding(db, handleHex);
            // With no stored record nothing is created; a typology can only be attached to an
            // existing record.
            if (cb == null) return;
            var newCb = cb with { TypologyId = typologyId };
            SaveToXRecord(db, newCb);
            _cache[handleHex] = newCb;
        }

        // ================================================================
        //  LEGACY MIGRATION
        // ================================================================

        public static int MigrateAllLegacy(Database db)
        {
            // Counts entities whose new record was written and whose legacy data was removed.
            int migrated = 0;
            try
            {
                // Candidates are gathered in a read-only open-close pass first, so the write pass
                // does not alter model space while it is being iterated.
                var entitiesWithLegacy = new List<(ObjectId oid, string handle, string code, string? wbs, decimal? unitOverride)>();

                using (var tr = db.TransactionManager.StartOpenCloseTransaction())
                {
                    var btr = (BlockTableRecord)tr.GetObject(
                        SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

                    // Only entities in model space are examined.
                    foreach (ObjectId oid in btr)
                    {
                        try
                        {
                            var (code, wbs, ov) = ReadLegacyXRecord(tr, oid);
                            // An entity with only an override record and no price code is skipped.
                            if (string.IsNullOrEmpty(code)) continue;
                            entitiesWithLegacy.Add((oid, oid.Handle.ToString(), code, wbs, ov));
                        }
                        catch { }
                    }
                }

                // Returning here avoids starting a write transaction when there is nothing to
                // migrate.
                if (entitiesWithLegacy.Count == 0) return 0;

                // All conversions share one transaction committed after the loop; a failing entity
                // is skipped and the others go ahead.
                using var txMigrate = db.TransactionManager.StartTransaction();
                foreach (var (oid, handle, code, wbs, ov) in entitiesWithLegacy)
                {
                    try
                    {
                        // The element type picks the default dimension, e.g. a layer "A_DOOR"
                        // gives Door and so Count.
                        var dim = DefaultBaseDimension(DetectElementType(db, txMigrate, oid));

                        var qb = new QuantityBinding(
                            Guid.NewGuid().ToString("N"),
                            code,
                            QuantityMode.Auto,
                            dim,
                            new Dictionary<string, double>(),
                            Array.Empty<ParameterDefinition>(),
                            wbs,
                            null,
                            ov);

                        // The migrated binding uses Auto mode, no parameters and a new
                        // 32-character id. It is appended to any bindings and typology the
                        // element already has; otherwise the record starts with no typology.
                        var existing = GetBinding(db, handle);
                        var cb = existing == null
                            ? new ComputeBinding(handle, null, new[] { qb })
                            : existing with { Bindings = existing.Bindings.Append(qb).ToList() };
                        // The new record is written and the legacy records erased in the same
                        // transaction.
                        WriteComputeBindingXRecord(db, txMigrate, oid, cb);
                        DeleteLegacyXRecord(db, txMigrate, oid);
                        _cache[handle] = cb;
                        migrated++;
                    }
                    catch (System.Exception) { }
                }
                // Commits the conversions that did not throw.
                txMigrate.Commit();
            }
            catch (System.Exception) { }
            return migrated;
        }

        // ================================================================
        //  DEFAULT BASE DIMENSION BY ELEMENT TYPE
        // ================================================================

        public static BaseDimension DefaultBaseDimension(BimElementType elementType)
        {
            // Types not listed, Unknown included, fall back to Area.
            return elementType switch
            {
                BimElementType.Wall => BaseDimension.Volume,
                BimElementType.Floor => BaseDimension.Area,
                BimElementType.Ceiling => BaseDimension.Area,
                BimElementType.Roof => BaseDimension.Area,
                BimElementType.VaultedRoof => BaseDimension.Area,
                BimElementType.Pillar => BaseDimension.Volume,
                BimElementType.Column => BaseDimension.Volume,
                BimElementType.Stair => BaseDimension.Volume,
                BimElementType.Landing => BaseDimension.Volume,
                BimElementType.Vault => BaseDimension.Volume,
                BimElementType.Grid => BaseDimension.Count,
                BimElementType.Mep => BaseDimension.Length,
                BimElementType.Door => BaseDimension.Count,
                BimElementType.Window => BaseDimension.Count,
                BimElementType.DoorWindow => BaseDimension.Count,
                _ => BaseDimension.Area,
            };
        }

        // ================================================================
        //  PRIVATE — READ FROM XRECORD
        // ================================================================

        private static ComputeBinding? LoadFromXRecord(Database db, string handleHex)
        {
            try
            {
                // The handle text is parsed as base 16, so "1A3" becomes 419; text that is not hex
                // throws and ends as null.
                var handle = new Handle(System.Convert.ToInt64(handleHex, 16));
                if (!db.TryGetObjectId(handle, out var oid)) return null;

                // An open-close transaction is enough for reading; nothing is committed.
                using var tr = db.TransactionManager.StartOpenCloseTransaction();
                var dbObj = tr.GetObject(oid, OpenMode.ForRead);
                if (dbObj == null || dbObj.ExtensionDictionary.IsNull) return null;

                var extDict = (DBDictionary)tr.GetObject(dbObj.ExtensionDictionary, OpenMode.ForRead);
                if (!extDict.Contains(ExtDictKey)) return null;

                var xrec = (Xrecord)tr.GetObject(extDict.GetAt(ExtDictKey), OpenMode.ForRead);
                var buffer = xrec.Data.AsArray();
                // An empty Xrecord counts as no binding.
                if (buffer.Length < 1) return null;

                // Only the first value is read and must be a string; any other type makes the cast
                // throw, which returns null.
                var json = (string)buffer[0].Value;
                // Malformed JSON also ends in the catch and yields null.
                return JsonSerializer.Deserialize<ComputeBinding>(json, JsonOpts);
            }
            catch (System.Exception) { return null; }
        }

        // ================================================================
        //  PRIVATE — WRITE / DELETE XRECORD
        // ================================================================

        private static void SaveToXRecord(Database db, ComputeBinding binding)
        {
            // Uses the handle stored in the record rather than the caller's key; a parse error is
            // not caught here and reaches the caller.
            var handle = new Handle(System.Convert.ToInt64(binding.EntityHandle, 16));
            // A handle missing from the drawing returns without writing or signalling.
            if (!db.TryGetObjectId(handle, out var oid)) return;

            // Write errors propagate before Commit, so callers update the cache only after a
            // successful save.
            using var tr = db.TransactionManager.StartTransaction();
            WriteComputeBindingXRecord(db, tr, oid, binding);
            tr.Commit();
        }

        private static void WriteComputeBindingXRecord(Database db, Transaction tr, ObjectId oid, ComputeBinding binding)
        {
            // The entity is opened for write because an extension dictionary may have to be
            // created on it.
            var dbObj = tr.GetObject(oid, OpenMode.ForWrite);
            if (dbObj == null) return;

            // Has no effect when the entity already owns an extension dictionary.
            dbObj.CreateExtensionDictionary();
            var extDict = (DBDictionary)tr.GetObject(dbObj.ExtensionDictionary, OpenMode.ForWrite);

            var json = JsonSerializer.Serialize(binding, JsonOpts);

            // The whole JSON goes in one text value, which is the first value LoadFromXRecord
            // reads back.
            var buffer = new ResultBuffer(new TypedValue((int)DxfCode.Text, json));

            Xrecord xrec;
            // An existing Xrecord has its data replaced; otherwise a new one is added and
            // registered with the caller's transaction, which the caller commits.
            if (extDict.Contains(ExtDictKey))
            {
                xrec = (Xrecord)tr.GetObject(extDict.GetAt(ExtDictKey), OpenMode.ForWrite);
                xrec.Data = buffer;
            }
            else
            {
                xrec = new Xrecord { Data = buffer };
                extDict.SetAt(ExtDictKey, xrec);
                tr.AddNewlyCreatedDBObject(xrec, true);
            }
        }

        private static void DeleteXRecord(Database db, string handleHex)
        {
            try
            {
                var handle = new Handle(System.Convert.ToInt64(handleHex, 16));
                if (!db.TryGetObjectId(handle, out var oid)) return;

                using var tr = db.TransactionManager.StartTransaction();
                var dbObj = tr.GetObject(oid, OpenMode.ForRead);
                // Aborts when there is nothing to remove, leaving the drawing unchanged.
                if (dbObj == null || dbObj.ExtensionDictionary.IsNull) { tr.Abort(); return; }

                var extDict = (DBDictionary)tr.GetObject(dbObj.ExtensionDictionary, OpenMode.ForWrite);
                if (!extDict.Contains(ExtDictKey)) { tr.Abort(); return; }

                // The id is taken before Remove, because the entry can no longer be looked up
                // afterwards.
                var xrecOid = extDict.GetAt(ExtDictKey);
                extDict.Remove(ExtDictKey);
                ((Xrecord)tr.GetObject(xrecOid, OpenMode.ForWrite)).Erase();
                tr.Commit();
            }
            catch (System.Exception) { }
        }

        // ================================================================
        //  PRIVATE — LEGACY XRECORDS AND ENTITY TYPE DETECTION
        // ================================================================

        private static (string? Code, string? Wbs, decimal? UnitOverride) ReadLegacyXRecord(Transaction tr, ObjectId oid)
        {
            try
            {
                DBObject dbObj = tr.GetObject(oid, OpenMode.ForRead);
                if (dbObj == null || dbObj.ExtensionDictionary.IsNull) return (null, null, null);
                var extDict = (DBDictionary)tr.GetObject(dbObj.ExtensionDictionary, OpenMode.ForRead);

                string? pCode = null;
                string? wNode = null;
                decimal? pOverride = null;

                if (extDict.Contains(LegacyExtKey))
                {
                    var xrec = (Xrecord)tr.GetObject(extDict.GetAt(LegacyExtKey), OpenMode.ForRead);
                    var data = xrec.Data.AsArray();
                    // The assignment record holds alternating key/value text pairs, e.g.
                    // "PREZZIARIO_CODE","C01","WBS_NODE","A.1" gives code C01 and node A.1; a
                    // trailing unpaired value is ignored.
                    for (int i = 0; i < data.Length - 1; i += 2)
                    {
                        if (data[i].TypeCode != 1) continue;
                        var key = ((string)data[i].Value);
                        // A value that is not text becomes null instead of throwing.
                        var val = data[i + 1].TypeCode == 1 ? (string)data[i + 1].Value : null;
                        if (string.Equals(key, "PREZZIARIO_CODE", StringComparison.OrdinalIgnoreCase)) pCode = val;
                        else if (string.Equals(key, "WBS_NODE", StringComparison.OrdinalIgnoreCase)) wNode = val;
                    }
                }

                if (extDict.Contains(OverrideExtKey))
                {
                    var xrec = (Xrecord)tr.GetObject(extDict.GetAt(OverrideExtKey), OpenMode.ForRead);
                    var data = xrec.Data.AsArray();
                    // The override record is scanned value by value, not in pairs, for the marker
                    // text followed by a real.
                    for (int i = 0; i < data.Length - 1; i++)
                    {
                        if (data[i].TypeCode != 1) continue;
                        if (string.Equals((string)data[i].Value, "UNIT_PRICE_OVERRIDE", StringComparison.OrdinalIgnoreCase)
                            && i + 1 < data.Length && data[i + 1].TypeCode == 40)
                        {
                            // The real is converted to decimal; a value outside decimal's range
                            // throws and the catch returns all nulls.
                            pOverride = (decimal)(double)data[i + 1].Value;
                            break;
                        }
                    }
                }

                return (pCode, wNode, pOverride);
            }
            catch { return (null, null, null); }
        }

        private static void DeleteLegacyXRecord(Database db, Transaction tr, ObjectId oid)
        {
            try
            {
                DBObject dbObj = tr.GetObject(oid, OpenMode.ForRead);
                if (dbObj == null || dbObj.ExtensionDictionary.IsNull) return;
                var extDict = (DBDictionary)tr.GetObject(dbObj.ExtensionDictionary, OpenMode.ForWrite);
                // Both legacy records are erased; errors here are swallowed, so the migrated
                // entity is still counted.
                foreach (var key in new[] { LegacyExtKey, OverrideExtKey })
                {
                    if (!extDict.Contains(key)) continue;
                    var xrecOid = extDict.GetAt(key);
                    extDict.Remove(key);
                    ((Xrecord)tr.GetObject(xrecOid, OpenMode.ForWrite)).Erase();
                }
            }
            catch (System.Exception) { }
        }

        private static BimElementType DetectElementType(Database db, Transaction tr, ObjectId oid)
        {
            try
            {
                var ent = tr.GetObject(oid, OpenMode.ForRead) as Entity;
                if (ent == null) return BimElementType.Unknown;

                // Upper-casing lets the suffix and substring tests below match any casing.
                var layerUpper = ent.Layer.ToUpperInvariant();

                // Layer suffixes are tested before anything else, so "ground_door" is a Door
                // whatever its Xrecords hold.
                if (layerUpper.EndsWith("_DOOR", System.StringComparison.Ordinal))
                    return BimElementType.Door;
                if (layerUpper.EndsWith("_WIN", System.StringComparison.Ordinal))
                    return BimElementType.Window;
                if (layerUpper.EndsWith("_DW", System.StringComparison.Ordinal))
                    return BimElementType.DoorWindow;

                // The MEP check comes after the door and window suffixes and before any Xrecord is
                // inspected.
                if (LayerMepMapper.IsMepLayer(db, ent.Layer))
                    return BimElementType.Mep;

                if (!ent.ExtensionDictionary.IsNull)
                {
                    // Every Xrecord in the dictionary is searched for known text keys; the first
                    // Xrecord holding one decides, in the order of the tests below.
                    foreach (var obj in (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead))
                    {
                        var entry = (System.Collections.DictionaryEntry)obj;
                        var xrec = tr.GetObject((ObjectId)entry.Value, OpenMode.ForRead) as Xrecord;
                        if (xrec == null) continue;
                        var keys = xrec.Data.AsArray().Where(v => v.TypeCode == 1).Select(v => (string)v.Value).ToHashSet(StringComparer.OrdinalIgnoreCase);
                        if (keys.Contains("WALL_LENGTH")) return BimElementType.Wall;
                        if (keys.Contains("FLOOR_AREA")) return BimElementType.Floor;
                        if (keys.Contains("CEILING_AREA")) return BimElementType.Ceiling;
                        // Roofs on layers containing VROOF or VR3D count as vaulted.
                        if (keys.Contains("ROOF_AREA")) return layerUpper.Contains("VROOF") || layerUpper.Contains("VR3D") ? BimElementType.VaultedRoof : BimElementType.Roof;
                        if (keys.Contains("PILLAR_SECT_W")) return BimElementType.Pillar;
                        if (keys.Contains("COLUMN_SECT_W")) return BimElementType.Column;
                        if (keys.Contains("STAIR_LENGTH")) return BimElementType.Stair;
                        if (keys.Contains("LANDING_AREA")) return BimElementType.Landing;
                        if (keys.Contains("VAULT_AREA")) return BimElementType.Vault;
                    }
                }

                // Unknown maps to Area in DefaultBaseDimension.
                return BimElementType.Unknown;
            }
            catch { return BimElementType.Unknown; }
        }
    }
}
