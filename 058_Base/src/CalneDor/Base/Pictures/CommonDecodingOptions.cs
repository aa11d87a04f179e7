namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Base decoder options.
    /// </summary>
    public class CommonDecodingOptions : DecodingOptions
    {
        /// <summary>
        /// Creates new instance and optionally sets preset values using another options instance.
        /// </summary>
        /// <param name="options">Decoding options to set preset values from.</param>
        protected CommonDecodingOptions(DecodingOptions options = null)
            : base(options) { }
    }
}
