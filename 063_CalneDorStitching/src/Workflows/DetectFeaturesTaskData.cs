/*
 * Holds the preset settings for feature detection: a detector type and the matching detector
 * settings. Setting the type always replaces the settings object. Saving writes the settings'
 * current preset and the type's name. Loading sets the type first, so the preset is applied to the
 * new settings object.
 */
namespace CalneDor.Stitching.Workflows
{
	using CalneDor.Core;
	using CalneDor.Core.Presets;

	public sealed class DetectFeaturesTaskData : PresetData
	{
		private const FeatureDetectorType DefaultFeatureDetectorType = FeatureDetectorType.Harris;

		private const string FeatureDetectorDataNodeName = "FeatureDetectorData";
		private const string FeatureDetectorTypeNodeName = "FeatureDetectorType";

		private FeatureDetectorType _featureDetectorType;

		/// <summary>
		/// Starts with Harris settings before any type is assigned.
		/// </summary>
		private FeatureDetectorData _featureDetectorData = FeatureDetectorData.FromType(DefaultFeatureDetectorType);

		public FeatureDetectorData FeatureDetectorData
		{
			get
			{
				return _featureDetectorData;
			}
		}

		public FeatureDetectorType FeatureDetectorType
		{
			get
			{
				return _featureDetectorType;
			}
			set
			{
				_featureDetectorType = value;
				// Custom gets a blank settings object, and every other type gets the settings that
				// FromType builds for it.
				_featureDetectorData = (value == FeatureDetectorType.Custom) ? new FeatureDetectorData() : FeatureDetectorData.FromType(value);
			}
		}

		protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
		{
			properties.Add(PresetDataConstants.CurrentPresetNodeName, _featureDetectorData.CurrentPreset);
			properties.Add(FeatureDetectorTypeNodeName, _featureDetectorType.ToString());
		}

		protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
		{
			// Defaults always describe Harris, whatever type is currently selected.
			properties.Add(PresetDataConstants.CurrentPresetNodeName, FeatureDetectorData.FromType(FeatureDetectorType.Harris).DefaultPreset);
			properties.Add(FeatureDetectorTypeNodeName, FeatureDetectorType.Harris.ToString());
		}

		protected override void SetPresetProperties(PresetPropertyCollection properties)
		{
			// The type must be set before the preset is applied, because the setter discards the
			// old settings object.
			this.FeatureDetectorType = properties.GetValue(FeatureDetectorTypeNodeName).ToEnum<FeatureDetectorType>();
			_featureDetectorData.SetPreset(properties.GetPreset(PresetDataConstants.CurrentPresetNodeName));
		}
	}
}
