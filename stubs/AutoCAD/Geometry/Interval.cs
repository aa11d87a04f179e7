// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A parameter interval of a curve.</summary>
    public partial class Interval
    {
        public Interval() { LowerBound = double.NegativeInfinity; UpperBound = double.PositiveInfinity; }
        public Interval(double lower, double upper, double tolerance) { LowerBound = lower; UpperBound = upper; Tolerance = tolerance; }

        public virtual double LowerBound { get; set; }
        public virtual double UpperBound { get; set; }
        public virtual double Tolerance { get; set; } = 1e-12;
        public virtual double Length => UpperBound - LowerBound;
        public virtual double Element => LowerBound;
        public virtual bool IsBounded => !double.IsInfinity(LowerBound) && !double.IsInfinity(UpperBound);
        public virtual bool Contains(double value) => value >= LowerBound - Tolerance && value <= UpperBound + Tolerance;
    }
}
