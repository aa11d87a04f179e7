using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Data
{
    /// <summary>
    /// Registro delle tipologie BIM, salvato come DICTIONARY di progetto sotto la
    /// NamedObjectsDictionary (chiave <see cref="REGISTRY_DICT_NAME"/>).
    ///
    /// STRUTTURA
    /// ---------
    /// Sotto il dictionary di registro, una sottodictionary per tipologia,
    /// chiave = GUID stringa. Ogni sottodictionary contiene gli XRecord
    /// "Identity", "Classifications" e "Properties". Il catalogo è composto
    /// dalla enumerazione di queste sottodictionary.
    ///
    /// CLASSIFICAZIONI
    /// ---------------
    /// Una tipologia può avere più classificazioni, al massimo una per sistema.
    /// </summary>
    public static class BimTypeRegistry
    {
        /// <summary>
        /// Top-level key under the NamedObjectsDictionary; renaming it hides every type already
        /// stored in existing drawings.
        /// </summary>
        public const string REGISTRY_DICT_NAME = "MELTEREX_BIM_TYPES";

        // Chiavi standard delle entry delle tipologie
        private const string KEY_IDENTITY       = "Identity";
        private const string KEY_CLASSIFICATIONS = "Classifications";
        private const string KEY_PROPERTIES     = "Properties";

        // Nomi noti dei sistemi di classificazione
        public const string CLASSIFICATION_SYSTEM_TYPOLOGY = "EvroTec.Typology";
        public const string CLASSIFICATION_SYSTEM_WALLSTYLE = "EvroTec.WallStyle";
        public const string CLASSIFICATION_SYSTEM_FLOORSTYLE = "EvroTec.FloorStyle";

        #region Registry primitives

        /// <summary>
        /// Restituisce l'ObjectId della dictionary principale sotto
        /// NamedObjectsDictionaryId. La crea se non esiste.
        /// </summary>
        public static ObjectId EnsureRegistryDictionary(Transaction tr, Database db)
        {
            // Opened for read and only upgraded when the registry must be created, so the common
            // path never needs write access.
            DBDictionary nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
            if (nod.Contains(REGISTRY_DICT_NAME))
            {
                return nod.GetAt(REGISTRY_DICT_NAME);
            }

            // UpgradeOpen is needed because SetAt on a dictionary opened for read would fail.
            nod.UpgradeOpen();
            DBDictionary registry = new DBDictionary();
            ObjectId registryId = nod.SetAt(REGISTRY_DICT_NAME, registry);
            // Without AddNewlyCreatedDBObject the new dictionary is not committed with the
            // transaction.
            tr.AddNewlyCreatedDBObject(registry, true);
            return registryId;
        }

        #endregion

        #region CRUD

        /// <summary>
        /// Crea una nuova tipologia con nome e descrizione (opzionale).
        /// </summary>
        public static ObjectId Create(Transaction tr, Database db, string name, string description = "")
        {
            // Ensures the registry exists, so Create also works on a drawing that has never held
            // types.
            ObjectId registryId = EnsureRegistryDictionary(tr, db);
            DBDictionary registry = (DBDictionary)tr.GetObject(registryId, OpenMode.ForWrite);

            DBDictionary typeDict = new DBDictionary();
            // The GUID string is both the subdictionary key and the stored identity, so it stays
            // unique without checking existing names; duplicate names are allowed.
            Guid guid = Guid.NewGuid();
            string guidStr = guid.ToString();
            ObjectId typeDictId = registry.SetAt(guidStr, typeDict);
            tr.AddNewlyCreatedDBObject(typeDict, true);

            BimTypeModel model = new BimTypeModel
            {
                TypeGuid = guid,
                Name = name ?? string.Empty,
                Description = description ?? string.Empty,
            };
            // Only Identity is written here; Classifications and Properties stay absent until
            // Save, and Load treats absent records as empty lists.
            SaveIdentity(tr, typeDict, model);
            return typeDictId;
        }

        /// <summary>
        /// Carica tutti i dati di una tipologia. Restituisce null su id nullo,
        /// cancellato, dizionario mancante o dati non validi.
        /// </summary>
        public static BimTypeModel Load(Transaction tr, ObjectId typeId)
        {
            if (typeId.IsNull || typeId.IsErased)
            {
                return null;
            }

            // Any cast, parse or index failure (e.g. an Identity record with fewer than three
            // values) yields null rather than an exception, so callers see a malformed type as
            // missing.
            try
            {
                DBDictionary typeDict = tr.GetObject(typeId, OpenMode.ForRead) as DBDictionary;
                if (typeDict == null)
                {
                    return null;
                }

                // A subdictionary without Identity is not a type; GetAll and CheckReference
                // therefore skip it or report it as dangling.
                if (!typeDict.Contains(KEY_IDENTITY))
                {
                    return null;
                }

                BimTypeModel model = new BimTypeModel();
                using (Xrecord idXr = (Xrecord)tr.GetObject(typeDict.GetAt(KEY_IDENTITY), OpenMode.ForRead))
                {
                    TypedValue[] tvs = idXr.Data.AsArray();
                    // [0]=guid, [1]=name, [2]=desc
                    model.TypeGuid = Guid.Parse((string)tvs[0].Value);
                    model.Name = (string)tvs[1].Value;
                    model.Description = (string)tvs[2].Value;
                }

                if (typeDict.Contains(KEY_CLASSIFICATIONS))
                {
                    using (Xrecord cXr = (Xrecord)tr.GetObject(typeDict.GetAt(KEY_CLASSIFICATIONS), OpenMode.ForRead))
                    {
                        TypedValue[] tvs = cXr.Data.AsArray();
                        // { system s, code s, description s }* — tripletti
                        for (int i = 0; i + 2 < tvs.Length; i += 3)
                        {
                            model.Classifications.Add(new BimClassification
                            {
                                ClassificationSystem = (string)tvs[i].Value,
                                Code = (string)tvs[i + 1].Value,
                                Description = (string)tvs[i + 2].Value,
                            });
                        }
                    }
                }

                if (typeDict.Contains(KEY_PROPERTIES))
                {
                    using (Xrecord pXr = (Xrecord)tr.GetObject(typeDict.GetAt(KEY_PROPERTIES), OpenMode.ForRead))
                    {
                        TypedValue[] tvs = pXr.Data.AsArray();
                        // { key s, kind(short), value s }* — tripletti
                        for (int i = 0; i + 2 < tvs.Length; i += 3)
                        {
                            string key = (string)tvs[i].Value;
                            // Kind is stored as DXF Int16, so it is unboxed as short before the
                            // enum cast; a different stored code type throws and Load returns
                            // null.
                            BimPropertyKind kind = (BimPropertyKind)(short)tvs[i + 1].Value;
                            string value = (string)tvs[i + 2].Value;
                            // Indexer assignment means a repeated key in the record keeps the last
                            // value.
                            model.Properties[key] = new BimPropertyValue
                            {
                                Kind = kind,
                                TextValue = value
                            };
                        }
                    }
                }

                return model;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Salva identità + classificazioni + proprietà. Riscrive i tre XRecord
        /// (quelli mancanti vengono creati, quelli vuoti rimossi).
        /// </summary>
        public static void Save(Transaction tr, ObjectId typeId, BimTypeModel model)
        {
            // Opened for read; SetXRecordOnDict upgrades only when it must add a new record.
            DBDictionary typeDict = (DBDictionary)tr.GetObject(typeId, OpenMode.ForRead);
            SaveIdentity(tr, typeDict, model);
            SaveClassifications(tr, typeDict, model);
            SaveProperties(tr, typeDict, model);
        }

        private static void SaveIdentity(Transaction tr, DBDictionary typeDict, BimTypeModel model)
        {
            using (ResultBuffer rb = new ResultBuffer(
                new TypedValue((int)DxfCode.Text, model.TypeGuid.ToString()),
                new TypedValue((int)DxfCode.Text, model.Name ?? string.Empty),
                new TypedValue((int)DxfCode.Text, model.Description ?? string.Empty)))
            {
                SetXRecordOnDict(tr, typeDict, KEY_IDENTITY, rb);
            }
        }

        private static void SaveClassifications(Transaction tr, DBDictionary typeDict, BimTypeModel model)
        {
            // An empty or null list removes the record instead of writing an empty one.
            if (model.Classifications == null || model.Classifications.Count == 0)
            {
                RemoveXRecordFromDict(tr, typeDict, KEY_CLASSIFICATIONS);
                return;
            }

            // Rimuovi eventuali duplicati per sistema prima di salvare
            Dictionary<string, BimClassification> deduped = new Dictionary<string, BimClassification>(StringComparer.OrdinalIgnoreCase);
            foreach (BimClassification c in model.Classifications)
            {
                // A null system is folded into the empty-string key, so it is saved and reloaded
                // as an empty string.
                deduped[c.ClassificationSystem ?? string.Empty] = c;
            }

            using (ResultBuffer rb = new ResultBuffer())
            {
                foreach (BimClassification c in deduped.Values)
                {
                    rb.Add(new TypedValue((int)DxfCode.Text, c.ClassificationSystem ?? string.Empty));
                    rb.Add(new TypedValue((int)DxfCode.Text, c.Code ?? string.Empty));
                    rb.Add(new TypedValue((int)DxfCode.Text, c.Description ?? string.Empty));
                }
                SetXRecordOnDict(tr, typeDict, KEY_CLASSIFICATIONS, rb);
            }
        }

        private static void SaveProperties(Transaction tr, DBDictionary typeDict, BimTypeModel model)
        {
            if (model.Properties == null || model.Properties.Count == 0)
            {
                RemoveXRecordFromDict(tr, typeDict, KEY_PROPERTIES);
                return;
            }

            using (ResultBuffer rb = new ResultBuffer())
            {
                foreach (KeyValuePair<string, BimPropertyValue> kv in model.Properties)
                {
                    rb.Add(new TypedValue((int)DxfCode.Text, kv.Key));
                    // Kind is cast to short to match the Int16 read in Load.
                    rb.Add(new TypedValue((int)DxfCode.Int16, (short)kv.Value.Kind));
                    rb.Add(new TypedValue((int)DxfCode.Text, kv.Value.TextValue ?? string.Empty));
                }
                SetXRecordOnDict(tr, typeDict, KEY_PROPERTIES, rb);
            }
        }

        private static void SetXRecordOnDict(Transaction tr, DBDictionary dict, string key, ResultBuffer rb)
        {
            // An existing record is replaced in place, keeping its ObjectId.
            if (dict.Contains(key))
            {
                Xrecord xr = (Xrecord)tr.GetObject(dict.GetAt(key), OpenMode.ForWrite);
                xr.Data = rb;
            }
            else
            {
                // The dictionary may arrive opened for read from Save; SetAt needs write access.
                if (!dict.IsWriteEnabled)
                {
                    dict.UpgradeOpen();
                }
                Xrecord xr = new Xrecord { Data = rb };
                dict.SetAt(key, xr);
                tr.AddNewlyCreatedDBObject(xr, true);
            }
        }

        private static void RemoveXRecordFromDict(Transaction tr, DBDictionary dict, string key)
        {
            if (!dict.Contains(key))
            {
                return;
            }
            DBObject xr = tr.GetObject(dict.GetAt(key), OpenMode.ForWrite);
            // Erasing the Xrecord alone leaves the dictionary entry behind; it then points at an
            // erased object, and Load relies on Contains plus GetObject for it.
            xr.Erase(true);
        }

        /// <summary>
        /// Rimozione esplicita di una tipologia BIM. NON utilizzarla su una
        /// tipologia che si sospetta ancora riferita da qualche entità: questa
        /// classe non ha informazione sui riferimenti e rischierebbe di creare
        /// nuovi dangling.
        /// </summary>
        internal static void RemoveUnsafe(Transaction tr, ObjectId typeId)
        {
            if (typeId.IsNull || typeId.IsErased)
            {
                return;
            }
            DBObject obj = tr.GetObject(typeId, OpenMode.ForWrite);
            // Other entities' references to this id become dangling; CheckReference then reports
            // Dangling through IsErased.
            obj.Erase(true);
        }

        #endregion

        #region Enumerazione

        public static List<(ObjectId Id, Guid Guid, string Name)> GetAll(Transaction tr, Database db)
        {
            List<(ObjectId, Guid, string)> result = new List<(ObjectId, Guid, string)>();
            DBDictionary nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
            if (!nod.Contains(REGISTRY_DICT_NAME))
            {
                return result;
            }
            DBDictionary registry = (DBDictionary)tr.GetObject(nod.GetAt(REGISTRY_DICT_NAME), OpenMode.ForRead);
            foreach (DBDictionaryEntry entry in registry)
            {
                var kv = (global::System.Collections.DictionaryEntry)entry;
                ObjectId typeDictId = (ObjectId)kv.Value;
                // Erased entries can still be enumerated; they are skipped here, and entries that
                // fail to load are also left out.
                if (!typeDictId.IsErased)
                {
                    BimTypeModel model = Load(tr, typeDictId);
                    if (model != null)
                    {
                        result.Add((typeDictId, model.TypeGuid, model.Name));
                    }
                }
            }
            return result;
        }

        #endregion

        #region Validazione riferimenti

        public enum TypeRefStatus
        {
            Unassigned,   // ObjectId nullo = nessuna tipologia assegnata
            Valid,        // ObjectId valido + tipologia esiste
            Dangling,     // ObjectId non nullo + tipologia non trovabile
        }

        /// <summary>
        /// Controlla se un ObjectId di tipologia è valido.
        /// Usato per evidenziare i dangling all'utente.
        /// </summary>
        public static TypeRefStatus CheckReference(Transaction tr, ObjectId typeId, out BimTypeModel model)
        {
            model = null;
            if (typeId.IsNull)
            {
                return TypeRefStatus.Unassigned;
            }
            if (typeId.IsErased)
            {
                // An erased id counts as dangling, not unassigned, because something still points
                // at it.
                return TypeRefStatus.Dangling;
            }
            model = Load(tr, typeId);
            // A non-null id whose dictionary is missing or unreadable also counts as dangling.
            return model != null ? TypeRefStatus.Valid : TypeRefStatus.Dangling;
        }

        #endregion

        #region Helpers orientati alla classificazione

        /// <summary>
        /// Trova la tipologia con una data classificazione (sistema + codice).
        /// </summary>
        public static ObjectId FindByClassification(Transaction tr, Database db,
            string classificationSystem, string code)
        {
            // GetAll already loads each type, and it is loaded again below, so each lookup is
            // O(types) with two loads per type.
            var all = GetAll(tr, db);
            foreach (var (id, guid, _) in all)
            {
                BimTypeModel model = Load(tr, id);
                if (model == null) continue;
                if (model.Classifications.Exists(c =>
                    string.Equals(c.ClassificationSystem, classificationSystem, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(c.Code, code, StringComparison.OrdinalIgnoreCase)))
                {
                    // Returns the first match in enumeration order; several types with the same
                    // system and code are not prevented.
                    return id;
                }
            }
            return ObjectId.Null;
        }

        /// <summary>
        /// Helper per la migrazione dal TypologyManager: restituisce la
        /// tipologia BIM associata al codice tipologico esistente,
        /// creandola se non esiste.
        /// </summary>
        public static ObjectId GetOrCreateForTypology(Transaction tr, Database db,
            string typologyId, string name, string description = "")
        {
            ObjectId existing = FindByClassification(tr, db, CLASSIFICATION_SYSTEM_TYPOLOGY, typologyId);
            if (!existing.IsNull)
            {
                return existing;
            }

            // Crea nuova tipologia con classificazione corrispondente
            ObjectId typeId = Create(tr, db, name, description);
            // Load cannot return null here: Create has just written a complete Identity record.
            BimTypeModel model = Load(tr, typeId);
            model.Classifications.Add(new BimClassification
            {
                ClassificationSystem = CLASSIFICATION_SYSTEM_TYPOLOGY,
                Code = typologyId,
                Description = "Migrato da TypologyManager"
            });
            Save(tr, typeId, model);
            return typeId;
        }

        /// <summary>
        /// Aggiorna o crea la classificazione di un tipo per un dato sistema.
        /// Sostituisce se il sistema esiste già.
        /// </summary>
        public static void SetClassification(Transaction tr, ObjectId typeId,
            string disciplinaId, string archiveCode, string description = "")
        {
            BimTypeModel model = Load(tr, typeId);
            if (model == null)
            {
                return;
            }
            // Removing every entry for the system before adding keeps one classification per
            // system; comparison is case-insensitive, as in SaveClassifications.
            model.Classifications.RemoveAll(c =>
                string.Equals(c.ClassificationSystem, disciplinaId, StringComparison.OrdinalIgnoreCase));
            model.Classifications.Add(new BimClassification
            {
                ClassificationSystem = disciplinaId,
                Code = archiveCode ?? string.Empty,
                Description = description ?? string.Empty,
            });
            Save(tr, typeId, model);
        }

        /// <summary>
        /// Recupera la classificazione per un dato sistema, o null se non c'è.
        /// </summary>
        public static BimClassification GetClassification(BimTypeModel model, string disciplinaId)
        {
            // Throws if model is null; the caller must pass a loaded model.
            return model.Classifications.Find(c =>
                string.Equals(c.ClassificationSystem, disciplinaId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Rimuove una classificazione per un dato sistema.
        /// </summary>
        public static void RemoveClassification(Transaction tr, ObjectId typeId, string disciplinaId)
        {
            BimTypeModel model = Load(tr, typeId);
            if (model == null)
            {
                return;
            }
            model.Classifications.RemoveAll(c =>
                string.Equals(c.ClassificationSystem, disciplinaId, StringComparison.OrdinalIgnoreCase));
            Save(tr, typeId, model);
        }

        #endregion

        #region Preset

        /// <summary>
        /// Condizione di «nessuna tipologia»: il registry non contiene alcuna
        /// tipologia valida.
        /// </summary>
        public static bool IsEmpty(Transaction tr, Database db)
        {
            var all = GetAll(tr, db);
            // Counts only loadable types, so a registry holding only malformed entries is
            // considered empty and gets seeded again.
            return all.Count == 0;
        }

        /// <summary>
        /// Crea tre tipologie «segnaposto» generiche, senza classificazione,
        /// solo se il registry è vuoto.
        /// </summary>
        public static void SeedDefaults(Transaction tr, Database db)
        {
            // Seeding runs only on an empty registry, so calling it repeatedly does not duplicate
            // the placeholders.
            if (!IsEmpty(tr, db))
            {
                return;
            }

            var defaults = new[]
            {
                ("Muratura generica", "Segnaposto — sostituire con il catalogo professionale reale"),
                ("Tramezzo generico", "Segnaposto — sostituire con il catalogo professionale reale"),
                ("Solaio generico", "Segnaposto — sostituire con il catalogo professionale reale"),
            };
            foreach (var (name, desc) in defaults)
            {
                Create(tr, db, name, desc);
            }
        }

        /// <summary>
        /// Wrapper chiamabile dal bootstrap. Vedi <see cref="SeedDefaults"/>.
        /// </summary>
        public static void EnsureSeeded(Transaction tr, Database db)
        {
            SeedDefaults(tr, db);
        }

        #endregion
    }
}
