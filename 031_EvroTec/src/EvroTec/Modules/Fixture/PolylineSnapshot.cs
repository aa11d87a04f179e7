using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;

namespace EvroTec.Modules.Fixture;

/// <summary>
/// Lightweight snapshot of a source polyline captured in an active
/// transaction. Used as an input to module logic (vertex count check,
/// geometric characteristics) and as a source for <see cref="PolylineSolidBuilder"/>.
/// </summary>
internal sealed class PolylineSnapshot
{
    /// <summary>
    /// Plain immutable data holder; the constructor stores its arguments as given and checks
    /// nothing.
    /// </summary>
    public ObjectId Id { get; }
    public double Area { get; }
    public Point2d Centroid { get; }
    public IReadOnlyList<Point2d> Vertices { get; }

    /// <summary>
    /// Vertices is stored by reference, so a list the caller mutates later shows up in the
    /// snapshot.
    /// </summary>
    public PolylineSnapshot(ObjectId id, double area, Point2d centroid, IReadOnlyList<Point2d> vertices)
    {
        Id = id;
        Area = area;
        Centroid = centroid;
        Vertices = vertices;
    }
}
