/*
 * Collects a new Instanteat name and a first section name, and closes with DialogResult.OK only
 * when both are filled in.
 */
using System;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.Agro
{
    public partial class AnpInstanteatNewDlg : Form
    {
        public string InstanteatName { get; set; }

        public string FirstSectionName { get; set; }

        public AnpInstanteatNewDlg()
        {
            InitializeComponent();
        }

        private void button3_Click(object sender, EventArgs e)
        {
        }

        private void m_btnPublish_Click(object sender, EventArgs e)
        {
            // Both properties take the typed text before validation, so they hold it even when
            // validation keeps the dialog open.
            InstanteatName = m_txtInstantName.Text;
            FirstSectionName = m_txtSectionName.Text;

            // Only empty text is refused; text made only of spaces passes.
            if (string.IsNullOrEmpty(InstanteatName))
            {
                MessageBox.Show("Instanteat name is required");
                m_txtInstantName.Focus();
                return;
            }

            if (string.IsNullOrEmpty(FirstSectionName))
            {
                MessageBox.Show("Section name is required");
                m_txtSectionName.Focus();
                return;
            }

            this.DialogResult = DialogResult.OK;

            this.Close();
        }

        private void AnpInstanteatNewDlg_Load(object sender, EventArgs e)
        {
            // Focus starts on the instanteat name box when the dialog opens.
            m_txtInstantName.Focus();
        }
    }
}
