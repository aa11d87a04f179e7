using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZenriTra
{
    /// <summary>
    /// Dati della superficie di unione: nome, colore, modello base e layer (esterni al modello)
    /// le cui facce vengono unite alla triangolazione del modello.
    /// </summary>
    public partial class AnpSurfaceUnionDlg : AnpBaseDlg
    {
        private List<AnpModel> m_cModels;
        private List<AnpLayer> m_cAllLayers;

        public AnpSurfaceUnionDlg(string csSurfaceName)
        {
            InitializeComponent();
            m_txtName.Text = csSurfaceName;
            Program.AnpDocument.Database.LoadModelsFromDb(out m_cModels);
            if (!AnpLayerMng.GetAllLayers(out m_cAllLayers) || m_cAllLayers == null)
                m_cAllLayers = new List<AnpLayer>();
            foreach (AnpModel cModel in m_cModels)
                m_cmbModel.Items.Add(cModel.Name);
            if (m_cmbModel.Items.Count > 0)
                m_cmbModel.SelectedIndex = 0;
        }

        public AnpModel ModelBase { get; private set; }
        public List<AnpLayer> LayersSel { get; private set; } = new List<AnpLayer>();
        public short ColorIndex { get { return (short)m_numColor.Value; } }
        public string SurfaceName { get { return m_txtName.Text.Trim(); } }
        public bool IncludeSurfaces { get { return m_chkIncludeSurfaces.Checked; } }

        /// <summary>
        /// I layer proposti sono quelli del disegno che non appartengono al modello base.
        /// </summary>
        private void m_cmbModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_clbLayers.Items.Clear();
            if (m_cmbModel.SelectedIndex < 0) return;
            AnpModel cModel = m_cModels[m_cmbModel.SelectedIndex];
            foreach (AnpLayer cLayer in m_cAllLayers)
            {
                if (!cModel.ExistLayer(cLayer.Name))
                    m_clbLayers.Items.Add(cLayer.Name);
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(SurfaceName) || m_cmbModel.SelectedIndex < 0)
            {
                MessageBox.Show(this, "Inserire il nome della superficie e scegliere il modello base", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            ModelBase = m_cModels[m_cmbModel.SelectedIndex];
            LayersSel = new List<AnpLayer>();
            foreach (string csLayer in m_clbLayers.CheckedItems)
                LayersSel.Add(m_cAllLayers.Find(l => l.Name == csLayer));
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
