using System;
using System.Globalization;
using CalneDor.Base.Math;
using CalneDor.Core;
using System.Drawing;
using System.Windows;
using MathNet.Numerics;

namespace CalneDor.Base {
    /// <summary>
    ///     Represents an (x,y)-coordinate value pair in the two-dimensional space.
    /// </summary>
    public struct FloatingPoint : IEquatable<FloatingPoint> {
        /// <summary>
        ///     Returns a 0(x,y)-coordinate <see cref="FloatingPoint"/>.
        /// </summary>
        public static readonly FloatingPoint Zero = new FloatingPoint(0, 0);

        /// <summary>
        ///     The x-coordinate.
        /// </summary>
        public double X;

        /// <summary>
        ///     The y-coordinate.
        /// </summary>
        public double Y;

        /// <summary>
        /// Used by both FromXmlString and ToXmlString, so the text is split and joined on the same
        /// single space.
        /// </summary>
        private const string Delim = " ";

        /// <summary>
        ///     Gets a value indicating whether both of point coordinates are non-negative number.
        /// </summary>
        /// <value>
        ///     <strong>true</strong> if the point components are non-negative numbers; otherwise,
        ///     <strong>false</strong>.
        /// </value>
        public bool IsNonNegative {
            // Zero counts as non-negative, and so does -0.0, since -0.0 >= 0 holds.
            get { return X >= 0 && Y >= 0; }
        }

        /// <summary>
        ///     Gets a value indicating whether both of point coordinates are positive.
        /// </summary>
        /// <value>
        ///     <strong>true</strong> if the point components are positive; otherwise, <strong>false</strong>.
        /// </value>
        public bool IsPositive {
            // The comparisons are strict, so a point on either axis, such as (0, 3), is not
            // positive.
            get { return X > 0 && Y > 0; }
        }

        /// <summary>
        ///     Gets a value indicating whether the point x- and y-coordinates are zeros.
        /// </summary>
        /// <value>
        ///     <strong>true</strong> if the coordinates are zeros; otherwise, <strong>false</strong>.
        /// </value>
        public bool IsZero {
            // Equality is exact, so (-0.0, 0) still counts as zero, but 1e-300 does not.
            get { return Equals(FloatingPoint.Zero); }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FloatingPoint"/> struct.
        /// </summary>
        /// <param name="x">The x-coordinate of the point.</param>
        /// <param name="y">The y-coordinate of the point.</param>
        public FloatingPoint(double x, double y) {
            X = x; Y = y;
        }

        /// <summary>
        ///     Performs an explicit conversion from <see cref="FloatingPoint"/> to <see cref="IntegerPoint"/>.
        /// </summary>
        /// <param name="point">The <see cref="FloatingPoint"/> to be converted to an integer point.</param>
        /// <returns>
        ///     The result <see cref="IntegerPoint"/> value.
        /// </returns>
        public static explicit operator IntegerPoint(FloatingPoint point) {
            // Math.Round rounds midpoints to even, so (2.5, -1.5) becomes (2, -2). The
            // IntegerBounds cast truncates instead.
            return new IntegerPoint((Int32)System.Math.Round(point.X), (Int32)System.Math.Round(point.Y));
        }

        /// <summary>
        ///     Determines whether two in FloatingPoints are equal to each other.
        /// </summary>
        /// <param name="pointA">The first specified instance to compare.</param>
        /// <param name="pointB">The second specified instance to compare.</param>
        /// <returns><c>true</c> if pointA and pointB are considered equal; otherwise, <c>false</c>.</returns>
        public static bool operator ==(FloatingPoint pointA, FloatingPoint pointB) {
            // Equality is exact. Use AlmostEqual for computed coordinates.
            return pointA.Equals(pointB);
        }

        /// <summary>
        ///     Determines whether two FloatingPoints are not equal to each other.
        /// </summary>
        /// <param name="pointA">The first specified instance to compare.</param>
        /// <param name="pointB">The second specified instance to compare.</param>
        /// <returns><c>true</c> if pointA and pointB are not considered equal; otherwise, <c>false</c>.</returns>
        public static bool operator !=(FloatingPoint pointA, FloatingPoint pointB) {
            return !pointA.Equals(pointB);
        }

        /// <summary>
        ///     Converts an integer point coordinates to the <see cref="FloatingPoint"/> value.
        /// </summary>
        /// <param name="point">The integer point coordinates.</param>
        /// <returns><see cref="FloatingPoint"/> value that is equal to the <paramref name="point"/> (by value).</returns>
        public static FloatingPoint FromGdiPoint(System.Drawing.Point point) {
            // Int32 values widen to double exactly.
            return new FloatingPoint(point.X, point.Y);
        }

        /// <summary>
        ///     Converts a floating-point point coordinates to the <see cref="FloatingPoint"/> value.
        /// </summary>
        /// <param name="point">The floating-point point coordinates.</param>
        /// <returns><see cref="FloatingPoint"/> value that is equal to the <paramref name="point"/> (by value).</returns>
        public static FloatingPoint FromGdiPoint(PointF point) {
            // Single widens exactly, but it carries float error: 0.1f becomes 0.100000001490116.
            return new FloatingPoint(point.X, point.Y);
        }

        /// <summary>
        ///     Converts an instance of a WPF Point that represents two-dimensional coordinates to
        ///     a <see cref="FloatingPoint"/> value.
        /// </summary>
        /// <param name="point">A WPF <see cref="System.Windows.Point"/>.</param>
        /// <returns>A <see cref="FloatingPoint"/> value with the same coordinated values as the WPF Point.</returns>
        public static FloatingPoint FromWpfPoint(System.Windows.Point point) {
            return new FloatingPoint(point.X, point.Y);
        }

        /// <summary>
        ///     Converts a specified string value to <see cref="FloatingPoint"/> value.
        /// </summary>
        /// <param name="xmlString">The string value to convert.</param>
        /// <returns>A <see cref="FloatingPoint"/> that is specified in the string format.</returns>
        public static FloatingPoint FromXmlString(string xmlString) {
            Checks.CheckString(xmlString);

            // Parsing uses the invariant culture. Fewer than two tokens makes the indexing throw,
            // and extra tokens are ignored.
            var coords = ArrayUtils.ArrayFromString(xmlString, s =>
              Double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture),
              Delim, StringSplitOptions.RemoveEmptyEntries);
            return new FloatingPoint(coords[0], coords[1]);
        }

