using System;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.GoogleEarth
{
    /// <summary>
    /// Impostazioni dei servizi Google: la chiave API (se vuota si usa quella del registro) e
    /// l'uso del servizio altimetrico per i punti senza quota.
    /// </summary>
    public partial class AnConfigGoogleEarth : AnpBaseDlg
    {
        public AnConfigGoogleEarth()
        {
            InitializeComponent();
            m_txtGoogleKey.Text = Settings.Default.g_csGoogleKey;
            m_chkElevation.Checked = Settings.Default.g_bUseElevationGoogleService;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            Settings.Default.g_csGoogleKey = m_txtGoogleKey.Text.Trim();
            Settings.Default.g_bUseElevationGoogleService = m_chkElevation.Checked;
            Settings.Default.Save();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
