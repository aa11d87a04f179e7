/*
 * Maps a 0..255 value per colour channel through a piecewise-linear curve made of fixed knot
 * pairs.
 */
namespace Analist.SlamImport;

/// <summary>Piecewise-linear curve points (Ray Studio look), per
/// channel R/G/B (index 0..2): input points and target points.</summary>
public static class TonePresets
{
	/// <summary>
	/// Input knots per channel, ascending so Array.BinarySearch can locate a segment. Each one
	/// pairs by index with the same row in RayStudioOut.
	/// </summary>
	public static readonly double[][] RayStudioIn = {
		new double[] {0, 2, 4, 10, 16, 28, 44, 56, 74, 86, 96, 103, 110, 118, 124, 132, 140, 150, 162, 174, 186, 198, 210, 224, 232, 241, 249, 252, 255, 255, 255},
		new double[] {0, 5, 6, 12, 16, 27, 42, 53, 69, 81, 90, 98, 106, 112, 120, 126, 134, 143, 154, 166, 178, 188, 200, 214, 223, 233, 244, 250, 255, 255, 255},
		new double[] {0, 1, 3, 7, 11, 18, 28, 35, 46, 55, 64, 72, 80, 88, 97, 108, 120, 134, 149, 163, 174, 184, 194, 208, 218, 228, 240, 246, 252, 252, 255},
	};
	public static readonly double[][] RayStudioOut = {
		new double[] {0, 2, 4, 9, 12.9, 21.9, 32.9, 41.8, 56.8, 69.7, 79.7, 89.6, 98.6, 107.6, 117.5, 126.5, 136.5, 147.4, 158.4, 169.3, 179.3, 191.3, 204.2, 220.1, 229.1, 239.1, 247, 251, 253, 253, 254},
		new double[] {0, 3, 6, 10, 13.9, 20.9, 30.9, 39.8, 53.8, 64.7, 74.7, 83.7, 93.6, 102.6, 111.6, 120.5, 129.5, 138.5, 149.4, 160.4, 170.3, 181.3, 194.2, 210.2, 220.1, 231.1, 241.1, 247, 252, 253, 254},
		new double[] {0, 0, 0, 3, 5, 9, 14.9, 19.9, 28.9, 37.9, 45.8, 54.8, 63.8, 73.7, 84.7, 96.6, 111.6, 127.5, 142.4, 155.4, 167.3, 178.3, 191.3, 206.2, 216.2, 227.1, 238.1, 245, 249, 253, 254},
	};

	/// <summary>
	/// Example for channel 0 with v = 20: the value falls between knots 16 and 28, so t = 4/12 ≈
	/// 0.333 and the result is 12.9 + 0.333 × 9 = 15.9.
	/// </summary>
	public static double Apply(int channel, double v)
	{
		var inp = RayStudioIn[channel]; var outp = RayStudioOut[channel];
		// Values beyond either end are clamped to the end outputs.
		if (v <= inp[0]) return outp[0];
		if (v >= inp[^1]) return outp[^1];
		var i = Array.BinarySearch(inp, v);
		if (i >= 0) return outp[i];
		// The complement gives the first knot above v, so i ≥ 1 and inp[i-1] < v.
		i = ~i;
		var t = (v - inp[i - 1]) / Math.Max(1e-9, inp[i] - inp[i - 1]);
		return outp[i - 1] + t * (outp[i] - outp[i - 1]);
	}
}
