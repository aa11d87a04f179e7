using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Melbelix.PointCloudAlign;

/// <summary>
/// Legge punti nuvola in world (WCS).
/// </summary>
public interface IPointCloudSource
{
    /// <summary>
    /// maxPoints caps the returned count; a null region means the whole cloud.
    /// </summary>
    IReadOnlyList<Point3d> GetPointsWcs(OrientedRegion? region, int maxPoints);
}
