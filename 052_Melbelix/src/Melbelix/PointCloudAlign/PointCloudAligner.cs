/*
 * Registers a moving point cloud onto a fixed one and can write the resulting transform back to a
 * drawing entity. Align reads both clouds through their sources. Register then voxel-downsamples
 * them once into a shared Prepared set relative to the fixed centroid, gets start poses from a
 * coarse stage (a yaw sweep or a wall-footprint raster) and runs Refine, an iterative closest
 * point loop, from each pose. Refine matches points through HashGrid, trims the worst pairs,
 * solves a step with Solve or SolvePlane and composes it into an origin-relative pose, which it
 * turns into a WCS Matrix3d at the end. Register ranks the refined runs by CandidateScore and
 * reports how close the best distinct alternative came.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Melbelix.PointCloudAlign;

/// <summary>
/// Registration of two point clouds: the second (moving) cloud is aligned onto the first (fixed) one.
///
/// Pipeline:
///   1. reads both clouds in WCS, optionally limited to oriented regions;
///   2. coarse search — either a yaw sweep of voxel occupancy overlap about the centroids, or a plan-view
///      raster match of the wall footprints (walls by height band or by horizontal surface normals);
///   3. ICP per candidate with 4-DOF (yaw + translation) or 6-DOF solves, point-to-point or point-to-plane;
///   4. optionally a uniform scale, seeded around 1 for the first candidates.
/// Candidates are ranked by in-bbox and wall overlap, damped by the rmse.
/// </summary>
public static class PointCloudAligner
{
    // ------------------------------------------------------------------ diagnostics ----------------------------

    /// <summary>
    /// Diagnostic sink: writes to <paramref name="log"/> when the options ask for at least
    /// <paramref name="level"/>. Levels — 1: tiers and failures; 2: per-iteration ICP numbers.
    /// </summary>
    private static void D(Action<string>? log, AlignOptions opt, int level, string msg)
    {
        // A null sink silences all output, whatever the level, so every caller can pass its
        // optional log straight through.
        if (log is not null && opt.DiagLevel >= level)
            log(msg);
    }

    /// <summary>Compact number in invariant culture.</summary>
    private static string Num(double v)
        => v.ToString("0.####", CultureInfo.InvariantCulture);

    /// <summary>Subsampled XY of a point list (preview data only).</summary>
    private static double[] SampleXY(IReadOnlyList<Point3d> pts, int max)
    {
        // The step is the integer quotient, so the sample can slightly exceed max: 10 000 points
        // with max 3000 give step 3 and 3334 points, that is 6668 doubles.
        int step = Math.Max(1, pts.Count / Math.Max(1, max));
        var lst = new List<double>(Math.Min(pts.Count, max) * 2 + 2);
        for (int i = 0; i < pts.Count; i += step)
        { lst.Add(pts[i].X); lst.Add(pts[i].Y); }
        return lst.ToArray();
    }

    /// <summary>Count + bbox + centroid of a point list, for the per-stage log.</summary>
    internal static string Describe(IReadOnlyList<Point3d> pts)
    {
        // Guards the divisions below; an empty list would otherwise produce NaN centroids.
        if (pts.Count == 0) return "0 points";
        double cx = 0, cy = 0, cz = 0;
        foreach (var p in pts) { cx += p.X; cy += p.Y; cz += p.Z; }
        int n = pts.Count;
        return $"{n:N0} pts, {BBox.Of(pts)}, centroid ({cx / n:F2}, {cy / n:F2}, {cz / n:F2})";
    }

    // ------------------------------------------------------------------ public entry points --------------------

    /// <summary>Aligns two already-sampled clouds. The returned transform maps the second cloud onto the first.</summary>
    public static RegistrationResult Align(
        IPointCloudSource fixedCloud, IPointCloudSource movingCloud,
        OrientedRegion? fixedRegion = null, OrientedRegion? movingRegion = null,
        AlignOptions? options = null, Action<string>? log = null)
    {
        // A null options object means all defaults, so every later read of opt is non-null.
        var opt = options ?? new AlignOptions();
        var sw = Stopwatch.StartNew();

        // Region frames: the moving region's frame is mapped onto the fixed region's frame as the start pose.
        Matrix3d initial = Matrix3d.Identity;
        // A start pose other than identity is only built in RegionFrames mode and only when both
        // regions are given; with one region missing the coarse pose stays identity.
        if (opt.Coarse == CoarseMode.RegionFrames && fixedRegion.HasValue)
        {
            var f = fixedRegion.Value;
            if (movingRegion.HasValue)
            {
                var mv = movingRegion.Value;
                // Maps the moving region's centre and U/V/W axes onto the fixed region's centre
                // and axes, so a point at the moving centre lands on the fixed centre.
                initial = Matrix3d.AlignCoordinateSystem(
                    mv.Center, mv.U, mv.V, mv.W,
                    f.Center, f.U, f.V, f.W);
            }
        }

        // Regions are widened by RegionMargin before reading, so points just outside the drawn box
        // still take part; an absent region stays null and is passed on as null.
        var rf = fixedRegion?.Inflate(opt.RegionMargin);
        var rm = movingRegion?.Inflate(opt.RegionMargin);

        D(log, opt, 1, $"Options: mode {opt.Mode}, coarse {opt.Coarse}, voxel {Num(opt.VoxelSize)}, " +
            $"maxDist {Num(opt.InitialMaxDistance)} -> {Num(opt.FinalMaxDistance)}, trim {opt.TrimFraction:F2}, " +
            $"max points {opt.MaxPointsPerCloud:N0}, diag level {opt.DiagLevel}");

        D(log, opt, 1, "Exporting and reading the first cloud...");
        // Both clouds are read in WCS here, before any transform; Register receives them
        // untransformed together with the start pose.
        var f0 = fixedCloud.GetPointsWcs(rf, opt.MaxPointsPerCloud);
        D(log, opt, 1, "  first cloud : " + Describe(f0));
        D(log, opt, 1, "Exporting and reading the second cloud...");
        var m0 = movingCloud.GetPointsWcs(rm, opt.MaxPointsPerCloud);
        D(log, opt, 1, "  second cloud: " + Describe(m0));

        // Log how the bounding boxes of the two clouds intersect and how far their centres are apart.
        if (f0.Count > 0 && m0.Count > 0)
        {
            // Intersection length per axis is min of the maxima minus max of the minima: bboxes
            // [0,10] and [8,20] on X give 2, while [0,10] and [12,20] give -2.
            var bbF = BBox.Of(f0); var bbM = BBox.Of(m0);
            double ox = Math.Min(bbF.MaxX, bbM.MaxX) - Math.Max(bbF.MinX, bbM.MinX);
            double oy = Math.Min(bbF.MaxY, bbM.MaxY) - Math.Max(bbF.MinY, bbM.MinY);
            double oz = Math.Min(bbF.MaxZ, bbM.MaxZ) - Math.Max(bbF.MinZ, bbM.MinZ);
            double offX = (bbM.MinX + bbM.MaxX) / 2 - (bbF.MinX + bbF.MaxX) / 2;
            double offY = (bbM.MinY + bbM.MaxY) / 2 - (bbF.MinY + bbF.MaxY) / 2;
            double offZ = (bbM.MinZ + bbM.MaxZ) / 2 - (bbF.MinZ + bbF.MaxZ) / 2;
            D(log, opt, 1, $"  bbox intersection X {ox:F2}, Y {oy:F2}, Z {oz:F2} (negative = disjoint); " +
                $"bbox centre offset second-first: dX {offX:F2}, dY {offY:F2}, dZ {offZ:F2}");
        }

        D(log, opt, 1, "Registering (coarse search + ICP)...");
        // Register does the whole coarse search and ICP; Align only reads the inputs, logs and
        // attaches preview samples to the result.
        var res = Register(f0, m0, initial, opt, log);
        D(log, opt, 1, $"Total alignment time {sw.Elapsed.TotalSeconds:F1} s");

        // Preview only: a thin XY subsample of each input cloud.
        return res with { PreviewFixed = SampleXY(f0, 3000), PreviewMoving = SampleXY(m0, 3000) };
    }

    /// <summary>Convenience entry point working directly on PointCloudEx entities (samples + applies in WCS).</summary>
    public static RegistrationResult AlignEntities(
        Autodesk.AutoCAD.ApplicationServices.Document doc,
        ObjectId fixedId, ObjectId movingId,
        OrientedRegion? fixedRegion = null, OrientedRegion? movingRegion = null,
        AlignOptions? options = null, bool apply = false)
    {
        // Both sources get the registration voxel size as their prefilter voxel, so the read-out
        // density matches the density ICP works at.
        var opt = options ?? new AlignOptions();
        var fx = new PointCloudExSource(doc, fixedId, prefilterVoxel: opt.VoxelSize);
        var mv = new PointCloudExSource(doc, movingId, prefilterVoxel: opt.VoxelSize);
        var res = Align(fx, mv, fixedRegion, movingRegion, opt);
        // The entity is changed only when apply is set and the result passes IsAcceptable; scale
        // is allowed on the entity exactly when it was estimated.
        if (apply && res.IsAcceptable(opt))
            ApplyToEntity(doc, movingId, res.Transform, opt.EstimateScale);
        return res;
    }

    /// <summary>
    /// Applies a WCS transform to an entity. A PointCloudEx accepts no tilt; its location, rotation and
    /// (when allowed) scale are set directly where TransformBy cannot be used or does not take effect.
    /// </summary>
    public static void ApplyToEntity(Autodesk.AutoCAD.ApplicationServices.Document doc, ObjectId movingId, Matrix3d wcsTransform, bool allowScale = false)
    {
        // The document lock and the transaction span the whole edit; if an exception is thrown
        // before Commit, disposing the transaction discards the change.
        using (doc.LockDocument())
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ent = (Entity)tr.GetObject(movingId, OpenMode.ForWrite);
            if (ent is PointCloudEx pc)
            {
                // The transform's coordinate system gives the images of the X and Z unit axes;
                // their lengths carry the uniform scale and their directions carry the rotation.
                var cs = wcsTransform.CoordinateSystem3d;
                double sy = cs.Xaxis.Length;
                // A tilt-free transform keeps the Z axis pointing straight up and the X axis
                // horizontal; each test divides by the axis length so that a scale factor does not
                // trip it.
                if (Math.Abs(cs.Zaxis.Z / cs.Zaxis.Length - 1) > 1e-6 || Math.Abs(cs.Xaxis.Z / sy) > 1e-6)
                    throw new InvalidOperationException("The transform contains a tilt, which a PointCloudEx cannot store. Use Yaw4Dof.");

                // The target pose is computed up front from the current location and rotation, so
                // both branches below can compare against or assign the same values.
                var newLoc = pc.Location.TransformBy(wcsTransform);
                // The yaw of the transformed X axis is added to the current rotation: a 90 degree
                // yaw turns an entity at rotation 0.5 rad into 0.5 + pi/2.
                double dRot = pc.Rotation + Math.Atan2(cs.Xaxis.Y, cs.Xaxis.X);
                // Scale counts as changed when the X axis length differs from 1 by more than 1e-6;
                // a pure rotation plus translation keeps the length at 1.
                if (Math.Abs(sy - 1) > 1e-6)
                {
                    if (!allowScale) throw new InvalidOperationException("The transform contains a scale change.");
                    // Scales multiply: an entity at scale 2 under a transform with scale 1.01 ends
                    // at 2.02; location and rotation are then set directly to the precomputed
                    // pose.
                    double keep = pc.Scale * sy;
                    pc.Scale = keep;
                    pc.Location = newLoc;
                    pc.Rotation = dRot;
                }
                else
                {
                    // The rigid case first tries the entity's own TransformBy and only then checks
                    // whether the resulting pose matches what was computed.
                    pc.TransformBy(wcsTransform);
                    // IEEERemainder folds the rotation difference into [-pi, pi], so rotations
                    // that differ by a full turn count as equal and do not trigger the direct
                    // assignment.
                    if (pc.Location.DistanceTo(newLoc) > 1e-6 || Math.Abs(Math.IEEERemainder(pc.Rotation - dRot, 2 * Math.PI)) > 1e-9)
                    {
                        // TransformBy was refused or left the pose off: set location and rotation directly.
                        pc.Location = newLoc;
                        pc.Rotation = dRot;
                    }
                }
            }
            else
            {
                // Any other entity type takes the full transform, tilt and scale included, through
                // TransformBy.
                ent.TransformBy(wcsTransform);
            }
            tr.Commit();
        }
    }

    // ------------------------------------------------------------------ coarse stage ---------------------------

    private static List<Candidate> CoarseYawCandidates(
        IReadOnlyList<Point3d> fixedPts, IReadOnlyList<Point3d> movingPts,
        Matrix3d initial, AlignOptions opt, Action<string>? log)
    {
        // Yaw sweep: both clouds are sampled around their own centroids, the fixed sample is
        // hashed into a voxel occupancy set, and for each yaw step the rotated moving sample is
        // counted against it; translation is always centroid onto centroid.
        var sw = Stopwatch.StartNew();
        var fCen = Centroid(fixedPts, Matrix3d.Identity);
        var mCen = Centroid(movingPts, initial);
        // The moving points go through the start pose first, so the returned yaw and shift are
        // applied on top of that pose.
        var fs = Sample(fixedPts, opt.CoarseSamplePoints, fCen, Matrix3d.Identity);
        var ms = Sample(movingPts, opt.CoarseSamplePoints, mCen, initial);

        // Grid for the coarse search: cell = half the initial max distance keeps the neighbourhood small.
        double cell = Math.Max(opt.InitialMaxDistance * 0.5, opt.VoxelSize * 2);
        // The cell is half of InitialMaxDistance but at least two voxels: InitialMaxDistance 1 and
        // voxel 0.05 give 0.5, while InitialMaxDistance 0.1 gives 0.1.
        double inv = 1.0 / cell;
        var occ = new HashSet<long>();
        // Only occupancy is kept, not counts, so dense and sparse fixed cells score alike.
        for (int i = 0; i < fs.Length; i += 3)
            occ.Add(HashGrid.Key((int)Math.Floor(fs[i] * inv), (int)Math.Floor(fs[i + 1] * inv), (int)Math.Floor(fs[i + 2] * inv)));

        // At least 8 steps whatever the option: YawStepDegrees 5 gives 72 steps, and
        // YawStepDegrees 60 would give 6 but is raised to 8.
        int steps = Math.Max(8, (int)Math.Round(360.0 / opt.YawStepDegrees));
        int n = ms.Length / 3;
        var hits = new int[steps];
        var scoreP = new double[steps];
        var orderP = new int[steps];
        for (int s = 0; s < steps; s++)
        {
            // Rotation is about the moving centroid, because the moving sample is
            // centroid-relative; Z is kept as is.
            double a = 2 * Math.PI * s / steps;
            double ca = Math.Cos(a), sa = Math.Sin(a);
            int h = 0;
            for (int i = 0; i < n; i++)
            {
                double x = ms[3 * i], y = ms[3 * i + 1], z = ms[3 * i + 2];
                long key = HashGrid.Key(
                    (int)Math.Floor((ca * x - sa * y) * inv),
                    (int)Math.Floor((sa * x + ca * y) * inv),
                    (int)Math.Floor(z * inv));
                // Each moving sample point counts once per step, so a score is a fraction of
                // sample points, not of cells.
                if (occ.Contains(key)) h++;
            }
            // Hit counts are negated so that the ascending Array.Sort puts the best yaw first;
            // orderP carries the step indices along.
            hits[s] = h; scoreP[s] = -h; orderP[s] = s;
        }
        // Sorting the key array reorders the step indices with it; ties keep no guaranteed order.
        Array.Sort(scoreP, orderP);

        // Non-max suppression in yaw.
        int minSep = Math.Max(1, (int)(15.0 / (360.0 / steps)));
        // A fixed 15 degree exclusion: with 72 steps of 5 degrees, minSep is 3, so steps within
        // two steps of an already chosen one are skipped.
        var sel = new List<int>();
        foreach (var s in orderP)
        {
            if (sel.Count >= opt.CoarseCandidates) break;
            bool keep = true;
            foreach (var o in sel)
            {
                // Distance on the circle of steps: with 72 steps, steps 1 and 71 are 2 apart, not
                // 70.
                int d = Math.Abs(s - o); d = Math.Min(d, steps - d);
                if (d < minSep) { keep = false; break; }
            }
            if (keep) sel.Add(s);
        }

        // Minimum and maximum of the hits only feed the log line that shows how well the sweep
        // separates yaws.
        int minH = int.MaxValue, maxH = 0; foreach (var v in hits) { if (v < minH) minH = v; if (v > maxH) maxH = v; }
        D(log, opt, 1, $"Coarse search: centroid offset (second->first) " +
            $"dX {fCen.X - mCen.X:F2}, dY {fCen.Y - mCen.Y:F2}, dZ {fCen.Z - mCen.Z:F2}");
        D(log, opt, 1, $"  sample fixed {fs.Length / 3:N0} / moving {n:N0}, occupied cells {occ.Count:N0} (cell {Num(cell)}), {steps} yaw steps in {sw.ElapsedMilliseconds} ms");
        D(log, opt, 1, $"  score range {100.0 * minH / Math.Max(1, n):F1}% .. {100.0 * maxH / Math.Max(1, n):F1}% " +
            $"(a narrow range = the sweep cannot discriminate the yaw)");

        var result = new List<Candidate>(sel.Count);
        foreach (var s in sel)
        {
            double a = 2 * Math.PI * s / steps;
            // The rotation pivots on the moving centroid, and the displacement then moves that
            // centroid onto the fixed centroid, so the candidate is the rotation applied first and
            // then the shift.
            var rot = Matrix3d.Rotation(a, Vector3d.ZAxis, mCen);
            var toFix = Matrix3d.Displacement(fCen - mCen);
            double yawDeg = a * 180.0 / Math.PI;
            // The score fraction is hits over moving sample points; Math.Max guards an empty
            // sample.
            double frac = (double)hits[s] / Math.Max(1, n);
            // Yaw sweep candidates carry no WallPose, so Register gives them no extra scale seeds.
            result.Add(new Candidate(toFix * rot, yawDeg, frac));
            D(log, opt, 1, $"  candidate yaw {yawDeg:F0} deg: score {100.0 * frac:F1}%");
        }
        return result;
    }

    // ------------------------------------------------------------------ wall footprint stage ---------------------

    /// <summary>Pose found by the wall footprint search: yaw, target and moving centroid, z offset, moving floor, raster cell.</summary>
    private sealed record WallPose(double Theta, double Cx, double Cy, double Mx, double My, double Dz, double FloorM, double CellA);
    /// <summary>Coarse result. Pose is null for yaw-sweep candidates.</summary>
    private sealed record Candidate(Matrix3d Transform, double YawDeg, double ScoreFraction, WallPose? Pose = null);

    /// <summary>
    /// Wall-band Z slice: floor = 2nd percentile z, and the [Lo,Hi] z-range between the configured fractions
    /// of the floor-to-top height.
    /// </summary>
    private readonly record struct ZBand(double Floor, double Lo, double Hi);

    /// <summary>
    /// Called only from Register's path, after it has checked both clouds against
    /// MinCorrespondences, so the sorted list is never empty. At most about 50 000 z values are
    /// sorted.
    /// </summary>
    private static ZBand BandOf(IReadOnlyList<Point3d> pts, Matrix3d tf, AlignOptions opt)
    {
        // 200 000 points give step 4; fewer than 50 000 points give step 1 and use every point.
        int step = Math.Max(1, pts.Count / 50000);
        var zs = new List<double>(pts.Count / step + 1);
        for (int i = 0; i < pts.Count; i += step) zs.Add(pts[i].TransformBy(tf).Z);
        zs.Sort();
        int n = zs.Count;
        // Percentiles rather than min and max keep a few stray points below the floor or above the
        // ceiling from setting the band.
        double floor = zs[(int)(0.02 * (n - 1))];
        double tall = zs[(int)(0.98 * (n - 1))] - floor;
        // With fractions 0.3 and 0.7, floor 0 and 98th percentile 3, the band is Z[0.9, 2.1].
        return new ZBand(floor, floor + opt.WallBandLow * tall, floor + opt.WallBandHigh * tall);
    }

    /// <summary>Wall-band XY (strided). Each point transformed exactly once; band by Z via the full matrix.</summary>
    private static double[] WallXY(IReadOnlyList<Point3d> pts, Matrix3d tf, ZBand band, int maxN)
    {
        // Stride is the quotient of count and maxN, so the result can hold somewhat more than maxN
        // points before band filtering drops some.
        int stride = Math.Max(1, pts.Count / Math.Max(1, maxN));
        var lst = new List<double>();
        for (int i = 0; i < pts.Count; i += stride)
        {
            var w = pts[i].TransformBy(tf);
            // The band is tested in the transformed frame, so the band must have been computed
            // with the same transform.
            if (w.Z < band.Lo || w.Z > band.Hi) continue;
            lst.Add(w.X); lst.Add(w.Y);
        }
        return lst.ToArray();
    }

    /// <summary>
    /// Footprint (plan-ring) coarse search. Rasterize the FIXED wall points over the region; for every
    /// yaw step of the MOVING wall points, count moving cells that land on an occupied fixed cell. This
    /// only seeds pose + scale; ICP plus the overlap ranking then decide.
    /// </summary>
    private static List<Candidate> CoarseWallCandidates(
        IReadOnlyList<Point3d> fixedPts, IReadOnlyList<Point3d> movingPts,
        Matrix3d initial, AlignOptions opt, Action<string>? log,
        Prepared? prep = null)
    {
        // Projects wall points of both clouds to plan, rasterizes the fixed ones into a dilated
        // occupancy grid and, for each yaw step, slides the rotated moving footprint over every
        // grid offset to find the best covering one. Each selected yaw becomes a candidate pose
        // with that offset and the floor height difference.
        var sw = Stopwatch.StartNew();
        var bandF = BandOf(fixedPts, Matrix3d.Identity, opt);
        var bandM = BandOf(movingPts, initial, opt);
        // Floors come from the 2nd percentile of each band, the moving one after the start pose,
        // so dz lifts the moving floor onto the fixed floor.
        double dz = bandF.Floor - bandM.Floor;   // transform maps the moving floor onto the fixed floor

        // Wall XY sets: with normals the wall flags of the prepared sets (horizontal normals), otherwise
        // the mid-height band.
        var fxy = (opt.WallByNormals && prep is not null)
            ? XYFromFlagged(prep.F, prep.FWall, prep.Origin, Matrix3d.Identity, 300_000)
            : WallXY(fixedPts, Matrix3d.Identity, bandF, 300_000);
        // Moving wall points are capped at 80 000 against 300 000 for the fixed ones, because
        // every moving cell is evaluated at every offset and yaw. In the normals branch the
        // downsampled moving set is transformed by the start pose here.
        var mxy = (opt.WallByNormals && prep is not null)
            ? XYFromFlagged(prep.M, prep.MWall, prep.Origin, initial, 80_000)
            : WallXY(movingPts, initial, bandM, 80_000);
        int fn = fxy.Length / 2, mn = mxy.Length / 2;
        D(log, opt, 1, $"Wall footprint search: floor fixed {Num(bandF.Floor)} / moving {Num(bandM.Floor)} (dZ {Num(dz)}); " +
            $"wall band fixed Z[{Num(bandF.Lo)} .. {Num(bandF.Hi)}], moving Z[{Num(bandM.Lo)} .. {Num(bandM.Hi)}]; " +
            $"wall points fixed {fn:N0}, moving {mn:N0}");
        // The fallback returns yaw sweep candidates, which carry no WallPose, so the scale seeds
        // in Register do not apply to them.
        if (fn < opt.MinCorrespondences || mn < opt.MinCorrespondences)
        {
            D(log, opt, 1, "  too few wall points: falling back to the yaw sweep");
            return CoarseYawCandidates(fixedPts, movingPts, initial, opt, log);
        }

        // Plan bbox of the fixed wall points only; the raster covers this box plus one cell on
        // each side.
        double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
        for (int i = 0; i < fn; i++)
        {
            double x = fxy[2 * i], y = fxy[2 * i + 1];
            if (x < minX) minX = x;
            if (x > maxX) maxX = x;
            if (y < minY) minY = y;
            if (y > maxY) maxY = y;
        }

        // Fixed plan raster. Coarse orientation/position only, ICP refines afterwards.
        double cell = Math.Max(opt.InitialMaxDistance * 0.25, opt.VoxelSize * 2);

        // In scale mode widen the cell to the footprint change the scale search range allows,
        // derived from the radius of the moving footprint.
        if (opt.EstimateScale)
        {
            // The widened cell is half the scale range times the footprint radius: range 0.2 and
            // radius 20 give a cell of at least 2, so a 10% scale error at the rim still falls
            // within about one cell.
            double mcx = 0, mcy = 0;
            for (int j = 0; j < mn; j++) { mcx += mxy[2 * j]; mcy += mxy[2 * j + 1]; }
            mcx /= mn; mcy /= mn;
            double maxR = 0;
            for (int j = 0; j < mn; j++)
            {
                double r = Math.Sqrt((mxy[2 * j] - mcx) * (mxy[2 * j] - mcx) + (mxy[2 * j + 1] - mcy) * (mxy[2 * j + 1] - mcy));
                if (r > maxR) maxR = r;
            }
            // Takes the larger of the accuracy cell and the scale-driven cell, so scale mode never
            // makes the raster finer.
            cell = Math.Max(cell, 0.5 * opt.ScaleSearchRange * maxR);
            D(log, opt, 1, $"  calibration mode: stage 1 raster cell widened to {Num(cell)} (moving radius {Num(maxR)})");
        }

        // Cap the raster at ~16 M cells by coarsening the cell size.
        while (((maxX - minX) / cell + 3) * ((maxY - minY) / cell + 3) > 16_000_000) cell *= 2.0;
        // The cell here is final. Example of the cap above: a 400 by 400 footprint at cell 0.05
        // needs about 64 M cells, cell 0.1 still about 16.02 M, so the loop stops at 0.2 with
        // about 4 M cells.
        double inv = 1.0 / cell;
        // The raster origin sits one cell below the minimum, so the dilation ring around edge
        // cells stays inside the grid.
        double ox = minX - cell, oy = minY - cell;
        // Ceil of the span plus 3 cells covers the one-cell margin on both sides and the rounding
        // of the last point.
        int gw = (int)Math.Ceiling((maxX - minX) * inv) + 3;
        int gh = (int)Math.Ceiling((maxY - minY) * inv) + 3;

        // Cells are stored column by column: index ix * gh + iy, so gh is the stride of x.
        var counts = new int[gw * gh];
        for (int i = 0; i < fn; i++)
        {
            int ix = (int)Math.Floor((fxy[2 * i] - ox) * inv);
            int iy = (int)Math.Floor((fxy[2 * i + 1] - oy) * inv);
            counts[ix * gh + iy]++;
        }
        // Occupancy of the cells holding enough wall points, dilated by one ring so that a small
        // misplacement of the moving footprint still scores.
        var occ = new byte[gw * gh];
        // occCells counts the cells that passed WallMinCellPoints before dilation; it is only
        // logged.
        int occCells = 0;
        for (int gx = 0; gx < gw; gx++)
            for (int gy = 0; gy < gh; gy++)
                if (counts[gx * gh + gy] >= opt.WallMinCellPoints)
                {
                    occCells++;
                    for (int dx = -1; dx <= 1; dx++)
                    {
                        int nx = gx + dx;
                        // Casting to uint turns negative indices into large values, so one
                        // comparison rejects both below 0 and at or above gw.
                        if ((uint)nx >= (uint)gw) continue;
                        for (int dy = -1; dy <= 1; dy++)
                        {
                            int ny = gy + dy;
                            if ((uint)ny >= (uint)gh) continue;
                            occ[nx * gh + ny] = 1;
                        }
                    }
                }

        // Moving plan points, centred on their own centroid so rotation maps 1:1 onto planimetric
        // displacement. Tight bound for the footprint stamp grid.
        double cxm = 0, cym = 0;
        // The mean of the moving wall XY is the pivot for all yaw steps and the point the found
        // offset is assigned to.
        for (int j = 0; j < mn; j++) { cxm += mxy[2 * j]; cym += mxy[2 * j + 1]; }
        cxm /= mn; cym /= mn;
        var mx = new double[mn]; var my = new double[mn];
        double rad = 0;
        for (int j = 0; j < mn; j++)
        {
            mx[j] = mxy[2 * j] - cxm; my[j] = mxy[2 * j + 1] - cym;
            double r = Math.Sqrt(mx[j] * mx[j] + my[j] * my[j]);
            if (r > rad) rad = r;
        }
        // The stamp grid spans the rotated footprint with two cells to spare: radius 10 at cell
        // 0.5 gives hw 22 and W 45, so sx + hw always lies in [0, W).
        int W = 2 * (int)Math.Ceiling(rad * inv + 2) + 1;
        int hw = W / 2;

        // Stamping: each moving cell counts once per yaw step, marked with the step number, no clear per step.
        var stamp = new int[W * W];
        // These hold the distinct footprint cells of the current yaw; there are never more than mn
        // of them.
        var xsA = new int[mn]; var ysA = new int[mn];

        // Same step count rule as the yaw sweep, so both coarse modes sample yaw identically for a
        // given option.
        int steps = Math.Max(8, (int)Math.Round(360.0 / opt.YawStepDegrees));
        var bestS = new int[steps]; var bestT = new int[steps];
        var nPix = new int[steps];
        var score = new double[steps];
        for (int s = 0; s < steps; s++)
        {
            double a = 2 * Math.PI * s / steps;
            double ca = Math.Cos(a), sn = Math.Sin(a);
            int pcnt = 0, minSx = int.MaxValue, maxSx = int.MinValue, minSy = int.MaxValue, maxSy = int.MinValue;
            for (int j = 0; j < mn; j++)
            {
                int sx = (int)Math.Floor((ca * mx[j] - sn * my[j]) * inv);
                int sy = (int)Math.Floor((sn * mx[j] + ca * my[j]) * inv);
                // Index into the W by W stamp grid, shifted by hw so that negative cell offsets
                // map to valid indices.
                long key = (long)(sx + hw) * W + (sy + hw);
                // A cell already stamped with s + 1 in this step is a duplicate and is skipped;
                // stamps from earlier steps have smaller values and count as empty.
                if (stamp[key] != s + 1)
                {
                    stamp[key] = s + 1;
                    xsA[pcnt] = sx; ysA[pcnt] = sy; pcnt++;
                    if (sx < minSx) minSx = sx;
                    if (sx > maxSx) maxSx = sx;
                    if (sy < minSy) minSy = sy;
                    if (sy > maxSy) maxSy = sy;
                }
            }
            // best starts at -1, so even an offset with zero coverage is recorded and every step
            // gets an offset.
            int best = -1, btx = 0, bty = 0;
            // Offsets run over every position where at least one footprint cell can fall inside
            // the raster; each position sums the dilated occupancy under all pcnt cells.
            for (int px = -maxSx; px <= gw - 1 - minSx; px++)
                for (int py = -maxSy; py <= gh - 1 - minSy; py++)
                {
                    int sum = 0;
                    for (int j = 0; j < pcnt; j++)
                    {
                        int gx = px + xsA[j], gy = py + ysA[j];
                        if ((uint)gx < (uint)gw && (uint)gy < (uint)gh)
                            sum += occ[gx * gh + gy];
                    }
                    // Strict comparison keeps the first offset found among equal sums, that is the
                    // smallest px, then the smallest py.
                    if (sum > best) { best = sum; btx = px; bty = py; }
                }
            bestS[s] = btx; bestT[s] = bty; nPix[s] = pcnt;
            // The score is the fraction of distinct footprint cells covered: 600 of 800 cells
            // gives 0.75.
            score[s] = (double)best / Math.Max(1, pcnt);
        }

        // Scores are negated so that the ascending sort ranks the best yaw first.
        var orderIdx = new int[steps];
        var scoreN = new double[steps];
        for (int s = 0; s < steps; s++)
        {
            orderIdx[s] = s;
            scoreN[s] = -score[s];
        }
        Array.Sort(scoreN, orderIdx);

        // If several orientations score close to the median, the wall-footprint match cannot tell them
        // apart (typical for rotationally symmetric plans).
        double med = score.OrderBy(v => v).ElementAt(steps / 2);
        // The median is the middle element of the sorted scores; best/median near 1 means no yaw
        // stands out.
        D(log, opt, 1, $"  plan raster {gw} x {gh} cells of {Num(cell)}, fixed occupied {occCells:N0}; moving footprint {nPix[0]:N0} cells (yaw 0), {mn:N0} wall points, radius {Num(rad)}; {steps} yaw steps in {sw.ElapsedMilliseconds} ms");
        D(log, opt, 1, $"  score range {100.0 * score.Min():F1}% .. {100.0 * score.Max():F1}%, median {100.0 * med:F1}%, " +
            $"best/median {score.Max() / Math.Max(1e-9, med):F2} (close to 1 = no distinguishable heading)");

        // Pick up to N yaw steps by overlap, suppressing near ties (adjacent steps of the same hit).
        int minSep = Math.Max(1, (int)Math.Round(opt.CoarseMinSeparationDegrees / (360.0 / steps)));

        // Greedy selection in score order: a step is kept unless it lies within minSep steps of
        // one already kept, up to CoarseCandidates steps.
        var selected = new List<int>();
        foreach (var s in orderIdx)
        {
            if (selected.Count >= opt.CoarseCandidates) break;
            bool keep = true;
            foreach (var o in selected)
            {
                int d = Math.Abs(s - o); d = Math.Min(d, steps - d);
                if (d < minSep) { keep = false; break; }
            }
            if (keep) selected.Add(s);
        }

        var result = new List<Candidate>(selected.Count);
        foreach (var s in selected)
        {
            double a = 2 * Math.PI * s / steps;
            // The transform rotates the moving wall centroid's surroundings by the yaw and moves the
            // centroid onto the raster offset found for this step.
            double targetX = ox + bestS[s] * cell;
            double targetY = oy + bestT[s] * cell;
            // The rotation pivots on the moving wall centroid at Z 0; the pivot's Z does not
            // matter for a rotation about the Z axis.
            var rot = Matrix3d.Rotation(a, Vector3d.ZAxis, new Point3d(cxm, cym, 0));
            // Raster offset (bestS, bestT) is where the footprint cell holding the centroid
            // landed, so the centroid moves to that cell's lower corner: offset 40 with ox -1 and
            // cell 0.5 gives X 19.
            var toF = Matrix3d.Displacement(new Vector3d(targetX - cxm, targetY - cym, dz));
            double yawDeg = a * 180.0 / Math.PI;
            // The WallPose keeps the moving centroid and floor, which Register uses as the anchor
            // of its scale seeds.
            result.Add(new Candidate(toF * rot, yawDeg, score[s],
                new WallPose(a, targetX, targetY, cxm, cym, dz, bandM.Floor, cell)));
            D(log, opt, 1, $"  candidate yaw {yawDeg:F0} deg, moving centroid -> ({targetX:F2}, {targetY:F2}), dZ {Num(dz)}: " +
                $"footprint match {100.0 * score[s]:F1}%");
        }
        return result;
    }

    /// <summary>
    /// Plain mean of the transformed points; an empty list would divide by zero, but callers have
    /// already checked the counts.
    /// </summary>
    private static Point3d Centroid(IReadOnlyList<Point3d> pts, Matrix3d tf)
    {
        double sx = 0, sy = 0, sz = 0;
        for (int i = 0; i < pts.Count; i++)
        {
            var p = pts[i].TransformBy(tf);
            sx += p.X; sy += p.Y; sz += p.Z;
        }
        return new Point3d(sx / pts.Count, sy / pts.Count, sz / pts.Count);
    }

    /// <summary>Strided sample relative to origin: flat x,y,z doubles, no Point3d allocations after transform.</summary>
    private static double[] Sample(IReadOnlyList<Point3d> pts, int max, Point3d origin, Matrix3d tf)
    {
        // Same stride rule as SampleXY; the transform is applied before the origin is subtracted,
        // so the origin must be given in the transformed frame.
        int step = Math.Max(1, pts.Count / Math.Max(1, max));
        var lst = new List<double>(Math.Min(pts.Count, max) * 3 + 3);
        for (int i = 0; i < pts.Count; i += step)
        {
            var p = pts[i].TransformBy(tf);
            lst.Add(p.X - origin.X); lst.Add(p.Y - origin.Y); lst.Add(p.Z - origin.Z);
        }
        return lst.ToArray();
    }

    // ------------------------------------------------------------------ ICP core -------------------------------

    /// <summary>Prepared input of one registration run (everything NOT depending on the pose).</summary>
    private sealed class Prepared
    {
        /// <summary>
        /// Fixed centroid in WCS; F, M and all normals are relative to it, which keeps coordinates
        /// small for hashing and solving.
        /// </summary>
        public Point3d Origin;
        /// <summary>
        /// F and M are flat x,y,z arrays, one voxel centroid per occupied voxel; M is in the moving
        /// cloud's own WCS, not yet moved by any start pose.
        /// </summary>
        public double[] F = Array.Empty<double>(), M = Array.Empty<double>();
        /// <summary>wall flags per downsampled point (wall band, or horizontal normals).</summary>
        public bool[] FWall = Array.Empty<bool>(), MWall = Array.Empty<bool>();
        /// <summary>per-point surface normals of the fixed set (xyz, zero = unreliable), all points / wall points.</summary>
        public double[]? NormalsAll, NormalsWall;
    }

    /// <summary>
    /// Origin-relative voxel-downsampled sets of both clouds (origin = fixed centroid) with their wall flags:
    /// the mid-height band, or with <c>WallByNormals</c> a valid normal whose vertical component is small.
    /// </summary>
    private static Prepared Prepare(IReadOnlyList<Point3d> fixedPts, IReadOnlyList<Point3d> movingPts, AlignOptions opt)
    {
        // Both sets are expressed against the fixed centroid only, so a fixed point and a moving
        // point with equal WCS coordinates get equal working coordinates.
        double cx = 0, cy = 0, cz = 0;
        foreach (var p in fixedPts) { cx += p.X; cy += p.Y; cz += p.Z; }
        cx /= fixedPts.Count; cy /= fixedPts.Count; cz /= fixedPts.Count;
        var origin = new Point3d(cx, cy, cz);
        // The moving cloud is downsampled without the start pose; Refine applies each candidate
        // pose to M itself, so one Prepared serves all candidates.
        var f = Downsample(fixedPts, opt.VoxelSize, origin, Matrix3d.Identity);
        var m = Downsample(movingPts, opt.VoxelSize, origin, Matrix3d.Identity);

        // Bands are taken from the raw clouds in their own frames, because wall flags do not
        // depend on the pose.
        var bandF = BandOf(fixedPts, Matrix3d.Identity, opt);
        var bandM = BandOf(movingPts, Matrix3d.Identity, opt);
        var fWall = new bool[f.Length / 3];
        var mWall = new bool[m.Length / 3];
        for (int i = 0; i < fWall.Length; i++)
        {
            // Origin.Z is added back because the band limits are absolute heights.
            double z = f[3 * i + 2] + origin.Z;
            fWall[i] = z >= bandF.Lo && z <= bandF.Hi;
        }
        for (int i = 0; i < mWall.Length; i++)
        {
            double z = m[3 * i + 2] + origin.Z;
            mWall[i] = z >= bandM.Lo && z <= bandM.Hi;
        }

        double[]? normalsAll = null;
        if (opt.WallByNormals)
        {
            // The normal radius is a multiple of the voxel size, so the neighbourhood holds a
            // similar number of downsampled points at any voxel size.
            double nrad = opt.VoxelSize * opt.NormalRadiusFactor;
            var nf = ComputeNormals(f, nrad, opt.NormalMaxRatio, out _);
            var nm = ComputeNormals(m, nrad, opt.NormalMaxRatio, out _);
            // With normals the band flags are replaced: a point is a wall point when it has a
            // reliable normal whose Z component is at most WallMaxNormalZ in absolute value.
            for (int i = 0; i < fWall.Length; i++)
                fWall[i] = (nf[3 * i] != 0 || nf[3 * i + 1] != 0 || nf[3 * i + 2] != 0) && Math.Abs(nf[3 * i + 2]) <= opt.WallMaxNormalZ;
            for (int i = 0; i < mWall.Length; i++)
                mWall[i] = (nm[3 * i] != 0 || nm[3 * i + 1] != 0 || nm[3 * i + 2] != 0) && Math.Abs(nm[3 * i + 2]) <= opt.WallMaxNormalZ;
            // Fixed normals are kept so that Refine can reuse them for point-to-plane on the full
            // set; NormalsWall stays null until a wall-only Refine fills it.
            normalsAll = nf;
        }
        return new Prepared { Origin = origin, F = f, M = m, FWall = fWall, MWall = mWall, NormalsAll = normalsAll };
    }

    /// <summary>WCS XY of the flagged points of an origin-relative flat set (strided to about <paramref name="maxN"/>).</summary>
    private static double[] XYFromFlagged(double[] pts, bool[] flags, Point3d origin, Matrix3d tf, int maxN)
    {
        // Counts the flagged points first so that the stride is based on them, not on the whole
        // array.
        int count = 0;
        for (int i = 0; i < flags.Length; i++) if (flags[i]) count++;
        int stride = Math.Max(1, count / Math.Max(1, maxN));
        var lst = new List<double>(Math.Min(count, maxN) * 2 + 2);
        int seen = 0;
        for (int i = 0; i < flags.Length; i++)
        {
            if (!flags[i]) continue;
            // Only every stride-th flagged point is taken: 240 000 flags with maxN 80 000 give
            // stride 3.
            if (seen++ % stride != 0) continue;
            var w = new Point3d(pts[3 * i] + origin.X, pts[3 * i + 1] + origin.Y, pts[3 * i + 2] + origin.Z).TransformBy(tf);
            lst.Add(w.X); lst.Add(w.Y);
        }
        return lst.ToArray();
    }

    /// <summary>
    /// Runs the whole registration on WCS points and returns one chosen result. Without a coarse
    /// search (None or RegionFrames) it refines the start pose once, leaves Candidates unset and
    /// AmbiguityRatio at its default; otherwise it refines every coarse candidate and ranks them.
    /// </summary>
    public static RegistrationResult Register(
        IReadOnlyList<Point3d> fixedPts, IReadOnlyList<Point3d> movingPts,
        Matrix3d initial, AlignOptions opt, Action<string>? log = null)
    {
        // Every later stage, including BandOf and the centroid divisions, relies on both lists
        // having passed this count check.
        if (fixedPts.Count < opt.MinCorrespondences || movingPts.Count < opt.MinCorrespondences)
        {
            D(log, opt, 1, $"FAILED: not enough points (fixed {fixedPts.Count:N0}, moving {movingPts.Count:N0}, " +
                $"minimum {opt.MinCorrespondences:N0}).");
            return Fail("Not enough points in the selected regions.", fixedPts.Count, movingPts.Count);
        }
        var sw = Stopwatch.StartNew();

        // Origin-relative, voxel-downsampled working sets and wall flags, computed once for all candidates.
        var prep = Prepare(fixedPts, movingPts, opt);

        // One start pose: in 4-DOF with WallFirst the walls are registered first, then all points
        // continue from the wall result.
        RegistrationResult RunCandidate(Matrix3d startPose, string tg)
        {
            // Wall-first runs only in 4-DOF: the walls fix yaw and plan position, then all points
            // continue from there. If the wall run fails, the all-points run starts from the
            // coarse pose.
            if (opt.WallFirst && opt.Mode == RegistrationMode.Yaw4Dof)
            {
                // startDist -1 makes Refine start at InitialMaxDistance.
                var rWalls = Refine(prep, startPose, opt, log, tg + " walls", wallOnly: true, startDist: -1);
                var basePose = rWalls.Success ? rWalls.Transform : startPose;
                // After a successful wall run the all-points run starts at three times
                // FinalMaxDistance instead of the wide initial radius, so distant mismatches do
                // not pull the pose away from the wall result.
                return Refine(prep, basePose, opt, log, tg + " all", wallOnly: false,
                    startDist: rWalls.Success ? opt.FinalMaxDistance * 3.0 : -1);
            }
            return Refine(prep, startPose, opt, log, tg, wallOnly: false, startDist: -1);
        }

        D(log, opt, 1, $"Downsample voxel {Num(opt.VoxelSize)}: fixed {prep.F.Length / 3:N0} pts, " +
            $"moving {prep.M.Length / 3:N0} pts ({sw.ElapsedMilliseconds} ms)");

        // Direct refinement returns Refine's result as it is.
        if (opt.Coarse == CoarseMode.None || opt.Coarse == CoarseMode.RegionFrames)
            return Refine(prep, initial, opt, log, "direct");

        // Candidates come from the chosen coarse stage, including its own fallback.
        var cands = opt.Coarse == CoarseMode.WallFootprint
            ? CoarseWallCandidates(fixedPts, movingPts, initial, opt, log, prep)
            : CoarseYawCandidates(fixedPts, movingPts, initial, opt, log);

        var refined = new List<(RegistrationResult r, double score, double headingRad, string tag)>();
        var candLog = new List<CandidateSummary>();
        int ci = 0;
        // Each Candidate is deconstructed positionally; the score field is ignored, because
        // ranking uses the refined result.
        foreach (var (xform, yawDeg, _, pose) in cands)
        {
            ci++;
            var cname = $"cand {ci}/{cands.Count} yaw {yawDeg:F0}";
            // Scale seeds: with scale estimation, the first two wall candidates are also started at
            // 1 ± half the scale search range; the best-scoring run of a candidate is kept.
            var scales = new List<double> { 1.0 };
            // Only the first two candidates in coarse order that carry a WallPose get extra seeds:
            // ScaleSearchRange 0.2 seeds 0.9 and 1.1 besides 1.0.
            if (opt.EstimateScale && pose is not null && ci <= 2)
            { scales.Add(1.0 - opt.ScaleSearchRange / 2); scales.Add(1.0 + opt.ScaleSearchRange / 2); }
            RegistrationResult? winner = null; double bestS = -1; string? tag = null;
            foreach (var ss in scales)
            {
                // The start pose applies the caller's initial pose first and the coarse transform
                // after it, because the coarse stage worked on points already moved by initial.
                var start = xform * initial;
                string cn = cname;
                if (Math.Abs(ss - 1.0) > 1e-9 && pose is not null)
                {
                    // Scale about the moving wall centroid at floor height.
                    var anchor = new Point3d(pose.Mx, pose.My, pose.FloorM);
                    // The scaling is inserted between initial and the coarse transform, about an
                    // anchor expressed in that same intermediate frame, so the centroid at floor
                    // height stays put while the cloud grows or shrinks.
                    start = xform * Matrix3d.Scaling(ss, anchor) * initial;
                    cn = cname + $" seed {ss:F3}";
                }
                var r = RunCandidate(start, cn);
                // Failed runs are still listed with NaN metrics and their failure text, so the
                // summary shows every tried seed.
                if (!r.Success) { candLog.Add(new CandidateSummary(cn, yawDeg, ss, Double.NaN, Double.NaN, Double.NaN, Double.NaN, Double.NaN, 0, false, 0, r.Failure)); continue; }
                // CandidateScore needs OverlapInBox, WallOverlap and Rmse, which only a full (not
                // wall-only) Refine fills in; RunCandidate always ends with one.
                double candScore = CandidateScore(r, opt);
                candLog.Add(new CandidateSummary(cn, yawDeg, ss, r.Scale, r.Overlap, r.WallOverlap, r.OverlapInBox, r.Rmse, r.Iterations, r.Converged, candScore, null));
                if (scales.Count > 1) D(log, opt, 1, $"  {cn}: scale {r.Scale:F4}, wall overlap {r.WallOverlap:P1}, in-bbox {r.OverlapInBox:P1}, rmse {Num(r.Rmse)}, score {candScore:F3}");
                // bestS starts at -1, so the first successful seed always wins until a better one
                // appears.
                if (candScore > bestS) { bestS = candScore; winner = r; tag = cn; }
            }
            if (winner is null) continue;
            // The heading of the winning pose is read from the X axis of its transform and feeds
            // the ambiguity check.
            var v = winner.Transform.CoordinateSystem3d.Xaxis;
            refined.Add((winner, bestS, Math.Atan2(v.Y, v.X), tag ?? cname));
            D(log, opt, 1, $"  cand {ci}: overlap {winner.Overlap:P1}, wall overlap {winner.WallOverlap:P1}, rmse {Num(winner.Rmse)}, score {bestS:F3}");
        }
        // refined is empty only when every seed of every candidate failed.
        if (refined.Count == 0)
        {
            D(log, opt, 1, "FAILED: no coarse candidate produced enough overlap.");
            return Fail("No coarse candidate produced enough overlap. Check the regions, units and InitialMaxDistance.",
                fixedPts.Count, movingPts.Count) with { Candidates = candLog };
        }

        // Descending by score; the first entry becomes the result.
        refined.Sort((a, b) => b.score.CompareTo(a.score));
        var best = refined[0];
        double amb = 0;
        // Translation part of the best transform, compared against the others to tell a distinct
        // pose from a near duplicate.
        var origin = best.r.Transform.CoordinateSystem3d.Origin;
        for (int i = 1; i < refined.Count; i++)
        {
            // Shortest angular distance: +pi and -pi are the same yaw on the circle, not 2pi apart.
            double dyaw = Math.Abs(Math.IEEERemainder(refined[i].headingRad - best.headingRad, 2 * Math.PI));
            double offset = refined[i].r.Transform.CoordinateSystem3d.Origin.DistanceTo(origin);
            // The best runner-up that is a distinct pose (other yaw or other position) gives the ambiguity ratio.
            if (dyaw > Math.PI / 18 || offset > 0.5 * opt.InitialMaxDistance)
            {
                // The ratio uses only the first distinct runner-up in score order: scores 0.6
                // against 0.8 give 0.75; with no distinct runner-up it stays 0.
                amb = best.score > 1e-12 ? refined[i].score / best.score : 0;
                D(log, opt, 1, $"  best alternative pose: yaw {refined[i].headingRad * 180/Math.PI:F1} deg vs {best.headingRad * 180/Math.PI:F1} deg, " +
                    $"score {refined[i].score:F3} vs {best.score:F3} (ratio {amb:F2})");
                break;
            }
        }
        // The chosen result keeps its own metrics and gains the ambiguity ratio, the full list of
        // tried seeds and the tag of the winning run.
        return best.r with { AmbiguityRatio = amb, Candidates = candLog, ChosenTag = best.tag };
    }

    /// <summary>Ranking score of a refined candidate: geometric mean of in-bbox and wall overlap (else the
    /// effective overlap), damped by the rmse relative to the final max distance.</summary>
    private static double CandidateScore(RegistrationResult r, AlignOptions opt)
    {
        // If either in-bbox or wall overlap is NaN, the effective overlap is used instead.
        // Example: in-bbox 0.8 and wall 0.6 give about 0.693.
        double inBox = double.IsNaN(r.OverlapInBox) || double.IsNaN(r.WallOverlap)
            ? r.EffectiveOverlap : Math.Sqrt(r.OverlapInBox * r.WallOverlap);
        // Damping: rmse equal to FinalMaxDistance halves the score, so the 0.693 above with rmse
        // 0.02 against 0.04 becomes about 0.462.
        return inBox / (1.0 + r.Rmse / opt.FinalMaxDistance);
    }

    /// <summary>
    /// Point-to-point or point-to-plane ICP from one start pose. The pose is held as
    /// origin-relative pSim (3x3, possibly scaled) and tSim, applied to the moving set already
    /// moved by initial. The match radius shrinks each iteration, and a coarser working copy is
    /// used while it is large. The result is rt * initial in WCS, evaluated on the full downsampled
    /// sets unless wallOnly.
    /// </summary>
    private static RegistrationResult Refine(
        Prepared prep, Matrix3d initial, AlignOptions opt, Action<string>? log,
        string tag, bool wallOnly = false, double startDist = -1)
    {
        var sw = Stopwatch.StartNew();
        double vox = opt.VoxelSize;
        var origin = prep.Origin;
        // wallOnly keeps only the wall-flagged fixed points; otherwise the shared prepared array
        // is used directly and is never modified.
        var full = wallOnly ? FilterFlat(prep.F, prep.FWall) : prep.F;
        int nf = full.Length / 3;
        // The start pose is applied once in WCS here; pSim and tSim later describe only the change
        // relative to this moved set.
        var movedFull = new double[prep.M.Length];
        for (int i = 0; i < movedFull.Length; i += 3)
        {
            var p = new Point3d(prep.M[i] + origin.X, prep.M[i + 1] + origin.Y, prep.M[i + 2] + origin.Z).TransformBy(initial);
            movedFull[i] = p.X - origin.X; movedFull[i + 1] = p.Y - origin.Y; movedFull[i + 2] = p.Z - origin.Z;
        }
        // Filtering after the transform keeps indices aligned with MWall, which was built for the
        // same order of M.
        if (wallOnly) movedFull = FilterFlat(movedFull, prep.MWall);
        int nm = movedFull.Length / 3;
        if (nf < opt.MinCorrespondences || nm < opt.MinCorrespondences)
            return FailLog(log, opt, tag, "Too few points after downsampling.", nf, nm);

        // The radius is the largest distance of a moving point from their centroid; it turns a
        // rotation or scale step into a worst-case point displacement for the convergence test.
        double sx = 0, sy = 0, sz = 0;
        for (int i = 0; i < nm; i++) { sx += movedFull[3 * i]; sy += movedFull[3 * i + 1]; sz += movedFull[3 * i + 2]; }
        sx /= nm; sy /= nm; sz /= nm;
        double radius = 0;
        for (int i = 0; i < nm; i++)
        {
            double dx = movedFull[3 * i] - sx, dy = movedFull[3 * i + 1] - sy, dz = movedFull[3 * i + 2] - sz;
            double d = Math.Sqrt(dx * dx + dy * dy + dz * dz);
            if (d > radius) radius = d;
        }

        // Identity start: the initial pose is already baked into movedFull.
        var pSim = new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
        var tSim = new double[3];

        // A positive startDist overrides InitialMaxDistance; the wall-first path uses this for its
        // second run.
        double dist = startDist > 0 ? startDist : opt.InitialMaxDistance;
        double prevRmse = double.MaxValue;
        bool converged = false;
        // workingEvery holds the current stage exponent; -1 forces the working sets to be built in
        // the first iteration.
        int workingEvery = -1;
        double[] fW = full, mW = movedFull;
        double[]? fWN = null;
        HashGrid? fWGrid = null;
        int[] mi = Array.Empty<int>(), fi = Array.Empty<int>();
        double[] dd = Array.Empty<double>(), resSq = Array.Empty<double>();
        // lockZ is set only for wall-only 4-DOF runs and is used only by the point-to-plane solve,
        // where vertical walls with horizontal normals give Z no constraint; the point-to-point
        // solve still shifts Z by the centroid difference.
        bool lockZ = wallOnly && opt.Mode == RegistrationMode.Yaw4Dof;
        int minCorr = opt.MinCorrespondences;
        long nnTotal = 0;

        D(log, opt, 2, $"  [{tag}] ICP start: fixed {nf:N0}, moving {nm:N0}, maxDist {Num(dist)} -> {Num(opt.FinalMaxDistance)}");
        int it = 1;
        for (; it <= opt.MaxIterations; it++)
        {
            // Stage exponent: dist 1 with voxel 0.05 gives log2(20), about 4.32, rounded up to 5;
            // a dist below the voxel gives 0.
            int ideal = Math.Max(0, (int)Math.Ceiling(Math.Log(dist / vox, 2)));
            if (ideal != workingEvery)
            {
                workingEvery = ideal;
                // nextCell is the voxel times a power of two and never smaller than dist, so
                // HashGrid's one-ring search finds every match within dist. In the example, dist 1
                // gives cell 1.6 and working voxel 0.4.
                double nextCell = vox * Math.Pow(2, ideal);
                double wVox = Math.Max(vox, nextCell / 4);
                var sw2 = Stopwatch.StartNew();
                // Once the working voxel equals the base voxel, the full arrays are used directly,
                // so the comparison below can tell the full set by reference.
                if (wVox <= vox * 1.0001) { fW = full; mW = movedFull; }
                else { fW = DownsampleFlat(full, wVox); mW = DownsampleFlat(movedFull, wVox); }
                // Both cell size and working sets change only when the exponent changes: dist 0.85
                // keeps exponent 5, while 0.7225 drops to 4, with cell 0.8 and voxel 0.2.
                fWGrid = new HashGrid(fW, nextCell);
                fWN = null;
                // Normals exist only for the full-resolution fixed set, so point-to-plane starts
                // once the working voxel reaches the base voxel; coarser stages use
                // point-to-point.
                if (opt.PointToPlane && fW == full)
                {
                    var swN = Stopwatch.StartNew();
                    // needN is read before the ??= below, so the log line appears only when
                    // normals were actually computed; later candidates reuse the cached array from
                    // Prepared.
                    bool needN = wallOnly ? prep.NormalsWall is null : prep.NormalsAll is null;
                    double nrad = vox * opt.NormalRadiusFactor;
                    string nstats = "";
                    if (wallOnly)
                        fWN = prep.NormalsWall ??= ComputeNormals(full, nrad, opt.NormalMaxRatio, out nstats);
                    else
                        fWN = prep.NormalsAll ??= ComputeNormals(full, nrad, opt.NormalMaxRatio, out nstats);
                    if (needN) D(log, opt, 2, $"    point-to-plane: normals computed in {swN.ElapsedMilliseconds} ms, radius {Num(nrad)}; {nstats}");
                }

                int nmw = mW.Length / 3;
                resSq = new double[mW.Length];
                mi = new int[nmw]; fi = new int[nmw]; dd = new double[nmw];
                // The minimum match count is relaxed on small working sets: 400 moving points give
                // max(10, 80) = 80, unless MinCorrespondences is already lower.
                minCorr = Math.Min(opt.MinCorrespondences, Math.Max(10, nmw / 5));
                D(log, opt, 2, $"    stage: cell {Num(nextCell)}, voxel {Num(wVox)}, fixed {fW.Length / 3:N0}, " +
                    $"moving {nmw:N0} (built in {sw2.ElapsedMilliseconds} ms)");
            }

            int nw = mW.Length / 3;
            for (int i = 0; i < nw; i++)
            {
                double x = mW[3 * i], y = mW[3 * i + 1], z = mW[3 * i + 2];
                // resSq holds the moving working points under the current pose, not squared
                // residuals; it is sized like mW.
                resSq[3 * i] = pSim[0] * x + pSim[1] * y + pSim[2] * z + tSim[0];
                resSq[3 * i + 1] = pSim[3] * x + pSim[4] * y + pSim[5] * z + tSim[1];
                resSq[3 * i + 2] = pSim[6] * x + pSim[7] * y + pSim[8] * z + tSim[2];
            }

            // The counters are reset per iteration so the log shows candidates examined per query
            // for this iteration only.
            fWGrid!.Evals = 0; fWGrid.Queries = 0;
            var swIt = Stopwatch.StartNew();
            double maxD2 = dist * dist;
            int n = 0;
            for (int j = 0; j < nw; j++)
            {
                // Only matches within dist are kept; mi, fi and dd are filled densely for the
                // first n entries.
                int idx = fWGrid.Nearest(resSq[3 * j], resSq[3 * j + 1], resSq[3 * j + 2], maxD2, out var d2);
                if (idx < 0) continue;
                mi[n] = j; fi[n] = idx; dd[n] = d2; n++;
            }
            long nnMs = swIt.ElapsedMilliseconds;
            nnTotal += nnMs;
            long nnEvals = fWGrid.Evals, nnQueries = fWGrid.Queries;
            double candPerQ = nnQueries > 0 ? (double)nnEvals / nnQueries : 0;

            // Too few matches ends this run as a failure; the caller records it and tries other
            // seeds or candidates.
            if (n < minCorr)
                return FailLog(log, opt, tag, $"Insufficient overlap at iteration {it}: {n} matches of {nw:N0} (dist {Num(dist)}, need {minCorr}).", nf, nm);

            var ord = new double[n];
            var idxs = new int[n];
            for (int i = 0; i < n; i++) { ord[i] = dd[i]; idxs[i] = i; }
            // The sort orders match slots by squared distance, so the first trim entries of idxs
            // are the closest pairs.
            Array.Sort(ord, idxs);
            // Trimmed count: 1000 matches with TrimFraction 0.8 keep 800, but never fewer than
            // minCorr and never more than n.
            int trim = Math.Max(minCorr, (int)(n * opt.TrimFraction));
            if (trim > n) trim = n;
            double sum = 0;
            for (int i = 0; i < trim; i++) sum += ord[i];
            double rmse = Math.Sqrt(sum / trim);

            // Rigid step (point-to-plane, else point-to-point; optional scale) on the working sets.
            double[] dR = Array.Empty<double>(), dTr = Array.Empty<double>();
            // The plane solve is attempted only when normals are available for the current working
            // set; a false return, such as too few usable normals or an oversized step, leaves
            // usePlane false.
            bool usePlane = fWN is not null &&
                SolvePlane(resSq, fW, fWN, mi, fi, idxs, trim, opt.Mode, lockZ,
                    opt.EstimateScale, dist * 2.0, out dR, out dTr);
            // The point-to-point solve always produces a step, so dR and dTr are set on both
            // paths.
            if (!usePlane) Solve(resSq, fW, mi, fi, idxs, trim, opt.Mode, opt.EstimateScale, out dR, out dTr);
            // Compose incrementally: p = dR·p, t = dR·t + dTr.
            var newP = Mul3(dR, pSim);
            var newT = new double[] { dR[0] * tSim[0] + dR[1] * tSim[1] + dR[2] * tSim[2] + dTr[0],
                                      dR[3] * tSim[0] + dR[4] * tSim[1] + dR[5] * tSim[2] + dTr[1],
                                      dR[6] * tSim[0] + dR[7] * tSim[1] + dR[8] * tSim[2] + dTr[2] };
            pSim = newP; tSim = newT;

            // Translation length of this step alone, not of the accumulated pose.
            double stepT = Math.Sqrt(dTr[0] * dTr[0] + dTr[1] * dTr[1] + dTr[2] * dTr[2]);
            // Length of the first column of dR; it is 1 for a pure rotation and 1 + s for a step
            // with scale change s.
            double xx = Math.Sqrt(dR[0] * dR[0] + dR[3] * dR[3] + dR[6] * dR[6]);
            // The trace divided by the scale gives the trace of the pure rotation, from which the
            // angle follows as acos((trace - 1) / 2).
            double tr = (dR[0] + dR[4] + dR[8]) / xx;
            double stepA = Math.Acos(Math.Max(-1, Math.Min(1, (tr - 1) / 2)));
            // Upper bound on how far any moving point moved: stepT 0.01, angle 0.001 rad and
            // radius 10 give 0.02.
            double motion = stepT + (stepA + Math.Abs(xx - 1)) * radius;

            D(log, opt, 2, $"    it {it,2}: dist {Num(dist)}, match {n:N0}/{nw:N0}, keep {trim:N0}, rmse {Num(rmse)}, " +
                $"step {Num(stepT)}, motion {Num(motion)}, {(usePlane ? "p2pl" : "p2p")}, nn {nnMs} ms ({candPerQ:F0} cand/query)");

            // Convergence is tested only once dist has shrunk to FinalMaxDistance, so early
            // iterations at wide radii never stop the loop.
            bool finalStage = dist <= opt.FinalMaxDistance * 1.0001;
            double dRmse = Math.Abs(prevRmse - rmse);
            // The run stops when points barely move (below ConvergenceMotionFraction of
            // FinalMaxDistance) or when the rmse changes by less than ConvergenceDelta; prevRmse
            // starts at MaxValue, so the first iteration cannot pass the rmse test.
            if (finalStage && (motion < opt.FinalMaxDistance * opt.ConvergenceMotionFraction || dRmse < opt.ConvergenceDelta))
            { converged = true; break; }
            prevRmse = rmse;
            // dist shrinks by 15% per iteration down to FinalMaxDistance: from 1 to 0.05 this
            // takes 19 iterations.
            dist = Math.Max(opt.FinalMaxDistance, dist * 0.85);
        }

        // Converts the origin-relative pose to WCS: p' = P(p - o) + t + o, so the WCS translation
        // is t + o - P·o.
        double ty = tSim[0] + origin.X - (pSim[0] * origin.X + pSim[1] * origin.Y + pSim[2] * origin.Z);
        double tyy = tSim[1] + origin.Y - (pSim[3] * origin.X + pSim[4] * origin.Y + pSim[5] * origin.Z);
        double tyyy = tSim[2] + origin.Z - (pSim[6] * origin.X + pSim[7] * origin.Y + pSim[8] * origin.Z);

        // Matrix3d takes its 16 values row by row, which matches the row-major pSim layout.
        var rt = new Matrix3d(new double[] { pSim[0], pSim[1], pSim[2], ty,
                                             pSim[3], pSim[4], pSim[5], tyy,
                                             pSim[6], pSim[7], pSim[8], tyyy,
                                             0, 0, 0, 1 });

        // Wall-only runs return just the transform and counts; Rmse and the overlaps stay at their
        // defaults, because RunCandidate only uses the transform from this run.
        if (wallOnly)
        {
            int slog = it > opt.MaxIterations ? opt.MaxIterations : it;
            D(log, opt, 1, $"  [{tag}] done: {slog} iterations{(converged ? "" : " (not converged)")}, " +
                $"nn total {nnTotal} ms, total {sw.Elapsed.TotalSeconds:F1} s");
            return new RegistrationResult
            {
                Transform = rt * initial,
                Iterations = slog, Converged = converged,
                FixedCount = nf, MovingCount = nm,
            };
        }

        // Final evaluation on the FULL registered sets.
        var swEval = Stopwatch.StartNew();
        double finalMax = opt.FinalMaxDistance;
        double maxD2f = finalMax * finalMax;
        double sumSq = 0;
        // The evaluation grid cell is at least FinalMaxDistance, so the one-ring Nearest search
        // covers the final match radius.
        var grid = new HashGrid(full, Math.Max(opt.FinalMaxDistance, vox));
        double minFx = double.MaxValue, minFy = double.MaxValue, minFz = double.MaxValue, maxFx = double.MinValue, maxFy = double.MinValue, maxFz = double.MinValue;
        // Bbox of the fixed working set in origin-relative coordinates, used to count only the
        // moving points that could have a partner.
        for (int i = 0; i < nf; i++)
        {
            double vx = full[3 * i], vy = full[3 * i + 1], vz = full[3 * i + 2];
            if (vx < minFx) minFx = vx;
            if (vx > maxFx) maxFx = vx;
            if (vy < minFy) minFy = vy;
            if (vy > maxFy) maxFy = vy;
            if (vz < minFz) minFz = vz;
            if (vz > maxFz) maxFz = vz;
        }
        // The bbox is widened by the final match radius, so points just outside the fixed extent
        // still count as inside.
        double rmargin = finalMax;
        int matched = 0; int inBoxAll = 0;
        // Residual histogram of the matched points and a centred scale estimate (XY and Z), diagnostics only.
        var resQ = new[] { 0.1, 0.2, 0.35, 0.6, 1.0 }; // fractions of finalMax
        var resCount = new int[5];
        double sRx = 0, sRy = 0, sRz = 0, sFx = 0, sFy = 0, sFz = 0, sXY = 0, sRR = 0, sZF = 0, sZZ = 0;
        for (int i = 0; i < nm; i++)
        {
            double mx = movedFull[3 * i], my = movedFull[3 * i + 1], mz = movedFull[3 * i + 2];
            double rx = pSim[0] * mx + pSim[1] * my + pSim[2] * mz + tSim[0];
            double ry = pSim[3] * mx + pSim[4] * my + pSim[5] * mz + tSim[1];
            double rz = pSim[6] * mx + pSim[7] * my + pSim[8] * mz + tSim[2];
            // inBoxAll is the denominator of OverlapInBox: moving points far outside the fixed
            // extent do not lower that overlap.
            if (rx >= minFx - rmargin && rx <= maxFx + rmargin && ry >= minFy - rmargin && ry <= maxFy + rmargin && rz >= minFz - rmargin && rz <= maxFz + rmargin) inBoxAll++;
            int idx = grid.Nearest(rx, ry, rz, maxD2f, out var d2);
            if (idx >= 0)
            {
                matched++; sumSq += d2;
                // Bins are cumulative thresholds at 10, 20, 35, 60 and 100% of finalMax; a
                // residual of 0.5·finalMax lands in the 60% bin.
                double res = Math.Sqrt(d2);
                { int b = 0; while (b < 4 && res > resQ[b] * finalMax) b++; resCount[b]++; }
                double fx = full[3 * idx], fy = full[3 * idx + 1], fz = full[3 * idx + 2];
                sRx += rx; sRy += ry; sRz += rz; sFx += fx; sFy += fy; sFz += fz;
                sXY += rx * fx + ry * fy; sRR += rx * rx + ry * ry; sZF += rz * fz; sZZ += rz * rz;
            }
        }
        // Scale estimates are least-squares slopes of fixed against moved coordinates over the
        // matched pairs, plan and height separately; they need more than 100 pairs and stay NaN
        // otherwise.
        double scaleXY = double.NaN, scaleZ = double.NaN;
        if (matched > 100)
        {
            double denXY = sRR - (sRx * sRx + sRy * sRy) / matched;
            double denZ = sZZ - sRz * sRz / matched;
            if (denXY > 1e-9) scaleXY = (sXY - (sRx * sFx + sRy * sFy) / matched) / denXY;
            if (denZ > 1e-9) scaleZ = (sZF - sRz * sFz / matched) / denZ;
        }
        if (matched > 0)
        {
            double inv = 100.0 / matched;
            D(log, opt, 2, $"    residuals of matched points: <={Num(resQ[0] * finalMax)}: {resCount[0] * inv:F0}%, <={Num(resQ[1] * finalMax)}: {resCount[1] * inv:F0}%, " +
                $"<={Num(resQ[2] * finalMax)}: {resCount[2] * inv:F0}%, <={Num(resQ[3] * finalMax)}: {resCount[3] * inv:F0}%, <={Num(resQ[4] * finalMax)}: {resCount[4] * inv:F0}%; " +
                $"unmatched {(nm - matched) * 100.0 / nm:F0}% of the moving points");
            D(log, opt, 2, $"    scale estimate (indicative, biased towards 1): XY {scaleXY:F4}, Z {scaleZ:F4}");
        }

        // NaN when no moving point lies inside the widened fixed bbox; CandidateScore then falls
        // back to the effective overlap.
        double overlapInBox = inBoxAll > 0 ? (double)matched / inBoxAll : double.NaN;
        // With no matches the rmse is MaxValue, which drives CandidateScore towards 0.
        double rmseFinal = matched > 0 ? Math.Sqrt(sumSq / matched) : double.MaxValue;

        // Wall-only overlap: same pose, same full sets, but only wall-flagged points count on both sides.
        double overlapWallF = double.NaN;
        var fwList = new List<double>();
        // Indices into full match prep.FWall here because full is prep.F whenever this code runs.
        for (int i = 0; i < nf; i++) if (prep.FWall[i]) { fwList.Add(full[3 * i]); fwList.Add(full[3 * i + 1]); fwList.Add(full[3 * i + 2]); }
        if (fwList.Count / 3 >= opt.MinCorrespondences)
        {
            var gridW = new HashGrid(fwList.ToArray(), Math.Max(opt.FinalMaxDistance, vox));
            int mw = 0, mhit = 0;
            for (int i = 0; i < nm; i++)
            {
                // MWall indices line up with movedFull only because the set was not filtered in
                // this non-wall-only run.
                if (!prep.MWall[i]) continue;
                mw++;
                double mx = movedFull[3 * i], my = movedFull[3 * i + 1], mz = movedFull[3 * i + 2];
                double rx = pSim[0] * mx + pSim[1] * my + pSim[2] * mz + tSim[0];
                double ry = pSim[3] * mx + pSim[4] * my + pSim[5] * mz + tSim[1];
                double rz = pSim[6] * mx + pSim[7] * my + pSim[8] * mz + tSim[2];
                if (gridW.Nearest(rx, ry, rz, maxD2f, out _) >= 0) mhit++;
            }
            // Wall overlap stays NaN unless both sides have at least MinCorrespondences wall
            // points.
            if (mw >= opt.MinCorrespondences) overlapWallF = (double)mhit / mw;
        }

        // When the loop runs out, it equals MaxIterations + 1, so it is clamped to the number
        // actually run.
        int iterationsRun = it > opt.MaxIterations ? opt.MaxIterations : it;
        D(log, opt, 1, $"  [{tag}] done: {iterationsRun} iterations{(converged ? "" : " (not converged)")}, " +
            $"overlap {(double)matched / nm:P1} (inside fixed bbox: {overlapInBox:P1}), wall overlap {overlapWallF:P1}, rmse {Num(rmseFinal)}, nn total {nnTotal} ms, " +
            $"final eval {swEval.ElapsedMilliseconds} ms, total {sw.Elapsed.TotalSeconds:F1} s");
        return new RegistrationResult
        {
            Transform = rt * initial, Rmse = rmseFinal,
            Overlap = (double)matched / nm,
            WallOverlap = overlapWallF,
            OverlapInBox = overlapInBox,
            Iterations = iterationsRun, Converged = converged,
            FixedCount = nf, MovingCount = nm,
        };
    }

    /// <summary>Flat xyz subset by a bool mask (may be empty).</summary>
    private static double[] FilterFlat(double[] pts, bool[] keep)
    {
        // Only the first keep.Length points are read, so the mask must have one entry per point;
        // an all-false mask yields an empty array.
        int cnt = 0;
        for (int i = 0; i < keep.Length; i++) if (keep[i]) cnt++;
        var o = new double[cnt * 3];
        int j = 0;
        for (int i = 0; i < keep.Length; i++)
            if (keep[i]) { o[j++] = pts[3 * i]; o[j++] = pts[3 * i + 1]; o[j++] = pts[3 * i + 2]; }
        return o;
    }

    /// <summary>
    /// Logs the failure tagged with the run name at level 1 and returns the same result as Fail.
    /// </summary>
    private static RegistrationResult FailLog(Action<string>? log, AlignOptions opt, string tag, string msg, int nf, int nm)
    {
        D(log, opt, 1, "  [" + tag + "] FAILED: " + msg);
        return Fail(msg, nf, nm);
    }

    /// <summary>Voxel-grid downsampling of a flat xyz array (cell centroids).</summary>
    private static double[] DownsampleFlat(double[] pts, double voxel)
    {
        // Voxels are keyed relative to the array's own coordinates, so voxel boundaries fall on
        // multiples of the voxel size from the shared origin.
        double inv = 1.0 / voxel;
        var cells = new Dictionary<long, int>();
        var sx = new List<double>(); var sy = new List<double>(); var sz = new List<double>(); var cnt = new List<int>();
        for (int i = 0; i < pts.Length; i += 3)
        {
            long key = HashGrid.Key((int)Math.Floor(pts[i] * inv), (int)Math.Floor(pts[i + 1] * inv), (int)Math.Floor(pts[i + 2] * inv));
            // The first point of a voxel reserves its slot; later points add to the sums, so
            // output order follows the first occurrence of each voxel.
            if (cells.TryGetValue(key, out int at)) { sx[at] += pts[i]; sy[at] += pts[i + 1]; sz[at] += pts[i + 2]; cnt[at]++; }
            else { cells[key] = sx.Count; sx.Add(pts[i]); sy.Add(pts[i + 1]); sz.Add(pts[i + 2]); cnt.Add(1); }
        }
        var r = new double[sx.Count * 3];
        for (int i = 0; i < sx.Count; i++) { r[3 * i] = sx[i] / cnt[i]; r[3 * i + 1] = sy[i] / cnt[i]; r[3 * i + 2] = sz[i] / cnt[i]; }
        return r;
    }

    /// <summary>
    /// A failure result sets only the message and counts; all other fields keep their defaults.
    /// </summary>
    private static RegistrationResult Fail(string msg, int nf, int nm) => new()
    {
        Failure = msg, FixedCount = nf, MovingCount = nm,
    };

    /// <summary>
    /// Row-major 3x3 product a·b; in Refine the left factor is the new step and the right factor
    /// the accumulated pose.
    /// </summary>
    private static double[] Mul3(double[] a, double[] b)
    {
        var r = new double[9];
        for (int i = 0; i < 3; i++)
            for (int j = 0; j < 3; j++)
                r[3 * i + j] = a[3 * i] * b[j] + a[3 * i + 1] * b[3 + j] + a[3 * i + 2] * b[6 + j];
        return r;
    }

    /// <summary>
    /// Three points in one voxel become their mean, and the output order follows first occurrence,
    /// so equal inputs give equal outputs.
    /// </summary>
    private static double[] Downsample(IReadOnlyList<Point3d> pts, double voxel, Point3d origin, Matrix3d tf)
    {
        // Flat origin-relative doubles, one centroid per voxel.
        double inv = 1.0 / voxel;
        var cells = new Dictionary<long, int>();
        var sx = new List<double>(); var sy = new List<double>(); var sz = new List<double>(); var cnt = new List<int>();
        for (int i = 0; i < pts.Count; i++)
        {
            var p = pts[i].TransformBy(tf);
            double x = p.X - origin.X, y = p.Y - origin.Y, z = p.Z - origin.Z;
            long key = HashGrid.Key((int)Math.Floor(x * inv), (int)Math.Floor(y * inv), (int)Math.Floor(z * inv));
            // Coordinates are relative to origin before hashing, so voxel boundaries are tied to
            // the fixed centroid and match those DownsampleFlat uses later.
            if (cells.TryGetValue(key, out int at)) { sx[at] += x; sy[at] += y; sz[at] += z; cnt[at]++; }
            else { cells[key] = sx.Count; sx.Add(x); sy.Add(y); sz.Add(z); cnt.Add(1); }
        }
        var r = new double[sx.Count * 3];
        for (int i = 0; i < sx.Count; i++) { r[3 * i] = sx[i] / cnt[i]; r[3 * i + 1] = sy[i] / cnt[i]; r[3 * i + 2] = sz[i] / cnt[i]; }
        return r;
    }

    /// <summary>
    /// Closed-form point-to-point step over the first n pairs in ord: rotation about the centroids
    /// (yaw only, or full 3D), optional uniform scale, then the translation that maps the moving
    /// centroid onto the fixed centroid.
    /// </summary>
    private static void Solve(
        double[] M, double[] F, int[] mi, int[] fi, int[] ord, int n,
        RegistrationMode mode, bool withScale, out double[] R, out double[] t)
    {
        // centroids
        double mx = 0, my = 0, mz = 0, fx = 0, fy = 0, fz = 0;
        // mi and fi hold match slots, and ord selects the trimmed closest ones; n is the trim
        // count, never zero here.
        for (int i = 0; i < n; i++)
        {
            int a = mi[ord[i]], b = fi[ord[i]];
            mx += M[3 * a]; my += M[3 * a + 1]; mz += M[3 * a + 2];
            fx += F[3 * b]; fy += F[3 * b + 1]; fz += F[3 * b + 2];
        }
        mx /= n; my /= n; mz /= n; fx /= n; fy /= n; fz /= n;

        if (mode == RegistrationMode.Yaw4Dof)
        {
            // sa and sb are the summed dot and cross products of the centred plan vectors; the
            // best yaw is their angle.
            double sa = 0, sb = 0;
            for (int i = 0; i < n; i++)
            {
                int a = mi[ord[i]], b = fi[ord[i]];
                double x = M[3 * a] - mx, y = M[3 * a + 1] - my;
                double u = F[3 * b] - fx, v = F[3 * b + 1] - fy;
                sa += x * u + y * v; sb += x * v - y * u;
            }
            // Example: moving (1,0) matched to fixed (0,1) gives sa 0 and sb 1, so th is 90
            // degrees.
            double th = Math.Atan2(sb, sa);
            double c = Math.Cos(th), s = Math.Sin(th);
            // Rotation about Z only, so the Z difference between the centroids still enters
            // through t below.
            R = new double[] { c, -s, 0, s, c, 0, 0, 0, 1 };
        }
        else
        {
            // Optimal rotation in quaternion form (Horn 1987): the dominant eigenvector of a symmetric
            // 4x4 built from the 3x3 cross-covariance of the centred sets. Unit quaternion, so the
            // result is a rotation by construction.
            double sxx = 0, sxy = 0, sxz = 0, syx = 0, syy = 0, syz = 0, szx = 0, szy = 0, szz = 0;
            // Cross-covariance sums over centred pairs, moving coordinate first, fixed coordinate
            // second.
            for (int i = 0; i < n; i++)
            {
                int a = mi[ord[i]], b = fi[ord[i]];
                double x = M[3 * a] - mx, y = M[3 * a + 1] - my, z = M[3 * a + 2] - mz;
                double u = F[3 * b] - fx, v = F[3 * b + 1] - fy, w = F[3 * b + 2] - fz;
                sxx += x * u; sxy += x * v; sxz += x * w;
                syx += y * u; syy += y * v; syz += y * w;
                szx += z * u; szy += z * v; szz += z * w;
            }
            // The quaternion for the largest eigenvalue of this symmetric matrix maximizes the
            // summed dot products of the rotated moving and the fixed centred points.
            var q = DominantEigenvector(new double[,]
            {
                {  sxx + syy + szz, syz - szy,        szx - sxz,        sxy - syx },
                {  syz - szy,       sxx - syy - szz,  sxy + syx,        szx + sxz },
                {  szx - sxz,       sxy + syx,       -sxx + syy - szz,  syz + szy },
                {  sxy - syx,       szx + sxz,        syz + szy,       -sxx - syy + szz },
            });
            // q and -q give the same matrix, so the eigenvector's sign does not matter.
            double qw = q[0], qx = q[1], qy = q[2], qz = q[3];
            R = new double[]
            {
                qw * qw + qx * qx - qy * qy - qz * qz, 2 * (qx * qy - qw * qz),               2 * (qx * qz + qw * qy),
                2 * (qx * qy + qw * qz),                qw * qw - qx * qx + qy * qy - qz * qz, 2 * (qy * qz - qw * qx),
                2 * (qx * qz - qw * qy),                2 * (qy * qz + qw * qx),                qw * qw - qx * qx - qy * qy + qz * qz,
            };
        }

        // Optional uniform scale s = sum(R·p · c) / sum(p · p) over the centred pairs, clamped to [0.5, 2].
        if (withScale)
        {
            // num sums rotated moving times fixed, den the squared moving lengths, both centred;
            // den is unaffected by the rotation.
            double num = 0, den = 0;
            for (int i = 0; i < n; i++)
            {
                int a = mi[ord[i]], b = fi[ord[i]];
                double px = M[3 * a] - mx, py = M[3 * a + 1] - my, pz = M[3 * a + 2] - mz;
                double cx = F[3 * b] - fx, cy = F[3 * b + 1] - fy, cz = F[3 * b + 2] - fz;
                double rxx = R[0] * px + R[1] * py + R[2] * pz;
                double ryy = R[3] * px + R[4] * py + R[5] * pz;
                double rzz = R[6] * px + R[7] * py + R[8] * pz;
                num += rxx * cx + ryy * cy + rzz * cz;
                den += px * px + py * py + pz * pz;
            }
            if (den > 1e-12)
            {
                double s = num / den;
                // Clamping to [0.5, 2] keeps one poor correspondence set from collapsing or
                // blowing up the cloud; the scale is folded into R.
                s = Math.Max(0.5, Math.Min(2.0, s));
                for (int i = 0; i < 9; i++) R[i] *= s;
            }
        }

        // The translation uses the scaled R, so the moving centroid maps exactly onto the fixed
        // centroid.
        t = new double[] { fx - (R[0] * mx + R[1] * my + R[2] * mz),
                           fy - (R[3] * mx + R[4] * my + R[5] * mz),
                           fz - (R[6] * mx + R[7] * my + R[8] * mz) };
    }

    /// <summary>
    /// Normals of a (downsampled) cloud: PCA over the radius neighbourhood of each point. Unreliability is
    /// marked by a zero normal (fewer than 8 neighbours, or planarity ratio above <paramref name="maxRatio"/>).
    /// </summary>
    private static double[] ComputeNormals(double[] pts, double radius, double maxRatio, out string stats)
    {
        // Normals are unoriented: the sign from the eigen solver is kept, which is enough wherever
        // they are used only through a squared residual or their Z magnitude.
        int n = pts.Length / 3;
        var normals = new double[n * 3];
        // Grid cell equals the search radius, so the 27-cell scan in Radius covers the whole
        // sphere.
        var grid = new HashGrid(pts, radius);
        double r2 = radius * radius;
        var hist = new int[6];
        int sparse = 0, ok = 0;
        var gate = new object();
        // Each worker gets its own NormalAcc; each point writes only its own three normal slots,
        // so the shared output needs no lock.
        Parallel.For(0, n, () => new NormalAcc(), (i, _, acc) =>
        {
            double x = pts[3 * i], y = pts[3 * i + 1], z = pts[3 * i + 2];
            grid.Radius(x, y, z, r2, acc.Nb);
            // A point with fewer than 8 neighbours, itself included, keeps the zero normal and is
            // counted as sparse.
            if (acc.Nb.Count < 8) { acc.Sparse++; return acc; }

            double mx = 0, my = 0, mz = 0;
            foreach (var j in acc.Nb) { mx += pts[3 * j]; my += pts[3 * j + 1]; mz += pts[3 * j + 2]; }
            mx /= acc.Nb.Count; my /= acc.Nb.Count; mz /= acc.Nb.Count;
            double qxx = 0, qxy = 0, qxz = 0, qyy = 0, qyz = 0, qzz = 0;
            foreach (var j in acc.Nb)
            {
                double dx = pts[3 * j] - mx, dy = pts[3 * j + 1] - my, dz = pts[3 * j + 2] - mz;
                qxx += dx * dx; qxy += dx * dy; qxz += dx * dz;
                qyy += dy * dy; qyz += dy * dz; qzz += dz * dz;
            }

            // The ratio is the smallest eigenvalue over the trace: 0 for points on a perfect
            // plane, about 1/3 for an isotropic blob.
            SmallestEigen3(qxx, qxy, qxz, qyy, qyz, qzz, out double nx, out double ny, out double nz, out double ratio);
            // Planarity histogram for the diagnostics.
            int bin = ratio <= 0.02 ? 0 : ratio <= 0.05 ? 1 : ratio <= 0.1 ? 2 : ratio <= 0.2 ? 3 : ratio <= 0.3 ? 4 : 5;
            acc.H[bin]++;
            // A normal is stored only when the neighbourhood is flat enough; maxRatio 0.1 drops
            // the two top histogram bins and part of the 10% bin.
            if (ratio <= maxRatio) { normals[3 * i] = nx; normals[3 * i + 1] = ny; normals[3 * i + 2] = nz; acc.Ok++; }
            return acc;
        }, acc =>
        {
            // The final step runs once per worker; the lock serializes the merges into the shared
            // tallies.
            lock (gate) { for (int b = 0; b < 6; b++) hist[b] += acc.H[b]; sparse += acc.Sparse; ok += acc.Ok; }
        });
        double pct = 100.0 / Math.Max(1, n);
        stats = $"valid {ok:N0}/{n:N0} (max ratio {maxRatio:0.##}); planarity ratio <=2%: {hist[0] * pct:F0}%, <=5%: {hist[1] * pct:F0}%, " +
            $"<=10%: {hist[2] * pct:F0}%, <=20%: {hist[3] * pct:F0}%, <=30%: {hist[4] * pct:F0}%, >30%: {hist[5] * pct:F0}%, " +
            $"sparse (<8 neighbours): {sparse * pct:F0}%";
        return normals;
    }

    /// <summary>Accumulator for parallel normal estimation: per-thread neighbour list plus local tallies.</summary>
    private sealed class NormalAcc
    {
        /// <summary>
        /// Nb is reused across the points handled by one worker, because Radius clears it before
        /// each fill.
        /// </summary>
        public readonly List<int> Nb = new(128);
        public readonly int[] H = new int[6];
        public int Sparse, Ok;
    }

    /// <summary>Smallest eigenvalue/vector of a 3x3 symmetric matrix (cyclic Jacobi) + eigenvalue ratio λmin/trace.</summary>
    private static void SmallestEigen3(double a00, double a01, double a02, double a11, double a12, double a22,
        out double nx, out double ny, out double nz, out double ratio)
    {
        // a is rotated in place towards diagonal form and v accumulates the rotations, so the
        // columns of v end up as eigenvectors.
        var a = new[,] { { a00, a01, a02 }, { a01, a11, a12 }, { a02, a12, a22 } };
        var v = new[,] { { 1.0, 0, 0 }, { 0, 1.0, 0 }, { 0, 0, 1.0 } };
        for (int sweep = 0; sweep < 20; sweep++)
        {
            double off = a[0, 1] * a[0, 1] + a[0, 2] * a[0, 2] + a[1, 2] * a[1, 2];
            double dg = a[0, 0] * a[0, 0] + a[1, 1] * a[1, 1] + a[2, 2] * a[2, 2];
            // Stops when the off-diagonal energy is negligible against the diagonal, or after 20
            // sweeps.
            if (off <= 1e-24 * Math.Max(dg, 1e-300)) break;
            for (int p = 0; p < 2; p++)
                for (int q = p + 1; q < 3; q++)
                {
                    if (Math.Abs(a[p, q]) < 1e-300) continue;
                    // theta and the smaller-root tangent t give the rotation that zeroes a[p,q]
                    // while keeping the rotation angle at most 45 degrees.
                    double theta = (a[q, q] - a[p, p]) / (2 * a[p, q]);
                    double t = Math.Sign(theta == 0 ? 1 : theta) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1));
                    double c = 1 / Math.Sqrt(t * t + 1), s = t * c;
                    for (int i = 0; i < 3; i++)
                    {
                        double aip = a[i, p], aiq = a[i, q];
                        a[i, p] = c * aip - s * aiq; a[i, q] = s * aip + c * aiq;
                    }
                    for (int j = 0; j < 3; j++)
                    {
                        double apj = a[p, j], aqj = a[q, j];
                        a[p, j] = c * apj - s * aqj; a[q, j] = s * apj + c * aqj;
                    }
                    for (int i = 0; i < 3; i++)
                    {
                        double vip = v[i, p], viq = v[i, q];
                        v[i, p] = c * vip - s * viq; v[i, q] = s * vip + c * viq;
                    }
                }
        }
        // The smallest diagonal entry marks the smallest eigenvalue; its column of v is the
        // normal.
        int mi = 0;
        for (int i = 1; i < 3; i++) if (a[i, i] < a[mi, mi]) mi = i;
        nx = v[0, mi]; ny = v[1, mi]; nz = v[2, mi];
        double tr = a[0, 0] + a[1, 1] + a[2, 2];
        // A zero trace means all neighbours coincide; ratio 1 then marks the normal as unreliable
        // for any maxRatio below 1.
        ratio = tr > 0 ? a[mi, mi] / tr : 1;
    }

    /// <summary>
    /// Point-to-plane step (Chen & Medioni 1992; Low 2004): minimize sum (n·(p' − c))^2 over the trimmed
    /// correspondences, linearized in small rotations about the centroid of the moving points, translation
    /// and (optionally) a scale column. Steps that are too large are rejected and the caller falls back
    /// to point-to-point.
    /// </summary>
    private static bool SolvePlane(double[] M, double[] F, double[] N, int[] mi, int[] fi, int[] ord, int n,
        RegistrationMode mode, bool lockZ, bool withScale, double maxStep, out double[] R, out double[] t)
    {
        // On a false return R and t hold the identity, but Refine then calls Solve, which
        // overwrites both.
        R = new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
        t = new double[3];
        // Lever arms are taken relative to the centroid of the matched moving points to keep the
        // rotation columns well conditioned.
        double bx = 0, by = 0, bz = 0;
        // The centroid of the matched moving points is the pivot for the rotation columns and for
        // the final translation.
        for (int i = 0; i < n; i++) { int a = mi[ord[i]]; bx += M[3 * a]; by += M[3 * a + 1]; bz += M[3 * a + 2]; }
        bx /= n; by /= n; bz /= n;

        var G = new double[7, 7];
        var ge = new double[7];
        var basis = new double[7];
        int used = 0;
        for (int i = 0; i < n; i++)
        {
            int a = mi[ord[i]], b = fi[ord[i]];
            double nx = N[3 * b], ny = N[3 * b + 1], nz = N[3 * b + 2];
            // A zero normal is what ComputeNormals leaves for sparse or non-planar neighbourhoods;
            // such pairs contribute nothing.
            if (nx == 0 && ny == 0 && nz == 0) continue; // zero normal: unreliable reference point
            double mxx = M[3 * a] - bx, mxy = M[3 * a + 1] - by, mxz = M[3 * a + 2] - bz;
            // Signed point-to-plane distance of the moving point from the fixed point's tangent
            // plane.
            double e = ((M[3 * a] - F[3 * b]) * nx + (M[3 * a + 1] - F[3 * b + 1]) * ny + (M[3 * a + 2] - F[3 * b + 2]) * nz);
            // basis: rotation (lever arm x normal), translation, scale
            basis[0] = mxy * nz - mxz * ny;
            basis[1] = mxz * nx - mxx * nz;
            basis[2] = mxx * ny - mxy * nx;
            basis[3] = nx; basis[4] = ny; basis[5] = nz;
            // Linearizing n·(p + w×a + t + s·a - c) gives columns a×n for the rotation w, n for
            // the translation and n·a for the scale s, where a is the lever arm.
            basis[6] = mxx * nx + mxy * ny + mxz * nz;
            for (int p = 0; p < 7; p++)
            {
                // Accumulates the normal equations: G sums outer products of the basis, and ge
                // sums minus basis times residual.
                ge[p] -= basis[p] * e;
                for (int q = 0; q < 7; q++) G[p, q] += basis[p] * basis[q];
            }
            used++;
        }
        // At least 30 usable normals are required before the system is trusted.
        if (used < 30) return false;

        // Active columns: yaw rotation and translation (without z when locked), or all six; plus scale.
        var cols = mode == RegistrationMode.Yaw4Dof
            ? lockZ ? new[] { 2, 3, 4 } : new[] { 2, 3, 4, 5 }
            : new[] { 0, 1, 2, 3, 4, 5 };
        // The scale column always goes last, which is why sc is read from x[d - 1].
        if (withScale) cols = new List<int>(cols) { 6 }.ToArray();

        int d = cols.Length;
        var A = new double[d, d];
        var rhs = new double[d];
        // meanDiag is the sum of the active diagonal entries, so the ridge scales with the size of
        // the system.
        double meanDiag = 0;
        for (int p = 0; p < d; p++)
        {
            rhs[p] = ge[cols[p]];
            for (int q = 0; q < d; q++) A[p, q] = G[cols[p], cols[q]];
            meanDiag += A[p, p];
        }
        // Small ridge keeps the system solvable when a direction is unconstrained.
        for (int p = 0; p < d; p++) A[p, p] += 1e-9 * meanDiag + 1e-12;
        // SolveLinear overwrites A and rhs; a pivot below its tolerance makes the plane step fail
        // here.
        if (!SolveLinear(A, rhs, d, out var x)) return false;

        double rx = 0, ry = 0, rz = 0, tx = 0, ty = 0, tz = 0, sc = 0;
        if (mode == RegistrationMode.Yaw4Dof)
        {
            // In 4-DOF, column 2 (rotation about Z) comes first, followed by the translations; tz
            // stays 0 when Z is locked.
            rz = x[0]; tx = x[1]; ty = x[2]; if (!lockZ) tz = x[3];
        }
        else
        {
            rx = x[0]; ry = x[1]; rz = x[2]; tx = x[3]; ty = x[4]; tz = x[5];
        }
        if (withScale) sc = x[d - 1];

        // Reject degenerate steps: huge rotation/translation/scale.
        if (Math.Abs(rx) > 0.5 || Math.Abs(ry) > 0.5 || Math.Abs(rz) > 0.5 || Math.Abs(sc) > 0.2
            || Math.Abs(tx) > maxStep || Math.Abs(ty) > maxStep || Math.Abs(tz) > maxStep) return false;

        // Past the step limits (rotation up to 0.5 rad, about 28.6 degrees, scale change up to
        // 20%, translation up to maxStep, twice the current dist), the linearized rotation is
        // turned into an exact rotation matrix.
        var rot = RotVec(rx, ry, rz);
        if (withScale)
        {
            // The scale step is applied as 1 + sc, so sc 0.01 enlarges by 1%.
            double ss = 1.0 + sc;
            for (int i = 0; i < 9; i++) rot[i] *= ss;
        }
        R = rot;
        // Rotation about the centroid, then the translation: t = c + (tx,ty,tz) - R c.
        t = new[]
        {
            bx + tx - (R[0] * bx + R[1] * by + R[2] * bz),
            by + ty - (R[3] * bx + R[4] * by + R[5] * bz),
            bz + tz - (R[6] * bx + R[7] * by + R[8] * bz),
        };
        return true;
    }

    /// <summary>Rotation vector (rad) to a row-major 3x3 rotation matrix.</summary>
    private static double[] RotVec(double rx, double ry, double rz)
    {
        // The rotation angle is the vector's length and the axis its direction; vectors shorter
        // than 1e-14 give the identity.
        double ang = Math.Sqrt(rx * rx + ry * ry + rz * rz);
        if (ang < 1e-14) return new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
        double ax = rx / ang, ay = ry / ang, az = rz / ang;
        double co = Math.Cos(ang), si = Math.Sin(ang), c1 = 1 - co;
        return new[]
        {
            co + ax * ax * c1, ax * ay * c1 - az * si, ax * az * c1 + ay * si,
            ay * ax * c1 + az * si, co + ay * ay * c1, ay * az * c1 - ax * si,
            az * ax * c1 - ay * si, az * ay * c1 + ax * si, co + az * az * c1,
        };
    }

    /// <summary>Gaussian elimination with partial pivoting; A and b are overwritten.</summary>
    private static bool SolveLinear(double[,] A, double[] b, int n, out double[] x)
    {
        // Partial pivoting picks the largest remaining entry of each column to limit rounding
        // growth.
        x = new double[n];
        for (int k = 0; k < n; k++)
        {
            int piv = k;
            double best = Math.Abs(A[k, k]);
            for (int i = k + 1; i < n; i++)
                if (Math.Abs(A[i, k]) > best) { best = Math.Abs(A[i, k]); piv = i; }
            // A column whose largest entry is below 1e-18 counts as singular and the solve reports
            // failure.
            if (best < 1e-18) return false;
            if (piv != k)
            {
                for (int j = 0; j < n; j++) { var t = A[k, j]; A[k, j] = A[piv, j]; A[piv, j] = t; }
                (b[k], b[piv]) = (b[piv], b[k]);
            }
            for (int i = k + 1; i < n; i++)
            {
                double f = A[i, k] / A[k, k];
                if (f == 0) continue;
                for (int j = k; j < n; j++) A[i, j] -= f * A[k, j];
                b[i] -= f * b[k];
            }
        }
        for (int i = n - 1; i >= 0; i--)
        {
            double s = b[i];
            for (int j = i + 1; j < n; j++) s -= A[i, j] * x[j];
            // Back substitution on the upper triangular system left by the elimination.
            x[i] = s / A[i, i];
        }
        return true;
    }

    /// <summary>Dominant eigenvector of a symmetric 4x4 matrix (cyclic Jacobi rotations).</summary>
    private static double[] DominantEigenvector(double[,] a)
    {
        // v starts as the identity and collects the Jacobi rotations, so its columns become the
        // eigenvectors of a.
        const int n = 4;
        var v = new double[n, n];
        for (int i = 0; i < n; i++) v[i, i] = 1;
        for (int sweep = 0; sweep < 60; sweep++)
        {
            double offSum = 0, diagSum = 0;
            for (int p = 0; p < n; p++)
                for (int q = 0; q < n; q++)
                {
                    if (p == q) diagSum += a[p, p] * a[p, p];
                    else offSum += a[p, q] * a[p, q];
                }
            // Stops once the off-diagonal energy is below 1e-28 of the diagonal, or after 60
            // sweeps.
            if (offSum <= 1e-28 * Math.Max(diagSum, 1e-300)) break;

            for (int p = 0; p < n - 1; p++)
                for (int q = p + 1; q < n; q++)
                {
                    if (Math.Abs(a[p, q]) < 1e-300) continue;
                    // Same smaller-root rotation as in SmallestEigen3, extended to 4x4.
                    double th = (a[q, q] - a[p, p]) / (2 * a[p, q]);
                    double t = Math.Sign(th == 0 ? 1 : th) / (Math.Abs(th) + Math.Sqrt(th * th + 1));
                    double c = 1 / Math.Sqrt(t * t + 1), s = t * c;
                    for (int k = 0; k < n; k++)
                    {
                        double akp = a[k, p], akq = a[k, q];
                        a[k, p] = c * akp - s * akq; a[k, q] = s * akp + c * akq;
                    }
                    for (int k = 0; k < n; k++)
                    {
                        double apk = a[p, k], aqk = a[q, k];
                        a[p, k] = c * apk - s * aqk; a[q, k] = s * apk + c * aqk;
                    }
                    for (int k = 0; k < n; k++)
                    {
                        double vkp = v[k, p], vkq = v[k, q];
                        v[k, p] = c * vkp - s * vkq; v[k, q] = s * vkp + c * vkq;
                    }
                }
        }
        int maxIdx = 0;
        // The largest diagonal entry after diagonalization marks the dominant eigenvalue.
        for (int i = 1; i < n; i++) if (a[i, i] > a[maxIdx, maxIdx]) maxIdx = i;
        var q4 = new double[4];
        double nrm = 0;
        for (int i = 0; i < 4; i++) { q4[i] = v[i, maxIdx]; nrm += q4[i] * q4[i]; }
        nrm = Math.Sqrt(nrm);
        // The column is renormalized to unit length, so the quaternion gives a pure rotation
        // despite accumulated rounding.
        for (int i = 0; i < n; i++) q4[i] /= nrm;
        return q4;
    }

    /// <summary>Spatial hash of a flat xyz array for radius and nearest-neighbour queries within one cell ring.</summary>
    private sealed class HashGrid
    {
        /// <summary>
        /// The grid keeps a reference to the caller's array; indices returned by queries refer to
        /// it.
        /// </summary>
        private readonly double[] _p;
        private readonly double _inv;
        /// <summary>
        /// Each occupied cell lists the indices of its points in input order.
        /// </summary>
        private readonly Dictionary<long, List<int>> _cells = new();
        /// <summary>
        /// Evals and Queries are plain counters without synchronization; only Nearest updates them.
        /// </summary>
        public long Evals;
        public long Queries;

        public HashGrid(double[] pts, double cell)
        {
            _p = pts;
            _inv = 1.0 / cell;
            int n = pts.Length / 3;
            // Every point goes into exactly one cell, keyed by the floor of its coordinates over
            // the cell size.
            for (int i = 0; i < n; i++)
            {
                long key = Key((int)Math.Floor(pts[3 * i] * _inv), (int)Math.Floor(pts[3 * i + 1] * _inv), (int)Math.Floor(pts[3 * i + 2] * _inv));
                if (!_cells.TryGetValue(key, out var list))
                    _cells[key] = list = new List<int>(4);
                list.Add(i);
            }
        }

        /// <summary>Packs three cell indices (21 bits each) into one key.</summary>
        public static long Key(int ix, int iy, int iz)
            => ((long)(ix & 0x1FFFFF) << 42) | ((long)(iy & 0x1FFFFF) << 21) | (long)(iz & 0x1FFFFF);

        /// <summary>Indices of all points within sqrt(<paramref name="r2"/>) of (x,y,z), searched in the 27 surrounding cells.</summary>
        public void Radius(double x, double y, double z, double r2, List<int> into)
        {
            // The results list is cleared first, so one list can be reused across calls. Points
            // beyond one cell ring are not found, so r2 must not exceed the squared cell size.
            into.Clear();
            int cx = (int)Math.Floor(x * _inv), cy = (int)Math.Floor(y * _inv), cz = (int)Math.Floor(z * _inv);
            for (int dx = -1; dx <= 1; dx++)
                for (int dy = -1; dy <= 1; dy++)
                    for (int dz = -1; dz <= 1; dz++)
                    {
                        if (!_cells.TryGetValue(Key(cx + dx, cy + dy, cz + dz), out var list)) continue;
                        foreach (var j in list)
                        {
                            double ex = _p[3 * j] - x, ey = _p[3 * j + 1] - y, ez = _p[3 * j + 2] - z;
                            if (ex * ex + ey * ey + ez * ez <= r2) into.Add(j);
                        }
                    }
        }

        /// <summary>Nearest point closer than sqrt(<paramref name="maxD2"/>), or -1.</summary>
        public int Nearest(double x, double y, double z, double maxD2, out double bestD2)
        {
            // Like Radius, the search is complete only when sqrt(maxD2) is at most the cell size;
            // every caller sizes its grid that way.
            Queries++;
            int cx = (int)Math.Floor(x * _inv), cy = (int)Math.Floor(y * _inv), cz = (int)Math.Floor(z * _inv);
            int best = -1;
            // bestD2 starts at maxD2 and a point must be strictly closer to be taken; on a miss it
            // returns -1 with bestD2 still equal to maxD2.
            bestD2 = maxD2;
            for (int dx = -1; dx <= 1; dx++)
                for (int dy = -1; dy <= 1; dy++)
                    for (int dz = -1; dz <= 1; dz++)
                    {
                        if (!_cells.TryGetValue(Key(cx + dx, cy + dy, cz + dz), out var list)) continue;
                        Evals += list.Count;
                        foreach (var j in list)
                        {
                            double ex = _p[3 * j] - x, ey = _p[3 * j + 1] - y, ez = _p[3 * j + 2] - z;
                            double d2 = ex * ex + ey * ey + ez * ez;
                            // Among points at equal distance, the first one met in the cell scan
                            // order is kept.
                            if (d2 < bestD2) { bestD2 = d2; best = j; }
                        }
                    }
            return best;
        }
    }
}
