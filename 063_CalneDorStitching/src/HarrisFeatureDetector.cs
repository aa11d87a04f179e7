/*
 * Builds an image pyramid from the input picture and collects features on it. Level 0 is the input
 * itself; each next level is the current level smoothed by a Gaussian convolution job and then
 * subsampled by two. DetectFeaturesOnPyramidLevel runs on each level that the detector data
 * selects, getting scale factors back to the original size, and the features from all levels are
 * joined into one list. A stop request ends the method with false and the features gathered so
 * far. FeatureRefiner moves an integer feature location to a sub-sample peak of a ResponseGrid's
 * samples.
 */
using System;
using System.Collections.Generic;
using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging.Jobs;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using Checks = CalneDor.Core.Checks;
using CalneDor.Core.Jobs;

namespace CalneDor.Stitching
{
    public sealed partial class HarrisFeatureDetector
        : FeatureDetector
    {
        /// <summary>
        /// Turned into a kernel radius by ConvolutionKernel.GetRadius for the smoothing done
        /// between pyramid levels.
        /// </summary>
        private const double GaussKernelRadius = 1.0;

        private const double AccuracyParameter = 1.5;

        private const double NeighborSupressionRadius = 1.0;

        private const int NeighborSupressionFactor = 2;
        private const int MaximumLikelihood = Int16.MaxValue;


        protected override bool HasDefaultDescriptor
        {
            get { return false; }
        }

        protected override bool RequiresPreSmooth
        {
            get { return false; }
        }

        public HarrisFeatureDetector(PictureProvider pictureProvider, MosaicGraphNode graphNode)
            : base(pictureProvider, graphNode)
        {
        }

        protected override bool DetectFeatures(
            object data,
            int indexNode,
            SpatialPicture pictureInput,
            FeatureDescriptor featureDescriptor,
            FeatureDescriptorData featureDescriptorData,
            out List<Feature> features)
        {
            // The cast below depends on data being a HarrisFeatureDetectorData.
            Checks.CheckType(data, typeof(HarrisFeatureDetectorData), false);
            var hfdData = (HarrisFeatureDetectorData)data;

            var pictureWidth = pictureInput.Width;
            var pictureHeight = pictureInput.Height;

            // Level 0 is the unscaled input picture, so it is run with scale factors of 1.0.
            var currentPyramidLevel = 0;
            var width = pictureWidth;
            var height = pictureHeight;

            var allFeatures = new List<Feature>();
            // Passed by ref to every per-level call, so each call sees the value the previous call
            // left.
            var patchRadius = 0;

            // Detect corner features on the first pyramid level and all following levels.

            if (IsFeatureDetectionNecessary(hfdData, currentPyramidLevel))
            {
                // Level 0 features go straight into allFeatures, while later levels fill a
                // separate list that is appended afterwards.
                if (!DetectFeaturesOnPyramidLevel(indexNode,
                                                  hfdData,
                                                  featureDescriptor,
                                                  featureDescriptorData,
                                                  pictureInput,
                                                  currentPyramidLevel,
                                                  width,
                                                  height,
                                                  1.0,
                                                  1.0,
                                                  ref allFeatures,
                                                  ref patchRadius))
                {
                    features = allFeatures;
                    return false;
                }
            }

            var convolutionKernel = ConvolutionKernel.Create(
                ConvolutionKernelType.Gaussian1D,
                ConvolutionKernel.GetRadius(GaussKernelRadius));

            // Stops the pyramid before a level gets too small for a patch. For example,
            // MinimumPyramidSize 16 and PatchRadius 10 give max(16, 22) = 22, so a 50-pixel side
            // still halves to 25, but 25 would halve to 12 and end the loop.
            var minimumLevelSize = Math.Max(hfdData.MinimumPyramidSize, (hfdData.PatchRadius << 1) + 2);

            // Both the level count and the halved sizes are checked before building the next
            // level, so the smallest level built still meets minimumLevelSize.
            while ((currentPyramidLevel + 1 < hfdData.MaximumPyramidLevels)
                   && width / 2 >= minimumLevelSize && height / 2 >= minimumLevelSize)
            {
                var nextPyramidLevel = currentPyramidLevel + 1;

                var pyramidWidth = width / 2;
                var pyramidHeight = height / 2;

                // The smoothed copy has the current level's full size; halving happens in the
                // sampling loop below.
                var smoothedPicture =
                    new SpatialPicture(ColorSpace.Rgb, BitDepth.Bpp8, width, height);

                var convolutionJobData = new ConvolutionJobData(convolutionKernel, false);

                var convolutionJob = ConvolutionJob.FromConvolutionMethod(ConvolutionMethod.Spatial1D);
                convolutionJob.CheckStopEvent += OnJobCheckStop;
                convolutionJob.SetInputPictures(pictureInput);
                convolutionJob.SetOutputPictures(smoothedPicture);
                convolutionJob.Start(convolutionJobData);

                // A stop requested during smoothing ends here. The input is disposed only on
                // levels above 0, because the level-0 picture belongs to the caller.
                if (CheckStop())
                {
                    convolutionJob.CheckStopEvent -= OnJobCheckStop;

                    if (currentPyramidLevel != 0)
                        pictureInput.Dispose();

                    smoothedPicture.Dispose();

                    features = allFeatures;
                    return false;
                }

                var pyramidPicture =
                    new SpatialPicture(ColorSpace.Rgb, BitDepth.Bpp8, pyramidWidth, pyramidHeight);

                var smoothedPictureData = (byte[,,])smoothedPicture.Data;
                var pyramidPictureData = (byte[,,])pyramidPicture.Data;

                // Subsamples by taking every second row and column of the smoothed picture,
                // copying only channel 0.
                for (var yPyramid = 0; yPyramid < pyramidHeight; ++yPyramid)
                {
                    for (var xPyramid = 0; xPyramid < pyramidWidth; ++xPyramid)
                        pyramidPictureData[0, yPyramid, xPyramid]
                            = smoothedPictureData[0, 2 * yPyramid, 2 * xPyramid];
                }

                var levelFeatures = new List<Feature>();

                // The factors map back to the original picture, not to the previous level. For
                // example, 1000 wide gives 2.0 at level 1 (500) and 4.0 at level 2 (250), while
                // 1001 wide gives 1001 / 500 = 2.002 at level 1.
                var scaleFactorX = (double)pictureWidth / pyramidWidth;
                var scaleFactorY = (double)pictureHeight / pyramidHeight;

                if (IsFeatureDetectionNecessary(hfdData, nextPyramidLevel))
                {
                    if (!DetectFeaturesOnPyramidLevel(indexNode,
                                                      hfdData,
                                                      featureDescriptor,
                                                      featureDescriptorData,
                                                      pyramidPicture,
                                                      nextPyramidLevel,
                                                      pyramidWidth,
                                                      pyramidHeight,
                                                      scaleFactorX,
                                                      scaleFactorY,
                                                      ref levelFeatures,
                                                      ref patchRadius))
                    {
                        features = allFeatures;
                        return false;
                    }
                }

                allFeatures.AddRange(levelFeatures);

                smoothedPicture.Dispose();

                // The previous level's picture is no longer needed once its successor exists.
                // Level 0 is skipped because the caller owns it.
                if (currentPyramidLevel != 0)
                    pictureInput.Dispose();

                pictureInput = pyramidPicture;

                currentPyramidLevel = nextPyramidLevel;
                width = pyramidWidth;
                height = pyramidHeight;
            }

            // Releases the last pyramid level built, unless no level was built beyond the input.
            if (currentPyramidLevel != 0)
                pictureInput.Dispose();

            features = allFeatures;
            return true;
        }

        private static bool IsFeatureDetectionNecessary(HarrisFeatureDetectorData hfdData, int currentPyramidLevel)
        {
            // An empty LevelsToProcess means every level is processed. Otherwise only the listed
            // level indices are processed.
            return hfdData.LevelsToProcess.Count == 0 || hfdData.LevelsToProcess.Contains(currentPyramidLevel);
        }

        /// <summary>
        /// Lets the convolution job ask this detector whether to stop while it runs.
        /// </summary>
        private bool OnJobCheckStop(Job job, JobStatusInfo statusInfo)
        {
            return CheckStop();
        }

        /// <summary>
        /// Holds a grid of samples indexed [y, x], with the margin that refined locations must keep
        /// from its edges.
        /// </summary>
        private sealed class ResponseGrid
        {
            public float[,] Samples { get; set; }

            public int Width { get; set; }

            public int Height { get; set; }

            public int Border { get; set; }
        }

        private sealed class FeatureRefiner
        {
            public ResponseGrid Response { get; set; }

            /// <summary>
            /// The caller must set Gradient, Hessian and Response before refining, because
            /// RefineLocation writes into Gradient and Hessian by index.
            /// </summary>
            public MathNet.Numerics.LinearAlgebra.Vector<double> Gradient;
            public MathNet.Numerics.LinearAlgebra.Matrix<double> Hessian;
            public MathNet.Numerics.LinearAlgebra.Vector<double> Offset;

            /// <summary>
            /// Fits a quadratic to the 3x3 neighbourhood by central differences and takes one
            /// Newton step, so x and y must be at least one sample from each edge. Returns false
            /// after moving the feature. Returns true and leaves the feature unchanged when the
            /// step is half a sample or more, or when the new point lies in the border.
            /// </summary>
            public bool RefineLocation(Feature feature)
            {
                // The fractional part of the current location is dropped, so the fit is always
                // centred on a whole sample.
                var x = (int)feature.Location.X;
                var y = (int)feature.Location.Y;

                var pictureData = Response.Samples;

                var dpictureData = 2.0 * pictureData[y, x];

                Gradient[0] = (pictureData[y, x + 1] - pictureData[y, x - 1]) * 0.5;
                Gradient[1] = (pictureData[y + 1, x] - pictureData[y - 1, x]) * 0.5;

                Hessian[0, 0] = pictureData[y, x + 1] + pictureData[y, x - 1] - dpictureData;
                Hessian[1, 1] = pictureData[y + 1, x] + pictureData[y - 1, x] - dpictureData;
                Hessian[0, 1] = Hessian[1, 0] =
                    (pictureData[y + 1, x + 1] + pictureData[y - 1, x - 1]
                     - pictureData[y + 1, x - 1] - pictureData[y - 1, x + 1]) * 0.25;

                // For example, if the samples left, centre and right are 1, 3 and 2 and the cross
                // term is zero, then the gradient is 0.5, Hxx is 1 + 2 - 6 = -3, and the x offset
                // is about -0.167. The feature therefore moves to x + 0.167, toward the larger
                // neighbour.
                Offset = Hessian.Inverse().Multiply(Gradient);

                // A step of half a sample or more means the peak lies nearer another sample than
                // this one.
                if (Math.Abs(Offset[0]) >= 0.5 || Math.Abs(Offset[1]) >= 0.5)
                    return true;

                // The third coordinate is 1.0, a homogeneous point.
                var newFeatureLocation = new Point(x - Offset[0], y - Offset[1], 1.0);

                if (newFeatureLocation.X < Response.Border
                    || newFeatureLocation.Y < Response.Border
                    || newFeatureLocation.X >= Response.Width - Response.Border
                    || newFeatureLocation.Y >= Response.Height - Response.Border)
                {
                    return true;
                }

                feature.Location = newFeatureLocation;

                return false;
            }
        }
    }
}
