using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CalneDor.Base.Pictures;
using CalneDor.Core;

namespace CalneDor.Hdri
{
    /// <summary>
    /// Represents a set of input and output pictures for the HDR framework.
    /// </summary>
    public sealed class Hdr : IDisposable
    {
        #region Private constructors

        /// <summary>
        /// Runs once before first use of the type; a failed license check makes every use of Hdr
        /// fail.
        /// </summary>
        static Hdr()
        {
            CalneDor.Licensing.Checks.CheckLicense(CalneDor.Licensing.LicensedProduct.HighDynamicRange);
        }

        #endregion

        #region Private fields and constants

        private readonly HdrOptions options;
        private readonly CalneDor.Base.PictureProvider pictureProvider;

        private bool disposed;

        /// <summary>
        /// Keys are picture indices, values natural logs of exposure times; for example 1/4 s gives
        /// ln(0.25), about -1.386.
        /// </summary>
        private ReadOnlyDictionary<Int32, Double> exposureValues;
        private ResponseCurve responseCurve;
        private ReadOnlyCollection<SpatialPicture> ldrImages;
        private Picture composedImage;
        private Picture tonemappedImage;
        private Picture postprocessedImage;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the options used to complete the HDR task.
        /// </summary>
        public HdrOptions Options
        {
            get
            {
                return options;
            }
        }

        /// <summary>
        /// Gets the picture provider used to complete the HDR task.
        /// </summary>
        public CalneDor.Base.PictureProvider PictureProvider
        {
            get
            {
                return pictureProvider;
            }
        }

        /// <summary>
        /// Gets the exposure values for the input LDR images to be composed into an HDR image.
        /// Represents a set of natural logarithms of the respective exposure times in seconds.
        /// </summary>
        public ReadOnlyDictionary<Int32, Double> ExposureValues
        {
            get
            {
                return exposureValues;
            }
        }

        /// <summary>
        /// Gets the response curve for the image exposure.
        /// </summary>
        public ResponseCurve ResponseCurve
        {
            get
            {
                return responseCurve;
            }
        }

        /// <summary>
        /// Gets the input LDR images to be composed into an HDR image.
        /// </summary>
        public ReadOnlyCollection<SpatialPicture> LdrImages
        {
            get
            {
                return ldrImages;
            }
        }

        /// <summary>
        /// Gets the resultant composed HDR image.
        /// </summary>
        public Picture ComposedImage
        {
            get
            {
                return composedImage;
            }
        }

        /// <summary>
        /// Gets the resultant tonemappedImage.
        /// </summary>
        public Picture TonemappedImage
        {
            get
            {
                return tonemappedImage;
            }
        }

        /// <summary>
        /// Gets the resultant postprocessedImage.
        /// </summary>
        public Picture PostprocessedImage
        {
            get
            {
                return postprocessedImage;
            }
        }

        #endregion

