namespace ZenriTra.Dialogs.GoogleEarth
{
    partial class AnConfigGoogleEarth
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
            this.m_txtGoogleKey = new System.Windows.Forms.TextBox();
            this.m_chkElevation = new System.Windows.Forms.CheckBox();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.Text = "Chiave API Google";
            // 
            // m_txtGoogleKey
            // 
            this.m_txtGoogleKey.Location = new System.Drawing.Point(130, 12);
            this.m_txtGoogleKey.Name = "m_txtGoogleKey";
            this.m_txtGoogleKey.Size = new System.Drawing.Size(240, 20);
            // 
            // m_chkElevation
            // 
            this.m_chkElevation.Location = new System.Drawing.Point(12, 45);
            this.m_chkElevation.Name = "m_chkElevation";
            this.m_chkElevation.Size = new System.Drawing.Size(358, 20);
            this.m_chkElevation.UseVisualStyleBackColor = true;
            this.m_chkElevation.Text = "Usa il servizio altimetrico di Google per le quote mancanti";
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(214, 78);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(295, 78);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnConfigGoogleEarth
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 113);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtGoogleKey);
            this.Controls.Add(this.m_chkElevation);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnConfigGoogleEarth";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Configurazione Google";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtGoogleKey;
        private System.Windows.Forms.CheckBox m_chkElevation;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
