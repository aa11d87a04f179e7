/*
 * Copies the entities of a block that sit on the "_void" layer out into the current space as
 * ordinary entities. The command prompts for a block reference and passes its id in an
 * ExtractVoidParams to ExecuteExtractVoidEntities, which can also be called directly without a
 * prompt. That method locks the document and does all its work in one transaction. It reads the
 * definition behind the reference, clones the entities whose layer matches "_void" regardless of
 * case, and moves each clone by the reference's transform. It returns how many clones it added.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace EvroTec.Core.BIM.Commands
{
    public class ExtractVoidParams
    {
        public ObjectId BlockRefId { get; set; }
    }

    public class ExtractVoidEntitiesCommand
    {
        /// <summary>
        /// Layer lookups compare this name ignoring case, so a layer named "_VOID" also matches.
        /// </summary>
        const string VoidLayerName = "_void";

        [CommandMethod("PBM_EXTRACTVOID")]
        public void ExtractVoidEntitiesCmd()
        {
            Document doc = acApp.DocumentManager.MdiActiveDocument;
            if (doc is null) return;
            Editor ed = doc.Editor;

            var opts = new PromptEntityOptions("\nSeleziona il blocco (BlockReference): ");
            opts.SetRejectMessage("\nL'oggetto selezionato non è un inserimento di blocco.");
            // The true flag demands an exact class match, so types derived from BlockReference are
            // rejected at the prompt.
            opts.AddAllowedClass(typeof(BlockReference), true);
            PromptEntityResult res = ed.GetEntity(opts);
            if (res.Status != PromptStatus.OK) return;

            var p = new ExtractVoidParams { BlockRefId = res.ObjectId };
            int count = ExecuteExtractVoidEntities(doc, p);

            // A count of zero also covers a missing "_void" layer and an object that is not a
            // block reference.
            ed.WriteMessage(count > 0
                ? $"\n{count} entità clonate sul layer \"{VoidLayerName}\"."
                : $"\nNessuna entità trovata sul layer \"_void\" nel blocco selezionato.");

            doc.Window.Focus();
        }

        public static int ExecuteExtractVoidEntities(Document doc, ExtractVoidParams p)
        {
            var db = doc.Database;
            int created = 0;

            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Returning here disposes the transaction without a commit, but nothing has been
                // changed at this point.
                if (tr.GetObject(p.BlockRefId, OpenMode.ForRead) is not BlockReference blkRef)
                    return 0;

                // Only the top-level entities of the definition are scanned. A nested block
                // reference on "_void" is cloned as a whole reference, not opened up.
                var blkDef = (BlockTableRecord)tr.GetObject(blkRef.BlockTableRecord, OpenMode.ForRead);
                var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                var sourceLayerId = FindLayerCaseInsensitive(tr, lt, VoidLayerName);
                if (sourceLayerId.IsNull) return 0;

                var defEntities = new List<ObjectId>();
                foreach (ObjectId id in blkDef) defEntities.Add(id);

                var toClone = new List<Entity>();
                foreach (var oid in defEntities)
                {
                    var e = (Entity)tr.GetObject(oid, OpenMode.ForRead);
                    if (e.LayerId == sourceLayerId)
                        toClone.Add(e);
                }

                if (toClone.Count == 0)
                {
                    tr.Commit();
                    return 0;
                }

                // The source layer was already found, so this returns that same layer and the
                // clones keep the "_void" layer.
                var destLayerId = EnsureLayerExists(tr, db, VoidLayerName);

                // CurrentSpaceId is the active space, either model space or the current paper
                // space layout.
                var ms = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);

                foreach (var src in toClone)
                {
                    var clone = (Entity)src.Clone();
                    // BlockTransform carries the insertion point, scale and rotation. For an
                    // unscaled insert at (100,50), a definition entity at (0,0) lands at (100,50).
                    clone.TransformBy(blkRef.BlockTransform);
                    clone.LayerId = destLayerId;
                    ms.AppendEntity(clone);
                    // Registering the clone with the transaction is what makes the commit persist
                    // it.
                    tr.AddNewlyCreatedDBObject(clone, true);
                    created++;
                }

                tr.Commit();
            }
            return created;
        }

        /// <summary>
        /// Returns the matching layer if one exists. Otherwise it creates a layer with default
        /// properties under the given name.
        /// </summary>
        private static ObjectId EnsureLayerExists(Transaction tr, Database db, string layerName)
        {
            var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            var id = FindLayerCaseInsensitive(tr, lt, layerName);
            if (!id.IsNull) return id;

            // The table was opened for read, and it must be upgraded to write before Add.
            lt.UpgradeOpen();
            var ltr = new LayerTableRecord { Name = layerName };
            var newId = lt.Add(ltr);
            tr.AddNewlyCreatedDBObject(ltr, true);
            return newId;
        }

        /// <summary>
        /// Scans the whole table and returns the first record whose name matches ignoring case, or
        /// ObjectId.Null when none does.
        /// </summary>
        private static ObjectId FindLayerCaseInsensitive(Transaction tr, LayerTable lt, string name)
        {
            foreach (ObjectId id in lt)
            {
                var rec = (LayerTableRecord)tr.GetObject(id, OpenMode.ForRead);
                if (string.Equals(rec.Name, name, StringComparison.OrdinalIgnoreCase))
                    return id;
            }
            return ObjectId.Null;
        }
    }
}
