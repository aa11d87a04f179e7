/*
 * Keeps BIM level state in step with AutoCAD's current layer. After Initialize subscribes to
 * SystemVariableChanged, each change of CLAYER reads the new layer name and runs three steps in
 * order: SecondaryLevelManager.SyncToCurrentLayer followed by a regen, IsolateLevel when isolation
 * mode is on, then ApplyDrawOrder. Each step has its own try/catch, so a failure in one does not
 * stop the later steps.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM;

/// <summary>
/// Gestisce <see cref="Autodesk.AutoCAD.ApplicationServices.Core.Application.SystemVariableChanged"/>
/// per la variabile di sistema CLAYER.
///
/// Ogni volta che il layer corrente cambia (sia da UI che da riga di comando AutoCAD),
/// chiama <see cref="SecondaryLevelManager.SyncToCurrentLayer"/>, poi — se la modalità
/// Isola è attiva — <see cref="SecondaryLevelManager.IsolateLevel"/>, poi ApplyDrawOrder.
/// </summary>
public static partial class LayerSyncMonitor
{
    private const int DrawOrderSkipThreshold = 8000;

    private static bool _initialized = false;

    public static void Initialize()
    {
        // The flag makes Initialize and Shutdown idempotent. Subscribing twice would run the
        // handler twice for every change.
        if (_initialized) return;
        Application.SystemVariableChanged += OnSystemVariableChanged;
        _initialized = true;
    }

    public static void Shutdown()
    {
        if (!_initialized) return;
        Application.SystemVariableChanged -= OnSystemVariableChanged;
        _initialized = false;
    }

    // ── Handler ───────────────────────────────────────────────────────────

    private static void OnSystemVariableChanged(object sender, SystemVariableChangedEventArgs e)
    {
        // The event fires for every system variable, so any variable other than CLAYER returns at
        // once.
        if (!e.Name.Equals("CLAYER", StringComparison.OrdinalIgnoreCase))
            return;

        Document doc = Application.DocumentManager.MdiActiveDocument;
        if (doc == null) return;

        Database db = doc.Database;
        if (db == null || db.IsDisposed) return;

        // The name is read from the database through db.Clayer rather than from the event args. A
        // null or empty result stops the handler before any step runs.
        string? newLayerName = ResolveCurrentLayerName(db);
        if (string.IsNullOrEmpty(newLayerName)) return;

        // ── Sync grid F/P/S ───────────────────────────────────────────────
        try
        {
            SecondaryLevelManager.SyncToCurrentLayer(db, newLayerName);
            doc.Editor.Regen();
        }
        catch (Exception ex) { DebugLog("SyncToCurrentLayer", ex); }

        // ── Isolamento (se attivo) ────────────────────────────────────────
        if (SecondaryLevelManager.IsIsolationActive)
        {
            try { SecondaryLevelManager.IsolateLevel(db, newLayerName); }
            catch (Exception ex) { DebugLog("IsolateLevel", ex); }
        }

        // ── Aggiorna ordine di disegno ────────────────────────────────────
        try { ApplyDrawOrder(db, newLayerName); }
        catch (Exception ex) { DebugLog("ApplyDrawOrder", ex); }
    }

    // ── Helpers ───────────────────────────────────────────────────────────

    private static string? ResolveCurrentLayerName(Database db)
    {
        try
        {
            using OpenCloseTransaction ocTr = db.TransactionManager.StartOpenCloseTransaction();
            LayerTableRecord layerRec = (LayerTableRecord)ocTr.GetObject(
                db.Clayer, OpenMode.ForRead, false);
            return layerRec.Name;
        }
        catch { return null; }
    }

    private static HashSet<string> BuildLevelLayerSet(Database db, string primaryLayer)
    {
        // Builds a case-insensitive set of the primary layer plus each primaryLayer+suffix from
        // BimLayerUtils.AllSuffixList that exists in the layer table. On any error it returns what
        // it has collected so far, which always includes the primary layer.
        var result = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { primaryLayer };
        try
        {
            using OpenCloseTransaction ocTr = db.TransactionManager.StartOpenCloseTransaction();
            LayerTable lt = (LayerTable)ocTr.GetObject(db.LayerTableId, OpenMode.ForRead);
            foreach (string suffix in BimLayerUtils.AllSuffixList)
            {
                string candidate = primaryLayer + suffix;
                if (lt.Has(candidate)) result.Add(candidate);
            }
        }
        catch { }
        return result;
    }

    private static void DebugLog(string operation, Exception ex) { }
}
