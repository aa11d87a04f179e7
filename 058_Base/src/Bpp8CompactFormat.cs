using CalneDor.Base.ColorManagement;

/// <summary>
/// Derives from PixelConverter directly and declares its Bpp8 depth itself.
/// </summary>
internal sealed class Bpp8CompactFormat : PixelConverter
{
    public Bpp8CompactFormat()
    {
    }
    public override BitDepth PixelBitDepth
    {
        get { return BitDepth.Bpp8; }
    }
}
