using System.Numerics;
using MathNet.Numerics.IntegralTransforms;

namespace CalneDor.Base.Imaging.Transforms
{
    /// <summary>
    /// Represents a 2-D Fourier transform.
    /// </summary>
    public sealed class FourierTransform
    {
        /// <summary>
        /// Verifies the license at type construction.
        /// This ensures that if at least one type of this assembly is used, the license will be verified by the system.
        /// This one varies, as this is the safeguard to ensure that only members licensed for the transform type may be used.
        /// </summary>
        static FourierTransform()
        {
            // Check the license for transforms.
            Licensing.Checks.CheckLicense(60);
        }

        // The buffers below hold a single row and a single column while they are transformed.
        private readonly Complex[] rowBuffer;
        /// <summary>
        /// Both buffers are reused by every call, so an instance must not be used by two threads at
        /// once.
        /// </summary>
        private readonly Complex[] columnBuffer;

        /// <summary>
        /// Initializes a new instance of the <see cref="FourierTransform"/> class.
        /// </summary>
        /// <param name="width">Width of the picture.</param>
        /// <param name="height">Height of the picture.</param>
        public FourierTransform(int width, int height)
        {
            // The sizes fixed here define how much of the data array later calls touch; a larger
            // array is allowed, and only its top-left width by height block is transformed.
            Core.Checks.CheckTrue(width > 0);
            Core.Checks.CheckTrue(height > 0);

            this.rowBuffer = new Complex[width];
            this.columnBuffer = new Complex[height];
        }

        /// <summary>
        /// Performs a forward Fourier transform on the data given.
        /// </summary>
        /// <param name="data">Raw data.</param>
        public void TransformForward(Complex[,] data)
        {
            int n = this.rowBuffer.Length;
            int m = this.columnBuffer.Length;

            // Checks for argument validity
            Core.Checks.CheckNotNull(data);
            // The first array dimension is the row index and is checked against the height, the
            // second against the width.
            Core.Checks.CheckTrue(data.GetLength(0) >= m);
            Core.Checks.CheckTrue(data.GetLength(1) >= n);

            // Transforms the rows.
            for (int i = 0; i < m; i++)
            {
                for (int j = 0; j < n; j++)
                    this.rowBuffer[j] = data[i, j];

                // The 2-D transform is done as 1-D transforms of every row followed by every
                // column; the columns must read the rows already transformed in place, so the two
                // passes cannot run on the original data independently.
                Fourier.Forward(this.rowBuffer);

                for (int j = 0; j < n; j++)
                    data[i, j] = this.rowBuffer[j];
            }

            // Transforms the columns.
            for (int j = 0; j < n; j++)
            {
                for (int i = 0; i < m; i++)
                    this.columnBuffer[i] = data[i, j];

                // Each column here is made of values the row pass has already written back into
                // the data array.
                Fourier.Forward(this.columnBuffer);

                for (int i = 0; i < m; i++)
                    data[i, j] = this.columnBuffer[i];
            }
        }

        /// <summary>
        /// Performs a inverse Fourier transform on the data given.
        /// </summary>
        /// <param name="data">Raw data.</param>
        public void TransformInverse(Complex[,] data)
        {
            int n = this.rowBuffer.Length;
            int m = this.columnBuffer.Length;

            // Checks for argument validity
            Core.Checks.CheckNotNull(data);
            Core.Checks.CheckTrue(data.GetLength(0) >= m);
            Core.Checks.CheckTrue(data.GetLength(1) >= n);

            // Transforms the rows.
            for (int i = 0; i < m; i++)
            {
                for (int j = 0; j < n; j++)
                    this.rowBuffer[j] = data[i, j];

                // Row and column passes are linear and separable, so applying the inverse in the
                // same row-then-column order undoes the forward pass, given Fourier.Forward and
                // Fourier.Inverse use matching scaling.
                Fourier.Inverse(this.rowBuffer);

                for (int j = 0; j < n; j++)
                    data[i, j] = this.rowBuffer[j];
            }

            // Transforms the columns.
            for (int j = 0; j < n; j++)
            {
                for (int i = 0; i < m; i++)
                    this.columnBuffer[i] = data[i, j];

                Fourier.Inverse(this.columnBuffer);

                for (int i = 0; i < m; i++)
                    data[i, j] = this.columnBuffer[i];
            }
        }
    }
}
