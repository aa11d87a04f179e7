/// <summary>
/// Indexed 8-bit format; it takes its depth from Bpp8FormatBase.
/// </summary>
internal sealed class Bpp8IndexedFormat : Bpp8FormatBase
{
    public Bpp8IndexedFormat()
    {
    }
}
