using System;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Core.Jobs;
using Cudafy;
using Cudafy.Host;

namespace CalneDor.Core.Gpu
{
    /// <summary>
    /// Knows the GPU devices, decides per run whether a device is used, and serialises the work
    /// launched on a device. Without a device every run takes the host path.
    /// </summary>
    public static class GpuProvider
    {
        private static readonly List<GpuDevice> Devices = new List<GpuDevice>();

        private static readonly Dictionary<string, Type[]> Modules = new Dictionary<string, Type[]>();

        static GpuProvider()
        {
            foreach (eGPUType type in new[] { eGPUType.Cuda, eGPUType.OpenCL })
            {
                int count = CudafyHost.GetDeviceCount(type);
                for (int i = 0; i < count; i++)
                    Devices.Add(new GpuDevice(Devices.Count, type, CudafyHost.GetDevice(type, i)));
            }
        }

        /// <summary>
        /// Decides how a run with the given options goes. A device is used when the options ask
        /// for one (Gpu, OpenCl or GpuInput) and a compatible device exists; the requested device
        /// id is honoured. Data that lies on a device (<paramref name="gpuLocation"/>) can only be
        /// processed there.
        /// </summary>
        public static GpuProcessingInfo GetProcessingInfo(ProcessingOptions processingOptions, bool gpuLocation)
        {
            Checks.CheckNotNull(processingOptions);
            ProcessingModes modes = processingOptions.ProcessingModes;
            bool wantsGpu = gpuLocation || (modes & (ProcessingModes.Gpu | ProcessingModes.OpenCl | ProcessingModes.GpuInput)) != 0;

            GpuDevice device = null;
            if (wantsGpu)
            {
                device = processingOptions.DeviceId != ProcessingOptions.NoDevice
                    ? Devices.FirstOrDefault(_ => _.Id == processingOptions.DeviceId)
                    : Devices.FirstOrDefault(_ => IsCompatibleGpuType(modes, _.Type));
            }

            if (gpuLocation && device == null)
                throw new InvalidOperationException("The data lies on a GPU device that is not available.");

            return new GpuProcessingInfo(device, gpuLocation);
        }

        /// <summary>
        /// Runs <paramref name="action"/>; when the run uses a device and the options ask for the
        /// lock, no other launch runs on that device meanwhile.
        /// </summary>
        public static void Launch(ProcessingOptions processingOptions, GpuProcessingInfo processingInfo, Action action)
        {
            Checks.CheckNotNull(processingInfo);
            Checks.CheckNotNull(action);
            if (processingInfo.UseGpu && (processingOptions == null || processingOptions.ShouldLockDevice))
            {
                lock (processingInfo.Device.SyncRoot)
                    action();
            }
            else
            {
                action();
            }
        }

        /// <summary>Returns the device with the given id.</summary>
        public static GpuDevice GetDevice(int deviceId)
        {
            GpuDevice device = Devices.FirstOrDefault(_ => _.Id == deviceId);
            if (device == null)
                throw new ArgumentOutOfRangeException("deviceId", string.Format("There is no GPU device {0}.", deviceId));
            return device;
        }

        /// <summary>Whether a device of the given kind serves the requested modes.</summary>
        public static bool IsCompatibleGpuType(ProcessingModes processingModes, eGPUType type)
        {
            switch (type)
            {
                case eGPUType.Cuda:
                    return (processingModes & ProcessingModes.OpenCl) == 0 || (processingModes & ProcessingModes.Gpu) != 0;
                case eGPUType.OpenCL:
                    return (processingModes & ProcessingModes.Gpu) == 0 || (processingModes & ProcessingModes.OpenCl) != 0;
                default:
                    return false;
            }
        }

        /// <summary>Registers the kernel types of a module, to be loaded on the devices.</summary>
        public static void AddModule(string name, Type[] types)
        {
            Checks.CheckString(name);
            Checks.CheckCollection(types, true);
            lock (Modules) Modules[name] = types;
        }
    }
}
