using System;
using CalneDor.Core;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;

namespace CalneDor.Base.Imaging
{
    public sealed partial class Histogram
    {
        #region Histogram generator

        /// <summary>
        /// Counts the samples of every plane in bins 0 to <paramref name="maximum"/>. Integer
        /// samples fall in the bin of their value; floating samples (0 to 1) are scaled to the
        /// bins and rounded, and values outside the range go to the first or last bin.
        /// </summary>
        private static Histogram FromPicture(SpatialPicture picture, int maximum)
        {
            Checks.CheckPicture(picture);
            CalneDor.Core.Checks.CheckTrue(maximum > 0);

            int planes = picture.Planes, width = picture.Width, height = picture.Height;
            var bins = new long[planes, maximum + 1];
            object data = picture.Data;

            for (int p = 0; p < planes; p++)
            {
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        int bin;
                        switch (picture.BitDepth)
                        {
                            case BitDepth.Bpp8:
                                bin = ((byte[,,])data)[p, y, x];
                                break;
                            case BitDepth.Bpp16:
                                bin = ((ushort[,,])data)[p, y, x];
                                break;
                            case BitDepth.Bpp32:
                                bin = ToBin(((float[,,])data)[p, y, x], maximum);
                                break;
                            case BitDepth.Bpp64:
                                bin = ToBin(((double[,,])data)[p, y, x], maximum);
                                break;
                            default:
                                throw new ApplicationException(string.Format(Strings.Error_ColorModelNotSupported, picture.BitDepth));
                        }

                        bins[p, System.Math.Min(bin, maximum)]++;
                    }
                }
            }

            return new Histogram(bins, (long)width * height);
        }

        private static int ToBin(double value, int maximum)
        {
            if (double.IsNaN(value))
            {
                return 0;
            }

            return (int)System.Math.Round(System.Math.Min(System.Math.Max(value, 0.0), 1.0) * maximum);
        }

        #endregion
    }
}
