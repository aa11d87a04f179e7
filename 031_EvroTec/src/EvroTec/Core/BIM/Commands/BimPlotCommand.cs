/*
 * Adds AutoCAD commands that turn the entities of the current layer into a plot block reference,
 * and later rebuild the references made that way. Both flows read the current layer name and the
 * active PlotProfile in short transactions, call BimExplodeCommand.Explode while no transaction of
 * theirs is open, and then lock the document and work in one model-space transaction. The
 * intermediate entities are looked for on the current layer name plus "_EXP".
 * PlotBlockBuilder.Build makes the block reference, which is moved to the "_PLT" layer and tagged
 * with PlotData through PlotBlockRepository. Every entity still on the "_EXP" layer is then
 * erased, and the stored PlotData is what lets the update flow rebuild a reference with the same
 * source layer, scale and insertion point.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Properties;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Comandi AutoCAD del Building Plot Gateway (v0.5):
    ///
    ///   BIM_PLOT        – Crea i layer di output (EXP non plottabile + PLT isolato
    ///                     e plottabile) e inserisce un block reference geometrico
    ///                     con gerarchie B/L applicate: stampabile e scalabile per layer.
    ///
    ///   BIM_PLOT_UPDATE – Aggiorna i PlotBlock esistenti ricostruendo
    ///                     l'intermedio con la profilatura corrente.
    /// </summary>
    public class BimPlotCommand
    {
        /// <summary>
        /// Suffixes are appended to the current layer name: with current layer "WALLS",
        /// intermediate entities are looked for on "WALLS_EXP" and the block reference goes on
        /// "WALLS_PLT".
        /// </summary>
        private const string EXP_SUFFIX = "_EXP";
        private const string PLT_SUFFIX = "_PLT";
        /// <summary>
        /// Returned by the scale prompt when the user presses Enter or the answer does not parse,
        /// and shown in the prompt as the default.
        /// </summary>
        private const int DEFAULT_SCALE = 100;
        private const string LOG_TAG = "[BIM_PLOT]";
        private const string LOG_TAG_UPDATE = "[BIM_PLOT_UPDATE]";

        /// <summary>
        /// Each value becomes a prompt keyword, and the array order sets the prompt text,
        /// "1/50/100/200/500".
        /// </summary>
        private static readonly int[] AvailableScales = { 1, 50, 100, 200, 500 };

        // =========================================================
        // BIM_PLOT
        // =========================================================

        [CommandMethod("BIM_PLOT")]
        public void Plot()
        {
            // Execute returns at once if there is no active document.
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Execute(doc);
        }

        /// <summary>
        /// Esegue il comando BIM_PLOT sull'oggetto Document passato.
        /// </summary>
        public static void Execute(Autodesk.AutoCAD.ApplicationServices.Document doc)
        {
            if (doc == null) return;

            var db = doc.Database;
            var ed = doc.Editor;

            // The current layer name is read first because every derived layer name and the later
            // checks depend on it.
            string currentLayer = GetCurrentLayer(db);

            // Carica profilo attivo
            PlotProfile profile;
            // This transaction is committed before any prompt, so none is open while the user
            // answers.
            using (var tr = db.TransactionManager.StartTransaction())
            {
                profile = PlotProfileRepository.GetActive(db, tr);
                tr.Commit();
            }

            ed.WriteMessage($"\n{LOG_TAG} " + string.Format(Resource.bimPlotMsgLayerProfile, currentLayer, profile.Name, profile.ColorMode));

            // Scala
            int scaleDenominator = PromptScaleDenominator(ed);
            // -1 is the cancel value from PromptScaleDenominator, and returning here leaves the
            // drawing unchanged.
            if (scaleDenominator < 0) return;

            // Punto inserimento
            var pointOpts = new PromptPointOptions("\n" + LOG_TAG + " " + string.Format(Resource.bimPlotPrmInsertionPoint, scaleDenominator));
            pointOpts.AllowNone = false;
            var pointResult = ed.GetPoint(pointOpts);
            if (pointResult.Status != PromptStatus.OK) return;
            Point3d insertionPoint = pointResult.Value;

            // Esegui BIM_EXPLODE
            ed.WriteMessage($"\n{LOG_TAG} " + Resource.bimPlotMsgBuildingIntermediate);
            // Explode runs only after both prompts succeed. Its result is checked only indirectly,
            // by the _EXP layer test below.
            new BimExplodeCommand().Explode();

            string expLayer = currentLayer + EXP_SUFFIX;
            string pltLayer = currentLayer + PLT_SUFFIX;

            // The lock is taken because this transaction writes to model space and to the layer
            // table.
            using (doc.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var msBtr = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

                // If nothing was left on the _EXP layer, the abort discards this transaction, so
                // no _PLT layer is created and nothing is written.
                if (!LayerHasEntities(msBtr, tr, expLayer))
                {
                    ed.WriteMessage($"\n{LOG_TAG} " + string.Format(Resource.bimPlotErrNoBimEntities, currentLayer));
                    tr.Abort();
                    return;
                }

                // The plot layer must exist before the reference is moved onto it below.
                EnsurePlotLayerExists(db, tr, currentLayer, pltLayer);

                string blockDefName;
                var placedRefId = PlotBlockBuilder.Build(
                    db, tr, msBtr,
                    currentLayer, scaleDenominator, insertionPoint,
                    profile, out blockDefName);

                // On a failed build the transaction is still committed, so the purge of _EXP
                // entities and the _PLT layer made above are both kept.
                if (placedRefId.IsNull)
                {
                    PurgeExpLayer(msBtr, tr, expLayer);
                    ed.WriteMessage($"\n{LOG_TAG} " + Resource.bimPlotErrBlockBuildFailed);
                    tr.Commit();
                    return;
                }

                var blkRef = (BlockReference)tr.GetObject(placedRefId, OpenMode.ForWrite);
                blkRef.Layer = pltLayer;

                // These fields are exactly what RegeneratePlotBlock reads back to rebuild the
                // block at the same scale and point.
                var plotData = new PlotBlockRepository.PlotData
                {
                    SourceLayer = currentLayer,
                    ScaleDenominator = scaleDenominator,
                    InsertionPoint = insertionPoint,
                    BlockDefName = blockDefName,
                    ProfileName = profile.Name
                };
                PlotBlockRepository.Write(tr, placedRefId, plotData);

                // The purge runs after the tag is written, and its count is shown in the success
                // message.
                int purged = PurgeExpLayer(msBtr, tr, expLayer);

                tr.Commit();

                ed.WriteMessage($"\n{LOG_TAG} ✓ " + string.Format(Resource.bimPlotMsgBlockCreated,
                    blockDefName, scaleDenominator, profile.Name, purged));
                ed.WriteMessage($"\n           " + Resource.bimPlotHintUpdate);
            }

            // Reached only on success, because the early returns above skip it.
            ed.Regen();
        }

        // =========================================================
        // BIM_PLOT_UPDATE
        // =========================================================

        [CommandMethod("BIM_PLOT_UPDATE")]
        public void PlotUpdate()
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ExecuteUpdate(doc);
        }

        /// <summary>
        /// Esegue l'aggiornamento dei PlotBlock sull'oggetto Document passato.
        /// </summary>
        public static void ExecuteUpdate(Autodesk.AutoCAD.ApplicationServices.Document doc)
        {
            if (doc == null) return;

            var db = doc.Database;
            var ed = doc.Editor;

            string currentLayer = GetCurrentLayer(db);

            PlotProfile profile;
            var plotBlocks = new List<(ObjectId Id, PlotBlockRepository.PlotData Data)>();

            using (var tr = db.TransactionManager.StartTransaction())
            {
                profile = PlotProfileRepository.GetActive(db, tr);
                // CollectPlotBlocks keeps only references whose stored SourceLayer equals the
                // current layer, ignoring letter case.
                plotBlocks = CollectPlotBlocks(db, tr, currentLayer);
                tr.Commit();
            }

            ed.WriteMessage($"\n{LOG_TAG_UPDATE} " + string.Format(Resource.bimPlotMsgUpdateLayerProfile, currentLayer, profile.Name, profile.ColorMode));

            // Returning before Explode means the drawing is unchanged when there is nothing to
            // rebuild.
            if (plotBlocks.Count == 0)
            {
                ed.WriteMessage($"\n{LOG_TAG_UPDATE} " + string.Format(Resource.bimPlotMsgNoPlotBlocks, currentLayer));
                return;
            }

            ed.WriteMessage($"\n{LOG_TAG_UPDATE} " + string.Format(Resource.bimPlotMsgBlocksToRegenerate, plotBlocks.Count));

            ed.WriteMessage($"\n{LOG_TAG_UPDATE} " + Resource.bimPlotMsgBuildingIntermediate);
            // A single Explode serves every block in the loop, and each rebuild reads the same
            // _EXP contents.
            new BimExplodeCommand().Explode();

            string expLayer = currentLayer + EXP_SUFFIX;

            using (doc.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var msBtr = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

                int updatedCount = 0;
                foreach (var (blkRefId, plotData) in plotBlocks)
                {
                    // A failure on one block returns false, its own nested transaction is
                    // aborted so its old reference and definition are kept, and the loop goes on.
                    // The whole transaction still commits, so blocks that were rebuilt are kept
                    // even if others fail.
                    using (var blockTr = db.TransactionManager.StartTransaction())
                    {
                        // Model space is reopened through the inner transaction, so the changes a
                        // rebuild makes belong to it and are rolled back if it aborts.
                        var blockMsBtr = (BlockTableRecord)blockTr.GetObject(msBtr.ObjectId, OpenMode.ForWrite);
                        if (RegeneratePlotBlock(db, blockTr, blockMsBtr, ed, blkRefId, plotData, profile))
                        {
                            blockTr.Commit();
                            updatedCount++;
                        }
                        else
                            blockTr.Abort();
                    }
                }

                // The purge runs in the outer transaction after the loop, even when every rebuild
                // failed.
                int purged = PurgeExpLayer(msBtr, tr, expLayer);
                tr.Commit();

                ed.WriteMessage($"\n{LOG_TAG_UPDATE} ✓ " + string.Format(Resource.bimPlotMsgUpdateDone,
                    updatedCount, plotBlocks.Count, currentLayer, purged));
            }

            ed.Regen();
        }

        [CommandMethod("BIM_PLOT_UPDATE_ALL")]
        public void PlotUpdateAll()
        {
            // Calls the same ExecuteUpdate as BIM_PLOT_UPDATE, with the same current-layer filter.
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ExecuteUpdate(doc);
        }

        // =========================================================
        // RIGENERAZIONE
        // =========================================================

        private static bool RegeneratePlotBlock(
            Database db,
            Transaction tr,
            BlockTableRecord msBtr,
            Editor ed,
            ObjectId blkRefId,
            PlotBlockRepository.PlotData plotData,
            PlotProfile activeProfile)
        {
            // The old reference is erased first. If opening or erasing it throws, false is
            // returned before any other change is made.
            try
            {
                var blkRef = (BlockReference)tr.GetObject(blkRefId, OpenMode.ForWrite);
                if (!blkRef.IsErased)
                    blkRef.Erase();
            }
            catch
            {
                ed.WriteMessage($"\n{LOG_TAG} " + string.Format(Resource.bimPlotErrCannotDeleteBlock, plotData.BlockDefName));
                return false;
            }

            // The old definition is purged by the name stored in PlotData, after its reference has
            // been erased.
            PlotBlockBuilder.PurgeBlockDefinition(db, tr, plotData.BlockDefName);

            // The layer comes from the stored SourceLayer, which matches the current layer up to
            // letter case because of the filter in CollectPlotBlocks.
            string pltLayer = plotData.SourceLayer + PLT_SUFFIX;
            // This recreates the _PLT layer if it was deleted after the first plot.
            EnsurePlotLayerExists(db, tr, plotData.SourceLayer, pltLayer);

            string newBlockDefName;
            var newBlockRefId = PlotBlockBuilder.Build(
                db, tr, msBtr,
                plotData.SourceLayer, plotData.ScaleDenominator,
                plotData.InsertionPoint, activeProfile,
                out newBlockDefName);

            // When false is returned, the caller aborts the nested transaction, which restores the
            // erased reference and the purged definition.
            if (newBlockRefId.IsNull)
            {
                ed.WriteMessage($"\n{LOG_TAG} " + string.Format(Resource.bimPlotErrNoExpEntities, plotData.SourceLayer));
                return false;
            }

            var newBlkRef = (BlockReference)tr.GetObject(newBlockRefId, OpenMode.ForWrite);
            newBlkRef.Layer = pltLayer;

            // Scale and insertion point are carried over. The definition name and profile name are
            // replaced with the new build's values.
            var newPlotData = new PlotBlockRepository.PlotData
            {
                SourceLayer = plotData.SourceLayer,
                ScaleDenominator = plotData.ScaleDenominator,
                InsertionPoint = plotData.InsertionPoint,
                BlockDefName = newBlockDefName,
                ProfileName = activeProfile.Name
            };
            PlotBlockRepository.Write(tr, newBlockRefId, newPlotData);

            return true;
        }

        // =========================================================
        // HELPERS
        // =========================================================

        private static void EnsurePlotLayerExists(Database db, Transaction tr,
            string sourceLayerName, string plotLayerName)
        {
            // The layer table is opened for read and upgraded only when the plot layer is missing.
            // An existing plot layer is left as it is, even if its properties differ from the
            // source layer.
            var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            if (!lt.Has(plotLayerName))
            {
                lt.UpgradeOpen();
                // The source layer is looked up by name, so it is expected to exist in the layer
                // table.
                var sourceLayerRec = (LayerTableRecord)tr.GetObject(lt[sourceLayerName], OpenMode.ForRead);

                // Only color, lineweight and linetype are copied from the source layer, and the
                // new layer is made plottable. Other properties keep their defaults.
                var newLayerRec = new LayerTableRecord
                {
                    Name = plotLayerName,
                    Color = sourceLayerRec.Color,
                    LineWeight = sourceLayerRec.LineWeight,
                    LinetypeObjectId = sourceLayerRec.LinetypeObjectId,
                    IsPlottable = true
                };

                // The record is added to the table and then registered with the transaction, so it
                // is committed or rolled back along with it.
                lt.Add(newLayerRec);
                tr.AddNewlyCreatedDBObject(newLayerRec, true);
            }
        }

        private static List<(ObjectId, PlotBlockRepository.PlotData)> CollectPlotBlocks(
            Database db, Transaction tr, string currentLayer)
        {
            var result = new List<(ObjectId, PlotBlockRepository.PlotData)>();

            var msBtr = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

            foreach (ObjectId id in msBtr)
            {
                // The class is checked on the ObjectId, so non-reference objects are skipped
                // without being opened.
                if (!id.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(BlockReference)))) continue;
                if (!PlotBlockRepository.HasPlotData(tr, id)) continue;

                var data = PlotBlockRepository.Read(tr, id);
                // References whose data cannot be read are skipped, not reported.
                if (data == null) continue;
                if (!string.Equals(data.SourceLayer, currentLayer, StringComparison.OrdinalIgnoreCase)) continue;

                result.Add((id, data));
            }

            return result;
        }

        private static int PurgeExpLayer(BlockTableRecord msBtr, Transaction tr, string expLayer)
        {
            // Ids are gathered first and erased in a second pass, so model space is not changed
            // while it is being enumerated.
            var toErase = new List<ObjectId>();
            foreach (ObjectId id in msBtr)
            {
                Entity ent;
                // Objects that fail to open or are not entities are skipped.
                try { ent = (Entity)tr.GetObject(id, OpenMode.ForRead); }
                catch { continue; }

                if (string.Equals(ent.Layer, expLayer, StringComparison.OrdinalIgnoreCase))
                    toErase.Add(id);
            }

            foreach (var id in toErase)
            {
                // A failed erase is ignored, and the returned count is the number of matches
                // found, whether or not each erase worked.
                try
                {
                    var ent = (Entity)tr.GetObject(id, OpenMode.ForWrite);
                    if (!ent.IsErased) ent.Erase();
                }
                catch { }
            }

            return toErase.Count;
        }

        private static bool LayerHasEntities(BlockTableRecord msBtr, Transaction tr, string layerName)
        {
            // The loop stops at the first match, and empty model space gives false.
            foreach (ObjectId id in msBtr)
            {
                Entity ent;
                try { ent = (Entity)tr.GetObject(id, OpenMode.ForRead); }
                catch { continue; }

                if (string.Equals(ent.Layer, layerName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        private static int PromptScaleDenominator(Editor ed)
        {
            // The prompt text is built from the scale list and the default, for example
            // "1/50/100/200/500" with 100.
            var kwOpts = new PromptKeywordOptions("\n" + string.Format(Resource.bimPlotPrmScaleDenominator,
                string.Join("/", AvailableScales), DEFAULT_SCALE));
            foreach (int s in AvailableScales)
                kwOpts.Keywords.Add(s.ToString());
            // AllowNone lets a bare Enter come back as PromptStatus.None, which maps to
            // DEFAULT_SCALE.
            kwOpts.AllowNone = true;

            var result = ed.GetKeywords(kwOpts);
            if (result.Status == PromptStatus.Cancel) return -1;
            if (result.Status == PromptStatus.None) return DEFAULT_SCALE;

            // The keywords limit answers to the listed values, so "200" parses to 200. Any text
            // that fails to parse falls back to 100.
            int scale = int.TryParse(result.StringResult, out int parsed) ? parsed : DEFAULT_SCALE;
            return scale;
        }

        private static string GetCurrentLayer(Database db)
        {
            using (var tr = db.TransactionManager.StartTransaction())
            {
                // Clayer is the ObjectId of the drawing's current layer, and its record is opened
                // only to read the name.
                var layerRec = (LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead);
                string name = layerRec.Name;
                tr.Commit();
                return name;
            }
        }
    }
}
