/*
 * Fills a blend mask from a label mask inside an overlap rectangle using a fixed lookup. Each
 * pixel's label in channel 0 selects full weight, half weight or zero, written in the blend mask's
 * bit depth. UpdateBlendMask chooses the path: when the processing info marks the input as on the
 * GPU, it copies the bounds to the device and launches the kernel for that depth. Otherwise it
 * runs the same lookup in nested loops on the host. The host loops and the three kernels repeat
 * one mapping, so a change to it must be made in all four places; pixels outside the rectangle are
 * never written.
 */
using System;
using Cudafy;
using Cudafy.Host;
using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;

namespace CalneDor.Stitching
{
  public sealed class ConstantMaskMaker : MaskMaker
  {
    #region Fields

    /// <summary>
    /// Labels are matched by exact equality. Source and source-in-blending-zone both give full
    /// weight, outside-blending-zone gives half weight, and every other label gives zero.
    /// </summary>
    private const ushort LabelValueSource = 65535;
    private const ushort LabelValueSourceInBlendingZone = 52428;
    private const ushort LabelValueSourceOutsideBlendingZone = 39321;

    #endregion

    #region Properties

    /// <summary>
    /// Declares the processing modes this maker accepts as a flag combination: CPU, GPU and running
    /// without licensing.
    /// </summary>
    protected override ProcessingModes AllowedProcessingModes
    { 
      get
      {
        return ProcessingModes.CPU | ProcessingModes.WithoutLicensing | 
          ProcessingModes.GraphicsProcessingUnit;
      }
    }

    #endregion

    #region Methods

