using Exception = System.Exception;
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;
using LevelMgr = EvroTec.Core.BIM.Model.LevelManager;
using EvroTec.Core.BIM.Logic;
using EvroTec.Core.Commands;


namespace EvroTec.Core.BIM.Commands;

/// <summary>
/// =============================================================================
/// LEVEL COMMANDS — EVROTEC KERNEL CORE (FASE B)
/// =============================================================================
///
/// COMANDI:
///
///   LEVEL_SET  — Imposta quota di base e altezza per il layer corrente.
///                Gli elementi BIM futuri ereditano automaticamente.
///                (Il parametro Z base è figlio del Livello!)
///
///   LEVEL_LIST — Mostra tutti i livelli configurati con quote calcolate.
///
///   WALL_OFFSET — Come hosta un muro su una quota diversa dal livello.
///                 Il Top è calcolabile (Z base livello + altezza).
///                 Questo comando modifica il parametro Z base (offset)
///                 senza toccare il profilo 2D.
///
/// GERARCHIA (RIVIT-LIKE):
///
///   Livello = quota di base Z + altezza interpiano
///     └── Muro: [Z Base = quota livello] → [Z Base = quota livello + altezza muro]
///           └── Il "Top" è calcolabile ma è il Muro a comandare
///
/// Per un muro che non segue il livello (es. muro basso su livello):
///   └── Usa WALL_OFFSET per spostare solo il Z base del muro
///       Il livello rimane, il muro si adatta.
/// =============================================================================
/// </summary>
public class LevelCommands
{
    // ─────────────────────────────────────────────────────────────────────────
    //  LEVEL_SET
    //  Imposta quota di base + altezza per il layer corrente.
    // ─────────────────────────────────────────────────────────────────────────

    [CommandMethod("LEVEL_SET")]
    public void LevelSet()
    {
        var doc = Autodesk.AutoCAD.ApplicationServices
                          .Core.Application.DocumentManager.MdiActiveDocument;
        var db  = doc.Database;
        var ed  = doc.Editor;

        EvroTec.Core.BIM.Model.LevelManager.EnsureLoaded(db);

        // Raccogli parametri dal layer corrente
        var p = LevelSetParams.FromCurrentLayer(doc);

        // Mostra livello attuale
        var current = LevelMgr.Get(p.LayerName);
        bool hasExisting = LevelMgr.HasLevel(p.LayerName);

        if (hasExisting)
        {
            ed.WriteMessage(
                $"\n  Layer \"{p.LayerName}\" — livello esistente:" +
                $"  Base={current.BaseElevation:F2}m  Altezza={current.LevelHeight:F2}m" +
                $"  (Top={current.TopElevation:F2}m)");
        }
        else
        {
            ed.WriteMessage($"\n  Layer \"{p.LayerName}\" — nessun livello configurato (usa default)");
        }

        // Quota di base
        var baseOpts = new PromptDoubleOptions(
            $"\nQuota di base Z [{current.BaseElevation:F2}m]")
        {
            AllowNegative = true,
            AllowZero     = true,
            AllowNone     = true,
            DefaultValue  = current.BaseElevation,
            UseDefaultValue = true,
        };
        var baseRes = ed.GetDouble(baseOpts);
        // Enter without a value (None) accepts the shown default; any other non-OK status, such as
        // Cancel, aborts the command before anything is written.
        if (baseRes.Status != PromptStatus.OK && baseRes.Status != PromptStatus.None) return;
        p.BaseElevation = baseRes.Value;

        // Altezza interpiano
        var heightOpts = new PromptDoubleOptions(
            $"\nAltezza interpiano [{current.LevelHeight:F2}m]")
        {
            AllowNegative = false,
            AllowZero     = false,
            AllowNone     = true,
            DefaultValue  = current.LevelHeight,
            UseDefaultValue = true,
        };
        var heightRes = ed.GetDouble(heightOpts);
        if (heightRes.Status != PromptStatus.OK && heightRes.Status != PromptStatus.None) return;
        p.LevelHeight = heightRes.Value;

        // The interactive command always regenerates; programmatic callers of ExecuteLevelSet
        // choose through the flag.
        p.RegenAfterSet = true;  // rigenera geometria dopo cambio

        ExecuteLevelSet(doc, p);
    }

