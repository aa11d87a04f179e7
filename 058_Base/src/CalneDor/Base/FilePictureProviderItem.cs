/*
 * Provides a picture stored in a file on disk, identified by its normalized path. The original
 * size is found lazily: zero means unknown, and the size is filled from file metadata, from a fast
 * decode, or as a side effect of a full load. Load either decodes the file directly with the
 * requested bit depth and thumbnail size or, when KeepLoadedPicture is set, decodes the full
 * picture once, keeps it and hands out adjusted copies of it. Only the path is written to XML, so
 * a reloaded item starts with an unknown size.
 */
using System;
using System.Xml.Linq;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Metadata;
using CalneDor.Base.Pictures;
using CalneDor.Core;

namespace CalneDor.Base
{
    public sealed class FilePictureProviderItem : PictureProviderItem
    {
        #region Constants

        private const bool KeepLoadedPictureDEFAULT = false;
        private const string XmlAttrPath = "path";

        #endregion

        #region Static Fields

        /// <summary>
        /// Shared decoding options in fast mode, used only by the static size lookup when metadata
        /// lacks the dimensions.
        /// </summary>
        private static readonly DecodingOptions decodingOptionsGetSize;

        #endregion

        #region Fields

        protected IntegerSize originalSize;
        /// <summary>
        /// Full-size decoded picture, held only while KeepLoadedPicture is in effect; this item
        /// owns it and disposes it.
        /// </summary>
        protected Picture picture;
        private readonly string mPath;
        private bool mDisposed;
        private bool mKeepLoadedPicture;

        #endregion

        #region Properties

        public bool KeepLoadedPicture
        {
            get { return mKeepLoadedPicture; }
            set { mKeepLoadedPicture = value; }
        }

        public string Path
        {
            get { return mPath; }
        }

        public override bool IsDisposed
        {
            get { return mDisposed; }
        }

        public override PictureProviderItemType Type
        {
            get { return PictureProviderItemType.File; }
        }

        #endregion

        #region Constructors and Destructors

        static FilePictureProviderItem()
        {
            decodingOptionsGetSize = new DecodingOptions(null);
            decodingOptionsGetSize.SetFast();
        }

        public FilePictureProviderItem(int index, string path, string context = null)
            : this(index, path, IntegerSize.Zero, context)
        {
        }

        public FilePictureProviderItem(int index, string path, IntegerSize originalSize, string context = null)
            : base(index, context)
        {
            Checks.CheckPath(path);
            // A zero size is allowed and means the size is not yet known; GetOriginalSize then
            // reads it from the file.
            Checks.CheckTrue(originalSize.IsNonNegative);
            mPath = IOUtils.NormalizePath(path);
            this.originalSize = originalSize;
        }

        #endregion

        #region Static Methods

        public static IntegerSize GetOriginalSize(string path)
        {
            int width, height;
            var metadata = new MetadataCollection();
            MetadataHandler.ReadMetadata(path, ref metadata);
            // Metadata is tried first because it needs no decode. Only when both the width and
            // height tags exist are they used; otherwise the file is decoded in fast mode just to
            // read its dimensions.
            if (metadata.ContainsTag(TagKey.ImageWidth) && metadata.ContainsTag(TagKey.ImageHeight))
            {
                width = Convert.ToInt32(metadata.GetTagValue(TagKey.ImageWidth));
                height = Convert.ToInt32(metadata.GetTagValue(TagKey.ImageHeight));
            }
            else
            {
                try
                {
                    var dataPictureGetSize = SpatialPicture.FromFile(path, decodingOptionsGetSize);
                    width = dataPictureGetSize.Width;
                    height = dataPictureGetSize.Height;
                    dataPictureGetSize.Dispose();
                }
                catch (PictureException ex)
                {
                    throw new PictureProviderException($"Picture at location '{path}' could not be read. Error message: {ex.Message}");
                }
            }
            return new IntegerSize(width, height);
        }

        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            // A second Dispose fails this check.
            Checks.CheckFalse(mDisposed);
            if (picture != null)
            {
                picture.Dispose();
                picture = null;
            }
            mDisposed = true;
        }

        #endregion

        #region Methods

        public override bool Equals(object obj)
        {
            // Items are equal when their normalized paths match under ordinal, case-sensitive
            // string comparison; a null or non-file object compares unequal.
            return Path.Equals((obj as FilePictureProviderItem)?.Path);
        }

        public override int GetHashCode()
        {
            return Path.GetHashCode();
        }

        public override IntegerSize GetOriginalSize()
        {
            Checks.CheckFalse(mDisposed);
            if (originalSize.IsZero)
            {
                originalSize = GetOriginalSize(mPath);
            }
            return originalSize;
        }

        public override Picture Load(BitDepth bitDepth, IntegerSize thumbnailSize)
        {
            Checks.CheckFalse(mDisposed);
            Picture result;
            // When keeping, the file is decoded at full size once and reused. AdjustPicture is
            // called without keepSame, so even an unchanged request gets a clone and the kept
            // picture never leaves the item.
            if (KeepLoadedPicture)
            {
                if (picture == null)
                {
                    try
                    {
                        picture = SpatialPicture.FromFile(mPath);
                    }
                    catch (PictureException ex)
                    {
                        throw new PictureProviderException("File could not be loaded.", ex);
                    }
                    // A full decode gives the true size, so it replaces any unknown or previously
                    // given size.
                    originalSize = picture.Size;
                }
                result = AdjustPicture(picture, bitDepth, thumbnailSize);
            }
            else
            {
                // Loading with KeepLoadedPicture off releases a picture kept by an earlier load.
                picture?.Dispose();
                picture = null;
                try
                {
                    result = SpatialPicture.FromFile(mPath,
                        new DecodingOptions(null)
                        {
                            BitDepth = bitDepth,
                            ThumbnailSize = thumbnailSize
                        });
                    // Only a decode without a thumbnail yields the original dimensions. With a
                    // thumbnail size such as 160x120 the result is scaled down and must not
                    // overwrite the original size.
                    if (thumbnailSize.IsZero)
                    {
                        originalSize = result.Size;
                    }
                }
                catch (PictureException ex)
                {
                    throw new PictureProviderException("File could not be loaded.", ex);
                }
            }
            return result;
        }

        internal static FilePictureProviderItem CreateFromXml(int index, string context, XElement element)
        {
            Checks.CheckTrue(index >= 0);
            Checks.CheckNotNull(element);
            Checks.CheckNotNull(context);
            // The path attribute must be present. No original size is stored in XML, so the new
            // item starts with a zero size and computes it on demand.
            var pathAttributeValue = element.Attribute(XName.Get(XmlAttrPath)).Value;
            return new FilePictureProviderItem(index, pathAttributeValue, context);
        }

        protected override void ToXmlInternal(XElement element)
        {
            element.Add(new XAttribute(XmlAttrPath, Path));
        }

        #endregion
    }
}
