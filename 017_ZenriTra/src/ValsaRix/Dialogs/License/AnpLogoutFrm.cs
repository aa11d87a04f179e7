using System;
using System.Windows.Forms;
using ActivationKeyCode;
using ZenriTra.Properties;
using AcadReg = Autodesk.AutoCAD.Runtime.Registry;

namespace ValsaRix.Dialogs.License
{
    /// <summary>
    /// Logout della licenza del programma: alla conferma il servizio licenze calcola il codice
    /// di trasferimento dal seriale registrato; solo allora la licenza viene tolta dal registro
    /// (QSerial, QOut) e Valid diventa vero, così il chiamante rilascia anche i moduli.
    /// </summary>
    public partial class AnpLogoutFrm : Form
    {
        private const string REG_SERIAL_PATH = "SOFTWARE\\Melbelix Group\\Serial\\CurrentVersion";

        public string CodProd { get; set; }
        public string ProgramName { get; set; }
        public string RegFirstInstall { get; set; }
        public string RegProgram { get; set; }
        public bool CheckSentinelKey { get; set; }
        public bool IsCloud { get; set; }
        public bool IsTrial { get; set; }

        /// <summary>
        /// Il logout è avvenuto.
        /// </summary>
        public bool Valid { get; private set; }

        public AnpLogoutFrm(string csCodProd, string csProgramName, string csRegFirstInstall, string csRegProgram,
            bool bCheckSentinelKey, bool bIsCloud, bool bIsTrial)
        {
            CodProd = csCodProd;
            ProgramName = csProgramName;
            RegFirstInstall = csRegFirstInstall;
            RegProgram = csRegProgram;
            CheckSentinelKey = bCheckSentinelKey;
            IsCloud = bIsCloud;
            IsTrial = bIsTrial;
            InitializeComponent();
            m_lblProgramName.Text = csProgramName;
        }

        private void m_chkConfirm_CheckedChanged(object sender, EventArgs e)
        {
            m_btnLogout.Enabled = m_chkConfirm.Checked;
        }

        private void m_btnLogout_Click(object sender, EventArgs e)
        {
            try
            {
                string csSerial = Convert.ToString(AcadReg.CurrentUser.OpenSubKey(REG_SERIAL_PATH, false)?.GetValue("QSerial"));
                if (string.IsNullOrWhiteSpace(csSerial))
                    throw new Exception(AnpCustomResource.lbl_ErrorNotFindSerial);

                string csTransferCode = string.Empty;
                AnlLicServiceSupp cLic = new AnlLicServiceSupp(CodProd, CheckSentinelKey);
                if (!cLic.OnTransferCodeCalc(csSerial, ref csTransferCode))
                {
                    MessageBox.Show(this, "Logout non riuscito", ProgramName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                var cKey = AcadReg.CurrentUser.CreateSubKey(RegProgram);
                cKey.SetValue("QSerial", " ");
                cKey.SetValue("QOut", string.Empty);
                m_txtTransferCode.Text = csTransferCode;
                Valid = true;
                MessageBox.Show(this, "Codice di trasferimento: " + csTransferCode, ProgramName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, ProgramName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
