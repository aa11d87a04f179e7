/*
 * Builds a distance-based blend mask on the GPU for one overlap rectangle. DistanceMaskGpuJob
 * carries the pictures and bounds and allocates two float maps the size of the overlap. One kernel
 * fills those maps from the label mask, then one of six per-pixel kernels runs, chosen by seam or
 * transition mode and by the blend mask's bit depth. Each kernel reads the maps in overlap-local
 * coordinates, and reads the label and blend masks at the same pixel shifted by the overlap's left
 * and top. InitializeDistanceMaps must run before either update method, and Dispose2 releases the
 * two maps afterwards.
 */
namespace CalneDor.Stitching {
    using System;

    using CalneDor.Core;
    using CalneDor.Core.Gpu;
    using CalneDor.Core.Jobs;

    using CalneDor.Base;
    using CalneDor.Base.Pictures;
    using CalneDor.Base.ColorManagement;

    using Cudafy;
    using Cudafy.Host;

    public sealed partial class DistanceMaskMaker {

			/// <summary>
			/// Added to the denominator of the transition ratio so that a pixel at distance zero
			/// from both sides divides by a small positive number instead of zero. The CPU path in
			/// UpdateBlendMask uses the same constant.
			/// </summary>
			private const Single TransitionEpsilon = 1e-05F;
				
			/// <summary>
			/// Seeds the two maps per pixel. Labels 0xCCCC and 0xFFFF get distance 0 in the image
			/// map and the maximum in the canvas map, labels 0x3333 and 0x6666 get the reverse, and
			/// every other label starts at the maximum in both. offset[0] is the overlap's left and
			/// offset[1] its top.
			/// </summary>
			[Cudafy]
			public static void KernelDistanceMaskMakerInitializeDistanceMaps(GThread thread, 
				ushort[,,] dataLabelMask, 
				float[,,] dataDistanceMapImage, 
				float[,,] dataDistanceMapCanvas, 
				int[] offset, 
				float[] distanceMaximum) {

				int x, y;
				// One thread per overlap pixel: x and y come from block and thread indices, and
				// threads in partly filled edge blocks fall outside the map and do nothing.
				x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
				if (x < (int)dataDistanceMapImage.GetLength(2)) {
					y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
					if (y < (int)dataDistanceMapImage.GetLength(1)) {

						// The label is read at the shifted picture position while the maps are
						// written at the local position, so the overlap rectangle must lie inside
						// the label mask.
						switch (dataLabelMask[0, y + offset[1], x + offset[0]]) { 
							
							case 0xCCCC:
							case 0xFFFF:
								dataDistanceMapImage[0, y, x] = 0.0F;
								dataDistanceMapCanvas[0, y, x] = distanceMaximum[0];
								break;

							case 0x3333:
							case 0x6666:
								dataDistanceMapImage[0, y, x] = distanceMaximum[0];
								dataDistanceMapCanvas[0, y, x] = 0.0F;
								break;
							
							default:
								dataDistanceMapImage[0, y, x] = distanceMaximum[0];
								dataDistanceMapCanvas[0, y, x] = distanceMaximum[0];
								break;	
						}
					}
				}
			}

			/// <summary>
			/// Hard seam for 8-bit masks. Label 0x9999 gets 255 only where the image distance is
			/// strictly smaller than the canvas distance, so ties give 0. Labels 0xCCCC and 0xFFFF
			/// get 255 and all other labels get 0. Only the overlap rectangle of the blend mask is
			/// written.
			/// </summary>
			public static void KernelDistanceMaskMakerUpdateBlendMaskSeam8(GThread thread,
				ushort[,,] dataLabelMask, 
				float[,,] dataDistanceMapImage,
				float[,,] dataDistanceMapCanvas,
				byte[,,] dataBlendMask, 
				int[] offset) {

				int x, y;
				x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
				if (x < (int)dataDistanceMapImage.GetLength(2)) {
					y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
					if (y < (int)dataDistanceMapImage.GetLength(1)) {
						
						// u and v are the picture coordinates of local pixel (x, y); the label and
						// blend masks are indexed with u and v, the distance maps with x and y.
						int u = x + offset[0];
						int v = y + offset[1];

						switch (dataLabelMask[0, v, u]) {

							case 0x9999:
								dataBlendMask[0, v, u] = 
									dataDistanceMapImage[0, y, x] < dataDistanceMapCanvas[0, y, x] ? (byte)255 : (byte)0;
								break;

							case 0xCCCC:
							case 0xFFFF:								
								dataBlendMask[0, v, u] = (byte)255;
								break;

							default:
								dataBlendMask[0, v, u] = (byte)0;
								break;
						}
					}
				}
			}

