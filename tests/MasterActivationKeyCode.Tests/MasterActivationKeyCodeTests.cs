using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MasterActivationKeyCode.Tests
{
    public class MasterActivationKeyCodeTests : IDisposable
    {
        private const string REG_ROOT = @"Software\MasterActivationKeyCodeTests";
        private readonly string m_csRegistration = REG_ROOT + @"\Registration" + Guid.NewGuid().ToString("N");
        private readonly string m_csFirstInstall = REG_ROOT + @"\FirstInstall" + Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(REG_ROOT, false);
        }

        /// <summary>Runs fnAct on the UI thread while a timer hands every open form except the
        /// ones already open to fnOnForm (dialogs shown modally by the code under test).</summary>
        private static void WithModal(Action fnAct, Action<Form> fnOnForm)
        {
            Form[] cBefore = Application.OpenForms.Cast<Form>().ToArray();
            using (Timer cTimer = new Timer { Interval = 100 })
            {
                cTimer.Tick += (s, e) =>
                {
                    foreach (Form cForm in Application.OpenForms.Cast<Form>().Except(cBefore).ToArray())
                        if (cForm.Visible)
                            fnOnForm(cForm);
                };
                cTimer.Start();
                fnAct();
                cTimer.Stop();
            }
        }

        private static T Find<T>(Form cForm, string csName) where T : Control
        {
            return (T)cForm.Controls.Find(csName, true).Single();
        }

        [Fact]
        public void CheckActivationRefusesWithoutDongleOrLicence()
        {
            bool bResult = true;
            string csDialog = null;
            WithModal(() => bResult = EutronModule.CheckActivation(60, 1, ProductType.InterTaf, m_csRegistration, m_csFirstInstall),
                      cForm => { csDialog = cForm.Text; cForm.Close(); });
            Assert.False(bResult);
            Assert.Equal("InterTaf", csDialog);
        }

        [Fact]
        public void DongleUserCodeIsAbsent()
        {
            Assert.Null(EutronModule.GetCodiceUtente());
        }

        [Fact]
        public void RegistrationRefusesAWrongLicenceAndRestoresTheOldValues()
        {
            ACTKeyMng cMng = new ACTKeyMng(ProductType.InterTaf, m_csRegistration, m_csFirstInstall);
            cMng.SetKeysRegistro("ROSSI", "MARIO", "77", "OLD-CODE");

            using (RegistrationDlg cDlg = new RegistrationDlg(ProductType.InterTaf, m_csRegistration, m_csFirstInstall))
            {
                string csMessage = null;
                WithModal(() =>
                {
                    cDlg.Show();
                    Assert.Equal("ROSSI", Find<TextBox>(cDlg, "m_cTxtCognome").Text);
                    Assert.Equal("Programma non registrato", Find<Label>(cDlg, "m_cLblDataScad").Text);
                    Find<TextBox>(cDlg, "m_cTxtCognome").Text = "BIANCHI";
                    Find<TextBox>(cDlg, "m_cTxtNome").Text = "LUCA";
                    Find<TextBox>(cDlg, "m_cTxtCodUtente").Text = "12";
                    Find<TextBox>(cDlg, "m_cTxtNumLic").Text = "1-2-3-4";
                    Find<Button>(cDlg, "m_btnOk").PerformClick();
                }, cForm => { if (cForm != cDlg) { csMessage = cForm.Text; cForm.Close(); } });

                Assert.Equal("Attivazione licenza", csMessage);
                Assert.False(cDlg.m_bRegistered);
                Assert.Equal("OLD-CODE", Find<TextBox>(cDlg, "m_cTxtNumLic").Text);
                cDlg.Close();
            }

            string csSur, csName, csId, csLic;
            Assert.True(cMng.ReadKeysRegistro(out csSur, out csName, out csId, out csLic));
            Assert.Equal(new[] { "ROSSI", "MARIO", "77", "OLD-CODE" }, new[] { csSur, csName, csId, csLic });
            Assert.False(cMng.IsEnabled());
        }

        [Fact]
        public void RegistrationAsksForEveryField()
        {
            using (RegistrationDlg cDlg = new RegistrationDlg(ProductType.InterTaf, m_csRegistration, m_csFirstInstall))
            {
                string csMessage = null;
                WithModal(() =>
                {
                    cDlg.Show();
                    Find<Button>(cDlg, "m_btnOk").PerformClick();
                }, cForm => { if (cForm != cDlg) { csMessage = cForm.Controls.Cast<Control>().Select(c => c.Text).FirstOrDefault(t => t.StartsWith("Inserire")) ?? cForm.Text; cForm.Close(); } });
                Assert.NotNull(csMessage);
                Assert.False(cDlg.m_bRegistered);
                cDlg.Close();
            }
        }

        [Fact]
        public void CrcIsCcittFalse()
        {
            CRCTool cCrc = new CRCTool(CRCCode.CRC_CCITT);
            Assert.Equal(0x29B1, cCrc.CalcCRCITT(Encoding.ASCII.GetBytes("123456789")));
            string csCrc;
            Assert.True(new ACTKeyMng().CalcCRC("123456789", out csCrc));
            Assert.Equal("29B1", csCrc);
        }

        [Fact]
        public void ExpiryIsReadFromTheCode()
        {
            ACTKeyMng cMng = new ACTKeyMng();
            long nScad;
            Assert.True(cMng.GetDataScadFromCodice("P-U-45000-C", out nScad));
            Assert.Equal(45000, nScad);
            Assert.False(cMng.GetDataScadFromCodice("P-U-45000", out nScad));
        }

        [Fact]
        public void RemainingTimeDialogDisablesTryWhenNoDaysAreLeft()
        {
            using (ShowRemainTimeDlg cDlg = new ShowRemainTimeDlg { m_nDays = 0 })
            {
                cDlg.Show();
                Assert.False(cDlg.Controls.Find("m_lblValuta", true).Single().Enabled);
                cDlg.Close();
            }
        }
    }
}
