using System;
using System.Globalization;
using CalneDor.Core;
using MathNet.Numerics;

namespace CalneDor.Base {
    /// <summary>
    ///     Represents a rectangular region by specifying the coordinates of its upper left and lower right corners.
    ///     This is an immutable structure.
    /// </summary>
    public struct FloatingBounds : IEquatable<FloatingBounds> {
        /// <summary>
        ///     Returns an empty <see cref="FloatingBounds"/>.
        /// </summary>
        public static readonly FloatingBounds Zero = new FloatingBounds(0, 0, 0, 0);

        /// <summary>
        ///     Represents the largest possible rectangle in a given coordinate system.
        /// </summary>
        public static readonly FloatingBounds Maximum =
          new FloatingBounds(
              double.MinValue,
              double.MinValue,
              double.MaxValue,
              double.MaxValue);

        /// <summary>
        ///     Represents the smallest possible rectangle in a given coordinate system.
        /// </summary>
        public static readonly FloatingBounds Minimum =
          new FloatingBounds(
              double.MaxValue,
              double.MaxValue,
              double.MinValue,
              double.MinValue);

        /// <summary>
        /// Edges are stored independently, with no ordering rule. A left edge greater than the
        /// right edge is allowed and gives a negative Width; Minimum depends on this.
        /// </summary>
        private double _left;
        private double _top;
        private double _right;
        private double _bottom;

        private const string Delim = " ";

        /// <summary>
        ///     Gets the area of the bounds.
        /// </summary>
        /// <value>The area of the bounds.</value>
        public double Area {
            // Inverted bounds still give a positive area. For example, (10, 10, 0, 0) has Width
            // -10 and Height -10, so Area is 100.
            get { return Width * Height; }
        }

        /// <summary>
        ///     Gets or sets the x-coordinate of the bounds left edge.
        /// </summary>
        /// <value>The x-coordinate of the bounds left edge.</value>
        public double Left {
            get { return _left; }
            set { _left = value; }
        }

        /// <summary>
        ///     Gets or sets the left bottom corner of the bounds.
        /// </summary>
        /// <value>The left bottom corner of the bounds.</value>
        public FloatingPoint LeftBottom {
            get { return new FloatingPoint(Left, Bottom); }
            set {
                // Only the two named edges change and the opposite edges stay. Setting LeftBottom
                // = (12, 5) on (0, 0, 10, 10) gives left 12, so Width becomes -2.
                _left = value.X;
                _bottom = value.Y;
            }
        }

        /// <summary>
        ///     Gets or sets the left top corner of the bounds.
        /// </summary>
        /// <value>The left top corner of the bounds.</value>
        public FloatingPoint LeftTop {
            get { return new FloatingPoint(Left, Top); }
            set {
                _left = value.X;
                _top = value.Y;
            }
        }

        /// <summary>
        ///     Gets or sets the right bottom corner of the bounds.
        /// </summary>
        /// <value>The right bottom corner of the bounds.</value>
        public FloatingPoint RightBottom {
            get { return new FloatingPoint(Right, Bottom); }
            set {
                _right = value.X;
                _bottom = value.Y;
            }
        }

        /// <summary>
        ///     Gets or sets the right top corner of the bounds.
        /// </summary>
        /// <value>The right top corner of the bounds.</value>
        public FloatingPoint RightTop {
            get { return new FloatingPoint(Right, Top); }
            set {
                _right = value.X;
                _top = value.Y;
            }
        }

        /// <summary>
        ///     Gets or sets the y-coordinate of the bounds top edge.
        /// </summary>
        /// <value>The y-coordinate of the bounds top edge.</value>
        public double Top {
            get { return _top; }
            set { _top = value; }
        }

        /// <summary>
        ///     Gets or sets the x-coordinate of the bounds right edge.
        /// </summary>
        /// <value>The x-coordinate of the bounds right edge.</value>
        public double Right {
            get { return _right; }
            set { _right = value; }
        }

        /// <summary>
        ///     Gets or sets the y-coordinate of the bounds bottom edge.
        /// </summary>
        /// <value>The y-coordinate of the bounds bottom edge.</value>
        public double Bottom {
            get { return _bottom; }
            set { _bottom = value; }
        }