			/// <summary>
			/// Same decisions as the 8-bit seam kernel, written as 65535 or 0 into a 16-bit mask.
			/// </summary>
			public static void KernelDistanceMaskMakerUpdateBlendMaskSeam16(GThread thread,
				ushort[,,] dataLabelMask, 
				float[,,] dataDistanceMapImage,
				float[,,] dataDistanceMapCanvas,
				ushort[,,] dataBlendMask, 
				int[] offset) {

				int x, y;
				x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
				if (x < (int)dataDistanceMapImage.GetLength(2)) {
					y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
					if (y < (int)dataDistanceMapImage.GetLength(1)) {
						
						int u = x + offset[0];
						int v = y + offset[1];

						switch (dataLabelMask[0, v, u]) {

							case 0x9999:
								dataBlendMask[0, v, u] = 
									dataDistanceMapImage[0, y, x] < dataDistanceMapCanvas[0, y, x] ? (ushort)65535 : (ushort)0;
								break;

							case 0xCCCC:
							case 0xFFFF:								
								dataBlendMask[0, v, u] = (ushort)65535;
								break;

							default:
								dataBlendMask[0, v, u] = (ushort)0;
								break;
						}
					}
				}
			}

			/// <summary>
			/// Same decisions again, written as 1.0 or 0.0 into a float mask.
			/// </summary>
			public static void KernelDistanceMaskMakerUpdateBlendMaskSeam32(GThread thread,
				ushort[,,] dataLabelMask, 
				float[,,] dataDistanceMapImage,
				float[,,] dataDistanceMapCanvas,
				float[,,] dataBlendMask, 
				int[] offset) {

				int x, y;
				x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
				if (x < (int)dataDistanceMapImage.GetLength(2)) {
					y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
					if (y < (int)dataDistanceMapImage.GetLength(1)) {
						
						int u = x + offset[0];
						int v = y + offset[1];

						switch (dataLabelMask[0, v, u]) {

							case 0x9999:
								dataBlendMask[0, v, u] = 
									dataDistanceMapImage[0, y, x] < dataDistanceMapCanvas[0, y, x] ? 1.0F : 0.0F;
								break;

							case 0xCCCC:
							case 0xFFFF:								
								dataBlendMask[0, v, u] = 1.0F;
								break;

							default:
								dataBlendMask[0, v, u] = 0.0F;
								break;
						}
					}
				}
			}

			/// <summary>
			/// Soft transition for 8-bit masks. For label 0x9999 the weight falls as the image
			/// distance grows relative to the canvas distance, and is scaled to 0..255 and rounded.
			/// Labels 0xCCCC and 0xFFFF get 255 and all other labels get 0.
			/// </summary>
			public static void KernelDistanceMaskMakerUpdateBlendMaskTransition8(GThread thread,
				ushort[,,] dataLabelMask, 
				float[,,] dataDistanceMapImage,
				float[,,] dataDistanceMapCanvas,
				byte[,,] dataBlendMask, 
				int[] offset) {

				int x, y;
				x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
				if (x < (int)dataDistanceMapImage.GetLength(2)) {
					y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
					if (y < (int)dataDistanceMapImage.GetLength(1)) {

						int u = x + offset[0];
						int v = y + offset[1];
						
						switch (dataLabelMask[0, v, u]) {
							
							case 0x9999:
								float distanceImageValue = dataDistanceMapImage[0, y, x];
								float distanceCanvasValue = dataDistanceMapCanvas[0, y, x];
								// With non-negative distances the ratio lies in [0, 1). Example:
								// image distance 3 and canvas distance 1 give 3 / 4.00001 ≈ 0.75,
								// so the mask value is round(255 − 191.25) = 64.
								float transition = distanceImageValue / (distanceImageValue + distanceCanvasValue + TransitionEpsilon);
								dataBlendMask[0, v, u] = (byte)GMath.Round(255.0F - transition * 255.0F);
								break;

							case 0xCCCC:
							case 0xFFFF:
								dataBlendMask[0, v, u] = (byte)255;
								break;

							default:
								dataBlendMask[0, v, u] = (byte)0;
								break;
						}
					}
				}
			}

