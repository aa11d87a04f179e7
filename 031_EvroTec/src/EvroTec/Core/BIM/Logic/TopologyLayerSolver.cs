/*
 * Computes, for walls meeting at a node, the end cut of every layer: a pivot point, a cut
 * direction and a join-state string written into the Start or End fields of each WallModel's
 * Topology.Layers, plus corner-fill triangles and a visual end parameter for 3D. The public entry
 * points cover different node shapes: ResolveSector for two arms bounding a sector,
 * ResolveHeadNode for three or more arms, ResolveSideArm for a wall end butting onto another
 * wall's face, and ForceMutualMiter to miter every layer pair. These route through
 * ApplySliceMiter, ApplySliceTrim and ApplyFlatButt, which record cuts via SetSlice. Most entry
 * points create layer entries with InitLayersTopology first, and SyncOverallVisualParamsFor3D runs
 * last because it reads the cuts of all layers. The static DebugLog delegate is shared state that
 * receives diagnostics when set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.Styles;

namespace EvroTec.Core.BIM.Logic
{
    /// <summary>
    /// Motore topologico per la risoluzione dei nodi di connessione tra muri multilayer.
    /// </summary>
    public static class TopologyLayerSolver
    {
        /// <summary>
        /// Distance and cross-product tolerance: below it IntersectInfinite treats two directions
        /// as parallel, GetOffsetPoint skips the offset, and a head-node cut vector is replaced by
        /// the axis normal.
        /// </summary>
        private const double TOLL = 1e-5;
        /// <summary>
        /// Used by ApplySliceTrim on the cross product of two unit tangents: sin(5°) ≈ 0.0872, so
        /// tangents within about 5° of parallel or antiparallel take the collinear branch.
        /// </summary>
        private static readonly double COLLINEAR_SIN_THRESH = Math.Sin(Math.PI / 36.0); // 5 gradi
        /// <summary>
        /// In ResolveSector a folded angle below 5° or within 5° of 180° counts as degenerate; in
        /// ResolveHeadNode any CCW sector narrower than 5° or wider than 185° aborts the node.
        /// </summary>
        private const double DEGENERATE_ANGLE_THRESH = Math.PI / 36.0;                  // 5 gradi
        /// <summary>
        /// Every diagnostic string is built only after a null check on this delegate, so leaving it
        /// null skips all formatting; being static, one assignment affects all callers.
        /// </summary>
        public static Action<string> DebugLog = null; // diagnostica topologica (solo debug)
        /// <summary>
        /// Miter corners farther from the node than the thicker wall's thickness times this factor
        /// are rejected; e.g. walls 0.30 and 0.20 thick allow 0.30 × 3 = 0.90.
        /// </summary>
        private const double REALISM_MULTIPLIER = 3.0; // Regola 1: giunzioni realistiche
        /// <summary>
        /// A two-arm joint is near-straight when its folded angle exceeds 180° − 30° = 150°; since
        /// angles past 175° already count as degenerate and use trim, the miter path sees this for
        /// angles from 150° to 175°.
        /// </summary>
        private const double NEAR_STRAIGHT_THRESH = Math.PI / 6.0;  // 30 gradi
        /// <summary>
        /// On near-straight joints a miter is kept only if |dot(cut, interface direction)| ≥ cos
        /// 30° ≈ 0.866, so a cut leaning 40° off the interface (cos ≈ 0.766) is refused.
        /// </summary>
        private const double MITER_MAX_SLANT = Math.PI / 6.0;       // 30 gradi

        public const string BuildTag = "solver-2026-10-07-envelope-closed";

        /// <summary>
        /// One wall end taking part in a head node, as passed to ResolveHeadNode; the solver reads
        /// these fields and writes cuts into M.Topology.
        /// </summary>
        public class HeadArm
        {
            /// <summary>
            /// Axis curve of the wall; its parameter range and derivatives give the axis point and
            /// direction at the node.
            /// </summary>
            public Curve C;
            /// <summary>
            /// Model whose Params give justification and flip, and whose Topology receives the
            /// Start or End cut of each layer.
            /// </summary>
            public WallModel M;
            public WallStyle S;
            /// <summary>
            /// Chooses which set of Start or End topology fields and which fill polygon are
            /// written.
            /// </summary>
            public bool IsStart;
            /// <summary>
            /// Direction leaving the node along this arm; only its X and Y are used, for the CCW
            /// sort, the sector angles and the Sign of the frame.
            /// </summary>
            public Vector3d OutDir;
        }

        /// <summary>
        /// Per-arm values precomputed once by ResolveHeadNode so the corner lambda and the layer
        /// ordering do not recompute them for every layer pair.
        /// </summary>
        private class HeadFrame
        {
            public HeadArm Arm;
            /// <summary>
            /// Axis point at the node's parameter; that parameter comes from GetParamVirtualEx, so
            /// the point may lie on the axis extended beyond the curve.
            /// </summary>
            public Point3d AxisPt;
            /// <summary>
            /// Unit tangent taken at the parameter clamped to the curve's range; it follows the
            /// curve direction, not OutDir.
            /// </summary>
            public Vector3d Dir;
            /// <summary>
            /// Left normal of Dir in the XY plane; the layer offsets are measured along it.
            /// </summary>
            public Vector3d NT;
            /// <summary>
            /// +1 when NT and the left normal of OutDir have a non-negative dot product, otherwise
            /// −1, e.g. −1 when OutDir runs against the curve tangent; it converts offsets from the
            /// curve's left to the outgoing arm's left.
            /// </summary>
            public double Sign;
            /// <summary>
            /// Per-layer offset pairs from ComputeLayerOffsets, measured along NT; HeadLeftEdge and
            /// the corner lambda pick Item1 or Item2 according to Sign.
            /// </summary>
            public List<(double, double)> Off;
        }

        // ---------------------------------------------------------------------
        // SETTORE FRA DUE MURI CONSECUTIVI AL NODO
        // ---------------------------------------------------------------------
        // Angolo regolare fra due soli muri: miter strato per strato sugli strati
        // abbinati per FunctionPriority (se l'abbinamento e incompleto, miter unico
        // sugli inviluppi). Angolo degenere o nodo con piu di due muri: trim, con
        // master lo strato piu spesso. Gli strati non abbinati vengono tagliati contro
        // lo strato piu forte dell'altro muro.
        public static void ResolveSector(int totalArms, Point3d nodePos,
                                         Curve cI, WallModel mI, WallStyle sI, bool isStartI, Vector3d outDirI, double angleI,
                                         Curve cJ, WallModel mJ, WallStyle sJ, bool isStartJ, Vector3d outDirJ, double angleJ)
        {
            // Offsets account for justification and flipped normal; both lists are indexed like
            // the style's layers.
            var offI = BimGeomUtils.ComputeLayerOffsets(sI.Layers, mI.Params.JustificationOffset, mI.Params.FlipNormal);
            var offJ = BimGeomUtils.ComputeLayerOffsets(sJ.Layers, mJ.Params.JustificationOffset, mJ.Params.FlipNormal);
            // With no layers on either wall nothing is written, not even the visual 3D parameters.
            if (sI.Layers.Count == 0 || sJ.Layers.Count == 0) return;
            // Creates any missing topology entry so that Topology.Layers[x] can be indexed below;
            // existing entries keep their earlier cuts until overwritten.
            InitLayersTopology(mI, sI.Layers.Count);
            InitLayersTopology(mJ, sJ.Layers.Count);

            // Folds the difference into [0, π]: supplied angles of 10° and 350° give 340°, folded
            // to 20°.
            double diff = Math.Abs(angleJ - angleI);
            if (diff > Math.PI) diff = 2.0 * Math.PI - diff;
            bool degenerate = diff < DEGENERATE_ANGLE_THRESH || Math.Abs(diff - Math.PI) < DEGENERATE_ANGLE_THRESH;
            // Trim replaces miter for nearly overlapping or nearly straight-through arms and
            // whenever the node has more than two arms.
            bool useTrim = degenerate || totalArms > 2;
            if (DebugLog != null) DebugLog($"[TDIAG][SECTOR] bracci={totalArms} I={cI.Handle}:{(isStartI ? "START" : "END")} J={cJ.Handle}:{(isStartJ ? "START" : "END")} angolo={TDiagF(diff * 180.0 / Math.PI)}gr degenere={degenerate} useTrim={useTrim}");

            double maxDistAllowed = Math.Max(sI.Thickness, sJ.Thickness) * REALISM_MULTIPLIER;
            bool nearStraight = totalArms == 2 && Math.PI - diff < NEAR_STRAIGHT_THRESH;
            // Indices of layers already given a cut, so the strongest-layer and residual passes
            // skip them.
            var doneI = new HashSet<int>();
            var doneJ = new HashSet<int>();
            // Strongest means lowest FunctionPriority, first index on ties.
            int strongI = GetStrongestLayerIndex(sI);
            int strongJ = GetStrongestLayerIndex(sJ);

            // Priorita ripetute: abbinamento ordinato dal lato esterno del giunto.
            bool ordered = !useTrim && HasRepeatedPriority(sI, sJ);
            var pairs = new HashSet<(int, int)>();
            if (ordered)
            {
                // Both walls list their layers starting from the face these flags mark as outer,
                // and MatchLayersOrdered keeps the longest common priority sequence, so repeated
                // priorities pair in face order.
                OuterFlagsForward(outDirI, outDirJ, isStartI, isStartJ, out bool iLeftOuter, out bool jLeftOuter);
                foreach (var p in MatchLayersOrdered(sI, LayerOrderFromSide(offI, iLeftOuter), sJ, LayerOrderFromSide(offJ, jLeftOuter)))
                    pairs.Add(p);
                if (DebugLog != null) DebugLog("[TDIAG][LAYERS] abbinamento ordinato dall'esterno: " +
                    string.Join(" ", pairs.OrderBy(p => p.Item1).Select(p => p.Item1 + "<->" + p.Item2)));
            }
            // When not ordered (always in trim mode), a layer whose priority repeats in the other
            // style pairs with each such layer, and the loop below writes its cut once per pair,
            // the last write winning.
            Func<int, int, bool> isPair = (x, y) => ordered
                ? pairs.Contains((x, y))
                : sI.Layers[x].FunctionPriority == sJ.Layers[y].FunctionPriority;

            if (!useTrim)
            {
                // Collects every layer that has at least one partner on the other wall.
                var coveredI = new HashSet<int>();
                var coveredJ = new HashSet<int>();
                for (int x = 0; x < sI.Layers.Count; x++)
                    for (int y = 0; y < sJ.Layers.Count; y++)
                        if (isPair(x, y)) { coveredI.Add(x); coveredJ.Add(y); }
                // A single unpartnered layer on either wall sends the whole joint to one envelope
                // miter; e.g. priorities {1,2,3} against {1,3} leave layer 2 uncovered.
                if (coveredI.Count < sI.Layers.Count || coveredJ.Count < sJ.Layers.Count)
                {
                    if (DebugLog != null) DebugLog($"[TDIAG][LAYERS] abbinamento incompleto ({coveredI.Count}/{sI.Layers.Count} e {coveredJ.Count}/{sJ.Layers.Count} strati): retta di miter sugli inviluppi per tutti gli strati");
                    ApplyEnvelopeMiter(cI, mI, sI.Layers.Count, isStartI, outDirI, offI, cJ, mJ, sJ.Layers.Count, isStartJ, outDirJ, offJ, nodePos, maxDistAllowed, nearStraight);
                    // The early return still refreshes the visual 3D end parameters of both walls.
                    SyncOverallVisualParamsFor3D(mI, isStartI, cI, sI);
                    SyncOverallVisualParamsFor3D(mJ, isStartJ, cJ, sJ);
                    return;
                }
            }

            for (int x = 0; x < sI.Layers.Count; x++)
            {
                for (int y = 0; y < sJ.Layers.Count; y++)
                {
                    if (!isPair(x, y)) continue;
                    if (!useTrim)
                    {
                        // If the miter fails on a joint that is not near-straight, the pair keeps
                        // whatever cuts it already had.
                        if (!ApplySliceMiter(cI, mI.Topology.Layers[x], isStartI, outDirI, offI[x], cJ, mJ.Topology.Layers[y], isStartJ, outDirJ, offJ[y], nodePos, maxDistAllowed, nearStraight)
                            && nearStraight)
                            ApplyFlatButt(cI, mI.Topology.Layers[x], isStartI, cJ, mJ.Topology.Layers[y], isStartJ, nodePos);
                    }
                    else if (sI.Layers[x].Thickness >= sJ.Layers[y].Thickness)
                        ApplySliceTrim(cI, mI.Topology.Layers[x], isStartI, offI[x], cJ, mJ.Topology.Layers[y], isStartJ, nodePos);
                    else
                        ApplySliceTrim(cJ, mJ.Topology.Layers[y], isStartJ, offJ[y], cI, mI.Topology.Layers[x], isStartI, nodePos);
                    // Both layers are marked done whatever the outcome, so the later passes never
                    // cut them again.
                    doneI.Add(x);
                    doneJ.Add(y);
                }
            }

            // Nessuno dei due strati portanti abbinato: si risolvono fra loro.
            if (!doneI.Contains(strongI) && !doneJ.Contains(strongJ))
            {
                if (!useTrim)
                {
                    if (!ApplySliceMiter(cI, mI.Topology.Layers[strongI], isStartI, outDirI, offI[strongI], cJ, mJ.Topology.Layers[strongJ], isStartJ, outDirJ, offJ[strongJ], nodePos, maxDistAllowed, nearStraight)
                        && nearStraight)
                        ApplyFlatButt(cI, mI.Topology.Layers[strongI], isStartI, cJ, mJ.Topology.Layers[strongJ], isStartJ, nodePos);
                }
                else if (sI.Layers[strongI].FunctionPriority < sJ.Layers[strongJ].FunctionPriority
                         || sI.Layers[strongI].Thickness >= sJ.Layers[strongJ].Thickness)
                    ApplySliceTrim(cI, mI.Topology.Layers[strongI], isStartI, offI[strongI], cJ, mJ.Topology.Layers[strongJ], isStartJ, nodePos);
                else
                    ApplySliceTrim(cJ, mJ.Topology.Layers[strongJ], isStartJ, offJ[strongJ], cI, mI.Topology.Layers[strongI], isStartI, nodePos);
                // From here both strongest layers count as done even if their miter failed.
                doneI.Add(strongI);
                doneJ.Add(strongJ);
            }

            // Strati residui: tagliati contro lo strato portante dell'altro muro.
            for (int z = 0; z < sI.Layers.Count; z++)
                if (!doneI.Contains(z))
                    ApplySliceTrim(cJ, mJ.Topology.Layers[strongJ], isStartJ, offJ[strongJ], cI, mI.Topology.Layers[z], isStartI, nodePos, true);
            // Remaining layers of each wall are cut against the other wall's strongest layer with
            // slaveOnly set, so that strongest layer's own cut stays as it was.
            for (int z = 0; z < sJ.Layers.Count; z++)
                if (!doneJ.Contains(z))
                    ApplySliceTrim(cI, mI.Topology.Layers[strongI], isStartI, offI[strongI], cJ, mJ.Topology.Layers[z], isStartJ, nodePos, true);

            // Runs after every layer cut is written because it scans all layers of the model.
            SyncOverallVisualParamsFor3D(mI, isStartI, cI, sI);
            SyncOverallVisualParamsFor3D(mJ, isStartJ, cJ, sJ);
        }

        // ---------------------------------------------------------------------
        // GIUNTO A RAGGIERA (n >= 3 muri al nodo)
        // ---------------------------------------------------------------------
        // I bracci vengono ordinati in senso antiorario; per ogni settore fra bracci
        // consecutivi gli strati abbinati si intersecano sulle proprie linee di bordo.
        // Ogni strato di ogni braccio riceve un taglio Miter; il riempimento d'angolo
        // viene poi triangolato. Settori degeneri o tagli non risolvibili: false.
        public static bool ResolveHeadNode(Point3d nodePos, IList<HeadArm> arms)
        {
            // Returns false and writes nothing for a null list or fewer than three arms.
            if (arms == null || arms.Count < 3) return false; // end-end e angolo semplice restano intatti
            var frames = new List<HeadFrame>();
            double maxThick = 0;
            foreach (var a in arms)
            {
                // Any arm without layers aborts before any topology is touched.
                if (a.S.Layers.Count == 0) return false;
                // The node's parameter may fall outside the curve, so the axis point is taken on
                // the extended curve while the derivative uses the clamped parameter.
                double param = BimGeomUtils.GetParamVirtualEx(a.C, nodePos);
                Point3d axisPt = BimGeomUtils.GetPointVirtual(a.C, param);
                double pClamped = Math.Max(a.C.StartParam, Math.Min(param, a.C.EndParam));
                Vector3d axisDirUnclamped = a.C.GetFirstDerivative(pClamped);
                Vector3d dir = axisDirUnclamped.GetNormal();
                // OutDir is flattened to XY before building its left normal.
                Vector3d outDir2 = new Vector3d(a.OutDir.X, a.OutDir.Y, 0).GetNormal();
                Vector3d nA = new Vector3d(-dir.Y, dir.X, 0);
                Vector3d nO = new Vector3d(-outDir2.Y, outDir2.X, 0);
                // The dot product of the two left normals compares the curve's orientation with
                // the outgoing direction; opposite orientations give −1.
                double sgn = (nA.X * nO.X + nA.Y * nO.Y) >= 0 ? 1.0 : -1.0;
                var off = BimGeomUtils.ComputeLayerOffsets(a.S.Layers, a.M.Params.JustificationOffset, a.M.Params.FlipNormal);
                frames.Add(new HeadFrame { Arm = a, AxisPt = axisPt, Dir = dir, NT = nA, Sign = sgn, Off = off });
                maxThick = Math.Max(maxThick, a.S.Thickness);
            }
            // Sorting by atan2 of OutDir lists arms counterclockwise starting just above −π, so
            // the next index is the next arm CCW and the last wraps to the first.
            var ord = frames.OrderBy(f => Math.Atan2(f.Arm.OutDir.Y, f.Arm.OutDir.X)).ToList();
            int nf = ord.Count;
            // Same realism limit as two-arm joints, based on the thickest arm.
            double maxDist = maxThick * REALISM_MULTIPLIER;
            // Corner of one layer pair in the sector from A to B: A's edge that HeadLeftEdge
            // treats as left and B's opposite edge are intersected as infinite lines; hits farther
            // than maxDist give null.
            Func<HeadFrame, int, HeadFrame, int, Point3d?> corner = (A, iA, B, jB) =>
            {
                double lightOffA = A.Sign > 0 ? A.Off[iA].Item1 : A.Off[iA].Item2;
                double lightOffB = B.Sign > 0 ? B.Off[jB].Item2 : B.Off[jB].Item1;
                Point3d lightA = A.AxisPt + (A.NT * lightOffA);
                Point3d lightB = B.AxisPt + (B.NT * lightOffB);
                var hit = IntersectInfinite(lightA, A.Dir, lightB, B.Dir);
                if (hit.HasValue)
                    return hit.Value.DistanceTo(nodePos) <= maxDist ? hit : (Point3d?)null;
                // Bordi paralleli: se allineati, vertice sulla proiezione del nodo.
                Vector3d connect = lightB - lightA;
                // Parallel edges within 2e-3 of each other are treated as one line and the vertex
                // is the node's projection onto A's edge; distinct parallel lines give null.
                bool parallel = Math.Abs(connect.X * A.Dir.Y - connect.Y * A.Dir.X) <= 2e-3;
                if (!parallel) return null;
                Vector3d toNode = nodePos - lightA;
                return lightA + (A.Dir * (toNode.X * A.Dir.X + toNode.Y * A.Dir.Y));
            };
            if (DebugLog != null) DebugLog($"[TDIAG][HEAD] nodo=({TDiagF(nodePos.X)},{TDiagF(nodePos.Y)}) " +
                $"bracci(ordine antiorario)=[{string.Join(" ; ", ord.Select(f => f.Arm.C.Handle + ":" + (f.Arm.IsStart ? "START" : "END")))}]");
            // Ogni settore fra due bracci consecutivi deve essere non degenere e non riflesso.
            for (int si = 0; si < nf; si++)
            {
                // Sector from one arm to the next CCW; e.g. arms at 0°, 90°, 180° give 90°, 90°,
                // 180° and pass, while arms at 0°, 20°, 40° give a last sector of 320° and the
                // node fails.
                double sector = SectorAngleCCW(ord[si].Arm.OutDir, ord[(si + 1) % nf].Arm.OutDir);
                if (DebugLog != null) DebugLog($"[TDIAG][HEAD] settore {ord[si].Arm.C.Handle}->{ord[(si + 1) % nf].Arm.C.Handle} angolo={TDiagF(sector * 180.0 / Math.PI)}gr");
                if (sector < DEGENERATE_ANGLE_THRESH || sector > Math.PI + DEGENERATE_ANGLE_THRESH)
                {
                    if (DebugLog != null) DebugLog($"[TDIAG][HEAD] FALLBACK: settore sovrapposto o riflesso");
                    return false;
                }
            }
            // I tagli si calcolano tutti prima e si scrivono solo a verifica completa.
            var primarySlices = new List<(HeadFrame F, int idx, Point3d pivot, Vector3d dir)>();
            // Every cut is computed before any write: a false return leaves all arms untouched,
            // because InitLayersTopology and SetSlice run only after this loop.
            var extrPt = new Dictionary<HeadFrame, (Point3d inner, Point3d outer)>();
            // stepPts keeps each arm's nLay + 1 boundary points for the exact tiling; extrPt keeps
            // just its first and last for the fan fallback.
            var stepPts = new Dictionary<HeadFrame, Point3d[]>();
            foreach (HeadFrame F in ord)
            {
                // IndexOf finds each frame by reference; every frame was created separately above,
                // so positions are unique.
                HeadFrame next = ord[(ord.IndexOf(F) + 1) % nf], prev = ord[(ord.IndexOf(F) - 1 + nf) % nf];
                int nLay = F.Arm.S.Layers.Count;
                // Layer indices from the outgoing-left face inward, as HeadLeftEdge ranks them.
                var leftOrder = HeadLayerOrder(F, true);
                // Boundary k on the left half lies on the left edge of layer leftOrder[k], met by
                // the matched layer of the next arm CCW.
                Func<int, Point3d?> ringNext = k => { int i0 = leftOrder[k]; return corner(F, i0, next, MatchSectorLayer(F, i0, next, true)); };
                // Boundary k on the right half lies on the right edge of layer leftOrder[k − 1],
                // met by the matched layer of the previous arm.
                Func<int, Point3d?> ringPrev = i1 => { int lb = leftOrder[i1 - 1]; return corner(prev, MatchSectorLayer(F, lb, prev, false), F, lb); };
                // Signed distance from the axis point along Dir, negated at START ends; positive
                // values lie beyond the axis point in the curve's direction at END and against it
                // at START.
                Func<Point3d, double> ext = lp => ((F.Arm.IsStart ? -1.0 : 1.0) * (lp - F.AxisPt).DotProduct(F.Dir));
                // nLay + 1 boundaries cross the wall: boundary 0 is the left face, boundary nLay
                // the right face, and layer leftOrder[j] lies between boundaries j and j + 1.
                var stepped = new Point3d[nLay + 1];
                for (int k = 0; k <= nLay; k++)
                {
                    Point3d? p;
                    // Left half from the next arm, right half from the previous; e.g. nLay = 3
                    // gives k = 0, 1 from next and k = 2, 3 from prev, while nLay = 2 makes k = 1
                    // the middle boundary.
                    if (2 * k < nLay) p = ringNext(k);
                    else if (2 * k > nLay) p = ringPrev(k);
                    else
                    {
                        Point3d? pn = ringNext(k), pp = ringPrev(k);
                        // The middle boundary takes the candidate with the smaller ext value; if
                        // either candidate is missing the node fails.
                        p = pn.HasValue && pp.HasValue ? (ext(pn.Value) <= ext(pp.Value) ? pn : pp) : null;
                    }
                    if (!p.HasValue)
                    {
                        if (DebugLog != null) DebugLog($"[TDIAG][HEAD] FALLBACK: angolo non risolvibile muro={F.Arm.C.Handle} linea di confine={k}");
                        return false;
                    }
                    stepped[k] = p.Value;
                }
                extrPt[F] = (stepped[0], stepped[nLay]);
                stepPts[F] = stepped;
                for (int j = 0; j < nLay; j++)
                {
                // Layer leftOrder[j] is cut along the line through its two boundary points,
                // pivoting on stepped[j + 1]; coincident points fall back to the axis normal.
                Vector3d cutDir = new Vector3d(stepped[j].X - stepped[j + 1].X, stepped[j].Y - stepped[j + 1].Y, 0);
                if (cutDir.Length < TOLL) cutDir = new Vector3d(-F.Dir.Y, F.Dir.X, 0);
                cutDir = cutDir.GetNormal();
                // A cut whose sine with the axis is below 0.05, about 2.9°, is refused as almost
                // parallel to the wall.
                if (Math.Abs(cutDir.X * F.Dir.Y - cutDir.Y * F.Dir.X) < 0.05)
                {
                    if (DebugLog != null) DebugLog($"[TDIAG][HEAD] FALLBACK: taglio quasi parallelo all'asse muro={F.Arm.C.Handle} strato={leftOrder[j]}");
                    return false;
                }
                primarySlices.Add((F, leftOrder[j], stepped[j + 1], cutDir));
                }
            }

            // Only now are topology entries created, after every check has passed.
            foreach (var arm in arms) InitLayersTopology(arm.M, arm.S.Layers.Count);
            foreach (var ps in primarySlices)
            {
                // Every layer of every arm ends with state "Miter", overwriting any earlier cut at
                // that end.
                SetSlice(ps.F.Arm.M.Topology.Layers[ps.idx], ps.F.Arm.IsStart, ps.pivot, ps.dir, "Miter");
                if (DebugLog != null) DebugLog($"[TDIAG][HEAD] muro={ps.F.Arm.C.Handle}:{(ps.F.Arm.IsStart ? "START" : "END")} strato={ps.idx} <- Miter pivot=({TDiagF(ps.pivot.X)},{TDiagF(ps.pivot.Y)}) dir=({TDiagF(ps.dir.X)},{TDiagF(ps.dir.Y)})");
            }
            // Triangolazione del riempimento d'angolo per il 3D.
            var fillTri = ComputeFillTriangles(ord, extrPt, stepPts, maxThick, out bool fillExact);
            foreach (var F in ord)
            {
                List<Point3d> poly = null;
                // Arms absent from the result get a null fill polygon, clearing any earlier one at
                // that end.
                if (fillTri != null) fillTri.TryGetValue(F, out poly);
                if (F.Arm.IsStart) F.Arm.M.Topology.StartFillPoly = poly;
                else F.Arm.M.Topology.EndFillPoly = poly;
            }
            if (DebugLog != null) DebugLog($"[TDIAG][HEAD] riempimento 3D: {(fillTri == null ? "non calcolabile (nessun riempimento)" : fillTri.Values.Sum(v => v.Count / 3) + " triangoli su " + fillTri.Count + " di " + ord.Count + " bracci" + (fillTri.Count > 0 && fillExact ? " (tassellazione esatta)" : " (ventaglio sulla corda)"))}");
            // Visual end parameters are refreshed after all cuts and fills are set.
            foreach (var F in ord) SyncOverallVisualParamsFor3D(F.Arm.M, F.Arm.IsStart, F.Arm.C, F.Arm.S);
            return true;
        }

        // ---------------------------------------------------------------------
        // RIEMPIMENTO D'ANGOLO: TRIANGOLAZIONE (GEOMETRIA PURA)
        // ---------------------------------------------------------------------
        // Prima strada: tassellazione esatta del contorno a strati. Se non chiudibile,
        // ventaglio sui poligoni di settore; null se nessun riempimento e definito.
        private static Dictionary<HeadFrame, List<Point3d>> ComputeFillTriangles(
            List<HeadFrame> ord,
            Dictionary<HeadFrame, (Point3d inner, Point3d outer)> outer,
            Dictionary<HeadFrame, Point3d[]> stepped,
            double maxConnector,
            out bool exact)
        {
            // exact turns true only when the tiling path supplies the triangles.
            exact = false;
            var tiled = TryExactTiling(ord, stepped);
            if (tiled != null) { exact = true; return tiled; }
            // Fallback: one sector polygon per arm, built on the arms' outer boundary points and a
            // shared apex.
            var rings = ComputeFillPolygons(ord, outer, maxConnector);
            if (rings == null) return null;
            var tri = new Dictionary<HeadFrame, List<Point3d>>();
            foreach (var kv in rings)
            {
                var p = kv.Value;
                var list = new List<Point3d>();
                // Fans from the first vertex: a ring of n points gives n − 2 triangles stored as a
                // flat list, three points each; e.g. a quad gives (p0,p1,p2) and (p0,p2,p3).
                for (int i = 1; i + 1 < p.Count; i++)
                {
                    list.Add(p[0]);
                    list.Add(p[i]);
                    list.Add(p[i + 1]);
                }
                if (list.Count > 0) tri[kv.Key] = list;
            }
            // Null when no arm got a triangle, so the caller treats it as no fill.
            return tri.Count > 0 ? tri : null;
        }

        // TASSELLAZIONE ESATTA DEL RIEMPIMENTO.
        // Il contorno del giunto e formato dai punti a strati (stepped) di ciascun braccio
        // seguiti dall'estremo del braccio successivo. Il poligono, ripulito da vertici
        // duplicati o allineati, deve essere semplice e antiorario; viene poi triangolato
        // a orecchie e ogni triangolo assegnato al braccio proprietario. null se il
        // poligono non e valido.
        private static Dictionary<HeadFrame, List<Point3d>> TryExactTiling(
            List<HeadFrame> ord, Dictionary<HeadFrame, Point3d[]> stepped)
        {
            int nb = ord.Count;
            // Needs at least three arms to close a contour.
            if (nb < 3) return null;
            var pts = new List<Point2d>();
            var owner = new List<int>();
            // All output triangles use the Z of the first arm's first boundary point.
            double zLevel = stepped[ord[0]][0].Z;
            // Each arm contributes its boundary points from stepped[nLay] back to stepped[0]; the
            // next arm's last point ends the strip but is not added, since it opens that arm's own
            // strip. Each vertex records its arm as owner, so the edge leaving it belongs to that
            // arm.
            for (int i = 0; i < nb; i++)
            {
                var A = stepped[ord[i]];
                var B = stepped[ord[(i + 1) % nb]];
                var strip = new List<Point3d>(A.Length + 1);
                for (int k = A.Length - 1; k >= 0; k--) strip.Add(A[k]);
                strip.Add(B[B.Length - 1]);
                for (int k = 0; k + 1 < strip.Count; k++)
                {
                    pts.Add(To2(strip[k]));
                    owner.Add(i);
                }
            }
            // Depura vertici duplicati o allineati.
            bool pruned = true;
            // Removes one duplicate (within 1e-7) or collinear vertex per scan, then rescans until
            // nothing is removed; owners are removed in step.
            while (pruned && pts.Count >= 3)
            {
                pruned = false;
                for (int i = 0; i < pts.Count; i++)
                {
                    int N = pts.Count;
                    Point2d pA = pts[(i - 1 + N) % N], p = pts[i], pB = pts[(i + 1) % N];
                    if (pA.GetDistanceTo(p) <= 1e-7 || Math.Abs(Orient(pA, p, pB)) <= 1e-12)
                    {
                        pts.RemoveAt(i); owner.RemoveAt(i); pruned = true; break;
                    }
                }
            }
            int V = pts.Count;
            if (V < 3) return null;
            double area2 = 0.0; // doppia area con segno (CCW positiva)
            for (int i = 0; i < V; i++)
            {
                Point2d a = pts[i], b = pts[(i + 1) % V];
                area2 += a.X * b.Y - b.X * a.Y;
            }
            // A near-zero doubled area rejects the contour, and so does clockwise order, which the
            // ear clipper does not handle; e.g. a unit square listed CCW gives area2 = 2.
            if (Math.Abs(area2) < 2e-9) return null;
            if (area2 < 0) return null; // il contorno deve essere antiorario (CCW)
            // Niente intersezioni fra lati non adiacenti e niente coincidenze
            // di vertici non adiacenti.
            for (int i = 0; i < V; i++)
                for (int j = i + 1; j < V; j++)
                {
                    // Skips adjacent edges, including the last and first, whose shared vertex is
                    // not a crossing.
                    if (j == i + 1) continue;
                    if (i == 0 && j == V - 1) continue;
                    if (SegmentsCross(pts[i], pts[(i + 1) % V], pts[j], pts[(j + 1) % V])) return null;
                    if (pts[i].GetDistanceTo(pts[j]) <= 1e-7) return null;
                }
            // Nessun vertice puo toccare un lato che non gli appartiene.
            for (int i = 0; i < V; i++)
                for (int j = 0; j < V; j++)
                {
                    // Skips the two edges ending at vertex i; any other edge within 1e-7 of it,
                    // measured to the nearest point of the segment clamped to its ends, rejects
                    // the contour.
                    if (j == i || (j + 1) % V == i) continue;
                    Point2d A = pts[j], B = pts[(j + 1) % V];
                    double segLen = (B.X - A.X) * (B.X - A.X) + (B.Y - A.Y) * (B.Y - A.Y);
                    if (segLen < 1e-18) continue;
                    double en = Math.Max(0, Math.Min(1, ((pts[i].X - A.X) * (B.X - A.X) + (pts[i].Y - A.Y) * (B.Y - A.Y)) / segLen));
                    double dx = pts[i].X - (A.X + en * (B.X - A.X)), dy = pts[i].Y - (A.Y + en * (B.Y - A.Y));
                    if (Math.Sqrt(dx * dx + dy * dy) <= 1e-7) return null;
                }
            // Ear clipping may still stall or leave an ownerless triangle, which also yields null.
            var tris = EarClip(pts, owner);
            if (tris == null) return null;
            var res = new Dictionary<HeadFrame, List<Point3d>>();
            foreach (var t in tris)
            {
                // Owners must be valid arm positions; triangles are then grouped per arm at
                // zLevel.
                if (t.Item4 < 0 || t.Item4 >= nb) return null;
                HeadFrame key = ord[t.Item4];
                if (!res.TryGetValue(key, out var cur)) { cur = new List<Point3d>(); res[key] = cur; }
                cur.Add(new Point3d(pts[t.Item1].X, pts[t.Item1].Y, zLevel));
                cur.Add(new Point3d(pts[t.Item2].X, pts[t.Item2].Y, zLevel));
                cur.Add(new Point3d(pts[t.Item3].X, pts[t.Item3].Y, zLevel));
            }
            return res;
        }

        // Taglio ad orecchie di un poligono semplice CCW con assegnazione dei proprietari:
        // l'orecchio prende il proprietario del vertice precedente, o in mancanza quello
        // del vertice tagliato. Ritorna null su stallo o se resta un triangolo orfano.
        private static List<(int, int, int, int)> EarClip(List<Point2d> P, List<int> owners)
        {
            // remaining holds the indices still on the polygon, and own runs in step with it, one
            // owner per remaining vertex.
            int n0 = P.Count;
            var remaining = new List<int>(n0);
            for (int k = 0; k < n0; k++) remaining.Add(k);
            var own = new List<int>(owners);
            var res = new List<(int, int, int, int)>();
            while (remaining.Count > 3)
            {
                int N = remaining.Count;
                bool cut = false;
                for (int s = 0; s < N; s++)
                {
                    int ia = (s - 1 + N) % N;
                    int a = remaining[ia], b = remaining[s], c = remaining[(s + 1) % N];
                    double d = Orient(P[a], P[b], P[c]);
                    // A collinear vertex is dropped, passing its owner to the previous vertex if
                    // that one had already given its owner away.
                    if (Math.Abs(d) <= 1e-12)
                    {
                        // vertice collineare: rimosso senza generare triangoli
                        if (own[ia] < 0) own[ia] = own[s];
                        remaining.RemoveAt(s); own.RemoveAt(s);
                        cut = true; break;
                    }
                    // With CCW input a negative orientation marks a reflex vertex.
                    if (d < 0) continue; // vertice riflesso, non e un orecchio
                    bool contains = false;
                    foreach (int other in remaining)
                    {
                        if (other == a || other == b || other == c) continue;
                        // Strict tests: a vertex lying exactly on the triangle's border does not
                        // block the ear.
                        if (Orient(P[a], P[b], P[other]) > 1e-12 && Orient(P[b], P[c], P[other]) > 1e-12 && Orient(P[c], P[a], P[other]) > 1e-12) { contains = true; break; }
                    }
                    if (contains) continue;
                    // The ear a-b-c takes a's owner, i.e. the owner of edge a→b, or b's if a's is
                    // spent; a is then marked spent (−1), so a later ear starting at a takes its
                    // middle vertex's owner instead.
                    res.Add((a, b, c, own[ia] >= 0 ? own[ia] : own[s]));
                    own[ia] = -1; remaining.RemoveAt(s); own.RemoveAt(s);
                    cut = true; break;
                }
                // A full pass with no cut means no ear was found; the method gives up.
                if (!cut) return null;
            }
            // ultimi tre: proprietario del primo vertice ancora assegnato
            int lastOwn = -1;
            // The last triangle takes the first non-spent owner among the three remaining
            // vertices, or −1 if all are spent.
            foreach (int o in own) if (o >= 0) { lastOwn = o; break; }
            res.Add((remaining[0], remaining[1], remaining[2], lastOwn));
            // I triangoli senza proprietario ereditano quello di un triangolo adiacente
            // (due vertici in comune), finche possibile.
            bool repaired = true;
            // Each pass gives an unowned triangle the owner of an owned triangle sharing an edge;
            // passes repeat while anything changes.
            while (repaired)
            {
                repaired = false;
                for (int ti = 0; ti < res.Count; ti++)
                {
                    if (res[ti].Item4 >= 0) continue;
                    for (int oi = 0; oi < res.Count; oi++)
                    {
                        if (oi == ti || res[oi].Item4 < 0) continue;
                        if (SharedVertices(res[ti], res[oi]) >= 2)
                        {
                            res[ti] = (res[ti].Item1, res[ti].Item2, res[ti].Item3, res[oi].Item4);
                            repaired = true;
                            break;
                        }
                    }
                }
            }
            // A triangle still without owner makes the whole tiling fail.
            foreach (var t in res) { if (t.Item4 < 0) return null; }
            return res;
        }

        /// <summary>
        /// Counts vertices of x also present in y; a count of two means the triangles share an
        /// edge.
        /// </summary>
        private static int SharedVertices((int, int, int, int) x, (int, int, int, int) y)
        {
            int n = 0;
            int[] xs = { x.Item1, x.Item2, x.Item3 };
            int[] ys = { y.Item1, y.Item2, y.Item3 };
            foreach (int a in xs) foreach (int b in ys) if (a == b) { n++; break; }
            return n;
        }

        // Per ogni braccio il poligono di settore fra il braccio e il successivo, chiuso
        // sull'apice del riempimento. null se manca l'apice o un connettore supera la soglia.
        private static Dictionary<HeadFrame, List<Point3d>> ComputeFillPolygons(
            List<HeadFrame> ord,
            Dictionary<HeadFrame, (Point3d inner, Point3d outer)> outer,
            double maxConnector)
        {
            // Without a valid apex there is no fan fallback.
            var apex = ComputeFillApex(ord, outer);
            if (!apex.HasValue) return null;
            int n = ord.Count;
            var rings = new Dictionary<HeadFrame, List<Point3d>>();
            for (int i = 0; i < n; i++)
            {
                var a = ord[i];
                var b = ord[(i + 1) % n];
                var aP = outer[a];
                var bP = outer[b];
                // Gap between this arm's stepped[0] point and the next arm's stepped[nLay] point;
                // one gap above maxConnector, which ResolveHeadNode passes as the thickest arm's
                // thickness, discards the whole fill.
                double connB = aP.inner.DistanceTo(bP.outer);
                if (connB > maxConnector) return null;
                // Duplicati consecutivi rimossi.
                var ring = new List<Point3d>
                {
                    outer[a].outer, outer[a].inner, outer[b].outer, apex.Value
                };
                // Ring: this arm's stepped[nLay] and stepped[0], the next arm's stepped[nLay],
                // then the apex; coincident neighbours are merged.
                ring = DedupeRing(ring);
                // Degenerate rings, with fewer than 3 points or an area below tolerance, are
                // skipped rather than failed, so that arm gets no fan.
                if (ring.Count < 3) continue;
                double areaSum = 0;
                for (int k = 0; k < ring.Count; k++)
                {
                    var p0 = ring[k];
                    var p1 = ring[(k + 1) % ring.Count];
                    areaSum += p0.X * p1.Y - p1.X * p0.Y;
                }
                if (Math.Abs(areaSum) < 2e-9) continue;
                // A four-point ring whose opposite sides cross forms a bow-tie and is skipped too.
                if (ring.Count == 4 &&
                    (SegmentsCross(To2(ring[0]), To2(ring[1]), To2(ring[2]), To2(ring[3])) ||
                     SegmentsCross(To2(ring[1]), To2(ring[2]), To2(ring[3]), To2(ring[0]))))
                    continue;
                rings[a] = ring;
            }
            return rings;
        }

        private static Point2d To2(Point3d p) => new Point2d(p.X, p.Y);

        // Rimuove vertici duplicati consecutivi (anche il ciclo chiuso) da un anello.
        private static List<Point3d> DedupeRing(List<Point3d> pts)
        {
            // Keeps a point only if it is more than 1e-7 from the last kept one, then drops tail
            // points matching the first; e.g. A, A, B, A becomes A, B.
            var res = new List<Point3d>(pts.Count);
            foreach (var p in pts)
            {
                if (res.Count == 0 || res[res.Count - 1].DistanceTo(p) > 1e-7) res.Add(p);
            }
            while (res.Count > 1 && res[0].DistanceTo(res[res.Count - 1]) <= 1e-7) res.RemoveAt(res.Count - 1);
            return res;
        }

        // Apice del riempimento: centroide del poligono formato dai primi punti di contorno
        // dei bracci ordinati. null se il poligono e degenere, si autointerseca o il
        // centroide ne cade fuori.
        private static Point3d? ComputeFillApex(List<HeadFrame> ord, Dictionary<HeadFrame, (Point3d inner, Point3d outer)> outer)
        {
            int n = ord.Count;
            if (n < 3) return null;
            var v = new Point2d[n];
            // One vertex per arm, its stepped[0] point, in the arms' CCW order.
            for (int i = 0; i < n; i++)
                v[i] = new Point2d(outer[ord[i]].inner.X, outer[ord[i]].inner.Y);
            // A is twice the signed area; a value near zero means the points are collinear.
            double A = 0;
            for (int i = 0; i < n; i++)
            {
                var p0 = v[i];
                var p1 = v[(i + 1) % n];
                A += p0.X * p1.Y - p1.X * p0.Y;
            }
            if (Math.Abs(A) < 2e-9) return null;
            // Rejects a self-crossing polygon, skipping adjacent edges.
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    if (j == i + 1) continue;
                    if (i == 0 && j == n - 1) continue;
                    if (SegmentsCross(v[i], v[(i + 1) % n], v[j], v[(j + 1) % n])) return null;
                }
            // Standard polygon centroid, dividing by 3A since A is the doubled area; e.g. square
            // (0,0),(1,0),(1,1),(0,1) gives sums 3 and 3 with A = 2, so (0.5, 0.5).
            double cx = 0, cy = 0;
            for (int i = 0; i < n; i++)
            {
                var p0 = v[i];
                var p1 = v[(i + 1) % n];
                double c = p0.X * p1.Y - p1.X * p0.Y;
                cx += (p0.X + p1.X) * c;
                cy += (p0.Y + p1.Y) * c;
            }
            cx /= 3.0 * A;
            cy /= 3.0 * A;
            // The centroid must fall inside the polygon or there is no apex; Z comes from the
            // first arm's point.
            if (!PointInPolygon(cx, cy, v)) return null;
            return new Point3d(cx, cy, outer[ord[0]].inner.Z);
        }

        /// <summary>
        /// Twice the signed area of p, q, r: positive when r lies left of p→q, e.g.
        /// (0,0),(1,0),(0,1) gives 1.
        /// </summary>
        private static double Orient(Point2d p, Point2d q, Point2d r)
        {
            return (q.X - p.X) * (r.Y - p.Y) - (q.Y - p.Y) * (r.X - p.X);
        }

        private static bool SegmentsCross(Point2d a, Point2d b, Point2d c, Point2d d)
        {
            // Solo incroci propri strettamente interni.
            double d1 = Orient(a, b, c);
            // Proper crossings only: touching at an endpoint or collinear overlap gives false,
            // because zero orientations fail every strict test.
            double d2 = Orient(a, b, d);
            double d3 = Orient(c, d, a);
            double d4 = Orient(c, d, b);
            return ((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) &&
                   ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0));
        }

        /// <summary>
        /// Even-odd rule with a ray toward +X: each edge straddling y whose crossing lies to the
        /// right toggles inside; points on the boundary may go either way.
        /// </summary>
        private static bool PointInPolygon(double x, double y, Point2d[] v)
        {
            bool inside = false;
            int n = v.Length;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                if (((v[i].Y > y) != (v[j].Y > y)) &&
                    (x < (v[j].X - v[i].X) * (y - v[i].Y) / (v[j].Y - v[i].Y) + v[i].X))
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        // Angolo (CCW) dalla direzione OUT del muro A a quella del muro B, via cross/dot.
        private static double SectorAngleCCW(Vector3d a, Vector3d b)
        {
            // Result in [0, 2π): a = (1,0), b = (0,−1) gives atan2(−1, 0) = −π/2, shifted to 3π/2.
            double ang = Math.Atan2(a.X * b.Y - a.Y * b.X, a.X * b.X + a.Y * b.Y);
            if (ang < 0) ang += 2.0 * Math.PI;
            return ang;
        }

        // Vero se almeno uno dei due stili ha una FunctionPriority ripetuta.
        private static bool HasRepeatedPriority(WallStyle a, WallStyle b)
        {
            // Each style is checked on its own, so a priority present once in each style does not
            // count.
            foreach (var style in new[] { a, b })
            {
                var seen = new HashSet<int>();
                foreach (WallLayer layer in style.Layers)
                    if (!seen.Add(layer.FunctionPriority)) return true;
            }
            return false;
        }

        // Indici degli strati ordinati per offset sinistro: decrescente se si parte da
        // sinistra, crescente altrimenti (a parita, per indice).
        private static List<int> LayerOrderFromSide(List<(double, double)> off, bool leftFirst)
        {
            // Sorted on Item1 only; the index tie-break keeps the order deterministic.
            var idx = Enumerable.Range(0, off.Count);
            return (leftFirst ? idx.OrderByDescending(i => off[i].Item1) : idx.OrderBy(i => off[i].Item1))
                .ThenBy(i => i).ToList();
        }

        // Abbinamento dei moduli di due pareti lungo ordini dati: sottosequenza comune
        // piu lunga delle FunctionPriority. Gli indici non abbinati restano fuori.
        private static List<(int, int)> MatchLayersOrdered(WallStyle sA, List<int> ordA, WallStyle sB, List<int> ordB)
        {
            int nA = ordA.Count, nB = ordB.Count;
            // reach[i, j] is the length of the longest common priority sequence of ordA from i and
            // ordB from j; row nA and column nB stay 0.
            var reach = new int[nA + 1, nB + 1];
            for (int i = nA - 1; i >= 0; i--)
                for (int j = nB - 1; j >= 0; j--)
                    reach[i, j] = sA.Layers[ordA[i]].FunctionPriority == sB.Layers[ordB[j]].FunctionPriority
                        ? reach[i + 1, j + 1] + 1 : Math.Max(reach[i + 1, j], reach[i, j + 1]);
            var res = new List<(int, int)>();
            int ii = 0, jj = 0;
            // Walks from the front, taking a match only when it lies on an optimal path, otherwise
            // advancing the side that keeps the larger remainder, A on ties. E.g. priorities
            // [1,2,1] and [1,1] pair positions 0–0 and 2–1; the pairs hold layer indices, not
            // positions.
            while (ii < nA && jj < nB)
            {
                if (sA.Layers[ordA[ii]].FunctionPriority == sB.Layers[ordB[jj]].FunctionPriority
                    && reach[ii, jj] == reach[ii + 1, jj + 1] + 1)
                {
                    res.Add((ordA[ii], ordB[jj]));
                    ii++; jj++;
                }
                else if (reach[ii + 1, jj] >= reach[ii, jj + 1]) ii++;
                else jj++;
            }
            return res;
        }

        // Per ciascuno dei due muri indica se il lato sinistro e quello esterno del giunto.
        private static void OuterFlagsForward(Vector3d outDirI, Vector3d outDirJ, bool isStartI, bool isStartJ,
                                              out bool iLeftIsOuter, out bool jLeftIsOuter)
        {
            // Same outward-angle test as ApplySliceMiter, so ordered matching and the miter agree
            // on which edge is outer; flags are inverted for START ends.
            double crossOut = outDirI.X * outDirJ.Y - outDirI.Y * outDirJ.X;
            double dotOut = outDirI.X * outDirJ.X + outDirI.Y * outDirJ.Y;
            double angleOut = Math.Atan2(crossOut, dotOut);
            if (angleOut < 0) angleOut += 2.0 * Math.PI;
            bool reflex = angleOut > Math.PI;
            iLeftIsOuter = reflex ? crossOut > 0.0 : crossOut < 0.0;
            jLeftIsOuter = reflex ? crossOut < 0.0 : crossOut > 0.0;
            if (isStartI) iLeftIsOuter = !iLeftIsOuter;
            if (isStartJ) jLeftIsOuter = !jLeftIsOuter;
        }

        // Bordo sinistro dello strato visto dalla direzione uscente del braccio.
        private static double HeadLeftEdge(HeadFrame f, int idx)
        {
            // With Sign −1 the curve's left is the arm's right, so the edge is mirrored by
            // negating Item2.
            return f.Sign > 0 ? f.Off[idx].Item1 : -f.Off[idx].Item2;
        }

        /// <summary>
        /// Layer indices ranked by HeadLeftEdge, from the left face (descending) or from the right
        /// (ascending), ties by index.
        /// </summary>
        private static List<int> HeadLayerOrder(HeadFrame f, bool fromLeft)
        {
            var idx = Enumerable.Range(0, f.Off.Count);
            return (fromLeft ? idx.OrderByDescending(i => HeadLeftEdge(f, i)) : idx.OrderBy(i => HeadLeftEdge(f, i)))
                .ThenBy(i => i).ToList();
        }

        // Strato del braccio N abbinato allo strato i del braccio F nel settore comune;
        // senza abbinamento, lo strato di pari posizione (limitata) nell'ordine di N.
        private static int MatchSectorLayer(HeadFrame F, int i, HeadFrame N, bool fIsLeftOfSector)
        {
            HeadFrame left = fIsLeftOfSector ? F : N;
            HeadFrame right = fIsLeftOfSector ? N : F;
            // The sector's left arm is listed from its left face and the right arm from its right
            // face, so both orders start at the faces that look into the shared sector.
            var leftOrd = HeadLayerOrder(left, true);
            var rightOrd = HeadLayerOrder(right, false);
            foreach (var m in MatchLayersOrdered(left.Arm.S, leftOrd, right.Arm.S, rightOrd))
            {
                if (fIsLeftOfSector ? m.Item1 == i : m.Item2 == i)
                    return fIsLeftOfSector ? m.Item2 : m.Item1;
            }
            var ownOrd = fIsLeftOfSector ? leftOrd : rightOrd;
            var otherOrd = fIsLeftOfSector ? rightOrd : leftOrd;
            // Fallback by rank, clamped to the other arm's layer count; e.g. rank 3 against an arm
            // with two layers maps to rank min(3, 1) = 1.
            return otherOrd[Math.Min(ownOrd.IndexOf(i), otherOrd.Count - 1)];
        }

        // Strato dell'altro stile con la stessa FunctionPriority e indice piu vicino;
        // in mancanza, il suo strato piu forte.
        private static int MatchLayer(int i, WallStyle self, WallStyle other)
        {
            // Only a strictly smaller distance replaces the best, so ties keep the lower index;
            // e.g. i = 2 with matches at 1 and 3 picks 1.
            int priority = self.Layers[i].FunctionPriority;
            int best = -1;
            int bestDist = int.MaxValue;
            for (int k = 0; k < other.Layers.Count; k++)
            {
                if (other.Layers[k].FunctionPriority != priority) continue;
                int dist = Math.Abs(k - i);
                if (dist < bestDist)
                {
                    bestDist = dist;
                    best = k;
                }
            }
            return best < 0 ? GetStrongestLayerIndex(other) : best;
        }

        // ====================================================================
        // GIUNTO A T: l'estremita del muro cEnd si attesta sulla faccia del muro cSide.
        // Estremita collineare: taglio pieno ortogonale (TrimCollinear).
        // ====================================================================
        public static void ResolveSideArm(Point3d nodePos,
                                          Curve cSide, WallModel mSide, WallStyle sSide, bool sideLeftHit_IGNORED,
                                          Curve cEnd, WallModel mEnd, WallStyle sEnd, bool isStartEnd)
        {
            if (DebugLog != null) DebugLog($"[TDIAG][S2] ResolveSideArm master={cSide.Handle} slave={cEnd.Handle} estremo={(isStartEnd ? "START" : "END")} nodePos=({TDiagF(nodePos.X)},{TDiagF(nodePos.Y)}) spessM={TDiagF(sSide.Thickness)} spessS={TDiagF(sEnd.Thickness)} layersSlave={sEnd.Layers.Count}");
            // Clears the fill polygon at this end, since this joint produces no corner fill.
            if (isStartEnd) mEnd.Topology.StartFillPoly = null; else mEnd.Topology.EndFillPoly = null;
            // Side-wall direction at the node's parameter, and its left normal for the face
            // offsets.
            Vector3d dir = cSide.GetFirstDerivative(BimGeomUtils.GetParamVirtualEx(cSide, nodePos)).GetNormal();
            Vector3d norm = new Vector3d(-dir.Y, dir.X, 0).GetNormal();
            Vector3d dirS;
            try
            {
                // If the derivative throws, the X axis is used as the end direction.
                dirS = cEnd.GetFirstDerivative(isStartEnd ? cEnd.StartParam : cEnd.EndParam).GetNormal();
            }
            catch
            {
                dirS = Vector3d.XAxis;
            }
            // All'estremita START la direzione va negata, come per END entra nel nodo.
            if (isStartEnd) dirS = dirS.Negate();
            // Collinear when the cross product of the two unit directions is below TOLL.
            double cross = dir.X * dirS.Y - dir.Y * dirS.X;
            if (Math.Abs(cross) < TOLL) {
                if (DebugLog != null) DebugLog($"[TDIAG][S2] ramo COLLINEARE (cross={TDiagF(cross)}) -> TrimCollinear, non T-Junction");
                // Every layer gets a cut through the node, perpendicular to the end direction,
                // marked TrimCollinear.
                Vector3d co = new Vector3d(-dirS.Y, dirS.X, 0).GetNormal();
                InitLayersTopology(mEnd, sEnd.Layers.Count);
                for (int ei = 0; ei < sEnd.Layers.Count; ei++)
                {
                    var topoE = mEnd.Topology.Layers[ei];
                    if (isStartEnd) { topoE.StartSlicePivot = nodePos; topoE.StartSliceDir = co; topoE.StartJoinState = "TrimCollinear"; }
                    else { topoE.EndSlicePivot = nodePos; topoE.EndSliceDir = co; topoE.EndJoinState = "TrimCollinear"; }
                }
                SyncOverallVisualParamsFor3D(mEnd, isStartEnd, cEnd, sEnd);
                return;
            }
            // Whole-wall face offsets of the side wall, not per layer.
            BimGeomUtils.ComputeOffsets(sSide.Thickness, mSide.Params.JustificationOffset, out double oLeft, out double oRight);
            if (mSide.Params.FlipNormal) BimGeomUtils.FlipOffsets(ref oLeft, ref oRight);
            // Faccia del muro maestro rivolta verso il muro che si attesta.
            Point3d fL = nodePos + (norm * oLeft);
            Point3d fR = nodePos + (norm * oRight);
            // Probe point 2 × side-wall thickness back along the ending wall, e.g. 0.60 for a 0.30
            // wall; the face nearer to it is the one facing the ending wall.
            Point3d pivotInside = nodePos - (dirS * (sSide.Thickness * 2.0));
            double chosenOffset = pivotInside.DistanceTo(fL) < pivotInside.DistanceTo(fR) ? oLeft : oRight;
            Point3d pivot = nodePos + (norm * chosenOffset);
            if (DebugLog != null) DebugLog($"[TDIAG][S2] ramo T: dirM=({TDiagF(dir.X)},{TDiagF(dir.Y)}) dirS=({TDiagF(dirS.X)},{TDiagF(dirS.Y)}) cross={TDiagF(cross)} distL={TDiagF(oLeft)} distR={TDiagF(oRight)} faceScelta={TDiagF(chosenOffset)} pivot=({TDiagF(pivot.X)},{TDiagF(pivot.Y)})");
            InitLayersTopology(mEnd, sEnd.Layers.Count);
            for (int ei = 0; ei < sEnd.Layers.Count; ei++)
            {
                var topoE = mEnd.Topology.Layers[ei];
                // Every layer of the ending wall gets the same cut: along the side wall's
                // direction through the chosen face, state "T-Junction".
                if (isStartEnd) { topoE.StartSlicePivot = pivot; topoE.StartSliceDir = dir; topoE.StartJoinState = "T-Junction"; }
                else { topoE.EndSlicePivot = pivot; topoE.EndSliceDir = dir; topoE.EndJoinState = "T-Junction"; }
            }
            SyncOverallVisualParamsFor3D(mEnd, isStartEnd, cEnd, sEnd);
        }

        public static void ForceMutualMiter(Point3d nodePos,
                                             Curve cI, WallModel mI, WallStyle sI, bool isStartI, Vector3d outDirI,
                                             Curve cJ, WallModel mJ, WallStyle sJ, bool isStartJ, Vector3d outDirJ)
        {
            // Unlike the other entry points it does not create topology entries, so every layer
            // index must already be present in both models.
            var offI = BimGeomUtils.ComputeLayerOffsets(sI.Layers, mI.Params.JustificationOffset, mI.Params.FlipNormal);
            var offJ = BimGeomUtils.ComputeLayerOffsets(sJ.Layers, mJ.Params.JustificationOffset, mJ.Params.FlipNormal);
            double maxDistAllowed = Math.Max(sI.Thickness, sJ.Thickness) * REALISM_MULTIPLIER;
            // Miter fra ogni coppia di strati dei due muri.
            for (int i = 0; i < sI.Layers.Count; i++)
                for (int j = 0; j < sJ.Layers.Count; j++)
                    ApplySliceMiter(cI, mI.Topology.Layers[i], isStartI, outDirI, offI[i], cJ, mJ.Topology.Layers[j], isStartJ, outDirJ, offJ[j], nodePos, maxDistAllowed);
            SyncOverallVisualParamsFor3D(mI, isStartI, cI, sI);
            SyncOverallVisualParamsFor3D(mJ, isStartJ, cJ, sJ);
        }


        private static bool ApplySliceMiter(Curve cI, WallLayerTopology topoI, bool isStartI, Vector3d outDirI, (double, double) offI,
                                         Curve cJ, WallLayerTopology topoJ, bool isStartJ, Vector3d outDirJ, (double, double) offJ,
                                         Point3d nodePos, double maxDistAllowed, bool nearStraight = false)
        {
            // End tangents follow the curve direction, whichever end is at the node.
            var tanI = GetTangent(cI, isStartI);
            var tanJ = GetTangent(cJ, isStartJ);

            // Lato esterno del giunto per ciascun muro, dalle direzioni uscenti.
            double crossOut = outDirI.X * outDirJ.Y - outDirI.Y * outDirJ.X;
            double dotOut = outDirI.X * outDirJ.X + outDirI.Y * outDirJ.Y;
            double angleOut = Math.Atan2(crossOut, dotOut);
            if (angleOut < 0) angleOut += 2.0 * Math.PI;

            // The flags choose, for each wall, which edge of the layer (Item1 or Item2) is treated
            // as outer; they are inverted for START ends.
            bool isOuterCornerOutDir = angleOut > Math.PI;
            bool masterOuter = isOuterCornerOutDir ? crossOut > 0.0 : crossOut < 0.0;
            bool slaveOuter = isOuterCornerOutDir ? crossOut < 0.0 : crossOut > 0.0;
            if (isStartI) masterOuter = !masterOuter;
            if (isStartJ) slaveOuter = !slaveOuter;

            double distMasterSide = masterOuter ? offI.Item1 : offI.Item2;
            double distSlaveSide = slaveOuter ? offJ.Item1 : offJ.Item2;

            // Points on the chosen edges at the node's projection on each axis; the edge lines run
            // along the end tangents.
            Point3d offPtI = GetOffsetPoint(cI, distMasterSide, nodePos);
            Point3d offPtJ = GetOffsetPoint(cJ, distSlaveSide, nodePos);

            // Outer corner: intersection of the two outer edge lines, null when the tangents are
            // parallel within TOLL.
            Point3d? hitMasterOuter = IntersectInfinite(offPtI, tanI, offPtJ, tanJ);

            Point3d othptI = GetOffsetPoint(cI, !masterOuter ? offI.Item1 : offI.Item2, nodePos);
            Point3d othptJ = GetOffsetPoint(cJ, !slaveOuter ? offJ.Item1 : offJ.Item2, nodePos);
            // Inner corner from the opposite edges; the cut runs from the outer corner toward it.
            Point3d? hitMasterInner = IntersectInfinite(othptI, tanI, othptJ, tanJ);

            if (hitMasterOuter.HasValue && hitMasterInner.HasValue)
            {
                // Se l'intersezione esterna eccede la soglia di distanza realistica, l'angolo e incompatibile per una giunzione locale pulita
                bool tooFar = hitMasterOuter.Value.DistanceTo(nodePos) > maxDistAllowed;

                // Fails if the outer corner lies beyond maxDistAllowed, or, on near-straight
                // joints, if the inner one does.
                if (!tooFar && (!nearStraight || hitMasterInner.Value.DistanceTo(nodePos) <= maxDistAllowed))
                {
                    // E.g. outer corner (0,0) and inner (0.3,0.3) give direction (0.707, 0.707).
                    Vector3d sliceDir = (hitMasterInner.Value - hitMasterOuter.Value).GetNormal();
                    if (sliceDir.Length < TOLL) sliceDir = new Vector3d(-tanI.Y, tanI.X, 0).GetNormal();

                    // Angolo quasi piatto: il taglio non deve scostarsi troppo dalla
                    // direzione d'interfaccia fra le due estremita.
                    bool ok = true;
                    // Without an interface direction (tangents within 60° as oriented there) the
                    // slant check is skipped.
                    if (nearStraight && TryInterfaceDir(cI, isStartI, cJ, isStartJ, out var iface))
                        ok = Math.Abs(sliceDir.X * iface.X + sliceDir.Y * iface.Y) >= Math.Cos(MITER_MAX_SLANT);

                    if (ok)
                    {
                        // Both layers share pivot and direction, so their cut faces coincide.
                        SetSlice(topoI, isStartI, hitMasterOuter.Value, sliceDir, "Miter");
                        SetSlice(topoJ, isStartJ, hitMasterOuter.Value, sliceDir, "Miter");
                        return true;
                    }
                }
            }
            if (DebugLog != null) DebugLog($"[TDIAG][MITER] NON applicabile muri={cI.Handle}:{(isStartI ? "START" : "END")} / {cJ.Handle}:{(isStartJ ? "START" : "END")} hitOut={(hitMasterOuter.HasValue ? TDiagF(hitMasterOuter.Value.DistanceTo(nodePos)) : "null")} hitIn={(hitMasterInner.HasValue ? TDiagF(hitMasterInner.Value.DistanceTo(nodePos)) : "null")} limite={TDiagF(maxDistAllowed)}");
            // false means nothing was written.
            return false;
        }

        // Direzione dell'interfaccia fra due estremita: perpendicolare alla differenza
        // delle tangenti orientate verso il nodo. False se le tangenti sono troppo vicine.
        private static bool TryInterfaceDir(Curve cA, bool isStartA, Curve cB, bool isStartB, out Vector3d dir)
        {
            // Both tangents are oriented the same way relative to their own end: kept at START,
            // reversed at END.
            Vector3d dA = GetTangent(cA, isStartA); if (!isStartA) dA = dA.Negate();
            Vector3d dB = GetTangent(cB, isStartB); if (!isStartB) dB = dB.Negate();
            Vector3d n = dA - dB;
            dir = Vector3d.XAxis;
            // Both are unit vectors, so |dA − dB| = 2 sin(θ/2) with θ the angle between them; a
            // value below 1 means θ < 60° and no interface.
            if (n.Length < 1.0) return false;
            n = n.GetNormal();
            // Perpendicular to the difference; e.g. a wall along +X ending at the node and one
            // starting there along +X give dA = (−1,0), dB = (1,0), n = (−1,0), dir = (0,−1), a
            // cut square to both.
            dir = new Vector3d(-n.Y, n.X, 0);
            return true;
        }

        // Miter against the full envelope of the two walls at the node, instead of pairing
        // layer by layer. The miter is computed once between the outermost faces of each
        // wall, and the same slice is copied to every layer of both walls. When the miter
        // is not applicable on a near-straight joint, a flat butt cut is used instead.
        // Multilayer joints are then marked as closed miters.
        private static void ApplyEnvelopeMiter(Curve cI, WallModel mI, int nI, bool isStartI, Vector3d outDirI, List<(double, double)> offI,
                                               Curve cJ, WallModel mJ, int nJ, bool isStartJ, Vector3d outDirJ, List<(double, double)> offJ,
                                               Point3d nodePos, double maxDistAllowed, bool nearStraight)
        {
            // Envelope offsets: largest Item1 and smallest Item2 over all layers; e.g. (0.15,
            // 0.05) and (0.05, −0.15) give (0.15, −0.15).
            var outerI = (offI.Max(o => o.Item1), offI.Min(o => o.Item2));
            var outerJ = (offJ.Max(o => o.Item1), offJ.Min(o => o.Item2));
            // Layer 0 carries the envelope cut, which is then copied to the other layers.
            var topoI = mI.Topology.Layers[0];
            var topoJ = mJ.Topology.Layers[0];
            if (!ApplySliceMiter(cI, topoI, isStartI, outDirI, outerI, cJ, topoJ, isStartJ, outDirJ, outerJ, nodePos, maxDistAllowed, nearStraight)
                && nearStraight) ApplyFlatButt(cI, topoI, isStartI, cJ, topoJ, isStartJ, nodePos);

            // If the miter failed on a joint that is not near-straight, layer 0 keeps its earlier
            // cut and that is what gets copied.
            CopySliceToAllLayers(mI, isStartI, nI);
            CopySliceToAllLayers(mJ, isStartJ, nJ);
            // When both walls have a single layer the state stays plain "Miter".
            if (nI > 1 || nJ > 1)
            {
                CloseAllLayers(mI, isStartI, nI);
                CloseAllLayers(mJ, isStartJ, nJ);
            }
        }

        /// <summary>
        /// Only "Miter" states at the given end become "MiterClosed"; butt and trim states stay as
        /// they are.
        /// </summary>
        private static void CloseAllLayers(WallModel m, bool isStart, int layerCount)
        {
            for (int i = 0; i < layerCount; i++)
            {
                var t = m.Topology.Layers[i];
                if (isStart) { if (t.StartJoinState == "Miter") t.StartJoinState = "MiterClosed"; }
                else { if (t.EndJoinState == "Miter") t.EndJoinState = "MiterClosed"; }
            }
        }

        /// <summary>
        /// Copies layer 0's pivot, direction and state at the given end to layers 1 to count − 1;
        /// the other end is untouched.
        /// </summary>
        private static void CopySliceToAllLayers(WallModel m, bool isStart, int layerCount)
        {
            var t0 = m.Topology.Layers[0];
            for (int i = 1; i < layerCount; i++)
            {
                var ti = m.Topology.Layers[i];
                if (isStart) { ti.StartSlicePivot = t0.StartSlicePivot; ti.StartSliceDir = t0.StartSliceDir; ti.StartJoinState = t0.StartJoinState; }
                else { ti.EndSlicePivot = t0.EndSlicePivot; ti.EndSliceDir = t0.EndSliceDir; ti.EndJoinState = t0.EndJoinState; }
            }
        }

        private static void ApplyFlatButt(Curve cI, WallLayerTopology topoI, bool isStartI, Curve cJ, WallLayerTopology topoJ, bool isStartJ, Point3d nodePos)
        {
            // Both cuts pivot at the node; by default each runs along its own wall's end normal.
            Vector3d dirI = GetTangent(cI, isStartI);
            Vector3d dirJ = GetTangent(cJ, isStartJ);
            Vector3d sliceNormalI = new Vector3d(-dirI.Y, dirI.X, 0).GetNormal();
            Vector3d sliceNormalJ = new Vector3d(-dirJ.Y, dirJ.X, 0).GetNormal();
            // Se disponibile, taglio comune sulla direzione d'interfaccia.
            if (TryInterfaceDir(cI, isStartI, cJ, isStartJ, out Vector3d iface))
            {
                // When an interface direction exists both walls share it, so the two cut faces
                // coincide.
                sliceNormalI = iface;
                sliceNormalJ = iface;
            }
            if (DebugLog != null) DebugLog($"[TDIAG][BUTT] giunto piatto con cap muri={cI.Handle}:{(isStartI ? "START" : "END")} / {cJ.Handle}:{(isStartJ ? "START" : "END")} nodo=({TDiagF(nodePos.X)},{TDiagF(nodePos.Y)})");

            if (topoI != null) SetSlice(topoI, isStartI, nodePos, sliceNormalI, "MasterTrimCollinear");
            if (topoJ != null) SetSlice(topoJ, isStartJ, nodePos, sliceNormalJ, "TrimCollinear");
        }


        private static void ApplySliceTrim(Curve cMaster, WallLayerTopology topoM, bool isStartM, (double, double) offM,
                                          Curve cSlave, WallLayerTopology topoS, bool isStartS,
                                          Point3d nodePos, bool slaveOnly = false)
        {
            var tanM = GetTangent(cMaster, isStartM);
            var tanS = GetTangent(cSlave, isStartS);
            if (isStartS) tanS = tanS.Negate(); // direzione dello slave entrante nel nodo

            // Sine of the angle between the master's end tangent and the slave's incoming
            // direction.
            double crossSin = tanM.X * tanS.Y - tanM.Y * tanS.X;
            
            if (Math.Abs(crossSin) < COLLINEAR_SIN_THRESH)
            {
                // Collinear case: both cuts pass through the node, perpendicular to their own
                // tangents unless a shared interface direction exists.
                Vector3d sliceDirM = new Vector3d(-tanM.Y, tanM.X, 0).GetNormal();
                Vector3d sliceDirS = new Vector3d(-tanS.Y, tanS.X, 0).GetNormal();
                // Se disponibile, taglio comune sulla direzione d'interfaccia.
                if (TryInterfaceDir(cMaster, isStartM, cSlave, isStartS, out Vector3d iface))
                {
                    sliceDirM = iface;
                    sliceDirS = iface;
                }
                if (DebugLog != null) DebugLog($"[TDIAG][TRIM] COLLINEARE master={cMaster.Handle}:{(isStartM ? "START" : "END")} slave={cSlave.Handle}:{(isStartS ? "START" : "END")} slaveOnly={slaveOnly}");

                if (topoS != null) SetSlice(topoS, isStartS, nodePos, sliceDirS, "TrimCollinear");
                if (!slaveOnly && topoM != null)
                {
                    SetSlice(topoM, isStartM, nodePos, sliceDirM, "MasterTrimCollinear");
                }
                return;
            }

            // Edges of the master layer, measured from the node along the master's left normal.
            Vector3d slaveNormal = new Vector3d(-tanM.Y, tanM.X, 0).GetNormal();
            Point3d distPtSlaveL = nodePos + (slaveNormal * offM.Item1);
            Point3d distPtSlaveR = nodePos + (slaveNormal * offM.Item2);

            // Probe 1 unit back along the slave; e.g. master along +X with offsets (0.1, −0.1) and
            // slave arriving along +Y: probe (0,−1) is nearer the face at (0,−0.1), so the pivot
            // is (0, −0.1).
            Point3d maxStretchPivot = nodePos - (tanS * 1.0); // punto arretrato lungo lo slave
            double maxSlaveOffSet = maxStretchPivot.DistanceTo(distPtSlaveL) < maxStretchPivot.DistanceTo(distPtSlaveR) ? offM.Item1 : offM.Item2;

            Point3d pivot = nodePos + (slaveNormal * maxSlaveOffSet);

            if (DebugLog != null) DebugLog($"[TDIAG][TRIM] master={cMaster.Handle}:{(isStartM ? "START" : "END")} slave={cSlave.Handle}:{(isStartS ? "START" : "END")} slaveOnly={slaveOnly} slave<-Trim pivot=({TDiagF(pivot.X)},{TDiagF(pivot.Y)}) dir=({TDiagF(tanM.X)},{TDiagF(tanM.Y)}) master<-MasterTrim(piatto al nodo)={!slaveOnly}");
            // Lo slave si taglia sulla faccia del master; il master resta piatto al nodo.
            if (topoS != null) SetSlice(topoS, isStartS, pivot, tanM, "Trim");
            if (!slaveOnly && topoM != null)
            {
                // The master ends flat at the node, cut square to its own tangent, state
                // "MasterTrim".
                Vector3d slaveTangent = new Vector3d(-tanM.Y, tanM.X, 0).GetNormal();
                SetSlice(topoM, isStartM, nodePos, slaveTangent, "MasterTrim");
            }
        }

        // Parametro visivo dell'estremita per il 3D: il piu esterno fra le intersezioni
        // dei tagli di tutti gli strati con le due facce del muro.
        private static void SyncOverallVisualParamsFor3D(WallModel model, bool isStart, Curve axis, WallStyle style)
        {
            if (model.Topology.Layers == null || model.Topology.Layers.Count == 0) return;

            double? extreme = null;
            // Whole-wall face offsets, so the result spans the wall's full thickness.
            BimGeomUtils.ComputeOffsets(style.Thickness, model.Params.JustificationOffset, out double oLeft, out double oRight);
            if (model.Params.FlipNormal) BimGeomUtils.FlipOffsets(ref oLeft, ref oRight);
            Vector3d tan = GetTangent(axis, isStart);
            // Face lines pass through the offsets of the curve's start point and run along the end
            // tangent.
            Point3d basePt = BimGeomUtils.GetPointVirtual(axis, axis.StartParam);
            foreach (var topo in model.Topology.Layers.Values)
            {
                Point3d? pivot = isStart ? topo.StartSlicePivot : topo.EndSlicePivot;
                Vector3d? dir = isStart ? topo.StartSliceDir : topo.EndSliceDir;
                if (!pivot.HasValue || !dir.HasValue) continue;
                Point3d faceL = GetOffsetPoint(axis, oLeft, basePt);
                Point3d faceR = GetOffsetPoint(axis, oRight, basePt);
                Point3d? hitL = IntersectInfinite(faceL, tan, pivot.Value, dir.Value);
                Point3d? hitR = IntersectInfinite(faceR, tan, pivot.Value, dir.Value);
                // Each hit becomes a possibly out-of-range curve parameter; the start keeps the
                // smallest and the end the largest, e.g. start hits at −0.2 and 0.1 keep −0.2.
                if (hitL.HasValue) extreme = UpdateExtreme(extreme, BimGeomUtils.GetParamVirtualEx(axis, hitL.Value), isStart);
                if (hitR.HasValue) extreme = UpdateExtreme(extreme, BimGeomUtils.GetParamVirtualEx(axis, hitR.Value), isStart);
            }

            // Null when no layer has a cut at this end.
            if (isStart) model.Topology.VisualStartParam = extreme;
            else model.Topology.VisualEndParam = extreme;
        }

        /// <summary>
        /// The first value seeds the result; later ones keep the minimum at START and the maximum
        /// at END.
        /// </summary>
        private static double? UpdateExtreme(double? current, double newVal, bool isStart)
        {
            if (!current.HasValue) return newVal;
            return isStart ? Math.Min(current.Value, newVal) : Math.Max(current.Value, newVal);
        }

        /// <summary>
        /// Writes the three fields of one end together, overwriting any earlier cut there.
        /// </summary>
        private static void SetSlice(WallLayerTopology topo, bool isStart, Point3d pivot, Vector3d dir, string state)
        {
            if (isStart) { topo.StartSlicePivot = pivot; topo.StartSliceDir = dir; topo.StartJoinState = state; }
            else { topo.EndSlicePivot = pivot; topo.EndSliceDir = dir; topo.EndJoinState = state; }
        }

        /// <summary>
        /// Three decimals with a dot separator whatever the current culture, e.g. 1.23456 gives
        /// "1.235".
        /// </summary>
        private static string TDiagF(double v) => v.ToString("F3", global::System.Globalization.CultureInfo.InvariantCulture);

        // -----------------------------------------------------------------
        // Helper unificati
        // -----------------------------------------------------------------

        private static void InitLayersTopology(WallModel model, int layerCount)
        {
            // Adds entries 0 to layerCount − 1 that are missing; existing entries and their cuts
            // are kept.
            for (int i = 0; i < layerCount; i++)
            {
                if (!model.Topology.Layers.ContainsKey(i))
                    model.Topology.Layers[i] = new WallLayerTopology();
            }
        }

        /// <summary>
        /// Unit derivative at the start or end parameter; it points along the curve direction at
        /// either end.
        /// </summary>
        private static Vector3d GetTangent(Curve c, bool atStart)
        {
            double t = atStart ? c.StartParam : c.EndParam;
            return c.GetFirstDerivative(t).GetNormal();
        }

        private static Point3d GetOffsetPoint(Curve c, double dist, Point3d nodePos)
        {
            // Projects the node onto the axis, possibly beyond its range, so the base point may
            // lie on the extended curve.
            double param = BimGeomUtils.GetParamVirtualEx(c, nodePos);
            Point3d pt = BimGeomUtils.GetPointVirtual(c, param);
            if (Math.Abs(dist) < TOLL) return pt;

            double pClamped = Math.Max(c.StartParam, Math.Min(param, c.EndParam));
            var deriv = c.GetFirstDerivative(pClamped);
            // Offset runs along the left normal of the derivative at the clamped parameter;
            // positive distances go left of the curve direction.
            Vector3d perp = new Vector3d(-deriv.Y, deriv.X, 0).GetNormal();
            return pt + (perp * dist);
        }

        private static Point3d? IntersectInfinite(Point3d p1, Vector3d d1, Point3d p2, Vector3d d2)
        {
            // Solves p1 + t·d1 on the second line; e.g. p1 (0,0), d1 (1,0), p2 (2,1), d2 (0,1)
            // give cross 1, t = 2 and the point (2,0).
            double cross = d1.X * d2.Y - d1.Y * d2.X;
            if (Math.Abs(cross) < TOLL) return null;
            double t = ((p2.X - p1.X) * d2.Y - (p2.Y - p1.Y) * d2.X) / cross;
            return p1 + (d1 * t);
        }

        private static int GetStrongestLayerIndex(WallStyle style)
        {
            // Lowest FunctionPriority wins, first index on ties; an empty style gives 0.
            int idx = 0; int minPriority = int.MaxValue;
            for (int i = 0; i < style.Layers.Count; i++)
            {
                if (style.Layers[i].FunctionPriority < minPriority)
                {
                    minPriority = style.Layers[i].FunctionPriority;
                    idx = i;
                }
            }
            return idx;
        }
    }
}
