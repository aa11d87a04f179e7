/*
 * Edits the settings of one track object: its name, model, sampling, progressive distance and two
 * colours. In create mode the user names the track, picks a model, then picks a polyline in the
 * drawing; CreateTracciato passes everything to AnpTracciatoMng.CreateTracciato, which receives
 * the track field by ref. In modify mode the Load handler locks the name and the creation group,
 * and the Ok handler writes the values onto the existing track before calling ModifyTracciato.
 * Both colours live only as the BackColor of their picture boxes until they are converted back to
 * colour indexes on save.
 */
using Autodesk.AutoCAD.ApplicationServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using A = Autodesk.AutoCAD.Geometry;
using AF = Autodesk.AutoCAD.Interop.Common;
using AG = Autodesk.AutoCAD.GraphicsInterface;
using ADM = Autodesk.AutoCAD.ApplicationServices;            // Document manager
using AD = Autodesk.AutoCAD.DatabaseServices;            // Database services
using AD2 = Autodesk.AutoCAD.Windows;
using ARG = Autodesk.AutoCAD.Runtime;                    // Runtime services
using AED = Autodesk.AutoCAD.EditorInput;                // Editor services
using AE = Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Windows.Data;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Color = System.Drawing.Color;

namespace ZenriTra
{
    public partial class AnpTracciatoDlg : AnpBaseDlg
    {
        /// <summary>
        /// Track being edited; CreateTracciato receives this field by ref, so that call may replace
        /// the object it holds.
        /// </summary>
        AnpTracciato m_cTracciato;
        /// <summary>
        /// Read only by the Load handler to switch between create and modify layouts.
        /// </summary>
        Boolean m_bIsModify;

        /// <summary>
        /// m_cTracciato must be assigned before LoadModels, which reads its ModelHandle to
        /// preselect the matching model.
        /// </summary>
        public AnpTracciatoDlg(ref AnpTracciato cTracciato, Boolean bIsModify)
            : base()
        {
            InitializeComponent();
            m_cTracciato = cTracciato;
            m_txtName.Text = cTracciato.Name;
            m_bIsModify = bIsModify;

            LoadModels();
        }

        /// <summary>
        /// Runs after the constructor, so the model list is already filled when the other controls
        /// are set from the track.
        /// </summary>
        private void AnpTracciatoDlg_Load(object sender, EventArgs e)
        {
            if (m_bIsModify)
            {
                m_gbCreaTracc.Enabled = false;
                m_btnOk.Visible = true;
                m_txtName.Enabled = false;
                m_btnCancel.Text = "Annulla";
            }
            // NumericUpDown rejects values outside its range, so a stored value must fit
            // Minimum/Maximum (1 to 1000 for the progressive distance).
            m_NumCamp.Value = m_cTracciato.Campionamento;
            m_numProgressive.Value = m_cTracciato.DistProgressive;
            m_btnColorTracc.BackColor = AnpUtil.GetColor(m_cTracciato.ColorIndex);
            m_btnColorCurve.BackColor = AnpUtil.GetColor(m_cTracciato.ColorCurveIndex);

        }

        /// <summary>
        /// If LoadModelsFromDb fails the combo stays empty, and both save paths then stop at their
        /// SelectedIndex == -1 check.
        /// </summary>
        private void LoadModels()
        {
            // Makes each AnpModel item show its Name property.
            this.m_cmbModelli.DisplayMember = "Name";
            this.m_cmbModelli.Items.Clear();
            
            List<AnpModel> collModel;

            if (!Program.AnpDocument.Database.LoadModelsFromDb(out collModel))
            {
                return;
            }

            foreach (AnpModel cMod in collModel)
            {
                m_cmbModelli.Items.Add(cMod);
                if (m_cTracciato.ModelHandle == cMod.Handle)
                {
                    m_cmbModelli.SelectedItem = cMod;
                }
            }

            // Falls back to the first model when none matches the track's handle, e.g. for a track
            // with no model yet.
            if (collModel.Count > 0 && m_cmbModelli.SelectedIndex == -1)
            {
                m_cmbModelli.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// After a model is created the list is rebuilt, and the selection returns to the track's
        /// model or the first entry.
        /// </summary>
        private void m_btnModelNew_Click(object sender, EventArgs e)
        {
            String sNewName = null;
            if (!Program.MainPalette.CreateModel(ref sNewName))
            {
                return;
            }

            LoadModels();
        }

        private void m_btnColorTracc_Click(object sender, EventArgs e)
        {
            SelectColorTracc();
        }

        private void m_LinkColorTracc_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectColorTracc();
        }

        private void m_btnColorCurve_Click(object sender, EventArgs e)
        {
            SelectColorCurve();
        }

        private void m_LinkColorCurve_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectColorCurve();
        }

