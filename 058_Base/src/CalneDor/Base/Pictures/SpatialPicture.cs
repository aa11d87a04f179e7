/*
 * Gives a spatial picture its cache hooks, its static comparisons and its conversions to and from
 * two-dimensional arrays. Load and Unload move the picture between cache, memory and GPU by
 * relocating it. ComputeError and EqualsContent check both pictures and then hand their
 * PictureData to the matching PictureData method. The array writers fill the [plane, y, x] Data
 * array by rows y and columns x, either by launching a GPU job and returning or by running CPU
 * loops chosen by BitDepth. ToComplexArray reads plane 0 back out, and ChangeBitDepth swaps a
 * caller's reference for a converted picture.
 */
using System;
using System.Numerics;
using CalneDor.Core;
using CalneDor.Core.Jobs;
using CalneDor.Core.Gpu;
using CalneDor.Base.ColorManagement;
using CoreChecks = CalneDor.Core.Checks;

namespace CalneDor.Base.Pictures
{
	/// <summary>
	/// Represents a spatial picture.
	/// </summary>
	public partial class SpatialPicture : Picture, ICacheablePicture
	{
		/// <summary>
		/// Pixel data.
		/// </summary>
		private readonly PictureData pictureData;

		#region ICacheablePicture members

		/// <summary>
		/// Chooses Memory when DeviceId is -1 and Gpu for any other id. With createNew the result
		/// of RelocateNew is returned and this picture is not relocated; otherwise this picture is
		/// relocated in place and returned itself.
		/// </summary>
		Picture ICacheablePicture.Load(ProcessingOptions processingOptions, bool createNew)
		{
			var location = DeviceId == -1 ? PictureLocation.Memory : PictureLocation.Gpu;
			if (createNew)
				return RelocateNew(location, processingOptions);
			Relocate(location, processingOptions);
			return this;
		}

		/// <summary>
		/// Sends the picture back to the Cache location, using the same processing options as a
		/// later Load.
		/// </summary>
		void ICacheablePicture.Unload(ProcessingOptions processingOptions)
		{
			Relocate(PictureLocation.Cache, processingOptions);
		}

		#endregion

		#region Calculator members

		/// <summary>
		/// Computes difference between two pictures.
		/// </summary>
		/// <param name="pictureA">First picture.</param>
		/// <param name="pictureB">Second picture.</param>
		/// <param name="errorMetric">An error metric.</param>
		/// <param name="processingOptions">Processing options.</param>
		/// <returns>The error.</returns>
		public static double ComputeError(SpatialPicture pictureA, SpatialPicture pictureB, ErrorMetric errorMetric,
											ProcessingOptions processingOptions = null)
		{
			// Both pictures pass Checks.CheckPicture before their PictureData is read, so a
			// rejected picture fails here rather than inside PictureData.ComputeError.
			Checks.CheckPicture(pictureA);
			Checks.CheckPicture(pictureB);
			return PictureData.ComputeError(pictureA.PictureData, pictureB.PictureData, errorMetric, processingOptions);
		}

		/// <summary>
		/// Checks equality of two pictures.
		/// </summary>
		/// <param name="pictureA">First picture.</param>
		/// <param name="pictureB">Second picture.</param>
		/// <param name="tolerance">Tolerance used for the comparison.</param>
		/// <param name="processingOptions">Processing options.</param>
		/// <returns>True if contents of pictures are equal.</returns>
		public static bool EqualsContent(SpatialPicture pictureA, SpatialPicture pictureB, double tolerance = 0,
											ProcessingOptions processingOptions = null)
		{
			// Same validation as ComputeError; the tolerance and options go unchanged to
			// PictureData.EqualsContent.
			Checks.CheckPicture(pictureA);
			Checks.CheckPicture(pictureB);
			return PictureData.EqualsContent(pictureA.PictureData, pictureB.PictureData, tolerance, processingOptions);
		}
		#endregion

		#region DigitalRestoration members

