/*
 * Projects geographic coordinates onto UTM on the WGS-84 ellipsoid using the Transverse Mercator
 * series expansion. It also picks zone 32 or 33 from the mean longitude of a point set and
 * averages the X of ECEF points. Proietta takes the zone as an input rather than deriving it.
 */
namespace CalsaVo
{
    public static class UtmProjector
    {
        // Costanti elliptiche WGS84
        private const double a = 6378137.0;           // semiasse maggiore
        private const double f = 1.0 / 298.257223563;  // schiacciamento
        private const double k0 = 0.9996;              // scala centrale

        // Eccentricità
        private static readonly double e2 = 2.0 * f - f * f;
        private static readonly double ep2 = e2 / (1.0 - e2);

        /// <summary>
        /// Calcola la media delle X sulla lista di punti ECEF.
        /// </summary>
        public static double CalcolaEstMedia(List<PuntoEcef> punti)
        {
            if (punti == null || !punti.Any())
                throw new ArgumentException("Lista punti vuota");

            // This averages ECEF X in metres, not a projected easting.
            double estMedia = punti.Average(p => p.X);
            return estMedia;
        }

        /// <summary>
        /// Proietta coordinate geografiche (UTM WGS84).
        /// </summary>
        public static (double Est, double Nord) Proietta(
            double latDeg, double lonDeg, int zona)
        {
            double phi = DegToRad(latDeg);
            double lambda = DegToRad(lonDeg);
            // Central meridian of the zone: zone 32 gives 9°, zone 33 gives 15°.
            double lambda0 = DegToRad((zona - 1) * 6 - 180 + 3);

            double sinPhi = Math.Sin(phi);
            double cosPhi = Math.Cos(phi);
            double tanPhi = Math.Tan(phi);

            double N = a / Math.Sqrt(1.0 - e2 * sinPhi * sinPhi);
            double T = tanPhi * tanPhi;
            double C = ep2 * cosPhi * cosPhi;
            // A is the longitude offset from the central meridian scaled by cos φ, the small
            // quantity the series below expand in.
            double A = cosPhi * (lambda - lambda0);

            // M is the meridian arc length from the equator to φ, expanded in powers of e².
            double M = a * (
                (1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * Math.Pow(e2, 3) / 256) * phi
                - (3 * e2 / 8 + 3 * e2 * e2 / 32 + 45 * Math.Pow(e2, 3) / 1024) * Math.Sin(2 * phi)
                + (15 * e2 * e2 / 256 + 45 * Math.Pow(e2, 3) / 1024) * Math.Sin(4 * phi)
                - (35 * Math.Pow(e2, 3) / 3072) * Math.Sin(6 * phi)
            );

            // The 500 000 m false easting keeps points west of the central meridian positive.
            double x = k0 * N * (A + (1 - T + C) * Math.Pow(A, 3) / 6
                + (5 - 18 * T + T * T + 72 * C - 58 * ep2) * Math.Pow(A, 5) / 120) + 500000;

            double y = k0 * (M + N * tanPhi * (A * A / 2
                + (5 - T + 9 * C + 4 * C * C) * Math.Pow(A, 4) / 24
                + (61 - 58 * T + T * T + 600 * C - 330 * ep2) * Math.Pow(A, 6) / 720));

            // Southern latitudes get a 10 000 000 m false northing so that northings stay
            // positive.
            if (latDeg < 0) y += 10000000.0;

            return (x, y);
        }

        /// <summary>
        /// Calcola zona UTM ottimale per l'Italia.
        /// </summary>
        public static int DeterminaZonaUTMItalia(IEnumerable<(double lat, double lon)> punti)
        {
            double lonMedia = punti.Average(p => p.lon);
            // A mean longitude of 12.5 gives floor(192.5/6)+1 = 33, and 8.0 gives floor(188/6)+1 =
            // 32. An empty sequence makes Average throw.
            int zona = (int)Math.Floor((lonMedia + 180) / 6) + 1;

            // The zone is clamped to 32–33, so a mean longitude of 20 (zone 34) still yields 33.
            if (zona < 32) return 32;
            if (zona > 33) return 33;
            return zona;
        }

        private static double DegToRad(double deg) => deg * Math.PI / 180.0;
    }

    /// <summary>
    /// Holds the six independent entries of a symmetric 3×3 covariance, the same set as PuntoWgs's
    /// PosCov fields.
    /// </summary>
    internal struct PositionCovariance
    {
        public double? NN;
        public double? NE;
        public double? ND;
        public double? EE;
        public double? ED;
        public double? DD;
    }

}
