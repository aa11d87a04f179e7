using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Media;
using CalneDor.Core;

namespace CalneDor.Base.ColorManagement
{
	/// <summary>
	/// Base type for a three-channel colour at one of four bit depths. Each subclass owns its
	/// channel storage and must report a BitDepth that matches its own type, because ToColorSpace
	/// casts on that value.
	/// </summary>
	public abstract class Color : ICloneable, IEquatable<Color>
	{
		private const char ParamSep = ';';

		private static readonly ushort[] AsUInt16;
		private static readonly float[] AsFloat;
		private static readonly double[] AsDouble;
		private static readonly byte[] AsByte;
		private static readonly float[] AsFloat2;
		private static readonly double[] AsDouble2;

		private readonly ColorSpace myColorSpace;

		static Color()
		{
			// This runs before the lookup tables are built. If it throws, the type initializer
			// fails and every later use of Color throws TypeInitializationException.
			Licensing.Checks.CheckLicense(60);

			// Precompute value arrays for all 8 bpp colors
			AsUInt16 = new ushort[256];
			AsFloat = new float[256];
			AsDouble = new double[256];

			for (int i = 0; i <= 255; i++)
			{
				// Multiplying by 257 maps 0..255 exactly onto 0..65535: 255 * 257 = 65535 and 128
				// * 257 = 32896.
				AsUInt16[i] = (ushort)(i * 257);
				// The floating tables are normalised to 0..1, matching GetMaxValue for Bpp32 and
				// Bpp64.
				AsFloat[i] = i / 255.0F;
				AsDouble[i] = i / 255.0;
			}

			// Precompute value arrays for all 16 bpp colors
			AsByte = new byte[65536];
			AsFloat2 = new float[65536];
			AsDouble2 = new double[65536];

			for (int i = 0; i <= 65535; i++)
			{
				// Integer division truncates, so 32895 / 257 gives 127, not 128. Because every
				// 8-bit value times 257 divides back exactly, byte to ushort to byte always
				// round-trips.
				AsByte[i] = (byte)(i / 257);
				AsFloat2[i] = i / 65535.0F;
				AsDouble2[i] = i / 65535.0;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Color"/> class.
		/// </summary>
		/// <param name="colorSpace"></param>
		protected Color(ColorSpace colorSpace)
		{
			// Custom is rejected for every colour. Undefined is allowed and means the colour has
			// no context space.
			Checks.CheckNotEqual(colorSpace, ColorSpace.Custom);

			myColorSpace = colorSpace;
		}

		/// <summary>
		/// Creates a new color.
		/// </summary>
		/// <param name="bitDepth"></param>
		/// <param name="colorSpace"></param>
		/// <returns></returns>
		public static Color Create(BitDepth bitDepth, ColorSpace colorSpace = ColorSpace.Undefined)
		{
			Checks.CheckNotEqual(bitDepth, BitDepth.Undefined);
			Checks.CheckNotEqual(colorSpace, ColorSpace.Custom);

			switch (bitDepth)
			{
				case BitDepth.Bpp8:
					// The new colour is black in the requested space.
					return new Color8(0, 0, 0, colorSpace);

				case BitDepth.Bpp16:
					return new Color16(0, 0, 0, colorSpace);

				case BitDepth.Bpp32:
					return new Color32(0, 0, 0, colorSpace);

				case BitDepth.Bpp64:
					return new Color64(0, 0, 0, colorSpace);

				default:
					throw new ApplicationException(string.Format(Localize.UnknownValue, bitDepth));
			}
		}

		/// <summary>
		/// Creates an empty color with the specified bit depth.
		/// </summary>
		/// <param name="bitDepth"></param>
		/// <returns></returns>
		public static Color FromBitDepth(BitDepth bitDepth)
		{
			switch (bitDepth)
			{
				case BitDepth.Bpp8:
					// No colour space is taken here. Undefined depth reaches the default branch
					// instead of a Checks call.
					return new Color8();

				case BitDepth.Bpp16:
					return new Color16();

				case BitDepth.Bpp32:
					return new Color32();

				case BitDepth.Bpp64:
					return new Color64();

				default:
					throw new ApplicationException(string.Format(Localize.UnknownValue, bitDepth));
			}
		}

		[CLSCompliant(false)]
		public static Color FromGdipColor(System.Drawing.Color color)
		{
			// Alpha is dropped. The result is always 8-bit with no colour space argument.
			return new Color8(color.R, color.G, color.B);
		}

		/// <summary>
		/// Creates a 24 bit RGB color.
		/// </summary>
		/// <param name="r"></param>
		/// <param name="g"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		[CLSCompliant(false)]
		public static Color FromRgb(byte r, byte g, byte b)
		{
			return new Color8(r, g, b);
		}

		/// <summary>
		/// Creates a 48 bit RGB color.
		/// </summary>
		/// <param name="r"></param>
		/// <param name="g"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		[CLSCompliant(false)]
		public static Color FromRgb(ushort r, ushort g, ushort b)
		{
			return new Color16(r, g, b);
		}

		/// <summary>
		/// Creates a 32 bit FP RGB color.
		/// </summary>
		/// <param name="r"></param>
		/// <param name="g"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static Color FromRgb(float r, float g, float b)
		{
			return new Color32(r, g, b);
		}

		/// <summary>
		/// Creates a 64 bit FP RGB color.
		/// </summary>
		/// <param name="r"></param>
		/// <param name="g"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		[CLSCompliant(false)]
		public static Color FromRgb(double r, double g, double b)
		{
			return new Color64(r, g, b);
		}

		public static Color FromWpfColor(System.Windows.Media.Color color)
		{
			return new Color8(color.R, color.G, color.B);
		}

		/// <summary>
		/// Loads color from string value.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static Color FromXmlString(string value)
		{
			// A null or empty string gives null instead of throwing.
			if (string.IsNullOrEmpty(value))
			{
				return null;
			}

			// The expected form is "BitDepth;v1;v2;v3", as written by ToXmlString. Empty fields
			// are removed before indexing, so fewer than four non-empty fields throws
			// IndexOutOfRangeException. Any fields after the fourth are ignored.
			var fields = value.Split(new[] { ParamSep }, StringSplitOptions.RemoveEmptyEntries);
			// Enum.Parse throws ArgumentException for a name that is not a BitDepth member.
			var bitDepth = (BitDepth)Enum.Parse(typeof(BitDepth), fields[0]);
			var result = FromBitDepth(bitDepth);

			// The text carries no colour space, so the loaded colour has whatever space
			// FromBitDepth gives it.
			result.FromXmlValues(fields[1], fields[2], fields[3]);

			return result;
		}

		/// <summary>
		/// Returns the number of bytes required to store 1 pixel at the specified bit depth.
		/// </summary>
		/// <param name="bitDepth"></param>
		/// <exception cref="ApplicationException">Unknown BitDepth value</exception>
		/// <returns></returns>
		public static int GetByteCount(BitDepth bitDepth)
		{
			Checks.CheckNotEqual(bitDepth, BitDepth.Undefined);

			switch (bitDepth)
			{
				case BitDepth.Bpp8:
					// Each value equals the size of the channel type at that depth: byte, ushort,
					// float, double.
					return 1;

				case BitDepth.Bpp16:
					return 2;

				case BitDepth.Bpp32:
					return 4;

				case BitDepth.Bpp64:
					return 8;

				default:
					throw new ApplicationException(string.Format(Localize.UnknownValue, bitDepth));
			}
		}

		/// <summary>
		/// Returns the maximum range value for the specified bit depth.
		/// </summary>
		/// <param name="bitDepth"></param>
		/// <exception cref="ApplicationException">Unknown BitDepth value.</exception>
		/// <returns></returns>
		public static double GetMaxValue(BitDepth bitDepth)
		{
			Checks.CheckNotEqual(bitDepth, BitDepth.Undefined);

			switch (bitDepth)
			{
				case BitDepth.Bpp8:
					return byte.MaxValue;

				case BitDepth.Bpp16:
					return ushort.MaxValue;

				case BitDepth.Bpp32:
					// Floating depths are normalised, so their range is 0 to 1 rather than the
					// limits of the type.
					return 1.0; 

				case BitDepth.Bpp64:
					return 1.0; 

				default:
					throw new ApplicationException(string.Format(Localize.UnknownValue, bitDepth));
			}
		}

		/// <summary>
		/// Returns the minimum range value for the specified bit depth.
		/// </summary>
		/// <param name="bitDepth"></param>
		/// <exception cref="ApplicationException">Unknown BitDepth value.</exception>
		/// <returns></returns>
		public static double GetMinValue(BitDepth bitDepth)
		{
			Checks.CheckNotEqual(bitDepth, BitDepth.Undefined);

			switch (bitDepth)
			{
				case BitDepth.Bpp8:
					return 0;

				case BitDepth.Bpp16:
					return 0; 

				case BitDepth.Bpp32:
					return 0;

				case BitDepth.Bpp64:
					return 0;

				default:
					throw new ApplicationException(string.Format(Localize.UnknownValue, bitDepth));
			}
		}

		/// <summary>
		/// Converts the 16 bit value to the 8 bit value.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static byte GetValue8(ushort val)
		{
			// This uses the truncating table, while GetValue8(float) rounds. The paths can differ
			// by one: 32895 gives 127 here, but 32895 / 65535 * 255 = 127.996 rounds to 128.
			return AsByte[val];
		}

		/// <summary>
		/// Converts the 32 bit value to the 8 bit value.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static byte GetValue8(float val)
		{
			// Nothing is clamped, so inputs should already be in 0..1. Math.Round rounds halves to
			// even: 0.5 * 255 = 127.5 becomes 128.
			return (byte)System.Math.Round(val * 255.0F);
		}

		/// <summary>
		/// Converts the 64 bit value to the 8 bit value.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static byte GetValue8(double val)
		{
			return (byte)System.Math.Round(val * 255);
		}

		/// <summary>
		/// Converts the 8 bit value to the 16 bit value.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static ushort GetValue16(byte val)
		{
			// This is exact, with 255 mapping to 65535.
			return AsUInt16[val];
		}

		/// <summary>
		/// Converts the 32 bit value to the 16 bit value.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static ushort GetValue16(float val)
		{
			return (ushort)System.Math.Round(val * 65535.0F);
		}

		/// <summary>
		/// Converts the 64 bit value to the 16 bit value.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static ushort GetValue16(double val)
		{
			return (ushort)System.Math.Round(val * 65535);
		}

		/// <summary>
		/// Converts the 8 bit value to the 32 bit value.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static float GetValue32(byte val)
		{
			return AsFloat[val];
		}

		/// <summary>
		/// Converts the 16 bit value to the 32 bit value.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static float GetValue32(ushort val)
		{
			return AsFloat2[val];
		}

		/// <summary>
		/// Converts the 64 bit value to the 32 bit value.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static float GetValue32(double val)
		{
			// Both depths share the 0..1 range, so only precision changes.
			return (float)val;
		}

		/// <summary>
		/// Converts the 8 bit value to the 64 bit value.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static double GetValue64(byte val)
		{
			return AsDouble[val];
		}

		/// <summary>
		/// Converts the 16 bit value to the 64 bit value.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static double GetValue64(ushort val)
		{
			return AsDouble2[val];
		}

		/// <summary>
		/// Converts the 32 bit value to the 64 bit value.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static double GetValue64(float val)
		{
			return val;
		}

		/// <summary>
		/// Gets floating point interval for the specified bit depth.
		/// </summary>
		/// <param name="bitDepth"></param>
		/// <param name="signed">if set to <c>true</c> [signed].</param>
		/// <exception cref="ApplicationException">Unknown BitDepth value.</exception>
		/// <returns></returns>
		public static FloatingInterval GetValueInterval(BitDepth bitDepth, bool signed = false)
		{
			// Undefined is not checked first and falls to the default branch. A signed interval
			// mirrors the maximum, for example -255..255 at Bpp8.
			switch (bitDepth)
			{
				// 8 bit
				case BitDepth.Bpp8:
					return new FloatingInterval(signed ? -255.0 : 0, 255.0);

				// 16 bit
				case BitDepth.Bpp16:
					return new FloatingInterval(signed ? -65535.0 : 0, 65535.0);

				// 32 bit floating point
				case BitDepth.Bpp32:
					return new FloatingInterval(signed ? -1.0 : 0, 1.0);

				// 64 bit floating point
				case BitDepth.Bpp64:
					return new FloatingInterval(signed ? -1.0 : 0, 1.0);

				default:
					throw new ApplicationException(string.Format(Localize.UnsignedFloatingPointNotSupportedWith, bitDepth));
			}
		}

		/// <summary>
		/// Returns true if bit depth is floating point.
		/// </summary>
		/// <param name="bitDepth"></param>
		/// <returns></returns>
		public static bool IsFloatingBitDepth(BitDepth bitDepth)
		{
			Checks.CheckNotEqual(bitDepth, BitDepth.Undefined);

			return bitDepth == BitDepth.Bpp32 || bitDepth == BitDepth.Bpp64;
		}

		/// <summary>
		/// Creates a copy of this color in the specified color space.
		/// </summary>
		/// <param name="targetColorSpace"></param>
		/// <returns></returns>
		public Color ToColorSpace(ColorSpace targetColorSpace)
		{
			// The target must be a context colour space. Undefined is not accepted here.
			Checks.CheckTrue(ColorSpaceTransform.IsContextColorSpace(targetColorSpace));

			switch (BitDepth)
			{
				case BitDepth.Bpp8:
					return ((Color8) this).ToColorSpace(targetColorSpace);

				case BitDepth.Bpp16:
					return ((Color16) this).ToColorSpace(targetColorSpace);

				case BitDepth.Bpp32:
					return ((Color32) this).ToColorSpace(targetColorSpace);

				case BitDepth.Bpp64:
					return ((Color64) this).ToColorSpace(targetColorSpace);

				default:
					throw new ApplicationException(string.Format(Localize.UnknownValue, BitDepth));
			}
		}

		/// <summary>
		/// Converts to GDI+ color.
		/// </summary>
		/// <returns></returns>
		public System.Drawing.Color ToGdipColor()
		{
			// Clamping first keeps out-of-range channels from wrapping when they are cast to byte.
			// Clamp returns a new instance, so this colour is unchanged.
			var tempC = Clamp().ToColor8();

			// This FromArgb overload sets alpha to 255.
			return System.Drawing.Color.FromArgb((byte)tempC.Channel1, (byte)tempC.Channel2, (byte)tempC.Channel3);
		}

		public System.Windows.Media.Color ToWpfColor()
		{
			var tempC = Clamp().ToColor8();

			return System.Windows.Media.Color.FromRgb((byte)tempC.Channel1, (byte)tempC.Channel2, (byte)tempC.Channel3);
		}

		/// <summary>
		/// Serializes this color into a string.
		/// </summary>
		/// <returns>Serialized color.</returns>
		public string ToXmlString()
		{
			string v1, v2, v3;
			ToXmlValues(out v1, out v2, out v3);

			// Concatenating the enum writes its name, for example "Bpp16", which FromXmlString
			// parses back. ColorSpace is not written.
			return string.Concat(BitDepth, ParamSep, v1, ParamSep, v2, ParamSep, v3);
		}

		/// <summary>
		/// Returns a string that represents this color.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			string v1, v2, v3;
			ToXmlValues(out v1, out v2, out v3);

			return string.Format(Localize.ColorToStringFormat, GetType().Name, v1, v2, v3);
		}

		#region Properties + Methods

		public virtual bool AlmostZero
		{
			// By default this means exactly zero. Subclasses may override it with a tolerance.
			get { return IsZero; }
		}

		/// <summary>
		/// Gets target color space of this color.
		/// </summary>
		/// <value></value>
		public ColorSpace ColorSpace
		{
			[DebuggerStepThrough]
			get { return myColorSpace; }
		}

		/// <summary>
		/// Gets a value that indicates whether this color has a context color space.
		/// </summary>
		/// <value><c>true</c> if this instance has color space; otherwise, <c>false</c>.</value>
		public bool HasContext
		{
			get { return ColorSpaceTransform.IsContextColorSpace(ColorSpace); }
		}

		public abstract BitDepth BitDepth { get; }

		public abstract bool IsSaturated { get; }

		public abstract bool IsZero { get; }

		public abstract Color Clamp();

		public abstract Color8 ToColor8();

		public abstract Color16 ToColor16();

		public abstract Color32 ToColor32();

		public abstract Color64 ToColor64();

		/// <summary>
		/// FromXmlString calls this on a freshly created instance, so it only has to set the
		/// channels.
		/// </summary>
		protected abstract void FromXmlValues(string strV1, string strV2, string strV3);

		protected abstract void ToXmlValues(out string strV1, out string strV2, out string strV3);

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public abstract object Clone();

		#endregion

		#region IEquatable<Color> Members

		public abstract bool Equals(Color other);

		#endregion
	}
}
