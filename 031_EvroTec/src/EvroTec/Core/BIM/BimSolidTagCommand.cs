/*
 * Lets the user pick 3D solids and tag them with an IFC type, a level and an optional description.
 * Solids that already carry a tag are skipped. The interactive path runs selection, then the IFC
 * type prompt, the level prompt and the description prompt, then the batch writer. Cancelling the
 * selection, type or level prompt ends the command before anything is written. A second public
 * overload takes ready ids and parameters and goes straight to the batch writer. Storing and
 * checking tags is delegated to SolidTagRepository.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Model;
using System;
using System.Collections.Generic;

namespace EvroTec.Core.BIM
{
    // =========================================================
    // BIM_SOLID_TAG — dialog interattivo (solidi singoli/selezione)
    // =========================================================
    public class BimSolidTagCommand
    {
        // =====================================
        // DIALOG INTERATTIVO — BIM_SOLID_TAG
        // =====================================
        [CommandMethod("BIM_SOLID_TAG", CommandFlags.Modal)]
        public void CmdSolidTag()
        {
            // Works on whichever document is active; ExecuteSolidTag returns at once if there is
            // none.
            ExecuteSolidTag(Application.DocumentManager.MdiActiveDocument);
        }

        public static void ExecuteSolidTag(Document? doc)
        {
            if (doc == null) return;
            var db = doc.Database;
            var ed = doc.Editor;

            ed.WriteMessage("\n\n══════════════════════════════════════════");
            ed.WriteMessage("\n  EvroTec — BIM Solid Tag");
            ed.WriteMessage("\n══════════════════════════════════════════");
            ed.WriteMessage("\n  Assegna un tag IFC a solidi AutoCAD custom.");
            ed.WriteMessage("\n  I solidi taggati saranno inclusi in BIM_IFC_EXPORT");
            ed.WriteMessage("\n  indipendentemente dal loro layer.\n");

            // Loads the configured levels so that PromptLevel can offer them as keywords, so it
            // must run before the prompts.
            LevelManager.EnsureLoaded(db);

            // 1. Selezione solidi
            var selResult = PromptSolidSelection(ed, db);
            // Null means the selection prompt was cancelled or failed; PromptSolidSelection has
            // already printed the message.
            if (selResult == null) return;

            var (selectedIds, existingTags) = selResult.Value;

            // An empty list means either every picked solid was already tagged or nothing valid
            // was picked; both end without prompting. For example, picking 3 tagged solids returns
            // (empty, 3) and prints the first message.
            if (selectedIds.Count == 0)
            {
                if (existingTags > 0)
                    ed.WriteMessage($"\n  Tutti i {existingTags} solidi selezionati sono già taggati.");
                else
                    ed.WriteMessage("\n  Nessun Solid3d valido selezionato.");

                ed.WriteMessage("\n  Usare BIM_SOLID_TAG_LIST per visualizzare i tag esistenti.");
                return;
            }

            // For example, with 7 solids picked of which 2 are tagged, this prints "→ 5 solidi da
            // taggare (2 già taggati — saltati)."
            ed.WriteMessage($"\n  → {selectedIds.Count} solidi da taggare" +
                            (existingTags > 0 ? $" ({existingTags} già taggati — saltati)" : "") +
                            ".");

            // 2. Wizard tag
            string? ifcType = PromptIfcType(ed);
            if (ifcType == null) return;

            string? level = PromptLevel(ed, db);
            if (level == null) return;

            // Never stops the command, because PromptDescription returns an empty string on cancel
            // instead of null.
            string? description = PromptDescription(ed);

            var tagParams = new SolidTagParams(ifcType, description ?? "", level);

            ed.WriteMessage($"\n\n  Tag da applicare:");
            ed.WriteMessage($"\n    Tipo IFC   : {tagParams.IfcType}");
            ed.WriteMessage($"\n    Piano      : {tagParams.Level}");
            if (!string.IsNullOrEmpty(tagParams.Description))
                ed.WriteMessage($"\n    Descrizione: {tagParams.Description}");

            ExecuteSolidTagBatch(doc, db, ed, selectedIds, tagParams);
        }

        // =====================================
        // TAG BATCH — riutilizzabile da master command
        // =====================================
        public static void ExecuteSolidTag(
            Document doc,
            List<ObjectId> solidIds,
            SolidTagParams tagParams)
        {
            // This overload has no prompts and no already-tagged filter, so each id passed here
            // has its existing tag replaced by Save. A null or empty list returns silently with no
            // output.
            if (doc == null || solidIds == null || solidIds.Count == 0) return;
            var db = doc.Database;
            var ed = doc.Editor;
            ExecuteSolidTagBatch(doc, db, ed, solidIds, tagParams);
        }

        private static void ExecuteSolidTagBatch(
            Document doc, Database db, Editor ed,
            List<ObjectId> solidIds, SolidTagParams tagParams)
        {
            int tagged   = 0;
            int errored  = 0;
            var errors   = new List<string>();

            // The document lock is taken before the transaction because the batch writes. All
            // solids go through one transaction, so the successful tags are committed together.
            using (doc.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                foreach (var id in solidIds)
                {
                    try
                    {
                        // The cast throws if an id is not a Solid3d. The catch below counts that
                        // as an error for this id, and the loop moves on to the next one.
                        var solid = (Solid3d)tr.GetObject(id, OpenMode.ForWrite);
                        SolidTagRepository.Save(tr, solid, tagParams);
                        tagged++;
                    }
                    catch (global::System.Exception ex)
                    {
                        errored++;
                        errors.Add($"[{id.Handle}]: {ex.Message}");
                        // Only the first five errors are printed one by one. Every error is still
                        // added to errors and counted in errored.
                        if (errored <= 5)
                            ed.WriteMessage($"\n  [!] Errore su solido {id.Handle}: {ex.Message}");
                    }
                }

                // The transaction is committed even when some solids failed, so the tags that did
                // succeed are kept.
                tr.Commit();
            }

            ed.WriteMessage($"\n\n  ✓ Tag BIM applicato.");
            ed.WriteMessage($"\n    Solidi taggati : {tagged}");
            if (errored > 0)
            {
                ed.WriteMessage($"\n    Errori         : {errored}");
                // Here errors.Count equals errored. With 8 errors, 5 lines were printed in the
                // loop, the count 8 is shown, and this note follows.
                if (errors.Count > 5)
                    ed.WriteMessage($"\n    (primi 5 errori mostrati sopra)");
            }
            ed.WriteMessage("\n══════════════════════════════════════════\n");
        }

        // =====================================
        // PROMPT — selezione solidi
        // =====================================
        private static (List<ObjectId>, int)? PromptSolidSelection(Editor ed, Database db)
        {
            // Limits picking to entities whose DXF name is 3DSOLID while the user selects.
            var filter = new SelectionFilter(new[]
            {
                new TypedValue((int)DxfCode.Start, "3DSOLID")
            });

            // Solids on locked layers are still accepted into the selection.
            var selOpts = new PromptSelectionOptions
            {
                MessageForAdding     = "\n  Seleziona solidi 3D da taggare: ",
                MessageForRemoval    = "\n  Rimuovi dalla selezione: ",
                AllowDuplicates      = false,
                RejectObjectsOnLockedLayers = false
            };

            var res = ed.GetSelection(selOpts, filter);
            if (res.Status != PromptStatus.OK)
            {
                ed.WriteMessage("\n  Operazione annullata.");
                return null;
            }

            var result    = new List<ObjectId>();
            int alreadyTagged = 0;

            // Used for read-only checks; the transaction is never committed.
            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                foreach (SelectedObject? obj in res.Value)
                {
                    if (obj == null) continue;
                    // Any failure while reading an object drops it silently, so it is neither
                    // counted as tagged nor returned.
                    try
                    {
                        // Checks the runtime class again and skips anything not derived from
                        // Solid3d before the cast.
                        if (!obj.ObjectId.ObjectClass.IsDerivedFrom(
                            RXObject.GetClass(typeof(Solid3d))))
                            continue;

                        var solid = (Solid3d)tr.GetObject(obj.ObjectId, OpenMode.ForRead);
                        // Tagged solids are only counted, never returned, so the interactive path
                        // never overwrites an existing tag.
                        if (SolidTagRepository.IsTagged(tr, solid))
                            alreadyTagged++;
                        else
                            result.Add(obj.ObjectId);
                    }
                    catch { }
                }
            }

            // For example, picking 5 solids of which 2 are tagged returns (3 ids, 2).
            return (result, alreadyTagged);
        }

        // =====================================
        // PROMPT — tipo IFC
        // =====================================
        private static readonly string[] IfcTypes =
        {
            "IfcWall", "IfcColumn", "IfcSlab", "IfcBeam", "IfcRoof",
            "IfcStair", "IfcRailing", "IfcDoor", "IfcWindow",
            "IfcFurnishingElement", "IfcBuildingElementProxy"
        };

        /// <summary>
        /// The user picks a short English keyword, and the switch below maps it to the IFC class
        /// name that is stored.
        /// </summary>
        private static string? PromptIfcType(Editor ed)
        {
            var pso = new PromptKeywordOptions("\n  Tipo IFC")
            {
                AllowNone = false,
                AppendKeywordsToMessage = true
            };
            foreach (var t in new[]
            {
                "Wall", "Column", "Slab", "Beam", "Roof", "Stair",
                "Railing", "Door", "Window", "Furnishing", "Proxy"
            })
                pso.Keywords.Add(t);
            // Wall is the default keyword, so IfcWall is offered as the default choice.
            pso.Keywords.Default = "Wall";

            var res = ed.GetKeywords(pso);
            if (res.Status != PromptStatus.OK)
            {
                ed.WriteMessage("\n  Annullato.");
                return null;
            }

            // Any result outside the list falls back to IfcBuildingElementProxy. For example,
            // "Furnishing" becomes "IfcFurnishingElement".
            return res.StringResult switch
            {
                "Wall"       => "IfcWall",
                "Column"     => "IfcColumn",
                "Slab"       => "IfcSlab",
                "Beam"       => "IfcBeam",
                "Roof"       => "IfcRoof",
                "Stair"      => "IfcStair",
                "Railing"    => "IfcRailing",
                "Door"       => "IfcDoor",
                "Window"     => "IfcWindow",
                "Furnishing" => "IfcFurnishingElement",
                "Proxy"      => "IfcBuildingElementProxy",
                _            => "IfcBuildingElementProxy"
            };
        }

        // =====================================
        // PROMPT — Level (dal LEVEL_SET corrente)
        // =====================================
        private static string? PromptLevel(Editor ed, Database db)
        {
            // Legge i livelli configurati con LEVEL_SET
            var levels = LevelManager.All;

            // With configured levels the user picks from keywords; without them the user types a
            // free name below.
            if (levels != null && levels.Count > 0)
            {
                var pso = new PromptKeywordOptions("\n  Piano di appartenenza")
                {
                    AllowNone = false,
                    AppendKeywordsToMessage = true
                };

                // Usa nome compatto senza spazi come keyword, mappa a nome reale
                var keywordMap = new List<string>();
                // reverseKeys runs parallel to keywordMap: index i holds the real level name for
                // keyword i.
                var reverseKeys = new List<string>();

                foreach (var lvl in levels.Keys)
                {
                    // Keyword = nome senza spazi (min 1 char)
                    string kw = lvl.Replace(" ", "");
                    // Keywords cannot contain spaces, so "Piano Terra" becomes "PianoTerra". A
                    // name made only of spaces becomes "Livello" plus its position, using the
                    // count before adding; the third level gets "Livello3".
                    if (string.IsNullOrEmpty(kw)) kw = $"Livello{keywordMap.Count + 1}";

                    keywordMap.Add(kw);
                    reverseKeys.Add(lvl);
                    pso.Keywords.Add(kw);
                }

                // The first configured level becomes the default.
                if (keywordMap.Count > 0)
                    pso.Keywords.Default = keywordMap[0];

                var res = ed.GetKeywords(pso);
                if (res.Status != PromptStatus.OK)
                {
                    ed.WriteMessage("\n  Annullato.");
                    return null;
                }

                // Trova il nome reale tramite keyword
                for (int i = 0; i < keywordMap.Count; i++)
                {
                    // Maps the keyword back to the real name, spaces included; "PianoTerra"
                    // returns "Piano Terra". The loop returns the first index that matches.
                    if (keywordMap[i] == res.StringResult)
                        return reverseKeys[i];
                }

                // Fallback: se l'utente ha scritto manualmente qualcosa di non in lista
                return res.StringResult;
            }

            // Nessun livello definito — prompt libero
            ed.WriteMessage("\n  [!] Nessun livello BIM definito. Usare LEVEL_SET per configurarli, oppure inserire un nome manuale.");

            // AllowSpaces is false, so the typed name ends at the first space.
            var psoFree = new PromptStringOptions("\n  Nome piano (es. Piano1): ")
            {
                AllowSpaces  = false,
                DefaultValue = "Piano1"
            };
            var resFree = ed.GetString(psoFree);
            if (resFree.Status != PromptStatus.OK)
            {
                ed.WriteMessage("\n  Annullato.");
                return null;
            }

            string lvl2 = resFree.StringResult.Trim();
            // A name that is blank after trimming falls back to "Piano1".
            return string.IsNullOrEmpty(lvl2) ? "Piano1" : lvl2;
        }

        // =====================================
        // PROMPT — descrizione
        // =====================================
        private static string? PromptDescription(Editor ed)
        {
            // An empty default plus the empty-string return on cancel makes the description
            // optional; this prompt never aborts the command.
            var pso = new PromptStringOptions("\n  Descrizione elemento (Invio per omettere): ")
            {
                AllowSpaces  = true,
                DefaultValue = ""
            };
            var res = ed.GetString(pso);
            if (res.Status != PromptStatus.OK) return "";
            return res.StringResult?.Trim() ?? "";
        }
    }
}
