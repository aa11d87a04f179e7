/*
 * Holds the bit depth of the LDR input images and saves and restores it as a one-entry preset; the
 * default preset uses 8 bits per pixel.
 */
using CalneDor.Base.ColorManagement;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Hdri
{
    /// <summary>
    /// Represents an extensible collection of HDR settings.
    /// </summary>
    public sealed class HdrOptions : PresetData
    {
        #region Private fields and constants

        private const BitDepth DefaultBitDepth = BitDepth.Bpp8;
        private const string ldrBitDepthPropertyName = "LdrBitDepth";

        private BitDepth ldrBitDepth;

        #endregion

        #region Public properties

        public BitDepth LdrBitDepth
        {
            get
            {
                return ldrBitDepth;
            }
            set
            {
                // Prohibiting unsupported values.
                Checks.CheckNotEqual(value, BitDepth.Undefined);
                // Values are limited by enum order. Bpp8 and Bpp16 pass, while Undefined or any
                // member declared with a higher value than Bpp16 fails.
                Checks.CheckTrue(value <= BitDepth.Bpp16);

                ldrBitDepth = value;
            }
        }

        #endregion

        #region Public constructors

        public HdrOptions(bool setDefaultPreset = true)
            : base(setDefaultPreset)
        {
        }

        #endregion

        #region Public and protected methods

        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(ldrBitDepthPropertyName, DefaultBitDepth.ToString());
        }

        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(ldrBitDepthPropertyName, LdrBitDepth.ToString());
        }

        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            // Goes through the validating setter, so a preset naming Undefined or a depth above
            // Bpp16 fails on load.
            LdrBitDepth = properties.GetValue(ldrBitDepthPropertyName).ToEnum<BitDepth>();
        }

        #endregion
    }
}
