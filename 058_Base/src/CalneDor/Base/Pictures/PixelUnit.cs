namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Units for sizes and coordinates. Undefined is the last value, not zero, so a default field
    /// reads as Pixel.
    /// </summary>
    public enum PixelUnit
    {
        /// <summary>
        /// Values interpreted as if in pixels.
        /// </summary>
        Pixel = 0,

        /// <summary>
        /// Values interpreted as if in percent.
        /// </summary>
        Percent = 1,

        /// <summary>
        /// Values interpreted as if edge coordinates are set in fractions, 
        /// and width and height are set in pixels.
        /// </summary>
        Relative = 2,

        /// <summary>
        /// Undefined.
        /// </summary>
        Undefined = 3
    }
}
