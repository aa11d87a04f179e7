// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>An axis-aligned bounding box.</summary>
    public partial class BoundBlock3d : Entity3d
    {
        private Point3d min, max;

        public BoundBlock3d() { }
        public BoundBlock3d(Point3d p1, Point3d p2)
        {
            min = new Point3d(System.Math.Min(p1.X, p2.X), System.Math.Min(p1.Y, p2.Y), System.Math.Min(p1.Z, p2.Z));
            max = new Point3d(System.Math.Max(p1.X, p2.X), System.Math.Max(p1.Y, p2.Y), System.Math.Max(p1.Z, p2.Z));
        }

        public virtual Point3d GetMinimumPoint() => min;
        public virtual Point3d GetMaximumPoint() => max;
    }
}
