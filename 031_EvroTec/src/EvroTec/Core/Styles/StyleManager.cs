/*
 * Keeps an in-memory, case-insensitive catalogue of wall styles, each a named stack of layers with
 * a priority and colours. It mirrors the catalogue to BIM types in the drawing database through
 * BimTypeRegistry, one type per style, found by its EvroTec.WallStyle classification code. The
 * catalogue belongs to one database at a time: EnsureLoaded rebuilds it, together with a reverse
 * index from type ObjectId to style name, whenever the database differs from the last one loaded.
 * Add, update, rename and remove change the cache and the stored type together. Document events
 * and the auto-load in Get keep the cache following the active drawing.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.BIM.Diagnostics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTec.Core.Styles
{
    /// <summary>
    /// Immutable description of a wall build-up; the overall thickness is not stored but always
    /// derived from the layers.
    /// </summary>
    public sealed class WallStyle
    {
        public string StyleName { get; }
        public IReadOnlyList<WallLayer> Layers { get; }

        /// <summary>
        /// Sum of layer thicknesses, e.g. the stratified default gives 0.02 + 0.12 + 0.02 = 0.16.
        /// </summary>
        public double Thickness => Layers.Sum(l => l.Thickness);

        public int Priority { get; }
        public int ColorIndex { get; }
        public short DxfColor { get; }

        public WallStyle(string styleName, List<WallLayer> layers, int priority, int colorIndex, short dxfColor)
        {
            if (string.IsNullOrWhiteSpace(styleName)) throw new ArgumentException("StyleName vuoto.", nameof(styleName));
            // A style with no layers is rejected, so Thickness and the per-layer persistence loop
            // always have at least one entry.
            if (layers == null || layers.Count == 0) throw new ArgumentException("Almeno uno strato.", nameof(layers));

            // The name is trimmed before being used as the cache key, so " CLS_30 " and "CLS_30"
            // address the same style.
            StyleName = styleName.Trim();
            Layers = layers;
            Priority = priority;
            ColorIndex = colorIndex;
            DxfColor = dxfColor;
        }

        // ✅ Costruttore di compatibilità: crea uno strato singolo di spessore "thickness"
        public WallStyle(string styleName, double thickness, int priority, int colorIndex, short dxfColor)
        {
            if (string.IsNullOrWhiteSpace(styleName)) throw new ArgumentException("StyleName vuoto.", nameof(styleName));

            StyleName = styleName.Trim();
            // The thickness is not validated here; the single layer is the core, does not wrap and
            // uses priority 1 and the style's colour.
            Layers = new List<WallLayer>
            {
                new WallLayer(thickness, 1, isCore: true, wraps: false, colorIndex: colorIndex)
            };

            Priority = priority;
            ColorIndex = colorIndex;
            DxfColor = dxfColor;
        }
    }

    public static class StyleManager
    {
        /// <summary>
        /// Not read anywhere in this class; styles are found through BIM type classifications
        /// instead.
        /// </summary>
        public const string NodKey = "EVROTEC_BIM_WALL_STYLES";

        /// <summary>
        /// Scalar property keys written by WriteStyleProperties and read back by TryBuildWallStyle;
        /// the names must match on both sides or stored styles fall back to defaults.
        /// </summary>
        public const string KEY_THICKNESS = "EvroTec.WallStyle.Thickness";
        public const string KEY_PRIORITY = "EvroTec.WallStyle.Priority";
        public const string KEY_COLORINDEX = "EvroTec.WallStyle.ColorIndex";
        public const string KEY_DXFCOLOR = "EvroTec.WallStyle.DxfColor";

        // Chiavi per la versione multi-strato (composizione)
        public const string KEY_LAYERCOUNT = "EvroTec.WallStyle.LayerCount";
        // Le chiavi per-strato sono: EvroTec.WallStyle.Layer{i}.Thickness/Priority/IsCore/Wraps/ColorIndex

        private static readonly Dictionary<string, WallStyle> _styles
            = new Dictionary<string, WallStyle>(StringComparer.OrdinalIgnoreCase);

        // Blindatura & Brain: reverse index typeId → StyleName, popolato al load.
        private static readonly Dictionary<ObjectId, string> _styleNameByTypeId
            = new Dictionary<ObjectId, string>();

        /// <summary>
        /// Native pointer of the database the cache was last loaded from; IntPtr.Zero means nothing
        /// is loaded, which is what ForceReload resets it to.
        /// </summary>
        private static IntPtr _loadedDbPtr = IntPtr.Zero;
        /// <summary>
        /// Guards against attaching the document handlers twice, which would make every activation
        /// load and regenerate twice.
        /// </summary>
        private static bool _eventsSubscribed = false;

        // ---------------------------------------------------------
        //  INIT DEFAULT
        // ---------------------------------------------------------
        private static void AddDefaultStyles()
        {
            // Defaults exist only in memory until something persists them, e.g.
            // EnsureLoadedAndSave.
            _styles["CLS_30"] = new WallStyle("CLS_30", 0.30, priority: 300, colorIndex: 253, dxfColor: 253);
            _styles["MATTONE_20"] = new WallStyle("MATTONE_20", 0.20, priority: 200, colorIndex: 30, dxfColor: 30);
            _styles["CARTONGESSO_10"] = new WallStyle("CARTONGESSO_10", 0.10, priority: 100, colorIndex: 10, dxfColor: 10);
            _styles["ELEMENTO STRADALE_1"] = new WallStyle("ELEMENTO STRADALE_1", 1.0, priority: 100, colorIndex: 10, dxfColor: 10);

            // Esempio STRATIFICATO (3 strati: SX perm. + core portante + DX perm.)
            var stratificatoLayers = new List<WallLayer>
            {
                new WallLayer(0.02, priority: 4, isCore: false, wraps: true,  colorIndex: 254),
                new WallLayer(0.12, priority: 1, isCore: true,  wraps: false, colorIndex: 14),
                new WallLayer(0.02, priority: 4, isCore: false, wraps: true,  colorIndex: 254)
            };
            // Same three-layer build-up that TryBuildWallStyle rebuilds for legacy data stored
            // under this exact name.
            _styles["TRAMEZZO_STRATIFICATO"] = new WallStyle("TRAMEZZO_STRATIFICATO", stratificatoLayers, priority: 250, colorIndex: 14, dxfColor: 14);
        }

        // ---------------------------------------------------------
        //  ACCESSOR
        // ---------------------------------------------------------
        public static WallStyle Get(string styleName)
        {
            // Times the lookup under the "[STYLE.GET]" tag; the finally block closes the probe
            // even when the lookup throws.
            var __sw = PerfProbe.Begin();
            try
            {
                return GetCore(styleName);
            }
            finally
            {
                PerfProbe.End("[STYLE.GET]", __sw);
            }
        }

        private static WallStyle GetCore(string styleName)
        {
            // Loads from the active drawing first, so a Get issued before any explicit load still
            // finds stored styles; a null name returns null only after this.
            TryAutoLoad();
            if (styleName == null) return null;
            // Lookup ignores case because of the dictionary comparer; an unknown name yields null
            // rather than an exception.
            _styles.TryGetValue(styleName, out var st);
            return st;
        }

        /// <summary>
        /// GetStyleNames, GetAll and Exists do not auto-load; they report whatever cache was last
        /// loaded.
        /// </summary>
        public static List<string> GetStyleNames()
            => _styles.Keys.OrderBy(k => k, StringComparer.OrdinalIgnoreCase).ToList();

        /// <summary>
        /// Highest priority first, ties broken by name, e.g. CLS_30 (300) before
        /// TRAMEZZO_STRATIFICATO (250) before MATTONE_20 (200).
        /// </summary>
        public static List<WallStyle> GetAll()
            => _styles.Values.OrderByDescending(s => s.Priority).ThenBy(s => s.StyleName, StringComparer.OrdinalIgnoreCase).ToList();

        public static bool Exists(string styleName)
            => styleName != null && _styles.ContainsKey(styleName);

        // ---------------------------------------------------------
        //  SNAPSHOT TIPO  (typeId -> StyleName)
        // ---------------------------------------------------------
        public static string GetStyleNameForType(ObjectId typeId)
        {
            // Entries appear only after a load or a persist, so this can return null for a type
            // that still exists in the drawing.
            TryAutoLoad();
            if (typeId.IsNull) return null;
            _styleNameByTypeId.TryGetValue(typeId, out var s);
            return s;
        }

        // ---------------------------------------------------------
        //  ✅ NUOVO: ensure load + persist
        // ---------------------------------------------------------
        public static void EnsureLoaded(Database db)
        {
            if (db == null) throw new ArgumentNullException(nameof(db));

            // Same native pointer means the cache already reflects this database, so repeated
            // calls are cheap.
            if (_loadedDbPtr == db.UnmanagedObject)
                return;

            // ✅ Legge la tabella app-owned e carica tutti gli stili
            LoadFromBimTypeRegistry(db);

            // Set only after a successful load; if loading throws, the pointer stays unchanged and
            // the next call retries.
            _loadedDbPtr = db.UnmanagedObject;

            // Defaults are added only when the drawing has no readable style, and are not written
            // to the drawing here.
            if (_styles.Count == 0)
                AddDefaultStyles();
        }

        public static void EnsureLoadedAndSave(Database db)
        {
            if (db == null) throw new ArgumentNullException(nameof(db));

            EnsureLoaded(db);

            // Writes every cached style, including in-memory defaults, to the drawing and records
            // each resulting type in the reverse index.
            foreach (var st in _styles.Values.ToList())
            {
                var typeId = PersistOne(db, st);
                _styleNameByTypeId[typeId] = st.StyleName;   // ✅ alimenta il reverse index
            }
        }
        public static void ForceReload(Database db)
        {
            // Clearing the pointer makes the next EnsureLoaded call reload even for the same
            // database.
            _loadedDbPtr = IntPtr.Zero;
            _styles.Clear();
            EnsureLoaded(db);
        }

        // ---------------------------------------------------------
        //  ALBERO APPLICAZIONE: mantiene caches coerenti tra DWG
        //  (NON intercetta ForceReload, quindi non genera rientranze)
        // ---------------------------------------------------------
        public static void SubscribeApplicationEvents()
        {
            if (_eventsSubscribed) return;
            _eventsSubscribed = true;

            var dm = Application.DocumentManager;
            // Activation both reloads and regenerates, while creation only loads, since a new
            // document is not yet the one on screen.
            dm.DocumentActivated += OnDocumentActivated;
            dm.DocumentCreated += OnDocumentCreated;
        }

        public static void UnsubscribeApplicationEvents()
        {
            if (!_eventsSubscribed) return;
            _eventsSubscribed = false;

            var dm = Application.DocumentManager;
            dm.DocumentActivated -= OnDocumentActivated;
            dm.DocumentCreated -= OnDocumentCreated;
        }

        private static void OnDocumentActivated(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
        {
            // Null checks keep a document without a database from reaching EnsureLoaded, which
            // would throw.
            if (e?.Document?.Database == null) return;
            TryEnsureLoaded(e.Document.Database);
            ScheduleRegen(e.Document);
        }

        private static void OnDocumentCreated(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
        {
            if (e?.Document?.Database != null)
                TryEnsureLoaded(e.Document.Database);
        }

        private static void ScheduleRegen(Autodesk.AutoCAD.ApplicationServices.Document doc)
        {
            if (doc == null) return;
            EventHandler idleHandler = null;
            // The handler detaches itself first, so the regeneration runs once on the next idle
            // and never piles up across activations.
            idleHandler = (s, ev) =>
            {
                Application.Idle -= idleHandler;
                try
                {
                    // Skips the regeneration if the user has already switched to another document
                    // before the idle fired.
                    if (Application.DocumentManager.MdiActiveDocument == doc)
                        doc.Editor.Regen();
                }
                catch { }
            };
            Application.Idle += idleHandler;
        }

        private static void TryEnsureLoaded(Database db)
        {
            // Exceptions are swallowed so a damaged drawing cannot break document switching.
            try { EnsureLoaded(db); } catch { }
        }

        /// <summary>Safety net: carica gli stili dal documento attivo se non ancora caricati.</summary>
        private static void TryAutoLoad()
        {
            try
            {
                // Any failure, including having no active document, leaves the cache unchanged
                // rather than failing the caller.
                var dm = Application.DocumentManager;
                var doc = dm.MdiActiveDocument;
                var db = doc?.Database;
                if (db != null) EnsureLoaded(db);
            }
            catch { }
        }

        public static void AddStyleAndPersist(Database db, WallStyle style)
        {
            if (db == null) throw new ArgumentNullException(nameof(db));
            if (style == null) throw new ArgumentNullException(nameof(style));

            EnsureLoaded(db);

            // Case-insensitive clash check, so "cls_30" is refused when "CLS_30" exists.
            if (_styles.ContainsKey(style.StyleName))
                throw new InvalidOperationException("Esiste già.");

            _styles[style.StyleName] = style;

            var typeId = PersistOne(db, style);
            _styleNameByTypeId[typeId] = style.StyleName;   // ✅ alimenta il reverse index
        }

        public static void UpdateStyleAndPersist(Database db, WallStyle style)
        {
            if (db == null) throw new ArgumentNullException(nameof(db));
            if (style == null) throw new ArgumentNullException(nameof(style));

            EnsureLoaded(db);

            // Inserts or replaces without an existence check; the stored type is found by name or
            // created by PersistOne.
            _styles[style.StyleName] = style;
            var typeId = PersistOne(db, style);
            _styleNameByTypeId[typeId] = style.StyleName;   // ✅ alimenta il reverse index
        }

        public static void RenameStyleAndPersist(Database db, string oldStyleName, WallStyle newWallStyle)
        {
            if (db == null) throw new ArgumentNullException(nameof(db));
            if (newWallStyle == null) throw new ArgumentNullException(nameof(newWallStyle));

            EnsureLoaded(db);

            // Blocca rinomina verso un nome già esistente
            if (!string.Equals(oldStyleName, newWallStyle.StyleName, StringComparison.OrdinalIgnoreCase)
                && _styles.ContainsKey(newWallStyle.StyleName))
            {
                throw new InvalidOperationException("Esiste già.");
            }

            // Cerca il typeId PRIMA di cancellare nulla
            ObjectId existingTypeId;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                // A blank old name means there is nothing to look up, so the new style is treated
                // as a fresh one.
                existingTypeId = string.IsNullOrWhiteSpace(oldStyleName)
                    ? ObjectId.Null
                    : BimTypeRegistry.FindByClassification(tr, db, "EvroTec.WallStyle", oldStyleName);

                if (existingTypeId.IsNull)
                {
                    // Nulla da rinominare: verrà creato un nuovo tipo
                    tr.Commit();
                }
                else
                {
                    // Rinomina il BimType in-place aggiornando sia il nome AcDbEntity sia la classificazione
                    var model = BimTypeRegistry.Load(tr, existingTypeId);
                    // If the type cannot be read, the method returns without touching the cache,
                    // so memory and drawing stay as they were.
                    if (model == null) { tr.Commit(); return; }

                    model.Name = newWallStyle.StyleName;

                    // Aggiorna la Code nella classificazione EvroTec.WallStyle e le proprietà numeriche dello stile
                    var wsCls = model.Classifications.Find(c =>
                        string.Equals(c.ClassificationSystem, "EvroTec.WallStyle", StringComparison.OrdinalIgnoreCase));
                    if (wsCls != null) wsCls.Code = newWallStyle.StyleName;

                    // Also rewrites the numeric and layer properties, so the rename can carry a
                    // changed build-up as well.
                    WriteStyleProperties(model, newWallStyle);
                    BimTypeRegistry.Save(tr, existingTypeId, model);
                    tr.Commit();
                }
            }

            if (existingTypeId.IsNull)
            {
                // No stored type was found: the old cache entry is dropped and a new type is
                // created under the new name.
                if (oldStyleName != null) _styles.Remove(oldStyleName);
                _styles[newWallStyle.StyleName] = newWallStyle;
                var typeId = PersistOne(db, newWallStyle);
                _styleNameByTypeId[typeId] = newWallStyle.StyleName;
            }
            else
            {
                // In-place rename: the cache key moves to the new name while the reverse index
                // keeps the same ObjectId.
                _styles.Remove(oldStyleName);
                _styles[newWallStyle.StyleName] = newWallStyle;
                // Aggiorna il reverse index — l'ObjectId non cambia con la rinomina in-place.
                _styleNameByTypeId[existingTypeId] = newWallStyle.StyleName;
            }
        }

        public static bool RemoveStyleAndPersist(Database db, string styleName)
        {
            if (db == null) throw new ArgumentNullException(nameof(db));
            if (string.IsNullOrWhiteSpace(styleName)) return false;

            // Assicura il caricamento prima di tentare la rimozione
            EnsureLoaded(db);

            // Returns false if the style is not cached, without looking in the drawing.
            if (!_styles.Remove(styleName))
                return false;

            // Rimuovi la classificazione EvroTec.WallStyle dal BimType e, se non ha altre
            // classificazioni né proprietà, cancella il BimType object intero.
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var typeId = BimTypeRegistry.FindByClassification(tr, db, "EvroTec.WallStyle", styleName);
                if (!typeId.IsNull)
                {
                    // Rimuove solo la classificazione del sistema stile
                    BimTypeRegistry.RemoveClassification(tr, typeId, "EvroTec.WallStyle");

                    // Rimuove le proprietà numeriche e d'interpretazione dello stile
                    var cleaned = BimTypeRegistry.Load(tr, typeId);
                    if (cleaned != null)
                    {
                        // Clears every EvroTec.WallStyle.* property, both scalar and per-layer,
                        // leaving any other data on the type.
                        var keysToRemove = cleaned.Properties.Keys
                                                  .Where(k => k.StartsWith("EvroTec.WallStyle."))
                                                  .ToList();
                        foreach (var k in keysToRemove)
                        {
                            cleaned.Properties.Remove(k);
                        }

                        // Se il tipo non ha più dati, cancella l'oggetto
                        if (cleaned.Classifications.Count == 0 && cleaned.Properties.Count == 0)
                        {
                            BimTypeRegistry.Save(tr, typeId, cleaned);
                            // espulsione forzata dell'oggetto BIM
                            var bimEntity = tr.GetObject(typeId, OpenMode.ForWrite);
                            bimEntity.Erase();
                        }
                        else
                        {
                            BimTypeRegistry.Save(tr, typeId, cleaned);
                        }
                    }

                    // Dropped from the reverse index whether the type was erased or only cleaned.
                    _styleNameByTypeId.Remove(typeId);
                }
                tr.Commit();
            }

            return true;
        }

        // ---------------------------------------------------------
        //  LOAD FROM BimType REGISTRY  (NOD eliminato)
        // ---------------------------------------------------------
        private static void LoadFromBimTypeRegistry(Database db)
        {
            // Timed under "[STYLE.LOAD]", with the probe closed even if loading throws.
            var __sw = PerfProbe.Begin();
            try
            {
                LoadFromBimTypeRegistryCore(db);
            }
            finally
            {
                PerfProbe.End("[STYLE.LOAD]", __sw);
            }
        }

        private static void LoadFromBimTypeRegistryCore(Database db)
        {
            // Both caches are rebuilt from scratch, so styles from a previously loaded drawing
            // never leak into this one.
            _styles.Clear();
            _styleNameByTypeId.Clear();   // ✅ ricostruisce il reverse index dalla fonte di verità

            // An open-close transaction is used only for reading and is never committed.
            using (var open = db.TransactionManager.StartOpenCloseTransaction())
            {
                var allTypes = BimTypeRegistry.GetAll(open, db);
                foreach (var (bimObjId, _, _) in allTypes)
                {
                    var model = BimTypeRegistry.Load(open, bimObjId);
                    if (model == null) continue;

                    // Legge la classificazione EvroTec.WallStyle per ricavare il nome dello stile
                    var wsCls = BimTypeRegistry.GetClassification(model, "EvroTec.WallStyle");
                    // Types without the EvroTec.WallStyle classification or with a blank code are
                    // not wall styles and are skipped.
                    if (wsCls == null || string.IsNullOrWhiteSpace(wsCls.Code)) continue;

                    if (!TryBuildWallStyle(wsCls.Code, model, out var st)) continue;

                    // If two types carry codes differing only in case, the later one wins in the
                    // cache while both stay in the reverse index.
                    _styles[st.StyleName] = st;
                    _styleNameByTypeId[bimObjId] = st.StyleName;   // ✅ una sola entry per tipo: nessun rischio di collisione
                }
            }
        }

        private static bool TryBuildWallStyle(
            string styleName,
            BimTypeModel model,
            out WallStyle style)
        {
            style = null;
            try
            {
                int priority = ReadInteger(model, KEY_PRIORITY, 0);
                // 256 is the fallback colour index when the property is missing or stored with
                // another kind.
                int colorIndex = ReadInteger(model, KEY_COLORINDEX, 256);
                short dxfColor = (short)ReadInteger(model, KEY_DXFCOLOR, 256);

                int layerCount = ReadInteger(model, KEY_LAYERCOUNT, 0);
                // WriteStyleProperties always writes LayerCount, so every style saved by this
                // class takes this branch on reload.
                if (layerCount > 0)
                {
                    var layers = new List<WallLayer>();
                    for (int i = 0; i < layerCount; i++)
                    {
                        string prefix = $"EvroTec.WallStyle.Layer{i}.";
                        // Missing layer values fall back to 0.10 thick, priority 1, not core, not
                        // wrapping.
                        double th = ReadReal(model, prefix + "Thickness", 0.10);
                        int prio = ReadInteger(model, prefix + "Priority", 1);
                        // Flags are stored as integers; only exactly 1 reads as true.
                        bool isCore = ReadInteger(model, prefix + "IsCore", 0) == 1;
                        bool wraps = ReadInteger(model, prefix + "Wraps", 0) == 1;
                        int lci = ReadInteger(model, prefix + "ColorIndex", 256);
                        layers.Add(new WallLayer(th, prio, isCore, wraps, lci));
                    }
                    style = new WallStyle(styleName, layers, priority, colorIndex, dxfColor);
                    return true;
                }

                // Legacy data without LayerCount needs a positive thickness, otherwise the type is
                // not loaded as a style.
                double thickness = ReadReal(model, KEY_THICKNESS, 0.0);
                if (thickness <= 0.0) return false;

                // Retrocompat: stili VECCHI salvati prima della composizione multi-strato
                // non hanno i dati dei layer nell'estensione. Ricostruisco di default le specifiche per il sandwich custom
                if (styleName == "TRAMEZZO_STRATIFICATO")
                {
                    var stratificatoLayers = new List<WallLayer>
                    {
                        new WallLayer(0.02, priority: 4, isCore: false, wraps: true,  colorIndex: 254),
                        new WallLayer(0.12, priority: 1, isCore: true,  wraps: false, colorIndex: 14),
                        new WallLayer(0.02, priority: 4, isCore: false, wraps: true,  colorIndex: 254)
                    };
                    style = new WallStyle(styleName, stratificatoLayers, priority: 250, colorIndex: 14, dxfColor: 14);
                    return true;
                }

                style = new WallStyle(styleName, thickness, priority, colorIndex, dxfColor);
                return true;
            }
            catch { return false; }
        }

        private static double ReadReal(BimTypeModel model, string key, double fallback)
        {
            // A value stored under the key with the wrong kind is treated as missing and gives the
            // fallback.
            if (model.Properties != null && model.Properties.TryGetValue(key, out var v)
                && v.Kind == BimPropertyKind.Real)
                return v.AsReal();
            return fallback;
        }

        private static int ReadInteger(BimTypeModel model, string key, int fallback)
        {
            if (model.Properties != null && model.Properties.TryGetValue(key, out var v)
                && v.Kind == BimPropertyKind.Integer)
                return v.AsInteger();
            return fallback;
        }

        private static ObjectId PersistOne(Database db, WallStyle style)
        {
            using (var tr = db.TransactionManager.StartTransaction())
            {
                // Cerca tipo esistente tramite classificazione EvroTec.WallStyle
                var typeId = BimTypeRegistry.FindByClassification(
                    tr, db, "EvroTec.WallStyle", style.StyleName);

                // Types are matched by classification code, not by display name, so a style keeps
                // its type across PersistOne calls.
                if (typeId.IsNull)
                {
                    typeId = BimTypeRegistry.Create(tr, db, style.StyleName, $"Famiglia Muro \"{style.StyleName}\"");
                }

                // Sincronizza la classificazione EvroTec.WallStyle → StyleName
                BimTypeRegistry.SetClassification(tr, typeId,
                    "EvroTec.WallStyle", style.StyleName, "");

                // Scrive le proprietà numeriche dello stile (spessore, priorità, colori, layer)
                var model = BimTypeRegistry.Load(tr, typeId);
                if (model != null)
                {
                    WriteStyleProperties(model, style);
                    BimTypeRegistry.Save(tr, typeId, model);
                }

                tr.Commit();
                // The returned id is what callers store in the reverse index.
                return typeId;
            }
        }

        private static void WriteStyleProperties(BimTypeModel model, WallStyle style)
        {
            // Rimuove vecchi layer numerici
            var oldLayerKeys = model.Properties.Keys.Where(k => k.StartsWith("EvroTec.WallStyle.Layer")).ToList();
            foreach (var k in oldLayerKeys) model.Properties.Remove(k);

            // Total thickness is stored too, so older readers of the single-thickness key still
            // see a sensible value.
            model.Properties[KEY_THICKNESS] = BimPropertyValue.FromReal(style.Thickness);
            model.Properties[KEY_PRIORITY] = BimPropertyValue.FromInteger(style.Priority);
            model.Properties[KEY_COLORINDEX] = BimPropertyValue.FromInteger(style.ColorIndex);
            model.Properties[KEY_DXFCOLOR] = BimPropertyValue.FromInteger(style.DxfColor);

            model.Properties[KEY_LAYERCOUNT] = BimPropertyValue.FromInteger(style.Layers.Count);
            for (int i = 0; i < style.Layers.Count; i++)
            {
                var l = style.Layers[i];
                string prefix = $"EvroTec.WallStyle.Layer{i}.";
                model.Properties[prefix + "Thickness"] = BimPropertyValue.FromReal(l.Thickness);
                model.Properties[prefix + "Priority"] = BimPropertyValue.FromInteger(l.FunctionPriority);
                // Any value other than false is stored as 1, matching the reader's equality test.
                model.Properties[prefix + "IsCore"] = BimPropertyValue.FromInteger(l.IsCore != false ? 1 : 0);
                model.Properties[prefix + "Wraps"] = BimPropertyValue.FromInteger(l.Wraps != false ? 1 : 0);
                model.Properties[prefix + "ColorIndex"] = BimPropertyValue.FromInteger(l.LayerColorIndex);
            }
        }

        public static string DumpStyles()
        {
            if (_styles.Count == 0) return "  (nessuno stile caricato)";
            return string.Join(Environment.NewLine,
                GetAll().Select(s =>
                    $"  {s.StyleName,-22} sp={(s.Thickness * 100.0):F1} cm  prio={s.Priority,-4}  color={s.ColorIndex}  dxf={s.DxfColor}"));
        }
    }
}
