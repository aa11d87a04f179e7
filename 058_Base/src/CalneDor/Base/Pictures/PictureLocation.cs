using System;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Cache is zero, so an unset location reads as on disk rather than in memory.
    /// </summary>
    public enum PictureLocation
    {
        /// <summary>
        /// The picture is stored on the disk.
        /// </summary>
        Cache = 0,

        /// <summary>
        /// The picture is stored on GPU.
        /// </summary>
        Gpu = 1,

        /// <summary>
        /// The picture is stored on RAM.
        /// </summary>
        Memory = 2
    }
}