        /// <summary>
        ///     Gets the geometric center of the bounds.
        /// </summary>
        /// <value>The geometric center of the bounds.</value>
        public FloatingPoint Center {
            // For Maximum the sums are MinValue + MaxValue = 0, so its center is the origin.
            get { return new FloatingPoint((Left + Right) / 2, (Top + Bottom) / 2); }
        }

        /// <summary>
        ///     Gets the bounds width.
        /// </summary>
        /// <value>The width of the bounds.</value>
        public double Width {
            // For Maximum this overflows: MaxValue - MinValue gives positive infinity. For Minimum
            // it gives negative infinity.
            get { return _right - _left; }
        }

        /// <summary>
        ///     Gets the bounds height.
        /// </summary>
        /// <value>The height of the bounds.</value>
        public double Height {
            get { return _bottom - _top; }
        }

        /// <summary>
        ///     Gets a value indicating whether x- and y-coordinates, width and height of the bounds equal to zero.
        /// </summary>
        /// <value>
        ///     <strong>true</strong> if both components of the bounds are equal to 0; otherwise, <strong>false</strong>
        ///     .
        /// </value>
        public bool IsZero {
            // This goes through the tolerant Equals, so edges within the AlmostEqual tolerance of
            // zero also count as zero.
            get { return Equals(Zero); }
        }

        /// <summary>
        ///     Gets a value indicating whether the bounds are non-negative in both directions.
        /// </summary>
        /// <value>
        ///     <strong>true</strong> if both <see cref="Width"/> and <see cref="Height"/> are non-negative values; otherwise,
        ///     <strong>false</strong>.
        /// </value>
        public bool IsNonNegative {
            // Besides width and height, this also requires the left-top corner to be non-negative.
            // (-1, 0, 5, 5) is false even though its size is positive. Degenerate bounds with
            // equal edges pass.
            get { return _left >= 0 && _top >= 0 && _left <= _right && _top <= _bottom; }
        }

        /// <summary>
        ///     Gets a value indicating whether the bounds are positive in both directions.
        /// </summary>
        /// <value>
        ///     <strong>true</strong> if both <see cref="Width"/> and <see cref="Height"/> are positive values; otherwise,
        ///     <strong>false</strong>.
        /// </value>
        public bool IsPositive {
            // The comparisons are strict, so a line-shaped bounds such as (2, 2, 2, 5) is not
            // positive.
            get { return _left >= 0 && _top >= 0 && _left < _right && _top < _bottom; }
        }

