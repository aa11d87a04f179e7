/*
 * Computes a blend mask over the overlap of an image and a canvas from two distance measures. When
 * processingInfo.GpuInput is set it runs a GPU job; otherwise it runs a CPU loop. Both paths write
 * only the overlap rectangle of the blend mask and read the label mask at the same picture
 * positions.
 */
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;

using CalneDor.Base;
using CalneDor.Base.Pictures;
using CalneDor.Base.ColorManagement;

namespace CalneDor.Stitching {
    public sealed partial class DistanceMaskMaker : MaskMaker {
        #region Methods

        public DistanceMaskMaker() : base() { }

        /// <summary>
        /// Blends by distance: inside the overlap bounds every pixel is measured against the
        /// nearest pixel labelled image only and the nearest labelled canvas only. With
        /// <see cref="DistanceMaskMakerData.Transition"/> overlap pixels fade from full weight
        /// beside the image to zero beside the canvas, otherwise they take the nearer side (a
        /// hard seam). Pure image labels get full weight, all others zero.
        /// </summary>
        protected override void UpdateBlendMask(object data, int nodeIndex, int componentIndex,
            SpatialPicture pictureImage, SpatialPicture pictureCanvas,
            SpatialPicture pictureLabelMask, SpatialPicture pictureBlendMask,
            IntegerBounds overlapBounds,
            ProcessingOptions processingOptions, GpuProcessingInfo processingInfo)
        {
            var maskData = data as DistanceMaskMakerData;
            // Any data that is not DistanceMaskMakerData, including null, falls back to the hard
            // seam.
            bool transition = maskData != null && maskData.Transition;
            // The distance ceiling is the overlap's width plus height, for example 150 for a 100
            // by 50 overlap. The GPU path seeds non-seed pixels with it, and the CPU path clamps
            // to it.
            float maximumDistance = overlapBounds.Width + overlapBounds.Height;

            if (processingInfo.GpuInput)
            {
                var job = new DistanceMaskGpuJob
                {
                    Options = processingOptions,
                    Width = overlapBounds.Width,
                    Height = overlapBounds.Height,
                    MaximumDistance = maximumDistance,
                    LabelMask = pictureLabelMask,
                    BlendMask = pictureBlendMask,
                    Bounds = overlapBounds,
                    GpuInfo = processingInfo
                };

                // The job runs inside the provider's launch in a fixed order: maps first, then the
                // chosen kernel, then release of the maps.
                GpuProvider.Launch(processingOptions, processingInfo, () =>
                {
                    job.InitializeDistanceMaps();
                    if (transition)
                        job.UpdateBlendMask();
                    else
                        job.UpdateSeamBlendMask();
                    job.Dispose2();
                });
                return;
            }

            var labels = (ushort[,,])pictureLabelMask.Data;
            int left = overlapBounds.Left, top = overlapBounds.Top;
            int width = overlapBounds.Width, height = overlapBounds.Height;

            // Seed grids are overlap-local. A cell is an image seed when its label is the image or
            // image-padding value, and a canvas seed for the canvas counterparts, so padding
            // counts as part of its side.
            var seedsImage = new bool[height, width];
            var seedsCanvas = new bool[height, width];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    ushort label = labels[0, y + top, x + left];
                    seedsImage[y, x] = label == LabelMaskValueImage || label == LabelMaskValueImagePadding;
                    seedsCanvas[y, x] = label == LabelMaskValueCanvas || label == LabelMaskValueCanvasPadding;
                }

            // Each result is indexed [y, x] in the same local grid as the seeds, and the loop
            // below reads it that way.
            var distanceImage = DistanceTransform.Compute(seedsImage);
            var distanceCanvas = DistanceTransform.Compute(seedsCanvas);

            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int u = x + left, v = y + top;
                    double weight;
                    switch (labels[0, v, u])
                    {
                        case LabelMaskValueOverlap:
                            // Both distances are capped at the ceiling before use. With transition
                            // on, image distance 2 and canvas distance 6 give weight 1 − 2 /
                            // 8.00001 ≈ 0.75, stored as 191 in an 8-bit mask. With transition off
                            // the smaller image distance gives weight 1, and equal distances give
                            // 0.
                            float dImage = System.Math.Min(distanceImage[y, x], maximumDistance);
                            float dCanvas = System.Math.Min(distanceCanvas[y, x], maximumDistance);
                            weight = transition
                                ? 1.0 - dImage / (dImage + dCanvas + TransitionEpsilon)
                                : (dImage < dCanvas ? 1.0 : 0.0);
                            break;

                        case LabelMaskValueImage:
                        case LabelMaskValueImagePadding:
                            weight = 1.0;
                            break;

                        default:
                            weight = 0.0;
                            break;
                    }

                    // The weight in [0, 1] is scaled to the mask's range and rounded for integer
                    // depths; any other bit depth leaves the pixel unwritten.
                    switch (pictureBlendMask.BitDepth)
                    {
                        case BitDepth.Bpp8:
                            ((byte[,,])pictureBlendMask.Data)[0, v, u] = (byte)System.Math.Round(weight * 255.0);
                            break;
                        case BitDepth.Bpp16:
                            ((ushort[,,])pictureBlendMask.Data)[0, v, u] = (ushort)System.Math.Round(weight * 65535.0);
                            break;
                        case BitDepth.Bpp32:
                            ((float[,,])pictureBlendMask.Data)[0, v, u] = (float)weight;
                            break;
                    }
                }
        }

        #endregion
    }
}
