/*
 * Resizes a spatial picture with a chosen kernel in two separable passes. Rows are first resampled
 * horizontally into a temporary picture that is targetWidth wide and source.Height tall. Its
 * columns are then resampled vertically into the output picture. Before each pass, RunProcessing
 * builds one list of weighted source taps per target coordinate, using the kernel and radius that
 * GetFilter picks. It then applies those lists to every plane, divides each sum by its tap weights
 * and clamps it to the sample range of the bit depth. One progress counter spans both passes, and
 * the temporary picture is disposed however processing ends.
 */
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging.Commands;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Licensing;
using MathNet.Numerics;
using System;

namespace CalneDor.Base.Imaging.Jobs
{
    public sealed class CustomResizerJob : ResizerJob
    {

        /// <summary>
        /// One tap of a resampling filter: the source column or row index to read and the kernel
        /// weight applied to it.
        /// </summary>
        private struct WeightedTap
        {
            public int Index;
            public double Weight;
        }

        /// <summary>
        /// Tap list for one target coordinate. Taps is allocated for the whole window, but only the
        /// first TapCount entries are filled. WeightSum totals those weights and divides the
        /// accumulated sum, so taps dropped at the picture edges do not darken the result.
        /// </summary>
        private struct PixelContribution
        {
            public int TapCount;
            public WeightedTap[] Taps;
            public double WeightSum;
        }

        /// <summary>
        /// Same flags that SupportedBitDepths returns, exposed as a constant.
        /// </summary>
        public const BitDepths BitDepthSupport = BitDepths.Bpp8 | BitDepths.Bpp16 | BitDepths.Bpp32;

        /// <summary>
        /// Same flags that SupportedColorSpaces returns, exposed as a constant.
        /// </summary>
        public const ColorSpaces ColorSpaceSupport = ColorSpaces.Gray | ColorSpaces.Rgb | ColorSpaces.Lab;

        /// <summary>
        /// Upper limit on target area, 2^28 pixels (for example 16384 by 16384). CanResize compares
        /// against this value written as a double literal.
        /// </summary>
        private const long MaxTargetPixels = 268435456L;

        /// <summary>
        /// Same value the resizingFilterType field starts with.
        /// </summary>
        private const ResizingFilterType DefaultFilterType = ResizingFilterType.Linear;

        /// <summary>
        /// Value of the cubic B-spline at zero; CubicBSplineFilter uses the same 2/3 inline.
        /// </summary>
        private const double CubicBSplineConstant = 2.0 / 3.0;

        /// <summary>
        /// B and C parameters of the Mitchell kernel. With both at 1/3 they give the literal
        /// coefficients in MitchellFilter, for example 12 - 9B - 6C = 7 for the cubic term of the
        /// inner piece.
        /// </summary>
        private const double MitchellB = 1.0 / 3.0;

        private const double MitchellC = 1.0 / 3.0;

        /// <summary>
        /// Reciprocal of the Lanczos8 radius; Lanczos8Filter divides by 8.0 directly, which is the
        /// same factor.
        /// </summary>
        private const double Lanczos8Scale = 0.125;

        public override BitDepths SupportedBitDepths
        {
            get
            {
                return BitDepths.Bpp8 | BitDepths.Bpp16 | BitDepths.Bpp32;
            }
        }

        public override ColorSpaces SupportedColorSpaces
        {
            get
            {
                return ColorSpaces.Gray | ColorSpaces.Rgb | ColorSpaces.Lab;
            }
        }

        /// <summary>
        /// Kernel used by RunProcessing. RunProcessing reads it from this job instance, not from
        /// the CustomResizerJobData passed in, so the filter choice must be set here to take
        /// effect.
        /// </summary>
        public ResizingFilterType ResizingFilterType
        {
            get
            {
                return resizingFilterType;
            }
            set
            {
                resizingFilterType = value;
            }
        }

        /// <summary>
        /// Weight for a sample at signed distance x. The distance is in source pixels when
        /// upscaling and in target pixels when downscaling.
        /// </summary>
        private delegate double FilterKernel(double x);

        public CustomResizerJob()
        {
        }

