/*
 * Recomputes how BIM walls on the drawing's current layer join each other. It can run on every
 * such wall or, in a partial run, on the trigger walls plus nearby walls. ExecuteRouting loads
 * each wall's curve, model, style and axis offsets into dictionaries keyed by ObjectId, and every
 * later step reads and writes those shared dictionaries. It then clears old topology, groups wall
 * ends into nodes, and resolves each node through up to three passes: ideal, mutual miter, then
 * flat fallback. Finally it snaps still-open ends onto other walls' faces, saves the models and
 * repositions windows, all inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Snap;
using EvroTec.Core.Graphics;
using EvroTec.Core.Styles;

namespace EvroTec.Core.BIM.Logic
{
    /// <summary>
    /// Topology & Layer Analysis Orchestrator.
    /// Determines the set of walls to process (all walls or the dirty cluster of walls),
    /// builds the node map and executes a 3-pass fallback loop on each node.
    /// </summary>
    public static class TopologyOrchestrator
    {
        /// <summary>
        /// Floor for the protection radii built from half a wall thickness, so even a
        /// zero-thickness style keeps a small positive exclusion band.
        /// </summary>
        private const double TOLL = 0.001; 
        /// <summary>
        /// Also the threshold in the near-miss merge above which a junction counts as lying ahead
        /// of an end along its OutDir.
        /// </summary>
        private const double NODE_TOLL = 0.01; // Clustering tolerance for node grouping
        /// <summary>
        /// Added on every side of the triggers' bounding box in GetDirtyCluster. Example: trigger
        /// extents (0,0)-(10,0) grow to (-1.5,-1.5)-(11.5,1.5).
        /// </summary>
        private const double SEARCH_RADIUS = 1.5; // Spatial extension for partial rebuilds

        /// <summary>
        /// Snap radius for wall-to-wall joins. Delegates to BimSnapEngine.ClickSnapRadius.
        /// </summary>
        public static double JoinSnapRadius => BimSnapEngine.ClickSnapRadius;

        // Soglia angolare (20°) sotto la quale due assi sono considerati paralleli o collineari
        // e non si calcola alcun punto di intersezione.
        private const double BUTT_JOINT_ANGLE_THRESH = 0.3490658503988659; // PI / 9 (= 20°)

        // Multiplier for the wall thickness when searching for near-miss manual joints (Layer Extensions)
        private const double JOINABLE_EXT_MULT = 2.5;

        /// <summary>
        /// Number of passes in ResolveNodeWithFallbackLoop. The third pass always marks the node as
        /// closed.
        /// </summary>
        private const int MAX_PASSES = 3;

        /// <summary>
        /// Optional diagnostic sink (T_DIAG). When null, all diagnostic logging is skipped.
        /// </summary>
        public static Action<string> DebugLog;

        /// <summary>
        /// Dispatcher principale: recupera tutti i muri del layer corrente e ne ricalcola la topologia.
        /// </summary>
        public static void Run(Database db)
        {
            // Collection, routing and commit share this one transaction. If an exception escapes,
            // the transaction is disposed without Commit, so the database keeps its previous
            // state.
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                List<ObjectId> ids = GetAllWallIds(db, tr);
                ExecuteRouting(db, tr, ids);
                tr.Commit();
            }
        }

        /// <summary>
        /// Partial rebuild: only the triggers and the current-layer BIM entities whose extents
        /// overlap the grown trigger box are recomputed.
        /// </summary>
        public static void RunPartial(Database db, IEnumerable<ObjectId> triggerWallIds)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // The cluster always contains the triggers themselves, even if they are not walls
                // or sit on another layer. ExecuteRouting drops any id that does not open as a
                // Curve or lacks a model or style.
                HashSet<ObjectId> cluster = GetDirtyCluster(db, tr, triggerWallIds);
                // Possible only when no trigger ids were given. Returning here disposes the
                // transaction without committing, and nothing has been written yet.
                if (cluster.Count == 0) return;
                DebugLog?.Invoke($"[Orchestrator] Partial Update su Cluster di {cluster.Count} muri.");
                ExecuteRouting(db, tr, cluster.ToList());
                tr.Commit();
            }
        }

        /// <summary>
        /// Drives one rebuild: load, reset, build nodes, resolve nodes, snap dangling ends, commit,
        /// reposition windows. Walls that fail to load are absent from the dictionaries, and every
        /// later step skips them through key checks or by never creating arms for them.
        /// </summary>
        private static void ExecuteRouting(Database db, Transaction tr, List<ObjectId> targetWallIds)
        {
            Dictionary<ObjectId, Curve> curves = new Dictionary<ObjectId, Curve>();
            Dictionary<ObjectId, WallModel> models = new Dictionary<ObjectId, WallModel>();
            Dictionary<ObjectId, WallStyle> styles = new Dictionary<ObjectId, WallStyle>();
            Dictionary<ObjectId, (double leftOffset, double rightOffset)> offsets = new Dictionary<ObjectId, (double, double)>();
            // Holds closed-polyline walls whose stale topology must be cleared. They are saved
            // separately because they never enter the node graph.
            Dictionary<ObjectId, WallModel> directCommits = new Dictionary<ObjectId, WallModel>();

            foreach (ObjectId wid in targetWallIds)
            {
                Curve c = tr.GetObject(wid, OpenMode.ForRead) as Curve;
                WallModel m = WallRepository.Load(tr, wid);
                // The null-conditional chain means a model without a Style yields a null name. If
                // StyleManager returns no style for that name, the wall is skipped just like a
                // missing curve or model.
                WallStyle s = StyleManager.Get(m?.Style?.StyleName);
                if (c == null || m == null || s == null) continue;

                // Checked before offsets are computed, so free-section walls never appear in
                // curves, models, styles or offsets.
                if (IsFreeSectionWall(c))
                {
                    DebugLog?.Invoke($"[TDIAG][S0] muro={wid.Handle} a sezione libera (polilinea chiusa): escluso dalla topologia");
                    // The model is saved only when it still carries topology, so an
                    // already-neutral free-section wall is not rewritten on every run.
                    if (HasTopology(m))
                    {
                        ResetTopology(m);
                        directCommits[wid] = m;
                    }
                    continue;
                }

                // Left/right offsets from the axis come from the style thickness and the
                // justification offset. FlipNormal passes them through FlipOffsets so the faces
                // follow the flipped side.
                BimGeomUtils.ComputeOffsets(s.Thickness, m.Params.JustificationOffset, out double leftOffset, out double rightOffset);
                if (m.Params.FlipNormal) BimGeomUtils.FlipOffsets(ref leftOffset, ref rightOffset);

                curves[wid] = c;
                models[wid] = m;
                styles[wid] = s;
                offsets[wid] = (leftOffset, rightOffset);
            }

            if (directCommits.Count > 0)
            {
                // Saved immediately, because these walls are not in models and the final CommitAll
                // would never reach them.
                CommitAll(directCommits.Keys.ToList(), directCommits, tr);
            }

            // Every loaded wall starts from a neutral topology, so no join left from a previous
            // run survives; all joins are rebuilt below.
            foreach (ObjectId wid in targetWallIds)
            {
                if (models.ContainsKey(wid)) ResetTopology(models[wid]);
            }

            // Counts target ids, not loaded walls. With fewer than two ids no join is possible, so
            // the just-reset models are saved as plain ends. WindowRepositioner is not called on
            // this path.
            if (targetWallIds.Count < 2) 
            {
                CommitAll(targetWallIds, models, tr);
                return;
            }

            // Only nodes with at least two arms come back; isolated free ends never reach the
            // resolver.
            List<Node> nodes = BuildNodes(targetWallIds, curves, styles, offsets);
            if (DebugLog != null)
            {
                DebugLog.Invoke($"[TDIAG][S0] muri={targetWallIds.Count} nodi(>=2 bracci)={nodes.Count}");
                foreach (Node dn in nodes)
                    DebugLog.Invoke($"[TDIAG][S0] nodo@({TDiagF(dn.Pos.X)},{TDiagF(dn.Pos.Y)}) bracci=[{string.Join(" ; ", dn.Arms.Select(a => curves[a.Id].Handle + ":" + (a.IsSide ? "SIDE" : a.AtStart ? "START" : "END")))}]");
            }

            // Nodes are resolved one after another on the same models. A wall's start and end are
            // written by the nodes holding those ends, while side arms add to the model of the
            // wall they cross.
            foreach (Node node in nodes)
            {
                ResolveNodeWithFallbackLoop(node, curves, models, offsets, styles);
            }

            // Only walls present in all three dictionaries take part in the face snap, which
            // excludes free sections and walls that failed to load.
            List<(ObjectId id, Curve curve, WallModel model, WallStyle style)> allWalls = targetWallIds
                .Where(id => curves.ContainsKey(id) && models.ContainsKey(id) && styles.ContainsKey(id))
                .Select(id => (id, curves[id], models[id], styles[id]))
                .ToList();

            // Runs after every node is resolved, so it sees only ends still left open (or
            // flat-fallback) by the passes.
            SnapDanglingEndsToFaces(tr, allWalls);

            if (DebugLog != null)
            {
                foreach (ObjectId wid in targetWallIds)
                {
                    if (models.ContainsKey(wid))
                        DebugLog.Invoke($"[TDIAG][S3-pre-commit] muro={wid.Handle} START {TDiagLayer0(models[wid], true)} | END {TDiagLayer0(models[wid], false)}");
                }
            }

            // Models are saved before window repositioning, and the repositioner receives the same
            // in-memory curves, models and styles.
            CommitAll(targetWallIds, models, tr);
            WindowRepositioner.Run(db, tr, targetWallIds, curves, models, styles);
        }

        /// <summary>
        /// Tries one node with progressively cruder strategies until its head ends are closed. Arms
        /// are ordered by ascending style Priority, then by thicker wall first. The sector passes
        /// pair heads consecutively in this order, not by angle, so the order decides which heads
        /// are treated as neighbours.
        /// </summary>
        private static void ResolveNodeWithFallbackLoop(
            Node node, 
            Dictionary<ObjectId, Curve> curves, 
            Dictionary<ObjectId, WallModel> models,
            Dictionary<ObjectId, (double, double)> offsets,
            Dictionary<ObjectId, WallStyle> styles)
        {
            List<Arm> validArms = node.Arms.OrderBy(a => a.Priority).ThenByDescending(a => styles[a.Id].Thickness).ToList();
            // BuildNodes already filters to two or more arms, so this only protects direct calls.
            if (validArms.Count < 2) return;

            bool isClosedByFlatFallback = false;

            for (int passNumber = 1; passNumber <= MAX_PASSES; passNumber++)
            {
                // The flag also carries the closure result of passes 1 and 2, so a closed node
                // stops before the next pass.
                if (isClosedByFlatFallback) break;

                // Each pass starts from a clean slate for every head end at this node. Side arms
                // are not reset, and their pass-1 state is kept.
                foreach (var arm in validArms)
                {
                    if (!arm.IsSide)
                    {
                        ResetArmTopology(models[arm.Id], arm.AtStart);
                    }
                }

                switch (passNumber)
                {
                    case 1:
                        ExecuteIdealPass(node, validArms, curves, models, styles);
                        break;
                    case 2:
                        ExecuteMutualTrimPass(node, validArms, curves, models, styles);
                        break;
                    case 3:
                        ExecuteFallbackFlatPass(node, validArms, curves, models, styles);
                        if (DebugLog != null)
                            DebugLog.Invoke($"[TDIAG][S1] nodo@({TDiagF(node.Pos.X)},{TDiagF(node.Pos.Y)}) PASS3 FlatFallback applicato -> {TDiagArms(validArms, curves, models)}");
                        isClosedByFlatFallback = true;
                        // Skips the closure check: pass 3 is accepted as final whatever it
                        // produced, and the loop ends.
                        continue;
                }

                // Example: if pass 1 leaves any head end without a slice pivot on its lowest-key
                // layer, this returns false, so pass 2 runs after another reset.
                isClosedByFlatFallback = EvaluateTopologicalClosure(validArms, models);
                if (DebugLog != null)
                    DebugLog.Invoke($"[TDIAG][S1] nodo@({TDiagF(node.Pos.X)},{TDiagF(node.Pos.Y)}) pass={passNumber} chiuso={isClosedByFlatFallback} -> {TDiagArms(validArms, curves, models)}");
            }
        }

        /// <summary>
        /// Pass 1: joins head ends as a whole node or as consecutive pairs, then cuts every side
        /// arm against every head arm.
        /// </summary>
        private static void ExecuteIdealPass(
            Node node, 
            List<Arm> arms, 
            Dictionary<ObjectId, Curve> curves, 
            Dictionary<ObjectId, WallModel> models,
            Dictionary<ObjectId, WallStyle> styles)
        {
            List<Arm> headArms = arms.Where(a => !a.IsSide).ToList();
            List<Arm> sideArms = arms.Where(a => a.IsSide).ToList();

            bool headSolved = false;

            // Nodi con tre o più bracci di testa: risoluzione del nodo nel suo insieme.
            if (headArms.Count >= 3)
            {
                // Three or more heads first try the whole-node solver. If it returns false, the
                // pairwise sectors below handle the node instead.
                List<TopologyLayerSolver.HeadArm> heads = headArms.Select(a => new TopologyLayerSolver.HeadArm
                {
                    C = curves[a.Id],
                    M = models[a.Id],
                    S = styles[a.Id],
                    IsStart = a.AtStart,
                    OutDir = a.OutDir
                }).ToList();
                headSolved = TopologyLayerSolver.ResolveHeadNode(node.Pos, heads);
            }

            // Altrimenti: un settore per ogni coppia di bracci di testa consecutivi
            // (un nodo a 2 bracci viene risolto una sola volta).
            if (!headSolved && headArms.Count >= 2)
            {
                for (int i = 0; i < headArms.Count; i++)
                {
                    // The modulo wraps the last head back to the first. Example: three heads give
                    // pairs (0,1), (1,2), (2,0); with two heads the break below keeps only (0,1),
                    // since (1,0) is the same pair.
                    int next = (i + 1) % headArms.Count;
                    if (headArms.Count == 2 && i > 0) break;

                    Arm currentArm = headArms[i];
                    Arm nextArm = headArms[next];

                    TopologyLayerSolver.ResolveSector(
                        headArms.Count,
                        node.Pos,
                        curves[currentArm.Id], models[currentArm.Id], styles[currentArm.Id],
                        currentArm.AtStart, currentArm.OutDir, currentArm.Angle,
                        curves[nextArm.Id], models[nextArm.Id], styles[nextArm.Id],
                        nextArm.AtStart, nextArm.OutDir, nextArm.Angle
                    );
                }
            }

            // Bracci laterali (giunzioni a T)
            foreach (var sideArm in sideArms)
            {
                foreach (var hArm in headArms)
                {
                    // Sign of the 2D cross product of the side wall's direction and the head's
                    // OutDir. It is positive when the head direction lies counterclockwise from
                    // the side direction, and that tells the solver which face of the side wall
                    // the head meets.
                    bool sidePhysicalSide = (sideArm.OutDir.X * hArm.OutDir.Y - sideArm.OutDir.Y * hArm.OutDir.X) > 0.0;
                    TopologyLayerSolver.ResolveSideArm(
                        node.Pos,
                        curves[sideArm.Id], models[sideArm.Id], styles[sideArm.Id], sidePhysicalSide,
                        curves[hArm.Id], models[hArm.Id], styles[hArm.Id], hArm.AtStart
                    );
                }
            }
        }

        /// <summary>
        /// Snaps wall ends that are still unresolved onto the nearest point of another wall within the
        /// join radius (away from that wall's own ends), resolving them as side arms of that wall.
        /// </summary>
        private static void SnapDanglingEndsToFaces(Transaction tr, List<(ObjectId id, Curve curve, WallModel model, WallStyle style)> allWalls)
        {
            // An end is open when layer 0 is missing or its state is empty, "Pending", "None" or
            // "FlatFallback". A flat-fallback end from pass 3 can therefore still be replaced by a
            // face snap. After the earlier reset, an end no node touched has no layer 0 and counts
            // as open.
            bool IsPending(WallModel x, bool isStart)
            {
                if (x.Topology.Layers == null || !x.Topology.Layers.ContainsKey(0)) return true;
                string state = isStart ? x.Topology.Layers[0].StartJoinState : x.Topology.Layers[0].EndJoinState;
                return string.IsNullOrEmpty(state) || state == "Pending" || state == "None" || state == "FlatFallback";
            }

            // Every open end is tested against every other loaded wall, so the cost grows with the
            // square of the wall count.
            foreach (var slave in allWalls)
            {
                bool startPending = IsPending(slave.model, true);
                bool endPending = IsPending(slave.model, false);

                if (DebugLog != null)
                    DebugLog.Invoke($"[TDIAG][SNAP] slave={slave.id.Handle} startPending={startPending} ({TDiagLayer0(slave.model, true)}) endPending={endPending} ({TDiagLayer0(slave.model, false)})");

                if (startPending || endPending)
                {
                    Point3d pStart = slave.curve.StartPoint;
                    Point3d pEnd = slave.curve.EndPoint;

                    foreach (var master in allWalls)
                    {
                        if (slave.id == master.id) continue;

                        double snapRadius = JoinSnapRadius;
                        // Example: a slave 0.3 thick gives 0.15. A projected point within 0.15 of
                        // the master's start or end counts as an end-to-end meeting and is left
                        // for the node logic instead.
                        double protectionRadius = Math.Max(TOLL, slave.style.Thickness * 0.5);

                        // Handle Start side
                        if (startPending)
                        {
                            // With extend false the projection stays on the master curve itself
                            // and never on its extension.
                            Point3d masterClosestStart = master.curve.GetClosestPointTo(pStart, false);
                            if (DebugLog != null) DebugLog.Invoke($"[TDIAG][SNAP] slave={slave.id.Handle} START vs master={master.id.Handle} dist={TDiagF(masterClosestStart.DistanceTo(pStart))} raggio={TDiagF(snapRadius)} entro={masterClosestStart.DistanceTo(pStart) <= snapRadius}");
                            // The distance is measured from the slave's actual end point, so
                            // slightly short and slightly long ends both qualify up to the join
                            // radius.
                            if (masterClosestStart.DistanceTo(pStart) <= snapRadius)
                            {
                                // Ensure it's not an end-to-end point
                                if (masterClosestStart.DistanceTo(master.curve.StartPoint) > protectionRadius &&
                                    masterClosestStart.DistanceTo(master.curve.EndPoint) > protectionRadius)
                                {
                                    // Resolve the slave end as a side arm against the master
                                    TopologyLayerSolver.ResolveSideArm(
                                        masterClosestStart,
                                        master.curve, master.model, master.style, false,
                                        slave.curve, slave.model, slave.style, true
                                    );
                                    // Once resolved, this end ignores later masters. The first
                                    // master in list order within the radius wins, not necessarily
                                    // the nearest one.
                                    startPending = false;
                                    if (DebugLog != null) DebugLog.Invoke($"[TDIAG][SNAP] -> ResolveSideArm eseguito slave={slave.id.Handle} START master={master.id.Handle}: {TDiagLayer0(slave.model, true)}");
                                }
                            }
                        }

                        // Handle End side
                        if (endPending)
                        {
                            Point3d masterClosestEnd = master.curve.GetClosestPointTo(pEnd, false);
                            if (DebugLog != null) DebugLog.Invoke($"[TDIAG][SNAP] slave={slave.id.Handle} END vs master={master.id.Handle} dist={TDiagF(masterClosestEnd.DistanceTo(pEnd))} raggio={TDiagF(snapRadius)} entro={masterClosestEnd.DistanceTo(pEnd) <= snapRadius}");
                            if (masterClosestEnd.DistanceTo(pEnd) <= snapRadius)
                            {
                                if (masterClosestEnd.DistanceTo(master.curve.StartPoint) > protectionRadius &&
                                    masterClosestEnd.DistanceTo(master.curve.EndPoint) > protectionRadius)
                                {
                                    TopologyLayerSolver.ResolveSideArm(
                                        masterClosestEnd,
                                        master.curve, master.model, master.style, false,
                                        slave.curve, slave.model, slave.style, false
                                    );
                                    endPending = false;
                                    if (DebugLog != null) DebugLog.Invoke($"[TDIAG][SNAP] -> ResolveSideArm eseguito slave={slave.id.Handle} END master={master.id.Handle}: {TDiagLayer0(slave.model, false)}");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pass 2: ignores side arms and forces a miter between each consecutive pair of heads,
        /// using the same pairing rule as pass 1.
        /// </summary>
        private static void ExecuteMutualTrimPass(
            Node node, 
            List<Arm> arms, 
            Dictionary<ObjectId, Curve> curves, 
            Dictionary<ObjectId, WallModel> models,
            Dictionary<ObjectId, WallStyle> styles)
        {
            List<Arm> headArms = arms.Where(a => !a.IsSide).ToList();

            // Coppie di bracci di testa consecutivi; un nodo a 2 bracci viene risolto una sola volta.
            if (headArms.Count >= 2)
            {
                for (int i = 0; i < headArms.Count; i++)
                {
                    int next = (i + 1) % headArms.Count;
                    if (headArms.Count == 2 && i > 0) break;

                    Arm currentArm = headArms[i];
                    Arm nextArm = headArms[next];

                    TopologyLayerSolver.ForceMutualMiter(
                        node.Pos,
                        curves[currentArm.Id], models[currentArm.Id], styles[currentArm.Id], currentArm.AtStart, currentArm.OutDir,
                        curves[nextArm.Id], models[nextArm.Id], styles[nextArm.Id], nextArm.AtStart, nextArm.OutDir
                    );
                }
            }
        }

        /// <summary>
        /// Pass 3: cuts every head end square to its own direction at a fixed distance from the
        /// node, so the node always closes.
        /// </summary>
        private static void ExecuteFallbackFlatPass(
            Node node, 
            List<Arm> arms, 
            Dictionary<ObjectId, Curve> curves, 
            Dictionary<ObjectId, WallModel> models,
            Dictionary<ObjectId, WallStyle> styles)
        {
            // The maximum includes side arms. The list is never empty here because the caller
            // requires at least two arms.
            double maxThickness = arms.Max(a => styles[a.Id].Thickness);
            // Example: thickest arm 0.4 gives a cut 0.3 from the node, measured along each head's
            // OutDir.
            double sliceDistance = maxThickness * 0.75;

            foreach (var arm in arms)
            {
                if (!arm.IsSide)
                {
                    Curve c = curves[arm.Id];
                    WallModel m = models[arm.Id];

                    Vector3d outDir = arm.OutDir;
                    // OutDir rotated 90° counterclockwise, giving a cut line perpendicular to the
                    // wall axis.
                    Vector3d flatDir = new Vector3d(-outDir.Y, outDir.X, 0.0).GetNormal();

                    Point3d forcedSlicePivot = node.Pos + outDir * sliceDistance;

                    // The cut goes on every existing layer entry. If the model has no layer
                    // entries, the end is left unchanged.
                    foreach (var layerTop in m.Topology.Layers.Values)
                    {
                        if (arm.AtStart)
                        {
                            layerTop.StartSlicePivot = forcedSlicePivot;
                            layerTop.StartSliceDir = flatDir;
                            layerTop.StartJoinState = "FlatFallback";
                        }
                        else
                        {
                            layerTop.EndSlicePivot = forcedSlicePivot;
                            layerTop.EndSliceDir = flatDir;
                            layerTop.EndJoinState = "FlatFallback";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false as soon as one head end lacks a slice pivot on its lowest-key layer. Side
        /// arms and walls with no layers are skipped, so a node made only of those counts as
        /// closed.
        /// </summary>
        private static bool EvaluateTopologicalClosure(List<Arm> arms, Dictionary<ObjectId, WallModel> models)
        {
            foreach (var arm in arms)
            {
                if (arm.IsSide) continue;
                WallModel m = models[arm.Id];
                WallTopology topo = m.Topology;
                if (topo.Layers == null || topo.Layers.Count == 0) continue;

                WallLayerTopology targetL = topo.Layers.OrderBy(l => l.Key).FirstOrDefault().Value;
                if (arm.AtStart && !targetL.StartSlicePivot.HasValue)
                {
                    return false;
                }
                else if (!arm.AtStart && !targetL.EndSlicePivot.HasValue)
                {
                    return false;
                }
            }
            return true;
        }

        // ───────────────── T_DIAG helpers (read-only, no graph writes) ─────────────────
        private static string TDiagF(double v) => v.ToString("F3", global::System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// Summarises the lowest-key layer of one end for the diagnostic log. It only reads the
        /// model.
        /// </summary>
        private static string TDiagLayer0(WallModel m, bool isStart)
        {
            if (m?.Topology == null || m.Topology.Layers == null || m.Topology.Layers.Count == 0) return "NOLAYERS";
            var l0 = m.Topology.Layers.OrderBy(k => k.Key).First().Value;
            string state = isStart ? l0.StartJoinState : l0.EndJoinState;
            Point3d? pivot = isStart ? l0.StartSlicePivot : l0.EndSlicePivot;
            Vector3d? dir = isStart ? l0.StartSliceDir : l0.EndSliceDir;
            string piv = pivot.HasValue ? "(" + TDiagF(pivot.Value.X) + "," + TDiagF(pivot.Value.Y) + ")" : "null";
            string drr = dir.HasValue ? "(" + TDiagF(dir.Value.X) + "," + TDiagF(dir.Value.Y) + ")" : "null";
            return "state=" + (state ?? "null") + " pivot=" + piv + " dir=" + drr;
        }

        private static string TDiagArms(List<Arm> arms, Dictionary<ObjectId, Curve> curves, Dictionary<ObjectId, WallModel> models)
            => string.Join(" | ", arms.Select(a => curves[a.Id].Handle + ":" + (a.IsSide ? "SIDE(End)" : a.AtStart ? "START" : "END") + " " + TDiagLayer0(models[a.Id], a.AtStart)));

        /// <summary>
        /// Clears one end's fill polygon and, on every layer, that end's pivot, direction and join
        /// state. The left and right gap lists are emptied whichever end is reset.
        /// </summary>
        private static void ResetArmTopology(WallModel model, bool isStart)
        {
            if (isStart) model.Topology.StartFillPoly = null;
            else model.Topology.EndFillPoly = null;

            if (model.Topology.Layers == null) return;

            foreach (var layerTop in model.Topology.Layers.Values)
            {
                if (isStart)
                {
                    layerTop.StartSlicePivot = null;
                    layerTop.StartSliceDir = null;
                    layerTop.StartJoinState = null;
                    layerTop.LeftGaps?.Clear();
                    layerTop.RightGaps?.Clear();
                }
                else
                {
                    layerTop.EndSlicePivot = null;
                    layerTop.EndSliceDir = null;
                    layerTop.EndJoinState = null;
                    layerTop.LeftGaps?.Clear();
                    layerTop.RightGaps?.Clear();
                }
            }
        }

        /// <summary>
        /// Builds the set of walls to rebuild: the triggers plus current-layer BIM entities whose
        /// extents overlap the triggers' combined box grown by SEARCH_RADIUS.
        /// </summary>
        private static HashSet<ObjectId> GetDirtyCluster(Database db, Transaction tr, IEnumerable<ObjectId> triggerIds)
        {
            HashSet<ObjectId> cluster = new HashSet<ObjectId>(triggerIds);
            Extents3d bounds = new Extents3d();
            // The first trigger that yields extents seeds the box, and the others are merged into
            // it.
            bool init = false;

            foreach (ObjectId id in triggerIds)
            {
                try
                {
                    Entity e = (Entity)tr.GetObject(id, OpenMode.ForRead);
                    if (!init) { bounds = e.GeometricExtents; init = true; }
                    else bounds.AddExtents(e.GeometricExtents);
                }
                catch { }
            }

            // No trigger produced extents, so no neighbours can be searched and only the triggers
            // are returned.
            if (!init) return cluster;

            // Growth is only in X and Y. IsIntersecting ignores Z, so the 0.0 Z of the grown
            // corners does not affect the test.
            bounds.AddExtents(new Extents3d(
                new Point3d(bounds.MinPoint.X - SEARCH_RADIUS, bounds.MinPoint.Y - SEARCH_RADIUS, 0.0),
                new Point3d(bounds.MaxPoint.X + SEARCH_RADIUS, bounds.MaxPoint.Y + SEARCH_RADIUS, 0.0)
            ));

            ObjectId currentLayer = db.Clayer;
            BlockTableRecord ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
            foreach (ObjectId id in ms)
            {
                if (cluster.Contains(id)) continue;
                if (!WallRepository.HasBimData(id, tr)) continue;
                Entity ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
                // The layer filter applies only to neighbours, not to the triggers already in the
                // set.
                if (ent.LayerId != currentLayer) continue; // Apply filter

                try
                {
                    if (IsIntersecting(bounds, ent.GeometricExtents))
                        cluster.Add(id);
                }
                catch { }
            }

            return cluster;
        }

        /// <summary>
        /// Axis-aligned XY overlap test. Boxes that only touch at an edge still count as
        /// intersecting because the comparisons are strict.
        /// </summary>
        private static bool IsIntersecting(Extents3d a, Extents3d b)
        {
            if (a.MaxPoint.X < b.MinPoint.X || a.MinPoint.X > b.MaxPoint.X) return false;
            if (a.MaxPoint.Y < b.MinPoint.Y || a.MinPoint.Y > b.MaxPoint.Y) return false;
            return true;
        }

        /// <summary>
        /// Three steps: register both ends of every wall, merge near-miss free ends, then attach
        /// walls passing near a node as side arms.
        /// </summary>
        private static List<Node> BuildNodes(
            List<ObjectId> wallIds, 
            Dictionary<ObjectId, Curve> curves, 
            Dictionary<ObjectId, WallStyle> styles,
            Dictionary<ObjectId, (double leftOffset, double rightOffset)> offsets)
        {
            Dictionary<string, Node> nodeMap = new Dictionary<string, Node>();

            // 1. Register all wall heads
            foreach (ObjectId wid in wallIds)
            {
                // Walls that failed to load or are free sections have no curve entry and
                // contribute no arms.
                if (!curves.ContainsKey(wid) || !styles.ContainsKey(wid)) continue;
                RegisterEndpoint(nodeMap, wid, curves[wid], styles[wid], atStart: true);
                RegisterEndpoint(nodeMap, wid, curves[wid], styles[wid], atStart: false);
            }

            // 2. Heuristic Near-Miss Vertex Clustering (Layer Extensions)
            HashSet<(ObjectId, ObjectId)> suppressedPairs = TryMergeNearMissEndpoints(nodeMap, curves, styles, offsets);

            // 3. Passive Proximity Scanning for T-Junctions and Pendant Wall-Ends
            foreach (ObjectId id in wallIds)
            {
                if (!curves.ContainsKey(id) || !styles.ContainsKey(id)) continue;

                Curve c = curves[id];
                WallStyle s = styles[id];
                double joinRadius = JoinSnapRadius;

                foreach (Node node in nodeMap.Values)
                {
                    // Prevent this wall from being added as a side arm to its own head node
                    if (node.Arms.Any(a => a.Id == id && !a.IsSide)) continue;
                    if (node.Arms.Any(a => !a.IsSide && suppressedPairs.Contains((id, a.Id)))) continue;

                    // The closest point uses extend false, so only the real wall axis counts, and
                    // it must lie within the join radius of the node.
                    Point3d ptScan = c.GetClosestPointTo(node.Pos, false);
                    if (ptScan.DistanceTo(node.Pos) <= joinRadius)
                    {
                        // Collinearity Geometric Protection
                        // Prevent a wall that is collinear with an existing head arm at this node
                        // from being registered as a false T-junction side arm.
                        Arm existingHeadArm = node.Arms.FirstOrDefault(a => !a.IsSide);
                        if (existingHeadArm != null)
                        {
                            // The parameter is clamped to the curve's range before the tangent is
                            // taken at the projected point.
                            double scanParam = Math.Max(c.StartParam, Math.Min(c.GetParameterAtPoint(ptScan), c.EndParam));
                            Vector3d scanDir = c.GetFirstDerivative(scanParam).GetNormal();
                            double collinearityDot = Math.Abs(existingHeadArm.OutDir.DotProduct(scanDir));
                            // Only the node's first head arm is compared. |cos| above 0.98 means
                            // the two directions are within about 11.5° of parallel.
                            if (collinearityDot > 0.98) // Nearly perfectly collinear (within ~11 degrees)
                            {
                                // They are parallel/collinear walls, not a T-junction.
                                // Skip registering this wall as a side arm to bypass false projection intersections.
                                continue;
                            }
                        }

                        // The result is compared with distances below, so it serves as a length
                        // along the wall from its start; wLen is the straight start-to-end
                        // distance.
                        double param = BimGeomUtils.GetParamVirtual(c, ptScan);
                        double wLen = c.StartPoint.DistanceTo(c.EndPoint);
                        
                        // Fat-end junction check against all connecting arms
                        double maxConnectorHalfThickness = node.Arms.Where(a => !a.IsSide && styles.ContainsKey(a.Id))
                                                                   .Select(a => styles[a.Id].Thickness * 0.5)
                                                                   .DefaultIfEmpty(0.0)
                                                                   .Max();
                        // Example: heads 0.3 and 0.2 thick give 0.15. On a wall of length 5, the
                        // projection must fall within [0.15, 4.85], so points at the scanned
                        // wall's own ends are not taken as side joins.
                        double junctionProtection = Math.Max(TOLL, maxConnectorHalfThickness);

                        if (param >= junctionProtection && param <= wLen - junctionProtection)
                        {
                            // A wall is added at most once as a side arm per node.
                            if (!node.Arms.Any(a => a.Id == id && a.IsSide))
                            {
                                // The node moves onto the side wall's axis point. If several walls
                                // are added, the last one decides the final position.
                                node.Pos = ptScan;
                                double pParam = Math.Max(c.StartParam, Math.Min(c.GetParameterAtPoint(ptScan), c.EndParam));
                                Vector3d deriv = c.GetFirstDerivative(pParam).GetNormal();
                                node.Arms.Add(new Arm
                                {
                                    Id = id,
                                    AtStart = false,
                                    IsSide = true,
                                    OutDir = deriv,
                                    Angle = Math.Atan2(deriv.Y, deriv.X),
                                    Priority = s.Priority
                                });
                            }
                        }
                    }
                }
            }

            // Nodes still holding a single arm are free ends and are dropped.
            return nodeMap.Values.Where(n => n.Arms.Count >= 2).ToList();
        }

        /// <summary>
        /// Pairs up free ends that nearly meet. Each single-arm node looks for the nearest other
        /// free end within JoinSnapRadius on a different wall. The pair is then merged, moved or
        /// suppressed according to where the two axes cross, or, for near-parallel axes, according
        /// to their midpoint.
        /// </summary>
        private static HashSet<(ObjectId, ObjectId)> TryMergeNearMissEndpoints(
            Dictionary<string, Node> nodeMap,
            Dictionary<ObjectId, Curve> curves,
            Dictionary<ObjectId, WallStyle> styles,
            Dictionary<ObjectId, (double leftOffset, double rightOffset)> offsets)
        {
            HashSet<(ObjectId, ObjectId)> suppressedPairs = new HashSet<(ObjectId, ObjectId)>();
            HashSet<(ObjectId, ObjectId)> collinearJoinedPairs = new HashSet<(ObjectId, ObjectId)>();
            HashSet<string> mergedNodes = new HashSet<string>();
            // Key snapshot taken before any removal. Removed or grown nodes are filtered out again
            // by the TryGetValue and arm-count checks.
            List<string> nodeKeys = nodeMap.Where(kv => kv.Value.Arms.Count == 1).Select(kv => kv.Key).ToList();

            for (int i = 0; i < nodeKeys.Count; i++)
            {
                if (mergedNodes.Contains(nodeKeys[i])) continue;

                if (!nodeMap.TryGetValue(nodeKeys[i], out Node nodeA) || nodeA.Arms.Count != 1) continue;
                Arm armA = nodeA.Arms[0];
                if (!curves.ContainsKey(armA.Id) || !styles.ContainsKey(armA.Id) || !offsets.ContainsKey(armA.Id)) continue;

                string nearestKey = null;
                double minDist = double.MaxValue;

                for (int j = 0; j < nodeKeys.Count; j++)
                {
                    if (i == j) continue;
                    if (!nodeMap.TryGetValue(nodeKeys[j], out Node nodeB) || nodeB.Arms.Count != 1) continue;
                    Arm armB = nodeB.Arms[0];
                    if (armA.Id == armB.Id) continue;
                    if (suppressedPairs.Contains((armA.Id, armB.Id))) continue;
                    if (collinearJoinedPairs.Contains((armA.Id, armB.Id))) continue;
                    if (mergedNodes.Contains(nodeKeys[j])) continue;
                    if (!curves.ContainsKey(armB.Id) || !styles.ContainsKey(armB.Id) || !offsets.ContainsKey(armB.Id)) continue;

                    double dist = nodeA.Pos.DistanceTo(nodeB.Pos);
                    if (dist > JoinSnapRadius) continue;

                    if (dist < minDist)
                    {
                        minDist = dist;
                        nearestKey = nodeKeys[j];
                    }
                }

                if (nearestKey != null)
                {
                    Node nodeB = nodeMap[nearestKey];
                    Arm armB = nodeB.Arms[0];

                    Curve cA = curves[armA.Id];
                    Curve cB = curves[armB.Id];
                    double tA = styles[armA.Id].Thickness;
                    double tB = styles[armB.Id].Thickness;

                    // Example: thicknesses 0.2 and 0.3 allow each end to lie up to 0.75 from the
                    // junction.
                    double maxConnectAllowed = JOINABLE_EXT_MULT * Math.Max(tA, tB);

                    // Succeeds only when the axes meet at 20° or more. Shallower pairs go to the
                    // midpoint branch.
                    if (TryAxisJunctionPoint(nodeA.Pos, armA.OutDir, nodeB.Pos, armB.OutDir, out Point3d xAxis))
                    {
                        double dA = nodeA.Pos.DistanceTo(xAxis);
                        double dB = nodeB.Pos.DistanceTo(xAxis);

                        if (dA <= maxConnectAllowed && dB <= maxConnectAllowed)
                        {
                            // Outward pull detection: an end whose junction lies outward along its
                            // direction is not merged into the other node.
                            double dotA = (xAxis - nodeA.Pos).DotProduct(armA.OutDir.GetNormal());
                            double dotB = (xAxis - nodeB.Pos).DotProduct(armB.OutDir.GetNormal());
                            bool isOutwardA = dotA > NODE_TOLL;
                            bool isOutwardB = dotB > NODE_TOLL;

                            // Marked in both orders so neither end considers the other again. This
                            // covers the case where both ends are flagged, in which neither node
                            // is changed.
                            collinearJoinedPairs.Add((armA.Id, armB.Id));
                            collinearJoinedPairs.Add((armB.Id, armA.Id));

                            if (!isOutwardA && !isOutwardB)
                            {
                                // Both inward: Mutual snap. Merge node B into node A.
                                nodeA.Pos = xAxis;
                                nodeA.Arms.Add(armB);
                                nodeMap.Remove(nearestKey);
                                mergedNodes.Add(nodeKeys[i]);
                                mergedNodes.Add(nearestKey);
                            }
                            else if (isOutwardB && !isOutwardA)
                            {
                                // Only B points outward: move node A to the junction.
                                nodeA.Pos = xAxis;
                                // Node A keeps its single arm, so it is dropped later unless step
                                // 3 adds a side arm to it.
                                mergedNodes.Add(nodeKeys[i]);
                            }
                            else if (isOutwardA && !isOutwardB)
                            {
                                // Only A points outward: move node B to the junction.
                                nodeB.Pos = xAxis;
                                mergedNodes.Add(nearestKey);
                            }
                        }
                        else
                        {
                            // The ends are too far from the axis crossing, so the pair is blocked
                            // here and from side-arm registration in BuildNodes.
                            suppressedPairs.Add((armA.Id, armB.Id));
                            suppressedPairs.Add((armB.Id, armA.Id));
                        }
                    }
                    else
                    {
                        // Parallel or collinear arms
                        Point3d midPt = new Point3d((nodeA.Pos.X + nodeB.Pos.X) / 2.0, (nodeA.Pos.Y + nodeB.Pos.Y) / 2.0, 0.0);
                        // Each end is half the gap from the midpoint, so this rejects only gaps
                        // larger than twice maxConnectAllowed.
                        if (nodeA.Pos.DistanceTo(midPt) > maxConnectAllowed || nodeB.Pos.DistanceTo(midPt) > maxConnectAllowed)
                        {
                            suppressedPairs.Add((armA.Id, armB.Id));
                            suppressedPairs.Add((armB.Id, armA.Id));
                        }
                        else
                        {
                            // Collinear: Split the difference and merge node B into node A
                            nodeA.Pos = midPt;
                            nodeA.Arms.Add(armB);
                            nodeMap.Remove(nearestKey);
                            mergedNodes.Add(nodeKeys[i]);
                            mergedNodes.Add(nearestKey);
                        }
                    }
                }
            }

            return suppressedPairs;
        }

        /// <summary>
        /// Intersects the lines pA + t·uA and pB + s·uB using 2D cross products. For unit vectors
        /// det is the sine of the angle between them, and the cutoff is sin 20° ≈ 0.342. Example:
        /// pA (0,0), uA (1,0), pB (2,-1), uB (0,1) give det 1, t 2, x (2,0). Z is taken from pA.
        /// </summary>
        private static bool TryAxisJunctionPoint(Point3d pA, Vector3d uA, Point3d pB, Vector3d uB, out Point3d x)
        {
            x = Point3d.Origin;
            double det = uA.X * uB.Y - uA.Y * uB.X;
            if (Math.Abs(det) < Math.Sin(BUTT_JOINT_ANGLE_THRESH)) return false;

            double dx = pB.X - pA.X;
            double dy = pB.Y - pA.Y;
            double t = (dx * uB.Y - dy * uB.X) / det;
            x = new Point3d(pA.X + t * uA.X, pA.Y + t * uA.Y, pA.Z);
            return true;
        }

        private static void RegisterEndpoint(Dictionary<string, Node> nodeMap, ObjectId id, Curve c, WallStyle s, bool atStart)
        {
            // The end point is matched to an existing node within NODE_TOLL or starts a new one.
            Point3d pt = atStart ? c.StartPoint : c.EndPoint;
            Node n = FindOrCreateNode(nodeMap, pt);
            // At the end the derivative is negated, so OutDir always points from the end into the
            // wall body. The angle comes from Atan2 and lies in (-π, π].
            Vector3d deriv = atStart ? c.GetFirstDerivative(c.StartParam).GetNormal() : (-c.GetFirstDerivative(c.EndParam)).GetNormal();
            n.Arms.Add(new Arm
            {
                Id = id,
                AtStart = atStart,
                IsSide = false,
                OutDir = deriv,
                Angle = Math.Atan2(deriv.Y, deriv.X),
                Priority = s.Priority
            });
        }

        /// <summary>
        /// Linear scan: the first node within NODE_TOLL wins. Keys "n" + count stay unique only
        /// because every node is created in step 1, before any merge removes entries.
        /// </summary>
        private static Node FindOrCreateNode(Dictionary<string, Node> nodeMap, Point3d pt)
        {
            foreach (var n in nodeMap.Values)
            {
                if (n.Pos.DistanceTo(pt) <= NODE_TOLL) return n;
            }
            Node newNode = new Node { Pos = pt };
            nodeMap[$"n{nodeMap.Count}"] = newNode;
            return newNode;
        }

        /// <summary>
        /// A wall drawn as a closed polyline is a free section: it is excluded from the topology
        /// and from node building entirely. Only closed Polyline instances qualify.
        /// </summary>
        private static bool IsFreeSectionWall(Curve c)
        {
            // Walls on open polylines, lines or arcs pass this test and take part in node
            // building.
            return c is Polyline p && p.Closed;
        }

        /// <summary>True if the wall currently owns any non-reset topology (used to detect a transition).</summary>
        private static bool HasTopology(WallModel m)
        {
            if (m == null || m.Topology == null) return false;
            return (m.Topology.Layers != null && m.Topology.Layers.Count > 0)
                || m.Topology.VisualStartParam.HasValue
                || m.Topology.VisualEndParam.HasValue
                || m.Topology.StartFillPoly != null
                || m.Topology.EndFillPoly != null;
        }

        /// <summary>Full topology reset to a neutral state.</summary>
        private static void ResetTopology(WallModel m)
        {
            // Clears the visual parameters and fill polygons. Layers is emptied in place rather
            // than replaced.
            m.Topology.VisualStartParam = null;
            m.Topology.VisualEndParam = null;
            m.Topology.StartFillPoly = null;
            m.Topology.EndFillPoly = null;
            m.Topology.Layers.Clear();
        }

        /// <summary>
        /// Saves each model, refreshes the overrule cache with it, and opens the entity for write
        /// to mark its graphics modified so it redraws. Ids without a loaded model are skipped.
        /// </summary>
        private static void CommitAll(List<ObjectId> wallIds, Dictionary<ObjectId, WallModel> models, Transaction tr)
        {
            foreach (var id in wallIds)
            {
                if (models.ContainsKey(id))
                {
                    WallRepository.Save(tr, id, models[id]);
                    BimOverrule.UpdateCache(id, models[id]);
                    Entity ent = (Entity)tr.GetObject(id, OpenMode.ForWrite);
                    ent.RecordGraphicsModified(true);
                }
            }
        }

        private static List<ObjectId> GetAllWallIds(Database db, Transaction tr)
        {
            var ids = new List<ObjectId>();
            // Only entities that carry BIM data and sit on the drawing's current layer are
            // collected.
            ObjectId currentLayer = db.Clayer;
            BlockTableRecord ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
            foreach (ObjectId id in ms)
            {
                if (!WallRepository.HasBimData(id, tr)) continue;
                Entity ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
                if (ent.LayerId != currentLayer) continue; // Apply filter
                ids.Add(id);
            }
            return ids;
        }

        /// <summary>
        /// A join point. Pos can move during near-miss merges and side-arm registration, and Arms
        /// lists every wall end or wall body meeting there.
        /// </summary>
        public class Node
        {
            public Point3d Pos;
            public List<Arm> Arms = new List<Arm>();
        }

        /// <summary>
        /// One wall's participation in a node. Head arms are wall ends, with AtStart telling which
        /// end. Side arms are walls passing through, always with AtStart false and OutDir set to
        /// the curve tangent. Lower Priority values sort first in the resolver.
        /// </summary>
        public class Arm
        {
            public ObjectId Id;
            public bool AtStart;
            public bool IsSide;
            public Vector3d OutDir;
            public double Angle;
            public int Priority;
        }
    }
}
