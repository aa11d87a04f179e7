/*
 * Abstract base for pictures in the spatial, gradient and tiled domains. Derived types hold a
 * PictureProperties object, and the size, depth, color-space and location getters read from it.
 * GetProperties hands out clones of it. Creation goes through Create, which converts the
 * properties to the requested domain and picks the matching subclass. Clone reuses Create and then
 * copies the pixel data with CopyTo. Loading and saving look up an ImageCodec by format id and
 * pass it the caller's decoding or encoding options after the codec has adjusted them to what it
 * supports. A license check in the static constructor runs before any of these members can be
 * used.
 */
using System;
using System.IO;
using CalneDor.Base.ColorManagement;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using CalneDor.Licensing;
namespace CalneDor.Base.Pictures
{
public abstract partial class Picture : ICloneable, IDisposable
{
  public abstract SpatialPicture ToRepresentativePicture(ProcessingOptions processingOptions = null);

  /// <summary>
  /// Implemented by each domain. It produces a new spatial picture with the given properties, and
  /// the Convert methods treat that picture as owned by the caller.
  /// </summary>
  protected abstract SpatialPicture ToSpatialPicture(SpatialPictureProperties properties, ProcessingOptions processingOptions = null);

  public abstract PictureDomain Domain
  {
    get;
  }

  public abstract bool IsCached
  {
    get;
  }

  public abstract bool IsDisposed
  {
    get;
  }

  /// <summary>
  /// Property values and conversions all work from this object. Public callers get only clones
  /// through GetProperties.
  /// </summary>
  protected abstract PictureProperties Properties
  {
    get;
  }

  public abstract void Dispose(ProcessingOptions processingOptions);

  public abstract long PhysicalSize
  {
    get;
  }

  public abstract void Clear(ProcessingOptions processingOptions = null);

  public abstract void CopyTo(Picture pictureTarget, ProcessingOptions processingOptions = null);

  /// <summary>
  /// Every load and save path resolves its codec here. An id with no registered codec becomes a
  /// PictureException carrying that id.
  /// </summary>
  private static ImageCodec GetCodec(string formatId)
  {
    ImageCodec codec = ImageCodec.FromFormatId(formatId);
    if (codec == null)
    {
      throw new PictureException(string.Format(ResourceStrings.GetString(28743), formatId));
    }

    return codec;
  }

  public int ActualPlanes
  {
    get
    {
      return this.Properties.ActualPlanes;
    }
  }

  public BitDepth BitDepth
  {
    get
    {
      return this.Properties.BitDepth;
    }
  }

  public string CachePath
  {
    get
    {
      return this.Properties.CachePath;
    }

    set
    {
      // A null or empty path is accepted only while no cache file exists. A non-empty path must
      // pass the path check before anything moves.
      bool isEmpty = string.IsNullOrEmpty(value);
      if (isEmpty)
      {
        CalneDor.Core.Checks.CheckFalse(this.IsCached);
      }
      else
      {
        CalneDor.Core.Checks.CheckPath(value);
      }

      string oldPath = this.CachePath;
      // A null value is turned into an empty string only for the File.Move target. The property
      // itself receives the value as given.
      string newPath = value ?? string.Empty;
      if (this.IsCached)
      {
        // When a cache file already exists it is moved to the new path and Properties.CachePath
        // is updated to match before the method returns.
        File.Move(oldPath, newPath);
        this.Properties.CachePath = value;
        return;
      }

      this.Properties.CachePath = value;
    }
  }

  public ColorSpace ColorSpace
  {
    get
    {
      return this.Properties.ColorSpace;
    }
  }

  public int DeviceId
  {
    get
    {
      return this.Properties.DeviceId;
    }
  }

  public int Height
  {
    get
    {
      return this.Properties.Height;
    }
  }

  public PictureLocation Location
  {
    get
    {
      return this.Properties.Location;
    }
  }

  public int Planes
  {
    get
    {
      return this.Properties.Planes;
    }
  }

  public double Resolution
  {
    get
    {
      return this.Properties.Resolution;
    }

    set
    {
      this.Properties.Resolution = value;
    }
  }

  public IntegerSize Size
  {
    get
    {
      return this.Properties.Size;
    }
  }

