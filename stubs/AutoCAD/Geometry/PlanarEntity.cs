// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A plane given by a point, a normal and in-plane axes; base of Plane and BoundedPlane.</summary>
    public partial class PlanarEntity : Surface
    {
        protected Point3d origin;
        protected Vector3d xAxis = Vector3d.XAxis, yAxis = Vector3d.YAxis, normal = Vector3d.ZAxis;

        public PlanarEntity() { }

        /// <summary>Sets the plane from a point and a normal, choosing the X axis with the arbitrary axis rule.</summary>
        protected void SetFromNormal(Point3d point, Vector3d n)
        {
            normal = n.GetNormal();
            origin = point;
            xAxis = (Math.Abs(normal.X) < 1.0 / 64 && Math.Abs(normal.Y) < 1.0 / 64 ? Vector3d.YAxis : Vector3d.ZAxis).CrossProduct(normal).GetNormal();
            yAxis = normal.CrossProduct(xAxis).GetNormal();
        }

        protected void SetFromAxes(Point3d point, Vector3d u, Vector3d v)
        {
            origin = point;
            normal = u.CrossProduct(v).GetNormal();
            xAxis = u.GetNormal();
            yAxis = normal.CrossProduct(xAxis).GetNormal();
        }

        public virtual Vector3d Normal => normal;
        public virtual Point3d PointOnPlane => origin;
        public virtual CoordinateSystem3d GetCoordinateSystem() => new CoordinateSystem3d(origin, xAxis, yAxis);

        public virtual double GetSignedDistanceTo(Point3d p) => (p - origin).DotProduct(normal);
        public virtual double DistanceTo(Point3d p) => Math.Abs(GetSignedDistanceTo(p));
        public virtual Point3d ClosestPointTo(Point3d p) => p - normal * GetSignedDistanceTo(p);
        public override PointOnSurface GetClosestPointTo(Point3d p) => new PointOnSurface(this, ParameterOf(p), ClosestPointTo(p));
        public override bool IsOn(Point3d p, Tolerance tolerance) => DistanceTo(p) <= tolerance.EqualPoint;

        /// <summary>Coordinates of the point projected on the plane, in the plane's axes.</summary>
        public virtual Point2d ParameterOf(Point3d p)
        {
            Vector3d d = p - origin;
            return new Point2d(d.DotProduct(xAxis), d.DotProduct(yAxis));
        }

        public virtual Point3d EvaluatePoint(Point2d parameter) => origin + xAxis * parameter.X + yAxis * parameter.Y;
        public virtual bool IsParallelTo(PlanarEntity other) => normal.IsParallelTo(other.normal);
        public virtual bool IsCoplanarTo(PlanarEntity other) => IsParallelTo(other) && IsOn(other.origin);

        /// <summary>Intersection with a line or segment; empty when parallel or outside the segment.</summary>
        public virtual Point3d[] IntersectWith(LinearEntity3d line)
        {
            double dn = line.Direction.DotProduct(normal);
            if (Math.Abs(dn) < 1e-15) return new Point3d[0];
            double t = (origin - line.PointOnLine).DotProduct(normal) / dn;
            if (!line.IsParameterInside(t)) return new Point3d[0];
            Point3d p = line.PointOnLine + line.Direction * t;
            return IsInsideBounds(p) ? new[] { p } : new Point3d[0];
        }

        /// <summary>Line of intersection of two planes as a unit segment starting at the point nearest to this plane's origin; null when parallel.</summary>
        public virtual LineSegment3d IntersectWith(PlanarEntity other, Tolerance tolerance)
        {
            Vector3d dir = normal.CrossProduct(other.normal);
            if (dir.Length <= tolerance.EqualVector) return null;
            // Point on both planes: solve with the two normals and the line direction.
            double d1 = origin.GetAsVector().DotProduct(normal), d2 = other.origin.GetAsVector().DotProduct(other.normal);
            Vector3d p = (other.normal.CrossProduct(dir) * d1 + dir.CrossProduct(normal) * d2) / dir.LengthSqrd;
            Point3d start = new Point3d(p.X, p.Y, p.Z);
            start = start + dir.GetNormal() * (origin - start).DotProduct(dir.GetNormal());
            return new LineSegment3d(start, start + dir.GetNormal());
        }

        protected virtual bool IsInsideBounds(Point3d p) => true;

        public override Entity3d TransformBy(Matrix3d m)
        {
            origin = origin.TransformBy(m);
            xAxis = xAxis.TransformBy(m).GetNormal();
            yAxis = yAxis.TransformBy(m).GetNormal();
            normal = xAxis.CrossProduct(yAxis).GetNormal();
            return this;
        }
    }
}
