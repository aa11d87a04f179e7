/*
 * Runs Canny edge detection on one spatial input picture. The picture is turned into normalized
 * grayscale and blurred in place by a separate one-dimensional Gaussian convolution job. Sobel
 * sums then fill a 32-bit float magnitude picture and a direction picture. Magnitudes that are not
 * a local maximum along their gradient are suppressed. A byte classification grid then carries the
 * double-threshold result into queue-based hysteresis tracking and final cleanup. The two float
 * pictures become the job's outputs, and at debug level 2 or higher each stage is also saved as a
 * file.
 */
namespace CalneDor.Base.Imaging.Jobs {
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using CalneDor.Core;
    using CalneDor.Core.Debug;
    using CalneDor.Core.Jobs;
    using CalneDor.Core.Presets;
    using CalneDor.Base.ColorManagement;
    using CalneDor.Base.Imaging.Commands;
    using CalneDor.Base.Imaging.Interpolation;
    using CalneDor.Base.Pictures;

    ///<summary>
    /// This job implements the Canny Edge Detection algorithm.
    ///</summary>
    public sealed class CannyEdgeDetectorJob: PictureJob {
        #region Internal constants
        /// <summary>
        /// Classification values stored in the byte grid; a freshly allocated byte array is all
        /// zeros, so every cell, border ring included, starts as cNeitherStrongNorWeak until a
        /// stage writes it.
        /// </summary>
        private const byte cNeitherStrongNorWeak = 0;
        private const byte cStrong = 2;
        private const byte cWeak = 1;
        /// <summary>
        /// Used only in Mean and Median modes: with a statistic of 0.5, the lower threshold is 0.5
        /// * 0.66 = 0.33 and the upper is 0.5 * 1.33 = 0.665.
        /// </summary>
        private const double cUpperThresholdCoefficient = 1.33;
        private const double cLowerThresholdCoefficient = 0.66;
        #endregion

        #region Instance constructors and finalizer
        ///<summary>
        /// Static constructor. Performs one-time check for the licensing.
        ///</summary>
        static CannyEdgeDetectorJob() {
            Licensing.Checks.CheckLicense(60);
        }
        ///<summary>
        /// Create a new <see cref = "CannyEdgeDetectorJob">CannyEdgeDetectorJob</see> instance using the default
        /// <see cref = "CannyEdgeDetectorJobData">data</see>, as well as a specific disposal option for unused output
        /// images.
        ///</summary>
        public CannyEdgeDetectorJob()
            : base(OutputImageDisposing.DisposeDifferent) {
        }
        #endregion

