using CalneDor.Base.ColorManagement;
using CalneDor.Core;
using CalneDor.Hdri;
using Xunit;

namespace CalneDor.Hdri.Tests
{
    /// <summary>
    /// The settings of the HDR stages (plain preset data, no licence needed): each settings class
    /// the HDR job picks by type, their presets and their range rules.
    /// </summary>
    public class HdriSettingsTests
    {
        [Theory]
        [InlineData(HdrComposerType.Average, typeof(AverageHdrComposerData))]
        [InlineData(HdrComposerType.WeightedAverage, typeof(WeightedAverageHdrComposerData))]
        [InlineData(HdrComposerType.ExposureFusion, typeof(ExposureFusionHdrComposerData))]
        public void ComposerSettingsFollowTheirTypeAndCloneThroughTheirPreset(HdrComposerType type, System.Type dataType)
        {
            HdrComposerData data = HdrComposerData.FromType(type);
            var clone = (HdrComposerData)data.Clone();

            Assert.IsType(dataType, data);
            Assert.Equal(type, data.HdrComposerType);
            Assert.Equal(type, clone.HdrComposerType);
        }

        [Fact]
        public void WeightedAverageSettingsKeepTheirValuesAndRefuseABlurOutOfRange()
        {
            var data = (WeightedAverageHdrComposerData)HdrComposerData.FromType(HdrComposerType.WeightedAverage);
            Assert.Equal(16, data.MaskBlur);
            Assert.Equal(WeightingType.Gaussian, data.WeightingType);

            data.MaskBlur = 30;
            data.WeightingType = WeightingType.LinearInverse;
            var clone = (WeightedAverageHdrComposerData)data.Clone();

            Assert.Equal(30, clone.MaskBlur);
            Assert.Equal(WeightingType.LinearInverse, clone.WeightingType);
            Assert.Throws<PreconditionFailedException>(() => data.MaskBlur = 3);
        }

        [Fact]
        public void ExposureFusionSettingsRoundTripThroughTheirPreset()
        {
            var data = (ExposureFusionHdrComposerData)HdrComposerData.FromType(HdrComposerType.ExposureFusion);
            data.Contrast = 0.25;
            data.Saturation = 0.75;
            data.WellExposedness = 0.5;

            var copy = (ExposureFusionHdrComposerData)HdrComposerData.FromType(HdrComposerType.ExposureFusion);
            copy.SetPreset(data.CurrentPreset);

            Assert.Equal(0.25, copy.Contrast);
            Assert.Equal(0.75, copy.Saturation);
            Assert.Equal(0.5, copy.WellExposedness);
            Assert.Throws<PreconditionFailedException>(() => data.WellExposedness = 1.5);
        }

        [Fact]
        public void ToneMappingSettingsFollowTheirTypeAndKeepTheirRanges()
        {
            var fattal = (FattalToneMappingOperatorData)ToneMappingOperatorData.FromType(ToneMappingOperatorType.Fattal);
            var reinhard = (Reinhard05ToneMappingOperatorData)ToneMappingOperatorData.FromType(ToneMappingOperatorType.Reinhard05);
            Assert.Equal(FattalToneMappingOperatorData.DefaultAlpha, fattal.Alpha);
            Assert.Equal(ToneMappingOperatorData.DefaultPreGamma, reinhard.PreGamma);

            fattal.Alpha = 0.5;
            fattal.PreGamma = 2.2;
            reinhard.Intensity = -2;
            var fattalClone = (FattalToneMappingOperatorData)fattal.Clone();
            var reinhardClone = (Reinhard05ToneMappingOperatorData)reinhard.Clone();

            Assert.Equal(0.5, fattalClone.Alpha);
            Assert.Equal(2.2, fattalClone.PreGamma);
            Assert.Equal(-2, reinhardClone.Intensity);
            Assert.Throws<PreconditionFailedException>(() => fattal.Beta = 0.1);
            Assert.Throws<PreconditionFailedException>(() => reinhard.PreGamma = 10);
        }

        [Fact]
        public void PostprocessingAndHdrOptionsKeepTheirRules()
        {
            var post = new PostprocessorData { Gamma = 1.8, EnhanceShadows = 20, EnhanceHighlights = 70, AutoContrast = false };
            var postClone = (PostprocessorData)post.Clone();
            var options = new HdrOptions();

            Assert.Equal(1.8, postClone.Gamma);
            Assert.Equal(20, postClone.EnhanceShadows);
            Assert.Equal(70, postClone.EnhanceHighlights);
            Assert.False(postClone.AutoContrast);
            Assert.Throws<PreconditionFailedException>(() => post.EnhanceHighlights = 101);
            Assert.Equal(BitDepth.Bpp8, options.LdrBitDepth);
            options.LdrBitDepth = BitDepth.Bpp16;
            Assert.Throws<PreconditionFailedException>(() => options.LdrBitDepth = BitDepth.Bpp32);
            Assert.Throws<PreconditionFailedException>(() => options.LdrBitDepth = BitDepth.Undefined);
        }
    }
}
