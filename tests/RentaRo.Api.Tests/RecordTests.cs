using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using RentaRo.Api.Apis.MPFormBuilderWeb;
using RentaRo.Api.Models;
using RentaRo.Api.Net.Models;
using Utility.Status;
using Xunit;

namespace RentaRo.Api.Tests
{
    public class RecordTests : IClassFixture<CloudFixture>
    {
        readonly CloudFixture m_cCloud;
        public RecordTests(CloudFixture cCloud) { m_cCloud = cCloud; }

        [Fact]
        public async Task ActivitiesAreSavedListedAndDeleted()
        {
            ApiClient cApi = await m_cCloud.SignedIn();
            var cSaved = await cApi.MPCrmWeb.SaveActivity(new ActivityRestModel { Title = "Sopralluogo", Description = "cantiere A" });
            Assert.Equal(eStatus.OK, cSaved.Status);
            Assert.True(cSaved.Activity.Oid > 0);

            var cFound = await cApi.MPCrmWeb.GetActivities(new ActivityRestModelSearchCriteria { Description = "cantiere A" });
            Assert.Equal(eStatus.OK, cFound.Status);
            Assert.Equal("Sopralluogo", Assert.Single(cFound.Activities).Title);

            Assert.Equal(eStatus.OK, (await cApi.MPCrmWeb.DeleteActivity(cSaved.Activity.Oid)).Status);
            Assert.Empty((await cApi.MPCrmWeb.GetActivities(new ActivityRestModelSearchCriteria { Description = "cantiere A" })).Activities);
        }

        [Fact]
        public async Task RecordsNeedASignedInVisitor()
        {
            ApiClient cApi = m_cCloud.NewClient();
            var cFound = await cApi.MPCrmWeb.GetActivities(new ActivityRestModelSearchCriteria());
            Assert.Equal(eStatus.ACCESS_DENIED, cFound.Status);
            Assert.Null(cFound.Activities);
        }

        [Fact]
        public async Task ProductIsFoundByCodeWithItsAttachmentsExtDataAndDownloadLinks()
        {
            ApiClient cApi = await m_cCloud.SignedIn();
            var cProduct = new ProductRestModel { Code = "intent-prodoc", Name = "Intents" };
            cProduct.Attachments.Add(new AttachmentRestModel { FileName = "intents_it_IT.json", HyperLink = "files/intents_it_IT.json", HashCode = "h1" });
            var cSaved = await cApi.MPProductWeb.Save(cProduct);
            Assert.Equal(eStatus.OK, cSaved.Status);
            int nOid = cSaved.Product.Oid;

            var cFound = await cApi.MPProductWeb.Get(new ProductRestModelSearchCriteria { Code = "intent-prodoc", Take = 1, From = 0 });
            Assert.Equal(1, cFound.Total);
            Assert.Equal("intents_it_IT.json", cFound.Products.Single().Attachments.Single().FileName);

            Assert.Equal(nOid, (await cApi.MPProductWeb.GetProductExt(nOid)).ProductExtData.ProductOid);
            Assert.Equal(eStatus.SystemError, (await cApi.MPProductWeb.GetProductExt(nOid + 1000)).Status);

            var cLink = await cApi.MPProductWeb.SaveProductDownloadLink(new ProductDownloadLinkRestModel { ProductOid = nOid, Link = "https://downloads.example/setup.zip" });
            Assert.Equal(eStatus.OK, cLink.Status);
            Assert.Equal("https://downloads.example/setup.zip", (await cApi.MPProductWeb.GetProductDownloadLinks(nOid)).DownloadLinks.Single().Link);
            Assert.Equal(1, (await cApi.MPProductWeb.GetProductDownloadLinks(new ProductDownloadLinkRestModelSearchCriteria { ProductOid = nOid })).Total);

            Assert.Equal(eStatus.OK, (await cApi.MPProductWeb.Delete(new List<int> { nOid })).Status);
            Assert.Empty((await cApi.MPProductWeb.Get(new ProductRestModelSearchCriteria { Code = "intent-prodoc" })).Products);
        }

        [Fact]
        public async Task CategoriesAndPersonRowsAreKept()
        {
            ApiClient cApi = await m_cCloud.SignedIn();
            var cCategory = await cApi.MPProductWeb.SaveCategory(new CategoryRestModel { Name = "Rilievi" });
            Assert.Equal(eStatus.OK, cCategory.Status);
            Assert.Contains((await cApi.MPProductWeb.GetCategories(new CategoryRestModelSearchCriteria { Name = "Rilievi" })).Categories, c => c.Oid == cCategory.Category.Oid);

            var cRow = await cApi.MPProductWeb.SaveProductPersonRow(new ProductPersonRowRestModel { ProductOid = 7, PersonOid = cApi.Visitor.Oid });
            var cRows = await cApi.MPProductWeb.GetProductPersonRows(new ProductPersonRowRestModelSearchCriteria { PersonOid = cApi.Visitor.Oid });
            Assert.Equal(cRow.ProductPersonRow.Oid, cRows.ProductPersonRows.Single().Oid);
            Assert.Equal(eStatus.OK, (await cApi.MPProductWeb.DeleteProductPersonRows(new List<int> { cRow.ProductPersonRow.Oid })).Status);
        }

