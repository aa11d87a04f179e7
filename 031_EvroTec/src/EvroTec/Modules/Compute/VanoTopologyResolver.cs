/*
 * Derives spatial relationships between BIM rooms (vanos), walls, floors and ceilings in an
 * AutoCAD database, returning plain lists and dictionaries keyed by hexadecimal handle strings.
 * Horizontal links are found two ways: a host index built from VanoManager's perimeter-wall
 * lookup, and a geometric route that projects each room polygon edge onto the left (A) and right
 * (B) face lines of every wall footprint and keeps the overlapping intervals. Wall junctions come
 * from union-find clustering of face corners and axis endpoints, then pairs taken from wall
 * topology gaps, then a final merge of nearby nodes. Vertical links pair rooms on consecutive
 * levels whose outlines contain each other's centroid. Room curves from BuildAllVanoCurves are
 * disposed in finally blocks, and lookup failures skip the affected wall or element instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Commands;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Styles;

namespace EvroTec.Modules.Compute
{
    /// <summary>
    /// 3B: Resuelve la topologia 3D de un edificio BIM a partir de los VNOs
    /// y los elementos envolventes construidos:
    ///   - Conectividad horizontal: pares de vanos separados por el mismo muro.
    ///   - Conectividad vertical:   caras de piso/techo superpuestas en planta.
    /// Esta clase es pura logica sin UI ni dependencias de Windows Forms.
    /// </summary>
    public static class VanoTopologyResolver
    {
        /// <summary>
        /// Construye el indice muro → lista de handles de vano que lo usan como HOST.
        /// </summary>
        public static IReadOnlyDictionary<string, List<string>> BuildWallVanoIndex(Database db)
        {
            // Keys are wall handles and values are room handles; a wall that no room reports is
            // simply absent, which ClassifyWall treats as exterior.
            var index = new Dictionary<string, List<string>>();
            var all = VanoManager.GetAll(db);

            foreach (var vano in all)
            {
                var walls = VanoManager.GetPerimetralWalls(vano.Handle);
                foreach (var wallHandle in walls)
                {
                    if (!index.TryGetValue(wallHandle, out var list))
                    {
                        list = new List<string>();
                        index[wallHandle] = list;
                    }
                    // The Contains check keeps each room at most once per wall even if the same
                    // wall is reported twice, so list counts are counts of distinct rooms.
                    if (!list.Contains(vano.Handle))
                        list.Add(vano.Handle);
                }
            }

            return index;
        }

        /// <summary>
        /// Clasifica un muro segun cuantos vanos lo usan como HOST.
        /// </summary>
        public static WallVanoClassification ClassifyWall(
            IReadOnlyDictionary<string, List<string>> wallVanoIndex,
            string wallHandle)
        {
            // A missing wall or one with a single host is Exterior, exactly two hosts is
            // Separating, and three or more is Anomalous; for example, a list of ["1A", "2B"]
            // yields Separating.
            if (!wallVanoIndex.TryGetValue(wallHandle, out var list) || list.Count <= 1)
                return WallVanoClassification.Exterior;
            return list.Count == 2
                ? WallVanoClassification.Separating
                : WallVanoClassification.Anomalous;
        }

        /// <summary>
        /// Busca el muro separante entre dos vanos consultando el indice inverso.
        /// Devuelve null si no existe un unico muro compartido exactamente por ambos.
        /// </summary>
        public static string GetSeparatingWall(
            IReadOnlyDictionary<string, List<string>> wallVanoIndex,
            string vanoA,
            string vanoB)
        {
            // Scans the whole index, so the cost grows with the number of walls rather than using
            // a per-room lookup.
            string result = null;
            foreach (var kv in wallVanoIndex)
            {
                // Only walls hosted by exactly these two rooms and no others qualify; a wall
                // shared by three rooms including both never matches.
                if (kv.Value.Count == 2
                    && kv.Value.Contains(vanoA)
                    && kv.Value.Contains(vanoB))
                {
                    // A second qualifying wall makes the answer ambiguous, so the method returns
                    // null instead of picking one.
                    if (result != null) return null;
                    result = kv.Key;
                }
            }
            return result;
        }

        /// <summary>
        /// 3Ba: Clusteriza cercanía REAL de puntos (sin usar JunctionSeq de BimWallEndpoints)
        /// y los enriquece con derivaciones (T-junctions) usando comprobación de contacto lateral.
        /// </summary>
        public static IReadOnlyList<JunctionNode> BuildJunctions(Database db, double tolerance = 0.02)
        {
            // Paso 1: Recoger todos los puntos extremos de los muros
            var walls = VanoManager.GetAllBimWallEndpoints();
            // Walls that have a computed footprint contribute their four face corners; only walls
            // without one fall back to their axis endpoints below.
            var wallFaces = ComputeAllWallFaces(db);

            var points = new List<(string WallHandle, string Layer, Point2d Pt)>();
            // Usamos los vertices de las caras del muro; los muros sin caras aportan los extremos del eje
            foreach (var face in wallFaces)
            {
                // A1 and A2 bound the left face line and B1 and B2 the right face line, with both
                // faces running in the same direction (see ComputeAllWallFaces).
                points.Add((face.Key, face.Value.Layer, face.Value.A1));
                points.Add((face.Key, face.Value.Layer, face.Value.A2));
                points.Add((face.Key, face.Value.Layer, face.Value.B1));
                points.Add((face.Key, face.Value.Layer, face.Value.B2));
            }
            foreach (var wall in walls)
            {
                if (wallFaces.ContainsKey(wall.Handle))
                    continue;
                // The layer can come back null when the handle cannot be resolved, and
                // string.Equals treats two nulls as equal, so such points can still cluster with
                // each other.
                string layer = TryGetEntityLayer(db, wall.Handle);
                points.Add((wall.Handle, layer, wall.Start));
                points.Add((wall.Handle, layer, wall.End));
            }

            // Paso 2: Detectar T-junctions (drivaciones)
            // Si un punto (EP) cae lateralmente en la cara de otro muro, 
            // generamos un punto virtual alineado en el extremo del otro muro.
            var virtuals = new List<(string WallHandle, string Layer, Point2d Pt)>();
            // Virtual points are collected in a separate list and appended only after this scan,
            // so generated points are never tested for flank contacts themselves.
            foreach (var p1 in points.ToList())
            {
                var p1Handle = p1.WallHandle;
                var p1Layer = p1.Layer;
                var p1Pt = p1.Pt;

                foreach (var target in wallFaces)
                {
                    if (target.Key == p1Handle) continue;
                    if (!string.Equals(target.Value.Layer, p1Layer, StringComparison.OrdinalIgnoreCase)) continue;

                    // The virtual point equals p1's own position but is tagged with the target
                    // wall's handle, so clustering later puts p1's wall and the target wall in the
                    // same node, which forms the T-junction.
                    if (TryAddFlankContact(p1Pt, (target.Key, target.Value.A1, target.Value.A2), tolerance, out var virtA))
                        virtuals.Add((target.Key, target.Value.Layer, virtA));
                    if (TryAddFlankContact(p1Pt, (target.Key, target.Value.B1, target.Value.B2), tolerance, out var virtB))
                        virtuals.Add((target.Key, target.Value.Layer, virtB));
                }

                foreach (var target in walls)
                {
                    // Walls with faces were already tested against both face lines above, so only
                    // face-less walls are tested here, against their axis segment.
                    if (wallFaces.ContainsKey(target.Handle) || target.Handle == p1Handle) continue;
                    // The target layer is read from the database for every point and wall pair,
                    // which opens a new transaction each time.
                    string targetLayer = TryGetEntityLayer(db, target.Handle);
                    if (!string.Equals(targetLayer, p1Layer, StringComparison.OrdinalIgnoreCase))
                        continue;

                    if (TryAddFlankContact(p1Pt, (target.Handle, target.Start, target.End), tolerance, out var virtT))
                        virtuals.Add((target.Handle, targetLayer, virtT));
                }
            }

            points.AddRange(virtuals);

            // Paso 3: Clusterizar la proximidad espacial real usando Union-Find
            int n = points.Count;
            var parent = new int[n];
            for (int i = 0; i < n; i++) parent[i] = i;

            // Union-find with path halving: each step points a node at its grandparent, and Union
            // attaches the first root under the second.
            int Find(int x) { while (parent[x] != x) { parent[x] = parent[parent[x]]; x = parent[x]; } return x; }
            void Union(int a, int b) { int ra = Find(a), rb = Find(b); if (ra != rb) parent[ra] = rb; }

            // Squared distances are compared to avoid square roots; the default 0.02 tolerance
            // gives 0.0004.
            double tolSq = tolerance * tolerance;
            // Every pair is compared, so cost is quadratic in the number of points; merging is
            // transitive, so points at x = 0, 0.015 and 0.03 with tolerance 0.02 form one cluster
            // although the ends are 0.03 apart.
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    // Solo se unen puntos de la misma capa
                    if (string.Equals(points[i].Layer, points[j].Layer, StringComparison.OrdinalIgnoreCase)) 
                    {
                        var pI = points[i].Pt;
                        var pJ = points[j].Pt;
                        double dx = pI.X - pJ.X;
                        double dy = pI.Y - pJ.Y;
                        if (dx * dx + dy * dy <= tolSq)
                        {
                            Union(i, j);
                        }
                    }
                }
            }

            // Paso 4: Formar JunctionNode
            var clusters = new Dictionary<int, List<int>>();
            // Groups point indices by their final root, giving one list per connected cluster.
            for (int i = 0; i < n; i++)
            {
                int r = Find(i);
                if (!clusters.TryGetValue(r, out var list))
                {
                    list = new List<int>();
                    clusters[r] = list;
                }
                list.Add(i);
            }

            var junctions = new List<JunctionNode>();
            int seq = 0;

            foreach (var clusterIndices in clusters.Values)
            {
                var distinctWalls = clusterIndices.Select(idx => points[idx].WallHandle).Distinct().ToList();
                // A cluster made only of one wall's own corners is not a junction and is dropped.
                if (distinctWalls.Count < 2) continue; // Necesitamos al menos 2 muros para una union

                double cx = 0;
                double cy = 0;
                foreach (var idx in clusterIndices)
                {
                    cx += points[idx].Pt.X;
                    cy += points[idx].Pt.Y;
                }

                // The centre is the plain mean of every point in the cluster, virtual duplicates
                // included, so they add weight; for example, (0,0) and (0.01,0) give (0.005,0).
                var center = new Point2d(cx / clusterIndices.Count, cy / clusterIndices.Count);
                // The counter keeps running into BuildJunctionsFromWallGaps through ref, so J and
                // JG ids do not collide before the merge renames them.
                junctions.Add(new JunctionNode($"J{seq++:D3}", center, distinctWalls));
            }

            // The nested loops add both orderings of every wall pair in a node, so later checks
            // can test either direction with one lookup.
            var coveredPairs = new HashSet<(string, string)>();
            foreach (var j in junctions)
            foreach (var wi in j.WallHandles)
            foreach (var wj in j.WallHandles)
                if (wi != wj) coveredPairs.Add((wi, wj));

            // Gap-based nodes are added only for wall pairs that no proximity cluster already
            // linked.
            junctions.AddRange(BuildJunctionsFromWallGaps(db, walls, coveredPairs, ref seq));

            // The merge step renames every node, including single-member groups, so callers only
            // ever see JM ids.
            return MergeNearbyJunctions(junctions);
        }

        /// <summary>
        /// Funde en un único nodo los nodos cuyos centroides están a menos de maxDistance m
        /// y que comparten una proporción suficiente de muros.
        /// </summary>
        private static List<JunctionNode> MergeNearbyJunctions(
            List<JunctionNode> junctions,
            double maxDistance = 1.0,
            double minWallOverlapRatio = 0.5)
        {
            // Solo consideramos fusionar cuando las ubicaciones están muy próximas
            // y además existe solapamiento suficiente de muros compartidos.

            int n = junctions.Count;
            var parent = new int[n];
            for (int i = 0; i < n; i++) parent[i] = i;
            int Find(int x) { while (parent[x] != x) { parent[x] = parent[parent[x]]; x = parent[x]; } return x; }
            void Union(int a, int b) { int ra = Find(a), rb = Find(b); if (ra != rb) parent[ra] = rb; }

            // Squared distance again; the default of 1.0 drawing unit gives a threshold of 1.0.
            double maxDistSq = maxDistance * maxDistance;
            var wallSets = junctions
                .Select(j => new HashSet<string>(j.WallHandles))
                .ToList();

            for (int i = 0; i < n; i++)
            for (int j = i + 1; j < n; j++)
            {
                double dx = junctions[i].Location.X - junctions[j].Location.X;
                double dy = junctions[i].Location.Y - junctions[j].Location.Y;
                if (dx * dx + dy * dy > maxDistSq) continue;

                // Solo fusionar si hay muros compartidos suficientes entre nodos dispares
                int shared = wallSets[i].Count(h => wallSets[j].Contains(h));
                int minTotal = wallSets[i].Count + wallSets[j].Count - shared;
                // The zero guard only applies when both nodes have no walls, and it blocks their
                // merge.
                double sharedRatio = minTotal == 0 ? 0 : (double)shared / minTotal;
                if (sharedRatio < minWallOverlapRatio) continue;

                // Merging is transitive here too, so a chain of close, overlapping nodes collapses
                // into one even if its ends fail the tests with each other.
                Union(i, j);
            }

            var clusters = new Dictionary<int, List<int>>();
            for (int i = 0; i < n; i++)
            {
                int r = Find(i);
                if (!clusters.TryGetValue(r, out var list)) { list = new List<int>(); clusters[r] = list; }
                list.Add(i);
            }

            var result = new List<JunctionNode>();
            int seq = 0;
            foreach (var group in clusters.Values)
            {
                // The merged node carries the distinct union of all member walls, and its location
                // is the unweighted mean of the member locations.
                var allWalls = group.SelectMany(idx => junctions[idx].WallHandles).Distinct().ToList();
                double cx = group.Average(idx => junctions[idx].Location.X);
                double cy = group.Average(idx => junctions[idx].Location.Y);
                result.Add(new JunctionNode($"JM{seq++:D3}", new Point2d(cx, cy), allWalls));
            }

            return result;
        }

        private static List<JunctionNode> BuildJunctionsFromWallGaps(
            Database db,
            IReadOnlyList<(string Handle, Point2d Start, Point2d End)> walls,
            HashSet<(string, string)> coveredPairs,
            ref int junctionSeq)
        {
            var junctions = new List<JunctionNode>();
            // ToDictionary throws on duplicate keys, so the wall endpoint list must not repeat a
            // handle.
            var wallByHandle = walls.ToDictionary(w => w.Handle, w => w);

            // A single open-close transaction serves all wall loads, and the using declaration
            // disposes it when the method returns.
            using var tr = db.TransactionManager.StartOpenCloseTransaction();
            foreach (var wall in walls)
            {
                WallModel model;
                try
                {
                    // Handles are stored as hexadecimal text; a bad string, an unknown handle or a
                    // load failure skips the wall.
                    Handle h = new Handle(Convert.ToInt64(wall.Handle, 16));
                    if (!db.TryGetObjectId(h, out ObjectId id))
                        continue;
                    model = WallRepository.Load(tr, id);
                }
                catch
                {
                    continue;
                }

                if (model?.Topology == null)
                    continue;

                foreach (var gap in EnumerateWallGaps(model.Topology))
                {
                    string intersectedHandle = null;
                    // The gap's own intersecting wall id is preferred; a failure reading its
                    // handle falls back to the geometric search below.
                    if (!gap.IntersectingWallId.IsNull)
                    {
                        try { intersectedHandle = gap.IntersectingWallId.Handle.ToString(); }
                        catch { intersectedHandle = null; }
                    }

                    if (intersectedHandle == null)
                    {
                        // The gap parameters are treated as distances from the axis start, so a
                        // gap from 1.0 to 2.0 on a wall from (0,0) to (5,0) is probed at (1.5,0).
                        Point2d gapMid = PointAtDistance(wall.Start, wall.End, (gap.StartParam + gap.EndParam) / 2.0);
                        // The nearest other wall axis within 0.20 units of the gap midpoint is
                        // taken as the intersected wall.
                        intersectedHandle = FindNearestWallAtPoint(gapMid, wall.Handle, walls, 0.20);
                    }

                    if (intersectedHandle == null) continue;
                    // Intersected walls outside the endpoint list are ignored, so every node links
                    // two known walls.
                    if (!wallByHandle.ContainsKey(intersectedHandle)) continue;
                    // Both orderings are added after a node is created, so the reverse pair found
                    // from the other wall is also skipped.
                    if (coveredPairs.Contains((wall.Handle, intersectedHandle))) continue;

                    // The node is placed at the midpoint of this wall's axis, not at the gap.
                    var midPt = new Point2d(
                        (wall.Start.X + wall.End.X) / 2.0,
                        (wall.Start.Y + wall.End.Y) / 2.0);
                    junctions.Add(new JunctionNode(
                        $"JG{junctionSeq++:D3}",
                        midPt,
                        new List<string> { wall.Handle, intersectedHandle }));
                    coveredPairs.Add((wall.Handle, intersectedHandle));
                    coveredPairs.Add((intersectedHandle, wall.Handle));
                }
            }

            return junctions;
        }

        /// <summary>
        /// Steps a distance along the direction from start to end without clamping, so a distance
        /// beyond the segment length lands past the end.
        /// </summary>
        private static Point2d PointAtDistance(Point2d start, Point2d end, double distance)
        {
            var dir = end - start;
            double len = dir.Length;
            // A degenerate segment has no direction, so the start point is returned.
            if (len < 1e-9)
                return start;
            return new Point2d(
                start.X + (dir.X / len) * distance,
                start.Y + (dir.Y / len) * distance);
        }

        /// <summary>
        /// Busca el muro más cercano (por eje BIM) a un punto, excluyendo uno por handle.
        /// </summary>
        private static string FindNearestWallAtPoint(
            Point2d point,
            string excludeHandle,
            IReadOnlyList<(string Handle, Point2d Start, Point2d End)> walls,
            double tolerance)
        {
            // Only walls whose axis lies within the tolerance qualify; the strict comparison keeps
            // the first wall found when distances tie.
            string best = null;
            double bestDist = double.MaxValue;
            foreach (var w in walls)
            {
                if (w.Handle == excludeHandle) continue;
                double dist = DistancePointToSegment(point, w.Start, w.End);
                if (dist <= tolerance && dist < bestDist)
                {
                    best = w.Handle;
                    bestDist = dist;
                }
            }
            return best;
        }

        /// <summary>
        /// Yields left-face gaps before right-face gaps, so a gap pair found on both sides links
        /// the walls from the left-face gap first.
        /// </summary>
        private static IEnumerable<WallGap> EnumerateWallGaps(WallTopology topo)
        {
            foreach (var g in topo.LeftGaps) yield return g;
            foreach (var g in topo.RightGaps) yield return g;
        }

        /// <summary>
        /// Detecta si el endpoint cae de forma interior en un muro horizontal (T-junction / Deriva).
        /// Si es así, devuelve el punto proyectado virtual (que coincido exactamente con el endpoint).
        /// </summary>
        private static bool TryAddFlankContact(
            Point2d endpoint,
            (string Handle, Point2d Start, Point2d End) wall,
            double tolerance,
            out Point2d virtualPoint)
        {
            virtualPoint = default;

            // Contacts near either end of the target are not flank contacts; those cases are left
            // to plain proximity clustering.
            if (endpoint.GetDistanceTo(wall.Start) <= tolerance) return false;
            if (endpoint.GetDistanceTo(wall.End) <= tolerance) return false;

            double distToCenterline = DistancePointToSegment(endpoint, wall.Start, wall.End);
            // For a wall from (0,0) to (4,0), an endpoint at (2,0.01) with tolerance 0.02 is 0.01
            // from the segment and away from both ends, so it counts.
            if (distToCenterline > tolerance) return false;

            // Devolver exactamente el mismo endpoint asegura que caerá en el radio del tolerance.
            virtualPoint = endpoint;
            return true;
        }

        /// <summary>
        /// Obtiene el layer de una entidad por su handle de texto.
        /// </summary>
        private static string TryGetEntityLayer(Database db, string handleText)
        {
            // Returns null rather than throwing for a bad hex string, an unknown handle or a
            // non-entity object.
            try
            {
                Handle h = new Handle(Convert.ToInt64(handleText, 16));
                if (!db.TryGetObjectId(h, out ObjectId id))
                    return null;
                using var tr = db.TransactionManager.StartOpenCloseTransaction();
                var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                return ent?.Layer;
            }
            catch
            {
                return null;
            }
        }

        private static double DistancePointToSegment(Point2d p, Point2d a, Point2d b)
        {
            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            double lenSq = dx * dx + dy * dy;
            // A near-zero-length segment is treated as a single point.
            if (lenSq < 1e-12)
                return p.GetDistanceTo(a);

            // t is the projection parameter along a→b, clamped to [0,1] so the nearest point stays
            // on the segment; for a (0,0), b (4,0) and p (6,3), t = 1.5 is clamped to 1 and the
            // distance is about 3.606.
            double t = ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / lenSq;
            t = Math.Max(0, Math.Min(1, t));
            var proj = new Point2d(a.X + dx * t, a.Y + dy * t);
            return p.GetDistanceTo(proj);
        }

        /// <summary>
        /// 3Ay: Construye grafo vertical Vano→Vano comparando layers
        /// consecutivos por cota y solape en planta.
        /// </summary>
        public static IReadOnlyList<VerticalAdjacency> BuildVerticalAdjacency(
            Database db, double elevationTolerance = 0.02)
        {
            var result = new List<VerticalAdjacency>();
            var vanoCurves = VanoManager.BuildAllVanoCurves(db);
            try
            {
                // Only room layers whose stripped name is a known level are used, grouped by full
                // layer name and ordered by base elevation.
                var levels = vanoCurves
                    .Where(vc => LevelManager.HasLevel(StripVanoSuffix(vc.Vano.LayerName)))
                    .GroupBy(vc => vc.Vano.LayerName)
                    .Select(g => (LayerName: g.Key,
                                  Level: LevelManager.Get(StripVanoSuffix(g.Key)),
                                  Vanos: g.ToList()))
                    .OrderBy(x => x.Level.BaseElevation)
                    .ToList();

                // Only neighbouring levels in elevation order are compared, so a room never links
                // to a level two steps up.
                for (int i = 0; i < levels.Count - 1; i++)
                {
                    var lower = levels[i];
                    var upper = levels[i + 1];
                    // Levels must stack: a lower top of 3.00 and an upper base of 3.01 pass the
                    // default 0.02 tolerance, while a gap of 0.05 skips the whole level pair.
                    if (Math.Abs(lower.Level.TopElevation - upper.Level.BaseElevation) > elevationTolerance)
                        continue;

                    foreach (var vl in lower.Vanos)
                    {
                        foreach (var vu in upper.Vanos)
                        {
                            // Every overlapping pair is recorded, so one lower room can link to
                            // several upper rooms and the reverse.
                            if (!OverlapsInPlan(vl.Curve, vu.Curve)) continue;
                            var (floorHandle, ceilingHandle) = ResolveVerticalElements(
                                db, vl.Curve, vu.Curve,
                                StripVanoSuffix(lower.LayerName), StripVanoSuffix(upper.LayerName));
                            // The last argument flags whether a floor element was found between
                            // the pair.
                            result.Add(new VerticalAdjacency(
                                vl.Vano.Handle,
                                vu.Vano.Handle,
                                floorHandle,
                                ceilingHandle,
                                floorHandle != null));
                        }
                    }
                }
            }
            finally
            {
                // The curves returned by BuildAllVanoCurves are disposed here whether or not the
                // loop completes.
                foreach (var vc in vanoCurves) vc.Curve.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Finds the floor on the upper level that overlaps the upper room and the tagged ceiling
        /// on the lower level that overlaps the lower room, taking the first match of each or null.
        /// </summary>
        private static (string floorHandle, string ceilingHandle) ResolveVerticalElements(
            Database db,
            Curve curveBelow, Curve curveAbove,
            string belowLayer, string aboveLayer)
        {
            using var tr = db.TransactionManager.StartOpenCloseTransaction();

            string floorHandle = null;
            foreach (var tuple in FloorRepository.GetFloorsOnLayer(db, tr, aboveLayer))
            {
                var id = tuple.Id;
                var curve = TryGetCurve(tr, id);
                if (curve != null && OverlapsInPlan(curve, curveAbove))
                {
                    floorHandle = id.Handle.ToString();
                    break;
                }
            }

            string ceilingHandle = null;
            foreach (var tuple in CeilingCommands.GetTaggedCeilingsOnLayer(db, belowLayer))
            {
                var id = tuple.Id;
                var curve = TryGetCurve(tr, id);
                if (curve != null && OverlapsInPlan(curve, curveBelow))
                {
                    ceilingHandle = id.Handle.ToString();
                    break;
                }
            }

            return (floorHandle, ceilingHandle);
        }

        public static string StripVanoSuffix(string layerName)
        {
            // For example, "P01_VNO" becomes "P01"; the match ignores case, and null or unsuffixed
            // names are returned unchanged.
            const string VanoSuffix = "_VNO";
            return layerName != null && layerName.EndsWith(VanoSuffix, StringComparison.OrdinalIgnoreCase)
                ? layerName[..^VanoSuffix.Length]
                : layerName;
        }

        private static Curve TryGetCurve(Transaction tr, ObjectId id)
        {
            // Any failure or a non-curve object yields null, which the callers treat as no match.
            try { return tr.GetObject(id, OpenMode.ForRead) as Curve; }
            catch { return null; }
        }

        /// <summary>
        /// Counts as overlapping when either outline contains the other's centroid, so two outlines
        /// that intersect without containing either centroid are not linked.
        /// </summary>
        private static bool OverlapsInPlan(Curve a, Curve b)
        {
            var ca = ClosedCurveGeometry.GetCentroid(a);
            var cb = ClosedCurveGeometry.GetCentroid(b);
            return ClosedCurveGeometry.IsPointInside(b, ca)
                || ClosedCurveGeometry.IsPointInside(a, cb);
        }

        /// <summary>
        /// Construye el grafo Vano→Vano por contacto físico de caras de muro.
        /// Dos vanos están conectados por un muro cuando uno toca su cara izquierda,
        /// el otro su cara derecha y los intervalos de contacto se solapan a lo largo
        /// de un segmento lo bastante largo.
        /// </summary>
        public static IReadOnlyList<SegmentAdjacency> BuildSegmentAdjacency(
            Database db, double tolerance = 0.01, double minOverlapLength = 0.05)
        {
            // Left ranges are measured from A1 along A1→A2 and right ranges from B1 along B1→B2;
            // since both faces run the same way, the parameters are compared directly as positions
            // along the wall.
            var (leftRanges, rightRanges) = ComputeWallFaceVanoRanges(db, tolerance);

            var result = new List<SegmentAdjacency>();

            // Se cruzan los intervalos de la cara izquierda con los de la cara derecha de cada muro.
            foreach (var wallHandle in leftRanges.Keys.Union(rightRanges.Keys))
            {
                // A wall touched on only one face cannot separate two rooms, so it is skipped.
                if (!leftRanges.TryGetValue(wallHandle, out var ranges1)) continue;
                if (!rightRanges.TryGetValue(wallHandle, out var ranges2)) continue;

                foreach (var r1 in ranges1)
                {
                    var vanoA = r1.VanoHandle;
                    var aStart = r1.StartParam;
                    var aEnd = r1.EndParam;
                    foreach (var r2 in ranges2)
                    {
                        var vanoB = r2.VanoHandle;
                        var bStart = r2.StartParam;
                        var bEnd = r2.EndParam;
                        // The same room touching both faces of a wall is not a link.
                        if (vanoA == vanoB) continue;

                        // For example, a left range of 0–2.0 and a right range of 1.5–3.0 overlap
                        // over 0.5, which passes the default minimum of 0.05.
                        var overlap = Overlap1D((aStart, aEnd), (bStart, bEnd));
                        if (!overlap.HasValue) continue;

                        double len = overlap.Value.Item2 - overlap.Value.Item1;
                        if (len < minOverlapLength) continue;

                        // VanoA is always the room on the wall's left face, and a pair can appear
                        // several times when the rooms touch through several edges.
                        result.Add(new SegmentAdjacency(vanoA, vanoB, wallHandle, len));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Construye un índice invertido que vincula cada Muro con los Vanos que tocan
        /// cualquiera de sus dos caras.
        /// </summary>
        public static IReadOnlyDictionary<string, List<string>> BuildWallVanoAssociations(
            Database db, double tolerance = 0.01)
        {
            // Uses the same face ranges as BuildSegmentAdjacency, so a room is associated with a
            // wall only through geometric contact with one of its faces.
            var (leftRanges, rightRanges) = ComputeWallFaceVanoRanges(db, tolerance);

            var result = new Dictionary<string, List<string>>();

            foreach (var wallHandle in leftRanges.Keys.Union(rightRanges.Keys))
            {
                var vanos = new List<string>();
                if (leftRanges.TryGetValue(wallHandle, out var ranges1))
                    vanos.AddRange(ranges1.Select(x => x.VanoHandle));
                if (rightRanges.TryGetValue(wallHandle, out var ranges2))
                    vanos.AddRange(ranges2.Select(x => x.VanoHandle));

                // Distinct removes repeats from a room touching through several edges or on both
                // faces.
                result[wallHandle] = vanos.Distinct().ToList();
            }

            return result;
        }

        private static (
            Dictionary<string, List<(string VanoHandle, double StartParam, double EndParam)>> Left,
            Dictionary<string, List<(string VanoHandle, double StartParam, double EndParam)>> Right)
            ComputeWallFaceVanoRanges(Database db, double tolerance)
        {
            // Each room's polygon edges are tested against both face lines of every wall
            // footprint; a room can add several ranges to one wall, one per touching edge.
            var vanoCurves = VanoManager.BuildAllVanoCurves(db);
            var walls = ComputeAllWallFaces(db);
            var leftRanges = new Dictionary<string, List<(string, double, double)>>();
            var rightRanges = new Dictionary<string, List<(string, double, double)>>();

            try
            {
                foreach (var (vano, curve) in vanoCurves)
                {
                    var vanoHandle = vano.Handle;
                    var vanoLayerName = StripVanoSuffix(vano.LayerName);
                    // Only polyline outlines produce edges; other curve types contribute no
                    // contacts.
                    var edges = ExtractPolygonEdges(curve);
                    foreach (var (pa, pb) in edges)
                    {
                        foreach (var wall in walls)
                        {
                            var wallHandle = wall.Key;
                            var w = wall.Value;
                            // A room only touches walls on its level layer, which is the room
                            // layer without the suffix.
                            if (!string.Equals(w.Layer, vanoLayerName, StringComparison.OrdinalIgnoreCase))
                                continue;

                            // The same tolerance bounds both the lateral offset and the parallel
                            // check, so both edge endpoints must lie within about that distance of
                            // the face line.
                            if (TryGetParallelFrame(w.A1, w.A2, pa, pb, tolerance, tolerance,
                                out var dirA, out var origA))
                            {
                                // Both the face and the edge are projected onto the face axis, and
                                // the shared interval is what is stored.
                                var wallProj = ProjectInterval(origA, dirA, w.A1, w.A2);
                                var edgeProj = ProjectInterval(origA, dirA, pa, pb);
                                var overlap = Overlap1D(wallProj, edgeProj);
                                if (overlap.HasValue)
                                {
                                    if (!leftRanges.TryGetValue(wallHandle, out var listA))
                                    {
                                        listA = new List<(string, double, double)>();
                                        leftRanges[wallHandle] = listA;
                                    }
                                    listA.Add((vanoHandle, overlap.Value.Item1, overlap.Value.Item2));
                                }
                            }

                            if (TryGetParallelFrame(w.B1, w.B2, pa, pb, tolerance, tolerance,
                                out var dirB, out var origB))
                            {
                                var wallProj = ProjectInterval(origB, dirB, w.B1, w.B2);
                                var edgeProj = ProjectInterval(origB, dirB, pa, pb);
                                var overlap = Overlap1D(wallProj, edgeProj);
                                if (overlap.HasValue)
                                {
                                    if (!rightRanges.TryGetValue(wallHandle, out var listB))
                                    {
                                        listB = new List<(string, double, double)>();
                                        rightRanges[wallHandle] = listB;
                                    }
                                    listB.Add((vanoHandle, overlap.Value.Item1, overlap.Value.Item2));
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                foreach (var vc in vanoCurves) vc.Curve.Dispose();
            }

            return (leftRanges, rightRanges);
        }

        /// <summary>
        /// Reads each wall footprint polygon and keeps its first four vertices as the two face
        /// lines plus the entity layer, keyed by handle.
        /// </summary>
        private static Dictionary<string, (Point2d A1, Point2d A2, Point2d B1, Point2d B2, string Layer)>
            ComputeAllWallFaces(Database db)
        {
            var dict = new Dictionary<string, (Point2d, Point2d, Point2d, Point2d, string)>();
            var walls = VanoManager.GetAllBimWallEndpoints();

            using var tr = db.TransactionManager.StartOpenCloseTransaction();
            foreach (var wall in walls)
            {
                Polyline poly = null;
                try
                {
                    // Any error, including a bad hex handle or a failed load or footprint, is
                    // caught below and skips the wall.
                    var h = new Handle(Convert.ToInt64(wall.Handle, 16));
                    if (!db.TryGetObjectId(h, out var id)) continue;

                    var entity = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    if (!(entity is Curve)) continue;

                    var model = WallRepository.Load(tr, id);
                    if (model == null) continue;

                    // A wall whose style name cannot be resolved has no footprint and is skipped.
                    var style = StyleManager.Get(model.Style?.StyleName);
                    if (style == null) continue;

                    poly = WallFootprintGeometry.GetLineWallFootprint(
                        entity as Curve,
                        model,
                        style) as Polyline;

                    // At least four vertices are needed to read two face lines.
                    if (poly == null || poly.NumberOfVertices < 4) continue;
                    var a1 = poly.GetPoint2dAt(0);
                    var a2 = poly.GetPoint2dAt(1);
                    // Vertex 3 pairs with 0 and vertex 2 with 1, so B1→B2 runs in the same
                    // direction as A1→A2.
                    var b1 = poly.GetPoint2dAt(3);
                    var b2 = poly.GetPoint2dAt(2);
                    dict[wall.Handle] = (a1, a2, b1, b2, entity.Layer);
                }
                catch { continue; }
                finally { poly?.Dispose(); }
            }

            return dict;
        }

        public static List<(Point2d Start, Point2d End)> ExtractPolygonEdges(Curve curve)
        {
            var edges = new List<(Point2d, Point2d)>();
            // For n vertices this yields n edges, including the closing edge from the last vertex
            // back to the first.
            if (!(curve is Polyline poly)) return edges;

            int n = poly.NumberOfVertices;
            int end = n;
            for (int i = 0; i < end; i++)
            {
                var a = poly.GetPoint2dAt(i);
                var b = poly.GetPoint2dAt((i + 1) % n);
                edges.Add((a, b));
            }

            return edges;
        }

        /// <summary>
        /// Calcula el marco de una arista del polígono como pareja segmento/muro:
        /// si los dos extremos de la arista del polígono están a una distancia
        /// perpendicular similar de la recta que soporta el segmento del muro
        /// (colineales o casi) y la distancia media está dentro de maxOffset,
        /// devuelve true junto con el origen del eje (origin) y su vector director
        /// unitario (unitDir).
        ///
        /// La medida sigue siendo la distancia PERPENDICULAR a la recta del muro
        /// (no a sus extremos como endpoints), de modo que la cara del polígono
        /// debe ser paralela y estar lateralmente cerca.
        /// </summary>
        private static bool TryGetParallelFrame(
            Point2d segAStart, Point2d segAEnd,
            Point2d segBStart, Point2d segBEnd,
            double maxOffset,
            double parallelTolerance,
            out Vector2d unitDir,
            out Point2d origin)
        {
            // The out values are set before the early return so they are always assigned.
            unitDir = new Vector2d(1, 0);
            origin = segAStart;

            var dirA = segAEnd - segAStart;
            double lenA = dirA.Length;
            if (lenA < 1e-9) return false;
            unitDir = dirA / lenA;

            // Distancia perpendicular con signo a la recta del muro (desde segA).
            var perp = new Vector2d(-unitDir.Y, unitDir.X);
            var originLocal = origin;
            double SignedPerpDistance(Point2d p)
            {
                var d = p - originLocal;
                return d.X * perp.X + d.Y * perp.Y;
            }

            // For a face from (0,0) to (4,0) and an edge from (1,0.005) to (3,0.008), the offsets
            // are 0.005 and 0.008, so a tolerance of 0.01 passes both checks.
            double dB1 = SignedPerpDistance(segBStart);
            double dB2 = SignedPerpDistance(segBEnd);

            // Extremos de la cara del vano: deben quedar a la misma distancia (paralelismo).
            if (Math.Abs(dB1 - dB2) > parallelTolerance) return false;

            double meanOffset = (dB1 + dB2) / 2.0;
            return Math.Abs(meanOffset) <= maxOffset;
        }

        /// <summary>
        /// Returns the projected positions of a and b along the axis, ordered so the first value is
        /// the smaller.
        /// </summary>
        private static (double, double) ProjectInterval(Point2d origin, Vector2d unitDir, Point2d a, Point2d b)
        {
            double Project(Point2d p)
            {
                var d = p - origin;
                return d.X * unitDir.X + d.Y * unitDir.Y;
            }
            var pa = Project(a);
            var pb = Project(b);
            return pa <= pb ? (pa, pb) : (pb, pa);
        }

        private static (double, double)? Overlap1D((double, double) a, (double, double) b)
        {
            double start = Math.Max(a.Item1, b.Item1);
            double end = Math.Min(a.Item2, b.Item2);
            // Intervals that only touch or overlap by under 1e-9 are treated as not overlapping.
            if (end - start <= 1e-9) return null;
            return (start, end);
        }

        /// <summary>
        /// OverlapLength is the shared length along the wall in drawing units, and WallHandle is
        /// the wall whose left face holds VanoA and whose right face holds VanoB.
        /// </summary>
        public sealed record SegmentAdjacency(string VanoA, string VanoB, string WallHandle, double OverlapLength);
    }
}
