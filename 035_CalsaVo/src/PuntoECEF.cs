/*
 * Holds an ECEF point and converts WGS-84 latitude, longitude and height to it in two ways.
 * WgsToEcef2 computes inline with its own ellipsoid constants. WgsToEcef delegates to
 * GeodeticConverter and links the result back to its source point.
 */
using System;

namespace CalsaVo
{


    public class PuntoEcef
    {
        public string? Id;
        public double X;
        public double Y;
        public double Z;
        /// <summary>
        /// Set only by WgsToEcef; WgsToEcef2 leaves it null.
        /// </summary>
        public PuntoWgs gps;
    }

    public static class Geodesia
    {
        private const double A = 6378137.0;           // semi-asse maggiore [m]
        private const double F = 1.0 / 298.257223563; // appiattimento
        private static readonly double E2 = F * (2 - F);

        public static PuntoEcef WgsToEcef2(PuntoWgs p)
        {
            // Reading Value throws InvalidOperationException if Lat, Lon or H is null; the same
            // holds in WgsToEcef.
            double lat = DegToRad(p.Lat.Value);
            double lon = DegToRad(p.Lon.Value);
            // N is the prime-vertical radius of curvature, which grows with sin² of latitude.
            double N = A / Math.Sqrt(1 - E2 * Math.Sin(lat) * Math.Sin(lat));

            double cosLat = Math.Cos(lat);
            double sinLat = Math.Sin(lat);
            double cosLon = Math.Cos(lon);
            double sinLon = Math.Sin(lon);

            return new PuntoEcef
            {
                Id = p.Id,
                X = (N + p.H.Value) * cosLat * cosLon,
                Y = (N + p.H.Value) * cosLat * sinLon,
                Z = (N * (1 - E2) + p.H.Value) * sinLat
            };
        }


        public static PuntoEcef WgsToEcef(PuntoWgs p)
        {
            var xyz = GeodeticConverter.Wgs84ToEcef(p.Lat.Value, p.Lon.Value, p.H.Value);

            return new PuntoEcef
            {
                Id = p.Id,
                X = xyz.X,
                Y = xyz.Y,
                Z = xyz.Z,
                gps = p
            };
        }

        private static double DegToRad(double d) => d * Math.PI / 180.0;
    }
}
