using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace PolylineClipper;

/// <summary>
/// Clips a single AutoCAD entity against a boundary defined by a list of 2D points (WCS).
///
/// Supported entity types:  LINE, LWPOLYLINE (with/without bulge), ARC, CIRCLE,
///   ELLIPSE, SPLINE (result approximated by polylines), TEXT and MTEXT (by insertion point),
///   INSERT (blocks, recursive). Other entities are left unchanged.
///
/// Block handling (INSERT):
///   - The boundary is transformed into block-local space (inverse of insert transform).
///   - All sub-entities are clipped there.
///   - If anything was clipped, a new anonymous block definition is created and the
///     INSERT is redirected to it with the original transform.
///   - The original block definition is never modified (safe if shared by other inserts).
/// </summary>
sealed class EntityClipper
{
    private const double Eps = 1e-9;

    private readonly Point2d[] _poly;
    private readonly Point2d[] _edgeA;
    private readonly Point2d[] _edgeB;
    private readonly bool _keepInside;

    private readonly Transaction _tr;
    private readonly BlockTableRecord _btr;
    private readonly Database _db;

    // AABB of the boundary
    private readonly double _bbMinX, _bbMinY, _bbMaxX, _bbMaxY;

    private enum Relation { OutsideBoundary, InsideBoundary, Overlapping, Unknown }

    // ── Convexity ────────────────────────────────────────────────────────────
    /// <summary>orientation: +1 = CCW, -1 = CW, 0 = not convex</summary>
    private readonly int _orientation;

    /// <summary>
    /// Inward normals of each edge (not normalised).
    /// For CCW boundary: inward = rotate edge direction 90° left → (-dy, dx).
    /// For CW  boundary: inward = rotate edge direction 90° right → ( dy, -dx).
    /// </summary>
    private readonly double[] _inwardNx;
    private readonly double[] _inwardNy;

    private bool IsConvex => _orientation != 0;

    /// <summary>
    /// Returns true when the boundary polygon is convex (so the fast half-plane
    /// clipping paths are used).
    /// </summary>
    public bool IsConvexBoundary => IsConvex;

    public EntityClipper(IList<Point2d> boundary, bool keepInside,
        Transaction tr, BlockTableRecord btr, Database db)
    {
        // An array argument is used as is; any other list is copied, so later changes to the
        // caller's list do not reach the clipper.
        _poly       = boundary as Point2d[] ?? boundary.ToArray();
        _keepInside = keepInside;
        _tr         = tr;
        _btr        = btr;
        _db         = db;

        int n = _poly.Length;
        _edgeA = new Point2d[n];
        _edgeB = new Point2d[n];
        // Starting from the extreme double values means an empty boundary leaves the box inverted
        // (min above max), so every extents test reports outside.
        double minX = double.MaxValue, minY = double.MaxValue;
        double maxX = double.MinValue, maxY = double.MinValue;
        for (int i = 0; i < n; i++)
        {
            _edgeA[i] = _poly[i];
            // Edge i closes the ring: for n = 4 the last edge runs from vertex 3 back to vertex 0.
            _edgeB[i] = _poly[(i + 1) % n];
            if (_poly[i].X < minX) minX = _poly[i].X;
            if (_poly[i].Y < minY) minY = _poly[i].Y;
            if (_poly[i].X > maxX) maxX = _poly[i].X;
            if (_poly[i].Y > maxY) maxY = _poly[i].Y;
        }
        _bbMinX = minX; _bbMinY = minY; _bbMaxX = maxX; _bbMaxY = maxY;

        // Check convexity (cross-product sign across all consecutive vertex triples)
        _orientation = ComputeConvexOrientation(_poly);
        if (_orientation != 0)
        {
            // The normal arrays are only allocated for a convex boundary; every reader checks
            // IsConvex first.
            _inwardNx = new double[n];
            _inwardNy = new double[n];
            double sgn = _orientation;
            for (int i = 0; i < n; i++)
            {
                // Edge direction of edge i runs from _edgeA[i] to _edgeB[i]; its length scales the
                // normal, so half-plane distances are in area units and only their sign is used.
                double dx = _edgeB[i].X - _edgeA[i].X;
                double dy = _edgeB[i].Y - _edgeA[i].Y;
                // CCW: left normal = (-dy, dx); CW: right normal = (dy, -dx)
                _inwardNx[i] = -sgn * dy;
                _inwardNy[i] =  sgn * dx;
            }
        }
    }

    // ─── Convexity check ────────────────────────────────────────────────────

    /// <summary>
    /// Returns +1 (CCW convex), -1 (CW convex), or 0 (not convex / degenerate).
    /// </summary>
    private static int ComputeConvexOrientation(Point2d[] poly)
    {
        int n = poly.Length;
        if (n < 3) return 0;
        int sign = 0;
        for (int i = 0; i < n; i++)
        {
            Point2d a = poly[i];
            Point2d b = poly[(i + 1) % n];
            Point2d c = poly[(i + 2) % n];
            double cross = (b.X - a.X) * (c.Y - b.Y) - (b.Y - a.Y) * (c.X - b.X);
            int s = cross > Eps ? 1 : cross < -Eps ? -1 : 0;
            // Collinear vertices are skipped so a boundary with extra points on a straight edge
            // still counts as convex; if every triple is collinear the result stays 0.
            if (s == 0) continue; // collinear vertex — skip
            if (sign == 0) sign = s;
            else if (sign != s) return 0; // mixed sign → not convex
        }
        // A polygon with fewer than three vertices, or with all vertices on one line, returns 0
        // and falls back to the general clipping path.
        return sign; // +1 or -1 (or 0 if all collinear)
    }

