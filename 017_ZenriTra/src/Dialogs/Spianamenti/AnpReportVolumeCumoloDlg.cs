using System;
using System.Windows.Forms;
using ZenriTra.Class.Spianamenti;

namespace ZenriTra.Dialogs.Spianamenti
{
    /// <summary>
    /// Dati di stampa del report di un volume (cumulo o tra modelli): descrizione, logo,
    /// dislivello minimo e tipo di stampa; Stampa crea il report con CPVReportMng.
    /// </summary>
    public partial class AnpReportVolumeCumoloDlg : AnpBaseDlg
    {
        private CPVReport m_cReport;

        public AnpReportVolumeCumoloDlg(CPVReport cReport)
        {
            InitializeComponent();
            m_cReport = cReport;
            m_txtDescription.Text = cReport.Description;
            m_txtLogo.Text = cReport.Logo;
            m_numDislivello.Value = Math.Max(m_numDislivello.Minimum, Math.Min(m_numDislivello.Maximum, (decimal)cReport.DislivelloMinimo));
            m_lblInfo.Text = (cReport.ModelloTerreno ?? "") + (string.IsNullOrEmpty(cReport.ModelloProgetto) ? "" : " / " + cReport.ModelloProgetto);
        }

        private void m_btnLogo_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog cDlg = new OpenFileDialog())
            {
                cDlg.Filter = "Immagini (*.png;*.jpg;*.bmp)|*.png;*.jpg;*.jpeg;*.bmp";
                if (cDlg.ShowDialog(this) == DialogResult.OK)
                    m_txtLogo.Text = cDlg.FileName;
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            m_cReport.Description = m_txtDescription.Text;
            m_cReport.Logo = m_txtLogo.Text;
            m_cReport.DislivelloMinimo = (double)m_numDislivello.Value;
            m_cReport.CompletePrinting = m_chkComplete.Checked;
            Cursor = Cursors.WaitCursor;
            AnpCommon.Status eStatus = CPVReportMng.CreateReport(m_cReport);
            Cursor = Cursors.Default;
            if (eStatus != AnpCommon.Status.Ok)
            {
                MessageBox.Show(this, CPVReportMng.LastError, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
