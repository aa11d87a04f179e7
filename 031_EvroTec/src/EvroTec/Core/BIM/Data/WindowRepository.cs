using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Blocks;
using EvroTec.Core.BIM.Diagnostics;
using EvroTec.Core.BIM.Model;
using Exception = System.Exception;

namespace EvroTec.Core.BIM.Data;

public static class WindowRepository
{
    private const string KEY_WINDOW = "BIM_WINDOW";
    private const string TAG = "REPO";
    private const double OVERRIDE_NONE = -1.0;

    private static readonly Dictionary<string, List<WindowCacheEntry>> _cache = new();

    public struct WindowCacheEntry
    {
        public ObjectId        Id;
        public WindowModel     Model;
    }

    public static WindowModel Load(Transaction tr, ObjectId id)
    {
        Entity entity = (Entity)tr.GetObject(id, OpenMode.ForRead);
        ResultBuffer rb = entity.GetXRecordData(tr, KEY_WINDOW);
        if (rb == null)
            return null;

        TypedValue[] values = rb.AsArray();
        rb.Dispose();

        // Host wall, style and center parameter are required; a record with fewer than three
        // fields is treated the same as a missing one.
        if (values.Length < 3)
        {
            BimDiag.Warn(TAG,
                $"Load [{id.Handle}]: XRecord troppo corto " +
                $"({values.Length} campi, attesi ≥3) — skipped");
            return null;
        }

        var model = new WindowModel
        {
            HostWallHandle = (string)values[0].Value,
            StyleName      = (string)values[1].Value,
            CenterParam    = (double)values[2].Value,
        };

        // Campi opzionali successivi (§5.3) – retro-compatibili.
        model.BlockRefHandle = values.Length >= 4 ? (string)values[3].Value : "";

        // Retro-compat rispetto a sentinella OVERRIDE_NONE=-1 (mappata a null).
        model.OverrideWidth     = values.Length >= 5 ? ReadOptionalOverride(values[4].Value) : null;
        model.OverrideHeight    = values.Length >= 6 ? ReadOptionalOverride(values[5].Value) : null;
        model.OverrideSillHeight = values.Length >= 7 ? ReadOptionalOverride(values[6].Value) : null;
        model.UserFlip          = values.Length >= 8 ? ReadUserFlip(values[7].Value) : false;

        string summary =
            $"Load [{id.Handle}]: wall={model.HostWallHandle} " +
            $"style={model.StyleName} param={model.CenterParam:F3} " +
            $"block={(!model.HasBlock ? "(none)" : model.BlockRefHandle)} " +
            $"overrides={model.OverrideSummary} fields={values.Length}";

        BimDiag.Trace(TAG, summary);
        return model;
    }

    public static void Save(Transaction tr, ObjectId id, WindowModel model)
    {
        Entity entity = (Entity)tr.GetObject(id, OpenMode.ForWrite);

        // A null override is written as -1; on load any negative value is read back as null, so
        // the round trip keeps null.
        double ovW = model.OverrideWidth     ?? OVERRIDE_NONE;
        double ovH = model.OverrideHeight    ?? OVERRIDE_NONE;
        double ovS = model.OverrideSillHeight ?? OVERRIDE_NONE;

        // Save always writes all eight fields in a fixed order, and Load reads them by position,
        // so the two orders must match.
        using var rb = new ResultBuffer(
            new TypedValue((int)DxfCode.Text,       model.HostWallHandle),
            new TypedValue((int)DxfCode.Text,       model.StyleName),
            new TypedValue((int)DxfCode.Real,       model.CenterParam),
            // Campi opzionali (§5.3) — sempre scritti per determinismo.
            new TypedValue((int)DxfCode.Text,       model.BlockRefHandle ?? ""),
            new TypedValue((int)DxfCode.Real,       ovW),
            new TypedValue((int)DxfCode.Real,       ovH),
            new TypedValue((int)DxfCode.Real,       ovS),
            // UserFlip (D-04)
            new TypedValue((int)DxfCode.Int16,      model.UserFlip ? (short)1 : (short)0));
        entity.SetXRecord(tr, KEY_WINDOW, rb);

        UpdateCacheEntry(id, model);

        BimDiag.Trace(TAG,
            $"Save [{id.Handle}]: wall={model.HostWallHandle} " +
            $"style={model.StyleName} param={model.CenterParam:F3} " +
            $"block={(model.HasBlock ? model.BlockRefHandle : "(none)")} " +
            $"overrides={model.OverrideSummary}");
    }

