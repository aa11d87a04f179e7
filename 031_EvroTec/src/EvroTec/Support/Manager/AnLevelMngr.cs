using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Core.BIM.Model;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Support.Manager
{
    /// <summary>
    /// Facciata dei livelli BIM per pannelli e comandi: un livello BIM è un layer con dati di piano
    /// in <see cref="LevelManager"/> (quota base e altezza interpiano, salvati nel DWG).
    /// </summary>
    public static class AnLevelMngr
    {
        /// <summary>Suffissi dei layer che contengono solo geometria 3D dei livelli.</summary>
        private static readonly string[] Layer3DSuffixes = { "_SWP3D", "_FXT3D", "_VR3D", "_VLT3D", "_S3D", "_3D" };

        private const string NEW_LEVEL_PREFIX = "Livello ";

        private static Database? ActiveDb => AcadApp.DocumentManager?.MdiActiveDocument?.Database;

        private static void EnsureLoaded()
        {
            var db = ActiveDb;
            if (db != null) LevelManager.EnsureLoaded(db);
        }

        /// <summary>Nome del layer corrente del disegno attivo; stringa vuota senza disegno.</summary>
        public static string CurrentLayer()
        {
            var db = ActiveDb;
            if (db == null) return string.Empty;
            using var tr = db.TransactionManager.StartTransaction();
            var ltr = (LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead);
            string name = ltr.Name;
            tr.Commit();
            return name;
        }

        /// <summary>True se il layer ha dati di piano, cioè è un livello BIM.</summary>
        public static bool IsBIM(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return false;
            EnsureLoaded();
            return LevelManager.HasLevel(layerName);
        }

        /// <summary>True se il disegno ha almeno un livello BIM.</summary>
        public static bool HaveAtLeastABIMLevel()
        {
            EnsureLoaded();
            return LevelManager.All.Count > 0;
        }

        /// <summary>Livelli BIM del disegno attivo; false senza disegno.</summary>
        public static bool LevelList(out Dictionary<string, LevelData> levels)
        {
            levels = new Dictionary<string, LevelData>(StringComparer.OrdinalIgnoreCase);
            if (ActiveDb == null) return false;
            EnsureLoaded();
            foreach (var kv in LevelManager.All)
                levels[kv.Key] = kv.Value;
            return true;
        }

        /// <summary>Dati di piano del livello (valori predefiniti se il layer non è un livello).</summary>
        public static LevelData GetLevelDataForLevelName(string levelName)
        {
            EnsureLoaded();
            return LevelManager.Get(levelName);
        }

        /// <summary>Nomi dei livelli BIM ordinati per quota base.</summary>
        public static List<string> GetLevelListNamesSortedByBaseElevation(bool ascending)
        {
            EnsureLoaded();
            var ordered = ascending
                ? LevelManager.All.OrderBy(kv => kv.Value.BaseElevation)
                : LevelManager.All.OrderByDescending(kv => kv.Value.BaseElevation);
            return ordered.Select(kv => kv.Key).ToList();
        }

        /// <summary>Testo informativo del livello: quota base, altezza interpiano e quota superiore.</summary>
        public static string CreateInfoString(string levelName)
        {
            var d = GetLevelDataForLevelName(levelName);
            return string.Format(global::System.Globalization.CultureInfo.CurrentCulture,
                "Z {0:0.00} m  H {1:0.00} m  Top {2:0.00} m", d.BaseElevation, d.LevelHeight, d.TopElevation);
        }

        /// <summary>True se il layer esiste nel database.</summary>
        public static bool LevelExist(string layerName, Database db)
        {
            if (string.IsNullOrEmpty(layerName) || db == null) return false;
            using var tr = db.TransactionManager.StartTransaction();
            var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            bool has = lt.Has(layerName);
            tr.Commit();
            return has;
        }

        /// <summary>
        /// Crea un nuovo livello BIM sopra il più alto (quota base = quota superiore di quello),
        /// ne crea il layer e lo rende corrente.
        /// </summary>
        public static bool CreateNewBIMLevelAndSetCurrent()
        {
            var db = ActiveDb;
            if (db == null) return false;
            EnsureLoaded();

            double baseZ = LevelManager.All.Count == 0
                ? LevelManager.DefaultBaseElevation
                : LevelManager.All.Values.Max(d => d.TopElevation);

            int n = 0;
            string name;
            do { name = NEW_LEVEL_PREFIX + n++; }
            while (LevelManager.HasLevel(name) || LevelExist(name, db));

            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
                var ltr = new LayerTableRecord { Name = name };
                var id = lt.Add(ltr);
                tr.AddNewlyCreatedDBObject(ltr, true);
                db.Clayer = id;
                tr.Commit();
            }
            LevelManager.SetAndPersist(db, name, baseZ, LevelManager.DefaultLevelHeight);
            return true;
        }

        /// <summary>
        /// Collega il layer corrente come livello BIM (sopra il più alto) se non lo è già;
        /// false se non c'è disegno o il layer è già un livello.
        /// </summary>
        public static bool UpdateLayerIfExist()
        {
            var db = ActiveDb;
            if (db == null) return false;
            string name = CurrentLayer();
            if (string.IsNullOrEmpty(name) || IsBIM(name)) return false;

            double baseZ = LevelManager.All.Count == 0
                ? LevelManager.DefaultBaseElevation
                : LevelManager.All.Values.Max(d => d.TopElevation);
            LevelManager.SetAndPersist(db, name, baseZ, LevelManager.DefaultLevelHeight);
            return true;
        }

        /// <summary>Porta la quota base del livello a z, mantenendo l'altezza interpiano.</summary>
        public static void SetZOnLevel(string levelName, double z)
        {
            var db = ActiveDb;
            if (db == null || string.IsNullOrEmpty(levelName)) return;
            var d = GetLevelDataForLevelName(levelName);
            LevelManager.SetAndPersist(db, levelName, z, d.LevelHeight);
        }

        /// <summary>True se il layer è congelato.</summary>
        public static bool IsFrozen(string layerName)
        {
            bool frozen = false;
            WithLayer(layerName, false, ltr => frozen = ltr.IsFrozen);
            return frozen;
        }

        /// <summary>Congela o scongela il layer del livello.</summary>
        public static void SetUnsetFrozeBimLevel(string layerName, bool freeze)
            => WithLayer(layerName, true, ltr => ltr.IsFrozen = freeze);

        /// <summary>Rende corrente il livello, acceso e scongelato.</summary>
        public static void SwitchOnLevel(string layerName)
        {
            var db = ActiveDb;
            if (db == null) return;
            WithLayer(layerName, true, ltr =>
            {
                ltr.IsOff = false;
                ltr.IsFrozen = false;
                db.Clayer = ltr.ObjectId;
            });
        }

        /// <summary>Congela (o scongela) tutti i layer con la sola geometria 3D dei livelli.</summary>
        public static void SetOrUnsetFrozen3DLevel(bool freeze)
        {
            var db = ActiveDb;
            if (db == null) return;
            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                foreach (ObjectId id in lt)
                {
                    var ltr = (LayerTableRecord)tr.GetObject(id, OpenMode.ForRead);
                    if (!Layer3DSuffixes.Any(s => ltr.Name.EndsWith(s, StringComparison.OrdinalIgnoreCase))) continue;
                    // The current layer cannot be frozen.
                    if (freeze && id == db.Clayer) continue;
                    if (ltr.IsFrozen == freeze) continue;
                    ltr.UpgradeOpen();
                    ltr.IsFrozen = freeze;
                }
                tr.Commit();
            }
        }

        private static void WithLayer(string layerName, bool forWrite, Action<LayerTableRecord> action)
        {
            var db = ActiveDb;
            if (db == null || string.IsNullOrEmpty(layerName)) return;
            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            using (forWrite ? doc.LockDocument() : null)
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                if (lt.Has(layerName))
                {
                    var ltr = (LayerTableRecord)tr.GetObject(lt[layerName], forWrite ? OpenMode.ForWrite : OpenMode.ForRead);
                    action(ltr);
                }
                tr.Commit();
            }
        }
    }
}
