/*
 * Converts single colors and whole pictures between Gray, RGB, XYZ, Lab, Lch and Yxy at four
 * depths: 8-bit, 16-bit, 32-bit float and 64-bit double. Pairs that differ are routed through XYZ.
 * The static constructor builds lookup tables once: sRGB gamma curves, and CIE Lab forward and
 * inverse functions in fixed point where 1.0 = 65535. The 8- and 16-bit converters index these
 * tables, adding base offsets so that negative intermediate values map to array positions.
 * CreateTransformN returns one converter when either side is XYZ, and otherwise chains a to-XYZ
 * and a from-XYZ converter through a temporary color. Transform applies that delegate row by row
 * on the CPU, or launches the Cudafy kernels, which redo the same math per pixel in Single.
 */
using System;

using Cudafy;
using Cudafy.Host;

using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using CalneDor.Base.Math;
using CalneDor.Base.Pictures;

namespace CalneDor.Base.ColorManagement
{
	/// <summary>
	/// Transforms colors and pictures between color spaces.
	/// </summary>
	
	public static class ColorSpaceTransform
	{
		#region Private constants
		
		/// <summary>
		/// Signed bounds for XYZ values in the inverse Lab tables: −1×255 to 2×255 at 8 bits and
		/// −1×65535 to 2×65535 at 16 bits. The integer XYZ paths can go past full scale; 8-bit RGB
		/// white gives Z = 277. So these tables clamp to this wider span rather than to 0..255, and
		/// the forward Lab tables are sized to accept the same span.
		/// </summary>
		private const short SNorm8Min = -255;
		private const short SNorm8Max = 510;
		private const int SNorm16Min = -65535;
		private const int SNorm16Max = 131070;
		
		#endregion
		
		#region Private static fields
		
		/// <summary>
		/// Shared scratch colors, one per depth. Gray, Lch and other converters write an
		/// intermediate value here and hand it on within the same call. The value is only
		/// meaningful until the next converter of that depth writes the same field.
		/// </summary>
		private static Color8 color8 = new Color8(ColorSpace.Undefined);
		private static Color16 color16 = new Color16(ColorSpace.Undefined);
		private static Color32 color32 = new Color32(ColorSpace.Undefined);
		private static Color64 color64 = new Color64(ColorSpace.Undefined);
		
		/// <summary>
		/// sRGB transfer tables indexed by a channel value. linearRgbFromGamma decodes an encoded
		/// channel to linear light, and gammaRgbFromLinear encodes it back. Both work in the same
		/// 0..255 or 0..65535 scale as their index.
		/// </summary>
		private static Int32[] linearRgbFromGamma8;
		private static Int32[] linearRgbFromGamma16;
		private static Int16[] gammaRgbFromLinear8;
		private static Int32[] gammaRgbFromLinear16;
		
		/// <summary>
		/// Lab-to-XYZ tables. fyFromLightness maps an L channel to f(Y). The two offset tables map
		/// the a and b channels to the amounts added to f(Y) for f(X) and subtracted from f(Y) for
		/// f(Z). All f values use 1.0 = 65535 at both depths, so the 8- and 16-bit paths index the
		/// same inverse-f ranges.
		/// </summary>
		private static Int32[] fyFromLightness8;
		private static Int32[] fxOffsetFromA8;
		private static Int32[] fzOffsetFromB8;
		private static Int32[] fyFromLightness16;
		private static Int32[] fxOffsetFromA16;
		private static Int32[] fzOffsetFromB16;
		/// <summary>
		/// Inverse-f tables that turn a fixed-point f value into X, Y or Z at 8 or 16 bits. Each
		/// table starts at the smallest f the Lab input can produce and is indexed with the
		/// matching Base field added. The X and Z tables also multiply by the D65 white point,
		/// 0.95047 and 1.08883; the Y table does not.
		/// </summary>
		private static Int16[] xFromFx8;
		private static Int16[] yFromFy8;
		private static Int16[] zFromFz8;
		private static Int32[] xFromFx16;
		private static Int32[] yFromFy16;
		private static Int32[] zFromFz16;
		/// <summary>
		/// Offsets added to an f value before indexing xFromFx, yFromFy and zFromFz. Each is the
		/// negated smallest reachable f, so that f lands on index 0.
		/// </summary>
		private static Int32 xFromFxBase;
		private static Int32 yFromFyBase;
		private static Int32 zFromFzBase;
		
		/// <summary>
		/// Offsets for the forward tables. An XYZ channel plus 255 (or plus 65535) indexes fxFromX
		/// and the others, so channel values from −1 to 2 times full scale can be looked up.
		/// </summary>
		private static Int32 labFromXyzBase8;
		private static Int32 labFromXyzBase16;
		/// <summary>
		/// Forward CIE f of X/Xn, Y and Z/Zn, one entry per XYZ channel value from −full scale to
		/// 2×full scale. Each result is fixed point with 1.0 = 65535 at both depths.
		/// </summary>
		private static Int32[] fxFromX8;
		private static Int32[] fyFromY8;
		private static Int32[] fzFromZ8;
		private static Int32[] fxFromX16;
		private static Int32[] fyFromY16;
		private static Int32[] fzFromZ16;
		/// <summary>
		/// Tables that finish XYZ to Lab. lightnessFromFy maps f(Y) to L. aFromFxFy maps the
		/// difference f(X) − f(Y) to a, and bFromFyFz maps f(Y) − f(Z) to b. Each is clamped to its
		/// depth's channel range.
		/// </summary>
		private static Int16[] lightnessFromFy8;
		private static Int16[] aFromFxFy8;
		private static Int16[] bFromFyFz8;
		private static Int32[] lightnessFromFy16;
		private static Int32[] aFromFxFy16;
		private static Int32[] bFromFyFz16;
		/// <summary>
		/// Offsets added to f(Y), f(X) − f(Y) and f(Y) − f(Z) before indexing the three tables
		/// above. Each equals minus the smallest value its input can take.
		/// </summary>
		private static Int32 lightnessFromFyBase;
		private static Int32 aFromFxFyBase;
		private static Int32 bFromFyFzBase;
		
		/// <summary>
		/// Cosine and sine of the hue angle, each multiplied by sqrt(0.5). An Lch chroma channel
		/// times these values gives the a or b offset from the center of the a/b square.
		/// </summary>
		private static Double[] cosFromHue8;
		private static Double[] sinFromHue8;
		private static Double[] cosFromHue16;
		private static Double[] sinFromHue16;
		private static Int32[] lengthFromSquaredLength;
		
		#endregion

		#region Constructors
		
		/// <summary>
		/// Builds every lookup table before the first use of the class. The 8- and 16-bit
		/// converters index these arrays directly, with no check that they exist.
		/// </summary>
		static ColorSpaceTransform()
		{
			// If this check throws, the static constructor fails. As with any .NET type
			// initializer, every later access to ColorSpaceTransform then throws
			// TypeInitializationException.
			Licensing.Checks.CheckLicense(60);
			
			// Each initializer fills its own fields and reads only tables it has just built
			// itself, so their order does not change any table.
			InitializeGamma();
			InitializeLab();
			InitializeLch();
		}

		#endregion
		
		#region Public methods
		
		/// <summary>
		/// Creates the transform from source color space to target color space.
		/// </summary>
		/// <param name="sourceSpace">The source color space.</param>
		/// <param name="targetSpace">The target color space.</param>
		/// <returns>A delegate that performs the color transform.</returns>
		
		public static Action<Color8, Color8> CreateTransform8(ColorSpace sourceSpace, ColorSpace targetSpace)
		{
			#region Source/target color spaces check
			
			// Both spaces go through IsContextColorSpace, which is false only for Undefined and
			// Custom. The check runs once, when the delegate is created, rather than on every
			// conversion.
			CalneDor.Core.Checks.CheckTrue(IsContextColorSpace(sourceSpace));
			CalneDor.Core.Checks.CheckTrue(IsContextColorSpace(targetSpace));
			
			#endregion
			
			#region Simple transforms
			
			// When the spaces match, ConvertBase8 copies all three channels as they are, including
			// channels 2 and 3 of a one-channel Gray color.
			if (sourceSpace == targetSpace)
			{
				return ConvertBase8;
			}
			
			// See if the transform is the most simple one.
			
			if (sourceSpace == ColorSpace.Xyz)
			{
				// With XYZ on either side, one converter does the whole job and no temporary color
				// is needed.
				switch (targetSpace)
				{
					case ColorSpace.Gray: return ConvertGrayFromXyz8;
					case ColorSpace.Rgb: return ConvertRgbFromXyz8;
					case ColorSpace.Lab: return ConvertLabFromXyz8;
					case ColorSpace.Lch: return ConvertLchFromXyz8;
					case ColorSpace.Yxy: return ConvertYxyFromXyz8;
				}
			}
			
			// See if another simple transform fits.
			
			if (targetSpace == ColorSpace.Xyz)
			{
				switch (sourceSpace)
				{
					case ColorSpace.Gray: return ConvertGrayToXyz8;
					case ColorSpace.Rgb: return ConvertRgbToXyz8;
					case ColorSpace.Lab: return ConvertLabToXyz8;
					case ColorSpace.Lch: return ConvertLchToXyz8;
					case ColorSpace.Yxy: return ConvertYxyToXyz8;
				}
			}
			
			#endregion
			
			#region Compound transforms
			
			// Any other pair is split into source→XYZ and XYZ→target. Both delegates are chosen
			// here, so the returned lambda only has to call them.
			Action<Color8, Color8> toXyzTransform = null;
			Action<Color8, Color8> fromXyzTransform = null;
			
			switch (sourceSpace)
			{
				case ColorSpace.Gray: toXyzTransform = ConvertGrayToXyz8; break;
				case ColorSpace.Rgb: toXyzTransform = ConvertRgbToXyz8; break;
				case ColorSpace.Lab: toXyzTransform = ConvertLabToXyz8; break;
				case ColorSpace.Lch: toXyzTransform = ConvertLchToXyz8; break;
				case ColorSpace.Yxy: toXyzTransform = ConvertYxyToXyz8; break;
			}
			
			switch (targetSpace)
			{
				case ColorSpace.Gray: fromXyzTransform = ConvertGrayFromXyz8; break;
				case ColorSpace.Rgb: fromXyzTransform = ConvertRgbFromXyz8; break;
				case ColorSpace.Lab: fromXyzTransform = ConvertLabFromXyz8; break;
				case ColorSpace.Lch: fromXyzTransform = ConvertLchFromXyz8; break;
				case ColorSpace.Yxy: fromXyzTransform = ConvertYxyFromXyz8; break;
			}
			
			// The lambda captures tempColor and reuses it on every call to the returned delegate,
			// to hold the XYZ value between the two steps. One delegate therefore serves one
			// conversion at a time, while each CreateTransform8 call gets its own temporary.
			Color8 tempColor = new Color8(ColorSpace.Undefined);
			
			// Example, RGB to Lab for 8-bit white: ConvertRgbToXyz8 writes about (242, 255, 277)
			// into the temporary, then ConvertLabFromXyz8 turns that into about (255, 127, 128).
			return (source, target) =>
			{
				toXyzTransform(source, tempColor);
				fromXyzTransform(tempColor, target);
			};
			
			#endregion
		}

		/// <summary>
		/// Creates the transform from source color space to target color space.
		/// </summary>
		/// <param name="sourceSpace">The source color space.</param>
		/// <param name="targetSpace">The target color space.</param>
		/// <returns>The transform.</returns>
		
		public static Action<Color16, Color16> CreateTransform16(ColorSpace sourceSpace, ColorSpace targetSpace)
		{
			#region Source/target color spaces check
			
			// Same validation and dispatch as CreateTransform8, using the 16-bit converters, whose
			// components run 0..65535 and are looked up in the 16-bit tables.
			CalneDor.Core.Checks.CheckTrue(IsContextColorSpace(sourceSpace));
			CalneDor.Core.Checks.CheckTrue(IsContextColorSpace(targetSpace));
			
			#endregion
			
			#region Simple transforms
			
			if (sourceSpace == targetSpace)
			{
				return ConvertBase16;
			}
			
			// See if the transform is the most simple one.
			
			if (sourceSpace == ColorSpace.Xyz)
			{
				switch (targetSpace)
				{
					case ColorSpace.Gray: return ConvertGrayFromXyz16;
					case ColorSpace.Rgb: return ConvertRgbFromXyz16;
					case ColorSpace.Lab: return ConvertLabFromXyz16;
					case ColorSpace.Lch: return ConvertLchFromXyz16;
					case ColorSpace.Yxy: return ConvertYxyFromXyz16;
				}
			}
			
			// See if another simple transform fits.
			
			if (targetSpace == ColorSpace.Xyz)
			{
				switch (sourceSpace)
				{
					case ColorSpace.Gray: return ConvertGrayToXyz16;
					case ColorSpace.Rgb: return ConvertRgbToXyz16;
					case ColorSpace.Lab: return ConvertLabToXyz16;
					case ColorSpace.Lch: return ConvertLchToXyz16;
					case ColorSpace.Yxy: return ConvertYxyToXyz16;
				}
			}
			
			#endregion
			
			#region Compound transforms
			
			Action<Color16, Color16> toXyzTransform = null;
			Action<Color16, Color16> fromXyzTransform = null;
			
			switch (sourceSpace)
			{
				case ColorSpace.Gray: toXyzTransform = ConvertGrayToXyz16; break;
				case ColorSpace.Rgb: toXyzTransform = ConvertRgbToXyz16; break;
				case ColorSpace.Lab: toXyzTransform = ConvertLabToXyz16; break;
				case ColorSpace.Lch: toXyzTransform = ConvertLchToXyz16; break;
				case ColorSpace.Yxy: toXyzTransform = ConvertYxyToXyz16; break;
			}
			
			switch (targetSpace)
			{
				case ColorSpace.Gray: fromXyzTransform = ConvertGrayFromXyz16; break;
				case ColorSpace.Rgb: fromXyzTransform = ConvertRgbFromXyz16; break;
				case ColorSpace.Lab: fromXyzTransform = ConvertLabFromXyz16; break;
				case ColorSpace.Lch: fromXyzTransform = ConvertLchFromXyz16; break;
				case ColorSpace.Yxy: fromXyzTransform = ConvertYxyFromXyz16; break;
			}
			
			// This temporary also belongs to the returned delegate and is overwritten by each
			// call.
			Color16 tempColor = new Color16(ColorSpace.Undefined);
			
			return (source, target) =>
			{
				toXyzTransform(source, tempColor);
				fromXyzTransform(tempColor, target);
			};
			
			#endregion
		}

		/// <summary>
		/// Creates the transform from source color space to target color space.
		/// </summary>
		/// <param name="sourceSpace">The source color space.</param>
		/// <param name="targetSpace">The target color space.</param>
		/// <returns>The transform.</returns>
		
		public static Action<Color32, Color32> CreateTransform32(ColorSpace sourceSpace, ColorSpace targetSpace)
		{
			#region Source/target color spaces check
			
			// The float path uses the same dispatch. Its converters work on 0..1 channels with
			// direct formulas instead of lookup tables.
			CalneDor.Core.Checks.CheckTrue(IsContextColorSpace(sourceSpace));
			CalneDor.Core.Checks.CheckTrue(IsContextColorSpace(targetSpace));
			
			#endregion
			
			#region Simple transforms
			
			if (sourceSpace == targetSpace)
			{
				return ConvertBase32;
			}
			
			// See if the transform is the most simple one.
			
			if (sourceSpace == ColorSpace.Xyz)
			{
				switch (targetSpace)
				{
					case ColorSpace.Gray: return ConvertGrayFromXyz32;
					case ColorSpace.Rgb: return ConvertRgbFromXyz32;
					case ColorSpace.Lab: return ConvertLabFromXyz32;
					case ColorSpace.Lch: return ConvertLchFromXyz32;
					case ColorSpace.Yxy: return ConvertYxyFromXyz32;
				}
			}
			
			// See if another simple transform fits.
			
			if (targetSpace == ColorSpace.Xyz)
			{
				switch (sourceSpace)
				{
					case ColorSpace.Gray: return ConvertGrayToXyz32;
					case ColorSpace.Rgb: return ConvertRgbToXyz32;
					case ColorSpace.Lab: return ConvertLabToXyz32;
					case ColorSpace.Lch: return ConvertLchToXyz32;
					case ColorSpace.Yxy: return ConvertYxyToXyz32;
				}
			}
			
			#endregion
			
			#region Compound transforms
			
			Action<Color32, Color32> toXyzTransform = null;
			Action<Color32, Color32> fromXyzTransform = null;
			
			switch (sourceSpace)
			{
				case ColorSpace.Gray: toXyzTransform = ConvertGrayToXyz32; break;
				case ColorSpace.Rgb: toXyzTransform = ConvertRgbToXyz32; break;
				case ColorSpace.Lab: toXyzTransform = ConvertLabToXyz32; break;
				case ColorSpace.Lch: toXyzTransform = ConvertLchToXyz32; break;
				case ColorSpace.Yxy: toXyzTransform = ConvertYxyToXyz32; break;
			}
			
			switch (targetSpace)
			{
				case ColorSpace.Gray: fromXyzTransform = ConvertGrayFromXyz32; break;
				case ColorSpace.Rgb: fromXyzTransform = ConvertRgbFromXyz32; break;
				case ColorSpace.Lab: fromXyzTransform = ConvertLabFromXyz32; break;
				case ColorSpace.Lch: fromXyzTransform = ConvertLchFromXyz32; break;
				case ColorSpace.Yxy: fromXyzTransform = ConvertYxyFromXyz32; break;
			}
			
			// The temporary keeps the Single XYZ value between the two steps; it is never clamped
			// between them.
			Color32 tempColor = new Color32(ColorSpace.Undefined);
			
			return (source, target) =>
			{
				toXyzTransform(source, tempColor);
				fromXyzTransform(tempColor, target);
			};
			
			#endregion
		}

		/// <summary>
		/// Creates the transform from source color space to target color space.
		/// </summary>
		/// <param name="sourceSpace">The source color space.</param>
		/// <param name="targetSpace">The target color space.</param>
		/// <returns>The transform.</returns>
		
		public static Action<Color64, Color64> CreateTransform64(ColorSpace sourceSpace, ColorSpace targetSpace)
		{
			#region Source/target color spaces check
			
			// Double-precision twin of CreateTransform32. The 64-bit converters use the same
			// formulas without narrowing to Single.
			CalneDor.Core.Checks.CheckTrue(IsContextColorSpace(sourceSpace));
			CalneDor.Core.Checks.CheckTrue(IsContextColorSpace(targetSpace));
			
			#endregion
			
			#region Simple transforms
			
			if (sourceSpace == targetSpace)
			{
				return ConvertBase64;
			}
			
			// See if the transform is the most simple one.
			
			if (sourceSpace == ColorSpace.Xyz)
			{
				switch (targetSpace)
				{
					case ColorSpace.Gray: return ConvertGrayFromXyz64;
					case ColorSpace.Rgb: return ConvertRgbFromXyz64;
					case ColorSpace.Lab: return ConvertLabFromXyz64;
					case ColorSpace.Lch: return ConvertLchFromXyz64;
					case ColorSpace.Yxy: return ConvertYxyFromXyz64;
				}
			}
			
			// See if another simple transform fits.
			
			if (targetSpace == ColorSpace.Xyz)
			{
				switch (sourceSpace)
				{
					case ColorSpace.Gray: return ConvertGrayToXyz64;
					case ColorSpace.Rgb: return ConvertRgbToXyz64;
					case ColorSpace.Lab: return ConvertLabToXyz64;
					case ColorSpace.Lch: return ConvertLchToXyz64;
					case ColorSpace.Yxy: return ConvertYxyToXyz64;
				}
			}
			
			#endregion
			
			#region Compound transforms
			
			Action<Color64, Color64> toXyzTransform = null;
			Action<Color64, Color64> fromXyzTransform = null;
			
			switch (sourceSpace)
			{
				case ColorSpace.Gray: toXyzTransform = ConvertGrayToXyz64; break;
				case ColorSpace.Rgb: toXyzTransform = ConvertRgbToXyz64; break;
				case ColorSpace.Lab: toXyzTransform = ConvertLabToXyz64; break;
				case ColorSpace.Lch: toXyzTransform = ConvertLchToXyz64; break;
				case ColorSpace.Yxy: toXyzTransform = ConvertYxyToXyz64; break;
			}
			
			switch (targetSpace)
			{
				case ColorSpace.Gray: fromXyzTransform = ConvertGrayFromXyz64; break;
				case ColorSpace.Rgb: fromXyzTransform = ConvertRgbFromXyz64; break;
				case ColorSpace.Lab: fromXyzTransform = ConvertLabFromXyz64; break;
				case ColorSpace.Lch: fromXyzTransform = ConvertLchFromXyz64; break;
				case ColorSpace.Yxy: fromXyzTransform = ConvertYxyFromXyz64; break;
			}
			
			Color64 tempColor = new Color64(ColorSpace.Undefined);
			
			return (source, target) =>
			{
				toXyzTransform(source, tempColor);
				fromXyzTransform(tempColor, target);
			};
			
			#endregion
		}
		
