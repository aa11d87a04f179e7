/*
 * Settings for the RANSAC estimator on top of the base estimator data. They cover an optional
 * sample size, an optional trial count, the inputs to the derived trial count, the inlier distance
 * threshold, and guided refinement with its own error metric. Setters validate their ranges. The
 * preset methods write current or default values under fixed names, and reading them back goes
 * through the setters, so stored values face the same checks.
 */
using System;

using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Stitching
{
	public sealed class RansacLocalEstimatorData : LocalEstimatorData
	{
		private const string PropertyNameCustomSampleSize = "CustomSampleSize";

		private const string PropertyNameCustomTrialCount = "CustomTrialCount";
		private const string PropertyNameErrorMetricGuided = "ErrorMetricGuided";
		private const string PropertyNameGuided = "Guided";
		private const string PropertyNameInlierPercentage = "InlierPercentage";
		private const string PropertyNameProbability = "Probability";
		private const string PropertyNameThreshold = "Threshold";

		/// <summary>
		/// Zero means the estimator uses the minimum support of the transform plus the lens model.
		/// </summary>
		public const Int32 DefaultCustomSampleSize = 0;

		/// <summary>
		/// Zero means the estimator computes the trial count from Probability, InlierPercentage and
		/// the sample size.
		/// </summary>
		public const Int32 DefaultCustomTrialCount = 0;
		public const ErrorMetric DefaultErrorMetricGuided = ErrorMetric.SymmetricTransfer;
		public const Boolean DefaultGuided = false;
		/// <summary>
		/// With the default probability and a sample size of 4, the trial count comes to 83.
		/// </summary>
		public const Double DefaultInlierPercentage = 0.5;
		public const Double DefaultProbability = 0.995;
		/// <summary>
		/// Compared as a distance, since the estimator squares it before comparing against squared
		/// distances; 16 becomes 256.
		/// </summary>
		public const Double DefaultThreshold = 16.0;
		/// <summary>
		/// Keeping probability below 1 keeps log(1-p) finite in the trial count formula.
		/// </summary>
		public const Double MaximumProbablity = 0.9999;
		/// <summary>
		/// Keeping the inlier share below 1 keeps the denominator log(1-w^s) nonzero.
		/// </summary>
		public const Double MaximumInlierPercentage = 0.9999;
		public const Double MinimumProbability = 0.6;
		/// <summary>
		/// Small inlier shares cause large trial counts. At 0.01 with a sample size of 4, w^s is
		/// 1e-8, which leads to roughly 5.3e8 trials.
		/// </summary>
		public const Double MinimumInlierPercentage = 0.01;
		private Int32 custom_sample_size;

		private Int32 custom_trial_count;
		/// <summary>
		/// Backs ErrorMetricGuided only. The metric used during random sampling comes from the
		/// inherited ErrorMetric.
		/// </summary>
		private ErrorMetric error_metric;
		private Boolean guided;
		private Double inlier_percentage;
		private Double probability;
		private Double threshold;
		public Int32 CustomSampleSize { get { return custom_sample_size; } set { CalneDor.Core.Checks.CheckTrue(value >= 0); custom_sample_size = value; } }

		public Int32 CustomTrialCount { get { return custom_trial_count; } set { CalneDor.Core.Checks.CheckTrue(value >= 0); custom_trial_count = value; } }
		public ErrorMetric ErrorMetricGuided { get { return error_metric; } set { error_metric = value; } }
		public Boolean Guided { get { return guided; } set { guided = value; } }
		public Double InlierPercentage { get { return inlier_percentage; } set { CalneDor.Core.Checks.CheckDouble(value, MinimumInlierPercentage, MaximumInlierPercentage, false); inlier_percentage = value; } }
		public Double Probability { get { return probability; } set { CalneDor.Core.Checks.CheckDouble(value, MinimumProbability, MaximumProbablity, false); probability = value; } }
		/// <summary>
		/// Must be strictly positive; zero would reject every correspondence as an outlier.
		/// </summary>
		public Double Threshold { get { return threshold; } set { CalneDor.Core.Checks.CheckDouble(value); CalneDor.Core.Checks.CheckTrue(value > 0.0); threshold = value; } }

		protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
		{
			base.GetCurrentPresetProperties(ref properties);

			properties.Add(PropertyNameCustomSampleSize, CalneDor.Core.XmlConversions.ToXmlString(CustomSampleSize));
			properties.Add(PropertyNameCustomTrialCount, CalneDor.Core.XmlConversions.ToXmlString(CustomTrialCount));
			// The enum is stored by its name and parsed back with ToEnum in SetPresetProperties.
			properties.Add(PropertyNameErrorMetricGuided, ErrorMetricGuided.ToString());
			properties.Add(PropertyNameGuided, CalneDor.Core.XmlConversions.ToXmlString(Guided));
			properties.Add(PropertyNameInlierPercentage, CalneDor.Core.XmlConversions.ToXmlString(InlierPercentage));
			properties.Add(PropertyNameProbability, CalneDor.Core.XmlConversions.ToXmlString(Probability));
			properties.Add(PropertyNameThreshold, CalneDor.Core.XmlConversions.ToXmlString(Threshold));
		}

		protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
		{
			base.GetDefaultPresetProperties(ref properties);

			properties.Add(PropertyNameCustomSampleSize, CalneDor.Core.XmlConversions.ToXmlString(DefaultCustomSampleSize));

			properties.Add(PropertyNameCustomTrialCount, CalneDor.Core.XmlConversions.ToXmlString(DefaultCustomTrialCount));
			properties.Add(PropertyNameErrorMetricGuided, DefaultErrorMetricGuided.ToString());
			properties.Add(PropertyNameGuided, CalneDor.Core.XmlConversions.ToXmlString(DefaultGuided));
			properties.Add(PropertyNameInlierPercentage, CalneDor.Core.XmlConversions.ToXmlString(DefaultInlierPercentage));
			properties.Add(PropertyNameProbability, CalneDor.Core.XmlConversions.ToXmlString(DefaultProbability));
			properties.Add(PropertyNameThreshold, CalneDor.Core.XmlConversions.ToXmlString(DefaultThreshold));
		}

		protected override void SetPresetProperties(PresetPropertyCollection properties)
		{
			CustomSampleSize = CalneDor.Core.XmlConversions.ToInt32(properties.GetValue(PropertyNameCustomSampleSize));

			CustomTrialCount = CalneDor.Core.XmlConversions.ToInt32(properties.GetValue(PropertyNameCustomTrialCount));
			ErrorMetricGuided = CalneDor.Core.XmlConversions.ToEnum<ErrorMetric>(properties.GetValue(PropertyNameErrorMetricGuided));
			Guided = CalneDor.Core.XmlConversions.ToBoolean(properties.GetValue(PropertyNameGuided));
			InlierPercentage = CalneDor.Core.XmlConversions.ToDouble(properties.GetValue(PropertyNameInlierPercentage));
			Probability = CalneDor.Core.XmlConversions.ToDouble(properties.GetValue(PropertyNameProbability));
			Threshold = CalneDor.Core.XmlConversions.ToDouble(properties.GetValue(PropertyNameThreshold));

			// The base class reads its own values after these, while the two getters add the base
			// values first.
			base.SetPresetProperties(properties);
		}
	}
}
