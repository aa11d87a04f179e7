using System;
using System.Collections.Generic;

namespace GeoCalc
{
    /// <summary>
    /// Risultato del calcolo inverso tra la base e un punto
    /// </summary>
    public class GcInversa
    {
        /// <summary>
        /// Nome del punto di partenza (la base)
        /// </summary>
        public string Da { get; set; }

        /// <summary>
        /// Nome del punto di arrivo
        /// </summary>
        public string A { get; set; }

        /// <summary>
        /// Distanza sull'ellissoide WGS84, in metri
        /// </summary>
        public double Distanza { get; set; }

        /// <summary>
        /// Azimut dalla base al punto, in gradi sessadecimali da nord in senso orario
        /// </summary>
        public double Azimut { get; set; }

        /// <summary>
        /// Differenza di altitudine tra il punto e la base, in metri
        /// </summary>
        public double Dislivello { get; set; }
    }

    /// <summary>
    /// Calcoli di GeoCalc: conversioni tra WGS84 e i sistemi piani (UTM, Gauss Boaga, cartesiane
    /// geocentriche, Cassini Soldner) e calcolo inverso
    /// </summary>
    public static class GcCalcolo
    {
        #region Costanti

        // Ellissoide WGS84
        private const double WGS84_A = 6378137.0;
        private const double WGS84_F = 1.0 / 298.257223563;

        // Ellissoide Internazionale 1924 (Hayford) del datum Roma40
        private const double HAYFORD_A = 6378388.0;
        private const double HAYFORD_F = 1.0 / 297.0;

        // Parametri di Helmert Roma40 -> WGS84 (metri, secondi d'arco, ppm)
        private static readonly double[] ROMA40_WGS84 = { -104.1, -49.1, -9.9, 0.971, -2.917, 0.714, -11.68 };

        private const double K0 = 0.9996;

        #endregion

