using Norrimex.Class.Model.ModelloCensuario;
using Norrimex.Class.Support;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Norrimex.Class.Model.ModelloCensuario
{
    /// <summary>
    /// Persistenza embedded della <see cref="PraticaPregeo"/> nel DWG. La pratica viene serializzata in JSON e
    /// salvata come Xrecord sul blocco dell'applicazione tramite <see cref="AnXrecordDataHelper"/>, così da
    /// viaggiare insieme al disegno. I riferimenti alle entità AutoCAD (i cui ObjectId sono transienti) vengono
    /// serializzati come Handle stabili.
    /// </summary>
    public static class DwgPersistence
    {
		private const string DictName = "ANALIST_PREGEO";
        private const string RecordData = "PRATICA_DATA";
        private const string RecordMeta = "PRATICA_META";
        /// <summary>
        /// ChunkString uses this to split the JSON into text values of at most 255 characters each,
        /// e.g. 600 characters give 255, 255 and 90.
        /// </summary>
        private const int ChunkSize = 255;

        /// <summary>
        /// These options must be identical for Save and Load: enum names and property names are
        /// camelCase, and null properties are left out of the stored JSON.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOpts = new()
        {
            WriteIndented = false,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            Converters = { new JsonStringEnumConverter(JsonNamingPolicy.CamelCase) },
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase
        };

        /// <summary>Serializza e salva <paramref name="pratica"/> nel documento corrente.</summary>
        public static void Save(PraticaPregeo pratica)
        {
            if (pratica is null) return;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            // The timestamp is set before serialising so the saved JSON includes it.
            pratica.DataUltimoSalvataggio = DateTime.UtcNow;
            string json = JsonSerializer.Serialize(pratica, JsonOpts);
            // The document is locked before the database is touched, so saving also works when
            // called outside a command context.
            using (Program.PromptMng.LockIfNeeded(doc))
            {
                Database db = doc.Database;

                // 1. Recuperiamo il blocco master dell'applicazione
                Program.PromptMng.CreateOrGetBlock(AnCommon.AppBlockName, out ObjectId masterId, false);

                // 2. Scriviamo i dati nell'Xrecord sotto transazione
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    // The transaction is committed only after the write succeeds; if SetData
                    // throws, disposal aborts it and the stored JSON stays as it was.
                    AnXrecordDataHelper.SetData(masterId, AnCommon.AppXDataName, "AN_PRATICA_PREGEO", json, tr, db);
                    tr.Commit();
                }
            }
        }

        /// <summary>Carica la pratica dal disegno, o <c>null</c> se non presente.</summary>
        public static PraticaPregeo? Load()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return null;

            // 1. Recuperiamo il blocco master dell'applicazione, creandolo se non esiste
            if (!Program.PromptMng.CreateOrGetBlock(AnCommon.AppBlockName, out ObjectId masterId, true)) return null;

            // Controlla che le altre informazioni essenziali non siano nulle
            if (Program.Database == null) return null;

            // The master block is looked up again under the lock because the id obtained before
            // locking is not reused here.
            using (Program.PromptMng.LockIfNeeded(doc))
            {
                Database db = doc.Database;

                // Recuperiamo di nuovo il blocco master sotto lock
                Program.PromptMng.CreateOrGetBlock(AnCommon.AppBlockName, out masterId, false);

                // Lettura sotto transazione
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    string? json = AnXrecordDataHelper.GetData(masterId, AnCommon.AppXDataName, "AN_PRATICA_PREGEO", tr);
                    // A missing or empty record counts as "no dossier" and returns null rather
                    // than throwing during deserialisation.
                    if (string.IsNullOrEmpty(json)) return null;
                    return JsonSerializer.Deserialize<PraticaPregeo>(json, JsonOpts);
                }
            }
        }

        /// <summary>Rimuove la pratica dal disegno.</summary>
        public static bool Delete(Document doc)
        {
            ArgumentNullException.ThrowIfNull(doc);
            using (doc.LockDocument())
            {
                Database db = doc.Database;
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    // The record written by Save under the application block is removed, with its
                    // Xrecord erased.
                    var table = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                    // Returning before Commit leaves the transaction to abort on dispose, so the
                    // drawing is not modified.
                    if (!table.Has(AnCommon.AppBlockName)) return false;
                    if (!AnXrecordDataHelper.RemoveData(table[AnCommon.AppBlockName], AnCommon.AppXDataName, "AN_PRATICA_PREGEO", tr)) return false;
                    tr.Commit();
                    return true;
                }
            }
        }

        /// <summary>
        /// True se nel DWG è presente una pratica serializzata.
        /// </summary>
        public static bool Exists(Document doc) => Load() != null;

        /// <summary>
        /// Prova a riallacciare ogni unità della pratica alla propria entità AutoCAD tramite l'Handle memorizzato,
        /// restituendo la mappa Handle→ObjectId. Handle non resolvibili (entità rimossa) non compaiono nella mappa.
        /// </summary>
        public static Dictionary<long, ObjectId> ResolveHandles(PraticaPregeo pratica, Database db)
        {
            var map = new Dictionary<long, ObjectId>();
            // A handle shared by several units is resolved only once thanks to Distinct.
            foreach (long h in pratica.Operazioni.SelectMany(o => o.GetOrigini().Concat(o.GetRisultanti()))
                                                 .Where(u => u.AcadHandle.HasValue).Select(u => u.AcadHandle!.Value).Distinct())
            {
                var handle = new Handle(h);
                // Handles of erased or missing entities are left out of the map instead of mapping
                // to a null id.
                if (db.TryGetObjectId(handle, out ObjectId id) && !id.IsNull) map[h] = id;
            }
            return map;
        }

        private static List<string> ChunkString(string source, int chunkSize)
        {
            // Capacity is rounded up by one to cover a final partial chunk; an empty string gives
            // an empty list.
            var list = new List<string>(source.Length / chunkSize + 1);
            for (int i = 0; i < source.Length; i += chunkSize)
                list.Add(source.Substring(i, System.Math.Min(chunkSize, source.Length - i)));
            return list;
        }

        private static void WriteXRecord(Transaction tr, DBDictionary parentDict, string recordName, List<string> values)
        {
            Xrecord xRecord;
            if (parentDict.Contains(recordName))
            {
                // An existing record is reused and its whole content replaced, so older extra
                // chunks do not survive a shorter write.
                xRecord = (Xrecord)tr.GetObject(parentDict.GetAt(recordName), OpenMode.ForWrite);
            }
            else
            {
                xRecord = new Xrecord();
                parentDict.SetAt(recordName, xRecord);
                tr.AddNewlyCreatedDBObject(xRecord, true);
            }

            var tvs = values.Select(v => new TypedValue((int)DxfCode.Text, v)).ToArray();
            xRecord.Data = new ResultBuffer(tvs);
        }

        private static List<string> ReadXRecord(Transaction tr, DBDictionary parentDict, string recordName)
        {
            var results = new List<string>();
            if (!parentDict.Contains(recordName)) return results;

            var xRecord = (Xrecord)tr.GetObject(parentDict.GetAt(recordName), OpenMode.ForRead);
            if (xRecord.Data is null) return results;

            foreach (TypedValue tv in xRecord.Data)
            {
                // Only text values are collected, in stored order, so joining them in order
                // rebuilds the chunked string.
                if (tv.TypeCode == (int)DxfCode.Text && tv.Value is string s)
                    results.Add(s);
            }
            return results;
        }
    }

    /// <summary>
    /// Manager di sessione: aggancia gli eventi di ciclo di vita dei documenti AutoCAD e
    /// mantiene la pratica del DWG attivo sincronizzata con il disegno.
    /// </summary>
    public static class PregeoSession
    {
        /// <summary>Chiave della pratica nei UserData del documento.</summary>
        private const string UserDataKey = "ANALIST_PREGEO_PRATICA";
        private static bool _initialized;

        /// <summary>
        /// Aggancia i gestori di ciclo di vita documento una sola volta. Sicuro da richiamare più volte.
        /// </summary>
        public static void Initialize()
        {
            if (_initialized) return;
            // The flag is set before subscribing, so re-entrant calls during setup do not
            // subscribe twice.
            _initialized = true;

            var dm = Application.DocumentManager;
            // Removing before adding keeps each handler attached at most once even if the events
            // were already wired.
            dm.DocumentActivated -= OnDocumentActivated;
            dm.DocumentToBeDestroyed -= OnDocumentToBeDestroyed;
            dm.DocumentActivated += OnDocumentActivated;
            dm.DocumentToBeDestroyed += OnDocumentToBeDestroyed;

            Document? active = dm.MdiActiveDocument;
            if (active is not null) AttachToDocument(active);
        }

        /// <summary>
        /// La pratica del DWG attivo letta dal disegno, o <c>null</c> se non presente.
        /// </summary>
        public static PraticaPregeo? Current => DwgPersistence.Load();

        /// <summary>Salva la pratica data nel DWG attivo.</summary>
        public static void SetCurrent(PraticaPregeo pratica) => DwgPersistence.Save(pratica);

        private static void OnDocumentActivated(object sender, DocumentCollectionEventArgs e) => AttachToDocument(e.Document);
        private static void OnDocumentToBeDestroyed(object sender, DocumentCollectionEventArgs e)
        {
            e.Document.Database.BeginSave -= OnBeginSave;
            e.Document.UserData.Remove(UserDataKey);
        }

        private static void AttachToDocument(Document doc)
        {
            if (doc == null) return;
            doc.UserData[UserDataKey] = DwgPersistence.Load();
            // Same unsubscribe-then-subscribe pattern: activating a document again does not stack
            // BeginSave handlers.
            doc.Database.BeginSave -= OnBeginSave;
            doc.Database.BeginSave += OnBeginSave;
        }

        private static void OnBeginSave(object sender, DatabaseIOEventArgs e)
        {
            Document? doc = Application.DocumentManager.MdiActiveDocument;
            // Any exception is caught so a failure here shows a message and never interrupts
            // AutoCAD's own save.
            try { DwgPersistence.Save(DwgPersistence.Load()); }
            catch (System.Exception ex) { doc.Editor.WriteMessage("\n[Pregeo] Errore auto-save: " + ex.Message); }
        }
    }
}
