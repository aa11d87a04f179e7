using System;
using System.Globalization;
using CalneDor.Core;
using CalneDor.Base.Math;
using MathNet.Numerics;

namespace CalneDor.Base {
    /// <summary>
    ///     Represents a 2-uple interval reals (double values) with almost equal semantics.
    /// </summary>
    public struct FloatingInterval : IEquatable<FloatingInterval> {
        /// <summary>
        ///     Returns a 0-length <see cref="FloatingInterval"/>.
        /// </summary>
        public static readonly FloatingInterval Zero = new FloatingInterval(0, 0);

        /// <summary>
        ///     Represents the maximum value of the <see cref="FloatingInterval"/> range.
        /// </summary>
        public static readonly FloatingInterval MaxValue = new FloatingInterval(Double.MinValue, Double.MaxValue);

        /// <summary>
        /// Maximum is declared before minimum, but the constructor and the text form both take
        /// minimum first. No ordering is enforced, and an inverted interval has a negative Range.
        /// </summary>
        private double _maximum;
        private double _minimum;

        private const string Delim = " ";

        /// <summary>
        ///     Gets or sets a maximum value of the <see cref="FloatingInterval"/>.
        /// </summary>
        /// <value>A maximum value of the <see cref="FloatingInterval"/>.</value>
        public double Maximum {
            get { return _maximum; }
            set { _maximum = value; }
        }

        /// <summary>
        ///     Gets or sets a minimum value of the <see cref="FloatingInterval"/>.
        /// </summary>
        /// <value>A minimum value of the <see cref="FloatingInterval"/>.</value>
        public double Minimum {
            get { return _minimum; }
            set { _minimum = value; }
        }

        /// <summary>
        ///     Gets the difference between <see cref="Minimum"/> and <see cref="Maximum"/>.
        /// </summary>
        /// <value>The difference between <see cref="Minimum"/> and <see cref="Maximum"/>.</value>
        public double Range {
            // For MaxValue this overflows to positive infinity.
            get { return Maximum - Minimum; }
        }

