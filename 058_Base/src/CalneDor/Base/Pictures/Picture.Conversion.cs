/*
 * Changes a picture's domain, color space or bit depth, and every overload ends in the virtual
 * instance Convert that takes a target domain and a PictureProperties. The static overloads take
 * the picture by ref; when a new object comes back they dispose the old one and write the new one
 * into the caller's variable. The instance method works on a copy of the target properties. It
 * returns the picture itself or a clone when nothing changes. It converts straight to spatial when
 * spatial is the target, and otherwise goes through a spatial picture to reach the gradient or
 * tiled result.
 */
using System;
using CalneDor.Core;
using CalneDor.Core.Jobs;
using CalneDor.Licensing;
namespace CalneDor.Base.Pictures
{
public abstract partial class Picture
{
  public static Picture Convert(ref Picture picture, CalneDor.Base.ColorManagement.ColorSpace targetColorSpace, ProcessingOptions processingOptions = null)
  {
    return Picture.Convert(ref picture, targetColorSpace, CalneDor.Base.ColorManagement.BitDepth.Undefined, processingOptions);
  }

  public static Picture Convert(ref Picture picture, CalneDor.Base.ColorManagement.BitDepth targetBitDepth, ProcessingOptions processingOptions = null)
  {
    return Picture.Convert(ref picture, picture.Domain, CalneDor.Base.ColorManagement.ColorSpace.Undefined, targetBitDepth, processingOptions);
  }

  public static Picture Convert(ref Picture picture, CalneDor.Base.ColorManagement.ColorSpace targetColorSpace, CalneDor.Base.ColorManagement.BitDepth targetBitDepth, ProcessingOptions processingOptions = null)
  {
    return Picture.Convert(ref picture, picture.Domain, targetColorSpace, targetBitDepth, processingOptions);
  }

  public static Picture Convert(ref Picture picture, PictureDomain targetDomain, CalneDor.Base.ColorManagement.ColorSpace targetColorSpace, ProcessingOptions processingOptions = null)
  {
    return Picture.Convert(ref picture, targetDomain, targetColorSpace, CalneDor.Base.ColorManagement.BitDepth.Undefined, processingOptions);
  }

  public static Picture Convert(ref Picture picture, PictureDomain targetDomain, CalneDor.Base.ColorManagement.BitDepth targetBitDepth, ProcessingOptions processingOptions = null)
  {
    return Picture.Convert(ref picture, targetDomain, CalneDor.Base.ColorManagement.ColorSpace.Undefined, targetBitDepth, processingOptions);
  }

  public static Picture Convert(ref Picture picture, PictureDomain targetDomain, CalneDor.Base.ColorManagement.ColorSpace targetColorSpace, CalneDor.Base.ColorManagement.BitDepth targetBitDepth, ProcessingOptions processingOptions = null)
  {
    // The properties are cloned so that setting the color space and bit depth below does not
    // change the picture's own properties.
    PictureProperties properties = (PictureProperties)picture.Properties.Clone();
    // The color space is applied only when IsContextColorSpace accepts it, so the Undefined value
    // passed by the bit-depth-only overloads is dealt with here. The instance overloads use a
    // different test.
    if (CalneDor.Base.ColorManagement.ColorSpaceTransform.IsContextColorSpace(targetColorSpace))
    {
      properties.SetColorSpace(targetColorSpace);
    }

    if (targetBitDepth != CalneDor.Base.ColorManagement.BitDepth.Undefined)
    {
      properties.BitDepth = targetBitDepth;
    }

    return Picture.Convert(ref picture, targetDomain, properties, processingOptions);
  }

  public static Picture Convert(ref Picture picture, PictureDomain targetDomain, PictureProperties properties = null, ProcessingOptions processingOptions = null)
  {
    // keepSame is passed as true below, so an unchanged picture comes back as the same instance.
    // The reference test then skips both the dispose and the ref swap.
    Checks.CheckPicture(picture, true);
    Picture target = picture;
    Picture picture2 = picture.Convert(targetDomain, properties, true, processingOptions);
    if (!object.ReferenceEquals(target, picture2))
    {
      // Once a new picture exists, the old one is disposed and the caller's variable is pointed at
      // the new one, so the caller never keeps a disposed reference.
      target.Dispose();
      picture = picture2;
    }

    return picture2;
  }

  public Picture Convert(CalneDor.Base.ColorManagement.ColorSpace targetColorSpace, bool keepSame = false, ProcessingOptions processingOptions = null)
  {
    return this.Convert(targetColorSpace, CalneDor.Base.ColorManagement.BitDepth.Undefined, keepSame, processingOptions);
  }

  public Picture Convert(CalneDor.Base.ColorManagement.BitDepth targetBitDepth, bool keepSame = false, ProcessingOptions processingOptions = null)
  {
    return this.Convert(CalneDor.Base.ColorManagement.ColorSpace.Undefined, targetBitDepth, keepSame, processingOptions);
  }

  public Picture Convert(CalneDor.Base.ColorManagement.ColorSpace targetColorSpace, CalneDor.Base.ColorManagement.BitDepth targetBitDepth, bool keepSame = false, ProcessingOptions processingOptions = null)
  {
    return this.Convert(this.Domain, targetColorSpace, targetBitDepth, keepSame, processingOptions);
  }

  public Picture Convert(PictureDomain domainTarget, CalneDor.Base.ColorManagement.ColorSpace targetColorSpace, bool keepSame = false, ProcessingOptions processingOptions = null)
  {
    return this.Convert(domainTarget, targetColorSpace, CalneDor.Base.ColorManagement.BitDepth.Undefined, keepSame, processingOptions);
  }

