namespace ZenriTra
{
    partial class AnpSectionsTextDlg
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox m_txtLungh;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox m_txtAltezze;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox m_txtPunti;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox m_txtPicchetti;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox m_txtAreaRip;
        private System.Windows.Forms.TextBox m_txtAreaSterro;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox m_txtQuoteT;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox m_txtDistProgP;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox m_txtQuoteP;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox m_txtDistProgr;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox m_txtDistParz;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TextBox m_txtDiffQuota;
        private System.Windows.Forms.Label label11;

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
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionsTextDlg));
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_txtLungh = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_txtAltezze = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_txtAreaRip = new System.Windows.Forms.TextBox();
            this.m_txtAreaSterro = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_txtQuoteT = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.m_txtDistProgP = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.m_txtQuoteP = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.m_txtDistProgr = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.m_txtDistParz = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.m_txtPunti = new System.Windows.Forms.TextBox();
            this.m_txtPicchetti = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.m_txtDiffQuota = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            System.Windows.Forms.Button m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_txtLungh);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.m_txtAltezze);
            this.groupBox1.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_txtLungh
            // 
            resources.ApplyResources(this.m_txtLungh, "m_txtLungh");
            this.m_txtLungh.Name = "m_txtLungh";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_txtAltezze
            // 
            resources.ApplyResources(this.m_txtAltezze, "m_txtAltezze");
            this.m_txtAltezze.Name = "m_txtAltezze";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_txtAreaRip);
            this.groupBox2.Controls.Add(this.m_txtAreaSterro);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.label4);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_txtAreaRip
            // 
            resources.ApplyResources(this.m_txtAreaRip, "m_txtAreaRip");
            this.m_txtAreaRip.Name = "m_txtAreaRip";
            // 
            // m_txtAreaSterro
            // 
            resources.ApplyResources(this.m_txtAreaSterro, "m_txtAreaSterro");
            this.m_txtAreaSterro.Name = "m_txtAreaSterro";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.m_txtQuoteT);
            this.groupBox3.Controls.Add(this.label12);
            this.groupBox3.Controls.Add(this.m_txtDistProgP);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.m_txtQuoteP);
            this.groupBox3.Controls.Add(this.label10);
            this.groupBox3.Controls.Add(this.m_txtDistProgr);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.m_txtDistParz);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Controls.Add(this.m_txtPunti);
            this.groupBox3.Controls.Add(this.m_txtPicchetti);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.label6);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // m_txtQuoteT
            // 
            resources.ApplyResources(this.m_txtQuoteT, "m_txtQuoteT");
            this.m_txtQuoteT.Name = "m_txtQuoteT";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // m_txtDistProgP
            // 
            resources.ApplyResources(this.m_txtDistProgP, "m_txtDistProgP");
            this.m_txtDistProgP.Name = "m_txtDistProgP";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // m_txtQuoteP
            // 
            resources.ApplyResources(this.m_txtQuoteP, "m_txtQuoteP");
            this.m_txtQuoteP.Name = "m_txtQuoteP";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // m_txtDistProgr
            // 
            resources.ApplyResources(this.m_txtDistProgr, "m_txtDistProgr");
            this.m_txtDistProgr.Name = "m_txtDistProgr";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // m_txtDistParz
            // 
            resources.ApplyResources(this.m_txtDistParz, "m_txtDistParz");
            this.m_txtDistParz.Name = "m_txtDistParz";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // m_txtPunti
            // 
            resources.ApplyResources(this.m_txtPunti, "m_txtPunti");
            this.m_txtPunti.Name = "m_txtPunti";
            // 
            // m_txtPicchetti
            // 
            resources.ApplyResources(this.m_txtPicchetti, "m_txtPicchetti");
            this.m_txtPicchetti.Name = "m_txtPicchetti";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.m_txtDiffQuota);
            this.groupBox4.Controls.Add(this.label11);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // m_txtDiffQuota
            // 
            resources.ApplyResources(this.m_txtDiffQuota, "m_txtDiffQuota");
            this.m_txtDiffQuota.Name = "m_txtDiffQuota";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // AnpSectionsTextDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpSectionsTextDlg";
            this.Load += new System.EventHandler(this.AnpSectionsTextDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
