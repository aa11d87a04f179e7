/*
 * Adds two AutoCAD commands that work as a pair. FACEUNWRAP finds the model-space Solid3d and side
 * face nearest a clicked point. It flattens that face into a closed polyline on layer UNWRAP and
 * records the face frame in extended data on both the polyline and the solid. The user then draws
 * hole profiles on layer UNWRAP_DRILLING over that flat outline. APPLYDRILLING reads the frame
 * back from the polyline's extended data, maps each profile onto the planar or cylindrical face,
 * extrudes it into a cutter and subtracts it from the solid, so the entry order written by the
 * first command must match what the second reads.
 */
#region Using Directives
using System.Collections.Generic;
using System;
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
#endregion

namespace EvroTec.Core.BIM.Commands;

/// <summary>
/// Holds no state between commands apart from constants: everything APPLYDRILLING needs is
/// recovered from the selected polyline's XData, which points back to the solid by handle.
/// </summary>
public class FaceUnwrapCommand
{
    // ── costanti XData ──────────────────────────────────────────────────────
    private const string AppIdSolid = "UNWRAP_SOLID";
    /// <summary>
    /// Both application names are added to the RegApp table by EnsureRegApp before any XData using
    /// them is assigned, which AutoCAD requires for extended data.
    /// </summary>
    private const string AppIdPline = "UNWRAP_PLINE";

    // Soglie di classificazione
    private const double MinZExtentRatio = 0.25; // ≥ 25% del bbox Z → faccia laterale
    /// <summary>
    /// Compared in ComputeFaceNormal against the Z component of the unit Newell normal: above 0.15
    /// the face counts as tilted enough to try the two-loop normal instead.
    /// </summary>
    private const double VerticalThreshold = 0.15; // |nZ| < 15% → faccia quasi verticale
    /// <summary>
    /// Target maximum distance, in drawing units, between a tessellated edge and its chords;
    /// ComputeAdaptiveSamples turns it into a per-edge sample count.
    /// </summary>
    private const double ChordTolerance = 0.5;  // deviazione corda max per tassellazione

