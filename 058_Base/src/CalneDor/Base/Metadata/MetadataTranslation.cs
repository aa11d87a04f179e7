/*
 * Builds two lookup tables from XML resources embedded in the assembly, once, through the static
 * constructor. One table maps each TagKey to a display translation item; the other maps a raw tag,
 * identified by group and id, to its TagKey. The image format item is then extended with a name
 * for each common image format. ConvertRawTags turns raw tags into typed metadata tags using the
 * TagKey each raw tag already carries.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using CalneDor.Base.Pictures;

namespace CalneDor.Base.Metadata
{
    public static class MetadataTranslation
    {
        #region Constants

        private const string CustomTranslations = "CalneDor.Core.Resources.MetadataTranslationItems.Custom.xml";
        private const string MetadataTranslations = "CalneDor.Core.Resources.MetadataTranslationItems.ImageMetadata.xml";
        private const string RawTranslations = "CalneDor.Core.Resources.RawTranslationItems.Exif.xml";

        #endregion

        #region Static Fields

        /// <summary>
        /// Holds entries from both metadata resources; a TagKey defined in both makes the second
        /// load fail on the duplicate key.
        /// </summary>
        private static readonly Dictionary<TagKey, MetadataTranslationItem> mTranslationItemsMetadata =
            new Dictionary<TagKey, MetadataTranslationItem>();

        /// <summary>
        /// Keyed by the text built by GetRawTranslationItemId, so lookups must form their key with
        /// that method.
        /// </summary>
        private static readonly Dictionary<string, RawTranslationItem> mTranslationItemsRaw =
            new Dictionary<string, RawTranslationItem>();

        #endregion

        #region Static Properties

        public static IDictionary<TagKey, MetadataTranslationItem> TranslationItemsMetadata
        {
            get { return mTranslationItemsMetadata; }
        }

        public static IDictionary<string, RawTranslationItem> TranslationItemsRaw
        {
            get { return mTranslationItemsRaw; }
        }

        #endregion

        #region Constructors and Destructors

        static MetadataTranslation()
        {
            CalneDor.Licensing.Checks.CheckLicense(60);
            // The standard resource is loaded before the custom one. The ImageFormat entry must
            // come from one of them, or the indexer below throws.
            LoadMetadataTranslationItems(MetadataTranslations);
            LoadMetadataTranslationItems(CustomTranslations);
            var imageFormat = mTranslationItemsMetadata[TagKey.ImageFormat];
            // Every common format except JPEG 2000 gets its codec name added to the ImageFormat
            // item's values, keyed by the format's GUID.
            foreach (var guid in CommonImageFormats.Instance)
            {
                if (guid == ImageFormat.Jpeg2000)
                {
                    continue;
                }
                imageFormat.Values.Add(guid, ImageCodec.GetImageFormat(guid).Name);
            }
            LoadRawTranslationItems(RawTranslations);
        }

        #endregion

        #region Static Methods

        public static string GetRawTranslationItemId(RawTagGroup tagGroup, string tagId)
        {
            // The key joins the enum name and the tag id with a colon; for a group named G and tag
            // id 271 it is "G:271".
            return $"{tagGroup.ToString()}:{tagId}";
        }

        public static void ConvertRawTags(IEnumerable<RawTag> rawTags, ref MetadataCollection metadata)
        {
            Checks.CheckNotNull(rawTags);
            Checks.CheckNotNull(metadata);
            // Tags are converted in order and written straight into the collection, so an
            // exception part way through leaves the earlier tags already set.
            foreach (var rawTag in rawTags)
            {
                switch (rawTag.Key)
                {
                    // Raw tags without a known TagKey are dropped rather than stored.
                    case TagKey.Undefined:
                        continue;

                    default:
                        MetadataTag metadataTag;
                        switch (rawTag.Type)
                        {
                            case TagType.Blob:
                                // Blob values must already be byte arrays; any other value type
                                // fails the cast.
                                metadataTag = new MetadataTag(rawTag.Key, (byte[]) rawTag.Value);
                                break;

                            case TagType.Boolean:
                                metadataTag = new MetadataTag(rawTag.Key, Convert.ToBoolean(rawTag.Value));
                                break;

                            case TagType.DateTime:
                                throw new NotSupportedException("Not yet supported. Please use custom conversion.");

                            case TagType.Integer:
                                // Integers are widened to long; text that does not parse, or a
                                // value outside the long range, throws from Convert.
                                metadataTag = new MetadataTag(rawTag.Key, Convert.ToInt64(rawTag.Value));
                                break;

                            case TagType.Real:
                                metadataTag = new MetadataTag(rawTag.Key, Convert.ToDouble(rawTag.Value));
                                break;

                            case TagType.Text:
                                metadataTag = new MetadataTag(rawTag.Key, Convert.ToString(rawTag.Value));
                                break;

                            default:
                                throw new ApplicationException(
                                    $"Internal error, unexpected value {rawTag.Type} of {nameof(RawTag.Type)}.");
                        }
                        metadata.SetTag(metadataTag);
                        break;
                }
            }
        }

        #endregion

        #region Private Methods

        private static void LoadMetadataTranslationItems(string resourcePath)
        {
            var xmlDocument = new XmlDocument();
            // External references in the resource are not resolved while loading.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourcePath));
            foreach (XmlNode xmlNodeTagGroup in xmlDocument.SelectNodes("/ImageMetadataTranslations/TagGroup"))
            {
                var tagGroup = (MetadataTagGroup) Enum.Parse(typeof (MetadataTagGroup),
                    xmlNodeTagGroup.Attributes["Id"].Value);
                foreach (XmlNode xmlNodeTagKey in xmlNodeTagGroup.SelectNodes("TagKey"))
                {
                    // Names in the resource must match the TagGroup, TagKey and TagType enum
                    // members exactly. Otherwise Enum.Parse throws, the static constructor fails
                    // and the class becomes unusable.
                    var tagKey = (TagKey) Enum.Parse(typeof (TagKey), xmlNodeTagKey.Attributes["Id"].Value);
                    // The type attribute is lowercase, unlike Id and Name; XML attribute names are
                    // case-sensitive.
                    var item = new MetadataTranslationItem(tagGroup, tagKey, xmlNodeTagKey.Attributes["Name"].Value,
                        (TagType) Enum.Parse(typeof (TagType), xmlNodeTagKey.Attributes["type"].Value));
                    var valuePrefixAttribute = xmlNodeTagKey.Attributes["ValuePrefix"];
                    var valueFormatAttribute = xmlNodeTagKey.Attributes["ValueFormat"];
                    var valueSuffixAttribute = xmlNodeTagKey.Attributes["ValueSuffix"];
                    // The prefix, format and suffix attributes are optional; absent ones leave the
                    // item's own values unchanged.
                    if (valuePrefixAttribute != null)
                    {
                        item.ValuePrefix = valuePrefixAttribute.Value;
                    }
                    if (valueFormatAttribute != null)
                    {
                        item.ValueFormat = valueFormatAttribute.Value;
                    }
                    if (valueSuffixAttribute != null)
                    {
                        item.ValueSuffix = valueSuffixAttribute.Value;
                    }
                    mTranslationItemsMetadata.Add(tagKey, item);
                }
            }
        }

        private static void LoadRawTranslationItems(string resourcePath)
        {
            var xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourcePath));
            foreach (XmlNode xmlNodeTagGroup in xmlDocument.SelectNodes("/ExifTranslations/TagGroup"))
            {
                var tagGroup = (RawTagGroup) Enum.Parse(typeof (RawTagGroup), xmlNodeTagGroup.Attributes["Id"].Value);
                foreach (XmlNode xmlNodeTagKey in xmlNodeTagGroup.SelectNodes("TagKey"))
                {
                    var tagId = xmlNodeTagKey.Attributes["Key"].Value;
                    // The Id attribute is optional; without it the entry maps to TagKey.Undefined,
                    // the key that ConvertRawTags skips.
                    var tagKeyAttribute = xmlNodeTagKey.Attributes["Id"];
                    RawTranslationItem item = new RawTranslationItem(tagGroup, tagId,
                        tagKeyAttribute != null ? (TagKey) Enum.Parse(typeof (TagKey), tagKeyAttribute.Value) : TagKey.Undefined);
                    mTranslationItemsRaw.Add(GetRawTranslationItemId(tagGroup, tagId), item);
                }
            }
        }

        #endregion
    }
}
