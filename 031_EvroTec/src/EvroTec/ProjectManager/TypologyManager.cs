/*
 * Keeps an in-memory catalog of building typologies for one AutoCAD database at a time, saved in
 * the drawing as a single JSON text value, and tags entities with a typology id. Catalog reads and
 * writes first call EnsureLoaded, which reloads from the drawing only when the database object
 * differs from the last one loaded or saved. Each catalog change rewrites the whole JSON in its
 * own transaction. Assignments are written inside a transaction the caller supplies and keep a
 * static handle index in step. Loading clears that index, and RebuildInverseIndex refills it by
 * scanning model space.
 */
using EvroTec.Modules.Compute;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace EvroTec.ProjectManager
{
    /// <summary>
    /// Manages building typologies. The catalog is stored as a JSON string
    /// in an Xrecord of the drawing's named objects dictionary; the
    /// assignment of a typology to an entity is stored in an Xrecord of
    /// the entity's extension dictionary.
    /// </summary>
    public static class TypologyManager
    {
        /// <summary>
        /// Keyed by TypologyId without regard to case, so "wall_tramezzo" and "WALL_TRAMEZZO" share
        /// one slot. A later insert under either spelling replaces the value but keeps the key
        /// spelling that was stored first.
        /// </summary>
        private static Dictionary<string, BimTypology> _catalog
            = new(StringComparer.OrdinalIgnoreCase);

        // Inverse index: typologyId -> HashSet<entityHandle>
        private static Dictionary<string, HashSet<string>> _inverseIndex
            = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Enums are written as their names rather than numbers, and property names match in any
        /// case when read back, so the stored JSON stays readable and tolerant of casing.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOpts = new()
        {
            WriteIndented = true,
            PropertyNameCaseInsensitive = true,
            Converters = { new JsonStringEnumConverter() }
        };

        // =====================================================================
        // Catalog management
        // =====================================================================

        private static Autodesk.AutoCAD.DatabaseServices.Database _loadedFor;

        /// <summary>
        /// The check compares object references against _loadedFor. A second call with the same
        /// Database returns at once, while a different Database object, or a null _loadedFor after
        /// Invalidate, reloads the catalog and empties the inverse index. _loadedFor is set even
        /// when loading fails or finds nothing, so a failed load is not retried until Invalidate
        /// runs.
        /// </summary>
        public static void EnsureLoaded(Autodesk.AutoCAD.DatabaseServices.Database db)
        {
            if (db == _loadedFor) return;
            LoadCatalogFromNod(db);
            _loadedFor = db;
        }

        /// <summary>
        /// Only clears the marker, so the cached catalog and index stay in memory until the next
        /// EnsureLoaded call reloads them from the drawing.
        /// </summary>
        public static void Invalidate()
        {
            _loadedFor = null;
        }

        /// <summary>
        /// Returns a new list ordered by SortOrder and then by Name across all element types. With
        /// the defaults, every entry whose SortOrder is 10 comes first, ordered among themselves by
        /// name, before any entry with 20.
        /// </summary>
        public static IReadOnlyList<BimTypology> GetAll(
            Autodesk.AutoCAD.DatabaseServices.Database db)
        {
            EnsureLoaded(db);
            return _catalog.Values
                .OrderBy(t => t.SortOrder)
                .ThenBy(t => t.Name)
                .ToList();
        }

        /// <summary>
        /// Orders only by SortOrder. OrderBy is stable, so entries with equal SortOrder keep the
        /// dictionary's enumeration order.
        /// </summary>
        public static IReadOnlyList<BimTypology> GetByElementType(
            Autodesk.AutoCAD.DatabaseServices.Database db,
            BimElementType elementType)
        {
            EnsureLoaded(db);
            return _catalog.Values
                .Where(t => t.ElementType == elementType)
                .OrderBy(t => t.SortOrder)
                .ToList();
        }

        /// <summary>
        /// Returns null for an unknown id. A null id makes TryGetValue throw ArgumentNullException,
        /// which is not caught here.
        /// </summary>
        public static BimTypology GetById(
            Autodesk.AutoCAD.DatabaseServices.Database db, string typologyId)
        {
            EnsureLoaded(db);
            return _catalog.TryGetValue(typologyId, out var t) ? t : null;
        }

        /// <summary>
        /// Returns the live set held in the index, so later assignments change what the caller
        /// holds. An id with no entry gets a fresh empty set that is not stored. The set is empty
        /// after a load until assignments are made or RebuildInverseIndex runs.
        /// </summary>
        public static IReadOnlyCollection<string> GetEntitiesForTypology(
            Autodesk.AutoCAD.DatabaseServices.Database db, string typologyId)
        {
            EnsureLoaded(db);
            return _inverseIndex.TryGetValue(typologyId, out var set)
                ? set : new HashSet<string>();
        }

        /// <summary>
        /// Inserts or replaces by id, then saves the whole catalog to the drawing. Any exception
        /// during saving is caught inside PersistCatalog, so the in-memory change can remain even
        /// if the drawing was not updated.
        /// </summary>
        public static void Upsert(
            Autodesk.AutoCAD.DatabaseServices.Database db, BimTypology typology)
        {
            EnsureLoaded(db);
            _catalog[typology.TypologyId] = typology;
            PersistCatalog(db);
        }

        /// <summary>
        /// Applies every item in memory first and saves once at the end. When several items share
        /// an id, ignoring case, the last one wins.
        /// </summary>
        public static void UpsertBatch(
            Autodesk.AutoCAD.DatabaseServices.Database db,
            IEnumerable<BimTypology> typologies)
        {
            EnsureLoaded(db);
            foreach (var t in typologies)
                _catalog[t.TypologyId] = t;
            PersistCatalog(db);
        }

        /// <summary>
        /// Saving happens only when the id was present. The id's handle set is dropped from the
        /// index, while the TYPOLOGY_ID Xrecords on the entities themselves are not touched here.
        /// </summary>
        public static bool Remove(
            Autodesk.AutoCAD.DatabaseServices.Database db, string typologyId)
        {
            EnsureLoaded(db);
            var removed = _catalog.Remove(typologyId);
            if (removed)
            {
                _inverseIndex.Remove(typologyId);
                PersistCatalog(db);
            }
            return removed;
        }

        // =====================================================================
        // Assignment to entities (extension dictionary)
        // =====================================================================

        public static bool AssignTypology(
            Autodesk.AutoCAD.DatabaseServices.Database db,
            Autodesk.AutoCAD.DatabaseServices.Transaction tr,
            Autodesk.AutoCAD.DatabaseServices.ObjectId entityOid,
            string typologyId)
        {
            // Any exception, including a wrong object type or a closed transaction, is turned into
            // false. Changes already made to the database stay in the caller's transaction, which
            // decides whether they are committed.
            try
            {
                var ent = tr.GetObject(entityOid,
                    Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite)
                    as Autodesk.AutoCAD.DatabaseServices.DBObject;
                if (ent == null) return false;

                // CreateExtensionDictionary leaves an existing dictionary in place, so this is
                // safe to call on every assignment and guarantees that ExtensionDictionary is
                // valid below.
                ent.CreateExtensionDictionary();
                var extDict = (Autodesk.AutoCAD.DatabaseServices.DBDictionary)
                    tr.GetObject(ent.ExtensionDictionary,
                    Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);

                // A single Text value holds the id. ReadTypologyId reads back exactly the first
                // element of this buffer.
                var rb = new Autodesk.AutoCAD.DatabaseServices.ResultBuffer(
                    new Autodesk.AutoCAD.DatabaseServices.TypedValue(
                        (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Text,
                        typologyId));

                Autodesk.AutoCAD.DatabaseServices.Xrecord xrec;
                // Reusing an existing Xrecord overwrites its data in place, so an entity carries
                // at most one TYPOLOGY_ID entry.
                if (extDict.Contains("TYPOLOGY_ID"))
                {
                    xrec = (Autodesk.AutoCAD.DatabaseServices.Xrecord)
                        tr.GetObject(
                        extDict.GetAt("TYPOLOGY_ID"),
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                    xrec.Data = rb;
                }
                else
                {
                    xrec = new Autodesk.AutoCAD.DatabaseServices.Xrecord();
                    xrec.Data = rb;
                    extDict.SetAt("TYPOLOGY_ID", xrec);
                    // A new Xrecord has to be registered with the transaction after SetAt, so that
                    // it is committed or rolled back together with the dictionary change.
                    tr.AddNewlyCreatedDBObject(xrec, true);
                }

                // Update inverse index
                string handle = entityOid.Handle.ToString();
                // The handle is removed from every set before it is added, so each handle sits in
                // at most one set. For example, moving an entity from WALL_TRAMEZZO to WALL_CONTRO
                // empties its slot in the first set.
                foreach (var set in _inverseIndex.Values)
                    set.Remove(handle);
                if (!_inverseIndex.ContainsKey(typologyId))
                    _inverseIndex[typologyId] = new HashSet<string>(
                        StringComparer.OrdinalIgnoreCase);
                _inverseIndex[typologyId].Add(handle);

                return true;
            }
            catch (System.Exception) { return false; }
        }

        /// <summary>
        /// Runs all assignments in one transaction, which is committed only after the loop
        /// finishes. The return value counts the calls that reported success. An exception outside
        /// AssignTypology, for example while enumerating entityOids, skips the commit, and
        /// disposing the transaction rolls it back.
        /// </summary>
        public static int AssignTypologyBatch(
            Autodesk.AutoCAD.DatabaseServices.Database db,
            IEnumerable<Autodesk.AutoCAD.DatabaseServices.ObjectId> entityOids,
            string typologyId)
        {
            int count = 0;
            try
            {
                using var tr = db.TransactionManager.StartTransaction();
                foreach (var oid in entityOids)
                {
                    if (AssignTypology(db, tr, oid, typologyId))
                        count++;
                }
                tr.Commit();
            }
            catch (System.Exception) { }
            return count;
        }

        /// <summary>
        /// Does nothing when the entity has no extension dictionary or no TYPOLOGY_ID entry. The
        /// entry is removed from the dictionary before its Xrecord is erased, so the dictionary
        /// never points at an erased object. The now possibly empty extension dictionary is kept.
        /// Exceptions are swallowed.
        /// </summary>
        public static void RemoveTypologyAssignment(
            Autodesk.AutoCAD.DatabaseServices.Database db,
            Autodesk.AutoCAD.DatabaseServices.Transaction tr,
            Autodesk.AutoCAD.DatabaseServices.ObjectId entityOid)
        {
            try
            {
                var ent = tr.GetObject(entityOid,
                    Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)
                    as Autodesk.AutoCAD.DatabaseServices.DBObject;
                if (ent == null || ent.ExtensionDictionary.IsNull) return;

                var extDict = tr.GetObject(ent.ExtensionDictionary,
                    Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite)
                    as Autodesk.AutoCAD.DatabaseServices.DBDictionary;
                if (!extDict.Contains("TYPOLOGY_ID")) return;

                var xrecId = extDict.GetAt("TYPOLOGY_ID");
                extDict.Remove("TYPOLOGY_ID");
                ((Autodesk.AutoCAD.DatabaseServices.Xrecord)tr.GetObject(xrecId,
                    Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite))
                    .Erase();

                // Clears the handle from every set, matching the single-membership rule kept by
                // AssignTypology.
                string handle = entityOid.Handle.ToString();
                foreach (var set in _inverseIndex.Values)
                    set.Remove(handle);
            }
            catch (System.Exception) { }
        }

        /// <summary>Read the typologyId from an entity via its extension dictionary.</summary>
        public static string ReadTypologyId(
            Autodesk.AutoCAD.DatabaseServices.Transaction tr,
            Autodesk.AutoCAD.DatabaseServices.ObjectId entityOid)
        {
            // Opens everything for read only, so it works in read-only or open-close transactions
            // such as the one in RebuildInverseIndex.
            try
            {
                var ent = tr.GetObject(entityOid,
                    Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)
                    as Autodesk.AutoCAD.DatabaseServices.DBObject;
                if (ent == null || ent.ExtensionDictionary.IsNull) return null;

                var extDict = tr.GetObject(
                    ent.ExtensionDictionary,
                    Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)
                    as Autodesk.AutoCAD.DatabaseServices.DBDictionary;
                if (!extDict.Contains("TYPOLOGY_ID")) return null;

                var xrecId = extDict.GetAt("TYPOLOGY_ID");
                var xrec = tr.GetObject(xrecId,
                    Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)
                    as Autodesk.AutoCAD.DatabaseServices.Xrecord;
                var values = xrec.Data.AsArray();
                // Returns the first value as a string. An empty buffer gives null, and a null Data
                // or a non-Xrecord entry raises an exception that the catch turns into null.
                return values.Length > 0 ? (string)values[0].Value : null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// An id stored on the entity that is no longer in the catalog also yields null, through
        /// GetById.
        /// </summary>
        public static BimTypology ReadTypology(
            Autodesk.AutoCAD.DatabaseServices.Database db,
            Autodesk.AutoCAD.DatabaseServices.Transaction tr,
            Autodesk.AutoCAD.DatabaseServices.ObjectId entityOid)
        {
            EnsureLoaded(db);
            var id = ReadTypologyId(tr, entityOid);
            return id != null ? GetById(db, id) : null;
        }

        // =====================================================================
        // Rebuild inverse index
        // =====================================================================

        public static void RebuildInverseIndex(
            Autodesk.AutoCAD.DatabaseServices.Database db)
        {
            // Clears the index first, so a failure while opening model space leaves it empty
            // rather than stale. This method does not call EnsureLoaded, and a later EnsureLoaded
            // for a different Database clears the index again. Running it after the catalog is
            // loaded keeps the result.
            _inverseIndex.Clear();
            try
            {
                // An open-close transaction is enough because nothing is written. It is disposed
                // without a commit.
                using var tr = db.TransactionManager.StartOpenCloseTransaction();
                var modelSpace = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)
                    tr.GetObject(
                        Autodesk.AutoCAD.DatabaseServices.SymbolUtilityServices
                            .GetBlockModelSpaceId(db),
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);

                // Only entities owned directly by model space are scanned. Entities in paper space
                // layouts or inside block definitions are not indexed.
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in modelSpace)
                {
                    try
                    {
                        var typId = ReadTypologyId(tr, id);
                        // Entities without an assignment, or with an empty id, are skipped rather
                        // than indexed under an empty key.
                        if (string.IsNullOrEmpty(typId)) continue;

                        string handle = id.Handle.ToString();
                        if (!_inverseIndex.ContainsKey(typId))
                            _inverseIndex[typId] = new HashSet<string>(
                                StringComparer.OrdinalIgnoreCase);
                        _inverseIndex[typId].Add(handle);
                    }
                    catch { /* skip unreadable entities */ }
                }
            }
            catch (System.Exception) { }
        }

        // =====================================================================
        // Default typologies
        // =====================================================================

        public static IReadOnlyList<BimTypology> CreateDefaultTypologies()
        {
            // Builds a fresh list on each call without touching the catalog. SortOrder starts
            // again at 10 for each element type because GetByElementType orders only within one
            // type. ROOF_FALDE uses VaultedRoof, so it is not returned for Roof.
            return new List<BimTypology>
            {
                // --- Mura ---
                new("WALL_PERIMETRALE", "Muro Perimetrale Portante", BimElementType.Wall,
                    SortOrder: 10),
                new("WALL_PORTANTE_INT", "Muro Portante Interno", BimElementType.Wall,
                    SortOrder: 20),
                new("WALL_TRAMEZZO", "Tramezza", BimElementType.Wall,
                    SortOrder: 30),
                new("WALL_CONTRO", "Contro-parete", BimElementType.Wall,
                    SortOrder: 40),
                new("WALL_INTERRATO", "Muro Interrato / Fondazione", BimElementType.Wall,
                    SortOrder: 50),

                // --- Solai ---
                new("FLOOR_STRUTTURALE", "Solaio Strutturale", BimElementType.Floor,
                    SortOrder: 10),
                new("FLOOR_BAGNO", "Pavimento Bagno / WC", BimElementType.Floor,
                    SortOrder: 20),
                new("FLOOR_LIVING", "Pavimento Zona Living", BimElementType.Floor,
                    SortOrder: 30),
                new("FLOOR_CUCINA", "Pavimento Cucina", BimElementType.Floor,
                    SortOrder: 40),
                new("FLOOR_CAMERA", "Pavimento Camera da Letto", BimElementType.Floor,
                    SortOrder: 50),
                new("FLOOR_SCALE", "Pavimento Zona Scale", BimElementType.Floor,
                    SortOrder: 60),
                new("FLOOR_ESTERNO", "Pavimentazione Esterna", BimElementType.Floor,
                    SortOrder: 70),

                // --- Coperture ---
                new("ROOF_PIANO", "Copertura Piana", BimElementType.Roof,
                    SortOrder: 10),
                new("ROOF_FALDE", "Copertura a Falde", BimElementType.VaultedRoof,
                    SortOrder: 20),
                new("ROOF_TERRAZZA", "Terrazza Praticabile", BimElementType.Roof,
                    SortOrder: 30),

                // --- Strutturali ---
                new("PILLAR_CA", "Pilastro in C.A.", BimElementType.Pillar,
                    SortOrder: 10),
                new("COLUMN_ARCH", "Colonna Architettonica", BimElementType.Column,
                    SortOrder: 10),

                // --- Scale ---
                new("STAIR_CA", "Scala in C.A.", BimElementType.Stair,
                    SortOrder: 10),
                new("STAIR_LEGNO", "Scala in Legno", BimElementType.Stair,
                    SortOrder: 20),

                // --- Infissi ---
                new("DOOR_INTERNA", "Porta Interna", BimElementType.Door,
                    SortOrder: 10),
                new("DOOR_ESTERNA", "Porta Esterna / Blindata", BimElementType.Door,
                    SortOrder: 20),
                new("WINDOW_STD", "Finestra Standard", BimElementType.Window,
                    SortOrder: 10),
                new("WINDOW_VASISTAS", "Vasistas / Velux", BimElementType.Window,
                    SortOrder: 20),
                new("DOORWIN_STD", "Portafinestra Standard", BimElementType.DoorWindow,
                    SortOrder: 10),

                // --- MEP ---
                new("MEP_ACS", "Tubazione ACS", BimElementType.Mep,
                    SortOrder: 10),
                new("MEP_ACF", "Tubazione Acqua Fredda", BimElementType.Mep,
                    SortOrder: 20),
                new("MEP_SCARICO", "Tubazione Scarico", BimElementType.Mep,
                    SortOrder: 30),
                new("MEP_ELETTRICO", "Impianto Elettrico", BimElementType.Mep,
                    SortOrder: 40),
                new("MEP_HVAC", "Distribuzione Aria", BimElementType.Mep,
                    SortOrder: 50),
                new("MEP_GAS", "Impianto Gas", BimElementType.Mep,
                    SortOrder: 60),
                new("MEP_ANTINCENDIO", "Impianto Antincendio", BimElementType.Mep,
                    SortOrder: 70),
            };
        }

        // =====================================================================
        // Internal persistence (NOD JSON string)
        // =====================================================================

        private static void LoadCatalogFromNod(
            Autodesk.AutoCAD.DatabaseServices.Database db)
        {
            // Both collections are emptied before reading. A missing dictionary, missing Xrecord,
            // empty buffer or JSON that fails to parse therefore leaves an empty catalog, with no
            // error reported.
            _catalog.Clear();
            _inverseIndex.Clear();

            try
            {
                // A read-only open-close transaction; disposing it without a commit is correct
                // because nothing is modified.
                using var tr = db.TransactionManager.StartOpenCloseTransaction();
                var nod = (Autodesk.AutoCAD.DatabaseServices.DBDictionary)
                    tr.GetObject(db.NamedObjectsDictionaryId,
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);

                if (!nod.Contains("EvroTec_ProjectManager")) return;

                var pmDict = (Autodesk.AutoCAD.DatabaseServices.DBDictionary)
                    tr.GetObject(nod.GetAt("EvroTec_ProjectManager"),
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);

                if (!pmDict.Contains("TYPOLOGY_CATALOG")) return;

                var xrec = (Autodesk.AutoCAD.DatabaseServices.Xrecord)
                    tr.GetObject(pmDict.GetAt("TYPOLOGY_CATALOG"),
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);

                var values = xrec.Data.AsArray();
                if (values.Length < 1) return;

                string json = (string)values[0].Value;
                // Deserialization finishes before any item is added, so a parse error adds
                // nothing. Items with duplicate ids keep the last one.
                var list = JsonSerializer.Deserialize<List<BimTypology>>(json, JsonOpts);
                if (list == null) return;

                foreach (var t in list)
                    _catalog[t.TypologyId] = t;
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Writes the full catalog in its own transaction. This must not be called while the caller
        /// expects catalog writes to share its transaction.
        /// </summary>
        private static void PersistCatalog(
            Autodesk.AutoCAD.DatabaseServices.Database db)
        {
            try
            {
                using var tr = db.TransactionManager.StartTransaction();
                var nod = (Autodesk.AutoCAD.DatabaseServices.DBDictionary)
                    tr.GetObject(db.NamedObjectsDictionaryId,
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);

                Autodesk.AutoCAD.DatabaseServices.DBDictionary pmDict;
                if (nod.Contains("EvroTec_ProjectManager"))
                {
                    pmDict = (Autodesk.AutoCAD.DatabaseServices.DBDictionary)
                        tr.GetObject(nod.GetAt("EvroTec_ProjectManager"),
                            Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                }
                else
                {
                    // Hard ownership of the entries means the catalog Xrecord is kept with this
                    // dictionary rather than being treated as a loose reference.
                    pmDict = new Autodesk.AutoCAD.DatabaseServices.DBDictionary
                    {
                        TreatElementsAsHard = true
                    };
                    nod.SetAt("EvroTec_ProjectManager", pmDict);
                    tr.AddNewlyCreatedDBObject(pmDict, true);
                }

                // The entire catalog becomes one indented JSON string, so every change rewrites
                // all entries.
                string json = JsonSerializer.Serialize(
                    _catalog.Values.ToList(), JsonOpts);

                var rb = new Autodesk.AutoCAD.DatabaseServices.ResultBuffer(
                    new Autodesk.AutoCAD.DatabaseServices.TypedValue(
                        (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Text, json));

                Autodesk.AutoCAD.DatabaseServices.Xrecord xrec;
                if (pmDict.Contains("TYPOLOGY_CATALOG"))
                {
                    xrec = (Autodesk.AutoCAD.DatabaseServices.Xrecord)
                        tr.GetObject(pmDict.GetAt("TYPOLOGY_CATALOG"),
                            Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                    xrec.Data = rb;
                }
                else
                {
                    xrec = new Autodesk.AutoCAD.DatabaseServices.Xrecord();
                    xrec.Data = rb;
                    pmDict.SetAt("TYPOLOGY_CATALOG", xrec);
                    tr.AddNewlyCreatedDBObject(xrec, true);
                }

                // _loadedFor is updated only after a successful commit, so the next EnsureLoaded
                // keeps the in-memory catalog instead of re-reading what was just written. If an
                // exception skips the commit, the transaction rolls back while the in-memory
                // catalog keeps the change.
                tr.Commit();
                _loadedFor = db;
            }
            catch (System.Exception) { }
        }
    }
}
