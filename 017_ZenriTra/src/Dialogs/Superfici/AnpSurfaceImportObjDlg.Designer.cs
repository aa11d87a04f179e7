namespace ZenriTra.Dialogs.Superfici
{
    partial class AnpSurfaceImportObjDlg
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
            this.m_numScale = new System.Windows.Forms.NumericUpDown();
            this.m_chkFlipZ = new System.Windows.Forms.CheckBox();
            this.m_chkCenterToZero = new System.Windows.Forms.CheckBox();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_numScale)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.Text = "Scala";
            // 
            // m_numScale
            // 
            this.m_numScale.Location = new System.Drawing.Point(130, 12);
            this.m_numScale.DecimalPlaces = 4;
            this.m_numScale.Maximum = new decimal(new int[] { 1000000000, 0, 0, 262144 });
            this.m_numScale.Minimum = new decimal(new int[] { 0, 0, 0, 262144 });
            this.m_numScale.Name = "m_numScale";
            this.m_numScale.Size = new System.Drawing.Size(100, 20);
            this.m_numScale.Value = new decimal(new int[] { 10000, 0, 0, 262144 });
            // 
            // m_chkFlipZ
            // 
            this.m_chkFlipZ.Location = new System.Drawing.Point(12, 45);
            this.m_chkFlipZ.Name = "m_chkFlipZ";
            this.m_chkFlipZ.Size = new System.Drawing.Size(250, 20);
            this.m_chkFlipZ.UseVisualStyleBackColor = true;
            this.m_chkFlipZ.Text = "Inverti assi Y/Z";
            // 
            // m_chkCenterToZero
            // 
            this.m_chkCenterToZero.Location = new System.Drawing.Point(12, 75);
            this.m_chkCenterToZero.Name = "m_chkCenterToZero";
            this.m_chkCenterToZero.Size = new System.Drawing.Size(250, 20);
            this.m_chkCenterToZero.UseVisualStyleBackColor = true;
            this.m_chkCenterToZero.Text = "Centra nel punto indicato";
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(114, 108);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(195, 108);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnpSurfaceImportObjDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 143);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_numScale);
            this.Controls.Add(this.m_chkFlipZ);
            this.Controls.Add(this.m_chkCenterToZero);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpSurfaceImportObjDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Importa OBJ";
            ((System.ComponentModel.ISupportInitialize)(this.m_numScale)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown m_numScale;
        private System.Windows.Forms.CheckBox m_chkFlipZ;
        private System.Windows.Forms.CheckBox m_chkCenterToZero;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
