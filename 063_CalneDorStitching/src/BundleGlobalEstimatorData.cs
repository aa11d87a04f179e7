/*
 * Holds the settings that drive the bundle-adjustment estimator: three solver settings, one each
 * for the per-image fine step, the passes after each placement and the last pass, plus the lens
 * estimation mode and the pre-alignment mode. The public static defaults seed new presets. The
 * three preset overrides each call the base class first. They then write or read every value under
 * a fixed string key, storing solver settings as XML and enums as their names, so saving and
 * loading are symmetric.
 */
using System;
using System.Linq;
using System.Xml.XPath;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Container for data passed to a bundle-adjustment global estimator.
    /// </summary>
    public sealed class BundleGlobalEstimatorData : GlobalEstimatorData
    {
        /// <summary>
        /// Default estimation settings for intermediate alignment.
        /// </summary>
        public static readonly BundleEstimationSettings
            DefaultEstimationSettingsIntermediate = new BundleEstimationSettings(
            4, 50, 1);

        /// <summary>
        /// Default mode for lens model estimation.
        /// </summary>
        public const LensModelEstimation
            DefaultLensModelEstimation = LensModelEstimation.All;

        /// <summary>
        /// Default estimation settings for the final alignment.
        /// </summary>
        public static readonly BundleEstimationSettings DefaultEstimationSettingsFinal =
            new BundleEstimationSettings(0, 100, 0);

        /// <summary>
        /// Default pre-alignment mode.
        /// </summary>
        public const PreAlignmentMode DefaultPreAlignMode = PreAlignmentMode.SingleImage;

        /// <summary>
        /// Default estimation settings for pre-alignment.
        /// </summary>
        public static readonly BundleEstimationSettings DefaultEstimationSettingsPreAlign =
            new BundleEstimationSettings(4, 10, 4);

        /// <summary>
        /// BundleGlobalEstimator uses these settings for the global pass after each placement
        /// except the last.
        /// </summary>
        private BundleEstimationSettings _estimationSettingsIntermediate;

        /// <summary>
        /// Estimation settings for all but the final iteration.
        /// </summary>
        public BundleEstimationSettings EstimationSettingsIntermediate
        {
            get
            {
                return _estimationSettingsIntermediate;
            }
            set
            {
                _estimationSettingsIntermediate = value;
            }
        }

        /// <summary>
        /// BundleGlobalEstimator uses these settings for the pass after the last placement and for
        /// the single pass over existing transforms.
        /// </summary>
        private BundleEstimationSettings _estimationSettingsFinal;

        /// <summary>
        /// Estimation settings for the final iteration.
        /// </summary>
        public BundleEstimationSettings EstimationSettingsFinal
        {
            get { return _estimationSettingsFinal; }
            set { _estimationSettingsFinal = value; }
        }

        /// <summary>
        /// BundleGlobalEstimator uses these settings only in SingleImageFine mode, for fitting each
        /// new picture against its placed neighbours.
        /// </summary>
        private BundleEstimationSettings _estimationSettingsPreAlign;

        /// <summary>
        /// Estimation settings for pre-alignment.
        /// </summary>
        public BundleEstimationSettings EstimationSettingsPreAlign
        {
            get
            {
                return _estimationSettingsPreAlign;
            }
            set
            {
                _estimationSettingsPreAlign = value;
            }
        }

        /// <summary>
        /// BundleGlobalEstimator applies this mode to the global passes; the fine pre-alignment
        /// step always uses LensModelEstimation.None.
        /// </summary>
        private LensModelEstimation _lensModelEstimation;

        /// <summary>
        /// Mode for lens model estimation.
        /// </summary>
        public LensModelEstimation LensModelEstimation
        {
            get
            {
                return _lensModelEstimation;
            }
            set
            {
                _lensModelEstimation = value;
            }
        }

        /// <summary>
        /// AllImages runs a sequential estimator first, SingleImage and SingleImageFine chain edge
        /// transforms while placing, and any other value starts each new picture from a clone of
        /// its predecessor's transform.
        /// </summary>
        private PreAlignmentMode _preAlignMode;

        /// <summary>
        /// Type of pre-alignment to be done.
        /// </summary>
        public PreAlignmentMode PreAlignMode
        {
            get
            {
                return _preAlignMode;
            }
            set
            {
                _preAlignMode = value;
            }
        }

        #region Generic estimator data methods.

        /// <summary>
        /// The stored key is "EstimationSettingsIntermediate" despite the constant's name; presets
        /// are read back by this exact string, so changing it breaks loading of presets saved with
        /// the old key.
        /// </summary>
        private const string EstimationSettingsSubsequentXmlName =
            "EstimationSettingsIntermediate";
        private const string EstimationSettingsFinalXmlName =
            "EstimationSettingsFinal";
        private const string EstimationSettingsPreAlignXmlName =
            "EstimationSettingsPreAlign";

        private const string LensModelEstimationName = "LensModelEstimation";
        private const string PreAlignModeName = "PreAlignMode";

        /// <summary>
        /// Adds the current values to the properties.
        /// </summary>
        protected override void GetCurrentPresetProperties(
            ref PresetPropertyCollection properties)
        {
            // The base values are added first, so this class only adds its own keys.
            base.GetCurrentPresetProperties(ref properties);

            // ToXml is called on each settings field, so all three must be assigned, whether by
            // setter or by SetPresetProperties, before the current values are requested.
            properties.Add(EstimationSettingsFinalXmlName,
                _estimationSettingsFinal.ToXml());

            properties.Add(EstimationSettingsSubsequentXmlName,
                _estimationSettingsIntermediate.ToXml());

            properties.Add(EstimationSettingsPreAlignXmlName,
                _estimationSettingsPreAlign.ToXml());

            // Enums are stored as their names, so renaming an enum member changes the stored text
            // and breaks reading of older presets.
            properties.Add(LensModelEstimationName,
                _lensModelEstimation.ToString());

            properties.Add(PreAlignModeName, _preAlignMode.ToString());
        }

        /// <summary>
        /// Adds the default values to the properties.
        /// </summary>
        protected override void GetDefaultPresetProperties(
            ref PresetPropertyCollection properties)
        {
            base.GetDefaultPresetProperties(ref properties);

            // Writes the same five keys as GetCurrentPresetProperties, using the static defaults,
            // so a default preset can be read back by SetPresetProperties.
            properties.Add(EstimationSettingsFinalXmlName,
                DefaultEstimationSettingsFinal.ToXml());

            properties.Add(EstimationSettingsSubsequentXmlName,
                DefaultEstimationSettingsIntermediate.ToXml());

            properties.Add(EstimationSettingsPreAlignXmlName,
                DefaultEstimationSettingsPreAlign.ToXml());

            properties.Add(LensModelEstimationName,
                DefaultLensModelEstimation.ToString());

            properties.Add(PreAlignModeName, DefaultPreAlignMode.ToString());
        }

        /// <summary>
        /// Initializes this container from given data.
        /// </summary>
        protected override void SetPresetProperties(
            PresetPropertyCollection properties)
        {
            // Each key read here must be present in the collection; the writers above produce all
            // five.
            base.SetPresetProperties(properties);

            EstimationSettingsFinal = BundleEstimationSettings.FromXml(
                properties.GetXmlElement(EstimationSettingsFinalXmlName));

            EstimationSettingsIntermediate = BundleEstimationSettings.FromXml(
                properties.GetXmlElement(
                EstimationSettingsSubsequentXmlName));

            EstimationSettingsPreAlign = BundleEstimationSettings.FromXml(
                properties.GetXmlElement(EstimationSettingsPreAlignXmlName));

            // The stored name is parsed back into the enum; this mirrors the ToString used when
            // writing.
            LensModelEstimation = XmlConversions.ToEnum<LensModelEstimation>(
                properties.GetValue(LensModelEstimationName));

            PreAlignMode = XmlConversions.ToEnum<PreAlignmentMode>(
                properties.GetValue(PreAlignModeName));
        }

        #endregion
    }
}
