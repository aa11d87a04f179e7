using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Utility.Status;
using WelraTor.Api.Models;
using WelraTor.Api.Models.MPChatWeb;
using WelraTor.Api.Models.Request;
using Xunit;

namespace WelraTor.Api.Tests
{
    public class WelraTorTests : IClassFixture<CloudFixture>
    {
        readonly CloudFixture m_cCloud;
        public WelraTorTests(CloudFixture cCloud) { m_cCloud = cCloud; }

        [Fact]
        public async Task LoginVisitorDetailAndLogout()
        {
            ApiClient cApi = m_cCloud.NewClient();
            Assert.Equal(eStatus.INVALID_LOGIN, (await cApi.RentaRo.Login(CloudFixture.USER, "nope")).Status);
            var cLogin = await cApi.RentaRo.Login(CloudFixture.USER, CloudFixture.PASSWORD);
            Assert.True(cApi.HasAccess);
            Assert.Equal(CloudFixture.USER, cApi.Visitor.Username);
            var cDetail = await cApi.RentaRo.GetCurrentVisitorDetail();
            Assert.Equal(CloudFixture.USER, cDetail.Person.Username);
            Assert.Equal(eStatus.OK, (await cApi.RentaRo.Logout()).Status);
            Assert.False(cApi.HasAccess);
            Assert.Null(cApi.Visitor);
            Assert.Equal(eStatus.ACCESS_DENIED, (await cApi.RentaRo.GetCurrentVisitor()).Status);
        }

        [Fact]
        public async Task TokensAndMd5()
        {
            ApiClient cApi = await m_cCloud.SignedIn();
            var cJwt = await cApi.RentaRo.GenerateJwtToken(VisitorRestModel.eVisitorType.User, cApi.Visitor.Oid);
            var cBearer = new ApiClient(cJwt.JwtToken);
            cBearer.Settings.RestUrl = m_cCloud.Server.BaseUrl;
            Assert.Equal(cApi.Visitor.Oid, (await cBearer.RentaRo.GetCurrentVisitor()).Visitor.Oid);

            var cToken = await cApi.RentaRo.GenerateAccessToken();
            Assert.Equal(cApi.Visitor.Oid, (await m_cCloud.NewClient().RentaRo.Login(cToken.Token)).Visitor.Oid);
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", (await cApi.RentaRo.EncodeStringAsMd5("abc")).MD5String);
        }

        /// <summary>004's ProDoc flow: project, upload through a presigned URL, generation, update.</summary>
        [Fact]
        public async Task ProDocDocumentIsMadeFromUploadedMediaAndUpdated()
        {
            ApiClient cApi = await m_cCloud.SignedIn();
            var cProject = await cApi.MPProjectWeb.Save(new ProjectRestModel { Name = "Cantiere Nord", Note = "Cantiere Nord" });
            Assert.Equal(eStatus.OK, cProject.Status);
            Assert.True(cProject.Project.Oid > 0);

            var cUrl = await cApi.MPAttachmentWeb.PresignedUploadUrlS3("foto 1.jpg", null, "image/jpeg");
            using (var cHttp = new HttpClient())
                (await cHttp.PutAsync(cUrl.Response.Url, new ByteArrayContent(Encoding.ASCII.GetBytes("JPEG")))).EnsureSuccessStatusCode();
            var cShared = await cApi.MPAttachmentWeb.ConfirmUploadS3(new AttachmentConfirmUploadS3Request { FileKey = cUrl.Response.FileKey });
            Assert.Equal(eStatus.OK, cShared.Status);

            var cRequest = new GenerateDocumentRequest { ProjectIdentifier = cProject.Project.Oid, ChatName = "Rapporto" };
            cRequest.Media.Add(new MediaRequest { Content = cShared.Response.ShareUrl, ContentType = "image/jpeg", MediaSourceType = eMediaSourceType.DEFAULT, MediaType = eMediaType.Unknown, Description = "Facciata", Identifier = "m1" });
            var cChat = await cApi.MPProDocWeb.Init(cRequest);
            Assert.Equal(eStatus.OK, cChat.Status);
            Assert.Equal("Rapporto", cChat.Chat.Name);
            using (var cHttp = new HttpClient())
                Assert.Contains("Facciata", await cHttp.GetStringAsync(cChat.Chat.ShowUrl));

            var cUpdate = new ChatMessageRequest { History = new ChatHistoryRequest { ChatId = cChat.Chat.Identifier } };
            cUpdate.Media.Add(new MediaRequest { Content = cShared.Response.ShareUrl, Description = "Retro" });
            cUpdate.Media.Add(new MediaRequest { Content = cShared.Response.ShareUrl, Description = "Tetto" });
            Assert.Equal(eStatus.OK, (await cApi.MPProDocWeb.SaveDataSet(cUpdate)).Status);
            Assert.Contains("2 media", (await cApi.MPProDocWeb.Agent(cChat.Chat.Identifier)).Message.Message);

            Assert.Equal(eStatus.OK, (await cApi.MPProDocWeb.Delete(cChat.Chat.Oid)).Status);
            Assert.Equal(eStatus.NO_ITEM_FIND, (await cApi.MPProDocWeb.SaveDataSet(cUpdate)).Status);
        }

