/// <summary>
/// Splits one byte into two 4-bit values, high nibble first, so 0xA3 writes 10 then 3; the 2 passed
/// to the base matches that count.
/// </summary>
internal sealed class FourBitUnpacker : IndexedPixelConverter
{
    public FourBitUnpacker(System.Windows.Media.Imaging.BitmapPalette palette)
        : base(palette, 2)
    {
    }
    unsafe protected override void ConvertRow(byte* source, byte* destination)
    {
        byte sourceByte = *source;
        byte* pointer = destination;
        *pointer = (byte)(sourceByte >> 4);
        pointer = destination + 1;
        *pointer = (byte)(sourceByte & 0x0f);
    }
}
