using System;
using System.Diagnostics.CodeAnalysis;
using Cudafy;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core.Gpu;

namespace CalneDor.Base.Imaging.Interpolation
{
    //| <include path='docs/members[@name="BilinearInterpolation"]/BilinearInterpolation/*' />
    public sealed class BilinearInterpolation : Interpolation
    {
        #region Constants

        //* Aggressiveness of assembly optimization used for GPU operations
        private const byte InterpolationGpuOptimizationLevel = 52;

        #endregion


        #region Properties

        /// <summary>
        /// A radius of 1 covers the four pixels that the blend reads around each position.
        /// </summary>
        public override Int32 Radius
        {
            get
            {
                //* Get the filter radius
                return 1;
            }
        }

        #endregion


        #region Constructors

        //| <include path='docs/members[@name="BilinearInterpolation"]/ctor/*' />
        public BilinearInterpolation(Int32 planes) : base(planes) { }

        #endregion


        #region Methods

        /// <summary>
        /// Samples the four pixels around (x, y) and blends them by distance. x must lie in
        /// 0..width-1 and y in 0..height-1, because the rounded-up indices are read directly. The
        /// weights add up to 1, so the result stays between the smallest and largest corner value
        /// and the Byte cast cannot overflow. Math.Round rounds halves to even, so 2.5 becomes 2.
        /// </summary>
        public override void GetPixel8(Byte[,,] source, Int32 planes, Int32 boundX, Int32 boundY, Double x, Double y, Byte[] values)
        {
            //* Compute the bounding interpolation indices
            Int32 il = (Int32)System.Math.Floor(x);
            // Example: x = 2.25 gives il = 2 and ir = 3. On a whole number, such as x = 4, both
            // indices are 4.
            Int32 ir = (Int32)System.Math.Ceiling(x);
            Int32 ib = (Int32)System.Math.Floor(y);
            // ib and it are the rows above and below y, found the same way as il and ir.
            Int32 it = (Int32)System.Math.Ceiling(y);

            //* Compute the bilinear ratios
            Double rh = (il == ir ? 0.0 : x - il), rh1 = (il == ir ? 1.0 : ir - x), rv = (ib == it ? 0.0 : y - ib), rv1 = (ib == it ? 1.0 : it - y);

            //* Iterate through the pixel color components
            for (Int32 p = 0 ; p < planes ; p++)
            {
                //* Compute the interpolated color value
                values[p] = (Byte)System.Math.Round(rv1 * (rh1 * source[p, ib, il] + rh * source[p, ib, ir]) +
                                            rv * (rh1 * source[p, it, il] + rh * source[p, it, ir]));
            }
        }

        /// <summary>
        /// Same blend as GetPixel8 for unsigned 16-bit data, with the same range rule for x and y.
        /// </summary>
        public override void GetPixel16(UInt16[,,] source, Int32 planes, Int32 boundX, Int32 boundY, Double x, Double y, UInt16[] values)
        {
            //* Compute the bounding interpolation indices
            Int32 il = (Int32)System.Math.Floor(x);
            // Example: x = 7.5 gives il = 7, ir = 8 and weights of 0.5 each.
            Int32 ir = (Int32)System.Math.Ceiling(x);
            Int32 ib = (Int32)System.Math.Floor(y);
            Int32 it = (Int32)System.Math.Ceiling(y);

            //* Compute the bilinear ratios
            Double rh = (il == ir ? 0.0 : x - il), rh1 = (il == ir ? 1.0 : ir - x), rv = (ib == it ? 0.0 : y - ib), rv1 = (ib == it ? 1.0 : it - y);

            //* Iterate through the pixel color components
            for (Int32 p = 0 ; p < planes ; p++)
            {
                //* Compute the interpolated color value
                values[p] = (UInt16)System.Math.Round(rv1 * (rh1 * source[p, ib, il] + rh * source[p, ib, ir]) + rv * (rh1 * source[p, it, il] + rh * source[p, it, ir]));
            }
        }

