using System;
using Cudafy;
using Cudafy.Host;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging.Interpolation;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Gpu;

namespace CalneDor.Base.Imaging.Jobs
{
    /// <summary>
    /// 2D convolution of image with the specified kernel (mask) object.
    /// </summary>
    internal sealed class Spatial2DConvolutionJob : ConvolutionJob
    {
        #region Protected members

        /// <summary>
        /// (Re)Convolves image per CPU using mask method.
        /// </summary>
        /// <param name="pictureInput">
        /// Input spatial picture.
        /// </param>
        /// <param name="kernel">
        /// Spatial-domain convolution kernel object.
        /// </param>
        /// <param name="pictureOutput">
        /// Output spatial picture, after convolving input spatial picture.
        /// </param>
        protected override void ConvolveMaskCpu(
            SpatialPicture pictureInput,
            ConvolutionKernel kernel,
            ref SpatialPicture pictureOutput)
        {
            // CPU-specific declarations.
            int width = pictureInput.Width, height = pictureInput.Height, wm1 = width - 1, hm1 = height - 1;

            long current = 0; // processed data elements of picture
            // One unit of progress is one output sample. Data is laid out as [plane, row, column],
            // so the total is planes times width times height.
            long maximum = pictureInput.Planes * width * height; // complete number of data elements to be processed
            // This gives about 50 status updates per run. For example, 3 planes of 100x100 make
            // 30000 samples, so an update comes every 600. The floor of 1 keeps the modulo below
            // from dividing by zero when the image has fewer than 50 samples or none.
            long mask = System.Math.Max(maximum / 50, 1); // number of elements to be processed before UI status update

            // Reports 0 of maximum before any work, so progress starts from a defined point even
            // if the first check stops the job.
            UpdateStatus(current, maximum); // initial status update

            // Convolution declarations.
            int hRadius = kernel.HRadius, vRadius = kernel.VRadius;
            // The interior window is columns hRadius..width-1-hRadius and rows
            // vRadius..height-1-vRadius. For a 3x3 kernel on a 10-pixel-wide image that is columns
            // 1..8. If a radius reaches half the image size the range is empty, and every pixel
            // goes through the bounds-checked branch.
            int x2mra = hRadius, y2mra = vRadius, wmhRadius = width - 1 - hRadius, hmvRadius = height - 1 - vRadius;

            // Try get 8-bit integer (fixed-point) kernel
            // NOTE: this approach is faster, because integer math is faster.
            int[,] ikernel;
            int rshift;
            if (pictureInput.BitDepth == BitDepth.Bpp8)
            {
                // The integer kernel comes paired with a shift count. After summing, the result is
                // shifted right by rshift, which divides it by 2^rshift. The integer weights are
                // therefore expected to carry that scale. For example, with rshift 8 and weights
                // summing to 256, a flat area of value 100 gives 25600 >> 8 = 100.
                kernel.GetKernelInt32(out ikernel, out rshift);

                var dataInput = (byte[,,])pictureInput.Data;
                var dataOutput = (byte[,,])pictureOutput.Data;

                for (int p = 0; p < pictureInput.Planes; p++)
                {
                    for (int j = 0; j < height; j++)
                    {
                        for (int i = 0; i < width; i++)
                        {
                            // l..r and t..b are the column and row bounds of the neighbourhood
                            // centred on (i, j). ssum is an int here, which is enough for byte
                            // samples times int weights over a modest kernel.
                            int l = i - x2mra, t = j - y2mra, r = i + x2mra, b = j + y2mra, ssum = 0;
                            // The fast path is taken only when the whole neighbourhood lies inside
                            // the image, so it needs no index checks.
                            if (i >= x2mra && i <= wmhRadius && j >= y2mra && j <= hmvRadius)
                            {
                                // Here ki walks image rows and kj walks columns. kij and kik are
                                // the matching kernel row and column, counting from 0. The kernel
                                // therefore has 2*vRadius+1 rows and 2*hRadius+1 columns.
                                for (int ki = t, kij = 0; ki <= b; ki++, kij++)
                                {
                                    for (int kj = l, kik = 0; kj <= r; kj++, kik++)
                                    {
                                        ssum += dataInput[p, ki, kj]*ikernel[kij, kik]; //sample*weight
                                    }
                                }
                            }
                            else
                            {
                                // i < x2mra || i > wmhRadius || j < y2mra || j > hmvRadius
                                for (int kj = t, kij = 0; kj <= b; kj++, kij++)
                                {
                                    // In the border branch the loop names are swapped: kj is the
                                    // image row and ki the column. Rows outside the image are
                                    // skipped whole, so they add nothing, as if padded with zeros.
                                    if (kj >= 0 && kj <= hm1)
                                    {
                                        for (int ki = l, kik = 0; ki <= r; ki++, kik++)
                                        {
                                            // Columns outside the image are skipped too. The
                                            // kernel index still advances, so the weights stay
                                            // aligned with their offsets.
                                            if (ki >= 0 && ki <= wm1)
                                            {
                                                ssum += dataInput[p, kj, ki]*ikernel[kij, kik];
                                            }
                                        }
                                    }
                                }
                            }

                            // The shift removes the fixed-point scale set by GetKernelInt32. The
                            // shifted sum is clamped to the byte range before the cast.
                            dataOutput[p, j, i] = (byte)System.Math.Min(System.Math.Max(ssum >> rshift, 0), 255); //sample*weight normalized (renormalized)

                            // Cancellation is polled only at status points, so a stop takes effect
                            // within at most mask samples. On return, the output samples not yet
                            // reached keep whatever they held before.
                            if (current%mask == 0)
                            {
                                if (CheckStop())
                                    return;
                                UpdateStatus(current, maximum);
                            }
                            // The counter increments after the check, so the first sample of each
                            // run always triggers a check when current is 0.
                            current++;
                        }
                    }
                }
            }
            else if (pictureInput.BitDepth == BitDepth.Bpp16)
            {
                // Try get 16-bit integer (fixed-point) kernel
                kernel.GetKernelInt32(out ikernel, out rshift);

                var dataInput = (ushort[,,])pictureInput.Data;
                var dataOutput = (ushort[,,])pictureOutput.Data;

                for (int p = 0; p < pictureInput.Planes; p++)
                {
                    for (int j = 0; j < height; j++)
                    {
                        for (int i = 0; i < width; i++)
                        {
                            int l = i - x2mra, t = j - y2mra, r = i + x2mra, b = j + y2mra;
                            // A long accumulator is used because a 16-bit sample times an int
                            // weight, summed over the window, can exceed int range.
                            long ssum = 0;
                            if (i >= x2mra && i <= wmhRadius && j >= y2mra && j <= hmvRadius)
                            {
                                for (int ki = t, kij = 0; ki <= b; ki++, kij++)
                                {
                                    for (int kj = l, kik = 0; kj <= r; kj++, kik++)
                                    {
                                        // The cast to long comes before the multiply, so each
                                        // product is formed in 64 bits and cannot overflow int.
                                        ssum += (long)dataInput[p, ki, kj]*ikernel[kij, kik]; //sample*weight
                                    }
                                }
                            }
                            else
                            {
                                // i < x2mra || i > wmhRadius || j < y2mra || j > hmvRadius
                                for (int kj = t, kij = 0; kj <= b; kj++, kij++)
                                {
                                    if (kj >= 0 && kj <= hm1)
                                    {
                                        for (int ki = l, kik = 0; ki <= r; ki++, kik++)
                                        {
                                            if (ki >= 0 && ki <= wm1)
                                            {
                                                ssum += (long)dataInput[p, kj, ki]*ikernel[kij, kik];
                                            }
                                        }
                                    }
                                }
                            }

                            // As in the 8-bit path, the shift removes the fixed-point scale. The
                            // result is clamped to the 16-bit range.
                            dataOutput[p, j, i] = (ushort)System.Math.Min(System.Math.Max(ssum >> rshift, 0L), 65535L); //sample*weight normalized (renormalized)

                            if (current%mask == 0)
                            {
                                if (CheckStop())
                                    return;
                                UpdateStatus(current, maximum);
                            }
                            current++;
                        }
                    }
                }
            }
            else if (pictureInput.BitDepth == BitDepth.Bpp32)
            {
                // Get 32-bit float kernel
                float[,] fkernel = kernel.GetKernelSingle();

                var dataInput = (float[,,])pictureInput.Data;
                var dataOutput = (float[,,])pictureOutput.Data;

                for (int p = 0; p < pictureInput.Planes; p++)
                {
                    for (int j = 0; j < height; j++)
                    {
                        for (int i = 0; i < width; i++)
                        {
                            int l = i - x2mra, t = j - y2mra, r = i + x2mra, b = j + y2mra;
                            // The float sum is stored as is, so values outside any nominal range
                            // pass through.
                            float ssum = 0;
                            if (i >= x2mra && i <= wmhRadius && j >= y2mra && j <= hmvRadius)
                            {
                                for (int ki = t, kij = 0; ki <= b; ki++, kij++)
                                {
                                    for (int kj = l, kik = 0; kj <= r; kj++, kik++)
                                    {
                                        ssum += dataInput[p, ki, kj]*fkernel[kij, kik]; //sample*weight
                                    }
                                }
                            }
                            else
                            {
                                // i < x2mra || i > wmhRadius || j < y2mra || j > hmvRadius
                                for (int kj = t, kij = 0; kj <= b; kj++, kij++)
                                {
                                    if (kj >= 0 && kj <= hm1)
                                    {
                                        for (int ki = l, kik = 0; ki <= r; ki++, kik++)
                                        {
                                            if (ki >= 0 && ki <= wm1)
                                            {
                                                ssum += dataInput[p, kj, ki]*fkernel[kij, kik];
                                            }
                                        }
                                    }
                                }
                            }

                            dataOutput[p, j, i] = ssum; //sample*weight

                            if (current%mask == 0)
                            {
                                if (CheckStop())
                                    return;
                                UpdateStatus(current, maximum);
                            }
                            current++;
                        }
                    }
                }
            }
            else if (pictureInput.BitDepth == BitDepth.Bpp64)
            {
                // Get 64-bit double kernel
                double[,] dkernel = kernel.GetKernelDouble();

                var dataInput = (double[,,])pictureInput.Data;
                var dataOutput = (double[,,])pictureOutput.Data;

                for (int p = 0; p < pictureInput.Planes; p++)
                {
                    for (int j = 0; j < height; j++)
                    {
                        for (int i = 0; i < width; i++)
                        {
                            int l = i - x2mra, t = j - y2mra, r = i + x2mra, b = j + y2mra;
                            double ssum = 0;
                            if (i >= x2mra && i <= wmhRadius && j >= y2mra && j <= hmvRadius)
                            {
                                for (int ki = t, kij = 0; ki <= b; ki++, kij++)
                                {
                                    for (int kj = l, kik = 0; kj <= r; kj++, kik++)
                                    {
                                        ssum += dataInput[p, ki, kj]*dkernel[kij, kik]; //sample*weight
                                    }
                                }
                            }
                            else
                            {
                                // i < x2mra || i > wmhRadius || j < y2mra || j > hmvRadius
                                for (int kj = t, kij = 0; kj <= b; kj++, kij++)
                                {
                                    if (kj >= 0 && kj <= hm1)
                                    {
                                        for (int ki = l, kik = 0; ki <= r; ki++, kik++)
                                        {
                                            if (ki >= 0 && ki <= wm1)
                                            {
                                                ssum += dataInput[p, kj, ki]*dkernel[kij, kik];
                                            }
                                        }
                                    }
                                }
                            }

                            dataOutput[p, j, i] = ssum; //sample*weight

                            if (current%mask == 0)
                            {
                                if (CheckStop())
                                    return;
                                UpdateStatus(current, maximum);
                            }
                            current++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// (Re)Convolves image per CPU using mirror method.
        /// </summary>
        /// <param name="pictureInput">
        /// Input spatial picture.
        /// </param>
        /// <param name="kernel">
        /// Spatial-domain convolution kernel object.
        /// </param>
        /// <param name="pictureOutput">
        /// Output spatial picture, after convolving input spatial picture.
        /// </param>
        protected override void ConvolveMirrorCpu(
            SpatialPicture pictureInput,
            ConvolutionKernel kernel,
            ref SpatialPicture pictureOutput)
        {
            // CPU-specific declarations.
            int width = pictureInput.Width, height = pictureInput.Height, xm = width - 1, ym = height - 1;

            long current = 0; // processed data elements of picture
            long maximum = pictureInput.Planes * width * height; // complete number of data elements to be processed
            long mask = System.Math.Max(maximum / 50, 1); // number of elements to be processed before UI status update

            UpdateStatus(current, maximum); // initial status update

            // Convolution declarations.
            int hRadius = kernel.HRadius, vRadius = kernel.VRadius;
            // Same interior bounds as the mask method. Outside them the window reaches past an
            // edge and indices are mirrored.
            int x2mra = hRadius, y2mra = vRadius, wmhRadius = width - 1 - hRadius, hmvRadius = height - 1 - vRadius;

            // Try get 8-bit integer (fixed-point) kernel
            // NOTE: this approach is faster, because integer math is faster.
            int[,] ikernel;
            int rshift;
            // The bit-depth branches repeat one pattern. A change to the border or progress logic
            // must be made in all four, and in the mask method as well.
            if (pictureInput.BitDepth == BitDepth.Bpp8)
            {
                kernel.GetKernelInt32(out ikernel, out rshift);

                var dataInput = (byte[,,])pictureInput.Data;
                var dataOutput = (byte[,,])pictureOutput.Data;

                for (int p = 0; p < pictureInput.Planes; p++)
                {
                    for (int j = 0; j < height; j++)
                    {
                        for (int i = 0; i < width; i++)
                        {
                            int l = i - hRadius, t = j - vRadius, r = i + hRadius, b = j + vRadius, ssum = 0;

                            // Interior pixels read directly. Only the border branch pays for the
                            // Mirror calls.
                            if (i >= x2mra && i <= wmhRadius && j >= y2mra && j <= hmvRadius)
                            {
                                for (int ki = t, kij = 0; ki <= b; ki++, kij++)
                                {
                                    for (int kj = l, kik = 0; kj <= r; kj++, kik++)
                                    {
                                        ssum += dataInput[p, ki, kj]*ikernel[kij, kik]; //sample*weight
                                    }
                                }
                            }
                            else
                            {
                                // i < x2mra || i > wmhRadius || j < y2mra || j > hmvRadius
                                for (int ki = t, kij = 0; ki <= b; ki++, kij++)
                                {
                                    for (int kj = l, kik = 0; kj <= r; kj++, kik++)
                                    {
                                        // Mirror maps the row against last index ym and the column
                                        // against xm, so every tap reads a real sample instead of
                                        // being skipped. All kernel weights therefore contribute
                                        // at the edges too.
                                        ssum += dataInput[
                                            p,
                                            Interpolation.Interpolation.Mirror(ki, ym),
                                            Interpolation.Interpolation.Mirror(kj, xm)]*ikernel[kij, kik];
                                    }
                                }
                            }

                            // The shift removes the fixed-point scale. The result is clamped to
                            // the byte range.
                            dataOutput[p, j, i] = (byte)System.Math.Min(System.Math.Max(ssum >> rshift, 0), 255); //sample*weight normalized (renormalized)

                            if (current%mask == 0)
                            {
                                if (CheckStop())
                                    return;
                                UpdateStatus(current, maximum);
                            }
                            current++;
                        }
                    }
                }
            }
            else if (pictureInput.BitDepth == BitDepth.Bpp16)
            {
                // Try get 16-bit integer (fixed-point) kernel
                kernel.GetKernelInt32(out ikernel, out rshift);

                var dataInput = (ushort[,,])pictureInput.Data;
                var dataOutput = (ushort[,,])pictureOutput.Data;

                for (int p = 0; p < pictureInput.Planes; p++)
                {
                    for (int j = 0; j < height; j++)
                    {
                        for (int i = 0; i < width; i++)
                        {
                            int l = i - hRadius, t = j - vRadius, r = i + hRadius, b = j + vRadius;
                            // Long accumulator, for the same reason as in the 16-bit mask path.
                            long ssum = 0;
                            if (i >= x2mra && i <= wmhRadius && j >= y2mra && j <= hmvRadius)
                            {
                                for (int ki = t, kij = 0; ki <= b; ki++, kij++)
                                {
                                    for (int kj = l, kik = 0; kj <= r; kj++, kik++)
                                    {
                                        ssum += (long)dataInput[p, ki, kj]*ikernel[kij, kik]; //sample*weight
                                    }
                                }
                            }
                            else
                            {
                                // i < x2mra || i > wmhRadius || j < y2mra || j > hmvRadius
                                for (int ki = t, kij = 0; ki <= b; ki++, kij++)
                                {
                                    for (int kj = l, kik = 0; kj <= r; kj++, kik++)
                                    {
                                        ssum += (long)dataInput[
                                            p,
                                            Interpolation.Interpolation.Mirror(ki, ym),
                                            Interpolation.Interpolation.Mirror(kj, xm)]*ikernel[kij, kik];
                                    }
                                }
                            }

                            // The shift removes the fixed-point scale. The result is clamped to
                            // the 16-bit range.
                            dataOutput[p, j, i] = (ushort)System.Math.Min(System.Math.Max(ssum >> rshift, 0L), 65535L); //sample*weight normalized (renormalized)

                            if (current%mask == 0)
                            {
                                if (CheckStop())
                                    return;
                                UpdateStatus(current, maximum);
                            }
                            current++;
                        }
                    }
                }
            }
            else if (pictureInput.BitDepth == BitDepth.Bpp32)
            {
                // Get 32-bit float kernel
                float[,] fkernel = kernel.GetKernelSingle();

                var dataInput = (float[,,])pictureInput.Data;
                var dataOutput = (float[,,])pictureOutput.Data;

                for (int p = 0; p < pictureInput.Planes; p++)
                {
                    for (int j = 0; j < height; j++)
                    {
                        for (int i = 0; i < width; i++)
                        {
                            int l = i - hRadius, t = j - vRadius, r = i + hRadius, b = j + vRadius;
                            float ssum = 0;
                            if (i >= x2mra && i <= wmhRadius && j >= y2mra && j <= hmvRadius)
                            {
                                for (int ki = t, kij = 0; ki <= b; ki++, kij++)
                                {
                                    for (int kj = l, kik = 0; kj <= r; kj++, kik++)
                                    {
                                        ssum += dataInput[p, ki, kj]*fkernel[kij, kik];
                                    }
                                }
                            }
                            else
                            {
                                // i < x2mra || i > wmhRadius || j < y2mra || j > hmvRadius
                                for (int ki = t, kij = 0; ki <= b; ki++, kij++)
                                {
                                    for (int kj = l, kik = 0; kj <= r; kj++, kik++)
                                    {
                                        ssum += dataInput[
                                            p,
                                            Interpolation.Interpolation.Mirror(ki, ym),
                                            Interpolation.Interpolation.Mirror(kj, xm)]*fkernel[kij, kik];
                                    }
                                }
                            }

                            dataOutput[p, j, i] = ssum; //sample*weight

                            if (current%mask == 0)
                            {
                                if (CheckStop())
                                    return;
                                UpdateStatus(current, maximum);
                            }
                            current++;
                        }
                    }
                }
            }
            else if (pictureInput.BitDepth == BitDepth.Bpp64)
            {
                // Get 64-bit double kernel
                double[,] dkernel = kernel.GetKernelDouble();

                var dataInput = (double[,,])pictureInput.Data;
                var dataOutput = (double[,,])pictureOutput.Data;

                for (int p = 0; p < pictureInput.Planes; p++)
                {
                    for (int j = 0; j < height; j++)
                    {
                        for (int i = 0; i < width; i++)
                        {
                            int l = i - hRadius, t = j - vRadius, r = i + hRadius, b = j + vRadius;
                            double ssum = 0;
                            if (i >= x2mra && i <= wmhRadius && j >= y2mra && j <= hmvRadius)
                            {
                                for (int ki = t, kij = 0; ki <= b; ki++, kij++)
                                {
                                    for (int kj = l, kik = 0; kj <= r; kj++, kik++)
                                    {
                                        ssum += dataInput[p, ki, kj]*dkernel[kij, kik];
                                    }
                                }
                            }
                            else
                            {
                                // i < x2mra || i > wmhRadius || j < y2mra || j > hmvRadius
                                for (int ki = t, kij = 0; ki <= b; ki++, kij++)
                                {
                                    for (int kj = l, kik = 0; kj <= r; kj++, kik++)
                                    {
                                        ssum += dataInput[
                                            p,
                                            Interpolation.Interpolation.Mirror(ki, ym),
                                            Interpolation.Interpolation.Mirror(kj, xm)]*dkernel[kij, kik];
                                    }
                                }
                            }

                            dataOutput[p, j, i] = ssum; //sample*weight

                            if (current%mask == 0)
                            {
                                if (CheckStop())
                                    return;
                                UpdateStatus(current, maximum);
                            }
                            current++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// (Re)Convolves image per GPU using mask method.
        /// </summary>
        /// <param name="pictureInput">
        /// Input spatial picture.
        /// </param>
        /// <param name="pictureOutput">
        /// Output spatial picture, after convolving input spatial picture.
        /// </param>
        /// <param name="kernel">
        /// Spatial-domain convolution kernel object.
        /// </param>
        /// <param name="processingInfo">GPU engine that will be used for GPU processing.</param>
        protected override void ConvolveMaskGpu(
            SpatialPicture pictureInput,
            SpatialPicture pictureOutput,
            ConvolutionKernel kernel,
            GpuProcessingInfo processingInfo)
        {
            //GPGPU and launch info setup:
            GPGPU gpu = processingInfo.Device.Gpu;
            // Launch geometry is derived from the image width and height only. Each thread handles
            // one pixel and loops over all planes itself.
            GpuLaunchInfo gpuLaunchInfo = processingInfo.GetLaunchInfo(pictureInput.Width, pictureInput.Height);

            // The weights go to constant memory row by row, as the kernels read them.
            gpu.CopyToConstantMemory(kernel.GetKernelSingle().Flatten(), GpuUtils.ConstantArray);
            // Common kernel info
            var d_kernelInfo = gpu.CopyToDevice(new[] {kernel.HRadius, kernel.VRadius});

            // The data array is cast to the element type the chosen device kernel expects. The
            // cast must match pictureInput.BitDepth, or it throws.
            switch (pictureInput.BitDepth)
            {
                case BitDepth.Bpp8:
                    gpu.Launch(
                        gpuLaunchInfo.BlocksPerGrid,
                        gpuLaunchInfo.ThreadsPerBlock,
                        KernelSpatial2DConvolutionMask8,
                        (byte[,,])pictureInput.Data,
                        d_kernelInfo,
                        (byte[,,])pictureOutput.Data);
                    break;
                case BitDepth.Bpp16:
                    gpu.Launch(
                        gpuLaunchInfo.BlocksPerGrid,
                        gpuLaunchInfo.ThreadsPerBlock,
                        KernelSpatial2DConvolutionMask16,
                        (ushort[,,])pictureInput.Data,
                        d_kernelInfo,
                        (ushort[,,])pictureOutput.Data);
                    break;
                case BitDepth.Bpp32:
                    gpu.Launch(
                        gpuLaunchInfo.BlocksPerGrid,
                        gpuLaunchInfo.ThreadsPerBlock,
                        KernelSpatial2DConvolutionMask32,
                        (float[,,])pictureInput.Data,
                        d_kernelInfo,
                        (float[,,])pictureOutput.Data);
                    break;
                // For 64-bit data only the double-precision capability check runs in this switch.
                case BitDepth.Bpp64:
                    // Check whether the GPU supports double precision
                    Checks.CheckGpuDoublePrecision();
                    break;
            }

            // The radius buffer is shared by whichever kernel ran and is released after the
            // switch.
            gpu.Free(d_kernelInfo);
        }

        /// <summary>
        /// (Re)Convolves image per GPU using mirror method.
        /// </summary>
        /// <param name="pictureInput">
        /// Input spatial picture.
        /// </param>
        /// <param name="pictureOutput">
        /// Output spatial picture, after convolving input spatial picture.
        /// </param>
        /// <param name="kernel">
        /// Spatial-domain convolution kernel object.
        /// </param>
        /// <param name="processingInfo">GPU engine that will be used for GPU processing.</param>
        protected override void ConvolveMirrorGpu(
            SpatialPicture pictureInput,
            SpatialPicture pictureOutput,
            ConvolutionKernel kernel,
            GpuProcessingInfo processingInfo)
        {
            //GPGPU and launch info setup:
            GPGPU gpu = processingInfo.Device.Gpu;
            // Same per-pixel launch geometry as the mask method.
            GpuLaunchInfo gpuLaunchInfo = processingInfo.GetLaunchInfo(pictureInput.Width, pictureInput.Height);

            // The weights go to constant memory row by row, as the kernels read them.
            gpu.CopyToConstantMemory(kernel.GetKernelSingle().Flatten(), GpuUtils.ConstantArray);
            // Common kernel info
            var d_kernelInfo = gpu.CopyToDevice(new[] {kernel.HRadius, kernel.VRadius});

            switch (pictureInput.BitDepth)
            {
                case BitDepth.Bpp8:
                    gpu.Launch(
                        gpuLaunchInfo.BlocksPerGrid,
                        gpuLaunchInfo.ThreadsPerBlock,
                        KernelSpatial2DConvolutionMirror8,
                        (byte[,,])pictureInput.Data,
                        d_kernelInfo,
                        (byte[,,])pictureOutput.Data);
                    break;
                case BitDepth.Bpp16:
                    gpu.Launch(
                        gpuLaunchInfo.BlocksPerGrid,
                        gpuLaunchInfo.ThreadsPerBlock,
                        KernelSpatial2DConvolutionMirror16,
                        (ushort[,,])pictureInput.Data,
                        d_kernelInfo,
                        (ushort[,,])pictureOutput.Data);
                    break;
                case BitDepth.Bpp32:
                    gpu.Launch(
                        gpuLaunchInfo.BlocksPerGrid,
                        gpuLaunchInfo.ThreadsPerBlock,
                        KernelSpatial2DConvolutionMirror32,
                        (float[,,])pictureInput.Data,
                        d_kernelInfo,
                        (float[,,])pictureOutput.Data);
                    break;
                case BitDepth.Bpp64:
                    // Check whether the GPU supports double precision
                    Checks.CheckGpuDoublePrecision();
                    break;
            }

            // Releases the shared radius buffer after the switch.
            gpu.Free(d_kernelInfo);
        }

        #endregion Protected members

        #region Kernels

        /// <summary>
        /// 2D spatial convolution mask kernel for GPU (8-bit integer)
        /// </summary>
        /// <param name="thread">Device thread passed by CUDAFY framework.</param>
        /// <param name="dataInput">Input data.</param>
        /// <param name="kernelInfo">
        /// Kerel info:
        /// [0] - hRadius;
        /// [1] - vRadius.
        /// </param>
        /// <param name="dataOutput">
        /// Output data.
        /// </param>
        [Cudafy]
        public static void KernelSpatial2DConvolutionMask8(
            GThread thread,
            byte[,,] dataInput,
            int[] kernelInfo,
            byte[,,] dataOutput)
        {
            // Elements [DEVICE]:
            int x = thread.threadIdx.x + thread.blockDim.x*thread.blockIdx.x;
            // Global pixel coordinates: x is the column and y the row.
            int y = thread.threadIdx.y + thread.blockDim.y*thread.blockIdx.y;

            // Data sizes [DEVICE]:
            int planes = dataInput.GetLength(0);
            // Dimension 2 is columns and dimension 1 is rows, matching the [plane, row, column]
            // layout used on the CPU.
            int width = dataInput.GetLength(2);
            int height = dataInput.GetLength(1);

            // Threads whose coordinates fall past the image return at once. Nothing is written for
            // them, so no index goes out of range.
            if (x >= width || y >= height) return;

            // Convolution variables
            int hRadius = kernelInfo[0], vRadius = kernelInfo[1];

            // (Re)Convolve:
            for (int p = 0; p < planes; p++)
            {
                // The sum is reset for each plane, so planes do not mix.
                float ssum = 0; // convolution sum
                for (int j = -vRadius; j <= vRadius; j++)
                {
                    int y_j = y + j; // kernel y index

                    // Rows outside the image are skipped, which is the zero-outside border
                    // treatment.
                    if (y_j >= 0 && y_j < height)
                    {
                        for (int i = -hRadius; i <= hRadius; i++)
                        {
                            int x_i = x + i; // kernel x index

                            if (x_i >= 0 && x_i < width)
                            {
                                ssum += dataInput[p, y_j, x_i]*GpuUtils.ConstantArray[(j + vRadius)*((hRadius << 1) + 1) + i + hRadius];
                            }
                        }
                    }
                }

                // The rounding happens before the narrowing cast, so the value is rounded to the
                // nearest integer rather than truncated.
                dataOutput[p, y, x] = (byte)GMath.Round(ssum); //sample*weight normalized (renormalized)
            }
        }

        /// <summary>
        /// 2D spatial convolution mask kernel for GPU (16-bit integer)
        /// </summary>
        /// <param name="thread">Device thread passed by CUDAFY framework.</param>
        /// <param name="dataInput">Input data.</param>
        /// <param name="kernelInfo">
        /// Kerel info:
        /// [0] - hRadius;
        /// [1] - vRadius.
        /// </param>
        /// <param name="dataOutput">
        /// Output data.
        /// </param>
        [Cudafy]
        public static void KernelSpatial2DConvolutionMask16(
            GThread thread,
            ushort[,,] dataInput,
            int[] kernelInfo,
            ushort[,,] dataOutput)
        {
            // Elements [DEVICE]:
            int x = thread.threadIdx.x + thread.blockDim.x*thread.blockIdx.x;
            // Same indexing, guard and plane loop as the 8-bit mask kernel.
            int y = thread.threadIdx.y + thread.blockDim.y*thread.blockIdx.y;

            // Data sizes [DEVICE]:
            int planes = dataInput.GetLength(0);
            int width = dataInput.GetLength(2);
            int height = dataInput.GetLength(1);

            if (x >= width || y >= height) return;

            // Convolution variables
            int hRadius = kernelInfo[0], vRadius = kernelInfo[1];

            // (Re)Convolve:
            for (int p = 0; p < planes; p++)
            {
                float ssum = 0; // convolution sum
                for (int j = -vRadius; j <= vRadius; j++)
                {
                    int y_j = y + j; // kernel y index

                    if (y_j >= 0 && y_j < height)
                    {
                        for (int i = -hRadius; i <= hRadius; i++)
                        {
                            int x_i = x + i; // kernel x index

                            if (x_i >= 0 && x_i < width)
                            {
                                ssum += dataInput[p, y_j, x_i]*GpuUtils.ConstantArray[(j + vRadius)*((hRadius << 1) + 1) + i + hRadius];
                            }
                        }
                    }
                }

                // The rounding happens before the narrowing cast to 16 bits.
                dataOutput[p, y, x] = (ushort)GMath.Round(ssum); //sample*weight normalized (renormalized)
            }
        }

        /// <summary>
        /// 2D spatial convolution mask kernel for GPU (32-bit floating-point)
        /// </summary>
        /// <param name="thread">Device thread passed by CUDAFY framework.</param>
        /// <param name="dataInput">Input data.</param>
        /// <param name="kernelInfo">
        /// Kerel info:
        /// [0] - hRadius;
        /// [1] - vRadius.
        /// </param>
        /// <param name="dataOutput">
        /// Output data.
        /// </param>
        [Cudafy]
        public static void KernelSpatial2DConvolutionMask32(
            GThread thread,
            float[,,] dataInput,
            int[] kernelInfo,
            float[,,] dataOutput)
        {
            // Elements [DEVICE]:
            int x = thread.threadIdx.x + thread.blockDim.x*thread.blockIdx.x;
            int y = thread.threadIdx.y + thread.blockDim.y*thread.blockIdx.y;

            // Data sizes [DEVICE]:
            int planes = dataInput.GetLength(0);
            int width = dataInput.GetLength(2);
            int height = dataInput.GetLength(1);

            if (x >= width || y >= height) return;

            // Convolution variables
            int hRadius = kernelInfo[0], vRadius = kernelInfo[1];

            // (Re)Convolve:
            for (int p = 0; p < planes; p++)
            {
                float ssum = 0; // convolution sum
                for (int j = -vRadius; j <= vRadius; j++)
                {
                    int y_j = y + j; // kernel y index

                    if (y_j >= 0 && y_j < height)
                    {
                        for (int i = -hRadius; i <= hRadius; i++)
                        {
                            int x_i = x + i; // kernel x index

                            if (x_i >= 0 && x_i < width)
                            {
                                ssum += dataInput[p, y_j, x_i]*GpuUtils.ConstantArray[(j + vRadius)*((hRadius << 1) + 1) + i + hRadius];
                            }
                        }
                    }
                }

                // Float output is stored without rounding.
                dataOutput[p, y, x] = ssum; //sample*weight normalized (renormalized)
            }
        }

        /// <summary>
        /// 2D spatial convolution mirror kernel for GPU (8-bit integer)
        /// </summary>
        /// <param name="thread">Device thread passed by CUDAFY framework.</param>
        /// <param name="dataInput">Input data.</param>
        /// <param name="kernelInfo">
        /// Kernel info:
        /// [0] - hRadius;
        /// [1] - vRadius.
        /// </param>
        /// <param name="dataOutput">
        /// Output data.
        /// </param>
        [Cudafy]
        public static void KernelSpatial2DConvolutionMirror8(
            GThread thread,
            byte[,,] dataInput,
            int[] kernelInfo,
            byte[,,] dataOutput)
        {
            // Elements [DEVICE]:
            int x = thread.threadIdx.x + thread.blockDim.x*thread.blockIdx.x;
            int y = thread.threadIdx.y + thread.blockDim.y*thread.blockIdx.y;

            // Data sizes [DEVICE]:
            int planes = dataInput.GetLength(0);
            int width = dataInput.GetLength(2);
            int height = dataInput.GetLength(1);

            // Threads outside the image exit before any mirroring math.
            if (x >= width || y >= height) return;

            // Array mirroring variables:
            int wm21 = (width << 1) - 1, hm21 = (height << 1) - 1;

            // Convolution variables
            int hRadius = kernelInfo[0], vRadius = kernelInfo[1];

            for (int p = 0; p < planes; p++)
            {
                float ssum = 0; // convolution sum
                for (int j = -vRadius; j <= vRadius; j++)
                {
                    // Y mirror index:
                    int y_j = y + j;
                    // A negative index is reflected about row 0: -1 becomes 1 and -2 becomes 2.
                    // The result lies inside the image only while the overshoot is below height.
                    if (y_j < 0)
                    {
                        y_j = -y_j;
                    }
                    else if (y_j >= height)
                    {
                        // Past the bottom, the index is reflected onto 2*height-1 minus the index.
                        // With height 10, row 10 maps to 9 and row 11 maps to 8. The result stays
                        // in range only for an overshoot of at most height.
                        y_j = hm21 - y_j;
                    }

                    for (int i = -hRadius; i <= hRadius; i++)
                    {
                        // X mirror index:
                        int x_i = x + i;
                        // A column index is reflected the same way: -1 becomes 1.
                        if (x_i < 0)
                        {
                            x_i = -x_i;
                        }
                        else if (x_i >= width)
                        {
                            // With width 10, column 10 maps to 9 and column 11 maps to 8.
                            x_i = wm21 - x_i;
                        }

                        ssum += dataInput[p, y_j, x_i]*GpuUtils.ConstantArray[(j + vRadius)*((hRadius << 1) + 1) + i + hRadius];
                    }
                }

                // The rounding happens before the narrowing cast to byte.
                dataOutput[p, y, x] = (byte)GMath.Round(ssum); ////sample*weight normalized (renormalized)
            }
        }

        /// <summary>
        /// 2D spatial convolution mirror kernel for GPU (16-bit integer)
        /// </summary>
        /// <param name="thread">Device thread passed by CUDAFY framework.</param>
        /// <param name="dataInput">Input data.</param>
        /// <param name="kernelInfo">
        /// Kernel info:
        /// [0] - hRadius;
        /// [1] - vRadius.
        /// </param>
        /// <param name="dataOutput">
        /// Output data.
        /// </param>
        [Cudafy]
        public static void KernelSpatial2DConvolutionMirror16(
            GThread thread,
            ushort[,,] dataInput,
            int[] kernelInfo,
            ushort[,,] dataOutput)
        {
            // Elements [DEVICE]:
            int x = thread.threadIdx.x + thread.blockDim.x*thread.blockIdx.x;
            int y = thread.threadIdx.y + thread.blockDim.y*thread.blockIdx.y;

            // Data sizes [DEVICE]:
            int planes = dataInput.GetLength(0);
            int width = dataInput.GetLength(2);
            int height = dataInput.GetLength(1);

            // Same guard as the 8-bit mirror kernel. Threads past the image return before any
            // indexing.
            if (x >= width || y >= height) return;

            // Array mirroring variables:
            int wm21 = (width << 1) - 1, hm21 = (height << 1) - 1;

            // Convolution variables
            int hRadius = kernelInfo[0], vRadius = kernelInfo[1];

            for (int p = 0; p < planes; p++)
            {
                float ssum = 0; // convolution sum
                for (int j = -vRadius; j <= vRadius; j++)
                {
                    // Y mirror index:
                    int y_j = y + j;
                    if (y_j < 0)
                    {
                        y_j = -y_j;
                    }
                    else if (y_j >= height)
                    {
                        // Same reflection as the 8-bit mirror kernel: with height 10, row 10 maps
                        // to 9.
                        y_j = hm21 - y_j;
                    }

                    for (int i = -hRadius; i <= hRadius; i++)
                    {
                        // X mirror index:
                        int x_i = x + i;
                        if (x_i < 0)
                        {
                            x_i = -x_i;
                        }
                        else if (x_i >= width)
                        {
                            x_i = wm21 - x_i;
                        }

                        ssum += dataInput[p, y_j, x_i]*GpuUtils.ConstantArray[(j + vRadius)*((hRadius << 1) + 1) + i + hRadius];
                    }
                }

                // The rounding happens before the narrowing cast to 16 bits.
                dataOutput[p, y, x] = (ushort)GMath.Round(ssum); ////sample*weight normalized (renormalized)
            }
        }

        /// <summary>
        /// 2D spatial convolution mirror kernel for GPU (32-bit floating-point)
        /// </summary>
        /// <param name="thread">Device thread passed by CUDAFY framework.</param>
        /// <param name="dataInput">Input data.</param>
        /// <param name="kernelInfo">
        /// Kernel info:
        /// [0] - hRadius;
        /// [1] - vRadius.
        /// </param>
        /// <param name="dataOutput">
        /// Output data.
        /// </param>
        [Cudafy]
        public static void KernelSpatial2DConvolutionMirror32(
            GThread thread,
            float[,,] dataInput,
            int[] kernelInfo,
            float[,,] dataOutput)
        {
            // Elements [DEVICE]:
            int x = thread.threadIdx.x + thread.blockDim.x*thread.blockIdx.x;
            int y = thread.threadIdx.y + thread.blockDim.y*thread.blockIdx.y;

            // Data sizes [DEVICE]:
            int planes = dataInput.GetLength(0);
            int width = dataInput.GetLength(2);
            int height = dataInput.GetLength(1);

            if (x >= width || y >= height) return;

            // Array mirroring variables:
            int wm21 = (width << 1) - 1, hm21 = (height << 1) - 1;

            // Convolution variables
            int hRadius = kernelInfo[0], vRadius = kernelInfo[1];

            for (int p = 0; p < planes; p++)
            {
                float ssum = 0; // convolution sum
                for (int j = -vRadius; j <= vRadius; j++)
                {
                    // Y mirror index:
                    int y_j = y + j;
                    if (y_j < 0)
                    {
                        y_j = -y_j;
                    }
                    else if (y_j >= height)
                    {
                        // With height 10, row 11 maps to 8.
                        y_j = hm21 - y_j;
                    }

                    for (int i = -hRadius; i <= hRadius; i++)
                    {
                        // X mirror index:
                        int x_i = x + i;
                        if (x_i < 0)
                        {
                            x_i = -x_i;
                        }
                        else if (x_i >= width)
                        {
                            x_i = wm21 - x_i;
                        }

                        ssum += dataInput[p, y_j, x_i]*GpuUtils.ConstantArray[(j + vRadius)*((hRadius << 1) + 1) + i + hRadius];
                    }
                }

                // Float output is stored without rounding.
                dataOutput[p, y, x] = ssum; ////sample*weight normalized (renormalized)
            }
        }

        #endregion
    }
}
