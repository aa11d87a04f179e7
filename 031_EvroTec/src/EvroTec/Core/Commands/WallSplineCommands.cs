/*
 * Draws walls along cubic NURBS splines through points the user picks. The start point is snapped
 * against the existing wall proxies. AcquireFitPoints then drives a drag jig that previews the
 * spline through the committed points plus the cursor, and it handles the justification, undo and
 * end keywords. Each finished spline becomes a wall through WallFactory inside a transaction. The
 * wall is then marked as missing 3D, and topology is rerun. After End, the last point seeds the
 * next segment and the proxies are rebuilt. Enter finishes and exits, while cancel discards the
 * pending points.
 */
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Factory;
using EvroTec.Core.BIM.Logic;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.BIM.Snap;
using EvroTec.Core.Graphics;
using EvroTec.Core.Styles;
using EvroTec.Properties;

namespace EvroTec.Core.Commands;

/// <summary>
/// Comandi BIM per la creazione di muri basati su spline NURBS.
///
/// La spline passa per i punti dichiarati dall'utente (interpolazione NURBS
/// cubica, ordine 4): ogni muro risultante e' un singolo spezzone geometrico planare.
/// </summary>
public class WallSplineCommands
{
    /// <summary>
    /// The count includes the seed, so the user must pick at least two more points before End or
    /// Enter is accepted.
    /// </summary>
    private const int MIN_FIT_POINTS = 3;       // minimo per una cubica
    private const int SPLINE_ORDER = 4;         // ordine 4 = cubica NURBS
    /// <summary>
    /// A zero fit tolerance makes the spline pass exactly through every fit point.
    /// </summary>
    private const double SPLINE_FIT_TOLERANCE = 0.0;
    /// <summary>
    /// This X offset places the initial cursor point for the preview. For example, with a last
    /// point of (10,5,0) the drag starts at (10.01,5,0), so the preview never interpolates two
    /// coincident points.
    /// </summary>
    private const double PREVIEW_SEED_OFFSET = 0.01; // seed per anteprima con <2 fit points

    /// <summary>
    /// Finished comes from the End keyword and starts a new segment. FinishedAndExit comes from
    /// Enter and ends the command. Cancelled discards the segment and ends the command.
    /// </summary>
    private enum SplineInputResult { Finished, FinishedAndExit, Cancelled }

    // ─────────────────────────────────────────────────────────────────────
    // WALL_SPLINE_DRAW — punto d'ingresso CAD
    // ─────────────────────────────────────────────────────────────────────
    [CommandMethod("WALL_SPLINE_DRAW")]
    public void WallSplineDraw()
    {
        ExecuteWallSplineDraw(AcAp.DocumentManager.MdiActiveDocument, WallCurveAddParams.FromCurrentStyle());
    }

