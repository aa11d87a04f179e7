namespace CalneDor.Stitching
{
    /// <summary>
    /// Specifies which lens distortion coefficients should be estimated.
    /// </summary>
    public enum LensDistortionType
    {
        /// <summary>
        /// No lens distortion coefficients will be estimated.
        /// </summary>
        None,

        /// <summary>
        /// First radial distortion coefficient will be estimated.
        /// </summary>
        Radial1,

        /// <summary>
        /// First and second radial distortion coefficients will be estimated.
        /// </summary>
        Radial2
    }
}
