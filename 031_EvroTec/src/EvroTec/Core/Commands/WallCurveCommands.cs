/*
 * Turns drawn curves into BIM walls through three AutoCAD commands that share one pattern: each
 * ensures the style exists, applies and saves it once, reads the current layer, then loops over
 * prompts until a prompt returns anything other than OK. Each accepted entity is registered (or,
 * for arcs, newly created) by WallFactory inside a locked-document transaction. After the commit,
 * the handle is marked Missing3D in BimDirtyTracker and flushed, the overrule cache is cleared,
 * TopologyOrchestrator runs and the editor regenerates. The arc command gets its via point from
 * BimArcJig and snaps picked points against cloned proxies of existing walls, reloading them after
 * each arc and disposing them at the end. Shared helpers flatten curves onto Z=0 and work out
 * winding and counterclockwise sweeps.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Factory;
using EvroTec.Core.BIM.Logic;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.BIM.Snap;
using EvroTec.Core.Graphics;
using EvroTec.Core.Styles;
using EvroTec.Properties;

namespace EvroTec.Core.Commands
{
    /// <summary>
    /// Comandi CAD per registrare curve esistenti come muri BIM o per disegnare muri ad arco.
    ///
    /// WALL_CURVE_ADD:
    ///   Seleziona Arc, Spline, Polyline o Circle già disegnati e li registra come muri.
    ///
    /// WALL_ARC_DRAW:
    ///   Flusso: punto iniziale → punto finale → BimArcJig drag → conferma dell'arco.
    ///   La keyword del jig inverte il lato del muro (sinistra/destra).
    ///
    /// WALL_POLY_ADD:
    ///   Registra polilinee chiuse; il lato del muro dipende dal verso (signed area).
    ///   Il layer di inserimento è quello corrente alla partenza del comando.
    /// </summary>
    public class WallCurveCommands
    {
        /// <summary>
        /// Tolerance in drawing units shared by the Z and normal checks in IsPlanarOnXY and
        /// FlattenToXY and by the coincident start/end test in WALL_ARC_DRAW; for example, a start
        /// point at Z=0.0005 still counts as lying on the XY plane.
        /// </summary>
        private const double Z_TOLL = 0.001;

        // ─────────────────────────────────────────────────────────────────────
        // WALL_CURVE_ADD
        // ─────────────────────────────────────────────────────────────────────

        [CommandMethod("WALL_CURVE_ADD")]
        public void WallCurveAdd()
        {
            // Entry point: takes the active document and a parameter set built from the current
            // style, then hands both to the public static Execute method.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ExecuteWallCurveAdd(doc, WallCurveAddParams.FromCurrentStyle());
        }

        /// <summary>
        /// Runs a whole WALL_CURVE_ADD session: style setup, height choice and an optional side
        /// prompt, then one ProcessOneEntity call per picked curve until the selection prompt
        /// returns a non-OK status.
        /// </summary>
        public static void ExecuteWallCurveAdd(Document doc, WallCurveAddParams p)
        {
            Editor editor = doc.Editor;
            Database db = doc.Database;

            // When EnsureStyleExists returns null the command ends here, before the parameters are
            // applied or anything is saved.
            var styleCmd = WallCommands.EnsureStyleExists(editor, db, p.StyleName);
            if (styleCmd == null) return;

            p.ApplyToCurrentStyle();

            // Stile salvato UNA sola volta — fuori dal loop di selezione
            StyleManager.EnsureLoadedAndSave(db);

            // Read once, so every curve of this session is registered and marked dirty under the
            // layer current at start, whatever layer the curve itself is on.
            string currentLayerName = ReadCurrentLayerName(db);

            // The parameter height wins only when it is positive and either the layer has no level
            // or it differs from the level height; otherwise the level height is used. Example:
            // WallHeight 3.0 on a level of height 2.7 gives 3.0, and WallHeight 0 on that level
            // gives 2.7.
            double wallH = (p.WallHeight > 0 &&
                           (!LevelManager.HasLevel(currentLayerName) ||
                             p.WallHeight != LevelManager.Get(currentLayerName).LevelHeight))
                ? p.WallHeight
                : LevelManager.Get(currentLayerName).LevelHeight;

            if (LevelManager.HasLevel(currentLayerName))
            {
                var ld = LevelManager.Get(currentLayerName);
                editor.WriteMessage(string.Format(
                    Resource.msgWallSt1, ld.BaseElevation, ld.LevelHeight, ld.TopElevation));
            }

            editor.WriteMessage($"\n  {string.Format(Resource.wallCurveMsgStyleSummary, p.StyleName, wallH, p.JustificationOffset, currentLayerName)}");

            // The side is asked only for an off-centre justification: 0.5 within 0.01 (e.g. 0.495)
            // skips the prompt and keeps flipNormal false, while 0.0 or 1.0 asks.
            bool flipNormal = false;
            if (Math.Abs(p.JustificationOffset - 0.5) > 0.01)
                flipNormal = PromptWallSide(editor);

            editor.WriteMessage($"\n  {Resource.wallCurveMsgSelectCurves}");

            int registered = 0, skipped = 0;

            try
            {
                while (true)
                {
                    // Options are rebuilt on each pass; with exactMatch false, subclasses of Arc,
                    // Spline, Polyline and Circle are accepted too, and any other entity gets the
                    // reject message.
                    var peOpts = new PromptEntityOptions($"\n  {Resource.wallCurvePrmCurve}");
                    peOpts.SetRejectMessage($"\n  {Resource.wallCurveErrCurveReject}");
                    peOpts.AddAllowedClass(typeof(Arc),      exactMatch: false);
                    peOpts.AddAllowedClass(typeof(Spline),   exactMatch: false);
                    peOpts.AddAllowedClass(typeof(Polyline), exactMatch: false);
                    peOpts.AddAllowedClass(typeof(Circle),   exactMatch: false);

                    var peRes = editor.GetEntity(peOpts);
                    // Enter, Esc or any other non-OK status ends the loop; curves registered
                    // earlier stay committed.
                    if (peRes.Status != PromptStatus.OK) break;

                    ObjectId entityId = peRes.ObjectId;
                    ProcessOneEntity(doc, db, editor, entityId, currentLayerName,
                                     p.StyleName, wallH, p.JustificationOffset, flipNormal,
                                     ref registered, ref skipped);
                }
            }
            finally
            {
                // Runs after a normal exit and after an exception from the loop, returning the
                // overrule context to idle.
                BimOverruleContext.EnterIdle();
            }

            // Prints the final registered and skipped totals, which ProcessOneEntity updated
            // through its ref parameters.
            editor.WriteMessage($"\n  WALL_CURVE_ADD: {string.Format(Resource.wallCurveMsgDone, registered, skipped)}\n");
        }

        // ─────────────────────────────────────────────────────────────────────
        // helper — PromptWallSide
        // ─────────────────────────────────────────────────────────────────────

        private static bool PromptWallSide(Editor ed)
        {
            // The keyword strings come from resources, and the same values are registered below
            // and compared against the result, so the check works for any localized text.
            var kLeft  = Resource.wallKwJustLeft;
            var kRight = Resource.wallKwJustRight;

            var kwOpts = new PromptKeywordOptions(
                $"\n  {string.Format(Resource.wallCurvePrmSide, kLeft, kRight)}");
            kwOpts.Keywords.Add(kLeft);
            kwOpts.Keywords.Add(kRight);
            // AllowNone lets Enter answer the prompt; Enter (status None), like Esc, gives false,
            // meaning the left side.
            kwOpts.AllowNone = true;

            var res = ed.GetKeywords(kwOpts);
            if (res.Status == PromptStatus.Cancel) return false;
            if (res.Status != PromptStatus.OK)     return false;
            // Only the right keyword returns true, and that value becomes flipNormal for every
            // curve of the session.
            return res.StringResult == kRight;
        }

        // helper — ProcessOneEntity (usato da WALL_CURVE_ADD)

        private static void ProcessOneEntity(
            Document doc, Database db, Editor ed,
            ObjectId entityId, string currentLayerName,
            string styleName, double wallH, double justification, bool flipNormal,
            ref int registered, ref int skipped)
        {
            // Both flags are set only after the commit, so an early return or an exception leaves
            // the registered counter and the post-commit steps untouched.
            bool isBimWall = false;
            bool success   = false;

            try
            {
                // Lock and transaction are both released at the end of this block, so the
                // dirty-tracking and topology steps below run outside it.
                using (doc.LockDocument())
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // A curve that already carries BIM data counts as skipped, and the transaction
                    // is aborted without changes.
                    if (WallRepository.HasBimData(entityId, tr))
                    {
                        ed.WriteMessage($"\n  ⚠ {Resource.wallCurveWarnAlreadyBim}");
                        skipped++;
                        tr.Abort();
                        return;
                    }

                    // The cast to Curve holds for what the prompt accepts, since Arc, Spline,
                    // Polyline and Circle are all curves.
                    var entity = (Curve)tr.GetObject(entityId, OpenMode.ForWrite);

                    // A layer mismatch only warns: unlike WALL_POLY_ADD, the entity keeps its own
                    // layer, while the dirty tracking below still files it under the current layer
                    // name.
                    if (!entity.Layer.Equals(currentLayerName, StringComparison.OrdinalIgnoreCase))
                        ed.WriteMessage($"\n  ⚠ {string.Format(Resource.wallCurveWarnLayerMismatch, entity.Layer, currentLayerName)}");

                    // Flattening happens in the same transaction, so the geometry change commits
                    // together with the BIM data or is dropped with it.
                    if (!IsPlanarOnXY(entity))
                    {
                        FlattenToXY(entity);
                        ed.WriteMessage($"\n    ({Resource.wallCurveMsgFlattened})");
                    }

                    // Base elevation is fixed at 0.0 here, whereas WALL_ARC_DRAW takes it from the
                    // layer's level.
                    new WallFactory(db)
                        .WithStyle(styleName)
                        .WithHeight(wallH, baseElev: 0.0)
                        .WithJustification(justification)
                        .WithFlipNormal(flipNormal)
                        .Register(entityId, tr);

                    tr.Commit();
                    success    = true;
                    isBimWall = true;
                }
            }
            catch (global::System.Exception ex)
            {
                // Any failure, such as a bad cast or a factory error, only prints a message;
                // success stays false, so the undisposed-uncommitted transaction is rolled back
                // and nothing is counted or marked dirty.
                ed.WriteMessage($"\n  {string.Format(Resource.wallCurveErrException, ex.Message)}");
            }

            if (!success) return;

            // After the commit, the wall's handle is flagged Missing3D under the session layer and
            // the tracker is written back to the drawing.
            BimDirtyTracker.EnsureLoaded(db);
            BimDirtyTracker.MarkDirty(db, currentLayerName, entityId.Handle.ToString(),
                BimDirtyTracker.DirtyFlags.Missing3D);
            BimDirtyTracker.FlushToDwg(db);

            if (isBimWall)
            {
                // The cache is cleared before topology runs and the regen redraws; the counter
                // grows only here, so the message shows the running total.
                BimOverrule.ClearCache();
                TopologyOrchestrator.Run(db);
                ed.Regen();
                registered++;
                ed.WriteMessage($"\n  ✓ {string.Format(Resource.wallCurveMsgRegistered, registered)}");
            }
        }

        // =====================================================================
        // WALL_ARC_DRAW
        // =====================================================================

        [CommandMethod("WALL_ARC_DRAW")]
        public void WallArcDraw()
        {
            // Entry point: same parameter source as WALL_CURVE_ADD, but passed to the arc-drawing
            // session.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ExecuteWallArcDraw(doc, WallCurveAddParams.FromCurrentStyle());
        }

        /// <summary>
        /// Draws arc walls one after another: pick start, pick end, drag the bulge in the jig, then
        /// build a new Arc and create a wall from it; any cancelled step ends the session.
        /// </summary>
        public static void ExecuteWallArcDraw(Document doc, WallCurveAddParams p)
        {
            Editor   ed = doc.Editor;
            Database db = doc.Database;

            var style = WallCommands.EnsureStyleExists(ed, db, p.StyleName);
            if (style == null) return;

            p.ApplyToCurrentStyle();
            StyleManager.EnsureLoadedAndSave(db);

            string currentLayerName = ReadCurrentLayerName(db);

            // Unlike WALL_CURVE_ADD, a level on the current layer always overrides the parameter
            // height and supplies the base elevation; without a level, the parameter height and
            // base 0.0 apply.
            double wallH = LevelManager.HasLevel(currentLayerName)
                ? LevelManager.Get(currentLayerName).LevelHeight
                : p.WallHeight;
            double baseElev = LevelManager.HasLevel(currentLayerName)
                ? LevelManager.Get(currentLayerName).BaseElevation : 0.0;

            ed.WriteMessage($"\n  [WALL_ARC_DRAW  Stile: {p.StyleName}  H={wallH:F2}m" +
                            $"  J={p.JustificationOffset:F1}  Layer: {currentLayerName}]");

            // Carica i muri esistenti come proxy per il snap Endpoint/Midpoint.
            // I proxy vengono ricaricati dopo ogni arco creato per includere i nuovi muri.
            var wallProxies = LoadWallProxies(db, currentLayerName);

            try
            {
                // Kept outside the loop, so a side flip made during one jig also applies to the
                // following arcs.
                double justification = p.JustificationOffset;
                bool   flipNormal    = false;

                while (true)
                {
                    // ── Punto iniziale ────────────────────────────────────────────────
                    var startRes = ed.GetPoint(new PromptPointOptions(
                        "\nPunto iniziale arco: ") { AllowNone = false });
                    if (startRes.Status != PromptStatus.OK) break;
                    // The pick is forced to Z=0 so that all arc geometry stays in the XY plane.
                    Point3d startPt = new Point3d(startRes.Value.X, startRes.Value.Y, 0.0);

                    // When a snap is active, the snapped point replaces the pick before the
                    // end-point prompt uses it as rubber-band base.
                    var snapStart = BimSnapEngine.EvaluateStartPoint(startPt, wallProxies);
                    if (snapStart.IsActive)
                    {
                        startPt = snapStart.SnappedPoint;
                        ed.WriteMessage($"\n  Snap {snapStart.Type} su start.");
                    }

                    // ── Punto finale ──────────────────────────────────────────────────
                    var endRes = ed.GetPoint(new PromptPointOptions(
                        "\nPunto finale arco: ") { AllowNone = false,
                        UseBasePoint = true, BasePoint = startPt });
                    if (endRes.Status != PromptStatus.OK) break;
                    Point3d endPt = new Point3d(endRes.Value.X, endRes.Value.Y, 0.0);

                    // The end point goes through the same evaluation method and the same proxy
                    // list as the start point.
                    var snapEnd = BimSnapEngine.EvaluateStartPoint(endPt, wallProxies);
                    if (snapEnd.IsActive)
                    {
                        endPt = snapEnd.SnappedPoint;
                        ed.WriteMessage($"\n  Snap {snapEnd.Type} su end.");
                    }

                    // Coincident points give no chord to build an arc on, so the pair is dropped
                    // and the loop asks for a new start point without ending the session.
                    if (startPt.DistanceTo(endPt) < Z_TOLL)
                    {
                        ed.WriteMessage("\n  ⚠ Start e End coincidono — saltato.");
                        continue;
                    }

                    // ── BimArcJig — drag interattivo ──────────────────────────────────
                    Point3d? jigResult = RunArcJig(doc, db, ed, startPt, endPt,
                                                   style, wallH, baseElev, currentLayerName,
                                                   ref justification, ref flipNormal);
                    // Null means the drag ended with neither OK nor a keyword, and the whole
                    // session stops.
                    if (jigResult == null) break;

                    Point3d viaPt = jigResult.Value;

                    // ── Costruzione arco definitivo ───────────────────────────────────
                    ObjectId arcId;
                    using (doc.LockDocument())
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        // The three-point arc fixes centre and radius, and the angles are
                        // recomputed because an Arc always sweeps counterclockwise from StartAngle
                        // to EndAngle. Example: centre at origin, start at angle 0, end at π/2,
                        // via at π; the via is outside the 0..π/2 sweep, so the angles are swapped
                        // and the arc runs from π/2 to 0 through π.
                        var    bulgePl = new CircularArc3d(startPt, viaPt, endPt);
                        Point3d center = bulgePl.Center;
                        double  radius = bulgePl.Radius;

                        double startAngle = AngleFromCenter(center, startPt);
                        double endAngle   = AngleFromCenter(center, endPt);
                        if (!IsPointInCCWSweep(center, startAngle, endAngle, viaPt))
                        { double tmp = startAngle; startAngle = endAngle; endAngle = tmp; }

                        var arc = new Arc(center, radius, startAngle, endAngle);
                        arc.Normal = Vector3d.ZAxis;

                        // Create adds the arc as a new wall inside this transaction and returns
                        // its ObjectId, which is used after the commit for dirty tracking.
                        arcId = new WallFactory(db)
                            .WithStyle(p.StyleName)
                            .WithHeight(wallH, baseElev)
                            .WithJustification(justification)
                            .WithFlipNormal(flipNormal)
                            .Create(arc, tr);

                        tr.Commit();
                    }

                    // Same post-commit steps as the other commands, except that topology and regen
                    // run before the dirty flag is written.
                    BimOverrule.ClearCache();
                    TopologyOrchestrator.Run(db);
                    ed.Regen();
                    ed.WriteMessage("\n  ✓ Muro arco creato.");

                    BimDirtyTracker.EnsureLoaded(db);
                    BimDirtyTracker.MarkDirty(db, currentLayerName, arcId.Handle.ToString(),
                        BimDirtyTracker.DirtyFlags.Missing3D);
                    BimDirtyTracker.FlushToDwg(db);

                    // Ricarica i proxy per il prossimo snap — include il muro appena creato
                    DisposeProxies(wallProxies);
                    // Each load makes fresh clones, so the previous list was disposed first.
                    wallProxies = LoadWallProxies(db, currentLayerName);
                }
            }
            finally
            {
                // Runs on every exit path, including break and exceptions, and disposes whichever
                // proxy list is current at that moment.
                BimOverruleContext.EnterIdle();
                DisposeProxies(wallProxies);
            }
        }

        // ── BimArcJig runner ──────────────────────────────────────────────────
        //
        // Ripete il drag finché l'utente non conferma o annulla.
        // La keyword del jig inverte il lato del muro e riavvia il drag.

        private static Point3d? RunArcJig(
            Document doc, Database db, Editor ed,
            Point3d startPt, Point3d endPt,
            WallStyle style, double wallH, double baseElev,
            string layerName,
            ref double justification, ref bool flipNormal)
        {
            // Each pass builds a fresh preview model and initial arc; a confirmed drag returns a
            // point, a keyword flips the side and restarts the drag, and any other status returns
            // null.
            while (true)
            {
                // WallModel minimale per il preview — solo vertical params
                var previewWall = new WallModel
                {
                    Style  = { StyleName = style.StyleName },
                    Params =
                    {
                        WallHeight          = wallH,
                        BaseHeight          = baseElev,
                        JustificationOffset = justification,
                        FlipNormal          = flipNormal,
                    },
                };

                // Via point iniziale: proiezione del midpoint della corda in direzione perpendicolare.
                Vector3d       chordDir  = (endPt - startPt).GetNormal();
                // Rotating the chord direction by +90° about Z gives its left normal, and the
                // default via point sits 20% of the chord length off the midpoint. Example: start
                // (0,0) and end (10,0) give direction (1,0), side (0,1), midpoint (5,0) and via
                // (5,2).
                Vector3d       sideDir   = chordDir.RotateBy(Math.PI / 2.0, Vector3d.ZAxis);
                var            mid       = new Point3d(
                    (startPt.X + endPt.X) / 2.0,
                    (startPt.Y + endPt.Y) / 2.0, 0.0);
                Point3d        defaultVia = mid + sideDir * (startPt.DistanceTo(endPt) * 0.20);

                // Arco iniziale passato al jig, orientato in senso CCW attraverso il via point.
                var        bulgePl  = new CircularArc3d(startPt, defaultVia, endPt);
                double     startAng = AngleFromCenter(bulgePl.Center, startPt);
                double     endAng   = AngleFromCenter(bulgePl.Center, endPt);
                // Same orientation rule as in the final arc build: swap the angles when the via
                // point is not inside the counterclockwise sweep.
                if (!IsPointInCCWSweep(bulgePl.Center, startAng, endAng, defaultVia))
                { double tmp = startAng; startAng = endAng; endAng = tmp; }

                var arcInit = new Arc(bulgePl.Center, bulgePl.Radius, startAng, endAng);
                arcInit.Normal = Vector3d.ZAxis;

                var jig = new BimArcJig(arcInit, startPt, endPt, defaultVia, previewWall);

                // Drag runs the jig interactively; arcInit is read afterwards and disposed in the
                // finally block whatever the status.
                var jigRes = ed.Drag(jig);
                try
                {
                    // Punto medio dell'arco del jig.
                    double endAngleCcw = arcInit.EndAngle < arcInit.StartAngle
                        ? arcInit.EndAngle + 2.0 * Math.PI : arcInit.EndAngle;
                    double midParam = (arcInit.StartAngle + endAngleCcw) / 2.0;
                    var jigPt = new Point3d(
                        arcInit.Center.X + arcInit.Radius * Math.Cos(midParam),
                        arcInit.Center.Y + arcInit.Radius * Math.Sin(midParam),
                        0.0);
                    if (jigRes.Status == PromptStatus.OK)
                        return jigPt;
                }
                finally { arcInit.Dispose(); }

                // Only a keyword continues the loop; cancel, none or error leave through the
                // return null below.
                if (jigRes.Status != PromptStatus.Keyword) break;

                // A flip swaps justification 0.0 and 1.0 (within 0.01) and always toggles
                // flipNormal; any other value, such as 0.5, keeps its justification and only
                // toggles flipNormal.
                if (Math.Abs(justification) < 0.01)   justification = 1.0;
                else if (Math.Abs(justification - 1.0) < 0.01) justification = 0.0;
                flipNormal = !flipNormal;
                ed.WriteMessage($"\n  Lato invertito (J={justification:F1}).");
            }

            return null;
        }

        // ── helpers — proxy snap ──────────────────────────────────────────────

        /// <summary>
        /// Carica i muri BIM sul layer corrente come <see cref="BimWallProxy"/>.
        /// I proxy vengono clonati — sopravvivono alla transazione.
        /// Lo spessore è risolto dallo stile; fallback 0.3 m.
        /// </summary>
        private static List<BimWallProxy> LoadWallProxies(Database db, string layerName)
        {
            // Read-only pass over model space: ids are first copied into a list, then each object
            // is opened in the open-close transaction.
            var list = new List<BimWallProxy>();
            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                var bt  = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var btR = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

                var ids = new List<ObjectId>();
                foreach (ObjectId id in btR) ids.Add(id);

                foreach (ObjectId id in ids)
                {
                    // Only curves on the given layer (compared case-insensitively) that carry BIM
                    // data and load into a model become proxies.
                    if (!(tr.GetObject(id, OpenMode.ForRead) is Curve curve)) continue;
                    if (!curve.Layer.Equals(layerName, StringComparison.OrdinalIgnoreCase)) continue;
                    if (!WallRepository.HasBimData(id, tr)) continue;

                    var model = WallRepository.Load(tr, id);
                    if (model == null) continue;

                    // Thickness comes from the named style; 0.3 is used when StyleManager.Get
                    // returns null.
                    double thickness = Styles.StyleManager.Get(model.Style.StyleName)?.Thickness ?? 0.3;
                    // The clone is not part of the database, so it stays usable after the
                    // transaction ends; the caller owns it and releases it through DisposeProxies.
                    var clone = (Curve)curve.Clone();
                    list.Add(new BimWallProxy(clone, thickness));
                }

                tr.Commit();
            }
            return list;
        }

        /// <summary>Dispose di tutti i proxy della lista.</summary>
        private static void DisposeProxies(List<BimWallProxy> walls)
        {
            // The list is emptied after disposal, so a second call on the same list does nothing.
            foreach (var w in walls) w.Dispose();
            walls.Clear();
        }

        /// <summary>
        /// Angolo polare [0, 2π) del punto <paramref name="pt"/> rispetto a <paramref name="center"/>.
        /// </summary>
        private static double AngleFromCenter(Point3d center, Point3d pt)
        {
            // Atan2 returns values in (-π, π]; adding 2π to negative results maps them into [0,
            // 2π). Example: a point at (0,-1) from the centre gives -π/2, which is returned as
            // 3π/2.
            double a = Math.Atan2(pt.Y - center.Y, pt.X - center.X);
            if (a < 0) a += 2.0 * Math.PI;
            return a;
        }

        /// <summary>
        /// True se il punto <paramref name="pt"/> cade nella finestra di
        /// sweep CCW da <paramref name="startAngle"/> a <paramref name="endAngle"/>.
        /// </summary>
        private static bool IsPointInCCWSweep(
            Point3d center, double startAngle, double endAngle, Point3d pt)
        {
            double ptAngle   = AngleFromCenter(center, pt);
            // Both sweeps are measured counterclockwise from startAngle and wrapped into [0, 2π),
            // and the point is inside when its offset does not exceed the total. Example: start
            // 3π/2 and end π/2 give a total of π; a point at 0 has offset π/2 and is inside, while
            // a point at π has offset 3π/2 and is not; points exactly at either end count as
            // inside.
            double totalSweep = endAngle - startAngle;
            if (totalSweep < 0) totalSweep += 2.0 * Math.PI;
            double pointSweep = ptAngle - startAngle;
            if (pointSweep < 0) pointSweep += 2.0 * Math.PI;
            return pointSweep <= totalSweep;
        }

        // =====================================================================
        // WALL_POLY_ADD
        // =====================================================================

        [CommandMethod("WALL_POLY_ADD")]
        public void WallPolyAdd()
        {
            // Entry point: same parameter source as the other commands, passed to the
            // closed-polyline session.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ExecuteWallPolyAdd(doc, WallCurveAddParams.FromCurrentStyle());
        }

        /// <summary>
        /// Registers picked closed polylines as walls one at a time, taking flipNormal from each
        /// polyline's winding and moving each one onto the layer that was current at start.
        /// </summary>
        public static void ExecuteWallPolyAdd(Document doc, WallCurveAddParams p)
        {
            Editor   editor = doc.Editor;
            Database db     = doc.Database;

            var styleCmd = WallCommands.EnsureStyleExists(editor, db, p.StyleName);
            if (styleCmd == null) return;

            p.ApplyToCurrentStyle();

            // Scarica e salva UNA sola volta fuori dal loop.
            StyleManager.EnsureLoadedAndSave(db);

            // ── Layer corrente letto PRIMA di qualsiasi selezione ─────────────
            // Il layer di inserimento è fissato alla partenza del comando.
            // currentLayerName resta immutabile per tutta l'esecuzione, indipendentemente
            // da quale layer abbia ciascuna polyline selezionata.
            string currentLayerName = ReadCurrentLayerName(db);
            using (var trLayer = db.TransactionManager.StartOpenCloseTransaction())
            {
                currentLayerName = ((LayerTableRecord)trLayer.GetObject(db.Clayer, OpenMode.ForRead)).Name;
                trLayer.Commit();
            }

            // Height follows the same rule as in WALL_CURVE_ADD, using the level record fetched
            // once here.
            var ld   = LevelManager.Get(currentLayerName);
            double wallH = (p.WallHeight > 0 &&
                           (!LevelManager.HasLevel(currentLayerName) ||
                             p.WallHeight != ld.LevelHeight))
                ? p.WallHeight : ld.LevelHeight;

            // Base elevation stays 0.0 for every polyline of the session.
            double baseElev = 0.0;

            editor.WriteMessage($"\n  [WALL_POLY_ADD  {string.Format(Resource.wallPolyMsgStyleSummary, p.StyleName, wallH, currentLayerName)}]");

            int registered = 0, skipped = 0;

            while (true)
            {
                // The prompt accepts any entity; the type, closure and BIM checks follow in the
                // read transaction.
                var peOpts = new PromptEntityOptions(
                    $"\n{Resource.wallPolyPrmSelectPolyline}") { AllowNone = false };
                var peRes = editor.GetEntity(peOpts);
                if (peRes.Status != PromptStatus.OK) break;

                // Lettura winding rapida.
                // Convenzione: Signed Area > 0 → Antiorario (CCW).
                bool flipNormal = false;
                // The quick read validates the pick and works out the winding without a document
                // lock; rejected picks continue the loop, and only picks that already hold BIM
                // data count as skipped.
                using (var trRead = db.TransactionManager.StartOpenCloseTransaction())
                {
                    var entBase = trRead.GetObject(peRes.ObjectId, OpenMode.ForRead);
                    if (!(entBase is Polyline pl))
                    {
                        editor.WriteMessage($"\n  ⚠ {string.Format(Resource.wallPolyWarnNotPolyline, entBase.GetType().Name)}");
                        trRead.Commit(); continue;
                    }
                    if (!pl.Closed)
                    {
                        editor.WriteMessage($"\n  ⚠ {Resource.wallPolyWarnNotClosed}");
                        trRead.Commit(); continue;
                    }
                    if (WallRepository.HasBimData(peRes.ObjectId, trRead))
                    {
                        editor.WriteMessage($"\n  ⚠ {Resource.wallPolyWarnAlreadyBim}");
                        skipped++;
                        trRead.Commit(); continue;
                    }

                    double signedArea = ComputeSignedArea(pl);
                    // A counterclockwise polyline (positive area) gets flipNormal true and a
                    // clockwise one false; the value is fixed before the write transaction reopens
                    // the same object.
                    flipNormal = signedArea > 0;
                    editor.WriteMessage($"\n  {string.Format(Resource.wallPolyMsgWinding, signedArea > 0 ? "CCW" : "CW", flipNormal)}");
                    trRead.Commit();
                }

                try
                {
                    using (doc.LockDocument())
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        // This cast relies on the Polyline check made in the read transaction just
                        // above.
                        var poly = (Polyline)tr.GetObject(peRes.ObjectId, OpenMode.ForWrite);

                        // Forza sempre il layer corrente, ignora il layer originale
                        // della polyline selezionata.
                        if (!poly.Layer.Equals(currentLayerName, StringComparison.OrdinalIgnoreCase))
                        {
                            editor.WriteMessage($"\n  {string.Format(Resource.wallPolyMsgLayerChanged, poly.Layer, currentLayerName)}");
                            // The layer change is made inside the write transaction, so it commits
                            // together with the wall registration or is rolled back with it.
                            poly.Layer = currentLayerName;
                        }

                        if (!IsPlanarOnXY(poly))
                        {
                            FlattenToXY(poly);
                            editor.WriteMessage($"\n    ({Resource.wallPolyMsgFlattened})");
                        }

                        new WallFactory(db)
                            .WithStyle(p.StyleName)
                            .WithHeight(wallH, baseElev)
                            .WithJustification(p.JustificationOffset)
                            .WithFlipNormal(flipNormal)
                            .Register(peRes.ObjectId, tr);

                        tr.Commit();
                    }
                }
                catch (global::System.Exception ex)
                {
                    // After a failure nothing is counted, not even as skipped, and the dirty
                    // tracking below is bypassed.
                    editor.WriteMessage($"\n  {string.Format(Resource.wallCurveErrException, ex.Message)}");
                    continue;
                }

                // Same post-commit steps as WALL_CURVE_ADD, keyed by the polyline's handle under
                // the session layer.
                BimDirtyTracker.EnsureLoaded(db);
                BimDirtyTracker.MarkDirty(db, currentLayerName, peRes.ObjectId.Handle.ToString(),
                    BimDirtyTracker.DirtyFlags.Missing3D);
                BimDirtyTracker.FlushToDwg(db);

                BimOverrule.ClearCache();
                TopologyOrchestrator.Run(db);
                editor.Regen();
                registered++;
                editor.WriteMessage($"\n  ✓ {string.Format(Resource.wallPolyMsgRegistered, registered)}");
            }

            editor.WriteMessage($"\n  WALL_POLY_ADD: {string.Format(Resource.wallPolyMsgDone, registered, skipped)}");
        }

        // ── helpers ───────────────────────────────────────────────────────────

        /// <summary>
        /// Signed Area (Shoelace) della polyline.
        /// Convenzione:
        ///   Signed Area &gt; 0 → Antiorario (CCW) → flipNormal = true
        ///   Signed Area &lt; 0 → Orario (CW)      → flipNormal = false
        /// </summary>
        private static double ComputeSignedArea(Polyline poly)
        {
            // Shoelace sum over the vertices, with the last vertex wrapping to the first through
            // the modulo; bulges are not read, so each segment counts as its straight chord.
            // Example: square (0,0),(1,0),(1,1),(0,1) sums to 2, giving +1 (counterclockwise), and
            // the reverse order gives -1; a zero-area polyline returns 0 and is treated as
            // clockwise.
            int n = poly.NumberOfVertices;
            double area = 0.0;
            for (int i = 0; i < n; i++)
            {
                var pi = poly.GetPoint2dAt(i);
                var pj = poly.GetPoint2dAt((i + 1) % n);
                area += pi.X * pj.Y - pj.X * pi.Y;
            }
            return area / 2.0;
        }

        // Helper interno — planarità in X-Y e rimozione dello Z-offset.
        private static bool IsPlanarOnXY(Curve curve)
        {
            // Circles and arcs count as lying on XY when their centre is at Z≈0 and their normal
            // has no X or Y component beyond the tolerance.
            if (curve is Circle c)
                return Math.Abs(c.Center.Z) < Z_TOLL &&
                       Math.Abs(c.Normal.X) < Z_TOLL &&
                       Math.Abs(c.Normal.Y) < Z_TOLL;

            if (curve is Arc a)
                return Math.Abs(a.Center.Z) < Z_TOLL &&
                       Math.Abs(a.Normal.X) < Z_TOLL &&
                       Math.Abs(a.Normal.Y) < Z_TOLL;

            // Other curves are sampled only at the start, the end and the middle parameter, so a
            // curve that leaves Z=0 somewhere else still passes.
            if (Math.Abs(curve.StartPoint.Z) > Z_TOLL) return false;
            if (Math.Abs(curve.EndPoint.Z)   > Z_TOLL) return false;

            // If evaluating the midpoint throws, the exception is swallowed and the curve is
            // judged by its end points alone.
            try
            {
                double mid = (curve.StartParam + curve.EndParam) / 2.0;
                if (Math.Abs(curve.GetPointAtParameter(mid).Z) > Z_TOLL) return false;
            }
            catch { }

            return true;
        }

        /// <summary>
        /// Circles and arcs get a centre at Z=0 and a +Z normal. Other curves are moved as a whole
        /// by minus the start point's Z, so their shape is kept and only the start point is
        /// guaranteed to land on 0. Example: a start point at Z=5 moves the entire curve down by 5.
        /// </summary>
        private static void FlattenToXY(Curve curve)
        {
            if (curve is Circle c)
            {
                c.Center = new Point3d(c.Center.X, c.Center.Y, 0);
                c.Normal = Vector3d.ZAxis;
                return;
            }
            if (curve is Arc arc)
            {
                arc.Center = new Point3d(arc.Center.X, arc.Center.Y, 0);
                arc.Normal = Vector3d.ZAxis;
                return;
            }

            double z = curve.StartPoint.Z;
            if (Math.Abs(z) < Z_TOLL) return;
            curve.TransformBy(Matrix3d.Displacement(new Vector3d(0, 0, -z)));
        }

        /// <summary>
        /// Reads the name of the current layer (Clayer) in a short open-close transaction; all
        /// three commands use this name as both the layer key and the level key.
        /// </summary>
        private static string ReadCurrentLayerName(Database db)
        {
            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                string name = ((LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead)).Name;
                tr.Commit();
                return name;
            }
        }
    }
}