        [Fact]
        public async Task PersonsAreFoundAndTheirNewCredentialsSignIn()
        {
            ApiClient cApi = await m_cCloud.SignedIn();
            var cPersons = await cApi.MPPersonWeb.GetPersons(new PersonRestModelSearchCriteria { Username = CloudFixture.USER });
            PersonRestModel cMe = cPersons.Persons.Single();
            Assert.Equal(cMe.Oid, (await cApi.MPPersonWeb.GetPerson(new PersonRestModelSearchCriteria { Oid = cMe.Oid })).Person.Oid);
            Assert.Equal("tok-1", (await cApi.MPPersonWeb.SaveAccessToken(cMe.Oid, "tok-1")).Person.Token);

            Assert.Equal(eStatus.OK, (await cApi.MPPersonWeb.SaveCredentials(cMe.Oid, "anna2", "nuova")).Status);
            Assert.Equal(eStatus.OK, (await m_cCloud.NewClient().RentaRo.Login("anna2", "nuova")).Status);

            ApiClient cSocial = m_cCloud.NewClient();
            Assert.Equal(eStatus.OK, (await cSocial.MPPersonWeb.LoginWithGoogle("google-id-token")).Status);
            Assert.NotEqual(eStatus.OK, (await cSocial.MPPersonWeb.LoginWithFacebook("u1", "")).Status);
        }

        [Fact]
        public async Task ActivitiesAreSavedListedAndDeleted()
        {
            ApiClient cApi = await m_cCloud.SignedIn();
            var cSaved = await cApi.MPCrmWeb.SaveActivity(new ActivityRestModel { Title = "Chiamata", Description = "cliente B" });
            Assert.Equal(cSaved.Activity.Oid, (await cApi.MPCrmWeb.GetActivities(new ActivityRestModelSearchCriteria { Description = "cliente B" })).Activities.Single().Oid);
            Assert.Equal(eStatus.OK, (await cApi.MPCrmWeb.DeleteActivity(cSaved.Activity.Oid)).Status);
            Assert.Equal(eStatus.ACCESS_DENIED, (await m_cCloud.NewClient().MPCrmWeb.GetActivities(new ActivityRestModelSearchCriteria())).Status);
        }

        [Fact]
        public async Task LicenceCallsAreRefused()
        {
            ApiClient cApi = await m_cCloud.SignedIn();
            var cLicences = await cApi.MPLicenseWeb.Get(new LicenseRestModelSearchCriteria());
            Assert.Equal(eStatus.ACCESS_DENIED, cLicences.Status);
            Assert.Null(cLicences.Licenses);
            Assert.NotEqual(eStatus.OK, (await cApi.MPLicenseWeb.Save(new LicenseRestModel())).Status);
            Assert.NotEqual(eStatus.OK, (await m_cCloud.NewClient().RentaRo.LoginBySerial("SER-1")).Status);
        }

        [Fact]
        public async Task FailedCallsComeBackAsErrorResults()
        {
            var cApi = new ApiClient(new ApiClientSettings { RestUrl = "http://127.0.0.1:1/" });
            var cLogin = await cApi.RentaRo.Login(CloudFixture.USER, CloudFixture.PASSWORD);
            Assert.Equal(eStatus.Error, cLogin.Status);
            Assert.NotNull(cLogin.Error);

            var cProject = await (await m_cCloud.SignedIn()).MPProjectWeb.Save(new ProjectRestModel());
            Assert.Equal(eStatus.INVALID_INPUT, cProject.Status);
            Assert.Null(cProject.Project);
        }
    }
}
