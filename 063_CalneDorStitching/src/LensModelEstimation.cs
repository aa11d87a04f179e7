using System;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Specifies which lens parameters should be estimated.
    /// </summary>
    [Flags]
    public enum LensModelEstimation
    {
        /// <summary>
        /// Values are powers of two so they combine; All equals 3.
        /// </summary>
        None = 0,
        FocalLength = 1,
        LensDistortion = 2,
        All = FocalLength | LensDistortion
    }
}