    public static void ExecuteLevelSet(Document doc, LevelSetParams p)
    {
        if (doc is null) throw new ArgumentNullException(nameof(doc));
        if (p is null) throw new ArgumentNullException(nameof(p));

        var db = doc.Database;
        var ed = doc.Editor;
        LevelMgr.EnsureLoaded(db);

        string layerName = ResolveLayerName(db, p.LayerName);
        var current = LevelMgr.Get(layerName);
        // double.MinValue acts as an "unset" marker: a caller that leaves BaseElevation at
        // double.MinValue keeps the stored base, while any other value, including negatives and
        // zero, replaces it.
        double newBase = p.BaseElevation > double.MinValue ? p.BaseElevation : current.BaseElevation;
        // A height that is unset, zero or negative falls back to the stored level height, so a
        // level can never be persisted with a non-positive height through this path.
        double newHeight = p.LevelHeight > double.MinValue && p.LevelHeight > 0
            ? p.LevelHeight
            : current.LevelHeight;

        // Skip se il valore non è cambiato
        double oldH = current.LevelHeight;
        double oldBase = current.BaseElevation;
        // Changes are compared with a 1 mm tolerance (0.001 m): going from 3.000 to 3.0005 counts
        // as unchanged and nothing is persisted or regenerated.
        bool heightChanged = Math.Abs(newHeight - oldH) > 0.001;
        bool baseChanged = Math.Abs(newBase - oldBase) > 0.001;

        // Returning here skips persistence, invalidation, wall remodulation and the 3D regen, even
        // when RegenAfterSet is true.
        if (!heightChanged && !baseChanged)
        {
            ed.WriteMessage($"\n  Layer \"{layerName}\" — livello invariato. Nessuna operazione eseguita.");
            return;
        }

        // The document lock covers persistence, invalidation, remodulation and the nested regen;
        // WithLayer and the *_3D actions take their own locks inside this one.
        using (doc.LockDocument())
        {
            // 1. Persisti nuova quota (scrive anche su DWG)
            LevelMgr.SetAndPersist(db, layerName, newBase, newHeight);

            // 2. Invalida primitive del layer (dirty tracking → regen al prossimo paint)
            int invalidated = LevelDirtyService.InvalidateLevel(db, layerName);
            // Dirty flags are flushed right after invalidation so the DWG records them before the
            // wall remodulation and regen run.
            BimDirtyTracker.FlushToDwg(db);
            if (invalidated > 0)
            {
                ed.WriteMessage($"\n    ↳ {invalidated} primitive invalidate " +
                                 $"(dirty tracking → regen necessario).");
            }

            // 3. Se cambia l'altezza, rimodula i muri del layer che avevano
            //    l'altezza del vecchio livello.
            int remodulated = 0;
            // The old height is captured before SetAndPersist, so walls are matched against the
            // previous level height, not the one just written.
            if (heightChanged)
            {
                // Only walls whose height equals the old level height within 1 mm are rewritten;
                // walls already given their own height keep it. Example: old level 3.00, new 3.20,
                // a wall at 3.00 becomes 3.20, a wall at 2.40 stays 2.40.
                remodulated = RemodulateWalls(doc, layerName, oldH, newHeight);
            }

            // 4. Aggiorna comando corrente
            EvroTec.Core.Commands.WallCurrentStyle.WallHeight = newHeight;

            ed.WriteMessage($"\n\n  ✓ Livello impostato per layer \"{layerName}\":");
            ed.WriteMessage($"\n    Base    = {newBase:F2}m");
            ed.WriteMessage($"\n    Altezza = {newHeight:F2}m");
            ed.WriteMessage($"\n    Top     = {newBase + newHeight:F2}m");
            ed.WriteMessage( "\n    (Persistito nel DWG — sopravvive al salva/riapri)");

            if (remodulated > 0)
            {
                ed.WriteMessage($"\n    ↳ {remodulated} muri rimodulati " +
                                $"(H: {oldH:F2}→{newHeight:F2}m)");
            }

            ed.WriteMessage($"\n    I prossimi WALL_DRAW useranno H={newHeight:F2}m.\n");

            // ── Rigenera geometria 3D dei moduli sul layer ─────────────────
            // Se il flag è attivo, riesegue gli step della timeline del layer
            // per rigenerare i solidi con le nuove quote.
            if (p.RegenAfterSet)
                ExecuteLevelRegen(doc, layerName);
        }
    }

