/*
 * Stores a field of view as a horizontal and a vertical angle in radians, each centred on zero,
 * together with its half-extents. The constructor bounds the horizontal angle to 2π and the
 * vertical angle to π, and precomputes the extents as half of each. Contains and Clamp turn a
 * point into spherical angles with Projection, then test or limit those angles against the
 * symmetric window of ±extent. Equality is exact on the two full angles, and XML stores only those
 * two.
 */
using System;
using CalneDor.Base.Math;
using CalneDor.Core;
using MathNet.Numerics;
using System.Xml.Linq;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Represents the size of the field of view as a couple of angles over each dimension.
    /// </summary>
    public struct FovSize : IEquatable<FovSize>
    {
        #region Constants

        /// <summary>
        /// π
        /// </summary>
        public const double MaximumExtentHorizontal = 0.5 * MaximumHorizontal;

        /// <summary>
        /// π/3
        /// </summary>
        public const double MaximumExtentPlanar = MaximumPlanar/2;

        /// <summary>
        /// π/2
        /// </summary>
        public const double MaximumExtentVertical = 0.5 * MaximumVertical;

        /// <summary>
        /// 2 * π
        /// </summary>
        public const double MaximumHorizontal = 2 * Math.PI;

        /// <summary>
        /// 2/3 * π
        /// </summary>
        public const double MaximumPlanar = 2 * MaximumVertical/3;

        /// <summary>
        /// π
        /// </summary>
        public const double MaximumVertical = Math.PI;

        public const string XmlName = "FovSize";
        private const string XmlHorizontal = "horizontal";
        private const string XmlVertical = "vertical";

        #endregion

        #region Fields

        /// <summary>
        /// Zero in both directions; IsEmpty compares against it exactly.
        /// </summary>
        public static readonly FovSize Empty = new FovSize(0.0, 0.0);

        /// <summary>
        /// Half-angles derived in the constructor; they are not serialized or compared, because
        /// they always follow from the full angles.
        /// </summary>
        private readonly double _extentHorizontal;
        private readonly double _extentVertical;
        private readonly double _horizontal;
        private readonly double _vertical;

        #endregion

        #region Properties

        public double ExtentHorizontal
        {
            get { return _extentHorizontal; }
        }

        public double ExtentVertical
        {
            get { return _extentVertical; }
        }

        public double Horizontal
        {
            get { return _horizontal; }
        }

        public double HorizontalDegrees
        {
            get { return MathUtils.ConvertAngleToDegrees(Horizontal); }
        }

        public double Vertical
        {
            get { return _vertical; }
        }

        public double VerticalDegrees
        {
            get { return MathUtils.ConvertAngleToDegrees(Vertical); }
        }

        public bool IsEmpty
        {
            get { return Equals(Empty); }
        }

        #endregion

        static FovSize()
        {
            Licensing.Checks.CheckLicense(Licensing.LicenseId.Productive);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public FovSize(double horizontal, double vertical)
        {
            // Both angles are range-checked against 0 and their maximum; nothing else validates
            // them, and FromXml relies on this.
            Checks.CheckDouble(horizontal, 0.0, MaximumHorizontal, false);
            Checks.CheckDouble(vertical, 0.0, MaximumVertical, false);

            _horizontal = horizontal;
            _vertical = vertical;

            // Half-extents give a window centred on zero: FovSize(π, π/2) covers horizontal angles
            // ±π/2 and vertical angles ±π/4.
            _extentHorizontal = horizontal/2.0;
            _extentVertical = vertical/2.0;
        }

        #region Predicates

        /// <summary>
        /// Return 'true' if the {theirs} and the {this} value are equal.
        /// </summary>
        public bool AlmostEqual(FovSize other)
        {
            return Precision.AlmostEqual(_horizontal, other._horizontal) &&
                   Precision.AlmostEqual(_vertical, other._vertical);
        }

        public Point Clamp(Point point)
        {
            double x, y;
            // x is the horizontal angle and y the vertical one, as in Contains.
            Projection.ToSphericalCoordinates(point, out x, out y);

            // A point already inside the window is returned as the same instance.
            if (x >= -_extentHorizontal && x <= _extentHorizontal)
                if (y >= -_extentVertical && y <= _extentVertical)
                    return point;

            // Each angle is limited on its own axis: with a horizontal extent of π/2, an angle of
            // 2.0 becomes about 1.571, while a vertical angle that is inside stays the same.
            x = x.Clamp(-_extentHorizontal, _extentHorizontal);
            y = y.Clamp(-_extentVertical, _extentVertical);

            // The clamped result is a new point rebuilt by Projection from the two angles.
            return Projection.FromSphericalCoordinates(x, y);
        }

        /// <summary>
        /// Returns 'true' if the specified point is inside of this FOV size.
        /// </summary>
        public bool Contains(Point point)
        {
            double phi, theta;
            Projection.ToSphericalCoordinates(point, out phi, out theta);

            return Contains(phi, theta);
        }

        public bool Contains(double phi, double theta)
        {
            // All four bounds are inclusive, so an angle exactly at ±extent counts as inside.
            if (phi >= -_extentHorizontal)
                if (phi <= _extentHorizontal)
                    if (theta >= -_extentVertical)
                        return theta <= _extentVertical;

            return false;
        }

        #endregion

        #region Equality for Dictionary

        public override bool Equals(object obj)
        {
            if (obj is FovSize)
            {
                return Equals((FovSize) obj);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // XOR of the hashes of the two fields that Equals(FovSize) compares.
            return _horizontal.GetHashCode() ^ _vertical.GetHashCode();
        }

        #endregion

        /// <summary>
        /// <see cref="Object.ToString"/>
        /// </summary>
        public override string ToString()
        {
            string result = string.Format("{0} {{ {1}; {2} }}",
                                          GetType().FullName,
                                          Horizontal,
                                          Vertical);

            return result;
        }

        #region IEquatable<FovSize> Members

        public bool Equals(FovSize other)
        {
            // Exact comparison of the full angles only; the extents follow from them.
            if (_horizontal.Equals(other._horizontal))
                if (_vertical.Equals(other._vertical))
                    return true;

            return false;
        }

        #endregion

        #region IXml<FovSize> Members

        public static FovSize FromXml(XElement element)
        {
            // Preconditions
            Checks.CheckNotNull(element);

            // Assemble
            double horizontal = Core.XmlConversions.ToDouble(element.Attribute(XmlHorizontal).Value);
            double vertical = Core.XmlConversions.ToDouble(element.Attribute(XmlVertical).Value);

            // Return 
            var result = new FovSize(horizontal, vertical);

            return result;
        }

        public XElement ToXml()
        {
            var result = new XElement(XmlName,
                                      new XAttribute(XmlHorizontal, Core.XmlConversions.ToXmlString(Horizontal)),
                                      new XAttribute(XmlVertical, Core.XmlConversions.ToXmlString(Vertical)));

            return result;
        }

        #endregion
    }
}
