namespace ZenriTra
{
    partial class AnpTracciatoDlg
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpTracciatoDlg));
            this.m_btnModelNew = new System.Windows.Forms.Button();
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_gbCreaTracc = new System.Windows.Forms.GroupBox();
            this.m_cLblSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.m_btnColorCurve = new System.Windows.Forms.PictureBox();
            this.m_LinkColorCurve = new System.Windows.Forms.LinkLabel();
            this.m_LblColorProj = new System.Windows.Forms.Label();
            this.m_btnColorTracc = new System.Windows.Forms.PictureBox();
            this.m_LinkColorTracc = new System.Windows.Forms.LinkLabel();
            this.m_NumCamp = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_numProgressive = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.m_gbCreaTracc.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorCurve)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorTracc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumCamp)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numProgressive)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnModelNew
            // 
            resources.ApplyResources(this.m_btnModelNew, "m_btnModelNew");
            this.m_btnModelNew.Name = "m_btnModelNew";
            this.m_btnModelNew.Tag = "";
            this.m_btnModelNew.UseVisualStyleBackColor = true;
            this.m_btnModelNew.Click += new System.EventHandler(this.m_btnModelNew_Click);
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
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_gbCreaTracc
            // 
            resources.ApplyResources(this.m_gbCreaTracc, "m_gbCreaTracc");
            this.m_gbCreaTracc.BackColor = System.Drawing.Color.Transparent;
            this.m_gbCreaTracc.Controls.Add(this.m_cLblSelPoly);
            this.m_gbCreaTracc.Controls.Add(this.m_cBtnSelPolyLine);
            this.m_gbCreaTracc.ForeColor = System.Drawing.Color.DimGray;
            this.m_gbCreaTracc.Name = "m_gbCreaTracc";
            this.m_gbCreaTracc.TabStop = false;
            // 
            // m_cLblSelPoly
            // 
            resources.ApplyResources(this.m_cLblSelPoly, "m_cLblSelPoly");
            this.m_cLblSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_cLblSelPoly.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_cLblSelPoly.Name = "m_cLblSelPoly";
            this.m_cLblSelPoly.TabStop = true;
            this.m_cLblSelPoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLblSelPoly_LinkClicked);
            // 
            // m_cBtnSelPolyLine
            // 
            resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.m_btnColorCurve);
            this.panel2.Controls.Add(this.m_LinkColorCurve);
            this.panel2.Controls.Add(this.m_LblColorProj);
            this.panel2.Controls.Add(this.m_btnColorTracc);
            this.panel2.Controls.Add(this.m_LinkColorTracc);
            this.panel2.Controls.Add(this.m_NumCamp);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Name = "panel2";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // m_btnColorCurve
            // 
            resources.ApplyResources(this.m_btnColorCurve, "m_btnColorCurve");
            this.m_btnColorCurve.BackColor = System.Drawing.Color.Red;
            this.m_btnColorCurve.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnColorCurve.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnColorCurve.Name = "m_btnColorCurve";
            this.m_btnColorCurve.TabStop = false;
            this.m_btnColorCurve.Click += new System.EventHandler(this.m_btnColorCurve_Click);
            // 
            // m_LinkColorCurve
            // 
            resources.ApplyResources(this.m_LinkColorCurve, "m_LinkColorCurve");
            this.m_LinkColorCurve.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_LinkColorCurve.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_LinkColorCurve.Name = "m_LinkColorCurve";
            this.m_LinkColorCurve.TabStop = true;
            this.m_LinkColorCurve.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_LinkColorCurve.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkColorCurve_LinkClicked);
            // 
            // m_LblColorProj
            // 
            resources.ApplyResources(this.m_LblColorProj, "m_LblColorProj");
            this.m_LblColorProj.BackColor = System.Drawing.Color.Transparent;
            this.m_LblColorProj.ForeColor = System.Drawing.Color.Black;
            this.m_LblColorProj.Name = "m_LblColorProj";
            // 
            // m_btnColorTracc
            // 
            resources.ApplyResources(this.m_btnColorTracc, "m_btnColorTracc");
            this.m_btnColorTracc.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.m_btnColorTracc.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnColorTracc.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnColorTracc.Name = "m_btnColorTracc";
            this.m_btnColorTracc.TabStop = false;
            this.m_btnColorTracc.Click += new System.EventHandler(this.m_btnColorTracc_Click);
            // 
            // m_LinkColorTracc
            // 
            resources.ApplyResources(this.m_LinkColorTracc, "m_LinkColorTracc");
            this.m_LinkColorTracc.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_LinkColorTracc.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_LinkColorTracc.Name = "m_LinkColorTracc";
            this.m_LinkColorTracc.TabStop = true;
            this.m_LinkColorTracc.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_LinkColorTracc.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkColorTracc_LinkClicked);
            // 
            // m_NumCamp
            // 
            resources.ApplyResources(this.m_NumCamp, "m_NumCamp");
            this.m_NumCamp.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_NumCamp.Name = "m_NumCamp";
            this.m_NumCamp.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // m_btnOk
            // 
            resources.ApplyResources(this.m_btnOk, "m_btnOk");
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.m_numProgressive);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.ForeColor = System.Drawing.Color.DimGray;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_numProgressive
            // 
            resources.ApplyResources(this.m_numProgressive, "m_numProgressive");
            this.m_numProgressive.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_numProgressive.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_numProgressive.Name = "m_numProgressive";
            this.m_numProgressive.Value = new decimal(new int[] {
            25,
            0,
            0,
            0});
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // AnpTracciatoDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.m_gbCreaTracc);
            this.Controls.Add(this.m_btnModelNew);
            this.Controls.Add(this.m_cmbModelli);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpTracciatoDlg";
            this.ShowInTaskbar = true;
            this.Load += new System.EventHandler(this.AnpTracciatoDlg_Load);
            this.m_gbCreaTracc.ResumeLayout(false);
            this.m_gbCreaTracc.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorCurve)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorTracc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumCamp)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numProgressive)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button m_btnModelNew;
        private System.Windows.Forms.ComboBox m_cmbModelli;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.GroupBox m_gbCreaTracc;
        private System.Windows.Forms.LinkLabel m_cLblSelPoly;
        private System.Windows.Forms.Button m_cBtnSelPolyLine;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox m_btnColorCurve;
        private System.Windows.Forms.LinkLabel m_LinkColorCurve;
        private System.Windows.Forms.Label m_LblColorProj;
        private System.Windows.Forms.PictureBox m_btnColorTracc;
        private System.Windows.Forms.LinkLabel m_LinkColorTracc;
        private System.Windows.Forms.NumericUpDown m_NumCamp;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown m_numProgressive;
        private System.Windows.Forms.Label label4;
    }
}
