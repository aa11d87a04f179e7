namespace ZenriTra
{
    partial class AnpSurfaceInportDlg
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

        #region Windows designer
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSurfaceInportDlg));
            m_lblTitolo = new System.Windows.Forms.Label();
            m_linkSelLayers = new System.Windows.Forms.LinkLabel();
            m_cLVLayers = new System.Windows.Forms.ListView();
            m_cColNomeEntita = new System.Windows.Forms.ColumnHeader();
            label2 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            m_txtName = new System.Windows.Forms.TextBox();
            System.Windows.Forms.Button m_btnOk;
            System.Windows.Forms.Button m_btnCancel;
            groupBox1 = new System.Windows.Forms.GroupBox();
            m_LblColorProj = new System.Windows.Forms.Label();
            m_btnColor = new System.Windows.Forms.PictureBox();
            m_LinkColorProj = new System.Windows.Forms.LinkLabel();
            m_ColorDlg = new System.Windows.Forms.ColorDialog();
            m_btnOk = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_btnColor)).BeginInit();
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
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_linkSelLayers
            // 
            resources.ApplyResources(this.m_linkSelLayers, "m_linkSelLayers");
            this.m_linkSelLayers.Name = "m_linkSelLayers";
            this.m_linkSelLayers.TabStop = true;
            this.m_linkSelLayers.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkSelLayers_LinkClicked);
            // 
            // m_cLVLayers
            // 
            this.m_cLVLayers.BackColor = System.Drawing.Color.White;
            this.m_cLVLayers.CheckBoxes = true;
            this.m_cLVLayers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_cColNomeEntita});
            resources.ApplyResources(this.m_cLVLayers, "m_cLVLayers");
            this.m_cLVLayers.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLVLayers.FullRowSelect = true;
            this.m_cLVLayers.GridLines = true;
            this.m_cLVLayers.HideSelection = false;
            this.m_cLVLayers.MultiSelect = false;
            this.m_cLVLayers.Name = "m_cLVLayers";
            this.m_cLVLayers.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_cLVLayers.UseCompatibleStateImageBehavior = false;
            this.m_cLVLayers.View = System.Windows.Forms.View.Details;
            // 
            // m_cColNomeEntita
            // 
            resources.ApplyResources(this.m_cColNomeEntita, "m_cColNomeEntita");
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // m_txtName
            // 
            this.m_txtName.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_txtName, "m_txtName");
            this.m_txtName.Name = "m_txtName";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(this.m_LblColorProj);
            groupBox1.Controls.Add(this.m_btnColor);
            groupBox1.Controls.Add(this.m_LinkColorProj);
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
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
            // 
            // m_LinkColorProj
            // 
            this.m_LinkColorProj.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            resources.ApplyResources(this.m_LinkColorProj, "m_LinkColorProj");
            this.m_LinkColorProj.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_LinkColorProj.Name = "m_LinkColorProj";
            this.m_LinkColorProj.TabStop = true;
            this.m_LinkColorProj.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_LinkColorProj.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkColorProj_LinkClicked);
            // 
            // AnpSurfaceInportDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(groupBox1);
            this.Controls.Add(this.m_linkSelLayers);
            this.Controls.Add(this.m_cLVLayers);
            this.Controls.Add(label2);
            this.Controls.Add(label1);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpSurfaceInportDlg";
            this.Load += new System.EventHandler(this.AnpSurfaceInportDlg_Load);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(m_btnColor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.LinkLabel m_linkSelLayers;
        private System.Windows.Forms.ListView m_cLVLayers;
        private System.Windows.Forms.ColumnHeader m_cColNomeEntita;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label m_LblColorProj;
        private System.Windows.Forms.PictureBox m_btnColor;
        private System.Windows.Forms.LinkLabel m_LinkColorProj;
        private System.Windows.Forms.ColorDialog m_ColorDlg;
    }
}
