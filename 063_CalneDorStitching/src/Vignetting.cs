/*
 * Scales each pixel's color by a radial factor 1 + Beta3·r² + Beta2·r⁴ + Beta1·r⁶, where r² is the
 * squared norm of the pixel location. Every operation first calls Analyze to get r², r⁴ and r⁶,
 * then Factor to get the scale. Forward mapping multiplies all three channels by that scale, and
 * inverse mapping divides by it. The inner derivative methods give the change of the mapped color
 * with respect to each beta, and the outer ones give it with respect to each color channel.
 * Parameters are exchanged as a three-element vector and stored as XML attributes.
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
	public sealed class Vignetting : PhotometricFunction
	{
		#region Constants

		public const double DefaultBeta = 0;
		public const string XmlName = "Vignetting";

		private const string XmlB1 = "beta1";
		private const string XmlB2 = "beta2";
		private const string XmlB3 = "beta3";

		#endregion Constants

		#region Fields

		/// <summary>
		/// These are the coefficients of the r⁶, r⁴ and r² terms respectively; when all three are
		/// zero the factor is 1 everywhere.
		/// </summary>
		private double _beta1, _beta2, _beta3;

		#endregion Fields

		#region Construction

		public Vignetting() : this(DefaultBeta, DefaultBeta, DefaultBeta)
		{
		}

		public Vignetting(double beta1, double beta2, double beta3)
		{
			Beta1 = beta1;
			Beta2 = beta2;
			Beta3 = beta3;
		}

		#endregion Construction

		#region PhotometricFunction members - IClonable

		public override object Clone()
		{
			return new Vignetting(_beta1, _beta2, _beta3);
		}

		#endregion PhotometricFunction members - IClonable

		#region PhotometricFunction members - Operation

		/// <summary>
		/// Example: with Beta3 = -0.4, the other betas zero and r² = 0.25, the factor is 1 - 0.1 =
		/// 0.9, so color (1, 1, 1) becomes (0.9, 0.9, 0.9). The result is always tagged as RGB.
		/// </summary>
		public override Color64 ApplyForward(FloatingPoint location, Color64 color)
		{
			double r2, r4, r6;
			Analyze(location, out r2, out r4, out r6);
			double c = Factor(r2, r4, r6);

			return new Color64(c * color.Channel1, c * color.Channel2, c * color.Channel3, ColorSpace.Rgb);
		}

		/// <summary>
		/// Undoes ApplyForward at the same location: with the factor 0.9 from the forward example,
		/// (0.9, 0.9, 0.9) goes back to (1, 1, 1).
		/// </summary>
		public override Color64 ApplyInverse(FloatingPoint location, Color64 color)
		{
			double r2, r4, r6;
			Analyze(location, out r2, out r4, out r6);
			double c = Factor(r2, r4, r6);

			return new Color64(color.Channel1 / c, color.Channel2 / c, color.Channel3 / c, ColorSpace.Rgb);
		}

		public override void GetDerivativesInnerForward(FloatingPoint location, Color64 color, ref Color64[] colorDerivatives, bool composite)
		{
			double r2, r4, r6;
			Analyze(location, out r2, out r4, out r6);
			double c = Factor(r2, r4, r6);
			// These are the partial derivatives of the factor with respect to Beta1, Beta2 and
			// Beta3; Beta1 multiplies r⁶, so dc1 is r⁶, and the others follow the same pattern.
			// Slot i of colorDerivatives holds the derivative for beta i+1, so the array must have
			// at least three entries.
			double dc1 = r6;
			double dc2 = r4;
			double dc3 = r2;

			// In composite mode each slot already holds a derivative from an earlier step.
			// ProductD receives the channel value, the factor c, that incoming derivative and dc,
			// and the slot is overwritten with the result.
			if (composite)
			{
				colorDerivatives[0] = new Color64(((double)color.Channel1).ProductD(c, colorDerivatives[0].Channel1, dc1), ((double)color.Channel2).ProductD(c, colorDerivatives[0].Channel2, dc1),
					((double)color.Channel3).ProductD(c, colorDerivatives[0].Channel3, dc1), ColorSpace.Rgb);

				colorDerivatives[1] = new Color64(((double)color.Channel1).ProductD(c, colorDerivatives[1].Channel1, dc2), ((double)color.Channel2).ProductD(c, colorDerivatives[1].Channel2, dc2),
					((double)color.Channel3).ProductD(c, colorDerivatives[1].Channel3, dc2), ColorSpace.Rgb);

				colorDerivatives[2] = new Color64(((double)color.Channel1).ProductD(c, colorDerivatives[2].Channel1, dc3), ((double)color.Channel2).ProductD(c, colorDerivatives[2].Channel2, dc3),
					((double)color.Channel3).ProductD(c, colorDerivatives[2].Channel3, dc3), ColorSpace.Rgb);
			}
			else
			{
				// With no prior derivative, the derivative of c·channel with respect to a beta is
				// simply channel·dc. For example, channel 0.5 at r² = 0.25 gives 0.5·0.25 = 0.125
				// for Beta3.
				colorDerivatives[0] = new Color64(color.Channel1 * dc1, color.Channel2 * dc1, color.Channel3 * dc1, ColorSpace.Rgb);
				colorDerivatives[1] = new Color64(color.Channel1 * dc2, color.Channel2 * dc2, color.Channel3 * dc2, ColorSpace.Rgb);
				colorDerivatives[2] = new Color64(color.Channel1 * dc3, color.Channel2 * dc3, color.Channel3 * dc3, ColorSpace.Rgb);
			}
		}

		public override void GetDerivativesInnerInverse(FloatingPoint location, Color64 color, ref Color64[] colorDerivatives, bool composite)
		{
			double r2, r4, r6;
			Analyze(location, out r2, out r4, out r6);
			double c = Factor(r2, r4, r6);
			double dc1 = r6;
			double dc2 = r4;
			double dc3 = r2;

			// Mirrors the forward case, using QuotientD for color divided by c. The composite
			// branch feeds in each slot's current value, while the other branch passes 0 as the
			// incoming derivative.
			if (composite)
			{
				colorDerivatives[0] = new Color64(((double)color.Channel1).QuotientD(c, colorDerivatives[0].Channel1, dc1), ((double)color.Channel2).QuotientD(c, colorDerivatives[0].Channel2, dc1),
					((double)color.Channel3).QuotientD(c, colorDerivatives[0].Channel3, dc1), ColorSpace.Rgb);

				colorDerivatives[1] = new Color64(((double)color.Channel1).QuotientD(c, colorDerivatives[1].Channel1, dc2), ((double)color.Channel2).QuotientD(c, colorDerivatives[1].Channel2, dc2),
					((double)color.Channel3).QuotientD(c, colorDerivatives[1].Channel3, dc2), ColorSpace.Rgb);

				colorDerivatives[2] = new Color64(((double)color.Channel1).QuotientD(c, colorDerivatives[2].Channel1, dc3), ((double)color.Channel2).QuotientD(c, colorDerivatives[2].Channel2, dc3),
					((double)color.Channel3).QuotientD(c, colorDerivatives[2].Channel3, dc3), ColorSpace.Rgb);
			}
			else
			{
				colorDerivatives[0] = new Color64(((double)color.Channel1).QuotientD(c, 0, dc1), ((double)color.Channel2).QuotientD(c, 0, dc1),
					((double)color.Channel3).QuotientD(c, 0, dc1), ColorSpace.Rgb);

				colorDerivatives[1] = new Color64(((double)color.Channel1).QuotientD(c, 0, dc2), ((double)color.Channel2).QuotientD(c, 0, dc2),
					((double)color.Channel3).QuotientD(c, 0, dc2), ColorSpace.Rgb);

				colorDerivatives[2] = new Color64(((double)color.Channel1).QuotientD(c, 0, dc3), ((double)color.Channel2).QuotientD(c, 0, dc3),
					((double)color.Channel3).QuotientD(c, 0, dc3), ColorSpace.Rgb);
			}
		}

		public override ColorMatrix GetDerivativesOuterForward(FloatingPoint location, Color64 color)
		{
			double r2, r4, r6;
			Analyze(location, out r2, out r4, out r6);
			double c = Factor(r2, r4, r6);

			// Forward scaling is linear in the color, so the derivative with respect to each
			// channel is the same factor c on the diagonal, whatever the color is.
			return new ColorMatrix(c, c, c);
		}

		public override ColorMatrix GetDerivativesOuterInverse(FloatingPoint location, Color64 color)
		{
			double r2, r4, r6;
			Analyze(location, out r2, out r4, out r6);
			double c = Factor(r2, r4, r6);

			// Each diagonal entry is QuotientD of the channel value with c, an incoming derivative
			// of 1 and a factor derivative of 0, using the same helper as the inner inverse
			// derivatives.
			return new ColorMatrix(((double)color.Channel1).QuotientD(c, 1, 0), ((double)color.Channel2).QuotientD(c, 1, 0), ((double)color.Channel3).QuotientD(c, 1, 0));
		}

		/// <summary>
		/// Computes r² once and builds r⁴ and r⁶ from it by multiplication; for example, r² = 0.25
		/// gives r⁴ = 0.0625 and r⁶ = 0.015625.
		/// </summary>
		static void Analyze(FloatingPoint a, out double r2, out double r4, out double r6)
		{
			r2 = MathUtils.NormSquared(a.X, a.Y);
			r4 = r2 * r2;
			r6 = r4 * r2;
		}
		#endregion PhotometricFunction members - Operation

		/// <summary>
		///   Applies the function to every pixel of the picture in place.
		/// </summary>
		public override void Apply(Base.Pictures.SpatialPicture picture, bool forward, Core.Jobs.ProcessingOptions processingOptions = null)
		{
			// The lambda captures the forward flag, so a single delegate handles both directions
			// for each pixel's location and color.
			PhotometricPictureMapper.Map(picture, true, (location, color) => forward ? ApplyForward(location, color) : ApplyInverse(location, color));
		}

		#region Helpers

		/// <summary>
		/// Evaluates the falloff polynomial in r² with a constant term of 1. With all betas zero it
		/// returns exactly 1, which is why zero is DefaultBeta and counts as the identity.
		/// </summary>
		private double Factor(double r2, double r4, double r6)
		{
			return _beta1 * r6 + _beta2 * r4 + _beta3 * r2 + 1;
		}

		#endregion Helpers

		#region PhotometricFunction members - IParameterizable

		public override int ParameterCount
		{
			get { return 3; }
		}

		public double Beta1
		{
			get { return _beta1; }
			set
			{
				Checks.CheckDouble(value);
				_beta1 = value;
			}
		}

		public double Beta2
		{
			get { return _beta2; }
			set
			{
				Checks.CheckDouble(value);
				_beta2 = value;
			}
		}

		public double Beta3
		{
			get { return _beta3; }
			set
			{
				Checks.CheckDouble(value);
				_beta3 = value;
			}
		}
		#endregion PhotometricFunction members - IParameterizable

		#region PhotometricFunction members - Properties

		public override bool IsIdentity
		{
			[DebuggerStepThrough]
			get
			{
				// True when all three betas are almost equal to DefaultBeta, the case in which
				// Factor is 1 at every location.
				return Precision.AlmostEqual(_beta1, DefaultBeta) && Precision.AlmostEqual(_beta2, DefaultBeta) && Precision.AlmostEqual(_beta3, DefaultBeta);
			}
		}

		public override bool IsValid
		{
			get
			{
				// Every beta must be finite to count as valid; zero betas, including the identity
				// state, are valid.
				return !double.IsNaN(_beta1) && !double.IsInfinity(_beta1) && !double.IsNaN(_beta2) && !double.IsInfinity(_beta2)
					&& !double.IsNaN(_beta3) && !double.IsInfinity(_beta3);
			}
		}
		#endregion PhotometricFunction members - Properties

		#region IParameterizable Members

		/// <summary>
		/// Returns a new array in the order Beta1, Beta2, Beta3, matching SetParameters and the
		/// slot order of the inner derivatives.
		/// </summary>
		public override double[] GetParameteters()
		{
			double[] parameters = new double[3];
			parameters[0] = Beta1;
			parameters[1] = Beta2;
			parameters[2] = Beta3;

			return parameters;
		}

		public override void SetParameters(double[] parameters)
		{
			// Takes the values in the same order GetParameteters produces them and stores each one
			// through its property setter, so each passes Checks.CheckDouble.
			Checks.CheckArray(parameters, 3, false);
			Beta1 = parameters[0];
			Beta2 = parameters[1];
			Beta3 = parameters[2];
		}
		#endregion IParameterizable Members

		#region Xml-Processing

		/// <summary>
		/// All three attributes beta1, beta2 and beta3 must be present, because each is read
		/// through .Value; the element name itself is not checked.
		/// </summary>
		public static Vignetting FromXml(XElement element)
		{
			Checks.CheckNotNull(element);
			double beta1 = element.Attribute(XmlB1).Value.ToDouble();
			double beta2 = element.Attribute(XmlB2).Value.ToDouble();
			double beta3 = element.Attribute(XmlB3).Value.ToDouble();

			return new Vignetting(beta1, beta2, beta3);
		}

		public XElement ToXml()
		{
			// Uses the attribute names FromXml reads, so the output can be loaded back with
			// FromXml.
			return new XElement(XmlName, new XAttribute(XmlB1, Beta1.ToXmlString()),
				new XAttribute(XmlB2, Beta2.ToXmlString()), new XAttribute(XmlB3, Beta3.ToXmlString()));
		}
		#endregion Xml-Processing

		#region Nested Types

		private sealed class CenterShifter
		{
			public double OffsetX;
			public double OffsetY;

			public FloatingPoint Shift(int x, int y)
			{
				return new FloatingPoint(x - OffsetX, y - OffsetY);
			}
		}

		#endregion Nested Types
	}
}
