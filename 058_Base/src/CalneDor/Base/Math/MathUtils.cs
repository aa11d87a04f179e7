/*
 * Static numeric helpers for midpoints, clamping and angle wrapping, unit and size conversions,
 * cube roots, ceiling division, polar conversion, geometric mean and median, Euclidean norms,
 * random sampling through MathNet distributions, and analytic and numeric derivative rules. The
 * class keeps no state apart from one shared Random, which is used when callers pass none. Norm
 * feeds the size, polar and norm-derivative helpers, and ClampAngle normalizes the polar angle.
 * The static constructor runs a license check before any member is first used.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CalneDor.Core;
using JetBrains.Annotations;
using CalneDor.Licensing;
using Cudafy;
using MathNet.Numerics;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.Interpolation;
using Checks = CalneDor.Core.Checks;

namespace CalneDor.Base.Math {

	public static class MathUtils {

		/// <summary>
		/// Runs once, before the first use of any member; if the check throws, the runtime reports
		/// a TypeInitializationException and later uses of the class fail as well.
		/// </summary>
		static MathUtils() {
			CalneDor.Licensing.Checks.CheckLicense(60);
		}

		private const double pi2 = System.Math.PI * 2;

		private const double delta = 1.0e-6;

		#region Approximate derivative calculation

		// Delta for approximate derivative calculation.
		private const double h = 1.0e-3;

		#endregion

		///////////////////////////////////////////////////////////////////////////////

		#region Center - Calculates a center between two numbers.

		[   PublicAPI]
		public static int Center(int minimum, int maximum) {
			// The sum must fit in int before the shift. The arithmetic shift floors, so Center(-3,
			// 0) gives -2, not the -1 that division by 2 would give.
			return (minimum + maximum) >> 1;
		}

		[   PublicAPI]
		public static long Center(long minimum, long maximum) {
			return (minimum + maximum) >> 1;
		}

		[   PublicAPI]
		public static float Center(float minimum, float maximum) {
			return (minimum + maximum) / 2.0f;
		}

		[   PublicAPI]
		public static double Center(double minimum, double maximum) {
			return (minimum + maximum) / 2.0;
		}

		#endregion

		///////////////////////////////////////////////////////////////////////////////

		#region Clamp - Limits a value to the specified range.

		[   PublicAPI]
		public static T Clamp<T>(T value, T minimum, T maximum) where T: IComparable {
			// Minimum is tested first, so when minimum exceeds maximum a low value returns
			// minimum: Clamp(5, 10, 0) gives 10. IComparable is non-generic, so value types are
			// boxed, and a null value throws on CompareTo.
			if (value.CompareTo(minimum) < 0) {
				return minimum;
			}
			if (value.CompareTo(maximum) > 0) {
				return maximum;
			}
			return value;
		}

		[   PublicAPI]
		public static double ClampAngle(double angle) {
			Checks.CheckDouble(angle);
			// The remainder keeps the sign of angle, so negatives need the extra 2π: -π/2 stays
			// -π/2 after the modulo and becomes 3π/2.
			angle %= pi2;
			if (angle < 0.0) {
				angle += pi2;
			}
			return angle;
		}

		#endregion

		///////////////////////////////////////////////////////////////////////////////

		#region Conversion routines.

		[   PublicAPI]
		public static double ConvertAngleFromDegrees(double angle) {
			Checks.CheckDouble(angle);
			return angle * System.Math.PI / 180.0;
		}

		[   PublicAPI]
		public static double ConvertAngleToDegrees(double angle) {
			Checks.CheckDouble(angle);
			return angle * 180.0 / System.Math.PI;
		}

		[   PublicAPI]
		public static void ConvertSizeFromDiagonal(double diagonal, double aspectRatio, out double width, out double height) {
			Checks.CheckDouble(diagonal);
			Checks.CheckTrue(diagonal > 0);
			Checks.CheckDouble(aspectRatio);
			Checks.CheckBounds(aspectRatio, 0.0, 1.0, true);
			// From width = aspectRatio · height and diagonal² = width² + height²: diagonal 5 with
			// ratio 0.75 gives height 5 / 1.25 = 4 and width 3.
			height = diagonal / System.Math.Sqrt(aspectRatio * aspectRatio + 1.0);
			width = aspectRatio * height;
		}

		[   PublicAPI]
		public static void ConvertSizeToDiagonal(double width, double height, out double diagonal, out double aspectRatio) {
			Checks.CheckDouble(width);
			Checks.CheckTrue(width > 0);
			Checks.CheckDouble(height);
			Checks.CheckTrue(height > 0);
			// Width 3 and height 4 give ratio 0.75 and diagonal 5; a width larger than height
			// gives a ratio above 1, outside the 0 to 1 bounds that ConvertSizeFromDiagonal passes
			// to CheckBounds.
			aspectRatio = width / height;
			diagonal = Norm(width, height);
		}

		[   PublicAPI]
		public static double ConvertValueFromPercent(double value) {
			return value / 100.0;
		}

		[   PublicAPI]
		public static double ConvertValueToPercent(double value) {
			return value * 100.0;
		}

		#endregion

		///////////////////////////////////////////////////////////////////////////////

		#region CubeRoot - Calculates a cube root.

		[   PublicAPI]
		public static double CubeRoot(double x) {
			Checks.CheckDouble(x);
			// Math.Pow returns NaN for a negative base with a fractional exponent, so the root is
			// taken of the magnitude and the sign is put back: -8 gives -1 · 2 = -2, up to
			// rounding.
			return System.Math.Sign(x) * System.Math.Pow(System.Math.Abs(x), 1.0 / 3);
		}

		#endregion

		///////////////////////////////////////////////////////////////////////////////

		#region DivUp - Calculates an integer division with rounding up.

		[   PublicAPI]
		public static int DivUp(int n, int d) {
			// Gives the ceiling when n and d are positive, e.g. 7 and 2 give 3 + 1 = 4; a d of 0
			// throws DivideByZeroException.
			if (n % d == 0) {
				return n / d;
			}
			return n / d + 1;
		}

		#endregion

		///////////////////////////////////////////////////////////////////////////////

		#region FromPolarCoordinates - Converts polar coordinates to Cartesian coordinates.

		[   PublicAPI]
		public static void FromPolarCoordinates(double radius, double angle, out double x, out double y) {
			x = radius * System.Math.Cos(angle);
			y = radius * System.Math.Sin(angle);
		}

		#endregion

		///////////////////////////////////////////////////////////////////////////////

		#region The provision of descriptive statistics.

		public static double GeometricMean(IEnumerable<double> values) {
			Checks.CheckNotNull(values);
			// Values are enumerated twice, once to validate and once to sum, so the sequence must
			// yield the same items on both passes.
			foreach (double value in values) {
				Checks.CheckDouble(value);
				Checks.CheckTrue(value > 0.0);
			}
			// Averaging logarithms rather than multiplying keeps the product from overflowing: 2
			// and 8 give (ln 2 + ln 8) / 2 = ln 4, so the result is 4.
			double temp = 0.0;
			int count = 0;
			foreach (double value in values) {
				temp += System.Math.Log(value);
				++count;
			}
			if (count == 0) {
				throw new ArgumentException("No values to process.");
			}
			return System.Math.Exp(temp / count);
		}

		[   SuppressMessage("ReSharper", "PossibleNullReferenceException")]
		[   UsedImplicitly]
		public static double Median([NotNull] ref double[] values) {
			// Sorts the caller's array in place. An empty array reaches the even branch and reads
			// values[-1], which throws IndexOutOfRangeException.
			Array.Sort(values);
			int count = values.Length;
			int mid = count >> 1;
			if ((count & 1) == 1) {
				return values[mid];
			} else {
				return (values[mid - 1] + values[mid]) * 0.5;
			}
		}

		public static double Median(IEnumerable<double> values) {
			Checks.CheckNotNull(values);
			// Copies the input to a list so the caller's data is not reordered; {3, 1, 4, 2} sorts
			// to 1, 2, 3, 4 and gives (2 + 3) · 0.5 = 2.5.
			var temp = values.ToList();
			int count = temp.Count;
			if (count == 0) {
				throw new ArgumentException("Cannot calculate Median of an empty array.", nameof(values));
			}
			if (count == 1) {
				return temp[0];
			}
			temp.Sort();
			int mid = count >> 1;
			if ((count & 1) == 1) {
				return temp[mid];
			} else {
				return (temp[mid - 1] + temp[mid]) * 0.5;
			}
		}

		#endregion

		///////////////////////////////////////////////////////////////////////////////

		#region Euclidean norm (2).

		[   PublicAPI]
		public static double Norm(double x, double y) {
			return System.Math.Sqrt(x * x + y * y);
		}

		[   PublicAPI]
		public static double NormSquared(double x, double y) {
			return x * x + y * y;
		}

		#endregion

		///////////////////////////////////////////////////////////////////////////////

		#region Euclidean norm (3).

		[   PublicAPI]
		public static double Norm(double x, double y, double z) {
			return System.Math.Sqrt(x * x + y * y + z * z);
		}

		[   PublicAPI]
		public static double NormSquared(double x, double y, double z) {
			return x * x + y * y + z * z;
		}

		#endregion

		///////////////////////////////////////////////////////////////////////////////

		#region Pseudorandom number generation.

		[   NotNull]
		private static readonly Random randomizer = new Random();

		/// <summary>
		/// When random is null the shared static instance is used; passing a seeded Random gives
		/// repeatable samples.
		/// </summary>
		[   PublicAPI]
		public static double RandomGaussian(double mean = 0, double stdDev = 1, Random random = null) {
			return Normal.Sample(random ?? randomizer, mean, stdDev);
		}

		[   PublicAPI]
		public static double RandomUniform(FloatingInterval interval, Random random = null) {
			return RandomUniform(interval.Minimum, interval.Maximum, random);
		}

		[   PublicAPI]
		public static double RandomUniform(double minValue = 0, double maxValue = 1, Random random = null) {
			return ContinuousUniform.Sample(random ?? randomizer, minValue, maxValue);
		}

		#endregion

		///////////////////////////////////////////////////////////////////////////////

		#region Sqr - Calculates a square of the specified value.

		[   PublicAPI]
		public static int Sqr(int x) {
			// The int product exceeds int.MaxValue once |x| passes 46340, since 46341² =
			// 2147488281.
			return x * x;
		}

		[   PublicAPI]
		public static long Sqr(long x) {
			return x * x;
		}

		[   PublicAPI]
		public static double Sqr(float x) {
			// The product is formed in float and only then widened to double.
			return x * x;
		}

		[   PublicAPI]
		public static double Sqr(double x) {
			return x * x;
		}

		#endregion

		///////////////////////////////////////////////////////////////////////////////

		#region ToPolarCoordinates - Converts Cartesian coordinates to polar coordinates.

		[   PublicAPI]
		public static void ToPolarCoordinates(double x, double y, out double radius, out double angle) {
			radius = Norm(x, y);
			// Atan2 returns values from -π to π, and ClampAngle moves them into the 0 to 2π range,
			// so (0, -1) gives 3π/2 rather than -π/2.
			angle = ClampAngle(System.Math.Atan2(y, x));
		}

		#endregion

		///////////////////////////////////////////////////////////////////////////////

		#region Functions for derivative calculation.

		[   PublicAPI]
		public static double AcosD(double x) {
			// Derivative of acos; at |x| = 1 the root is 0 and the result is infinite, and beyond
			// that it is NaN.
			return -1.0 / System.Math.Sqrt(1.0 - x * x);
		}

		[   PublicAPI]
		public static double AsinD(double x) {
			return 1.0 / System.Math.Sqrt(1.0 - x * x);
		}

		[   PublicAPI]
		public static double Atan2DX(double y, double x) {
			// The partial derivatives of atan2(y, x) with respect to x and y; at the origin both
			// divide 0 by 0 and give NaN.
			return -y / (x * x + y * y);
		}

		[   PublicAPI]
		public static double Atan2DY(double y, double x) {
			return x / (x * x + y * y);
		}

		[   PublicAPI]
		public static double AtanD(double x) {
			return 1.0 / (1.0 + x * x);
		}

		[   PublicAPI]
		public static double CompositeD(
			Func<double, double> functionOuterD, Func<double, double> functionInner, Func<double, double> functionInnerD, double x
			) {
			// Chain rule f'(g(x)) · g'(x): CompositeD(CosD, Sqr, SqrD, x) gives -sin(x²) · 2x, the
			// derivative of cos(x²).
			return functionOuterD(functionInner(x)) * functionInnerD(x);
		}

		[   PublicAPI]
		public static double CosD(double x) {
			return -System.Math.Sin(x);
		}

		[   PublicAPI]
		public static double GetDerivativeFinite(Func<double, double> function, double x, double h = delta) {
			// Five-point central difference, exact for polynomials up to degree four. Here h is
			// the parameter, which defaults to delta (1e-6) rather than to the class field h.
			return (function(x - h * 2) - 8 * function(x - h) + 8 * function(x + h) - function(x + h * 2)) / (12 * h);
		}

		[   PublicAPI]
		public static double GetDerivativeSpline(Func<double, double> function, double x, double h = MathUtils.h) {
			// Five equally spaced samples x-2h, x-h, x, x+h and x+2h; the default is written as
			// MathUtils.h because the parameter shadows the class field, so it is 1e-3.
			double[] calcPoints = Generate.LinearSpaced(5, x - 2.0 * h, x + 2.0 * h);
			double[] functionValues = Generate.Map(calcPoints, function);
			IInterpolation spline = Interpolate.CubicSpline(calcPoints, functionValues);
			return spline.Differentiate(x);
		}

		[   PublicAPI]
		public static double GetDerivativeInverse(Func<double, double> functionInverse, Func<double, double> functionD, double x) {
			// Inverse function rule: with exp as functionD and ln as functionInverse, x = e gives
			// 1 / exp(1) = 1/e, which matches ln'(e).
			return 1.0 / functionD(functionInverse(x));
		}

		[   PublicAPI]
		public static double NormD(double x, double y, double dx, double dy) {
			// Rate of change of the norm when x and y change at rates dx and dy, from the chain
			// rule on sqrt(x² + y²); at the origin it is 0 / 0, which is NaN.
			return (x * dx + y * dy) / MathUtils.Norm(x, y);
		}

		[   PublicAPI]
		public static double NormD(double x, double y, double z, double dx, double dy, double dz) {
			return (x * dx + y * dy + z * dz) / MathUtils.Norm(x, y, z);
		}

		[   PublicAPI]
		public static double NormDX(double x, double y) {
			return x / MathUtils.Norm(x, y);
		}

		[   PublicAPI]
		public static double NormDX(double x, double y, double z) {
			return x / MathUtils.Norm(x, y, z);
		}

		[   PublicAPI]
		public static double NormDY(double x, double y) {
			return y / MathUtils.Norm(x, y);
		}

		[   PublicAPI]
		public static double NormDY(double x, double y, double z) {
			return y / MathUtils.Norm(x, y, z);
		}

		[   PublicAPI]
		public static double NormDZ(double x, double y, double z) {
			return z / MathUtils.Norm(x, y, z);
		}

		[   PublicAPI]
		public static double NormSquaredD(double x, double y, double dx, double dy) {
			return 2 * x * dx + 2 * y * dy;
		}

		[   PublicAPI]
		public static double NormSquaredDX(double x, double y) {
			return 2 * x;
		}

		[   PublicAPI]
		public static double NormSquaredDY(double x, double y) {
			return 2 * y;
		}

		[   PublicAPI]
		public static double NormSquaredD(double x, double y, double z, double dx, double dy, double dz) {
			return 2 * x * dx + 2 * y * dy + 2 * z * dz;
		}

		[   PublicAPI]
		public static double NormSquaredDX(double x, double y, double z) {
			return 2 * x;
		}

		[   PublicAPI]
		public static double NormSquaredDY(double x, double y, double z) {
			return 2 * y;
		}

		[   PublicAPI]
		public static double NormSquaredDZ(double x, double y, double z) {
			return 2 * z;
		}

		[   PublicAPI]
		public static double PowD(double x, double y) {
			// Derivative of x^y with respect to x for a fixed exponent y.
			return y * System.Math.Pow(x, y - 1);
		}

		[   PublicAPI]
		public static double ProductD(double x, double y, double dx, double dy) {
			return dx * y + x * dy;
		}

		[   PublicAPI]
		public static double QuotientD(double x, double y, double dx, double dy) {
			// Quotient rule; for x/y with x = 1, y = 2, dx = 0 and dy = 1 it gives -1/4.
			return (dx * y - x * dy) / (y * y);
		}

		[   PublicAPI]
		public static double ReciprocalD(double x, double dx) {
			return -dx / (x * x);
		}

		[   PublicAPI]
		public static double SafeReciprocal(double x) {
			// Inputs that MathNet's Precision.AlmostEqual treats as equal to 0 return 0 rather
			// than a very large or infinite reciprocal.
			return Precision.AlmostEqual(x, 0) ? 0.0 : 1.0 / x;
		}

		[   PublicAPI]
		public static double SinD(double x) {
			return System.Math.Cos(x);
		}

		[   PublicAPI]
		public static double SqrD(double x) {
			return 2 * x;
		}

		[   PublicAPI]
		public static double SqrD(double x, double dx) {
			return 2 * x * dx;
		}

		[   PublicAPI]
		public static double SqrtD(double x) {
			return 0.5 / System.Math.Sqrt(x);
		}

		[   PublicAPI]
		public static double SqrtD(double x, double dx) {
			return 0.5 * dx / System.Math.Sqrt(x);
		}

		[   PublicAPI]
		public static double TanD(double x) {
			// Uses tan'(x) = 1 + tan²(x), which grows without bound near odd multiples of π/2.
			return 1.0 + Sqr(System.Math.Tan(x));
		}

		#endregion

		///////////////////////////////////////////////////////////////////////////////

		#region Function Calculation

		[   Cudafy]
		public static float KernelMathUtilsModulo(float x, float y) {
			// Truncated remainder, so the sign follows x as with C#'s %: x = -7 and y = 3 give -7
			// - 3 · (-2) = -1, and a y of 0 gives NaN. The Cudafy attribute marks the method for
			// GPU kernel translation.
			return x - y * GMath.Truncate(x / y);
		}

		#endregion

	}

}
