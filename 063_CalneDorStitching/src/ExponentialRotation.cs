using System;
using System.Xml.Linq;

namespace CalneDor.Stitching
{
	/// <summary>
	/// A rotation in exponential (axis-angle) coordinates: the vector (r1, r2, r3) points along the
	/// axis and its length is the angle in radians (Rodrigues' formula).
	/// </summary>
	public sealed class ExponentialRotation : StandardRotation
	{
		private static readonly string[] parameterNames = new[] { "r1", "r2", "r3" };

		public ExponentialRotation()
			: base(3)
		{
		}

		public ExponentialRotation(double r1, double r2, double r3)
			: this()
		{
			Parameters[0] = r1;
			Parameters[1] = r2;
			Parameters[2] = r3;
		}

		public override RotationType Type
		{
			get { return RotationType.Exponential; }
		}

		protected override string[] ParameterNames
		{
			get { return parameterNames; }
		}

		public override void Reset()
		{
			Array.Clear(Parameters, 0, Parameters.Length);
		}

		public override Matrix ToMatrix()
		{
			return ToMatrix(Parameters[0], Parameters[1], Parameters[2]);
		}

		public override Matrix ToMatrixInverse()
		{
			return ToMatrix().Transpose();
		}

		/// <summary>
		/// Rodrigues' formula R = I + sin(a) K + (1 - cos(a)) K^2 for the unit axis k = r / a.
		/// </summary>
		public static Matrix ToMatrix(double r1, double r2, double r3)
		{
			double angle = Math.Sqrt(r1 * r1 + r2 * r2 + r3 * r3);
			if (angle < 1e-15)
				return Matrix.Identity;

			double kx = r1 / angle, ky = r2 / angle, kz = r3 / angle;
			double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;

			return new Matrix(
				c + kx * kx * t, kx * ky * t - kz * s, kx * kz * t + ky * s,
				ky * kx * t + kz * s, c + ky * ky * t, ky * kz * t - kx * s,
				kz * kx * t - ky * s, kz * ky * t + kx * s, c + kz * kz * t);
		}

		/// <summary>
		/// The exponential coordinates of a rotation matrix (the inverse of <see cref="ToMatrix(double, double, double)"/>).
		/// </summary>
		public static void FromMatrix(Matrix m, out double r1, out double r2, out double r3)
		{
			double cos = Math.Max(-1.0, Math.Min(1.0, (m.M11 + m.M22 + m.M33 - 1) / 2));
			double angle = Math.Acos(cos);

			if (angle < 1e-12)
			{
				r1 = r2 = r3 = 0;
				return;
			}

			if (Math.PI - angle < 1e-6)
			{
				// Near a half turn: the axis is the column of R + I with the largest norm.
				double xx = Math.Sqrt(Math.Max(0, (m.M11 + 1) / 2));
				double yy = Math.Sqrt(Math.Max(0, (m.M22 + 1) / 2));
				double zz = Math.Sqrt(Math.Max(0, (m.M33 + 1) / 2));
				if (xx >= yy && xx >= zz) { yy = (m.M12 + m.M21) / (4 * xx); zz = (m.M13 + m.M31) / (4 * xx); }
				else if (yy >= zz) { xx = (m.M12 + m.M21) / (4 * yy); zz = (m.M23 + m.M32) / (4 * yy); }
				else { xx = (m.M13 + m.M31) / (4 * zz); yy = (m.M23 + m.M32) / (4 * zz); }
				r1 = xx * angle; r2 = yy * angle; r3 = zz * angle;
				return;
			}

			double f = angle / (2 * Math.Sin(angle));
			r1 = (m.M32 - m.M23) * f;
			r2 = (m.M13 - m.M31) * f;
			r3 = (m.M21 - m.M12) * f;
		}

		protected override void FromXmlInternal(XElement element)
		{
			EulerRotation.ReadParameters(element, ParameterNames, Parameters);
		}

		protected override void ToXmlInternal(XElement element)
		{
			EulerRotation.WriteParameters(element, ParameterNames, Parameters);
		}
	}
}
