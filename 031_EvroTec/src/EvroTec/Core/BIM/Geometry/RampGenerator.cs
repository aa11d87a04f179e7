using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTec.Core.BIM.Geometry;

public static class RampGenerator
{
    private const double TOLL = 1e-6;
    private const int MIN_SAMPLES = 8;
    private const int MAX_SAMPLES = 64;
    private const double SAMPLE_SPACING = 0.25; // 1 punto ogni 0.25 m lineari

    // --- 2D INDICATIVE PLAN ---

    public static int GeneratePlan2D(Database db, Transaction tr,
        Autodesk.AutoCAD.DatabaseServices.Curve sourceCurve,
        Autodesk.AutoCAD.DatabaseServices.Curve rightCurveBoth,
        RampModel model, string sourceLayer, string srcHandle, double unitFactor)
    {
        // A missing source curve or one whose length cannot be read yields zero here, so nothing
        // is drawn and 0 is returned.
        double len = GetCurveLength(sourceCurve);
        if (len < TOLL) return 0;

        // The sample count sets how finely the borders follow the curve. The plan, the level lines
        // and the arrow all index into these same N+1 points.
        int N = ComputeSampleCount(len);
        var leftPts = new List<Point2d>(N + 1);
        var rightPts = new List<Point2d>(N + 1);

        SampleBorders2D(sourceCurve, rightCurveBoth, model, N, leftPts, rightPts);
        // Fewer than two points means sampling bailed out, and the caps and level lines below need
        // at least a first and a last index.
        if (leftPts.Count < 2) return 0;

        int count = 0;

        var btr = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);

        AppendTagged(btr, tr, BuildPolyline2D(leftPts, sourceLayer), srcHandle);
        AppendTagged(btr, tr, BuildPolyline2D(rightPts, sourceLayer), srcHandle);
        // Each Append adds exactly one entity, so the running count is kept in step by hand and
        // must change if an entity is added or removed.
        count += 2;

        // Cap trasversali di inizio e fine rampa
        int last = leftPts.Count - 1;
        AppendTagged(btr, tr, MakeSegment2D(leftPts[0], rightPts[0], sourceLayer), srcHandle);
        AppendTagged(btr, tr, MakeSegment2D(leftPts[last], rightPts[last], sourceLayer), srcHandle);
        count += 2;

        // Level lines, arrow and label return how many entities they appended, and 0 when they
        // skip.
        count += GenerateLevelLines2D(btr, tr, model, leftPts, rightPts, sourceLayer, srcHandle);
        count += GenerateArrow2D(btr, tr, sourceCurve, leftPts, rightPts, model, sourceLayer, srcHandle, unitFactor);
        count += GenerateAnnotationText(btr, tr, sourceCurve, leftPts, rightPts, model, sourceLayer, srcHandle, unitFactor);

