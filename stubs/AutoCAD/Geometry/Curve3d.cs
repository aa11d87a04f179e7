// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>Base of the 3D geometric curves: a parametric curve over GetInterval().</summary>
    public partial class Curve3d : Entity3d
    {
        public Curve3d() { }

        public virtual Point3d EvaluatePoint(double parameter) => throw new NotSupportedException(GetType().Name + ".EvaluatePoint");
        public virtual Interval GetInterval() => new Interval(0, 1, 1e-12);
        public virtual Point3d StartPoint => EvaluatePoint(GetInterval().LowerBound);
        public virtual Point3d EndPoint => EvaluatePoint(GetInterval().UpperBound);
        public virtual bool IsClosed() => StartPoint.IsEqualTo(EndPoint);
        public virtual bool IsPlanar => true;

        /// <summary>Sample points, used by the generic length and closest-point rules.</summary>
        public virtual Point3d[] GetSamplePoints(int count)
        {
            Interval iv = GetInterval();
            var pts = new Point3d[Math.Max(2, count)];
            for (int i = 0; i < pts.Length; i++) pts[i] = EvaluatePoint(iv.LowerBound + iv.Length * i / (pts.Length - 1));
            return pts;
        }

        public virtual double GetLength(double fromParameter, double toParameter)
        {
            const int n = 256;
            double len = 0;
            Point3d prev = EvaluatePoint(fromParameter);
            for (int i = 1; i <= n; i++)
            {
                Point3d p = EvaluatePoint(fromParameter + (toParameter - fromParameter) * i / n);
                len += prev.DistanceTo(p);
                prev = p;
            }
            return len;
        }

        public virtual double GetLength() { Interval iv = GetInterval(); return GetLength(iv.LowerBound, iv.UpperBound); }

        /// <summary>Parameter of the nearest point (sampling followed by golden-section refinement).</summary>
        public virtual double GetParameterOf(Point3d point)
        {
            Interval iv = GetInterval();
            const int n = 200;
            double best = iv.LowerBound, bestD = double.MaxValue;
            for (int i = 0; i <= n; i++)
            {
                double t = iv.LowerBound + iv.Length * i / n;
                double d = EvaluatePoint(t).DistanceTo(point);
                if (d < bestD) { bestD = d; best = t; }
            }
            double a = Math.Max(iv.LowerBound, best - iv.Length / n), b = Math.Min(iv.UpperBound, best + iv.Length / n);
            for (int k = 0; k < 60; k++)
            {
                double m1 = a + (b - a) * 0.382, m2 = a + (b - a) * 0.618;
                if (EvaluatePoint(m1).DistanceTo(point) < EvaluatePoint(m2).DistanceTo(point)) b = m2; else a = m1;
            }
            return (a + b) / 2;
        }

        public virtual PointOnCurve3d GetClosestPointTo(Point3d point) => new PointOnCurve3d(this, GetParameterOf(point));
        public virtual double GetDistanceTo(Point3d point) => GetClosestPointTo(point).Point.DistanceTo(point);
        public override bool IsOn(Point3d point, Tolerance tolerance) => GetDistanceTo(point) <= tolerance.EqualPoint;

        public virtual BoundBlock3d BoundBlock => GetBoundingBox();
        public virtual BoundBlock3d OrthoBoundBlock() => GetBoundingBox();
        public virtual BoundBlock3d GetBoundingBox()
        {
            Point3d[] pts = GetSamplePoints(64);
            double x0 = double.MaxValue, y0 = double.MaxValue, z0 = double.MaxValue, x1 = double.MinValue, y1 = double.MinValue, z1 = double.MinValue;
            foreach (Point3d p in pts)
            {
                x0 = Math.Min(x0, p.X); y0 = Math.Min(y0, p.Y); z0 = Math.Min(z0, p.Z);
                x1 = Math.Max(x1, p.X); y1 = Math.Max(y1, p.Y); z1 = Math.Max(z1, p.Z);
            }
            return new BoundBlock3d(new Point3d(x0, y0, z0), new Point3d(x1, y1, z1));
        }

        public virtual Curve3d[] Explode() => new[] { this };
        public virtual Curve3d GetReverseParameterDirection() => throw new NotSupportedException(GetType().Name + ".GetReverseParameterDirection");
        public virtual Curve3d[] GetSplitCurves(double parameter) => throw new NotSupportedException(GetType().Name + ".GetSplitCurves");
        public virtual Curve3d[] GetTrimmedOffset(double distance, Vector3d planeNormal, object extensionType) => throw new NotSupportedException(GetType().Name + ".GetTrimmedOffset");
        public virtual Entity3d GetProjectedEntity(Plane plane, Vector3d direction) => Copy().TransformBy(Matrix3d.Projection(plane, direction));
        public virtual double GetParameterAtLength(double fromParameter, double length, bool forward)
        {
            Interval iv = GetInterval();
            double lo = fromParameter, hi = forward ? iv.UpperBound : iv.LowerBound;
            for (int k = 0; k < 60; k++)
            {
                double mid = (lo + hi) / 2;
                if (Math.Abs(GetLength(Math.Min(fromParameter, mid), Math.Max(fromParameter, mid))) < length) lo = mid; else hi = mid;
            }
            return (lo + hi) / 2;
        }
        public virtual PointOnCurve3d GetNormalPoint(Point3d point) => GetClosestPointTo(point);
        public virtual Curve3d Project(Plane plane, Vector3d direction) => (Curve3d)GetProjectedEntity(plane, direction);
    }
}
