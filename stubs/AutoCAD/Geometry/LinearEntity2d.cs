// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A straight 2D curve: PointOnLine + t * Direction (a segment runs over t in 0..1).</summary>
    public partial class LinearEntity2d : Curve2d
    {
        public LinearEntity2d() { }

        public virtual Vector2d Direction { get; set; } = Vector2d.XAxis;
        public virtual Point2d PointOnLine { get; set; }
        internal virtual bool IsParameterInside(double t) => true;
        public override Point2d EvaluatePoint(double parameter) => PointOnLine + Direction * parameter;

        /// <summary>Intersection with another line or segment; empty when parallel or outside a segment.</summary>
        public virtual Point2d[] IntersectWith(LinearEntity2d line)
        {
            Vector2d d1 = Direction, d2 = line.Direction, r = line.PointOnLine - PointOnLine;
            double den = d1.X * d2.Y - d1.Y * d2.X;
            if (Math.Abs(den) < 1e-15) return new Point2d[0];
            double s = (r.X * d2.Y - r.Y * d2.X) / den, t = (r.X * d1.Y - r.Y * d1.X) / den;
            if (!IsParameterInside(s) || !line.IsParameterInside(t)) return new Point2d[0];
            return new[] { EvaluatePoint(s) };
        }

        public virtual bool IsParallelTo(LinearEntity2d line) => Direction.IsParallelTo(line.Direction);
    }
}