        [Fact]
        public async Task PricingRowsKeepTheAskedLevelOfChapters()
        {
            // Pricing list 1: chapters 101 and 102 at the root, 103 and 104 under 101.
            var cStore = m_cCloud.Server.Store;
            cStore.Save("Pricing", JObject.FromObject(new { Oid = 1, Name = "Prezzario 2024" }));
            foreach (var cRow in new[] { new { Oid = 101, IDPAR = 0, Code = "A", Description = "Scavi" }, new { Oid = 102, IDPAR = 0, Code = "B", Description = "Murature" },
                                         new { Oid = 103, IDPAR = 101, Code = "A.1", Description = "Scavo a sezione" }, new { Oid = 104, IDPAR = 101, Code = "A.2", Description = "Scavo di sbancamento" } })
            {
                JObject cRecord = JObject.FromObject(cRow);
                cRecord["PricingOid"] = 1;
                cStore.Save("PricingChapter", cRecord);
            }
            ApiClient cApi = await m_cCloud.SignedIn();

            Assert.Equal("Prezzario 2024", (await cApi.MPPricingWeb.Get(new PricingBaseRestModelSearchCriteria { Oid = 1 })).Pricings.Single().Name);
            var cRoots = await cApi.MPPricingWeb.GetRows(new PricingRowRestModelSearchCriteria { PricingOid = 1, ParentIsNull = true });
            Assert.Equal(new[] { 101, 102 }, cRoots.Chapters.Select(c => c.Oid));
            var cChildren = await cApi.MPPricingWeb.GetRows(new PricingRowRestModelSearchCriteria { PricingOid = 1, ParentOid = 101 });
            Assert.Equal(new[] { 103, 104 }, cChildren.Chapters.Select(c => c.Oid));
            var cOne = await cApi.MPPricingWeb.GetRows(new PricingRowRestModelSearchCriteria { PricingOid = 1, Oid = 104, ParentOid = 999 });
            Assert.Equal(104, cOne.Chapters.Single().Oid);

            Assert.Equal(new[] { 103, 104 }, (await cApi.MPPricingWeb.SearchVoices(new PricingSearchRestModel { PricingOid = 1, Text = "scav" })).Chapters.Select(c => c.Oid));
            Assert.Equal(3, (await cApi.MPPricingWeb.Search(new PricingSearchRestModel { PricingOid = 1, Text = "scav" })).Total);
        }

        [Fact]
        public async Task RemoteAccessRegistersCloudAndDeployment()
        {
            ApiClient cApi = await m_cCloud.SignedIn();
            var cAccess = await cApi.MPCloudWeb.RemoteAccess("operatore", "pw", "https://cloud-a.example/deploy/site1");
            Assert.Equal(eStatus.Success, cAccess.Status);
            Assert.Contains((await cApi.MPCloudWeb.Get(new CloudRestModelSearchCriteria())).Clouds, c => c.Oid == cAccess.CloudOid && c.Url == "https://cloud-a.example");
            Assert.Contains((await cApi.MPCloudWeb.Get(new CloudDeploymentRestModelSearchCriteria())).Deployments, d => d.CloudOid == cAccess.CloudOid);
            Assert.Equal(eStatus.INVALID_INPUT, (await cApi.MPCloudWeb.RemoteAccess("", "pw", "not a url")).Status);
        }

        [Fact]
        public async Task FileGoesUpThroughThePresignedUrlAndIsShared()
        {
            ApiClient cApi = await m_cCloud.SignedIn();
            var cUrl = await cApi.MPAttachmentWeb.PresignedUploadUrlS3("rilievo 1.png", "P1", "image/png");
            Assert.Equal(eStatus.SUCCESS, cUrl.Status);
            Assert.Equal(eStatus.NO_ITEM_FIND, (await cApi.MPAttachmentWeb.ConfirmUploadS3(new AttachmentConfirmUploadS3Request { FileKey = cUrl.Response.FileKey })).Status);

            using (var cHttp = new HttpClient())
            {
                (await cHttp.PutAsync(cUrl.Response.Url, new ByteArrayContent(Encoding.ASCII.GetBytes("PNGDATA")))).EnsureSuccessStatusCode();
                var cShare = await cApi.MPAttachmentWeb.ConfirmUploadS3(new AttachmentConfirmUploadS3Request { FileKey = cUrl.Response.FileKey, ValidityHours = 2 });
                Assert.Equal(eStatus.SUCCESS, cShare.Status);
                Assert.Equal("PNGDATA", await cHttp.GetStringAsync(cShare.Response.ShareUrl));
            }
        }

        [Fact]
        public void FormBuilderUrlsCarryTheFormAndData()
        {
            Assert.Equal("admin/MPFormBuilderWeb/Form/Show?nOid=5&nDataOid=0&embedded=True", ApiRequests.GenerateShowUrl(5, 0, true));
            Assert.Equal("admin/MPFormBuilderWeb/Form/Edit?nOid=5&embedded=False", ApiRequests.GenerateEditUrl(5, false));
        }

        [Fact]
        public void UploadedFileNamesAreCleaned()
        {
            Assert.Equal(eStatus.SUCCESS, AttachmentRestModel.SecureFileName("Foto cantiere (1).JPG", out string csPhoto).Status);
            Assert.Equal("Fotocantiere1.JPG", csPhoto);
            AttachmentRestModel.SecureFileName("run me.exe", out string csExe);
            Assert.Equal("runme.exe.txt", csExe);
            AttachmentRestModel.SecureFileName("abcdef.pdf", out string csShort, 3);
            Assert.Equal("abc.pdf", csShort);
            Assert.Equal(eStatus.BadRequest, AttachmentRestModel.SecureFileName("", out _).Status);
        }
    }
}
