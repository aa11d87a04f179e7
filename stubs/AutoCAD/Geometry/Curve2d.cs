// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>Base of the 2D geometric curves: a parametric curve over GetInterval().</summary>
    public partial class Curve2d : Entity2d
    {
        public Curve2d() { }

        public virtual Point2d EvaluatePoint(double parameter) => throw new NotSupportedException(GetType().Name + ".EvaluatePoint");
        public virtual Interval GetInterval() => new Interval();
        public virtual Point2d StartPoint => EvaluatePoint(GetInterval().LowerBound);
        public virtual Point2d EndPoint => EvaluatePoint(GetInterval().UpperBound);

        public virtual double GetLength(double fromParameter, double toParameter)
        {
            const int n = 256;
            double len = 0;
            Point2d prev = EvaluatePoint(fromParameter);
            for (int i = 1; i <= n; i++)
            {
                Point2d p = EvaluatePoint(fromParameter + (toParameter - fromParameter) * i / n);
                len += prev.GetDistanceTo(p);
                prev = p;
            }
            return len;
        }

        public virtual Point2d[] GetSamplePoints(int count)
        {
            Interval iv = GetInterval();
            var pts = new Point2d[Math.Max(2, count)];
            for (int i = 0; i < pts.Length; i++) pts[i] = EvaluatePoint(iv.LowerBound + iv.Length * i / (pts.Length - 1));
            return pts;
        }

        public virtual double GetParameterOf(Point2d point)
        {
            Interval iv = GetInterval();
            double best = iv.LowerBound, bestD = double.MaxValue;
            for (int i = 0; i <= 1000; i++)
            {
                double t = iv.LowerBound + iv.Length * i / 1000;
                double d = EvaluatePoint(t).GetDistanceTo(point);
                if (d < bestD) { bestD = d; best = t; }
            }
            return best;
        }

        public virtual double GetDistanceTo(Point2d point) => EvaluatePoint(GetParameterOf(point)).GetDistanceTo(point);
        public virtual bool IsOn(Point2d point) => GetDistanceTo(point) <= Tolerance.Global.EqualPoint;
    }
}
