using System;
using Checks = CalneDor.Core.Checks;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Base.Imaging.Interpolation;
using CalneDor.Core;
using CalneDor.Core.Jobs;
using MathNet.Numerics;

namespace CalneDor.Stitching
{
    /// <summary>The base class for all custom feature descriptor algorithms. It supports all descriptor methods there is default support for. Methods that analyze pictures independently of each other can be parallelized. </summary>
    public abstract class FeatureDescriptor : SimpleJob
    {
        private List<Feature> _featuresInput = new List<Feature>();

        private List<Feature> _featuresOutput = new List<Feature>();

        /// <summary>Gets or sets the features to be described. </summary>
        /// <exception cref="ApplicationException">Features must not be null. </exception>
        public List<Feature> FeaturesInput
        {
            get
            {
                return _featuresInput;
            }
            set
            {
                Checks.CheckNotNull(value);

                _featuresInput = value;
            }
        }

        /// <summary>Gets the described features. </summary>
        public List<Feature> FeaturesOutput
        {
            get
            {
                return _featuresOutput;
            }
        }

        /// <summary>Initializes static data members. </summary>
        static FeatureDescriptor()
        {
            CalneDor.Licensing.Checks.CheckLicense(60);
        }

        /// <summary>Creates a feature descriptor instance for the specified feature descriptor type. </summary>
        /// <param name="type">The type of the feature descriptors. </param>
        /// <returns>The created feature descriptor instance. </returns>
        /// <exception cref="ApplicationException">A feature descriptor class that was requested is not supported. </exception>
        public static FeatureDescriptor FromType(FeatureDescriptorType type)
        {
            // Custom descriptors have no built-in class and must be created through the Type
            // overload.
            Checks.CheckNotEqual(type, FeatureDescriptorType.Custom);

            switch (type)
            {
                case FeatureDescriptorType.Intensity:
                    return new IntensityFeatureDescriptor();

                case FeatureDescriptorType.Gradient:
                    return new GradientFeatureDescriptor();

                default:
                    throw new ApplicationException(string.Format("Feature descriptor type '{0}' is not supported. ", type));
            }
        }

        /// <summary>Creates a feature descriptor instance for the specified custom feature descriptor type. </summary>
        /// <param name="customFeatureDescriptorType">The custom type of the feature descriptors. It must be a subclass of the <see cref="FeatureDescriptor"/> class. </param>
        /// <returns>The created feature descriptor instance. </returns>
        /// <exception cref="ApplicationException">The custom feature descriptor type must not be null.<br/>-or-<br/> must be a subclass of the <see cref="FeatureDescriptor"/> class.</exception>
        public static FeatureDescriptor FromType(Type customFeatureDescriptorType)
        {
            Checks.CheckNotNull(customFeatureDescriptorType);
            Checks.CheckTrue(customFeatureDescriptorType.IsSubclassOf(typeof(FeatureDescriptor)));

            // Requires a public parameterless constructor; an abstract subclass passes the check
            // but then fails here.
            return (FeatureDescriptor)Activator.CreateInstance(customFeatureDescriptorType);
        }

