/*
 * GPU-side helpers for PictureData. Each small class takes its inputs as public fields and does
 * its work in a single method. When `GpuInfo.GpuInput` is false, the helper first relocates the
 * input to a temporary copy, works on the device, and disposes that copy at the end. CopyJob and
 * DeviceMigrator move pixel buffers between regions or devices. The MinMax workers find the
 * extreme values with a kernel plus a host-side reduction. DeviceDownloader and DeviceUploader
 * move buffers between host and device through a shared DownloadContext. ClampContext and
 * NormalizeContext rewrite values into a target picture.
 */
using System;
using Cudafy;
using Cudafy.Host;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using System.Linq;
using CalneDor.Base.ColorManagement;

namespace CalneDor.Base.Pictures
{
    public sealed partial class PictureData
    {
		private sealed partial class CopyJob
		{
			public void CopyRegion()
			{
				// The lock-free variant of the options is used for the nested Relocate and Dispose
				// calls.
				ProcessingOptions actualOptions = Arguments.Options.WithoutLock();
				GPGPU gpu = GpuInfo.Device.Gpu;
				bool gpuInput = GpuInfo.GpuInput;
				// When the input is not already on the GPU, the source is relocated to match the
				// target's properties, so both arrays have the same element type for the device
				// copy.
				PictureData source = gpuInput
					? Arguments.Source
					: Arguments.Source.Relocate(Arguments.Target.Properties, true, true, actualOptions);

				// Plane and row lengths come from Arguments.Source and Arguments.Target, not from
				// the relocated copy. They turn (plane, row, column) into a flat element index
				// inside each three-dimensional array.
				int sourcePlaneLength = Arguments.Source.Size.Area, destPlaneLength = Arguments.Target.Size.Area;
				int sourceRowLength = Arguments.Source.Width, destRowLength = Arguments.Target.Width;
				// Every row copy moves this many elements. The bounds only supply the starting row
				// and column on each side.
				int copyWidth = Arguments.Size.Width;

				// The source and target row counters advance together, and the loop stops after
				// SourceBounds.Bottom inclusive. A region with Top 4 and Bottom 6 therefore copies
				// three rows, into target rows TargetBounds.Top to TargetBounds.Top + 2.
				int sRow, dRow;
				// The array element type follows the bit depth and sign. Bpp8 uses short when
				// signed and byte otherwise. Bpp16 uses int when signed and ushort otherwise.
				// Bpp32 uses float and Bpp64 uses double. Any other depth copies nothing.
				switch (Arguments.Source.BitDepth)
				{
					case BitDepth.Bpp8:
						if (Arguments.Source.IsSigned)
						{
							var sourceData = (short[,,])source.Data;
							var destData = (short[,,])Arguments.Target.Data;
							for (sRow = Arguments.SourceBounds.Top, dRow = Arguments.TargetBounds.Top; sRow <= Arguments.SourceBounds.Bottom; sRow++, dRow++)
							{
								// Flat offset = plane length × plane offset + row length × row +
								// left. For a 100×50 source with SourceOffset 2, row 10 and Left
								// 5, that is 2×5000 + 10×100 + 5 = 11005. Each call copies one
								// row, because the rows of a sub-rectangle are not contiguous in
								// memory.
								gpu.CopyOnDevice(sourceData, sourcePlaneLength * Arguments.SourceOffset + sourceRowLength * sRow + Arguments.SourceBounds.Left, destData,
									destPlaneLength * Arguments.TargetOffset + destRowLength * dRow + Arguments.TargetBounds.Left,
									copyWidth);
							}
						}
						else
						{
							var sourceData = (byte[,,])source.Data;
							var destData = (byte[,,])Arguments.Target.Data;
							for (sRow = Arguments.SourceBounds.Top, dRow = Arguments.TargetBounds.Top; sRow <= Arguments.SourceBounds.Bottom; sRow++, dRow++)
							{
								gpu.CopyOnDevice(sourceData, sourcePlaneLength * Arguments.SourceOffset + sourceRowLength * sRow + Arguments.SourceBounds.Left, destData,
									destPlaneLength * Arguments.TargetOffset + destRowLength * dRow + Arguments.TargetBounds.Left,
									copyWidth);
							}
						}
						break;
					case BitDepth.Bpp16:
						if (Arguments.Source.IsSigned)
						{
							var sourceData = (int[,,])source.Data;
							var destData = (int[,,])Arguments.Target.Data;
							for (sRow = Arguments.SourceBounds.Top, dRow = Arguments.TargetBounds.Top; sRow <= Arguments.SourceBounds.Bottom; sRow++, dRow++)
							{
								gpu.CopyOnDevice(sourceData, sourcePlaneLength * Arguments.SourceOffset + sourceRowLength * sRow + Arguments.SourceBounds.Left, destData,
									destPlaneLength * Arguments.TargetOffset + destRowLength * dRow + Arguments.TargetBounds.Left,
									copyWidth);
							}
						}
						else
						{
							var sourceData = (ushort[,,])source.Data;
							var destData = (ushort[,,])Arguments.Target.Data;
							for (sRow = Arguments.SourceBounds.Top, dRow = Arguments.TargetBounds.Top; sRow <= Arguments.SourceBounds.Bottom; sRow++, dRow++)
							{
								gpu.CopyOnDevice(sourceData, sourcePlaneLength * Arguments.SourceOffset + sourceRowLength * sRow + Arguments.SourceBounds.Left, destData,
									destPlaneLength * Arguments.TargetOffset + destRowLength * dRow + Arguments.TargetBounds.Left,
									copyWidth);
							}
						}
						break;
					case BitDepth.Bpp32:
						{
							var sourceData = (float[,,])source.Data;
							var destData = (float[,,])Arguments.Target.Data;
							for (sRow = Arguments.SourceBounds.Top, dRow = Arguments.TargetBounds.Top; sRow <= Arguments.SourceBounds.Bottom; sRow++, dRow++)
							{
								gpu.CopyOnDevice(sourceData, sourcePlaneLength * Arguments.SourceOffset + sourceRowLength * sRow + Arguments.SourceBounds.Left, destData,
									destPlaneLength * Arguments.TargetOffset + destRowLength * dRow + Arguments.TargetBounds.Left,
									copyWidth);
							}
						}
						break;
					case BitDepth.Bpp64:
						{
							var sourceData = (double[,,])source.Data;
							var destData = (double[,,])Arguments.Target.Data;
							for (sRow = Arguments.SourceBounds.Top, dRow = Arguments.TargetBounds.Top; sRow <= Arguments.SourceBounds.Bottom; sRow++, dRow++)
							{
								gpu.CopyOnDevice(sourceData, sourcePlaneLength * Arguments.SourceOffset + sourceRowLength * sRow + Arguments.SourceBounds.Left, destData,
									destPlaneLength * Arguments.TargetOffset + destRowLength * dRow + Arguments.TargetBounds.Left,
									copyWidth);
							}
						}
						break;
				}

				// Only the temporary relocated copy is disposed. When the input was already on the
				// GPU, `source` is the caller's picture and must stay alive.
				if (!GpuInfo.GpuInput)
					source.Dispose(actualOptions);
			}
		}

