namespace CalsaVo
{
    public static class GeodeticConverter
    {
        // WGS-84 ellipsoid parameters
        private const double SemiMajorAxis = 6378137.0;                    // a
        /// <summary>
        /// The WGS-84 inverse flattening; e² = f(2−f) ≈ 0.00669438.
        /// </summary>
        private const double Flattening = 1.0 / 298.257223563;             // f
        private const double EccentricitySquared = 
            Flattening * (2.0 - Flattening);                               // e²

        /// <summary>
        /// Converti coordinate WGS-84 (lat/lon/height) a XYZ ECEF (metri)
        /// </summary>
        public static (double X, double Y, double Z) Wgs84ToEcef(double lat, double lon, double height)
        {
            // Conversione gradi → radianti
            double phi = lat  * (Math.PI / 180.0);
            // Inputs are in decimal degrees; DMS strings must be converted before they reach this
            // method.
            double lambda = lon * (Math.PI / 180.0);

            double sinPhi = Math.Sin(phi);
            double cosPhi = Math.Cos(phi);
            double sinLambda = Math.Sin(lambda);
            double cosLambda = Math.Cos(lambda);

            // Raggio di curvatura prima località √(1 - e² sin²φ)
            double N = SemiMajorAxis / Math.Sqrt(1 - EccentricitySquared * sinPhi * sinPhi);

            // Coordinate ECEF
            double X = (N + height) * cosPhi * cosLambda;
            double Y = (N + height) * cosPhi * sinLambda;
            // The Z term uses N(1−e²) because the ellipsoid is flattened at the poles.
            double Z = (N * (1 - EccentricitySquared) + height) * sinPhi;

            return (X, Y, Z);
        }
    }
}
