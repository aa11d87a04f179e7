namespace ZenriTra
{
    partial class AnpDrawPendenzeDlg
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Button m_btnOk;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpDrawPendenzeDlg));
            m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel;
            m_btnCancel = new System.Windows.Forms.Button();
            label5 = new System.Windows.Forms.Label();
            m_NumScalaY = new System.Windows.Forms.NumericUpDown();
            m_numFontSize = new System.Windows.Forms.NumericUpDown();
            m_NumScalaX = new System.Windows.Forms.NumericUpDown();
            label6 = new System.Windows.Forms.Label();
            label7 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            m_rbPerc = new System.Windows.Forms.RadioButton();
            m_rbGrad = new System.Windows.Forms.RadioButton();
            m_rbAll = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(m_NumScalaY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_numFontSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_NumScalaX)).BeginInit();
            SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += m_btnOk_Click;
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.BackColor = System.Drawing.Color.Transparent;
            label5.ForeColor = System.Drawing.Color.Black;
            label5.Name = "label5";
            // 
            // m_NumScalaY
            // 
            m_NumScalaY.Increment = new decimal(new int[] { 500, 0, 0, 0 });
            resources.ApplyResources(m_NumScalaY, "m_NumScalaY");
            m_NumScalaY.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            m_NumScalaY.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            m_NumScalaY.Name = "m_NumScalaY";
            m_NumScalaY.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // m_numFontSize
            // 
            m_numFontSize.DecimalPlaces = 1;
            m_numFontSize.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            resources.ApplyResources(m_numFontSize, "m_numFontSize");
            m_numFontSize.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            m_numFontSize.Name = "m_numFontSize";
            m_numFontSize.Value = new decimal(new int[] { 14, 0, 0, 65536 });
            // 
            // m_NumScalaX
            // 
            m_NumScalaX.Increment = new decimal(new int[] { 500, 0, 0, 0 });
            resources.ApplyResources(m_NumScalaX, "m_NumScalaX");
            m_NumScalaX.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            m_NumScalaX.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            m_NumScalaX.Name = "m_NumScalaX";
            m_NumScalaX.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(label7, "label7");
            label7.Name = "label7";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.BackColor = System.Drawing.Color.Transparent;
            label1.ForeColor = System.Drawing.Color.Black;
            label1.Name = "label1";
            // 
            // m_rbPerc
            // 
            resources.ApplyResources(m_rbPerc, "m_rbPerc");
            m_rbPerc.Checked = true;
            m_rbPerc.Name = "m_rbPerc";
            m_rbPerc.TabStop = true;
            m_rbPerc.UseVisualStyleBackColor = true;
            // 
            // m_rbGrad
            // 
            resources.ApplyResources(m_rbGrad, "m_rbGrad");
            m_rbGrad.Name = "m_rbGrad";
            m_rbGrad.UseVisualStyleBackColor = true;
            // 
            // m_rbAll
            // 
            resources.ApplyResources(m_rbAll, "m_rbAll");
            m_rbAll.Name = "m_rbAll";
            m_rbAll.UseVisualStyleBackColor = true;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = m_btnCancel;
            Controls.Add(m_rbAll);
            Controls.Add(m_rbGrad);
            Controls.Add(m_rbPerc);
            Controls.Add(label1);
            Controls.Add(m_btnOk);
            Controls.Add(m_btnCancel);
            Controls.Add(label5);
            Controls.Add(m_NumScalaY);
            Controls.Add(m_numFontSize);
            Controls.Add(m_NumScalaX);
            Controls.Add(label6);
            Controls.Add(label7);
            Name = "AnpDrawPendenzeDlg";
            Load += AnpDrawPendenzeDlg_Load;
            ((System.ComponentModel.ISupportInitialize)(m_NumScalaY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_numFontSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_NumScalaX)).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown m_NumScalaY;
        private System.Windows.Forms.NumericUpDown m_numFontSize;
        private System.Windows.Forms.NumericUpDown m_NumScalaX;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton m_rbPerc;
        private System.Windows.Forms.RadioButton m_rbGrad;
        private System.Windows.Forms.RadioButton m_rbAll;
    }
}
