/*
 * Evaluates Gaussian-shaped kernels at a point for standard deviation sigma. The methods are
 * independent and share only the license check that the static constructor runs before first use.
 */
using System;
using CalneDor.Licensing;

namespace CalneDor.Base.Math
{
    public static class Functions
    {
        #region Constructors

        static Functions()
        {
            Checks.CheckLicense(60);
        }

        #endregion

        #region Functions

        /// <summary>
        /// The result is normalized by sqrt(2π)·sigma; sigma = 1 and x = 0 give about 0.399.
        /// </summary>
        public static double Gaussian1D(double sigma, double x)
        {
            double denom = 2*sigma*sigma;
            double norm = System.Math.Sqrt(2*System.Math.PI)*sigma;

            return System.Math.Exp(-(x*x) / denom)/norm;
        }

        public static double Gaussian2D(double sigma, double x, double y)
        {
            double denom = 2*sigma*sigma;
            double norm = System.Math.PI*denom;

            return System.Math.Exp(-(x*x + y*y)/denom)/norm;
        }

        /// <summary>
        /// This has no normalization factor; the exponential is scaled by x, so the result is zero
        /// along x = 0.
        /// </summary>
        public static double Gaussian2DX(double sigma, double x, double y)
        {
            double denom = 2*sigma*sigma;

            return x*System.Math.Exp(-(x*x + y*y)/denom);
        }

        public static double Gaussian2DY(double sigma, double x, double y)
        {
            double denom = 2*sigma*sigma;

            return y*System.Math.Exp(-(x*x + y*y)/denom);
        }

        /// <summary>
        /// p is the squared radius over 2σ², so at the origin the result is -1/(πσ⁴), about -0.318
        /// for sigma = 1.
        /// </summary>
        public static double LaplacianOfGaussian2D(double sigma, double x, double y)
        {
            double sqr_sigma = sigma*sigma;

            double norm = -1/(System.Math.PI*sqr_sigma*sqr_sigma);

            double p = (x*x + y*y)/(2*sqr_sigma);

            return norm*(1 - p)*System.Math.Exp(-p);
        }

        #endregion
    }
}
