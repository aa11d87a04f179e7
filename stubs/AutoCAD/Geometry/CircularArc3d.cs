// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A circular arc: center, normal, reference vector, radius, start and end angle (radians, parameter = angle).</summary>
    public partial class CircularArc3d : Curve3d
    {
        public CircularArc3d() { Normal = Vector3d.ZAxis; ReferenceVector = Vector3d.XAxis; EndAngle = 2 * Math.PI; }

        public CircularArc3d(Point3d center, Vector3d normal, double radius)
        {
            Center = center; Normal = normal.GetNormal(); Radius = radius;
            ReferenceVector = normal.GetPerpendicularVector(); StartAngle = 0; EndAngle = 2 * Math.PI;
        }

        public CircularArc3d(Point3d center, Vector3d normal, Vector3d referenceVector, double radius, double startAngle, double endAngle)
        {
            Center = center; Normal = normal.GetNormal(); ReferenceVector = referenceVector.GetNormal(); Radius = radius;
            StartAngle = startAngle; EndAngle = endAngle;
        }

        /// <summary>Arc through three points, from the first to the third.</summary>
        public CircularArc3d(Point3d start, Point3d middle, Point3d end)
        {
            Vector3d a = middle - start, b = end - start;
            Vector3d n = a.CrossProduct(b);
            if (n.Length < 1e-14) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "The three points are collinear.");
            Vector3d toCenter = (n.CrossProduct(a) * b.LengthSqrd + b.CrossProduct(n) * a.LengthSqrd) / (2 * n.LengthSqrd);
            Center = start + toCenter;
            Radius = toCenter.Length;
            Normal = n.GetNormal();
            ReferenceVector = (start - Center).GetNormal();
            StartAngle = 0;
            EndAngle = AngleOf(end);
        }

        public virtual Point3d Center { get; set; }
        public virtual Vector3d Normal { get; set; }
        public virtual Vector3d ReferenceVector { get; set; }
        public virtual double Radius { get; set; }
        public virtual double StartAngle { get; set; }
        public virtual double EndAngle { get; set; }

        private double AngleOf(Point3d p)
        {
            Vector3d d = p - Center;
            Vector3d y = Normal.CrossProduct(ReferenceVector);
            double a = Math.Atan2(d.DotProduct(y), d.DotProduct(ReferenceVector));
            return a < 0 ? a + 2 * Math.PI : a;
        }

        public override Point3d EvaluatePoint(double angle)
        {
            Vector3d y = Normal.CrossProduct(ReferenceVector);
            return Center + ReferenceVector * (Radius * Math.Cos(angle)) + y * (Radius * Math.Sin(angle));
        }

        public override Interval GetInterval() => new Interval(StartAngle, EndAngle, 1e-12);
        public override double GetLength(double fromParameter, double toParameter) => Radius * Math.Abs(toParameter - fromParameter);
        public virtual Plane GetPlane() => new Plane(Center, Normal);

        /// <summary>Intersections with a line or segment lying in the plane of the arc.</summary>
        public virtual Point3d[] IntersectWith(LinearEntity3d line)
        {
            Vector3d d = line.Direction, f = line.PointOnLine - Center;
            double a = d.DotProduct(d), b = 2 * f.DotProduct(d), c = f.DotProduct(f) - Radius * Radius;
            double disc = b * b - 4 * a * c;
            if (a == 0 || disc < 0) return new Point3d[0];
            var res = new System.Collections.Generic.List<Point3d>();
            foreach (double t in new[] { (-b - Math.Sqrt(disc)) / (2 * a), (-b + Math.Sqrt(disc)) / (2 * a) })
            {
                if (!line.IsParameterInside(t)) continue;
                Point3d p = line.EvaluatePoint(t);
                if (Math.Abs((p - Center).DotProduct(Normal)) > 1e-9) continue;
                if (OnArc(AngleOf(p)) && !res.Exists(q => q.IsEqualTo(p))) res.Add(p);
            }
            return res.ToArray();
        }

        private bool OnArc(double angle)
        {
            double span = EndAngle - StartAngle;
            double rel = angle - StartAngle;
            while (rel < 0) rel += 2 * Math.PI;
            while (rel > 2 * Math.PI) rel -= 2 * Math.PI;
            return rel <= span + 1e-12;
        }

        public override double GetParameterOf(Point3d point)
        {
            double a = AngleOf(point);
            while (a < StartAngle) a += 2 * Math.PI;
            return a;
        }

        public override Entity3d TransformBy(Matrix3d m)
        {
            Point3d c = Center.TransformBy(m);
            Vector3d r = (Center + ReferenceVector * Radius).TransformBy(m) - c;
            Vector3d y = (Center + Normal.CrossProduct(ReferenceVector) * Radius).TransformBy(m) - c;
            Center = c; Radius = r.Length; ReferenceVector = r.GetNormal(); Normal = r.CrossProduct(y).GetNormal();
            return this;
        }
    }
}
