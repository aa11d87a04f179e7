// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A line from StartPoint (parameter 0) to EndPoint (parameter = length).</summary>
    public partial class Line : Curve
    {
        private Point3d start, end;

        public Line() { }
        public Line(Point3d start, Point3d end) { this.start = start; this.end = end; }

        public override Point3d StartPoint { get => start; set { start = value; NotifyModified(); } }
        public override Point3d EndPoint { get => end; set { end = value; NotifyModified(); } }
        public override bool Closed { get => false; set { } }
        public Vector3d Delta => end - start;
        public override double Length => Delta.Length;
        /// <summary>Angle of the line in the XY plane, 0..2pi.</summary>
        public double Angle => Delta.Convert2d().Angle;
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public double Thickness { get; set; }
        public override Vector3d CurveNormal => Normal;
        public override double EndParam => Length;
        public override Point3d GetPointAtParameter(double t) { CheckParameter(t); return Length == 0 ? start : start + Delta * (t / Length); }
        public override Vector3d GetFirstDerivative(double t) => Length == 0 ? Vector3d.XAxis : Delta.GetNormal();
        public override Vector3d GetSecondDerivative(double t) => new Vector3d();
        public override double GetDistanceAtParameter(double t) { CheckParameter(t); return t; }
        public override double GetParameterAtDistance(double d) { CheckParameter(d); return d; }
        internal override IList<Point3d> Tessellate() => new[] { start, end };
        internal override double ClosestParameter(Point3d p) => Length == 0 ? 0 : Math.Max(0, Math.Min(Length, (p - start).DotProduct(Delta.GetNormal())));
        public override Point3d GetClosestPointTo(Point3d p, bool extend) =>
            extend && Length > 0 ? start + Delta.GetNormal() * (p - start).DotProduct(Delta.GetNormal()) : GetPointAtParameter(ClosestParameter(p));
        public override void TransformBy(Matrix3d m) { start = start.TransformBy(m); end = end.TransformBy(m); Normal = Normal.TransformBy(m).GetNormal(); NotifyModified(); }
        public override Curve3d GetGeCurve() => new LineSegment3d(start, end);
        public override void ReverseCurve() { (start, end) = (end, start); NotifyModified(); }
        public override void Extend(bool extendStart, Point3d toPoint) { if (extendStart) start = toPoint; else end = toPoint; NotifyModified(); }
        public override void Extend(double newParameter)
        {
            Vector3d u = Delta.GetNormal();
            if (newParameter < 0) start = start + u * newParameter; else end = start + u * newParameter;
            NotifyModified();
        }

        /// <summary>The line moved sideways: positive to the right of its direction (direction x normal).</summary>
        public override DBObjectCollection GetOffsetCurves(double distance)
        {
            Vector3d side = Delta.CrossProduct(Normal).GetNormal() * distance;
            var res = new DBObjectCollection();
            var l = (Line)Clone(); l.start = start + side; l.end = end + side;
            res.Add(l);
            return res;
        }

        public override DBObjectCollection GetSplitCurves(DoubleCollection parameters)
        {
            var res = new DBObjectCollection();
            Point3d prev = start;
            foreach (double t in parameters)
            {
                if (t <= 0 || t >= Length) continue;
                Point3d p = GetPointAtParameter(t);
                var l = (Line)Clone(); l.start = prev; l.end = p; res.Add(l);
                prev = p;
            }
            var last = (Line)Clone(); last.start = prev; last.end = end; res.Add(last);
            return res;
        }
    }

    /// <summary>A circular arc counterclockwise about its normal from StartAngle to EndAngle (parameter = angle).</summary>
    public partial class Arc : Curve
    {
        public Arc() { Normal = Vector3d.ZAxis; }
        public Arc(Point3d center, double radius, double startAngle, double endAngle) : this(center, Vector3d.ZAxis, radius, startAngle, endAngle) { }
        public Arc(Point3d center, Vector3d normal, double radius, double startAngle, double endAngle)
        {
            Center = center; Normal = normal.GetNormal(); Radius = radius; StartAngle = startAngle; EndAngle = endAngle;
        }

        public Point3d Center { get; set; }
        public Vector3d Normal { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public double Thickness { get; set; }
        public override Vector3d CurveNormal => Normal;
        public override bool Closed { get => false; set { } }
        /// <summary>The swept angle, 0..2pi.</summary>
        public double TotalAngle { get { double a = EndAngle - StartAngle; while (a <= 0) a += 2 * Math.PI; while (a > 2 * Math.PI) a -= 2 * Math.PI; return a; } }
        public override double Length => Radius * TotalAngle;
        public override double StartParam => StartAngle;
        public override double EndParam => StartAngle + TotalAngle;
        private Matrix3d Ocs => Matrix3d.PlaneToWorld(Normal);
        public override Point3d GetPointAtParameter(double a) => Center + new Vector3d(Radius * Math.Cos(a), Radius * Math.Sin(a), 0).TransformBy(Ocs);
        public override Vector3d GetFirstDerivative(double a) => new Vector3d(-Radius * Math.Sin(a), Radius * Math.Cos(a), 0).TransformBy(Ocs);
        public override double GetDistanceAtParameter(double a) { CheckParameter(a); return Radius * (a - StartParam); }
        public override double GetParameterAtDistance(double d) { double a = StartParam + d / Radius; CheckParameter(a); return a; }
        internal override IList<Point3d> Tessellate()
        {
            var pts = new List<Point3d>();
            int n = Math.Max(8, (int)(TotalAngle / (2 * Math.PI) * 720));
            for (int i = 0; i <= n; i++) pts.Add(GetPointAtParameter(StartParam + TotalAngle * i / n));
            return pts;
        }
        public override Curve3d GetGeCurve() => new CircularArc3d(Center, Normal, Vector3d.XAxis.TransformBy(Ocs), Radius, StartAngle, StartAngle + TotalAngle);

        public override void TransformBy(Matrix3d m)
        {
            Point3d s = StartPoint.TransformBy(m), e = EndPoint.TransformBy(m), c = Center.TransformBy(m);
            Vector3d n = Normal.TransformBy(m);
            if (m.Determinant() < 0) { n = -n; (s, e) = (e, s); }
            Center = c; Normal = n.GetNormal(); Radius = (s - c).Length;
            Matrix3d w2p = Matrix3d.WorldToPlane(Normal);
            Vector3d vs = (s - c).TransformBy(w2p), ve = (e - c).TransformBy(w2p);
            StartAngle = Math.Atan2(vs.Y, vs.X); EndAngle = Math.Atan2(ve.Y, ve.X);
            if (StartAngle < 0) StartAngle += 2 * Math.PI;
            if (EndAngle < 0) EndAngle += 2 * Math.PI;
            NotifyModified();
        }

        public override DBObjectCollection GetOffsetCurves(double distance)
        {
            var a = (Arc)Clone(); a.Radius = Radius + distance;
            if (a.Radius <= 0) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "The offset leaves no arc.");
            return new DBObjectCollection { a };
        }
    }

    /// <summary>A circle about its normal (parameter = angle 0..2pi).</summary>
    public partial class Circle : Curve
    {
        public Circle() { Normal = Vector3d.ZAxis; }
        public Circle(Point3d center, Vector3d normal, double radius) { Center = center; Normal = normal.GetNormal(); Radius = radius; }

        public Point3d Center { get; set; }
        public Vector3d Normal { get; set; }
        public double Radius { get; set; }
        public double Thickness { get; set; }
        public double Diameter { get => 2 * Radius; set => Radius = value / 2; }
        public double Circumference { get => 2 * Math.PI * Radius; set => Radius = value / (2 * Math.PI); }
        public override Vector3d CurveNormal => Normal;
        public override bool Closed { get => true; set { } }
        public override double Length => Circumference;
        public override double Area => Math.PI * Radius * Radius;
        public override double EndParam => 2 * Math.PI;
        private Matrix3d Ocs => Matrix3d.PlaneToWorld(Normal);
        public override Point3d GetPointAtParameter(double a) => Center + new Vector3d(Radius * Math.Cos(a), Radius * Math.Sin(a), 0).TransformBy(Ocs);
        public override Vector3d GetFirstDerivative(double a) => new Vector3d(-Radius * Math.Sin(a), Radius * Math.Cos(a), 0).TransformBy(Ocs);
        public override double GetDistanceAtParameter(double a) { CheckParameter(a); return Radius * a; }
        public override double GetParameterAtDistance(double d) { double a = d / Radius; CheckParameter(a); return a; }
        internal override IList<Point3d> Tessellate()
        {
            var pts = new List<Point3d>();
            for (int i = 0; i <= 720; i++) pts.Add(GetPointAtParameter(2 * Math.PI * i / 720));
            return pts;
        }
        public override Curve3d GetGeCurve() => new CircularArc3d(Center, Normal, Vector3d.XAxis.TransformBy(Ocs), Radius, 0, 2 * Math.PI);

        public override void TransformBy(Matrix3d m)
        {
            Point3d c = Center.TransformBy(m);
            Radius = (GetPointAtParameter(0).TransformBy(m) - c).Length;
            Center = c; Normal = Normal.TransformBy(m).GetNormal();
            NotifyModified();
        }

        public override DBObjectCollection GetOffsetCurves(double distance)
        {
            var c = (Circle)Clone(); c.Radius = Radius + distance;
            if (c.Radius <= 0) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "The offset leaves no circle.");
            return new DBObjectCollection { c };
        }
    }
}
