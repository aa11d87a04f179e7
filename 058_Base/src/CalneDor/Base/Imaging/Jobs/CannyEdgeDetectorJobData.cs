namespace CalneDor.Base.Imaging.Jobs {
    using CalneDor.Core;
    using CalneDor.Core.Presets;

    using static CalneDor.Core.XmlConversions;

    ///<summary>
    /// Contains the data, passed to the <see cref = "CannyEdgeDetectorJob">Canny edge detector job</see>.
    ///</summary>
    public sealed class CannyEdgeDetectorJobData: PresetData {
        #region Internal constants
        /// <summary>
        /// Default values written by GetDefaultPresetProperties. The default mode is Mean, so the
        /// default high and low thresholds only take effect when the mode is Custom.
        /// </summary>
        private const double cDefaultBlurSigma = 1.4;
        private const double cDefaultHighThreshold = 0.25;
        private const double cDefaultLowerThreshold = 0.125;
        private const string cBlurSigmaString = "BlurSigma";
        private const string cHighThresholdString = "HighThreshold";
        private const string cLowerThresholdString = "LowThreshold";
        private const string cPreciseOutputString = "PreciseOutput";
        private const string cThresholdingModeString = "ThresholdingMode";
        private const bool cDefaultPreciseOutput = false;
        private const ThresholdingMode cDefaultThresholdingMode = ThresholdingMode.Mean;
        private const double cBlurSigmaMinX = 0.1;
        private const double cThresholdMin = 0;
        #endregion

        #region Fields
        private double _blurSigma;
        private double _highThreshold;
        private double _lowThreshold;
        private bool _preciseOutput;
        private ThresholdingMode _thresholdingMode;
        #endregion

        #region Instance properties
        ///<summary>
        /// This parameter specifies the sigma for the Gaussian filter, applied by the job. It is used for noise
        /// reduction and must not be smaller than <see cref = "cBlurSigmaMinX">0.1</see>.
        ///</summary>
        public double BlurSigma {
            get {
                return _blurSigma;
            }
            set {
                Checks.CheckDouble(value);
                // Values below 0.1 are rejected, which keeps the kernel radius computed from
                // BlurSigma meaningful.
                Checks.CheckTrue(value >= cBlurSigmaMinX);
                _blurSigma = value;
            }
        }
        ///<summary>
        /// This parameter specifies the high threshold value for <see cref = "CannyEdgeDetectorJob">the job</see> and
        /// is used during the <i>hysteresis</i> edge tracking stage. It must be a value of <i>double</i> type in the
        /// range of <i>zero</i> to <i>one</i> exclusive.
        ///</summary>
        public double HighThreshold {
            get {
                return _highThreshold;
            }
            set {
                // Both thresholds are checked on their own. Nothing here requires LowThreshold to
                // be below HighThreshold.
                Checks.CheckDouble(value,cThresholdMin,1, false);
                _highThreshold = value;
            }
        }
        ///<summary>
        /// This parameter specifies the low threshold value for <see cref = "CannyEdgeDetectorJob">the job</see> and
        /// is used during the <i>hysteresis</i> edge tracking stage. It must be a value of <i>double</i> type in the
        /// range of <i>zero</i> to <i>one</i> exclusive.
        ///</summary>
        public double LowThreshold {
            get {
                return _lowThreshold;
            }
            set {
                Checks.CheckDouble(value,cThresholdMin,1, false);
                _lowThreshold = value;
            }
        }
        ///<summary>
        /// This parameter determines the precise mode of the job's output. It affects whether the job flashes all
        /// pixels lower than a certain threshold in the output or not. The precise mode can show "holes" in contours.
        ///</summary>
        public bool PreciseOutput {
            get {
                return _preciseOutput;
            }
            set {
                _preciseOutput = value;
            }
        }
        ///<summary>
        /// This parameters determines a mode which is used to choose threshold values automatically. Currently, three
        /// modes are available:
        ///<list type = "table">
        /// <item>
        /// First one is <see cref = "Custom">manual mode</see>. In this mode, threshold values must be chosen by
        /// yourself.
        /// </item>
        /// <item>
        /// Next one is <see cref = "Mean">mean mode</see>. In this mode, the job finds a mean brightness of the input
        /// picture and creates threshold values, based upon it.
        /// </item>
        /// <item>
        /// Next one is <see cref = "Median">median mode</see>. In this mode, the job finds a median brightness of the
        /// input picture and creates threshold values, based upon it.
        /// </item>
        ///</list>
        /// </summary>
        public ThresholdingMode ThresholdingMode {
            get {
                return _thresholdingMode;
            }
            set {
                _thresholdingMode = value;
            }
        }
        #endregion

        #region Instance methods
        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties) {
            properties.Add(cBlurSigmaString, ToXmlString(BlurSigma));
            properties.Add(cHighThresholdString, ToXmlString(HighThreshold));
            properties.Add(cLowerThresholdString, ToXmlString(LowThreshold));
            properties.Add(cPreciseOutputString, ToXmlString(PreciseOutput));
            // The mode is stored by its enum name and read back with ToEnum, so renaming an enum
            // member breaks presets saved earlier.
            properties.Add(cThresholdingModeString, ThresholdingMode.ToString());
        }
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties) {
            properties.Add(cBlurSigmaString, ToXmlString(cDefaultBlurSigma));
            properties.Add(cHighThresholdString, ToXmlString(cDefaultHighThreshold));
            properties.Add(cLowerThresholdString, ToXmlString(cDefaultLowerThreshold));
            // The default flag is written with bool.ToString, while the current flag is written
            // with ToXmlString. ToBoolean reads both forms back on load.
            properties.Add(cPreciseOutputString, cDefaultPreciseOutput.ToString());
            properties.Add(cThresholdingModeString, cDefaultThresholdingMode.ToString());
        }
        protected override void SetPresetProperties(PresetPropertyCollection properties) {
            // Loading goes through the property setters, so a preset value outside its allowed
            // range fails the same checks as a direct assignment.
            BlurSigma = (double)ToDouble(properties.GetValue(cBlurSigmaString));
            HighThreshold = (double)ToDouble(properties.GetValue(cHighThresholdString));
            // Properties are applied one by one, so a failure partway through leaves the earlier
            // properties already changed.
            LowThreshold = (double)ToDouble(properties.GetValue(cLowerThresholdString));
            PreciseOutput = ToBoolean(properties.GetValue(cPreciseOutputString));
            ThresholdingMode = ToEnum<ThresholdingMode>(properties.GetValue(cThresholdingModeString));
        }
        #endregion
    }
}
