/*
 * Preset data that wraps a single ImageCalibratorData and exposes its presets under the key
 * "ImageCalibratorData": the current and default presets are added under that key, and on load the
 * preset found there is handed back.
 */
using CalneDor.Core.Presets;

namespace CalneDor.Stitching.Workflows {
  public sealed class CalibrateImagesTaskData : PresetData {
    public ImageCalibratorData ImageCalibratorData => imageCalibratorData;

    protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties) =>
      properties.Add("ImageCalibratorData", ImageCalibratorData.CurrentPreset);

    protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties) =>
      properties.Add("ImageCalibratorData", ImageCalibratorData.DefaultPreset);

    /// <summary>
    /// Reads with the same key the two getters write, so the three names must be changed together.
    /// </summary>
    protected override void SetPresetProperties(PresetPropertyCollection properties) =>
      ImageCalibratorData.SetPreset(properties.GetPreset("ImageCalibratorData"));

    private readonly ImageCalibratorData imageCalibratorData = new ImageCalibratorData();
  }
}
