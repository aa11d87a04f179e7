using System;
using System.Collections.Generic;

namespace EvroTec.Core.BIM.Geometry;

/// <summary>
/// Strutture PURE geometriche 2D senza dipendenze AutoCAD.
/// Testabile standalone in progetti console/xUnit senza AcDbMgd.dll.
/// </summary>
public readonly struct Vec2
{
    public readonly double X;
    public readonly double Y;
    public Vec2(double x, double y) { X = x; Y = y; }
}

public static class PolygonMath
{
    /// <summary>
    /// Centroide (centro di massa) di un poligono chiuso via shoelace.
    /// Valido anche per poligoni non convessi e con winding arbitrario.
    /// Se i vertici sono <3 ritorna il baricentro aritmetico (fallback).
    /// </summary>
    public static Vec2 Centroid(IReadOnlyList<Vec2> vertices)
    {
        // Empty or null input gives (0,0).
        if (vertices == null || vertices.Count == 0) return default;
        if (vertices.Count < 3)
        {
            double sx = 0, sy = 0;
            foreach (var v in vertices) { sx += v.X; sy += v.Y; }
            return new Vec2(sx / vertices.Count, sy / vertices.Count);
        }

        double a = SignedArea(vertices);
        // A near-zero area (collinear points) would divide by zero below, so the vertex average is
        // used instead.
        if (Math.Abs(a) < 1e-12)
        {
            double sx = 0, sy = 0;
            foreach (var v in vertices) { sx += v.X; sy += v.Y; }
            return new Vec2(sx / vertices.Count, sy / vertices.Count);
        }

        double cx = 0, cy = 0;
        int n = vertices.Count;
        for (int i = 0; i < n; i++)
        {
            int j = (i + 1) % n;
            double cross = vertices[i].X * vertices[j].Y - vertices[j].X * vertices[i].Y;
            cx += (vertices[i].X + vertices[j].X) * cross;
            cy += (vertices[i].Y + vertices[j].Y) * cross;
        }
        // Dividing by 6A with signed A makes the result independent of winding. For example, the
        // unit square gives cx=3, A=1, so the centroid x is 0.5.
        double d = 6.0 * a;
        return new Vec2(cx / d, cy / d);
    }

    /// <summary>
    /// Area con segno Shoelace: >0 se CCW, <0 se CW.
    /// </summary>
    public static double SignedArea(IReadOnlyList<Vec2> vertices)
    {
        if (vertices == null || vertices.Count < 3) return 0;
        double s = 0;
        int n = vertices.Count;
        for (int i = 0; i < n; i++)
        {
            int j = (i + 1) % n;
            s += vertices[i].X * vertices[j].Y - vertices[j].X * vertices[i].Y;
        }
        return s * 0.5;
    }

    /// <summary>
    /// True se il punto è dentro il poligono (regola even-odd;
    /// al bordo conta come interno con tolleranza epsilon).
    /// Algoritmo: ray casting + distanza dal bordo.
    /// </summary>
    public static bool IsPointInPolygon(Vec2 point, IReadOnlyList<Vec2> vertices, double eps = 1e-6)
    {
        if (vertices == null || vertices.Count < 3) return false;
        int n = vertices.Count;
        bool inside = false;
        for (int i = 0, j = n - 1; i < n; j = i++)
        {
            // Vertici ai segmenti i,j formano un edge del poligono
            if ((vertices[i].Y > point.Y) != (vertices[j].Y > point.Y))
            {
                double intersectX = vertices[j].X + (point.Y - vertices[j].Y)
                    * (vertices[j].X - vertices[i].X) / (vertices[j].Y - vertices[i].Y);
                if (point.X < intersectX) inside = !inside;
            }
        }
        // Ray casting is unreliable exactly on edges, so a point not found inside gets a second
        // test by distance to each edge.
        if (inside) return true;
        // Boundary check con epsilon
        for (int i = 0, j = n - 1; i < n; j = i++)
        {
            if (PointSegmentDist(point, vertices[j], vertices[i]) <= eps) return true;
        }
        return false;
    }

    private static double PointSegmentDist(Vec2 p, Vec2 a, Vec2 b)
    {
        double dx = b.X - a.X;
        double dy = b.Y - a.Y;
        double len2 = dx * dx + dy * dy;
        // A zero-length edge (repeated vertex) becomes a point distance.
        if (len2 < 1e-12) return Math.Sqrt((p.X - a.X) * (p.X - a.X) + (p.Y - a.Y) * (p.Y - a.Y));
        double t = ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2;
        // Clamping t to [0,1] measures to the segment, not to the infinite line.
        if (t < 0) t = 0; else if (t > 1) t = 1;
        double px = a.X + t * dx;
        double py = a.Y + t * dy;
        return Math.Sqrt((p.X - px) * (p.X - px) + (p.Y - py) * (p.Y - py));
    }
}
