using System;

namespace CalneDor.Core.Jobs
{
    /// <summary>
    /// How a job may run: where (host or GPU), with how many threads, and in which manner.
    /// Several names stand for the same flag.
    /// </summary>
    [Flags]
    public enum ProcessingModes
    {
        None = 0,

        /// <summary>One thread.</summary>
        SingleThreaded = 0x1,
        Serial = SingleThreaded,
        CpuSingleThreaded = SingleThreaded,
        One = SingleThreaded,
        Sequential = SingleThreaded,

        /// <summary>Several threads.</summary>
        Parallel = 0x2,
        CpuMultiThreaded = Parallel,
        Many = Parallel,

        /// <summary>The host processor.</summary>
        Cpu = 0x4,
        CPU = Cpu,
        Host = Cpu,

        /// <summary>A CUDA device.</summary>
        Gpu = 0x8,
        GraphicsProcessingUnit = Gpu,
        CUDA = Gpu,

        /// <summary>An OpenCL device.</summary>
        OpenCl = 0x10,

        /// <summary>The input already lies on the device.</summary>
        GpuInput = 0x20,

        /// <summary>The output stays on the device.</summary>
        GpuOutput = 0x40,

        /// <summary>Host threads run alongside device work.</summary>
        ConcurrentForGpu = 0x80,

        /// <summary>The device work is split over host threads internally.</summary>
        InternalMtGpu = 0x100,

        /// <summary>The job runs without licence checks of its own.</summary>
        WithoutLicensing = 0x200,

        /// <summary>The result is made in one pass in memory.</summary>
        Direct = 0x400,
        Normal = Direct,

        /// <summary>A fast, reduced result.</summary>
        Preview = 0x800,

        /// <summary>The result is streamed into the target picture.</summary>
        StreamInPlace = 0x1000,

        /// <summary>The result is streamed into a file.</summary>
        StreamToFile = 0x2000
    }
}
