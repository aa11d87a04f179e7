using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using CalneDor.Core;
using CalneDor.Core.Jobs;
using CalneDor.Base.Pictures;
using CalneDor.Base.ColorManagement;
using Conversions = CalneDor.Base.Pictures.Conversions;

/// <summary>
/// Implements codec wrapper for Windows Imaging Component (WIC).
/// </summary>
/// <remarks>
/// XML codec ID is <c>&quot;wic&quot;</c>.
/// </remarks>
internal sealed class WicImageCodec : ImageCodec
{
    /// <summary>
    /// The ID that uniquely identifies this codec.
    /// </summary>
    public const string WicIdentifier = "wic";

    /// <summary>
    /// BMP file format, 8-bit per channel.
    /// </summary>
    public static readonly ImageFormat Bmp = new ImageFormat(WicIdentifier, "BMP", "Windows or OS/2 BitMaP file format", new string[] { ".bmp" },
        BitDepths.Bpp8, ImageFormatOptions.FileRead | ImageFormatOptions.FileWrite | ImageFormatOptions.StreamRead | ImageFormatOptions.StreamWrite);

    /// <summary>
    /// Icon file format, 8-bit per channel.
    /// </summary>
    public static readonly ImageFormat Ico = new ImageFormat(WicIdentifier, ResourceStrings.Get(26674), ResourceStrings.Get(30142), new string[] { ResourceStrings.Get(30121) },
        BitDepths.Bpp8, ImageFormatOptions.FileRead | ImageFormatOptions.FileWrite | ImageFormatOptions.StreamRead | ImageFormatOptions.StreamWrite);

    /// <summary>
    /// GIF file format, 8-bit per channel.
    /// </summary>
    public static readonly ImageFormat Gif = new ImageFormat(WicIdentifier, "GIF", "Graphics Interchange File format", new string[] { ".gif" },
        BitDepths.Bpp8, ImageFormatOptions.FileRead | ImageFormatOptions.FileWrite | ImageFormatOptions.StreamRead | ImageFormatOptions.StreamWrite);

    /// <summary>
    /// Windows Media Photo file format, 8, 16 or 32-bit per channel.
    /// </summary>
    public static readonly ImageFormat Wmp = new ImageFormat(WicIdentifier, "WDP", "Windows Media Photo file format", new string[] { ".wmp", ".wdp" },
        BitDepths.Bpp8 | BitDepths.Bpp16 | BitDepths.Bpp32, ImageFormatOptions.FileRead | ImageFormatOptions.FileWrite | ImageFormatOptions.StreamRead | ImageFormatOptions.StreamWrite | ImageFormatOptions.StreamOptimize);

    /// <summary>
    /// JPEG file format, 8-bit per channel.
    /// </summary>
    public static readonly ImageFormat Jpeg = new ImageFormat(WicIdentifier, "JPEG", "Joint Photographic Experts Group file format", new string[] { ".jpg", ".jpeg", ".jfif", ResourceStrings.Get(27396) },
        BitDepths.Bpp8, ImageFormatOptions.FileRead | ImageFormatOptions.FileWrite | ImageFormatOptions.StreamRead | ImageFormatOptions.StreamWrite | ImageFormatOptions.StreamOptimize);

    /// <summary>
    /// PNG file format, 8 or 16-bit per channel.
    /// </summary>
    public static readonly ImageFormat Png = new ImageFormat(WicIdentifier, "PNG", "Portable Network Graphics file format", new string[] { ".png" },
        BitDepths.Bpp8 | BitDepths.Bpp16, ImageFormatOptions.FileRead | ImageFormatOptions.FileWrite | ImageFormatOptions.StreamRead | ImageFormatOptions.StreamWrite);

    /// <summary>
    /// TIFF file format, 8 or 16-bit per channel.
    /// </summary>
    public static readonly ImageFormat Tiff = new ImageFormat(WicIdentifier, "TIFF", "Tagged Image File format", new string[] { ".tif", ".tiff" },
        BitDepths.Bpp8 | BitDepths.Bpp16, ImageFormatOptions.FileRead | ImageFormatOptions.FileWrite | ImageFormatOptions.StreamRead | ImageFormatOptions.StreamWrite);

