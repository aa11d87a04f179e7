/*
 * Forwards the optional options, null by default, to CommonDecodingOptions and adds nothing else.
 */
using CalneDor.Core;

namespace CalneDor.Base.Pictures
{
    public sealed class WicDecodingOptions : CommonDecodingOptions
    {
        public WicDecodingOptions(DecodingOptions options = null) :
            base(options)
        {
        }
    }
}