        /// <summary>
        /// Only the chosen colour's index is kept: it is turned into a display colour here and back
        /// into an index on save.
        /// </summary>
        private void SelectColorCurve()
        {
            AD2.ColorDialog colorDialog = new AD2.ColorDialog();

            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                m_btnColorCurve.BackColor = AnpUtil.GetColor(colorDialog.Color.ColorIndex);
            }    
        }

        private void SelectColorTracc()
        {
            AD2.ColorDialog colorDialog = new AD2.ColorDialog();

            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                m_btnColorTracc.BackColor = AnpUtil.GetColor(colorDialog.Color.ColorIndex);
            }      
        }

        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            CreateTracciato();
        }

        private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CreateTracciato();
        }

        private void CreateTracciato()
        {
            String sTrackName = m_txtName.Text;
            if (String.IsNullOrEmpty(sTrackName))
            {
                MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgTraccNameRequered);
                return;
            }

            if (m_cmbModelli.SelectedIndex == -1)
            {
                MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgNoModelSelect);
                return;
            }

            AnpModel cModel = m_cmbModelli.SelectedItem as AnpModel;

            // Hides the dialog so the user can pick in the drawing behind it; it is shown again if
            // selection fails.
            this.Opacity = 0;         
            AD.Entity cEnt;
          
            // Only LWPOLYLINE and POLYLINE entities are offered, and any result above zero counts
            // as failed or cancelled.
            if (AnpPromptMng.SelectEntity(out cEnt, "LWPOLYLINE,POLYLINE", ZenriTra.Properties.AnpCustomResource.msgSelPolyline, "") > 0)
            {
                this.Opacity = 100;
                return;
            }

            // The decimal values are truncated to int.
            int iCamp = (int)m_NumCamp.Value;
            int iProg = (int)m_numProgressive.Value;
            Color colTracc = m_btnColorTracc.BackColor;
            Color colCurve = m_btnColorCurve.BackColor;             

            // The picture box colours are turned back into colour indexes for storage.
            AnpTracciatoMng.CreateTracciato(sTrackName, cEnt.ObjectId, iCamp, cModel.Handle, AnpUtil.GetColorIndex(colTracc), AnpUtil.GetColorIndex(colCurve),
                iProg, ref m_cTracciato);

            DialogResult = System.Windows.Forms.DialogResult.OK;

            this.Close();
        }

        /// <summary>
        /// Used in modify mode; the name is not read here, only the model, numbers and colours are
        /// copied onto the existing track before ModifyTracciato is called.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_cmbModelli.SelectedIndex == -1)
            {
                MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgNoModelSelect);
                return;
            }

            AnpModel cModel = m_cmbModelli.SelectedItem as AnpModel;
            int iCamp = (int)m_NumCamp.Value;
            int iProg = (int)m_numProgressive.Value;
            Color colTracc = m_btnColorTracc.BackColor;
            Color colCurve = m_btnColorCurve.BackColor;

            m_cTracciato.ModelHandle = cModel.Handle;
            m_cTracciato.Campionamento = iCamp;
            m_cTracciato.DistProgressive = iProg;
            m_cTracciato.ColorIndex = AnpUtil.GetColorIndex(colTracc);
            m_cTracciato.ColorCurveIndex = AnpUtil.GetColorIndex(colCurve);

            AnpTracciatoMng.ModifyTracciato(m_cTracciato);
                
            DialogResult = System.Windows.Forms.DialogResult.OK;

            this.Close();
        }
    }
}
