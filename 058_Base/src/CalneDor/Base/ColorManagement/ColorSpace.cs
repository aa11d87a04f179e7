namespace CalneDor.Base.ColorManagement
{
    /// <summary>
    /// Specifies the color space of a picture's planes.
    /// </summary>
    public enum ColorSpace
    {
        /// <summary>
        /// No color space given.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// One gray plane.
        /// </summary>
        Gray,

        /// <summary>
        /// Red, green and blue planes (sRGB).
        /// </summary>
        Rgb,

        /// <summary>
        /// CIE L*a*b*.
        /// </summary>
        Lab,

        /// <summary>
        /// CIE L*C*h (cylindrical L*a*b*).
        /// </summary>
        Lch,

        /// <summary>
        /// CIE Yxy.
        /// </summary>
        Yxy,

        /// <summary>
        /// CIE XYZ.
        /// </summary>
        Xyz,

        /// <summary>
        /// Planes without a color meaning; only their number is set.
        /// </summary>
        Custom
    }
}
