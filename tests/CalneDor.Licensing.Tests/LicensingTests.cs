using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using CalneDor.Core;
using CalneDor.Licensing.Services;
using CalneDor.Licensing.Services.Update;
using CalneDorUpdateServer;
using Xunit;

namespace CalneDor.Licensing.Tests
{
    public class LicensingTests
    {
        [Fact]
        public void CheckLicenseRefusesWithoutAnInstalledLicense()
        {
            Assert.False(File.Exists(ProductLicense.GetPath(Checks.LicenseDirectoryName, Checks.LicensedProductId)));

            Assert.Throws<LicensingException>(() => Checks.CheckLicense(ProductLicense.DefaultTrialPeriod));
            var exception = Assert.Throws<LicensingException>(() => Checks.CheckLicense(LicenseFeature.AdvancedImaging));
            Assert.Contains("AdvancedImaging", exception.Message);
        }

        [Fact]
        public void FromFileRefusesAFileThatIsNotAnEncryptedLicense()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ProductLicense.FileExtension);
            // 64 bytes that are not a 3DES-encrypted license (a whole number of cipher blocks).
            File.WriteAllText(path, "<License><SerialNumber>FREE</SerialNumber></License>".PadRight(64));
            try
            {
                Assert.Throws<LicensingException>(() => ProductLicense.FromFile(path));
            }
            finally
            {
                File.Delete(path);
            }