    // ─── Public entry point ──────────────────────────────────────────────────
    /// <summary>
    /// Tries to clip entity <paramref name="id"/> in place.
    /// Returns Unchanged | Clipped | Erased | Skipped.
    /// </summary>
    public ClipResult Process(ObjectId id)
    {
        // Null or erased ids are reported as Unchanged rather than Skipped, so they do not count
        // as failures.
        if (id.IsNull || id.IsErased) return ClipResult.Unchanged;

        Entity? ent;
        try { ent = _tr.GetObject(id, OpenMode.ForRead) as Entity; }
        catch { return ClipResult.Skipped; }
        if (ent == null) return ClipResult.Unchanged;

        // Compute WCS result (new unbound entities)
        List<Entity>? result;
        try
        {
            // Block references are sent straight to block handling without the extents pre-check,
            // because an insert's contents must be inspected entity by entity.
            result = ent is BlockReference br
                ? ClipBlockRef(br)
                : ClipWCSEntity(ent);
        }
        catch { return ClipResult.Skipped; }

        // No database write has happened before this point, so a failure above never leaves a
        // half-clipped entity.
        return ApplyDBResult(id, result);
    }

    // ─── DB mutation ─────────────────────────────────────────────────────────

    /// <summary>
    /// Erases entity <paramref name="id"/> and appends the replacement <paramref name="result"/>.
    /// </summary>
    private ClipResult ApplyDBResult(ObjectId id, List<Entity>? result)
    {
        // Null means the entity is kept as it is; nothing is erased.
        if (result == null) return ClipResult.Unchanged;

        // Erase original
        var orig = (_tr.GetObject(id, OpenMode.ForWrite) as Entity);
        // The attributes of a clipped insert are copied before it is erased, for its replacement.
        var atts = (orig as BlockReference)?.AttributeCollection.Cast<ObjectId>()
            .Select(a => (AttributeReference)_tr.GetObject(a, OpenMode.ForRead).Clone()).ToList();
        // The original is erased before replacements are added; an empty result leaves it erased
        // and returns Erased.
        orig?.Erase(true);

        if (result.Count == 0) return ClipResult.Erased;

        foreach (var e in result)
            AddToSpace(e);
        if (atts != null && result.Count == 1 && result[0] is BlockReference nbr)
            foreach (var ar in atts)
            {
                nbr.AttributeCollection.AppendAttribute(ar);
                _tr.AddNewlyCreatedDBObject(ar, true);
            }

        return ClipResult.Clipped;
    }

    // ─── Core per-entity clipping (WCS space, returns new unbound entities) ──

    /// <summary>
    /// Returns: null if unchanged, empty list if erased, non-empty list of new entities if clipped.
    /// Operates only in WCS — no DB writes happen here.
    /// </summary>
    private List<Entity>? ClipWCSEntity(Entity ent)
    {
        // Quick reject/accept via AABB vs boundary
        switch (BoundaryRelation(ent))
        {
            // An entity wholly outside the boundary box is dropped when keeping inside and kept
            // whole when keeping outside.
            case Relation.OutsideBoundary:
                return _keepInside ? EmptyList() : null;
            // InsideBoundary is only reported for a convex boundary, so a concave boundary always
            // goes to the per-type clipping.
            case Relation.InsideBoundary:
                return _keepInside ? null : EmptyList();
        }

        return ent switch
        {
            Autodesk.AutoCAD.DatabaseServices.Line     l  => ClipLineWCS(l),
            Autodesk.AutoCAD.DatabaseServices.Polyline p  => ClipPolylineWCS(p),
            Autodesk.AutoCAD.DatabaseServices.Arc      a  => ClipArcWCS(a),
            Autodesk.AutoCAD.DatabaseServices.Circle   c  => ClipCircleWCS(c),
            Autodesk.AutoCAD.DatabaseServices.Ellipse  e  => ClipEllipseWCS(e),
            Autodesk.AutoCAD.DatabaseServices.Spline   s  => ClipSplineWCS(s),
            Autodesk.AutoCAD.DatabaseServices.DBText   t   => ClipPointWCS(t.Position),
            Autodesk.AutoCAD.DatabaseServices.MText    m  => ClipPointWCS(m.Location),
            Autodesk.AutoCAD.DatabaseServices.BlockReference b => ClipBlockRef(b),
            _ => null  // unsupported/complex: leave as-is
        };
    }

    // ─── Quick AABB pre-check ────────────────────────────────────────────────

    private Relation BoundaryRelation(Entity ent)
    {
        Extents3d ex;
        // Entities whose extents cannot be computed are treated as overlapping and clipped in
        // full.
        try { ex = ent.GeometricExtents; }
        catch { return Relation.Unknown; }

        // The tolerance widens the box, so an entity touching the boundary box edge is never
        // rejected early.
        if (ex.MaxPoint.X < _bbMinX - Eps) return Relation.OutsideBoundary;
        if (ex.MinPoint.X > _bbMaxX + Eps) return Relation.OutsideBoundary;
        if (ex.MaxPoint.Y < _bbMinY - Eps) return Relation.OutsideBoundary;
        if (ex.MinPoint.Y > _bbMaxY + Eps) return Relation.OutsideBoundary;

        // Fast convex inside check (uses precomputed inward normals — no full PIP needed)
        if (IsConvex && IsAABBInsideConvex(ex)) return Relation.InsideBoundary;

        return Relation.Overlapping;
    }

