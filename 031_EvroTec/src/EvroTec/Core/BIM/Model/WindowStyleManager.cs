using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using EvroTec.Core.BIM.Diagnostics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EvroTec.Core.BIM.Model
{
    // ═══════════════════════════════════════════════════════════════════════════
    //  WindowStyleManager — catalogo di stili finestra con DWG persistence
    //
    //  Gestisce il ciclo di vita degli stili finestra:
    //
    //  PERSISTENZA DWG:
    //    Stili utente salvati in DICTIONARY EVROTEC_BIM_WINDOW_STYLES
    //    dentro NamedObjectsDictionary.  Vengono caricati da EnsureLoaded(db)
    //    quando il database corrente cambia.
    //
    //  WORKFLOW:
    //    1. Progettista crea un blocco dinamico .dwg per ogni tipo di finestra
    //    2. Definisce parametri Width/Height (+ opzionale SillHeight)
    //    3. CreateFromBlock → legge parametri, crea stile, salva in DWG
    //    4. Tutti i file .dwg prodotti contengono gli stili embedded
    //
    //  CATEGORIA:
    //    La categoria viene dedotta da SillHeight (WindowStyle.InferCategory).
    // ═══════════════════════════════════════════════════════════════════════════
    public static class WindowStyleManager
    {
        /// <summary>
        /// Tag passed to every BimDiag call from this class, so its log lines can be filtered as
        /// one group.
        /// </summary>
        private const string TAG = "STYLE";

        // ───────────────────────────────────────────────────────────────────────
        //  STORAGE
        // ───────────────────────────────────────────────────────────────────────
        private const string NOD_KEY = "EVROTEC_BIM_WINDOW_STYLES";
        /// <summary>
        /// Keyed by StyleName without regard to case, so "F1" and "f1" are one style and the later
        /// write replaces the earlier one. This is also the key used in the drawing dictionary.
        /// </summary>
        private static readonly Dictionary<string, WindowStyle> _styles;
        /// <summary>
        /// Native pointer of the database the catalogue was last loaded from. IntPtr.Zero means no
        /// drawing is loaded yet, and it forces the next EnsureLoaded to reload.
        /// </summary>
        private static IntPtr _loadedDbPtr;

        static WindowStyleManager()
        {
            // The comparer must be set here, before any style is added, because Clear in
            // EnsureLoaded keeps the same instance and its comparer.
            _styles = new Dictionary<string, WindowStyle>(StringComparer.OrdinalIgnoreCase);
            _loadedDbPtr = IntPtr.Zero;
            AddDefaultStyles();
        }

        private static void AddDefaultStyles()
        {
        }

        private static void RegisterBuiltIn(WindowStyle style)
        {
            // The category of a built-in style is always derived from its sill height. Any value
            // set by the caller is replaced.
            style.Category = WindowStyle.InferCategory(style.SillHeight);
            style.IsUserDefined = false;
            _styles[style.StyleName] = style;
        }

        // ───────────────────────────────────────────────────────────────────────
        //  REGISTRAZIONE
        // ───────────────────────────────────────────────────────────────────────

        /// <summary>Registra uno stile senza persistenza (volatile).</summary>
        public static void Register(WindowStyle style)
        {
            // Held in memory only and not written to the drawing. It raises no StylesChanged, and
            // the next EnsureLoaded that reloads wipes it.
            _styles[style.StyleName] = style;
        }

        /// <summary>
        /// Registra e persiste uno stile nel DWG corrente.
        /// </summary>
        public static void RegisterAndPersist(WindowStyle style, Database db)
        {
            // The flag is set before saving so the record stores 1. RemoveAndPersist relies on
            // this flag to allow deletion.
            style.IsUserDefined = true;
            _styles[style.StyleName] = style;
            // The memory entry is updated first. If saving throws, the style stays registered in
            // memory but is missing from the drawing, and no event is raised.
            SaveSingleStyle(db, style);

            BimDiag.Info(TAG,
                $"RegisterAndPersist: '{style.StyleName}' " +
                $"W={style.Width:F2} H={style.Height:F2} Sill={style.SillHeight:F2} " +
                $"Block={style.BlockName ?? "(none)"}");

            RaiseStylesChanged();
        }

        /// <summary>Rimuove uno stile utente (built-in non rimovibili).</summary>
        public static bool RemoveAndPersist(string styleName, Database db)
        {
            // An unknown name, or a name that exists only as a built-in, returns false and leaves
            // the drawing untouched.
            if (!_styles.TryGetValue(styleName, out var s)) return false;
            if (!s.IsUserDefined) return false;

            // The style is removed from memory before the drawing record, so it is gone from the
            // catalogue even if the drawing write throws.
            _styles.Remove(styleName);
            RemoveSingleStyle(db, styleName);

            BimDiag.Info(TAG, $"RemoveAndPersist: '{styleName}'");
            RaiseStylesChanged();
            return true;
        }

        // ───────────────────────────────────────────────────────────────────────
        //  QUERY
        // ───────────────────────────────────────────────────────────────────────

        public static WindowStyle? Get(string name) =>
            name != null && _styles.TryGetValue(name, out var s) ? s : null;

        public static IEnumerable<string> StyleNames => _styles.Keys;

        /// <summary>Stili associati a un blocco.</summary>
        public static IEnumerable<WindowStyle> StylesWithBlock =>
            _styles.Values.Where(s => s.HasBlock);

        /// <summary>Stili creati dall'utente (persistiti nel DWG).</summary>
        public static IEnumerable<WindowStyle> UserStyles =>
            _styles.Values.Where(s => s.IsUserDefined);

        /// <summary>Tutti gli stili di una categoria specifica.</summary>
        public static IEnumerable<WindowStyle> GetByCategory(OpeningCategory cat) =>
            _styles.Values.Where(s => s.Category == cat);

        // ───────────────────────────────────────────────────────────────────────
        //  LETTURA PARAMETRI DA BLOCCO DWG
        //
        //  Legge i parametri Width/Height (e opzionalmente SillHeight)
        //  da un blocco dinamico.  Il blocco rimane nel DWG (non viene cancellato).
        //
        //  Nomi parametri supportati (case-insensitive):
        //    Width  / Larghezza / W
        //    Height / Altezza   / H
        //    SillHeight / Davanzale / Sill     (opzionale)
        // ───────────────────────────────────────────────────────────────────────

        /// <summary>
        /// Crea un WindowStyle da un blocco DWG esistente.
        /// Il blocco non viene modificato — i parametri vengono letti e salvati nel DWG.
        /// </summary>
        public static WindowStyle? CreateFromBlock(Database db, string blockName)
        {
            if (string.IsNullOrEmpty(blockName)) return null;

            BimDiag.Info(TAG, $"CreateFromBlock: '{blockName}'");

            // Fallbacks used when the block is not dynamic or lacks a numeric parameter: a 0.8 x
            // 2.1 window with sill 0, so category comes from sill 0.
            double width = 0.8, height = 2.1, sill = 0.0;
            string? componentKey = null; // EVROTEC: blocco-padre di un componente
                                         //   finestra specifico, es. "Finestra
                                         //   1200x1500". Vuoto = nessuna chiave
                                         //   (finestre generiche).

            using var tr = db.TransactionManager.StartTransaction();

            var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            if (!bt.Has(blockName))
            {
                BimDiag.Warn(TAG, $"CreateFromBlock: blocco '{blockName}' non trovato");
                // Aborted and returns null, so nothing is registered or persisted for a missing
                // block.
                tr.Abort();
                return null;
            }

            var btrId = bt[blockName];
            var btr = (BlockTableRecord)tr.GetObject(btrId, OpenMode.ForRead);

            // EVROTEC — ereditarietà della chiave: se il blocco è stato creato da
            // WindowBuilder.BuildWindow con KeyField="WindowComponentKey", estrai
            // il valore della chiave dal suo BlockName ("Finestra 1200x1500" →
            // "1200x1500"). È il blocco-padre: ne eredita chiave e parametri.
            // Un blocco aggiunto manualmente (es. da BIMPlaceComp) non ha
            // Connectivity e resta senza chiave.
            if (AMFinestra.WindowBuilder.TryGetWindowComponentKeyValue(
                    tr, btr, out var parentKey))
            {
                // A key that is blank or whitespace is turned into null when the style is built.
                componentKey = parentKey;
            }

            // Only dynamic blocks expose parameters. For a static block the fallback sizes are
            // kept, but the style is still created and persisted.
            if (btr.IsDynamicBlock)
            {
                // Inserisce temporaneamente un riferimento in modelspace per leggere i parametri
                var ms = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

                BlockReference? tempRef = null;
                try
                {
                    // Dynamic properties exist only on a block reference, not on the definition,
                    // so a throwaway reference at the origin is needed to read them.
                    tempRef = new BlockReference(Autodesk.AutoCAD.Geometry.Point3d.Origin, btrId);
                    ms.AppendEntity(tempRef);
                    tr.AddNewlyCreatedDBObject(tempRef, true);

                    var pc = tempRef.DynamicBlockReferencePropertyCollection;
                    if (pc != null)
                    {
                        foreach (DynamicBlockReferenceProperty prop in pc)
                        {
                            string pName = prop.PropertyName;

                            // Names are compared ignoring case. If several properties map to the
                            // same field, the last numeric one in the collection wins.
                            if (MatchParam(pName, "Width", "Larghezza", "W"))
                            {
                                if (TryGetDouble(prop, out double v)) width = v;
                            }
                            else if (MatchParam(pName, "Height", "Altezza", "H"))
                            {
                                if (TryGetDouble(prop, out double v)) height = v;
                            }
                            else if (MatchParam(pName, "SillHeight", "Davanzale", "Sill"))
                            {
                                if (TryGetDouble(prop, out double v)) sill = v;
                            }
                        }
                    }

                    // The temporary reference is erased inside the same transaction, so the commit
                    // leaves no extra entity in model space.
                    tempRef.Erase();
                }
                catch (Exception ex)
                {
                    BimDiag.Warn(TAG, $"CreateFromBlock: errore lettura parametri — {ex.Message}");
                    // A second failure while erasing is swallowed, so the original read error
                    // stays the one that is logged.
                    try { tempRef?.Erase(); } catch { }
                }
            }

            // The transaction is committed even after a read error. The style is then built from
            // whatever values were read before the error, plus the fallbacks.
            tr.Commit();

            // Costruisce lo stile
            var style = new WindowStyle
            {
                StyleName = blockName,
                Width = width,
                Height = height,
                SillHeight = sill,
                BlockName = blockName,
                // EVROTEC: ereditarietà del BlockName → ComponentKey dal blocco-padre
                ComponentKey = string.IsNullOrWhiteSpace(componentKey) ? null : componentKey,
                Category = WindowStyle.InferCategory(sill),
                IsUserDefined = true
            };

            // Persisting opens its own transaction, so it must run after the one above has been
            // committed and disposed.
            RegisterAndPersist(style, db);

            BimDiag.Info(TAG,
                $"CreateFromBlock: '{blockName}' → " +
                $"W={width:F2} H={height:F2} Sill={sill:F2} " +
                $"Cat={style.Category}" +
                $"{(style.HasComponentKey ? $" Key={style.ComponentKey}" : "")}");
            return style;
        }

        // ───────────────────────────────────────────────────────────────────────
        //  CARICAMENTO DA DWG
        // ───────────────────────────────────────────────────────────────────────

        /// <summary>
        /// Carica gli stili salvati nel DWG corrente.
        /// Idempotente: ricarica solo se il database è cambiato.
        /// </summary>
        public static void EnsureLoaded(Database db)
        {
            if (db == null) return;

            var currentPtr = db.UnmanagedObject;
            // If the same database is already loaded, the call returns with no reload and no
            // event. Callers may call this on every command.
            if (currentPtr == _loadedDbPtr) return;

            // Reset
            _styles.Clear();
            // Clear also drops styles added with Register, since they exist only in memory.
            AddDefaultStyles();

            // Carica dal DWG
            LoadFromDwg(db);
            // The pointer is stored only after loading finishes. If LoadFromDwg throws, the next
            // call tries again.
            _loadedDbPtr = currentPtr;

            BimDiag.Info(TAG,
                $"EnsureLoaded: {_styles.Count} stili " +
                $"({_styles.Values.Count(s => s.IsUserDefined)} utente)");

            RaiseStylesChanged();
        }

        /// <summary>Forza il reload dal DWG.</summary>
        public static void ForceReload(Database db)
        {
            // Resetting the pointer makes the check in EnsureLoaded fail, so the same drawing is
            // read again.
            _loadedDbPtr = IntPtr.Zero;
            EnsureLoaded(db);
        }

        private static void LoadFromDwg(Database db)
        {
            // Only reads are needed, so an open-close transaction is enough. A drawing with no
            // dictionary commits and returns, leaving just the defaults.
            using var tr = db.TransactionManager.StartOpenCloseTransaction();

            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);

            if (!nod.Contains(NOD_KEY))
            {
                tr.Commit();
                return;
            }

            var dict = (DBDictionary)tr.GetObject(nod.GetAt(NOD_KEY), OpenMode.ForRead);

            foreach (DictionaryEntry entry in dict)
            {
                try
                {
                    // A bad cast anywhere in this entry is caught below, so one broken record is
                    // skipped and the other styles still load.
                    var xr = (Xrecord)tr.GetObject((ObjectId)entry.Value, OpenMode.ForRead);
                    var resbuf = xr.Data;

                    TypedValue[]? values = resbuf?.AsArray();
                    // Records with fewer than the five required fields are skipped silently.
                    if (values == null || values.Length < 5) continue;

                    // Layout estensibile:
                    //  [0] string  StyleName
                    //  [1] double  Width
                    //  [2] double  Height
                    //  [3] double  SillHeight
                    //  [4] string  BlockName
                    //  [5] short   Category      (optional, default inferito)
                    //  [6] short   IsUserDefined  (optional, default true)
                    //  [7] string  ComponentKey   (optional, default vuoto)
                    var style = new WindowStyle
                    {
                        StyleName = (string)values[0].Value,
                        Width = (double)values[1].Value,
                        Height = (double)values[2].Value,
                        SillHeight = (double)values[3].Value,
                        BlockName = (string)values[4].Value,
                        Category = values.Length >= 6
                            ? (OpeningCategory)(short)values[5].Value
                            : WindowStyle.InferCategory((double)values[3].Value),
                        IsUserDefined = values.Length >= 7
                            ? (short)values[6].Value == 1
                            : true,
                        // EVROTEC: chiave componente ereditata dal blocco-padre
                        // (i record a 7 elementi → ComponentKey vuoto)
                        ComponentKey = values.Length >= 8 && !string.IsNullOrEmpty((string?)values[7].Value)
                            ? (string?)values[7].Value : null
                    };

                    // The saver writes an empty string when a style has no block, and this turns
                    // it back into null so HasBlock reads false.
                    if (string.IsNullOrEmpty(style.BlockName))
                        style.BlockName = null;

                    // If two records differ only in letter case, the one read later replaces the
                    // earlier one.
                    _styles[style.StyleName] = style;
                    BimDiag.Trace(TAG,
                        $"LoadFromDwg: '{style.StyleName}' " +
                        $"W={style.Width:F2} Block={style.BlockName ?? "(none)"}");
                }
                catch (Exception ex)
                {
                    BimDiag.Warn(TAG, $"LoadFromDwg: errore lettura stile — {ex.Message}");
                }
            }

            tr.Commit();
        }

        // ───────────────────────────────────────────────────────────────────────
        //  SALVATAGGIO SU DWG
        //
        //  Layout Xrecord (estensibile):
        //    [0] string  StyleName
        //    [1] double  Width (m)
        //    [2] double  Height (m)
        //    [3] double  SillHeight (m)
        //    [4] string  BlockName (vuoto se nessun blocco)
        //    [5] short   Category
        //    [6] short   IsUserDefined (1/0)
        //    [7] string  ComponentKey (vuoto se nessuna chiave)
        // ───────────────────────────────────────────────────────────────────────

        private static void SaveSingleStyle(Database db, WindowStyle style)
        {
            using var tr = db.TransactionManager.StartTransaction();

            // Opened for write because the style dictionary may need to be created under it.
            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);

            DBDictionary dict;
            if (nod.Contains(NOD_KEY))
            {
                dict = (DBDictionary)tr.GetObject(nod.GetAt(NOD_KEY), OpenMode.ForWrite);
            }
            else
            {
                dict = new DBDictionary();
                // The new dictionary is added to the parent first and then registered with the
                // transaction, so it gets an owner before commit.
                nod.SetAt(NOD_KEY, dict);
                tr.AddNewlyCreatedDBObject(dict, true);
            }

            var xr = new Xrecord
            {
                Data = new ResultBuffer(
                    new TypedValue(1, style.StyleName),
                    new TypedValue(40, style.Width),
                    new TypedValue(40, style.Height),
                    new TypedValue(40, style.SillHeight),
                    new TypedValue(1, style.BlockName ?? ""),
                    new TypedValue(70, (short)style.Category),
                    new TypedValue(70, (short)(style.IsUserDefined ? 1 : 0)),
                    new TypedValue(1, style.ComponentKey ?? "")
                )
            };

            // An existing record is updated in place, keeping its ObjectId. The unused new Xrecord
            // was never added to the database, so it is disposed here.
            if (dict.Contains(style.StyleName))
            {
                var existing = (Xrecord)tr.GetObject(dict.GetAt(style.StyleName), OpenMode.ForWrite);
                existing.Data = xr.Data;
                xr.Dispose();
            }
            else
            {
                // The dictionary key is the style name, the same key that RemoveSingleStyle looks
                // up.
                dict.SetAt(style.StyleName, xr);
                tr.AddNewlyCreatedDBObject(xr, true);
            }

            tr.Commit();
        }

        private static void RemoveSingleStyle(Database db, string styleName)
        {
            using var tr = db.TransactionManager.StartTransaction();

            // Read access is enough to test for the key. Only the inner dictionary is opened for
            // write.
            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);

            // If the drawing has no style dictionary there is nothing to delete, and this is not
            // an error.
            if (!nod.Contains(NOD_KEY))
            {
                tr.Commit();
                return;
            }

            var dict = (DBDictionary)tr.GetObject(nod.GetAt(NOD_KEY), OpenMode.ForWrite);

            if (dict.Contains(styleName))
            {
                var id = dict.GetAt(styleName);
                // The entry is unlinked from the dictionary first, then the Xrecord itself is
                // erased so it does not stay in the drawing as an orphan.
                dict.Remove(styleName);
                var obj = tr.GetObject(id, OpenMode.ForWrite);
                obj.Erase();
            }

            tr.Commit();
        }

        // ───────────────────────────────────────────────────────────────────────
        //  DUMP / DEBUG
        // ───────────────────────────────────────────────────────────────────────

        /// <summary>Stampa tutti gli stili disponibili.</summary>
        public static void DumpStyles(Editor ed)
        {
            ed.WriteMessage("\n═══ WindowStyleManager ═══");

            // Sorted by name only for the listing. Storage order in the dictionary is not kept.
            foreach (var s in _styles.Values.OrderBy(s => s.StyleName))
            {
                string origin = s.IsUserDefined ? "[USR]" : "[BIN]";
                string block = s.HasBlock ? " Block=" + s.BlockName : "";

                ed.WriteMessage(
                    $"\n  {origin} {s.StyleName}: " +
                    $"W={s.Width:F2} H={s.Height:F2} Sill={s.SillHeight:F2} " +
                    $"Cat={s.Category}{block}");
            }

            ed.WriteMessage(
                $"\n  Totale: {_styles.Count} " +
                $"({_styles.Values.Count(s => s.IsUserDefined)} utente)");
            ed.WriteMessage("\n══════════════════════════\n");
        }

        // ───────────────────────────────────────────────────────────────────────
        //  EVENTI
        // ───────────────────────────────────────────────────────────────────────

        public static event Action? StylesChanged;
        /// <summary>
        /// Handlers run on the calling thread. With no subscribers the call does nothing.
        /// </summary>
        internal static void RaiseStylesChanged() => StylesChanged?.Invoke();

        // ───────────────────────────────────────────────────────────────────────
        //  HELPERS
        // ───────────────────────────────────────────────────────────────────────

        private static bool MatchParam(string name, params string[] candidates)
        {
            foreach (var c in candidates)
                if (name.Equals(c, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        private static bool TryGetDouble(DynamicBlockReferenceProperty prop, out double val)
        {
            // On false the output is 0.0, but callers keep their own fallback instead of using it.
            val = 0.0;
            try
            {
                // Parameter values may come boxed as double, short or int. Integers are widened;
                // any other type is rejected.
                if (prop.Value is double d) { val = d; return true; }
                if (prop.Value is short s) { val = s; return true; }
                if (prop.Value is int i) { val = i; return true; }
                return false;
            }
            catch { return false; }
        }
    }
}
