using System;

namespace CalneDor.Base.Imaging.Jobs
{
    using CalneDor.Base.Pictures;

    public sealed partial class FastBlurJob
    {
        /// <summary>
        /// The masked running-sum box blur along each row, as the masked device kernels do:
        /// samples outside the row add nothing, but the sum is still divided by the full window
        /// (left + right + 1). For 8-bit pictures <paramref name="coefficients"/> is the division
        /// table (coefficients[sum] = sum / window); other depths pass null and divide.
        /// </summary>
        private static void BlurHorizontalMask(SpatialPicture input, SpatialPicture output, int left, int right, byte[] coefficients)
        {
            int width = input.Width;
            int height = input.Height;
            var row = new double[width];
            var blurred = new double[width];

            for (int p = 0; p < input.Planes; p++)
            {
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                        row[x] = GetSample(input, p, y, x);
                    BlurLineMask(row, blurred, left, right);
                    for (int x = 0; x < width; x++)
                        SetSample(output, p, y, x, blurred[x], left + right + 1, coefficients);
                }
            }
        }

        /// <summary>
        /// The masked running-sum box blur down each column; see <see cref="BlurHorizontalMask"/>.
        /// </summary>
        private static void BlurVerticalMask(SpatialPicture input, SpatialPicture output, int left, int right, byte[] coefficients)
        {
            int width = input.Width;
            int height = input.Height;
            var column = new double[height];
            var blurred = new double[height];

            for (int p = 0; p < input.Planes; p++)
            {
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                        column[y] = GetSample(input, p, y, x);
                    BlurLineMask(column, blurred, left, right);
                    for (int y = 0; y < height; y++)
                        SetSample(output, p, y, x, blurred[y], left + right + 1, coefficients);
                }
            }
        }

        /// <summary>
        /// Window sums of a line: the first window is summed in full, then the sample leaving the
        /// window is taken off and the one entering it added, each only if it lies on the line.
        /// </summary>
        private static void BlurLineMask(double[] line, double[] sums, int left, int right)
        {
            int length = line.Length;
            double sum = 0;
            for (int k = -left; k <= right; k++)
                if (k >= 0 && k < length)
                    sum += line[k];
            sums[0] = sum;
            for (int k = 1; k < length; k++)
            {
                int leaving = k - 1 - left;
                if (leaving >= 0)
                    sum -= line[leaving];
                int entering = k + right;
                if (entering < length)
                    sum += line[entering];
                sums[k] = sum;
            }
        }

        private static double GetSample(SpatialPicture picture, int plane, int y, int x)
        {
            switch (picture.BitDepth)
            {
                case ColorManagement.BitDepth.Bpp8: return ((byte[,,])picture.Data)[plane, y, x];
                case ColorManagement.BitDepth.Bpp16: return ((ushort[,,])picture.Data)[plane, y, x];
                case ColorManagement.BitDepth.Bpp32: return ((float[,,])picture.Data)[plane, y, x];
                case ColorManagement.BitDepth.Bpp64: return ((double[,,])picture.Data)[plane, y, x];
                default: throw new ApplicationException(string.Format(Strings.UnknownEnumValue, picture.BitDepth));
            }
        }

        private static void SetSample(SpatialPicture picture, int plane, int y, int x, double sum, int window, byte[] coefficients)
        {
            switch (picture.BitDepth)
            {
                case ColorManagement.BitDepth.Bpp8:
                    ((byte[,,])picture.Data)[plane, y, x] = coefficients != null ? coefficients[(int)sum] : (byte)(sum / window);
                    break;
                case ColorManagement.BitDepth.Bpp16:
                    ((ushort[,,])picture.Data)[plane, y, x] = (ushort)(sum / window);
                    break;
                case ColorManagement.BitDepth.Bpp32:
                    ((float[,,])picture.Data)[plane, y, x] = (float)(sum / window);
                    break;
                case ColorManagement.BitDepth.Bpp64:
                    ((double[,,])picture.Data)[plane, y, x] = sum / window;
                    break;
                default:
                    throw new ApplicationException(string.Format(Strings.UnknownEnumValue, picture.BitDepth));
            }
        }
    }
}
