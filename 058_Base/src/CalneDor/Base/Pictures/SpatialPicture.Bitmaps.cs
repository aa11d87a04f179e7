/*
 * Moves pixel data between this picture's planar channel arrays and platform bitmaps, and
 * dispatches GPU bit-depth conversions between two pictures. Data is indexed as [channel, y, x]
 * and its element type follows BitDepth: byte for Bpp8, ushort for Bpp16, float for Bpp32, double
 * for Bpp64. The static factories size an RGB picture from the source and then hand off to the
 * matching instance loader, which requires an uncached picture. Export paths write 8-bit values
 * per channel with channel 0 as red, either as premultiplied 32-bit BGRA for GDI+ or through a
 * locked WPF WriteableBitmap. ConvertBitDepthOnGpu picks one kernel for each pair of source and
 * destination depths.
 */
namespace CalneDor.Base.Pictures
{
    using Cudafy.Host;
    using CalneDor.Base.ColorManagement;
    using CalneDor.Core;
    using CalneDor.Core.Gpu;
    using CalneDor.Core.Jobs;
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Color = CalneDor.Base.ColorManagement.Color;
    using PixelFormat = System.Drawing.Imaging.PixelFormat;

    public partial class SpatialPicture : Picture, ICacheablePicture
    {
        #region Public Methods

        /// <summary>
        /// Builds a new picture whose width and height match the bitmap, at the requested depth and
        /// an RGB color space, then fills it through the instance FromBitmap.
        /// </summary>
        public static SpatialPicture FromBitmap(Bitmap bitmap, BitDepth bitDepth, double resolution = 96)
        {
            Checks.CheckNotNull(bitmap);
            // Ind8 is refused here, and none of the depth switches in this file has an Ind8
            // branch.
            Checks.CheckNotEqual(bitDepth, BitDepth.Ind8);
            // Checks.CheckDouble bounds the resolution by 1 and 8000; 96 is the default when the
            // caller gives none.
            Checks.CheckDouble(resolution, 1, 8000);

            SpatialPictureProperties properties = new SpatialPictureProperties
            {
                Width = bitmap.Width,
                Height = bitmap.Height,
                BitDepth = bitDepth,
                Resolution = resolution
            };
            // The color space is set before construction, and the instance loaders in this file
            // check for Rgb before copying, so it has to be in place when FromBitmap runs.
            properties.SetColorSpace(ColorSpace.Rgb);

            SpatialPicture picture = new SpatialPicture(properties);
            picture.FromBitmap(bitmap);
            return picture;
        }

        /// <summary>
        /// Allocates a bitmap of the picture's size in the one pixel format the overload below
        /// accepts, then fills it.
        /// </summary>
        public Bitmap ToBitmap()
        {
            Checks.CheckFalse(this.IsCached);

            // Format32bppPArgb is premultiplied, but every export loop writes an alpha of 255, so
            // the colour bytes are the same as they would be without premultiplication.
            Bitmap bitmap = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppPArgb);
            this.ToBitmap(bitmap);
            return bitmap;
        }

        /// <summary>
        /// Writes every pixel of the picture into a caller-supplied bitmap of the same size,
        /// converting each channel to 8 bits. The picture must not be cached and must be in memory,
        /// because Data is cast to a host array and read element by element.
        /// </summary>
        public unsafe void ToBitmap(Bitmap bitmap)
        {
            Checks.CheckFalse(this.IsCached);
            Checks.CheckEqual(this.Location, PictureLocation.Memory);
            Checks.CheckNotNull(bitmap);
            Checks.CheckEqual(bitmap.PixelFormat, PixelFormat.Format32bppPArgb);
            Checks.CheckEqual(this.Width, bitmap.Width);
            Checks.CheckEqual(this.Height, bitmap.Height);
            Checks.CheckEqual(bitmap.PixelFormat, PixelFormat.Format32bppPArgb);

            // Locks the whole bitmap for writing; the lock gives Scan0 and Stride, which the
            // pointer loops below use, and it is released by UnlockBits once the switch is done.
            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);