		/// <summary>
		/// Bundles the GPU, the picture and the options for MinMaxByteWorker. The other MinMax
		/// context classes below have the same shape.
		/// </summary>
		private sealed class MinMaxByteContext
		{
			public GpuProcessingInfo GpuInfo;
			public PictureData Picture;
			public ProcessingOptions Options;
		}

		private sealed class MinMaxByteWorker
		{
			public MinMaxByteContext Context;
			public byte Min;
			public byte Max;

			/// <summary>
			/// Reduces an unsigned 8-bit picture to one minimum and one maximum. The kernel fills
			/// width-sized device arrays indexed by column. Those arrays are copied back, and LINQ
			/// reduces them on the host into Min and Max.
			/// </summary>
			public void ComputeMinMax()
			{
				ProcessingOptions actualOptions = Context.Options.WithoutLock();
				// The launch is sized by picture width, matching the width-sized result arrays the
				// kernel writes into.
				GpuLaunchInfo launch = Context.GpuInfo.GetLaunchInfo(Context.Picture.Width);
				GPGPU gpu = Context.GpuInfo.Device.Gpu;
				PictureData sourceData = Context.GpuInfo.GpuInput
					? Context.Picture
					: Context.Picture.Relocate(PictureLocation.Gpu, true, true, actualOptions);

				byte[] min = new byte[Context.Picture.Width];
				byte[] max = new byte[Context.Picture.Width];
				byte[] minDevice = gpu.Allocate<byte>(Context.Picture.Width);
				byte[] maxDevice = gpu.Allocate<byte>(Context.Picture.Width);
				// The kernel receives the whole byte[,,] buffer of the GPU-resident picture plus
				// the two device result arrays.
				gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelPictureDataGetMinMaxColumn8, (byte[,,])sourceData.Data, minDevice, maxDevice);
				gpu.CopyFromDevice(minDevice, min);
				gpu.CopyFromDevice(maxDevice, max);
				// Host-side final reduction. If the per-column minima are {7, 3, 9}, Min becomes
				// 3.
				Min = min.Min();
				Max = max.Max();
				// The device result arrays are released only after both copies back to the host
				// have finished.
				gpu.Free(minDevice);
				gpu.Free(maxDevice);

