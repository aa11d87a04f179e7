namespace Virtual
{
    partial class RensavikStripesPedDlg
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikStripesPedDlg));
            this.label9 = new System.Windows.Forms.Label();
            this.m_cTxtName = new System.Windows.Forms.TextBox();
            this.m_BtnCreateStrip = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.m_cBtnOk = new System.Windows.Forms.Button();
            this.m_NumLineWidth = new System.Windows.Forms.NumericUpDown();
            this.m_NumTrattLeng = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.m_btnStripColor = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_cLinkColor = new System.Windows.Forms.LinkLabel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.m_lblNumbPoly = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.m_cLblSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.m_ColorDlg = new System.Windows.Forms.ColorDialog();
            this.m_NumStripLengh = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label10 = new System.Windows.Forms.Label();
            this.m_ptcImage = new System.Windows.Forms.PictureBox();
            this.m_cLinkElImage = new System.Windows.Forms.LinkLabel();
            this.m_cOpenFIleDlg = new System.Windows.Forms.OpenFileDialog();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label12 = new System.Windows.Forms.Label();
            this.m_ckCrea3D = new System.Windows.Forms.CheckBox();
            this.m_NumStrip3DHeight = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumLineWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumTrattLeng)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnStripColor)).BeginInit();
            this.panel9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumStripLengh)).BeginInit();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ptcImage)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumStrip3DHeight)).BeginInit();
            this.SuspendLayout();
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Name = "label9";
            // 
            // m_cTxtName
            // 
            this.m_cTxtName.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.m_cTxtName, "m_cTxtName");
            this.m_cTxtName.Name = "m_cTxtName";
            // 
            // m_BtnCreateStrip
            // 
            this.m_BtnCreateStrip.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(this.m_BtnCreateStrip, "m_BtnCreateStrip");
            this.m_BtnCreateStrip.Name = "m_BtnCreateStrip";
            this.m_BtnCreateStrip.UseVisualStyleBackColor = true;
            this.m_BtnCreateStrip.Click += new System.EventHandler(this.m_BtnCreateStrip_Click);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.DimGray;
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // m_cBtnOk
            // 
            this.m_cBtnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(this.m_cBtnOk, "m_cBtnOk");
            this.m_cBtnOk.Name = "m_cBtnOk";
            this.m_cBtnOk.UseVisualStyleBackColor = true;
            this.m_cBtnOk.Click += new System.EventHandler(this.m_cBtnOk_Click);
            // 
            // m_NumLineWidth
            // 
            this.m_NumLineWidth.DecimalPlaces = 2;
            this.m_NumLineWidth.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.m_NumLineWidth, "m_NumLineWidth");
            this.m_NumLineWidth.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.m_NumLineWidth.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_NumLineWidth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.m_NumLineWidth.Name = "m_NumLineWidth";
            this.m_NumLineWidth.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            // 
            // m_NumTrattLeng
            // 
            this.m_NumTrattLeng.BackColor = System.Drawing.Color.White;
            this.m_NumTrattLeng.DecimalPlaces = 2;
            this.m_NumTrattLeng.ForeColor = System.Drawing.Color.DimGray;
            this.m_NumTrattLeng.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.m_NumTrattLeng, "m_NumTrattLeng");
            this.m_NumTrattLeng.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_NumTrattLeng.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.m_NumTrattLeng.Name = "m_NumTrattLeng";
            this.m_NumTrattLeng.Value = new decimal(new int[] {
            6,
            0,
            0,
            65536});
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.panel1.Controls.Add(this.pictureBox4);
            this.panel1.Controls.Add(this.m_btnStripColor);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.m_cLinkColor);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // pictureBox4
            // 
            this.pictureBox4.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            this.pictureBox4.Click += new System.EventHandler(this.pictureBox4_Click);
            // 
            // m_btnStripColor
            // 
            this.m_btnStripColor.BackColor = System.Drawing.Color.White;
            this.m_btnStripColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnStripColor.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.m_btnStripColor, "m_btnStripColor");
            this.m_btnStripColor.Name = "m_btnStripColor";
            this.m_btnStripColor.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // m_cLinkColor
            // 
            this.m_cLinkColor.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            resources.ApplyResources(this.m_cLinkColor, "m_cLinkColor");
            this.m_cLinkColor.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_cLinkColor.Name = "m_cLinkColor";
            this.m_cLinkColor.TabStop = true;
            this.m_cLinkColor.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_cLinkColor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLinkColor_LinkClicked);
            // 
            // panel9
            // 
            this.panel9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.panel9.Controls.Add(this.m_lblNumbPoly);
            this.panel9.Controls.Add(this.label5);
            this.panel9.Controls.Add(this.m_cLblSelPoly);
            this.panel9.Controls.Add(this.m_cBtnSelPolyLine);
            this.panel9.Controls.Add(this.label1);
            resources.ApplyResources(this.panel9, "panel9");
            this.panel9.Name = "panel9";
            // 
            // m_lblNumbPoly
            // 
            resources.ApplyResources(this.m_lblNumbPoly, "m_lblNumbPoly");
            this.m_lblNumbPoly.Name = "m_lblNumbPoly";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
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
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_NumStripLengh
            // 
            this.m_NumStripLengh.BackColor = System.Drawing.Color.White;
            this.m_NumStripLengh.DecimalPlaces = 2;
            this.m_NumStripLengh.ForeColor = System.Drawing.Color.DimGray;
            this.m_NumStripLengh.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.m_NumStripLengh, "m_NumStripLengh");
            this.m_NumStripLengh.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_NumStripLengh.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.m_NumStripLengh.Name = "m_NumStripLengh";
            this.m_NumStripLengh.Value = new decimal(new int[] {
            6,
            0,
            0,
            65536});
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.panel4.Controls.Add(this.label10);
            this.panel4.Controls.Add(this.m_ptcImage);
            this.panel4.Controls.Add(this.m_cLinkElImage);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Name = "label10";
            // 
            // m_ptcImage
            // 
            this.m_ptcImage.BackColor = System.Drawing.Color.White;
            this.m_ptcImage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_ptcImage.Image = global::Virtual.Properties.Resources.imgPictures;
            resources.ApplyResources(this.m_ptcImage, "m_ptcImage");
            this.m_ptcImage.Name = "m_ptcImage";
            this.m_ptcImage.TabStop = false;
            this.m_ptcImage.Click += new System.EventHandler(this.m_ptcImage_Click);
            // 
            // m_cLinkElImage
            // 
            this.m_cLinkElImage.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            resources.ApplyResources(this.m_cLinkElImage, "m_cLinkElImage");
            this.m_cLinkElImage.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_cLinkElImage.Name = "m_cLinkElImage";
            this.m_cLinkElImage.TabStop = true;
            this.m_cLinkElImage.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_cLinkElImage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLinkElImage_LinkClicked);
            // 
            // m_cOpenFIleDlg
            // 
            this.m_cOpenFIleDlg.FileName = "openFileDialog1";
            resources.ApplyResources(this.m_cOpenFIleDlg, "m_cOpenFIleDlg");
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.m_ckCrea3D);
            this.groupBox1.Controls.Add(this.m_NumStrip3DHeight);
            this.groupBox1.Controls.Add(this.label11);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // m_ckCrea3D
            // 
            resources.ApplyResources(this.m_ckCrea3D, "m_ckCrea3D");
            this.m_ckCrea3D.Name = "m_ckCrea3D";
            this.m_ckCrea3D.UseVisualStyleBackColor = true;
            // 
            // m_NumStrip3DHeight
            // 
            this.m_NumStrip3DHeight.DecimalPlaces = 2;
            this.m_NumStrip3DHeight.ForeColor = System.Drawing.Color.DimGray;
            this.m_NumStrip3DHeight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.m_NumStrip3DHeight, "m_NumStrip3DHeight");
            this.m_NumStrip3DHeight.Name = "m_NumStrip3DHeight";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // RensavikStripesPedDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.m_NumStripLengh);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.m_cTxtName);
            this.Controls.Add(this.m_BtnCreateStrip);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.m_cBtnOk);
            this.Controls.Add(this.m_NumLineWidth);
            this.Controls.Add(this.m_NumTrattLeng);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel9);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RensavikStripesPedDlg";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RensavikPedStripDlg_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.m_NumLineWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumTrattLeng)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnStripColor)).EndInit();
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumStripLengh)).EndInit();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ptcImage)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumStrip3DHeight)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox m_cTxtName;
        private System.Windows.Forms.Button m_BtnCreateStrip;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button m_cBtnOk;
        private System.Windows.Forms.NumericUpDown m_NumLineWidth;
        private System.Windows.Forms.NumericUpDown m_NumTrattLeng;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.PictureBox m_btnStripColor;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.LinkLabel m_cLinkColor;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.LinkLabel m_cLblSelPoly;
        private System.Windows.Forms.Button m_cBtnSelPolyLine;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ColorDialog m_ColorDlg;
        private System.Windows.Forms.Label m_lblNumbPoly;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown m_NumStripLengh;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.PictureBox m_ptcImage;
        private System.Windows.Forms.LinkLabel m_cLinkElImage;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.OpenFileDialog m_cOpenFIleDlg;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox m_ckCrea3D;
        private System.Windows.Forms.NumericUpDown m_NumStrip3DHeight;
        private System.Windows.Forms.Label label11;
        public System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label12;
    }
}