    // =======================================================================
    // COMANDO 1 : FACEUNWRAP
    // =======================================================================
    [CommandMethod("FACEUNWRAP")]
    public void FaceUnwrap()
    {
        Document acDoc = AcApp.DocumentManager.MdiActiveDocument;
        Database db = acDoc.Database;
        Editor ed = acDoc.Editor;

        // ── 1. Pick punto ────────────────────────────────────────────────────
        ed.WriteMessage("\n=== FACE UNWRAP ===");
        // AllowNone is false, so pressing Enter gives a non-OK status and ends the command before
        // any transaction starts.
        PromptPointOptions ppo = new PromptPointOptions("\nClicca sul piano vicino al solido: ")
        {
            AllowNone = false
        };
        var ppr = ed.GetPoint(ppo);
        if (ppr.Status != PromptStatus.OK)
        {
            return;
        }

        Point3d pickPt = ppr.Value;
        // The view's horizontal is captured before the transaction and later sets the X axis of a
        // planar face's flattened outline, so the outline reads left to right as seen on screen.
        Vector3d viewRight = ComputeViewRight(ed);

        // Every early return inside this block happens before anything is added, and disposing the
        // uncommitted transaction leaves the drawing unchanged; only the final Commit writes the
        // polyline, layers, regapps and both XData blocks together.
        using (Transaction tr = db.TransactionManager.StartTransaction())
        {
            // ── 2. Trova solido più vicino ───────────────────────────────────
            ObjectId solidId = FindNearestSolid(db, tr, pickPt, ed);
            // Solids are ranked by their XY footprint only, so the pick can be made on any plane;
            // ties keep the first solid in model-space order.
            if (solidId == ObjectId.Null) { ed.WriteMessage("\nNessun Solid3d trovato."); return; }

            var solid = tr.GetObject(solidId, OpenMode.ForRead) as Solid3d;
            if (solid == null) return;

            // ── 3. Trova faccia laterale più vicina (B-Rep con fallback) ──────
            var faceInfo = FindNearestLateralFace(solid, pickPt, viewRight, ed);
            // Null means the B-Rep could not be read or no face had a boundary that chained into
            // at least three points.
            if (faceInfo == null)
            {
                ed.WriteMessage("\nFaccia laterale non trovata."); return;
            }

            // For a cylinder, Origin lies on the surface at the seam angle and bottom Z, and
            // Normal is the outward radial direction there.
            ed.WriteMessage($"\nTipo: {faceInfo.Value.Type}  Normale: {faceInfo.Value.Normal}\n" +
                            $"Origine: {faceInfo.Value.Origin}");

            // ── 4. Azzeramento ───────────────────────────────────────────────
            List<Point2d> unwrapped = faceInfo.Value.Type == FaceType.Cylindrical
                ? UnwrapCylinder(faceInfo.Value)
                : UnwrapPlanar(faceInfo.Value);

            // ── 5. Punto di inserimento ──────────────────────────────────────
            PromptPointOptions ppo2 = new PromptPointOptions("\nPunto di inserimento <Origine>: ")
            {
                AllowNone = true
            };
            // AllowNone is true here, so Enter, and any other non-OK status including cancel,
            // places the outline at the world origin.
            var ppr2 = ed.GetPoint(ppo2);
            // Z is dropped so the outline lies on the XY plane; APPLYDRILLING later subtracts only
            // X and Y of this point from profile coordinates.
            Point3d insertPt = ppr2.Status == PromptStatus.OK ? new Point3d(ppr2.Value.X, ppr2.Value.Y, 0) : Point3d.Origin;

            // ── 6. Assicura layer e regapp ───────────────────────────────────
            int sessionId = ComputeNextSessionId(solid);
            // The session number above is read from the solid's stored record count before that
            // block is rewritten. Layers must exist before DrawUnwrappedPolyline assigns its
            // layer, and regapps before any XData is attached; the colours apply only when a layer
            // is newly created.
            EnsureLayer(db, tr, "UNWRAP", 1);           // rosso
            EnsureLayer(db, tr, "UNWRAP_DRILLING", 3);   // verde
            EnsureRegApp(db, tr, AppIdSolid);
            EnsureRegApp(db, tr, AppIdPline);

            // ── 7. Crea Polyline azzerata ─────────────────────────────────────
            BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
            // Model space is opened for write because the new polyline is appended to it.
            BlockTableRecord btr = tr.GetObject(bt![BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
            ObjectId plineId = DrawUnwrappedPolyline(tr, btr, unwrapped, insertPt);
            // XData can only be assigned to an entity open for write.
            Entity pline = tr.GetObject(plineId, OpenMode.ForWrite) as Entity;

            // ── 8. XData ─────────────────────────────────────────────────────
            WriteXDataPline(pline, sessionId, solid.Handle, insertPt, faceInfo.Value);

            // The solid was opened for read earlier; asking again for write in the same
            // transaction upgrades the open so its XData block can be replaced.
            Entity solidEnt = tr.GetObject(solidId, OpenMode.ForWrite) as Entity;
            // The polyline's handle exists only once DrawUnwrappedPolyline has appended it to the
            // database, which is why this step comes after drawing.
            AppendXDataSolid(solidEnt, sessionId, faceInfo.Value, pline!.Handle);

            ed.WriteMessage($"\nUnwrap sessione [{sessionId}] completato." +
                            $"\nDisegna profili foratura su layer UNWRAP_DRILLING," +
                            $"\npoi lancia APPLYDRILLING.");
            tr.Commit();
        }
    }

    // =======================================================================
    // COMANDO 2 : APPLYDRILLING
    // =======================================================================
    [CommandMethod("APPLYDRILLING")]
    public void ApplyDrilling()
    {
        // Reverses FACEUNWRAP: the selected polyline's XData supplies the solid handle and face
        // frame, and each selected profile becomes a cutter subtracted from that solid inside one
        // transaction.
        Document acDoc = AcApp.DocumentManager.MdiActiveDocument;
        Database db = acDoc.Database;
        Editor ed = acDoc.Editor;

        // ── 1. Seleziona Polyline UNWRAP ─────────────────────────────────────
        ed.WriteMessage("\n=== APPLICA FORATURA ===");
        PromptEntityOptions peo = new PromptEntityOptions("\nSeleziona Polyline UNWRAP: ")
        {
        };
        peo.SetRejectMessage("\nSeleziona una Polyline.");
        // exactMatch is true, so only lightweight Polyline entities are accepted and other types
        // get the reject message.
        peo.AddAllowedClass(typeof(Polyline), true);
        var pr = ed.GetEntity(peo);
        if (pr.Status != PromptStatus.OK) { return; }

        using (Transaction tr = db.TransactionManager.StartTransaction())
        {
            Entity pline = tr.GetObject(pr.ObjectId, OpenMode.ForRead) as Entity;
            if (pline == null) return;

            // ── 2. Legge XData ───────────────────────────────────────────────
            var udata = ReadXDataPline(pline, ed);
            // Null covers both a polyline with no UNWRAP_PLINE block and a block whose values are
            // too few or failed to parse.
            if (udata == null) { ed.WriteMessage("\nXData UNWRAP_PLINE non trovato."); return; }

            // ── 3. Recupera solido ───────────────────────────────────────────
            ObjectId solidId;
            try
            {
                // The handle is rendered back to its hexadecimal text and parsed again to build a
                // fresh Handle for the lookup; a malformed value throws and is reported below.
                long solidVal = Convert.ToInt64(udata.SolidHandle.ToString(), 16);
                // false means no id is created for an unknown handle; lookup failures are caught
                // below, and a null id is checked separately.
                solidId = db.GetObjectId(false, new Handle(solidVal), 0);
            }
            catch (global::System.Exception ex)
            { ed.WriteMessage("\nHandle non valido: " + ex.Message); return; }

            if (solidId == ObjectId.Null) { ed.WriteMessage("\nSolid3d non trovato."); return; }
            // Opened for write because each successful BooleanOperation below modifies it in
            // place.
            Solid3d solid = tr.GetObject(solidId, OpenMode.ForWrite) as Solid3d;
            if (solid == null) return;

            // ── 4. Seleziona profili foratura ────────────────────────────────
            ed.WriteMessage("\nSeleziona profili foratura (layer UNWRAP_DRILLING): ");
            // Group code 8 filters on layer name, so only objects on UNWRAP_DRILLING can be
            // picked; whether each one can become a cutter is decided later, per object.
            var filter = new SelectionFilter(new[] { new TypedValue(8, "UNWRAP_DRILLING") });
            var selRes = ed.GetSelection(filter);
            if (selRes.Status != PromptStatus.OK) { return; }

            // ── 5. Profondità ────────────────────────────────────────────────
            PromptDoubleOptions pdo = new PromptDoubleOptions("\nProfondità foratura [mm]: ")
            {
                DefaultValue = 10.0,
                AllowNegative = false
            };
            // Enter accepts the default of 10; the prompt refuses negative values.
            var pdr = ed.GetDouble(pdo);
            if (pdr.Status != PromptStatus.OK) { return; }
            double depth = pdr.Value;

            int appliedCount = 0;

            BlockTable bt2 = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
            BlockTableRecord btr2 = tr.GetObject(bt2![BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

            // Profiles are processed independently: a cutter that can't be built, or a subtraction
            // that throws, is reported and skipped while the rest still apply.
            foreach (SelectedObject pobj in selRes.Value)
            {
                Entity profileEnt = tr.GetObject(pobj.ObjectId, OpenMode.ForRead) as Entity;
                if (profileEnt is null) { continue; }

                Solid3d drillSolid;
                // The face type stored at unwrap time decides how the flat profile coordinates are
                // mapped back into 3D.
                if (udata.FaceType == FaceType.Cylindrical)
                {
                    // The 1.0 is the overcut: the cutter begins that far outside the surface so
                    // the subtraction leaves no thin skin. The cylindrical path also gets model
                    // space to hold a temporary 3D profile.
                    drillSolid = CreateCylindricalDrillSolid(profileEnt, udata, depth, 1.0, tr, btr2, ed);
                }
                else
                {
                    drillSolid = CreatePlanarDrillSolid(profileEnt, udata, depth, 1.0, solid, ed);
                }
                if (drillSolid is null) { ed.WriteMessage("\n  Solido foratura non creato."); continue; }

                try
                {
                    // The cutter is never added to the database, so finally disposes it whether or
                    // not the subtraction succeeds.
                    solid.BooleanOperation(BooleanOperationType.BoolSubtract, drillSolid);
                    appliedCount++;
                    ed.WriteMessage($"\n  Foratura {appliedCount} applicata.");
                }
                catch (global::System.Exception ex)
                {
                    ed.WriteMessage("\n  Errore booleana: " + ex.Message);
                }
                finally { drillSolid.Dispose(); }
            }

            ed.WriteMessage($"\n{appliedCount} forature applicate.");
            // Commit keeps every subtraction that succeeded even when some profiles failed.
            tr.Commit();
        }
    }

    // =======================================================================
    // PRIVATE HELPERS
    // =======================================================================

    // ── Solido più vicino ────────────────────────────────────────────────────

    /// <summary>
    /// Trova il Solid3d più vicino al punto di pick.
    /// Usa i GeometricExtents come approssimazione della distanza.
    /// </summary>
    private ObjectId FindNearestSolid(Database db, Transaction tr, Point3d pickPt, Editor ed)
    {
        // Starting at MaxValue lets the first solid with readable extents win its first
        // comparison.
        ObjectId best = ObjectId.Null;
        double bestDist = double.MaxValue;

        BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
        BlockTableRecord btr = tr.GetObject(bt![BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;

        // Every model-space object is scanned; checking the class through the ObjectId avoids
        // opening entities that aren't solids.
        foreach (ObjectId id in btr!)
        {
            if (!id.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Solid3d)))) { continue; }

            var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
            if (ent is null) { continue; }

            try
            {
                var ext = ent.GeometricExtents;
                // Clamping the pick into the bounding box in X and Y gives the nearest footprint
                // point, so a pick inside the footprint scores zero. Example: box X 0–10, Y 0–5
                // and pick (12, 3) clamps to (10, 3), distance 2.
                double cx = Math.Max(ext.MinPoint.X, Math.Min(pickPt.X, ext.MaxPoint.X));
                double cy = Math.Max(ext.MinPoint.Y, Math.Min(pickPt.Y, ext.MaxPoint.Y));
                double dist = Math.Sqrt((cx - pickPt.X) * (cx - pickPt.X) + (cy - pickPt.Y) * (cy - pickPt.Y));
                // Strict less-than keeps the earlier solid on ties, such as two footprints that
                // both contain the pick.
                if (dist < bestDist) { bestDist = dist; best = id; }
            }
            catch { /* skip se extents non disponibile */ }
        }

        if (best != ObjectId.Null)
        {
            ed.WriteMessage($"\nSolido trovato – dist. XY: {bestDist:F3}");
        }

        return best;
    }

    // ── Faccia laterale più vicina ───────────────────────────────────────────

    /// <summary>
    /// Itera le facce B-Rep del solido e seleziona quella laterale più vicina al pick.
    /// Criterio: bounding-box Z della faccia ≥ 25% del bbox Z totale.
    /// Se nessuna faccia soddisfa, fallback sulla faccia più verticale.
    /// </summary>
    private FaceInfo? FindNearestLateralFace(Solid3d solid, Point3d pickPt,
                                             Vector3d viewRight, Editor ed)
    {
        // Calcola ZExtent massimo totale del solido
        double totalZExtent;
        try
        {
            var fullExt = solid.GeometricExtents;
            // Dividing face heights by the solid's height makes the 25% threshold independent of
            // scale. The 1e-6 floor avoids dividing by zero on a flat solid, and if extents fail,
            // 1.0 turns the ratio into an absolute height.
            totalZExtent = Math.Max(fullExt.MaxPoint.Z - fullExt.MinPoint.Z, 1e-6);
        }
        catch { totalZExtent = 1.0; }

        // One pass tracks two winners: the nearest face tall enough to count as lateral, and the
        // most vertical face as a fallback.
        FaceInfo? bestLateralInfo = null;
        double bestLateralDist = double.MaxValue;

        FaceInfo? bestFallbackInfo = null;
        // This holds the smallest |nZ| seen so far, not a distance.
        double bestFallbackDist = double.MaxValue;

        int totalFaces = 0;

        try
        {
            using (var brep = new Brep(solid))
            {
                foreach (var face in brep.Faces)
                {
                    // Example: a 30-unit-tall face on a 100-unit-tall solid gives 0.30, which
                    // passes the 0.25 threshold; a flat top face gives 0.
                    double zExtent = GetFaceZExtent(face) / totalZExtent; // normalizzato 0-1
                    var pts = GetPrimaryLoopPoints(face);
                    // Faces whose boundary can't be chained into three or more points are skipped,
                    // which also keeps ComputeCentroid from dividing by zero.
                    if (pts.Count < 3) { continue; }

                    totalFaces++;

                    Vector3d approxNormal = ComputeFaceNormal(pts, face);
                    double nZ = Math.Abs(approxNormal.Z);

                    Point3d centroid = ComputeCentroid(pts);
                    // The distance runs from the loop-point centroid to the pick in XY only, the
                    // same measure FindNearestSolid uses for solids.
                    double xyDist = Math.Sqrt(
                        (centroid.X - pickPt.X) * (centroid.X - pickPt.X) +
                        (centroid.Y - pickPt.Y) * (centroid.Y - pickPt.Y));

                    ed.WriteMessage($"\n  Faccia #{totalFaces}: zRatio={zExtent:F2}  |nZ|={nZ:F3}  xyDist={xyDist:F1}");

                    // Every face is classified, not only the winners, so cylinder detection and
                    // its diagnostic messages run once per face.
                    FaceInfo fi = ClassifyFace(face, pts, approxNormal, viewRight, ed);

                    // Candidata laterale: Z-extent ≥ soglia
                    if (zExtent >= MinZExtentRatio && xyDist < bestLateralDist)
                    {
                        bestLateralDist = xyDist;
                        bestLateralInfo = fi;
                    }

                    // Fallback: la più "verticale" (|nZ| min)
                    // Preferisci facce quasi parallele a Z indipendentemente dall'orientamento
                    if (nZ < bestFallbackDist)
                    {
                        bestFallbackDist = nZ;
                        bestFallbackInfo = fi;
                    }
                }
            }
        }
        catch (global::System.Exception ex) { ed.WriteMessage("\nBRep error: " + ex.Message); }

        ed.WriteMessage($"\nFacce totali: {totalFaces}");
        // A lateral candidate wins even if the fallback face is closer; the fallback is used only
        // when no face reached the height ratio. If the B-Rep threw, whatever was found before the
        // exception is returned.
        return bestLateralInfo ?? bestFallbackInfo;
    }

    // ── Classificazione faccia ───────────────────────────────────────────────

    private FaceInfo ClassifyFace(global::Autodesk.AutoCAD.BoundaryRepresentation.Face face,
                                   List<Point3d> primaryPts,
                                   Vector3d approxNormal, Vector3d viewRight,
                                   Editor ed)
    {
        // Cylinder detection comes first; only faces it rejects are treated as planar, using the
        // approximate normal from the loop.
        if (TryGetCylinderParams(face, out Point3d cylCenter, out double cylRadius,
                                  out double cylZBot, out double cylZTop, out double cylAngleStart, ed))
        {
            // TryGetCylinderParams reports a seam angle of 0 on every success, so here attackDir
            // is +X, tangent is +Y and the origin is centre + (R, 0) at bottom Z.
            Vector3d attackDir = new Vector3d(
                Math.Cos(cylAngleStart), Math.Sin(cylAngleStart), 0);
            // The tangent is attackDir turned 90° counter-clockwise about Z, the direction in
            // which the unwrapped length runs.
            Vector3d tangent = new Vector3d(-Math.Sin(cylAngleStart), Math.Cos(cylAngleStart), 0);
            var surfPt = new Point3d(cylCenter.X + cylRadius * Math.Cos(cylAngleStart),
                                     cylCenter.Y + cylRadius * Math.Sin(cylAngleStart),
                                     cylZBot);

            ed.WriteMessage($"\n  → CILINDRICA r={cylRadius:F2}  h={cylZTop - cylZBot:F2}");
            // CylCenter drops Z because the detected axis is vertical; Normal and AxisX are still
            // filled so the XData holds a full frame for either face type.
            return new FaceInfo
            {
                Type = FaceType.Cylindrical,
                Origin = surfPt,
                Normal = attackDir,
                AxisX = tangent,
                Points = primaryPts,
                CylCenter = new Point2d(cylCenter.X, cylCenter.Y),
                CylRadius = cylRadius,
                CylAngleStart = cylAngleStart,
                CylZBottom = cylZBot,
                CylZTop = cylZTop
            };
        }

        // For planar faces the X axis follows the screen's horizontal, so the flattened outline
        // matches the user's view.
        Vector3d axisX = ComputeAxisXFromView(approxNormal, viewRight, primaryPts);
        // The first chained loop point becomes the origin, and UnwrapPlanar measures every outline
        // coordinate from it.
        return new FaceInfo
        {
            Type = FaceType.Planar,
            Origin = primaryPts.Count > 0 ? primaryPts[0] : Point3d.Origin,
            Normal = approxNormal,
            AxisX = axisX,
            Points = primaryPts
        };
    }

    // ── Parametri cilindro (loop circolari chiusi) ──────────────────────────

    private bool TryGetCylinderParams(global::Autodesk.AutoCAD.BoundaryRepresentation.Face face,
                                       out Point3d center, out double radius,
                                       out double zBottom, out double zTop,
                                       out double angleSeam,
                                       Editor ed = null)
    {
        center = Point3d.Origin;
        // Outputs are zeroed first so every false return leaves defined values.
        radius = 0; zBottom = 0; zTop = 0; angleSeam = 0;

        // Colleziona (cx, cy, r, cz) da ogni loop chiuso con singolo CircularArc3d Z-parallelo
        var circles = new List<(double cx, double cy, double r, double cz)>();
        int loopIdx = 0;

        try
        {
            using (var loops = face.Loops.GetEnumerator())
            {
                while (loops.MoveNext())
                {
                    var loop = loops.Current;
                    // The edge walk counts edges and keeps the curve of the most recent one; the
                    // single-edge check below makes that curve the loop's only edge.
                    int eCount = 0;
                    Curve3d firstEdge = null;
                    string firstEdgeType = "?";

                    using (var edges = loop.Edges.GetEnumerator())
                    {
                        while (edges.MoveNext())
                        {
                            firstEdge = edges.Current.Curve;
                            firstEdgeType = firstEdge?.GetType().Name ?? "null";
                            eCount++;
                        }
                    }

                    // A loop made of one closed edge is how a full circle appears in the B-Rep;
                    // each end of a vertical cylindrical face gives one such loop.
                    bool isClosed = firstEdge != null && firstEdge.IsClosed();
                    ed?.WriteMessage($"\n    Loop#{loopIdx}: edges={eCount}  curveType={firstEdgeType}  isClosed={isClosed}");
                    loopIdx++;

                    // Any loop failing a check rejects the whole face at once, so that face is
                    // classed as planar instead.
                    if (eCount != 1 || firstEdge == null) { ed?.WriteMessage($" → FAIL: edgeCount={eCount}"); return false; }
                    if (!isClosed) { ed?.WriteMessage(" → FAIL: not closed"); return false; }

                    // B-Rep curves may come wrapped as ExternalCurve3d; its NativeCurve is tried
                    // before giving up.
                    CircularArc3d arc = firstEdge as CircularArc3d;
                    if (arc == null)
                    {
                        // Fallback: ExternalCurve3d wrapper
                        var ext = firstEdge as Autodesk.AutoCAD.Geometry.ExternalCurve3d;
                        var native = ext?.NativeCurve ?? firstEdge;
                        arc = native as CircularArc3d;
                        if (arc == null) { ed?.WriteMessage($" → FAIL: not CircularArc3d (native={native?.GetType().Name})"); return false; }
                    }

                    {
                        var arcNorm = arc.Normal;
                        // Only circles lying in horizontal planes pass, so only cylinders whose
                        // axis is parallel to world Z are detected; IsParallelTo accepts either
                        // sense, with tolerance 0.01.
                        bool parallelZ = arcNorm.IsParallelTo(Vector3d.ZAxis, new Tolerance(0.01, 0.01));
                        ed?.WriteMessage($"  arcNorm={arcNorm}  parallelZ={parallelZ}  r={arc.Radius:F3}  c={arc.Center}");
                        if (!parallelZ) { ed?.WriteMessage(" → FAIL: arc not parallel Z"); return false; }
                        circles.Add((arc.Center.X, arc.Center.Y, arc.Radius, arc.Center.Z));
                    }
                }
            }
        }
        catch (global::System.Exception ex)
        {
            ed?.WriteMessage("\n    TryGetCylinderParams exception: " + ex.Message);
            return false;
        }

        ed?.WriteMessage($"\n    circles found: {circles.Count}");
        // At least two circles are needed to give a height; a flat disc face has a single loop and
        // stops here.
        if (circles.Count < 2) return false;

        double r0 = circles[0].r;
        double cx0 = circles[0].cx;
        double cy0 = circles[0].cy;
        foreach (var c in circles)
        {
            double dr = Math.Abs(c.r - r0);
            double dXY = Math.Sqrt((c.cx - cx0) * (c.cx - cx0) + (c.cy - cy0) * (c.cy - cy0));
            // Each circle must match the first within 1% of its radius, in both radius and XY
            // centre. Example: r0 = 50 allows 0.5, so a flat ring with radii 50 and 40 fails here.
            if (dr > r0 * 0.01 || dXY > r0 * 0.01)
            {
                ed?.WriteMessage($"\n    FAIL: rDiff={dr:F4} distXY={dXY:F4}");
                return false;
            }
        }

        // Centre Z is set to 0; height is carried separately in zBottom and zTop, the lowest and
        // highest circle-centre Z.
        center = new Point3d(cx0, cy0, 0);
        radius = r0;
        zBottom = double.MaxValue;
        zTop = double.MinValue;
        foreach (var c in circles)
        {
            if (c.cz < zBottom) zBottom = c.cz;
            if (c.cz > zTop) zTop = c.cz;
        }
        angleSeam = 0;

        ed?.WriteMessage($"\n    → CILINDRO RILEVATO r={radius:F3}");
        return true;
    }

    // ── Azzeramento planare ──────────────────────────────────────────────────

    private List<Point2d> UnwrapPlanar(FaceInfo fi)
    {
        Vector3d axisX = fi.AxisX;
        // axisY = normal × axisX, the same construction BuildToFaceMatrix uses, so a point
        // flattened here maps back to the same 3D point there.
        Vector3d axisY = fi.Normal.CrossProduct(axisX).GetNormal();
        return ProjectToLocal(fi.Points, fi.Origin, axisX, axisY);
    }

    // ── Azzeramento cilindrico ───────────────────────────────────────────────

    private List<Point2d> UnwrapCylinder(FaceInfo fi)
    {
        // The outline is the full circumference by the height, built without the face's loop
        // points. Example: R = 50, bottom 0, top 120 gives a 314.16 × 120 rectangle with its
        // lower-left corner at the insertion point.
        double len = 2 * Math.PI * fi.CylRadius;
        double height = fi.CylZTop - fi.CylZBottom;
        return new List<Point2d>
        {
            new Point2d(0,   0),
            new Point2d(len, 0),
            new Point2d(len, height),
            new Point2d(0,   height)
        };
    }

    // ── Solidi foratura ──────────────────────────────────────────────────────

    private Solid3d CreatePlanarDrillSolid(Entity profileEnt, UnwrapData udata,
                                            double depth, double overcut,
                                            Solid3d targetSolid, Editor ed)
    {
        // Direzione attacco verificata contro il centro del solido
        Vector3d drillDir = ComputeVerifiedDrillDir(udata, targetSolid);

        // Matrice: local XY-plane → faccia del solido
        Matrix3d toFace = BuildToFaceMatrix(udata.Origin, udata.Normal, udata.AxisX, udata.InsertPt);

        // Displacement per overcut (backoff lungo drillDir)
        Matrix3d overcutDisp = Matrix3d.Displacement(-drillDir * overcut);

        // Clona il profilo (già nel layer UNWRAP_DRILLING, mai nel database)
        Entity clone = profileEnt.Clone() as Entity;
        // The clone never enters the database, so the user's profile keeps its place on the flat
        // drawing.
        if (clone is null) { return null; }

        // Order matters: the profile is first placed on the face, then backed off by the overcut
        // against drillDir, so the cutter starts just outside the surface.
        clone.TransformBy(toFace);    // local XY → faccia
        clone.TransformBy(overcutDisp); // backoff

        Curve profile = clone as Curve;
        // Only curves can be extruded; other entity types on the drilling layer yield no cutter.
        if (profile == null) { clone.Dispose(); return null; }

        // Extruding depth + overcut from the backed-off start ends exactly depth inside the face.
        // Example: depth 10 with overcut 1 starts 1 outside, extrudes 11 and stops 10 in.
        Solid3d result = CreateExtrudedSolidSafe(profile, drillDir, depth + overcut, ed);
        clone.Dispose();
        return result;
    }

    private Solid3d CreateCylindricalDrillSolid(Entity profileEnt, UnwrapData udata,
                                                  double depth, double overcut,
                                                  Transaction tr, BlockTableRecord btr,
                                                  Editor ed)
    {
        // Points come from the profile's XY in the flat drawing, with the closing point repeated;
        // fewer than three can't enclose an area.
        var profile2d = GetProfilePoints2d(profileEnt, ed);
        if (profile2d.Count < 3)
        {
            ed.WriteMessage("\n  Profilo 2D insufficiente.");
            return null;
        }

        double R = udata.CylRadius;              // raggio del tubo
        double theta0 = udata.CylAngleStart;     // angolo del punto di attacco sulla superficie
        double zBot = udata.CylZBottom;
        // Centro asse del cilindro (XY)
        double cxC = udata.CylCenter.X;
        double cyC = udata.CylCenter.Y;

        // Rimuovi punto di chiusura duplicato
        int count = profile2d.Count;
        // Drops the repeated closing vertex so it isn't counted twice in the centroid and doesn't
        // create a zero-length edge in the 3D polyline.
        if (count > 1 && profile2d[0].GetDistanceTo(profile2d[count - 1]) < 1e-3) count--;

        double insX = udata.InsertPt.X;
        double insY = udata.InsertPt.Y;

        // Coordinate del profilo relative al punto di inserimento
        var localPts = new List<Point2d>(count);
        // Coordinates become relative to the insertion point, the lower-left corner of the
        // unwrapped rectangle: X is arc length along the circumference from the seam, and Y is
        // height above the bottom.
        for (int i = 0; i < count; i++)
            localPts.Add(new Point2d(profile2d[i].X - insX, profile2d[i].Y - insY));

        double centX = 0, centY = 0;
        for (int i = 0; i < count; i++) { centX += localPts[i].X; centY += localPts[i].Y; }
        // A plain vertex average, not an area centroid, so densely tessellated parts of a profile
        // pull it toward themselves.
        centX /= count; centY /= count;

        // Angolo centroide sulla circonferenza → punto di attacco tangente
        double thetaC = theta0 + centX / R;
        // Arc length divided by radius gives the angle: R = 50 and centX = 78.54 give thetaC = θ0
        // + 1.5708, a quarter turn. The attack point sits one overcut beyond the surface at that
        // angle, at height zBot + centY.
        var attackPt = new Point3d(
            cxC + (R + overcut) * Math.Cos(thetaC),
            cyC + (R + overcut) * Math.Sin(thetaC),
            zBot + centY);

        // Tangente alla circonferenza e direzione radiale uscente
        var tangDir = new Vector3d(-Math.Sin(thetaC), Math.Cos(thetaC), 0);
        // radDir points outward from the axis at thetaC; the extrusion later runs along its
        // negative, toward the axis.
        var radDir = new Vector3d(Math.Cos(thetaC), Math.Sin(thetaC), 0);
        var zDir = Vector3d.ZAxis;

        // ── Costruisce il profilo 3D nel piano tangente ─────────────────────
        //
        // Ogni punto del profilo 2D (lx, ly) viene posizionato in 3D:
        //   - lx → offset lungo tang
        //   - ly → offset lungo z
        // ────────────────────────────────────────────────────────────────────
        var pts3d = new Point3dCollection();
        for (int i = 0; i < count; i++)
        {
            double dx = localPts[i].X - centX;   // offset X dal centroide (lungo tang)
            double dy = localPts[i].Y - centY;    // offset Y dal centroide (lungo z)
            // The profile stays flat in a plane tangent to the cylinder at thetaC; only its
            // centroid lands above the curved surface, and the rest of the profile lies farther
            // from the axis as its X offset grows.
            var pt3d = attackPt + tangDir * dx + zDir * dy;
            pts3d.Add(pt3d);
        }

        ed.WriteMessage($"\n  Drill cil tangente: n={count}  θ={thetaC * 180 / Math.PI:F1}°" +
                        $"  depth={depth:F2}  overcut={overcut:F2}");

        // ── Polyline3d + CreateExtrudedSolid verso l'asse del cilindro ───────
        var poly3d = new Polyline3d(Poly3dType.SimplePoly, pts3d, true);
        // The temporary Polyline3d lives in the database only for the extrusion; finally erases it
        // on every path, so it does not stay in the committed drawing.
        btr.AppendEntity(poly3d);          // richiesto prima di aggiungere al tr
        tr.AddNewlyCreatedDBObject(poly3d, true);
        Solid3d result = null;
        try
        {
            // Extruding depth + 2·overcut from radius R + overcut reaches radius R − depth −
            // overcut at the centroid. Example: R 50, depth 10 and overcut 1 run from 51 down to
            // 39.
            var extDir = -radDir * (depth + 2 * overcut);
            result = new Solid3d();
            result.CreateExtrudedSolid(poly3d, extDir, new SweepOptions());
            // finally still runs after this return, erasing the helper before the caller receives
            // the solid.
            return result;
        }
        catch (global::System.Exception ex)
        {
            ed.WriteMessage("\n  CreateExtrudedSolid (tangente): " + ex.Message);
            result?.Dispose(); result = null;
        }
        finally
        {
            // Erase needs write access; UpgradeOpen is called only when the polyline is not
            // already open for write.
            if (!poly3d.IsWriteEnabled) poly3d.UpgradeOpen();
            poly3d.Erase();
        }
        return result;
    }

    private List<Point2d> GetProfilePoints2d(Entity ent, Editor ed = null)
    {
        var pts = new List<Point2d>();
        ed?.WriteMessage($"\n  Profile entity type: {ent?.GetType().Name}");

        // The entity's type decides where points come from; types not matched below return an
        // empty list, which the cylindrical caller rejects.
        var poly2d = ent as Polyline;
        var poly3d2D = ent as Polyline2d;
        var poly3d = ent as Polyline3d;
        var circ = ent as Circle;
        if (poly2d != null)
        {
            ed?.WriteMessage($"  vertices: {poly2d.NumberOfVertices}  closed: {poly2d.Closed}");
            // Only vertex positions are read, not bulges, so arc segments of the polyline become
            // straight chords.
            for (int i = 0; i < poly2d.NumberOfVertices; i++)
                pts.Add(poly2d.GetPoint2dAt(i));
            // A copy of the first vertex is appended unless the last vertex already lies within
            // 1e-3 of it, so the list ends where it starts.
            if (pts.Count > 1 && pts[0].GetDistanceTo(pts[pts.Count - 1]) > 1e-3)
                pts.Add(pts[0]);
        }
        else if (poly3d2D != null)
        {
            ed?.WriteMessage("  Polyline2d detected");
            foreach (ObjectId vId in poly3d2D) { _ = vId; }
        }
        else if (poly3d != null)
        {
            ed?.WriteMessage("  Polyline3d detected");
            foreach (ObjectId vId in poly3d)
            {
                // Vertex Z is dropped, and control vertices of spline-fit polylines are skipped so
                // only points on the curve are used; opening by id relies on the calling command's
                // active transaction.
                using (var v = vId.GetObject(OpenMode.ForRead) as PolylineVertex3d)
                    if (v != null && v.VertexType != Vertex3dType.ControlVertex) pts.Add(new Point2d(v.Position.X, v.Position.Y));
            }
            if (pts.Count > 1 && pts[0].GetDistanceTo(pts[pts.Count - 1]) > 1e-3)
                pts.Add(pts[0]);
        }
        else if (circ != null)
        {
            // Cerchio: tessella con 32 punti
            ed?.WriteMessage($"  Circle r={circ.Radius:F2} — tessellating");
            // 32 points plus the repeated first one give 33 entries; the cylindrical caller trims
            // the duplicate back to 32.
            const int N = 32;
            for (int i = 0; i < N; i++)
            {
                double a = 2 * Math.PI * i / N;
                pts.Add(new Point2d(circ.Center.X + circ.Radius * Math.Cos(a),
                                    circ.Center.Y + circ.Radius * Math.Sin(a)));
            }
            pts.Add(pts[0]);
        }

        ed?.WriteMessage($"  → {pts.Count} punti 2D");
        return pts;
    }

    // ── Utility geometriche ──────────────────────────────────────────────────

    private List<Point3d> GetPrimaryLoopPoints(global::Autodesk.AutoCAD.BoundaryRepresentation.Face face)
    {
        try
        {
            using (var loops = face.Loops.GetEnumerator())
                while (loops.MoveNext())
                {
                    // connTol 0.1 is the gap allowed between consecutive edge endpoints; the first
                    // loop in enumeration order that chains into at least three points is
                    // returned.
                    var chained = ChainOrderLoop(loops.Current, connTol: 0.1);
                    if (chained.Count >= 3) return chained;
                }
        }
        catch { /* dispose may throw in .NET */ }
        // An exception or no qualifying loop gives an empty list, which FindNearestLateralFace
        // skips.
        return new List<Point3d>();
    }

    /// <summary>
    /// Estensione Z della faccia = max(Z) - min(Z) tra tutti i loop.
    /// Usato per classificare la faccia come laterale (alta) o superiore/inferiore (bassa).
    /// </summary>
    private double GetFaceZExtent(global::Autodesk.AutoCAD.BoundaryRepresentation.Face face)
    {
        double minZ = double.MaxValue, maxZ = double.MinValue;
        try
        {
            using (var loops = face.Loops.GetEnumerator())
                while (loops.MoveNext())
                    using (var edges = loops.Current.Edges.GetEnumerator())
                        while (edges.MoveNext())
                        {
                            var curve = edges.Current.Curve;
                            if (curve is null) { continue; }
                            var iv = curve.GetInterval();
                            if (!iv.IsBounded) continue;
                            // Each bounded edge is sampled at 9 evenly spaced parameters, both
                            // ends included; unbounded curves are ignored.
                            for (int i = 0; i <= 8; i++)
                            {
                                double t = iv.LowerBound + (iv.UpperBound - iv.LowerBound) * i / 8.0;
                                double z = curve.EvaluatePoint(t).Z;
                                if (z < minZ) minZ = z;
                                if (z > maxZ) maxZ = z;
                            }
                        }
        }
        catch { /* dispose may throw in .NET */ }

        // A face with no samples, or with all samples at one height, gives 0, so horizontal faces
        // never pass the lateral ratio.
        return minZ < maxZ ? maxZ - minZ : 0.0;
    }

    /// <summary>
    /// Ordina gli edges del loop per continuità geometrica.
    /// Tessella ogni edge non lineare con numero di campioni proporzionale alla curvatura.
    /// </summary>
    private List<Point3d> ChainOrderLoop(global::Autodesk.AutoCAD.BoundaryRepresentation.BoundaryLoop loop, double connTol)
    {
        var rawEdges = new List<(Point3d ptA, Point3d ptB, Curve3d curve, Interval iv)>();
        using (var edges = loop.Edges.GetEnumerator())
            while (edges.MoveNext())
            {
                var curve = edges.Current.Curve;
                if (curve is null) { continue; }
                var iv = curve.GetInterval();
                if (!iv.IsBounded) continue;
                // End points come from each curve's own parameter range, so an edge's direction
                // follows its curve, not the loop.
                var pA = curve.EvaluatePoint(iv.LowerBound);
                var pB = curve.EvaluatePoint(iv.UpperBound);
                rawEdges.Add((pA, pB, curve, iv));
            }

        if (rawEdges.Count == 0) return new List<Point3d>();

        // Ordina edges in chain
        var ordered = new List<(Point3d ptA, Point3d ptB, Curve3d curve, Interval iv, bool reversed)>();
        var used = new bool[rawEdges.Count];
        // The chain starts from the first edge in its own direction; each later step appends an
        // unused edge touching the current tail, flipped when its end rather than its start
        // touches.
        ordered.Add((rawEdges[0].ptA, rawEdges[0].ptB, rawEdges[0].curve, rawEdges[0].iv, false));
        used[0] = true;

        // At most Count − 1 edges can be added; a gap wider than connTol stops chaining early and
        // leaves the remaining edges out of the result.
        for (int iter = 1; iter < rawEdges.Count; iter++)
        {
            var tail = ordered[ordered.Count - 1].ptB;
            bool found = false;
            for (int i = 0; i < rawEdges.Count; i++)
            {
                if (used[i]) continue;
                if (rawEdges[i].ptA.DistanceTo(tail) < connTol)
                { ordered.Add((rawEdges[i].ptA, rawEdges[i].ptB, rawEdges[i].curve, rawEdges[i].iv, false)); used[i] = true; found = true; break; }
                if (rawEdges[i].ptB.DistanceTo(tail) < connTol)
                { ordered.Add((rawEdges[i].ptB, rawEdges[i].ptA, rawEdges[i].curve, rawEdges[i].iv, true)); used[i] = true; found = true; break; }
            }
            if (!found) break;
        }

        // Tessella ogni edge in modo adattivo
        var points = new List<Point3d>(ordered.Count * 4);
        foreach (var (pA, pB, curve, iv, reversed) in ordered)
        {
            // Each edge contributes its start point; its end is supplied by the next edge's start,
            // and for the last edge by the loop closing back to the first point.
            points.Add(pA);

            // Lati rettilinei: solo i due endpoint bastano
            if (curve is LinearEntity3d) continue;

            // For a flipped edge the parameters run from upper to lower bound, so samples follow
            // chain order.
            double t0 = reversed ? iv.UpperBound : iv.LowerBound;
            double t1 = reversed ? iv.LowerBound : iv.UpperBound;
            int n = ComputeAdaptiveSamples(curve, t0, t1, ChordTolerance);

            // n segments add n − 1 interior points; for example n = 8 adds 7 points between the
            // start and the next edge.
            for (int j = 1; j < n; j++)
                points.Add(curve.EvaluatePoint(t0 + (t1 - t0) * j / n));
        }

        return points;
    }

    /// <summary>
    /// Calcola il numero di punti di campionamento adattativo per una curva 3D.
    /// Misura la deviazione massima della curva dalla corda su 8 sotto-segmenti
    /// e scala il numero di campioni rispetto a chordTol.
    /// Bounds: min 8, max 512 (2 se la curva è piatta).
    /// </summary>
    private int ComputeAdaptiveSamples(Autodesk.AutoCAD.Geometry.Curve3d curve,
                                        double t0, double t1, double chordTol)
    {
        // Misura la curvatura su 8 sotto-segmenti grezzi per adattare la densità
        double maxCord = 0.0;
        // Eight equal sub-ranges are measured; for each, the distance from the curve's midpoint to
        // the chord's midpoint approximates the sagitta.
        int rough = 8;
        for (int i = 0; i < rough; i++)
        {
            double ta = t0 + (t1 - t0) * i / rough;
            double tb = t0 + (t1 - t0) * (i + 1) / rough;
            double tm = (ta + tb) / 2.0;

            var pa = curve.EvaluatePoint(ta);
            var pb = curve.EvaluatePoint(tb);
            var pm = curve.EvaluatePoint(tm);

            // Punto medio teorico sulla corda
            var mid = new Point3d(
                (pa.X + pb.X) / 2,
                (pa.Y + pb.Y) / 2,
                (pa.Z + pb.Z) / 2);

            double cord = pm.DistanceTo(mid); // quanto si discosta dalla corda
            if (cord > maxCord) maxCord = cord;
        }

        // Se la curvatura è quasi zero → curva piatta → pochi campioni
        if (maxCord < 1e-10) return 2;

        // N = Ceiling( rough * sqrt(maxCord / chordTol) )
        int n = (int)Math.Ceiling(rough * Math.Sqrt(maxCord / chordTol));
        // The square root follows from sagitta growing with the square of segment length. Example:
        // maxCord 2 with tolerance 0.5 gives ceil(8·2) = 16, while maxCord 0.01 gives ceil(1.13) =
        // 2, raised to the minimum of 8; results are capped at 512.
        return Math.Max(8, Math.Min(n, 512));
    }

    /// <summary>
    /// Normale della faccia:
    /// - Quasi-Z → Newell's method 3D (stabile per facce verticali)
    /// - |nZ| significativo → normale dai loop della faccia
    /// </summary>
    private Vector3d ComputeFaceNormal(List<Point3d> pts, global::Autodesk.AutoCAD.BoundaryRepresentation.Face face)
    {
        // Newell's normal is oriented by the loop's winding; its Z decides whether the second
        // method is tried.
        Vector3d newell = NewellNormal(pts);
        if (Math.Abs(newell.Z) > VerticalThreshold)
        {
            // Normale multi-loop: più stabile per facce con forature
            Vector3d multiLoop = ComputeNormalMultiLoop(face);
            // A unit result passes the 0.5 length test, while the zero vector returned for
            // single-loop faces fails it and leaves the Newell normal in place.
            if (multiLoop.Length > 0.5) { return multiLoop; }
        }
        return newell;
    }

    /// <summary>Newell's formula 3D standard. Funziona su poligoni planari qualsiasi.</summary>
    private Vector3d NewellNormal(List<Point3d> pts)
    {
        if (pts.Count < 3) return Vector3d.ZAxis;
        double nx = 0, ny = 0, nz = 0;
        int n = pts.Count;
        // Summing cross terms over consecutive points, wrapping from the last back to the first,
        // gives twice the projected areas. For a counter-clockwise unit square in XY, nz sums to 2
        // and the result is +Z.
        for (int i = 0; i < n; i++)
        {
            var curr = pts[i];
            var next = pts[(i + 1) % n];
            nx += (curr.Y - next.Y) * (curr.Z + next.Z);
            ny += (curr.Z - next.Z) * (curr.X + next.X);
            nz += (curr.X - next.X) * (curr.Y + next.Y);
        }
        var normal = new Vector3d(nx, ny, nz);
        // A degenerate loop, with collinear or repeated points, falls back to +Z.
        return normal.Length < 1e-10 ? Vector3d.ZAxis : normal.GetNormal();
    }

    /// <summary>
    /// Normale ricavata dai primi due loop della faccia:
    /// (inizio loop 2 − inizio loop 1) × (punto sul primo edge del loop 1 − inizio loop 1).
    /// </summary>
    private Vector3d ComputeNormalMultiLoop(global::Autodesk.AutoCAD.BoundaryRepresentation.Face face)
    {
        var samples = new List<(Point3d p, Point3d next)>();
        try
        {
            using (var loops = face.Loops.GetEnumerator())
                while (loops.MoveNext())
                {
                    // Campiona due punti sul primo edge limitato del loop
                    Point3d? firstPt = null;
                    Point3d? secondPt = null;
                    using (var edges = loops.Current.Edges.GetEnumerator())
                        while (edges.MoveNext())
                        {
                            var curve = edges.Current.Curve;
                            if (curve is null) { continue; }
                            var iv = curve.GetInterval();
                            if (!iv.IsBounded) { continue; }
                            firstPt = curve.EvaluatePoint(iv.LowerBound);
                            // The second sample lies one third of the way along the edge, giving a
                            // direction along the first loop's boundary.
                            secondPt = curve.EvaluatePoint(iv.LowerBound + (iv.UpperBound - iv.LowerBound) / 3.0);
                            break;
                        }
                    if (firstPt.HasValue && secondPt.HasValue)
                        samples.Add((firstPt.Value, secondPt.Value));
                    if (samples.Count >= 2) break;
                }
        }
        catch { /* dispose may throw in .NET */ }

        // With fewer than two loops no cross product is possible, so a zero vector is returned as a
        // placeholder normal.
        if (samples.Count < 2) return new Vector3d(0, 0, 0);

        var prevVec = samples[1].p - samples[0].p;
        var nextVec = samples[0].next - samples[0].p;
        var normal = prevVec.CrossProduct(nextVec);
        // A near-zero cross product, as when the second loop's start lies along that boundary
        // direction, also gives the zero vector.
        return normal.Length < 1e-10 ? new Vector3d(0, 0, 0) : normal.GetNormal();
    }

    /// <summary>
    /// Calcola l'asse X sul piano della faccia proiettando la direzione del viewport.
    /// Fallback: primo segmento del loop.
    /// </summary>
    private Vector3d ComputeAxisXFromView(Vector3d normal, Vector3d viewRight, List<Point3d> pts)
    {
        // Proietta viewRight sulla faccia: componente tangenziale
        var proj = viewRight - viewRight.DotProduct(normal) * normal;

        // The projection vanishes when the view's horizontal is perpendicular to the face; the
        // first loop segment, with its normal component removed, then sets the axis.
        if (proj.Length < 1e-6)
        {
            // Fallback: usa il primo segmento del poligono
            if (pts.Count < 2) return Vector3d.XAxis;
            var v = (pts[1] - pts[0]).GetNormal();
            v = v - v.DotProduct(normal) * normal;
            return v.Length < 1e-10 ? Vector3d.XAxis : v.GetNormal();
        }

        // Example: viewRight (1, 0, 0) on a face with normal (0.6, 0, 0.8) projects to (0.64, 0,
        // −0.48), normalized to (0.8, 0, −0.6); the projection relies on the normal having unit
        // length.
        return proj.GetNormal();
    }

    /// <summary>
    /// Direzione horizontale del viewport corrente.
    /// Equivalente a ViewportToWorld per la DIREZIONE (no offset, solo rotazione).
    /// </summary>
    private Vector3d ComputeViewRight(Editor ed)
    {
        try
        {
            using (var view = ed.GetCurrentView())
            {
                // View direction: dove guarda la camera
                var viewDir = view.ViewDirection.GetNormal();

                // Orizzontale nel viewport = cross(WorldZ, viewDir)
                // Piano XY proiettato nel piano del monitor
                var worldUp = Vector3d.ZAxis;
                // Crossing world Z with the view direction gives the screen horizontal for an
                // untwisted view: a front view with direction (0, −1, 0) yields +X.
                var right = worldUp.CrossProduct(viewDir);

                if (right.Length < 1e-6)
                    return Vector3d.XAxis; // vista dall'alto perfetta

                right = right.GetNormal();

                // Correzione twist: sfasamento della camera nel piano della vista
                if (Math.Abs(view.ViewTwist) > 1e-6)
                {
                    // Ruota right attorno a viewDir di (-twist)
                    right = right.TransformBy(
                        Matrix3d.Rotation(-view.ViewTwist, viewDir, Point3d.Origin));
                }

                ed.WriteMessage($"\nViewRight: {right}");
                return right;
            }
        }
        catch
        {
            // Any failure reading the view falls back to world X, the same result as a plan view.
            return Vector3d.XAxis;
        }
    }

    /// <summary>Centroide dei punti del loop.</summary>
    private Point3d ComputeCentroid(List<Point3d> pts)
    {
        // A plain average of the points; FindNearestLateralFace passes at least three, so n is
        // never zero there.
        double cx = 0, cy = 0, cz = 0;
        foreach (var p in pts) { cx += p.X; cy += p.Y; cz += p.Z; }
        int n = pts.Count;
        return new Point3d(cx / n, cy / n, cz / n);
    }

    /// <summary>Proietta punti 3D su un sistema locale 2D (assi ortornomali forniti).</summary>
    private List<Point2d> ProjectToLocal(List<Point3d> pts3d, Point3d origin,
                                          Vector3d axisX, Vector3d axisY)
    {
        var result = new List<Point2d>(pts3d.Count);
        foreach (var p in pts3d)
        {
            // Dot products with unit axes give local coordinates. Example: origin (0, 0, 0), axisX
            // (0, 1, 0), axisY (0, 0, 1) map point (5, 3, 7) to (3, 7).
            var rel = p - origin;
            result.Add(new Point2d(
                rel.DotProduct(axisX),
                rel.DotProduct(axisY)));
        }
        return result;
    }

    // ── Direzione foratura verificata ────────────────────────────────────────

    /// <summary>
    /// Verifica che drillDir punti verso l'interno del solido.
    /// Se il vettore va verso l'esterno, lo inverte → il solido di taglio sarà dentro.
    /// </summary>
    private Vector3d ComputeVerifiedDrillDir(UnwrapData udata, Solid3d solid)
    {
        // Inizializzazione: attacco dalla faccia verso l'interno
        Vector3d drillDir = -udata.Normal;
        try
        {
            var ext = solid.GeometricExtents;
            var centroid = new Point3d(
                (ext.MinPoint.X + ext.MaxPoint.X) / 2,
                (ext.MinPoint.Y + ext.MaxPoint.Y) / 2,
                (ext.MinPoint.Z + ext.MaxPoint.Z) / 2);

            // Verifica che drillDir punti verso il centroide (verso l'interno)
            var toInterior = centroid - udata.Origin;
            // The bounding-box centre stands in for the interior. Example: face origin x = 10,
            // centre x = 5 and drillDir (1, 0, 0) give a dot of −5, so the direction flips to (−1,
            // 0, 0); if extents can't be read, the negated normal is kept.
            if (toInterior.DotProduct(drillDir) < 0)
                drillDir = -drillDir; // inverte: era verso l'esterno
        }
        catch { /* mantieni drillDir originale */ }

        return drillDir;
    }

    // ── Matrice di posizionamento ────────────────────────────────────────────

    /// <summary>
    /// Costruisce la matrice di trasformazione: local XY-plane → faccia del solido.
    /// Usa normale, axisX della faccia e punto di inserimento.
    /// </summary>
    private Matrix3d BuildToFaceMatrix(Point3d origin, Vector3d normal,
                                        Vector3d axisX, Point3d insertPt)
    {
        // axisY = cross(normal, axisX) → perpendicolare a entrambi nel piano faccia
        var axisY = normal.CrossProduct(axisX).GetNormal();

        // Matrice di rotazione: colonne = [axisX | axisY | normal | 0]
        // local(x, y, 0) → world = axisX*x + axisY*y  (+ normal*0)
        var rot = new Matrix3d(new double[16] {
            axisX.X, axisY.X, normal.X, 0,
            axisX.Y, axisY.Y, normal.Y, 0,
            axisX.Z, axisY.Z, normal.Z, 0,
            0,        0,       0,        1
        });

        // Sequenza: centra al pick → ruota → porta sull'origine faccia
        return Matrix3d.Displacement(origin.GetAsVector())
             * rot
             * Matrix3d.Displacement(new Vector3d(-insertPt.X, -insertPt.Y, 0));
    }

    // ── Disegno profilo azzerato ─────────────────────────────────────────────

    private ObjectId DrawUnwrappedPolyline(Transaction tr, BlockTableRecord btr,
                                            List<Point2d> pts2d, Point3d insertPt)
    {
        var poly = new Polyline();
        // Assigning a layer by name needs the layer to exist, which FaceUnwrap ensures by calling
        // EnsureLayer first.
        poly.Layer = "UNWRAP";

        // Each local point is shifted by the insertion point; bulges and widths are 0, so every
        // segment is straight.
        for (int i = 0; i < pts2d.Count; i++)
            poly.AddVertexAt(i,
                new Point2d(insertPt.X + pts2d[i].X, insertPt.Y + pts2d[i].Y),
                0, 0, 0);

        // Two points or fewer stay open; the rectangle from UnwrapCylinder and any planar outline
        // of three or more points are closed.
        if (pts2d.Count > 2) poly.Closed = true;

        btr.AppendEntity(poly);
        tr.AddNewlyCreatedDBObject(poly, true);
        // The ObjectId is valid only after AppendEntity.
        return poly.ObjectId;
    }

    // ── CreateExtrudedSolid con SweepOptions null-safe ───────────────────────

    private Solid3d CreateExtrudedSolidSafe(Curve profile, Vector3d dir, double depth, Editor ed)
    {
        // dir is normalized so the extrusion length equals depth whatever the input vector's
        // length; failures are reported and returned as null, which ApplyDrilling skips.
        try
        {
            var solid = new Solid3d();
            // DrillDir è già la direzione di attacco, quindi l'estrusione va in +dir
            solid.CreateExtrudedSolid(profile, dir.GetNormal() * depth, new SweepOptions());
            return solid;
        }
        catch (global::System.Exception ex)
        {
            ed.WriteMessage("\n  CreateExtruded: " + ex.Message);
            return null;
        }
    }

    // ── XData ────────────────────────────────────────────────────────────────

    private void WriteXDataPline(Entity pline, int sessionId, Handle solidHandle,
                                  Point3d insertPt, FaceInfo fi)
    {
        // Entry order is the contract with ReadXDataPline. After the application name come session
        // (1), solid handle (2), insertion X, Y (3–4), origin (5–7), normal (8–10), axis X
        // (11–13), face type (14), cylinder centre (15–16), radius (17), seam angle (18) and
        // bottom Z (19), twenty entries in all. Planar faces store zeros in the cylinder fields,
        // and the cylinder top is not stored.
        pline.XData = new ResultBuffer(
            new TypedValue(1001, AppIdPline),
            new TypedValue(1071, sessionId),
            new TypedValue(1005, solidHandle.ToString()),
            new TypedValue(1040, insertPt.X),
            new TypedValue(1040, insertPt.Y),
            new TypedValue(1040, fi.Origin.X),
            new TypedValue(1040, fi.Origin.Y),
            new TypedValue(1040, fi.Origin.Z),
            new TypedValue(1040, fi.Normal.X),
            new TypedValue(1040, fi.Normal.Y),
            new TypedValue(1040, fi.Normal.Z),
            new TypedValue(1040, fi.AxisX.X),
            new TypedValue(1040, fi.AxisX.Y),
            new TypedValue(1040, fi.AxisX.Z),
            new TypedValue(1071, (int)fi.Type),
            new TypedValue(1040, fi.CylCenter.X),
            new TypedValue(1040, fi.CylCenter.Y),
            new TypedValue(1040, fi.CylRadius),
            new TypedValue(1040, fi.CylAngleStart),
            new TypedValue(1040, fi.CylZBottom)
        );
    }

    private void AppendXDataSolid(Entity solid, int sessionId, FaceInfo fi, Handle plineHandle)
    {
        // The stored records are copied into a list before the XData is replaced; any record with
        // the same session number is removed so that number keeps a single entry.
        var existing = new List<SolidXSession>(ReadAllSolidSessions(solid));
        existing.RemoveAll(s => s.SessionId == sessionId);
        existing.Add(new SolidXSession
        {
            SessionId = sessionId,
            Origin = fi.Origin,
            Normal = fi.Normal,
            AxisX = fi.AxisX,
            PlineHandle = plineHandle
        });

        // Layout: application name, record count, then eleven values per record (session, origin
        // XYZ, normal XYZ, axis X XYZ and polyline handle), matching the stride
        // ReadAllSolidSessions uses.
        var rb = new ResultBuffer();
        rb.Add(new TypedValue(1001, AppIdSolid));
        rb.Add(new TypedValue(1071, existing.Count));
        foreach (var s in existing)
        {
            rb.Add(new TypedValue(1071, s.SessionId));
            rb.Add(new TypedValue(1040, s.Origin.X));
            rb.Add(new TypedValue(1040, s.Origin.Y));
            rb.Add(new TypedValue(1040, s.Origin.Z));
            rb.Add(new TypedValue(1040, s.Normal.X));
            rb.Add(new TypedValue(1040, s.Normal.Y));
            rb.Add(new TypedValue(1040, s.Normal.Z));
            rb.Add(new TypedValue(1040, s.AxisX.X));
            rb.Add(new TypedValue(1040, s.AxisX.Y));
            rb.Add(new TypedValue(1040, s.AxisX.Z));
            rb.Add(new TypedValue(1005, s.PlineHandle.ToString()));
        }

        // A buffer headed by this application name replaces that application's data on the solid
        // and leaves other applications' XData in place.
        solid.XData = rb;
    }

    private UnwrapData ReadXDataPline(Entity pline, Editor ed)
    {
        // Index 0 of the returned array is the application-name entry, so data values start at
        // index 1.
        var rb = pline.GetXDataForApplication(AppIdPline);
        if (rb == null) return null;
        var arr = rb.AsArray();
        // Fewer than 14 entries can't hold the planar frame; 14 to 19 entries are read as planar,
        // with cylinder fields left at their defaults.
        if (arr.Length < 14) return null;

        try
        {
            // The casts assume the group codes written by WriteXDataPline; a type mismatch throws,
            // is reported below and gives null.
            var data = new UnwrapData
            {
                SessionId = (int)arr[1].Value,
                SolidHandle = new Handle(Convert.ToInt64(arr[2].Value.ToString(), 16)),
                InsertPt = new Point3d((double)arr[3].Value, (double)arr[4].Value, 0),
                Origin = new Point3d((double)arr[5].Value, (double)arr[6].Value, (double)arr[7].Value),
                Normal = new Vector3d((double)arr[8].Value, (double)arr[9].Value, (double)arr[10].Value),
                AxisX = new Vector3d((double)arr[11].Value, (double)arr[12].Value, (double)arr[13].Value),
                FaceType = FaceType.Planar
            };

            // Dati estesi cilindro (arr.Length >= 20 se presenti)
            if (arr.Length >= 20)
            {
                // The stored integer is unboxed first, then cast to the enum, so the enum's member
                // order must match what was written.
                data.FaceType = (FaceType)(int)arr[14].Value;
                data.CylCenter = new Point2d((double)arr[15].Value, (double)arr[16].Value);
                data.CylRadius = (double)arr[17].Value;
                data.CylAngleStart = (double)arr[18].Value;
                data.CylZBottom = (double)arr[19].Value;
            }

            return data;
        }
        catch (global::System.Exception ex)
        {
            ed.WriteMessage("\nErrore parsing XData: " + ex.Message);
            return null;
        }
    }

    private IEnumerable<SolidXSession> ReadAllSolidSessions(Entity solid)
    {
        var rb = solid.GetXDataForApplication(AppIdSolid);
        if (rb == null) yield break;
        var arr = rb.AsArray();
        if (arr.Length < 2) yield break;
        // arr[1] is the record count. Example: a count of 2 puts records at 2–12 and 13–23, so the
        // array needs 24 entries.
        int count = (int)arr[1].Value;
        for (int i = 0; i < count; i++)
        {
            int b = 2 + i * 11;
            // A truncated record ends the enumeration without throwing; the records before it are
            // still returned, lazily, as the caller iterates.
            if (b + 10 >= arr.Length) break;
            yield return new SolidXSession
            {
                SessionId = (int)arr[b + 0].Value,
                Origin = new Point3d((double)arr[b + 1].Value, (double)arr[b + 2].Value, (double)arr[b + 3].Value),
                Normal = new Vector3d((double)arr[b + 4].Value, (double)arr[b + 5].Value, (double)arr[b + 6].Value),
                AxisX = new Vector3d((double)arr[b + 7].Value, (double)arr[b + 8].Value, (double)arr[b + 9].Value),
                PlineHandle = new Handle(Convert.ToInt64(arr[b + 10].Value.ToString(), 16))
            };
        }
    }

    // ── Utility ───────────────────────────────────────────────────────────────

    private void EnsureRegApp(Database db, Transaction tr, string appName)
    {
        var rt = tr.GetObject(db.RegAppTableId, OpenMode.ForWrite) as RegAppTable;
        // The name is added only when missing, so repeated runs are harmless; registration must
        // come before any XData under that name.
        if (!rt!.Has(appName)) { var rec = new RegAppTableRecord { Name = appName }; var recVar = rec; rt.Add(recVar); tr.AddNewlyCreatedDBObject(recVar, true); }
    }

    private void EnsureLayer(Database db, Transaction tr, string name, short colorIdx)
    {
        var lt = tr.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
        // An existing layer is left untouched, colour included; only a newly created layer gets
        // the given colour index.
        if (!lt!.Has(name)) { var rec = new LayerTableRecord { Name = name, Color = Color.FromColorIndex(ColorMethod.ByAci, colorIdx) }; var recVar = rec; lt.Add(recVar); tr.AddNewlyCreatedDBObject(recVar, true); }
    }

    private int ComputeNextSessionId(Entity solid)
    {
        var rb = solid.GetXDataForApplication(AppIdSolid);
        if (rb == null) { return 1; }
        var arr = rb.AsArray();
        if (arr.Length < 2) { return 1; }
        // The stored record count plus one: a solid holding two sessions gives 3, and one without
        // the block gives 1. It must be read before AppendXDataSolid rewrites the count.
        return (int)arr[1].Value + 1;
    }

    // =======================================================================
    // SUPPORTING TYPES
    // =======================================================================
    private enum FaceType { Planar, Cylindrical } // ordine fisso: serializzato in AppIdPline

    /// <summary>
    /// Face frame built by ClassifyFace and used by the unwrap routines and WriteXDataPline;
    /// cylinder fields stay at their defaults for planar faces, and copying the struct copies only
    /// the reference to Points, not the list.
    /// </summary>
    private struct FaceInfo
    {
        public FaceType Type;
        public Point3d Origin;
        public Vector3d Normal;
        public Vector3d AxisX;
        public List<Point3d> Points;
        // Parametri cilindro
        public Point2d CylCenter;
        public double CylRadius;
        public double CylAngleStart;
        public double CylZBottom;
        /// <summary>
        /// Used only for the unwrapped height and the diagnostic message; it is not part of the
        /// stored XData.
        /// </summary>
        public double CylZTop;
    }

    /// <summary>
    /// Values read back from a polyline's XData by ReadXDataPline; it has no top Z because the
    /// drilling routines need only the bottom.
    /// </summary>
    private class UnwrapData
    {
        public int SessionId { get; set; }
        public Handle SolidHandle { get; set; }
        public Point3d InsertPt { get; set; }
        public Point3d Origin { get; set; }
        public Vector3d Normal { get; set; }
        public Vector3d AxisX { get; set; }
        public FaceType FaceType { get; set; }
        public Point2d CylCenter { get; set; }
        public double CylRadius { get; set; }
        public double CylAngleStart { get; set; }
        public double CylZBottom { get; set; }
    }

    /// <summary>
    /// One record of the solid's session list, eleven XData values long, read and rewritten as a
    /// whole by AppendXDataSolid.
    /// </summary>
    private class SolidXSession
    {
        public int SessionId { get; set; }
        public Point3d Origin { get; set; }
        public Vector3d Normal { get; set; }
        public Vector3d AxisX { get; set; }
        public Handle PlineHandle { get; set; }
    }
}
