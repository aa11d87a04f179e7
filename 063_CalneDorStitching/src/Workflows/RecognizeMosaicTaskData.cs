/*
 * Holds the preset settings for mosaic recognition: a recognizer type and the settings built for
 * it. Saving writes the current preset and the type's name. Loading assigns the type first,
 * because the setter replaces the settings object, and only then applies the stored preset to the
 * new one.
 */
namespace CalneDor.Stitching.Workflows
{
	using CalneDor.Core;
	using CalneDor.Core.Presets;

	public sealed class RecognizeMosaicTaskData : PresetData
	{
		public const RecognizerType DefaultRecognizerType = RecognizerType.General;

		private const string RecognizerDataNodeName = "RecognizerData";
		private const string RecognizerTypeNodeName = "RecognizerType";

		private RecognizerType _recognizerType;

		/// <summary>
		/// The recognizer settings start as General before any type is assigned.
		/// </summary>
		private RecognizerData _recognizerData = RecognizerData.FromType(DefaultRecognizerType);

		public RecognizerData RecognizerData
		{
			get
			{
				return _recognizerData;
			}
		}

		public RecognizerType RecognizerType
		{
			get
			{
				return _recognizerType;
			}
			set
			{
				_recognizerType = value;
				// Assigning any type, even the current one, builds a new settings object and loses
				// its earlier preset.
				_recognizerData = RecognizerData.FromType(value);
			}
		}

		protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
		{
			properties.Add(PresetDataConstants.CurrentPresetNodeName, _recognizerData.CurrentPreset);
			properties.Add(RecognizerTypeNodeName, this.RecognizerType.ToString());
		}

		protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
		{
			properties.Add(PresetDataConstants.CurrentPresetNodeName, _recognizerData.DefaultPreset);
			properties.Add(RecognizerTypeNodeName, RecognizerType.General.ToString());
		}

		protected override void SetPresetProperties(PresetPropertyCollection properties)
		{
			// This must stay before the SetPreset call, or the loaded preset would land on a
			// settings object the setter then throws away.
			this.RecognizerType = properties.GetValue(RecognizerTypeNodeName).ToEnum<RecognizerType>();
			_recognizerData.SetPreset(properties.GetPreset(PresetDataConstants.CurrentPresetNodeName));
		}
	}
}
