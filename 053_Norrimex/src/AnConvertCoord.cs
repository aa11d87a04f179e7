using System;

namespace Norrimex
{
    /// <summary>
    /// Conversioni delle coordinate WGS84 (gradi decimali): proiezione UTM (WGS84), Gauss-Boaga (Roma40 sull'ellissoide
    /// internazionale 1924, fusi Ovest ed Est) e coordinate cartesiane geocentriche.
    /// </summary>
    class AnConvertCoord
    {
        // Ellissoide WGS84.
        const double WGS84_A = 6378137.0;
        const double WGS84_F = 1 / 298.257223563;
        // Ellissoide internazionale 1924 (Hayford), del datum Roma40.
        const double INTL_A = 6378388.0;
        const double INTL_F = 1 / 297.0;
        // Traslazione Roma40 -> WGS84 (geocentrica, metri): X(WGS84) = X(Roma40) + d.
        const double ROMA40_DX = -104.1;
        const double ROMA40_DY = -49.1;
        const double ROMA40_DZ = -9.9;
        const double K0 = 0.9996;

        public static double GetRadianti(double dGradi) => AnConvertAngle.GetRadianti(dGradi);

        public static double GetGradi(double dRad) => AnConvertAngle.GetGradi(dRad);

        /// <summary>
        /// Coordinate UTM (est, nord) nel fuso nFuso (1..60, meridiano centrale (nFuso - 1) * 6 - 177); a sud
        /// dell'equatore il nord ha la falsa origine di 10000 km.
        /// </summary>
        public static void ConvertWGS84ToUTM(double dLong, double dLat, int nFuso, out double dEst, out double dNord)
        {
            double dLong0 = (nFuso - 1) * 6 - 180 + 3;
            TransverseMercator(GetRadianti(dLat), GetRadianti(dLong), GetRadianti(dLong0), WGS84_A, WGS84_F, out dEst, out dNord);
            dEst += 500000.0;
            if (dLat < 0)
                dNord += 10000000.0;
        }

        /// <summary>
        /// Coordinate Gauss-Boaga (est, nord): fuso 1 Ovest (meridiano 9° E, falsa origine est 1500 km), fuso 2 Est
        /// (meridiano 15° E, falsa origine est 2520 km). Il punto passa prima dal datum WGS84 a Roma40.
        /// </summary>
        public static void ConvertWGS84ToGaussBoaga(double dLong, double dLat, int nFuso, out double dEst, out double dNord)
        {
            // WGS84 -> geocentriche -> Roma40.
            double dX, dY, dZ;
            GeoToCartesiane(GetRadianti(dLong), GetRadianti(dLat), 0, WGS84_A, WGS84_F, out dX, out dY, out dZ);
            double dLongR, dLatR;
            CartesianeToGeo(dX - ROMA40_DX, dY - ROMA40_DY, dZ - ROMA40_DZ, INTL_A, INTL_F, out dLongR, out dLatR);

            double dLong0 = nFuso == 2 ? 15.0 : 9.0;
            TransverseMercator(dLatR, dLongR, GetRadianti(dLong0), INTL_A, INTL_F, out dEst, out dNord);
            dEst += nFuso == 2 ? 2520000.0 : 1500000.0;
        }

        /// <summary>
        /// Coordinate cartesiane geocentriche WGS84 da longitudine e latitudine in radianti e quota ellissoidica.
        /// </summary>
        public static void ConvertWGS84ToCartesiane(double dLong, double dLat, double dAlt, out double dX, out double dY, out double dZ) =>
            AnConvertAngle.ConvertWGS84ToCartesiane(dLong, dLat, dAlt, out dX, out dY, out dZ);

        static void GeoToCartesiane(double dLong, double dLat, double dAlt, double a, double f, out double dX, out double dY, out double dZ)
        {
            double e2 = f * (2 - f);
            double N = a / Math.Sqrt(1 - e2 * Math.Sin(dLat) * Math.Sin(dLat));
            dX = (N + dAlt) * Math.Cos(dLat) * Math.Cos(dLong);
            dY = (N + dAlt) * Math.Cos(dLat) * Math.Sin(dLong);
            dZ = (N * (1 - e2) + dAlt) * Math.Sin(dLat);
        }

        static void CartesianeToGeo(double dX, double dY, double dZ, double a, double f, out double dLong, out double dLat)
        {
            double e2 = f * (2 - f);
            double p = Math.Sqrt(dX * dX + dY * dY);
            dLong = Math.Atan2(dY, dX);
            // Latitudine per iterazione (converge in pochi passi).
            dLat = Math.Atan2(dZ, p * (1 - e2));
            for (int i = 0; i < 10; i++)
            {
                double N = a / Math.Sqrt(1 - e2 * Math.Sin(dLat) * Math.Sin(dLat));
                double dH = p / Math.Cos(dLat) - N;
                dLat = Math.Atan2(dZ, p * (1 - e2 * N / (N + dH)));
            }
        }

        /// <summary>
        /// Proiezione trasversa di Mercatore (serie di Snyder) con fattore di scala 0.9996, senza false origini.
        /// </summary>
        static void TransverseMercator(double dLat, double dLong, double dLong0, double a, double f, out double dEst, out double dNord)
        {
            double e2 = f * (2 - f);
            double e4 = e2 * e2;
            double e6 = e4 * e2;
            double ep2 = e2 / (1 - e2);

            double dSin = Math.Sin(dLat);
            double dCos = Math.Cos(dLat);
            double N = a / Math.Sqrt(1 - e2 * dSin * dSin);
            double T = Math.Tan(dLat) * Math.Tan(dLat);
            double C = ep2 * dCos * dCos;
            double A = (dLong - dLong0) * dCos;

            double M = a * ((1 - e2 / 4 - 3 * e4 / 64 - 5 * e6 / 256) * dLat
                          - (3 * e2 / 8 + 3 * e4 / 32 + 45 * e6 / 1024) * Math.Sin(2 * dLat)
                          + (15 * e4 / 256 + 45 * e6 / 1024) * Math.Sin(4 * dLat)
                          - (35 * e6 / 3072) * Math.Sin(6 * dLat));

            dEst = K0 * N * (A + (1 - T + C) * Math.Pow(A, 3) / 6
                           + (5 - 18 * T + T * T + 72 * C - 58 * ep2) * Math.Pow(A, 5) / 120);
            dNord = K0 * (M + N * Math.Tan(dLat) * (A * A / 2
                           + (5 - T + 9 * C + 4 * C * C) * Math.Pow(A, 4) / 24
                           + (61 - 58 * T + T * T + 600 * C - 330 * ep2) * Math.Pow(A, 6) / 720));
        }
    }

    /// <summary>
    /// Opzioni del motore (Analist.OptSet): MISCOBJ è la rototraslazione sui punti fiduciali (200).
    /// </summary>
    enum enumOption
    {
        MISCOBJ = 200
    }
}
