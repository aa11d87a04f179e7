/*
 * Converts spatial pictures to another colour space, bit depth or both, either on the CPU or by
 * handing a GPU action to GpuProvider.Launch. The static ChangeColorSpace, ChangeFormat and
 * ToGrayscale wrap the instance conversions. They call them with keepSame set, swap the caller's
 * reference to the result, and dispose the old picture only when a different object came back.
 * ToFormat hands off to ToBitDepth or ToColorSpace when only one property changes. Otherwise it
 * copies pixel by pixel through a reader and a writer that share one ChannelLayout. ToBitDepth,
 * ToColorSpace, ToFormat and ToSpatialPicture all refuse cached pictures.
 */
using System;
using CalneDor.Base.ColorManagement;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;

namespace CalneDor.Base.Pictures
{
    public partial class SpatialPicture : Picture, ICacheablePicture
    {
        #region Static auxiliary methods

        /// <summary>
        /// Replaces the caller's picture with one in targetColorSpace. Because keepSame is passed
        /// as true, a picture already in that space comes back as the same object, so nothing is
        /// disposed and the reference stays as it was.
        /// </summary>
        public static void ChangeColorSpace(ref SpatialPicture picture, ColorSpace targetColorSpace,
            ProcessingOptions processingOptions = null)
        {
            Checks.CheckPicture(picture, true);
            // Only colour spaces accepted by the transform context are allowed. ToColorSpace runs
            // the same check again, so this one only rejects earlier.
            CalneDor.Core.Checks.CheckTrue(ColorSpaceTransform.IsContextColorSpace(targetColorSpace));

            SpatialPicture newPicture = picture.ToColorSpace(targetColorSpace, true, processingOptions);

            // The old picture is disposed only when the conversion produced a separate object.
            // Disposing it when both references match would leave the caller holding a disposed
            // picture.
            if (!ReferenceEquals(picture, newPicture))
                picture.Dispose(processingOptions);

            picture = newPicture;
        }

        /// <summary>
        /// Same pattern as ChangeColorSpace, but colour space and bit depth change together through
        /// ToFormat. When neither differs, the original object is kept and not disposed.
        /// </summary>
        public static void ChangeFormat(ref SpatialPicture picture, ColorSpace targetColorSpace,
            BitDepth targetBitDepth, ProcessingOptions processingOptions = null)
        {
            Checks.CheckPicture(picture, true);
            CalneDor.Core.Checks.CheckTrue(ColorSpaceTransform.IsContextColorSpace(targetColorSpace));
            // The per-depth switches in ToBitDepth and ToFormat only have cases for Bpp8 through
            // Bpp64, so Undefined is rejected up front.
            CalneDor.Core.Checks.CheckNotEqual(targetBitDepth, BitDepth.Undefined);

            SpatialPicture newPicture = picture.ToFormat(targetColorSpace, targetBitDepth, true, processingOptions);

            if (!ReferenceEquals(picture, newPicture))
                picture.Dispose(processingOptions);

            picture = newPicture;
        }

