/*
 * Holds a seam mask maker's three settings (a pre-smoothing sigma, a seam orientation and a seam
 * search limit) and checks the ranges of the two numeric ones. Its preset overrides turn the
 * settings into named string entries of a preset collection and back again, writing doubles and
 * the enum in XML string form. Each override handles its own three entries and passes the
 * collection on to the base mask maker data for the rest.
 */
using CalneDor.Core;
using CalneDor.Core.Presets;
namespace CalneDor.Stitching
{
	public sealed class SeamMaskMakerData : MaskMakerData
	{
		public const double DefaultPreSmoothingSigma = 1.4;
		public const SeamOrientation DefaultSeamOrientation = SeamOrientation.Vertical;
		public const double DefaultSeamSearchLimit = 0.25;
		public const double MaximumPreSmoothingSigma = 100.0;
		public const double MaximumSeamSearchLimit = 1.0;
		public const double MinimumPreSmoothingSigma = 0.0;
		public const double MinimumSeamSearchLimit = 0.1;
		private const string preSmoothingSigmaPresetName = "PreSmoothingSigma";
		private const string seamOrientationPresetName = "SeamOrientation";
		private const string seamSearchLimitPresetName = "SeamSearchLimit";
		private double preSmoothingSigma;
		private SeamOrientation seamOrientation;
		private double seamSearchLimit;
		public double PreSmoothingSigma
		{
			get
			{
				return this.preSmoothingSigma;
			}
			set
			{
				// Bounds 0.0 to 100.0 are the same range as MinimumPreSmoothingSigma and
				// MaximumPreSmoothingSigma; the default of 1.4 lies inside it.
				Checks.CheckDouble(value, 0.0, 100.0, false);
				this.preSmoothingSigma = value;
			}
		}
		public SeamOrientation SeamOrientation
		{
			get
			{
				return this.seamOrientation;
			}
			set
			{
				this.seamOrientation = value;
			}
		}
		public double SeamSearchLimit
		{
			get
			{
				return this.seamSearchLimit;
			}
			set
			{
				// Bounds 0.1 to 1.0 match MinimumSeamSearchLimit and MaximumSeamSearchLimit, so
				// the default of 0.25 passes.
				Checks.CheckBounds<double>(value, 0.1, 1.0, false);
				this.seamSearchLimit = value;
			}
		}
		protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
		{
			// These literals equal the Default constants. The base defaults are added between the
			// orientation and search-limit entries, while GetCurrentPresetProperties adds the base
			// entries last.
			properties.Add("PreSmoothingSigma", XmlConversions.ToXmlString(1.4));
			properties.Add("SeamOrientation", SeamOrientation.Vertical.ToString());
			base.GetDefaultPresetProperties(ref properties);
			properties.Add("SeamSearchLimit", XmlConversions.ToXmlString(0.25));
		}
		protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
		{
			properties.Add("PreSmoothingSigma", XmlConversions.ToXmlString(this.PreSmoothingSigma));
			properties.Add("SeamOrientation", this.SeamOrientation.ToString());
			properties.Add("SeamSearchLimit", XmlConversions.ToXmlString(this.SeamSearchLimit));
			base.GetCurrentPresetProperties(ref properties);
		}
		protected override void SetPresetProperties(PresetPropertyCollection properties)
		{
			// Values are assigned through the property setters, so a preset value outside the
			// allowed range meets the same checks as a direct assignment.
			double value = XmlConversions.ToDouble(properties.GetValue("PreSmoothingSigma"));
			this.PreSmoothingSigma = value;
			this.SeamOrientation = XmlConversions.ToEnum<SeamOrientation>(properties.GetValue("SeamOrientation"));
			this.SeamSearchLimit = XmlConversions.ToDouble(properties.GetValue("SeamSearchLimit"));
			base.SetPresetProperties(properties);
		}
	}
}
