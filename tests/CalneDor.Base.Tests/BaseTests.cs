using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging.Jobs;
using CalneDor.Base.Metadata;
using CalneDor.Base.Pictures;
using CalneDor.Base.Workflows;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using CalneDor.Core.Presets;
using Xunit;

namespace CalneDor.Base.Tests
{
    public class BaseTests
    {
        [Fact]
        public void JobDataStartsWithItsDefaultPresetAndRestoresACurrentOne()
        {
            var data = new FastBlurJobData();
            Assert.Equal(3, data.Sigma);
            Assert.False(data.Masked);
            Assert.True(data.AdjustInput);

            data.Sigma = 5.5;
            data.Masked = true;
            var copy = new FastBlurJobData();
            copy.SetPreset(data.CurrentPreset);
            var clone = (FastBlurJobData)data.Clone();

            Assert.Equal(5.5, copy.Sigma);
            Assert.True(copy.Masked);
            Assert.Equal(5.5, clone.Sigma);
        }

        [Fact]
        public void JobDataRefusesAPresetThatBreaksItsRules()
        {
            var tooSmall = new Preset(PresetType.Other);
            tooSmall.Properties.Add("Sigma", 1.0.ToXmlString());
            new FastBlurJobData().DefaultPreset.MergeTo(tooSmall);

            Assert.Throws<PreconditionFailedException>(() => new FastBlurJobData().SetPreset(tooSmall));
            Assert.Throws<PreconditionFailedException>(() => new FastBlurJobData { Sigma = double.NaN });
        }

        [Fact]
        public void DecodingOptionsCopyTheSettingsOfOtherOptions()
        {
            var source = new DecodingOptions { CheckContent = true, BitDepth = BitDepth.Bpp16, ThumbnailSize = new IntegerSize(64, 48) };

            var copy = new DecodingOptions(source);

            Assert.True(copy.CheckContent);
            Assert.Equal(BitDepth.Bpp16, copy.BitDepth);
            Assert.Equal(new IntegerSize(64, 48), copy.ThumbnailSize);
            Assert.True(copy.AllowConvertDomain);
        }

        [Fact]
        public void PicturePropertiesChooseTheHostPathAndCloneThroughTheirPreset()
        {
            var properties = new SpatialPictureProperties { Width = 40, Height = 30, BitDepth = BitDepth.Bpp16 };
            properties.SetPlanes(1);
            ProcessingOptions options = null;
            GpuProcessingInfo info;

            properties.GetProcessingInfo(ref options, out info);
            var clone = (SpatialPictureProperties)properties.Clone();

            Assert.Equal(1, properties.Planes);
            Assert.Equal(ColorSpace.Custom, properties.ColorSpace);
            Assert.Equal(PictureLocation.Memory, properties.Location);
            Assert.Equal(ProcessingModes.Host, options.ProcessingModes);
            Assert.False(info.UseGpu);
            Assert.True(clone.IsCompatibleWith(properties));
            Assert.Equal(40, clone.Width);
        }

        [Fact]
        public void BoundsAndIntervalsRoundTripThroughXml()
        {
            var bounds = new FloatingBounds(-1.5, 2, 10.25, 20);
            var interval = new FloatingInterval(0.5, 2.5);

            Assert.Equal(bounds, FloatingBounds.FromXmlString(bounds.ToXmlString()));
            Assert.Equal(interval, FloatingInterval.FromXmlString(interval.ToXmlString()));
            Assert.Equal(new IntegerSize(640, 480), IntegerSize.FromXmlString(new IntegerSize(640, 480).ToXmlString()));
        }

        [Fact]
        public void BaseFactoryMakesThePictureProviderDataObject()
        {
            var dataObject = BaseFactory.Instance.CreateDataObject("PictureProvider");

            Assert.IsType<PictureProviderDataObject>(dataObject);
            Assert.Equal("PictureProvider", dataObject.Id);
            Assert.Null(BaseFactory.Instance.CreateWorkflow("Any"));
            Assert.Null(BaseFactory.Instance.CreateTask("Any"));
            Assert.Throws<ArgumentException>(() => BaseFactory.Instance.CreateDataObject("Other"));
        }

        [Fact]
        public void MetadataTranslationTablesNameEveryTagOnce()
        {
            Assembly assembly = typeof(MetadataTranslation).Assembly;
            var keys = new List<TagKey>();
            foreach (string table in new[] { "Custom", "ImageMetadata" })
            {
                var document = new XmlDocument();
                document.Load(assembly.GetManifestResourceStream("CalneDor.Core.Resources.MetadataTranslationItems." + table + ".xml"));
                foreach (XmlNode group in document.SelectNodes("/ImageMetadataTranslations/TagGroup"))
                {
                    Enum.Parse(typeof(MetadataTagGroup), group.Attributes["Id"].Value);
                    foreach (XmlNode key in group.SelectNodes("TagKey"))
                    {
                        keys.Add((TagKey)Enum.Parse(typeof(TagKey), key.Attributes["Id"].Value));
                        Enum.Parse(typeof(TagType), key.Attributes["type"].Value);
                    }
                }
            }

            var raw = new XmlDocument();
            raw.Load(assembly.GetManifestResourceStream("CalneDor.Core.Resources.RawTranslationItems.Exif.xml"));
            var rawKeys = raw.SelectNodes("/ExifTranslations/TagGroup/TagKey").Cast<XmlNode>()
                .Where(node => node.Attributes["Id"] != null)
                .Select(node => (TagKey)Enum.Parse(typeof(TagKey), node.Attributes["Id"].Value))
                .ToList();

            Assert.Equal(Enum.GetValues(typeof(TagKey)).Cast<TagKey>().Where(k => k != TagKey.Undefined).OrderBy(k => k), keys.OrderBy(k => k));
            Assert.Contains(TagKey.ImageFormat, keys);
            Assert.Contains(TagKey.Make, rawKeys);
        }
    }
}
