// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>
    /// A 4x4 transformation matrix acting on column vectors (p' = M p), stored by rows.
    /// The default value is the identity.
    /// </summary>
    public partial struct Matrix3d
    {
        private double[] m;   // 16 values by rows; null stands for the identity

        public Matrix3d(double[] doubles) : this()
        {
            if (doubles == null || doubles.Length != 16) throw new ArgumentException("16 values expected", nameof(doubles));
            m = (double[])doubles.Clone();
        }

        private double[] M => m ?? IdentityArray();
        private static double[] IdentityArray() => new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

        public static Matrix3d Identity => new Matrix3d(IdentityArray());

        public double this[int row, int column]
        {
            get => M[row * 4 + column];
            set { if (m == null) m = IdentityArray(); m[row * 4 + column] = value; }
        }

        public double ElementAt(int row, int column) => this[row, column];
        public double get_ElementAt(int row, int column) => this[row, column];
        public double[] ToArray() => (double[])M.Clone();

        internal Point3d Apply(Point3d p)
        {
            double[] a = M;
            double x = a[0] * p.X + a[1] * p.Y + a[2] * p.Z + a[3];
            double y = a[4] * p.X + a[5] * p.Y + a[6] * p.Z + a[7];
            double z = a[8] * p.X + a[9] * p.Y + a[10] * p.Z + a[11];
            double w = a[12] * p.X + a[13] * p.Y + a[14] * p.Z + a[15];
            return w == 1 || w == 0 ? new Point3d(x, y, z) : new Point3d(x / w, y / w, z / w);
        }

        internal Vector3d Apply(Vector3d v)
        {
            double[] a = M;
            return new Vector3d(a[0] * v.X + a[1] * v.Y + a[2] * v.Z,
                                a[4] * v.X + a[5] * v.Y + a[6] * v.Z,
                                a[8] * v.X + a[9] * v.Y + a[10] * v.Z);
        }

        /// <summary>Origin and axes of the transformed world coordinate system.</summary>
        public CoordinateSystem3d CoordinateSystem3d =>
            new CoordinateSystem3d(new Point3d(this[0, 3], this[1, 3], this[2, 3]),
                                   new Vector3d(this[0, 0], this[1, 0], this[2, 0]),
                                   new Vector3d(this[0, 1], this[1, 1], this[2, 1]));

        public Vector3d Translation => new Vector3d(this[0, 3], this[1, 3], this[2, 3]);
        public Vector3d Normal => CoordinateSystem3d.Zaxis.GetNormal();
        public bool IsInverted => Determinant() < 0;

        public static Matrix3d Displacement(Vector3d v) =>
            new Matrix3d(new double[] { 1, 0, 0, v.X, 0, 1, 0, v.Y, 0, 0, 1, v.Z, 0, 0, 0, 1 });

        /// <summary>Rotation by angle (radians, counterclockwise looking down the axis) about an axis through center.</summary>
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            Vector3d u = axis.GetNormal();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            var r = new double[]
            {
                t * u.X * u.X + c,       t * u.X * u.Y - s * u.Z, t * u.X * u.Z + s * u.Y, 0,
                t * u.X * u.Y + s * u.Z, t * u.Y * u.Y + c,       t * u.Y * u.Z - s * u.X, 0,
                t * u.X * u.Z - s * u.Y, t * u.Y * u.Z + s * u.X, t * u.Z * u.Z + c,       0,
                0, 0, 0, 1
            };
            var rot = new Matrix3d(r);
            return Displacement(center.GetAsVector()) * rot * Displacement(-center.GetAsVector());
        }

        public static Matrix3d Scaling(double factor, Point3d center)
        {
            var s = new Matrix3d(new double[] { factor, 0, 0, 0, 0, factor, 0, 0, 0, 0, factor, 0, 0, 0, 0, 1 });
            return Displacement(center.GetAsVector()) * s * Displacement(-center.GetAsVector());
        }

        /// <summary>Mirroring in a plane, about a line, or through a point.</summary>
        public static Matrix3d Mirroring(Entity3d entity)
        {
            if (entity is PlanarEntity plane)
            {
                Vector3d n = plane.Normal.GetNormal();
                Point3d o = plane.PointOnPlane;
                var r = new double[]
                {
                    1 - 2 * n.X * n.X, -2 * n.X * n.Y, -2 * n.X * n.Z, 0,
                    -2 * n.X * n.Y, 1 - 2 * n.Y * n.Y, -2 * n.Y * n.Z, 0,
                    -2 * n.X * n.Z, -2 * n.Y * n.Z, 1 - 2 * n.Z * n.Z, 0,
                    0, 0, 0, 1
                };
                return Displacement(o.GetAsVector()) * new Matrix3d(r) * Displacement(-o.GetAsVector());
            }
            if (entity is LinearEntity3d line)
                return Rotation(Math.PI, line.Direction, line.PointOnLine);
            throw new ArgumentException("Mirroring needs a plane or a line.", nameof(entity));
        }

        public static Matrix3d Mirroring(Point3d point) => Scaling(-1, point);

        /// <summary>Maps the coordinate system (fromOrigin, fromX, fromY, fromZ) onto (toOrigin, toX, toY, toZ).</summary>
        public static Matrix3d AlignCoordinateSystem(Point3d fromOrigin, Vector3d fromXAxis, Vector3d fromYAxis, Vector3d fromZAxis,
                                                     Point3d toOrigin, Vector3d toXAxis, Vector3d toYAxis, Vector3d toZAxis)
        {
            return FromAxes(toOrigin, toXAxis, toYAxis, toZAxis) * FromAxes(fromOrigin, fromXAxis, fromYAxis, fromZAxis).Inverse();
        }

        internal static Matrix3d FromAxes(Point3d o, Vector3d x, Vector3d y, Vector3d z) =>
            new Matrix3d(new double[] { x.X, y.X, z.X, o.X, x.Y, y.Y, z.Y, o.Y, x.Z, y.Z, z.Z, o.Z, 0, 0, 0, 1 });

        /// <summary>From the coordinate system of the plane (arbitrary axis rule for its X axis) to the world.</summary>
        public static Matrix3d PlaneToWorld(Vector3d normal) => PlaneToWorld(new Plane(Point3d.Origin, normal));

        public static Matrix3d PlaneToWorld(Plane plane)
        {
            CoordinateSystem3d cs = plane.GetCoordinateSystem();
            return FromAxes(cs.Origin, cs.Xaxis, cs.Yaxis, cs.Zaxis);
        }

        public static Matrix3d WorldToPlane(Vector3d normal) => PlaneToWorld(normal).Inverse();
        public static Matrix3d WorldToPlane(Plane plane) => PlaneToWorld(plane).Inverse();

        /// <summary>Parallel projection onto the plane along the direction.</summary>
        public static Matrix3d Projection(Plane plane, Vector3d projectDirection)
        {
            Vector3d n = plane.Normal.GetNormal();
            Vector3d d = projectDirection;
            double dn = d.DotProduct(n);
            if (Math.Abs(dn) < 1e-300) throw new ArgumentException("The direction is parallel to the plane.");
            Point3d o = plane.PointOnPlane;
            double on = o.GetAsVector().DotProduct(n);
            // p' = p - d * ((p - o).n / d.n)
            var r = new double[16];
            for (int i = 0; i < 3; i++)
            {
                double di = d[i] / dn;
                for (int j = 0; j < 3; j++) r[i * 4 + j] = (i == j ? 1 : 0) - di * n[j];
                r[i * 4 + 3] = di * on;
            }
            r[15] = 1;
            return new Matrix3d(r);
        }

        public Matrix3d PreMultiplyBy(Matrix3d left) => left * this;
        public Matrix3d PostMultiplyBy(Matrix3d right) => this * right;

        public Matrix3d Transpose()
        {
            var r = new double[16];
            for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) r[j * 4 + i] = this[i, j];
            return new Matrix3d(r);
        }

        public double Determinant()
        {
            double[] a = M;
            double d = 0;
            for (int c = 0; c < 4; c++) d += (c % 2 == 0 ? 1 : -1) * a[c] * Minor3(a, 0, c);
            return d;
        }

        private static double Minor3(double[] a, int row, int col)
        {
            var s = new double[9];
            int k = 0;
            for (int i = 0; i < 4; i++)
            {
                if (i == row) continue;
                for (int j = 0; j < 4; j++) if (j != col) s[k++] = a[i * 4 + j];
            }
            return s[0] * (s[4] * s[8] - s[5] * s[7]) - s[1] * (s[3] * s[8] - s[5] * s[6]) + s[2] * (s[3] * s[7] - s[4] * s[6]);
        }

        /// <summary>Inverse by Gauss-Jordan elimination with partial pivoting.</summary>
        public Matrix3d Inverse()
        {
            double[] a = ToArray();
            double[] inv = IdentityArray();
            for (int c = 0; c < 4; c++)
            {
                int p = c;
                for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r * 4 + c]) > Math.Abs(a[p * 4 + c])) p = r;
                if (Math.Abs(a[p * 4 + c]) < 1e-300) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "The matrix is singular.");
                if (p != c)
                    for (int j = 0; j < 4; j++)
                    {
                        (a[c * 4 + j], a[p * 4 + j]) = (a[p * 4 + j], a[c * 4 + j]);
                        (inv[c * 4 + j], inv[p * 4 + j]) = (inv[p * 4 + j], inv[c * 4 + j]);
                    }
                double f = a[c * 4 + c];
                for (int j = 0; j < 4; j++) { a[c * 4 + j] /= f; inv[c * 4 + j] /= f; }
                for (int r = 0; r < 4; r++)
                {
                    if (r == c) continue;
                    double g = a[r * 4 + c];
                    if (g == 0) continue;
                    for (int j = 0; j < 4; j++) { a[r * 4 + j] -= g * a[c * 4 + j]; inv[r * 4 + j] -= g * inv[c * 4 + j]; }
                }
            }
            return new Matrix3d(inv);
        }

        /// <summary>The largest scale of the three axes.</summary>
        public double GetScale()
        {
            CoordinateSystem3d cs = CoordinateSystem3d;
            return Math.Max(cs.Xaxis.Length, Math.Max(cs.Yaxis.Length, cs.Zaxis.Length));
        }

        public bool IsScaledOrtho()
        {
            CoordinateSystem3d cs = CoordinateSystem3d;
            return cs.Xaxis.IsPerpendicularTo(cs.Yaxis) && cs.Yaxis.IsPerpendicularTo(cs.Zaxis) && cs.Xaxis.IsPerpendicularTo(cs.Zaxis);
        }

        public bool IsUniscaledOrtho()
        {
            CoordinateSystem3d cs = CoordinateSystem3d;
            double l = cs.Xaxis.Length;
            return IsScaledOrtho() && Math.Abs(cs.Yaxis.Length - l) < 1e-9 && Math.Abs(cs.Zaxis.Length - l) < 1e-9;
        }

        public bool IsEqualTo(Matrix3d other) => IsEqualTo(other, Tolerance.Global);
        public bool IsEqualTo(Matrix3d other, Tolerance tolerance)
        {
            for (int i = 0; i < 16; i++) if (Math.Abs(M[i] - other.M[i]) > tolerance.EqualVector * 1000) return false;
            return true;
        }

        public override bool Equals(object obj) => obj is Matrix3d o && o == this;
        public override int GetHashCode() { int h = 0; foreach (double d in M) h = h * 31 + d.GetHashCode(); return h; }
        public override string ToString() => "(" + string.Join(",", M) + ")";

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            double[] x = a.M, y = b.M;
            var r = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i * 4 + j] = x[i * 4] * y[j] + x[i * 4 + 1] * y[4 + j] + x[i * 4 + 2] * y[8 + j] + x[i * 4 + 3] * y[12 + j];
            return new Matrix3d(r);
        }

        public static bool operator ==(Matrix3d a, Matrix3d b)
        {
            for (int i = 0; i < 16; i++) if (a.M[i] != b.M[i]) return false;
            return true;
        }

        public static bool operator !=(Matrix3d a, Matrix3d b) => !(a == b);
    }
}
