/*
 * Serves as the base for sources that deliver pictures. Each item has a non-negative index, a
 * context string and an optional parent provider, and subclasses supply loading, the original
 * size, disposal and their type. AdjustPicture gives subclasses one shared path to bring a picture
 * to the requested bit depth and size. XML writing emits the common attributes and lets the
 * subclass add its own, while reading dispatches on the type attribute.
 */
using System;
using System.Xml.Linq;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core;

namespace CalneDor.Base
{
    public abstract class PictureProviderItem : IDisposable
    {
        #region Constants

        public const string XmlName = "PictureProviderItem";

        private const string XmlAttrContext = "context";
        private const string XmlAttrIndex = "index";
        private const string XmlAttrType = "type";

        #endregion

        #region Fields

        private readonly string mContext;
        private readonly int mIndex;
        /// <summary>
        /// Set internally by the owning provider. AdjustPicture reads its resizing filter, so any
        /// resize requires it to be set.
        /// </summary>
        private PictureProvider mParentProvider;

        #endregion

        #region Properties

        public abstract bool IsDisposed { get; }

        public string Context
        {
            get { return mContext; }
        }

        public int Index
        {
            get { return mIndex; }
        }

        public PictureProvider ParentProvider
        {
            get { return mParentProvider; }
            internal set { mParentProvider = value; }
        }

        public abstract PictureProviderItemType Type { get; }

        #endregion

        #region Constructors and Destructors

        static PictureProviderItem()
        {
            CalneDor.Licensing.Checks.CheckLicense(60);
        }

        protected PictureProviderItem(int index, string context = null)
        {
            Checks.CheckTrue(index >= 0);
            mIndex = index;
            // A null context becomes an empty string, so Context and the XML context attribute are
            // never null.
            mContext = context ?? string.Empty;
        }

        #endregion

        #region Methods

        protected Picture AdjustPicture(Picture pictureSource, BitDepth targetBitDepth, IntegerSize targetSize, bool keepSame = false)
        {
            Picture picture;
            Checks.CheckPicture(pictureSource, true);
            // An undefined bit depth or a zero size both mean keep the source value, and a target
            // equal to the source also counts as no change.
            var isProductiveBitDepthChange = targetBitDepth != BitDepth.Undefined && (targetBitDepth != pictureSource.BitDepth);
            var isProductiveSizeChange = !targetSize.IsZero && (targetSize != pictureSource.Size);
            // Example: with a different target depth and a 400x300 target for a 4000x3000 source,
            // the picture is first converted, then the converted copy is resized and disposed.
            // When only the size differs, the source itself is resized and left untouched.
            if (isProductiveBitDepthChange || isProductiveSizeChange)
            {
                var pictureSourceSpatial = pictureSource as SpatialPicture;
                // Only spatial pictures can be converted or resized; any other kind throws when a
                // change is needed but passes through when none is.
                if (pictureSourceSpatial == null)
                {
                    throw new InvalidOperationException(
                        $"Not able to adjust {nameof(Picture)} only instances of type {typeof (SpatialPicture).Name} are supported.");
                }
                SpatialPicture pictureResult;
                if (isProductiveBitDepthChange)
                {
                    pictureResult = pictureSourceSpatial.ToBitDepth(targetBitDepth);
                }
                else
                {
                    pictureResult = pictureSourceSpatial;
                }
                if (isProductiveSizeChange)
                {
                    var pictureResultTemp = pictureResult;
                    pictureResult = pictureResult.Resize(targetSize, ParentProvider.ResizingFilter);
                    // The source belongs to the caller and is never disposed here; only an
                    // intermediate made by the bit depth conversion is.
                    if (!ReferenceEquals(pictureResultTemp, pictureSourceSpatial))
                    {
                        pictureResultTemp.Dispose();
                    }
                }
                picture = pictureResult;
            }
            else if (keepSame)
            {
                picture = pictureSource;
            }
            else
            {
                picture = (Picture) pictureSource.Clone();
            }
            return picture;
        }

        /// <summary>Deserializes picture provider item from an XML <see cref="XElement"/>.</summary>
        /// <param name="element">An <see cref="XElement"/> representation of serialized picture provider item.</param>
        /// <returns><see cref="PictureProviderItem"/> that has been read.</returns>
        public static PictureProviderItem FromXml(XElement element)
        {
            // The type, index and context attributes must all be present. Only the File type is
            // recognized, and it passes the element on to FilePictureProviderItem to read its
            // path.
            Checks.CheckNotNull(element);
            var typeAttributeValue = element.Attribute(XName.Get(XmlAttrType)).Value;
            var typeValue = typeAttributeValue.ToEnum<PictureProviderItemType>();
            var indexAttributeValue = element.Attribute(XName.Get(XmlAttrIndex)).Value;
            var indexValue = indexAttributeValue.ToInt32();
            var contextAttributeValue = element.Attribute(XName.Get(XmlAttrContext)).Value;
            PictureProviderItem result;
            switch (typeValue)
            {
                case PictureProviderItemType.File:
                    result = FilePictureProviderItem.CreateFromXml(indexValue, contextAttributeValue, element);
                    break;

                default:
                    throw new InvalidOperationException($"Internal error, unexpected type of picture provider item {typeValue}.");
            }
            return result;
        }

        /// <summary>Serializes this instance of <see cref="PictureProviderItem"/> to an XML <see cref="XElement"/>.</summary>
        /// <returns><see cref="XElement"/> representation of this instance of <see cref="PictureProviderItem"/>.</returns>
        /// <remarks>XML serialization is not the intended way to serialize single picture provider items. Instead, use serialization of
        /// entire picture provider to one document with nested elements of serialized picture provider items.</remarks>
        public XElement ToXml()
        {
            var result = new XElement(XName.Get(XmlName), new XAttribute(XmlAttrType, Type.ToString()), new XAttribute(XmlAttrIndex, Index.ToXmlString()),
                new XAttribute(XmlAttrContext, Context));
            // The subclass appends its own attributes to the element built here.
            ToXmlInternal(result);
            return result;
        }

        /// <summary>
        /// The base throws, so ToXml works only for subclasses that override this.
        /// FilePictureProviderItem adds its path, while the caching and memory items do not
        /// override it and throw.
        /// </summary>
        protected virtual void ToXmlInternal(XElement element)
        {
            throw new InvalidOperationException(
                $"Serialization of {GetType().Name} has not been properly implemented in serialization method {nameof(ToXmlInternal)}.");
        }

        #endregion

        #region IDisposable Members

        public abstract void Dispose();

        #endregion

        #region Public Methods

        public abstract IntegerSize GetOriginalSize();

        public abstract Picture Load(BitDepth bitDepth, IntegerSize thumbnailSize);

        #endregion
    }
}
