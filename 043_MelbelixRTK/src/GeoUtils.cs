using System;
using DevExpress.XtraMap;

namespace Melbelix.RTK
{
    /// <summary>
    /// WGS84 geodesy of the PPK processing: ECEF ↔ latitude/longitude/height, local east-north-up
    /// and ground distances.
    /// </summary>
    public static class GeoUtils
    {
        public const double A = 6378137.0;                 // WGS84 semi-major axis (m)
        public const double F = 1 / 298.257223563;         // WGS84 flattening
        static readonly double E2 = F * (2 - F);

        /// <summary>Distance in metres between two geographic points (haversine on the mean radius).</summary>
        public static double CalculateDistance(GeoPoint a, GeoPoint b)
        {
            const double R = 6371008.8;
            double p1 = a.Latitude * Math.PI / 180, p2 = b.Latitude * Math.PI / 180;
            double dp = p2 - p1, dl = (b.Longitude - a.Longitude) * Math.PI / 180;
            double h = Math.Sin(dp / 2) * Math.Sin(dp / 2) + Math.Cos(p1) * Math.Cos(p2) * Math.Sin(dl / 2) * Math.Sin(dl / 2);
            return 2 * R * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }

        /// <summary>ECEF (m) → latitude, longitude (degrees) and ellipsoidal height (m).</summary>
        public static (double Lat, double Lon, double H) EcefToGeodetic(double x, double y, double z)
        {
            double p = Math.Sqrt(x * x + y * y);
            double lon = Math.Atan2(y, x);
            double lat = Math.Atan2(z, p * (1 - E2));
            double h = 0;
            for (int i = 0; i < 10; i++)
            {
                double s = Math.Sin(lat);
                double n = A / Math.Sqrt(1 - E2 * s * s);
                h = p / Math.Cos(lat) - n;
                lat = Math.Atan2(z, p * (1 - E2 * n / (n + h)));
            }
            return (lat * 180 / Math.PI, lon * 180 / Math.PI, h);
        }

        /// <summary>Latitude, longitude (degrees), height (m) → ECEF (m).</summary>
        public static (double X, double Y, double Z) GeodeticToEcef(double latDeg, double lonDeg, double h)
        {
            double lat = latDeg * Math.PI / 180, lon = lonDeg * Math.PI / 180;
            double s = Math.Sin(lat), n = A / Math.Sqrt(1 - E2 * s * s);
            return ((n + h) * Math.Cos(lat) * Math.Cos(lon), (n + h) * Math.Cos(lat) * Math.Sin(lon), (n * (1 - E2) + h) * s);
        }

        /// <summary>ECEF vector (dx, dy, dz) in the local east, north, up frame at latitude/longitude (degrees).</summary>
        public static (double E, double N, double U) EcefToEnu(double dx, double dy, double dz, double latDeg, double lonDeg)
        {
            double lat = latDeg * Math.PI / 180, lon = lonDeg * Math.PI / 180;
            double sl = Math.Sin(lat), cl = Math.Cos(lat), so = Math.Sin(lon), co = Math.Cos(lon);
            return (-so * dx + co * dy,
                    -sl * co * dx - sl * so * dy + cl * dz,
                    cl * co * dx + cl * so * dy + sl * dz);
        }
    }
}
