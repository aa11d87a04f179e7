/*
 * Holds the distance mask maker's settings on top of the shared mask settings and round-trips them
 * through preset properties. Each override first lets the base add or read its own keys. It then
 * handles SeamSmoothingSigma and Transition as XML strings under fixed keys.
 */
namespace CalneDor.Stitching {
    using System;

    using CalneDor.Core;
    using CalneDor.Core.Presets;

    public sealed class DistanceMaskMakerData : MaskMakerData {
        #region Constants

        public const Double DefaultSeamSmoothingSigma = 0.0;
        public const Boolean DefaultTransition = false;

        public const Double MaximumSeamSmoothingSigma = 100.0;
        public const Double MinimumSeamSmoothingSigma = 0.0;

        private const String PropertyKeySeamSmoothingSigma = "SeamSmoothingSigma";
        private const String PropertyKeyTransition = "Transition";

        #endregion Constants

        private Double _seamSmoothingSigma;
        private Boolean _transition;

        #region Properties

        public Double SeamSmoothingSigma {
            get { return _seamSmoothingSigma; }
            set {
                // Every value, including one loaded from a preset, is checked against the 0..100
                // range before it is stored.
                Checks.CheckDouble(value, MinimumSeamSmoothingSigma, MaximumSeamSmoothingSigma);
                _seamSmoothingSigma = value;
            }
        }

        /// <summary>
        /// When true, UpdateBlendMask fades overlap pixels; when false it draws a hard seam.
        /// </summary>
        public Boolean Transition {
            get { return _transition; }
            set { _transition = value; }
        }

        #endregion

        #region Methods

        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties) {
            base.GetCurrentPresetProperties(ref properties);
            properties.Add(PropertyKeySeamSmoothingSigma, XmlConversions.ToXmlString(SeamSmoothingSigma));
            properties.Add(PropertyKeyTransition, XmlConversions.ToXmlString(Transition));
        }

        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties) {
            base.GetDefaultPresetProperties(ref properties);
            // Defaults are a sigma of 0 and no transition, written in the same string format as
            // current values.
            properties.Add(PropertyKeySeamSmoothingSigma, XmlConversions.ToXmlString(DefaultSeamSmoothingSigma));
            properties.Add(PropertyKeyTransition, XmlConversions.ToXmlString(DefaultTransition));
        }

        protected override void SetPresetProperties(PresetPropertyCollection properties) {
            base.SetPresetProperties(properties);
            // Sigma goes through its validating setter, so an out-of-range preset value is checked
            // before the transition flag is read.
            SeamSmoothingSigma = XmlConversions.ToDouble(properties.GetValue(PropertyKeySeamSmoothingSigma));
            Transition = XmlConversions.ToBoolean(properties.GetValue(PropertyKeyTransition));
        }

        #endregion
    }
}
