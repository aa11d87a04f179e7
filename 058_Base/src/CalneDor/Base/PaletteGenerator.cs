namespace CalneDor.Base
{
	using System;
	using System.Linq;
	using ColorManagement;

	/// <summary>
	/// Generates palette arrays of various color depths.
	/// </summary>
	public static class PaletteGenerator
	{
		static PaletteGenerator()
		{
			Licensing.Checks.CheckLicense(60);
		}

		#region Public methods

		/// <summary>
		/// Generates a 8 bit per channel palette of the specified size.
		/// </summary>
		/// <param name="colorCount">The count of colors in color array.</param>
		/// <returns>Returns a <see cref="Color8"/> array.</returns>
		public static Color8[] GeneratePalette8(int colorCount)
		{
			// The lower depths are all derived from the 64-bit palette, so every depth has the
			// same hues.
			Color64[] colors = GeneratePalette64(colorCount);
			return colors.Select(a => a.ToColor8()).ToArray();
		}

		/// <summary>
		/// Generates a 16 bit per channel palette of the specified size.
		/// </summary>
		/// <param name="colorCount">The count of colors in color array.</param>
		/// <returns>Returns a <see cref="Color16"/> array.</returns>
		public static Color16[] GeneratePalette16(int colorCount)
		{
			Color64[] colors = GeneratePalette64(colorCount);
			return colors.Select(a => a.ToColor16()).ToArray();
		}

		/// <summary>
		/// Generates a 32 bit per channel palette of the specified size.
		/// </summary>
		/// <param name="colorCount">The count of colors in color array.</param>
		/// <returns>Returns a <see cref="Color32"/> array.</returns>
		public static Color32[] GeneratePalette32(int colorCount)
		{
			Color64[] colors = GeneratePalette64(colorCount);
			return colors.Select(a => a.ToColor32()).ToArray();
		}

		/// <summary>
		/// Generates a 64 bit per channel palette of the specified size.
		/// </summary>
		/// <param name="colorCount">The count of colors in color array.</param>
		/// <returns>Returns a <see cref="Color64"/> array.</returns>
		public static Color64[] GeneratePalette64(int colorCount)
		{
			// Entries are filled by index, so the result always has exactly colorCount colors;
			// zero gives an empty array.
			Color64[] colors = new Color64[colorCount];

			// One input and one output color are reused for every step, and each result is copied
			// into a fresh Color64, so no two palette entries share the reused output instance.
			Color64 hsv = new Color64(ColorSpace.Undefined);
			Color64 rgb = new Color64(ColorSpace.Undefined);
			// The transform runs from Lch to Rgb even though the working variable is named hsv;
			// the channel values below are Lch inputs.
			Action<Color64, Color64> transform = ColorSpaceTransform.CreateTransform64(ColorSpace.Lch, ColorSpace.Rgb);

			for(int i = 0; i < colorCount; i++)
			{
				// Lightness and chroma stay fixed so that only hue changes and the colors are
				// spaced evenly by hue.
				hsv.Channel1 = 0.75;
				hsv.Channel2 = 0.5;
				// Hue runs from 0 up to but not including 1, so the first and last colors never
				// coincide; for 4 colors the hues are 0, 0.25, 0.5 and 0.75.
				hsv.Channel3 = (double)i / colorCount;
				transform(hsv, rgb);
				colors[i] = new Color64(ColorSpace.Undefined)
				{
					Channel1 = rgb.Channel1,
					Channel2 = rgb.Channel2,
					Channel3 = rgb.Channel3
				};
			}

			return colors;
		}

		#endregion
	}
}
