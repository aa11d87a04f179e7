using System;
using System.Drawing;
using Color = CalneDor.Base.ColorManagement.Color;
using System.Drawing.Imaging;
using CalneDor.Base.ColorManagement;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;

namespace CalneDor.Base.Pictures
{
    public partial class SpatialPicture
    {
        #region "Color Access"

        /// <summary>
        /// The state a pixel reader and writer share when converting a picture pixel by pixel: the
        /// reader fills <see cref="PixelColor"/> from the source and <see cref="Callback"/> converts
        /// it into the color the writer stores.
        /// </summary>
        private sealed class ChannelLayout
        {
            public Color64 PixelColor;
            public Action<Color64, Color64> Callback;
        }

        /// <summary>
        /// Reads one gray pixel [0, row, column] of a single-plane source into the shared color,
        /// then converts it into the given color.
        /// </summary>
        private sealed class GrayscaleColorWriter
        {
            public ChannelLayout Context;
            public byte[,,] Bytes;
            public ushort[,,] Words;
            public float[,,] Floats;
            public double[,,] Doubles;

            public void WriteGray8(int row, int column, Color64 color)
            {
                Write(Color.GetValue64(Bytes[0, row, column]), color);
            }

            public void WriteGray16(int row, int column, Color64 color)
            {
                Write(Color.GetValue64(Words[0, row, column]), color);
            }

            public void WriteGray32(int row, int column, Color64 color)
            {
                Write(Color.GetValue64(Floats[0, row, column]), color);
            }

            public void WriteGray64(int row, int column, Color64 color)
            {
                Write(Doubles[0, row, column], color);
            }

            private void Write(double gray, Color64 color)
            {
                Context.PixelColor.Channel1 = gray;
                Context.PixelColor.Channel2 = gray;
                Context.PixelColor.Channel3 = gray;
                Context.Callback(Context.PixelColor, color);
            }
        }

        /// <summary>
        /// Reads one pixel of planes 0 to 2 [plane, row, column] of a three-plane source into the
        /// shared color, then converts it into the given color.
        /// </summary>
        private sealed class RgbColorWriter
        {
            public ChannelLayout Context;
            public byte[,,] Bytes;
            public ushort[,,] Words;
            public float[,,] Floats;
            public double[,,] Doubles;

            public void WriteRgb8(int row, int column, Color64 color)
            {
                Write(Color.GetValue64(Bytes[0, row, column]), Color.GetValue64(Bytes[1, row, column]), Color.GetValue64(Bytes[2, row, column]), color);
            }

            public void WriteRgb16(int row, int column, Color64 color)
            {
                Write(Color.GetValue64(Words[0, row, column]), Color.GetValue64(Words[1, row, column]), Color.GetValue64(Words[2, row, column]), color);
            }

            public void WriteRgb32(int row, int column, Color64 color)
            {
                Write(Color.GetValue64(Floats[0, row, column]), Color.GetValue64(Floats[1, row, column]), Color.GetValue64(Floats[2, row, column]), color);
            }

            public void WriteRgb64(int row, int column, Color64 color)
            {
                Write(Doubles[0, row, column], Doubles[1, row, column], Doubles[2, row, column], color);
            }

            private void Write(double channel1, double channel2, double channel3, Color64 color)
            {
                Context.PixelColor.Channel1 = channel1;
                Context.PixelColor.Channel2 = channel2;
                Context.PixelColor.Channel3 = channel3;
                Context.Callback(Context.PixelColor, color);
            }
        }

        #endregion

        #region Spatial picture division