			/// <summary>
			/// 16-bit form of the transition kernel; the same example yields round(65535 − 0.75 ×
			/// 65535) ≈ 16384.
			/// </summary>
			public static void KernelDistanceMaskMakerUpdateBlendMaskTransition16(GThread thread,
				ushort[,,] dataLabelMask, 
				float[,,] dataDistanceMapImage,
				float[,,] dataDistanceMapCanvas,
				ushort[,,] dataBlendMask, 
				int[] offset) {

				int x, y;
				x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
				if (x < (int)dataDistanceMapImage.GetLength(2)) {
					y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
					if (y < (int)dataDistanceMapImage.GetLength(1)) {

						int u = x + offset[0];
						int v = y + offset[1];
						
						switch (dataLabelMask[0, v, u]) {
							
							case 0x9999:
								float distanceImageValue = dataDistanceMapImage[0, y, x];
								float distanceCanvasValue = dataDistanceMapCanvas[0, y, x];
								float transition = distanceImageValue / (distanceImageValue + distanceCanvasValue + TransitionEpsilon);
								dataBlendMask[0, v, u] = (ushort)GMath.Round(65535.0F - transition * 65535.0F);
								break;

							case 0xCCCC:
							case 0xFFFF:
								dataBlendMask[0, v, u] = (ushort)65535;
								break;

							default:
								dataBlendMask[0, v, u] = (ushort)0;
								break;
						}
					}
				}
			}

			/// <summary>
			/// Float form of the transition kernel: the weight 1 − ratio is stored unscaled and
			/// unrounded, about 0.25 in the example above.
			/// </summary>
			public static void KernelDistanceMaskMakerUpdateBlendMaskTransition32(GThread thread,
				ushort[,,] dataLabelMask, 
				float[,,] dataDistanceMapImage,
				float[,,] dataDistanceMapCanvas,
				float[,,] dataBlendMask, 
				int[] offset) {

				int x, y;
				x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
				if (x < (int)dataDistanceMapImage.GetLength(2)) {
					y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
					if (y < (int)dataDistanceMapImage.GetLength(1)) {

						int u = x + offset[0];
						int v = y + offset[1];
						
						switch (dataLabelMask[0, v, u]) {
							
							case 0x9999:
								float distanceImageValue = dataDistanceMapImage[0, y, x];
								float distanceCanvasValue = dataDistanceMapCanvas[0, y, x];
								float transition = distanceImageValue / (distanceImageValue + distanceCanvasValue + TransitionEpsilon);
								dataBlendMask[0, v, u] = 1.0F - transition;
								break;

							case 0xCCCC:
							case 0xFFFF:
								dataBlendMask[0, v, u] = 1.0F;
								break;

							default:
								dataBlendMask[0, v, u] = 0.0F;
								break;
						}
					}
				}
			}

			/// <summary>
			/// Per-call state for the GPU path. The caller fills Options, Width, Height,
			/// MaximumDistance, LabelMask, BlendMask, Bounds and GpuInfo. InitializeDistanceMaps
			/// creates the two distance maps and Dispose2 disposes them, while the label and blend
			/// masks are never disposed by the job.
			/// </summary>
			private sealed class DistanceMaskGpuJob {
				public ProcessingOptions Options;
				public Int32 Width;
				public Int32 Height;
				public Single MaximumDistance;
				public SpatialPicture DistanceMapImage;
				public SpatialPicture DistanceMapCanvas;
				public SpatialPicture LabelMask;
				public SpatialPicture BlendMask;
				public IntegerBounds Bounds;
				public GpuProcessingInfo GpuInfo;

				public void InitializeDistanceMaps() {
					GpuDevice device = GpuInfo.Device;

					// Both maps cover only the overlap, Width by Height, as one-channel 32-bit
					// pictures on the job's device, matching the float arrays the kernels take.
					DistanceMapImage = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp32, Width, Height, device, Options);
					DistanceMapCanvas = new SpatialPicture(ColorSpace.Gray, BitDepth.Bpp32, Width, Height, device, Options);

					GpuLaunchInfo launchInfo = GpuInfo.GetLaunchInfo(Width, Height);

					// Offset and maximum are handed to the kernel as small device arrays and freed
					// again right after the launch call.
					Int32[] offset = device.Gpu.CopyToDevice(new Int32[] { Bounds.Left, Bounds.Top });
					Single[] distanceMaximum = device.Gpu.CopyToDevice(new Single[] { MaximumDistance });

					device.Gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock,
						new Action<GThread, UInt16[,,], Single[,,], Single[,,], Int32[], Single[]>(KernelDistanceMaskMakerInitializeDistanceMaps),
						(UInt16[,,])LabelMask.Data, (Single[,,])DistanceMapImage.Data, (Single[,,])DistanceMapCanvas.Data, offset, distanceMaximum);

