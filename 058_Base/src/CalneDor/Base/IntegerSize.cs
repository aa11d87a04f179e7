using System;
using System.Globalization;
using CalneDor.Core;

namespace CalneDor.Base {
    /// <summary>
    ///     Represents a size with integer width and height, e.g. of a picture in pixels.
    /// </summary>
    public struct IntegerSize : IEquatable<IntegerSize> {
        /// <summary>
        ///     Returns the size 0 × 0.
        /// </summary>
        public static readonly IntegerSize Zero = new IntegerSize(0, 0);

        private const string Delim = " ";

        private readonly int _width;
        private readonly int _height;

        /// <summary>
        ///     Initializes a new instance of the <see cref="IntegerSize"/> structure.
        /// </summary>
        public IntegerSize(int width, int height) {
            _width = width;
            _height = height;
        }

        public int Width {
            get { return _width; }
        }

        public int Height {
            get { return _height; }
        }

        /// <summary>
        ///     Gets the area, width × height.
        /// </summary>
        public int Area {
            get { return _width * _height; }
        }

        /// <summary>
        ///     Gets the length of the diagonal.
        /// </summary>
        public double Diagonal {
            get { return System.Math.Sqrt((double)_width * _width + (double)_height * _height); }
        }

        /// <summary>
        ///     Gets a value indicating whether width and height are zero.
        /// </summary>
        public bool IsZero {
            get { return _width == 0 && _height == 0; }
        }

        /// <summary>
        ///     Gets a value indicating whether width and height are non-negative.
        /// </summary>
        public bool IsNonNegative {
            get { return _width >= 0 && _height >= 0; }
        }

        /// <summary>
        ///     Gets a value indicating whether width and height are positive.
        /// </summary>
        public bool IsPositive {
            get { return _width > 0 && _height > 0; }
        }

        public static implicit operator FloatingSize(IntegerSize size) {
            return new FloatingSize(size._width, size._height);
        }

        public static bool operator ==(IntegerSize sizeA, IntegerSize sizeB) {
            return sizeA.Equals(sizeB);
        }

        public static bool operator !=(IntegerSize sizeA, IntegerSize sizeB) {
            return !sizeA.Equals(sizeB);
        }

        /// <summary>
        ///     Converts an XML string written by <see cref="ToXmlString"/> ("width height") to a size.
        /// </summary>
        public static IntegerSize FromXmlString(string value) {
            Checks.CheckString(value);
            var values = ArrayUtils.ArrayFromString(value, s => Int32.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture),
              Delim, StringSplitOptions.RemoveEmptyEntries);
            return new IntegerSize(values[0], values[1]);
        }

        /// <summary>
        ///     Translates the size to an XML string ("width height").
        /// </summary>
        public string ToXmlString() {
            return ArrayUtils.ArrayToString(new[] { _width, _height }, i => i.ToXmlString(), Delim);
        }

        /// <summary>
        ///     Returns the size as a GDI+ size.
        /// </summary>
        public System.Drawing.Size ToGdipSize() {
            return new System.Drawing.Size(_width, _height);
        }

        /// <inheritdoc />
        public override bool Equals(Object obj) {
            return obj is IntegerSize && Equals((IntegerSize)obj);
        }

        public bool Equals(IntegerSize other) {
            return _width == other._width && _height == other._height;
        }

        /// <inheritdoc />
        public override Int32 GetHashCode() {
            return _width.GetHashCode() ^ (_height.GetHashCode() << 16);
        }

        /// <inheritdoc />
        public override String ToString() {
            return String.Format("{0} [w = {1}; h = {2}]", GetType().Name, _width, _height);
        }
    }
}
