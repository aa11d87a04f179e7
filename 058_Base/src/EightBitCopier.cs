/// <summary>
/// Copies the single byte at source to destination unchanged, and passes palette and 1 to
/// IndexedPixelConverter.
/// </summary>
internal sealed class EightBitCopier : IndexedPixelConverter
{
    public EightBitCopier(System.Windows.Media.Imaging.BitmapPalette palette)
        : base(palette, 1)
    {
    }
    unsafe protected override void ConvertRow(byte* source, byte* destination)
    {
        *destination = *source;
    }
}