					device.Gpu.Free(offset);
					device.Gpu.Free(distanceMaximum);
				}

				/// <summary>
				/// Runs the transition kernel that matches the blend mask's bit depth over the
				/// overlap. It reads the distance maps, so InitializeDistanceMaps must have run
				/// first. For any bit depth other than 8, 16 or 32 no kernel runs and the mask
				/// stays unchanged, though the offset is still freed.
				/// </summary>
				public void UpdateBlendMask() {
					GPGPU gpu = GpuInfo.Device.Gpu;
					GpuLaunchInfo launchInfo = GpuInfo.GetLaunchInfo(Width, Height);

					Int32[] offset = gpu.CopyToDevice(new Int32[] { Bounds.Left, Bounds.Top });

					switch (BlendMask.BitDepth) {
						case BitDepth.Bpp8:
							gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock,
								new Action<GThread, UInt16[,,], Single[,,], Single[,,], Byte[,,], Int32[]>(KernelDistanceMaskMakerUpdateBlendMaskTransition8),
								(UInt16[,,])LabelMask.Data, (Single[,,])DistanceMapImage.Data, (Single[,,])DistanceMapCanvas.Data, (Byte[,,])BlendMask.Data, offset);
							break;

						case BitDepth.Bpp16:
							gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock,
								new Action<GThread, UInt16[,,], Single[,,], Single[,,], UInt16[,,], Int32[]>(KernelDistanceMaskMakerUpdateBlendMaskTransition16),
								(UInt16[,,])LabelMask.Data, (Single[,,])DistanceMapImage.Data, (Single[,,])DistanceMapCanvas.Data, (UInt16[,,])BlendMask.Data, offset);
							break;

						case BitDepth.Bpp32:
							gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock,
								new Action<GThread, UInt16[,,], Single[,,], Single[,,], Single[,,], Int32[]>(KernelDistanceMaskMakerUpdateBlendMaskTransition32),
								(UInt16[,,])LabelMask.Data, (Single[,,])DistanceMapImage.Data, (Single[,,])DistanceMapCanvas.Data, (Single[,,])BlendMask.Data, offset);
							break;
					}

					gpu.Free(offset);
				}

				/// <summary>
				/// Same dispatch as UpdateBlendMask but with the hard-seam kernels, used when
				/// transition mode is off.
				/// </summary>
				public void UpdateSeamBlendMask() {
					GPGPU gpu = GpuInfo.Device.Gpu;
					GpuLaunchInfo launchInfo = GpuInfo.GetLaunchInfo(Width, Height);

					Int32[] offset = gpu.CopyToDevice(new Int32[] { Bounds.Left, Bounds.Top });

					switch (BlendMask.BitDepth) {
						case BitDepth.Bpp8:
							gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock,
								new Action<GThread, UInt16[,,], Single[,,], Single[,,], Byte[,,], Int32[]>(KernelDistanceMaskMakerUpdateBlendMaskSeam8),
								(UInt16[,,])LabelMask.Data, (Single[,,])DistanceMapImage.Data, (Single[,,])DistanceMapCanvas.Data, (Byte[,,])BlendMask.Data, offset);
							break;

						case BitDepth.Bpp16:
							gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock,
								new Action<GThread, UInt16[,,], Single[,,], Single[,,], UInt16[,,], Int32[]>(KernelDistanceMaskMakerUpdateBlendMaskSeam16),
								(UInt16[,,])LabelMask.Data, (Single[,,])DistanceMapImage.Data, (Single[,,])DistanceMapCanvas.Data, (UInt16[,,])BlendMask.Data, offset);
							break;

						case BitDepth.Bpp32:
							gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock,
								new Action<GThread, UInt16[,,], Single[,,], Single[,,], Single[,,], Int32[]>(KernelDistanceMaskMakerUpdateBlendMaskSeam32),
								(UInt16[,,])LabelMask.Data, (Single[,,])DistanceMapImage.Data, (Single[,,])DistanceMapCanvas.Data, (Single[,,])BlendMask.Data, offset);
							break;
					}

					gpu.Free(offset);
				}

				/// <summary>
				/// Releases the two distance maps through the processing options, so they must not
				/// be used afterwards; LabelMask and BlendMask are left alone.
				/// </summary>
				public void Dispose2() {
					DistanceMapImage.Dispose(Options);
					DistanceMapCanvas.Dispose(Options);
				}
			}
	}
}
