/*
 * Scores every candidate offset of a template against an image with normalized cross-correlation
 * and writes an error in [0, 1] per offset, where 0 means perfect correlation. Initialize must run
 * first: it builds and fills integral images of the image and template and of their squared
 * values. MatchTemplate then reads each overlap's mean and variance from those integrals in
 * constant time. For every offset in the search window, MatchTemplate intersects the placed
 * template with the image bounds and calls a delegate that sums the mean-centred products over the
 * overlap. That delegate runs either on the CPU or through per-column GPU kernels, for byte or
 * short pixel data.
 */
using System;
using System.Linq;
using Cudafy;
using Cudafy.Host;
using CalneDor.Base;
using CalneDor.Base.Pictures;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using MathNet.Numerics;

namespace CalneDor.Stitching.DirectAlignment
{
    /// <summary>
    /// Normalized cross-correlation template matching strategy.
    /// </summary>
    public sealed class NccTemplateMatching : TemplateMatching
    {
        /// <summary>
        /// Lowest correlation value, -1.
        /// </summary>
        private const double MinimumCorrelation = -1;

        /// <summary>
        /// Highest correlation value, 1.
        /// </summary>
        private const double MaximumCorrelation = 1;

        /// <summary>
        /// Template integral image.
        /// </summary>
        private IntegralImage templateIntegral;

        /// <summary>
        /// Template integral image of squared values.
        /// </summary>
        private IntegralImage templateIntegralSquared;

        /// <summary>
        /// Image integral image.
        /// </summary>
        private IntegralImage imageIntegral;

        /// <summary>
        /// Image integral image of squared values.
        /// </summary>
        private IntegralImage imageIntegralSquared;

        /// <summary>
        /// Gets the supported processing modes.
        /// </summary>
        /// <value>
        /// The processing modes.
        /// </value>
        protected override ProcessingModes AllowedProcessingModes => ProcessingModes.Cpu;

        /// <summary>
        /// Gets template matching type.
        /// </summary>
        /// <value>
        /// The matching type.
        /// </value>
        public override TemplateMatchingType Type => TemplateMatchingType.NormalizedCrossCorrelation;

        /// <summary>
        /// Caches the four integral images across calls and refills them for the current pictures.
        /// It must run before MatchTemplate, which reads them without checks. Image integrals of a
        /// different size are dropped first and rebuilt below. Template integrals are rebuilt
        /// directly when missing or resized, so pictures that keep their size reuse the same
        /// buffers.
        /// </summary>
        protected override void Initialize(Picture pictureImage, Picture pictureTemplate)
        {
            if (this.imageIntegral != null && this.imageIntegral.Size != pictureImage.Size)
            {
                this.imageIntegral = null;
            }

            if (this.imageIntegralSquared != null && this.imageIntegralSquared.Size != pictureImage.Size)
            {
                this.imageIntegralSquared = null;
            }

            if (this.templateIntegral == null || this.templateIntegral.Size != pictureTemplate.Size)
            {
                this.templateIntegral = new IntegralImage(pictureTemplate.Size);
            }

            if (this.templateIntegralSquared == null || this.templateIntegralSquared.Size != pictureTemplate.Size)
            {
                this.templateIntegralSquared = new IntegralImage(pictureTemplate.Size);
            }

            if (this.imageIntegral == null)
            {
                this.imageIntegral = new IntegralImage(pictureImage.Size);
            }

            if (this.imageIntegralSquared == null)
            {
                this.imageIntegralSquared = new IntegralImage(pictureImage.Size);
            }

            // The fill runs on every call, even when buffers were reused, so the sums always
            // describe the pictures just passed in. The true flag builds the squared-value variant
            // needed for the variance.
            this.imageIntegral.FromPicture(pictureImage);
            this.imageIntegralSquared.FromPicture(pictureImage, true);

            this.templateIntegral.FromPicture(pictureTemplate);
            this.templateIntegralSquared.FromPicture(pictureTemplate, true);
        }

