using System;
using System.Xml.Linq;

namespace CalneDor.Stitching
{
	/// <summary>
	/// A rotation without roll: tilt about the X axis, then pan about the vertical Y axis (the
	/// angles of <see cref="EulerRotation"/> with roll 0).
	/// </summary>
	public sealed class PanTiltRotation : StandardRotation
	{
		private static readonly string[] parameterNames = new[] { "pan", "tilt" };

		public PanTiltRotation()
			: base(2)
		{
		}

		public override RotationType Type
		{
			get { return RotationType.PanTilt; }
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
			return EulerRotation.ToMatrix(Parameters[0], Parameters[1], 0);
		}

		public override Matrix ToMatrixInverse()
		{
			return ToMatrix().Transpose();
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
