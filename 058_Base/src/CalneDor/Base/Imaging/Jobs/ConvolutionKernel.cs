using System;
using System.Linq;
using CalneDor.Base.Math;
using CalneDor.Core;

namespace CalneDor.Base.Imaging.Jobs
{
    /// <summary>
    /// Provides a discrete convolution kernel suitable for the convolution of a digital picture.
    /// </summary>
    public sealed class ConvolutionKernel
    {
        /// <summary>
        /// The coefficient of normalizing the half of the convolution kernel size into the standard deviation.
        /// </summary>
        /// <remarks>
        /// The value of this constant determines the relative coverage of the Gaussian kernel radius (which is the radius 
        /// containing all the kernel samples, including the zeroth ones) to the kernel standard deviation.
        /// </remarks>
        private const double MagicRatio = 3;

        // A two-dimensional array of the convolution kernel coefficients.
        private readonly double[,] coefficients;

        #region Constructors

        /// <summary>
        /// The type initializer runs once, before the first use of any member of ConvolutionKernel,
        /// so the license is checked before any kernel can be built.
        /// </summary>
        static ConvolutionKernel()
        {
            Licensing.Checks.CheckLicense(60);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConvolutionKernel"/> class containing the specified 
        /// two-dimensional array of coefficients.
        /// </summary>
        /// <param name="coefficients">A two-dimensional array of convolution kernel coefficients.</param>
        private ConvolutionKernel(double[,] coefficients)
        {
            // The array is kept without copying. Create is the only caller, and it passes an array
            // it has just built, so no outside code holds a reference to it.
            this.coefficients = coefficients;
        }

        #endregion // Constructors

        #region Instance Properties

        /// <summary>
        /// Gets the width of the kernel, in coefficients.
        /// </summary>
        /// <value>
        /// The width of the kernel, in coefficients.
        /// </value>
        /// <remarks>
        /// The width of the kernel must be an odd number greater than zero.
        /// </remarks>
        public int Width
        {
            get
            {
                // The array is indexed [row, column], so dimension 1 is the width and dimension 0
                // is the height.
                return this.coefficients.GetLength(1);
            }
        }

        /// <summary>
        /// Gets the height of the kernel, in coefficients.
        /// </summary>
        /// <value>
        /// The height of the kernel, in coefficients.
        /// </value>
        /// <remarks>
        /// The height of the kernel must be an odd number greater than zero.
        /// </remarks>
        public int Height
        {
            get
            {
                return this.coefficients.GetLength(0);
            }
        }

        /// <summary>
        /// Gets the half-width of the kernel.
        /// </summary>
        /// <value>
        /// The half-width of the kernel.
        /// </value>
        public int HRadius
        {
            get
            {
                // For the odd widths that Create produces, this is the number of samples on each
                // side of the centre. For example, width 11 gives 5.
                return (this.Width - 1) >> 1;
            }
        }

        /// <summary>
        /// Gets the half-height of the kernel.
        /// </summary>
        /// <value>
        /// The half-height of the kernel.
        /// </value>
        public int VRadius
        {
            get
            {
                return (this.Height - 1) >> 1;
            }
        }

        #endregion // Instance Properties

        #region Class Methods

        /// <summary>
        /// Creates a new instance of the <see cref="ConvolutionKernel"/> class containing coefficients 
        /// of the previously determined convolution kernel type.
        /// </summary>
        /// <param name="type">The type of convolution kernel.</param>
        /// <param name="radius">The kernel radius, in the range from <i>0.0</i> to ∞, in pixels.</param>
        /// <exception cref="ApplicationException"><paramref name="type"/> is an unknown convolution kernel type.</exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="radius" /> is less than or equal to 0.0 or is not a valid number.
        /// </exception>
        public static ConvolutionKernel Create(ConvolutionKernelType type, double radius)
        {
            // NaN and infinity are rejected first, because Ceiling and the size arithmetic below
            // would give no usable kernel size.
            Checks.CheckDouble(radius);
            Checks.CheckTrue(radius > 0);
            // The radius is rounded up so the sampled span always covers the requested radius. For
            // example, radius 4.5 gives iRadius 5 and a side of 11, while sigma stays 4.5 / 3 =
            // 1.5.
            int iRadius = (int)System.Math.Ceiling(radius);
            // Despite the name, this is the full side length, 2 * iRadius + 1, which is always odd
            // so the kernel has a centre sample.
            int kernelRadius = iRadius * 2 + 1;
            int kernelWidth, kernelHeight;
            // Only the 1D Gaussian is a single row. Every other type, including unknown ones, gets
            // a square array here; unknown types are rejected by the switch below.
            if (type == ConvolutionKernelType.Gaussian1D)
            {
                kernelWidth = kernelRadius;
                kernelHeight = 1;
            }
            else
            {
                kernelWidth = kernelRadius;
                kernelHeight = kernelRadius;
            }
            double[,] coefficients = new double[kernelHeight, kernelWidth];
            // Sigma comes from the real radius, not the rounded one, so rounding up only adds
            // samples near zero at the edges.
            double sigma = radius / MagicRatio;
            switch (type)
            {
                case ConvolutionKernelType.Gaussian1D:
                    for (int kx = 0; kx < kernelWidth; kx++)
                        coefficients[0, kx] = Functions.Gaussian1D(sigma, kx - iRadius);
                    break;

                case ConvolutionKernelType.Gaussian2D:
                    for (int ky = 0; ky < kernelHeight; ky++)
                        for (int kx = 0; kx < kernelWidth; kx++)
                            coefficients[ky, kx] = Functions.Gaussian2D(sigma, kx - iRadius, ky - iRadius);
                    break;

                case ConvolutionKernelType.Gaussian2DX:
                    for (int ky = 0; ky < kernelHeight; ky++)
                        for (int kx = 0; kx < kernelWidth; kx++)
                            coefficients[ky, kx] = Functions.Gaussian2DX(sigma, kx - iRadius, ky - iRadius);
                    break;

                case ConvolutionKernelType.Gaussian2DY:
                    for (int ky = 0; ky < kernelHeight; ky++)
                        for (int kx = 0; kx < kernelWidth; kx++)
                            coefficients[ky, kx] = Functions.Gaussian2DY(sigma, kx - iRadius, ky - iRadius);
                    break;

                case ConvolutionKernelType.LaplacianOfGaussian2D:
                    for (int ky = 0; ky < kernelHeight; ky++)
                        for (int kx = 0; kx < kernelWidth; kx++)
                            coefficients[ky, kx] = Functions.LaplacianOfGaussian2D(sigma, kx - iRadius, ky - iRadius);
                    break;

                default:
                    // Unknown types are rejected only after the array has been allocated, so its
                    // size never depends on whether the type is valid.
                    throw new ApplicationException(string.Format(Localizable.CViewConvolutionKernelTypeX, type));
            }
            // The normalizer is the sum of absolute values, not the plain sum. Kernels that change
            // sign, such as the derivative and Laplacian types, can sum to nearly zero, so after
            // this step the absolute values add up to 1 rather than the signed values.
            double normalizer = 0;
            for (int ky = 0; ky < kernelHeight; ky++)
                for (int kx = 0; kx < kernelWidth; kx++)
                    normalizer += System.Math.Abs(coefficients[ky, kx]);
            // If every sample is effectively zero, the coefficients are left as they are to avoid
            // dividing by zero.
            if (!MathNet.Numerics.Precision.AlmostEqual(normalizer, 0))
                for (int ky = 0; ky < kernelHeight; ky++)
                    for (int kx = 0; kx < kernelWidth; kx++)
                        coefficients[ky, kx] = coefficients[ky, kx] / normalizer;
            return new ConvolutionKernel(coefficients);
        }

        /// <summary>
        /// Gets the convolution kernel radius corresponding to the given standard deviation.
        /// </summary>
        /// <param name="sigma">A standard deviation, in the range from <i>0.0</i> to ∞.</param>
        /// <returns>
        /// A convolution kernel radius, in the range from <i>0</i> to ∞.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="sigma"/> is less than or equal to 0.0.</exception>
        public static double GetRadius(double sigma)
        {
            Checks.CheckDouble(sigma);
            Checks.CheckTrue(sigma > 0);
            // This is the inverse of GetSigma. For example, sigma 2 gives radius 6.
            return sigma * MagicRatio;
        }

        /// <summary>
        /// Gets the standard deviation corresponding to the given convolution kernel radius.
        /// </summary>
        /// <param name="radius">A convolution kernel radius, in the range from <i>0.0</i> to ∞.</param>
        /// <returns>
        /// A standard deviation, in the range from <i>0</i> to ∞.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="radius" /> is less than or equal to 0.0.</exception>
        public static double GetSigma(double radius)
        {
            Checks.CheckDouble(radius);
            Checks.CheckTrue(radius > 0);
            return radius / MagicRatio;
        }

        #endregion // Class Methods

        #region Instance Methods

        /// <summary>
        /// Returns the kernel as array of 32-bit integers and the shift applied back to convert the kernel array into the original coefficients.
        /// </summary>
        /// <param name="kernelInteger">The kernel coefficients scaled to utilize up to 31 bits and saved as 32-bit integers as much as possible.</param>
        /// <param name="shift">The value of the shifting operation that was applied to convert the kernel coefficients into finite 32-bit integers.</param>
        public void GetKernelInt32(out int[,] kernelInteger, out int shift)
        {
            kernelInteger = new int[this.Height, this.Width];
            // The shift is the largest power of two that keeps the worst-case response to 8-bit
            // samples within the Int32 range. See GetShiftToFitRangeFromDoubleToInt64.
            shift = GetShiftToFitRangeFromDoubleToInt64(Int32.MaxValue);
            long multiplier = 1 << shift;
            for (int ky = 0; ky < Height; ky++)
                for (int kx = 0; kx < Width; kx++)
                    kernelInteger[ky, kx] = (int)System.Math.Round(coefficients[ky, kx] * multiplier);
        }

        /// <summary>
        /// Returns the kernel as array of 64-bit integers and the shift applied back to convert the kernel array into the original coefficients.
        /// </summary>
        /// <param name="kernelInteger">The kernel coefficients scaled to utilize up to 63 bits and saved as 64-bit integers as much as possible.</param>
        /// <param name="shift">The value of the shifting operation that was applied to convert the kernel coefficients into finite 64-bit integers.</param>
        public void GetKernelInt64(out long[,] kernelInteger, out int shift)
        {
            kernelInteger = new long[this.Height, this.Width];
            // The same derivation as the Int32 case, but against the Int64 range.
            shift = GetShiftToFitRangeFromDoubleToInt64(Int64.MaxValue);
            // 1L is needed so the shift is done in 64 bits.
            long multiplier = 1L << shift;
            for (int ky = 0; ky < Height; ky++)
                for (int kx = 0; kx < Width; kx++)
                    kernelInteger[ky, kx] = (long)System.Math.Round(coefficients[ky, kx] * multiplier);
        }

        /// <summary>
        /// Returns the kernel as array of single-precision floating-point numbers.
        /// </summary>
        /// <returns>The array of single-precision floating-point numbers.</returns>
        public float[,] GetKernelSingle()
        {
            float[,] kernelSingle = new float[this.Height, this.Width];
            for (int ky = 0; ky < Height; ky++)
                for (int kx = 0; kx < Width; kx++)
                    kernelSingle[ky, kx] = (float)coefficients[ky, kx];
            return kernelSingle;
        }

        /// <summary>
        /// Returns the kernel as array of double-precision floating-point numbers.
        /// </summary>
        /// <returns>The array of double-precision floating-point numbers.</returns>
        public double[,] GetKernelDouble()
        {
            // A clone is returned so callers cannot change the kernel's own coefficients.
            return (double[,])this.coefficients.Clone();
        }

        /// <summary>
        /// This finds the largest whole power of two by which the kernel can be scaled so that a
        /// convolution of 0..255 samples stays within fromMaximum. Positive and negative
        /// coefficients are summed separately because the worst case puts 255 under every positive
        /// sample or every negative one. For example, a normalized Gaussian has maximum 255, and
        /// log2(2147483647 / 255) is about 23.0, which gives a shift of 23.
        /// </summary>
        private int GetShiftToFitRangeFromDoubleToInt64(double fromMaximum)
        {
            double minimum = 0;
            double maximum = 0;
            // compute the minimal and maximum responses of the kernel to 8-bit samples
            for (int ky = 0; ky < Height; ky++)
                for (int kx = 0; kx < Width; kx++)
                    if (coefficients[ky, kx] > 0)
                        maximum += 255 * coefficients[ky, kx];
                    else
                        minimum += 255 * coefficients[ky, kx];
            // determine the optimum bit-shifting value as to obviate the losses due to the rounding after the bit-shift multiplying
            return (int)System.Math.Floor(System.Math.Log(fromMaximum / System.Math.Max(-minimum, maximum), 2));
        }

        #endregion // Instance Methods
    }
}
