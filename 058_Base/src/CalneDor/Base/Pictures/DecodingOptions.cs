/*
 * Holds decoder settings and stores them as a preset of named string properties.
 * GetCurrentPresetProperties writes the present values, GetDefaultPresetProperties writes the
 * defaults under the same keys, and SetPresetProperties reads those keys back through the property
 * setters. Booleans go through XML string conversions and the thumbnail size through its own XML
 * form, while BitDepth is written by its enum name and parsed back with ToEnum.
 */
using CalneDor.Base.ColorManagement;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Base.Pictures
{
    public class DecodingOptions : PresetData
    {
        public const bool DefaultAllowConvertDomain = true;
        public const bool DefaultCheckContent = false;

        /// <summary>
        /// The key text matches the key that EncodingOptions uses for its own domain-conversion
        /// setting.
        /// </summary>
        public const string PresetPropertyAllowConvertDomain = "AllowConvertDomain";

        private const string PresetPropertyBitDepth = "BitDepth";
        private const string PresetPropertyCheckContent = "CheckContent";
        private const string PresetPropertyThumbnailSize = "ThumbnailSize";

        private bool mAllowConvertDomain;
        private BitDepth mBitDepth;
        private bool mCheckContent;
        private IntegerSize mThumbnailSize;

        public bool AllowConvertDomain
        {
            get { return mAllowConvertDomain; }
            set { mAllowConvertDomain = value; }
        }

        public BitDepth BitDepth
        {
            get { return mBitDepth; }
            set { mBitDepth = value; }
        }

        public bool CheckContent
        {
            get { return mCheckContent; }
            set { mCheckContent = value; }
        }

        public IntegerSize ThumbnailSize
        {
            get { return mThumbnailSize; }
            set
            {
                // Only sizes with no negative dimension are accepted; the default written for
                // presets is IntegerSize.Zero.
                Checks.CheckTrue(value.IsNonNegative);
                mThumbnailSize = value;
            }
        }

        /// <summary>
        /// When options is given, its current preset is merged into a new Other preset, then the
        /// default preset is merged in, and SetPreset applies the result. With null, no preset is
        /// applied here.
        /// </summary>
        public DecodingOptions(DecodingOptions options = null)
        {
            if (options != null)
            {
                var userPreset = new Preset(PresetType.Other);
                options.CurrentPreset.MergeTo(userPreset);
                DefaultPreset.MergeTo(userPreset);
                SetPreset(userPreset);
            }
        }

        /// <summary>
        /// Turns off content checking; because the method is virtual, derived classes can override
        /// it.
        /// </summary>
        public virtual void SetFast()
        {
            CheckContent = false;
        }

        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(PresetPropertyAllowConvertDomain, XmlConversions.ToXmlString(AllowConvertDomain));
            // BitDepth is stored by its enum name, which is the form ToEnum expects when the
            // preset is read back.
            properties.Add(PresetPropertyBitDepth, BitDepth.ToString());
            properties.Add(PresetPropertyCheckContent, XmlConversions.ToXmlString(CheckContent));
            properties.Add(PresetPropertyThumbnailSize, ThumbnailSize.ToXmlString());
        }

        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(PresetPropertyAllowConvertDomain, XmlConversions.ToXmlString(DefaultAllowConvertDomain));
            // The default bit depth is Undefined, and the default thumbnail size is zero.
            properties.Add(PresetPropertyBitDepth, BitDepth.Undefined.ToString());
            properties.Add(PresetPropertyCheckContent, XmlConversions.ToXmlString(DefaultCheckContent));
            properties.Add(PresetPropertyThumbnailSize, IntegerSize.Zero.ToXmlString());
        }

        /// <summary>
        /// Each key is assigned through its property, so an invalid ThumbnailSize in a preset meets
        /// the same non-negative check as a direct assignment.
        /// </summary>
        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            AllowConvertDomain = XmlConversions.ToBoolean(properties.GetValue(PresetPropertyAllowConvertDomain));
            BitDepth = XmlConversions.ToEnum<BitDepth>(properties.GetValue(PresetPropertyBitDepth));
            CheckContent = XmlConversions.ToBoolean(properties.GetValue(PresetPropertyCheckContent));
            ThumbnailSize = IntegerSize.FromXmlString(properties.GetValue(PresetPropertyThumbnailSize));
        }
    }
}
