/*
 * Builds 3D solids by sweeping a section curve along a path curve, and manages the layer, metadata
 * and replacement of those solids. BuildSweepSolid resolves the work item's stored handles, clones
 * the section and lifts it to the requested Z, turns it into a region, aligns it to the path start
 * and sweeps it. If the sweep throws, it falls back to extruding 32 straight pieces and uniting
 * them. The solid is appended to the given space, put on the named layer and stamped with XData
 * and a BIM tag. SnapshotAndPurgeSolids reads those tags back to erase a work item's non-aligned
 * solids while keeping their visual overrides by artifact id, which ApplyVisualProps can re-apply
 * later; every method uses the caller's transaction and none commits it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Modules.Sweep
{
    /// <summary>
    /// Low-level AutoCAD geometry operations for the Sweep module.
    /// All methods run inside an explicit Transaction passed from the caller.
    /// </summary>
    public static class SweepGeomUtils
    {
        /// <summary>
        /// Only the first entry that matches is removed, so a name with two stacked suffixes keeps
        /// the inner one.
        /// </summary>
        private static readonly string[] KnownSuffixes = new[]
        {
            "_SWP3D", "_FXT3D", "_3D", "_VR3D", "_VLT3D", "_S3D", "_RNG",
        };

        // =====================================================================
        // Layer management
        // =====================================================================

        public static string EnsureSwp3DLayer(
            Transaction tr, Database db, string baseLayerName)
        {
            if (tr == null)
                throw new ArgumentNullException(nameof(tr));
            if (db == null)
                throw new ArgumentNullException(nameof(db));

            // Stripping first means an existing 3D layer maps back to the same target:
            // "WALL_SWP3D" and "WALL_3D" both give "WALL_SWP3D", so repeated calls never build
            // "WALL_SWP3D_SWP3D".
            string stripped = StripKnownSuffixes(baseLayerName);
            string targetName = stripped + SweepConstants.LayerSuffix3D;

            LayerTable lt = (LayerTable)tr.GetObject(
                db.LayerTableId, OpenMode.ForRead);

            // An existing layer is reused as it is; its colour and plot flag are not reset.
            if (lt.Has(targetName))
                return targetName;

            // The table is opened for read and upgraded only when a record must be added, so the
            // common case never opens it for write.
            lt.UpgradeOpen();
            var newRec = new LayerTableRecord
            {
                Name       = targetName,
                Color      = Color.FromColorIndex(ColorMethod.ByAci, 6), // magenta
                IsPlottable = true,
            };
            lt.Add(newRec);
            // Registering the record with the transaction ties it to the caller's commit or abort.
            tr.AddNewlyCreatedDBObject(newRec, add: true);

            return targetName;
        }

        // =====================================================================
        // Pre-flight validation
        // =====================================================================

        public static bool IsValidCurve(
            Transaction tr, ObjectId entityId,
            bool requireClosed, out string reason)
        {
            // On success reason stays empty; each failure branch sets it before returning false.
            reason = string.Empty;

            var entity = tr.GetObject(entityId, OpenMode.ForRead) as Entity;
            // Any object that is not an Entity lands here as well, not only a null result.
            if (entity == null) { reason = $"Entity is null."; return false; }

            switch (entity)
            {
                // A guarded case must come before the unguarded case of the same type, or the
                // unguarded one would accept every polyline.
                case Polyline pl when requireClosed && !pl.Closed:
                    reason = $"Polyline {entityId.Handle} is not closed.";
                    return false;
                case Polyline pl: return true;

                case Polyline2d pl2d when requireClosed && !pl2d.Closed:
                    reason = $"Polyline2d {entityId.Handle} is not closed.";
                    return false;
                case Polyline2d pl2d: return true;

                // Arc, Circle and Spline are accepted even when requireClosed is true; only the
                // two polyline types are checked for closure.
                case Arc or Circle or Spline: return true;

                default:
                    // Other curves, such as Line, Polyline3d or Ellipse, are rejected here.
                    reason = $"Entity {entityId.Handle} is not a supported curve " +
                             $"(type: {entity.GetType().Name}).";
                    return false;
            }
        }

        // =====================================================================
        // Sweep build
        // =====================================================================

        public static ObjectId BuildSweepSolid(
            Transaction tr, Database db,
            SweepWorkItem item, BlockTableRecord space, string layerName)
        {
            if (tr == null)
                throw new ArgumentNullException(nameof(tr));
            if (db == null)
                throw new ArgumentNullException(nameof(db));
            if (space == null)
                throw new ArgumentNullException(nameof(space));

            // Declared outside the try so that catch and finally can dispose them; region and
            // sectionClone are temporaries and are always disposed.
            Solid3d?      result      = null;
            Region?       region      = null;
            Curve?        sectionClone = null;

            try
            {
                // --- Resolve path and section handles ---
                if (!TryResolveHandle(db, item.PathHandle, out ObjectId pathId) ||
                    !TryResolveHandle(db, item.SectionHandle, out ObjectId sectionId))
                    throw new InvalidOperationException(
                        $"Cannot resolve path ({item.PathHandle}) or section ({item.SectionHandle}) handle.");

                // A handle that points at a non-curve makes these casts throw, which the catch
                // turns into ObjectId.Null.
                var pathCurve = (Curve)tr.GetObject(pathId, OpenMode.ForRead);
                var sectionCurve = (Curve)tr.GetObject(sectionId, OpenMode.ForRead);

                // --- Clone the section and move it to the requested Z ---
                sectionClone = (Curve)sectionCurve.Clone();
                double curveBaseZ = GetCurveBaseZ(sectionClone);
                // Example: OffsetZ 3.0 and a section elevation of 0.5 give a shift of 2.5, so the
                // clone ends up at Z 3.0.
                double translateZ = item.OffsetZ - curveBaseZ;
                // A shift smaller than 1e-9 is skipped.
                if (Math.Abs(translateZ) > 1e-9)
                    sectionClone.TransformBy(
                        Matrix3d.Displacement(
                            new Vector3d(0, 0, translateZ)));

                // --- Convert the cloned section into a Region ---
                using var regionRxObjects = new DBObjectCollection();
                // The clone goes into the region, so the original section entity is never changed.
                regionRxObjects.Add(sectionClone);

                var regionRxResult = Region.CreateFromCurves(regionRxObjects);
                // CreateFromCurves can return several regions; only the first is kept and the rest
                // are disposed.
                if (regionRxResult.Count == 0)
                    throw new InvalidOperationException(
                        "AcRegion.CreateFromCurves produced no output from the section.");

                region = (Region)regionRxResult[0];
                for (int k = 1; k < regionRxResult.Count; k++)
                    regionRxResult[k].Dispose();

                // Build an orthogonal frame from the path tangent, falling back to a
                // different arbitrary axis when the tangent is nearly vertical.
                Vector3d tangent = GetTangentAtStart(pathCurve);
                // Z is swapped for X when the tangent is within about 0.8 degrees of vertical,
                // because the cross product with a parallel axis would be a zero vector.
                Vector3d arbitrary = Vector3d.ZAxis;
                if (Math.Abs(tangent.DotProduct(arbitrary)) > 0.9999)
                    arbitrary = Vector3d.XAxis;

                // Example: for a path along +X, N2 = X cross Z = (0,-1,0), and the recomputed axis
                // below is (0,-1,0) cross (1,0,0) = (0,0,1).
                Vector3d N2 = tangent.CrossProduct(arbitrary).GetNormal();
                // Recomputing the axis makes N2, arbitrary and tangent orthonormal, with arbitrary
                // the part of Z (X for a vertical path) across the path, so the section's Y axis
                // stays upright and its X axis runs along N2, to the right looking along the path.
                arbitrary = N2.CrossProduct(tangent).GetNormal();

                // Align the region from the section start onto the path start
                var sectionStartPt = sectionCurve.StartPoint;
                // The section start and the path start are both taken at OffsetZ, so the path's
                // own start Z is ignored for placement.
                var insertPt = new Point3d(
                    sectionStartPt.X, sectionStartPt.Y, item.OffsetZ);
                var pathStartPt = pathCurve.StartPoint;

                // Maps the world frame at the section start onto the path frame: section X goes to
                // N2, Y to the upright axis and the section normal to the tangent, so the region
                // stands perpendicular to the path.
                var wcs = Matrix3d.AlignCoordinateSystem(
                    insertPt, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis,
                    new Point3d(pathStartPt.X, pathStartPt.Y, item.OffsetZ), N2, arbitrary, tangent);

                region.TransformBy(wcs);

                // Create the swept Solid.
                result = new Solid3d();

                // If the sweep fails, the region is moved back to its unaligned position, because
                // the fallback computes its own alignment for each segment.
                if (!TryCreateSweptSolid(result, region, pathCurve))
                {
                    result.Dispose();
                    region.TransformBy(wcs.Inverse());
                    result = FallbackLoftSweep(tr, db, region, pathCurve, item.OffsetZ);
                    if (result == null)
                        throw new InvalidOperationException(
                            "Both CreateSweptSolid and fallback loft failed.");
                }

                // Append, attach XData / tag, return
                space.AppendEntity(result);
                // The ObjectId that SweepSolidTag.Write needs only exists once the solid has been
                // appended.
                tr.AddNewlyCreatedDBObject(result, true);

                result.Layer = layerName;

                // Stamp source XData on the solid for round-trip lookup.
                SetSourceXData(result, item.PathHandle, db, tr);

                SweepSolidTag.Write(tr, result.ObjectId,
                    item.IfcClass, item.OffsetZ,
                    item.Id, item.PathHandle);

                return result.ObjectId;
            }
            catch (System.Exception ex)
            {
                // Errors are not rethrown: a message goes to the active editor, if there is one,
                // and ObjectId.Null is returned, so callers must check for it. The transaction is
                // left open, so anything already added to it stays unless the caller aborts.
                result?.Dispose();
                Autodesk.AutoCAD.ApplicationServices.Core.Application
                    .DocumentManager.MdiActiveDocument?.Editor
                    .WriteMessage($"\n[Sweep] Error building solid for '{item.Id}': {ex.Message}");
                return ObjectId.Null;
            }
            finally
            {
                region?.Dispose();
                sectionClone?.Dispose();
            }
        }

        // =====================================================================
        // Snapshot and purge
        // =====================================================================

        public static Dictionary<string, SweepSolidVisualProps> SnapshotAndPurgeSolids(
            Transaction tr, Database db,
            string swp3DLayerName, string workItemId)
        {
            if (tr == null) throw new ArgumentNullException(nameof(tr));
            if (db == null) throw new ArgumentNullException(nameof(db));

            // Keyed by artifact id, ignoring case; if two solids share an id, the later one
            // overwrites the earlier.
            var snapshots = new Dictionary<string, SweepSolidVisualProps>(
                StringComparer.OrdinalIgnoreCase);

            // Only model space is scanned; solids in paper space or block definitions are never
            // touched.
            BlockTable bt = (BlockTable)tr.GetObject(
                db.BlockTableId, OpenMode.ForRead);
            BlockTableRecord modelSpace = (BlockTableRecord)tr.GetObject(
                bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

            var candidates = new List<ObjectId>();
            foreach (ObjectId oid in modelSpace)
            {
                // The DXF class is checked from the ObjectId before opening, so non-solid entities
                // are never opened.
                if (!oid.ObjectClass.DxfName.Equals("3DSOLID", StringComparison.OrdinalIgnoreCase))
                    continue;

                var solid = (Solid3d)tr.GetObject(oid, OpenMode.ForRead);
                if (!solid.Layer.Equals(swp3DLayerName, StringComparison.OrdinalIgnoreCase))
                    continue;

                var tag = ReadSweepBimTag(tr, solid);
                if (tag == null ||
                    !tag.Value.workItemId.Equals(workItemId, StringComparison.OrdinalIgnoreCase))
                    continue;

                // Aligned or mirrored solids are kept: they are neither snapshotted nor erased.
                if (tag.Value.isAligned)
                    continue;

                // A solid whose props come back null is still erased, just with nothing to
                // restore.
                var props = SweepSolidVisualProps.CaptureFrom(solid);
                if (props != null)
                    snapshots[tag.Value.artifactId] = props;

                candidates.Add(oid);
            }

            // Erasing happens in a second pass so model space is not changed while it is being
            // enumerated.
            foreach (var oid in candidates)
            {
                var s = (Solid3d)tr.GetObject(oid, OpenMode.ForWrite);
                s.Erase();
            }

            return snapshots;
        }

        /// <summary>
        /// Returns null for any solid without a readable tag, so such solids are skipped by the
        /// purge.
        /// </summary>
        private static (string workItemId, string artifactId, bool isAligned)?
            ReadSweepBimTag(Transaction tr, Solid3d solid)
        {
            try
            {
                if (solid.ExtensionDictionary.IsNull) return null;
                var extDict = (DBDictionary)tr.GetObject(
                    solid.ExtensionDictionary, OpenMode.ForRead);
                // "BIM_TAG" has the same value as SweepConstants.BimTagKey.
                if (!extDict.Contains("BIM_TAG")) return null;

                var bimTagRec = (Xrecord)tr.GetObject(
                    extDict.GetAt("BIM_TAG"), OpenMode.ForRead);
                var tvs = bimTagRec.Data?.AsArray();
                // At least five values are needed: index 3 holds the work-item id and index 4 the
                // artifact id.
                if (tvs == null || tvs.Length < 5) return null;

                // A value that is not a string gives null and the tag is treated as absent.
                string? wi = tvs[3].Value as string;
                string? id = tvs[4].Value as string;
                if (wi == null || id == null) return null;

                // Check alignment state from data TypedValues beyond index 4.
                bool isAligned = tvs.Skip(5).Any(tv =>
                {
                    string? val = tv.Value as string;
                    // Any later string value that starts with "ALIGNED:" or "MIRRORED:", ignoring
                    // case, marks the solid as aligned.
                    return val != null &&
                           (val.StartsWith("ALIGNED:",  StringComparison.OrdinalIgnoreCase) ||
                            val.StartsWith("MIRRORED:", StringComparison.OrdinalIgnoreCase));
                });

                // Any exception, such as an entry that is not an Xrecord, is swallowed and yields
                // null.
                return (wi, id, isAligned);
            }
            catch { return null; }
        }

        // =====================================================================
        // Visual property re-apply
        // =====================================================================

        public static void ApplyVisualProps(
            Transaction tr, ObjectId solidId, SweepSolidVisualProps props)
        {
            // HasAnyOverride decides whether the solid is opened at all.
            if (props == null || !props.HasAnyOverride) return;

            var solid = (Solid3d)tr.GetObject(solidId, OpenMode.ForWrite);
            // Only values that were set are written; the solid keeps its own settings for the
            // rest.
            if (props.ExplicitColor != null)
                solid.Color = props.ExplicitColor;
            if (props.ExplicitMaterial != null)
                solid.Material = props.ExplicitMaterial;
            if (props.ExplicitLinetype != null)
                solid.Linetype = props.ExplicitLinetype;
            if (props.ExplicitLineWeight.HasValue)
                solid.LineWeight = props.ExplicitLineWeight.Value;
        }

        // =====================================================================
        // Private helpers
        // =====================================================================

        /// <summary>
        /// Attempts CreateSweptSolid of the region along the path.
        /// Returns true on success.
        /// </summary>
        private static bool TryCreateSweptSolid(
            Solid3d solid, Autodesk.AutoCAD.DatabaseServices.Region region,
            Curve path)
        {
            try
            {
                // Default SweepOptions are used; any exception from the kernel becomes false.
                solid.CreateSweptSolid(region, path, new SweepOptions());
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Fallback: extrude the region along 32 path segments and union the pieces.
        /// Used when CreateSweptSolid fails on unsupported geometry.
        /// </summary>
        private static Solid3d? FallbackLoftSweep(
            Transaction tr, Database db,
            Autodesk.AutoCAD.DatabaseServices.Region region, Curve path, double offsetZ)
        {
            // The first segment that extrudes becomes the result, and each later one is united
            // into it.
            Solid3d? result = null;
            try
            {
                // Approximate the path as a series of small segments,
                // extrude a region copy along each, and union them.
                double segLen = path.GetDistanceAtParameter(path.EndParam) / 32.0;
                // Example: a 64-unit path gives a segLen of 2, so segment i spans distances 2i to
                // 2i+2.
                for (int i = 0; i < 32; i++)
                {
                    // Each piece follows the straight chord between two points on the path, so
                    // curved paths are approximated by 32 chords.
                    double param0 = path.GetParameterAtDistance(i * segLen);
                    double param1 = path.GetParameterAtDistance((i + 1) * segLen);
                    var pt0 = path.GetPointAtParameter(param0);
                    var pt1 = path.GetPointAtParameter(param1);
                    double segDist = pt0.DistanceTo(pt1);
                    // Chords shorter than 1e-6 are skipped.
                    if (segDist < 1e-6) continue;

                    // A fresh clone for each segment keeps the shared region unchanged.
                    var seg = (Autodesk.AutoCAD.DatabaseServices.Region)region.Clone();
                    var segDir = (pt1 - pt0).GetNormal();

                    // Align this sub-region onto the segment
                    Vector3d arb = segDir;
                    Vector3d mm = Vector3d.ZAxis;
                    // Same near-vertical fallback and frame construction as in BuildSweepSolid,
                    // but for each chord direction.
                    if (Math.Abs(arb.DotProduct(mm)) > 0.9999) mm = Vector3d.XAxis;
                    Vector3d n2 = arb.CrossProduct(mm).GetNormal();
                    mm = n2.CrossProduct(arb).GetNormal();
                    // Here the region's bounding-box centre, not the section start, is placed on
                    // pt0 at offsetZ.
                    var m = Matrix3d.AlignCoordinateSystem(
                        RegionMidpoint(region),
                        Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis,
                        new Point3d(pt0.X, pt0.Y, offsetZ), n2, mm, arb);
                    seg.TransformBy(m);

                    Solid3d? segSolid = null;
                    try
                    {
                        segSolid = new Solid3d();
                        // Extrude along the segment direction by the segment length.
                        segSolid.CreateExtrudedSolid(seg, segDir * segDist, new SweepOptions());

                        if (result == null)
                        {
                            result = segSolid;
                        }
                        else
                        {
                            // After the union the piece is disposed, and only result is kept.
                            result.BooleanOperation(BooleanOperationType.BoolUnite, segSolid);
                            segSolid.Dispose();
                        }
                    }
                    catch { segSolid?.Dispose(); }
                    finally { seg.Dispose(); }
                }
            }
            catch
            {
                // A failure outside the segment steps discards everything; null is also returned
                // when every segment was skipped.
                result?.Dispose();
                return null;
            }
            return result;
        }

        /// <summary>
        /// Compute the tangent of a Curve at its start.
        /// </summary>
        private static Vector3d GetTangentAtStart(Curve curve)
        {
            try
            {
                // The normalised first derivative is used unless it is shorter than 1e-9 or
                // throws.
                var deriv = curve.GetFirstDerivative(curve.StartParam);
                if (deriv.Length > 1e-9)
                    return deriv.GetNormal();
            }
            catch { }

            // For paths where GetFirstDerivative fails
            try
            {
                var pt0 = curve.GetPointAtParameter(curve.StartParam);
                // Second try: the chord to 1% of the parameter range, e.g. parameters 0 to 4 give
                // a point at 0.04.
                double paramEnd = curve.StartParam +
                                  (curve.EndParam - curve.StartParam) * 0.01;
                var pt1 = curve.GetPointAtParameter(paramEnd);
                var dir = (pt1 - pt0);
                if (dir.Length > 1e-9) return dir.GetNormal();
            }
            catch { }

            // Used only when both attempts fail or give a zero vector.
            return Vector3d.XAxis; // arbitrary fallback
        }

        /// <summary>
        /// For a Polyline the base Z is the Polyline's Elevation.
        /// For other curve types, use the first point's Z.
        /// </summary>
        private static double GetCurveBaseZ(Curve curve)
        {
            // For the two polyline types the elevation is used; for any other curve, the Z of its
            // start point.
            if (curve is Polyline pl) return pl.Elevation;
            if (curve is Polyline2d pl2d) return pl2d.Elevation;
            return curve.StartPoint.Z;
        }

        private static void SetSourceXData(
            Solid3d solid, string pathHandle, Database db, Transaction tr)
        {
            // The app name must be registered before it can be used in XData, so it is added to
            // the table when it is missing.
            var reg = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead);
            // "EVROTEC_SWP" has the same value as SweepConstants.XDataAppName.
            if (!reg.Has("EVROTEC_SWP"))
            {
                reg.UpgradeOpen();
                var rec = new RegAppTableRecord { Name = "EVROTEC_SWP" };
                reg.Add(rec);
                tr.AddNewlyCreatedDBObject(rec, true);
            }

            // The buffer holds the app name followed by the path handle as text.
            solid.XData = new ResultBuffer(
                new TypedValue((int)DxfCode.ExtendedDataRegAppName, "EVROTEC_SWP"),
                new TypedValue((int)DxfCode.ExtendedDataAsciiString, pathHandle));
        }

        /// <summary>
        /// Resolve a handle string to an ObjectId.
        /// </summary>
        internal static bool TryResolveHandle(Database db, string handleStr, out ObjectId id)
        {
            // id is Null on a parse failure, but it can still hold an erased object's id when
            // false is returned.
            id = ObjectId.Null;
            try
            {
                // Handles are stored as hex strings. Bad or empty input is caught and gives false,
                // and so does the handle of an erased entity, which the database still resolves.
                var h = new Handle(Convert.ToInt64(handleStr, 16));
                return db.TryGetObjectId(h, out id) && !id.IsErased;
            }
            catch { return false; }
        }

        /// <summary>
        /// This is the bounding-box centre, not the area centroid: extents (0,0,0) to (4,2,0) give
        /// (2,1,0).
        /// </summary>
        private static Point3d RegionMidpoint(Autodesk.AutoCAD.DatabaseServices.Region r)
        {
            var ext = r.GeometricExtents;
            return new Point3d(
                (ext.MinPoint.X + ext.MaxPoint.X) / 2.0,
                (ext.MinPoint.Y + ext.MaxPoint.Y) / 2.0,
                (ext.MinPoint.Z + ext.MaxPoint.Z) / 2.0);
        }

        /// <summary>
        /// Matching ignores case, so "Wall_3d" becomes "Wall"; a name with no known suffix is
        /// returned unchanged.
        /// </summary>
        private static string StripKnownSuffixes(string name)
        {
            foreach (var suffix in KnownSuffixes)
                if (name.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                    return name[..^suffix.Length];
            return name;
        }
    }
}
