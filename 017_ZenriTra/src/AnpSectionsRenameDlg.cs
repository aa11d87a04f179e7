/*
 * Lets the user rename a chosen subset of a profile's sections and set the plan scale in one step.
 * On load the list view shows every section, checked, with the section object stored in each
 * item's Tag. The OK handler splits the items into checked and unchecked lists and passes both to
 * the rename manager. It then redraws the whole section list in the profile, stores the scale as
 * XData on the profile entity and refreshes the main palette.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZenriTra.Properties;
using Microsoft.Win32;

namespace ZenriTra
{
    public class AnpSectionsRenameDlg : AnpBaseDlg
    {
        /// <summary>
        /// Profile whose Sections.ScalePlanimetria is read into the scale box and written back on
        /// OK.
        /// </summary>
        private AnpProfile m_cProfile;
        /// <summary>
        /// Every section shown in the list, and also the list that is redrawn after renaming,
        /// whether or not each one was checked.
        /// </summary>
        private List<AnpSection> m_cSectionsList;

        private IContainer components;
        private Label m_lblTitolo;
        private GroupBox groupBox1;
        private Label label4;
        private TextBox m_txtPrefix;
        private Label label2;
        private NumericUpDown m_numSection;
        private CheckBox m_ckSelAll;
        private ListView m_cLVSections;
        private ColumnHeader m_cColNomeEntita;
        private NumericUpDown m_NumScale;
        private Label label9;

        public AnpSectionsRenameDlg(AnpProfile cProfile, List<AnpSection> cSectionsList)
        {
            InitializeComponent();

            m_cProfile = cProfile;
            m_cSectionsList = cSectionsList;

            // The scale box holds the stored value times 1000, so 0.5 shows as 500. A product
            // outside the box's 1–100000 range makes the NumericUpDown setter throw.
            m_NumScale.Value = (decimal)m_cProfile.Sections.ScalePlanimetria * 1000;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            List<AnpSection> cSectionSel = new List<AnpSection>();
            List<AnpSection> cSectionNoSel = new List<AnpSection>();

            // Each item's Tag is the AnpSection set in the Load handler, so the cast depends on
            // that handler having filled the list.
            foreach (ListViewItem cViewItem in m_cLVSections.Items)
            {
                AnpSection cAnpSection = (AnpSection)cViewItem.Tag;
                
                if (cViewItem.Checked)
                    cSectionSel.Add(cAnpSection);
                else
                    cSectionNoSel.Add(cAnpSection);                
            }

            // With nothing checked the dialog warns and stays open without renaming anything.
            if (cSectionSel.Count == 0)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrorNoSectSel);
                return;
            }

            this.Cursor = Cursors.WaitCursor;
            string sPrefix = m_txtPrefix.Text;
            int iRename = (int)m_numSection.Value;
            // Reverses the ×1000 from the constructor, so 500 becomes 0.5. It is assigned before
            // both managers are called, so any reading of it during renaming or drawing sees the
            // new value.
            m_cProfile.Sections.ScalePlanimetria = (double)m_NumScale.Value / 1000;

            List<string> cListLog = new List<string>();
            using (AnpSectionsMng cSectionsMng = new AnpSectionsMng())
                cSectionsMng.RenameSections(m_cProfile, ref cSectionSel, sPrefix, iRename, cSectionNoSel, ref cListLog);

            using (AnpProfileMng cProfileMng = new AnpProfileMng())
                cProfileMng.DrawSectiosInProfile(m_cProfile, m_cSectionsList, out _, ref cListLog);
            // The scale is saved as text under the given XData key on the profile's entity.
            Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTSCALETEXT", m_cProfile.Sections.ScalePlanimetria.ToString());
            Program.MainPalette.InitializeControl();

            this.Cursor = Cursors.Arrow;
            this.Close();
        }

        private void AnpSectionsRenameDlg_Load(object sender, EventArgs e)
        {
            foreach (AnpSection cAnpSect in m_cSectionsList)
            {
                ListViewItem lstItem = m_cLVSections.Items.Add(cAnpSect.Name);
                // Items start checked to match the select-all box, which is checked by default.
                lstItem.Checked = true;
                lstItem.Tag = cAnpSect;
            }
        }

        private void m_ckSelAll_CheckedChanged(object sender, EventArgs e)
        {
            // Applies the select-all box's new state to every item, checking or unchecking them
            // all.
            bool bSelect = false;
            if (m_ckSelAll.Checked)
                bSelect = true;

            foreach (ListViewItem lstItem in m_cLVSections.Items)
                lstItem.Checked = bSelect;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpSectionsRenameDlg));
            m_lblTitolo = new Label();
            groupBox1 = new GroupBox();
            m_NumScale = new NumericUpDown();
            label9 = new Label();
            m_numSection = new NumericUpDown();
            label4 = new Label();
            m_txtPrefix = new TextBox();
            label2 = new Label();
            m_ckSelAll = new CheckBox();
            m_cLVSections = new ListView();
            m_cColNomeEntita = new ColumnHeader();
            Button m_btnOk = new Button();
            Button m_btnCancel = new Button();
            groupBox1.SuspendLayout();
            ((ISupportInitialize)m_NumScale).BeginInit();
            ((ISupportInitialize)m_numSection).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new EventHandler(m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
            m_lblTitolo.ForeColor = Color.DimGray;
            m_lblTitolo.Name = "m_lblTitolo";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(m_NumScale);
            groupBox1.Controls.Add(label9);
            groupBox1.Controls.Add(m_numSection);
            groupBox1.Controls.Add(label4);
            groupBox1.Controls.Add(m_txtPrefix);
            groupBox1.Controls.Add(label2);
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // m_NumScale
            // 
            m_NumScale.Increment = new decimal(new int[] { 500, 0, 0, 0 });
            resources.ApplyResources(m_NumScale, "m_NumScale");
            m_NumScale.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            m_NumScale.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            m_NumScale.Name = "m_NumScale";
            m_NumScale.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // label9
            // 
            resources.ApplyResources(label9, "label9");
            label9.Name = "label9";
            // 
            // m_numSection
            // 
            resources.ApplyResources(m_numSection, "m_numSection");
            m_numSection.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            m_numSection.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            m_numSection.Name = "m_numSection";
            m_numSection.Value = new decimal(new int[] { 14, 0, 0, 65536 });
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.BackColor = Color.Transparent;
            label4.Name = "label4";
            // 
            // m_txtPrefix
            // 
            resources.ApplyResources(m_txtPrefix, "m_txtPrefix");
            m_txtPrefix.Name = "m_txtPrefix";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // m_ckSelAll
            // 
            resources.ApplyResources(m_ckSelAll, "m_ckSelAll");
            m_ckSelAll.Checked = true;
            m_ckSelAll.CheckState = CheckState.Checked;
            m_ckSelAll.Name = "m_ckSelAll";
            m_ckSelAll.UseVisualStyleBackColor = true;
            m_ckSelAll.CheckedChanged += new EventHandler(m_ckSelAll_CheckedChanged);
            // 
            // m_cLVSections
            // 
            m_cLVSections.BackColor = Color.White;
            m_cLVSections.CheckBoxes = true;
            m_cLVSections.Columns.AddRange(new ColumnHeader[] { m_cColNomeEntita });
            resources.ApplyResources(m_cLVSections, "m_cLVSections");
            m_cLVSections.ForeColor = Color.DimGray;
            m_cLVSections.FullRowSelect = true;
            m_cLVSections.GridLines = true;
            m_cLVSections.HideSelection = false;
            m_cLVSections.MultiSelect = false;
            m_cLVSections.Name = "m_cLVSections";
            m_cLVSections.UseCompatibleStateImageBehavior = false;
            m_cLVSections.View = View.Details;
            // 
            // m_cColNomeEntita
            // 
            resources.ApplyResources(m_cColNomeEntita, "m_cColNomeEntita");
            // 
            // AnpSectionsRenameDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(m_ckSelAll);
            this.Controls.Add(m_cLVSections);
            this.Controls.Add(groupBox1);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(m_lblTitolo);
            this.Name = "AnpSectionsRenameDlg";
            this.Load += new EventHandler(AnpSectionsRenameDlg_Load);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((ISupportInitialize)m_NumScale).EndInit();
            ((ISupportInitialize)m_numSection).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
