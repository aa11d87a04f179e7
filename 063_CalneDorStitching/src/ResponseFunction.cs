/*
 * Holds five coefficients C1 to C5 and exposes them as a parameter vector, as clones and as an XML
 * element. Every path that stores a coefficient goes through the property setters and so through
 * Checks.CheckDouble: the constructor, the setters themselves and SetParameters. The color
 * operations return the input color unchanged and the outer derivatives return the identity
 * matrix, whatever the coefficients are. The inner-derivative methods and Apply leave their
 * arguments untouched.
 */
using System;
using Checks = CalneDor.Core.Checks;
using System.Diagnostics;
using System.Xml.Linq;
using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Core;
using CalneDor.Core.Jobs;
using MathNet.Numerics;

namespace CalneDor.Stitching
{
	public sealed class ResponseFunction : PhotometricFunction
	{
		#region Constants

		public const double DefaultC = 0;
		/// <summary>
		/// ToXml writes this as the element name, but FromXml reads only the attributes and never
		/// checks the element name.
		/// </summary>
		public const string XmlName = "ReponseFunction";

		private const string XmlC1 = "c1";
		private const string XmlC2 = "c2";
		private const string XmlC3 = "c3";
		private const string XmlC4 = "c4";
		private const string XmlC5 = "c5";

		#endregion Constants

		#region Fields

		private double _c1;
		private double _c2;
		private double _c3;
		private double _c4;
		private double _c5;

		#endregion Fields

		#region Construction

		/// <summary>
		/// All five coefficients start at DefaultC (zero), which is exactly the state IsIdentity
		/// reports as identity.
		/// </summary>
		public ResponseFunction() : this(DefaultC, DefaultC, DefaultC, DefaultC, DefaultC)
		{
		}

		public ResponseFunction(double c1, double c2, double c3, double c4, double c5)
		{
			C1 = c1;
			C2 = c2;
			C3 = c3;
			C4 = c4;
			C5 = c5;
		}

		#endregion Construction

		#region PhotometricFunction Members - Operation 

		/// <summary>
		/// Builds the copy from the backing fields through the checked constructor, so each value
		/// passes the setter check again.
		/// </summary>
		public override object Clone()
		{
			return new ResponseFunction(_c1, _c2, _c3, _c4, _c5);
		}

		public override Color64 ApplyForward(FloatingPoint location, Color64 color)
		{
			return color;
		}

		public override Color64 ApplyInverse(FloatingPoint location, Color64 color)
		{
			return color;
		}

		public override void GetDerivativesInnerForward(FloatingPoint location, Color64 color,
			ref Color64[] colorDerivatives, bool composite)
		{
		}

		public override void GetDerivativesInnerInverse(FloatingPoint location, Color64 color,
			ref Color64[] colorDerivatives, bool composite)
		{
		}

		public override ColorMatrix GetDerivativesOuterForward(FloatingPoint location, Color64 color)
		{
			return ColorMatrix.Identity;
		}

		public override ColorMatrix GetDerivativesOuterInverse(FloatingPoint location, Color64 color)
		{
			return ColorMatrix.Identity;
		}

		#endregion PhotometricFunction Members - Operation 

		#region Properties

		public double C1
		{
			get { return _c1; }
			set
			{
				Checks.CheckDouble(value);
				_c1 = value;
			}
		}

		public double C2
		{
			get { return _c2; }
			set
			{
				Checks.CheckDouble(value);
				_c2 = value;
			}
		}

		public double C3
		{
			get { return _c3; }
			set
			{
				Checks.CheckDouble(value);
				_c3 = value;
			}
		}

		public double C4
		{
			get { return _c4; }
			set
			{
				Checks.CheckDouble(value);
				_c4 = value;
			}
		}

		public double C5
		{
			get { return _c5; }
			set
			{
				Checks.CheckDouble(value);
				_c5 = value;
			}
		}
		#endregion Properties

		#region PhotometricFunction Members - Properties

		public override bool IsIdentity
		{
			[DebuggerStepThrough]
			get
			{
				// True only when all five coefficients are almost equal to DefaultC under
				// MathNet's Precision.AlmostEqual; a single coefficient such as C3 = 0.5 makes it
				// false.
				return Precision.AlmostEqual(_c1, DefaultC) && Precision.AlmostEqual(_c2, DefaultC) &&
					Precision.AlmostEqual(_c3, DefaultC) && Precision.AlmostEqual(_c4, DefaultC) &&
					Precision.AlmostEqual(_c5, DefaultC);
			}
		}

		public override bool IsValid
		{
			get
			{
				return true; // Every parameter is acceptable
			}
		}

		#endregion PhotometricFunction Memebers - Properties

		#region IParameterizable Members

		public override int ParameterCount
		{
			get { return 5; }
		}

		/// <summary>
		/// Returns a new array in the fixed order C1 to C5, the same order SetParameters reads, so
		/// a get followed by a set round-trips the values.
		/// </summary>
		public override double[] GetParameteters()
		{
			double[] parameters = new double[5];
			parameters[0] = C1;
			parameters[1] = C2;
			parameters[2] = C3;
			parameters[3] = C4;
			parameters[4] = C5;

			return parameters;
		}

		/// <summary>
		/// Reads indices 0 through 4 in order, so the array needs at least five entries and any
		/// entries after the fifth are ignored. Each assignment goes through a property setter and
		/// is checked the same way as in the constructor.
		/// </summary>
		public override void SetParameters(double[] parameters)
		{
			C1 = parameters[0];
			C2 = parameters[1];
			C3 = parameters[2];
			C4 = parameters[3];
			C5 = parameters[4];
		}

		#endregion IParameterizable Members

		#region Picture-Related Processing

		public override void Apply(Base.Pictures.SpatialPicture picture, bool forward, ProcessingOptions processingOptions = null)
		{
		}

		#endregion Picture-Related Processing

		#region Xml-Processing

		public static ResponseFunction FromXml(XElement element)
		{
			Checks.CheckNotNull(element);
			double c1 = element.Attribute(XmlC1).Value.ToDouble();
			double c2 = element.Attribute(XmlC2).Value.ToDouble();
			double c3 = element.Attribute(XmlC3).Value.ToDouble();
			double c4 = element.Attribute(XmlC4).Value.ToDouble();
			double c5 = element.Attribute(XmlC5).Value.ToDouble();

			return new ResponseFunction(c1, c2, c3, c4, c5);
		}

		/// <summary>
		/// Writes the same attribute names FromXml reads, formatting each value with ToXmlString,
		/// so the result can be fed back to FromXml.
		/// </summary>
		public XElement ToXml()
		{
			return new XElement(XmlName, new XAttribute(XmlC1, C1.ToXmlString()),
				new XAttribute(XmlC2, C2.ToXmlString()), new XAttribute(XmlC3, C3.ToXmlString()),
				new XAttribute(XmlC4, C4.ToXmlString()), new XAttribute(XmlC5, C5.ToXmlString()));
		}
		#endregion Xml-Processing
	}
}
