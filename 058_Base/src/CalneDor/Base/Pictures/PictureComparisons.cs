using System;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Flags that choose which picture properties to compare. Members are single bits so they can
    /// be combined; Size, Spatial and All are unions of them.
    /// </summary>
    [Flags]
    public enum PictureComparisons
    {
        /// <summary>
        /// None selects no property.
        /// </summary>
        None = 0x00,

        BitDepth = 0x0001,
        ColorSpace = 0x0002,
        Domain = 0x0004,
        Height = 0x0008,
        Location = 0x0010,
        Planes = 0x0020,
        Width = 0x0040,

        /// <summary>
        /// Check if the width and height are the same.
        /// </summary>
        Size = Height | Width,

        /// <summary>
        /// Check if the everything but the domain and location is the same.
        /// </summary>
        Spatial = BitDepth | ColorSpace | Planes | Size,

        /// <summary>
        /// Check everything.
        /// </summary>
        All = BitDepth | ColorSpace | Domain | Height | Location | Planes | Width
    }
}
