/*
 * Clamps or normalizes the pixel arrays of a PictureData, which are indexed [plane, row, column]
 * and stored as short for 8-bit, int for 16-bit, float for 32-bit and double for 64-bit data.
 * Clamp limits signed 8/16-bit values to ±255 and ±65535 and float values to 0..1 or -1..1. It can
 * hand the work to a GPU context or clamp the target in place on the CPU after copying into it.
 * The parameterless Normalize measures the current minimum and maximum and rescales them to
 * unit-range doubles. The typed Normalize overloads do the same rescaling for caller-supplied
 * bounds, and all of them funnel into the double overload. That overload converts the bounds back
 * to the native range and hands a LinearTransform to ScaleOffset with clamping on.
 */
using System;
using System.Globalization;
using CalneDor.Base.ColorManagement;
using CalneDor.Core;
using JetBrains.Annotations;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using MathNet.Numerics;
using Cudafy;
using Cudafy.Atomics;
using Cudafy.Host;
using Cudafy.Translator;
using Cudafy.Types;

namespace CalneDor.Base.Pictures
{
	/// <summary>
	/// Picture data holder
	/// </summary>
	public sealed partial class PictureData
	{
		/// <summary>
		/// GPU kernel for signed 8-bit data. Each thread handles one pixel across every plane and
		/// writes the source value clamped to -255..255 into the target: 300 becomes 255, -300
		/// becomes -255, and 17 is copied unchanged.
		/// </summary>
		[Cudafy]
		public static void KernelPictureDataClamp8S(GThread thread, short[,,] dataSource, short[,,] dataTarget)
		{
			// x maps to the column and y to the row, matching the [plane, row, column] array
			// layout.
			var j = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			var i = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

			int planes = dataSource.GetLength(0);

			// The launch grid can be larger than the picture, so threads past the last column or
			// row exit before touching the arrays.
			if (j >= dataSource.GetLength(2) || i >= dataSource.GetLength(1))
				return;

			for (int plane = 0; plane < planes; plane++)
			{
				short value = dataSource[plane, i, j];

				// byte.MinValue - 255 evaluates to -255.
				if (value < byte.MinValue - 255)
					dataTarget[plane, i, j] = byte.MinValue - 255;
				else if (value > 255)
					dataTarget[plane, i, j] = 255;
				else
					dataTarget[plane, i, j] = dataSource[plane, i, j];
			}
		}

		/// <summary>
		/// Same per-pixel scheme for signed 16-bit data held in int arrays, clamped to
		/// -65535..65535, so 70000 becomes 65535.
		/// </summary>
		[Cudafy]
		public static void KernelPictureDataClamp16S(GThread thread, int[,,] dataSource, int[,,] dataTarget)
		{
			var j = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			var i = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

			int planes = dataSource.GetLength(0);

			if (j >= dataSource.GetLength(2) || i >= dataSource.GetLength(1))
				return;

			for (int plane = 0; plane < planes; plane++)
			{
				int value = dataSource[plane, i, j];

				if (value < ushort.MinValue - 65535)
					dataTarget[plane, i, j] = ushort.MinValue - 65535;
				else if (value > 65535)
					dataTarget[plane, i, j] = 65535;
				else
					dataTarget[plane, i, j] = dataSource[plane, i, j];
			}
		}


		/// <summary>
		/// Unsigned float kernel clamping to 0..1. A NaN fails both comparisons and is copied
		/// through unchanged.
		/// </summary>
		[Cudafy]
		public static void KernelPictureDataClamp32(GThread thread, float[,,] dataSource, float[,,] dataTarget)
		{
			var j = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			var i = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

			int planes = dataSource.GetLength(0);

			if (j >= dataSource.GetLength(2) || i >= dataSource.GetLength(1))
				return;

			for (int plane = 0; plane < planes; plane++)
			{
				float value = dataSource[plane, i, j];

				if (value < 0f)
					dataTarget[plane, i, j] = 0f;
				else if (value > 1f)
					dataTarget[plane, i, j] = 1f;
				else
					dataTarget[plane, i, j] = dataSource[plane, i, j];
			}
		}


		/// <summary>
		/// Signed float kernel clamping to -1..1, so -1.5 becomes -1 and 0.3 is kept.
		/// </summary>
		[Cudafy]
		public static void KernelPictureDataClamp32S(GThread thread, float[,,] dataSource, float[,,] dataTarget)
		{
			var j = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			var i = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

			int planes = dataSource.GetLength(0);

			if (j >= dataSource.GetLength(2) || i >= dataSource.GetLength(1))
				return;

			for (int plane = 0; plane < planes; plane++)
			{
				float value = dataSource[plane, i, j];

				if (value < -1f)
					dataTarget[plane, i, j] = -1f;
				else if (value > 1f)
					dataTarget[plane, i, j] = 1f;
				else
					dataTarget[plane, i, j] = dataSource[plane, i, j];
			}
		}


