using System;
using System.Xml.Linq;
using CalneDor.Core;

namespace CalneDor.Stitching
{
	/// <summary>
	/// A rotation given by three Euler angles in radians: pan about the vertical Y axis (turning
	/// the optical axis Z toward X), tilt about the X axis (lifting Z toward Y) and roll about Z.
	/// The matrix applies roll first, then tilt, then pan.
	/// </summary>
	public sealed class EulerRotation : StandardRotation
	{
		private static readonly string[] parameterNames = new[] { "pan", "tilt", "roll" };

		public EulerRotation()
			: base(3)
		{
		}

		public EulerRotation(double pan, double tilt, double roll)
			: this()
		{
			Parameters[0] = pan;
			Parameters[1] = tilt;
			Parameters[2] = roll;
		}

		public override RotationType Type
		{
			get { return RotationType.Euler; }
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
		/// The rotation matrix Ry(pan) * Rx(tilt) * Rz(roll). ToMatrix(a, 0, 0) maps the optical
		/// axis (0, 0, 1) to (sin a, 0, cos a); ToMatrix(0, b, 0) maps it to (0, sin b, cos b).
		/// </summary>
		public static Matrix ToMatrix(double pan, double tilt, double roll)
		{
			double cp = Math.Cos(pan), sp = Math.Sin(pan);
			double ct = Math.Cos(tilt), st = Math.Sin(tilt);
			double cr = Math.Cos(roll), sr = Math.Sin(roll);

			var ry = new Matrix(cp, 0, sp, 0, 1, 0, -sp, 0, cp);
			var rx = new Matrix(1, 0, 0, 0, ct, st, 0, -st, ct);
			var rz = new Matrix(cr, -sr, 0, sr, cr, 0, 0, 0, 1);

			return ry.Multiply(rx).Multiply(rz);
		}

		protected override void FromXmlInternal(XElement element)
		{
			ReadParameters(element, ParameterNames, Parameters);
		}

		protected override void ToXmlInternal(XElement element)
		{
			WriteParameters(element, ParameterNames, Parameters);
		}

		/// <summary>
		/// Reads the parameters from the attributes named after them.
		/// </summary>
		internal static void ReadParameters(XElement element, string[] names, double[] parameters)
		{
			Checks.CheckNotNull(element);
			for (int i = 0; i < names.Length; i++)
				parameters[i] = XmlConversions.ToDouble(element.Attribute(names[i]).Value);
		}

		/// <summary>
		/// Writes the parameters as attributes named after them.
		/// </summary>
		internal static void WriteParameters(XElement element, string[] names, double[] parameters)
		{
			for (int i = 0; i < names.Length; i++)
				element.Add(new XAttribute(names[i], XmlConversions.ToXmlString(parameters[i])));
		}
	}
}
