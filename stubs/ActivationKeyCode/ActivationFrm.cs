// Stand-in for ActivationKeyCode.ActivationFrm, the vendor's product activation dialog (the real library can't be
// had). The vendor's activation (by internet, through its licence service) is unknown, so no activation ever succeeds
// here: the dialog asks for the serial, the internet activation reports that the service can't be reached, BValid
// stays false and OnSoftwareActivationCompleted reports Success = false.
using System;
using System.Drawing;
using System.Windows.Forms;
using ActivationKeyCode.Event;

namespace ActivationKeyCode
{
    public class ActivationFrm : Form
    {
        private readonly Label m_cLblProgramName;
        private readonly TextBox m_cTxtSerial;
        private readonly Label m_cLblResult;

        /// <summary>True only after a successful activation: never, in this stand-in.</summary>
        public bool BValid { get; private set; }

        public string CodProd { get; set; }
        public string ProgramName { get; set; }
        public string RegFirstInstall { get; set; }
        public string RegProgram { get; set; }
        public bool AllowDemo { get; set; }
        public bool CheckSentinelKey { get; set; }
        /// <summary>No message box with the service's answer when true.</summary>
        public bool SilentServiceResult { get; set; }
        /// <summary>Licence service command of the request ("1000" activation, "8000" with a Sentinel key).</summary>
        public string Cmd { get; set; } = "1000";

        public event SoftwareActivationEventArgs.SoftwareActivationEventHandler OnSoftwareActivationCompleted;

        public ActivationFrm(string csCodProd, string csProgramName, string csRegFirstInstall, string csRegProgram)
            : this(csCodProd, csProgramName, csRegFirstInstall, csRegProgram, false, false, false)
        {
        }

        public ActivationFrm(string csCodProd, string csProgramName, string csRegFirstInstall, string csRegProgram, bool bAllowDemo, bool bAllowDemo2, bool bValidation)
        {
            CodProd = csCodProd;
            ProgramName = csProgramName;
            RegFirstInstall = csRegFirstInstall;
            RegProgram = csRegProgram;
            AllowDemo = bAllowDemo;

            Text = csProgramName;
            ClientSize = new Size(380, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            m_cLblProgramName = new Label { Text = csProgramName, AutoSize = true, Location = new Point(12, 12) };
            Label cLblSerial = new Label { Text = "Seriale:", AutoSize = true, Location = new Point(12, 44) };
            m_cTxtSerial = new TextBox { Name = "m_cTxtSerial", Location = new Point(80, 40), Width = 280 };
            Button cBtnAtt = new Button { Name = "m_cBtnAttInternet", Text = "Attiva via Internet", Location = new Point(80, 72), Width = 140 };
            cBtnAtt.Click += m_cBtnAttInternet_Click;
            Button cBtnClose = new Button { Text = "Chiudi", DialogResult = DialogResult.Cancel, Location = new Point(230, 72), Width = 130 };
            m_cLblResult = new Label { Name = "m_cLblResult", AutoSize = true, Location = new Point(12, 112) };
            Controls.AddRange(new Control[] { m_cLblProgramName, cLblSerial, m_cTxtSerial, cBtnAtt, cBtnClose, m_cLblResult });
            CancelButton = cBtnClose;
        }

        public void SetLabelProgramName(string csProgramName)
        {
            m_cLblProgramName.Text = csProgramName;
        }

        public void SetTxtSerial(string csSerial)
        {
            m_cTxtSerial.Text = csSerial;
        }

        /// <summary>Activation by internet: the vendor's licence service can't be reached here, so it is refused.</summary>
        public void m_cBtnAttInternet_Click(object sender, EventArgs e)
        {
            BValid = false;
            m_cLblResult.Text = "Attivazione non riuscita: servizio di licenza non raggiungibile.";
            if (!SilentServiceResult && Visible)
                MessageBox.Show(this, m_cLblResult.Text, ProgramName);
            OnSoftwareActivationCompleted?.Invoke(this, new SoftwareActivationEventArgs(false));
        }

        /// <summary>Sends the request with the given command to the licence service: refused like the button.</summary>
        public void OnRequestActivation(string csCmd)
        {
            Cmd = csCmd;
            m_cBtnAttInternet_Click(this, EventArgs.Empty);
        }
    }
}
