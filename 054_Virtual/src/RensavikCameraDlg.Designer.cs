namespace Virtual
{
    partial class RensavikCameraDlg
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikCameraDlg));
            this.m_cTxtName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_cBtnOk = new System.Windows.Forms.Button();
            this.m_cNumElevation = new System.Windows.Forms.NumericUpDown();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            this.m_cNumHorizontal = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.m_cNumVel = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.m_cLblPolilineaOk = new System.Windows.Forms.Label();
            this.m_clblLunghezza = new System.Windows.Forms.Label();
            this.m_clblLunghValue = new System.Windows.Forms.Label();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_ckPathReverse = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_cNumElevation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cNumHorizontal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cNumVel)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_cTxtName
            // 
            this.m_cTxtName.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.m_cTxtName, "m_cTxtName");
            this.m_cTxtName.Name = "m_cTxtName";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label3.ForeColor = System.Drawing.Color.DimGray;
            this.label3.Name = "label3";
            this.label3.Click += new System.EventHandler(this.label3_Click);
            // 
            // m_cBtnOk
            // 
            this.m_cBtnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(this.m_cBtnOk, "m_cBtnOk");
            this.m_cBtnOk.Name = "m_cBtnOk";
            this.m_cBtnOk.UseVisualStyleBackColor = true;
            this.m_cBtnOk.Click += new System.EventHandler(this.m_cBtnOk_Click);
            // 
            // m_cNumElevation
            // 
            this.m_cNumElevation.DecimalPlaces = 2;
            this.m_cNumElevation.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.m_cNumElevation, "m_cNumElevation");
            this.m_cNumElevation.Name = "m_cNumElevation";
            this.m_cNumElevation.Value = new decimal(new int[] {
            12,
            0,
            0,
            65536});
            // 
            // m_cBtnSelPolyLine
            // 
            resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
            // 
            // m_cNumHorizontal
            // 
            this.m_cNumHorizontal.DecimalPlaces = 2;
            this.m_cNumHorizontal.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.m_cNumHorizontal, "m_cNumHorizontal");
            this.m_cNumHorizontal.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_cNumHorizontal.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
            this.m_cNumHorizontal.Name = "m_cNumHorizontal";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // m_cNumVel
            // 
            this.m_cNumVel.DecimalPlaces = 2;
            this.m_cNumVel.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.m_cNumVel, "m_cNumVel");
            this.m_cNumVel.Maximum = new decimal(new int[] {
            150,
            0,
            0,
            0});
            this.m_cNumVel.Name = "m_cNumVel";
            this.m_cNumVel.Value = new decimal(new int[] {
            70,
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
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // m_cLblPolilineaOk
            // 
            resources.ApplyResources(this.m_cLblPolilineaOk, "m_cLblPolilineaOk");
            this.m_cLblPolilineaOk.ForeColor = System.Drawing.Color.ForestGreen;
            this.m_cLblPolilineaOk.Name = "m_cLblPolilineaOk";
            // 
            // m_clblLunghezza
            // 
            resources.ApplyResources(this.m_clblLunghezza, "m_clblLunghezza");
            this.m_clblLunghezza.ForeColor = System.Drawing.Color.Black;
            this.m_clblLunghezza.Name = "m_clblLunghezza";
            // 
            // m_clblLunghValue
            // 
            resources.ApplyResources(this.m_clblLunghValue, "m_clblLunghValue");
            this.m_clblLunghValue.ForeColor = System.Drawing.Color.ForestGreen;
            this.m_clblLunghValue.Name = "m_clblLunghValue";
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.m_cBtnSelPolyLine);
            this.groupBox1.Controls.Add(this.m_cLblPolilineaOk);
            this.groupBox1.Controls.Add(this.m_clblLunghezza);
            this.groupBox1.Controls.Add(this.m_clblLunghValue);
            this.groupBox1.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // m_ckPathReverse
            // 
            resources.ApplyResources(this.m_ckPathReverse, "m_ckPathReverse");
            this.m_ckPathReverse.Name = "m_ckPathReverse";
            this.m_ckPathReverse.UseVisualStyleBackColor = true;
            // 
            // RensavikCameraDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_ckPathReverse);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.m_cNumVel);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.m_cNumHorizontal);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_cNumElevation);
            this.Controls.Add(this.m_cBtnOk);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cTxtName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RensavikCameraDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RensavikCameraDlg_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.m_cNumElevation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cNumHorizontal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cNumVel)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox m_cTxtName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button m_cBtnOk;
        private System.Windows.Forms.NumericUpDown m_cNumElevation;
        private System.Windows.Forms.Button m_cBtnSelPolyLine;
        private System.Windows.Forms.NumericUpDown m_cNumHorizontal;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown m_cNumVel;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label m_cLblPolilineaOk;
        private System.Windows.Forms.Label m_clblLunghezza;
        private System.Windows.Forms.Label m_clblLunghValue;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox m_ckPathReverse;
    }
}
