using System;
using System.Globalization;
using CalneDor.Base;
using CalneDor.Core;
using Checks = CalneDor.Core.Checks;
using MathNet.Numerics;

namespace CalneDor.Stitching
{
	/// <summary>
	/// A 3x3 matrix acting on homogeneous points (<see cref="Point"/> as a column vector). Instances
	/// are immutable: every operation returns a new matrix.
	/// </summary>
	public sealed class Matrix : IEquatable<Matrix>
	{
		#region Constants and Fields

		public static readonly Matrix Identity = new Matrix(1, 0, 0, 0, 1, 0, 0, 0, 1);

		public static readonly Matrix Zero = new Matrix(0, 0, 0, 0, 0, 0, 0, 0, 0);

		readonly double m11, m12, m13, m21, m22, m23, m31, m32, m33;

		#endregion

		#region Constructors

		public Matrix(double m11, double m12, double m13,
					  double m21, double m22, double m23,
					  double m31, double m32, double m33)
		{
			this.m11 = m11; this.m12 = m12; this.m13 = m13;
			this.m21 = m21; this.m22 = m22; this.m23 = m23;
			this.m31 = m31; this.m32 = m32; this.m33 = m33;
		}

		/// <summary>
		/// Builds the matrix from its three columns (the derivatives by x, y and w of a mapping).
		/// </summary>
		public Matrix(Point column1, Point column2, Point column3)
			: this(column1.X, column2.X, column3.X,
				   column1.Y, column2.Y, column3.Y,
				   column1.W, column2.W, column3.W)
		{
		}

		#endregion

		#region Properties

		public double M11 { get { return m11; } }
		public double M12 { get { return m12; } }
		public double M13 { get { return m13; } }
		public double M21 { get { return m21; } }
		public double M22 { get { return m22; } }
		public double M23 { get { return m23; } }
		public double M31 { get { return m31; } }
		public double M32 { get { return m32; } }
		public double M33 { get { return m33; } }

		public bool IsZero
		{
			get { return Equals(Zero); }
		}

		#endregion

		#region Methods

		public Matrix Add(Matrix m)
		{
			return new Matrix(m11 + m.m11, m12 + m.m12, m13 + m.m13,
							  m21 + m.m21, m22 + m.m22, m23 + m.m23,
							  m31 + m.m31, m32 + m.m32, m33 + m.m33);
		}

		public Matrix Subtract(Matrix m)
		{
			return new Matrix(m11 - m.m11, m12 - m.m12, m13 - m.m13,
							  m21 - m.m21, m22 - m.m22, m23 - m.m23,
							  m31 - m.m31, m32 - m.m32, m33 - m.m33);
		}

		public Matrix Multiply(double factor)
		{
			return new Matrix(m11 * factor, m12 * factor, m13 * factor,
							  m21 * factor, m22 * factor, m23 * factor,
							  m31 * factor, m32 * factor, m33 * factor);
		}

		/// <summary>
		/// The product this * m: applying the result applies m first, then this.
		/// </summary>
		public Matrix Multiply(Matrix m)
		{
			return new Matrix(
				m11 * m.m11 + m12 * m.m21 + m13 * m.m31, m11 * m.m12 + m12 * m.m22 + m13 * m.m32, m11 * m.m13 + m12 * m.m23 + m13 * m.m33,
				m21 * m.m11 + m22 * m.m21 + m23 * m.m31, m21 * m.m12 + m22 * m.m22 + m23 * m.m32, m21 * m.m13 + m22 * m.m23 + m23 * m.m33,
				m31 * m.m11 + m32 * m.m21 + m33 * m.m31, m31 * m.m12 + m32 * m.m22 + m33 * m.m32, m31 * m.m13 + m32 * m.m23 + m33 * m.m33);
		}

		public Point Multiply(Point p)
		{
			return new Point(m11 * p.X + m12 * p.Y + m13 * p.W,
							 m21 * p.X + m22 * p.Y + m23 * p.W,
							 m31 * p.X + m32 * p.Y + m33 * p.W);
		}

