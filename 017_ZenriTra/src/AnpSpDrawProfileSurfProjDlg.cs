using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    /// <summary>
    /// Superficie di progetto da un profilo dentro una polilinea di contorno
    /// (AnpTerrainMng.CreateSurfaceProfileProj): profilo, nome del modello creato,
    /// campionamento e angolo delle scarpate. Con un profilo passato, è quello proposto.
    /// </summary>
    public partial class AnpSpDrawProfileSurfProjDlg : AnpBaseDlg
    {
        private List<AnpProfile> m_cProfiles;
        private ObjectId m_cPolyId = ObjectId.Null;

        public AnpSpDrawProfileSurfProjDlg(AnpProfile cProfile)
        {
            InitializeComponent();
            Program.AnpDocument.Database.LoadProfilesFromDb(out m_cProfiles);
            foreach (AnpProfile cItem in m_cProfiles)
            {
                int n = m_cmbProfile.Items.Add(cItem.Name);
                if (cProfile != null && cItem.Name == cProfile.Name)
                    m_cmbProfile.SelectedIndex = n;
            }
            if (m_cmbProfile.SelectedIndex < 0 && m_cmbProfile.Items.Count > 0)
                m_cmbProfile.SelectedIndex = 0;
            m_txtModel.Text = m_cmbProfile.SelectedIndex >= 0 ? "PROGETTO_" + m_cmbProfile.Text.ToUpper() : "PROGETTO";
        }

        private void m_btnSelPoly_Click(object sender, EventArgs e)
        {
            Hide();
            try
            {
                if (AnpPromptMng.SelectEntity(out Entity cEnt, "LWPOLYLINE,POLYLINE", Properties.AnpCustomResource.msgSelPolyCont, "") == 0 && cEnt != null)
                    m_cPolyId = cEnt.ObjectId;
            }
            finally
            {
                Show();
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_cmbProfile.SelectedIndex < 0 || m_cPolyId.IsNull || string.IsNullOrWhiteSpace(m_txtModel.Text))
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgSelPolyCont);
                return;
            }
            Cursor = Cursors.WaitCursor;
            bool bOk = new AnpTerrainMng().CreateSurfaceProfileProj(m_cProfiles[m_cmbProfile.SelectedIndex], m_cPolyId,
                (double)m_numCampionamento.Value, (double)m_numAngle.Value, m_txtModel.Text.Trim(), m_chkModProj.Checked);
            Cursor = Cursors.Default;
            if (!bOk) return;
            AnpPromptMng.Regen();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
