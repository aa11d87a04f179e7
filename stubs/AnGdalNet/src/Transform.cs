// Stand-in for the AnGdalNet GDAL wrapper (found nowhere): the single current coordinate transform
// (OgrCreateTrasform/OgrCreateTrasformEx, ApplyTrasform). WGS84 (EPSG 4326) <-> WGS84 / UTM
// (EPSG 326zz north, 327zz south) is computed here (transverse Mercator, Krueger series); any other
// pair of EPSG codes goes through the OSR/OCT API of the system's libgdal. Coordinates are taken and
// given in GIS order: longitude/easting first, latitude/northing second.
using System;
using System.Runtime.InteropServices;

namespace AnGdalNet
{
    public static partial class AnGdalNet
    {
        [DllImport(Lib)] private static extern IntPtr OSRNewSpatialReference(IntPtr wkt);
        [DllImport(Lib)] private static extern int OSRImportFromEPSG(IntPtr srs, int code);
        [DllImport(Lib)] private static extern void OSRSetAxisMappingStrategy(IntPtr srs, int strategy);
        [DllImport(Lib)] private static extern IntPtr OCTNewCoordinateTransformation(IntPtr src, IntPtr dst);
        [DllImport(Lib)] private static extern void OCTDestroyCoordinateTransformation(IntPtr ct);
        [DllImport(Lib)] private static extern int OCTTransform(IntPtr ct, int count, ref double x, ref double y, ref double z);
        [DllImport(Lib)] private static extern void CPLSetConfigOption(string key, string value);

        private const int Wgs84Epsg = 4326;
        private const double A = 6378137.0, F = 1 / 298.257223563, K0 = 0.9996;

        private static int s_nFrom, s_nTo;
        private static IntPtr s_ct;

        /// <summary>Text of the last error met by the wrapper.</summary>
        public static string LastError { get; set; } = string.Empty;

        /// <summary>
        /// Sets up the GDAL environment: registers the drivers and, where the program folder holds
        /// them, points GDAL_DATA and PROJ_LIB at its gdal-data and proj folders.
        /// </summary>
        public static void SetVariablesEx()
        {
            string dir = System.IO.Path.GetDirectoryName(typeof(AnGdalNet).Assembly.Location);
            string gdalData = System.IO.Path.Combine(dir, "gdal-data");
            if (System.IO.Directory.Exists(gdalData))
                CPLSetConfigOption("GDAL_DATA", gdalData);
            string proj = System.IO.Path.Combine(dir, "proj");
            if (System.IO.Directory.Exists(proj))
                CPLSetConfigOption("PROJ_LIB", proj);
            GDALAllRegister();
        }

        /// <summary>Makes the current transform the identity (coordinates stay as they are).</summary>
        public static void OgrCreateTrasform()
        {
            OgrCreateTrasformEx(0, 0);
        }

        /// <summary>
        /// Makes the transform from EPSG nFrom to EPSG nTo the current one, used by every
        /// ApplyTrasform until the next call. Returns false (LastError set) if it can't be built.
        /// </summary>
        public static bool OgrCreateTrasformEx(int nFrom, int nTo)
        {
            if (s_ct != IntPtr.Zero)
            {
                OCTDestroyCoordinateTransformation(s_ct);
                s_ct = IntPtr.Zero;
            }
            s_nFrom = nFrom;
            s_nTo = nTo;
            if (nFrom == nTo || (IsMaths(nFrom) && IsMaths(nTo)))
                return true;

            IntPtr src = OSRNewSpatialReference(IntPtr.Zero), dst = OSRNewSpatialReference(IntPtr.Zero);
            try
            {
                if (OSRImportFromEPSG(src, nFrom) != 0 || OSRImportFromEPSG(dst, nTo) != 0)
                {
                    LastError = "Unknown EPSG code " + nFrom + " or " + nTo;
                    return false;
                }
                OSRSetAxisMappingStrategy(src, 0);
                OSRSetAxisMappingStrategy(dst, 0);
                s_ct = OCTNewCoordinateTransformation(src, dst);
                if (s_ct == IntPtr.Zero)
                {
                    LastError = "Cannot transform EPSG " + nFrom + " to " + nTo;
                    return false;
                }
                return true;
            }
            finally
            {
                OSRRelease(src);
                OSRRelease(dst);
            }
        }

