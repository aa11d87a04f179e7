namespace MasterActivationKeyCode
{
    partial class ShowRemainTimeDlg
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShowRemainTimeDlg));
            this.panelControl1 = new System.Windows.Forms.Panel();
            this.m_lblVersion = new System.Windows.Forms.Label();
            this.labelControl5 = new System.Windows.Forms.Label();
            this.m_csLabel = new System.Windows.Forms.Label();
            this.panelControl2 = new System.Windows.Forms.Panel();
            this.m_lblEsci = new System.Windows.Forms.Label();
            this.m_lblRegistra = new System.Windows.Forms.Label();
            this.m_lblValuta = new System.Windows.Forms.Label();
            this.panelControl8 = new System.Windows.Forms.Panel();
            this.panelControl7 = new System.Windows.Forms.Panel();
            this.panelControl6 = new System.Windows.Forms.Panel();
            this.panelControl5 = new System.Windows.Forms.Panel();
            this.panelControl3 = new System.Windows.Forms.Panel();
            this.m_ProgBar = new System.Windows.Forms.ProgressBar();
            this.line1 = new System.Windows.Forms.Panel();
            this.panelControl4 = new System.Windows.Forms.Panel();
            this.panelControl1.SuspendLayout();
            this.panelControl2.SuspendLayout();
            this.panelControl3.SuspendLayout();
            this.panelControl4.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.m_lblVersion);
            this.panelControl1.Controls.Add(this.labelControl5);
            this.panelControl1.Location = new System.Drawing.Point(3, 5);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(338, 255);
            this.panelControl1.TabIndex = 5;
            // 
            // m_lblVersion
            // 
            this.m_lblVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblVersion.Location = new System.Drawing.Point(9, 89);
            this.m_lblVersion.Name = "m_lblVersion";
            this.m_lblVersion.Size = new System.Drawing.Size(22, 13);
            this.m_lblVersion.TabIndex = 19;
            this.m_lblVersion.Text = "Ver.";
            // 
            // labelControl5
            // 
            this.labelControl5.Font = new System.Drawing.Font("Verdana", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelControl5.ForeColor = System.Drawing.Color.Maroon;
            this.labelControl5.Location = new System.Drawing.Point(9, 25);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(312, 58);
            this.labelControl5.TabIndex = 18;
            this.labelControl5.Text = "MasterShock";
            // 
            // m_csLabel
            // 
            this.m_csLabel.Location = new System.Drawing.Point(161, 3);
            this.m_csLabel.Name = "m_csLabel";
            this.m_csLabel.Size = new System.Drawing.Size(217, 18);
            this.m_csLabel.TabIndex = 19;
            this.m_csLabel.Text = "Giorni rimanenti per la valutazione";
            this.m_csLabel.Click += new System.EventHandler(this.label1_Click);
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.m_lblEsci);
            this.panelControl2.Controls.Add(this.m_lblRegistra);
            this.panelControl2.Controls.Add(this.m_lblValuta);
            this.panelControl2.Controls.Add(this.panelControl8);
            this.panelControl2.Controls.Add(this.panelControl7);
            this.panelControl2.Controls.Add(this.panelControl6);
            this.panelControl2.Controls.Add(this.panelControl5);
            this.panelControl2.Location = new System.Drawing.Point(347, 5);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(314, 255);
            this.panelControl2.TabIndex = 0;
            // 
            // m_lblEsci
            // 
            this.m_lblEsci.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_lblEsci.Location = new System.Drawing.Point(146, 178);
            this.m_lblEsci.Name = "m_lblEsci";
            this.m_lblEsci.Size = new System.Drawing.Size(31, 19);
            this.m_lblEsci.TabIndex = 2;
            this.m_lblEsci.Text = "Esci";
            this.m_lblEsci.Click += new System.EventHandler(this.labelControl3_Click);
            this.m_lblEsci.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_lblEsci_KeyDown);
            // 
            // m_lblRegistra
            // 
            this.m_lblRegistra.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_lblRegistra.Location = new System.Drawing.Point(146, 118);
            this.m_lblRegistra.Name = "m_lblRegistra";
            this.m_lblRegistra.Size = new System.Drawing.Size(69, 19);
            this.m_lblRegistra.TabIndex = 1;
            this.m_lblRegistra.Text = "Registra";
            this.m_lblRegistra.Click += new System.EventHandler(this.m_btnReg_Click);
            this.m_lblRegistra.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_lblRegistra_KeyDown);
            // 
            // m_lblValuta
            // 
            this.m_lblValuta.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_lblValuta.Location = new System.Drawing.Point(146, 57);
            this.m_lblValuta.Name = "m_lblValuta";
            this.m_lblValuta.Size = new System.Drawing.Size(47, 19);
            this.m_lblValuta.TabIndex = 0;
            this.m_lblValuta.Text = "Prova";
            this.m_lblValuta.Click += new System.EventHandler(this.m_btnContinua_Click);
            this.m_lblValuta.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_lblValuta_KeyDown);
            // 
            // panelControl8
            // 
            this.panelControl8.Location = new System.Drawing.Point(138, 57);
            this.panelControl8.Name = "panelControl8";
            this.panelControl8.Size = new System.Drawing.Size(2, 165);
            this.panelControl8.TabIndex = 23;
            // 
            // panelControl7
            // 
            this.panelControl7.Location = new System.Drawing.Point(118, 203);
            this.panelControl7.Name = "panelControl7";
            this.panelControl7.Size = new System.Drawing.Size(165, 2);
            this.panelControl7.TabIndex = 22;
            // 
            // panelControl6
            // 
            this.panelControl6.Location = new System.Drawing.Point(118, 143);
            this.panelControl6.Name = "panelControl6";
            this.panelControl6.Size = new System.Drawing.Size(165, 2);
            this.panelControl6.TabIndex = 21;
            // 
            // panelControl5
            // 
            this.panelControl5.Location = new System.Drawing.Point(118, 82);
            this.panelControl5.Name = "panelControl5";
            this.panelControl5.Size = new System.Drawing.Size(165, 2);
            this.panelControl5.TabIndex = 20;
            // 
            // panelControl3
            // 
            this.panelControl3.Controls.Add(this.m_ProgBar);
            this.panelControl3.Controls.Add(this.line1);
            this.panelControl3.Controls.Add(this.m_csLabel);
            this.panelControl3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl3.Location = new System.Drawing.Point(0, 269);
            this.panelControl3.Name = "panelControl3";
            this.panelControl3.Size = new System.Drawing.Size(667, 52);
            this.panelControl3.TabIndex = 22;
            // 
            // m_ProgBar
            // 
            this.m_ProgBar.Location = new System.Drawing.Point(161, 27);
            this.m_ProgBar.Maximum = 30;
            this.m_ProgBar.Name = "m_ProgBar";
            this.m_ProgBar.Size = new System.Drawing.Size(217, 15);
            this.m_ProgBar.Step = 1;
            this.m_ProgBar.TabIndex = 20;
            // 
            // line1
            // 
            this.line1.Location = new System.Drawing.Point(9, 19);
            this.line1.Name = "line1";
            this.line1.Size = new System.Drawing.Size(100, 2);
            this.line1.TabIndex = 19;
            this.line1.Visible = false;
            // 
            // panelControl4
            // 
            this.panelControl4.Controls.Add(this.panelControl2);
            this.panelControl4.Controls.Add(this.panelControl1);
            this.panelControl4.Controls.Add(this.panelControl3);
            this.panelControl4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl4.Location = new System.Drawing.Point(0, 0);
            this.panelControl4.Name = "panelControl4";
            this.panelControl4.Size = new System.Drawing.Size(667, 321);
            this.panelControl4.TabIndex = 23;
            // 
            // ShowRemainTimeDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(667, 321);
            this.ControlBox = false;
            this.Controls.Add(this.panelControl4);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ShowRemainTimeDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MasterShock - Registrazione licenza utente";
            this.Load += new System.EventHandler(this.CapShowRemainTimeDlg_Load);
            this.panelControl1.ResumeLayout(false);
            this.panelControl2.ResumeLayout(false);
            this.panelControl3.ResumeLayout(false);
            this.panelControl4.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panelControl1;
        private System.Windows.Forms.Label labelControl5;
        private System.Windows.Forms.Label m_csLabel;
        private System.Windows.Forms.Panel panelControl2;
        private System.Windows.Forms.Panel panelControl3;
        private System.Windows.Forms.Panel panelControl4;
        private System.Windows.Forms.Panel line1;
        private System.Windows.Forms.Panel panelControl5;
        private System.Windows.Forms.Panel panelControl8;
        private System.Windows.Forms.Panel panelControl7;
        private System.Windows.Forms.Panel panelControl6;
        private System.Windows.Forms.ProgressBar m_ProgBar;
        private System.Windows.Forms.Label m_lblRegistra;
        private System.Windows.Forms.Label m_lblValuta;
        private System.Windows.Forms.Label m_lblEsci;
        private System.Windows.Forms.Label m_lblVersion;
    }
}
