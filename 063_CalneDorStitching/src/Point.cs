using CalneDor.Base;
using Checks = CalneDor.Core.Checks;
using CalneDor.Base.Math;
using CalneDor.Core;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using System;

namespace CalneDor.Stitching
{
	/// <summary>
	/// Represents a 2D point in an euclidean coordinate space.
	/// </summary>
	public struct Point : IEquatable<Point>
	{
		/// <summary>
		/// With W = 0 this point is also undefined, so IsZero implies IsUndefined.
		/// </summary>
		public static readonly Point Zero = new Point(0, 0, 0);


		public double X;
		public double Y;
		public double W;


		/// <summary>
		/// Gets the euclidean norm of this point.
		/// </summary>
		/// <value>The euclidean norm.</value>
		public double Norm
		{
			get { return MathUtils.Norm(X, Y, W); }
		}

		/// <summary>
		/// W = 0 marks a point at infinity, which NormalizeHomogeneous cannot map to the plane.
		/// </summary>
		public bool IsUndefined
		{
			get { return W == 0.0; }
		}

		public bool IsZero
		{
			get { return Equals(Zero); }
		}


		/// <summary>
		/// Any first use of the type runs the license check.
		/// </summary>
		static Point()
		{
			CalneDor.Licensing.Checks.CheckLicense(CalneDor.Licensing.LicenseBit.Stitching);
		}

		public Point(FloatingPoint point)
			: this(point.X, point.Y, 1.0)
		{
		}

		public Point(double x, double y, double w = 1.0)
		{
			X = x;
			Y = y;
			W = w;
		}


		#region Operations
		public static bool operator==(Point pointA, Point pointB)
		{
			return pointA.Equals(pointB);
		}

		public static bool operator!=(Point pointA, Point pointB)
		{
			return !pointA.Equals(pointB);
		}

		/// <summary>
		/// Computes the cross product of two points.
		/// </summary>
		/// <param name="pointA">The first point.</param>
		/// <param name="pointB">The second point.</param>
		public static Point CrossProduct(Point pointA, Point pointB)
		{
			return new Point(
				pointA.Y * pointB.W - pointA.W * pointB.Y,
				pointA.W * pointB.X - pointA.X * pointB.W,
				pointA.X * pointB.Y - pointA.Y * pointB.X);
		}

		/// <summary>
		/// Computes the dot (scalar) product of two points.
		/// </summary>
		/// <param name="pointA">The first point.</param>
		/// <param name="pointB">The second point.</param>
		public static double DotProduct(Point pointA, Point pointB)
		{
			return pointA.X * pointB.X + pointA.Y * pointB.Y + pointA.W * pointB.W;
		}

		/// <summary>
		/// Computes the angle <c>θ</c> between two points.
		/// </summary>
		/// <param name="pointA">The first point.</param>
		/// <param name="pointB">The second point.</param>
		public static double GetAngle(Point pointA, Point pointB)
		{
			// Zero-length vectors give angle 0 instead of dividing by zero inside Acos.
			var magnitudeProduct = pointA.Norm * pointB.Norm;
			if (Precision.AlmostEqual(magnitudeProduct, 0.0))
				return 0;
			return System.Math.Acos(DotProduct(pointA, pointB) / magnitudeProduct);
		}

		/// <summary>
		/// Computes the euclidean distance between two points.
		/// </summary>
		/// <param name="pointA">The first point.</param>
		/// <param name="pointB">The second point.</param>
		public static double GetDistance(Point pointA, Point pointB)
		{
			return System.Math.Sqrt(GetDistanceSquared(pointA, pointB));
		}

		/// <summary>
		/// Computes the squared euclidean distance between two points.
		/// </summary>
		/// <param name="pointA">The first point.</param>
		/// <param name="pointB">The second point.</param>
		public static double GetDistanceSquared(Point pointA, Point pointB)
		{
			// Both points are divided by W first, so (2, 4, 2) and (1, 2, 1) are at distance 0.
			pointA = pointA.NormalizeHomogeneous();
			pointB = pointB.NormalizeHomogeneous();
			var dx = pointA.X - pointB.X;
			var dy = pointA.Y - pointB.Y;
			return dx * dx + dy * dy;
		}

		/// <summary>
		/// Gets the Jacobian matrix of the non-linear operation <see cref="Point.NormalizeHomogeneous"/>.
		/// at a specified point in homogeneous coordinates.
		/// </summary>
		/// <param name="pSource">The homogeneous point in the Z=1 plane where to evaluate the Jacobian.</param>
		public static Matrix GetJacobianNormalizeHomogeneous(Point pSource)
		{
			return GetJacobianNormalizeHomogeneous(pSource.X, pSource.Y, pSource.W);
		}

		/// <summary>
		/// Gets the Jacobian matrix of the non-linear operation <see cref="Point.NormalizeHomogeneous"/>.
		/// at a specified point in homogeneous coordinates.
		/// </summary>
		/// <param name="x">The X-coordinate of the homogeneous point where to evaluate the Jacobian.</param>
		/// <param name="y">The Y-coordinate of the homogeneous point where to evaluate the Jacobian.</param>
		/// <param name="w">The W-coordinate of the homogeneous point where to evaluate the Jacobian.</param>
		public static Matrix GetJacobianNormalizeHomogeneous(double x, double y, double w)
		{
			// Derivative of (x/w, y/w, 1); the last row is zero because the output W is constant.
			// For (2, 4, 2) the rows are (0.5, 0, -0.5) and (0, 0.5, -1).
			return new Matrix(1 / w, 0, -x / (w * w),
							  0, 1 / w, -y / (w * w),
							  0, 0, 0);
		}

