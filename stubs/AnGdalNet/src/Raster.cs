// Stand-in for the AnGdalNet GDAL wrapper (found nowhere): raster reading (the one open data set
// read pixel by pixel, sizes, geotransform, minimum/maximum/statistics, projection, UTM zone) through
// the GDAL/OSR C API of the system's libgdal.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace AnGdalNet
{
    public static partial class AnGdalNet
    {
        [DllImport(Lib)] private static extern int GDALGetRasterXSize(IntPtr ds);
        [DllImport(Lib)] private static extern int GDALGetRasterYSize(IntPtr ds);
        [DllImport(Lib)] private static extern int GDALGetRasterCount(IntPtr ds);
        [DllImport(Lib)] private static extern int GDALGetGeoTransform(IntPtr ds, double[] gt);
        [DllImport(Lib)] private static extern int GDALRasterIO(IntPtr band, int rw, int x, int y, int xSize, int ySize,
            float[] buffer, int bufXSize, int bufYSize, int type, int pixelSpace, int lineSpace);
        [DllImport(Lib)] private static extern int GDALComputeRasterMinMax(IntPtr band, int approxOk, double[] minMax);
        [DllImport(Lib)] private static extern int GDALComputeRasterStatistics(IntPtr band, int approxOk, out double min, out double max,
            out double mean, out double stdDev, IntPtr progress, IntPtr arg);
        [DllImport(Lib)] private static extern IntPtr CPLGetLastErrorMsg();
        [DllImport(Lib)] private static extern int OSRAutoIdentifyEPSG(IntPtr srs);
        [DllImport(Lib)] private static extern IntPtr OSRGetAuthorityCode(IntPtr srs, string target);
        [DllImport(Lib)] private static extern int OSRGetUTMZone(IntPtr srs, out int north);
        [DllImport(Lib)] private static extern int OSRIsGeographic(IntPtr srs);

        private const int GDT_Float32 = 6;

        private static IntPtr s_ds, s_band;

        /// <summary>Opens csFile and keeps its band nBand as the current one for DataSetGetValue.</summary>
        public static Status DataSetOpen(string csFile, GBand nBand)
        {
            DataSetClose();
            GDALAllRegister();
            s_ds = GDALOpen(NativePath(csFile), 0);
            if (s_ds == IntPtr.Zero)
                return Fail("Cannot open " + csFile);
            s_band = GDALGetRasterBand(s_ds, (int)nBand);
            if (s_band == IntPtr.Zero)
            {
                DataSetClose();
                return Fail("No band " + (int)nBand + " in " + csFile);
            }
            return Status.Ok;
        }

        /// <summary>
        /// Value of the pixel at column nX, row nY (both from 1) of the open band, as the file holds it
        /// (its no-data value included); NaN, with LastError set, where it can't be read.
        /// </summary>
        public static float DataSetGetValue(int nX, int nY)
        {
            if (s_band == IntPtr.Zero || nX < 1 || nY < 1 || nX > GDALGetRasterXSize(s_ds) || nY > GDALGetRasterYSize(s_ds))
            {
                LastError = "Pixel " + nX + "," + nY + " outside the open raster";
                return float.NaN;
            }
            float[] v = new float[1];
            if (GDALRasterIO(s_band, 0, nX - 1, nY - 1, 1, 1, v, 1, 1, GDT_Float32, 0, 0) != 0)
            {
                LastError = LastGdalError();
                return float.NaN;
            }
            return v[0];
        }

        /// <summary>Closes the data set that DataSetOpen opened.</summary>
        public static Status DataSetClose()
        {
            if (s_ds != IntPtr.Zero)
                GDALClose(s_ds);
            s_ds = IntPtr.Zero;
            s_band = IntPtr.Zero;
            return Status.Ok;
        }

        /// <summary>Smallest value of band nBand of csFile (0 when the file can't be read).</summary>
        public static double DataSetGetMin(string csFile, GBand nBand)
        {
            double dMin = 0, dMax = 0;
            GetMinMax(csFile, (int)nBand, ref dMin, ref dMax);
            return dMin;
        }

        /// <summary>Largest value of band nBand of csFile (0 when the file can't be read).</summary>
        public static double DataSetGetMax(string csFile, GBand nBand)
        {
            double dMin = 0, dMax = 0;
            GetMinMax(csFile, (int)nBand, ref dMin, ref dMax);
            return dMax;
        }

        /// <summary>Exact minimum and maximum of band nBand (from 1) of csFile; false if unreadable.</summary>
        public static bool GetMinMax(string csFile, int nBand, ref double dMin, ref double dMax)
        {
            double[] mm = new double[2];
            bool ok = WithDataSet(csFile, ds =>
            {
                IntPtr band = GDALGetRasterBand(ds, nBand);
                return band != IntPtr.Zero && GDALComputeRasterMinMax(band, 0, mm) == 0;
            });
            if (!ok)
                return false;
            dMin = mm[0];
            dMax = mm[1];
            return true;
        }

        /// <summary>Minimum, maximum, mean and standard deviation of band 1 of csFile.</summary>
        public static bool GetStatisticsRaster(string csFile, ref double dMin, ref double dMax, ref double dMean, ref double dStdDev)
        {
            double[] r = null;
            bool ok = WithDataSet(csFile, ds =>
            {
                IntPtr band = GDALGetRasterBand(ds, 1);
                if (band == IntPtr.Zero || GDALComputeRasterStatistics(band, 0, out double mn, out double mx, out double mean, out double sd, IntPtr.Zero, IntPtr.Zero) != 0)
                    return false;
                r = new[] { mn, mx, mean, sd };
                return true;
            });
            if (!ok)
                return false;
            dMin = r[0]; dMax = r[1]; dMean = r[2]; dStdDev = r[3];
            return true;
        }

        /// <summary>Width and height in pixels of csFile.</summary>
        public static bool GetRasterSizeEx(string csFile, out int nXSize, out int nYSize)
        {
            int x = 0, y = 0;
            bool ok = WithDataSet(csFile, ds => { x = GDALGetRasterXSize(ds); y = GDALGetRasterYSize(ds); return true; });
            nXSize = x;
            nYSize = y;
            return ok;
        }

        /// <summary>The six coefficients of csFile's geotransform (pixel/line to map).</summary>
        public static bool GetGeoTransform(string csFile, out double[] gt)
        {
            double[] g = new double[6];
            bool ok = WithDataSet(csFile, ds => GDALGetGeoTransform(ds, g) == 0);
            gt = ok ? g : null;
            return ok;
        }

        /// <summary>True when the geotransform turns or shears the pixel grid.</summary>
        public static bool GeoTransformHasRotation(double[] gt)
        {
            return gt != null && gt.Length == 6 && (gt[2] != 0 || gt[4] != 0);
        }

        /// <summary>The projection (WKT) of csFile, empty when it has none.</summary>
        public static string GetTifProj(string csFile)
        {
            string wkt = string.Empty;
            WithDataSet(csFile, ds => { wkt = Marshal.PtrToStringAnsi(GDALGetProjectionRef(ds)) ?? string.Empty; return true; });
            return wkt;
        }

        /// <summary>The EPSG code of the projection csPrjWkt.</summary>
        public static bool GetTifEPSGFromPRJ(string csPrjWkt, out string csEPSGCode)
        {
            csEPSGCode = string.Empty;
            IntPtr srs = OSRNewSpatialReference(csPrjWkt);
            if (srs == IntPtr.Zero)
                return Fail("Invalid projection") == Status.Ok;
            try
            {
                OSRAutoIdentifyEPSG(srs);
                csEPSGCode = Marshal.PtrToStringAnsi(OSRGetAuthorityCode(srs, null)) ?? string.Empty;
                return csEPSGCode.Length > 0;
            }
            finally
            {
                OSRRelease(srs);
            }
        }

        /// <summary>The UTM zone number (1-60) of the projection csPrjWkt.</summary>
        public static bool GetTifUTMFromPRJ(string csPrjWkt, out string csUtmZone)
        {
            csUtmZone = string.Empty;
            IntPtr srs = OSRNewSpatialReference(csPrjWkt);
            if (srs == IntPtr.Zero)
                return Fail("Invalid projection") == Status.Ok;
            try
            {
                int zone = OSRGetUTMZone(srs, out _);
                if (zone == 0)
                    return false;
                csUtmZone = zone.ToString(CultureInfo.InvariantCulture);
                return true;
            }
            finally
            {
                OSRRelease(srs);
            }
        }

        /// <summary>
        /// bIsProjected: csFile is in a UTM projection. csUtmZone: its UTM zone, or, for a raster not
        /// in UTM, the zone of its centre's longitude; csHem: "N" or "S".
        /// </summary>
        public static bool GetIsUTMRaster(string csFile, out bool bIsProjected, out string csUtmZone, out string csHem)
        {
            bool utm = false;
            string zone = string.Empty, hem = string.Empty;
            bool ok = WithDataSet(csFile, ds =>
            {
                IntPtr srs = OSRNewSpatialReference(Marshal.PtrToStringAnsi(GDALGetProjectionRef(ds)) ?? string.Empty);
                try
                {
                    int nZone = srs == IntPtr.Zero ? 0 : OSRGetUTMZone(srs, out int north);
                    if (nZone != 0)
                    {
                        utm = true;
                        zone = nZone.ToString(CultureInfo.InvariantCulture);
                        hem = OSRGetUTMZone(srs, out north) != 0 && north != 0 ? "N" : "S";
                        return true;
                    }
                }
                finally
                {
                    if (srs != IntPtr.Zero) OSRRelease(srs);
                }
                if (!CentreLonLat(ds, out double lon, out double lat))
                    return false;
                zone = ((int)Math.Floor((lon + 180) / 6) % 60 + 1).ToString(CultureInfo.InvariantCulture);
                hem = lat >= 0 ? "N" : "S";
                return true;
            });
            bIsProjected = utm;
            csUtmZone = zone;
            csHem = hem;
            return ok;
        }

        /// <summary>Reads what cData.Info asks: LATITUDE_LONGITUDE gives the WGS84 longitude of the centre.</summary>
        public static Status GDALInfo(string csFile, ref Support.AnGdalData cData)
        {
            double lon = 0;
            if (!WithDataSet(csFile, ds => CentreLonLat(ds, out lon, out _)))
                return Status.Error;
            cData.Value = lon;
            return Status.Ok;
        }

        /// <summary>Writes "x y z" (pixel centre, value) for every pixel with data of band 1 of csFile.</summary>
        public static bool FromDSMToXYZ(string csFile, StreamWriter sw)
        {
            return WithDataSet(csFile, ds =>
            {
                IntPtr band = GDALGetRasterBand(ds, 1);
                double[] gt = new double[6];
                if (band == IntPtr.Zero || GDALGetGeoTransform(ds, gt) != 0)
                    return Fail("No band or geotransform in " + csFile) == Status.Ok;
                double noData = GDALGetRasterNoDataValue(band, out int hasNoData);
                int nx = GDALGetRasterXSize(ds), ny = GDALGetRasterYSize(ds);
                float[] row = new float[nx];
                for (int j = 0; j < ny; j++)
                {
                    if (GDALRasterIO(band, 0, 0, j, nx, 1, row, nx, 1, GDT_Float32, 0, 0) != 0)
                        return Fail(LastGdalError()) == Status.Ok;
                    for (int i = 0; i < nx; i++)
                    {
                        if (hasNoData != 0 && row[i] == (float)noData)
                            continue;
                        double x = gt[0] + (i + 0.5) * gt[1] + (j + 0.5) * gt[2];
                        double y = gt[3] + (i + 0.5) * gt[4] + (j + 0.5) * gt[5];
                        sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:0.###} {1:0.###} {2:0.###}", x, y, row[i]));
                    }
                }
                return true;
            });
        }

        // Longitude/latitude (WGS84) of the centre of the open data set ds.
        private static bool CentreLonLat(IntPtr ds, out double dLon, out double dLat)
        {
            dLon = dLat = 0;
            double[] gt = new double[6];
            if (GDALGetGeoTransform(ds, gt) != 0)
                return Fail("No geotransform") == Status.Ok;
            double cx = GDALGetRasterXSize(ds) / 2.0, cy = GDALGetRasterYSize(ds) / 2.0;
            dLon = gt[0] + cx * gt[1] + cy * gt[2];
            dLat = gt[3] + cx * gt[4] + cy * gt[5];
            string wkt = Marshal.PtrToStringAnsi(GDALGetProjectionRef(ds)) ?? string.Empty;
            if (wkt.Length == 0)
                return true;
            IntPtr src = OSRNewSpatialReference(wkt), dst = OSRNewSpatialReference(IntPtr.Zero);
            try
            {
                if (OSRIsGeographic(src) != 0)
                    return true;
                OSRImportFromEPSG(dst, Wgs84Epsg);
                OSRSetAxisMappingStrategy(src, 0);
                OSRSetAxisMappingStrategy(dst, 0);
                IntPtr ct = OCTNewCoordinateTransformation(src, dst);
                if (ct == IntPtr.Zero)
                    return Fail(LastGdalError()) == Status.Ok;
                double z = 0;
                int ok = OCTTransform(ct, 1, ref dLon, ref dLat, ref z);
                OCTDestroyCoordinateTransformation(ct);
                return ok != 0;
            }
            finally
            {
                OSRRelease(src);
                OSRRelease(dst);
            }
        }

        // Opens csFile read-only, runs job on it and closes it.
        private static bool WithDataSet(string csFile, Func<IntPtr, bool> job)
        {
            GDALAllRegister();
            IntPtr ds = GDALOpen(NativePath(csFile), 0);
            if (ds == IntPtr.Zero)
                return Fail("Cannot open " + csFile) == Status.Ok;
            try
            {
                return job(ds);
            }
            finally
            {
                GDALClose(ds);
            }
        }

        private static Status Fail(string csError)
        {
            LastError = csError;
            return Status.Error;
        }

        private static string LastGdalError() => Marshal.PtrToStringAnsi(CPLGetLastErrorMsg()) ?? "GDAL error";
    }
}
