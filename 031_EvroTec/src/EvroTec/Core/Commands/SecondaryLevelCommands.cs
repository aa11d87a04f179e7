/*
 * Implements four AutoCAD commands that manage a mapping from each primary layer to a secondary
 * layer shown as an underlay, using SecondaryLevelManager for the stored mappings and the active
 * underlay. Each command is a thin instance wrapper around a static Execute_ method that takes the
 * Document, so the logic can also run against a given document. Each Execute_ method returns at
 * once on a null document and calls EnsureLoaded before reading any mapping or active state. Calls
 * that change the drawing run under a document lock, inside a try that prints any exception, and
 * end with a regen on success. The marker "§NONE§" records an explicit "no secondary", which is
 * distinct from having no mapping at all.
 */
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Exception = System.Exception;
using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.Commands
{
    public class SecondaryLevelCommands
    {
        [CommandMethod("LEVEL_SET_SECONDARY")]
        public void LevelSetSecondary()
            => Execute_LevelSetSecondary(Application.DocumentManager.MdiActiveDocument);

        /// <summary>
        /// Shows the current layer and its mapping, prompts for a secondary name and validates it
        /// before locking. It then saves the mapping and, for a real layer, moves the underlay onto
        /// it.
        /// </summary>
        public static void Execute_LevelSetSecondary(Document doc)
        {
            if (doc == null) return;

            Database db = doc.Database;
            Editor ed   = doc.Editor;

            SecondaryLevelManager.EnsureLoaded(db);

            string current     = GetCurrentLayerName(db);
            string? existingSec = SecondaryLevelManager.GetMappedSecondary(current);

            // There are three cases: null means the layer was never mapped, "§NONE§" means it is
            // mapped to no secondary, and anything else is a layer name.
            string existingInfo = existingSec == null
                ? "  (nessuna configurazione)"
                : existingSec == "§NONE§" ? "  NESSUNO"
                : $"  {existingSec}";

            ed.WriteMessage(
                $"\n  Layer primario corrente : {current}\n" +
                $"  Secondario attuale      :{existingInfo}\n" +
                $"  Digita il nome del layer secondario da associare,\n" +
                $"  oppure NESSUNO per rimuovere il secondario.");

            // The marker is never offered as a default, so pressing Enter on a "§NONE§" mapping
            // yields null and cancels instead of saving the marker again.
            string? prefill = existingSec != null && existingSec != "§NONE§"
                ? existingSec : null;

            // Null here means either a cancel or an empty answer with no default. With a default,
            // Enter returns the existing secondary unchanged.
            string? input = PromptLayerName(ed, "  Layer secondario", prefill);
            if (input == null)
            {
                ed.WriteMessage("\n  LEVEL_SET_SECONDARY: operazione annullata.");
                return;
            }

            // The keyword NESSUNO, typed in any letter case, selects the no-secondary marker.
            bool isNone = string.IsNullOrWhiteSpace(input) ||
                          string.Equals(input, "NESSUNO", StringComparison.OrdinalIgnoreCase);

            if (!isNone)
            {
                // A layer cannot be its own secondary. The comparison ignores case, like AutoCAD
                // layer names.
                if (string.Equals(input, current, StringComparison.OrdinalIgnoreCase))
                {
                    ed.WriteMessage(
                        $"\n  LEVEL_SET_SECONDARY: il layer '{input}' è il layer primario " +
                        $"corrente. Scegli un layer diverso.");
                    return;
                }
                // Both checks run before the lock, so a rejected name returns without touching the
                // drawing or the saved mapping.
                if (!LayerExists(db, input))
                {
                    ed.WriteMessage($"\n  LEVEL_SET_SECONDARY: il layer '{input}' non esiste.");
                    return;
                }
            }

            // The lock is held until the method returns, covering the mapping write, the restore,
            // the sync and the regen.
            using var locker = doc.LockDocument();
            try
            {
                // The mapping is written before any display change, so it stays saved even if the
                // restore or the sync below throws.
                string secValue = isNone ? "§NONE§" : input;
                SecondaryLevelManager.SetMapping(db, current, secValue);

                // Se c'era un secondario attivo su un altro layer, ripristinalo prima
                if (SecondaryLevelManager.HasActiveSecondary)
                    SecondaryLevelManager.RestoreActive(db);

                // Only a real secondary is synced to the current layer. In the none case, any
                // underlay restored above simply stays restored.
                if (!isNone)
                {
                    SecondaryLevelManager.SyncToCurrentLayer(db, current);
                    ed.WriteMessage(
                        $"\n  LEVEL_SET_SECONDARY: mapping salvato." +
                        $"\n    {current}  →  {input}  (underlay attivo)" +
                        $"\n    Il secondario si sincronizzerà automaticamente" +
                        $" ad ogni cambio layer.");
                }
                else
                {
                    ed.WriteMessage(
                        $"\n  LEVEL_SET_SECONDARY: '{current}' → NESSUN secondario.\n" +
                        $"    Mapping salvato. Nessun underlay verrà applicato.");
                }

                // Regen makes the colour and lock changes visible. It is skipped when an exception
                // is caught.
                ed.Regen();
            }
            catch (Exception ex)
            {
                ed.WriteMessage($"\n  LEVEL_SET_SECONDARY — errore: {ex.Message}");
            }
        }

        // ── LEVEL_RESTORE_ACTIVE ──────────────────────────────────────────────

        /// <summary>
        /// Ripristina i colori originali del layer con underlay attivo e lo
        /// sblocca, senza cambiare il layer corrente.
        /// </summary>
        [CommandMethod("LEVEL_RESTORE_ACTIVE")]
        public void LevelRestoreActive()
            => Execute_LevelRestoreActive(Application.DocumentManager.MdiActiveDocument);

        /// <summary>
        /// Unlike LEVEL_SET_SECONDARY with NESSUNO, this leaves the stored mapping intact and only
        /// undoes the underlay currently shown.
        /// </summary>
        public static void Execute_LevelRestoreActive(Document doc)
        {
            if (doc == null) return;

            Database db = doc.Database;
            Editor   ed = doc.Editor;

            SecondaryLevelManager.EnsureLoaded(db);

            if (!SecondaryLevelManager.HasActiveSecondary)
            {
                ed.WriteMessage("\n  LEVEL_RESTORE_ACTIVE: nessun underlay visivo attivo.\n" +
                                "    Il mapping configurato viene conservato.");
                return;
            }

            // The name is read before RestoreActive runs, so the message can report it whatever
            // the restore does to the active state. The null-forgiving operator relies on the
            // HasActiveSecondary check above.
            string wasActive = SecondaryLevelManager.ActiveSecondaryLayer!;

            using var locker = doc.LockDocument();
            try
            {
                SecondaryLevelManager.RestoreActive(db);
                ed.WriteMessage(
                    $"\n  LEVEL_RESTORE_ACTIVE: '{wasActive}' → colori ripristinati, " +
                    $"layer sbloccato." +
                    $"\n    Il mapping è conservato: tornerà underlay al prossimo " +
                    $"cambio su quel livello.");
                ed.Regen();
            }
            catch (Exception ex)
            {
                ed.WriteMessage($"\n  LEVEL_RESTORE_ACTIVE — errore: {ex.Message}");
            }
        }

        [CommandMethod("LEVEL_SHOWALL")]
        public void LevelShowAll()
            => Execute_LevelShowAll(Application.DocumentManager.MdiActiveDocument);

        public static void Execute_LevelShowAll(Document doc)
        {
            if (doc == null) return;

            Database db = doc.Database;
            Editor   ed = doc.Editor;

            SecondaryLevelManager.EnsureLoaded(db);

            // Avvisa se c'è un underlay attivo: DisableIsolation lo lascerà
            // visibile (bloccato + colori underlay) come richiesto.
            if (SecondaryLevelManager.HasActiveSecondary)
            {
                ed.WriteMessage(
                    $"\n  Nota: '{SecondaryLevelManager.ActiveSecondaryLayer}' " +
                    $"rimane in modalità underlay (bloccato, colore underlay)." +
                    $"\n    Usa LEVEL_RESTORE_ACTIVE per ripristinarlo.");
            }

            // The note is printed before locking, so it appears even if DisableIsolation then
            // fails.
            using var locker = doc.LockDocument();
            try
            {
                SecondaryLevelManager.DisableIsolation(db);
                ed.WriteMessage("\n  LEVEL_SHOWALL: tutti i layer riattivati.");
                ed.Regen();
            }
            catch (Exception ex)
            {
                ed.WriteMessage($"\n  LEVEL_SHOWALL — errore: {ex.Message}");
            }
        }

        // ── LEVEL_LIST_SECONDARY ──────────────────────────────────────────────

        [CommandMethod("LEVEL_LIST_SECONDARY")]
        public void LevelList()
            => Execute_LevelList(Application.DocumentManager.MdiActiveDocument);

        /// <summary>
        /// Prints a read-only report of the current layer, the active underlay and a table of all
        /// mappings. No lock is taken.
        /// </summary>
        public static void Execute_LevelList(Document doc)
        {
            if (doc == null) return;

            Database db = doc.Database;
            Editor   ed = doc.Editor;

            SecondaryLevelManager.EnsureLoaded(db);

            string current   = GetCurrentLayerName(db);
            var    mappings  = SecondaryLevelManager.AllMappings;

            ed.WriteMessage($"\n  ─── MAPPING LIVELLO SECONDARIO BIM ───────────────────");
            ed.WriteMessage($"\n  Layer corrente (primario): {current}");
            ed.WriteMessage("\n  Underlay visivo attivo   : " +
                (SecondaryLevelManager.HasActiveSecondary
                    ? SecondaryLevelManager.ActiveSecondaryLayer!
                    : "(nessuno)"));
            ed.WriteMessage("\n  ──────────────────────────────────────────────────────");

            // An empty mapping set prints a hint instead of the table.
            if (mappings.Count == 0)
            {
                ed.WriteMessage("\n  Nessun mapping configurato.");
                ed.WriteMessage("\n  Usa LEVEL_SET_SECONDARY per associare un secondario.");
            }
            else
            {
                // Columns are left-aligned and padded to 30, 30 and 12 characters. Longer values
                // are not truncated and push the following columns to the right.
                ed.WriteMessage(
                    $"\n  {"PRIMARIO",-30} {"SECONDARIO",-30} {"STATO",-12}");
                ed.WriteMessage(
                    $"\n  {new string('-', 30)} {new string('-', 30)} {new string('-', 12)}");

                // The first sort key is 0 for the current layer and 1 for all others, with names
                // ordered ignoring case. For example, with current layer "B" and mappings A, B and
                // C, the rows come out as B, A, C.
                foreach (var kv in mappings.OrderBy(kv =>
                    string.Equals(kv.Key, current, StringComparison.OrdinalIgnoreCase) ? 0 : 1)
                    .ThenBy(kv => kv.Key, StringComparer.OrdinalIgnoreCase))
                {
                    string primary   = kv.Key;
                    string secondary = kv.Value == "§NONE§" ? "(nessuno)" : kv.Value;
                    // Both tags can apply to one row, giving "[corrente][attivo]", which is 18
                    // characters and overflows the 12-character column.
                    string state     = "";
                    if (string.Equals(primary, current, StringComparison.OrdinalIgnoreCase))
                        state += "[corrente]";
                    // This compares the mapped secondary, not the primary, with the active
                    // underlay layer, so every primary mapped to that same secondary gets the tag.
                    // A null ActiveSecondaryLayer matches no row.
                    if (string.Equals(kv.Value,
                                      SecondaryLevelManager.ActiveSecondaryLayer,
                                      StringComparison.OrdinalIgnoreCase))
                        state += "[attivo]";

                    ed.WriteMessage($"\n  {primary,-30} {secondary,-30} {state,-12}");
                }
            }

            ed.WriteMessage($"\n  ──────────────────────────────────────────────────────\n");
        }

        // ════════════════════════════════════════════════════════════
        // UTILITY PRIVATE
        // ════════════════════════════════════════════════════════════

        private static string GetCurrentLayerName(Database db)
        {
            // Resolves db.Clayer, which is an object id, to the layer's name through a short
            // read-only transaction.
            using var tr = db.TransactionManager.StartTransaction();
            var ltr  = (LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead);
            string n = ltr.Name;
            tr.Commit();
            return n;
        }

        private static bool LayerExists(Database db, string layerName)
        {
            using var tr  = db.TransactionManager.StartTransaction();
            var       lt  = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            // LayerTable.Has looks names up ignoring case, so "muro" finds a layer named "MURO".
            bool      has = lt.Has(layerName);
            tr.Commit();
            return has;
        }

        /// <summary>
        /// Returns null on a cancel or error, otherwise the trimmed text. An empty answer falls
        /// back to defaultValue, or to null when there is none. For example, with default "SEC-1"
        /// pressing Enter gives "SEC-1", and typing "  X " gives "X".
        /// </summary>
        private static string? PromptLayerName(Editor ed, string prompt, string? defaultValue)
        {
            // The default is shown in angle brackets to signal what Enter will choose. AllowSpaces
            // keeps a space from ending the input, so layer names with spaces can be typed.
            var opts = new PromptStringOptions(
                string.IsNullOrEmpty(defaultValue)
                    ? $"\n{prompt}: "
                    : $"\n{prompt} <{defaultValue}>: ")
            { AllowSpaces = true };

            var res = ed.GetString(opts);
            if (res.Status == PromptStatus.Cancel || res.Status == PromptStatus.Error)
                return null;

            string? val = res.StringResult?.Trim();
            if (string.IsNullOrEmpty(val) && !string.IsNullOrEmpty(defaultValue))
                return defaultValue;

            return string.IsNullOrEmpty(val) ? null : val;
        }
    }
}
