using System;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.InfraPro
{
    /// <summary>
    /// Chiede testo e classe dell'etichetta di un punto termico classificato; il testo proposto
    /// è quello costruito dal chiamante (ID e temperatura).
    /// </summary>
    public partial class CAnpInfraProAskLeaderDlg : AnpBaseDlg
    {
        public CAnpInfraProAskLeaderDlg(string csLeaderText)
        {
            InitializeComponent();
            m_txtLeader.Text = csLeaderText;
        }

        /// <summary>
        /// Testo dell'etichetta.
        /// </summary>
        public string LeaderText
        {
            get { return m_txtLeader.Text; }
        }

        /// <summary>
        /// Classe assegnata al punto, salvata nei dati estesi INFRAPRO/CLASSIFY.
        /// </summary>
        public string LeaderClass
        {
            get { return m_cmbClass.Text; }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