		/// <summary>
		/// Gets the <see cref="ColorComponents"/> corresponding to the 
		/// specified color space.
		/// </summary>
		/// <param name="colorSpace">The color space to check.</param>
		/// <returns>The number of color components.</returns>
		
		public static ColorComponents GetColorComponents(ColorSpace colorSpace)
		{
			// Only Gray has one channel; every other listed space has three. Anything else,
			// including Undefined and Custom, yields Undefined, and Transform's CPU loops then
			// match none of their cases.
			switch (colorSpace)
			{
				default:
					return ColorComponents.Undefined;
				case ColorSpace.Gray:
					return ColorComponents.One;
				case ColorSpace.Lab:
				case ColorSpace.Lch:
				case ColorSpace.Rgb:
				case ColorSpace.Xyz:
				case ColorSpace.Yxy:
					return ColorComponents.Three;
			}
		}

		/// <summary>
		/// Determines whether the specified color space is a valid for 
		/// color space transforms (i.e. not <see cref="ColorSpace.Undefined"/> 
		/// and not <see cref="ColorSpace.Custom"/>).
		/// </summary>
		/// <param name="colorSpace">The color space to check.</param>
		/// <returns>
		/// <c>true</c> if the specified color space is intended for
		/// color space transform; otherwise, <c>false</c>.
		/// </returns>
		
		public static Boolean IsContextColorSpace(ColorSpace colorSpace)
		{
			// True for every value except Undefined and Custom.
			return colorSpace != ColorSpace.Undefined &&
				colorSpace != ColorSpace.Custom;
		}
		
		#endregion
		
		#region GPU methods
		
		/// <summary>
		/// Kernel method to convert from "gamma" to "linear" color space.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns>The converted value.</returns>
		[Cudafy]
		public static Single KernelColorSpaceTransformGammaToLinear32
			(Single value)
		{
			// sRGB decoding on a 0..1 value: slope 1/12.92 up to 0.04045, and the 2.4 power curve
			// above it. Example: 0.5 gives ((0.5 + 0.055) / 1.055)^2.4 ≈ 0.214. Kernels call it on
			// channels already divided by full scale.
			return value <= 0.04045f ? (value / 12.92f) : 
				GMath.Pow((value + 0.055f) / 1.055f, 2.4f);
		}
		
		/// <summary>
		/// Kernel method to convert back from "linear" to "gamma" color space.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns>The converted value.</returns>
		[Cudafy]
		public static Single KernelColorSpaceTransformGammaFromLinear32
			(Single value)
		{
			// sRGB encoding: slope 12.92 up to 0.0031308, and 1.055·v^(1/2.4) − 0.055 above, where
			// 0.41666666 is 1/2.4. Example: 0.214 maps back to about 0.5. There is no clamp here.
			// The RgbFromXyz kernels clamp before calling it; the GrayFromXyz kernels clamp only
			// the final luma.
			return value <= 0.0031308f ? (value * 12.92f) : 
				(1.055f * GMath.Pow(value, 0.41666666f) - 0.055f);
		}
		
		#endregion
		
		#region Private methods
		
		/// <summary>
		/// Fills the four sRGB tables. Each index is divided by full scale, run through the curve,
		/// and the result is rounded back to full scale. Example at 8 bits: index 128 decodes to
		/// linear 55 and encodes to gamma 188.
		/// </summary>
		private static void InitializeGamma()
		{
			linearRgbFromGamma8 = new Int32[256];
			gammaRgbFromLinear8 = new Int16[256];
			linearRgbFromGamma16 = new Int32[65536];
			gammaRgbFromLinear16 = new Int32[65536];
			
			for (Int32 i = 0; i < 256; i++)
			{
				Double x = i / 255.0;
				
				// Same thresholds as the kernel helpers but with > instead of <=. The two segments
				// meet at the threshold, so the difference stays within rounding.
				Double linear = x > 0.04045 ?
					System.Math.Pow((x + 0.055) / 1.055, 2.4) : x / 12.92;
				Double gamma = x > 0.0031308 ?
					1.055 * System.Math.Pow(x, 1.0 / 2.4) - 0.055 : x * 12.92;
				
				// For inputs in 0..1 the decoded value stays in 0..1, so this entry needs no
				// clamp; index 0 maps to 0 and index 255 to 255.
				linearRgbFromGamma8[i] = (Int32)System.Math.Round(linear * 255);
				// The encoded value is clamped to 0..255 so rounding cannot leave the byte range.
				// ConvertRgbFromXyz8 clamps its linear value to 0..255 before it indexes this
				// table.
				gammaRgbFromLinear8[i] = (Int16)System.Math.Min(System.Math.Max(
					(Int32)System.Math.Round(gamma * 255), 0), 255);
			}
			
			// 16-bit tables: same computation over 65536 entries with full scale 65535.
			// ConvertRgbToXyz16 multiplies these Int32 entries directly by the matrix. Even the
			// largest row sum, 8920, gives 65535 × 8920 ≈ 585 million, well within Int32.
			for (Int32 i = 0; i < 65536; i++)
			{
				Double x = i / 65535.0;
				
				Double linear = x > 0.04045 ?
					System.Math.Pow((x + 0.055) / 1.055, 2.4) : x / 12.92;
				Double gamma = x > 0.0031308 ?
					1.055 * System.Math.Pow(x, 1.0 / 2.4) - 0.055 : x * 12.92;
				
				linearRgbFromGamma16[i] = (Int32)System.Math.Round(linear * 65535);
				gammaRgbFromLinear16[i] = System.Math.Min(System.Math.Max(
					(Int32)System.Math.Round(gamma * 65535), 0), 65535);
			}
		}

		/// <summary>
		/// Builds the fixed-point tables for both Lab directions. Lab to XYZ: the L, a and b
		/// channels become f(Y) and the offsets for f(X) and f(Z), and inverse-f tables cover every
		/// f these can add up to. XYZ to Lab: forward f tables cover XYZ from −1 to 2 times full
		/// scale, and L, a and b tables cover every value f(Y), f(X) − f(Y) and f(Y) − f(Z) can
		/// take. Index ranges are taken from the end entries of the 16-bit tables and shared by
		/// both depths.
		/// </summary>
		private static void InitializeLab()
		{
			#region Lab to XYZ
			
			Int32 baseCount = 256;
			Int32 baseCount2 = 65536;
			
			fyFromLightness8 = new Int32[baseCount];
			fxOffsetFromA8 = new Int32[baseCount];
			fzOffsetFromB8 = new Int32[baseCount];
			fyFromLightness16 = new Int32[baseCount2];
			fxOffsetFromA16 = new Int32[baseCount2];
			fzOffsetFromB16 = new Int32[baseCount2];

			// Channel encoding used throughout: an L channel of 0..full means L* 0..100, and a and
			// b channels map linearly to a*, b* from −120 to +120, so the midpoint is neutral.
			for (Int32 i = 0; i < baseCount; i++)
			{
				Double x = i / 255.0;
				
				// f(Y) = (L* + 16) / 116. Example: byte 128 is L* ≈ 50.196, giving f(Y) ≈ 0.5707,
				// stored as 37398.
				Double l = (x * 100.0 + 16.0) / 116.0;
				Double a = (x * 240.0 - 120.0) / 500.0;
				Double b = (x * 240.0 - 120.0) / 200.0;

				fyFromLightness8[i] = (Int32)System.Math.Round(l * 65535);
				fxOffsetFromA8[i] = (Int32)System.Math.Round(a * 65535);
				fzOffsetFromB8[i] = (Int32)System.Math.Round(b * 65535);
			}
			
			// Same formulas at 16 bits. The first and last entries equal those of the 8-bit
			// tables, and all tables rise with their index, so ranges taken from the 16-bit ends
			// also cover every 8-bit value.
			for (Int32 i = 0; i < baseCount2; i++)
			{
				Double x = i / 65535.0;
				
				Double l = (x * 100.0 + 16.0) / 116.0;
				Double a = (x * 240.0 - 120.0) / 500.0;
				Double b = (x * 240.0 - 120.0) / 200.0;
				
				fyFromLightness16[i] = (Int32)System.Math.Round(l * 65535);
				fxOffsetFromA16[i] = (Int32)System.Math.Round(a * 65535);
				fzOffsetFromB16[i] = (Int32)System.Math.Round(b * 65535);
			}
			
			// fyMin is round(16/116 × 65535) = 9039, for L* = 0, and fyMax is 65535, for L* = 100.
			// yFromFy only needs entries between these two.
			Int32 fyMin = fyFromLightness16[0];
			Int32 fyMax = fyFromLightness16[fyFromLightness16.Length - 1];
			
			// The base is −9039, so an f(Y) of 9039 reads index 0 and 65535 reads the last of
			// 56497 entries.
			yFromFyBase = -fyMin;
			yFromFy8 = new Int16[fyMax - fyMin + 1];
			yFromFy16 = new Int32[fyMax - fyMin + 1];
			
			for (Int32 i = 0; i < yFromFy16.Length; i++)
			{
				// Turns each index back into its f value, undoing the base offset.
				Double l = (i - yFromFyBase) / 65535.0;

				// Inverse CIE f: the cube above 6/29, and below it the linear segment 3·(6/29)²·(f
				// − 4/29), which reaches 0 at f = 4/29 and goes negative below. Example: f =
				// 0.5707 gives Y ≈ 0.1858, stored as 47 at 8 bits.
				Double x = l > (6.0 / 29.0) ? System.Math.Pow(l, 3) :
					(l - 4.0 / 29.0) * 3 * System.Math.Pow(6.0 / 29.0, 2);
				
				// Results are clamped to −255..510 and −65535..131070, not to 0..full. f(Y) stays
				// within 0.138..1, so Y never reaches these bounds, but the X and Z tables below
				// use the same clamp and do go past full scale.
				yFromFy8[i] = 
					System.Math.Min(System.Math.Max((Int16)System.Math.Round(x * 255), 
					SNorm8Min), SNorm8Max);
				yFromFy16[i] =
					System.Math.Min(System.Math.Max((Int32)System.Math.Round(x * 65535), 
					SNorm16Min), SNorm16Max);
			}

			Int32 fxMin = fyMin + fxOffsetFromA16[0];
			Int32 fxMax = fyMax + fxOffsetFromA16[fxOffsetFromA16.Length - 1];
			
			// The base of 6689 moves the negative end to index 0. Negative f values fall on the
			// linear segment and give negative X.
			xFromFxBase = -fxMin;
			xFromFx8 = new Int16[fxMax - fxMin + 1];
			xFromFx16 = new Int32[fxMax - fxMin + 1];
			
			for (Int32 i = 0; i < xFromFx16.Length; i++)
			{
				Double l = (i - xFromFxBase) / 65535.0;
				
				Double x = l > (6.0 / 29.0) ? System.Math.Pow(l, 3) :
					(l - 4.0 / 29.0) * 3 * System.Math.Pow(6.0 / 29.0, 2);
				
				// Scales by Xn = 0.95047, so f(X) = 1 gives X ≈ 0.95, which is 242 at 8 bits.
				x *= 0.95047;
				
				xFromFx8[i] = 
					System.Math.Min(System.Math.Max((Int16)System.Math.Round(x * 255), 
					SNorm8Min), SNorm8Max);
				xFromFx16[i] = 
					System.Math.Min(System.Math.Max((Int32)System.Math.Round(x * 65535), 
					SNorm16Min), SNorm16Max);
			}
			
			Int32 fzMin = fyMin - fzOffsetFromB16[fzOffsetFromB16.Length - 1];
			Int32 fzMax = fyMax - fzOffsetFromB16[0];

			// The base of 30282 makes this the largest of the three inverse tables, with 135139
			// entries.
			zFromFzBase = -fzMin;
			zFromFz8 = new Int16[fzMax - fzMin + 1];
			zFromFz16 = new Int32[fzMax - fzMin + 1];
			
			for (Int32 i = 0; i < zFromFz16.Length; i++)
			{
				Double l = (i - zFromFzBase) / 65535.0;
				
				Double x = l > (6.0 / 29.0) ? System.Math.Pow(l, 3) :
					(l - 4.0 / 29.0) * 3 * System.Math.Pow(6.0 / 29.0, 2);
				
				// Zn = 1.08883. Large f(Z) values reach several times full scale and are cut at
				// the 2× bound; for example, f(Z) = 1.6 gives about 4.46 before clamping.
				x *= 1.08883;
				
				zFromFz8[i] = 
					System.Math.Min(System.Math.Max((Int16)System.Math.Round(x * 255), 
					SNorm8Min), SNorm8Max);
				zFromFz16[i] = 
					System.Math.Min(System.Math.Max((Int32)System.Math.Round(x * 65535), 
					SNorm16Min), SNorm16Max);
			}
			
			#endregion
			
			#region XYZ to Lab
			
			// The forward tables are indexed by an XYZ channel plus 255 (or plus 65535). They
			// cover channel values −255..510 (or −65535..131070), the span the inverse tables
			// clamp to.
			labFromXyzBase8 = 255;
			labFromXyzBase16 = 65535;

			// 766 and 196606 entries: three times full scale, plus one.
			fxFromX8 = new Int32[255 * 3 + 1];
			fyFromY8 = new Int32[255 * 3 + 1];
			fzFromZ8 = new Int32[255 * 3 + 1];
			fxFromX16 = new Int32[65535 * 3 + 1];
			fyFromY16 = new Int32[65535 * 3 + 1];
			fzFromZ16 = new Int32[65535 * 3 + 1];

			for (Int32 i = 0; i < fxFromX8.Length; i++)
			{
				// Turns the index back into a normalized XYZ value: −1 at index 0 and 2 at the
				// last index.
				Double x = (i - labFromXyzBase8) / 255.0;
				
				// Forward CIE f: the cube root above (6/29)³ ≈ 0.008856, otherwise the linear
				// segment t·(29/6)²/3 + 4/29, which keeps f finite for small and negative values.
				// Example: an X channel of 242 gives X/Xn ≈ 0.9985, f ≈ 0.9995, stored as about
				// 65502.
				if (x > System.Math.Pow(6.0 / 29.0, 3))
				{
					fxFromX8[i] = (Int32)System.Math.Round(
						System.Math.Pow(x / 0.95047, 1.0 / 3.0) * 65535);
					fyFromY8[i] = (Int32)System.Math.Round(
						System.Math.Pow(x, 1.0 / 3.0) * 65535);
					fzFromZ8[i] = (Int32)System.Math.Round(
						System.Math.Pow(x / 1.08883, 1.0 / 3.0) * 65535);
				}
				else
				{
					fxFromX8[i] = (Int32)System.Math.Round
						((x / 0.95047 * (1.0 / 3.0) * System.Math.Pow(29.0 / 6.0, 2) + 
						4.0 / 29.0) * 65535);
					fyFromY8[i] = (Int32)System.Math.Round
						((x * (1.0 / 3.0) * System.Math.Pow(29.0 / 6.0, 2) + 
						4.0 / 29.0) * 65535);
					fzFromZ8[i] = (Int32)System.Math.Round
						((x / 1.08883 * (1.0 / 3.0) * System.Math.Pow(29.0 / 6.0, 2) + 
						4.0 / 29.0) * 65535);
				}
			}
			
			// Same construction at 16 bits, with one entry for each channel value from −65535 to
			// 131070.
			for (Int32 i = 0; i < fxFromX16.Length; i++)
			{
				Double x = (i - labFromXyzBase16) / 65535.0;
				
				if (x > System.Math.Pow(6.0 / 29.0, 3))
				{
					fxFromX16[i] = (Int32)System.Math.Round
						(System.Math.Pow(x / 0.95047, 1.0 / 3.0) * 65535);
					fyFromY16[i] = (Int32)System.Math.Round
						(System.Math.Pow(x, 1.0 / 3.0) * 65535);
					fzFromZ16[i] = (Int32)System.Math.Round
						(System.Math.Pow(x / 1.08883, 1.0 / 3.0) * 65535);
				}
				else
				{
					fxFromX16[i] = (Int32)System.Math.Round
						((x / 0.95047 * (1.0 / 3.0) * System.Math.Pow(29.0 / 6.0, 2) + 
						4.0 / 29.0) * 65535);
					fyFromY16[i] = (Int32)System.Math.Round
						((x * (1.0 / 3.0) * System.Math.Pow(29.0 / 6.0, 2) + 
						4.0 / 29.0) * 65535);
					fzFromZ16[i] = (Int32)System.Math.Round
						((x / 1.08883 * (1.0 / 3.0) * System.Math.Pow(29.0 / 6.0, 2) + 
						4.0 / 29.0) * 65535);
				}
			}
			
			// The extremes of f(Y) sit at the table ends. At Y = −1 the linear segment gives about
			// −7.649 (−501284); the cube root of 2 gives about 1.26 (82569). The 8-bit table has
			// the same end values.
			Int32 lightnessMin = fyFromY16[0];
			Int32 lightnessMax = fyFromY16[fyFromY16.Length - 1];
			
			// The base moves the most negative f(Y) to index 0, so the table spans every f(Y)
			// either depth can produce.
			lightnessFromFyBase = -lightnessMin;
			lightnessFromFy8 = new Int16[lightnessMax - lightnessMin + 1];
			lightnessFromFy16 = new Int32[lightnessMax - lightnessMin + 1];
			
			for (Int32 i = 0; i < lightnessFromFy16.Length; i++)
			{
				// L* = 116·f − 16, divided by 100, scaled to the channel and clamped to 0..full.
				// Examples: f = 1 gives 255 at 8 bits, and f ≈ 0.5691 (Y byte 47) gives L* ≈ 50.0,
				// channel 128.
				Double f = (i - lightnessFromFyBase) / 65535.0;
				
				lightnessFromFy8[i] = System.Math.Min(System.Math.Max((Int16)System.Math.Round(
					(116.0 * f - 16.0) / 100.0 * 255), (Int16)0), (Int16)255);
				lightnessFromFy16[i] = System.Math.Min(System.Math.Max((Int32)System.Math.Round(
					(116.0 * f - 16.0) / 100.0 * 65535), 0), 65535);
			}
			
			// a depends on f(X) − f(Y). Both forward tables rise with their index, so the extremes
			// pair the smallest f(X) with the largest f(Y), and the reverse.
			Int32 aMin = fxFromX16[0] - fyFromY16[fyFromY16.Length - 1];
			Int32 aMax = fxFromX16[fxFromX16.Length - 1] - fyFromY16[0];
			
			aFromFxFyBase = -aMin;
			aFromFxFy8 = new Int16[aMax - aMin + 1];
			aFromFxFy16 = new Int32[aMax - aMin + 1];
			
			for (Int32 i = 0; i < aFromFxFy16.Length; i++)
			{
				// a* = 500·(f(X) − f(Y)), mapped from −120..120 to 0..1 and scaled. Example: a
				// difference of 0 gives 0.5, which is 127.5 at 8 bits; Math.Round rounds it to 128
				// by its default round-half-to-even rule.
				Double f = ((Double)i - aFromFxFyBase) / 65535.0;
				
				// The clamp to 0..full makes any a* beyond ±120 saturate: an a* of +120 or more
				// stores 255.
				aFromFxFy8[i] = System.Math.Min(System.Math.Max((Int16)System.Math.Round(
					(500.0 * f + 120.0) / 240.0 * 255), (Int16)0), (Int16)255);
				aFromFxFy16[i] = System.Math.Min(System.Math.Max((Int32)System.Math.Round(
					(500.0 * f + 120.0) / 240.0 * 65535), 0), 65535);
			}
			
			// b depends on f(Y) − f(Z), so its extremes pair the smallest f(Y) with the largest
			// f(Z), and the reverse.
			Int32 bMin = fyFromY16[0] - fzFromZ16[fzFromZ16.Length - 1];
			Int32 bMax = fyFromY16[fyFromY16.Length - 1] - fzFromZ16[0];
			
			bFromFyFzBase = -bMin;
			bFromFyFz8 = new Int16[bMax - bMin + 1];
			bFromFyFz16 = new Int32[bMax - bMin + 1];
			
			for (Int32 i = 0; i < bFromFyFz16.Length; i++)
			{
				// b* = 200·(f(Y) − f(Z)), mapped the same way. Example: for 8-bit white XYZ (242,
				// 255, 277), f(Y) − f(Z) ≈ 51/65535, so b* ≈ 0.156 and the channel is about 127.7,
				// rounded to 128.
				Double f = ((Double)i - bFromFyFzBase) / 65535.0;
				
				bFromFyFz8[i] = System.Math.Min(System.Math.Max((Int16)System.Math.Round(
					(200.0 * f + 120.0) / 240.0 * 255), (Int16)0), (Int16)255);
				bFromFyFz16[i] = System.Math.Min(System.Math.Max((Int32)System.Math.Round(
					(200.0 * f + 120.0) / 240.0 * 65535), 0), 65535);
			}
			
			#endregion
		}

