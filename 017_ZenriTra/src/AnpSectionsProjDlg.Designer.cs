namespace ZenriTra
{
    partial class AnpSectionsProjDlg
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionsProjDlg));
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            this.m_linkSelPoly = new System.Windows.Forms.LinkLabel();
            this.label7 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_ckDrawAree = new System.Windows.Forms.CheckBox();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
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
            // m_cBtnSelPolyLine
            // 
            resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
            // 
            // m_linkSelPoly
            // 
            resources.ApplyResources(this.m_linkSelPoly, "m_linkSelPoly");
            this.m_linkSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_linkSelPoly.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_linkSelPoly.Name = "m_linkSelPoly";
            this.m_linkSelPoly.TabStop = true;
            this.m_linkSelPoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkSelPoly_LinkClicked);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_ckDrawAree);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.m_linkSelPoly);
            this.groupBox1.Controls.Add(this.m_cBtnSelPolyLine);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_ckDrawAree
            // 
            resources.ApplyResources(this.m_ckDrawAree, "m_ckDrawAree");
            this.m_ckDrawAree.Checked = true;
            this.m_ckDrawAree.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckDrawAree.Name = "m_ckDrawAree";
            this.m_ckDrawAree.UseVisualStyleBackColor = true;
            // 
            // AnpSectionsProjDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpSectionsProjDlg";
            this.ShowIcon = false;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.Button m_cBtnSelPolyLine;
        private System.Windows.Forms.LinkLabel m_linkSelPoly;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox m_ckDrawAree;
    }
}
