namespace ZenriTra
{
    partial class AnpSurfacePlaneOnCloud
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.label1 = new System.Windows.Forms.Label();
            this.m_cDistMin = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.m_NumSampleX = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.m_NumSampleY = new System.Windows.Forms.NumericUpDown();
            this.m_ckTriangulate = new System.Windows.Forms.CheckBox();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_cDistMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumSampleX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumSampleY)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(150, 20);
            this.label1.Text = "Distanza minima (m)";
            // 
            // m_cDistMin
            // 
            this.m_cDistMin.DecimalPlaces = 2;
            this.m_cDistMin.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.m_cDistMin.Location = new System.Drawing.Point(170, 12);
            this.m_cDistMin.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.m_cDistMin.Name = "m_cDistMin";
            this.m_cDistMin.Size = new System.Drawing.Size(90, 20);
            this.m_cDistMin.Value = new decimal(new int[] { 5, 0, 0, 65536 });
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(150, 20);
            this.label2.Text = "Passo X (m)";
            // 
            // m_NumSampleX
            // 
            this.m_NumSampleX.DecimalPlaces = 2;
            this.m_NumSampleX.Location = new System.Drawing.Point(170, 38);
            this.m_NumSampleX.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.m_NumSampleX.Name = "m_NumSampleX";
            this.m_NumSampleX.Size = new System.Drawing.Size(90, 20);
            this.m_NumSampleX.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 67);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(150, 20);
            this.label3.Text = "Passo Y (m)";
            // 
            // m_NumSampleY
            // 
            this.m_NumSampleY.DecimalPlaces = 2;
            this.m_NumSampleY.Location = new System.Drawing.Point(170, 64);
            this.m_NumSampleY.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.m_NumSampleY.Name = "m_NumSampleY";
            this.m_NumSampleY.Size = new System.Drawing.Size(90, 20);
            this.m_NumSampleY.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // m_ckTriangulate
            // 
            this.m_ckTriangulate.Checked = true;
            this.m_ckTriangulate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckTriangulate.Location = new System.Drawing.Point(12, 93);
            this.m_ckTriangulate.Name = "m_ckTriangulate";
            this.m_ckTriangulate.Size = new System.Drawing.Size(248, 20);
            this.m_ckTriangulate.Text = "Triangola i punti";
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(104, 124);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(185, 124);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // AnpSurfacePlaneOnCloud
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(272, 159);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cDistMin);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_NumSampleX);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_NumSampleY);
            this.Controls.Add(this.m_ckTriangulate);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpSurfacePlaneOnCloud";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Superficie da nuvola";
            ((System.ComponentModel.ISupportInitialize)(this.m_cDistMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumSampleX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumSampleY)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.NumericUpDown m_cDistMin;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.NumericUpDown m_NumSampleX;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.NumericUpDown m_NumSampleY;
        public System.Windows.Forms.CheckBox m_ckTriangulate;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
