using System;
using System.Globalization;
using CalneDor.Core;

namespace CalneDor.Base {
    /// <summary>
    ///     Represents a rectangle of pixels by its left, top, right and bottom pixel; right and bottom
    ///     are included, so the bounds (2, 3, 2, 3) hold the one pixel (2, 3).
    /// </summary>
    public struct IntegerBounds : IEquatable<IntegerBounds> {
        /// <summary>
        ///     Returns the bounds (0, 0, 0, 0).
        /// </summary>
        public static readonly IntegerBounds Zero = new IntegerBounds(0, 0, 0, 0);

        private const string Delim = " ";

        private readonly int _left;
        private readonly int _top;
        private readonly int _right;
        private readonly int _bottom;

        /// <summary>
        ///     Initializes bounds by their edges; <paramref name="right"/> and <paramref name="bottom"/> are included.
        /// </summary>
        public IntegerBounds(int left, int top, int right, int bottom) {
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;
        }

        /// <summary>
        ///     Initializes bounds of the given size at (0, 0).
        /// </summary>
        public IntegerBounds(int width, int height)
            : this(0, 0, width - 1, height - 1) {
        }

        /// <summary>
        ///     Initializes bounds of the given size at (0, 0).
        /// </summary>
        public IntegerBounds(IntegerSize size)
            : this(size.Width, size.Height) {
        }

        /// <summary>
        ///     Initializes bounds of the given size at the given location.
        /// </summary>
        public IntegerBounds(IntegerPoint location, IntegerSize size)
            : this(location.X, location.Y, location.X + size.Width - 1, location.Y + size.Height - 1) {
        }

        public int Left {
            get { return _left; }
        }

        public int Top {
            get { return _top; }
        }

        public int Right {
            get { return _right; }
        }

        public int Bottom {
            get { return _bottom; }
        }

        /// <summary>
        ///     Gets the number of columns, right - left + 1.
        /// </summary>
        public int Width {
            get { return _right - _left + 1; }
        }

        /// <summary>
        ///     Gets the number of rows, bottom - top + 1.
        /// </summary>
        public int Height {
            get { return _bottom - _top + 1; }
        }

        public IntegerSize Size {
            get { return new IntegerSize(Width, Height); }
        }

        public IntegerPoint LeftTop {
            get { return new IntegerPoint(_left, _top); }
        }

        public IntegerPoint RightBottom {
            get { return new IntegerPoint(_right, _bottom); }
        }

        /// <summary>
        ///     Gets the number of pixels.
        /// </summary>
        public int Area {
            get { return Width * Height; }
        }

        /// <summary>
        ///     Gets a value indicating whether all edges are zero.
        /// </summary>
        public bool IsZero {
            get { return _left == 0 && _top == 0 && _right == 0 && _bottom == 0; }
        }

        /// <summary>
        ///     Gets a value indicating whether the bounds hold at least one pixel.
        /// </summary>
        public bool IsValid {
            get { return _left <= _right && _top <= _bottom; }
        }

        /// <summary>
        ///     Gets a value indicating whether the bounds hold pixels and lie at non-negative coordinates.
        /// </summary>
        public bool IsNonNegative {
            get { return _left >= 0 && _top >= 0 && IsValid; }
        }

        public static explicit operator FloatingBounds(IntegerBounds bounds) {
            return new FloatingBounds(bounds._left, bounds._top, bounds._right, bounds._bottom);
        }

        public static bool operator ==(IntegerBounds boundsA, IntegerBounds boundsB) {
            return boundsA.Equals(boundsB);
        }

        public static bool operator !=(IntegerBounds boundsA, IntegerBounds boundsB) {
            return !boundsA.Equals(boundsB);
        }

        /// <summary>
        ///     Converts an XML string written by <see cref="ToXmlString"/> ("left top right bottom") to bounds.
        /// </summary>
        public static IntegerBounds FromXmlString(string value) {
            Checks.CheckString(value);
            var edges = ArrayUtils.ArrayFromString(value, s => Int32.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture),
              Delim, StringSplitOptions.RemoveEmptyEntries);
            return new IntegerBounds(edges[0], edges[1], edges[2], edges[3]);
        }

        /// <summary>
        ///     Determines whether the pixel (x, y) lies inside.
        /// </summary>
        public bool Contains(int x, int y) {
            return x >= _left && x <= _right && y >= _top && y <= _bottom;
        }

        public bool Contains(IntegerPoint point) {
            return Contains(point.X, point.Y);
        }

        /// <summary>
        ///     Determines whether the other bounds lie wholly inside.
        /// </summary>
        public bool Contains(IntegerBounds other) {
            return other._left >= _left && other._right <= _right && other._top >= _top && other._bottom <= _bottom;
        }

        /// <summary>
        ///     Returns the bounds grown by <paramref name="amount"/> pixels on every side.
        /// </summary>
        public IntegerBounds Expand(int amount) {
            return new IntegerBounds(_left - amount, _top - amount, _right + amount, _bottom + amount);
        }

        /// <summary>
        ///     Returns the common pixels of both bounds; where they do not overlap the result is not <see cref="IsValid"/>.
        /// </summary>
        public IntegerBounds Intersect(IntegerBounds other) {
            return new IntegerBounds(System.Math.Max(_left, other._left), System.Math.Max(_top, other._top),
              System.Math.Min(_right, other._right), System.Math.Min(_bottom, other._bottom));
        }

        /// <summary>
        ///     Determines whether both bounds share at least one pixel.
        /// </summary>
        public bool IntersectsWith(IntegerBounds other) {
            return Intersect(other).IsValid;
        }

        /// <summary>
        ///     Returns the smallest bounds that hold both bounds.
        /// </summary>
        public IntegerBounds Union(IntegerBounds other) {
            return new IntegerBounds(System.Math.Min(_left, other._left), System.Math.Min(_top, other._top),
              System.Math.Max(_right, other._right), System.Math.Max(_bottom, other._bottom));
        }

        /// <summary>
        ///     Returns the bounds moved by the given amounts.
        /// </summary>
        public IntegerBounds Shift(int x, int y) {
            return new IntegerBounds(_left + x, _top + y, _right + x, _bottom + y);
        }

        /// <summary>
        ///     Returns the bounds as a GDI+ rectangle (location and size).
        /// </summary>
        public System.Drawing.Rectangle ToGdipRectangle() {
            return new System.Drawing.Rectangle(_left, _top, Width, Height);
        }

        /// <summary>
        ///     Translates the bounds to an XML string ("left top right bottom").
        /// </summary>
        public string ToXmlString() {
            return ArrayUtils.ArrayToString(new[] { _left, _top, _right, _bottom }, i => i.ToXmlString(), Delim);
        }

        /// <inheritdoc />
        public override bool Equals(Object obj) {
            return obj is IntegerBounds && Equals((IntegerBounds)obj);
        }

        public bool Equals(IntegerBounds other) {
            return _left == other._left && _top == other._top && _right == other._right && _bottom == other._bottom;
        }

        /// <inheritdoc />
        public override Int32 GetHashCode() {
            return _left ^ (_top << 8) ^ (_right << 16) ^ (_bottom << 24);
        }

        /// <inheritdoc />
        public override String ToString() {
            return String.Format("{0} [l = {1}; t = {2}; r = {3}; b = {4}; w = {5}; h = {6}]",
              GetType().Name, _left, _top, _right, _bottom, Width, Height);
        }
    }
}
