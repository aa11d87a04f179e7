namespace ValsaRix.Dialogs.License
{
    partial class AnpLogoutFrm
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
            this.m_lblProgramName = new System.Windows.Forms.Label();
            this.m_lblInfo = new System.Windows.Forms.Label();
            this.m_chkConfirm = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_txtTransferCode = new System.Windows.Forms.TextBox();
            this.m_btnLogout = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_lblProgramName
            // 
            this.m_lblProgramName.Location = new System.Drawing.Point(12, 12);
            this.m_lblProgramName.Name = "m_lblProgramName";
            this.m_lblProgramName.Size = new System.Drawing.Size(380, 20);
            // 
            // m_lblInfo
            // 
            this.m_lblInfo.Location = new System.Drawing.Point(12, 37);
            this.m_lblInfo.Name = "m_lblInfo";
            this.m_lblInfo.Size = new System.Drawing.Size(380, 40);
            this.m_lblInfo.Text = "Il logout rilascia la licenza di questo computer, che potrà essere attivata su un altro. Al termine il programma si chiude.";
            // 
            // m_chkConfirm
            // 
            this.m_chkConfirm.Location = new System.Drawing.Point(12, 82);
            this.m_chkConfirm.Name = "m_chkConfirm";
            this.m_chkConfirm.Size = new System.Drawing.Size(380, 20);
            this.m_chkConfirm.UseVisualStyleBackColor = true;
            this.m_chkConfirm.Text = "Confermo il rilascio della licenza";
            this.m_chkConfirm.CheckedChanged += new System.EventHandler(this.m_chkConfirm_CheckedChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 112);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.Text = "Codice di trasferimento";
            // 
            // m_txtTransferCode
            // 
            this.m_txtTransferCode.Location = new System.Drawing.Point(150, 109);
            this.m_txtTransferCode.Name = "m_txtTransferCode";
            this.m_txtTransferCode.Size = new System.Drawing.Size(240, 20);
            this.m_txtTransferCode.ReadOnly = true;
            // 
            // m_btnLogout
            // 
            this.m_btnLogout.Location = new System.Drawing.Point(234, 168);
            this.m_btnLogout.Name = "m_btnLogout";
            this.m_btnLogout.Size = new System.Drawing.Size(75, 23);
            this.m_btnLogout.Text = "Logout";
            this.m_btnLogout.UseVisualStyleBackColor = true;
            this.m_btnLogout.Click += new System.EventHandler(this.m_btnLogout_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(315, 168);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnpLogoutFrm
            // 
            this.AcceptButton = this.m_btnLogout;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(404, 203);
            this.Controls.Add(this.m_lblProgramName);
            this.Controls.Add(this.m_lblInfo);
            this.Controls.Add(this.m_chkConfirm);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtTransferCode);
            this.Controls.Add(this.m_btnLogout);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpLogoutFrm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Logout licenza";
            this.m_btnLogout.Enabled = false;
            this.m_btnCancel.Text = "Chiudi";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label m_lblProgramName;
        private System.Windows.Forms.Label m_lblInfo;
        private System.Windows.Forms.CheckBox m_chkConfirm;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtTransferCode;
        private System.Windows.Forms.Button m_btnLogout;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
