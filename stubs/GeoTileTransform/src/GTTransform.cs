// Stand-in for the GeoTileTransform library: the UTM -> WGS84 transform 017_ZenriTra calls, written from its
// callers (AnpTileMng.UpdateLatLong).
using System;
using System.Globalization;

namespace GeoTileTransform.MercatorProjection
{
    /// <summary>
    /// Transverse Mercator (UTM, WGS84 ellipsoid) to geographic coordinates.
    /// </summary>
    public static class GTTransform
    {
        const double A = 6378137.0;
        const double F = 1 / 298.257223563;
        const double K0 = 0.9996;

        /// <summary>
        /// Latitude and longitude in degrees of the UTM easting/northing in zone csZone ("32",
        /// "32N", "33T"; a trailing "S" or a southern latitude band letter C-M means the southern
        /// hemisphere).
        /// </summary>
        public static void ToLatLon(double dEast, double dNorth, string csZone, ref double dLat, ref double dLon)
        {
            string csDigits = string.Empty;
            string csBand = string.Empty;
            foreach (char c in (csZone ?? string.Empty).Trim())
            {
                if (char.IsDigit(c)) csDigits += c;
                else if (char.IsLetter(c)) csBand += char.ToUpperInvariant(c);
            }
            int nZone = int.Parse(csDigits, CultureInfo.InvariantCulture);
            bool bSouth = csBand.Length > 0 && csBand[0] != 'N' && (csBand[0] == 'S' || csBand[0] < 'N');

            double e2 = F * (2 - F);
            double ep2 = e2 / (1 - e2);
            double x = dEast - 500000.0;
            double y = bSouth ? dNorth - 10000000.0 : dNorth;
            double dLon0 = ((nZone - 1) * 6 - 180 + 3) * Math.PI / 180;

            double M = y / K0;
            double mu = M / (A * (1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * e2 * e2 * e2 / 256));
            double e1 = (1 - Math.Sqrt(1 - e2)) / (1 + Math.Sqrt(1 - e2));
            double phi1 = mu + (3 * e1 / 2 - 27 * Math.Pow(e1, 3) / 32) * Math.Sin(2 * mu)
                + (21 * e1 * e1 / 16 - 55 * Math.Pow(e1, 4) / 32) * Math.Sin(4 * mu)
                + (151 * Math.Pow(e1, 3) / 96) * Math.Sin(6 * mu)
                + (1097 * Math.Pow(e1, 4) / 512) * Math.Sin(8 * mu);

            double sin1 = Math.Sin(phi1), cos1 = Math.Cos(phi1), tan1 = Math.Tan(phi1);
            double N1 = A / Math.Sqrt(1 - e2 * sin1 * sin1);
            double T1 = tan1 * tan1;
            double C1 = ep2 * cos1 * cos1;
            double R1 = A * (1 - e2) / Math.Pow(1 - e2 * sin1 * sin1, 1.5);
            double D = x / (N1 * K0);

            double phi = phi1 - (N1 * tan1 / R1) * (D * D / 2
                - (5 + 3 * T1 + 10 * C1 - 4 * C1 * C1 - 9 * ep2) * Math.Pow(D, 4) / 24
                + (61 + 90 * T1 + 298 * C1 + 45 * T1 * T1 - 252 * ep2 - 3 * C1 * C1) * Math.Pow(D, 6) / 720);
            double lam = dLon0 + (D - (1 + 2 * T1 + C1) * Math.Pow(D, 3) / 6
                + (5 - 2 * C1 + 28 * T1 - 3 * C1 * C1 + 8 * ep2 + 24 * T1 * T1) * Math.Pow(D, 5) / 120) / cos1;

            dLat = phi * 180 / Math.PI;
            dLon = lam * 180 / Math.PI;
        }
    }
}
