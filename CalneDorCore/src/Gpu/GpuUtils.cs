using Cudafy;

namespace CalneDor.Core.Gpu
{
    /// <summary>
    /// Device memory shared by the kernels.
    /// </summary>
    public static class GpuUtils
    {
        /// <summary>Floats in the constant memory (64 KB).</summary>
        public const int ConstantArraySize = 16384;

        /// <summary>The constant memory array, e.g. a convolution kernel's weights.</summary>
        [Cudafy]
        public static float[] ConstantArray = new float[ConstantArraySize];
    }
}
