/*
 * Lets the user pick a block reference in the drawing and a range of sections, then passes both to
 * AnpSectionsMng.InsertSectionsBlock. The combos are filled from the constructor's list.
 * SelectBlock hides the form during the pick, matches the block to a section through
 * GetSectionPolyline and stores the block and the start section in fields. The OK handler reads
 * those fields along with the combo selections, so a successful SelectBlock must come before OK.
 */
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZenriTra
{
    public class AnpSectionsBlockInsDlg : Form
    {
        private AnpProfile m_cProfile;
        List<AnpSection> m_cSectionsList = new List<AnpSection>();
        private Autodesk.AutoCAD.DatabaseServices.Entity m_cBlock;
        /// <summary>
        /// Entry of m_cSectionsList whose Name equals the section GetSectionPolyline returned; the
        /// inserted range starts here, not at the start combo's own selection.
        /// </summary>
        private AnpSection m_cSectionStart;

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.GroupBox m_gbProj;
        public System.Windows.Forms.Label label7;
        private System.Windows.Forms.LinkLabel m_linkSelPoly;
        private System.Windows.Forms.Button m_cBtnSelPolyLine;
        private System.Windows.Forms.ComboBox m_cmbSectionsEnd;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox m_cmbSectionsStart;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label m_lblTitolo;        

        public AnpSectionsBlockInsDlg(AnpProfile cProfile, List<AnpSection> cSectionsList)
        {
            this.InitializeComponent();

            m_cProfile = cProfile;
            m_cSectionsList = cSectionsList;

            // Items hold AnpSection objects, and DisplayMember makes each combo show their Name.
            m_cmbSectionsStart.DisplayMember = "Name";
            m_cmbSectionsEnd.DisplayMember = "Name";
        }
        
        private void AnpSectionsBlockInsDlg_Load(Object sender, EventArgs e)
        {
            foreach (AnpSection cSect in m_cSectionsList)
            {
                m_cmbSectionsStart.Items.Add(cSect);
                m_cmbSectionsEnd.Items.Add(cSect);
            }

            // With an empty list both combos keep SelectedIndex -1, which OK rejects; with four
            // sections start gets index 0 and end index 3, covering the whole list.
            if (m_cSectionsList.Count > 0)
            {
                m_cmbSectionsStart.SelectedIndex = 0;
                m_cmbSectionsEnd.SelectedIndex = m_cSectionsList.Count - 1;
            }
        }

        private void m_linkSelPoly_LinkClicked(Object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.SelectBlock();
        }

        private void m_cBtnSelPolyLine_Click(Object sender, EventArgs e)
        {
            this.SelectBlock();
        }

        private bool SelectBlock()
        {
            // The form is hidden while the drawing prompt runs and shown again whether or not the
            // pick succeeds.
            this.Visible = false;

            bool bRes = AnpPromptMng.SelectEntityM(out m_cBlock, "BLOCKREFERENCE,INSERT", ZenriTra.Properties.AnpCustomResource.msgSelBlock);

            this.Visible = true;

            if (!bRes) return false;

            AnpSectionsMng cMng = new AnpSectionsMng();

            List<AnpSection> cSections;
            // Sections are reloaded from the document database, and the match found among them is
            // mapped back by Name so the combo receives an object it already holds.
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(m_cProfile, out cSections);

            AnpSection cSectProj;

            // Result 1 selects the matched section; 0 and 2 clear the block, warn and return
            // false; any other value falls through to return true.
            int iRes = cMng.GetSectionPolyline(m_cBlock, cSections, out cSectProj);

            if (iRes == 1)
            {
                foreach (AnpSection cSecIt in m_cSectionsList)
                {
                    if (cSecIt.Name == cSectProj.Name)
                    {
                        m_cmbSectionsStart.SelectedItem = cSecIt;
                        m_cSectionStart = cSecIt;
                        break;
                    }
                }

                m_cmbSectionsStart.SelectedItem = m_cSectionStart;
            }
            else if (iRes == 0)
            {
                m_cBlock = null;
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrObjSelIncorrect);
                return false;
            }
            else if (iRes == 2)
            {
                m_cBlock = null;
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgNoSezTrovata);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each failed check warns and returns, leaving the dialog open.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_cBlock == null || m_cSectionStart == null)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgNoBloccoSel);
                return;
            }

            if (m_cmbSectionsStart.SelectedIndex == -1)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrNoSectStartSel);
                return;
            }

            if (m_cmbSectionsEnd.SelectedIndex == -1)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrNoSectEndSel);
                return;
            }

            // Both the start shown in the combo and the start found from the block must lie at or
            // before the end; with end at index 2, a start at index 3 in either place is rejected.
            if (m_cmbSectionsStart.SelectedIndex > m_cmbSectionsEnd.SelectedIndex ||
                m_cSectionsList.IndexOf(m_cSectionStart) > m_cmbSectionsEnd.SelectedIndex)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrSelSectIncorrect);
                return;
            }


            AnpSection cSectionEnd = (AnpSection)m_cmbSectionsEnd.SelectedItem;

            List<AnpSection> cSectionsList = new List<AnpSection>();
            Boolean bBegin = false;

            // Collects from the first section whose Name equals the start's through the end item,
            // compared by reference; for A, B, C, D with start B and end C the list becomes B, C.
            foreach (AnpSection cSect in m_cSectionsList)
            {
                if (!bBegin && cSect.Name == m_cSectionStart.Name)
                {
                    bBegin = true;
                    cSectionsList.Add(cSect);
                }
                else if (bBegin)
                {
                    cSectionsList.Add(cSect);
                }

                if ((object)cSect == (object)cSectionEnd)
                    break;
            }

            AnpSectionsMng cMng = new AnpSectionsMng();
            cMng.InsertSectionsBlock(m_cBlock as Autodesk.AutoCAD.DatabaseServices.BlockReference, cSectionsList, m_cSectionStart.AssePointSectionProj);

            Close();
        }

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
        /// Texts and positions come from the form's resources; Cancel is the form's CancelButton,
        /// so Escape closes the dialog, while OK closes only through m_btnOk_Click.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionsBlockInsDlg));
            System.Windows.Forms.Button m_btnOk;
            System.Windows.Forms.Button m_btnCancel;
            this.m_gbProj = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.m_linkSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            this.m_cmbSectionsEnd = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_cmbSectionsStart = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            m_btnOk = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            this.m_gbProj.SuspendLayout();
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
            // m_gbProj
            // 
            this.m_gbProj.Controls.Add(this.label7);
            this.m_gbProj.Controls.Add(this.m_linkSelPoly);
            this.m_gbProj.Controls.Add(this.m_cBtnSelPolyLine);
            resources.ApplyResources(this.m_gbProj, "m_gbProj");
            this.m_gbProj.Name = "m_gbProj";
            this.m_gbProj.TabStop = false;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // m_linkSelPoly
            // 
            resources.ApplyResources(this.m_linkSelPoly, "m_linkSelPoly");
            this.m_linkSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkSelPoly.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkSelPoly.Name = "m_linkSelPoly";
            this.m_linkSelPoly.TabStop = true;
            this.m_linkSelPoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkSelPoly_LinkClicked);
            // 
            // m_cBtnSelPolyLine
            // 
            resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
            // 
            // m_cmbSectionsEnd
            // 
            this.m_cmbSectionsEnd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbSectionsEnd.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbSectionsEnd, "m_cmbSectionsEnd");
            this.m_cmbSectionsEnd.Name = "m_cmbSectionsEnd";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_cmbSectionsStart
            // 
            this.m_cmbSectionsStart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.m_cmbSectionsStart, "m_cmbSectionsStart");
            this.m_cmbSectionsStart.FormattingEnabled = true;
            this.m_cmbSectionsStart.Name = "m_cmbSectionsStart";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // AnpSectionsBlockInsDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_gbProj);
            this.Controls.Add(this.m_cmbSectionsEnd);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cmbSectionsStart);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpSectionsBlockInsDlg";
            this.Load += new System.EventHandler(this.AnpSectionsBlockInsDlg_Load);
            this.m_gbProj.ResumeLayout(false);
            this.m_gbProj.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
