using System;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core.Jobs;

namespace CalneDor.Stitching
{
	/// <summary>
	/// The exact Euclidean distance transform of binary pictures of one size: every pixel gets
	/// its distance to the nearest seed (the separable lower-envelope method, one pass per
	/// column and one per row).
	/// </summary>
	public sealed class DistanceTransform
	{
		const float Infinity = 1e20F;

		readonly int width;
		readonly int height;

		public DistanceTransform(int width, int height)
		{
			Core.Checks.CheckTrue(width > 0 && height > 0);
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// A gray 8-bit copy of the mask with 255 inside (non-zero samples of the first plane)
		/// and 0 outside, the outermost pixels set to 0 so that distances are measured from the
		/// picture border as well.
		/// </summary>
		public SpatialPicture AdjustMask(SpatialPicture mask)
		{
			Core.Checks.CheckNotNull(mask);
			Core.Checks.CheckEqual(mask.Width, width);
			Core.Checks.CheckEqual(mask.Height, height);

			var result = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp8, width, height);
			var data = (byte[,,])result.Data;
			var source = (Array)mask.Data;

			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					bool border = x == 0 || y == 0 || x == width - 1 || y == height - 1;
					data[0, y, x] = !border && Convert.ToDouble(source.GetValue(0, y, x)) != 0 ? (byte)255 : (byte)0;
				}

			return result;
		}

		/// <summary>
		/// A gray 32-bit float picture holding, for every pixel, the distance to the nearest
		/// pixel whose first-plane sample is 0.
		/// </summary>
		public SpatialPicture TransformImage(SpatialPicture mask, ProcessingOptions processingOptions)
		{
			Core.Checks.CheckNotNull(mask);
			Core.Checks.CheckEqual(mask.Width, width);
			Core.Checks.CheckEqual(mask.Height, height);

			var source = (Array)mask.Data;
			var seeds = new bool[height, width];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					seeds[y, x] = Convert.ToDouble(source.GetValue(0, y, x)) == 0;

			var distances = Compute(seeds);

			var result = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp32, width, height);
			var data = (float[,,])result.Data;
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					data[0, y, x] = distances[y, x];

			return result;
		}

		/// <summary>
		/// The distance of every pixel to the nearest seed; without any seed every distance is
		/// very large (1e10).
		/// </summary>
		public static float[,] Compute(bool[,] seeds)
		{
			int h = seeds.GetLength(0), w = seeds.GetLength(1);
			var squared = new float[h, w];

			var f = new float[Math.Max(w, h)];
			var d = new float[Math.Max(w, h)];

			for (int x = 0; x < w; x++)
			{
				for (int y = 0; y < h; y++)
					f[y] = seeds[y, x] ? 0 : Infinity;
				LowerEnvelope(f, d, h);
				for (int y = 0; y < h; y++)
					squared[y, x] = d[y];
			}

			var result = new float[h, w];
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
					f[x] = squared[y, x];
				LowerEnvelope(f, d, w);
				for (int x = 0; x < w; x++)
					result[y, x] = (float)Math.Sqrt(d[x]);
			}

			return result;
		}

		/// <summary>
		/// One-dimensional squared distance transform d(q) = min over p of (q - p)^2 + f(p).
		/// </summary>
		static void LowerEnvelope(float[] f, float[] d, int n)
		{
			var v = new int[n];
			var z = new double[n + 1];
			int k = 0;
			v[0] = 0;
			z[0] = double.NegativeInfinity;
			z[1] = double.PositiveInfinity;

			for (int q = 1; q < n; q++)
			{
				double s = ((f[q] + (double)q * q) - (f[v[k]] + (double)v[k] * v[k])) / (2.0 * q - 2.0 * v[k]);
				while (s <= z[k])
				{
					k--;
					s = ((f[q] + (double)q * q) - (f[v[k]] + (double)v[k] * v[k])) / (2.0 * q - 2.0 * v[k]);
				}

				k++;
				v[k] = q;
				z[k] = s;
				z[k + 1] = double.PositiveInfinity;
			}

			k = 0;
			for (int q = 0; q < n; q++)
			{
				while (z[k + 1] < q)
					k++;
				double diff = q - v[k];
				d[q] = (float)(diff * diff + f[v[k]]);
			}
		}
	}
}