        /// <summary>
        /// Replaces the caller's picture with a gray one. An already gray picture is kept when
        /// keepSame is true and cloned otherwise. With approximate set, Rgb and Xyz sources use a
        /// fixed luma weighting instead of the full colour-space transform. Every other case goes
        /// through ToColorSpace.
        /// </summary>
        public static void ToGrayscale(ref SpatialPicture picture, bool keepSame = true, bool approximate = false,
            ProcessingOptions processingOptions = null)
        {
            Checks.CheckPicture(picture, true);
            CalneDor.Core.Checks.CheckTrue(ColorSpaceTransform.IsContextColorSpace(picture.ColorSpace));

            // The original is held here because picture is reassigned below. This reference is
            // still needed as the pixel source and for the disposal check at the end.
            SpatialPicture spatialPicture = picture;

            if (spatialPicture.ColorSpace == ColorSpace.Gray)
            {
                // When keepSame is false, the clone replaces the reference, and the check at the
                // end then disposes the original gray picture.
                picture = keepSame ? spatialPicture : (SpatialPicture)spatialPicture.Clone(processingOptions);
            }
            else if (approximate && (spatialPicture.ColorSpace == ColorSpace.Rgb ||
                                     spatialPicture.ColorSpace == ColorSpace.Xyz))
            {
                GpuProcessingInfo processingInfo;
                // Called on the original before picture is reassigned. processingOptions is passed
                // by ref, and the possibly updated options are used both to allocate the result
                // and for the GPU launch.
                picture.GetProcessingInfo(ref processingOptions, out processingInfo);

                var pictureProperties = (SpatialPictureProperties)spatialPicture.GetProperties();
                // Only the colour space is changed on the copied properties, so the new picture
                // keeps the source's size and bit depth, and the typed array casts below match on
                // both sides.
                pictureProperties.SetColorSpace(ColorSpace.Gray);

                picture = new SpatialPicture(pictureProperties, processingOptions);

                // The GPU action is created lazily on first use and passed to GpuProvider.Launch.
                // In that case no pixels are written on the CPU.
                if (processingInfo.UseGpu)
                {
                    if (GrayscaleGpuAction == null)
                        GrayscaleGpuAction = new Action(EmptyHandlerFour);

                    GpuProvider.Launch(processingOptions, processingInfo, GrayscaleGpuAction);
                }
                else
                {
                    int width = spatialPicture.Width;
                    int height = spatialPicture.Height;
                    int i;
                    int j;

                    switch (spatialPicture.BitDepth)
                    {
                        // Fixed-point luma: the weights 9798, 19235 and 3735 sum to 32768, so
                        // shifting right by 15 divides by the weight total. Plane 2 gets about
                        // 0.299, plane 1 about 0.587 and plane 0 about 0.114, matching the
                        // floating-point cases. Example: all planes at 200 give 200 * 32768 >> 15
                        // = 200, so equal planes keep their value. Only plane 0 of the result is
                        // written.
                        case BitDepth.Bpp8:
                            byte[,,] data81 = (byte[,,])spatialPicture.Data;

                            byte[,,] data82 = (byte[,,])picture.Data;

                            for (i = 0; i < height; i++)
                                for (j = 0; j < width; j++)
                                    data82[0, i, j] =
                                        (byte)((9798 * data81[2, i, j] + 19235 * data81[1, i, j] +
                                                3735 * data81[0, i, j]) >> 15);
                            break;
                        // The same integer weights are used for 16-bit samples. The largest
                        // possible sum, 65535 * 32768 = 2,147,450,880, is still below
                        // int.MaxValue, so the int arithmetic cannot overflow before the shift.
                        case BitDepth.Bpp16:
                            ushort[,,] data161 = (ushort[,,])spatialPicture.Data;

                            ushort[,,] data162 = (ushort[,,])picture.Data;

                            for (i = 0; i < height; i++)
                                for (j = 0; j < width; j++)
                                    data162[0, i, j] =
                                        (ushort)((9798 * data161[2, i, j] + 19235 * data161[1, i, j] +
                                                  3735 * data161[0, i, j]) >> 15);
                            break;
                        // Floating-point depths apply the weights directly with no scaling or
                        // clamping, so the result stays in whatever range the source samples use.
                        case BitDepth.Bpp32:
                            float[,,] data321 = (float[,,])spatialPicture.Data;

                            float[,,] data322 = (float[,,])picture.Data;

                            for (i = 0; i < height; i++)
                                for (j = 0; j < width; j++)
                                    data322[0, i, j] =
                                        0.299f * data321[2, i, j] + 0.587f * data321[1, i, j] +
                                        0.114f * data321[0, i, j];
                            break;
                        case BitDepth.Bpp64:
                            double[,,] data641 = (double[,,])spatialPicture.Data;

                            double[,,] data642 = (double[,,])picture.Data;

                            for (i = 0; i < height; i++)
                                for (j = 0; j < width; j++)
                                    data642[0, i, j] =
                                        0.299 * data641[2, i, j] + 0.587 * data641[1, i, j] +
                                        0.114 * data641[0, i, j];
                            break;
                    }
                }
            }
            else
                picture = spatialPicture.ToColorSpace(ColorSpace.Gray, keepSame, processingOptions);

            // Covers all three branches. The original is disposed whenever a new or cloned picture
            // replaced it, and kept only when the very same object came back.
            if (!ReferenceEquals(picture, spatialPicture))
                spatialPicture.Dispose(processingOptions);
        }

