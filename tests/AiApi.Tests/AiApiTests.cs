using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using AiApi.Api.Ai.Request;
using AiApi.Api.Ai.Result;
using AiApi.Net.Api.Ai.Request;
using AiApi.Net.Api.Request;
using CloudServices;
using Utility.Status;
using Xunit;

namespace AiApi.Tests
{
    /// <summary>The local AI service stand-in, started in-process on a free port of 127.0.0.1.</summary>
    public sealed class AiFixture : IDisposable
    {
        public const string USER = "luca", PASSWORD = "ai-pass";
        public StandInServer Server { get; } = new StandInServer();
        public AiFixture() { Server.AddUser(USER, PASSWORD); Server.Start(); }
        public AiApiClient NewClient() => new AiApiClient(new AiApiClientSettings { RestUrl = Server.BaseUrl, Timeout = 30 });

        /// <summary>Login, then the token is handed to the REST manager as the callers do.</summary>
        public async Task<AiApiClient> SignedIn()
        {
            AiApiClient cAi = NewClient();
            AiLoginResult cLogin = await cAi.Ai.Login(new AiLoginRequest { Username = USER, Password = PASSWORD });
            Assert.Equal(eStatus.OK, cLogin.Status);
            cAi.RestManager.AddJWTToken(cLogin.JWTToken);
            return cAi;
        }

        public void Dispose() => Server.Dispose();
    }

    public class AiApiTests : IClassFixture<AiFixture>
    {
        readonly AiFixture m_cAi;
        public AiApiTests(AiFixture cAi) { m_cAi = cAi; }

        static byte[] Png(int nWidth, int nHeight)
        {
            using (var cBitmap = new Bitmap(nWidth, nHeight))
            using (var cStream = new MemoryStream())
            {
                cBitmap.Save(cStream, ImageFormat.Png);
                return cStream.ToArray();
            }
        }

        [Fact]
        public async Task LoginGivesATokenAndTheLicenceIsUnpaid()
        {
            AiApiClient cAi = m_cAi.NewClient();
            Assert.Equal(eStatus.INVALID_LOGIN, (await cAi.Ai.Login(new AiLoginRequest { Username = AiFixture.USER, Password = "x" })).Status);
            Assert.Equal(eStatus.ACCESS_DENIED, (await cAi.Ai.License()).Status);

            cAi = await m_cAi.SignedIn();
            AiLicenseResult cLicence = await cAi.Ai.License();
            Assert.Equal(eStatus.OK, cLicence.Status);
            Assert.False(cLicence.HasLicense);
            Assert.True(cLicence.IsExpire);
            Assert.Equal(0, cLicence.CreditsFree);
        }

        [Fact]
        public async Task VersionIsTheServiceVersion()
        {
            AiApiClient cAi = await m_cAi.SignedIn();
            var cVersion = await cAi.Ai.Version();
            Assert.Equal(eStatus.OK, cVersion.Status);
            Assert.Equal("CloudServices stand-in 1.0", (string)cVersion.Result["Version"]);
        }

        [Fact]
        public async Task EditedImageIsStoredAndMeasured()
        {
            AiApiClient cAi = await m_cAi.SignedIn();
            byte[] cPng = Png(7, 5);
            AiEditImageResult cEdit = await cAi.Ai.AiEditImagePost(new AiEditImageRequest { ImageBase64 = Convert.ToBase64String(cPng), Extension = "png", Prompt = "cielo azzurro" });
            Assert.Equal(eStatus.OK, cEdit.Status);
            Assert.Equal(7, cEdit.AiResolutionImageResult.Width);
            Assert.Equal(5, cEdit.AiResolutionImageResult.Height);
            Assert.Equal(cPng.Length, cEdit.Size);
            Assert.Equal("cielo azzurro", cEdit.Prompt);
            using (var cHttp = new HttpClient())
                Assert.Equal(cPng, await cHttp.GetByteArrayAsync(cEdit.ImageUrl));

            var cV2 = await cAi.Ai.AiEditImagePostV2(new AiEditImagesRequest { Image = new AiMediaRequest { Content = cEdit.ImageUrl, MediaSourceType = eAiMediaSourceType.URL, ContentType = "image/png" } });
            Assert.Equal(7, cV2.AiResolutionImageResult.Width);
            Assert.Equal(eStatus.INVALID_INPUT, (await cAi.Ai.AiEditImagePost(new AiEditImageRequest { ImageBase64 = Convert.ToBase64String(Encoding.ASCII.GetBytes("not an image")) })).Status);
        }