        /// <summary>Gets the restricted collection of features that can be accepted by the <see cref="ComputeDescriptors"/> method. </summary>
        /// <param name="picture">The source picture. </param>
        /// <param name="patchSize">The patch size in pixels. </param>
        /// <param name="features">The features to be restricted. </param>
        /// <returns>The restricted collection of features. It contains only these instances that can be proccesed. </returns>
        public List<Feature> ComputePatches(SpatialPicture picture, int patchSize, List<Feature> features)
        {
            Checks.CheckNotNull(picture);
            // Only 8-bit single-plane pictures are accepted, because the data is cast to byte[,,]
            // and sampled with one plane.
            Checks.CheckEqual(picture.BitDepth, BitDepth.Bpp8);
            Checks.CheckEqual(picture.Planes, 1);
            Checks.CheckNotNull(features);

            // Maximum valid coordinates, used by ExtractPatch for its upper edge tests.
            int pWidth = picture.Width - 1;
            int pHeight = picture.Height - 1;

            byte[,,] pData = (byte[,,])picture.Data;

            // Distance from the feature used for the border margin. Example: a patch size of 18
            // gives about 12.73, which exceeds the 9-pixel half size times root 2 (about 12.73
            // halved), so a rotated patch stays inside the picture.
            double pHalfDiagonal = patchSize / Math.Sqrt(2);

            var pInterpolation = Interpolation.FromType(InterpolationType.NearestNeighbor, picture.Planes);

            int pPatchSize = patchSize;

            // The filter stores a patch on every feature it keeps, as a side effect; features near
            // the border are dropped.
            return features.Where(delegate(Feature eFeature) { return ExtractPatch(pData, pWidth, pHeight, pInterpolation, pPatchSize, pHalfDiagonal, eFeature); }).ToList();
        }

        /// <summary>Computes the descriptors for features. </summary>
        /// <inheritdoc/>
        protected override void Run(object data)
        {
            Checks.CheckType(data, typeof(FeatureDescriptorData));

            // Patches are needed only while descriptors are computed.
            _featuresOutput = ComputeDescriptors((FeatureDescriptorData)data, _featuresInput);

            foreach (Feature eFeature in _featuresOutput)
            {
                // Clears patches afterward to free memory, so ComputePatches must run again before
                // a new computation.
                eFeature.Patch = null;
            }
        }

        private static bool ExtractPatch(byte[,,] pixels, int width, int height, Interpolation interpolation, int patchSize, double halfDiagonal, Feature feature)
        {
            Point pLocation = feature.Location;

            // Rejects features whose rotated patch could reach past the left or top edge.
            if (pLocation.X - halfDiagonal < 0 || pLocation.Y - halfDiagonal < 0)
            {
                return false;
            }

            // Same test against the right and bottom edges.
            if (pLocation.X + halfDiagonal > width || pLocation.Y + halfDiagonal > height)
            {
                return false;
            }

            var pPatch = new byte[patchSize, patchSize];
            double pHalfSize = patchSize * 0.5;

            double pCosAngle = Math.Cos(feature.Orientation);
            double pSinAngle = Math.Sin(feature.Orientation);

            var pDataBuffer = new byte[1];
            for (int k = 0; k < patchSize; k++)
            {
                // The patch is centred on the feature location. Example: size 18 gives offsets
                // from -9 to 8.
                double pY = k - pHalfSize;
                for (int m = 0; m < patchSize; m++)
                {
                    double pX = m - pHalfSize;

                    // Rotates the sampling grid by the feature orientation, so the patch is
                    // aligned to that orientation.
                    double pXr = pX * pCosAngle - pY * pSinAngle;
                    double pYr = pX * pSinAngle + pY * pCosAngle;

                    // Sampling uses InterpolationType.NearestNeighbor, as set in ComputePatches.
                    interpolation.GetPixel8(pixels, 1, width, height, pLocation.X + pXr, pLocation.Y + pYr, pDataBuffer);
                    pPatch[k, m] = pDataBuffer[0];
                }
            }

            feature.Patch = pPatch;
            return true;
        }

        /// <summary>Gets the descriptor size in bytes. </summary>
        /// <param name="patchSize">The size of the source pixel area in pixels. </param>
        /// <returns>The descriptor size in bytes. </returns>
        public abstract int GetDescriptorSize(int patchSize);

        /// <summary>Computes the descriptors for features and fills the <see cref="Feature.Descriptor"/> array with data. This method is used only by the <see cref="Run"/> method. </summary>
        /// <param name="data">The data used in the computation. </param>
        /// <param name="features">The features to be described. </param>
        /// <returns>The described features. </returns>
        protected abstract List<Feature> ComputeDescriptors(FeatureDescriptorData data, List<Feature> features);
    }
}