  public int Width
  {
    get
    {
      return this.Properties.Width;
    }
  }

  static Picture()
  {
    // C# runs this once, before the first static member access or instance creation, so every
    // factory and loader is guarded by the license check.
    CalneDor.Licensing.Checks.CheckLicense(60);
  }

  public static Picture Create(PictureDomain domain, PictureProperties properties, ProcessingOptions processingOptions = null)
  {
    CalneDor.Core.Checks.CheckNotEqual<PictureDomain>(domain, PictureDomain.Undefined);
    // Properties in another domain are converted first, so each cast in the switch receives the
    // subtype for that domain.
    if (properties.Domain != domain)
    {
      properties = properties.Convert(domain);
    }

    Picture result;
    switch (domain)
    {
      case PictureDomain.Gradient:
        result = new GradientPicture((GradientPictureProperties)properties, processingOptions);
        break;
      case PictureDomain.Tiled:
        // Unlike the other two domains, the tiled constructor is given no processing options.
        result = new TiledPicture((TiledPictureProperties)properties);
        break;
      case PictureDomain.Spatial:
        result = new SpatialPicture((SpatialPictureProperties)properties, processingOptions);
        break;
      default:
        throw new ApplicationException(string.Format(ResourceStrings.GetString(30481), domain));
    }

    return result;
  }

  public static string GetBitDepthString(BitDepth bitDepth)
  {
    // Each known depth, including Undefined, maps to a resource text. An enum value outside these
    // cases throws.
    switch (bitDepth)
    {
      case BitDepth.Undefined:
        return ResourceStrings.GetString(30512);
      case BitDepth.Bpp8:
        return ResourceStrings.GetString(30522);
      case BitDepth.Bpp16:
        return ResourceStrings.GetString(30497);
      case BitDepth.Bpp32:
        return ResourceStrings.GetString(30505);
      case BitDepth.Bpp64:
        return ResourceStrings.GetString(28866);
      default:
        throw new ApplicationException(string.Format(ResourceStrings.GetString(28923), bitDepth));
    }
  }

  public static string GetColorSpaceString(ColorSpace colorSpace)
  {
    // Undefined and Custom have texts of their own. A value outside the listed cases throws, using
    // the same message key as GetNearestSupportedColorSpace.
    switch (colorSpace)
    {
      case ColorSpace.Undefined:
        return ResourceStrings.GetString(28818);
      case ColorSpace.Custom:
        return ResourceStrings.GetString(28804);
      case ColorSpace.Gray:
        return ResourceStrings.GetString(28803);
      case ColorSpace.Lab:
        return ResourceStrings.GetString(28853);
      case ColorSpace.Rgb:
        return ResourceStrings.GetString(28859);
      case ColorSpace.Lch:
        return ResourceStrings.GetString(28860);
      case ColorSpace.Yxy:
        return ResourceStrings.GetString(28839);
      default:
        throw new ApplicationException(string.Format(ResourceStrings.GetString(28835), colorSpace));
    }
  }

