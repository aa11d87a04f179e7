namespace CalneDor.Stitching
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /* Local Namespace Aliases */
    using Base = CalneDor.Base;
    using Core = CalneDor.Core;

    /// <summary>
    /// Stores the data of processing performed by the <see cref="FeatureDetector"/> class.
    /// </summary>
    public class FeatureDetectorData : Core.Presets.PresetData
    {
        /// <summary>
        /// The default value for the <see cref="PreScalingFactor"/> property.
        /// </summary>
        public const double DefaultPreScalingFactor = 0.25;

        /// <summary>
        /// The default value for the <see cref="PreScalingMinimumSize"/> property.
        /// </summary>
        public const int DefaultPreScalingMinimumSize = 800;

        /// <summary>
        /// The default value for the <see cref="PreSmoothingSigma"/> property.
        /// </summary>
        public const double DefaultPreSmoothingSigma = 1.00;

        /// <summary>
        /// The maximum value for the <see cref="PreScalingFactor"/> property.
        /// </summary>
        public const double MaximumPreScalingFactor = 1.00;

        /// <summary>
        /// The maximum value for the <see cref="PreSmoothingSigma"/> property.
        /// </summary>
        public const double MaximumPreSmoothingSigma = 100.00;

        /// <summary>
        /// The minimum value for the <see cref="PreScalingFactor"/> property.
        /// </summary>
        public const double MinimumPreScalingFactor = 0.00;

        /// <summary>
        /// The minimum value for the <see cref="PreScalingMinimumSize"/> property.
        /// </summary>
        public const int MinimumPreScalingMinimumSize = 64;

        /// <summary>
        /// The minimum value for the <see cref="PreSmoothingSigma"/> property.
        /// </summary>
        public const double MinimumPreSmoothingSigma = 0.00;

        /// <summary>
        /// A preset name associated with the <see cref="FeatureDescriptorData"/> property.
        /// </summary>
        private const string PresetFeatureDescriptorData = "FeatureDescriptorData";

        /// <summary>
        /// A preset name associated with the <see cref="FeatureFilters"/> property.
        /// </summary>
        private const string PresetFeatureFilters = "FeatureFilters";

        /// <summary>
        /// A preset name associated with the <see cref="FeatureFilterInfo"/> class.
        /// </summary>
        private const string PresetFeatureFilterInfo = "FeatureFilterInfo";

        /// <summary>
        /// A preset name associated with the <see cref="PreScalingFactor"/> property.
        /// </summary>
        private const string PresetPreScalingFactor = "PreScalingFactor";

        /// <summary>
        /// A preset name associated with the <see cref="PreScalingMinimumSize"/> property.
        /// </summary>
        private const string PresetPreScalingMinimumSize = "PreScalingMinimumSize";

        /// <summary>
        /// A preset name associated with the <see cref="PreSmoothingSigma"/> property.
        /// </summary>
        private const string PresetPreSmoothingSigma = "PreSmoothingSigma";

        /// <summary>
        /// A preset name associated with the <see cref="FeatureDescriptorType"/> property.
        /// </summary>
        private const string PresetFeatureDescriptorType = "FeatureDescriptorType";

        // system type for custom feature descriptors
        private Type _customFeatureDescriptorType;

        /// <summary>
        /// Starts empty, not null; the setter rejects null so enumerating the filters never needs a
        /// null check.
        /// </summary>
        private List<FeatureFilterInfo> _featureFilters = new List<FeatureFilterInfo>();

        private FeatureDescriptorData _featureDescriptorData;

        private FeatureDescriptorType _featureDescriptorType;

        private double _preScalingFactor;

        private int _preScalingMinimumSize;

        private double _preSmoothingSigma;

        /// <summary>
        /// Gets or sets the <see cref="Type"/> of custom <see cref="FeatureDescriptor"/> object to use during stitching.
        /// </summary>
        public Type CustomFeatureDescriptorType
        {
            get { return this._customFeatureDescriptorType; }
            set { this._customFeatureDescriptorType = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="FeatureDescriptorData"/> that specifies the data of processing performed by the <see cref="FeatureDescriptor"/> class.
        /// </summary>
        public FeatureDescriptorData FeatureDescriptorData
        {
            get { return this._featureDescriptorData; }
            set { this._featureDescriptorData = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="FeatureDescriptorType"/> to be used during stitching for <see cref="FeatureDescriptor"/> object creation.
        /// </summary>
        /// <value>
        /// The type to be used for <see cref="FeatureDescriptor"/> object creation.
        /// </value>
        public FeatureDescriptorType FeatureDescriptorType
        {
            get { return this._featureDescriptorType; }
            set
            {
                this._featureDescriptorType = value;

                // build data too; don't build data for custom types
                this._featureDescriptorData = value == FeatureDescriptorType.Default || value == FeatureDescriptorType.Custom ? null : FeatureDescriptorData.FromType(value);
            }
        }

        /// <summary>
        /// Gets or sets the list of <see cref="FeatureFilterInfo"/> objects associated with this instance.
        /// </summary>
        /// <value>
        /// A list of <see cref="FeatureFilterInfo"/> objects associated with this instance.
        /// </value>
        public List<FeatureFilterInfo> FeatureFilters
        {
            get
            {
                return this._featureFilters;
            }

            set
            {
                // A null list would break preset saving, which enumerates the filters.
                Core.Checks.CheckNotNull(value);

                this._featureFilters = value;
            }
        }

        /// <summary>
        /// Gets or sets the scaling factor to be applied to the picture right before feature detection is performed.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <see cref="PreScalingFactor"/> is less than <see cref="MinimumPreScalingFactor"/>
        /// or greater than <see cref="MaximumPreScalingFactor"/>.
        /// </exception>
        public double PreScalingFactor
        {
            get
            {
                return this._preScalingFactor;
            }

            set
            {
                // A factor of 0 is accepted by this range check.
                Core.Checks.CheckDouble(value, MinimumPreScalingFactor, MaximumPreScalingFactor);

                this._preScalingFactor = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum value for the width and the height of a scaled picture.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <see cref="PreScalingMinimumSize"/> is less than <see cref="MinimumPreScalingMinimumSize"/>.
        /// </exception>
        public int PreScalingMinimumSize
        {
            get
            {
                return this._preScalingMinimumSize;
            }

            set
            {
                // The minimum of 64 is inclusive and there is no upper bound other than
                // Int32.MaxValue.
                Core.Checks.CheckBounds(value, MinimumPreScalingMinimumSize, Int32.MaxValue);

                this._preScalingMinimumSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the sigma of the gaussian filter applied to the picture prior to feature descriptor computation.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <see cref="PreSmoothingSigma"/> is less than <see cref="MinimumPreSmoothingSigma"/>
        /// or greater than <see cref="MaximumPreSmoothingSigma"/>.
        /// </exception>
        public double PreSmoothingSigma
        {
            get
            {
                return this._preSmoothingSigma;
            }

            set
            {
                Core.Checks.CheckDouble(value, MinimumPreSmoothingSigma, MaximumPreSmoothingSigma);

                this._preSmoothingSigma = value;
            }
        }

        /// <summary>
        /// Returns the default value for the <see cref="FeatureDescriptorType"/> property.
        /// </summary>
        /// <value>
        /// The default value for the <see cref="FeatureDescriptorType"/> property.
        /// </value>
        protected virtual FeatureDescriptorType DefaultFeatureDescriptorType
        {
            get
            {
                return FeatureDescriptorType.Gradient;
            }
        }

        /// <summary>
        /// Returns the default value for the <see cref="FeatureFilters"/> property.
        /// </summary>
        /// <value>
        /// The default value for the <see cref="FeatureFilters"/> property.
        /// </value>
        protected virtual List<FeatureFilterInfo> DefaultFeatureFilters
        {
            get
            {
                // One filter built with its own defaults; a new list is returned each time so
                // callers cannot change the default.
                return new List<FeatureFilterInfo>(new FeatureFilterInfo[] { new FeatureFilterInfo() });
            }
        }

        /// <summary>
        /// Creates a <see cref="FeatureDetectorData"/> object of a given <see cref="FeatureDetectorType"/>.
        /// </summary>
        /// <remarks>
        /// The <see cref="FeatureDetectorType.Custom"/> type is not supported.
        /// </remarks>
        /// <param name="type">The type.</param>
        /// <returns>A new <see cref="FeatureDetectorData"/> object of a given type.</returns>
        public static FeatureDetectorData FromType(FeatureDetectorType type)
        {
            Core.Checks.CheckNotEqual(type, FeatureDetectorType.Custom);

            switch (type)
            {
                case FeatureDetectorType.Harris:
                    return new HarrisFeatureDetectorData();

                default:
                    // Only Harris is mapped; a new detector type needs a case here as well as in
                    // FeatureDetector.FromType.
                    throw new ApplicationException(String.Format("Unknown feature detector type: {0}", type));
            }
        }

        /// <inheritdoc />
        public override void CopyTo(CalneDor.Core.Presets.PresetData presetData)
        {
            Core.Checks.CheckNotNull(presetData);

            // The target must be a FeatureDetectorData or a subclass; anything else throws
            // InvalidCastException.
            FeatureDetectorData target = (FeatureDetectorData)presetData;
            target.CustomFeatureDescriptorType = this.CustomFeatureDescriptorType;

            // Descriptor data is cloned only for Default or Custom types. For fixed types it is
            // not cloned here.
            if (this.FeatureDescriptorType == FeatureDescriptorType.Default || this.FeatureDescriptorType == FeatureDescriptorType.Custom)
            {
                if (this.FeatureDescriptorData != null)
                {
                    target.FeatureDescriptorData = (FeatureDescriptorData)this.FeatureDescriptorData.Clone();
                }
            }

            // The base copy runs last, after the custom type and descriptor data have been set on
            // the target.
            base.CopyTo(presetData);
        }

        /// <summary>
        /// Creates a <see cref="FeatureDescriptor"/> object.
        /// </summary>
        /// <returns>
        /// A new <see cref="FeatureDescriptor"/> object.
        /// </returns>
        public FeatureDescriptor CreateFeatureDescriptor()
        {
            switch (this.FeatureDescriptorType)
            {
                case FeatureDescriptorType.Default:
                    return null;

                case FeatureDescriptorType.Custom:
                    // A custom type needs a public parameterless constructor. With no type set,
                    // null is returned, the same as Default.
                    return this.CustomFeatureDescriptorType != null ? (FeatureDescriptor)Activator.CreateInstance(this.CustomFeatureDescriptorType) : null;

                default:
                    // all fixed-type feature descriptors
                    return FeatureDescriptor.FromType(this.FeatureDescriptorType);
            }
        }

        /// <inheritdoc />
        protected override void GetCurrentPresetProperties(ref Core.Presets.PresetPropertyCollection properties)
        {
            // feature descriptor data
            if (this.FeatureDescriptorType != FeatureDescriptorType.Default && this.FeatureDescriptorType != FeatureDescriptorType.Custom)
            {
                if (this.FeatureDescriptorData != null)
                {
                    // Only fixed-type descriptors save their own nested preset; Default and Custom
                    // have no data to write.
                    properties.Add(FeatureDetectorData.PresetFeatureDescriptorData, this.FeatureDescriptorData.CurrentPreset);
                }
            }

            // feature descriptor type
            properties.Add(FeatureDetectorData.PresetFeatureDescriptorType, this.FeatureDescriptorType.ToString());

            // feature filters
            properties.Add(FeatureDetectorData.PresetFeatureFilters, this.FeatureFilters.Select(a => new Core.Presets.ChildPresetProperty(FeatureDetectorData.PresetFeatureFilterInfo, a.CurrentPreset)));

            // pre-scaling factor
            properties.Add(FeatureDetectorData.PresetPreScalingFactor, Core.XmlConversions.ToXmlString(this.PreScalingFactor));

            // pre-scaling minimum size
            properties.Add(FeatureDetectorData.PresetPreScalingMinimumSize, this.PreScalingMinimumSize.ToString(CultureInfo.InvariantCulture));

            // pre-smoothing sigma
            properties.Add(FeatureDetectorData.PresetPreSmoothingSigma, Core.XmlConversions.ToXmlString(this.PreSmoothingSigma));
        }

        /// <inheritdoc />
        protected override void GetDefaultPresetProperties(ref Core.Presets.PresetPropertyCollection properties)
        {
            // feature descriptor data
            if (this.DefaultFeatureDescriptorType != FeatureDescriptorType.Default && this.DefaultFeatureDescriptorType != FeatureDescriptorType.Custom)
            {
                // A temporary data object is built only to read its default preset; the data of
                // this instance is not used.
                properties.Add(FeatureDetectorData.PresetFeatureDescriptorData, FeatureDescriptorData.FromType(this.DefaultFeatureDescriptorType).DefaultPreset);
            }

            // feature descriptor type
            properties.Add(FeatureDetectorData.PresetFeatureDescriptorType, this.DefaultFeatureDescriptorType.ToString());

            // feature filters
            properties.Add(FeatureDetectorData.PresetFeatureFilters, this.DefaultFeatureFilters.Select(a => new Core.Presets.ChildPresetProperty(FeatureDetectorData.PresetFeatureFilterInfo, a.DefaultPreset)));

            // pre-scaling factor
            properties.Add(FeatureDetectorData.PresetPreScalingFactor, Core.XmlConversions.ToXmlString(FeatureDetectorData.DefaultPreScalingFactor));

            // pre-scaling minimum size
            properties.Add(FeatureDetectorData.PresetPreScalingMinimumSize, Core.XmlConversions.ToXmlString(FeatureDetectorData.DefaultPreScalingMinimumSize));

            // pre-smoothing sigma
            properties.Add(FeatureDetectorData.PresetPreSmoothingSigma, Core.XmlConversions.ToXmlString(1.00));
        }

        /// <inheritdoc />
        protected override void SetPresetProperties(Core.Presets.PresetPropertyCollection properties)
        {
            // The type must be set first, because its setter rebuilds FeatureDescriptorData, which
            // the next step fills.
            Core.Checks.CheckNotNull(properties);

            // feature descriptor type
            this.FeatureDescriptorType = (FeatureDescriptorType)Enum.Parse(typeof(FeatureDescriptorType), properties.GetValue(FeatureDetectorData.PresetFeatureDescriptorType));

            // feature descriptor data
            if (this.FeatureDescriptorType != FeatureDescriptorType.Custom && this.FeatureDescriptorData != null)
            {
                // For Default the data is null after the type is set, so this is skipped. A fixed
                // type whose preset lacks the nested data depends on what GetPreset returns.
                this.FeatureDescriptorData.SetPreset(properties.GetPreset(FeatureDetectorData.PresetFeatureDescriptorData));
            }

            // feature filters
            this.FeatureFilters = properties.GetGroup(FeatureDetectorData.PresetFeatureFilters).Select(a => { FeatureFilterInfo ffi = new FeatureFilterInfo(); ffi.SetPreset(((Core.Presets.ChildPresetProperty)a).Preset); return ffi; }).ToList();

            // pre-scaling factor
            this.PreScalingFactor = Double.Parse(properties.GetValue(FeatureDetectorData.PresetPreScalingFactor), NumberStyles.Float, CultureInfo.InvariantCulture);

            // pre-scaling minimum size
            this.PreScalingMinimumSize = Int32.Parse(properties.GetValue(FeatureDetectorData.PresetPreScalingMinimumSize), NumberStyles.Integer, CultureInfo.InvariantCulture);

            // pre-smoothing sigma
            this.PreSmoothingSigma = Double.Parse(properties.GetValue(FeatureDetectorData.PresetPreSmoothingSigma), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
