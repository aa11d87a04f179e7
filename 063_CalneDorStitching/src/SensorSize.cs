/*
 * Describes a camera sensor's width and height in a given unit, as an immutable value type that
 * also serves as a set of standard format presets. Values come from the checked constructor, from
 * a diagonal plus aspect ratio, or from XML produced by ToXml, and every path ends in the
 * constructor's non-negative checks. Equality is exact and unit-sensitive, AlmostEqual adds
 * tolerance, and IsEmpty and AspectRatio rely on the Empty preset.
 */
using CalneDor.Base.Math;
using Checks = CalneDor.Core.Checks;
using MathNet.Numerics;
using System;
using System.Xml.Linq;
using CalneDor.Core;
using CalneDor.Base;


namespace CalneDor.Stitching
{
    public struct SensorSize : IEquatable<SensorSize>
    {
        public static readonly SensorSize ApsC = new SensorSize(23.6, 15.7, SizeUnit.Millimeter);

        public static readonly SensorSize ApsH = new SensorSize(28.7, 19, SizeUnit.Millimeter);

        /// <summary>
        /// Empty uses Pixel as its unit, so a zero size in millimeters is not empty under IsEmpty.
        /// </summary>
        public static readonly SensorSize Empty = new SensorSize(0, 0, SizeUnit.Pixel);

        //Format 70 mm
        //http://de.wikipedia.org/wiki/Imax
        public static readonly SensorSize Imax = new SensorSize(87.91, 70.41, SizeUnit.Millimeter);

        public static readonly SensorSize Inch = new SensorSize(18.56, 13.2, SizeUnit.Millimeter);

        public static readonly SensorSize FullFrame = new SensorSize(36, 24, SizeUnit.Millimeter);

        /// <summary>
        /// Bounds valid aspect ratios on both sides, from 1/AspectRatioMax (1e-6) up to 1e6.
        /// </summary>
        private const double AspectRatioMax = 1e6;

        /// <summary>
        /// The element name and the three attribute names below are shared by ToXml and FromXml, so
        /// renaming one changes the XML format in both directions.
        /// </summary>
        public const string XmlName = "SensorSize";

        private const string HeightAttribute = "height";
        private const string UnitAttribute = "unit";
        private const string WidthAttribute = "width";

        private readonly double _height;
        private readonly SizeUnit _unit;
        private readonly double _width;

        public double AspectRatio
        {
            get
            {
                // Only a size equal to Empty, including its Pixel unit, is rejected here, so other
                // zero-height sizes still reach the division.
                if (IsEmpty)
                {
                    throw new InvalidOperationException(ResourceStrings.State_SensorSizeEmpty);
                }

                return Width/Height;
            }
        }

        public double Diagonal
        {
            get { return MathUtils.Norm(Width, Height); }
        }

        public double ExtentDiagonal
        {
            // Extents are half-lengths measured from the centre, e.g. FullFrame 36 x 24 gives
            // horizontal 18 and vertical 12.
            get { return Diagonal/2; }
        }

        public double ExtentHorizontal
        {
            get { return Width/2; }
        }

        public double ExtentVertical
        {
            get { return Height/2; }
        }

        /// <summary>
        ///     Height of the size.
        /// </summary>
        public double Height
        {
            get { return _height; }
        }

        /// <summary>
        ///     Returns whether the <see cref="SensorSize" /> is empty.
        /// </summary>
        public bool IsEmpty
        {
            // Compares width, height and unit exactly, so 0 x 0 in any unit other than Pixel is
            // not empty.
            get { return Equals(Empty); }
        }

        /// <summary>
        ///     Gets the <see cref="SizeUnit" /> of the <see cref="SensorSize" />.
        /// </summary>
        public SizeUnit SizeUnit
        {
            get { return _unit; }
        }

        /// <summary>
        ///     Width of the size.
        /// </summary>
        public double Width
        {
            get { return _width; }
        }

        static SensorSize()
        {
            CalneDor.Licensing.Checks.CheckLicense(60);
        }

        public SensorSize(FloatingSize size, SizeUnit sizeUnit)
            : this(size.Width, size.Height, sizeUnit)
        {
        }