  public static BitDepth GetNearestSupportedBitDepth(BitDepth bitDepth, BitDepths bitDepths)
  {
    CalneDor.Core.Checks.CheckNotEqual<BitDepth>(bitDepth, BitDepth.Undefined);
    CalneDor.Core.Checks.CheckNotEqual<BitDepths>(bitDepths, BitDepths.None);
    // The supported set is a flags value. Each depth has a preference order: the requested depth
    // first, then larger depths, then smaller ones, with the last candidate returned without
    // testing its flag.
    bool hasBpp8 = bitDepths.HasFlag(BitDepths.Bpp8);
    bool hasBpp16 = bitDepths.HasFlag(BitDepths.Bpp16);
    bool hasBpp32 = bitDepths.HasFlag(BitDepths.Bpp32);
    bool hasBpp64 = bitDepths.HasFlag(BitDepths.Bpp64);
    switch (bitDepth)
    {
      case BitDepth.Bpp8:
        if (hasBpp8)
        {
          return BitDepth.Bpp8;
        }

        if (hasBpp16)
        {
          return BitDepth.Bpp16;
        }

        if (hasBpp32)
        {
          return BitDepth.Bpp32;
        }

        // For example, Bpp8 requested with only Bpp64 supported fails the three tests and ends
        // here with Bpp64.
        return BitDepth.Bpp64;
      case BitDepth.Bpp16:
        if (hasBpp16)
        {
          return BitDepth.Bpp16;
        }

        if (hasBpp32)
        {
          return BitDepth.Bpp32;
        }

        // For example, Bpp16 requested from {Bpp8, Bpp64} fails the Bpp16 and Bpp32 tests and
        // returns Bpp64 here.
        if (hasBpp64)
        {
          return BitDepth.Bpp64;
        }

        return BitDepth.Bpp8;
      case BitDepth.Bpp32:
        if (hasBpp32)
        {
          return BitDepth.Bpp32;
        }

        if (hasBpp64)
        {
          return BitDepth.Bpp64;
        }

        if (hasBpp16)
        {
          return BitDepth.Bpp16;
        }

        // For example, Bpp32 requested with only Bpp8 supported fails the Bpp32, Bpp64 and Bpp16
        // tests and falls through to Bpp8.
        return BitDepth.Bpp8;
      case BitDepth.Bpp64:
        if (hasBpp64)
        {
          return BitDepth.Bpp64;
        }

        if (hasBpp32)
        {
          return BitDepth.Bpp32;
        }

        if (hasBpp16)
        {
          return BitDepth.Bpp16;
        }

        return BitDepth.Bpp8;
      default:
        throw new ApplicationException(string.Format(ResourceStrings.GetString(25699), bitDepth));
    }
  }

  public static ColorSpace GetNearestSupportedColorSpace(ColorSpace colorSpace, ColorSpaces colorSpaces)
  {
    // The input must pass the context color-space test, yet only Gray, Rgb and Lab have cases; any
    // other context space that passes still throws in the default branch.
    CalneDor.Core.Checks.CheckTrue(ColorSpaceTransform.IsContextColorSpace(colorSpace));
    CalneDor.Core.Checks.CheckNotEqual<ColorSpaces>(colorSpaces, ColorSpaces.None);
    bool hasGray = colorSpaces.HasFlag(ColorSpaces.Gray);
    bool hasRgb = colorSpaces.HasFlag(ColorSpaces.Rgb);
    bool hasLab = colorSpaces.HasFlag(ColorSpaces.Lab);
    switch (colorSpace)
    {
      case ColorSpace.Gray:
        if (hasGray)
        {
          return ColorSpace.Gray;
        }

        if (hasRgb)
        {
          return ColorSpace.Rgb;
        }

        // Gray prefers Rgb next and otherwise returns Lab without checking its flag. For example,
        // Gray with {Lab} gives Lab.
        return ColorSpace.Lab;
      case ColorSpace.Rgb:
        if (hasRgb)
        {
          return ColorSpace.Rgb;
        }

        if (hasLab)
        {
          return ColorSpace.Lab;
        }

        // For example, Rgb with only Gray supported fails both tests and returns Gray.
        return ColorSpace.Gray;
      case ColorSpace.Lab:
        if (hasLab)
        {
          return ColorSpace.Lab;
        }

        if (hasRgb)
        {
          return ColorSpace.Rgb;
        }

        // Lab falls back to Rgb first. For example, Lab with {Gray, Rgb} returns Rgb, and Gray is
        // returned only when Rgb is missing.
        return ColorSpace.Gray;
      default:
        throw new ApplicationException(string.Format(ResourceStrings.GetString(28835), colorSpace));
    }
  }

  public void GetProcessingInfo(ref ProcessingOptions processingOptions, out GpuProcessingInfo processingInfo)
  {
    this.Properties.GetProcessingInfo(ref processingOptions, out processingInfo);
  }

  /// <summary>
  /// Returns a clone, so the caller may change the result freely, as the Convert methods do,
  /// without touching this picture.
  /// </summary>
  public PictureProperties GetProperties()
  {
    return (PictureProperties)this.Properties.Clone();
  }

  public bool IsCompatibleWith(Picture picture, PictureComparisons comparisons = PictureComparisons.All)
  {
    CalneDor.Core.Checks.CheckFalse(this.IsDisposed);
    Checks.CheckPicture(picture, true);
    // A picture compared with itself is compatible at once, before any properties are compared.
    if (ReferenceEquals(this, picture))
    {
      return true;
    }

    return this.IsCompatibleWith(picture.Domain, picture.Properties, comparisons);
  }

