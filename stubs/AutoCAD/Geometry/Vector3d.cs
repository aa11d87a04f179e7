// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Globalization;

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A vector in 3D space.</summary>
    public partial struct Vector3d : IFormattable
    {
        public Vector3d(double x, double y, double z) : this()
        {
            X = x; Y = y; Z = z;
        }

        /// <summary>Built from a COM coordinate array (double[3]) or another vector.</summary>
        public Vector3d(object value) : this()
        {
            if (value is Vector3d v) this = v;
            else if (value is double[] d) this = new Vector3d(d[0], d[1], d.Length > 2 ? d[2] : 0);
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);

        public double this[int index]
        {
            get => index == 0 ? X : index == 1 ? Y : Z;
            set { if (index == 0) X = value; else if (index == 1) Y = value; else Z = value; }
        }

        public double Length => Math.Sqrt(LengthSqrd);
        public double LengthSqrd => X * X + Y * Y + Z * Z;
        public bool IsUnitLength => Math.Abs(Length - 1.0) <= Tolerance.Global.EqualVector;
        public Vector3d Normal => GetNormal();
        public Vector3d Normalize => GetNormal();

        public Vector3d Add(Vector3d v) => this + v;
        public Vector3d Subtract(Vector3d v) => this - v;
        public Vector3d MultiplyBy(double f) => this * f;
        public Vector3d DivideBy(double f) => this / f;
        public Vector3d Negate() => -this;
        public Vector2d Convert2d() => new Vector2d(X, Y);
        public double DotProduct(Vector3d v) => X * v.X + Y * v.Y + Z * v.Z;
        public Vector3d CrossProduct(Vector3d v) => new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);

        public Vector3d GetNormal()
        {
            double l = Length;
            return l == 0 ? this : this / l;
        }

        /// <summary>Angle between the two vectors, 0..pi.</summary>
        public double GetAngleTo(Vector3d v)
        {
            double l = Length * v.Length;
            if (l == 0) return 0;
            return Math.Atan2(CrossProduct(v).Length, DotProduct(v));
        }

        /// <summary>Angle from this vector to v, counterclockwise about the reference axis, 0..2pi.</summary>
        public double GetAngleTo(Vector3d v, Vector3d referenceAxis)
        {
            double a = GetAngleTo(v);
            if (CrossProduct(v).DotProduct(referenceAxis) < 0) a = 2 * Math.PI - a;
            return a >= 2 * Math.PI ? 0 : a;
        }

        /// <summary>Angle of the vector projected on the plane, measured from the plane's X axis about its normal.</summary>
        public double AngleOnPlane(PlanarEntity plane)
        {
            CoordinateSystem3d cs = plane.GetCoordinateSystem();
            double a = Math.Atan2(DotProduct(cs.Yaxis), DotProduct(cs.Xaxis));
            return a < 0 ? a + 2 * Math.PI : a;
        }

        /// <summary>A vector perpendicular to this one (arbitrary axis rule).</summary>
        public Vector3d GetPerpendicularVector()
        {
            Vector3d n = GetNormal();
            Vector3d other = Math.Abs(n.X) < 1.0 / 64 && Math.Abs(n.Y) < 1.0 / 64 ? YAxis : ZAxis;
            return other.CrossProduct(n).GetNormal();
        }

        public bool IsZeroLength() => IsZeroLength(Tolerance.Global);
        public bool IsZeroLength(Tolerance tolerance) => Length <= tolerance.EqualVector;
        public bool IsEqualTo(Vector3d v) => IsEqualTo(v, Tolerance.Global);
        public bool IsEqualTo(Vector3d v, Tolerance tolerance) => (this - v).Length <= tolerance.EqualVector;
        public bool IsParallelTo(Vector3d v) => IsParallelTo(v, Tolerance.Global);
        public bool IsParallelTo(Vector3d v, Tolerance tolerance) =>
            GetNormal().CrossProduct(v.GetNormal()).Length <= tolerance.EqualVector;
        public bool IsCodirectionalTo(Vector3d v) => IsCodirectionalTo(v, Tolerance.Global);
        public bool IsCodirectionalTo(Vector3d v, Tolerance tolerance) => IsParallelTo(v, tolerance) && DotProduct(v) > 0;
        public bool IsPerpendicularTo(Vector3d v) => IsPerpendicularTo(v, Tolerance.Global);
        public bool IsPerpendicularTo(Vector3d v, Tolerance tolerance) => Math.Abs(GetNormal().DotProduct(v.GetNormal())) <= tolerance.EqualVector;
        public Vector3d Mirror(Vector3d normalToPlane)
        {
            Vector3d n = normalToPlane.GetNormal();
            return this - n * (2 * DotProduct(n));
        }
        public Vector3d OrthoProject(Vector3d planeNormal)
        {
            Vector3d n = planeNormal.GetNormal();
            return this - n * DotProduct(n);
        }
        public Vector3d Project(Vector3d planeNormal, Vector3d projectDirection)
        {
            double d = projectDirection.DotProduct(planeNormal);
            return d == 0 ? this : this - projectDirection * (DotProduct(planeNormal) / d);
        }
        public Vector3d RotateBy(double angle, Vector3d axis) => TransformBy(Matrix3d.Rotation(angle, axis, Point3d.Origin));
        public double[] ToArray() => new[] { X, Y, Z };
        public Vector3d TransformBy(Matrix3d m) => m.Apply(this);

        public override bool Equals(object obj) => obj is Vector3d v && v == this;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public override string ToString() => ToString(null, CultureInfo.CurrentCulture);
        public string ToString(string format, IFormatProvider provider) =>
            "(" + X.ToString(format, provider) + "," + Y.ToString(format, provider) + "," + Z.ToString(format, provider) + ")";

        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3d operator *(Vector3d a, double b) => new Vector3d(a.X * b, a.Y * b, a.Z * b);
        public static Vector3d operator *(double a, Vector3d b) => b * a;
        public static Vector3d operator /(Vector3d a, double b) => new Vector3d(a.X / b, a.Y / b, a.Z / b);
        public static Vector3d operator -(Vector3d a) => new Vector3d(-a.X, -a.Y, -a.Z);
        public static Vector3d operator *(Matrix3d a, Vector3d b) => b.TransformBy(a);
        public static bool operator ==(Vector3d a, Vector3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Vector3d a, Vector3d b) => !(a == b);
    }
}