        /// <summary>
        /// Divides every plane of this picture by plane 0 of the divisor, pixel by pixel, as the
        /// division kernels do: integer samples are scaled so that a sample equal to the divisor
        /// gives the maximum value (e.g. 64 / 128 gives 127 at 8 bits), floating samples are
        /// divided plainly, and a zero divisor gives zero. With <paramref name="inPlace"/> this
        /// picture holds the result, otherwise a new picture does.
        /// </summary>
        public SpatialPicture Divide(SpatialPicture divisor, bool inPlace = false, ProcessingOptions processingOptions = null)
        {
            Checks.CheckFalse(IsCached);
            Checks.CheckPicture(divisor);
            Checks.CheckTrue(IsCompatibleWith(divisor, PictureComparisons.BitDepth | PictureComparisons.Size));

            GpuProcessingInfo processingInfo;
            GetProcessingInfo(ref processingOptions, out processingInfo);

            if (processingInfo.UseGpu)
            {
                var job = new DivideJob
                {
                    Source = this,
                    GpuInfo = processingInfo,
                    Divisor = inPlace ? this : (SpatialPicture)Clone(processingOptions),
                    Result = divisor,
                    InPlace = true,
                    Options = processingOptions
                };
                var runner = new DivideGpuRunner
                {
                    Job = job,
                    Device = processingInfo.Device,
                    Launch = processingInfo.GetLaunchInfo(Width, Height)
                };
                GpuProvider.Launch(processingOptions, processingInfo, runner.Execute);
                return job.Divisor;
            }

            SpatialPicture result = inPlace ? this : (SpatialPicture)Clone(processingOptions);
            int planes = Planes, width = Width, height = Height;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    switch (BitDepth)
                    {
                        case BitDepth.Bpp8:
                            {
                                var data = (byte[,,])result.Data;
                                int div = ((byte[,,])divisor.Data)[0, y, x];
                                for (int p = 0; p < planes; p++)
                                    data[p, y, x] = div != 0 ? (byte)System.Math.Min(data[p, y, x] * 255 / div, 255) : (byte)0;
                            }
                            break;
                        case BitDepth.Bpp16:
                            {
                                var data = (ushort[,,])result.Data;
                                ulong div = ((ushort[,,])divisor.Data)[0, y, x];
                                for (int p = 0; p < planes; p++)
                                    data[p, y, x] = div != 0 ? (ushort)System.Math.Min(data[p, y, x] * (ulong)ushort.MaxValue / div, ushort.MaxValue) : (ushort)0;
                            }
                            break;
                        case BitDepth.Bpp32:
                            {
                                var data = (float[,,])result.Data;
                                float div = ((float[,,])divisor.Data)[0, y, x];
                                for (int p = 0; p < planes; p++)
                                    data[p, y, x] = div != 0f ? data[p, y, x] / div : 0f;
                            }
                            break;
                        case BitDepth.Bpp64:
                            {
                                var data = (double[,,])result.Data;
                                double div = ((double[,,])divisor.Data)[0, y, x];
                                for (int p = 0; p < planes; p++)
                                    data[p, y, x] = div != 0d ? data[p, y, x] / div : 0d;
                            }
                            break;
                        default:
                            throw new ApplicationException(string.Format(Strings.UnknownEnumValue, BitDepth));
                    }
                }
            }

