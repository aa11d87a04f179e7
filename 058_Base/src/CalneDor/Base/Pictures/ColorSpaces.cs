using System;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Color spaces used by the picture.
    /// </summary>
    [Flags]
    public enum ColorSpaces
    {
        /// <summary>
        /// Flags values, so a single picture value can combine several color spaces.
        /// </summary>
        None = 0,
        Gray = 1,
        Rgb = 2,
        Lab = 4
    }
}