        /// <summary>
        /// Fills dataError with one value per offset, indexed by row y minus initialPositionImage.Y
        /// and column x minus initialPositionImage.X. The array must therefore be at least
        /// searchSize.Height by searchSize.Width. Offsets whose overlap is empty or has no variance
        /// get 1, the same score as perfect anti-correlation.
        /// </summary>
        protected override void MatchTemplate(PictureData pictureDataImage, PictureData pictureDataTemplate, PictureData pictureDataWeightImage, PictureData pictureDataWeightTemplate, IntegerBounds imageBounds, IntegerBounds templateBounds, IntegerPoint initialPositionImage, IntegerSize searchSize, double[,] dataError, GpuProcessingInfo processingInfo)
        {
            // gpu stays null on the CPU path; only the GPU delegates below dereference it.
            var gpu = processingInfo.UseGpu ? processingInfo.Device.Gpu : null;

            // Prepare minimizing computation.
            var args = new
            {
                this.imageIntegral, this.imageIntegralSquared, this.templateIntegral, this.templateIntegralSquared,
                imageBounds, templateBounds, initialPositionImage, searchSize, dataError, processingInfo,

                calculateSum = processingInfo.UseGpu
                    ? pictureDataImage.IsSigned
                        ? (Func<IntegerBounds, IntegerBounds, int, int, long>)((imageComponent, templateComponent, imageAverage, templateAverage) =>
                        {
                            // The delegate is chosen once per call from two flags: UseGpu selects
                            // the kernel path, and the image's IsSigned selects short arrays,
                            // otherwise byte arrays. The template data is cast by the image's
                            // flag, so both pictures need the same pixel type.
                            return this.CalculateCrossCorrelationGpu(gpu,
                                processingInfo,
                                (short[, , ])pictureDataImage.Data,
                                (short[, , ])pictureDataTemplate.Data,
                                imageComponent,
                                templateComponent,
                                imageAverage,
                                templateAverage);
                        })
                        : (imageComponent, templateComponent, imageAverage, templateAverage) =>
                        {
                            return this.CalculateCrossCorrelationGpu(gpu,
                                processingInfo,
                                (byte[, , ])pictureDataImage.Data,
                                (byte[, , ])pictureDataTemplate.Data,
                                imageComponent,
                                templateComponent,
                                imageAverage,
                                templateAverage);
                        }
                    : pictureDataImage.IsSigned
                        ? (Func<IntegerBounds, IntegerBounds, int, int, long>)((imageComponent, templateComponent, imageAverage, templateAverage) =>
                        {
                            return this.CalculateCrossCorrelation(
                                (short[, , ])pictureDataImage.Data,
                                (short[, , ])pictureDataTemplate.Data,
                                imageComponent,
                                templateComponent,
                                imageAverage,
                                templateAverage);
                        })
                        : (imageComponent, templateComponent, imageAverage, templateAverage) =>
                        {
                            return this.CalculateCrossCorrelation(
                                (byte[, , ])pictureDataImage.Data,
                                (byte[, , ])pictureDataTemplate.Data,
                                imageComponent,
                                templateComponent,
                                imageAverage,
                                templateAverage);
                        }
            };

            // Perform minimizing computation.
            var res = new Action(() =>
            {
                // Scans the search window row by row; x and y are absolute template positions
                // starting at initialPositionImage.
                for (var y = args.initialPositionImage.Y; y < args.searchSize.Height + args.initialPositionImage.Y; y++)
                {
                    for (var x = args.initialPositionImage.X; x < args.searchSize.Width + args.initialPositionImage.X; x++)
                    {
                        // Moves the template bounds to (x, y) and keeps only the part lying over
                        // the image, so offsets at the borders are scored on their overlapping
                        // pixels alone.
                        var placedTemplate = args.templateBounds.Position(x, y);
                        var interseciton = placedTemplate.Intersect(args.imageBounds);
                        if (interseciton.IsZero)
                        {
                            args.dataError[y - args.initialPositionImage.Y, x - args.initialPositionImage.X] = 1;
                        }
                        else
                        {
                            // Maps the overlap back into template coordinates by shifting it by
                            // its distance from the placed template's corner. Example: template
                            // bounds Left 0, placed at Left 10, overlap Left 12 gives a template
                            // region starting at Left 2 with the overlap's size.
                            var templateComponent = interseciton.Position(args.templateBounds.Left + (interseciton.Left - placedTemplate.Left), args.templateBounds.Top + (interseciton.Top - placedTemplate.Top));

                            // The average image pixel value.
                            var area = interseciton.Size.Area;
                            // Both sums come from the integral images, so their cost does not grow
                            // with the overlap; only the cross term below loops over pixels.
                            var sumImageRgb = args.imageIntegral.BoxIntegral(interseciton);
                            var sumImageSquare = args.imageIntegralSquared.BoxIntegral(interseciton);
                            // The mean is truncated to an int, and the variance is the mean of
                            // squares minus that truncated mean squared. Example: a sum of 250
                            // over an area of 100 gives a mean of 2, not 2.5.
                            var averageImage = (int)(sumImageRgb / area);
                            var varianceImage = (double)sumImageSquare / area - averageImage * averageImage;

                            // The average template pixel value.
                            var sumTemplateRgb = args.templateIntegral.BoxIntegral(templateComponent);
                            // Same lookup for the template, over the region that corresponds to
                            // the overlap.
                            var sumTemplateSquare = args.templateIntegralSquared.BoxIntegral(templateComponent);
                            var averageTemplate = (int)(sumTemplateRgb / area);
                            var varianceTemplate = (double)sumTemplateSquare / area - averageTemplate * averageTemplate;

                            // Calculate cross correlation.
                            var sumCorrelation = args.calculateSum(interseciton, templateComponent, averageImage, averageTemplate);

                            // Calculate normalization.
                            var normalization = varianceImage * varianceTemplate;
                            // A product near zero means at least one side is flat over the
                            // overlap, where correlation is undefined. The offset then gets the
                            // worst error instead of a division by almost zero.
                            if (normalization.AlmostEqual(0))
                            {
                                args.dataError[y - args.initialPositionImage.Y, x - args.initialPositionImage.X] = 1;
                            }
                            else
                            {
                                // Dividing the centred product sum by the square root of the
                                // variance product and then by the area gives the correlation
                                // coefficient. It is then clamped to [-1, 1] and mapped through (1
                                // - ncc) / 2, so 1 becomes error 0, 0 becomes 0.5 and -1 becomes
                                // 1.
                                var normalizedCrossCorrelation = (double)sumCorrelation / Math.Sqrt(normalization);

                                // Divide by number of summation elements.
                                normalizedCrossCorrelation /= area;

                                // clamp to [-1, 1]
                                normalizedCrossCorrelation = Math.Min(Math.Max(normalizedCrossCorrelation, MinimumCorrelation), MaximumCorrelation);

                                // change space to [0, 1]
                                args.dataError[y - args.initialPositionImage.Y, x - args.initialPositionImage.X] = (1 - normalizedCrossCorrelation) / 2;
                            }
                        }
                    }
                }
            });

            // On the GPU path the whole scan is handed to GpuProvider.Launch with the processing
            // options; the CPU path runs it inline on the calling thread.
            if (args.processingInfo.UseGpu)
            {
                GpuProvider.Launch(this.ProcessingOptions, args.processingInfo, res);
            }
            else
            {
                res();
            }
        }