    // ─────────────────────────────────────────────────────────────────────────
    //  LEVEL_REGEN
    //  Rigenera la geometria 3D visibile dei moduli di un layer dopo un
    //  cambio di quota/altezza (LEVEL_SET): i solidi attuali vengono sostituiti
    //  dalle forme aggiornate per riflettere il nuovo Z base e la nuova h.
    // ─────────────────────────────────────────────────────────────────────────

    [CommandMethod("LEVEL_REGEN")]
    public void LevelRegen()
    {
        var doc = Autodesk.AutoCAD.ApplicationServices
                          .Core.Application.DocumentManager.MdiActiveDocument;
        var db  = doc.Database;
        var ed  = doc.Editor;

        EvroTec.Core.BIM.Model.LevelManager.EnsureLoaded(db);

        string layerName = ResolveLayerName(db, null);
        ed.WriteMessage(
            $"\n  LEVEL_REGEN — rigenero tutti i moduli BIM su \"{layerName}\"...");

        ExecuteLevelRegen(doc, layerName);
    }

    /// <summary>
    /// Riesegue, nell'ordine registrato, gli step della timeline del layer.
    /// Gli step senza azione di rigenerazione vengono saltati e riportati.
    /// </summary>
    public static void ExecuteLevelRegen(Document doc, string layerName)
    {
        if (doc is null) throw new ArgumentNullException(nameof(doc));
        // An empty layer name is rejected as well as null, because the timeline lookup is keyed by
        // layer name.
        if (string.IsNullOrEmpty(layerName)) throw new ArgumentNullException(nameof(layerName));

        var db = doc.Database;
        var ed = doc.Editor;

        // ── Timeline: carica TUTTI gli step registrati per questo layer ────
        // Il regen naviga lo storico completo e rifà ogni step con la
        // sorgente persistita. Si safe-skippa gli step non eseguibili
        // (es. ESTIMATE).
        EvroTec.Core.BIM.Model.TimelineManager.EnsureLoaded(db);
        var steps = EvroTec.Core.BIM.Model.TimelineManager.GetTimeline(layerName);
        if (steps == null || steps.Count == 0)
        {
            ed.WriteMessage(
                $"\n  Nessuno step timeline per il layer \"{layerName}\". " +
                "Usa i comandi *_3D singoli per generare i solidi.");
            return;
        }

        // The dispatcher captures layerName, so every replayed step targets this layer whatever
        // CLAYER currently is.
        var dispatch = BuildRegenDispatcher(layerName);

        int done = 0, skipped = 0;
        var unknown = new List<string>();

        ed.WriteMessage($"\n  Timeline \"{layerName}\": {steps.Count} step(s) da rigenerare.");

        // Steps are replayed in recorded order, and every occurrence is executed, so a command
        // recorded twice runs twice.
        foreach (var step in steps)
        {
            // Commands are trimmed and upper-cased before lookup; null or blank commands are
            // skipped silently and are not counted as skipped.
            string cmd = step.Command?.Trim().ToUpperInvariant();
            if (string.IsNullOrEmpty(cmd)) continue;

            if (dispatch.TryGetValue(cmd, out var action))
            {
                ed.WriteMessage($"\n    → {cmd}...");
                // A failing step is reported and counted as skipped, and the loop goes on, so one
                // broken step does not stop the rest of the timeline.
                try
                {
                    action(doc);
                    done++;
                }
                catch (Exception ex)
                {
                    ed.WriteMessage($"\n    ✗ {cmd} — errore: {ex.Message}");
                    skipped++;
                }
            }
            else
            {
                // Comando storico non più supportato (es. ESTIMATE) → safe-skip.
                if (!unknown.Contains(cmd)) unknown.Add(cmd);
                skipped++;
            }
        }

        ed.WriteMessage(
            $"\n\n  ✓ LEVEL_REGEN completato su \"{layerName}\":");
        ed.WriteMessage(
            $"\n    Rigenerati: {done}   Saltati: {skipped}");
        if (unknown.Count > 0)
            ed.WriteMessage("\n    Step sconosciuti (non fatali): " +
                            string.Join(", ", unknown));
        ed.WriteMessage("\n");
    }

