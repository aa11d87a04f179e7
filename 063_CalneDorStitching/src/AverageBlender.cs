/*
 * Blends an image into a stitching canvas pixel by pixel: each canvas channel becomes image times
 * alpha plus canvas times one minus alpha, with alpha read from channel 0 of the blend mask.
 * BlendImages takes the GPU path when processingInfo has a device, launching the kernel that
 * matches the bit depth. Otherwise it runs CPU loops over overlapBounds. The 8-bit and 16-bit
 * forms treat alpha as a fraction of the full integer range and divide back down, while the 32-bit
 * form uses alpha directly as a fraction. The canvas is updated in place; the image and mask are
 * only read.
 */
using Cudafy;
using Cudafy.Host;

using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;

namespace CalneDor.Stitching
{
   public sealed class AverageBlender : Blender
   {
      public AverageBlender()
      {
      }

      /// <summary>
      /// Both GPU and CPU processing are permitted, matching the two paths in BlendImages.
      /// </summary>
      protected override ProcessingModes AllowedProcessingModes
      {
         get
         {
            return ProcessingModes.Gpu | ProcessingModes.Cpu;
         }
      }

      protected override void BlendImages(int nodeIndex, BlenderData data, SpatialPicture pictureImage, SpatialPicture pictureCanvas, SpatialPicture pictureLabelMask, SpatialPicture pictureBlendMask,
                                          IntegerBounds overlapBounds, ProcessingOptions processingOptions, GpuProcessingInfo processingInfo)
      {
         // A device means the work runs on the GPU; the method returns after the launch, so the
         // CPU loops are skipped.
         if (processingInfo.Device != null)
         {
            GpuProvider.Launch(processingOptions, processingInfo, delegate
                                                                  {
                                                                     // The launch grid is requested from the full image
                                                                     // width and height, and the kernels take no
                                                                     // overlapBounds. The GPU path therefore blends
                                                                     // across the whole image extent and every channel,
                                                                     // not only the overlap and the first three channels.
                                                                     GpuLaunchInfo launchInfo = processingInfo.GetLaunchInfo(pictureImage.Width, pictureImage.Height);

                                                                     // Each case casts Data to the element type of that
                                                                     // depth and launches the matching kernel; a depth
                                                                     // outside these three launches nothing.
                                                                     switch (pictureImage.BitDepth)
                                                                     {
                                                                        case BitDepth.Bpp8:
                                                                           {
                                                                              processingInfo.Device.Gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelAverageBlenderBlendImages8,
                                                                                 (byte[,,])pictureImage.Data, (byte[,,])pictureCanvas.Data, (byte[,,])pictureBlendMask.Data);

                                                                              break;
                                                                           }

                                                                        case BitDepth.Bpp16:
                                                                           {
                                                                              processingInfo.Device.Gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelAverageBlenderBlendImages16,
                                                                                 (ushort[,,])pictureImage.Data, (ushort[,,])pictureCanvas.Data, (ushort[,,])pictureBlendMask.Data);

                                                                              break;
                                                                           }

                                                                        case BitDepth.Bpp32:
                                                                           {
                                                                              processingInfo.Device.Gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelAverageBlenderBlendImages32,
                                                                                 (float[,,])pictureImage.Data, (float[,,])pictureCanvas.Data, (float[,,])pictureBlendMask.Data);

                                                                              break;
                                                                           }
                                                                     }
                                                                  });

