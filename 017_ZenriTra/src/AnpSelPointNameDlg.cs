using System;
using System.Windows.Forms;

namespace ZenriTra
{
    /// <summary>
    /// Chiede il numero del primo punto da assegnare ai punti selezionati; il numero proposto è
    /// quello passato dal chiamante e si rilegge da NumPoint.
    /// </summary>
    public partial class AnpSelPointNameDlg : AnpBaseDlg
    {
        public AnpSelPointNameDlg(int nNumPoint)
        {
            InitializeComponent();
            m_numPoint.Value = Math.Max(m_numPoint.Minimum, Math.Min(m_numPoint.Maximum, nNumPoint));
        }

        /// <summary>
        /// Numero del primo punto.
        /// </summary>
        public int NumPoint
        {
            get { return (int)m_numPoint.Value; }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