    /// <summary>
    /// Tabella "comando timeline" -> azione di rigenerazione.
    /// Il regen rifà ogni step leggendo la sorgente persistita sul layer.
    /// I comandi privi di un'azione in tabella vengono safe-skippati.
    /// </summary>
    private static Dictionary<string, Action<Document>> BuildRegenDispatcher(string layerName)
    {
        // Keys are matched case-insensitively, although the loop already upper-cases the command.
        return new Dictionary<string, Action<Document>>(StringComparer.OrdinalIgnoreCase)
        {
            // Murature (rigenerabili via entità BIM)
            ["WALL_3D"] = doc => EvroTec.Core.BIM.Commands.Wall3DCommand.ExecuteWall3D(
                doc, new WallParams { SourceLayer = layerName }),

            // Pavimenti / solai
            ["FLOOR_3D"]   = doc => WithLayer(doc, layerName,
                d => EvroTec.Core.BIM.Commands.FloorCommands.ExecuteFloor3D(d)),

            // Soffitti
            ["CEILING_3D"] = doc => WithLayer(doc, layerName,
                d => EvroTec.Core.BIM.Commands.CeilingCommands.ExecuteCeiling3D(d)),

            // Scale
            ["STAIR_3D"]   = doc => WithLayer(doc, layerName,
                d => EvroTec.Core.BIM.Commands.StairCommands.ExecuteStairL3D(d)),
            ["LANDING_3D"] = doc => WithLayer(doc, layerName,
                d => EvroTec.Core.BIM.Commands.StairCommands.ExecuteLanding3D(d)),

            // Rampe
            ["RAMP_REGEN"] = doc => WithLayer(doc, layerName,
                d => EvroTec.Core.BIM.Commands.RampCommands.ExecuteRampRegen(d)),
        };
    }

    /// <summary>
    /// Esegue un'azione con CLAYER impostato sul layer target.
    /// I comandi *_3D preservano la sorgente persistita; il wrapper serve solo
    /// a selezionare il layer destinazione nelle pipeline che usano Clayer.
    /// </summary>
    private static void WithLayer(Document doc, string layerName, Action<Document> action)
    {
        var db = doc.Database;

        // Cerca il layer — se assente, eccezione
        ObjectId layerId;
        // An open-close transaction is enough for a read-only lookup of the layer id.
        using (var tx = db.TransactionManager.StartOpenCloseTransaction())
        {
            var lt = (LayerTable)tx.GetObject(db.LayerTableId, OpenMode.ForRead);
            // A step whose layer no longer exists throws here; ExecuteLevelRegen catches the
            // exception and counts that step as skipped.
            if (!lt.Has(layerName))
            {
                throw new InvalidOperationException(
                    $"WithLayer: layer \"{layerName}\" non trovato nel DWG.");
            }
            layerId = lt[layerName];
        }

        // Se il layer è già quello corrente, esegui direttamente
        if (layerId == db.Clayer)
        {
            action(doc);
            return;
        }

        // Altrimenti: imposta CLAYER, esegui, ripristina
        ObjectId oldLayer = db.Clayer;
        using (doc.LockDocument())
        {
            using (var tx = db.TransactionManager.StartTransaction())
            {
                db.Clayer = layerId;
                tx.Commit();
            }
            // The finally block restores the previous CLAYER even when the action throws, so a
            // failed regen step never leaves the user on another layer.
            try
            {
                action(doc);
            }
            finally
            {
                using (var tx = db.TransactionManager.StartTransaction())
                {
                    db.Clayer = oldLayer;
                    tx.Commit();
                }
            }
        }
    }