    /// <summary>
    /// Returns true if all four AABB corners of <paramref name="ex"/> are
    /// inside the convex polygon, using the precomputed inward-normal half-planes.
    /// This is O(|P|).
    /// </summary>
    private bool IsAABBInsideConvex(Extents3d ex)
    {
        return IsInsideConvex(ex.MinPoint.X, ex.MinPoint.Y) &&
               IsInsideConvex(ex.MaxPoint.X, ex.MinPoint.Y) &&
               IsInsideConvex(ex.MinPoint.X, ex.MaxPoint.Y) &&
               IsInsideConvex(ex.MaxPoint.X, ex.MaxPoint.Y);
    }

    private bool IsInsideConvex(double x, double y)
    {
        int n = _poly.Length;
        for (int i = 0; i < n; i++)
        {
            double d = (x - _edgeA[i].X) * _inwardNx[i] + (y - _edgeA[i].Y) * _inwardNy[i];
            // A point on an edge, or up to Eps past it, still counts as inside.
            if (d < -Eps) return false;
        }
        return true;
    }

    // ─── LINE ────────────────────────────────────────────────────────────────

    private List<Entity>? ClipLineWCS(Line line)
    {
        var segs = ClipSegment(line.StartPoint, line.EndPoint);
        if (segs.Count == 0) return EmptyList();
        // A single piece equal to the whole line means nothing was cut, so null keeps the original
        // instead of replacing it with a copy.
        if (segs.Count == 1 && segs[0].P0.IsEqualTo(line.StartPoint) && segs[0].P1.IsEqualTo(line.EndPoint)) return null;

        var result = new List<Entity>(segs.Count);
        foreach (var s in segs)
        {
            var l = new Line(s.P0, s.P1);
            CopyProps(line, l);
            result.Add(l);
        }
        return result;
    }

    // ─── POLYLINE ────────────────────────────────────────────────────────────

    private List<Entity>? ClipPolylineWCS(Autodesk.AutoCAD.DatabaseServices.Polyline pl)
    {
        int n = pl.NumberOfVertices;
        // An open polyline with n vertices has n − 1 segments; a closed one adds the segment from
        // the last vertex back to the first.
        int segCount = pl.Closed ? n : n - 1;
        bool cut = false;

        var outputPolylines = new List<List<Point3d>>();
        List<Point3d>? cur = null;

        for (int i = 0; i < segCount; i++)
        {
            int j = (i + 1) % n;
            Point2d p0 = pl.GetPoint2dAt(i);
            Point2d p1 = pl.GetPoint2dAt(j);
            double bulge = pl.GetBulgeAt(i);

            IEnumerable<(Point3d, Point3d)> sub;
            // Straight segments keep their 3D endpoints; bulged segments are split into chords in
            // 2D, so the output is always straight-segment polylines.
            if (Math.Abs(bulge) < Eps)
            {
                sub = new[] { (pl.GetPoint3dAt(i), pl.GetPoint3dAt(j)) };
            }
            else
            {
                sub = BoundaryHelper.TessellateArcSegment(p0, p1, bulge, AdaptiveArcSteps(p0, p1, bulge));
            }

            foreach (var (sp, ep) in sub)
            {
                var segs = ClipSegment(sp, ep);
                if (segs.Count != 1 || !segs[0].P0.IsEqualTo(sp) || !segs[0].P1.IsEqualTo(ep))
                    cut |= sp.DistanceTo(ep) >= Eps;
                foreach (var s in segs)
                {
                    // A piece that starts where the previous piece ended continues the current
                    // output polyline; any gap starts a new one, so one input can give several
                    // polylines.
                    if (cur == null || !cur[cur.Count - 1].IsEqualTo(s.P0))
                    {
                        cur = new List<Point3d> { s.P0 };
                        outputPolylines.Add(cur);
                    }
                    cur.Add(s.P1);
                }
            }
        }

        if (outputPolylines.Count == 0) return EmptyList();
        if (!cut) return null;

        var result = new List<Entity>(outputPolylines.Count);
        foreach (var pts in outputPolylines)
        {
            // Polylines with a single vertex are skipped because AutoCAD needs at least two
            // vertices for a segment.
            if (pts.Count < 2) continue;
            var pl2 = new Autodesk.AutoCAD.DatabaseServices.Polyline(pts.Count);
            pl2.Elevation = pl.Elevation;
            for (int k = 0; k < pts.Count; k++)
                pl2.AddVertexAt(k, new Point2d(pts[k].X, pts[k].Y), 0, 0, 0);
            CopyProps(pl, pl2);
            result.Add(pl2);
        }
        return result.Count > 0 ? result : EmptyList();
    }