            byte* line = (byte*)bitmapData.Scan0;
            byte value8;

            // The number of components decides the layout: one component is a grey level copied to
            // all three colour bytes, and three components map one to one onto red, green and
            // blue. Any other count matches neither case, so no pixels are written.
            ColorComponents components = ColorSpaceTransform.GetColorComponents(this.ColorSpace);

            switch (components)
            {
                case ColorComponents.One:
                    switch (this.BitDepth)
                    {
                        case BitDepth.Bpp8:

                            byte[,,] data8 = (byte[,,])this.Data;

                            // Grey, 8-bit: the stored byte goes straight into the output with no
                            // conversion.
                            for (int iY = 0; iY < bitmapData.Height; iY++)
                            {
                                // Each row restarts from Scan0 plus y times Stride instead of
                                // carrying the pointer on, so any padding at the end of a row is
                                // skipped. For example, row 2 of a 10-pixel-wide bitmap with a
                                // stride of 40 starts 80 bytes after Scan0.
                                line = (byte*)bitmapData.Scan0 + iY * bitmapData.Stride;

                                for (int iX = 0; iX < bitmapData.Width; iX++)
                                {
                                    value8 = data8[0, iY, iX];
                                    // Memory order for this format is blue, green, red, alpha, so
                                    // offset 3 is alpha (opaque) and offsets 2, 1 and 0 take the
                                    // red, green and blue values.
                                    line[3] = 255;
                                    line[2] = value8;
                                    line[1] = value8;
                                    line[0] = value8;
                                    line += 4;
                                }
                            }

                            break;

                        case BitDepth.Bpp16:

                            ushort[,,] data16 = (ushort[,,])this.Data;

                            for (int iY = 0; iY < bitmapData.Height; iY++)
                            {
                                line = (byte*)bitmapData.Scan0 + iY * bitmapData.Stride;

                                for (int iX = 0; iX < bitmapData.Width; iX++)
                                {
                                    // Wider samples are brought down to a byte by Color.GetValue8
                                    // before they are written; the 32-bit and 64-bit branches do
                                    // the same with float and double samples.
                                    value8 = Color.GetValue8(data16[0, iY, iX]);
                                    line[3] = 255;
                                    line[2] = value8;
                                    line[1] = value8;
                                    line[0] = value8;
                                    line += 4;
                                }
                            }

                            break;

                        case BitDepth.Bpp32:

                            float[,,] data32 = (float[,,])this.Data;

                            for (int iY = 0; iY < bitmapData.Height; iY++)
                            {
                                line = (byte*)bitmapData.Scan0 + iY * bitmapData.Stride;

                                for (int iX = 0; iX < bitmapData.Width; iX++)
                                {
                                    value8 = Color.GetValue8(data32[0, iY, iX]);
                                    line[3] = 255;
                                    line[2] = value8;
                                    line[1] = value8;
                                    line[0] = value8;
                                    line += 4;
                                }
                            }

                            break;

                        case BitDepth.Bpp64:

                            double[,,] data64 = (double[,,])this.Data;

                            for (int iY = 0; iY < bitmapData.Height; iY++)
                            {
                                line = (byte*)bitmapData.Scan0 + iY * bitmapData.Stride;

                                for (int iX = 0; iX < bitmapData.Width; iX++)
                                {
                                    value8 = Color.GetValue8(data64[0, iY, iX]);
                                    line[3] = 255;
                                    line[2] = value8;
                                    line[1] = value8;
                                    line[0] = value8;
                                    line += 4;
                                }
                            }

                            break;
                    }

                    break;

                case ColorComponents.Three:

                    switch (this.BitDepth)
                    {
                        case BitDepth.Bpp8:

                            byte[,,] data8 = (byte[,,])this.Data;

                            for (int iY = 0; iY < bitmapData.Height; iY++)
                            {
                                line = (byte*)bitmapData.Scan0 + iY * bitmapData.Stride;

                                for (int iX = 0; iX < bitmapData.Width; iX++)
                                {
                                    // Channel 0 goes to offset 2 (red) and channel 2 to offset 0
                                    // (blue), reversing the channel order into the BGRA layout.
                                    line[3] = 255;
                                    line[2] = data8[0, iY, iX];
                                    line[1] = data8[1, iY, iX];
                                    line[0] = data8[2, iY, iX];
                                    line += 4;
                                }
                            }

                            break;

                        case BitDepth.Bpp16:

                            ushort[,,] data16 = (ushort[,,])this.Data;

                            for (int iY = 0; iY < bitmapData.Height; iY++)
                            {
                                line = (byte*)bitmapData.Scan0 + iY * bitmapData.Stride;

                                for (int iX = 0; iX < bitmapData.Width; iX++)
                                {
                                    line[3] = 255;
                                    // Each of the three 16-bit channels is converted to 8 bits
                                    // separately, so a pixel needs three Color.GetValue8 calls.
                                    line[2] = Color.GetValue8(data16[0, iY, iX]);
                                    line[1] = Color.GetValue8(data16[1, iY, iX]);
                                    line[0] = Color.GetValue8(data16[2, iY, iX]);
                                    line += 4;
                                }
                            }

                            break;

                        case BitDepth.Bpp32:

                            float[,,] data32 = (float[,,])this.Data;

                            for (int iY = 0; iY < bitmapData.Height; iY++)
                            {
                                line = (byte*)bitmapData.Scan0 + iY * bitmapData.Stride;

                                for (int iX = 0; iX < bitmapData.Width; iX++)
                                {
                                    line[3] = 255;
                                    line[2] = Color.GetValue8(data32[0, iY, iX]);
                                    line[1] = Color.GetValue8(data32[1, iY, iX]);
                                    line[0] = Color.GetValue8(data32[2, iY, iX]);
                                    line += 4;
                                }
                            }

                            break;

                        case BitDepth.Bpp64:

                            double[,,] data64 = (double[,,])this.Data;

                            for (int iY = 0; iY < bitmapData.Height; iY++)
                            {
                                line = (byte*)bitmapData.Scan0 + iY * bitmapData.Stride;

                                for (int iX = 0; iX < bitmapData.Width; iX++)
                                {
                                    line[3] = 255;
                                    line[2] = Color.GetValue8(data64[0, iY, iX]);
                                    line[1] = Color.GetValue8(data64[1, iY, iX]);
                                    line[0] = Color.GetValue8(data64[2, iY, iX]);
                                    line += 4;
                                }
                            }

                            break;
                    }

                    break;
            }

