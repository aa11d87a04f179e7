namespace CalneDor.Stitching
{
   using System;
   using Checks = CalneDor.Core.Checks;
   using System.Xml.Linq;
   using Base;
   using Base.ColorManagement;
   using Base.Math;
   using Base.Pictures;
   using Core;
   using Core.Jobs;
   using MathNet.Numerics;
   using LocalizableStrings = StitchingLocalizableStrings;

   /// <summary>
   ///   Represents exposure functions used in <see cref="SpatialPicture" /> blending.
   /// </summary>
   public sealed class Exposure : PhotometricFunction
   {
      #region Constants

      /// <summary>
      ///   The default value for <see cref="Aperture" />, i.e. no change.
      /// </summary>
      public const Double DefaultAperture = 1.0;

      /// <summary>
      ///   The default value for <see cref="Bias" />, i.e. no change.
      /// </summary>
      public const Double DefaultBias = 1.0;

      /// <summary>
      ///   The default value for <see cref="Time" />, i.e. no change.
      /// </summary>
      public const Double DefaultTime = 1.0;

      /// <summary>
      ///   The minimum valid value for <see cref="Time" />.
      /// </summary>
      private const Double MinimumValid = 1E-06;

      /// <summary>
      ///   The XML node name for this editing operation.
      /// </summary>
      public const String XmlName = "Exposure";

      /// <summary>
      ///   The name of the XML element describing the <see cref="Aperture" /> value.
      /// </summary>
      private const String XmlNameAperture = "aperture";

      /// <summary>
      ///   The name of the XML element describing the <see cref="Bias" /> value.
      /// </summary>
      private const String XmlNameBias = "bias";

      /// <summary>
      ///  The name of the XML element describing the <see cref="Time" /> value.
      /// </summary>
      private const String XmlNameTime = "time";

      #endregion

      #region Private Properties

      /// <summary>
      ///   The aperture value.
      /// </summary>
      private Double m_Aperture;

      /// <summary>
      ///   The bias value.
      /// </summary>
      private Double m_Bias;

      /// <summary>
      ///   The time value.
      /// </summary>
      private Double m_Time;

      #endregion
      #region Properties

      /// <summary>
      ///   Returns the multiplication factor that is used to multiply all sample
      ///   before discretizing them back to their bit-mapped format.
      /// </summary>
      private Double ExposureFactor
      {
         get
         {
            // The factor is bias*time/aperture². For example, aperture 1, bias 1 and time 1
            // gives 1, so the default settings leave colours unchanged.
            return this.m_Bias * this.m_Time / MathUtils.Sqr(this.m_Aperture);
         }
      }

      #endregion

      #region Constructors

      /// <summary>
      ///   Initializes a new instance of the <see cref="Exposure" /> class.
      /// </summary>
      public Exposure()
         : this(DefaultAperture, DefaultBias, DefaultTime)
      {
      }

      /// <summary>
      ///   Initializes a new instance of the <see cref="Exposure" /> class.
      /// </summary>
      /// <param name="aperture">The aperture of the camera.</param>
      /// <param name="bias">The bias.</param>
      /// <param name="time">The exposure time.</param>
      public Exposure(Double aperture, Double bias, Double time)
      {
         // The values go through the property setters so each one is checked by
         // Checks.CheckDouble. A range check is done only by IsValid.
         this.Aperture = aperture;
         this.Bias = bias;
         this.Time = time;
      }

      #endregion
      #region Properties

      /// <summary>
      ///   Returns the <see cref="Aperture" /> of this <see cref="Exposure" />.
      /// </summary>
      public Double Aperture
      {
         get
         {
            return this.m_Aperture;
         }

         set
         {
            Checks.CheckDouble(value);
            this.m_Aperture = value;
         }
      }

      /// <summary>
      ///   Returns the <see cref="Bias" /> of this <see cref="Exposure" />.
      /// </summary>
      public Double Bias
      {
         get
         {
            return this.m_Bias;
         }

         set
         {
            Checks.CheckDouble(value);
            this.m_Bias = value;
         }
      }

      /// <summary>
      ///   Returns whether the referenced object is identical to the ExposureSettings.Identity.
      /// </summary>
      public override Boolean IsIdentity
      {
         get
         {
            // This compares within a tolerance against 1, so very small drift after optimization
            // still counts as identity.
            return this.Aperture.AlmostEqual(1.0) && this.m_Bias.AlmostEqual(1.0) && this.m_Time.AlmostEqual(1.0);
         }
      }

      /// <summary>
      ///   Returns whether the relative exposure is valid.
      /// </summary>
      public override Boolean IsValid
      {
         get
         {
            // Any non-positive value, or one at or below 1E-06, is invalid. Aperture is squared in
            // the factor, so a negative aperture would still give a positive factor.
            return this.Aperture > MinimumValid && this.m_Bias > MinimumValid && this.m_Time > MinimumValid;
         }
      }

      /// <summary>
      ///   Returns the <see cref="Time" /> of this <see cref="Exposure" />.
      /// </summary>
      public Double Time
      {
         get
         {
            return this.m_Time;
         }

         set
         {
            Checks.CheckDouble(value);
            this.m_Time = value;
         }
      }

      /// <summary>
      ///   Returns the number of parameters necessary for the optimization.
      /// </summary>
      public override Int32 ParameterCount
      {
         get
         {
            // Only Bias is optimized. Aperture and time keep whatever values they were constructed
            // with.
            return 1;
         }
      }

      #endregion

      #region Interface Methods - IPhotometricModel

      /// <summary>
      ///   Gets the parameters.
      /// </summary>
      /// <returns>
      ///   The array of parameters which depend on the type of the <see cref="Exposure" />.
      /// </returns>
      public override Double[] GetParameteters()
      {
         return new[] { this.Bias };
      }

      /// <summary>
      ///   Sets the parameters.
      /// </summary>
      /// <param name="parameters">The parameters.</param>
      public override void SetParameters(Double[] parameters)
      {
         // Exactly one value is required. It maps to Bias, in the same order as GetParameteters.
         Checks.CheckArray(parameters, 1, false);

         this.Bias = parameters[0];
      }

      #endregion

      #region Implementation of ICloneable

      /// <summary>
      ///   Clones this instance.
      /// </summary>
      /// <returns>
      ///   A clone of this instance.
      /// </returns>
      public override Object Clone()
      {
         // Aperture and time are copied too, so a clone used for estimation keeps the same fixed
         // part of the factor.
         return new Exposure(this.Aperture, this.Bias, this.Time);
      }

      #endregion

      #region Matrix Methods

      /// <summary>
      ///   Applies the forward image formation function to white balance an image with a scalar.
      /// </summary>
      /// <param name="location">The location.</param>
      /// <param name="color">The color.</param>
      /// <returns>A <see cref="Color64" /> equivalent to applying the forward image formation function.</returns>
      public override Color64 ApplyForward(FloatingPoint location, Color64 color)
      {
         Double factor = this.ExposureFactor;

         // The output is always tagged CIE XYZ, whatever colour space the input carried.
         return new Color64(color.Channel1 * factor, color.Channel2 * factor, color.Channel3 * factor, ColorSpace.Rgb);
      }

      /// <summary>
      ///   Applies the inverse image formation function to white balance an image with a scalar.
      /// </summary>
      /// <param name="location">The location.</param>
      /// <param name="color">The color.</param>
      /// <returns>A <see cref="Color64" /> equivalent to applying the inverse image formation function.</returns>
      public override Color64 ApplyInverse(FloatingPoint location, Color64 color)
      {
         Double factor = this.ExposureFactor;

         // Division by the factor gives infinities if bias or time is zero. IsValid reports that
         // case, but this method does not check it.
         return new Color64(color.Channel1 / factor, color.Channel2 / factor, color.Channel3 / factor, ColorSpace.Rgb);
      }

      /// <summary>
      ///   Calculates the inner derivatives with respect to the location and color on the forward exposure equation.
      /// </summary>
      /// <param name="location">The location.</param>
      /// <param name="color">The forward formation color.</param>
      /// <param name="colorDerivatives">
      ///   The derivatives.
      /// </param>
      /// <param name="composite">
      ///  If <see lang="true" /> the returned values being calculated for pictures are composite.
      /// </param>
      public override void GetDerivativesInnerForward(FloatingPoint location, Color64 color, ref Color64[] colorDerivatives, Boolean composite)
      {
         Double factor = this.ExposureFactor;

         // In composite mode, the derivative of the factor with respect to bias
         // (time/aperture²) is combined with the values already in the buffer. Otherwise the
         // factor term gets 0.
         if (composite)
         {
            // This is the partial derivative of the exposure factor with respect to bias, the only
            // optimized parameter.
            Double factorDerivate = this.m_Time / MathUtils.Sqr(this.m_Aperture);

            colorDerivatives[0] =
               new Color64(
                  MathUtils.ProductD(color.Channel1, factor, colorDerivatives[0].Channel1, factorDerivate),
                  MathUtils.ProductD(color.Channel2, factor, colorDerivatives[0].Channel2, factorDerivate),
                  MathUtils.ProductD(color.Channel3, factor, colorDerivatives[0].Channel3, factorDerivate), ColorSpace.Rgb);
         }
         else
         {
            colorDerivatives[0] =
               new Color64(
                  MathUtils.ProductD(color.Channel1, factor, colorDerivatives[0].Channel1, 0),
                  MathUtils.ProductD(color.Channel2, factor, colorDerivatives[0].Channel2, 0), MathUtils.ProductD(color.Channel3, factor, colorDerivatives[0].Channel3, 0), ColorSpace.Rgb);
         }
      }

      /// <summary>
      ///   Calculates the inner derivatives with respect to the location and color on the inverse equation.
      /// </summary>
      /// <param name="location">The location.</param>
      /// <param name="color">The inverse formation color.</param>
      /// <param name="colorDerivatives">
      ///   The derivatives with respect to <paramref name="color" />.
      /// </param>
      /// <param name="composite">
      /// If <see lang="true" /> the returned values being calculated for pictures are composite.
      /// </param>
      public override void GetDerivativesInnerInverse(FloatingPoint location, Color64 color, ref Color64[] colorDerivatives, Boolean composite)
      {
         Double factor = this.ExposureFactor;

         if (composite)
         {
            // This uses the same bias derivative of the factor as the forward case, applied
            // through a quotient because the inverse divides by the factor.
            Double factorDerivate = this.m_Time / MathUtils.Sqr(this.m_Aperture);

            colorDerivatives[0] =
               new Color64(
                  MathUtils.QuotientD(color.Channel1, factor, colorDerivatives[0].Channel1, factorDerivate), 
                  MathUtils.QuotientD(color.Channel2, factor, colorDerivatives[0].Channel2, factorDerivate),
                  MathUtils.QuotientD(color.Channel3, factor, colorDerivatives[0].Channel3, factorDerivate), ColorSpace.Rgb);
         }
         else
         {
            colorDerivatives[0] =
               new Color64(
                  MathUtils.QuotientD(color.Channel1, factor, colorDerivatives[0].Channel1, 0),
                  MathUtils.QuotientD(color.Channel2, factor, colorDerivatives[0].Channel2, 0), MathUtils.QuotientD(color.Channel3, factor, colorDerivatives[0].Channel3, 0), ColorSpace.Rgb);
         }
      }

      /// <summary>
      ///   Calculates the outer derivatives with respect to the <paramref name="color" />
      ///   and the forward image formation function.
      /// </summary>
      /// <param name="location">The location..</param>
      /// <param name="color">
      ///   The color where the derivatives are determined on the location of
      ///   <paramref name="location" />.
      /// </param>
      /// <returns>The derivatives with respect to <paramref name="color" />.</returns>
      public override ColorMatrix GetDerivativesOuterForward(FloatingPoint location, Color64 color)
      {
         Double factor = this.ExposureFactor;

         // The forward map is a uniform scale, so its derivative with respect to colour is the
         // factor on every channel, whatever the colour.
         return new ColorMatrix(factor, factor, factor);
      }

      /// <summary>
      ///   Calculates the outer derivatives with respect to the <paramref name="color" />
      ///   and the inverse image formation function.
      /// </summary>
      /// <param name="location">The location..</param>
      /// <param name="color">
      ///   The color where the derivatives are determined on the location of
      ///  <paramref name="location" />.
      /// </param>
      /// <returns>The derivatives with respect to <paramref name="color" />.</returns>
      public override ColorMatrix GetDerivativesOuterInverse(FloatingPoint location, Color64 color)
      {
         Double factor = this.ExposureFactor;

         // A zero derivative is passed for the factor, so only the colour changes in this quotient
         // rule.
         const Double Iden = 0.0;

         return new ColorMatrix(
            MathUtils.QuotientD(color.Channel1, factor, 1.0, Iden),
            MathUtils.QuotientD(color.Channel2, factor, 1.0, Iden), MathUtils.QuotientD(color.Channel3, factor, 1.0, Iden));
      }

      #endregion
      /// <summary>
      ///   Applies the function to every pixel of the picture in place.
      /// </summary>
      public override void Apply(SpatialPicture picture, bool forward, ProcessingOptions processingOptions = null)
      {
         PhotometricPictureMapper.Map(picture, false, (location, color) => forward ? ApplyForward(location, color) : ApplyInverse(location, color));
      }

      #region Xml Methods

      /// <summary>
      ///   Returns a Linear Exposure initialized with data from an XML description.
      /// </summary>
      /// <param name="element">The element to parse.</param>
      /// <returns>A new Linear Exposure.</returns>
      public static Exposure FromXml(XElement element)
      {
         Checks.CheckNotNull(element);

         // A missing attribute makes Attribute return null, so Value throws. All three attributes
         // are required.
         Double aperture = element.Attribute(XmlNameAperture).Value.ToDouble();
         Double bias = element.Attribute(XmlNameBias).Value.ToDouble();
         Double time = element.Attribute(XmlNameTime).Value.ToDouble();

         // The constructor checks each value with CheckDouble but applies no range check, so
         // IsValid may be false after loading.
         return new Exposure(aperture, bias, time);
      }

      /// <summary>
      ///   Returns an XElement of xml name "Name" containing information for this instance.
      /// </summary>
      /// <returns>An XML node describing this <see cref="Exposure" />.</returns>
      public XElement ToXml()
      {
         // The element name comes from LocalizableStrings.XmlName, not from the XmlName constant
         // in this class, while FromXml does not check the element name at all.
         return new XElement(LocalizableStrings.XmlName,
            new XAttribute(XmlNameAperture, XmlConversions.ToXmlString(this.Aperture)),
            new XAttribute(XmlNameBias, XmlConversions.ToXmlString(this.Bias)),
            new XAttribute(XmlNameTime, XmlConversions.ToXmlString(this.Time)));
      }

      #endregion
   }
}
