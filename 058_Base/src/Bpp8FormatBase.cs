/*
 * Shared base for converters whose pixels are one 16-bit little-endian word. It fixes the bit
 * depth, routes the four ReadPixels overloads to the inherited ReadPixels, and offers ReadWord to
 * ReadPixel overrides.
 */
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core;

internal abstract class Bpp8FormatBase : PixelConverter
{
    protected Bpp8FormatBase()
    {
    }
    public override BitDepth BitDepth
    {
        get { return BitDepth.Bpp8; }
    }
    public override void ReadPixels8(byte[] source, byte[,,] target) { ReadPixels(source, target, ToSample8); }
    public override void ReadPixels16(byte[] source, ushort[,,] target) { ReadPixels(source, target, ToSample16); }
    public override void ReadPixelsFloat(byte[] source, float[,,] target) { ReadPixels(source, target, ToSampleFloat); }
    public override void ReadPixelsDouble(byte[] source, double[,,] target) { ReadPixels(source, target, ToSampleDouble); }

    /// <summary>
    /// Reads the 16-bit little-endian pixel x of row y.
    /// </summary>
    protected static int ReadWord(byte[] source, int stride, int x, int y)
    {
        // Each pixel takes two bytes, low byte first, so bytes 0x1F, 0xF8 yield 0xF81F.
        int offset = y * stride + 2 * x;
        return source[offset] | (source[offset + 1] << 8);
    }
}