		/// <summary>
		/// Builds the hue tables used by ConvertLchToXyz8 and ConvertLchToXyz16. A hue channel h
		/// maps to the angle 2π·h/full, so h = 0 and h = full both point along +a.
		/// </summary>
		private static void InitializeLch()
		{
			cosFromHue8 = new Double[256];
			sinFromHue8 = new Double[256];
			cosFromHue16 = new Double[65536];
			sinFromHue16 = new Double[65536];
			
			for (Int32 i = 0; i < 256; i++)
			{
				Double x = i / 255.0;
				
				Double angle = x * 2 * System.Math.PI;
				
				// For example, at hue 64 of 255 the angle is about 1.577 rad, cos is about -0.006
				// and sin is about 1. Chroma 255 then gives a ≈ 127 and b ≈ 127.5 + 180 = 307,
				// which ConvertLchToXyz8 clamps to 255 before the Lab tables.
				cosFromHue8[i] = System.Math.Cos(angle) * System.Math.Sqrt(0.5);
				sinFromHue8[i] = System.Math.Sin(angle) * System.Math.Sqrt(0.5);
			}
			
			// 16-bit hue tables, built the same way with 65536 entries. ConvertLchFromXyz16
			// inverts this by multiplying atan2 by 10430.2192 ≈ 65535/(2π).
			for (Int32 i = 0; i < 65536; i++)
			{
				Double x = i / 65535.0;
				
				Double angle = x * 2 * System.Math.PI;
				
				cosFromHue16[i] = System.Math.Cos(angle) * System.Math.Sqrt(0.5);
				sinFromHue16[i] = System.Math.Sin(angle) * System.Math.Sqrt(0.5);
			}

			lengthFromSquaredLength = new Int32[65536];
			
			for (Int32 i = 0; i < 65536; i++)
			{
				Double x = i / 65535.0;
				
				lengthFromSquaredLength[i] = (Int32)System.Math.Round(System.Math.Sqrt(x));
			}
		}
		
		#endregion
		
		#region Picture transform

		/// <summary>
		/// Transforms the source picture into the color space of the 
		/// target picture.
		/// </summary>
		/// <param name="pictureSource">The picture source.</param>
		/// <param name="pictureTarget">The picture target.</param>
		/// <param name="processingOptions">The processing options.</param>
		
		public static void Transform(
			SpatialPicture pictureSource, SpatialPicture pictureTarget,
			ProcessingOptions processingOptions = null)
		{
			#region Source/target check
			
			// The target is compared against the source: same bit depth, size and location, but
			// not color space, since that is what this method changes.
			Checks.CheckPicture(pictureSource, true);
			
			CalneDor.Core.Checks.CheckTrue(pictureSource.IsCompatibleWith(pictureTarget, 
				PictureComparisons.BitDepth | PictureComparisons.Height | 
				PictureComparisons.Location | PictureComparisons.Width));
			
			// Both pictures must carry a concrete color space; Undefined and Custom are rejected
			// before any work is done.
			CalneDor.Core.Checks.CheckTrue(IsContextColorSpace(pictureSource.ColorSpace));
			CalneDor.Core.Checks.CheckTrue(IsContextColorSpace(pictureTarget.ColorSpace));
			
			#endregion
			
			#region Initialization
			
			ColorSpace colorSpaceSource = pictureSource.ColorSpace;
			ColorSpace colorSpaceTarget = pictureTarget.ColorSpace;
			
			// With equal spaces nothing happens: the target keeps whatever pixels it had, and the
			// source is not copied into it.
			if (colorSpaceSource == colorSpaceTarget)
			{
				return;
			}
			
			// GetProcessingInfo takes the options by ref and can replace them, so a local variable
			// is passed. The GPU lambda below captures this local, not the caller's argument.
			ProcessingOptions localOptions = processingOptions;
			GpuProcessingInfo processingInfo;
			
			pictureSource.GetProcessingInfo(ref localOptions, out processingInfo);
			
			#endregion
			
			#region GPU processing
			
			// GPU path: all the work below runs inside the job handed to GpuProvider.Launch, and
			// the method returns after the Launch call without reaching the CPU code.
			if (processingInfo.UseGpu)
			{
				GpuProvider.Launch(localOptions, processingInfo, () =>
				{
					// Relocation, allocation, copying and disposal inside the job all use options
					// derived with WithoutLock.
					ProcessingOptions nolock = localOptions.WithoutLock();
					
					SpatialPicture pictureSourceGpu = pictureSource;
					SpatialPicture pictureTargetGpu = pictureTarget;
					
					// When the source is not already on the GPU, it is copied there and a new GPU
					// target is created. Otherwise the kernels work on the caller's pictures
					// directly.
					if (processingInfo.GpuInput == false)
					{
						pictureSourceGpu = pictureSource.RelocateNew
							(PictureLocation.Gpu, nolock);
						
						// The new target's properties come from the source picture; only the
						// device id and the location are changed before it is created.
						SpatialPictureProperties properties = 
							(SpatialPictureProperties)(Object)pictureSource.GetProperties();
						
						properties.DeviceId = processingInfo.Device.Id;
						properties.Location = PictureLocation.Gpu;
						
						pictureTargetGpu = new SpatialPicture(properties, 
							(ProcessingOptions)null);
					}
					
					GpuDevice device = processingInfo.Device;
					
					GPGPU gpu = device.Gpu;
					
					// The grid size follows the source's width and height. Kernels skip threads
					// whose x or y falls outside the data, so the grid may be larger than the
					// image.
					GpuLaunchInfo launchInfo = processingInfo.
						GetLaunchInfo(pictureSource.Width, pictureSource.Height);
					
					// Three routes: an XYZ source needs one kernel into the target; an XYZ target
					// needs one kernel from the source; any other pair runs two kernels through
					// XYZ data.
					switch (colorSpaceSource)
					{
						case ColorSpace.Xyz:
							// The element type of Data depends on bit depth: Byte for Bpp8, UInt16
							// for Bpp16, Single for Bpp32. Every array is indexed [plane, y, x].
							switch (pictureSourceGpu.BitDepth)
							{
								#region Bpp8
								
								case BitDepth.Bpp8:
								{
									Byte[,,] dataSource = (Byte[,,])
										pictureSourceGpu.Data;
									Byte[,,] dataTarget = (Byte[,,])
										pictureTargetGpu.Data;
									
									switch (colorSpaceTarget)
									{
										case ColorSpace.Gray:
											gpu.Launch(
												launchInfo.BlocksPerGrid, 
												launchInfo.ThreadsPerBlock, 
												KernelColorSpaceTransformConvertGrayFromXyz8,
												dataSource, dataTarget);
											break;
											
										case ColorSpace.Rgb:
											gpu.Launch(
												launchInfo.BlocksPerGrid, 
												launchInfo.ThreadsPerBlock, 
												KernelColorSpaceTransformConvertRgbFromXyz8,
												dataSource, dataTarget);
											break;
											
										case ColorSpace.Lab:
											gpu.Launch(
												launchInfo.BlocksPerGrid, 
												launchInfo.ThreadsPerBlock, 
												KernelColorSpaceTransformConvertLabFromXyz8,
												dataSource, dataTarget);
											break;
											
										case ColorSpace.Lch:
											gpu.Launch(
												launchInfo.BlocksPerGrid, 
												launchInfo.ThreadsPerBlock, 
												KernelColorSpaceTransformConvertLchFromXyz8,
												dataSource, dataTarget);
											break;
											
										case ColorSpace.Yxy:
											gpu.Launch(
												launchInfo.BlocksPerGrid, 
												launchInfo.ThreadsPerBlock, 
												KernelColorSpaceTransformConvertYxyFromXyz8,
												dataSource, dataTarget);
											break;
									}
								}
								break;
								
								#endregion
								
								#region Bpp16
								
								case BitDepth.Bpp16:
								{
									UInt16[,,] dataSource = (UInt16[,,])
										pictureSourceGpu.Data;
									UInt16[,,] dataTarget = (UInt16[,,])
										pictureTargetGpu.Data;
									
									switch (colorSpaceTarget)
									{
										case ColorSpace.Gray:
											gpu.Launch(
												launchInfo.BlocksPerGrid, 
												launchInfo.ThreadsPerBlock, 
												KernelColorSpaceTransformConvertGrayFromXyz16,
												dataSource, dataTarget);
											break;
											
										case ColorSpace.Rgb:
											gpu.Launch(
												launchInfo.BlocksPerGrid, 
												launchInfo.ThreadsPerBlock, 
												KernelColorSpaceTransformConvertRgbFromXyz16,
												dataSource, dataTarget);
											break;
											
										case ColorSpace.Lab:
											gpu.Launch(
												launchInfo.BlocksPerGrid, 
												launchInfo.ThreadsPerBlock, 
												KernelColorSpaceTransformConvertLabFromXyz16,
												dataSource, dataTarget);
											break;
											
										case ColorSpace.Lch:
											gpu.Launch(
												launchInfo.BlocksPerGrid, 
												launchInfo.ThreadsPerBlock, 
												KernelColorSpaceTransformConvertLchFromXyz16,
												dataSource, dataTarget);
											break;
											
										case ColorSpace.Yxy:
											gpu.Launch(
												launchInfo.BlocksPerGrid, 
												launchInfo.ThreadsPerBlock, 
												KernelColorSpaceTransformConvertYxyFromXyz16,
												dataSource, dataTarget);
											break;
									}
								}
								break;
								
								#endregion
								
								#region Bpp32
								
								case BitDepth.Bpp32:
								{
									Single[,,] dataSource = (Single[,,])
										pictureSourceGpu.Data;
									Single[,,] dataTarget = (Single[,,])
										pictureTargetGpu.Data;
									
									switch (colorSpaceTarget)
									{
										case ColorSpace.Gray:
											gpu.Launch(
												launchInfo.BlocksPerGrid, 
												launchInfo.ThreadsPerBlock, 
												KernelColorSpaceTransformConvertGrayFromXyz32,
												dataSource, dataTarget);
											break;
											
										case ColorSpace.Rgb:
											gpu.Launch(
												launchInfo.BlocksPerGrid, 
												launchInfo.ThreadsPerBlock, 
												KernelColorSpaceTransformConvertRgbFromXyz32,
												dataSource, dataTarget);
											break;
											
										case ColorSpace.Lab:
											gpu.Launch(
												launchInfo.BlocksPerGrid, 
												launchInfo.ThreadsPerBlock, 
												KernelColorSpaceTransformConvertLabFromXyz32,
												dataSource, dataTarget);
											break;
											
										case ColorSpace.Lch:
											gpu.Launch(
												launchInfo.BlocksPerGrid, 
												launchInfo.ThreadsPerBlock, 
												KernelColorSpaceTransformConvertLchFromXyz32,
												dataSource, dataTarget);
											break;
											
										case ColorSpace.Yxy:
											gpu.Launch(
												launchInfo.BlocksPerGrid, 
												launchInfo.ThreadsPerBlock, 
												KernelColorSpaceTransformConvertYxyFromXyz32,
												dataSource, dataTarget);
											break;
									}
								}
								break;
								
								#endregion

								#region Bpp64
								
								case BitDepth.Bpp64:
								{
									Checks.CheckGpuDoublePrecision();
								}
								break;

								#endregion
							}
							break;
						
						default:
							// Any non-XYZ source with an XYZ target: the matching to-XYZ kernel
							// writes straight into the target.
							if (colorSpaceTarget == ColorSpace.Xyz)
							{
								switch (pictureSourceGpu.BitDepth)
								{
									#region Bpp8
									
									case BitDepth.Bpp8:
									{
										Byte[,,] dataSource = (Byte[,,])
											pictureSourceGpu.Data;
										Byte[,,] dataTarget = (Byte[,,])
											pictureTargetGpu.Data;
										
										switch (colorSpaceSource)
										{
											case ColorSpace.Gray:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertGrayToXyz8,
													dataSource, dataTarget);
												break;
												
											case ColorSpace.Rgb:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertRgbToXyz8,
													dataSource, dataTarget);
												break;
												
											case ColorSpace.Lab:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertLabToXyz8,
													dataSource, dataTarget);
												break;
												
											case ColorSpace.Lch:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertLchToXyz8,
													dataSource, dataTarget);
												break;
												
											case ColorSpace.Yxy:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertYxyToXyz8,
													dataSource, dataTarget);
												break;
										}
									}
									break;
									
									#endregion
									
									#region Bpp16
									
									case BitDepth.Bpp16:
									{
										UInt16[,,] dataSource = (UInt16[,,])
											pictureSourceGpu.Data;
										UInt16[,,] dataTarget = (UInt16[,,])
											pictureTargetGpu.Data;
										
										switch (colorSpaceSource)
										{
											case ColorSpace.Gray:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertGrayToXyz16,
													dataSource, dataTarget);
												break;
												
											case ColorSpace.Rgb:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertRgbToXyz16,
													dataSource, dataTarget);
												break;
												
											case ColorSpace.Lab:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertLabToXyz16,
													dataSource, dataTarget);
												break;
												
											case ColorSpace.Lch:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertLchToXyz16,
													dataSource, dataTarget);
												break;
												