  public bool IsCompatibleWith(PictureProperties properties, PictureComparisons comparisons = PictureComparisons.All)
  {
    // Passes this picture's own domain, so the Domain flag can never cause a mismatch here; only
    // the properties are compared.
    return this.IsCompatibleWith(this.Domain, properties, comparisons);
  }

  public bool IsCompatibleWith(PictureDomain domain, PictureProperties properties, PictureComparisons comparisons = PictureComparisons.All)
  {
    CalneDor.Core.Checks.CheckFalse(this.IsDisposed);
    CalneDor.Core.Checks.CheckNotNull(properties);
    // The domain is compared only when the Domain flag is in comparisons. All other flags go to
    // the properties comparison.
    if (comparisons.HasFlag(PictureComparisons.Domain) && this.Domain != domain)
    {
      return false;
    }

    return this.Properties.IsCompatibleWith(properties, comparisons);
  }

  public object Clone()
  {
    return this.Clone((ProcessingOptions)null);
  }

  public virtual object Clone(ProcessingOptions processingOptions)
  {
    // The new picture has the same domain and cloned properties, and the pixel data is copied in
    // afterwards. The caller owns and disposes the result.
    Picture item = Create(this.Domain, this.GetProperties(), processingOptions);
    this.CopyTo(item, processingOptions);
    return item;
  }

  public void Dispose()
  {
    this.Dispose((ProcessingOptions)null);
  }

  public static Picture FromDirectory(string path, PictureDomain domain, DecodingOptions options = null, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
  {
    return Picture.FromDirectory(path, domain, options, ResourceStrings.GetString(25100), updateStatus, checkStop);
  }

  public static Picture FromDirectory(string path, PictureDomain domain, DecodingOptions options = null, string formatId = "Unknown", SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
  {
    CalneDor.Core.Checks.CheckDirectoryExists(path);
    CalneDor.Core.Checks.CheckNotEqual<PictureDomain>(domain, PictureDomain.Undefined);
    CalneDor.Core.Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId));
    // When formatId equals the resource string that the short overload passes, the format is
    // detected from the directory. Content is inspected only if options ask for it, and null
    // options mean no inspection.
    if (formatId == ResourceStrings.GetString(25100))
    {
      bool checkContent = options != null ? options.CheckContent : false;
      formatId = ImageCodec.FindImageFormatFromDirectory(path, checkContent).Id;
    }

    ImageCodec codec = Picture.GetCodec(formatId);
    // The codec adjusts the options to what it supports before decoding, and the decoded picture's
    // domain is the one requested.
    return codec.DecodeDirectory(path, domain, formatId, codec.GetCompatibleDecodingOptions(options), updateStatus, checkStop);
  }

  public static Picture FromFile(string path, PictureDomain domain, DecodingOptions options = null, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
  {
    return Picture.FromFile(path, domain, options, ResourceStrings.GetString(25100), updateStatus, checkStop);
  }

  public static Picture FromFile(string path, PictureDomain domain, DecodingOptions options = null, string formatId = "Unknown", SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
  {
    CalneDor.Core.Checks.CheckFileExists(path);
    CalneDor.Core.Checks.CheckNotEqual<PictureDomain>(domain, PictureDomain.Undefined);
    CalneDor.Core.Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId));
    // Format detection works as for directories: the id that the short overload passes means
    // "detect", and options.CheckContent, false when options is null, decides whether the file's
    // content is read.
    if (formatId == ResourceStrings.GetString(25100))
    {
      bool checkContent = options != null ? options.CheckContent : false;
      formatId = ImageCodec.FindImageFormatFromFile(path, checkContent).Id;
    }

    ImageCodec codec = Picture.GetCodec(formatId);
    return codec.DecodeFile(path, domain, formatId, codec.GetCompatibleDecodingOptions(options), updateStatus, checkStop);
  }

