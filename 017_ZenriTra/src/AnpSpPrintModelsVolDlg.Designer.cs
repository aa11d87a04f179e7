namespace ZenriTra
{
    partial class AnpSpPrintModelsVolDlg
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.Button m_cBtnClose;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSpPrintModelsVolDlg));
            this.m_cmbModelliProj = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_ckNumTriangoli = new System.Windows.Forms.CheckBox();
            this.m_ckDrawAree = new System.Windows.Forms.CheckBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_txtArea2D = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.m_txtScavo = new System.Windows.Forms.TextBox();
            this.m_lblScavo = new System.Windows.Forms.Label();
            this.m_txtVolRiporto = new System.Windows.Forms.TextBox();
            this.m_lblVolriporto = new System.Windows.Forms.Label();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            this.m_ckViewReport = new System.Windows.Forms.CheckBox();
            this.m_linkSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_NumPassoY = new System.Windows.Forms.NumericUpDown();
            this.m_NumPassoX = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.m_btnOK = new System.Windows.Forms.Button();
            this.m_btnVideo = new System.Windows.Forms.Button();
            this.m_btnReport = new System.Windows.Forms.Button();
            m_cBtnClose = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumPassoY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumPassoX)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_cBtnClose
            // 
            resources.ApplyResources(m_cBtnClose, "m_cBtnClose");
            m_cBtnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_cBtnClose.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_cBtnClose.Name = "m_cBtnClose";
            m_cBtnClose.UseVisualStyleBackColor = true;
            // 
            // m_cmbModelliProj
            // 
            resources.ApplyResources(this.m_cmbModelliProj, "m_cmbModelliProj");
            this.m_cmbModelliProj.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelliProj.FormattingEnabled = true;
            this.m_cmbModelliProj.Name = "m_cmbModelliProj";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // m_cmbModelli
            // 
            resources.ApplyResources(this.m_cmbModelli, "m_cmbModelli");
            this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelli.FormattingEnabled = true;
            this.m_cmbModelli.Name = "m_cmbModelli";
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
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.m_ckNumTriangoli);
            this.groupBox1.Controls.Add(this.m_ckDrawAree);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.m_txtArea2D);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.m_txtScavo);
            this.groupBox1.Controls.Add(this.m_lblScavo);
            this.groupBox1.Controls.Add(this.m_txtVolRiporto);
            this.groupBox1.Controls.Add(this.m_lblVolriporto);
            this.groupBox1.Controls.Add(this.m_cBtnSelPolyLine);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_ckNumTriangoli
            // 
            resources.ApplyResources(this.m_ckNumTriangoli, "m_ckNumTriangoli");
            this.m_ckNumTriangoli.Name = "m_ckNumTriangoli";
            this.m_ckNumTriangoli.UseVisualStyleBackColor = true;
            this.m_ckNumTriangoli.CheckedChanged += new System.EventHandler(this.m_ckNumTriangoli_CheckedChanged);
            // 
            // m_ckDrawAree
            // 
            resources.ApplyResources(this.m_ckDrawAree, "m_ckDrawAree");
            this.m_ckDrawAree.Name = "m_ckDrawAree";
            this.m_ckDrawAree.UseVisualStyleBackColor = true;
            this.m_ckDrawAree.CheckedChanged += new System.EventHandler(this.m_ckDrawAree_CheckedChanged);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_txtArea2D
            // 
            resources.ApplyResources(this.m_txtArea2D, "m_txtArea2D");
            this.m_txtArea2D.BackColor = System.Drawing.Color.White;
            this.m_txtArea2D.Name = "m_txtArea2D";
            this.m_txtArea2D.ReadOnly = true;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // m_txtScavo
            // 
            resources.ApplyResources(this.m_txtScavo, "m_txtScavo");
            this.m_txtScavo.BackColor = System.Drawing.Color.White;
            this.m_txtScavo.Name = "m_txtScavo";
            this.m_txtScavo.ReadOnly = true;
            // 
            // m_lblScavo
            // 
            resources.ApplyResources(this.m_lblScavo, "m_lblScavo");
            this.m_lblScavo.Name = "m_lblScavo";
            // 
            // m_txtVolRiporto
            // 
            resources.ApplyResources(this.m_txtVolRiporto, "m_txtVolRiporto");
            this.m_txtVolRiporto.BackColor = System.Drawing.Color.White;
            this.m_txtVolRiporto.Name = "m_txtVolRiporto";
            this.m_txtVolRiporto.ReadOnly = true;
            // 
            // m_lblVolriporto
            // 
            resources.ApplyResources(this.m_lblVolriporto, "m_lblVolriporto");
            this.m_lblVolriporto.Name = "m_lblVolriporto";
            // 
            // m_cBtnSelPolyLine
            // 
            resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
            // 
            // m_ckViewReport
            // 
            resources.ApplyResources(this.m_ckViewReport, "m_ckViewReport");
            this.m_ckViewReport.Name = "m_ckViewReport";
            this.m_ckViewReport.UseVisualStyleBackColor = true;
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
            // m_NumPassoY
            // 
            resources.ApplyResources(this.m_NumPassoY, "m_NumPassoY");
            this.m_NumPassoY.DecimalPlaces = 1;
            this.m_NumPassoY.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.m_NumPassoY.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.m_NumPassoY.Name = "m_NumPassoY";
            this.m_NumPassoY.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // m_NumPassoX
            // 
            resources.ApplyResources(this.m_NumPassoX, "m_NumPassoX");
            this.m_NumPassoX.DecimalPlaces = 1;
            this.m_NumPassoX.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.m_NumPassoX.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.m_NumPassoX.Name = "m_NumPassoX";
            this.m_NumPassoX.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.m_NumPassoY);
            this.groupBox2.Controls.Add(this.m_NumPassoX);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_txtName
            // 
            resources.ApplyResources(this.m_txtName, "m_txtName");
            this.m_txtName.BackColor = System.Drawing.Color.White;
            this.m_txtName.Name = "m_txtName";
            // 
            // m_btnOK
            // 
            resources.ApplyResources(this.m_btnOK, "m_btnOK");
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.TabStop = false;
            this.m_btnOK.UseVisualStyleBackColor = true;
            this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
            // 
            // m_btnVideo
            // 
            resources.ApplyResources(this.m_btnVideo, "m_btnVideo");
            this.m_btnVideo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnVideo.Image = global::ZenriTra.Properties.AnpCustomResource.imgVideoHelp;
            this.m_btnVideo.Name = "m_btnVideo";
            this.m_btnVideo.Tag = "";
            this.m_btnVideo.UseVisualStyleBackColor = true;
            this.m_btnVideo.Click += new System.EventHandler(this.m_btnVideo_Click);
            // 
            // m_btnReport
            // 
            resources.ApplyResources(this.m_btnReport, "m_btnReport");
            this.m_btnReport.Name = "m_btnReport";
            this.m_btnReport.TabStop = false;
            this.m_btnReport.UseVisualStyleBackColor = true;
            this.m_btnReport.Click += new System.EventHandler(this.m_btnReport_Click);
            // 
            // AnpSpPrintModelsVolDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = m_cBtnClose;
            this.ControlBox = false;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_btnReport);
            this.Controls.Add(this.m_btnVideo);
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.m_ckViewReport);
            this.Controls.Add(m_cBtnClose);
            this.Controls.Add(this.m_cmbModelliProj);
            this.Controls.Add(this.m_linkSelPoly);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_cmbModelli);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_lblTitolo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "AnpSpPrintModelsVolDlg";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.AnpUtilPrintModelsVolDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumPassoY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumPassoX)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox m_cmbModelliProj;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox m_cmbModelli;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.LinkLabel m_linkSelPoly;
        private System.Windows.Forms.Button m_cBtnSelPolyLine;
        private System.Windows.Forms.CheckBox m_ckDrawAree;
        private System.Windows.Forms.NumericUpDown m_NumPassoY;
        private System.Windows.Forms.NumericUpDown m_NumPassoX;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox m_ckViewReport;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox m_ckNumTriangoli;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.Button m_btnOK;
        private System.Windows.Forms.Button m_btnVideo;
        private System.Windows.Forms.Label m_lblVolriporto;
        private System.Windows.Forms.TextBox m_txtVolRiporto;
        private System.Windows.Forms.TextBox m_txtScavo;
        private System.Windows.Forms.Label m_lblScavo;
        private System.Windows.Forms.TextBox m_txtArea2D;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button m_btnReport;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label2;
    }
}
