// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// Base of the curves: the parameter API. Each curve gives GetPointAtParameter over StartParam..EndParam;
    /// distances, closest points and derivatives are worked out numerically unless the curve gives them exactly.
    /// </summary>
    public partial class Curve : Entity
    {
        private const int Steps = 512;

        public Curve() { }

        public virtual double StartParam => 0;
        public virtual double EndParam => 1;
        public virtual Point3d StartPoint { get => GetPointAtParameter(StartParam); set => throw NotHere("StartPoint"); }
        public virtual Point3d EndPoint { get => GetPointAtParameter(EndParam); set => throw NotHere("EndPoint"); }
        public virtual bool Closed { get => StartPoint.IsEqualTo(EndPoint); set => throw NotHere("Closed"); }
        public virtual bool IsPeriodic => false;
        public override bool IsPlanar => true;
        public virtual Vector3d CurveNormal => Vector3d.ZAxis;

        protected Runtime.Exception NotHere(string member) =>
            new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, GetType().Name + "." + member + " is not available in the AutoCAD stand-in.");

        public virtual Point3d GetPointAtParameter(double parameter) => throw NotHere("GetPointAtParameter");

        protected void CheckParameter(double parameter)
        {
            if (parameter < StartParam - 1e-9 || parameter > EndParam + 1e-9)
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Parameter " + parameter + " is outside " + StartParam + ".." + EndParam + ".");
        }

        public virtual Vector3d GetFirstDerivative(double parameter)
        {
            double h = (EndParam - StartParam) * 1e-6;
            double a = Math.Max(StartParam, parameter - h), b = Math.Min(EndParam, parameter + h);
            return (GetPointAtParameter(b) - GetPointAtParameter(a)) / (b - a);
        }

        public Vector3d GetFirstDerivative(Point3d point) => GetFirstDerivative(GetParameterAtPoint(point));

        public virtual Vector3d GetSecondDerivative(double parameter)
        {
            double h = (EndParam - StartParam) * 1e-4;
            double a = Math.Max(StartParam, parameter - h), b = Math.Min(EndParam, parameter + h);
            return (GetFirstDerivative(b) - GetFirstDerivative(a)) / (b - a);
        }

        public Vector3d GetSecondDerivative(Point3d point) => GetSecondDerivative(GetParameterAtPoint(point));

        /// <summary>Points along the curve, used for lengths, areas, extents and intersections.</summary>
        internal virtual IList<Point3d> Tessellate()
        {
            var pts = new List<Point3d>(Steps + 1);
            for (int i = 0; i <= Steps; i++) pts.Add(GetPointAtParameter(StartParam + (EndParam - StartParam) * i / Steps));
            return pts;
        }

        internal override IEnumerable<Point3d> ExtentsPoints() => Tessellate();

        public virtual double GetDistanceAtParameter(double parameter)
        {
            CheckParameter(parameter);
            double len = 0;
            Point3d prev = StartPoint;
            for (int i = 1; i <= Steps; i++)
            {
                Point3d p = GetPointAtParameter(StartParam + (parameter - StartParam) * i / Steps);
                len += prev.DistanceTo(p);
                prev = p;
            }
            return len;
        }

        public virtual double GetParameterAtDistance(double distance)
        {
            double total = GetDistanceAtParameter(EndParam);
            if (distance < -1e-9 || distance > total + 1e-9) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Distance " + distance + " is outside 0.." + total + ".");
            double lo = StartParam, hi = EndParam;
            for (int k = 0; k < 60; k++)
            {
                double mid = (lo + hi) / 2;
                if (GetDistanceAtParameter(mid) < distance) lo = mid; else hi = mid;
            }
            return (lo + hi) / 2;
        }

        public Point3d GetPointAtDist(double distance) => GetPointAtParameter(GetParameterAtDistance(distance));

        /// <summary>The parameter of a point on the curve; InvalidInput when the point is not on it.</summary>
        public virtual double GetParameterAtPoint(Point3d point)
        {
            double t = ClosestParameter(point);
            if (GetPointAtParameter(t).DistanceTo(point) > 1e-6 * Math.Max(1, point.GetAsVector().Length))
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "The point is not on the curve.");
            return t;
        }

        public double GetDistAtPoint(Point3d point) => GetDistanceAtParameter(GetParameterAtPoint(point));

        /// <summary>Parameter of the nearest point: sampling, then golden-section refinement.</summary>
        internal virtual double ClosestParameter(Point3d point)
        {
            double best = StartParam, bestD = double.MaxValue, step = (EndParam - StartParam) / Steps;
            for (int i = 0; i <= Steps; i++)
            {
                double t = StartParam + step * i;
                double d = GetPointAtParameter(t).DistanceTo(point);
                if (d < bestD) { bestD = d; best = t; }
            }
            double a = Math.Max(StartParam, best - step), b = Math.Min(EndParam, best + step);
            for (int k = 0; k < 80; k++)
            {
                double m1 = a + (b - a) * 0.382, m2 = a + (b - a) * 0.618;
                if (GetPointAtParameter(m1).DistanceTo(point) < GetPointAtParameter(m2).DistanceTo(point)) b = m2; else a = m1;
            }
            return (a + b) / 2;
        }

        public virtual Point3d GetClosestPointTo(Point3d point, bool extend) => GetPointAtParameter(ClosestParameter(point));
        public Point3d GetClosestPointTo(Point3d point, Vector3d direction, bool extend) => GetClosestPointTo(point, extend);

        /// <summary>Length of the curve (not a member of every curve in the real API, kept for the callers).</summary>
        public virtual double Length => GetDistanceAtParameter(EndParam);

        /// <summary>Area enclosed by a closed planar curve (0 when open).</summary>
        public virtual double Area
        {
            get
            {
                if (!Closed) return 0;
                IList<Point3d> pts = Tessellate();
                var plane = new Plane(pts[0], CurveNormal);
                double a = 0;
                for (int i = 0; i < pts.Count; i++)
                {
                    Point2d p = plane.ParameterOf(pts[i]), q = plane.ParameterOf(pts[(i + 1) % pts.Count]);
                    a += p.X * q.Y - q.X * p.Y;
                }
                return Math.Abs(a) / 2;
            }
        }

        public override Plane GetPlane() => new Plane(StartPoint, CurveNormal);
        public virtual DBObjectCollection GetOffsetCurves(double offsetDistance) => throw NotHere("GetOffsetCurves");
        public virtual DBObjectCollection GetOffsetCurvesGivenPlaneNormal(Vector3d normal, double offsetDistance) => GetOffsetCurves(offsetDistance);
        public virtual DBObjectCollection GetSplitCurves(DoubleCollection parameters) => throw NotHere("GetSplitCurves");

        public DBObjectCollection GetSplitCurves(Point3dCollection points)
        {
            var ps = new DoubleCollection();
            foreach (double t in points.Cast<Point3d>().Select(GetParameterAtPoint).OrderBy(t => t)) ps.Add(t);
            return GetSplitCurves(ps);
        }

        public virtual Curve3d GetGeCurve() => throw NotHere("GetGeCurve");
        public virtual Curve3d GetGeCurve(Tolerance tolerance) => GetGeCurve();
        public virtual void ReverseCurve() => throw NotHere("ReverseCurve");
        public virtual void Extend(double newParameter) => throw NotHere("Extend");
        public virtual void Extend(bool extendStart, Point3d toPoint) => throw NotHere("Extend");
        public virtual Curve GetProjectedCurve(Plane plane, Vector3d direction) { var c = (Curve)Clone(); c.TransformBy(Matrix3d.Projection(plane, direction)); return c; }
        public virtual Curve GetOrthoProjectedCurve(Plane plane) => GetProjectedCurve(plane, plane.Normal);
        public virtual Spline Spline => throw NotHere("Spline");
        public virtual void SetFromGeCurve(Curve3d curve) => throw NotHere("SetFromGeCurve");

        /// <summary>A database curve from a geometric one (segment, arc or circle).</summary>
        public static Curve CreateFromGeCurve(Curve3d curve)
        {
            switch (curve)
            {
                case LineSegment3d s: return new Line(s.StartPoint, s.EndPoint);
                case CircularArc3d a when a.EndAngle - a.StartAngle >= 2 * Math.PI - 1e-12: return new Circle(a.Center, a.Normal, a.Radius);
                case CircularArc3d a:
                    Vector3d x = Vector3d.XAxis.TransformBy(Matrix3d.PlaneToWorld(a.Normal));
                    double shift = x.GetAngleTo(a.ReferenceVector, a.Normal);
                    return new Arc(a.Center, a.Normal, a.Radius, a.StartAngle + shift, a.EndAngle + shift);
                default: throw new Runtime.Exception(Runtime.ErrorStatus.NotImplementedYet, "CreateFromGeCurve is not available for " + curve?.GetType().Name + ".");
            }
        }

        /// <summary>Intersections of two curves; straight pieces are exact, arcs are approximated by short chords.</summary>
        internal static IEnumerable<Point3d> Intersections(Curve a, Curve b, bool extendA, bool extendB)
        {
            IList<Point3d> pa = a.Tessellate(), pb = b.Tessellate();
            bool lineA = a is Line, lineB = b is Line;
            for (int i = 0; i + 1 < pa.Count; i++)
                for (int j = 0; j + 1 < pb.Count; j++)
                {
                    Point3d? p = SegmentIntersection(pa[i], pa[i + 1], pb[j], pb[j + 1], extendA && lineA, extendB && lineB);
                    if (p.HasValue) yield return p.Value;
                }
        }

        private static Point3d? SegmentIntersection(Point3d a0, Point3d a1, Point3d b0, Point3d b1, bool unboundedA, bool unboundedB)
        {
            Vector3d d1 = a1 - a0, d2 = b1 - b0, r = a0 - b0;
            double a = d1.DotProduct(d1), b = d1.DotProduct(d2), c = d2.DotProduct(d2), d = d1.DotProduct(r), e = d2.DotProduct(r);
            double den = a * c - b * b;
            if (a == 0 || c == 0 || Math.Abs(den) <= 1e-14 * a * c) return null;
            double s = (b * e - c * d) / den, t = (a * e - b * d) / den;
            const double eps = 1e-10;
            if (!unboundedA && (s < -eps || s > 1 + eps)) return null;
            if (!unboundedB && (t < -eps || t > 1 + eps)) return null;
            Point3d p = a0 + d1 * s, q = b0 + d2 * t;
            double scale = Math.Max(1, Math.Max(Math.Sqrt(a), Math.Sqrt(c)));
            return p.DistanceTo(q) <= 1e-8 * scale ? p : (Point3d?)null;
        }
    }
}
