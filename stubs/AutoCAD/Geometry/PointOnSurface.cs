// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A point of a surface with its (u, v) parameter.</summary>
    public partial class PointOnSurface : Entity3d
    {
        public PointOnSurface() { }
        public PointOnSurface(Surface surface, Point2d parameter, Point3d point) { Surface = surface; Parameter = parameter; Point = point; }

        public virtual Surface Surface { get; set; }
        public virtual Point2d Parameter { get; set; }
        public virtual Point3d Point { get; set; }
        public virtual Point3d GetPoint() => Point;
        public virtual Vector3d GetNormal(Point2d parameter) => Surface is PlanarEntity p ? p.Normal : Vector3d.ZAxis;
    }
}
