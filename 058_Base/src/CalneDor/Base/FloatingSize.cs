using System;
using MathNet.Numerics;

namespace CalneDor.Base {
    /// <summary>
    ///     Represents a size with floating point width and height.
    /// </summary>
    public struct FloatingSize : IEquatable<FloatingSize> {
        /// <summary>
        ///     Returns the size 0 × 0.
        /// </summary>
        public static readonly FloatingSize Zero = new FloatingSize(0, 0);

        private readonly double _width;
        private readonly double _height;

        public FloatingSize(double width, double height) {
            _width = width;
            _height = height;
        }

        public double Width {
            get { return _width; }
        }

        public double Height {
            get { return _height; }
        }

        /// <summary>
        ///     Gets a value indicating whether width and height are (almost) zero.
        /// </summary>
        public bool IsZero {
            get { return Equals(Zero); }
        }

        /// <summary>
        ///     Produces an explicit cast to <see cref="IntegerSize"/>; the casts truncate toward zero.
        /// </summary>
        public static explicit operator IntegerSize(FloatingSize size) {
            return new IntegerSize((int)size._width, (int)size._height);
        }

        /// <summary>
        ///     Returns the size with width and height rounded to whole numbers.
        /// </summary>
        public FloatingSize Round() {
            return new FloatingSize(System.Math.Round(_width), System.Math.Round(_height));
        }

        public static bool operator ==(FloatingSize sizeA, FloatingSize sizeB) {
            return sizeA.Equals(sizeB);
        }

        public static bool operator !=(FloatingSize sizeA, FloatingSize sizeB) {
            return !sizeA.Equals(sizeB);
        }

        /// <inheritdoc />
        public override bool Equals(Object obj) {
            return obj is FloatingSize && Equals((FloatingSize)obj);
        }

        /// <summary>
        ///     Compares width and height within the AlmostEqual tolerance, like <see cref="FloatingBounds"/>.
        /// </summary>
        public bool Equals(FloatingSize other) {
            return _width.AlmostEqual(other._width) && _height.AlmostEqual(other._height);
        }

        /// <inheritdoc />
        public override Int32 GetHashCode() {
            return _width.GetHashCode() ^ _height.GetHashCode();
        }

        /// <inheritdoc />
        public override String ToString() {
            return String.Format("{0} [w = {1}; h = {2}]", GetType().Name, _width, _height);
        }
    }
}
