using System;
using System.Windows.Forms;

namespace ZenriTra
{
    /// <summary>
    /// Chiede il raggio delle curve del tracciato; il valore confermato va in Program.Raggio, da
    /// cui lo legge il gestore dei tracciati.
    /// </summary>
    public partial class AnpTracciatoRadiusDlg : AnpBaseDlg
    {
        public AnpTracciatoRadiusDlg()
        {
            InitializeComponent();
            m_numRaggio.Value = Math.Max(m_numRaggio.Minimum, Math.Min(m_numRaggio.Maximum, (decimal)Program.Raggio));
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            Program.Raggio = (double)m_numRaggio.Value;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
