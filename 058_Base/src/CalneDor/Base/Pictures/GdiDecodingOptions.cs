/*
 * Decoder options for the Gdi codec, adding nothing to the common options.
 */
namespace CalneDor.Base.Pictures
{
    public sealed class GdiDecodingOptions : CommonDecodingOptions
    {
        public GdiDecodingOptions(DecodingOptions options = null)
            : base(options)
        {
        }
    }
}
