/*
 * A rotation with no parameters that leaves points unchanged: both matrix methods return the
 * identity, and reset and XML conversion do nothing. The static constructor builds one shared
 * instance. StandardRotation.FromType and Rotation.GetStraighteningRotation hand out that
 * instance.
 */
using System;
using System.Xml.Linq;
using CalneDor.Core;

namespace CalneDor.Stitching
{
	public sealed class EmptyRotation : StandardRotation
	{
		#region Static fields
		public static readonly EmptyRotation Instance;

		/// <summary>
		/// Empty, matching the zero parameter count passed to the base constructor.
		/// </summary>
		private static readonly string[] parameterNames = new string[] { };
		#endregion


		#region Properties
		public override RotationType Type
		{
			get { return RotationType.Empty; }
		}

		protected override string[] ParameterNames
		{
			get { return parameterNames; }
		}
		#endregion


		#region Constructors
		/// <summary>
		/// Prevents a default instance of the <see cref="EmptyRotation"/> class from being created.
		/// </summary>
		private EmptyRotation()
			: base(0)
		{
		}

		static EmptyRotation()
		{
			Instance = new EmptyRotation();
		}
		#endregion


		#region Method implementations
		/// <summary>
		/// The Rotation constructor calls this during construction. There is nothing to reset.
		/// </summary>
		public override void Reset()
		{
		}

		public override Matrix ToMatrix()
		{
			return Matrix.Identity;
		}

		public override Matrix ToMatrixInverse()
		{
			return Matrix.Identity;
		}

		public override string ToString()
		{
			return "# EmptyRotation:\r\n  # none";
		}
		#endregion


		#region Overrides XmlConvertible
		protected override void FromXmlInternal(XElement element)
		{
		}

		protected override void ToXmlInternal(XElement element)
		{
		}
		#endregion
	}
}
