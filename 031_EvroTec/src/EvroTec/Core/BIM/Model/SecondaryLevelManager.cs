/*
 * Keeps an in-memory, case-insensitive map from primary layer names to secondary layer names and
 * mirrors it in two dictionaries under the drawing's named objects dictionary, so the map and the
 * active underlay survive closing the drawing. EnsureLoaded is the gate: SetMapping,
 * RemoveMapping, SyncToCurrentLayer, RestoreActive and IsolateLevel call it first, and it reloads
 * only when the database's unmanaged pointer differs from the one last loaded. SyncToCurrentLayer
 * undoes any active underlay, then, for a usable mapping, recolors the secondary and its suffixed
 * layers, locks the base layer and records the original colors and the active name so
 * RestoreVisualState can undo it later, even after a reload. IsolateLevel turns off recognized
 * layers outside the primary and secondary groups, and ShowAll turns every layer back on. All
 * state is static, so one set of fields serves whichever database was last loaded.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;

namespace EvroTec.Core.BIM.Model
{
    /// <summary>
    /// Gestisce le associazioni primary ↔ secondary dei livelli BIM.
    /// 
    /// Permette di associare un layer DWG (primary) a un altro layer (secondary).
    /// Quando attivo, il secondary viene visualizzato come underlay:
    ///   - i layer correlati vengono colorati con un grigio neutro
    ///   - il layer base del secondary viene bloccato
    /// 
    /// Persistenza: DWG NamedObjectsDictionary (sopravvive alla chiusura del documento)
    /// 
    /// Struttura dati:
    /// NOD (NamedObjectsDictionary)
    /// ├── MELTEREX_BIM_SEC_MAP   (DBDictionary: XRECORD con chiave primary → valore secondary)
    /// └── MELTEREX_BIM_SEC_STATE (DBDictionary con stato attivo corrente)
    ///     ├── __ACTIVE__ → XRECORD { nome_secondary_attivo }
    ///     └── C_&lt;layer&gt; → XRECORD { colore originale del layer }
    ///
    /// Sentinel: il valore stringa "§NONE§" significa "nessun secondary associato".
    /// Questo distingue tra: mai mappato ≠ mappato a nulla ≠ mappato a secondary specifico.
    /// </summary>
    public static class SecondaryLevelManager
    {
        // ── Costanti DWG ──────────────────────────────────────────────────
        private const string NOD_MAP = "MELTEREX_BIM_SEC_MAP";
        /// <summary>
        /// State dictionary: holds one entry naming the active secondary plus one saved-color entry
        /// per recolored layer; RestoreVisualState erases it completely.
        /// </summary>
        private const string NOD_STATE = "MELTEREX_BIM_SEC_STATE";
        /// <summary>
        /// Key of the entry holding the active secondary name; LoadFromDwg reads it back into
        /// _activeSecondaryLayer.
        /// </summary>
        private const string ACTIVE_ENTRY = "__ACTIVE__";
        /// <summary>
        /// Saved colors are keyed as this prefix plus the layer name, so a layer "A" is stored
        /// under "C_A" and cannot collide with ACTIVE_ENTRY.
        /// </summary>
        private const string COLOR_PREFIX = "C_";
        /// <summary>Sentinel stringa per "nessun secondary associato".</summary>
        public const string NONE_SENTINEL = "§NONE§";

        /// <summary>
        /// Fixed RGB color painted on every layer of the secondary group while the underlay is
        /// active; the layers' own colors are saved before it is applied.
        /// </summary>
        private static readonly Color UnderlayColor =
            Color.FromRgb(150, 160, 175);

        // ── Stato in memoria ──────────────────────────────────────────────
        private static readonly Dictionary<string, string> _primaryToSecondary =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Null when no underlay is applied; set only after a successful commit in
        /// ApplyVisualState, cleared by RestoreVisualState and reloaded from the state dictionary
        /// by LoadFromDwg.
        /// </summary>
        private static string _activeSecondaryLayer = null;
        /// <summary>
        /// Pointer of the database whose map is held in memory; comparing it in EnsureLoaded is how
        /// a document switch is detected.
        /// </summary>
        private static IntPtr _loadedDbPtr = IntPtr.Zero;
        /// <summary>
        /// Only reported through IsIsolationActive; nothing in this class reads it to decide what
        /// to do.
        /// </summary>
        private static bool _isolationActive = false;

        /// <summary>Layer secondary attualmente visualizzato come underlay, o null se non attivo.</summary>
        public static string ActiveSecondaryLayer => _activeSecondaryLayer;

        /// <summary>True se c'è un secondary attualmente visualizzato come underlay.</summary>
        public static bool HasActiveSecondary =>
            !string.IsNullOrEmpty(_activeSecondaryLayer);

        /// <summary>True se isolamento automatico dei layer è attivo.</summary>
        public static bool IsIsolationActive => _isolationActive;

        // ================================================================
        //  ISOLAMENTO LAYER — spegne i layer non pertinenti
        // ================================================================

        /// <summary>
        /// Attiva l'isolamento automatico: spegne i layer riconosciuti eccetto quelli
        /// pertinenti al livello primary e al secondary attivo.
        /// </summary>
        public static void EnableIsolation(Database db, string primaryLayer)
        {
            // The flag is set before isolating, so it stays true even if IsolateLevel then throws.
            if (db == null) throw new ArgumentNullException(nameof(db));
            _isolationActive = true;
            IsolateLevel(db, primaryLayer);
        }

        /// <summary>
        /// Disattiva l'isolamento: riaccende tutti i layer.
        /// </summary>
        public static void DisableIsolation(Database db)
        {
            if (db == null) throw new ArgumentNullException(nameof(db));
            // ShowAll turns on every layer in the table, including layers that were off before
            // isolation was enabled.
            _isolationActive = false;
            ShowAll(db);
        }

        // ================================================================
        //  PUBLIC API
        // ================================================================

        /// <summary>
        /// Restituisce il valore mappato al primary passato (anche "§NONE§"),
        /// oppure null se non c'è mapping.
        /// </summary>
        public static string GetMappedSecondary(string primaryLayer)
        {
            // Does not call EnsureLoaded: the result reflects the last database loaded, so callers
            // must load first. A present key returns its value, which may be NONE_SENTINEL; a
            // missing key leaves s null.
            if (string.IsNullOrEmpty(primaryLayer)) return null;
            string s;
            _primaryToSecondary.TryGetValue(primaryLayer, out s);
            return s;
        }

        /// <summary>Dizionario di tutti i mapping primary → secondary (read-only).</summary>
        public static IReadOnlyDictionary<string, string> AllMappings => _primaryToSecondary;

        /// <summary>
        /// Assicura che il mapping dal DWG sia caricato in memoria per il database corrente.
        /// Rileva cambio documento via puntatore.
        /// </summary>
        public static void EnsureLoaded(Database db)
        {
            if (db == null) return;
            // Example: switching from drawing A to drawing B gives a different pointer, so B's map
            // replaces A's; calling again for B returns immediately.
            IntPtr ptr = db.UnmanagedObject;
            if (ptr == _loadedDbPtr) return;
            // The pointer is recorded only after loading succeeds, so a failed load is retried on
            // the next call.
            LoadFromDwg(db);
            _loadedDbPtr = ptr;
        }

        /// <summary>
        /// Salva il mapping primary → secondary.
        /// Valori null / vuoti / "§NONE§" → mappato esplicitamente a "nessuno".
        /// </summary>
        public static void SetMapping(Database db, string primaryLayerName,
                                       string secondaryLayerName)
        {
            if (db == null)
                throw new ArgumentNullException(nameof(db));
            if (string.IsNullOrEmpty(primaryLayerName))
                throw new ArgumentNullException(nameof(primaryLayerName));

            // Loading first ensures the new entry is added to this database's map and is not wiped
            // by a later reload triggered by a pointer mismatch.
            EnsureLoaded(db);

            // Normalizes the value: null, "" or "  " become NONE_SENTINEL, and " L2 " becomes
            // "L2". The primary name is stored untrimmed.
            string norm = (string.IsNullOrWhiteSpace(secondaryLayerName)
                           || secondaryLayerName == NONE_SENTINEL)
                          ? NONE_SENTINEL
                          : secondaryLayerName.Trim();

            // Memory is updated before the drawing; if PersistMapping throws, the in-memory map
            // holds a value the drawing does not.
            _primaryToSecondary[primaryLayerName] = norm;
            PersistMapping(db, primaryLayerName, norm);
            // Re-records the pointer so the next EnsureLoaded for this database does not reload
            // and discard the just-written value.
            _loadedDbPtr = db.UnmanagedObject;
        }

        /// <summary>
        /// Rimuove il mapping per il layer primary specificato.
        /// </summary>
        public static void RemoveMapping(Database db, string primaryLayerName)
        {
            // Null or empty arguments are ignored silently, unlike SetMapping which throws.
            if (db == null || string.IsNullOrEmpty(primaryLayerName)) return;
            EnsureLoaded(db);
            // Removing an absent key is harmless here, and DeleteMappingEntry also tolerates a
            // missing entry.
            _primaryToSecondary.Remove(primaryLayerName);
            DeleteMappingEntry(db, primaryLayerName);
            _loadedDbPtr = db.UnmanagedObject;
        }

        /// <summary>
        /// Sincronizza il secondary underlay con il nuovo livello primary corrente.
        /// 
        /// Ripristina sempre il visual precedente se attivo.
        /// Se non c'è mapping per il nuovo primary, se il mapping è "nessuno",
        /// se il layer secondary non esiste nel DWG o coincide con il primary,
        /// non applica alcun nuovo underlay.
        /// 
        /// Altrimenti applica il nuovo underlay.
        /// </summary>
        public static void SyncToCurrentLayer(Database db, string newPrimaryLayer)
        {
            if (db == null || string.IsNullOrEmpty(newPrimaryLayer)) return;

            // Loading first may set _activeSecondaryLayer from the drawing, so an underlay left
            // active in a reopened drawing is undone below.
            EnsureLoaded(db);

            // Ripristina precedente se attivo
            if (HasActiveSecondary)
                RestoreVisualState(db);

            string secondary;
            // The lookup is case-insensitive, so "level1" finds a mapping stored for "LEVEL1".
            if (!_primaryToSecondary.TryGetValue(newPrimaryLayer, out secondary))
                return;    // nessun mapping

            if (string.IsNullOrEmpty(secondary) || secondary == NONE_SENTINEL)
                return;    // mapping esplicito a "nessuno"

            // A mapping may name a layer since deleted or renamed; this check opens its own
            // transaction.
            if (!LayerExistsInDb(db, secondary))
                return;

            if (string.Equals(secondary, newPrimaryLayer, StringComparison.OrdinalIgnoreCase))
                return;    // secondary == primary: non ha senso

            // Reached only for a mapped, existing secondary that differs from the primary.
            ApplyVisualState(db, secondary);
        }

        /// <summary>
        /// Ripristina il visual del secondary se attivo.
        /// </summary>
        public static void RestoreActive(Database db)
        {
            if (db == null) throw new ArgumentNullException(nameof(db));
            EnsureLoaded(db);
            // Without an active secondary there is nothing to undo; this is checked after loading
            // so a state saved in the drawing is honored.
            if (!HasActiveSecondary) return;
            RestoreVisualState(db);
        }

        // ================================================================
        //  VISUAL STATE MANAGEMENT (colore + lock)
        // ================================================================

        /// <summary>
        /// Isola il livello corrente: spegne i layer mappati o generati che non
        /// appartengono al primary né al secondary attivo.
        /// </summary>
        public static void IsolateLevel(Database db, string primaryLayerName)
        {
            if (db == null) throw new ArgumentNullException(nameof(db));
            // Loading may replace _activeSecondaryLayer, which decides which secondary group is
            // kept visible below.
            EnsureLoaded(db);

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);

                // Costruisci whitelist: primary + secondary + layer derivati
                HashSet<string> keepLayers = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
                {
                    // Layer speciali ACAD sempre visibili
                    "0",
                    "Defpoints",
                };

                // Aggiungi primary e tutti i suoi suffissi derivati
                List<ObjectId> primaryLayers = CollectRelatedLayers(lt, tr, primaryLayerName);
                foreach (ObjectId id in primaryLayers)
                {
                    LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(id, OpenMode.ForRead);
                    keepLayers.Add(ltr.Name);
                }

                // Aggiungi secondary attivo e tutti i suoi suffissi derivati
                if (HasActiveSecondary)
                {
                    List<ObjectId> secondaryLayers = CollectRelatedLayers(lt, tr, _activeSecondaryLayer);
                    foreach (ObjectId id in secondaryLayers)
                    {
                        LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(id, OpenMode.ForRead);
                        keepLayers.Add(ltr.Name);
                    }
                }

                // Layer primary mappati: riconosciuti come layer di livello
                Dictionary<string, string> mappings = _primaryToSecondary;

                // Spegni tutti i layer non in whitelist
                foreach (ObjectId ltrId in lt)
                {
                    LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(ltrId, OpenMode.ForRead);
                    if (keepLayers.Contains(ltr.Name)) continue;

                    // Solo layer mappati o generati vengono toccati.
                    // Layer completamente sconosciuti non sono modificati.
                    bool isRecognized = mappings.ContainsKey(ltr.Name)
                        || BimLayerUtils.IsGeneratedLayer(ltr.Name);

                    // Layers that are neither mapped primaries nor generated are left in their
                    // current state.
                    if (!isRecognized) continue;

                    // Upgrading to write only when the layer is on avoids opening already-off
                    // layers for write. Layers are only turned off here, never on, so a layer off
                    // from an earlier call stays off until ShowAll.
                    if (!ltr.IsOff)
                    {
                        ltr = (LayerTableRecord)tr.GetObject(ltrId, OpenMode.ForWrite);
                        ltr.IsOff = true;
                    }
                }

                // Without the commit, disposing the transaction would abort every change made
                // above.
                tr.Commit();
            }
        }

        /// <summary>Ripristina la visibilità di tutti i layer (riaccende gli spenti).</summary>
        public static void ShowAll(Database db)
        {
            if (db == null) throw new ArgumentNullException(nameof(db));
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                foreach (ObjectId ltrId in lt)
                {
                    // Every record is opened for write, even those already on.
                    LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(ltrId, OpenMode.ForWrite);
                    if (ltr.IsOff) ltr.IsOff = false;
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// Precondition: no underlay is active, which SyncToCurrentLayer ensures by restoring
        /// first; otherwise saved colors would be overwritten with the underlay color.
        /// </summary>
        private static void ApplyVisualState(Database db, string secondaryLayerName)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // The named objects dictionary is opened for write because GetOrCreateDict may add
                // the state dictionary to it.
                DBDictionary nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
                DBDictionary stateDict = GetOrCreateDict(nod, tr, NOD_STATE);

                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                List<ObjectId> related = CollectRelatedLayers(lt, tr, secondaryLayerName);

                foreach (ObjectId ltrId in related)
                {
                    LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(ltrId, OpenMode.ForWrite);
                    // Saving precedes recoloring, so each saved entry holds the layer's color
                    // before the underlay.
                    SaveNativeColor(stateDict, tr, ltr.Name, ltr.Color);
                    ltr.Color = UnderlayColor;
                }

                // Only the base layer is locked; suffixed layers are recolored but stay editable.
                if (lt.Has(secondaryLayerName))
                {
                    LayerTableRecord base_ltr = (LayerTableRecord)tr.GetObject(lt[secondaryLayerName], OpenMode.ForWrite);
                    base_ltr.IsLocked = true;
                }

                // Persisting the active name lets LoadFromDwg restore _activeSecondaryLayer after
                // the drawing is reopened.
                WriteXRecordString(stateDict, tr, ACTIVE_ENTRY, secondaryLayerName);

                tr.Commit();
                // Memory is updated only after the commit; if anything above throws, the
                // transaction aborts and no underlay is recorded.
                _activeSecondaryLayer = secondaryLayerName;
                _loadedDbPtr = db.UnmanagedObject;
            }
        }

        /// <summary>
        /// Undoes ApplyVisualState: restores saved colors, unlocks the base layer, then deletes the
        /// whole state dictionary, whose recreation is left to the next ApplyVisualState.
        /// </summary>
        private static void RestoreVisualState(Database db)
        {
            if (!HasActiveSecondary) return;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                DBDictionary nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);

                // Without a state dictionary no colors were saved, so only the lock is undone and
                // the active name cleared.
                if (!nod.Contains(NOD_STATE))
                {
                    UnlockLayerBase(db, tr, _activeSecondaryLayer);
                    tr.Commit();
                    _activeSecondaryLayer = null;
                    _loadedDbPtr = db.UnmanagedObject;
                    return;
                }

                DBDictionary stateDict = (DBDictionary)tr.GetObject(nod.GetAt(NOD_STATE), OpenMode.ForWrite);

                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                // The group is recomputed from the current layer table; a suffixed layer created
                // after the underlay has no saved color and keeps its current one.
                List<ObjectId> related = CollectRelatedLayers(lt, tr, _activeSecondaryLayer);

                foreach (ObjectId ltrId in related)
                {
                    LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(ltrId, OpenMode.ForWrite);
                    Autodesk.AutoCAD.Colors.Color nativeColor = ReadNativeColor(stateDict, tr, ltr.Name);
                    // A missing or unreadable saved entry returns null, leaving that layer's color
                    // unchanged.
                    if (nativeColor != null)
                        ltr.Color = nativeColor;
                }

                if (lt.Has(_activeSecondaryLayer))
                {
                    LayerTableRecord base_ltr = (LayerTableRecord)tr.GetObject(lt[_activeSecondaryLayer], OpenMode.ForWrite);
                    base_ltr.IsLocked = false;
                }

                // Ids are gathered first so the dictionary is not modified while it is being
                // enumerated.
                List<ObjectId> entriesToErase = new List<ObjectId>();
                foreach (DBDictionaryEntry e in stateDict)
                    entriesToErase.Add(e.Value);

                foreach (ObjectId xid in entriesToErase)
                {
                    // Errors while erasing one entry are ignored so the rest are still erased.
                    try { ((DBObject)tr.GetObject(xid, OpenMode.ForWrite)).Erase(); }
                    catch { }
                }

                // Erasing the state dictionary also drops the ACTIVE_ENTRY, so a later load finds
                // no active secondary.
                stateDict.Erase();

                tr.Commit();
                _activeSecondaryLayer = null;
                _loadedDbPtr = db.UnmanagedObject;
            }
        }

        /// <summary>
        /// Runs inside the caller's transaction, so the unlock is committed or aborted together
        /// with the caller's other changes.
        /// </summary>
        private static void UnlockLayerBase(Database db, Transaction tr, string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return;
            LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            if (!lt.Has(layerName)) return;
            LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(lt[layerName], OpenMode.ForWrite);
            ltr.IsLocked = false;
        }

        // ================================================================
        //  PERSISTENZA (NOD / DWG)
        // ================================================================

        private static void PersistMapping(Database db, string primaryLayerName, string value)
        {
            // The map dictionary is created on first use; an existing entry for the primary is
            // overwritten in place.
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                DBDictionary nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
                DBDictionary mapDict = GetOrCreateDict(nod, tr, NOD_MAP);
                WriteXRecordString(mapDict, tr, primaryLayerName, value);
                tr.Commit();
            }
        }

        private static void DeleteMappingEntry(Database db, string primaryLayerName)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                DBDictionary nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
                // Committing before returning ends the read-only transaction normally when there
                // is nothing to delete.
                if (!nod.Contains(NOD_MAP)) { tr.Commit(); return; }

                DBDictionary mapDict = (DBDictionary)tr.GetObject(nod.GetAt(NOD_MAP), OpenMode.ForWrite);
                if (mapDict.Contains(primaryLayerName))
                {
                    // A failure to erase the entry is ignored; the in-memory map has already
                    // dropped it.
                    try { tr.GetObject(mapDict.GetAt(primaryLayerName), OpenMode.ForWrite).Erase(); }
                    catch { }
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// Replaces, rather than merges, the in-memory state with the drawing's contents;
        /// _isolationActive is left unchanged.
        /// </summary>
        private static void LoadFromDwg(Database db)
        {
            // Clearing first means a drawing without stored data yields an empty map and no active
            // secondary.
            _primaryToSecondary.Clear();
            _activeSecondaryLayer = null;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                DBDictionary nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);

                if (nod.Contains(NOD_MAP))
                {
                    DBDictionary mapDict = (DBDictionary)tr.GetObject(nod.GetAt(NOD_MAP), OpenMode.ForRead);
                    foreach (DBDictionaryEntry entry in mapDict)
                    {
                        try
                        {
                            Xrecord xr = (Xrecord)tr.GetObject(entry.Value, OpenMode.ForRead);
                            string val = FirstString(xr.Data);
                            // Entries whose record holds no string, or that fail to read, are
                            // skipped so one bad entry does not stop the load.
                            if (val != null)
                                _primaryToSecondary[entry.Key] = val;
                        }
                        catch { }
                    }
                }

                if (nod.Contains(NOD_STATE))
                {
                    DBDictionary stateDict = (DBDictionary)tr.GetObject(nod.GetAt(NOD_STATE), OpenMode.ForRead);
                    if (stateDict.Contains(ACTIVE_ENTRY))
                    {
                        try
                        {
                            Xrecord xr = (Xrecord)tr.GetObject(stateDict.GetAt(ACTIVE_ENTRY), OpenMode.ForRead);
                            // FirstString returns null for a record with no string, which leaves
                            // no secondary active.
                            _activeSecondaryLayer = FirstString(xr.Data);
                        }
                        catch { }
                    }
                }

                tr.Commit();
            }
        }

        // ================================================================
        //  HELPERS
        // ================================================================

        private static List<ObjectId> CollectRelatedLayers(LayerTable lt, Transaction tr, string baseLayerName)
        {
            // Returns the base layer id first, then ids of existing layers named base plus each
            // suffix; an empty name yields an empty list.
            List<ObjectId> ids = new List<ObjectId>();
            if (string.IsNullOrEmpty(baseLayerName)) return ids;

            if (lt.Has(baseLayerName)) ids.Add(lt[baseLayerName]);

            foreach (string suffix in BimLayerUtils.AllSuffixList)
            {
                // For a suffix s in the list, the layer named baseLayerName + s is added only if
                // it exists in the table.
                string name = baseLayerName + suffix;
                if (lt.Has(name)) ids.Add(lt[name]);
            }
            return ids;
        }

        /// <summary>
        /// Stores six values in fixed order: layer name, method id, color index, red, green, blue;
        /// ReadNativeColor reads them by those positions.
        /// </summary>
        private static void SaveNativeColor(DBDictionary stateDict, Transaction tr,
                                            string layerName, Autodesk.AutoCAD.Colors.Color color)
        {
            int methodId;
            short indexVal = 7;
            double rVal = 0, gVal = 0, bVal = 0;

            // ACI colors store method 2 with their index; true colors store method 3 with the RGB
            // components as doubles.
            if (color.ColorMethod == ColorMethod.ByAci)
            {
                methodId = 2;
                indexVal = color.ColorIndex;
            }
            else if (color.ColorMethod == ColorMethod.ByColor)
            {
                methodId = 3;
                rVal = color.ColorValue.R;
                gVal = color.ColorValue.G;
                bVal = color.ColorValue.B;
            }
            else
            {
                // Any other color method is stored as method 2 with index 7, so restoring it
                // yields index color 7.
                methodId = 2;
                indexVal = 7;
            }

            ResultBuffer rb = new ResultBuffer(
                new TypedValue(1000, layerName),
                new TypedValue(1070, (short)methodId),
                new TypedValue(1070, indexVal),
                new TypedValue(1040, rVal),
                new TypedValue(1040, gVal),
                new TypedValue(1040, bVal)
            );

            // Overwrites any earlier saved color for the same layer.
            WriteXRecord(stateDict, tr, COLOR_PREFIX + layerName, rb);
        }

        /// <summary>
        /// Returns null when the entry is absent, has fewer than six values or fails to parse, and
        /// callers then keep the layer's current color.
        /// </summary>
        private static Autodesk.AutoCAD.Colors.Color ReadNativeColor(
            DBDictionary stateDict, Transaction tr, string layerName)
        {
            string key = COLOR_PREFIX + layerName;
            if (!stateDict.Contains(key)) return null;

            try
            {
                Xrecord xr = (Xrecord)tr.GetObject(stateDict.GetAt(key), OpenMode.ForRead);
                if (xr.Data == null) return null;

                TypedValue[] vals = xr.Data.AsArray();
                if (vals.Length < 6) return null;

                // Example: stored values {name, 3, 7, 200, 10, 30} give method 3, so the result is
                // FromRgb(200, 10, 30); with method 2 the index value 7 is used instead.
                int method = Convert.ToInt32(vals[1].Value);
                short indexV = Convert.ToInt16(vals[2].Value);
                byte r = (byte)Convert.ToDouble(vals[3].Value);
                byte g = (byte)Convert.ToDouble(vals[4].Value);
                byte b = (byte)Convert.ToDouble(vals[5].Value);

                return method == 3
                    ? Autodesk.AutoCAD.Colors.Color.FromRgb(r, g, b)
                    : Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, indexV);
            }
            catch { return null; }
        }

        private static bool LayerExistsInDb(Database db, string layerName)
        {
            // Null or empty names count as absent without opening a transaction.
            if (string.IsNullOrEmpty(layerName)) return false;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                bool exists = ((LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead)).Has(layerName);
                tr.Commit();
                return exists;
            }
        }

        /// <summary>
        /// The parent dictionary must be open for write when the key is missing, since SetAt adds
        /// the new dictionary to it; callers open it ForWrite.
        /// </summary>
        private static DBDictionary GetOrCreateDict(DBDictionary nod, Transaction tr, string key)
        {
            if (nod.Contains(key))
                return (DBDictionary)tr.GetObject(nod.GetAt(key), OpenMode.ForWrite);

            DBDictionary d = new DBDictionary();
            nod.SetAt(key, d);
            // Registering the new object with the transaction makes it part of the commit or
            // abort.
            tr.AddNewlyCreatedDBObject(d, true);
            return d;
        }

        private static void WriteXRecordString(DBDictionary dict, Transaction tr,
                                               string key, string value)
        {
            // Stores a single string value; LoadFromDwg reads it back through FirstString.
            ResultBuffer rb = new ResultBuffer(new TypedValue(1000, value));
            WriteXRecord(dict, tr, key, rb);
        }

        private static void WriteXRecord(DBDictionary dict, Transaction tr,
                                         string key, ResultBuffer rb)
        {
            // An existing record has its data replaced, so repeated writes under one key keep one
            // record.
            if (dict.Contains(key))
            {
                Xrecord xr = (Xrecord)tr.GetObject(dict.GetAt(key), OpenMode.ForWrite);
                xr.Data = rb;
            }
            else
            {
                Xrecord xr = new Xrecord { Data = rb };
                dict.SetAt(key, xr);
                tr.AddNewlyCreatedDBObject(xr, true);
            }
        }

        /// <summary>
        /// Returns the first string value in the buffer, skipping values of other types; null for a
        /// null buffer or one with no string.
        /// </summary>
        private static string FirstString(ResultBuffer rb)
        {
            if (rb == null) return null;
            foreach (TypedValue v in rb.AsArray())
                if (v.Value is string s) return s;
            return null;
        }
    }
}
