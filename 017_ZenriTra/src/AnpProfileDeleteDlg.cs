/*
 * A confirmation dialog for deleting a profile. Four checkboxes choose what AnpProfile.Delete
 * removes along with it. After a Yes/No prompt, a successful delete blanks the profile name in
 * XData, sets the section-create flag to "0" and returns DialogResult.OK. A No answer leaves the
 * dialog open, and a failed delete closes it without setting OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZenriTra
{
    /// <summary>
    /// Maschera di conferma cancellazione profilo
    /// </summary>
    public class AnpProfileDeleteDlg : AnpBaseDlg
    {
        /// <summary>
        /// The profile to delete, whose ObjectId also receives the XData updates.
        /// </summary>
        private AnpProfile m_cProfile;

        private IContainer components;
        private GroupBox groupBox1;
        private CheckBox m_ckElSections;
        private CheckBox m_ckElTracce;
        private CheckBox m_ckElProfile;
        private Label m_lblTitolo;
        private CheckBox m_ckDelPoly;

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="cProfile"></param>
        public AnpProfileDeleteDlg(AnpProfile cProfile)
        {
            InitializeComponent();
            m_cProfile = cProfile;
        }

        /// <summary>
        /// Rimuove profilo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            //Chiede se effettivamente si vuole cancellare
            if (MessageBox.Show(Properties.AnpCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                return;

            //Mostro clessidra
            Cursor = Cursors.WaitCursor;

            //Cancello profilo
            if (m_cProfile.Delete(m_ckDelPoly.Checked, m_ckElProfile.Checked, m_ckElSections.Checked, m_ckElTracce.Checked))
            {
                //Imposto Xdata su non valido
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_NAME", string.Empty);
                // Sets the section-create flag back to "0" after the delete.
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTCREATE", "0");
                // OK is set only when Delete returns true, so callers can tell a completed delete
                // from a failed one.
                DialogResult = DialogResult.OK;
            }
            // The cursor is restored and the dialog closed whether or not the delete succeeded.
            Cursor = Cursors.Arrow;
            Close();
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
        /// m_ckDelPoly starts unchecked while the three other options start checked.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpProfileDeleteDlg));
            this.groupBox1 = new GroupBox();
            this.m_ckElSections = new CheckBox();
            this.m_ckElTracce = new CheckBox();
            this.m_ckElProfile = new CheckBox();
            this.m_lblTitolo = new Label();
            this.m_ckDelPoly = new CheckBox();
            Button m_btnOk = new Button();
            Button m_btnCancel = new Button();
            this.groupBox1.SuspendLayout();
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
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_ckDelPoly);
            this.groupBox1.Controls.Add(this.m_ckElSections);
            this.groupBox1.Controls.Add(this.m_ckElTracce);
            this.groupBox1.Controls.Add(this.m_ckElProfile);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_ckElSections
            // 
            resources.ApplyResources(this.m_ckElSections, "m_ckElSections");
            this.m_ckElSections.BackColor = Color.Transparent;
            this.m_ckElSections.Checked = true;
            this.m_ckElSections.CheckState = CheckState.Checked;
            this.m_ckElSections.Name = "m_ckElSections";
            this.m_ckElSections.UseVisualStyleBackColor = false;
            // 
            // m_ckElTracce
            // 
            resources.ApplyResources(this.m_ckElTracce, "m_ckElTracce");
            this.m_ckElTracce.BackColor = Color.Transparent;
            this.m_ckElTracce.Checked = true;
            this.m_ckElTracce.CheckState = CheckState.Checked;
            this.m_ckElTracce.Name = "m_ckElTracce";
            this.m_ckElTracce.UseVisualStyleBackColor = false;
            // 
            // m_ckElProfile
            // 
            resources.ApplyResources(this.m_ckElProfile, "m_ckElProfile");
            this.m_ckElProfile.BackColor = Color.Transparent;
            this.m_ckElProfile.Checked = true;
            this.m_ckElProfile.CheckState = CheckState.Checked;
            this.m_ckElProfile.Name = "m_ckElProfile";
            this.m_ckElProfile.UseVisualStyleBackColor = false;
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_ckDelPoly
            // 
            resources.ApplyResources(this.m_ckDelPoly, "m_ckDelPoly");
            this.m_ckDelPoly.BackColor = Color.Transparent;
            this.m_ckDelPoly.Name = "m_ckDelPoly";
            this.m_ckDelPoly.UseVisualStyleBackColor = false;
            // 
            // AnpProfileDeleteDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Name = "AnpProfileDeleteDlg";
            this.ShowInTaskbar = true;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
