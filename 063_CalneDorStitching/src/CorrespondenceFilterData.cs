using CalneDor.Core;
using CalneDor.Core.Presets;
using t = CalneDor.Core.Strings;

namespace CalneDor.Stitching {

    /// <summary>
    /// Represents a correspondence filter data.
    /// </summary>
    public sealed class CorrespondenceFilterData : PresetData {

        /// <summary>
        /// The default value for the <see cref="DistanceThreshold"/> property.
        /// </summary>
        public const double DefaultDistanceThreshold = 1.0;

        /// <summary>
        /// The default value for the <see cref="RatioThreshold"/> property.
        /// </summary>
        public const double DefaultRatioThreshold = 0.5;

        /// <summary>
        /// The maximum value for the <see cref="DistanceThreshold"/> property.
        /// </summary>
        public const double MaximumDistanceThreshold = 1.0;

        /// <summary>
        /// The maximum value for the <see cref="RatioThreshold"/> property.
        /// </summary>
        public const double MaximumRatioThreshold = 0.9;

        /// <summary>
        /// The minimum value for the <see cref="DistanceThreshold"/> property.
        /// </summary>
        public const double MinimumDistanceThreshold = 0.0;

        /// <summary>
        /// The minimum value for the <see cref="RatioThreshold"/> property.
        /// </summary>
        public const double MinimumRatioThreshold = 0.1;

        /// <summary>
        /// These keys name the stored preset values; renaming them stops older presets from
        /// loading.
        /// </summary>
        private const string StrDistanceThreshold = "DistanceThreshold";
        private const string StrRatioThreshold = "RatioThreshold";

        private double distanceThreshold;
        private double ratioThreshold;

        /// <summary>
        /// Gets or sets a double value representing the distance threshold, 
        /// i.e. a fraction of the average size of both source and target images.
        /// </summary>
        /// <remarks>
        /// If this value is set to the <see cref="MaximumDistanceThreshold"/> value, 
        /// point pairs are found without taking account the distance between both points.
        /// </remarks>
        public double DistanceThreshold {
            // 0.0 is allowed and keeps only matches whose two points lie at exactly the same
            // location.
            get { return distanceThreshold; }
            set {
                Checks.CheckDouble(value, MinimumDistanceThreshold, MaximumDistanceThreshold);
                distanceThreshold = value;
            }
        }

        /// <summary>
        /// Gets or sets a double value representing the ratio threshold.
        /// </summary>
        public double RatioThreshold {
            // The 0.1 to 0.9 range bounds the ratio test in CorrespondenceFilter; values outside
            // it are rejected by the check.
            get { return ratioThreshold; }
            set {
                Checks.CheckDouble(value, MinimumRatioThreshold, MaximumRatioThreshold);
                ratioThreshold = value;
            }
        }

        /// <summary>
        /// Gets a boolean value indicating whether to use the distance threshold.
        /// </summary>
        public bool UseDistanceThreshold {
            // The maximum value means no limit, so the distance test runs only for values below
            // 1.0.
            get { return DistanceThreshold < MaximumDistanceThreshold; }
        }

        //
        // PresetData
        //

        /// <summary>
        /// Called when an object is asked for its preset properties.
        /// This method is called in response to a GetDefaultPresetProperties() method call.
        /// </summary>
        /// <param name="properties">The collection of preset properties to be filled.</param>
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties) {
            // Unlike the multiband data, this class does not call the base methods, which add
            // nothing in the shown code.
            properties.Add(StrDistanceThreshold, DefaultDistanceThreshold.ToXmlString());
            properties.Add(StrRatioThreshold, DefaultRatioThreshold.ToXmlString());
        }

        /// <summary>
        /// Called when an object is about to save its preset properties.
        /// This method is called in response to a GetCurrentPresetProperties() method call.
        /// </summary>
        /// <param name="properties">The collection of preset properties to be filled.</param>
        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties) {
            properties.Add(StrDistanceThreshold, DistanceThreshold.ToXmlString());
            properties.Add(StrRatioThreshold, RatioThreshold.ToXmlString());
        }

        /// <summary>
        /// Called when an object is about to load its preset properties.
        /// This method is called in response to a SetPresetProperties() method call.
        /// </summary>
        /// <param name="properties">
        /// The collection of preset properties to load.
        /// Note that this collection might be empty.
        /// </param>
        protected override void SetPresetProperties(PresetPropertyCollection properties) {
            // Loading goes through the setters, so a stored value outside its range fails the
            // check here.
            DistanceThreshold = properties.GetValue(StrDistanceThreshold).ToDouble();
            RatioThreshold = properties.GetValue(StrRatioThreshold).ToDouble();
        }
    }
}
