/*
 * Two read-only AutoCAD diagnostic commands print wall junction data to the command line.
 * WALL_DIAG collects every model-space entity that carries BIM wall data and loads its curve,
 * model, style and left/right offset distances into four dictionaries keyed by ObjectId. It groups
 * wall endpoints into topological nodes, adding side arms where another wall passes through a
 * node. For each node it traces the ring pairing of end arms and the borders that side arms
 * produce, printing crossings and curve parameters. WALL_PARAMS prints the left and right gaps
 * stored on each wall. Both commands abort their transaction, so the drawing is never modified.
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
using EvroTec.Core.Styles;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Holds no instance state: each command builds its own lookup dictionaries and passes them
    /// down to the private helpers, which only read them.
    /// </summary>
    public class DiagCommands
    {
        // ─────────────────────────────────────────────────────────────────────
        // WALL_DIAG — stampa tutto il ragionamento del ring per ogni nodo
        // ─────────────────────────────────────────────────────────────────────
        [CommandMethod("WALL_DIAG")]
        public void WallDiag()
        {
            // Works on whichever drawing is currently active.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            ed.WriteMessage("\n═══════════════════════════════════════════");
            ed.WriteMessage("\n  WALL_DIAG — Diagnostica Topologia BIM");
            ed.WriteMessage("\n═══════════════════════════════════════════");

            // The transaction only reads objects, and both exit paths below call Abort.
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                List<ObjectId> wallIds = new List<ObjectId>();
                BlockTableRecord ms = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                // Only model space is scanned, so walls nested in blocks or placed in paper space
                // are not seen.
                foreach (ObjectId id in ms)
                    if (WallRepository.HasBimData(id, tr)) wallIds.Add(id);

                ed.WriteMessage($"\n\nMuri trovati: {wallIds.Count}");
                // A junction needs at least two walls, so the command stops early and still aborts
                // the transaction.
                if (wallIds.Count < 2)
                {
                    ed.WriteMessage("\n(meno di 2 muri, nessuna giunzione)");
                    tr.Abort();
                    return;
                }

                // A wall enters all four dictionaries or none of them, because of the continue
                // below. Later lookups such as curves[iArm.Id] rely on this, since node building
                // skips any id missing from curves or styles.
                var curves = new Dictionary<ObjectId, Curve>();
                var models = new Dictionary<ObjectId, WallModel>();
                var styles = new Dictionary<ObjectId, WallStyle>();
                var offsets = new Dictionary<ObjectId, (double dL, double dR)>();

                foreach (ObjectId id in wallIds)
                {
                    // Entities that are not curves come back as null and are dropped.
                    Curve c = tr.GetObject(id, OpenMode.ForRead) as Curve;
                    WallModel m = WallRepository.Load(tr, id);
                    // A missing model or style reference yields a null name through the
                    // null-conditional chain. If any of curve, model or style is null, the wall is
                    // skipped.
                    WallStyle s = StyleManager.Get(m?.Style?.StyleName);
                    if (c == null || m == null || s == null) continue;
                    // dL and dR are the two distances later passed to GetOffset to build the left
                    // and right faces of the wall.
                    BimGeomUtils.ComputeOffsets(s.Thickness, m.Params.JustificationOffset,
                                   out double dL, out double dR);
                    curves[id] = c; models[id] = m; styles[id] = s;
                    offsets[id] = (dL, dR);
                    ed.WriteMessage($"\n  [{id.Handle}] " +
                        $"Start=({c.StartPoint.X:F1},{c.StartPoint.Y:F1}) " +
                        $"End=({c.EndPoint.X:F1},{c.EndPoint.Y:F1}) " +
                        $"Stile={m.Style.StyleName} " +
                        $"distL={dL:F2} distR={dR:F2} " +
                        $"Priority={s.Priority}");
                }

                // ── Costruisci nodi topologici (stesso algoritmo di ResolveJoints) ──
                var nodes = BuildDiagNodes(wallIds, curves, styles);
                // Only nodes where at least two arms meet are counted, because free wall ends are
                // filtered out while the nodes are built.
                ed.WriteMessage($"\n\nNodi topologici: {nodes.Count}");

                foreach (var node in nodes)
                {
                    ed.WriteMessage($"\n\n{"─",43}");
                    ed.WriteMessage($"\n  NODO ({node.Pos.X:F2},{node.Pos.Y:F2}) — {node.Arms.Count} arm");

                    // Arms are sorted by their Atan2 angle in (-π, π]. Consecutive entries in
                    // endArms are therefore counterclockwise neighbours, and the ring pairs each
                    // one with the next, wrapping at the end of the list.
                    var arms = node.Arms.OrderBy(a => a.Angle).ToList();
                    var endArms = arms.Where(a => !a.IsSide).ToList();
                    var sideArms = arms.Where(a => a.IsSide).ToList();

                    // Elenca tutti gli arm
                    foreach (var a in arms)
                        ed.WriteMessage($"\n    [{a.Handle}] {(a.IsSide ? "SIDE" : (a.AtStart ? "START" : "END  "))} " +
                            $"angle={a.Angle * 180 / Math.PI:F1}° " +
                            $"OutDir=({a.OutDir.X:F3},{a.OutDir.Y:F3}) " +
                            $"Priority={a.Priority}");

                    // ── Ring paradigm: mirror dell'algoritmo reale ────────────────
                    // Per ogni coppia consecutiva di EndArm (angolarmente adiacenti):
                    //   iLeftAxis = geometria corretta (come ApplyRingParadigm)
                    //   — Se non ci sono SideArm nel settore → slot rimangono null
                    //   — Se ci sono SideArm nel settore → outer SKIP esplicito
                    int n = endArms.Count;
                    // A ring needs two or more end arms. With a single end arm, only the side-arm
                    // borders below are traced.
                    if (n >= 2)
                    {
                        ed.WriteMessage($"\n\n  → Ring: {n} EndArm, {sideArms.Count} SideArm");
                        DiagEndArmRing(ed, node, endArms, sideArms, curves, models, offsets);
                    }
                    else if (n == 1)
                        ed.WriteMessage($"\n\n  → 1 EndArm, nessun ring (border da SideArm)");

                    // Border da SideArm
                    foreach (var side in sideArms)
                    {
                        ed.WriteMessage($"\n\n  → SideArm [{side.Handle}] (border su slot null):");
                        // Each side arm is tested against every end arm at the same node.
                        DiagSideArm(ed, node, side, endArms, curves, models, offsets);
                    }
                }

                ed.WriteMessage("\n\n═══════════════════════════════════════════\n");
                // Abort discards the transaction; nothing was opened for write.
                tr.Abort();
            }
        }

        // ─────────────────────────────────────────────────────────────────────
        // DiagEndArmRing — mirror esplicito di ApplyRingParadigm geometria.
        //
        // Compara con ApplyRingParadigm:
        //   iLeftAxis = geometria da crossZ + AtStart  (identico al codice reale)
        //   jLeftAxis = geometria da crossZ + AtStart  (identico al codice reale)
        //   Outer SKIP se settore contiene SideArm (identico al codice reale)
        //   Inner è il complementare geometrico dell'outer (2 arm)
        // ─────────────────────────────────────────────────────────────────────
        private void DiagEndArmRing(
            Editor ed,
            DiagNode node,
            List<DiagArm> endArms,
            List<DiagArm> sideArms,
            Dictionary<ObjectId, Curve> curves,
            Dictionary<ObjectId, WallModel> models,
            Dictionary<ObjectId, (double dL, double dR)> offsets)
        {
            int n = endArms.Count;

            // With n end arms there are n consecutive pairs, each covering one sector between
            // neighbours. For n=3 the pairs are (0,1), (1,2) and (2,0).
            for (int idx = 0; idx < n; idx++)
            {
                // Wraps the last arm back to the first; for example, idx=2 with n=3 gives el=0.
                int el = (idx + 1) % n;
                // With two arms the pair (1,0) would revisit the same two walls. The loop stops
                // after the first pair, and the INNER block below handles the other sector.
                if (n == 2 && idx > 0) break;

                DiagArm iArm = endArms[idx];
                DiagArm jArm = endArms[el];

                ed.WriteMessage($"\n\n    Coppia [{iArm.Handle}] × [{jArm.Handle}]");

                Curve ci = curves[iArm.Id];
                Curve cj = curves[jArm.Id];
                var (diL, diR) = offsets[iArm.Id];
                var (djL, djR) = offsets[jArm.Id];

                // ── OUTER: stessa logica di ApplyRingParadigm ────────────────
                double crossZ = iArm.OutDir.X * jArm.OutDir.Y - iArm.OutDir.Y * jArm.OutDir.X;
                // Counterclockwise sweep from arm i to arm j, normalised to (0, 2π]. For example,
                // i at 170° and j at -170° give -340°, and adding 360° yields 20°. Equal angles
                // give a full 2π.
                double outerAngle = jArm.Angle - iArm.Angle;
                if (outerAngle <= 0) outerAngle += 2 * Math.PI;
                // crossZ, the z of OutI × OutJ, is positive when j lies counterclockwise of i by
                // less than π. When the sweep is wider than π, the sign meaning flips, so each
                // test below inverts on wide arcs.
                bool iWideArc = outerAngle > Math.PI;

                // iLeftTowardJ: Left(OutI) è verso J nel settore OUTER
                // jLeftTowardI: Left(OutJ) è verso I nel settore OUTER
                bool iLeftTowardJ = iWideArc ? (crossZ < 0) : (crossZ > 0);
                // Example: i at 0° and j at 270° give a sweep of 270°, which is a wide arc. crossZ
                // = 1·(-1) − 0·0 = -1, so iLeftTowardJ is true, and indeed 90°, the left of i,
                // lies inside that sweep.
                bool jLeftTowardI = iWideArc ? (crossZ > 0) : (crossZ < 0);

                // iLeftAxis: il lato sinistro dell'arm I è verso il settore outer
                // se iLeftTowardJ == vero E l'arm I è AtStart (uscente), oppure
                //    iLeftTowardJ == falso E l'arm I è AtEnd (entrante, invertito)
                bool iLeftAxis = iArm.AtStart ? iLeftTowardJ : !iLeftTowardJ;
                bool jLeftAxis = jArm.AtStart ? jLeftTowardI : !jLeftTowardI;

                // Controlla SideArm nel settore outer
                bool hasSide = SectorContainsAnySideArm(iArm.Angle, outerAngle, sideArms);

                ed.WriteMessage($"\n    crossZ={crossZ:F3}  sectorAngle={outerAngle * 180 / Math.PI:F1}°" +
                                $"  wideArc={iWideArc}  sectorHasSide={hasSide}");
                ed.WriteMessage($"\n    iLeftTowardJ={iLeftTowardJ}  jLeftTowardI={jLeftTowardI}");
                ed.WriteMessage($"\n    iLeftAxis={iLeftAxis} (AtStart={iArm.AtStart})  " +
                                $"jLeftAxis={jLeftAxis} (AtStart={jArm.AtStart})");

                if (hasSide)
                {
                    ed.WriteMessage($"\n    OUTER SKIPPED — settore contiene SideArm → slot rimangono null per SideArm");
                }
                else
                {
                    // Each wall's axis is offset by the distance of the face that looks into the
                    // sector. The using declarations dispose these temporary curves, and a null
                    // result is tolerated.
                    using var borderOnI = GetOffset(ci, iLeftAxis ? diL : diR);
                    using var borderOnJ = GetOffset(cj, jLeftAxis ? djL : djR);

                    if (borderOnI is Line bi)
                        ed.WriteMessage($"\n    borderI_toJ: ({bi.StartPoint.X:F1},{bi.StartPoint.Y:F1})→({bi.EndPoint.X:F1},{bi.EndPoint.Y:F1})  dist={(iLeftAxis ? diL : diR):F1}");
                    if (borderOnJ is Line bj2)
                        ed.WriteMessage($"\n    borderJ_toI: ({bj2.StartPoint.X:F1},{bj2.StartPoint.Y:F1})→({bj2.EndPoint.X:F1},{bj2.EndPoint.Y:F1})  dist={(jLeftAxis ? djL : djR):F1}");

                    // IntersectLines treats both borders as infinite lines, so the hit may lie
                    // beyond either face segment. A failed offset gives no hit.
                    Point3d? hitOuter = (borderOnI != null && borderOnJ != null)
                        ? IntersectLines(borderOnI, borderOnJ) : null;
                    ed.WriteMessage("\n    hitOuter = " + Fmt(hitOuter));

                    if (hitOuter.HasValue)
                    {
                        // The hit is mapped back onto each wall's axis curve and printed under the
                        // Left/Right, Start/End slot name it corresponds to.
                        double pOnI = BimGeomUtils.GetParamVirtual(ci, hitOuter.Value);
                        double pOnJ = BimGeomUtils.GetParamVirtual(cj, hitOuter.Value);
                        string sideIName = iLeftAxis ? "Left" : "Right";
                        string sideJName = jLeftAxis ? "Left" : "Right";
                        string endI = iArm.AtStart ? "Start" : "End";
                        string endJ = jArm.AtStart ? "Start" : "End";
                        ed.WriteMessage($"\n    [{iArm.Handle}].{sideIName}{endI}Param = {pOnI:F3}  ← RING OUTER");
                        ed.WriteMessage($"\n    [{jArm.Handle}].{sideJName}{endJ}Param = {pOnJ:F3}  ← RING OUTER");
                    }
                }

                // ── INNER: complementare geometrico (2 arm angularmente adiacenti) ──
                if (n == 2)
                {
                    // The complementary sector runs counterclockwise from j back to i; for
                    // example, an outer sweep of 90° leaves an inner sweep of 270°.
                    double innerAngle = 2 * Math.PI - outerAngle;

                    // Inner is measured from arm j's angle, the start of the complementary sweep.
                    if (SectorContainsAnySideArm(jArm.Angle, innerAngle, sideArms))
                    {
                        ed.WriteMessage($"\n    INNER SKIPPED — settore complementare " +
                                        $"({innerAngle * 180 / Math.PI:F1}°) contiene SideArm");
                    }
                    else
                    {
                        // Lato opposto agli outer: se iLeftAxis=true l'Inner I usa diR
                        using var borderOnI2 = GetOffset(ci, !iLeftAxis ? diL : diR);
                        using var borderOnJ2 = GetOffset(cj, !jLeftAxis ? djL : djR);

                        if (borderOnI2 is Line bi2)
                            ed.WriteMessage($"\n    borderI_opp: ({bi2.StartPoint.X:F1},{bi2.StartPoint.Y:F1})→({bi2.EndPoint.X:F1},{bi2.EndPoint.Y:F1})");
                        if (borderOnJ2 is Line bj3)
                            ed.WriteMessage($"\n    borderJ_opp: ({bj3.StartPoint.X:F1},{bj3.StartPoint.Y:F1})→({bj3.EndPoint.X:F1},{bj3.EndPoint.Y:F1})");

                        Point3d? hitInner = (borderOnI2 != null && borderOnJ2 != null)
                            ? IntersectLines(borderOnI2, borderOnJ2) : null;
                        ed.WriteMessage("\n    hitInner = " + Fmt(hitInner));

                        if (hitInner.HasValue)
                        {
                            double pOnI = BimGeomUtils.GetParamVirtual(ci, hitInner.Value);
                            double pOnJ = BimGeomUtils.GetParamVirtual(cj, hitInner.Value);
                            string sideIName = !iLeftAxis ? "Left" : "Right";
                            string sideJName = !jLeftAxis ? "Left" : "Right";
                            string endI = iArm.AtStart ? "Start" : "End";
                            string endJ = jArm.AtStart ? "Start" : "End";
                            ed.WriteMessage($"\n    [{iArm.Handle}].{sideIName}{endI}Param = {pOnI:F3}  ← RING INNER");
                            ed.WriteMessage($"\n    [{jArm.Handle}].{sideJName}{endJ}Param = {pOnJ:F3}  ← RING INNER");
                        }
                    }
                }

                // ── VISUAL (retrocompatibilità): border da nodePos ────────────
                double visPI = BimGeomUtils.GetParamVirtual(ci, node.Pos);
                double visPJ = BimGeomUtils.GetParamVirtual(cj, node.Pos);
                ed.WriteMessage($"\n    VisualParam: [{iArm.Handle}]={visPI:F3}  [{jArm.Handle}]={visPJ:F3}");
            }
        }

        // ─────────────────────────────────────────────────────────────────────
        // SectorContainsAnySideArm — verifica se ci sono SideArm nel settore
        // angolare tra startAngle e startAngle+spanAngle.
        // ─────────────────────────────────────────────────────────────────────
        private bool SectorContainsAnySideArm(
            double startAngle, double spanAngle, List<DiagArm> sideArms)
        {
            foreach (var sa in sideArms)
            {
                // The offset of each side arm from the sector start is normalised to (0, 2π]. An
                // arm lying exactly on the start becomes 2π and is not counted.
                double offset = sa.Angle - startAngle;
                if (offset <= 0) offset += 2 * Math.PI;
                // The test is strict at both ends, so arms exactly on either boundary of the
                // sector are outside. Example: start 10° and span 90°: a side arm at 60° gives 50°
                // and is inside; one at 5° gives 355° and is outside.
                if (offset > 0 && offset < spanAngle)
                    return true;
            }
            return false;
        }

        // ─────────────────────────────────────────────────────────────────────
        // DiagSideArm — mirror di ApplyRingSideParadigm, con Param logging
        // mostrando se il border colpisce prima gli EndArm.
        // ─────────────────────────────────────────────────────────────────────
        private void DiagSideArm(
            Editor ed,
            DiagNode node,
            DiagArm side,
            List<DiagArm> endArms,
            Dictionary<ObjectId, Curve> curves,
            Dictionary<ObjectId, WallModel> models,
            Dictionary<ObjectId, (double dL, double dR)> offsets)
        {
            // Every end arm of the node is paired with this one side wall.
            Curve sc = curves[side.Id];
            var (sdL, sdR) = offsets[side.Id];

            foreach (var endArm in endArms)
            {
                Curve ec = curves[endArm.Id];
                var (edL, edR) = offsets[endArm.Id];

                // crossZ > 0 means the end arm's direction turns counterclockwise from the side
                // wall's direction by less than π. That places the end arm on the side wall's
                // left.
                double crossZ = side.OutDir.X * endArm.OutDir.Y - side.OutDir.Y * endArm.OutDir.X;
                bool sideIsLeft = crossZ > 0;
                ed.WriteMessage($"\n    EndArm [{endArm.Handle}] colpisce lato {(sideIsLeft ? "SX" : "DX")} del SideArm (crossZ={crossZ:F3})");

                // Only the side wall's face toward the end arm is offset, while both faces of the
                // end wall are built.
                double absPlus = sideIsLeft ? sdL : sdR;
                using var off0 = GetOffset(sc, absPlus);
                using var offLo = GetOffset(ec, edL);
                using var offRo = GetOffset(ec, edR);

                // If any of the three offsets failed, this end arm is reported and skipped, but
                // the loop continues.
                if (off0 == null || offLo == null || offRo == null)
                {
                    ed.WriteMessage($"\n      [ERR] offset null"); continue;
                }

                // Both faces of the end wall are crossed with the facing border of the side wall.
                // The two hits bound the opening that the end wall cuts into that border.
                Point3d? hitL = IntersectLines(offLo, off0);
                Point3d? hitR = IntersectLines(offRo, off0);
                ed.WriteMessage($"\n      hitL={Fmt(hitL)}  hitR={Fmt(hitR)}");

                if (hitL.HasValue && hitR.HasValue)
                {
                    // Param sullo SideArm → gap edges
                    Point3d c0 = sc.GetClosestPointTo(hitL.Value, false);
                    Point3d c1 = sc.GetClosestPointTo(hitR.Value, false);
                    double gapStart = BimGeomUtils.GetParamVirtual(sc, c0);
                    double gapEnd = BimGeomUtils.GetParamVirtual(sc, c1);
                    // The hits may come in either order along the side wall, so they are printed
                    // as a min–max range.
                    ed.WriteMessage($"\n      gap su SideArm: [{Math.Min(gapStart, gapEnd):F3} → {Math.Max(gapStart, gapEnd):F3}]" +
                                    $" lato {(sideIsLeft ? "Left" : "Right")}");

                    // Param sull'EndArm (test iniziale — servono solo su slot null)
                    double pArmL = BimGeomUtils.GetParamVirtual(ec, hitL.Value);
                    double pArmR = BimGeomUtils.GetParamVirtual(ec, hitR.Value);
                    string endSide = endArm.AtStart ? "Start" : "End";
                    ed.WriteMessage($"\n      EndArm Left{endSide}Param={pArmL:F3}  Right{endSide}Param={pArmR:F3}  (solo su slot null)");
                }

                // VISUAL → border normale
                Point3d? hitV = IntersectLines(ec, sc);
                if (hitV.HasValue)
                {
                    double pV = BimGeomUtils.GetParamVirtual(ec, hitV.Value);
                    string endV = endArm.AtStart ? "VisualStart" : "VisualEnd";
                    ed.WriteMessage($"\n      EndArm {endV}Param={pV:F3}  (solo se null)");
                }
            }
        }

        // ─────────────────────────────────────────────────────────────────────
        // WALL_PARAMS — stampa i gap topologici salvati per ogni muro BIM
        // ─────────────────────────────────────────────────────────────────────
        [CommandMethod("WALL_PARAMS")]
        public void WallParams()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            ed.WriteMessage("\n═══════════════════════════════════════════");
            ed.WriteMessage("\n  WALL_PARAMS — Parametri topologici salvati");
            ed.WriteMessage("\n═══════════════════════════════════════════");

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTableRecord ms = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                // Every model-space wall with BIM data is listed; walls whose model fails to load
                // are skipped.
                foreach (ObjectId id in ms)
                {
                    if (!WallRepository.HasBimData(id, tr)) continue;
                    var model = WallRepository.Load(tr, id);
                    if (model == null) continue;

                    // A side with no stored gaps prints nothing, not even a header.
                    if (model.Topology.LeftGaps.Count > 0)
                    {
                        ed.WriteMessage($"\n  LeftGaps ({model.Topology.LeftGaps.Count}):");
                        foreach (var g in model.Topology.LeftGaps)
                            ed.WriteMessage($"\n    [{g.StartParam:F3} → {g.EndParam:F3}]");
                    }
                    if (model.Topology.RightGaps.Count > 0)
                    {
                        ed.WriteMessage($"\n  RightGaps ({model.Topology.RightGaps.Count}):");
                        foreach (var g in model.Topology.RightGaps)
                            ed.WriteMessage($"\n    [{g.StartParam:F3} → {g.EndParam:F3}]");
                    }
                }
                ed.WriteMessage("\n═══════════════════════════════════════════\n");
                // Read-only; nothing is written back.
                tr.Abort();
            }
        }

        // ─────────────────────────────────────────────────────────────────────
        // BuildDiagNodes — raggruppa estremi muri in nodi + aggiunge side arm.
        // Replica dell'algoritmo di FilletEngine.BuildNodes (NODE_TOLL=0.01).
        // ─────────────────────────────────────────────────────────────────────
        private class DiagArm
        {
            /// <summary>
            /// Id and Handle identify the wall. AtStart tells which endpoint an end arm sits on,
            /// and IsSide marks a wall passing through the node rather than ending there; side arms
            /// always have AtStart false.
            /// </summary>
            public ObjectId Id;
            public string Handle;
            public bool AtStart;
            public bool IsSide;
            /// <summary>
            /// OutDir is a unit vector along the wall, and Angle is its Atan2 in (-π, π], used for
            /// sorting and for the sector tests.
            /// </summary>
            public Vector3d OutDir;
            public double Angle;
            public int Priority;
        }

        /// <summary>
        /// Pos is the first endpoint registered under a grid key. Later endpoints falling in the
        /// same cell join the node without moving it.
        /// </summary>
        private class DiagNode
        {
            public Point3d Pos;
            public List<DiagArm> Arms = new List<DiagArm>();
        }

        private List<DiagNode> BuildDiagNodes(
            List<ObjectId> wallIds,
            Dictionary<ObjectId, Curve> curves,
            Dictionary<ObjectId, WallStyle> styles)
        {
            var nodeMap = new Dictionary<string, DiagNode>();

            // First pass: each valid wall contributes one end arm at each of its two endpoints.
            foreach (var id in wallIds)
            {
                if (!curves.ContainsKey(id) || !styles.ContainsKey(id)) continue;
                RegisterDiagEp(nodeMap, id, curves[id], styles[id], atStart: true);
                RegisterDiagEp(nodeMap, id, curves[id], styles[id], atStart: false);
            }

            // Second pass: each wall is tested against every node to find those it passes through
            // without ending there.
            foreach (var id in wallIds)
            {
                if (!curves.ContainsKey(id) || !styles.ContainsKey(id)) continue;
                Curve c = curves[id];
                WallStyle s = styles[id];

                foreach (var node in nodeMap.Values)
                {
                    // A wall that already ends at this node never also counts as a side arm there.
                    bool alreadySelf = node.Arms.Any(a => a.Id == id && !a.IsSide);
                    if (alreadySelf) continue;

                    Point3d cached = c.GetClosestPointTo(node.Pos, false);
                    // The node must lie within NODE_TOLL (0.01) of the curve.
                    if (cached.DistanceTo(node.Pos) > NODE_TOLL) continue;

                    double param = BimGeomUtils.GetParamVirtual(c, cached);
                    double wallLen = c.StartPoint.DistanceTo(c.EndPoint);
                    // The parameter is compared with the straight start-to-end distance, and
                    // points within TOLL of either end are rejected. For a wall with a chord of 5,
                    // a parameter of 0.0005 or 4.9995 is excluded.
                    if (param < TOLL || param > wallLen - TOLL) continue;

                    // Guards against a second side arm for the same wall at the same node.
                    bool alreadySide = node.Arms.Any(a => a.Id == id && a.IsSide);
                    if (alreadySide) continue;

                    // The parameter is clamped to the curve's own range before taking the tangent.
                    // A side arm keeps only the forward direction, so a through-wall becomes one
                    // arm, not two.
                    double paramClamps = Math.Max(c.StartParam,
                                         Math.Min(c.GetParameterAtPoint(c.GetClosestPointTo(cached, false)),
                                                  c.EndParam));
                    Vector3d tangent = c.GetFirstDerivative(paramClamps);
                    Vector3d outDir = tangent.GetNormal();

                    node.Arms.Add(new DiagArm
                    {
                        Id = id,
                        Handle = id.Handle.ToString(),
                        AtStart = false,
                        IsSide = true,
                        OutDir = outDir,
                        Angle = Math.Atan2(outDir.Y, outDir.X),
                        Priority = s.Priority
                    });
                }
            }

            // Nodes with fewer than two arms are free wall ends and are dropped.
            return nodeMap.Values.Where(n => n.Arms.Count >= 2).ToList();
        }

        private void RegisterDiagEp(
            Dictionary<string, DiagNode> nodeMap,
            ObjectId id, Curve c, WallStyle s, bool atStart)
        {
            Point3d pos = atStart ? c.StartPoint : c.EndPoint;
            // Endpoints that round to the same grid cell share one node.
            string key = NodeKey(pos);

            if (!nodeMap.TryGetValue(key, out DiagNode node))
            {
                node = new DiagNode { Pos = pos };
                nodeMap[key] = node;
            }

            // At the end the tangent is negated, so OutDir always points away from the node into
            // the wall.
            Vector3d outDir = atStart
                ? c.GetFirstDerivative(c.StartParam).GetNormal()
                : (-c.GetFirstDerivative(c.EndParam)).GetNormal();

            node.Arms.Add(new DiagArm
            {
                Id = id,
                Handle = id.Handle.ToString(),
                AtStart = atStart,
                IsSide = false,
                OutDir = outDir,
                Angle = Math.Atan2(outDir.Y, outDir.X),
                Priority = s.Priority
            });
        }

        /// <summary>
        /// NODE_TOLL sets both the grid size for node keys and the distance limit for side arms.
        /// TOLL keeps side arms away from wall ends.
        /// </summary>
        private const double NODE_TOLL = 0.01;
        private const double TOLL = 0.001;

        /// <summary>
        /// Each coordinate is divided by 0.01 and rounded, and Z is ignored. For example, X=3.004
        /// gives 300 and X=3.006 gives 301, so two points only 0.002 apart can land in different
        /// nodes.
        /// </summary>
        private static string NodeKey(Point3d pt) =>
            $"{Math.Round(pt.X / NODE_TOLL)},{Math.Round(pt.Y / NODE_TOLL)}";

        // ─────────────────────────────────────────────────────────────────────
        // HELPERS GEOMETRICI (identici a FilletEngine/ManhattanJunctionEngine)
        // ─────────────────────────────────────────────────────────────────────
        private static string F(double? v) => v.HasValue ? v.Value.ToString("F3") : "null";
        /// <summary>
        /// Prints only X and Y of an optional point, or "NULL".
        /// </summary>
        private static string Fmt(Point3d? p) => p.HasValue ? $"({p.Value.X:F3},{p.Value.Y:F3})" : "NULL";

        /// <summary>
        /// Each curve is reduced to the chord between its start and end points, so arcs are treated
        /// as straight. The intersection is that of the two infinite lines, returned with Z set to
        /// 0.
        /// </summary>
        private static Point3d? IntersectLines(Curve c1, Curve c2)
        {
            Point3d a, b, c, d;

            if (c1 is Line l1) { a = l1.StartPoint; b = l1.EndPoint; }
            else { a = c1.GetPointAtParameter(c1.StartParam); b = c1.GetPointAtParameter(c1.EndParam); }

            if (c2 is Line l2) { c = l2.StartPoint; d = l2.EndPoint; }
            else { c = c2.GetPointAtParameter(c2.StartParam); d = c2.GetPointAtParameter(c2.EndParam); }

            double dx1 = b.X - a.X, dy1 = b.Y - a.Y;
            double dx2 = d.X - c.X, dy2 = d.Y - c.Y;
            double cross = dx1 * dy2 - dy1 * dx2;

            // A near-zero cross product means the lines are parallel or degenerate, so no point is
            // returned.
            if (Math.Abs(cross) < 1e-10) return null;

            // t is the position along the first line. Example: a=(0,0), b=(2,0), c=(1,-1), d=(1,1)
            // give cross=4 and t=(1·2 − (−1)·0)/4 = 0.5, so the hit is (1,0).
            double t = ((c.X - a.X) * dy2 - (c.Y - a.Y) * dx2) / cross;
            return new Point3d(a.X + t * dx1, a.Y + t * dy1, 0);
        }

        /// <summary>
        /// A zero distance returns a clone rather than the source, so callers can dispose every
        /// result. Only the first offset curve is kept and any others are disposed; an exception or
        /// an empty result returns null, which callers treat as a missing border.
        /// </summary>
        private static Curve GetOffset(Curve src, double dist)
        {
            if (Math.Abs(dist) < 0.000001) return (Curve)src.Clone();
            try
            {
                var offsetCurves = src.GetOffsetCurves(dist);
                if (offsetCurves == null || offsetCurves.Count == 0) return null;
                Curve result = (Curve)offsetCurves[0];
                for (int i = 1; i < offsetCurves.Count; i++)
                    ((DBObject)offsetCurves[i]).Dispose();
                return result;
            }
            catch { return null; }
        }
    }
}
