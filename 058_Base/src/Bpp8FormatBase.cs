using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core;

/// <summary>
/// Shared base for the 8-bit formats, which report Bpp8 as their depth.
/// </summary>
internal abstract class Bpp8FormatBase : PixelConverter
{
    protected Bpp8FormatBase()
    {
    }
    public override BitDepth PixelBitDepth
    {
        get { return BitDepth.Bpp8; }
    }
}
