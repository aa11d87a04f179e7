/*
 * Holds hdp and TIFF encoder settings on top of CommonEncodingOptions and moves them to and from
 * preset property collections. GetDefaultPresetProperties lists the fallback values,
 * GetCurrentPresetProperties writes the present field values as strings, and SetPresetProperties
 * reads them back through the property setters. Each value is stored under a fixed key, so the
 * same key text must appear in all three methods.
 */
using System.Windows.Media.Imaging;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Base.Pictures
{
    public sealed class WicEncodingOptions : CommonEncodingOptions
    {
        /// <summary>
        /// The Default* values and the Minimum/Maximum bounds are public constants. The default
        /// preset list repeats the default values as literals, so a changed default must be changed
        /// there too.
        /// </summary>
        public const bool DefaultHdpLossless = false;
        public const HdpOverlapProcessingLevels DefaultHdpOverlapProcessingLevel = HdpOverlapProcessingLevels.OneLevelProcessing;
        public const bool DefaultHdpProgressive = true;
        public const byte DefaultHdpQuality = 255;
        public const HdpSubsamplingLevels DefaultHdpSubsamplingLevel = HdpSubsamplingLevels.ChromaPreserved;
        public const short DefaultHdpTileSlices = 0;
        public const byte MaximumHdpQuality = 255;
        public const short MaximumHdpTileSlices = 4095;
        public const byte MinimumHdpQuality = 1;
        public const short MinimumHdpTileSlices = 0;
        /// <summary>
        /// The preset methods below write the same key text as literals rather than using these
        /// constants, so a key renamed here must also be renamed in those methods.
        /// </summary>
        private const string HdpDataDiscardLevelProperty = "hdpDataDiscardLevel";
        private const string HdpHorizontalTileSlicesProperty = "hdpHorizontalTileSlices";
        private const string HdpLosslessProperty = "hdpLossless";
        private const string HdpOverlapProcessingLevelProperty = "hdpOverlapProcessingLevel";
        private const string HdpProgressiveProperty = "hdpProgressive";
        private const string HdpQualityProperty = "hdpQuality";
        private const string HdpSubsamplingLevelProperty = "hdpSubsamplingLevel";
        private const string HdpVerticalTileSlicesProperty = "hdpVerticalTileSlices";
        private const string TiffCompressionProperty = "tiffCompression";
        /// <summary>
        /// Backing fields. The constructor sets none of them, and only the tile slice and quality
        /// setters check their value.
        /// </summary>
        private HdpDataDiscardLevels _hdpDataDiscardLevel;
        private short _hdpHorizontalTileSlices;
        private bool _hdpLossless;
        private HdpOverlapProcessingLevels _hdpOverlapProcessingLevel;
        private bool _hdpProgressive;
        private byte _hdpQuality;
        private HdpSubsamplingLevels _hdpSubsamplingLevel;
        private short _hdpVerticalTileSlices;
        private TiffCompressOption _tiffCompression;
        public HdpDataDiscardLevels HdpDataDiscardLevel
        {
            set { _hdpDataDiscardLevel = value; }
            get
            {
                return _hdpDataDiscardLevel;
            }
        }

        public short HdpHorizontalTileSlices
        {
            // Checked against MinimumHdpTileSlices..MaximumHdpTileSlices, which is 0..4095, before
            // it is stored; the vertical setter uses the same range.
            set { Checks.CheckBounds(value, MinimumHdpTileSlices, MaximumHdpTileSlices, false); _hdpHorizontalTileSlices = value; }
            get
            {
                return _hdpHorizontalTileSlices;
            }
        }

        public bool HdpLossless
        {
            set { _hdpLossless = value; }
            get
            {
                return _hdpLossless;
            }
        }

        public HdpOverlapProcessingLevels HdpOverlapProcessingLevel
        {
            set { _hdpOverlapProcessingLevel = value; }
            get
            {
                return _hdpOverlapProcessingLevel;
            }
        }

        public bool HdpProgressive
        {
            set { _hdpProgressive = value; }
            get
            {
                return _hdpProgressive;
            }
        }

        public byte HdpQuality
        {
            set { Checks.CheckBounds(value, (byte)0, MaximumHdpQuality, false); _hdpQuality = value; }
            get
            {
                return _hdpQuality;
            }
        }

        public HdpSubsamplingLevels HdpSubsamplingLevel
        {
            set { _hdpSubsamplingLevel = value; }
            get
            {
                return _hdpSubsamplingLevel;
            }
        }

        public short HdpVerticalTileSlices
        {
            set { Checks.CheckBounds(value, MinimumHdpTileSlices, MaximumHdpTileSlices, false); _hdpVerticalTileSlices = value; }
            get
            {
                return _hdpVerticalTileSlices;
            }
        }

        public TiffCompressOption TiffCompression
        {
            set { _tiffCompression = value; }
            get
            {
                return _tiffCompression;
            }
        }

        /// <summary>
        /// Hands options to CommonEncodingOptions. This body sets no field, so the hdp and TIFF
        /// values hold whatever the base constructor or later setters leave in them.
        /// </summary>
        public WicEncodingOptions(EncodingOptions options)
            : base(options)
        {
        }

        /// <summary>
        /// Appends this class's nine keys after the base entries, with values equal to the Default*
        /// constants and TiffCompressOption.Default. Bools and numbers go through XmlConversions
        /// and enums through ToString, so SetPresetProperties can parse each one back.
        /// </summary>
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            base.GetDefaultPresetProperties(ref properties);
            properties.Add("hdpDataDiscardLevel", HdpDataDiscardLevels.FlexBits.ToString());
            properties.Add("hdpHorizontalTileSlices", XmlConversions.ToXmlString((short)0));
            properties.Add("hdpLossless", XmlConversions.ToXmlString(false));
            properties.Add("hdpOverlapProcessingLevel", HdpOverlapProcessingLevels.OneLevelProcessing.ToString());
            properties.Add("hdpProgressive", XmlConversions.ToXmlString(true));
            properties.Add("hdpQuality", XmlConversions.ToXmlString((byte)255));
            properties.Add("hdpSubsamplingLevel", HdpSubsamplingLevels.ChromaPreserved.ToString());
            properties.Add("hdpVerticalTileSlices", XmlConversions.ToXmlString((short)0));
            properties.Add("tiffCompression", TiffCompressOption.Default.ToString());
        }

        /// <summary>
        /// Writes the live values under the same nine keys and in the same formats as the default
        /// list, so a saved preset can be read back by SetPresetProperties.
        /// </summary>
        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            base.GetCurrentPresetProperties(ref properties);
            properties.Add("hdpHorizontalTileSlices", XmlConversions.ToXmlString(HdpHorizontalTileSlices));
            properties.Add("hdpVerticalTileSlices", XmlConversions.ToXmlString(HdpVerticalTileSlices));
            properties.Add("hdpDataDiscardLevel", HdpDataDiscardLevel.ToString());
            properties.Add("hdpOverlapProcessingLevel", HdpOverlapProcessingLevel.ToString());
            properties.Add("hdpProgressive", XmlConversions.ToXmlString(HdpProgressive));
            properties.Add("hdpSubsamplingLevel", HdpSubsamplingLevel.ToString());
            properties.Add("hdpQuality", XmlConversions.ToXmlString(HdpQuality));
            properties.Add("hdpLossless", XmlConversions.ToXmlString(HdpLossless));
            properties.Add("tiffCompression", TiffCompression.ToString());
        }

        /// <summary>
        /// Base properties are applied first. Each value is then parsed and assigned through its
        /// property, so tile slice and quality values pass the same bounds checks as a direct
        /// assignment.
        /// </summary>
        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            base.SetPresetProperties(properties);
            HdpDataDiscardLevel = XmlConversions.ToEnum<HdpDataDiscardLevels>(properties.GetValue("hdpDataDiscardLevel"));
            // XmlConversions.ToInt16 parses the text before the setter sees it, so a value such as
            // 4096 parses but then fails the 0..4095 check.
            HdpHorizontalTileSlices = XmlConversions.ToInt16(properties.GetValue("hdpHorizontalTileSlices"));
            HdpLossless = XmlConversions.ToBoolean(properties.GetValue("hdpLossless"));
            HdpOverlapProcessingLevel = XmlConversions.ToEnum<HdpOverlapProcessingLevels>(properties.GetValue("hdpOverlapProcessingLevel"));
            HdpProgressive = XmlConversions.ToBoolean(properties.GetValue("hdpProgressive"));
            HdpQuality = XmlConversions.ToByte(properties.GetValue("hdpQuality"));
            HdpSubsamplingLevel = XmlConversions.ToEnum<HdpSubsamplingLevels>(properties.GetValue("hdpSubsamplingLevel"));
            HdpVerticalTileSlices = XmlConversions.ToInt16(properties.GetValue("hdpVerticalTileSlices"));
            // Enum names are parsed with ToEnum, which matches the ToString output written by the
            // two getter methods.
            TiffCompression = XmlConversions.ToEnum<TiffCompressOption>(properties.GetValue("tiffCompression"));
        }


        /// <summary>
        /// Declared apart from the other defaults; the default list writes
        /// HdpDataDiscardLevels.FlexBits directly, and that equals this constant.
        /// </summary>
        public const HdpDataDiscardLevels DefaultHdpDataDiscardLevel = HdpDataDiscardLevels.FlexBits;
    }
}
