// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A parallelogram: origin p1 with the edges p2 - p1 and p3 - p1.</summary>
    public partial class BoundedPlane : PlanarEntity
    {
        private Vector3d u, v;

        public BoundedPlane() { }
        public BoundedPlane(Point3d p1, Point3d p2, Point3d p3)
        {
            u = p2 - p1; v = p3 - p1;
            SetFromAxes(p1, u, v);
        }

        public virtual LineSegment3d IntersectWith(BoundedPlane plane, Tolerance tolerance) => base.IntersectWith(plane, tolerance);

        protected override bool IsInsideBounds(Point3d p)
        {
            // Solve p - origin = a u + b v in the plane.
            Vector3d d = p - origin;
            double uu = u.DotProduct(u), uv = u.DotProduct(v), vv = v.DotProduct(v);
            double du = d.DotProduct(u), dv = d.DotProduct(v), det = uu * vv - uv * uv;
            if (det == 0) return false;
            double a = (du * vv - dv * uv) / det, b = (dv * uu - du * uv) / det;
            const double e = 1e-12;
            return a >= -e && a <= 1 + e && b >= -e && b <= 1 + e;
        }
    }
}
