/// <summary>
/// Indexed 8-bit format; it takes its depth from Bpp8FormatBase.
/// </summary>
internal sealed class Bpp8IndexedFormat : Bpp8FormatBase
{
    public Bpp8IndexedFormat()
    {
    }
    /// <summary>
    /// Bgr555: blue in bits 0-4, green in bits 5-9, red in bits 10-14.
    /// </summary>
    protected override void ReadPixel(byte[] source, int stride, int x, int y, double[] rgb)
    {
        int word = ReadWord(source, stride, x, y);
        rgb[0] = ((word >> 10) & 0x1f) / 31.0;
        rgb[1] = ((word >> 5) & 0x1f) / 31.0;
        rgb[2] = (word & 0x1f) / 31.0;
    }
}