  public static Picture FromStream(Stream stream, PictureDomain domain, string formatId, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
  {
    return Picture.FromStream(stream, domain, formatId, null, updateStatus, checkStop);
  }

  public static Picture FromStream(Stream stream, PictureDomain domain, string formatId, DecodingOptions options = null, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
  {
    CalneDor.Core.Checks.CheckNotNull(stream);
    CalneDor.Core.Checks.CheckNotEqual<PictureDomain>(domain, PictureDomain.Undefined);
    // A stream has no path to detect a format from, so the id must be given and valid, and the
    // stream must be readable.
    CalneDor.Core.Checks.CheckTrue(stream.CanRead);
    CalneDor.Core.Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId, false));
    ImageCodec codec = Picture.GetCodec(formatId);
    return codec.DecodeStream(stream, domain, formatId, codec.GetCompatibleDecodingOptions(options), updateStatus, checkStop);
  }

  public void SaveDirectory(string path, string formatId, EncodingOptions options = null, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
  {
    CalneDor.Core.Checks.CheckFalse(this.IsDisposed);
    CalneDor.Core.Checks.CheckPath(path);
    // Saving requires a live picture, a valid path and a format id that resolves to a codec.
    CalneDor.Core.Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId, false));
    ImageCodec item = Picture.GetCodec(formatId);
    item.EncodeDirectory(this, path, formatId, item.GetCompatibleEncodingOptions(options), updateStatus, checkStop);
  }

  public void SaveFile(string path, string formatId, BitDepth bitDepth, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
  {
    // Builds fresh encoding options with only BitDepth set. All other encoding settings take their
    // defaults from EncodingOptions.
    this.SaveFile(path, formatId, new EncodingOptions(null)
    {
      BitDepth = bitDepth
    }, updateStatus, checkStop);
  }

  public void SaveFile(string path, string formatId, EncodingOptions options = null, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
  {
    CalneDor.Core.Checks.CheckFalse(this.IsDisposed);
    CalneDor.Core.Checks.CheckPath(path);
    CalneDor.Core.Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId, false));
    ImageCodec item = Picture.GetCodec(formatId);
    item.EncodeFile(this, path, formatId, item.GetCompatibleEncodingOptions(options), updateStatus, checkStop);
  }

  public void SaveFile(string path)
  {
    // The format follows from the file's extension, e.g. ".tif" or ".png".
    this.SaveFile(path, ImageCodec.FindImageFormatFromFile(path, false).Id);
  }

  public void SaveStream(Stream stream, string formatId, BitDepth bitDepth, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
  {
    this.SaveStream(stream, formatId, new EncodingOptions(null)
    {
      BitDepth = bitDepth
    }, updateStatus, checkStop);
  }

  public void SaveStream(Stream stream, string formatId, EncodingOptions options = null, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
  {
    CalneDor.Core.Checks.CheckFalse(this.IsDisposed);
    CalneDor.Core.Checks.CheckNotNull(stream);
    // The target stream must be writable. This overload writes into the caller's stream and does
    // not return one.
    CalneDor.Core.Checks.CheckTrue(stream.CanWrite);
    CalneDor.Core.Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId, false));
    ImageCodec codec = Picture.GetCodec(formatId);
    codec.EncodeStream(this, stream, formatId, codec.GetCompatibleEncodingOptions(options), updateStatus, checkStop);
  }

  public Stream SaveStream(string formatId, long projectedFileSize, short minimumQuality, short maximumQuality, EncodingOptions options = null, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
  {
    CalneDor.Core.Checks.CheckFalse(this.IsDisposed);
    CalneDor.Core.Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId, false));
    // Both quality limits are checked against 0 and 100. The codec then receives them together
    // with the projected size and returns a new stream that the caller owns.
    CalneDor.Core.Checks.CheckBounds<int>(minimumQuality, 0, 100, false);
    CalneDor.Core.Checks.CheckBounds<int>(maximumQuality, 0, 100, false);
    ImageCodec codec = Picture.GetCodec(formatId);
    return codec.EncodeStream(this, formatId, projectedFileSize, minimumQuality, maximumQuality, codec.GetCompatibleEncodingOptions(options), updateStatus, checkStop);
  }

  /// <summary>
  /// Protected, so instances come only from derived types, usually through Create or the codecs.
  /// </summary>
  protected Picture()
  {
  }
}
}
