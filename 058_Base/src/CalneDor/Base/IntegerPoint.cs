using System;
using System.Globalization;
using CalneDor.Core;

namespace CalneDor.Base {
    /// <summary>
    ///     Represents a point with integer x- and y-coordinates, e.g. a pixel position.
    /// </summary>
    public struct IntegerPoint : IEquatable<IntegerPoint> {
        /// <summary>
        ///     Returns the point (0, 0).
        /// </summary>
        public static readonly IntegerPoint Zero = new IntegerPoint(0, 0);

        /// <summary>
        ///     The x-coordinate.
        /// </summary>
        public int X;

        /// <summary>
        ///     The y-coordinate.
        /// </summary>
        public int Y;

        private const string Delim = " ";

        /// <summary>
        ///     Initializes a new instance of the <see cref="IntegerPoint"/> structure.
        /// </summary>
        public IntegerPoint(int x, int y) {
            X = x;
            Y = y;
        }

        /// <summary>
        ///     Gets a value indicating whether both coordinates are zero.
        /// </summary>
        public bool IsZero {
            get { return X == 0 && Y == 0; }
        }

        /// <summary>
        ///     Gets a value indicating whether both coordinates are non-negative.
        /// </summary>
        public bool IsNonNegative {
            get { return X >= 0 && Y >= 0; }
        }

        public static implicit operator FloatingPoint(IntegerPoint point) {
            return new FloatingPoint(point.X, point.Y);
        }

        public static bool operator ==(IntegerPoint pointA, IntegerPoint pointB) {
            return pointA.Equals(pointB);
        }

        public static bool operator !=(IntegerPoint pointA, IntegerPoint pointB) {
            return !pointA.Equals(pointB);
        }

        /// <summary>
        ///     Converts an XML string written by <see cref="ToXmlString"/> ("x y") to a point.
        /// </summary>
        public static IntegerPoint FromXmlString(string value) {
            Checks.CheckString(value);
            var coords = ArrayUtils.ArrayFromString(value, s => Int32.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture),
              Delim, StringSplitOptions.RemoveEmptyEntries);
            return new IntegerPoint(coords[0], coords[1]);
        }

        /// <summary>
        ///     Returns the point shifted by the given amounts.
        /// </summary>
        public IntegerPoint Add(int x, int y) {
            return new IntegerPoint(X + x, Y + y);
        }

        /// <summary>
        ///     Returns the point as a GDI+ point.
        /// </summary>
        public System.Drawing.Point ToGdipPoint() {
            return new System.Drawing.Point(X, Y);
        }

        /// <summary>
        ///     Translates the point to an XML string ("x y").
        /// </summary>
        public string ToXmlString() {
            return ArrayUtils.ArrayToString(new[] { X, Y }, i => i.ToXmlString(), Delim);
        }

        /// <inheritdoc />
        public override bool Equals(Object obj) {
            return obj is IntegerPoint && Equals((IntegerPoint)obj);
        }

        public bool Equals(IntegerPoint other) {
            return X == other.X && Y == other.Y;
        }

        /// <inheritdoc />
        public override Int32 GetHashCode() {
            return X.GetHashCode() ^ (Y.GetHashCode() << 16);
        }

        /// <inheritdoc />
        public override String ToString() {
            return String.Format("{0} [x = {1}; y = {2}]", GetType().Name, X, Y);
        }
    }
}
