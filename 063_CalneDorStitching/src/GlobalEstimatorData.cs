using System;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Container for data passed to a global estimator.
    /// </summary>
    public class GlobalEstimatorData : PresetData
    {
        #region Methods.

        /// <summary>
        /// Creates estimator data for the given global estimator type.
        /// </summary>
        /// <param name="type">The global estimator type.</param>
        /// <returns>Global estimator data created.</returns>
        public static GlobalEstimatorData FromType(GlobalEstimatorType type)
        {
            // Sequential estimation has no tunable settings and uses the plain base container.
            switch (type)
            {
                case GlobalEstimatorType.Bundle:
                    return new BundleGlobalEstimatorData();
                case GlobalEstimatorType.Sequential:
                    return new GlobalEstimatorData();
                default:
                    // A new estimator type needs its own case here, otherwise creating its data
                    // throws.
                    throw new ApplicationException(string.Format(
                        "Unsupported global estimator \"{0}\"", type));
            }
        }

        /// <summary>
        /// Updates the existing properties.
        /// </summary>
        protected override void GetCurrentPresetProperties(
            ref PresetPropertyCollection properties)
        {
        }

        /// <summary>
        /// Updates the properties with default values.
        /// </summary>
        protected override void GetDefaultPresetProperties(
            ref PresetPropertyCollection properties)
        {
        }

        /// <summary>
        /// Initializes this container from given data.
        /// </summary>
        /// <param name="properties">
        /// Preset values to be used.
        /// </param>
        protected override void SetPresetProperties(
            PresetPropertyCollection properties)
        {
        }

        #endregion
    }
}
