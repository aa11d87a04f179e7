using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZenriTra
{
    /// <summary>
    /// Fori nella superficie: col modello scelto (Action 1) o coi bordi della superficie (Action 2).
    /// </summary>
    public partial class AnpSurfaceHolesDlg : AnpBaseDlg
    {
        private AnpSurface m_cSurface;
        private List<AnpModel> m_cModelsList;

        public int Action { get; private set; }
        public AnpModel SelectedModel { get; private set; }

        public AnpSurfaceHolesDlg(AnpSurface cSurface)
        {
            InitializeComponent();
            m_cSurface = cSurface;
            Text = Text + " - " + cSurface.Name;

            if (!Program.AnpDocument.Database.LoadModelsFromDb(out m_cModelsList))
                m_cModelsList = new List<AnpModel>();
            m_cmbModelli.DisplayMember = "Name";
            foreach (AnpModel cModel in m_cModelsList)
            {
                // il modello della superficie non può forarla
                if (cModel.Handle != cSurface.ModelHandle)
                    m_cmbModelli.Items.Add(cModel);
            }
            if (m_cmbModelli.Items.Count > 0)
                m_cmbModelli.SelectedIndex = 0;

            m_rbBorders.Enabled = cSurface.Borders.Count > 0;
            m_rbModel.Checked = true;
        }

        private void m_rbModel_CheckedChanged(object sender, EventArgs e)
        {
            m_cmbModelli.Enabled = m_rbModel.Checked;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_rbModel.Checked)
            {
                Action = 1;
                SelectedModel = m_cmbModelli.SelectedItem as AnpModel;
            }
            else
            {
                Action = 2;
                SelectedModel = null;
            }
            DialogResult = DialogResult.OK;
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
