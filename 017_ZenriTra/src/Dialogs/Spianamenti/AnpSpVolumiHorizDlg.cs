using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using ZenriTra.Dialogs.Spianamenti;
using ZenriTra.Properties;

namespace ZenriTra
{
    /// <summary>
    /// Volume di scavo e riporto di un modello terreno rispetto a un piano orizzontale a quota
    /// data, dentro una polilinea di contorno: lo stesso calcolo dei volumi tra modelli
    /// (AnpSurfacesMng.VolumePrisma) con IsHorizontal. I risultati si mostrano a fine calcolo.
    /// </summary>
    public partial class AnpSpVolumiHorizDlg : AnpBaseDlg
    {
        private AnpVolumeModel m_cVolume;
        private Class.CutAndFillContext m_cContex = new Class.CutAndFillContext();

        public AnpSpVolumiHorizDlg(AnpVolumeModel cVolume)
        {
            InitializeComponent();
            m_cVolume = cVolume;
            m_txtName.Text = cVolume.Name;
            m_numQuota.Value = Math.Max(m_numQuota.Minimum, Math.Min(m_numQuota.Maximum, (decimal)cVolume.QuotaBase));
            m_cmbModelli.DisplayMember = "Name";
            if (Program.AnpDocument.Database.LoadModelsFromDb(out List<AnpModel> cModels))
            {
                foreach (AnpModel cModel in cModels)
                {
                    m_cmbModelli.Items.Add(cModel);
                    if (cModel.Handle == cVolume.ModelHandle)
                        m_cmbModelli.SelectedItem = cModel;
                }
            }
            if (m_cmbModelli.SelectedIndex < 0 && m_cmbModelli.Items.Count > 0)
                m_cmbModelli.SelectedIndex = 0;
        }

        private void m_btnSelPoly_Click(object sender, EventArgs e)
        {
            Hide();
            try
            {
                if (AnpPromptMng.SelectEntity(out Entity cEnt, "POLYLINE,LWPOLYLINE", AnpCustomResource.msgSelPolyCont, "") == 0 && cEnt != null)
                    m_cContex.BorderId = cEnt.ObjectId;
            }
            finally
            {
                Show();
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            string csVolumiName = AnpLayerMng.SanitizeLayerName(m_txtName.Text);
            if (string.IsNullOrEmpty(csVolumiName))
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgNameRequired);
                return;
            }
            if (!(m_cmbModelli.SelectedItem is AnpModel cModel))
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgNoModelTerrainSel);
                return;
            }
            if (m_cContex.BorderId.IsNull)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgSelPolyCont);
                return;
            }

            m_cContex.ObjectId = m_cVolume.ObjectId;
            m_cContex.Model = cModel;
            m_cContex.ModelProjet = null;
            m_cContex.DrawHatch = m_ckDrawAree.Checked;
            m_cContex.NumTriangle = m_ckNumTriangoli.Checked;
            m_cContex.VolName = csVolumiName;
            m_cContex.Layer = AnpCommon.LayerVolumi + "_" + csVolumiName.ToUpper();
            m_cContex.IsHorizontal = true;
            m_cContex.QuotaHoriz = (double)m_numQuota.Value;
            m_cContex.CreateModel = true;
            m_cContex.Type = AnpVolumeType.DEFAULT;
            m_cContex.DetailFileName = System.IO.Path.Combine(AnpPromptMng.GetDwgPath(), csVolumiName + ".dat");

            // Volume rispetto al piano orizzontale: il calcolo a prismi di AnpSurfacesMng con IsHorizontal, senza modello
            // di progetto (come fa il dialogo dello spianamento)
            AnpSurfacesMng cSurf = new AnpSurfacesMng();
            cSurf.VolumePrisma(m_cContex.ObjectId, csVolumiName, m_cContex.Layer, m_cContex.BorderId, cModel, new AnpModel(""),
                               m_cContex.DrawHatch, false, m_cContex.NumTriangle, 5, 5, false, true, m_cContex.QuotaHoriz, true,
                               out double dVolRiporto, out double dVolScavo, out double dArea2D, out bool bResult);
            m_cContex.VolRiporto = dVolRiporto; m_cContex.VolScavo = dVolScavo; m_cContex.Area2D = dArea2D;
            if (!bResult)
            {
                AnpPromptMng.WriteMessage("\n" + AnpSurfacesMng.Error);
                DialogResult = DialogResult.Cancel;
                Close();
                return;
            }

            AnpSpVolumiHorizDlgShowDlg cShow = new AnpSpVolumiHorizDlgShowDlg
            {
                Row1 = AnpCustomResource.msgVolumeScavo2 + " " + Math.Round(m_cContex.VolScavo, 3) + "   " + AnpCustomResource.msgVolumeRiporto2 + " " + Math.Round(m_cContex.VolRiporto, 3),
                Row2 = "Area 2D: " + Math.Round(m_cContex.Area2D, 3),
            };
            cShow.ShowDialog(this);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