        /// <summary>
        /// Same blend for signed 16-bit data. A blend of negative corner values stays negative,
        /// because the weights add up to 1.
        /// </summary>
        public override void GetPixel16(Int16[,,] source, Int32 planes, Int32 boundX, Int32 boundY, Double x, Double y, Int16[] values)
        {
            //* Compute the bounding interpolation indices
            Int32 il = (Int32)System.Math.Floor(x);
            // On a whole number il equals ir, and the weight branch below gives that column the
            // full weight.
            Int32 ir = (Int32)System.Math.Ceiling(x);
            Int32 ib = (Int32)System.Math.Floor(y);
            Int32 it = (Int32)System.Math.Ceiling(y);

            //* Compute the bilinear ratios
            Double rh = (il == ir ? 0.0 : x - il), rh1 = (il == ir ? 1.0 : ir - x), rv = (ib == it ? 0.0 : y - ib), rv1 = (ib == it ? 1.0 : it - y);

            //* Iterate through the pixel color components
            for (Int32 p = 0 ; p < planes ; p++)
            {
                //* Compute the interpolated color value
                values[p] = (Int16)System.Math.Round(rv1 * (rh1 * source[p, ib, il] + rh * source[p, ib, ir]) + rv * (rh1 * source[p, it, il] + rh * source[p, it, ir]));
            }
        }

        /// <summary>
        /// Same blend for Int32 data. The sum is computed in Double before being rounded back.
        /// </summary>
        public override void GetPixel32(Int32[,,] source, Int32 planes, Int32 boundX, Int32 boundY, Double x, Double y, Int32[] values)
        {
            //* Compute the bounding interpolation indices
            Int32 il = (Int32)System.Math.Floor(x);
            // Example: x = 0.75 gives il = 0, ir = 1, rh = 0.75 and rh1 = 0.25.
            Int32 ir = (Int32)System.Math.Ceiling(x);
            Int32 ib = (Int32)System.Math.Floor(y);
            Int32 it = (Int32)System.Math.Ceiling(y);

            //* Compute the bilinear ratios
            Double rh = (il == ir ? 0.0 : x - il), rh1 = (il == ir ? 1.0 : ir - x), rv = (ib == it ? 0.0 : y - ib), rv1 = (ib == it ? 1.0 : it - y);

            //* Iterate through the pixel color components
            for (Int32 p = 0 ; p < planes ; p++)
            {
                //* Compute the interpolated color value
                values[p] = (Int32)System.Math.Round(rv1 * (rh1 * source[p, ib, il] + rh * source[p, ib, ir]) +
                                       rv * (rh1 * source[p, it, il] + rh * source[p, it, ir]));
            }
        }

        /// <summary>
        /// Float data is blended without rounding, so fractional values are kept.
        /// </summary>
        public override void GetPixel32(Single[,,] source, Int32 planes, Int32 boundX, Int32 boundY, Double x, Double y, Single[] values)
        {
            //* Compute the bounding interpolation indices
            Int32 il = (Int32)System.Math.Floor(x);
            // On a whole number il equals ir, so only one column is read.
            Int32 ir = (Int32)System.Math.Ceiling(x);
            Int32 ib = (Int32)System.Math.Floor(y);
            Int32 it = (Int32)System.Math.Ceiling(y);

            //* Compute the bilinear ratios
            Double rh = (il == ir ? 0.0 : x - il), rh1 = (il == ir ? 1.0 : ir - x), rv = (ib == it ? 0.0 : y - ib), rv1 = (ib == it ? 1.0 : it - y);

            //* Iterate through the pixel color components
            for (Int32 p = 0 ; p < planes ; p++)
            {
                //* Compute the interpolated color value
                values[p] = (Single)(rv1 * (rh1 * source[p, ib, il] + rh * source[p, ib, ir]) + rv * (rh1 * source[p, it, il] + rh * source[p, it, ir]));
            }
        }