		/// <summary>
		/// Updates picture from a complex array.
		/// </summary>
		/// <param name="data">Source array.</param>
		/// <param name="realOnly">If true, only the real component will be used.</param>
		/// <param name="processingOptions">Processing options.</param>
		public void FromComplexArray(Complex[,] data, bool realOnly = true, ProcessingOptions processingOptions = null)
		{
			// Preconditions: the picture must not be cached, must have exactly one plane, and data
			// must be non-null.
			CoreChecks.CheckFalse(IsCached);
			CoreChecks.CheckEqual(Planes, 1);
			CoreChecks.CheckNotNull(data);
			// Only the overlap of picture and source is written, so the sizes need not match. For
			// example, a 640x480 picture and a [300, 800] array (300 rows, 800 columns) write 640
			// columns of 300 rows, and the other picture rows keep their old values.
			int width = System.Math.Min(Width, data.GetLength(1));
			int height = System.Math.Min(Height, data.GetLength(0));

			// For a picture on the GPU, GetProcessingInfo fills info and may replace the options
			// through ref. The handler is then launched and the method returns, so the CPU arrays
			// below are never written for GPU pictures.
			if (Location == PictureLocation.Gpu)
			{
				GpuProcessingInfo info;
				GetProcessingInfo(ref processingOptions, out info);
				GpuProvider.Launch(processingOptions, info, EmptyHandlerOne);
				return;
			}

			// realOnly takes the real part of each complex value; otherwise the magnitude is used.
			if (realOnly)
			{
				switch (BitDepth)
				{
					case BitDepth.Bpp8:
						var array8 = (byte[,,])Data;
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								// Integer depths clamp to the type range before rounding, so -3.2
								// gives 0 and 300.7 gives 255. Math.Round defaults to rounding
								// half to even, so 12.5 gives 12 and 13.5 gives 14.
								var value = data[y, x].Real;
								if (value < 0)
									array8[0, y, x] = 0;
								else if (value > 255)
									array8[0, y, x] = 255;
								else
									array8[0, y, x] = (byte)System.Math.Round(value);
							}
						}
						break;

					case BitDepth.Bpp16:
						var array16 = (ushort[,,])Data;
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								var value = data[y, x].Real;
								if (value < 0)
									array16[0, y, x] = 0;
								else if (value > 65535)
									array16[0, y, x] = 65535;
								else
									array16[0, y, x] = (ushort)System.Math.Round(value);
							}
						}
						break;

