using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Core.BIM.Geometry;

/// <summary>
/// Helper geometrici per curve chiuse (Polyline/Circle):
/// campionamento, centroide e point-in-polygon con tolleranza.
///
/// Pensato per il layer geometrico dei pilastri dove la curva può avere
/// bulge (archi) negli endpoints.
/// </summary>
public static class ClosedCurveGeometry
{
    /// <summary>
    /// Sixty-four samples per closed curve keeps the arc chord error small for pillar-sized
    /// outlines while the sampled paths stay cheap.
    /// </summary>
    public const int DefaultSampleCount = 64;

    /// <summary>
    /// Centroide del poligono (analitico per Circle e Polyline senza bulge,
    /// altrimenti calcolato sul poligono campionato con la formula shoelace).
    /// </summary>
    public static Point2d GetCentroid(Curve crv, int sampleCount = DefaultSampleCount)
    {
        // Circle: centro analitico
        if (crv is Circle circ)
        {
            return new Point2d(circ.Center.X, circ.Center.Y);
        }

        // Polyline semplice (no bulge): centroide analitico
        if (crv is Polyline pl && !HasBulge(pl))
        {
            // A polygon without bulges is described exactly by its vertices, so no sampling error
            // enters the centroid.
            var pts = PolylineVertices(pl);
            var c = PolygonMath.Centroid(pts);
            return new Point2d(c.X, c.Y);
        }

        // Altrimenti: campionato (gestisce anche curve chiuse generiche)
        var sampled = SampleClosedCurve(crv, sampleCount);
        // Fewer than three samples means sampling failed or the parameter range was degenerate;
        // the origin is returned as a neutral value, not a real centroid.
        if (sampled.Count < 3) return Point2d.Origin;
        var centroid = PolygonMath.Centroid(ToVec2List(sampled));
        return new Point2d(centroid.X, centroid.Y);
    }

    /// <summary>
    /// True se il punto è dentro il poligono della curva chiusa, considerando
    /// anche un epsilon di tolleranza per punti sul bordo.
    /// </summary>
    public static bool IsPointInside(Curve crv, Point2d pt, int sampleCount = DefaultSampleCount)
    {
        const double eps = 1e-6;

        // The circle test is exact and includes the boundary, with no epsilon; a point at radius
        // distance counts as inside.
        if (crv is Circle circ)
        {
            double dx = pt.X - circ.Center.X;
            double dy = pt.Y - circ.Center.Y;
            return dx * dx + dy * dy <= circ.Radius * circ.Radius;
        }

        // Straight-edged polylines are tested against their exact vertices; only bulged or other
        // curves go through the sampled approximation below.
        if (crv is Polyline pl && !HasBulge(pl))
        {
            var vertices = PolylineVertices(pl);
            return PolygonMath.IsPointInPolygon(ToVec2(pt), vertices, eps);
        }

        var sampled = SampleClosedCurve(crv, sampleCount);
        // An empty sample list, from an error or zero-length parameter range, makes every point
        // count as outside.
        if (sampled.Count < 3) return false;
        return PolygonMath.IsPointInPolygon(ToVec2(pt), ToVec2List(sampled), eps);
    }

    /// <summary>
    /// Verifica se tutti i vertici della curva `candidate` giacciono dentro
    /// la curva `outer`. Se `candidate` non è una Polyline ritorna true.
    /// </summary>
    public static bool AreAllVerticesInside(Curve candidate, Curve outer, int sampleCount = DefaultSampleCount)
    {
        // Only polylines are checked strictly; circles and other curves fall through to the
        // unconditional true at the end.
        if (candidate is Polyline pl)
        {
            int n = pl.NumberOfVertices;
            for (int i = 0; i < n; i++)
            {
                var pt = pl.GetPoint2dAt(i);
                if (!IsPointInside(outer, pt, sampleCount)) return false;
            }
            // Aggiungo punti campionati per coprire gli archi (bulge) tra vertici
            if (HasBulge(pl))
            {
                // Vertices alone miss an arc that bulges outward past the outer curve, so points
                // sampled along the arcs are tested too.
                var sampled = SampleClosedCurve(pl, sampleCount);
                // If sampling fails, containment cannot be shown and the result is false.
                if (sampled.Count < 3) return false;
                foreach (var pt in sampled)
                {
                    if (!IsPointInside(outer, pt, sampleCount)) return false;
                }
            }
            return true;
        }

        // Per Circle/Spline: nessun controllo stretto
        return true;
    }

    /// <summary>
    /// Area approssimata del poligono (valore assoluto).
    /// </summary>
    public static double GetArea(Curve crv, int sampleCount = DefaultSampleCount)
    {
        if (crv is Circle circ)
        {
            return Math.PI * circ.Radius * circ.Radius;
        }

        if (crv is Polyline pl && !HasBulge(pl))
        {
            var pts = PolylineVertices(pl);
            return Math.Abs(PolygonMath.SignedArea(pts));
        }

        // With bulges the area comes from the inscribed sampled polygon, so it is slightly less
        // than the true area. For example, a circle-like outline sampled at 64 points gives about
        // 0.9984 of the real area.
        var sampled = SampleClosedCurve(crv, sampleCount);
        if (sampled.Count < 3) return 0;
        return Math.Abs(PolygonMath.SignedArea(ToVec2List(sampled)));
    }

    // ───────────────────────────────────────────────────────────────────────
    // Sampling
    // ───────────────────────────────────────────────────────────────────────

    /// <summary>
    /// Campiona la curva con N punti uniformemente distribuiti in parametro
    /// (StartParam incluso, EndParam escluso). In caso di errore ritorna
    /// una lista vuota.
    /// </summary>
    public static List<Point2d> SampleClosedCurve(Curve crv, int sampleCount = DefaultSampleCount)
    {
        var result = new List<Point2d>(sampleCount);
        try
        {
            double start = crv.StartParam;
            double end = crv.EndParam;
            double range = end - start;
            // A zero or reversed parameter range would sample a single point many times, so an
            // empty list is returned instead.
            if (range < 1e-10) return result;
            for (int i = 0; i < sampleCount; i++)
            {
                // i runs to sampleCount-1, so EndParam is never sampled; on a closed curve it
                // coincides with StartParam and would duplicate the first point. For example,
                // range 4 with 64 samples gives a step of 0.0625.
                double param = start + range * (double)i / sampleCount;
                var pt3 = crv.GetPointAtParameter(param);
                result.Add(new Point2d(pt3.X, pt3.Y));
            }
        }
        catch
        {
            // Any failure in the API gives an empty list and never a partial one, so callers can
            // rely on the count check alone.
            result.Clear();
        }
        return result;
    }

    private static bool HasBulge(Polyline pl)
    {
        for (int i = 0; i < pl.NumberOfVertices; i++)
        {
            // Bulges below 1e-6 are treated as straight segments.
            if (Math.Abs(pl.GetBulgeAt(i)) > 1e-6) return true;
        }
        return false;
    }

    private static List<Vec2> PolylineVertices(Polyline pl)
    {
        int n = pl.NumberOfVertices;
        var list = new List<Vec2>(n);
        for (int i = 0; i < n; i++)
        {
            var pt = pl.GetPoint2dAt(i);
            list.Add(new Vec2(pt.X, pt.Y));
        }
        return list;
    }

    private static Vec2 ToVec2(Point2d p) => new(p.X, p.Y);

    private static List<Vec2> ToVec2List(List<Point2d> pts)
    {
        var list = new List<Vec2>(pts.Count);
        foreach (var p in pts) list.Add(new Vec2(p.X, p.Y));
        return list;
    }
}
