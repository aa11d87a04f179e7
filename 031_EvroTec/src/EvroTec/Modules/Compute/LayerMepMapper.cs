/*
 * Maps drawing layer names to MEP system and element-type settings, kept in a case-insensitive
 * in-memory cache backed by Xrecords under EvroTec_Compute/MEP_LayerMap in the drawing's named
 * objects dictionary. Each public method that takes a Database calls EnsureLoaded before touching
 * the cache, which reloads everything from the drawing whenever a different Database is passed.
 * Register and Unregister change the cache and then persist one record in a separate transaction.
 * RegisterBatch writes every record in one transaction and updates the cache only after commit.
 * TryAutoDetect classifies unmapped layers by keywords, and its results are returned but never
 * cached or saved.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Modules.Compute
{
    public static class LayerMepMapper
    {
        /// <summary>
        /// Holds mappings for one database at a time, keyed by layer name ignoring case, so "Acs"
        /// and "ACS" share an entry.
        /// </summary>
        private static readonly Dictionary<string, LayerMepMapping> _cache =
            new(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Identifies the database the cache was filled from; null forces the next EnsureLoaded to
        /// reload whatever database it receives.
        /// </summary>
        private static Database? _loadedFor;

        /// <summary>
        /// All fields except the diameter use the same text code, so records are read back by
        /// position rather than by code, and the order of values written must match the order read.
        /// </summary>
        private const DxfCode CodeLayerName   = DxfCode.Text;
        private const DxfCode CodeSystem      = DxfCode.Text;
        private const DxfCode CodeElemType    = DxfCode.Text;
        private const DxfCode CodeDiameter    = DxfCode.Real;
        private const DxfCode CodeSectionWxH  = DxfCode.Text;
        private const DxfCode CodeMaterial    = DxfCode.Text;

        /// <summary>
        /// Compares by reference, so switching between two drawings reloads the cache from scratch
        /// on every switch. The marker is set only after LoadFromNod returns, and that load
        /// swallows its own errors.
        /// </summary>
        public static void EnsureLoaded(Database db)
        {
            if (ReferenceEquals(db, _loadedFor)) return;
            LoadFromNod(db);
            _loadedFor = db;
        }

        /// <summary>
        /// Leaves the cached entries in place; they are discarded by the Clear inside the next
        /// load.
        /// </summary>
        public static void Invalidate()
        {
            _loadedFor = null;
        }

        /// <summary>
        /// A stored mapping wins; otherwise the keyword guess is returned without being stored, so
        /// repeated calls re-run detection.
        /// </summary>
        public static LayerMepMapping? GetMapping(Database db, string layerName)
        {
            EnsureLoaded(db);
            if (_cache.TryGetValue(layerName, out var mapping))
                return mapping;
            return TryAutoDetect(layerName);
        }

        /// <summary>
        /// Returns a copy, so later Register or Unregister calls do not change a list already
        /// handed out.
        /// </summary>
        public static IReadOnlyList<LayerMepMapping> GetAll(Database db)
        {
            EnsureLoaded(db);
            return [.. _cache.Values];
        }

        /// <summary>
        /// Only stored mappings count; a layer that TryAutoDetect would classify still returns
        /// false here.
        /// </summary>
        public static bool IsMepLayer(Database db, string layerName)
        {
            EnsureLoaded(db);
            return _cache.ContainsKey(layerName);
        }

        /// <summary>
        /// The cache is updated before saving, and save failures are swallowed, so the cache can
        /// hold a mapping the drawing lacks until the next reload.
        /// </summary>
        public static void Register(Database db, LayerMepMapping mapping)
        {
            ArgumentNullException.ThrowIfNull(mapping);
            EnsureLoaded(db);
            _cache[mapping.LayerName] = mapping;
            SaveMappingToNod(db, mapping);
        }

        /// <summary>
        /// The drawing is touched only when the layer was in the cache, so a record missing from
        /// the cache is left in the NOD.
        /// </summary>
        public static void Unregister(Database db, string layerName)
        {
            EnsureLoaded(db);
            if (!_cache.Remove(layerName)) return;
            DeleteMappingFromNod(db, layerName);
        }

        /// <summary>
        /// Unlike Register, write errors propagate here; the transaction is then disposed without
        /// commit, so neither the drawing nor the cache changes.
        /// </summary>
        public static void RegisterBatch(Database db, IEnumerable<LayerMepMapping> mappings)
        {
            EnsureLoaded(db);
            var written = new List<LayerMepMapping>();
            using var tr = db.TransactionManager.StartTransaction();
            var computeDict = GetOrCreateComputeDict(db, tr);
            var mapDict     = GetOrCreateSubDict(db, tr, computeDict, "MEP_LayerMap");
            foreach (var m in mappings)
            {
                WriteMappingXRecord(db, tr, mapDict, m);
                written.Add(m);
            }
            tr.Commit();
            // Done after Commit so a failure midway leaves the cache matching the unchanged
            // drawing; duplicate layer names leave the last one in the sequence.
            foreach (var m in written) _cache[m.LayerName] = m;
        }

        // ---- Auto-detect by layer name keywords --------------------------------

        public static LayerMepMapping? TryAutoDetect(string layerName)
        {
            // Rules are tested in order and the first match wins, using substring checks on the
            // uppercased name; for example "IMP_ACS_PT" contains ACS and becomes a hot-water pipe.
            if (string.IsNullOrWhiteSpace(layerName)) return null;
            var u = layerName.ToUpperInvariant();

            // Hydraulic
            if (MatchesAny(u, "ACS", "ACQUACALDA", "ACQUALDA", "HOTWATER", "TERMICO"))
                return MakePipe(layerName, BimSystem.HydraulicHotWater);
            if (MatchesAny(u, "ACF", "ACQUAFREDDA", "COLDWATER"))
                return MakePipe(layerName, BimSystem.HydraulicColdWater);
            if (MatchesAny(u, "RICIRCOLO", "RECIRC"))
                return MakePipe(layerName, BimSystem.HydraulicRecirculation);
            if (MatchesAny(u, "SCARICO", "FOGNATURA", "DRAIN", "NERE"))
                return MakePipe(layerName, BimSystem.Drainage);
            if (MatchesAny(u, "PLUVIALE", "BIANCHE", "RAIN", "GRONDA"))
                return MakePipe(layerName, BimSystem.RainwaterDrainage);

            // Electrical
            if (MatchesAny(u, "FM", "FORZAMOTRICE", "POWER", "PRESA") && !MatchesAny(u, "RIPRESA"))
                return Make(layerName, BimSystem.ElectricalPower, MepElementType.CableTray);
            if (MatchesAny(u, "LUCE", "LIGHT", "ILLUM", "LUCI"))
                return Make(layerName, BimSystem.ElectricalLighting, MepElementType.CableTray);
            // MANDATA contains DATA, so supply-air layers are excluded here and fall through to
            // the HVAC supply rule.
            if (MatchesAny(u, "DATI", "LAN", "DATA", "TV", "VOCE", "BUS") && !MatchesAny(u, "MANDATA"))
                return Make(layerName, BimSystem.ElectricalLV, MepElementType.CableTray);
            if (MatchesAny(u, "TERRA", "EARTH", "PE", "MESSA"))
                return Make(layerName, BimSystem.ElectricalEarth, MepElementType.Cable);

            // HVAC
            if (MatchesAny(u, "MANDATA", "SUPPLY", "UTA", "ARIA_M"))
                return Make(layerName, BimSystem.HvacSupply, MepElementType.Duct);
            // Layers named RIPRESA reach this rule because the power rule excludes them despite
            // their containing PRESA.
            if (MatchesAny(u, "RIPRESA", "RETURN", "ARIA_R"))
                return Make(layerName, BimSystem.HvacReturn, MepElementType.Duct);
            if (MatchesAny(u, "ESPULS", "EXHAUST", "ARIA_E"))
                return Make(layerName, BimSystem.HvacExhaust, MepElementType.Duct);
            if (MatchesAny(u, "FRIGO", "REFRIGER", "SPLIT", "VRF"))
                return Make(layerName, BimSystem.HvacRefrigerant, MepElementType.Pipe);

            // Gas
            if (MatchesAny(u, "GAS", "METANO", "METHANE"))
                return MakePipe(layerName, BimSystem.GasMethan);
            if (MatchesAny(u, "OSSIGENO", "OXYGEN", "O2"))
                return MakePipe(layerName, BimSystem.GasMedicalOxygen);
            if (MatchesAny(u, "VUOTO", "VACUUM", "VAC"))
                return MakePipe(layerName, BimSystem.GasMedicalVacuum);

            // Fire
            if (MatchesAny(u, "SPRINKLER", "SPRINK"))
                return MakePipe(layerName, BimSystem.FireSprinkler);
            if (MatchesAny(u, "IDRANTE", "HYDRANT", "RIA", "UNI45", "UNI70"))
                return MakePipe(layerName, BimSystem.FireHydrant);

            // No keyword matched; callers treat null as "not an MEP layer".
            return null;
        }

        // ---- NOD persistence --------------------------------------------------

        private static void LoadFromNod(Database db)
        {
            // Cleared first so a missing dictionary yields an empty cache; if an exception occurs
            // mid-loop, entries read so far remain.
            _cache.Clear();
            try
            {
                // Read-only access, so an open-close transaction is used and nothing is committed.
                using var tr  = db.TransactionManager.StartOpenCloseTransaction();
                var nod       = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
                if (!nod.Contains("EvroTec_Compute")) return;
                var computeDict = (DBDictionary)tr.GetObject(nod["EvroTec_Compute"], OpenMode.ForRead);
                if (!computeDict.Contains("MEP_LayerMap")) return;
                var mapDict = (DBDictionary)tr.GetObject(computeDict["MEP_LayerMap"], OpenMode.ForRead);
                foreach (System.Collections.DictionaryEntry entry in mapDict)
                {
                    var xr = (Xrecord)tr.GetObject((ObjectId)entry.Value, OpenMode.ForRead);
                    var mapping = ReadMappingFromXRecord(xr);
                    // Records that fail to parse come back null and are skipped instead of
                    // aborting the whole load.
                    if (mapping != null) _cache[mapping.LayerName] = mapping;
                }
            }
            catch (Exception)
            {
                // NOD not yet created; silently skip
            }
        }

        /// <summary>
        /// Opens its own transaction; any exception discards the write without reaching the caller.
        /// </summary>
        private static void SaveMappingToNod(Database db, LayerMepMapping mapping)
        {
            try
            {
                using var tr    = db.TransactionManager.StartTransaction();
                var computeDict = GetOrCreateComputeDict(db, tr);
                var mapDict     = GetOrCreateSubDict(db, tr, computeDict, "MEP_LayerMap");
                WriteMappingXRecord(db, tr, mapDict, mapping);
                tr.Commit();
            }
            catch (Exception)
            {
                // best-effort persistence
            }
        }

        /// <summary>
        /// Leaving early without Commit aborts the transaction, which changes nothing because only
        /// reads have happened.
        /// </summary>
        private static void DeleteMappingFromNod(Database db, string layerName)
        {
            try
            {
                using var tr    = db.TransactionManager.StartTransaction();
                var nod         = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
                if (!nod.Contains("EvroTec_Compute")) return;
                var computeDict = (DBDictionary)tr.GetObject(nod["EvroTec_Compute"], OpenMode.ForRead);
                if (!computeDict.Contains("MEP_LayerMap")) return;
                var mapDict = (DBDictionary)tr.GetObject(computeDict["MEP_LayerMap"], OpenMode.ForWrite);
                string key = NodKeyFor(layerName);
                if (!mapDict.Contains(key)) return;
                var id = mapDict[key];
                // The key is removed from the dictionary before the Xrecord it pointed to is
                // erased, so no entry is left referring to an erased object.
                mapDict.Remove(key);
                ((Xrecord)tr.GetObject(id, OpenMode.ForWrite)).Erase();
                tr.Commit();
            }
            catch (Exception)
            {
                // best-effort
            }
        }

        /// <summary>
        /// Opens the named objects dictionary for write because a new child may be added; the
        /// top-level dictionary is created on first save.
        /// </summary>
        private static DBDictionary GetOrCreateComputeDict(Database db, Transaction tr)
        {
            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
            if (nod.Contains("EvroTec_Compute"))
                return (DBDictionary)tr.GetObject(nod["EvroTec_Compute"], OpenMode.ForWrite);
            // TreatElementsAsHard makes the dictionary's ownership of its entries hard references.
            var dict = new DBDictionary { TreatElementsAsHard = true };
            db.TransactionManager.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
            nod.SetAt("EvroTec_Compute", dict);
            tr.AddNewlyCreatedDBObject(dict, true);
            return dict;
        }

        /// <summary>
        /// Returns the existing child opened for write, or creates one under the parent, which must
        /// already be open for write.
        /// </summary>
        private static DBDictionary GetOrCreateSubDict(Database db, Transaction tr, DBDictionary parent, string key)
        {
            if (parent.Contains(key))
                return (DBDictionary)tr.GetObject(parent[key], OpenMode.ForWrite);
            var sub = new DBDictionary { TreatElementsAsHard = true };
            parent.SetAt(key, sub);
            tr.AddNewlyCreatedDBObject(sub, true);
            return sub;
        }

        /// <summary>
        /// Reuses the Xrecord already stored under the same key and replaces its Data, so
        /// re-registering a layer overwrites rather than duplicates.
        /// </summary>
        private static void WriteMappingXRecord(Database db, Transaction tr,
            DBDictionary mapDict, LayerMepMapping m)
        {
            string key = NodKeyFor(m.LayerName);
            Xrecord xr;
            if (mapDict.Contains(key))
            {
                xr = (Xrecord)tr.GetObject(mapDict[key], OpenMode.ForWrite);
            }
            else
            {
                xr = new Xrecord();
                mapDict.SetAt(key, xr);
                tr.AddNewlyCreatedDBObject(xr, true);
            }
            // Null diameter is stored as 0.0 and null section or material as empty strings, which
            // ReadMappingFromXRecord turns back into nulls.
            var rb = new ResultBuffer(
                new TypedValue((int)CodeLayerName,  m.LayerName),
                new TypedValue((int)CodeSystem,     m.System.ToString()),
                new TypedValue((int)CodeElemType,   m.ElementType.ToString()),
                new TypedValue((int)CodeDiameter,   m.DiameterMm ?? 0.0),
                new TypedValue((int)CodeSectionWxH, m.SectionWxH ?? string.Empty),
                new TypedValue((int)CodeMaterial,   m.Material ?? string.Empty)
            );
            xr.Data = rb;
        }

        /// <summary>
        /// Enums are stored by name, so renaming a BimSystem or MepElementType member makes older
        /// records fail Enum.Parse and load as null.
        /// </summary>
        private static LayerMepMapping? ReadMappingFromXRecord(Xrecord xr)
        {
            try
            {
                var rb   = xr.Data;
                var vals = rb.AsArray();
                // Guards the positional reads below; a record with fewer than six values is
                // ignored.
                if (vals.Length < 6) return null;
                string layerName = (string)vals[0].Value;
                var sys  = Enum.Parse<BimSystem>((string)vals[1].Value);
                var type = Enum.Parse<MepElementType>((string)vals[2].Value);
                double dia = (double)vals[3].Value;
                // Empty strings become null, undoing the empty-string encoding used on write.
                string? section = (string)vals[4].Value is { Length: > 0 } s ? s : null;
                string? mat     = (string)vals[5].Value is { Length: > 0 } m ? m : null;
                return new LayerMepMapping(layerName, sys, type,
                    dia > 0 ? dia : null, section, mat);
            }
            catch (Exception)
            {
                return null;
            }
        }

        // ---- Helpers --------------------------------------------------------

        private static LayerMepMapping MakePipe(string layerName, BimSystem system)
            => new(layerName, system, MepElementType.Pipe, null, null, null);

        /// <summary>
        /// Sizing and material stay null because keyword detection only infers system and element
        /// type.
        /// </summary>
        private static LayerMepMapping Make(string layerName, BimSystem system, MepElementType type)
            => new(layerName, system, type, null, null, null);

        /// <summary>
        /// Example: "HVAC/Mandata 1" becomes "HVAC_Mandata_1".
        /// </summary>
        private static string NodKeyFor(string layerName)
        {
            // Replace spaces and path separators with underscores and cap the key length
            string key = layerName.Replace(' ', '_').Replace('/', '_').Replace('\\', '_');
            // Truncates to the first 255 characters.
            return key.Length > 255 ? key[..255] : key;
        }

        /// <summary>
        /// Ordinal matching assumes both the layer name and the tokens are already uppercase.
        /// </summary>
        private static bool MatchesAny(string upperLayerName, params string[] tokens)
            => tokens.Any(t => upperLayerName.Contains(t, StringComparison.Ordinal));
    }
}
