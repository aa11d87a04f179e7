using CalneDor.Base.ColorManagement;

/// <summary>
/// Derives from PixelConverter directly, so it declares its Bpp8 depth itself.
/// </summary>
internal sealed class Bpp8RawFormat : PixelConverter
{
    public Bpp8RawFormat()
    {
    }
    public override BitDepth PixelBitDepth
    {
        get { return BitDepth.Bpp8; }
    }
}