        #endregion

        /// <summary>
        /// Rejects a disposed picture, then delegates to RelocateNew with PictureLocation.Memory.
        /// </summary>
        public override SpatialPicture ToRepresentativePicture(ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(IsDisposed);
            return RelocateNew(PictureLocation.Memory, processingOptions);
        }

        /// <summary>
        /// Converts each sample to targetBitDepth through the Color.GetValue* helpers, keeping
        /// size, planes and colour space. Cached pictures and BitDepth.Undefined are rejected.
        /// </summary>
        public SpatialPicture ToBitDepth(BitDepth targetBitDepth, bool keepSame = false,
            ProcessingOptions processingOptions = null)
        {
            // Cached pictures are refused before anything else, including the equal-depth
            // shortcut.
            CalneDor.Core.Checks.CheckFalse(IsCached);
            CalneDor.Core.Checks.CheckNotEqual(targetBitDepth, BitDepth.Undefined);

            // With equal depths, keepSame decides between returning this object and an independent
            // clone. As a result, the inner switches below never see equal source and target
            // depths.
            if (BitDepth == targetBitDepth)
            {
                if (!keepSame)
                    return (SpatialPicture)Clone(processingOptions);

                return this;
            }

            BitDepth sourceBitDepth = BitDepth;

            SpatialPictureProperties pictureProperties = (SpatialPictureProperties)GetProperties();
            pictureProperties.BitDepth = targetBitDepth;

            // Allocated before the GPU/CPU branch, so both paths work on the same target and the
            // method returns it either way.
            SpatialPicture picture = new SpatialPicture(pictureProperties, processingOptions);
            int width = Width;
            int height = Height;

            GpuProcessingInfo processingInfo;
            // GetProcessingInfo may replace processingOptions through the ref parameter, and the
            // updated options are what the GPU launch receives.
            GetProcessingInfo(ref processingOptions, out processingInfo);

            if (processingInfo.UseGpu)
            {
                if (BitDepthGpuAction == null)
                    BitDepthGpuAction = new Action(EmptyHandlerFive);

                // As in ToGrayscale, the action is created once on first use. The CPU loops are
                // skipped and the picture allocated above is returned.
                GpuProvider.Launch(processingOptions, processingInfo, BitDepthGpuAction);
            }
            else
            {
                int i;
                int j;
                int k;

                // The outer switch picks the destination array type and the inner switch, using
                // the saved sourceBitDepth, picks the source type. Every loop walks all Planes,
                // then rows, then columns, and converts each sample independently at the same
                // index in both arrays.
                switch (targetBitDepth)
                {
                    case BitDepth.Bpp8:
                        byte[,,] data81 = (byte[,,])picture.Data;

                        switch (sourceBitDepth)
                        {
                            case BitDepth.Bpp16:
                                ushort[,,] data162 = (ushort[,,])Data;

                                for (i = 0; i < Planes; i++)
                                    for (j = 0; j < height; j++)
                                        for (k = 0; k < width; k++)
                                            data81[i, j, k] = Color.GetValue8(data162[i, j, k]);
                                break;
                            case BitDepth.Bpp32:
                                float[,,] data32 = (float[,,])Data;

                                for (i = 0; i < Planes; i++)
                                    for (j = 0; j < height; j++)
                                        for (k = 0; k < width; k++)
                                            data81[i, j, k] = Color.GetValue8(data32[i, j, k]);
                                break;
                            case BitDepth.Bpp64:
                                double[,,] data642 = (double[,,])Data;

                                for (i = 0; i < Planes; i++)
                                    for (j = 0; j < height; j++)
                                        for (k = 0; k < width; k++)
                                            data81[i, j, k] = Color.GetValue8(data642[i, j, k]);
                                break;
                        }
                        break;
                    case BitDepth.Bpp16:
                        ushort[,,] data161 = (ushort[,,])picture.Data;

                        switch (sourceBitDepth)
                        {
                            case BitDepth.Bpp8:
                                byte[,,] data82 = (byte[,,])Data;

                                for (i = 0; i < Planes; i++)
                                    for (j = 0; j < height; j++)
                                        for (k = 0; k < width; k++)
                                            data161[i, j, k] = Color.GetValue16(data82[i, j, k]);
                                break;
                            case BitDepth.Bpp32:
                                float[,,] data322 = (float[,,])Data;

                                for (i = 0; i < Planes; i++)
                                    for (j = 0; j < height; j++)
                                        for (k = 0; k < width; k++)
                                            data161[i, j, k] = Color.GetValue16(data322[i, j, k]);
                                break;
                            case BitDepth.Bpp64:
                                double[,,] data642 = (double[,,])Data;

                                for (i = 0; i < Planes; i++)
                                    for (j = 0; j < height; j++)
                                        for (k = 0; k < width; k++)
                                            data161[i, j, k] = Color.GetValue16(data642[i, j, k]);
                                break;
                        }
                        break;
                    case BitDepth.Bpp32:
                        float[,,] data321 = (float[,,])picture.Data;

                        switch (sourceBitDepth)
                        {
                            case BitDepth.Bpp8:
                                byte[,,] data82 = (byte[,,])Data;

                                for (i = 0; i < Planes; i++)
                                    for (j = 0; j < height; j++)
                                        for (k = 0; k < width; k++)
                                            data321[i, j, k] = Color.GetValue32(data82[i, j, k]);
                                break;
                            case BitDepth.Bpp16:
                                ushort[,,] data162 = (ushort[,,])Data;

                                for (i = 0; i < Planes; i++)
                                    for (j = 0; j < height; j++)
                                        for (k = 0; k < width; k++)
                                            data321[i, j, k] = Color.GetValue32(data162[i, j, k]);
                                break;
                            case BitDepth.Bpp64:
                                double[,,] data64 = (double[,,])Data;

                                for (i = 0; i < Planes; i++)
                                    for (j = 0; j < height; j++)
                                        for (k = 0; k < width; k++)
                                            data321[i, j, k] = Color.GetValue32(data64[i, j, k]);
                                break;
                        }
                        break;
                    case BitDepth.Bpp64:
                        double[,,] data641 = (double[,,])picture.Data;

                        switch (sourceBitDepth)
                        {
                            case BitDepth.Bpp8:
                                byte[,,] data82 = (byte[,,])Data;

                                for (i = 0; i < Planes; i++)
                                    for (j = 0; j < height; j++)
                                        for (k = 0; k < width; k++)
                                            data641[i, j, k] = Color.GetValue64(data82[i, j, k]);
                                break;
                            case BitDepth.Bpp16:
                                ushort[,,] data162 = (ushort[,,])Data;

                                for (i = 0; i < Planes; i++)
                                    for (j = 0; j < height; j++)
                                        for (k = 0; k < width; k++)
                                            data641[i, j, k] = Color.GetValue64(data162[i, j, k]);
                                break;
                            case BitDepth.Bpp32:
                                float[,,] data32 = (float[,,])Data;

                                for (i = 0; i < Planes; i++)
                                    for (j = 0; j < height; j++)
                                        for (k = 0; k < width; k++)
                                            data641[i, j, k] = Color.GetValue64(data32[i, j, k]);
                                break;
                        }
                        break;
                }
            }

            return picture;
        }