        #region Job members
        #region Overridden
        /// <summary>
        /// Each stage reads the arrays filled by the stage before it, so the order of the regions
        /// is required: the blurred gray data feeds the gradient, the gradient feeds suppression,
        /// and the suppressed magnitudes feed thresholding.
        /// </summary>
        protected override void RunProcessing(object data) {
            #region Data checking
            CheckInputs(1, 1, 0, 1, PictureDomain.Spatial);
            const int cInputPicture = 0;

            CannyEdgeDetectorJobData parameters;

            Checks.CheckType(data, typeof (CannyEdgeDetectorJobData), false);
            parameters = (CannyEdgeDetectorJobData)data;

            SpatialPicture spatialInputPicture = (SpatialPicture)InputPicture;
            // The original bit depth is kept because it later selects the array element type in
            // the gradient switch and the maximum value in Custom thresholding.
            var inputBitDepth = spatialInputPicture.BitDepth;
            int width = spatialInputPicture.Width;
            int height = spatialInputPicture.Height;
            // Every per-pixel loop runs rows 1 to lastRow - 1 and columns 1 to lastColumn - 1, so
            // each 3x3 neighborhood stays inside the arrays; for a width of 5 only columns 1, 2
            // and 3 are visited.
            int lastColumn = width - 1;
            int lastRow = height - 1;

            // Both branches rebind the local to the working grayscale picture, which is the
            // picture blurred, measured for thresholds, and disposed at the end of the method.
            if (spatialInputPicture.ColorSpace == ColorSpace.Gray) {
                spatialInputPicture = spatialInputPicture.Normalize();
            } else {
                spatialInputPicture = (SpatialPicture)spatialInputPicture.Convert(ColorSpace.Gray);
                spatialInputPicture.Normalize(true);
            }

            if (DebugUtils.GetLevel(this) >= DebugLevel.Level2) {
                spatialInputPicture.SaveFile(DebugUtils.Path + "00. " + cInputPicture + ".tif");
            }
            #endregion

            #region Noise reduction (blurring)
            // The kernel radius is derived from BlurSigma, and masking is turned off.
            var kernel = ConvolutionKernel.Create(ConvolutionKernelType.Gaussian1D,
                ConvolutionKernel.GetRadius(parameters.BlurSigma));
            var blurData = new ConvolutionJobData(kernel, false);
            var blurJob = new Spatial1DConvolutionJob();
            // Input and output are the same picture, so the blurred values replace the grayscale
            // data that the gradient and the Mean or Median statistics read afterwards.
            blurJob.SetInputPictures(spatialInputPicture);
            blurJob.SetOutputPictures(spatialInputPicture);
            blurJob.Start(blurData);
            blurJob.ClearInputItems();
            blurJob.ClearOutputItems();
            blurJob.Dispose();

            if (DebugUtils.GetLevel(this) >= DebugLevel.Level2) {
                spatialInputPicture.SaveFile(DebugUtils.Path + "01. Blurred.tif");
            }
            #endregion

            #region Intensity gradient
            // Magnitude and direction pictures; both are handed out as the job's outputs, and the
            // direction picture is zeroed wherever a pixel is later dropped.
            var outputPictureG = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp32, width, height);
            var outputPictureTheta = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp32, width, height);
            var outputDataG = (float[,,])outputPictureG.Data;
            var outputDataTheta = (float[,,])outputPictureTheta.Data;

