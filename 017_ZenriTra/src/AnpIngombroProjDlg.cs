/*
 * A dialog for setting the left and right IngombroLeft/IngombroRigth values on a list of
 * AnpSection objects, then drawing them into the drawing. The constructor stores the profile and
 * the caller's section list. Load binds the grid to that list, so every edit made here changes the
 * caller's own AnpSection objects. The two numeric controls and button1 write their values into
 * the selected rows, or into every section when no row is selected. Ok passes the list and the
 * three checkbox flags to AnpSectionsMng, then saves each flag as "1"/"0" XData on the profile
 * object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using ZenriTra.Properties;

namespace ZenriTra
{
    /// <summary>
    /// Maschera di gestione ingombro
    /// </summary>
    public class AnpIngombroProjDlg : AnpBaseDlg
    {
        /// <summary>
        /// The list shown in the grid and edited in place. It is the same list the caller passed
        /// in, not a copy.
        /// </summary>
        private List<AnpSection> m_cSections;
        /// <summary>
        /// The profile whose section flags seed the checkboxes and whose ObjectId receives the
        /// saved XData.
        /// </summary>
        private AnpProfile m_cProfile;

        private IContainer components;
        private DataGridView m_dgSections;
        private Label m_lblTitolo;
        private GroupBox groupBox1;
        private Label label3;
        private Label label1;
        private NumericUpDown m_NumIngSin;
        private NumericUpDown m_numIngDex;
        private CheckBox m_ckDrawPoly;
        private CheckBox m_ckDrawIngTerr;
        private CheckBox m_ckDiffQuotaProj;

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="cProfile"></param>
        /// <param name="cSections"></param>
        public AnpIngombroProjDlg(AnpProfile cProfile, List<AnpSection> cSections)
        {
            InitializeComponent();
            m_cSections = cSections;
            m_cProfile = cProfile;
        }

        /// <summary>
        /// Inizializzazioni varie
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AnpIngombroProjDlg_Load(object sender, EventArgs e)
        {
            // Turning off auto-generation makes the grid show only the three columns built here.
            // Each column reads the AnpSection property named in its DataPropertyName. The name
            // column is read-only, while the two Text columns can be edited.
            m_dgSections.AutoGenerateColumns = false;
            DataGridViewTextBoxColumn cSecName = new DataGridViewTextBoxColumn();
            cSecName.DataPropertyName = "Name";
            cSecName.Width = 100;
            cSecName.ReadOnly = true;
            cSecName.HeaderText = Properties.AnpCustomResource.msgSecName;
            DataGridViewTextBoxColumn cSectIngLeft = new DataGridViewTextBoxColumn();
            cSectIngLeft.Width = 128;
            cSectIngLeft.DataPropertyName = "IngombroLeftText";
            cSectIngLeft.HeaderText = Properties.AnpCustomResource.msgLeftEnc;
            DataGridViewTextBoxColumn cSectIngRigth = new DataGridViewTextBoxColumn();
            cSectIngRigth.Width = 128;
            cSectIngRigth.DataPropertyName = "IngombroRigthText";
            cSectIngRigth.HeaderText = Properties.AnpCustomResource.msgRightEnc;
            m_dgSections.Columns.Add(cSecName);
            m_dgSections.Columns.Add(cSectIngLeft);
            m_dgSections.Columns.Add(cSectIngRigth);
            // Binding a plain List gives no change notifications, which is why every handler below
            // calls Refresh after editing sections.
            m_dgSections.DataSource = m_cSections;
            // Only two checkboxes are seeded from the profile. m_ckDiffQuotaProj keeps its
            // designer default of checked.
            m_ckDrawIngTerr.Checked = m_cProfile.Sections.CreateIngTerreno;
            m_ckDrawPoly.Checked = m_cProfile.Sections.CreateIngPlanimetria;
        }

        /// <summary>
        /// Applica l'ingombro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            // The controls have DecimalPlaces 2 and Maximum 1000, and their decimal values are
            // converted to double for the section properties.
            double dianLeft = (double)m_NumIngSin.Value;
            double dIngDex = (double)m_numIngDex.Value;
            // With rows selected, only those sections change; with none selected, every section in
            // the list changes. For example, with rows 2 and 5 selected and values 3.50/4.00, only
            // those two sections get 3.50 left and 4.00 right.
            if (m_dgSections.SelectedRows.Count > 0)
            {
                int nElSel = m_dgSections.SelectedRows.Count;
                for (int i = 0; i < nElSel; i++)
                {
                    // DataBoundItem is the AnpSection behind the row, taken from the bound list.
                    AnpSection cSec = m_dgSections.SelectedRows[i].DataBoundItem as AnpSection;
                    cSec.IngombroLeft = dianLeft;
                    cSec.IngombroRigth = dIngDex;
                }
            } 
            else
            {
                foreach (AnpSection cSec in m_cSections)
                {
                    cSec.IngombroLeft = dianLeft;
                    cSec.IngombroRigth = dIngDex;
                }
            }
            // Repaints the grid so the new values appear in the Text columns.
            m_dgSections.Refresh();
        }

        /// <summary>
        /// Applica l'ingombro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            //Mostro clessidra
            Cursor = Cursors.WaitCursor;

            //Creo polylinea ingombro
            using (AnpSectionsMng cSecMng = new AnpSectionsMng())
                cSecMng.DrawSectionsIngombro(m_cProfile, m_cSections, m_ckDrawPoly.Checked, m_ckDrawIngTerr.Checked, m_ckDiffQuotaProj.Checked);

            //Mostro freccia
            Cursor = Cursors.Arrow;

            //Salvo stato checkbox
            if (m_ckDrawPoly.Checked)
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTINGPOLY", "1");
            else
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTINGPOLY", "0");
            if (m_ckDrawIngTerr.Checked)
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTINGTERR", "1");
            else
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTINGTERR", "0");
            if (m_ckDiffQuotaProj.Checked)
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTINGDIFFPROJ", "1");
            else
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTINGDIFFPROJ", "0");
        }

        /// <summary>
        /// Gestione valore numeric up down ingombro sinistro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_NumIngSin_ValueChanged(object sender, EventArgs e)
        {
            // Fires on every change of the left control, so spinning it applies each step at once.
            // Only IngombroLeft is written, and the right values stay as they are.
            double dIngSin = (double)m_NumIngSin.Value;
            if (m_dgSections.SelectedRows.Count > 0)
            {
                int nElSel = m_dgSections.SelectedRows.Count;
                for (int i = 0; i < nElSel; i++)
                {
                    AnpSection cSec = m_dgSections.SelectedRows[i].DataBoundItem as AnpSection;
                    cSec.IngombroLeft = dIngSin;
                }
            }
            else
            {
                foreach (AnpSection cSec in m_cSections)
                {
                    cSec.IngombroLeft = dIngSin;
                }
            }
            // Repaint so the edited left values show.
            m_dgSections.Refresh();
        }

        /// <summary>
        /// Gestione valore numeric up down ingombro destro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_numIngDex_ValueChanged(object sender, EventArgs e)
        {
            // Same rule as the left handler: selected rows, or all sections when none is selected.
            // Only IngombroRigth is written.
            double dIngDex = (double)m_numIngDex.Value;
            if (m_dgSections.SelectedRows.Count > 0)
            {
                int nElSel = m_dgSections.SelectedRows.Count;
                for (int i = 0; i < nElSel; i++)
                {
                    AnpSection cSec = m_dgSections.SelectedRows[i].DataBoundItem as AnpSection;
                    cSec.IngombroRigth = dIngDex;
                }
            }
            else
            {
                foreach (AnpSection cSec in m_cSections)
                {
                    cSec.IngombroRigth = dIngDex;
                }
            }
            m_dgSections.Refresh();
        }

        /// <summary>
        /// Reinizializza palette e chiude
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            // The palette is reinitialized before closing, whatever was edited in the grid.
            Program.MainPalette.InitializeControl();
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

        /// <summary>
        /// Builds the controls. The checkboxes start checked, and the Cancel button is set as
        /// CancelButton, so pressing Esc triggers it.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpIngombroProjDlg));
            this.m_dgSections = new DataGridView();
            this.m_lblTitolo = new Label();
            this.groupBox1 = new GroupBox();
            this.label3 = new Label();
            this.label1 = new Label();
            this.m_NumIngSin = new NumericUpDown();
            this.m_numIngDex = new NumericUpDown();
            this.m_ckDrawPoly = new CheckBox();
            this.m_ckDrawIngTerr = new CheckBox();
            this.m_ckDiffQuotaProj = new CheckBox();
            Button m_btnOk = new Button();
            Button m_btnCancel = new Button();
            Button button1 = new Button();
            ((ISupportInitialize)(this.m_dgSections)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)(this.m_NumIngSin)).BeginInit();
            ((ISupportInitialize)(this.m_numIngDex)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            m_btnCancel.Click += new EventHandler(this.m_btnCancel_Click);
            // 
            // button1
            // 
            resources.ApplyResources(button1, "button1");
            button1.ForeColor = Color.FromArgb(77, 77, 77);
            button1.Name = "button1";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(this.button1_Click);
            // 
            // m_dgSections
            // 
            resources.ApplyResources(this.m_dgSections, "m_dgSections");
            this.m_dgSections.BackgroundColor = Color.White;
            this.m_dgSections.BorderStyle = BorderStyle.Fixed3D;
            this.m_dgSections.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Sunken;
            this.m_dgSections.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dgSections.Name = "m_dgSections";
            this.m_dgSections.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Sunken;
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(button1);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.m_NumIngSin);
            this.groupBox1.Controls.Add(this.m_numIngDex);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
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
            this.m_NumIngSin.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.m_NumIngSin.Name = "m_NumIngSin";
            this.m_NumIngSin.ValueChanged += new EventHandler(this.m_NumIngSin_ValueChanged);
            // 
            // m_numIngDex
            // 
            this.m_numIngDex.DecimalPlaces = 2;
            resources.ApplyResources(this.m_numIngDex, "m_numIngDex");
            this.m_numIngDex.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.m_numIngDex.Name = "m_numIngDex";
            this.m_numIngDex.ValueChanged += new EventHandler(this.m_numIngDex_ValueChanged);
            // 
            // m_ckDrawPoly
            // 
            resources.ApplyResources(this.m_ckDrawPoly, "m_ckDrawPoly");
            this.m_ckDrawPoly.Checked = true;
            this.m_ckDrawPoly.CheckState = CheckState.Checked;
            this.m_ckDrawPoly.Name = "m_ckDrawPoly";
            this.m_ckDrawPoly.UseVisualStyleBackColor = true;
            // 
            // m_ckDrawIngTerr
            // 
            resources.ApplyResources(this.m_ckDrawIngTerr, "m_ckDrawIngTerr");
            this.m_ckDrawIngTerr.Checked = true;
            this.m_ckDrawIngTerr.CheckState = CheckState.Checked;
            this.m_ckDrawIngTerr.Name = "m_ckDrawIngTerr";
            this.m_ckDrawIngTerr.UseVisualStyleBackColor = true;
            // 
            // m_ckDiffQuotaProj
            // 
            resources.ApplyResources(this.m_ckDiffQuotaProj, "m_ckDiffQuotaProj");
            this.m_ckDiffQuotaProj.Checked = true;
            this.m_ckDiffQuotaProj.CheckState = CheckState.Checked;
            this.m_ckDiffQuotaProj.Name = "m_ckDiffQuotaProj";
            this.m_ckDiffQuotaProj.UseVisualStyleBackColor = true;
            // 
            // AnpIngombroProjDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_ckDiffQuotaProj);
            this.Controls.Add(this.m_ckDrawIngTerr);
            this.Controls.Add(this.m_ckDrawPoly);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_dgSections);
            this.Name = "AnpIngombroProjDlg";
            this.Load += new EventHandler(this.AnpIngombroProjDlg_Load);
            ((ISupportInitialize)(this.m_dgSections)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((ISupportInitialize)(this.m_NumIngSin)).EndInit();
            ((ISupportInitialize)(this.m_numIngDex)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
