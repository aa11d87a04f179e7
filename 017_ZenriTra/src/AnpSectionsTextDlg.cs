/*
 * Lets the user edit eleven text labels plus a level-difference value. When the form loads, the
 * values come from application settings; when OK is pressed, they are written back. On load, each
 * label falls back to a resource default when its saved setting is null or empty, so a first run
 * shows defaults instead of blank boxes. The level-difference field has no such fallback. Only the
 * OK handler writes settings: it copies every box back, persists with Settings.Default.Save and
 * closes. The designer's Cancel button just closes the form without writing anything.
 */
using System;
using System.Windows.Forms;

namespace ZenriTra
{
    public partial class AnpSectionsTextDlg : AnpBaseDlg
    {
        public AnpSectionsTextDlg()
        {
            InitializeComponent();
        }

        private void AnpSectionsTextDlg_Load(object sender, EventArgs e)
        {
            // Each block below follows the same rule: a null or empty saved value shows the
            // resource default, otherwise the saved text. For example, an empty g_csLunghezze
            // makes the box show lblLunghezze.
            if (String.IsNullOrEmpty(Settings.Default.g_csLunghezze))
                m_txtLungh.Text = Properties.AnpCustomResource.lblLunghezze;
            else
                m_txtLungh.Text = Settings.Default.g_csLunghezze;

            if (String.IsNullOrEmpty(Settings.Default.g_csAltezze))
                m_txtAltezze.Text = Properties.AnpCustomResource.lblAltezze;
            else
                m_txtAltezze.Text = Settings.Default.g_csAltezze;

            if (String.IsNullOrEmpty(Settings.Default.g_csAreaSt))
                m_txtAreaSterro.Text = Properties.AnpCustomResource.lblAreaSterro;
            else
                m_txtAreaSterro.Text = Settings.Default.g_csAreaSt;

            if (String.IsNullOrEmpty(Settings.Default.g_csAreaRpt))
                m_txtAreaRip.Text = Properties.AnpCustomResource.lblAreaRiporto;
            else
                m_txtAreaRip.Text = Settings.Default.g_csAreaRpt;

            if (String.IsNullOrEmpty(Settings.Default.g_csPicchetti))
                m_txtPicchetti.Text = Properties.AnpCustomResource.lblPicchetti;
            else
                m_txtPicchetti.Text = Settings.Default.g_csPicchetti;

            if (String.IsNullOrEmpty(Settings.Default.g_csPunti))
                m_txtPunti.Text = Properties.AnpCustomResource.lblPunti;
            else
                m_txtPunti.Text = Settings.Default.g_csPunti;

            if (String.IsNullOrEmpty(Settings.Default.g_csDistParz))
                m_txtDistParz.Text = Properties.AnpCustomResource.lblDistParz;
            else
                m_txtDistParz.Text = Settings.Default.g_csDistParz;

            if (String.IsNullOrEmpty(Settings.Default.g_csDistProgr))
                m_txtDistProgr.Text = Properties.AnpCustomResource.lblDistProgr;
            else
                m_txtDistProgr.Text = Settings.Default.g_csDistProgr;

            if (String.IsNullOrEmpty(Settings.Default.g_csQuoteT))
                m_txtQuoteT.Text = Properties.AnpCustomResource.lblQuoteTerreno;
            else
                m_txtQuoteT.Text = Settings.Default.g_csQuoteT;

            if (String.IsNullOrEmpty(Settings.Default.g_csDistProgrP))
                m_txtDistProgP.Text = Properties.AnpCustomResource.lblDistProgProj;
            else
                m_txtDistProgP.Text = Settings.Default.g_csDistProgrP;

            if (String.IsNullOrEmpty(Settings.Default.g_csQuoteP))
                m_txtQuoteP.Text = Properties.AnpCustomResource.lblQuoteProj;
            else
                m_txtQuoteP.Text = Settings.Default.g_csQuoteP;

            // Unlike the fields above, there is no resource default here, so a null or empty saved
            // value leaves this box empty.
            m_txtDiffQuota.Text = Settings.Default.g_csDiffQuota;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {            
            this.Focus();

            // Each box's text is stored as typed, including empty strings. A box the user clears
            // is saved empty and therefore shows its resource default again the next time the
            // dialog loads.
            Settings.Default.g_csLunghezze = m_txtLungh.Text;
            Settings.Default.g_csAltezze = m_txtAltezze.Text;
            Settings.Default.g_csAreaSt = m_txtAreaSterro.Text;
            Settings.Default.g_csAreaRpt = m_txtAreaRip.Text;

            Settings.Default.g_csPicchetti = m_txtPicchetti.Text;
            Settings.Default.g_csPunti = m_txtPunti.Text;
            Settings.Default.g_csDistParz = m_txtDistParz.Text;
            Settings.Default.g_csDistProgr = m_txtDistProgr.Text;
            Settings.Default.g_csQuoteT = m_txtQuoteT.Text;
            Settings.Default.g_csDistProgrP = m_txtDistProgP.Text;
            Settings.Default.g_csQuoteP = m_txtQuoteP.Text;

            Settings.Default.g_csDiffQuota = m_txtDiffQuota.Text;
            // Save persists the assigned values beyond this run; without it the changes would live
            // only in the in-memory settings object.
            Settings.Default.Save();

            this.Close();
        }
    }
}
