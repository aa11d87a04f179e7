/*
 * Gives two distances between float vectors, where a smaller value means more similar: a sum of
 * squared differences, and a cross-correlation turned into a distance. Both loop over
 * vectorA.Length, so vectorB must be at least that long. The static constructor runs a license
 * check before either method is first used.
 */
using System;
using CalneDor.Licensing;

namespace CalneDor.Stitching
{
    public static class DistanceMeasurement
    {
        static DistanceMeasurement()
        {
            Checks.CheckLicense(60);
        }

        public static float GetDistanceSsd(float[] vectorA, float[] vectorB)
        {
            float sum = 0;
            for (int i = 0; i < vectorA.Length; i++)
            {
                float difference = vectorA[i] - vectorB[i];

                sum += difference * difference;
            }

            return sum;
        }

        public static float GetDistanceCc(float[] vectorA, float[] vectorB)
        {
            float meanA = 0;
            float meanB = 0;
            for (int i = 0; i < vectorA.Length; i++)
            {
                meanA += vectorA[i];
                meanB += vectorB[i];
            }
            meanA /= vectorA.Length;
            meanB /= vectorB.Length;

            double result = 0;
            double deviationA = 0;
            double deviationB = 0;
            for (int i = 0; i < vectorA.Length; i++)
            {
                double valueA = vectorA[i] - meanA;
                double valueB = vectorB[i] - meanB;

                result += valueA * valueB;

                valueA *= valueA;
                valueB *= valueB;

                deviationA += valueA;
                deviationB += valueB;
            }

            // Dividing by the product of the square-rooted deviation sums gives the Pearson
            // correlation r in [-1, 1]; a constant vector makes this 0/0, so the result is NaN.
            result /= Math.Sqrt(deviationA) * Math.Sqrt(deviationB);
            // Subtracting from the length makes the value fall as similarity rises: for A={1,2,3}
            // and B={2,4,6} the means are 2 and 4, r is 4/(√2·√8)=1, and the method returns 3-1=2.
            return (float)(vectorA.Length - result);
        }
    }
}