        /// <summary>
        /// Double data is blended at full precision with no cast.
        /// </summary>
        public override void GetPixel64(Double[,,] source, Int32 planes, Int32 boundX, Int32 boundY, Double x, Double y, Double[] values)
        {
            //* Compute the bounding interpolation indices
            Int32 il = (Int32)System.Math.Floor(x);
            // Example: x = 3.1 gives il = 3, ir = 4, rh ≈ 0.1 and rh1 ≈ 0.9.
            Int32 ir = (Int32)System.Math.Ceiling(x);
            Int32 ib = (Int32)System.Math.Floor(y);
            Int32 it = (Int32)System.Math.Ceiling(y);

            //* Compute the bilinear ratios
            Double rh = (il == ir ? 0.0 : x - il), rh1 = (il == ir ? 1.0 : ir - x), rv = (ib == it ? 0.0 : y - ib), rv1 = (ib == it ? 1.0 : it - y);

            //* Iterate through the pixel color components
            for (Int32 p = 0 ; p < planes ; p++)
            {
                //* Compute the interpolated color value
                values[p] = rv1 * (rh1 * source[p, ib, il] + rh * source[p, ib, ir]) + rv * (rh1 * source[p, it, il] + rh * source[p, it, ir]);
            }
        }

        //| <include path='docs/members[@name="BilinearInterpolation"]/InterpolateImageInternal/*' />
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes")]
        [SuppressMessage("Microsoft.MSInternal", "CA905:InternalNamespaceShouldNotContainPublicMethods")]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "This method can be called externally at runtime.")]
        protected override void InterpolateImageInternal(SpatialPicture sourcePicture, SpatialPicture targetPicture, CoordsPicture coordsPicture, GpuProcessingInfo processingInfo)
        {
            //* Get the GPU launch configuration
            GpuLaunchInfo launch = processingInfo.GetLaunchInfo(targetPicture.Width, targetPicture.Height, BilinearInterpolation.InterpolationGpuOptimizationLevel);

            //* Check the source image bit depth
            switch (sourcePicture.BitDepth)
            {
                //* 8BPP
                case BitDepth.Bpp8:

                    //* Defer the processing of the image to the GPU
                    processingInfo.Device.Gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, BilinearInterpolation.KernelBilinearInterpolationInterpolateImage8, (Byte[,,])sourcePicture.Data, (Byte[,,])targetPicture.Data, (Single[,,])coordsPicture.Data);
                    // The casts require each picture's Data to hold exactly this element type, or
                    // they throw at run time.
                    break;

                //* 16BPP
                case BitDepth.Bpp16:

                    //* Defer the processing of the image to the GPU
                    processingInfo.Device.Gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, BilinearInterpolation.KernelBilinearInterpolationInterpolateImage16, (UInt16[,,])sourcePicture.Data, (UInt16[,,])targetPicture.Data, (Single[,,])coordsPicture.Data);
                    // The source and target must share the same element type, because one kernel
                    // reads and writes both.
                    break;

                //* 32BPP
                case BitDepth.Bpp32:

                    //* Defer the processing of the image to the GPU
                    processingInfo.Device.Gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, BilinearInterpolation.KernelBilinearInterpolationInterpolateImage32, (Single[,,])sourcePicture.Data, (Single[,,])targetPicture.Data, (Single[,,])coordsPicture.Data);
                    // 32-bit pictures are handled as Single arrays here, not Int32.
                    break;

                //* 64BPP
                case BitDepth.Bpp64:

                    //* Check if GPU double precision is supported
                    Checks.CheckGpuDoublePrecision();
                    // This case launches no kernel. It only runs the double-precision check.
                    break;
            }
        }

        //| <include path='docs/members[@name="BilinearInterpolation"]/KernelBilinearInterpolationInterpolateImage8/*' />
        [Cudafy]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static void KernelBilinearInterpolationInterpolateImage8(GThread thread, Byte[,,] dataSource, Byte[,,] dataTarget, Single[,,] dataCoords)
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

                    //* Compute the bounding interpolation indices
                    Int32 il = (Int32)GMath.Floor(dx);
                    // The kernel has already rejected dx above width-1, so rounding dx up stays
                    // inside the source. At dx = width-1 exactly, il equals ir.
                    Int32 ir = (Int32)GMath.Ceiling(dx);
                    // The rows use the same rule as the columns. If ib equals it, rv1 becomes 1 so
                    // that the blend still adds up to the full value.
                    Int32 ib = (Int32)GMath.Floor(dy);
                    // Without the equal-index branch, a whole-number dy would make both vertical
                    // weights 0 and the output 0.
                    Int32 it = (Int32)GMath.Ceiling(dy);

                    //* Compute the bilinear ratios
                    Single rh = (il == ir ? 0.0f : dx - il), rh1 = (il == ir ? 1.0f : ir - dx), rv = (ib == it ? 0.0f : dy - ib), rv1 = (ib == it ? 1.0f : it - dy);

                    //* Initialize the planes loop
                    Int32 p = 0, planes = dataSource.GetLength(0);

                    //* Iterate through the planes
                    while (p < planes)
                    {
                        //* Compute the interpolated color value
                        dataTarget[p, j, i] = (Byte)GMath.Round(rv1 * (rh1 * dataSource[p, ib, il] + rh * dataSource[p, ib, ir]) + rv * (rh1 * dataSource[p, it, il] + rh * dataSource[p, it, ir]));

                        //* Jump to next iteration
                        p += 1;
                    }
                }
            }
        }

        //| <include path='docs/members[@name="BilinearInterpolation"]/KernelBilinearInterpolationInterpolateImage16/*' />
        [Cudafy]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static void KernelBilinearInterpolationInterpolateImage16(GThread thread, UInt16[,,] dataSource, UInt16[,,] dataTarget, Single[,,] dataCoords)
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

                    //* Compute the bounding interpolation indices
                    Int32 il = (Int32)GMath.Floor(dx);
                    // 16-bit kernel. It uses the same index rule as the 8-bit kernel, and pixels
                    // that fail the check are left unwritten in the target.
                    Int32 ir = (Int32)GMath.Ceiling(dx);
                    Int32 ib = (Int32)GMath.Floor(dy);
                    // Example: dy = 5 gives ib = it = 5, rv = 0 and rv1 = 1.
                    Int32 it = (Int32)GMath.Ceiling(dy);

                    //* Compute the bilinear ratios
                    Single rh = (il == ir ? 0.0f : dx - il), rh1 = (il == ir ? 1.0f : ir - dx), rv = (ib == it ? 0.0f : dy - ib), rv1 = (ib == it ? 1.0f : it - dy);

                    //* Initialize the planes loop
                    Int32 p = 0, planes = dataSource.GetLength(0);

                    //* Iterate through the planes
                    while (p < planes)
                    {
                        //* Compute the interpolated color value
                        dataTarget[p, j, i] = (UInt16)GMath.Round(rv1 * (rh1 * dataSource[p, ib, il] + rh * dataSource[p, ib, ir]) + rv * (rh1 * dataSource[p, it, il] + rh * dataSource[p, it, ir]));

                        //* Jump to next iteration
                        p += 1;
                    }
                }
            }
        }

        //| <include path='docs/members[@name="BilinearInterpolation"]/KernelBilinearInterpolationInterpolateImage32/*' />
        [Cudafy]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static void KernelBilinearInterpolationInterpolateImage32(GThread thread, Single[,,] dataSource, Single[,,] dataTarget, Single[,,] dataCoords)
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

                    //* Compute the bounding interpolation indices
                    Int32 il = (Int32)GMath.Floor(dx);
                    // Float kernel. The weights are Single, so the blend runs in single precision.
                    Int32 ir = (Int32)GMath.Ceiling(dx);
                    Int32 ib = (Int32)GMath.Floor(dy);
                    // The blended value is stored without rounding, so fractional values are
                    // kept.
                    Int32 it = (Int32)GMath.Ceiling(dy);

                    //* Compute the bilinear ratios
                    Single rh = (il == ir ? 0.0f : dx - il), rh1 = (il == ir ? 1.0f : ir - dx), rv = (ib == it ? 0.0f : dy - ib), rv1 = (ib == it ? 1.0f : it - dy);

                    //* Initialize the planes loop
                    Int32 p = 0, planes = dataSource.GetLength(0);

                    //* Iterate through the planes
                    while (p < planes)
                    {
                        //* Compute the interpolated color value
                        dataTarget[p, j, i] = rv1 * (rh1 * dataSource[p, ib, il] + rh * dataSource[p, ib, ir]) + rv * (rh1 * dataSource[p, it, il] + rh * dataSource[p, it, ir]);

                        //* Jump to next iteration
                        p += 1;
                    }
                }
            }
        }

        #endregion
    }
}
