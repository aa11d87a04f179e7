using System;
using CalneDor.Base;
using CalneDor.Licensing;
using Xunit;

namespace CalneDor.Stitching.Tests
{
    /// <summary>
    /// The stitching jobs check the licence in the static constructors of their classes (the
    /// mosaic, its points, the feature detectors, the mask makers), so without an installed
    /// licence the stitching and its parts refuse to start.
    /// </summary>
    public class LicenseGateTests
    {
        public static TheoryData<string, Action> Jobs
        {
            get
            {
                return new TheoryData<string, Action>
                {
                    { "stitch a mosaic", () => new FeatureStitchingJob(new Mosaic(null, null)) },
                    { "map a point", () => new Point(1, 2) },
                    { "make a distance mask", () => new DistanceMaskMaker() },
                    { "detect features", () => FeatureDetector.FromType(FeatureDetectorType.Harris, null, new MosaicGraphNode(0, new IntegerSize(8, 8))) },
                };
            }
        }

        [Theory]
        [MemberData(nameof(Jobs))]
        public void JobRefusesWithoutLicense(string job, Action start)
        {
            Exception exception = Assert.ThrowsAny<Exception>(start);
            while (exception is TypeInitializationException)
                exception = exception.InnerException;
            Assert.IsType<LicensingException>(exception);
        }
    }
}
