/*
 * Applies a white-balance correction that scales the red and blue channels by their own weights
 * and leaves green as it is, regardless of pixel location. Forward mapping multiplies by WeightRed
 * and WeightBlue, and inverse mapping divides by them. The derivative methods describe how the
 * result changes with each weight and with each channel. The two weights are exchanged as a
 * parameter vector in red-then-blue order and saved as XML attributes.
 */
using System;
using Checks = CalneDor.Core.Checks;
using System.Diagnostics;
using System.Xml.Linq;
using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Math;
using CalneDor.Core;
using MathNet.Numerics;

namespace CalneDor.Stitching
{
	public sealed class WhiteBalance : PhotometricFunction
	{
		#region Constants

		public const double DefaultWeightBlue = 1;
		public const double DefaultWeightRed = 1;
		/// <summary>
		/// IsValid applies this lower bound to both weights, so they must be strictly positive, not
		/// just nonzero.
		/// </summary>
		private const double Epsilon = 1E-6;
		public const string XmlName = "WhiteBalance";

		private const string XmlWeightBlue = "weightBlue";
		private const string XmlWeightRed = "weightRed";

		#endregion Constants

		#region Fields

		private double _weightBlue;
		private double _weightRed;

		#endregion Fields

		#region Construction

		/// <summary>
		/// Red comes first in the constructor's argument order; both defaults are 1, which is the
		/// identity.
		/// </summary>
		public WhiteBalance() : this(DefaultWeightRed, DefaultWeightBlue)
		{
		}

		public WhiteBalance(double weightRed, double weightBlue)
		{
			WeightRed = weightRed;
			WeightBlue = weightBlue;
		}

		#endregion Construction

		#region PhotometricFunction Members - Operation 

		public override object Clone()
		{
			return new WhiteBalance(_weightRed, _weightBlue);
		}

		public override Color64 ApplyForward(FloatingPoint location, Color64 color)
		{
			// Channel1 is treated as red and Channel3 as blue. Example: a red weight of 1.2 and a
			// blue weight of 0.8 turn (0.5, 0.5, 0.5) into (0.6, 0.5, 0.4).
			return new Color64(color.Channel1 * WeightRed, color.Channel2, color.Channel3 * WeightBlue, ColorSpace.Rgb);
		}

		public override Color64 ApplyInverse(FloatingPoint location, Color64 color)
		{
			// Reverses ApplyForward: with the same weights, (0.6, 0.5, 0.4) returns to (0.5, 0.5,
			// 0.5).
			return new Color64(color.Channel1 / WeightRed, color.Channel2, color.Channel3 / WeightBlue, ColorSpace.Rgb);
		}

		public override void GetDerivativesInnerForward(FloatingPoint location, Color64 color,
			ref Color64[] colorDerivatives, bool composite)
		{
			// Slot 0 is the derivative with respect to WeightRed and affects only Channel1; slot 1
			// is for WeightBlue and affects only Channel3. The other channels are zero because
			// each weight touches one channel. Composite mode feeds the slot's existing channel
			// value into ProductD, and the other branch passes 0 instead.
			if (composite)
			{
				colorDerivatives[0] = new Color64(((double)color.Channel1).ProductD(WeightRed, colorDerivatives[0].Channel1, 1), 0, 0, ColorSpace.Rgb);
				colorDerivatives[1] = new Color64(0, 0, ((double)color.Channel3).ProductD(WeightBlue, colorDerivatives[1].Channel3, 1), ColorSpace.Rgb);
			}
			else
			{
				colorDerivatives[0] = new Color64(((double)color.Channel1).ProductD(WeightRed, 0, 1), 0, 0, ColorSpace.Rgb);
				colorDerivatives[1] = new Color64(0, 0, ((double)color.Channel3).ProductD(WeightBlue, 0, 1), ColorSpace.Rgb);
			}
		}

		public override void GetDerivativesInnerInverse(FloatingPoint location, Color64 color,
			ref Color64[] colorDerivatives, bool composite)
		{
			// Uses the same slot layout as the forward derivatives, with QuotientD for a channel
			// divided by its weight.
			if (composite)
			{
				colorDerivatives[0] = new Color64(((double)color.Channel1).QuotientD(WeightRed, colorDerivatives[0].Channel1, 1), 0, 0, ColorSpace.Rgb);
				colorDerivatives[1] = new Color64(0, 0, ((double)color.Channel3).QuotientD(WeightBlue, colorDerivatives[1].Channel3, 1), ColorSpace.Rgb);
			}
			else
			{
				colorDerivatives[0] = new Color64(((double)color.Channel1).QuotientD(WeightRed, 0, 1), 0, 0, ColorSpace.Rgb);
				colorDerivatives[1] = new Color64(0, 0, ((double)color.Channel3).QuotientD(WeightBlue, 0, 1), ColorSpace.Rgb);
			}
		}

