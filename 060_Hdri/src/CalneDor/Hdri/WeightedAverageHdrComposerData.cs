/*
 * Holds the settings of the weighted-average HDR composer: a mask blur amount and the weighting
 * curve that turns pixel brightness into a weight. It moves both settings to and from preset
 * property collections under two fixed keys. The default and current property methods write the
 * same two keys, and SetPresetProperties reads them back through the property setters.
 */
using CalneDor.Core;
using CalneDor.Core.Jobs;
using CalneDor.Core.Presets;

namespace CalneDor.Hdri
{
    public sealed class WeightedAverageHdrComposerData : HdrComposerData
    {
        /// <summary>
        /// Limits passed to Checks.CheckBounds in the MaskBlur setter; the composer uses MaskBlur
        /// as the sigma of its mask blur.
        /// </summary>
        public const int MaximumMaskBlur = 100;

        public const int MinimumMaskBlur = 4;

        /// <summary>
        /// Written to presets as a string through ToXmlString; its value, 16, lies between
        /// MinimumMaskBlur and MaximumMaskBlur.
        /// </summary>
        private const double DefaultMaskBlur = 16;

        private const WeightingType DefaultWeightingType = WeightingType.Gaussian;

        private const string maskBlurPropertyName = "MaskBlur";

        private const string weightingTypePropertyName = "WeightingType";

        private int maskBlur;

        private WeightingType weightingType;

        public override HdrComposerType HdrComposerType => HdrComposerType.WeightedAverage;

        /// <summary>
        /// Every assignment, including one made from a preset, goes through Checks.CheckBounds
        /// against the minimum and maximum above.
        /// </summary>
        public int MaskBlur
        {
            get => maskBlur;
            set
            {
                Checks.CheckBounds(value, MinimumMaskBlur, MaximumMaskBlur, false);
                maskBlur = value;
            }
        }

        public WeightingType WeightingType
        {
            get => weightingType;
            set => weightingType = value;
        }

        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(maskBlurPropertyName, DefaultMaskBlur.ToXmlString());
            properties.Add(weightingTypePropertyName, DefaultWeightingType.ToString());
        }

        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(maskBlurPropertyName, MaskBlur.ToXmlString());
            properties.Add(weightingTypePropertyName, WeightingType.ToString());
        }

        /// <summary>
        /// Goes through the property setters, so a blur value loaded from a preset is
        /// bounds-checked exactly like a direct assignment. The weighting type is parsed by enum
        /// name, matching the ToString output written by the two Get methods.
        /// </summary>
        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            MaskBlur = properties.GetValue(maskBlurPropertyName).ToInt32();
            WeightingType = properties.GetValue(weightingTypePropertyName).ToEnum<WeightingType>();
        }
    }
}
