using CalneDor.Base.ColorManagement;

/// <summary>
/// Sixteen-bit format that declares its Bpp16 depth itself.
/// </summary>
internal sealed class Bpp16PlainFormat : PixelConverter
{
    public Bpp16PlainFormat()
    {
    }
    public override BitDepth PixelBitDepth
    {
        get { return BitDepth.Bpp16; }
    }
}
