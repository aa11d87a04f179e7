using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Stitching
{
    /// <summary>The data class for the <see cref="GradientFeatureDescriptor"/> sigle-task class. </summary>
    public sealed class GradientFeatureDescriptorData : FeatureDescriptorData
    {
        /// <summary>
        /// Normalize is stored in presets, but GradientFeatureDescriptor always normalizes
        /// regardless of this value.
        /// </summary>
        public const bool DefaultNormalize = false;

        private const string XmlElementNormalize = "Normalize";

        private bool _normalize;

        /// <summary>Gets the default patch size in pixels. </summary>
        /// <inheritdoc/>
        public override byte DefaultPatchSize
        {
            // 18 leaves 16 interior pixels, which gives four 4-pixel cells.
            get { return 18; }
        }

        /// <summary>Gets the maximum allowable patch size in pixels. </summary>
        /// <inheritdoc/>
        public override byte MaximumPatchSize
        {
            get { return 66; }
        }

        /// <summary>Gets the minimum allowable patch size in pixels. </summary>
        /// <inheritdoc/>
        public override byte MinimumPatchSize
        {
            // 6 leaves 4 interior pixels, giving 1-pixel cells; anything smaller would make the
            // cells empty.
            get { return 6; }
        }

        /// <summary>Gets or sets a value indicating whether descriptors should be normalized. </summary>
        public bool Normalize
        {
            get
            {
                return _normalize;
            }
            set
            {
                _normalize = value;
            }
        }

        /// <inheritdoc/>
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(XmlElementNormalize, XmlConversions.ToXmlString(DefaultNormalize));

            // The base adds the patch size after the subclass entries.
            base.GetDefaultPresetProperties(ref properties);
        }

        /// <inheritdoc/>
        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(XmlElementNormalize, XmlConversions.ToXmlString(Normalize));

            base.GetCurrentPresetProperties(ref properties);
        }

        /// <inheritdoc/>
        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            Normalize = XmlConversions.ToBoolean(properties.GetValue(XmlElementNormalize));

            // The base validates the patch size against this class's own range.
            base.SetPresetProperties(properties);
        }
    }
}
