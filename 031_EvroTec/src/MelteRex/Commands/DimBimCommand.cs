/*
 * Registers AutoCAD commands that add, remove, import and export BIM dimensions in model space.
 * The dimensioning commands prompt for a region, build a parameter record, and pass it to the 2D
 * or 3D engine under a document lock, then print the engine's message. The clear commands scan
 * model space and erase only those dimensions whose extension dictionary holds a given marker key.
 * The style commands work inside a transaction, and after commit they invalidate the unit
 * converter cache before reading the unit name. Parameters and the manual centre are shared with
 * BIMDimPanel through its static members. The 3D commands switch to a view-aligned UCS before
 * picking and restore the previous UCS in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using MelteRex.Core.BIM.Dimensioning;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;


using EvroTec.Properties;
namespace MelteRex.Commands
{
    /// <summary>
    /// Comandi AutoCAD per il dimensionamento BIM delle planimetrie.
    ///
    /// Uso:
    ///   DIM_BIM           > dimensiona tutti gli assi nella selezione
    ///   DIM_BIM_WALL      > solo pareti e aperture (senza griglia né strutturali)
    ///   DIM_BIM_CLEAR     > cancella le dimensioni BIM dello spazio modello
    ///   DIM_BIM_STYLE     > crea/aggiorna lo stile EVROTEC_DIM senza dimensionare
    ///   DIM_BIM_SETCENTER > imposta il centro manuale (Invio = automatico)
    /// </summary>
    public sealed class DimBimCommand
    {
        // -------------------------------------------------------------------
        // DIM_BIM – dimensionamento completo con selezione
        // -------------------------------------------------------------------
        [CommandMethod("DIM_BIM")]
        public void CmdDimBim()
        {
            // Each command stops silently when no drawing is active, so none of the later calls
            // runs without a document.
            Document? doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            Editor ed = doc.Editor;

            // If either corner prompt is cancelled, the command ends before any lock is taken or
            // the database is touched.
            if (!PromptSelectionBox(ed, out Extents2d box))
                return;

            // When the panel holds parameters, a record copy is made with only the selection box
            // replaced, so the panel's other choices carry over. Otherwise defaults are built from
            // the database, the box and the current layer name.
            BimDimParams p = MelteRex.UI.Panels.BIMDimPanel.CurrentParams is { } existing
                ? existing with { SelectionBox = box }
                : BimDimParams.CreateDefault(doc.Database, box, GetCurrentLayer(doc));
            // ExecuteAndReport takes the document lock itself, so this command holds none.
            ExecuteAndReport(doc, ed, p);
        }

        // -------------------------------------------------------------------
        // DIM_BIM_WALL – solo pareti, senza griglia né strutturali
        // -------------------------------------------------------------------
        [CommandMethod("DIM_BIM_WALL")]
        public void CmdDimBimWall()
        {
            Document? doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            Editor ed = doc.Editor;

            if (!PromptSelectionBox(ed, out Extents2d box))
                return;

            // Unlike DIM_BIM, any parameters held by the panel are ignored. The defaults are
            // always the starting point, with the grid and structural flags forced off and
            // openings forced on.
            BimDimParams p = BimDimParams.CreateDefault(
                doc.Database, box, GetCurrentLayer(doc)) with
            {
                IncludeGrid       = false,
                IncludeStructural = false,
                IncludeOpenings   = true
            };

            ExecuteAndReport(doc, ed, p);
        }

        // -------------------------------------------------------------------
        // DIM_BIM_CLEAR – elimina dimensioni BIM dallo spazio modello
        // -------------------------------------------------------------------
        [CommandMethod("DIM_BIM_CLEAR")]
        public void CmdDimBimClear()
        {
            Document? doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            // The singular message is chosen only when exactly one dimension was erased. Zero and
            // every other count use the plural resource.
            int count = ExecuteClear(doc, doc.Database);
            doc.Editor.WriteMessage($"\nEvroTec DIM: {
                string.Format(count == 1
                    ? EvroTec.Properties.Resource.dimBimMsgRemovedOne
                    : EvroTec.Properties.Resource.dimBimMsgRemovedMany,
                    count)
                }");
        }

        // -------------------------------------------------------------------
        // DIM_BIM_STYLE – crea/aggiorna stile EVROTEC_DIM senza dimensionare
        // -------------------------------------------------------------------
        [CommandMethod("DIM_BIM_STYLE")]
        public void CmdDimBimStyle()
        {
            Document? doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            Database        db  = doc.Database;
            // The document is locked before the transaction starts, and both are disposed in
            // reverse order when the block ends.
            using (doc.LockDocument())
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
            {
                BimDimStyleManager.EnsureStyle(db, tr);
                tr.Commit();
                // The cache is invalidated only after the commit. This keeps the unit name printed
                // below, and later conversions, from coming from a value cached before the style
                // was written.
                BimUnitConverter.InvalidateCache();

                doc.Editor.WriteMessage($"\nEvroTec DIM: {
                    string.Format(EvroTec.Properties.Resource.dimBimMsgStyleReady,
                        "EVROTEC_DIM",
                        BimUnitConverter.GetUnitName(db))
                    }");
            }
        }

        // -------------------------------------------------------------------
        // DIM_BIM_SETCENTER – imposta il centro manuale (Invio = automatico)
        // -------------------------------------------------------------------
        [CommandMethod("DIM_BIM_SETCENTER")]
        public void CmdDimBimSetCenter()
        {
            Document? doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            Editor ed = doc.Editor;

            // AllowNone lets the user press Enter, which returns status None instead of a point.
            PromptPointOptions ppo = new("\nEvroTec DIM > " + Resource.dimBimPrmCenter) { AllowNone = true };
            PromptPointResult ppr = ed.GetPoint(ppo);

            // Enter stores a null centre in the panel, which switches centring back to automatic.
            if (ppr.Status == PromptStatus.None)
            {
                MelteRex.UI.Panels.BIMDimPanel.SetManualCenter(null);
                ed.WriteMessage("\nEvroTec DIM: " + Resource.dimBimMsgCenterAuto);
                return;
            }

            // Esc or any other non-OK status leaves the centre stored in the panel unchanged.
            if (ppr.Status != PromptStatus.OK) return;

            // The Z of the picked point is dropped, and only X and Y are stored.
            Autodesk.AutoCAD.Geometry.Point2d center =
                new Autodesk.AutoCAD.Geometry.Point2d(ppr.Value.X, ppr.Value.Y);
            MelteRex.UI.Panels.BIMDimPanel.SetManualCenter(center);
            ed.WriteMessage($"\nEvroTec DIM: {
                string.Format(Resource.dimBimMsgCenterManual, center.X, center.Y)
                }");
        }

        // -------------------------------------------------------------------
        // DIM_BIM_IMPORT – import dello stile da file
        // -------------------------------------------------------------------
        [CommandMethod("DIM_BIM_IMPORT")]
        public void CmdDimBimImport()
        {
            Document? doc  = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            Editor   ed = doc.Editor;
            Database db = doc.Database;

            // Prompt percorso file
            PromptStringOptions pso = new("\nEvroTec DIM > " + EvroTec.Properties.Resource.dimBimPrmImportPath)
            {
                AllowSpaces  = true,
                DefaultValue = BimDimStyleSerializer.SuggestExportPath(db)
            };

            // The suggested export path is offered as the default, so pressing Enter imports from
            // the file the export command would write.
            PromptResult pr = ed.GetString(pso);
            if (pr.Status != PromptStatus.OK) return;

            // Surrounding double quotes and spaces are stripped, so a path typed as "a b" in
            // quotes becomes a b. Spaces inside the path are kept because AllowSpaces is set.
            string filePath = pr.StringResult.Trim('"', ' ');

            // A missing file is reported before any lock or transaction is opened, so nothing in
            // the drawing changes.
            if (!File.Exists(filePath))
            {
                ed.WriteMessage($"\nEvroTec DIM [{
                    EvroTec.Properties.Resource.dimBimTagError}]: {
                    string.Format(EvroTec.Properties.Resource.dimBimErrFileNotFound, filePath)
                    }");
                return;
            }

            try
            {
                // Bounding box vuota
                Extents2d emptyBox = new(
                    Autodesk.AutoCAD.Geometry.Point2d.Origin,
                    Autodesk.AutoCAD.Geometry.Point2d.Origin);

                // The import receives a degenerate box with both corners at the origin, because
                // this command does not prompt for a region.
                using (doc.LockDocument())
                using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // If Import throws, the transaction is disposed without Commit, which aborts
                    // its changes, and the catch below prints the exception message.
                    BimDimStyleSerializer.Import(db, tr, filePath, emptyBox);
                    tr.Commit();
                    // As in DIM_BIM_STYLE, the cache is cleared after commit and before the unit
                    // name is read for the message.
                    BimUnitConverter.InvalidateCache();

                    string fileName = Path.GetFileName(filePath);
                    ed.WriteMessage($"\nEvroTec DIM: {
                        string.Format(EvroTec.Properties.Resource.dimBimMsgImported,
                            fileName,
                            BimUnitConverter.GetUnitName(db))
                        }");
                }
            }
            catch (System.Exception ex)
            {
                ed.WriteMessage($"\nEvroTec DIM [{
                    EvroTec.Properties.Resource.dimBimTagImportError}]: {ex.Message}");
            }
        }

        // -------------------------------------------------------------------
        // DIM_BIM_EXPORT – export dello stile verso il percorso suggerito
        // -------------------------------------------------------------------
        [CommandMethod("DIM_BIM_EXPORT")]
        public void CmdDimBimExport()
        {
            Document? doc  = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            Editor   ed = doc.Editor;
            Database db = doc.Database;

            // Without panel parameters, the export uses defaults with an origin-to-origin box and
            // a null layer.
            BimDimParams p = MelteRex.UI.Panels.BIMDimPanel.CurrentParams
                             ?? BimDimParams.CreateDefault(db,
                                    new Extents2d(
                                        Autodesk.AutoCAD.Geometry.Point2d.Origin,
                                        Autodesk.AutoCAD.Geometry.Point2d.Origin),
                                    null);

            // The target path is not prompted for. The suggested path is always used, and the
            // serializer decides what happens to an existing file there.
            string exportPath = BimDimStyleSerializer.SuggestExportPath(db);

            try
            {
                using (doc.LockDocument())
                using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // The export runs inside a committed transaction. Any exception skips the
                    // commit and is reported through the export error tag.
                    BimDimStyleSerializer.Export(db, tr, p, exportPath, "");
                    tr.Commit();
                    ed.WriteMessage($"\nEvroTec DIM: {
                        string.Format(EvroTec.Properties.Resource.dimBimMsgExported, exportPath)
                        }");
                }
            }
            catch (System.Exception ex)
            {
                ed.WriteMessage($"\nEvroTec DIM [{
                    EvroTec.Properties.Resource.dimBimTagExportError}]: {ex.Message}");
            }
        }

        // ===================================================================
        // Metodi di supporto
        // ===================================================================

        /// <summary>
        /// Esegue il dimensionamento in una transazione bloccante del documento.
        /// </summary>
        public static BimDimResult ExecuteDimBim(Document doc, BimDimParams p)
        {
            // The lock covers only the engine call and is released by the using statement even if
            // Execute throws. The result is passed back to the caller unchanged.
            using (doc.LockDocument())
                return BimDimEngine.Execute(doc, p);
        }

        /// <summary>Cancella le dimensioni BIM dello spazio modello. Restituisce il numero cancellato.</summary>
        public static int ExecuteClear(Document doc, Database db)
        {
            // Stays 0 and is returned as 0 when model space holds no marked dimension.
            int count = 0;
            using (doc.LockDocument())
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTableRecord ms = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

                // Raccoglie prima per evitare modifiche durante l'enumerazione
                List<ObjectId> toErase = new();
                foreach (ObjectId id in ms)
                    toErase.Add(id);

                // Only Dimension entities are considered, and each must have an extension
                // dictionary containing the key BIM_DIM_SRC. Other entities, and dimensions
                // without a dictionary, are left in place.
                foreach (ObjectId id in toErase)
                {
                    // Ids that are invalid or already erased are skipped, so opening them cannot
                    // fail.
                    if (!id.IsValid || id.IsErased) continue;
                    if (tr.GetObject(id, OpenMode.ForRead) is not Dimension dim)
                        continue;

                    // Controlla se ha il marker del sistema BIM nel dizionario di estensione
                    if (!dim.ExtensionDictionary.IsNull)
                    {
                        DBDictionary? extDict =
                            tr.GetObject(dim.ExtensionDictionary, OpenMode.ForRead) as DBDictionary;
                        if (extDict?.Contains("BIM_DIM_SRC") == true)
                        {
                            // The dimension was opened ForRead, so it must be upgraded to write
                            // before Erase is allowed.
                            dim.UpgradeOpen();
                            dim.Erase();
                            count++;
                        }
                    }
                }

                // The erasures take effect only here. An exception before this line leaves every
                // dimension in place, and the exception propagates to the caller.
                tr.Commit();
            }
            return count;
        }

        // =========================================================================
        // DIM_BIM3D
        // =========================================================================

        // -------------------------------------------------------------------
        // DIM_BIM3D – dimensionamento automatico con scelta precisione
        // -------------------------------------------------------------------
        [CommandMethod("DIM_BIM3D")]
        public void CmdDimBim3D()
        {
            Document? doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            Editor   ed = doc.Editor;
            Database db = doc.Database;

            // Prima selezione: scelta modalità precisione
            PromptKeywordOptions pko = new(
                "\nEvroTec DIM3D > " + string.Format(Resource.dimBim3dPrmPrecision, "Fast", "Exact"))
            {
                AllowNone = true
            };
            // The keywords are added with the same global, local and display names, so the plain
            // words Fast and Exact are what the user types or clicks.
            pko.Keywords.Add("Fast", "Fast", "Fast");
            pko.Keywords.Add("Exact", "Exact", "Exact");

            PromptResult pkr = ed.GetKeywords(pko);
            // Only an OK status with Exact selects Exact. Enter, Fast, and even Esc fall back to
            // Fast, and the command continues with the box prompt.
            var precision = (pkr.Status == PromptStatus.OK
                          && pkr.StringResult == "Exact")
                          ? Dim3DPrecision.Exact
                          : Dim3DPrecision.Fast;

            // Imposta UCS a vista corrente per calcolo coordinate locali
            Matrix3d prevUcs = ed.CurrentUserCoordinateSystem;
            // The previous UCS is saved first, and the switch happens before PromptBox3D, so the
            // picked points arrive in view-aligned coordinates. The finally block restores the
            // saved UCS on every exit, including a cancelled box prompt.
            ed.CurrentUserCoordinateSystem = GetViewAlignedUcs(doc);

            try
            {
                // Selezione bounding box
                if (!PromptBox3D(ed, out Extents3d box))
                    return;

                // This is read after the switch above, so the engine gets the view-aligned matrix
                // and not the user's original UCS; it is inverted, because the engine's UcsMatrix
                // maps WCS to UCS.
                Matrix3d    ucsToWorld   = ed.CurrentUserCoordinateSystem;
                // This is a unit vector, or the WCS Z axis when the view cannot be read.
                Vector3d    viewDir      = GetCurrentViewDirection(doc);

                // The 5000.0 passed as DepthTolerance goes through ToDrawingUnits, so the value
                // the engine receives depends on the drawing's units.
                BimDim3DParams p = BimDim3DParams.CreateDefault(
                    db, box, ucsToWorld.Inverse(), viewDir) with
                {
                    Precision         = precision,
                    DepthTolerance    = BimUnitConverter.ToDrawingUnits(db, 5000.0)
                };

                // The document is locked only for the engine call. The message prefix carries the
                // warning tag whenever the result reports failure.
                using (doc.LockDocument())
                {
                    var result = BimDim3DEngine.Execute(doc, p);
                    string prefix = result.Success ? "\nEvroTec DIM3D: " : $"\nEvroTec DIM3D [{Resource.dimBimTagWarning}]: ";
                    ed.WriteMessage($"{prefix}{result.Message}");
                }
            }
            finally
            {
                // Runs on every path out of the try, so the user's UCS is never left view-aligned.
                ed.CurrentUserCoordinateSystem = prevUcs;
            }
        }

        // -------------------------------------------------------------------
        // DIM_BIM3D_DIAG – diagnostica senza creare dimensioni
        // -------------------------------------------------------------------
        [CommandMethod("DIM_BIM3D_DIAG")]
        public void CmdDimBim3DDiag()
        {
            Document? doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            Editor   ed = doc.Editor;
            Database db = doc.Database;

            ed.WriteMessage($"\nEvroTec DIM3D DIAG: {EvroTec.Properties.Resource.dimBim3dDiagMsgStart}");

            // Scelta precisione
            PromptKeywordOptions pko = new(
                "\nEvroTec DIM3D DIAG > " + string.Format(EvroTec.Properties.Resource.dimBim3dDiagPrmPrecision, "Fast", "Exact"))
            {
                AllowNone = true
            };
            pko.Keywords.Add("Fast", "Fast", "Fast");
            // Exact is added with the visible flag false and the enabled flag true. It stays out
            // of the keyword list but is still accepted when typed.
            pko.Keywords.Add("Exact", "Exact", "Exact", false, true);

            PromptResult pkr = ed.GetKeywords(pko);
            // Unlike DIM_BIM3D, Esc here ends the command. Only OK and Enter (None) continue, and
            // Enter gives Fast.
            if (pkr.Status != PromptStatus.OK && pkr.Status != PromptStatus.None) return;
            var precision = (pkr.Status == PromptStatus.OK
                          && pkr.StringResult == "Exact")
                          ? Dim3DPrecision.Exact
                          : Dim3DPrecision.Fast;

            // Setup UCS e direzione vista (stesso pattern di DIM_BIM3D)
            Matrix3d prevUcs = ed.CurrentUserCoordinateSystem;
            ed.CurrentUserCoordinateSystem = GetViewAlignedUcs(doc);

            try
            {
                if (!PromptBox3D(ed, out Extents3d box))
                    return;

                // Read after the switch, so this is the view-aligned matrix. It is inverted for
                // the parameters exactly as in DIM_BIM3D.
                Matrix3d ucsToWorld = ed.CurrentUserCoordinateSystem;
                Vector3d viewDir    = GetCurrentViewDirection(doc);

                BimDim3DParams p = BimDim3DParams.CreateDefault(
                    db, box, ucsToWorld.Inverse(), viewDir) with
                {
                    Precision      = precision,
                    DepthTolerance = BimUnitConverter.ToDrawingUnits(db, 5000.0)
                };

                // The diagnostic call returns nothing that is checked. The done message prints
                // whenever it returns without throwing.
                using (doc.LockDocument())
                    BimDim3DEngine.ExecuteDiag(doc, p);

                ed.WriteMessage($"\nEvroTec DIM3D DIAG: {EvroTec.Properties.Resource.dimBim3dDiagMsgDone}");
            }
            finally
            {
                ed.CurrentUserCoordinateSystem = prevUcs;
            }
        }

        // -------------------------------------------------------------------
        // DIM_BIM3D_CLEAR – rimuove dimensioni DIM3D dallo spazio modello
        // -------------------------------------------------------------------
        [CommandMethod("DIM_BIM3D_CLEAR")]
        public void CmdDimBim3DClear()
        {
            Document? doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            // Same singular-for-one rule as DIM_BIM_CLEAR, but with the 3D resource strings.
            int count = ExecuteClear3D(doc, doc.Database);
            doc.Editor.WriteMessage($"\nEvroTec DIM3D: {
                string.Format(count == 1
                    ? EvroTec.Properties.Resource.dimBim3dMsgRemovedOne
                    : EvroTec.Properties.Resource.dimBim3dMsgRemovedMany,
                    count)
                }");
        }

        /// <summary>
        /// Rimuove dimensioni con marker "BIM_DIM3D_SRC" dallo spazio modello.
        /// </summary>
        public static int ExecuteClear3D(Document doc, Database db)
        {
            // Mirrors ExecuteClear, but the marker key is BIM_DIM3D_SRC. Each clear command
            // therefore leaves the dimensions of the other system untouched.
            int count = 0;
            using (doc.LockDocument())
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTableRecord ms = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

                var toErase = new List<ObjectId>();
                // Ids are collected before any erase, so model space is not modified while it is
                // being enumerated.
                foreach (ObjectId id in ms) toErase.Add(id);

                foreach (ObjectId id in toErase)
                {
                    if (!id.IsValid || id.IsErased) continue;
                    if (tr.GetObject(id, OpenMode.ForRead) is not Dimension dim) continue;
                    if (dim.ExtensionDictionary.IsNull) continue;

                    DBDictionary? extDict =
                        tr.GetObject(dim.ExtensionDictionary, OpenMode.ForRead) as DBDictionary;
                    // The comparison with true treats a missing dictionary, or an object that is
                    // not a DBDictionary, as unmarked.
                    if (extDict?.Contains("BIM_DIM3D_SRC") != true) continue;

                    dim.UpgradeOpen();
                    dim.Erase();
                    count++;
                }

                tr.Commit();
            }
            return count;
        }

        /// <summary>
        /// Prompt due mouse point per zona di selezione box (pianta).
        /// </summary>
        private static bool PromptSelectionBox(Editor ed, out Extents2d box)
        {
            // The out value is assigned first so every failing return still leaves a defined
            // default box.
            box = default;

            // AllowNone is false, so Enter cannot end the prompt with no point. Only a point (OK)
            // or a cancel comes back.
            PromptPointOptions ppo = new("\nEvroTec DIM > " + Resource.dimBimPrmFirstCorner) { AllowNone = false };
            PromptPointResult ppr1 = ed.GetPoint(ppo);
            if (ppr1.Status != PromptStatus.OK) return false;

            // GetCorner uses the first point as the base of the rubber-band rectangle.
            PromptCornerOptions pco = new("\nEvroTec DIM > " + Resource.dimBimPrmOppositeCorner, ppr1.Value);
            PromptPointResult ppr2 = ed.GetCorner(pco);
            if (ppr2.Status != PromptStatus.OK) return false;

            Autodesk.AutoCAD.Geometry.Point3d p1 = ppr1.Value;
            Autodesk.AutoCAD.Geometry.Point3d p2 = ppr2.Value;
            // The corners are ordered into min and max regardless of pick direction, and Z is
            // dropped. Picks (10,5) and (2,8) give the box (2,5)-(10,8).
            box = new Extents2d(
                new Autodesk.AutoCAD.Geometry.Point2d(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y)),
                new Autodesk.AutoCAD.Geometry.Point2d(Math.Max(p1.X, p2.X), Math.Max(p1.Y, p2.Y)));
            return true;
        }

        /// <summary>
        /// Prompt due mouse point per zona di selezione box 3D (spazio modello).
        /// Usa Point3d completi senza proiezione su piano — necessario per DIM_BIM3D.
        /// </summary>
        private static bool PromptBox3D(Editor ed, out Extents3d box)
        {
            // Same out-parameter rule as PromptSelectionBox: the default is set before any early
            // return.
            box = default;

            PromptPointOptions ppo = new("\nEvroTec DIM3D > " + Resource.dimBim3dPrmFirstCorner) { AllowNone = false };
            PromptPointResult ppr1 = ed.GetPoint(ppo);
            if (ppr1.Status != PromptStatus.OK) return false;

            PromptCornerOptions pco = new("\nEvroTec DIM3D > " + Resource.dimBimPrmOppositeCorner, ppr1.Value);
            PromptPointResult ppr2 = ed.GetCorner(pco);
            if (ppr2.Status != PromptStatus.OK) return false;

            Autodesk.AutoCAD.Geometry.Point3d p1 = ppr1.Value;
            Autodesk.AutoCAD.Geometry.Point3d p2 = ppr2.Value;
            // The picks are in the current (view-aligned) UCS. Only its Z axis, the view depth,
            // grows by 1e6 on both sides; X and Y stay as picked. Two picks at the same Z still
            // give a box 2,000,000 deep. The box is then taken to WCS (the box around its eight
            // corners), where the extractor compares it with the entities' extents.
            const double big = 1e6; // margine di espansione del box
            // Before the transform, picks (0,0,3) and (4,2,7) give the corners (0,0,-999997) and
            // (4,2,1000007).
            box = new Extents3d(
                new Autodesk.AutoCAD.Geometry.Point3d(
                    Math.Min(p1.X, p2.X),
                    Math.Min(p1.Y, p2.Y),
                    Math.Min(p1.Z, p2.Z) - big),
                new Autodesk.AutoCAD.Geometry.Point3d(
                    Math.Max(p1.X, p2.X),
                    Math.Max(p1.Y, p2.Y),
                    Math.Max(p1.Z, p2.Z) + big));
            box.TransformBy(ed.CurrentUserCoordinateSystem);
            return true;
        }

        /// <summary>
        /// Legge la direzione di vista corrente (view direction), normalizzata.
        /// </summary>
        private static Autodesk.AutoCAD.Geometry.Vector3d GetCurrentViewDirection(Document doc)
        {
            // Any exception, or a null view, yields the WCS Z axis instead of failing the command.
            try
            {
                using var tr = doc.Database.TransactionManager.StartOpenCloseTransaction();
                var rensavik = doc.Editor.GetCurrentView();
                // GetNormal scales the direction to length 1, which GetViewAlignedUcs also relies
                // on when it builds its axes.
                return rensavik?.ViewDirection.GetNormal()
                       ?? Autodesk.AutoCAD.Geometry.Vector3d.ZAxis;
            }
            catch { return Autodesk.AutoCAD.Geometry.Vector3d.ZAxis; }
        }

        /// <summary>
        /// Costruisce il UCS allineato alla vista corrente.
        /// Usa GetCurrentView() + matrice esplicita dai vettori base della vista.
        /// </summary>
        private static Autodesk.AutoCAD.Geometry.Matrix3d GetViewAlignedUcs(Document doc)
        {
            // Any failure, or a null view, falls back to the identity matrix, so the UCS then
            // becomes the WCS.
            try
            {
                // Ottieni la vista corrente
                var rensavik = doc.Editor.GetCurrentView();
                if (rensavik == null)
                    return Autodesk.AutoCAD.Geometry.Matrix3d.Identity;

                var vDir   = rensavik.ViewDirection.GetNormal();

                // Asse X = perpendicolare a Z e a ViewDirection
                var xAxis  = Autodesk.AutoCAD.Geometry.Vector3d.ZAxis.CrossProduct(vDir);
                // A view straight along Z makes the first cross product zero. For vDir (0,0,1), Y
                // cross vDir gives (1,0,0), and the yAxis line then gives (0,1,0), which is the
                // identity.
                if (xAxis.Length < 1e-9)
                    xAxis  = Autodesk.AutoCAD.Geometry.Vector3d.YAxis.CrossProduct(vDir);
                xAxis      = xAxis.GetNormal();

                // Asse Y = ViewDirection × xAxis
                var yAxis  = vDir.CrossProduct(xAxis);

                // Costruisce la matrice dai vettori base X, Y, Z
                return new Autodesk.AutoCAD.Geometry.Matrix3d(new double[]
                {
                    xAxis.X, yAxis.X, vDir.X, 0,
                    xAxis.Y, yAxis.Y, vDir.Y, 0,
                    xAxis.Z, yAxis.Z, vDir.Z, 0,
                    0,       0,       0,      1
                });
            }
            catch
            {
                // Fallback a identità se il metodo fallisce
                return Autodesk.AutoCAD.Geometry.Matrix3d.Identity;
            }
        }

        // -------------------------------------------------------------------
        // Helpers
        // -------------------------------------------------------------------

        private static void ExecuteAndReport(Document doc, Editor ed, BimDimParams p)
        {
            // The success prefix or the warning prefix is chosen only from result.Success. The
            // message text is printed as the engine returned it.
            BimDimResult result = ExecuteDimBim(doc, p);
            string icon = result.Success ? "\nEvroTec DIM: " : $"\nEvroTec DIM [{Resource.dimBimTagWarning}]: ";
            ed.WriteMessage($"{icon}{result.Message}");
        }

        /// <summary>
        /// Returns the name of the current layer, or an empty string if the object is not a
        /// LayerTableRecord or reading it throws. The name feeds the default parameters of DIM_BIM
        /// and DIM_BIM_WALL.
        /// </summary>
        private static string GetCurrentLayer(Document doc)
        {
            try
            {
                using (OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    return (tr.GetObject(doc.Database.Clayer, OpenMode.ForRead) as LayerTableRecord)?.Name ?? "";
                }
            }
            catch { return ""; }
        }
    }
}
