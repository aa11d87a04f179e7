/*
 * Registers the AutoCAD commands that place, list, move, flip, resize and diagnose window and door
 * openings hosted on BIM wall curves, plus the drag jig that previews an opening sliding along its
 * wall. Each command first resolves a wall or an opening inside a read transaction and copies out
 * what it needs: face offsets, layer, handle, thickness and a cloned host curve. It then runs a
 * prompt or the jig, writes geometry and records in a separate transaction, and after the commit
 * marks the host wall dirty through BimDirtyTracker. An opening is stored as a closed polyline
 * carrier holding a WindowModel record, optionally joined to a dynamic block whose own link record
 * (host handle, centre parameter, style) lets a picked block find its carrier again. Two static
 * fields hold the current window and opening style names; palettes or the style commands set them
 * and the add commands read them, so a style must be chosen before anything can be placed.
 */
using System;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Blocks;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Logic;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Styles;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// AutoCAD calls the instance command methods, while every piece of shared state lives in
    /// static fields, so the current window and opening styles are common to all open documents and
    /// all command invocations.
    /// </summary>
    public class WindowCommands
    {
        /// <summary>
        /// Layer suffixes that mark layers holding 3D solids generated from walls. Stripping the
        /// first matching suffix from a solid's layer gives the layer of the wall curves it came
        /// from, so a solid on MURI_S3D maps back to MURI. The array is scanned in order and the
        /// first match wins.
        /// </summary>
        private static readonly string[] _3dSuffixes = new[]
        {
            "_W3D", "_S3D", "_C3D", "_P3D", "_R3D", "_VR3D", "_EXP"
        };

        /// <summary>
        /// Style name read by OPENING_ADD. Because it is static, every document and command
        /// instance shares it. It stays null until SetCurrentOpeningStyle or OPENING_STYLE stores a
        /// name that WindowStyleManager can resolve.
        /// </summary>
        private static string _currentOpeningStyle = null;

        /// <summary>
        /// Imposta il tipo di apertura corrente — chiamato dall'OpeningPaletteControl.
        /// </summary>
        public static void SetCurrentOpeningStyle(string styleName)
        {
            // Names that WindowStyleManager cannot resolve are ignored without any message, so the
            // current opening style keeps its previous value instead of pointing at a missing
            // style.
            if (WindowStyleManager.Get(styleName) != null)
                _currentOpeningStyle = styleName;
        }

        /// <summary>
        /// Style name read by WINDOW_ADD and shared in the same way as _currentOpeningStyle.
        /// ExecuteWindowAdd looks it up exactly as stored and stops with the style-not-found
        /// message whenever the lookup returns null, which covers the case where no style has been
        /// chosen yet.
        /// </summary>
        private static string _currentStyleName = null;

        // =====================================================================
        // API PUBBLICHE per la Modeless Palette (WindowPaletteControl)
        // =====================================================================

        /// <summary>
        /// Imposta lo stile finestra corrente — chiamato dal click file nella palette.
        /// Il prossimo WINDOW_ADD userà lo stile scelto.
        /// </summary>
        public static void SetCurrentWindowStyle(string styleName)
        {
            // As with the opening style, an unknown name leaves the field untouched, so a stale
            // palette entry cannot switch WINDOW_ADD to a style that would fail the lookup.
            if (WindowStyleManager.Get(styleName) != null)
                _currentStyleName = styleName;
        }

        /// <summary>
        /// Risolve il muro BIM target da un entity ID.
        /// Se l'entity è un curve BIM → la restituisce direttamente.
        /// Se è un Solid3d → cerca il curve più vicino sul layer senza suffisso.
        /// Se non valido → null + messaggio.
        /// </summary>
        private static ObjectId ResolveWallFromEntity(
            Database db, Transaction tr,
            ObjectId entityId, Point3d pickPoint, out string message)
        {
            // message stays null on success. Every failure path sets it and returns ObjectId.Null,
            // which is the value callers test before printing message.
            message = null;
            // A non-entity object yields null from the cast and is reported as a null entity
            // rather than throwing.
            var entity = tr.GetObject(entityId, OpenMode.ForRead) as Entity;
            if (entity == null) { message = EvroTec.Properties.Resource.winErrNullEntity; return ObjectId.Null; }

            // Already a BIM wall curve
            if (entity is Curve && WallRepository.HasBimData(entityId, tr))
                return entityId;

            // Solid3d → find nearest BIM wall on corresponding layer
            if (entity is Solid3d)
            {
                // Only solids reach this branch. The suffix search below decides whether the solid
                // sits on a generated wall layer and, if so, which curve layer to search.
                string solidLayer = entity.Layer;
                string expectedLayer = null;
                foreach (var suffix in _3dSuffixes)
                {
                    // The comparison ignores case, so a layer named mur_w3d strips to mur just as
                    // MUR_W3D strips to MUR.
                    if (solidLayer.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                    {
                        expectedLayer = solidLayer.Substring(0,
                            solidLayer.Length - suffix.Length);
                        break;
                    }
                }

                // A solid on any other layer cannot be traced back to a wall, so the pick is
                // refused and the solid's layer name is put into the message.
                if (expectedLayer == null)
                {
                    message = string.Format(EvroTec.Properties.Resource.winErrSolidNotBimLayer,
                        solidLayer);
                    return ObjectId.Null;
                }

                // Model space is opened read-only because it is only enumerated to find candidate
                // wall curves.
                var modelSpace = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

                ObjectId nearest = ObjectId.Null;
                double minDist = double.MaxValue;
                // The pick point is flattened to Z = 0 before measuring. Distances are taken from
                // this flattened point rather than from the raw pick, which may lie somewhere on
                // the solid at a height.
                var pt3 = new Point3d(pickPoint.X, pickPoint.Y, 0);

                // Linear scan of the whole model space. Each entity with BIM wall data on the
                // expected layer is a candidate, and the one whose nearest point lies closest to
                // the flattened pick is chosen. On equal distances the first found is kept, since
                // only a strictly smaller distance replaces it.
                foreach (ObjectId id in modelSpace)
                {
                    if (!WallRepository.HasBimData(id, tr)) continue;
                    var e = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    if (e == null || !e.Layer.Equals(expectedLayer,
                        StringComparison.OrdinalIgnoreCase)) continue;

                    // Wall data on something that is not a curve cannot be measured, so such
                    // entities are skipped.
                    var curve = e as Curve;
                    if (curve == null) continue;

                    try
                    {
                        // extend = false keeps the projection on the curve itself, so a short wall
                        // that is really near the pick is not beaten by a long wall whose
                        // extension happens to pass close. Any exception from the geometry call
                        // only drops that candidate.
                        var closest = curve.GetClosestPointTo(pt3, false);
                        double d = closest.DistanceTo(pt3);
                        if (d < minDist) { minDist = d; nearest = id; }
                    }
                    catch { }
                }

                // When no curve on the expected layer qualifies, nearest is still Null. It is
                // returned together with a message naming the layer that was searched.
                if (nearest == ObjectId.Null)
                    message = string.Format(EvroTec.Properties.Resource.winErrNoWallOnLayer, expectedLayer);
                return nearest;
            }

            // Reached for a curve without BIM wall data and for any entity that is neither a curve
            // nor a solid.
            message = EvroTec.Properties.Resource.winErrNotBimWall;
            return ObjectId.Null;
        }

        /// <summary>
        /// WINDOW_ADD — Inserimento interattivo serializzato (Sprint 4 Rev.3).
        /// 1. Seleziona muro target
        /// 2. Loop: jig posizionamento → commit singola operazione → ripeti
        /// Questo rende ogni inserimento un commit indipendente,
        /// atomico rispetto a WST Sync e CANCEL.
        /// </summary>
        [CommandMethod("WINDOW_ADD")]
        public void WindowAdd()
        {
            // Runs on whichever document is active when the command starts. The static worker is
            // also reachable directly from the parametric menu.
            ExecuteWindowAdd(Application.DocumentManager.MdiActiveDocument);
        }

        /// <summary>
        /// Versione interna di WindowAdd — usata dal menu parametrico.
        /// </summary>
        public static void ExecuteWindowAdd(Document doc)
        {
            // With no document open there is nothing to do, so the command ends silently.
            if (doc == null) return;

            var db = doc.Database;
            var ed = doc.Editor;

            // Assicura che gli stili finestra/porta siano caricati
            WindowStyleManager.EnsureLoaded(db);

            // Risolvi lo stile corrente
            string styleName = _currentStyleName;
            // The style and styleName are fixed here for the whole run, so every opening placed by
            // this invocation uses them. The summary printed inside the loop reads the field again
            // for its text.
            var style = WindowStyleManager.Get(styleName);
            if (style == null)
            {
                ed.WriteMessage("\n" + string.Format(EvroTec.Properties.Resource.winErrWindowStyleNotFound, _currentStyleName));
                return;
            }

            // Counts every committed opening across all walls picked during this run. It decides
            // whether a final regen is needed and feeds the total message.
            int placedCount = 0;

            // --- LOOP: prompt muro → jig → commit → ripeti ---

            while (true)
            {
                // --- PROMPT: selezione muro target ---
                ed.WriteMessage("\n  " + string.Format(EvroTec.Properties.Resource.winMsgStyleSummary,
                    _currentStyleName, style.Width));

                // The four curve types a wall can be drawn with are accepted, plus Solid3d, so
                // that a generated 3D wall can be picked and traced back to its curve by
                // ResolveWallFromEntity.
                var entOpts = new PromptEntityOptions(
                    "\n" + EvroTec.Properties.Resource.winPrmSelectWall);
                entOpts.SetRejectMessage(EvroTec.Properties.Resource.msgEntityNotValid);
                entOpts.AddAllowedClass(typeof(Line), true);
                entOpts.AddAllowedClass(typeof(Polyline), true);
                entOpts.AddAllowedClass(typeof(Arc), true);
                entOpts.AddAllowedClass(typeof(Spline), true);
                entOpts.AddAllowedClass(typeof(Solid3d), true);

                var entRes = ed.GetEntity(entOpts);
                // Outer loop exit: any status other than OK, including Esc, falls through to the
                // summary. Openings already committed stay in the drawing. A wall that fails to
                // resolve only prints its reason and asks for another wall.
                if (entRes.Status != PromptStatus.OK) break;

                ObjectId wallId;
                Point3d pickPt = entRes.PickedPoint;
                Curve hostCurve = null;
                // These locals are filled inside the read transaction and used after it closes.
                // The jig and the write phase therefore never touch objects opened by that
                // transaction.
                double distL, distR;
                string wallHandle, layer;
                double wallThickness, justOffset;
                bool flipNormal;

                // Transazione 1: risolvi muro + leggi dati (ForRead)
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    string msg;
                    // Either the picked curve itself or, for a generated solid, the nearest BIM
                    // wall curve on the matching layer.
                    wallId = ResolveWallFromEntity(db, tr, entRes.ObjectId, pickPt, out msg);

                    // continue leaves the using block, so the aborted transaction is disposed
                    // before the next wall prompt.
                    if (wallId == ObjectId.Null)
                    {
                        ed.WriteMessage("\n" + msg);
                        tr.Abort();
                        continue;
                    }

                    var hostEnt = (Curve)tr.GetObject(wallId, OpenMode.ForRead);
                    var wallModel = WallRepository.Load(tr, wallId);
                    // Wall data without a style name counts as incomplete, because the wall
                    // thickness has to come from that style.
                    if (wallModel == null || wallModel.Style?.StyleName == null)
                    {
                        ed.WriteMessage("\n" + EvroTec.Properties.Resource.winErrBimWallDataIncomplete);
                        tr.Abort();
                        continue;
                    }

                    var wallStyle = StyleManager.Get(wallModel.Style.StyleName);
                    if (wallStyle == null)
                    {
                        ed.WriteMessage("\n" + string.Format(EvroTec.Properties.Resource.winErrWallStyleNotFound,
                            wallModel.Style.StyleName));
                        tr.Abort();
                        continue;
                    }

                    // ComputeOffsets turns thickness and justification offset into distL and
                    // distR, the signed distances of the two wall faces from the curve. These are
                    // used to build the opening rectangle. When FlipNormal is set, FlipOffsets
                    // adjusts both by reference before use.
                    BimGeomUtils.ComputeOffsets(
                        wallStyle.Thickness,
                        wallModel.Params.JustificationOffset,
                        out distL, out distR);

                    if (wallModel.Params.FlipNormal)
                        BimGeomUtils.FlipOffsets(ref distL, ref distR);

                    // The handle, not the ObjectId, goes into the window record and the block
                    // link, because handles persist with the drawing while ObjectIds exist only
                    // for the session.
                    wallHandle = hostEnt.Handle.ToString();
                    layer = hostEnt.Layer;
                    // Clone gives an in-memory copy that outlives the transaction. The jig and
                    // geometry helpers work on it, and the finally block below disposes it once
                    // this wall's inner loop ends.
                    hostCurve = (Curve)hostEnt.Clone();
                    wallThickness = wallStyle.Thickness;
                    justOffset = wallModel.Params.JustificationOffset;
                    flipNormal = wallModel.Params.FlipNormal;

                    // Nothing was modified, so committing only closes the transaction.
                    tr.Commit();
                }  // chiudi transazione lettura

                // --- INTERNO: jig → commit singola operazione ---
                try
                {
                    while (true) // inner loop: dopo ogni inserimento torna al jig sullo stesso muro
                    {

                    // --- JIG: posizionamento interattivo ---
                    var jigClass = new WindowPlaceDrawJig(
                        hostCurve, style.Width, distL, distR);

                    // Drag runs the jig, and only an OK result places an opening. Esc, or Enter,
                    // which the Sampler turns into Cancel, ends the inner loop and returns to the
                    // wall prompt. The jig is rebuilt on each pass, so every drag starts again at
                    // the middle of the wall's parameter range.
                    var jigRes = ed.Drag(jigClass);
                    if (jigRes.Status != PromptStatus.OK) break;

                    // --- COMMIT: singola operazione rettangolo + data + block ---
                    using (doc.LockDocument())
                    using (var tr = db.TransactionManager.StartTransaction())
                    {
                        // Sprint 4 B1: arco → rettangolo curvo, linea → rect standard
                        Polyline poly;
                        // A host arc gets a curved rectangle from ComputeCurvedRectangle. Every
                        // other curve type goes through the four corner points from
                        // ComputeRectangle, made into a polyline. Both are built from the same
                        // centre parameter, width and face offsets.
                        if (hostCurve is Arc openArcJig)
                            poly = WindowGeomUtils.ComputeCurvedRectangle(
                                openArcJig, jigClass.CenterParam,
                                style.Width, distL, distR);
                        else
                            poly = WindowGeomUtils.CreateRectPolyline(
                                WindowGeomUtils.ComputeRectangle(
                                    hostCurve, jigClass.CenterParam,
                                    style.Width, distL, distR));
                        // The carrier goes on the wall's own layer. The same layer is passed to
                        // the block inserter and to PropagateOpeningDirty.
                        poly.Layer = layer;

                        var modelSpace = (BlockTableRecord)tr.GetObject(
                            SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                        // AppendEntity must be paired with AddNewlyCreatedDBObject so the
                        // transaction takes charge of the new polyline and commits or rolls it
                        // back with everything else.
                        var rectId = modelSpace.AppendEntity(poly);
                        tr.AddNewlyCreatedDBObject(poly, true);

                        var winModel = new WindowModel
                        {
                            HostWallHandle = wallHandle,
                            StyleName = styleName,
                            CenterParam = jigClass.CenterParam
                        };
                        // The record is saved onto the carrier first, without a block handle, so
                        // an opening exists even when no block family is available or the
                        // insertion returns Null.
                        WindowRepository.Save(tr, rectId, winModel);

                        ObjectId blockId = ObjectId.Null;

                        // A block is inserted only when the style names one and
                        // BlockFamilyRegistry confirms it for this drawing. Otherwise the opening
                        // consists of the carrier polyline alone.
                        if (!string.IsNullOrEmpty(style.BlockName) &&
                            BlockFamilyRegistry.IsAvailable(db, tr, style.BlockName))
                        {
                            BimLayerUtils.EnsureBlockLayersHidden(db, tr, style.BlockName);

                            // The wall clone, thickness, justification offset and flip flag let
                            // the inserter place the block along the same wall as the rectangle.
                            // rectId is passed last to tie the block to the carrier.
                            blockId = DynamicBlockInserter.InsertWindowBlock(
                                tr, db, modelSpace, hostCurve,
                                wallThickness, style,
                                jigClass.CenterParam,
                                0.0,           // sillHeight (infissi standard = filo parapetto)
                                justOffset,
                                flipNormal,
                                layer,
                                rectId);       // OBJECTID dell'oggetto finestra come owner

                            // On success the record is saved again, now with the block handle. The
                            // block also gets its own link with host handle, centre parameter and
                            // style. WINDOW_MOVE, WINDOW_EDIT and WINDOW_FLIP use that link to
                            // find the carrier when the block, not the polyline, is picked.
                            if (blockId != ObjectId.Null)
                            {
                                winModel.BlockRefHandle = blockId.Handle.ToString();
                                WindowRepository.Save(tr, rectId, winModel);

                                var blockRef = (BlockReference)tr.GetObject(blockId, OpenMode.ForWrite);
                                BlockChangeMonitor.SaveBlockLink(tr, blockRef,
                                    new BlockChangeMonitor.BlockLink
                                    {
                                        HostWallHandle = wallHandle,
                                        CenterParam = jigClass.CenterParam,
                                        StyleName = styleName
                                    });
                            }
                        }

                        // One commit per opening, so cancelling a later drag cannot undo openings
                        // that have already been placed.
                        tr.Commit();
                    }

                    // Sprint 6 Fase C: dirty tracking finestra + muro host
                    BimDirtyTracker.EnsureLoaded(db);
                    // Dirty tracking runs after the commit and outside any transaction. It takes
                    // the wall's layer and handle copied earlier, then FlushToDwg is called
                    // immediately.
                    BimDirtyTracker.PropagateOpeningDirty(db, layer, wallHandle);
                    BimDirtyTracker.FlushToDwg(db);

                    placedCount++;
                    // The message shows the occupied span as centre ± half width in parameter
                    // units. A centre of 4.0 with width 1.2 reports 3.4 to 4.6.
                    double halfWidth = style.Width / 2.0;
                    ed.WriteMessage("\n  " + string.Format(EvroTec.Properties.Resource.winMsgWindowPlaced,
                        placedCount, jigClass.CenterParam,
                        jigClass.CenterParam - halfWidth,
                        jigClass.CenterParam + halfWidth));
                    ed.Regen(); // refresh per eventuali fantasmi del jig CANCEL
                    }
                }
                finally
                {
                    // Runs whether the inner loop ends by cancel or by an exception, so the cloned
                    // curve is freed before the next wall is picked.
                    hostCurve?.Dispose();
                }
            }

            // A regen is issued only when something was placed. The total is printed in every
            // case, including zero.
            if (placedCount > 0) ed.Regen();
            ed.WriteMessage("\n  " + string.Format(EvroTec.Properties.Resource.winMsgWindowsInserted, placedCount));
        }

        // =====================================================================
        // WINDOW_STYLE — Seleziona stile finestra corrente
        // =====================================================================

        [CommandMethod("WINDOW_STYLE")]
        public void WindowStyle()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            // Styles must be loaded for this drawing before StyleNames can list them.
            WindowStyleManager.EnsureLoaded(doc.Database);

            // Shows the current window style, which may be null before any choice has been made.
            ed.WriteMessage("\n" + string.Format(EvroTec.Properties.Resource.winMsgCurrentStyle, _currentStyleName));
            ed.WriteMessage("\n" + EvroTec.Properties.Resource.winMsgAvailableStyles);

            // Every known style is listed, with no category filter. The arrow marks the current
            // one, and user-defined styles get the USR tag.
            foreach (var name in WindowStyleManager.StyleNames)
            {
                var s = WindowStyleManager.Get(name);
                string marker = (name == _currentStyleName) ? " ←" : "";
                string blockInfo = s.HasBlock ? " Block=" + s.BlockName : "";
                string userTag   = s.IsUserDefined ? " [USR]" : "";
                ed.WriteMessage($"\n  {name} — W={s.Width}m H={s.Height}m{blockInfo}{userTag}{marker}");
            }

            var pso = new PromptStringOptions("\n" + EvroTec.Properties.Resource.winPrmNewStyle);
            // Spaces are disallowed, so a space ends the input like Enter.
            pso.AllowSpaces = false;
            var pr = ed.GetString(pso);

            // Esc or a blank answer keeps the current style.
            if (pr.Status != PromptStatus.OK || string.IsNullOrWhiteSpace(pr.StringResult))
                return;

            // Only trimmed, not case-normalised, so the name must match as WindowStyleManager.Get
            // expects it.
            string chosen = pr.StringResult.Trim();
            if (WindowStyleManager.Get(chosen) == null)
            {
                ed.WriteMessage("\n" + string.Format(EvroTec.Properties.Resource.winErrStyleNotFound, chosen));
                return;
            }

            // A validated name becomes the style for the next WINDOW_ADD in any document.
            _currentStyleName = chosen;
            ed.WriteMessage("\n" + string.Format(EvroTec.Properties.Resource.winMsgCurrentStyle, _currentStyleName));
        }

        // =====================================================================
        // WINDOW_DIAG — Diagnostica
        // =====================================================================

        [CommandMethod("WINDOW_DIAG")]
        public void WindowDiag()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;

            ed.WriteMessage("\n═══════════════════════════════════════════");
            ed.WriteMessage("\n  WINDOW_DIAG — " + EvroTec.Properties.Resource.winDiagMsgTitle);
            ed.WriteMessage("\n═══════════════════════════════════════════");

            // Read-only pass over model space. Only entities carrying window data are listed, and
            // the transaction is aborted at the end because nothing is written.
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var modelSpace = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

                int count = 0;
                foreach (ObjectId id in modelSpace)
                {
                    if (!WindowRepository.HasWindowData(id, tr)) continue;

                    var win = WindowRepository.Load(tr, id);
                    // Window data that fails to load is skipped and not counted.
                    if (win == null) continue;

                    var style = WindowStyleManager.Get(win.StyleName);
                    // A missing style gives width 0, so the printed gap collapses to the centre
                    // value instead of failing. A width of 1.2 around centre 4.00 prints 3.40 →
                    // 4.60.
                    double hw = (style?.Width ?? 0) / 2.0;

                    ed.WriteMessage(
                        $"\n  [{id.Handle}] " +
                        $"HostWall={win.HostWallHandle} " +
                        $"Style={win.StyleName} " +
                        $"Center={win.CenterParam:F2} " +
                        $"Gap=[{win.CenterParam - hw:F2} → {win.CenterParam + hw:F2}]" +
                        (win.HasBlock ? " Block=[" + win.BlockRefHandle + "]" : ""));
                    count++;
                }

                ed.WriteMessage("\n\n" + string.Format(EvroTec.Properties.Resource.winDiagMsgTotal, count));
                // After the per-window lines, the loaded styles are dumped to the same command
                // line.
                WindowStyleManager.DumpStyles(ed);
                ed.WriteMessage("\n═══════════════════════════════════════════\n");
                tr.Abort();
            }
        }

        // =====================================================================
        // OPENING_ADD — Unifica porte e finestre
        // =====================================================================

        [CommandMethod("OPENING_ADD")]
        public void OpeningAdd()
        {
            ExecuteOpeningAdd(Application.DocumentManager.MdiActiveDocument);
        }

        /// <summary>
        /// Same two-level loop as ExecuteWindowAdd, driven by _currentOpeningStyle instead. It
        /// differs in the summary text, which adds height and sill, and in holding the document
        /// lock around the read transaction and around the whole jig loop for each wall.
        /// </summary>
        public static void ExecuteOpeningAdd(Document doc)
        {
            if (doc == null) return;

            var db = doc.Database;
            var ed = doc.Editor;

            WindowStyleManager.EnsureLoaded(db);

            string openingStyleName = _currentOpeningStyle;
            // As in WINDOW_ADD, the style is fixed once for the whole run and a failed lookup ends
            // the command before any prompt.
            var style = WindowStyleManager.Get(openingStyleName);
            if (style == null)
            {
                ed.WriteMessage("\n" + string.Format(EvroTec.Properties.Resource.winErrOpeningStyleNotFound, _currentOpeningStyle));
                return;
            }

            int placedCount = 0;

            while (true)
            {
                ed.WriteMessage("\n  " + string.Format(EvroTec.Properties.Resource.winMsgOpeningStyleSummary,
                    _currentOpeningStyle, style.Width, style.Height, style.SillHeight));

                var entOpts = new PromptEntityOptions("\n" + EvroTec.Properties.Resource.winPrmSelectWall);
                entOpts.SetRejectMessage(EvroTec.Properties.Resource.msgEntityNotValid);
                entOpts.AddAllowedClass(typeof(Line), true);
                entOpts.AddAllowedClass(typeof(Polyline), true);
                entOpts.AddAllowedClass(typeof(Arc), true);
                entOpts.AddAllowedClass(typeof(Spline), true);
                entOpts.AddAllowedClass(typeof(Solid3d), true);

                var entRes = ed.GetEntity(entOpts);
                if (entRes.Status != PromptStatus.OK) break;

                ObjectId wallId;
                Point3d pickPt = entRes.PickedPoint;
                Curve hostCurve = null;
                double distL, distR;
                string wallHandle, layer;
                double wallThickness, justOffset;
                bool flipNormal;

                // The lock is taken inside the transaction's using, so on leaving the block it is
                // released before the transaction is disposed.
                using (var tr = db.TransactionManager.StartTransaction())
                using (doc.LockDocument())
                {
                    string msg;
                    wallId = ResolveWallFromEntity(db, tr, entRes.ObjectId, pickPt, out msg);

                    if (wallId == ObjectId.Null)
                    {
                        ed.WriteMessage("\n" + msg);
                        tr.Abort();
                        continue;
                    }

                    var hostEnt = (Curve)tr.GetObject(wallId, OpenMode.ForRead);
                    var wallModel = WallRepository.Load(tr, wallId);
                    if (wallModel == null || wallModel.Style?.StyleName == null)
                    {
                        ed.WriteMessage("\n" + EvroTec.Properties.Resource.winErrBimWallDataIncomplete);
                        tr.Abort();
                        continue;
                    }

                    var wallStyle = StyleManager.Get(wallModel.Style.StyleName);
                    if (wallStyle == null)
                    {
                        ed.WriteMessage("\n" + string.Format(EvroTec.Properties.Resource.winErrWallStyleNotFound,
                            wallModel.Style.StyleName));
                        tr.Abort();
                        continue;
                    }

                    BimGeomUtils.ComputeOffsets(
                        wallStyle.Thickness,
                        wallModel.Params.JustificationOffset,
                        out distL, out distR);

                    if (wallModel.Params.FlipNormal)
                        BimGeomUtils.FlipOffsets(ref distL, ref distR);

                    wallHandle = hostEnt.Handle.ToString();
                    layer = hostEnt.Layer;
                    // The clone again outlives the read transaction and is disposed by the finally
                    // below.
                    hostCurve = (Curve)hostEnt.Clone();
                    wallThickness = wallStyle.Thickness;
                    justOffset = wallModel.Params.JustificationOffset;
                    flipNormal = wallModel.Params.FlipNormal;

                    tr.Commit();
                }

                try
                {
                    // Here the lock spans all drags and commits on this wall, not just each commit
                    // as in WINDOW_ADD. It is released when the inner loop ends.
                    using (doc.LockDocument())
                    {
                    while (true)
                    {
                        var jigClass = new WindowPlaceDrawJig(
                            hostCurve, style.Width, distL, distR);

                        var jigRes = ed.Drag(jigClass);
                        if (jigRes.Status != PromptStatus.OK) break;

                        using (var tr = db.TransactionManager.StartTransaction())
                        {
                            // Sprint 4 B1: arco → rettangolo curvo, linea → rect standard
                            Polyline poly;
                            if (hostCurve is Arc openingArcJig)
                                poly = WindowGeomUtils.ComputeCurvedRectangle(
                                    openingArcJig, jigClass.CenterParam,
                                    style.Width, distL, distR);
                            else
                                poly = WindowGeomUtils.CreateRectPolyline(
                                    WindowGeomUtils.ComputeRectangle(
                                        hostCurve, jigClass.CenterParam,
                                        style.Width, distL, distR));
                            poly.Layer = layer;

                            var modelSpace = (BlockTableRecord)tr.GetObject(
                                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                            var rectId = modelSpace.AppendEntity(poly);
                            tr.AddNewlyCreatedDBObject(poly, true);

                            var winModel = new WindowModel
                            {
                                HostWallHandle = wallHandle,
                                StyleName = openingStyleName,
                                CenterParam = jigClass.CenterParam
                            };
                            // Saved before any block work, so the carrier keeps its record even
                            // without a block.
                            WindowRepository.Save(tr, rectId, winModel);

                            if (!string.IsNullOrEmpty(style.BlockName) &&
                                BlockFamilyRegistry.IsAvailable(db, tr, style.BlockName))
                            {
                                BimLayerUtils.EnsureBlockLayersHidden(db, tr, style.BlockName);

                                // As in WINDOW_ADD, the sill argument is the constant 0.0. The
                                // style's SillHeight appears in the summaries printed by this
                                // command.
                                var blockId = DynamicBlockInserter.InsertWindowBlock(
                                    tr, db, modelSpace, hostCurve,
                                    wallThickness, style,
                                    jigClass.CenterParam,
                                    0.0,
                                    justOffset,
                                    flipNormal,
                                    layer,
                                    rectId);

                                // Only a successful insertion adds the block handle to the record
                                // and writes the link that lets the block lead back to this
                                // carrier.
                                if (blockId != ObjectId.Null)
                                {
                                    winModel.BlockRefHandle = blockId.Handle.ToString();
                                    WindowRepository.Save(tr, rectId, winModel);

                                    var blockRef = (BlockReference)tr.GetObject(blockId, OpenMode.ForWrite);
                                    BlockChangeMonitor.SaveBlockLink(tr, blockRef,
                                        new BlockChangeMonitor.BlockLink
                                        {
                                            HostWallHandle = wallHandle,
                                            CenterParam = jigClass.CenterParam,
                                            StyleName = openingStyleName
                                        });
                                }
                            }

                            tr.Commit();
                        }

                        // Sprint 6 Fase C: dirty tracking
                        BimDirtyTracker.EnsureLoaded(db);
                        // The dirty mark goes to the wall's layer and handle after each committed
                        // opening, not once at the end.
                        BimDirtyTracker.PropagateOpeningDirty(db, layer, wallHandle);
                        BimDirtyTracker.FlushToDwg(db);

                        placedCount++;
                        double halfWidth = style.Width / 2.0;
                        ed.WriteMessage("\n  " + string.Format(EvroTec.Properties.Resource.winMsgOpeningPlaced,
                            placedCount, jigClass.CenterParam,
                            jigClass.CenterParam - halfWidth,
                            jigClass.CenterParam + halfWidth));
                        ed.Regen();
                    }
                    }  // using doc.LockDocument()
                }
                finally
                {
                    hostCurve?.Dispose();
                }
            }

            // Same closing step as WINDOW_ADD: regen only when something was placed, then the
            // count.
            if (placedCount > 0) ed.Regen();
            ed.WriteMessage("\n  " + string.Format(EvroTec.Properties.Resource.winMsgOpeningsInserted, placedCount));
        }

        // =====================================================================
        // OPENING_STYLE — Seleziona tipo di apertura corrente
        // =====================================================================

        [CommandMethod("OPENING_STYLE")]
        public void OpeningStyle()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            WindowStyleManager.EnsureLoaded(doc.Database);

            // Shows the current opening style, which may be null until one has been set.
            ed.WriteMessage("\n" + string.Format(EvroTec.Properties.Resource.winMsgCurrentOpeningStyle, _currentOpeningStyle));
            ed.WriteMessage("\n" + EvroTec.Properties.Resource.winMsgAvailableOpeningStyles);

            foreach (var name in WindowStyleManager.StyleNames)
            {
                var s = WindowStyleManager.Get(name);
                // Only opening-type styles are listed: a name starting with OP_, a style with a
                // block, or the Opening category. A style that meets any one of these is shown.
                if (!name.StartsWith("OP_") && !s.HasBlock && s.Category != OpeningCategory.Opening)
                    continue;

                // The arrow marks the current style. The USR tag marks user-defined styles. Sizes
                // are printed as stored, with an m suffix.
                string marker = (name == _currentOpeningStyle) ? " ←" : "";
                string blockInfo = s.HasBlock ? " Block=" + s.BlockName : "";
                string userTag   = s.IsUserDefined ? " [USR]" : "";
                ed.WriteMessage($"\n  {name} — W={s.Width}m H={s.Height}m" +
                    $" Sill={s.SillHeight}m{blockInfo}{userTag}{marker}");
            }

            var pso = new PromptStringOptions("\n" + EvroTec.Properties.Resource.winPrmNewStyle);
            // With spaces disallowed, pressing space ends the input just as Enter does.
            pso.AllowSpaces = false;
            var pr = ed.GetString(pso);

            // Esc or a blank answer leaves the current opening style unchanged.
            if (pr.Status != PromptStatus.OK || string.IsNullOrWhiteSpace(pr.StringResult))
                return;

            // The input is trimmed and uppercased before the lookup and is stored in that form, so
            // typing op_door looks up and stores OP_DOOR.
            string chosen = pr.StringResult.Trim().ToUpper();
            if (WindowStyleManager.Get(chosen) == null)
            {
                ed.WriteMessage("\n" + string.Format(EvroTec.Properties.Resource.winErrStyleNotFound, chosen));
                return;
            }

            _currentOpeningStyle = chosen;
            // The style is fetched again only to print its width, height and sill in the
            // confirmation.
            var selStyle = WindowStyleManager.Get(chosen);
            ed.WriteMessage("\n" + string.Format(EvroTec.Properties.Resource.winMsgOpeningStyleSet,
                _currentOpeningStyle, selStyle.Width, selStyle.Height, selStyle.SillHeight));
        }

        // =====================================================================
        // WINDOW_MOVE — Sposta una finestra sul suo muro host
        // =====================================================================

        [CommandMethod("WINDOW_MOVE")]
        public void WindowMove()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;

            // The window cache is rebuilt before the pick, ahead of the GetWindowsForWall lookup
            // that maps a picked block to its carrier.
            WindowRepository.RebuildCache(db);

            var entOpts = new PromptEntityOptions(
                "\n" + EvroTec.Properties.Resource.winMovePrmSelect);
            entOpts.SetRejectMessage(EvroTec.Properties.Resource.msgEntityNotValid);
            // Either the carrier polyline or its block may be picked. Other entity types are
            // refused by the prompt.
            entOpts.AddAllowedClass(typeof(Polyline), true);
            entOpts.AddAllowedClass(typeof(BlockReference), true);

            var entRes = ed.GetEntity(entOpts);
            if (entRes.Status != PromptStatus.OK) return;

            // Risolvi finestra da rettangolo o blocco
            ObjectId winId;
            WindowModel oldWin;
            WindowStyle oldStyle;

            // Transazione 1: risolvi finestra, leggi muro host (ForRead)
            Curve hostCurve = null;
            double distLeft, distRight, thickness, justOffset, baseZ;
            bool flipNormal;
            string layer;
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var picked = tr.GetObject(entRes.ObjectId, OpenMode.ForRead)
                        as Entity;

                    // A polyline counts only if it carries window data. A bare polyline falls to
                    // the final else and is rejected.
                    if (picked is Polyline pl &&
                        WindowRepository.HasWindowData(entRes.ObjectId, tr))
                    {
                        winId = entRes.ObjectId;
                    }
                    else if (picked is BlockReference br)
                    {
                        // A block without a link record was not placed by these commands and
                        // cannot be traced to a carrier.
                        var link = BlockChangeMonitor.ReadBlockLink(tr, br);
                        if (link == null)
                        {
                            ed.WriteMessage(EvroTec.Properties.Resource.msgBlockTagNoBim);
                            tr.Abort();
                            return;
                        }

                        winId = ObjectId.Null;
                        // The link stores the host handle and centre parameter, so the carrier is
                        // found by scanning that wall's windows for a centre within 0.01. A link
                        // at 3.405 matches a window at 3.400. The first match wins.
                        foreach (var w in WindowRepository.GetWindowsForWall(link.HostWallHandle))
                        {
                            if (Math.Abs(w.Model.CenterParam - link.CenterParam) < 0.01)
                            { winId = w.Id; break; }
                        }

                        if (winId == ObjectId.Null)
                        {
                            ed.WriteMessage("\n" + EvroTec.Properties.Resource.winErrCarrierNotFound);
                            tr.Abort();
                            return;
                        }
                    }
                    else
                    {
                        ed.WriteMessage(EvroTec.Properties.Resource.msgEntityNoBIMTag);
                        tr.Abort();
                        return;
                    }

                    // Carica finestra
                    oldWin = WindowRepository.Load(tr, winId);
                    if (oldWin == null)
                    {
                        ed.WriteMessage("\n" + EvroTec.Properties.Resource.winErrWindowDataNotFound);
                        tr.Abort();
                        return;
                    }

                    // The base style is needed both for the missing-style check and as the
                    // fallback when no effective style can be resolved.
                    oldStyle = WindowStyleManager.Get(oldWin.StyleName);
                    if (oldStyle == null)
                    {
                        ed.WriteMessage("\n" + string.Format(EvroTec.Properties.Resource.winErrStyleNotFound,
                            oldWin.StyleName));
                        tr.Abort();
                        return;
                    }

                    // Carica muro host
                    var hostId = WindowRepository.HandleToObjectId(db, oldWin.HostWallHandle);
                    // The host is looked up by handle and must still carry wall data. A deleted or
                    // converted wall stops the move before any geometry is built.
                    if (hostId == ObjectId.Null || !WallRepository.HasBimData(hostId, tr))
                    {
                        ed.WriteMessage("\n" + EvroTec.Properties.Resource.winErrHostWallNotFound);
                        tr.Abort();
                        return;
                    }

                    var hostEnt = (Curve)tr.GetObject(hostId, OpenMode.ForRead);
                    var wallModel = WallRepository.Load(tr, hostId);
                    // When wallModel is null the chain passes a null name to StyleManager.Get. The
                    // combined check below reports incomplete data in either case.
                    var wallStyle = StyleManager.Get(wallModel?.Style?.StyleName);
                    if (wallModel == null || wallStyle == null)
                    {
                        ed.WriteMessage("\n" + EvroTec.Properties.Resource.winErrWallDataIncomplete);
                        tr.Abort();
                        return;
                    }

                    BimGeomUtils.ComputeOffsets(
                        wallStyle.Thickness,
                        wallModel.Params.JustificationOffset,
                        out distLeft, out distRight);

                    // The face offsets are derived exactly as at placement, so the moved rectangle
                    // keeps the same faces.
                    if (wallModel.Params.FlipNormal)
                        BimGeomUtils.FlipOffsets(ref distLeft, ref distRight);

                    layer = hostEnt.Layer;
                    thickness = wallStyle.Thickness;
                    justOffset = wallModel.Params.JustificationOffset;
                    flipNormal = wallModel.Params.FlipNormal;
                    hostCurve = (Curve)hostEnt.Clone();
                    // baseZ is the elevation of the wall base: the level base elevation for the
                    // wall's layer plus the wall's own BaseHeight. For example, 3.00 + 0.10 gives
                    // 3.10. The block is repositioned at this height.
                    baseZ = LevelManager.Get(layer).BaseElevation
                          + wallModel.Params.BaseHeight;
                    tr.Commit();
                }
            }  // chiudi transazione

            // Sprint 6.3: valori effettivi (ereditato + override)
            var effStyle = WindowEffectiveStyleResolver.GetEffective(oldWin) ?? oldStyle;
            // The jig uses the effective width, so a width override on this window takes
            // precedence over the base style. If the resolver returns null, the base style is
            // used.
            double oldW = effStyle.Width;

            // --- JIG: posizionamento interattivo ---
            try
            {
                var jigClass = new WindowPlaceDrawJig(
                    hostCurve, oldW, distLeft, distRight);

                var jigRes = ed.Drag(jigClass);
                // Cancelling leaves the drawing untouched. Returning here still runs the finally,
                // which frees the cloned curve.
                if (jigRes.Status != PromptStatus.OK)
                {
                    ed.WriteMessage("\n" + EvroTec.Properties.Resource.winMoveMsgCancelled);
                    return;
                }

                // The new centre parameter, already clamped by the jig so the opening stays on the
                // wall.
                double newParam = jigClass.CenterParam;

                // --- Transazione 2: Aggiorna rettangolo, dati Xdata, nodo Blocco ---
                using (doc.LockDocument())
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    // Aggiorna stesso poly (keep ID)
                    // Sprint 4 B1: arco → rettangolo curvo, linea → rect standard
                    var rectPts = hostCurve is Arc
                        ? null
                        : WindowGeomUtils.ComputeRectangle(
                            hostCurve, newParam, oldW, distLeft, distRight);

                    // The existing carrier is edited in place, so its ObjectId, handle and
                    // attached window data stay the same.
                    var rectPoly = (Polyline)tr.GetObject(winId, OpenMode.ForWrite);

                    if (hostCurve is Arc openingArcMove)
                    {
                        var newPoly = WindowGeomUtils.ComputeCurvedRectangle(
                            openingArcMove, newParam, oldW, distLeft, distRight);
                        // Only the first four vertices and their bulges are copied from the
                        // temporary curved polyline. That polyline is disposed right after because
                        // it never enters the database.
                        for (int k = 0; k < 4 && k < rectPoly.NumberOfVertices; k++)
                        {
                            rectPoly.SetPointAt(k, newPoly.GetPoint2dAt(k));
                            rectPoly.SetBulgeAt(k, newPoly.GetBulgeAt(k));
                        }
                        newPoly.Dispose();
                    }
                    else
                        WindowGeomUtils.UpdatePolyline(rectPoly, rectPts);

                    // Only CenterParam changes. Style, host, flip flag and overrides are saved
                    // back as loaded.
                    oldWin.CenterParam = newParam;
                    WindowRepository.Save(tr, winId, oldWin);

                    if (oldWin.HasBlock)
                    {
                        var blockId = WindowRepository.HandleToObjectId(
                            db, oldWin.BlockRefHandle);
                        // A stale handle or an erased block skips the block update. The carrier
                        // and record are still moved.
                        if (blockId != ObjectId.Null && !blockId.IsErased)
                        {
                            var blockRef = tr.GetObject(
                                blockId, OpenMode.ForWrite) as BlockReference;
                            if (blockRef != null)
                            {
                                // The base elevation is passed as baseZ, as in WINDOW_EDIT.
                                DynamicBlockInserter.Reposition(
                                    tr, blockRef,
                                    hostCurve, newParam,
                                    thickness, justOffset,
                                    flipNormal,
                                    baseZ,
                                    effStyle,
                                    oldWin.UserFlip);

                                // The link is rewritten with the new centre parameter. Otherwise
                                // the next pick on this block would look for the carrier at the
                                // old position and fail the 0.01 match.
                                BlockChangeMonitor.SaveBlockLink(
                                    tr, blockRef,
                                    new BlockChangeMonitor.BlockLink
                                    {
                                        HostWallHandle = oldWin.HostWallHandle,
                                        CenterParam = newParam,
                                        StyleName = oldWin.StyleName
                                    });
                            }
                        }
                    }

                    tr.Commit();
                }

                // Sprint 6 Fase C: dirty tracking
                var hostForDirty = WindowRepository.HandleToObjectId(db, oldWin.HostWallHandle);
                // Dirty propagation is skipped when the host handle no longer resolves or the wall
                // has been erased.
                if (!hostForDirty.IsNull && !hostForDirty.IsErased)
                {
                    BimDirtyTracker.EnsureLoaded(db);
                    BimDirtyTracker.PropagateOpeningDirty(db, layer, oldWin.HostWallHandle);
                    BimDirtyTracker.FlushToDwg(db);
                }

                ed.WriteMessage("\n  " + string.Format(EvroTec.Properties.Resource.winMoveMsgMoved, newParam));
                // The move message reports the new centre parameter. The regen refreshes the moved
                // carrier and block.
                ed.Regen();
            }
            finally
            {
                hostCurve?.Dispose();
            }
        }

        // =====================================================================
        // WINDOW_FLIP — Inverte il lato di apertura di una finestra
        // =====================================================================

        [CommandMethod("WINDOW_FLIP")]
        public void WindowFlip()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;

            // The whole command, including the pick and the dirty propagation after the flip, runs
            // under one document lock.
            using (doc.LockDocument())
            {
                // Rebuilt before the pick, ahead of the GetWindowsForWall lookup used when a block
                // is picked.
                WindowRepository.RebuildCache(db);

                var entOpts = new PromptEntityOptions(EvroTec.Properties.Resource.msgOpenFlip);
                entOpts.SetRejectMessage(EvroTec.Properties.Resource.msgEntityNotValid);
                entOpts.AddAllowedClass(typeof(Polyline), true);
                entOpts.AddAllowedClass(typeof(BlockReference), true);

                var entRes = ed.GetEntity(entOpts);
                if (entRes.Status != PromptStatus.OK) return;

                bool mirroredBlock = false;
                string flippedWallHandle = null;
                using (var tr = db.TransactionManager.StartTransaction())
                {
                ObjectId blockId = ObjectId.Null;
                ObjectId winId = ObjectId.Null;
                WindowModel win = null;

                var picked = tr.GetObject(entRes.ObjectId, OpenMode.ForRead) as Entity;

                // For a picked block, the carrier is searched through the link. If none matches,
                // win stays null and only the parameter flip below can succeed.
                if (picked is BlockReference br)
                {
                    blockId = entRes.ObjectId;
                    var link = BlockChangeMonitor.ReadBlockLink(tr, br);
                    if (link != null)
                    {
                        foreach (var kvp in WindowRepository.GetWindowsForWall(link.HostWallHandle))
                        {
                            if (Math.Abs(kvp.Model.CenterParam - link.CenterParam) < 0.01)
                            { winId = kvp.Id; win = kvp.Model; break; }
                        }
                    }
                }
                else if (picked is Polyline pl && WindowRepository.HasWindowData(entRes.ObjectId, tr))
                {
                    // A picked carrier reaches its block through the stored block handle, when one
                    // exists.
                    winId = entRes.ObjectId;
                    win = WindowRepository.Load(tr, winId);
                    if (win?.HasBlock == true)
                        blockId = WindowRepository.HandleToObjectId(db, win.BlockRefHandle);
                }

                // Without a live block there is nothing to flip: a carrier with no block handle,
                // or a handle pointing to an erased block, ends the command here.
                if (blockId == ObjectId.Null || blockId.IsErased)
                {
                    ed.WriteMessage(EvroTec.Properties.Resource.msgNoFamilyAssociated);
                    tr.Abort();
                    return;
                }

                var blockRef = tr.GetObject(blockId, OpenMode.ForWrite) as BlockReference;
                // Both levels below operate on a dynamic block reference, so static blocks are
                // refused.
                if (blockRef == null || !blockRef.IsDynamicBlock)
                {
                    ed.WriteMessage(EvroTec.Properties.Resource.msgBlockNoDynamic);
                    tr.Abort();
                    return;
                }

                // Livello 1: flip via parametro dynamic
                bool flipDone = false;
                // Level 1 tries the first writable property that
                // DynamicBlockInserter.IsFlipProperty accepts.
                var props = blockRef.DynamicBlockReferencePropertyCollection;
                if (props != null)
                {
                    foreach (DynamicBlockReferenceProperty prop in props)
                    {
                        if (prop.ReadOnly) continue;
                        if (!DynamicBlockInserter.IsFlipProperty(prop)) continue;

                        try
                        {
                            object val = prop.Value;
                            // The value is toggled according to its stored type. A short 0 becomes
                            // 1 and anything else becomes 0. A double with magnitude under 0.5
                            // becomes 1.0, otherwise 0.0. Any other type is set to 1. For example,
                            // a short flip state of 1 becomes 0.
                            if (val is short sv)
                                prop.Value = (short)(sv == 0 ? 1 : 0);
                            else if (val is double dv)
                                prop.Value = Math.Abs(dv) < 0.5 ? 1.0 : 0.0;
                            else
                                prop.Value = 1;

                            flipDone = true;
                            ed.WriteMessage($"\n  Flip '{prop.PropertyName}' → {prop.Value}");
                            // Only one property is flipped. If setting it throws, the catch also
                            // breaks and flipDone stays false, so the geometric mirror is tried
                            // next.
                            break;
                        }
                        catch { break; }
                    }
                }

                // Livello 2: mirror geometrico
                if (!flipDone && win != null)
                {
                    // Level 2 needs the window record to reach the host wall, so a block with no
                    // matching carrier skips it.
                    var hostId = WindowRepository.HandleToObjectId(db, win.HostWallHandle);
                    if (hostId != ObjectId.Null)
                    {
                        var hostEnt = tr.GetObject(hostId, OpenMode.ForRead) as Curve;
                        if (hostEnt != null)
                        {
                            var pos = blockRef.Position;
                            Vector3d normal;
                            // A line uses its start-to-end direction. Any other curve uses the
                            // tangent at the point nearest the block's insertion point.
                            if (hostEnt is Line line)
                                normal = (line.EndPoint - line.StartPoint).GetNormal();
                            else
                            {
                                double p = hostEnt.GetParameterAtPoint(
                                    hostEnt.GetClosestPointTo(pos, false));
                                normal = hostEnt.GetFirstDerivative(p).GetNormal();
                            }
                            // perp is the tangent turned 90° in the XY plane. The mirror plane
                            // passes through the insertion point with perp as its normal, so it
                            // contains the wall direction and the Z axis, and the reflection moves
                            // the block to the other side of the wall axis. For a wall along X,
                            // perp is the Y axis and the block's Y side is swapped.
                            var perp = new Vector3d(-normal.Y, normal.X, 0);
                            var mirrorPlane = new Plane(pos, perp);
                            blockRef.TransformBy(Matrix3d.Mirroring(mirrorPlane));
                            flipDone = true;
                            ed.WriteMessage(EvroTec.Properties.Resource.msgBlockFlipOnAxis);
                        }
                    }
                }

                // Reached when neither the parameter nor the mirror worked. The record is then
                // left as it was.
                if (!flipDone)
                    ed.WriteMessage(EvroTec.Properties.Resource.msgBlockNonFlip);

                // Livello 3: toggle UserFlip nel WindowModel.
                // Indipendente da livelli 1/2: il flag è "user intent", non prova visiva.
                if (flipDone && winId != ObjectId.Null && win != null)
                {
                    // UserFlip is toggled only after a successful level 1 or 2 flip and only when
                    // the carrier is known. Flipping twice restores false. WINDOW_MOVE and
                    // WINDOW_EDIT pass this flag to Reposition.
                    win.UserFlip = !win.UserFlip;
                    WindowRepository.Save(tr, winId, win);
                    EvroTec.Core.BIM.Diagnostics.BimDiag.Info("BLOCK",
                                        $"WINDOW_FLIP [{winId.Handle}]: " +
                                        $"UserFlip → {win.UserFlip}");
                }

                // Copied out for the dirty step, which runs after the commit. A flip done without
                // a known carrier does not trigger it.
                mirroredBlock = flipDone && win != null;
                flippedWallHandle = win?.HostWallHandle;
                tr.Commit();
                }  // chiudi transazione

                // Sprint 6.2 Fase E: propaga il dirty al muro host dopo il flip del blocco.
                if (mirroredBlock && !string.IsNullOrEmpty(flippedWallHandle))
                {
                    var hostIdDirty = WindowRepository.HandleToObjectId(db, flippedWallHandle);
                    if (!hostIdDirty.IsNull && !hostIdDirty.IsErased)
                    {
                        string hostLayerDirty;
                        // A separate short transaction reads only the host's layer, which
                        // PropagateOpeningDirty needs alongside the handle.
                        using (var trR = db.TransactionManager.StartOpenCloseTransaction())
                        {
                            hostLayerDirty = ((Entity)trR.GetObject(
                                hostIdDirty, OpenMode.ForRead)).Layer;
                            trR.Commit();
                        }
                        EvroTec.Core.BIM.Logic.BimDirtyTracker.EnsureLoaded(db);
                        EvroTec.Core.BIM.Logic.BimDirtyTracker.PropagateOpeningDirty(
                            db, hostLayerDirty, flippedWallHandle!);
                        EvroTec.Core.BIM.Logic.BimDirtyTracker.FlushToDwg(db);
                    }
                }

                // Runs on every path that reaches the end of the lock block, including a flip that
                // did nothing.
                ed.Regen();
            }  // chiudi using doc.LockDocument()
        }

        // =====================================================================
        // WINDOW_EDIT — Modifica parametri di un'opening esistente
        // =====================================================================

        [CommandMethod("WINDOW_EDIT")]
        public void WindowEdit()
        {
            // Entry point for the command line. The static worker also serves callers that pass a
            // document directly.
            ExecuteWindowEdit(Application.DocumentManager.MdiActiveDocument);
        }

        public static void ExecuteWindowEdit(Document doc)
        {
            if (doc == null) return;

            var db = doc.Database;
            var ed = doc.Editor;

            // The window cache and the style tables are refreshed first, because both the
            // block-to-carrier lookup and the style resolution below depend on them.
            WindowRepository.RebuildCache(db);
            WindowStyleManager.EnsureLoaded(db);

            // 1. Selezione opening
            var entOpts = new PromptEntityOptions(
                EvroTec.Properties.Resource.msgOpeningSelect);
            entOpts.SetRejectMessage(EvroTec.Properties.Resource.msgEntityNotValid);
            // The carrier polyline or its block may be picked, and they are resolved as in
            // WINDOW_MOVE.
            entOpts.AddAllowedClass(typeof(Polyline), true);
            entOpts.AddAllowedClass(typeof(BlockReference), true);

            var entRes = ed.GetEntity(entOpts);
            if (entRes.Status != PromptStatus.OK) return;

            // 2. Risolvi opening e dati host
            ObjectId winId;
            WindowModel win;
            WindowStyle style;

            Curve hostCurve = null;
            double distLeft, distRight, thickness, justOffset, baseZ;
            bool flip;
            string layer;

            // Sprint 6.3: effective-style variants. Inizializzati dopo aver caricato
            // XRecord e override. Tutti i prompt/validazioni/scrittura XRecord usano
            // oldW/oldH/oldSill; style.Width/Height/SillHeight RESTA come base.
            double oldW = 0, oldH = 0, oldSill = 0;

            // Transazione 1: risolvi opening, leggi muro host, upfront guard (ForRead)
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var picked = tr.GetObject(entRes.ObjectId, OpenMode.ForRead)
                        as Entity;

                    // A polyline needs window data to count. Any other polyline falls through to
                    // the final else.
                    if (picked is Polyline && WindowRepository.HasWindowData(entRes.ObjectId, tr))
                    {
                        winId = entRes.ObjectId;
                    }
                    else if (picked is BlockReference br)
                    {
                        var link = BlockChangeMonitor.ReadBlockLink(tr, br);
                        if (link == null)
                        {
                            ed.WriteMessage(EvroTec.Properties.Resource.msgBlockTagNoBim);
                            tr.Abort();
                            return;
                        }

                        winId = ObjectId.Null;
                        // Same lookup as WINDOW_MOVE: the first window on the linked wall whose
                        // centre lies within 0.01 of the link's parameter.
                        foreach (var w in WindowRepository.GetWindowsForWall(link.HostWallHandle))
                        {
                            if (Math.Abs(w.Model.CenterParam - link.CenterParam) < 0.01)
                            { winId = w.Id; break; }
                        }

                        if (winId == ObjectId.Null)
                        {
                            ed.WriteMessage("\n" + EvroTec.Properties.Resource.winErrCarrierNotFound);
                            tr.Abort();
                            return;
                        }
                    }
                    else
                    {
                        ed.WriteMessage(EvroTec.Properties.Resource.msgEntityNoBIMTag);
                        tr.Abort();
                        return;
                    }

                    win = WindowRepository.Load(tr, winId);
                    if (win == null)
                    {
                        ed.WriteMessage("\n" + EvroTec.Properties.Resource.winErrWindowDataNotFound);
                        tr.Abort();
                        return;
                    }

                    // The base style comes from the saved style name. Effective values are
                    // resolved from it and from the overrides after the transaction.
                    style = WindowStyleManager.Get(win.StyleName);
                    if (style == null)
                    {
                        ed.WriteMessage("\n" + string.Format(EvroTec.Properties.Resource.winErrStyleNotFound,
                            win.StyleName));
                        tr.Abort();
                        return;
                    }

                    var hostId = WindowRepository.HandleToObjectId(db, win.HostWallHandle);
                    // The host must resolve by handle and still carry wall data, because offsets,
                    // thickness and the base elevation all come from it.
                    if (hostId == ObjectId.Null || !WallRepository.HasBimData(hostId, tr))
                    {
                        ed.WriteMessage("\n" + EvroTec.Properties.Resource.winErrHostWallNotFound);
                        tr.Abort();
                        return;
                    }

                    var hostEnt = (Curve)tr.GetObject(hostId, OpenMode.ForRead);
                    var wallModel = WallRepository.Load(tr, hostId);
                    var wallStyle = StyleManager.Get(wallModel?.Style?.StyleName);

                    if (wallModel == null || wallStyle == null)
                    {
                        ed.WriteMessage("\n" + EvroTec.Properties.Resource.winErrWallDataIncomplete);
                        tr.Abort();
                        return;
                    }

                    BimGeomUtils.ComputeOffsets(
                        wallStyle.Thickness,
                        wallModel.Params.JustificationOffset,
                        out distLeft, out distRight);

                    if (wallModel.Params.FlipNormal)
                        BimGeomUtils.FlipOffsets(ref distLeft, ref distRight);

                    layer = hostEnt.Layer;
                    thickness = wallStyle.Thickness;
                    justOffset = wallModel.Params.JustificationOffset;
                    flip = wallModel.Params.FlipNormal;

                    // Cloned so the rectangle and block can be rebuilt after this transaction has
                    // closed. The finally at the end disposes it.
                    hostCurve = (Curve)hostEnt.Clone();

                    // The wall base elevation is computed as in WINDOW_MOVE: level base elevation
                    // for the layer plus the wall's BaseHeight.
                    baseZ = LevelManager.Get(layer).BaseElevation
                          + wallModel.Params.BaseHeight;

                    tr.Commit();
                }  // chiudi transazione lettura
            }

            // --- Sprint 6.3: valori EFFETTIVI (ereditato + override) ---
            var effStyle = WindowEffectiveStyleResolver.GetEffective(win) ?? style;
            // Effective values combine the base style with any saved overrides. They pre-fill the
            // prompts and serve as the reference for change detection.
            oldW     = effStyle.Width;
            oldH     = effStyle.Height;
            oldSill  = effStyle.SillHeight;

            // 3. Mostra valori effettivi + (base) come riferimento
            string ovTag = win.HasOverrides
                ? " [" + string.Format(EvroTec.Properties.Resource.winEditTxtActiveOverrides, win.OverrideSummary) + "]"
                : "";
            // The effective sizes are shown with three decimals, followed by the base style sizes
            // in brackets, so the user can see which values an override is replacing.
            ed.WriteMessage($"\n  [{win.StyleName}]{ovTag}  W={oldW:F3}m  H={oldH:F3}m  Sill={oldSill:F3}m");
            ed.WriteMessage("\n  (" + string.Format(EvroTec.Properties.Resource.winEditMsgBaseStyle,
                style.Width, style.Height, style.SillHeight) + ")");

            // 3.5 Prompt dimensioni (pre-fill effettivi)
            try
            {
                // Each prompt returns false on Esc. Returning inside the try still runs the
                // finally, so cancelling at any dimension disposes the curve and writes nothing.
                if (!PromptDimension(ed, "\n" + string.Format(EvroTec.Properties.Resource.winEditPrmWidth, oldW),
                    oldW, out double finalW)) return;
                if (!PromptDimension(ed, "\n" + string.Format(EvroTec.Properties.Resource.winEditPrmHeight, oldH),
                    oldH, out double finalH)) return;
                if (!PromptDimension(ed, "\n" + string.Format(EvroTec.Properties.Resource.winEditPrmSill, oldSill),
                    oldSill, out double finalSill)) return;

                // Rileva se c'è qualcosa da fare (confronto con valori effettivi)
                bool wChg = Math.Abs(finalW    - oldW)    > 0.0001;
                bool hChg = Math.Abs(finalH    - oldH)    > 0.0001;
                bool sChg = Math.Abs(finalSill - oldSill) > 0.0001;

                if (WindowEditDiag.TraceEnabled)
                {
                    ed.WriteMessage($"\n  [TRACE] Input: finalW={finalW:F4} finalH={finalH:F4} finalSill={finalSill:F4}");
                    ed.WriteMessage($"\n  [TRACE] Current: currW={oldW:F4} currH={oldH:F4} currSill={oldSill:F4}");
                    ed.WriteMessage($"\n  [TRACE] Flags: wChg={wChg} hChg={hChg} sillChg={sChg}");
                }

                // When no dimension changed, the command ends before any lock or write
                // transaction.
                if (!wChg && !hChg && !sChg)
                {
                    ed.WriteMessage("\n  " + EvroTec.Properties.Resource.winEditMsgNoChanges);
                    return;
                }

                // Sprint 6.3: XRecord = SOLO override. Se valore uguale alla base,
                // null. Il base style resta intatto.
                win.OverrideWidth      = Math.Abs(finalW    - style.Width)     > 0.0001 ? finalW    : (double?)null;
                win.OverrideHeight     = Math.Abs(finalH    - style.Height)    > 0.0001 ? finalH    : (double?)null;
                win.OverrideSillHeight = Math.Abs(finalSill - style.SillHeight) > 0.0001 ? finalSill : (double?)null;

                if (WindowEditDiag.TraceEnabled)
                {
                    ed.WriteMessage($"\n  [TRACE] Override → W={FormatOv(win.OverrideWidth)} " +
                                    $"H={FormatOv(win.OverrideHeight)} " +
                                    $"Sill={FormatOv(win.OverrideSillHeight)}");
                }

                // Sprint 6.3: style effettivo per repositioning (dims e sill finali)
                var newStyle = new WindowStyle
                {
                    StyleName = style.StyleName,
                    Width = finalW, Height = finalH, SillHeight = finalSill,
                    BlockName = style.BlockName, Category = style.Category,
                    IsUserDefined = style.IsUserDefined
                };

            // 4. Esegui aggiornamento
            using (doc.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                // 4a. Aggiorna carrier se W cambiata
                if (wChg)
                {
                    // The carrier polyline is rewritten only when the width changed, because the
                    // plan rectangle is built from width, centre and face offsets alone.
                    var poly = (Polyline)tr.GetObject(winId, OpenMode.ForWrite);

                    // Sprint 4 D-narrow diag: PRIMA della riscrittura
                    if (WindowEditDiag.TraceEnabled)
                    {
                        var eP = poly.GetPoint3dAt(0); var eU = poly.GetPoint3dAt(1);
                        var bbP = poly.GeometricExtents;
                        ed.WriteMessage($"\n  [TRACE] 6a carrier PRIMA: " +
                                        $"V0=({eP.X:F4},{eP.Y:F4}) V1=({eU.X:F4},{eU.Y:F4})");
                        ed.WriteMessage($"\n  [TRACE] 6a carrier BBox PRIMA: " +
                                        $"Δx={bbP.MaxPoint.X - bbP.MinPoint.X:F4}m");
                    }

                    // Arcs get the curved rectangle copied into the existing four vertices. Other
                    // curves get new corner points through UpdatePolyline. Both keep the same
                    // carrier object.
                    if (hostCurve is Arc editArc)
                    {
                        var curvedPoly = WindowGeomUtils.ComputeCurvedRectangle(
                            editArc, win.CenterParam, finalW, distLeft, distRight);
                        for (int k = 0; k < 4 && k < poly.NumberOfVertices; k++)
                        {
                            poly.SetPointAt(k, curvedPoly.GetPoint2dAt(k));
                            poly.SetBulgeAt(k, curvedPoly.GetBulgeAt(k));
                        }
                        curvedPoly.Dispose();
                    }
                    else
                    {
                        var pts = WindowGeomUtils.ComputeRectangle(
                            hostCurve, win.CenterParam, finalW, distLeft, distRight);
                        WindowGeomUtils.UpdatePolyline(poly, pts);
                    }

                    // Sprint 4 D-narrow diag: DOPO la riscrittura
                    if (WindowEditDiag.TraceEnabled)
                    {
                        var eP = poly.GetPoint3dAt(0); var eU = poly.GetPoint3dAt(1);
                        var bbP = poly.GeometricExtents;
                        ed.WriteMessage($"\n  [TRACE] 6a carrier DOPO: " +
                                        $"V0=({eP.X:F4},{eP.Y:F4}) V1=({eU.X:F4},{eU.Y:F4})");
                        ed.WriteMessage($"\n  [TRACE] 6a carrier BBox DOPO: " +
                                        $"Δx={bbP.MaxPoint.X - bbP.MinPoint.X:F4}m " +
                                        $"(atteso≈{finalW:F4}m distL={distLeft:F4} distR={distRight:F4})");
                    }
                    // Logs the carrier width change, old and new, under the carrier's handle.
                    EvroTec.Core.BIM.Diagnostics.BimDiag.Info("WALL3D",
                        $"WINDOW_EDIT [{winId.Handle}]: carrier W {oldW:F3} → {finalW:F3}");
                }

                // 4b. Aggiorna blocco inserito se presente
                // Sprint 4 D-narrow: diag TRACE 6b — stato blk dopo Reposition per
                // distinguere (b) XRecord.Width non committato vs (c) Acad cache/regen.
                if (win.HasBlock)
                {
                    // The block is repositioned for any change of width, height or sill. It uses
                    // newStyle, so the final sizes reach the inserter while the base style object
                    // is left as it was.
                    var blockId = WindowRepository.HandleToObjectId(db, win.BlockRefHandle);
                    if (blockId != ObjectId.Null && !blockId.IsErased)
                    {
                        var blockRef = tr.GetObject(blockId, OpenMode.ForWrite) as BlockReference;
                        if (blockRef != null)
                        {
                            if (WindowEditDiag.TraceEnabled)
                            {
                                ed.WriteMessage($"\n  [TRACE] 6b Reposition blk [{blockRef.Handle}] " +
                                                $"con W={finalW:F4} H={finalH:F4} Sill={finalSill:F4}");
                            }
                            // Same call as WINDOW_MOVE, with the unchanged centre parameter, the
                            // wall base elevation and the stored UserFlip, so the block keeps its
                            // side.
                            DynamicBlockInserter.Reposition(
                                tr, blockRef,
                                hostCurve, win.CenterParam,
                                thickness, justOffset,
                                flip, baseZ, newStyle, win.UserFlip);

                            if (WindowEditDiag.TraceEnabled)
                            {
                                var paramColl = blockRef.DynamicBlockReferencePropertyCollection;
                                if (paramColl != null)
                                {
                                    foreach (DynamicBlockReferenceProperty p in paramColl)
                                    {
                                        // The trace lists only properties whose names contain
                                        // Width or Height, case-insensitively, together with any
                                        // allowed value set, to show whether the block accepted
                                        // the new sizes.
                                        if (p.PropertyName.IndexOf("Width",  StringComparison.OrdinalIgnoreCase) >= 0
                                         || p.PropertyName.IndexOf("Height", StringComparison.OrdinalIgnoreCase) >= 0)
                                        {
                                            var av = p.GetAllowedValues();
                                            string avStr = av == null || av.Length == 0
                                                ? ""
                                                : $" [value-set:{av.Length}=" +
                                                  $"{string.Join(",", Array.ConvertAll(av, v => v?.ToString() ?? "?"))}]";
                                            ed.WriteMessage($"\n  [TRACE] 6b param " +
                                                            $"{p.PropertyName}={p.Value}{avStr}");
                                        }
                                    }
                                }
                            }

                            // The link is rewritten with the same host and centre so it stays
                            // consistent with the saved record.
                            BlockChangeMonitor.SaveBlockLink(tr, blockRef,
                                new BlockChangeMonitor.BlockLink
                                {
                                    HostWallHandle = win.HostWallHandle,
                                    CenterParam = win.CenterParam,
                                    StyleName = win.StyleName
                                });

                            EvroTec.Core.BIM.Diagnostics.BimDiag.Info("WALL3D",
                                $"WINDOW_EDIT: blocco [{blockId.Handle}] → " +
                                $"W={finalW:F3} H={finalH:F3} Sill={finalSill:F3}");
                        }
                    }
                }

                // 4c. Aggiorna XRecord dati finestra
                WindowRepository.Save(tr, winId, win);
                if (WindowEditDiag.TraceEnabled)
                {
                    ed.WriteMessage($"\n  [TRACE] 6c XRecord saved: " +
                                    $"OverrideWidth={FormatOv(win.OverrideWidth)} " +
                                    $"OverrideHeight={FormatOv(win.OverrideHeight)}");
                }

                // The record with the new overrides is saved after the carrier and block updates,
                // inside the same transaction, so all three commit together.
                tr.Commit();
            }

            // Sprint 6 Fase C: dirty tracking
            var hostIdForDirty = WindowRepository.HandleToObjectId(db, win.HostWallHandle);
            // As in WINDOW_MOVE, propagation is skipped when the host no longer resolves or has
            // been erased.
            if (!hostIdForDirty.IsNull && !hostIdForDirty.IsErased)
            {
                BimDirtyTracker.EnsureLoaded(db);
                BimDirtyTracker.PropagateOpeningDirty(db, layer, win.HostWallHandle);
                BimDirtyTracker.FlushToDwg(db);
            }

            // Reports whether any override remains. An edit back to the base values shows the
            // overrides-removed tag.
            string ovLog = win.HasOverrides
                ? " [" + string.Format(EvroTec.Properties.Resource.winEditTxtOverride, win.OverrideSummary) + "]"
                : " [" + EvroTec.Properties.Resource.winEditTxtOverridesRemoved + "]";
            ed.WriteMessage("\n  " + string.Format(EvroTec.Properties.Resource.winEditMsgApplied,
                finalW, finalH, finalSill) + ovLog);
            // After this message, the 3D walls of the host layer are regenerated through
            // Wall3DCommand with only SourceLayer set. That call is still inside the try, so the
            // cloned curve is disposed only afterwards.
            ed.WriteMessage("\n  " + string.Format(EvroTec.Properties.Resource.winEditMsgRegenWalls, layer));

                // Rigenera muro 3D del layer
                Wall3DCommand.ExecuteWall3D(doc, new WallParams { SourceLayer = layer });
            }
            finally
            {
                hostCurve?.Dispose();
            }
        }

        /// <summary>
        /// Sprint 4.5 Riq 8: prompt ESC-cancellabile per una dimensione.
        /// Ritorna true se l'utente ha inserito un valore (o premuto Invio per keep-current),
        /// false se ha premuto ESC → caller deve annullare l'intero comando.
        /// </summary>
        private static bool PromptDimension(Editor ed, string prompt, double currentValue, out double result)
        {
            // result starts as currentValue, so any status other than Cancel, Error or OK keeps
            // the current dimension.
            result = currentValue;
            var pdo = new PromptDoubleOptions(prompt) { DefaultValue = currentValue };
            // Zero and negative values are refused by the prompt itself, so every value returned
            // through result is positive.
            pdo.AllowNegative = false;
            pdo.AllowZero = false;
            pdo.UseDefaultValue = true;
            var pr = ed.GetDouble(pdo);
            // Cancel and Error both make the caller abandon the whole edit.
            if (pr.Status == PromptStatus.Cancel || pr.Status == PromptStatus.Error) return false;
            if (pr.Status == PromptStatus.OK) result = pr.Value;
            return true;
        }

        /// <summary>
        /// Trace helper: a null override prints as a marker meaning the base value applies. A value
        /// prints with four decimals.
        /// </summary>
        private static string FormatOv(double? v)
            => v.HasValue ? v.Value.ToString("F4") : "(null→base)";

        // =====================================================================
        // WIN_FLIP_DIAG — Diagnostica parametri blocco + stato finestra dopo flip
        // =====================================================================

        [CommandMethod("WIN_FLIP_DIAG")]
        public void WindowFlipDiag()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;

            // Rebuilt so that a picked block can be matched to its carrier through
            // GetWindowsForWall.
            WindowRepository.RebuildCache(db);

            var entRes = ed.GetEntity(EvroTec.Properties.Resource.msgOpeningFlipRequest);
            if (entRes.Status != PromptStatus.OK) return;

            // The using declaration keeps the transaction open until the method returns. It only
            // reads, and the early exits commit it before returning.
            using var tr = db.TransactionManager.StartTransaction();
            var picked = tr.GetObject(entRes.ObjectId, OpenMode.ForRead) as Entity;
            if (picked == null)
            {
                ed.WriteMessage(EvroTec.Properties.Resource.msgInvalidentity);
                tr.Commit();
                return;
            }

            ObjectId winId = ObjectId.Null;
            ObjectId blockId = ObjectId.Null;
            WindowModel win = null;
            string linkInfo = "(" + EvroTec.Properties.Resource.winFlipDiagTxtNoLink + ")";

            // From a block, the link text records what the block points to. If no carrier matches
            // within 0.01, win stays null and the report says the carrier is not in the cache.
            if (picked is BlockReference br)
            {
                blockId = entRes.ObjectId;
                var link = BlockChangeMonitor.ReadBlockLink(tr, br);
                if (link != null)
                {
                    linkInfo = $"HostWall={link.HostWallHandle}  Param={link.CenterParam:F4}  Style={link.StyleName}";
                    foreach (var kvp in WindowRepository.GetWindowsForWall(link.HostWallHandle))
                    {
                        if (Math.Abs(kvp.Model.CenterParam - link.CenterParam) < 0.01)
                        { winId = kvp.Id; win = kvp.Model; break; }
                    }
                    if (winId == ObjectId.Null)
                        linkInfo += "  *** " + EvroTec.Properties.Resource.winFlipDiagTxtCarrierNotInCache + " ***";
                }
                else
                {
                    linkInfo = $"*** ReadBlockLink = null ({EvroTec.Properties.Resource.winFlipDiagTxtNoBimLink}) ***";
                }
            }
            else if (picked is Polyline pl && WindowRepository.HasWindowData(entRes.ObjectId, tr))
            {
                // From a carrier, the block is reached through the stored block handle, if any.
                winId = entRes.ObjectId;
                win = WindowRepository.Load(tr, winId);
                linkInfo = "(" + EvroTec.Properties.Resource.winFlipDiagTxtCarrierDirect + ")";
                if (win?.HasBlock == true)
                    blockId = WindowRepository.HandleToObjectId(db, win.BlockRefHandle);
            }
            else
            {
                ed.WriteMessage("\n  " + EvroTec.Properties.Resource.winFlipDiagErrNotWindow + "\n");
                tr.Commit();
                return;
            }

            var sb = new StringBuilder();
            sb.AppendLine();
            sb.AppendLine("══════════════════════════════════════════════════════");
            sb.AppendLine("  WIN_FLIP_DIAG — " + EvroTec.Properties.Resource.winFlipDiagTitle);
            sb.AppendLine("══════════════════════════════════════════════════════");
            sb.AppendLine($"  {EvroTec.Properties.Resource.winFlipDiagLblSelectedEntity,-18} : {picked.GetType().Name} ({entRes.ObjectId.Handle})");
            sb.AppendLine($"  {"Link",-18} : {linkInfo}");

            // --- XRecord ---
            sb.AppendLine();
            sb.AppendLine(DiagSection("1. WindowModel (XRecord)"));
            if (win != null)
            {
                sb.AppendLine($"  CarrierId   = {winId.Handle}");
                sb.AppendLine($"  StyleName   = {win.StyleName}");
                sb.AppendLine($"  CenterParam = {win.CenterParam:F4}");
                sb.AppendLine($"  HostWall    = {win.HostWallHandle}");
                sb.AppendLine($"  UserFlip    = {win.UserFlip}" +
                    (win.UserFlip ? "  ◄ " + EvroTec.Properties.Resource.winFlipDiagTxtFlipActive
                                  : "  ◄ " + EvroTec.Properties.Resource.winFlipDiagTxtNoFlip));
                sb.AppendLine($"  BlockRefHdl = {win.BlockRefHandle}");
                sb.AppendLine($"  HasBlock    = {win.HasBlock}");
            }
            else
            {
                sb.AppendLine($"  WindowModel = NULL");
                sb.AppendLine($"  → {EvroTec.Properties.Resource.winFlipDiagHintModelNull}");
            }

            // --- Blocco ---
            sb.AppendLine();
            sb.AppendLine(DiagSection("2. " + EvroTec.Properties.Resource.winFlipDiagSecBlock));
            // A null or erased block id is reported as not found, with the hint about a stale
            // handle.
            bool blockExists = !blockId.IsNull && !blockId.IsErased;
            if (!blockExists)
            {
                sb.AppendLine($"  BlockReference = {EvroTec.Properties.Resource.winFlipDiagTxtNotFound}");
                sb.AppendLine($"  → {EvroTec.Properties.Resource.winFlipDiagHintStaleHandle}");
            }
            else
            {
                var bref = tr.GetObject(blockId, OpenMode.ForRead) as BlockReference;
                if (bref == null)
                {
                    sb.AppendLine($"  BlockReference = NULL ({EvroTec.Properties.Resource.winFlipDiagTxtGetObjectFailed})");
                }
                else
                {
                    // For a dynamic block reference, BlockTableRecord gives the anonymous variant
                    // currently drawn, while DynamicBlockTableRecord gives the master definition.
                    // Both names are printed.
                    var def = tr.GetObject(bref.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
                    var blk = tr.GetObject(bref.DynamicBlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
                    sb.AppendLine($"  Handle      = {blockId.Handle}");
                    sb.AppendLine($"  BTR master  = {blk?.Name ?? "?"}");
                    sb.AppendLine($"  BTR anon    = {def?.Name ?? "?"}");
                    sb.AppendLine($"  IsDynamic   = {bref.IsDynamicBlock}");
                    // Rotation is stored in radians and printed in degrees: π/2 prints as 90.0°.
                    sb.AppendLine($"  Rotation    = {bref.Rotation * 180.0 / Math.PI:F1}°");
                    sb.AppendLine($"  Position    = ({bref.Position.X:F3}, {bref.Position.Y:F3}, {bref.Position.Z:F3})");

                    if (bref.IsDynamicBlock)
                    {
                        var props = bref.DynamicBlockReferencePropertyCollection;
                        if (props == null)
                        {
                            sb.AppendLine("  DynamicBlockReferencePropertyCollection = NULL !");
                        }
                        else
                        {
                            sb.AppendLine();
                            sb.AppendLine($"  {EvroTec.Properties.Resource.winFlipDiagColProperty,-26} {EvroTec.Properties.Resource.winFlipDiagColValue,-14} {"RO",-5} {EvroTec.Properties.Resource.winFlipDiagColType}");
                            sb.AppendLine($"  {"─────────",-26} {"──────",-14} {"──",-5} {"────"}");

                            foreach (DynamicBlockReferenceProperty prop in props)
                            {
                                // Every dynamic property is listed with value, read-only flag and
                                // runtime type. The flip candidate chosen by IsFlipProperty is
                                // marked.
                                string mark = DynamicBlockInserter.IsFlipProperty(prop) ? "  ◄ FLIP" : "";
                                sb.AppendLine(
                                    $"  {prop.PropertyName,-26}" +
                                    $" {prop.Value?.ToString(),-14}" +
                                    $" {(prop.ReadOnly ? EvroTec.Properties.Resource.msgYes : EvroTec.Properties.Resource.msgNo),-5}" +
                                    $" {prop.Value?.GetType().Name ?? "null"}" +
                                    mark);
                            }
                        }
                    }
                    else
                    {
                        sb.AppendLine($"  {EvroTec.Properties.Resource.winFlipDiagTxtNotDynamic}");
                    }
                }
            }

            // --- Diagnosi ---
            sb.AppendLine();
            sb.AppendLine(DiagSection("3. " + EvroTec.Properties.Resource.winFlipDiagSecDiagnosis));
            // ok starts true and each failed check clears it. A missing flip parameter only warns
            // and leaves ok set, because the mirror fallback can still have flipped the block.
            bool ok = true;
            if (win == null)
            {
                sb.AppendLine($"  ✗ {EvroTec.Properties.Resource.winFlipDiagErrModelNull}");
                ok = false;
            }
            else if (!win.UserFlip)
            {
                sb.AppendLine($"  ✗ {EvroTec.Properties.Resource.winFlipDiagErrUserFlipFalse}");
                ok = false;
            }
            else
            {
                sb.AppendLine($"  ✓ UserFlip = true (XRecord OK)");
            }

            // The parameter check runs only when the record says flipped and the block exists, so
            // the record and the block's state can be compared.
            if (win != null && win.UserFlip && blockExists)
            {
                var bref = tr.GetObject(blockId, OpenMode.ForRead) as BlockReference;
                if (bref?.IsDynamicBlock == true)
                {
                    DynamicBlockReferenceProperty flipP = null;
                    var props2 = bref.DynamicBlockReferencePropertyCollection;
                    if (props2 != null)
                        foreach (DynamicBlockReferenceProperty p in props2)
                            if (DynamicBlockInserter.IsFlipProperty(p)) { flipP = p; break; }

                    if (flipP == null)
                    {
                        sb.AppendLine($"  ! {EvroTec.Properties.Resource.winFlipDiagWarnNoFlipParam}");
                        sb.AppendLine($"    → {EvroTec.Properties.Resource.winFlipDiagHintMatrixFallback}");
                    }
                    else if (flipP.ReadOnly)
                    {
                        sb.AppendLine($"  ✗ {string.Format(EvroTec.Properties.Resource.winFlipDiagErrParamReadOnly, flipP.PropertyName)}");
                        sb.AppendLine($"    → {EvroTec.Properties.Resource.winFlipDiagHintLevel1Skipped}");
                        ok = false;
                    }
                    else
                    {
                        object cur = flipP.Value;
                        bool isFlipped;
                        // Any non-zero short or double counts as flipped. Values of other types
                        // read as not flipped.
                        if (cur is short cs) isFlipped = cs != 0;
                        else if (cur is double cd) isFlipped = cd != 0;
                        else isFlipped = false;

                        if (isFlipped)
                            sb.AppendLine($"  ✓ {string.Format(EvroTec.Properties.Resource.winFlipDiagOkFlipped, flipP.PropertyName, cur)}");
                        else
                        {
                            sb.AppendLine($"  ✗ {string.Format(EvroTec.Properties.Resource.winFlipDiagErrNotFlipped, flipP.PropertyName, cur)}");
                            sb.AppendLine($"    {EvroTec.Properties.Resource.winFlipDiagHintValueIgnored}");
                            ok = false;
                        }
                    }
                }
            }

            if (ok)
                sb.AppendLine($"\n  ✓ {EvroTec.Properties.Resource.winFlipDiagOkConsistent}");
            else
                sb.AppendLine($"\n  ✗ {EvroTec.Properties.Resource.winFlipDiagErrInconsistent}");

            sb.AppendLine("══════════════════════════════════════════════════════");

            ed.WriteMessage(sb.ToString());
            // The report is printed in one WriteMessage call, then the read-only transaction is
            // closed.
            tr.Commit();
        }

        private static string DiagSection(string title)
        {
            // Pads the heading with dashes up to a fixed width and never uses fewer than three.
            // The title "1. WindowModel (XRecord)" is 24 characters, so it gets 47 − 24 = 23
            // dashes.
            return "  ── " + title + " " + new string('─', Math.Max(3, 47 - title.Length));
        }

        // =====================================================================
        // INNER CLASS — WindowPlaceDrawJig
        // =====================================================================

        internal class WindowPlaceDrawJig : DrawJig
        {
            /// <summary>
            /// Curve the opening slides along. Callers pass their clone and dispose it themselves.
            /// </summary>
            private readonly Curve _wallCurve;
            private readonly double _halfWidth;
            /// <summary>
            /// End points and the chord direction between them. For an arc or a spline these
            /// describe the chord, not the tangent.
            /// </summary>
            private readonly Point3d _wallStart, _wallEnd;
            private readonly Vector3d _axisDir, _normal;
            /// <summary>
            /// Signed face offsets as received. The end caps and the rectangle negate both for any
            /// curve that is not a Line.
            /// </summary>
            private readonly double _distL, _distR;
            /// <summary>
            /// Full wall length along the curve, used for the end distance and by SetFromDistance.
            /// </summary>
            private readonly double _wallLength;
            /// <summary>
            /// End caps: the wall end points pushed to each face along the chord normal. They
            /// anchor the distance dimension and decide which face side the cursor is on.
            /// </summary>
            private readonly Point3d _cornerStartLeft, _cornerStartRight;
            private readonly Point3d _cornerEndLeft, _cornerEndRight;

            /// <summary>
            /// State updated by the Sampler: the cursor, the rectangle corners, whether the cursor
            /// is nearer the start, which face it is nearer, and the dimension text.
            /// </summary>
            private Point3d _currentCursor;
            private Point3d[] _rectPts;
            private double _distFromEdge;
            private bool _nearStart;
            private bool _cursorOnLeft;
            private Point3d _textPt;
            private string _textString;

            /// <summary>
            /// Curve parameter of the opening centre. ComputeRect and SetFromDistance store it
            /// after clamping. For a Line the code uses it as a distance from the start point.
            /// </summary>
            public double CenterParam { get; private set; }

            public WindowPlaceDrawJig(Curve wallCurve, double windowWidth,
                double distL, double distR)
            {
                _wallCurve = wallCurve;
                _halfWidth = windowWidth / 2.0;
                _wallStart = wallCurve.StartPoint;
                _wallEnd = wallCurve.EndPoint;

                // A curve whose ends coincide, such as a closed one, gets the X axis so that the
                // normal stays defined.
                _axisDir = (_wallEnd - _wallStart).Length > 1e-6
                    ? (_wallEnd - _wallStart).GetNormal()
                    : Vector3d.XAxis;
                // The normal is the chord direction rotated 90° counter-clockwise in XY, so a
                // chord along +X gives +Y.
                _normal = new Vector3d(-_axisDir.Y, _axisDir.X, 0);

                // Memorizza distL/distR come ricevute (Line canonical — distanze geometriche)
                _distL = distL;
                _distR = distR;

                // Per le curve non lineari i lati sopra e sotto sono negati
                double dl = distL;
                double dr = distR;
                if (!(wallCurve is Line))
                {
                    dl = -distL;
                    dr = -distR;
                }

                // Corner caps normali (solo estremi)
                _cornerStartLeft = _wallStart + _normal * dl;
                // Worked example: a Line from (0,0) to (10,0) with distL 0.15 and distR −0.15
                // gives caps at (0,0.15), (0,−0.15), (10,0.15) and (10,−0.15).
                _cornerStartRight = _wallStart + _normal * dr;
                _cornerEndLeft = _wallEnd + _normal * dl;
                _cornerEndRight = _wallEnd + _normal * dr;

                // Length in drawing units. A Line reports it directly. Other curves measure the
                // arc length up to EndParam and fall back to the chord if that throws.
                if (wallCurve is Line line) _wallLength = line.Length;
                else
                {
                    try { _wallLength = wallCurve.GetDistanceAtParameter(wallCurve.EndParam); }
                    catch { _wallLength = _wallStart.DistanceTo(_wallEnd); }
                }

                // The jig starts in the middle of the parameter range and computes a first
                // rectangle, so WorldDraw has geometry before the user moves.
                CenterParam = (wallCurve.StartParam + wallCurve.EndParam) / 2.0;
                _currentCursor = wallCurve.GetPointAtParameter(CenterParam);

                ComputeRect();

                Diagnostics.BimDiag.Info("JIG",
                    $"Jig init: wallLen={_wallLength:F4} halfW={_halfWidth:F4} " +
                    $"start=({_wallStart.X:F3},{_wallStart.Y:F3}) end=({_wallEnd.X:F3},{_wallEnd.Y:F3}) " +
                    $"startP={wallCurve.StartParam:F4} endP={wallCurve.EndParam:F4} " +
                    $"type={wallCurve.GetType().Name} initCenter={CenterParam:F4}");
            }

            /// <summary>
            /// Called repeatedly by Drag. It reads one point and reports whether the preview must
            /// be redrawn.
            /// </summary>
            protected override SamplerStatus Sampler(JigPrompts prompts)
            {
                // Base point for the rubber band: the end cap at the nearer end on the cursor's
                // face side, as computed by the previous ComputeRect.
                Point3d refPt = _nearStart
                    ? (_cursorOnLeft ? _cornerStartLeft : _cornerStartRight)
                    : (_cursorOnLeft ? _cornerEndLeft : _cornerEndRight);

                var opts = new JigPromptPointOptions(
                    "\n" + string.Format(EvroTec.Properties.Resource.winJigPrmPosition, _textString));
                opts.UserInputControls =
                    UserInputControls.Accept3dCoordinates |
                    UserInputControls.NullResponseAccepted;
                opts.UseBasePoint = true;
                opts.BasePoint = refPt;

                var res = prompts.AcquirePoint(opts);
                // NullResponseAccepted lets Enter through, but None is mapped to Cancel like every
                // other non-OK status. Enter therefore ends the drag without placing an opening.
                if (res.Status == PromptStatus.None) return SamplerStatus.Cancel;
                if (res.Status != PromptStatus.OK) return SamplerStatus.Cancel;

                // Movement under 0.01 returns NoChange, so small cursor jitter does not trigger a
                // recompute or a redraw.
                if (res.Value.DistanceTo(_currentCursor) < 0.01)
                    return SamplerStatus.NoChange;

                // The last accepted point drives ComputeRect, which also updates CenterParam for
                // the caller.
                _currentCursor = res.Value;
                ComputeRect();
                return SamplerStatus.OK;
            }

            /// <summary>
            /// Draws the opening outline and, when text exists, a distance dimension from the
            /// opening edge to the nearer wall end on the cursor's face side.
            /// </summary>
            protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
            {
                // Returning true with no geometry is possible only before the first ComputeRect.
                if (_rectPts == null) return true;

                var geom = draw.Geometry;

                // Rettangolo
                geom.WorldLine(_rectPts[0], _rectPts[1]);
                geom.WorldLine(_rectPts[1], _rectPts[2]);
                geom.WorldLine(_rectPts[2], _rectPts[3]);
                geom.WorldLine(_rectPts[3], _rectPts[0]);

                // Sprint 4.5 Riq 5c: quote distanza con tacche asimmetriche per lato
                // (sinistra/destra rispetto all'asse muro perpendicolare)
                if (_textString != null)
                {
                    // Text height scales with the opening: 0.4 × half width, clamped to 0.04…0.25.
                    // Width 1.2 gives 0.24 and width 0.8 gives 0.16, while width 2.0 would give
                    // 0.40 and is capped at 0.25.
                    double textH = _halfWidth * 0.4;
                    if (textH < 0.04) textH = 0.04;
                    if (textH > 0.25) textH = 0.25;

                    draw.SubEntityTraits.Color = 2;

                    // Direzione assi muro e normale
                    var axisDir = (_rectPts[1] - _rectPts[0]).GetNormal();

                    // Punto da misurare: angolo base-edge sul lato del cursore
                    Point3d measurePt, referencePt;
                    // The corner choice follows the rectangle's vertex order. Vertices 0 and 3
                    // face the start and 1 and 2 the end; 0 and 1 lie on the dL face and 2 and 3
                    // on dR. The dimension thus runs from the opening corner on the cursor's side
                    // to the matching wall-end cap.
                    if (_nearStart && _cursorOnLeft)
                    { measurePt = _rectPts[0]; referencePt = _cornerStartLeft; }
                    else if (_nearStart && !_cursorOnLeft)
                    { measurePt = _rectPts[3]; referencePt = _cornerStartRight; }
                    else if (!_nearStart && _cursorOnLeft)
                    { measurePt = _rectPts[1]; referencePt = _cornerEndLeft; }
                    else
                    { measurePt = _rectPts[2]; referencePt = _cornerEndRight; }

                    // Normale perpendicolare all'asse muro
                    var perpNorm = new Vector3d(-axisDir.Y, axisDir.X, 0);

                    // Offset della tacca, verso il lato del cursore
                    double tickSign = _cursorOnLeft ? 1.0 : -1.0;
                    double tickLen = 0.06; // 6cm per lato = 12cm totali
                    var tickOffset = perpNorm * (tickSign * tickLen);

                    // Tacca base (dal punto di misura)
                    geom.WorldLine(measurePt - tickOffset, measurePt + tickOffset);

                    // Tacca edge muro
                    geom.WorldLine(referencePt - tickOffset, referencePt + tickOffset);

                    // Linea di misura
                    geom.WorldLine(measurePt, referencePt);

                    // Testo quota a metà della linea di misura
                    _textPt = measurePt + (referencePt - measurePt) * 0.5
                            + perpNorm * (tickSign * tickLen * 3.0);
                    // The text lies in the XY plane, oriented along the rectangle's long side and
                    // offset 0.18 (three tick lengths) from the dimension line toward the cursor.
                    geom.Text(_textPt, Vector3d.ZAxis, axisDir, textH, 1.0, 0.0, _textString);
                }

                return true;
            }

            /// <summary>
            /// Called by the constructor and after each accepted Sampler point. It recomputes
            /// CenterParam, the rectangle corners, the side flags and the dimension text from
            /// _currentCursor.
            /// </summary>
            private void ComputeRect()
            {
                // Mappa punto cursore → parametro curva, clampato per non uscire dal muro
                // (i segmenti di confine restano invariati, solo la finestra dentro il muro)
                double rawParam = WindowGeomUtils.PointToCenterParam(_wallCurve, _currentCursor);
                rawParam = WindowGeomUtils.ClampCenterParam(_wallCurve, rawParam, _halfWidth);
                CenterParam = rawParam;

                // Centro e perpendicolare sono già clampati (CenterParam)
                Point3d center;
                Vector3d perp;
                if (_wallCurve is Line)
                {
                    // On a Line, the centre is reached by walking CenterParam units along the axis
                    // from the start, so the parameter is used as a length. Here perp is the
                    // along-wall direction and n the face normal.
                    center = _wallStart + _axisDir * CenterParam;
                    perp = _axisDir;
                }
                else
                {
                    // Other curves evaluate point and tangent at the parameter, clamped into
                    // range. A zero tangent falls back to the chord direction.
                    double t = Math.Max(_wallCurve.StartParam,
                                        Math.Min(_wallCurve.EndParam, CenterParam));
                    center = _wallCurve.GetPointAtParameter(t);
                    var deriv = _wallCurve.GetFirstDerivative(t);
                    perp = deriv.Length > 1e-6 ? deriv.GetNormal() : _axisDir;
                }

                var n = new Vector3d(-perp.Y, perp.X, 0);

                // Negazione sopra e sotto per le curve non lineari (Sprint 4.5 Riq 5b)
                double dL = _distL;
                double dR = _distR;
                if (!(_wallCurve is Line))
                {
                    dL = -_distL;
                    dR = -_distR;
                }

                // Corners 0 and 1 sit on the dL face, 2 and 3 on dR, in order around the outline.
                // On the Line from (0,0) to (10,0) with distL 0.15, distR −0.15, centre 4 and
                // width 1.2, this gives (3.4,0.15), (4.6,0.15), (4.6,−0.15) and (3.4,−0.15).
                _rectPts = new Point3d[4];
                _rectPts[0] = center - perp * _halfWidth + n * dL;
                _rectPts[1] = center + perp * _halfWidth + n * dL;
                _rectPts[2] = center + perp * _halfWidth + n * dR;
                _rectPts[3] = center - perp * _halfWidth + n * dR;

                // Distanza dall'inizio muro (usa CenterParam già clampato)
                double centerDist;
                // On a Line the centre parameter already is the distance from the start. Curves
                // convert it through GetDistanceAtParameter, falling back to the straight distance
                // from the start point.
                if (_wallCurve is Line)
                {
                    centerDist = CenterParam;
                }
                else
                {
                    // GetDistanceAtParameter usa startParam come zero — niente parametri negativi
                    try
                    {
                        double tClamped = Math.Max(_wallCurve.StartParam,
                                                    Math.Min(_wallCurve.EndParam, CenterParam));
                        centerDist = _wallCurve.GetDistanceAtParameter(tClamped);
                    }
                    catch
                    {
                        centerDist = center.DistanceTo(_wallStart);
                    }
                }
                // Clear distances from the opening edges to each wall end, never below zero. A
                // wall of length 10 with the centre at 4 and width 1.2 gives 3.4 to the start and
                // 5.4 to the end.
                double dStart = Math.Max(0, centerDist - _halfWidth);
                double dEnd = Math.Max(0, _wallLength - centerDist - _halfWidth);

                // nearStart = cursore più vicino all'estremo iniziale
                double dCursorToStart = _currentCursor.DistanceTo(_wallStart);
                double dCursorToEnd = _currentCursor.DistanceTo(_wallEnd);
                // The nearer end is judged from the cursor, not from the opening centre, so the
                // label switches when the cursor crosses the line equidistant from the two end
                // points.
                _nearStart = dCursorToStart < dCursorToEnd;
                _distFromEdge = _nearStart ? dStart : dEnd;

                // Lato corrente: quale dei due corner caps è più vicino al cursore
                var midCapLeft = _cornerStartLeft + (_cornerEndLeft - _cornerStartLeft) * 0.5;
                var midCapRight = _cornerStartRight + (_cornerEndRight - _cornerStartRight) * 0.5;
                // The side is decided against the midpoints of the two cap lines, that is, by
                // which face the cursor is closer to.
                _cursorOnLeft = _currentCursor.DistanceTo(midCapLeft) < _currentCursor.DistanceTo(midCapRight);

                // The arrow points toward the end being measured: "← 3.40" near the start and
                // "5.40 →" near the end in the example above.
                _textString = _nearStart
                    ? $"← {_distFromEdge:F2}"
                    : $"{_distFromEdge:F2} →";
            }

            /// <summary>
            /// Places the centre so that the clear distance from the chosen end equals distance.
            /// With length 10, width 1.2 and distance 2, the centre lies at 2.6 from the start, or
            /// at 10 − 2 − 0.6 = 7.4 when measured from the end.
            /// </summary>
            public void SetFromDistance(double distance, bool fromStart)
            {
                double centerDist = fromStart
                    ? distance + _halfWidth
                    : _wallLength - distance - _halfWidth;

                // Keeps the centre at least a half width from both ends: with length 10 and width
                // 1.2 the range is 0.6…9.4, so an input that would put the centre at 9.8 becomes
                // 9.4.
                double clamped = Math.Max(_halfWidth, Math.Min(_wallLength - _halfWidth, centerDist));

                Diagnostics.BimDiag.Info("JIG",
                    $"SetFromDistance: input={distance:F4} fromStart={fromStart} " +
                    $"halfW={_halfWidth:F4} wallLen={_wallLength:F4} " +
                    $"centerDist_raw={centerDist:F4} centerDist_clamped={clamped:F4}");

                double oldCenter = CenterParam;

                // On a Line the clamped distance is used directly as the parameter, matching how
                // ComputeRect walks along the axis.
                if (_wallCurve is Line)
                {
                    CenterParam = clamped;
                    Diagnostics.BimDiag.Info("JIG",
                        $"  Line: CenterParam={CenterParam:F4} (= centerDist)");
                }
                else
                {
                    try
                    {
                        // Converts arc length to a parameter. If that throws, a proportional
                        // mapping over the parameter range is used instead: 2.6 on a curve of
                        // length 10 with parameters 0…π gives 0.26π.
                        CenterParam = _wallCurve.GetParameterAtDistance(clamped);
                        Diagnostics.BimDiag.Info("JIG",
                            $"  Curve: GetParameterAtDistance({clamped:F4}) → CenterParam={CenterParam:F4} " +
                            $"startP={_wallCurve.StartParam:F4} endP={_wallCurve.EndParam:F4}");
                    }
                    catch (global::System.Exception ex)
                    {
                        // Fallback: mappatura lineare se GetParameterAtDistance fallisce
                        double ratio = clamped / _wallLength;
                        CenterParam = _wallCurve.StartParam +
                            ratio * (_wallCurve.EndParam - _wallCurve.StartParam);
                        Diagnostics.BimDiag.Warn("JIG",
                            $"  Curve: GetParameterAtDistance fallito ({ex.Message}) fallback ratio={ratio:F4} → CenterParam={CenterParam:F4}");
                    }
                }

                // Clamped again with ClampCenterParam, so the result obeys the same limits as a
                // dragged position.
                double clamped2 = WindowGeomUtils.ClampCenterParam(
                    _wallCurve, CenterParam, _halfWidth);
                Diagnostics.BimDiag.Info("JIG",
                    $"  Clamp: before={CenterParam:F4} after={clamped2:F4} (was {oldCenter:F4})");
                CenterParam = clamped2;

                // Verifica round-trip: distanza finale deve corrispondere a input
                double verifyDist;
                // The round-trip check only logs. The distance recomputed from the final parameter
                // is compared with the input, and −999 marks a measurement that threw.
                if (_wallCurve is Line)
                {
                    verifyDist = fromStart
                        ? CenterParam - _halfWidth
                        : _wallLength - CenterParam - _halfWidth;
                }
                else
                {
                    try
                    {
                        double tClamped = Math.Max(_wallCurve.StartParam,
                                                    Math.Min(_wallCurve.EndParam, CenterParam));
                        double cd = _wallCurve.GetDistanceAtParameter(tClamped);
                        verifyDist = fromStart
                            ? cd - _halfWidth
                            : _wallLength - cd - _halfWidth;
                    }
                    catch { verifyDist = -999; }
                }
                Diagnostics.BimDiag.Info("JIG",
                    $"  Round-trip: input={distance:F4} verify={verifyDist:F4} " +
                    $"delta={Math.Abs(distance - verifyDist):F6}");
            }

            /// <summary>
            /// Reports which end the cursor was nearer to at the last ComputeRect.
            /// </summary>
            public bool IsNearStart => _nearStart;
        }
    }
}
