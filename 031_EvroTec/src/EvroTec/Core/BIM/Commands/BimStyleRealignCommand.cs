/*
 * Implements an AutoCAD command that finds model-space walls whose BIM type reference is invalid
 * or lacks the EvroTec.WallStyle classification and rebinds them to a wall-style type by the style
 * name stored in the drawing; floors in the same condition are only reported. The command first
 * loads and saves the styles under a document lock. AnalyzeWalls and AnalyzeUnassignedFloors then
 * sort the entities in read-only transactions, and the report is printed. An optional phase
 * creates the missing styles and moves the matching walls into the applicable list. After a final
 * confirmation, ApplyWallRealign writes the new TypeIds and marks the walls dirty, and the
 * topology is rerun for each affected layer.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Logic;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Graphics;
using EvroTec.Core.Styles;
using System;
using System.Collections.Generic;
using System.Linq;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// BIM_STYLE_REALIGN
    /// 
    /// Riallinea i muri il cui Type non è valido o non è classificato come
    /// EvroTec.WallStyle: il nome di stile storico letto dal DWG viene
    /// cercato tra i tipi classificati e, se trovato, riagganciato.
    /// 
    /// I solai non assegnati vengono solo elencati: non ci sono dati
    /// storici da recuperare, richiedono FLOOR_EDIT manuale.
    /// 
    /// Fase 2, separata e sempre confermabile: per i nomi di stile non
    /// risolvibili viene proposta la creazione dello stile (con spessore
    /// da confermare), poi i muri corrispondenti vengono riagganciati.
    /// </summary>
    public class BimStyleRealignCommand
    {
        /// <summary>
        /// Outcomes of the wall analysis. Only RecoveredAndBound entries are written.
        /// RecoveredButUnresolved entries can become RecoveredAndBound during phase 2.
        /// </summary>
        private enum WallRealignAction { AlreadyAligned, RecoveredAndBound, RecoveredButUnresolved, NoLegacyData }

        /// <summary>
        /// Mutable per-wall record, because phase 2 changes Action and ResolvedTypeId in place on
        /// entries already collected.
        /// </summary>
        private sealed class WallRealignEntry
        {
            public ObjectId Id;
            /// <summary>
            /// The handle string is shown in the report and is also the key passed to
            /// BimDirtyTracker.MarkDirty.
            /// </summary>
            public string Handle;
            /// <summary>
            /// Used to mark dirty state per layer and to choose which layers
            /// RefreshAllAffectedLayers reruns.
            /// </summary>
            public string Layer;
            public WallRealignAction Action;
            public string LegacyStyleName;     // nome recuperato dal DWG, se c'era
            /// <summary>
            /// Set only on RecoveredAndBound entries; on every other action it stays ObjectId.Null.
            /// </summary>
            public ObjectId ResolvedTypeId;    // stile/Type trovato per quel nome
            public string Note;
        }

        [CommandMethod("BIM_STYLE_REALIGN")]
        public void BimStyleRealign()
        {
            // With no active document the command returns without output.
            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            ed.WriteMessage("\n═══════════════════════════════════════════");
            ed.WriteMessage("\n  BIM_STYLE_REALIGN — Riallineamento Famiglie");
            ed.WriteMessage("\n═══════════════════════════════════════════");
            {
                // The braces limit the lock to this call, so it is released before the analysis,
                // which only reads.
                using var lockLoad = doc.LockDocument();
                StyleManager.EnsureLoadedAndSave(db);
            }

            List<WallRealignEntry> wallEntries;
            List<(ObjectId Id, string Handle, string Layer)> floorCandidates;
            // A failure in either analysis ends the command before any prompt or write.
            try
            {
                wallEntries = AnalyzeWalls(db);
                floorCandidates = AnalyzeUnassignedFloors(db);
            }
            catch (global::System.Exception ex)
            {
                ed.WriteMessage($"\n  Errore durante l'analisi: {ex.Message}");
                return;
            }

            // Materialised lists rather than queries, because phase 2 moves entries from
            // unresolved to applicable and the later counts must reflect that.
            List<WallRealignEntry> alreadyAligned = wallEntries.Where(e => e.Action == WallRealignAction.AlreadyAligned).ToList();
            List<WallRealignEntry> applicable = wallEntries.Where(e => e.Action == WallRealignAction.RecoveredAndBound).ToList();
            List<WallRealignEntry> unresolved = wallEntries.Where(e => e.Action == WallRealignAction.RecoveredButUnresolved).ToList();
            List<WallRealignEntry> noData = wallEntries.Where(e => e.Action == WallRealignAction.NoLegacyData).ToList();

            ed.WriteMessage($"\n\n── MURI ───────────────────────────────────");
            ed.WriteMessage($"\n  Già allineati:        {alreadyAligned.Count}");
            ed.WriteMessage($"\n  Riallineabili (auto): {applicable.Count}");
            foreach (var e in applicable)
                ed.WriteMessage($"\n    [{e.Handle}] \"{e.LegacyStyleName}\" → Tipo {e.ResolvedTypeId.Handle}");
            ed.WriteMessage($"\n  Non risolvibili:      {unresolved.Count}  (richiedono WALL_EDIT manuale)");
            foreach (var e in unresolved)
                ed.WriteMessage($"\n    [{e.Handle}] \"{e.LegacyStyleName}\" — nessuno stile/Tipo noto con questo nome");
            ed.WriteMessage($"\n  Mai assegnati:        {noData.Count}  (nessun dato storico — stato legittimo)");

            ed.WriteMessage($"\n\n── SOLAI ──────────────────────────────────");
            ed.WriteMessage($"\n  Non assegnati:        {floorCandidates.Count}  (nessun dato storico da recuperare — richiedono FLOOR_EDIT manuale)");
            foreach (var f in floorCandidates)
                ed.WriteMessage($"\n    [{f.Handle}] layer \"{f.Layer}\"");

            ed.WriteMessage($"\n═══════════════════════════════════════════");

            // ─── Fase 2 (interattiva) — nomi non risolvibili ──────────────────
            // Ogni nome di stile sconosciuto può essere creato ora, con lo
            // spessore chiesto per ciascuno. Chi annulla lascia i muri
            // corrispondenti non risolvibili.
            if (unresolved.Count > 0)
            {
                // Names are merged case-insensitively and Distinct keeps the first spelling met,
                // so "Muro30" and "muro30" give one style, created with the spelling of the first
                // wall found.
                var distinctNames = unresolved
                    .Select(e => e.LegacyStyleName)
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .OrderBy(n => n, StringComparer.OrdinalIgnoreCase)
                    .ToList();

                ed.WriteMessage($"\n\n  {distinctNames.Count} nome/i di stile sconosciuto/i, usato/i da {unresolved.Count} muro/i:");
                foreach (string name in distinctNames)
                {
                    // Uses the same case-insensitive match as the grouping, so the per-name counts
                    // add up to unresolved.Count.
                    int wallCount = unresolved.Count(e => string.Equals(e.LegacyStyleName, name, StringComparison.OrdinalIgnoreCase));
                    ed.WriteMessage($"\n    \"{name}\" — {wallCount} muro/i");
                }

                var pk = new PromptKeywordOptions($"\nCreare questi {distinctNames.Count} stile/i ora (verrà chiesto lo spessore per ciascuno)? ")
                { AllowNone = true };
                pk.AppendKeywordsToMessage = true;
                pk.Keywords.Add("Si");
                pk.Keywords.Add("No");
                pk.Keywords.Default = "No";
                var pkRes = ed.GetKeywords(pk);

                // Only an explicit "Si" with status OK enters creation; cancel or "No" leaves
                // every unresolved wall as it is.
                if (pkRes.Status == PromptStatus.OK && pkRes.StringResult == "Si")
                {
                    var created = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    // A single lock covers all the thickness prompts and style additions, since
                    // AddStyleAndPersist writes to the database.
                    using (var lockCreate = doc.LockDocument())
                    {
                        foreach (string name in distinctNames)
                        {
                            var pd = new PromptDoubleOptions($"\nSpessore per il nuovo stile \"{name}\" [m] [0.30]: ");
                            pd.AllowNegative = false;
                            pd.AllowZero = false;
                            pd.AllowNone = true;
                            pd.DefaultValue = 0.3;
                            pd.UseDefaultValue = true;
                            PromptDoubleResult pdRes = ed.GetDouble(pd);

                            // An empty answer is accepted together with OK. Any other status, such
                            // as Esc, skips only this name, and the loop goes on to the next one.
                            if (pdRes.Status != PromptStatus.OK && pdRes.Status != PromptStatus.None)
                            {
                                ed.WriteMessage($"\n  Annullato — stile \"{name}\" non creato, i muri corrispondenti restano non risolvibili.");
                                continue;
                            }

                            // The thickness is read in metres and reported in centimetres: 0.3
                            // prints as "sp=30.0cm".
                            double thickness = pdRes.Value;
                            var style = new WallStyle(name, thickness, 100, 256, (short)256);
                            StyleManager.AddStyleAndPersist(db, style);
                            // Case-insensitive set, so the check below matches a wall whose stored
                            // name differs only in case from the spelling used for the style.
                            created.Add(name);
                            ed.WriteMessage($"\n  Stile \"{name}\" creato (sp={thickness * 100:F1}cm).");
                        }
                    }

                    if (created.Count > 0)
                    {
                        int applicableBefore = applicable.Count;
                        // The transaction is only used to query the registry and is never
                        // committed. Phase 2 writes nothing to the walls here.
                        using (var tr = db.TransactionManager.StartOpenCloseTransaction())
                        {
                            // Iterates over a copy because unresolved.Remove changes the list
                            // inside the loop.
                            foreach (var e in unresolved.ToList())
                            {
                                if (!created.Contains(e.LegacyStyleName)) continue;
                                ObjectId styleTypeId = BimTypeRegistry.FindByClassification(tr, db, "EvroTec.WallStyle", e.LegacyStyleName);
                                // If the registry still finds no classified type for the name, the
                                // wall stays unresolved even though its style was created.
                                if (styleTypeId.IsNull) continue;
                                e.Action = WallRealignAction.RecoveredAndBound;
                                e.ResolvedTypeId = styleTypeId;
                                applicable.Add(e);
                                unresolved.Remove(e);
                            }
                        }
                        // Example: 3 walls were applicable and 2 walls use a newly created style,
                        // so the message reads 5 now and 3 before.
                        ed.WriteMessage($"\n\n  {applicable.Count} muro/i ora riallineabile/i " +
                                        $"(era/no {applicableBefore} prima della creazione).");
                    }
                }
            }

            // Styles created in phase 2 remain persisted even when the command stops here.
            if (applicable.Count == 0)
            {
                ed.WriteMessage("\n\n  Nessun muro riallineabile automaticamente. Nulla da applicare.\n");
                return;
            }

            var pk1 = new PromptKeywordOptions($"\nApplicare il riallineamento automatico a {applicable.Count} muro/i? ")
            { AllowNone = true };
            pk1.AppendKeywordsToMessage = true;
            pk1.Keywords.Add("Si");
            pk1.Keywords.Add("No");
            pk1.Keywords.Default = "No";
            var pkRes1 = ed.GetKeywords(pk1);

            // Default is "No", so Enter, Esc or "No" all abort with no wall written.
            if (pkRes1.Status != PromptStatus.OK || pkRes1.StringResult != "Si")
            {
                ed.WriteMessage("\n  Annullato — nessuna scrittura effettuata.\n");
                return;
            }

            try
            {
                // The using declaration keeps the lock until the try block ends, covering the
                // whole write and dirty flush.
                using var __lockApply = doc.LockDocument();
                ApplyWallRealign(db, applicable);
            }
            catch (global::System.Exception ex)
            {
                ed.WriteMessage($"\n  Errore durante l'applicazione: {ex.Message}\n");
                return;
            }

            // Reached only after ApplyWallRealign succeeded. The overrule state is reset and its
            // cache cleared before the topology refresh runs.
            BimOverruleContext.EnterIdle();
            BimOverrule.ClearCache();

            // Only layers that hold realigned walls are refreshed.
            RefreshAllAffectedLayers(db, applicable);

            ed.WriteMessage($"\n  ✓ {applicable.Count} muro/i riallineato/i.\n");
            ed.Regen();
        }

        /// <summary>
        /// Per ogni layer colpito lo rende corrente ed esegue
        /// TopologyOrchestrator.Run, poi ripristina il layer corrente originale.
        /// </summary>
        private static void RefreshAllAffectedLayers(Database db, List<WallRealignEntry> appliedEntries)
        {
            // Deduplicated case-insensitively, so walls on "A-MURI" and "a-muri" cause one run.
            var layersToRefresh = appliedEntries
                .Select(e => e.Layer)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
            if (layersToRefresh.Count == 0) return;

            // Saved before the loop and restored in finally, so the user's current layer comes
            // back even if a topology run throws.
            ObjectId originalClayer = db.Clayer;
            try
            {
                foreach (string layerName in layersToRefresh)
                {
                    using (var tr = db.TransactionManager.StartTransaction())
                    {
                        var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                        // If the layer no longer exists, Clayer is left as it is and the run below
                        // still happens.
                        if (lt.Has(layerName))
                            db.Clayer = lt[layerName];
                        tr.Commit();
                    }

                    // Called once per distinct layer, each time with that layer made current just
                    // before.
                    EvroTec.Core.BIM.Logic.TopologyOrchestrator.Run(db);
                }
            }
            finally
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    // The original layer is restored only if its id is still usable.
                    if (!originalClayer.IsNull && !originalClayer.IsErased)
                        db.Clayer = originalClayer;
                    tr.Commit();
                }
            }
        }

        #region ── WALLS ───────────────────────────────────────────────────────

        /// <summary>
        /// Read-only pass: the open-close transaction is never committed. Each model-space entity
        /// with wall BIM data gets one entry. An unreadable model is NoLegacyData; a valid,
        /// classified type is AlreadyAligned; a missing stored name is NoLegacyData; otherwise the
        /// registry lookup decides between bound and unresolved.
        /// </summary>
        private static List<WallRealignEntry> AnalyzeWalls(Database db)
        {
            var entries = new List<WallRealignEntry>();
            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                BlockTableRecord space = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                foreach (ObjectId id in space)
                {
                    if (!WallRepository.HasBimData(id, tr)) continue;

                    Entity ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
                    var entry = new WallRealignEntry
                    {
                        Id = id,
                        Handle = id.Handle.ToString(),
                        Layer = ent.Layer
                    };

                    WallModel model = WallRepository.Load(tr, id);
                    // An unreadable model falls under NoLegacyData; only Note sets it apart from
                    // walls that were simply never assigned.
                    if (model == null) { entry.Action = WallRealignAction.NoLegacyData; entry.Note = "WallModel non leggibile."; entries.Add(entry); continue; }

                    // Stile già valido e classificato → niente da fare
                    if (BimTypeRegistry.CheckReference(tr, model.BimType.TypeId, out BimTypeModel typeModel) == BimTypeRegistry.TypeRefStatus.Valid
                        && BimTypeRegistry.GetClassification(typeModel, "EvroTec.WallStyle") != null)
                    {
                        entry.Action = WallRealignAction.AlreadyAligned;
                        entries.Add(entry);
                        continue;
                    }

                    // The stored name is read only after the current reference failed the validity
                    // or classification check.
                    string legacyName = ReadLegacyWallStyleName(tr, ent);
                    if (string.IsNullOrWhiteSpace(legacyName))
                    { entry.Action = WallRealignAction.NoLegacyData; entries.Add(entry); continue; }

                    entry.LegacyStyleName = legacyName;
                    ObjectId resolved = BimTypeRegistry.FindByClassification(tr, db, "EvroTec.WallStyle", legacyName);
                    if (!resolved.IsNull)
                    {
                        entry.Action = WallRealignAction.RecoveredAndBound;
                        entry.ResolvedTypeId = resolved;
                    }
                    else
                    {
                        entry.Action = WallRealignAction.RecoveredButUnresolved;
                        entry.Note = $"Nome \"{legacyName}\" recuperato ma nessuno stile/Tipo noto.";
                    }
                    entries.Add(entry);
                }
            }
            return entries;
        }

        /// <summary>
        /// Follows a fixed path: the extension dictionary, then the named BIM sub-dictionary, then
        /// the "Style" Xrecord, then the first TypedValue. It returns null when any step is
        /// missing, when the record is empty, or when anything throws.
        /// </summary>
        private static string ReadLegacyWallStyleName(Transaction tr, Entity ent)
        {
            try
            {
                if (ent.ExtensionDictionary == ObjectId.Null) return null;
                DBDictionary extDict = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
                if (!extDict.Contains("MelteRex_BIM_Data")) return null;
                DBDictionary bimDict = (DBDictionary)tr.GetObject(extDict.GetAt("MelteRex_BIM_Data"), OpenMode.ForRead);
                if (!bimDict.Contains("Style")) return null;
                Xrecord xrec = (Xrecord)tr.GetObject(bimDict.GetAt("Style"), OpenMode.ForRead);
                var values = xrec.Data?.AsArray();
                if (values == null || values.Length < 1) return null;
                // The cast with "as" yields null when the first value is not text, which the
                // caller treats as no stored data.
                return values[0].Value as string;
            }
            catch { return null; }
        }

        /// <summary>
        /// All walls are saved in one transaction committed at the end, so an exception before
        /// Commit leaves none of them changed. Dirty tracking runs only after the commit.
        /// </summary>
        private static void ApplyWallRealign(Database db, List<WallRealignEntry> entries)
        {
            using (var tr = db.TransactionManager.StartTransaction())
            {
                foreach (var e in entries)
                {
                    WallModel model = WallRepository.Load(tr, e.Id);
                    // A wall whose model can no longer be loaded is skipped here, but it is still
                    // marked dirty in the loop below.
                    if (model == null) continue;

                    model.BimType.TypeId = e.ResolvedTypeId;

                    WallRepository.Save(tr, e.Id, model);
                }
                tr.Commit();
            }

            // The tracker is loaded before marking, and FlushToDwg is called once after all walls
            // are flagged with Params.
            BimDirtyTracker.EnsureLoaded(db);
            foreach (var e in entries)
                BimDirtyTracker.MarkDirty(db, e.Layer, e.Handle, BimDirtyTracker.DirtyFlags.Params);
            BimDirtyTracker.FlushToDwg(db);
        }

        #endregion

        #region ── FLOORS ──────────────────────────────────────────────────────

        /// <summary>
        /// Read-only pass over model space that lists floors whose type reference is invalid or
        /// lacks the EvroTec.FloorStyle classification. Unlike walls, floors whose model cannot be
        /// loaded are skipped instead of counted.
        /// </summary>
        private static List<(ObjectId Id, string Handle, string Layer)> AnalyzeUnassignedFloors(Database db)
        {
            var result = new List<(ObjectId, string, string)>();
            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                BlockTableRecord space = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                foreach (ObjectId id in space)
                {
                    if (!FloorRepository.HasFloorData(id, tr)) continue;
                    FloorModel model = FloorRepository.Load(tr, id);
                    if (model == null) continue;
                    BimTypeModel typeModel;
                    bool valid = BimTypeRegistry.CheckReference(tr, model.BimType.TypeId, out typeModel) == BimTypeRegistry.TypeRefStatus.Valid
                              && BimTypeRegistry.GetClassification(typeModel, "EvroTec.FloorStyle") != null;
                    if (valid) continue;

                    Entity ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
                    result.Add((id, id.Handle.ToString(), ent.Layer));
                }
            }
            return result;
        }
        #endregion
    }
}
