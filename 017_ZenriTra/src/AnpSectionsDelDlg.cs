/*
 * Shows a profile's sections as a checkable list and, after a Yes to a confirmation, deletes the
 * checked ones through AnpSectionsMng.DeleteSections. Each list item carries its AnpSection in
 * Tag, so the OK handler splits the items into checked and unchecked sections. When deletion
 * succeeds and the line flag is set, the kept sections are redrawn in the profile through
 * AnpProfileMng.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Runtime;
using Autodesk;


namespace ZenriTra
{
    public class AnpSectionsDelDlg : AnpBaseDlg
    {
        AnpProfile m_cProfile;
        List<AnpSection> m_cSectionsList;
        /// <summary>
        /// Passed to DeleteSections and also decides whether the kept sections are redrawn
        /// afterwards.
        /// </summary>
        bool m_bDeleteLine;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox m_ckSelAll;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.ListView m_cLVSections;
        private System.Windows.Forms.ColumnHeader m_cColNomeEntita;

        public AnpSectionsDelDlg(AnpProfile cProfile, List<AnpSection> cSectionsList, bool bDeleteLine)
        {
            this.InitializeComponent();

            m_cProfile = cProfile;
            m_bDeleteLine = bDeleteLine;
            m_cSectionsList = cSectionsList;
        }

        #region Gestione caricamento iniziale
        /// <summary>
        /// carica iniziale la lista di sezioni
        /// </summary>
        private void AnpSectionsDelDlg_Load(object sender, EventArgs e)
        {
            foreach (AnpSection cSection in m_cSectionsList)
            {
                ListViewItem newItem = m_cLVSections.Items.Add(cSection.Name);
                newItem.Checked = false;
                // Tag holds the section object so the OK handler works from the objects rather
                // than from the item text.
                newItem.Tag = cSection;
            }            
        }
        #endregion
        
        #region Gestione chiamate ai comandi


        /// <summary>
        /// Sets every item to the checkbox's state, so unchecking it also clears items checked one
        /// by one.
        /// </summary>
        private void m_ckSelAll_CheckedChanged(object sender, EventArgs e)
        {
            bool bChecked = false;

            if (m_ckSelAll.Checked)
            {
                bChecked = true;
            }

            foreach (ListViewItem cLvItem in m_cLVSections.Items)
            {
                cLvItem.Checked = bChecked;
            }
        }

        /// <summary>
        /// pulsante ok premuto
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            DialogResult dlgRes = MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgSureDelSectionssSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            // Only No returns here; the box offers just Yes and No.
            if (dlgRes == DialogResult.No)
                return;

            List<AnpSection> cSectionDel = new List<AnpSection>();
            List<AnpSection> cSectionKeep = new List<AnpSection>();

            // Each item lands in exactly one list: checked ones to delete, unchecked ones to keep
            // for the redraw.
            foreach (ListViewItem cLVItem in m_cLVSections.Items)
            {
                AnpSection cSection = (AnpSection)cLVItem.Tag;

                if (cLVItem.Checked == true)
                {
                    cSectionDel.Add(cSection);
                }
                else
                {
                    cSectionKeep.Add(cSection);
                }
            }

            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            Boolean bRes = false;

            using (AnpSectionsMng cMng = new AnpSectionsMng())
            {
                bRes = cMng.DeleteSections(m_cProfile, cSectionDel, m_bDeleteLine);
            }

            List<string> cList = new List<string>();

            // The redraw uses only the unchecked sections and runs only when deletion reported
            // success with the line flag set.
            if (bRes && m_bDeleteLine)
            {
                using (AnpProfileMng cMngProf = new AnpProfileMng())
                {
                    List<AnpPoint> cPointsListProfile;
                    cMngProf.DrawSectiosInProfile(m_cProfile, cSectionKeep, out cPointsListProfile, ref cList);
                }
            }

            // The wait cursor set before deletion is restored before the dialog closes.
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            Close();
        }

        #endregion

        #region Dichiarazione dei controlli

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The list view shows checkboxes in a single details column, and the Cancel button carries
        /// DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Button m_btnOk;
            System.Windows.Forms.Button m_btnCancel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionsDelDlg));
            this.m_ckSelAll = new System.Windows.Forms.CheckBox();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_cLVSections = new System.Windows.Forms.ListView();
            this.m_cColNomeEntita = new System.Windows.Forms.ColumnHeader();
            m_btnOk = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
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
            // 
            // m_ckSelAll
            // 
            resources.ApplyResources(this.m_ckSelAll, "m_ckSelAll");
            this.m_ckSelAll.Name = "m_ckSelAll";
            this.m_ckSelAll.UseVisualStyleBackColor = true;
            this.m_ckSelAll.CheckedChanged += new System.EventHandler(this.m_ckSelAll_CheckedChanged);
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";

            this.m_cLVSections.BackColor = System.Drawing.Color.White;
            this.m_cLVSections.CheckBoxes = true;
            this.m_cLVSections.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                this.m_cColNomeEntita});
            resources.ApplyResources(this.m_cLVSections, "m_cLVSections");
            this.m_cLVSections.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLVSections.FullRowSelect = true;
            this.m_cLVSections.GridLines = true;
            this.m_cLVSections.HideSelection = false;
            this.m_cLVSections.MultiSelect = false;
            this.m_cLVSections.Name = "m_cLVSections";
            this.m_cLVSections.UseCompatibleStateImageBehavior = false;
            this.m_cLVSections.View = System.Windows.Forms.View.Details;
            // 
            // m_cColNomeEntita
            // 
            resources.ApplyResources(this.m_cColNomeEntita, "m_cColNomeEntita");
            // 
            // AnpSectionsDelDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_ckSelAll);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_cLVSections);
            this.Name = "AnpSectionsDelDlg";
            this.Load += new System.EventHandler(this.AnpSectionsDelDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
