using System;
using System.Linq;
using System.Windows.Media;
using CalneDor.Core;

namespace CalneDor.Base.ColorManagement
{
	/// <summary>
	/// Channels are held as int, not ushort, so arithmetic results may fall outside 0..65535 until
	/// Clamp is called. Casts in ToArray and ToColor8 do not clamp.
	/// </summary>
	public sealed class Color16 : Color
	{
		public int Component1;
		public int Component2;
		public int Component3;

		/// <summary>
		/// Initializes a new instance of the <see cref="Color16"/> class.
		/// </summary>
		/// <param name="value"></param>
		public Color16(int value, ColorSpace colorSpace = ColorSpace.Undefined)
			: this(value, value, value, colorSpace)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Color16"/> class.
		/// </summary>
		/// <param name="colorSpace"></param>
		public Color16(ColorSpace colorSpace = ColorSpace.Undefined)
			: base(colorSpace)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Color16"/> class.
		/// </summary>
		public Color16(int v1, int v2, int v3, ColorSpace colorSpace = ColorSpace.Undefined)
			: base(colorSpace)
		{
			Component1 = v1;
			Component2 = v2;
			Component3 = v3;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Color16"/> class.
		/// </summary>
		/// <param name="color"></param>
		public Color16(Color16 color)
			: base(color.ColorSpace)
		{
			// The colour space is copied along with the channels.
			Component1 = color.Component1;
			Component2 = color.Component2;
			Component3 = color.Component3;
		}

		/// <summary>
		/// Clamps the specified color.
		/// </summary>
		/// <param name="color"></param>
		public static void Clamp(Color16 color)
		{
			// This clamps in place. The instance Clamp() override leaves the original untouched.
			color.Component1 = System.Math.Min(System.Math.Max(color.Component1, 0), 65535);
			color.Component2 = System.Math.Min(System.Math.Max(color.Component2, 0), 65535);
			color.Component3 = System.Math.Min(System.Math.Max(color.Component3, 0), 65535);
		}

		/// <summary>
		/// Returns the distance between 2 points in a 3D cartesian coordinate system.
		/// </summary>
		/// <param name="colorA"></param>
		/// <param name="colorB"></param>
		/// <returns></returns>
		[CLSCompliant(false)]
		public static double GetDistance(Color16 colorA, Color16 colorB)
		{
			// The squares are summed as long because three squared full-range differences exceed
			// int.MaxValue. Black to white is sqrt(3 * 65535²), about 113510.
			long v1 = colorA.Component1 - colorB.Component1;
			long v2 = colorA.Component2 - colorB.Component2;
			long v3 = colorA.Component3 - colorB.Component3;

			return System.Math.Sqrt(v1*v1 + v2*v2 + v3*v3);
		}

		/// <summary>
		/// Multiplies projections of source color to unit vector with rotated 3D an orthonormal basis built on the specified color matrix.
		/// </summary>
		/// <param name="sourceColor"></param>
		/// <param name="matrix"></param>
		/// <param name="targetColor"></param>
		public static void Multiply(Color16 sourceColor, ColorMatrix matrix, ref Color16 targetColor)
		{
			// The colour acts as a row vector, so target channel n takes column n of the matrix
			// (M1n, M2n, M3n). The result is rounded but not clamped.
			targetColor.Component1 = (int) System.Math.Round(sourceColor.Component1*matrix.M11 + sourceColor.Component2*matrix.M21 + sourceColor.Component3*matrix.M31);
			targetColor.Component2 = (int) System.Math.Round(sourceColor.Component1*matrix.M12 + sourceColor.Component2*matrix.M22 + sourceColor.Component3*matrix.M32);
			targetColor.Component3 = (int) System.Math.Round(sourceColor.Component1*matrix.M13 + sourceColor.Component2*matrix.M23 + sourceColor.Component3*matrix.M33);
		}

		/// <summary>
		/// Maps the value in the range 0...65535 in a circular manner, i.e. preserving the continuity.
		/// </summary>
		/// <param name="value"></param>
		public static void Rotate(ref long value)
		{
			// The wrap uses 65535, not 65536: -1 becomes 65534 and 65536 becomes 1. Only one wrap
			// is applied, so values below -65535 or above 131070 stay out of range.
			if (value < 0)
				value = 65535 + value;
			else if (value > 65535)
				value = value - 65535;
		}

		/// <summary>
		/// Creates a clone of this instance, where the values are clamped to their valid range.
		/// </summary>
		/// <returns></returns>
		public override Color Clamp()
		{
			// The copy keeps the colour space and is clamped, while this instance keeps its raw
			// values.
			var newColor = new Color16(this);
			Clamp(newColor);

			return newColor;
		}

		/// <summary>
		/// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public override bool Equals(Color other)
		{
			// Only the channels are compared. ColorSpace is ignored, and a colour of another
			// subclass is never equal, even if it represents the same value.
			var otherColor = other as Color16;

			if (otherColor == null)
			{
				return false;
			}

			if (Component1 != otherColor.Component1)
			{
				return false;
			}

			if (Component2 != otherColor.Component2)
			{
				return false;
			}

			return Component3 == otherColor.Component3;
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
		/// </returns>
		public override int GetHashCode()
		{
			// XOR ignores channel order, so (1,2,3) and (3,2,1) collide, and a grey (v,v,v) hashes
			// to v. Like Equals, it ignores ColorSpace.
			return Component1.GetHashCode() ^ Component2.GetHashCode() ^ Component3.GetHashCode();
		}

		/// <summary>
		/// Converts this color to 24 bit color.
		/// </summary>
		/// <returns></returns>
		[CLSCompliant(false)]
		public override Color8 ToColor8()
		{
			// Division truncates, as in the 16-to-8 lookup table. Out-of-range channels wrap in
			// the byte cast: 70000 / 257 = 272 becomes 16. The colour space is not passed on.
			return new Color8((byte) (Component1/257), (byte) (Component2/257), (byte) (Component3/257));
		}

		/// <summary>
		/// Creates a copy of this color.
		/// </summary>
		/// <returns></returns>
		public override Color16 ToColor16()
		{
			return new Color16(this);
		}

		/// <summary>
		/// Converts this color to 32 bit FP color.
		/// </summary>
		/// <returns></returns>
		public override Color32 ToColor32()
		{
			// There is no clamping, and the colour space is not passed on.
			return new Color32(Component1/65535.0F, Component2/65535.0F, Component3/65535.0F);
		}

		/// <summary>
		/// Converts this color to 64 bit FP color.
		/// </summary>
		/// <returns></returns>
		[CLSCompliant(false)]
		public override Color64 ToColor64()
		{
			return new Color64(Component1/65535.0, Component2/65535.0, Component3/65535.0);
		}

		/// <summary>
		/// Creates a clone of this instance, where the values are multiplied with the specified color matrix.
		/// </summary>
		/// <param name="matrix"></param>
		/// <returns></returns>
		public Color16 MultiplyWith(ColorMatrix matrix)
		{
			// The result has an Undefined colour space whatever this colour's space is.
			var result = new Color16();
			Multiply(this, matrix, ref result);

			return result;
		}

		/// <summary>
		/// Copies color to another.
		/// </summary>
		/// <param name="targetColor"></param>
		public void CopyTo(Color16 targetColor)
		{
			// Only the channels are copied. The target keeps its own readonly colour space.
			targetColor.Component1 = Component1;
			targetColor.Component2 = Component2;
			targetColor.Component3 = Component3;
		}

		/// <summary>
		/// Converts to array.
		/// </summary>
		/// <returns></returns>
		[CLSCompliant(false)]
		public ushort[] ToArray()
		{
			// Unchecked casts wrap out-of-range values: -1 becomes 65535 and 65536 becomes 0.
			ushort[] ret = {(ushort) Component1, (ushort) Component2, (ushort) Component3};

			if (ColorSpace != ColorSpace.Undefined)
			{
				var n = (int)ColorSpaceTransform.GetColorComponents(ColorSpace);
				// For a space with fewer than three components, only the leading channels are
				// returned.
				if (n < ret.Length)
				{
					ret = ret.Take(n).ToArray();
				}
			}

			return ret;
		}

		/// <summary>
		/// Converts this color to the specified colorspace.
		/// </summary>
		/// <param name="targetColorSpace"></param>
		/// <returns></returns>
		public Color16 ToColorSpace(ColorSpace targetColorSpace)
		{
			Checks.CheckTrue(ColorSpaceTransform.IsContextColorSpace(targetColorSpace));

			// When the spaces already match, a clone is returned and no transform runs.
			if (ColorSpace == targetColorSpace)
			{
				return (Color16) Clone();
			}

			var newColor = new Color16(targetColorSpace);
			// The transform writes into newColor, which already carries the target space.
			ColorSpaceTransform.CreateTransform16(ColorSpace, targetColorSpace).Invoke(this, newColor);

			return newColor;
		}

		#region Properties + Methods

		/// <summary>
		/// Gets color's bit depth.
		/// </summary>
		/// <value></value>
		public override BitDepth BitDepth
		{
			get { return BitDepth.Bpp16; }
		}

		public override bool IsSaturated
		{
			get
			{
				// A channel at either limit counts, so pure black is saturated as well as pure
				// white.
				return Component1 <= 0 || Component1 >= 65535 ||
				       Component2 <= 0 || Component2 >= 65535 ||
				       Component3 <= 0 || Component3 >= 65535;
			}
		}

		/// <summary>
		/// Gets a value that indicates whether this instance is zero.
		/// </summary>
		/// <value><c>true</c> if this instance is zero; otherwise, <c>false</c>.</value>
		public override bool IsZero
		{
			get
			{
				if (Component1 == 0 &&
				    Component2 == 0)
				{
					return Component3 == 0;
				}

				return false;
			}
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public override object Clone()
		{
			return new Color16(this);
		}

		protected override void FromXmlValues(string strV1, string strV2, string strV3)
		{
			// Values are parsed without range checks. The colour space stays as constructed,
			// because the text does not carry one.
			Component1 = XmlConversions.ToInt32(strV1);
			Component2 = XmlConversions.ToInt32(strV2);
			Component3 = XmlConversions.ToInt32(strV3);
		}

		protected override void ToXmlValues(out string strV1, out string strV2, out string strV3)
		{
			strV1 = XmlConversions.ToXmlString(Component1);
			strV2 = XmlConversions.ToXmlString(Component2);
			strV3 = XmlConversions.ToXmlString(Component3);
		}

		#endregion
	}
}
