namespace ZenriTra
{
    partial class AnpSectionsSurfaceProjDlg
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionsSurfaceProjDlg));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_ckDrawSurfExt = new System.Windows.Forms.CheckBox();
            this.m_linkColorExt = new System.Windows.Forms.LinkLabel();
            this.m_btnColorExt = new System.Windows.Forms.PictureBox();
            this.m_LblColorProj = new System.Windows.Forms.Label();
            this.m_btnColor = new System.Windows.Forms.PictureBox();
            this.m_LinkColorProj = new System.Windows.Forms.LinkLabel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_ckLoftSurface = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_ckIncludeIntersects = new System.Windows.Forms.CheckBox();
            this.m_ckHiddenModel = new System.Windows.Forms.CheckBox();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            System.Windows.Forms.Button m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorExt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColor)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.m_ckDrawSurfExt);
            this.groupBox1.Controls.Add(this.m_linkColorExt);
            this.groupBox1.Controls.Add(this.m_btnColorExt);
            this.groupBox1.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // m_ckDrawSurfExt
            // 
            resources.ApplyResources(this.m_ckDrawSurfExt, "m_ckDrawSurfExt");
            this.m_ckDrawSurfExt.Checked = true;
            this.m_ckDrawSurfExt.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckDrawSurfExt.ForeColor = System.Drawing.Color.Black;
            this.m_ckDrawSurfExt.Name = "m_ckDrawSurfExt";
            this.m_ckDrawSurfExt.UseVisualStyleBackColor = true;
            this.m_ckDrawSurfExt.CheckedChanged += new System.EventHandler(this.m_ckDrawSurfExt_CheckedChanged);
            // 
            // m_linkColorExt
            // 
            this.m_linkColorExt.ActiveLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            resources.ApplyResources(this.m_linkColorExt, "m_linkColorExt");
            this.m_linkColorExt.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_linkColorExt.Name = "m_linkColorExt";
            this.m_linkColorExt.TabStop = true;
            this.m_linkColorExt.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_linkColorExt.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // m_btnColorExt
            // 
            this.m_btnColorExt.BackColor = System.Drawing.Color.Green;
            this.m_btnColorExt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnColorExt.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnColorExt, "m_btnColorExt");
            this.m_btnColorExt.Name = "m_btnColorExt";
            this.m_btnColorExt.TabStop = false;
            this.m_btnColorExt.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // m_LblColorProj
            // 
            resources.ApplyResources(this.m_LblColorProj, "m_LblColorProj");
            this.m_LblColorProj.BackColor = System.Drawing.Color.Transparent;
            this.m_LblColorProj.ForeColor = System.Drawing.Color.Black;
            this.m_LblColorProj.Name = "m_LblColorProj";
            // 
            // m_btnColor
            // 
            this.m_btnColor.BackColor = System.Drawing.Color.Red;
            this.m_btnColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnColor.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnColor, "m_btnColor");
            this.m_btnColor.Name = "m_btnColor";
            this.m_btnColor.TabStop = false;
            this.m_btnColor.Click += new System.EventHandler(this.m_btnColor_Click);
            // 
            // m_LinkColorProj
            // 
            this.m_LinkColorProj.ActiveLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            resources.ApplyResources(this.m_LinkColorProj, "m_LinkColorProj");
            this.m_LinkColorProj.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_LinkColorProj.Name = "m_LinkColorProj";
            this.m_LinkColorProj.TabStop = true;
            this.m_LinkColorProj.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_LinkColorProj.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkColorProj_LinkClicked);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_ckLoftSurface);
            this.groupBox2.Controls.Add(this.groupBox3);
            this.groupBox2.Controls.Add(this.m_LblColorProj);
            this.groupBox2.Controls.Add(this.m_btnColor);
            this.groupBox2.Controls.Add(this.m_LinkColorProj);
            this.groupBox2.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_ckLoftSurface
            // 
            resources.ApplyResources(this.m_ckLoftSurface, "m_ckLoftSurface");
            this.m_ckLoftSurface.ForeColor = System.Drawing.Color.Black;
            this.m_ckLoftSurface.Name = "m_ckLoftSurface";
            this.m_ckLoftSurface.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.m_cmbModelli);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.m_ckIncludeIntersects);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // m_cmbModelli
            // 
            this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.m_cmbModelli, "m_cmbModelli");
            this.m_cmbModelli.FormattingEnabled = true;
            this.m_cmbModelli.Name = "m_cmbModelli";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // m_ckIncludeIntersects
            // 
            resources.ApplyResources(this.m_ckIncludeIntersects, "m_ckIncludeIntersects");
            this.m_ckIncludeIntersects.ForeColor = System.Drawing.Color.Black;
            this.m_ckIncludeIntersects.Name = "m_ckIncludeIntersects";
            this.m_ckIncludeIntersects.UseVisualStyleBackColor = true;
            this.m_ckIncludeIntersects.CheckedChanged += new System.EventHandler(this.m_ckIncludeIntersects_CheckedChanged);
            // 
            // m_ckHiddenModel
            // 
            resources.ApplyResources(this.m_ckHiddenModel, "m_ckHiddenModel");
            this.m_ckHiddenModel.Checked = true;
            this.m_ckHiddenModel.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckHiddenModel.Name = "m_ckHiddenModel";
            this.m_ckHiddenModel.UseVisualStyleBackColor = true;
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // AnpSectionsSurfaceProjDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(this.m_ckHiddenModel);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Name = "AnpSectionsSurfaceProjDlg";
            this.Load += new System.EventHandler(this.AnpSectionsSurfaceDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorExt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColor)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox m_ckDrawSurfExt;
        private System.Windows.Forms.Label m_LblColorProj;
        private System.Windows.Forms.PictureBox m_btnColor;
        private System.Windows.Forms.LinkLabel m_LinkColorProj;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.LinkLabel m_linkColorExt;
        private System.Windows.Forms.PictureBox m_btnColorExt;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox m_ckHiddenModel;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox m_ckIncludeIntersects;
        private System.Windows.Forms.ComboBox m_cmbModelli;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.CheckBox m_ckLoftSurface;
    }
}
