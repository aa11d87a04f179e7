/*
 * Fills a point's six covariance fields from a CMatrixCov built with random sigmas of
 * 0.0050–0.0069 for north, east and down and a fixed correlation of 0.5 for each pair.
 */
using CalsaVo;

namespace CalsaVo
{
    class CovProc
    {
        private static readonly Random _random = new Random();

        /// <summary>
        /// Genera un valore casuale double tra 0.0050 e 0.0069
        /// </summary>
        public static double GetRand()
        {
            // Next excludes its upper bound, so x is an integer from 50 to 69.
            double x = _random.Next(50, 70);
            return x / 10000;
        }
        public static void Calc(ref PuntoWgs cWgsPoint) // imposta sul punto la matrice di covarianza (simmetrica 3×3)
        {
            double SigmaN = GetRand();
            double SigmaE = GetRand();
            double SigmaD = GetRand();
            double CorrNE = 0.5;
            double CorrND = 0.5;
            double CorrED = 0.5;

            CMatrixCov cMatrixCov = new CMatrixCov();

            // SetParam expects correlations in XY, YZ, XZ order, so passing NE, ED, ND maps N, E,
            // D onto X, Y, Z.
            cMatrixCov.SetParam(SigmaN, SigmaE, SigmaD, CorrNE, CorrED, CorrND);
            cWgsPoint.PosCovNN = cMatrixCov.XX;
            cWgsPoint.PosCovNE = cMatrixCov.XY;
            cWgsPoint.PosCovND = cMatrixCov.XZ;
            cWgsPoint.PosCovEE = cMatrixCov.YY;
            cWgsPoint.PosCovED = cMatrixCov.YZ;
            cWgsPoint.PosCovDD = cMatrixCov.ZZ;
        }

    }
}
