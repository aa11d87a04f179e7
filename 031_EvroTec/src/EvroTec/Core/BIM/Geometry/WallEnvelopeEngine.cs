/*
 * Builds a closed outer boundary around a set of wall footprint polylines and can push it outward
 * by a fixed distance. Build first tries an exact path. Each footprint, minus its paired hole,
 * becomes a Region; the regions are united, exploded into curves, and the curves are chained into
 * closed loops. The single top-level loop becomes the ring only if at least one hole loop shows
 * that the walls enclose an area. When that path gives up, a convex hull of the sampled footprint
 * vertices is used instead, and the result records why. The ring is cleaned, made
 * counter-clockwise and offset with GetOffsetCurves, and the shared EnvelopeStats collects counts,
 * areas and notes along the way.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Core.BIM.Geometry;

/// <summary>
/// Inviluppo dei muri perimetrali: unione booleana dei footprint -> contorno esterno
/// via Explode+concatenazione -> offset verso l'esterno con verifica di area -> hull convesso
/// come ripiego. Tutto il calcolo e' in 2D (piano WCS, quota ignorata).
/// </summary>
public static class WallEnvelopeEngine
{
    public const double MERGE_TOL = 1e-5;
    public const double COLLINEAR_TOL = 1e-6;   // scarto di collinearita' in pulizia, in unita' DWG
    public const double OFFSET_MIN = 0.001;     // offset nullo sotto questa soglia

    /// <summary>
    /// Distance under which two points count as the same. It is used for chaining loop edges, for
    /// de-duplicating hull points, for ring cleanup, and for skipping arcs whose chord is too
    /// short.
    /// </summary>
    const double CHAIN_TOL = 1e-5;
    const double BULGE_ZERO = 1e-12;
    const double ARC_SAMPLE_STEP = 0.26179938779914943; // 15 gradi, passo di campionamento degli archi
    /// <summary>
    /// Each spline or ellipse fragment becomes this many straight vertices, from its start up to
    /// but not including its end.
    /// </summary>
    const int GENERIC_CURVE_SAMPLES = 24;

    /// <summary>
    /// Costruisce l'inviluppo dei footprint. Se <paramref name="holes"/> e' valorizzato, il buco
    /// i-mo (quando non è null) viene sottratto al footprint i-mo PRIMA dell'unione. Le due
    /// collezioni devono avere la stessa lunghezza (null negli slot senza buco).
    /// </summary>
    public static EnvelopeResult Build(IReadOnlyList<Polyline> footprints, double offset, EnvelopeStats stats, IReadOnlyList<Polyline>? holes = null)
    {
        // A missing stats object is replaced so later writes need no null checks; the caller then
        // cannot see what was recorded.
        stats ??= new EnvelopeStats();
        var result = new EnvelopeResult();

        // Every early exit sets only Error and leaves Ring and Envelope null.
        if (footprints == null || footprints.Count == 0) { result.Error = "nessun footprint"; return result; }
        if (offset < 0) { result.Error = "offset negativo non supportato"; return result; }
        if (holes != null && holes.Count != footprints.Count) { result.Error = "holes deve avere la stessa lunghezza di footprints"; return result; }

        stats.FootprintCount = footprints.Count;
        for (int i = 0; i < footprints.Count; i++)
        {
            Polyline? hole = holes != null ? holes[i] : null;
            // Records the net footprint area, so each hole's area is subtracted from its own
            // footprint.
            stats.FootprintAreaSum += footprints[i].Area - (hole != null ? hole.Area : 0.0);
        }

        EnvelopeFallback fb;
        string? detail;
        List<Vtx>? ring;
        // The hull fallback receives no holes and gets its points only from the footprints.
        if (!TryExactRing(footprints, holes, stats, out ring, out fb, out detail))
        {
            result.Mode = EnvelopeMode.ConvexHullFallback;
            result.Fallback = fb;
            result.FallbackDetail = detail;
            ring = HullRing(footprints, stats);
            if (ring == null) { result.Error = "convex hull non calcolabile"; return result; }
        }

        // Cleaning runs before orientation so that EnsureCcw reverses a ring with no duplicate or
        // collinear vertices.
        ring = EnsureCcw(CleanRing(ring!));
        if (ring.Count < 3) { result.Error = "anello esterno degenere dopo la pulizia"; return result; }
        stats.RingVertices = ring.Count;
        // Positive, because EnsureCcw has just made the ring counter-clockwise.
        stats.RingArea = SignedArea(ring);
        result.Ring = ToPolyline(ring);

        // For example, an offset of 0.0005 falls below 0.001, so Envelope is a second polyline
        // built from the same ring.
        if (offset < OFFSET_MIN)
        {
            // offset nullo o trascurabile: niente calcoli di offset, l'involucro coincide con l'anello
            result.Envelope = ToPolyline(ring);
            stats.EnvelopeVertices = ring.Count;
            stats.EnvelopeArea = stats.RingArea;
            return result;
        }

        List<Vtx>? env = OffsetRing(ring, offset, stats, out string? offError);
        if (env == null) { result.Error = offError; return result; }
        stats.EnvelopeVertices = env.Count;
        stats.EnvelopeArea = SignedArea(env);
        result.Envelope = ToPolyline(env);
        return result;
    }

    // ------------------------------------------------------------------
    // S2: contorno esterno esatto (unione -> frammenti -> concatenazione in loop)
    // ------------------------------------------------------------------

    sealed class LoopEdge
    {
        /// <summary>
        /// Endpoints are read once at construction so chaining compares plain points; Used marks
        /// edges already consumed by any loop.
        /// </summary>
        public readonly Curve C;
        public readonly Point3d A, B;
        public bool Used;
        public LoopEdge(Curve c) { C = c; A = c.StartPoint; B = c.EndPoint; }
    }

    static bool TryExactRing(IReadOnlyList<Polyline> fps, IReadOnlyList<Polyline>? holes, EnvelopeStats stats, out List<Vtx>? ring, out EnvelopeFallback fb, out string? detail)
    {
        ring = null;
        fb = EnvelopeFallback.None;
        detail = null;
        Region? unioned = null;
        var edges = new List<LoopEdge>();
        try
        {
            // Regione piena di ogni footprint; se c'e' un buco corrispondente, lo si sottrae
            // PRIMA dell'unione.
            for (int i = 0; i < fps.Count; i++)
            {
                Polyline fp = fps[i];
                Polyline? hole = holes != null ? holes[i] : null;
                Region? part = RegionFromFootprint(fp, hole, stats);
                if (part == null) { fb = EnvelopeFallback.UnionFailed; detail = "Region non creabile da un footprint"; return false; }
                // The first region becomes the accumulator. Each later region is united into it
                // and then disposed in the finally block.
                if (unioned == null) { unioned = part; continue; }
                try { unioned.BooleanOperation(BooleanOperationType.BoolUnite, part); }
                catch (Exception ex) { fb = EnvelopeFallback.UnionFailed; detail = "unione booleana: " + ex.Message; return false; }
                finally { if (!part.IsDisposed) part.Dispose(); }
            }
            stats.UnionArea = unioned.Area;

            // Frammenti singoli della regione unita, con i loro estremi esatti (anche gli archi)
            var frags = new DBObjectCollection();
            // Explode yields the boundary curves of the united region with exact endpoints, arcs
            // included.
            unioned.Explode(frags);
            foreach (DBObject o in frags)
            {
                // Only curves are kept; they stay alive in edges until the outer finally disposes
                // them.
                if (o is Curve cv) edges.Add(new LoopEdge(cv));
                else o.Dispose();
            }
            frags.Clear();
            stats.ExplodedEdges = edges.Count;
            if (edges.Count == 0) { fb = EnvelopeFallback.UnionFailed; detail = "la Region unita non ha spigoli"; return false; }

            // Concatenazione topologica dei frammenti in loop chiusi.
            List<List<Vtx>>? loops;
            if (!ChainLoops(edges, out loops))
            {
                fb = EnvelopeFallback.OpenChain;
                detail = "spigoli dell'unione non concatenabili in loop chiusi";
                return false;
            }
            stats.LoopCount = loops.Count;

            // I loop non contenuti in nessun altro sono componenti esterne (il piu' grande
            // e' il perimetro esterno); quelli contenuti in esattamente un loop sono fori.
            int nLoops = loops.Count;
            var pts = new List<List<Point2d>>(nLoops);
            var areas = new double[nLoops];
            for (int i = 0; i < nLoops; i++)
            {
                // The sampled polygon is used only for containment tests, while the area comes
                // from the exact bulges.
                pts.Add(SamplePolygon(loops[i]));
                areas[i] = Math.Abs(SignedArea(loops[i]));
            }
            int outer = -1;
            int top = 0, holesN = 0;
            for (int i = 0; i < nLoops; i++)
            {
                // depth counts the strictly larger loops that contain this loop's first vertex.
                // Comparing only against larger loops means a loop is never tested against itself
                // or against loops of equal area.
                int depth = 0;
                for (int j = 0; j < nLoops; j++)
                {
                    if (i == j || areas[j] <= areas[i]) continue;
                    // PointInPolygon: crossing number, ok anche per loop non rigorosamente
                    // annidati (potrebbero toccarsi in un unico punto senza sovrapporsi)
                    if (PointInPolygon(loops[i][0].P, pts[j])) depth++;
                }
                // For example, a rectangular wall ring around one room gives two loops: the outer
                // one at depth 0 and the inner one at depth 1, so top=1 and holesN=1. Loops at
                // depth 2 or more count as neither.
                if (depth == 0) { top++; if (outer < 0 || areas[i] > areas[outer]) outer = i; }
                else if (depth == 1) holesN++;
            }
            stats.TopLevelCount = top;
            stats.HoleCount = holesN;
            // Two separate buildings give two depth-0 loops, so the exact ring is rejected.
            if (top != 1) { fb = EnvelopeFallback.Disconnected; detail = top + " componenti esterne"; return false; }
            if (holesN < 1) { fb = EnvelopeFallback.NoEnclosedArea; detail = "nessun foro: i muri non racchiudono un'area"; return false; }
            // The chosen loop may still be clockwise; Build fixes the orientation afterward.
            ring = loops[outer];
            return true;
        }
        catch (Exception ex)
        {
            fb = EnvelopeFallback.UnionFailed;
            detail = "eccezione in S2: " + ex.Message;
            return false;
        }
        finally
        {
            // Runs on every exit, including the early returns. The ring holds only copied Vtx
            // values, so disposing all curves and the region here leaves it intact.
            foreach (LoopEdge e in edges) if (!e.C.IsDisposed) e.C.Dispose();
            if (unioned != null && !unioned.IsDisposed) unioned.Dispose();
        }
    }

    /// <summary>
    /// Returns the footprint region minus its hole, or null. On failure the footprint region is
    /// disposed, so the caller owns only a returned region, and the hole region is always disposed.
    /// </summary>
    static Region? RegionFromFootprint(Polyline fp, Polyline? hole, EnvelopeStats stats)
    {
        Region? fpR = RegionFromPolyline(fp, stats);
        if (fpR == null) return null;
        if (hole == null) return fpR;
        Region? holeR = RegionFromPolyline(hole, stats);
        if (holeR == null) { fpR.Dispose(); return null; }
        try { fpR.BooleanOperation(BooleanOperationType.BoolSubtract, holeR); return fpR; }
        catch (Exception ex) { stats.Notes.Add("sottrazione del foro: " + ex.Message); fpR.Dispose(); return null; }
        finally { if (!holeR.IsDisposed) holeR.Dispose(); }
    }

    /// <summary>
    /// Region del solo poligono (una polilinea puo' avere archi: CreateFromCurves su un clone
    /// della polilinea, con ripiego su Explode).
    /// </summary>
    static Region? RegionFromPolyline(Polyline fp, EnvelopeStats stats)
    {
        DBObjectCollection? made = null;
        // A clone goes into the collection, and both the clone and the collection are released
        // afterward.
        Polyline src = (Polyline)fp.Clone();
        var curves = new DBObjectCollection();
        curves.Add(src);
        try { made = Region.CreateFromCurves(curves); }
        catch (Exception ex) { stats.Notes.Add("CreateFromCurves(polyline): " + ex.Message); }
        finally { curves.Clear(); if (!src.IsDisposed) src.Dispose(); }

        // If the whole polyline yields no region, its exploded segments are tried instead.
        if (made == null || made.Count == 0)
        {
            var frags = new DBObjectCollection();
            try
            {
                fp.Explode(frags);
                made = Region.CreateFromCurves(frags);
                stats.Notes.Add("footprint convertito via Explode (ripiego)");
            }
            catch (Exception ex)
            {
                stats.Notes.Add("CreateFromCurves(explode): " + ex.Message);
                made = null;
            }
            finally
            {
                foreach (DBObject o in frags) if (!o.IsDisposed) o.Dispose();
                frags.Clear();
            }
        }

        if (made == null || made.Count == 0) return null;
        Region? r = null;
        // Only the first Region is kept, and any further regions or other objects are disposed.
        foreach (DBObject o in made)
        {
            if (r == null && o is Region reg) r = reg;
            else if (!o.IsDisposed) o.Dispose();
        }
        made.Clear();
        return r;
    }

    /// <summary>
    /// Concatena i segmenti in loop chiusi, tollerando orientazioni miste.
    /// </summary>
    static bool ChainLoops(List<LoopEdge> edges, out List<List<Vtx>> loops)
    {
        // Greedy chaining: each unused edge seeds a loop, and the walk repeatedly scans every
        // unused edge for one whose start or end lies within CHAIN_TOL of the current point. A
        // match at the end reverses that edge. The loop closes when the walk returns to the seed's
        // start. A dead end makes the whole call fail.
        loops = new List<List<Vtx>>();
        foreach (LoopEdge seed in edges)
        {
            if (seed.Used) continue;
            seed.Used = true;
            var loop = new List<Vtx>();
            AppendEdge(loop, seed, false);
            Point3d start = seed.A, cur = seed.B;
            while (cur.DistanceTo(start) > CHAIN_TOL)
            {
                LoopEdge? next = null;
                bool rev = false;
                foreach (LoopEdge e in edges)
                {
                    if (e.Used) continue;
                    if (e.A.DistanceTo(cur) <= CHAIN_TOL) { next = e; rev = false; break; }
                    if (e.B.DistanceTo(cur) <= CHAIN_TOL) { next = e; rev = true; break; }
                }
                if (next == null) return false;
                next.Used = true;
                AppendEdge(loop, next, rev);
                cur = rev ? next.A : next.B;
            }
            loops.Add(loop);
        }
        return true;
    }

    /// <summary>La curva senza il punto finale: punto iniziale per le linee, bulge per gli archi, campioni per le altre curve.</summary>
    static void AppendEdge(List<Vtx> v, LoopEdge e, bool reversed)
    {
        // A line contributes only its start, or its end when reversed; the far point becomes the
        // next edge's start.
        if (e.C is Line)
        {
            v.Add(new Vtx(P2(reversed ? e.B : e.A), 0));
            return;
        }
        if (e.C is Arc arc)
        {
            // convessita dell'arco orientato da start a end: bulge > 0 sse l'arco e' in senso
            // antiorario (normale +Z). Invertendo il senso cambiano il segno e l'ordine dei punti.
            double b = Math.Tan(arc.TotalAngle / 4.0) * (arc.Normal.Z >= 0 ? 1 : -1);
            if (reversed) b = -b;
            v.Add(new Vtx(P2(reversed ? e.B : e.A), b));
            return;
        }
        // curva generica (spline/ellisse): campionamento parametrico
        double t0 = e.C.StartParam, t1 = e.C.EndParam;
        for (int k = 0; k < GENERIC_CURVE_SAMPLES; k++)
        {
            // t runs from 0 to 23/24 and never reaches 1, so the endpoint is left to the next
            // edge. When reversed, the parameter walks down from EndParam.
            double t = k / (double)GENERIC_CURVE_SAMPLES;
            double prm = reversed ? t1 - (t1 - t0) * t : t0 + (t1 - t0) * t;
            v.Add(new Vtx(P2(e.C.GetPointAtParameter(prm)), 0));
        }
    }

    // ------------------------------------------------------------------
    // S3: offset dell'anello verso l'esterno
    // ------------------------------------------------------------------

    static List<Vtx>? OffsetRing(List<Vtx> ring, double offset, EnvelopeStats stats, out string? error)
    {
        error = null;
        // A temporary polyline measures the area and produces offsets; using disposes it.
        using var pl = ToPolyline(ring);
        double area0 = pl.Area;
        // Both signs are tried, and the one that grows the area is kept, so the code does not
        // depend on how GetOffsetCurves maps sign to side.
        foreach (double sign in new[] { 1.0, -1.0 })
        {
            DBObjectCollection? offs = null;
            try
            {
                offs = pl.GetOffsetCurves(offset * sign);
                if (offs == null || offs.Count != 1) { stats.Notes.Add($"offset {sign * offset:F3}: {offs?.Count ?? 0} curve (atteso 1)"); continue; }
                if (offs[0] is not Polyline op || !op.Closed) { stats.Notes.Add($"offset {sign * offset:F3}: risultato non e' una polilinea chiusa"); continue; }
                // verso esterno: l'area del contorno deve crescere
                if (op.Area <= area0) { stats.Notes.Add($"offset {sign * offset:F3}: area {op.Area:F4} <= {area0:F4} (verso interno, scartato)"); continue; }
                // The values are copied out before the finally block disposes every offset curve,
                // including this one.
                List<Vtx> env = EnsureCcw(CleanRing(PolylineToVertices(op)));
                if (env.Count < 3) { stats.Notes.Add("offset: contorno degenere dopo la pulizia"); continue; }
                return env;
            }
            catch (Exception ex) { stats.Notes.Add($"offset {sign * offset:F3}: {ex.Message}"); }
            finally
            {
                if (offs != null)
                {
                    foreach (DBObject o in offs) if (!o.IsDisposed) o.Dispose();
                    offs.Dispose();
                }
            }
        }
        error = "offset non riuscito (vedi note)";
        return null;
    }

    // ------------------------------------------------------------------
    // Ripiego: convex hull monotone chain sui vertici campionati dei footprint
    // ------------------------------------------------------------------

    static List<Vtx>? HullRing(IReadOnlyList<Polyline> fps, EnvelopeStats stats)
    {
        var all = new List<Point2d>();
        // Arcs are sampled so that curved walls contribute intermediate points to the hull.
        foreach (Polyline fp in fps) all.AddRange(SamplePolygon(PolylineToVertices(fp)));
        List<Point2d> hull = ConvexHull(all);
        stats.HullPoints = hull.Count;
        if (hull.Count < 3) return null;
        var v = new List<Vtx>(hull.Count);
        foreach (Point2d p in hull) v.Add(new Vtx(p, 0)); // l'hull e' gia' CCW
        return v;
    }

    static List<Point2d> ConvexHull(List<Point2d> points)
    {
        var pts = new List<Point2d>(points);
        // Sorting by X and then by Y gives the order that the monotone chain needs.
        pts.Sort((a, b) => a.X != b.X ? a.X.CompareTo(b.X) : a.Y.CompareTo(b.Y));
        // de-dup con soglia
        var u = new List<Point2d>();
        // Only neighbours in sorted order are compared, so two near-equal points separated by
        // another point are both kept.
        foreach (Point2d p in pts) if (u.Count == 0 || Dist(p, u[u.Count - 1]) > CHAIN_TOL) u.Add(p);
        if (u.Count <= 2) return u;
        var h = new List<Point2d>();
        // Pass 0 builds the lower hull from left to right and pass 1 builds the upper hull from
        // right to left. start stops the popping from reaching into the previous pass. For
        // example, with the points (0,0),(1,0),(1,1),(0,1),(0.5,0), the hull is
        // (0,0),(1,0),(1,1),(0,1).
        for (int pass = 0; pass < 2; pass++)
        {
            int start = h.Count;
            for (int i = 0; i < u.Count; i++)
            {
                Point2d p = pass == 0 ? u[i] : u[u.Count - 1 - i];
                while (h.Count >= start + 2 && Cross(h[h.Count - 2], h[h.Count - 1], p) <= 0) h.RemoveAt(h.Count - 1);
                h.Add(p);
            }
            // The last point of each pass is the first point of the next pass, so dropping it
            // avoids a duplicate.
            h.RemoveAt(h.Count - 1);
        }
        return h;
    }

    /// <summary>
    /// Positive when o→a→b turns left.
    /// </summary>
    static double Cross(Point2d o, Point2d a, Point2d b) => (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);

    // ------------------------------------------------------------------
    // Utilita': Vtx 2D con bulge, pulizia, conversione, misure
    // ------------------------------------------------------------------

    struct Vtx
    {
        public Point2d P;
        /// <summary>
        /// Bulge of the segment from this vertex to the next one, with the same meaning as in a
        /// Polyline.
        /// </summary>
        public double B;
        public Vtx(Point2d p, double b) { P = p; B = b; }
    }

    static Point2d P2(Point3d p) => new Point2d(p.X, p.Y);
    static double Dist(Point2d a, Point2d b) { double dx = a.X - b.X, dy = a.Y - b.Y; return Math.Sqrt(dx * dx + dy * dy); }

    /// <summary>Area con segno (positiva = anti-oraria) includendo le calotte dei bulge.</summary>
    static double SignedArea(List<Vtx> v)
    {
        // The shoelace sum over the chords is computed first, and then a circular-segment area is
        // added for each bulged segment.
        int n = v.Count;
        double a = 0.0;
        for (int i = 0; i < n; i++)
        {
            Point2d p = v[i].P, q = v[(i + 1) % n].P;
            a += p.X * q.Y - q.X * p.Y;
        }
        a *= 0.5;
        for (int i = 0; i < n; i++)
        {
            double b = v[i].B;
            if (Math.Abs(b) < BULGE_ZERO) continue;
            Point2d p = v[i].P, q = v[(i + 1) % n].P;
            double ch = (q.X - p.X) * (q.X - p.X) + (q.Y - p.Y) * (q.Y - p.Y);
            double theta = 4.0 * Math.Atan(b);
            double sinOver = Math.Sin(theta / 2.0);
            if (Math.Abs(sinOver) < 1e-15) continue;
            // r holds the squared radius, since ch is the squared chord. For example, a bulge of 1
            // between (0,0) and (2,0) gives theta=π, ch=4 and r=1, adding 0.5·π, which is the area
            // of the half disc. The sign follows theta.
            double r = ch / (4.0 * sinOver * sinOver);
            a += 0.5 * r * (theta - Math.Sin(theta));
        }
        return a;
    }

    /// <summary>Campiona i vertici del contorno includendo archi approssimati a passo costante.</summary>
    static List<Point2d> SamplePolygon(List<Vtx> v)
    {
        var pts = new List<Point2d>();
        int n = v.Count;
        for (int i = 0; i < n; i++)
        {
            Point2d p = v[i].P, q = v[(i + 1) % n].P;
            pts.Add(p);
            double b = v[i].B;
            if (Math.Abs(b) < BULGE_ZERO) continue;
            double theta = 4.0 * Math.Atan(b);
            double dxc = q.X - p.X, dyc = q.Y - p.Y;
            double chord = Math.Sqrt(dxc * dxc + dyc * dyc);
            if (chord < CHAIN_TOL) continue;
            // sagitta here is the signed distance from the chord midpoint to the centre along the
            // chord's left normal. For a semicircle, tan(π/2) is huge, so the centre falls on the
            // midpoint.
            double sagitta = chord / 2.0 / Math.Tan(theta / 2.0);
            double cx = (p.X + q.X) / 2.0 + (-dyc / chord) * sagitta;
            double cy = (p.Y + q.Y) / 2.0 + (dxc / chord) * sagitta;
            // For example, θ=π gives 12 steps, which means 11 intermediate points; both arc ends
            // are left out.
            int steps = Math.Max(2, (int)Math.Ceiling(Math.Abs(theta) / ARC_SAMPLE_STEP));
            double vx = p.X - cx, vy = p.Y - cy;
            for (int k = 1; k < steps; k++)
            {
                // Rotating p about the centre by a signed angle makes clockwise arcs turn the
                // right way.
                double ang = theta * k / steps;
                double ca = Math.Cos(ang), sa = Math.Sin(ang);
                pts.Add(new Point2d(cx + vx * ca - vy * sa, cy + vx * sa + vy * ca));
            }
        }
        return pts;
    }

    // ------------------------------------------------------------------
    // S4: punto-in-poligono, cleanup generale, polilinea<->vertici
    // ------------------------------------------------------------------

    /// <summary>Crossing number (ray casting orizzontale), ok per poligoni non rigorosamente annidati.</summary>
    static bool PointInPolygon(Point2d pt, List<Point2d> poly)
    {
        bool inside = false;
        int n = poly.Count;
        for (int i = 0, j = n - 1; i < n; j = i++)
        {
            Point2d a = poly[i], b = poly[j];
            // The strict Y comparison skips horizontal edges, which also avoids dividing by zero.
            // Each edge crossed to the right of the point toggles the even-odd result.
            if ((a.Y > pt.Y) != (b.Y > pt.Y) && pt.X < (b.X - a.X) * (pt.Y - a.Y) / (b.Y - a.Y) + a.X)
                inside = !inside;
        }
        return inside;
    }

    /// <summary>
    /// Pulizia generale del contorno: vertici duplicati (e bulge duplicati assorbiti), chiusura esplicita rimossa,
    /// vertici collineari di solo passaggio rimossi ripetutamente.
    /// </summary>
    static List<Vtx> CleanRing(List<Vtx> src)
    {
        var v = new List<Vtx>();
        foreach (Vtx x in src)
        {
            if (v.Count > 0 && Dist(v[v.Count - 1].P, x.P) <= CHAIN_TOL)
            {
                // When duplicates merge, the later bulge is kept, because it describes the segment
                // that actually follows the merged vertex.
                var t = v[v.Count - 1]; t.B = x.B; v[v.Count - 1] = t;
                continue;
            }
            v.Add(x);
        }
        // Removes an explicit closing vertex that repeats the first one.
        if (v.Count > 1 && Dist(v[v.Count - 1].P, v[0].P) <= CHAIN_TOL) v.RemoveAt(v.Count - 1);

        bool changed = true;
        // A triangle is never reduced further. After each removal the scan restarts until a full
        // pass changes nothing.
        while (changed && v.Count > 3)
        {
            changed = false;
            for (int i = 0; i < v.Count; i++)
            {
                int ip = (i + v.Count - 1) % v.Count, inx = (i + 1) % v.Count;
                // A vertex next to an arc segment is never removed.
                if (Math.Abs(v[ip].B) > BULGE_ZERO || Math.Abs(v[i].B) > BULGE_ZERO) continue;
                Point2d a = v[ip].P, b = v[i].P, c = v[inx].P;
                double chord = Dist(a, c);
                if (chord <= CHAIN_TOL) continue;
                // area del triangolo (doppia) = |cross|; distanza perpendicolare = cross / chord
                double cross = (b.X - a.X) * (c.Y - b.Y) - (b.Y - a.Y) * (c.X - b.X);
                double dot = (b.X - a.X) * (c.X - b.X) + (b.Y - a.Y) * (c.Y - b.Y);
                // rimuove B solo se e' collineare e incide nella stessa direzione: zigzag/picchi reali restano
                if (Math.Abs(cross) / chord < COLLINEAR_TOL && dot > 0)
                {
                    v.RemoveAt(i);
                    changed = true;
                    break;
                }
            }
        }
        return v;
    }

    static List<Vtx> EnsureCcw(List<Vtx> v)
    {
        if (v.Count < 3 || SignedArea(v) >= 0) return v;
        int n = v.Count;
        var r = new List<Vtx>(n);
        for (int j = 0; j < n; j++)
        {
            int i = n - 1 - j;
            int iPred = (i - 1 + n) % n;
            // Reversing the order also flips the segment directions. The new segment from v[i] to
            // v[i−1] is the old segment from v[i−1], so it takes that vertex's bulge negated. For
            // example, with n=3 and j=0, the output vertex is v[2] carrying −v[1].B.
            r.Add(new Vtx(v[i].P, -v[iPred].B));
        }
        return r;
    }

    static List<Vtx> PolylineToVertices(Polyline pl)
    {
        int n = pl.NumberOfVertices;
        var v = new List<Vtx>(n);
        for (int i = 0; i < n; i++)
        {
            Point3d p = pl.GetPoint3dAt(i);
            // Z is dropped, and each vertex keeps its own bulge.
            v.Add(new Vtx(new Point2d(p.X, p.Y), pl.GetBulgeAt(i)));
        }
        return v;
    }

    static Polyline ToPolyline(List<Vtx> v)
    {
        // The polyline is new and not in any database, so the caller owns it and must dispose it.
        var pl = new Polyline();
        for (int i = 0; i < v.Count; i++)
            pl.AddVertexAt(i, v[i].P, v[i].B, 0.0, 0.0);
        // Closing makes the last vertex's bulge describe the segment back to the first vertex.
        pl.Closed = true;
        return pl;
    }
}
