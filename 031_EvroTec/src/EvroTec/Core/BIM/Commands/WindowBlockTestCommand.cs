/*
 * Registers three AutoCAD commands that work on the active document. WINDOW_BLOCK_TEST takes a
 * picked line, polyline or arc that carries wall BIM data and loads its wall model and style. It
 * works out a base elevation, purges blocks on a derived layer, then inserts one block per window
 * and per opening recorded for that wall's handle, all inside one transaction. WINDOW_BLOCK_IMPORT
 * passes a chosen DWG path to DynamicBlockInserter. WINDOW_BLOCK_LIST prints the window styles
 * that have a block name, plus the named blocks in the drawing with the properties of the dynamic
 * ones.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Blocks;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Styles;

namespace EvroTec.Core.BIM.Commands;

/// <summary>
/// Comandi di test per il sistema di inserimento blocchi.
///
/// WINDOW_BLOCK_TEST  — Seleziona un muro e inserisce i blocchi delle finestre ad esso associate.
/// WINDOW_BLOCK_IMPORT — Importa blocchi da un template DWG.
/// WINDOW_BLOCK_LIST  — Lista blocchi disponibili nel disegno e stili con blocchi associati.
/// </summary>
public class WindowBlockTestCommand
{
    [CommandMethod("WINDOW_BLOCK_TEST")]
    public void WindowBlockTest()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        var db = doc.Database;
        var editor = doc.Editor;

        editor.WriteMessage("\n═══════════════════════════════════════════");
        editor.WriteMessage("\n  WINDOW_BLOCK_TEST — Test inserimento blocchi");
        editor.WriteMessage("\n═══════════════════════════════════════════");

        // ── Seleziona muro ──────────────────────────────────
        var opts = new PromptEntityOptions("\nSeleziona muro BIM: ");
        opts.SetRejectMessage("\nEntità non valida.");
        // The second argument evaluates to true, so only these exact classes are accepted, not
        // classes derived from them. AutoCAD requires SetRejectMessage to be called before
        // AddAllowedClass, so those calls must keep this order.
        opts.AddAllowedClass(typeof(Line), !false);
        opts.AddAllowedClass(typeof(Polyline), !false);
        opts.AddAllowedClass(typeof(Arc), !false);

        var result = editor.GetEntity(opts);
        if (result.Status != PromptStatus.OK) return;

        int totalInserted = 0;

        // The document lock is needed because model space is written below. Nothing is committed
        // until the end, so the purge and every insertion are kept together or, if an exception
        // escapes, discarded when the uncommitted transaction is disposed.
        using (var docLock = doc.LockDocument())
        using (var tr = db.TransactionManager.StartTransaction())
        {
            var entity = tr.GetObject(result.ObjectId, OpenMode.ForRead) as Entity;
            // The cast also yields baseCurve, which every insertion receives as the wall path
            // along which CenterParam values are placed.
            if (entity == null || entity is not Curve baseCurve)
            {
                editor.WriteMessage("\nEntità non è una curva.");
                tr.Abort();
                return;
            }

            // Each early exit aborts the still-unmodified transaction explicitly before returning.
            if (!WallRepository.HasBimData(result.ObjectId, tr))
            {
                editor.WriteMessage("\nEntità non ha dati BIM_WALL.");
                tr.Abort();
                return;
            }

            var wallModel = WallRepository.Load(tr, result.ObjectId);
            // The null-conditional chain lets the style lookup run even when Load returned null;
            // the combined check below then rejects both cases.
            var wallStyle = StyleManager.Get(wallModel?.Style?.StyleName);
            if (wallModel == null || wallStyle == null)
            {
                editor.WriteMessage("\nDati muro incompleti.");
                tr.Abort();
                return;
            }

            // The wall's handle string is the key for both the window and the opening repository
            // lookups, and it is stored as HostWallHandle in each window's block link.
            string wallUid = result.ObjectId.Handle.ToString();
            string layerName = entity.Layer;
            var level = LevelManager.Get(entity.Layer);
            // For example, a level BaseElevation of 3.00 plus a wall BaseHeight of 0.10 gives
            // baseZ = 3.10, which is passed unchanged to every insertion.
            double baseZ = level.BaseElevation + wallModel.Params.BaseHeight;

            editor.WriteMessage($"\n  Muro: [{wallUid}] Style={wallModel.Style.StyleName} " +
                $"Thickness={wallStyle.Thickness:F2}m BaseZ={baseZ:F2}m");

            // Purge blocchi vecchi
            string blockLayerName = $"{layerName}_BLK";
            // Model space is opened for write because both the purge and the insertions change it.
            // The purged layer is the wall layer plus "_BLK", so a wall on "A-WALL" clears
            // "A-WALL_BLK".
            var ms = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
            DynamicBlockInserter.PurgeBlocksOnLayer(ms, tr, blockLayerName);

            // ── Inserisci blocchi per ogni finestra ─────────
            var windows = WindowRepository.GetWindowsForWall(wallUid);
            editor.WriteMessage($"\n  Finestre trovate: {windows.Count}");

            foreach (var win in windows)
            {
                // A window with an unknown style is reported and skipped without being counted.
                var windowStyle = WindowStyleManager.Get(win.Model.StyleName);
                if (windowStyle == null)
                {
                    editor.WriteMessage($"\n  [{win.Model.StyleName}] Stile non trovato → skip");
                    continue;
                }

                editor.WriteMessage($"\n  [{win.Model.StyleName}] W={windowStyle.Width:F2}m" +
                    $" H={windowStyle.Height:F2}m Sill={windowStyle.SillHeight:F2}m" +
                    $" Block={windowStyle.BlockName ?? "(nessuno)"}");

                // A style without a block name inserts nothing here; the message reports a
                // rectangular cut instead.
                if (string.IsNullOrEmpty(windowStyle.BlockName))
                {
                    editor.WriteMessage(" → nessun blocco, foratura rettangolare");
                    continue;
                }

                // isOpening: false marks this as a window insertion. The wall's justification
                // offset and normal flip are passed so the block is placed the same way as the
                // wall.
                var blockId = DynamicBlockInserter.InsertWindowBlock(
                    tr, db, ms, baseCurve,
                    wallStyle.Thickness, windowStyle,
                    win.Model.CenterParam, baseZ,
                    wallModel.Params.JustificationOffset, wallModel.Params.FlipNormal,
                    layerName, win.Id, isOpening: false);

                // ObjectId.Null signals a failed insertion. Only successful ones are counted and
                // linked.
                if (blockId != ObjectId.Null)
                {
                    totalInserted++;
                    editor.WriteMessage($" → blocco inserito [{blockId.Handle}]");

                    // Salva link per monitoraggio stiramento
                    var blr = (BlockReference)tr.GetObject(blockId, OpenMode.ForWrite);
                    BlockChangeMonitor.SaveBlockLink(tr, blr, new BlockChangeMonitor.BlockLink
                    {
                        HostWallHandle = wallUid,
                        CenterParam = win.Model.CenterParam,
                        StyleName = win.Model.StyleName
                    });
                }
                else
                {
                    editor.WriteMessage($" → ERRORE inserimento blocco '{windowStyle.BlockName}'");
                }
            }

            // ── Inserisci blocchi per aperture ──────────────
            var openings = OpeningBlockRepository.GetOpeningsForWall(wallUid);
            editor.WriteMessage($"\n  Aperture trovate: {openings.Count}");

            foreach (var op in openings)
            {
                // Openings have no style of their own; ClassName serves as both the style name and
                // the block name.
                string blockName = op.Model.ClassName;
                if (string.IsNullOrEmpty(blockName))
                {
                    editor.WriteMessage($"\n  [apertura] Nessun ClassName → skip");
                    continue;
                }

                // A temporary WindowStyle is built from the opening's own width, height and sill
                // height so the same inserter can be reused.
                var opStyle = new WindowStyle
                {
                    StyleName = blockName,
                    Width = op.Model.Width,
                    Height = op.Model.Height,
                    SillHeight = op.Model.SillHeight,
                    BlockName = blockName
                };

                var blockId = DynamicBlockInserter.InsertWindowBlock(
                    tr, db, ms, baseCurve,
                    wallStyle.Thickness, opStyle,
                    op.Model.CenterParam, baseZ,
                    wallModel.Params.JustificationOffset, wallModel.Params.FlipNormal,
                    layerName, op.Id, isOpening: true);

                // Unlike windows, a failed opening insertion prints nothing and is simply not
                // counted.
                if (blockId != ObjectId.Null)
                {
                    totalInserted++;
                    editor.WriteMessage($"\n  Blocco apertura inserito [{blockId.Handle}]");
                }
            }

            tr.Commit();
        }

        editor.WriteMessage($"\n\n  Risultato: {totalInserted} blocchi inseriti.");
        editor.WriteMessage("\n═══════════════════════════════════════════\n");

        // The regeneration runs only when at least one block was inserted.
        if (totalInserted > 0)
            editor.Regen();
    }

    // ═══════════════════════════════════════════════════════════
    //  WINDOW_BLOCK_IMPORT
    // ═══════════════════════════════════════════════════════════

    [CommandMethod("WINDOW_BLOCK_IMPORT")]
    public void WindowBlockImport()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        var db = doc.Database;
        var editor = doc.Editor;

        var opts = new PromptOpenFileOptions("\nPercorso DWG template blocchi: ")
        {
            Filter = "DWG (*.dwg)|*.dwg"
        };

        // A cancelled or failed file prompt ends the command without touching the database.
        var result = editor.GetFileNameForOpen(opts);
        if (result.Status != PromptStatus.OK) return;

        string path = result.StringResult;

        // The lock is held because the import writes block definitions into the active database.
        // The returned count is echoed together with the path.
        using (var docLock = doc.LockDocument())
        {
            int count = DynamicBlockInserter.ImportBlocksFromTemplate(db, path, null);
            editor.WriteMessage($"\n  Importati {count} blocchi da '{path}'");
        }
    }

    // ═══════════════════════════════════════════════════════════
    //  WINDOW_BLOCK_LIST
    // ═══════════════════════════════════════════════════════════

    [CommandMethod("WINDOW_BLOCK_LIST")]
    public void WindowBlockList()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        var db = doc.Database;
        var editor = doc.Editor;

        editor.WriteMessage("\n═══════════════════════════════════════════");
        editor.WriteMessage("\n  WINDOW_BLOCK_LIST — Blocchi disponibili");
        editor.WriteMessage("\n═══════════════════════════════════════════");

        // Stili finestra con blocchi
        editor.WriteMessage("\n\n  Stili finestra con blocco associato:");
        foreach (var name in WindowStyleManager.StyleNames)
        {
            var ws = WindowStyleManager.Get(name);
            // Only styles with a non-empty BlockName are listed.
            if (!string.IsNullOrEmpty(ws.BlockName))
            {
                editor.WriteMessage($"\n    {name} → Block='{ws.BlockName}'");
            }
        }

        // Blocchi nel disegno
        editor.WriteMessage("\n\n  Blocchi nel disegno:");
        // The transaction is disposed when the method ends. It is aborted explicitly at the end
        // because nothing is changed.
        using var tr = db.TransactionManager.StartTransaction();
        var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);

        int blockCount = 0;
        foreach (ObjectId btrId in bt)
        {
            var btr = (BlockTableRecord)tr.GetObject(btrId, OpenMode.ForRead);
            // Layout records, anonymous blocks and names starting with "*" are skipped, and
            // blockCount includes only the blocks that remain.
            if (btr.IsLayout || btr.IsAnonymous || btr.Name.StartsWith("*")) continue;

            string dynFlag = btr.IsDynamicBlock ? " [DYN]" : "";
            editor.WriteMessage($"\n    {btr.Name}{dynFlag}");

            if (btr.IsDynamicBlock)
            {
                try
                {
                    // This reference exists only in memory and is never added to the database. It
                    // is created just to enumerate the dynamic properties and is disposed
                    // explicitly afterwards.
                    var br = new BlockReference(Point3d.Origin, btrId);
                    if (br.IsDynamicBlock)
                    {
                        foreach (DynamicBlockReferenceProperty prop
                            in br.DynamicBlockReferencePropertyCollection)
                        {
                            // Read-only properties are tagged [RO], and each line also shows the
                            // property's type code.
                            string ro = prop.ReadOnly ? " [RO]" : "";
                            editor.WriteMessage($"\n      ↳ {prop.PropertyName} ({prop.PropertyTypeCode}){ro}");
                        }
                    }
                    br.Dispose();
                }
                catch
                {
                    // Any exception while reading the properties is caught here, so the listing
                    // continues with the next block.
                    editor.WriteMessage($"\n      (impossibile leggere parametri)");
                }
            }
            blockCount++;
        }

        editor.WriteMessage($"\n\n  Blocchi totali: {blockCount}");
        editor.WriteMessage("\n═══════════════════════════════════════════\n");

        tr.Abort(); // Solo lettura
    }
}