        /// <summary>
        /// Esegue su tutti i punti la conversione richiesta. Per UTM si usa il fuso nFusoUtm; per Cassini
        /// l'origine è il primo punto della lista. Per CalcInversa restituisce le distanze dalla base,
        /// altrimenti una lista vuota.
        /// </summary>
        public static List<GcInversa> Calcola(IList<GcPunto> punti, GcConversionType eTipo, int nFusoUtm)
        {
            List<GcInversa> cInverse = new List<GcInversa>();
            if (punti == null || punti.Count == 0)
                return cInverse;

            GcPunto cBase = punti[0];
            double dLat0 = cBase.Latitudine, dLon0 = cBase.Longitudine;
            double dLonUtm = nFusoUtm * 6 - 183;

            foreach (GcPunto cPt in punti)
            {
                double dLat, dLon, dAlt, dX, dY, dZ;
                switch (eTipo)
                {
                    case GcConversionType.WGS84UTM:
                        Tm2Piano(WGS84_A, WGS84_F, cPt.Latitudine, cPt.Longitudine, dLonUtm, 500000, out dX, out dY);
                        cPt.Est = dX; cPt.Nord = dY; cPt.Quota = cPt.Altitudine;
                        break;
                    case GcConversionType.UTMWGS84:
                        Piano2Tm(WGS84_A, WGS84_F, cPt.Est, cPt.Nord, dLonUtm, 500000, out dLat, out dLon);
                        cPt.Latitudine = dLat; cPt.Longitudine = dLon; cPt.Altitudine = cPt.Quota;
                        break;
                    case GcConversionType.WGS84GAUSS:
                        Wgs84ToRoma40(cPt.Latitudine, cPt.Longitudine, cPt.Altitudine, out dLat, out dLon, out dAlt);
                        // Fuso Ovest (meridiano 9°) a ovest di 12°, fuso Est (15°) altrimenti
                        bool bOvest = dLon < 12;
                        Tm2Piano(HAYFORD_A, HAYFORD_F, dLat, dLon, bOvest ? 9 : 15, bOvest ? 1500000 : 2520000, out dX, out dY);
                        cPt.Est = dX; cPt.Nord = dY; cPt.Quota = cPt.Altitudine;
                        break;
                    case GcConversionType.GAUSSWGS84:
                        bOvest = cPt.Est < 2000000;
                        Piano2Tm(HAYFORD_A, HAYFORD_F, cPt.Est, cPt.Nord, bOvest ? 9 : 15, bOvest ? 1500000 : 2520000, out dLat, out dLon);
                        Roma40ToWgs84(dLat, dLon, cPt.Quota, out dLat, out dLon, out dAlt);
                        cPt.Latitudine = dLat; cPt.Longitudine = dLon; cPt.Altitudine = cPt.Quota;
                        break;
                    case GcConversionType.WGS84CARTESIANE:
                        Geo2Cart(WGS84_A, WGS84_F, cPt.Latitudine, cPt.Longitudine, cPt.Altitudine, out dX, out dY, out dZ);
                        cPt.Est = dX; cPt.Nord = dY; cPt.Quota = dZ;
                        break;
                    case GcConversionType.CARTESIANEWGS84:
                        Cart2Geo(WGS84_A, WGS84_F, cPt.Est, cPt.Nord, cPt.Quota, out dLat, out dLon, out dAlt);
                        cPt.Latitudine = dLat; cPt.Longitudine = dLon; cPt.Altitudine = dAlt;
                        break;
                    case GcConversionType.WGS84CASSINI:
                        Cassini2Piano(cPt.Latitudine, cPt.Longitudine, dLat0, dLon0, out dX, out dY);
                        cPt.Est = dX; cPt.Nord = dY; cPt.Quota = cPt.Altitudine;
                        break;
                    case GcConversionType.CASSINIWGS84:
                        Piano2Cassini(cPt.Est, cPt.Nord, dLat0, dLon0, out dLat, out dLon);
                        cPt.Latitudine = dLat; cPt.Longitudine = dLon; cPt.Altitudine = cPt.Quota;
                        break;
                    case GcConversionType.CalcInversa:
                        if (cPt == cBase)
                            break;
                        double dDist, dAzimut;
                        Inversa(cBase.Latitudine, cBase.Longitudine, cPt.Latitudine, cPt.Longitudine, out dDist, out dAzimut);
                        cInverse.Add(new GcInversa() { Da = cBase.Nome, A = cPt.Nome, Distanza = dDist, Azimut = dAzimut, Dislivello = cPt.Altitudine - cBase.Altitudine });
                        break;
                }
            }

            return cInverse;
        }

        /// <summary>
        /// Fuso UTM di una longitudine
        /// </summary>
        public static int FusoUtm(double dLon)
        {
            return (int)Math.Floor((dLon + 180) / 6) % 60 + 1;
        }

        #region Trasversa di Mercatore

        private static double Meridiano(double e2, double a, double dPhi)
        {
            double e4 = e2 * e2, e6 = e4 * e2;
            return a * ((1 - e2 / 4 - 3 * e4 / 64 - 5 * e6 / 256) * dPhi
                - (3 * e2 / 8 + 3 * e4 / 32 + 45 * e6 / 1024) * Math.Sin(2 * dPhi)
                + (15 * e4 / 256 + 45 * e6 / 1024) * Math.Sin(4 * dPhi)
                - (35 * e6 / 3072) * Math.Sin(6 * dPhi));
        }

        /// <summary>
        /// Latitudine del piede dell'arco di meridiano dM
        /// </summary>
        private static double Piede(double e2, double a, double dM)
        {
            double e4 = e2 * e2, e6 = e4 * e2;
            double mu = dM / (a * (1 - e2 / 4 - 3 * e4 / 64 - 5 * e6 / 256));
            double e1 = (1 - Math.Sqrt(1 - e2)) / (1 + Math.Sqrt(1 - e2));
            return mu + (3 * e1 / 2 - 27 * Math.Pow(e1, 3) / 32) * Math.Sin(2 * mu)
                + (21 * e1 * e1 / 16 - 55 * Math.Pow(e1, 4) / 32) * Math.Sin(4 * mu)
                + (151 * Math.Pow(e1, 3) / 96) * Math.Sin(6 * mu)
                + (1097 * Math.Pow(e1, 4) / 512) * Math.Sin(8 * mu);
        }

