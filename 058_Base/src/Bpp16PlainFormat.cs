/*
 * Reads four-byte pixels stored as blue, green, red, alpha into three values in 0..1, ordered red,
 * green, blue. Each ReadPixels overload hands its target array and a sample conversion to the
 * inherited ReadPixels.
 */
using CalneDor.Base.ColorManagement;

internal sealed class Bpp16PlainFormat : PixelConverter
{
    public Bpp16PlainFormat()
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
    /// Bgra32 and Pbgra32: blue, green, red and alpha bytes; alpha is not read.
    /// </summary>
    protected override void ReadPixel(byte[] source, int stride, int x, int y, double[] rgb)
    {
        // Each pixel takes four bytes after the row start; for stride 40, x 3 and y 2 the pixel
        // begins at byte 92.
        int offset = y * stride + 4 * x;
        rgb[0] = source[offset + 2] / 255.0;
        rgb[1] = source[offset + 1] / 255.0;
        rgb[2] = source[offset] / 255.0;
    }
}
