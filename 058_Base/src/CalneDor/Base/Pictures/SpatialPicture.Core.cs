/*
 * Holds a picture's pixel planes through a PictureData object, which may sit in memory, on a GPU
 * device or in a cache; most members check the picture's state and then forward to that object.
 * ToBackBuffer reads the in-memory Data array, laid out as [plane, y, x], and writes three bytes
 * per pixel into an unmanaged buffer. The constructors build SpatialPictureProperties and hand
 * them to a new PictureData, while Clone and RelocateNew wrap a returned PictureData through the
 * overridable CreateInternal. The Clear overloads turn every value into a double with
 * Color.GetValue64 before forwarding, and two Cudafy kernels divide each pixel by plane 0 of a
 * divisor picture.
 */
using System;
using System.Linq;
using CalneDor.Base.ColorManagement;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;

namespace CalneDor.Base.Pictures
{
	public partial class SpatialPicture : Picture, ICacheablePicture
	{
		#region ToBackBuffer

		/// <summary>
		/// Writes the top-left overlap of this picture and the bitmap, three bytes per pixel, with
		/// row y starting at backBuffer + y*backBufferStride; bitmap pixels outside the overlap are
		/// left untouched. The caller must supply a stride of at least 3*overlapWidth bytes,
		/// because only stride &gt; 0 is tested here.
		/// </summary>
		public unsafe void ToBackBuffer(IntPtr backBuffer, int backBufferStride, int widthBitmap, int heightBitmap)
		{
			// Integer arithmetic in this block does not throw on overflow, which includes the
			// y*backBufferStride row offsets.
			unchecked
			{
				// The pixel array is only available while the picture is not cached, and the Data
				// getter repeats this check.
				Checks.CheckFalse(IsCached);
				Checks.CheckNotNull(backBuffer);
				Checks.CheckTrue(backBufferStride > 0);
				Checks.CheckTrue(widthBitmap > 0);
				Checks.CheckTrue(heightBitmap > 0);

				int width = Width;
				int height = Height;
				// With a 640x480 picture and an 800x600 bitmap, the overlap is 640x480, so only
				// that region of the buffer is written.
				int overlapWidth = System.Math.Min(width, widthBitmap);
				int overlapHeight = System.Math.Min(height, heightBitmap);

				byte* backBufferPtr = (byte*) default(IntPtr);

				// Only one- and three-component color spaces are handled; any other component
				// count, or a bit depth without a case below, writes nothing and returns normally.
				ColorComponents colorComponents = ColorSpaceTransform.GetColorComponents(ColorSpace);
				switch (colorComponents)
				{
					case ColorComponents.One:
						switch (BitDepth)
						{
							case BitDepth.Bpp8:
								// This cast, like the ones in the other cases, needs the runtime
								// type of Data to match BitDepth; if it does not, it throws
								// InvalidCastException.
								var dataG = (byte[, ,]) Data;
								for (var y = 0; y < overlapHeight; y++)
								{
									// ReSharper disable once PossibleNullReferenceException
									backBufferPtr = ((byte*) backBuffer) + y*backBufferStride;
									for (var x = 0; x < overlapWidth; x++)
									{
										var valueG = dataG[0, y, x];
										// A gray value is copied into all three bytes of the
										// pixel.
										backBufferPtr[2] = valueG;
										backBufferPtr[1] = valueG;
										backBufferPtr[0] = valueG;
										backBufferPtr += 3;
									}
								}
								break;
							case BitDepth.Bpp16:
								var dataG16 = (ushort[, ,]) Data;
								for (var y = 0; y < overlapHeight; y++)
								{
									// ReSharper disable once PossibleNullReferenceException
									backBufferPtr = ((byte*) backBuffer) + y*backBufferStride;
									for (var x = 0; x < overlapWidth; x++)
									{
										// Wider samples are reduced to one byte by Color.GetValue8
										// before they are written.
										var valueG = Color.GetValue8(dataG16[0, y, x]);
										backBufferPtr[2] = valueG;
										backBufferPtr[1] = valueG;
										backBufferPtr[0] = valueG;
										backBufferPtr += 3;
									}
								}
								break;
							case BitDepth.Bpp32:
								var dataG32 = (float[, ,]) Data;
								for (var y = 0; y < overlapHeight; y++)
								{
									// ReSharper disable once PossibleNullReferenceException
									backBufferPtr = ((byte*) backBuffer) + y*backBufferStride;
									for (var x = 0; x < overlapWidth; x++)
									{
										var valueG = Color.GetValue8(dataG32[0, y, x]);
										backBufferPtr[2] = valueG;
										backBufferPtr[1] = valueG;
										backBufferPtr[0] = valueG;
										backBufferPtr += 3;
									}
								}
								break;
							case BitDepth.Bpp64:
								var dataG64 = (double[, ,]) Data;
								for (var y = 0; y < overlapHeight; y++)
								{
									// ReSharper disable once PossibleNullReferenceException
									backBufferPtr = ((byte*) backBuffer) + y*backBufferStride;
									for (var x = 0; x < overlapWidth; x++)
									{
										var valueG = Color.GetValue8(dataG64[0, y, x]);
										backBufferPtr[2] = valueG;
										backBufferPtr[1] = valueG;
										backBufferPtr[0] = valueG;
										backBufferPtr += 3;
									}
								}
								break;
						}

						break;
					case ColorComponents.Three:
						switch (BitDepth)
						{
							case BitDepth.Bpp8:
								var dataRgb8 = (byte[, ,]) Data;
								for (var y = 0; y < overlapHeight; y++)
								{
									// ReSharper disable once PossibleNullReferenceException
									backBufferPtr = ((byte*) backBuffer) + y*backBufferStride;
									for (var x = 0; x < overlapWidth; x++)
									{
										// Plane i is written to byte i of each three-byte pixel,
										// so the byte order follows the plane order.
										backBufferPtr[0] = dataRgb8[0, y, x];
										backBufferPtr[1] = dataRgb8[1, y, x];
										backBufferPtr[2] = dataRgb8[2, y, x];
										backBufferPtr += 3;
									}
								}
								break;
							case BitDepth.Bpp16:
								var dataRgb16 = (ushort[, ,]) Data;
								for (var y = 0; y < overlapHeight; y++)
								{
									// ReSharper disable once PossibleNullReferenceException
									backBufferPtr = ((byte*) backBuffer) + y*backBufferStride;
									for (var x = 0; x < overlapWidth; x++)
									{
										backBufferPtr[0] = Color.GetValue8(dataRgb16[0, y, x]);
										backBufferPtr[1] = Color.GetValue8(dataRgb16[1, y, x]);
										backBufferPtr[2] = Color.GetValue8(dataRgb16[2, y, x]);
										backBufferPtr += 3;
									}
								}
								break;
							case BitDepth.Bpp32:
								var dataRgb32 = (float[, ,]) Data;
								for (var y = 0; y < overlapHeight; y++)
								{
									// ReSharper disable once PossibleNullReferenceException
									backBufferPtr = ((byte*) backBuffer) + y*backBufferStride;
									for (var x = 0; x < overlapWidth; x++)
									{
										backBufferPtr[0] = Color.GetValue8(dataRgb32[0, y, x]);
										backBufferPtr[1] = Color.GetValue8(dataRgb32[1, y, x]);
										backBufferPtr[2] = Color.GetValue8(dataRgb32[2, y, x]);
										backBufferPtr += 3;
									}
								}
								break;
							case BitDepth.Bpp64:
								var dataRgb64 = (double[, ,]) Data;
								for (var y = 0; y < overlapHeight; y++)
								{
									// ReSharper disable once PossibleNullReferenceException
									backBufferPtr = ((byte*) backBuffer) + y*backBufferStride;
									for (var x = 0; x < overlapWidth; x++)
									{
										backBufferPtr[0] = Color.GetValue8(dataRgb64[0, y, x]);
										backBufferPtr[1] = Color.GetValue8(dataRgb64[1, y, x]);
										backBufferPtr[2] = Color.GetValue8(dataRgb64[2, y, x]);
										backBufferPtr += 3;
									}
								}
								break;
						}

						break;
				}
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an in-memory picture whose plane count comes from the color space; cachePath is
		/// kept in the properties. The fourth PictureData argument is the clearGpu flag, as the
		/// constructor that takes clearGpu shows, and it is false here.
		/// </summary>
		public SpatialPicture(ColorSpace colorSpace, BitDepth bitDepth, int width, int height, string cachePath = "")
		{
			SpatialPictureProperties properties = new SpatialPictureProperties
			{
				BitDepth = bitDepth,
				Height = height,
				Location = PictureLocation.Memory,
				Width = width,
				CachePath = cachePath
			};
			properties.SetColorSpace(colorSpace);
			pictureData = new PictureData(properties, false, true, false, null);
		}

		/// <summary>
		/// Same as the color-space version, except that the properties get an explicit plane count.
		/// </summary>
		public SpatialPicture(int planes, BitDepth bitDepth, int width, int height, string cachePath = "")
		{
			SpatialPictureProperties properties = new SpatialPictureProperties
			{
				BitDepth = bitDepth,
				Height = height,
				Location = PictureLocation.Memory,
				Width = width,
				CachePath = cachePath
			};
			properties.SetPlanes(planes);
			pictureData = new PictureData(properties, false, true, false, null);
		}

		/// <summary>
		/// Creates a picture on the given GPU device and records device.Id; a null device throws
		/// NullReferenceException when Id is read.
		/// </summary>
		public SpatialPicture(ColorSpace colorSpace, BitDepth bitDepth, int width, int height, GpuDevice device,
			ProcessingOptions processingOptions = null)
		{
			SpatialPictureProperties properties = new SpatialPictureProperties
			{
				BitDepth = bitDepth,
				DeviceId = device.Id,
				Height = height,
				Location = PictureLocation.Gpu,
				Width = width
			};
			properties.SetColorSpace(colorSpace);
			pictureData = new PictureData(properties, false, true, false, processingOptions);
		}

		public SpatialPicture(int planes, BitDepth bitDepth, int width, int height, GpuDevice device,
			ProcessingOptions processingOptions = null)
		{
			SpatialPictureProperties properties = new SpatialPictureProperties
			{
				BitDepth = bitDepth,
				DeviceId = device.Id,
				Height = height,
				Location = PictureLocation.Gpu,
				Width = width
			};
			properties.SetPlanes(planes);
			pictureData = new PictureData(properties, false, true, false, processingOptions);
		}

		/// <summary>
		/// Marks the picture as GPU-located without setting DeviceId, so the device is whatever the
		/// properties hold by default.
		/// </summary>
		public SpatialPicture(ColorSpace colorSpace, BitDepth bitDepth, int width, int height)
		{
			SpatialPictureProperties properties = new SpatialPictureProperties
			{
				BitDepth = bitDepth,
				Height = height,
				Location = PictureLocation.Gpu,
				Width = width
			};
			properties.SetColorSpace(colorSpace);
			pictureData = new PictureData(properties, false, true, false, null);
		}

		public SpatialPicture(int planes, BitDepth bitDepth, int width, int height)
		{
			SpatialPictureProperties properties = new SpatialPictureProperties
			{
				BitDepth = bitDepth,
				Height = height,
				Location = PictureLocation.Gpu,
				Width = width
			};
			properties.SetPlanes(planes);
			pictureData = new PictureData(properties, false, true, false, null);
		}

		/// <summary>
		/// Gives the new picture the other picture's properties, such as size, depth and location,
		/// without copying its pixels.
		/// </summary>
		public SpatialPicture(SpatialPicture picture, ProcessingOptions processingOptions = null)
			: this((SpatialPictureProperties) picture.GetProperties(), processingOptions)
		{
		}

		public SpatialPicture(SpatialPictureProperties properties, ProcessingOptions processingOptions = null)
			: this(properties, false, processingOptions)
		{
		}

		/// <summary>
		/// The properties are cloned, so later changes to the caller's object do not reach this
		/// picture.
		/// </summary>
		public SpatialPicture(SpatialPictureProperties properties, bool clearGpu, ProcessingOptions processingOptions = null)
			: this(new PictureData((SpatialPictureProperties) properties.Clone(), false, true, clearGpu, processingOptions))
		{
		}

		#endregion

		#region SpatialPicture

		/// <summary>
		/// Wraps an existing PictureData without copying it; signed data is rejected.
		/// </summary>
		internal SpatialPicture(PictureData pictureData)
		{
			Checks.CheckNotNull(pictureData);
			Checks.CheckFalse(pictureData.IsSigned);

			this.pictureData = pictureData;
		}

		#endregion

		#region Public methods

		public override object Clone(ProcessingOptions processingOptions)
		{
			Checks.CheckFalse(IsDisposed);
			// The PictureData is cloned first and then wrapped through CreateInternal, so a
			// subclass that overrides it gets its own type back.
			return CreateInternal((PictureData) PictureData.Clone(processingOptions));
		}

		#endregion

		#region Synchronization

		public override void Dispose(ProcessingOptions processingOptions)
		{
			PictureData.Dispose(processingOptions);
		}

		#endregion

		#region Properties

		public override PictureDomain Domain
		{
			get { return PictureDomain.Spatial; }
		}

		public override bool IsCached
		{
			get { return PictureData.IsCached; }
		}

		public override bool IsDisposed
		{
			get { return PictureData.IsDisposed; }
		}

		public override long PhysicalSize
		{
			// Returns 0 once the picture is disposed; otherwise the size is computed from planes,
			// bit depth, width and height.
			get { return !IsDisposed ? PictureData.GetPhysicalSize(Planes, BitDepth, Width, Height, false) : 0; }
		}

		protected override PictureProperties Properties
		{
			get { return PictureData.Properties; }
		}

		#endregion

		#region PictureData

		public object Data
		{
			get
			{
				Checks.CheckFalse(IsCached);
				return PictureData.Data;
			}
		}

		public PictureData PictureData
		{
			get { return pictureData; }
		}

		public override void Clear(ProcessingOptions processingOptions = null)
		{
			PictureData.Clear(processingOptions);
		}

		public override void CopyTo(Picture pictureTarget, ProcessingOptions processingOptions = null)
		{
			Checks.CheckFalse(IsCached);
			Checks.CheckPicture(pictureTarget, true);
			Checks.CheckFalse(ReferenceEquals(this, pictureTarget));
			Checks.CheckNotNull(pictureTarget);
			// The target must match in bit depth, width, height and plane count, because the whole
			// array is copied; the cast on the next line also requires the target to be a
			// SpatialPicture.
			Checks.CheckTrue(IsCompatibleWith(pictureTarget, PictureComparisons.BitDepth | PictureComparisons.Height |
				PictureComparisons.Planes | PictureComparisons.Width));

			PictureData.CopyTo(((SpatialPicture) pictureTarget).PictureData, processingOptions);
		}

		#endregion

		#region Clear

		public void Clear(byte value, ProcessingOptions processingOptions = null)
		{
			// The value is repeated once per plane: with three planes and value 128, the array
			// holds GetValue64(128) three times, there is no mask, and maskValue is 1.
			Clear(Enumerable.Repeat(Color.GetValue64(value), Planes).ToArray(), null, 1, processingOptions);
		}

		public void Clear(ushort value, ProcessingOptions processingOptions = null)
		{
			Clear(Enumerable.Repeat(Color.GetValue64(value), Planes).ToArray(), null, 1, processingOptions);
		}

		public void Clear(float value, ProcessingOptions processingOptions = null)
		{
			Clear(Enumerable.Repeat(Color.GetValue64(value), Planes).ToArray(), null, 1, processingOptions);
		}

		public void Clear(double value, ProcessingOptions processingOptions = null)
		{
			// A double is taken as it is, without GetValue64 conversion.
			Clear(Enumerable.Repeat(value, Planes).ToArray(), null, 1, processingOptions);
		}

		public void Clear(Color color, ProcessingOptions processingOptions = null)
		{
			Clear(color, null, 1, processingOptions);
		}

		public void Clear(Color color, SpatialPicture mask, double maskValue = 1, ProcessingOptions processingOptions = null)
		{
			// With a null mask, null is forwarded, so the color is applied without a mask.
			PictureData.Clear(color, mask != null ? mask.PictureData : null, maskValue, processingOptions);
		}

		public void Clear(byte[] values, SpatialPicture mask, byte maskValue = 255, ProcessingOptions processingOptions = null)
		{
			// The mask value goes through the same GetValue64 mapping as the fill values, so the
			// byte default of 255 arrives in the same scale as doubles.
			PictureData.Clear(values.Select(i => (double) Color.GetValue64(i)).ToArray(), mask != null ? mask.PictureData : null,
				Color.GetValue64(maskValue), processingOptions);
		}

		public void Clear(ushort[] values, SpatialPicture mask, ushort maskValue = ushort.MaxValue,
			ProcessingOptions processingOptions = null)
		{
			PictureData.Clear(values.Select(i => (double) Color.GetValue64(i)).ToArray(), mask != null ? mask.PictureData : null,
				Color.GetValue64(maskValue), processingOptions);
		}

		public void Clear(float[] values, SpatialPicture mask, float maskValue = 1, ProcessingOptions processingOptions = null)
		{
			PictureData.Clear(values.Select(i => (double) Color.GetValue64(i)).ToArray(), mask != null ? mask.PictureData : null,
				Color.GetValue64(maskValue), processingOptions);
		}

		public void Clear(double[] values, SpatialPicture mask, double maskValue = 1, ProcessingOptions processingOptions = null)
		{
			PictureData.Clear(values, mask != null ? mask.PictureData : null, maskValue, processingOptions);
		}

		#endregion

		#region CopyTo

		/// <summary>
		/// Copies a rectangle between two different pictures; the pictures must share bit depth,
		/// domain, location and plane count, but their sizes may differ.
		/// </summary>
		public void CopyTo(SpatialPicture pictureTarget, IntegerPoint locationSource, IntegerPoint locationTarget, IntegerSize size,
			ProcessingOptions processingOptions = null)
		{
			Checks.CheckFalse(ReferenceEquals(this, pictureTarget));
			Checks.CheckFalse(IsCached);
			Checks.CheckPicture(pictureTarget, true);
			Checks.CheckTrue(IsCompatibleWith(pictureTarget, PictureComparisons.BitDepth | PictureComparisons.Domain |
				PictureComparisons.Location | PictureComparisons.Planes));

			PictureData.CopyTo(pictureTarget.PictureData, locationSource, locationTarget, size, processingOptions);
		}

		/// <summary>
		/// Copies a rectangle from one plane to one plane; unlike the overload above, the plane
		/// counts may differ.
		/// </summary>
		public void CopyTo(SpatialPicture pictureTarget, int planeSource, int planeTarget, IntegerPoint locationSource,
			IntegerPoint locationTarget, IntegerSize size, ProcessingOptions processingOptions = null)
		{
			Checks.CheckFalse(ReferenceEquals(this, pictureTarget));
			Checks.CheckFalse(IsCached);
			Checks.CheckPicture(pictureTarget, true);
			Checks.CheckTrue(IsCompatibleWith(pictureTarget, PictureComparisons.BitDepth | PictureComparisons.Domain |
				PictureComparisons.Location));

			PictureData.CopyTo(
				pictureTarget.PictureData, planeSource, planeTarget, locationSource, locationTarget, size, processingOptions);
		}

		#endregion

		#region Extract plane

		/// <summary>
		/// Returns a new gray picture with this picture's size, depth and location, holding a copy
		/// of the chosen plane. For example, plane 2 of an RGB picture becomes plane 0 of the
		/// result.
		/// </summary>
		public SpatialPicture ExtractPlane(int plane, ProcessingOptions processingOptions = null)
		{
			Checks.CheckFalse(IsCached);
			Checks.CheckBounds(plane, 0, Planes - 1, false);

			SpatialPictureProperties properties = (SpatialPictureProperties) GetProperties();
			// The properties are a copy, so switching it to gray does not change this picture's
			// color space.
			properties.SetColorSpace(ColorSpace.Gray);

			SpatialPicture planeData = new SpatialPicture(properties);
			// The whole picture, from the origin over the full Size, is copied from the chosen
			// plane into plane 0 of the new picture.
			CopyTo(planeData, plane, 0, IntegerPoint.Zero, IntegerPoint.Zero, Size, processingOptions);

			return planeData;
		}

		#endregion

		#region Get values

		public double[] GetMean()
		{
			return PictureData.GetMean();
		}

		public double[] GetMedian()
		{
			return PictureData.GetMedian();
		}

		public void GetMinMaxValues(out byte minValue, out byte maxValue, ProcessingOptions processingOptions = null)
		{
			PictureData.GetMinMaxValues(out minValue, out maxValue, processingOptions);
		}

		public void GetMinMaxValues(out ushort minValue, out ushort maxValue, ProcessingOptions processingOptions = null)
		{
			PictureData.GetMinMaxValues(out minValue, out maxValue, processingOptions);
		}

		public void GetMinMaxValues(out float minValue, out float maxValue, ProcessingOptions processingOptions = null)
		{
			PictureData.GetMinMaxValues(out minValue, out maxValue, processingOptions);
		}

		public void GetMinMaxValues(out double minValue, out double maxValue, ProcessingOptions processingOptions = null)
		{
			PictureData.GetMinMaxValues(out minValue, out maxValue, processingOptions);
		}

		public LinearTransform GetNormalizingTransform(ProcessingOptions processingOptions = null)
		{
			return PictureData.GetNormalizingTransform(processingOptions);
		}

		#endregion

		#region Relocate

		public void Relocate(int deviceIdTarget, ProcessingOptions processingOptions = null)
		{
			PictureData.Relocate(deviceIdTarget, processingOptions);
		}

		/// <summary>
		/// Moves this picture's data in place to targetLocation, passing false where RelocateNew
		/// passes true.
		/// </summary>
		public void Relocate(PictureLocation targetLocation, ProcessingOptions processingOptions = null, bool flush = false)
		{
			PictureProperties pictureProperties = GetProperties();
			pictureProperties.Location = targetLocation;
			PictureData.Relocate(pictureProperties, false, flush, processingOptions);
		}

		/// <summary>
		/// Passes true for both flags and wraps the PictureData that comes back in a new picture
		/// through CreateInternal.
		/// </summary>
		public SpatialPicture RelocateNew(PictureLocation targetLocation, ProcessingOptions processingOptions = null)
		{
			PictureProperties pictureProperties = GetProperties();
			pictureProperties.Location = targetLocation;
			return CreateInternal(PictureData.Relocate(pictureProperties, true, true, processingOptions));
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Used by Clone and RelocateNew, so a subclass can override it to return its own type.
		/// </summary>
		protected virtual SpatialPicture CreateInternal(PictureData pictureData)
		{
			return new SpatialPicture(pictureData);
		}

		#endregion

		#region Spatial picture division

		/// <summary>
		/// GPU kernel with one thread per pixel on a 2D grid. Width and height come from dataInput,
		/// so dataDiv must be at least that large. Each plane is scaled by 255 and divided by plane
		/// 0 of dataDiv. For example, input 100 with divisor 200 gives 25500/200 = 127.
		/// </summary>
		[Cudafy.Cudafy]
		public static void KernelSpatialPictureDivide8(Cudafy.GThread thread, byte[,,] dataInput, byte[,,] dataOutput,
			byte[,,] dataDiv)
		{
			int x = thread.threadIdx.x + thread.blockDim.x*thread.blockIdx.x;
			int y = thread.threadIdx.y + thread.blockDim.y*thread.blockIdx.y;
			int planes = dataInput.GetLength(0);
			int width = dataInput.GetLength(2);
			int height = dataInput.GetLength(1);

			// The grid can be rounded up past the picture edge, so threads outside it return
			// without writing.
			if (x >= width || y >= height)
			{
				return;
			}

			byte div = dataDiv[0, y, x];
			// A zero divisor produces 0 in every plane, so no division by zero is performed.
			if (div != 0)
			{
				for (int i = 0; i < planes; i++)
				{
					// The byte operands are promoted to int, so the largest product, 255*255, does
					// not overflow before the division.
					dataOutput[i, y, x] = (byte) ((dataInput[i, y, x]*255)/div);
				}
			}
			else
			{
				for (int i = 0; i < planes; i++)
				{
					dataOutput[i, y, x] = 0;
				}
			}
		}

		/// <summary>
		/// 16-bit form of the divide kernel, using ushort.MaxValue as the scale.
		/// </summary>
		[Cudafy.Cudafy]
		public static void KernelSpatialPictureDivide16(Cudafy.GThread thread, ushort[,,] dataInput, ushort[,,] dataOutput,
			ushort[,,] dataDiv)
		{
			int x = thread.threadIdx.x + thread.blockDim.x*thread.blockIdx.x;
			int y = thread.threadIdx.y + thread.blockDim.y*thread.blockIdx.y;
			int planes = dataInput.GetLength(0);
			int width = dataInput.GetLength(2);
			int height = dataInput.GetLength(1);

			if (x >= width || y >= height)
			{
				return;
			}

			ushort div = dataDiv[0, y, x];
			if (div != 0)
			{
				for (int i = 0; i < planes; i++)
				{
					// The product is computed in ulong because 65535*65535 exceeds int's range.
					// For example, input 1000 with divisor 2000 gives 65535000/2000 = 32767.
					dataOutput[i, y, x] = (ushort) ((dataInput[i, y, x]*(ulong) ushort.MaxValue)/div);
				}
			}
			else
			{
				for (int i = 0; i < planes; i++)
				{
					dataOutput[i, y, x] = 0;
				}
			}
		}

		#endregion
	}
}
