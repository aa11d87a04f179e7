/*
 * Represents a line by a normal (Nx, Ny) and a Distance, so that points with Nx*x + Ny*y =
 * Distance lie on it; the constructor and every setter run each component through
 * Checks.CheckDouble. Estimate fits a line either through two points or, for three or more,
 * through the principal axis of the points about their mean. GetDerivatives performs the same kind
 * of centered-sum fit while pushing a derivative for each of packetSize parameters through every
 * intermediate value. Equals is exact per component, while AlmostEqual compares with Precision
 * tolerances, and GetPoints samples evenly spaced points between two endpoints.
 */
using CalneDor.Core;
using MathNet.Numerics;
using System;

namespace CalneDor.Base.Math.Geometry
{
    /// <summary>
    /// Line represented as ax+by=c.  Where a^2+b^2=1.
    /// </summary>
    public struct Line : IEquatable<Line>
    {
        #region Static Fields
        /// <summary>
        /// A (0, 0, 0) Line.
        /// </summary>
        public static readonly Line Zero = new Line(0, 0, 0);

        #endregion Static Fields

        #region Fields
        /// <summary>
        /// Normal x component, exposed as Nx.
        /// </summary>
        private double a;

        /// <summary>
        /// Normal y component, exposed as Ny.
        /// </summary>
        private double b;

        /// <summary>
        /// Right-hand side of the equation, exposed as Distance.
        /// </summary>
        private double c;

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the values as given: the unit-length rule in the summary is not enforced here, so
        /// callers building a line by hand must normalise it themselves.
        /// </summary>
        public Line(double nx, double ny, double d)
        {
            Checks.CheckDouble(nx);
            Checks.CheckDouble(ny);
            Checks.CheckDouble(d);

            a = nx;
            b = ny;
            c = d;
        }

        #endregion Constructors

        #region Properties

        public double Nx
        {
            get { return a; }
            set
            {
                Checks.CheckDouble(value);
                a = value;
            }
        }

        public double Ny
        {
            get { return b; }
            set
            {
                Checks.CheckDouble(value);
                b = value;
            }
        }

        public double Distance
        {
            get { return c; }
            set
            {
                Checks.CheckDouble(value);
                c = value;
            }
        }

        /// <summary>
        /// Exact comparison with (0, 0, 0), which is what the Estimate methods return when no
        /// direction can be chosen.
        /// </summary>
        public bool IsZero => Equals(Zero);

        #endregion Properties

        #region Methods

        /// <summary>
        /// The normal is the segment direction (dx, dy) turned to (dy, -dx); for A = (0, 0), B =
        /// (1, 0) this gives normal (0, -1) and d = 0, so the line is -y = 0.
        /// </summary>
        public static Line Estimate(FloatingPoint A, FloatingPoint B)
        {
            // Points closer than 1e-9 define no direction and would make norm zero, so Zero is
            // returned instead of dividing by it.
            if (A.AlmostEqual(B,1e-9))
                return Zero;

            var dx = B.X - A.X;
            var dy = B.Y - A.Y;

            var nx = dy;
            var ny = -dx;
            var norm = MathUtils.Norm(nx, ny);
            nx /= norm;
            ny /= norm;

            // Projecting A onto the normal gives c; B projects to the same value because the
            // normal is perpendicular to B - A.
            var d = nx*A.X + ny*A.Y;

            return new Line(nx, ny, d);
        }
        
