namespace ZenriTra.Dialogs.Utility
{
    partial class AnpOffsetPoly3dDlg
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
            this.m_NumDist2D = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.m_NumDist3D = new System.Windows.Forms.NumericUpDown();
            this.m_ckCostantLevel = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_cLayerName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_nLayerColor = new System.Windows.Forms.NumericUpDown();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumDist2D)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumDist3D)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nLayerColor)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.Text = "Offset in pianta (m)";
            // 
            // m_NumDist2D
            // 
            this.m_NumDist2D.Location = new System.Drawing.Point(150, 12);
            this.m_NumDist2D.DecimalPlaces = 3;
            this.m_NumDist2D.Maximum = new decimal(new int[] { 100000000, 0, 0, 196608 });
            this.m_NumDist2D.Minimum = new decimal(new int[] { 100000000, 0, 0, -2147287040 });
            this.m_NumDist2D.Name = "m_NumDist2D";
            this.m_NumDist2D.Size = new System.Drawing.Size(100, 20);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 20);
            this.label2.Text = "Offset in quota (m)";
            // 
            // m_NumDist3D
            // 
            this.m_NumDist3D.Location = new System.Drawing.Point(150, 42);
            this.m_NumDist3D.DecimalPlaces = 3;
            this.m_NumDist3D.Maximum = new decimal(new int[] { 100000000, 0, 0, 196608 });
            this.m_NumDist3D.Minimum = new decimal(new int[] { 100000000, 0, 0, -2147287040 });
            this.m_NumDist3D.Name = "m_NumDist3D";
            this.m_NumDist3D.Size = new System.Drawing.Size(100, 20);
            // 
            // m_ckCostantLevel
            // 
            this.m_ckCostantLevel.Location = new System.Drawing.Point(12, 72);
            this.m_ckCostantLevel.Name = "m_ckCostantLevel";
            this.m_ckCostantLevel.Size = new System.Drawing.Size(280, 20);
            this.m_ckCostantLevel.UseVisualStyleBackColor = true;
            this.m_ckCostantLevel.Text = "Quota costante (l'offset in quota è la quota)";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 105);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 20);
            this.label3.Text = "Layer (vuoto: invariato)";
            // 
            // m_cLayerName
            // 
            this.m_cLayerName.Location = new System.Drawing.Point(150, 102);
            this.m_cLayerName.Name = "m_cLayerName";
            this.m_cLayerName.Size = new System.Drawing.Size(140, 20);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(12, 135);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(120, 20);
            this.label4.Text = "Colore layer (0: nessuno)";
            // 
            // m_nLayerColor
            // 
            this.m_nLayerColor.Location = new System.Drawing.Point(150, 132);
            this.m_nLayerColor.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.m_nLayerColor.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            this.m_nLayerColor.Name = "m_nLayerColor";
            this.m_nLayerColor.Size = new System.Drawing.Size(60, 20);
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(134, 168);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(215, 168);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnpOffsetPoly3dDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(304, 203);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_NumDist2D);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_NumDist3D);
            this.Controls.Add(this.m_ckCostantLevel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_cLayerName);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_nLayerColor);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpOffsetPoly3dDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Offset polilinea 3D";
            ((System.ComponentModel.ISupportInitialize)(this.m_NumDist2D)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumDist3D)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nLayerColor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        internal System.Windows.Forms.NumericUpDown m_NumDist2D;
        private System.Windows.Forms.Label label2;
        internal System.Windows.Forms.NumericUpDown m_NumDist3D;
        internal System.Windows.Forms.CheckBox m_ckCostantLevel;
        private System.Windows.Forms.Label label3;
        internal System.Windows.Forms.TextBox m_cLayerName;
        private System.Windows.Forms.Label label4;
        internal System.Windows.Forms.NumericUpDown m_nLayerColor;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
