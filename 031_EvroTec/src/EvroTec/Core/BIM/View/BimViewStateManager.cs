/*
 * Keeps a drawing's 2D/3D toggle state and switches between the two modes by changing layer freeze
 * and off flags and the current view. SwitchTo3D saves the 2D view and a snapshot of the level
 * layers, applies the 3D layer rule and records mode "3D". SwitchTo2D saves the 3D view under a
 * per-level key, restores the snapshot, moves the current layer off generated layers, applies the
 * 2D rule, records "2D" and then restores the saved 2D view. All writes go through the caller's
 * transaction into Xrecords under NOD_ROOT, while the read-only helpers open their own open-close
 * transactions. A static cache, keyed per database and updated only after a commit, answers
 * GetCurrentMode before any stored value is read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EvroTec.Core.BIM.Model;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;


namespace EvroTec.Core.BIM.View
{
    /// <summary>
    /// Stores view-toggle state as Xrecords in a "MelteRex_ViewToggle" sub-dictionary of the named
    /// objects dictionary, so the mode, saved views and layer snapshot travel with the drawing. A
    /// per-database in-memory cache sits in front of the stored mode.
    /// </summary>
    public static class BimViewStateManager
    {
        /// <summary>
        /// Visual style names used when no style name was saved with a view; FindVS also compares
        /// against VisualStyle3D to pick its fallback style.
        /// </summary>
        public static string VisualStyle3D { get; set; } = "Conceptual";
        public static string VisualStyle2D { get; set; } = "2dWireframe";

        private const string NOD_ROOT = "MelteRex_ViewToggle";
        private const string KEY_MODE = "Mode";
        private const string KEY_2D_VIEW = "View2D";
        /// <summary>
        /// Key of the level-layer snapshot string that SnapshotSourceLayers writes and SwitchTo2D
        /// reads back.
        /// </summary>
        private const string KEY_SRC_SNAP = "SourceLayers2D";
        /// <summary>
        /// Minimum array length SetView needs before it applies saved view data; it matches the
        /// eleven reals SaveView writes.
        /// </summary>
        private const int V = 11;

        /// <summary>
        /// Layer suffixes that count as 3D scene layers. They are compared case-insensitively with
        /// BimLayerUtils.GetSuffix.
        /// </summary>
        private static readonly string[] _3DSfx =
        {
        "_W3D", "_P3D", "_PI3D", "_S3D", "_C3D", "_COL3D",
        "_R3D", "_VR3D", "_VLT3D", "_SL3D", "_STL", "_RNG3D", "_RMP3D", "_RMPW3D"
    };

        /// <summary>
        /// Maps the database's unmanaged pointer, as a string, to "3D" or "2D". Entries are written
        /// only after a mode switch commits and are removed by InvalidateCache.
        /// </summary>
        private static readonly Dictionary<string, string> _cache = new Dictionary<string, string>(StringComparer.Ordinal);

        // ---------------- Documentazione ----------------
        // Chiave view 3D per livello (ripristino per livello)
        private static string Key3DView(string lvl) => "View3D_" + S(lvl);

        // Sostituisce con '_' i caratteri non ammessi nelle chiavi
        private static string S(string s)
        {
            // Null or empty input gives "DEFAULT", so Key3DView(null) yields "View3D_DEFAULT".
            if (string.IsNullOrEmpty(s)) return "DEFAULT";
            var sb = new StringBuilder();
            // Each listed character becomes '_', so "L1/A B" becomes "L1_A_B".
            foreach (var c in s) sb.Append(c is ' ' or '/' or '\\' or ':' or '*' or '?' or '"' or '<' or '>' or '|' ? '_' : c);
            return sb.ToString();
        }

        // ---------------- API PUBBLICA ----------------

        public static BimViewMode GetCurrentMode(Document doc)
        {
            // Two calls on the same open drawing share this key.
            string key = doc.Database.UnmanagedObject.ToString();
            // A cached value wins over the stored Xrecord.
            if (_cache.TryGetValue(key, out var m))
                return m == "3D" ? BimViewMode.View3D : BimViewMode.View2D;
            // A missing key or a failed read gives null, which counts as 2D, so a drawing that was
            // never toggled reports 2D. This result is not put into the cache.
            var mode = ReadStr_RO(doc.Database, KEY_MODE);
            return mode == "3D" ? BimViewMode.View3D : BimViewMode.View2D;
        }

        /// <summary>2D → 3D: solo livello C cambia. CHIAMARE DA APP, non da palette.</summary>
        public static void SwitchTo3D(Document doc, string levelId)
        {
            var db = doc.Database;
            var ed = doc.Editor;
            // The early return keeps the saved 2D view and snapshot from being overwritten with 3D
            // state.
            if (GetCurrentMode(doc) == BimViewMode.View3D) { ed.WriteMessage("\n[BIM] Già in 3D."); return; }

            // The view and its style name are taken before the lock, and the style is stored by
            // name.
            var currentView = ed.GetCurrentView();
            string currentVsName = GetVsName(db, currentView.VisualStyleId);

            using (doc.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                // The view and the snapshot must be saved before Apply3DRule changes freeze
                // states. Otherwise the snapshot would record the 3D state instead of the user's.
                SaveView(db, tr, KEY_2D_VIEW, currentView, currentVsName);
                SnapshotSourceLayers(db, tr, KEY_SRC_SNAP);   // snapshot QUALSIASI stato corrente
                Apply3DRule(db, tr, levelId);
                // The mode is written in the same transaction, so it commits or is lost together
                // with the layer changes.
                WriteStr(db, tr, KEY_MODE, "3D");
                tr.Commit();
            }
            // If any step above throws, the transaction is never committed and the cache keeps its
            // old value.
            _cache[db.UnmanagedObject.ToString()] = "3D";
        }

        /// <summary>
        /// Riapplica layer-rule 3D senza cambiare viewport (usata dopo edit livelli).
        /// </summary>
        public static void RefreshLayerRule3D(Document doc, string levelId)
        {
            // Neither checks nor writes the stored mode, and leaves the saved views and snapshot
            // alone.
            using (doc.LockDocument())
            using (var tr = doc.Database.TransactionManager.StartTransaction())
            {
                Apply3DRule(doc.Database, tr, levelId);
                tr.Commit();
            }
        }

        /// <summary>
        /// Applica SOLO la vista (direzione/target/VS) 3D salvata per il livello.
        /// Non tocca GVISIBILITY. Usata dal command CHANGE3DLEVEL
        /// quando il EvroTec3D è già attivo e vuole SOLO sincronizzare la camera.
        /// </summary>
        public static void ApplyView3D(Document doc, string levelId)
        {
            var db = doc.Database;
            var current = doc.Editor.GetCurrentView();
            // d is null when no view was ever saved for this level or when the read failed.
            var (d, savedVs) = ReadView_RO(db, Key3DView(levelId));
            // vsId is ObjectId.Null when the current style already matches, and SetView then
            // leaves the style alone.
            var vsId = StyleIdIfChanged(db, current.VisualStyleId, savedVs, VisualStyle3D);
            // A level with no saved view gets an isometric framing of all 3D scene layers.
            if (d != null)
                SetView(doc, d, vsId);
            else
                SetIsometric(doc, db, levelId, vsId);
        }

        /// <summary>3D → 2D: restituisce layer all'utente.</summary>
        public static void SwitchTo2D(Document doc, string levelId)
        {
            var db = doc.Database;
            var ed = doc.Editor;
            // Mirrors the guard in SwitchTo3D, so the saved 3D view is not replaced by a 2D one.
            if (GetCurrentMode(doc) == BimViewMode.View2D) { ed.WriteMessage("\n[BIM] Già in 2D."); return; }

            var currentView = ed.GetCurrentView();
            string currentVsName = GetVsName(db, currentView.VisualStyleId);

            double[] savedView;
            string savedVs;

            using (doc.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                // Saved under the level's key, so ApplyView3D can bring back this camera for the
                // same level later.
                SaveView(db, tr, Key3DView(levelId), currentView, currentVsName);   // salva 3D

                // ripristina snapshot utente
                string snap = ReadStr(db, tr, KEY_SRC_SNAP);
                // ReadStr uses this transaction. The snapshot is restored first, and the rules
                // below then adjust generated layers on top of it.
                if (!string.IsNullOrEmpty(snap)) RestoreSourceLayers(db, tr, snap);
                // Apply2DRule never freezes the current layer, so moving the current layer to a
                // level layer first lets a generated layer the user was on be frozen.
                EnsureCLayerIsSource(db, tr, levelId);
                Apply2DRule(db, tr);

                WriteStr(db, tr, KEY_MODE, "2D");
                tr.Commit();
            }
            _cache[db.UnmanagedObject.ToString()] = "2D";

            // The 2D view is read through a fresh transaction after the commit and applied outside
            // the lock.
            var vr = ReadView_RO(db, KEY_2D_VIEW);
            savedView = vr.data;
            savedVs = vr.vs;
            var vsId = StyleIdIfChanged(db, currentView.VisualStyleId, savedVs, VisualStyle2D);
            // With no saved 2D view, savedView is null and SetView only changes the visual style,
            // or does nothing if vsId is null too.
            SetView(doc, savedView, vsId);
        }

        /// <summary>
        /// Drops the cached mode, so the next GetCurrentMode reads the stored Xrecord.
        /// </summary>
        public static void InvalidateCache(Database db) => _cache.Remove(db.UnmanagedObject.ToString());

        // ---------------- LAYER GVISIBILITY ----------------

        private static void Apply3DRule(Database db, Transaction tr, string levelId)
        {
            // The LevelManager.HasLevel checks below depend on the level data being loaded.
            LevelManager.EnsureLoaded(db);

            var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            foreach (ObjectId id in lt)
            {
                var ltr = (LayerTableRecord)tr.GetObject(id, OpenMode.ForRead);
                // The current layer's state is never changed by this rule.
                if (id == db.Clayer) continue;

                bool isLevelLayer = LevelManager.HasLevel(ltr.Name);
                bool isSourceOfC = string.Equals(ltr.Name, levelId, StringComparison.OrdinalIgnoreCase);
                bool isGenerated = BimLayerUtils.IsGeneratedLayer(ltr.Name);
                bool is3DSceneLayer = isGenerated && Is3DSceneLayerAnyLevel(ltr.Name);

                // The order decides ties. A layer named exactly levelId stays visible even though
                // it is also a level layer. Other level layers freeze. A generated layer with a 3D
                // suffix is thawed whatever its level. Remaining generated layers freeze, and a
                // plain layer such as "Walls" gets null and is left alone.
                bool? wantFrozen =
                    isSourceOfC ? false :     // sorgente di C → sempre visibile
                    isLevelLayer ? true :     // altri livelli → freeza
                    is3DSceneLayer ? false :     // elementi 3D di TUTTI i livelli → tutti visibili
                    isGenerated ? true :      // altri generati (_BLK, _A, _T, ...) → freeza
                    (bool?)null; // layer non generati e non livello → lasciati a CUI

                if (wantFrozen.HasValue)
                {
                    bool w = wantFrozen.Value;
                    // Il wake va fatto anche quando il layer da freezare è già frozen ma OFF:
                    // così lo stato OFF viene sempre azzerato.
                    if (ltr.IsFrozen != w || (w && ltr.IsOff))
                    {
                        // A layer is opened for write only when its state must change.
                        ltr = (LayerTableRecord)tr.GetObject(id, OpenMode.ForWrite);
                        ltr.IsFrozen = w;
                        // Freezing and thawing both clear the off flag.
                        ltr.IsOff = false;         // esplicito per chiarezza
                    }
                }
            }
        }

        /// <summary>
        /// Touches only generated layers. "_BLK" layers are made visible, every other generated
        /// layer except the current one is frozen, and user layers keep their state.
        /// </summary>
        private static void Apply2DRule(Database db, Transaction tr)
        {
            var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            foreach (ObjectId id in lt)
            {
                var ltr = (LayerTableRecord)tr.GetObject(id, OpenMode.ForRead);
                if (!BimLayerUtils.IsGeneratedLayer(ltr.Name)) continue;

                // "_BLK" layers are handled before the current-layer check, so they are thawed and
                // turned on even when current.
                if (string.Equals(BimLayerUtils.GetSuffix(ltr.Name), "_BLK", StringComparison.OrdinalIgnoreCase))
                {
                    if (ltr.IsFrozen || ltr.IsOff)
                    {
                        ltr = (LayerTableRecord)tr.GetObject(id, OpenMode.ForWrite);
                        ltr.IsFrozen = false;
                        ltr.IsOff = false;
                    }
                    continue;
                }

                if (id == db.Clayer) continue;
                // A generated layer that is already frozen is left as it is, off flag included.
                if (!ltr.IsFrozen)
                {
                    ltr = (LayerTableRecord)tr.GetObject(id, OpenMode.ForWrite);
                    ltr.IsFrozen = true;
                    ltr.IsOff = false;
                }
            }
        }

        /// <summary>C deve avere GVISIBILITY=false. Se no, disegna nascosto.</summary>
        private static void EnsureCLayerIsSource(Database db, Transaction tr, string preferredLevelId)
        {
            // Nothing happens when the current layer is not a generated layer.
            string curName = ((LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead)).Name;
            if (!BimLayerUtils.IsGeneratedLayer(curName)) return;
            string target = null;

            LevelManager.EnsureLoaded(db);


            // Target order: preferredLevelId if it is a known level, then the first level layer in
            // layer-table order, then layer "0".
            if (!string.IsNullOrEmpty(preferredLevelId) && LevelManager.HasLevel(preferredLevelId))
                target = preferredLevelId;
            if (target == null)
            {
                var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                foreach (ObjectId id in lt)
                {
                    var ltr = (LayerTableRecord)tr.GetObject(id, OpenMode.ForRead);
                    if (LevelManager.HasLevel(ltr.Name)) { target = ltr.Name; break; }
                }
            }
            if (target == null) target = "0";
            // Already on the target layer, so nothing is written.
            if (string.Equals(target, curName, StringComparison.OrdinalIgnoreCase)) return;

            try
            {
                var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                // If the target name has no layer record, the current layer stays unchanged.
                if (lt.Has(target)) db.Clayer = lt[target];
            }
            catch (Exception ex)
            {
                // Any failure while switching is swallowed and the current layer stays as it was.
                db.Clayer = db.Clayer;
                try { _ = ex.Message; } catch { }
            }
        }

        // ---------------- SNAPSHOT / RESTORE LAYER STATO ----------------

        private static void SnapshotSourceLayers(Database db, Transaction tr, string key)
        {
            // Only level layers are recorded, one "Name:C" line each, joined by '\n', for example
            // "L1:V\nL2:F". Frozen wins over off, so a frozen and off layer is stored as 'F'. With
            // no level layers an empty string is written, which RestoreSourceLayers ignores.
            LevelManager.EnsureLoaded(db);

            var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            var sb = new StringBuilder(256);
            foreach (ObjectId id in lt)
            {
                var ltr = (LayerTableRecord)tr.GetObject(id, OpenMode.ForRead);
                if (!LevelManager.HasLevel(ltr.Name)) continue;
                char c = ltr.IsFrozen ? 'F' : (ltr.IsOff ? 'O' : 'V');
                if (sb.Length > 0) sb.Append('\n');
                sb.Append(ltr.Name).Append(':').Append(c);
            }
            WriteStr(db, tr, key, sb.ToString());
        }

        private static void RestoreSourceLayers(Database db, Transaction tr, string snapshot)
        {
            if (string.IsNullOrEmpty(snapshot)) return;

            LevelManager.EnsureLoaded(db);

            var map = new Dictionary<string, char>(StringComparer.OrdinalIgnoreCase);

            foreach (var line in snapshot.Split('\n'))
            {
                // LastIndexOf keeps everything before the last colon as the layer name.
                int i = line.LastIndexOf(':');
                // Skips lines with no colon, with a colon at the start, or with nothing after the
                // colon.
                if (i <= 0 || i >= line.Length - 1) continue;
                // Only the one character after the colon is kept. A repeated name keeps its last
                // line.
                map[line.Substring(0, i)] = line[i + 1];
            }

            var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            foreach (ObjectId id in lt)
            {
                var ltr = (LayerTableRecord)tr.GetObject(id, OpenMode.ForRead);
                // Layers that are not level layers, that are missing from the snapshot, or that
                // are current are left unchanged.
                if (!LevelManager.HasLevel(ltr.Name)) continue;
                if (!map.TryGetValue(ltr.Name, out var c)) continue;
                if (id == db.Clayer) continue;

                bool wantF = (c == 'F');
                bool wantO = (c == 'O');
                // The target for 'O' is thawed and off, for 'F' frozen and on, and any other
                // character means thawed and on. When the layer already matches, it is not opened
                // for write.
                if (ltr.IsFrozen == wantF && ltr.IsOff == (wantO && !wantF)) continue;

                ltr = (LayerTableRecord)tr.GetObject(id, OpenMode.ForWrite);
                if (wantF) { ltr.IsFrozen = true; ltr.IsOff = false; }
                else if (wantO) { ltr.IsFrozen = false; ltr.IsOff = true; }
                else { ltr.IsFrozen = false; ltr.IsOff = false; }
            }
        }

        // ---------------- VIEW (salva/ripristino per mode) ----------------

        private static void SaveView(Database db, Transaction tr, string key, ViewTableRecord rensavik, string vsName)
        {
            // Layout: 0-2 view direction, 3-5 target, 6 height, 7 lens length, 8 perspective as
            // 1.0 or 0.0, 9-10 center point. SetView reads the same indices.
            WriteReals(db, tr, key, new[]
            {
            rensavik.ViewDirection.X, rensavik.ViewDirection.Y, rensavik.ViewDirection.Z,
            rensavik.Target.X, rensavik.Target.Y, rensavik.Target.Z,
            rensavik.Height, rensavik.LensLength, rensavik.PerspectiveEnabled ? 1.0 : 0.0,
            rensavik.CenterPoint.X, rensavik.CenterPoint.Y
        });
            // A null name is stored as "", which StyleIdIfChanged treats as no saved style and
            // replaces with the default.
            WriteStr(db, tr, key + "_VS", vsName ?? "");
        }

        private static void SetView(Document doc, double[] d, ObjectId vsId)
        {
            // With no data and no style there is nothing to apply.
            if (d == null && vsId.IsNull) return;
            try
            {
                var v = doc.Editor.GetCurrentView();
                // Shorter arrays are ignored, so only the visual style would be applied.
                if (d != null && d.Length >= V)
                {
                    var dir = new Vector3d(d[0], d[1], d[2]);
                    // A zero direction falls back to the Z axis. Other directions are normalized.
                    v.ViewDirection = dir.IsZeroLength() ? Vector3d.ZAxis : dir.GetNormal();
                    v.Target = new Point3d(d[3], d[4], d[5]);
                    // Non-positive height or lens length keeps the current value.
                    if (d[6] > 0) v.Height = d[6];
                    if (d[7] > 0) v.LensLength = d[7];
                    // The stored flag is 1.0 or 0.0, so 0.5 splits the two cases.
                    v.PerspectiveEnabled = d[8] > 0.5;
                    v.CenterPoint = new Point2d(d[9], d[10]);
                }
                if (!vsId.IsNull) v.VisualStyleId = vsId;
                // Failures are reported as a warning instead of being thrown to the caller.
                doc.Editor.SetCurrentView(v);
            }
            catch (Exception ex) { doc.Editor.WriteMessage($"\n[BIM] WARN SetCurrentView: {ex.Message}"); }
        }

        /// <summary>
        /// Example: with no saved name and default "Conceptual", a current style of "Conceptual"
        /// returns ObjectId.Null (no change), while a current "2dWireframe" returns
        /// FindVS("Conceptual").
        /// </summary>
        private static ObjectId StyleIdIfChanged(Database db, ObjectId currentVsId, string savedVsName, string defaultName)
        {
            string wanted = !string.IsNullOrEmpty(savedVsName) ? savedVsName : defaultName;
            if (string.IsNullOrEmpty(wanted)) return ObjectId.Null;
            string curName = GetVsName(db, currentVsId);
            if (string.Equals(curName, wanted, StringComparison.OrdinalIgnoreCase)) return ObjectId.Null;
            return FindVS(db, wanted);
        }

        private static string GetVsName(Database db, ObjectId vsId)
        {
            // Finds the name by a linear scan of the visual style dictionary for a matching id. A
            // null id, no dictionary, no match or any error gives null.
            if (vsId.IsNull || db.VisualStyleDictionaryId.IsNull) return null;
            try
            {
                using (var ot = db.TransactionManager.StartOpenCloseTransaction())
                {
                    var d = (DBDictionary)ot.GetObject(db.VisualStyleDictionaryId, OpenMode.ForRead);
                    foreach (global::System.Collections.DictionaryEntry de in d)
                        if ((ObjectId)de.Value == vsId) return (string)de.Key;
                    return null;
                }
            }
            catch { return null; }
        }

        /// <summary>
        /// Each stored value is converted to double, and the style name is the first value of key +
        /// "_VS". Any failure returns (null, null).
        /// </summary>
        private static (double[] data, string vs) ReadView_RO(Database db, string key)
        {
            try
            {
                using (var tr = db.TransactionManager.StartOpenCloseTransaction())
                {
                    var d = GetRoot_RO(db, tr);
                    if (d == null) return (null, null);
                    double[] data = null;
                    if (d.Contains(key))
                    {
                        var xr = (Xrecord)tr.GetObject(d.GetAt(key), OpenMode.ForRead);
                        var arr = xr.Data?.AsArray();
                        if (arr != null)
                        {
                            data = new double[arr.Length];
                            for (int i = 0; i < arr.Length; i++) data[i] = Convert.ToDouble(arr[i].Value);
                        }
                    }
                    string vs = null;
                    string vsKey = key + "_VS";
                    if (d.Contains(vsKey))
                    {
                        var xr = (Xrecord)tr.GetObject(d.GetAt(vsKey), OpenMode.ForRead);
                        var arr = xr.Data?.AsArray();
                        vs = arr != null && arr.Length > 0 ? arr[0].Value as string : null;
                    }
                    return (data, vs);
                }
            }
            catch { return (null, null); }
        }



        /// <summary>
        /// Frames the union of the extents of model-space entities on 3D scene layers of every
        /// level, looking along (-1,-1,1).
        /// </summary>
        private static void SetIsometric(Document doc, Database db, string levelId, ObjectId vsId)
        {
            Point3d min = Point3d.Origin, max = Point3d.Origin;
            bool any = false;
            try
            {
                using (var ot = db.TransactionManager.StartOpenCloseTransaction())
                {
                    var ms = (BlockTableRecord)ot.GetObject(
                        ((BlockTable)ot.GetObject(db.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace],
                        OpenMode.ForRead);
                    foreach (ObjectId id in ms)
                    {
                        var e = ot.GetObject(id, OpenMode.ForRead) as Entity;
                        if (e == null || e.IsErased) continue;
                        if (!Is3DSceneLayerAnyLevel(e.Layer)) continue;   // ← non livello corrente
                        try
                        {
                            // Entities whose extents cannot be computed throw here and are
                            // skipped.
                            var ext = e.GeometricExtents;
                            if (!any) { min = ext.MinPoint; max = ext.MaxPoint; any = true; }
                            else
                            {
                                min = new Point3d(Math.Min(min.X, ext.MinPoint.X), Math.Min(min.Y, ext.MinPoint.Y), Math.Min(min.Z, ext.MinPoint.Z));
                                max = new Point3d(Math.Max(max.X, ext.MaxPoint.X), Math.Max(max.Y, ext.MaxPoint.Y), Math.Max(max.Z, ext.MaxPoint.Z));
                            }
                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex) { doc.Editor.WriteMessage("\n[BIM] WARN isometric scan: " + ex.Message); }

            if (!any)
            {
                try
                {
                    // Falls back to the database extents. Magnitudes of 1e19 or more on X are
                    // treated as unset.
                    var emin = db.Extmin; var emax = db.Extmax;
                    if (Math.Abs(emin.X) < 1e19 && Math.Abs(emax.X) < 1e19)
                    { min = emin; max = emax; any = true; }
                }
                catch { }
            }

            try
            {
                var v = doc.Editor.GetCurrentView();
                // An isometric direction looking from -X, -Y, +Z toward the target.
                v.ViewDirection = new Vector3d(-1, -1, 1).GetNormal();
                v.PerspectiveEnabled = false;
                v.CenterPoint = Point2d.Origin;
                // Without any extents the view uses the origin as target and height 50.
                if (any)
                {
                    // Example: extents 0..20 by 0..10 by 0..3 give target (10,5,1.5), span 20 and
                    // height 30. A span of 4 would give 6, which is raised to the 10 minimum.
                    v.Target = new Point3d((min.X + max.X) * 0.5, (min.Y + max.Y) * 0.5, (min.Z + max.Z) * 0.5);
                    double bw = max.X - min.X, bh = max.Y - min.Y, bd = max.Z - min.Z;
                    double span = Math.Max(bw, Math.Max(bh, bd));
                    v.Height = Math.Max(span * 1.5, 10.0);
                }
                else { v.Target = Point3d.Origin; v.Height = 50.0; }
                if (!vsId.IsNull) v.VisualStyleId = vsId;
                doc.Editor.SetCurrentView(v);
            }
            catch (Exception ex) { doc.Editor.WriteMessage("\n[BIM] WARN isometric view: " + ex.Message); }
        }

        /// <summary>
        /// Returns the exact name if present. Otherwise it falls back to "Shaded" when name equals
        /// VisualStyle3D and to "2dWireframe" for any other name, and returns ObjectId.Null if that
        /// is missing too or on any error.
        /// </summary>
        internal static ObjectId FindVS(Database db, string name)
        {
            if (string.IsNullOrEmpty(name) || db.VisualStyleDictionaryId.IsNull) return ObjectId.Null;
            try
            {
                using (var ot = db.TransactionManager.StartOpenCloseTransaction())
                {
                    var d = (DBDictionary)ot.GetObject(db.VisualStyleDictionaryId, OpenMode.ForRead);
                    if (d.Contains(name)) return d.GetAt(name);
                    string fb = name == VisualStyle3D ? "Shaded" : "2dWireframe";
                    return d.Contains(fb) ? d.GetAt(fb) : ObjectId.Null;
                }
            }
            catch { return ObjectId.Null; }
        }

        private static bool Is3DSceneLayer(string name, string levelId)
        {
            // A name with no suffix is never a scene layer. A matching suffix also requires the
            // source layer to equal levelId.
            string sfx = BimLayerUtils.GetSuffix(name); if (sfx == null) return false;
            foreach (var s in _3DSfx) if (string.Equals(s, sfx, StringComparison.OrdinalIgnoreCase))
                    return string.Equals(BimLayerUtils.GetSourceLayer(name), levelId, StringComparison.OrdinalIgnoreCase);
            return false;
        }

        /// <summary>
        /// Only the suffix is checked, so 3D layers of every level match.
        /// </summary>
        private static bool Is3DSceneLayerAnyLevel(string name)
        {
            string sfx = BimLayerUtils.GetSuffix(name); if (sfx == null) return false;
            foreach (var s in _3DSfx) if (string.Equals(s, sfx, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        // ---------------- NOD ----------------

        private static DBDictionary EnsureRoot(Database db, Transaction tr)
        {
            // The named objects dictionary is opened for write even when the sub-dictionary
            // already exists.
            var root = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
            if (root.Contains(NOD_ROOT))
                return (DBDictionary)tr.GetObject(root.GetAt(NOD_ROOT), OpenMode.ForWrite);
            // A new sub-dictionary must be added to the transaction so it is saved on commit.
            var sub = new DBDictionary();
            root.SetAt(NOD_ROOT, sub);
            tr.AddNewlyCreatedDBObject(sub, true);
            return sub;
        }

        /// <summary>
        /// Never creates anything. It returns null when the sub-dictionary is absent, and callers
        /// treat that as no stored value.
        /// </summary>
        private static DBDictionary GetRoot_RO(Database db, Transaction tr)
        {
            var root = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
            return root.Contains(NOD_ROOT) ? (DBDictionary)tr.GetObject(root.GetAt(NOD_ROOT), OpenMode.ForRead) : null;
        }

        /// <summary>
        /// Stores one group-code-1000 string, with null written as "".
        /// </summary>
        private static void WriteStr(Database db, Transaction tr, string k, string v)
            => Upsert(tr, EnsureRoot(db, tr), k, new ResultBuffer(new TypedValue(1000, v ?? "")));

        /// <summary>
        /// Stores each value as a group-code-1040 real, in array order.
        /// </summary>
        private static void WriteReals(Database db, Transaction tr, string k, double[] vals)
        {
            var tvs = new TypedValue[vals.Length];
            for (int i = 0; i < vals.Length; i++) tvs[i] = new TypedValue(1040, vals[i]);
            Upsert(tr, EnsureRoot(db, tr), k, new ResultBuffer(tvs));
        }

        /// <summary>
        /// Uses the caller's transaction, so it sees values written earlier in that transaction.
        /// Any error gives null.
        /// </summary>
        private static string ReadStr(Database db, Transaction tr, string k)
        {
            try
            {
                var d = GetRoot_RO(db, tr);
                if (d == null || !d.Contains(k)) return null;
                var xr = (Xrecord)tr.GetObject(d.GetAt(k), OpenMode.ForRead);
                var arr = xr.Data?.AsArray();
                return arr != null && arr.Length > 0 ? arr[0].Value as string : null;
            }
            catch { return null; }
        }

        /// <summary>
        /// Opens its own open-close transaction, for callers that hold none.
        /// </summary>
        private static string ReadStr_RO(Database db, string k)
        {
            try
            {
                using (var tr = db.TransactionManager.StartOpenCloseTransaction())
                {
                    var d = GetRoot_RO(db, tr);
                    if (d == null || !d.Contains(k)) return null;
                    var xr = (Xrecord)tr.GetObject(d.GetAt(k), OpenMode.ForRead);
                    var arr = xr.Data?.AsArray();
                    return arr != null && arr.Length > 0 ? arr[0].Value as string : null;
                }
            }
            catch { return null; }
        }

        /// <summary>
        /// An existing Xrecord has its whole data replaced. A new one is added under k and
        /// registered with the transaction.
        /// </summary>
        private static void Upsert(Transaction tr, DBDictionary d, string k, ResultBuffer rb)
        {
            if (d.Contains(k))
            {
                var xr = (Xrecord)tr.GetObject(d.GetAt(k), OpenMode.ForWrite);
                xr.Data = rb;
            }
            else
            {
                var xr = new Xrecord { Data = rb };
                d.SetAt(k, xr);
                tr.AddNewlyCreatedDBObject(xr, true);
            }
        }
    }
}
