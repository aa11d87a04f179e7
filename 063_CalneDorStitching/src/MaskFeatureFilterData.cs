using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Stores information for <see cref="MaskFeatureFilter"/>.
    /// </summary>
    public sealed class MaskFeatureFilterData : FeatureFilterData
    {
        /// <summary>
        /// The default value of <see cref="BoundaryDistanceThreshold"/>.
        /// </summary>
        public const int DefaultBoundaryDistanceThreshold = 0;

        private const string BoundaryDistanceThresholdKey = "BoundaryDistanceThreshold";

        private int boundaryDistanceThreshold = DefaultBoundaryDistanceThreshold;

        /// <summary>
        /// Gets or sets a threshold value of distance to mask boundaries for features acceptance.
        /// </summary>
        public int BoundaryDistanceThreshold
        {
            get { return boundaryDistanceThreshold; }
            set
            {
                // Negative thresholds are rejected; 0 means the plain mask test in
                // MaskFeatureFilter, and any positive value switches to the distance transform.
                Checks.CheckTrue((value >= 0));

                boundaryDistanceThreshold = value;
            }
        }

        protected override void GetCurrentPresetProperties(ref CalneDor.Core.Presets.PresetPropertyCollection properties)
        {
            // The base properties are added first so this class only appends its own key.
            base.GetCurrentPresetProperties(ref properties);

            properties.Add(BoundaryDistanceThresholdKey, XmlConversions.ToXmlString(BoundaryDistanceThreshold));
        }

        protected override void GetDefaultPresetProperties(ref CalneDor.Core.Presets.PresetPropertyCollection properties)
        {
            base.GetDefaultPresetProperties(ref properties);

            properties.Add(BoundaryDistanceThresholdKey, XmlConversions.ToXmlString(DefaultBoundaryDistanceThreshold));
        }

        protected override void SetPresetProperties(CalneDor.Core.Presets.PresetPropertyCollection properties)
        {
            base.SetPresetProperties(properties);

            // Assigning through the property keeps the non-negative check on loaded presets as
            // well.
            BoundaryDistanceThreshold = XmlConversions.ToInt32(properties.GetValue(BoundaryDistanceThresholdKey));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaskFeatureFilterData"/> class.
        /// </summary>
        public MaskFeatureFilterData()
        {

        }
    }
}