        /// <summary>
        /// Fewer than two points yield Zero, and exactly two go through the two-point overload so
        /// the result is exact rather than fitted.
        /// </summary>
        public static Line Estimate(FloatingPoint[] points)
        {
            Checks.CheckNotNull(points);
            var count = points.Length;

            if (count < 2)
                return Zero;

            if (count == 2)
                return Estimate(points[0], points[1]);

            double meanX = 0, meanY = 0;
            int i;

            for (i = 0; i < count; i++)
            {
                var p = points[i];
                meanX += p.X;
                meanY += p.Y;
            }
            meanX /= count;
            meanY /= count;

            // Sums of centered squares and products; their ratios alone decide the fitted
            // direction.
            double sqrXX = 0, sqrYY = 0, sqrXY = 0;

            // Compute sums of squares/products
            //
            for (i = 0; i < count; i++)
            {
                var p = points[i];
                var dx = p.X - meanX;
                var dy = p.Y - meanY;
                sqrXX += dx*dx;
                sqrYY += dy*dy;
                sqrXY += dx*dy;
            }

            double a, b, d;

            // Both slope formulas below divide by 2*sqrXY. A near-zero cross sum with the same
            // spread on both axes prefers no direction and returns Zero; points spread along only
            // one axis give sqrXY = 0 and slope 0, the axis-aligned line through the mean.
            var crossSumZero = Precision.AlmostEqual(sqrXY, 0);
            if (crossSumZero && Precision.AlmostEqual(sqrXX, sqrYY))
                return Zero;

            // When the x spread is at least the y spread the fit is written as y = f*x + c,
            // otherwise as x = f*y + c, so f stays bounded for lines that are close to vertical or
            // horizontal.
            if (sqrXX >= sqrYY)
            {
                // f is the slope of the principal axis (orthogonal least squares, not ordinary
                // regression). For (0,0), (1,1), (2,2): sums are 2, 2, 2, so f = (0 + sqrt(16))/4
                // = 1 and c = 0.
                var f = crossSumZero ? 0 : (sqrYY - sqrXX + System.Math.Sqrt(MathUtils.Sqr(sqrYY - sqrXX) + 4*sqrXY*sqrXY))/(2*sqrXY);
                var c = meanY - f*meanX;

                // Rewriting y = f*x + c as -f*x + y = c and dividing by sqrt(f^2 + 1) makes the
                // normal unit length; the example gives (-0.707, 0.707, 0).
                var norm = MathUtils.Norm(f, 1);
                a = -f/norm;
                b = 1/norm;
                d = c/norm;
            }
            else
            {
                // Mirror of the first branch with x and y swapped: x = f*y + c becomes x - f*y =
                // c.
                var f = crossSumZero ? 0 : (sqrXX - sqrYY + System.Math.Sqrt(MathUtils.Sqr(sqrXX - sqrYY) + 4*sqrXY*sqrXY))/(2*sqrXY);
                var c = meanX - f*meanY;

                var norm = MathUtils.Norm(1, f);
                a = 1/norm;
                b = -f/norm;
                d = c/norm;
            }

            return new Line(a, b, d);
        }