  public Picture Convert(PictureDomain domainTarget, CalneDor.Base.ColorManagement.BitDepth targetBitDepth, bool keepSame = false, ProcessingOptions processingOptions = null)
  {
    return this.Convert(domainTarget, CalneDor.Base.ColorManagement.ColorSpace.Undefined, targetBitDepth, keepSame, processingOptions);
  }

  public Picture Convert(PictureDomain domainTarget, CalneDor.Base.ColorManagement.ColorSpace targetColorSpace, CalneDor.Base.ColorManagement.BitDepth targetBitDepth, bool keepSame = false, ProcessingOptions processingOptions = null)
  {
    // Custom is refused. Undefined is allowed and means that the color space is left as it is.
    CalneDor.Core.Checks.CheckNotEqual<CalneDor.Base.ColorManagement.ColorSpace>(targetColorSpace, CalneDor.Base.ColorManagement.ColorSpace.Custom);
    // GetProperties returns a clone, so the changes below stay off this picture's properties.
    PictureProperties properties = this.GetProperties();
    if (targetColorSpace != CalneDor.Base.ColorManagement.ColorSpace.Undefined)
    {
      properties.SetColorSpace(targetColorSpace);
    }

    if (targetBitDepth != CalneDor.Base.ColorManagement.BitDepth.Undefined)
    {
      properties.BitDepth = targetBitDepth;
    }

    return this.Convert(domainTarget, properties, keepSame, processingOptions);
  }

  public virtual Picture Convert(PictureDomain domainTarget, PictureProperties propertiesTarget = null, bool keepSame = false, ProcessingOptions processingOptions = null)
  {
    // Undefined means "keep the current domain". For example, Convert(Undefined, props) on a tiled
    // picture behaves like Convert(Tiled, props).
    if (domainTarget == PictureDomain.Undefined)
    {
      domainTarget = this.Domain;
    }

    if (propertiesTarget != null)
    {
      // Caller-supplied properties must match this picture in size, because conversion here never
      // resizes.
      CalneDor.Core.Checks.CheckTrue(this.IsCompatibleWith(propertiesTarget, PictureComparisons.Size));
      if (propertiesTarget.Domain != domainTarget)
      {
        // Both branches produce a new object in the target domain, so the caller's properties
        // object is never changed or kept.
        propertiesTarget = propertiesTarget.Convert(domainTarget);
      }
      else
      {
        propertiesTarget = (PictureProperties)propertiesTarget.Clone();
      }
    }
    else if (this.Domain != domainTarget)
    {
      propertiesTarget = this.Properties.Convert(domainTarget);
    }
    else
    {
      propertiesTarget = this.GetProperties();
    }

    // Nothing needs to be done when the domain and the properties both match. keepSame then
    // decides between a separate clone, which the caller owns, and this same instance.
    if (this.Domain == domainTarget && propertiesTarget.Equals((CalneDor.Core.Presets.PresetData)this.Properties))
    {
      if (!keepSame)
      {
        return (Picture)this.Clone();
      }

      return this;
    }

    if (domainTarget == PictureDomain.Spatial)
    {
      // Spatial targets are built directly. The casts below assume that the properties were
      // converted to the target domain above.
      return this.ToSpatialPicture((SpatialPictureProperties)propertiesTarget, processingOptions);
    }

    SpatialPicture spatialPicture;
    // A spatial source can serve as the intermediate without copying, but only when its properties
    // pass the Spatial comparison with the target. Otherwise a fresh spatial picture is built from
    // the target's spatial equivalent.
    if (this.Domain == PictureDomain.Spatial && this.Properties.IsCompatibleWith(propertiesTarget, PictureComparisons.Spatial))
    {
      spatialPicture = (SpatialPicture)this;
    }
    else
    {
      // For example, a gradient picture converted to Tiled becomes a temporary spatial picture
      // here. That picture is passed to TiledPicture.Create2 and disposed after the switch.
      spatialPicture = this.ToSpatialPicture(propertiesTarget.ToSpatialProperties(), processingOptions);
    }

    Picture result;
    switch (domainTarget)
    {
      case PictureDomain.Gradient:
        result = GradientPicture.ConvertFromSpatial(spatialPicture, propertiesTarget, processingOptions);
        break;
      case PictureDomain.Tiled:
        result = TiledPicture.Create2(spatialPicture, (TiledPictureProperties)propertiesTarget, processingOptions);
        break;
      default:
        // Only the Gradient and Tiled domains reach this switch, because Spatial returned earlier.
        throw new ApplicationException(string.Format(ResourceStrings.GetString(30481), domainTarget));
    }

    // The intermediate is disposed only when it was created here; when it is this picture, it
    // stays alive for the caller.
    if (!object.ReferenceEquals(spatialPicture, this))
    {
      spatialPicture.Dispose(processingOptions);
    }

    return result;
  }

  /// <summary>
  /// Uses a clone of the spatial properties when the picture is already spatial, and otherwise
  /// converts its properties to spatial form. It then delegates to the abstract overload.
  /// </summary>
  protected SpatialPicture ToSpatialPicture(ProcessingOptions processingOptions = null)
  {
    SpatialPictureProperties properties;
    if (this.Domain == PictureDomain.Spatial)
    {
      properties = (SpatialPictureProperties)this.GetProperties();
    }
    else
    {
      properties = this.Properties.ToSpatialProperties();
    }

    return this.ToSpatialPicture(properties, processingOptions);
  }
}
}
