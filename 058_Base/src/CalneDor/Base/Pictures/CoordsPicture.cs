/*
 * Keeps a per-pixel grid of homogeneous 2D coordinates in a three-plane float picture. Initialize
 * fills every pixel with its own column and row plus an offset and a weight of 1. Flatten divides
 * x and y by the weight and zeroes pixels whose weight is near zero. Shift resets the coordinates
 * of every pixel with a nonzero weight. Initialize and Flatten each run either a Cudafy kernel or
 * an equivalent processor loop, as GetProcessingInfo decides; Shift always runs on the processor.
 */
using System;

using Cudafy;
using Cudafy.Host;

using CalneDor.Base.ColorManagement;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Plane 0 holds x, plane 1 holds y and plane 2 holds the weight, each indexed as [plane, row,
    /// column].
    /// </summary>
    public class CoordsPicture : SpatialPicture
    {
        public const BitDepth DefaultBitDepth = BitDepth.Bpp32;
        public const int DefaultPlanes = 3;

        /// <summary>
        /// Flatten treats any weight whose magnitude is below this as zero, so a weight of 5E-7
        /// clears the pixel instead of dividing by it.
        /// </summary>
        public const float WeightEpsilon = 1.0E-6f;

        public CoordsPicture(int width, int height, GpuDevice device, ProcessingOptions processingOptions = null) : base(DefaultPlanes, DefaultBitDepth, width, height, device, processingOptions)
        {
        }

        public CoordsPicture(int width, int height) : base(DefaultPlanes, DefaultBitDepth, width, height)
        {
        }

        public CoordsPicture(CoordsPicture picture, ProcessingOptions processingOptions = null) : this((SpatialPictureProperties)picture.GetProperties(), processingOptions)
        {
        }

        public CoordsPicture(SpatialPictureProperties properties, ProcessingOptions processingOptions = null) : this(properties, false, processingOptions)
        {
        }

        /// <summary>
        /// Builds the picture data from a clone of the given properties rather than from the
        /// caller's object.
        /// </summary>
        public CoordsPicture(SpatialPictureProperties properties, bool clearGpu, ProcessingOptions processingOptions = null) : base(new PictureData((PictureProperties)properties.Clone(), false, true, clearGpu, processingOptions))
        {
        }

        internal CoordsPicture(PictureData pictureData) : base(pictureData)
        {
        }

        /// <summary>
        /// Makes the base class return a CoordsPicture, not a plain SpatialPicture, when it builds
        /// a picture from PictureData.
        /// </summary>
        protected override SpatialPicture CreateInternal(PictureData pictureData)
        {
            return new CoordsPicture(pictureData);
        }

        [Cudafy]
        public static void KernelCoordsPictureFlatten(GThread thread, float[,,] dataCoords)
        {
            // Each thread handles one pixel: i is the column, taken from the x dimension of the
            // launch, and j is the row, taken from the y dimension.
            int i = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int j = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

            // A thread whose index falls past the last column or row does nothing.
            if (i < dataCoords.GetLength(2) && j < dataCoords.GetLength(1))
            {
                var cx = dataCoords[0, j, i];
                var cy = dataCoords[1, j, i];
                var cw = dataCoords[2, j, i];

                // A pixel with a near-zero weight has no usable coordinate, so all three planes
                // are set to zero, as on the processor path.
                if (GMath.Abs(cw) < WeightEpsilon)
                {
                    dataCoords[0, j, i] = 0.0f;
                    dataCoords[1, j, i] = 0.0f;
                    dataCoords[2, j, i] = 0.0f;
                    return;
                }

                // Dividing by the weight turns (x, y, w) into the plain point, so (6, 4, 2)
                // becomes (3, 2, 1).
                cx /= cw;
                cy /= cw;
                cw = 1.0f;

                dataCoords[0, j, i] = cx;
                dataCoords[1, j, i] = cy;
                dataCoords[2, j, i] = cw;
            }
        }

        [Cudafy]
        public static void KernelCoordsPictureInitialize(GThread thread, float[,,] dataCoords, float[] offset)
        {
            int i = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int j = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

            if (i >= dataCoords.GetLength(2) || j >= dataCoords.GetLength(1))
                return;

            // Pixel (i=3, j=2) with offset (0.5, -1) becomes (3.5, 1, 1).
            dataCoords[0, j, i] = i + offset[0];
            dataCoords[1, j, i] = j + offset[1];
            dataCoords[2, j, i] = 1.0f;
        }

        public void Flatten(ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(IsDisposed);

            GpuProcessingInfo processingInfo;
            // The options are passed by ref, so the launch below uses whatever value
            // GetProcessingInfo settles on, together with its UseGpu and device choice.
            GetProcessingInfo(ref processingOptions, out processingInfo);

            if (processingInfo.UseGpu)
            {
                // Launches one thread per pixel over a grid sized from Width and Height, with the
                // kernel working on the picture's buffer in place.
                GpuProvider.Launch(processingOptions, processingInfo, delegate
                {
                    var device = processingInfo.Device.Gpu;

                    var launchInfo = processingInfo.GetLaunchInfo(
                        this.Width,
                        this.Height);

                    device.Launch(
                        launchInfo.BlocksPerGrid,
                        launchInfo.ThreadsPerBlock,
                        KernelCoordsPictureFlatten,
                        (float[,,])this.Data);
                });
            }
            else
            {
                // Processor path that applies the same rule as the kernel, pixel by pixel.
                var dataCoords = (float[,,])Data;

                int width = this.Width;
                int height = this.Height;

                for (int j = 0; j < height; j++)
                {
                    for (int i = 0; i < width; i++)
                    {
                        float cx = dataCoords[0, j, i];
                        float cy = dataCoords[1, j, i];
                        float cw = dataCoords[2, j, i];

                        if (System.Math.Abs(cw) < WeightEpsilon)
                        {
                            dataCoords[0, j, i] = 0.0f;
                            dataCoords[1, j, i] = 0.0f;
                            dataCoords[2, j, i] = 0.0f;
                        }
                        else
                        {
                            dataCoords[0, j, i] = cx / cw;
                            dataCoords[1, j, i] = cy / cw;
                            dataCoords[2, j, i] = 1.0f;
                        }
                    }
                }
            }
        }

        public void Initialize(float offsetX = 0, float offsetY = 0, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(IsDisposed);

            CalneDor.Core.Checks.CheckSingle(offsetX);
            CalneDor.Core.Checks.CheckSingle(offsetY);

            GpuProcessingInfo processingInfo;
            GetProcessingInfo(ref processingOptions, out processingInfo);

            if (processingInfo.UseGpu)
            {
                GpuProvider.Launch(processingOptions, processingInfo, delegate
                {
                    var device = processingInfo.Device.Gpu;

                    var launchInfo = processingInfo.GetLaunchInfo(
                        this.Width,
                        this.Height);

                    // The kernel reads the offsets by index, so they go to the device as a
                    // two-element array, which is freed once the launch has been issued.
                    var offset = device.CopyToDevice<float>(new float[]
                    {
                        offsetX,
                        offsetY,
                    });

                    device.Launch(
                        launchInfo.BlocksPerGrid,
                        launchInfo.ThreadsPerBlock,
                        KernelCoordsPictureInitialize,
                        (float[,,])this.Data,
                        offset);

                    device.Free(offset);
                });
            }
            else
            {
                var dataCoords = (float[,,])Data;

                int width = this.Width;
                int height = this.Height;

                for (int j = 0; j < height; j++)
                {
                    for (int i = 0; i < width; i++)
                    {
                        dataCoords[0, j, i] = i + offsetX;
                        dataCoords[1, j, i] = j + offsetY;
                        dataCoords[2, j, i] = 1.0f;
                    }
                }
            }
        }

        /// <summary>
        /// Processing options are not used here: the loop always writes Data directly. Any pixel
        /// with a nonzero weight loses its old coordinates and gets its own column and row plus the
        /// shift.
        /// </summary>
        public void Shift(float shiftX = 0, float shiftY = 0, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(IsDisposed);

            var data = (float[,,])Data;
            int width = this.Width;
            int height = this.Height;

            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    // The comparison is exact, so a pixel zeroed by Flatten stays zero, while a
                    // weight below WeightEpsilon that is not exactly zero is still overwritten.
                    if (data[2, j, i] != 0)
                    {
                        data[0, j, i] = i + shiftX;
                        data[1, j, i] = j + shiftY;
                        data[2, j, i] = 1.0f;
                    }
                }
            }
        }
    }
}