    protected override void UpdateBlendMask(object data, int nodeIndex, int componentIndex, 
      SpatialPicture pictureImage, SpatialPicture pictureCanvas, 
      SpatialPicture pictureLabelMask, SpatialPicture pictureBlendMask, 
      IntegerBounds overlapBounds,
      ProcessingOptions processingOptions, GpuProcessingInfo processingInfo)
    {
      // On this branch the label and blend data are passed straight to the kernels as device
      // arrays; the host branch instead casts them to managed arrays and indexes them directly.
      if (processingInfo.GpuInput)
      {
        GpuProcessingInfo processingInfoLocal = processingInfo;
        // The GPU work is wrapped in a delegate and handed to GpuProvider.Launch together with the
        // options and processing info; the delegate captures the pictures and the overlap bounds.
        Action action = delegate
          {
            GPGPU gpu = processingInfoLocal.Device.Gpu;
            // The grid is sized to the whole blend mask, not to the overlap. Threads that land
            // past the rectangle's right or bottom edge return in the kernel without writing.
            GpuLaunchInfo launchInfo = processingInfoLocal.GetLaunchInfo(
              pictureBlendMask.Width, pictureBlendMask.Height);

            // The kernels read this array by index: 0 offsets x, 1 offsets y, and 2 and 3 are the
            // inclusive x and y limits.
            int[] bounds = gpu.CopyToDevice<int>(overlapBounds.ToArray());

            // A bit depth outside these three cases launches nothing and leaves the blend mask as
            // it was.
            switch (pictureBlendMask.BitDepth)
            {
              case BitDepth.Bpp8:
                gpu.Launch<ushort[,,], byte[,,], int[]>(launchInfo.BlocksPerGrid, 
                  launchInfo.ThreadsPerBlock,
                  KernelConstantMaskMakerUpdateBlendMask8,
                  (ushort[,,])pictureLabelMask.Data, 
                  (byte[,,])pictureBlendMask.Data, bounds);
                break;

              case BitDepth.Bpp16:
                gpu.Launch<ushort[,,], ushort[,,], int[]>(launchInfo.BlocksPerGrid, 
                  launchInfo.ThreadsPerBlock,
                  KernelConstantMaskMakerUpdateBlendMask16,
                  (ushort[,,])pictureLabelMask.Data, 
                  (ushort[,,])pictureBlendMask.Data, bounds);
                break;

              case BitDepth.Bpp32:
                gpu.Launch<ushort[,,], float[,,], int[]>(launchInfo.BlocksPerGrid,
                  launchInfo.ThreadsPerBlock,
                  KernelConstantMaskMakerUpdateBlendMask32,
                  (ushort[,,])pictureLabelMask.Data,
                  (float[,,])pictureBlendMask.Data, bounds);
                break;
            }

            // Releases the device copy of the bounds once, after the switch, whichever case ran.
            gpu.Free(bounds);
          };

        GpuProvider.Launch(ProcessingOptions, processingInfo, action);
      }
      else
      {
        // The label mask is always read as 16-bit, and only channel 0 is read.
        ushort[,,] dataLabelMask = (ushort[,,])pictureLabelMask.Data;

        switch (pictureBlendMask.BitDepth)
        {
          case BitDepth.Bpp8:
            byte[,,] dataBlendMask8 = (byte[,,])pictureBlendMask.Data;

            // Both ends of the bounds are inclusive: Top 10 and Bottom 12 visit rows 10, 11 and
            // 12, and the columns are handled the same way.
            for (int i = overlapBounds.Top; i <= overlapBounds.Bottom; i++)
            {
              for (int j = overlapBounds.Left; j <= overlapBounds.Right; j++)
              {
                ushort pixelLabelMask = dataLabelMask[0, i, j];

                switch (pixelLabelMask)
                {
                  case LabelValueSource:
                  case LabelValueSourceInBlendingZone:
                    dataBlendMask8[0, i, j] = byte.MaxValue;
                    break;

                  case LabelValueSourceOutsideBlendingZone:
                    // Half weight in 8 bits is 127, which is 255 / 2 rounded down.
                    dataBlendMask8[0, i, j] = 127;
                    break;

                  default:
                    dataBlendMask8[0, i, j] = 0;
                    break;
                }
              }
            }

            break;

          case BitDepth.Bpp16:
            ushort[,,] dataBlendMask16 = (ushort[,,])pictureBlendMask.Data;

            for (int i = overlapBounds.Top; i <= overlapBounds.Bottom; i++)
            {
              for (int j = overlapBounds.Left; j <= overlapBounds.Right; j++)
              {
                ushort pixelLabelMask = dataLabelMask[0, i, j];

                switch (pixelLabelMask)
                {
                  case LabelValueSource:
                  case LabelValueSourceInBlendingZone:
                    dataBlendMask16[0, i, j] = ushort.MaxValue;
                    break;

                  case LabelValueSourceOutsideBlendingZone:
                    // Integer division gives 65535 / 2 = 32767, half of full weight rounded down.
                    dataBlendMask16[0, i, j] = UInt16.MaxValue / 2;
                    break;

                  default:
                    dataBlendMask16[0, i, j] = 0;
                    break;
                }
              }
            }

            break;

          case BitDepth.Bpp32:
            float[,,] dataBlendMask32 = (float[,,])pictureBlendMask.Data;

            for (int i = overlapBounds.Top; i <= overlapBounds.Bottom; i++)
            {
              for (int j = overlapBounds.Left; j <= overlapBounds.Right; j++)
              {
                ushort pixelLabelMask = dataLabelMask[0, i, j];

                switch (pixelLabelMask)
                {
                  case LabelValueSource:
                  case LabelValueSourceInBlendingZone:
                    dataBlendMask32[0, i, j] = 1.0f;
                    break;

                  case LabelValueSourceOutsideBlendingZone:
                    // The float path uses exactly 0.5 and 1.0, so no rounding occurs.
                    dataBlendMask32[0, i, j] = 0.5f;
                    break;

                  default:
                    dataBlendMask32[0, i, j] = 0.0f;
                    break;
                }
              }
            }

            break;
        }
      }
    }

