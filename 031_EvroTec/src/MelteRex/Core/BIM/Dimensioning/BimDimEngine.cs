/*
 * Creates chained rotated dimensions for BIM geometry in model space, all inside one transaction.
 * Execute makes sure the dimension style and the EVROTEC_DIM application id exist, then asks
 * BimDimExtractor for sorted, clustered projection points along X and Y. It builds horizontal and
 * vertical chains around a centre point from those points. BuildQuadrantChains splits the points
 * into a near and a far side, EmitSideChains chooses the wall and opening levels for one side, and
 * EmitChain turns consecutive point pairs into RotatedDimension entities, each tagged with an
 * Xrecord. Any exception aborts the transaction, so a failing run keeps none of its dimensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM;

namespace MelteRex.Core.BIM.Dimensioning {
    public static class BimDimEngine {
        /// <summary>
        /// Extension-dictionary key under which each created dimension receives its marker Xrecord.
        /// </summary>
        private const string XRecordKey = "BIM_DIM_SRC";
        /// <summary>
        /// Application name that EnsureAppId registers in the RegApp table and that MarkDimension
        /// stores as the Xrecord's string value.
        /// </summary>
        private const string XAppName   = "EVROTEC_DIM";


        /// <summary>
        /// Returns Ok with the counts of created dimensions, projection points and segments, or
        /// Empty with a message when neither axis has two points or when anything throws.
        /// </summary>
        public static BimDimResult Execute(Document doc, BimDimParams p) {
            var db = doc.Database;
            int totalBim = 0, segmentsFound = 0, dimCreated = 0;
            // EmitChain skips any gap shorter than one unit as converted by BimUnitConverter for
            // this database.
            double minLength = BimUnitConverter.ToDrawingUnits(db, 1.0);

            using (var tr = db.TransactionManager.StartTransaction()) {
                try {
                    ObjectId dimStyleId = BimDimStyleManager.EnsureStyle(db, tr);
                    BimDimExtractor.Extract(db, tr, p.SelectionBox, p, out var hPts, out var vPts, out var selectionExtents);
                    // Points are counted after clustering, so coincident vertices count once per
                    // axis.
                    totalBim = hPts.Count + vPts.Count;

                    // No chain needs fewer than two points, but the transaction is still
                    // committed, which keeps whatever EnsureStyle wrote.
                    if (hPts.Count < 2 && vPts.Count < 2) {
                        tr.Commit();
                        return BimDimResult.Empty("Nessuna entità BIM nel bounding box.");
                    }

                    var msId = SymbolUtilityServices.GetBlockModelSpaceId(db);
                    var ms = (BlockTableRecord)tr.GetObject(msId, OpenMode.ForWrite);

                    EnsureAppId(db, tr);

                    // Without an explicit centre, the midpoint of the extracted extents is used;
                    // for example, extents (0,0)-(10,6) give (5,3).
                    var dimCenter = p.DimensioningCenter
                        ?? new Point2d(
                            (selectionExtents.MinPoint.X + selectionExtents.MaxPoint.X) / 2.0,
                            (selectionExtents.MinPoint.Y + selectionExtents.MaxPoint.Y) / 2.0);

                    // Horizontal chains measure X distances, and their sides are chosen by Y.
                    if (hPts.Count >= 2) {
                        (var cnt, var seg) = BuildQuadrantChains(hPts, p, DimDirection.Horizontal, dimCenter,
                            selectionExtents, db, tr, ms, dimStyleId, minLength);
                        dimCreated += cnt; segmentsFound += seg;
                    }

                    if (vPts.Count >= 2) {
                        (var cnt, var seg) = BuildQuadrantChains(vPts, p, DimDirection.Vertical, dimCenter,
                            selectionExtents, db, tr, ms, dimStyleId, minLength);
                        dimCreated += cnt; segmentsFound += seg;
                    }

                    tr.Commit();
                    return BimDimResult.Ok(dimCreated, totalBim, segmentsFound);

                }
                catch (Exception ex) {
                    // Aborting discards every dimension, layer and record created so far in this
                    // run.
                    tr.Abort();
                    return BimDimResult.Empty("Errore: " + ex.Message);
                }
            }
        }

        // ── Core quadrant logic ────────────────────────────────────────────────

        private static (int dimCreated, int segmentsFound) BuildQuadrantChains(
            List<BimProjectionPoint> pts,
            BimDimParams p,
            DimDirection dir,
            Point2d center,
            Extents3d selExtents,
            Database db,
            Transaction tr,
            BlockTableRecord ms,
            ObjectId styleId,
            double minLength) {
            // Builds the near-side, far-side and overall chains for one direction, and returns
            // counts that Execute adds to its totals.
            int created = 0, segments = 0;

            // The extents are taken on the axis perpendicular to the measurement, where the
            // dimension lines are placed: Y for horizontal chains, X for vertical ones.
            double bim_min, bim_max, bim_center;
            if (dir == DimDirection.Horizontal) {
                bim_min = selExtents.MinPoint.Y;
                bim_max = selExtents.MaxPoint.Y;
                bim_center = center.Y;
            }
            else {
                bim_min = selExtents.MinPoint.X;
                bim_max = selExtents.MaxPoint.X;
                bim_center = center.X;
            }

            List<BimProjectionPoint> nearPts, farPts;

            // Points strictly below the centre go to the near side, and points on or above it go
            // to the far side; with a centre of 3, a point at 2 is near and a point at 3 is far.
            if (p.QuadrantMode) {
                // Try split at dimCenter proper
                nearPts = new List<BimProjectionPoint>();
                farPts = new List<BimProjectionPoint>();

                foreach (var pt in pts) {
                    double perpCoord = GetPerpendicularCoord(pt, dir);
                    // The point's perpendicular-axis value is compared with the perpendicular-axis
                    // centre: Y for horizontal chains, X for vertical ones.
                    if (perpCoord < bim_center) nearPts.Add(pt);
                    else farPts.Add(pt);
                }

                // FALLBACK: lato NEAR vuoto
                if (nearPts.Count == 0) {
                    // Only an empty near side triggers this fallback; an empty far side gets none
                    // and simply emits no far chains.
                    nearPts = pts; // fallback: tutto nel NEAR
                    farPts = new List<BimProjectionPoint>();
                }
            }
            else {
                // Without quadrant mode, every point is dimensioned on the minimum side only.
                nearPts = pts;
                farPts = new List<BimProjectionPoint>();
            }

            // ── Emetti lato NEAR ──────────────────────────────────────────────────
            if (nearPts.Count >= 2) {
                (int cnt, int seg) = EmitSideChains(nearPts, p, dir,
                    objectEdge: bim_min,
                    sign: -1.0,
                    isNear: true,
                    db, tr, ms, styleId, minLength);
                created += cnt;
                segments += seg;
            }

            // ── Emetti lato FAR ───────────────────────────────────────────────────
            if (farPts.Count >= 2) {
                (int cnt, int seg) = EmitSideChains(farPts, p, dir,
                    objectEdge: bim_max,
                    sign: +1.0,
                    isNear: false,
                    db, tr, ms, styleId, minLength);
                created += cnt;
                segments += seg;
            }

            // ── Global overall ────────────────────────────────────────────────────
            if (p.IsEnabled(DimHierarchy.Global) && pts.Count >= 2) {
                // pts is sorted by Coordinate, so its first and last entries span the whole
                // extent; with bim_min 0 and OffsetL1 8, the overall line sits at -8.
                double offsetCoord = bim_min - p.OffsetL1;
                var overallPts = new[] { pts[0], pts[pts.Count - 1] };
                created += EmitChain(overallPts.ToList(), dir,
                    linePosition: offsetCoord,
                    objectEdge: bim_min,
                    kind: BimEntityKind.Wall,
                    db, tr, ms, styleId, minLength);

                if (p.QuadrantMode) {
                    // In quadrant mode the overall dimension is repeated beyond the maximum edge,
                    // even when the far side received no points.
                    double offsetCoordF = bim_max + p.OffsetL1;
                    created += EmitChain(overallPts.ToList(), dir,
                        linePosition: offsetCoordF,
                        objectEdge: bim_max,
                        kind: BimEntityKind.Wall,
                        db, tr, ms, styleId, minLength);
                }
            }

            return (created, segments);
        }

        private static (int created, int segments) EmitSideChains(
            List<BimProjectionPoint> pts,
            BimDimParams p,
            DimDirection dir,
            double objectEdge,
            double sign,
            bool isNear,
            Database db,
            Transaction tr,
            BlockTableRecord ms,
            ObjectId styleId,
            double minLength) {
            // Emits the L3 segment chain and the L4 opening chain for one side; sign pushes the
            // lines outward, -1 past the minimum edge and +1 past the maximum edge.
            int created = 0, segments = 0;

            // Wall segments (L3)
            var wallPts = FilterByKind(pts, BimEntityKind.Wall, BimEntityKind.Opening);
            // Opening points are included, so each wall run is split at its openings; Grid, Pillar
            // and Column points never enter side chains.
            if (p.IsEnabled(DimHierarchy.Segments) && wallPts.Count >= 2) {
                // For example, a near side with edge 0 and OffsetL3 5 places the line at -5, and a
                // far side with edge 10 places it at 15.
                double innerCoord = objectEdge + sign * p.OffsetL3;
                created += EmitChain(wallPts, dir,
                    linePosition: innerCoord,
                    objectEdge: objectEdge,
                    kind: BimEntityKind.Wall,
                    db, tr, ms, styleId, minLength);
            }

            // Openings (L4)
            if (p.IsEnabled(DimHierarchy.Openings) && p.IncludeOpenings) {
                // The opening chain needs both the Openings level and IncludeOpenings, and it
                // measures only between opening points.
                var openPts = FilterByKind(pts, BimEntityKind.Opening);
                if (openPts.Count >= 2) {
                    double innerCoord = objectEdge + sign * p.OffsetL4;
                    int c = EmitChain(openPts, dir,
                        linePosition: innerCoord,
                        objectEdge: objectEdge,
                        kind: BimEntityKind.Opening,
                        db, tr, ms, styleId, minLength);
                    created += c;
                    segments += openPts.Count;
                }
            }

            return (created, segments);
        }

        private static int EmitChain(
            List<BimProjectionPoint> pts,
            DimDirection dir,
            double linePosition,
            double objectEdge,
            BimEntityKind kind,
            Database db,
            Transaction tr,
            BlockTableRecord ms,
            ObjectId styleId,
            double minLength) {
            // Dimensions each consecutive pair of the sorted points on a layer resolved from kind
            // and direction, creating that layer if it is missing, and returns how many dimensions
            // were added.
            if (pts.Count < 2) return 0;

            string layerName = BimDimLayerManager.ResolveLayer(db, tr, kind, dir);
            int created = 0;

            for (int i = 0; i < pts.Count - 1; i++) {
                double from = pts[i].Coordinate;
                double to = pts[i + 1].Coordinate;
                // Short gaps are skipped without merging: coordinates 0, 0.5, 3 with minLength 1
                // drop 0–0.5 but still dimension 0.5–3, which gives one dimension.
                if (Math.Abs(to - from) < minLength) continue;

                var dim = BuildRotatedDim(
                    from, to, dir,
                    linePosition, objectEdge,
                    styleId, layerName);

                if (dim == null) continue;

                // The dimension is appended and registered with the transaction before
                // MarkDimension, because creating an extension dictionary requires a
                // database-resident object.
                ms.AppendEntity(dim);
                tr.AddNewlyCreatedDBObject(dim, true);
                MarkDimension(dim, tr, db);
                created++;
            }

            return created;
        }

        private static RotatedDimension? BuildRotatedDim(
            double from, double to, DimDirection dir,
            double linePos, double objectEdge,
            ObjectId styleId, string layerName) {
            // Extension-line origins lie on objectEdge and the dimension line passes through the
            // midpoint at linePos; horizontal 2 to 6 with edge 0 and linePos -5 gives origins
            // (2,0), (6,0) and line point (4,-5).
            Point3d p1, p2, dimLinePt;

            if (dir == DimDirection.Horizontal) {
                p1 = new Point3d(from, objectEdge, 0);
                p2 = new Point3d(to, objectEdge, 0);
                dimLinePt = new Point3d((from + to) / 2.0, linePos, 0);
            }
            else {
                p1 = new Point3d(objectEdge, from, 0);
                p2 = new Point3d(objectEdge, to, 0);
                dimLinePt = new Point3d(linePos, (from + to) / 2.0, 0);
            }

            // A rotation of 0 measures along X, and π/2 measures along Y.
            double rotation = dir == DimDirection.Horizontal ? 0 : Math.PI / 2.0;

            // Empty text lets the dimension display its measured value.
            var dim = new RotatedDimension(rotation, p1, p2, dimLinePt, "", styleId);
            dim.Layer = layerName;
            // Colour index 256 is ByLayer, so the dimension takes the colour of its kind's layer.
            dim.ColorIndex = 256;
            dim.LinetypeScale = 1.0;

            return dim;
        }

        private static double GetPerpendicularCoord(BimProjectionPoint pt, DimDirection dir) {
            // Direction is not needed because AddProjection already stored the matching
            // perpendicular value in each list.
            return pt.Perpendicular;
        }

        private static List<BimProjectionPoint> FilterByKind(
            List<BimProjectionPoint> pts, params BimEntityKind[] kinds) {
            // Input order is kept, so the sorted order from clustering carries through into each
            // chain.
            var result = new List<BimProjectionPoint>();
            foreach (var pt in pts) {
                foreach (var k in kinds) {
                    if (pt.Kind == k) { result.Add(pt); break; }
                }
            }
            return result;
        }

        /// <summary>
        /// An existing tag is left in place, and any failure is ignored, so an unmarked dimension
        /// still counts as created.
        /// </summary>
        private static void MarkDimension(Dimension dim, Transaction tr, Database db) {
            try {
                dim.CreateExtensionDictionary();
                var dict = (DBDictionary)tr.GetObject(dim.ExtensionDictionary, OpenMode.ForWrite);
                if (dict.Contains(XRecordKey)) return;
                var xr = new Xrecord();
                // Group code 1 stores the application name as a string.
                xr.Data = new ResultBuffer(new TypedValue(1, XAppName));
                dict.SetAt(XRecordKey, xr);
                tr.AddNewlyCreatedDBObject(xr, true);
            }
            catch { }
        }

        /// <summary>
        /// Adds the application name once, upgrading the table to write only when the name is
        /// missing.
        /// </summary>
        private static void EnsureAppId(Database db, Transaction tr) {
            var rat = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead);
            if (rat.Has(XAppName)) return;
            rat.UpgradeOpen();
            var rec = new RegAppTableRecord { Name = XAppName };
            rat.Add(rec);
            tr.AddNewlyCreatedDBObject(rec, true);
        }
    }
}