        /// <summary>
        /// pointsJacobian[i, j] holds the derivative of point i with respect to parameter j; the
        /// method returns the fitted line and, for each j, the derivatives of nx, ny and d.
        /// </summary>
        public static void GetDerivatives(FloatingPoint[] points, FloatingPoint[,] pointsJacobian,
            out double nx, out double ny, out double d,
            out double[] dnx, out double[] dny, out double[] dd)
        {
            Checks.CheckNotNull(points);
            Checks.CheckNotNull(pointsJacobian);

            // Jacobian rows must match points.Length, and at least two points and one parameter
            // are required.
            var count = pointsJacobian.GetLength(0);
            var packetSize = pointsJacobian.GetLength(1);

            Checks.CheckTrue(count > 1);
            Checks.CheckTrue(packetSize > 0);
            Checks.CheckEqual(points.Length, count);
            
            // Compute means
            //
            double meanX = 0, meanY = 0;
            // Means of the point derivatives, one per parameter, used to center them the same way
            // the points are centered.
            var meanDX = new double[packetSize];
            var meanDY = new double[packetSize];

            for (var i = 0; i < count; i++)
            {
                var p = points[i];
                meanX += p.X;
                meanY += p.Y;
                for (var j = 0; j < packetSize; j++)
                {
                    var dp = pointsJacobian[i, j];
                    meanDX[j] += dp.X;
                    meanDY[j] += dp.Y;
                }
            }
            meanX /= count;
            meanY /= count;
            for (var i = 0; i < packetSize; i++)
            {
                meanDX[i] /= count;
                meanDY[i] /= count;
            }

            // Compute sums of squares/products
            //
            double sqrXX = 0, sqrYY = 0, sqrXY = 0;
            var sqrDXX = new double[packetSize];
            var sqrDYY = new double[packetSize];
            var sqrDXY = new double[packetSize];
            for (var i = 0; i < count; i++)
            {
                var p = points[i];
                var dx = p.X - meanX;
                var dy = p.Y - meanY;
                sqrXX += dx*dx;
                sqrYY += dy*dy;
                sqrXY += dx*dy;
                for (var j = 0; j < packetSize; j++)
                {
                    var dp = pointsJacobian[i, j];
                    var jex = dp.X - meanDX[j];
                    var jey = dp.Y - meanDY[j];
                    // Each sum gets a per-parameter partner built from the centered coordinate and
                    // its centered derivative.
                    sqrDXX[j] += MathUtils.SqrD(dx, jex);
                    sqrDYY[j] += MathUtils.SqrD(dy, jey);
                    sqrDXY[j] += MathUtils.ProductD(dx, dy, jex, jey);
                }
            }
            // These sums are averaged, unlike those in Estimate; the slope ratio is unaffected by
            // a common scale, but the Precision tests below see the averaged values.
            sqrXX /= count;
            sqrYY /= count;
            sqrXY /= count;
            for (var j = 0; j < packetSize; j++)
            {
                sqrDXX[j] /= count;
                sqrDYY[j] /= count;
                sqrDXY[j] /= count;
            }

            // Refer to http://mathworld.wolfram.com/LeastSquaresFitting.html
            //
            dnx = new double[packetSize];
            dny = new double[packetSize];
            dd = new double[packetSize];

            // A near-zero cross sum with the same spread on both axes gives the same (0, 0, 0)
            // result as Estimate, with zero derivatives.
            var crossSumZero = Precision.AlmostEqual(sqrXY, 0);
            // The output arrays were just allocated and are still zero-filled, so this early
            // return reports zero derivatives.
            if (crossSumZero && Precision.AlmostEqual(sqrXX, sqrYY))
            {
                nx = 0;
                ny = 0;
                d = 0;
                return;
            }

            // den is the divisor of the slope, and denD is its derivative for each parameter.
            var den = 2*sqrXY;
            var denD = new double[packetSize];
            for (var j = 0; j < packetSize; j++)
                denD[j] = 2*sqrDXY[j];

            if (sqrXX >= sqrYY)
            {
                var f = sqrYY - sqrXX + System.Math.Sqrt(MathUtils.Sqr(sqrYY - sqrXX) + 4*sqrXY*sqrXY);
                var fF = crossSumZero ? 0 : f/den;
                var c = meanY - fF*meanX;
                var fD = new double[packetSize];
                var cD = new double[packetSize];
                for (var j = 0; j < packetSize; j++)
                {
                    // Derivative of the undivided f for parameter j. f stays undivided so that
                    // QuotientD can take f/den with den's own derivative. At a zero cross sum,
                    // f/den tends to sqrXY/(sqrXX - sqrYY) and its derivative to
                    // sqrDXY/(sqrXX - sqrYY).
                    var denFSq = sqrDYY[j] - sqrDXX[j] +
                                 MathUtils.SqrtD(MathUtils.Sqr(sqrYY - sqrXX) + 4*sqrXY*sqrXY,
                                     MathUtils.SqrD(sqrYY - sqrXX, sqrDYY[j] - sqrDXX[j]) +
                                     4*MathUtils.SqrD(sqrXY, sqrDXY[j]));
                    fD[j] = crossSumZero ? sqrDXY[j]/(sqrXX - sqrYY) : MathUtils.QuotientD(f, den, denFSq, denD[j]);
                    // Product rule on c = meanY - fF*meanX.
                    cD[j] = meanDY[j] - MathUtils.ProductD(fF, meanX, fD[j], meanDX[j]);
                }

                // The derivative of the constant 1 is passed as 0 to NormD.
                var norm = MathUtils.Norm(fF, 1);
                var normD = new double[packetSize];
                for (var j = 0; j < packetSize; j++)
                    normD[j] = MathUtils.NormD(fF, 1, fD[j], 0);

                nx = -fF/norm;
                ny = 1/norm;
                d = c/norm;
                for (var j = 0; j < packetSize; j++)
                {
                    // Quotient rule on each component divided by norm; a numerator of 1 has
                    // derivative 0.
                    dnx[j] = MathUtils.QuotientD(-fF, norm, -fD[j], normD[j]);
                    dny[j] = MathUtils.QuotientD(1, norm, 0, normD[j]);
                    dd[j] = MathUtils.QuotientD(c, norm, cD[j], normD[j]);
                }
            }
            else
            {
                // Same steps as the first branch with x and y roles swapped, giving x = fF*y + c.
                var f = sqrXX - sqrYY + System.Math.Sqrt(MathUtils.Sqr(sqrXX - sqrYY) + 4*sqrXY*sqrXY);
                var fF = crossSumZero ? 0 : f/den;
                var c = meanX - fF*meanY;
                var fD = new double[packetSize];
                var cD = new double[packetSize];
                for (var j = 0; j < packetSize; j++)
                {
                    var denFSq = sqrDXX[j] - sqrDYY[j] +
                                 MathUtils.SqrtD(MathUtils.Sqr(sqrXX - sqrYY) + 4*sqrXY*sqrXY,
                                     MathUtils.SqrD(sqrXX - sqrYY, sqrDXX[j] - sqrDYY[j]) +
                                     4*MathUtils.SqrD(sqrXY, sqrDXY[j]));
                    fD[j] = crossSumZero ? sqrDXY[j]/(sqrYY - sqrXX) : MathUtils.QuotientD(f, den, denFSq, denD[j]);
                    // Product rule on c = meanX - fF*meanY.
                    cD[j] = meanDX[j] - MathUtils.ProductD(fF, meanY, fD[j], meanDY[j]);
                }

                var norm = MathUtils.Norm(1, fF);
                var normD = new double[packetSize];
                for (var j = 0; j < packetSize; j++)
                    normD[j] = MathUtils.NormD(1, fF, 0, fD[j]);

                nx = 1/norm;
                ny = -fF/norm;
                d = c/norm;
                for (var j = 0; j < packetSize; j++)
                {
                    dnx[j] = MathUtils.QuotientD(1, norm, 0, normD[j]);
                    dny[j] = MathUtils.QuotientD(-fF, norm, -fD[j], normD[j]);
                    dd[j] = MathUtils.QuotientD(c, norm, cD[j], normD[j]);
                }
            }
        }
        
