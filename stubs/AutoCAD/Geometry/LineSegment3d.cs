// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A segment from StartPoint (parameter 0) to EndPoint (parameter 1).</summary>
    public partial class LineSegment3d : LinearEntity3d
    {
        public LineSegment3d() { }
        public LineSegment3d(Point3d start, Point3d end) { Set(start, end); }

        public virtual void Set(Point3d start, Point3d end) { basePoint = start; direction = end - start; }
        public override Point3d StartPoint => basePoint;
        public override Point3d EndPoint => basePoint + direction;
        public virtual Point3d MidPoint => basePoint + direction * 0.5;
        public virtual double Length => direction.Length;
        public override Interval GetInterval() => new Interval(0, 1, 1e-12);
        internal override bool IsParameterInside(double t) => t >= 0 && t <= 1;
        public override double GetLength(double fromParameter, double toParameter) => direction.Length * System.Math.Abs(toParameter - fromParameter);
        /// <summary>The point (1 - t) * start + t * end.</summary>
        public virtual Point3d BaryComb(double t) => basePoint + direction * t;
        public virtual Plane GetBisector() => new Plane(MidPoint, direction);
        public override Curve3d GetReverseParameterDirection() { Set(EndPoint, StartPoint); return this; }
    }
}