        /// <summary>
        ///     Gets the <see cref="FloatingBounds.Size"/> of the bounds.
        /// </summary>
        /// <value>The size of the bounds.</value>
        public FloatingSize Size {
            get { return new FloatingSize(Width, Height); }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FloatingBounds"/> structure which is composed of a given size.
        /// </summary>
        /// <param name="size">The size used to compose the bounds.</param>
        public FloatingBounds(FloatingSize size)
            : this(size.Width, size.Height) {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FloatingBounds"/> structure which is composed of a given size.
        /// </summary>
        /// <param name="width">The width of the desired bounds.</param>
        /// <param name="height">The height of the desired bounds.</param>
        public FloatingBounds(double width, double height)
            : this(0, 0, width, height) {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FloatingBounds"/> structure.
        /// </summary>
        /// <param name="point">The location of the bounds.</param>
        /// <param name="size">The size used to compose the bounds.</param>
        public FloatingBounds(FloatingPoint point, FloatingSize size)
            : this(point.X, point.Y, point.X + size.Width, point.Y + size.Height) {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FloatingBounds"/> structure that has the specified left, top, right
        ///     and bottom edges.
        /// </summary>
        /// <param name="left">The left edge of the bounds.</param>
        /// <param name="top">The top edge of the bounds.</param>
        /// <param name="right">The right edge of the bounds.</param>
        /// <param name="bottom">The bottom edge of the bounds.</param>
        public FloatingBounds(double left, double top, double right, double bottom) {
            // Edges are taken as given, with no validation or reordering.
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;
        }

        /// <summary>
        ///     Produces an explicit cast of the <see cref="FloatingBounds"/> to <see cref="IntegerBounds"/>.
        /// </summary>
        /// <param name="bounds">The bounds to cast.</param>
        /// <returns>The <see cref="IntegerBounds"/> value.</returns>
        public static explicit operator IntegerBounds(FloatingBounds bounds) {
            // The casts truncate toward zero, so (-0.5, 1.9, 3.7, 4.2) becomes (0, 1, 3, 4).
            // FloatingPoint instead rounds when converting.
            return new IntegerBounds((Int32)bounds._left, (Int32)bounds._top,
              (Int32)bounds._right, (Int32)bounds._bottom);
        }

        /// <summary>
        ///     Determines whether two specified instances of the <see cref="FloatingBounds"/> structure are equal.
        /// </summary>
        /// <param name="boundsA">The first specified instance to compare.</param>
        /// <param name="boundsB">The second specified instance to compare.</param>
        /// <returns><c>true</c> if boundsA and boundsB are considered equal; otherwise, <c>false</c>.</returns>
        public static bool operator ==(FloatingBounds boundsA, FloatingBounds boundsB) {
            // Object.Equals boxes both values and dispatches to the overridden Equals, so == uses
            // the tolerant comparison.
            return Object.Equals(boundsA, boundsB);
        }

        /// <summary>
        ///     Determines whether two specified instances of the <see cref="FloatingBounds"/> structure are not equal.
        /// </summary>
        /// <param name="boundsA">The first specified instance to compare.</param>
        /// <param name="boundsB">The second specified instance to compare.</param>
        /// <returns><c>true</c> if boundsA and boundsB are not considered equal; otherwise, <c>false</c>.</returns>
        public static bool operator !=(FloatingBounds boundsA, FloatingBounds boundsB) {
            return !Object.Equals(boundsA, boundsB);
        }

        /// <summary>
        ///     Converts a specified XML string value to <see cref="FloatingBounds"/> value.
        /// </summary>
        /// <param name="value">The string value to convert.</param>
        /// <returns>A <see cref="FloatingBounds"/> that is specified in the XML string format.</returns>
        public static FloatingBounds FromXmlString(string value) {
            Checks.CheckString(value);
            // Tokens are split on a single space, and empty entries are dropped, so repeated
            // spaces are accepted. Parsing uses the invariant culture, so "1.5" reads the same on
            // every thread culture.
            var bounds = ArrayUtils.ArrayFromString(value, s =>
              Double.Parse(s, NumberStyles.Float,
                CultureInfo.InvariantCulture), "\x020", StringSplitOptions.RemoveEmptyEntries);
            // The order is left, top, right, bottom, as ToXmlString writes it. Fewer than four
            // tokens makes the indexing throw, and extra tokens are ignored.
            return new FloatingBounds(bounds[0], bounds[1], bounds[2], bounds[3]);
        }

        /// <summary>
        ///     Constructs a random <see cref="FloatingBounds"/> instance with dimesion limits.
        /// </summary>
        /// <param name="random">The Random object to produce randomness.</param>
        /// <param name="maxWidth">The maximum width.</param>
        /// <param name="maxHeight">The maximum height.</param>
        /// <returns>A random <see cref="FloatingBounds"/> instance.</returns>
        public static FloatingBounds Random(Random random, double maxWidth, double maxHeight) {
            return FloatingBounds.Random(random, 0, 0, maxWidth, maxHeight);
        }

        /// <summary>
        ///     Constructs a random <see cref="FloatingBounds"/> instance with dimesion limits.
        /// </summary>
        /// <param name="random">The Random object to produce randomness.</param>
        /// <param name="minWidth">The minimum width.</param>
        /// <param name="minHeight">The minimum height.</param>
        /// <param name="maxWidth">The maximum width.</param>
        /// <param name="maxHeight">The maximum height.</param>
        /// <returns>A random <see cref="FloatingBounds"/> instance.</returns>
        public static FloatingBounds Random(Random random, double minWidth, double minHeight, double maxWidth, double maxHeight) {
            // NextDouble is in [0, 1), so width lies in [minWidth, maxWidth).
            double width = (random.NextDouble() * (maxWidth - minWidth)) + minWidth;
            double height = (random.NextDouble() * (maxHeight - minHeight)) + minHeight;
            // Left lies in [0, maxWidth - width), so the right edge stays below maxWidth. With
            // maxWidth 100 and width 60, left is in [0, 40).
            double left = random.NextDouble() * (maxWidth - width);
            double top = random.NextDouble() * (maxHeight - height);
            return new FloatingBounds(left, top, left + width, top + height);
        }

        /// <summary>
        ///     Rounds up a <see cref="FloatingBounds"/> value to a higher value.
        /// </summary>
        /// <returns>Rounded <see cref="FloatingBounds"/> value.</returns>
        public FloatingBounds Ceiling() {
            // The edges round outward, so the result never shrinks: (0.2, 0.7, 3.1, 4.0) becomes
            // (0, 0, 4, 4).
            return new FloatingBounds(
                System.Math.Floor(_left),
                System.Math.Floor(_top),
                System.Math.Ceiling(_right),
                System.Math.Ceiling(_bottom));
        }

        /// <summary>
        ///     Centers the bounds on another non-empty bounds.
        /// </summary>
        /// <param name="containerBounds">The container bounds.</param>
        /// <returns></returns>
        public FloatingBounds CenterOn(FloatingBounds containerBounds) {
            // Container (0, 0, 100, 50) and a 20 x 10 bounds give left 40 and top 20. A bounds
            // larger than the container gets a negative offset and overhangs evenly.
            double left = containerBounds._left + ((containerBounds.Width - Width) * 0.5);
            double top = containerBounds._top + ((containerBounds.Height - Height) * 0.5);
            return new FloatingBounds(left, top, left + Width, top + Height);
        }

        /// <summary>
        ///     Determines whether the bounds contains a specified point.
        /// </summary>
        /// <param name="point">The point to be checked.</param>
        /// <returns>
        ///     <strong>true</strong> if the bounds contain the specified point; otherwise,
        ///     <strong>false</strong>.
        /// </returns>
        public bool Contains(IntegerPoint point) {
            return Contains(point.X, point.Y);
        }

        /// <summary>
        ///     Determines whether the bounds contains a specified point.
        /// </summary>
        /// <param name="point">The point to be checked.</param>
        /// <returns>
        ///     <strong>true</strong> if the bounds contain the specified point; otherwise,
        ///     <strong>false</strong>.
        /// </returns>
        public bool Contains(FloatingPoint point) {
            return Contains(point.X, point.Y);
        }

        /// <summary>
        ///     Determines whether the bounds contains a specified point.
        /// </summary>
        /// <param name="x">The x-coordinate of the position.</param>
        /// <param name="y">The y-coordinate of the position.</param>
        /// <returns>
        ///     <strong>true</strong> if the bounds contain the specified point; otherwise,
        ///     <strong>false</strong>.
		/// </returns>
        public bool Contains(double x, double y) {
            // All four edges are inclusive: (10, 5) lies in (0, 0, 10, 10).
            return x >= _left && x <= _right &&
              y >= _top && y <= _bottom;
        }

        /// <summary>
        ///     Determines whether the bounds entirely contains a specified rectangle.
        /// </summary>
        /// <param name="other">The other bounds to check.</param>
        /// <returns>
        ///     <strong>true</strong> if the bounds contain the bounds <code>other</code>; otherwise,
        ///     <strong>false</strong>.
        /// </returns>
        public bool Contains(FloatingBounds other) {
            return Contains(other._left, other._top, other._right, other._bottom);
        }

        /// <summary>
        ///     Determines whether the bounds entirely contains a specified rectangle.
        /// </summary>
        /// <param name="left">The left edge of the bounds.</param>
        /// <param name="top">The top edge of the bounds.</param>
        /// <param name="right">The right edge of the bounds.</param>
        /// <param name="bottom">The bottom edge of the bounds.</param>
        /// <returns>
        ///     <strong>true</strong> if the bounds contain the bounds composed from the underlying
        ///     parameters; otherwise,
        ///     <strong>false</strong>.
        /// </returns>
        public bool Contains(double left, double top, double right, double bottom) {
            // The argument rectangle must be finite and ordered (left <= right, top <= bottom).
            // The current bounds are not checked.
            Checks.CheckDouble(left); Checks.CheckDouble(top); Checks.CheckDouble(right); Checks.CheckDouble(bottom);
            Checks.CheckTrue(left <= right); Checks.CheckTrue(top <= bottom);

            // Shared edges count as contained, so a bounds always contains itself.
            return left >= _left && top >= _top && right <= _right && bottom <= _bottom;
        }

        /// <summary>
        ///     Produces a new <see cref="FloatingBounds"/> that is larger then the current bounds
        ///     by the specified amount on all four sides.
        /// </summary>
        /// <param name="amount">The amount to expand the bounds.</param>
        /// <returns>The bounds with the specified sizes.</returns>
        public FloatingBounds Expand(double amount) {
            return Expand(amount, amount, amount, amount);
        }

        /// <summary>
        ///     Produces a new <see cref="FloatingBounds"/> that is larger/smaller then the current bounds
        ///     by the specified amounts on all four sides.
        /// </summary>
        /// <param name="left">The amount to expand the bounds to the left.</param>
        /// <param name="top">The amount to expand the bounds to the top.</param>
        /// <param name="right">The amount to expand the bounds to the right.</param>
        /// <param name="bottom">The amount to expand the bounds to the bottom.</param>
        /// <returns>The bounds with the specified expansions.</returns>
        public FloatingBounds Expand(double left, double top, double right, double bottom) {
            // Negative amounts shrink the bounds, and the result is not reordered. Expand(-6) on
            // (0, 0, 10, 10) gives (6, 6, 4, 4).
            Checks.CheckDouble(left); Checks.CheckDouble(top); Checks.CheckDouble(right); Checks.CheckDouble(bottom);

            return new FloatingBounds(
              _left - left,
              _top - top,
              _right + right,
              _bottom + bottom
              );
        }

        /// <summary>
        ///     Rounds down a <see cref="FloatingBounds"/> value to a lower value.
        /// </summary>
        /// <returns>Rounded <see cref="FloatingBounds"/> value.</returns>
        public FloatingBounds Floor() {
            // Left and top round up while right and bottom round down, so the result shrinks
            // inward.
            double left = System.Math.Ceiling(_left);
            double top = System.Math.Ceiling(_top);
            // Max keeps right >= left and bottom >= top. (0.2, 0.7, 3.9, 0.9) becomes (1, 1, 3, 1)
            // instead of inverting.
            return new FloatingBounds(
                left,
                top,
                System.Math.Max(System.Math.Floor(_right), left),
                System.Math.Max(System.Math.Floor(_bottom), top));
        }

        /// <summary>
        ///     Produces <see cref="FloatingBounds"/> that represents the intersection of two bounds.
        /// </summary>
        /// <param name="other">The bounds to intersect with.</param>
        /// <returns>
        ///     The <see cref="FloatingBounds.Zero"/> value if the bounds don't intersect; otherwise the
        ///     intersection bounds.
        /// </returns>
        public FloatingBounds Intersect(FloatingBounds other) {
            // Bounds that only touch still intersect. (0, 0, 10, 10) and (10, 0, 20, 10) give (10,
            // 0, 10, 10). The Zero returned for disjoint bounds looks the same as a degenerate
            // intersection at the origin.
            return IntersectsWith(other) ? new FloatingBounds(
              System.Math.Max(_left, other._left),
              System.Math.Max(_top, other._top),
              System.Math.Min(_right, other._right),
              System.Math.Min(_bottom, other._bottom)) : FloatingBounds.Zero;
        }

        /// <summary>
        ///     Determines whether this bounds intersects the specified bounds.
        /// </summary>
        /// <param name="other">The bounds to intersect with.</param>
        /// <returns>
        ///     <strong>true</strong> if this bounds intersects the specified bounds; otherwise,
        ///     <strong>false</strong>.
        /// </returns>
        public bool IntersectsWith(FloatingBounds other) {
            return IntersectsWith(other._left, other._top, other._right, other._bottom);
        }

        /// <summary>
        ///     Determines whether this bounds intersects the specified bounds.
        /// </summary>
        /// <param name="left">The left edge of the bounds.</param>
        /// <param name="top">The top edge of the bounds.</param>
        /// <param name="right">The right edge of the bounds.</param>
        /// <param name="bottom">The bottom edge of the bounds.</param>
        /// <returns>
        ///     <strong>true</strong> if this bounds intersects the specified bounds; otherwise,
        ///     <strong>false</strong>.
        /// </returns>
        public bool IntersectsWith(double left, double top, double right, double bottom) {
            // Only the argument rectangle is checked, so Intersect passes its argument through
            // these checks.
            Checks.CheckDouble(left); Checks.CheckDouble(top); Checks.CheckDouble(right); Checks.CheckDouble(bottom);
            Checks.CheckTrue(left <= right); Checks.CheckTrue(top <= bottom);

            // The comparisons are inclusive, so a shared edge or corner counts as intersecting.
            return _left <= right && _right >= left && _top <= bottom && _bottom >= top;
        }

        /// <summary>
        ///     Rounds nearest a <see cref="FloatingBounds"/> value to a nearest value.
        /// </summary>
        /// <returns>Rounded <see cref="FloatingBounds"/> value.</returns>
        public FloatingBounds Round() {
            // Math.Round rounds midpoints to the even neighbour: 2.5 becomes 2 and 3.5 becomes 4.
            return new FloatingBounds(
                System.Math.Round(_left),
                System.Math.Round(_top),
                System.Math.Round(_right),
                System.Math.Round(_bottom));
        }

        /// <summary>
        ///     Scales the bounds by a specified factor in both directions.
        /// </summary>
        /// <param name="scaleHorizontal">The factor to scale left and right sides.</param>
        /// <param name="scaleVertical">The factor to scale top and bottom sides.</param>
        /// <returns>The result bounds.</returns>
        public FloatingBounds Scale(double scaleHorizontal, double scaleVertical) {
            Checks.CheckDouble(scaleHorizontal);

            // Edges scale about the origin, not the center: (10, 10, 20, 20) scaled by 2 becomes
            // (20, 20, 40, 40). A negative factor inverts the edges.
            return new FloatingBounds(
                    _left * scaleHorizontal,
                    _top * scaleVertical,
                    _right * scaleHorizontal,
                    _bottom * scaleVertical);
        }

        /// <summary>
        ///     Shifts (moves) the bounds by the specified amounts.
        /// </summary>
        /// <param name="shiftHorizontal">The amount to shift the bounds horizontally.</param>
        /// <param name="shiftVertical">The amount to shift the bounds vertically.</param>
        /// <returns>The oifset bounds.</returns>
        public FloatingBounds Shift(double shiftHorizontal, double shiftVertical) {
            return new FloatingBounds(
              _left + shiftHorizontal,
              _top + shiftVertical,
              _right + shiftHorizontal,
              _bottom + shiftVertical
              );
        }

        /// <summary>
        ///     Converts the <see cref="FloatingBounds"/> to a collection of four <see cref="double"/> values.
        /// </summary>
        /// <returns>An array of 4 double values.</returns>
        public double[] ToArray() {
            // The order is left, top, right, bottom. ToXmlString and FromXmlString use the same
            // order.
            return new[] { _left, _top, _right, _bottom };
        }

        /// <summary>
        ///     Converts the <see cref="FloatingBounds"/> to a Gdi+ Rectangle.
        /// </summary>
        /// <returns>A <see cref="System.Drawing.RectangleF"/> that is equivalent to the <see cref="FloatingBounds"/> value.</returns>
        public System.Drawing.RectangleF ToGdipRectangle() {
            // Width and height are computed in double before narrowing to Single, so large
            // coordinates lose precision. A negative width passes through as negative.
            return new System.Drawing.RectangleF((Single)Left, (Single)Top, (Single)Width, (Single)Height);
        }

        /// <summary>
        ///     Changes the bounds with coordinates in reverse order to the positive bounds.
        /// </summary>
        /// <returns>Positive bounds that are equal to the current bounds.</returns>
        public FloatingBounds ToPositiveBounds() {
            // (10, 5, 2, 8) becomes (2, 5, 10, 8).
            return new FloatingBounds(
                System.Math.Min(_left, _right),
                System.Math.Min(_top, _bottom),
                System.Math.Max(_left, _right),
                System.Math.Max(_top, _bottom));
        }

        /// <summary>
        ///     Converts the <see cref="FloatingBounds"/> to a WPF Rect.
        /// </summary>
        /// <returns>A <see cref="System.Windows.Rect"/> that is equivalent to the <see cref="FloatingBounds"/> value.</returns>
        public System.Windows.Rect ToWpfRectangle() {
            // The WPF Rect constructor throws on a negative width or height, so inverted bounds
            // fail here. ToPositiveBounds reorders the edges.
            return new System.Windows.Rect(Left, Top, Width, Height);
        }

        /// <summary>
        ///     Translates the bounds to a XML Schema string representation of a list of doubles.
        /// </summary>
        /// <returns>An XML string representation of the bounds value.</returns>
        public string ToXmlString() {
            double[] pointData = ToArray();
            // The written order must match the indices read in FromXmlString.
            return ArrayUtils.ArrayToString(pointData, d => d.ToXmlString(), " ");
        }

        /// <summary>
        ///     Inflates the bounds to contain a given point inside.
        /// </summary>
        /// <param name="x">The x-coordinate of the point to inflate the bounds.</param>
        /// <param name="y">The y-coordinate of the point to inflate the bounds.</param>
        /// <returns>The inflated bounds.</returns>
        public FloatingBounds UnionWith(double x, double y) {
            // Minimum is the identity here. Minimum.UnionWith(3, 4) gives (3, 4, 3, 4), so points
            // can be accumulated starting from it.
            return new FloatingBounds(
                System.Math.Min(_left, x),
                System.Math.Min(_top, y),
                System.Math.Max(_right, x),
                System.Math.Max(_bottom, y));
        }

        /// <summary>
        ///     Inflates the bounds to contain another bounds inside.
        /// </summary>
        /// <param name="other">The bounds to be united by the current.</param>
        /// <returns>The united bounds.</returns>
        public FloatingBounds UnionWith(FloatingBounds other) {
            // Minimum is the identity. Starting from Zero would also pull the origin into the
            // result.
            return new FloatingBounds(
              System.Math.Min(_left, other._left),
              System.Math.Min(_top, other._top),
              System.Math.Max(_right, other._right),
              System.Math.Max(_bottom, other._bottom));
        }

        /// <inheritdoc />
        public override Boolean Equals(Object obj) {
            // Any non-FloatingBounds object, including null, compares unequal.
            if (!(obj is FloatingBounds))
                return false;

            return Equals((FloatingBounds)obj);
        }

        /// <summary>
        ///     Determines whether the specified object is equal to the current FloatingBounds.
        /// </summary>
        /// <param name="other">Another FloatingBounds to compare to.</param>
        /// <returns>
        ///     <strong>true</strong> if the specified object is a FloatingBounds and has the same values as the
        ///     current bounds; otherwise, <strong>false</strong>.
        /// </returns>
        public bool Equals(FloatingBounds other) {
            // Each edge is compared within the AlmostEqual tolerance, so equality is not
            // transitive: a ≈ b and b ≈ c do not imply a ≈ c.
            return _left.AlmostEqual(other._left) &&
                _top.AlmostEqual(other._top)
                && _right.AlmostEqual(other._right) &&
                _bottom.AlmostEqual(other._bottom);
        }

        /// <inheritdoc />
        public override Int32 GetHashCode() {
            // XOR is symmetric, so (1, 2, 3, 4) and (2, 1, 3, 4) get the same hash.
            return _left.GetHashCode() ^ _top.GetHashCode()
              ^ _right.GetHashCode() ^ _bottom.GetHashCode();
        }

        /// <inheritdoc />
        public override String ToString() {
            // String.Format with no provider uses the current culture, so this text is for
            // display. ToXmlString is the parseable form.
            return String.Format("{0} [l = {1}; t = {2}; r = {3}; b = {4}; w = {5}; h = {6}]",
              GetType().Name, _left, _top, _right, _bottom, Width, Height);
        }
    }
}