        #region Public constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Hdr"/> class.
        /// </summary>
        /// <param name="options">The options to use.</param>
        /// <param name="pictureProvider">The picture provider to use.</param>
        public Hdr(HdrOptions options, CalneDor.Base.PictureProvider pictureProvider)
        {
            Checks.CheckNotNull(options);
            Checks.CheckNotNull(pictureProvider);

            this.options = options;
            this.pictureProvider = pictureProvider;

            // Both resets run so the collections are empty rather than null; later checks read
            // Count on them.
            ResetExposureValues();
            ResetLdrImages();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Sets the exposure values for the input LDR images to be composed into an HDR image.
        /// </summary>
        /// <param name="exposureValues">A set of natural logarithms of the respective exposure times in seconds.</param>
        public void SetExposureValues(ReadOnlyDictionary<Int32, Double> exposureValues)
        {
            Checks.CheckCollection(exposureValues);

            foreach (KeyValuePair<Int32, Double> item in exposureValues)
            {
                // Checking that the collection has consecutive integral keys in the [0, exposureValues.Count) range.
                Int32 key = item.Key;
                // With Count entries, every key must lie in [0, Count-1]; since dictionary keys
                // are unique, this forces exactly 0..Count-1. For example keys {0,2} with Count 2
                // fail on 2.
                Checks.CheckBounds(key, 0, exposureValues.Count - 1, false);

                // Checking that the value is finite.
                Double value = item.Value;
                Checks.CheckDouble(value);
            }

            this.exposureValues = exposureValues;

            // Reset the dependent properties.
            ResetResponseCurve();
        }

        /// <summary>
        /// Sets the exposure response curve.
        /// </summary>
        /// <param name="responseCurve">The exposure response curve.</param>
        public void SetResponseCurve(ResponseCurve responseCurve)
        {
            // A response curve may only be set once exposure values exist.
            Checks.CheckTrue(ExposureValues.Count != 0);
            Checks.CheckNotNull(responseCurve);

            this.responseCurve = responseCurve;
        }

        /// <summary>
        /// Sets the LDR images used in the HDR composition.
        /// </summary>
        /// <param name="ldrImages">The LDR images to be used.</param>
        public void SetLdrImages(ReadOnlyCollection<SpatialPicture> ldrImages)
        {
            Checks.CheckCollection(ldrImages);

            // Dispose all the old input pictures.
            if (this.ldrImages.Count != 0)
            {
                foreach (SpatialPicture picture in this.ldrImages)
                {
                    picture.Dispose();
                }
            }

            // Update the property.
            this.ldrImages = ldrImages;

            // Reset the dependent properties.
            ResetComposedImage();
        }

        /// <summary>
        /// Sets the composed image.
        /// </summary>
        /// <param name="composedImage">The composed image.</param>
        public void SetComposedImage(Picture composedImage)
        {
            // Stages must be filled in order: inputs, then composed, then tonemapped.
            Checks.CheckTrue(LdrImages.Count != 0);
            Checks.CheckNotNull(composedImage);

            // Dispose the old output picture.
            if (this.composedImage != null)
            {
                this.composedImage.Dispose();
            }

            // Update the property and reset the dependent ones.
            this.composedImage = composedImage;
            ResetTonemappedImage();
        }

        /// <summary>
        /// Sets the tonemapped image.
        /// </summary>
        /// <param name="tonemappedImage">The tonemapped image.</param>
        public void SetTonemappedImage(Picture tonemappedImage)
        {
            Checks.CheckNotNull(ComposedImage);
            Checks.CheckNotNull(tonemappedImage);

            // Dispose the old output picture.
            if (this.tonemappedImage != null)
            {
                this.tonemappedImage.Dispose();
            }

            // Update the property and reset the dependent ones.
            this.tonemappedImage = tonemappedImage;
            ResetPostprocessedImage();
        }

        /// <summary>
        /// Sets the postprocessed image.
        /// </summary>
        /// <param name="postprocessedImage">The postprocessed image.</param>
        public void SetPostprocessedImage(Picture postprocessedImage)
        {
            // A postprocessed image may follow either stage, so tone mapping can be skipped.
            Checks.CheckTrue(ComposedImage != null || TonemappedImage != null);
            Checks.CheckNotNull(postprocessedImage);

            // Dispose the old output picture.
            if (this.postprocessedImage != null)
            {
                this.postprocessedImage.Dispose();
            }

            // Update the property.
            this.postprocessedImage = postprocessedImage;
        }

        /// <summary>
        /// Resets the exposure values for the input LDR images to be composed into an HDR image.
        /// </summary>
        public void ResetExposureValues()
        {
            // An empty collection rather than null, so Count checks never throw.
            exposureValues = new ReadOnlyDictionary<Int32, Double>(new Dictionary<Int32, Double>());
            ResetResponseCurve();
        }

        /// <summary>
        /// Resets the exposure response curve.
        /// </summary>
        public void ResetResponseCurve()
        {
            responseCurve = null;
        }

        /// <summary>
        /// Resets the LDR images used in the HDR composition.
        /// </summary>
        public void ResetLdrImages()
        {
            // Dispose all the input pictures.
            if (ldrImages != null && ldrImages.Count != 0)
            {
                foreach (SpatialPicture picture in ldrImages)
                {
                    picture.Dispose();
                }
            }

            // Update the property.
            ldrImages = new ReadOnlyCollection<SpatialPicture>(new SpatialPicture[0]);

            // Reset dependent properties.
            ResetComposedImage();
        }

        /// <summary>
        /// Resets the composed image.
        /// </summary>
        public void ResetComposedImage()
        {
            // Dispose the output picture and assign it to null
            // so that a job implementation can recreate it.
            if (composedImage != null)
            {
                composedImage.Dispose();
                composedImage = null;
            }

            // Resets cascade downstream: composed, then tonemapped, then postprocessed.
            ResetTonemappedImage();
        }

        /// <summary>
        /// Resets the tonemapped image.
        /// </summary>
        public void ResetTonemappedImage()
        {
            // Dispose the output picture and assign it to null
            // so that a job implementation can recreate it.
            if (tonemappedImage != null)
            {
                tonemappedImage.Dispose();
                tonemappedImage = null;
            }

            ResetPostprocessedImage();
        }

        /// <summary>
        /// Resets the postprocessed image.
        /// </summary>
        public void ResetPostprocessedImage()
        {
            // Dispose the output picture and assign it to null
            // so that a job implementation can recreate it.
            if (postprocessedImage != null)
            {
                postprocessedImage.Dispose();
                postprocessedImage = null;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases all resources used by this <see cref="Hdr" />.
        /// </summary>
        public void Dispose()
        {
            // A second Dispose call returns quietly.
            if (disposed)
            {
                return;
            }

            // Dispose the input pictures.
            if (ldrImages.Count != 0)
            {
                foreach (SpatialPicture picture in ldrImages)
                {
                    picture.Dispose();
                }
            }

            // Dispose the output pictures.
            if (composedImage != null)
            {
                composedImage.Dispose();
            }
            if (tonemappedImage != null)
            {
                tonemappedImage.Dispose();
            }
            if (postprocessedImage != null)
            {
                postprocessedImage.Dispose();
            }

            disposed = true;
        }

        #endregion
    }
}
