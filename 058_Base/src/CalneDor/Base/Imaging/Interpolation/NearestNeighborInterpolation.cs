using System;
using System.Diagnostics.CodeAnalysis;
using Cudafy;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core.Gpu;

namespace CalneDor.Base.Imaging.Interpolation
{
    //| <include path='docs/members[@name="NearestNeighborInterpolation"]/NearestNeighborInterpolation/*' />
    public sealed class NearestNeighborInterpolation : Interpolation
    {
        #region Constants

        //* Aggressiveness of assembly optimization used for GPU operations
        private const byte InterpolationGpuOptimizationLevel = 56;

        #endregion


        #region Properties

        /// <summary>
        /// The value returned is 1, even though only one pixel is read per position.
        /// </summary>
        public override Int32 Radius
        {
            // Nearest-neighbour reads at most one pixel, so this radius is larger than the lookup
            // needs.
            get
            {
                //* Get the filter radius
                return 1;
            }
        }

        #endregion


        #region Constructors

        //| <include path='docs/members[@name="NearestNeighborInterpolation"]/ctor/*' />
        public NearestNeighborInterpolation(Int32 planes) : base(planes) { }

        #endregion


        #region Methods

        /// <summary>
        /// Copies the pixel whose centre is nearest to (x, y). The rounded x and y must land inside
        /// the source. Math.Round rounds halves to even, so 1.5 becomes 2 and 2.5 also becomes 2.
        /// </summary>
        public override void GetPixel8(Byte[,,] source, Int32 planes, Int32 boundX, Int32 boundY, Double x, Double y, Byte[] values)
        {
            //* Compute the integer interpolation indices
            Int32 cx = (Int32)System.Math.Round(x), cy = (Int32)System.Math.Round(y);

            //* Iterate through the pixel color components
            for (Int32 p = 0 ; p < planes ; p++)
            {
                //* Copy the interpolated color value
                values[p] = source[p, cy, cx];
            }
        }

        /// <summary>
        /// Same lookup for unsigned 16-bit data. Values are copied exactly, with no blending.
        /// </summary>
        public override void GetPixel16(UInt16[,,] source, Int32 planes, Int32 boundX, Int32 boundY, Double x, Double y, UInt16[] values)
        {
            //* Compute the integer interpolation indices
            Int32 cx = (Int32)System.Math.Round(x), cy = (Int32)System.Math.Round(y);

            //* Iterate through the pixel color components
            for (Int32 p = 0 ; p < planes ; p++)
            {
                //* Copy the interpolated color value
                values[p] = source[p, cy, cx];
            }
        }

        /// <summary>
        /// Same lookup for signed 16-bit data. Negative coordinates that round to -1 would index
        /// outside the array.
        /// </summary>
        public override void GetPixel16(Int16[,,] source, Int32 planes, Int32 boundX, Int32 boundY, Double x, Double y, Int16[] values)
        {
            //* Compute the integer interpolation indices
            Int32 cx = (Int32)System.Math.Round(x), cy = (Int32)System.Math.Round(y);

            //* Iterate through the pixel color components
            for (Int32 p = 0 ; p < planes ; p++)
            {
                //* Copy the interpolated color value
                values[p] = source[p, cy, cx];
            }
        }

        /// <summary>
        /// Same lookup for Int32 data. Example: (3.4, 7.6) reads column 3, row 8.
        /// </summary>
        public override void GetPixel32(Int32[,,] source, Int32 planes, Int32 boundX, Int32 boundY, Double x, Double y, Int32[] values)
        {
            //* Compute the integer interpolation indices
            Int32 cx = (Int32)System.Math.Round(x), cy = (Int32)System.Math.Round(y);

            //* Iterate through the pixel color components
            for (Int32 p = 0 ; p < planes ; p++)
            {
                //* Copy the interpolated color value
                values[p] = source[p, cy, cx];
            }
        }

