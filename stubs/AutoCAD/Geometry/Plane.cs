// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>An unbounded plane.</summary>
    public partial class Plane : PlanarEntity
    {
        public Plane() { }
        public Plane(Point3d origin, Vector3d normal) { SetFromNormal(origin, normal); }
        /// <summary>Through three points; the normal follows (p2 - p1) x (p3 - p1).</summary>
        public Plane(Point3d p1, Point3d p2, Point3d p3) { SetFromAxes(p1, p2 - p1, p3 - p1); }
        /// <summary>From an origin and two in-plane axes.</summary>
        public Plane(Point3d origin, Vector3d uAxis, Vector3d vAxis) { SetFromAxes(origin, uAxis, vAxis); }

        public virtual bool IsNormalReversed => false;
        public virtual void Set(Point3d origin, Vector3d normal) => SetFromNormal(origin, normal);
        public virtual LineSegment3d IntersectWith(Plane plane, Tolerance tolerance) => base.IntersectWith(plane, tolerance);
    }
}
