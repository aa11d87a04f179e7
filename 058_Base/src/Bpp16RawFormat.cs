/*
 * Reads six-byte pixels that hold red, green and blue as little-endian 16-bit words, and scales
 * each one to 0..1. The four ReadPixels overloads differ only in the sample conversion they hand
 * to the inherited ReadPixels.
 */
using System.Runtime.CompilerServices;
using CalneDor.Base.ColorManagement;

internal sealed class Bpp16RawFormat : PixelConverter
{
    public Bpp16RawFormat()
    {
    }
    public override BitDepth BitDepth
    {
        get { return BitDepth.Bpp16; }
    }
    public override void ReadPixels8(byte[] source, byte[,,] target) { ReadPixels(source, target, ToSample8); }
    public override void ReadPixels16(byte[] source, ushort[,,] target) { ReadPixels(source, target, ToSample16); }
    public override void ReadPixelsFloat(byte[] source, float[,,] target) { ReadPixels(source, target, ToSampleFloat); }
    public override void ReadPixelsDouble(byte[] source, double[,,] target) { ReadPixels(source, target, ToSampleDouble); }

    /// <summary>
    /// Rgb48: red, green and blue as 16-bit little-endian words.
    /// </summary>
    protected override void ReadPixel(byte[] source, int stride, int x, int y, double[] rgb)
    {
        int offset = y * stride + 6 * x;
        // Channel c sits at bytes 2c and 2c+1, low byte first. Bytes 0xFF, 0x7F give 32767, and
        // 32767/65535 is about 0.49998.
        for (int channel = 0; channel < 3; channel++)
            rgb[channel] = (source[offset + 2 * channel] | (source[offset + 2 * channel + 1] << 8)) / 65535.0;
    }
}
