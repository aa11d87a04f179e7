// Stand-in for Cudafy's host side: the device enumeration. There is no CUDA or OpenCL device
// here, so every count is 0 and no device can be opened.
using System;

namespace Cudafy
{
    /// <summary>Kinds of device.</summary>
    public enum eGPUType
    {
        Cuda,
        OpenCL,
        Emulator
    }
}

namespace Cudafy.Host
{
    public static class CudafyHost
    {
        /// <summary>The number of devices of the given kind: always 0 here.</summary>
        public static int GetDeviceCount(eGPUType type)
        {
            return 0;
        }

        /// <summary>Opens a device: there is none to open.</summary>
        public static GPGPU GetDevice(eGPUType type, int deviceId)
        {
            throw new ArgumentOutOfRangeException("deviceId", "No GPU device is available.");
        }
    }
}
