using System.Runtime.CompilerServices;
using CalneDor.Base.ColorManagement;

/// <summary>
/// Sixteen-bit format that declares its Bpp16 depth itself.
/// </summary>
internal sealed class Bpp16RawFormat : PixelConverter
{
    public Bpp16RawFormat()
    {
    }
    public override BitDepth PixelBitDepth
    {
        get { return BitDepth.Bpp16; }
    }
}
