namespace CalneDor.Base.ColorManagement
{
    /// <summary>
    /// Specifies the bit depth of a picture's samples. The values are the bits per sample, so the
    /// depths order by precision.
    /// </summary>
    public enum BitDepth
    {
        /// <summary>
        /// No bit depth given; where one is chosen, it is chosen automatically (e.g. kept from the input).
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// 8-bit palette indices (not a sample depth that pictures store).
        /// </summary>
        Ind8 = 1,

        /// <summary>
        /// 8-bit unsigned integer samples (byte).
        /// </summary>
        Bpp8 = 8,

        /// <summary>
        /// 16-bit unsigned integer samples (ushort).
        /// </summary>
        Bpp16 = 16,

        /// <summary>
        /// 32-bit floating point samples (float).
        /// </summary>
        Bpp32 = 32,

        /// <summary>
        /// 48 bits per pixel in separate 16-bit planes (a file format, not a sample depth that pictures store).
        /// </summary>
        Bppx48Planar = 48,

        /// <summary>
        /// 64-bit floating point samples (double).
        /// </summary>
        Bpp64 = 64
    }
}