            // Sobel operator: gX is the right column minus the left, gY the top row minus the
            // bottom, with the middle entry weighted by 2 (the shift by one in the integer cases).
            // For a byte vertical step with 0 on the left and 100 on the right, gX = 100 + 200 +
            // 100 = 400 and gY = 0, giving magnitude 400 and direction 0.
            switch (inputBitDepth) {
                case BitDepth.Bpp8: {
                    var inputData = (byte[,,])spatialInputPicture.Data;
                    for (int row = 1; row < lastRow; row++) {
                        for (int column = 1; column < lastColumn; column++) {
                            // Byte and UInt16 operands are promoted to int before the shift and
                            // the sums, so even four times 65535 fits without overflow.
                            double gX = inputData[0, row - 1, column + 1] + (inputData[0, row, column + 1] << 1) +
                                inputData[0, row + 1, column + 1] -
                                inputData[0, row - 1, column - 1] - (inputData[0, row, column - 1] << 1) -
                                inputData[0, row + 1, column - 1];
                            double gY = inputData[0, row - 1, column - 1] + (inputData[0, row - 1, column] << 1) +
                                inputData[0, row - 1, column + 1] -
                                inputData[0, row + 1, column - 1] - (inputData[0, row + 1, column] << 1) -
                                inputData[0, row + 1, column + 1];
                            outputDataG[0, row, column] = (float)Math.Sqrt(gX*gX + gY*gY);
                            // Atan2 returns the direction in radians from -π to π, and the
                            // suppression stage walks along it.
                            outputDataTheta[0, row, column] = (float)Math.Atan2(gY, gX);
                        }
                    }
                }break;
                case BitDepth.Bpp16: {
                    var inputData = (UInt16[,,])spatialInputPicture.Data;
                    for (int row = 1; row < lastRow; row++) {
                        for (int column = 1; column < lastColumn; column++) {
                            double gX = inputData[0, row - 1, column + 1] + (inputData[0, row, column + 1] << 1) +
                                inputData[0, row + 1, column + 1] -
                                inputData[0, row - 1, column - 1] - (inputData[0, row, column - 1] << 1) -
                                inputData[0, row + 1, column - 1];
                            double gY = inputData[0, row - 1, column - 1] + (inputData[0, row - 1, column] << 1) +
                                inputData[0, row - 1, column + 1] -
                                inputData[0, row + 1, column - 1] - (inputData[0, row + 1, column] << 1) -
                                inputData[0, row + 1, column + 1];
                            outputDataG[0, row, column] = (float)Math.Sqrt(gX*gX + gY*gY);
                            outputDataTheta[0, row, column] = (float)Math.Atan2(gY, gX);
                        }
                    }
                }break;
                case BitDepth.Bpp32: {
                    var inputData = (float[,,])spatialInputPicture.Data;
                    for (int row = 1; row < lastRow; row++) {
                        for (int column = 1; column < lastColumn; column++) {
                            double gX = inputData[0, row - 1, column + 1] + inputData[0, row, column + 1]*2 +
                                inputData[0, row + 1, column + 1] -
                                inputData[0, row - 1, column - 1] - inputData[0, row, column - 1]*2 -
                                inputData[0, row + 1, column - 1];
                            double gY = inputData[0, row - 1, column - 1] + inputData[0, row - 1, column]*2 +
                                inputData[0, row - 1, column + 1] -
                                inputData[0, row + 1, column - 1] - inputData[0, row + 1, column]*2 -
                                inputData[0, row + 1, column + 1];
                            outputDataG[0, row, column] = (float)Math.Sqrt(gX*gX + gY*gY);
                            outputDataTheta[0, row, column] = (float)Math.Atan2(gY, gX);
                        }
                    }
                }break;
                case BitDepth.Bpp64: {
                    var inputData = (double[,,])spatialInputPicture.Data;
                    for (int row = 1; row < lastRow; row++) {
                        for (int column = 1; column < lastColumn; column++) {
                            double gX = inputData[0, row - 1, column + 1] + inputData[0, row, column + 1]*2 +
                                inputData[0, row + 1, column + 1] -
                                inputData[0, row - 1, column - 1] - inputData[0, row, column - 1]*2 -
                                inputData[0, row + 1, column - 1];
                            double gY = inputData[0, row - 1, column - 1] + inputData[0, row - 1, column]*2 +
                                inputData[0, row - 1, column + 1] -
                                inputData[0, row + 1, column - 1] - inputData[0, row + 1, column]*2 -
                                inputData[0, row + 1, column + 1];
                            outputDataG[0, row, column] = (float)Math.Sqrt(gX*gX + gY*gY);
                            outputDataTheta[0, row, column] = (float)Math.Atan2(gY, gX);
                        }
                    }
                }break;
            }

            if (DebugUtils.GetLevel(this) >= DebugLevel.Level2) {
                SpatialPicture normalG = outputPictureG.Normalize();
                normalG.SaveFile(DebugUtils.Path + "02. Gradient G.tif");
                normalG.Dispose();
            }
            // The direction snapshot is written only at exactly Level3, not at every level of at
            // least Level2 like the other snapshots.
            if (DebugUtils.GetLevel(this) == DebugLevel.Level3) {
                SpatialPicture normalTheta = outputPictureTheta.Normalize();
                normalTheta.SaveFile(DebugUtils.Path + "03. Gradient TH.tif");
                normalTheta.Dispose();
            }
            #endregion

