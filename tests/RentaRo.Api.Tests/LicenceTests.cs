using System.Threading.Tasks;
using RentaRo.Api.Models;
using Utility.Status;
using Xunit;

namespace RentaRo.Api.Tests
{
    /// <summary>The licence service stand-in always refuses: the callers' licence checks stay closed.</summary>
    public class LicenceTests : IClassFixture<CloudFixture>
    {
        readonly CloudFixture m_cCloud;
        public LicenceTests(CloudFixture cCloud) { m_cCloud = cCloud; }

        [Fact]
        public async Task LicenceCallsAreRefusedAndCarryNoLicence()
        {
            ApiClient cApi = await m_cCloud.SignedIn();
            var cLicences = await cApi.MPLicenseWeb.Get(new LicenseRestModelSearchCriteria { CustomerSerial = "ABC-123" });
            Assert.Equal(eStatus.ACCESS_DENIED, cLicences.Status);
            Assert.Null(cLicences.Licenses);
            Assert.NotEqual(eStatus.SUCCESS, (await cApi.MPLicenseWeb.GenerateLicenseKey("IT", "C1", "P1", "20991231", "00:11:22:33:44:55")).Status);
            Assert.NotEqual(eStatus.SUCCESS, (await cApi.RentaRo.GenerateJwtToken("ABC-123")).Status);
            Assert.NotEqual(eStatus.SUCCESS, (await cApi.MPCloudWeb.GetDeploymentUrlByLicenseOid(1)).Status);

            ApiClient cSerial = m_cCloud.NewClient();
            var cBySerial = await cSerial.RentaRo.LoginBySerial("ABC-123");
            Assert.Equal(eStatus.ACCESS_DENIED, cBySerial.Status);
            Assert.False(cSerial.HasAccess);
        }
    }
}
