using System;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Contains common data for a stitching operation.
    /// </summary>
    public sealed class ImageCalibratorData : PresetData
    {
        /// <summary>
        /// Specifies the default number of distance bins.
        /// </summary>
        public const Int32 DefaultBinCount = 10;

        /// <summary>
        /// Specifies the default factor between the correspondences and the parameters.
        /// </summary>
        public const Int32 DefaultCorrespondenceCountFactor = 30;

        /// <summary>
        /// Specifies the default error metric.
        /// </summary>
        public const ErrorMetric DefaultErrorMetric = ErrorMetric.Transfer;

        /// <summary>
        /// Specifies the default minimum color distance.
        /// </summary>
        public const Double DefaultMinimumColorDistance = 0.01;

        /// <summary>
        /// Specifies the default minimum location distance.
        /// </summary>
        public const Double DefaultMinimumLocationDistance = 1.0;

        /// <summary>
        /// Specifies the default photometric model estimation.
        /// </summary>
        public const PhotometricModelEstimation DefaultModelEstimation = PhotometricModelEstimation.Exposure;

        /// <summary>
        /// Specifies the maximum number of distance bins.
        /// </summary>
        public const Int32 MaximumBinCount = 1000;

        /// <summary>
        /// Specifies the maximum minimum color distance.
        /// </summary> 
        public const Double MaximumMinimumColorDistance = 1.0;

        /// <summary>
        /// Specifies the minimum number of distance bins.
        /// </summary>
        public const Int32 MinimumBinCount = 1;

        /// <summary>
        /// Specifies the minimum factor between the correspondences and the parameters.
        /// </summary>
        public const Int32 MinimumCorrespondenceCountFactor = 10;

        /// <summary>
        /// Specfies the minimum minimum color distance.
        /// </summary> 
        public const Double MinimumMinimumColorDistance = 0;

        /// <summary>
        /// Specifies the minimum minimum location distance.
        /// </summary> 
        public const Double MinimumMinimumLocationDistance = 0.0;

        /// <summary>
        /// These keys name the stored preset values. Renaming one stops existing presets from
        /// resolving that value.
        /// </summary>
        private const String BinCountName = "BinCount";
        private const String CorrespondenceCountFactorName = "CorrespondenceCountFactor";
        private const String ErrorMetricName = "ErrorMetric";
        private const String MinimumColorDistanceName = "MinimumColorDistance";
        private const String MinimumLocationDistanceName = "MinimumLocationDistance";
        private const String ModelEstimationName = "ModelEstimation";

        private Int32 binCount;
        private Int32 correspondenceCountFactor;
        private ErrorMetric errorMetric;
        private Double minimumColorDistance;
        private Double minimumLocationDistance;
        private PhotometricModelEstimation modelEstimation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageCalibratorData"/> class.
        /// </summary>
        public ImageCalibratorData()
            : base()
        {
        }

        /// <summary>
        /// Gets or sets the number of distance bins.
        /// </summary>
        public Int32 BinCount
        {
            get
            {
                return this.binCount;
            }
            set
            {
                // BinCount of at least 1 keeps the bin array non-empty and the bin width finite.
                Checks.CheckBounds(value, MinimumBinCount, MaximumBinCount);

                this.binCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the factor between the correspondences and the parameters.
        /// </summary>
        public Int32 CorrespondenceCountFactor
        {
            get
            {
                return this.correspondenceCountFactor;
            }
            set
            {
                // There is no upper bound. A larger factor raises the per-bin quota and thus the
                // number of sampled pairs.
                Checks.CheckTrue(value >= MinimumCorrespondenceCountFactor);

                this.correspondenceCountFactor = value;
            }
        }

        /// <summary>
        /// Gets or sets the error metric.
        /// </summary>
        public ErrorMetric ErrorMetric
        {
            get
            {
                return this.errorMetric;
            }
            set
            {
                // Only these two metrics are accepted. Any other enum value is rejected here and
                // also when a preset is loaded.
                Checks.CheckEqualAny(value, ErrorMetric.Transfer, ErrorMetric.SymmetricTransfer);

                this.errorMetric = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum color distance.
        /// </summary>
        public Double MinimumColorDistance
        {
            get
            {
                return this.minimumColorDistance;
            }
            set
            {
                // Colour distance is bounded to the range 0 to 1. At 0 the colour part of the
                // similarity filter never rejects a pair.
                Checks.CheckDouble(value, MinimumMinimumColorDistance, MaximumMinimumColorDistance);

                this.minimumColorDistance = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum location distance.
        /// </summary>
        public Double MinimumLocationDistance
        {
            get
            {
                return this.minimumLocationDistance;
            }
            set
            {
                Checks.CheckDouble(value);
                // There is no upper bound. At 0 no pair is close enough in position, so the
                // similarity filter never drops one.
                Checks.CheckTrue(value >= MinimumMinimumLocationDistance);

                this.minimumLocationDistance = value;
            }
        }

        /// <summary>
        /// Gets or sets the photometric model estimation.
        /// </summary>
        public PhotometricModelEstimation ModelEstimation
        {
            get
            {
                return this.modelEstimation;
            }
            set
            {
                // This is not validated. A value of None makes Run skip estimation entirely.
                this.modelEstimation = value;
            }
        }

        /// <inheritdoc/>
        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(BinCountName, this.BinCount.ToXmlString());
            properties.Add(CorrespondenceCountFactorName, this.CorrespondenceCountFactor.ToXmlString());
            properties.Add(ErrorMetricName, this.ErrorMetric.ToString());
            properties.Add(MinimumColorDistanceName, this.MinimumColorDistance.ToXmlString());
            properties.Add(MinimumLocationDistanceName, this.MinimumLocationDistance.ToXmlString());
            properties.Add(ModelEstimationName, this.ModelEstimation.ToString());
        }

        /// <inheritdoc/>
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(BinCountName, DefaultBinCount.ToXmlString());
            properties.Add(CorrespondenceCountFactorName, DefaultCorrespondenceCountFactor.ToXmlString());
            properties.Add(ErrorMetricName, DefaultErrorMetric.ToString());
            properties.Add(MinimumColorDistanceName, DefaultMinimumColorDistance.ToXmlString());
            properties.Add(MinimumLocationDistanceName, DefaultMinimumLocationDistance.ToXmlString());
            properties.Add(ModelEstimationName, DefaultModelEstimation.ToString());
        }

        /// <inheritdoc/>
        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            var binCount = properties.GetValue(BinCountName).ToInt32();
            var correspondenceCountFactor = properties.GetValue(CorrespondenceCountFactorName).ToInt32();
            var errorMetric = properties.GetValue(ErrorMetricName).ToEnum<ErrorMetric>();
            var minimumColorDistance = properties.GetValue(MinimumColorDistanceName).ToDouble();
            var minimumLocationDistance = properties.GetValue(MinimumLocationDistanceName).ToDouble();
            var modelEstimation = properties.GetValue(ModelEstimationName).ToEnum<PhotometricModelEstimation>();

            // Values go through the property setters, so preset values outside the bounds are
            // rejected the same way as direct assignments.
            this.BinCount = binCount;
            this.CorrespondenceCountFactor = correspondenceCountFactor;
            this.ErrorMetric = errorMetric;
            this.MinimumColorDistance = minimumColorDistance;
            this.MinimumLocationDistance = minimumLocationDistance;
            this.ModelEstimation = modelEstimation;
        }
    }
}
