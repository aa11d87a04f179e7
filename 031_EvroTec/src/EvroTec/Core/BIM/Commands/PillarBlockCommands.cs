/*
 * Provides three AutoCAD commands that manage pillar blocks whose names start with PIL_: listing
 * them, importing them from a template DWG, and inserting one interactively. All three rely on
 * ExecutePillarBlockList. It scans the drawing's PIL_ definitions, counts their model-space
 * references, and measures each definition's closed polyline on layer _VOID. Import clones missing
 * PIL_ definitions into the drawing and then rescans it to report what it found. Insert reads
 * elevations for the current layer from LevelManager, keeps only blocks that have a _VOID outline,
 * asks which block to use, and runs a two-stage jig for point and rotation. It then appends the
 * reference and saves a PillarModel for it in the same transaction.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EvroTec.Core.BIM.Commands
{
    public class PillarBlockCommands
    {
        /// <summary>
        /// Tolerance with two uses: the minimum pillar height in drawing units, and the rotation in
        /// radians below which the reference keeps its default rotation of 0.
        /// </summary>
        private const double TOLL = 0.001;

        /// <summary>
        /// Read-only report. The transaction is aborted on both exit paths because nothing is
        /// changed, and the scan needs no document lock.
        /// </summary>
        [CommandMethod("PIL_BLOCK_LIST")]
        public void PillarBlockList()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            ed.WriteMessage("\n═══════════════════════════════════════════════════");
            ed.WriteMessage("\n  PIL_BLOCK_LIST — Libreria blocchi pilastro PIL_");
            ed.WriteMessage("\n═══════════════════════════════════════════════════");

            using var tr = db.TransactionManager.StartTransaction();
            List<PillarBlockInfo> blocks = ExecutePillarBlockList(db, tr);

            if (blocks.Count == 0)
            {
                ed.WriteMessage("\n  Nessun blocco PIL_ nel disegno.");
                ed.WriteMessage("\n  Usa PIL_BLOCK_IMPORT per importare blocchi da un DWG template.\n");
                tr.Abort();
                return;
            }

            // Listed alphabetically by name. The size suffix appears only when a void outline was
            // found, because width and depth come from that outline's extents.
            foreach (PillarBlockInfo info in blocks.OrderBy(i => i.BlockName))
            {
                string dynMark = info.IsDynamic ? " [DYN]" : "";
                string voidMark = info.HasVoidPolyline ? " ✓_VOID" : " ✗_VOID";
                string sizeInfo = info.HasVoidPolyline
                    ? $" [{info.VoidWidth:F2}×{info.VoidDepth:F2}m]"
                    : "";
                string instanceInfo = info.InstanceCount > 0
                    ? $" | {info.InstanceCount} ins."
                    : " | nessuna istanza";

                ed.WriteMessage($"\n  {info.BlockName}{dynMark}{voidMark}{sizeInfo}{instanceInfo}");

                if (info.IsDynamic && info.DynamicParams.Count > 0)
                {
                    foreach (string param in info.DynamicParams)
                        ed.WriteMessage($"\n      ↳ {param}");
                }

                if (!info.HasVoidPolyline)
                    ed.WriteMessage("\n      ⚠ Nessuna LWPOLYLINE chiusa su layer \"_VOID\" — non utilizzabile come pilastro");
            }

            // A block counts as valid here when it has a closed _VOID polyline. This is the same
            // filter that PIL_BLOCK_INSERT applies.
            ed.WriteMessage($"\n\n  Totale: {blocks.Count} blocchi PIL_" +
                            $" ({blocks.Count(i => i.HasVoidPolyline)} validi," +
                            $" {blocks.Count(i => i.IsDynamic)} dinamici)");
            ed.WriteMessage("\n═══════════════════════════════════════════════════\n");

            tr.Abort();
        }

        /// <summary>
        /// Interactive wrapper around ExecutePillarBlockImport that prints its counters. It checks
        /// the file itself so that it can report a missing path, whereas the static method returns
        /// an empty result silently.
        /// </summary>
        [CommandMethod("PIL_BLOCK_IMPORT")]
        public void PillarBlockImport()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            PromptOpenFileOptions options = new("\nPercorso DWG con blocchi PIL_: ")
            {
                Filter = "DWG (*.dwg)|*.dwg",
                PreferCommandLine = true
            };

            PromptFileNameResult result = ed.GetFileNameForOpen(options);
            if (result.Status != PromptStatus.OK) return;

            string templatePath = result.StringResult;
            if (!File.Exists(templatePath))
            {
                ed.WriteMessage($"\n  Errore: file non trovato: \"{templatePath}\"");
                return;
            }

            ed.WriteMessage($"\n  Import da: \"{templatePath}\"...");

            using DocumentLock docLock = doc.LockDocument();
            ImportResult importResult = ExecutePillarBlockImport(db, templatePath);

            ed.WriteMessage($"\n\n  Importati: {importResult.Imported} blocchi PIL_");
            if (importResult.Imported > 0)
            {
                ed.WriteMessage("\n  ────────────────────────────────────────");
                foreach (PillarBlockInfo info in importResult.ImportedBlocks)
                {
                    string dyn = info.IsDynamic ? " [DYN]" : "";
                    string vd  = info.HasVoidPolyline ? " ✓_VOID" : " ✗_VOID (⚠ non usabile)";
                    ed.WriteMessage($"\n    + {info.BlockName}{dyn}{vd}");
                }
            }
            if (importResult.Skipped > 0)
                ed.WriteMessage($"\n  Già presenti (ignorati): {importResult.Skipped}");
            if (importResult.NotPil > 0)
                ed.WriteMessage($"\n  Blocchi non PIL_ (ignorati): {importResult.NotPil}");

            if (importResult.Imported > 0)
                ed.WriteMessage("\n\n  → Usa PIL_BLOCK_INSERT per inserire e taggare.");

            ed.WriteMessage("\n");
        }

        /// <summary>
        /// Works in three stages. It collects PIL_ definition ids from the template, drops those
        /// whose names already exist in the target, and clones the rest with WblockCloneObjects.
        /// Finally it rescans the target to describe the blocks. Example: the template holds PIL_A,
        /// PIL_B and DOOR, and the target already has PIL_A. The result is NotPil 1, Skipped 1 and
        /// Imported 1.
        /// </summary>
        public static ImportResult ExecutePillarBlockImport(
            Database db, string templatePath)
        {
            ImportResult result = new();

            if (!File.Exists(templatePath))
                return result;

            using Database templateDb = new(false, true);
            // The side database is created with no default drawing and no document, and it is read
            // in shared read mode with no password. The using declaration disposes it when the
            // method exits.
            templateDb.ReadDwgFile(templatePath, FileOpenMode.OpenForReadAndAllShare, true, "");

            List<string> blockNames = [];
            ObjectIdCollection blockIds = [];

            using (Transaction trTemp = templateDb.TransactionManager.StartTransaction())
            {
                BlockTable btTemp = (BlockTable)trTemp.GetObject(
                    templateDb.BlockTableId, OpenMode.ForRead);

                foreach (ObjectId id in btTemp)
                {
                    BlockTableRecord btr = (BlockTableRecord)trTemp.GetObject(
                        id, OpenMode.ForRead);

                    // Layouts, anonymous blocks and star-prefixed names are skipped without
                    // counting toward NotPil. Only named non-layout blocks that fail the prefix
                    // test are counted.
                    if (btr.IsLayout || btr.IsAnonymous ||
                        btr.Name.StartsWith("*"))
                        continue;

                    // The prefix test ignores case, so pil_col and PIL_COL both qualify.
                    if (!btr.Name.StartsWith(
                        "PIL_",
                        StringComparison.OrdinalIgnoreCase))
                    {
                        result.NotPil++;
                        continue;
                    }

                    blockNames.Add(btr.Name);
                    blockIds.Add(id);
                }

                trTemp.Commit();
            }

            if (blockIds.Count == 0)
                return result;

            using (OpenCloseTransaction trTarget =
                       db.TransactionManager.StartOpenCloseTransaction())
            {
                BlockTable bt = (BlockTable)trTarget.GetObject(
                    db.BlockTableId, OpenMode.ForRead);

                // The two lists stay aligned by index until this point. After filtering, blockIds
                // keeps only ids whose names are absent from the target, while blockNames still
                // holds every candidate name.
                ObjectIdCollection toImport = [];
                for (int i = 0; i < blockIds.Count; i++)
                {
                    if (bt.Has(blockNames[i]))
                        result.Skipped++;
                    else
                        toImport.Add(blockIds[i]);
                }
                blockIds = toImport;
            }

            if (blockIds.Count == 0)
                return result;

            IdMapping mapping = new();
            // The definitions are cloned with the target block table as owner.
            // DuplicateRecordCloning.Ignore leaves any same-named record in the target untouched.
            templateDb.WblockCloneObjects(
                blockIds,
                db.BlockTableId,
                mapping,
                DuplicateRecordCloning.Ignore,
                false);

            // Imported is the number of ids requested for cloning. It is not read back from the
            // mapping.
            result.Imported = blockIds.Count;

            using (OpenCloseTransaction trVerify =
                       db.TransactionManager.StartOpenCloseTransaction())
            {
                // The rescan gives each block its void, dynamic and instance details. Entries are
                // kept when their names match a template candidate name, ignoring case.
                List<PillarBlockInfo> allBlocks =
                    ExecutePillarBlockList(db, trVerify);

                foreach (PillarBlockInfo info in allBlocks)
                {
                    if (blockNames.Contains(
                        info.BlockName,
                        StringComparer.OrdinalIgnoreCase))
                        result.ImportedBlocks.Add(info);
                }
            }

            return result;
        }

        /// <summary>
        /// Runs the insertion with the parameters taken from the current style.
        /// </summary>
        [CommandMethod("PIL_BLOCK_INSERT")]
        public void PillarBlockInsert()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            PillarInsertParams p = PillarInsertParams.FromCurrentStyle();
            ExecutePillarBlockInsert(doc, p);
        }

        /// <summary>
        /// The steps are: read the level for the current layer, check the height, pick a valid
        /// block, jig its position and rotation, then insert it on the current layer and attach a
        /// PillarModel. Each failure or cancel returns with a message or silently, and it never
        /// throws except on null arguments.
        /// </summary>
        public static void ExecutePillarBlockInsert(Document doc, PillarInsertParams p)
        {
            ArgumentNullException.ThrowIfNull(doc);
            ArgumentNullException.ThrowIfNull(p);

            Database db = doc.Database;
            Editor ed = doc.Editor;

            // This call runs before any check or prompt, so it has already run when a later step
            // returns early.
            p.ApplyToCurrentStyle();

            // ── 1. Leggi quota dal layer corrente ────────────────────────────
            string currentLayer;
            Color layerColor;
            using (OpenCloseTransaction trTemp =
                db.TransactionManager.StartOpenCloseTransaction())
            {
                LayerTableRecord ltr = (LayerTableRecord)trTemp.GetObject(
                    db.Clayer, OpenMode.ForRead);
                currentLayer = ltr.Name;
                layerColor = ltr.Color;
            }

            // Elevations depend entirely on the current layer's name. Switching layers before
            // running the command changes the level that is used.
            LevelData currentLevel = LevelManager.Get(currentLayer);

            // Example: base elevation 0.00, top elevation 3.00, BaseOffset 0.10 and TopOffset
            // -0.20 give baseZ 0.10, topZ 2.80 and height 2.70. Any height below 0.001, including
            // a negative one, stops the command. These values serve only for this check and the
            // final message.
            double baseZ = currentLevel.BaseElevation + p.BaseOffset;
            double topZ = currentLevel.TopElevation + p.TopOffset;
            double height = topZ - baseZ;

            if (height < TOLL)
            {
                ed.WriteMessage($"\n  Errore: altezza {height:F2}m non valida.");
                return;
            }

            // ── 2. Scansiona blocchi disponibili (solo quelli con _VOID) ──────
            List<PillarBlockInfo> availableBlocks;
            using (OpenCloseTransaction trTemp =
                db.TransactionManager.StartOpenCloseTransaction())
            {
                // Only definitions with a closed _VOID polyline are offered. Sorting by name fixes
                // the numbering shown by PromptBlockSelection.
                availableBlocks = ExecutePillarBlockList(db, trTemp)
                    .Where(i => i.HasVoidPolyline)
                    .OrderBy(i => i.BlockName)
                    .ToList();
            }

            if (availableBlocks.Count == 0)
            {
                ed.WriteMessage(
                    "\n  Nessun blocco PIL_ valido nel disegno.\n" +
                    "  Usa PIL_BLOCK_IMPORT per importare blocchi con layer _VOID.\n");
                return;
            }

            string chosenName = p.BlockName;

            // ── 3. Se nessun blocco specificato → dialog selezione per numero ─
            if (string.IsNullOrEmpty(chosenName))
            {
                chosenName = PromptBlockSelection(ed, availableBlocks);
                if (chosenName == null) return;
            }
            else if (!availableBlocks.Any(i => i.BlockName.Equals(
                         chosenName, StringComparison.OrdinalIgnoreCase)))
            {
                ed.WriteMessage(
                    $"\n  Blocco \"{chosenName}\" non trovato o privo di _VOID.\n");
                return;
            }

            // ── 4. Jig: punto tracciato + rotazione in tempo reale ─────────────
            JigResult? jigResult = RunInsertJig(ed, db, chosenName, currentLayer);
            if (jigResult == null) return; // utente ha premuto ESC

            double rotation = jigResult.Value.RotationRad;
            // Conversion to degrees for the parameters and the message. For example, π/2 gives
            // 90.0.
            double rotationDeg = rotation * 180.0 / Math.PI;

            // ── 5. Inserisce via BlockReference.Rotation ─────────────────────
            PillarInsertParams inserimento = new()
            {
                BlockName     = chosenName,
                BaseOffset    = p.BaseOffset,
                TopOffset     = p.TopOffset,
                MaterialName  = p.MaterialName,
                RotationDeg   = rotationDeg,
            };

            ObjectId resultId = ObjectId.Null;

            using (DocumentLock docLock = doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // This runs inside the write transaction, so its changes commit or abort together
                // with the insertion.
                BimLayerUtils.EnsureVoidLayerHidden(db, tr);

                BlockTable bt = (BlockTable)tr.GetObject(
                    db.BlockTableId, OpenMode.ForRead);

                // The block is looked up again under the lock because the earlier lookups used
                // separate transactions.
                if (!bt.Has(chosenName))
                {
                    ed.WriteMessage($"\n  Errore: blocco \"{chosenName}\" non trovato.\n");
                    tr.Abort();
                    return;
                }

                ObjectId btrId = bt[chosenName];

                // Z is forced to 0 whatever elevation the jig point had.
                BlockReference br = new(
                    new Point3d(jigResult.Value.InsertPoint.X, jigResult.Value.InsertPoint.Y, 0),
                    btrId);

                // Scrivi la rotazione nel BlockReference.
                if (Math.Abs(rotation) > TOLL)
                    br.Rotation = rotation;

                // The layer name is assigned first, and EnsureLayer then creates it with the
                // captured color if it is missing. Because the name came from db.Clayer, the layer
                // normally exists and EnsureLayer returns at once.
                br.Layer = currentLayer;
                EnsureLayer(db, tr, currentLayer, layerColor);

                BlockTableRecord ms = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db),
                    OpenMode.ForWrite);

                // The reference must be appended to model space so that it has an ObjectId before
                // PillarRepository.Save can key the model to it.
                resultId = ms.AppendEntity(br);
                tr.AddNewlyCreatedDBObject(br, true);

                PillarModel model = new()
                {
                    BaseOffset   = inserimento.BaseOffset,
                    TopOffset    = inserimento.TopOffset,
                    MaterialName = inserimento.MaterialName,
                    Source       = PillarSource.Block,
                    BlockName    = chosenName
                };

                // The model is saved in the same transaction as the reference, so both are
                // committed together by the following Commit.
                PillarRepository.Save(tr, resultId, model);
                tr.Commit();
            }

            if (resultId != ObjectId.Null)
            {
                ed.WriteMessage(
                    $"\n  ✓ [{resultId.Handle}] \"{chosenName}\" inserito su \"{currentLayer}\"" +
                    $"\n    Z {baseZ:F2}→{topZ:F2}m  H={height:F2}m  Rot={rotationDeg:F1}°" +
                    $"\n  → Esegui PILLAR_3D per estrudere.\n");
                // Regen redraws the view after the reference was added and the _VOID layer was
                // handled.
                ed.Regen();
            }
        }

        // ── Dialog: selezione blocco per numero ───────────────────────────────
        private static string? PromptBlockSelection(
            Editor ed, List<PillarBlockInfo> available)
        {
            ed.WriteMessage("\n  Blocchi PIL_ disponibili:");
            for (int i = 0; i < available.Count; i++)
            {
                PillarBlockInfo b = available[i];
                string dyn = b.IsDynamic ? " [DYN]" : "";
                string size = $" [{b.VoidWidth:F2}×{b.VoidDepth:F2}m]";
                ed.WriteMessage($"\n    {i + 1}. {b.BlockName}{dyn}{size}");
            }

            if (available.Count == 1)
            {
                ed.WriteMessage($"\n  Unico blocco disponibile: \"{available[0].BlockName}\"");
                return available[0].BlockName;
            }

            // ≤ 20 blocchi: keyword (lista interattiva)
            // > 20 blocchi: prompt numerico puro
            if (available.Count <= 20)
            {
                PromptKeywordOptions pko = new("\nSeleziona blocco: ");
                foreach (PillarBlockInfo b in available)
                    pko.Keywords.Add(b.BlockName);
                pko.Keywords.Default = available[0].BlockName;
                pko.AllowNone        = false;

                PromptResult pkr = ed.GetKeywords(pko);
                // Only an OK status yields a name. Any other status returns null, which makes the
                // caller exit quietly.
                return pkr.Status == PromptStatus.OK ? pkr.StringResult : null;
            }
            else
            {
                PromptIntegerOptions pio = new(
                    $"\nNumero blocco (1-{available.Count}): ")
                {
                    LowerLimit     = 1,
                    UpperLimit     = available.Count,
                    DefaultValue   = 1,
                    UseDefaultValue = true,
                    AllowNone      = true
                };

                PromptIntegerResult pir = ed.GetInteger(pio);
                // The limits are 1 and available.Count, so subtracting 1 always gives a valid
                // index when the status is OK.
                return pir.Status == PromptStatus.OK
                    ? available[pir.Value - 1].BlockName
                    : null;
            }
        }

        // ── Jig: punto di inserimento + rotazione ─────────────────────────────
        // Fase 1 : trackPoint — un solo prompt drag, il punto si aggiorna runtime
        // Fase 2 : trackAngle — dopo il primo click, la rotazione si aggiorna runtime
        // Fase 3 : confirm    — secondo click conferma punto e angolo finali
        private static JigResult? RunInsertJig(
            Editor ed, Database db, string blockName, string layer)
        {
            ObjectId btrId;
            using (OpenCloseTransaction tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                // A missing block is reported to the caller as null, just like a cancel.
                if (!bt.Has(blockName)) return null;
                btrId = bt[blockName];
            }

            PillarInsertJig jig = new(btrId, layer);
            try
            {
                PromptResult res = ed.Drag(jig);
                if (res.Status != PromptStatus.OK)
                    return null;

                jig.AdvanceToRotation();
                res = ed.Drag(jig);
                if (res.Status != PromptStatus.OK && res.Status != PromptStatus.None)
                    return null;

                return new JigResult(jig.InsertionPoint, jig.FinalRotationRad);
            }
            finally
            {
                jig.Cleanup();
            }
        }

        /// <summary>
        /// Point and angle from the jig. The nullable wrapper lets null mean that the user
        /// cancelled.
        /// </summary>
        private readonly record struct JigResult(Point3d InsertPoint, double RotationRad);

        /// <summary>
        /// Counters filled by ExecutePillarBlockImport. NotPil counts named template blocks without
        /// the prefix, Skipped counts names already present in the target, and Imported counts ids
        /// sent to the clone.
        /// </summary>
        public sealed class ImportResult
        {
            public int Imported { get; set; }
            public int Skipped { get; set; }
            public int NotPil { get; set; }
            public List<PillarBlockInfo> ImportedBlocks { get; } = [];
        }

        // ── Scan blocchi PIL_ nel disegno corrente ────────────────────────────
        internal static List<PillarBlockInfo> ExecutePillarBlockList(Database db, Transaction tr) {
            List<PillarBlockInfo> result = [];

            BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);

            // The counts ignore case, so the later TryGetValue on the definition name matches
            // references whatever their case.
            Dictionary<string, int> usageCounts = new(StringComparer.OrdinalIgnoreCase);

            BlockTableRecord ms = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

            foreach (ObjectId entId in ms)
            {
                // The object class is checked before opening, so other entity types are never
                // opened.
                if (!entId.ObjectClass.IsDerivedFrom(
                        RXObject.GetClass(typeof(BlockReference))))
                    continue;

                BlockReference br = (BlockReference)tr.GetObject(entId, OpenMode.ForRead);
                // A dynamic reference's own name can differ from its definition's. Resolving it to
                // the dynamic definition name lets those instances be counted under the name the
                // second pass looks up.
                string resolvedName = br.IsDynamicBlock
                    ? GetDynamicBlockName(br, tr)
                    : br.Name;

                if (resolvedName.StartsWith(
                        "PIL_",
                        StringComparison.OrdinalIgnoreCase))
                {
                    if (!usageCounts.ContainsKey(resolvedName))
                        usageCounts[resolvedName] = 0;
                    usageCounts[resolvedName]++;
                }
            }

            foreach (ObjectId id in bt)
            {
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(id, OpenMode.ForRead);

                if (btr.IsLayout || btr.IsAnonymous || btr.Name.StartsWith("*"))
                    continue;

                if (!btr.Name.StartsWith(
                    "PIL_",
                    StringComparison.OrdinalIgnoreCase))
                    continue;

                PillarBlockInfo info = new()
                {
                    BlockName     = btr.Name,
                    IsDynamic     = btr.IsDynamicBlock,
                    InstanceCount = usageCounts.TryGetValue(btr.Name, out int cnt) ? cnt : 0,
                };

                // Starting at -1 means that even a degenerate zero-area outline gets its size
                // recorded. When several outlines exist, the one with the largest bounding box
                // wins. Example: 0.30×0.30 (0.09) and 0.40×0.50 (0.20) give width 0.40 and depth
                // 0.50.
                double largestArea = -1;

                foreach (ObjectId entId in btr)
                {
                    Entity? ent;
                    try
                    {
                        // Objects that fail to open are skipped, so the scan continues past them.
                        ent = tr.GetObject(entId, OpenMode.ForRead) as Entity;
                    }
                    catch
                    {
                        continue;
                    }

                    if (ent is null) continue;

                    if (!ent.Layer.Equals("_VOID", StringComparison.OrdinalIgnoreCase))
                        continue;

                    // Only a closed lightweight Polyline qualifies. Open ones and other curve
                    // types on _VOID are ignored.
                    if (ent is not Polyline pl || !pl.Closed)
                        continue;

                    // The flag is set before measuring, so if the extents call throws, the block
                    // stays valid with width and depth left unset.
                    info.HasVoidPolyline = true;

                    try
                    {
                        // These are axis-aligned extents in the definition's own coordinates. For
                        // a rotated or non-rectangular outline, w×d exceeds the true area.
                        Extents3d ext = pl.GeometricExtents;
                        double w = ext.MaxPoint.X - ext.MinPoint.X;
                        double d = ext.MaxPoint.Y - ext.MinPoint.Y;
                        double area = w * d;

                        if (area > largestArea)
                        {
                            largestArea = area;
                            info.VoidWidth = w;
                            info.VoidDepth = d;
                        }
                    }
                    catch { }
                }

                if (btr.IsDynamicBlock)
                {
                    try
                    {
                        // A throwaway reference at the origin, used only to read the definition's
                        // dynamic properties. Each property is listed as name, type code and a
                        // read-only mark.
                        BlockReference tmpBr = new(Point3d.Origin, id);
                        if (tmpBr.IsDynamicBlock)
                        {
                            foreach (DynamicBlockReferenceProperty prop in
                                     tmpBr.DynamicBlockReferencePropertyCollection)
                            {
                                string roMark = prop.ReadOnly ? " [RO]" : "";
                                info.DynamicParams.Add(
                                    $"{prop.PropertyName} ({prop.PropertyTypeCode}){roMark}");
                            }
                        }
                        tmpBr.Dispose();
                    }
                    catch { }
                }

                result.Add(info);
            }

            return result;
        }

        /// <summary>
        /// Returns the name of the dynamic definition the reference comes from. When there is no
        /// dynamic record or reading it fails, it falls back to the reference's own name.
        /// </summary>
        private static string GetDynamicBlockName(BlockReference br, Transaction tr)
        {
            try
            {
                if (!br.DynamicBlockTableRecord.IsNull)
                {
                    BlockTableRecord dynBtr = (BlockTableRecord)tr.GetObject(
                        br.DynamicBlockTableRecord, OpenMode.ForRead);
                    return dynBtr.Name;
                }
            }
            catch { }

            return br.Name;
        }

        /// <summary>
        /// Opens the layer table for read and upgrades it to write only when the layer is missing.
        /// The new record gets the given name and color and is registered with the caller's
        /// transaction.
        /// </summary>
        private static void EnsureLayer(
            Database db, Transaction tr, string layerName, Color color)
        {
            LayerTable lt = (LayerTable)tr.GetObject(
                db.LayerTableId, OpenMode.ForRead);

            if (lt.Has(layerName)) return;

            lt.UpgradeOpen();
            LayerTableRecord ltr = new()
            {
                Name  = layerName,
                Color = color
            };
            lt.Add(ltr);
            tr.AddNewlyCreatedDBObject(ltr, true);
        }
    }
}
