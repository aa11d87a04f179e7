/*
 * Dialog that edits the IngombroLeft and IngombroRigth values of one section of a profile and
 * redraws that section's drawing entities. The constructor keeps the caller's section list and
 * profile. Load fills the combo, and selecting the first item raises SelectedIndexChanged, which
 * copies that section's values into the two numeric fields. OK writes the fields back into the
 * selected section, deletes the matching LINE and TEXT entities, redraws them and adds them to the
 * section's group. It can also rebuild the polylines for all sections. OK leaves the dialog open;
 * only Cancel closes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    public class AnpIngobroSingleDlg : AnpBaseDlg
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// This is the caller's own list object, not a copy; the ref parameter is never reassigned,
        /// so it adds nothing beyond that.
        /// </summary>
        private List<AnpSection> m_cSections = null;
        private AnpProfile m_cProfile;

        public AnpIngobroSingleDlg(AnpProfile cProfile, ref List<AnpSection> cSections)
        {
            InitializeComponent();
            m_cSections = cSections;
            m_cProfile = cProfile;
        }

        private void AnpIngobroSingleDlg_Load(object sender, EventArgs e)
        {
            m_cmbSezioni.DisplayMember = "Name";
            m_cmbSezioni.Items.Clear();
            foreach (AnpSection cSect in m_cSections)
            {
                m_cmbSezioni.Items.Add(cSect);
            }
            if (m_cSections.Count > 0)
            {
                // With an empty list nothing is selected, the numeric fields keep their designer
                // values and OK returns at once.
                m_cmbSezioni.SelectedIndex = 0;
            }
        }

        private void m_cmbSezioni_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_cmbSezioni.SelectedItem == null)
            {
                return;
            }
            AnpSection cSect = (AnpSection)m_cmbSezioni.SelectedItem;
            // The Value setter throws if a section value lies outside the control's range, whose
            // Maximum is 1000 in the designer.
            m_numIngDex.Value = (decimal)cSect.IngombroRigth;
            m_NumIngSin.Value = (decimal)cSect.IngombroLeft;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_cmbSezioni.SelectedItem == null)
            {
                return;
            }
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            AnpSection cSect = (AnpSection)m_cmbSezioni.SelectedItem;
            cSect.IngombroLeft = (double)m_NumIngSin.Value;
            cSect.IngombroRigth = (double)m_numIngDex.Value;
            //Cancello tutti gli ingombri di tipo sezione
            ObjectId[] objIds;
            // Both XData keys must match: ANP_SECTION_ING against the profile handle and
            // ANP_SECTION_INGS against this section's handle. Only this section's old entities go,
            // and the other sections keep theirs.
            AnpPromptMng.GetEntitiesIdByType("LINE,TEXT", out objIds);
            foreach (ObjectId objId in objIds)
            {
                string csXDataValue;
                if (Program.AnpDocument.Database.GetXData(objId, AnpCommon.AppXDataName, "ANP_SECTION_ING", out csXDataValue))
                {
                    if (csXDataValue == m_cProfile.Handle.ToString())
                    {
                        if (Program.AnpDocument.Database.GetXData(objId, AnpCommon.AppXDataName, "ANP_SECTION_INGS", out csXDataValue))
                        {
                            if (csXDataValue == cSect.Handle.ToString())
                            {
                                AnpPromptMng.DeleteEntity(objId);
                            }
                        }
                    }
                }
            }
            using (AnpSectionsMng cMng = new AnpSectionsMng())
            {
                List<AcadEntity> acEnts = new List<AcadEntity>();
                // acEnts collects the newly drawn entities so they can be added to the section's
                // group; the m_ckDrawIngTerr state and the profile's DrawDiffQuoteIng setting are
                // passed through.
                cMng.DrawSectionIngombro(m_cProfile, cSect, m_ckDrawIngTerr.Checked, m_cProfile.Sections.DrawDiffQuoteIng, ref acEnts);
                AnpGroupMng.AddItems(cSect.GroupId, acEnts);
                if (m_ckDrawPoly.Checked == true)
                {
                    // Only the profile handle is checked here, so every polyline of this profile
                    // is deleted, and DrawSectionsIngombroPlanimetria then redraws them from the
                    // whole section list.
                    AnpPromptMng.GetEntitiesIdByType("LWPOLYLINE,POLYLINE", out objIds);
                    foreach (ObjectId objId in objIds)
                    {
                        string csXDataValue;
                        if (Program.AnpDocument.Database.GetXData(objId, AnpCommon.AppXDataName, "ANP_SECTION_ING", out csXDataValue))
                        {
                            if (csXDataValue == m_cProfile.Handle.ToString())
                            {
                                AnpPromptMng.DeleteEntity(objId);
                            }
                        }
                    }
                    cMng.DrawSectionsIngombroPlanimetria(m_cProfile, m_cSections);
                }
            }
            // Runs after the using block has disposed the manager, then restores the normal
            // cursor.
            AnpUtil.Flush();
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            // The button also has DialogResult.Cancel, which closes a modal dialog; the explicit
            // Close also covers a dialog shown modeless.
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown m_NumIngSin;
        private System.Windows.Forms.NumericUpDown m_numIngDex;
        private System.Windows.Forms.ComboBox m_cmbSezioni;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox m_ckDrawPoly;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox m_ckDrawIngTerr;

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare 
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            Button m_btnOk;
            Button m_btnCancel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpIngobroSingleDlg));
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.m_NumIngSin = new System.Windows.Forms.NumericUpDown();
            this.m_numIngDex = new System.Windows.Forms.NumericUpDown();
            this.m_cmbSezioni = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_ckDrawPoly = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_ckDrawIngTerr = new System.Windows.Forms.CheckBox();
            m_btnOk = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumIngSin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numIngDex)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_NumIngSin
            // 
            this.m_NumIngSin.DecimalPlaces = 2;
            resources.ApplyResources(this.m_NumIngSin, "m_NumIngSin");
            this.m_NumIngSin.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_NumIngSin.Name = "m_NumIngSin";
            // 
            // m_numIngDex
            // 
            this.m_numIngDex.DecimalPlaces = 2;
            resources.ApplyResources(this.m_numIngDex, "m_numIngDex");
            this.m_numIngDex.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_numIngDex.Name = "m_numIngDex";
            // 
            // m_cmbSezioni
            // 
            this.m_cmbSezioni.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbSezioni.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbSezioni, "m_cmbSezioni");
            this.m_cmbSezioni.Name = "m_cmbSezioni";
            this.m_cmbSezioni.SelectedIndexChanged += new System.EventHandler(this.m_cmbSezioni_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_ckDrawPoly
            // 
            resources.ApplyResources(this.m_ckDrawPoly, "m_ckDrawPoly");
            this.m_ckDrawPoly.Checked = true;
            this.m_ckDrawPoly.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckDrawPoly.Name = "m_ckDrawPoly";
            this.m_ckDrawPoly.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // m_ckDrawIngTerr
            // 
            resources.ApplyResources(this.m_ckDrawIngTerr, "m_ckDrawIngTerr");
            this.m_ckDrawIngTerr.Checked = true;
            this.m_ckDrawIngTerr.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckDrawIngTerr.Name = "m_ckDrawIngTerr";
            this.m_ckDrawIngTerr.TabStop = false;
            this.m_ckDrawIngTerr.UseVisualStyleBackColor = true;
            // 
            // AnpIngobroSingleDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_ckDrawIngTerr);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_ckDrawPoly);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_cmbSezioni);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_NumIngSin);
            this.Controls.Add(this.m_numIngDex);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpIngobroSingleDlg";
            this.Load += new System.EventHandler(this.AnpIngobroSingleDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_NumIngSin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numIngDex)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
