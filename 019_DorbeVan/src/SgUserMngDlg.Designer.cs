namespace DorbeVan
{
    partial class SgUserMngDlg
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.m_cCmbPrivilegi = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_cTxtUsername = new System.Windows.Forms.TextBox();
            this.m_cTxtPassword = new System.Windows.Forms.TextBox();
            this.m_cLbPassword = new System.Windows.Forms.Label();
            this.m_cTxtConfirmPass = new System.Windows.Forms.TextBox();
            this.m_cLblConfirmPass = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.m_cBtnSave = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_cCmbPrivilegi
            // 
            this.m_cCmbPrivilegi.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cCmbPrivilegi.FormattingEnabled = true;
            this.m_cCmbPrivilegi.Items.AddRange(new object[] {
            "SOLA LETTURA",
            "LETTURA ED EDITING DI ELEMENTI",
            "LETTURA,EDITING E POSSIBILITA' DI MODIFICARE E GESTIRE LE CATEGORIE",
            "AMMINISTRAZIONE, TUTTI I PRIVILEGI"});
            this.m_cCmbPrivilegi.Location = new System.Drawing.Point(12, 163);
            this.m_cCmbPrivilegi.Name = "m_cCmbPrivilegi";
            this.m_cCmbPrivilegi.Size = new System.Drawing.Size(361, 21);
            this.m_cCmbPrivilegi.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(8, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(142, 24);
            this.label1.TabIndex = 1;
            this.label1.Text = "Gestione utente";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Location = new System.Drawing.Point(9, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Username";
            // 
            // m_cTxtUsername
            // 
            this.m_cTxtUsername.Location = new System.Drawing.Point(12, 63);
            this.m_cTxtUsername.Name = "m_cTxtUsername";
            this.m_cTxtUsername.Size = new System.Drawing.Size(174, 20);
            this.m_cTxtUsername.TabIndex = 0;
            // 
            // m_cTxtPassword
            // 
            this.m_cTxtPassword.Location = new System.Drawing.Point(12, 113);
            this.m_cTxtPassword.MaxLength = 20;
            this.m_cTxtPassword.Name = "m_cTxtPassword";
            this.m_cTxtPassword.Size = new System.Drawing.Size(174, 20);
            this.m_cTxtPassword.TabIndex = 1;
            this.m_cTxtPassword.UseSystemPasswordChar = true;
            // 
            // m_cLbPassword
            // 
            this.m_cLbPassword.AutoSize = true;
            this.m_cLbPassword.ForeColor = System.Drawing.Color.Red;
            this.m_cLbPassword.Location = new System.Drawing.Point(9, 96);
            this.m_cLbPassword.Name = "m_cLbPassword";
            this.m_cLbPassword.Size = new System.Drawing.Size(53, 13);
            this.m_cLbPassword.TabIndex = 4;
            this.m_cLbPassword.Text = "Password";
            // 
            // m_cTxtConfirmPass
            // 
            this.m_cTxtConfirmPass.Location = new System.Drawing.Point(199, 113);
            this.m_cTxtConfirmPass.MaxLength = 20;
            this.m_cTxtConfirmPass.Name = "m_cTxtConfirmPass";
            this.m_cTxtConfirmPass.Size = new System.Drawing.Size(174, 20);
            this.m_cTxtConfirmPass.TabIndex = 2;
            this.m_cTxtConfirmPass.UseSystemPasswordChar = true;
            // 
            // m_cLblConfirmPass
            // 
            this.m_cLblConfirmPass.AutoSize = true;
            this.m_cLblConfirmPass.ForeColor = System.Drawing.Color.Red;
            this.m_cLblConfirmPass.Location = new System.Drawing.Point(196, 96);
            this.m_cLblConfirmPass.Name = "m_cLblConfirmPass";
            this.m_cLblConfirmPass.Size = new System.Drawing.Size(100, 13);
            this.m_cLblConfirmPass.TabIndex = 6;
            this.m_cLblConfirmPass.Text = "Conferma password";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.Red;
            this.label5.Location = new System.Drawing.Point(9, 146);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(96, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Permessi e privilegi";
            // 
            // m_cBtnSave
            // 
            this.m_cBtnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cBtnSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cBtnSave.Location = new System.Drawing.Point(295, 280);
            this.m_cBtnSave.Name = "m_cBtnSave";
            this.m_cBtnSave.Size = new System.Drawing.Size(78, 26);
            this.m_cBtnSave.TabIndex = 5;
            this.m_cBtnSave.Text = "Salva";
            this.m_cBtnSave.UseVisualStyleBackColor = true;
            this.m_cBtnSave.Click += new System.EventHandler(this.m_cBtnSave_Click);
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(211, 280);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(78, 26);
            this.button2.TabIndex = 4;
            this.button2.Text = "Annulla";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 287);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(141, 13);
            this.label3.TabIndex = 13;
            this.label3.Text = "Tutti i campi sono obbligatori";
            // 
            // SgUserMngDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(385, 318);
            this.Controls.Add(this.m_cLblConfirmPass);
            this.Controls.Add(this.m_cTxtConfirmPass);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_cTxtPassword);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.m_cLbPassword);
            this.Controls.Add(this.m_cBtnSave);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.m_cTxtUsername);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cCmbPrivilegi);
            this.Name = "SgUserMngDlg";
            this.Text = "Gestione utente";
            this.Load += new System.EventHandler(this.SgUserMngDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox m_cCmbPrivilegi;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox m_cTxtUsername;
        private System.Windows.Forms.TextBox m_cTxtPassword;
        private System.Windows.Forms.Label m_cLbPassword;
        private System.Windows.Forms.TextBox m_cTxtConfirmPass;
        private System.Windows.Forms.Label m_cLblConfirmPass;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button m_cBtnSave;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label3;
    }
}