        [Fact]
        public async Task TextIsTranslatedAndMessagesAnswered()
        {
            AiApiClient cAi = await m_cAi.SignedIn();
            AiTranslationResult cText = await cAi.Ai.AiTranslateTextPost(new AiTranslationRequest { Text = "ciao", LangInput = "it", LangOutput = "it" });
            Assert.Equal("ciao", cText.OutputText);
            Assert.Equal("it", cText.OutputLang);

            AiChatMessageResult cReply = await cAi.Ai.AiChatSendMessagePost(new AiMessageRequest { Message = "quanti metri", OutputLang = "it", InstructionForOutput = { "breve" } });
            Assert.Equal(eStatus.OK, cReply.Status);
            Assert.Equal(2, cReply.TokenInput);
            Assert.Contains("breve", cReply.MessageOutput);
            Assert.NotNull((string)(await cAi.Ai.Version()).Result["Version"]);
        }

        [Fact]
        public async Task InteractiveChatStartsGrowsRevertsAndRenders()
        {
            AiApiClient cAi = await m_cAi.SignedIn();
            var cStart = new AiGenerateDocumentRequest { Prompt = "Relazione tecnica", ChatName = "Relazione" };
            cStart.GeneralContext.Add(AiContextRequest.FromMarkdown("Norme UNI", "Norme"));
            AiChatStepResult cFirst = await cAi.AiInteractionChat.Start(cStart);
            Assert.Equal(eStatus.OK, cFirst.Status);
            Assert.Equal(1, cFirst.Step.Version);
            Assert.Contains("Norme UNI", cFirst.Step.Document);

            var cHistory = new AiChatHistoryRequest { ChatId = cFirst.ChatId, Steps = { cFirst.Step } };
            AiChatStepResult cSecond = await cAi.AiInteractionChat.Send(new AiChatMessageRequest { Message = "Aggiungi le conclusioni", History = cHistory });
            Assert.Equal(2, cSecond.Step.Version);
            Assert.EndsWith("Aggiungi le conclusioni\n", cSecond.Step.Document);
            cHistory.Steps.Add(cSecond.Step);

            Assert.Equal(cFirst.Step.Document, (await cAi.AiInteractionChat.Revert(new AiChatRevertRequest { History = cHistory, Version = 1 })).Step.Document);
            Assert.Equal(eStatus.NO_ITEM_FIND, (await cAi.AiInteractionChat.Revert(new AiChatRevertRequest { History = cHistory, Version = 9 })).Status);

            AiChatRenderResult cLatest = await cAi.AiInteractionChat.Render(new AiChatRenderRequest { History = cHistory, Format = eAiOutputFormat.WebSite });
            Assert.Equal(2, cLatest.Version);
            Assert.Contains("conclusioni", Encoding.UTF8.GetString(cLatest.DocumentContent));
            AiChatRenderResult cBeta = await cAi.AiInteractionChat.RenderBeta(new AiChatRenderRequest { History = cHistory, Version = 1 });
            Assert.True(cBeta.LayoutComputed);
            Assert.DoesNotContain("conclusioni", Encoding.UTF8.GetString(cBeta.DocumentContent));
        }

        [Fact]
        public async Task AgentSummarisesPromptsAndMedia()
        {
            AiApiClient cAi = await m_cAi.SignedIn();
            var cRequest = new AiChatAgentRequest { Prompt = { "Verifica", "le quote" } };
            cRequest.Media.Add(new AiMediaRequest { Identifier = "m1", MediaType = eAiMediaType.IMAGE, Description = "pianta" });
            cRequest.GeneralContext.Add(AiContextRequest.FromText("testo", "Capitolato"));
            AiChatAgentResult cAgent = await cAi.AiInteractionChat.Agent(cRequest);
            Assert.Equal("Verifica le quote", cAgent.Summary);
            Assert.Equal("pianta", cAgent.Media.Single().Description);
            Assert.Equal("Capitolato", cAgent.Suggestions.Single().Title);
            Assert.Contains("No prompt", (await cAi.AiInteractionChat.Agent(new AiChatAgentRequest())).Warnings.Single());
        }

        [Fact]
        public async Task FailedCallsComeBackAsErrorResults()
        {
            var cAi = new AiApiClient(new AiApiClientSettings { RestUrl = "http://127.0.0.1:1/", Timeout = 5 });
            AiLoginResult cLogin = await cAi.Ai.Login(new AiLoginRequest { Username = "a", Password = "b" });
            Assert.Equal(eStatus.REST_ERROR, cLogin.Status);
            Assert.Equal(eStatus.REST_ERROR, (await cAi.Ai.License()).Status);

            AiChatStepResult cSend = await (await m_cAi.SignedIn()).AiInteractionChat.Send(new AiChatMessageRequest { Message = "x" });
            Assert.Equal(eStatus.NO_ITEM_FIND, cSend.Status);
            Assert.Null(cSend.Step);
        }
    }
}
