/*
 * Describes the target mosaic size, with each dimension given either as a factor applied to a
 * measured size or as an absolute count, plus a stored rounding mode. GetSize turns a measured
 * FloatingSize into the target size by multiplying relative dimensions and passing absolute ones
 * through unchanged. The rounding mode is not applied there. Equals compares all five fields
 * exactly, while AlmostEqual tolerates small differences in width and height. FromXml and ToXml
 * store the five fields as attributes of one element.
 */
using System;
using Checks = CalneDor.Core.Checks;
using System.Xml.Linq;
using CalneDor.Base;
using CalneDor.Core;
using MathNet.Numerics;

namespace CalneDor.Stitching
{
	/// <summary>
	/// Determines a size and measurement mode of the mosaic while an offline mosaic construction.
	/// The main idea is to decouple algorithmic dimension of the layout
	/// and actual dimension to be used in the mosaic construction.
	/// There are two ways how the dimension may be determined.
	/// The first way is to determine the dimension as some factor (of type <see cref="System.Double" />)
	/// multiplying algorithmic dimension obtained while mosaic borders measurement.
	/// The second way is to determine the dimension as absolute number (of type <see cref="System.Int32" />).
	/// The way is chosen for the height and for the width separately.
	/// </summary>
	public struct CanvasSize : IEquatable<CanvasSize>
	{
		/// <summary>
		/// Both factors are 1, so GetSize returns the measured size unchanged; IsDefault compares
		/// exactly against this value.
		/// </summary>
		public static readonly CanvasSize Default = new CanvasSize(1, 1, true, true, SizeRoundingMode.Floor);

		/// <summary>
		/// A const is needed because optional parameter defaults must be compile-time constants.
		/// </summary>
		private const SizeRoundingMode defaultRoundingMode = SizeRoundingMode.Floor;

		public const string XmlName = "CanvasSize";

		private const string isHeightRelativeXmlAttributeName = "isHeightRelative";

		private const string isWidthRelativeXmlAttributeName = "isWidthRelative";

		private const string heightXmlAttributeName = "height";

		private const string roundingModeXmlAttributeName = "roundingMode";

		private const string widthXmlAttributeName = "width";

		private readonly double height;

		private readonly bool isHeightRelative;

		private readonly bool isWidthRelative;

		private readonly SizeRoundingMode roundingMode;

		private readonly double width;

		#region Public instance properties

		public bool IsDefault
		{
			get
			{
				return Equals(Default);
			}
		}

		public bool IsHeightRelative
		{
			get
			{
				return isHeightRelative;
			}
		}

		public bool IsWidthRelative
		{
			get
			{
				return isWidthRelative;
			}
		}

		public double Height
		{
			get
			{
				return height;
			}
		}

		public SizeRoundingMode RoundingMode
		{
			get
			{
				return roundingMode;
			}
		}

		public double Width
		{
			get
			{
				return width;
			}
		}
		#endregion
		#region Constructors and destructor

		/// <summary>
		/// Uses one factor for both dimensions; for example, 0.5 maps a measured 2000×1000 to
		/// 1000×500.
		/// </summary>
		public CanvasSize(double relativeSize, SizeRoundingMode roundingMode = defaultRoundingMode)
			: this(relativeSize, relativeSize, true, true, roundingMode)
		{ }

		/// <summary>
		/// The ints are widened to double and must each be at least 1.
		/// </summary>
		public CanvasSize(int absoluteWidth, int absoluteHeight, SizeRoundingMode roundingMode = defaultRoundingMode)
			: this(absoluteWidth, absoluteHeight, false, false, roundingMode)
		{ }

		/// <summary>
		/// Relative dimensions get a range check bounded by 0 and 1. Absolute dimensions get a
		/// plain double check and must be at least 1. The rounding mode is not checked.
		/// </summary>
		public CanvasSize(double width, double height, bool isWidthRelative, bool isHeightRelative, SizeRoundingMode roundingMode = defaultRoundingMode)
		{
			if (isWidthRelative)
			{
				Checks.CheckDouble(width, 0, 1, false);
			}
			else
			{
				Checks.CheckDouble(width);
				// An absolute width of 0 or 0.5 fails here.
				Checks.CheckTrue(width >= 1);
			};

			if (isHeightRelative)
			{
				Checks.CheckDouble(height, 0, 1, false);
			}
			else
			{
				Checks.CheckDouble(height);
				Checks.CheckTrue(height >= 1);
			};

			this.width = width;
			this.height = height;
			this.isWidthRelative = isWidthRelative;
			this.isHeightRelative = isHeightRelative;
			this.roundingMode = roundingMode;
		}
		#endregion
		#region Operators

