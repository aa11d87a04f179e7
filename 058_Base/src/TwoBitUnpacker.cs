/// <summary>
/// Splits one byte into four 2-bit values, highest pair first; 0x9C, binary 10011100, writes 2, 1,
/// 3, 0. The 4 passed to the base equals that count.
/// </summary>
internal sealed class TwoBitUnpacker : IndexedPixelConverter
{
    public TwoBitUnpacker(System.Windows.Media.Imaging.BitmapPalette palette)
        : base(palette, 4)
    {
    }
    unsafe protected override void ConvertRow(byte* source, byte* destination)
    {
        byte sourceByte = *source;
        byte* pointer = destination;
        *pointer = (byte)(sourceByte >> 6);
        pointer = destination + 1;
        *pointer = (byte)((sourceByte >> 4) & 0x03);
        pointer = destination + 2;
        *pointer = (byte)((sourceByte >> 2) & 0x03);

        pointer = destination + 3;
        *pointer = (byte)(sourceByte & 0x03);
    }
}
