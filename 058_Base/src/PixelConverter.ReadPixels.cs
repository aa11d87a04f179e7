using System;

internal abstract partial class PixelConverter
{
    /// <summary>
    /// Reads pixel (x, y) of the source buffer, whose rows are <paramref name="stride"/> bytes
    /// long, as red, green and blue values from 0 to 1.
    /// </summary>
    protected virtual void ReadPixel(byte[] source, int stride, int x, int y, double[] rgb)
    {
        throw new NotSupportedException("This pixel format cannot be read pixel by pixel.");
    }

    /// <summary>
    /// Fills the target planes [plane, y, x] from the source buffer: red, green and blue into the
    /// first three planes, each value converted from 0..1 to the target's sample type.
    /// </summary>
    protected void ReadPixels<T>(byte[] source, T[,,] target, Func<double, T> convert)
    {
        CalneDor.Core.Checks.CheckNotNull(source);
        CalneDor.Core.Checks.CheckNotNull(target);
        int planes = Math.Min(target.GetLength(0), 3);
        int height = target.GetLength(1);
        int width = target.GetLength(2);
        if (height == 0 || width == 0) return;
        int stride = source.Length / height;
        var rgb = new double[3];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                ReadPixel(source, stride, x, y, rgb);
                for (int plane = 0; plane < planes; plane++)
                    target[plane, y, x] = convert(rgb[plane]);
            }
        }
    }

    protected static byte ToSample8(double value)
    {
        return (byte)Math.Round(Math.Min(Math.Max(value, 0.0), 1.0) * byte.MaxValue);
    }

    protected static ushort ToSample16(double value)
    {
        return (ushort)Math.Round(Math.Min(Math.Max(value, 0.0), 1.0) * ushort.MaxValue);
    }

    protected static float ToSampleFloat(double value)
    {
        return (float)value;
    }

    protected static double ToSampleDouble(double value)
    {
        return value;
    }
}
