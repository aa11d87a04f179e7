/*
 * Holds encoder settings for domain conversion and bit depth. It saves and loads them as presets
 * under the keys AllowConvertDomain and BitDepth, the same key text that DecodingOptions uses.
 * CommonEncodingOptions calls these methods first and then adds its own key.
 */
using CalneDor.Base.ColorManagement;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Base.Pictures
{
    public class EncodingOptions : PresetData
    {
        public const bool DefaultAllowConvertPictureDomain = true;

        public const string PresetPropertyAllowConvertDomain = "AllowConvertDomain";
        public const string PresetPropertyBitDepth = "BitDepth";

        private bool mAllowConvertDomain;
        private BitDepth mBitDepth;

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

        /// <summary>
        /// When options is given, its current preset is merged into a new Other preset, then the
        /// default preset is merged in, and SetPreset applies the result. With null, nothing is
        /// applied here.
        /// </summary>
        public EncodingOptions(EncodingOptions options = null)
        {
            if (options != null)
            {
                var userPreset = new Preset(PresetType.Other);
                options.CurrentPreset.MergeTo(userPreset);
                DefaultPreset.MergeTo(userPreset);
                SetPreset(userPreset);
            }
        }

        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(PresetPropertyAllowConvertDomain, XmlConversions.ToXmlString(AllowConvertDomain));
            properties.Add(PresetPropertyBitDepth, BitDepth.ToString());
        }

        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            // The defaults are AllowConvertDomain true and BitDepth Undefined, written in the same
            // string forms that the current-value method produces.
            properties.Add(PresetPropertyAllowConvertDomain, XmlConversions.ToXmlString(DefaultAllowConvertPictureDomain));
            properties.Add(PresetPropertyBitDepth, BitDepth.Undefined.ToString());
        }

        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            AllowConvertDomain = XmlConversions.ToBoolean(properties.GetValue(PresetPropertyAllowConvertDomain));
            // BitDepth is parsed back from the enum name written by BitDepth.ToString().
            BitDepth = XmlConversions.ToEnum<BitDepth>(properties.GetValue(PresetPropertyBitDepth));
        }
    }
}