    /// <summary>
    /// Legge il modello dalla cache in-memory **senza** alcuna transaction.
    /// Da usare solo nei GRIP_HOT/GRIP_END dove la transaction è proibita e il
    /// modello è stato appena Save()'d quindi la cache è aggiornata.
    /// Ritorna null se l'entity non è in cache.
    /// </summary>
    public static WindowModel Peek(ObjectId id)
    {
        // Scans every wall list, so the cost grows with the total number of cached windows; the
        // first entry found for the id wins.
        foreach (var kv in _cache)
        {
            var hit = kv.Value.FirstOrDefault(e => e.Id == id);
            // WindowCacheEntry is a struct, so FirstOrDefault returns a default entry with
            // ObjectId.Null on a miss; comparing hit.Id with id is what tells a real hit from that
            // default.
            if (hit.Id == id) return hit.Model;
        }
        return null;
    }

    /// <summary>
    /// Verifica se l'entity ha XRecord BIM_WINDOW (esistenza, non parse).
    /// </summary>
    public static bool HasWindowData(ObjectId id, Transaction tr)
    {
        Entity entity = (Entity)tr.GetObject(id, OpenMode.ForRead);
        ResultBuffer rb = entity.GetXRecordData(tr, KEY_WINDOW);
        if (rb != null)
        {
            rb.Dispose();
            return true;
        }
        return false;
    }

    public static void RebuildCache(Database db)
    {
        // The cache is cleared before the scan, so windows on carriers that fail to load are
        // dropped from it.
        _cache.Clear();
        using var section = BimDiag.Section(TAG, "RebuildCache(Window)");

        // Scan totale dei Curve: un'entity il cui XRecord non è leggibile
        // viene saltata senza interrompere la ricostruzione.
        using var tr = db.TransactionManager.StartOpenCloseTransaction();
        BlockTableRecord btr = (BlockTableRecord)
            tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

        RXClass curveClass = RXObject.GetClass(typeof(Curve));
        int scanned = 0, withData = 0, loadFailed = 0, cached = 0;

        foreach (ObjectId id in btr)
        {
            if (id.IsErased) continue;
            // Only Curve-derived entities in model space are scanned, so BIM_WINDOW data on other
            // classes or in other spaces is never cached.
            if (!id.ObjectClass.IsDerivedFrom(curveClass)) continue;
            scanned++;

            bool has;
            // An entity whose XRecord cannot be read is skipped silently and does not count toward
            // scanned failures.
            try { has = HasWindowData(id, tr); }
            catch { continue; }
            if (!has) continue;
            withData++;

            WindowModel model = Load(tr, id);
            if (model == null) { loadFailed++; continue; }

            UpdateCacheEntry(id, model);
            cached++;
            section.Count++;
        }

        BimDiag.Info(TAG,
            $"RebuildCache(Window): scanned={scanned} withData={withData} " +
            $"loadFailed={loadFailed} cached={cached} walls={_cache.Count}");

        // withData greater than cached means some carriers with data returned null from Load.
        if (withData > cached)
        {
            BimDiag.Warn(TAG,
                $"RebuildCache(Window): {withData - cached} carrier con BIM_WINDOW " +
                $"NON caricati (Load=null) — esegui WINDOW_RECONCILE_DIAG.");
        }
    }

    public static void UpdateCacheEntry(ObjectId id, WindowModel model)
    {
        // The cache is keyed by HostWallHandle; an empty handle forms its own group like any other
        // string.
        string wallHandle = model.HostWallHandle;
        if (!_cache.TryGetValue(wallHandle, out var list))
        {
            list = new List<WindowCacheEntry>();
            _cache[wallHandle] = list;
        }

        // Removing before adding keeps at most one entry per id across all wall lists, including
        // an older entry cached under a different HostWallHandle.
        RemoveCacheEntry(id);
        list.Add(new WindowCacheEntry { Id = id, Model = model });
    }

    public static void RemoveCacheEntry(ObjectId id)
    {
        foreach (var list in _cache.Values)
            list.RemoveAll(e => e.Id == id);
    }

