// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A straight curve: PointOnLine + t * Direction (a segment runs over t in 0..1).</summary>
    public partial class LinearEntity3d : Curve3d
    {
        protected Point3d basePoint;
        protected Vector3d direction = Vector3d.XAxis;

        public LinearEntity3d() { }

        public virtual Vector3d Direction => direction;
        public virtual Point3d PointOnLine => basePoint;
        internal virtual bool IsParameterInside(double t) => true;

        public override Point3d EvaluatePoint(double parameter) => basePoint + direction * parameter;
        public override Interval GetInterval() => new Interval();
        public override double GetParameterOf(Point3d point)
        {
            double l2 = direction.LengthSqrd;
            double t = l2 == 0 ? 0 : (point - basePoint).DotProduct(direction) / l2;
            Interval iv = GetInterval();
            return Math.Max(iv.LowerBound, Math.Min(iv.UpperBound, t));
        }

        public virtual Point3d[] IntersectWith(LinearEntity3d line) => IntersectWith(line, Tolerance.Global);

        /// <summary>Intersection point of two lines/segments, within the tolerance; empty when parallel or apart.</summary>
        public virtual Point3d[] IntersectWith(LinearEntity3d line, Tolerance tolerance)
        {
            Vector3d d1 = direction, d2 = line.direction, r = basePoint - line.basePoint;
            double a = d1.DotProduct(d1), b = d1.DotProduct(d2), c = d2.DotProduct(d2), d = d1.DotProduct(r), e = d2.DotProduct(r);
            double den = a * c - b * b;
            if (Math.Abs(den) <= 1e-15 * a * c) return new Point3d[0];
            double s = (b * e - c * d) / den, t = (a * e - b * d) / den;
            Point3d p1 = EvaluatePoint(s), p2 = line.EvaluatePoint(t);
            if (p1.DistanceTo(p2) > tolerance.EqualPoint) return new Point3d[0];
            const double eps = 1e-9;
            if (!IsParameterInside(s) && !IsParameterInside(s - eps) && !IsParameterInside(s + eps)) return new Point3d[0];
            if (!line.IsParameterInside(t) && !line.IsParameterInside(t - eps) && !line.IsParameterInside(t + eps)) return new Point3d[0];
            return new[] { p1 };
        }

        public virtual Point3d[] IntersectWith(PlanarEntity plane, Tolerance tolerance) => plane.IntersectWith(this);

        public virtual bool IsParallelTo(LinearEntity3d line) => direction.IsParallelTo(line.direction);
        public virtual bool IsPerpendicularTo(LinearEntity3d line) => direction.IsPerpendicularTo(line.direction);
        public virtual bool IsColinearTo(LinearEntity3d line) => IsParallelTo(line) && new Line3d(basePoint, basePoint + direction).IsOn(line.basePoint);
        public virtual Line3d GetPerpendicularLine(Point3d point) => new Line3d(point, point + direction.GetPerpendicularVector());
        public virtual Plane GetPerpendicularPlane(Point3d point) => new Plane(point, direction);

        public override Entity3d TransformBy(Matrix3d m)
        {
            Point3d end = (basePoint + direction).TransformBy(m);
            basePoint = basePoint.TransformBy(m);
            direction = end - basePoint;
            return this;
        }
    }
}
