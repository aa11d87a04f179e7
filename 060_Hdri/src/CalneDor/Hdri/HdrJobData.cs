/*
 * Holds the settings for a whole HDR job: how exposures and the response curve are estimated,
 * which composer and tone-mapping operator to use, their type-specific settings, and
 * postprocessing. It saves and restores them as a preset of named properties. Setting
 * HdrComposerType or ToneMappingOperatorType builds a fresh settings object through FromType, so
 * each data object matches its selected type. SetPresetProperties relies on this by setting each
 * type before applying its nested preset. ResponseCurve is kept out of the preset: its setter
 * rejects null, and the constructor starts it at the linear curve.
 */
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Hdri
{
    /// <summary>
    /// Represents an extensible collection of HDR settings.
    /// </summary>
    public sealed class HdrJobData : PresetData
    {
        /// <summary>
        /// Default values for the job. GetDefaultPresetProperties writes these same enum values as
        /// literals, so changing a constant here needs the matching change there for the default
        /// preset to agree with it.
        /// </summary>
        public const HdrComposerType DefaultComposerType = HdrComposerType.WeightedAverage;
        public const ExposureEstimationMode DefaultExposureEstimationMode = ExposureEstimationMode.Metadata;
        public const ToneMappingOperatorType DefaultOperatorType = ToneMappingOperatorType.Fattal;
        public const ResponseCurveEstimationMode DefaultResponseCurveEstimationMode = ResponseCurveEstimationMode.Custom;

        #region Private fields and constants

        /// <summary>
        /// Created once and never replaced; only its settings change, through its own preset in
        /// SetPresetProperties.
        /// </summary>
        private readonly PostprocessorData postprocessorData = new PostprocessorData();

        /// <summary>
        /// Keys shared by the methods that get and set preset properties below. Reading and writing
        /// must use the same key for a setting to round-trip through a preset.
        /// </summary>
        private const string exposureEstimationModePropertyName = "ExposureEstimationMode";
        private const string hdrComposerDataPropertyName = "HdrComposerData";
        private const string hdrComposerTypePropertyName = "HdrComposerType";
        private const string postprocessorDataPropertyName = "PostprocessorData";
        private const string responseCurveEstimationModePropertyName = "ResponseCurveEstimationMode";
        private const string toneMappingOperatorDataPropertyName = "ToneMappingOperatorData";
        private const string toneMappingOperatorTypePropertyName = "ToneMappingOperatorType";

        private ExposureEstimationMode exposureEstimationMode;
        private HdrComposerData hdrComposerData;
        private HdrComposerType hdrComposerType;
        private ResponseCurve responseCurve;
        private ResponseCurveEstimationMode responseCurveEstimationMode;
        private ToneMappingOperatorData toneMappingOperatorData;
        private ToneMappingOperatorType toneMappingOperatorType;

        /// <summary>
        /// Replaces the composer settings with a new object for the current type, discarding any
        /// values set on the previous one.
        /// </summary>
        private void SetHdrComposerData()
        {
            hdrComposerData = HdrComposerData.FromType(HdrComposerType);
        }

        /// <summary>
        /// Same as SetHdrComposerData: replaces the operator settings with a new object built for
        /// the current operator type.
        /// </summary>
        private void SetToneMappingOperatorData()
        {
            toneMappingOperatorData = ToneMappingOperatorData.FromType(ToneMappingOperatorType);
        }

        #endregion

        #region Public properties

        public ExposureEstimationMode ExposureEstimationMode
        {
            get
            {
                return exposureEstimationMode;
            }
            set
            {
                exposureEstimationMode = value;
            }
        }

        public HdrComposerData HdrComposerData
        {
            get
            {
                return hdrComposerData;
            }
        }

        public HdrComposerType HdrComposerType
        {
            get
            {
                return hdrComposerType;
            }
            set
            {
                // Every assignment rebuilds HdrComposerData, even one that repeats the current
                // type. A caller still holding the old data object then edits a detached instance
                // that the job no longer uses.
                hdrComposerType = value;
                SetHdrComposerData();
            }
        }

        public PostprocessorData PostprocessorData
        {
            get
            {
                return postprocessorData;
            }
        }

        public ResponseCurve ResponseCurve
        {
            get
            {
                return responseCurve;
            }
            set
            {
                // Null is rejected, so a curve set here is always non-null; it is never written to
                // or read from presets.
                Checks.CheckNotNull(value);

                responseCurve = value;
            }
        }

        public ResponseCurveEstimationMode ResponseCurveEstimationMode
        {
            get
            {
                return responseCurveEstimationMode;
            }
            set
            {
                responseCurveEstimationMode = value;
            }
        }

        public ToneMappingOperatorData ToneMappingOperatorData
        {
            get
            {
                return toneMappingOperatorData;
            }
        }

        public ToneMappingOperatorType ToneMappingOperatorType
        {
            get
            {
                return toneMappingOperatorType;
            }
            set
            {
                // Like HdrComposerType, every assignment rebuilds ToneMappingOperatorData, so
                // earlier edits to the operator settings are lost.
                toneMappingOperatorType = value;
                SetToneMappingOperatorData();
            }
        }

        #endregion

        #region Public constructors

        /// <summary>
        /// The types and their data objects are created before SetPreset runs. SetPresetProperties
        /// calls SetPreset on HdrComposerData and ToneMappingOperatorData, so those objects must
        /// already exist when the default preset is applied.
        /// </summary>
        public HdrJobData()
            : base(false)
        {
            hdrComposerType = DefaultComposerType;
            toneMappingOperatorType = DefaultOperatorType;
            responseCurve = ResponseCurve.FromType(ResponseCurveType.Linear);
            SetHdrComposerData();
            SetToneMappingOperatorData();
            SetPreset(DefaultPreset);
        }

        #endregion

        #region Public and protected methods

        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            // Nested settings objects add their own CurrentPreset rather than a string. The job
            // preset therefore carries the full composer, operator and postprocessor settings.
            properties.Add(exposureEstimationModePropertyName, exposureEstimationMode.ToString());
            properties.Add(hdrComposerDataPropertyName, HdrComposerData.CurrentPreset);
            properties.Add(hdrComposerTypePropertyName, HdrComposerType.ToString());
            properties.Add(responseCurveEstimationModePropertyName, ResponseCurveEstimationMode.ToString());
            properties.Add(postprocessorDataPropertyName, PostprocessorData.CurrentPreset);
            properties.Add(toneMappingOperatorDataPropertyName, toneMappingOperatorData.CurrentPreset);
            properties.Add(toneMappingOperatorTypePropertyName, toneMappingOperatorType.ToString());
        }

        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(exposureEstimationModePropertyName, ExposureEstimationMode.Metadata.ToString());
            properties.Add(hdrComposerDataPropertyName, HdrComposerData.DefaultPreset);
            properties.Add(hdrComposerTypePropertyName, HdrComposerType.WeightedAverage.ToString());
            properties.Add(postprocessorDataPropertyName, PostprocessorData.DefaultPreset);
            properties.Add(responseCurveEstimationModePropertyName, ResponseCurveEstimationMode.Custom.ToString());
            properties.Add(toneMappingOperatorDataPropertyName, ToneMappingOperatorData.DefaultPreset);
            properties.Add(toneMappingOperatorTypePropertyName, ToneMappingOperatorType.Fattal.ToString());
        }

        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            ExposureEstimationMode = properties.GetValue(exposureEstimationModePropertyName).ToEnum<ExposureEstimationMode>();
            // Order matters: setting HdrComposerType replaces HdrComposerData, so the type is set
            // first and the sub-preset is applied to the new settings object.
            HdrComposerType = properties.GetValue(hdrComposerTypePropertyName).ToEnum<HdrComposerType>();
            HdrComposerData.SetPreset(properties.GetPreset(hdrComposerDataPropertyName));
            // PostprocessorData is never replaced, so its preset can be applied at any point in
            // this sequence.
            PostprocessorData.SetPreset(properties.GetPreset(postprocessorDataPropertyName));
            ResponseCurveEstimationMode = properties.GetValue(responseCurveEstimationModePropertyName).ToEnum<ResponseCurveEstimationMode>();
            // Same ordering as the composer: the ToneMappingOperatorType assignment rebuilds
            // ToneMappingOperatorData, so it comes before the preset is applied.
            ToneMappingOperatorType = properties.GetValue(toneMappingOperatorTypePropertyName).ToEnum<ToneMappingOperatorType>();
            ToneMappingOperatorData.SetPreset(properties.GetPreset(toneMappingOperatorDataPropertyName));
        }

        #endregion
    }
}