        /// <summary>
        /// Sums the products of the mean-centred image and template values down one column of the overlap.
        /// </summary>
        /// <param name="thread">The thread.</param>
        /// <param name="dataImage">The image data.</param>
        /// <param name="dataTemplate">The template data.</param>
        /// <param name="bounds">The bounds used for sampling data.</param>
        /// <param name="average">The average used in covariance calculation.</param>
        /// <param name="sum">The output.</param>
        [Cudafy]
        public static void KernelNccTemplateMatchingSumColumn8(
            GThread thread,
            byte[, , ] dataImage,
            byte[, , ] dataTemplate,
            int[] bounds,
            int[] average,
            long[] sum)
        {
            // One thread per overlap column; x is the global thread index.
            var x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            // bounds holds image left, image top, template left, template top, overlap width and
            // overlap height, in the order CalculateCrossCorrelationGpu packs them.
            var width = bounds[4];
            var height = bounds[5];

            // Break if data is beyond the 'width'.
            if (x >= width)
            {
                // The grid can hold more threads than there are columns. Extra threads exit
                // without writing, so sum needs only width entries.
                return;
            }

            var sumRgb = (long)0;
            var imageColumn = bounds[0] + x;
            var templateColumn = bounds[2] + x;
            var averageImage = average[0];
            var averageTemplate = average[1];

            // i counts rows so the loop runs exactly height times, while y and templateRow step
            // through image and template together.
            var i = 0;
            var templateRow = bounds[3];
            for (var y = bounds[1]; i < height; y++)
            {
                // Only channel 0 of each picture is read, and each factor is centred on the
                // overlap mean passed in average.
                sumRgb += (dataImage[0, y, imageColumn] - averageImage) * (dataTemplate[0, templateRow, templateColumn] - averageTemplate);
                i++;
                templateRow++;
            }

            // Each thread writes only its own slot, so no synchronisation is needed; the host adds
            // the slots afterwards.
            sum[x] = sumRgb;
        }