        /// <summary>
        ///     Adds two <see cref="FloatingPoint"/> values and returns the result.
        /// </summary>
        /// <param name="other">The other <see cref="FloatingPoint"/> value.</param>
        /// <returns>The sum of this and another <see cref="FloatingPoint"/> values.</returns>
        public FloatingPoint Add(FloatingPoint other) {
            return Add(other.X, other.Y);
        }

        /// <summary>
        ///     Adds another <see cref="FloatingPoint"/> values and returns the result.
        /// </summary>
        /// <param name="x">The other x-coordinate value.</param>
        /// <param name="y">The other y-coordinate value.</param>
        /// <returns>The sum of this and another <see cref="FloatingPoint"/> values.</returns>
        public FloatingPoint Add(double x, double y) {
            return new FloatingPoint(X + x, Y + y);
        }

        /// <summary>
        ///     Determines whether the specified <see cref="FloatingPoint"/>
        ///     is almost equal to the current one.
        /// </summary>
        /// <param name="other">The other <see cref="FloatingPoint"/>
        /// to compare to the current one.</param>
        /// <returns>
        ///     <strong>true</strong> if the coordinates are considered almost equal; otherwise,
        ///     <strong>false</strong>.
        /// </returns>
        public bool AlmostEqual(FloatingPoint other) {
            // Each coordinate is compared within the AlmostEqual tolerance.
            return X.AlmostEqual(other.X) && Y.AlmostEqual(other.Y);
        }

        /// <summary>
        ///     Determines whether the specified <see cref="FloatingPoint"/>
        ///     is almost equal to the current one with given epsilon.
        /// </summary>
        /// <param name="other">The other <see cref="FloatingPoint"/>
        /// to compare to the current one.</param>
        /// <param name="epsilon">The epsilon to check the equality.</param>
        /// <returns>
        ///     <strong>true</strong> if the coordinates are considered almost equal; otherwise,
        ///     <strong>false</strong>.
        /// </returns>
        public bool AlmostEqual(FloatingPoint other, double epsilon) {
            // Epsilon must be finite and non-negative.
            Checks.CheckDouble(epsilon);
            Checks.CheckTrue(epsilon >= 0);
            return X.AlmostEqual(other.X, epsilon) && Y.AlmostEqual(other.Y, epsilon);
        }

        /// <summary>
        ///     Rounds up a <see cref="FloatingPoint"/> value to a higher value.
        /// </summary>
        /// <returns>Rounded <see cref="FloatingPoint"/> value.</returns>
        public FloatingPoint Ceiling() {
            // Rounds toward positive infinity: -1.5 becomes -1.
            return new FloatingPoint(
                System.Math.Ceiling(X),
                System.Math.Ceiling(Y));
        }

        /// <summary>
        ///     Rounds down a <see cref="FloatingPoint"/> value to a lower value.
        /// </summary>
        /// <returns>Rounded <see cref="FloatingPoint"/> value.</returns>
        public FloatingPoint Floor() {
            // Rounds toward negative infinity: -1.5 becomes -2.
            return new FloatingPoint(
                System.Math.Floor(X),
                System.Math.Floor(Y));
        }

        /// <summary>
        ///     Gets the cartesian distance between the current position and the specified position.
        /// </summary>
        /// <param name="other">The other position vector.</param>
        /// <returns>The cartesian distance value.</returns>
        public double GetDistanceTo(IntegerPoint other) {
            return MathUtils.Norm(X - other.X, Y - other.Y);
        }