				if (!Context.GpuInfo.GpuInput)
					sourceData.Dispose(actualOptions);
			}
		}

		private sealed class MinMaxShortContext
		{
			public GpuProcessingInfo GpuInfo;
			public PictureData Picture;
			public ProcessingOptions Options;
		}

		private sealed class MinMaxShortWorker
		{
			public MinMaxShortContext Context;
			public short Min;
			public short Max;

			/// <summary>
			/// Same steps as the byte worker, for signed 8-bit pictures, which are stored as
			/// short[,,] and use the 8S kernel.
			/// </summary>
			public void ComputeMinMax()
			{
				ProcessingOptions actualOptions = Context.Options.WithoutLock();
				GpuLaunchInfo launch = Context.GpuInfo.GetLaunchInfo(Context.Picture.Width);
				GPGPU gpu = Context.GpuInfo.Device.Gpu;
				PictureData sourceData = Context.GpuInfo.GpuInput
					? Context.Picture
					: Context.Picture.Relocate(PictureLocation.Gpu, true, true, actualOptions);

				short[] min = new short[Context.Picture.Width];
				short[] max = new short[Context.Picture.Width];
				short[] minDevice = gpu.Allocate<short>(Context.Picture.Width);
				short[] maxDevice = gpu.Allocate<short>(Context.Picture.Width);
				// The cast to short[,,] relies on signed 8-bit data being held in short arrays, as
				// in the copy code above.
				gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelPictureDataGetMinMaxColumn8S, (short[,,])sourceData.Data, minDevice, maxDevice);
				gpu.CopyFromDevice(minDevice, min);
				gpu.CopyFromDevice(maxDevice, max);
				Min = min.Min();
				Max = max.Max();
				gpu.Free(minDevice);
				gpu.Free(maxDevice);

