using System;
using Microsoft.Win32;
using RalleRix.License.Managers;
using RalleRix.License.Models;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalleRix.License.Tests
{
    public class PDLicenseMngrTests : IDisposable
    {
        private const string REG_ROOT = @"Software\RalleRixLicenseTests";
        private readonly string m_csSavedMail;
        private readonly string m_csSavedToken;

        public PDLicenseMngrTests()
        {
            // Keep whatever login the user saved under the shared key.
            using (RegistryKey cKey = Registry.CurrentUser.OpenSubKey(PDLicenseMngr.ANLIC_KEY))
            {
                m_csSavedMail = cKey?.GetValue(PDLicenseMngr.KEY_QMAIL) as string;
                m_csSavedToken = cKey?.GetValue(PDLicenseMngr.KEY_QTOKEN) as string;
            }
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(REG_ROOT, false);
            if (m_csSavedMail == null && m_csSavedToken == null)
            {
                using (RegistryKey cKey = Registry.CurrentUser.OpenSubKey(PDLicenseMngr.ANLIC_KEY, true))
                {
                    cKey?.DeleteValue(PDLicenseMngr.KEY_QMAIL, false);
                    cKey?.DeleteValue(PDLicenseMngr.KEY_QTOKEN, false);
                }
            }
            else
                new PDLicenseMngr(new PDLicenseContext()).RegSetUsernameAndPassword(m_csSavedMail, PDUtilities.Base64Decode(m_csSavedToken));
        }

        private static PDLicenseContext Context()
        {
            return new PDLicenseContext
            {
                ProgramName = "ProVec",
                ActivationCode = "6013",
                FileRegFirstInstall = REG_ROOT + @"\DataInst",
                FileRegProgram = REG_ROOT + @"\CurrentVersion",
                SaveInRegistry = true
            };
        }

        /// <summary>
        /// The check refuses when it answers anything but true or fails (under Mono the method
        /// cannot even be compiled, as it names the WPF login window: WPF is not there).
        /// </summary>
        private static bool Refused(Func<bool?> fnCheck)
        {
            try { return fnCheck() != true; }
            catch (Exception) { return true; }
        }

        [Fact]
        public void VerifyRefusesWithoutActivation()
        {
            Assert.True(Refused(() => new PDLicenseMngr(new PDLicenseContext { ProgramName = "ProVec" }).PDVerifyLicenseAsync().Result));

            // Local activation refused, the saved login refused by the cloud, and the login
            // window cannot open here: the result is a refusal either way.
            new PDLicenseMngr(Context()).RegSetUsernameAndPassword("user@mail.example", "secret");
            Assert.True(Refused(() => new PDLicenseMngr(Context()).PDVerifyLicenseAsync().Result));
        }

        [Fact]
        public void CloudActivationIsRefused()
        {
            PDLicenseMngr cMngr = new PDLicenseMngr(Context());
            Assert.False(cMngr.ActiveProgramAsync("user@mail.example", " secret ").Result);
            Assert.False(string.IsNullOrEmpty(cMngr.LastError));
            Assert.Null(Registry.CurrentUser.OpenSubKey(Context().FileRegProgram));
        }

        [Fact]
        public void LoginIsSavedWithAnEncodedToken()
        {
            PDLicenseMngr cMngr = new PDLicenseMngr(Context());
            Assert.True(cMngr.RegSetUsernameAndPassword("user@mail.example", "pässword"));
            Assert.Equal("user@mail.example", cMngr.RegGetEmail());
            Assert.Equal("pässword", cMngr.RegGetPassword());
            using (RegistryKey cKey = Registry.CurrentUser.OpenSubKey(PDLicenseMngr.ANLIC_KEY))
                Assert.Equal(PDUtilities.Base64Encode("pässword"), cKey.GetValue(PDLicenseMngr.KEY_QTOKEN));
        }

        [Fact]
        public void BrokenTokenDecodesToNothing()
        {
            Assert.Equal(string.Empty, PDUtilities.Base64Decode("%%%"));
            Assert.Equal(string.Empty, PDUtilities.Base64Decode(null));
        }
    }
}
