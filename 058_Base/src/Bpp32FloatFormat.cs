/*
 * Reads sixteen-byte pixels made of four 32-bit floats and returns red, green and blue, each
 * clamped to 0..1. ReadPixel pins the pixel and a four-byte scratch buffer, and Clamp32 rebuilds
 * each float through that buffer.
 */
using System;
using System.Runtime.CompilerServices;
using CalneDor.Base.ColorManagement;

internal sealed class Bpp32FloatFormat : PixelConverter
{
    /// <summary>
    /// destination must point at the pinned first byte of buffer, because the float is read back
    /// from buffer and not from destination.
    /// </summary>
    private static unsafe float Clamp32(byte* source, byte[] buffer, byte* destination)
    {
        byte* pointer = destination;
        *pointer = *source;
        pointer = destination + 1;
        *pointer = *(source + 1);
        pointer = destination + 2;
        *pointer = *(source + 2);

        pointer = destination + 3;
        *pointer = *(source + 3);
        // BitConverter uses machine byte order. A value of 1.5 becomes 1 and -0.2 becomes 0, while
        // NaN stays NaN because Math.Max and Math.Min return NaN for it.
        return Math.Min(Math.Max(BitConverter.ToSingle(buffer, 0), 0f), 1f);
    }
    public Bpp32FloatFormat()
    {
    }
    public override BitDepth BitDepth
    {
        get { return BitDepth.Bpp32; }
    }
    public override void ReadPixels8(byte[] source, byte[,,] target) { ReadPixels(source, target, ToSample8); }
    public override void ReadPixels16(byte[] source, ushort[,,] target) { ReadPixels(source, target, ToSample16); }
    public override void ReadPixelsFloat(byte[] source, float[,,] target) { ReadPixels(source, target, ToSampleFloat); }
    public override void ReadPixelsDouble(byte[] source, double[,,] target) { ReadPixels(source, target, ToSampleDouble); }

    /// <summary>
    /// Rgba128Float: red, green, blue and alpha as 32-bit floats, each clamped to 0..1; alpha is not read.
    /// </summary>
    protected override unsafe void ReadPixel(byte[] source, int stride, int x, int y, double[] rgb)
    {
        var buffer = new byte[4];
        fixed (byte* sourcePointer = &source[y * stride + 16 * x])
        fixed (byte* destination = buffer)
        {
            for (int channel = 0; channel < 3; channel++)
                rgb[channel] = Clamp32(sourcePointer + 4 * channel, buffer, destination);
        }
    }
}