            return;
         }

         // CPU path: no case matches other bit depths, so for them the canvas is left unchanged.
         switch (pictureImage.BitDepth)
         {
            case BitDepth.Bpp8:
               {
                  byte[,,] dataImage = (byte[,,])pictureImage.Data;
                  byte[,,] dataCanvas = (byte[,,])pictureCanvas.Data;
                  byte[,,] dataBlendMask = (byte[,,])pictureBlendMask.Data;

                  // Both bounds are inclusive, so the end row and end column are blended too; only
                  // channels 0 to 2 are written.
                  for (int y = overlapBounds.Top; y <= overlapBounds.Bottom; y++)
                  {
                     for (int x = overlapBounds.Left; x <= overlapBounds.Right; x++)
                     {
                        // Alpha 255 takes the image pixel and 0 keeps the canvas. Example: image
                        // 200, canvas 100, alpha 128 gives (200*128 + 100*127)/255 = 38300/255 =
                        // 150 after integer truncation.
                        int alpha = dataBlendMask[0, y, x];
                        int revAlpha = 255 - alpha;

                        dataCanvas[0, y, x] = (byte)((dataImage[0, y, x] * alpha + dataCanvas[0, y, x] * revAlpha) / 255);
                        dataCanvas[1, y, x] = (byte)((dataImage[1, y, x] * alpha + dataCanvas[1, y, x] * revAlpha) / 255);
                        dataCanvas[2, y, x] = (byte)((dataImage[2, y, x] * alpha + dataCanvas[2, y, x] * revAlpha) / 255);
                     }
                  }

                  break;
               }

            case BitDepth.Bpp16:
               {
                  ushort[,,] dataImage = (ushort[,,])pictureImage.Data;
                  ushort[,,] dataCanvas = (ushort[,,])pictureCanvas.Data;
                  ushort[,,] dataBlendMask = (ushort[,,])pictureBlendMask.Data;

                  for (int y = overlapBounds.Top; y <= overlapBounds.Bottom; y++)
                  {
                     for (int x = overlapBounds.Left; x <= overlapBounds.Right; x++)
                     {
                        // long is needed because 65535*65535 = 4294836225 is above int.MaxValue,
                        // so an int weighted sum would overflow before the division by 65535.
                        long alpha = dataBlendMask[0, y, x];
                        long revAlpha = 65535 - alpha;

                        dataCanvas[0, y, x] = (ushort)((dataImage[0, y, x] * alpha + dataCanvas[0, y, x] * revAlpha) / 65535);
                        dataCanvas[1, y, x] = (ushort)((dataImage[1, y, x] * alpha + dataCanvas[1, y, x] * revAlpha) / 65535);
                        dataCanvas[2, y, x] = (ushort)((dataImage[2, y, x] * alpha + dataCanvas[2, y, x] * revAlpha) / 65535);
                     }
                  }

                  break;
               }

            case BitDepth.Bpp32:
               {
                  float[,,] dataImage = (float[,,])pictureImage.Data;
                  float[,,] dataCanvas = (float[,,])pictureCanvas.Data;
                  float[,,] dataBlendMask = (float[,,])pictureBlendMask.Data;

                  for (int y = overlapBounds.Top; y <= overlapBounds.Bottom; y++)
                  {
                     for (int x = overlapBounds.Left; x <= overlapBounds.Right; x++)
                     {
                        // Alpha is a fraction here: 1 takes the image, 0 keeps the canvas, and
                        // 0.25 gives a quarter image and three quarters canvas; no clamping is
                        // applied.
                        float alpha = dataBlendMask[0, y, x];
                        float revAlpha = 1 - alpha;

                        dataCanvas[0, y, x] = dataImage[0, y, x] * alpha + dataCanvas[0, y, x] * revAlpha;
                        dataCanvas[1, y, x] = dataImage[1, y, x] * alpha + dataCanvas[1, y, x] * revAlpha;
                        dataCanvas[2, y, x] = dataImage[2, y, x] * alpha + dataCanvas[2, y, x] * revAlpha;
                     }
                  }

                  break;
               }
         }
      }

      [Cudafy]
      public static void KernelAverageBlenderBlendImages8(GThread thread, byte[,,] dataImage, byte[,,] dataCanvas, byte[,,] dataBlendMask)
      {
         // Global pixel coordinates in the 2D grid: the thread index within its block plus the
         // block size times the block index.
         int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
         int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

         // Arrays are laid out as [channel, row, column], so dimension 0 is the channel count and
         // dimensions 1 and 2 are the height and width.
         int channels = dataImage.GetLength(0), height = dataImage.GetLength(1), width = dataImage.GetLength(2);

         // Threads whose coordinates fall past the image edge return, so a grid larger than the
         // image writes nothing out of range.
         if (x >= width || y >= height)
            return;

         // Same formula as the CPU path, applied to every channel of this pixel with its single
         // mask value.
         int alpha = dataBlendMask[0, y, x];
         int revAlpha = 255 - alpha;

         for (int i = 0; i < channels; ++i)
            dataCanvas[i, y, x] = (byte)((dataImage[i, y, x] * alpha + dataCanvas[i, y, x] * revAlpha) / 255);
      }

      [Cudafy]
      public static void KernelAverageBlenderBlendImages16(GThread thread, ushort[,,] dataImage, ushort[,,] dataCanvas, ushort[,,] dataBlendMask)
      {
         int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
         int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

         int channels = dataImage.GetLength(0), height = dataImage.GetLength(1), width = dataImage.GetLength(2);

         if (x >= width || y >= height)
            return;

         // long keeps the 16-bit products from overflowing, as in the CPU path.
         long alpha = dataBlendMask[0, y, x];
         long revAlpha = 65535 - alpha;

         for (int i = 0; i < channels; ++i)
            dataCanvas[i, y, x] = (ushort)((dataImage[i, y, x] * alpha + dataCanvas[i, y, x] * revAlpha) / 65535);
      }

      [Cudafy]
      public static void KernelAverageBlenderBlendImages32(GThread thread, float[,,] dataImage, float[,,] dataCanvas, float[,,] dataBlendMask)
      {
         int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
         int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

         int channels = dataImage.GetLength(0), height = dataImage.GetLength(1), width = dataImage.GetLength(2);

         if (x >= width || y >= height)
            return;

         // Fractional alpha as in the CPU 32-bit path, with no division.
         float alpha = dataBlendMask[0, y, x];
         float revAlpha = 1 - alpha;

         for (int i = 0; i < channels; ++i)
            dataCanvas[i, y, x] = dataImage[i, y, x] * alpha + dataCanvas[i, y, x] * revAlpha;
      }
   }
}
