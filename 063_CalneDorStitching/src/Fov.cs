/*
 * Stores a camera field of view as an immutable angle in radians, tagged by the direction it
 * measures. The direction sets the upper limit: 2π for horizontal and π for circular, diagonal and
 * vertical. The constructor and FromXml validate through IsValid, which allows zero, so Empty
 * (diagonal, 0) can be built. Equality is exact, and AlmostEqual compares the value with a
 * tolerance.
 */
using System;
using CalneDor.Base.Math;
using CalneDor.Core;
using MathNet.Numerics;
using System.Xml.Linq;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Represents the angle of a camera's frustrum.
    /// </summary>
    public struct Fov : IEquatable<Fov>
    {
        #region Constants

        public const FovType DefaultType = FovType.Diagonal;

        public const double MaximumValueCircular = Math.PI;

        public const double MaximumValueDiagonal = Math.PI;

        public const double MaximumValueHorizontal = 2 * Math.PI;

        public const double MaximumValueVertical = Math.PI;

        public const double ValueEmpty = 0.0;

        public const string XmlName = "Fov";
        private const string XmlType = "type";
        private const string XmlValue = "value";

        #endregion

        #region Fields

        public static readonly Fov Empty = new Fov(DefaultType, ValueEmpty);

        public static readonly Fov MaximumCircular = new Fov(FovType.Circular, MaximumValueCircular);

        public static readonly Fov MaximumDiagonal = new Fov(FovType.Diagonal, MaximumValueDiagonal);

        public static readonly Fov MaximumHorizontal = new Fov(FovType.Horizontal, MaximumValueHorizontal);

        public static readonly Fov MaximumVertical = new Fov(FovType.Vertical, MaximumValueVertical);

        private readonly FovType _type;
        private readonly double _value;

        #endregion

        #region Properties

        public bool IsEmpty
        {
            // Exact comparison with diagonal zero, so a horizontal field of view of zero is not
            // empty.
            get { return Equals(Empty); }
        }

        public FovType Type
        {
            get { return _type; }
        }

        public double Value
        {
            get { return _value; }
        }

        public double ValueDegrees
        {
            get { return MathUtils.ConvertAngleToDegrees(Value); }
        }

        #endregion

        static Fov()
        {
            // Runs the licence check once, when the runtime initializes this type.
            Licensing.Checks.CheckLicense(Licensing.LicenseId.Productive);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Fov(FovType type, double value)
        {
            // Construction allows zero, and any invalid type or value fails the check.
            Checks.CheckTrue(IsValid(type,
                                     value,
                                     true));

            _type = type;
            _value = value;
        }

        public static double GetMaximumExtent(FovType type)
        {
            switch (type)
            {
                case FovType.Circular:
                    return MaximumValueCircular;

                    case FovType.Diagonal:
                    return MaximumValueDiagonal;

                    case FovType.Horizontal:
                    return MaximumValueHorizontal;

                    case FovType.Vertical:
                    return MaximumValueVertical;

                default:
                    // Enum values outside the four known directions throw, so IsValid also throws
                    // for them instead of returning false.
                    throw new ApplicationException(string.Format("Unknow FOV type: {0}", type));
            }
        }

        /// <summary>
        /// Accepts finite values from 0 up to the limit for the type, with zero only when
        /// allowEmpty is set. For example, 4.0 is valid for horizontal (limit about 6.28) but not
        /// for vertical (limit about 3.14).
        /// </summary>
        public static bool IsValid(FovType type, double value, bool allowEmpty = false)
        {
            // Pre-Conditions - fast code
            if (double.IsInfinity(value))
                return false;

            if (double.IsNaN(value))
                return false;

            if (!allowEmpty && value.Equals(ValueEmpty))
                return false;

            // Main implementation
            if (value >= ValueEmpty)
                return value <= GetMaximumExtent(type);

            return false;
        }

        public bool AlmostEqual(Fov other)
        {
            // The types must match exactly; only the angle uses a tolerance.
            return this._type == other._type &&
                   Precision.AlmostEqual(_value, other._value);
        }

        #region IEquatable<Fov> Members

        public override bool Equals(object obj)
        {
            if (obj is Fov)
            {
                return Equals((Fov) obj);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals(Fov) compares.
            return _type.GetHashCode() ^ _value.GetHashCode();
        }

        #endregion

        /// <summary>
        /// <see cref="Object.ToString"/>
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {{ {1}; {2} }}",
                                 GetType().FullName,
                                 Type,
                                 Value);
        }

        #region IEquatable<Fov> Members

        public bool Equals(Fov other)
        {
            // Exact floating-point comparison; use AlmostEqual for computed angles.
            return this._type == other._type && this._value == other._value;
        }

        #endregion

        #region IXml<Fov> Members

        public static Fov FromXml(XElement element)
        {
            // Preconditions
            Checks.CheckNotNull(element);

            // Assemble
            var type = Core.XmlConversions.ToEnum<FovType>(element.Attribute(XmlType).Value);
            double value = Core.XmlConversions.ToDouble(element.Attribute(XmlValue).Value);

            // Assemble and return
            var result = new Fov(type, value);

            return result;
        }

        public XElement ToXml()
        {
            var result = new XElement(XmlName,
                                      new XAttribute(XmlType, Type.ToString()),
                                      new XAttribute(XmlValue, Core.XmlConversions.ToXmlString(Value)));

            return result;
        }

        #endregion
    }
}
