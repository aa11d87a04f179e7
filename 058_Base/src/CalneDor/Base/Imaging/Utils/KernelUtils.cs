using Cudafy;
using Cudafy.Host;
using CalneDor.Base.Math;

namespace CalneDor.Base.Imaging.Utils
{
    sealed class KernelUtils
    {
        #region Invariants

        const double EPSILON = 0.0000000001;
        #endregion

        #region Kernel methods

        /// <summary>
        /// Returns bitmap array pixel index.
        /// </summary>
        /// <param name="xPosition">X coordinate of pixel.</param>
        /// <param name="yPosition">Y coordinate of pixel.</param>
        /// <param name="width">Width of image.</param>
        /// <returns>pixel index.</returns>
        [Cudafy]
        public static int GetIndex(
             int xPosition,
             int yPosition,
             int width)
        {
            // Labels start at 1 so 0 is free to mean no label. Example: x 2, y 1, width 10 gives
            // 13.
            return yPosition * width + xPosition + 1;
        }

        /// <summary>
        /// Returns Y coordinate by LABEL value.
        /// </summary>
        /// <param name="label">Value of pixel.</param>
        /// <param name="width">Width of image.</param>
        /// <returns>Value of Y coordinate.</returns>
        [Cudafy]
        public static int GetPositionY(
            int label,
            int width)
        {
            // Undoes GetIndex. Example: label 13, width 10 gives (13 - 1) / 10 = 1. The sign of
            // the label is ignored.
            return ((int)GMath.Abs(label) - 1) / width;
        }

        /// <summary>
        /// Return X coordinate by LABEL value.
        /// </summary>
        /// <param name="label">Value of pixel.</param>
        /// <param name="width">Width of image.</param>
        /// <returns>Value of X coordinate.</returns>
        [Cudafy]
        public static int GetPositionX(
            int label,
            int width)
        {
            // Example: label 13, width 10 gives (13 - 1) % 10 = 2.
            return ((int)GMath.Abs(label) - 1) % width;
        }

        [Cudafy]
        public static bool AlmostEqualF(float a, float b, ushort precision)
        {
            // Compares values truncated to precision decimal digits. Example: precision 2 makes
            // 1.234 and 1.239 equal (both 123), but 1.229 and 1.231 differ (122 and 123).
            double precisionlocal = GMath.Pow(10, precision);
            long d1 = (long)System.Math.Floor(a * precisionlocal);
            long d2 = (long)System.Math.Floor(b * precisionlocal);
            return d1 == d2;
        }

        [Cudafy]
        public static bool AlmostEqualAbsF(float a, float b)
        {
            // Absolute tolerance of EPSILON, independent of the magnitude of the values.
            return GMath.Abs(a - b) < EPSILON;
        }
        #endregion
    }
}