        /// <summary>
        /// Same lookup for float data. The copied value keeps its fractional part.
        /// </summary>
        public override void GetPixel32(Single[,,] source, Int32 planes, Int32 boundX, Int32 boundY, Double x, Double y, Single[] values)
        {
            //* Compute the integer interpolation indices
            Int32 cx = (Int32)System.Math.Round(x), cy = (Int32)System.Math.Round(y);

            //* Iterate through the pixel color components
            for (Int32 p = 0 ; p < planes ; p++)
            {
                //* Copy the interpolated color value
                values[p] = source[p, cy, cx];
            }
        }

        /// <summary>
        /// Same lookup for double data. No conversion takes place.
        /// </summary>
        public override void GetPixel64(Double[,,] source, Int32 planes, Int32 boundX, Int32 boundY, Double x, Double y, Double[] values)
        {
            //* Compute the integer interpolation indices
            Int32 cx = (Int32)System.Math.Round(x), cy = (Int32)System.Math.Round(y);

            //* Iterate through the pixel color components
            for (Int32 p = 0 ; p < planes ; p++)
            {
                //* Copy the interpolated color value
                values[p] = source[p, cy, cx];
            }
        }

        //| <include path='docs/members[@name="NearestNeighborInterpolation"]/InterpolateImageInternal/*' />
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes")]
        [SuppressMessage("Microsoft.MSInternal", "CA905:InternalNamespaceShouldNotContainPublicMethods")]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "This method can be called externally at runtime.")]
        protected override void InterpolateImageInternal(SpatialPicture sourcePicture, SpatialPicture targetPicture, CoordsPicture coordsPicture, GpuProcessingInfo processingInfo)
        {
            //* Get the GPU launch configuration
            GpuLaunchInfo launch = processingInfo.GetLaunchInfo(targetPicture.Width, targetPicture.Height, NearestNeighborInterpolation.InterpolationGpuOptimizationLevel);

            //* Check the source image bit depth
            switch (sourcePicture.BitDepth)
            {
                //* 8BPP
                case BitDepth.Bpp8:

                    //* Defer the processing of the image to the GPU
                    processingInfo.Device.Gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, NearestNeighborInterpolation.KernelNearestNeighborInterpolationInterpolateImage8, (Byte[,,])sourcePicture.Data, (Byte[,,])targetPicture.Data, (Single[,,])coordsPicture.Data);
                    // The casts require the picture Data element types to match this bit depth, or
                    // they throw.
                    break;

                //* 16BPP
                case BitDepth.Bpp16:

                    //* Defer the processing of the image to the GPU
                    processingInfo.Device.Gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, NearestNeighborInterpolation.KernelNearestNeighborInterpolationInterpolateImage16, (UInt16[,,])sourcePicture.Data, (UInt16[,,])targetPicture.Data, (Single[,,])coordsPicture.Data);
                    // The 16-bit case uses UInt16 arrays for both source and target.
                    break;

                //* 32BPP
                case BitDepth.Bpp32:

                    //* Defer the processing of the image to the GPU
                    processingInfo.Device.Gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, NearestNeighborInterpolation.KernelNearestNeighborInterpolationInterpolateImage32, (Single[,,])sourcePicture.Data, (Single[,,])targetPicture.Data, (Single[,,])coordsPicture.Data);
                    // 32-bit pictures are passed to the kernel as Single arrays.
                    break;

                //* 64BPP
                case BitDepth.Bpp64:

                    //* Check if GPU double precision is supported
                    Checks.CheckGpuDoublePrecision();
                    // This case launches no kernel. It only runs the double-precision check.
                    break;
            }
        }

        //| <include path='docs/members[@name="NearestNeighborInterpolation"]/KernelNearestNeighborInterpolationInterpolateImage8/*' />
        [Cudafy]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static void KernelNearestNeighborInterpolationInterpolateImage8(GThread thread, Byte[,,] dataSource, Byte[,,] dataTarget, Single[,,] dataCoords)
        {
            //* Compute the thread X coordinate
            Int32 i = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;

            //* Check the thread X coordinate
            if (i < dataTarget.GetLength(2))
            {
                //* Compute the thread Y coordinate
                Int32 j = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

                //* Check the thread Y coordinate
                if (j < dataTarget.GetLength(1))
                {
                    //* Retrieve the relative source data coordinates
                    Single dx = dataCoords[0, j, i], dy = dataCoords[1, j, i], selected = dataCoords[2, j, i];

                    //* Exclude pixels that are not selected or outside of the source picture
                    if (selected == 0.0f || dx < 0.0 || dx > dataSource.GetLength(2) - 1 || dy < 0.0 || dy > dataSource.GetLength(1) - 1)
                    {
                        //* Skip the pixel
                        return;
                    }

                    //* Compute the integer interpolation indices
                    Int32 cx = (Int32)GMath.Round(dx), cy = (Int32)GMath.Round(dy);

                    //* Initialize the planes loop
                    Int32 p = 0, planes = dataSource.GetLength(0);

                    //* Iterate through the planes
                    while (p < planes)
                    {
                        //* Compute the interpolated color value
                        dataTarget[p, j, i] = dataSource[p, cy, cx];

                        //* Jump to next iteration
                        p += 1;
                    }
                }
            }
        }

        //| <include path='docs/members[@name="NearestNeighborInterpolation"]/KernelNearestNeighborInterpolationInterpolateImage16/*' />
        [Cudafy]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static void KernelNearestNeighborInterpolationInterpolateImage16(GThread thread, UInt16[,,] dataSource, UInt16[,,] dataTarget, Single[,,] dataCoords)
        {
            //* Compute the thread X coordinate
            Int32 i = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;

            //* Check the thread X coordinate
            if (i < dataTarget.GetLength(2))
            {
                //* Compute the thread Y coordinate
                Int32 j = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

                //* Check the thread Y coordinate
                if (j < dataTarget.GetLength(1))
                {
                    //* Retrieve the relative source data coordinates
                    Single dx = dataCoords[0, j, i], dy = dataCoords[1, j, i], selected = dataCoords[2, j, i];

                    //* Exclude pixels that are not selected or outside of the source picture
                    if (selected == 0.0f || dx < 0.0 || dx > dataSource.GetLength(2) - 1 || dy < 0.0 || dy > dataSource.GetLength(1) - 1)
                    {
                        //* Skip the pixel
                        return;
                    }

                    //* Compute the integer interpolation indices
                    Int32 cx = (Int32)GMath.Round(dx), cy = (Int32)GMath.Round(dy);

                    //* Initialize the planes loop
                    Int32 p = 0, planes = dataTarget.GetLength(0);

                    //* Iterate through the planes
                    while (p < planes)
                    {
                        //* Compute the interpolated color value
                        dataTarget[p, j, i] = dataSource[p, cy, cx];

                        //* Jump to next iteration
                        p += 1;
                    }
                }
            }
        }

        //| <include path='docs/members[@name="NearestNeighborInterpolation"]/KernelNearestNeighborInterpolationInterpolateImage32/*' />
        [Cudafy]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static void KernelNearestNeighborInterpolationInterpolateImage32(GThread thread, Single[,,] dataSource, Single[,,] dataTarget, Single[,,] dataCoords)
        {
            //* Compute the thread X coordinate
            Int32 i = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;

            //* Check the thread X coordinate
            if (i < dataTarget.GetLength(2))
            {
                //* Compute the thread Y coordinate
                Int32 j = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

                //* Check the thread Y coordinate
                if (j < dataTarget.GetLength(1))
                {
                    //* Retrieve the relative source data coordinates
                    Single dx = dataCoords[0, j, i], dy = dataCoords[1, j, i], selected = dataCoords[2, j, i];

                    //* Exclude pixels that are not selected or outside of the source picture
                    if (selected == 0.0f || dx < 0.0 || dx > dataSource.GetLength(2) - 1 || dy < 0.0 || dy > dataSource.GetLength(1) - 1)
                    {
                        //* Skip the pixel
                        return;
                    }

                    //* Compute the integer interpolation indices
                    Int32 cx = (Int32)GMath.Round(dx), cy = (Int32)GMath.Round(dy);

                    //* Initialize the planes loop
                    Int32 p = 0, planes = dataSource.GetLength(0);

                    //* Iterate through the planes
                    while (p < planes)
                    {
                        //* Compute the interpolated color value
                        dataTarget[p, j, i] = dataSource[p, cy, cx];

                        //* Jump to next iteration
                        p += 1;
                    }
                }
            }
        }

        #endregion
    }
}
