/*
 * Keeps two sigma settings for a segment-cut mask maker and moves them to and from preset property
 * collections. Each preset method first lets the base class handle its own properties, then adds
 * or reads the two sigmas under fixed keys. Values are written and read as XML strings through
 * XmlConversions.
 */
using CalneDor.Core;
using CalneDor.Core.Presets;
using System;

namespace CalneDor.Stitching
{
	public sealed class SegmentCutMaskMakerData: MaskMakerData
	{
		public const Double DefaultPreSmoothingSigma = 1.4;
		public const Double DefaultSegmentationSigma = 2.8;
		/// <summary>
		/// Writing and reading presets use the same key strings, so renaming one would stop saved
		/// presets from loading that value.
		/// </summary>
		private const String c_PreSmoothingSigmaName = "PreSmoothingSigma";
		private const String c_SegmentationSigmaName = "SegmentationSigma";
		public const Double MaximumPreSmoothingSigma = 100.0;
		public const Double MaximumSegmentationSigma = 100.0;
		public const Double MinimumPreSmoothingSigma = 0.0;
		public const Double MinimumSegmentationSigma = 0.0;
		/// <summary>
		/// Both fields start at 0.0 until a setter or SetPresetProperties assigns them.
		/// </summary>
		private Double m_PreSmoothingSigma;
		private Double m_SegmentationSigma;

		public Double PreSmoothingSigma
		{
			set
			{
				// The value is passed to Checks.CheckDouble with the 0 to 100 range before it is
				// stored.
				Checks.CheckDouble(value, MinimumPreSmoothingSigma,
					MaximumPreSmoothingSigma, false);

				m_PreSmoothingSigma = value;
			}

			get
			{
				return m_PreSmoothingSigma;
			}
		}

		public Double SegmentationSigma
		{
			set
			{
				Checks.CheckDouble(value, MinimumSegmentationSigma,
					MaximumSegmentationSigma, false);

				m_SegmentationSigma = value;
			}

			get
			{
				return m_SegmentationSigma;
			}
		}

		protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
		{
			base.GetCurrentPresetProperties(ref properties);

			// PreSmoothingSigma

			properties.Add(c_PreSmoothingSigmaName, XmlConversions.ToXmlString(PreSmoothingSigma));

			// SegmentationSigma

			properties.Add(c_SegmentationSigmaName, XmlConversions.ToXmlString(SegmentationSigma));
		}

		protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
		{
			base.GetDefaultPresetProperties(ref properties);

			// PreSmoothingSigma

			properties.Add(c_PreSmoothingSigmaName, 
				XmlConversions.ToXmlString(DefaultPreSmoothingSigma));

			// SegmentationSigma

			properties.Add(c_SegmentationSigmaName, 
				XmlConversions.ToXmlString(DefaultSegmentationSigma));
		}

		protected override void SetPresetProperties(PresetPropertyCollection properties)
		{
			base.SetPresetProperties(properties);

			// PreSmoothingSigma

			PreSmoothingSigma = XmlConversions.ToDouble(properties.GetValue(c_PreSmoothingSigmaName));

			// SegmentationSigma

			SegmentationSigma = XmlConversions.ToDouble(properties.GetValue(c_SegmentationSigmaName));
		}
	}
}
