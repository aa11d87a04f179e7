using CalneDor.Core;
using CalneDor.Core.Presets;
using t = CalneDor.Core.Strings;

namespace CalneDor.Stitching {

    /// <summary>
    /// Represents a multiband blender data.
    /// </summary>
    public sealed class MultibandBlenderData : BlenderData {

        /// <summary>
        /// The default value for the <see cref="AutoBandCount"/> property.
        /// </summary>
        public const bool DefaultAutoBandCount = true;

        /// <summary>
        /// The default value for the <see cref="MaximumBandCount"/> property.
        /// </summary>
        public const int DefaultMaximumBandCount = 3;

        /// <summary>
        /// The minimum value for the <see cref="MaximumBandCount"/> property.
        /// </summary>
        public const int MinimumBandCount = 1;

        /// <summary>
        /// These keys name the values in saved presets; renaming one stops older presets from
        /// restoring that value.
        /// </summary>
        private const string StrAutoBandCount = "AutoBandCount";
        private const string StrMaximumBandCount = "MaximumBandCount";
        private const string StrPrecise = "Precise";
        private const string StrSigmaExpansionFactor = "SigmaExpansionFactor";

        private bool autoBandCount;
        private int maximumBandCount;
        private bool precise;
        private double sigmaExpansionFactor;

        /// <summary>
        /// Gets or sets a boolean value telling whether to specify automatically 
        /// the number of bands to use.
        /// </summary>
        public bool AutoBandCount {
            get { return autoBandCount; }
            set { autoBandCount = value; }
        }

        /// <summary>
        /// Gets or sets the maximum number of bands to use.
        /// </summary>
        public int MaximumBandCount {
            get { return maximumBandCount; }
            set {
                // Values below one are rejected, so at least one band is always kept once a value
                // has been set.
                Checks.CheckTrue(value >= MinimumBandCount);
                maximumBandCount = value;
            }
        }

        /// <summary>
        /// Gets or sets a boolean value telling whether to use a precise or approximated 
        /// (and faster) gaussian blur.
        /// </summary>
        public bool Precise {
            get { return precise; }
            set { precise = value; }
        }

        /// <summary>
        /// Gets or sets the sigma expansion factor.
        /// </summary>
        public double SigmaExpansionFactor {
            get { return sigmaExpansionFactor; }
            set {
                // Only values from 1.5 to 8.0 are accepted; the default of 4.0 lies inside this
                // range.
                Checks.CheckDouble(value, 1.5, 8.0);
                sigmaExpansionFactor = value;
            }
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
            // The defaults for Precise and SigmaExpansionFactor appear only here as literals,
            // unlike the other two which have public constants; keep them within the ranges
            // checked by the setters.
            properties.Add(StrAutoBandCount, DefaultAutoBandCount.ToXmlString());
            properties.Add(StrMaximumBandCount, DefaultMaximumBandCount.ToXmlString());
            properties.Add(StrPrecise, false.ToXmlString());
            properties.Add(StrSigmaExpansionFactor, 4.0.ToXmlString());
            // The base class adds nothing today, but calling it keeps this method correct if base
            // properties are ever added.
            base.GetDefaultPresetProperties(ref properties);
        }

        /// <summary>
        /// Called when an object is about to save its preset properties.
        /// This method is called in response to a GetCurrentPresetProperties() method call.
        /// </summary>
        /// <param name="properties">The collection of preset properties to be filled.</param>
        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties) {
            properties.Add(StrAutoBandCount, AutoBandCount.ToXmlString());
            properties.Add(StrMaximumBandCount, MaximumBandCount.ToXmlString());
            properties.Add(StrPrecise, Precise.ToXmlString());
            properties.Add(StrSigmaExpansionFactor, SigmaExpansionFactor.ToXmlString());
            base.GetCurrentPresetProperties(ref properties);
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
            // Values go through the property setters, so a stored MaximumBandCount below one or a
            // SigmaExpansionFactor outside 1.5 to 8.0 fails the checks while loading.
            AutoBandCount = properties.GetValue(StrAutoBandCount).ToBoolean();
            MaximumBandCount = properties.GetValue(StrMaximumBandCount).ToInt32();
            Precise = properties.GetValue(StrPrecise).ToBoolean();
            SigmaExpansionFactor = properties.GetValue(StrSigmaExpansionFactor).ToDouble();
            base.SetPresetProperties(properties);
        }
    }
}