    /// <summary>Adaptive tessellation step count for a polyline arc segment.</summary>
    private static int AdaptiveArcSteps(Point2d a, Point2d b, double bulge)
    {
        double chord = a.GetDistanceTo(b);
        // A zero-length chord still gets the minimum of 4 steps.
        if (chord < Eps) return 4;
        // More steps for larger sweep angles
        double sweepAngle = 4.0 * Math.Atan(Math.Abs(bulge));   // bulge → arc angle
        // Each step covers at most 10°; e.g. a bulge of 1 is a 180° sweep, giving 18 steps, and
        // the result is held between 4 and 32.
        return Math.Clamp((int)Math.Ceiling(sweepAngle / (Math.PI / 18.0)), 4, 32); // ~10° per step
    }

    // ─── ARC ─────────────────────────────────────────────────────────────────

    private List<Entity>? ClipArcWCS(Autodesk.AutoCAD.DatabaseServices.Arc arc)
    {
        var center = new Point2d(arc.Center.X, arc.Center.Y);
        double r   = arc.Radius;
        double sa  = arc.StartAngle;
        // The sweep is measured counter-clockwise from the start angle, so crossing angles are
        // stored as offsets in the range [0, sweep].
        double sweep = NormAngle(arc.EndAngle - sa); // CCW sweep, [0, 2π)

        // t-values: 0 = start, sweep = end; plus boundary crossings
        var ts = new List<double> { 0.0, sweep };

        int n = _poly.Length;
        for (int i = 0; i < n; i++)
        {
            var a = _edgeA[i]; var b = _edgeB[i];
            foreach (double u in Geometry.CircleSegmentIntersection(center, r, a, b))
            {
                var pt = Lerp2d(a, b, u);
                double ang = NormAngle(Math.Atan2(pt.Y - center.Y, pt.X - center.X) - sa);
                // Crossings at or within Eps of the arc ends are ignored, since 0 and sweep are
                // already in the list.
                if (ang > Eps && ang < sweep - Eps) ts.Add(ang);
            }
        }

        ts.Sort();
        // Two edges meeting at a vertex on the arc give the same angle twice; removing it avoids a
        // zero-length interval.
        DedupeSorted(ts);

        var intervals = TestIntervals(ts, mid =>
        {
            double ang = sa + mid;
            return new Point2d(center.X + r * Math.Cos(ang), center.Y + r * Math.Sin(ang));
        });

        if (intervals.Count == 0) return EmptyList();
        // One interval covering the whole sweep means the arc was not cut, so it is kept
        // unchanged.
        if (intervals.Count == 1 && intervals[0].t0 < Eps && Math.Abs(intervals[0].t1 - sweep) < Eps) return null;

        var result = new List<Entity>(intervals.Count);
        foreach (var (t0, t1) in intervals)
        {
            // New arcs take the original centre and normal; the start angle plus the offsets gives
            // absolute angles again.
            var a = new Autodesk.AutoCAD.DatabaseServices.Arc(arc.Center, arc.Normal,
                r, sa + t0, sa + t1);
            CopyProps(arc, a);
            result.Add(a);
        }
        return result;
    }

    // ─── CIRCLE ──────────────────────────────────────────────────────────────

    private List<Entity>? ClipCircleWCS(Circle circle)
    {
        var center = new Point2d(circle.Center.X, circle.Center.Y);
        double r   = circle.Radius;

        // Find all boundary crossing angles
        var angles = new List<double>();
        int n = _poly.Length;
        for (int i = 0; i < n; i++)
        {
            var a = _edgeA[i]; var b = _edgeB[i];
            foreach (double u in Geometry.CircleSegmentIntersection(center, r, a, b))
            {
                var pt = Lerp2d(a, b, u);
                double ang = Math.Atan2(pt.Y - center.Y, pt.X - center.X);
                if (ang < 0) ang += 2 * Math.PI;
                angles.Add(ang);
            }
        }

        // A circle with no crossings is wholly inside or wholly outside, so testing its centre
        // decides which.
        if (angles.Count == 0)
        {
            // No crossings: whole circle is on one side
            bool inside = PointInsideAuto(center);
            if (inside != _keepInside) return EmptyList();
            return null; // unchanged
        }

        angles.Sort();
        DedupeSorted(angles);

        // Close the loop
        angles.Add(angles[0] + 2 * Math.PI);

        var intervals = TestIntervals(angles, mid =>
            new Point2d(center.X + r * Math.Cos(mid), center.Y + r * Math.Sin(mid)));

        if (intervals.Count == 0) return EmptyList();

        var result = new List<Entity>(intervals.Count);
        foreach (var (t0, t1) in intervals)
        {
            // Reducing modulo 2π brings the wrapped end back into range; an end of exactly 2π
            // would reduce to 0 and is written as 2π.
            double end = t1 % (2 * Math.PI);
            var arc = new Autodesk.AutoCAD.DatabaseServices.Arc(circle.Center, circle.Normal,
                r, t0, end < Eps ? 2 * Math.PI : end);
            CopyProps(circle, arc);
            result.Add(arc);
        }
        return result;
    }

    // ─── ELLIPSE ─────────────────────────────────────────────────────────────

