// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>Scale factors along X, Y and Z.</summary>
    public partial struct Scale3d
    {
        public Scale3d(double factor) : this(factor, factor, factor) { }

        public Scale3d(double x, double y, double z) : this()
        {
            X = x; Y = y; Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public override bool Equals(object obj) => obj is Scale3d s && s == this;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public static Scale3d operator *(Scale3d a, double b) => new Scale3d(a.X * b, a.Y * b, a.Z * b);
        public static bool operator ==(Scale3d a, Scale3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Scale3d a, Scale3d b) => !(a == b);
    }
}
