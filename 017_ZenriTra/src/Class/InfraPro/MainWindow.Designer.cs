namespace ZenriTra.Class.InfraPro
{
    partial class MainWindow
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
            this.m_lstImages = new System.Windows.Forms.ListBox();
            this.m_lblPath = new System.Windows.Forms.Label();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_lstImages
            // 
            this.m_lstImages.Location = new System.Drawing.Point(12, 12);
            this.m_lstImages.Name = "m_lstImages";
            this.m_lstImages.Size = new System.Drawing.Size(200, 460);
            this.m_lstImages.FormattingEnabled = true;
            this.m_lstImages.SelectedIndexChanged += new System.EventHandler(this.m_lstImages_SelectedIndexChanged);
            // 
            // m_lblPath
            // 
            this.m_lblPath.Location = new System.Drawing.Point(220, 482);
            this.m_lblPath.Name = "m_lblPath";
            this.m_lblPath.Size = new System.Drawing.Size(552, 20);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(697, 482);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // MainWindow
            // 
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(784, 513);
            this.Controls.Add(this.m_lstImages);
            this.Controls.Add(this.m_lblPath);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "InfraPRO - Foto";
            this.m_btnCancel.Text = "Chiudi";
            this.m_lblPath.AutoEllipsis = true;
            this.m_picImage = new System.Windows.Forms.PictureBox();
            this.m_picImage.Location = new System.Drawing.Point(220, 12);
            this.m_picImage.Name = "m_picImage";
            this.m_picImage.Size = new System.Drawing.Size(552, 460);
            this.m_picImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.m_picImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.m_picImage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListBox m_lstImages;
        private System.Windows.Forms.Label m_lblPath;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.PictureBox m_picImage;
    }
}
