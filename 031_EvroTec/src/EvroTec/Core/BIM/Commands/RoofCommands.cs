/*
 * Provides AutoCAD commands that store roof parameters on closed curves and turn those curves into
 * 2D plan drawings and 3D solids. ROOF_TAG writes a RoofModel onto each selected closed curve
 * through RoofRepository. ROOF_2D, ROOF_3D and ROOF_EDIT scan model space for closed curves on a
 * layer, treat tagged curves as roof outlines and untagged ones as hole candidates, and run
 * StraightSkeleton on each outline. Generated solids and plan entities get a ROOF_SRC Xrecord
 * holding the source curve's handle, so later runs can purge them and ROOF_EDIT can map a picked
 * solid back to its curve. The command entry points call LevelManager.EnsureLoaded before any
 * LevelManager.Get.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Commands;

/// <summary>
/// Comandi BIM per la gestione dei tetti:
///   ROOF_TAG  — associa proprieta tetto a una curva (Polyline/Circle/Spline) chiusa
///   ROOF_LIST — elenca i tetti taggati
///   ROOF_2D   — genera piano tetto 2D + creste con simbolo pendenza
///   ROOF_3D   — genera solidi 3D tetto (solidi separati per faccia skeleton)
///   ROOF_EDIT — modifica parametri di un tetto esistente (curva 2D o solido 3D)
/// </summary>
public class RoofCommands
{
    // ── Costanti ─────────────────────────────────────────────────────────────
    private const double TOLL                = 1e-3;  // tolleranza geometrica (m)
    /// <summary>
    /// Key of the extension-dictionary Xrecord that links a generated entity to its source curve
    /// handle. WriteRoofSrc, ReadRoofSrcId and the BimLayerUtils purge calls must all pass this
    /// same key.
    /// </summary>
    private const string ROOF_SRC_KEY        = "ROOF_SRC";
    /// <summary>
    /// Number of points SampleClosedCurve takes on a circle, spline or bulged polyline. The polygon
    /// that then stands in for the curve in area, containment, skeleton and eave output has exactly
    /// this many vertices.
    /// </summary>
    private const int    SAMPLE_COUNT        = 64;    // campionamento archi

    private const double DEFAULT_LOWER_OFFSET = 0.0;  // Gronda: offset dal baseElevation del livello
    private const double DEFAULT_THICKNESS    = 0.3;  // m
    /// <summary>
    /// Slope is stored as rise over run, not as an angle. 0.36 means 0.36 m of rise per metre,
    /// which RoofTag reports via atan as about 19.8 degrees.
    /// </summary>
    private const double DEFAULT_SLOPE        = 0.36; // 36%

    // ── Record interno per tetto ────────────────────────────────────────────────
    private class RoofEntry
    {
        public ObjectId               Id        { get; set; }
        public Curve                  Crv       { get; set; }
        /// <summary>
        /// Null for a closed curve without a roof tag. Such entries are hole candidates for
        /// BuildHoleMap, while entries with a model are roof outlines.
        /// </summary>
        public RoofModel              Model     { get; set; }
        /// <summary>
        /// Area and Centroid are approximate for sampled curves. BuildHoleMap uses them only to
        /// rank containing outlines and to test whether a hole lies inside one.
        /// </summary>
        public double                 Area      { get; set; }
        public Point2d                Centroid  { get; set; }
    }

    /// <summary>
    /// ExecuteRoofTag copies these values unchanged into each RoofModel. The offsets are relative
    /// to the level's base elevation, which is why RoofTag's summary adds them to BaseElevation.
    /// </summary>
    public sealed record RoofTagParams(
        double LowerOffset,
        double UpperOffset,
        double Thickness,
        double SlopeFactor,
        string MaterialName = "CLS");

    // ═══════════════════════════════════════════════════════════════════════
    //  ROOF_TAG
    // ═══════════════════════════════════════════════════════════════════════

    [CommandMethod("ROOF_TAG")]
    public void RoofTag()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        var db  = doc.Database;
        var ed  = doc.Editor;

        // Loads the level data for this database, so the LevelManager.Get and HasLevel calls below
        // can resolve the current layer.
        LevelManager.EnsureLoaded(db);

        // Roof outlines are selected only from the current layer, and that layer's level supplies
        // the default upper offset.
        string layer = GetCurrentLayer(db);
        LevelData level = LevelManager.Get(layer);
        // hasLevel only chooses which message is shown. The level returned by Get still supplies
        // the elevations and height used below.
        bool hasLevel   = LevelManager.HasLevel(layer);

        // ── Parametri ────────────────────────────────────────────────────────
        ed.WriteMessage($"\n  {string.Format(Properties.Resource.roofTagMsgCurrentLayer, layer)}");
        ed.WriteMessage($"\n  {(hasLevel
            ? string.Format(Properties.Resource.roofTagMsgLevel, level.BaseElevation, level.TopElevation, level.LevelHeight)
            : string.Format(Properties.Resource.roofTagMsgLevelDefault, level.BaseElevation, level.LevelHeight))}");

        // Each PromptDouble returns NaN on cancel, which ends the command without changes;
        // pressing Enter keeps the default shown in the prompt.
        double lower   = PromptDouble(ed,
            $"\n{string.Format(Properties.Resource.roofTagPrmLowerOffset, DEFAULT_LOWER_OFFSET)}", DEFAULT_LOWER_OFFSET);
        if (double.IsNaN(lower)) return;

        double maxH  = level.LevelHeight;
        double upper = PromptDouble(ed,
            $"\n{string.Format(Properties.Resource.roofTagPrmUpperOffset, maxH)}", maxH);
        if (double.IsNaN(upper)) return;
        // Rejects equal or inverted offsets, for example lower 3.0 and upper 3.0, before anything
        // is selected.
        if (upper <= lower)
        {
            ed.WriteMessage($"\n  {Properties.Resource.roofTagErrRidgeBelowEaves}");
            return;
        }

        double thickness = PromptDouble(ed,
            $"\n{string.Format(Properties.Resource.roofTagPrmThickness, DEFAULT_THICKNESS)}",
            DEFAULT_THICKNESS);
        if (double.IsNaN(thickness) || thickness <= 0)
        {
            ed.WriteMessage($"\n  {Properties.Resource.roofTagErrThickness}");
            return;
        }

        double slope = PromptDouble(ed,
            $"\n{string.Format(Properties.Resource.roofTagPrmSlope, DEFAULT_SLOPE)}",
            DEFAULT_SLOPE);
        // An invalid slope falls back to DEFAULT_SLOPE instead of aborting, whereas an invalid
        // thickness stops the command.
        if (double.IsNaN(slope) || slope <= 0) slope = DEFAULT_SLOPE;

        // Calcola angolo per display
        double degrees = Math.Atan(slope) * 180.0 / Math.PI;

        // degrees comes from atan(slope), so 0.36 gives about 19.8 degrees. The summary shows
        // absolute eave and ridge heights by adding both offsets to the level's base elevation.
        ed.WriteMessage($"\n  {string.Format(Properties.Resource.roofTagMsgSummary, level.BaseElevation + lower, level.BaseElevation + upper, thickness, slope, degrees)}");

        // ── Selezione polilinee ───────────────────────────────────────────────
        var filter = new SelectionFilter(new[]
        {
            new TypedValue((int)DxfCode.Operator,      "<OR"),
            new TypedValue((int)DxfCode.Start,         "LWPOLYLINE"),
            new TypedValue((int)DxfCode.Start,         "CIRCLE"),
            new TypedValue((int)DxfCode.Start,         "SPLINE"),
            new TypedValue((int)DxfCode.Operator,      "OR>"),
            new TypedValue((int)DxfCode.LayerName,     layer),
        });
        // The filter keeps only LWPOLYLINE, CIRCLE or SPLINE entities on the current layer.
        // Whether each one is closed is checked later, in ExecuteRoofTag.
        var psr = new PromptSelectionOptions
        {
            MessageForAdding = "\n" + Properties.Resource.roofTagPrmSelectPerimeters,
        };
        PromptSelectionResult selRes = ed.GetSelection(psr, filter);
        // A cancelled or empty selection ends the command before any transaction is opened.
        if (selRes.Status != PromptStatus.OK) return;

        var p = new RoofTagParams(lower, upper, thickness, slope);
        int tagged = ExecuteRoofTag(doc, p, selRes.Value.GetObjectIds());

        ed.WriteMessage($"\n\n  ✓ {string.Format(Properties.Resource.roofTagMsgTagged, tagged)}\n");
    }

    /// <summary>
    /// Writes a RoofModel built from p onto each closed target and returns how many were written.
    /// Open polylines and splines are skipped silently. An exception on one id is swallowed, so the
    /// remaining ids are still processed and committed.
    /// </summary>
    public static int ExecuteRoofTag(Document doc, RoofTagParams p, IEnumerable<ObjectId> targetIds)
    {
        int tagged = 0;
        var db = doc.Database;
        using (doc.LockDocument())
        using (var tr = db.TransactionManager.StartTransaction())
        {
            foreach (ObjectId id in targetIds)
            {
                try
                {
                    DBObject ent = tr.GetObject(id, OpenMode.ForRead);

                    // Circles are always taken as closed; polylines and splines count only when
                    // their Closed flag is set.
                    bool isClosed = (ent is Polyline pl && pl.Closed) ||
                                    (ent is Circle) ||
                                    (ent is Spline sp && sp.Closed);
                    if (!isClosed) continue;

                    var mod = new RoofModel
                    {
                        LowerOffset  = p.LowerOffset,
                        UpperOffset  = p.UpperOffset,
                        Thickness    = p.Thickness,
                        SlopeFactor  = p.SlopeFactor,
                        MaterialName = p.MaterialName,
                    };
                    // The model is saved through the open transaction, so it becomes permanent
                    // only with the Commit below.
                    RoofRepository.Save(tr, id, mod);
                    tagged++;
                }
                catch { }
            }
            tr.Commit();
        }

        return tagged;
    }

    // ═══════════════════════════════════════════════════════════════════════
    //  ROOF_LIST
    // ═══════════════════════════════════════════════════════════════════════

    [CommandMethod("ROOF_LIST")]
    public void RoofList() => ExecuteRoofList(Application.DocumentManager.MdiActiveDocument);

    /// <summary>
    /// Prints one row per tagged roof from RoofRepository.GetAll. The transaction is only read from
    /// and is aborted in both branches.
    /// </summary>
    public static void ExecuteRoofList(Document doc)
    {
        var db = doc.Database;
        var ed = doc.Editor;

        LevelManager.EnsureLoaded(db);

        ed.WriteMessage($"\n═══════════════════════════════════════════");
        ed.WriteMessage($"\n  ROOF_LIST — Tetti BIM");
        ed.WriteMessage($"\n═══════════════════════════════════════════");

        using (var tr = db.TransactionManager.StartTransaction())
        {
            var all = RoofRepository.GetAll(db, tr);

            if (all.Count == 0)
            {
                ed.WriteMessage("\n  Nessun tetto trovato. Usa ROOF_TAG.\n");
                tr.Abort();
                return;
            }

            ed.WriteMessage($"\n  {"Handle",8} {"Layer",-20} {"Gronda",7} {"Colmo",6} {"Sp",4} {"Slope",5} {"Ang°",5}");
            ed.WriteMessage($"\n  {"────────",8} {"────────────────────",-20} {"───────",7} {"──────",6} {"────",4} {"─────",5} {"─────",5}");

            // Each row shows the stored offsets, thickness, slope factor and slope angle, with the
            // handle identifying the tagged curve.
            foreach (var (id, mod, lay) in all)
            {
                LevelManager.Get(lay);

                ed.WriteMessage($"\n  [{id.Handle}] {lay,-20} {mod.LowerOffset,6:F2}m {mod.UpperOffset,5:F2}m" +
                                $" {mod.Thickness,3:F2} {mod.SlopeFactor,4:F2} {mod.SlopeDegrees,4:F1}°");
            }
            ed.WriteMessage($"\n\n  Totale: {all.Count} tetti\n");
            tr.Abort();
        }
    }

    // ═══════════════════════════════════════════════════════════════════════
    //  ROOF_3D
    // ═══════════════════════════════════════════════════════════════════════

    [CommandMethod("ROOF_3D")]
    public void Roof3D()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        var ed  = doc.Editor;

        // ExecuteRoof3D locks the document and commits its own transaction before this method goes
        // on.
        var (count, solids, solidsLayer) = ExecuteRoof3D(doc);
        ed.WriteMessage($"\n\n  ✓ ROOF_3D: {count} tetti, {solids} solidi" +
                        $" → {solidsLayer}");

        // Rigenera anche la pianta 2D
        if (count > 0)
        {
            // After a 3D run with at least one roof, the 2D plan is rebuilt as well, so both
            // outputs reflect the same roof data. ExecuteRoof2D opens its own transaction, after
            // ExecuteRoof3D has committed.
            var (_, entities2, layer2) = ExecuteRoof2D(doc);
            ed.WriteMessage($"\n  ✓ ROOF_2D: {entities2} entità → {layer2}\n");
            ed.Regen();

            // A timeline step is recorded only when at least one roof produced solids.
            TimelineManager.RecordStep(doc.Database, GetCurrentLayer(doc.Database),
                new TimelineStep { Command = "ROOF_3D" });
        }
    }

    /// <summary>
    /// Rebuilds solids for every tagged outline on the current layer and returns the counts
    /// together with the _R3D target layer name. A roof counts as processed only if it produced at
    /// least one face solid.
    /// </summary>
    public static (int RoofsProcessed, int SolidsCreated, string SolidsLayer) ExecuteRoof3D(Document doc)
    {
        var db = doc.Database;
        LevelManager.EnsureLoaded(db);

        int roofsProcessed = 0;
        int solidsCreated  = 0;

        string currentLayer = GetCurrentLayer(db);
        string solidsLayer  = BimLayerUtils.GetTargetLayer(currentLayer, "_R3D");

        using (doc.LockDocument())
        using (Transaction tr = db.TransactionManager.StartTransaction())
        {
            LevelData level = LevelManager.Get(currentLayer);
            // Model space is opened for write because old solids are purged and new ones appended
            // in this same transaction.
            var btr = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

            // Garantisce esistenza del layer target
            BimLayerUtils.EnsureTargetLayer(db, tr, currentLayer, "_R3D");

            // Rimuove vecchi solidi prima di ricrearli
            BimLayerUtils.PurgeSolidsOnLayer(btr, tr, solidsLayer);

            // The ids are copied before any entity is appended, so the loop over roofs never
            // enumerates model space while it grows. Ids erased by the purge are skipped in
            // CollectClosedCurves.
            var snapshot  = SnapshotBtr(btr);
            var roofsData = CollectClosedCurves(snapshot, tr, currentLayer);
            var outers    = roofsData.Where(e => e.Model != null).ToList();
            // Commit even when there are no roofs, so the layer creation and purge above are kept.
            if (outers.Count == 0)
            {
                tr.Commit();
                return (0, 0, solidsLayer);
            }

            // Each untagged closed curve becomes a hole of the smallest tagged outline that
            // contains its centroid.
            var holeMap = BuildHoleMap(roofsData, outers);

            foreach (var outer in outers)
            {
                // TryGetValue leaves holes null for an outline without holes, and
                // GenerateRoof3DForEntry accepts null.
                holeMap.TryGetValue(outer.Id, out var holes);
                int faces = GenerateRoof3DForEntry(outer, holes, level, solidsLayer, btr, tr);
                if (faces > 0)
                {
                    roofsProcessed++;
                    solidsCreated += faces;
                }
            }

            tr.Commit();
        }

        return (roofsProcessed, solidsCreated, solidsLayer);
    }

    /// <summary>
    /// Builds one slab solid per straight-skeleton face, adds the skeleton heights to the eave
    /// elevation, marks each solid with the roof's handle and subtracts every hole prism from every
    /// face. Returns the number of face solids. Returns 0 when the outline gives no polygon of at
    /// least 3 points or the skeleton has no faces.
    /// </summary>
    private static int GenerateRoof3DForEntry(
        RoofEntry roof,
        List<RoofEntry> holes,
        LevelData level,
        string targetLayer,
        BlockTableRecord btr,
        Transaction tr)
    {
        var poly = ExtractPolygon(roof.Crv);
        if (poly == null || poly.Count < 3) return 0;

        var skeleton = StraightSkeleton.Compute(poly, roof.Model.SlopeFactor);
        if (skeleton.Faces.Count == 0) return 0;

        // Example: base elevation 6.0 and lower offset 0.5 give zBase 6.5, so a skeleton vertex
        // with Z 1.2 is placed at 7.7.
        double zBase    = level.BaseElevation + roof.Model.LowerOffset;
        double thickness = roof.Model.Thickness;

        // Hexadecimal handle text stored in ROOF_SRC; ReadRoofSrcId parses it back in base 16.
        string eId = roof.Id.Handle.ToString();

        var faceSolids = new List<Solid3d>();

        foreach (var face in skeleton.Faces)
        {
            if (face.Vertices.Count < 3) continue;

            var pts3d = face.Vertices.Select(v => new Point3d(v.X, v.Y, zBase + v.Z)).ToList();
            var solid = ExtrudeFaceSolid(pts3d, thickness);
            if (solid == null) continue;

            solid.Layer = targetLayer;
            // The solid must be appended and added to the transaction before WriteRoofSrc, which
            // creates an extension dictionary and therefore needs an entity already in the
            // database.
            btr.AppendEntity(solid);
            tr.AddNewlyCreatedDBObject(solid, true);
            WriteRoofSrc(tr, solid.ObjectId, eId);
            faceSolids.Add(solid);
        }

        if (holes != null)
        {
            foreach (var hole in holes)
            {
                // One prism per hole, built from the hole curve at the same zBase and thickness as
                // the slab.
                var holeSolid = CreateHolePrism(hole.Crv, zBase, thickness);
                if (holeSolid == null) continue;

                foreach (var s in faceSolids)
                {
                    try
                    {
                        // Each face gets its own clone because a boolean operation consumes the
                        // solid passed to it; the original prism is disposed after all faces. A
                        // failed subtraction is ignored and leaves that face whole.
                        var clone = (Solid3d)holeSolid.Clone();
                        s.BooleanOperation(BooleanOperationType.BoolSubtract, clone);
                    }
                    catch { }
                }
                holeSolid.Dispose();
            }
        }

        // The count covers faces whether or not any hole subtraction succeeded.
        return faceSolids.Count;
    }

    // ═══════════════════════════════════════════════════════════════════════
    //  ROOF_2D
    // ═══════════════════════════════════════════════════════════════════════

    [CommandMethod("ROOF_2D")]
    public void Roof2D()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        var ed  = doc.Editor;

        // The view is regenerated only when at least one roof produced entities.
        var (count, entities, layer) = ExecuteRoof2D(doc);
        ed.WriteMessage($"\n\n  ✓ ROOF_2D: {count} tetti, {entities} entità" +
                        $" → {layer}\n");

        if (count > 0)
            doc.Editor.Regen();
    }

    /// <summary>
    /// Rebuilds the plan drawing for each tagged outline on the current layer, on the _R2D layer.
    /// Untagged curves are filtered out here, so holes do not appear in the 2D output.
    /// </summary>
    public static (int RoofsProcessed, int EntitiesCreated, string Layer) ExecuteRoof2D(Document doc)
    {
        var db = doc.Database;
        LevelManager.EnsureLoaded(db);

        int roofsProcessed  = 0;
        int entitiesCreated = 0;

        string currentLayer = GetCurrentLayer(db);

        using (doc.LockDocument())
        using (Transaction tr = db.TransactionManager.StartTransaction())
        {
            LevelData level = LevelManager.Get(currentLayer);
            var btr = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

            string targetLayer = BimLayerUtils.EnsureTargetLayer(db, tr, currentLayer, "_R2D");

            var snapshot  = SnapshotBtr(btr);
            var roofsData = CollectClosedCurves(snapshot, tr, currentLayer)
                            .Where(e => e.Model != null).ToList();
            // Commit keeps the target layer created above even when there is nothing to draw.
            if (roofsData.Count == 0)
            {
                tr.Commit();
                return (0, 0, targetLayer);
            }

            // Old output is purged for every roof before any generation starts. New entities carry
            // the same handles, so purging and drawing in one loop could remove output just
            // created for an earlier roof.
            foreach (var roof in roofsData)
            {
                BimLayerUtils.PurgeEntitiesBySrc(btr, tr, targetLayer, ROOF_SRC_KEY, roof.Id.Handle.ToString());
            }

            foreach (var roof in roofsData)
            {
                int created = GenerateRoof2DForEntry(roof, level, targetLayer, btr, tr);
                if (created > 0)
                {
                    roofsProcessed++;
                    entitiesCreated += created;
                }
            }

            tr.Commit();
        }

        // The layer name is derived again from the current layer here rather than taken from
        // targetLayer.
        return (roofsProcessed, entitiesCreated,
            BimLayerUtils.GetTargetLayer(currentLayer, "_R2D"));
    }

    /// <summary>
    /// Draws, at eave elevation, the eave outline, hip lines and dashed ridge lines. For each
    /// skeleton face it also adds a closed polyline with an ANSI31 hatch and a slope text. Returns
    /// how many entities it counted, and every counted entity carries the roof's ROOF_SRC handle.
    /// </summary>
    private static int GenerateRoof2DForEntry(
        RoofEntry roof,
        LevelData level,
        string targetLayer,
        BlockTableRecord btr,
        Transaction tr)
    {
        var poly = ExtractPolygon(roof.Crv);
        if (poly == null || poly.Count < 3) return 0;

        var skeleton = StraightSkeleton.Compute(poly, roof.Model.SlopeFactor);
        if (skeleton.Faces.Count == 0) return 0;

        // All 2D entities lie flat at this eave elevation; skeleton heights serve only to classify
        // edges and to pick hatch angles.
        double grondaZ = level.BaseElevation + roof.Model.LowerOffset;

        string roofHandle = roof.Id.Handle.ToString();
        int    created    = 0;

        // Scala hatch e altezza testo proporzionali all'ingombro del tetto
        double diag        = ComputeBoundingDiag(poly);
        // Example: a 12 × 9 outline has diagonal 15, giving hatch scale 0.5 and text height 0.375.
        // The floors of 0.05 and 0.1 apply only below diagonals of 1.5 and 4.
        double hatchScale  = Math.Max(diag / 30.0, 0.05);
        double textHeight  = Math.Max(diag / 40.0, 0.1);

        // ── 1. Perimetro di gronda (chiuso, clone della curva) ────────────────
        Polyline eavePl = BuildEavePolyline(roof.Crv, grondaZ);
        // Skipped when BuildEavePolyline could not sample the curve into 3 or more points.
        if (eavePl != null)
        {
            eavePl.Layer = targetLayer;
            btr.AppendEntity(eavePl);
            tr.AddNewlyCreatedDBObject(eavePl, true);
            WriteRoofSrc(tr, eavePl.ObjectId, roofHandle);
            created++;
        }

        // ── 2. Creste: bordi interni del skeleton (nessun bordo perimetrale) ──
        CollectSkeletonEdges(skeleton, out var hipEdges, out var ridgeEdges);

        // DASHED is loaded from acad.lin only when missing. A load failure is ignored, and ridge
        // lines then keep their default linetype.
        var ltt = (LinetypeTable)tr.GetObject(btr.Database.LinetypeTableId, OpenMode.ForRead);
        if (!ltt.Has("DASHED"))
        {
            try { btr.Database.LoadLineTypeFile("DASHED", "acad.lin"); }
            catch { }
            // The table is opened again after loading, so Has sees any newly added record.
            ltt = (LinetypeTable)tr.GetObject(btr.Database.LinetypeTableId, OpenMode.ForRead);
        }
        ObjectId dashedLtid = ltt.Has("DASHED") ? ltt["DASHED"] : ObjectId.Null;

        // Hips keep the default linetype and ridges get DASHED; this is the only visual difference
        // between the two lists.
        foreach (var (p1, p2) in hipEdges)
        {
            var ln = new Autodesk.AutoCAD.DatabaseServices.Line(
                new Point3d(p1.X, p1.Y, grondaZ),
                new Point3d(p2.X, p2.Y, grondaZ))
            { Layer = targetLayer };
            btr.AppendEntity(ln);
            tr.AddNewlyCreatedDBObject(ln, true);
            WriteRoofSrc(tr, ln.ObjectId, roofHandle);
            created++;
        }

        foreach (var (p1, p2) in ridgeEdges)
        {
            var ln = new Autodesk.AutoCAD.DatabaseServices.Line(
                new Point3d(p1.X, p1.Y, grondaZ),
                new Point3d(p2.X, p2.Y, grondaZ))
            { Layer = targetLayer };

            btr.AppendEntity(ln);
            tr.AddNewlyCreatedDBObject(ln, true);

            if (!dashedLtid.IsNull) ln.LinetypeId = dashedLtid;

            WriteRoofSrc(tr, ln.ObjectId, roofHandle);
            created++;
        }

        // ── 3. Hatch + testo pendenza per ogni faccia ─────────────────────────
        foreach (var face in skeleton.Faces)
        {
            // Faces with fewer than 3 vertices cannot form a closed boundary and get no polyline,
            // hatch or text.
            if (face.Vertices.Count < 3) continue;

            // Z is kept with each vertex because ComputeFaceHatchAngle looks for the edge whose
            // ends are at height zero.
            var verts2d = face.Vertices.Select(v => (v.X, v.Y, v.Z)).ToList();
            var pts2d   = verts2d.Select(v => new Point2d(v.Item1, v.Item2)).ToList();

            // Normale per angolo hatch (perpendicolare alla gronda)
            double hatchAngle = ComputeFaceHatchAngle(verts2d);

            // Centroide per posizione testo
            var centroid = CentroidFromPoints(pts2d);

            // Chiudi il PLine faccia
            var facePl = new Polyline();
            for (int i = 0; i < pts2d.Count; i++)
                facePl.AddVertexAt(i, pts2d[i], 0, 0, 0);
            facePl.Closed    = true;
            // The face polyline takes the eave elevation, like every other entity drawn here.
            facePl.Elevation = grondaZ;
            facePl.Layer     = targetLayer;
            // The face polyline is in the database before the hatch loop is set, because
            // AppendLoop takes the boundary by ObjectId.
            btr.AppendEntity(facePl);
            tr.AddNewlyCreatedDBObject(facePl, true);

            // Hatch
            var hatch = new Hatch();
            hatch.SetDatabaseDefaults();
            hatch.SetHatchPattern(HatchPatternType.PreDefined, "ANSI31");
            hatch.PatternAngle     = hatchAngle;
            hatch.PatternScale     = hatchScale;
            // Non-associative, so the hatch does not stay tied to the boundary polyline after it
            // is evaluated.
            hatch.Associative      = false;
            hatch.Layer            = targetLayer;
            btr.AppendEntity(hatch);
            tr.AddNewlyCreatedDBObject(hatch, true);

            // One entity per face is counted from the hatch or the polyline: the hatch when its
            // loop evaluates, otherwise the polyline. The text then adds one more.
            bool hatchOk = false;
            try
            {
                var outerIds = new ObjectIdCollection();
                outerIds.Add(facePl.ObjectId);
                hatch.AppendLoop(HatchLoopTypes.Outermost, outerIds);
                hatch.EvaluateHatch(true);
                WriteRoofSrc(tr, hatch.ObjectId, roofHandle);
                created++; hatchOk = true;
            }
            catch { }

            WriteRoofSrc(tr, facePl.ObjectId, roofHandle);
            if (!hatchOk)
                created++;

            // Testo pendenza
            var txt = new MText();
            txt.SetDatabaseDefaults();
            txt.Location      = new Point3d(centroid.X, centroid.Y, grondaZ);
            // SlopeDegrees with one decimal, centred on the face centroid computed above.
            txt.Contents      = $"{roof.Model.SlopeDegrees:F1}°";
            txt.TextHeight     = textHeight;
            txt.Layer          = targetLayer;
            txt.Attachment     = AttachmentPoint.MiddleCenter;
            btr.AppendEntity(txt);
            tr.AddNewlyCreatedDBObject(txt, true);
            WriteRoofSrc(tr, txt.ObjectId, roofHandle);
            created++;
        }

        return created;
    }

    // ═══════════════════════════════════════════════════════════════════════
    //  Helpers — Solido 3D
    // ═══════════════════════════════════════════════════════════════════════

    /// <summary>
    /// Estrude una faccia (poligono 3D) in verticale per produrre un Solid3d.
    /// </summary>
    private static Solid3d ExtrudeFaceSolid(List<Point3d> pts3d, double thickness)
    {
        // Fewer than 3 points cannot form a region, so no solid is made.
        if (pts3d.Count < 3) return null;

        // Determina normale della faccia
        var normal = Vector3d.ZAxis;
        // The normal comes from the first consecutive vertex triple whose cross product is not
        // near zero, so collinear leading vertices are skipped. If every triple is degenerate, the
        // Z axis is kept.
        for (int i = 0; i < pts3d.Count - 2; i++)
        {
            var v1 = pts3d[i + 1] - pts3d[i];
            var v2 = pts3d[i + 2] - pts3d[i];
            var cross = v1.CrossProduct(v2);
            if (cross.Length > 1e-8) { normal = cross.GetNormal(); break; }
        }
        // Flipped to point upward, so the local frame's Z lies on the upper side of the face.
        if (normal.Z < 0) normal = normal.Negate();

        // Costruisce orientation sistema di riferimento per il poligono 2D
        var pt0  = pts3d[0];
        // Local frame: origin at the first vertex, X along the first edge, or toward the third
        // vertex when the first edge has zero length, and Y completing the frame with the normal.
        var xDir = pts3d[1] - pts3d[0];
        if (xDir.Length < 1e-8) xDir = pts3d[2] - pts3d[0];
        var xDir3 = xDir.GetNormal();
        var yDir3 = normal.CrossProduct(xDir3).GetNormal();

        // fromWcs maps the face plane onto world XY, so each vertex gets a local Z near 0 and fits
        // a 2D polyline vertex; toWcs carries the resulting region back onto the sloped face.
        var fromWcs = Matrix3d.AlignCoordinateSystem(
            pt0, xDir3, yDir3, normal,
            Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis);
        var toWcs = fromWcs.Inverse();

        // Polyline 2D nel piano locale (Z=0)
        Polyline pl2d = null;
        Region   rgn  = null;
        Solid3d  solid = null;
        try
        {
            pl2d = new Polyline();
            for (int i = 0; i < pts3d.Count; i++)
            {
                var local = pts3d[i].TransformBy(fromWcs);
                pl2d.AddVertexAt(i, new Point2d(local.X, local.Y), 0, 0, 0);
            }
            pl2d.Closed = true;

            var curves = new DBObjectCollection { pl2d };
            // Only the first region is kept; any extra regions are disposed at once.
            var regions = Region.CreateFromCurves(curves);
            if (regions == null || regions.Count == 0) return null;
            rgn = (Region)regions[0];
            for (int i = 1; i < regions.Count; i++)
                ((Region)regions[i]).Dispose();

            rgn.TransformBy(toWcs);

            // Estrusione: base a Z_local=0, estrude verso -Z
            solid = new Solid3d();
            // The extrusion vector is in world coordinates because the region is already back on
            // the sloped face, so each face becomes a slab hanging vertically by thickness below
            // it.
            solid.CreateExtrudedSolid(rgn, new Vector3d(0, 0, -thickness), new SweepOptions());
            return solid;
        }
        catch { solid?.Dispose(); return null; }
        finally
        {
            // The temporary polyline and region never enter the database, so they are disposed
            // here on every path. The returned solid is appended by the caller.
            rgn?.Dispose();
            pl2d?.Dispose();
        }
    }

    /// <summary>
    /// Crea un prisma estruso per un foro solaio (sottrazione booleana).
    /// </summary>
    private static Solid3d CreateHolePrism(Curve holeCrv, double zBase, double thickness)
    {
        // Example for a hole curve at Z 0 with an upward normal: zBase 3.0 and thickness 0.3 give
        // bottomZ 1.7, which is 1.0 below the slab underside at 2.7. The height is 53.3, so the
        // prism reaches up to Z 55.0.
        try
        {
            // The hole curve is cloned so the displacement never moves the drawing's own curve.
            var tmpCrv = (Curve)holeCrv.Clone();
            double bottomZ = zBase - thickness - 1.0;
            double extrudeH = thickness + zBase + 50;
            // The shift is skipped when it is within tolerance of zero.
            if (Math.Abs(bottomZ) > TOLL)
                tmpCrv.TransformBy(Matrix3d.Displacement(new Vector3d(0, 0, bottomZ)));

            var curves  = new DBObjectCollection { tmpCrv };
            var regions = Region.CreateFromCurves(curves);
            if (regions == null || regions.Count == 0)
            { tmpCrv.Dispose(); return null; }

            var region = (Region)regions[0];
            for (int i = 1; i < regions.Count; i++)
                ((Region)regions[i]).Dispose();

            var solid = new Solid3d();
            // The height is measured along the region normal, with zero taper.
            solid.Extrude(region, extrudeH, 0.0);

            region.Dispose();
            tmpCrv.Dispose();
            return solid;
        }
        catch { return null; }
    }

    // ═══════════════════════════════════════════════════════════════════════
    //  Helpers — Creste 2D da skeleton
    // ═══════════════════════════════════════════════════════════════════════

    /// <summary>
    /// Estrae i bordi interni (condivisi da almeno due facce) dal risultato del straight skeleton.
    /// hipEdges = bordi con almeno un estremo a quota zero (displuvi).
    /// ridgeEdges = bordi con entrambi gli estremi in quota (colmi).
    /// </summary>
    private static void CollectSkeletonEdges(
        StraightSkeleton.SkeletonResult skeleton,
        out List<(Point2d, Point2d)> hipEdges,
        out List<(Point2d, Point2d)> ridgeEdges)
    {
        hipEdges   = new List<(Point2d, Point2d)>();
        ridgeEdges = new List<(Point2d, Point2d)>();

        // Conta quante facce condividono ogni coppia di vertici (quantized)
        var edgeCount = new Dictionary<string, (double x1, double y1, double z1,
                                                 double x2, double y2, double z2, int count)>(StringComparer.Ordinal);

        // Each face edge is keyed by its two rounded endpoints in sorted order, so one edge walked
        // in opposite directions by two neighbouring faces lands on one key. The first occurrence
        // keeps its coordinates and heights; later ones only raise the count.
        foreach (var face in skeleton.Faces)
        {
            var verts = face.Vertices;
            int n = verts.Count;
            for (int i = 0; i < n; i++)
            {
                var v1 = verts[i];
                var v2 = verts[(i + 1) % n];
                string k1 = PtKey2D(v1.X, v1.Y);
                string k2 = PtKey2D(v2.X, v2.Y);
                string key = string.CompareOrdinal(k1, k2) <= 0 ? k1 + "|" + k2 : k2 + "|" + k1;

                if (edgeCount.TryGetValue(key, out var e))
                    edgeCount[key] = (e.x1, e.y1, e.z1, e.x2, e.y2, e.z2, e.count + 1);
                else
                    edgeCount[key] = (v1.X, v1.Y, v1.Z, v2.X, v2.Y, v2.Z, 1);
            }
        }

        // Bordi interni = condivisi da >=2 facce
        // Discrimina hip (un estremo a quota zero) vs ridge (entrambi gli estremi in quota)
        foreach (var e in edgeCount.Values)
        {
            // A count of 1 means the edge belongs to one face only, which makes it an outline
            // edge; the eave polyline already covers it.
            if (e.count < 2) continue;

            bool z1Zero = Math.Abs(e.z1) < TOLL;
            bool z2Zero = Math.Abs(e.z2) < TOLL;

            var p1 = new Point2d(e.x1, e.y1);
            var p2 = new Point2d(e.x2, e.y2);

            // Example: an edge from an outline corner at height 0 to an inner node at 1.5 is a
            // hip, while an edge between two inner nodes at 1.5 is a ridge.
            if (!z1Zero && !z2Zero)
                ridgeEdges.Add((p1, p2));  // Cresta di colmo
            else
                hipEdges.Add((p1, p2));     // Displuvio
        }
    }

    /// <summary>
    /// Quantises coordinates to steps of TOLL, 1 mm. For example, x 2.3456 becomes 2346, so nearby
    /// points usually share a key.
    /// </summary>
    private static string PtKey2D(double x, double y)
    {
        long xk = (long)Math.Round(x / TOLL);
        long yk = (long)Math.Round(y / TOLL);
        return $"{xk}_{yk}";
    }

    /// <summary>
    /// Costruisce una Polyline chiusa di gronda allineata alla curva.
    /// I vertici di una Polyline senza bulge vengono copiati 1:1, le altre curve vengono campionate.
    /// </summary>
    private static Polyline BuildEavePolyline(Curve crv, double baseZ)
    {
        // Straight polylines keep their exact vertices. Every other curve becomes SAMPLE_COUNT
        // sampled points, so circles and arcs appear as 64-sided polygons.
        List<Point2d> pts;

        // Polyline senza bulge: copia diretta dei vertici
        if (crv is Polyline pl && !HasBulge(pl))
        {
            int n = pl.NumberOfVertices;
            pts = new List<Point2d>(n);
            for (int i = 0; i < n; i++)
                pts.Add(pl.GetPoint2dAt(i));
        }
        else
        {
            // Curva chiusa, arco o polyline con bulge: campiona
            pts = SampleClosedCurve(crv);
            if (pts == null || pts.Count < 3) return null;
        }

        var eavePl = new Polyline();
        for (int i = 0; i < pts.Count; i++)
            eavePl.AddVertexAt(i, pts[i], 0, 0, 0);
        eavePl.Closed    = true;
        // Elevation sets Z for the whole polyline, placing it at eave height.
        eavePl.Elevation = baseZ;
        return eavePl;
    }

    /// <summary>
    /// Returns the angle of the first edge with both ends at height zero, the eave edge, plus 90
    /// degrees, in radians. Example: an eave from (0,0) to (10,0) gives atan2(0,10) = 0, so the
    /// result is π/2. A face without such an edge gets π/4.
    /// </summary>
    private static double ComputeFaceHatchAngle(IReadOnlyList<(double x, double y, double z)> verts)
    {
        int n = verts.Count;
        for (int i = 0; i < n; i++)
        {
            var v1 = verts[i]; var v2 = verts[(i + 1) % n];
            if (Math.Abs(v1.z) < TOLL && Math.Abs(v2.z) < TOLL)
            {
                double dx = v2.x - v1.x;
                double ang = Math.Atan2(v2.y - v1.y, dx);
                return ang + Math.PI / 2; // perpendicolare alla gronda
            }
        }
        return Math.PI / 4; // default 45°
    }

    /// <summary>
    /// Diagonal of the axis-aligned bounding box; an empty list returns 1.
    /// </summary>
    private static double ComputeBoundingDiag(List<(double x, double y)> pts)
    {
        if (pts.Count == 0) return 1;
        double minX = pts.Min(p => p.x), maxX = pts.Max(p => p.x);
        double minY = pts.Min(p => p.y), maxY = pts.Max(p => p.y);
        double dx = maxX - minX, dy = maxY - minY;
        return Math.Sqrt(dx * dx + dy * dy);
    }

    // ═══════════════════════════════════════════════════════════════════════
    //  Helpers — Database / RoofModel
    // ═══════════════════════════════════════════════════════════════════════

    // ── XData srcHandle ───────────────────────────────────────────────────

    private static void WriteRoofSrc(Transaction tr, ObjectId entId, string srcHandle)
    {
        // Stores srcHandle as one text value, type code 1, in an Xrecord under ROOF_SRC in the
        // entity's extension dictionary. An existing value is replaced, so each entity carries at
        // most one source handle. The entity must already be in the database.
        var ent = (Entity)tr.GetObject(entId, OpenMode.ForWrite);
        if (ent.ExtensionDictionary.IsNull) ent.CreateExtensionDictionary();

        var extDict = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForWrite);
        if (extDict.Contains(ROOF_SRC_KEY))
        {
            var xr = (Xrecord)tr.GetObject(extDict.GetAt(ROOF_SRC_KEY), OpenMode.ForWrite);
            xr.Data = new ResultBuffer(new TypedValue(1, srcHandle));
            return;
        }

        var newXr = new Xrecord
        {
            Data = new ResultBuffer(new TypedValue(1, srcHandle)),
        };
        extDict.SetAt(ROOF_SRC_KEY, newXr);
        tr.AddNewlyCreatedDBObject(newXr, true);
    }

    private static ObjectId ReadRoofSrcId(Transaction tr, Database db, ObjectId entId)
    {
        // Reverses WriteRoofSrc by parsing the stored text as a hexadecimal handle and resolving
        // it in db. A missing dictionary, key or value, or an unparsable or unknown handle, yields
        // ObjectId.Null.
        try
        {
            var ent = (Entity)tr.GetObject(entId, OpenMode.ForRead);
            if (ent.ExtensionDictionary.IsNull) return ObjectId.Null;

            var extDict = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
            if (!extDict.Contains(ROOF_SRC_KEY)) return ObjectId.Null;

            var xr = (Xrecord)tr.GetObject(extDict.GetAt(ROOF_SRC_KEY), OpenMode.ForRead);
            if (xr.Data == null) return ObjectId.Null;

            var vals = xr.Data.AsArray();
            if (vals.Length < 1 || vals[0].Value is not string hex) return ObjectId.Null;

            // Example: the text "2A3F" becomes handle value 10815.
            long handleVal = Convert.ToInt64(hex, 16);
            return db.TryGetObjectId(new Handle(handleVal), out var id) ? id : ObjectId.Null;
        }
        catch { return ObjectId.Null; }
    }

    // ── Snapshot e raccolta curve chiuse (BIM + utente/DXF) ─────────────────

    private static List<ObjectId> SnapshotBtr(BlockTableRecord btr)
    {
        // Copies the model-space ids into a list so callers can append entities while iterating
        // over the copy.
        var ids = new List<ObjectId>();
        foreach (ObjectId id in btr)
            ids.Add(id);
        return ids;
    }

    private static List<RoofEntry> CollectClosedCurves(
        List<ObjectId> snapshot,
        Transaction tr,
        string layerName)
    {
        // Returns, from the snapshot, every entity on layerName (compared case-insensitively) that
        // BimLayerUtils.AsClosedCurve accepts, with its roof model or null, its area and its
        // centroid. Erased ids and entities that throw while being read are skipped.
        var result = new List<RoofEntry>();
        foreach (ObjectId id in snapshot)
        {
            if (id.IsErased) continue;
            try
            {
                var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                if (ent == null) continue;

                if (!ent.Layer.Equals(layerName, StringComparison.OrdinalIgnoreCase))
                    continue;

                var crv = BimLayerUtils.AsClosedCurve(ent);
                if (crv == null) continue;

                result.Add(new RoofEntry
                {
                    Id       = id,
                    Crv      = crv,
                    Model    = RoofRepository.Load(tr, id),
                    Area     = GetArea(crv),
                    Centroid = GetCentroid(crv),
                });
            }
            catch { }
        }
        return result;
    }

    private static Dictionary<ObjectId, List<RoofEntry>> BuildHoleMap(
        List<RoofEntry> all, List<RoofEntry> outers)
    {
        // For each untagged curve, picks the smallest tagged outline that is strictly larger than
        // it and contains its centroid. Example: a hole of area 4 whose centroid lies in outlines
        // of area 100 and 50 goes to the one of area 50. Untagged curves with no container are
        // dropped.
        var map = new Dictionary<ObjectId, List<RoofEntry>>();
        foreach (var e in all)
        {
            if (e.Model != null) continue;

            RoofEntry best = null;
            double bestArea = double.MaxValue;
            foreach (var outer in outers)
            {
                // Outers not smaller than the best found so far are skipped, which keeps the
                // search on the smallest container.
                if (outer.Area <= e.Area || outer.Area >= bestArea) continue;
                if (IsPointInside(outer.Crv, e.Centroid))
                {
                    best = outer;
                    bestArea = outer.Area;
                }
            }
            if (best != null)
            {
                if (!map.TryGetValue(best.Id, out var holes))
                    map[best.Id] = holes = new List<RoofEntry>();
                holes.Add(e);
            }
        }
        return map;
    }

    /// <summary>Perimetri esterni con fori annidati.</summary>
    internal static List<(ObjectId outerId, Curve outerCrv, List<(ObjectId id, Curve crv)> holes)> GetRoofsWithHoles(
        List<ObjectId> snapshot,
        Transaction tr,
        string layerName)
    {
        // Same outline-to-hole pairing as ExecuteRoof3D, flattened to ids and curves. The curves
        // were opened through tr, so callers should use them while tr is still open.
        var result = new List<(ObjectId, Curve, List<(ObjectId, Curve)>)>();
        var all    = CollectClosedCurves(snapshot, tr, layerName);
        var outers = all.Where(e => e.Model != null).ToList();
        var holeMap = BuildHoleMap(all, outers);

        foreach (var outer in outers)
        {
            var holeList = new List<(ObjectId, Curve)>();
            if (holeMap.TryGetValue(outer.Id, out var holes))
            {
                foreach (var h in holes)
                    holeList.Add((h.Id, h.Crv));
            }
            result.Add((outer.Id, outer.Crv, holeList));
        }
        return result;
    }

    private static void EnsureLinetype(Database db, Transaction tr, string name)
    {
        // A failed load from acad.lin is ignored, so callers must still check the table before
        // using the name.
        var ltt = (LinetypeTable)tr.GetObject(db.LinetypeTableId, OpenMode.ForRead);
        if (ltt.Has(name)) return;
        try { db.LoadLineTypeFile(name, "acad.lin"); } catch { }
    }

    // Estrae punti 2D da Polyline senza bulge (vertici diretti) o da curva generica (campionamento)
    private static List<(double x, double y)> ExtractPolygon(Curve crv)
    {
        // Straight polylines with at least 3 vertices return their own vertices. A polyline with
        // fewer than 3 vertices is rejected before any sampling. Bulged polylines, circles and
        // splines are sampled.
        if (crv is Polyline pl)
        {
            if (pl.NumberOfVertices < 3) return null;
            bool hasBulge = false;
            for (int i = 0; i < pl.NumberOfVertices; i++)
                if (Math.Abs(pl.GetBulgeAt(i)) > 1e-6) { hasBulge = true; break; }
            if (!hasBulge)
            {
                var res = new List<(double, double)>(pl.NumberOfVertices);
                for (int i = 0; i < pl.NumberOfVertices; i++)
                { var p = pl.GetPoint2dAt(i); res.Add((p.X, p.Y)); }
                return res;
            }
        }
        var sampled = SampleClosedCurve(crv);
        if (sampled == null || sampled.Count < 3) return null;
        return sampled.Select(p => (p.X, p.Y)).ToList();
    }

    // Campiona punti lungo una curva chiusa (Circle, Spline, Polyline con bulge)
    private static List<Point2d> SampleClosedCurve(Curve crv)
    {
        // Takes SAMPLE_COUNT points at equal parameter steps from StartParam, leaving out EndParam
        // because on a closed curve it repeats the start. For a circle with parameters 0 to 2π the
        // step is 2π/64. Even steps in parameter need not be even in length along a spline.
        try
        {
            double sp = crv.StartParam;
            double ep = crv.EndParam;
            double range = ep - sp;
            // A zero parameter range returns null, and so does any exception during sampling.
            if (range < 1e-10) return null;
            var pts = new List<Point2d>(SAMPLE_COUNT);
            for (int i = 0; i < SAMPLE_COUNT; i++)
            {
                double param = sp + range * i / SAMPLE_COUNT;
                Point3d pt3 = crv.GetPointAtParameter(param);
                pts.Add(new Point2d(pt3.X, pt3.Y));
            }
            return pts;
        }
        catch { return null; }
    }

    /// <summary>
    /// Circles use the exact formula and straight polylines the shoelace sum. Other curves use the
    /// sampled polygon, an approximation of curved edges. Returns 0 when sampling fails.
    /// </summary>
    private static double GetArea(Curve crv)
    {
        if (crv is Circle circ)
            return Math.PI * circ.Radius * circ.Radius;

        if (crv is Polyline pl && !HasBulge(pl))
            return Math.Abs(SignedArea(pl));

        var sampled = SampleClosedCurve(crv);
        if (sampled == null) return 0;
        return Math.Abs(SignedAreaFromPoints(sampled));
    }

    /// <summary>
    /// Falls back to the origin when sampling fails, so BuildHoleMap then tests (0,0) for
    /// containment.
    /// </summary>
    private static Point2d GetCentroid(Curve crv)
    {
        if (crv is Circle circ)
            return new Point2d(circ.Center.X, circ.Center.Y);

        if (crv is Polyline pl && !HasBulge(pl))
            return PolylineCentroid(pl);

        var sampled = SampleClosedCurve(crv);
        if (sampled == null) return Point2d.Origin;
        return CentroidFromPoints(sampled);
    }

    /// <summary>
    /// Circles compare squared distance with squared radius, so a point on the circle counts as
    /// inside. Polygons use the even-odd crossing test.
    /// </summary>
    private static bool IsPointInside(Curve crv, Point2d pt)
    {
        if (crv is Circle circ)
        {
            double d = (pt.X - circ.Center.X) * (pt.X - circ.Center.X) +
                       (pt.Y - circ.Center.Y) * (pt.Y - circ.Center.Y);
            return d <= circ.Radius * circ.Radius;
        }
        if (crv is Polyline pl && !HasBulge(pl))
            return Raycast(pl, pt);

        var sampled = SampleClosedCurve(crv);
        return sampled != null && PointInPts(sampled, pt);
    }

    // ── Helpers geometria ────────────────────────────────────────────────────

    private static bool HasBulge(Polyline pl)
    {
        // Any bulge above 1e-6 in magnitude marks the polyline as curved.
        for (int i = 0; i < pl.NumberOfVertices; i++)
            if (Math.Abs(pl.GetBulgeAt(i)) > 1e-6) return true;
        return false;
    }

    private static double SignedArea(Polyline pl)
    {
        // Shoelace formula, positive for counter-clockwise vertices. Example: the square
        // (0,0),(2,0),(2,2),(0,2) sums to 8, giving area 4.
        int n = pl.NumberOfVertices;
        double a = 0;
        for (int i = 0; i < n; i++)
        {
            var p1 = pl.GetPoint2dAt(i);
            var p2 = pl.GetPoint2dAt((i + 1) % n);
            a += p1.X * p2.Y - p2.X * p1.Y;
        }
        return a / 2;
    }

    private static double SignedAreaFromPoints(List<Point2d> pts)
    {
        // Same shoelace sum, over a point list.
        int n = pts.Count;
        double a = 0;
        for (int i = 0; i < n; i++)
        {
            var p1 = pts[i];
            var p2 = pts[(i + 1) % n];
            a += p1.X * p2.Y - p2.X * p1.Y;
        }
        return a / 2;
    }

    private static Point2d PolylineCentroid(Polyline pl)
    {
        // Area-weighted polygon centroid: sums (xi + xi+1) times each cross term and divides by
        // 6A. For the 2×2 square above this gives (24/24, 24/24) = (1,1). A near-zero area falls
        // back to the vertex average.
        int n = pl.NumberOfVertices;
        double signedArea = SignedArea(pl);
        if (Math.Abs(signedArea) < 1e-10)
        {
            double sx = 0, sy = 0;
            for (int i = 0; i < n; i++) { var p = pl.GetPoint2dAt(i); sx += p.X; sy += p.Y; }
            return new Point2d(sx / n, sy / n);
        }
        double cx = 0, cy = 0;
        for (int i = 0; i < n; i++)
        {
            var p1 = pl.GetPoint2dAt(i);
            var p2 = pl.GetPoint2dAt((i + 1) % n);
            double cross = p1.X * p2.Y - p2.X * p1.Y;
            cx += (p1.X + p2.X) * cross;
            cy += (p1.Y + p2.Y) * cross;
        }
        double denom = 1.0 / (6 * signedArea);
        return new Point2d(cx * denom, cy * denom);
    }

    private static Point2d CentroidFromPoints(List<Point2d> pts)
    {
        // Same formula over a point list. Used for sampled curves and for skeleton faces, where it
        // places the slope text.
        int    n    = pts.Count;
        double area = SignedAreaFromPoints(pts);
        if (Math.Abs(area) < 1e-10)
        {
            double sx = 0, sy = 0;
            foreach (var p in pts) { sx += p.X; sy += p.Y; }
            return new Point2d(sx / n, sy / n);
        }
        double cx = 0, cy = 0;
        for (int i = 0; i < n; i++)
        {
            var p1   = pts[i];
            var p2   = pts[(i + 1) % n];
            double cross = p1.X * p2.Y - p2.X * p1.Y;
            cx += (p1.X + p2.X) * cross;
            cy += (p1.Y + p2.Y) * cross;
        }
        double denom = 1.0 / (6 * area);
        return new Point2d(cx * denom, cy * denom);
    }

    private static bool Raycast(Polyline pl, Point2d pt)
    {
        // Even-odd rule with a horizontal ray to the right: each edge that straddles pt.Y and
        // crosses to the right of pt flips the result. An edge with equal Y at both ends never
        // passes the straddle test, so the division never uses a zero pj.Y - pi.Y.
        int    n = pl.NumberOfVertices;
        bool   inside = false;
        int    j = n - 1;
        for (int i = 0; i < n; i++)
        {
            var pi = pl.GetPoint2dAt(i);
            var pj = pl.GetPoint2dAt(j);
            if (((pi.Y > pt.Y) != (pj.Y > pt.Y)) &&
                (pt.X < (pj.X - pi.X) * (pt.Y - pi.Y) / (pj.Y - pi.Y) + pi.X))
                inside = !inside;
            j = i;
        }
        return inside;
    }

    private static bool PointInPts(List<Point2d> pts, Point2d pt)
    {
        // Same even-odd crossing test, over a point list.
        int n = pts.Count;
        bool inside = false;
        int j = n - 1;
        for (int i = 0; i < n; i++)
        {
            var pi = pts[i];
            var pj = pts[j];
            if (((pi.Y > pt.Y) != (pj.Y > pt.Y)) &&
                (pt.X < (pj.X - pi.X) * (pt.Y - pi.Y) / (pj.Y - pi.Y) + pi.X))
                inside = !inside;
            j = i;
        }
        return inside;
    }

    // ═══════════════════════════════════════════════════════════════════════
    //  ROOF_EDIT
    // ═══════════════════════════════════════════════════════════════════════

    [CommandMethod("ROOF_EDIT")]
    public void RoofEdit() => ExecuteRoofEdit(Application.DocumentManager.MdiActiveDocument);

    /// <summary>
    /// Lets the user pick a tagged curve or a generated solid and prompts for new offsets,
    /// thickness and slope, defaulting to the current values. It then saves the model and rebuilds
    /// only that roof's 2D and 3D output, on layers derived from the curve's own layer.
    /// </summary>
    public static void ExecuteRoofEdit(Document doc)
    {
        var db  = doc.Database;
        var ed  = doc.Editor;

        LevelManager.EnsureLoaded(db);

        // ── Pick entità ──
        var peo = new PromptEntityOptions("\nSeleziona tetto (curva 2D BIM o solido 3D): ");
        peo.SetRejectMessage("\n  LWPOLYLINE chiusa, CIRCLE, SPLINE chiusa o SOLID3D.");
        // Passing true accepts only these exact classes, not classes derived from them.
        peo.AddAllowedClass(typeof(Polyline),  true);
        peo.AddAllowedClass(typeof(Circle),    true);
        peo.AddAllowedClass(typeof(Spline),    true);
        peo.AddAllowedClass(typeof(Solid3d),   true);
        peo.AllowNone = false;

        var per = ed.GetEntity(peo);
        if (per.Status != PromptStatus.OK) return;

        ObjectId pickedId;
        RoofModel model;
        string   layerName;
        using (var tr = db.TransactionManager.StartTransaction())
        {
            // Se ha selezionato un Solid3d, risali alla curva 2D via ROOF_SRC
            if (tr.GetObject(per.ObjectId, OpenMode.ForRead) is Solid3d solid)
            {
                // A solid is mapped back to its source curve through ROOF_SRC. A solid without
                // ROOF_SRC, or whose source is erased, stops the command.
                pickedId = ReadRoofSrcId(tr, db, solid.ObjectId);
                if (pickedId.IsNull || pickedId.IsErased)
                {
                    ed.WriteMessage($"\n  Solido senza ROOF_SRC.\n  Seleziona la curva 2D oppure rigenera con ROOF_3D.");
                    tr.Abort();
                    return;
                }
            }
            else
            {
                pickedId = per.ObjectId;
            }
            // A directly picked curve and a resolved source alike must carry a roof model.
            model = RoofRepository.Load(tr, pickedId);
            if (model == null)
            {
                ed.WriteMessage("\n  Entità senza tag BIM_TETTO. Usa ROOF_TAG prima.");
                tr.Abort();
                return;
            }
            // The curve's own layer, not the current layer, decides the level and the output
            // layers for the rebuild.
            layerName = ((Entity)tr.GetObject(pickedId, OpenMode.ForRead)).Layer;
            tr.Commit();
        }

        LevelManager.Get(layerName);

        ed.WriteMessage($"\n  Tetto [{pickedId.Handle}] — layer \"{layerName}\"");
        ed.WriteMessage($"\n  Gronda={model.LowerOffset:F2}m  Colmo={model.UpperOffset:F2}m" +
                        $"  Sp={model.Thickness:F2}m  Slope={model.SlopeFactor:F2} ({model.SlopeDegrees:F1}°)  Mat={model.MaterialName}");

        // ── Prompt parametri ─────────────────────────────────────────────────
        double newLower = PromptDouble(ed, $"\nOffset gronda dal Base [{model.LowerOffset:F2}]", model.LowerOffset);
        if (double.IsNaN(newLower)) return;

        double newUpper = PromptDouble(ed, $"\nOffset colmo dal Base [{model.UpperOffset:F2}]", model.UpperOffset);
        if (double.IsNaN(newUpper)) return;
        // As in ROOF_TAG, equal or inverted offsets abort before anything is written.
        if (newUpper <= newLower) { ed.WriteMessage($"\n  Errore: colmo <= gronda."); return; }

        double newThick = PromptDouble(ed, $"\nSpessore solaio [{model.Thickness:F2}]", model.Thickness);
        if (double.IsNaN(newThick) || newThick <= 0) { ed.WriteMessage($"\n  Spessore non valido."); return; }

        double newSlope = PromptDouble(ed, $"\nFattore pendenza [{model.SlopeFactor:F2}]", model.SlopeFactor);
        // As in ROOF_TAG, an invalid slope keeps the existing value rather than aborting.
        if (double.IsNaN(newSlope) || newSlope <= 0) newSlope = model.SlopeFactor;

        // The model is changed in memory only; Save in the transaction below writes it.
        model.LowerOffset = newLower;
        model.UpperOffset = newUpper;
        model.Thickness   = newThick;
        model.SlopeFactor = newSlope;

        string pId        = pickedId.Handle.ToString();
        string solidLayer = BimLayerUtils.GetTargetLayer(layerName, "_R3D");
        string annoLayer  = BimLayerUtils.GetTargetLayer(layerName, "_R2D");

        using (doc.LockDocument())
        using (var tr = db.TransactionManager.StartTransaction())
        {
            RoofRepository.Save(tr, pickedId, model);

            var btr = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

            BimLayerUtils.EnsureTargetLayer(db, tr, layerName, "_R3D");
            BimLayerUtils.EnsureTargetLayer(db, tr, layerName, "_R2D");

            // Both purges receive this roof's handle and run before regeneration, so the new
            // output, which carries the same handle, is not removed.
            BimLayerUtils.PurgeSolidsWithSrc(btr, tr, solidLayer, ROOF_SRC_KEY, pId);
            BimLayerUtils.PurgeEntitiesBySrc(btr, tr, annoLayer, ROOF_SRC_KEY, pId);

            // Leggi la curva aggiornata dal DB
            var refreshedCrv = tr.GetObject(pickedId, OpenMode.ForRead) as Curve;
            if (refreshedCrv == null)
            {
                ed.WriteMessage($"\n  Curva sorgente non trovata.");
                tr.Abort();
                return;
            }

            var level = LevelManager.Get(layerName);
            var roofEntry = new RoofEntry
            {
                Id       = pickedId,
                Crv      = refreshedCrv,
                Model    = model,
                Area     = GetArea(refreshedCrv),
                Centroid = GetCentroid(refreshedCrv),
            };

            // Holes are found again among the current closed curves on the curve's layer, as in
            // ExecuteRoof3D.
            var editCurves = CollectClosedCurves(SnapshotBtr(btr), tr, layerName);
            var editHoleMap = BuildHoleMap(editCurves, editCurves.Where(e => e.Model != null).ToList());
            editHoleMap.TryGetValue(pickedId, out var editHoles);

            // The returned counts are ignored, so the success message prints even when no face was
            // generated.
            GenerateRoof3DForEntry(roofEntry, editHoles, level, solidLayer, btr, tr);
            GenerateRoof2DForEntry(roofEntry, level, annoLayer, btr, tr);

            tr.Commit();
        }

        ed.WriteMessage($"\n\n  ✓ ROOF_EDIT: Gronda={model.LowerOffset:F2}m" +
                        $"  Colmo={model.UpperOffset:F2}m  Sp={model.Thickness:F2}m" +
                        $"  Slope={model.SlopeFactor:F2} ({model.SlopeDegrees:F1}°)");
        ed.WriteMessage($"\n  2D → {annoLayer}   3D → {solidLayer}\n");
        doc.Editor.Regen();
    }

    // ═══════════════════════════════════════════════════════════════════════
    //  Utility comuni
    // ═══════════════════════════════════════════════════════════════════════

    public static double PromptDouble(Editor ed, string msg, double def)
    {
        // Negative values, zero and an empty reply are allowed, so callers apply their own range
        // checks. With UseDefaultValue set, Enter yields def.
        var opts = new PromptDoubleOptions(msg)
        {
            AllowNegative = true,
            AllowZero     = true,
            AllowNone     = true,
            DefaultValue  = def,
            UseDefaultValue = true,
        };
        var res = ed.GetDouble(opts);
        // Only OK and None are accepted. Cancel or any other status yields NaN, which each caller
        // treats as abort or fallback.
        if (res.Status != PromptStatus.OK && res.Status != PromptStatus.None)
            return double.NaN;
        return res.Value;
    }

    private static string GetCurrentLayer(Database db)
    {
        // Reads the name of the current layer (Clayer) in a short transaction of its own.
        using var tr = db.TransactionManager.StartTransaction();
        string name = ((LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead)).Name;
        tr.Commit();
        return name;
    }
}
