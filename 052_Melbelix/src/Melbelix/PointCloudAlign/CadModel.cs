using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Melbelix.PointCloudAlign;

/// <summary>
/// One inserted pointcloud attachment: an entity reference plus its placement and extents.
/// </summary>
public sealed record CloudInfo(
    string Role, string Handle, string File,
    Point3d Location, double RotationDeg, double Scale,
    int Crops, string NativeExtents, string GeomExtents);

/// <summary>A pointcloud entity's pose: location, rotation and scale.</summary>
public sealed record EntityPose(Point3d Location, double RotationDeg, double Scale);