    public static void ClearCache()
    {
        _cache.Clear();
    }

    /// <summary>Restituisce le finestre hostate da un dato muro.</summary>
    public static List<WindowCacheEntry> GetWindowsForWall(string wallHandle)
    {
        // On a miss a new empty list is returned and not stored, so adding to it never reaches the
        // cache. On a hit the live cached list is returned, and changes to it affect the cache.
        return _cache.TryGetValue(wallHandle, out var list) 
            ? list 
            : new List<WindowCacheEntry>();
    }

    /// <summary>
    /// Converte tutte le finestre di un muro in WallGap[] da passare a
    /// WallConstructor.Build().
    ///
    /// Per ogni WindowModel:
    ///   - recupera lo stile effettivo per leggere Width
    ///   - calcola StartParam = CenterParam - Width/2
    ///   - EndParam           = CenterParam + Width/2
    ///
    /// Il sillHeight non serve alla geometria 2D — è solo dato IFC downstream.
    /// </summary>
    public static List<WallGap> GetWindowGaps(string wallHandle)
    {
        var gaps  = new List<WallGap>();
        var wins  = GetWindowsForWall(wallHandle);
        foreach (var e in wins)
        {
            // D-10: stile effettivo = base + overrides puntuali.
            WindowStyle style = WindowEffectiveStyleResolver.GetEffective(e.Model);
            if (style == null)
            {
                BimDiag.Warn(TAG,
                    $"GetWindowGaps: stile '{e.Model.StyleName}' " +
                    $"non trovato per window [{e.Id.Handle}] — gap skipped");
                continue;
            }

            // Example: CenterParam 5.0 with an effective width of 1.2 gives a gap from 4.4 to 5.6,
            // in the same units as CenterParam.
            double half     = style.Width / 2;
            double startPar = e.Model.CenterParam - half;
            double endPar   = e.Model.CenterParam + half;

            gaps.Add(new WallGap
            {
                StartParam = startPar,
                EndParam   = endPar,
                IntersectingWallId = e.Id,
            });
        }
        return gaps;
    }

    public static void SyncFlipFromBlocks(Transaction tr, Database db)
    {
        using var _ = BimDiag.Section(TAG, "SyncFlipFromBlocks");

        // Snapshot prima di iterare: Save() aggiorna la cache e la
        // modificherebbe durante l'enumerazione.
        var pending = new List<(ObjectId id, WindowModel model, bool newFlip)>();

        foreach (var kv in _cache)
        {
            foreach (var e in kv.Value)
            {
                if (!e.Model.HasBlock) continue;

                ObjectId blkId = HandleToObjectId(db, e.Model.BlockRefHandle);
                if (blkId.IsNull || blkId.IsErased) continue;

                BlockReference blk;
                try { blk = tr.GetObject(blkId, OpenMode.ForRead) as BlockReference; }
                catch { continue; }
                if (blk == null || !blk.IsDynamicBlock) continue;

                bool? actual = ReadFlipFromBlock(blk);
                if (actual == null) continue;
                if (actual.Value == e.Model.UserFlip) continue;

                pending.Add((e.Id, e.Model, actual.Value));
            }
        }

        foreach (var (id, model, newFlip) in pending)
        {
            // The model object is the same instance held in the cache, so setting UserFlip changes
            // the cached entry even before Save() rewrites it.
            model.UserFlip = newFlip;
            Save(tr, id, model);
            BimDiag.Info(TAG,
                $"SyncFlip [{id.Handle}]: UserFlip → {newFlip} " +
                $"(grip nativo o import, aggiornato da blocco)");
        }

        if (pending.Count > 0)
        {
            BimDiag.Info(TAG,
                $"SyncFlipFromBlocks: {pending.Count} finestre sincronizzate");
        }
    }

    /// <summary>
    /// Legge il valore di UserFlip da una proprietà Flip del dynamic block.
    /// Ritorna null se la proprietà non esiste nel blocco o il suo valore
    /// non è di tipo riconosciuto.
    /// </summary>
    private static bool? ReadFlipFromBlock(BlockReference blk)
    {
        var props = blk.DynamicBlockReferencePropertyCollection;
        if (props == null) return null;

        foreach (DynamicBlockReferenceProperty p in props)
        {
            if (!DynamicBlockInserter.IsFlipProperty(p)) continue;
            if (p.Value is short sv) return sv != 0;
            // A double-valued flip counts as set when its magnitude exceeds 0.5, so 1.0 gives true
            // and 0.0 gives false.
            if (p.Value is double dv) return Math.Abs(dv) > 0.5;
            // Only the first flip property is considered; if its value is neither short nor
            // double, the result is null and the caller leaves UserFlip unchanged.
            return null;
        }
        return null;
    }

