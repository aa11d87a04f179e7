/*
 * Base class for the built-in rotation kinds. FromType maps a RotationType to a rotation object,
 * and Clone uses it to create a rotation of the same kind, then copies the parameter values into
 * it.
 */
using System;
using CalneDor.Core;

namespace CalneDor.Stitching
{
	public abstract class StandardRotation : Rotation
	{
		protected StandardRotation(int parameterCount)
			: base(parameterCount)
		{
		}


		public static StandardRotation FromType(RotationType type)
		{
			Checks.CheckNotEqual(type, RotationType.Custom);
			switch (type)
			{
				case RotationType.Empty:
					// The shared singleton is returned, so cloning an empty rotation yields the
					// same instance.
					return EmptyRotation.Instance;
				case RotationType.Euler:
					return new EulerRotation();
				case RotationType.Exponential:
					return new ExponentialRotation();
				case RotationType.PanTilt:
					return new PanTiltRotation();
				default:
					throw new ApplicationException(string.Format("Rotation is not supported (Type = {0}).", type));
			}
		}

		#region Method overrides
		public override object Clone()
		{
			var r = FromType(Type);
			Parameters.CopyTo(r.Parameters, 0);
			return r;
		}
		#endregion
	}
}
