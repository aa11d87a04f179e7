namespace ZenriTra.Dialogs.Superfici
{
    partial class AnpSurfacePointOnSurfaceDlg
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
            this.m_txtZ = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_numOffset = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.m_txtLayer = new System.Windows.Forms.TextBox();
            this.m_chkDrawText = new System.Windows.Forms.CheckBox();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_numOffset)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.Text = "Quota sulla superficie";
            // 
            // m_txtZ
            // 
            this.m_txtZ.Location = new System.Drawing.Point(140, 12);
            this.m_txtZ.Name = "m_txtZ";
            this.m_txtZ.Size = new System.Drawing.Size(150, 20);
            this.m_txtZ.ReadOnly = true;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 20);
            this.label2.Text = "Offset in quota (m)";
            // 
            // m_numOffset
            // 
            this.m_numOffset.Location = new System.Drawing.Point(140, 42);
            this.m_numOffset.DecimalPlaces = 3;
            this.m_numOffset.Maximum = new decimal(new int[] { 100000000, 0, 0, 196608 });
            this.m_numOffset.Minimum = new decimal(new int[] { 100000000, 0, 0, -2147287040 });
            this.m_numOffset.Name = "m_numOffset";
            this.m_numOffset.Size = new System.Drawing.Size(100, 20);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 20);
            this.label3.Text = "Layer";
            // 
            // m_txtLayer
            // 
            this.m_txtLayer.Location = new System.Drawing.Point(140, 72);
            this.m_txtLayer.Name = "m_txtLayer";
            this.m_txtLayer.Size = new System.Drawing.Size(150, 20);
            // 
            // m_chkDrawText
            // 
            this.m_chkDrawText.Location = new System.Drawing.Point(12, 105);
            this.m_chkDrawText.Name = "m_chkDrawText";
            this.m_chkDrawText.Size = new System.Drawing.Size(250, 20);
            this.m_chkDrawText.UseVisualStyleBackColor = true;
            this.m_chkDrawText.Text = "Scrivi la quota";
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
            // AnpSurfacePointOnSurfaceDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(304, 173);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtZ);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_numOffset);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_txtLayer);
            this.Controls.Add(this.m_chkDrawText);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpSurfacePointOnSurfaceDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Punto sulla superficie";
            ((System.ComponentModel.ISupportInitialize)(this.m_numOffset)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtZ;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown m_numOffset;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox m_txtLayer;
        private System.Windows.Forms.CheckBox m_chkDrawText;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