    /// <summary>
    /// Each GPU thread handles one pixel. Its global x and y are shifted by the rectangle's left
    /// and top, and it returns if either shifted value passes the inclusive right or bottom limit.
    /// Example: left 100 and right 149 means threads with x 0 to 49 write columns 100 to 149, and
    /// threads with x 50 and above exit. The label-to-weight mapping matches the host 8-bit loop,
    /// writing 255, 127 or 0.
    /// </summary>
    [Cudafy]
    public static void KernelConstantMaskMakerUpdateBlendMask8(GThread thread,
      ushort[,,] dataLabelMask, byte[,,] dataBlendMask, int[] bounds)
    {
      int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
      int dataOffsetX = x + bounds[0];

      int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
      int dataOffsetY = y + bounds[1];

      // Only the upper limits need checking, because thread indices are never negative and so an
      // offset can never fall below left or top.
      if (dataOffsetX > bounds[2] || dataOffsetY > bounds[3])
      {
        return;
      }

      ushort pixelLabelMask = dataLabelMask[0, dataOffsetY, dataOffsetX];

      switch (pixelLabelMask)
      {
        case LabelValueSource:
        case LabelValueSourceInBlendingZone:
          dataBlendMask[0, dataOffsetY, dataOffsetX] = byte.MaxValue;

          return;
        
        case LabelValueSourceOutsideBlendingZone:
          dataBlendMask[0, dataOffsetY, dataOffsetX] = 127;
          
          return;

        default:
          dataBlendMask[0, dataOffsetY, dataOffsetX] = 0;
          
          return;
      }
    }

    /// <summary>
    /// This kernel indexes and tests bounds the same way as the 8-bit kernel but writes 16-bit
    /// weights: 65535 for full, 32767 for half and 0 for any other label, matching the host 16-bit
    /// loop.
    /// </summary>
    [Cudafy]
    public static void KernelConstantMaskMakerUpdateBlendMask16(GThread thread,
      ushort[,,] dataLabelMask, ushort[,,] dataBlendMask, int[] bounds)
    {
      int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
      int dataOffsetX = x + bounds[0];

      int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
      int dataOffsetY = y + bounds[1];

      if (dataOffsetX > bounds[2] || dataOffsetY > bounds[3])
      {
        return;
      }

      ushort pixelLabelMask = dataLabelMask[0, dataOffsetY, dataOffsetX];

      switch (pixelLabelMask)
      {
        case LabelValueSource:
        case LabelValueSourceInBlendingZone:
          dataBlendMask[0, dataOffsetY, dataOffsetX] = ushort.MaxValue;

          return;

        case LabelValueSourceOutsideBlendingZone:
          dataBlendMask[0, dataOffsetY, dataOffsetX] = UInt16.MaxValue / 2;

          return;

        default:
          dataBlendMask[0, dataOffsetY, dataOffsetX] = 0;

          return;
      }
    }

    /// <summary>
    /// This kernel uses the same indexing and bounds test but writes float weights of 1.0, 0.5 or
    /// 0.0, matching the host 32-bit loop.
    /// </summary>
    [Cudafy]
    public static void KernelConstantMaskMakerUpdateBlendMask32(GThread thread,
      ushort[,,] dataLabelMask, float[,,] dataBlendMask, int[] bounds)
    {
      int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
      int dataOffsetX = x + bounds[0];

      int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
      int dataOffsetY = y + bounds[1];

      if (dataOffsetX > bounds[2] || dataOffsetY > bounds[3])
      {
        return;
      }

      ushort pixelLabelMask = dataLabelMask[0, dataOffsetY, dataOffsetX];

      switch (pixelLabelMask)
      {
        case LabelValueSource:
        case LabelValueSourceInBlendingZone:
          dataBlendMask[0, dataOffsetY, dataOffsetX] = 1.0f;

          return;

        case LabelValueSourceOutsideBlendingZone:
          dataBlendMask[0, dataOffsetY, dataOffsetX] = 0.5f;

          return;

        default:
          dataBlendMask[0, dataOffsetY, dataOffsetX] = 0.0f;

          return;
      }
    }

    #endregion
  }
}
