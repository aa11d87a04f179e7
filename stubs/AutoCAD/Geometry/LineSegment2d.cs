// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A 2D segment from StartPoint (parameter 0) to EndPoint (parameter 1).</summary>
    public partial class LineSegment2d : LinearEntity2d
    {
        public LineSegment2d() { }
        public LineSegment2d(Point2d start, Point2d end) { PointOnLine = start; Direction = end - start; }

        public override Point2d StartPoint => PointOnLine;
        public override Point2d EndPoint => PointOnLine + Direction;
        public virtual Point2d MidPoint => PointOnLine + Direction * 0.5;
        public virtual double Length => Direction.Length;
        public override Interval GetInterval() => new Interval(0, 1, 1e-12);
        internal override bool IsParameterInside(double t) => t >= -1e-12 && t <= 1 + 1e-12;
        public virtual Point2d BaryComb(double t) => PointOnLine + Direction * t;
    }
}