		public static bool operator ==(CanvasSize mosaicSizeA, CanvasSize mosaicSizeB)
		{
			return mosaicSizeA.Equals(mosaicSizeB);
		}

		public static bool operator !=(CanvasSize mosaicSizeA, CanvasSize mosaicSizeB)
		{
			return !mosaicSizeA.Equals(mosaicSizeB);
		}
		#endregion
		#region Other methods

		/// <summary>
		/// Uses MathNet's Precision.AlmostEqual for width and height, so 0.5 and 0.5000000000000001
		/// match here but not in Equals; the flags and rounding mode must still match exactly.
		/// </summary>
		public bool AlmostEqual(CanvasSize other)
		{
			return ((isWidthRelative == other.isWidthRelative)
				&& (isHeightRelative == other.isHeightRelative)
				&& Precision.AlmostEqual(width, other.width)
				&& Precision.AlmostEqual(height, other.height)
				&& (roundingMode == other.roundingMode));
		}

		/// <summary>
		/// Null and boxed values of other types give false.
		/// </summary>
		public override bool Equals(Object obj)
		{
			return (obj == null) ? false : ((obj is CanvasSize) ? Equals((CanvasSize)obj) : false);
		}

		public override int GetHashCode()
		{
			// XORs the field hashes. Values that Equals treats as equal hash alike, and collisions
			// such as swapped width and height are resolved by Equals.
			return width.GetHashCode() ^ height.GetHashCode() ^ isWidthRelative.GetHashCode() ^ isHeightRelative.GetHashCode() ^ roundingMode.GetHashCode();
		}

		/// <summary>
		/// For example, a relative width of 0.5 and an absolute height of 600 applied to 1920×1080
		/// give 960×600; results can be fractional, since no rounding is done here.
		/// </summary>
		public FloatingSize GetSize(FloatingSize sizeSource)
		{
			var aWidth = IsWidthRelative ? (sizeSource.Width * Width) : (Width);
			var aHeight = IsHeightRelative ? (sizeSource.Height * Height) : (Height);

			return new FloatingSize(aWidth, aHeight);
		}

		public override string ToString()
		{
			return String.Format("{{{0}: Width = {1}; IsWidthRelative = {2}; Height = {3}; IsHeightRelative = {4}; roundingMode = {5}}}",
				GetType().FullName, width, isWidthRelative, height, isHeightRelative, roundingMode);
		}
		#endregion
		#region IEquatable<CanvasSize> members

		/// <summary>
		/// Uses exact double comparison, so a width computed as 0.1 + 0.2 differs from 0.3.
		/// </summary>
		public bool Equals(CanvasSize other)
		{
			return ((isWidthRelative == other.isWidthRelative)
				&& (isHeightRelative == other.isHeightRelative)
				&& width.Equals(other.width)
				&& height.Equals(other.height)
				&& (roundingMode == other.roundingMode));
		}
		#endregion
		#region XML serialization

		/// <summary>
		/// All five attributes are required, and values pass through the full constructor, so the
		/// same range checks apply to read data.
		/// </summary>
		public static CanvasSize FromXml(XElement element)
		{
			Checks.CheckNotNull(element);

			var aWidth = XmlConversions.ToDouble(element.Attribute(widthXmlAttributeName).Value);
			var aHeight = XmlConversions.ToDouble(element.Attribute(heightXmlAttributeName).Value);
			var aIsWidthRelative = XmlConversions.ToBoolean(element.Attribute(isWidthRelativeXmlAttributeName).Value);
			var aIsHeightRelative = XmlConversions.ToBoolean(element.Attribute(isHeightRelativeXmlAttributeName).Value);
			// Parses the enum from its name, matching RoundingMode.ToString in ToXml.
			var aRoundingMode = XmlConversions.ToEnum<SizeRoundingMode>(element.Attribute(roundingModeXmlAttributeName).Value);

			return new CanvasSize(aWidth, aHeight, aIsWidthRelative, aIsHeightRelative, aRoundingMode);
		}

		public XElement ToXml()
		{
			// Attributes are looked up by name when read, so their order here does not matter.
			return new XElement(XmlName,
				new XAttribute(widthXmlAttributeName, XmlConversions.ToXmlString(Width)),
				new XAttribute(heightXmlAttributeName, XmlConversions.ToXmlString(Height)),
				new XAttribute(isWidthRelativeXmlAttributeName, XmlConversions.ToXmlString(IsWidthRelative)),
				new XAttribute(isHeightRelativeXmlAttributeName, XmlConversions.ToXmlString(IsHeightRelative)),
				new XAttribute(roundingModeXmlAttributeName, RoundingMode.ToString()));
		}
		#endregion
	}
}
