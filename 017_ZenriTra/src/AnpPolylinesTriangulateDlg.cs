using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZenriTra
{
    /// <summary>
    /// Parametri delle bande triangolari create dalle polilinee di un modello: il modello, gli
    /// scostamenti in pianta e in quota della seconda polilinea e la creazione della mesh.
    /// </summary>
    public partial class AnpPolylinesTriangulateDlg : AnpBaseDlg
    {
        private List<AnpModel> m_cModels;

        public AnpPolylinesTriangulateDlg()
        {
            InitializeComponent();
            Program.AnpDocument.Database.LoadModelsFromDb(out m_cModels);
            foreach (AnpModel cModel in m_cModels)
                m_cmbModel.Items.Add(cModel.Name);
            if (m_cmbModel.Items.Count > 0)
                m_cmbModel.SelectedIndex = 0;
        }

        public AnpModel ModelSel { get; private set; }
        public double OffsetXY { get { return (double)m_numOffsetXY.Value; } }
        public double OffsetZ { get { return (double)m_numOffsetZ.Value; } }
        public bool IsCreateMesh { get { return m_chkCreateMesh.Checked; } }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_cmbModel.SelectedIndex < 0)
            {
                MessageBox.Show(this, Properties.AnpCustomResource.msgErrNoModel, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            ModelSel = m_cModels[m_cmbModel.SelectedIndex];
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
