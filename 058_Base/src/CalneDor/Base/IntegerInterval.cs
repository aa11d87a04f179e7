using System;
using System.Globalization;
using CalneDor.Core;

namespace CalneDor.Base {
    /// <summary>
    ///     Represents the whole numbers from <see cref="Minimum"/> to <see cref="Maximum"/>, both included.
    /// </summary>
    public struct IntegerInterval : IEquatable<IntegerInterval> {
        private const string Delim = " ";

        private readonly int _minimum;
        private readonly int _maximum;

        public IntegerInterval(int minimum, int maximum) {
            _minimum = minimum;
            _maximum = maximum;
        }

        public int Minimum {
            get { return _minimum; }
        }

        public int Maximum {
            get { return _maximum; }
        }

        /// <summary>
        ///     Gets the number of values, maximum - minimum + 1.
        /// </summary>
        public int Count {
            get { return _maximum - _minimum + 1; }
        }

        public bool Contains(int value) {
            return value >= _minimum && value <= _maximum;
        }

        public static bool operator ==(IntegerInterval intervalA, IntegerInterval intervalB) {
            return intervalA.Equals(intervalB);
        }

        public static bool operator !=(IntegerInterval intervalA, IntegerInterval intervalB) {
            return !intervalA.Equals(intervalB);
        }

        /// <summary>
        ///     Converts an XML string written by <see cref="ToXmlString"/> ("minimum maximum") to an interval.
        /// </summary>
        public static IntegerInterval FromXmlString(string value) {
            Checks.CheckString(value);
            var values = ArrayUtils.ArrayFromString(value, s => Int32.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture),
              Delim, StringSplitOptions.RemoveEmptyEntries);
            return new IntegerInterval(values[0], values[1]);
        }

        /// <summary>
        ///     Translates the interval to an XML string ("minimum maximum").
        /// </summary>
        public string ToXmlString() {
            return ArrayUtils.ArrayToString(new[] { _minimum, _maximum }, i => i.ToXmlString(), Delim);
        }

        /// <inheritdoc />
        public override bool Equals(Object obj) {
            return obj is IntegerInterval && Equals((IntegerInterval)obj);
        }

        public bool Equals(IntegerInterval other) {
            return _minimum == other._minimum && _maximum == other._maximum;
        }

        /// <inheritdoc />
        public override Int32 GetHashCode() {
            return _minimum ^ (_maximum << 16);
        }

        /// <inheritdoc />
        public override String ToString() {
            return String.Format("{0} [min = {1}; max = {2}]", GetType().Name, _minimum, _maximum);
        }
    }
}
