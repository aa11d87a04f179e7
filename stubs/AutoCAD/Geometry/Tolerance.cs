// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>Tolerances used by the equality tests of points and vectors.</summary>
    public partial struct Tolerance
    {
        private double? equalPoint, equalVector;

        public Tolerance(double equalVector, double equalPoint) : this()
        {
            this.equalVector = equalVector;
            this.equalPoint = equalPoint;
        }

        public double EqualPoint { get => equalPoint ?? 1e-10; set => equalPoint = value; }
        public double EqualVector { get => equalVector ?? 1e-12; set => equalVector = value; }
        public static Tolerance Global { get; set; } = new Tolerance(1e-12, 1e-10);

        public override bool Equals(object obj) => obj is Tolerance t && t == this;
        public override int GetHashCode() => EqualPoint.GetHashCode() ^ EqualVector.GetHashCode();
        public static bool operator ==(Tolerance a, Tolerance b) => a.EqualPoint == b.EqualPoint && a.EqualVector == b.EqualVector;
        public static bool operator !=(Tolerance a, Tolerance b) => !(a == b);
    }
}