        /// <summary>
        ///     Determines whether a <see cref="FloatingInterval"/> is empty.
        /// </summary>
        /// <value><strong>True</strong> if an <see cref="FloatingInterval"/> is zero size; otherwise <strong>false</strong>.</value>
        public bool IsEmpty {
            // Equality here is exact, so only exactly (0, 0) is empty. The zero-length interval
            // (5, 5) is not empty.
            get { return Equals(FloatingInterval.Zero); }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FloatingInterval"/> structure with the specified values.
        /// </summary>
        /// <param name="minimum">The minimum value.</param>
        /// <param name="maximum">The maximum value.</param>
        public FloatingInterval(double minimum, double maximum) {
            _minimum = minimum;
            _maximum = maximum;
        }

        /// <summary>
        ///     Determines whether two <see cref="FloatingInterval"/> objects are values are the same.
        /// </summary>
        /// <param name="intervalA">The <see cref="FloatingInterval"/> on the left side of the equal sign.</param>
        /// <param name="intervalB">The <see cref="FloatingInterval"/> on the right side of the equal sign.</param>
        /// <returns><c>true</c> If both are the same; otherwise <c>false</c>.</returns>
        public static bool operator ==(FloatingInterval intervalA, FloatingInterval intervalB) {
            // This uses the exact Equals, unlike FloatingBounds. Use AlmostEqual for the tolerant
            // comparison.
            return intervalA.Equals(intervalB);
        }

        /// <summary>
        ///     Determines whether two <see cref="FloatingInterval"/> objects are values differ.
        /// </summary>
        /// <param name="intervalA">The <see cref="FloatingInterval"/> on the left side of the notequal sign.</param>
        /// <param name="intervalB">The <see cref="FloatingInterval"/> on the right side of the notequal sign.</param>
        /// <returns><c>true</c> If they differ; otherwise <c>false</c>.</returns>
        public static bool operator !=(FloatingInterval intervalA, FloatingInterval intervalB) {
            return !intervalA.Equals(intervalB);
        }

        /// <summary>
        ///     Generates a <see cref="FloatingInterval"/> from a string representation.
        /// </summary>
        /// <param name="strValue">A string that represents a bounds.</param>
        /// <returns>A <see cref="FloatingInterval"/> value generated from the string representation.</returns>
        public static FloatingInterval FromXmlString(string strValue) {
            // The order is minimum, then maximum, separated by single spaces and parsed in the
            // invariant culture. Fewer than two tokens makes the indexing throw.
            var values = ArrayUtils.ArrayFromString(strValue,
              str => Double.Parse(str, NumberStyles.Float,
                CultureInfo.InvariantCulture), "\x020", StringSplitOptions.RemoveEmptyEntries);
            return new FloatingInterval(values[0], values[1]);
        }

        /// <summary>
        ///     Determines whether the current interval is almost equals to the specified one.
        /// </summary>
        /// <param name="other">The other <see cref="FloatingInterval"/> to test for equality.</param>
        /// <returns>
        ///     <strong>true</strong> if the intervals are considered equal; otherwise, <strong>false</strong>.
        /// </returns>
        public bool AlmostEqual(FloatingInterval other) {
            // This is the tolerant counterpart of Equals, with each end compared within the
            // AlmostEqual tolerance.
            return Minimum.AlmostEqual(other.Minimum) && Maximum.AlmostEqual(other.Maximum);
        }

        /// <summary>
        ///   Determines whether the interval contains the specified value.
        /// </summary>
        /// <param name="value">The value to test.</param>
        /// <returns>
        /// <strong>True</strong> if the <paramref name="value"/> is contained within an
        /// interval; otherwise, <strong>false</strong>.
        /// </returns>
        /// <exception cref="ArgumentException">The value is not a number (NaN or infinite)</exception>
        public bool Contains(double value) {
            // The value must be finite. Both ends are inclusive: 5 lies in [0; 5].
            Checks.CheckDouble(value);
            return value >= Minimum && value <= Maximum;
        }

        /// <summary>
        ///   Determines whether the interval contains the specified interval.
        /// </summary>
        /// <param name="other">The interval to test.</param>
        /// <returns>
        ///   <strong>True</strong> if the <see cref="FloatingInterval"/> is contained within an
        ///   interval; otherwise, <strong>false</strong>.
        /// </returns>
        public bool Contains(FloatingInterval other) {
            // The argument is not checked, and both ends are inclusive, so an interval contains
            // itself.
            return other._minimum >= Minimum && other._maximum <= Maximum;
        }

        /// <summary>
        ///     Converts the <see cref="FloatingInterval"/> to XML Schema string value.
        /// </summary>
        /// <returns>XML Schema representation of the value.</returns>
        public string ToXmlString() {
            var values = new[] { Minimum, Maximum };
            return ArrayUtils.ArrayToString(values, d => d.ToXmlString(), " ");
        }

        /// <summary>
        ///     Determines whether the specified <see cref="Object"/> is equal to the current <see cref="FloatingInterval"/>.
        /// </summary>
        /// <param name="obj">An object to compare with this <see cref="Object"/>.</param>
        /// <returns>
        ///     <strong>true</strong> if the specified object is equal to the current object; otherwise,
        ///     <strong>false</strong>.
        /// </returns>
        public override bool Equals(Object obj) {
            if (!(obj is FloatingInterval)) {
                return false;
            }
            return Equals((FloatingInterval)obj);
        }

        /// <summary>
        ///     Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current <see cref="Object"/>.</returns>
        public override Int32 GetHashCode() {
            // XOR is symmetric, so (1, 2) and (2, 1) get the same hash.
            return _minimum.GetHashCode() ^ _maximum.GetHashCode();
        }

        /// <summary>
        ///     Returns a <see cref="String" /> that represents this instance.
        /// </summary>
        /// <returns>
        ///     A <see cref="String" /> that represents this instance.
        /// </returns>
        public override String ToString() {
            return String.Format("{0} [{1}; {2}]", GetType().Name, _minimum, _maximum);
        }

        /// <summary>
        ///     Determines whether the specified <see cref="FloatingInterval"/> is equal to the current
        ///     <see cref="Object"/>.
        /// </summary>
        /// <param name="other">The object to compare with the current object.</param>
        /// <returns>
        ///     <strong>true</strong> if the specified object is equal to the current object; otherwise,
        ///     <strong>false</strong>.
        /// </returns>
        public bool Equals(FloatingInterval other) {
            // The comparison is exact, and NaN never equals itself, so an interval holding NaN is
            // unequal even to itself.
            return _minimum == other._minimum && _maximum == other._maximum;
        }
    }
}
