using System.Threading.Tasks;
using RentaRo.Api.Models;
using Utility.Status;
using Xunit;

namespace RentaRo.Api.Tests
{
    public class AccountTests : IClassFixture<CloudFixture>
    {
        readonly CloudFixture m_cCloud;
        public AccountTests(CloudFixture cCloud) { m_cCloud = cCloud; }

        [Fact]
        public async Task LoginThenVisitorDetailThenLogout()
        {
            ApiClient cApi = m_cCloud.NewClient();
            var cLogin = await cApi.RentaRo.Login(CloudFixture.USER, CloudFixture.PASSWORD);
            Assert.Equal(eStatus.SUCCESS, cLogin.Status);
            Assert.Equal(CloudFixture.USER, cLogin.Visitor.Username);
            Assert.True(cApi.HasAccess);
            Assert.Same(cLogin.Visitor, cApi.Visitor);

            var cDetail = await cApi.RentaRo.GetCurrentVisitorDetail();
            Assert.Equal(eStatus.SUCCESS, cDetail.Status);
            Assert.Equal(CloudFixture.USER, cDetail.Person.Username);
            Assert.Equal(cLogin.Visitor.Oid, cDetail.Visitor.Oid);

            Assert.Equal(eStatus.SUCCESS, (await cApi.RentaRo.Logout()).Status);
            Assert.False(cApi.HasAccess);
            Assert.Null(cApi.Visitor);
            Assert.Equal(eStatus.ACCESS_DENIED, (await cApi.RentaRo.GetCurrentVisitor()).Status);
        }

        [Fact]
        public async Task WrongPasswordIsRefusedAndGivesNoAccess()
        {
            ApiClient cApi = m_cCloud.NewClient();
            var cLogin = await cApi.RentaRo.Login(CloudFixture.USER, "wrong");
            Assert.Equal(eStatus.INVALID_LOGIN, cLogin.Status);
            Assert.Null(cLogin.Visitor);
            Assert.False(cApi.HasAccess);
            Assert.Equal(eStatus.WARNING, (await cApi.RentaRo.Login(" ")).Status);
        }

        [Fact]
        public async Task AccessTokenAndJwtSignAnotherClientIn()
        {
            ApiClient cApi = await m_cCloud.SignedIn();
            var cToken = await cApi.RentaRo.GenerateAccessToken();
            Assert.Equal(eStatus.SUCCESS, cToken.Status);
            ApiClient cOther = m_cCloud.NewClient();
            Assert.Equal(cApi.Visitor.Oid, (await cOther.RentaRo.Login(cToken.Token)).Visitor.Oid);

            var cJwt = await cApi.RentaRo.GenerateJwtToken(VisitorRestModel.eVisitorType.User, cApi.Visitor.Oid, 1);
            Assert.Equal(eStatus.SUCCESS, cJwt.Status);
            var cBearer = new ApiClient(new ApiClientSettings { RestUrl = m_cCloud.Server.BaseUrl, JwtToken = cJwt.JwtToken });
            Assert.Equal(cApi.Visitor.Oid, (await cBearer.RentaRo.GetCurrentVisitor()).Visitor.Oid);
        }

        [Fact]
        public async Task Md5IsComputedByTheService()
        {
            ApiClient cApi = m_cCloud.NewClient();
            var cMd5 = await cApi.RentaRo.EncodeStringAsMd5("abc");
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", cMd5.MD5String);
        }

        [Fact]
        public async Task UnreachableServerGivesAnErrorResultNotAnException()
        {
            var cApi = new ApiClient(new ApiClientSettings { RestUrl = "http://127.0.0.1:1/" });
            var cLogin = await cApi.RentaRo.Login(CloudFixture.USER, CloudFixture.PASSWORD);
            Assert.NotEqual(eStatus.SUCCESS, cLogin.Status);
            Assert.NotNull(cLogin.Error);
            Assert.False(cApi.HasAccess);
        }
    }
}