    /// <summary>
    /// Array of <see cref="ImageFormat"/> objects that represent file formats supported by this codec.
    /// </summary>
    private static readonly IEnumerable<ImageFormat> _supportedImageFormats = new ImageFormat[] {
        Bmp,
        Ico,
        Gif,
        Wmp,
        Jpeg,
        Png,
        Tiff
    };



    #region ImageCodec properties



    /// <summary>
    /// Gets the ID that uniquely identifies this codec in the registry.
    /// </summary>
    /// <value>This value is <c>"wic"</c>.</value>
    public override String Id
    {
        get
        {
            return WicIdentifier;
        }
    }



    /// <summary>
    /// Gets a value that identifies the picture domain or domains supported by the codec.
    /// </summary>
    public override PictureDomains SupportedPictureDomains
    {
        get
        {
            return PictureDomains.Spatial;
        }
    }



    /// <summary>
    /// Gets a human-readable codec description.
    /// </summary>
    /// <value>The value is <c>"Windows Imaging Component, a WIC codec library"</c>.</value>
    public override String Description
    {
        get
        {
            return "Windows Imaging Component, a WIC codec library";
        }
    }



    /// <summary>
    /// Gets a short, human-readable codec name.
    /// </summary>
    /// <value>The value is <c>"WIC"</c>.</value>
    public override String Name
    {
        get
        {
            return "WIC";
        }
    }



    /// <summary>
    /// Gets a value that indicates whether it is necessary to 
    /// provide a format ID hint in encoding/decoding operations.
    /// </summary>
    /// <value>The value is <c>false</c>.</value>
    public override Boolean RequiresFormatIdHint
    {
        get
        {
            return false;
        }
    }



    /// <summary>
    /// Gets the image formats supported by this codec.
    /// </summary>
    public override IEnumerable<ImageFormat> SupportedImageFormats
    {
        get
        {
            return _supportedImageFormats;
        }
    }



    #endregion



    #region Decoding



    /// <summary>
    /// Reads a picture from a stream.
    /// </summary>
    /// <param name="stream">The stream to use.</param>
    /// <param name="domain">A <see cref="PictureDomain"/> to indicate the type of the expected picture.</param>
    /// <param name="formatId">An optional format ID that serves as a hint.</param>
    /// <param name="options">An optional <see cref="DecodingOptions"/> object that specifies additional decoding options.</param>
    /// <param name="updateStatus">A callback used to update the status of the operation.</param>
    /// <param name="checkStop">A callback used to check if we should stop this operation.</param>
    /// <returns>The decoded picture.</returns>
    public override Picture DecodeStream(Stream stream, PictureDomain domain, String formatId, DecodingOptions options, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
    {
        Checks.CheckNotNull(stream);
        Checks.CheckTrue(stream.CanRead);
        Checks.CheckEqual(domain, PictureDomain.Spatial);
        Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId));
        Checks.CheckType(options, typeof(WicDecodingOptions), false);
        // The Unknown format id is accepted as a wildcard, and then the decoder detects the format from the
        // stream contents.
        if (formatId != ImageFormat.Unknown.Id)
            Checks.CheckTrue(IsFormatSupported(formatId));

        var decodingOptions = (WicDecodingOptions)options;