					// Float depths copy the value with no clamping or rounding, so negative and
					// very large values are kept.
					case BitDepth.Bpp32:
						var array32 = (float[,,])Data;
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								// Narrowing to float can lose precision; for example 16777217.0 is
								// stored as 16777216.
								array32[0, y, x] = (float)data[y, x].Real;
							}
						}
						break;

					case BitDepth.Bpp64:
						var array64 = (double[,,])Data;
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								array64[0, y, x] = data[y, x].Real;
							}
						}
						break;
				}
			}
			else
			{
				switch (BitDepth)
				{
					case BitDepth.Bpp8:
						var array8 = (byte[,,])Data;
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								// Magnitude is sqrt(re² + im²), so 3+4i writes 5; a result above
								// 255 is clamped as in the real branch.
								var value = data[y, x].Magnitude;
								if (value < 0)
									array8[0, y, x] = 0;
								else if (value > 255)
									array8[0, y, x] = 255;
								else
									array8[0, y, x] = (byte)System.Math.Round(value);
							}
						}
						break;

					// Same clamp-and-round as the 8-bit case, with 65535 as the upper limit.
					case BitDepth.Bpp16:
						var array16 = (ushort[,,])Data;
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								var value = data[y, x].Magnitude;
								if (value < 0)
									array16[0, y, x] = 0;
								else if (value > 65535)
									array16[0, y, x] = 65535;
								else
									array16[0, y, x] = (ushort)System.Math.Round(value);
							}
						}
						break;

					case BitDepth.Bpp32:
						var array32 = (float[,,])Data;
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								array32[0, y, x] = (float)data[y, x].Magnitude;
							}
						}
						break;

					case BitDepth.Bpp64:
						var array64 = (double[,,])Data;
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								array64[0, y, x] = data[y, x].Magnitude;
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Updates picture from a double array.
		/// </summary>
		/// <param name="array">Source array.</param>
		/// <param name="normalize">If true, the input values will be normalized per picture bit width.</param>
		/// <param name="processingOptions">Processing options.</param>
		public void FromDoubleArray(double[,] array, bool normalize, ProcessingOptions processingOptions = null)
		{
			// Unlike FromComplexArray, this method rejects a source smaller than Width x Height
			// instead of clamping. Extra rows or columns in a larger array are ignored.
			CoreChecks.CheckFalse(IsCached);
			CoreChecks.CheckNotNull(array);
			int width = Width;
			int height = Height;
			CoreChecks.CheckTrue(array.GetLength(0) >= height);
			CoreChecks.CheckTrue(array.GetLength(1) >= width);

			// GPU pictures are handed to the launched handler and skip the CPU code entirely.
			if (Location == PictureLocation.Gpu)
			{
				GpuProcessingInfo info;
				GetProcessingInfo(ref processingOptions, out info);
				GpuProvider.Launch(processingOptions, info, EmptyHandlerTwo);
				return;
			}

			// Normalization first finds the minimum and maximum over the Width x Height region
			// only, then maps that range linearly onto the depth's full scale.
			if (normalize)
			{
				// Find range.
				double min = Double.MaxValue, max = Double.MinValue;
				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						double v = array[y, x];
						if (v < min)
							min = v;
						if (v > max)
							max = v;
					}
				}

				// A uniform source has no range; widen it so every pixel maps to the lowest level.
				if (max == min)
					max = min + System.Math.Max(1, System.Math.Abs(min));

				// Normalize.
				var offset = -min;
				switch (BitDepth)
				{
					case BitDepth.Bpp8:
						var scale8 = 255/(max - min);
						var array8 = (byte[,,])Data;
						// The single source plane is written identically into every plane of the
						// picture.
						for (int p = 0; p < Planes; p++)
						{
							for (int y = 0; y < height; y++)
							{
								for (int x = 0; x < width; x++)
								{
									array8[p, y, x] = (byte)System.Math.Round((array[y, x] + offset)*scale8);
								}
							}
						}
						break;

					case BitDepth.Bpp16:
						var scale16 = 65535/(max - min);
						var array16 = (ushort[,,])Data;
						for (int p = 0; p < Planes; p++)
						{
							for (int y = 0; y < height; y++)
							{
								for (int x = 0; x < width; x++)
								{
									array16[p, y, x] = (ushort)System.Math.Round((array[y, x] + offset)*scale16);
								}
							}
						}
						break;

					// Float depths normalize into [0, 1] instead of an integer range.
					case BitDepth.Bpp32:
						var scale32 = 1/(max - min);
						var array32 = (float[,,])Data;
						for (int p = 0; p < Planes; p++)
						{
							for (int y = 0; y < height; y++)
							{
								for (int x = 0; x < width; x++)
								{
									array32[p, y, x] = (float)((array[y, x] + offset)*scale32);
								}
							}
						}
						break;

					case BitDepth.Bpp64:
						// scale32 is reused here without var because a variable declared in one
						// switch section is in scope for the whole switch block; it is assigned
						// again before use.
						scale32 = 1/(max - min);
						var array64 = (double[,,])Data;
						for (int p = 0; p < Planes; p++)
						{
							for (int y = 0; y < height; y++)
							{
								for (int x = 0; x < width; x++)
								{
									array64[p, y, x] = (array[y, x] + offset)*scale32;
								}
							}
						}
						break;
				}
				return;
			}

			// Without normalization, integer and 32-bit float depths take their value from the
			// Color.GetValue8/16/32 helpers, while Bpp64 copies the double unchanged.
			switch (BitDepth)
			{
				case BitDepth.Bpp8:
					var array8 = (byte[,,])Data;
					for (int p = 0; p < Planes; p++)
					{
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								array8[p, y, x] = Color.GetValue8(array[y, x]);
							}
						}
					}
					break;

				case BitDepth.Bpp16:
					var array16 = (ushort[,,])Data;
					for (int p = 0; p < Planes; p++)
					{
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								array16[p, y, x] = Color.GetValue16(array[y, x]);
							}
						}
					}
					break;

				case BitDepth.Bpp32:
					var array32 = (float[,,])Data;
					for (int p = 0; p < Planes; p++)
					{
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								array32[p, y, x] = Color.GetValue32(array[y, x]);
							}
						}
					}
					break;

				case BitDepth.Bpp64:
					var array64 = (double[,,])Data;
					for (int p = 0; p < Planes; p++)
					{
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								array64[p, y, x] = array[y, x];
							}
						}
					}
					break;
			}
		}

		/// <summary>
		/// Updates picture from an integer array.
		/// </summary>
		/// <param name="array">Source array.</param>
		/// <param name="normalize">If true, the input values will be normalized per picture bit width.</param>
		/// <param name="processingOptions">Processing options.</param>
		public void FromIntegerArray(int[,] array, bool normalize, ProcessingOptions processingOptions = null)
		{
			// Same preconditions as FromDoubleArray: not cached, non-null, and at least Height
			// rows by Width columns.
			CoreChecks.CheckFalse(IsCached);
			CoreChecks.CheckNotNull(array);
			int width = Width;
			int height = Height;
			CoreChecks.CheckTrue(array.GetLength(0) >= height);
			CoreChecks.CheckTrue(array.GetLength(1) >= width);

			// GPU pictures launch their handler and return before any CPU work.
			if (Location == PictureLocation.Gpu)
			{
				GpuProcessingInfo info;
				GetProcessingInfo(ref processingOptions, out info);
				GpuProvider.Launch(processingOptions, info, EmptyHandlerThree);
				return;
			}

			if (normalize)
			{
				// Find range.
				int min = Int32.MaxValue, max = Int32.MinValue;
				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						int v = array[y, x];
						if (v < min)
							min = v;
						if (v > max)
							max = v;
					}
				}

				// A uniform source has no range; widen it so every pixel maps to the lowest level.
				if (max == min)
					max = min + 1;

				// Normalize.
				var offset = -min;
				switch (BitDepth)
				{
					case BitDepth.Bpp8:
						// The cast to double avoids integer division. 255/(max - min) in int
						// arithmetic would be 0 for any range above 255, for example 255/1000.
						var scale8 = 255/(double)(max - min);
						var array8 = (byte[,,])Data;
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								// Each pixel's value is computed once and then copied to every
								// plane, so the plane loop is innermost here.
								var v = (byte)System.Math.Round((array[y, x] + offset)*scale8);
								for (int p = 0; p < Planes; p++)
									array8[p, y, x] = v;
							}
						}
						break;

					case BitDepth.Bpp16:
						var scale16 = 65535/(double)(max - min);
						var array16 = (ushort[,,])Data;
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								var v = (ushort)System.Math.Round((array[y, x] + offset)*scale16);
								for (int p = 0; p < Planes; p++)
									array16[p, y, x] = v;
							}
						}
						break;

					case BitDepth.Bpp32:
						var scale32 = 1/(double)(max - min);
						var array32 = (float[,,])Data;
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								var v = (float)((array[y, x] + offset)*scale32);
								for (int p = 0; p < Planes; p++)
									array32[p, y, x] = v;
							}
						}
						break;

					case BitDepth.Bpp64:
						// Reuses the switch-scoped scale32 declared in the Bpp32 section, as in
						// FromDoubleArray.
						scale32 = 1/(double)(max - min);
						var array64 = (double[,,])Data;
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								double v = (array[y, x] + offset)*scale32;
								for (int p = 0; p < Planes; p++)
									array64[p, y, x] = v;
							}
						}
						break;
				}
				return;
			}

			// Without normalization, integer depths convert by a plain cast. In an unchecked
			// context only the low bits survive, so 300 becomes 44 in a byte and -1 becomes 255.
			switch (BitDepth)
			{
				case BitDepth.Bpp8:
					var array8 = (byte[,,])Data;
					for (int y = 0; y < height; y++)
					{
						for (int x = 0; x < width; x++)
						{
							byte v = (byte)array[y, x];
							for (int p = 0; p < Planes; p++)
								array8[p, y, x] = v;
						}
					}
					break;

				case BitDepth.Bpp16:
					var array16 = (ushort[,,])Data;
					for (int y = 0; y < height; y++)
					{
						for (int x = 0; x < width; x++)
						{
							ushort v = (ushort)array[y, x];
							for (int p = 0; p < Planes; p++)
								array16[p, y, x] = v;
						}
					}
					break;

				// Float depths map the source to 1 only where it equals 1; every other value, for
				// example 2 or -1, writes 0.
				case BitDepth.Bpp32:
					var array32 = (float[,,])Data;
					for (int y = 0; y < height; y++)
					{
						for (int x = 0; x < width; x++)
						{
							float v = array[y, x] == 1 ? 1 : 0;
							for (int p = 0; p < Planes; p++)
								array32[p, y, x] = v;
						}
					}
					break;

				case BitDepth.Bpp64:
					var array64 = (double[,,])Data;
					for (int y = 0; y < height; y++)
					{
						for (int x = 0; x < width; x++)
						{
							double v = array[y, x] == 1 ? 1 : 0;
							for (int p = 0; p < Planes; p++)
								array64[p, y, x] = v;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Updates picture from float array.
		/// </summary>
		/// <param name="array">Source array.</param>
		/// <param name="normalize">If true, the input values will be normalized per picture bit width.</param>
		/// <param name="processingOptions">Processing options.</param>
		public void FromSingleArray(float[,] array, bool normalize, ProcessingOptions processingOptions = null)
		{
			// The closure object carries the options and this picture. GetProcessingInfo fills its
			// Options and GpuInfo fields through ref and out, so the launched CopyOrReplaceInput
			// handler sees the same settings.
			var gpuCopy = new GpuInputCopyClosure { Options = processingOptions, Target = this };
			int width = Width;
			int height = Height;
			// Same preconditions as the other array writers. Width and Height are read before
			// these checks but are not used until afterwards.
			CoreChecks.CheckFalse(IsCached);
			CoreChecks.CheckNotNull(array);
			CoreChecks.CheckTrue(array.GetLength(0) >= height);
			CoreChecks.CheckTrue(array.GetLength(1) >= width);

			GetProcessingInfo(ref gpuCopy.Options, out gpuCopy.GpuInfo);
			// Here the GPU decision comes from GpuInfo.UseGpu rather than from the picture's
			// Location.
			if (gpuCopy.GpuInfo.UseGpu)
			{
				GpuProvider.Launch(gpuCopy.Options, gpuCopy.GpuInfo, gpuCopy.CopyOrReplaceInput);
				return;
			}

			// The float range is gathered in double variables. Normalization then follows the same
			// offset-and-scale mapping as FromDoubleArray.
			if (normalize)
			{
				// Find range.
				double min = Double.MaxValue, max = Double.MinValue;
				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						float v = array[y, x];
						if (v < min)
							min = v;
						if (v > max)
							max = v;
					}
				}

				// Normalize.
				var offset = -min;
				switch (BitDepth)
				{
					case BitDepth.Bpp8:
						var scale8 = 255/(max - min);
						var array8 = (byte[,,])Data;
						for (int p = 0; p < Planes; p++)
						{
							for (int y = 0; y < height; y++)
							{
								for (int x = 0; x < width; x++)
								{
									array8[p, y, x] = (byte)System.Math.Round((array[y, x] + offset)*scale8);
								}
							}
						}
						break;

					case BitDepth.Bpp16:
						var scale16 = 65535/(max - min);
						var array16 = (ushort[,,])Data;
						for (int p = 0; p < Planes; p++)
						{
							for (int y = 0; y < height; y++)
							{
								for (int x = 0; x < width; x++)
								{
									array16[p, y, x] = (ushort)System.Math.Round((array[y, x] + offset)*scale16);
								}
							}
						}
						break;

					case BitDepth.Bpp32:
						var scale32 = 1/(max - min);
						var array32 = (float[,,])Data;
						for (int p = 0; p < Planes; p++)
						{
							for (int y = 0; y < height; y++)
							{
								for (int x = 0; x < width; x++)
								{
									array32[p, y, x] = (float)((array[y, x] + offset)*scale32);
								}
							}
						}
						break;

					case BitDepth.Bpp64:
						// Reuses the switch-scoped scale32 declared in the Bpp32 section.
						scale32 = 1/(max - min);
						var array64 = (double[,,])Data;
						for (int p = 0; p < Planes; p++)
						{
							for (int y = 0; y < height; y++)
							{
								for (int x = 0; x < width; x++)
								{
									array64[p, y, x] = (array[y, x] + offset)*scale32;
								}
							}
						}
						break;
				}
				return;
			}

			// Without normalization, Bpp8, Bpp16 and Bpp64 go through Color.GetValue8/16/64, while
			// Bpp32 copies the float directly.
			switch (BitDepth)
			{
				case BitDepth.Bpp8:
					var array8 = (byte[,,])Data;
					for (int p = 0; p < Planes; p++)
					{
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								array8[p, y, x] = Color.GetValue8(array[y, x]);
							}
						}
					}
					break;

				case BitDepth.Bpp16:
					var array16 = (ushort[,,])Data;
					for (int p = 0; p < Planes; p++)
					{
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								array16[p, y, x] = Color.GetValue16(array[y, x]);
							}
						}
					}
					break;

				case BitDepth.Bpp32:
					var array32 = (float[,,])Data;
					for (int p = 0; p < Planes; p++)
					{
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								array32[p, y, x] = array[y, x];
							}
						}
					}
					break;

				case BitDepth.Bpp64:
					var array64 = (double[,,])Data;
					for (int p = 0; p < Planes; p++)
					{
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								array64[p, y, x] = Color.GetValue64(array[y, x]);
							}
						}
					}
					break;
			}
		}

		/// <summary>
		/// Creates a complex array from this picture.
		/// </summary>
		/// <param name="data">Destination array.</param>
		/// <param name="processingOptions">Processing options.</param>
		public void ToComplexArray(Complex[,] data, ProcessingOptions processingOptions = null)
		{
			// Same closure pattern as FromSingleArray, but the GPU handler is CopyOrReplaceOutput.
			var gpuCopy = new ComplexArrayState { Options = processingOptions, Target = this };
			CoreChecks.CheckFalse(IsCached);
			// Reading requires a non-cached, single-plane picture and a non-null destination.
			CoreChecks.CheckEqual(Planes, 1);
			CoreChecks.CheckNotNull(data);
			// Only the overlap of picture and destination is filled; destination cells outside it
			// keep their previous contents.
			int width = System.Math.Min(Width, data.GetLength(1));
			int height = System.Math.Min(Height, data.GetLength(0));

			GetProcessingInfo(ref gpuCopy.Options, out gpuCopy.GpuInfo);
			if (gpuCopy.GpuInfo.UseGpu)
			{
				GpuProvider.Launch(gpuCopy.Options, gpuCopy.GpuInfo, gpuCopy.CopyOrReplaceOutput);
				return;
			}

			// Plane 0 is copied into the real part with the imaginary part set to 0. A byte 200
			// becomes 200+0i, with no scaling to [0, 1].
			switch (BitDepth)
			{
				case BitDepth.Bpp8:
					var array8 = (byte[,,])Data;
					for (int y = 0; y < height; y++)
					{
						for (int x = 0; x < width; x++)
							data[y, x] = new Complex(array8[0, y, x], 0);
					}
					break;

				case BitDepth.Bpp16:
					var array16 = (ushort[,,])Data;
					for (int y = 0; y < height; y++)
					{
						for (int x = 0; x < width; x++)
							data[y, x] = new Complex(array16[0, y, x], 0);
					}
					break;

				case BitDepth.Bpp32:
					var array32 = (float[,,])Data;
					for (int y = 0; y < height; y++)
					{
						for (int x = 0; x < width; x++)
							data[y, x] = new Complex(array32[0, y, x], 0);
					}
					break;

				case BitDepth.Bpp64:
					var array64 = (double[,,])Data;
					for (int y = 0; y < height; y++)
					{
						for (int x = 0; x < width; x++)
							data[y, x] = new Complex(array64[0, y, x], 0);
					}
					break;
			}
		}
		#endregion

		#region SpatialConverter members

		/// <summary>
		/// Performs conversion from the specified format of color information to another (added for the sake of convenience).
		/// </summary>
		/// <param name="picture">Source picture.</param>
		/// <param name="targetBitDepth">Target bit depth.</param>
		/// <param name="processingOptions">Processing options.</param>
		public static void ChangeBitDepth(ref SpatialPicture picture, BitDepth targetBitDepth,
											ProcessingOptions processingOptions = null)
		{
			// Rejects Bppx48Planar as a target before any conversion is attempted.
			Checks.CheckPicture(picture);
			CoreChecks.CheckNotEqual(targetBitDepth, BitDepth.Bppx48Planar);
			// The true argument is passed straight to ToBitDepth.
			var outputPicture = picture.ToBitDepth(targetBitDepth, true, processingOptions);
			// When ToBitDepth hands back the same instance, nothing is disposed and the caller's
			// reference stays as it was.
			if (ReferenceEquals(picture, outputPicture))
				return;
			// The old picture is disposed before the reference is overwritten, because after the
			// assignment the caller no longer holds it; afterwards the caller's variable points to
			// the converted picture.
			picture.Dispose(processingOptions);
			picture = outputPicture;
		}
		#endregion
	}
}