		/// <summary>
		/// Clame pixel values
		/// </summary>
		public void Clamp([NotNull] PictureData pictureDataTarget, ProcessingOptions processingOptions = null)
		{
			// The source must not be cached, and the target must match it in bit depth, color
			// space, size, location and planes. Every public method here starts with these checks.
			Checks.CheckFalse(IsCached);
			Checks.CheckTrue(IsCompatibleWith(pictureDataTarget, PictureComparisons.BitDepth | PictureComparisons.ColorSpace | PictureComparisons.Height | PictureComparisons.Location | PictureComparisons.Planes | PictureComparisons.Width));

			// Unsigned 8 and 16-bit data is never clamped, only copied when the target differs.
			// Unsigned 32 and 64-bit data still falls through and is clamped to 0..1.
			if (BitDepth == BitDepth.Bpp8 || BitDepth == BitDepth.Bpp16)
			{
				if (!IsSigned)
				{
					// Already OK
					if (!ReferenceEquals(this, pictureDataTarget))
						CopyTo(pictureDataTarget, processingOptions);
					return;
				}
			}

			int planes = ActualPlanes;
			int height = Height;
			int width = Width;

			GpuProcessingInfo processingInfo;
			// The GPU decision is asked of the target, and processingOptions is passed by ref, so
			// it may be replaced before later use.
			pictureDataTarget.GetGpuProcessingInfo(ref processingOptions, out processingInfo);

			if (processingInfo.UseGpu)
			{
				// The GPU path returns before the CopyTo below, so on this path Source and Target
				// are both handed to the context instead of being copied here.
				var clampContext = new ClampContext
				{
					Source = this,
					Target = pictureDataTarget,
					Options = processingOptions,
					GpuInfo = processingInfo,
					Channel = height,
					Slice = width
				};
				GpuProvider.Launch(processingOptions, processingInfo, clampContext.ClampValues);
				return;
			}


			// The CPU loops write only out-of-range values, so the copy must come first. Otherwise
			// a separate target would keep its old values wherever the source was already in
			// range.
			if (!ReferenceEquals(this, pictureDataTarget))
				CopyTo(pictureDataTarget, processingOptions);

			// There is no default branch, so any other bit depth leaves the target as just copied.
			switch (BitDepth)
			{
				case BitDepth.Bpp8:

					short[,,] data8 = (short[,,])pictureDataTarget.Data;
					for (int plane = 0; plane < planes; plane++)
					{
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								short value = data8[plane, y, x];
								// Example: a signed 8-bit value of -400 becomes -255, while 200 is
								// left untouched.
								if (value < byte.MinValue - 255)
									data8[plane, y, x] = byte.MinValue - 255;
								else if (value > 255)
									data8[plane, y, x] = 255;
							}
						}
					}
					break;

				case BitDepth.Bpp16:

