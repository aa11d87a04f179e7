/*
 * Decodes and encodes raster pictures through System.Drawing (GDI+) and maps between the program's
 * format descriptors and GDI+ formats. DecodeStream lets GDI+ detect the format from the data,
 * rasterizes non-bitmap results, can redraw the bitmap into a 32-bit ARGB thumbnail, and builds a
 * SpatialPicture at the requested bit depth. EncodeStream goes the other way: it converts the
 * picture's bit depth when needed, turns it into a Bitmap and saves it, setting an explicit
 * quality parameter only for JPEG. The static format descriptors are shared by the format list,
 * the GDI format mapping in both directions and the stream-write check, so a new format has to be
 * added to all of them.
 */
namespace CalneDor.Base.Pictures
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using ColorManagement;
    using CalneDor.Core.Jobs;

    public sealed class GdiImageCodec : ImageCodec
    {
        #region accessible static values

        /// <summary>
        /// Codec identifier returned by Id; every descriptor below repeats the same text as its
        /// first argument.
        /// </summary>
        public const string IdValue = "gdi";

        /// <summary>
        /// The descriptor flags decide what EncodeStream accepts: EMF and GIF lack StreamWrite and
        /// are rejected there, while PNG and TIFF alone list 16-bit depth besides 8-bit.
        /// </summary>
        public static readonly ImageFormat FormatBmp = new ImageFormat("gdi", "bmp", "BMP", new[] { ".bmp" }, BitDepths.Bpp8, ImageFormatOptions.FileRead | ImageFormatOptions.FileWrite | ImageFormatOptions.StreamRead | ImageFormatOptions.StreamWrite);
        public static readonly ImageFormat FormatEmf = new ImageFormat("gdi", "emf", "EMF", new[] { ".emf" }, BitDepths.Bpp8, ImageFormatOptions.FileRead | ImageFormatOptions.StreamRead);
        public static readonly ImageFormat FormatGif = new ImageFormat("gdi", "gif", "Graphical Interchange Format", new[] { ".gif" }, BitDepths.Bpp8, ImageFormatOptions.FileRead | ImageFormatOptions.StreamRead);
        public static readonly ImageFormat FormatJpeg = new ImageFormat("gdi", "jpeg", "JPEG", new[] { ".jpg", ".jpeg", ".jpe", ".jfif" }, BitDepths.Bpp8, ImageFormatOptions.FileRead | ImageFormatOptions.FileWrite | ImageFormatOptions.StreamRead | ImageFormatOptions.StreamWrite);
        public static readonly ImageFormat FormatPng = new ImageFormat("gdi", "png", "Portable Network Graphic", new[] { ".png" }, BitDepths.Bpp8 | BitDepths.Bpp16, ImageFormatOptions.FileRead | ImageFormatOptions.FileWrite | ImageFormatOptions.StreamRead | ImageFormatOptions.StreamWrite);
        public static readonly ImageFormat FormatTiff = new ImageFormat("gdi", "tiff", "TIFF", new[] { ".tif", ".tiff" }, BitDepths.Bpp8 | BitDepths.Bpp16, ImageFormatOptions.FileRead | ImageFormatOptions.FileWrite | ImageFormatOptions.StreamRead | ImageFormatOptions.StreamWrite);
        public static readonly ImageFormat FormatWmf = new ImageFormat("gdi", "wmf", "WMF", new[] { ".wmf" }, BitDepths.Bpp8, ImageFormatOptions.FileRead | ImageFormatOptions.FileWrite | ImageFormatOptions.StreamRead | ImageFormatOptions.StreamWrite);

        /// <summary>
        /// The seven descriptors exposed through SupportedImageFormats; GetImageFormatFromGdiFormat
        /// returns these same instances.
        /// </summary>
        private static readonly IEnumerable<ImageFormat> _supportedImageFormats = new[] { FormatBmp, FormatEmf, FormatGif, FormatJpeg, FormatPng, FormatTiff, FormatWmf };

        #endregion

        #region Properties and indexers

        public override string Id { get { return IdValue; } }
        /// <summary>
        /// Only the spatial domain is offered, which matches the domain check at the start of
        /// DecodeStream and the picture check in EncodeStream.
        /// </summary>
        public override PictureDomains SupportedPictureDomains { get { return PictureDomains.Spatial; } }

        #endregion

        #region ImageCodec members

        public override string Description { get { return "Image codec based on GDI+ library"; } }
        public override string Name { get { return "GdiImageCodec"; } }
        public override bool RequiresFormatIdHint { get { return false; } }

        /// <summary>
        /// Decodes any GDI+-readable stream into a SpatialPicture; the format hint is only
        /// validated, because GDI+ detects the format from the data itself, and the bitmaps created
        /// along the way are disposed before returning.
        /// </summary>
        public override Picture DecodeStream(Stream stream, PictureDomain domain, string formatIdHint, DecodingOptions options, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
        {
            CalneDor.Core.Checks.CheckNotNull(stream);
            CalneDor.Core.Checks.CheckEqual(domain, PictureDomain.Spatial);
            CalneDor.Core.Checks.CheckTrue(stream.CanRead);
            CalneDor.Core.Checks.CheckTrue(ImageFormat.IsValidFormatId(formatIdHint));
            CalneDor.Core.Checks.CheckType(options, typeof(GdiDecodingOptions));
            // An empty hint skips the support check; a non-empty one must name a format this codec
            // lists.
            if (formatIdHint != "")
            {
                CalneDor.Core.Checks.CheckTrue(IsFormatSupported(formatIdHint));
            }
            GdiDecodingOptions gdiOptions = (GdiDecodingOptions)options;
            // Embedded colour management is turned off and image data is validated while loading
            // (the second and third arguments).
            Image image = Image.FromStream(stream, false, true);
            // Metafiles (EMF, WMF) come back as a non-Bitmap Image, so they are rasterized into a
            // new Bitmap and the original is released; a decoded Bitmap is used as is.
            Bitmap bitmap = image as Bitmap ?? new Bitmap(image);
            if (!object.ReferenceEquals(bitmap, image))
            {
                image.Dispose();
            }
            // Mean of the horizontal and vertical resolution, e.g. 72 and 96 dpi give 84.
            double resolution = (bitmap.HorizontalResolution + bitmap.VerticalResolution) / 2;
            // replace null resolution with a default one
            if (resolution == 0)
            {
                resolution = 96;
            }
            // rescale bitmap if necessary
            Bitmap outputBitmap;
            // A zero thumbnail size keeps the decoded bitmap itself, with its own pixel format.
            if (gdiOptions.ThumbnailSize.IsZero)
            {
                outputBitmap = bitmap;
            }
            else
            {
                IntegerSize outputSize = IntegerSize.Zero;
                InterpolationMode interpolationMode;
                PixelOffsetMode pixelOffsetMode;
                // Only an image larger than the thumbnail box on either axis is shrunk with
                // high-quality bicubic filtering; a smaller one is redrawn at its own size with
                // nearest-neighbour sampling, which copies pixels one to one and only changes the
                // pixel format to 32-bit ARGB.
                if (!gdiOptions.ThumbnailSize.IsZero && (bitmap.Width > gdiOptions.ThumbnailSize.Width || bitmap.Height > gdiOptions.ThumbnailSize.Height))
                {
                    outputSize = Conversions.ToIsotropicSize(new IntegerSize(bitmap.Width, bitmap.Height), gdiOptions.ThumbnailSize, false, false);
                    interpolationMode = InterpolationMode.HighQualityBicubic;
                    pixelOffsetMode = PixelOffsetMode.HighQuality;
                }
                else
                {
                    outputSize = new IntegerSize(bitmap.Width, bitmap.Height);
                    interpolationMode = InterpolationMode.NearestNeighbor;
                    pixelOffsetMode = PixelOffsetMode.None;
                }
                outputBitmap = new Bitmap(outputSize.Width, outputSize.Height, PixelFormat.Format32bppArgb);
                var attr = new ImageAttributes();
                // Mirroring the source beyond its edges lets the resampling filter read real
                // pixels at the borders instead of blending in transparent ones, which would
                // darken the edges.
                attr.SetWrapMode(WrapMode.TileFlipXY);
                Graphics graphics = Graphics.FromImage(outputBitmap);
                graphics.InterpolationMode = interpolationMode;
                graphics.PixelOffsetMode = pixelOffsetMode;
                graphics.SmoothingMode = SmoothingMode.None;
                // The target starts as opaque black, so transparent or translucent source pixels
                // end up blended over black in the result.
                graphics.Clear(System.Drawing.Color.Black);
                graphics.DrawImage(bitmap, new Rectangle(0, 0, outputBitmap.Width, outputBitmap.Height), 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, attr);
                // Graphics and ImageAttributes are released right after drawing; only the output
                // bitmap lives on.
                graphics.Dispose();
                attr.Dispose();
            }
            // BitDepth.Undefined is not a concrete depth, so it falls back to 8 bits per channel.
            BitDepth targetBitDepth = (gdiOptions.BitDepth == BitDepth.Undefined) ? BitDepth.Bpp8 : gdiOptions.BitDepth;
            // Both bitmaps are disposed only after FromBitmap has returned; the picture receives
            // the averaged resolution.
            SpatialPicture picture = SpatialPicture.FromBitmap(outputBitmap, targetBitDepth, resolution);
            // release image resource(s)
            bitmap.Dispose();
            // When no thumbnail was made, outputBitmap is the same object as bitmap and was
            // already disposed above, so it is not disposed a second time.
            if (!object.ReferenceEquals(outputBitmap, bitmap))
            {
                outputBitmap.Dispose();
            }
            return picture;
        }

        /// <summary>
        /// Reuses the options when they already are GdiDecodingOptions and otherwise builds new
        /// GdiDecodingOptions from them, so the type check in DecodeStream passes.
        /// </summary>
        public override DecodingOptions GetCompatibleDecodingOptions(DecodingOptions options) { return options as GdiDecodingOptions ?? new GdiDecodingOptions(options); }

        /// <summary>
        /// Saves any Image as JPEG at the given quality (1 to 100) by copying it into a new Bitmap
        /// and passing the copy to the installed encoder found by MIME type; the copy is disposed
        /// afterwards and the stream is left open.
        /// </summary>
        public static void SaveGdiImageInJpegStream(Image image, Stream stream, ushort quality)
        {
            CalneDor.Core.Checks.CheckNotNull(image);
            CalneDor.Core.Checks.CheckNotNull(stream);
            CalneDor.Core.Checks.CheckTrue(stream.CanWrite);
            CalneDor.Core.Checks.CheckBounds(quality, 1, 100);
            ImageCodecInfo encoder = GetEncoderInfo("image/jpeg");
            var parameters = new EncoderParameters(1);
            Encoder qualityEncoder = Encoder.Quality;
            var qualityEncoderParameter = new EncoderParameter(qualityEncoder, quality);
            parameters.Param[0] = qualityEncoderParameter;
            Bitmap bitmap = new Bitmap(image);
            bitmap.Save(stream, encoder, parameters);
            bitmap.Dispose();
        }

        /// <summary>
        /// Writes a spatial picture in the named format; when the bit depth chosen by
        /// GetTargetBitDepth differs from the picture's own, the picture is converted first, then
        /// it is turned into a Bitmap for GDI+ to save.
        /// </summary>
        public override void EncodeStream(Picture picture, Stream stream, string formatId, EncodingOptions options, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
        {
            Checks.CheckPicture(picture, PictureDomain.Spatial);
            CalneDor.Core.Checks.CheckNotNull(stream);
            CalneDor.Core.Checks.CheckTrue(stream.CanWrite);
            CalneDor.Core.Checks.CheckTrue(IsFormatSupported(formatId));
            ImageFormat format = GetImageFormatFromId(formatId);
            // Checks the descriptor's own flags, so formats without StreamWrite (EMF and GIF in
            // the table above) fail here with NotSupportedException.
            if ((format.SupportedOptions & ImageFormatOptions.StreamWrite) != ImageFormatOptions.StreamWrite)
            {
                throw new NotSupportedException(String.Format("Unsupported image encoding stream output in codec \"{0}\" for format \"{1}\".", Id, formatId));
            }
            CalneDor.Core.Checks.CheckType(options, typeof(GdiEncodingOptions));
            var gdiOptions = (GdiEncodingOptions)options;
            BitDepth targetBitDepth = GetTargetBitDepth(gdiOptions, format, picture.BitDepth);
            // A converted copy is made only when the depths differ; otherwise the caller's picture
            // is used directly and must not be disposed here.
            Picture workingPicture = (targetBitDepth != picture.BitDepth) ? picture.Convert(targetBitDepth) : picture;
            Bitmap bitmap = ((SpatialPicture)workingPicture).ToBitmap();
            System.Drawing.Imaging.ImageFormat gdiFormat = GetGdiFormat(formatId);
            // Only JPEG gets an explicit encoder parameter, JpegQuality widened to long; every
            // other format is saved with GDI+ defaults.
            if (formatId == "jpeg")
            {
                // The codec entry is looked up by the Guid of the GDI+ format.
                ImageCodecInfo gdiEncoderInfo = GetEncoderInfo(gdiFormat);
                var encParams = new EncoderParameters(1);
                encParams.Param[0] = new EncoderParameter(Encoder.Quality, (long)gdiOptions.JpegQuality);
                bitmap.Save(stream, gdiEncoderInfo, encParams);
            }
            else
            {
                bitmap.Save(stream, gdiFormat);
            }
            // Only a converted copy owned by this method is released; the caller keeps ownership
            // of the original picture.
            if (!object.ReferenceEquals(picture, workingPicture))
            {
                workingPicture.Dispose();
            }
            bitmap.Dispose();
        }

        public override EncodingOptions GetCompatibleEncodingOptions(EncodingOptions options) { return options as GdiEncodingOptions ?? new GdiEncodingOptions(options); }

        public override IEnumerable<ImageFormat> SupportedImageFormats { get { return _supportedImageFormats; } }

        /// <summary>
        /// With checkContent, GDI+ opens the whole file and the format is identified from its
        /// decoded RawFormat; otherwise the base class decides without this decoding.
        /// </summary>
        public override ImageFormat GetImageFormatFromFile(string path, bool checkContent)
        {
            CalneDor.Core.Checks.CheckFileExists(path);
            ImageFormat result;
            if (checkContent)
            {
                Image image = Image.FromFile(path);
                result = GetImageFormatFromGdiFormat(image.RawFormat);
                image.Dispose();
            }
            else
            {
                result = base.GetImageFormatFromFile(path, false);
            }
            return result;
        }

        /// <summary>
        /// Identifies the format by fully decoding the stream with GDI+; a RawFormat that is not
        /// one of the seven listed throws NotSupportedException.
        /// </summary>
        public override ImageFormat GetImageFormatFromStream(Stream stream)
        {
            CalneDor.Core.Checks.CheckNotNull(stream);
            CalneDor.Core.Checks.CheckTrue(stream.CanRead);
            Image image = Image.FromStream(stream);
            ImageFormat result = GetImageFormatFromGdiFormat(image.RawFormat);
            image.Dispose();
            return result;
        }

        #endregion

        #region Instance methods

        /// <summary>
        /// Maps a descriptor id to the matching System.Drawing format; the ids in the switch are
        /// the second argument of each descriptor, and the default case throws only for an id that
        /// passed the support check but has no case.
        /// </summary>
        public System.Drawing.Imaging.ImageFormat GetGdiFormat(string formatId)
        {
            CalneDor.Core.Checks.CheckTrue(IsFormatSupported(formatId));
            switch (formatId)
            {
                case "bmp":
                    return System.Drawing.Imaging.ImageFormat.Bmp;
                case "emf":
                    return System.Drawing.Imaging.ImageFormat.Emf;
                case "gif":
                    return System.Drawing.Imaging.ImageFormat.Gif;
                case "jpeg":
                    return System.Drawing.Imaging.ImageFormat.Jpeg;
                case "png":
                    return System.Drawing.Imaging.ImageFormat.Png;
                case "tiff":
                    return System.Drawing.Imaging.ImageFormat.Tiff;
                case "wmf":
                    return System.Drawing.Imaging.ImageFormat.Wmf;
                default:
                    throw new NotSupportedException(String.Format("Unknown or unsupported image format \"{0}\".", formatId));
            }
        }

        /// <summary>
        /// Reverse of GetGdiFormat. System.Drawing formats compare by their Guid, so a RawFormat
        /// such as the in-memory bitmap format, which has its own Guid, matches no branch and
        /// throws.
        /// </summary>
        public ImageFormat GetImageFormatFromGdiFormat(System.Drawing.Imaging.ImageFormat format)
        {
            ImageFormat result;
            if (object.Equals(format, System.Drawing.Imaging.ImageFormat.Bmp))
            {
                result = FormatBmp;
            }
            else if (object.Equals(format, System.Drawing.Imaging.ImageFormat.Emf))
            {
                result = FormatEmf;
            }
            else if (object.Equals(format, System.Drawing.Imaging.ImageFormat.Gif))
            {
                result = FormatGif;
            }
            else if (object.Equals(format, System.Drawing.Imaging.ImageFormat.Jpeg))
            {
                result = FormatJpeg;
            }
            else if (object.Equals(format, System.Drawing.Imaging.ImageFormat.Png))
            {
                result = FormatPng;
            }
            else if (object.Equals(format, System.Drawing.Imaging.ImageFormat.Tiff))
            {
                result = FormatTiff;
            }
            else if (object.Equals(format, System.Drawing.Imaging.ImageFormat.Wmf))
            {
                result = FormatWmf;
            }
            else
            {
                throw new NotSupportedException(String.Format("Unknown or unsupported image format \"{0}\".", format));
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Finds the installed encoder whose MIME type equals the argument after Unicode
        /// normalization of both sides, compared ordinally and so case-sensitively; returns null
        /// when none matches.
        /// </summary>
        public static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            CalneDor.Core.Checks.CheckString(mimeType);
            mimeType = mimeType.Normalize();
            return ImageCodecInfo.GetImageEncoders().FirstOrDefault(codec => codec.MimeType.Normalize().Equals(mimeType, StringComparison.Ordinal));
        }

        /// <summary>
        /// Returns the first installed codec entry from GDI+'s decoder list whose FormatID equals
        /// the format's Guid, or null when none matches.
        /// </summary>
        private ImageCodecInfo GetEncoderInfo(System.Drawing.Imaging.ImageFormat format)
        {
            return ImageCodecInfo.GetImageDecoders().FirstOrDefault(codec => codec.FormatID == format.Guid);
        }
    }
}
