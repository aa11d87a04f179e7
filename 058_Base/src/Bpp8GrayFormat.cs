/// <summary>
/// Grayscale 8-bit format; it takes its depth from Bpp8FormatBase.
/// </summary>
internal sealed class Bpp8GrayFormat : Bpp8FormatBase
{
    public Bpp8GrayFormat()
    {
    }
}
