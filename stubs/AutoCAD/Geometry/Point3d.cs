// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Globalization;

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A point in 3D space.</summary>
    public partial struct Point3d : IFormattable
    {
        public Point3d(double x, double y, double z) : this()
        {
            X = x; Y = y; Z = z;
        }

        /// <summary>Built from a COM coordinate array (double[3]) or another point.</summary>
        public Point3d(object value) : this()
        {
            if (value is Point3d p) this = p;
            else if (value is double[] d) this = new Point3d(d);
            else if (value is Array a) this = new Point3d(Convert.ToDouble(a.GetValue(0)), Convert.ToDouble(a.GetValue(1)), a.Length > 2 ? Convert.ToDouble(a.GetValue(2)) : 0);
        }

        public Point3d(double[] doubles) : this(doubles[0], doubles[1], doubles.Length > 2 ? doubles[2] : 0) { }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public static Point3d Origin => new Point3d(0, 0, 0);

        public double this[int index]
        {
            get => index == 0 ? X : index == 1 ? Y : Z;
            set { if (index == 0) X = value; else if (index == 1) Y = value; else Z = value; }
        }

        public Point3d Add(Vector3d v) => this + v;
        public Point3d Subtract(Vector3d v) => this - v;
        public Point3d MultiplyBy(double f) => this * f;
        public Point3d DivideBy(double f) => this / f;
        public Point2d Convert2d(Plane plane) => plane.ParameterOf(this);
        public double DistanceTo(Point3d p) => (p - this).Length;
        public Vector3d GetAsVector() => new Vector3d(X, Y, Z);
        public Vector3d GetVectorTo(Point3d p) => p - this;
        public bool IsEqualTo(Point3d p) => IsEqualTo(p, Tolerance.Global);
        public bool IsEqualTo(Point3d p, Tolerance tolerance) => DistanceTo(p) <= tolerance.EqualPoint;
        public Point3d Mirror(Plane plane) => TransformBy(Matrix3d.Mirroring(plane));
        public Point3d OrthoProject(Plane plane) => plane.ClosestPointTo(this);
        public Point3d Project(Plane plane, Vector3d direction) => TransformBy(Matrix3d.Projection(plane, direction));
        public Point3d RotateBy(double angle, Vector3d axis, Point3d center) => TransformBy(Matrix3d.Rotation(angle, axis, center));
        public Point3d ScaleBy(double factor, Point3d center) => TransformBy(Matrix3d.Scaling(factor, center));
        public double[] ToArray() => new[] { X, Y, Z };
        public Point3d TransformBy(Matrix3d m) => m.Apply(this);

        public override bool Equals(object obj) => obj is Point3d p && p == this;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public override string ToString() => ToString(null, CultureInfo.CurrentCulture);
        public string ToString(IFormatProvider provider) => ToString(null, provider);
        public string ToString(string format, IFormatProvider provider) =>
            "(" + X.ToString(format, provider) + "," + Y.ToString(format, provider) + "," + Z.ToString(format, provider) + ")";

        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3d operator -(Point3d a, Vector3d b) => new Point3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3d operator +(Point3d a, Vector3d b) => new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Point3d operator *(Point3d a, double b) => new Point3d(a.X * b, a.Y * b, a.Z * b);
        public static Point3d operator *(double a, Point3d b) => b * a;
        public static Point3d operator /(Point3d a, double b) => new Point3d(a.X / b, a.Y / b, a.Z / b);
        public static Point3d operator *(Matrix3d a, Point3d b) => b.TransformBy(a);
        public static bool operator ==(Point3d a, Point3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Point3d a, Point3d b) => !(a == b);
    }
}