											case ColorSpace.Yxy:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertYxyToXyz16,
													dataSource, dataTarget);
												break;
										}
									}
									break;
									
									#endregion
									
									#region Bpp32
									
									case BitDepth.Bpp32:
									{
										Single[,,] dataSource = (Single[,,])
											pictureSourceGpu.Data;
										Single[,,] dataTarget = (Single[,,])
											pictureTargetGpu.Data;
										
										switch (colorSpaceSource)
										{
											case ColorSpace.Gray:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertGrayToXyz32,
													dataSource, dataTarget);
												break;
												
											case ColorSpace.Rgb:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertRgbToXyz32,
													dataSource, dataTarget);
												break;
												
											case ColorSpace.Lab:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertLabToXyz32,
													dataSource, dataTarget);
												break;
												
											case ColorSpace.Lch:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertLchToXyz32,
													dataSource, dataTarget);
												break;
												
											case ColorSpace.Yxy:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertYxyToXyz32,
													dataSource, dataTarget);
												break;
										}
									}
									break;
									
									#endregion
								}
							}
							else
							{
								// The channel counts of both spaces decide whether the target can
								// also hold the intermediate XYZ data.
								ColorComponents componentsSource = GetColorComponents
									(colorSpaceSource);
								ColorComponents componentsTarget = GetColorComponents
									(colorSpaceTarget);
								
								// The intermediate space is always XYZ, which has three channels.
								const ColorSpace colorSpaceTemp = ColorSpace.Xyz;
								
								ColorComponents componentsTemp = GetColorComponents
									(colorSpaceTemp);
								
								SpatialPicture pictureTemp;
								
								// A separate XYZ picture is allocated unless both sides have three
								// channels. When both do, the target first receives XYZ and the
								// second kernel rewrites it in place. That works because every
								// from-XYZ kernel reads all three planes of its pixel before it
								// writes any.
								if (componentsSource != componentsTemp ||
									componentsTarget != componentsTemp)
								{
									// The temporary has the source's bit depth and size and is
									// created on the same device the kernels run on.
									pictureTemp = new SpatialPicture(colorSpaceTemp, 
										pictureSource.BitDepth, pictureSource.Width,
										pictureSource.Height, device, nolock);
								}
								else
								{
									pictureTemp = pictureTargetGpu;
								}
								
								// True only when a separate temporary was allocated above, so the
								// target itself is never disposed here.
								Boolean mustDisposePictureTemp = 
									!object.ReferenceEquals(pictureTemp, 
									pictureTargetGpu);
								
								// For each depth the to-XYZ kernel is launched into the temporary
								// first, then the from-XYZ kernel reads the temporary and writes
								// the target.
								switch (pictureSource.BitDepth)
								{
									#region Bpp8
									
									case BitDepth.Bpp8:
									{
										Byte[,,] dataSourceCpu = 
											(Byte[,,])pictureSourceGpu.Data;
										Byte[,,] dataTargetCpu = 
											(Byte[,,])pictureTargetGpu.Data;
										Byte[,,] dataTempCpu = 
											(Byte[,,])pictureTemp.Data;
										
										// First launch: source space into XYZ.
										switch (colorSpaceSource)
										{
											case ColorSpace.Gray:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertGrayToXyz8,
													dataSourceCpu, dataTempCpu);
												break;
												
											case ColorSpace.Rgb:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertRgbToXyz8,
													dataSourceCpu, dataTempCpu);
												break;
												
											case ColorSpace.Lab:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertLabToXyz8,
													dataSourceCpu, dataTempCpu);
												break;
												
											case ColorSpace.Lch:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertLchToXyz8,
													dataSourceCpu, dataTempCpu);
												break;
												
											case ColorSpace.Yxy:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertYxyToXyz8,
													dataSourceCpu, dataTempCpu);
												break;
										}
										
										// Second launch: XYZ into the requested space. Its input
										// is the temporary, which may be the target itself.
										switch (colorSpaceTarget)
										{
											case ColorSpace.Gray:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertGrayFromXyz8,
													dataTempCpu, dataTargetCpu);
												break;
												
											case ColorSpace.Rgb:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertRgbFromXyz8,
													dataTempCpu, dataTargetCpu);
												break;
												
											case ColorSpace.Lab:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertLabFromXyz8,
													dataTempCpu, dataTargetCpu);
												break;
												
											case ColorSpace.Lch:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertLchFromXyz8,
													dataTempCpu, dataTargetCpu);
												break;
												
											case ColorSpace.Yxy:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertYxyFromXyz8,
													dataTempCpu, dataTargetCpu);
												break;
										}
									}
									break;
									
									#endregion
									
									#region Bpp16
									
									case BitDepth.Bpp16:
									{
										UInt16[,,] dataSourceCpu = 
											(UInt16[,,])pictureSourceGpu.Data;
										UInt16[,,] dataTargetCpu = 
											(UInt16[,,])pictureTargetGpu.Data;
										UInt16[,,] dataTempCpu = 
											(UInt16[,,])pictureTemp.Data;
										
										switch (colorSpaceSource)
										{
											case ColorSpace.Gray:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertGrayToXyz16,
													dataSourceCpu, dataTempCpu);
												break;
												
											case ColorSpace.Rgb:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertRgbToXyz16,
													dataSourceCpu, dataTempCpu);
												break;
												
											case ColorSpace.Lab:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertLabToXyz16,
													dataSourceCpu, dataTempCpu);
												break;
												
											case ColorSpace.Lch:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertLchToXyz16,
													dataSourceCpu, dataTempCpu);
												break;
												
											case ColorSpace.Yxy:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertYxyToXyz16,
													dataSourceCpu, dataTempCpu);
												break;
										}
										
										switch (colorSpaceTarget)
										{
											case ColorSpace.Gray:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertGrayFromXyz16,
													dataTempCpu, dataTargetCpu);
												break;
												
											case ColorSpace.Rgb:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertRgbFromXyz16,
													dataTempCpu, dataTargetCpu);
												break;
												
											case ColorSpace.Lab:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertLabFromXyz16,
													dataTempCpu, dataTargetCpu);
												break;
												
											case ColorSpace.Lch:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertLchFromXyz16,
													dataTempCpu, dataTargetCpu);
												break;
												
											case ColorSpace.Yxy:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertYxyFromXyz16,
													dataTempCpu, dataTargetCpu);
												break;
										}
									}
									break;
									
									#endregion
									
									#region Bpp32

									case BitDepth.Bpp32:
									{
										Single[,,] dataSourceCpu = 
											(Single[,,])pictureSourceGpu.Data;
										Single[,,] dataTargetCpu = 
											(Single[,,])pictureTargetGpu.Data;
										Single[,,] dataTempCpu = 
											(Single[,,])pictureTemp.Data;
										
										switch (colorSpaceSource)
										{
											case ColorSpace.Gray:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertGrayToXyz32,
													dataSourceCpu, dataTempCpu);
												break;
												
											case ColorSpace.Rgb:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertRgbToXyz32,
													dataSourceCpu, dataTempCpu);
												break;
												
											case ColorSpace.Lab:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertLabToXyz32,
													dataSourceCpu, dataTempCpu);
												break;
												
											case ColorSpace.Lch:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertLchToXyz32,
													dataSourceCpu, dataTempCpu);
												break;
												
											case ColorSpace.Yxy:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertYxyToXyz32,
													dataSourceCpu, dataTempCpu);
												break;
										}
										
										switch (colorSpaceTarget)
										{
											case ColorSpace.Gray:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertGrayFromXyz32,
													dataTempCpu, dataTargetCpu);
												break;
												
											case ColorSpace.Rgb:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertRgbFromXyz32,
													dataTempCpu, dataTargetCpu);
												break;
												
											case ColorSpace.Lab:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertLabFromXyz32,
													dataTempCpu, dataTargetCpu);
												break;
												
											case ColorSpace.Lch:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertLchFromXyz32,
													dataTempCpu, dataTargetCpu);
												break;
												
											case ColorSpace.Yxy:
												gpu.Launch(
													launchInfo.BlocksPerGrid, 
													launchInfo.ThreadsPerBlock,
													KernelColorSpaceTransformConvertYxyFromXyz32,
													dataTempCpu, dataTargetCpu);
												break;
										}
									}
									break;
									
									#endregion
								}
								
								// The temporary is released after both launches. When the target
								// served as the temporary, nothing is released.
								if (mustDisposePictureTemp)
								{
									pictureTemp.Dispose(nolock);
								}
							}
							break;
					}
					
					// If the pictures started off the GPU, the result is copied back into the
					// caller's target and both GPU copies are disposed. If the input was already
					// on the GPU, the kernels wrote into the caller's target directly.
					if (processingInfo.GpuInput == false)
					{
						pictureTargetGpu.CopyTo(pictureTarget, nolock);
						
						pictureSourceGpu.Dispose(nolock);
						pictureTargetGpu.Dispose(nolock);
					}
				});
				
				// Returning here keeps the CPU code below from converting the picture a second
				// time.
				return;
			}
			
			#endregion
			
			#region CPU processing
			
			// CPU path: each depth gets a row buffer of colors and one converter delegate from
			// CreateTransformN. A loop then loads each row, converts it pixel by pixel and stores
			// the results.
			BitDepth bitDepthSource = pictureSource.BitDepth;
			
			Int32 width = pictureSource.Width;
			Int32 height = pictureSource.Height;
			
			// The channel counts decide how many planes are read from the source and written to
			// the target: one for Gray, three for the other spaces.
			ColorComponents componentsTransformSource = GetColorComponents
				(colorSpaceSource);
			ColorComponents componentsTransformTarget = GetColorComponents
				(colorSpaceTarget);
			
			switch (bitDepthSource)
			{
				#region Bpp8

				case BitDepth.Bpp8:
				{
					Byte[,,] dataSourceCpu = (Byte[,,])pictureSource.Data;
					Byte[,,] dataTargetCpu = (Byte[,,])pictureTarget.Data;

					Color8 colorSource = new Color8(ColorSpace.Undefined);
					Color8 colorTarget = new Color8(ColorSpace.Undefined);
					
					// One color object per column, allocated once and refilled for every row, so
					// converting a row allocates nothing.
					Color8[] colors = new Color8[width];
					for (Int32 x = 0; x < width; x++)
					{
						colors[x] = new Color8(ColorSpace.Undefined);
					}
					
					// Convert row by row.
					
					Action<Color8, Color8> convert = CreateTransform8
						(colorSpaceSource, colorSpaceTarget);
					
					// Rows are handled one at a time. A whole row is loaded before any of its
					// pixels is converted.
					for (Int32 y = 0; y < height; y++)
					{
						switch (componentsTransformSource)
						{
							case ColorComponents.One:
								// A Gray source fills only Channel1; the gray converters read no
								// other channel.
								for (Int32 x = 0; x < width; x++)
								{
									colors[x].Channel1 = dataSourceCpu[0, y, x];
								}
								break;
							
							case ColorComponents.Three:
								for (Int32 x = 0; x < width; x++)
								{
									colorSource = colors[x];
									colorSource.Channel1 = dataSourceCpu[0, y, x];
									colorSource.Channel2 = dataSourceCpu[1, y, x];
									colorSource.Channel3 = dataSourceCpu[2, y, x];
								}
								break;
						}
						
						// The delegate converts each pixel into the single colorTarget. Its
						// channels are stored right away, before the next pixel overwrites them.
						switch (componentsTransformTarget)
						{
							case ColorComponents.One:
								for (Int32 x = 0; x < width; x++)
								{
									convert(colors[x], colorTarget);
									// A Gray target has only plane 0.
									dataTargetCpu[0, y, x] = (Byte)colorTarget.Channel1;
								}
								break;
							case ColorComponents.Three:
								for (Int32 x = 0; x < width; x++)
								{
									convert(colors[x], colorTarget);
									dataTargetCpu[0, y, x] = (Byte)colorTarget.Channel1;
									dataTargetCpu[1, y, x] = (Byte)colorTarget.Channel2;
									dataTargetCpu[2, y, x] = (Byte)colorTarget.Channel3;
								}
								break;
						}
					}
				}
				break;

				#endregion
				
				#region Bpp16
				
				// Same row scheme with Color16 components and UInt16 planes.
				case BitDepth.Bpp16:
				{
					UInt16[,,] dataSourceCpu = (UInt16[,,])pictureSource.Data;
					UInt16[,,] dataTargetCpu = (UInt16[,,])pictureTarget.Data;
					
					Color16 colorSource = new Color16(ColorSpace.Undefined);
					Color16 colorTarget = new Color16(ColorSpace.Undefined);
					
					Color16[] colors = new Color16[width];
					for (Int32 x = 0; x < width; x++)
					{
						colors[x] = new Color16(ColorSpace.Undefined);
					}
					
					// Convert row by row.
					
					Action<Color16, Color16> convert = CreateTransform16
						(colorSpaceSource, colorSpaceTarget);
					
					for (Int32 y = 0; y < height; y++)
					{
						switch (componentsTransformSource)
						{
							case ColorComponents.One:
								for (Int32 x = 0; x < width; x++)
								{
									colors[x].Component1 = dataSourceCpu[0, y, x];
								}
								break;
							
							case ColorComponents.Three:
								for (Int32 x = 0; x < width; x++)
								{
									colorSource = colors[x];
									colorSource.Component1 = dataSourceCpu[0, y, x];
									colorSource.Component2 = dataSourceCpu[1, y, x];
									colorSource.Component3 = dataSourceCpu[2, y, x];
								}
								break;
						}
						
						switch (componentsTransformTarget)
						{
							case ColorComponents.One:
								for (Int32 x = 0; x < width; x++)
								{
									convert(colors[x], colorTarget);
									dataTargetCpu[0, y, x] = (UInt16)colorTarget.Component1;
								}
								break;
							case ColorComponents.Three:
								for (Int32 x = 0; x < width; x++)
								{
									convert(colors[x], colorTarget);
									dataTargetCpu[0, y, x] = (UInt16)colorTarget.Component1;
									dataTargetCpu[1, y, x] = (UInt16)colorTarget.Component2;
									dataTargetCpu[2, y, x] = (UInt16)colorTarget.Component3;
								}
								break;
						}
					}
				}
				break;
				
				#endregion
				
				#region Bpp32
				
				// Float pictures: each result channel is passed to Color.GetValue32 as a Double
				// before it is stored.
				case BitDepth.Bpp32:
				{
					Single[,,] dataSourceCpu = (Single[,,])pictureSource.Data;
					Single[,,] dataTargetCpu = (Single[,,])pictureTarget.Data;
					
					Color32 colorSource = new Color32(ColorSpace.Undefined);
					Color32 colorTarget = new Color32(ColorSpace.Undefined);
					
					Color32[] colors = new Color32[width];
					for (Int32 x = 0; x < width; x++)
					{
						colors[x] = new Color32(ColorSpace.Undefined);
					}
					
					// Convert row by row.
					
					Action<Color32, Color32> convert = CreateTransform32
						(colorSpaceSource, colorSpaceTarget);
					
					for (Int32 y = 0; y < height; y++)
					{
						switch (componentsTransformSource)
						{
							case ColorComponents.One:
								for (Int32 x = 0; x < width; x++)
								{
									colors[x].Channel1 = dataSourceCpu[0, y, x];
								}
								break;
							
							case ColorComponents.Three:
								for (Int32 x = 0; x < width; x++)
								{
									colorSource = colors[x];
									colorSource.Channel1 = dataSourceCpu[0, y, x];
									colorSource.Channel2 = dataSourceCpu[1, y, x];
									colorSource.Channel3 = dataSourceCpu[2, y, x];
								}
								break;
						}
						
						switch (componentsTransformTarget)
						{
							case ColorComponents.One:
								for (Int32 x = 0; x < width; x++)
								{
									convert(colors[x], colorTarget);
									dataTargetCpu[0, y, x] = Color.GetValue32((Double)colorTarget.Channel1);
								}
								break;
							case ColorComponents.Three:
								for (Int32 x = 0; x < width; x++)
								{
									convert(colors[x], colorTarget);
									dataTargetCpu[0, y, x] = Color.GetValue32((Double)colorTarget.Channel1);
									dataTargetCpu[1, y, x] = Color.GetValue32((Double)colorTarget.Channel2);
									dataTargetCpu[2, y, x] = Color.GetValue32((Double)colorTarget.Channel3);
								}
								break;
						}
					}
				}
				break;
				
				#endregion
				
				#region Bpp64
				
				// Double pictures store the converter results directly, with no call between the
				// color and the plane.
				case BitDepth.Bpp64:
				{
					Double[,,] dataSourceCpu = (Double[,,])pictureSource.Data;
					Double[,,] dataTargetCpu = (Double[,,])pictureTarget.Data;

					Color64 colorSource = new Color64(ColorSpace.Undefined);
					Color64 colorTarget = new Color64(ColorSpace.Undefined);
					
					Color64[] colors = new Color64[width];
					for (Int32 x = 0; x < width; x++)
					{
						colors[x] = new Color64(ColorSpace.Undefined);
					}
					
					// Convert row by row.
					
					Action<Color64, Color64> convert = CreateTransform64
						(colorSpaceSource, colorSpaceTarget);
					
					for (Int32 y = 0; y < height; y++)
					{
						switch (componentsTransformSource)
						{
							case ColorComponents.One:
								for (Int32 x = 0; x < width; x++)
								{
									colors[x].Channel1 = dataSourceCpu[0, y, x];
								}
								break;
							
							case ColorComponents.Three:
								for (Int32 x = 0; x < width; x++)
								{
									colorSource = colors[x];
									colorSource.Channel1 = dataSourceCpu[0, y, x];
									colorSource.Channel2 = dataSourceCpu[1, y, x];
									colorSource.Channel3 = dataSourceCpu[2, y, x];
								}
								break;
						}
						
						switch (componentsTransformTarget)
						{
							case ColorComponents.One:
								for (Int32 x = 0; x < width; x++)
								{
									convert(colors[x], colorTarget);
									dataTargetCpu[0, y, x] = colorTarget.Channel1;
								}
								break;
							case ColorComponents.Three:
								for (Int32 x = 0; x < width; x++)
								{
									convert(colors[x], colorTarget);
									dataTargetCpu[0, y, x] = colorTarget.Channel1;
									dataTargetCpu[1, y, x] = colorTarget.Channel2;
									dataTargetCpu[2, y, x] = colorTarget.Channel3;
								}
								break;
						}
					}
				}
				break;
				
				#endregion
			}
			
			#endregion
		}
		
		#endregion
		
		#region Color conversions

		#region ConvertGrayToXyz

		/// <summary>
		/// Converts from gray to XYZ with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertGrayToXyz8(
			Color8 sourceColor, 
			Color8 targetColor)
		{
			// Gray is treated as sRGB with R = G = B, placed in the shared scratch color8 and
			// passed through the RGB path. Example: gray 128 decodes to linear 55 and gives XYZ
			// (52, 55, 59).
			color8.Channel1 = sourceColor.Channel1;
			color8.Channel2 = sourceColor.Channel1;
			color8.Channel3 = sourceColor.Channel1;
			
			ConvertRgbToXyz8(color8, targetColor);
		}
		
		/// <summary>
		/// Converts from gray to XYZ with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertGrayToXyz16(
			Color16 sourceColor, 
			Color16 targetColor)
		{
			color16.Component1 = sourceColor.Component1;
			color16.Component2 = sourceColor.Component1;
			color16.Component3 = sourceColor.Component1;
			
			ConvertRgbToXyz16(color16, targetColor);
		}
		
		/// <summary>
		/// Converts from gray to XYZ with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertGrayToXyz32(
			Color32 sourceColor, 
			Color32 targetColor)
		{
			// Float twin: ConvertRgbToXyz32 decodes with the sRGB formula instead of a table.
			color32.Channel1 = sourceColor.Channel1;
			color32.Channel2 = sourceColor.Channel1;
			color32.Channel3 = sourceColor.Channel1;
			
			ConvertRgbToXyz32(color32, targetColor);
		}
		
		/// <summary>
		/// Converts from gray to XYZ with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertGrayToXyz64(
			Color64 sourceColor, 
			Color64 targetColor)
		{
			color64.Channel1 = sourceColor.Channel1;
			color64.Channel2 = sourceColor.Channel1;
			color64.Channel3 = sourceColor.Channel1;
			
			ConvertRgbToXyz64(color64, targetColor);
		}
		
		#endregion

		#region ConvertGrayFromXyz

		/// <summary>
		/// Converts an XYZ color to gray with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertGrayFromXyz8(
			Color8 sourceColor, 
			Color8 targetColor)
		{
			// XYZ is converted to sRGB first, into the shared scratch color8. The gray value is
			// then the Rec. 601 luma of the gamma-encoded channels.
			ConvertRgbFromXyz8(sourceColor, color8);
			// 9798, 19235 and 3735 are about 0.299, 0.587 and 0.114 times 32768 and add up to
			// exactly 32768, so >> 15 divides by 32768 and a neutral input keeps its level.
			// Example: XYZ white (242, 255, 277) becomes RGB (255, 255, 255) and gray 255. The
			// shift truncates rather than rounds.
			targetColor.Channel1 = (Int16)(
				(9798 * color8.Channel1 + 19235 * color8.Channel2 + 3735 * color8.Channel3) >> 15);
		}
		
		/// <summary>
		/// Converts an XYZ color to gray with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertGrayFromXyz16(
			Color16 sourceColor, 
			Color16 targetColor)
		{
			ConvertRgbFromXyz16(sourceColor, color16);
			// Same Q15 weights at 16 bits. 65535 × 32768 = 2147450880, just under Int32's maximum
			// of 2147483647, so the weighted sum fits for any channels up to 65535.
			targetColor.Component1 = 
				(9798 * color16.Component1 + 19235 * color16.Component2 + 3735 * color16.Component3) >> 15;
		}
		
		/// <summary>
		/// Converts an XYZ color to gray with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertGrayFromXyz32(
			Color32 sourceColor, 
			Color32 targetColor)
		{
			ConvertRgbFromXyz32(sourceColor, color32);
			// The float version uses the weights directly and clamps the luma to 0..1.
			targetColor.Channel1 = System.Math.Min(System.Math.Max(0.299f * color32.Channel1 + 
				0.587f * color32.Channel2 + 0.114f * color32.Channel3, 0f), 1f);
		}
		
		/// <summary>
		/// Converts an XYZ color to gray with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertGrayFromXyz64(
			Color64 sourceColor, 
			Color64 targetColor)
		{
			ConvertRgbFromXyz64(sourceColor, color64);
			targetColor.Channel1 = System.Math.Min(System.Math.Max(0.299 * color64.Channel1 + 
				0.587 * color64.Channel2 + 0.114 * color64.Channel3, 0.0), 1.0);
		}
		
		#endregion

		#region ConvertGrayToXyz kernels
		
		/// <summary>
		/// Kernel method: converts from the "gamma" gray to "linear" XYZ color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertGrayToXyz8
			(GThread thread, Byte[,,] dataSource, Byte[,,] dataTarget)
		{
			// Global pixel coordinates from the block and thread indices. Data is laid out [plane,
			// y, x], so dimension 2 is the width and dimension 1 the height.
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			// Threads outside the image return without touching memory, since the grid can be
			// larger than the image.
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Byte gray8 = dataSource[0, y, x];
			
			// Decodes the gray value through the sRGB curve in float and writes the linear value
			// to all three planes. No RGB-to-XYZ matrix is applied, so X, Y and Z come out equal.
			// Example: 128 gives about 0.216 and stores 55.
			Byte value8 = (Byte)GMath.Round
				(KernelColorSpaceTransformGammaToLinear32(
				gray8 / 255f) * 255);
			
			dataTarget[0, y, x] = value8;
			dataTarget[1, y, x] = value8;
			dataTarget[2, y, x] = value8;
		}
		
		/// <summary>
		/// Kernel method: converts from the "gamma" gray to "linear" XYZ color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertGrayToXyz16
			(GThread thread, UInt16[,,] dataSource, UInt16[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			UInt16 gray16 = dataSource[0, y, x];
			
			// The cast truncates here instead of rounding.
			UInt16 value16 = (UInt16)(KernelColorSpaceTransformGammaToLinear32(
				gray16 / 65535f) * 65535);
			
			dataTarget[0, y, x] = value16;
			dataTarget[1, y, x] = value16;
			dataTarget[2, y, x] = value16;
		}
		
		/// <summary>
		/// Kernel method: converts from the "gamma" gray to "linear" XYZ color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertGrayToXyz32
			(GThread thread, Single[,,] dataSource, Single[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single gray32 = dataSource[0, y, x];
			
			// Float data needs no scaling; the linear value is stored as it is in all three
			// planes.
			Single value32 = KernelColorSpaceTransformGammaToLinear32(gray32);
			
			dataTarget[0, y, x] = value32;
			dataTarget[1, y, x] = value32;
			dataTarget[2, y, x] = value32;
		}
		
		#endregion

		#region ConvertGrayFromXyz kernels
		
		/// <summary>
		/// Kernel method: converts from "linear" XYZ color to "gamma" gray color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertGrayFromXyz8
			(GThread thread, Byte[,,] dataSource, Byte[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			// Normalize, apply the XYZ-to-linear-sRGB matrix, encode each channel with the sRGB
			// curve, then take the 0.299/0.587/0.114 luma of the encoded channels.
			Single x1 = dataSource[0, y, x] / 255f;
			Single y1 = dataSource[1, y, x] / 255f;
			Single z1 = dataSource[2, y, x] / 255f;
			
			// The rows of the matrix give R, G and B. Out-of-gamut colors can yield negative
			// values, which pass through the curve's linear segment and stay negative until the
			// final clamp.
			Single r1 =  3.241f * x1 + -1.5374f * y1 + -0.4986f * z1;
			Single g1 = -0.9696f * x1 +  1.876f * y1 +   0.0416f * z1;
			Single b1 =   0.0556f * x1 + -0.204f * y1 +    1.057f * z1;
			
			Single r2 = 
				KernelColorSpaceTransformGammaFromLinear32(r1);
			Single g2 = 
				KernelColorSpaceTransformGammaFromLinear32(g1);
			Single b2 = 
				KernelColorSpaceTransformGammaFromLinear32(b1);

			// Only the luma is clamped to 0..1 before rounding to a byte; the encoded channels are
			// weighted without a clamp of their own.
			dataTarget[0, y, x] = (Byte)GMath.Round(GMath.Min((GMath.Max(
				0.299f * r2 + 0.587f * g2 + 0.114f * b2, 0)), 1) * 255);
		}

		/// <summary>
		/// Kernel method: converts from "linear" XYZ color to "gamma" gray color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertGrayFromXyz16
			(GThread thread, UInt16[,,] dataSource, UInt16[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single x1 = dataSource[0, y, x] / 65535f;
			Single y1 = dataSource[1, y, x] / 65535f;
			Single z1 = dataSource[2, y, x] / 65535f;
			
			Single r1 =  3.241f * x1 + -1.5374f * y1 + -0.4986f * z1;
			Single g1 = -0.9696f * x1 +  1.876f * y1 +   0.0416f * z1;
			Single b1 =   0.0556f * x1 + -0.204f * y1 +    1.057f * z1;
			
			Single r2 = KernelColorSpaceTransformGammaFromLinear32(r1);
			Single g2 = KernelColorSpaceTransformGammaFromLinear32(g1);
			Single b2 = KernelColorSpaceTransformGammaFromLinear32(b1);
			
			dataTarget[0, y, x] = (UInt16)GMath.Round(
				GMath.Min((GMath.Max(
				0.299f * r2 + 0.587f * g2 + 0.114f * b2, 0)), 1) * 65535);
		}

		/// <summary>
		/// Kernel method: converts from "linear" XYZ color to "gamma" gray color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertGrayFromXyz32(
			GThread thread, Single[,,] dataSource, Single[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single x1 = dataSource[0, y, x];
			Single y1 = dataSource[1, y, x];
			Single z1 = dataSource[2, y, x];
			
			Single r1 =  3.241f * x1 + -1.5374f * y1 + -0.4986f * z1;
			Single g1 = -0.9696f * x1 +  1.876f * y1 +   0.0416f * z1;
			Single b1 =   0.0556f * x1 + -0.204f * y1 +    1.057f * z1;
			
			Single r2 = KernelColorSpaceTransformGammaFromLinear32(r1);
			Single g2 = KernelColorSpaceTransformGammaFromLinear32(g1);
			Single b2 = KernelColorSpaceTransformGammaFromLinear32(b1);
			
			dataTarget[0, y, x] = GMath.Min((GMath.Max(
				0.299f * r2 + 0.587f * g2 + 0.114f * b2, 0)), 1);
		}
		
		#endregion
		
		#region Base conversions

		/// <summary>
		/// Identity converter returned when source and target spaces match. It copies all three
		/// channels whatever the space's channel count.
		/// </summary>
		private static void ConvertBase8(Color8 sourceColor, Color8 targetColor)
		{
			targetColor.Channel1 = sourceColor.Channel1;
			targetColor.Channel2 = sourceColor.Channel2;
			targetColor.Channel3 = sourceColor.Channel3;
		}
			
		private static void ConvertBase16(Color16 sourceColor, Color16 targetColor)
		{
			targetColor.Component1 = sourceColor.Component1;
			targetColor.Component2 = sourceColor.Component2;
			targetColor.Component3 = sourceColor.Component3;
		}
			
		private static void ConvertBase32(Color32 sourceColor, Color32 targetColor)
		{
			targetColor.Channel1 = sourceColor.Channel1;
			targetColor.Channel2 = sourceColor.Channel2;
			targetColor.Channel3 = sourceColor.Channel3;
		}
			
		private static void ConvertBase64(Color64 sourceColor, Color64 targetColor)
		{
			targetColor.Channel1 = sourceColor.Channel1;
			targetColor.Channel2 = sourceColor.Channel2;
			targetColor.Channel3 = sourceColor.Channel3;
		}
			
		#endregion
		
		#region ConvertLabFromXyz

		/// <summary>
		/// Converts an XYZ color to CIE L*ab.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertLabFromXyz8(
			Color8 sourceColor, 
			Color8 targetColor)
		{
			// Each XYZ channel plus 255 indexes a forward f table, which accepts channels from
			// −255 to 510. The results are fixed-point f values with 1.0 = 65535.
			Int32 x = fxFromX8[sourceColor.Channel1 + labFromXyzBase8];
			Int32 y = fyFromY8[sourceColor.Channel2 + labFromXyzBase8];
			Int32 z = fzFromZ8[sourceColor.Channel3 + labFromXyzBase8];

			// L comes from f(Y) alone. a and b come from the differences between f values, so
			// their tables are indexed by those differences plus a base.
			targetColor.Channel1 = lightnessFromFy8[y + lightnessFromFyBase];
			// Example, 8-bit white XYZ (242, 255, 277): the f values are about 65502, 65535 and
			// 65484, so L = 255, a from −33 is 127, and b from 51 is 128.
			targetColor.Channel2 = aFromFxFy8[x - y + aFromFxFyBase];
			targetColor.Channel3 = bFromFyFz8[y - z + bFromFyFzBase];
		}
		
		/// <summary>
		/// Converts an XYZ color to CIE L*ab.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertLabFromXyz16(
			Color16 sourceColor, 
			Color16 targetColor)
		{
			// 16-bit version: the same forward f tables, with base 65535, followed by the 16-bit
			// L, a and b tables.
			Int32 x = fxFromX16[sourceColor.Component1 + labFromXyzBase16];
			Int32 y = fyFromY16[sourceColor.Component2 + labFromXyzBase16];
			Int32 z = fzFromZ16[sourceColor.Component3 + labFromXyzBase16];

			targetColor.Component1 = lightnessFromFy16[y + lightnessFromFyBase];
			targetColor.Component2 = aFromFxFy16[x - y + aFromFxFyBase];
			targetColor.Component3 = bFromFyFz16[y - z + bFromFyFzBase];
		}
		
		/// <summary>
		/// Converts an XYZ color to CIE L*ab.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertLabFromXyz32(
			Color32 sourceColor, 
			Color32 targetColor)
		{
			Double x = sourceColor.Channel1;
			Double y = sourceColor.Channel2;
			Double z = sourceColor.Channel3;
			
			// Dividing X and Z by the D65 white makes a white input give f = 1 on all three axes.
			x /= 0.95047;
			z /= 1.08883;
			
			// Forward CIE f on each axis. Below (6/29)³ the linear segment keeps f finite and
			// continuous for small and negative values.
			x = x > System.Math.Pow(6.0 / 29.0, 3) ? System.Math.Pow(x, 1.0 / 3.0) :
				x / 3.0 * System.Math.Pow(29.0 / 6.0, 2) + 4.0 / 29.0;
			y = y > System.Math.Pow(6.0 / 29.0, 3) ? System.Math.Pow(y, 1.0 / 3.0) :
				y / 3.0 * System.Math.Pow(29.0 / 6.0, 2) + 4.0 / 29.0;
			z = z > System.Math.Pow(6.0 / 29.0, 3) ? System.Math.Pow(z, 1.0 / 3.0) :
				z / 3.0 * System.Math.Pow(29.0 / 6.0, 2) + 4.0 / 29.0;
			
			// This gives L* in 0..100, while a* and b* are not yet bounded.
			Double l = 116.0 * y - 16;
			Double a = 500 * (x - y);
			Double b = 200 * (y - z);

			l /= 100;
			a = (a + 120) / 240;
			b = (b + 120) / 240;
			
			targetColor.Channel1 = (Single)l;
			targetColor.Channel2 = (Single)a;
			targetColor.Channel3 = (Single)b;
			
			Color32.Clamp(targetColor);
		}

		/// <summary>
		/// Converts an XYZ color to CIE L*ab.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertLabFromXyz64(
			Color64 sourceColor, 
			Color64 targetColor)
		{
			// Double twin of ConvertLabFromXyz32; the values stay in Double up to Color64.Clamp.
			Double x = sourceColor.Channel1;
			Double y = sourceColor.Channel2;
			Double z = sourceColor.Channel3;
			
			x /= 0.95047;
			z /= 1.08883;
			
			x = x > System.Math.Pow(6.0 / 29.0, 3) ? System.Math.Pow(x, 1.0 / 3.0) :
				x / 3.0 * System.Math.Pow(29.0 / 6.0, 2) + 4.0 / 29.0;
			y = y > System.Math.Pow(6.0 / 29.0, 3) ? System.Math.Pow(y, 1.0 / 3.0) :
				y / 3.0 * System.Math.Pow(29.0 / 6.0, 2) + 4.0 / 29.0;
			z = z > System.Math.Pow(6.0 / 29.0, 3) ? System.Math.Pow(z, 1.0 / 3.0) :
				z / 3.0 * System.Math.Pow(29.0 / 6.0, 2) + 4.0 / 29.0;
			
			Double l = 116.0 * y - 16;
			Double a = 500 * (x - y);
			Double b = 200 * (y - z);

			l /= 100;
			a = (a + 120) / 240;
			b = (b + 120) / 240;
			
			targetColor.Channel1 = l;
			targetColor.Channel2 = a;
			targetColor.Channel3 = b;
			
			Color64.Clamp(targetColor);
		}
		
		#endregion
		
		#region ConvertLabToXyz

		/// <summary>
		/// Converts from CIE L*ab to XYZ.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertLabToXyz8(
			Color8 sourceColor, 
			Color8 targetColor)
		{
			Int32 fy = fyFromLightness8[sourceColor.Channel1];
			Int32 fx = fy + fxOffsetFromA8[sourceColor.Channel2];
			Int32 fz = fy - fzOffsetFromB8[sourceColor.Channel3];
			
			// The base fields shift f values, which may be negative, into the inverse tables,
			// which were sized from the extremes of these sums. Continuing the example, the result
			// is XYZ of about (45, 47, 51).
			targetColor.Channel1 = xFromFx8[fx + xFromFxBase];
			targetColor.Channel2 = yFromFy8[fy + yFromFyBase];
			targetColor.Channel3 = zFromFz8[fz + zFromFzBase];
		}
		
		/// <summary>
		/// Converts from CIE L*ab to XYZ.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertLabToXyz16(
			Color16 sourceColor, 
			Color16 targetColor)
		{
			// 16-bit version over the same index ranges, reading the Int32 16-bit inverse tables.
			Int32 fy = fyFromLightness16[sourceColor.Component1];
			Int32 fx = fy + fxOffsetFromA16[sourceColor.Component2];
			Int32 fz = fy - fzOffsetFromB16[sourceColor.Component3];
			
			targetColor.Component1 = xFromFx16[fx + xFromFxBase];
			targetColor.Component2 = yFromFy16[fy + yFromFyBase];
			targetColor.Component3 = zFromFz16[fz + zFromFzBase];
		}
		
		/// <summary>
		/// Converts from CIE L*ab to XYZ.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertLabToXyz32(Color32 sourceColor, Color32 targetColor)
		{
			Double l = sourceColor.Channel1;
			Double a = sourceColor.Channel2;
			Double b = sourceColor.Channel3;
			
			// Unmaps 0..1 channels back to L* in 0..100 and a*, b* in −120..120.
			l *= 100;
			a = a * 240 - 120;
			b = b * 240 - 120;
			
			Double fy = (l + 16) / 116;
			Double fx = fy + a / 500;
			Double fz = fy - b / 200;
			
			// Inverse CIE f on each axis, then X and Z are multiplied by the white point. Nothing
			// is clamped here, so the results can be negative or above 1.
			fx = fx > (6.0 / 29.0) ? System.Math.Pow(fx, 3) :
				(fx - 4.0 / 29.0) * 3 * System.Math.Pow(6.0 / 29.0, 2);
			fy = fy > (6.0 / 29.0) ? System.Math.Pow(fy, 3) :
				(fy - 4.0 / 29.0) * 3 * System.Math.Pow(6.0 / 29.0, 2);
			fz = fz > (6.0 / 29.0) ? System.Math.Pow(fz, 3) :
				(fz - 4.0 / 29.0) * 3 * System.Math.Pow(6.0 / 29.0, 2);
			
			fx *= 0.95047;
			fz *= 1.08883;
			
			targetColor.Channel1 = (Single)fx;
			targetColor.Channel2 = (Single)fy;
			targetColor.Channel3 = (Single)fz;
		}
		
		/// <summary>
		/// Converts from CIE L*ab to XYZ.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertLabToXyz64(Color64 sourceColor, Color64 targetColor)
		{
			Double l = sourceColor.Channel1;
			Double a = sourceColor.Channel2;
			Double b = sourceColor.Channel3;
			
			l *= 100;
			a = a * 240 - 120;
			b = b * 240 - 120;
			
			Double fy = (l + 16) / 116;
			Double fx = fy + a / 500;
			Double fz = fy - b / 200;
			
			fx = fx > (6.0 / 29.0) ? System.Math.Pow(fx, 3) :
				(fx - 4.0 / 29.0) * 3 * System.Math.Pow(6.0 / 29.0, 2);
			fy = fy > (6.0 / 29.0) ? System.Math.Pow(fy, 3) :
				(fy - 4.0 / 29.0) * 3 * System.Math.Pow(6.0 / 29.0, 2);
			fz = fz > (6.0 / 29.0) ? System.Math.Pow(fz, 3) :
				(fz - 4.0 / 29.0) * 3 * System.Math.Pow(6.0 / 29.0, 2);
			
			fx *= 0.95047;
			fz *= 1.08883;
			
			targetColor.Channel1 = fx;
			targetColor.Channel2 = fy;
			targetColor.Channel3 = fz;
		}
		
		#endregion
		
		#region ConvertLabFromXyz kernels
		
		/// <summary>
		/// Kernel method: converts from "linear" XYZ to "gamma" CIE L*ab color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertLabFromXyz8
			(GThread thread, Byte[,,] dataSource, Byte[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			// Same steps as ConvertLabFromXyz32, in Single, after dividing the bytes by 255.
			Single x1 = dataSource[0, y, x] / 255f;
			Single y1 = dataSource[1, y, x] / 255f;
			Single z1 = dataSource[2, y, x] / 255f;
			
			x1 /= 0.95047f;
			z1 /= 1.08883f;
			
			// GMath.Pow(6/29, 3) is the threshold of about 0.008856 between the cube root and the
			// linear segment.
			x1 = x1 > GMath.Pow(6.0f / 29.0f, 3) ? GMath.Pow(x1, 1.0f / 3.0f) :
				x1 / 3.0f * GMath.Pow(29.0f / 6.0f, 2) + 4.0f / 29.0f;
			y1 = y1 > GMath.Pow(6.0f / 29.0f, 3) ? GMath.Pow(y1, 1.0f / 3.0f) :
				y1 / 3.0f * GMath.Pow(29.0f / 6.0f, 2) + 4.0f / 29.0f;
			z1 = z1 > GMath.Pow(6.0f / 29.0f, 3) ? GMath.Pow(z1, 1.0f / 3.0f) :
				z1 / 3.0f * GMath.Pow(29.0f / 6.0f, 2) + 4.0f / 29.0f;
			
			Single l = 116.0f * y1 - 16.0f;
			Single a = 500.0f * (x1 - y1);
			Single b = 200.0f * (y1 - z1);
			
			l = l / 100.0f;
			a = (a + 120.0f) / 240.0f;
			b = (b + 120.0f) / 240.0f;
			
			// Each channel is clamped to 0..1 before it is rounded to a byte, so an L* above 100
			// or an a* or b* beyond ±120 saturates.
			dataTarget[0, y, x] = (Byte)GMath.Round(GMath.Min(GMath.Max
				(l, 0), 1) * 255);
			dataTarget[1, y, x] = (Byte)GMath.Round(GMath.Min(GMath.Max
				(a, 0), 1) * 255);
			dataTarget[2, y, x] = (Byte)GMath.Round(GMath.Min(GMath.Max
				(b, 0), 1) * 255);
		}

		/// <summary>
		/// Kernel method: converts from "linear" XYZ to "gamma" CIE L*ab color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertLabFromXyz16
			(GThread thread, UInt16[,,] dataSource, UInt16[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single x1 = dataSource[0, y, x] / 65535f;
			Single y1 = dataSource[1, y, x] / 65535f;
			Single z1 = dataSource[2, y, x] / 65535f;
			
			x1 /= 0.95047f;
			z1 /= 1.08883f;
			
			x1 = x1 > GMath.Pow(6.0f / 29.0f, 3) ? GMath.Pow(x1, 1.0f / 3.0f) :
				x1 / 3.0f * GMath.Pow(29.0f / 6.0f, 2) + 4.0f / 29.0f;
			y1 = y1 > GMath.Pow(6.0f / 29.0f, 3) ? GMath.Pow(y1, 1.0f / 3.0f) :
				y1 / 3.0f * GMath.Pow(29.0f / 6.0f, 2) + 4.0f / 29.0f;
			z1 = z1 > GMath.Pow(6.0f / 29.0f, 3) ? GMath.Pow(z1, 1.0f / 3.0f) :
				z1 / 3.0f * GMath.Pow(29.0f / 6.0f, 2) + 4.0f / 29.0f;
			
			Single l = 116.0f * y1 - 16.0f;
			Single a = 500.0f * (x1 - y1);
			Single b = 200.0f * (y1 - z1);
			
			l = l / 100.0f;
			a = (a + 120.0f) / 240.0f;
			b = (b + 120.0f) / 240.0f;
			
			dataTarget[0, y, x] = (UInt16)GMath.Round(GMath.Min(GMath.Max
				(l, 0), 1) * 65535);
			dataTarget[1, y, x] = (UInt16)GMath.Round(GMath.Min(GMath.Max
				(a, 0), 1) * 65535);
			dataTarget[2, y, x] = (UInt16)GMath.Round(GMath.Min(GMath.Max
				(b, 0), 1) * 65535);
		}

		/// <summary>
		/// Kernel method: converts from "linear" XYZ to "gamma" CIE L*ab color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertLabFromXyz32(
			GThread thread, Single[,,] dataSource, Single[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single x1 = dataSource[0, y, x];
			Single y1 = dataSource[1, y, x];
			Single z1 = dataSource[2, y, x];
			
			x1 /= 0.95047f;
			z1 /= 1.08883f;
			
			x1 = x1 > GMath.Pow(6.0f / 29.0f, 3) ? GMath.Pow(x1, 1.0f / 3.0f) :
				x1 / 3.0f * GMath.Pow(29.0f / 6.0f, 2) + 4.0f / 29.0f;
			y1 = y1 > GMath.Pow(6.0f / 29.0f, 3) ? GMath.Pow(y1, 1.0f / 3.0f) :
				y1 / 3.0f * GMath.Pow(29.0f / 6.0f, 2) + 4.0f / 29.0f;
			z1 = z1 > GMath.Pow(6.0f / 29.0f, 3) ? GMath.Pow(z1, 1.0f / 3.0f) :
				z1 / 3.0f * GMath.Pow(29.0f / 6.0f, 2) + 4.0f / 29.0f;
			
			Single l = 116.0f * y1 - 16.0f;
			Single a = 500.0f * (x1 - y1);
			Single b = 200.0f * (y1 - z1);
			
			l = l / 100.0f;
			a = (a + 120.0f) / 240.0f;
			b = (b + 120.0f) / 240.0f;
			
			dataTarget[0, y, x] = GMath.Min(GMath.Max(l, 0), 1);
			dataTarget[1, y, x] = GMath.Min(GMath.Max(a, 0), 1);
			dataTarget[2, y, x] = GMath.Min(GMath.Max(b, 0), 1);
		}
		
		#endregion
		
		#region ConvertLabToXyz kernels
		
		/// <summary>
		/// Kernel method: converts from CIE L*ab to "linear" XYZ color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertLabToXyz8(
			GThread thread, Byte[,,] dataSource, Byte[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			// Same unmapping and inverse f as ConvertLabToXyz32. This kernel clamps X, Y and Z to
			// 0..1 before storing them.
			Single l = dataSource[0, y, x] / 255f;
			Single a = dataSource[1, y, x] / 255f;
			Single b = dataSource[2, y, x] / 255f;
			
			l *= 100;
			a = a * 240 - 120;
			b = b * 240 - 120;
			
			Single fy = (l + 16) / 116;
			Single fx = fy + a / 500;
			Single fz = fy - b / 200;
			
			// Inverse f on each axis, with the same 6/29 threshold as the CPU float converter.
			fx = fx > (6.0f / 29.0f) ? GMath.Pow(fx, 3) :
				(fx - 4.0f / 29.0f) * 3 * GMath.Pow(6.0f / 29.0f, 2);
			fy = fy > (6.0f / 29.0f) ? GMath.Pow(fy, 3) :
				(fy - 4.0f / 29.0f) * 3 * GMath.Pow(6.0f / 29.0f, 2);
			fz = fz > (6.0f / 29.0f) ? GMath.Pow(fz, 3) :
				(fz - 4.0f / 29.0f) * 3 * GMath.Pow(6.0f / 29.0f, 2);
			
			fx *= 0.95047f;
			fz *= 1.08883f;
			
			dataTarget[0, y, x] = (Byte)GMath.Round(GMath.Min(GMath.Max
				(fx, 0), 1) * 255);
			dataTarget[1, y, x] = (Byte)GMath.Round(GMath.Min(GMath.Max
				(fy, 0), 1) * 255);
			dataTarget[2, y, x] = (Byte)GMath.Round(GMath.Min(GMath.Max
				(fz, 0), 1) * 255);
		}

		/// <summary>
		/// Kernel method: converts from CIE L*ab to "linear" XYZ color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertLabToXyz16(
			GThread thread, UInt16[,,] dataSource, UInt16[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single l = dataSource[0, y, x] / 65535f;
			Single a = dataSource[1, y, x] / 65535f;
			Single b = dataSource[2, y, x] / 65535f;
			
			l *= 100;
			a = a * 240 - 120;
			b = b * 240 - 120;
			
			Single fy = (l + 16) / 116;
			Single fx = fy + a / 500;
			Single fz = fy - b / 200;
			
			fx = fx > (6.0f / 29.0f) ? GMath.Pow(fx, 3) :
				(fx - 4.0f / 29.0f) * 3 * GMath.Pow(6.0f / 29.0f, 2);
			fy = fy > (6.0f / 29.0f) ? GMath.Pow(fy, 3) :
				(fy - 4.0f / 29.0f) * 3 * GMath.Pow(6.0f / 29.0f, 2);
			fz = fz > (6.0f / 29.0f) ? GMath.Pow(fz, 3) :
				(fz - 4.0f / 29.0f) * 3 * GMath.Pow(6.0f / 29.0f, 2);
			
			fx *= 0.95047f;
			fz *= 1.08883f;
			
			dataTarget[0, y, x] = (UInt16)GMath.Round(GMath.Min(GMath.Max
				(fx, 0), 1) * 65535);
			dataTarget[1, y, x] = (UInt16)GMath.Round(GMath.Min(GMath.Max
				(fy, 0), 1) * 65535);
			dataTarget[2, y, x] = (UInt16)GMath.Round(GMath.Min(GMath.Max
				(fz, 0), 1) * 65535);
		}

		/// <summary>
		/// Kernel method: converts from CIE L*ab to "linear" XYZ color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertLabToXyz32(
			GThread thread, Single[,,] dataSource, Single[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single l = dataSource[0, y, x];
			Single a = dataSource[1, y, x];
			Single b = dataSource[2, y, x];
			
			l *= 100;
			a = a * 240 - 120;
			b = b * 240 - 120;
			
			Single fy = (l + 16) / 116;
			Single fx = fy + a / 500;
			Single fz = fy - b / 200;
			
			fx = fx > (6.0f / 29.0f) ? GMath.Pow(fx, 3) :
				(fx - 4.0f / 29.0f) * 3 * GMath.Pow(6.0f / 29.0f, 2);
			fy = fy > (6.0f / 29.0f) ? GMath.Pow(fy, 3) :
				(fy - 4.0f / 29.0f) * 3 * GMath.Pow(6.0f / 29.0f, 2);
			fz = fz > (6.0f / 29.0f) ? GMath.Pow(fz, 3) :
				(fz - 4.0f / 29.0f) * 3 * GMath.Pow(6.0f / 29.0f, 2);
			
			fx *= 0.95047f;
			fz *= 1.08883f;
			
			dataTarget[0, y, x] = GMath.Min(GMath.Max(fx, 0), 1);
			dataTarget[1, y, x] = GMath.Min(GMath.Max(fy, 0), 1);
			dataTarget[2, y, x] = GMath.Min(GMath.Max(fz, 0), 1);
		}
		
		#endregion
		
		#region ConvertLchToXyz

		/// <summary>
		/// Converts from CIE L*ch to XYZ.
		/// </summary>
		/// <param name="sourceColor">The color to convert.</param>
		/// <param name="targetColor">The container for the converted result.</param>
		
		public static void ConvertLchToXyz8(
			Color8 sourceColor, 
			Color8 targetColor)
		{
			// Polar to Lab: a = 127.5 + c cos(h) * sqrt(0.5), and b is found the same way with
			// sin. The hue channel indexes the table and must be 0..255. A high chroma away from
			// the diagonals leaves the a/b square, so a and b are clamped to 0..255 (a* and b*
			// saturate at ±120) before they index the Lab tables. The (Int16) cast truncates
			// rather than rounds.
			color8.Channel1 = sourceColor.Channel1;
			color8.Channel2 = (Int16)MathUtils.Clamp(cosFromHue8[sourceColor.Channel3] * 
				sourceColor.Channel2 + 127.5, 0.0, 255.0);
			color8.Channel3 = (Int16)MathUtils.Clamp(sinFromHue8[sourceColor.Channel3] * 
				sourceColor.Channel2 + 127.5, 0.0, 255.0);
			
			// The Lab value built in scratch color8 goes through the 8-bit Lab tables.
			// ConvertLabToXyz8 does not write color8, so the value stays intact for the whole
			// call.
			ConvertLabToXyz8(color8, targetColor);
		}
		
		/// <summary>
		/// Converts from CIE L*ch to XYZ.
		/// </summary>
		/// <param name="sourceColor">The color to convert.</param>
		/// <param name="targetColor">The container for the converted result.</param>
		public static void ConvertLchToXyz16(
			Color16 sourceColor, 
			Color16 targetColor)
		{
			color16.Component1 = sourceColor.Component1;
			// The 16-bit midpoint is 32767.5. The hue channel must be 0..65535 to index the 16-bit
			// tables, and a and b are clamped to 0..65535 as in the 8-bit conversion.
			color16.Component2 = (Int32)MathUtils.Clamp(cosFromHue16[sourceColor.Component3] * 
				sourceColor.Component2 + 32767.5, 0.0, 65535.0);
			color16.Component3 = (Int32)MathUtils.Clamp(sinFromHue16[sourceColor.Component3] * 
				sourceColor.Component2 + 32767.5, 0.0, 65535.0);
			
			ConvertLabToXyz16(color16, targetColor);
		}
		
		/// <summary>
		/// Converts from CIE L*ch to XYZ.
		/// </summary>
		/// <param name="sourceColor">The color to convert.</param>
		/// <param name="targetColor">The container for the converted result.</param>
		public static void ConvertLchToXyz32(
			Color32 sourceColor, 
			Color32 targetColor)
		{
			Double l = sourceColor.Channel1;
			Double c = sourceColor.Channel2;
			Double h = sourceColor.Channel3;
			
			// Chroma is scaled by sqrt(0.5) so that chroma 1 at 45° reaches the corner of the 0..1
			// a/b square: cos and sin are both about 0.7071, giving a = b = 1.
			c *= System.Math.Sqrt(0.5);

			// The hue in 0..1 is a fraction of a full turn.
			h = h * 2 * System.Math.PI;
			// a and b are offsets from the center 0.5. A large chroma away from the diagonals
			// leaves 0..1 and is passed on without a clamp.
			Double a = System.Math.Cos(h) * c + 0.5;
			Double b = System.Math.Sin(h) * c + 0.5;
			
			color32.Channel1 = (Single)l;
			color32.Channel2 = (Single)a;
			color32.Channel3 = (Single)b;
			
			// The Lab step reads the shared scratch color32 filled just above.
			ConvertLabToXyz32(color32, targetColor);
		}

		/// <summary>
		/// Converts from CIE L*ch to XYZ.
		/// </summary>
		/// <param name="sourceColor">The color to convert.</param>
		/// <param name="targetColor">The container for the converted result.</param>
		public static void ConvertLchToXyz64(
			Color64 sourceColor, 
			Color64 targetColor)
		{
			Double l = sourceColor.Channel1;
			Double c = sourceColor.Channel2;
			Double h = sourceColor.Channel3;
			
			c *= System.Math.Sqrt(0.5);

			h = h * 2 * System.Math.PI;
			Double a = System.Math.Cos(h) * c + 0.5;
			Double b = System.Math.Sin(h) * c + 0.5;
			
			color64.Channel1 = l;
			color64.Channel2 = a;
			color64.Channel3 = b;
			
			ConvertLabToXyz64(color64, targetColor);
		}

		#endregion
		
		#region ConvertLchFromXyz
		
		/// <summary>
		/// Converts from XYZ to CIE L*ch with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The color to convert.</param>
		/// <param name="targetColor">The container for the converted result.</param>
		
		public static void ConvertLchFromXyz8(Color8 sourceColor, Color8 targetColor)
		{
			// Computes Lab into scratch color8 first, then takes its polar form around the neutral
			// point 127.5.
			ConvertLabFromXyz8(sourceColor, color8);
			
			targetColor.Channel1 = color8.Channel1;
			
			Double a = color8.Channel2 - 127.5;
			Double b = color8.Channel3 - 127.5;
			
			// Chroma = sqrt(2·(a² + b²)), truncated. The factor 2 maps the corner of the a/b
			// square, 127.5 from the center on both axes, to exactly 255, so chroma stays within
			// 0..255.
			targetColor.Channel2 = (Int16)System.Math.Sqrt((a * a + b * b) * 2);
			
			// 40.58451 ≈ 255/(2π) converts radians to hue units. The Int32 cast truncates toward
			// zero.
			Int32 h = (Int32)(System.Math.Atan2(b, a) * 40.58451);
			
			// atan2 is negative for b below the center, so 255 is added. Example: Lab a = 128, b =
			// 0 gives a = 0.5, b = −127.5, an angle of about −1.567, h = −63 and hue 192, with
			// chroma 181.
			targetColor.Channel3 = (Int16)(h < 0 ? h + 255 : h);
		}
		
		/// <summary>
		/// Converts from XYZ to CIE L*ch.
		/// </summary>
		/// <param name="sourceColor">The color to convert.</param>
		/// <param name="targetColor">The container for the converted result.</param>
		public static void ConvertLchFromXyz16(Color16 sourceColor, Color16 targetColor)
		{
			ConvertLabFromXyz16(sourceColor, color16);
			targetColor.Component1 = color16.Component1;
			
			// The 16-bit center is taken as 32767, and a and b stay integers.
			Int32 a = color16.Component2 - 32767;
			Int32 b = color16.Component3 - 32767;
			
			// Only the first product is widened to Int64, but b·b is at most 32768² = 2^30, which
			// fits Int32. The sum and the << 1 then run in Int64, where the doubled corner value
			// 2^31 fits.
			targetColor.Component2 = (Int32)System.Math.Sqrt(
				(Double)(((Int64)a * a + b * b) << 1));
			
			// 10430.2192 ≈ 65535/(2π). Negative angles are wrapped by adding 65535 below.
			Int32 h = (Int32)(System.Math.Atan2(b, a) * 10430.2192);
			
			targetColor.Component3 = h < 0 ? h + 65535 : h;
		}
		
		/// <summary>
		/// Converts from XYZ to CIE L*ch.
		/// </summary>
		/// <param name="sourceColor">The color to convert.</param>
		/// <param name="targetColor">The container for the converted result.</param>
		public static void ConvertLchFromXyz32(Color32 sourceColor, Color32 targetColor)
		{
			ConvertLabFromXyz32(sourceColor, color32);
			
			Double l = color32.Channel1;
			// Float Lab stores a and b with 0.5 as neutral, so both are centered before the polar
			// conversion.
			Double a = color32.Channel2 - 0.5;
			Double b = color32.Channel3 - 0.5;
			
			// Dividing by sqrt(0.5) undoes the scaling in ConvertLchToXyz32: the corner a = b = 1
			// gives a length of sqrt(0.5) and chroma 1. The result is not clamped.
			Double c = System.Math.Sqrt(a * a + b * b) / System.Math.Sqrt(0.5);
			
			// Atan2 returns −π..π. Negative angles get 2π added, and the division yields a hue in
			// 0..1, for example 0.125 when the centered a equals the centered b and both are
			// positive.
			Double h = System.Math.Atan2(b, a);
			if (h < 0) h += 2 * System.Math.PI;
			h /= 2 * System.Math.PI;
			
			targetColor.Channel1 = (Single)l;
			targetColor.Channel2 = (Single)c;
			targetColor.Channel3 = (Single)h;
		}
		
		/// <summary>
		/// Converts from XYZ to CIE L*ch.
		/// </summary>
		/// <param name="sourceColor">The color to convert.</param>
		/// <param name="targetColor">The container for the converted result.</param>
		public static void ConvertLchFromXyz64(Color64 sourceColor, Color64 targetColor)
		{
			ConvertLabFromXyz64(sourceColor, color64);
			
			Double l = color64.Channel1;
			Double a = color64.Channel2 - 0.5;
			Double b = color64.Channel3 - 0.5;
			
			Double c = System.Math.Sqrt(a * a + b * b) / System.Math.Sqrt(0.5);

			Double h = System.Math.Atan2(b, a);
			if (h < 0) h += 2 * System.Math.PI;
			h /= 2 * System.Math.PI;
			
			targetColor.Channel1 = l;
			targetColor.Channel2 = c;
			targetColor.Channel3 = h;
		}
		
		#endregion
		
		#region ConvertLchToXyz kernels
		
		/// <summary>
		/// Kernel method: converts from "gamma" CIE L*ch to "linear" XYZ color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertLchToXyz8(
			GThread thread, Byte[,,] dataSource, Byte[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			// The three channels are normalized, chroma and hue are turned into a and b as in
			// ConvertLchToXyz32, and the Lab-to-XYZ steps follow inline.
			Single l = dataSource[0, y, x] / 255f;
			Single c = dataSource[1, y, x] / 255f;
			Single h = dataSource[2, y, x] / 255f;
			
			c *= GMath.Sqrt(0.5f);

			h = h * 2 * (Single)System.Math.PI;
			Single a = GMath.Cos(h) * c + 0.5f;
			Single b = GMath.Sin(h) * c + 0.5f;
			
			// From here L*, a* and b* are recovered exactly as in the Lab kernels.
			l *= 100;
			
			a = a * 240 - 120;
			b = b * 240 - 120;
			
			Single fy = (l + 16) / 116;
			Single fx = fy + a / 500;
			Single fz = fy - b / 200;
			
			fx = fx > (6.0f / 29.0f) ? GMath.Pow(fx, 3) :
				(fx - 4.0f / 29.0f) * 3 * GMath.Pow(6.0f / 29.0f, 2);
			fy = fy > (6.0f / 29.0f) ? GMath.Pow(fy, 3) :
				(fy - 4.0f / 29.0f) * 3 * GMath.Pow(6.0f / 29.0f, 2);
			fz = fz > (6.0f / 29.0f) ? GMath.Pow(fz, 3) :
				(fz - 4.0f / 29.0f) * 3 * GMath.Pow(6.0f / 29.0f, 2);
			
			fx *= 0.95047f;
			fz *= 1.08883f;
			
			dataTarget[0, y, x] = (Byte)GMath.Round(GMath.Min(GMath.Max
				(fx, 0), 1) * 255);
			dataTarget[1, y, x] = (Byte)GMath.Round(GMath.Min(GMath.Max
				(fy, 0), 1) * 255);
			dataTarget[2, y, x] = (Byte)GMath.Round(GMath.Min(GMath.Max
				(fz, 0), 1) * 255);
		}

		/// <summary>
		/// Kernel method: converts from "gamma" CIE L*ch to "linear" XYZ color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertLchToXyz16(
			GThread thread, UInt16[,,] dataSource, UInt16[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single l = dataSource[0, y, x] / 65535f;
			Single c = dataSource[1, y, x] / 65535f;
			Single h = dataSource[2, y, x] / 65535f;
			
			c *= GMath.Sqrt(0.5f);

			h = h * 2 * (Single)System.Math.PI;
			Single a = GMath.Cos(h) * c + 0.5f;
			Single b = GMath.Sin(h) * c + 0.5f;
			
			l *= 100;
			
			a = a * 240 - 120;
			b = b * 240 - 120;
			
			Single fy = (l + 16) / 116;
			Single fx = fy + a / 500;
			Single fz = fy - b / 200;
			
			fx = fx > (6.0f / 29.0f) ? GMath.Pow(fx, 3) :
				(fx - 4.0f / 29.0f) * 3 * GMath.Pow(6.0f / 29.0f, 2);
			fy = fy > (6.0f / 29.0f) ? GMath.Pow(fy, 3) :
				(fy - 4.0f / 29.0f) * 3 * GMath.Pow(6.0f / 29.0f, 2);
			fz = fz > (6.0f / 29.0f) ? GMath.Pow(fz, 3) :
				(fz - 4.0f / 29.0f) * 3 * GMath.Pow(6.0f / 29.0f, 2);
			
			fx *= 0.95047f;
			fz *= 1.08883f;
			
			dataTarget[0, y, x] = (UInt16)GMath.Round(GMath.Min(GMath.Max
				(fx, 0), 1) * 65535);
			dataTarget[1, y, x] = (UInt16)GMath.Round(GMath.Min(GMath.Max
				(fy, 0), 1) * 65535);
			dataTarget[2, y, x] = (UInt16)GMath.Round(GMath.Min(GMath.Max
				(fz, 0), 1) * 65535);
		}

		/// <summary>
		/// Kernel method: converts from "gamma" CIE L*ch to "linear" XYZ color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertLchToXyz32(
			GThread thread, Single[,,] dataSource, Single[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single l = dataSource[0, y, x];
			Single c = dataSource[1, y, x];
			Single h = dataSource[2, y, x];
			
			c *= GMath.Sqrt(0.5f);

			h = h * 2 * (Single)System.Math.PI;
			Single a = GMath.Cos(h) * c + 0.5f;
			Single b = GMath.Sin(h) * c + 0.5f;
			
			l *= 100;
			
			a = a * 240 - 120;
			b = b * 240 - 120;
			
			Single fy = (l + 16) / 116;
			Single fx = fy + a / 500;
			Single fz = fy - b / 200;
			
			fx = fx > (6.0f / 29.0f) ? GMath.Pow(fx, 3) :
				(fx - 4.0f / 29.0f) * 3 * GMath.Pow(6.0f / 29.0f, 2);
			fy = fy > (6.0f / 29.0f) ? GMath.Pow(fy, 3) :
				(fy - 4.0f / 29.0f) * 3 * GMath.Pow(6.0f / 29.0f, 2);
			fz = fz > (6.0f / 29.0f) ? GMath.Pow(fz, 3) :
				(fz - 4.0f / 29.0f) * 3 * GMath.Pow(6.0f / 29.0f, 2);
			
			fx *= 0.95047f;
			fz *= 1.08883f;
			
			dataTarget[0, y, x] = GMath.Min(GMath.Max(fx, 0), 1);
			dataTarget[1, y, x] = GMath.Min(GMath.Max(fy, 0), 1);
			dataTarget[2, y, x] = GMath.Min(GMath.Max(fz, 0), 1);
		}
		
		#endregion
		
		#region ConvertLchFromXyz kernels
		
		/// <summary>
		/// Kernel method: converts from "linear" XYZ to "gamma" CIE L*ch color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertLchFromXyz8(
			GThread thread, Byte[,,] dataSource, Byte[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single x1 = dataSource[0, y, x] / 255f;
			Single y1 = dataSource[1, y, x] / 255f;
			Single z1 = dataSource[2, y, x] / 255f;
			
			x1 /= 0.95047f;
			z1 /= 1.08883f;
			
			x1 = x1 > GMath.Pow(6.0f / 29.0f, 3) ? GMath.Pow(x1, 1.0f / 3.0f) :
				x1 / 3.0f * GMath.Pow(29.0f / 6.0f, 2) + 4.0f / 29.0f;
			y1 = y1 > GMath.Pow(6.0f / 29.0f, 3) ? GMath.Pow(y1, 1.0f / 3.0f) :
				y1 / 3.0f * GMath.Pow(29.0f / 6.0f, 2) + 4.0f / 29.0f;
			z1 = z1 > GMath.Pow(6.0f / 29.0f, 3) ? GMath.Pow(z1, 1.0f / 3.0f) :
				z1 / 3.0f * GMath.Pow(29.0f / 6.0f, 2) + 4.0f / 29.0f;
			
			Single l = 116.0f * y1 - 16.0f;
			Single a = 500.0f * (x1 - y1);
			Single b = 200.0f * (y1 - z1);
			
			l = l / 100.0f;
			a = (a + 120.0f) / 240.0f;
			b = (b + 120.0f) / 240.0f;
			
			// Centers a and b on the neutral point before taking length and angle.
			a -= 0.5f;
			b -= 0.5f;
			
			// Chroma is clamped to 0..1 only when it is stored below.
			Single c = GMath.Sqrt(a * a + b * b) / GMath.Sqrt(0.5f);
			
			// The hue becomes a fraction of a turn in 0..1, following the same wrap as the CPU
			// float converter.
			Single h = GMath.Atan2(b, a);
			if (h < 0) h += 2 * (Single)System.Math.PI;
			h /= 2 * (Single)System.Math.PI;

			dataTarget[0, y, x] = (Byte)GMath.Round(GMath.Min(GMath.Max
				(l, 0), 1) * 255);
			dataTarget[1, y, x] = (Byte)GMath.Round(GMath.Min(GMath.Max
				(c, 0), 1) * 255);
			dataTarget[2, y, x] = (Byte)GMath.Round(GMath.Min(GMath.Max
				(h, 0), 1) * 255);
		}

		/// <summary>
		/// Kernel method: converts from "linear" XYZ to "gamma" CIE L*ch color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertLchFromXyz16(
			GThread thread, UInt16[,,] dataSource, UInt16[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single x1 = dataSource[0, y, x] / 65535f;
			Single y1 = dataSource[1, y, x] / 65535f;
			Single z1 = dataSource[2, y, x] / 65535f;
			
			x1 /= 0.95047f;
			z1 /= 1.08883f;
			
			x1 = x1 > GMath.Pow(6.0f / 29.0f, 3) ? GMath.Pow(x1, 1.0f / 3.0f) :
				x1 / 3.0f * GMath.Pow(29.0f / 6.0f, 2) + 4.0f / 29.0f;
			y1 = y1 > GMath.Pow(6.0f / 29.0f, 3) ? GMath.Pow(y1, 1.0f / 3.0f) :
				y1 / 3.0f * GMath.Pow(29.0f / 6.0f, 2) + 4.0f / 29.0f;
			z1 = z1 > GMath.Pow(6.0f / 29.0f, 3) ? GMath.Pow(z1, 1.0f / 3.0f) :
				z1 / 3.0f * GMath.Pow(29.0f / 6.0f, 2) + 4.0f / 29.0f;
			
			Single l = 116.0f * y1 - 16.0f;
			Single a = 500.0f * (x1 - y1);
			Single b = 200.0f * (y1 - z1);
			
			l = l / 100.0f;
			a = (a + 120.0f) / 240.0f;
			b = (b + 120.0f) / 240.0f;
			
			a -= 0.5f;
			b -= 0.5f;
			
			Single c = GMath.Sqrt(a * a + b * b) / GMath.Sqrt(0.5f);
			
			Single h = GMath.Atan2(b, a);
			if (h < 0) h += 2 * (Single)System.Math.PI;
			h /= 2 * (Single)System.Math.PI;

			dataTarget[0, y, x] = (UInt16)GMath.Round(GMath.Min(GMath.Max
				(l, 0), 1) * 65535);
			dataTarget[1, y, x] = (UInt16)GMath.Round(GMath.Min(GMath.Max
				(c, 0), 1) * 65535);
			dataTarget[2, y, x] = (UInt16)GMath.Round(GMath.Min(GMath.Max
				(h, 0), 1) * 65535);
		}

		/// <summary>
		/// Kernel method: converts from "linear" XYZ to "gamma" CIE L*ch color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertLchFromXyz32(
			GThread thread, Single[,,] dataSource, Single[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single x1 = dataSource[0, y, x];
			Single y1 = dataSource[1, y, x];
			Single z1 = dataSource[2, y, x];
			
			x1 /= 0.95047f;
			z1 /= 1.08883f;
			
			x1 = x1 > GMath.Pow(6.0f / 29.0f, 3) ? GMath.Pow(x1, 1.0f / 3.0f) :
				x1 / 3.0f * GMath.Pow(29.0f / 6.0f, 2) + 4.0f / 29.0f;
			y1 = y1 > GMath.Pow(6.0f / 29.0f, 3) ? GMath.Pow(y1, 1.0f / 3.0f) :
				y1 / 3.0f * GMath.Pow(29.0f / 6.0f, 2) + 4.0f / 29.0f;
			z1 = z1 > GMath.Pow(6.0f / 29.0f, 3) ? GMath.Pow(z1, 1.0f / 3.0f) :
				z1 / 3.0f * GMath.Pow(29.0f / 6.0f, 2) + 4.0f / 29.0f;
			
			Single l = 116.0f * y1 - 16.0f;
			Single a = 500.0f * (x1 - y1);
			Single b = 200.0f * (y1 - z1);
			
			l = l / 100.0f;
			a = (a + 120.0f) / 240.0f;
			b = (b + 120.0f) / 240.0f;
			
			a -= 0.5f;
			b -= 0.5f;
			
			Single c = GMath.Sqrt(a * a + b * b) / GMath.Sqrt(0.5f);
			
			Single h = GMath.Atan2(b, a);
			if (h < 0) h += 2 * (Single)System.Math.PI;
			h /= 2 * (Single)System.Math.PI;
			
			dataTarget[0, y, x] = GMath.Min(GMath.Max(l, 0), 1);
			dataTarget[1, y, x] = GMath.Min(GMath.Max(c, 0), 1);
			dataTarget[2, y, x] = GMath.Min(GMath.Max(h, 0), 1);
		}
		
		#endregion
		
		#region ConvertRgbToXyz

		/// <summary>
		/// Converts from Rgb to XYZ with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertRgbToXyz8(
			Color8 sourceColor, 
			Color8 targetColor)
		{
			// Gamma-encoded channels are decoded to linear light through the table before the
			// matrix is applied.
			Int32 r = linearRgbFromGamma8[sourceColor.Channel1];
			Int32 g = linearRgbFromGamma8[sourceColor.Channel2];
			Int32 b = linearRgbFromGamma8[sourceColor.Channel3];
			
			// The sRGB-to-XYZ matrix in Q13 fixed point: 3378, 2929 and 1479 are about 0.4124,
			// 0.3576 and 0.1805 times 8192, and >> 13 divides back. Example: linear (255, 255,
			// 255) gives X = 255·7786 >> 13 = 242.
			targetColor.Channel1 = (Int16)((r * 3378 + g * 2929 + b * 1479) >> 13);
			// The Y row adds up to exactly 8192, so a neutral input keeps its level: white gives Y
			// = 255.
			targetColor.Channel2 = (Int16)((r * 1742 + g * 5859 + b *  591) >> 13);
			// The Z row adds up to 8920, so white gives Z = 277, above 255. The result is cast to
			// Int16, and the Lab tables accept values up to 510.
			targetColor.Channel3 = (Int16)((r *  158 + g *  976 + b * 7786) >> 13);
		}
		
		/// <summary>
		/// Converts from Rgb to XYZ with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertRgbToXyz16(
			Color16 sourceColor, 
			Color16 targetColor)
		{
			Int32 r = linearRgbFromGamma16[sourceColor.Component1];
			Int32 g = linearRgbFromGamma16[sourceColor.Component2];
			Int32 b = linearRgbFromGamma16[sourceColor.Component3];
			
			// 16-bit version with the same Q13 rows. White gives XYZ (62287, 65535, 71358), and
			// even the largest sum stays well within Int32.
			targetColor.Component1 = (r * 3378 + g * 2929 + b * 1479) >> 13;
			targetColor.Component2 = (r * 1742 + g * 5859 + b *  591) >> 13;
			targetColor.Component3 = (r *  158 + g *  976 + b * 7786) >> 13;
		}
		
		/// <summary>
		/// Converts from Rgb to XYZ with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertRgbToXyz32(
			Color32 sourceColor, 
			Color32 targetColor)
		{
			Double r = sourceColor.Channel1;
			Double g = sourceColor.Channel2;
			Double b = sourceColor.Channel3;
			
			// Float sRGB decoding on each channel, then the standard matrix in Double. Nothing is
			// clamped on the way in or out.
			r = r > 0.04045 ? System.Math.Pow((r + 0.055) / 1.055, 2.4) : r / 12.92;
			g = g > 0.04045 ? System.Math.Pow((g + 0.055) / 1.055, 2.4) : g / 12.92;
			b = b > 0.04045 ? System.Math.Pow((b + 0.055) / 1.055, 2.4) : b / 12.92;
			
			Double x = r * 0.4124 + g * 0.3576 + b * 0.1805;
			Double y = r * 0.2126 + g * 0.7152 + b * 0.0722;
			Double z = r * 0.0193 + g * 0.1192 + b * 0.9505;
			
			targetColor.Channel1 = (Single)x;
			targetColor.Channel2 = (Single)y;
			targetColor.Channel3 = (Single)z;
		}
		
		/// <summary>
		/// Converts from Rgb to XYZ with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertRgbToXyz64(
			Color64 sourceColor, 
			Color64 targetColor)
		{
			Double r = sourceColor.Channel1;
			Double g = sourceColor.Channel2;
			Double b = sourceColor.Channel3;
			
			r = r > 0.04045 ? System.Math.Pow((r + 0.055) / 1.055, 2.4) : r / 12.92;
			g = g > 0.04045 ? System.Math.Pow((g + 0.055) / 1.055, 2.4) : g / 12.92;
			b = b > 0.04045 ? System.Math.Pow((b + 0.055) / 1.055, 2.4) : b / 12.92;
			
			Double x = r * 0.4124 + g * 0.3576 + b * 0.1805;
			Double y = r * 0.2126 + g * 0.7152 + b * 0.0722;
			Double z = r * 0.0193 + g * 0.1192 + b * 0.9505;
			
			targetColor.Channel1 = x;
			targetColor.Channel2 = y;
			targetColor.Channel3 = z;
		}
		
		#endregion
		
		#region ConvertRgbFromXyz

		/// <summary>
		/// Converts from XYZ to Rgb with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertRgbFromXyz8(
			Color8 sourceColor, 
			Color8 targetColor)
		{
			// Shift binds more loosely than +, so the whole weighted sum is shifted by 13. The
			// coefficients are the XYZ-to-sRGB matrix times 8192; 26550 ≈ 3.2410·8192, for
			// example. A negative sum shifts toward minus infinity and is clamped to 0 below.
			Int32 r = sourceColor.Channel1 *  26550 + sourceColor.Channel2 * -12594 + 
				sourceColor.Channel3 *  -4085 >> 13;
			Int32 g = sourceColor.Channel1 *  -7943 + sourceColor.Channel2 *  15368 + 
				sourceColor.Channel3 *    341 >> 13;
			Int32 b = sourceColor.Channel1 *    455 + sourceColor.Channel2 *  -1671 + 
				sourceColor.Channel3 *   8659 >> 13;
			
			// Linear values are clamped to 0..255 before they are encoded through the table.
			// Example: XYZ white (242, 255, 277) gives linear (254, 255, 254), and entry 254
			// encodes to 255.
			targetColor.Channel1 = gammaRgbFromLinear8[System.Math.Min(System.Math.Max(r, 0), 255)];
			targetColor.Channel2 = gammaRgbFromLinear8[System.Math.Min(System.Math.Max(g, 0), 255)];
			targetColor.Channel3 = gammaRgbFromLinear8[System.Math.Min(System.Math.Max(b, 0), 255)];
		}
		
		/// <summary>
		/// Converts from XYZ to Rgb with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertRgbFromXyz16(
			Color16 sourceColor, 
			Color16 targetColor)
		{
			// Same Q13 matrix on 16-bit components, clamped to 0..65535 before the 16-bit encoding
			// table.
			Int32 r = sourceColor.Component1 *  26550 + sourceColor.Component2 * -12594 + 
				sourceColor.Component3 *  -4085 >> 13;
			Int32 g = sourceColor.Component1 *  -7943 + sourceColor.Component2 *  15368 + 
				sourceColor.Component3 *    341 >> 13;
			Int32 b = sourceColor.Component1 *    455 + sourceColor.Component2 *  -1671 + 
				sourceColor.Component3 *   8659 >> 13;
			
			targetColor.Component1 = gammaRgbFromLinear16[
				System.Math.Min(System.Math.Max(r, 0), 65535)];
			targetColor.Component2 = gammaRgbFromLinear16[
				System.Math.Min(System.Math.Max(g, 0), 65535)];
			targetColor.Component3 = gammaRgbFromLinear16[
				System.Math.Min(System.Math.Max(b, 0), 65535)];
		}
		
		/// <summary>
		/// Converts from XYZ to Rgb with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertRgbFromXyz32(
			Color32 sourceColor, 
			Color32 targetColor)
		{
			Double x = sourceColor.Channel1;
			Double y = sourceColor.Channel2;
			Double z = sourceColor.Channel3;
			
			// Float path: apply the matrix, clamp linear RGB to 0..1 so that out-of-gamut colors
			// saturate, then apply sRGB encoding. Color32.Clamp is applied to the result as well.
			Double r = x *  3.2410 + y * -1.5374 + z * -0.4986;
			Double g = x * -0.9696 + y *  1.8760 + z *  0.0416;
			Double b = x *  0.0556 + y * -0.2040 + z *  1.0570;
			
			r = System.Math.Min(System.Math.Max(r, 0), 1);
			g = System.Math.Min(System.Math.Max(g, 0), 1);
			b = System.Math.Min(System.Math.Max(b, 0), 1);
			
			r = r > 0.0031308 ? 1.055 * System.Math.Pow(r, 1.0 / 2.4) - 0.055 : r * 12.92;
			g = g > 0.0031308 ? 1.055 * System.Math.Pow(g, 1.0 / 2.4) - 0.055 : g * 12.92;
			b = b > 0.0031308 ? 1.055 * System.Math.Pow(b, 1.0 / 2.4) - 0.055 : b * 12.92;
			
			targetColor.Channel1 = (Single)r;
			targetColor.Channel2 = (Single)g;
			targetColor.Channel3 = (Single)b;
			
			Color32.Clamp(targetColor);
		}
		
		/// <summary>
		/// Converts from XYZ to Rgb with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The source color.</param>
		/// <param name="targetColor">The target color.</param>
		
		public static void ConvertRgbFromXyz64(Color64 sourceColor, Color64 targetColor)
		{
			Double x = sourceColor.Channel1;
			Double y = sourceColor.Channel2;
			Double z = sourceColor.Channel3;
			
			Double r =  x *  3.2410 + y * -1.5374 + z * -0.4986;
			Double g =  x * -0.9696 + y *  1.8760 + z *  0.0416;
			Double b =  x *  0.0556 + y * -0.2040 + z *  1.0570;
			
			r = System.Math.Min(System.Math.Max(r, 0), 1);
			g = System.Math.Min(System.Math.Max(g, 0), 1);
			b = System.Math.Min(System.Math.Max(b, 0), 1);
			
			r = r > 0.0031308 ? 1.055 * System.Math.Pow(r, 1.0 / 2.4) - 0.055 : r * 12.92;
			g = g > 0.0031308 ? 1.055 * System.Math.Pow(g, 1.0 / 2.4) - 0.055 : g * 12.92;
			b = b > 0.0031308 ? 1.055 * System.Math.Pow(b, 1.0 / 2.4) - 0.055 : b * 12.92;
			
			targetColor.Channel1 = r;
			targetColor.Channel2 = g;
			targetColor.Channel3 = b;
			
			Color64.Clamp(targetColor);
		}
		
		#endregion
		
		#region ConvertRgbToXyz kernels
		
		/// <summary>
		/// Kernel method: converts from "gamma" RGB to "linear" XYZ color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertRgbToXyz8(
			GThread thread, Byte[,,] dataSource, Byte[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			// These kernels read red from plane 2 and blue from plane 0; the RgbFromXyz kernels
			// write them back in the same places.
			Single r1 = dataSource[2, y, x] / 255f;
			Single g1 = dataSource[1, y, x] / 255f;
			Single b1 = dataSource[0, y, x] / 255f;
			
			Single r = 
				KernelColorSpaceTransformGammaToLinear32(r1);
			Single g = 
				KernelColorSpaceTransformGammaToLinear32(g1);
			Single b = 
				KernelColorSpaceTransformGammaToLinear32(b1);
			
			// Same matrix as the CPU converters, in Single. The results are clamped to 0..1 before
			// scaling.
			Single x1 = r * 0.4124f + g * 0.3576f + b * 0.1805f;
			Single y1 = r * 0.2126f + g * 0.7152f + b * 0.0722f;
			Single z1 = r *  0.0193f + g * 0.1192f + b * 0.9505f;
			
			dataTarget[0, y, x] = (Byte)GMath.Round(GMath.Min(GMath.Max
				(x1, 0), 1) * 255);
			dataTarget[1, y, x] = (Byte)GMath.Round(GMath.Min(GMath.Max
				(y1, 0), 1) * 255);
			dataTarget[2, y, x] = (Byte)GMath.Round(GMath.Min(GMath.Max
				(z1, 0), 1) * 255);
		}

		/// <summary>
		/// Kernel method: converts from "gamma" RGB to "linear" XYZ color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertRgbToXyz16(
			GThread thread, UInt16[,,] dataSource, UInt16[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single r1 = dataSource[2, y, x] / 65535f;
			Single g1 = dataSource[1, y, x] / 65535f;
			Single b1 = dataSource[0, y, x] / 65535f;
			
			Single r = KernelColorSpaceTransformGammaToLinear32(r1);
			Single g = KernelColorSpaceTransformGammaToLinear32(g1);
			Single b = KernelColorSpaceTransformGammaToLinear32(b1);
			
			Single x1 = r * 0.4124f + g * 0.3576f + b * 0.1805f;
			Single y1 = r * 0.2126f + g * 0.7152f + b * 0.0722f;
			Single z1 = r * 0.0193f + g * 0.1192f + b * 0.9505f;
			
			dataTarget[0, y, x] = (UInt16)GMath.Round(GMath.Min(GMath.Max
				(x1, 0), 1) * 65535);
			dataTarget[1, y, x] = (UInt16)GMath.Round(GMath.Min(GMath.Max
				(y1, 0), 1) * 65535);
			dataTarget[2, y, x] = (UInt16)GMath.Round(GMath.Min(GMath.Max
				(z1, 0), 1) * 65535);
		}

		/// <summary>
		/// Kernel method: converts from "gamma" RGB to "linear" XYZ color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertRgbToXyz32(
			GThread thread, Single[,,] dataSource, Single[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single r1 = dataSource[2, y, x];
			Single g1 = dataSource[1, y, x];
			Single b1 = dataSource[0, y, x];
			
			Single r = KernelColorSpaceTransformGammaToLinear32(r1);
			Single g = KernelColorSpaceTransformGammaToLinear32(g1);
			Single b = KernelColorSpaceTransformGammaToLinear32(b1);
			
			Single x1 = r * 0.4124f + g * 0.3576f + b * 0.1805f;
			Single y1 = r * 0.2126f + g * 0.7152f + b * 0.0722f;
			Single z1 = r * 0.0193f + g * 0.1192f + b * 0.9505f;
			
			dataTarget[0, y, x] = GMath.Min(GMath.Max(x1, 0), 1);
			dataTarget[1, y, x] = GMath.Min(GMath.Max(y1, 0), 1);
			dataTarget[2, y, x] = GMath.Min(GMath.Max(z1, 0), 1);
		}
		
		#endregion
		
		#region ConvertRgbFromXyz kernels
		
		/// <summary>
		/// Kernel method: converts from "linear" XYZ to "gamma" RGB color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertRgbFromXyz8(
			GThread thread, Byte[,,] dataSource, Byte[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			// Normalizes XYZ, applies the matrix to get linear RGB, clamps it, encodes with sRGB
			// and rounds to bytes.
			Single x1 = dataSource[0, y, x] / 255f;
			Single y1 = dataSource[1, y, x] / 255f;
			Single z1 = dataSource[2, y, x] / 255f;
			
			Single r =  3.241f * x1 + -1.5374f * y1 + -0.4986f * z1;
			Single g = -0.9696f * x1 +  1.876f * y1 +   0.0416f * z1;
			Single b =   0.0556f * x1 + -0.204f * y1 +    1.057f * z1;
			
			// Linear RGB is clamped first, so the gamma curve only sees values in 0..1 and the
			// rounded bytes stay within 0..255.
			r = GMath.Min(GMath.Max(r, 0), 1);
			g = GMath.Min(GMath.Max(g, 0), 1);
			b = GMath.Min(GMath.Max(b, 0), 1);
			
			Single r2 = KernelColorSpaceTransformGammaFromLinear32(r);
			Single g2 = KernelColorSpaceTransformGammaFromLinear32(g);
			Single b2 = KernelColorSpaceTransformGammaFromLinear32(b);
			
			// Red goes to plane 2 and blue to plane 0, the layout the RgbToXyz kernels read.
			dataTarget[2, y, x] = (Byte)(GMath.Round(r2 * 255));
			dataTarget[1, y, x] = (Byte)(GMath.Round(g2 * 255));
			dataTarget[0, y, x] = (Byte)(GMath.Round(b2 * 255));
		}

		/// <summary>
		/// Kernel method: converts from "linear" XYZ to "gamma" RGB color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertRgbFromXyz16(
			GThread thread, UInt16[,,] dataSource, UInt16[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single x1 = dataSource[0, y, x] / 65535f;
			Single y1 = dataSource[1, y, x] / 65535f;
			Single z1 = dataSource[2, y, x] / 65535f;
			
			Single r =  3.241f * x1 + -1.5374f * y1 + -0.4986f * z1;
			Single g = -0.9696f * x1 +  1.876f * y1 +   0.0416f * z1;
			Single b =   0.0556f * x1 + -0.204f * y1 +    1.057f * z1;
			
			r = GMath.Min(GMath.Max(r, 0), 1);
			g = GMath.Min(GMath.Max(g, 0), 1);
			b = GMath.Min(GMath.Max(b, 0), 1);
			
			Single r2 = KernelColorSpaceTransformGammaFromLinear32(r);
			Single g2 = KernelColorSpaceTransformGammaFromLinear32(g);
			Single b2 = KernelColorSpaceTransformGammaFromLinear32(b);
			
			dataTarget[2, y, x] = (UInt16)(GMath.Round(r2 * 65535));
			dataTarget[1, y, x] = (UInt16)(GMath.Round(g2 * 65535));
			dataTarget[0, y, x] = (UInt16)(GMath.Round(b2 * 65535));
		}

		/// <summary>
		/// Kernel method: converts from "linear" XYZ to "gamma" RGB color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertRgbFromXyz32(
			GThread thread, Single[,,] dataSource, Single[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single x1 = dataSource[0, y, x];
			Single y1 = dataSource[1, y, x];
			Single z1 = dataSource[2, y, x];
			
			Single r =  3.241f * x1 + -1.5374f * y1 + -0.4986f * z1;
			Single g = -0.9696f * x1 +  1.876f * y1 +   0.0416f * z1;
			Single b =   0.0556f * x1 + -0.204f * y1 +    1.057f * z1;
			
			r = GMath.Min(GMath.Max(r, 0), 1);
			g = GMath.Min(GMath.Max(g, 0), 1);
			b = GMath.Min(GMath.Max(b, 0), 1);
			
			Single r2 = KernelColorSpaceTransformGammaFromLinear32(r);
			Single g2 = KernelColorSpaceTransformGammaFromLinear32(g);
			Single b2 = KernelColorSpaceTransformGammaFromLinear32(b);
			
			dataTarget[2, y, x] = r2;
			dataTarget[1, y, x] = g2;
			dataTarget[0, y, x] = b2;
		}
		
		#endregion
		
		#region ConvertYxyToXyz
		
		/// <summary>
		/// Converts from CIE Yxy to XYZ with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The color to convert.</param>
		/// <param name="targetColor">The container for the converted result.</param>
		
		public static void ConvertYxyToXyz8(
			Color8 sourceColor, 
			Color8 targetColor)
		{
			// Channels hold Y, x, y in that order. With y = 0 the division cannot be done, so all
			// three outputs are set to 0.
			if (sourceColor.Channel3 != 0)
			{
				// X = x·Y/y in channel units, using integer division, which truncates. Example: Y
				// 100, x 80, y 85 gives X = 8000/85 = 94.
				targetColor.Channel1 = (Int16)(sourceColor.Channel2 * 
					sourceColor.Channel1 / sourceColor.Channel3);
				targetColor.Channel2 = sourceColor.Channel1;
				// z is 255 − x − y in channel units, so Z = z·Y/y. In the example, (255 − 80 −
				// 85)·100/85 = 105.
				targetColor.Channel3 = (Int16)((255 - sourceColor.Channel2 - sourceColor.Channel3) * 
					sourceColor.Channel1 / sourceColor.Channel3);
			}
			else
			{
				targetColor.Channel1 = 0;
				targetColor.Channel2 = 0;
				targetColor.Channel3 = 0;
			}
		}
		
		/// <summary>
		/// Converts from CIE Yxy to XYZ with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The color to convert.</param>
		/// <param name="targetColor">The container for the converted result.</param>
		
		public static void ConvertYxyToXyz16(
			Color16 sourceColor, 
			Color16 targetColor)
		{
			if (sourceColor.Component3 != 0)
			{
				// The products are formed in Int64, because 65535·65535 exceeds Int32.
				targetColor.Component1 = (Int32)(((Int64)(sourceColor.Component2)) * 
					sourceColor.Component1 / sourceColor.Component3);
				targetColor.Component2 = sourceColor.Component1;
				targetColor.Component3 = (Int32)(((Int64)(65535 - sourceColor.Component2 - 
					sourceColor.Component3)) * sourceColor.Component1 / sourceColor.Component3);
			}
			else
			{
				targetColor.Component1 = 0;
				targetColor.Component2 = 0;
				targetColor.Component3 = 0;
			}
		}
		
		/// <summary>
		/// Converts from CIE Yxy to XYZ with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The color to convert.</param>
		/// <param name="targetColor">The container for the converted result.</param>
		
		public static void ConvertYxyToXyz32(
			Color32 sourceColor, 
			Color32 targetColor)
		{
			// The float version has no zero check; under IEEE rules, y = 0 gives infinite or NaN
			// values for X and Z.
			Double yy = sourceColor.Channel1;
			Double x = sourceColor.Channel2;
			Double y = sourceColor.Channel3;
			
			// X = x·Y/y and Z = (1 − x − y)·Y/y, with chromaticities on 0..1.
			Double xx = x * (yy / y);
			Double zz = (1 - x - y) * (yy / y);
			
			targetColor.Channel1 = (Single)xx;
			targetColor.Channel2 = (Single)yy;
			targetColor.Channel3 = (Single)zz;
		}
		
		/// <summary>
		/// Converts from CIE Yxy to XYZ with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The color to convert.</param>
		/// <param name="targetColor">The container for the converted result.</param>
		
		public static void ConvertYxyToXyz64(
			Color64 sourceColor, 
			Color64 targetColor)
		{
			Double yy = sourceColor.Channel1;
			Double x = sourceColor.Channel2;
			Double y = sourceColor.Channel3;
			
			Double xx = x * (yy / y);
			Double zz = (1 - x - y) * (yy / y);
			
			targetColor.Channel1 = xx;
			targetColor.Channel2 = yy;
			targetColor.Channel3 = zz;
		}
		
		#endregion
		
		#region ConvertYxyFromXyz
		
		/// <summary>
		/// Converts from XYZ to CIE Yxy with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The color to convert.</param>
		/// <param name="targetColor">The container for the converted result.</param>
		
		public static void ConvertYxyFromXyz8(
			Color8 sourceColor, 
			Color8 targetColor)
		{
			// Sum of X, Y and Z. A sum of zero means black, for which all outputs are 0.
			Int32 summa = sourceColor.Channel1 + sourceColor.Channel2 + sourceColor.Channel3;
			
			if (summa != 0)
			{
				targetColor.Channel1 = sourceColor.Channel2;
				// Chromaticities are scaled to 0..255 and truncated. Example: XYZ (94, 100, 105)
				// adds up to 299, giving x = 23970/299 = 80 and y = 85, which round-trips the
				// example in ConvertYxyToXyz8.
				targetColor.Channel2 = (Int16)(sourceColor.Channel1 * 255 / summa);
				targetColor.Channel3 = (Int16)(sourceColor.Channel2 * 255 / summa);
			}
			else
			{
				targetColor.Channel1 = 0;
				targetColor.Channel2 = 0;
				targetColor.Channel3 = 0;
			}
		}
		
		/// <summary>
		/// Converts from XYZ to CIE Yxy with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The color to convert.</param>
		/// <param name="targetColor">The container for the converted result.</param>
		
		public static void ConvertYxyFromXyz16(
			Color16 sourceColor, 
			Color16 targetColor)
		{
			// Multiplying by 65535L makes each product 64-bit, and the sum is widened to Int64 for
			// the division.
			Int64 summa = sourceColor.Component1 + sourceColor.Component2 + sourceColor.Component3;
			
			if (summa != 0)
			{
				targetColor.Component1 = sourceColor.Component2;
				targetColor.Component2 = (Int32)(sourceColor.Component1 * 65535L / summa);
				targetColor.Component3 = (Int32)(sourceColor.Component2 * 65535L / summa);
			}
			else
			{
				targetColor.Component1 = 0;
				targetColor.Component2 = 0;
				targetColor.Component3 = 0;
			}
		}
		
		/// <summary>
		/// Converts from XYZ to CIE Yxy with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The color to convert.</param>
		/// <param name="targetColor">The container for the converted result.</param>
		
		public static void ConvertYxyFromXyz32(
			Color32 sourceColor, 
			Color32 targetColor)
		{
			Double xx = sourceColor.Channel1;
			Double yy = sourceColor.Channel2;
			Double zz = sourceColor.Channel3;
			
			Double xxx = yy;
			// No zero check: a black input divides 0 by 0 and, under IEEE rules, gives NaN
			// chromaticities.
			Double x = xx / (xx + yy + zz);
			Double y = yy / (xx + yy + zz);
			
			targetColor.Channel1 = (Single)xxx;
			targetColor.Channel2 = (Single)x;
			targetColor.Channel3 = (Single)y;
		}
		
		/// <summary>
		/// Converts from XYZ to CIE Yxy with standard purpose color spaces.
		/// </summary>
		/// <param name="sourceColor">The color to convert.</param>
		/// <param name="targetColor">The container for the converted result.</param>
		
		public static void ConvertYxyFromXyz64(
			Color64 sourceColor, 
			Color64 targetColor)
		{
			Double xx = sourceColor.Channel1;
			Double yy = sourceColor.Channel2;
			Double zz = sourceColor.Channel3;
			
			Double xxx = yy;
			Double x = xx / (xx + yy + zz);
			Double y = yy / (xx + yy + zz);
			
			targetColor.Channel1 = xxx;
			targetColor.Channel2 = x;
			targetColor.Channel3 = y;
		}
		
		#endregion
		
		#region ConvertYxyToXyz kernels
		
		/// <summary>
		/// Kernel method: converts from CIE Yxy to "linear" XYZ color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertYxyToXyz8(
			GThread thread, Byte[,,] dataSource, Byte[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			// Planes hold Y, x and y, as in the CPU converters. There is no zero check on y.
			Single yy = dataSource[0, y, x] / 255f;
			Single x1 = dataSource[1, y, x] / 255f;
			Single y1 = dataSource[2, y, x] / 255f;
			
			Single xx = x1 * (yy / y1);
			Single zz = (1 - x1 - y1) * (yy / y1);
			
			dataTarget[0, y, x] = (Byte)GMath.Round(xx * 255);
			dataTarget[1, y, x] = (Byte)GMath.Round(yy * 255);
			dataTarget[2, y, x] = (Byte)GMath.Round(zz * 255);
		}

		/// <summary>
		/// Kernel method: converts from CIE Yxy to "linear" XYZ color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertYxyToXyz16(
			GThread thread, UInt16[,,] dataSource, UInt16[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single yy = dataSource[0, y, x] / 65535f;
			Single x1 = dataSource[1, y, x] / 65535f;
			Single y1 = dataSource[2, y, x] / 65535f;
			
			Single xx = x1 * (yy / y1);
			Single zz = (1 - x1 - y1) * (yy / y1);
			
			dataTarget[0, y, x] = (UInt16)GMath.Round(xx * 65535);
			dataTarget[1, y, x] = (UInt16)GMath.Round(yy * 65535);
			dataTarget[2, y, x] = (UInt16)GMath.Round(zz * 65535);
		}

		/// <summary>
		/// Kernel method: converts from CIE Yxy to "linear" XYZ color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertYxyToXyz32(
			GThread thread, Single[,,] dataSource, Single[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single yy = dataSource[0, y, x];
			Single x1 = dataSource[1, y, x];
			Single y1 = dataSource[2, y, x];
			
			Single xx = x1 * (yy / y1);
			Single zz = (1 - x1 - y1) * (yy / y1);
			
			dataTarget[0, y, x] = xx;
			dataTarget[1, y, x] = yy;
			dataTarget[2, y, x] = zz;
		}
		
		#endregion
		
		#region ConvertYxyFromXyz kernels
		
		/// <summary>
		/// Kernel method: converts from "linear" XYZ to CIE Yxy color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertYxyFromXyz8(
			GThread thread, Byte[,,] dataSource, Byte[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			// Planes hold X, Y and Z. Y is copied to plane 0, and the chromaticities x and y go to
			// planes 1 and 2.
			Single xx = dataSource[0, y, x] / 255f;
			Single yy = dataSource[1, y, x] / 255f;
			Single zz = dataSource[2, y, x] / 255f;
			
			Single xxx = yy;
			Single x1 = xx / (xx + yy + zz);
			Single y1 = yy / (xx + yy + zz);
			
			dataTarget[0, y, x] = (Byte)System.Math.Round(xxx * 255);
			dataTarget[1, y, x] = (Byte)System.Math.Round(x1 * 255);
			dataTarget[2, y, x] = (Byte)System.Math.Round(y1 * 255);
		}

		/// <summary>
		/// Kernel method: converts from "linear" XYZ to CIE Yxy color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertYxyFromXyz16(
			GThread thread, UInt16[,,] dataSource, UInt16[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single xx = dataSource[0, y, x] / 65535f;
			Single yy = dataSource[1, y, x] / 65535f;
			Single zz = dataSource[2, y, x] / 65535f;
			
			Single xxx = yy;
			Single x1 = xx / (xx + yy + zz);
			Single y1 = yy / (xx + yy + zz);
			
			dataTarget[0, y, x] = (UInt16)System.Math.Round(xxx * 65535);
			dataTarget[1, y, x] = (UInt16)System.Math.Round(x1 * 65535);
			dataTarget[2, y, x] = (UInt16)System.Math.Round(y1 * 65535);
		}

		/// <summary>
		/// Kernel method: converts from "linear" XYZ to CIE Yxy color space.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The source data.</param>
		/// <param name="dataTarget">The target data.</param>
		[Cudafy]
		public static void KernelColorSpaceTransformConvertYxyFromXyz32(
			GThread thread, Single[,,] dataSource, Single[,,] dataTarget)
		{
			Int32 x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			Int32 y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			
			if (x >= dataSource.GetLength(2) || y >= dataSource.GetLength(1))
			{
				return;
			}
			
			Single xx = dataSource[0, y, x];
			Single yy = dataSource[1, y, x];
			Single zz = dataSource[2, y, x];
			
			Single xxx = yy;
			Single x1 = xx / (xx + yy + zz);
			Single y1 = yy / (xx + yy + zz);
			
			dataTarget[0, y, x] = xxx;
			dataTarget[1, y, x] = x1;
			dataTarget[2, y, x] = y1;
		}
		
		#endregion
		
		#endregion
	}
}