    private List<Entity>? ClipEllipseWCS(Autodesk.AutoCAD.DatabaseServices.Ellipse ell)
    {
        double a    = ell.MajorAxis.Length;
        double b    = ell.RadiusRatio * a;
        // A collapsed ellipse is treated like a single point at its centre.
        if (a < Eps || b < Eps) return ClipPointWCS(ell.Center); // degenerate

        var center = new Point2d(ell.Center.X, ell.Center.Y);
        double e1x = ell.MajorAxis.X / a, e1y = ell.MajorAxis.Y / a;
        // The minor axis is taken as the major axis turned 90° counter-clockwise in the XY plane.
        double e2x = -e1y, e2y = e1x; // 90-deg rotation of major-axis unit vector

        double sp = ell.StartParam;
        double ep = ell.EndParam;
        // An end parameter equal to the start, as on a closed ellipse, gives a sweep of 0 and is
        // read as a full turn of 2π.
        double sweep = ep - sp; if (sweep < Eps) sweep += 2 * Math.PI;
        bool isFull = Math.Abs(sweep - 2 * Math.PI) < 1e-6;

        var ts = new List<double> { 0.0, sweep };
        int n = _poly.Length;
        for (int i = 0; i < n; i++)
        {
            // Transform edge endpoints into normalised ellipse-local space (rotation and scale)
            var la = ToEllipseLocal(_edgeA[i], center, e1x, e1y, e2x, e2y, a, b);
            var lb = ToEllipseLocal(_edgeB[i], center, e1x, e1y, e2x, e2y, a, b);

            // Solve in the normalised (unit circle) space
            foreach (double u in Geometry.CircleSegmentIntersection(
                Autodesk.AutoCAD.Geometry.Point2d.Origin, 1.0, la, lb))
            {
                double nx = la.X + (lb.X - la.X) * u, ny = la.Y + (lb.Y - la.Y) * u;
                // In the normalised space the polar angle of the crossing equals the ellipse
                // parameter.
                double tRaw = Math.Atan2(ny, nx);
                if (tRaw < 0) tRaw += 2 * Math.PI;
                // Adding 4π before the modulo keeps the value positive, so delta is the crossing's
                // offset from the start parameter in [0, 2π).
                double delta = (tRaw - sp + 4 * Math.PI) % (2 * Math.PI);
                if (delta > Eps && delta < sweep - Eps) ts.Add(delta);
            }
        }

        ts.Sort();
        DedupeSorted(ts);

        // Only the two end parameters remain, so there were no interior crossings.
        if (ts.Count == 2)
        {
            // No interior crossings: full ellipse is uniformly inside or outside
            var mid2d = EllipsePoint2d(center, e1x, e1y, e2x, e2y, a, b, sp);
            bool inside2 = PointInsideAuto(mid2d);
            if (inside2 != _keepInside) return EmptyList();
            return null;
        }

        var intervals = TestIntervals(ts, mid => EllipsePoint2d(center, e1x, e1y, e2x, e2y, a, b, sp + mid));
        if (intervals.Count == 0) return EmptyList();
        // For a partial ellipse, one interval covering the whole sweep means nothing was cut; a
        // full ellipse always reaches here with crossings and is rebuilt.
        if (!isFull && intervals.Count == 1 && intervals[0].t0 < Eps && Math.Abs(intervals[0].t1 - sweep) < Eps) return null;

        var result = new List<Entity>(intervals.Count);
        foreach (var (t0, t1) in intervals)
        {
            double st = Norm2Pi(sp + t0);
            double et = Norm2Pi(sp + t1);
            // For a full ellipse an interval whose ends coincide after normalising means a
            // complete turn, so the end is pushed one turn further.
            if (Math.Abs(et - st) < Eps && isFull) et = st + 2 * Math.PI;
            var e = new Autodesk.AutoCAD.DatabaseServices.Ellipse(ell.Center, ell.Normal,
                ell.MajorAxis, ell.RadiusRatio, st, et);
            CopyProps(ell, e);
            result.Add(e);
        }
        return result;
    }

    // ─── SPLINE ──────────────────────────────────────────────────────────────

    private List<Entity>? ClipSplineWCS(Autodesk.AutoCAD.DatabaseServices.Spline spline)
    {
        double t0 = spline.StartParam, t1 = spline.EndParam;
        // A spline with zero parameter range is left unchanged.
        if (Math.Abs(t1 - t0) < Eps) return null;

        // The spline is sampled at 65 evenly spaced parameters, giving 64 chords; the result is a
        // chord approximation made of polylines.
        const int K = 64;
        var pts = new Point3d[K + 1];
        for (int i = 0; i <= K; i++)
            pts[i] = spline.GetPointAtParameter(t0 + (t1 - t0) * i / (double)K);

        // Early full-reject/accept based on sampled points
        bool firstInside = PointInsideAuto(new Point2d(pts[0].X, pts[0].Y));
        bool allSame = true;
        for (int i = 1; i <= K && allSame; i++)
            if (PointInsideAuto(new Point2d(pts[i].X, pts[i].Y)) != firstInside) allSame = false;

        // When every sample is on the same side the spline is kept or dropped whole; a wiggle that
        // crosses the boundary between two samples is not detected.
        if (allSame)
        {
            if (firstInside != _keepInside) return EmptyList();
            return null;
        }

        // Build clipped polylines from chord subdivisions
        var outputPolylines = new List<List<Point3d>>();
        List<Point3d>? cur = null;

        for (int i = 0; i < K; i++)
        {
            foreach (var s in ClipSegment(pts[i], pts[i + 1]))
            {
                if (cur == null || !cur[cur.Count - 1].IsEqualTo(s.P0))
                {
                    cur = new List<Point3d> { s.P0 };
                    outputPolylines.Add(cur);
                }
                cur.Add(s.P1);
            }
        }

        if (outputPolylines.Count == 0) return EmptyList();

        var result = new List<Entity>(outputPolylines.Count);
        foreach (var ps in outputPolylines)
        {
            if (ps.Count < 2) continue;
            var pl = new Autodesk.AutoCAD.DatabaseServices.Polyline(ps.Count);
            for (int k = 0; k < ps.Count; k++)
                pl.AddVertexAt(k, new Point2d(ps[k].X, ps[k].Y), 0, 0, 0);
            // Spline pieces become polylines with the spline's layer, colour and other shared
            // properties.
            CopyProps(spline, pl);
            result.Add(pl);
        }

        return result.Count > 0 ? result : EmptyList();
    }

