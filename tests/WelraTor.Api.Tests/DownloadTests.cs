using System;
using System.IO;
using System.Threading.Tasks;
using Utility.Status;
using WelraTor.Api.Managers;
using Xunit;

namespace WelraTor.Api.Tests
{
    public class DownloadTests : IClassFixture<CloudFixture>
    {
        readonly CloudFixture m_cCloud;
        public DownloadTests(CloudFixture cCloud) { m_cCloud = cCloud; }

        [Fact]
        public async Task DownloadOfAMissingFile_FailsAndLeavesTheLocalFile()
        {
            string csLocal = Path.GetTempFileName();
            try
            {
                File.WriteAllText(csLocal, "copia locale");
                var cResult = await RESTManager.DownloadFileAsync(m_cCloud.Server.BaseUrl.TrimEnd('/') + "/files/mancante.bin", csLocal);

                Assert.NotEqual(eStatus.OK, cResult.Status);
                Assert.Equal("copia locale", File.ReadAllText(csLocal));
            }
            finally { File.Delete(csLocal); }
        }
    }
}
