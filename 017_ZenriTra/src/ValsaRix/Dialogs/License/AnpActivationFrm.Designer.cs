namespace ValsaRix.Dialogs.License
{
    partial class AnpActivationFrm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpActivationFrm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_lblProgramName = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.m_groupLogin = new System.Windows.Forms.GroupBox();
            this.m_grpAttManual = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.m_btnAttManual = new System.Windows.Forms.Button();
            this.m_txtCodiceRichiesta = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.m_txtCodiceAttivazione = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.m_btnLogin = new System.Windows.Forms.Button();
            this.m_txtLogin = new System.Windows.Forms.TextBox();
            this.m_lblErrorPassword = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.m_lblErrorMail = new System.Windows.Forms.Label();
            this.m_txtPassword = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.m_groupLogin.SuspendLayout();
            this.m_grpAttManual.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panel1.Controls.Add(this.m_btnCancel);
            this.panel1.Controls.Add(this.m_lblProgramName);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.m_btnCancel.BackgroundImage = ZenriTra.Properties.AnpCustomResource.annulla_321;
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnCancel.ForeColor = System.Drawing.Color.Transparent;
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.UseVisualStyleBackColor = false;
            // 
            // m_lblProgramName
            // 
            resources.ApplyResources(this.m_lblProgramName, "m_lblProgramName");
            this.m_lblProgramName.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.m_lblProgramName.Name = "m_lblProgramName";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ZenriTra.Properties.AnpCustomResource.logo_rotondo;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // m_groupLogin
            // 
            this.m_groupLogin.BackColor = System.Drawing.SystemColors.ControlLightLight;
            resources.ApplyResources(this.m_groupLogin, "m_groupLogin");
            this.m_groupLogin.Controls.Add(this.m_grpAttManual);
            this.m_groupLogin.Controls.Add(this.label5);
            this.m_groupLogin.Controls.Add(this.label3);
            this.m_groupLogin.Controls.Add(this.label4);
            this.m_groupLogin.Controls.Add(this.pictureBox2);
            this.m_groupLogin.Controls.Add(this.m_btnLogin);
            this.m_groupLogin.Controls.Add(this.m_txtLogin);
            this.m_groupLogin.Controls.Add(this.m_lblErrorPassword);
            this.m_groupLogin.Controls.Add(this.label6);
            this.m_groupLogin.Controls.Add(this.m_lblErrorMail);
            this.m_groupLogin.Controls.Add(this.m_txtPassword);
            this.m_groupLogin.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_groupLogin.Name = "m_groupLogin";
            this.m_groupLogin.TabStop = false;
            // 
            // m_grpAttManual
            // 
            this.m_grpAttManual.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_grpAttManual.Controls.Add(this.label2);
            this.m_grpAttManual.Controls.Add(this.label7);
            this.m_grpAttManual.Controls.Add(this.label9);
            this.m_grpAttManual.Controls.Add(this.m_btnAttManual);
            this.m_grpAttManual.Controls.Add(this.m_txtCodiceRichiesta);
            this.m_grpAttManual.Controls.Add(this.label11);
            this.m_grpAttManual.Controls.Add(this.m_txtCodiceAttivazione);
            this.m_grpAttManual.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.m_grpAttManual, "m_grpAttManual");
            this.m_grpAttManual.Name = "m_grpAttManual";
            this.m_grpAttManual.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.SystemColors.GrayText;
            this.label9.Name = "label9";
            // 
            // m_btnAttManual
            // 
            this.m_btnAttManual.BackColor = System.Drawing.Color.DarkOrange;
            resources.ApplyResources(this.m_btnAttManual, "m_btnAttManual");
            this.m_btnAttManual.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_btnAttManual.Name = "m_btnAttManual";
            this.m_btnAttManual.UseVisualStyleBackColor = false;
            this.m_btnAttManual.Click += new System.EventHandler(this.m_btnAttManual_Click);
            // 
            // m_txtCodiceRichiesta
            // 
            resources.ApplyResources(this.m_txtCodiceRichiesta, "m_txtCodiceRichiesta");
            this.m_txtCodiceRichiesta.Name = "m_txtCodiceRichiesta";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // m_txtCodiceAttivazione
            // 
            resources.ApplyResources(this.m_txtCodiceAttivazione, "m_txtCodiceAttivazione");
            this.m_txtCodiceAttivazione.Name = "m_txtCodiceAttivazione";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.label4.Name = "label4";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ZenriTra.Properties.AnpCustomResource.user;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // m_btnLogin
            // 
            this.m_btnLogin.BackColor = System.Drawing.Color.FromArgb(6, 150, 215);
            resources.ApplyResources(this.m_btnLogin, "m_btnLogin");
            this.m_btnLogin.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_btnLogin.Name = "m_btnLogin";
            this.m_btnLogin.UseVisualStyleBackColor = false;
            this.m_btnLogin.Click += new System.EventHandler(this.m_btnLogin_Click);
            // 
            // m_txtLogin
            // 
            this.m_txtLogin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.m_txtLogin, "m_txtLogin");
            this.m_txtLogin.Name = "m_txtLogin";
            // 
            // m_lblErrorPassword
            // 
            resources.ApplyResources(this.m_lblErrorPassword, "m_lblErrorPassword");
            this.m_lblErrorPassword.ForeColor = System.Drawing.Color.DarkRed;
            this.m_lblErrorPassword.Name = "m_lblErrorPassword";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // m_lblErrorMail
            // 
            resources.ApplyResources(this.m_lblErrorMail, "m_lblErrorMail");
            this.m_lblErrorMail.ForeColor = System.Drawing.Color.DarkRed;
            this.m_lblErrorMail.Name = "m_lblErrorMail";
            // 
            // m_txtPassword
            // 
            this.m_txtPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.m_txtPassword, "m_txtPassword");
            this.m_txtPassword.Name = "m_txtPassword";
            // 
            // AnpActivationFrm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.CancelButton = this.m_btnCancel;
            this.ControlBox = false;
            this.Controls.Add(this.m_groupLogin);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "AnpActivationFrm";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.AnpActivationFrm_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.m_groupLogin.ResumeLayout(false);
            this.m_groupLogin.PerformLayout();
            this.m_grpAttManual.ResumeLayout(false);
            this.m_grpAttManual.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label m_lblProgramName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Button m_btnLogin;
        private System.Windows.Forms.Label m_lblErrorPassword;
        private System.Windows.Forms.Label m_lblErrorMail;
        private System.Windows.Forms.TextBox m_txtPassword;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox m_txtLogin;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.GroupBox m_groupLogin;
        private System.Windows.Forms.GroupBox m_grpAttManual;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Button m_btnAttManual;
        private System.Windows.Forms.TextBox m_txtCodiceRichiesta;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox m_txtCodiceAttivazione;
    }
}