    // ─── TEXT / MTEXT (by position) ──────────────────────────────────────────

    private List<Entity>? ClipPointWCS(Point3d pos)
    {
        // Text is kept or dropped whole, decided only by its insertion point.
        bool inside = PointInsideAuto(new Point2d(pos.X, pos.Y));
        if (inside != _keepInside) return EmptyList();
        return null;
    }

    // ─── BLOCK REFERENCE (INSERT) ─────────────────────────────────────────────

    /// <summary>
    /// Handles an INSERT entity.
    ///
    /// Strategy:
    ///   1. Transform the boundary into block-local space via the inverse of insert.BlockTransform.
    ///   2. Clip every entity inside the block definition in that local space.
    ///      This reuses all existing entity-clipping logic without modification.
    ///   3. If nothing changed → return null.
    ///   4. If all entities erased → return empty list (INSERT erased).
    ///   5. Otherwise, create a new anonymous BlockTableRecord with the clipped content
    ///      and return a new BlockReference pointing to it with the original transform and
    ///      properties. The original block definition is never changed.
    /// </summary>
    private List<Entity>? ClipBlockRef(BlockReference src)
    {
        var transform = src.BlockTransform;
        var btrId = src.BlockTableRecord;
        // A reference to a null or erased definition is left unchanged.
        if (btrId.IsNull || btrId.IsErased) return null;

        var srcBtr = _tr.GetObject(btrId, OpenMode.ForRead) as BlockTableRecord;
        if (srcBtr == null) return null;

        // Skip layout blocks (paper space / model space defs — not user-inserted blocks)
        // and external reference blocks (they live in another drawing)
        if (srcBtr.IsLayout || srcBtr.IsFromExternalReference) return null;

        // Compute inverse transform to bring the WCS boundary into block-local space
        Matrix3d invXform;
        try
        {
            // A singular transform, such as zero scale, has no inverse, so the insert is left as
            // it is.
            if (IsSingular(transform)) return null;
            invXform = transform.Inverse();
        }
        catch { return null; }

        // Map boundary into local space
        var localPoly = new Point2d[_poly.Length];
        for (int i = 0; i < _poly.Length; i++)
        {
            // Boundary points are taken at Z = 0 and only X and Y are kept after mapping into
            // block space.
            var lp = new Point3d(_poly[i].X, _poly[i].Y, 0).TransformBy(invXform);
            localPoly[i] = new Point2d(lp.X, lp.Y);
        }

        // The inner clipper works on the block's contents in block space; it appends nothing
        // itself, since results are collected here.
        var innerClipper = new EntityClipper(localPoly, _keepInside, _tr, _btr, _db);
        var newEnts = new List<Entity>();
        bool anyChange = false;

        try
        {
            foreach (ObjectId childId in srcBtr)
            {
                if (childId.IsNull || childId.IsErased) continue;
                Entity? child;
                try { child = _tr.GetObject(childId, OpenMode.ForRead) as Entity; }
                catch { continue; }
                // Attribute definitions are left out of the new block; a top-level replacement
                // insert takes the attributes of the original one instead (see ApplyDBResult).
                if (child == null || child is AttributeDefinition) continue; // skip attdefs

                List<Entity>? res;
                try { res = innerClipper.ClipWCSEntity(child); }
                catch { continue; }

                // An unchanged child is cloned, because the new definition needs its own copy and
                // the source definition must not be touched.
                if (res == null)
                {
                    // Unchanged — clone the child for the new block def
                    newEnts.Add((Entity)child.Clone());
                }
                else if (res.Count == 0)
                {
                    // Erased — nothing to add, but note the change
                    anyChange = true;
                }
                else
                {
                    newEnts.AddRange(res);
                    anyChange = true;
                }
            }

            // When no child changed, the clones are disposed and the insert keeps its original
            // definition.
            if (!anyChange)
            {
                // Nothing was clipped inside — discard clones
                foreach (var e in newEnts) e.Dispose();
                newEnts.Clear();
                return null;
            }

            // When every child was erased, the insert itself is removed and no new block is made.
            if (newEnts.Count == 0) return EmptyList();

            // Create a new anonymous block definition for the result
            var bt = (BlockTable)_tr.GetObject(_db.BlockTableId, OpenMode.ForWrite);
            // The "*U" name asks for an anonymous block, and AutoCAD assigns the actual unique
            // name.
            var newBtr = new BlockTableRecord { Name = "*U" };
            bt.Add(newBtr);
            _tr.AddNewlyCreatedDBObject(newBtr, true);

            foreach (var e in newEnts)
            {
                newBtr.AppendEntity(e);
                _tr.AddNewlyCreatedDBObject(e, true);
            }
            newEnts.Clear(); // ownership transferred to the block def (they're now DB-resident)

            var br = new BlockReference(Point3d.Origin, newBtr.ObjectId);
            // The new insert starts at the origin with an identity transform, so applying the
            // original transform gives it the same position, rotation and scale.
            br.TransformBy(transform);
            CopyProps(src, br);
            return new List<Entity> { br };
        }
        finally
        {
            // Safety net: dispose any entity that was never handed to the DB.
            foreach (var e in newEnts)
            {
                // Only entities that never reached the database are disposed; database-resident
                // objects belong to the transaction.
                try { if (!e.IsDisposed && e.ObjectId.IsNull) e.Dispose(); } catch { }
            }
        }
    }