        /// <summary>Applies the current transform to (dX, dY).</summary>
        public static bool ApplyTrasform(double dX, double dY, out double dOutX, out double dOutY)
        {
            dOutX = dX;
            dOutY = dY;
            if (s_nFrom == s_nTo)
                return true;
            if (s_ct != IntPtr.Zero)
            {
                double z = 0;
                if (OCTTransform(s_ct, 1, ref dOutX, ref dOutY, ref z) == 0)
                {
                    LastError = "Transform failed";
                    return false;
                }
                return true;
            }
            if (!IsMaths(s_nFrom) || !IsMaths(s_nTo))
            {
                LastError = "No transform";
                return false;
            }
            double lon = dX, lat = dY;
            if (s_nFrom != Wgs84Epsg)
                UtmToGeo(dX, dY, s_nFrom % 100, s_nFrom / 100 == 327, out lon, out lat);
            if (s_nTo == Wgs84Epsg)
            {
                dOutX = lon;
                dOutY = lat;
            }
            else
                GeoToUtm(lon, lat, s_nTo % 100, s_nTo / 100 == 327, out dOutX, out dOutY);
            return true;
        }

        private static bool IsMaths(int nEpsg)
        {
            int zone = nEpsg % 100;
            return nEpsg == Wgs84Epsg || ((nEpsg / 100 == 326 || nEpsg / 100 == 327) && zone >= 1 && zone <= 60);
        }

        // Krueger series of the transverse Mercator projection, to the third order in n (mm accuracy).
        private static readonly double N = F / (2 - F);
        private static readonly double AA = A / (1 + N) * (1 + N * N / 4 + N * N * N * N / 64);
        private static readonly double[] Alpha =
        {
            N / 2 - 2 * N * N / 3 + 5 * N * N * N / 16,
            13 * N * N / 48 - 3 * N * N * N / 5,
            61 * N * N * N / 240,
        };
        private static readonly double[] Beta =
        {
            N / 2 - 2 * N * N / 3 + 37 * N * N * N / 96,
            N * N / 48 + N * N * N / 15,
            17 * N * N * N / 480,
        };
        private static readonly double[] Delta =
        {
            2 * N - 2 * N * N / 3 - 2 * N * N * N,
            7 * N * N / 3 - 8 * N * N * N / 5,
            56 * N * N * N / 15,
        };

        private static double CentralMeridian(int nZone) => (nZone * 6 - 183) * Math.PI / 180;

        private static void GeoToUtm(double dLon, double dLat, int nZone, bool bSouth, out double dE, out double dN)
        {
            double phi = dLat * Math.PI / 180, dl = dLon * Math.PI / 180 - CentralMeridian(nZone);
            double c = 2 * Math.Sqrt(N) / (1 + N);
            double t = Math.Sinh(Atanh(Math.Sin(phi)) - c * Atanh(c * Math.Sin(phi)));
            double xi1 = Math.Atan2(t, Math.Cos(dl)), eta1 = Atanh(Math.Sin(dl) / Math.Sqrt(1 + t * t));
            double xi = xi1, eta = eta1;
            for (int j = 1; j <= 3; j++)
            {
                xi += Alpha[j - 1] * Math.Sin(2 * j * xi1) * Math.Cosh(2 * j * eta1);
                eta += Alpha[j - 1] * Math.Cos(2 * j * xi1) * Math.Sinh(2 * j * eta1);
            }
            dE = 500000 + K0 * AA * eta;
            dN = (bSouth ? 10000000 : 0) + K0 * AA * xi;
        }

        private static void UtmToGeo(double dE, double dN, int nZone, bool bSouth, out double dLon, out double dLat)
        {
            double xi = (dN - (bSouth ? 10000000 : 0)) / (K0 * AA), eta = (dE - 500000) / (K0 * AA);
            double xi1 = xi, eta1 = eta;
            for (int j = 1; j <= 3; j++)
            {
                xi1 -= Beta[j - 1] * Math.Sin(2 * j * xi) * Math.Cosh(2 * j * eta);
                eta1 -= Beta[j - 1] * Math.Cos(2 * j * xi) * Math.Sinh(2 * j * eta);
            }
            double chi = Math.Asin(Math.Sin(xi1) / Math.Cosh(eta1));
            double phi = chi;
            for (int j = 1; j <= 3; j++)
                phi += Delta[j - 1] * Math.Sin(2 * j * chi);
            dLat = phi * 180 / Math.PI;
            dLon = (CentralMeridian(nZone) + Math.Atan2(Math.Sinh(eta1), Math.Cos(xi1))) * 180 / Math.PI;
        }

        private static double Atanh(double x) => 0.5 * Math.Log((1 + x) / (1 - x));
    }
}
