using System;
using System.IO;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging.Jobs;
using CalneDor.Base.Metadata;
using CalneDor.Base.Pictures;
using CalneDor.Licensing;
using Xunit;

namespace CalneDor.Base.Tests
{
    /// <summary>
    /// The imaging jobs check the license in the static constructors of their classes, so without
    /// an installed license none of them can start: each entry point refuses.
    /// </summary>
    public class LicenseGateTests
    {
        public static TheoryData<string, Action> Jobs
        {
            get
            {
                string file = Path.Combine(Path.GetTempPath(), "calnedor-gate.png");
                return new TheoryData<string, Action>
                {
                    { "read a picture", () => SpatialPicture.FromFile(file) },
                    { "make a picture", () => new SpatialPicture(new SpatialPictureProperties()) },
                    { "blur", () => new FastBlurJob() },
                    { "convolve", () => ConvolutionJob.FromConvolutionMethod(ConvolutionMethod.Spatial1D) },
                    { "convert colors", () => ColorSpaceTransform.CreateTransform8(ColorSpace.Rgb, ColorSpace.Lab) },
                    { "metadata", () => new MetadataCollection() },
                    { "codecs", () => ImageCodec.FromId("gdi") },
                };
            }
        }

        [Theory]
        [MemberData(nameof(Jobs))]
        public void JobRefusesWithoutLicense(string job, Action start)
        {
            Exception exception = Assert.Throws<TypeInitializationException>(start);
            // A class may fail because a class it uses first failed its own check.
            while (exception is TypeInitializationException)
                exception = exception.InnerException;
            Assert.IsType<LicensingException>(exception);
        }
    }
}
