namespace ZenriTra
{
    partial class AnpSectionsSingleDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Button m_btnCancel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionsSingleDlg));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_btnColorProj = new System.Windows.Forms.PictureBox();
            this.m_LinkColorProj = new System.Windows.Forms.LinkLabel();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.m_linkSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_ColorDlg = new System.Windows.Forms.ColorDialog();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_numSection = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.m_txtPrefix = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_linkSelProgr = new System.Windows.Forms.LinkLabel();
            this.m_btnSelProgr = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.m_NumProfSin = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.m_NumProfDex = new System.Windows.Forms.NumericUpDown();
            m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorProj)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numSection)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumProfSin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumProfDex)).BeginInit();
            this.SuspendLayout();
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
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_btnColorProj);
            this.groupBox1.Controls.Add(this.m_LinkColorProj);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.m_linkSelPoly);
            this.groupBox1.Controls.Add(this.m_cBtnSelPolyLine);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_btnColorProj
            // 
            this.m_btnColorProj.BackColor = System.Drawing.Color.Green;
            this.m_btnColorProj.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnColorProj.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnColorProj, "m_btnColorProj");
            this.m_btnColorProj.Name = "m_btnColorProj";
            this.m_btnColorProj.TabStop = false;
            this.m_btnColorProj.Click += new System.EventHandler(this.m_btnColorProj_Click);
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
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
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
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_numSection);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.m_txtPrefix);
            this.groupBox2.Controls.Add(this.label2);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_numSection
            // 
            resources.ApplyResources(this.m_numSection, "m_numSection");
            this.m_numSection.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_numSection.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_numSection.Name = "m_numSection";
            this.m_numSection.Value = new decimal(new int[] {
            14,
            0,
            0,
            65536});
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            // 
            // m_txtPrefix
            // 
            resources.ApplyResources(this.m_txtPrefix, "m_txtPrefix");
            this.m_txtPrefix.Name = "m_txtPrefix";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.m_NumProfSin);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.m_linkSelProgr);
            this.groupBox3.Controls.Add(this.m_NumProfDex);
            this.groupBox3.Controls.Add(this.m_btnSelProgr);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // m_linkSelProgr
            // 
            resources.ApplyResources(this.m_linkSelProgr, "m_linkSelProgr");
            this.m_linkSelProgr.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkSelProgr.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkSelProgr.Name = "m_linkSelProgr";
            this.m_linkSelProgr.TabStop = true;
            this.m_linkSelProgr.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkSelProgr_LinkClicked);
            // 
            // m_btnSelProgr
            // 
            resources.ApplyResources(this.m_btnSelProgr, "m_btnSelProgr");
            this.m_btnSelProgr.Name = "m_btnSelProgr";
            this.m_btnSelProgr.UseVisualStyleBackColor = true;
            this.m_btnSelProgr.Click += new System.EventHandler(this.m_btnSelProgr_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // m_NumProfSin
            // 
            this.m_NumProfSin.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.m_NumProfSin, "m_NumProfSin");
            this.m_NumProfSin.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_NumProfSin.Name = "m_NumProfSin";
            this.m_NumProfSin.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // m_NumProfDex
            // 
            this.m_NumProfDex.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.m_NumProfDex, "m_NumProfDex");
            this.m_NumProfDex.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_NumProfDex.Name = "m_NumProfDex";
            this.m_NumProfDex.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // AnpSectionsSingleDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpSectionsSingleDlg";
            this.Load += new System.EventHandler(this.AnpSectionsSingleDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorProj)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numSection)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumProfSin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumProfDex)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.PictureBox m_btnColorProj;
        private System.Windows.Forms.LinkLabel m_LinkColorProj;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.LinkLabel m_linkSelPoly;
        private System.Windows.Forms.Button m_cBtnSelPolyLine;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.ColorDialog m_ColorDlg;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.NumericUpDown m_numSection;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtPrefix;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.LinkLabel m_linkSelProgr;
        private System.Windows.Forms.Button m_btnSelProgr;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown m_NumProfSin;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown m_NumProfDex;
    }
}