		public override ColorMatrix GetDerivativesOuterForward(FloatingPoint location, Color64 value)
		{
			// Gives the diagonal per-channel derivative of the forward map: WeightRed for red, 1
			// for green and WeightBlue for blue.
			return new ColorMatrix(WeightRed, 1, WeightBlue);
		}

		public override ColorMatrix GetDerivativesOuterInverse(FloatingPoint location, Color64 value)
		{
			// Green passes through unchanged, so its entry is 1. Red and blue use QuotientD with
			// an incoming derivative of 1 and a weight derivative of 0.
			return new ColorMatrix(((double)value.Channel1).QuotientD(WeightRed, 1, 0), 1, ((double)value.Channel3).QuotientD(WeightBlue, 1, 0));
		}
		#endregion PhotometricFunction Members - Operation 

		#region PhotometricFunction Members - Properties

		public override bool IsIdentity
		{
			[DebuggerStepThrough]
			get { return Precision.AlmostEqual(_weightBlue, DefaultWeightBlue) && Precision.AlmostEqual(_weightRed, DefaultWeightRed); }
		}

		public override bool IsValid
		{
			get
			{
				// Requires both weights to be above 1e-6, so a zero or negative weight, which
				// ApplyInverse would divide by, counts as invalid.
				return _weightBlue > Epsilon && _weightRed > Epsilon;
			}
		}

		#endregion PhotometricFunction Memebers - Properties

		#region IParameterizable Members

		public override int ParameterCount
		{
			get { return 2; }
		}

		public double WeightBlue
		{
			get { return _weightBlue; }
			set
			{
				Checks.CheckDouble(value);
				_weightBlue = value;
			}
		}

		public double WeightRed
		{
			get { return _weightRed; }
			set
			{
				Checks.CheckDouble(value);
				_weightRed = value;
			}
		}
		#endregion IParameterizable Members

		#region IParameterizable Members - Custom

		/// <summary>
		/// Uses the order red then blue, matching SetParameters and the layout of the derivative
		/// slots.
		/// </summary>
		public override double[] GetParameteters()
		{
			double[] parameters = new double[2];
			parameters[0] = WeightRed;
			parameters[1] = WeightBlue;

			return parameters;
		}

		public override void SetParameters(double[] parameters)
		{
			// Reads red from index 0 and blue from index 1, the order GetParameteters writes them
			// in.
			Checks.CheckArray(parameters, 2, false);
			WeightRed = parameters[0];
			WeightBlue = parameters[1];
		}
		#endregion IParameterizable Members - Custom

		/// <summary>
		///   Applies the function to every pixel of the picture in place.
		/// </summary>
		public override void Apply(Base.Pictures.SpatialPicture picture, bool forward, Core.Jobs.ProcessingOptions processingOptions = null)
		{
			// Neither direction uses the location the mapper supplies. The lambda captures the
			// forward flag so one delegate serves both directions.
			PhotometricPictureMapper.Map(picture, false, (location, color) => forward ? ApplyForward(location, color) : ApplyInverse(location, color));
		}

		#region Xml-Processing

		/// <summary>
		/// Both attributes must be present, because each is read through .Value; the element name
		/// is not checked.
		/// </summary>
		public static WhiteBalance FromXml(XElement element)
		{
			Checks.CheckNotNull(element);
			double weightR = element.Attribute(XmlWeightRed).Value.ToDouble();
			double weightB = element.Attribute(XmlWeightBlue).Value.ToDouble();

			return new WhiteBalance(weightR, weightB);
		}

		public XElement ToXml()
		{
			// Writes the attribute names FromXml reads, in red-then-blue order.
			return new XElement(XmlName, new XAttribute(XmlWeightRed, WeightRed.ToXmlString()),
				new XAttribute(XmlWeightBlue, WeightBlue.ToXmlString()));
		}
		#endregion Xml-Processing
	}
}