					int[,,] data16 = (int[,,])pictureDataTarget.Data;
					for (int plane = 0; plane < planes; plane++)
					{
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								int value = data16[plane, y, x];
								if (value < ushort.MinValue - 65535)
									data16[plane, y, x] = ushort.MinValue - 65535;
								else if (value > 65535)
									data16[plane, y, x] = 65535;
							}
						}
					}
					break;

				case BitDepth.Bpp32:

					float[,,] data32 = (float[,,])pictureDataTarget.Data;
					float minValue32;
					float maxValue32;
					// Signed float data is bounded to -1..1, unsigned to 0..1.
					if (IsSigned)
					{
						minValue32 = -1f;
						maxValue32 = +1f;
					}
					else
					{
						minValue32 = 0f;
						maxValue32 = 1f;
					}
					for (int plane = 0; plane < planes; plane++)
					{
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								float value = data32[plane, y, x];
								// As in the kernels, NaN fails both tests and remains in the
								// target.
								if (value < minValue32)
									data32[plane, y, x] = minValue32;
								else if (value > maxValue32)
									data32[plane, y, x] = maxValue32;
							}
						}
					}
					break;

				case BitDepth.Bpp64:

					double[,,] data64 = (double[,,])pictureDataTarget.Data;
					double minValue64;
					double maxValue64;
					if (IsSigned)
					{
						minValue64 = -1;
						maxValue64 = +1;
					}
					else
					{
						minValue64 = 0;
						maxValue64 = 1;
					}
					for (int plane = 0; plane < planes; plane++)
					{
						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								double value = data64[plane, y, x];
								if (value < minValue64)
									data64[plane, y, x] = minValue64;
								else if (value > maxValue64)
									data64[plane, y, x] = maxValue64;
							}
						}
					}
					break;
			}
		}


		/// <summary>
		/// Just normalize data min and max values
		/// </summary>
		public void Normalize([NotNull] PictureData pictureDataTarget, ProcessingOptions processingOptions = null)
		{
			// Normalizes using the data's own measured extremes, so the result spans the full
			// range of the bit depth.
			Checks.CheckFalse(IsCached);
			Checks.CheckTrue(IsCompatibleWith(pictureDataTarget, PictureComparisons.BitDepth | PictureComparisons.ColorSpace | PictureComparisons.Height | PictureComparisons.Location | PictureComparisons.Planes | PictureComparisons.Width));

			GpuProcessingInfo processingInfo;
			pictureDataTarget.GetGpuProcessingInfo(ref processingOptions, out processingInfo);

			// On the GPU path the measuring and rescaling are left entirely to NormalizeToTarget.
			if (processingInfo.UseGpu)
			{
				var normalizeContext = new NormalizeContext
				{
					Source = this,
					Target = pictureDataTarget,
					Options = processingOptions,
					GpuInfo = processingInfo
				};
				GpuProvider.Launch(processingOptions, processingInfo, normalizeContext.NormalizeToTarget);
				return;
			}

			// min and max are kept in unit scale so every bit depth can share the double overload.
			double min, max;

			switch (BitDepth)
			{
				case BitDepth.Bpp8:
					if (IsSigned)
					{
						short minInt8;
						short maxInt8;
						GetMinMaxValues(out minInt8, out maxInt8);
						// Example: a signed 8-bit minimum of -128 gives -128/255 ≈ -0.502.
						min = minInt8 / (double)byte.MaxValue;
						max = maxInt8 / (double)byte.MaxValue;
					}
					else
					{
						byte minUInt8;
						byte maxUInt8;
						GetMinMaxValues(out minUInt8, out maxUInt8);
						min = minUInt8 / (double)byte.MaxValue;
						max = maxUInt8 / (double)byte.MaxValue;
					}
					break;
				case BitDepth.Bpp16:
					if (IsSigned)
					{
						int minInt16;
						int maxInt16;
						GetMinMaxValues(out minInt16, out maxInt16);
						// Integer extremes are divided by 65535, so 32768 gives ≈ 0.5.
						min = minInt16 / (double)ushort.MaxValue;
						max = maxInt16 / (double)ushort.MaxValue;
					}
					else
					{
						ushort minUInt16;
						ushort maxUInt16;
						GetMinMaxValues(out minUInt16, out maxUInt16);
						min = minUInt16 / (double)ushort.MaxValue;
						max = maxUInt16 / (double)ushort.MaxValue;
					}
					break;
				case BitDepth.Bpp32:
					float minSingle;
					float maxSingle;
					GetMinMaxValues(out minSingle, out maxSingle);
					min = minSingle;
					max = maxSingle;
					break;
				case BitDepth.Bpp64:
					// 64-bit extremes are already doubles and need no conversion.
					GetMinMaxValues(out min, out max);
					break;
				default:
					throw new ApplicationException(string.Format(CultureInfo.CurrentCulture, Resources.Error_PictureDataInvalidBitDepthEnum1, BitDepth));
			}

			Normalize(pictureDataTarget, min, max, null);
		}


		/// <summary>
		/// Normalize with specified bounds
		/// </summary>
		public void Normalize([NotNull] PictureData pictureDataTarget, byte minValue, byte maxValue, ProcessingOptions processingOptions = null)
		{
			Checks.CheckFalse(IsCached);
			Checks.CheckTrue(IsCompatibleWith(pictureDataTarget, PictureComparisons.BitDepth | PictureComparisons.ColorSpace | PictureComparisons.Height | PictureComparisons.Location | PictureComparisons.Planes | PictureComparisons.Width));
			// Any byte is accepted, so only ordering is checked before conversion through
			// GetValue64.
			Checks.CheckTrue(minValue <= maxValue);

			Normalize(pictureDataTarget, minValue.GetValue64(), maxValue.GetValue64(), processingOptions);
		}


		/// <summary>
		/// Normalize with specified bounds
		/// </summary>
		public void Normalize([NotNull] PictureData pictureDataTarget, short minValue, short maxValue, ProcessingOptions processingOptions = null)
		{
			Checks.CheckFalse(IsCached);
			Checks.CheckTrue(IsCompatibleWith(pictureDataTarget, PictureComparisons.BitDepth | PictureComparisons.ColorSpace | PictureComparisons.Height | PictureComparisons.Location | PictureComparisons.Planes | PictureComparisons.Width));
			// Signed 8-bit bounds must lie within ±255 and are divided by 255, so 51 becomes 0.2.
			Checks.CheckBounds(minValue, -byte.MaxValue, byte.MaxValue);
			Checks.CheckBounds(maxValue, -byte.MaxValue, byte.MaxValue);
			Checks.CheckTrue(minValue <= maxValue);

			Normalize(pictureDataTarget, minValue / (double)byte.MaxValue, maxValue / (double)byte.MaxValue, processingOptions);
		}



		/// <summary>
		/// Normalize with specified bounds
		/// </summary>
		public void Normalize([NotNull] PictureData pictureDataTarget, ushort minValue, ushort maxValue, ProcessingOptions processingOptions = null)
		{
			Checks.CheckFalse(IsCached);
			Checks.CheckTrue(IsCompatibleWith(pictureDataTarget, PictureComparisons.BitDepth | PictureComparisons.ColorSpace | PictureComparisons.Height | PictureComparisons.Location | PictureComparisons.Planes | PictureComparisons.Width));
			Checks.CheckTrue(minValue <= maxValue);

			Normalize(pictureDataTarget, minValue.GetValue64(), maxValue.GetValue64(), processingOptions);
		}



		/// <summary>
		/// Normalize with specified bounds
		/// </summary>
		public void Normalize([NotNull] PictureData pictureDataTarget, int minValue, int maxValue, ProcessingOptions processingOptions = null)
		{
			Checks.CheckFalse(IsCached);
			Checks.CheckTrue(IsCompatibleWith(pictureDataTarget, PictureComparisons.BitDepth | PictureComparisons.ColorSpace | PictureComparisons.Height | PictureComparisons.Location | PictureComparisons.Planes | PictureComparisons.Width));
			// Signed 16-bit bounds must lie within ±65535 and are divided by 65535, so 13107
			// becomes 0.2.
			Checks.CheckBounds(minValue, -ushort.MaxValue, ushort.MaxValue);
			Checks.CheckBounds(maxValue, -ushort.MaxValue, ushort.MaxValue);
			Checks.CheckTrue(minValue <= maxValue);

			Normalize(pictureDataTarget, minValue / (double)ushort.MaxValue, maxValue / (double)ushort.MaxValue, processingOptions);
		}



		/// <summary>
		/// Normalize with specified bounds
		/// </summary>
		public void Normalize([NotNull] PictureData pictureDataTarget, float minValue, float maxValue, ProcessingOptions processingOptions = null)
		{
			Checks.CheckFalse(IsCached);
			Checks.CheckTrue(IsCompatibleWith(pictureDataTarget, PictureComparisons.BitDepth | PictureComparisons.ColorSpace | PictureComparisons.Height | PictureComparisons.Location | PictureComparisons.Planes | PictureComparisons.Width));
			// Float bounds are validated with CheckSingle and widened through GetValue64.
			Checks.CheckSingle(minValue);
			Checks.CheckSingle(maxValue);
			Checks.CheckTrue(minValue <= maxValue);

			Normalize(pictureDataTarget, minValue.GetValue64(), maxValue.GetValue64(), processingOptions);
		}


		/// <summary>
		/// Normalize with specified bounds
		/// </summary>
		public void Normalize([NotNull] PictureData pictureDataTarget, double minValue, double maxValue, ProcessingOptions processingOptions = null)
		{
			Checks.CheckFalse(IsCached);
			Checks.CheckTrue(IsCompatibleWith(pictureDataTarget, PictureComparisons.BitDepth | PictureComparisons.ColorSpace | PictureComparisons.Height | PictureComparisons.Location | PictureComparisons.Planes | PictureComparisons.Width));
			// Core overload: the unit-scale bounds are turned back into native values and a
			// LinearTransform is built from them and the full range of the format.
			Checks.CheckDouble(minValue);
			Checks.CheckDouble(maxValue);
			Checks.CheckTrue(minValue <= maxValue);

			// The early returns below happen only in place. When the target is another picture,
			// the transform still runs so the target receives data.
			bool noClamp = ReferenceEquals(this, pictureDataTarget);

			LinearTransform transform;

			switch (BitDepth)
			{
				case BitDepth.Bpp8:
					if (IsSigned)
					{
						// Math.Round rounds halves to even, so -0.5 × 255 = -127.5 gives -128 and
						// 0.5 gives 127.5 → 128.
						short minInt8 = (short)System.Math.Round(minValue * byte.MaxValue);
						short maxInt8 = (short)System.Math.Round(maxValue * byte.MaxValue);
						// Equal bounds or bounds already at -255 and 255 need no work when
						// normalizing in place.
						if (minInt8 == maxInt8 || minInt8 == byte.MinValue - 255 && maxInt8 == 255)
						{
							if (noClamp)
								return;
						}
						transform = new LinearTransform(minInt8, maxInt8, byte.MinValue - 255, 255);
					}
					else
					{
						// Unsigned bounds are converted with GetValue8 rather than the explicit
						// multiply used for signed data.
						byte minUInt8 = minValue.GetValue8();
						byte maxUInt8 = maxValue.GetValue8();
						if (minUInt8 == maxUInt8 || minUInt8 == 0 && maxUInt8 == 255)
						{
							if (noClamp)
								return;
						}
						transform = new LinearTransform(minUInt8, maxUInt8, byte.MinValue, 255);
					}
					break;
				case BitDepth.Bpp16:
					if (IsSigned)
					{
						// Example: 0.25 × 65535 = 16383.75 rounds to 16384.
						int minInt16 = (int)System.Math.Round(minValue * ushort.MaxValue);
						int maxInt16 = (int)System.Math.Round(maxValue * ushort.MaxValue);
						if (minInt16 == maxInt16 || minInt16 == ushort.MinValue - 65535 && maxInt16 == 65535)
						{
							if (noClamp)
								return;
						}
						transform = new LinearTransform(minInt16, maxInt16, ushort.MinValue - 65535, 65535);
					}
					else
					{
						ushort minUInt16 = minValue.GetValue16();
						ushort maxUInt16 = maxValue.GetValue16();
						if (minUInt16 == maxUInt16 || minUInt16 == 0 && maxUInt16 == ushort.MaxValue)
						{
							if (noClamp)
								return;
						}
						transform = new LinearTransform(minUInt16, maxUInt16, ushort.MinValue, 65535);
					}
					break;
				case BitDepth.Bpp32:
					// Single-precision bounds come from GetValue32, and the target range depends
					// on IsSigned.
					float minSingle = minValue.GetValue32();
					float maxSingle = maxValue.GetValue32();
					// Float bounds are compared with a tolerance, so bounds within rounding error
					// of the full-scale limits count as already full-scale.
					if (minSingle.AlmostEqual(maxSingle) ||
						minSingle.AlmostEqual(IsSigned ? -1f : 0f) && maxSingle.AlmostEqual(1f))
					{
						if (noClamp)
							return;
					}
					transform = IsSigned ? new LinearTransform(minSingle, maxSingle, -1f, 1f) : new LinearTransform(minSingle, maxSingle, 0f, 1f);
					break;
				case BitDepth.Bpp64:
					// Equal bounds and full-range bounds are tested separately here, but both only
					// return when in place.
					if (minValue.AlmostEqual(maxValue))
					{
						if (noClamp)
							return;
					}
					else if (minValue.AlmostEqual(IsSigned ? -1d : 0d) && maxValue.AlmostEqual(1d))
					{
						if (noClamp)
							return;
					}
					if (!IsSigned)
						transform = new LinearTransform(minValue, maxValue, 0d, 1d);
					else
						transform = new LinearTransform(minValue, maxValue, -1d, 1d);
					break;
				default:
					throw new ApplicationException(string.Format(CultureInfo.CurrentCulture, Resources.Error_PictureDataInvalidBitDepthEnum1, BitDepth));
			}

			// Clamping is always requested, so rounding in the transform cannot push values past
			// the target range.
			ScaleOffset(pictureDataTarget, transform, true, processingOptions);
		}


		/// <summary>
		/// Apply linear transformation
		/// </summary>
		public void ScaleOffset([NotNull] PictureData pictureDataTarget, [NotNull] LinearTransform transform, bool clamp, ProcessingOptions processingOptions = null)
		{
			// Validates the target and transform, then forwards the transform's Scale and Offset
			// to the numeric ScaleOffset overload.
			Checks.CheckFalse(IsCached);
			Checks.CheckTrue(IsCompatibleWith(pictureDataTarget, PictureComparisons.BitDepth | PictureComparisons.ColorSpace | PictureComparisons.Height | PictureComparisons.Location | PictureComparisons.Planes | PictureComparisons.Width));
			Checks.CheckNotNull(transform);

			ScaleOffset(pictureDataTarget, transform.Scale, transform.Offset, clamp, processingOptions);
		}
	}
}