            #region Thresholding
            double lowerThreshold, upperThreshold;
            // Thresholds are compared with the gradient magnitude. Custom scales the fractional
            // HighThreshold and LowThreshold by the maximum value of the original bit depth. Mean
            // and Median scale the first value of the blurred picture's statistic. Each result is
            // rounded through float before it is stored.
            switch (parameters.ThresholdingMode) {
                case ThresholdingMode.Custom: {
                    double maxColor = Color.GetMaxValue(inputBitDepth);
                    lowerThreshold = (float)(parameters.LowThreshold*maxColor);
                    upperThreshold = (float)(parameters.HighThreshold*maxColor);
                }break;
                case ThresholdingMode.Mean: {
                    double d = spatialInputPicture.GetMean().First();
                    lowerThreshold = (float)(d*cLowerThresholdCoefficient);
                    upperThreshold = (float)(d*cUpperThresholdCoefficient);
                }break;
                case ThresholdingMode.Median: {
                    double d = spatialInputPicture.GetMedian().First();
                    lowerThreshold = (float)(d*cLowerThresholdCoefficient);
                    upperThreshold = (float)(d*cUpperThresholdCoefficient);
                }break;
                // Any mode other than the three handled ones stops the job with an
                // ApplicationException before any suppression or output.
                default: {
                    throw new ApplicationException(String.Format(Resources.Localized.thresholdingMode,
                        parameters.ThresholdingMode));
                }
            }
            #endregion

            #region Suppression
            // Kept values are written into outputDataX while neighbors are read from outputDataG,
            // so a pixel zeroed earlier in the scan does not change a later pixel's comparison.
            var spatialOutputPictureG = new SpatialPicture(outputPictureG);
            var outputDataX = (float[,,])spatialOutputPictureG.Data;

            // Bilinear interpolation samples the magnitude one pixel forward and one pixel back
            // along the gradient direction. With a direction of 0 the samples fall at column + 1
            // and column - 1 on the same row.
            var interpolation = Interpolation.FromType(InterpolationType.Bilinear, 1);
            var interpolationData = new float[1];
            for (int row = 1; row < lastRow; row++) {
                for (int column = 1; column < lastColumn; column++) {
                    float d = outputDataG[0, row, column];
                    float th = outputDataTheta[0, row, column];
                    double cosTh = Math.Cos(th);
                    // gY is taken upwards (top row minus bottom row) while rows run downwards,
                    // so the sine is negated to step along the gradient in row order.
                    double sinTh = -Math.Sin(th);
                    interpolation.GetPixel32(outputDataG, 1, lastColumn, lastRow, column + cosTh, row + sinTh, interpolationData);
                    float d1 = interpolationData[0];
                    interpolation.GetPixel32(outputDataG, 1, lastColumn, lastRow, column - cosTh, row - sinTh, interpolationData);
                    float d2 = interpolationData[0];
                    // The comparison is strict, so on a plateau of equal magnitudes every pixel is
                    // suppressed, not just one.
                    if (d > d1 && d > d2) {
                        outputDataX[0, row, column] = outputDataG[0, row, column];
                    } else {
                        outputDataX[0, row, column] = 0;
                        // The direction is cleared too, so the direction output only keeps values
                        // where a magnitude survives.
                        outputDataTheta[0, row, column] = 0;
                    }
                }
            }

            // After both swaps, outputPictureG and outputDataG refer to the suppressed magnitudes,
            // and the picture disposed next is the one holding the unsuppressed gradient.
            ObjectUtils.Flip(ref outputPictureG, ref spatialOutputPictureG);
            ObjectUtils.Flip(ref outputDataG, ref outputDataX);
            spatialOutputPictureG.Dispose();

            if (DebugUtils.GetLevel(this) >= DebugLevel.Level2) {
                SpatialPicture normalS = outputPictureG.Normalize();
                normalS.SaveFile(DebugUtils.Path + "04. Suppressed gradient.tif");
                normalS.Dispose();
            }
            #endregion

            #region Double thresholding
            // The grid is indexed [row, column], unlike IntegerPoint, which takes column first. A
            // magnitude exactly equal to the upper threshold counts as weak, not strong. Every
            // strong pixel is enqueued as a seed for hysteresis.
            var arr = new byte[height,width];
            var queue = new Queue<IntegerPoint>();
            for (int row = 1; row < lastRow; row++) {
                for (int column = 1; column < lastColumn; column++) {
                    float d = outputDataG[0, row, column];
                    if (d > upperThreshold) {
                        arr[row, column] = cStrong;
                        queue.Enqueue(new IntegerPoint(column, row));
                    } else if (d > lowerThreshold) {
                        arr[row, column] = cWeak;
                    } else {
                        arr[row, column] = cNeitherStrongNorWeak;
                    }
                }
            }