        /// <summary>
        /// Returns count points from pointA to pointB inclusive, evenly spaced; with count = 3, k
        /// takes 0, 0.5 and 1. Either endpoint whose IsZero is true is rejected.
        /// </summary>
        public static FloatingPoint[] GetPoints(FloatingPoint pointA,
            FloatingPoint pointB, int count)
        {
            Checks.CheckFalse(pointA.IsZero);
            Checks.CheckFalse(pointB.IsZero);
            Checks.CheckTrue(count > 0);

            var dx = pointB.X - pointA.X;
            var dy = pointB.Y - pointA.Y;
            var points = new FloatingPoint[count];
            for (var i = 0; i < count; i++)
            {
                var k = i/(count - 1.0);
                points[i] = new FloatingPoint(pointA.X + dx*k,
                    pointA.Y + dy*k);
            }
            return points;
        }

        /// <summary>
        /// Compares components with Precision's default tolerance; a line and its negation (-a, -b,
        /// -c) describe the same set of points but compare unequal.
        /// </summary>
        public bool AlmostEqual(Line other)
        {
            return Precision.AlmostEqual(a, other.a)
                   && Precision.AlmostEqual(b, other.b)
                   && Precision.AlmostEqual(c, other.c);
        }

        /// <summary>
        /// The epsilon is checked by Checks.CheckDouble, must be non-negative, and is applied to
        /// each component separately.
        /// </summary>
        public bool AlmostEqual(Line other, double epsilon)
        {
            Checks.CheckDouble(epsilon);
            Checks.CheckTrue(epsilon >= 0);
            return Precision.AlmostEqual(a, other.a, epsilon)
                   && Precision.AlmostEqual(b, other.b, epsilon)
                   && Precision.AlmostEqual(c, other.c, epsilon);
        }

        public override bool Equals(object obj)
        {
            return obj is Line && Equals((Line) obj);
        }

        public override int GetHashCode()
        {
            // XOR of the component hashes, consistent with the exact Equals below.
            return a.GetHashCode() ^ b.GetHashCode() ^ c.GetHashCode();
        }

        public override string ToString()
        {
            return $"{GetType().Name}({a}, {b}, {c})";
        }

        #endregion Methods
        #region IEquatable<Line> Members

        /// <summary>
        /// Exact per-component equality with double.Equals, with no tolerance.
        /// </summary>
        public bool Equals(Line other)
        {
            return a.Equals(other.a) && b.Equals(other.b) && c.Equals(other.c);
        }

        #endregion IEquatable<Line> Members
    }
}