        // BitmapCacheOption.None decodes on demand, so the stream must stay readable until the
        // pixels are copied in DecodeFrames. PreservePixelFormat keeps the stored format, which
        // PixelConverter must recognise.
        var decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.None);
        return DecodeFrames(decoder, decodingOptions);
    }



    /// <summary>
    /// Returns decoding options that can be understood by this codec.
    /// </summary>
    /// <param name="options">Decoding options to be verified and/or converted.</param>
    /// <returns>Decoding options that can be understood by this codec but specified in the given decoding options.</returns>
    public override DecodingOptions GetCompatibleDecodingOptions(DecodingOptions options)
    {
        // Options of a different type are converted rather than rejected.
        return options as WicDecodingOptions ?? new WicDecodingOptions(options);
    }




    /// <summary>
    /// Converts the first frame of a bitmap decoder to a spatial picture.
    /// </summary>
    /// <param name="bitmapDecoder">A bitmap decoder.</param>
    /// <param name="decodingOptions">The decoding options to apply.</param>
    /// <returns>Converted spatial picture.</returns>
    private SpatialPicture DecodeFrames(BitmapDecoder bitmapDecoder, WicDecodingOptions decodingOptions)
    {
        if (bitmapDecoder == null)
            throw new PictureException("Cannot obtain a valid image frame for decoding.");

        var framesCount = bitmapDecoder.Frames.Count;
        if (framesCount == 0)
            throw new PictureException("No frames found for decoding.");

        // Only the first frame is used; any further frames, such as those in a GIF, are ignored.
        BitmapSource bitmapSource = bitmapDecoder.Frames[0];

        // generate thumbnail if requested
        if (!decodingOptions.ThumbnailSize.IsZero)
        {
            var thumbnailSource = ((BitmapFrame)bitmapSource).Thumbnail;
            // The embedded thumbnail is used only when it is still larger than the requested size,
            // so the scaling below reduces it rather than enlarging a smaller one.
            if (thumbnailSource != null && (thumbnailSource.PixelWidth > decodingOptions.ThumbnailSize.Width || thumbnailSource.PixelHeight > decodingOptions.ThumbnailSize.Height))
                bitmapSource = thumbnailSource;

            // need to scale down, WPF doesn't have a sophisticated resizing algorithm though
            var thumbnailSize = Conversions.ToIsotropicSize(new CalneDor.Base.IntegerSize(bitmapSource.PixelWidth, bitmapSource.PixelHeight), decodingOptions.ThumbnailSize, false, false);
            // The scale is taken from the width and applied to both axes, which keeps the aspect
            // ratio. For example, a 4000 pixel width fitted into 400 gives a scale of 0.1.
            var thumbnailScale = (double)thumbnailSize.Width / (double)bitmapSource.PixelWidth;
            // Images already within the requested size are left as they are, so they are never
            // enlarged.
            if (thumbnailScale < 1.0)
            {
                var transformedSource = new TransformedBitmap(bitmapSource, new ScaleTransform(thumbnailScale, thumbnailScale));
                bitmapSource = transformedSource;
            }
        }

        // determine picture format for decoding received pixel buffer
        var pictureFormatInfo = PixelConverter.CreateForFormat(bitmapSource.Format, bitmapSource.Palette);
        if (pictureFormatInfo == null)
            throw new PictureException("Unknown bitmap format.");

        // retrieve a consecutive chunk of memory with the pixel data
        var imageStride = bitmapSource.PixelWidth * bitmapSource.Format.BitsPerPixel / 8;
        // The buffer length is stride times height; for example, 1000 x 800 at 32 bits per pixel
        // gives 4000 x 800, which is 3,200,000 bytes.
        var imageBufferLength = imageStride * bitmapSource.PixelHeight;
        var imageBuffer = new byte[imageBufferLength];
        bitmapSource.CopyPixels(imageBuffer, imageStride, 0);

        // determine destination bit-depth
        var destinationBitDepth = (decodingOptions.BitDepth == BitDepth.Undefined) ? pictureFormatInfo.BitDepth : decodingOptions.BitDepth;

        // sample rate or resolution
        var imageResolution = ((bitmapSource.DpiX != 0 && bitmapSource.DpiY != 0) ? (bitmapSource.DpiX + bitmapSource.DpiY) / 2.0 : 96.0);

        // allocate picture and convert from internal format
        var spatialPictureProperties = new SpatialPictureProperties()
        {
            BitDepth = destinationBitDepth,
            Height = bitmapSource.PixelHeight,
            Resolution = imageResolution,
            Width = bitmapSource.PixelWidth,
        };
        spatialPictureProperties.SetColorSpace(ColorSpace.Rgb);
        var spatialPicture = new SpatialPicture(spatialPictureProperties);

        // A bit depth not listed here leaves the picture data as it was allocated.
        switch (destinationBitDepth)
        {
            case BitDepth.Bpp8:
                pictureFormatInfo.ReadPixels8(imageBuffer, (Byte[,,])spatialPicture.Data);
                break;

            case BitDepth.Bpp16:
                pictureFormatInfo.ReadPixels16(imageBuffer, (UInt16[,,])spatialPicture.Data);
                break;

            case BitDepth.Bpp32:
                pictureFormatInfo.ReadPixelsFloat(imageBuffer, (Single[,,])spatialPicture.Data);
                break;

            case BitDepth.Bpp64:
                pictureFormatInfo.ReadPixelsDouble(imageBuffer, (Double[,,])spatialPicture.Data);
                break;
        }

        return spatialPicture;
    }



    #endregion



    #region Encoding



    /// <summary>
    /// Writes a picture into a stream.
    /// </summary>
    /// <param name="picture">The picture to encode.</param>
    /// <param name="formatId">A format ID that identifies the desired file format.</param>
    /// <param name="projectedFileSize">A size in bytes to use as soft limit.</param>
    /// <param name="minimumQuality">The minimum desired encoding quality, in percent.</param>
    /// <param name="maximumQuality">The maximum desired encoding quality, in percent.</param>
    /// <param name="options">An optional <see cref="EncodingOptions"/> object that specifies additional encoding options.</param>
    /// <param name="updateStatus">A callback used to update the status of the operation.</param>
    /// <param name="checkStop">A callback used to check if we should stop this operation.</param>
    /// <returns>The newly created stream.</returns>
    public override Stream EncodeStream(Picture picture, String formatId, Int64 projectedFileSize, Int16 minimumQuality, Int16 maximumQuality, EncodingOptions options, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
    {
        CalneDor.Base.Checks.CheckPicture(picture, PictureDomain.Spatial);
        Checks.CheckTrue(IsFormatSupported(formatId));
        Checks.CheckType(options, typeof(WicEncodingOptions), false);

        var encodingOptions = (WicEncodingOptions)options;

        // select an acceptable codec format
        var imageFormat = GetImageFormatFromId(formatId);
        // Only formats flagged StreamOptimize are accepted, because quality search needs a quality
        // setting to vary.
        if ((imageFormat.SupportedOptions & ImageFormatOptions.StreamOptimize) != ImageFormatOptions.StreamOptimize)
            throw new NotSupportedException("Image format '" + formatId + "' is not compatible with optimization by trial encoding.");

        Checks.CheckBounds(projectedFileSize, 1, Int64.MaxValue);
        Checks.CheckBounds(minimumQuality, 0, 100);
        Checks.CheckBounds(maximumQuality, 0, 100);
        // An inverted range is collapsed onto minimumQuality rather than rejected, so the search
        // then runs over a single value.
        if (minimumQuality > maximumQuality)
            maximumQuality = minimumQuality;

        // binary search over the codec quality range for the highest quality within the projected file size

        // codec quality parameter range
        var codecQualityMin = 0;
        var codecQualityMax = 0;
        switch (formatId)
        {
            case "WDP":
                // map the percent range onto the Windows Media Photo quality range
                codecQualityMin = (Int32)Math.Round((Double)minimumQuality * 2.54 + 1);
                // Percent 0..100 maps onto 1..255: 0 gives 1, 50 gives 128, 100 gives 255. A byte
                // quality therefore never overflows when the midpoint is cast below.
                codecQualityMax = (Int32)Math.Round((Double)maximumQuality * 2.54 + 1);
                break;
        }

        MemoryStream stream = null;
        // Each pass encodes a full frame into memory, so the cost is about log2 of the codec
        // range, roughly eight encodes for 1..255.
        for (; ; )
        {
            // release last try
            if (stream != null)
            {
                stream.Close();
                stream.Dispose();
            }

            // dichotomy
            var codecQuality = (codecQualityMin + codecQualityMax) >> 1;
            switch (formatId)
            {
                case "WDP":
                    encodingOptions.HdpQuality = (Byte)codecQuality;
                    break;
            }

            // create a stream to try
            stream = new MemoryStream();
            EncodeStream(picture, stream, formatId, encodingOptions, null, null);

            // verify result
            if (stream.Length <= projectedFileSize)
                codecQualityMin = codecQuality;
            else
                codecQualityMax = codecQuality;

            // The loop stops once the bounds are adjacent or equal, so each pass halves the gap.
            // If both bounds start equal, for example when the format is not "WDP" and both stay
            // 0, a single trial encode is made and returned. The stream returned is the last one
            // tried, which may be the over-size trial rather than the last one that fitted.
            if (Math.Abs(codecQualityMax - codecQualityMin) <= 1)
                break;
        }

        // seek to origin
        stream.Seek(0, SeekOrigin.Begin);
        return stream;
    }



    /// <summary>
    /// Returns encoding options that can be understood by this codec.
    /// </summary>
    /// <param name="options">Encoding options to be verified and/or converted.</param>
    /// <returns>Encoding options that can be understood by this codec but specified in the given encoding options.</returns>
    public override EncodingOptions GetCompatibleEncodingOptions(EncodingOptions options)
    {
        // Options of a different type are converted rather than rejected.
        return options as WicEncodingOptions ?? new WicEncodingOptions(options);
    }



    /// <summary>
    /// Encodes a frame onto the given stream.
    /// </summary>
    /// <param name="buffer">The source array.</param>
    /// <param name="imageWidth">The source array width.</param>
    /// <param name="imageHeight">The source array height.</param>
    /// <param name="imageStride">The stride of the source array, in bytes.</param>
    /// <param name="stream">The stream where to write.</param>
    /// <param name="formatId">
    /// A format ID that identifies the desired encoder.
    /// </param>
    /// <param name="pixelFormat">The pixel format of the frame.</param>
    /// <param name="imageResolution">The DPI in both X and Y.</param>
    /// <param name="options">A <see cref="WicEncodingOptions"/> object that specifies additional encoding options.</param>
    private void EncodeFrames(Byte[] buffer, Int32 imageWidth, Int32 imageHeight, Int32 imageStride, Stream stream, String formatId, PixelFormat pixelFormat, Double imageResolution, WicEncodingOptions options)
    {
        BitmapEncoder encoder = null;
        switch (formatId)
        {
            case "BMP":
                encoder = new BmpBitmapEncoder();
                break;

            case "GIF":
                encoder = new GifBitmapEncoder();
                break;

            case "JPEG":
                var jpegEncoder = new JpegBitmapEncoder();
                jpegEncoder.QualityLevel = options.JpegQuality;
                encoder = jpegEncoder;
                break;

            case "PNG":
                encoder = new PngBitmapEncoder();
                break;

            case "TIFF":
                encoder = new TiffBitmapEncoder();
                break;

            case "WDP":
                var wdpEncoder = new WmpBitmapEncoder();
                if (options.HdpLossless)
                {
                    // In lossless mode the tiling, discard, overlap and subsampling settings are
                    // not applied.
                    wdpEncoder.QualityLevel = 1;
                    wdpEncoder.Lossless = true;
                }
                else
                {
                    wdpEncoder.HorizontalTileSlices = options.HdpHorizontalTileSlices;
                    wdpEncoder.VerticalTileSlices = options.HdpVerticalTileSlices;
                    wdpEncoder.ImageDataDiscardLevel = unchecked((Byte)options.HdpDataDiscardLevel);
                    wdpEncoder.OverlapLevel = unchecked((Byte)options.HdpOverlapProcessingLevel);
                    wdpEncoder.SubsamplingLevel = unchecked((Byte)options.HdpSubsamplingLevel);
                    // HdpQuality runs 1..255 with higher meaning better, while the encoder takes
                    // the reverse, so 255 becomes 1 and 1 becomes 255. A value of 0 would give
                    // 256, which does not fit in a byte.
                    wdpEncoder.QualityLevel = (Byte)(256 - options.HdpQuality);
                    wdpEncoder.Lossless = false;
                }
                wdpEncoder.FrequencyOrder = options.HdpProgressive;
                // UseCodecOptions makes the encoder use the explicit settings above.
                wdpEncoder.UseCodecOptions = true;
                encoder = wdpEncoder;
                break;

            default:
                throw new NotSupportedException("Image format '" + formatId + "' is not supported in encode operations.");
        }

        // The same resolution is written for both X and Y, matching the averaged value produced by
        // decoding.
        var source = BitmapSource.Create(imageWidth, imageHeight, imageResolution, imageResolution, pixelFormat, null, buffer, imageStride);
        var frame = BitmapFrame.Create(source);
        encoder.Frames.Add(frame);
        encoder.Save(stream);
    }



    #endregion
}
