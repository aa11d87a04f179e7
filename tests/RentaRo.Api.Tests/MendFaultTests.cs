using System.Threading.Tasks;
using Utility.Status;
using Xunit;

namespace RentaRo.Api.Tests
{
    public class MendFaultTests : IClassFixture<CloudFixture>
    {
        readonly CloudFixture m_cCloud;
        public MendFaultTests(CloudFixture cCloud) { m_cCloud = cCloud; }

        [Fact]
        public async Task LogoutConfirmedByTheServer_ClearsVisitorAndAccess()
        {
            ApiClient cApi = await m_cCloud.SignedIn();
            Assert.True(cApi.HasAccess);

            Assert.Equal(eStatus.SUCCESS, (await cApi.RentaRo.Logout()).Status);
            Assert.False(cApi.HasAccess);
            Assert.Null(cApi.Visitor);
        }
    }
}