		/// <summary>
		/// Maps the four corners of the bounds as homogeneous points (W = 1) and returns the bounds
		/// of the normalized images.
		/// </summary>
		public FloatingBounds MultiplyBounds(FloatingBounds bounds)
		{
			double left = double.MaxValue, top = double.MaxValue, right = double.MinValue, bottom = double.MinValue;
			foreach (var corner in new[] {
				new Point(bounds.Left, bounds.Top), new Point(bounds.Right, bounds.Top),
				new Point(bounds.Left, bounds.Bottom), new Point(bounds.Right, bounds.Bottom) })
			{
				var p = Multiply(corner);
				double x = p.X / p.W, y = p.Y / p.W;
				left = System.Math.Min(left, x); right = System.Math.Max(right, x);
				top = System.Math.Min(top, y); bottom = System.Math.Max(bottom, y);
			}

			return new FloatingBounds(left, top, right, bottom);
		}

		public Matrix Transpose()
		{
			return new Matrix(m11, m21, m31, m12, m22, m32, m13, m23, m33);
		}

		public double GetDeterminant()
		{
			return m11 * (m22 * m33 - m23 * m32) - m12 * (m21 * m33 - m23 * m31) + m13 * (m21 * m32 - m22 * m31);
		}

		/// <summary>
		/// The inverse by the adjugate; a singular matrix gives infinite or NaN entries.
		/// </summary>
		public Matrix Inverse()
		{
			double d = 1.0 / GetDeterminant();
			return new Matrix(
				(m22 * m33 - m23 * m32) * d, (m13 * m32 - m12 * m33) * d, (m12 * m23 - m13 * m22) * d,
				(m23 * m31 - m21 * m33) * d, (m11 * m33 - m13 * m31) * d, (m13 * m21 - m11 * m23) * d,
				(m21 * m32 - m22 * m31) * d, (m12 * m31 - m11 * m32) * d, (m11 * m22 - m12 * m21) * d);
		}

		public bool AlmostEqual(Matrix m)
		{
			return m11.AlmostEqual(m.m11) && m12.AlmostEqual(m.m12) && m13.AlmostEqual(m.m13) &&
				   m21.AlmostEqual(m.m21) && m22.AlmostEqual(m.m22) && m23.AlmostEqual(m.m23) &&
				   m31.AlmostEqual(m.m31) && m32.AlmostEqual(m.m32) && m33.AlmostEqual(m.m33);
		}

		public double[] ToArray()
		{
			return new[] { m11, m12, m13, m21, m22, m23, m31, m32, m33 };
		}

		/// <summary>
		/// The nine entries row by row as floats (the layout the GPU kernels read).
		/// </summary>
		public float[] ToArraySingle()
		{
			return Array.ConvertAll(ToArray(), v => (float)v);
		}

		public string ToXmlString()
		{
			return string.Join(" ", Array.ConvertAll(ToArray(), v => v.ToString("R", CultureInfo.InvariantCulture)));
		}

		public static Matrix FromXmlString(string value)
		{
			Checks.CheckNotNull(value);
			var parts = value.Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
			Checks.CheckEqual(parts.Length, 9);
			var v = Array.ConvertAll(parts, s => double.Parse(s, CultureInfo.InvariantCulture));
			return new Matrix(v[0], v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8]);
		}

		public bool Equals(Matrix other)
		{
			return !ReferenceEquals(other, null) &&
				   m11 == other.m11 && m12 == other.m12 && m13 == other.m13 &&
				   m21 == other.m21 && m22 == other.m22 && m23 == other.m23 &&
				   m31 == other.m31 && m32 == other.m32 && m33 == other.m33;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as Matrix);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int hash = 17;
				foreach (var v in ToArray())
					hash = hash * 31 + v.GetHashCode();
				return hash;
			}
		}

		public override string ToString()
		{
			return ToXmlString();
		}

		#endregion
	}
}
