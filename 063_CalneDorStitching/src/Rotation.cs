using CalneDor.Core;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace CalneDor.Stitching
{
	/// <summary>
	/// Represents the abstract interface of rotational transformations.
	/// </summary>
	public abstract class Rotation : ICloneable
	{
		public const double MinimumPan = 0.0;
		public const double MaximumPan = 2.0 * Math.PI;
		public const double MinimumTilt = -Math.PI / 2.0;
		public const double MaximumTilt = Math.PI / 2.0;
		private const double tolerance = 1e-6;

		public const string XmlName = "Rotation";
		private const string xmlnType = "type";


		private double[] mParameters;

		public abstract RotationType Type { get; }

		/// <summary>
		/// Gets a value indicating whether this rotation has no effect.
		/// </summary>
		public bool IsIdentity
		{
			get
			{
				return ToMatrix().AlmostEqual(Matrix.Identity);
			}
		}

		protected abstract string[] ParameterNames { get; }

		/// <summary>
		/// Gets or sets the parameters of the current transformation.
		/// </summary>
		public double[] Parameters
		{
			get
			{
				return mParameters;
			}

			set
			{
				Checks.CheckNotNull(value);
				Checks.CheckEqual(value.Length, mParameters.Length);
				mParameters = value;
			}
		}


		static Rotation()
		{
			CalneDor.Licensing.Checks.CheckLicense(CalneDor.Licensing.LicenseBit.Stitching);
		}

		protected Rotation(int parameterCount)
		{
			mParameters = new double[parameterCount];
			Reset();
		}


		#region Methods
		/// <summary>
		/// Gets a straightening rotation from an unconstrained set of rotations.
		/// </summary>
		/// <param name="rotations">The rotation set.</param>
		public static Rotation GetStraighteningRotation(IList<Rotation> rotations)
		{
			Checks.CheckCollection(rotations);

			// Each rotation carries the X axis into a column of A. A straight panorama has these
			// directions lying in one plane.
			var rotatedX = new Point(1, 0, 0);
			var A = new DenseMatrix(3, rotations.Count);
			for (int i = 0; i < rotations.Count; i++)
			{
				var M = rotations[i].ToMatrix();
				var V = M.Multiply(rotatedX).ToVector();
				A[0, i] = V[0];
				A[1, i] = V[1];
				A[2, i] = V[2];
			}

			// Using the left singular vectors, column 2 of U gives the plane normal that is compared
			// with the Y axis. The sign of U[1,2] picks +Y or -Y so the correction stays under 90
			// degrees.
			var svd = A.Svd(true);
			var svdV = svd.U;

			var normalRotation = svdV.Column(2);
			var desiredRotation = new DenseVector(new double[] { 0.0, svdV[1, 2] > 0.0 ? 1.0 : -1.0, 0.0 });
			Vector<double> crossProduct = new DenseVector(new double[] {
				normalRotation[1] * desiredRotation[2] - normalRotation[2] * desiredRotation[1],
				normalRotation[0] * desiredRotation[2] - normalRotation[2] * desiredRotation[0],
				normalRotation[0] * desiredRotation[1] - normalRotation[1] * desiredRotation[0] });

			var axis = crossProduct.Norm(2);
			// If the normal is already parallel to Y, the cross product vanishes and no correction
			// is needed.
			if (axis < tolerance)
				return EmptyRotation.Instance;
			else
				crossProduct = crossProduct.Multiply(1 / axis);
			var angle = System.Math.Acos(normalRotation.DotProduct(desiredRotation) / (normalRotation.Norm(2) * desiredRotation.Norm(2)));
			if (angle < tolerance)
				return EmptyRotation.Instance;
			// Axis-angle form: unit axis scaled by the angle.
			return new ExponentialRotation(crossProduct[0] * angle, crossProduct[1] * angle, crossProduct[2] * angle);
		}

		public static bool IsRotationMatrix(Matrix M, bool allowReflection = false)
		{
			// determinant should be equal to 1 (no perspective scaling effects)
			// and transpose of rotation matrix should be equal to inverse
			Checks.CheckDouble(M.M11); Checks.CheckDouble(M.M12); Checks.CheckDouble(M.M13);
			Checks.CheckDouble(M.M21); Checks.CheckDouble(M.M22); Checks.CheckDouble(M.M23);
			Checks.CheckDouble(M.M31); Checks.CheckDouble(M.M32); Checks.CheckDouble(M.M33);
			var matResult = M.Multiply(M.Transpose()).Subtract(Matrix.Identity);
			double[] matData = { matResult.M11, matResult.M12, matResult.M13,
								matResult.M21, matResult.M22, matResult.M23,
								matResult.M31, matResult.M32, matResult.M33};
			if (matData.Any(a => Math.Abs(a) > tolerance))
				return false;
			var Mdet = M.GetDeterminant();
			// det(A) = det(Transpose(A))
			if (allowReflection)
			{
				// det(A) = +1 or -1
				if (Math.Abs(Mdet) - 1 > tolerance)
					return false;
			}
			else
			{
				// det(A) = 1
				if (Math.Abs(Mdet - 1) > tolerance)
					return false;
			}
			return true;
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.AppendFormat("# {0}:", GetType().Name);
			if (Parameters.Any())
			{
				for (int i = 0; i < Parameters.Length; ++i)
					sb.AppendFormat("\r\n  # {0}: {1}", ParameterNames[i], XmlConversions.ToXmlString(Parameters[i]));
				// Drops the last two characters of the text built above.
				sb.Remove(sb.Length - 2, 2);
			}
			return sb.ToString();
		}
		#endregion


		#region ICloneable
		public abstract object Clone();
		#endregion


		/// <summary>
		/// Computes the rotation matrix from the current transformation parameters.
		/// </summary>
		public abstract Matrix ToMatrix();
		public abstract Matrix ToMatrixInverse();

		/// <summary>
		/// Resets the parameters of the current transformation.
		/// </summary>
		public abstract void Reset();


		#region XML conversion
		/// <summary>
		/// Known enum names map to built-in rotations. Any other value is loaded as a type name
		/// that must derive from CustomRotation and have a parameterless constructor.
		/// </summary>
		public static Rotation FromXml(XElement element)
		{
			var value = element.Attribute(xmlnType).Value;
			Rotation rotation;
			if (Enum.IsDefined(typeof(RotationType), value))
				rotation = StandardRotation.FromType(XmlConversions.ToEnum<RotationType>(value));
			else
			{
				var type = System.Type.GetType(value);
				Checks.CheckType(type, typeof(CustomRotation), false);
				rotation = (Rotation)Activator.CreateInstance(type);
			}
			rotation.FromXmlInternal(element);
			return rotation;
		}

		public XElement ToXml()
		{
			var element = new XElement(XmlName);
			// Custom types are written by assembly-qualified name so FromXml can resolve them
			// through Type.GetType.
			element.Add(new XAttribute(xmlnType, (Type == RotationType.Custom) ? GetType().AssemblyQualifiedName : Type.ToString()));
			ToXmlInternal(element);
			return element;
		}

		protected abstract void FromXmlInternal(XElement element);
		protected abstract void ToXmlInternal(XElement element);
		#endregion
	}
}