        private static void Tm2Piano(double a, double f, double dLat, double dLon, double dLon0, double dFalsoEst, out double dEst, out double dNord)
        {
            double e2 = f * (2 - f), ep2 = e2 / (1 - e2);
            double phi = Rad(dLat);
            double N = a / Math.Sqrt(1 - e2 * Math.Sin(phi) * Math.Sin(phi));
            double T = Math.Tan(phi) * Math.Tan(phi), C = ep2 * Math.Cos(phi) * Math.Cos(phi);
            double A = Rad(dLon - dLon0) * Math.Cos(phi);

            dEst = dFalsoEst + K0 * N * (A + (1 - T + C) * Math.Pow(A, 3) / 6 + (5 - 18 * T + T * T + 72 * C - 58 * ep2) * Math.Pow(A, 5) / 120);
            dNord = K0 * (Meridiano(e2, a, phi) + N * Math.Tan(phi) * (A * A / 2 + (5 - T + 9 * C + 4 * C * C) * Math.Pow(A, 4) / 24
                + (61 - 58 * T + T * T + 600 * C - 330 * ep2) * Math.Pow(A, 6) / 720));
        }

        private static void Piano2Tm(double a, double f, double dEst, double dNord, double dLon0, double dFalsoEst, out double dLat, out double dLon)
        {
            double e2 = f * (2 - f), ep2 = e2 / (1 - e2);
            double phi1 = Piede(e2, a, dNord / K0);
            double s = Math.Sin(phi1), c = Math.Cos(phi1), t = Math.Tan(phi1);
            double C1 = ep2 * c * c, T1 = t * t;
            double N1 = a / Math.Sqrt(1 - e2 * s * s), R1 = a * (1 - e2) / Math.Pow(1 - e2 * s * s, 1.5);
            double D = (dEst - dFalsoEst) / (N1 * K0);

            dLat = Deg(phi1 - (N1 * t / R1) * (D * D / 2 - (5 + 3 * T1 + 10 * C1 - 4 * C1 * C1 - 9 * ep2) * Math.Pow(D, 4) / 24
                + (61 + 90 * T1 + 298 * C1 + 45 * T1 * T1 - 252 * ep2 - 3 * C1 * C1) * Math.Pow(D, 6) / 720));
            dLon = dLon0 + Deg((D - (1 + 2 * T1 + C1) * Math.Pow(D, 3) / 6 + (5 - 2 * C1 + 28 * T1 - 3 * C1 * C1 + 8 * ep2 + 24 * T1 * T1) * Math.Pow(D, 5) / 120) / c);
        }

        #endregion

        #region Cassini Soldner

        private static void Cassini2Piano(double dLat, double dLon, double dLat0, double dLon0, out double dEst, out double dNord)
        {
            double e2 = WGS84_F * (2 - WGS84_F), ep2 = e2 / (1 - e2);
            double phi = Rad(dLat);
            double N = WGS84_A / Math.Sqrt(1 - e2 * Math.Sin(phi) * Math.Sin(phi));
            double T = Math.Tan(phi) * Math.Tan(phi), C = ep2 * Math.Cos(phi) * Math.Cos(phi);
            double A = Rad(dLon - dLon0) * Math.Cos(phi);

            dEst = N * (A - T * Math.Pow(A, 3) / 6 - (8 - T + 8 * C) * T * Math.Pow(A, 5) / 120);
            dNord = Meridiano(e2, WGS84_A, phi) - Meridiano(e2, WGS84_A, Rad(dLat0)) + N * Math.Tan(phi) * (A * A / 2 + (5 - T + 6 * C) * Math.Pow(A, 4) / 24);
        }

