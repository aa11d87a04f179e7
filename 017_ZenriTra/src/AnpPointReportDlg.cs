using System;
using System.Windows.Forms;

namespace ZenriTra
{
    /// <summary>
    /// Parametri del report dei punti: le due righe del piè di pagina, salvate nelle
    /// impostazioni da cui le legge la stampa del report.
    /// </summary>
    public partial class AnpPointReportDlg : AnpBaseDlg
    {
        public AnpPointReportDlg()
        {
            InitializeComponent();
            m_txtFooterRow1.Text = Settings.Default.g_csPointsReportFooterRow1;
            m_txtFooterRow2.Text = Settings.Default.g_csPointsReportFooterRow2;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            Settings.Default.g_csPointsReportFooterRow1 = m_txtFooterRow1.Text;
            Settings.Default.g_csPointsReportFooterRow2 = m_txtFooterRow2.Text;
            Settings.Default.Save();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
