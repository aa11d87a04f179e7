using System;
using MathNet.Numerics;
using CalneDor.Core;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Math;
using CalneDor.Base.Pictures;

namespace CalneDor.Base.Imaging
{
    /// <summary>
    /// Picture histogram.
    /// </summary>
    public sealed partial class Histogram
    {
        #region Fields

        /// <summary>
        /// Main values array.
        /// </summary>
        private readonly long[,] mainArray;

        /// <summary>
        /// Pixel count.
        /// </summary>
        private readonly long pixelCount;
        #endregion

        #region Properties and Indexers

        /// <summary>
        /// Histogram bin value.
        /// </summary>
        /// <param name="indexPlane">Plane index.</param>
        /// <param name="indexBin">Bin index.</param>
        public long this[int indexPlane, int indexBin]
        {
            get => mainArray[indexPlane, indexBin];
            set => mainArray[indexPlane, indexBin] = value;
        }

        /// <summary>
        /// Primitive bin count.
        /// </summary>
        public int BinCount => mainArray.GetLength(1);

        /// <summary>
        /// Pixel count.
        /// </summary>
        public long PixelCount => pixelCount;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Histogram"/> class.
        /// </summary>
        /// <param name="mainArray">Optional raw histogram values to fill in.</param>
        /// <param name="processedPixelCount">Pixel count.</param>
        private Histogram(long[,] mainArray, long processedPixelCount)
        {
            this.mainArray = mainArray;
            pixelCount = processedPixelCount;
        }
        #endregion

        #region Histogram generator

        /// <summary>
        /// Calculates picture histogram.
        /// </summary>
        /// <param name="picture">Source picture instance.</param>
        /// <returns>Instance of histogram pipeline.</returns>
        public static Histogram FromPicture(SpatialPicture picture)
        {
            // Initialize fields
            int maximum;
            // 8-bit pictures use the full 0..255 range. Deeper pictures are all binned to
            // 0..65535.
            switch (picture.BitDepth)
            {
                case BitDepth.Bpp8:
                    maximum = 255;
                    break;

                case BitDepth.Bpp16:
                case BitDepth.Bpp32:
                case BitDepth.Bpp64:
                    maximum = 65535;
                    break;

                default:
                    throw new ApplicationException(string.Format(Strings.Error_ColorModelNotSupported, picture.BitDepth));
            }

            return FromPicture(picture, maximum);
        }
        #endregion

        #region Thresholding calculation

        /// <summary>
        /// Starting from an original grayscale image, which is to be converted to one
        /// with two colors (black and white: binary) by choosing a threshold, the Otsu method
        /// finds this threshold automatically.
        /// </summary>
        /// <param name="plane">Histogram plane.</param>
        /// <returns>Threshold value.</returns>
        public double GetThresholdOtsu(int plane = 0)
        {
            // Initialize fields
            var planeLocal = plane;
            var minimum = 0;
            var maximum = mainArray.GetLength(0) - 1;
            var throwOnFailure = false;
            CalneDor.Core.Checks.CheckBounds(planeLocal, minimum, maximum, throwOnFailure);

            // Total weighted brightness
            var averageWeighted0 = 0D;
            // Index 0 adds nothing to the weighted sum, so the loop starts at 1.
            for (var index = 1; index < mainArray.GetLength(1); index++)
            {
                averageWeighted0 += index * mainArray[plane, index];
            }

            // Нас интересует сумма взвешеных яркостей (эквивалент какмоментов инерции)
            var sum1 = 0D;
            var sum1Reverse = 0D;
            var sum2 = 0D;

            // мы должны найти порог бинаризации. 
            var result1 = 0D;
            var result2 = 0D;
            var result3 = 0D;
            for (var index = 0; index < mainArray.GetLength(1); ++index)
            {
                // Подсчитываем, сколько нашли точек на изображении
                sum1 += mainArray[plane, index];
                // Skip thresholds where either class is empty. Otherwise the class means would
                // divide by zero.
                if (Precision.AlmostEqual(sum1, 0))
                {
                    continue;
                }

                sum1Reverse = pixelCount - sum1;
                if (Precision.AlmostEqual(sum1Reverse, 0))
                {
                    continue;
                }

                // и считаем сумму взвешеных яркостей
                sum2 += index * mainArray[plane, index];

                var avgWeighted1 = sum2 / sum1;
                var avgWeighted2Reverse = (averageWeighted0 - sum2) / sum1Reverse;
                var diff = avgWeighted1 - avgWeighted2Reverse;
                // Between-class variance without normalizing by the total count squared. That
                // scaling does not change where the maximum is.
                var result0 = sum1 * sum1Reverse * MathUtils.Sqr(diff);
                // Equal values also pass, so result1 tracks the last index reaching the maximum.
                // result3 moves only on a strict increase, so it marks the first such index.
                if (!(result0 >= result2))
                {
                    continue;
                }

                result1 = index;
                if (result0 != result2)
                {
                    result3 = index;
                }

                result2 = result0;
            }

            // Midpoint of the plateau of maxima. Example: maximum first reached at 10 and equalled
            // up to 14 gives 12.
            return (result1 + result3) / 2;
        }
        #endregion
    }
}
