using System;
using Cudafy;
using Cudafy.Host;

namespace CalneDor.Core.Gpu
{
    /// <summary>
    /// A GPU device known to the <see cref="GpuProvider"/>.
    /// </summary>
    public sealed class GpuDevice
    {
        internal GpuDevice(int id, eGPUType type, GPGPU gpu)
        {
            Id = id;
            Type = type;
            Gpu = gpu;
        }

        /// <summary>The provider's id of the device (0, 1, ...).</summary>
        public int Id { get; private set; }

        public eGPUType Type { get; private set; }

        /// <summary>The device handle that allocates, copies and launches kernels.</summary>
        public GPGPU Gpu { get; private set; }

        /// <summary>The lock taken by <see cref="GpuProvider.Launch"/>.</summary>
        internal object SyncRoot
        {
            get { return this; }
        }

        /// <summary>Frees a device array.</summary>
        public void Free(object deviceArray)
        {
            Gpu.Free(deviceArray);
        }
    }

    /// <summary>
    /// The grid and block sizes of a kernel launch.
    /// </summary>
    public sealed class GpuLaunchInfo
    {
        public GpuLaunchInfo(dim3 blocksPerGrid, dim3 threadsPerBlock)
        {
            BlocksPerGrid = blocksPerGrid;
            ThreadsPerBlock = threadsPerBlock;
        }

        public dim3 BlocksPerGrid { get; private set; }

        public dim3 ThreadsPerBlock { get; private set; }
    }
}