        /// <summary>
        /// Sums the products of the mean-centred image and template values down one column of the overlap.
        /// </summary>
        /// <param name="thread">The thread.</param>
        /// <param name="dataImage">The image data.</param>
        /// <param name="dataTemplate">The template data.</param>
        /// <param name="bounds">The bounds used for sampling data.</param>
        /// <param name="average">The average used in covariance calculation.</param>
        /// <param name="sum">The output.</param>
        [Cudafy]
        public static void KernelNccTemplateMatchingSumColumn8S(
            GThread thread,
            short[, , ] dataImage,
            short[, , ] dataTemplate,
            int[] bounds,
            int[] average,
            long[] sum)
        {
            // Mirrors the byte kernel for signed 16-bit data, with the same bounds layout and one
            // thread per column.
            var x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            var width = bounds[4];
            var height = bounds[5];

            // Break if data is beyond the 'width'.
            if (x >= width)
            {
                return;
            }

            var sumRgb = (long)0;
            var imageColumn = bounds[0] + x;
            var templateColumn = bounds[2] + x;
            var averageImage = average[0];
            var averageTemplate = average[1];

            var i = 0;
            var templateRow = bounds[3];
            for (var y = bounds[1]; i < height; y++)
            {
                sumRgb += (dataImage[0, y, imageColumn] - averageImage) * (dataTemplate[0, templateRow, templateColumn] - averageTemplate);
                i++;
                templateRow++;
            }

            sum[x] = sumRgb;
        }

        /// <summary>
        /// CPU form of the cross term for byte data. It walks the image overlap and the matching
        /// template region in lockstep, treats Right and Bottom as inclusive, and reads channel 0
        /// only.
        /// </summary>
        private long CalculateCrossCorrelation(byte[, , ] dataImage, byte[, , ] dataTemplate, IntegerBounds boundsImage, IntegerBounds boundsTemplate, int averageImage, int averageTemplate)
        {
            var crossCorrelation = (long)0;

            var i = boundsImage.Top;
            var j = boundsTemplate.Top;
            while (i <= boundsImage.Bottom)
            {
                var ip = boundsImage.Left;
                var jp = boundsTemplate.Left;
                while (ip <= boundsImage.Right)
                {
                    // Both factors are centred on the truncated means, so this sum divided by the
                    // area is the covariance estimate MatchTemplate normalizes.
                    crossCorrelation += (dataImage[0, i, ip] - averageImage) * (dataTemplate[0, j, jp] - averageTemplate);
                    ip++;
                    jp++;
                }

                i++;
                j++;
            }

            return crossCorrelation;
        }

