using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Virtual
{
    /// <summary>
    /// Pannello Strati dei modellatori del dialog di gestione scena: le superfici ricavate dai
    /// corridor, ciascuna modificabile con RensavikCorrLayerDlg.
    /// </summary>
    public class RensavikCorrLayersUC : UserControl
    {
        private Form m_cFormParent;
        private ListView m_cLVCorrLayers;

        public RensavikCorrLayersUC()
        {
            InitializeComponent();
        }

        public void LoadFrame(Form cFormParent)
        {
            m_cFormParent = cFormParent;
            m_cLVCorrLayers.Items.Clear();
            List<RensavikCorridorSurface> cCorrSurfaces;
            if (!Program.LandDocument.Database.LoadCorridorSurfacesNoFace3DFromDb(out cCorrSurfaces))
            {
                return;
            }
            foreach (RensavikCorridorSurface cSurface in cCorrSurfaces)
            {
                ListViewItem cItem = m_cLVCorrLayers.Items.Add(cSurface.Name);
                cItem.SubItems.Add(cSurface.LayerName);
                cItem.Tag = cSurface;
            }
        }

        private void m_cLVCorrLayers_DoubleClick(object sender, EventArgs e)
        {
            if (m_cLVCorrLayers.SelectedItems.Count == 0)
            {
                return;
            }
            RensavikCorridorSurface cSurface = (RensavikCorridorSurface)m_cLVCorrLayers.SelectedItems[0].Tag;
            RensavikCorrLayerDlg dlg = new RensavikCorrLayerDlg(ref cSurface);
            if (m_cFormParent != null)
            {
                m_cFormParent.Opacity = 0;
                dlg.ShowDialog(m_cFormParent);
                LoadFrame(m_cFormParent);
            }
            else
            {
                dlg.ShowDialog(this);
            }
        }

        private void InitializeComponent()
        {
            m_cLVCorrLayers = new ListView();
            m_cLVCorrLayers.Dock = DockStyle.Fill;
            m_cLVCorrLayers.View = View.Details;
            m_cLVCorrLayers.FullRowSelect = true;
            m_cLVCorrLayers.MultiSelect = false;
            m_cLVCorrLayers.Columns.Add("Nome", 160);
            m_cLVCorrLayers.Columns.Add("Layer", 160);
            m_cLVCorrLayers.DoubleClick += new EventHandler(m_cLVCorrLayers_DoubleClick);
            this.Controls.Add(m_cLVCorrLayers);
            this.Name = "RensavikCorrLayersUC";
            this.Size = new System.Drawing.Size(420, 320);
        }
    }
}
