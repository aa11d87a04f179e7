/*
 * Encoder options for the Gdi codec, adding nothing to the common options.
 */
namespace CalneDor.Base.Pictures
{
    public sealed class GdiEncodingOptions : CommonEncodingOptions
    {
        public GdiEncodingOptions(EncodingOptions options = null)
            : base(options)
        {
        }
    }
}
