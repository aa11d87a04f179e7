// Stand-in for Managed DirectX (Microsoft.DirectX.Direct3D): Manager.GetDeviceCaps, written from the caller.
// There is no Direct3D device here: every adapter reports no pixel shader support (version 0.0).
using System;

namespace Microsoft.DirectX
{
    internal static class __NsMarker { }
}

namespace Microsoft.DirectX.Direct3D
{
    public enum DeviceType { Hardware = 1, Reference = 2, Software = 3 }

    public struct Caps
    {
        public Version PixelShaderVersion { get; internal set; }
    }

    public static class Manager
    {
        /// <summary>The capabilities of the adapter's device: with no Direct3D runtime here, no shaders.</summary>
        public static Caps GetDeviceCaps(int adapter, DeviceType deviceType)
        {
            return new Caps { PixelShaderVersion = new Version(0, 0) };
        }
    }
}