        /// <summary>
        /// Same lockstep walk as the byte overload, for signed 16-bit data.
        /// </summary>
        private long CalculateCrossCorrelation(short[, , ] dataImage, short[, , ] dataTemplate, IntegerBounds boundsImage, IntegerBounds boundsTemplate, int averageImage, int averageTemplate)
        {
            var crossCorrelation = (long)0;

            var i = boundsImage.Top;
            var j = boundsTemplate.Top;
            while (i <= boundsImage.Bottom)
            {
                var ip = boundsImage.Left;
                var jp = boundsTemplate.Left;
                while (ip <= boundsImage.Right)
                {
                    crossCorrelation += (dataImage[0, i, ip] - averageImage) * (dataTemplate[0, j, jp] - averageTemplate);
                    ip++;
                    jp++;
                }

                i++;
                j++;
            }

            return crossCorrelation;
        }

        /// <summary>
        /// Host side of the byte kernel. It packs the overlap corners and size into six ints in the
        /// kernel's order, copies both means, and allocates one long per column. It launches enough
        /// threads for width columns, copies the column sums back, and frees the three device
        /// buffers it created.
        /// </summary>
        private long CalculateCrossCorrelationGpu(GPGPU gpu, GpuProcessingInfo processingInfo, byte[, , ] dataImage, byte[, , ] dataTemplate, IntegerBounds boundsImage, IntegerBounds boundsTemplate, int averageImage, int averageTemplate)
        {
            var width = boundsImage.Width;
            var dataBounds = gpu.CopyToDevice(new[]
            {
                boundsImage.Left,
                boundsImage.Top,
                boundsTemplate.Left,
                boundsTemplate.Top,
                boundsImage.Width,
                boundsImage.Height
            });
            var dataAverage = gpu.CopyToDevice(new[] { averageImage, averageTemplate });
            var deviceSum = gpu.Allocate<long>(width);
            var sum = new long[width];

            // Launch dimensions come from the overlap width alone, since each thread handles one
            // full column.
            var info = processingInfo.GetLaunchInfo(width);
            gpu.Launch(info.BlocksPerGrid, info.ThreadsPerBlock, KernelNccTemplateMatchingSumColumn8, dataImage, dataTemplate, dataBounds, dataAverage, deviceSum);

            gpu.CopyFromDevice(deviceSum, sum);
            gpu.Free(dataBounds);
            gpu.Free(dataAverage);
            gpu.Free(deviceSum);

            // Adding the width column totals on the host gives the full cross term for the
            // overlap.
            return sum.Sum();
        }

        /// <summary>
        /// Same sequence as the byte overload, launching the signed kernel on short data.
        /// </summary>
        private long CalculateCrossCorrelationGpu(GPGPU gpu, GpuProcessingInfo processingInfo, short[, , ] dataImage, short[, , ] dataTemplate, IntegerBounds boundsImage, IntegerBounds boundsTemplate, int averageImage, int averageTemplate)
        {
            var width = boundsImage.Width;
            var dataBounds = gpu.CopyToDevice(new[]
            {
                boundsImage.Left,
                boundsImage.Top,
                boundsTemplate.Left,
                boundsTemplate.Top,
                boundsImage.Width,
                boundsImage.Height
            });
            var dataAverage = gpu.CopyToDevice(new[] { averageImage, averageTemplate });
            var deviceSum = gpu.Allocate<long>(width);
            var sum = new long[width];

            var info = processingInfo.GetLaunchInfo(width);
            gpu.Launch(info.BlocksPerGrid, info.ThreadsPerBlock, KernelNccTemplateMatchingSumColumn8S, dataImage, dataTemplate, dataBounds, dataAverage, deviceSum);

            gpu.CopyFromDevice(deviceSum, sum);
            gpu.Free(dataBounds);
            gpu.Free(dataAverage);
            gpu.Free(deviceSum);

            return sum.Sum();
        }
    }
}
