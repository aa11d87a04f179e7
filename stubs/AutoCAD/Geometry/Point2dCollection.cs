// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    public partial class Point2dCollection : Runtime.StandInCollection<Point2d>
    {
        public Point2dCollection() { }
        public Point2dCollection(Point2d[] points) : base(points) { }
    }
}
