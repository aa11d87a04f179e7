/*
 * Implements an AutoCAD command that deletes a chosen block definition from the active drawing,
 * together with its dynamic-block anonymous variants and, optionally, nested blocks left unused.
 * The user is asked for a block name and the nested option, and the record is checked so that
 * layouts, xref-dependent records and xrefs are handled apart. A single transaction then erases
 * every insertion of the family and clears the references held by multileaders, dimensions, old
 * leaders, table cells, dimension styles, multileader styles and header DIMBLK variables. Database
 * purge passes follow, and the definition is erased only if they find it unreferenced. A shared
 * Report collects the counts printed at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Instances are created by AutoCAD to run the command method, and the class holds no instance
    /// state between runs.
    /// </summary>
    public sealed class PurgeAnalistCommand
    {
        /// <summary>
        /// Counters filled in by the cleanup steps and purge passes of a single run and printed by
        /// PrintReport; each counts objects changed, except HeaderVars, which counts individual
        /// variables reset.
        /// </summary>
        private sealed class Report
        {
            public int BlockReferences;
            public int MLeadersErased;
            public int MLeadersArrowFixed;
            public int Dimensions;
            public int Leaders;
            public int TableCells;
            public int DimStyles;
            public int MLeaderStyles;
            public int HeaderVars;
            public int AnonymousBlocks;
            public int NestedBlocks;
        }

        // Classi di oggetti da valutare sulle entità residue
        private static readonly RXClass RxMLeader = RXObject.GetClass(typeof(MLeader));
        /// <summary>
        /// These runtime classes are resolved once and compared against ObjectId.ObjectClass, so
        /// entities can be filtered by type without opening them.
        /// </summary>
        private static readonly RXClass RxDimension = RXObject.GetClass(typeof(Dimension));
        private static readonly RXClass RxLeader = RXObject.GetClass(typeof(Leader));
        private static readonly RXClass RxTable = RXObject.GetClass(typeof(Table));

        /// <summary>
        /// Registers the PURGE_ANALIST command; everything runs against the active document and its
        /// database.
        /// </summary>
        [CommandMethod("PURGE_ANALIST")]
        public void PurgeAnalist()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // With no active drawing the command ends silently.
            if (doc == null)
                return;

            Editor ed = doc.Editor;
            Database db = doc.Database;

            // 1) Nome del blocco: mai cablato, sempre da prompt
            var pso = new PromptStringOptions("\nNome del blocco da eliminare: ")
            {
                AllowSpaces = true,
                DefaultValue = "ANALIST"
            };
            PromptResult psr = ed.GetString(pso);
            // A cancelled prompt or a blank name ends the command before anything is opened.
            if (psr.Status != PromptStatus.OK || string.IsNullOrWhiteSpace(psr.StringResult))
                return;

            // Surrounding spaces are removed so that a typed " ANALIST " still matches the block
            // table entry.
            string blockName = psr.StringResult.Trim();

            // 2) Anche i blocchi annidati rimasti inutilizzati?
            var pko = new PromptKeywordOptions(
                "\nEliminare anche i blocchi annidati rimasti inutilizzati? [Si/No]", "Si No")
            {
                AllowNone = true
            };
            pko.Keywords.Default = "Si";
            PromptResult pkr = ed.GetKeywords(pko);
            // AllowNone makes a bare Enter return PromptStatus.None, which is accepted here; any
            // other non-OK status, such as a cancel, aborts.
            if (pkr.Status != PromptStatus.OK && pkr.Status != PromptStatus.None)
                return;
            // Enter without a keyword counts as the default "Si", so nested cleanup is on unless
            // "No" is chosen.
            bool removeNested = pkr.Status == PromptStatus.None || pkr.StringResult == "Si";

            var report = new Report();
            ObjectId btrId;
            var rootFamily = new HashSet<ObjectId>();   // BTR da eliminare (anonimi esclusi: li gestisce il purge)
            var nestedFamily = new HashSet<ObjectId>(); // annidati candidati alla pulizia a fine iterazione

            // Only AutoCAD runtime exceptions are caught; any other exception propagates out of
            // the command.
            try
            {
                // ------------------------------------------------------------------
                // Raccolta della famiglia e pulizia delle entità residue: legami noti,
                // oggetti di applicazione OPEN MODE, mai ciecamente. Una sola transazione.
                // ------------------------------------------------------------------
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);

                    // Returning here disposes the transaction without a commit, so the drawing is
                    // left untouched.
                    if (!bt.Has(blockName))
                    {
                        ed.WriteMessage($"\nIl blocco \"{blockName}\" non esiste nel disegno.");
                        return;
                    }

                    btrId = bt[blockName];
                    BlockTableRecord topRecord = (BlockTableRecord)tr.GetObject(btrId, OpenMode.ForRead);

                    // Model and paper space records are refused outright, since they are layouts
                    // and not removable blocks.
                    if (topRecord.IsLayout)
                    {
                        ed.WriteMessage("\nImpossibile eliminare un blocco di layout (*Model_Space / *Paper_Space).");
                        return;
                    }

                    // Records brought in through an xref belong to the host xref and cannot be
                    // deleted from this drawing on their own.
                    if (topRecord.IsDependent)
                    {
                        ed.WriteMessage("\nIl blocco appartiene a un riferimento esterno: va gestito dall'xref padre.");
                        return;
                    }

                    if (topRecord.IsFromExternalReference)
                    {
                        // È un riferimento esterno: l'eliminazione corretta è lo scollegamento dello xref
                        tr.Commit();
                        // The transaction has only read objects at this point, so committing first
                        // just closes it before the database detaches the xref outside of it.
                        db.DetachXref(btrId);
                        ed.WriteMessage($"\nRiferimento esterno \"{blockName}\" scollegato (DetachXref).");
                        ed.Regen();
                        return;
                    }

                    // The family always starts with the named record; anonymous representations of
                    // a dynamic block are added so that their insertions and references are
                    // cleaned as well.
                    rootFamily.Add(btrId);
                    if (topRecord.IsDynamicBlock)
                    {
                        foreach (ObjectId anonymousId in topRecord.GetAnonymousBlockIds())
                            rootFamily.Add(anonymousId);
                    }

                    if (removeNested)
                    {
                        // Collecting only reads rootFamily, passed as the exclusion set, so
                        // iterating it here is not disturbed.
                        foreach (ObjectId id in rootFamily)
                            CollectNestedBlocks(tr, id, rootFamily, nestedFamily);
                    }

                    // Rimozione degli inserimenti di tutta la famiglia (blocchi dinamici inclusi)
                    foreach (ObjectId id in rootFamily)
                    {
                        // GetBlockReferenceIds(true, true) returns the direct references, and
                        // erased ids are skipped so each insertion is counted once.
                        BlockTableRecord btr = (BlockTableRecord)tr.GetObject(id, OpenMode.ForRead);
                        foreach (ObjectId refId in btr.GetBlockReferenceIds(true, true))
                        {
                            if (refId.IsErased)
                                continue;
                            // Opening with openErased true lets the open succeed even if the
                            // object has been erased meanwhile.
                            var br = tr.GetObject(refId, OpenMode.ForWrite, false, true);
                            br.Erase();
                            report.BlockReferences++;
                        }
                    }

                    // These steps run after the insertions are gone and inside the same
                    // transaction, so a single commit applies all changes and one undo restores
                    // them.
                    CleanEntities(tr, bt, rootFamily, report);
                    CleanDimStyles(tr, db, rootFamily, report);
                    CleanMLeaderStyles(tr, db, rootFamily, report);
                    CleanHeader(db, rootFamily, report);

                    // Committing here is required before purging, because Database.Purge must see
                    // the erased references and cleared pointers.
                    tr.Commit();
                }

                // ------------------------------------------------------------------
                // PURGE reale del database: rimuove la definizione una volta
                // azzerati gli ultimi riferimenti; iterato fino a stabilizzazione.
                // I blocchi anonimi dei blocchi dinamici sono inclusi nel purge.
                // ------------------------------------------------------------------
                report.AnonymousBlocks = PurgeIteratively(db, rootFamily)
                                         - (btrId.IsErased ? 1 : 0);

                // The named record is erased only if the purge found it unreferenced; otherwise
                // something outside the handled links still points at it and the definition is
                // kept.
                if (!btrId.IsErased)
                {
                    // Rimasti riferimenti non gestiti (tipi di oggetto non noti, applicazioni terze):
                    // eliminare sarebbe ignorare i legami. Segnalare e lasciare il disegno integro.
                    ed.WriteMessage(
                        $"\nATTENZIONE: \"{blockName}\" risulta ancora referenziato da oggetti non gestiti " +
                        "(es. applicazioni di terze parti, oggetti personalizzati). Definizione NON eliminata " +
                        "per evitare puntatori pendenti. Usare ANNULLA per ripristinare i riferimenti rimossi.");
                    PrintReport(ed, report);
                    return;
                }

                // Pulizia iterativa degli annidati (mai eliminarli ciecamente: ognuno
                // passa anche per il purge dei suoi annidati)
                if (removeNested && nestedFamily.Count > 0)
                    report.NestedBlocks = PurgeIteratively(db, nestedFamily);

                // Reached only when the definition was purged, after any nested purge has run.
                ed.WriteMessage($"\nBlocco \"{blockName}\" eliminato.");
                PrintReport(ed, report);
                ed.Regen();
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                // The error status and message are shown; changes already committed by earlier
                // transactions stay in the drawing.
                ed.WriteMessage($"\nErrore AutoCAD: {ex.ErrorStatus} — {ex.Message}");
            }
        }

        // ------------------------------------------------------------------
        // Raccolta ricorsiva dei blocchi annidati nominali dell'intera famiglia:
        // candidati alla pulizia (verranno rimossi solo se non hanno altri utilizzi).
        // ------------------------------------------------------------------
        private static void CollectNestedBlocks(
            Transaction tr,
            ObjectId btrId,
            HashSet<ObjectId> exclude,
            HashSet<ObjectId> result)
        {
            // Walks the entities of one record and follows every block reference into its
            // definition, adding each eligible definition to result and recursing into it
            // depth-first.
            var btr = (BlockTableRecord)tr.GetObject(btrId, OpenMode.ForRead);
            foreach (ObjectId enId in btr)
            {
                if (!(tr.GetObject(enId, OpenMode.ForRead) is BlockReference br))
                    continue;

                // For a plain insertion both ids are the same record, and the Contains checks
                // below keep it from being added twice; for a dynamic insertion the second id
                // leads to the dynamic definition behind the anonymous one.
                var candidateIds = new[] { br.BlockTableRecord, br.DynamicBlockTableRecord };
                foreach (ObjectId nestedId in candidateIds)
                {
                    // Skipping records already in result also stops the recursion from looping
                    // when blocks reference each other.
                    if (nestedId.IsNull || exclude.Contains(nestedId) || result.Contains(nestedId))
                        continue;

                    var nested = (BlockTableRecord)tr.GetObject(nestedId, OpenMode.ForRead);
                    // Layouts and xref-related records are never candidates for cleanup.
                    if (nested.IsLayout || nested.IsFromExternalReference || nested.IsDependent)
                        continue;

                    result.Add(nestedId);
                    CollectNestedBlocks(tr, nestedId, exclude, result);
                }
            }
        }

        // ------------------------------------------------------------------
        // Pulizia delle entità che non sono inserimenti di blocco: MLeader,
        // Dimension, vecchi Leader, Table con celle agganciate al blocco.
        // Legami noti su ciascuna classe; oggetti di terze parti intoccati.
        // ------------------------------------------------------------------
        private static void CleanEntities(
            Transaction tr,
            BlockTable bt,
            HashSet<ObjectId> family,
            Report report)
        {
            // Records in the family are skipped, since their contents go away with the definitions
            // themselves.
            foreach (ObjectId btrId in bt)
            {
                if (family.Contains(btrId))
                    continue;

                var btr = (BlockTableRecord)tr.GetObject(btrId, OpenMode.ForRead);
                // Only records owned by this drawing are edited.
                if (btr.IsFromExternalReference || btr.IsDependent)
                    continue; // il contenuto di un xref non si modifica dall'host

                var candidates = new List<ObjectId>();
                foreach (ObjectId enId in btr)
                {
                    RXClass enClass = enId.ObjectClass;
                    // The class test on the id avoids opening every entity; only multileaders,
                    // dimensions, leaders and tables are opened later.
                    if (enClass.IsDerivedFrom(RxMLeader) ||
                        enClass.IsDerivedFrom(RxDimension) ||
                        enClass.IsDerivedFrom(RxLeader) ||
                        enClass.IsDerivedFrom(RxTable))
                    {
                        candidates.Add(enId);
                    }
                }

                // Candidates are gathered first, so the record is not being enumerated while
                // entities in it are erased or changed.
                foreach (ObjectId enId in candidates)
                {
                    if (enId.IsErased)
                        continue;

                    DBObject obj = tr.GetObject(enId, OpenMode.ForRead);

                    switch (obj)
                    {
                        case MLeader ml:
                            // A multileader whose block content is in the family is erased as a
                            // whole, so its arrow is not checked separately.
                            if (ml.ContentType == ContentType.BlockContent && family.Contains(ml.BlockContentId))
                            {
                                // Contenuto a blocco agganciato alla famiglia: si elimina l'intero MLeader
                                OpenForWrite(tr, enId);
                                ml.Erase();
                                report.MLeadersErased++;
                            }
                            else if (family.Contains(ml.ArrowSymbolId))
                            {
                                // Freccia con blocco utente: ripristino da stile
                                OpenForWrite(tr, enId);
                                // Only the arrow override is cleared; the rest of the multileader
                                // is kept.
                                ml.ArrowSymbolId = ObjectId.Null;
                                report.MLeadersArrowFixed++;
                            }
                            break;

                        case Dimension dim:
                            // A dimension is counted once even if several of its arrow overrides
                            // point into the family.
                            if (family.Contains(dim.Dimblk) ||
                                family.Contains(dim.Dimblk1) ||
                                family.Contains(dim.Dimblk2) ||
                                family.Contains(dim.Dimldrblk))
                            {
                                OpenForWrite(tr, enId);
                                if (family.Contains(dim.Dimblk))
                                    dim.Dimblk = ObjectId.Null;
                                if (family.Contains(dim.Dimblk1))
                                    dim.Dimblk1 = ObjectId.Null;
                                if (family.Contains(dim.Dimblk2))
                                    dim.Dimblk2 = ObjectId.Null;
                                if (family.Contains(dim.Dimldrblk))
                                    dim.Dimldrblk = ObjectId.Null;
                                report.Dimensions++;
                            }
                            break;

                        case Leader lead:
                            // Old-style leaders hold only one arrow block, DIMLDRBLK, so only that
                            // one is checked.
                            if (family.Contains(lead.Dimldrblk))
                            {
                                OpenForWrite(tr, enId);
                                lead.Dimldrblk = ObjectId.Null;
                                report.Leaders++;
                            }
                            break;

                        case Table tb:
                            CleanTable(tr, tb, family, report);
                            break;
                    }
                }
            }
        }

        private static void CleanTable(Transaction tr, Table tb, HashSet<ObjectId> family, Report report)
        {
            // Tracks whether the table was already upgraded for write, so it is opened once and
            // recomputed only when a cell changed.
            bool opened = false;

            for (int row = 0; row < tb.Rows.Count; row++)
            {
                for (int col = 0; col < tb.Columns.Count; col++)
                {
                    try
                    {
                        // Each cell is examined inside its own try so that a cell that throws does
                        // not stop the scan of the others.
                        Cell cell = tb.Cells[row, col];
                        bool involved = false;

                        foreach (CellContent content in cell.Contents)
                        {
                            // A cell counts as involved if any of its contents refers to a family
                            // record.
                            if (family.Contains(content.BlockTableRecordId))
                            {
                                involved = true;
                                break;
                            }
                        }

                        if (!involved)
                            continue;

                        if (!opened)
                        {
                            OpenForWrite(tr, tb.ObjectId);
                            opened = true;
                        }

                        // Contents.Clear() non è sempre esposto: fallback svuotando il testo
                        try
                        {
                            // If Clear throws anything, the cell is emptied through its text
                            // instead, and it is counted in both cases.
                            cell.Contents.Clear();
                        }
                        catch
                        {
                            cell.TextString = string.Empty;
                        }
                        report.TableCells++;
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception)
                    {
                        // cella unita o non accessibile: si prosegue con le altre
                    }
                }
            }

            // Rebuilds the table graphics only when at least one cell was changed.
            if (opened)
                tb.RecomputeTableBlock(true);
        }

        // ------------------------------------------------------------------
        // DIMBLK* nelle tabelle stile quota
        // ------------------------------------------------------------------
        private static void CleanDimStyles(
            Transaction tr,
            Database db,
            HashSet<ObjectId> family,
            Report report)
        {
            // Every dimension style in the style table is checked against the same four
            // arrow-block fields used for dimensions.
            var dimTable = (DimStyleTable)tr.GetObject(db.DimStyleTableId, OpenMode.ForRead);
            foreach (ObjectId dsId in dimTable)
            {
                var ds = (DimStyleTableRecord)tr.GetObject(dsId, OpenMode.ForRead);
                if (!(family.Contains(ds.Dimblk) ||
                      family.Contains(ds.Dimblk1) ||
                      family.Contains(ds.Dimblk2) ||
                      family.Contains(ds.Dimldrblk)))
                {
                    continue;
                }

                // The style is opened for write only when one of its fields matches, and it is
                // counted once however many fields were cleared.
                ds.UpgradeOpen();
                if (family.Contains(ds.Dimblk))
                    ds.Dimblk = ObjectId.Null;
                if (family.Contains(ds.Dimblk1))
                    ds.Dimblk1 = ObjectId.Null;
                if (family.Contains(ds.Dimblk2))
                    ds.Dimblk2 = ObjectId.Null;
                if (family.Contains(ds.Dimldrblk))
                    ds.Dimldrblk = ObjectId.Null;
                report.DimStyles++;
            }
        }

        // ------------------------------------------------------------------
        // BlockId / ArrowSymbolId negli stili multileader
        // ------------------------------------------------------------------
        private static void CleanMLeaderStyles(
            Transaction tr,
            Database db,
            HashSet<ObjectId> family,
            Report report)
        {
            // Multileader styles live in a dictionary; entries that do not open as MLeaderStyle
            // are skipped.
            var dict = (DBDictionary)tr.GetObject(db.MLeaderStyleDictionaryId, OpenMode.ForRead);
            foreach (DBDictionaryEntry entry in dict)
            {
                if (!(tr.GetObject(entry.Value, OpenMode.ForRead) is MLeaderStyle st))
                    continue;

                bool blockInvolved = family.Contains(st.BlockId);
                bool arrowInvolved = family.Contains(st.ArrowSymbolId);

                if (!(blockInvolved || arrowInvolved))
                    continue;

                st.UpgradeOpen();
                if (blockInvolved)
                {
                    st.BlockId = ObjectId.Null;
                    // With its block cleared, the style is switched to MText content so it no
                    // longer refers to a block content that has no block.
                    st.ContentType = ContentType.MTextContent;
                }
                if (arrowInvolved)
                    st.ArrowSymbolId = ObjectId.Null;
                report.MLeaderStyles++;
            }
        }

        // ------------------------------------------------------------------
        // DIMBLK* nelle variabili di sistema del DWG
        // ------------------------------------------------------------------
        private static void CleanHeader(Database db, HashSet<ObjectId> family, Report report)
        {
            // Header variables are set directly on the database, without the transaction, and each
            // reset variable adds one to the count.
            if (family.Contains(db.Dimblk))
            {
                db.Dimblk = ObjectId.Null;
                report.HeaderVars++;
            }
            if (family.Contains(db.Dimblk1))
            {
                db.Dimblk1 = ObjectId.Null;
                report.HeaderVars++;
            }
            if (family.Contains(db.Dimblk2))
            {
                db.Dimblk2 = ObjectId.Null;
                report.HeaderVars++;
            }
            if (family.Contains(db.Dimldrblk))
            {
                db.Dimldrblk = ObjectId.Null;
                report.HeaderVars++;
            }
        }

        // ------------------------------------------------------------------
        // PURGE reale iterato sulla famiglia e sui suoi annidati.
        // Database.Purge non è ricorsivo: ogni blocco annidato va purgato in un
        // secondo passo. Loop finché non resta nulla da purgare (stabilizzazione).
        // ------------------------------------------------------------------
        private static int PurgeIteratively(Database db, IEnumerable<ObjectId> candidates)
        {
            // Database.Purge filters its collection in place, keeping only ids that nothing
            // references, so each pass erases that subset and repeats; if A holds the only
            // insertion of B, B can show up only in a pass after A is erased.
            var pending = new HashSet<ObjectId>(candidates);
            int removed = 0;

            while (true)
            {
                // Ids already erased, null or invalid are dropped first, so an empty set ends the
                // loop.
                pending.RemoveWhere(id => id.IsNull || !id.IsValid || id.IsErased);
                if (pending.Count == 0)
                    break;

                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    var collection = new ObjectIdCollection(pending.ToArray());

                    // After this call, collection holds only the ids that are safe to erase in
                    // this pass.
                    db.Purge(collection);

                    // When nothing in pending is purgeable, the loop stops; the transaction is
                    // disposed with no changes.
                    if (collection.Count == 0)
                        break; // nessuna definizione purgabile rimasta

                    // Erased ids leave pending, and removed counts every definition erased across
                    // all passes, including the named one when it is in the set.
                    foreach (ObjectId purgedId in collection)
                    {
                        var obj = tr.GetObject(purgedId, OpenMode.ForWrite);
                        obj.Erase();
                        pending.Remove(purgedId);
                        removed++;
                    }

                    tr.Commit();
                }
            }

            // The caller subtracts one from this total for the named record, so a family of the
            // named block plus three anonymous blocks, all purged, reports 3 anonymous blocks.
            return removed;
        }

        /// <summary>
        /// Upgrades an object to write within the given transaction and discards the returned
        /// wrapper; callers keep using the object they already hold.
        /// </summary>
        private static void OpenForWrite(Transaction tr, ObjectId id)
        {
            // openErased: true — l'apertura riesce anche su oggetti già cancellati
            tr.GetObject(id, OpenMode.ForWrite, false, true);
        }

        /// <summary>
        /// Prints every counter, including zeros, whether or not the definition was removed.
        /// </summary>
        private static void PrintReport(Editor ed, Report r)
        {
            ed.WriteMessage(
                $"\n--- PURGE_ANALIST ---" +
                $"\n  Inserimenti eliminati:           {r.BlockReferences}" +
                $"\n  MLeader eliminati:               {r.MLeadersErased}" +
                $"\n  MLeader con freccia ripristinata: {r.MLeadersArrowFixed}" +
                $"\n  Quote corrette:                  {r.Dimensions}" +
                $"\n  Leader corretti:                 {r.Leaders}" +
                $"\n  Celle di tabella svuotate:       {r.TableCells}" +
                $"\n  Stili di quota corretti:         {r.DimStyles}" +
                $"\n  Stili multileader corretti:      {r.MLeaderStyles}" +
                $"\n  Variabili DIMBLK ripristinate:   {r.HeaderVars}" +
                $"\n  Blocchi anonimi (dinamici):      {r.AnonymousBlocks}" +
                $"\n  Blocchi annidati purgati:        {r.NestedBlocks}");
        }
    }
}
