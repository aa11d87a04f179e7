/*
 * Rescales picture data on a GPU by a scale and an offset. Execute computes launch dimensions for
 * SizeX by SizeY, copies the source to the GPU unless it is already there, uploads Scale and
 * Offset as a two-element buffer, and launches the kernel for the source's 8, 16 or 32-bit depth,
 * writing into Target. It then frees that buffer and any source copy it made.
 */
using System;
using CalneDor.Base.ColorManagement;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Provides picture data on host or GPU devices.
    /// </summary>
    public sealed partial class PictureData
    {
        /// <summary>
        /// Holds every input of one scale-offset operation; all fields must be set before Execute
        /// runs.
        /// </summary>
        private sealed class ScaleOffsetContext
        {
            public GpuProcessingInfo GpuInfo;
            public int SizeX;
            public int SizeY;
            public PictureData Source;
            public PictureData Target;
            public double Scale;
            public double Offset;
            public ProcessingOptions Options;

            public void Execute()
            {
                // Both the relocation and the final disposal use these unlocked options.
                var unlockedOptions = Options.WithoutLock();
                var processingInfo = GpuInfo.GetLaunchInfo(SizeX, SizeY);

                // When the input is not already on the GPU, a temporary GPU copy is made and owned
                // by this method.
                var sourceData = GpuInfo.GpuInput
                    ? Source
                    : Source.Relocate(PictureLocation.Gpu, true, true, unlockedOptions);

                var gpu = GpuInfo.Device.Gpu;

                if (Source.BitDepth == BitDepth.Bpp64)
                {
                    Checks.CheckGpuDoublePrecision();
                }
                else
                {
                    // The two-element device buffer carries Scale and Offset narrowed to
                    // float, so the kernels see single-precision values even for Bpp32 data.
                    var scaleOffset = gpu.CopyToDevice(new[] { (float)Scale, (float)Offset });

                    // Each case casts Source and Target data to the same element type, so Target
                    // must share Source's bit depth or the cast throws.
                    switch (Source.BitDepth)
                    {
                        case BitDepth.Bpp8:
                            gpu.Launch(processingInfo.BlocksPerGrid, processingInfo.ThreadsPerBlock, KernelPictureDataScaleOffset8,
                                (Byte[,,])sourceData.Data, (Byte[,,])Target.Data, scaleOffset);

                            break;

                        case BitDepth.Bpp16:
                            gpu.Launch(processingInfo.BlocksPerGrid, processingInfo.ThreadsPerBlock, KernelPictureDataScaleOffset16,
                                (UInt16[,,])sourceData.Data, (UInt16[,,])Target.Data, scaleOffset);
                            break;

                        case BitDepth.Bpp32:
                            gpu.Launch(processingInfo.BlocksPerGrid, processingInfo.ThreadsPerBlock, KernelPictureDataScaleOffset32,
                                (Single[,,])sourceData.Data, (Single[,,])Target.Data, scaleOffset);
                            break;
                    }

                    gpu.Free(scaleOffset);
                }

                // Disposes only the temporary copy; a source already on the GPU stays with the
                // caller.
                if (!GpuInfo.GpuInput) sourceData.Dispose(unlockedOptions);
            }
        }
    }
}