        /// <summary>
        /// Returns this or a clone when the colour space already matches. Otherwise it allocates a
        /// picture with the target colour space and lets ColorSpaceTransform.Transform fill it from
        /// this one. Unlike ToBitDepth and ToFormat, there is no GPU branch here.
        /// </summary>
        public SpatialPicture ToColorSpace(ColorSpace targetColorSpace, bool keepSame = false,
            ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(IsCached);
            CalneDor.Core.Checks.CheckTrue(ColorSpaceTransform.IsContextColorSpace(targetColorSpace));

            ColorSpace sourceColorSpace = ColorSpace;

            // With keepSame true this very object is returned. Callers such as ChangeColorSpace
            // therefore compare references before disposing the source.
            if (sourceColorSpace == targetColorSpace)
            {
                if (!keepSame)
                    return (SpatialPicture)Clone(processingOptions);

                return this;
            }

            SpatialPictureProperties pictureProperties = (SpatialPictureProperties)GetProperties();
            pictureProperties.SetColorSpace(targetColorSpace);

            SpatialPicture picture = new SpatialPicture(pictureProperties, processingOptions);
            ColorSpaceTransform.Transform(this, picture, processingOptions);

            return picture;
        }

        /// <summary>
        /// Changes colour space and bit depth in one pass. When only one of them differs, the work
        /// is delegated, so keepSame only matters there. When both differ, a newly allocated
        /// picture is always returned.
        /// </summary>
        public SpatialPicture ToFormat(ColorSpace targetColorSpace, BitDepth targetBitDepth, bool keepSame = false,
            ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(IsCached);
            CalneDor.Core.Checks.CheckTrue(ColorSpaceTransform.IsContextColorSpace(targetColorSpace));
            CalneDor.Core.Checks.CheckNotEqual(targetBitDepth, BitDepth.Undefined);

            // Checked first, so when colour space and depth both already match, ToBitDepth's
            // equal-depth path chooses between this and a clone. Example: Rgb 8-bit to Rgb 16-bit
            // goes to ToBitDepth, while Rgb 8-bit to Gray 8-bit goes to ToColorSpace.
            if (ColorSpace == targetColorSpace)
                return ToBitDepth(targetBitDepth, keepSame, processingOptions);

            if (BitDepth == targetBitDepth)
                return ToColorSpace(targetColorSpace, keepSame, processingOptions);

            SpatialPictureProperties pictureProperties = (SpatialPictureProperties)GetProperties();
            // Both properties are set on the copy, so the allocation below has the target sample
            // type and colour space while keeping this picture's size.
            pictureProperties.BitDepth = targetBitDepth;
            pictureProperties.SetColorSpace(targetColorSpace);

            SpatialPicture picture = new SpatialPicture(pictureProperties, processingOptions);
            int width = Width;
            int height = Height;

            GpuProcessingInfo processingInfo;
            GetProcessingInfo(ref processingOptions, out processingInfo);

            if (processingInfo.UseGpu)
            {
                if (FormatGpuAction == null)
                    FormatGpuAction = new Action(EmptyHandlerSix);

                // Same lazy creation and launch as in ToBitDepth. The pixel loop below is skipped,
                // and the picture allocated above is returned.
                GpuProvider.Launch(processingOptions, processingInfo, FormatGpuAction);
            }
            else
            {
                Action<int, int, Color64> getColor = null;
                Action<Color64, int, int> setColor = null;

                // One layout is given to both the reader and the writer below. It carries a
                // Color64 and the 64-bit transform created from this picture's colour space to the
                // target colour space.
                ChannelLayout layout = new ChannelLayout();
                layout.PixelColor = new Color64(ColorSpace.Undefined);
                layout.Callback = ColorSpaceTransform.CreateTransform64(ColorSpace, targetColorSpace);

                // Component counts choose the reader and writer kinds: One selects the gray
                // variants and Three the RGB variants, regardless of the actual colour space.
                // BitDepth then selects the typed array and method.
                ColorComponents sourceComponents = ColorSpaceTransform.GetColorComponents(ColorSpace);
                ColorComponents targetComponents = ColorSpaceTransform.GetColorComponents(targetColorSpace);

                // The source side binds one typed array of this picture to a reader object and
                // exposes its method as getColor(row, column, colour).
                switch (sourceComponents)
                {
                    case ColorComponents.One:
                        GrayscaleColorWriter grayReader = new GrayscaleColorWriter();
                        grayReader.Context = layout;

                        switch (BitDepth)
                        {
                            case BitDepth.Bpp8:
                                grayReader.Bytes = (byte[,,])Data;
                                getColor = grayReader.WriteGray8;
                                break;
                            case BitDepth.Bpp16:
                                grayReader.Words = (ushort[,,])Data;
                                getColor = grayReader.WriteGray16;
                                break;
                            case BitDepth.Bpp32:
                                grayReader.Floats = (float[,,])Data;
                                getColor = grayReader.WriteGray32;
                                break;
                            case BitDepth.Bpp64:
                                grayReader.Doubles = (double[,,])Data;
                                getColor = grayReader.WriteGray64;
                                break;
                        }
                        break;
                    case ColorComponents.Three:
                        RgbColorWriter rgbReader = new RgbColorWriter();
                        rgbReader.Context = layout;

                        switch (BitDepth)
                        {
                            case BitDepth.Bpp8:
                                rgbReader.Bytes = (byte[,,])Data;
                                getColor = rgbReader.WriteRgb8;
                                break;
                            case BitDepth.Bpp16:
                                rgbReader.Words = (ushort[,,])Data;
                                getColor = rgbReader.WriteRgb16;
                                break;
                            case BitDepth.Bpp32:
                                rgbReader.Floats = (float[,,])Data;
                                getColor = rgbReader.WriteRgb32;
                                break;
                            case BitDepth.Bpp64:
                                rgbReader.Doubles = (double[,,])Data;
                                getColor = rgbReader.WriteRgb64;
                                break;
                        }
                        break;
                }

                // The target side binds the new picture's array to a writer and exposes its store
                // method as setColor(colour, row, column), using targetBitDepth rather than this
                // picture's depth.
                switch (targetComponents)
                {
                    case ColorComponents.One:
                        ColorChannelWriter grayWriter = new ColorChannelWriter();
                        grayWriter.Layout = layout;

                        switch (targetBitDepth)
                        {
                            case BitDepth.Bpp8:
                                grayWriter.Buffer8 = (byte[,,])picture.Data;
                                setColor = grayWriter.Store8;
                                break;
                            case BitDepth.Bpp16:
                                grayWriter.Buffer16 = (ushort[,,])picture.Data;
                                setColor = grayWriter.Store16;
                                break;
                            case BitDepth.Bpp32:
                                grayWriter.Buffer32 = (float[,,])picture.Data;
                                setColor = grayWriter.Store32;
                                break;
                            case BitDepth.Bpp64:
                                grayWriter.BufferDouble = (double[,,])picture.Data;
                                setColor = grayWriter.StoreDouble;
                                break;
                        }
                        break;
                    case ColorComponents.Three:
                        RgbChannelWriter rgbWriter = new RgbChannelWriter();
                        rgbWriter.Layout = layout;

                        switch (targetBitDepth)
                        {
                            case BitDepth.Bpp8:
                                rgbWriter.Buffer8 = (byte[,,])picture.Data;
                                setColor = rgbWriter.Store8;
                                break;
                            case BitDepth.Bpp16:
                                rgbWriter.Buffer16 = (ushort[,,])picture.Data;
                                setColor = rgbWriter.Store16;
                                break;
                            case BitDepth.Bpp32:
                                rgbWriter.Buffer32 = (float[,,])picture.Data;
                                setColor = rgbWriter.Store32;
                                break;
                            case BitDepth.Bpp64:
                                rgbWriter.BufferDouble = (double[,,])picture.Data;
                                setColor = rgbWriter.StoreDouble;
                                break;
                        }
                        break;
                }

                // One Color64 is created once and handed first to getColor and then to setColor
                // for each position (i, j), row by row. The same row and column index both arrays,
                // so the picture size is unchanged.
                Color64 c2 = new Color64(ColorSpace.Undefined);

                for (int i = 0; i < height; i++)
                    for (int j = 0; j < width; j++)
                    {
                        getColor(i, j, c2);
                        setColor(c2, i, j);
                    }
            }

            return picture;
        }

        /// <summary>
        /// Converts to the format described by properties, which must be non-null and match this
        /// picture's size. keepSame is left at false, so even when colour space and depth already
        /// match, ToFormat reaches ToBitDepth and returns a clone rather than this object.
        /// </summary>
        protected override SpatialPicture ToSpatialPicture(SpatialPictureProperties properties,
            ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(IsCached);
            CalneDor.Core.Checks.CheckNotNull(properties);
            CalneDor.Core.Checks.CheckTrue(IsCompatibleWith(properties, PictureComparisons.Size));

            return ToFormat(properties.ColorSpace, properties.BitDepth, processingOptions: processingOptions);
        }
    }
}
