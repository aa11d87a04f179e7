/*
 * Converts between exposure values and linear factors as powers of two, e.g. EV 3 gives factor 8
 * and factor 0.25 gives EV -2; a license check runs once before first use.
 */
using System;

using CalneDor.Licensing;

namespace CalneDor.Hdri
{
    public static class Conversions
    {
        public const double DefaultEV = 0;
        public const double MinimumEV = -20;
        public const double MaximumEV = 20;

        static Conversions()
        {
            Checks.CheckLicense(60);
        }

        public static double ExposureValueToFactor(double exposureValue)
        {
            return Math.Pow(2, exposureValue);
        }

        public static double ExposureValueFromFactor(double factor)
        {
            return Math.Log(factor, 2);
        }
    }
}