    // ─────────────────────────────────────────────────────────────────────────
    //  LEVEL_LIST
    // ─────────────────────────────────────────────────────────────────────────

    [CommandMethod("LEVEL_LIST")]
    public void LevelList()
    {
        var doc = Autodesk.AutoCAD.ApplicationServices
                          .Core.Application.DocumentManager.MdiActiveDocument;
        var db  = doc.Database;
        var ed  = doc.Editor;

        EvroTec.Core.BIM.Model.LevelManager.EnsureLoaded(db);

        ed.WriteMessage("\n═══════════════════════════════════════════");
        ed.WriteMessage("\n  LEVEL_LIST — Livelli BIM per layer");
        ed.WriteMessage("\n═══════════════════════════════════════════");

        var all = EvroTec.Core.BIM.Model.LevelManager.All;
        // With no stored levels, the defaults that LevelManager.Get falls back to are shown
        // instead of an empty table.
        if (all.Count == 0)
        {
            ed.WriteMessage("\n  Nessun livello configurato.");
            ed.WriteMessage(
                $"\n  Default: Base={EvroTec.Core.BIM.Model.LevelManager.DefaultBaseElevation:F2}m" +
                $"  Altezza={EvroTec.Core.BIM.Model.LevelManager.DefaultLevelHeight:F2}m");
            ed.WriteMessage("\n  Usa LEVEL_SET per configurare il layer corrente.\n");
            return;
        }

        // Column widths (-24 for the name, 8 for numbers) match the row format below, where 7
        // digits plus the "m" suffix fill 8 characters.
        ed.WriteMessage($"\n  {"Layer",-24} {"Base",8} {"Altezza",8} {"Top",8}");
        ed.WriteMessage($"\n  {"─────────────────────────",-24} " +
                        $"{"────────",8} {"────────",8} {"────────",8}");

        foreach (var kvp in all)
        {
            var lv = kvp.Value;
            ed.WriteMessage(
                $"\n  {kvp.Key,-24} {lv.BaseElevation,7:F2}m {lv.LevelHeight,7:F2}m " +
                $"{lv.TopElevation,7:F2}m");
        }

        ed.WriteMessage("\n═══════════════════════════════════════════\n");
    }

    // ─────────────────────────────────────────────────────────────────────────
    //  WALL_OFFSET — sposta il muro su quota diversa dal livello
    // ─────────────────────────────────────────────────────────────────────────

