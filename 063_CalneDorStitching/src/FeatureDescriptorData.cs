using System;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Stitching
{
    /// <summary>The base class for all data classes used by feature descriptors. </summary>
    public abstract class FeatureDescriptorData : PresetData
    {
        /// <summary>
        /// Feature descriptor settings stored as presets, starting with the patch size.
        /// </summary>
        private const string XmlElementPatchSize = "PatchSize";

        private byte _patchSize;

        /// <summary>
        /// Subclasses supply the default and the allowed range of patch sizes.
        /// </summary>
        public abstract byte DefaultPatchSize { get; }

        public abstract byte MaximumPatchSize { get; }

        public abstract byte MinimumPatchSize { get; }

        /// <summary>Gets or sets the size of the source pixel area in pixels. </summary>
        /// <exception cref="ApplicationException">The patch size must be greater than or equal to the minimum patch size.<br/>-or-<br/> must be less than or equal to the maximum patch size.</exception>
        public byte PatchSize
        {
            get { return _patchSize; }
            set
            {
                // The valid range comes from the subclass, so invalid values are rejected both
                // when set directly and when loaded from a preset.
                Checks.CheckBounds(value, MinimumPatchSize, MaximumPatchSize);

                _patchSize = value;
            }
        }

        /// <summary>Creates a feature descriptor data instance for the specified feature descriptor type. </summary>
        /// <param name="type">The type of the feature descriptors. </param>
        /// <returns>The created feature descriptor data instance. </returns>
        /// <exception cref="ApplicationException">A feature descriptor class that was requested is not supported. </exception>
        public static FeatureDescriptorData FromType(FeatureDescriptorType type)
        {
            // Custom types must go through the Type overload.
            Checks.CheckNotEqual(type, FeatureDescriptorType.Custom);

            switch (type)
            {
                case FeatureDescriptorType.Gradient:
                    return new GradientFeatureDescriptorData();

                case FeatureDescriptorType.Intensity:
                    return new IntensityFeatureDescriptorData();

                default:
                    throw new ApplicationException(string.Format("Feature descriptor type '{0}' is not supported. ", type));
            }
        }

        /// <summary>Creates a feature descriptor instance for the specified custom feature descriptor data type. </summary>
        /// <param name="customDescriptorDataType">The custom type of the feature descriptors. It must be a subclass of the <see cref="FeatureDescriptorData"/> class. </param>
        /// <returns>The created feature descriptor data instance. </returns>
        /// <exception cref="ApplicationException">The custom feature descriptor data type must not be null.<br/>-or-<br/> must be a subclass of the <see cref="FeatureDescriptorData"/> class.</exception>
        public static FeatureDescriptorData FromType(Type customDescriptorDataType)
        {
            Checks.CheckNotNull(customDescriptorDataType);
            Checks.CheckTrue(customDescriptorDataType.IsSubclassOf(typeof(FeatureDescriptorData)));

            // Requires a public parameterless constructor.
            return (FeatureDescriptorData)Activator.CreateInstance(customDescriptorDataType);
        }

        /// <inheritdoc />
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(XmlElementPatchSize, XmlConversions.ToXmlString(DefaultPatchSize));
        }

        /// <inheritdoc />
        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(XmlElementPatchSize, XmlConversions.ToXmlString(PatchSize));
        }

        /// <inheritdoc />
        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            PatchSize = XmlConversions.ToByte(properties.GetValue(XmlElementPatchSize));
        }
    }
}