    public static void ExecuteWallSplineDraw(Document doc, WallCurveAddParams p)
    {
        var ed = doc.Editor;
        var db = doc.Database;

        // The command stops when the style cannot be ensured, signalled by a null result.
        if (WallCommands.EnsureStyleExists(ed, db, p.StyleName) == null) return;
        p.ApplyToCurrentStyle();
        StyleManager.EnsureLoadedAndSave(db);

        // The proxies feed snapping. They are rebuilt after each wall and disposed in the finally
        // block.
        var wallProxies = WallCommands.GetWallProxies(db);

        try
        {
            var startRes = ed.GetPoint("\n" + Resource.msgWallStart);
            if (startRes.Status != PromptStatus.OK)
                return;

            // Z is forced to 0 so every spline, and therefore every wall path, lies in the XY
            // plane.
            Point3d rawStart = new Point3d(startRes.Value.X, startRes.Value.Y, 0);
            var startSnap = BimSnapEngine.EvaluateStartPoint(rawStart, wallProxies);
            Point3d seed = startSnap.IsActive ? startSnap.SnappedPoint : rawStart;

            ed.WriteMessage("\n  " + string.Format(
                Resource.wallMsgStyleSummary, WallCurrentStyle.Summary()));

            string layer;
            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                var ltr = (LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead);
                layer = ltr.Name;
                tr.Commit();
            }

            var info = LevelManager.Get(layer);
            // The requested height wins when it is positive and the layer either has no level or
            // its level height differs. Otherwise the level height is used. For example, a request
            // of 3.0 with a level height of 2.7 gives 3.0, and a request of 0 gives 2.7.
            double wallH = (p.WallHeight > 0
                && (!LevelManager.HasLevel(layer) || p.WallHeight != info.LevelHeight))
                ? p.WallHeight
                : info.LevelHeight;

            if (LevelManager.HasLevel(layer))
                ed.WriteMessage(string.Format(Resource.msgWallSt1,
                    info.BaseElevation, info.LevelHeight, info.TopElevation));

            // This local copy is flipped by the justification keyword and carries over to later
            // segments of the same command.
            double justification = p.JustificationOffset;

            while (true)
            {
                // Every segment starts with only the seed committed, which is the snapped start
                // point or the previous segment's end.
                var fitPts = new List<Point3d> { seed };
                var acquireRes = AcquireFitPoints(
                    ed, p.StyleName, wallH, fitPts, wallProxies, ref justification);

                if (acquireRes == SplineInputResult.Cancelled)
                {
                    // A count above 1 means picked points beyond the seed are being thrown away,
                    // and the message reports how many.
                    if (fitPts.Count > 1)
                        ed.WriteMessage("\n  " + string.Format(
                            Resource.wallSplineMsgDiscarded, fitPts.Count));
                    return;
                }

                ObjectId wallId;
                string entityLayer;
                Spline? spline = null;
                try
                {
                    using (var tr = db.TransactionManager.StartTransaction())
                    {
                        spline = BuildSpline(fitPts);
                        spline.SetDatabaseDefaults(db);

                        wallId = new WallFactory(db)
                            .WithStyle(p.StyleName)
                            .WithHeight(wallH, 0.0)
                            .WithJustification(justification)
                            .Create(spline, tr);
                        entityLayer = spline.Layer;
                        tr.Commit();
                    }
                }
                catch (global::System.Exception ex)
                {
                    // The spline is disposed only when it never became database-resident, meaning
                    // its ObjectId is still null.
                    if (spline != null && spline.ObjectId.IsNull)
                        spline.Dispose();
                    ed.WriteMessage("\n  " + string.Format(
                        Resource.wallCurveErrException, ex.Message));
                    return;
                }

                BimDirtyTracker.EnsureLoaded(db);
                // The wall handle string is recorded under the spline's layer with the Missing3D
                // flag, then flushed into the DWG.
                BimDirtyTracker.MarkDirty(db, entityLayer, wallId.Handle.ToString(),
                    BimDirtyTracker.DirtyFlags.Missing3D);
                BimDirtyTracker.FlushToDwg(db);

                // The overrule cache is cleared and topology is rerun before Regen, so the redraw
                // includes the new wall.
                BimOverruleContext.EnterIdle();
                BimOverrule.ClearCache();
                TopologyOrchestrator.Run(db);

                ed.Regen();
                ed.WriteMessage("\n  ✓ " + string.Format(
                    Resource.wallSplineMsgCreated, fitPts.Count));

                // Fine forzata: comando concluso, non si ricicla.
                if (acquireRes == SplineInputResult.FinishedAndExit)
                    return;

                // Continuazione: il punto finale commesso diventa il seed del prossimo tratto.
                seed = fitPts[^1];
                // The proxies are rebuilt so the next segment can snap to the wall just created.
                foreach (var ph in wallProxies) ph.Dispose();
                wallProxies = WallCommands.GetWallProxies(db);
            }
        }
        finally
        {
            // This runs on every exit path, including each early return, and disposes whatever
            // proxy list is current.
            BimOverruleContext.EnterIdle();
            foreach (var ph in wallProxies) ph.Dispose();
        }
    }

    /// <summary>
    /// Loop drag/acquisizione. fitPts[0] e' gia' il seed committato;
    /// vengono accumulati tutti i punti successivi. La justification si aggiorna in place.
    /// </summary>
    private static SplineInputResult AcquireFitPoints(
        Editor ed, string styleName, double wallH,
        List<Point3d> fitPts, List<BimWallProxy> wallProxies, ref double justification)
    {
        // These local functions read fitPts live, so they follow every add and undo.
        Point3d prevPointFn() => fitPts[^1];
        Point3d defaultSeedFn() => DefaultSeed(prevPointFn());

        Point3d dragPt = defaultSeedFn();
        Point3d lastAcquired;

        while (true)
        {
            // The model is rebuilt on each pass so the jig preview uses the latest justification.
            var modelFn = new WallModel
            {
                Style  = { StyleName     = styleName },
                Params = { WallHeight    = wallH,
                           BaseHeight    = 0.0,
                           JustificationOffset = justification }
            };

            PromptResult dragRes;
            Spline? previewSpline = null;
            try
            {
                previewSpline = BuildPreviewSpline(fitPts, dragPt);
                var jig = new BimSplineJig(previewSpline, modelFn);
                dragRes = ed.Drag(jig);
                lastAcquired = jig.LastAcquiredPoint;
            }
            catch
            {
                // Any exception while building the preview or dragging is treated as a cancel. The
                // finally block still disposes the preview spline.
                return SplineInputResult.Cancelled;
            }
            finally
            {
                previewSpline?.Dispose();
            }

            Point3d prevPt = prevPointFn();
            // Se il punto acquisito coincide con l'ultimo committato, si riparte dal seed di default.
            dragPt = (lastAcquired.DistanceTo(prevPt) >= 0.001)
                ? lastAcquired
                : DefaultSeed(prevPt);

            switch (dragRes.Status)
            {
                case PromptStatus.Keyword:
                {
                    switch (dragRes.StringResult)
                    {
                        case var s when s == Resource.wallSplineKwJustification:
                        {
                            // Justification flips between the two sides. Values below 0.5 become
                            // 1.0 and all others become 0.0, so 0.5 becomes 0.0.
                            justification = (justification < 0.5) ? 1.0 : 0.0;
                            break;
                        }
                        case var s when s == Resource.wallSplineKwUndo:
                        {
                            // The seed at index 0 is never removed. Undo with only the seed left
                            // just warns.
                            if (fitPts.Count > 1)
                                fitPts.RemoveAt(fitPts.Count - 1);
                            else
                                ed.WriteMessage("\n  ⚠ " + Resource.wallSplineWarnNothingToUndo);
                            dragPt = DefaultSeed(fitPts[^1]);
                            break;
                        }
                        case var s when s == Resource.wallSplineKwEnd:
                        {
                            // When End is given with fewer than three points, the command warns
                            // and keeps acquiring rather than cancelling.
                            if (fitPts.Count < MIN_FIT_POINTS)
                            {
                                ed.WriteMessage("\n  ⚠ " + string.Format(
                                    Resource.wallSplineWarnMinPoints, MIN_FIT_POINTS));
                                break;
                            }

                            // A rejected end point, such as one closing the spline, keeps the loop
                            // running.
                            if (!TryFinalizeEndPoint(ed, fitPts, wallProxies))
                                break;

                            return SplineInputResult.Finished;
                        }
                        default:
                            break;
                    }
                    break;
                }
                case PromptStatus.OK:
                {
                    // Punto coincidente con l'ultimo committato: nessun nuovo fit point.
                    if (lastAcquired.DistanceTo(prevPt) < 0.001)
                        break;

                    fitPts.Add(lastAcquired);
                    // The next preview starts 0.01 to the right of the point just added.
                    dragPt = DefaultSeed(lastAcquired);
                    break;
                }
                case PromptStatus.None:
                {
                    // Minimo già raggiunto: INVIO chiude la spline e il comando termina del tutto.
                    if (fitPts.Count < MIN_FIT_POINTS)
                        return SplineInputResult.Cancelled;

                    // Unlike End, a failed finalisation on Enter cancels the whole segment.
                    if (!TryFinalizeEndPoint(ed, fitPts, wallProxies))
                        return SplineInputResult.Cancelled;

                    return SplineInputResult.FinishedAndExit;
                }
                case PromptStatus.Cancel:
                    return SplineInputResult.Cancelled;
                // Any other prompt status is treated as a cancel.
                default:
                    return SplineInputResult.Cancelled;
            }
        }
    }

    /// <summary>Snap sull’ultimo fit point e verifica dei vincoli di chiusura su fitPts[^1]/fitPts[0].</summary>
    private static bool TryFinalizeEndPoint(
        Editor ed, List<Point3d> fitPts, List<BimWallProxy> wallProxies)
    {
        // Callers only reach this with at least three points, so index last - 1 exists.
        int last = fitPts.Count - 1;
        Point3d rawEnd = fitPts[last];
        Point3d prevPt = fitPts[last - 1];
        var endSnap = BimSnapEngine.Evaluate(rawEnd, prevPt, wallProxies);
        // The snapped point is used only if it does not collapse onto the previous fit point
        // (within 0.001).
        Point3d endPt = (endSnap.IsActive && endSnap.SnappedPoint.DistanceTo(prevPt) >= 0.001)
            ? endSnap.SnappedPoint : rawEnd;

        // An end point within 0.001 of the first point would close the spline. It is rejected, and
        // fitPts is left unchanged.
        if (endPt.DistanceTo(fitPts[0]) < 0.001)
        {
            ed.WriteMessage("\n  ⚠ " + Resource.wallSplineWarnClosedNotSupported);
            return false;
        }

        fitPts[last] = endPt;
        return true;
    }

    private static Spline BuildSpline(List<Point3d> fitPts)
    {
        var pts = new Point3dCollection();
        foreach (var p in fitPts) pts.Add(p);

        // Order 4 gives a cubic interpolation through the fit points.
        return new Spline(pts, SPLINE_ORDER, SPLINE_FIT_TOLERANCE);
    }

    /// <summary>Spline provvisoria di anteprima: fitPts + punto di drag corrente.</summary>
    private static Spline BuildPreviewSpline(List<Point3d> fitPts, Point3d dragPt)
    {
        // The list is copied so appending the drag point never changes the committed fitPts.
        return BuildSpline(new List<Point3d>(fitPts) { dragPt });
    }

    private static Point3d DefaultSeed(Point3d lastPt) =>
        lastPt + new Vector3d(PREVIEW_SEED_OFFSET, 0, 0);
}
