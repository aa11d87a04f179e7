namespace CalneDor.Stitching
{
    using System;

    /* Local Namespace Aliases */
    using Base = CalneDor.Base;
    using Core = CalneDor.Core;

    using XDocument = System.Xml.Linq.XDocument;

    /// <summary>
    /// Stores the data of processing performed by the <see cref="IntensityFeatureDescriptor"/> class.
    /// </summary>
    public sealed class IntensityFeatureDescriptorData : FeatureDescriptorData
    {
        /// <summary>
        /// The default option value specifying whether the feature descriptors should be normalized.
        /// </summary>
        private const bool DefaultNormalize = false;

        /// <summary>
        /// A preset name associated with the <see cref="Normalize"/> property.
        /// </summary>
        private const string PresetNormalize = "normalize";

        /// <summary>
        /// Starts as false to match DefaultNormalize until a preset is applied.
        /// </summary>
        private bool _normalize;

        /// <inheritdoc />
        public override byte DefaultPatchSize
        {
            get
            {
                // 16 gives 256 descriptor values per feature.
                return 16;
            }
        }

        /// <inheritdoc />
        public override byte MaximumPatchSize
        {
            get
            {
                // The upper bound fits in a byte; 64 gives 4096 values per descriptor.
                return 64;
            }
        }

        /// <inheritdoc />
        public override byte MinimumPatchSize
        {
            get
            {
                // The smallest patch, 4x4, still yields a 16-value descriptor.
                return 4;
            }
        }

        /// <summary>
        /// Gets or sets a value specifying whether the feature descriptors should be normalized.
        /// </summary>
        /// <value>
        /// <c>true</c> if the feature should be normalized; <c>false</c>, otherwise.
        /// </value>
        public bool Normalize
        {
            get { return this._normalize; }
            set { this._normalize = value; }
        }

        /// <inheritdoc />
        protected override void GetDefaultPresetProperties(ref Core.Presets.PresetPropertyCollection properties)
        {
            // The default is written as an XML string so it round-trips through the same ToBoolean
            // parse that SetPresetProperties uses.
            properties.Add(IntensityFeatureDescriptorData.PresetNormalize, Core.XmlConversions.ToXmlString(IntensityFeatureDescriptorData.DefaultNormalize));

            base.GetDefaultPresetProperties(ref properties);
        }

        /// <inheritdoc />
        protected override void GetCurrentPresetProperties(ref Core.Presets.PresetPropertyCollection properties)
        {
            properties.Add(IntensityFeatureDescriptorData.PresetNormalize, Core.XmlConversions.ToXmlString(this.Normalize));

            base.GetCurrentPresetProperties(ref properties);
        }

        /// <inheritdoc />
        protected override void SetPresetProperties(Core.Presets.PresetPropertyCollection properties)
        {
            // A preset missing the "normalize" key fails here, before the base properties are
            // applied.
            this.Normalize = Core.XmlConversions.ToBoolean(properties.GetValue(IntensityFeatureDescriptorData.PresetNormalize));

            base.SetPresetProperties(properties);
        }
    }
}