            Assert.Throws<PreconditionFailedException>(() => ProductLicense.FromFile(path));
        }

        [Fact]
        public void LicenseFieldsAreValidatedByTheirRules()
        {
            Assert.True(ProductLicense.IsValidSerialNumber("ABCD1234EFGH5678"));
            Assert.True(ProductLicense.IsValidSerialNumber(ProductLicense.SerialNumberTrial));
            Assert.False(ProductLicense.IsValidSerialNumber(ProductLicense.SerialNumberFree, true, true));
            Assert.False(ProductLicense.IsValidSerialNumber("abcd1234efgh5678"));
            Assert.True(ProductLicense.IsValidSerialNumber("abcd1234efgh5678", false));
            Assert.Equal("ABCD1234EFGH5678", ProductLicense.NormalizeSerialNumber("abcd-1234-efgh-5678"));
            Assert.Null(ProductLicense.NormalizeSerialNumber("abcd-1234"));

            Assert.True(ProductLicense.IsValidProductId("calnedor-base"));
            Assert.False(ProductLicense.IsValidProductId("CalneDor"));
            Assert.True(ProductLicense.IsValidActivationKey(new string('0', 40)));
            Assert.False(ProductLicense.IsValidActivationKey(new string('0', 32)));
            Assert.True(ProductLicense.IsValidTimestamp(Conversions.DateTimeToTimestamp(DateTime.UtcNow)));
            Assert.False(ProductLicense.IsValidTimestamp(Conversions.DateTimeToTimestamp(DateTime.UtcNow.AddHours(1))));

            string path = ProductLicense.GetPath("CalneDor", "calnedor");
            Assert.EndsWith(Path.Combine("CalneDor", "Licensecalnedor.dat"), path);
        }

        [Fact]
        public void ProductVersionsParseAndOrder()
        {
            ProductVersion version = ProductVersion.Parse(" 1. 2 .3");
            ProductVersion parsed;

            Assert.Equal(new ProductVersion(1, 2, 3), version);
            Assert.Equal(4295098371L, version.ToInt64());
            Assert.Equal(version, ProductVersion.FromInt64(version.ToInt64()));
            Assert.True(ProductVersion.Parse("1.10.0") > ProductVersion.Parse("1.9.9"));
            Assert.False(ProductVersion.TryParse("1.2", out parsed));
            Assert.True(parsed.IsEmpty);
            Assert.Throws<FormatException>(() => ProductVersion.Parse("1.2.x"));
        }

        [Fact]
        public void ServerSettingsRoundTripThroughXml()
        {
            var server = new Server("main", "127.0.0.1:8080", "user", "secret", "support@example.org", "/scripts/");
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text))
                server.ToXml(writer);
            var document = new XmlDocument();
            document.LoadXml(text.ToString());

            Server copy = Server.FromXml(document.DocumentElement);

            Assert.Equal("127.0.0.1:8080", copy.HostName);
            Assert.Equal("secret", copy.Credentials.Password);
            Assert.Equal("/scripts/check_update.php", copy.GetScriptPath(Server.ScriptCheckUpdate));
        }

        [Fact]
        public void ScriptRequestsAndResponsesAreEncodedAsXml()
        {
            string request = ScriptUtils.EncodeRequest(new Dictionary<string, string> { { "product_id", "calnedor" } });
            int code;
            string message;
            Dictionary<string, string> response;

            ScriptUtils.ParseResponse("<response><errorcode>7</errorcode><errormessage>No.</errormessage><a>b</a></response>", out code, out message, out response);

            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?><request><product_id>calnedor</product_id></request>", request);
            Assert.Equal(7, code);
            Assert.Equal("No.", message);
            Assert.Equal("b", response["a"]);
            Assert.Throws<ScriptException>(() => ScriptUtils.ParseResponse("<answer />", out code, out message, out response));
        }

        [Fact]
        public void CheckUpdateAsksTheServerForTheNewestVersion()
        {
            using (var updateServer = new UpdateServer())
            {
                updateServer.SetProduct("calnedor", "1.3.0", "http://127.0.0.1/download/calnedor-1.3.0.zip");
                var server = new Server("local", updateServer.HostName, "", "", "support@example.org", UpdateServer.ScriptPath);

                UpdateCheckResultInfo newer = UpdateService.CheckUpdate(server, "calnedor", new ProductVersion(1, 2, 9));
                UpdateCheckResultInfo same = UpdateService.CheckUpdate(server, "calnedor", new ProductVersion(1, 3, 0));
                UpdateCheckResultInfo unknown = UpdateService.CheckUpdate(server, "other-product", new ProductVersion(1, 0, 0));

                Assert.Equal(UpdateCheckResult.NewVersionIsAvailable, newer.Result);
                Assert.Equal(new ProductVersion(1, 3, 0), newer.VersionNew);
                Assert.Equal("http://127.0.0.1/download/calnedor-1.3.0.zip", newer.DownloadUrl);
                Assert.Equal(UpdateCheckResult.NoUpdate, same.Result);
                Assert.Equal(UpdateCheckResultInfo.Skipped, unknown);
                Assert.Throws<UpdateException>(() => UpdateService.CheckUpdate(server, "calnedor", new ProductVersion(2, 0, 0)));
            }
        }

        [Fact]
        public void QuietUpdateChecksFollowThePeriod()
        {
            using (var updateServer = new UpdateServer())
            {
                updateServer.SetProduct("calnedor", "1.3.0", "");
                var server = new Server("local", updateServer.HostName, "", "", "", UpdateServer.ScriptPath);
                DateTime now = DateTime.UtcNow;
                var installed = new ProductVersion(1, 0, 0);

                UpdateCheckResultInfo firstRun = UpdateService.CheckUpdate(server, now, now.AddDays(-100), UpdateCheckPeriod.EveryDay, "calnedor", installed, true, true);
                UpdateCheckResultInfo notDue = UpdateService.CheckUpdate(server, now, now.AddDays(-7), UpdateCheckPeriod.EveryWeek, "calnedor", installed, false, true);
                UpdateCheckResultInfo due = UpdateService.CheckUpdate(server, now, now.AddDays(-8), UpdateCheckPeriod.EveryWeek, "calnedor", installed, false, true);

                Assert.Equal(UpdateCheckResult.Skipped, firstRun.Result);
                Assert.Equal(UpdateCheckResult.Skipped, notDue.Result);
                Assert.Equal(UpdateCheckResult.NewVersionIsAvailable, due.Result);
                Assert.Equal(1, updateServer.RequestCount);
            }
        }
    }
}