    [CommandMethod("WALL_OFFSET")]
    public void WallOffset()
    {
        var doc = Autodesk.AutoCAD.ApplicationServices
                          .Core.Application.DocumentManager.MdiActiveDocument;
        var db  = doc.Database;
        var ed  = doc.Editor;

        EvroTec.Core.BIM.Model.LevelManager.EnsureLoaded(db);

        var sel = ed.GetEntity("\nSeleziona muro per offset verticale: ");
        if (sel.Status != PromptStatus.OK) return;

        using (doc.LockDocument())
        {
            using (var tx = db.TransactionManager.StartTransaction())
            {
                // Entities without BIM wall data are rejected before loading, and the transaction
                // is aborted so nothing is written.
                if (!EvroTec.Core.BIM.Data.WallRepository.HasBimData(sel.ObjectId, tx))
                {
                    ed.WriteMessage("\n  L'entità selezionata non è un muro BIM.");
                    tx.Abort();
                    return;
                }

                var model = EvroTec.Core.BIM.Data.WallRepository.Load(tx, sel.ObjectId);
                // A load that returns null aborts quietly with no message.
                if (model == null) { tx.Abort(); return; }

                var ent = (Entity)tx.GetObject(sel.ObjectId, OpenMode.ForRead);
                var lv  = EvroTec.Core.BIM.Model.LevelManager.Get(ent.Layer);

                ed.WriteMessage(
                    $"\n  Layer \"{ent.Layer}\" → Base livello = {lv.BaseElevation:F2}m" +
                    $"  Altezza livello = {lv.LevelHeight:F2}m");
                ed.WriteMessage(
                    $"\n  Muro attuale: offset Z = {model.Params.BaseHeight:F2}m" +
                    $"  Altezza = {model.Params.WallHeight:F2}m");

                // Chiedi quota di sotto del muro rispetto al piano
                var offsetOpts = new PromptDoubleOptions(
                    $"\nOffset Z dal livello [{model.Params.BaseHeight:F2}m]")
                {
                    AllowNegative = true,
                    AllowZero     = true,
                    AllowNone     = true,
                    DefaultValue  = model.Params.BaseHeight,
                    UseDefaultValue = true,
                };
                var offRes = ed.GetDouble(offsetOpts);
                if (offRes.Status != PromptStatus.OK && offRes.Status != PromptStatus.None)
                { tx.Abort(); return; }

                // BaseHeight is an offset from the level base, not an absolute Z. Example: level
                // base 3.00 and offset -0.50 give an effective base of 2.50.
                model.Params.BaseHeight = offRes.Value;

                // Altezza muro
                var hOpts = new PromptDoubleOptions(
                    $"\nAltezza muro [{model.Params.WallHeight:F2}m]")
                {
                    AllowNegative = false,
                    AllowZero     = false,
                    AllowNone     = true,
                    DefaultValue  = model.Params.WallHeight,
                    UseDefaultValue = true,
                };
                var hRes = ed.GetDouble(hOpts);
                // Cancelling the height prompt aborts the transaction, so an offset already
                // entered at the first prompt is discarded as well.
                if (hRes.Status != PromptStatus.OK && hRes.Status != PromptStatus.None)
                { tx.Abort(); return; }

                model.Params.WallHeight = hRes.Value;

                EvroTec.Core.BIM.Data.WallRepository.Save(tx, sel.ObjectId, model);
                // The overrule cache is updated inside the transaction, before Commit, so the
                // cache holds the new values even if the commit then fails.
                Core.Graphics.BimOverrule.UpdateCache(sel.ObjectId, model);

                // The effective range is level base plus offset up to that plus the wall height.
                // Example: 3.00 + 0.20 with height 2.70 gives 3.20 → 5.90.
                double absBase = lv.BaseElevation + model.Params.BaseHeight;
                ed.WriteMessage($"\n\n  ✓ Muro [{sel.ObjectId.Handle}] aggiornato:");
                ed.WriteMessage($"\n    Offset Z   = {model.Params.BaseHeight:F2}m");
                ed.WriteMessage($"\n    Altezza    = {model.Params.WallHeight:F2}m");
                ed.WriteMessage($"\n    Z effettiva: {absBase:F2}m → {absBase + model.Params.WallHeight:F2}m\n");

                tx.Commit();
            }
        }
    }

    // ─────────────────────────────────────────────────────────────────────────
    //  WALL_SET_HEIGHT — imposta altezza per tutti i muri del layer corrente
    // ─────────────────────────────────────────────────────────────────────────

