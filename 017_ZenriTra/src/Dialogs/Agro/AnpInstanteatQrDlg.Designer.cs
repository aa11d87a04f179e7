namespace ZenriTra.Dialogs.Agro
{
    partial class AnpInstanteatQrDlg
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
            this.m_ptcQrCode = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_ptcQrCode)).BeginInit();
            this.SuspendLayout();
            // 
            // m_ptcQrCode
            // 
            this.m_ptcQrCode.Location = new System.Drawing.Point(12, 12);
            this.m_ptcQrCode.Name = "m_ptcQrCode";
            this.m_ptcQrCode.Size = new System.Drawing.Size(501, 501);
            this.m_ptcQrCode.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_ptcQrCode.TabIndex = 0;
            this.m_ptcQrCode.TabStop = false;
            // 
            // AnpInstanteatQrDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(527, 524);
            this.Controls.Add(this.m_ptcQrCode);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpInstanteatQrDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Instanteat Qr code";
            this.Load += new System.EventHandler(this.AnpInstanteatQrDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_ptcQrCode)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox m_ptcQrCode;
    }
}
