namespace ZenriTra
{
    partial class AnpPolylinesTriangulateDlg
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
            this.m_cmbModel = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_numOffsetXY = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.m_numOffsetZ = new System.Windows.Forms.NumericUpDown();
            this.m_chkCreateMesh = new System.Windows.Forms.CheckBox();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_numOffsetXY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numOffsetZ)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.Text = "Modello";
            // 
            // m_cmbModel
            // 
            this.m_cmbModel.Location = new System.Drawing.Point(130, 12);
            this.m_cmbModel.Name = "m_cmbModel";
            this.m_cmbModel.Size = new System.Drawing.Size(160, 21);
            this.m_cmbModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModel.FormattingEnabled = true;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 20);
            this.label2.Text = "Offset XY (m)";
            // 
            // m_numOffsetXY
            // 
            this.m_numOffsetXY.Location = new System.Drawing.Point(130, 42);
            this.m_numOffsetXY.DecimalPlaces = 3;
            this.m_numOffsetXY.Maximum = new decimal(new int[] { 10000000, 0, 0, 196608 });
            this.m_numOffsetXY.Minimum = new decimal(new int[] { 10000000, 0, 0, -2147287040 });
            this.m_numOffsetXY.Name = "m_numOffsetXY";
            this.m_numOffsetXY.Size = new System.Drawing.Size(100, 20);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 20);
            this.label3.Text = "Offset Z (m)";
            // 
            // m_numOffsetZ
            // 
            this.m_numOffsetZ.Location = new System.Drawing.Point(130, 72);
            this.m_numOffsetZ.DecimalPlaces = 3;
            this.m_numOffsetZ.Maximum = new decimal(new int[] { 10000000, 0, 0, 196608 });
            this.m_numOffsetZ.Minimum = new decimal(new int[] { 10000000, 0, 0, -2147287040 });
            this.m_numOffsetZ.Name = "m_numOffsetZ";
            this.m_numOffsetZ.Size = new System.Drawing.Size(100, 20);
            // 
            // m_chkCreateMesh
            // 
            this.m_chkCreateMesh.Location = new System.Drawing.Point(12, 105);
            this.m_chkCreateMesh.Name = "m_chkCreateMesh";
            this.m_chkCreateMesh.Size = new System.Drawing.Size(200, 20);
            this.m_chkCreateMesh.UseVisualStyleBackColor = true;
            this.m_chkCreateMesh.Text = "Crea mesh";
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(134, 138);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(215, 138);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnpPolylinesTriangulateDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(304, 173);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cmbModel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_numOffsetXY);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_numOffsetZ);
            this.Controls.Add(this.m_chkCreateMesh);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpPolylinesTriangulateDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Bande triangolari da polilinee";
            ((System.ComponentModel.ISupportInitialize)(this.m_numOffsetXY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numOffsetZ)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox m_cmbModel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown m_numOffsetXY;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown m_numOffsetZ;
        private System.Windows.Forms.CheckBox m_chkCreateMesh;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
