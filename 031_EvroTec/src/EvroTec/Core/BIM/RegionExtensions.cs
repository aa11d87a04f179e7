using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Core.BIM
{
    internal static class RegionExtensions
    {
        /// <summary>
        /// Calculates the center of the geometric extents of a 2D Region entity.
        /// </summary>
        /// <param name="region">The 2D Region entity.</param>
        /// <returns>A Point3d representing the center of the extents.</returns>
        internal static Point3d Centroid(this Region region)
        {
            // Any failure while reading the extents returns the origin, so callers cannot tell a
            // real origin-centred region from a degenerate one.
            try
            {
                Extents3d extents = region.GeometricExtents;
                // This is the centre of the bounding box, not the area centroid, so for an
                // L-shaped or concave region it can fall outside the region itself.
                double centroidX = (extents.MinPoint.X + extents.MaxPoint.X) / 2.0;
                double centroidY = (extents.MinPoint.Y + extents.MaxPoint.Y) / 2.0;
                double centroidZ = (extents.MinPoint.Z + extents.MaxPoint.Z) / 2.0;

                return new Point3d(centroidX, centroidY, centroidZ);
            }
            catch
            {
                // Return Origin if region is degenerate or geometric extents fail
                return Point3d.Origin;
            }
        }
    }
}
