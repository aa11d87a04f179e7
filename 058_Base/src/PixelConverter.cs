/*
 * Picks a PixelConverter for a WPF source pixel format and declares the reads that fill
 * three-dimensional sample arrays at 8-bit, 16-bit, float and double precision. Indexed formats
 * use the caller's palette with an unpacker matched to their bits per pixel. Gray formats of 2, 4
 * and 8 bits reuse those same unpackers with a generated, evenly spaced gray palette. The
 * remaining listed formats map to fixed converters without a palette, and any other format yields
 * null, which callers must handle.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CalneDor.Core;

internal abstract partial class PixelConverter
{
    public abstract CalneDor.Base.ColorManagement.BitDepth BitDepth { get; }

    public abstract void ReadPixels8(byte[] source, byte[,,] target);

    public abstract void ReadPixels16(byte[] source, ushort[,,] target);

    public abstract void ReadPixelsFloat(byte[] source, float[,,] target);

    public abstract void ReadPixelsDouble(byte[] source, double[,,] target);

    /// <summary>
    /// The palette argument matters only for the four Indexed formats; gray formats replace it and
    /// the direct-colour formats ignore it.
    /// </summary>
    public static PixelConverter CreateForFormat(PixelFormat sourceFormat, BitmapPalette palette)
    {
        PixelConverter result = null;
        if (sourceFormat == PixelFormats.Indexed1)
        {
            result = new OneBitUnpacker(palette);
        }
        else if (sourceFormat == PixelFormats.Indexed2)
        {
            result = new TwoBitUnpacker(palette);
        }
        else if (sourceFormat == PixelFormats.Indexed4)
        {
            result = new FourBitUnpacker(palette);
        }
        else if (sourceFormat == PixelFormats.Indexed8)
        {
            result = new EightBitCopier(palette);
        }
        else if (sourceFormat == PixelFormats.Gray2)
        {
            // 2 bits give 2 * 2 = 4 gray levels and 4 bits give 4 * 4 = 16, one for each possible
            // index value.
            palette = MakeGrayPalette(2 * 2);
            result = new TwoBitUnpacker(palette);
        }
        else if (sourceFormat == PixelFormats.Gray4)
        {
            palette = MakeGrayPalette(4 * 4);
            result = new FourBitUnpacker(palette);
        }
        else if (sourceFormat == PixelFormats.Gray8)
        {
            palette = MakeGrayPalette(256);
            result = new EightBitCopier(palette);
        }
        else if (sourceFormat == PixelFormats.Bgr555)
        {
            result = new Bpp8IndexedFormat();
        }
        else if (sourceFormat.Equals(PixelFormats.Bgr565))
        {
            result = new Bpp8GrayFormat();
        }
        else if (sourceFormat == PixelFormats.Bgr24)
        {
            result = new Bpp8RawFormat();
        }
        else if (sourceFormat == PixelFormats.Rgb24)
        {
            result = new Bpp8CompactFormat();
        }
        else if (sourceFormat == PixelFormats.Rgb48)
        {
            result = new Bpp16RawFormat();
        }
        else if (sourceFormat == PixelFormats.Bgra32)
        {
            result = new Bpp16PlainFormat();
        }
        else if (sourceFormat == PixelFormats.Pbgra32)
        {
            result = new Bpp16PlainFormat();
        }
        else if (sourceFormat == PixelFormats.Rgba128Float)
        {
            result = new Bpp32FloatFormat();
        }
        return result;
    }

    /// <summary>
    /// Spreads numColors opaque grays evenly from 0 to 255 with rounding; e.g. 4 colours step by 85
    /// to give 0, 85, 170 and 255, and 16 colours step by 17.
    /// </summary>
    private static BitmapPalette MakeGrayPalette(int numColors)
    {
        Checks.CheckBounds(numColors, 1, 256);
        var colors = new List<Color>();
        double step = (double)byte.MaxValue / (double)(numColors - 1);
        for (int i = 0; i < numColors; i++)
        {
            byte gray = (byte)Math.Round(i * step);
            colors.Add(Color.FromArgb(byte.MaxValue, gray, gray, gray));
        }
        var palette = new BitmapPalette(colors);
        return palette;
    }

    protected PixelConverter()
    {
    }
}