    public static void DumpCache(Editor ed)
    {
        ed.WriteMessage("\n═══ WindowRepository Cache ═══");
        int total = 0;
        foreach (var kv in _cache)
        {
            ed.WriteMessage($"\n  Wall [{kv.Key}]: {kv.Value.Count} windows");
            foreach (var e in kv.Value)
            {
                string blkInfo = e.Model.HasBlock
                    ? "blk=[" + e.Model.BlockRefHandle + "]"
                    : "blk=(none)";
                string ovInfo = e.Model.HasOverrides
                    ? " ov=[" + e.Model.OverrideSummary + "]"
                    : "";
                string flipInfo = e.Model.UserFlip ? " [FLIP]" : "";

                ed.WriteMessage(
                    $"\n    [{e.Id.Handle}] " +
                    $"style={e.Model.StyleName} " +
                    $"param={e.Model.CenterParam:F3} " +
                    $"{blkInfo}{ovInfo}{flipInfo}");
                total++;
            }
        }
        ed.WriteMessage($"\n  Totale: {total} windows, {_cache.Count} walls");
        ed.WriteMessage("\n══════════════════════════════\n");
    }

    /// <summary>
    /// Diagnostica popolazione vs cache (I2).
    ///
    /// Ricostruisce la cache, poi per ogni entity nel ModelSpace con XRecord <c>BIM_WINDOW</c>:
    ///   - mostra se è presente in cache (entry del <c>_cache</c>)
    ///   - tenta <see cref="Load"/>: distingue Load=null da Load OK
    ///   - risolve <c>HostWallHandle</c> via <see cref="HandleToObjectId"/>:
    ///       wall NOT-FOUND means drift
    ///
    /// Differenza col <see cref="DumpCache"/>: questo dump mostra anche i carrier
    /// NON tenuti in cache (oltre ai soli load=null). Una finestra che non passa
    /// per <see cref="RebuildCache"/> non viene forata dal WallConstructor.
    /// </summary>
    public static void ReconcileDiag(Database db, Editor ed)
    {
        ed.WriteMessage("\n══════════════════════════════════════════════════════");
        ed.WriteMessage("\n  WINDOW_RECONCILE_DIAG — popolazione (DWG) vs cache");
        ed.WriteMessage("\n══════════════════════════════════════════════════════");

        // The cache is rebuilt first, so the comparison is with a fresh scan and not with any
        // earlier in-memory state.
        RebuildCache(db);

        var cachedHandles = new HashSet<ObjectId>();
        foreach (var list in _cache.Values)
            foreach (var e in list)
                cachedHandles.Add(e.Id);

        int totalInDwg  = 0;
        int foundInCache = 0;
        int notInCache   = 0;
        int loadFailed   = 0;
        int unresolvedWall = 0;
        int nonCurveClass = 0;

        using (var tr = db.TransactionManager.StartOpenCloseTransaction())
        {
            var btr = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

            RXClass curveClass = RXObject.GetClass(typeof(Curve));
            foreach (ObjectId id in btr)
            {
                // Unlike RebuildCache, there is no Curve filter here, so non-Curve carriers are
                // counted and tagged [NON-CURVE].
                if (id.IsErased) continue;

                bool has;
                try { has = HasWindowData(id, tr); }
                catch { continue; }
                if (!has) continue;

                totalInDwg++;
                string className = id.ObjectClass.Name;
                bool isCurve = id.ObjectClass.IsDerivedFrom(curveClass);
                bool inCache = cachedHandles.Contains(id);
                WindowModel loaded = Load(tr, id);
                string hostHandle = loaded?.HostWallHandle ?? "(load=null)";

                bool resolved = false;
                if (loaded == null)
                {
                    loadFailed++;
                }
                else
                {
                    ObjectId wallId = HandleToObjectId(db, loaded.HostWallHandle);
                    resolved = !wallId.IsNull && !wallId.IsErased;
                }

                if (!isCurve) nonCurveClass++;
                if (!inCache) notInCache++;
                if (loaded != null && !resolved) unresolvedWall++;

                string tag = "";
                if (!isCurve)        tag += " [NON-CURVE]";
                if (!inCache)        tag += " [NOT-CACHED]";
                if (loaded == null)  tag += " [LOAD-NULL]";
                else if (!resolved)  tag += " [ORPHAN-HOST]";

                ed.WriteMessage(
                    $"\n  [{id.Handle}] {className} host={hostHandle} " +
                    $"cache={(inCache ? "Y" : "N")}{tag}");
            }
            tr.Commit();

            // Every carrier counted here is either in the cache or in notInCache, so the
            // difference is the cached count.
            foundInCache = totalInDwg - notInCache;

            ed.WriteMessage("\n──────────────────────────────────────────────────────");
            ed.WriteMessage($"\n  Aperture nel DWG (scan autoritativo) : {totalInDwg}");
            ed.WriteMessage($"\n  In cache (RebuildCache)              : {foundInCache}");
            ed.WriteMessage($"\n  NON in cache → NON forate            : {notInCache}");
            ed.WriteMessage($"\n    di cui classe non-Curve            : {nonCurveClass}");
            ed.WriteMessage($"\n    di cui Load fallito                : {loadFailed}");
            ed.WriteMessage($"\n  HostWallHandle non risolvibile       : {unresolvedWall}");

            if (notInCache == 0 && unresolvedWall == 0)
                ed.WriteMessage("\n\n  ✓ Invariante I2 OK: O_cache == O_dwg, host tutti risolvibili.");
            else
            {
                if (notInCache > 0)
                    ed.WriteMessage("\n\n  ⚠ Aperture presenti nel DWG ma NON in cache → non verranno forate.");
                if (unresolvedWall > 0)
                    ed.WriteMessage("\n  ⚠ HostWallHandle non risolvibile → drift handle o muro cancellato.");
                ed.WriteMessage("\n    (con RebuildCache hardened, [NON-CURVE]/[NOT-CACHED] dovrebbero sparire; restano da indagare [LOAD-NULL] e [ORPHAN-HOST].)");
            }
            ed.WriteMessage("\n══════════════════════════════════════════════════════\n");
        }
    }

