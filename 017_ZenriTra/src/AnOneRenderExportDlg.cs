using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    /// <summary>
    /// Scelta di cosa esportare per il render: il modello, l'immagine raster di sfondo presente
    /// nel disegno (facoltativa) e un'immagine di dettaglio su file (facoltativa).
    /// </summary>
    public partial class AnOneRenderExportDlg : AnpBaseDlg
    {
        private List<AnpModel> m_cModels;
        private List<AnpRasterImage> m_cImages = new List<AnpRasterImage>();

        public AnOneRenderExportDlg(List<AnpModel> cModels)
        {
            InitializeComponent();
            m_cModels = cModels ?? new List<AnpModel>();
            foreach (AnpModel cModel in m_cModels)
                m_cmbModel.Items.Add(cModel.Name);
            if (m_cmbModel.Items.Count > 0)
                m_cmbModel.SelectedIndex = 0;

            m_cmbBackground.Items.Add("");
            AnpPromptMng.GetEntitiesIdByType("IMAGE", out ObjectId[] aIds);
            if (aIds != null)
            {
                foreach (ObjectId cId in aIds)
                {
                    AnpPromptMng.GetRasteImageById(cId, out AnpRasterImage cImage);
                    if (cImage == null) continue;
                    m_cImages.Add(cImage);
                    m_cmbBackground.Items.Add(cImage.Name ?? System.IO.Path.GetFileName(cImage.Path));
                }
            }
            m_cmbBackground.SelectedIndex = 0;
        }

        public AnpModel ModelSel { get; private set; }
        public AnpRasterImage ModelBackground { get; private set; }
        public string ImageDetailPath { get { return m_txtImageDetail.Text; } }
        /// <summary>
        /// Layer del modello a cui si applica la texture (l'immagine di sfondo).
        /// </summary>
        public AnpLayer TexuturLayerSel { get; private set; }

        private void m_cmbModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_cmbTextureLayer.Items.Clear();
            if (m_cmbModel.SelectedIndex < 0) return;
            foreach (AnpLayer cLayer in m_cModels[m_cmbModel.SelectedIndex].Layers)
                m_cmbTextureLayer.Items.Add(cLayer.Name);
            if (m_cmbTextureLayer.Items.Count > 0)
                m_cmbTextureLayer.SelectedIndex = 0;
        }

        private void m_btnImageDetail_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog cDlg = new OpenFileDialog())
            {
                cDlg.Filter = "Immagini (*.jpg;*.png;*.bmp;*.tif)|*.jpg;*.jpeg;*.png;*.bmp;*.tif;*.tiff|Tutti i file (*.*)|*.*";
                if (cDlg.ShowDialog(this) == DialogResult.OK)
                    m_txtImageDetail.Text = cDlg.FileName;
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_cmbModel.SelectedIndex < 0)
            {
                MessageBox.Show(this, Properties.AnpCustomResource.msgErrNoModel, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            ModelSel = m_cModels[m_cmbModel.SelectedIndex];
            TexuturLayerSel = m_cmbTextureLayer.SelectedIndex >= 0 ? ModelSel.Layers[m_cmbTextureLayer.SelectedIndex] : new AnpLayer(ObjectId.Null);
            ModelBackground = m_cmbBackground.SelectedIndex > 0 ? m_cImages[m_cmbBackground.SelectedIndex - 1] : null;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
