namespace ZenriTra.Dialogs.CDE
{
    partial class AnpPlusTagliaOrtofotoDlg
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button m_BtnOk;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button m_btnSelectOrtho;
        private System.Windows.Forms.TextBox m_txtOrtho;
        private System.Windows.Forms.Button m_btnSelectCont;
        private System.Windows.Forms.LinkLabel m_cLblSelCont;
        private System.Windows.Forms.Label m_labelSelectedBoundaries;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpPlusTagliaOrtofotoDlg));
            this.m_BtnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_cLblSelCont = new System.Windows.Forms.LinkLabel();
            this.m_btnSelectCont = new System.Windows.Forms.Button();
            this.m_btnSelectOrtho = new System.Windows.Forms.Button();
            this.m_txtOrtho = new System.Windows.Forms.TextBox();
            this.m_labelSelectedBoundaries = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // m_BtnOk
            resources.ApplyResources(this.m_BtnOk, "m_BtnOk");
            this.m_BtnOk.Name = "m_BtnOk";
            this.m_BtnOk.UseVisualStyleBackColor = true;
            this.m_BtnOk.Click += new System.EventHandler(this.m_BtnOk_Click);
            // m_btnCancel
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // label1
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // groupBox1
            this.groupBox1.Controls.Add(this.m_labelSelectedBoundaries);
            this.groupBox1.Controls.Add(this.m_cLblSelCont);
            this.groupBox1.Controls.Add(this.m_btnSelectCont);
            this.groupBox1.Controls.Add(this.m_btnSelectOrtho);
            this.groupBox1.Controls.Add(this.m_txtOrtho);
            this.groupBox1.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // m_cLblSelCont
            resources.ApplyResources(this.m_cLblSelCont, "m_cLblSelCont");
            this.m_cLblSelCont.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_cLblSelCont.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_cLblSelCont.Name = "m_cLblSelCont";
            this.m_cLblSelCont.TabStop = true;
            this.m_cLblSelCont.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLblSelCont_LinkClicked);
            // m_btnSelectCont
            this.m_btnSelectCont.Image = ZenriTra.Properties.AnpCustomResource.taglio_mappa_321;
            resources.ApplyResources(this.m_btnSelectCont, "m_btnSelectCont");
            this.m_btnSelectCont.Name = "m_btnSelectCont";
            this.m_btnSelectCont.UseVisualStyleBackColor = false;
            this.m_btnSelectCont.Click += new System.EventHandler(this.m_btnSelectCont_Click);
            // m_btnSelectOrtho
            this.m_btnSelectOrtho.Image = ZenriTra.Properties.AnpCustomResource.selectOrtho1;
            resources.ApplyResources(this.m_btnSelectOrtho, "m_btnSelectOrtho");
            this.m_btnSelectOrtho.Name = "m_btnSelectOrtho";
            this.m_btnSelectOrtho.UseVisualStyleBackColor = false;
            this.m_btnSelectOrtho.Click += new System.EventHandler(this.button1_Click);
            // m_txtOrtho
            resources.ApplyResources(this.m_txtOrtho, "m_txtOrtho");
            this.m_txtOrtho.Name = "m_txtOrtho";
            this.m_txtOrtho.ReadOnly = true;
            // m_labelSelectedBoundaries
            resources.ApplyResources(this.m_labelSelectedBoundaries, "m_labelSelectedBoundaries");
            this.m_labelSelectedBoundaries.BackColor = System.Drawing.Color.Transparent;
            this.m_labelSelectedBoundaries.ForeColor = System.Drawing.Color.Red;
            this.m_labelSelectedBoundaries.Name = "m_labelSelectedBoundaries";
            // AnpPlusTagliaOrtofotoDlg
            this.AcceptButton = this.m_BtnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.ControlBox = false;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_BtnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "AnpPlusTagliaOrtofotoDlg";
            this.ShowIcon = false;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
