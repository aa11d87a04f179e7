// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>An unbounded line.</summary>
    public partial class Line3d : LinearEntity3d
    {
        public Line3d() { }
        public Line3d(Point3d p1, Point3d p2) { basePoint = p1; direction = p2 - p1; }
        public Line3d(Point3d point, Vector3d direction) { basePoint = point; this.direction = direction; }
    }
}