            if (DebugUtils.GetLevel(this) >= DebugLevel.Level2) {
                SpatialPicture debugPicture1 = Process1(arr, width, height);
                debugPicture1.SaveFile(DebugUtils.Path + "05. Double thresholding.tif");
                debugPicture1.Dispose();
            }
            #endregion

            #region Edge tracking by hysteresis
            // Breadth-first tracking: each weak pixel in the 3x3 neighborhood of a strong pixel is
            // promoted and enqueued. A pixel is promoted before it is enqueued and only weak
            // pixels qualify, so none is enqueued twice. Border cells stay zero and are never
            // weak, so promoted pixels are interior and neighbor indices stay in range.
            while (queue.Any()) {
                IntegerPoint p = queue.Dequeue();
                for (int row = p.Y - 1; row <= p.Y + 1; row++) {
                    for (int column = p.X - 1; column <= p.X + 1; column++) {
                        if (arr[row, column] == cWeak) {
                            arr[row, column] = cStrong;
                            queue.Enqueue(new IntegerPoint(column, row));
                        }
                    }
                }
            }

            if (DebugUtils.GetLevel(this) >= DebugLevel.Level2) {
                SpatialPicture debugPicture2 = Process1(arr, width, height);
                debugPicture2.SaveFile(DebugUtils.Path + "06. Edge tracked.tif");
                debugPicture2.Dispose();
            }
            #endregion

            #region Finalizing
            // Weak pixels no tracking path reached are dropped in both modes. The precise mode
            // keeps the suppressed magnitude on edge pixels, while the other mode writes 1, giving
            // a binary edge map.
            if (parameters.PreciseOutput) {
                for (int row = 1; row < lastRow; row++) {
                    for (int column = 1; column < lastColumn; column++) {
                        if (arr[row, column] != cStrong) {
                            arr[row, column] = cNeitherStrongNorWeak;
                            outputDataG[0, row, column] = 0;
                            outputDataTheta[0, row, column] = 0;
                        }
                    }
                }
            } else {
                for (int row = 1; row < lastRow; row++) {
                    for (int column = 1; column < lastColumn; column++) {
                        if (arr[row, column] == cStrong) {
                            outputDataG[0, row, column] = 1;
                        } else {
                            arr[row, column] = cNeitherStrongNorWeak;
                            outputDataG[0, row, column] = 0;
                            outputDataTheta[0, row, column] = 0;
                        }
                    }
                }
            }

            if (DebugUtils.GetLevel(this) >= DebugLevel.Level2) {
                SpatialPicture debugPicture3 = Process1(arr, width, height);
                debugPicture3.SaveFile(DebugUtils.Path + "07. Edges.tif");
                debugPicture3.Dispose();
            }
            #endregion

            // The first output holds the edge magnitudes or the binary edges, and the second holds
            // the directions left only on edge pixels.
            SetOutputPictures(outputPictureG, outputPictureTheta);

            // The working grayscale picture is not among the outputs, so it is released here after
            // the outputs are set.
            spatialInputPicture.Dispose();
        }

        /// <summary>
        /// Turns the classification grid into an 8-bit grayscale picture for debug snapshots, with
        /// strong as 255, weak as 127 and anything else as 0. The callback's i and j index the grid
        /// as row and column. The caller owns the result and disposes it after saving.
        /// </summary>
        private static SpatialPicture Process1(byte[,] data, Int32 width, int height) {
            var result = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp8, width, height);
            var resultData = (byte[,,])result.Data;
            result.Process((i, j) => {
                byte b = data[i, j];
                byte t;
                switch (b) {
                    case cStrong: {
                        t = 255;
                    }break;
                    case cWeak: {
                        t = 127;
                    }break;
                    default: {
                        t = 0;
                    }break;
                }
                resultData[0, i, j] = t;
            });
            return result;
        }
        #endregion
        #endregion
    }
}
