/*
 * Edits a column name and orientation: the constructor seeds the text box and combo, and OK stores
 * both values only when the name is non-empty.
 */
using System;
using System.Windows.Forms;

namespace ZenriTra
{
    public partial class AnpProfileFincaDlg : AnpBaseDlg
    {
        private string m_csNomeFinca;
        public string NomeFinca
        {
            get { return m_csNomeFinca; }
            set { m_csNomeFinca = value; }
        }

        private string m_csOrientamento;
        public string Orientamento
        {
            get { return m_csOrientamento; }
            set { m_csOrientamento = value; }
        }

        public AnpProfileFincaDlg(string csNomeFinca, string csOrient)
        {
            InitializeComponent();

            // Selects the first entry so an orientation is always set; it stays selected when
            // csOrient is null or empty.
            m_cmbOrient.SelectedIndex = 0;
            m_txtName.Text = csNomeFinca;
            if (!string.IsNullOrEmpty(csOrient))
                m_cmbOrient.Text = csOrient;
        }

        private void AnpProfileFincaDlg_Load(object sender, EventArgs e)
        {

        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            string csName = m_txtName.Text;
            // An empty name shows a message and keeps the dialog open with the properties
            // unchanged; a name made only of spaces passes.
            if (string.IsNullOrEmpty(csName))
            {
                MessageBox.Show(Properties.AnpCustomResource.msgFincaNameRequired);
                return;
            }
            m_csNomeFinca = csName;
            m_csOrientamento = m_cmbOrient.Text;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
