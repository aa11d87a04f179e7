// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Globalization;

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A vector in the plane.</summary>
    public partial struct Vector2d : IFormattable
    {
        public Vector2d(double x, double y) : this()
        {
            X = x; Y = y;
        }

        /// <summary>Built from a COM coordinate array or another vector.</summary>
        public Vector2d(object value) : this()
        {
            if (value is Vector2d v) this = v;
            else if (value is double[] d) this = new Vector2d(d[0], d[1]);
        }

        public double X { get; set; }
        public double Y { get; set; }
        public static Vector2d XAxis => new Vector2d(1, 0);
        public static Vector2d YAxis => new Vector2d(0, 1);

        public double this[int index]
        {
            get => index == 0 ? X : Y;
            set { if (index == 0) X = value; else Y = value; }
        }

        /// <summary>Angle from the X axis, 0..2pi.</summary>
        public double Angle
        {
            get
            {
                double a = Math.Atan2(Y, X);
                return a < 0 ? a + 2 * Math.PI : a;
            }
        }

        public double Length => Math.Sqrt(LengthSqrd);
        public double LengthSqrd => X * X + Y * Y;
        public bool IsZeroLength() => Length <= Tolerance.Global.EqualVector;

        public Vector2d Add(Vector2d v) => this + v;
        public Vector2d Subtract(Vector2d v) => this - v;
        public Vector2d MultiplyBy(double f) => this * f;
        public Vector2d Negate() => -this;
        public Vector3d Convert3d() => new Vector3d(X, Y, 0);
        public double DotProduct(Vector2d v) => X * v.X + Y * v.Y;
        public double GetAngleTo(Vector2d v) => Math.Abs(Math.Atan2(X * v.Y - Y * v.X, DotProduct(v)));
        public Vector2d GetNormal() { double l = Length; return l == 0 ? this : this / l; }
        public Vector2d GetPerpendicularVector() => new Vector2d(-Y, X);
        public bool IsCodirectionalTo(Vector2d v) => IsParallelTo(v) && DotProduct(v) > 0;
        public bool IsEqualTo(Vector2d v) => (this - v).Length <= Tolerance.Global.EqualVector;
        public bool IsParallelTo(Vector2d v) => Math.Abs(GetNormal().X * v.GetNormal().Y - GetNormal().Y * v.GetNormal().X) <= Tolerance.Global.EqualVector;
        public Vector2d RotateBy(double angle) => new Vector2d(X * Math.Cos(angle) - Y * Math.Sin(angle), X * Math.Sin(angle) + Y * Math.Cos(angle));
        public Vector2d TransformBy(Matrix2d m) => m.Apply(this);

        public override bool Equals(object obj) => obj is Vector2d v && v == this;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);
        public override string ToString() => ToString(null, CultureInfo.CurrentCulture);
        public string ToString(string format, IFormatProvider provider) => "(" + X.ToString(format, provider) + "," + Y.ToString(format, provider) + ")";

        public static Vector2d operator +(Vector2d a, Vector2d b) => new Vector2d(a.X + b.X, a.Y + b.Y);
        public static Vector2d operator -(Vector2d a, Vector2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);
        public static Vector2d operator *(Vector2d a, double b) => new Vector2d(a.X * b, a.Y * b);
        public static Vector2d operator *(double a, Vector2d b) => b * a;
        public static Vector2d operator /(Vector2d a, double b) => new Vector2d(a.X / b, a.Y / b);
        public static Vector2d operator -(Vector2d a) => new Vector2d(-a.X, -a.Y);
        public static bool operator ==(Vector2d a, Vector2d b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Vector2d a, Vector2d b) => !(a == b);
    }
}