        /// <summary>
        ///     Gets the cartesian distance between the current position and the specified position.
        /// </summary>
        /// <param name="other">The other position vector.</param>
        /// <returns>The cartesian distance value.</returns>
        public double GetDistanceTo(FloatingPoint other) {
            return MathUtils.Norm(X - other.X, Y - other.Y);
        }

        /// <summary>
        ///     Multiplies the current <see cref="FloatingPoint"/> by a given factor.
        /// </summary>
        /// <param name="factor">The factor to multiply to.</param>
        /// <returns>The multiplied coordinates.</returns>
        public FloatingPoint Multiply(double factor) {
            // Scales about the origin, so (2, 3) times 2 is (4, 6). A negative factor mirrors the
            // point through the origin.
            return new FloatingPoint(X * factor, Y * factor);
        }

        /// <summary>
        ///     Rounds nearest a <see cref="FloatingPoint"/> value to a nearest value.
        /// </summary>
        /// <returns>Rounded <see cref="FloatingPoint"/> value.</returns>
        public FloatingPoint Round() {
            return new FloatingPoint(
                System.Math.Round(X),
                System.Math.Round(Y));
        }

        /// <summary>
        ///     Converts an instance of <see cref="FloatingPoint"/> to GDI+ Point structure.
        /// </summary>
        /// <returns>A <see cref="PointF"/> value of the current point.</returns>
        public PointF ToGdipPoint() {
            // Narrowing to Single loses precision: 16777217 becomes 16777216.
            return new PointF((Single)X, (Single)Y);
        }

        /// <summary>
        ///     Converts an instance of <see cref="FloatingPoint"/> to WPF Point structure.
        /// </summary>
        /// <returns>A WPF <see cref="System.Windows.Point"/> value of the current point.</returns>
        public System.Windows.Point ToWpfPoint() {
            return new System.Windows.Point(X, Y);
        }

        /// <summary>
        ///     Converts the <see cref="FloatingPoint"/> to XML Schema string value.
        /// </summary>
        /// <returns>XML Schema representation of the value.</returns>
        public string ToXmlString() {
            double[] arraySteps = new[] { X, Y };
            // The order is X, then Y, which matches the indices read in FromXmlString.
            return ArrayUtils.ArrayToString(arraySteps, d => d.ToXmlString(), Delim);
        }

        /// <summary>
        ///     Determines whether the specified <see cref="Object"/> is equal to the current <see cref="FloatingPoint"/>.
        /// </summary>
        /// <param name="obj">An object to compare with this <see cref="Object"/>.</param>
        /// <returns>
        ///     <strong>true</strong> if the specified object is equal to the current object; otherwise,
        ///     <strong>false</strong>.
        /// </returns>
        public override bool Equals(Object obj) {
            if (!(obj is FloatingPoint)) {
                return false;
            }
            return Equals((FloatingPoint)obj);
        }

        /// <summary>
        ///     Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current <see cref="Object"/>.</returns>
        public override Int32 GetHashCode() {
            // XOR is symmetric, so (1, 2) and (2, 1) get the same hash.
            return X.GetHashCode() ^ Y.GetHashCode();
        }

        /// <summary>
        ///     Subtracts coordinates from the ones of another <see cref="FloatingPoint"/> value.
        /// </summary>
        /// <param name="other">The other <see cref="FloatingPoint"/> value to subtract with.</param>
        /// <returns>The subtracted coordinates.</returns>
        public FloatingPoint Subtract(FloatingPoint other) {
            return Subtract(other.X, other.Y);
        }

        /// <summary>
        ///     Subtracts coordinates from the ones of another coordinate <see cref="FloatingPoint"/> value.
        /// </summary>
        /// <param name="x">The other x-coordinate value to subtract with.</param>
        /// <param name="y">The other y-coordinate value to subtract with.</param>
        /// <returns>The subtracted coordinates.</returns>
        public FloatingPoint Subtract(double x, double y) {
            return new FloatingPoint(X - x, Y - y);
        }

        /// <summary>
        ///     Returns a <see cref="String" /> that represents this instance.
        /// </summary>
        /// <returns>
        ///     A <see cref="String" /> that represents this instance.
        /// </returns>
        public override String ToString() {
            return String.Format("{0} [{1}; {2}]", GetType().Name, X, Y);
        }

        /// <summary>
        ///     Determines whether the specified <see cref="FloatingPoint"/> is equal to the current
        ///     <see cref="Object"/>.
        /// </summary>
        /// <param name="other">The object to compare with the current object.</param>
        /// <returns>
        ///     <strong>true</strong> if the specified object is equal to the current object; otherwise,
        ///     <strong>false</strong>.
        /// </returns>
        public bool Equals(FloatingPoint other) {
            // The comparison is exact: NaN never equals itself, and 0.0 equals -0.0.
            return X == other.X && Y == other.Y;
        }
    }
}
