namespace Melbelix {
    partial class AnpGoogleWMSImpDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpGoogleWMSImpDlg));
            this.button1 = new System.Windows.Forms.Button();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_mnuModify = new System.Windows.Forms.ToolStripMenuItem();
            this.m_txtLocation = new System.Windows.Forms.TextBox();
            this.m_pnlLeft = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.comboBoxFoglio = new System.Windows.Forms.ComboBox();
            this.m_btnRicercaParticella = new System.Windows.Forms.Button();
            this.comboBoxProvincia = new System.Windows.Forms.ComboBox();
            this.cBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.m_txtParticella = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxComune = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.button5 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.m_btnOpenImage = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_pnlGoogle = new System.Windows.Forms.Panel();
            this.m_pictureBox = new System.Windows.Forms.PictureBox();
            this.m_cWebBrowserGe = new System.Windows.Forms.WebBrowser();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.contextMenuStrip1.SuspendLayout();
            this.m_pnlLeft.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cBindingSource)).BeginInit();
            this.m_pnlGoogle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.BackColor = System.Drawing.Color.DarkGray;
            this.button1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(129)))), ((int)(((byte)(177)))));
            this.button1.Image = global::AnCustomResource.musica_searcher__1_;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // contextMenuStrip1
            // 
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuModify});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            // 
            // m_mnuModify
            // 
            resources.ApplyResources(this.m_mnuModify, "m_mnuModify");
            this.m_mnuModify.Name = "m_mnuModify";
            // 
            // m_txtLocation
            // 
            resources.ApplyResources(this.m_txtLocation, "m_txtLocation");
            this.m_txtLocation.Name = "m_txtLocation";
            // 
            // m_pnlLeft
            // 
            resources.ApplyResources(this.m_pnlLeft, "m_pnlLeft");
            this.m_pnlLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_pnlLeft.Controls.Add(this.groupBox1);
            this.m_pnlLeft.Name = "m_pnlLeft";
            this.m_pnlLeft.MouseEnter += new System.EventHandler(this.m_pnlLeft_MouseEnter);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Controls.Add(this.button5);
            this.groupBox1.Controls.Add(this.button4);
            this.groupBox1.Controls.Add(this.button3);
            this.groupBox1.Controls.Add(this.m_btnOpenImage);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.button1);
            this.groupBox1.Controls.Add(this.m_txtLocation);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.comboBoxFoglio);
            this.groupBox2.Controls.Add(this.m_btnRicercaParticella);
            this.groupBox2.Controls.Add(this.comboBoxProvincia);
            this.groupBox2.Controls.Add(this.m_txtParticella);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.comboBoxComune);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // comboBoxFoglio
            // 
            resources.ApplyResources(this.comboBoxFoglio, "comboBoxFoglio");
            this.comboBoxFoglio.FormattingEnabled = true;
            this.comboBoxFoglio.Name = "comboBoxFoglio";
            this.comboBoxFoglio.SelectedIndexChanged += new System.EventHandler(this.comboBoxFoglio_SelectedIndexChanged);
            // 
            // m_btnRicercaParticella
            // 
            resources.ApplyResources(this.m_btnRicercaParticella, "m_btnRicercaParticella");
            this.m_btnRicercaParticella.BackColor = System.Drawing.Color.DarkGray;
            this.m_btnRicercaParticella.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(129)))), ((int)(((byte)(177)))));
            this.m_btnRicercaParticella.Image = global::AnCustomResource.musica_searcher__1_;
            this.m_btnRicercaParticella.Name = "m_btnRicercaParticella";
            this.m_btnRicercaParticella.UseVisualStyleBackColor = true;
            this.m_btnRicercaParticella.Click += new System.EventHandler(this.m_btnRicercaParticella_Click);
            // 
            // comboBoxProvincia
            // 
            resources.ApplyResources(this.comboBoxProvincia, "comboBoxProvincia");
            this.comboBoxProvincia.DataSource = this.cBindingSource;
            this.comboBoxProvincia.FormattingEnabled = true;
            this.comboBoxProvincia.Name = "comboBoxProvincia";
            this.comboBoxProvincia.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // m_txtParticella
            // 
            resources.ApplyResources(this.m_txtParticella, "m_txtParticella");
            this.m_txtParticella.Name = "m_txtParticella";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.ForeColor = System.Drawing.Color.DimGray;
            this.label6.Name = "label6";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // comboBoxComune
            // 
            resources.ApplyResources(this.comboBoxComune, "comboBoxComune");
            this.comboBoxComune.FormattingEnabled = true;
            this.comboBoxComune.Name = "comboBoxComune";
            this.comboBoxComune.Sorted = true;
            this.comboBoxComune.SelectedIndexChanged += new System.EventHandler(this.comboBoxComune_SelectedIndexChanged);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.ForeColor = System.Drawing.Color.DimGray;
            this.label7.Name = "label7";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.ForeColor = System.Drawing.Color.DimGray;
            this.label4.Name = "label4";
            // 
            // button5
            // 
            resources.ApplyResources(this.button5, "button5");
            this.button5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(129)))), ((int)(((byte)(177)))));
            this.button5.Image = global::AnCustomResource.frame_landscape;
            this.button5.Name = "button5";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.m_btnExport_Click);
            // 
            // button4
            // 
            resources.ApplyResources(this.button4, "button4");
            this.button4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button4.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(129)))), ((int)(((byte)(177)))));
            this.button4.Name = "button4";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button3
            // 
            resources.ApplyResources(this.button3, "button3");
            this.button3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button3.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(129)))), ((int)(((byte)(177)))));
            this.button3.Image = global::AnCustomResource.Agenzia;
            this.button3.Name = "button3";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // m_btnOpenImage
            // 
            resources.ApplyResources(this.m_btnOpenImage, "m_btnOpenImage");
            this.m_btnOpenImage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnOpenImage.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnOpenImage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(129)))), ((int)(((byte)(177)))));
            this.m_btnOpenImage.Image = global::AnCustomResource.maps;
            this.m_btnOpenImage.Name = "m_btnOpenImage";
            this.m_btnOpenImage.UseVisualStyleBackColor = true;
            this.m_btnOpenImage.Click += new System.EventHandler(this.m_btnOpenImage_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label3.ForeColor = System.Drawing.Color.DimGray;
            this.label3.Name = "label3";
            // 
            // m_pnlGoogle
            // 
            resources.ApplyResources(this.m_pnlGoogle, "m_pnlGoogle");
            this.m_pnlGoogle.BackColor = System.Drawing.Color.Gainsboro;
            this.m_pnlGoogle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_pnlGoogle.Controls.Add(this.m_pictureBox);
            this.m_pnlGoogle.Controls.Add(this.m_cWebBrowserGe);
            this.m_pnlGoogle.Name = "m_pnlGoogle";
            // 
            // m_pictureBox
            // 
            resources.ApplyResources(this.m_pictureBox, "m_pictureBox");
            this.m_pictureBox.BackColor = System.Drawing.Color.DarkGray;
            this.m_pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_pictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_pictureBox.Name = "m_pictureBox";
            this.m_pictureBox.TabStop = false;
            this.m_pictureBox.Click += new System.EventHandler(this.m_pictureBox_Click);
            // 
            // m_cWebBrowserGe
            // 
            resources.ApplyResources(this.m_cWebBrowserGe, "m_cWebBrowserGe");
            this.m_cWebBrowserGe.Name = "m_cWebBrowserGe";
            this.m_cWebBrowserGe.ScrollBarsEnabled = false;
            // 
            // saveFileDialog1
            // 
            resources.ApplyResources(this.saveFileDialog1, "saveFileDialog1");
            // 
            // AnpGoogleWMSImpDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_pnlLeft);
            this.Controls.Add(this.m_pnlGoogle);
            this.Name = "AnpGoogleWMSImpDlg";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AnpGoogleWMSImpDlg_FormClosed);
            this.Load += new System.EventHandler(this.AnpGoogleWMSImpDlg_Load);
            this.MouseEnter += new System.EventHandler(this.AnpGoogleEarthDlg_MouseEnter);
            this.contextMenuStrip1.ResumeLayout(false);
            this.m_pnlLeft.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cBindingSource)).EndInit();
            this.m_pnlGoogle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_pictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Panel m_pnlGoogle;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem m_mnuModify;
        private System.Windows.Forms.Panel m_pnlLeft;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox m_txtLocation;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.WebBrowser m_cWebBrowserGe;
        private System.Windows.Forms.ComboBox comboBoxComune;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox comboBoxProvincia;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboBoxFoglio;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.BindingSource cBindingSource;
        private System.Windows.Forms.Button m_btnOpenImage;
        private System.Windows.Forms.PictureBox m_pictureBox;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtParticella;
        private System.Windows.Forms.Button m_btnRicercaParticella;
        private System.Windows.Forms.GroupBox groupBox2;
    }
}