        private static void Piano2Cassini(double dEst, double dNord, double dLat0, double dLon0, out double dLat, out double dLon)
        {
            double e2 = WGS84_F * (2 - WGS84_F);
            double phi1 = Piede(e2, WGS84_A, Meridiano(e2, WGS84_A, Rad(dLat0)) + dNord);
            double s = Math.Sin(phi1), t = Math.Tan(phi1), T1 = t * t;
            double N1 = WGS84_A / Math.Sqrt(1 - e2 * s * s), R1 = WGS84_A * (1 - e2) / Math.Pow(1 - e2 * s * s, 1.5);
            double D = dEst / N1;

            dLat = Deg(phi1 - (N1 * t / R1) * (D * D / 2 - (1 + 3 * T1) * Math.Pow(D, 4) / 24));
            dLon = dLon0 + Deg((D - T1 * Math.Pow(D, 3) / 3 + (1 + 3 * T1) * T1 * Math.Pow(D, 5) / 15) / Math.Cos(phi1));
        }

        #endregion

        #region Cartesiane geocentriche e datum

        private static void Geo2Cart(double a, double f, double dLat, double dLon, double dAlt, out double dX, out double dY, out double dZ)
        {
            double e2 = f * (2 - f);
            double phi = Rad(dLat), lam = Rad(dLon);
            double N = a / Math.Sqrt(1 - e2 * Math.Sin(phi) * Math.Sin(phi));
            dX = (N + dAlt) * Math.Cos(phi) * Math.Cos(lam);
            dY = (N + dAlt) * Math.Cos(phi) * Math.Sin(lam);
            dZ = (N * (1 - e2) + dAlt) * Math.Sin(phi);
        }

        private static void Cart2Geo(double a, double f, double dX, double dY, double dZ, out double dLat, out double dLon, out double dAlt)
        {
            double e2 = f * (2 - f);
            double p = Math.Sqrt(dX * dX + dY * dY);
            double phi = Math.Atan2(dZ, p * (1 - e2)), N = a;
            // Iterazione sulla latitudine fino a convergenza
            for (int i = 0; i < 10; i++)
            {
                N = a / Math.Sqrt(1 - e2 * Math.Sin(phi) * Math.Sin(phi));
                phi = Math.Atan2(dZ + e2 * N * Math.Sin(phi), p);
            }
            N = a / Math.Sqrt(1 - e2 * Math.Sin(phi) * Math.Sin(phi));
            dLat = Deg(phi);
            dLon = Deg(Math.Atan2(dY, dX));
            dAlt = p / Math.Cos(phi) - N;
        }

        /// <summary>
        /// Helmert a 7 parametri (vettore posizione); bInverso applica la trasformazione opposta
        /// </summary>
        private static void Helmert(ref double dX, ref double dY, ref double dZ, bool bInverso)
        {
            double k = bInverso ? -1 : 1;
            double rx = k * Rad(ROMA40_WGS84[3] / 3600), ry = k * Rad(ROMA40_WGS84[4] / 3600), rz = k * Rad(ROMA40_WGS84[5] / 3600);
            double m = 1 + k * ROMA40_WGS84[6] * 1e-6;
            if (bInverso)
            {
                dX -= ROMA40_WGS84[0]; dY -= ROMA40_WGS84[1]; dZ -= ROMA40_WGS84[2];
            }
            double x = m * (dX - rz * dY + ry * dZ);
            double y = m * (rz * dX + dY - rx * dZ);
            double z = m * (-ry * dX + rx * dY + dZ);
            dX = x; dY = y; dZ = z;
            if (!bInverso)
            {
                dX += ROMA40_WGS84[0]; dY += ROMA40_WGS84[1]; dZ += ROMA40_WGS84[2];
            }
        }

