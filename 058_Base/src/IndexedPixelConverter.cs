/*
 * Turns palette-indexed pixel data into RGB samples using red, green and blue lookup tables that
 * are built from the palette once, at construction. Subclasses supply ConvertRow, which unpacks
 * packed source bytes into one index per byte. ReadPixel uses it for a single pixel, and the four
 * ReadPixels overloads pass the matching sample conversion to the shared ReadPixels.
 */
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CalneDor.Core;

internal abstract class IndexedPixelConverter : PixelConverter
{
    /// <summary>
    /// Indexed by palette position; all three tables have the palette's length, and palette alpha
    /// is not kept.
    /// </summary>
    private readonly byte[] _indexedToR;

    private readonly byte[] _indexedToG;

    private readonly byte[] _indexedToB;

    /// <summary>
    /// How many indices one source byte packs, e.g. 8 for 1-bit data; it must be positive and is
    /// used to find both the byte and the slot within it.
    /// </summary>
    private readonly int _pixelsPerSourceByte;

    protected abstract unsafe void ConvertRow(byte* sourcePointer, byte* indicesPointer);

    public override CalneDor.Base.ColorManagement.BitDepth BitDepth
    {
        get
        {
            // Palette colours carry 8-bit channels, so the depth is fixed whatever the packing.
            return CalneDor.Base.ColorManagement.BitDepth.Bpp8;
        }
    }

    protected IndexedPixelConverter(BitmapPalette palette, int pixelsPerSourceByte)
    {
        Checks.CheckNotNull(palette);
        Checks.CheckTrue(pixelsPerSourceByte > 0);
        int coloursCount = palette.Colors.Count;
        _indexedToR = new byte[coloursCount];
        _indexedToG = new byte[coloursCount];
        _indexedToB = new byte[coloursCount];
        for (int i = 0; i < coloursCount; i++)
        {
            Color color = palette.Colors[i];
            _indexedToR[i] = color.R;
            _indexedToG[i] = color.G;
            _indexedToB[i] = color.B;
        }
        _pixelsPerSourceByte = pixelsPerSourceByte;
    }
    public override void ReadPixels8(byte[] source, byte[,,] target) { ReadPixels(source, target, ToSample8); }
    public override void ReadPixels16(byte[] source, ushort[,,] target) { ReadPixels(source, target, ToSample16); }
    public override void ReadPixelsFloat(byte[] source, float[,,] target) { ReadPixels(source, target, ToSampleFloat); }
    public override void ReadPixelsDouble(byte[] source, double[,,] target) { ReadPixels(source, target, ToSampleDouble); }

    /// <summary>
    /// Unpacks the source byte that holds pixel x and looks its palette index up.
    /// </summary>
    protected override unsafe void ReadPixel(byte[] source, int stride, int x, int y, double[] rgb)
    {
        // Eight slots cover the most indices one byte can hold (eight 1-bit pixels); ConvertRow
        // must write no more than that here.
        byte* indices = stackalloc byte[8];
        // Example for 1-bit data: x = 13 reads byte 13 / 8 = 1 of row y and takes slot 13 % 8 = 5
        // of the unpacked indices.
        fixed (byte* sourcePointer = &source[y * stride + x / _pixelsPerSourceByte])
            ConvertRow(sourcePointer, indices);
        int index = indices[x % _pixelsPerSourceByte];
        // Channels are scaled from 0..255 to 0..1; an index at or beyond the palette length throws
        // IndexOutOfRangeException.
        rgb[0] = _indexedToR[index] / 255.0;
        rgb[1] = _indexedToG[index] / 255.0;
        rgb[2] = _indexedToB[index] / 255.0;
    }
}
