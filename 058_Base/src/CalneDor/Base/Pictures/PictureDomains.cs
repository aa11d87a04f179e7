using System;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Flags set of domains; the bit values differ from the single-valued PictureDomain, so the two
    /// enums cannot be cast to each other directly.
    /// </summary>
    [Flags]
    public enum PictureDomains
    {
        /// <summary>
        /// None means no domain is present.
        /// </summary>
        None = 0,

        /// <summary>
        /// The picture is stored on GPU.
        /// </summary>
        Gpu = 1,

        /// <summary>
        /// The picture is broken into separate channels with its gradient calculated.
        /// </summary>

        // ReSharper disable once InconsistentNaming
        Gradient = 2,

        /// <summary>
        /// Picture stored in a default planar format.
        /// </summary>
        Spatial = 4, 

        /// <summary>
        /// Picture is split into tiles.
        /// </summary>
        Tiled = 8
    }
}
