/// <summary>
/// Spreads one byte into eight bytes of 0 or 1, most significant bit first, so destination needs
/// eight free bytes; 0xB4, binary 10110100, writes 1, 0, 1, 1, 0, 1, 0, 0. The palette and the 8 go
/// to IndexedPixelConverter, and 8 equals the number of bytes written.
/// </summary>
internal sealed class OneBitUnpacker : IndexedPixelConverter
{
    public OneBitUnpacker(System.Windows.Media.Imaging.BitmapPalette palette)
        : base(palette, 8)
    {
    }
    unsafe protected override void ConvertRow(byte* source, byte* destination)
    {
        byte sourceByte = *source;
        byte* pointer = destination;
        *pointer = (byte)(sourceByte >> 7);
        pointer = destination + 1;
        *pointer = (byte)((sourceByte >> 6) & 0x01);
        pointer = destination + 2;
        *pointer = (byte)((sourceByte >> 5) & 0x01);
        pointer = destination + 3;

        *pointer = (byte)((sourceByte >> 4) & 0x01);
        pointer = destination + 4;
        *pointer = (byte)((sourceByte >> 3) & 0x01);
        pointer = destination + 5;
        *pointer = (byte)((sourceByte >> 2) & 0x01);

        pointer = destination + 6;
        *pointer = (byte)((sourceByte >> 1) & 0x01);
        pointer = destination + 7;
        *pointer = (byte)(sourceByte & 0x01);
    }
}
