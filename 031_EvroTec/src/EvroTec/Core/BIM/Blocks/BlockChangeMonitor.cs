/*
 * Watches for edits to dynamic block references and checks them, at the next idle moment, against
 * the BIM window data linked to them. OnObjectModified keeps only dynamic block references that
 * have an extension dictionary. It queues their ids in a shared set and subscribes one Idle
 * handler. OnIdle then drains the set into ProcessPendingUpdates. That method reads each block's
 * link Xrecord, written by SaveBlockLink, and its dynamic parameters, and compares width and
 * height with the style of the matching window model. Attach must run first, or no event arrives.
 * The two commands scan model space for linked blocks: BLOCK_SYNC reports discrepancies, and
 * BLOCK_SYNC_DIAG prints each link, its parameters and every dynamic property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using Exception = System.Exception;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Diagnostics;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Styles;

namespace EvroTec.Core.BIM.Blocks
{
   public static class BlockChangeMonitor
    {
        /// <summary>
        /// Dictionary key of the link Xrecord; SaveBlockLink writes under it and ReadBlockLink
        /// looks it up, so both must agree.
        /// </summary>
        public const string XREC_BLOCK_LINK = "BIM_BLOCK_LINK";

        /// <summary>
        /// Keeps Attach to one subscription; Detach resets it whether or not the unsubscription
        /// succeeded.
        /// </summary>
        private static bool _isAttached = false;

        // Set dei blocchi BIM modificati da aggiornare in idle
        private static readonly global::System.Collections.Generic.HashSet<ObjectId> _pendingUpdates
            = new global::System.Collections.Generic.HashSet<ObjectId>();
        /// <summary>
        /// True while OnIdle is subscribed to Application.Idle, so any number of edits between two
        /// idle events cost one subscription.
        /// </summary>
        private static bool _idleScheduled = false;

        /// <summary>
        /// Link tra un blocco dinamico e il modello BIM della finestra.
        /// </summary>
        public class BlockLink
        {
            /// <summary>
            /// Handle string of the host wall, passed to WindowRepository.GetWindowsForWall to find
            /// candidate windows.
            /// </summary>
            public string HostWallHandle { get; set; }
            /// <summary>
            /// Position along the wall; matched to a window model's CenterParam within 0.05.
            /// </summary>
            public double CenterParam { get; set; }
            /// <summary>
            /// Style name; BLOCK_SYNC looks the style up from here rather than from the window
            /// model.
            /// </summary>
            public string StyleName { get; set; }
        }

        // ── Installazione monitor ───────────────────────────────

        public static void Attach()
        {
            // Repeated calls do nothing once attached.
            if (_isAttached) return;

            // Only the database of the document active at call time is hooked. With no document
            // the flag stays false, so a later call can retry.
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc?.Database == null) return;

            doc.Database.ObjectModified += OnObjectModified;
            _isAttached = true;
        }

        public static void Detach()
        {
            // Nothing to remove if Attach never succeeded.
            if (!_isAttached) return;

            // Unsubscribes from whatever document is active now; any exception is swallowed and
            // the flag is cleared anyway.
            try
            {
                var doc = Application.DocumentManager.MdiActiveDocument;
                if (doc?.Database != null)
                    doc.Database.ObjectModified -= OnObjectModified;
            }
            catch { }

            _isAttached = false;
        }

        // ── Event handler ───────────────────────────────────────

        private static void OnObjectModified(object sender, ObjectEventArgs e)
        {
            // Cheap filters only; whether the dictionary actually holds a link is checked later
            // inside the idle transaction.
            if (!(e.DBObject is BlockReference blockRef))
                return;

            if (!blockRef.IsDynamicBlock)
                return;

            // Verifica che abbia link BIM
            if (blockRef.ExtensionDictionary.IsNull)
                return;

            // Accoda l'update in idle per evitare modifiche in undo/redo
            _pendingUpdates.Add(blockRef.ObjectId);
            // The HashSet absorbs repeated edits of the same block, so each id is processed at
            // most once per idle pass.
            ScheduleIdleUpdate();
        }

        private static void ScheduleIdleUpdate()
        {
            if (_idleScheduled) return;
            _idleScheduled = true;
            Application.Idle += OnIdle;
        }

        private static void OnIdle(object sender, EventArgs e)
        {
            // Unsubscribing first makes each schedule fire once; clearing the flag lets edits made
            // during processing schedule a new pass.
            Application.Idle -= OnIdle;
            _idleScheduled = false;

            if (_pendingUpdates.Count == 0) return;

            // Copying and then clearing means ids queued while this batch runs wait for the next
            // pass instead of being lost.
            var ids = _pendingUpdates.ToList();
            _pendingUpdates.Clear();

            ProcessPendingUpdates(ids);
        }

        private static void ProcessPendingUpdates(global::System.Collections.Generic.List<ObjectId> blockIds)
        {
            // Uses the document active at idle time, which must be the one holding the queued ids.
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc?.Database == null) return;

            var db = doc.Database;
            int count = 0;

            // The document is locked because the Idle event runs outside any command context.
            using (doc.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                foreach (var blockId in blockIds)
                {
                    try
                    {
                        // A block may have been erased or undone between being queued and the idle
                        // pass.
                        if (!blockId.IsValid || blockId.IsErased) continue;

                        var blockRef = tr.GetObject(blockId, OpenMode.ForRead) as BlockReference;
                        if (blockRef == null || !blockRef.IsDynamicBlock) continue;
                        if (blockRef.ExtensionDictionary.IsNull) continue;

                        var link = ReadBlockLink(tr, blockRef);
                        if (link == null) continue;

                        var snapshot = DynamicBlockInserter.ReadDynamicParameters(blockRef);
                        if (snapshot == null) continue;

                        // Verifica se i parametri del blocco differiscono dallo stile del WindowModel
                        bool updated = UpdateWindowModelFromSnapshot(tr, db, link, snapshot);
                        // Counts blocks whose width or height differs from the matched window's
                        // style.
                        if (updated) count++;
                    }
                    catch
                    {
                        // Ignora errori su blocchi singoli — non far fallire tutto
                    }
                }

                // Commits only when at least one difference was found; otherwise the transaction
                // is aborted.
                if (count > 0)
                    tr.Commit();
                else
                    tr.Abort();
            }

            // Logged only when something was counted, so quiet passes leave no trace.
            if (count > 0)
                BimDiag.Info("BLOCK", $"BLOCK_SYNC auto: {count} modelli aggiornati da blocchi dinamici");
        }

        // ── Block link persistence ──────────────────────────────

        /// <summary>
        /// Salva il link tra blocco dinamico e modello BIM in un Xrecord
        /// nell'ExtensionDictionary del BlockReference.
        /// </summary>
        public static void SaveBlockLink(
            Transaction tr,
            BlockReference blockRef,
            BlockLink link)
        {
            // Null inputs return silently. The caller owns the transaction and must commit it for
            // the link to persist.
            if (blockRef == null || link == null) return;

            if (blockRef.ExtensionDictionary.IsNull)
            {
                // The reference may be open for read; it must be upgraded before an extension
                // dictionary can be created.
                blockRef.UpgradeOpen();
                blockRef.CreateExtensionDictionary();
            }

            var dict = (DBDictionary)tr.GetObject(
                blockRef.ExtensionDictionary, OpenMode.ForWrite);

            // Rimuovi link precedente se esiste
            if (dict.Contains(XREC_BLOCK_LINK))
            {
                // The old Xrecord is erased before the new one is set, so the key never points to
                // a stale link.
                var prevId = dict.GetAt(XREC_BLOCK_LINK);
                tr.GetObject(prevId, OpenMode.ForWrite).Erase();
            }

            var xrec = new Xrecord();
            // Positional layout read back by ReadBlockLink: index 0 handle (code 1 string), index
            // 1 centre (code 40 real), index 2 style (code 1 string).
            xrec.Data = new ResultBuffer(
                new TypedValue(1, link.HostWallHandle),
                new TypedValue(40, link.CenterParam),
                new TypedValue(1, link.StyleName)
            );

            dict.SetAt(XREC_BLOCK_LINK, xrec);
            // The new Xrecord must be registered with the transaction, or it is not committed with
            // it.
            tr.AddNewlyCreatedDBObject(xrec, true);

            BimDiag.Trace("BLOCK",
                $"SaveBlockLink [{blockRef.Handle}]: " +
                $"wall={link.HostWallHandle} param={link.CenterParam:F3} " +
                $"style={link.StyleName}");
        }

        /// <summary>
        /// Legge il link salvato nell'ExtensionDictionary del blocco.
        /// Ritorna null se non esiste.
        /// </summary>
        public static BlockLink ReadBlockLink(Transaction tr, BlockReference blockRef)
        {
            // Returns null for a missing reference or dictionary, a missing key, empty data, fewer
            // than three values, or any exception while reading.
            if (blockRef == null || blockRef.ExtensionDictionary.IsNull)
                return null;

            try
            {
                var dict = (DBDictionary)tr.GetObject(
                    blockRef.ExtensionDictionary, OpenMode.ForRead);

                if (!dict.Contains(XREC_BLOCK_LINK))
                    return null;

                var xrec = (Xrecord)tr.GetObject(
                    dict.GetAt(XREC_BLOCK_LINK), OpenMode.ForRead);

                if (xrec.Data == null) return null;

                var values = xrec.Data.AsArray();
                if (values.Length < 3) return null;

                // Values are taken by position, matching the order SaveBlockLink writes them.
                return new BlockLink
                {
                    HostWallHandle = values[0].Value.ToString(),
                    CenterParam = Convert.ToDouble(values[1].Value),
                    StyleName = values[2].Value.ToString()
                };
            }
            catch
            {
                return null;
            }
        }

        // ── Aggiornamento WindowModel ───────────────────────────

        private static bool UpdateWindowModelFromSnapshot(
            Transaction tr,
            Database db,
            BlockLink link,
            BlockParameterSnapshot snapshot)
        {
            // Finds a window on the linked wall whose centre matches the link. For example, a link
            // at 2.50 matches a model at 2.53 but skips one at 2.56.
            foreach (var entry in WindowRepository.GetWindowsForWall(link.HostWallHandle))
            {
                if (Math.Abs(entry.Model.CenterParam - link.CenterParam) > 0.05) continue;

                var style = WindowStyleManager.Get(entry.Model.StyleName);
                // A window whose style name is unknown is skipped, not reported.
                if (style == null) continue;

                bool changed = false;

                // Se il parametro W del blocco è diverso dallo stile → differenza rilevata
                if (snapshot.Width.HasValue &&
                    Math.Abs(snapshot.Width.Value - style.Width) > 0.001)
                    changed = true;

                if (snapshot.Height.HasValue &&
                    Math.Abs(snapshot.Height.Value - style.Height) > 0.001)
                    changed = true;

                // Returns at the first matching window with a difference. No model value is
                // written here; the result only drives the caller's count.
                if (changed)
                {
                    return true;
                }
            }

            // False when no window matches within tolerance, no style is found, or every matching
            // window agrees.
            return false;
        }
    }

    // ════════════════════════════════════════════════════════════
    // Comandi BLOCK_SYNC e BLOCK_SYNC_DIAG
    // ════════════════════════════════════════════════════════════

    public class BlockSyncCommands
    {
        /// <summary>
        /// Reports discrepancies in the editor; it changes no object.
        /// </summary>
        [CommandMethod("BLOCK_SYNC")]
        public void BlockSync()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;

            // found counts linked blocks examined; updated counts those whose parameters disagree
            // with their style.
            int found = 0, updated = 0;

            // Lock and transaction cover the whole model-space scan.
            using (doc.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var btr = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db),
                    OpenMode.ForRead);

                foreach (ObjectId id in btr)
                {
                    if (!(tr.GetObject(id, OpenMode.ForRead) is BlockReference blockRef))
                        continue;
                    if (!blockRef.IsDynamicBlock) continue;
                    if (blockRef.ExtensionDictionary.IsNull) continue;

                    var link = BlockChangeMonitor.ReadBlockLink(tr, blockRef);
                    if (link == null) continue;

                    found++;
                    var snapshot = DynamicBlockInserter.ReadDynamicParameters(blockRef);
                    if (snapshot == null) continue;

                    var style = WindowStyleManager.Get(link.StyleName);
                    if (style == null) continue;

                    // Verifica discrepanza
                    if (!snapshot.IsConsistentWith(style, snapshot.Depth ?? 0))
                    {
                        ed.WriteMessage($"\n  [{blockRef.Handle}] Discrepanza rilevata:");
                        if (snapshot.Width.HasValue)
                            ed.WriteMessage($" W={snapshot.Width.Value:F3} (stile: {style.Width:F3})");
                        if (snapshot.Height.HasValue)
                            ed.WriteMessage($" H={snapshot.Height.Value:F3} (stile: {style.Height:F3})");
                        updated++;
                    }
                }

                // Committed although only reads were made.
                tr.Commit();
            }

            ed.WriteMessage($"\n  BLOCK_SYNC: {found} blocchi esaminati, {updated} discrepanze.");
        }

        /// <summary>
        /// Read-only listing: no document lock is taken and the transaction is aborted at the end.
        /// </summary>
        [CommandMethod("BLOCK_SYNC_DIAG")]
        public void BlockSyncDiag()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;

            ed.WriteMessage("\n═══════════════════════════════════════════");
            ed.WriteMessage("\n  BLOCK_SYNC_DIAG — Diagnostica Blocchi BIM");
            ed.WriteMessage("\n═══════════════════════════════════════════");

            using (var tr = db.TransactionManager.StartTransaction())
            {
                var btr = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db),
                    OpenMode.ForRead);

                int count = 0;
                foreach (ObjectId id in btr)
                {
                    if (!(tr.GetObject(id, OpenMode.ForRead) is BlockReference blockRef))
                        continue;
                    if (!blockRef.IsDynamicBlock) continue;
                    if (blockRef.ExtensionDictionary.IsNull) continue;

                    var link = BlockChangeMonitor.ReadBlockLink(tr, blockRef);
                    if (link == null) continue;

                    count++;
                    // A null snapshot still prints the link line but skips the parameter line.
                    var snapshot = DynamicBlockInserter.ReadDynamicParameters(blockRef);

                    ed.WriteMessage(
                        $"\n  [{blockRef.Handle}] Block='{blockRef.Name}'" +
                        $" Wall={link.HostWallHandle} Param={link.CenterParam:F2} Style={link.StyleName}");
                    if (snapshot != null)
                        ed.WriteMessage(
                            $"\n          Params: W={snapshot.Width:F3} D={snapshot.Depth:F3} H={snapshot.Height:F3} Sill={snapshot.SillHeight:F3}");

                    // Elenca tutte le proprietà dinamiche del blocco
                    ed.WriteMessage("\n          DynProps:");
                    // Lists every dynamic property with its type code, marking read-only ones with
                    // [RO].
                    foreach (DynamicBlockReferenceProperty dp in blockRef.DynamicBlockReferencePropertyCollection)
                        ed.WriteMessage(
                            $"\n            {dp.PropertyName} = {dp.Value} ({dp.PropertyTypeCode}) {(dp.ReadOnly ? "[RO]" : "")}");
                }

                ed.WriteMessage($"\n\nBlocchi BIM totali: {count}");
                ed.WriteMessage($"\n═══════════════════════════════════════════\n");
                tr.Abort();
            }
        }
    }
}
