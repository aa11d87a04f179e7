using System;
using System.Runtime.CompilerServices;
using CalneDor.Base.ColorManagement;

internal sealed class Bpp32FloatFormat : PixelConverter
{
    /// <summary>
    /// Copies four source bytes into destination, which must point at the start of buffer, then
    /// reads them back as a float.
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
        // Clamps the float to 0..1, so 1.5 becomes 1 and -0.2 becomes 0.
        return Math.Min(Math.Max(BitConverter.ToSingle(buffer, 0), 0f), 1f);
    }
    public Bpp32FloatFormat()
    {
    }
    public override BitDepth PixelBitDepth
    {
        get { return BitDepth.Bpp32; }
    }
}
