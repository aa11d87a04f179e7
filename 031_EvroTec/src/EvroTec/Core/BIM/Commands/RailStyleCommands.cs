/*
 * Defines the AutoCAD commands that load, define, list and purge railing section styles, with each
 * CommandMethod wrapper passing the active document to a static Execute_ method that can also be
 * called directly. Style storage is delegated to SectionStyleRepository; these methods handle
 * prompts, document locking, transactions and messages. Loading collects the names of the styles
 * it wrote from the repository's log and flags every railing Xrecord under MelteRex_BIM_Data that
 * uses one of them. Purging first gathers the style names that railing Xrecords reference, in a
 * separate read transaction, and then asks the repository to remove the other styles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Comandi per la gestione del catalogo profili sezione ringhiere.
    ///
    /// <para><b>RAIL_STYLE_LOAD</b>: carica un file .evrotec nel DWG</para>
    /// <para><b>RAIL_STYLE_DEFINE</b>: definisce uno stile da una polilinea selezionata</para>
    /// <para><b>RAIL_STYLE_LIST</b>: elenca gli stili nel DWG corrente</para>
    /// <para><b>RAIL_STYLE_PURGE</b>: rimuove stili non referenziati dalle ringhiere nel DWG</para>
    /// </summary>
    public class RailStyleCommands
    {
        // ── RAIL_STYLE_LOAD ───────────────────────────────────────────────────────

        [CommandMethod("RAIL_STYLE_LOAD")]
        public void RailStyleLoad()
        {
            // Takes the active document, which can be null when no drawing is open; the Execute_
            // method then returns without any message.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Execute_StyleLoad(doc);
        }

        public static void Execute_StyleLoad(Document doc)
        {
            if (doc == null) return;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            // Dialog selezione file .evrotec
            OpenFileDialog dlg = new OpenFileDialog(
                title:      "Carica stili sezione EvroTec",
                defaultName:string.Empty,
                 extension  :"evrotec",
                 dialogName :"EvroTec_StyleLoad",
                 flags      :OpenFileDialog.OpenFileDialogFlags.DefaultIsFolder);

            // Cancelling the dialog returns before the document is locked or any transaction
            // starts.
            if (dlg.ShowDialog() != global::System.Windows.Forms.DialogResult.OK)
            { ed.WriteMessage("\n  RAIL_STYLE_LOAD annullato."); return; }

            string filePath = dlg.Filename;
            // The selected path is checked again because the dialog's filename is not guaranteed
            // to point to an existing file.
            if (!File.Exists(filePath))
            { ed.WriteMessage($"\n  ERR: file non trovato: '{filePath}'"); return; }

            ed.WriteMessage($"\n  Caricamento stili da: {filePath}");

            List<string> log = new List<string>();
            // loaded is assigned only inside the try block, but the catch returns, so it is always
            // set before the summary below.
            int loaded, errors;
            // The load and the regen marking share this lock and transaction, so the single Commit
            // writes both; an exception skips Commit, and disposing the transaction discards
            // everything.
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    loaded = SectionStyleRepository.LoadFromFile(db, filePath, tr, log);

                    // Se sono stati caricati/sovrascritti stili, marca le ringhiere
                    // correlate come NEEDS_REGEN per la rigenerazione on-demand.
                    if (loaded > 0)
                    {
                        // Style names are recovered by parsing the log text, case-insensitively.
                        // For "  OK  [ROUND_40] tubo", start is the index just after '[' and end
                        // is the index of ']', so Substring yields "ROUND_40". Lines without a
                        // leading OK, such as errors, are ignored.
                        HashSet<string> stylenames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                        foreach (string entry in log)
                        {
                            // Formato: "  OK  [NOME] descrizione..."
                            if (entry.TrimStart().StartsWith("OK") && entry.Contains("["))
                            {
                                int start = entry.IndexOf('[') + 1;
                                int end   = entry.IndexOf(']');
                                // Only the first bracket pair is read, and an empty pair like "[]"
                                // gives end == start, so nothing is added.
                                if (end > start) stylenames.Add(entry.Substring(start, end - start));
                            }
                        }
                        MarkNeedsRegenForStyles(db, tr, stylenames, ed);
                    }

                    // Reached only if both the load and the marking step finish without throwing.
                    tr.Commit();
                }
                catch (global::System.Exception ex)
                {
                    // On failure the log is not printed and no summary is shown.
                    ed.WriteMessage($"\n  ERR: {ex.Message}");
                    return;
                }
            }

            foreach (string entry in log)
                ed.WriteMessage($"\n{entry}");

            // Every log line that is not a successful load is counted as an error. For example, 5
            // log lines with 3 loaded prints ", 2 errori.", and 0 errors ends with a plain ".".
            errors = log.Count - loaded;
            ed.WriteMessage($"\n  Completato: {loaded} stili caricati{(errors > 0 ? $", {errors} errori." : ".")}");
        }

        // ── RAIL_STYLE_DEFINE ─────────────────────────────────────────────────────

        [CommandMethod("RAIL_STYLE_DEFINE")]
        public void RailStyleDefine()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Execute_StyleDefine(doc);
        }

        /// <summary>
        /// Prompts for the name, then the description, then the polyline, all before locking;
        /// cancelling the name or the entity prompt returns silently.
        /// </summary>
        public static void Execute_StyleDefine(Document doc)
        {
            if (doc == null) return;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            // Chiedi nome stile
            PromptStringOptions psoName = new PromptStringOptions("\n  Nome stile (es. ROUND_40): ")
            { AllowSpaces = false };
            PromptResult prName = ed.GetString(psoName);
            if (prName.Status != PromptStatus.OK) return;

            // Names are trimmed and upper-cased, so "round_40" is stored as "ROUND_40". The
            // existence check and repository calls then see a single canonical form.
            string name = prName.StringResult.Trim().ToUpperInvariant();
            if (string.IsNullOrEmpty(name)) { ed.WriteMessage("\n  ERR: nome stile non valido."); return; }

            // Chiedi descrizione (opzionale)
            PromptStringOptions psoDesc = new PromptStringOptions("\n  Descrizione (Invio per saltare): ")
            { AllowSpaces = true, DefaultValue = string.Empty };
            PromptResult prDesc = ed.GetString(psoDesc);
            // Any non-OK result, including cancel, leaves the description empty and does not stop
            // the command.
            string description = prDesc.Status == PromptStatus.OK ? prDesc.StringResult.Trim() : string.Empty;

            // Seleziona polilinea
            PromptEntityOptions peo = new PromptEntityOptions("\n  Seleziona polilinea del profilo: ");
            peo.SetRejectMessage("\n  Selezionare una Polyline.");
            // exactMatch limits the pick to the Polyline class itself and rejects derived types.
            peo.AddAllowedClass(typeof(Polyline), exactMatch: true);
            PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;

            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Verifica se lo stile esiste già
                if (SectionStyleRepository.Exists(db, name, tr))
                {
                    // Overwriting an existing style needs an explicit "Sì"; cancel or "No" returns
                    // inside the using block without committing.
                    PromptKeywordOptions pko = new PromptKeywordOptions(
                        $"\n  Stile '{name}' già esistente. Sovrascrivere?") { AllowNone = false };
                    pko.Keywords.Add("Sì");
                    pko.Keywords.Add("No");
                    PromptResult prOw = ed.GetKeywords(pko);
                    if (prOw.Status != PromptStatus.OK || prOw.StringResult == "No")
                    { ed.WriteMessage("\n  Operazione annullata."); return; }
                }

                // The picked entity is reopened read-only inside this transaction so the
                // repository reads its geometry under the same transaction it writes with.
                Polyline? poly = tr.GetObject(per.ObjectId, OpenMode.ForRead) as Polyline;
                if (poly == null) { ed.WriteMessage("\n  ERR: entità non valida."); return; }

                try
                {
                    // If DefineFromPolyline throws, Commit is skipped, the error is printed and
                    // the transaction is discarded on disposal.
                    SectionProfile profile = SectionStyleRepository.DefineFromPolyline(
                        db, name, description, poly, tr);
                    tr.Commit();
                    ed.WriteMessage($"\n  Stile '{profile.Name}' definito: {profile}");
                }
                catch (global::System.Exception ex)
                {
                    ed.WriteMessage($"\n  ERR: {ex.Message}");
                }
            }
        }

        // ── RAIL_STYLE_LIST ───────────────────────────────────────────────────────

        [CommandMethod("RAIL_STYLE_LIST")]
        public void RailStyleList()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Execute_StyleList(doc);
        }

        public static void Execute_StyleList(Document doc)
        {
            if (doc == null) return;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            // The list is read-only, so there is no document lock and no Commit; disposal simply
            // ends the transaction.
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var profiles = SectionStyleRepository.GetAllProfiles(db, tr);

                if (profiles.Count == 0)
                {
                    ed.WriteMessage("\n  Nessuno stile sezione nel DWG corrente.\n  Usa RAIL_STYLE_LOAD per caricare un file .evrotec.");
                    return;
                }

                ed.WriteMessage($"\n  ── Section Style DB ({profiles.Count} stili) ──");
                foreach (SectionProfile p in profiles)
                {
                    // Circles show the radius with one decimal, for example 20 becomes "r=20.0mm".
                    // Polylines show the vertex count plus optional tags for arcs and parametric
                    // height.
                    string sizeInfo = p.Type == SectionProfileType.Circle
                        ? $"Circle  r={p.Radius:F1}mm"
                        : $"Polyline v={p.Vertices.Count}" + (p.HasArcs ? " [archi]" : "") + (p.IsParametricHeight ? " [H param]" : "");
                    string srcTag = p.Source == SectionProfileSource.File ? "[file]" : "[inline]";
                    // Fixed-width left-aligned fields (24, 10 and 30 characters) keep the columns
                    // aligned across rows.
                    ed.WriteMessage($"\n  {p.Name,-24} {srcTag,-10} {sizeInfo,-30} — {p.Description}");
                }
                ed.WriteMessage("\n  ──────────────────────────────────────────────");
            }
        }

        // ── RAIL_STYLE_PURGE ──────────────────────────────────────────────────────

        [CommandMethod("RAIL_STYLE_PURGE")]
        public void RailStylePurge()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Execute_StylePurge(doc);
        }

        /// <summary>
        /// Referenced names are gathered before the lock and write transaction; if gathering
        /// throws, the purge is abandoned and nothing is removed.
        /// </summary>
        public static void Execute_StylePurge(Document doc)
        {
            if (doc == null) return;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            // Raccogli tutti i nomi di stile referenziati dalle ringhiere nel DWG
            HashSet<string> referenced;
            try
            {
                referenced = CollectReferencedStyleNames(db);
            }
            catch (global::System.Exception ex)
            {
                ed.WriteMessage($"\n  ERR: {ex.Message}");
                return;
            }
            ed.WriteMessage($"\n  Stili referenziati: {referenced.Count}. " +
                            $"Procedo con il purge...");

            int removed;
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Exceptions from Purge are not caught here and propagate out of the command.
                removed = SectionStyleRepository.Purge(db, tr, referenced);
                tr.Commit();
            }

            ed.WriteMessage(removed > 0
                ? $"\n  Rimossi {removed} stili non referenziati."
                : "\n  Nessuno stile da rimuovere.");
        }

        // ── Helpers ───────────────────────────────────────────────────────────────

        /// <summary>
        /// Scansiona i Xrecord in MelteRex_BIM_Data (BIM_RINGHIERA_*) e raccoglie
        /// come nomi stile referenziati i valori stringa non prefissati da "BIM_".
        /// </summary>
        private static HashSet<string> CollectReferencedStyleNames(Database db)
        {
            // Uses its own transaction, which is never committed because it only reads.
            HashSet<string> result = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // A missing named objects dictionary or BIM root returns an empty set instead
                    // of throwing.
                    if (!(tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) is DBDictionary nod))
                        return result;

                    const string BIM_ROOT = "MelteRex_BIM_Data";
                    if (!nod.Contains(BIM_ROOT)) return result;
                    if (!(tr.GetObject(nod.GetAt(BIM_ROOT), OpenMode.ForRead) is DBDictionary bimRoot))
                        return result;

                    foreach (DBDictionaryEntry entry in bimRoot)
                    {
                        // Only railing entries are scanned, matched by key prefix regardless of
                        // case.
                        if (!entry.Key.StartsWith("BIM_RINGHIERA_", StringComparison.OrdinalIgnoreCase))
                            continue;
                        if (!(tr.GetObject(entry.Value, OpenMode.ForRead) is Xrecord xr)) continue;
                        if (xr.Data == null) continue;

                        var en = xr.Data.GetEnumerator();
                        while (en.MoveNext())
                        {
                            var tv = en.Current;
                            // Only DXF group code 1 (text string) values are considered as style
                            // names.
                            if (tv.TypeCode != 1) continue;
                            string val = tv.Value as string ?? string.Empty;
                            // Text values beginning with "BIM_" are skipped, and this check is
                            // case-sensitive. The rest are upper-cased, so "round_40" and
                            // "ROUND_40" count once.
                            if (val.Length > 0 && !val.StartsWith("BIM_"))
                                result.Add(val.ToUpperInvariant());
                        }
                    }
                }
            }
            catch { throw; }
            return result;
        }

        /// <summary>
        /// Dopo un RAIL_STYLE_LOAD riuscito, scorre i BIM_RINGHIERA_* Xrecord
        /// e aggiorna lo stato di generazione a NEEDS_REGEN per le ringhiere
        /// che usano almeno uno degli stili appena caricati.
        /// </summary>
        private static void MarkNeedsRegenForStyles(Database db, Transaction tr, ISet<string> styleNames, Editor ed)
        {
            // Works inside the caller's transaction, so its updates are committed or discarded
            // together with the loaded styles.
            if (styleNames == null || styleNames.Count == 0) return;

            // Any exception in this block is swallowed, so the caller still commits the load,
            // together with any railings marked before the failure.
            try
            {
                if (!(tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) is DBDictionary nod))
                    return;

                const string BIM_ROOT = "MelteRex_BIM_Data";
                if (!nod.Contains(BIM_ROOT)) return;
                if (!(tr.GetObject(nod.GetAt(BIM_ROOT), OpenMode.ForRead) is DBDictionary bimRoot))
                    return;

                int marked = 0;
                foreach (DBDictionaryEntry entry in bimRoot)
                {
                    if (!entry.Key.StartsWith("BIM_RINGHIERA_", StringComparison.OrdinalIgnoreCase))
                        continue;
                    // Entries whose Xrecord cannot be read as railing data are skipped rather than
                    // treated as errors.
                    if (!RailTagCommand.TryReadXRecord(db, tr, entry.Key, out RailXRecordData data))
                        continue;

                    // A railing matches if either its handrail or its post style is in the set;
                    // the caller's set ignores case.
                    bool usesStyle = styleNames.Contains(data.HandrailStyle) ||
                                     styleNames.Contains(data.PostStyle);
                    if (!usesStyle) continue;

                    // Sets the generation state to "NEEDS_REGEN" through RailTagCommand, and the
                    // count is reported only when at least one railing changed.
                    RailTagCommand.UpdateGenerationState(db, tr, entry.Key, "NEEDS_REGEN");
                    marked++;
                }

                if (marked > 0)
                    ed.WriteMessage($"\n  {marked} ringhiere marcate NEEDS_REGEN (stili aggiornati).");
            }
            catch { }
        }
    }
}
