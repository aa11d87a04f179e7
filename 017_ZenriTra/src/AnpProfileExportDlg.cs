/*
 * Collects profile export options and, on Export, copies the control states into Finche, Separator
 * and IsProfileProj for the caller to read after the dialog returns OK. The setters only store
 * values; the controls are never filled from them.
 */
using System;
using System.Windows.Forms;

namespace ZenriTra
{
    public partial class AnpProfileExportDlg : AnpBaseDlg
    {
        /// <summary>
        /// Null until Export is clicked; each click replaces it with a new object.
        /// </summary>
        private AnpProfileFinche m_cFinche;
        public AnpProfileFinche Finche
        {
            get { return m_cFinche; }
            set { m_cFinche = value; }
        }

        private string m_csSep = "";
        public string Separator
        {
            get { return m_csSep; }
            set { m_csSep = value; }
        }

        private bool m_bIsProfileProj = false;
        public bool IsProfileProj
        {
            get { return m_bIsProfileProj; }
            set { m_bIsProfileProj = value; }
        }

        public AnpProfileExportDlg(bool bIsDrawTable)
        {
            InitializeComponent();

            // Table mode hides the separator panel, yet Export still reads the combo and stores
            // its text.
            if (bIsDrawTable)
            {
                m_pnlSep.Visible = false;
                m_lblTitolo.Text = "Disegna Tabella Dati Profilo";
                Text = "ZenriTra - Tabella Dati Profilo";
                m_btnExport.Text = "Disegna Tabella";
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // An empty combo text becomes one space, so the caller never gets an empty separator;
            // a tab typed in is kept as is.
            m_csSep = m_cmbSeparetor.Text;
            if (string.IsNullOrEmpty(m_csSep))
                m_csSep = " ";
            // Terrain is checked in the designer, so this stays false unless the project option
            // was chosen.
            m_bIsProfileProj = m_rbProject.Checked;
            

            m_cFinche = new AnpProfileFinche();
            m_cFinche.ViewFincaPicchetti    = m_ckPicchetti.Checked;
            m_cFinche.ViewFincaDistParz     = m_ckDistParz.Checked;
            m_cFinche.ViewFincaDistProgr    = m_ckDistProgr.Checked;
            m_cFinche.ViewFincaQuoteTerreno = m_ckQuoteTerr.Checked;
            m_cFinche.ViewFincaPendenze     = m_ckPendenze.Checked;
            m_cFinche.ViewFincaPendenzeGradi = m_ckPendGradi.Checked;
            m_cFinche.ViewFincaDistanzeIncl = m_ckDistIncl.Checked;
            m_cFinche.ViewDiffQuoteTerrProj = m_ckDiffQTerrProj.Checked;

            DialogResult = DialogResult.OK;
            Close();
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void AnpProfileExportDlg_Load(object sender, EventArgs e)
        {

        }
    }
}
