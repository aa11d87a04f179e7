using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZenriTra
{
    /// <summary>
    /// Scelta del modello da rototraslare e del gruppo di punti di arrivo; i punti del gruppo
    /// vengono letti dal disegno alla conferma.
    /// </summary>
    public partial class AnpSelModelForRotoDlg : AnpBaseDlg
    {
        private List<AnpModel> m_cModels;
        private List<AnpGroupPoints> m_cGroups;

        public AnpModel m_cModelSel = null;
        public AnpGroupPoints m_cGrPointsTo = null;
        public List<AnpPoint> m_cPointsToList = null;

        public AnpSelModelForRotoDlg(List<AnpModel> cModels, List<AnpGroupPoints> cGroups)
        {
            InitializeComponent();
            m_cModels = cModels ?? new List<AnpModel>();
            m_cGroups = cGroups ?? new List<AnpGroupPoints>();
            foreach (AnpModel cModel in m_cModels)
                m_cmbModel.Items.Add(cModel.Name);
            foreach (AnpGroupPoints cGroup in m_cGroups)
                m_cmbGroup.Items.Add(cGroup.Name);
            if (m_cmbModel.Items.Count > 0) m_cmbModel.SelectedIndex = 0;
            if (m_cmbGroup.Items.Count > 0) m_cmbGroup.SelectedIndex = 0;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_cmbModel.SelectedIndex < 0 || m_cmbGroup.SelectedIndex < 0)
            {
                MessageBox.Show(this, "Scegliere il modello e il gruppo di punti", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            m_cModelSel = m_cModels[m_cmbModel.SelectedIndex];
            m_cGrPointsTo = m_cGroups[m_cmbGroup.SelectedIndex];
            m_cPointsToList = new AnpPointsMng().GetPointsFromLayer(ref m_cGrPointsTo);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
