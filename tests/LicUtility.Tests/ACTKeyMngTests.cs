using System;
using Microsoft.Win32;
using Xunit;

namespace LicUtility.Tests
{
    public class ACTKeyMngTests : IDisposable
    {
        private const string REG_ROOT = @"Software\LicUtilityTests";
        private readonly string m_csRegistration = REG_ROOT + @"\Registration" + Guid.NewGuid().ToString("N");
        private readonly string m_csFirstInstall = REG_ROOT + @"\FirstInstall" + Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(REG_ROOT, false);
        }

        [Fact]
        public void CrcIsCcittFalse()
        {
            string csCrc;
            Assert.True(new ACTKeyMng().CalcCRC("123456789", out csCrc));
            Assert.Equal("29B1", csCrc);
        }

        [Fact]
        public void CodeFieldsAreReadByPosition()
        {
            ACTKeyMng cMng = new ACTKeyMng();
            string csCodProd;
            long nScad;
            Assert.True(cMng.GetCodProdFromCodice("P1-U2-0-C3-M4-C5", out csCodProd));
            Assert.Equal("P1", csCodProd);
            Assert.True(cMng.GetDataScadFromCodice("P1-U2-45000-C3-M4-C5", out nScad));
            Assert.Equal(45000, nScad);

            Assert.False(cMng.GetCodProdFromCodice("P1-U2-0-C3", out csCodProd));
            Assert.False(cMng.GetDataScadFromCodice("P1-U2-XX-C3-M4-C5", out nScad));

            LicenseType eType;
            Assert.True(cMng.GetTypeAttivazioneFromCodice("P1-U2-0-C3-M4-C5", out eType));
            Assert.Equal(LicenseType.Full, eType);
            Assert.True(cMng.GetTypeAttivazioneFromCodice("P1-U2-45000-C3-M4-C5", out eType));
            Assert.Equal(LicenseType.Demo, eType);
        }

        [Fact]
        public void RegistryValuesRoundTripAndOldCodesAreWidened()
        {
            ACTKeyMng cMng = new ACTKeyMng(m_csRegistration, m_csFirstInstall);
            Assert.False(cMng.ExistKeysRegistro());
            Assert.True(cMng.SetKeysRegistro("IT", "123", "A-B-C-D", "001122334455"));

            string csNaz, csSerie, csCodice, csMac;
            Assert.True(cMng.ReadKeysRegistro(out csNaz, out csSerie, out csCodice, out csMac));
            Assert.Equal("IT", csNaz);
            Assert.Equal("123", csSerie);
            Assert.Equal("A-B-C-D-0-0", csCodice);
            Assert.Equal("001122334455", csMac);
        }

        [Fact]
        public void NothingRegisteredIsNotEnabled()
        {
            Assert.False(new ACTKeyMng(m_csRegistration, m_csFirstInstall).IsEnabled());
        }

        [Fact]
        public void ForgedCodeIsNotEnabled()
        {
            ACTKeyMng cMng = new ACTKeyMng(m_csRegistration, m_csFirstInstall);
            cMng.SetKeysRegistro("IT", "123", "1234-999-0-ABCD-5678-EF01", "001122334455");
            Assert.False(cMng.IsEnabled());
        }

        [Fact]
        public void ActivateLicenseChecksInputThenAsksTheService()
        {
            LicService.LicenseObj cLicense;
            string csMess;
            ACTKeyMng cMng = new ACTKeyMng();
            Assert.Equal(LicStatus.eStatus.INVALID_COD_CLIENTE, cMng.ActivateLicense(0, "PROD", out cLicense, out csMess));
            Assert.Equal(LicStatus.eStatus.STRING_REQUIRED, cMng.ActivateLicense(5, "", out cLicense, out csMess));

            using (StandIn cStandIn = new StandIn())
            {
                bool bRefused;
                try { bRefused = cMng.ActivateLicense(5, "PROD", out cLicense, out csMess) != LicStatus.eStatus.SUCCESS; }
                catch (Exception) { bRefused = true; }
                Assert.True(bRefused);
                Assert.Null(cLicense);
                Assert.True(cStandIn.Received("ExistLicenseByCodCliente_CodAttivProdotto"));
            }
        }
    }
}
