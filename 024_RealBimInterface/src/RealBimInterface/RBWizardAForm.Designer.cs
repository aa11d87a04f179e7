namespace RealBimInterface
{
    partial class RBWizardAForm
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblUrl = new System.Windows.Forms.Label();
            this.csUrl = new System.Windows.Forms.TextBox();
            this.csLogin = new System.Windows.Forms.TextBox();
            this.lblLogin = new System.Windows.Forms.Label();
            this.csPwd = new System.Windows.Forms.TextBox();
            this.lblPw = new System.Windows.Forms.Label();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblUrl
            // 
            this.lblUrl.AutoSize = true;
            this.lblUrl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUrl.Location = new System.Drawing.Point(104, 114);
            this.lblUrl.Name = "lblUrl";
            this.lblUrl.Size = new System.Drawing.Size(33, 20);
            this.lblUrl.TabIndex = 0;
            this.lblUrl.Text = "Url:";
            // 
            // csUrl
            // 
            this.csUrl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.csUrl.Location = new System.Drawing.Point(143, 111);
            this.csUrl.Name = "csUrl";
            this.csUrl.Size = new System.Drawing.Size(442, 26);
            this.csUrl.TabIndex = 0;
            // 
            // csLogin
            // 
            this.csLogin.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.csLogin.Location = new System.Drawing.Point(143, 165);
            this.csLogin.Name = "csLogin";
            this.csLogin.Size = new System.Drawing.Size(353, 26);
            this.csLogin.TabIndex = 1;
            // 
            // lblLogin
            // 
            this.lblLogin.AutoSize = true;
            this.lblLogin.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLogin.Location = new System.Drawing.Point(85, 168);
            this.lblLogin.Name = "lblLogin";
            this.lblLogin.Size = new System.Drawing.Size(52, 20);
            this.lblLogin.TabIndex = 2;
            this.lblLogin.Text = "Login:";
            // 
            // csPwd
            // 
            this.csPwd.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.csPwd.Location = new System.Drawing.Point(143, 197);
            this.csPwd.Name = "csPwd";
            this.csPwd.Size = new System.Drawing.Size(353, 26);
            this.csPwd.TabIndex = 2;
            // 
            // lblPw
            // 
            this.lblPw.AutoSize = true;
            this.lblPw.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPw.Location = new System.Drawing.Point(55, 200);
            this.lblPw.Name = "lblPw";
            this.lblPw.Size = new System.Drawing.Size(82, 20);
            this.lblPw.TabIndex = 4;
            this.lblPw.Text = "Password:";
            // 
            // m_btnOk
            // 
            this.m_btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnOk.Location = new System.Drawing.Point(496, 314);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(89, 44);
            this.m_btnOk.TabIndex = 4;
            this.m_btnOk.Text = "Next >>";
            this.m_btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(596, 314);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 44);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // RBWizardAForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(712, 370);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.csPwd);
            this.Controls.Add(this.lblPw);
            this.Controls.Add(this.csLogin);
            this.Controls.Add(this.lblLogin);
            this.Controls.Add(this.csUrl);
            this.Controls.Add(this.lblUrl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RBWizardAForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RBWizardForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblUrl;
        public System.Windows.Forms.TextBox csUrl;
        public System.Windows.Forms.TextBox csLogin;
        private System.Windows.Forms.Label lblLogin;
        public System.Windows.Forms.TextBox csPwd;
        private System.Windows.Forms.Label lblPw;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button btnCancel;
    }
}