            // Unlocking hands the written pixels back to GDI+; the bitmap stays locked until this
            // line runs.
            bitmap.UnlockBits(bitmapData);
        }

        /// <summary>
        /// Same pattern as FromBitmap: size an RGB picture from the SafeBitmap, then copy its back
        /// buffer in through the instance FromSafeBitmap.
        /// </summary>
        public static SpatialPicture FromSafeBitmap(SafeBitmap safeBitmap, BitDepth bitDepth, double resolution = 96)
        {
            Checks.CheckNotNull(safeBitmap);
            Checks.CheckNotEqual(bitDepth, BitDepth.Ind8);
            Checks.CheckDouble(resolution, 1, 8000);

            SpatialPictureProperties properties = new SpatialPictureProperties
            {
                Width = safeBitmap.Width,
                Height = safeBitmap.Height,
                BitDepth = bitDepth,
                Resolution = resolution
            };
            properties.SetColorSpace(ColorSpace.Rgb);

            SpatialPicture picture = new SpatialPicture(properties);
            picture.FromSafeBitmap(safeBitmap);
            return picture;
        }

        /// <summary>
        /// Sizes the picture from PixelWidth and PixelHeight, which are device pixels rather than
        /// DPI-scaled units, then loads it through the instance FromBitmapSource.
        /// </summary>
        public static SpatialPicture FromBitmapSource(BitmapSource bitmapSource, BitDepth bitDepth, double resolution = 96)
        {
            Checks.CheckNotNull(bitmapSource);
            Checks.CheckNotEqual(bitDepth, BitDepth.Ind8);
            Checks.CheckDouble(resolution, 1, 8000);

            SpatialPictureProperties properties = new SpatialPictureProperties
            {
                Width = bitmapSource.PixelWidth,
                Height = bitmapSource.PixelHeight,
                BitDepth = bitDepth,
                Resolution = resolution
            };
            properties.SetColorSpace(ColorSpace.Rgb);

            SpatialPicture picture = new SpatialPicture(properties);
            picture.FromBitmapSource(bitmapSource);
            return picture;
        }

        /// <summary>
        /// Copies a SafeBitmap's back buffer into this picture. The bitmap's lock state is left as
        /// the caller had it: it is locked only if it was unlocked on entry, and only that lock is
        /// released.
        /// </summary>
        public void FromSafeBitmap(SafeBitmap safeBitmap)
        {
            Checks.CheckFalse(this.IsCached);
            Checks.CheckEqual(this.ColorSpace, ColorSpace.Rgb);
            Checks.CheckNotNull(safeBitmap);

            // The lock state is recorded before anything is done, so a bitmap the caller already
            // holds locked is neither locked twice nor unlocked here.
            bool locked = safeBitmap.IsLocked;

            if (!locked)
            {
                safeBitmap.Lock();
            }

            // The back buffer is read as 3 bytes per pixel in blue, green, red order; see
            // FromBackBuffer.
            this.FromBackBuffer(safeBitmap.BackBuffer, safeBitmap.BackBufferStride, safeBitmap.Width, safeBitmap.Height);

            if (!locked)
            {
                safeBitmap.Unlock(false);
            }
        }

        /// <summary>
        /// Reads a WPF bitmap into this RGB picture, converting it to Rgb24 first when needed. Only
        /// the area shared by the picture and the bitmap is copied.
        /// </summary>
        public void FromBitmapSource(BitmapSource bitmapSource)
        {
            Checks.CheckFalse(this.IsCached);
            Checks.CheckEqual(this.ColorSpace, ColorSpace.Rgb);
            Checks.CheckNotNull(bitmapSource);

            // FormatConvertedBitmap turns any other source format into packed 3-byte RGB, so the
            // loops below can read it at a fixed 3 bytes per pixel.
            if (bitmapSource.Format != PixelFormats.Rgb24)
            {
                bitmapSource = new FormatConvertedBitmap(bitmapSource, PixelFormats.Rgb24, null, 0);
            }

            int widthBuffer = this.Width;
            int heightBuffer = this.Height;
            int widthBitmap = bitmapSource.PixelWidth;
            int heightBitmap = bitmapSource.PixelHeight;

            // The copied area is the overlap of the two sizes. For example, a 100×50 bitmap read
            // into an 80×60 picture fills columns 0 to 79 of rows 0 to 49, and picture rows 50 to
            // 59 keep their earlier contents.
            Rectangle rectangle = new Rectangle(0, 0, Math.Min(widthBuffer, widthBitmap), Math.Min(heightBuffer, heightBitmap));

            // The stride is the full bitmap width at 3 bytes per pixel with no row padding, and
            // CopyPixels uses the same value, so row y always starts at y times stride in
            // pixBitmap.
            int stride = widthBitmap * 3;

            byte[] pixBitmap = new byte[stride * heightBitmap];

            // Copies the whole source, not just the overlap, into a managed array; the loops then
            // read only the overlapping rectangle.
            bitmapSource.CopyPixels(pixBitmap, stride, 0);

            int indexBitmap = 0;

            switch (this.BitDepth)
            {
                case BitDepth.Bpp8:

                    byte[,,] data8 = (byte[,,])this.Data;

                    for (int iY = 0; iY < rectangle.Height; iY++)
                    {
                        // The row offset uses the bitmap's stride, not the picture's width, so a
                        // bitmap wider than the picture still lines up row by row. For width 100,
                        // row 3 starts at byte 900.
                        indexBitmap = iY * stride;

                        for (int iX = 0; iX < rectangle.Width; iX++)
                        {
                            // Rgb24 stores red, green and blue in that order, so byte offsets 0, 1
                            // and 2 go directly to channels 0, 1 and 2.
                            data8[0, iY, iX] = pixBitmap[indexBitmap];
                            data8[1, iY, iX] = pixBitmap[indexBitmap + 1];
                            data8[2, iY, iX] = pixBitmap[indexBitmap + 2];

                            indexBitmap += 3;
                        }
                    }

                    break;

                case BitDepth.Bpp16:

                    ushort[,,] data16 = (ushort[,,])this.Data;

                    for (int iY = 0; iY < rectangle.Height; iY++)
                    {
                        indexBitmap = iY * stride;

                        for (int iX = 0; iX < rectangle.Width; iX++)
                        {
                            // For deeper pictures each 8-bit sample is widened through
                            // Color.GetValue16, GetValue32 or GetValue64, matching the element
                            // type of Data.
                            data16[0, iY, iX] = Color.GetValue16(pixBitmap[indexBitmap]);
                            data16[1, iY, iX] = Color.GetValue16(pixBitmap[indexBitmap + 1]);
                            data16[2, iY, iX] = Color.GetValue16(pixBitmap[indexBitmap + 2]);

                            indexBitmap += 3;
                        }
                    }

                    break;

                case BitDepth.Bpp32:

                    float[,,] data32 = (float[,,])this.Data;

                    for (int iY = 0; iY < rectangle.Height; iY++)
                    {
                        indexBitmap = iY * stride;

                        for (int iX = 0; iX < rectangle.Width; iX++)
                        {
                            data32[0, iY, iX] = Color.GetValue32(pixBitmap[indexBitmap]);
                            data32[1, iY, iX] = Color.GetValue32(pixBitmap[indexBitmap + 1]);
                            data32[2, iY, iX] = Color.GetValue32(pixBitmap[indexBitmap + 2]);

                            indexBitmap += 3;
                        }
                    }

                    break;

                case BitDepth.Bpp64:

                    double[,,] data64 = (double[,,])this.Data;

                    for (int iY = 0; iY < rectangle.Height; iY++)
                    {
                        indexBitmap = iY * stride;

                        for (int iX = 0; iX < rectangle.Width; iX++)
                        {
                            data64[0, iY, iX] = Color.GetValue64(pixBitmap[indexBitmap]);
                            data64[1, iY, iX] = Color.GetValue64(pixBitmap[indexBitmap + 1]);
                            data64[2, iY, iX] = Color.GetValue64(pixBitmap[indexBitmap + 2]);

                            indexBitmap += 3;
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Copies pixels from unmanaged memory holding 3 bytes per pixel into Data. The caller
        /// supplies the stride and the size in pixels, and must keep the memory readable for height
        /// rows of that stride while the method runs.
        /// </summary>
        public unsafe void FromBackBuffer(IntPtr backBuffer, int backBufferStride, int widthBitmap, int heightBitmap)
        {
            Checks.CheckFalse(this.IsCached);
            Checks.CheckNotNull(backBuffer);
            Checks.CheckTrue(backBufferStride > 0);
            Checks.CheckTrue(widthBitmap > 0);
            Checks.CheckTrue(heightBitmap > 0);

            int widthBuffer = this.Width;
            int heightBuffer = this.Height;

            // As in FromBitmapSource, only the overlap of the picture and the buffer is written;
            // pixels outside it keep their values.
            int width = Math.Min(widthBuffer, widthBitmap);
            int height = Math.Min(heightBuffer, heightBitmap);

            byte* line;

            switch (this.BitDepth)
            {
                case BitDepth.Bpp8:

                    byte[,,] data8 = (byte[,,])this.Data;

                    for (int y = 0; y < height; y++)
                    {
                        // Rows are found as backBuffer plus y times backBufferStride, so a buffer
                        // with padded rows is read correctly. With a stride of 304 for a
                        // 100-pixel-wide buffer, row 1 starts at byte 304, not at byte 300.
                        line = (byte*)backBuffer + y * backBufferStride;

                        for (int x = 0; x < width; x++)
                        {
                            // Bytes are taken in blue, green, red order: offset 2 goes to channel
                            // 0 and offset 0 to channel 2. This is the reverse of the Rgb24 order
                            // used by FromBitmapSource.
                            data8[0, y, x] = line[2];
                            data8[1, y, x] = line[1];
                            data8[2, y, x] = line[0];
                            line += 3;
                        }
                    }

                    break;

                case BitDepth.Bpp16:

                    ushort[,,] data16 = (ushort[,,])this.Data;

                    for (int y = 0; y < height; y++)
                    {
                        line = (byte*)backBuffer + y * backBufferStride;

                        for (int x = 0; x < width; x++)
                        {
                            data16[0, y, x] = Color.GetValue16(line[2]);
                            data16[1, y, x] = Color.GetValue16(line[1]);
                            data16[2, y, x] = Color.GetValue16(line[0]);
                            line += 3;
                        }
                    }

                    break;

                case BitDepth.Bpp32:

                    float[,,] data32 = (float[,,])this.Data;

                    for (int y = 0; y < height; y++)
                    {
                        line = (byte*)backBuffer + y * backBufferStride;

                        for (int x = 0; x < width; x++)
                        {
                            data32[0, y, x] = Color.GetValue32(line[2]);
                            data32[1, y, x] = Color.GetValue32(line[1]);
                            data32[2, y, x] = Color.GetValue32(line[0]);
                            line += 3;
                        }
                    }

                    break;

                case BitDepth.Bpp64:

                    double[,,] data64 = (double[,,])this.Data;

                    for (int y = 0; y < height; y++)
                    {
                        line = (byte*)backBuffer + y * backBufferStride;

                        for (int x = 0; x < width; x++)
                        {
                            data64[0, y, x] = Color.GetValue64(line[2]);
                            data64[1, y, x] = Color.GetValue64(line[1]);
                            data64[2, y, x] = Color.GetValue64(line[0]);
                            line += 3;
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Produces a WPF bitmap of the picture at its resolution, for both axes, in 3-byte RGB.
        /// The returned object is the WriteableBitmap itself.
        /// </summary>
        public BitmapSource ToBitmapSource()
        {
            Checks.CheckFalse(this.IsCached);

            int width = this.Width;
            int height = this.Height;

            WriteableBitmap wb = new WriteableBitmap(width, height, this.Resolution, this.Resolution, PixelFormats.Rgb24, null);
            // The WriteableBitmap must be locked before its back buffer is written; ToBackBuffer
            // fills it while the lock is held.
            wb.Lock();
            this.ToBackBuffer(wb.BackBuffer, wb.BackBufferStride, width, height);
            // Marking the whole area dirty before Unlock makes WPF pick up the new pixels; without
            // it the written buffer would not be presented.
            wb.AddDirtyRect(new Int32Rect(0, 0, width, height));
            wb.Unlock();
            return wb;
        }

        #endregion Public Methods

        /// <summary>
        /// Runs a GPU kernel that converts this picture's Data into dstPicture's Data at the
        /// destination depth. The launch grid is sized from this picture's width and height, so
        /// both pictures are expected to have the same dimensions.
        /// </summary>
        private void ConvertBitDepthOnGpu(SpatialPicture dstPicture, GpuProcessingInfo gpuInfo)
        {
            // Blocks and threads per block come from the processing info for the given size, and
            // every launch below uses the same pair.
            GpuLaunchInfo gpuLaunchInfo = gpuInfo.GetLaunchInfo(this.Width, this.Height);

            GPGPU gpu = gpuInfo.Device.Gpu;

            switch (this.BitDepth)
            {
                case BitDepth.Bpp8:

                    switch (dstPicture.BitDepth)
                    {
                        case BitDepth.Bpp16:
                            {
                                // The kernel names list the destination depth first and the source
                                // depth second: ToBitDepth16_8 reads byte data and writes ushort
                                // data.
                                gpu.Launch(gpuLaunchInfo.BlocksPerGrid, gpuLaunchInfo.ThreadsPerBlock, KernelSpatialPictureToBitDepth16_8, (byte[,,])this.Data, (ushort[,,])dstPicture.Data);

                                break;
                            }

                        case BitDepth.Bpp32:
                            {
                                // 8-bit to 32-bit float widens each byte sample on the device into
                                // the destination's float array.
                                gpu.Launch(gpuLaunchInfo.BlocksPerGrid, gpuLaunchInfo.ThreadsPerBlock, KernelSpatialPictureToBitDepth32_8, (byte[,,])this.Data, (float[,,])dstPicture.Data);

                                break;
                            }

                        case BitDepth.Bpp64:
                            {
                                Checks.CheckGpuDoublePrecision();

                                break;
                            }
                    }

                    break;

                case BitDepth.Bpp16:

                    switch (dstPicture.BitDepth)
                    {
                        case BitDepth.Bpp8:
                            {
                                // 16-bit to 8-bit narrows each ushort sample into the
                                // destination's byte array, through the kernel named 8_16.
                                gpu.Launch(gpuLaunchInfo.BlocksPerGrid, gpuLaunchInfo.ThreadsPerBlock, KernelSpatialPictureToBitDepth8_16, (ushort[,,])this.Data, (byte[,,])dstPicture.Data);

                                break;
                            }

                        case BitDepth.Bpp32:
                            {
                                // 16-bit to 32-bit writes float samples from the ushort source
                                // through the kernel named 32_16.
                                gpu.Launch(gpuLaunchInfo.BlocksPerGrid, gpuLaunchInfo.ThreadsPerBlock, KernelSpatialPictureToBitDepth32_16, (ushort[,,])this.Data, (float[,,])dstPicture.Data);

                                break;
                            }

                        case BitDepth.Bpp64:
                            {
                                Checks.CheckGpuDoublePrecision();

                                break;
                            }
                    }

                    break;

                case BitDepth.Bpp32:

                    switch (dstPicture.BitDepth)
                    {
                        case BitDepth.Bpp8:
                            {
                                // From 32-bit float, the 8_32 and 16_32 kernels narrow the samples
                                // to byte or ushort destinations.
                                gpu.Launch(gpuLaunchInfo.BlocksPerGrid, gpuLaunchInfo.ThreadsPerBlock, KernelSpatialPictureToBitDepth8_32, (float[,,])this.Data, (byte[,,])dstPicture.Data);

                                break;
                            }

                        case BitDepth.Bpp16:
                            {
                                // The 16_32 kernel takes the float source array and writes the
                                // destination's ushort array.
                                gpu.Launch(gpuLaunchInfo.BlocksPerGrid, gpuLaunchInfo.ThreadsPerBlock, KernelSpatialPictureToBitDepth16_32, (float[,,])this.Data, (ushort[,,])dstPicture.Data);

                                break;
                            }

                        case BitDepth.Bpp64:
                            {
                                Checks.CheckGpuDoublePrecision();

                                break;
                            }
                    }

                    break;

                // When the source is 64-bit, every destination depth goes through
                // Checks.CheckGpuDoublePrecision.
                case BitDepth.Bpp64:

                    switch (dstPicture.BitDepth)
                    {
                        case BitDepth.Bpp8:
                            {
                                Checks.CheckGpuDoublePrecision();

                                break;
                            }

                        case BitDepth.Bpp16:
                            {
                                Checks.CheckGpuDoublePrecision();

                                break;
                            }

                        case BitDepth.Bpp32:
                            {
                                Checks.CheckGpuDoublePrecision();

                                break;
                            }

                        case BitDepth.Bpp64:
                            {
                                Checks.CheckGpuDoublePrecision();

                                break;
                            }
                    }

                    break;

                // For any source depth not listed above, the only step is the double-precision
                // check, taken only when the destination is Bpp64.
                default:
                    {
                        if (dstPicture.BitDepth == BitDepth.Bpp64)
                        {
                            Checks.CheckGpuDoublePrecision();
                        }

                        break;
                    }
            }
        }
    }
}
