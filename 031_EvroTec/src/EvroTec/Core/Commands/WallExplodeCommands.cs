/*
 * Converts selected BIM walls into flat closed outlines with their openings cut out, written per
 * source layer into model space. The selection is filtered to entities with wall BIM data and
 * grouped by layer. For each wall a closed footprint polyline is built, either from stored
 * arbitrary profile vertices or by offsetting the spine curve, and window and opening boundaries
 * that cross a cut plane are cloned as voids. Each layer's footprints are united as Regions, the
 * voids are subtracted, and the result is exploded into leaf curves and chained back into closed
 * polylines on a layer named after the source with a suffix. All of this runs under a document
 * lock in one transaction that is committed only at the end, and the diagnostic command repeats
 * the run without writing and prints a trace table.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Styles;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTec.Core.Commands
{
    /// <summary>
    /// Holds two editor commands and the static pipeline they share; the class keeps no instance
    /// state, so each command only builds a parameter object and passes the selected ids to
    /// ExecuteWallExplode.
    /// </summary>
    public class WallExplodeCommands
    {
        /// <summary>
        /// Added to a wall's BaseHeight to get the height at which openings are tested, in the same
        /// units as the opening heights; with base height 0 the cut plane is 1.2, so a window with
        /// sill 0.9 and height 1.2 (top 2.1) is subtracted, while one with sill 1.5 is not.
        /// </summary>
        private const double CUT_PLANE_OFFSET = 1.2;
        /// <summary>
        /// Appended to the source layer name to name the output layer, for example WALLS becomes
        /// WALLS_EXPLODED; the dry-run message reports the same derived name.
        /// </summary>
        private const string SUFFIX_EXPLODED = "_EXPLODED";
        private const string LOG_TAG = "WALL_EXPLODE";
        private const string DIAG_TAG = "[DIAG]";

        // Helpers to assure consistent naming
        private static string PfxGeneric()
            => $"\n  {LOG_TAG}: ";
        /// <summary>
        /// Per-wall prefix carrying the entity handle, so a message in the command history can be
        /// traced back to one wall; like the other prefixes it starts with a newline so messages
        /// never run together.
        /// </summary>
        private static string PfxWall(ObjectId wallId)
            => $"\n  {LOG_TAG} [{wallId.Handle}]: ";
        /// <summary>
        /// Per-layer prefix whose layer wording comes from a localized format string.
        /// </summary>
        private static string PfxLayer(string layer)
            => $"\n  {LOG_TAG} {string.Format(Properties.Resource.wallExplodeTagLayer, layer)} ";

        #region Commands

        /// <summary>
        /// Writing run with a parameter object left at its defaults; cancelling the selection
        /// returns before any lock or transaction is taken.
        /// </summary>
        [CommandMethod("WALL_EXPLODE")]
        public void WallExplode()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;

            // Selezione Wall
            var pso = new PromptSelectionOptions
            {
                MessageForAdding = $"\n{Properties.Resource.wallExplodePrmSelectWalls}"
            };

            // Any entity type can be picked here; non-wall entities are filtered and counted later
            // inside ExecuteWallExplode.
            var psr = ed.GetSelection(pso);
            if (psr.Status != PromptStatus.OK)
                return;

            // Esecuzione logica
            var p = new WallExplodeParams();
            // GetObjectIds hands over the raw selection, so the same pipeline can be fed from
            // other callers with their own id lists.
            ExecuteWallExplode(doc, p, psr.Value.GetObjectIds());
        }

        /// <summary>
        /// Diagnostic run: DryRun builds and unites everything but disposes the result without
        /// adding it to the drawing, and Verbose adds per-wall area messages and the final trace
        /// table.
        /// </summary>
        [CommandMethod("WALL_EXPLODE_DIAG")]
        public void WallExplodeDiag()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;

            // Selezione Wall
            var pso = new PromptSelectionOptions
            {
                MessageForAdding = $"\n{DIAG_TAG} {Properties.Resource.wallExplodePrmSelectWallsDiag}"
            };

            var psr = ed.GetSelection(pso);
            if (psr.Status != PromptStatus.OK)
                return;

            // Esecuzione logica
            var p = new WallExplodeParams() { DryRun = true, Verbose = true };
            ExecuteWallExplode(doc, p, psr.Value.GetObjectIds());
        }
        #endregion

        #region EXECUTE LOGIC

        /// <summary>
        /// Logica di WALL_EXPLODE, richiamabile anche da altri comandi.
        /// </summary>
        public static void ExecuteWallExplode(Document doc, WallExplodeParams p, IEnumerable<ObjectId> selection)
        {
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Lock del documento per evitare che comandi automatici (undo, regen, salvataggi) interferiscano
            // mentre stiamo facendo operazioni geometriche complesse come Explode e BooleanOperation.
            using (doc.LockDocument())
            {
                // Transazione per applicare le modifiche in modo atomico
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // Model space is opened for write up front because the rebuilt loops are
                    // appended there later; the output always goes to model space, whatever space
                    // the walls came from.
                    BlockTableRecord modelSpace = (BlockTableRecord)tr.GetObject(
                        SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                    // 1. Filtro Input: solo entità con dati BIM di wall.
                    var wallsByLayer = new Dictionary<string, List<ObjectId>>(StringComparer.OrdinalIgnoreCase);
                    // Counts entities dropped for lacking wall BIM data, so they can be reported
                    // in one message after the loop instead of once each.
                    int nonWallSkipped = 0;

                    // Layer keys compare case-insensitively, so "Walls" and "WALLS" form one group
                    // and thus one output layer; null or erased ids are dropped without a message
                    // or a count.
                    foreach (ObjectId id in selection)
                    {
                        if (id.IsNull || id.IsErased) continue;
                        if (!WallRepository.HasBimData(id, tr)) { nonWallSkipped++; continue; }

                        // The entity is opened only to read its layer name for grouping.
                        Entity ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
                        if (!wallsByLayer.TryGetValue(ent.Layer, out var list))
                            wallsByLayer[ent.Layer] = list = new List<ObjectId>();
                        list.Add(id);
                    }

                    if (nonWallSkipped > 0)
                        ed.WriteMessage($"{PfxGeneric()}{string.Format(Properties.Resource.wallExplodeMsgNonWallSkipped, nonWallSkipped)}");

                    // 2. Runtime & Diagnostica base
                    int totalLoopsAdded = 0;
                    // Collects traces from every layer in processing order, for the table printed
                    // at the end when Verbose is set.
                    var traces = new List<WallExplodeTrace>();

                    // 3. Loop di elaborazione divise per Layer di origine
                    foreach (var group in wallsByLayer)
                    {
                        string currentSourceLayer = group.Key;
                        List<ObjectId> groupIds = group.Value;

                        // Accumulatori geometrici scoped per layer
                        var footprints = new List<(ObjectId wallId, Curve footprint)>();
                        var voids = new List<Curve>();
                        // The per-layer trace list is handed to the union step, so region status
                        // can be set on the walls of this layer only.
                        var groupTraces = new List<WallExplodeTrace>();

                        foreach (ObjectId wallId in groupIds)
                        {
                            // The trace is created before any guard, so every wall reaching this
                            // loop gets a row in the diagnostic table, with FootprintStatus giving
                            // the skip reason when a guard fails.
                            var trace = new WallExplodeTrace { WallId = wallId };
                            groupTraces.Add(trace);
                            traces.Add(trace);

                            // --- PRE-FLIGHT GUARDS ---
                            // 1. Spine leggibile e non corrotta
                            Curve spine = tr.GetObject(wallId, OpenMode.ForRead) as Curve;
                            // The wall entity itself serves as the spine curve; both the cast to
                            // Curve and the BIM model load must succeed, or the wall is skipped.
                            var model = WallRepository.Load(tr, wallId);
                            if (spine == null || model == null)
                            {
                                trace.FootprintStatus = $"SKIP: {Properties.Resource.wallExplodeSkipUnreadable}";
                                ed.WriteMessage($"{PfxWall(wallId)}{trace.FootprintStatus}");
                                continue;
                            }
                            // Spline spines are skipped with a message rather than passed to the
                            // footprint builder, which gives a bulge only to arc offsets and joins
                            // the trimmed ends of any other curve with straight edges.
                            if (spine is Spline) // Supporto futuro o fail-fast
                            {
                                trace.FootprintStatus = $"SKIP: {Properties.Resource.wallExplodeSkipSplineUnsupported}";
                                ed.WriteMessage($"{PfxWall(wallId)}{trace.FootprintStatus}");
                                continue;
                            }

                            // The style is looked up by the model's style name; its thickness
                            // drives both the offsets and the sliver threshold below.
                            WallStyle style = StyleManager.Get(model.Style.StyleName);
                            if (style == null)
                            {
                                trace.FootprintStatus = $"SKIP: {string.Format(Properties.Resource.wallExplodeSkipStyleNotFound, model.Style.StyleName)}";
                                ed.WriteMessage($"{PfxWall(wallId)}{trace.FootprintStatus}");
                                continue;
                            }

                            // --- 1. ESTRAZIONE FOOTPRINT (Abstraction Layer) ---
                            Polyline footprint;
                            string err;
                            // A null footprint comes with a localized reason in err, which becomes
                            // the trace status.
                            footprint = BuildWallFootprint(spine, model, style, out err);
                            if (footprint == null)
                            {
                                trace.FootprintStatus = $"SKIP: {err}";
                                ed.WriteMessage($"{PfxWall(wallId)}{trace.FootprintStatus}");
                                continue;
                            }

                            // The area is recorded before the sliver check, so even a suspicious
                            // footprint shows its area in the diagnostic table.
                            trace.FootprintArea = footprint.Area;
                            trace.FootprintStatus = "OK";

                            // Early Warning: sliver check rapido via Area
                            double minSliverThreshold = style.Thickness * 0.01; // 1% dello spessore
                            // The threshold is 1% of the thickness compared against an area; a
                            // thickness of 0.3 gives 0.003 square units. A footprint below it is
                            // only warned about and still takes part in the union.
                            if (footprint.Area < minSliverThreshold)
                            {
                                ed.WriteMessage($"{PfxWall(wallId)}{string.Format(Properties.Resource.wallExplodeWarnSuspiciousArea, footprint.Area)}");
                            }
                            else if (p.Verbose)
                            {
                                ed.WriteMessage($"{PfxWall(wallId)}{string.Format(Properties.Resource.wallExplodeMsgFootprintOk, footprint.Area)}");
                            }

                            // The footprint polyline stays owned by this method until it is
                            // disposed after the union; the cut plane below comes from the wall's
                            // own base height, so walls on different bases test openings at
                            // different heights.
                            footprints.Add((wallId, footprint));

                            // --- 2. VOID COLLECTION ---
                            double cutPlaneZ = model.Params.BaseHeight + CUT_PLANE_OFFSET;

                            // Estrae aperture attraverso il catalogo effettivo degli stili.
                            CollectOpeningVoids(wallId, cutPlaneZ, tr, voids, ed);
                        }

                        // Guard: se l'intero layer non ha footprint validi, saltiamo senza creare il layer di destinazione
                        if (footprints.Count == 0)
                        {
                            // The void curves are clones owned here, so they must be released even
                            // when the layer is skipped; no target layer is created in that case.
                            foreach (var v in voids) v.Dispose();
                            continue;
                        }

                        // Boolean Union
                        List<Polyline> unioned = UnionAndSubtractResilient(footprints, voids, groupTraces, currentSourceLayer, ed);

                        // Pulizia memoria
                        foreach (var fp in footprints) fp.footprint.Dispose();
                        // Footprints and voids can be released once the union returns, because
                        // regions are built from exploded copies of them and the returned loops
                        // are new polylines.
                        foreach (var v in voids) v.Dispose();

                        // In a dry run the loop count and the would-be target layer are reported,
                        // and the loops are disposed because they are never handed to the
                        // database.
                        if (p.DryRun)
                        {
                            ed.WriteMessage($"\n  {LOG_TAG} {string.Format(Properties.Resource.wallExplodeMsgDryRun, currentSourceLayer, unioned.Count, currentSourceLayer + SUFFIX_EXPLODED)}");
                            foreach (var u in unioned) u.Dispose();
                            continue;
                        }

                        // Scrittura dei loop sul layer di destinazione
                        if (unioned.Count > 0)
                        {
                            // Creazione layer a partire dal layer sorgente, con suffisso
                            string corruptWriteLayer = BimLayerUtils.EnsureTargetLayer(db, tr, currentSourceLayer, SUFFIX_EXPLODED);

                            // The target layer is created or reused from the source layer plus the
                            // suffix, only when at least one loop exists.
                            foreach (Polyline loop in unioned)
                            {
                                // SetDatabaseDefaults must come before the layer and color
                                // assignments, since it applies the drawing's current defaults and
                                // would overwrite them if called later.
                                loop.SetDatabaseDefaults();
                                loop.Layer = corruptWriteLayer;
                                loop.ColorIndex = 256; // ByLayer

                                // AppendEntity followed by AddNewlyCreatedDBObject hands ownership
                                // of the polyline to the database and the transaction, so it must
                                // not be disposed here.
                                modelSpace.AppendEntity(loop);
                                tr.AddNewlyCreatedDBObject(loop, true);

                                totalLoopsAdded++;
                            }
                        }
                    }

                    // 6. Output Diagnostico
                    if (p.Verbose)
                        PrintDiagTable(ed, traces);

                    // One commit covers every layer; an exception escaping before this line
                    // disposes the transaction uncommitted, which aborts it and leaves the drawing
                    // unchanged.
                    tr.Commit();
                    // The reported total counts only loops actually appended, so it stays 0 in a
                    // dry run.
                    ed.WriteMessage($"\n\n  ✓ {LOG_TAG} {string.Format(Properties.Resource.wallExplodeMsgDone, totalLoopsAdded)}");
                }
            }
            // Forza redraw cosmetico
            doc.Editor.Regen();
        }
        #endregion

        #region HELPERS METHODS

        /// <summary>
        /// Prints one row per trace: the handle, the footprint status, the area to three decimals
        /// or a not-available text when no footprint was built, the region status, and whether the
        /// wall entered the union.
        /// </summary>
        private static void PrintDiagTable(Editor ed, List<WallExplodeTrace> traces)
        {
            ed.WriteMessage("\n\n  ── WALL_EXPLODE_DIAG ──────────────────────────────");
            foreach (var t in traces)
            {
                ed.WriteMessage($"\n  {string.Format(Properties.Resource.wallExplodeDiagRow,
                    t.WallId.Handle,
                    t.FootprintStatus,
                    t.FootprintArea.HasValue ? t.FootprintArea.Value.ToString("F3") : Properties.Resource.wallExplodeTxtNotAvailable,
                    t.RegionStatus,
                    t.IncludedInUnion ? Properties.Resource.wallExplodeDiagYes : Properties.Resource.wallExplodeDiagNo)}");
            }
            ed.WriteMessage("\n  ───────────────────────────────────────────────────");
        }

        /// <summary>
        /// Costruisce il footprint 2D chiuso del wall (barrel closed).
        /// </summary>
        private static Polyline BuildWallFootprint(Curve spine, WallModel model, WallStyle style, out string skipReason)
        {
            // Null means no skip; callers read skipReason only when the returned polyline is null.
            skipReason = null;

            // 1. SNAPSHOT ARBITRARIO
            if (model.State.IsArbitrary)
            {
                var arbGeo = model.ArbitraryGeo;
                // Each side needs at least two vertices, so the closed outline has at least four
                // corners.
                if (arbGeo == null || arbGeo.LeftProfileVertices.Count < 2 || arbGeo.RightProfileVertices.Count < 2)
                {
                    skipReason = Properties.Resource.wallExplodeSkipArbitraryGeoMissing;
                    return null;
                }
                // Stored snapshots bypass the style offsets and the trimming parameters
                // completely.
                return BuildClosedFromVertexLists(arbGeo.LeftProfileVertices, arbGeo.RightProfileVertices);
            }

            // 2. FALLBACK A CATALOGO: Sfrutta ComputeOffsets della libreria EvroTec
            BimGeomUtils.ComputeOffsets(style.Thickness, model.Params.JustificationOffset, out double offsetA, out double offsetB);

            // With a flipped normal the two offsets are adjusted by reference before the curves
            // are built, so the sides are computed from the adjusted values.
            if (model.Params.FlipNormal)
            {
                BimGeomUtils.FlipOffsets(ref offsetA, ref offsetB);
            }

            using Curve lineA = GetOffsetCurveOrClone(spine, offsetA);
            using Curve lineB = GetOffsetCurveOrClone(spine, offsetB);

            // Both offset curves are disposed when the method returns through their using
            // declarations; only the polyline built from points sampled on them survives.
            if (lineA == null || lineB == null)
            {
                skipReason = Properties.Resource.wallExplodeSkipOffsetFailed;
                return null;
            }

            // Gestione Trimming TopologyState (Trimmed)
            double axisStart = model.Topology.VisualStartParam ?? spine.StartParam;
            // Null visual parameters mean the wall is not trimmed and the spine's full parameter
            // range is used.
            double axisEnd = model.Topology.VisualEndParam ?? spine.EndParam;

            // Mappatura dei parametri della spina sulle curve di offset
            double startA = MapParam(spine, lineA, axisStart);
            // Each end is mapped separately onto each offset curve, because offset curves do not
            // share the spine's parameterization in general.
            double endA = MapParam(spine, lineA, axisEnd);
            double startB = MapParam(spine, lineB, axisStart);
            double endB = MapParam(spine, lineB, axisEnd);

            // Definizione Vertici
            Point3d p0 = lineA.GetPointAtParameter(startA);
            // The corners run along side A from start to end, across the end cap, back along side
            // B from end to start, and across the start cap; a straight spine from (0,0) to (10,0)
            // with offsets 0.15 and -0.15 gives the corners of a 10 by 0.3 rectangle, area 3.
            Point3d p1 = lineA.GetPointAtParameter(endA);
            Point3d p2 = lineB.GetPointAtParameter(endB);
            Point3d p3 = lineB.GetPointAtParameter(startB);

            // Assemblaggio Barrel (4 vertici)
            var fp = new Polyline(4);
            fp.AddVertexAt(0, new Point2d(p0.X, p0.Y), 0.0, 0.0, 0.0);
            fp.AddVertexAt(1, new Point2d(p1.X, p1.Y), 0.0, 0.0, 0.0);
            fp.AddVertexAt(2, new Point2d(p2.X, p2.Y), 0.0, 0.0, 0.0);
            fp.AddVertexAt(3, new Point2d(p3.X, p3.Y), 0.0, 0.0, 0.0);
            // Closing adds the start-cap edge from p3 back to p0 without repeating p0 as a vertex.
            fp.Closed = true;

            // GESTIONE ARCHI E CURVATURE: Se la wall segue un baseline curvo
            if (lineA is Arc)
            {
                double sweep = endA - startA;
                // For an Arc the parameter is the angle in radians, so endA minus startA is the
                // swept angle, and the bulge of segment p0 to p1 is tan(sweep/4); a quarter-circle
                // sweep of π/2 gives tan(π/8), about 0.414.
                fp.SetBulgeAt(0, Math.Tan(sweep / 4.0));
            }
            if (lineB is Arc)
            {
                // Side B is walked from its end back to its start, so the difference is taken the
                // other way round and the resulting negative bulge turns the arc in the walking
                // direction.
                double sweep = startB - endB;
                // Arco al vertice 2 (P2) che abbraccia P3 -> Bulge zero al vertice 3
                fp.SetBulgeAt(2, Math.Tan(sweep / 4.0));
            }

            return fp;
        }

        /// <summary>
        /// Mappa il parametro della spina [axisParam] nel parametro corrispondente sulla curva [offset] parallela.
        /// Usa la proiezione del punto della spina sulla curva di offset.
        /// </summary>
        private static double MapParam(Curve axis, Curve offset, double axisParam)
        {
            // Forza clamp per evitare out of bounds
            axisParam = Math.Clamp(axisParam, axis.StartParam, axis.EndParam);
            // The clamp above keeps the spine lookup inside the curve's range, since trimming
            // parameters can lie outside it.
            Point3d ptOnAxis = axis.GetPointAtParameter(axisParam);

            // Trova la proiezione perpendicolare
            Point3d ptOnOffset = offset.GetClosestPointTo(ptOnAxis, extend: false);

            try
            {
                // With extend false the closest point lies on the offset curve itself; if its
                // parameter still cannot be read, the start parameter is used, which puts that
                // corner at the offset curve's start.
                return offset.GetParameterAtPoint(ptOnOffset);
            }
            catch
            {
                return offset.StartParam;
            }
        }

        /// <summary>
        /// Costruisce un profilo barrel chiuso usando direttamente liste arbitrarie di coordinate 3D.
        /// </summary>
        private static Polyline BuildClosedFromVertexLists(List<Point3d> left, List<Point3d> right)
        {
            // Every vertex of both lists is used, so the outline has left.Count plus right.Count
            // corners, all with zero bulge.
            var pl = new Polyline(left.Count + right.Count);
            int idx = 0;

            // The left side keeps its stored order; only X and Y are kept, so any Z values are
            // dropped.
            foreach (var pt in left)
            {
                pl.AddVertexAt(idx++, new Point2d(pt.X, pt.Y), 0.0, 0.0, 0.0);
            }

            // La lista destra va invertita per chiudere correttamente il contorno
            for (int i = right.Count - 1; i >= 0; i--)
            {
                var pt = right[i];
                pl.AddVertexAt(idx++, new Point2d(pt.X, pt.Y), 0.0, 0.0, 0.0);
            }

            // Closing joins the last right-side point back to the first left-side point, forming
            // the start cap.
            pl.Closed = true;
            return pl;
        }

        /// <summary>
        /// Esegue l'offset della curva, oppure la clona se la distanza è zero per evitare eccezioni API interne.
        /// </summary>
        private static Curve GetOffsetCurveOrClone(Curve source, double dist)
        {
            // With a distance under 1e-6 the spine itself is that side, for example when the
            // justification puts one face on the spine; the clone is a new object the caller must
            // dispose.
            if (Math.Abs(dist) < 1e-6)
            {
                return (Curve)source.Clone();
            }

            try
            {
                // An offset can split into several curves; only the first is kept and the rest are
                // disposed, and a thrown exception is turned into null so the wall is skipped with
                // the offset-failed reason.
                var res = source.GetOffsetCurves(dist);
                if (res == null || res.Count == 0) return null;

                Curve curve = (Curve)res[0];
                for (int i = 1; i < res.Count; i++)
                    res[i].Dispose(); // Pulizia parti multiple generate dall'offset

                return curve;
            }
            catch
            {
                return null;
            }
        }

        // Helper dispatcher
        private static void CollectOpeningVoids(ObjectId wallId, double cutPlaneZ, Transaction tr,
            List<Curve> voidsOut, Editor ed)
        {
            // The handle string is the key that links windows and openings to their host wall in
            // the repositories.
            string wallHandle = wallId.Handle.ToString();

            // Finestre (Attraverso il repository multi-stile)
            var windows = WindowRepository.GetWindowsForWall(wallHandle);
            foreach (var entry in windows)
            {
                // Windows take sill and height from their effective style; a window whose style
                // cannot be resolved is ignored without a message.
                var effectiveStyle = WindowEffectiveStyleResolver.GetEffective(entry.Model);
                if (effectiveStyle == null) continue;

                double sillHeight = effectiveStyle.SillHeight;
                double height = effectiveStyle.Height;

                // Openings outside the cut plane add nothing, so a high window is not cut out of
                // the outline.
                if (!IntersectsCutPlane(sillHeight, height, cutPlaneZ)) continue;

                // Cast rigoroso a Polyline (niente fallback a Spline crudi)
                Polyline boundaryPl = tr.GetObject(entry.Id, OpenMode.ForRead) as Polyline;
                // Only polyline carriers become voids; any other entity type produces a warning
                // naming both handles and is not subtracted.
                if (boundaryPl != null)
                {
                    // The clone is independent of the object opened for read, and the caller owns
                    // and disposes it.
                    voidsOut.Add((Curve)boundaryPl.Clone());
                }
                else
                {
                    ed.WriteMessage($"{PfxGeneric()}{string.Format(Properties.Resource.wallExplodeWarnInvalidCarrierWindow, entry.Id.Handle, wallHandle)}");
                }
            }

            // Aperture non-finestra (Attraverso il repository multi-stile)
            var openings = OpeningBlockRepository.GetOpeningsForWall(wallHandle);
            foreach (var entry in openings)
            {
                // Non-window openings read sill and height straight from their model, with no
                // style resolution step.
                var model = entry.Model;
                double sillHeight = model.SillHeight;
                double height = model.Height;

                if (!IntersectsCutPlane(sillHeight, height, cutPlaneZ)) continue;

                Polyline boundaryPl = tr.GetObject(entry.Id, OpenMode.ForRead) as Polyline;
                if (boundaryPl != null)
                {
                    voidsOut.Add((Curve)boundaryPl.Clone());
                }
                else
                {
                    ed.WriteMessage($"{PfxGeneric()}{string.Format(Properties.Resource.wallExplodeWarnInvalidCarrierOpening, entry.Id.Handle, wallHandle)}");
                }
            }
        }

        /// <summary>
        /// Both bounds are inclusive: sill 0.9 and height 0.3 give a top of 1.2, so a cut plane at
        /// exactly 1.2 still counts as crossing.
        /// </summary>
        private static bool IntersectsCutPlane(double sillHeight, double height, double cutPlaneZ)
        {
            double topHeight = sillHeight + height;
            return (cutPlaneZ >= sillHeight) && (cutPlaneZ <= topHeight);
        }

        /// <summary>
        /// Unites the footprints one at a time and subtracts each void; every boolean step runs on
        /// a clone, so a failing wall or opening is left out with a warning while the result built
        /// so far stays usable.
        /// </summary>
        private static List<Polyline> UnionAndSubtractResilient(
            List<(ObjectId wallId, Curve footprint)> footprints,
            List<Curve> voids,
            List<WallExplodeTrace> traces,
            string sourceLayer,
            Editor ed)
        {
            // Mapping rapido ObjectId → Trace per update dello status corretto in caso di skip
            var traceLookup = traces.ToDictionary(t => t.WallId);

            // Union loop indipendenti 
            Region merged = null;
            foreach (var (wallId, footprint) in footprints)
            {
                // A wall without a trace is still united; only its status updates are skipped.
                var trace = traceLookup.TryGetValue(wallId, out var t) ? t : null;

                Region reg;
                try
                {
                    // The cast holds for footprints because BuildWallFootprint only returns
                    // Polyline.
                    reg = CreateRegionFromClosedCurve((Polyline)footprint);
                }
                catch (global::System.Exception ex)
                {
                    if (trace != null) trace.RegionStatus = $"FAIL: {ex.Message}";
                    ed.WriteMessage($"{PfxWall(wallId)}{string.Format(Properties.Resource.wallExplodeWarnRegionThrew, ex.Message)}");
                    continue;
                }

                if (reg == null)
                {
                    if (trace != null) trace.RegionStatus = $"FAIL: {Properties.Resource.wallExplodeFailNoRegion}";
                    ed.WriteMessage($"{PfxWall(wallId)}{Properties.Resource.wallExplodeWarnNoRegion}");
                    continue;
                }

                // The first usable region starts the union as it is, without any boolean
                // operation.
                if (merged == null)
                {
                    merged = reg;
                    if (trace != null)
                    {
                        trace.RegionStatus = "OK";
                        trace.IncludedInUnion = true;
                    }
                }
                else
                {
                    // Working on a clone lets merged stay intact if BoolUnite throws; on success
                    // the old merged is disposed and replaced by the clone.
                    Region tmp = (Region)merged.Clone();
                    try
                    {
                        tmp.BooleanOperation(BooleanOperationType.BoolUnite, reg);
                        merged.Dispose();
                        merged = tmp;
                        if (trace != null)
                        {
                            trace.RegionStatus = "OK";
                            trace.IncludedInUnion = true;
                        }
                    }
                    catch (global::System.Exception ex)
                    {
                        if (trace != null) trace.RegionStatus = $"FAIL: BoolUnite — {ex.Message}";
                        ed.WriteMessage($"{PfxWall(wallId)}{string.Format(Properties.Resource.wallExplodeWarnUnionFailed, ex.Message)}");
                        // Se unite fallisce, si rilasciano tmp e reg; 'merged' resta valida
                        if (!tmp.IsDisposed) tmp.Dispose();
                        if (!reg.IsDisposed) reg.Dispose();
                    }
                }
            }

            // When every footprint failed, the layer yields no loops and therefore no target
            // layer.
            if (merged == null)
            {
                ed.WriteMessage($"{PfxLayer(sourceLayer)}{Properties.Resource.wallExplodeWarnNoValidRegion}");
                return new List<Polyline>();
            }

            // Subtract voids
            foreach (Curve voidCurve in voids)
            {
                Region voidReg;
                try
                {
                    // The cast holds for voids because CollectOpeningVoids only adds Polyline
                    // clones.
                    voidReg = CreateRegionFromClosedCurve((Polyline)voidCurve);
                }
                catch (global::System.Exception ex)
                {
                    ed.WriteMessage($"{PfxLayer(sourceLayer)}{string.Format(Properties.Resource.wallExplodeWarnOpeningRegionFailed, ex.Message)}");
                    continue;
                }

                if (voidReg == null)
                {
                    ed.WriteMessage($"{PfxLayer(sourceLayer)}{Properties.Resource.wallExplodeWarnOpeningNoRegion}");
                    continue;
                }

                // A subtraction that throws leaves that opening uncut, but the outline built so
                // far is kept.
                Region tmp = (Region)merged.Clone();
                try
                {
                    tmp.BooleanOperation(BooleanOperationType.BoolSubtract, voidReg);
                    merged.Dispose();
                    merged = tmp;
                }
                catch (global::System.Exception ex)
                {
                    ed.WriteMessage($"{PfxLayer(sourceLayer)}{string.Format(Properties.Resource.wallExplodeWarnSubtractFailed, ex.Message)}");
                    if (!tmp.IsDisposed) tmp.Dispose();
                    if (!voidReg.IsDisposed) voidReg.Dispose();
                }
            }

            // Extraction con esplosione ricorsiva guarded
            try
            {
                // On success the extraction disposes merged itself; an exception there yields an
                // empty list for this layer.
                return ExtractLoopsAsPolylines(merged, sourceLayer, ed);
            }
            catch (global::System.Exception ex)
            {
                ed.WriteMessage($"{PfxLayer(sourceLayer)}{string.Format(Properties.Resource.wallExplodeWarnLoopExtractFailed, ex.Message)}");
                return new List<Polyline>();
            }
        }

        /// <summary>
        /// Crea una Region da una Polyline chiusa.
        /// Esplode la polilinea e costruisce la Region dai segmenti ottenuti.
        /// </summary>
        private static Region CreateRegionFromClosedCurve(Polyline pl)
        {
            // The polyline is broken into separate lines and arcs, because regions are built from
            // a collection of curves.
            var exploded = new DBObjectCollection();
            pl.Explode(exploded);

            var curves = new DBObjectCollection();
            foreach (DBObject dbo in exploded) curves.Add(dbo);

            Region region = null;
            try
            {
                // Only the first region created is kept and any others are disposed, so a contour
                // that produces several regions keeps just one of them.
                DBObjectCollection regions = Region.CreateFromCurves(curves);
                if (regions.Count > 0)
                {
                    region = (Region)regions[0];
                    for (int i = 1; i < regions.Count; i++)
                        regions[i].Dispose();
                }
            }
            finally
            {
                // The exploded segments are disposed in any case; the region does not depend on
                // them once it is created.
                foreach (DBObject dbo in exploded) dbo.Dispose();
            }
            return region;
        }

        /// <summary>
        /// Esplosione esaustiva delle Region in curve atomiche.
        /// </summary>
        private static List<Polyline> ExtractLoopsAsPolylines(Region unioned, string sourceLayer, Editor ed)
        {
            var loops = new List<Polyline>();

            ed.WriteMessage($"{PfxLayer(sourceLayer)}{string.Format(Properties.Resource.wallExplodeMsgLoopExtraction, unioned.Area)}");

            // 2. Esplosione Ricorsiva Bilanciata (BFS con maxDepth)
            var leaves = ExplodeToLeafCurves(unioned, ed, sourceLayer, maxDepth: 6);
            // Reports how many atomic curves the exploded region produced, before they are
            // chained.
            ed.WriteMessage($"{PfxLayer(sourceLayer)}{string.Format(Properties.Resource.wallExplodeMsgLeafSegments, leaves.Count)}");

            // 3. Chaining dei segmenti atomici rimanenti
            var pool = new List<Curve>(leaves);
            // Counts loops rebuilt so far and is shown in the warning when chaining stops.
            int cycle = 0;
            while (pool.Count > 0)
            {
                int poolBefore = pool.Count;
                // Each call removes its seed and every segment it consumes from the pool, so the
                // pool shrinks after each returned loop.
                Polyline loop = ChainOneClosedLoopFromPool(pool, 1e-6);
                if (loop == null)
                {
                    // Impossibile chiudere il resto della pool
                    ed.WriteMessage($"{PfxLayer(sourceLayer)}{string.Format(Properties.Resource.wallExplodeWarnChainNotClosed, cycle, pool.Count)}");
                    break;
                }
                loops.Add(loop);
                cycle++;
                // Extra guard that stops the loop if a call left the pool size unchanged.
                if (pool.Count >= poolBefore)
                {
                    // Failsafe anti-deadlock
                    ed.WriteMessage($"{PfxLayer(sourceLayer)}{Properties.Resource.wallExplodeWarnPoolNotReduced}");
                    break;
                }
            }

            ed.WriteMessage($"{PfxLayer(sourceLayer)}{string.Format(Properties.Resource.wallExplodeMsgLoopsRebuilt, loops.Count)}");

            // The region is disposed here, so callers must not use it after this call.
            unioned.Dispose();
            return loops;
        }

        // Esplosione ricorsiva guarded contro complessità mostruose
        private static List<Curve> ExplodeToLeafCurves(Region root, Editor ed, string sourceLayer, int maxDepth = 6)
        {
            // Explodes breadth-first starting from a clone, so the caller's region is left
            // untouched; curves are collected as leaves, and anything else is exploded again one
            // level deeper.
            var leaves = new List<Curve>();
            var queue = new Queue<(Entity ent, int depth)>();
            queue.Enqueue(((Entity)root.Clone(), 0));

            while (queue.Count > 0)
            {
                var (ent, depth) = queue.Dequeue();

                if (ent is Curve c)
                {
                    leaves.Add(c);
                    continue;
                }

                // A non-curve entity still found at maxDepth (6 by default) is discarded with a
                // warning, so its geometry is missing from the leaves.
                if (depth >= maxDepth)
                {
                    ed.WriteMessage($"{PfxLayer(sourceLayer)}{string.Format(Properties.Resource.wallExplodeWarnMaxDepth, maxDepth, ent.GetType().Name)}");
                    ent.Dispose();
                    continue;
                }

                var res = new DBObjectCollection();
                // The parent is disposed right after exploding, and its children go to the back of
                // the queue one level deeper.
                ent.Explode(res);
                ent.Dispose();
                foreach (DBObject child in res)
                    queue.Enqueue(((Entity)child, depth + 1));
            }
            return leaves;
        }

        // Concatenazione greedy dei segmenti della pool in un loop chiuso
        private static Polyline ChainOneClosedLoopFromPool(List<Curve> pool, double tol = 1e-6)
        {
            if (pool.Count == 0) return null;

            var pts = new List<(Point2d pt, double bulge)>();
            // The first curve in the pool seeds the loop and is removed, so a failed chain still
            // consumes it.
            Curve seed = pool[0];
            pool.RemoveAt(0);

            Point3d start = seed.StartPoint;
            Point3d end = seed.EndPoint;

            // The first vertex is the seed's start, with the seed's own bulge for the segment
            // leaving it.
            pts.Add((new Point2d(seed.StartPoint.X, seed.StartPoint.Y), BulgeOf(seed, forward: true)));
            seed.Dispose();

            // Each pass consumes one segment, so a chain can take at most the remaining pool size
            // plus one steps before giving up.
            int safety = pool.Count + 1;
            // Chaining stops once the free end returns within tol of the seed's start; for
            // example, four lines forming a square close after three matches.
            while (end.DistanceTo(start) > tol)
            {
                if (safety-- <= 0) return null;

                // Ricerca O(n) nella pool
                int bestIdx = -1;
                bool reversed = false;

                // The first match found wins, and a start-point match is tested before an
                // end-point match on each curve.
                for (int i = 0; i < pool.Count; i++)
                {
                    // Match forward
                    if (pool[i].StartPoint.DistanceTo(end) < tol)
                    {
                        bestIdx = i;
                        reversed = false;
                        break;
                    }
                    // Match backward
                    if (pool[i].EndPoint.DistanceTo(end) < tol)
                    {
                        bestIdx = i;
                        reversed = true;
                        break;
                    }
                }

                // No segment touches the free end, so the chain is open and null is returned;
                // segments already consumed are not put back in the pool.
                if (bestIdx < 0) return null; // Catena incompleta/open chain

                Curve next = pool[bestIdx];
                pool.RemoveAt(bestIdx);

                // A segment walked backwards gets its bulge negated, so the arc still bends the
                // same way in the walking direction.
                double bulge = BulgeOf(next, forward: !reversed);
                // The vertex is the current free end, which is where the matched segment starts as
                // walked.
                pts.Add((new Point2d(end.X, end.Y), bulge));

                end = reversed ? next.StartPoint : next.EndPoint;
                next.Dispose();
            }

            // Each vertex carries the bulge of the segment leaving it, and closing the polyline
            // supplies the final segment back to the first vertex.
            var entity = new Polyline(pts.Count);
            for (int i = 0; i < pts.Count; i++)
                entity.AddVertexAt(i, pts[i].pt, pts[i].bulge, 0, 0);
            entity.Closed = true;
            return entity;
        }

        /// <summary>
        /// Arc angles run counter-clockwise, so a negative difference is wrapped by adding a full
        /// turn: start 350° and end 10° give -340° + 360° = 20°, and a bulge of tan(5°), about
        /// 0.087. A non-arc curve returns 0, a straight segment.
        /// </summary>
        private static double BulgeOf(Curve c, bool forward)
        {
            if (c is Arc a)
            {
                double sweep = a.EndAngle - a.StartAngle;
                if (sweep < 0) sweep += 2.0 * Math.PI;
                double bulge = Math.Tan(sweep / 4.0);
                return forward ? bulge : -bulge;
            }
            return 0.0;
        }

        #endregion
    }
}