    // ─── Singular matrix guard ────────────────────────────────────────────────

    private static bool IsSingular(Matrix3d m)
    {
        // A matrix is singular iff its determinant is zero (within tolerance)
        var arr = m.ToArray();
        // Only the upper-left 3×3 part is used: the determinant of the linear part, since
        // translation does not affect invertibility.
        double det = arr[0] * (arr[5] * arr[10] - arr[6] * arr[9])
                   - arr[1] * (arr[4] * arr[10] - arr[6] * arr[8])
                   + arr[2] * (arr[4] * arr[9]  - arr[5] * arr[8]);
        return Math.Abs(det) < 1e-12;
    }

    // ─── Shared segment clipping ─────────────────────────────────────────────

    private List<Geometry.Seg> ClipSegment(Point3d p0, Point3d p1)
    {
        var d = p1 - p0;
        // Segments shorter than Eps give no pieces, so they drop out of the result in both modes.
        if (d.Length < Eps) return new List<Geometry.Seg>();

        // ── Cohen-Sutherland (rect AABB) early reject ──
        int code0 = Outcode(p0.X, p0.Y);
        int code1 = Outcode(p1.X, p1.Y);

        // Both endpoints in the same outside zone → entirely outside the AABB
        if ((code0 & code1) != 0)
        {
            var rv1 = new List<Geometry.Seg>();
            if (!_keepInside) rv1.Add(new Geometry.Seg(p0, p1));
            return rv1;
        }

        if (IsConvex)
            return ClipSegmentConvex(p0, p1, d);

        return ClipSegmentGeneral(p0, p1, d);
    }

    /// <summary>Cohen-Sutherland outcode using the cached AABB.</summary>
    private int Outcode(double x, double y)
    {
        int code = 0;
        // Bits: 1 = left, 2 = right, 4 = below, 8 = above the tolerance-widened box.
        if (x < _bbMinX - Eps) code |= 1;  // left
        else if (x > _bbMaxX + Eps) code |= 2;  // right
        if (y < _bbMinY - Eps) code |= 4;  // bottom
        else if (y > _bbMaxY + Eps) code |= 8;  // top
        return code;
    }

    /// <summary>
    /// Fast path for convex polygons: Cyrus-Beck parametric clipping using precomputed
    /// inward normals.  O(|P|) without any intersection computation.
    /// </summary>
    private List<Geometry.Seg> ClipSegmentConvex(Point3d p0, Point3d p1, Vector3d dir)
    {
        double dx = dir.X, dy = dir.Y;
        double t0 = 0.0, t1 = 1.0;
        bool fullyOutside = false;

        int n = _poly.Length;
        for (int i = 0; i < n; i++)
        {
            // Vector from edge start to P0 in XY
            var eA  = _edgeA[i];
            double nx = _inwardNx[i], ny = _inwardNy[i];
            // num is the signed distance of P0 from edge i along the inward normal; it is negative
            // when P0 is outside that edge.
            double num = (p0.X - eA.X) * nx + (p0.Y - eA.Y) * ny;
            double den = dx * nx + dy * ny;

            if (Math.Abs(den) < Eps)
            {
                // Edge is parallel to the segment: if P0 is outside this edge, entire seg is outside
                if (num < -Eps) { fullyOutside = true; break; }
                continue;
            }

            // t is where the line through the segment crosses edge i's line, as a fraction from P0
            // (t = 0) to P1 (t = 1).
            double t = -num / den;
            if (den > 0)  // entering the inside half-plane
            {
                if (t > t0) t0 = t;
            }
            else          // exiting the inside half-plane
            {
                if (t < t1) t1 = t;
            }

            // When the entering parameter passes the exiting one, the line misses the polygon
            // entirely.
            if (t0 > t1 + Eps) { fullyOutside = true; break; }
        }

        var rv = new List<Geometry.Seg>();
        // An empty or zero-length inside part means the whole segment is outside.
        if (fullyOutside || t0 >= t1 - Eps)
        {
            if (!_keepInside) rv.Add(new Geometry.Seg(p0, p1));
            return rv;
        }

        // The parameters are clamped to the segment itself, since t0 and t1 may lie beyond its
        // ends.
        double ct0 = Math.Max(0.0, t0), ct1 = Math.Min(1.0, t1);
        if (_keepInside)
        {
            // keep only the clipped sub-segment [ct0, ct1]
            if (ct0 < ct1 - Eps)
                rv.Add(new Geometry.Seg(p0 + dir * ct0, p0 + dir * ct1));
        }
        else
        {
            // keep everything NOT in [ct0, ct1]
            if (ct0 > Eps)
                rv.Add(new Geometry.Seg(p0, p0 + dir * ct0));
            if (ct1 < 1.0 - Eps)
                rv.Add(new Geometry.Seg(p0 + dir * ct1, p1));
        }
        return rv;
    }

