namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Specifies the output gradient formatting.
    /// </summary>
    public enum GradientFormat
    {
        /// <summary>
        /// Divergence value.
        /// </summary>
        Divergence = 0,

        /// <summary>
        /// Gradient magnitude.
        /// </summary>
        Magnitude = 1,

        /// <summary>
        /// Gradient vectors [u, v].
        /// </summary>
        Vector = 2
    }
}
