/*
 * Collects dimensioning points from model space for BimDimEngine. Extract walks model-space
 * entities and keeps those that ClassifyByBimTag recognises and whose extents overlap the box. It
 * turns their vertices, endpoints or block-extent corners into projection points. Every point goes
 * into both lists, with X as the coordinate in the horizontal list and Y in the vertical one, and
 * it also widens the shared selection extents. Both lists are then sorted and near-duplicates
 * merged, which the engine's consecutive-pair chaining depends on.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM;

namespace MelteRex.Core.BIM.Dimensioning {
    internal static class BimDimExtractor {
        /// <summary>
        /// Substrings matched against the upper-cased block definition name to detect opening
        /// blocks.
        /// </summary>
        private static readonly string[] OpeningKeywords = { "_WIN", "_DOR", "WIN_", "DOR_" };
        private const string WallParamsKey = "Parameters";
        private const string BimDataDict = "MelteRex_BIM_Data";
        /// <summary>
        /// A point is merged into a cluster when its coordinate differs from the cluster's first
        /// point by at most this amount.
        /// </summary>
        private const double ClusterTolerance = 0.001;

        public static void Extract(Database db, Transaction tr, Extents2d box, BimDimParams p,
            out List<BimProjectionPoint> horizontalPoints,
            out List<BimProjectionPoint> verticalPoints,
            out Extents3d selectionExtents) {
            horizontalPoints = new List<BimProjectionPoint>();
            verticalPoints = new List<BimProjectionPoint>();
            // The extents stay default-constructed only when no point was collected, and in that
            // case both lists are empty, so the engine returns before using them.
            selectionExtents = new Extents3d();

            bool extentsInit = false;

            var ms = (BlockTableRecord)tr.GetObject(
                SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

            var ids = new List<ObjectId>();
            foreach (ObjectId id in ms) ids.Add(id);

            foreach (var id in ids) {
                // Invalid or erased ids, non-entities and entities on layers that
                // BimLayerUtils.IsGeneratedLayer flags are skipped.
                if (!id.IsValid || id.IsErased) continue;
                Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                if (ent == null) continue;
                if (BimLayerUtils.IsGeneratedLayer(ent.Layer)) continue;

                BimEntityKind? kind = ClassifyByBimTag(ent, tr, p);
                if (kind == null) continue;
                // Classification runs first; an entity whose extents cannot be computed fails the
                // box test and is dropped.
                if (!IntersectsBox(ent, box)) continue;

                ExtractPoints(ent, tr, kind.Value,
                    horizontalPoints, verticalPoints,
                    ref selectionExtents, ref extentsInit);
            }

            // Cluster duplicates
            ClusterPoints(horizontalPoints);
            ClusterPoints(verticalPoints);
        }

        private static BimEntityKind? ClassifyByBimTag(Entity ent, Transaction tr, BimDimParams p) {
            // The wall-spine tag is checked first, so it wins over every other tag, and pillar is
            // checked before column.
            if (IsWallSpine(ent, tr)) return BimEntityKind.Wall;

            if (p.IncludeOpenings) {
                if (ent is BlockReference bref) {
                    string blockName = GetBlockDefinitionName(bref, tr);
                    if (IsOpeningBlock(blockName)) return BimEntityKind.Opening;
                }
            }

            if (p.IncludeGrid && BimLayerUtils.HasXRecord(tr, ent.Id, "BIM_GRID")) return BimEntityKind.Grid;
            if (p.IncludeStructural) {
                if (BimLayerUtils.HasXRecord(tr, ent.Id, "BIM_PILLAR")) return BimEntityKind.Pillar;
                if (BimLayerUtils.HasXRecord(tr, ent.Id, "BIM_COLUMN")) return BimEntityKind.Column;
            }

            return null;
        }

        private static bool IsWallSpine(Entity ent, Transaction tr) {
            try {
                // A wall spine carries an extension dictionary with a MelteRex_BIM_Data
                // subdictionary that holds a Parameters entry; any read error counts as not a
                // wall.
                if (ent.ExtensionDictionary.IsNull) return false;
                var extDict = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
                if (!extDict.Contains(BimDataDict)) return false;

                var subDict = (DBDictionary)tr.GetObject(extDict.GetAt(BimDataDict), OpenMode.ForRead);
                return subDict.Contains(WallParamsKey);
            }
            catch {
                return false;
            }
        }

        private static void ExtractPoints(Entity ent, Transaction tr, BimEntityKind kind,
            List<BimProjectionPoint> hPts, List<BimProjectionPoint> vPts,
            ref Extents3d extents, ref bool initialized) {
            // Polylines give every vertex, lines give both endpoints, block references give their
            // two extent corners, and other entity types contribute nothing.
            if (ent is Polyline pline) {
                int n = pline.NumberOfVertices;
                for (int i = 0; i < n; i++) {
                    Point3d pt = pline.GetPoint3dAt(i);
                    AddProjection(pt, kind, hPts, vPts);
                    UpdateExtents(pt, ref extents, ref initialized);
                }
            }
            else if (ent is Line ln) {
                AddProjection(ln.StartPoint, kind, hPts, vPts);
                AddProjection(ln.EndPoint, kind, hPts, vPts);
                UpdateExtents(ln.StartPoint, ref extents, ref initialized);
                UpdateExtents(ln.EndPoint, ref extents, ref initialized);
            }
            else if (ent is BlockReference bref) {
                // A block reference whose extents cannot be computed adds no points.
                try {
                    var gExt = bref.GeometricExtents;
                    AddProjection(gExt.MinPoint, kind, hPts, vPts);
                    AddProjection(gExt.MaxPoint, kind, hPts, vPts);
                    UpdateExtents(gExt.MinPoint, ref extents, ref initialized);
                    UpdateExtents(gExt.MaxPoint, ref extents, ref initialized);
                }
                catch { }
            }
        }

        private static void AddProjection(Point3d pt, BimEntityKind kind,
            List<BimProjectionPoint> hPts, List<BimProjectionPoint> vPts) {
            // These labels mirror the BimDimLayerManager prefixes, with openings labelled as
            // walls.
            string layer = kind switch {
                BimEntityKind.Wall => "WALLS",
                BimEntityKind.Grid => "GRID",
                BimEntityKind.Pillar => "PILLAR",
                BimEntityKind.Column => "COLUMN",
                BimEntityKind.Floor => "FLOOR",
                BimEntityKind.Opening => "WALLS",
                _ => "BIM"
            };
            // Horizontal lines → X is the coordinate, Y the perpendicular one
            hPts.Add(new BimProjectionPoint(pt.X, kind, ObjectId.Null, layer, pt.Y));
            // Vertical lines → Y is the coordinate, X the perpendicular one
            vPts.Add(new BimProjectionPoint(pt.Y, kind, ObjectId.Null, layer, pt.X));
        }

        private static void UpdateExtents(Point3d pt, ref Extents3d extents, ref bool initialized) {
            // The first point seeds the extents, so they cover only collected points.
            if (!initialized) {
                extents = new Extents3d(pt, pt);
                initialized = true;
            }
            else {
                extents.AddPoint(pt);
            }
        }

        private static void ClusterPoints(List<BimProjectionPoint> pts) {
            if (pts.Count == 0) return;

            // Sorting first makes each cluster a run of consecutive entries.
            pts.Sort((a, b) => a.Coordinate.CompareTo(b.Coordinate));

            var clustered = new List<BimProjectionPoint>();
            int i = 0;
            while (i < pts.Count) {
                double sum = pts[i].Coordinate;
                int count = 1;

                // Each candidate is compared with the cluster's first point, not its neighbour:
                // 10.0, 10.0008 and 10.0015 merge the first two into 10.0004 and leave 10.0015 on
                // its own.
                while (i + count < pts.Count &&
                    Math.Abs(pts[i + count].Coordinate - pts[i].Coordinate) <= ClusterTolerance) {
                    sum += pts[i + count].Coordinate;
                    count++;
                }

                // Kind, layer and perpendicular coordinate are taken from the first point of the
                // cluster.
                clustered.Add(pts[i] with { Coordinate = sum / count });
                i += count;
            }

            pts.Clear();
            pts.AddRange(clustered);
        }

        private static bool IntersectsBox(Entity ent, Extents2d box) {
            try {
                var e = ent.GeometricExtents;
                // The overlap test on X and Y uses inclusive bounds, so an entity that only
                // touches the box counts.
                return e.MinPoint.X <= box.MaxPoint.X &&
                       e.MaxPoint.X >= box.MinPoint.X &&
                       e.MinPoint.Y <= box.MaxPoint.Y &&
                       e.MaxPoint.Y >= box.MinPoint.Y;
            }
            catch {
                return false;
            }
        }

        private static bool IsOpeningBlock(string name) {
            if (string.IsNullOrEmpty(name)) return false;
            var up = name.ToUpperInvariant();
            // Case-insensitive substring match; for example, a_win_01 becomes A_WIN_01, which
            // contains _WIN.
            return Array.Exists(OpeningKeywords, k => up.Contains(k));
        }

        private static string GetBlockDefinitionName(BlockReference bref, Transaction tr) {
            try {
                // Dynamic blocks are named after their dynamic definition rather than the
                // anonymous variant; a read error yields an empty name, which never matches.
                var btr = tr.GetObject(bref.IsDynamicBlock ? bref.DynamicBlockTableRecord : bref.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
                return btr?.Name ?? string.Empty;
            }
            catch { return string.Empty; }
        }
    }
}
