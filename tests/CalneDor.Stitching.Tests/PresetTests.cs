using System.Linq;
using CalneDor.Stitching.Workflows;
using Xunit;

namespace CalneDor.Stitching.Tests
{
    /// <summary>
    /// The presets of the stitching steps' settings, which run without a licence.
    /// </summary>
    public class PresetTests
    {
        [Fact]
        public void DefaultsRestoreHarrisAfterCustomDetector()
        {
            var data = new DetectFeaturesTaskData();
            data.FeatureDetectorType = FeatureDetectorType.Custom;

            // The default preset holds Harris settings whatever detector is selected now.
            data.SetPreset(data.DefaultPreset);

            Assert.Equal(FeatureDetectorType.Harris, data.FeatureDetectorType);
            Assert.IsType<HarrisFeatureDetectorData>(data.FeatureDetectorData);
        }

        [Fact]
        public void CurrentPresetHoldsDescriptorTypeOnce()
        {
            var data = new HarrisFeatureDetectorData();

            Assert.Single(data.CurrentPreset.Properties.Where(p => p.Key == "FeatureDescriptorType"));
        }
    }
}