    [CommandMethod("WALL_SET_HEIGHT")]
    public void WallSetHeight()
    {
        var doc = Autodesk.AutoCAD.ApplicationServices
                          .Core.Application.DocumentManager.MdiActiveDocument;
        var db  = doc.Database;
        var ed  = doc.Editor;

        EvroTec.Core.BIM.Model.LevelManager.EnsureLoaded(db);

        string layerName = ResolveLayerName(db, null);
        var level = EvroTec.Core.BIM.Model.LevelManager.Get(layerName);

        // Conta muri sul layer
        int count = 0;
        double currentH = 0;
        using (var tx = db.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tx.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
            foreach (ObjectId id in ms)
            {
                if (!EvroTec.Core.BIM.Data.WallRepository.HasBimData(id, tx)) continue;
                var ent = tx.GetObject(id, OpenMode.ForRead) as Entity;
                if (ent == null || !ent.Layer.Equals(layerName,
                        StringComparison.OrdinalIgnoreCase)) continue;
                count++;
                // The reported current height comes from the first wall on the layer that has a
                // non-zero height; walls with other heights are not reflected in it.
                if (currentH == 0)
                {
                    var m = EvroTec.Core.BIM.Data.WallRepository.Load(tx, id);
                    if (m != null) currentH = m.Params.WallHeight;
                }
            }
            // This first pass only reads data; it is committed just to close the transaction
            // cleanly.
            tx.Commit();
        }

        if (count == 0)
        {
            ed.WriteMessage($"\n  Nessun muro BIM trovato su layer \"{layerName}\".");
            return;
        }

        ed.WriteMessage(
            $"\n  Layer \"{layerName}\" — {count} muri, " +
            $"altezza attuale: {currentH:F2}m, " +
            $"base livello: {level.BaseElevation:F2}m");

        var hOpts = new PromptDoubleOptions($"\nNuova altezza muri [{currentH:F2}m]")
        {
            AllowNegative = false,
            AllowZero     = false,
            AllowNone     = true,
            DefaultValue  = currentH,
            UseDefaultValue = true,
        };
        var hRes = ed.GetDouble(hOpts);
        if (hRes.Status != PromptStatus.OK && hRes.Status != PromptStatus.None) return;

        double newH = hRes.Value;
        // The new value is compared with the first wall's height only, so other walls that differ
        // are still left unchanged when it matches.
        if (Math.Abs(newH - currentH) < 0.001)
        {
            ed.WriteMessage("\n  Altezza invariata.");
            return;
        }

        // Aggiorna TUTTI i muri del layer
        int updated = 0;
        using (doc.LockDocument())
        {
            using (var tx = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tx.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                foreach (ObjectId id in ms)
                {
                    if (!EvroTec.Core.BIM.Data.WallRepository.HasBimData(id, tx)) continue;
                    var ent = tx.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent == null || !ent.Layer.Equals(layerName,
                            StringComparison.OrdinalIgnoreCase)) continue;

                    var model = EvroTec.Core.BIM.Data.WallRepository.Load(tx, id);
                    if (model == null) continue;
                    // Every BIM wall on the layer is set to the new height, unlike
                    // RemodulateWalls, which touches only walls that matched the old level height.
                    model.Params.WallHeight = newH;
                    EvroTec.Core.BIM.Data.WallRepository.Save(tx, id, model);
                    Core.Graphics.BimOverrule.UpdateCache(id, model);
                    updated++;
                }
                tx.Commit();
            }
        }