            return result;
        }

        #endregion

        #region Device work

        /// <summary>
        /// The name of the shared memory block of the transpose kernel.
        /// </summary>
        private const string TransposeMemberName = "transposeBlock";

        // The device launches of ToGrayscale, ToBitDepth and ToFormat, each made once and reused.
        private static Action GrayscaleGpuAction;
        private static Action BitDepthGpuAction;
        private static Action FormatGpuAction;

        // The device work of the conversions launched on the GPU path. It is not part of the code
        // at hand, and no device is served here (the GPU provider chooses the host path), so
        // reaching one of them is an error.
        private static void EmptyHandlerOne() { throw DeviceWorkNotAvailable(); }
        private static void EmptyHandlerTwo() { throw DeviceWorkNotAvailable(); }
        private static void EmptyHandlerThree() { throw DeviceWorkNotAvailable(); }
        private static void EmptyHandlerFour() { throw DeviceWorkNotAvailable(); }
        private static void EmptyHandlerFive() { throw DeviceWorkNotAvailable(); }
        private static void EmptyHandlerSix() { throw DeviceWorkNotAvailable(); }

        private static Exception DeviceWorkNotAvailable()
        {
            return new NotSupportedException("This operation has no device implementation; process the picture on the host.");
        }

        /// <summary>
        /// The state of FromSingleArray's device path.
        /// </summary>
        private sealed class GpuInputCopyClosure
        {
            public ProcessingOptions Options;
            public SpatialPicture Target;
            public GpuProcessingInfo GpuInfo;

            public void CopyOrReplaceInput()
            {
                throw DeviceWorkNotAvailable();
            }
        }

        /// <summary>
        /// The state of ToComplexArray's device path.
        /// </summary>
        private sealed class ComplexArrayState
        {
            public ProcessingOptions Options;
            public SpatialPicture Target;
            public GpuProcessingInfo GpuInfo;

            public void CopyOrReplaceOutput()
            {
                throw DeviceWorkNotAvailable();
            }
        }

        #endregion

        #region Masking

        /// <summary>
        /// Keeps the pixels inside <paramref name="bounds"/> whose mask sample (plane 0 of the mask,
        /// at the same place) equals <paramref name="maskValue"/> (0 to 1, converted to the mask's
        /// bit depth), and sets the others to zero. <see cref="MaskingMode.InPlace"/> changes this
        /// picture; <see cref="MaskingMode.NoClip"/> returns a new picture of the same size, zero
        /// outside the bounds; <see cref="MaskingMode.Clip"/> returns a new picture of the bounds'
        /// size.
        /// </summary>
        public SpatialPicture Mask(SpatialPicture pictureMask, double maskValue, IntegerBounds bounds, MaskingMode mode, ProcessingOptions processingOptions = null)
        {
            Checks.CheckFalse(IsCached);
            Checks.CheckPicture(pictureMask);
            Checks.CheckTrue(bounds.IsNonNegative);
            Checks.CheckTrue(new IntegerBounds(Size).Contains(bounds));
            Checks.CheckTrue(new IntegerBounds(pictureMask.Size).Contains(bounds));

            SpatialPicture result;
            IntegerPoint origin;
            switch (mode)
            {
                case MaskingMode.InPlace:
                    result = this;
                    origin = bounds.LeftTop;
                    break;
                case MaskingMode.NoClip:
                    result = new SpatialPicture((SpatialPictureProperties)GetProperties(), processingOptions);
                    origin = bounds.LeftTop;
                    break;
                case MaskingMode.Clip:
                    {
                        var properties = (SpatialPictureProperties)GetProperties();
                        properties.Width = bounds.Width;
                        properties.Height = bounds.Height;
                        result = new SpatialPicture(properties, processingOptions);
                        origin = IntegerPoint.Zero;
                        break;
                    }
                default:
                    throw new ApplicationException(string.Format(Strings.UnknownEnumValue, mode));
            }

            GpuProcessingInfo processingInfo;
            GetProcessingInfo(ref processingOptions, out processingInfo);

            if (processingInfo.UseGpu)
            {
                var job = new MaskJob
                {
                    Mask2 = pictureMask,
                    Origin = origin,
                    GpuInfo = processingInfo,
                    Source = this,
                    Destination = result,
                    FillValue = maskValue,
                    Bounds = bounds,
                    Mode = mode
                };
                GpuProvider.Launch(processingOptions, processingInfo, job.Execute);
                return result;
            }

            Func<int, int, bool> keep = CreateMaskTest(pictureMask, maskValue);
            switch (BitDepth)
            {
                case BitDepth.Bpp8: MaskCopy((byte[,,])Data, (byte[,,])result.Data, keep, bounds, origin); break;
                case BitDepth.Bpp16: MaskCopy((ushort[,,])Data, (ushort[,,])result.Data, keep, bounds, origin); break;
                case BitDepth.Bpp32: MaskCopy((float[,,])Data, (float[,,])result.Data, keep, bounds, origin); break;
                case BitDepth.Bpp64: MaskCopy((double[,,])Data, (double[,,])result.Data, keep, bounds, origin); break;
                default: throw new ApplicationException(string.Format(Strings.UnknownEnumValue, BitDepth));
            }

            return result;
        }

        private static void MaskCopy<T>(T[,,] source, T[,,] target, Func<int, int, bool> keep, IntegerBounds bounds, IntegerPoint origin)
        {
            int planes = source.GetLength(0);
            for (int y = bounds.Top; y <= bounds.Bottom; y++)
            {
                for (int x = bounds.Left; x <= bounds.Right; x++)
                {
                    bool kept = keep(x, y);
                    int targetX = x - bounds.Left + origin.X;
                    int targetY = y - bounds.Top + origin.Y;
                    for (int p = 0; p < planes; p++)
                        target[p, targetY, targetX] = kept ? source[p, y, x] : default(T);
                }
            }
        }

        private static Func<int, int, bool> CreateMaskTest(SpatialPicture mask, double maskValue)
        {
            switch (mask.BitDepth)
            {
                case BitDepth.Bpp8: { var data = (byte[,,])mask.Data; byte value = Color.GetValue8(maskValue); return (x, y) => data[0, y, x] == value; }
                case BitDepth.Bpp16: { var data = (ushort[,,])mask.Data; ushort value = Color.GetValue16(maskValue); return (x, y) => data[0, y, x] == value; }
                case BitDepth.Bpp32: { var data = (float[,,])mask.Data; float value = Color.GetValue32(maskValue); return (x, y) => data[0, y, x] == value; }
                case BitDepth.Bpp64: { var data = (double[,,])mask.Data; return (x, y) => data[0, y, x] == maskValue; }
                default: throw new ApplicationException(string.Format(Strings.UnknownEnumValue, mask.BitDepth));
            }
        }

        #endregion

        #region Bitmap

        /// <summary>
        /// Fills this RGB picture from a GDI+ bitmap of any pixel format; only the area shared by
        /// the bitmap and the picture is filled.
        /// </summary>
        public void FromBitmap(Bitmap bitmap)
        {
            Checks.CheckFalse(this.IsCached);
            Checks.CheckEqual(this.ColorSpace, ColorSpace.Rgb);
            Checks.CheckNotNull(bitmap);

            // 24bppRgb holds 3 bytes per pixel in blue, green, red order, as FromBackBuffer reads.
            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            try
            {
                this.FromBackBuffer(bitmapData.Scan0, bitmapData.Stride, bitmap.Width, bitmap.Height);
            }
            finally
            {
                bitmap.UnlockBits(bitmapData);
            }
        }

        #endregion
    }
}
