using System;
using CalneDor.Core;

namespace CalneDor.Stitching
{
	/// <summary>
	/// Represents a rotation type which allows instantiating library-extensions.
	/// </summary>
	public abstract class CustomRotation : Rotation
	{
		public override RotationType Type
		{
			get { return RotationType.Custom; }
		}


		protected CustomRotation(int parameterCount)
			: base(parameterCount)
		{
		}
	}
}
