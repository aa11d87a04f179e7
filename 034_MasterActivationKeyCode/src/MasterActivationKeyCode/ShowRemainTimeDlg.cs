/*
 * Shows a borderless start dialog with three clickable labels, to continue the trial, register or
 * exit, and a bar for the remaining trial days. The caller sets m_nDays before showing it. Each
 * label also runs its click action when any key is pressed while it has focus.
 */
using System;
using System.Windows.Forms;

namespace MasterActivationKeyCode
{
    public partial class ShowRemainTimeDlg : Form
    {
		#region Public members
		public int		m_nDays = 0;
		public bool		m_bExit = false;
		public bool		m_bAbilitazione = false;

		#endregion

        #region Setup

        public ShowRemainTimeDlg()
        {
            InitializeComponent();
        }

        #endregion

        #region Event handles

        private void m_btnContinua_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
            this.Close();
		}

        private void CapShowRemainTimeDlg_Load(object sender, EventArgs e)
        {
            Activate();
			// The bar's Maximum is 30 and Increment clamps to it, so 12 fills 12 of 30 and 45
			// fills the bar. A value of zero or less leaves the bar empty and disables continuing.
			m_ProgBar.Increment(m_nDays);
			if (m_nDays <= 0)
			{
				m_lblValuta.Enabled = false;
			}
            m_lblVersion.Text = "Ver. " + Application.ProductVersion;
            Activate();
        }

        #endregion

		private void label1_Click(object sender, EventArgs e)
		{
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo.FileName = "http://www.vendor.example";
            process.Start();
		}

		private void m_btnReg_Click(object sender, EventArgs e)
		{
            this.Hide();
			this.Visible = true;
		}

		private void labelControl3_Click(object sender, EventArgs e)
		{
			// On a modally shown form, setting DialogResult closes it, so Esci ends the dialog
			// with Cancel.
			DialogResult = DialogResult.Cancel;
		}

		private void m_lblValuta_KeyDown(object sender, KeyEventArgs e)
		{
			m_btnContinua_Click(null,null);
		}

		private void m_lblRegistra_KeyDown(object sender, KeyEventArgs e)
		{
			m_btnReg_Click(null,null);
		}

		private void m_lblEsci_KeyDown(object sender, KeyEventArgs e)
		{
			labelControl3_Click(null,null);
		}
    }
}
