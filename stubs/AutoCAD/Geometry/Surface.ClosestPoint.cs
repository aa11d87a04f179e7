// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.
namespace Autodesk.AutoCAD.Geometry
{
    public partial class Surface
    {
        /// <summary>The point of the surface closest to point (through GetClosestPointTo).</summary>
        public Point3d ClosestPointTo(Point3d point) => GetClosestPointTo(point).Point;

        /// <summary>The surface parameter (u, v) of the point of the surface closest to point.</summary>
        public Point2d ParameterOf(Point3d point) => GetClosestPointTo(point).Parameter;
    }
}
