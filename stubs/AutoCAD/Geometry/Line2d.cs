// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    public partial class Line2d : LinearEntity2d
    {
        public Line2d() { }
        public Line2d(Point2d p1, Point2d p2) { PointOnLine = p1; Direction = p2 - p1; }
        public Line2d(Point2d point, Vector2d direction) { PointOnLine = point; Direction = direction; }
    }
}
