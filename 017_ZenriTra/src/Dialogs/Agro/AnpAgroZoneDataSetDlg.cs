/*
 * Asks for a zone name, optionally prefilled, and returns it in ZoneName with DialogResult.OK.
 */
using System;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.Agro
{
    public partial class AnpAgroZoneDataSetDlg : Form
    {
        public string ZoneName { get; set; }

        public AnpAgroZoneDataSetDlg()
        {
            InitializeComponent();
        }

        public AnpAgroZoneDataSetDlg(string csNomeZone)
        {
            InitializeComponent();
            // The prefilled name only appears in the text box; ZoneName stays unset until OK is
            // pressed.
            m_txtZoneName.Text = csNomeZone;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // Blank or whitespace-only input is refused, yet the stored name keeps any leading or
            // trailing spaces as typed.
            if (string.IsNullOrEmpty(m_txtZoneName.Text.Trim()))
            {
                MessageBox.Show("Zone name is required.");
                m_txtZoneName.Focus();
                return;
            }

            ZoneName = m_txtZoneName.Text;

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }
    }
}