        private static void Wgs84ToRoma40(double dLat, double dLon, double dAlt, out double dLatR, out double dLonR, out double dAltR)
        {
            Geo2Cart(WGS84_A, WGS84_F, dLat, dLon, dAlt, out double x, out double y, out double z);
            Helmert(ref x, ref y, ref z, true);
            Cart2Geo(HAYFORD_A, HAYFORD_F, x, y, z, out dLatR, out dLonR, out dAltR);
        }

        private static void Roma40ToWgs84(double dLat, double dLon, double dAlt, out double dLatW, out double dLonW, out double dAltW)
        {
            Geo2Cart(HAYFORD_A, HAYFORD_F, dLat, dLon, dAlt, out double x, out double y, out double z);
            Helmert(ref x, ref y, ref z, false);
            Cart2Geo(WGS84_A, WGS84_F, x, y, z, out dLatW, out dLonW, out dAltW);
        }

        #endregion

        #region Calcolo inverso

        /// <summary>
        /// Problema inverso sull'ellissoide WGS84 (Vincenty): distanza e azimut iniziale
        /// </summary>
        private static void Inversa(double dLat1, double dLon1, double dLat2, double dLon2, out double dDist, out double dAzimut)
        {
            double a = WGS84_A, f = WGS84_F, b = a * (1 - f);
            double L = Rad(dLon2 - dLon1);
            double U1 = Math.Atan((1 - f) * Math.Tan(Rad(dLat1))), U2 = Math.Atan((1 - f) * Math.Tan(Rad(dLat2)));
            double sinU1 = Math.Sin(U1), cosU1 = Math.Cos(U1), sinU2 = Math.Sin(U2), cosU2 = Math.Cos(U2);
            double lam = L, lamP, sinSig, cosSig, sig, cos2A, cos2SigM, sinLam, cosLam;
            int nIter = 0;
            do
            {
                sinLam = Math.Sin(lam); cosLam = Math.Cos(lam);
                sinSig = Math.Sqrt(Math.Pow(cosU2 * sinLam, 2) + Math.Pow(cosU1 * sinU2 - sinU1 * cosU2 * cosLam, 2));
                if (sinSig == 0)
                {
                    // Punti coincidenti
                    dDist = 0; dAzimut = 0;
                    return;
                }
                cosSig = sinU1 * sinU2 + cosU1 * cosU2 * cosLam;
                sig = Math.Atan2(sinSig, cosSig);
                double sinA = cosU1 * cosU2 * sinLam / sinSig;
                cos2A = 1 - sinA * sinA;
                cos2SigM = cos2A != 0 ? cosSig - 2 * sinU1 * sinU2 / cos2A : 0;
                double C = f / 16 * cos2A * (4 + f * (4 - 3 * cos2A));
                lamP = lam;
                lam = L + (1 - C) * f * sinA * (sig + C * sinSig * (cos2SigM + C * cosSig * (-1 + 2 * cos2SigM * cos2SigM)));
            } while (Math.Abs(lam - lamP) > 1e-12 && ++nIter < 200);

            double u2 = cos2A * (a * a - b * b) / (b * b);
            double A = 1 + u2 / 16384 * (4096 + u2 * (-768 + u2 * (320 - 175 * u2)));
            double B = u2 / 1024 * (256 + u2 * (-128 + u2 * (74 - 47 * u2)));
            double dSig = B * sinSig * (cos2SigM + B / 4 * (cosSig * (-1 + 2 * cos2SigM * cos2SigM)
                - B / 6 * cos2SigM * (-3 + 4 * sinSig * sinSig) * (-3 + 4 * cos2SigM * cos2SigM)));
            dDist = b * A * (sig - dSig);
            dAzimut = (Deg(Math.Atan2(cosU2 * sinLam, cosU1 * sinU2 - sinU1 * cosU2 * cosLam)) + 360) % 360;
        }

        #endregion

        private static double Rad(double dDeg) { return dDeg * Math.PI / 180; }
        private static double Deg(double dRad) { return dRad * 180 / Math.PI; }
    }
}
