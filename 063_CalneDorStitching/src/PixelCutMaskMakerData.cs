/*
 * Settings for the pixel-cut mask maker: the shared mask settings plus a pre-smoothing sigma,
 * saved to and restored from presets under its own key after the base keys.
 */
namespace CalneDor.Stitching {
    using System;

    using CalneDor.Core;
    using CalneDor.Core.Presets;

    public sealed class PixelCutMaskMakerData : MaskMakerData {
        #region Constants

        /// <summary>
        /// Default sigma 1.4, inside the permitted 0..100 range; presets written with defaults
        /// carry this value.
        /// </summary>
        public const Double DefaultPreSmoothingSigma = 1.4;

        public const Double MaximumPreSmoothingSigma = 100.0;
        public const Double MinimumPreSmoothingSigma = 0.0;

        private const String PropertyKeyPreSmoothingSigma = "PreSmoothingSigma";

        #endregion Constants

        private Double _preSmoothingSigma;

        #region Properties

        public Double PreSmoothingSigma {
            get { return _preSmoothingSigma; }
            set {
                // Every assignment, including one from a loaded preset, is checked against the
                // 0..100 range before storing.
                Checks.CheckDouble(value, MinimumPreSmoothingSigma, MaximumPreSmoothingSigma);
                _preSmoothingSigma = value;
            }
        }

        #endregion

        #region Methods

        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties) {
            base.GetCurrentPresetProperties(ref properties);
            properties.Add(PropertyKeyPreSmoothingSigma, XmlConversions.ToXmlString(PreSmoothingSigma));
        }

        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties) {
            base.GetDefaultPresetProperties(ref properties);
            properties.Add(PropertyKeyPreSmoothingSigma, XmlConversions.ToXmlString(DefaultPreSmoothingSigma));
        }

        protected override void SetPresetProperties(PresetPropertyCollection properties) {
            base.SetPresetProperties(properties);
            // Base settings are restored first, then the sigma through its validating setter.
            PreSmoothingSigma = XmlConversions.ToDouble(properties.GetValue(PropertyKeyPreSmoothingSigma));
        }

        #endregion
    }
}
