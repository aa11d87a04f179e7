using System;
using LicUtility.LicService;
using Xunit;

namespace LicUtility.Tests
{
    /// <summary>The licence calls hand their caller the service's own answer (the stand-in refuses them all).</summary>
    public class LicAnswerTests
    {
        [Fact]
        public void LicenceCalls_ReturnTheServiceAnswer()
        {
            using (StandIn cStandIn = new StandIn())
            {
                string csResult;
                Assert.Equal(eStatus.ACCESS_DENIED, new LicRemoteService().ExecuteCommand("1000", "param", out csResult));
                Assert.Equal(string.Empty, csResult);
                // A call with the access header: the service's plain false.
                Assert.False(AnlSentinelKey.IsHardwareKeyActive("SERIAL", "PROD", "KEY"));
            }
        }
    }
}
