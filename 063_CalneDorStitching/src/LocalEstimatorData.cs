/*
 * Holds the settings that the local estimators share, the error metric and the lens model
 * estimation mode, and converts them to and from preset property collections. The class is
 * concrete: FromType returns a plain instance for the simple estimator and a
 * RansacLocalEstimatorData for RANSAC. LocalEstimator.FromType attaches that object to the
 * estimator it creates, so both factories must handle the same estimator types.
 */
namespace CalneDor.Stitching
{
    #region Using Directives

    using System;
    using CalneDor.Core;
    using CalneDor.Core.Presets;

    #endregion

    /// <summary>
    /// Base class for local estimator data.
    /// </summary>
    public class LocalEstimatorData : PresetData
    {
        /// <summary>
        /// Used only when the default preset properties are built. The fields keep their enum's
        /// default value until a preset is applied or a property is set.
        /// </summary>
        public const ErrorMetric DefaultErrorMetric = ErrorMetric.SymmetricTransfer;
        public const LensModelEstimation DefaultLensModelEstimation = 
            LensModelEstimation.All;

        private const string c_xmlAttributeMetric = @"ErrorMetric";
        private const string c_xmlAttributeLensModelEstimation = @"LensModelEstimation";

        private ErrorMetric m_metric;
        private LensModelEstimation m_lensModelEstimation;

        /// <summary>
        /// Gets or sets the error metric.
        /// </summary>
        public ErrorMetric ErrorMetric
        {
            get { return m_metric; }
            set { m_metric = value; }
        }

        /// <summary>
        /// Gets or sets the lens model estimation method.
        /// </summary>
        public LensModelEstimation LensModelEstimation
        {
            get { return m_lensModelEstimation; }
            set { m_lensModelEstimation = value; }
        }

        public static LocalEstimatorData FromType(
            LocalEstimatorType type)
        {
            switch (type)
            {
                case LocalEstimatorType.Simple:
                    return new LocalEstimatorData();
                case LocalEstimatorType.Ransac:
                    return new RansacLocalEstimatorData();
                default:
                    // Enum values without a case here throw, in the same way as the matching
                    // switch in LocalEstimator.FromType.
                    throw new ApplicationException(String.Format(
                        @"Unkown estimator type '{0}'.", type));
            }
        }

        protected override void GetCurrentPresetProperties(
            ref PresetPropertyCollection properties)
        {
            // Both enums are written as member names and parsed back by ToEnum in
            // SetPresetProperties, so each stored string must still name a member of its enum.
            properties.Add(c_xmlAttributeMetric, ErrorMetric.ToString());
            properties.Add(c_xmlAttributeLensModelEstimation, LensModelEstimation.ToString());
        }

        protected override void GetDefaultPresetProperties(
            ref PresetPropertyCollection properties)
        {
            properties.Add(c_xmlAttributeMetric, DefaultErrorMetric.ToString());
            properties.Add(c_xmlAttributeLensModelEstimation, DefaultLensModelEstimation.ToString());
        }

        protected override void SetPresetProperties(
            PresetPropertyCollection properties)
        {
            ErrorMetric = XmlConversions.ToEnum<ErrorMetric>(
                properties.GetValue(c_xmlAttributeMetric));

            LensModelEstimation = XmlConversions.ToEnum<LensModelEstimation>(
                properties.GetValue(c_xmlAttributeLensModelEstimation));
        }
    }
}