				if (!Context.GpuInfo.GpuInput)
					sourceData.Dispose(actualOptions);
			}
		}

		private sealed class MinMaxUShortContext
		{
			public GpuProcessingInfo GpuInfo;
			public PictureData Picture;
			public ProcessingOptions Options;
		}

		private sealed class MinMaxUShortWorker
		{
			public MinMaxUShortContext Context;
			public ushort Min;
			public ushort Max;

			/// <summary>
			/// Same steps as the byte worker, for unsigned 16-bit pictures stored as ushort[,,].
			/// </summary>
			public void ComputeMinMax()
			{
				ProcessingOptions actualOptions = Context.Options.WithoutLock();
				GpuLaunchInfo launch = Context.GpuInfo.GetLaunchInfo(Context.Picture.Width);
				GPGPU gpu = Context.GpuInfo.Device.Gpu;
				PictureData sourceData = Context.GpuInfo.GpuInput
					? Context.Picture
					: Context.Picture.Relocate(PictureLocation.Gpu, true, true, actualOptions);

				ushort[] min = new ushort[Context.Picture.Width];
				ushort[] max = new ushort[Context.Picture.Width];
				ushort[] minDevice = gpu.Allocate<ushort>(Context.Picture.Width);
				ushort[] maxDevice = gpu.Allocate<ushort>(Context.Picture.Width);
				gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelPictureDataGetMinMaxColumn16, (ushort[,,])sourceData.Data, minDevice, maxDevice);
				gpu.CopyFromDevice(minDevice, min);
				gpu.CopyFromDevice(maxDevice, max);
				Min = min.Min();
				Max = max.Max();
				gpu.Free(minDevice);
				gpu.Free(maxDevice);

				if (!Context.GpuInfo.GpuInput)
					sourceData.Dispose(actualOptions);
			}
		}

		private sealed class MinMaxIntContext
		{
			public GpuProcessingInfo GpuInfo;
			public PictureData Picture;
			public ProcessingOptions Options;
		}

		private sealed class MinMaxIntWorker
		{
			public MinMaxIntContext Context;
			public int Min;
			public int Max;

			/// <summary>
			/// Same steps as the byte worker, for signed 16-bit pictures, which are stored as
			/// int[,,] and use the 16S kernel.
			/// </summary>
			public void ComputeMinMax()
			{
				ProcessingOptions actualOptions = Context.Options.WithoutLock();
				GpuLaunchInfo launch = Context.GpuInfo.GetLaunchInfo(Context.Picture.Width);
				GPGPU gpu = Context.GpuInfo.Device.Gpu;
				PictureData sourceData = Context.GpuInfo.GpuInput
					? Context.Picture
					: Context.Picture.Relocate(PictureLocation.Gpu, true, true, actualOptions);

				int[] min = new int[Context.Picture.Width];
				int[] max = new int[Context.Picture.Width];
				int[] minDevice = gpu.Allocate<int>(Context.Picture.Width);
				int[] maxDevice = gpu.Allocate<int>(Context.Picture.Width);
				gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelPictureDataGetMinMaxColumn16S, (int[,,])sourceData.Data, minDevice, maxDevice);
				gpu.CopyFromDevice(minDevice, min);
				gpu.CopyFromDevice(maxDevice, max);
				Min = min.Min();
				Max = max.Max();
				gpu.Free(minDevice);
				gpu.Free(maxDevice);

				if (!Context.GpuInfo.GpuInput)
					sourceData.Dispose(actualOptions);
			}
		}

		private sealed class MinMaxFloatContext
		{
			public GpuProcessingInfo GpuInfo;
			public PictureData Picture;
			public ProcessingOptions Options;
		}

		private sealed class MinMaxFloatWorker
		{
			public MinMaxFloatContext Context;
			public float Min;
			public float Max;

			/// <summary>
			/// Same steps as the byte worker, for 32-bit float pictures, using the 32 kernel.
			/// </summary>
			public void ComputeMinMax()
			{
				ProcessingOptions actualOptions = Context.Options.WithoutLock();
				GpuLaunchInfo launch = Context.GpuInfo.GetLaunchInfo(Context.Picture.Width);
				GPGPU gpu = Context.GpuInfo.Device.Gpu;
				PictureData sourceData = Context.GpuInfo.GpuInput
					? Context.Picture
					: Context.Picture.Relocate(PictureLocation.Gpu, true, true, actualOptions);

				float[] minf = new float[Context.Picture.Width];
				float[] maxf = new float[Context.Picture.Width];
				float[] minfDevice = gpu.Allocate<float>(Context.Picture.Width);
				float[] maxfDevice = gpu.Allocate<float>(Context.Picture.Width);
				gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelPictureDataGetMinMaxColumn32, (float[,,])sourceData.Data, minfDevice, maxfDevice);
				gpu.CopyFromDevice(minfDevice, minf);
				gpu.CopyFromDevice(maxfDevice, maxf);
				// For floats, LINQ's Min and Max reduce the per-column results the same way as the
				// integer workers.
				Min = minf.Min();
				Max = maxf.Max();
				gpu.Free(minfDevice);
				gpu.Free(maxfDevice);

				if (!Context.GpuInfo.GpuInput)
					sourceData.Dispose(actualOptions);
			}
		}

		/// <summary>
		/// Moves a picture's buffer from the device in Picture.DeviceId to the device in TargetDeviceId
		/// by staging it through host memory.
		/// </summary>
		private sealed class DeviceMigrator
		{
			public PictureData Picture;
			public int TargetDeviceId;

			public void MigrateToDevice()
			{
				// The source device is looked up from the picture's current DeviceId and the
				// target device from TargetDeviceId.
				GPGPU sourceGpu = GpuProvider.GetDevice(Picture.DeviceId).Gpu;
				GPGPU targetGpu = GpuProvider.GetDevice(TargetDeviceId).Gpu;
				// ActualPlanes, not a nominal plane count, sizes the staging and target buffers,
				// so they match the existing device buffer.
				int planes = Picture.ActualPlanes;
				int height = Picture.Height;
				int width = Picture.Width;

				switch (Picture.BitDepth)
				{
					case BitDepth.Bpp8:
						if (Picture.IsSigned)
						{
							var deviceData = (short[,,])Picture.Data;
							var hostData = new short[planes, height, width];
							var newData = targetGpu.Allocate<short>(planes, height, width);
							// Order matters. The data is copied out to the host, then into the new
							// device buffer. Only then is the old buffer freed and Picture.Data
							// pointed at the new one, so the old buffer is never read after being
							// freed.
							sourceGpu.CopyFromDevice(deviceData, hostData);
							targetGpu.CopyToDevice(hostData, newData);
							sourceGpu.Free(deviceData);
							Picture.Data = newData;
						}
						else
						{
							var deviceData = (byte[,,])Picture.Data;
							var hostData = new byte[planes, height, width];
							var newData = targetGpu.Allocate<byte>(planes, height, width);
							sourceGpu.CopyFromDevice(deviceData, hostData);
							targetGpu.CopyToDevice(hostData, newData);
							sourceGpu.Free(deviceData);
							Picture.Data = newData;
						}
						break;
					case BitDepth.Bpp16:
						if (Picture.IsSigned)
						{
							var deviceData = (int[,,])Picture.Data;
							var hostData = new int[planes, height, width];
							var newData = targetGpu.Allocate<int>(planes, height, width);
							sourceGpu.CopyFromDevice(deviceData, hostData);
							targetGpu.CopyToDevice(hostData, newData);
							sourceGpu.Free(deviceData);
							Picture.Data = newData;
						}
						else
						{
							var deviceData = (ushort[,,])Picture.Data;
							var hostData = new ushort[planes, height, width];
							var newData = targetGpu.Allocate<ushort>(planes, height, width);
							sourceGpu.CopyFromDevice(deviceData, hostData);
							targetGpu.CopyToDevice(hostData, newData);
							sourceGpu.Free(deviceData);
							Picture.Data = newData;
						}
						break;
					case BitDepth.Bpp32:
						{
							var deviceData = (float[,,])Picture.Data;
							var hostData = new float[planes, height, width];
							var newData = targetGpu.Allocate<float>(planes, height, width);
							sourceGpu.CopyFromDevice(deviceData, hostData);
							targetGpu.CopyToDevice(hostData, newData);
							sourceGpu.Free(deviceData);
							Picture.Data = newData;
						}
						break;
					case BitDepth.Bpp64:
						{
							var deviceData = (double[,,])Picture.Data;
							var hostData = new double[planes, height, width];
							var newData = targetGpu.Allocate<double>(planes, height, width);
							sourceGpu.CopyFromDevice(deviceData, hostData);
							targetGpu.CopyToDevice(hostData, newData);
							sourceGpu.Free(deviceData);
							Picture.Data = newData;
						}
						break;
				}
			}
		}

		private sealed class DownloadContext
		{
			/// <summary>
			/// Holds the host array after a download. DeviceUploader reads its host array from
			/// here.
			/// </summary>
			public Array Result;
			public BitDepth Depth;
			public int Planes;
			public int Width;
			public int Height;
			public PictureData Source;
			/// <summary>
			/// When false, DeviceDownloader frees the source's device buffer once the download is
			/// done.
			/// </summary>
			public bool KeepSource;
		}

		private sealed class DeviceDownloader
		{
			public DownloadContext Context;
			public GpuProcessingInfo GpuInfo;

			/// <summary>
			/// Copies the source's device buffer into a new host array shaped Planes x Height x
			/// Width. The shape must match the device buffer.
			/// </summary>
			public void DownloadToHost()
			{
				// The host array shape comes from Planes, Height and Width in the context, not
				// from the source picture.
				GPGPU gpu = GpuInfo.Device.Gpu;

				switch (Context.Depth)
				{
					case BitDepth.Bpp8:
						// Signedness is read from the source's isSigned field, while the bit depth
						// comes from Context.Depth.
						if (Context.Source.isSigned)
						{
							var hostData = new short[Context.Planes, Context.Height, Context.Width];
							gpu.CopyFromDevice((short[,,])Context.Source.Data, hostData);
							Context.Result = hostData;
						}
						else
						{
							var hostData = new byte[Context.Planes, Context.Height, Context.Width];
							gpu.CopyFromDevice((byte[,,])Context.Source.Data, hostData);
							Context.Result = hostData;
						}
						break;
					case BitDepth.Bpp16:
						if (Context.Source.isSigned)
						{
							var hostData = new int[Context.Planes, Context.Height, Context.Width];
							gpu.CopyFromDevice((int[,,])Context.Source.Data, hostData);
							Context.Result = hostData;
						}
						else
						{
							var hostData = new ushort[Context.Planes, Context.Height, Context.Width];
							gpu.CopyFromDevice((ushort[,,])Context.Source.Data, hostData);
							Context.Result = hostData;
						}
						break;
					case BitDepth.Bpp32:
						{
							var hostData = new float[Context.Planes, Context.Height, Context.Width];
							gpu.CopyFromDevice((float[,,])Context.Source.Data, hostData);
							Context.Result = hostData;
						}
						break;
					case BitDepth.Bpp64:
						{
							var hostData = new double[Context.Planes, Context.Height, Context.Width];
							gpu.CopyFromDevice((double[,,])Context.Source.Data, hostData);
							Context.Result = hostData;
						}
						break;
				}

				// Freeing happens after the copy, and only when the caller did not ask to keep the
				// source buffer.
				if (!Context.KeepSource)
					gpu.Free(Context.Source.Data);
			}
		}

		private sealed class DeviceUploader
		{
			public DownloadContext Context;
			public GpuProcessingInfo GpuInfo;
			/// <summary>
			/// Receives the device array returned by CopyToDevice, typed as object because the
			/// element type depends on the bit depth.
			/// </summary>
			public object Result;

			/// <summary>
			/// Uploads Context.Result to the device. Unlike the downloader, it picks the element
			/// type from Context.Source.BitDepth and isSigned rather than Context.Depth.
			/// Context.Result must already hold a matching host array.
			/// </summary>
			public void UploadToDevice()
			{
				GPGPU gpu = GpuInfo.Device.Gpu;

				switch (Context.Source.BitDepth)
				{
					case BitDepth.Bpp8:
						if (Context.Source.isSigned)
							Result = gpu.CopyToDevice((short[,,])Context.Result);
						else
							Result = gpu.CopyToDevice((byte[,,])Context.Result);
						break;
					case BitDepth.Bpp16:
						if (Context.Source.isSigned)
							Result = gpu.CopyToDevice((int[,,])Context.Result);
						else
							Result = gpu.CopyToDevice((ushort[,,])Context.Result);
						break;
					case BitDepth.Bpp32:
						Result = gpu.CopyToDevice((float[,,])Context.Result);
						break;
					case BitDepth.Bpp64:
						Result = gpu.CopyToDevice((double[,,])Context.Result);
						break;
				}
			}
		}

		private sealed class ClampContext
		{
			/// <summary>
			/// Channel and Slice are passed to GetLaunchInfo to size the clamp kernel launch.
			/// </summary>
			public int Channel;
			public int Slice;
			public GpuProcessingInfo GpuInfo;
			public PictureData Source;
			public PictureData Target;
			public ProcessingOptions Options;

			public void ClampValues()
			{
				ProcessingOptions actualOptions = Options.WithoutLock();
				GPGPU gpu = GpuInfo.Device.Gpu;
				bool gpuInput = GpuInfo.GpuInput;
				// The relocation call here passes false as its first flag, unlike the other
				// helpers, which pass true.
				PictureData sourceData = gpuInput ? Source : Source.Relocate(PictureLocation.Gpu, false, true, actualOptions);

				// The launch shape comes from Slice and Channel rather than from the picture width
				// used by the MinMax workers.
				GpuLaunchInfo launch = GpuInfo.GetLaunchInfo(Slice, Channel);
				// Bpp8 and Bpp16 always launch the signed kernels on short and int arrays. Bpp32
				// chooses between the signed and unsigned float kernels by IsSigned.
				switch (Source.BitDepth)
				{
					case BitDepth.Bpp8:
						gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelPictureDataClamp8S,
							(short[,,])sourceData.data, (short[,,])Target.Data);
						break;
					case BitDepth.Bpp16:
						gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelPictureDataClamp16S,
							(int[,,])sourceData.data, (int[,,])Target.Data);
						break;
					case BitDepth.Bpp32:
						if (Source.IsSigned)
							gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelPictureDataClamp32S,
								(float[,,])sourceData.data, (float[,,])Target.Data);
						else
							gpu.Launch(launch.BlocksPerGrid, launch.ThreadsPerBlock, KernelPictureDataClamp32,
								(float[,,])sourceData.data, (float[,,])Target.Data);
						break;
					case BitDepth.Bpp64:
						// For Bpp64 this method only runs the double-precision capability check
						// and launches no kernel.
						Checks.CheckGpuDoublePrecision();
						break;
				}

				// The temporary GPU copy exists only when the input was relocated, so only then is
				// it copied into Target and disposed.
				if (!GpuInfo.GpuInput)
				{
					sourceData.CopyTo(Target, actualOptions);
					sourceData.Dispose(actualOptions);
				}
			}
		}

		private sealed class NormalizeContext
		{
			public GpuProcessingInfo GpuInfo;
			public PictureData Source;
			public PictureData Target;
			public ProcessingOptions Options;

			/// <summary>
			/// Normalizes in two passes. The first finds the source's minimum and maximum, and the
			/// second rescales into Target using that range.
			/// </summary>
			public void NormalizeToTarget()
			{
				ProcessingOptions actualOptions = Options.WithoutLock();
				// This Relocate call receives Options rather than actualOptions, while the later
				// calls use actualOptions.
				PictureData sourceData = GpuInfo.GpuInput ? Source : Source.Relocate(PictureLocation.Gpu, true, true, Options);

				double minValue, maxValue;
				// The range is read from the GPU-resident picture and widened to double whatever
				// the bit depth, so a single Normalize overload takes it.
				sourceData.GetMinMaxValues(out minValue, out maxValue, actualOptions);
				sourceData.Normalize(Target, minValue, maxValue, actualOptions);

				// As in ClampValues, only the relocated temporary is copied into Target and then
				// disposed.
				if (!GpuInfo.GpuInput)
				{
					sourceData.CopyTo(Target, actualOptions);
					sourceData.Dispose(actualOptions);
				}
			}
		}
    }
}
