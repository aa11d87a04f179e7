namespace CalneDor.Stitching
{
   using System;
   using Base;
   using Base.ColorManagement;
   using Base.Pictures;
   using Core.Jobs;

   /// <summary>
   ///   Represents a photometric function used in <see cref="SpatialPicture" /> blending.
   /// </summary>
   public abstract class PhotometricFunction : ICloneable
   {
      #region Constructors

      /// <summary>
      ///   Initializes a new instance of the <see cref="PhotometricFunction" /> class.
      /// </summary>
      protected PhotometricFunction()
      {
      }

      #endregion

      #region Properties

      /// <summary>
      ///   Returns whether the referenced object is identical to the ExposureSettings.Identity.
      /// </summary>
      public abstract Boolean IsIdentity
      {
         // Derived types decide what counts as identity. Exposure treats all three settings near 1
         // as identity.
         get;
      }

      /// <summary>
      ///   Returns whether the relative exposure is valid.
      /// </summary>
      public abstract Boolean IsValid
      {
         get;
      }

      /// <summary>
      ///   Returns the number of parameters necessary for the optimization.
      /// </summary>
      public abstract Int32 ParameterCount
      {
         // This is the number of values GetParameteters returns and SetParameters expects. The two
         // must agree.
         get;
      }

      #endregion

      #region Methods

      /// <summary>
      ///   Gets the parameters.
      /// </summary>
      /// <returns>The array with the parameters.</returns>
      public abstract Double[] GetParameteters();

      /// <summary>
      ///   Sets the parameters.
      /// </summary>
      /// <param name="parameters">The parameters.</param>
      public abstract void SetParameters(Double[] parameters);
      #endregion
      #region Implementation of ICloneable

      /// <summary>
      ///   Clones this instance.
      /// </summary>
      /// <returns>
      ///   A clone of this instance.
      /// </returns>
      public abstract Object Clone();

      #endregion

      #region Matrix Methods

      /// <summary>
      ///   Applies the forward image formation function to white balance an image with color temparature correction variables.
      /// </summary>
      /// <param name="location">The location.</param>
      /// <param name="color">The color.</param>
      /// <returns>
      ///   A <see cref="Color64" /> equivalent to applying the inverse of the image formation function.
      /// </returns>
      public abstract Color64 ApplyForward(FloatingPoint location, Color64 color);

      /// <summary>
      ///   Applies the inverse image formation function to white balance an image with color temparature correction variables.
      /// </summary>
      /// <param name="location">The location.</param>
      /// <param name="color">The color.</param>
      /// <returns>
      ///   A <see cref="Color64" /> equivalent to applying the inverse of the image formation function.
      /// </returns>
      public abstract Color64 ApplyInverse(FloatingPoint location, Color64 color);

      /// <summary>
      ///   Calculates the inner derivatives with respect to the location and color on the forward equation.
      /// </summary>
      /// <param name="location">The location.</param>
      /// <param name="color">The forward formation color.</param>
      /// <param name="colorDerivatives">
      ///   The derivatives with respect to <paramref name="color" />.
      /// </param>
      /// <param name="composite">
      ///   If <see lang="true" /> the returned values being calculated for pictures are composite.
      /// </param>
      public abstract void GetDerivativesInnerForward(FloatingPoint location, Color64 color, ref Color64[] colorDerivatives, Boolean composite);

      /// <summary>
      ///   Calculates the inner derivatives with respect to the location and color on the inverse equation.
      /// </summary>
      /// <param name="location">The location.</param>
      /// <param name="color">The inverse formation color.</param>
      /// <param name="colorDerivatives">
      ///   The derivatives with respect to <paramref name="color" />.
      /// </param>
      ///      <param name="composite">
      /// If <see lang="true" /> the returned values being calculated for pictures are composite.
      /// </param>
      public abstract void GetDerivativesInnerInverse(FloatingPoint location, Color64 color, ref Color64[] colorDerivatives, Boolean composite);

      /// <summary>
      ///   Calculates the outer derivatives with respect to the <paramref name="color" />
      ///   and the forward image formation function.
      /// </summary>
      /// <param name="location">The location..</param>
      /// <param name="color">
      ///   The forward formation color where the derivatives are determined on the location of
      ///   <paramref name="location" />.
      /// </param>
      /// <returns>
      ///   The derivatives with respect to
      ///   <paramref name="color" />.
      /// </returns>
      public abstract ColorMatrix GetDerivativesOuterForward(FloatingPoint location, Color64 color);

      /// <summary>
      ///   Calculates the outer derivatives with respect to the <paramref name="color" />
      ///   and the inverse image formation function.
      /// </summary>
      /// <param name="location">The location..</param>
      /// <param name="color">
      ///   The inverse formation color where the derivatives are determined on the location of
      ///   <paramref name="location" />.
      /// </param>
      /// <returns>
      ///   The derivatives with respect to the sample color.
      /// </returns>
      public abstract ColorMatrix GetDerivativesOuterInverse(FloatingPoint location, Color64 color);

      #endregion

      #region Core Methods

      /// <summary>
      ///   Applies the model to the referenced spatial picture.
      /// </summary>
      /// <param name="picture">
      /// The spatial picture.
      /// </param>
      /// <param name="forward">
      /// If <see lang="true" />, apply the forward function else the inverse function.
      /// </param>
      /// <param name="processingOptions">
      /// The processing options.
      /// </param>
      public abstract void Apply(SpatialPicture picture, Boolean forward, ProcessingOptions processingOptions = null);
      #endregion
   }
}