        //---------------------------------------------------------------------
        /// <summary>
        ///     Initializes a new instance of the <see cref="SensorSize" /> class.
        /// </summary>
        /// <param name="width">
        ///     Width of the <see cref="SensorSize" />.
        /// </param>
        /// <param name="height">
        ///     Height of the <see cref="SensorSize" />.
        /// </param>
        /// <param name="sizeUnit">
        ///     The size unit of the <see cref="SensorSize" />.
        /// </param>
        public SensorSize(double width, double height, SizeUnit sizeUnit)
        {
            // Zero is accepted for either side, and negative values are rejected.
            Checks.CheckDouble(width);
            Checks.CheckTrue(width >= 0);

            Checks.CheckDouble(height);
            Checks.CheckTrue(height >= 0);

            _width = width;
            _height = height;
            _unit = sizeUnit;
        }

        public static SensorSize FromDiagonalSize(double diagonal, double aspectRatio, SizeUnit sizeUnit)
        {
            Checks.CheckDouble(diagonal);
            Checks.CheckTrue(diagonal >= 0);

            Checks.CheckTrue(IsValidAspectRatio(aspectRatio));

            double width;
            double height;

            // A diagonal within MathNet's tolerance of zero skips the conversion and yields 0 x 0
            // in the requested unit, which is Empty only when that unit is Pixel.
            if (!diagonal.AlmostEqual(0))
            {
                MathUtils.ConvertSizeFromDiagonal(diagonal, aspectRatio, out width, out height);
            }
            else
            {
                width = 0;
                height = 0;
            }

            return new SensorSize(width, height, sizeUnit);
        }

        /// <summary>
        ///     Returns whether the specified value is a valid ratio of width and height.
        /// </summary>
        /// <param name="aspectRatio">
        ///     The aspect ratio.
        /// </param>
        /// <returns>
        ///     <c>true</c> if the value is between min and max values; otherwise, false.
        /// </returns>
        /// <remarks>
        ///     Must be greater or equal than 1e-6 and less or equal than 1e6
        /// </remarks>
        public static bool IsValidAspectRatio(double aspectRatio)
        {
            if (double.IsInfinity(aspectRatio))
            {
                return false;
            }

            // Needed because NaN fails both range comparisons below and would otherwise return
            // true.
            if (double.IsNaN(aspectRatio))
            {
                return false;
            }

            if (aspectRatio < 1/AspectRatioMax)
            {
                return false;
            }

            if (aspectRatio > AspectRatioMax)
            {
                return false;
            }

            return true;
        }

        public bool AlmostEqual(SensorSize other)
        {
            // No unit conversion takes place, so equal sizes in different units never match; sides
            // are compared with MathNet's tolerance-based AlmostEqual.
            if (_unit == other._unit)
            {
                if (_height.AlmostEqual(other._height))
                {
                    return _width.AlmostEqual(other._width);
                }
            }

            return false;
        }

        //---------------------------------------------------------------------
        public override bool Equals(object obj)
        {
            // Boxed values of other types, and null, are rejected before the unboxing cast.
            if (!(obj is SensorSize))
            {
                return false;
            }

            return Equals((SensorSize) obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same three fields that Equals compares exactly, so equal values hash
            // equally.
            return _height.GetHashCode() ^ _unit.GetHashCode() ^ _width.GetHashCode();
        }

        public override string ToString()
        {
            // The format string from resources receives the full type name, width, height and
            // unit, in that order.
            return String.Format(ResourceStrings.SensorSizeToString, GetType().FullName, Width, Height, SizeUnit);
        }

        public bool Equals(SensorSize other)
        {
            // Exact floating-point comparison; use AlmostEqual for values that come from
            // arithmetic such as FromDiagonalSize.
            if (_height == other._height)
            {
                if (_unit == other._unit)
                {
                    return _width == other._width;
                }
            }

            return false;
        }
        //---------------------------------------------------------------------

        public static SensorSize FromXml(XElement element)
        {
            Checks.CheckNotNull(element);
            // A missing attribute makes Attribute return null and reading Value throws, and parsed
            // values still pass through the constructor's non-negative checks.
            double width = XmlConversions.ToDouble(element.Attribute(WidthAttribute).Value);
            double height = XmlConversions.ToDouble(element.Attribute(HeightAttribute).Value);
            SizeUnit unit = XmlConversions.ToEnum<SizeUnit>(element.Attribute(UnitAttribute).Value);
            return new SensorSize(width, height, unit);
        }

        public XElement ToXml()
        {
            return new XElement(
                XmlName,
                new XAttribute(WidthAttribute, XmlConversions.ToXmlString(Width)),
                new XAttribute(HeightAttribute, XmlConversions.ToXmlString(Height)),
                new XAttribute(UnitAttribute, SizeUnit.ToString())
                );
        }
    }
}
