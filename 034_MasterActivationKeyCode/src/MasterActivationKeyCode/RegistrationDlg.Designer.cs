namespace MasterActivationKeyCode
{
    partial class RegistrationDlg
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
            this.m_cLblDataScad = new System.Windows.Forms.Label();
            this.labelControl6 = new System.Windows.Forms.Label();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.labelControl4 = new System.Windows.Forms.Label();
            this.m_btnAnnulla = new System.Windows.Forms.Button();
            this.labelControl3 = new System.Windows.Forms.Label();
            this.m_cTxtCodUtente = new System.Windows.Forms.TextBox();
            this.labelControl2 = new System.Windows.Forms.Label();
            this.m_cTxtNome = new System.Windows.Forms.TextBox();
            this.labelControl1 = new System.Windows.Forms.Label();
            this.m_cTxtCognome = new System.Windows.Forms.TextBox();
            this.m_cTxtNumLic = new System.Windows.Forms.TextBox();
            this.m_cLblNameProg = new System.Windows.Forms.Label();
            this.m_cLblInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_cLblDataScad
            // 
            this.m_cLblDataScad.BackColor = System.Drawing.Color.Transparent;
            this.m_cLblDataScad.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cLblDataScad.Location = new System.Drawing.Point(369, 269);
            this.m_cLblDataScad.Name = "m_cLblDataScad";
            this.m_cLblDataScad.Size = new System.Drawing.Size(339, 27);
            this.m_cLblDataScad.TabIndex = 47;
            this.m_cLblDataScad.Text = "Copia di Valutazione valida fino al: title";
            // 
            // labelControl6
            // 
            this.labelControl6.BackColor = System.Drawing.Color.Transparent;
            this.labelControl6.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelControl6.Location = new System.Drawing.Point(369, 42);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(203, 23);
            this.labelControl6.TabIndex = 43;
            this.labelControl6.Text = "Registrazione licenza";
            // 
            // m_btnOk
            // 
            this.m_btnOk.BackColor = System.Drawing.Color.Transparent;
            this.m_btnOk.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnOk.Location = new System.Drawing.Point(581, 352);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(65, 37);
            this.m_btnOk.TabIndex = 32;
            this.m_btnOk.Text = "O&k";
            this.m_btnOk.UseVisualStyleBackColor = false;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // labelControl4
            // 
            this.labelControl4.BackColor = System.Drawing.Color.Transparent;
            this.labelControl4.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelControl4.Location = new System.Drawing.Point(554, 195);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(117, 18);
            this.labelControl4.TabIndex = 40;
            this.labelControl4.Text = "Codice licenza";
            // 
            // m_btnAnnulla
            // 
            this.m_btnAnnulla.BackColor = System.Drawing.Color.Transparent;
            this.m_btnAnnulla.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnAnnulla.Location = new System.Drawing.Point(652, 352);
            this.m_btnAnnulla.Name = "m_btnAnnulla";
            this.m_btnAnnulla.Size = new System.Drawing.Size(65, 37);
            this.m_btnAnnulla.TabIndex = 33;
            this.m_btnAnnulla.Text = "&Annulla";
            this.m_btnAnnulla.UseVisualStyleBackColor = false;
            this.m_btnAnnulla.Click += new System.EventHandler(this.m_btnAnnulla_Click);
            // 
            // labelControl3
            // 
            this.labelControl3.BackColor = System.Drawing.Color.Transparent;
            this.labelControl3.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelControl3.Location = new System.Drawing.Point(372, 195);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(109, 18);
            this.labelControl3.TabIndex = 38;
            this.labelControl3.Text = "Codice utente";
            // 
            // m_cTxtCodUtente
            // 
            this.m_cTxtCodUtente.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cTxtCodUtente.Location = new System.Drawing.Point(372, 217);
            this.m_cTxtCodUtente.Name = "m_cTxtCodUtente";
            this.m_cTxtCodUtente.Size = new System.Drawing.Size(154, 22);
            this.m_cTxtCodUtente.TabIndex = 28;
            // 
            // labelControl2
            // 
            this.labelControl2.BackColor = System.Drawing.Color.Transparent;
            this.labelControl2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelControl2.Location = new System.Drawing.Point(372, 118);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(75, 18);
            this.labelControl2.TabIndex = 36;
            this.labelControl2.Text = "Cognome";
            // 
            // m_cTxtNome
            // 
            this.m_cTxtNome.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cTxtNome.Location = new System.Drawing.Point(554, 140);
            this.m_cTxtNome.Name = "m_cTxtNome";
            this.m_cTxtNome.Size = new System.Drawing.Size(154, 22);
            this.m_cTxtNome.TabIndex = 27;
            // 
            // labelControl1
            // 
            this.labelControl1.BackColor = System.Drawing.Color.Transparent;
            this.labelControl1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelControl1.Location = new System.Drawing.Point(554, 118);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(50, 18);
            this.labelControl1.TabIndex = 35;
            this.labelControl1.Text = "Nome";
            // 
            // m_cTxtCognome
            // 
            this.m_cTxtCognome.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cTxtCognome.Location = new System.Drawing.Point(372, 140);
            this.m_cTxtCognome.Name = "m_cTxtCognome";
            this.m_cTxtCognome.Size = new System.Drawing.Size(154, 22);
            this.m_cTxtCognome.TabIndex = 24;
            // 
            // m_cTxtNumLic
            // 
            this.m_cTxtNumLic.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cTxtNumLic.Location = new System.Drawing.Point(554, 217);
            this.m_cTxtNumLic.Name = "m_cTxtNumLic";
            this.m_cTxtNumLic.Size = new System.Drawing.Size(154, 22);
            this.m_cTxtNumLic.TabIndex = 30;
            // 
            // m_cLblNameProg
            // 
            this.m_cLblNameProg.BackColor = System.Drawing.Color.Transparent;
            this.m_cLblNameProg.Font = new System.Drawing.Font("Arial Rounded MT Bold", 27.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cLblNameProg.ForeColor = System.Drawing.Color.Black;
            this.m_cLblNameProg.Location = new System.Drawing.Point(21, 70);
            this.m_cLblNameProg.Name = "m_cLblNameProg";
            this.m_cLblNameProg.Size = new System.Drawing.Size(292, 66);
            this.m_cLblNameProg.TabIndex = 17;
            this.m_cLblNameProg.Text = "Title";
            // 
            // m_cLblInfo
            // 
            this.m_cLblInfo.BackColor = System.Drawing.Color.Transparent;
            this.m_cLblInfo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_cLblInfo.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cLblInfo.ForeColor = System.Drawing.Color.Maroon;
            this.m_cLblInfo.Location = new System.Drawing.Point(12, 340);
            this.m_cLblInfo.Name = "m_cLblInfo";
            this.m_cLblInfo.Size = new System.Drawing.Size(416, 49);
            this.m_cLblInfo.TabIndex = 48;
            this.m_cLblInfo.Text = "Per richiedere il codice di attivazione contattare Melbelix Group\r\ntelefonando allo 0123 456789 \r\noppure inviando una email a info@vendor.example\r\n";
            this.m_cLblInfo.Click += new System.EventHandler(this.m_cLblInfo_Click);
            // 
            // RegistrationDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::MasterActivationKeyCode.Properties.Resources._8;
            this.ClientSize = new System.Drawing.Size(729, 401);
            this.Controls.Add(this.m_cLblInfo);
            this.Controls.Add(this.m_cLblNameProg);
            this.Controls.Add(this.m_cLblDataScad);
            this.Controls.Add(this.labelControl6);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.m_btnAnnulla);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.m_cTxtCodUtente);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.m_cTxtNome);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.m_cTxtCognome);
            this.Controls.Add(this.m_cTxtNumLic);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "RegistrationDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MasterShock - Registrazione";
            this.Load += new System.EventHandler(this.CapRegistrationDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label m_cLblDataScad;
        private System.Windows.Forms.Label labelControl6;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Label labelControl4;
        private System.Windows.Forms.Button m_btnAnnulla;
        private System.Windows.Forms.Label labelControl3;
        private System.Windows.Forms.TextBox m_cTxtCodUtente;
        private System.Windows.Forms.Label labelControl2;
        private System.Windows.Forms.TextBox m_cTxtNome;
        private System.Windows.Forms.Label labelControl1;
        private System.Windows.Forms.TextBox m_cTxtCognome;
        private System.Windows.Forms.TextBox m_cTxtNumLic;
        private System.Windows.Forms.Label m_cLblNameProg;
        private System.Windows.Forms.Label m_cLblInfo;
    }
}
