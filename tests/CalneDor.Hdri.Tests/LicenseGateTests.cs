using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CalneDor.Hdri;
using CalneDor.Licensing;
using Xunit;

namespace CalneDor.Hdri.Tests
{
    /// <summary>
    /// The HDR classes check the licence in their static constructors, so without an installed
    /// licence none of the HDR jobs can start: each entry point refuses.
    /// </summary>
    public class LicenseGateTests
    {
        public static TheoryData<string, Action> Jobs
        {
            get
            {
                var exposures = new ReadOnlyDictionary<int, double>(new Dictionary<int, double>());
                return new TheoryData<string, Action>
                {
                    { "hdr image", () => new Hdr(new HdrOptions(), null) },
                    { "hdr job settings", () => new HdrJobData() },
                    { "compose", () => HdrComposer.FromType(HdrComposerType.ExposureFusion, exposures, null) },
                    { "tone-map", () => ToneMappingOperator.FromType(ToneMappingOperatorType.Reinhard05) },
                    { "response curve", () => ResponseCurve.FromType(ResponseCurveType.Linear) },
                    { "estimate exposures", () => new ExposureEstimator() },
                    { "postprocess", () => new Postprocessor() },
                    { "exposure conversions", () => Conversions.ExposureValueToFactor(1) },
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