    /// <summary>General concave-polygon clipping via edge intersections + midpoint PIP.</summary>
    private List<Geometry.Seg> ClipSegmentGeneral(Point3d p0, Point3d p1, Vector3d dir)
    {
        var ts = new List<double> { 0.0, 1.0 };
        var P0 = new Point2d(p0.X, p0.Y);
        var P1 = new Point2d(p1.X, p1.Y);

        int n = _poly.Length;
        for (int i = 0; i < n; i++)
        {
            double u = Geometry.SegSegT(P0, P1, _edgeA[i], _edgeB[i]);
            // Crossings at the segment ends are left out, since 0 and 1 are already in the list.
            if (!double.IsNaN(u) && u > Eps && u < 1.0 - Eps) ts.Add(u);
        }
        ts.Sort();
        DedupeSorted(ts);

        var result = new List<Geometry.Seg>();
        for (int i = 0; i < ts.Count - 1; i++)
        {
            // Between consecutive crossings the segment stays on one side, so its midpoint decides
            // the whole piece.
            double mid = (ts[i] + ts[i + 1]) / 2.0;
            var midPt = new Point2d(p0.X + dir.X * mid, p0.Y + dir.Y * mid);
            bool inside = Geometry.IsPointInside(midPt, _poly);
            if (inside == _keepInside)
                result.Add(new Geometry.Seg(p0 + dir * ts[i], p0 + dir * ts[i + 1]));
        }
        return result;
    }

    // ─── Utility: test each interval midpoint for inside/outside ─────────────

    private bool PointInsideAuto(Point2d p) =>
        IsConvex ? IsInsideConvex(p.X, p.Y) : Geometry.IsPointInside(p, _poly);

    /// <summary>
    /// For a sorted t-list, returns only the intervals whose midpoint
    /// is on the keep-side of the boundary.
    /// </summary>
    private List<(double t0, double t1)> TestIntervals(List<double> tList,
        Func<double, Point2d> midPt)
    {
        var result = new List<(double, double)>();
        for (int i = 0; i < tList.Count - 1; i++)
        {
            double mid = (tList[i] + tList[i + 1]) / 2.0;
            bool inside = PointInsideAuto(midPt(mid));
            if (inside == _keepInside)
                result.Add((tList[i], tList[i + 1]));
        }
        return result;
    }

    // ─── Utility: remove near-duplicate parameters ────────────────────────────

    private static void DedupeSorted(List<double> list)
    {
        // Tolerance rule: a value within Eps of the last kept value is dropped; e.g. [0, 0.3, 0.3
        // + 1e-12, 1] becomes [0, 0.3, 1].
        if (list.Count < 2) return;
        int w = 1;
        for (int i = 1; i < list.Count; i++)
            if (Math.Abs(list[i] - list[w - 1]) > Eps) list[w++] = list[i];
        if (w < list.Count) list.RemoveRange(w, list.Count - w);
    }

    // ─── Utility: append entity to current block ─────────────────────────────

    private void AddToSpace(Entity ent)
    {
        _btr.AppendEntity(ent);
        _tr.AddNewlyCreatedDBObject(ent, true);
    }

    // ─── Copy common entity properties ───────────────────────────────────────

    private static void CopyProps(Entity src, Entity dst)
    {
        dst.Layer        = src.Layer;
        dst.Color        = src.Color;
        dst.Linetype     = src.Linetype;
        dst.LineWeight   = src.LineWeight;
        dst.LinetypeScale = src.LinetypeScale;
        dst.PlotStyleName = src.PlotStyleName;
        dst.Transparency  = src.Transparency;
        dst.CastShadows   = src.CastShadows;
        dst.ReceiveShadows = src.ReceiveShadows;
        // Material is copied last; any failure setting it is ignored so the other properties still
        // apply.
        try { dst.Material = src.Material; } catch { }
    }

    // ─── 2D ellipse point helpers ─────────────────────────────────────────────

    /// <summary>Project a WCS-XY point into normalised (unit-circle) ellipse-local space.</summary>
    private static Point2d ToEllipseLocal(Point2d pt, Point2d center,
        double e1x, double e1y, double e2x, double e2y, double a, double b)
    {
        double wx = pt.X - center.X, wy = pt.Y - center.Y;
        return new Point2d((wx * e1x + wy * e1y) / a, (wx * e2x + wy * e2y) / b);
    }

    private static Point2d EllipsePoint2d(Point2d center,
        double e1x, double e1y, double e2x, double e2y, double a, double b, double t)
    {
        double c = Math.Cos(t), s = Math.Sin(t);
        return new Point2d(
            center.X + c * a * e1x + s * b * e2x,
            center.Y + c * a * e1y + s * b * e2y);
    }

    // ─── Utility: empty list (entity erased) ─────────────────────────────────

    private static List<Entity> EmptyList() => new(0);

    private static double NormAngle(double a)
    {
        // The C# remainder keeps the sign of the input, so negative angles need the extra 2π.
        a %= 2 * Math.PI;
        return a < 0 ? a + 2 * Math.PI : a;
    }
    private static double Norm2Pi(double a) => NormAngle(a);

    private static Point2d Lerp2d(Point2d a, Point2d b, double t) =>
        new Point2d(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t);
}
