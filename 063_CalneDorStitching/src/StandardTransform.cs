using System;
using CalneDor.Core;
using Checks = CalneDor.Core.Checks;

namespace CalneDor.Stitching
{
	/// <summary>
	/// The built-in transforms, one per <see cref="TransformType" /> other than Custom, each a
	/// parametrization of a 3x3 matrix:
	/// translations (tx, ty), scalings (s or sx, sy), isometric (angle, tx, ty), similarity
	/// (a, b, tx, ty with the matrix [a -b tx; b a ty; 0 0 1]), affine (the six entries of the
	/// first two rows), projective (the first eight entries, the last being 1) and the 3D rotations
	/// of viewing rays (exponential r1..r3, Euler pan/tilt/roll, pan, pan/tilt).
	/// </summary>
	public class StandardTransform : Transform
	{
		readonly TransformType type;

		protected StandardTransform(TransformType type)
			: base(GetParameterCount(type))
		{
			this.type = type;
			Reset();
		}

		public override TransformType Type
		{
			get { return type; }
		}

		public static StandardTransform FromType(TransformType type)
		{
			Checks.CheckNotEqual(type, TransformType.Custom);
			Checks.CheckNotEqual(type, TransformType.Undefined);

			switch (type)
			{
				case TransformType.Translation:
					return new TranslationTransform();
				case TransformType.Rotation:
					return new RotationTransform();
				default:
					return new StandardTransform(type);
			}
		}

		static int GetParameterCount(TransformType type)
		{
			switch (type)
			{
				case TransformType.HorizontalTranslation:
				case TransformType.VerticalTranslation:
				case TransformType.Scaling1:
				case TransformType.RotationPan:
					return 1;
				case TransformType.Translation:
				case TransformType.Scaling2:
				case TransformType.RotationPanTilt:
					return 2;
				case TransformType.Scaling1Translation:
				case TransformType.Isometric:
				case TransformType.Rotation:
				case TransformType.RotationEuler:
					return 3;
				case TransformType.Similarity:
					return 4;
				case TransformType.Affine:
					return 6;
				case TransformType.Projective:
					return 8;
				default:
					throw new NotSupportedException(string.Format("Transform is not supported (Type = {0}).", type));
			}
		}

		public override void Reset()
		{
			var p = Parameters;
			Array.Clear(p, 0, p.Length);

			// The base constructor calls Reset before the type is set; the zeros stand until the
			// constructor calls it again.
			switch (type)
			{
				case TransformType.Scaling1:
				case TransformType.Scaling1Translation:
				case TransformType.Similarity:
					p[0] = 1;
					break;
				case TransformType.Scaling2:
					p[0] = p[1] = 1;
					break;
				case TransformType.Affine:
					p[0] = p[4] = 1;
					break;
				case TransformType.Projective:
					p[0] = p[4] = 1;
					break;
			}
		}

		public override Matrix ToMatrix()
		{
			var p = Parameters;
			switch (type)
			{
				case TransformType.HorizontalTranslation:
					return new Matrix(1, 0, p[0], 0, 1, 0, 0, 0, 1);
				case TransformType.VerticalTranslation:
					return new Matrix(1, 0, 0, 0, 1, p[0], 0, 0, 1);
				case TransformType.Translation:
					return new Matrix(1, 0, p[0], 0, 1, p[1], 0, 0, 1);
				case TransformType.Scaling1:
					return new Matrix(p[0], 0, 0, 0, p[0], 0, 0, 0, 1);
				case TransformType.Scaling1Translation:
					return new Matrix(p[0], 0, p[1], 0, p[0], p[2], 0, 0, 1);
				case TransformType.Scaling2:
					return new Matrix(p[0], 0, 0, 0, p[1], 0, 0, 0, 1);
				case TransformType.Isometric:
					return new Matrix(Math.Cos(p[0]), -Math.Sin(p[0]), p[1], Math.Sin(p[0]), Math.Cos(p[0]), p[2], 0, 0, 1);
				case TransformType.Similarity:
					return new Matrix(p[0], -p[1], p[2], p[1], p[0], p[3], 0, 0, 1);
				case TransformType.Affine:
					return new Matrix(p[0], p[1], p[2], p[3], p[4], p[5], 0, 0, 1);
				case TransformType.Projective:
					return new Matrix(p[0], p[1], p[2], p[3], p[4], p[5], p[6], p[7], 1);
				case TransformType.Rotation:
					return ExponentialRotation.ToMatrix(p[0], p[1], p[2]);
				case TransformType.RotationEuler:
					return EulerRotation.ToMatrix(p[0], p[1], p[2]);
				case TransformType.RotationPan:
					return EulerRotation.ToMatrix(p[0], 0, 0);
				case TransformType.RotationPanTilt:
					return EulerRotation.ToMatrix(p[0], p[1], 0);
				default:
					throw new NotSupportedException(type.ToString());
			}
		}