    /// <summary>
    /// Converte una stringa di handle esadecimale in ObjectId
    /// tramite db.GetObjectId.
    ///
    /// Restituisce ObjectId.Null se la stringa è vuota o non è un hex valido
    /// o se il handle non è risolvibile nel db.
    /// </summary>
    public static ObjectId HandleToObjectId(Database db, string handleStr)
    {
        if (string.IsNullOrEmpty(handleStr))
            return ObjectId.Null;

        try
        {
            // The handle string is parsed as hexadecimal; a non-hex string throws and ends up as
            // ObjectId.Null.
            long rawValue = Convert.ToInt64(handleStr, 16);
            var handle = new Handle(rawValue);
            // A handle that does not exist in the database also resolves to ObjectId.Null, and
            // callers check IsNull.
            return db.GetObjectId(false, handle, 0);
        }
        catch (Exception ex)
        {
            BimDiag.Warn(TAG,
                $"HandleToObjectId: handle invalido '{handleStr}' — {ex.Message}");
            return ObjectId.Null;
        }
    }

    /// <summary>
    /// Mappa il sentinel legacy <c>OVERRIDE_NONE = -1</c> (e ogni valore negativo)
    /// a <c>null</c> nullable. Restituisce null se il valore non è parsabile come double
    /// (XRecord corrotto).
    /// </summary>
    private static double? ReadOptionalOverride(object rawValue)
    {
        try
        {
            double v = Convert.ToDouble(rawValue);
            // Any negative value, not only -1, means no override; zero is kept as a real value.
            return v < 0 ? (double?)null : v;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Legge il campo UserFlip (short 70) dell'XRecord. Default false se il
    /// valore non è parsabile.
    /// </summary>
    private static bool ReadUserFlip(object rawValue)
    {
        try
        {
            // Any nonzero value counts as flipped.
            return Convert.ToInt16(rawValue) != 0;
        }
        catch
        {
            return false;
        }
    }
}