        ed.WriteMessage($"\n\n  ✓ {updated} muri aggiornati a H={newH:F2}m");
        // Only stored parameters and the overrule cache change here; the 3D solids are not rebuilt
        // by this command.
        ed.WriteMessage( "\n    Rigenera con WALL_3D o BIM_3D per applicare.\n");
    }

    // ─────────────────────────────────────────────────────────────────────────
    //  LEVEL_ISOLATE / LEVEL_SHOW_ALL
    //  Filtra la vista mostrando solo il layer/livello corrente.
    //  Gli altri layer diventano temporaneamente invisibili (click-only).
    // ─────────────────────────────────────────────────────────────────────────

    [CommandMethod("LEVEL_ISOLATE")]
    public void LevelIsolate()
        => ExecuteIsolateLevel(
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument);

    public static void ExecuteIsolateLevel(Document doc)
    {
        if (doc is null) throw new ArgumentNullException(nameof(doc));

        var db = doc.Database;
        var ed = doc.Editor;

        EvroTec.Core.BIM.Model.SecondaryLevelManager.EnsureLoaded(db);

        // Usa il layer corrente come focus
        string focusLayer = ResolveLayerName(db, null);
        // The previous state is read before enabling isolation, so the message can tell a re-focus
        // apart from a first activation.
        bool wasIsolating = EvroTec.Core.BIM.Model.SecondaryLevelManager.IsIsolationActive;

        using (doc.LockDocument())
        {
            // Attiva (o aggiorna) l'isolamento
            EvroTec.Core.BIM.Model.SecondaryLevelManager.EnableIsolation(db, focusLayer);
            // The draw order is applied under the same lock right after isolation, keeping the
            // focus layer consistent between the two.
            LayerSyncMonitor.ApplyDrawOrder(db, focusLayer);
        }

        if (wasIsolating)
            ed.WriteMessage(
                $"\n  LEVEL_ISOLATE — layer \"{focusLayer}\" re-isolato.\n");
        else
            ed.WriteMessage(
                $"\n  LEVEL_ISOLATE attivo — layer corrente: \"{focusLayer}\"." +
                $"\n  Cambio CLAYER aggiorna l'isolamento automaticamente." +
                $"\n  Usa LEVEL_SHOW_ALL per disattivare.\n");
    }

    [CommandMethod("LEVEL_SHOW_ALL")]
    public void LevelShowAll()
        => ExecuteShowAll(
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument);

    public static void ExecuteShowAll(Document doc)
    {
        if (doc is null) throw new ArgumentNullException(nameof(doc));

        var db = doc.Database;
        var ed = doc.Editor;

        EvroTec.Core.BIM.Model.SecondaryLevelManager.EnsureLoaded(db);

        using (doc.LockDocument())
        {
            EvroTec.Core.BIM.Model.SecondaryLevelManager.DisableIsolation(db);
        }

        ed.WriteMessage(
            "\n  LEVEL_SHOW_ALL — modalità isolation disattivata." +
            "\n  Tutti i layer BIM sono nuovamente visibili.\n");
    }

    // ── Helpers ───────────────────────────────────────────────────────────

    /// <summary>
    /// Risolve il nome del layer: se hint == null usa il layer corrente.
    /// </summary>
    private static string ResolveLayerName(Database db, string? hint)
    {
        // Whitespace-only hints are treated like null and resolve to the current layer.
        if (!string.IsNullOrWhiteSpace(hint)) return hint;
        using var tx = db.TransactionManager.StartOpenCloseTransaction();
        var layer = (LayerTableRecord)tx.GetObject(db.Clayer, OpenMode.ForRead);
        return layer.Name;
    }

    /// <summary>
    /// Aggiorna l'altezza dei muri del layer dato che avevano la vecchia altezza livello.
    /// </summary>
    private static int RemodulateWalls(
        Document doc, string layerName, double oldLevelH, double newLevelH)
    {
        var db = doc.Database;
        int count = 0;

        // RemodulateWalls opens its own transaction and assumes the caller already holds the
        // document lock, as ExecuteLevelSet does.
        using (var tx = db.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tx.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

            foreach (ObjectId id in ms)
            {
                if (!EvroTec.Core.BIM.Data.WallRepository.HasBimData(id, tx)) continue;
                var ent = tx.GetObject(id, OpenMode.ForRead) as Entity;
                // Layer names are compared case-insensitively, matching AutoCAD layer naming.
                if (ent == null || !ent.Layer.Equals(layerName,
                        StringComparison.OrdinalIgnoreCase)) continue;

                var model = EvroTec.Core.BIM.Data.WallRepository.Load(tx, id);
                if (model == null) continue;
                if (Math.Abs(model.Params.WallHeight - oldLevelH) < 0.001)
                {
                    model.Params.WallHeight = newLevelH;
                    EvroTec.Core.BIM.Data.WallRepository.Save(tx, id, model);
                    Core.Graphics.BimOverrule.UpdateCache(id, model);
                    count++;
                }
            }

            tx.Commit();
        }

        return count;
    }

}