		/// <summary>
		/// Gets the Jacobian matrix of the non-linear operation <see cref="Point.NormalizeVector"/>
		/// at a specified point in homogeneous coordinates.
		/// </summary>
		/// <param name="pSource">The homogeneous point on the unit circle where to evaluate the Jacobian.</param>
		public static Matrix GetJacobianNormalizeVector(Point pSource)
		{
			return GetJacobianNormalizeVector(pSource.X, pSource.Y, pSource.W);
		}


		/// <summary>
		/// Gets the Jacobian matrix of the non-linear operation <see cref="Point.NormalizeVector"/>.
		/// at a specified point in homogeneous coordinates.
		/// </summary>
		/// <param name="x">The X-coordinate of the homogeneous point where to evaluate the Jacobian.</param>
		/// <param name="y">The Y-coordinate of the homogeneous point where to evaluate the Jacobian.</param>
		/// <param name="w">The W-coordinate of the homogeneous point where to evaluate the Jacobian.</param>
		public static Matrix GetJacobianNormalizeVector(double x, double y, double w)
		{
			// Derivative of v/|v| is (|v|·I - v·vᵀ/|v|)/|v|². At a zero vector the magnitude is 0
			// and every entry becomes NaN.
			var magnitude = MathUtils.Norm(x, y, w);
			var magsq = magnitude * magnitude;
			var dx = x / magnitude;
			var dy = y / magnitude;
			var dw = w / magnitude;

			// This matrix is symmetric, so filling it by rows or by columns gives the same result.
			var row = new Point((magnitude - x * dx) / magsq, -y * dx / magsq, -w * dx / magsq);
			var col = new Point(-x * dy / magsq, (magnitude - y * dy) / magsq, -w * dy / magsq);
			var dep = new Point(-x * dw / magsq, -y * dw / magsq, (magnitude - w * dw) / magsq);
			return new Matrix(row, col, dep);
		}
		#endregion


		#region Methods
		public Point Add(Point p)
		{
			return new Point(X + p.X, Y + p.Y, W + p.W);
		}

		public Point Add(double x, double y, double w)
		{
			return new Point(X + x, Y + y, W + w);
		}

		/// <summary>
		/// Determines whether two points are almost equal.
		/// </summary>
		/// <param name="p">The other point.</param>
		public bool AlmostEqual(Point p)
		{
			return AlmostEqual(p, Precision.DoublePrecision);
		}

		/// <summary>
		/// Determines whether two points are almost equal as long as their difference <c>|a - b|</c> does not exceed the specified threshold.
		/// </summary>
		/// <param name="p">The other point.</param>
		/// <param name="maximumAbsoluteError">The maximum allowed threshold between the absolute difference of a and b.</param>
		public bool AlmostEqual(Point p, double maximumAbsoluteError)
		{
			Checks.CheckDouble(maximumAbsoluteError);
			// The tolerance must be a finite double larger than the smallest positive double.
			Checks.CheckTrue(maximumAbsoluteError > Double.Epsilon);
			if (Precision.AlmostEqual(X, p.X, maximumAbsoluteError))
				if (Precision.AlmostEqual(Y, p.Y, maximumAbsoluteError))
					return Precision.AlmostEqual(W, p.W, maximumAbsoluteError);
			return false;
		}

		public Point Multiply(double value)
		{
			return new Point(X * value, Y * value, W * value);
		}

		/// <summary>
		/// W is kept, so the normalized point is scaled by the value. For example, (2, 4, 2) times
		/// 3 gives (6, 12, 2), which normalizes to (3, 6).
		/// </summary>
		public Point MultiplyHomogeneous(double value)
		{
			return new Point(X * value, Y * value, W);
		}

		/// <summary>
		/// Normalizes the current homogeneous point.
		/// </summary>
		public Point NormalizeHomogeneous()
		{
			return new Point(X / W, Y / W, 1);
		}

		/// <summary>
		/// A zero vector yields an infinite factor and NaN coordinates.
		/// </summary>
		public Point NormalizeVector()
		{
			var t = 1.0 / System.Math.Sqrt(X * X + Y * Y + W * W);
			return new Point(X * t, Y * t, W * t);
		}

		/// <summary>
		/// Rounds the coordinates of the current point to the nearest integers.
		/// The W coordinate of the returned point remains unchanged.
		/// </summary>
		public Point Round()
		{
			return new Point(System.Math.Round(X), System.Math.Round(Y), W);
		}

		public Point Subtract(Point p)
		{
			return new Point(X - p.X, Y - p.Y, W - p.W);
		}

		public FloatingPoint ToFloatingPoint(bool normalizeHomogeneous = false)
		{
			var p = normalizeHomogeneous ? NormalizeHomogeneous() : this;
			return new FloatingPoint(p.X, p.Y);
		}

		public Vector<double> ToVector()
		{
			var values = new double[3];
			values[0] = X;
			values[1] = Y;
			values[2] = W;
			return new DenseVector(values);
		}
		#endregion


		public override bool Equals(object obj)
		{
			if (!(obj is Point))
				return false;
			return ((IEquatable<Point>)this).Equals((Point)obj);
		}

		/// <summary>
		/// Equal points hash equally. Any point whose coordinates are a permutation of another's
		/// gets the same hash.
		/// </summary>
		public override int GetHashCode()
		{
			return X.GetHashCode() ^ Y.GetHashCode() ^ W.GetHashCode();
		}

		public override string ToString()
		{
			return string.Format("{0} (X = {1}, Y = {2}, W = {3})", GetType().Name, X, Y, W);
		}


		#region IEquatable<Point>
		/// <summary>
		/// Exact comparison; use AlmostEqual for computed values.
		/// </summary>
		bool IEquatable<Point>.Equals(Point other)
		{
			return X == other.X && Y == other.Y && W == other.W;
		}
		#endregion
	}
}
