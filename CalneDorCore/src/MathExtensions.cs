using System.Collections.Generic;
using System.Linq;

namespace CalneDor.Core
{
    /// <summary>
    /// Numeric extension methods.
    /// </summary>
    public static class MathExtensions
    {
        public static double Sqr(this double value)
        {
            return value * value;
        }

        /// <summary>Limits the value to the range from <paramref name="minimum"/> to <paramref name="maximum"/>.</summary>
        public static double Clamp(this double value, double minimum, double maximum)
        {
            Checks.CheckFalse(minimum > maximum);
            return value < minimum ? minimum : value > maximum ? maximum : value;
        }

        /// <summary>The median; for an even count, the mean of the two middle values.</summary>
        public static double Median(this IEnumerable<double> values)
        {
            Checks.CheckNotNull(values);
            double[] sorted = values.OrderBy(_ => _).ToArray();
            Checks.CheckTrue(sorted.Length > 0);
            int middle = sorted.Length / 2;
            return sorted.Length % 2 == 1 ? sorted[middle] : (sorted[middle - 1] + sorted[middle]) / 2;
        }
    }
}
