using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using RentaRo.Api.Models;
using RentaRo.Api.Net.Models;
using Utility.Status;
using Xunit;

namespace RentaRo.Api.Tests
{
    public class CdeTests : IClassFixture<CloudFixture>
    {
        readonly CloudFixture m_cCloud;
        readonly string m_csKey;
        public CdeTests(CloudFixture cCloud) { m_cCloud = cCloud; m_csKey = cCloud.Server.ServiceKey; }

        [Fact]
        public async Task ProjectFolderAndTwoStepUploadMakeTheStructure()
        {
            var cCde = m_cCloud.NewClient().MPCDEWeb;
            var cProject = (await cCde.MicroServiceSaveProject(new CDEProjectRestModel { Name = "Ponte" }, m_csKey)).CDEProject;
            var cFolder = (await cCde.MicroServiceSaveFolder(new CDEFolderRestModel { Name = "Rilievi", ProjectOid = cProject.Oid }, m_csKey)).CDEFolder;
            Assert.Equal("Ponte", (await cCde.MicroServiceGetProject(cProject.Oid, m_csKey)).CDEProject.Name);

            var cInit = await cCde.MicroServiceInitUploadItem(new CDEItemRestModel { Name = "nuvola.las", ProjectOid = cProject.Oid, FolderOid = cFolder.Oid }, new CDEComponentRestModel { Name = "part1" }, m_csKey);
            Assert.Equal(eStatus.Success, cInit.Status);
            Assert.Equal("part1", cInit.CDEComponents.Single().Name);
            Assert.False(cInit.CDEItem.IsProcessed);
            Assert.Equal(eStatus.FILE_NOT_FOUND, (await cCde.MicroServiceCompleteUploadItem(cInit.CDEHandler.Oid, m_csKey)).Status);

            using (var cHttp = new HttpClient())
                (await cHttp.PutAsync(cInit.CDECredential["Url"], new ByteArrayContent(Encoding.ASCII.GetBytes("LASF")))).EnsureSuccessStatusCode();
            var cDone = await cCde.MicroServiceCompleteUploadItem(cInit.CDEHandler.Oid, m_csKey);
            Assert.True(cDone.CDEItem.IsProcessed);
            Assert.Equal(eStatus.NO_ITEM_FIND, (await cCde.MicroServiceGetHandler(cInit.CDEHandler.Oid, m_csKey)).Status);

            Assert.Equal(cDone.CDEItem.Oid, (await cCde.MicroServiceItems(new CDEItemRestModelSearchCriteria { FolderOid = cFolder.Oid }, m_csKey)).CDEItems.Single().Oid);
            Assert.Equal(cFolder.Oid, (await cCde.MicroServiceFolders(new CDEFolderRestModelSearchCriteria { Name = "Rilievi" }, m_csKey)).CDEFolders.Single().Oid);

            var cStructure = (await cCde.MicroServiceProjectStructure(cProject.Oid, m_csKey)).CDEProject;
            Assert.Contains("nuvola.las", cStructure.Structure);
            var cPublished = await cCde.MicroServiceProjectPublish(cStructure.PathStructure, m_csKey);
            Assert.True(cPublished.CDEProject.IsPublished);
        }

        [Fact]
        public async Task RolledBackUploadLeavesNoItem()
        {
            var cCde = m_cCloud.NewClient().MPCDEWeb;
            var cInit = await cCde.MicroServiceInitUploadItemLayer(new CDEItemRestModel { Name = "layer.dxf" }, m_csKey);
            Assert.Equal(eStatus.Success, (await cCde.MicroServiceRollbackUploadItemLayer(cInit.CDEHandler.Oid, m_csKey)).Status);
            Assert.Equal(eStatus.NO_ITEM_FIND, (await cCde.MicroServiceGetItem(cInit.CDEItem.Oid, m_csKey)).Status);
        }

        [Fact]
        public async Task ItemIsSharedAndUnshared()
        {
            var cCde = m_cCloud.NewClient().MPCDEWeb;
            var cInit = await cCde.MicroServiceInitUploadItem(new CDEItemRestModel { Name = "tavola.pdf" }, null, m_csKey);
            var cShare = await cCde.MicroServiceShare(cInit.CDEItem.Oid, CDEShareRestModel.ETypeShareClass.ITEM, CDEShareRestModel.ETypeUrlClass.PUBLIC, m_csKey);
            Assert.Equal(cInit.CDEItem.Oid, cShare.CDEShare.ItemOid);
            Assert.Contains(cShare.CDEShare.Token, cShare.CDEShare.Url);
            Assert.Equal(eStatus.Success, (await cCde.MicroServiceShareRemove(cShare.CDEShare.Oid, m_csKey)).Status);
            Assert.Equal(eStatus.NO_ITEM_FIND, (await cCde.MicroServiceShareRemove(cShare.CDEShare.Oid, m_csKey)).Status);
        }

        [Fact]
        public async Task SpeechUploadIsTakenAsMultipartForm()
        {
            var cResult = await m_cCloud.NewClient().MPCDEWeb.MicroServiceSpeechToText(Encoding.ASCII.GetBytes("RIFFWAVE"), "nota.wav", "it", m_csKey);
            Assert.Equal(eStatus.Success, cResult.Status);
            Assert.Equal(8, (int)cResult.Result["Size"]);
            Assert.Equal("it", (string)cResult.Result["Lang"]);
        }

        [Fact]
        public async Task WrongServiceKeyAndLicenceInfoAreRefused()
        {
            var cCde = m_cCloud.NewClient().MPCDEWeb;
            var cProject = await cCde.MicroServiceSaveProject(new CDEProjectRestModel { Name = "X" }, "wrong-key");
            Assert.Equal(eStatus.ACCESS_DENIED, cProject.Status);
            Assert.Null(cProject.CDEProject);
            Assert.Equal(eStatus.ACCESS_DENIED, (await cCde.MicroServiceLicenseInfo(m_csKey)).Status);
        }
    }
}
