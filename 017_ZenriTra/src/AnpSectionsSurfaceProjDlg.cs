/*
 * Gathers the settings for drawing a profile's corridor surface and terrain, hands them to
 * AnpSurfacesMng, then stores them on the profile object as extended data. The Load handler seeds
 * the checkboxes and the two colour indices from the profile and fills the model list from the
 * database. The colour pickers and checkbox handlers change that state while the dialog is open.
 * The OK handler reads it all in one pass, draws, saves and closes.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Exception = Autodesk.AutoCAD.Runtime.Exception;
using notacad = System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;

namespace ZenriTra
{
    public partial class AnpSectionsSurfaceProjDlg : AnpBaseDlg
    {
        /// <summary>
        /// Set in the constructor. Load reads its stored settings, and every SetXData call in the
        /// OK handler targets its ObjectId.
        /// </summary>
        private AnpProfile m_cProfile;
        /// <summary>
        /// Drawing indices, loaded from the profile when the dialog opens if it has them stored
        /// (not 0). Picking a colour replaces them.
        /// </summary>
        short m_nColorIndex = 1;
        /// <summary>
        /// Falls back to 94 when the profile stores 0 for the external colour.
        /// </summary>
        short m_nColorExtIndex = 94;

        public AnpSectionsSurfaceProjDlg(AnpProfile cProfile)
        {
            InitializeComponent();
            m_cProfile = cProfile;
        }
        
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            //determino se disegnacorridoio esterno
            bool drawSurfExt = m_ckDrawSurfExt.Checked;            
            AnpSurfacesMng cSMng = new AnpSurfacesMng();
            
            bool includiConfini = m_ckIncludeIntersects.Checked;
            bool loft = m_ckLoftSurface.Checked;
            
            AnpModel selectedModello = m_cmbModelli.SelectedItem as AnpModel;

            // Asking for model borders with no model selected shows a warning and returns before
            // drawing, saving or closing, so the user can pick one. An empty model list always
            // ends here when the box is ticked.
            if (includiConfini && selectedModello == null)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgNoModelSel);
                return;
            }

            // With borders off, the drawing ignores whatever the combo shows and no model handle
            // is written, so any handle saved earlier stays on the profile.
            if (includiConfini == false)
                selectedModello = null;

            bool hiddenModel = m_ckHiddenModel.Checked;

            // Drawing runs before saving. If it throws, none of the settings below are written and
            // the dialog stays open.
            cSMng.DrawCorridorAndTerrain(m_cProfile, m_nColorIndex, drawSurfExt, m_nColorExtIndex, hiddenModel, includiConfini, selectedModello, loft);

            //salvo le impostazioni nel db
            Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SURFPROJCOLOR", m_nColorIndex.ToString());
            Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SURFEXTCOLOR", m_nColorExtIndex.ToString());
            
            // Flags are stored as the strings "1" or "0".
            if (drawSurfExt)
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_ISSURFEXT", "1");
            else
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_ISSURFEXT", "0");
            
            if (selectedModello != null)
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SURFMODELBORDER", selectedModello.Handle.ToString());            

            if (includiConfini)
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SURFINCLUDEBORDER", "1");
            else
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SURFINCLUDEBORDER", "0");

            if (loft)
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SURCREATELOFT", "1");
            else
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SURCREATELOFT", "0");

            // The OK button has no DialogResult, so the dialog closes here explicitly.
            this.Close();
        }

        private void m_LinkColorProj_LinkClicked(object sender, notacad.LinkLabelLinkClickedEventArgs e)
        {
            SelectColor();
        }

        private void m_btnColor_Click(object sender, EventArgs e)
        {
            SelectColor();
        }

        /// <summary>
        /// Cancelling the colour dialog leaves both the index and the swatch unchanged. The swatch
        /// is rebuilt from the index via AnpUtil.GetColor, so it always matches what will be saved.
        /// </summary>
        private void SelectColor()
        {
            ColorDialog cDlg = new ColorDialog();
            if (cDlg.ShowDialog() == notacad.DialogResult.OK)
            {                
                m_nColorIndex = cDlg.Color.ColorIndex;
                m_btnColor.BackColor = AnpUtil.GetColor(m_nColorIndex);
            }
        }

        private void SelectColorExt()
        {
            ColorDialog cDlg = new ColorDialog();
            if (cDlg.ShowDialog() == notacad.DialogResult.OK)
            {
                m_nColorExtIndex = cDlg.Color.ColorIndex;
                m_btnColorExt.BackColor = AnpUtil.GetColor(m_nColorExtIndex);
            }
        }

        private void linkLabel1_LinkClicked(object sender, notacad.LinkLabelLinkClickedEventArgs e)
        {
            SelectColorExt();
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            SelectColorExt();
        }

        /// <summary>
        /// Also fires when Load sets Checked from the profile, but only if the value differs from
        /// the designer's default of checked. That keeps the external colour controls in step with
        /// the saved setting.
        /// </summary>
        private void m_ckDrawSurfExt_CheckedChanged(object sender, EventArgs e)
        {
            m_btnColorExt.Enabled = m_ckDrawSurfExt.Checked;
            m_linkColorExt.Enabled = m_ckDrawSurfExt.Checked;
        }

        private void AnpSectionsSurfaceDlg_Load(object sender, EventArgs e)
        {
            m_ckDrawSurfExt.Checked = m_cProfile.DrawSurfaceExt;
            m_ckLoftSurface.Checked = m_cProfile.IsCorridorSurfaceLoft;
            if (m_cProfile.SurfaceProjColorIndex != 0)
                m_nColorIndex = m_cProfile.SurfaceProjColorIndex;
            if (m_cProfile.SurfaceExtColorIndex != 0)
                m_nColorExtIndex = m_cProfile.SurfaceExtColorIndex;
            m_btnColor.BackColor = AnpUtil.GetColor(m_nColorIndex);
            m_btnColorExt.BackColor = AnpUtil.GetColor(m_nColorExtIndex);
            
            // DisplayMember is set before DataSource so the list shows model names from the first
            // bind.
            m_cmbModelli.DisplayMember = "Name";
            List<AnpModel> models;
            Program.AnpDocument.Database.LoadModelsFromDb(out models);
            m_cmbModelli.DataSource = models;
            
            // Selects the first model as a default. An empty list leaves nothing selected.
            if (models.Count > 0)
                m_cmbModelli.SelectedIndex = 0;

            m_ckIncludeIntersects.Checked = m_cProfile.IncludeModelBorder;
            // Replaces the default with the model whose handle matches the stored one. If no
            // handle matches, the first model stays selected; return simply ends Load.
            foreach (AnpModel cMod in m_cmbModelli.Items)
            {
                if (cMod.Handle == m_cProfile.ModelHandleSurfaceBorder)
                {
                    m_cmbModelli.SelectedItem = cMod;
                    return;
                }
            }
        }
        
        private void m_ckIncludeIntersects_CheckedChanged(object sender, EventArgs e)
        {
            m_cmbModelli.Enabled = m_ckIncludeIntersects.Checked;
        }
    }
}
