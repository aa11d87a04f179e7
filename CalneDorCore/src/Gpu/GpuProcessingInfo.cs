using System;
using Cudafy;

namespace CalneDor.Core.Gpu
{
    /// <summary>
    /// The provider's decision for one run: whether the GPU is used, on which device, whether the
    /// input already lies there or must be copied there first.
    /// </summary>
    public sealed class GpuProcessingInfo
    {
        /// <summary>Threads of a block at most.</summary>
        private const int MaximumThreadsPerBlock = 256;

        /// <summary>Registers of a block.</summary>
        private const int RegistersPerBlock = 32768;

        internal GpuProcessingInfo(GpuDevice device, bool gpuInput)
        {
            Device = device;
            GpuInput = device != null && gpuInput;
            PictureProcessor = new GpuPictureProcessor();
        }

        public bool UseGpu
        {
            get { return Device != null; }
        }

        /// <summary>Whether the input already lies on the device.</summary>
        public bool GpuInput { get; private set; }

        /// <summary>Whether the input must be copied to the device before the run.</summary>
        public bool ConvertInput
        {
            get { return UseGpu && !GpuInput; }
        }

        /// <summary>The device chosen, or null when the run stays on the host.</summary>
        public GpuDevice Device { get; private set; }

        /// <summary>The device-side picture operations.</summary>
        public GpuPictureProcessor PictureProcessor { get; private set; }

        /// <summary>Launch sizes for a one-dimensional range of <paramref name="width"/> items.</summary>
        public GpuLaunchInfo GetLaunchInfo(int width)
        {
            Checks.CheckTrue(width > 0);
            int threads = Math.Min(MaximumThreadsPerBlock, width);
            return new GpuLaunchInfo(new dim3((width + threads - 1) / threads), new dim3(threads));
        }

        /// <summary>
        /// Launch sizes for a <paramref name="width"/> × <paramref name="height"/> range; a kernel's
        /// <paramref name="registerCount"/> per thread can make the blocks smaller.
        /// </summary>
        public GpuLaunchInfo GetLaunchInfo(int width, int height, byte registerCount = 0)
        {
            Checks.CheckTrue(width > 0);
            Checks.CheckTrue(height > 0);
            int threads = MaximumThreadsPerBlock;
            if (registerCount > 0) threads = Math.Min(threads, RegistersPerBlock / registerCount);
            int side = Math.Max(1, (int)Math.Sqrt(threads));
            var block = new dim3(side, side);
            var grid = new dim3((width + side - 1) / side, (height + side - 1) / side);
            return new GpuLaunchInfo(grid, block);
        }
    }

    /// <summary>
    /// Picture operations done on the device. They run only for a run placed on a device.
    /// </summary>
    public sealed class GpuPictureProcessor
    {
        public void XtShift(CalneDor.Core.Jobs.ProcessingOptions options, GpuProcessingInfo info, object target, object source, int shiftX, int shiftY)
        {
            throw NoDevice(info);
        }

        public void XtSum(CalneDor.Core.Jobs.ProcessingOptions options, GpuProcessingInfo info, object source, ref double[] result)
        {
            throw NoDevice(info);
        }

        public void XtTranspose(CalneDor.Core.Jobs.ProcessingOptions options, GpuProcessingInfo info, object target, object source)
        {
            throw NoDevice(info);
        }

        public void XtUpsample(CalneDor.Core.Jobs.ProcessingOptions options, GpuProcessingInfo info, object target, object source)
        {
            throw NoDevice(info);
        }

        private static Exception NoDevice(GpuProcessingInfo info)
        {
            return new NotSupportedException(info != null && info.UseGpu
                ? "The device operations are not available."
                : "The run is not placed on a GPU device.");
        }
    }
}
