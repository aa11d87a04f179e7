/*
 * Computes gradient pictures from spatial pictures and maps them back to spatial pictures, either
 * on the CPU or through Cudafy GPU kernels. ConvertFromSpatial writes, per requested format, a
 * four-neighbour divergence, a gradient magnitude, or an x/y difference pair for each source
 * plane. ToSpatialPicture and ToRepresentativePicture scale those values back into a colour range.
 * Each path reads processing info first: it either launches kernels inside GpuProvider.Launch,
 * moving data to the GPU and back when needed, or runs matching loops over [plane, y, x] arrays.
 * All pixel storage lives in one PictureData, to which most members delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cudafy;
using Cudafy.Host;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Math;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Gradient-domain picture whose samples use a wider type than the spatial source: 8-bit
    /// sources give short, 16-bit give int, 32-bit give float and 64-bit give double. The extra
    /// sign and headroom hold negative differences and Laplacian sums. In Vector format the data
    /// array has two planes per logical plane: x differences in even planes and y differences in
    /// odd planes.
    /// </summary>
    public class GradientPicture : Picture, ICacheablePicture
    {
        #region Kernels

        #region Scalar divergence

        /// <summary>
        /// GPU divergence for 8-bit input. Each thread handles one (x, y) pixel across all planes
        /// and writes a short, because the Laplacian of bytes can be negative and can exceed 255 in
        /// magnitude.
        /// </summary>
        [Cudafy]
        public static void KernelGradientPictureComputeDivergence8(GThread thread, byte[, ,] dataSource, short[, ,] dataTarget)
        {
            // The global column and row come from the block and thread indices. The grid is sized
            // in whole blocks, so it can extend past the picture.
            var x = thread.threadIdx.x + (thread.blockDim.x * thread.blockIdx.x);
            var y = thread.threadIdx.y + (thread.blockDim.y * thread.blockIdx.y);
            // Threads that fall outside the target width or height stop here, because the last
            // block may overhang the picture. The array layout is [plane, y, x], so dimension 2 is
            // the width and dimension 1 is the height.
            if ((x > dataTarget.GetLength(2) - 1) || (y > dataTarget.GetLength(1) - 1))
            {
                return;
            }

            // At a border the missing neighbour is replaced by the pixel itself. For x = 0, x1 is
            // 0, so the left term equals the centre and cancels one of the four centre copies. A
            // left-edge pixel therefore gets three neighbours minus 3×centre, and a corner gets
            // two minus 2×centre. These are the same formulas the CPU loops in ConvertFromSpatial
            // use.
            int x1, x3;
            if (x == 0)
            {
                x1 = 0;
                x3 = 1;
            }
            else if (x == dataTarget.GetLength(2) - 1)
            {
                x1 = dataTarget.GetLength(2) - 1 - 1;
                x3 = dataTarget.GetLength(2) - 1;
            }
            else
            {
                x1 = x - 1;
                x3 = x + 1;
            }

            // Rows are handled the same way as columns. At y = 0 the upper neighbour is the pixel
            // itself, and at the last row the lower one is. This keeps every read inside the
            // array, but it requires a height of at least two, because row 1 (or the
            // second-to-last row) is read.
            int y0, y3;
            if (y == 0)
            {
                y0 = 0;
                y3 = 1;
            }
            else if (y == dataTarget.GetLength(1) - 1)
            {
                y0 = dataTarget.GetLength(1) - 1 - 1;
                y3 = dataTarget.GetLength(1) - 1;
            }
            else
            {
                y0 = y - 1;
                y3 = y + 1;
            }

            // Shifting left by 2 multiplies the centre by 4. Example: centre 10 with neighbours
            // 12, 8, 11 and 9 gives 40 − 40 = 0. Byte inputs keep the result within ±1020, which
            // fits in a short.
            for (var p = 0; p < dataTarget.GetLength(0); p++)
            {
                dataTarget[p, y, x] = (short)(dataSource[p, y0, x] + dataSource[p, y, x1] +
                                              dataSource[p, y, x3] + dataSource[p, y3, x] -
                                              (dataSource[p, y, x] << 2));
            }
        }

        /// <summary>
        /// 16-bit version of the divergence kernel. It reads ushort samples and writes int, since
        /// four 65535 neighbours minus four times a zero centre already reach 262140. The border
        /// substitution is the same as in the 8-bit kernel.
        /// </summary>
        [Cudafy]
        public static void KernelGradientPictureComputeDivergence16(GThread thread, ushort[, ,] dataSource, int[, ,] dataTarget)
        {
            var x = thread.threadIdx.x + (thread.blockDim.x * thread.blockIdx.x);
            var y = thread.threadIdx.y + (thread.blockDim.y * thread.blockIdx.y);
            if ((x > dataTarget.GetLength(2) - 1) || (y > dataTarget.GetLength(1) - 1))
            {
                return;
            }

            int x1, x3;
            if (x == 0)
            {
                x1 = 0;
                x3 = 1;
            }
            else if (x == dataTarget.GetLength(2) - 1)
            {
                x1 = dataTarget.GetLength(2) - 1 - 1;
                x3 = dataTarget.GetLength(2) - 1;
            }
            else
            {
                x1 = x - 1;
                x3 = x + 1;
            }

            int y0, y3;
            if (y == 0)
            {
                y0 = 0;
                y3 = 1;
            }
            else if (y == dataTarget.GetLength(1) - 1)
            {
                y0 = dataTarget.GetLength(1) - 1 - 1;
                y3 = dataTarget.GetLength(1) - 1;
            }
            else
            {
                y0 = y - 1;
                y3 = y + 1;
            }

            // With ushort inputs the result ranges from −262140 to 262140, which fits in the int
            // target without a cast.
            for (var p = 0; p < dataTarget.GetLength(0); p++)
            {
                dataTarget[p, y, x] = dataSource[p, y0, x] + dataSource[p, y, x1] +
                                      dataSource[p, y, x3] + dataSource[p, y3, x] -
                                      (dataSource[p, y, x] << 2);
            }
        }

        /// <summary>
        /// Float version of the divergence kernel. It writes float with the same neighbour
        /// substitution at the borders. The centre is multiplied by 4f because shifting is not
        /// defined for floats.
        /// </summary>
        [Cudafy]
        public static void KernelGradientPictureComputeDivergence32(GThread thread, float[, ,] dataSource, float[, ,] dataTarget)
        {
            var x = thread.threadIdx.x + (thread.blockDim.x * thread.blockIdx.x);
            var y = thread.threadIdx.y + (thread.blockDim.y * thread.blockIdx.y);
            if ((x > dataTarget.GetLength(2) - 1) || (y > dataTarget.GetLength(1) - 1))
            {
                return;
            }

            int x1, x3;
            if (x == 0)
            {
                x1 = 0;
                x3 = 1;
            }
            else if (x == dataTarget.GetLength(2) - 1)
            {
                x1 = dataTarget.GetLength(2) - 1 - 1;
                x3 = dataTarget.GetLength(2) - 1;
            }
            else
            {
                x1 = x - 1;
                x3 = x + 1;
            }

            int y0, y3;
            if (y == 0)
            {
                y0 = 0;
                y3 = 1;
            }
            else if (y == dataTarget.GetLength(1) - 1)
            {
                y0 = dataTarget.GetLength(1) - 1 - 1;
                y3 = dataTarget.GetLength(1) - 1;
            }
            else
            {
                y0 = y - 1;
                y3 = y + 1;
            }

            for (var p = 0; p < dataTarget.GetLength(0); p++)
            {
                dataTarget[p, y, x] = dataSource[p, y0, x] + dataSource[p, y, x1] +
                                      dataSource[p, y, x3] + dataSource[p, y3, x] -
                                      dataSource[p, y, x] * 4f;
            }
        }

        #endregion

        #region Computing magnitude

        /// <summary>
        /// GPU gradient magnitude for 8-bit input. For each pixel and plane it forms an x and a y
        /// difference and writes sqrt((dx² + dy²) / 2), rounded, as a short.
        /// </summary>
        [Cudafy]
        public static void KernelGradientPictureComputeMagnitude8(GThread thread, byte[, ,] dataSource,
            short[, ,] dataTarget)
        {
            var x = thread.threadIdx.x + (thread.blockDim.x * thread.blockIdx.x);
            var y = thread.threadIdx.y + (thread.blockDim.y * thread.blockIdx.y);
            if ((x > dataTarget.GetLength(2) - 1) || (y > dataTarget.GetLength(1) - 1))
            {
                return;
            }

            for (var p = 0; p < dataTarget.GetLength(0); p++)
            {
                float x2;
                // Interior pixels use the central difference (right − left, not halved). The first
                // and last columns fall back to a one-sided difference between the edge pixel and
                // its only neighbour. These match the CPU Magnitude loops.
                if (x == 0)
                {
                    x2 = dataSource[p, y, 1] - dataSource[p, y, 0];
                }
                else if (x == dataTarget.GetLength(2) - 1)
                {
                    x2 = dataSource[p, y, dataTarget.GetLength(2) - 1] -
                         dataSource[p, y, dataTarget.GetLength(2) - 1 - 1];
                }
                else
                {
                    x2 = dataSource[p, y, x + 1] - dataSource[p, y, x - 1];
                }

                float y2;
                if (y == 0)
                {
                    y2 = dataSource[p, 1, x] - dataSource[p, 0, x];
                }
                else if (y == dataTarget.GetLength(1) - 1)
                {
                    y2 = dataSource[p, dataTarget.GetLength(1) - 1, x] -
                         dataSource[p, dataTarget.GetLength(1) - 1 - 1, x];
                }
                else
                {
                    y2 = dataSource[p, y + 1, x] - dataSource[p, y - 1, x];
                }

                // Dividing by 2 inside the root equals multiplying by 1/√2 as the CPU path does.
                // It keeps the largest 8-bit result at 255: dx = dy = 255 gives sqrt(130050/2) =
                // 255. Example: dx = 20, dy = 0 gives sqrt(200) ≈ 14.14, which is stored as 14.
                dataTarget[p, y, x] = (short)(GMath.Round(GMath.Sqrt((x2 * x2 + y2 * y2) / 2f)));
            }
        }

        /// <summary>
        /// 16-bit version of the magnitude kernel. It reads ushort and writes a rounded int, with
        /// the same central and one-sided differences.
        /// </summary>
        [Cudafy]
        public static void KernelGradientPictureComputeMagnitude16(GThread thread, ushort[, ,] dataSource,
            int[, ,] dataTarget)
        {
            var x = thread.threadIdx.x + (thread.blockDim.x * thread.blockIdx.x);
            var y = thread.threadIdx.y + (thread.blockDim.y * thread.blockIdx.y);
            if ((x > dataTarget.GetLength(2) - 1) || (y > dataTarget.GetLength(1) - 1))
            {
                return;
            }

            for (var p = 0; p < dataTarget.GetLength(0); p++)
            {
                float x2;
                if (x == 0)
                {
                    x2 = dataSource[p, y, 1] - dataSource[p, y, 0];
                }
                else if (x == dataTarget.GetLength(2) - 1)
                {
                    x2 = dataSource[p, y, dataTarget.GetLength(2) - 1] -
                         dataSource[p, y, dataTarget.GetLength(2) - 1 - 1];
                }
                else
                {
                    x2 = dataSource[p, y, x + 1] - dataSource[p, y, x - 1];
                }

                float y2;
                if (y == 0)
                {
                    y2 = dataSource[p, 1, x] - dataSource[p, 0, x];
                }
                else if (y == dataTarget.GetLength(1) - 1)
                {
                    y2 = dataSource[p, dataTarget.GetLength(1) - 1, x] -
                         dataSource[p, dataTarget.GetLength(1) - 1 - 1, x];
                }
                else
                {
                    y2 = dataSource[p, y + 1, x] - dataSource[p, y - 1, x];
                }

                // The 1/√2 scaling keeps the maximum at 65535 when both differences are 65535.
                dataTarget[p, y, x] = (int)(GMath.Round(GMath.Sqrt((x2 * x2 + y2 * y2) / 2f)));
            }
        }

        /// <summary>
        /// Float version of the magnitude kernel. It stores the exact root without rounding.
        /// </summary>
        [Cudafy]
        public static void KernelGradientPictureComputeMagnitude32(GThread thread, float[, ,] dataSource,
            float[, ,] dataTarget)
        {
            var x = thread.threadIdx.x + (thread.blockDim.x * thread.blockIdx.x);
            var y = thread.threadIdx.y + (thread.blockDim.y * thread.blockIdx.y);
            if ((x > dataTarget.GetLength(2) - 1) || (y > dataTarget.GetLength(1) - 1))
            {
                return;
            }

            for (var p = 0; p < dataTarget.GetLength(0); p++)
            {
                float x2;
                if (x == 0)
                {
                    x2 = dataSource[p, y, 1] - dataSource[p, y, 0];
                }
                else if (x == dataTarget.GetLength(2) - 1)
                {
                    x2 = dataSource[p, y, dataTarget.GetLength(2) - 1] -
                         dataSource[p, y, dataTarget.GetLength(2) - 1 - 1];
                }
                else
                {
                    x2 = dataSource[p, y, x + 1] - dataSource[p, y, x - 1];
                }

                float y2;
                if (y == 0)
                {
                    y2 = dataSource[p, 1, x] - dataSource[p, 0, x];
                }
                else if (y == dataTarget.GetLength(1) - 1)
                {
                    y2 = dataSource[p, dataTarget.GetLength(1) - 1, x] -
                         dataSource[p, dataTarget.GetLength(1) - 1 - 1, x];
                }
                else
                {
                    y2 = dataSource[p, y + 1, x] - dataSource[p, y - 1, x];
                }

                dataTarget[p, y, x] = (GMath.Sqrt((x2 * x2 + y2 * y2) / 2f));
            }
        }

        #endregion

        #region Computing vector

        /// <summary>
        /// GPU Vector format for 8-bit input. For every source plane it writes the x difference
        /// into one target plane and the y difference into the next, so the target has twice as
        /// many planes as the source.
        /// </summary>
        [Cudafy]
        public static void KernelGradientPictureComputeVector8(GThread thread, byte[, ,] dataSource, short[, ,] dataTarget)
        {
            var x = thread.threadIdx.x + (thread.blockDim.x * thread.blockIdx.x);
            var y = thread.threadIdx.y + (thread.blockDim.y * thread.blockIdx.y);
            if ((x > dataTarget.GetLength(2) - 1) || (y > dataTarget.GetLength(1) - 1))
            {
                return;
            }

            // p1 walks the source planes, and p2 and p3 walk the paired target planes: source
            // plane p goes to target planes 2p and 2p + 1. Example: source plane 1 fills planes 2
            // and 3.
            var p1 = 0;
            var p2 = 0;
            var p3 = 1;
            while (p1 < dataSource.GetLength(0))
            {
                // Interior columns store right − left. The first column stores pixel 1 − pixel 0,
                // and the last stores the last pixel minus the one before it. The value fits in a
                // short because byte differences lie within ±255.
                if (x == 0)
                {
                    dataTarget[p2, y, 0] = (short)(dataSource[p1, y, 1] - dataSource[p1, y, 0]);
                }
                else if (x == dataTarget.GetLength(2) - 1)
                {
                    dataTarget[p2, y, dataTarget.GetLength(2) - 1] = (short)(dataSource[p1, y, dataTarget.GetLength(2) - 1] -
                                                                             dataSource[p1, y, dataTarget.GetLength(2) - 1 - 1]);
                }
                else
                {
                    dataTarget[p2, y, x] = (short)(dataSource[p1, y, x + 1] - dataSource[p1, y, x - 1]);
                }

                // The y component follows the same scheme down the column, using one-sided
                // differences on the first and last rows.
                if (y == 0)
                {
                    dataTarget[p3, 0, x] = (short)(dataSource[p1, 1, x] - dataSource[p1, 0, x]);
                }
                else if (y == dataTarget.GetLength(1) - 1)
                {
                    dataTarget[p3, dataTarget.GetLength(1) - 1, x] = (short)(dataSource[p1, dataTarget.GetLength(1) - 1, x] -
                                                                             dataSource[p1, dataTarget.GetLength(1) - 1 - 1, x]);
                }
                else
                {
                    dataTarget[p3, y, x] = (short)(dataSource[p1, y + 1, x] - dataSource[p1, y - 1, x]);
                }

                p1++;
                p2 += 2;
                p3 += 2;
            }
        }

        /// <summary>
        /// 16-bit version of the vector kernel. ushort differences are written into int planes,
        /// whose range covers ±65535.
        /// </summary>
        [Cudafy]
        public static void KernelGradientPictureComputeVector16(GThread thread, ushort[, ,] dataSource, int[, ,] dataTarget)
        {
            var x = thread.threadIdx.x + (thread.blockDim.x * thread.blockIdx.x);
            var y = thread.threadIdx.y + (thread.blockDim.y * thread.blockIdx.y);
            if ((x > dataTarget.GetLength(2) - 1) || (y > dataTarget.GetLength(1) - 1))
            {
                return;
            }

            var p1 = 0;
            var p2 = 0;
            var p3 = 1;
            while (p1 < dataSource.GetLength(0))
            {
                if (x == 0)
                {
                    dataTarget[p2, y, 0] = dataSource[p1, y, 1] - dataSource[p1, y, 0];
                }
                else if (x == dataTarget.GetLength(2) - 1)
                {
                    dataTarget[p2, y, dataTarget.GetLength(2) - 1] = dataSource[p1, y, dataTarget.GetLength(2) - 1] -
                        dataSource[p1, y, dataTarget.GetLength(2) - 1 - 1];
                }
                else
                {
                    dataTarget[p2, y, x] = dataSource[p1, y, x + 1] - dataSource[p1, y, x - 1];
                }

                if (y == 0)
                {
                    dataTarget[p3, 0, x] = dataSource[p1, 1, x] - dataSource[p1, 0, x];
                }
                else if (y == dataTarget.GetLength(1) - 1)
                {
                    dataTarget[p3, dataTarget.GetLength(1) - 1, x] = dataSource[p1, dataTarget.GetLength(1) - 1, x] -
                                                                     dataSource[p1, dataTarget.GetLength(1) - 1 - 1, x];
                }
                else
                {
                    dataTarget[p3, y, x] = dataSource[p1, y + 1, x] - dataSource[p1, y - 1, x];
                }

                p1++;
                p2 += 2;
                p3 += 2;
            }
        }

        /// <summary>
        /// Float version of the vector kernel. It uses the same plane pairing and border rules as
        /// the integer versions.
        /// </summary>
        [Cudafy]
        public static void KernelGradientPictureComputeVector32(GThread thread, float[, ,] dataSource, float[, ,] dataTarget)
        {
            var x = thread.threadIdx.x + (thread.blockDim.x * thread.blockIdx.x);
            var y = thread.threadIdx.y + (thread.blockDim.y * thread.blockIdx.y);
            if ((x > dataTarget.GetLength(2) - 1) || (y > dataTarget.GetLength(1) - 1))
            {
                return;
            }

            var p1 = 0;
            var p2 = 0;
            var p3 = 1;
            while (p1 < dataSource.GetLength(0))
            {
                if (x == 0)
                {
                    dataTarget[p2, y, 0] = dataSource[p1, y, 1] - dataSource[p1, y, 0];
                }
                else if (x == dataTarget.GetLength(2) - 1)
                {
                    dataTarget[p2, y, dataTarget.GetLength(2) - 1] = dataSource[p1, y, dataTarget.GetLength(2) - 1] -
                        dataSource[p1, y, dataTarget.GetLength(2) - 1 - 1];
                }
                else
                {
                    dataTarget[p2, y, x] = dataSource[p1, y, x + 1] - dataSource[p1, y, x - 1];
                }

                if (y == 0)
                {
                    dataTarget[p3, 0, x] = dataSource[p1, 1, x] - dataSource[p1, 0, x];
                }
                else if (y == dataTarget.GetLength(1) - 1)
                {
                    dataTarget[p3, dataTarget.GetLength(1) - 1, x] = dataSource[p1, dataTarget.GetLength(1) - 1, x] -
                                                                     dataSource[p1, dataTarget.GetLength(1) - 1 - 1, x];
                }
                else
                {
                    dataTarget[p3, y, x] = dataSource[p1, y + 1, x] - dataSource[p1, y - 1, x];
                }

                p1++;
                p2 += 2;
                p3 += 2;
            }
        }

        #endregion

        #region Data postprocessing

        #region Getting minimum and maximum squared magnitude

        /// <summary>
        /// Per-column search over 8-bit Vector data for the smallest and largest squared magnitude.
        /// One thread handles one column across all rows and plane pairs. The host reduces the
        /// per-column results.
        /// </summary>
        [Cudafy]
        public static void KernelGradientPictureGetMinMaxSquaredMagnitudeColumn8(GThread thread, short[, ,] data,
            float[] min, float[] max)
        {
            var x = thread.threadIdx.x + (thread.blockDim.x * thread.blockIdx.x);
            // The launch is one-dimensional over the width, so only x is derived, and threads past
            // the last column return.
            if (x >= data.GetLength(2))
            {
                return;
            }

            // The starting values guarantee that the first real magnitude replaces both. If the
            // data has fewer than two planes, the loop never runs and these extremes are written
            // out unchanged.
            var xminValue = float.MaxValue;
            var xmaxValue = float.MinValue;

            var count = data.GetLength(0);
            var count2 = data.GetLength(1);

            var p1 = 0;
            var p2 = 1;

            // p1 and p2 step through (x, y) plane pairs 0/1, 2/3 and so on. A trailing unpaired
            // plane would be skipped by the p2 < count test.
            while (p2 < count)
            {
                for (var y = 0; y < count2; y++)
                {
                    float v1 = data[p1, y, x];
                    float v2 = data[p2, y, x];

                    // The square root is left out because it preserves order. The host takes the
                    // root of the final minimum and maximum only. Example: components 3 and 4 give
                    // 25 here, which becomes 5 later.
                    var magnitude = v1 * v1 + v2 * v2;
                    if (magnitude < xminValue)
                    {
                        xminValue = magnitude;
                    }

                    if (magnitude > xmaxValue)
                    {
                        xmaxValue = magnitude;
                    }
                }

                p1 += 2;
                p2 += 2;
            }

            // Each thread writes only its own column slot, so no synchronisation between threads
            // is needed.
            min[x] = xminValue;
            max[x] = xmaxValue;
        }

        /// <summary>
        /// 16-bit version of the column min/max search over int vector planes.
        /// </summary>
        [Cudafy]
        public static void KernelGradientPictureGetMinMaxSquaredMagnitudeColumn16(GThread thread, int[, ,] data,
            float[] min, float[] max)
        {
            var x = thread.threadIdx.x + (thread.blockDim.x * thread.blockIdx.x);
            if (x >= data.GetLength(2))
            {
                return;
            }

            var xminValue = float.MaxValue;
            var xmaxValue = float.MinValue;

            var count = data.GetLength(0);
            var count2 = data.GetLength(1);

            var p1 = 0;
            var p2 = 1;

            while (p2 < count)
            {
                for (var y = 0; y < count2; y++)
                {
                    float v1 = data[p1, y, x];
                    float v2 = data[p2, y, x];

                    var magnitude = v1 * v1 + v2 * v2;
                    if (magnitude < xminValue)
                    {
                        xminValue = magnitude;
                    }

                    if (magnitude > xmaxValue)
                    {
                        xmaxValue = magnitude;
                    }
                }

                p1 += 2;
                p2 += 2;
            }

            min[x] = xminValue;
            max[x] = xmaxValue;
        }

        /// <summary>
        /// Float version of the column min/max search over float vector planes.
        /// </summary>
        [Cudafy]
        public static void KernelGradientPictureGetMinMaxSquaredMagnitudeColumn32(GThread thread, float[, ,] data,
            float[] min, float[] max)
        {
            var x = thread.threadIdx.x + (thread.blockDim.x * thread.blockIdx.x);
            if (x >= data.GetLength(2))
            {
                return;
            }

            var xminValue = float.MaxValue;
            var xmaxValue = float.MinValue;

            var count = data.GetLength(0);
            var count2 = data.GetLength(1);

            var p1 = 0;
            var p2 = 1;

            while (p2 < count)
            {
                for (var y = 0; y < count2; y++)
                {
                    var v1 = data[p1, y, x];
                    var v2 = data[p2, y, x];

                    var magnitude = v1 * v1 + v2 * v2;
                    if (magnitude < xminValue)
                    {
                        xminValue = magnitude;
                    }

                    if (magnitude > xmaxValue)
                    {
                        xmaxValue = magnitude;
                    }
                }

                p1 += 2;
                p2 += 2;
            }

            min[x] = xminValue;
            max[x] = xmaxValue;
        }

        #endregion

        #region Converting vector to spatial data

        /// <summary>
        /// Converts one x/y plane pair of 8-bit Vector data into one spatial byte plane by taking
        /// the vector length, applying scale and offset, and rounding. The host launches it once
        /// per logical plane, changing only planeOffset between launches.
        /// </summary>
        [Cudafy]
        public static void KernelGradientPictureConvertVectorToSpatial8(GThread thread, short[, ,] dataSource,
            byte[, ,] dataTarget, int[] planeOffset, float[] scaleOffset)
        {
            var x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            if (x >= dataTarget.GetLength(2) || y >= dataTarget.GetLength(1))
            {
                return;
            }

            // planeOffset holds the x-component plane index, the target plane, an x offset and a y
            // offset. The y component is read from the plane after the x component.
            // ToSpatialPicture passes {2p, p, 0, 0}.
            var xindex = planeOffset[0];
            float v1 = dataSource[xindex, y, x];

            float v2 = dataSource[xindex + 1, y, x];

            // scaleOffset[0] is the scale and scaleOffset[1] the offset, computed on the host from
            // the overall magnitude range.
            var value = GMath.Round(GMath.Sqrt(v1 * v1 + v2 * v2) * scaleOffset[0] + scaleOffset[1]);
            dataTarget[planeOffset[1], y + planeOffset[3], x + planeOffset[2]] = (byte)value;
        }

        /// <summary>
        /// 16-bit version: it reads int component pairs and writes rounded ushort lengths.
        /// </summary>
        [Cudafy]
        public static void KernelGradientPictureConvertVectorToSpatial16(GThread thread, int[, ,] dataSource,
            ushort[, ,] dataTarget, int[] planeOffset, float[] scaleOffset)
        {
            var x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            if (x >= dataTarget.GetLength(2) || y >= dataTarget.GetLength(1))
            {
                return;
            }

            var xindex = planeOffset[0];
            float v1 = dataSource[xindex, y, x];

            float v2 = dataSource[xindex + 1, y, x];

            var value = GMath.Round(GMath.Sqrt(v1 * v1 + v2 * v2) * scaleOffset[0] + scaleOffset[1]);
            dataTarget[planeOffset[1], y + planeOffset[3], x + planeOffset[2]] = (ushort)value;
        }

        /// <summary>
        /// Float version: it writes the scaled length without rounding.
        /// </summary>
        [Cudafy]
        public static void KernelGradientPictureConvertVectorToSpatial32(GThread thread, float[, ,] dataSource,
            float[, ,] dataTarget, int[] planeOffset, float[] scaleOffset)
        {
            var x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            if (x >= dataTarget.GetLength(2) || y >= dataTarget.GetLength(1))
            {
                return;
            }

            var xindex = planeOffset[0];
            var v1 = dataSource[xindex, y, x];

            var v2 = dataSource[xindex + 1, y, x];

            var value = GMath.Sqrt(v1 * v1 + v2 * v2) * scaleOffset[0] + scaleOffset[1];
            dataTarget[planeOffset[1], y + planeOffset[3], x + planeOffset[2]] = value;
        }

        #endregion

        #region Converting scalar to spatial data

        /// <summary>
        /// Maps Divergence or Magnitude data to a spatial picture: value × scale + offset, rounded,
        /// then cast to byte. The plane count comes from the target, so every plane is converted in
        /// a single launch.
        /// </summary>
        [Cudafy]
        public static void KernelGradientPictureConvertScalarToSpatial8(GThread thread, short[, ,] dataSource,
            byte[, ,] dataTarget, float[] scaleOffset)
        {
            var x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            if (x >= dataTarget.GetLength(2) || y >= dataTarget.GetLength(1))
            {
                return;
            }

            // The source and target have the same number of planes in scalar formats, so one plane
            // index addresses both.
            var count = dataTarget.GetLength(0);
            for (var p = 0; p < count; p++)
            {
                var value = GMath.Round(dataSource[p, y, x] * scaleOffset[0] + scaleOffset[1]);
                dataTarget[p, y, x] = (byte)value;
            }
        }

        /// <summary>
        /// 16-bit version: it scales int data into rounded ushort output.
        /// </summary>
        [Cudafy]
        public static void KernelGradientPictureConvertScalarToSpatial16(GThread thread, int[, ,] dataSource,
            ushort[, ,] dataTarget, float[] scaleOffset)
        {
            var x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            if (x >= dataTarget.GetLength(2) || y >= dataTarget.GetLength(1))
            {
                return;
            }

            var count = dataTarget.GetLength(0);
            for (var p = 0; p < count; p++)
            {
                var value = GMath.Round(dataSource[p, y, x] * scaleOffset[0] + scaleOffset[1]);
                dataTarget[p, y, x] = (ushort)value;
            }
        }

        /// <summary>
        /// Float version: it scales without rounding.
        /// </summary>
        [Cudafy]
        public static void KernelGradientPictureConvertScalarToSpatial32(GThread thread, float[, ,] dataSource,
            float[, ,] dataTarget, float[] scaleOffset)
        {
            var x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            if (x >= dataTarget.GetLength(2) || y >= dataTarget.GetLength(1))
            {
                return;
            }

            var count = dataTarget.GetLength(0);
            for (var p = 0; p < count; p++)
            {
                dataTarget[p, y, x] = dataSource[p, y, x] * scaleOffset[0] + scaleOffset[1];
            }
        }

        #endregion

        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// The only state of the picture. Properties, location, disposal and all data operations go
        /// through it.
        /// </summary>
        private readonly PictureData _pictureData;

        #endregion

        #region ICacheablePicture members

        /// <summary>
        /// Brings a cached picture back. A DeviceId of −1 selects main memory, and any other id
        /// selects the GPU. With createNew, a relocated copy is returned and this instance stays
        /// where it is. Otherwise this instance moves and is returned.
        /// </summary>
        Picture ICacheablePicture.Load(ProcessingOptions processingOptions, bool createNew)
        {
            var location = DeviceId == -1 ? PictureLocation.Memory : PictureLocation.Gpu;
            if (createNew)
            {
                return RelocateNew(location, processingOptions);
            }
            Relocate(location, processingOptions);
            return this;
        }

        /// <summary>
        /// Moves the data to the cache location, which is why the data-reading members reject
        /// cached pictures.
        /// </summary>
        void ICacheablePicture.Unload(ProcessingOptions processingOptions)
        {
            Relocate(PictureLocation.Cache, processingOptions);
        }

        #endregion

        #region Picture members

        public override PictureDomain Domain
        {
            get { return PictureDomain.Gradient; }
        }

        public override bool IsCached
        {
            get { return PictureData.IsCached; }
        }

        public override bool IsDisposed
        {
            get { return PictureData.IsDisposed; }
        }

        public override void Clear(ProcessingOptions processingOptions = null)
        {
            PictureData.Clear(processingOptions);
        }

        /// <summary>
        /// Copies the whole picture into another gradient picture of the same bit depth, domain,
        /// size and plane count. Copying onto itself is rejected. The cast is preceded by the
        /// domain check, and the copy is done by PictureData.
        /// </summary>
        public override void CopyTo(Picture pictureTarget, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(IsCached);
            Checks.CheckPicture(pictureTarget, true);
            CalneDor.Core.Checks.CheckFalse(ReferenceEquals(this, pictureTarget));
            CalneDor.Core.Checks.CheckNotNull(pictureTarget);
            CalneDor.Core.Checks.CheckTrue(IsCompatibleWith(pictureTarget, PictureComparisons.BitDepth | PictureComparisons.Domain | PictureComparisons.Height | PictureComparisons.Planes | PictureComparisons.Width));
            PictureData.CopyTo(((GradientPicture)pictureTarget).PictureData, processingOptions);
        }

        /// <summary>
        /// Returns a spatial picture that can be viewed. Divergence and Magnitude go through
        /// ToSpatialPicture. Vector data is shown as its raw components: each logical plane's x
        /// component in the top half and its y component in the bottom half of a picture twice as
        /// tall.
        /// </summary>
        public override SpatialPicture ToRepresentativePicture(ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(IsCached);
            if (Format != GradientFormat.Vector)
            {
                return ToSpatialPicture(Properties.ToSpatialProperties(), processingOptions);
            }

            SpatialPicture result = null;
            var planes = Planes;
            var width = Width;
            var height = Height;
            // processingOptions may be replaced here with ones carrying the resolved settings, so
            // later calls use the updated value.
            GetProcessingInfo(ref processingOptions, out var processingInfo);
            var spatialProperties = Properties.ToSpatialProperties();
            // The doubled height makes room for the y components below the x components. Example:
            // a 100×50 vector picture becomes a 100×100 spatial picture.
            spatialProperties.Height *= 2;
            if (processingInfo.UseGpu)
            {
                GpuProvider.Launch(processingOptions, processingInfo, () =>
                {
                    var options = processingOptions.WithoutLock();
                    // When the input is not already on the GPU, a GPU copy is made. It is disposed
                    // at the end so the caller's picture is left untouched.
                    var source = processingInfo.GpuInput ? this : RelocateNew(PictureLocation.Gpu, options);
                    var magnitudeProperties = (GradientPictureProperties)source.Properties.Clone();
                    magnitudeProperties.Format = GradientFormat.Magnitude;
                    magnitudeProperties.Height *= 2;
                    // The stacked picture is declared as Magnitude with doubled height, so its
                    // plane count is the logical one and it can go through the scalar conversion
                    // path.
                    var stacked = new GradientPicture(magnitudeProperties, options);
                    var plane = 0;
                    var planeX = 0;
                    var planeY = 1;
                    // Each logical plane p gets its x component (source plane 2p) at the origin
                    // and its y component (plane 2p + 1) starting at row height. Both copies span
                    // the original Size.
                    while (plane < planes)
                    {
                        source.CopyTo(stacked, planeX, plane, IntegerPoint.Zero, IntegerPoint.Zero, Size, options);
                        source.CopyTo(stacked, planeY, plane, IntegerPoint.Zero, new IntegerPoint(0, height), Size, options);
                        plane++;
                        planeX += 2;
                        planeY += 2;
                    }
                    // The stacked picture is converted to an 8-bit spatial picture whatever the
                    // source depth. The CPU branch below keeps the source depth instead.
                    result = (SpatialPicture)stacked.Convert(PictureDomain.Spatial, BitDepth.Bpp8, false, options);
                    // For memory input the result is moved back to memory and the temporary GPU
                    // source is released. The stacked picture is released in every case.
                    if (!processingInfo.GpuInput)
                    {
                        result.Relocate(PictureLocation.Memory, options, false);
                        source.Dispose(options);
                    }
                    stacked.Dispose(options);
                });
                return result;
            }

            // CPU path. One normalizing transform from the whole vector data is shared by both
            // components, so the x and y halves stay comparable.
            result = new SpatialPicture(spatialProperties, null);
            var transform = GetNormalizingTransform(processingOptions);
            var scale = transform.Scale;
            var offset = transform.Offset;
            switch (BitDepth)
            {
                case BitDepth.Bpp8:
                {
                    var source = (short[, ,])Data;
                    var target = (byte[, ,])result.Data;
                    var plane = 0;
                    var planeX = 0;
                    var planeY = 1;
                    while (plane < planes)
                    {
                        var y = 0;
                        // yBottom runs in step with y but starts at height, placing each
                        // y-component row directly below the matching x-component row.
                        var yBottom = height;
                        while (y < height)
                        {
                            for (var x = 0; x < width; x++)
                            {
                                // Values are rounded, then clamped to 0–255 before the byte cast,
                                // so anything outside the transform's range saturates instead of
                                // wrapping.
                                target[plane, y, x] = (byte)System.Math.Min(System.Math.Max(System.Math.Round(source[planeX, y, x] * scale + offset), 0), 255);
                                target[plane, yBottom, x] = (byte)System.Math.Min(System.Math.Max(System.Math.Round(source[planeY, y, x] * scale + offset), 0), 255);
                            }
                            y++;
                            yBottom++;
                        }
                        plane++;
                        planeX += 2;
                        planeY += 2;
                    }
                    break;
                }
                case BitDepth.Bpp16:
                {
                    var source = (int[, ,])Data;
                    var target = (ushort[, ,])result.Data;
                    var plane = 0;
                    var planeX = 0;
                    var planeY = 1;
                    while (plane < planes)
                    {
                        var y = 0;
                        var yBottom = height;
                        while (y < height)
                        {
                            for (var x = 0; x < width; x++)
                            {
                                // 16-bit output is clamped to 0–65535 before the ushort cast.
                                target[plane, y, x] = (ushort)System.Math.Min(System.Math.Max(System.Math.Round(source[planeX, y, x] * scale + offset), 0), 65535);
                                target[plane, yBottom, x] = (ushort)System.Math.Min(System.Math.Max(System.Math.Round(source[planeY, y, x] * scale + offset), 0), 65535);
                            }
                            y++;
                            yBottom++;
                        }
                        plane++;
                        planeX += 2;
                        planeY += 2;
                    }
                    break;
                }
                case BitDepth.Bpp32:
                {
                    var source = (float[, ,])Data;
                    var target = (float[, ,])result.Data;
                    var plane = 0;
                    var planeX = 0;
                    var planeY = 1;
                    while (plane < planes)
                    {
                        var y = 0;
                        var yBottom = height;
                        while (y < height)
                        {
                            for (var x = 0; x < width; x++)
                            {
                                // Floating-point outputs are clamped to 0–1 without rounding.
                                target[plane, y, x] = (float)System.Math.Min(System.Math.Max(source[planeX, y, x] * scale + offset, 0), 1);
                                target[plane, yBottom, x] = (float)System.Math.Min(System.Math.Max(source[planeY, y, x] * scale + offset, 0), 1);
                            }
                            y++;
                            yBottom++;
                        }
                        plane++;
                        planeX += 2;
                        planeY += 2;
                    }
                    break;
                }
                case BitDepth.Bpp64:
                {
                    var source = (double[, ,])Data;
                    var target = (double[, ,])result.Data;
                    var plane = 0;
                    var planeX = 0;
                    var planeY = 1;
                    while (plane < planes)
                    {
                        var y = 0;
                        var yBottom = height;
                        while (y < height)
                        {
                            for (var x = 0; x < width; x++)
                            {
                                target[plane, y, x] = System.Math.Min(System.Math.Max(source[planeX, y, x] * scale + offset, 0), 1);
                                target[plane, yBottom, x] = System.Math.Min(System.Math.Max(source[planeY, y, x] * scale + offset, 0), 1);
                            }
                            y++;
                            yBottom++;
                        }
                        plane++;
                        planeX += 2;
                        planeY += 2;
                    }
                    break;
                }
            }
            return result;
        }

        #endregion

        #region GradientPicture specific members

        // Constructors

        public GradientPicture(GradientPicture picture, ProcessingOptions processingOptions = null) : this((GradientPictureProperties)picture.GetProperties(), processingOptions)
        {
        }

        public GradientPicture(GradientPicture picture, bool clearGpu, ProcessingOptions processingOptions = null) : this((GradientPictureProperties)picture.GetProperties(), clearGpu, processingOptions)
        {
        }

        public GradientPicture(GradientPictureProperties properties, ProcessingOptions processingOptions = null)
            : this(properties, false, processingOptions)
        {
        }

        public GradientPicture(GradientPictureProperties properties, bool clearGpu, ProcessingOptions processingOptions = null) : this(new PictureData((GradientPictureProperties)properties.Clone(), true, true, clearGpu, processingOptions))
        {
        }

        private GradientPicture(PictureData pictureData)
        {
            _pictureData = pictureData;
        }

        // Properties

        public GradientFormat Format
        {
            get
            {
                return ((GradientPictureProperties)Properties).Format;
            }
        }

        /// <summary>
        /// Properties come from the shared PictureData, so any change made there is seen here.
        /// </summary>
        protected override PictureProperties Properties
        {
            get
            {
                return PictureData.Properties;
            }
        }

        // Operations

        public override object Clone(ProcessingOptions processingOptions)
        {
            // A disposed picture cannot be cloned. The clone wraps a copy of the PictureData made
            // by PictureData.Clone.
            CalneDor.Core.Checks.CheckFalse(IsDisposed);
            return new GradientPicture((PictureData)PictureData.Clone(processingOptions));
        }

        public override void Dispose(ProcessingOptions processingOptions)
        {
            PictureData.Dispose(processingOptions);
        }

        public override long PhysicalSize
        {
            get
            {
                // A disposed picture reports 0 bytes. Otherwise the size is computed from the
                // current plane count, depth and dimensions.
                return IsDisposed ? 0 : PictureData.GetPhysicalSize(Planes, BitDepth, Width, Height, true);
            }
        }

        public object Data
        {
            get
            {
                return _pictureData.Data;
            }
        }

        public PictureData PictureData
        {
            get { return _pictureData; }
        }

        #endregion

        #region Static members

        // Estimations

        public static long GetPhysicalSize(GradientFormat format, int planes, BitDepth bitDepth, int width, int height)
        {
            // The depth must not be the enum default, and planes, width and height must all be
            // positive.
            CalneDor.Core.Checks.CheckNotEqual(bitDepth, default(BitDepth));
            CalneDor.Core.Checks.CheckTrue(planes > 0);
            CalneDor.Core.Checks.CheckTrue(width > 0);
            CalneDor.Core.Checks.CheckTrue(height > 0);
            // Vector format stores two planes per logical plane, so the count doubles. Example: 3
            // planes of Vector data are sized as 6.
            var count = (format == GradientFormat.Vector ? planes * 2 : planes);
            return PictureData.GetPhysicalSize(count, bitDepth, width, height, true);
        }

        // Conversions

        internal static Picture ConvertFromSpatial(SpatialPicture picture, PictureProperties properties, ProcessingOptions processingOptions = null)
        {
            // The spatial picture must be valid and compatible with the requested properties.
            // Properties from another domain are converted to gradient properties, and gradient
            // ones are cloned, so the caller's object is never changed.
            Checks.CheckPicture(picture, true);
            CalneDor.Core.Checks.CheckNotNull(properties);
            CalneDor.Core.Checks.CheckTrue(picture.IsCompatibleWith(properties, PictureComparisons.Spatial));
            var gradientProperties = properties.Domain == PictureDomain.Gradient
                ? (GradientPictureProperties)properties.Clone()
                : (GradientPictureProperties)properties.Convert(PictureDomain.Gradient);
            // The processing info decides between the GPU and CPU branches and may replace
            // processingOptions.
            gradientProperties.GetProcessingInfo(ref processingOptions, out var processingInfo);
            var bitDepth = picture.BitDepth;
            var planes = picture.Planes;
            var width = picture.Width;
            var height = picture.Height;
            // GPU branch. The source and target are placed on the device, the kernel for the
            // format and depth is launched, and the result is brought back unless the input was
            // already on the GPU.
            if (processingInfo.UseGpu)
            {
                GradientPicture result = null;
                GpuProvider.Launch(processingOptions, processingInfo, () =>
                {
                    var options = processingOptions.WithoutLock();
                    var gpu = processingInfo.Device.Gpu;
                    var launchInfo = processingInfo.GetLaunchInfo(width, height);
                    SpatialPicture source;
                    GradientPicture target;
                    // For GPU input the picture is used directly. Otherwise a GPU copy is made,
                    // and the target properties are switched to the chosen device and GPU
                    // location.
                    if (processingInfo.GpuInput)
                    {
                        source = picture;
                        target = new GradientPicture(gradientProperties, options);
                    }
                    else
                    {
                        source = picture.RelocateNew(PictureLocation.Gpu, options);
                        var gpuProperties = (GradientPictureProperties)gradientProperties.Clone();
                        gpuProperties.DeviceId = processingInfo.Device.Id;
                        gpuProperties.Location = PictureLocation.Gpu;
                        target = new GradientPicture(gpuProperties, options);
                    }
                    switch (gradientProperties.Format)
                    {
                        case GradientFormat.Divergence:
                        {
                            switch (bitDepth)
                            {
                                case BitDepth.Bpp8:
                                    // The launch grid covers width × height pixels. Each kernel
                                    // loops over planes itself.
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, byte[, ,], short[, ,]>(KernelGradientPictureComputeDivergence8), (byte[, ,])source.Data, (short[, ,])target.Data);
                                    break;
                                case BitDepth.Bpp16:
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, ushort[, ,], int[, ,]>(KernelGradientPictureComputeDivergence16), (ushort[, ,])source.Data, (int[, ,])target.Data);
                                    break;
                                case BitDepth.Bpp32:
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, float[, ,], float[, ,]>(KernelGradientPictureComputeDivergence32), (float[, ,])source.Data, (float[, ,])target.Data);
                                    break;
                                case BitDepth.Bpp64:
                                    // There is no double-precision kernel. The 64-bit case only
                                    // performs the GPU double-precision check.
                                    Checks.CheckGpuDoublePrecision();
                                    break;
                            }
                            // The Divergence branch releases the temporary GPU source early. The
                            // IsDisposed test further down prevents releasing it a second time.
                            if (!processingInfo.GpuInput)
                            {
                                source.Dispose(options);
                            }
                            break;
                        }
                        case GradientFormat.Magnitude:
                        {
                            switch (bitDepth)
                            {
                                case BitDepth.Bpp8:
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, byte[, ,], short[, ,]>(KernelGradientPictureComputeMagnitude8), (byte[, ,])source.Data, (short[, ,])target.Data);
                                    break;
                                case BitDepth.Bpp16:
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, ushort[, ,], int[, ,]>(KernelGradientPictureComputeMagnitude16), (ushort[, ,])source.Data, (int[, ,])target.Data);
                                    break;
                                case BitDepth.Bpp32:
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, float[, ,], float[, ,]>(KernelGradientPictureComputeMagnitude32), (float[, ,])source.Data, (float[, ,])target.Data);
                                    break;
                                case BitDepth.Bpp64:
                                    Checks.CheckGpuDoublePrecision();
                                    break;
                            }
                            break;
                        }
                        case GradientFormat.Vector:
                        {
                            switch (bitDepth)
                            {
                                case BitDepth.Bpp8:
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, byte[, ,], short[, ,]>(KernelGradientPictureComputeVector8), (byte[, ,])source.Data, (short[, ,])target.Data);
                                    break;
                                case BitDepth.Bpp16:
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, ushort[, ,], int[, ,]>(KernelGradientPictureComputeVector16), (ushort[, ,])source.Data, (int[, ,])target.Data);
                                    break;
                                case BitDepth.Bpp32:
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, float[, ,], float[, ,]>(KernelGradientPictureComputeVector32), (float[, ,])source.Data, (float[, ,])target.Data);
                                    break;
                                case BitDepth.Bpp64:
                                    Checks.CheckGpuDoublePrecision();
                                    break;
                            }
                            break;
                        }
                    }
                    if (processingInfo.GpuInput)
                    {
                        result = target;
                        return;
                    }
                    // The result is copied back to memory with the caller's processingOptions. The
                    // GPU target and, if still alive, the GPU source are then disposed.
                    result = target.RelocateNew(PictureLocation.Memory, processingOptions);
                    if (!source.IsDisposed)
                    {
                        source.Dispose(options);
                    }
                    target.Dispose(options);
                });
                return result;
            }

            // CPU branch. Every pixel of every plane is written explicitly: corners, then edges,
            // then interior.
            var gradientPicture = new GradientPicture(gradientProperties);
            // right and bottom are the last column and row indices. The formulas read column 1 and
            // row 1 (and right − 1, bottom − 1), so width and height must both be at least two.
            var right = width - 1;
            var bottom = height - 1;
            switch (gradientProperties.Format)
            {
                case GradientFormat.Divergence:
                {
                    switch (bitDepth)
                    {
                        case BitDepth.Bpp8:
                        {
                            var source = (byte[, ,])picture.Data;
                            var target = (short[, ,])gradientPicture.Data;
                            for (var plane = 0; plane < planes; plane++)
                            {
                                // Corners use their two in-image neighbours minus 2×centre,
                                // shifting by 1 to double. Example: corner 10 with neighbours 14
                                // and 8 gives 22 − 20 = 2.
                                target[plane, 0, 0] = (short)(source[plane, 0, 1] + source[plane, 1, 0] - (source[plane, 0, 0] << 1));
                                target[plane, 0, right] = (short)(source[plane, 0, right - 1] + source[plane, 1, right] - (source[plane, 0, right] << 1));
                                target[plane, bottom, 0] = (short)(source[plane, bottom - 1, 0] + source[plane, bottom, 1] - (source[plane, bottom, 0] << 1));
                                target[plane, bottom, right] = (short)(source[plane, bottom - 1, right] + source[plane, bottom, right - 1] - (source[plane, bottom, right] << 1));
                                for (var x = 1; x < right; x++)
                                {
                                    // Top and bottom edge pixels have three neighbours, so three
                                    // times the centre is subtracted. This keeps a flat region at
                                    // 0 everywhere.
                                    target[plane, 0, x] = (short)(source[plane, 0, x - 1] + source[plane, 0, x + 1] + source[plane, 1, x] - source[plane, 0, x] * 3);
                                    target[plane, bottom, x] = (short)(source[plane, bottom - 1, x] + source[plane, bottom, x - 1] + source[plane, bottom, x + 1] - source[plane, bottom, x] * 3);
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    target[plane, y, 0] = (short)(source[plane, y - 1, 0] + source[plane, y, 1] + source[plane, y + 1, 0] - source[plane, y, 0] * 3);
                                    target[plane, y, right] = (short)(source[plane, y - 1, right] + source[plane, y, right - 1] + source[plane, y + 1, right] - source[plane, y, right] * 3);
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    for (var x = 1; x < right; x++)
                                    {
                                        // Interior pixels use all four neighbours minus 4×centre,
                                        // the same value the GPU kernel produces.
                                        target[plane, y, x] = (short)(source[plane, y - 1, x] + source[plane, y, x - 1] + source[plane, y, x + 1] + source[plane, y + 1, x] - (source[plane, y, x] << 2));
                                    }
                                }
                            }
                            break;
                        }
                        case BitDepth.Bpp16:
                        {
                            var source = (ushort[, ,])picture.Data;
                            var target = (int[, ,])gradientPicture.Data;
                            for (var plane = 0; plane < planes; plane++)
                            {
                                // The 16-bit case uses the same stencil. int arithmetic on ushort
                                // values cannot overflow here because the extremes are ±262140.
                                target[plane, 0, 0] = source[plane, 0, 1] + source[plane, 1, 0] - (source[plane, 0, 0] << 1);
                                target[plane, 0, right] = source[plane, 0, right - 1] + source[plane, 1, right] - (source[plane, 0, right] << 1);
                                target[plane, bottom, 0] = source[plane, bottom - 1, 0] + source[plane, bottom, 1] - (source[plane, bottom, 0] << 1);
                                target[plane, bottom, right] = source[plane, bottom - 1, right] + source[plane, bottom, right - 1] - (source[plane, bottom, right] << 1);
                                for (var x = 1; x < right; x++)
                                {
                                    target[plane, 0, x] = source[plane, 0, x - 1] + source[plane, 0, x + 1] + source[plane, 1, x] - source[plane, 0, x] * 3;
                                    target[plane, bottom, x] = source[plane, bottom - 1, x] + source[plane, bottom, x - 1] + source[plane, bottom, x + 1] - source[plane, bottom, x] * 3;
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    target[plane, y, 0] = source[plane, y - 1, 0] + source[plane, y, 1] + source[plane, y + 1, 0] - source[plane, y, 0] * 3;
                                    target[plane, y, right] = source[plane, y - 1, right] + source[plane, y, right - 1] + source[plane, y + 1, right] - source[plane, y, right] * 3;
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    for (var x = 1; x < right; x++)
                                    {
                                        target[plane, y, x] = source[plane, y - 1, x] + source[plane, y, x - 1] + source[plane, y, x + 1] + source[plane, y + 1, x] - (source[plane, y, x] << 2);
                                    }
                                }
                            }
                            break;
                        }
                        case BitDepth.Bpp32:
                        {
                            var source = (float[, ,])picture.Data;
                            var target = (float[, ,])gradientPicture.Data;
                            for (var plane = 0; plane < planes; plane++)
                            {
                                // Floating-point depths use 2f, 3f and 4f multipliers instead of
                                // shifts, with the same stencil layout.
                                target[plane, 0, 0] = source[plane, 0, 1] + source[plane, 1, 0] - source[plane, 0, 0] * 2f;
                                target[plane, 0, right] = source[plane, 0, right - 1] + source[plane, 1, right] - source[plane, 0, right] * 2f;
                                target[plane, bottom, 0] = source[plane, bottom - 1, 0] + source[plane, bottom, 1] - source[plane, bottom, 0] * 2f;
                                target[plane, bottom, right] = source[plane, bottom - 1, right] + source[plane, bottom, right - 1] - source[plane, bottom, right] * 2f;
                                for (var x = 1; x < right; x++)
                                {
                                    target[plane, 0, x] = source[plane, 0, x - 1] + source[plane, 0, x + 1] + source[plane, 1, x] - source[plane, 0, x] * 3f;
                                    target[plane, bottom, x] = source[plane, bottom - 1, x] + source[plane, bottom, x - 1] + source[plane, bottom, x + 1] - source[plane, bottom, x] * 3f;
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    target[plane, y, 0] = source[plane, y - 1, 0] + source[plane, y, 1] + source[plane, y + 1, 0] - source[plane, y, 0] * 3f;
                                    target[plane, y, right] = source[plane, y - 1, right] + source[plane, y, right - 1] + source[plane, y + 1, right] - source[plane, y, right] * 3f;
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    for (var x = 1; x < right; x++)
                                    {
                                        target[plane, y, x] = source[plane, y - 1, x] + source[plane, y, x - 1] + source[plane, y, x + 1] + source[plane, y + 1, x] - source[plane, y, x] * 4f;
                                    }
                                }
                            }
                            break;
                        }
                        case BitDepth.Bpp64:
                        {
                            var source = (double[, ,])picture.Data;
                            var target = (double[, ,])gradientPicture.Data;
                            for (var plane = 0; plane < planes; plane++)
                            {
                                target[plane, 0, 0] = source[plane, 0, 1] + source[plane, 1, 0] - source[plane, 0, 0] * 2d;
                                target[plane, 0, right] = source[plane, 0, right - 1] + source[plane, 1, right] - source[plane, 0, right] * 2d;
                                target[plane, bottom, 0] = source[plane, bottom - 1, 0] + source[plane, bottom, 1] - source[plane, bottom, 0] * 2d;
                                target[plane, bottom, right] = source[plane, bottom - 1, right] + source[plane, bottom, right - 1] - source[plane, bottom, right] * 2d;
                                for (var x = 1; x < right; x++)
                                {
                                    target[plane, 0, x] = source[plane, 0, x - 1] + source[plane, 0, x + 1] + source[plane, 1, x] - source[plane, 0, x] * 3d;
                                    target[plane, bottom, x] = source[plane, bottom - 1, x] + source[plane, bottom, x - 1] + source[plane, bottom, x + 1] - source[plane, bottom, x] * 3d;
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    target[plane, y, 0] = source[plane, y - 1, 0] + source[plane, y, 1] + source[plane, y + 1, 0] - source[plane, y, 0] * 3d;
                                    target[plane, y, right] = source[plane, y - 1, right] + source[plane, y, right - 1] + source[plane, y + 1, right] - source[plane, y, right] * 3d;
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    for (var x = 1; x < right; x++)
                                    {
                                        target[plane, y, x] = source[plane, y - 1, x] + source[plane, y, x - 1] + source[plane, y, x + 1] + source[plane, y + 1, x] - source[plane, y, x] * 4d;
                                    }
                                }
                            }
                            break;
                        }
                    }
                    break;
                }
                case GradientFormat.Magnitude:
                {
                    // The 1/√2 factor keeps the largest central-difference magnitude within the
                    // source range, like the division by 2 in the GPU kernels. Example: dx = dy =
                    // 255 gives 255√2 × 1/√2 = 255.
                    var factor = 1d / System.Math.Sqrt(2d);
                    switch (bitDepth)
                    {
                        case BitDepth.Bpp8:
                        {
                            var source = (byte[, ,])picture.Data;
                            var target = (short[, ,])gradientPicture.Data;
                            for (var plane = 0; plane < planes; plane++)
                            {
                                // Corner differences are one-sided in both directions, taken as
                                // the inner pixel minus the outer one or the outer minus the
                                // inner. The sign does not affect the squared sum.
                                var corner = source[plane, 0, 0];
                                double dx = source[plane, 0, 1] - corner;
                                double dy = source[plane, 1, 0] - corner;
                                target[plane, 0, 0] = (short)System.Math.Round(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                corner = source[plane, 0, right];
                                dx = corner - source[plane, 0, right - 1];
                                dy = source[plane, 1, right] - corner;
                                target[plane, 0, right] = (short)System.Math.Round(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                corner = source[plane, bottom, 0];
                                dx = source[plane, bottom, 1] - corner;
                                dy = corner - source[plane, bottom - 1, 0];
                                target[plane, bottom, 0] = (short)System.Math.Round(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                corner = source[plane, bottom, right];
                                dx = corner - source[plane, bottom, right - 1];
                                dy = corner - source[plane, bottom - 1, right];
                                target[plane, bottom, right] = (short)System.Math.Round(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                for (var x = 1; x < right; x++)
                                {
                                    // On the top and bottom rows, x is a central difference and y
                                    // is one-sided. Example: top row 10, 30 around x with 20 below
                                    // and 20 at x gives dx = 20, dy = 0 and √400 × 0.7071 ≈ 14.14,
                                    // stored as 14.
                                    dx = source[plane, 0, x + 1] - source[plane, 0, x - 1];
                                    dy = source[plane, 1, x] - source[plane, 0, x];
                                    target[plane, 0, x] = (short)System.Math.Round(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                    dx = source[plane, bottom, x + 1] - source[plane, bottom, x - 1];
                                    dy = source[plane, bottom, x] - source[plane, bottom - 1, x];
                                    target[plane, bottom, x] = (short)System.Math.Round(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    dx = source[plane, y, 1] - source[plane, y, 0];
                                    dy = source[plane, y + 1, 0] - source[plane, y - 1, 0];
                                    target[plane, y, 0] = (short)System.Math.Round(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                    dx = source[plane, y, right] - source[plane, y, right - 1];
                                    dy = source[plane, y + 1, right] - source[plane, y - 1, right];
                                    target[plane, y, right] = (short)System.Math.Round(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    for (var x = 1; x < right; x++)
                                    {
                                        // Interior pixels use central differences in both
                                        // directions without halving, matching the GPU kernels.
                                        dx = source[plane, y, x + 1] - source[plane, y, x - 1];
                                        dy = source[plane, y + 1, x] - source[plane, y - 1, x];
                                        target[plane, y, x] = (short)System.Math.Round(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                    }
                                }
                            }
                            break;
                        }
                        case BitDepth.Bpp16:
                        {
                            var source = (ushort[, ,])picture.Data;
                            var target = (int[, ,])gradientPicture.Data;
                            for (var plane = 0; plane < planes; plane++)
                            {
                                var corner = source[plane, 0, 0];
                                double dx = source[plane, 0, 1] - corner;
                                double dy = source[plane, 1, 0] - corner;
                                target[plane, 0, 0] = (int)System.Math.Round(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                corner = source[plane, 0, right];
                                dx = corner - source[plane, 0, right - 1];
                                dy = source[plane, 1, right] - corner;
                                target[plane, 0, right] = (int)System.Math.Round(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                corner = source[plane, bottom, 0];
                                dx = source[plane, bottom, 1] - corner;
                                dy = corner - source[plane, bottom - 1, 0];
                                target[plane, bottom, 0] = (int)System.Math.Round(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                corner = source[plane, bottom, right];
                                dx = corner - source[plane, bottom, right - 1];
                                dy = corner - source[plane, bottom - 1, right];
                                target[plane, bottom, right] = (int)System.Math.Round(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                for (var x = 1; x < right; x++)
                                {
                                    dx = source[plane, 0, x + 1] - source[plane, 0, x - 1];
                                    dy = source[plane, 1, x] - source[plane, 0, x];
                                    target[plane, 0, x] = (int)System.Math.Round(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                    dx = source[plane, bottom, x + 1] - source[plane, bottom, x - 1];
                                    dy = source[plane, bottom, x] - source[plane, bottom - 1, x];
                                    target[plane, bottom, x] = (int)System.Math.Round(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    dx = source[plane, y, 1] - source[plane, y, 0];
                                    dy = source[plane, y + 1, 0] - source[plane, y - 1, 0];
                                    target[plane, y, 0] = (int)System.Math.Round(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                    dx = source[plane, y, right] - source[plane, y, right - 1];
                                    dy = source[plane, y + 1, right] - source[plane, y - 1, right];
                                    target[plane, y, right] = (int)System.Math.Round(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    for (var x = 1; x < right; x++)
                                    {
                                        dx = source[plane, y, x + 1] - source[plane, y, x - 1];
                                        dy = source[plane, y + 1, x] - source[plane, y - 1, x];
                                        target[plane, y, x] = (int)System.Math.Round(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                    }
                                }
                            }
                            break;
                        }
                        case BitDepth.Bpp32:
                        {
                            var source = (float[, ,])picture.Data;
                            var target = (float[, ,])gradientPicture.Data;
                            for (var plane = 0; plane < planes; plane++)
                            {
                                var corner = source[plane, 0, 0];
                                double dx = source[plane, 0, 1] - corner;
                                double dy = source[plane, 1, 0] - corner;
                                // Float and double outputs keep the unrounded value. Only the
                                // integer depths round.
                                target[plane, 0, 0] = (float)(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                corner = source[plane, 0, right];
                                dx = corner - source[plane, 0, right - 1];
                                dy = source[plane, 1, right] - corner;
                                target[plane, 0, right] = (float)(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                corner = source[plane, bottom, 0];
                                dx = source[plane, bottom, 1] - corner;
                                dy = corner - source[plane, bottom - 1, 0];
                                target[plane, bottom, 0] = (float)(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                corner = source[plane, bottom, right];
                                dx = corner - source[plane, bottom, right - 1];
                                dy = corner - source[plane, bottom - 1, right];
                                target[plane, bottom, right] = (float)(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                for (var x = 1; x < right; x++)
                                {
                                    dx = source[plane, 0, x + 1] - source[plane, 0, x - 1];
                                    dy = source[plane, 1, x] - source[plane, 0, x];
                                    target[plane, 0, x] = (float)(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                    dx = source[plane, bottom, x + 1] - source[plane, bottom, x - 1];
                                    dy = source[plane, bottom, x] - source[plane, bottom - 1, x];
                                    target[plane, bottom, x] = (float)(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    dx = source[plane, y, 1] - source[plane, y, 0];
                                    dy = source[plane, y + 1, 0] - source[plane, y - 1, 0];
                                    target[plane, y, 0] = (float)(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                    dx = source[plane, y, right] - source[plane, y, right - 1];
                                    dy = source[plane, y + 1, right] - source[plane, y - 1, right];
                                    target[plane, y, right] = (float)(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    for (var x = 1; x < right; x++)
                                    {
                                        dx = source[plane, y, x + 1] - source[plane, y, x - 1];
                                        dy = source[plane, y + 1, x] - source[plane, y - 1, x];
                                        target[plane, y, x] = (float)(System.Math.Sqrt(dx * dx + dy * dy) * factor);
                                    }
                                }
                            }
                            break;
                        }
                        case BitDepth.Bpp64:
                        {
                            var source = (double[, ,])picture.Data;
                            var target = (double[, ,])gradientPicture.Data;
                            for (var plane = 0; plane < planes; plane++)
                            {
                                var corner = source[plane, 0, 0];
                                var dx = source[plane, 0, 1] - corner;
                                var dy = source[plane, 1, 0] - corner;
                                target[plane, 0, 0] = System.Math.Sqrt(dx * dx + dy * dy) * factor;
                                corner = source[plane, 0, right];
                                dx = corner - source[plane, 0, right - 1];
                                dy = source[plane, 1, right] - corner;
                                target[plane, 0, right] = System.Math.Sqrt(dx * dx + dy * dy) * factor;
                                corner = source[plane, bottom, 0];
                                dx = source[plane, bottom, 1] - corner;
                                dy = corner - source[plane, bottom - 1, 0];
                                target[plane, bottom, 0] = System.Math.Sqrt(dx * dx + dy * dy) * factor;
                                corner = source[plane, bottom, right];
                                dx = corner - source[plane, bottom, right - 1];
                                dy = corner - source[plane, bottom - 1, right];
                                target[plane, bottom, right] = System.Math.Sqrt(dx * dx + dy * dy) * factor;
                                for (var x = 1; x < right; x++)
                                {
                                    dx = source[plane, 0, x + 1] - source[plane, 0, x - 1];
                                    dy = source[plane, 1, x] - source[plane, 0, x];
                                    target[plane, 0, x] = System.Math.Sqrt(dx * dx + dy * dy) * factor;
                                    dx = source[plane, bottom, x + 1] - source[plane, bottom, x - 1];
                                    dy = source[plane, bottom, x] - source[plane, bottom - 1, x];
                                    target[plane, bottom, x] = System.Math.Sqrt(dx * dx + dy * dy) * factor;
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    dx = source[plane, y, 1] - source[plane, y, 0];
                                    dy = source[plane, y + 1, 0] - source[plane, y - 1, 0];
                                    target[plane, y, 0] = System.Math.Sqrt(dx * dx + dy * dy) * factor;
                                    dx = source[plane, y, right] - source[plane, y, right - 1];
                                    dy = source[plane, y + 1, right] - source[plane, y - 1, right];
                                    target[plane, y, right] = System.Math.Sqrt(dx * dx + dy * dy) * factor;
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    for (var x = 1; x < right; x++)
                                    {
                                        dx = source[plane, y, x + 1] - source[plane, y, x - 1];
                                        dy = source[plane, y + 1, x] - source[plane, y - 1, x];
                                        target[plane, y, x] = System.Math.Sqrt(dx * dx + dy * dy) * factor;
                                    }
                                }
                            }
                            break;
                        }
                    }
                    break;
                }
                case GradientFormat.Vector:
                {
                    switch (bitDepth)
                    {
                        case BitDepth.Bpp8:
                        {
                            var source = (byte[, ,])picture.Data;
                            var target = (short[, ,])gradientPicture.Data;
                            // plane indexes the source. planeX = 2·plane and planeY = 2·plane + 1
                            // index the two output planes, matching the layout the GPU vector
                            // kernel writes.
                            var plane = 0;
                            var planeX = 0;
                            var planeY = 1;
                            while (plane < planes)
                            {
                                var corner = source[plane, 0, 0];
                                // Corners get one-sided differences in both directions. Unlike the
                                // magnitude, the sign is kept here, so each difference is taken
                                // toward increasing x or y.
                                target[planeX, 0, 0] = (short)(source[plane, 0, 1] - corner);
                                target[planeY, 0, 0] = (short)(source[plane, 1, 0] - corner);
                                corner = source[plane, 0, right];
                                target[planeX, 0, right] = (short)(corner - source[plane, 0, right - 1]);
                                target[planeY, 0, right] = (short)(source[plane, 1, right] - corner);
                                corner = source[plane, bottom, 0];
                                target[planeX, bottom, 0] = (short)(source[plane, bottom, 1] - corner);
                                target[planeY, bottom, 0] = (short)(corner - source[plane, bottom - 1, 0]);
                                corner = source[plane, bottom, right];
                                target[planeX, bottom, right] = (short)(corner - source[plane, bottom, right - 1]);
                                target[planeY, bottom, right] = (short)(corner - source[plane, bottom - 1, right]);
                                for (var x = 1; x < right; x++)
                                {
                                    // Top and bottom rows use a central x difference and a
                                    // one-sided y difference. For byte input the values stay
                                    // within ±255 and fit in a short.
                                    target[planeX, 0, x] = (short)(source[plane, 0, x + 1] - source[plane, 0, x - 1]);
                                    target[planeY, 0, x] = (short)(source[plane, 1, x] - source[plane, 0, x]);
                                    target[planeX, bottom, x] = (short)(source[plane, bottom, x + 1] - source[plane, bottom, x - 1]);
                                    target[planeY, bottom, x] = (short)(source[plane, bottom, x] - source[plane, bottom - 1, x]);
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    target[planeX, y, 0] = (short)(source[plane, y, 1] - source[plane, y, 0]);
                                    target[planeY, y, 0] = (short)(source[plane, y + 1, 0] - source[plane, y - 1, 0]);
                                    target[planeX, y, right] = (short)(source[plane, y, right] - source[plane, y, right - 1]);
                                    target[planeY, y, right] = (short)(source[plane, y + 1, right] - source[plane, y - 1, right]);
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    for (var x = 1; x < right; x++)
                                    {
                                        // Interior components are right − left and below − above,
                                        // not divided by 2, so they match the values the magnitude
                                        // path squares.
                                        target[planeX, y, x] = (short)(source[plane, y, x + 1] - source[plane, y, x - 1]);
                                        target[planeY, y, x] = (short)(source[plane, y + 1, x] - source[plane, y - 1, x]);
                                    }
                                }
                                plane++;
                                planeX += 2;
                                planeY += 2;
                            }
                            break;
                        }
                        case BitDepth.Bpp16:
                        {
                            var source = (ushort[, ,])picture.Data;
                            var target = (int[, ,])gradientPicture.Data;
                            var plane = 0;
                            var planeX = 0;
                            var planeY = 1;
                            while (plane < planes)
                            {
                                var corner = source[plane, 0, 0];
                                target[planeX, 0, 0] = source[plane, 0, 1] - corner;
                                target[planeY, 0, 0] = source[plane, 1, 0] - corner;
                                corner = source[plane, 0, right];
                                target[planeX, 0, right] = corner - source[plane, 0, right - 1];
                                target[planeY, 0, right] = source[plane, 1, right] - corner;
                                corner = source[plane, bottom, 0];
                                target[planeX, bottom, 0] = source[plane, bottom, 1] - corner;
                                target[planeY, bottom, 0] = corner - source[plane, bottom - 1, 0];
                                corner = source[plane, bottom, right];
                                target[planeX, bottom, right] = corner - source[plane, bottom, right - 1];
                                target[planeY, bottom, right] = corner - source[plane, bottom - 1, right];
                                for (var x = 1; x < right; x++)
                                {
                                    target[planeX, 0, x] = source[plane, 0, x + 1] - source[plane, 0, x - 1];
                                    target[planeY, 0, x] = source[plane, 1, x] - source[plane, 0, x];
                                    target[planeX, bottom, x] = source[plane, bottom, x + 1] - source[plane, bottom, x - 1];
                                    target[planeY, bottom, x] = source[plane, bottom, x] - source[plane, bottom - 1, x];
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    target[planeX, y, 0] = source[plane, y, 1] - source[plane, y, 0];
                                    target[planeY, y, 0] = source[plane, y + 1, 0] - source[plane, y - 1, 0];
                                    target[planeX, y, right] = source[plane, y, right] - source[plane, y, right - 1];
                                    target[planeY, y, right] = source[plane, y + 1, right] - source[plane, y - 1, right];
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    for (var x = 1; x < right; x++)
                                    {
                                        target[planeX, y, x] = source[plane, y, x + 1] - source[plane, y, x - 1];
                                        target[planeY, y, x] = source[plane, y + 1, x] - source[plane, y - 1, x];
                                    }
                                }
                                plane++;
                                planeX += 2;
                                planeY += 2;
                            }
                            break;
                        }
                        case BitDepth.Bpp32:
                        {
                            var source = (float[, ,])picture.Data;
                            var target = (float[, ,])gradientPicture.Data;
                            var plane = 0;
                            var planeX = 0;
                            var planeY = 1;
                            while (plane < planes)
                            {
                                var corner = source[plane, 0, 0];
                                target[planeX, 0, 0] = source[plane, 0, 1] - corner;
                                target[planeY, 0, 0] = source[plane, 1, 0] - corner;
                                corner = source[plane, 0, right];
                                target[planeX, 0, right] = corner - source[plane, 0, right - 1];
                                target[planeY, 0, right] = source[plane, 1, right] - corner;
                                corner = source[plane, bottom, 0];
                                target[planeX, bottom, 0] = source[plane, bottom, 1] - corner;
                                target[planeY, bottom, 0] = corner - source[plane, bottom - 1, 0];
                                corner = source[plane, bottom, right];
                                target[planeX, bottom, right] = corner - source[plane, bottom, right - 1];
                                target[planeY, bottom, right] = corner - source[plane, bottom - 1, right];
                                for (var x = 1; x < right; x++)
                                {
                                    target[planeX, 0, x] = source[plane, 0, x + 1] - source[plane, 0, x - 1];
                                    target[planeY, 0, x] = source[plane, 1, x] - source[plane, 0, x];
                                    target[planeX, bottom, x] = source[plane, bottom, x + 1] - source[plane, bottom, x - 1];
                                    target[planeY, bottom, x] = source[plane, bottom, x] - source[plane, bottom - 1, x];
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    target[planeX, y, 0] = source[plane, y, 1] - source[plane, y, 0];
                                    target[planeY, y, 0] = source[plane, y + 1, 0] - source[plane, y - 1, 0];
                                    target[planeX, y, right] = source[plane, y, right] - source[plane, y, right - 1];
                                    target[planeY, y, right] = source[plane, y + 1, right] - source[plane, y - 1, right];
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    for (var x = 1; x < right; x++)
                                    {
                                        target[planeX, y, x] = source[plane, y, x + 1] - source[plane, y, x - 1];
                                        target[planeY, y, x] = source[plane, y + 1, x] - source[plane, y - 1, x];
                                    }
                                }
                                plane++;
                                planeX += 2;
                                planeY += 2;
                            }
                            break;
                        }
                        case BitDepth.Bpp64:
                        {
                            var source = (double[, ,])picture.Data;
                            var target = (double[, ,])gradientPicture.Data;
                            var plane = 0;
                            var planeX = 0;
                            var planeY = 1;
                            while (plane < planes)
                            {
                                var corner = source[plane, 0, 0];
                                target[planeX, 0, 0] = source[plane, 0, 1] - corner;
                                target[planeY, 0, 0] = source[plane, 1, 0] - corner;
                                corner = source[plane, 0, right];
                                target[planeX, 0, right] = corner - source[plane, 0, right - 1];
                                target[planeY, 0, right] = source[plane, 1, right] - corner;
                                corner = source[plane, bottom, 0];
                                target[planeX, bottom, 0] = source[plane, bottom, 1] - corner;
                                target[planeY, bottom, 0] = corner - source[plane, bottom - 1, 0];
                                corner = source[plane, bottom, right];
                                target[planeX, bottom, right] = corner - source[plane, bottom, right - 1];
                                target[planeY, bottom, right] = corner - source[plane, bottom - 1, right];
                                for (var x = 1; x < right; x++)
                                {
                                    target[planeX, 0, x] = source[plane, 0, x + 1] - source[plane, 0, x - 1];
                                    target[planeY, 0, x] = source[plane, 1, x] - source[plane, 0, x];
                                    target[planeX, bottom, x] = source[plane, bottom, x + 1] - source[plane, bottom, x - 1];
                                    target[planeY, bottom, x] = source[plane, bottom, x] - source[plane, bottom - 1, x];
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    target[planeX, y, 0] = source[plane, y, 1] - source[plane, y, 0];
                                    target[planeY, y, 0] = source[plane, y + 1, 0] - source[plane, y - 1, 0];
                                    target[planeX, y, right] = source[plane, y, right] - source[plane, y, right - 1];
                                    target[planeY, y, right] = source[plane, y + 1, right] - source[plane, y - 1, right];
                                }
                                for (var y = 1; y < bottom; y++)
                                {
                                    for (var x = 1; x < right; x++)
                                    {
                                        target[planeX, y, x] = source[plane, y, x + 1] - source[plane, y, x - 1];
                                        target[planeY, y, x] = source[plane, y + 1, x] - source[plane, y - 1, x];
                                    }
                                }
                                plane++;
                                planeX += 2;
                                planeY += 2;
                            }
                            break;
                        }
                    }
                    break;
                }
            }
            return gradientPicture;
        }

        /// <summary>
        /// Turns gradient data into a spatial picture with the given properties. Divergence and
        /// Magnitude are rescaled value by value with the picture's normalizing transform. Vector
        /// data is reduced to its per-pixel length and rescaled from the observed minimum–maximum
        /// length to the depth's colour range.
        /// </summary>
        protected override SpatialPicture ToSpatialPicture(SpatialPictureProperties properties, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(IsCached);
            CalneDor.Core.Checks.CheckNotNull(properties);
            CalneDor.Core.Checks.CheckTrue(IsCompatibleWith(properties, PictureComparisons.Spatial));
            SpatialPicture spatialPicture = null;
            var planes = Planes;
            var width = Width;
            var height = Height;
            // Divergence and Magnitude share this branch because both store one plane per logical
            // plane and only need a linear rescale.
            if (Format == GradientFormat.Divergence || Format == GradientFormat.Magnitude)
            {
                properties.GetProcessingInfo(ref processingOptions, out var processingInfo);
                if (processingInfo.UseGpu)
                {
                    GpuProvider.Launch(processingOptions, processingInfo, () =>
                    {
                        var options = processingOptions.WithoutLock();
                        var device = processingInfo.Device;
                        var gpu = processingInfo.Device.Gpu;
                        var launchInfo = processingInfo.GetLaunchInfo(width, height);
                        // A temporary GPU copy is made when the input is in memory. The target is
                        // created on the same device through WithGpu.
                        var source = processingInfo.GpuInput ? this : RelocateNew(PictureLocation.Gpu, options);
                        var target = new SpatialPicture((SpatialPictureProperties)properties.WithGpu(device), options);
                        // The transform is computed once on the GPU-side source. Its scale and
                        // offset are copied to the device as two floats, so 64-bit precision is
                        // not used in the kernels.
                        var transform = GetNormalizingTransform(options);
                        if (BitDepth == BitDepth.Bpp64)
                        {
                            Checks.CheckGpuDoublePrecision();
                        }
                        else
                        {
                            // This two-element device buffer is freed right after the launch. Only
                            // the returned picture outlives the lambda.
                            var scaleOffset = gpu.CopyToDevice(new[] { (float)transform.Scale, (float)transform.Offset });
                            switch (BitDepth)
                            {
                                case BitDepth.Bpp8:
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, short[, ,], byte[, ,], float[]>(KernelGradientPictureConvertScalarToSpatial8), (short[, ,])source.Data, (byte[, ,])target.Data, scaleOffset);
                                    break;
                                case BitDepth.Bpp16:
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, int[, ,], ushort[, ,], float[]>(KernelGradientPictureConvertScalarToSpatial16), (int[, ,])source.Data, (ushort[, ,])target.Data, scaleOffset);
                                    break;
                                case BitDepth.Bpp32:
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, float[, ,], float[, ,], float[]>(KernelGradientPictureConvertScalarToSpatial32), (float[, ,])source.Data, (float[, ,])target.Data, scaleOffset);
                                    break;
                            }
                            gpu.Free(scaleOffset);
                        }
                        if (processingInfo.GpuInput)
                        {
                            spatialPicture = target;
                            return;
                        }
                        // For memory input the spatial result is copied back and both GPU pictures
                        // are disposed. For GPU input the target itself is returned.
                        spatialPicture = target.RelocateNew(PictureLocation.Memory, options);
                        source.Dispose(options);
                        target.Dispose(options);
                    });
                    return spatialPicture;
                }

                spatialPicture = new SpatialPicture(properties, null);
                // CPU path. Each output value is data × scale + offset, rounded for integer
                // depths.
                var normalizingTransform = GetNormalizingTransform();
                var scale = normalizingTransform.Scale;
                var offset = normalizingTransform.Offset;
                switch (BitDepth)
                {
                    case BitDepth.Bpp8:
                    {
                        var data = (short[, ,])Data;
                        var data1 = (byte[, ,])spatialPicture.Data;
                        for (var plane = 0; plane < planes; plane++)
                        {
                            for (var i = 0; i < height; i++)
                            {
                                for (var j = 0; j < width; j++)
                                {
                                    // The rounded value is cast to byte without clamping, so the
                                    // transform is relied on to keep results inside 0–255.
                                    data1[plane, i, j] = (byte)System.Math.Round(data[plane, i, j] * scale + offset);
                                }
                            }
                        }
                        break;
                    }
                    case BitDepth.Bpp16:
                    {
                        var data2 = (int[, ,])Data;
                        var data3 = (ushort[, ,])spatialPicture.Data;
                        for (var plane = 0; plane < planes; plane++)
                        {
                            for (var k = 0; k < height; k++)
                            {
                                for (var l = 0; l < width; l++)
                                {
                                    data3[plane, k, l] = (ushort)System.Math.Round(data2[plane, k, l] * scale + offset);
                                }
                            }
                        }
                        break;
                    }
                    case BitDepth.Bpp32:
                    {
                        var data4 = (float[, ,])Data;
                        var data5 = (float[, ,])spatialPicture.Data;
                        for (var plane = 0; plane < planes; plane++)
                        {
                            for (var m = 0; m < height; m++)
                            {
                                for (var n = 0; n < width; n++)
                                {
                                    data5[plane, m, n] = (float)(data4[plane, m, n] * scale + offset);
                                }
                            }
                        }
                        break;
                    }
                    case BitDepth.Bpp64:
                    {
                        var data6 = (double[, ,])Data;
                        var data7 = (double[, ,])spatialPicture.Data;
                        for (var plane = 0; plane < planes; plane++)
                        {
                            for (var o = 0; o < height; o++)
                            {
                                for (var p = 0; p < width; p++)
                                {
                                    data7[plane, o, p] = data6[plane, o, p] * scale + offset;
                                }
                            }
                        }
                        break;
                    }
                }
            }
            else if (Format == GradientFormat.Vector)
            {
                // Vector branch. The length range must be known before any pixel can be scaled, so
                // two passes are needed: one to find the range, one to write.
                properties.GetProcessingInfo(ref processingOptions, out var processingInfo);
                if (processingInfo.UseGpu)
                {
                    GpuProvider.Launch(processingOptions, processingInfo, () =>
                    {
                        var options = processingOptions.WithoutLock();
                        var device = processingInfo.Device;
                        var gpu = device.Gpu;
                        // The first launch is one-dimensional over columns, for the per-column
                        // min/max kernels. The grid is rebuilt for width × height before the
                        // conversion launches.
                        var launchInfo = processingInfo.GetLaunchInfo(width);
                        var source = processingInfo.GpuInput ? this : RelocateNew(PictureLocation.Gpu, options);
                        var target = new SpatialPicture((SpatialPictureProperties)properties.WithGpu(device), options);
                        if (BitDepth == BitDepth.Bpp64)
                        {
                            Checks.CheckGpuDoublePrecision();
                            return;
                        }
                        // Host and device arrays of width floats receive the per-column minimum
                        // and maximum squared lengths.
                        var minValues = new float[width];
                        var maxValues = new float[width];
                        var deviceMinValues = gpu.Allocate<float>(width);
                        var deviceMaxValues = gpu.Allocate<float>(width);
                        switch (BitDepth)
                        {
                            case BitDepth.Bpp8:
                                gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, short[, ,], float[], float[]>(KernelGradientPictureGetMinMaxSquaredMagnitudeColumn8), (short[, ,])source.Data, deviceMinValues, deviceMaxValues);
                                break;
                            case BitDepth.Bpp16:
                                gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, int[, ,], float[], float[]>(KernelGradientPictureGetMinMaxSquaredMagnitudeColumn16), (int[, ,])source.Data, deviceMinValues, deviceMaxValues);
                                break;
                            case BitDepth.Bpp32:
                                gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, float[, ,], float[], float[]>(KernelGradientPictureGetMinMaxSquaredMagnitudeColumn32), (float[, ,])source.Data, deviceMinValues, deviceMaxValues);
                                break;
                        }
                        gpu.CopyFromDevice(deviceMinValues, minValues);
                        gpu.CopyFromDevice(deviceMaxValues, maxValues);
                        double scale, offset;
                        // The global minimum and maximum over all columns are taken, then
                        // square-rooted. Because the square root preserves order, these equal the
                        // smallest and largest vector lengths. The range is mapped to the colour
                        // limits that Color gives for this depth.
                        LinearTransform.GetScaleOffset(System.Math.Sqrt(minValues.Min()), System.Math.Sqrt(maxValues.Max()), Color.GetMinValue(BitDepth), Color.GetMaxValue(BitDepth), out scale, out offset);
                        launchInfo = processingInfo.GetLaunchInfo(width, height);
                        var planeOffset = gpu.Allocate<int>(4);
                        var scaleOffset = gpu.CopyToDevice(new[] { (float)scale, (float)offset });
                        for (var plane = 0; plane < planes; plane++)
                        {
                            // planeOffset is rewritten for each plane: x component at 2·plane,
                            // target plane plane, and no spatial offset. The same device buffer is
                            // reused across launches.
                            gpu.CopyToDevice(new[] { plane * 2, plane, 0, 0 }, planeOffset);
                            switch (BitDepth)
                            {
                                case BitDepth.Bpp8:
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, short[, ,], byte[, ,], int[], float[]>(KernelGradientPictureConvertVectorToSpatial8), (short[, ,])source.Data, (byte[, ,])target.Data, planeOffset, scaleOffset);
                                    break;
                                case BitDepth.Bpp16:
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, int[, ,], ushort[, ,], int[], float[]>(KernelGradientPictureConvertVectorToSpatial16), (int[, ,])source.Data, (ushort[, ,])target.Data, planeOffset, scaleOffset);
                                    break;
                                case BitDepth.Bpp32:
                                    gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, new Action<GThread, float[, ,], float[, ,], int[], float[]>(KernelGradientPictureConvertVectorToSpatial32), (float[, ,])source.Data, (float[, ,])target.Data, planeOffset, scaleOffset);
                                    break;
                            }
                        }
                        // The four device buffers are freed after the result has been copied back
                        // or kept, since no kernel reads them after the last launch.
                        if (processingInfo.GpuInput)
                        {
                            spatialPicture = target;
                        }
                        else
                        {
                            spatialPicture = target.RelocateNew(PictureLocation.Memory, options);
                            target.Dispose(options);
                            source.Dispose(options);
                        }
                        gpu.Free(planeOffset);
                        gpu.Free(scaleOffset);
                        gpu.Free(deviceMinValues);
                        gpu.Free(deviceMaxValues);
                    });
                    return spatialPicture;
                }

                spatialPicture = new SpatialPicture(properties, null);
                // 64-bit vectors are converted only on the CPU. Lengths go into a separate array
                // during the first pass, so the second pass only rescales to 0–1.
                if (BitDepth == BitDepth.Bpp64)
                {
                    var magnitudes = new double[planes, height, width];
                    var minMagnitude = double.MaxValue;
                    var maxMagnitude = double.MinValue;
                    var source = (double[, ,])Data;
                    var target = (double[, ,])spatialPicture.Data;
                    var plane = 0;
                    var planeX = 0;
                    var planeY = 1;
                    while (plane < planes)
                    {
                        for (var y = 0; y < height; y++)
                        {
                            for (var x = 0; x < width; x++)
                            {
                                // The length is √(x² + y²) from the paired planes. Example:
                                // components 3 and 4 give 5.
                                var magnitude = System.Math.Sqrt(MathUtils.Sqr(source[planeX, y, x]) + MathUtils.Sqr(source[planeY, y, x]));
                                if (magnitude < minMagnitude)
                                {
                                    minMagnitude = magnitude;
                                }
                                if (magnitude > maxMagnitude)
                                {
                                    maxMagnitude = magnitude;
                                }
                                magnitudes[plane, y, x] = magnitude;
                            }
                        }
                        plane++;
                        planeX += 2;
                        planeY += 2;
                    }
                    double scale, offset;
                    // Every length is mapped through one scale and offset derived from the overall
                    // minimum and maximum, into 0–1 for double output.
                    LinearTransform.GetScaleOffset(minMagnitude, maxMagnitude, 0, 1, out scale, out offset);
                    for (plane = 0; plane < planes; plane++)
                    {
                        for (var y = 0; y < height; y++)
                        {
                            for (var x = 0; x < width; x++)
                            {
                                target[plane, y, x] = magnitudes[plane, y, x] * scale + offset;
                            }
                        }
                    }
                    return spatialPicture;
                }

                switch (BitDepth)
                {
                    case BitDepth.Bpp8:
                    {
                        // Lengths of integer and float data are kept as float in a temporary array
                        // the size of the output.
                        var magnitudes = new float[planes, height, width];
                        var minMagnitude = float.MaxValue;
                        var maxMagnitude = float.MinValue;
                        var source = (short[, ,])Data;
                        var target = (byte[, ,])spatialPicture.Data;
                        var plane = 0;
                        var planeX = 0;
                        var planeY = 1;
                        while (plane < planes)
                        {
                            for (var y = 0; y < height; y++)
                            {
                                for (var x = 0; x < width; x++)
                                {
                                    // The short components are widened to int before squaring so
                                    // the squares are not formed in short.
                                    var magnitude = (float)System.Math.Sqrt(MathUtils.Sqr((int)source[planeX, y, x]) + MathUtils.Sqr((int)source[planeY, y, x]));
                                    if (magnitude < minMagnitude)
                                    {
                                        minMagnitude = magnitude;
                                    }
                                    if (magnitude > maxMagnitude)
                                    {
                                        maxMagnitude = magnitude;
                                    }
                                    magnitudes[plane, y, x] = magnitude;
                                }
                            }
                            plane++;
                            planeX += 2;
                            planeY += 2;
                        }
                        double scale, offset;
                        // The length range maps to 0–255. The results are rounded before the byte
                        // cast.
                        LinearTransform.GetScaleOffset(minMagnitude, maxMagnitude, 0, 255, out scale, out offset);
                        for (plane = 0; plane < planes; plane++)
                        {
                            for (var y = 0; y < height; y++)
                            {
                                for (var x = 0; x < width; x++)
                                {
                                    target[plane, y, x] = (byte)System.Math.Round(magnitudes[plane, y, x] * scale + offset);
                                }
                            }
                        }
                        break;
                    }
                    case BitDepth.Bpp16:
                    {
                        var magnitudes = new float[planes, height, width];
                        var minMagnitude = float.MaxValue;
                        var maxMagnitude = float.MinValue;
                        var source = (int[, ,])Data;
                        var target = (ushort[, ,])spatialPicture.Data;
                        var plane = 0;
                        var planeX = 0;
                        var planeY = 1;
                        while (plane < planes)
                        {
                            for (var y = 0; y < height; y++)
                            {
                                for (var x = 0; x < width; x++)
                                {
                                    var magnitude = (float)System.Math.Sqrt(MathUtils.Sqr(source[planeX, y, x]) + MathUtils.Sqr(source[planeY, y, x]));
                                    if (magnitude < minMagnitude)
                                    {
                                        minMagnitude = magnitude;
                                    }
                                    if (magnitude > maxMagnitude)
                                    {
                                        maxMagnitude = magnitude;
                                    }
                                    magnitudes[plane, y, x] = magnitude;
                                }
                            }
                            plane++;
                            planeX += 2;
                            planeY += 2;
                        }
                        double scale, offset;
                        // 16-bit output maps the length range to 0–65535.
                        LinearTransform.GetScaleOffset(minMagnitude, maxMagnitude, 0, 65535, out scale, out offset);
                        for (plane = 0; plane < planes; plane++)
                        {
                            for (var y = 0; y < height; y++)
                            {
                                for (var x = 0; x < width; x++)
                                {
                                    target[plane, y, x] = (ushort)System.Math.Round(magnitudes[plane, y, x] * scale + offset);
                                }
                            }
                        }
                        break;
                    }
                    case BitDepth.Bpp32:
                    {
                        var magnitudes = new float[planes, height, width];
                        var minMagnitude = float.MaxValue;
                        var maxMagnitude = float.MinValue;
                        var source = (float[, ,])Data;
                        var target = (float[, ,])spatialPicture.Data;
                        var plane = 0;
                        var planeX = 0;
                        var planeY = 1;
                        while (plane < planes)
                        {
                            for (var y = 0; y < height; y++)
                            {
                                for (var x = 0; x < width; x++)
                                {
                                    var magnitude = (float)System.Math.Sqrt(MathUtils.Sqr(source[planeX, y, x]) + MathUtils.Sqr(source[planeY, y, x]));
                                    if (magnitude < minMagnitude)
                                    {
                                        minMagnitude = magnitude;
                                    }
                                    if (magnitude > maxMagnitude)
                                    {
                                        maxMagnitude = magnitude;
                                    }
                                    magnitudes[plane, y, x] = magnitude;
                                }
                            }
                            plane++;
                            planeX += 2;
                            planeY += 2;
                        }
                        double scale, offset;
                        // Float output maps the length range to 0–1 without rounding.
                        LinearTransform.GetScaleOffset(minMagnitude, maxMagnitude, 0, 1, out scale, out offset);
                        for (plane = 0; plane < planes; plane++)
                        {
                            for (var y = 0; y < height; y++)
                            {
                                for (var x = 0; x < width; x++)
                                {
                                    target[plane, y, x] = (float)(magnitudes[plane, y, x] * scale + offset);
                                }
                            }
                        }
                        break;
                    }
                }
            }
            return spatialPicture;
        }

        // Methods

        public GradientPicture Clamp(ProcessingOptions processingOptions = null)
        {
            return Clamp(false, processingOptions);
        }

        /// <summary>
        /// With inPlace false, a fresh picture with the same properties receives the clamped data.
        /// Otherwise this picture is both source and target. The clamping itself is done by
        /// PictureData.
        /// </summary>
        public GradientPicture Clamp(bool inPlace, ProcessingOptions processingOptions = null)
        {
            GradientPicture picture;
            if (!inPlace)
            {
                picture = new GradientPicture((GradientPictureProperties)GetProperties(), processingOptions);
            }
            else
            {
                picture = this;
            }
            PictureData.Clamp(picture.PictureData, processingOptions);
            return picture;
        }

        public GradientPicture Normalize(ProcessingOptions processingOptions = null)
        {
            return Normalize(false, processingOptions);
        }

        /// <summary>
        /// Normalizes into a new picture built from this picture's properties, or into this picture
        /// when inPlace is true. The new picture only receives the properties;
        /// PictureData.Normalize fills its data from this picture.
        /// </summary>
        public GradientPicture Normalize(bool inPlace, ProcessingOptions processingOptions = null)
        {
            GradientPicture picture;
            if (!inPlace)
            {
                picture = new GradientPicture(this, processingOptions);
            }
            else
            {
                picture = this;
            }
            PictureData.Normalize(picture._pictureData, processingOptions);
            return picture;
        }

        /// <summary>
        /// The typed overloads pass an explicit target range to PictureData. The parameter type
        /// matches a bit depth: short for 8-bit, int for 16-bit, float and double for the floating
        /// depths.
        /// </summary>
        public GradientPicture Normalize(short minValue, short maxValue, bool inPlace = false, ProcessingOptions processingOptions = null)
        {
            GradientPicture picture;
            if (!inPlace)
            {
                picture = new GradientPicture(this, processingOptions);
            }
            else
            {
                picture = this;
            }
            PictureData.Normalize(picture._pictureData, minValue, maxValue, processingOptions);
            return picture;
        }

        public GradientPicture Normalize(int minValue, int maxValue, bool inPlace = false, ProcessingOptions processingOptions = null)
        {
            GradientPicture picture;
            if (!inPlace)
            {
                picture = new GradientPicture(this, processingOptions);
            }
            else
            {
                picture = this;
            }
            PictureData.Normalize(picture._pictureData, minValue, maxValue, processingOptions);
            return picture;
        }

        public GradientPicture Normalize(float minValue, float maxValue, bool inPlace = false, ProcessingOptions processingOptions = null)
        {
            GradientPicture picture;
            if (!inPlace)
            {
                picture = new GradientPicture(this, processingOptions);
            }
            else
            {
                picture = this;
            }
            PictureData.Normalize(picture._pictureData, minValue, maxValue, processingOptions);
            return picture;
        }

        public GradientPicture Normalize(double minValue, double maxValue, bool inPlace = false, ProcessingOptions processingOptions = null)
        {
            GradientPicture picture;
            if (!inPlace)
            {
                picture = new GradientPicture(this, processingOptions);
            }
            else
            {
                picture = this;
            }
            PictureData.Normalize(picture._pictureData, minValue, maxValue, processingOptions);
            return picture;
        }

        /// <summary>
        /// Applies value × scale + offset through PictureData, into a new or the same picture.
        /// clamp is passed through unchanged and defaults to true.
        /// </summary>
        public GradientPicture ScaleOffset(LinearTransform transform, bool inPlace = false, bool clamp = true, ProcessingOptions processingOptions = null)
        {
            GradientPicture picture;
            if (!inPlace)
            {
                picture = new GradientPicture(this, processingOptions);
            }
            else
            {
                picture = this;
            }
            PictureData.ScaleOffset(picture.PictureData, transform, clamp, processingOptions);
            return picture;
        }

        /// <summary>
        /// Same as the LinearTransform overload, but with the scale and offset given directly.
        /// </summary>
        public GradientPicture ScaleOffset(double scale, double offset, bool inPlace = false, bool clamp = true, ProcessingOptions processingOptions = null)
        {
            GradientPicture picture;
            if (!inPlace)
            {
                picture = new GradientPicture(this, processingOptions);
            }
            else
            {
                picture = this;
            }
            PictureData.ScaleOffset(picture.PictureData, scale, offset, clamp, processingOptions);
            return picture;
        }

        /// <summary>
        /// Both pictures must pass the picture checks. The error is computed by PictureData with
        /// the chosen metric.
        /// </summary>
        public static double ComputeError(GradientPicture pictureA, GradientPicture pictureB, ErrorMetric errorMetric, ProcessingOptions processingOptions = null)
        {
            Checks.CheckPicture(pictureA, true);
            Checks.CheckPicture(pictureB, true);
            return PictureData.ComputeError(pictureA.PictureData, pictureB.PictureData, errorMetric, processingOptions);
        }

        /// <summary>
        /// Compares the data of both pictures through PictureData, using the given tolerance, which
        /// defaults to 0.
        /// </summary>
        public static bool EqualsContent(GradientPicture pictureA, GradientPicture pictureB, double tolerance = 0, ProcessingOptions processingOptions = null)
        {
            Checks.CheckPicture(pictureA, true);
            Checks.CheckPicture(pictureB, true);
            return PictureData.EqualsContent(pictureA.PictureData, pictureB.PictureData, tolerance, processingOptions);
        }

        /// <summary>
        /// Overwrites every sample of an 8-bit-depth picture with processPixel(plane, y, x), which
        /// returns a short. The overload for the picture's depth must be used, or the depth check
        /// fails.
        /// </summary>
        public void Process(Func<int, int, int, short> processPixel, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(IsDisposed);
            CalneDor.Core.Checks.CheckEqual(BitDepth, BitDepth.Bpp8);
            CalneDor.Core.Checks.CheckNotNull(processPixel);
            // Pictures outside memory are moved into memory for the loop and moved back to their
            // original location afterwards. A GPU or cached picture therefore ends where it
            // started.
            var location = Location;
            if (location != PictureLocation.Memory)
            {
                Relocate(PictureLocation.Memory, processingOptions);
            }
            var width = Width;
            var height = Height;
            var data = (short[, ,])Data;
            for (var plane = 0; plane < Planes; plane++)
            {
                for (var y = 0; y < height; y++)
                {
                    for (var x = 0; x < width; x++)
                    {
                        data[plane, y, x] = processPixel(plane, y, x);
                    }
                }
            }
            // Planes is read on each loop test. The callback writes straight into the memory
            // array, so it must not reallocate the picture.
            if (location != PictureLocation.Memory)
            {
                Relocate(location, processingOptions);
            }
        }

        /// <summary>
        /// 16-bit-depth variant: the callback returns int samples.
        /// </summary>
        public void Process(Func<int, int, int, int> processPixel, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(IsDisposed);
            CalneDor.Core.Checks.CheckEqual(BitDepth, BitDepth.Bpp16);
            CalneDor.Core.Checks.CheckNotNull(processPixel);
            var location = Location;
            if (location != PictureLocation.Memory)
            {
                Relocate(PictureLocation.Memory, processingOptions);
            }
            var width = Width;
            var height = Height;
            var data = (int[, ,])Data;
            for (var plane = 0; plane < Planes; plane++)
            {
                for (var y = 0; y < height; y++)
                {
                    for (var x = 0; x < width; x++)
                    {
                        data[plane, y, x] = processPixel(plane, y, x);
                    }
                }
            }
            if (location != PictureLocation.Memory)
            {
                Relocate(location, processingOptions);
            }
        }

        /// <summary>
        /// 32-bit-depth variant: the callback returns float samples.
        /// </summary>
        public void Process(Func<int, int, int, float> processPixel, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(IsDisposed);
            CalneDor.Core.Checks.CheckEqual(BitDepth, BitDepth.Bpp32);
            CalneDor.Core.Checks.CheckNotNull(processPixel);
            var location = Location;
            if (location != PictureLocation.Memory)
            {
                Relocate(PictureLocation.Memory, processingOptions);
            }
            var width = Width;
            var height = Height;
            var data = (float[, ,])Data;
            for (var plane = 0; plane < Planes; plane++)
            {
                for (var y = 0; y < height; y++)
                {
                    for (var x = 0; x < width; x++)
                    {
                        data[plane, y, x] = processPixel(plane, y, x);
                    }
                }
            }
            if (location != PictureLocation.Memory)
            {
                Relocate(location, processingOptions);
            }
        }

        /// <summary>
        /// 64-bit-depth variant: the callback returns double samples.
        /// </summary>
        public void Process(Func<int, int, int, double> processPixel, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(IsDisposed);
            CalneDor.Core.Checks.CheckEqual(BitDepth, BitDepth.Bpp64);
            CalneDor.Core.Checks.CheckNotNull(processPixel);
            var location = Location;
            if (location != PictureLocation.Memory)
            {
                Relocate(PictureLocation.Memory, processingOptions);
            }
            var width = Width;
            var height = Height;
            var data = (double[, ,])Data;
            for (var plane = 0; plane < Planes; plane++)
            {
                for (var y = 0; y < height; y++)
                {
                    for (var x = 0; x < width; x++)
                    {
                        data[plane, y, x] = processPixel(plane, y, x);
                    }
                }
            }
            if (location != PictureLocation.Memory)
            {
                Relocate(location, processingOptions);
            }
        }

        /// <summary>
        /// Fills every plane with one value. The short is divided by 255 into the normalized double
        /// form that the double[] overload passes to PictureData. Example: 51 becomes 0.2. The null
        /// mask and mask value 1 apply the fill everywhere.
        /// </summary>
        public void Clear(short value, ProcessingOptions processingOptions = null)
        {
            var doubles = Enumerable.Repeat(value / 255.0, Planes).ToArray();
            SpatialPicture spatialPicture = null;
            Clear(doubles, spatialPicture, 1, processingOptions);
        }

        /// <summary>
        /// The int value is normalized by 65535 before filling. Example: 13107 becomes 0.2.
        /// </summary>
        public void Clear(int value, ProcessingOptions processingOptions = null)
        {
            var doubles = Enumerable.Repeat(value / 65535.0, Planes).ToArray();
            SpatialPicture spatialPicture = null;
            Clear(doubles, spatialPicture, 1, processingOptions);
        }

        /// <summary>
        /// The float is converted by Color.GetValue64 to the same double scale.
        /// </summary>
        public void Clear(float value, ProcessingOptions processingOptions = null)
        {
            var doubles = Enumerable.Repeat(Color.GetValue64(value), Planes).ToArray();
            SpatialPicture spatialPicture = null;
            Clear(doubles, spatialPicture, 1, processingOptions);
        }

        /// <summary>
        /// Double values are passed through unchanged.
        /// </summary>
        public void Clear(double value, ProcessingOptions processingOptions = null)
        {
            var doubles = Enumerable.Repeat(value, Planes).ToArray();
            SpatialPicture spatialPicture = null;
            Clear(doubles, spatialPicture, 1, processingOptions);
        }

        /// <summary>
        /// Per-plane fill values are normalized by 255. An optional spatial mask restricts the fill
        /// to pixels whose value matches maskValue, converted with Color.GetValue64 to the same
        /// scale.
        /// </summary>
        public void Clear(short[] values, SpatialPicture mask = null, byte maskValue = 255, ProcessingOptions processingOptions = null)
        {
            PictureData pictureD = PictureData;
            var doubles = (from a in values select a / 255.0).ToArray();
            PictureData pictureD1 = mask != null ? mask.PictureData : null;
            pictureD.Clear(doubles, pictureD1, Color.GetValue64(maskValue), processingOptions);
        }

        /// <summary>
        /// Per-plane int values are normalized by 65535, and the ushort mask value is converted
        /// with Color.GetValue64.
        /// </summary>
        public void Clear(int[] values, SpatialPicture mask = null, ushort maskValue = 65535, ProcessingOptions processingOptions = null)
        {
            PictureData pictureD = PictureData;
            var doubles = (from a in values select a / 65535.0).ToArray();
            PictureData pictureD1 = mask != null ? mask.PictureData : null;
            pictureD.Clear(doubles, pictureD1, Color.GetValue64(maskValue), processingOptions);
        }

        /// <summary>
        /// Float values and the mask value both go through Color.GetValue64 before reaching
        /// PictureData.
        /// </summary>
        public void Clear(float[] values, SpatialPicture mask = null, float maskValue = 1, ProcessingOptions processingOptions = null)
        {
            var doubles = values.Select(Color.GetValue64).ToArray();
            var pictureD = mask != null ? mask.PictureData : null;
            var maskValues = Color.GetValue64(maskValue);
            PictureData.Clear(doubles, pictureD, maskValues, processingOptions);
        }

        /// <summary>
        /// The values and mask value are already in the double form and are passed through
        /// unchanged.
        /// </summary>
        public void Clear(double[] values, SpatialPicture mask = null, double maskValue = 1, ProcessingOptions processingOptions = null)
        {
            var pictureD = mask != null ? mask.PictureData : null;
            var maskValues = maskValue;
            PictureData.Clear(values, pictureD, maskValues, processingOptions);
        }

        /// <summary>
        /// Copies a rectangle of size from locationSource to locationTarget for all planes. Unlike
        /// the whole-picture CopyTo, the two pictures must share a location but not dimensions, so
        /// a region can be copied into a larger picture.
        /// </summary>
        public void CopyTo(GradientPicture pictureTarget, IntegerPoint locationSource, IntegerPoint locationTarget, IntegerSize size, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(ReferenceEquals(this, pictureTarget));
            CalneDor.Core.Checks.CheckFalse(IsCached);
            Checks.CheckPicture(pictureTarget, true);
            CalneDor.Core.Checks.CheckTrue(IsCompatibleWith(pictureTarget, PictureComparisons.BitDepth | PictureComparisons.Domain | PictureComparisons.Location | PictureComparisons.Planes));
            var pictureData = PictureData;
            var pictureD = pictureTarget.PictureData;
            pictureData.CopyTo(pictureD, locationSource, locationTarget, size, processingOptions);
        }

        /// <summary>
        /// Copies a rectangle from one plane into another. ToRepresentativePicture uses this to
        /// stack x and y components and ExtractPlane uses it to pull out a single plane.
        /// </summary>
        public void CopyTo(GradientPicture pictureTarget, int planeSource, int planeTarget, IntegerPoint locationSource, IntegerPoint locationTarget, IntegerSize size, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(ReferenceEquals(this, pictureTarget));
            CalneDor.Core.Checks.CheckFalse(IsCached);
            Checks.CheckPicture(pictureTarget, true);
            CalneDor.Core.Checks.CheckTrue(IsCompatibleWith(pictureTarget, PictureComparisons.BitDepth | PictureComparisons.Domain | PictureComparisons.Location | PictureComparisons.Planes));
            var pictureData = PictureData;
            var pictureD = pictureTarget.PictureData;
            pictureData.CopyTo(pictureD, planeSource, planeTarget, locationSource, locationTarget, size, processingOptions);
        }

        /// <summary>
        /// Returns a new picture holding one plane copied to plane 0. The plane index must lie
        /// between 0 and Planes − 1.
        /// </summary>
        public GradientPicture ExtractPlane(int plane, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(IsCached);
            CalneDor.Core.Checks.CheckBounds(plane, 0, Planes - 1, false);
            var gradientPictureProperty = (GradientPictureProperties)GetProperties();
            // Setting the colour space to gray on the copied properties gives the new picture a
            // single plane, ready to receive the copied data.
            gradientPictureProperty.SetColorSpace(ColorSpace.Gray);
            var gradientPicture = new GradientPicture(gradientPictureProperty);
            CopyTo(gradientPicture, plane, 0, IntegerPoint.Zero, IntegerPoint.Zero, Size, processingOptions);
            return gradientPicture;
        }

        // Min max

        public void GetMinMaxValues(out short minValue, out short maxValue, ProcessingOptions processingOptions = null)
        {
            PictureData.GetMinMaxValues(out minValue, out maxValue, processingOptions);
        }

        public void GetMinMaxValues(out int minValue, out int maxValue, ProcessingOptions processingOptions = null)
        {
            PictureData.GetMinMaxValues(out minValue, out maxValue, processingOptions);
        }

        public void GetMinMaxValues(out float minValue, out float maxValue, ProcessingOptions processingOptions = null)
        {
            PictureData.GetMinMaxValues(out minValue, out maxValue, processingOptions);
        }

        public void GetMinMaxValues(out double minValue, out double maxValue, ProcessingOptions processingOptions = null)
        {
            PictureData.GetMinMaxValues(out minValue, out maxValue, processingOptions);
        }

        /// <summary>
        /// Returns the scale and offset computed by PictureData. ToSpatialPicture and
        /// ToRepresentativePicture use them to map gradient values into a spatial range.
        /// </summary>
        public LinearTransform GetNormalizingTransform(ProcessingOptions processingOptions = null)
        {
            return PictureData.GetNormalizingTransform(processingOptions);
        }

        // Location

        public void Relocate(int deviceIdTarget, ProcessingOptions processingOptions = null)
        {
            PictureData.Relocate(deviceIdTarget, processingOptions);
        }

        /// <summary>
        /// Moves this picture's data to another location in place. A copy of the properties carries
        /// the new location, and PictureData is told not to create new data.
        /// </summary>
        public void Relocate(PictureLocation targetLocation, ProcessingOptions processingOptions = null, bool flush = false)
        {
            var properties = GetProperties();
            properties.Location = targetLocation;
            PictureData.Relocate(properties, false, flush, processingOptions);
        }

        /// <summary>
        /// Creates a relocated copy wrapped in a new picture through the private constructor,
        /// leaving this picture where it is.
        /// </summary>
        public GradientPicture RelocateNew(PictureLocation targetLocation, ProcessingOptions processingOptions = null)
        {
            var properties = GetProperties();
            properties.Location = targetLocation;
            return new GradientPicture(PictureData.Relocate(properties, true, true, processingOptions));
        }

        #endregion
    }
}