        /// <summary>
        /// Accepts any positive source size and any target whose pixel count is at most 2^28. The
        /// target dimensions are not checked for sign here; the ResizerJobData setters guard them.
        /// </summary>
        public override bool CanResize(int sourceWidth, int sourceHeight, int targetWidth, int targetHeight)
        {
            if (sourceWidth <= 0)
            {
                return false;
            }
            if (sourceHeight <= 0)
            {
                return false;
            }
            // Multiplying as doubles keeps the product from overflowing int. For example, 100000
            // by 100000 is 1e10, which int cannot hold.
            if ((double)targetWidth * (double)targetHeight > 268435456.0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the resize. The input must be a SpatialPicture and data a CustomResizerJobData; the
        /// target size comes from the data. A stop request makes the method return early, leaving
        /// the output partly written.
        /// </summary>
        protected override void RunProcessing(object data)
        {
            CheckInputs(1, 1, 0, 1, new PictureDomain[0]);
            Checks.CheckType(data, typeof(CustomResizerJobData), false);
            CustomResizerJobData jobData = (CustomResizerJobData)data;
            SpatialPicture source = (SpatialPicture)InputPicture;
            // Output keeps the source color space, bit depth and plane count. The second pass
            // writes targetHeight rows by targetWidth columns into it.
            SpatialPicture output = (SpatialPicture)GetOutputPicture(source.ColorSpace, source.BitDepth, PreferredSize.First, PreferredResolution.First, source.Planes);
            int targetWidth = jobData.TargetWidth;
            int targetHeight = jobData.TargetHeight;
            long progress = 0L;
            // One progress unit per plane and source row in the first pass, plus one per plane and
            // target column in the second. For 3 planes, height 100 and target width 50 this is 3
            // * 150 = 450.
            long progressTotal = source.Planes * (source.Height + targetWidth);
            // Status and stop checks run every progressStep units, about ten times per job; 450
            // units gives a step of 45. The Max keeps the step at least 1, so the modulo below
            // never divides by zero.
            long progressStep = System.Math.Max((int)System.Math.Ceiling((double)progressTotal / 10.0), 1);
            FilterKernel kernel;
            double kernelRadius;
            // Sets kernel and kernelRadius, the distance beyond which the kernel is zero. An
            // unknown filter type throws before any work is done.
            GetFilter(this.resizingFilterType, out kernel, out kernelRadius);
            // Holds the horizontally resampled rows: targetWidth columns for every source row,
            // indexed [plane, row, x].
            SpatialPicture intermediate = new SpatialPicture(source.ColorSpace, source.BitDepth, targetWidth, source.Height);
            // A scale above 1 enlarges and below 1 shrinks; each axis picks its own tap-building
            // branch from its scale.
            double scaleX = (double)targetWidth / (double)source.Width;
            double scaleY = (double)targetHeight / (double)source.Height;
            // One contribution list per target column, shared by every row and plane of the first
            // pass.
            PixelContribution[] contributions = new PixelContribution[targetWidth];
            try
            {
                int target;
                // Downscaling: the kernel is stretched by 1 / scaleX, so each target pixel
                // averages all the source pixels it covers instead of sampling only a few.
                if (scaleX < 1.0)
                {
                    // Half-width of the window in source pixels; shrinking 400 to 100 with Linear
                    // (radius 1) gives 4.
                    double width = kernelRadius / scaleX;
                    target = 0;
                    while (target < targetWidth)
                    {
                        contributions[target].TapCount = 0;
                        // Room for every integer in a window of width 2 * width, for example 9
                        // taps for width 4.
                        contributions[target].Taps = new WeightedTap[(int)System.Math.Floor(2.0 * width + 1.0)];
                        contributions[target].WeightSum = 0.0;
                        // Centre of this target pixel in source coordinates; source pixel i has
                        // its centre at i + 0.5.
                        double center = ((double)target + 0.5) / scaleX;
                        // The cast truncates toward zero, so a negative window end is rounded up
                        // rather than down.
                        int left = (int)(center - width);
                        int right = (int)(center + width);
                        for (int i = left; i <= right; i++)
                        {
                            // Distance is scaled back to target-pixel units before calling the
                            // kernel. For 400 to 100 with Linear, target 0 has centre 2.0 and
                            // window -2..6. Sources 0 to 5 get 0.625, 0.875, 0.875, 0.625, 0.375
                            // and 0.125, summing to 3.5, and source 6 gets 0.
                            double weight = kernel((center - (double)i - 0.5) * scaleX);
                            // Weights near zero are left out, which keeps the lists short for
                            // kernels that are zero over much of their window.
                            if (!Precision.AlmostEqual(weight, 0.0))
                            {
                                // Source indices outside 0..Width-1 are dropped, not clamped or
                                // mirrored. In the example above, sources -2 and -1 would have
                                // added 0.125 and 0.375. Dividing by the smaller WeightSum of 3.5
                                // instead of 4 keeps edge pixels at full brightness.
                                if (i >= 0)
                                {
                                    if (i < source.Width)
                                    {
                                        contributions[target].Taps[contributions[target].TapCount].Index = i;
                                        contributions[target].Taps[contributions[target].TapCount].Weight = weight;
                                        contributions[target].WeightSum += weight;
                                        contributions[target].TapCount++;
                                    }
                                }
                            }
                        }
                        // Polled once per target column while building taps; returning here still
                        // runs the finally block.
                        if (base.CheckStop())
                        {
                            return;
                        }
                        target++;
                    }
                }
                else
                {
                    // Upscaling or equal size: the kernel is used at source pixel spacing, so each
                    // target pixel interpolates between its nearest source neighbours.
                    target = 0;
                    while (target < targetWidth)
                    {
                        contributions[target].TapCount = 0;
                        contributions[target].Taps = new WeightedTap[(int)System.Math.Floor(2.0 * kernelRadius + 1.0)];
                        contributions[target].WeightSum = 0.0;
                        double center = ((double)target + 0.5) / scaleX;
                        // Floor and Ceiling round the window outward, so no source pixel within
                        // kernelRadius of the centre is missed.
                        int left = (int)System.Math.Floor(center - kernelRadius);
                        int right = (int)System.Math.Ceiling(center + kernelRadius);
                        for (int i = left; i <= right; i++)
                        {
                            // For 100 to 200 with Linear, target 3 has centre 1.75 and window
                            // 0..3. Source 1 gets 0.75 and source 2 gets 0.25, while sources 0 and
                            // 3 get 0, so WeightSum is 1.
                            double weight = kernel(center - (double)i - 0.5);
                            if (!Precision.AlmostEqual(weight, 0.0))
                            {
                                if (i >= 0)
                                {
                                    if (i < source.Width)
                                    {
                                        contributions[target].Taps[contributions[target].TapCount].Index = i;
                                        contributions[target].Taps[contributions[target].TapCount].Weight = weight;
                                        contributions[target].WeightSum += weight;
                                        contributions[target].TapCount++;
                                    }
                                }
                            }
                        }
                        if (base.CheckStop())
                        {
                            return;
                        }
                        target++;
                    }
                }
                // First pass: each source row is resampled horizontally into the intermediate
                // picture. The cases repeat the same loop for each sample type.
                switch (source.BitDepth)
                {
                    case BitDepth.Bpp8:
                        {
                            byte[,,] sourceData = (byte[,,])source.Data;
                            byte[,,] intermediateData = (byte[,,])intermediate.Data;
                            for (int plane = 0; plane < source.Planes; plane++)
                            {
                                for (int row = 0; row < source.Height; row++)
                                {
                                    for (int x = 0; x < targetWidth; x++)
                                    {
                                        double sum = 0.0;
                                        // Weighted sum over the precomputed taps of column x; the
                                        // same taps serve every row and plane.
                                        for (int i = 0; i < contributions[x].TapCount; i++)
                                        {
                                            int index = contributions[x].Taps[i].Index;
                                            double weight = contributions[x].Taps[i].Weight;
                                            if (!Precision.AlmostEqual(weight, 0.0))
                                            {
                                                sum += (double)sourceData[plane, row, index] * weight;
                                            }
                                        }
                                        // Divides by the weight sum, rounds, then clamps to
                                        // 0..255. Kernels with negative lobes (Quadratic,
                                        // Mitchell, Catmull-Rom, cubic convolution, Lanczos) can
                                        // overshoot the input range near sharp edges.
                                        intermediateData[plane, row, x] = (byte)System.Math.Min(System.Math.Max(System.Math.Round(sum / contributions[x].WeightSum), 0.0), 255.0);
                                    }
                                    // Progress advances once per row. With a step of 45, stop is
                                    // polled and status posted at units 0, 45, 90 and so on,
                                    // counted across planes and both passes.
                                    if (progress % progressStep == 0L)
                                    {
                                        if (base.CheckStop())
                                        {
                                            return;
                                        }
                                        base.UpdateStatus(progress, progressTotal, "", "");
                                    }
                                    progress += 1L;
                                }
                            }
                            break;
                        }
                    case BitDepth.Bpp16:
                        {
                            ushort[,,] sourceData = (ushort[,,])source.Data;
                            ushort[,,] intermediateData = (ushort[,,])intermediate.Data;
                            for (int plane = 0; plane < source.Planes; plane++)
                            {
                                for (int row = 0; row < source.Height; row++)
                                {
                                    for (int x = 0; x < targetWidth; x++)
                                    {
                                        double sum = 0.0;
                                        for (int i = 0; i < contributions[x].TapCount; i++)
                                        {
                                            int index = contributions[x].Taps[i].Index;
                                            double weight = contributions[x].Taps[i].Weight;
                                            if (!Precision.AlmostEqual(weight, 0.0))
                                            {
                                                sum += (double)sourceData[plane, row, index] * weight;
                                            }
                                        }
                                        // Same normalisation as the 8-bit case, clamped to
                                        // 0..65535.
                                        intermediateData[plane, row, x] = (ushort)System.Math.Min(System.Math.Max(System.Math.Round(sum / contributions[x].WeightSum), 0.0), 65535.0);
                                    }
                                    if (progress % progressStep == 0L)
                                    {
                                        if (base.CheckStop())
                                        {
                                            return;
                                        }
                                        base.UpdateStatus(progress, progressTotal, "", "");
                                    }
                                    progress += 1L;
                                }
                            }
                            break;
                        }
                    case BitDepth.Bpp32:
                        {
                            float[,,] sourceData = (float[,,])source.Data;
                            float[,,] intermediateData = (float[,,])intermediate.Data;
                            for (int plane = 0; plane < source.Planes; plane++)
                            {
                                for (int row = 0; row < source.Height; row++)
                                {
                                    for (int x = 0; x < targetWidth; x++)
                                    {
                                        double sum = 0.0;
                                        for (int i = 0; i < contributions[x].TapCount; i++)
                                        {
                                            int index = contributions[x].Taps[i].Index;
                                            double weight = contributions[x].Taps[i].Weight;
                                            if (!Precision.AlmostEqual(weight, 0.0))
                                            {
                                                sum += (double)sourceData[plane, row, index] * weight;
                                            }
                                        }
                                        // Floating-point results are not rounded; they are clamped
                                        // to 0..1, so any overshoot is cut to that range.
                                        intermediateData[plane, row, x] = (float)System.Math.Min(System.Math.Max(sum / contributions[x].WeightSum, 0.0), 1.0);
                                    }
                                    if (progress % progressStep == 0L)
                                    {
                                        if (base.CheckStop())
                                        {
                                            return;
                                        }
                                        base.UpdateStatus(progress, progressTotal, "", "");
                                    }
                                    progress += 1L;
                                }
                            }
                            break;
                        }
                    // Same as the 32-bit case but on double samples, which need no cast.
                    case BitDepth.Bpp64:
                        {
                            double[,,] sourceData = (double[,,])source.Data;
                            double[,,] intermediateData = (double[,,])intermediate.Data;
                            for (int plane = 0; plane < source.Planes; plane++)
                            {
                                for (int row = 0; row < source.Height; row++)
                                {
                                    for (int x = 0; x < targetWidth; x++)
                                    {
                                        double sum = 0.0;
                                        for (int i = 0; i < contributions[x].TapCount; i++)
                                        {
                                            int index = contributions[x].Taps[i].Index;
                                            double weight = contributions[x].Taps[i].Weight;
                                            if (!Precision.AlmostEqual(weight, 0.0))
                                            {
                                                sum += sourceData[plane, row, index] * weight;
                                            }
                                        }
                                        intermediateData[plane, row, x] = System.Math.Min(System.Math.Max(sum / contributions[x].WeightSum, 0.0), 1.0);
                                    }
                                    if (progress % progressStep == 0L)
                                    {
                                        if (base.CheckStop())
                                        {
                                            return;
                                        }
                                        base.UpdateStatus(progress, progressTotal, "", "");
                                    }
                                    progress += 1L;
                                }
                            }
                            break;
                        }
                    default:
                        // Any other bit depth throws with a resource-string format message filled
                        // with the depth.
                        throw new ApplicationException(string.Format(ResourceStrings.a(25699), source.BitDepth));
                }
                // The second pass needs one list per target row. Tap indices now refer to rows of
                // the intermediate picture, which has source.Height rows.
                contributions = new PixelContribution[targetHeight];
                // Same two branches as the horizontal pass, driven by scaleY. Shrinking 300 rows
                // to 100 with Lanczos3 (radius 3) widens the window to 9 source rows on each side.
                if (scaleY < 1.0)
                {
                    double width = kernelRadius / scaleY;
                    target = 0;
                    while (target < targetHeight)
                    {
                        contributions[target].TapCount = 0;
                        contributions[target].Taps = new WeightedTap[(int)System.Math.Floor(2.0 * width + 1.0)];
                        contributions[target].WeightSum = 0.0;
                        double center = ((double)target + 0.5) / scaleY;
                        int left = (int)(center - width);
                        int right = (int)(center + width);
                        for (int i = left; i <= right; i++)
                        {
                            double weight = kernel((center - (double)i - 0.5) * scaleY);
                            if (!Precision.AlmostEqual(weight, 0.0))
                            {
                                if (i >= 0)
                                {
                                    if (i < source.Height)
                                    {
                                        contributions[target].Taps[contributions[target].TapCount].Index = i;
                                        contributions[target].Taps[contributions[target].TapCount].Weight = weight;
                                        contributions[target].WeightSum += weight;
                                        contributions[target].TapCount++;
                                    }
                                }
                            }
                        }
                        if (base.CheckStop())
                        {
                            return;
                        }
                        target++;
                    }
                }
                else
                {
                    target = 0;
                    while (target < targetHeight)
                    {
                        contributions[target].TapCount = 0;
                        contributions[target].Taps = new WeightedTap[(int)System.Math.Floor(2.0 * kernelRadius + 1.0)];
                        contributions[target].WeightSum = 0.0;
                        double center = ((double)target + 0.5) / scaleY;
                        // Window ends here are truncated. With Linear at 100 to 200 rows, target 3
                        // has centre 1.75 and covers rows 0..2, which includes both nonzero taps
                        // at rows 1 and 2.
                        int left = (int)(center - kernelRadius);
                        int right = (int)(center + kernelRadius);
                        for (int i = left; i <= right; i++)
                        {
                            double weight = kernel(center - (double)i - 0.5);
                            if (!Precision.AlmostEqual(weight, 0.0))
                            {
                                if (i >= 0)
                                {
                                    if (i < source.Height)
                                    {
                                        contributions[target].Taps[contributions[target].TapCount].Index = i;
                                        contributions[target].Taps[contributions[target].TapCount].Weight = weight;
                                        contributions[target].WeightSum += weight;
                                        contributions[target].TapCount++;
                                    }
                                }
                            }
                        }
                        if (base.CheckStop())
                        {
                            return;
                        }
                        target++;
                    }
                }
                // Second pass: each column of the intermediate picture is resampled vertically
                // into the output.
                switch (source.BitDepth)
                {
                    case BitDepth.Bpp8:
                        {
                            byte[,,] intermediateData = (byte[,,])intermediate.Data;
                            byte[,,] outputData = (byte[,,])output.Data;
                            for (int plane = 0; plane < source.Planes; plane++)
                            {
                                // Columns form the outer loop, so one progress unit covers a whole
                                // output column, matching the targetWidth term in progressTotal.
                                for (int column = 0; column < targetWidth; column++)
                                {
                                    for (int y = 0; y < targetHeight; y++)
                                    {
                                        double sum = 0.0;
                                        for (int i = 0; i < contributions[y].TapCount; i++)
                                        {
                                            int index = contributions[y].Taps[i].Index;
                                            double weight = contributions[y].Taps[i].Weight;
                                            if (!Precision.AlmostEqual(weight, 0.0))
                                            {
                                                // Reads the intermediate sample at each tap row of
                                                // this column, combining the horizontally resampled
                                                // values vertically.
                                                sum += (double)intermediateData[plane, index, column] * weight;
                                            }
                                        }
                                        // Same rounding and clamping as the first pass, so 8-bit
                                        // output stays within 0..255.
                                        outputData[plane, y, column] = (byte)System.Math.Min(System.Math.Max(System.Math.Round(sum / contributions[y].WeightSum), 0.0), 255.0);
                                    }
                                    if (progress % progressStep == 0L)
                                    {
                                        if (base.CheckStop())
                                        {
                                            return;
                                        }
                                        base.UpdateStatus(progress, progressTotal, "", "");
                                    }
                                    progress += 1L;
                                }
                            }
                            break;
                        }
                    case BitDepth.Bpp16:
                        {
                            ushort[,,] intermediateData = (ushort[,,])intermediate.Data;
                            ushort[,,] outputData = (ushort[,,])output.Data;
                            for (int plane = 0; plane < source.Planes; plane++)
                            {
                                for (int column = 0; column < targetWidth; column++)
                                {
                                    for (int y = 0; y < targetHeight; y++)
                                    {
                                        double sum = 0.0;
                                        for (int i = 0; i < contributions[y].TapCount; i++)
                                        {
                                            int index = contributions[y].Taps[i].Index;
                                            double weight = contributions[y].Taps[i].Weight;
                                            if (!Precision.AlmostEqual(weight, 0.0))
                                            {
                                                sum += (double)intermediateData[plane, index, column] * weight;
                                            }
                                        }
                                        outputData[plane, y, column] = (ushort)System.Math.Min(System.Math.Max(System.Math.Round(sum / contributions[y].WeightSum), 0.0), 65535.0);
                                    }
                                    if (progress % progressStep == 0L)
                                    {
                                        if (base.CheckStop())
                                        {
                                            return;
                                        }
                                        base.UpdateStatus(progress, progressTotal, "", "");
                                    }
                                    progress += 1L;
                                }
                            }
                            break;
                        }
                    case BitDepth.Bpp32:
                        {
                            float[,,] intermediateData = (float[,,])intermediate.Data;
                            float[,,] outputData = (float[,,])output.Data;
                            for (int plane = 0; plane < source.Planes; plane++)
                            {
                                for (int column = 0; column < targetWidth; column++)
                                {
                                    for (int y = 0; y < targetHeight; y++)
                                    {
                                        double sum = 0.0;
                                        for (int i = 0; i < contributions[y].TapCount; i++)
                                        {
                                            int index = contributions[y].Taps[i].Index;
                                            double weight = contributions[y].Taps[i].Weight;
                                            if (!Precision.AlmostEqual(weight, 0.0))
                                            {
                                                sum += (double)intermediateData[plane, index, column] * weight;
                                            }
                                        }
                                        outputData[plane, y, column] = (float)System.Math.Min(System.Math.Max(sum / contributions[y].WeightSum, 0.0), 1.0);
                                    }
                                    if (progress % progressStep == 0L)
                                    {
                                        if (base.CheckStop())
                                        {
                                            return;
                                        }
                                        base.UpdateStatus(progress, progressTotal, "", "");
                                    }
                                    progress += 1L;
                                }
                            }
                            break;
                        }
                    case BitDepth.Bpp64:
                        {
                            double[,,] intermediateData = (double[,,])intermediate.Data;
                            double[,,] outputData = (double[,,])output.Data;
                            for (int plane = 0; plane < source.Planes; plane++)
                            {
                                for (int column = 0; column < targetWidth; column++)
                                {
                                    for (int y = 0; y < targetHeight; y++)
                                    {
                                        double sum = 0.0;
                                        for (int i = 0; i < contributions[y].TapCount; i++)
                                        {
                                            int index = contributions[y].Taps[i].Index;
                                            double weight = contributions[y].Taps[i].Weight;
                                            if (!Precision.AlmostEqual(weight, 0.0))
                                            {
                                                sum += intermediateData[plane, index, column] * weight;
                                            }
                                        }
                                        outputData[plane, y, column] = System.Math.Min(System.Math.Max(sum / contributions[y].WeightSum, 0.0), 1.0);
                                    }
                                    if (progress % progressStep == 0L)
                                    {
                                        if (base.CheckStop())
                                        {
                                            return;
                                        }
                                        base.UpdateStatus(progress, progressTotal, "", "");
                                    }
                                    progress += 1L;
                                }
                            }
                            break;
                        }
                    default:
                        throw new ApplicationException(string.Format(ResourceStrings.a(25699), source.BitDepth));
                }
            }
            finally
            {
                // Frees the intermediate picture on every exit, including early returns on stop
                // and exceptions from the bit-depth switches; the output picture is not disposed
                // here.
                intermediate.Dispose();
            }
        }

        /// <summary>
        /// Maps a filter type to its kernel function and support radius. The radius must reach at
        /// least to where the kernel becomes zero, since RunProcessing only looks at source pixels
        /// inside it.
        /// </summary>
        private static void GetFilter(ResizingFilterType filterType, out FilterKernel kernel, out double radius)
        {
            switch (filterType)
            {
                case ResizingFilterType.Box:
                    kernel = new FilterKernel(BoxFilter);
                    radius = 0.5;
                    return;
                case ResizingFilterType.Linear:
                    kernel = new FilterKernel(LinearFilter);
                    radius = 1.0;
                    return;
                case ResizingFilterType.Quadratic:
                    kernel = new FilterKernel(QuadraticFilter);
                    radius = 1.5;
                    return;
                case ResizingFilterType.QuadraticBSpline:
                    kernel = new FilterKernel(QuadraticBSplineFilter);
                    radius = 1.5;
                    return;
                case ResizingFilterType.CubicBSpline:
                    kernel = new FilterKernel(CubicBSplineFilter);
                    radius = 2.0;
                    return;
                case ResizingFilterType.Mitchell:
                    kernel = new FilterKernel(MitchellFilter);
                    radius = 2.0;
                    return;
                case ResizingFilterType.CatmullRom:
                    kernel = new FilterKernel(CatmullRomFilter);
                    radius = 2.0;
                    return;
                case ResizingFilterType.CubicConvolution:
                    kernel = new FilterKernel(CubicConvolutionFilter);
                    radius = 3.0;
                    return;
                case ResizingFilterType.Lanczos3:
                    kernel = new FilterKernel(Lanczos3Filter);
                    radius = 3.0;
                    return;
                case ResizingFilterType.Lanczos8:
                    kernel = new FilterKernel(Lanczos8Filter);
                    radius = 8.0;
                    return;
                default:
                    // Unrecognised filter types throw with a resource-string message naming the
                    // type.
                    throw new ApplicationException(string.Format(ResourceStrings.a(26451), filterType));
            }
        }

        /// <summary>
        /// Box: weight 1 within half a pixel, else 0. At exactly 0.5 the test is &lt;=, so both
        /// neighbours get weight 1.
        /// </summary>
        private static double BoxFilter(double x)
        {
            // The loop runs at most once and leaves x as its absolute value; each kernel below
            // starts the same way because all are symmetric.
            while (x < 0.0)
            {
                x = -x;
            }
            if (x <= 0.5)
            {
                return 1.0;
            }
            return 0.0;
        }

        /// <summary>
        /// Linear (tent): 1 - |x| within one pixel, so x = 0.25 gives 0.75.
        /// </summary>
        private static double LinearFilter(double x)
        {
            while (x < 0.0)
            {
                x = -x;
            }
            if (x < 1.0)
            {
                return 1.0 - x;
            }
            return 0.0;
        }

        /// <summary>
        /// Quadratic: the pieces meet at 0.5 with value 0.5, and the kernel is 0 at |x| = 1. It
        /// dips below zero between 1 and 1.5, for example -0.0625 at 1.25.
        /// </summary>
        private static double QuadraticFilter(double x)
        {
            while (x < 0.0)
            {
                x = -x;
            }
            if (x <= 0.5)
            {
                return -2.0 * x * x + 1.0;
            }
            if (x <= 1.5)
            {
                return x * x - 2.5 * x + 1.5;
            }
            return 0.0;
        }

        /// <summary>
        /// Quadratic B-spline: 0.75 - x^2 within 0.5, and 0.5 * (|x| - 1.5)^2 out to 1.5. It is
        /// never negative and is 0.125 at |x| = 1, so neighbours bleed into each other and the
        /// result is softened.
        /// </summary>
        private static double QuadraticBSplineFilter(double x)
        {
            while (x < 0.0)
            {
                x = -x;
            }
            if (x <= 0.5)
            {
                return -x * x + 0.75;
            }
            if (x <= 1.5)
            {
                return 0.5 * x * x - 1.5 * x + 1.125;
            }
            return 0.0;
        }

        /// <summary>
        /// Cubic B-spline: 2/3 at 0, and 1/6 at |x| = 1 from both pieces. It is never negative, so
        /// it smooths and cannot overshoot.
        /// </summary>
        private static double CubicBSplineFilter(double x)
        {
            while (x < 0.0)
            {
                x = -x;
            }
            if (x < 1.0)
            {
                double square = x * x;
                return 0.5 * square * x - square + 2.0 / 3.0;
            }
            if (x < 2.0)
            {
                // Outer piece written as (2 - |x|)^3 / 6, which reaches 0 at |x| = 2.
                x = 2.0 - x;
                double square = x * x;
                return square * x / 6.0;
            }
            return 0.0;
        }

        /// <summary>
        /// Mitchell kernel with B = C = 1/3; its coefficients come from the constants above and are
        /// divided by 6 at the end. It gives 0.889 at 0 and about 0.056 at 1, and is slightly
        /// negative between 1 and 2 (about -0.035 at 1.5).
        /// </summary>
        private static double MitchellFilter(double x)
        {
            while (x < 0.0)
            {
                x = -x;
            }
            if (x < 1.0)
            {
                double square = x * x;
                x = 7.0 * (x * square) + -12.0 * square + 5.333333333333333;
                return x / 6.0;
            }
            if (x < 2.0)
            {
                double square = x * x;
                x = -2.3333333333333335 * (x * square) + 12.0 * square + -20.0 * x + 10.666666666666666;
                return x / 6.0;
            }
            return 0.0;
        }

        /// <summary>
        /// Catmull-Rom: 1 at 0 and 0 at |x| = 1 and 2, with a negative lobe between them, for
        /// example -0.0625 at 1.5.
        /// </summary>
        private static double CatmullRomFilter(double x)
        {
            while (x < 0.0)
            {
                x = -x;
            }
            if (x <= 1.0)
            {
                double square = x * x;
                return 1.5 * square * x - 2.5 * square + 1.0;
            }
            if (x <= 2.0)
            {
                double square = x * x;
                return -0.5 * square * x + 2.5 * square - 4.0 * x + 2.0;
            }
            return 0.0;
        }

        /// <summary>
        /// Cubic convolution over three pixels: 1 at 0 and 0 at |x| = 1, 2 and 3. For example, at 3
        /// the outer piece gives 2.25 - 6 + 5.25 - 1.5 = 0.
        /// </summary>
        private static double CubicConvolutionFilter(double x)
        {
            while (x < 0.0)
            {
                x = -x;
            }
            if (x <= 1.0)
            {
                double square = x * x;
                return 1.3333333333333333 * square * x - 2.3333333333333335 * square + 1.0;
            }
            if (x <= 2.0)
            {
                double square = x * x;
                return -0.5833333333333334 * square * x + 3.0 * square - 4.916666666666667 * x + 2.5;
            }
            if (x <= 3.0)
            {
                double square = x * x;
                return 0.08333333333333333 * square * x - 0.6666666666666666 * square + 1.75 * x - 1.5;
            }
            return 0.0;
        }

        /// <summary>
        /// Lanczos with three lobes: sinc(x) windowed by sinc(x / 3) inside |x| &lt; 3.
        /// </summary>
        private static double Lanczos3Filter(double x)
        {
            while (x < 0.0)
            {
                x = -x;
            }
            if (x < 3.0)
            {
                return Sinc(x) * Sinc(x * (1.0 / 3.0));
            }
            return 0.0;
        }

        /// <summary>
        /// Same form with eight lobes, matching its radius of 8 in GetFilter; the wider support
        /// means more taps per target pixel.
        /// </summary>
        private static double Lanczos8Filter(double x)
        {
            while (x < 0.0)
            {
                x = -x;
            }
            if (x < 8.0)
            {
                return Sinc(x) * Sinc(x / 8.0);
            }
            return 0.0;
        }

        /// <summary>
        /// Normalised sinc, sin(pi x) / (pi x), which is 0 at every nonzero integer. x = 0 returns
        /// 1 directly to avoid 0 / 0.
        /// </summary>
        private static double Sinc(double x)
        {
            if (x == 0.0)
            {
                return 1.0;
            }
            x *= System.Math.PI;
            return System.Math.Sin(x) / x;
        }

        /// <summary>
        /// Backing field for ResizingFilterType, starting at Linear.
        /// </summary>
        private ResizingFilterType resizingFilterType = ResizingFilterType.Linear;
    }
}
