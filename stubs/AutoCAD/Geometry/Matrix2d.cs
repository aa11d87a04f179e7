// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A 3x3 transformation matrix of the plane (p' = M p), stored by rows. The default value is the identity.</summary>
    public partial struct Matrix2d
    {
        private double[] m;

        public Matrix2d(double[] doubles) : this()
        {
            if (doubles == null || doubles.Length != 9) throw new ArgumentException("9 values expected", nameof(doubles));
            m = (double[])doubles.Clone();
        }

        private double[] M => m ?? new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
        public static Matrix2d Identity => new Matrix2d(new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 });

        internal Point2d Apply(Point2d p) { double[] a = M; return new Point2d(a[0] * p.X + a[1] * p.Y + a[2], a[3] * p.X + a[4] * p.Y + a[5]); }
        internal Vector2d Apply(Vector2d v) { double[] a = M; return new Vector2d(a[0] * v.X + a[1] * v.Y, a[3] * v.X + a[4] * v.Y); }

        public static Matrix2d Displacement(Vector2d v) => new Matrix2d(new double[] { 1, 0, v.X, 0, 1, v.Y, 0, 0, 1 });

        public static Matrix2d Rotation(double angle, Point2d center)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return Displacement(center.GetAsVector()) * new Matrix2d(new double[] { c, -s, 0, s, c, 0, 0, 0, 1 }) * Displacement(-center.GetAsVector());
        }

        public static Matrix2d Scaling(double factor, Point2d center) =>
            Displacement(center.GetAsVector()) * new Matrix2d(new double[] { factor, 0, 0, 0, factor, 0, 0, 0, 1 }) * Displacement(-center.GetAsVector());

        public static Matrix2d Mirroring(Line2d line)
        {
            Vector2d d = line.Direction.GetNormal();
            Point2d o = line.PointOnLine;
            var r = new double[] { 2 * d.X * d.X - 1, 2 * d.X * d.Y, 0, 2 * d.X * d.Y, 2 * d.Y * d.Y - 1, 0, 0, 0, 1 };
            return Displacement(o.GetAsVector()) * new Matrix2d(r) * Displacement(-o.GetAsVector());
        }

        public Matrix2d Inverse()
        {
            double[] a = M;
            double det = a[0] * a[4] - a[1] * a[3];
            if (Math.Abs(det) < 1e-300) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "The matrix is singular.");
            double i0 = a[4] / det, i1 = -a[1] / det, i3 = -a[3] / det, i4 = a[0] / det;
            return new Matrix2d(new double[] { i0, i1, -(i0 * a[2] + i1 * a[5]), i3, i4, -(i3 * a[2] + i4 * a[5]), 0, 0, 1 });
        }

        public static Matrix2d operator *(Matrix2d a, Matrix2d b)
        {
            double[] x = a.M, y = b.M;
            var r = new double[9];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    r[i * 3 + j] = x[i * 3] * y[j] + x[i * 3 + 1] * y[3 + j] + x[i * 3 + 2] * y[6 + j];
            return new Matrix2d(r);
        }
    }
}
