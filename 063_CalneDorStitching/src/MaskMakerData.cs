/*
 * Base settings shared by the mask makers: a padding width and a multi-segment flag. The class
 * also handles preset serialization and provides a factory that picks the settings class for a
 * mask maker type. The two subclasses here call these preset overrides first, then add their own
 * keys.
 */
namespace CalneDor.Stitching {
    using System;

    using CalneDor.Core;
    using CalneDor.Core.Presets;


    public class MaskMakerData : PresetData {
        #region Constants

        public const Int32 DefaultMaskPadding = 1;
        public const Boolean DefaultMultiSegmented = false;
        public const Int32 MinimumMaskPadding = 1;

        private const String PropertyKeyMaskPadding = "MaskPadding";
        private const String PropertyKeyMultiSegmented = "MultiSegmented";

        #endregion Constants

        private Int32 _maskPadding;
        private Boolean _multiSegmented;

        #region Properties

        public Int32 MaskPadding {
            get { return _maskPadding; }
            set {
                // Padding must be at least 1, and preset loading also passes through this check.
                Checks.CheckTrue(value >= MinimumMaskPadding);
                _maskPadding = value;
            }
        }

        public Boolean MultiSegmented {
            get { return _multiSegmented; }
            set { _multiSegmented = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Maps each type to a new settings object. Constant uses this base class with no extra
        /// settings, while the other four types each get their own subclass. Any other value throws
        /// an ApplicationException whose message is formatted with the type.
        /// </summary>
        public static MaskMakerData FromType(MaskMakerType type) {
            switch (type) {
                case MaskMakerType.Constant:    return new MaskMakerData();
                case MaskMakerType.Distance:    return new DistanceMaskMakerData();
                case MaskMakerType.PixelCut:    return new PixelCutMaskMakerData();
                case MaskMakerType.Seam:        return new SeamMaskMakerData();
                case MaskMakerType.SegmentCut:  return new SegmentCutMaskMakerData();
                default:
                    throw new ApplicationException(String.Format(Resources.DiagnosticsInvalidMaskMakerType, type));
            }
        }

        /// <summary>
        /// Writes only the two keys of this class; nothing from a base class is added here.
        /// </summary>
        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties) {
            properties.Add(PropertyKeyMaskPadding, XmlConversions.ToXmlString(MaskPadding));
            properties.Add(PropertyKeyMultiSegmented, XmlConversions.ToXmlString(MultiSegmented));
        }

        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties) {
            properties.Add(PropertyKeyMaskPadding, XmlConversions.ToXmlString(DefaultMaskPadding));
            properties.Add(PropertyKeyMultiSegmented, XmlConversions.ToXmlString(DefaultMultiSegmented));
        }

        /// <summary>
        /// Both keys are read back through the property setters, so padding from a preset is
        /// checked like any other assignment.
        /// </summary>
        protected override void SetPresetProperties(PresetPropertyCollection properties) {
            MaskPadding = XmlConversions.ToInt32(properties.GetValue(PropertyKeyMaskPadding));
            MultiSegmented = XmlConversions.ToBoolean(properties.GetValue(PropertyKeyMultiSegmented));
        }

        #endregion
    }
}
