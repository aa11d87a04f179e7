// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Globalization;

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A point in the plane.</summary>
    public partial struct Point2d : IFormattable
    {
        public Point2d(double x, double y) : this()
        {
            X = x; Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public static Point2d Origin => new Point2d(0, 0);

        public double this[int index]
        {
            get => index == 0 ? X : Y;
            set { if (index == 0) X = value; else Y = value; }
        }

        public Point2d Add(Vector2d v) => this + v;
        public Point2d Subtract(Vector2d v) => this - v;
        public Point2d MultiplyBy(double f) => this * f;
        public Point2d DivideBy(double f) => this / f;
        public Vector2d GetAsVector() => new Vector2d(X, Y);
        public double GetDistanceTo(Point2d p) => (p - this).Length;
        public Vector2d GetVectorTo(Point2d p) => p - this;
        public bool IsEqualTo(Point2d p) => IsEqualTo(p, Tolerance.Global);
        public bool IsEqualTo(Point2d p, Tolerance tolerance) => GetDistanceTo(p) <= tolerance.EqualPoint;
        public Point2d RotateBy(double angle, Point2d center) => TransformBy(Matrix2d.Rotation(angle, center));
        public Point2d ScaleBy(double factor, Point2d center) => center + (this - center) * factor;
        public Point2d Mirror(Line2d line) => TransformBy(Matrix2d.Mirroring(line));
        public double[] ToArray() => new[] { X, Y };
        public Point2d TransformBy(Matrix2d m) => m.Apply(this);

        public override bool Equals(object obj) => obj is Point2d p && p == this;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);
        public override string ToString() => ToString(null, CultureInfo.CurrentCulture);
        public string ToString(string format, IFormatProvider provider) => "(" + X.ToString(format, provider) + "," + Y.ToString(format, provider) + ")";

        public static Vector2d operator -(Point2d a, Point2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);
        public static Point2d operator -(Point2d a, Vector2d b) => new Point2d(a.X - b.X, a.Y - b.Y);
        public static Point2d operator +(Point2d a, Vector2d b) => new Point2d(a.X + b.X, a.Y + b.Y);
        public static Point2d operator *(Point2d a, double b) => new Point2d(a.X * b, a.Y * b);
        public static Point2d operator /(Point2d a, double b) => new Point2d(a.X / b, a.Y / b);
        public static bool operator ==(Point2d a, Point2d b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Point2d a, Point2d b) => !(a == b);
    }
}
