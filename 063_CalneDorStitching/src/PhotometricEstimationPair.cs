namespace CalneDor.Stitching
{
   using System;
   using Base;
   using Base.ColorManagement;

   /// <summary>
   ///   A data point.
   /// </summary>
   public sealed class PhotometricEstimationPair
   {
      #region Constructors

      /// <summary>
      ///   Initializes a new instance of the <see cref="PhotometricEstimationPair" /> class.
      /// </summary>
      /// <param name="indexBundleSource">The index bundle of the source image</param>
      /// <param name="indexBundleTarget">The index bundle of the target image.</param>
      /// <param name="locationSource">The location of the sample in the source image.</param>
      /// <param name="locationTarget">The location of the sample in the target image.</param>
      /// <param name="colorSource">The color of the sample in the source spatial picture.</param>
      /// <param name="colorTarget">The color of the sample in the target spatial picture.</param>
      public PhotometricEstimationPair(
         int indexBundleSource,
         int indexBundleTarget,
         FloatingPoint locationSource,
         FloatingPoint locationTarget,
         Color64 colorSource,
         Color64 colorTarget)
      {
         // The bundle indices select each image's block of local parameters. They must be below
         // the node count used to size the parameter vector.
         this.IndexBundleSource = indexBundleSource;
         this.IndexBundleTarget = indexBundleTarget;
         this.LocationSource = locationSource;
         this.LocationTarget = locationTarget;
         this.ColorSource = colorSource;
         this.ColorTarget = colorTarget;
      }

      #endregion

      #region Fields

         /// <summary>
         ///   The color of the sample in the source spatial picture.
         /// </summary>
         public readonly Color64 ColorSource;

         /// <summary>
         ///   The color of the sample in the target spatial picture.
         /// </summary>
         public readonly Color64 ColorTarget;

         /// <summary>
         ///   The index bundle of the source image.
         /// </summary>
         public readonly Int32 IndexBundleSource;

         /// <summary>
         ///   The index bundle of the target image.
         /// </summary>
         public readonly Int32 IndexBundleTarget;

         /// <summary>
         ///   The location of the sample in the source image.
         /// </summary>
         public readonly FloatingPoint LocationSource;

         /// <summary>
         ///   The location of the sample in the target image.
         /// </summary>
         public readonly FloatingPoint LocationTarget;

      #endregion
   }
}
