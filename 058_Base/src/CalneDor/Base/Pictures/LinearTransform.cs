using CalneDor.Core;
using MathNet.Numerics;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Provides linear transform of input pixel data to output pixel data.
    /// </summary>
    public sealed class LinearTransform
    {
        /// <summary>
        /// Gets the minimum of the range of the input pixel value to be mapped. It includes.
        /// </summary>
        public double InputMin
        {
            get
            {
                return _inputMin;
            }
        }

        /// <summary>
        /// Gets the maximum of the range of the input pixel value to be mapped. It includes.
        /// </summary>
        public double InputMax
        {
            get
            {
                return _inputMax;
            }
        }

        /// <summary>
        /// Gets the value that multiplicatively is applied to the pixel value.
        /// </summary>
        public double Scale
        {
            get
            {
                return _scale;
            }
        }

        /// <summary>
        /// Gets the value that is additively applied to the pixel value.
        /// </summary>
        public double Offset
        {
            get
            {
                return _offset;
            }
        }

        /// <summary>
        /// Gets the minimum of the range of the output pixel value to be mapped. It includes.
        /// </summary>
        public double OutputMin
        {
            get
            {
                return _outputMin;
            }
        }

        /// <summary>
        /// Gets the maximum of the range of the output pixel value to be mapped. It includes.
        /// </summary>
        public double OutputMax
        {
            get
            {
                return _outputMax;
            }
        }

        private readonly double _inputMin;
        private readonly double _inputMax;
        private readonly double _outputMin;
        private readonly double _outputMax;

        private readonly double _scale;
        private readonly double _offset;

        static LinearTransform()
        {
            Licensing.Checks.CheckLicense(60);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearTransform"/> class.
        /// </summary>
        /// <param name="input">The interval range of the input pixel value to be mapped. Both ends are included.</param>
        /// <param name="output">The interval range of the output pixel value to be mapped. Both ends are included.</param>
        public LinearTransform(FloatingInterval input, FloatingInterval output)
            : this(input.Minimum, input.Maximum, output.Minimum, output.Maximum)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearTransform"/> class.
        /// </summary>
        /// <param name="inputMin">The minimum of the range of the input pixel value to be mapped. It includes.</param>
        /// <param name="inputMax">The maximum of the range of the input pixel value to be mapped. It includes.</param>
        /// <param name="outputMin">The minimum of the range of the output pixel value to be mapped. It includes.</param>
        /// <param name="outputMax">The maximum of the range of the output pixel value to be mapped. It includes.</param>
        public LinearTransform(double inputMin, double inputMax, double outputMin, double outputMax)
        {
            Checks.CheckDouble(inputMin);
            // Both ranges must be ordered with minimum not above maximum. Equal ends are allowed
            // and produce a constant mapping.
            Checks.CheckDouble(inputMax);
            Checks.CheckTrue(inputMin <= inputMax);

            Checks.CheckDouble(outputMin);
            Checks.CheckDouble(outputMax);
            Checks.CheckTrue(outputMin <= outputMax);

            _inputMin = inputMin;
            _inputMax = inputMax;

            _outputMin = outputMin;
            _outputMax = outputMax;

            // Scale and offset are computed once here, and every forward and inverse transform
            // reuses them.
            GetScaleOffset(inputMin, inputMax, outputMin, outputMax, out _scale, out _offset);
        }

        /// <summary>
        /// Gets parameters that define a linear mapping between an input range to an output range.
        /// </summary>
        /// <param name="inputMin">The minimum of the range of the input pixel value to be mapped. It includes.</param>
        /// <param name="inputMax">The maximum of the range of the input pixel value to be mapped. It includes.</param>
        /// <param name="outputMin">The minimum of the range of the output pixel value to be mapped. It includes.</param>
        /// <param name="outputMax">The maximum of the range of the output pixel value to be mapped. It includes.</param>
        /// <param name="scale">The value that multiplicatively is applied to the pixel value.</param>
        /// <param name="offset">The value that is additively applied to the pixel value.</param>
        public static void GetScaleOffset(double inputMin, double inputMax, double outputMin, double outputMax, out double scale, out double offset)
        {
            // A range of almost zero width on either side has no slope to use. Every input then
            // maps to outputMin, with scale 0.
            if (inputMin.AlmostEqual(inputMax) || outputMin.AlmostEqual(outputMax))
            {
                scale = 0;

                offset = outputMin;
            }
            else
            {
                // The slope is computed as the ratio of the range widths. For example, input 0..4
                // and output 10..20 give a scale of 2.5 and an offset of 10, so an input of 2 maps
                // to 15.
                scale = (outputMin - outputMax) / (inputMin - inputMax);
                offset = outputMin - scale * inputMin;
            }
        }

        /// <summary>
        /// Transforms the specified pixel value in the forward direction - from input range to the output range.
        /// </summary>
        /// <param name="x">The pixel value to be transformed.</param>
        public double TransformForward(double x)
        {
            // Inputs outside the input range are not clamped and extrapolate linearly. For
            // example, with the mapping above, an input of 8 gives 30.
            return _scale * x + _offset;
        }

        /// <summary>
        /// Transforms the specified pixel value in the reverse direction - from output range to the input range.
        /// </summary>
        /// <param name="x">The pixel value to be transformed.</param>
        public double TransformInverse(double x)
        {
            // This solves y = scale * x + offset for x. Using the example above, an input of 15
            // gives 2.
            return (x - _offset) / _scale;
        }
    }
}