        return count;
    }

    // --- 3D LOFTED SLAB ---

    public static int GenerateSlab3D(Database db, Transaction tr,
        Autodesk.AutoCAD.DatabaseServices.Curve sourceCurve,
        Autodesk.AutoCAD.DatabaseServices.Curve rightCurveBoth,
        RampModel model, string targetLayer, string srcHandle)
    {
        double len = GetCurveLength(sourceCurve);
        // The 3D slab is also skipped for a model that reports itself invalid, which the 2D plan
        // does not check.
        if (len < TOLL || !model.IsValid) return 0;

        int N = ComputeSampleCount(len);
        SampleBorderPoints3D(sourceCurve, rightCurveBoth, model, N,
            out Point3d[] leftTop, out Point3d[] rightTop, out Point3d[] leftBot, out Point3d[] rightBot);

        // A null array means the sampled point count did not match N+1, so there is nothing
        // consistent to loft.
        if (leftTop is null) return 0;

        var btr = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
        Solid3d? solid = TryLoftSlab(btr, tr, targetLayer, leftTop, rightTop, leftBot, rightBot, N);

        if (solid is null) return 0;

        // Horizontal cut at the ramp's base level when the slab has a starting thickness
        if (model.SlabThicknessStart > TOLL)
        {
            // If slicing throws, the unsliced lofted solid is still appended below, so callers
            // always get the slab when the loft succeeded.
            try
            {
                // Define a horizontal plane at the exact height where the ramp surface starts
                var cutPlane = new Plane(
                    new Point3d(0, 0, model.BaseZAbsolute),
                    Vector3d.ZAxis
                );

                // Slice the ramp solid with this horizontal plane
                solid.Slice(cutPlane, false);
            }
            catch
            {
                // If slicing fails under extreme geometries, we gracefully retain the standard lofted solid
            }
        }

        // The solid is appended only after the optional slice, so the database never holds the
        // pre-slice body.
        solid.Layer = targetLayer;
        btr.AppendEntity(solid);
        tr.AddNewlyCreatedDBObject(solid, true);
        TagEntity(tr, solid.ObjectId, srcHandle);

        return 1;
    }

    // --- 3D START TRANSITION ---
    // Builds a header volume extending backwards from the ramp start.
    // The top stays at the base level, while the thickness tapers from the start slab thickness to nearly zero.

    public static int GenerateTransition3D(Database db, Transaction tr,
        Autodesk.AutoCAD.DatabaseServices.Curve sourceCurve,
        Autodesk.AutoCAD.DatabaseServices.Curve rightCurveBoth,
        RampModel model, string targetLayer, string srcHandle)
    {
        // All three guards return 0 without touching the database, so a zero-length header or zero
        // start thickness produces no entity.
        if (model.TransitionLength < TOLL) return 0;       // Header length is zero
        if (model.SlabThicknessStart < TOLL) return 0;     // No ramp thickness to form a header
        if (!model.IsValid) return 0;

        double sourceLength = GetCurveLength(sourceCurve);
        if (sourceLength < TOLL) return 0;

        // 1. Sample the start points of the left and right borders
        // Using N = 1 returns exactly 2 points: [0] = start of the curve and [1] = end of the curve
        var leftPts = new List<Point2d>(2);
        var rightPts = new List<Point2d>(2);
        // With N = 1 only two samples are taken, and only index 0 (the ramp start) is used.
        SampleBorders2D(sourceCurve, rightCurveBoth, model, 1, leftPts, rightPts);

        if (leftPts.Count < 2) return 0;

        Point2d leftStart = leftPts[0];
        Point2d rightStart = rightPts[0];

        // 2. Calculate the longitudinal direction pointing INWARD (against the ramp run direction)
        Vector3d horizTangent = GetHorizontalTangentAt(sourceCurve, 0.0);
        // Reversing the start tangent makes the header extend behind the ramp start rather than
        // under the ramp itself.
        var inwardDir = new Vector3d(-horizTangent.X, -horizTangent.Y, 0.0);

        // Slab thickness at the ramp start
        double surfaceRunAtStart = model.SlabThicknessStart;
        double depth = model.TransitionLength;       // Spatial length of the header going backwards
        double baseZ = model.BaseZAbsolute;

        // 3. Define cross-sections along the depth axis (at least 4 segments for valid AutoCAD lofting)
        int segments = Math.Clamp((int)Math.Ceiling(depth / SAMPLE_SPACING), 4, 32);

        // The section count is the header depth divided by the sample spacing, clamped to 4..32.
        // For example, a depth of 2 m gives 8 sections, or 9 points per border.
        var headerLeftTop = new Point3d[segments + 1];
        var headerRightTop = new Point3d[segments + 1];
        var headerLeftBot = new Point3d[segments + 1];
        var headerRightBot = new Point3d[segments + 1];

        for (int i = 0; i <= segments; i++)
        {
            // Thickness falls linearly from the start slab thickness to a 1e-4 floor at the back.
            // The floor keeps the last profile from collapsing, because AddRectangularRegion
            // rejects zero thickness.
            double t = (double)i / segments; // 0.0 at the surface edge -> 1.0 at the deep back end

            // Dynamic thickness at this depth cross-section
            double localThickness = Math.Max(1e-4, surfaceRunAtStart * (1.0 - t));

            // Calculate the inward-shifted plan coordinates
            var depthVector = inwardDir * (t * depth);
            var topLeft = new Point3d(leftStart.X, leftStart.Y, baseZ) + depthVector;
            var topRight = new Point3d(rightStart.X, rightStart.Y, baseZ) + depthVector;

            headerLeftTop[i] = topLeft;
            headerRightTop[i] = topRight;
            headerLeftBot[i] = new Point3d(topLeft.X, topLeft.Y, topLeft.Z - localThickness);
            headerRightBot[i] = new Point3d(topRight.X, topRight.Y, topRight.Z - localThickness);
        }

        var btr = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
        // The lofter reads index 0 and index segments as the end profiles, so the arrays must have
        // segments+1 entries.
        var solid = TryLoftSlab(btr, tr, targetLayer, headerLeftTop, headerRightTop, headerLeftBot, headerRightBot, segments);

        if (solid is null) return 0;

        solid.Layer = targetLayer;
        btr.AppendEntity(solid);
        tr.AddNewlyCreatedDBObject(solid, true);
        TagEntity(tr, solid.ObjectId, srcHandle);
        return 1;
    }

    // --- Lofts the slab from end profiles and border guide splines ---
    private static Solid3d? TryLoftSlab(
    BlockTableRecord btr,
    Transaction tr,
    string layer,
    Point3d[] leftTop,
    Point3d[] rightTop,
    Point3d[] leftBot,
    Point3d[] rightBot,
    int N)
    {
        // Create two rectangular 4-edge Region profiles at start and end
        var prof0 = AddRectangularRegion(btr, tr, layer,
            leftTop[0], rightTop[0], rightBot[0], leftBot[0]);
        // Either profile comes back null when its width or thickness is below TOLL or the region
        // cannot be built. The guide-spline loft then cannot run.
        var prof1 = AddRectangularRegion(btr, tr, layer,
            leftTop[N], rightTop[N], rightBot[N], leftBot[N]);

        if (prof0 is not null && prof1 is not null)
        {
            // Create 4 guide splines running along the 3D boundaries
            var guideLT = AddGuideSpline(btr, tr, leftTop);
            var guideRT = AddGuideSpline(btr, tr, rightTop);
            var guideRB = AddGuideSpline(btr, tr, rightBot);
            var guideLB = AddGuideSpline(btr, tr, leftBot);

            // The loft must complete before the finally block erases the profiles and guides it
            // was built from.
            Solid3d? solid = null;
            try
            {
                solid = new Solid3d();
                solid.CreateLoftedSolid(
                    new LoftProfile[]
                    {
                        new LoftProfile(prof0),
                        new LoftProfile(prof1)
                    },
                    new LoftProfile[]
                    {
                        new LoftProfile(guideLT),
                        new LoftProfile(guideRT),
                        new LoftProfile(guideRB),
                        new LoftProfile(guideLB)
                    },
                    null,
                    new LoftOptions());
            }
            catch
            {
                // A partly built solid is disposed so that only a finished body leaves this
                // method.
                solid?.Dispose();
                solid = null;
            }
            finally
            {
                // Database hygiene: Erase temporary helper entities from model space
                EraseDb(tr, prof0);
                // The profiles and guides are added to the space only so the loft can reference
                // them, so they are erased whether or not it succeeded.
                EraseDb(tr, prof1);
                EraseDb(tr, guideLT);
                EraseDb(tr, guideRT);
                EraseDb(tr, guideRB);
                EraseDb(tr, guideLB);
            }

            if (solid is not null) return solid;
        }
        else
        {
            // Cleanup failed partial profiles
            if (prof0 is not null) EraseDb(tr, prof0);
            if (prof1 is not null) EraseDb(tr, prof1);
        }

        // Fallback: loft segment by segment
        return StripFallback(btr, tr, layer, leftTop, rightTop, leftBot, rightBot, N);
    }

    // --- PER-STRIP FALLBACK: lofts each segment and unites them ---
    private static Solid3d? StripFallback(
        BlockTableRecord btr,
        Transaction tr,
        string layer,
        Point3d[] leftTop, Point3d[] rightTop,
        Point3d[] leftBot, Point3d[] rightBot,
        int N)
    {
        // The first segment that lofts becomes the body, and later ones are united into it.
        Solid3d? combinedSolid = null;

        // Loop through each sub-segment individually
        for (int i = 0; i < N; i++)
        {
            // Create a 4-edge planar region at each end of this sub-segment
            var segProfA = AddRectangularRegion(btr, tr, layer,
                leftTop[i], rightTop[i], rightBot[i], leftBot[i]);

            var segProfB = AddRectangularRegion(btr, tr, layer,
                leftTop[i + 1], rightTop[i + 1], rightBot[i + 1], leftBot[i + 1]);

            // A degenerate section skips only this strip and leaves a gap, but the remaining
            // strips are still lofted.
            if (segProfA is null || segProfB is null)
            {
                if (segProfA is not null) EraseDb(tr, segProfA);
                if (segProfB is not null) EraseDb(tr, segProfB);
                continue;
            }

            Solid3d? segSolid = null;
            try
            {
                // Loft this segment into a closed solid box
                segSolid = new Solid3d();
                segSolid.CreateLoftedSolid(
                    new LoftProfile[] { new LoftProfile(segProfA), new LoftProfile(segProfB) },
                    Array.Empty<LoftProfile>(),
                    null,
                    new LoftOptions());
            }
            catch
            {
                segSolid?.Dispose();
                segSolid = null;
            }
            finally
            {
                // The section regions are temporary and are erased whether or not the segment loft
                // succeeded.
                EraseDb(tr, segProfA);
                EraseDb(tr, segProfB);
            }

            // A strip that fails to loft is dropped, so the result can have fewer segments than N,
            // or be null if none lofted.
            if (segSolid is null) continue;

            // Unite this segment into the accumulating single body
            if (combinedSolid is null)
            {
                combinedSolid = segSolid;
            }
            else
            {
                try
                {
                    // If the union throws, this segment is lost, but the accumulated body is kept.
                    combinedSolid.BooleanOperation(BooleanOperationType.BoolUnite, segSolid);
                }
                catch
                {
                    // Kernel guard
                }
                finally
                {
                    // After a union the segment is no longer needed. It is never added to the
                    // database, so it is only disposed.
                    segSolid.Dispose();
                }
            }
        }

        return combinedSolid;
    }

    private static Region? AddRectangularRegion(
    BlockTableRecord btr, Transaction tr, string layer,
    Point3d lt, Point3d rt, Point3d rb, Point3d lb)
    {
        // A zero-width or zero-thickness section cannot form a planar region, so null is returned
        // for the caller to skip.
        if (lt.DistanceTo(rt) < TOLL || rt.DistanceTo(rb) < TOLL) return null;

        // Build a 4-sided closed 3D wireframe profile
        using var edge1 = new Line(lt, rt);
        using var edge2 = new Line(rt, rb);
        using var edge3 = new Line(rb, lb);
        using var edge4 = new Line(lb, lt);

        var collection = new DBObjectCollection { edge1, edge2, edge3, edge4 };

        // CreateFromCurves stitches these co-planar 3D lines into a closed Region
        DBObjectCollection regionCollection;
        try
        {
            regionCollection = Region.CreateFromCurves(collection);
        }
        catch
        {
            return null;
        }

        if (regionCollection is null || regionCollection.Count == 0) return null;

        // Extract the first valid Region from the returned collection
        Region? topRegion = null;
        // Only the first region is kept and appended. Any extra regions are disposed so they do
        // not leak.
        for (int i = 0; i < regionCollection.Count; i++)
        {
            if (regionCollection[i] is Region r)
            {
                if (topRegion is null) topRegion = r;
                else r.Dispose();
            }
        }

        if (topRegion is null) return null;

        topRegion.Layer = layer;
        btr.AppendEntity(topRegion);
        tr.AddNewlyCreatedDBObject(topRegion, true);
        return topRegion;
    }


    private static Spline AddGuideSpline(
    BlockTableRecord btr, Transaction tr, Point3d[] pts)
    {
        var controlPoints = new Point3dCollection();

        // With only two points, a midpoint is inserted so the spline has three control points.
        if (pts.Length < 3)
        {
            // Fallback: Create a simple 3-point midway control polyline
            controlPoints.Add(pts[0]);
            controlPoints.Add(new Point3d((pts[0].X + pts[pts.Length - 1].X) * 0.5, (pts[0].Y + pts[pts.Length - 1].Y) * 0.5, (pts[0].Z + pts[pts.Length - 1].Z) * 0.5));
            controlPoints.Add(pts[pts.Length - 1]);
        }
        else
        {
            foreach (var p in pts)
                controlPoints.Add(p);
        }

        // Cubic spline (degree 3) requires at least 4 control points.
        // Use the largest valid degree given the available point count.
        int splineDegree = Math.Min(3, controlPoints.Count - 1);

        var spl = new Spline(controlPoints, splineDegree, 0.0);
        btr.AppendEntity(spl);
        tr.AddNewlyCreatedDBObject(spl, true);

        return spl;
    }

    // --- 2D PLAN SAMPLING HELPERS ---
    private static void SampleBorders2D(Autodesk.AutoCAD.DatabaseServices.Curve sourceCurve,
        Autodesk.AutoCAD.DatabaseServices.Curve rightCurveBoth,
        RampModel model, int N,
        List<Point2d> leftPts, List<Point2d> rightPts)
    {
        double len = GetCurveLength(sourceCurve);
        if (len < TOLL) return;

        // In Both mode, each border is walked by the same fraction of its own length. A 20 m left
        // border and a 22 m right border therefore pair points at 10 m and 11 m.
        if (model.Side == RampSide.Both)
        {
            // Follow each border polyline curve independently
            double rightLen = GetCurveLength(rightCurveBoth);
            for (int i = 0; i <= N; i++)
            {
                double t = (double)i / N;
                Point3d lp = SafeGetPointAtDist(sourceCurve, t * len);
                Point3d rp = SafeGetPointAtDist(rightCurveBoth, t * rightLen);
                leftPts.Add(new Point2d(lp.X, lp.Y));
                rightPts.Add(new Point2d(rp.X, rp.Y));
            }
        }
        else
        {
            // Use horizontal plan geometry ONLY (ignore curve Z) so that height
            // is determined solely by BaseZ + TotalRise, not the curve's Z values.
            for (int i = 0; i <= N; i++)
            {
                double d = (double)i / N * len;

                // Horizontal position along centreline and its normal
                Point3d center = SafeGetPointAtDist(sourceCurve, d);
                Vector3d tangent = GetHorizontalTangentAt(sourceCurve, d);

                // In AutoCAD, left is +90° and right is -90° relative to the direction
                var normalLeft = new Vector3d(-tangent.Y, tangent.X, 0.0);
                var normalRight = new Vector3d(tangent.Y, -tangent.X, 0.0);

                // The left and right widths are applied separately, so the centreline may sit off
                // the middle of the ramp.
                var lp = center + model.WidthLeft * normalLeft;
                var rp = center + model.WidthRight * normalRight;

                leftPts.Add(new Point2d(lp.X, lp.Y));
                rightPts.Add(new Point2d(rp.X, rp.Y));
            }
        }
    }

    // --- 3D LOFT BORDER POINTS (Sample on horizontal plan, elevation applied separately) ---
    private static void SampleBorderPoints3D(
        Autodesk.AutoCAD.DatabaseServices.Curve sourceCurve,
        Autodesk.AutoCAD.DatabaseServices.Curve rightCurveBoth,
        RampModel model, int N,
        out Point3d[] leftTop, out Point3d[] rightTop,
        out Point3d[] leftBot, out Point3d[] rightBot)
    {
        leftTop = rightTop = leftBot = rightBot = null!;

        // Sample the horizontal footprint using 2D plan wrapper
        var leftPts2D = new List<Point2d>(N + 1);
        var rightPts2D = new List<Point2d>(N + 1);
        SampleBorders2D(sourceCurve, rightCurveBoth, model, N, leftPts2D, rightPts2D);

        // This guards the indexed loop below, which assumes exactly N+1 plan points.
        if (leftPts2D.Count != N + 1) return;

        leftTop = new Point3d[N + 1];
        rightTop = new Point3d[N + 1];
        leftBot = new Point3d[N + 1];
        rightBot = new Point3d[N + 1];

        for (int i = 0; i <= N; i++)
        {
            double t = (double)i / N;
            // Elevation and thickness are linear in the sample fraction t. For example, with base
            // 0, rise 1.5 and N = 40, sample 20 sits at z = 0.75.
            double z = model.BaseZAbsolute + t * model.TotalRise;
            double thickness = model.SlabThicknessStart + t * (model.SlabThicknessEnd - model.SlabThicknessStart);
            // The floor keeps each bottom point strictly below its top point, so no loft section
            // is flat.
            thickness = Math.Max(1e-4, thickness);

            leftTop[i] = new Point3d(leftPts2D[i].X, leftPts2D[i].Y, z);
            rightTop[i] = new Point3d(rightPts2D[i].X, rightPts2D[i].Y, z);
            leftBot[i] = new Point3d(leftPts2D[i].X, leftPts2D[i].Y, z - thickness);
            rightBot[i] = new Point3d(rightPts2D[i].X, rightPts2D[i].Y, z - thickness);
        }
    }

    // --- 2D PLAN DECORATIVE ELEMENTS ---
    private static int GenerateLevelLines2D(BlockTableRecord btr, Transaction tr,
        RampModel model, IList<Point2d> leftPts, IList<Point2d> rightPts,
        string layer, string srcHandle)
    {
        // With no interval or no rise there are no intermediate levels, and the division by
        // TotalRise below would fail.
        if (model.LevelInterval <= TOLL || model.TotalRise <= TOLL) return 0;

        int count = 0;
        int N = leftPts.Count - 1;

        // Iterate level intervals from start to finish
        for (double currentZ = model.BaseZAbsolute + model.LevelInterval;
             currentZ < model.TopZAbsolute - TOLL;
             currentZ += model.LevelInterval)
        {
            // Locate the corresponding horizontal side coordinate along the slope profile
            double fraction = (currentZ - model.BaseZAbsolute) / model.TotalRise;
            double exactSampleIndex = fraction * N;

            // Clamping to N-1 keeps lowIndex+1 in range even when the fraction rounds to the last
            // sample.
            int lowIndex = Math.Clamp((int)exactSampleIndex, 0, N - 1);
            double localLerp = exactSampleIndex - lowIndex;

            var l1 = Lerp(leftPts[lowIndex], leftPts[lowIndex + 1], localLerp);
            var r1 = Lerp(rightPts[lowIndex], rightPts[lowIndex + 1], localLerp);

            // Plan entities are flattened to z = 0 regardless of ramp elevation.
            var levelLine = new Line(new Point3d(l1.X, l1.Y, 0), new Point3d(r1.X, r1.Y, 0))
            {
                Layer = layer
            };
            AppendTagged(btr, tr, levelLine, srcHandle);
            count++;
        }

        return count;
    }

    private static int GenerateArrow2D(BlockTableRecord btr, Transaction tr,
        Autodesk.AutoCAD.DatabaseServices.Curve sourceCurve,
        IList<Point2d> leftPts, IList<Point2d> rightPts,
        RampModel model, string layer, string srcHandle, double unitFactor)
    {
        int mid = (leftPts.Count - 1) / 2;
        var left = leftPts[mid];
        var right = rightPts[mid];
        var center = Lerp(left, right, 0.5);

        // The tangent is taken at half of the source length, while the width uses the middle
        // sample index. The two coincide because sampling is uniform along the length.
        Vector3d tangent = GetHorizontalTangentAt(sourceCurve, GetCurveLength(sourceCurve) * 0.5);
        double halfWidthPipe = Math.Sqrt(
            (right.X - left.X) * (right.X - left.X) + (right.Y - left.Y) * (right.Y - left.Y)) * 0.5;

        // The arrow is capped at 2 drawing units (scaled by unitFactor) and at half the ramp
        // width. For example, a 3 m wide ramp in metres gives an arrow length of 1.5.
        double arrowLen = Math.Min(halfWidthPipe, 2.0 * unitFactor);
        if (arrowLen < 1e-4) return 0;

        double dirX = tangent.X;
        double dirY = tangent.Y;

        // A 35/65 split places the arrow around the centre point, with the tip leading in the run
        // direction.
        var tailCenter = new Point2d(center.X - dirX * arrowLen * 0.35, center.Y - dirY * arrowLen * 0.35);
        var tipCenter = new Point2d(center.X + dirX * arrowLen * 0.65, center.Y + dirY * arrowLen * 0.65);

        // Main pipe axis of the arrow
        var arrowShaft = new Polyline
        {
            Layer = layer
        };
        arrowShaft.AddVertexAt(0, tailCenter, 0, 0, 0);
        arrowShaft.AddVertexAt(1, tipCenter, 0, 0, 0);
        AppendTagged(btr, tr, arrowShaft, srcHandle);

        // Arrowhead wings (±30° offsets)
        double headLen = arrowLen * 0.28;
        double cos30 = Math.Cos(Math.PI / 6.0);
        double sin30 = Math.Sin(Math.PI / 6.0);
        double backX = -dirX;
        double backY = -dirY;

        // Each wing is the reversed direction rotated by ±30° and scaled to 28% of the arrow
        // length. For example, an arrow length of 2 gives wings of 0.56.
        var wing1 = new Point2d(
            tipCenter.X + (backX * cos30 - backY * sin30) * headLen,
            tipCenter.Y + (backX * sin30 + backY * cos30) * headLen);

        var wing2 = new Point2d(
            tipCenter.X + (backX * cos30 + backY * sin30) * headLen,
            tipCenter.Y + (-backX * sin30 + backY * cos30) * headLen);

        AppendTagged(btr, tr, MakeSegment2D(tipCenter, wing1, layer), srcHandle);
        AppendTagged(btr, tr, MakeSegment2D(tipCenter, wing2, layer), srcHandle);
        return 3;
    }

    private static int GenerateAnnotationText(BlockTableRecord btr, Transaction tr,
        Autodesk.AutoCAD.DatabaseServices.Curve sourceCurve,
        IList<Point2d> leftPts, IList<Point2d> rightPts,
        RampModel model, string layer, string srcHandle, double unitFactor)
    {
        int mid = (leftPts.Count - 1) / 2;
        var center = Lerp(leftPts[mid], rightPts[mid], 0.5);
        double plotWidth = Math.Sqrt(
            (rightPts[mid].X - leftPts[mid].X) * (rightPts[mid].X - leftPts[mid].X) +
            (rightPts[mid].Y - leftPts[mid].Y) * (rightPts[mid].Y - leftPts[mid].Y));

        Vector3d tangent = GetHorizontalTangentAt(sourceCurve, GetCurveLength(sourceCurve) * 0.5);

        // Push text label towards the top edge margin
        double offsetDist = plotWidth * SAMPLE_SPACING;
        var textCenter = new Point2d(
            center.X + tangent.Y * offsetDist,
            center.Y - tangent.X * offsetDist);

        double totalPlanLen = GetCurveLength(sourceCurve);
        // The slope is the rise over the plan length of the source curve. For example, a 1.5 rise
        // over 30 gives 5.0%.
        double percentSlope = totalPlanLen > TOLL ? (model.TotalRise / totalPlanLen) * 100.0 : 0.0;

        string txt = $"{model.RampName}  ↑{percentSlope:F1}%  " +
                     $"Z:{model.BaseZAbsolute:F2}→{model.TopZAbsolute:F2}";

        // Clamp text height dynamically inside sanity bounds
        double clampedHeight = Math.Clamp(plotWidth * 0.08, 0.05 * unitFactor, 0.5 * unitFactor);

        var textEnt = new DBText
        {
            TextString = txt,
            Position = new Point3d(textCenter.X, textCenter.Y, 0.0),
            Height = clampedHeight,
            Layer = layer
        };
        AppendTagged(btr, tr, textEnt, srcHandle);
        return 1;
    }

    // --- CORE AUTODESK CAD INFRASTRUCTURE UTILITIES ---
    private static double GetCurveLength(Autodesk.AutoCAD.DatabaseServices.Curve? c)
    {
        if (c is null) return 0.0;
        try
        {
            if (c is Polyline pl) return pl.Length;
            if (c is Line line) return line.Length;
            if (c is Arc arc) return arc.Length;
            // Other curve types are measured by distance between their parameter ends. Any
            // exception yields 0, which callers treat as an empty curve.
            return c.GetDistanceAtParameter(c.EndParam) - c.GetDistanceAtParameter(c.StartParam);
        }
        catch { return 0.0; }
    }

    private static Point3d SafeGetPointAtDist(Autodesk.AutoCAD.DatabaseServices.Curve c, double dist)
    {
        // The distance is clamped to the curve length so that rounding in t*len cannot overshoot
        // the end. On failure the start point stands in.
        try { return c.GetPointAtDist(Math.Clamp(dist, 0.0, GetCurveLength(c))); }
        catch { return c.StartPoint; }
    }

    private static Vector3d GetHorizontalTangentAt(Autodesk.AutoCAD.DatabaseServices.Curve curve, double dist)
    {
        try
        {
            double totalLength = GetCurveLength(curve);
            if (totalLength < TOLL) return Vector3d.XAxis;

            // Keep the sampling distance slightly away from the curve ends
            double safeDist = Math.Clamp(dist, totalLength * 0.001, totalLength * 0.999);
            Point3d p = curve.GetPointAtDist(safeDist);
            Vector3d deriv = curve.GetFirstDerivative(p);

            // Project onto the XY horizontal plane (discard any curve Z roll)
            var horiz = new Vector3d(deriv.X, deriv.Y, 0.0);
            // A vertical derivative has no plan direction, so a short chord spanning ±0.2% of the
            // length is used instead.
            if (horiz.LengthSqrd < 1e-12)
            {
                // Extreme steep angle fallback
                double d0 = Math.Max(0.0, safeDist - totalLength * 0.002);
                double d1 = Math.Min(totalLength, safeDist + totalLength * 0.002);
                Point3d ps = curve.GetPointAtDist(d0);
                Point3d pe = curve.GetPointAtDist(d1);
                horiz = new Vector3d(pe.X - ps.X, pe.Y - ps.Y, 0.0);
            }

            // +X is the final fallback, so callers always receive a unit horizontal vector.
            return horiz.LengthSqrd > 1e-12 ? horiz.GetNormal() : Vector3d.XAxis;
        }
        catch { return Vector3d.XAxis; }
    }

    /// <summary>
    /// One sample per 0.25 of length, clamped to 8..64. For example, 10 gives 40, 1 gives 8, and 30
    /// gives 64.
    /// </summary>
    private static int ComputeSampleCount(double len) =>
        Math.Clamp((int)Math.Ceiling(len / SAMPLE_SPACING), MIN_SAMPLES, MAX_SAMPLES);

    private static Polyline BuildPolyline2D(IList<Point2d> pts, string layer)
    {
        var pl = new Polyline { Layer = layer };
        for (int i = 0; i < pts.Count; i++)
            pl.AddVertexAt(i, pts[i], 0.0, 0.0, 0.0);
        return pl;
    }

    private static Line MakeSegment2D(Point2d a, Point2d b, string layer) =>
        new Line(new Point3d(a.X, a.Y, 0), new Point3d(b.X, b.Y, 0)) { Layer = layer };

    private static void AppendTagged(BlockTableRecord btr, Transaction tr, Entity ent, string srcHandle)
    {
        btr.AppendEntity(ent);
        tr.AddNewlyCreatedDBObject(ent, true);
        TagEntity(tr, ent.ObjectId, srcHandle);
    }

    private static void TagEntity(Transaction tr, ObjectId id, string srcHandle)
    {
        // Each generated entity stores the source handle under RAMP_SRC, which links it back to
        // the line it was drawn from; it sits at the root of the extension dictionary, where the
        // purge (RampRepository), BIM_EXPLODE and RAMP_WALL read it.
        using var rb = new ResultBuffer(new TypedValue((int)DxfCode.Text, srcHandle));
        var ent = (Entity)tr.GetObject(id, OpenMode.ForWrite);
        if (ent.ExtensionDictionary.IsNull) ent.CreateExtensionDictionary();
        var root = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForWrite);
        var xr = new Xrecord { Data = rb };
        root.SetAt("RAMP_SRC", xr);
        tr.AddNewlyCreatedDBObject(xr, true);
    }

    private static void EraseDb(Transaction tr, DBObject obj)
    {
        if (obj is null || obj.IsErased) return;
        try
        {
            // The object may be open for read, so it is upgraded before being erased, unless it
            // is already open for write. Failures are ignored so cleanup never aborts generation.
            if (!obj.IsWriteEnabled) obj.UpgradeOpen();
            obj.Erase();
        }
        catch { }
    }

    private static Point2d Lerp(Point2d a, Point2d b, double t) =>
        new Point2d(a.X + t * (b.X - a.X), a.Y + t * (b.Y - a.Y));
}
