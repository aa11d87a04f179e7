using System;

namespace CalneDor.Base.Imaging.Transforms
{
    /// <summary>
    /// Defines the neighborhood of a current pixel.
    /// </summary>
    [Flags]
    public enum PixelNeighbors
    {
        /// <summary>
        /// Flags values, so several neighbors combine by bitwise OR; None means no neighbor is set.
        /// </summary>
        None = 0,

        NorthWest = 1,
        North     = 2,
        NorthEast = 4,

        West = 8
    }
}