		/// <summary>
		/// Reads the parameters back from a matrix of this kind (entries the kind does not have
		/// are ignored; a projective matrix is scaled to a last entry of 1).
		/// </summary>
		protected override void FromMatrix(Matrix m)
		{
			var p = Parameters;
			switch (type)
			{
				case TransformType.HorizontalTranslation:
					p[0] = m.M13 / m.M33;
					break;
				case TransformType.VerticalTranslation:
					p[0] = m.M23 / m.M33;
					break;
				case TransformType.Translation:
					p[0] = m.M13 / m.M33; p[1] = m.M23 / m.M33;
					break;
				case TransformType.Scaling1:
					p[0] = (m.M11 + m.M22) / (2 * m.M33);
					break;
				case TransformType.Scaling1Translation:
					p[0] = (m.M11 + m.M22) / (2 * m.M33); p[1] = m.M13 / m.M33; p[2] = m.M23 / m.M33;
					break;
				case TransformType.Scaling2:
					p[0] = m.M11 / m.M33; p[1] = m.M22 / m.M33;
					break;
				case TransformType.Isometric:
					p[0] = Math.Atan2(m.M21 - m.M12, m.M11 + m.M22); p[1] = m.M13 / m.M33; p[2] = m.M23 / m.M33;
					break;
				case TransformType.Similarity:
					p[0] = (m.M11 + m.M22) / (2 * m.M33); p[1] = (m.M21 - m.M12) / (2 * m.M33); p[2] = m.M13 / m.M33; p[3] = m.M23 / m.M33;
					break;
				case TransformType.Affine:
					p[0] = m.M11 / m.M33; p[1] = m.M12 / m.M33; p[2] = m.M13 / m.M33;
					p[3] = m.M21 / m.M33; p[4] = m.M22 / m.M33; p[5] = m.M23 / m.M33;
					break;
				case TransformType.Projective:
					p[0] = m.M11 / m.M33; p[1] = m.M12 / m.M33; p[2] = m.M13 / m.M33;
					p[3] = m.M21 / m.M33; p[4] = m.M22 / m.M33; p[5] = m.M23 / m.M33;
					p[6] = m.M31 / m.M33; p[7] = m.M32 / m.M33;
					break;
				case TransformType.Rotation:
					ExponentialRotation.FromMatrix(m, out p[0], out p[1], out p[2]);
					break;
				case TransformType.RotationEuler:
					// M = Ry(pan) Rx(tilt) Rz(roll): the third column is (sin pan cos tilt, sin tilt,
					// cos pan cos tilt) and the second row starts (cos tilt sin roll, cos tilt cos roll).
					p[0] = Math.Atan2(m.M13, m.M33);
					p[1] = Math.Asin(Math.Max(-1, Math.Min(1, m.M23)));
					p[2] = Math.Atan2(m.M21, m.M22);
					break;
				case TransformType.RotationPan:
					p[0] = Math.Atan2(m.M13, m.M33);
					break;
				case TransformType.RotationPanTilt:
					p[0] = Math.Atan2(m.M13, m.M33);
					p[1] = Math.Asin(Math.Max(-1, Math.Min(1, m.M23)));
					break;
				default:
					throw new NotSupportedException(type.ToString());
			}
		}

		/// <summary>
		/// A fresh transform of the same type with a copy of the parameters.
		/// </summary>
		public override object Clone()
		{
			var result = FromType(type);
			Parameters.CopyTo(result.Parameters, 0);
			return result;
		}
	}

	/// <summary>
	/// A shift of the image plane by (Tx, Ty).
	/// </summary>
	public class TranslationTransform : StandardTransform
	{
		public TranslationTransform()
			: base(TransformType.Translation)
		{
		}

		public TranslationTransform(double tx, double ty)
			: this()
		{
			Tx = tx;
			Ty = ty;
		}

		public double Tx
		{
			get { return Parameters[0]; }
			set { Parameters[0] = value; }
		}

		public double Ty
		{
			get { return Parameters[1]; }
			set { Parameters[1] = value; }
		}

		/// <summary>
		/// Sets the translation to the shift that the template matching finds between its
		/// template and its image; false (the translation unchanged) when the matching does not
		/// complete.
		/// </summary>
		public bool Estimate(DirectAlignment.TemplateMatching templateMatching, DirectAlignment.TemplateMatchingData data)
		{
			Checks.CheckNotNull(templateMatching);

			var status = templateMatching.Start(data);
			if (status.Status != Core.Jobs.JobStatus.Completed && status.Status != Core.Jobs.JobStatus.Warning)
				return false;

			Tx = templateMatching.TemplateShift.X;
			Ty = templateMatching.TemplateShift.Y;
			return true;
		}
	}

	/// <summary>
	/// A 3D rotation of viewing rays in exponential coordinates (R1, R2, R3): the axis times the
	/// angle in radians.
	/// </summary>
	public class RotationTransform : StandardTransform
	{
		public RotationTransform()
			: base(TransformType.Rotation)
		{
		}

		public double R1
		{
			get { return Parameters[0]; }
			set { Parameters[0] = value; }
		}

		public double R2
		{
			get { return Parameters[1]; }
			set { Parameters[1] = value; }
		}

		public double R3
		{
			get { return Parameters[2]; }
			set { Parameters[2] = value; }
		}
	}
}
