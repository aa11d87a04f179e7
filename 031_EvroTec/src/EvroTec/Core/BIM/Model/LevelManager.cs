using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EvroTec.Core.BIM.Model
{
    /// <summary>
    /// Dati di piano associati a un layer.
    /// BaseElevation = quota del piano [m]  (es. 0.0 per piano terra, 3.0 per primo piano)
    /// LevelHeight   = altezza interpiano [m] (UI; le altezze geometriche vengono
    ///                 calcolate con la formula spiraliforme HALF_DEPTH±LL,ul).
    /// </summary>
    public class LevelData
    {
        /// <summary>Quota del piano [m] (Z di riferimento).</summary>
        public double BaseElevation { get; set; }

        /// <summary>Altezza interpiano [m].</summary>
        public double LevelHeight { get; set; }

        /// <summary>Quota del piano superiore [m] (= BaseElevation + LevelHeight).</summary>
        public double TopElevation => BaseElevation + LevelHeight;

        public LevelData() { }

        public LevelData(double baseElevation, double levelHeight)
        {
            BaseElevation = baseElevation;
            LevelHeight = levelHeight;
        }
    }

    /// <summary>
    /// Gestore statico dell'associazione Nome Layer → Dati di Piano.
    ///
    /// Persistenza: le associazioni vengono salvate nel DBDictionary NOD di ogni
    /// database (NamedObjectsDictionary) sotto la chiave "MELTEREX_BIM_LEVELS"
    /// come sottodizionario in cui ogni voce è un Xrecord con nome = nome layer
    /// e dati [StringValue(1000)=layerName, Real(1040)=baseElevation, Real(1040)=levelHeight].
    ///
    /// I dati vengono caricati automaticamente la prima volta che si richiama
    /// <see cref="Get"/> o <see cref="EnsureLoaded"/> con un database diverso.
    /// Il salvataggio avviene tramite <see cref="SaveToDwg"/> o le helpers statiche.
    /// </summary>
    public static class LevelManager
    {
        /// <summary>
        /// Keys ignore case, so two layer names that differ only in case share one entry here and
        /// one Xrecord when saved.
        /// </summary>
        private static readonly Dictionary<string, LevelData> _levels
            = new Dictionary<string, LevelData>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Chiave nel DBDictionary NOD dove vengono salvati i dati.</summary>
        private const string NOD_KEY = "MELTEREX_BIM_LEVELS";

        /// <summary>
        /// Database il cui contenuto persistito è già stato caricato in memoria.
        /// Usato come cache-validity: se il database cambia, si ricarica.
        /// </summary>
        private static IntPtr _loadedDbPtr = IntPtr.Zero;

        /// <summary>Imposta i dati di piano per un layer (senza persistere automaticamente).</summary>
        public static void Set(string layerName, double baseElevation, double levelHeight)
            => _levels[layerName] = new LevelData(baseElevation, levelHeight);

        /// <summary>
        /// Restituisce i dati del layer.
        /// Se il layer non ha dati assegnati, assicura che le associazioni persistite
        /// siano state caricate dal database attivo.
        /// Se ancora assenti, restituisce valori di fallback.
        /// </summary>
        public static LevelData Get(string layerName)
        {
            // Auto-load dal database attivo se non ancora caricato o se il database attivo è cambiato
            try
            {
                var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application
                    .DocumentManager.MdiActiveDocument;
                var activeDb = doc?.Database;
                if (activeDb != null &&
                    (_loadedDbPtr == IntPtr.Zero
                        ? _levels.Count == 0
                        : _loadedDbPtr != activeDb.UnmanagedObject))
                    EnsureLoaded(activeDb);
            }
            catch { /* ignora in contesti senza documento */ }

            if (layerName != null && _levels.TryGetValue(layerName, out var d))
                return d;
            // A new instance is returned on every miss, so changing it does not store anything for
            // the layer.
            return new LevelData(DefaultBaseElevation, DefaultLevelHeight);
        }

        /// <summary>True se il layer ha dati di piano assegnati.</summary>
        public static bool HasLevel(string layerName)
            => layerName != null && _levels.ContainsKey(layerName);

        /// <summary>Rimuove le associazioni di piano per un layer.</summary>
        public static void Remove(string layerName)
        {
            if (layerName != null) _levels.Remove(layerName);
        }

        /// <summary>Tutti i layer con dati di piano (lettura).</summary>
        public static IReadOnlyDictionary<string, LevelData> All => _levels;

        /// <summary>Svuota tutte le associazioni in memoria (non tocca il DWG).</summary>
        public static void Clear() => _levels.Clear();

        /// <summary>
        /// Calcola la quota Z del vertice base e l'altezza geometrica di un muro
        /// usando la formula spiraliforme  HALF_DEPTH±LL,ul.
        /// </summary>
        public static (double baseElevation, double wallHeight) ResolveWallElevation(
    string layerName, double wallBaseOffset, double wallHeight)
        {
            var data = Get(layerName);
            double baseElev = data.BaseElevation + wallBaseOffset;
            // wallHeight = altezza strutturale dal Base (indipendente dal piano).
            // Il cap superiore (wallBaseFloorLinked) viene applicato alla costruzione IFC.
            double geomHeight = wallHeight;
            return (baseElev, geomHeight);
        }

        // ─────────────────────────────────────────────────────────────────────
        // Persistenza DWG — DBDictionary NOD
        // ─────────────────────────────────────────────────────────────────────

        /// <summary>
        /// Carica le associazioni dal database <paramref name="db"/>.
        /// Se il db è già stato caricato in precedenza non fa nulla (o ricarica con <see cref="ForceReload"/>).
        /// </summary>
        public static void EnsureLoaded(Database db)
        {
            if (db == null) return;
            IntPtr ptr = db.UnmanagedObject;
            // A database that holds no levels is reloaded on every call, because an empty cache
            // never counts as loaded.
            if (ptr == _loadedDbPtr && _levels.Count > 0) return;
            LoadFromDwg(db);
            _loadedDbPtr = ptr;
        }

        /// <summary>Forza il ricaricamento dal database <paramref name="db"/>, azzerando la cache.</summary>
        public static void ForceReload(Database db)
        {
            _loadedDbPtr = IntPtr.Zero;
            _levels.Clear();
            EnsureLoaded(db);
        }

        /// <summary>
        /// Imposta le elevazioni di piano <b>e</b> le salva immediatamente sul database <paramref name="db"/>.
        /// </summary>
        public static void SetAndPersist(Database db, string layerName,
                                         double baseElevation, double levelHeight)
        {
            if (db != null && _loadedDbPtr != db.UnmanagedObject) EnsureLoaded(db);
            Set(layerName, baseElevation, levelHeight);
            SaveToDwg(db);
        }

        // ─────────────────────────────────────────── private I/O ─────────────

        private static void LoadFromDwg(Database db)
        {
            // The cache is cleared first, so on return it holds only this database's entries and
            // any unsaved Set values are lost.
            _levels.Clear();

            using var tr = db.TransactionManager.StartTransaction();
            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
            if (!nod.Contains(NOD_KEY))
            {
                tr.Commit();
                return; // nessun dato persistito
            }

            var subId = nod.GetAt(NOD_KEY);
            var sub = (DBDictionary)tr.GetObject(subId, OpenMode.ForRead);

            foreach (DBDictionaryEntry entry in sub)
            {
                // The enumerated entry is cast to DictionaryEntry to read the key and the ObjectId
                // value.
                var kv = (global::System.Collections.DictionaryEntry)entry;
                string layerKey = (string)kv.Key;
                try
                {
                    var xr = (Xrecord)tr.GetObject((ObjectId)kv.Value, OpenMode.ForRead);
                    var data = xr.Data;
                    // An Xrecord with no data is skipped, and so is one with fewer than three
                    // values; the layer then falls back to the defaults.
                    if (data == null) continue;
                    var arr = data.AsArray();
                    // arr[0] = StringValue layerName (ignorato, usiamo la chiave del dizionario)
                    // arr[1] = Real baseElevation
                    // arr[2] = Real levelHeight
                    if (arr.Length >= 3)
                    {
                        // Layer keys come from the dictionary entry names, not from the first
                        // stored string.
                        double baseElev = Convert.ToDouble(arr[1].Value);
                        double height = Convert.ToDouble(arr[2].Value);
                        _levels[layerKey] = new LevelData(baseElev, height);
                    }
                }
                catch { /* entry corrotta — ignora */ }
            }

            tr.Commit();
        }

        /// <summary>
        /// Serializza tutte le associazioni correnti nel DBDictionary NOD del database.
        /// Il sottodizionario esistente viene sostituito interamente.
        /// </summary>
        public static void SaveToDwg(Database db)
        {
            using var tr = db.TransactionManager.StartTransaction();
            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);

            // Elimina il vecchio sottodizionario (se presente) per scrivere pulito
            if (nod.Contains(NOD_KEY))
            {
                var oldSubId = nod.GetAt(NOD_KEY);
                var oldSub = (DBDictionary)tr.GetObject(oldSubId, OpenMode.ForWrite);
                // Cancella tutti gli Xrecord figli
                foreach (DBDictionaryEntry e in oldSub)
                {
                    var kv = (global::System.Collections.DictionaryEntry)e;
                    try
                    {
                        tr.GetObject((ObjectId)kv.Value, OpenMode.ForWrite).Erase();
                    }
                    catch { }
                }
                oldSub.Erase();
            }

            // Crea nuovo sottodizionario
            var sub = new DBDictionary();
            // SetAt must come before AddNewlyCreatedDBObject so the new dictionary has an owner
            // when it is added to the transaction.
            nod.SetAt(NOD_KEY, sub);
            tr.AddNewlyCreatedDBObject(sub, true);

            // Scrivi ogni layer come Xrecord
            foreach (var kv in _levels)
            {
                var xr = new Xrecord();
                xr.Data = new ResultBuffer(
                    new TypedValue(1000, kv.Key),                    // layer name
                    new TypedValue(1040, kv.Value.BaseElevation),    // base elevation
                    new TypedValue(1040, kv.Value.LevelHeight));     // level height

                sub.SetAt(kv.Key, xr);
                tr.AddNewlyCreatedDBObject(xr, true);
            }

            tr.Commit();
            // The database is marked as loaded only after a successful commit, so later
            // EnsureLoaded calls do not overwrite the in-memory values.
            _loadedDbPtr = db.UnmanagedObject;
        }

        // ── Fallback rapidi ────────────────────────────────────────────────────

        /// <summary>
        /// Quota base di riferimento: 0.0 m convenzionale.
        /// I muri (baseOffset=0) si trovano a Z=0. Il grafico si espande VERSO L'ALTO.
        /// Viene aggiornato da SetScaleCommand ad ogni ricalcolo.
        /// </summary>
        public static double DefaultBaseElevation { get; set; } = 0.0;
        public static double DefaultLevelHeight { get; set; } = 3.0;
    }
}
