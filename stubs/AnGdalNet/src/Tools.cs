// Stand-in for the AnGdalNet GDAL wrapper (found nowhere): raster conversions (8-bit, hillshade,
// colour relief, thermal previews), histogram, world files and shapefile loading, through the GDAL
// utilities C API (gdal_translate, gdaldem, ogr2ogr) of the system's libgdal.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace AnGdalNet
{
    public static partial class AnGdalNet
    {
        [DllImport(Lib)] private static extern IntPtr GDALTranslateOptionsNew(string[] argv, IntPtr binary);
        [DllImport(Lib)] private static extern void GDALTranslateOptionsFree(IntPtr options);
        [DllImport(Lib)] private static extern IntPtr GDALTranslate(string dest, IntPtr srcDs, IntPtr options, out int usageError);
        [DllImport(Lib)] private static extern IntPtr GDALDEMProcessingOptionsNew(string[] argv, IntPtr binary);
        [DllImport(Lib)] private static extern void GDALDEMProcessingOptionsFree(IntPtr options);
        [DllImport(Lib)] private static extern IntPtr GDALDEMProcessing(string dest, IntPtr srcDs, string processing, string colorFile,
            IntPtr options, out int usageError);
        [DllImport(Lib)] private static extern IntPtr GDALVectorTranslateOptionsNew(string[] argv, IntPtr binary);
        [DllImport(Lib)] private static extern void GDALVectorTranslateOptionsFree(IntPtr options);
        [DllImport(Lib)] private static extern IntPtr GDALVectorTranslate(string dest, IntPtr dstDs, int srcCount, IntPtr[] srcDs,
            IntPtr options, out int usageError);
        [DllImport(Lib)] private static extern IntPtr GDALOpenEx(string name, uint flags, IntPtr drivers, IntPtr options, IntPtr siblings);
        [DllImport(Lib)] private static extern int GDALGetRasterHistogramEx(IntPtr band, double min, double max, int buckets,
            IntPtr histogram, int includeOutOfRange, int approxOk, IntPtr progress, IntPtr arg);

        private const uint GDAL_OF_VECTOR = 0x04;

        // Control points (position 0..1, r, g, b) of the Inferno colour map.
        private static readonly double[][] Inferno =
        {
            new double[] { 0.00, 0, 0, 4 }, new double[] { 0.25, 87, 16, 110 }, new double[] { 0.50, 188, 55, 84 },
            new double[] { 0.75, 249, 142, 9 }, new double[] { 1.00, 252, 255, 164 },
        };

        /// <summary>Copies the world file of csSrcTif to csDstTif (or writes one from its geotransform).</summary>
        public static bool CloneTfw(string csSrcTif, string csDstTif)
        {
            string dst = Path.ChangeExtension(csDstTif, "tfw");
            foreach (string ext in new[] { "tfw", "tifw", "wld" })
            {
                string src = Path.ChangeExtension(csSrcTif, ext);
                if (File.Exists(src))
                {
                    if (!string.Equals(Path.GetFullPath(src), Path.GetFullPath(dst), StringComparison.OrdinalIgnoreCase))
                        File.Copy(src, dst, true);
                    return true;
                }
            }
            if (!GetGeoTransform(csSrcTif, out double[] gt))
                return false;
            File.WriteAllLines(dst, new[]
            {
                Num(gt[1]), Num(gt[4]), Num(gt[2]), Num(gt[5]),
                Num(gt[0] + gt[1] / 2 + gt[2] / 2), Num(gt[3] + gt[4] / 2 + gt[5] / 2),
            });
            return true;
        }

        /// <summary>
        /// Counts of the values of band nBand of csFile in nBuckets equal slices of its minimum to
        /// maximum range, written as Int64 into pHistogram (nBuckets slots).
        /// </summary>
        public static Status TiffHistogram(string csFile, GBand nBand, IntPtr pHistogram, int nBuckets)
        {
            double dMin = 0, dMax = 0;
            if (!GetMinMax(csFile, (int)nBand, ref dMin, ref dMax))
                return Status.Error;
            bool ok = WithDataSet(csFile, ds =>
                GDALGetRasterHistogramEx(GDALGetRasterBand(ds, (int)nBand), dMin, dMax, nBuckets, pHistogram, 1, 0, IntPtr.Zero, IntPtr.Zero) == 0);
            return ok ? Status.Ok : Fail(LastGdalError());
        }

        /// <summary>Float raster to an 8-bit GeoTIFF, its minimum to maximum stretched over 0-255.</summary>
        public static Status TiffFloat32To8BitConverter(string csSrc, string csDst)
        {
            return Translate(csSrc, csDst, "-of", "GTiff", "-ot", "Byte", "-scale");
        }

        /// <summary>Float elevation raster (DSM) to its grey hillshade GeoTIFF.</summary>
        public static Status TiffFloat32ToDemConverter(string csSrc, string csDst)
        {
            return Dem(csSrc, csDst, "hillshade", null, "-of", "GTiff");
        }

        /// <summary>Raster coloured with the gdaldem colour file csColorFile (value r g b per line).</summary>
        public static Status TiffColorConverter(string csSrc, string csDst, string csColorFile)
        {
            return Dem(csSrc, csDst, "color-relief", csColorFile, "-of", "GTiff");
        }

        /// <summary>Band 1 of csSrc coloured with the colour map csColorMap (Inferno, Grayscale) over its range.</summary>
        public static bool GetColoredRaster(string csSrc, string csDst, string csColorMap)
        {
            double dMin = 0, dMax = 0;
            return GetMinMax(csSrc, 1, ref dMin, ref dMax) && ColorRamp(csSrc, csDst, csColorMap, dMin, dMax) == Status.Ok;
        }

        /// <summary>
        /// Grey 8-bit preview of a thermal raster: its values between the nClipPercent and
        /// (100 - nClipPercent) percentiles stretched over 0-255.
        /// </summary>
        public static Status CreaProxyVisivoTermico(string csSrc, string csDst, int nClipPercent)
        {
            if (!Percentiles(csSrc, nClipPercent, out double lo, out double hi))
                return Status.Error;
            return Translate(csSrc, csDst, "-of", "GTiff", "-ot", "Byte", "-scale", Num(lo), Num(hi), "0", "255");
        }

        /// <summary>As CreaProxyVisivoTermico, coloured with the Inferno map.</summary>
        public static Status CreaProxyVisivoTermicoRGB(string csSrc, string csDst, int nClipPercent)
        {
            if (!Percentiles(csSrc, nClipPercent, out double lo, out double hi))
                return Status.Error;
            return ColorRamp(csSrc, csDst, "Inferno", lo, hi);
        }

        /// <summary>
        /// Loads the shapefile csShpFile as GML (one document, its features in layer "contour"),
        /// as the contour readers take it.
        /// </summary>
        public static Status OgrLoadShp(string csShpFile, out List<string> cXmlList)
        {
            cXmlList = new List<string>();
            GDALAllRegister();
            IntPtr src = GDALOpenEx(NativePath(csShpFile), GDAL_OF_VECTOR, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            if (src == IntPtr.Zero)
                return Fail("Cannot open " + csShpFile);
            string tmp = Path.Combine(Path.GetTempPath(), "angdal_" + Guid.NewGuid().ToString("N") + ".gml");
            IntPtr opt = GDALVectorTranslateOptionsNew(new[] { "-f", "GML", "-nln", "contour", null }, IntPtr.Zero);
            try
            {
                IntPtr dst = GDALVectorTranslate(tmp, IntPtr.Zero, 1, new[] { src }, opt, out _);
                if (dst == IntPtr.Zero)
                    return Fail(LastGdalError());
                GDALClose(dst);
                cXmlList.Add(File.ReadAllText(tmp));
                return Status.Ok;
            }
            finally
            {
                GDALVectorTranslateOptionsFree(opt);
                GDALClose(src);
                File.Delete(tmp);
                File.Delete(Path.ChangeExtension(tmp, "xsd"));
            }
        }

        private static Status Translate(string csSrc, string csDst, params string[] args)
        {
            IntPtr dst = IntPtr.Zero;
            bool ok = WithDataSet(csSrc, ds =>
            {
                IntPtr opt = GDALTranslateOptionsNew(Argv(args), IntPtr.Zero);
                dst = GDALTranslate(NativePath(csDst), ds, opt, out _);
                GDALTranslateOptionsFree(opt);
                return dst != IntPtr.Zero;
            });
            if (dst != IntPtr.Zero) GDALClose(dst);
            return ok ? Status.Ok : Fail(LastError.StartsWith("Cannot open") ? LastError : LastGdalError());
        }

        private static Status Dem(string csSrc, string csDst, string csProcessing, string csColorFile, params string[] args)
        {
            IntPtr dst = IntPtr.Zero;
            bool ok = WithDataSet(csSrc, ds =>
            {
                IntPtr opt = GDALDEMProcessingOptionsNew(Argv(args), IntPtr.Zero);
                dst = GDALDEMProcessing(NativePath(csDst), ds, csProcessing, NativePath(csColorFile), opt, out _);
                GDALDEMProcessingOptionsFree(opt);
                return dst != IntPtr.Zero;
            });
            if (dst != IntPtr.Zero) GDALClose(dst);
            return ok ? Status.Ok : Fail(LastError.StartsWith("Cannot open") ? LastError : LastGdalError());
        }

        // Colours csSrc with the map csColorMap spread from dMin to dMax, through a temporary colour file.
        private static Status ColorRamp(string csSrc, string csDst, string csColorMap, double dMin, double dMax)
        {
            double[][] map;
            if (string.Equals(csColorMap, "Inferno", StringComparison.OrdinalIgnoreCase))
                map = Inferno;
            else if (string.Equals(csColorMap, "Grayscale", StringComparison.OrdinalIgnoreCase))
                map = new[] { new double[] { 0, 0, 0, 0 }, new double[] { 1, 255, 255, 255 } };
            else
                return Fail("Unknown colour map " + csColorMap);
            string colorFile = Path.Combine(Path.GetTempPath(), "angdal_" + Guid.NewGuid().ToString("N") + ".txt");
            var lines = new List<string>();
            foreach (double[] p in map)
                lines.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", dMin + p[0] * (dMax - dMin), p[1], p[2], p[3]));
            lines.Add("nv 0 0 0 0");
            File.WriteAllLines(colorFile, lines);
            try
            {
                return Dem(csSrc, csDst, "color-relief", colorFile, "-of", "GTiff", "-alpha");
            }
            finally
            {
                File.Delete(colorFile);
            }
        }

        // Values of band 1 of csFile at the nPercent and (100 - nPercent) percentiles (1024-slice histogram).
        private static bool Percentiles(string csFile, int nPercent, out double dLo, out double dHi)
        {
            dLo = dHi = 0;
            double dMin = 0, dMax = 0;
            if (!GetMinMax(csFile, 1, ref dMin, ref dMax))
                return false;
            const int buckets = 1024;
            IntPtr buf = Marshal.AllocHGlobal(8 * buckets);
            try
            {
                if (TiffHistogram(csFile, GBand.One, buf, buckets) != Status.Ok)
                    return false;
                long[] h = new long[buckets];
                Marshal.Copy(buf, h, 0, buckets);
                long total = 0;
                foreach (long c in h) total += c;
                double step = (dMax - dMin) / buckets;
                long cut = (long)(total * nPercent / 100.0), sum = 0;
                int lo = 0, hi = buckets - 1;
                while (lo < buckets - 1 && sum + h[lo] <= cut) sum += h[lo++];
                sum = 0;
                while (hi > lo && sum + h[hi] <= cut) sum += h[hi--];
                dLo = dMin + lo * step;
                dHi = dMin + (hi + 1) * step;
                return true;
            }
            finally
            {
                Marshal.FreeHGlobal(buf);
            }
        }

        private static string[] Argv(string[] args)
        {
            string[] argv = new string[args.Length + 1];
            args.CopyTo(argv, 0);
            return argv;
        }

        private static string Num(double d) => d.ToString("R", CultureInfo.InvariantCulture);
    }
}
