using System;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Specifies the bit depths of samples.
    /// </summary>
    [Flags]
    public enum BitDepths
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// 8 bits per pixel / 8 bit precision (octet).
        /// </summary>
        Bpp8 = 0x0001,

        /// <summary>
        /// 16 bits per pixel / 16 bit precision (half-octet).
        /// </summary>
        Bpp16 = 0x0002,

        /// <summary>
        /// 32 bits per pixel / 32 bit precision (single).
        /// </summary>
        Bpp32 = 0x0004,

        /// <summary>
        /// 64 bits per pixel / 64 bit precision (double).
        /// </summary>
        Bpp64 = 0x0008
    }
}
