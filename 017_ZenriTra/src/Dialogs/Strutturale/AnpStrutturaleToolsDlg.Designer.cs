namespace ZenriTra.Dialogs.Strutturale
{
    partial class AnpStrutturaleToolsDlg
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpStrutturaleToolsDlg));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_btnFloorWarping = new System.Windows.Forms.Button();
            this.m_btnOrditQuota = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_btnAddHardWireNE = new System.Windows.Forms.Button();
            this.m_btnAddHardWireNO = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.m_btnAddHardWireSE = new System.Windows.Forms.Button();
            this.m_btnQuoteFiloFisso = new System.Windows.Forms.Button();
            this.m_btnAddHardWire = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.m_btnAddPillar = new System.Windows.Forms.Button();
            this.m_btnCountPillar = new System.Windows.Forms.Button();
            this.m_buttonCancel = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.m_btnFloorWarping);
            this.groupBox2.Controls.Add(this.m_btnOrditQuota);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_btnFloorWarping
            // 
            resources.ApplyResources(this.m_btnFloorWarping, "m_btnFloorWarping");
            this.m_btnFloorWarping.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this.m_btnFloorWarping.ForeColor = System.Drawing.Color.White;
            this.m_btnFloorWarping.Name = "m_btnFloorWarping";
            this.m_btnFloorWarping.UseVisualStyleBackColor = false;
            this.m_btnFloorWarping.Click += new System.EventHandler(this.m_btnFloorWarping_Click);
            // 
            // m_btnOrditQuota
            // 
            resources.ApplyResources(this.m_btnOrditQuota, "m_btnOrditQuota");
            this.m_btnOrditQuota.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(136)))), ((int)(((byte)(136)))));
            this.m_btnOrditQuota.ForeColor = System.Drawing.Color.White;
            this.m_btnOrditQuota.Name = "m_btnOrditQuota";
            this.m_btnOrditQuota.UseVisualStyleBackColor = false;
            this.m_btnOrditQuota.Click += new System.EventHandler(this.m_btnOrditQuota_Click);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.m_btnAddHardWireNE);
            this.groupBox1.Controls.Add(this.m_btnAddHardWireNO);
            this.groupBox1.Controls.Add(this.button4);
            this.groupBox1.Controls.Add(this.m_btnAddHardWireSE);
            this.groupBox1.Controls.Add(this.m_btnQuoteFiloFisso);
            this.groupBox1.Controls.Add(this.m_btnAddHardWire);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_btnAddHardWireNE
            // 
            resources.ApplyResources(this.m_btnAddHardWireNE, "m_btnAddHardWireNE");
            this.m_btnAddHardWireNE.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.m_btnAddHardWireNE.ForeColor = System.Drawing.Color.White;
            this.m_btnAddHardWireNE.Image = ((System.Drawing.Image)(global::ZenriTra.Properties.AnpCustomResource.filo_fisso_ne));
            this.m_btnAddHardWireNE.Name = "m_btnAddHardWireNE";
            this.m_btnAddHardWireNE.UseVisualStyleBackColor = false;
            this.m_btnAddHardWireNE.Click += new System.EventHandler(this.m_btnAddHardWireNE_Click);
            // 
            // m_btnAddHardWireNO
            // 
            resources.ApplyResources(this.m_btnAddHardWireNO, "m_btnAddHardWireNO");
            this.m_btnAddHardWireNO.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.m_btnAddHardWireNO.ForeColor = System.Drawing.Color.White;
            this.m_btnAddHardWireNO.Image = ((System.Drawing.Image)(global::ZenriTra.Properties.AnpCustomResource.filo_fisso_no));
            this.m_btnAddHardWireNO.Name = "m_btnAddHardWireNO";
            this.m_btnAddHardWireNO.UseVisualStyleBackColor = false;
            this.m_btnAddHardWireNO.Click += new System.EventHandler(this.m_btnAddHardWireNO_Click);
            // 
            // button4
            // 
            resources.ApplyResources(this.button4, "button4");
            this.button4.BackColor = System.Drawing.Color.Brown;
            this.button4.ForeColor = System.Drawing.Color.White;
            this.button4.Name = "button4";
            this.button4.UseVisualStyleBackColor = false;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // m_btnAddHardWireSE
            // 
            resources.ApplyResources(this.m_btnAddHardWireSE, "m_btnAddHardWireSE");
            this.m_btnAddHardWireSE.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.m_btnAddHardWireSE.ForeColor = System.Drawing.Color.White;
            this.m_btnAddHardWireSE.Image = ((System.Drawing.Image)(global::ZenriTra.Properties.AnpCustomResource.filo_fisso_se));
            this.m_btnAddHardWireSE.Name = "m_btnAddHardWireSE";
            this.m_btnAddHardWireSE.UseVisualStyleBackColor = false;
            this.m_btnAddHardWireSE.Click += new System.EventHandler(this.m_btnAddHardWireSE_Click);
            // 
            // m_btnQuoteFiloFisso
            // 
            resources.ApplyResources(this.m_btnQuoteFiloFisso, "m_btnQuoteFiloFisso");
            this.m_btnQuoteFiloFisso.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.m_btnQuoteFiloFisso.ForeColor = System.Drawing.Color.White;
            this.m_btnQuoteFiloFisso.Name = "m_btnQuoteFiloFisso";
            this.m_btnQuoteFiloFisso.UseVisualStyleBackColor = false;
            this.m_btnQuoteFiloFisso.Click += new System.EventHandler(this.m_btnQuoteFiloFisso_Click);
            // 
            // m_btnAddHardWire
            // 
            resources.ApplyResources(this.m_btnAddHardWire, "m_btnAddHardWire");
            this.m_btnAddHardWire.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.m_btnAddHardWire.ForeColor = System.Drawing.Color.White;
            this.m_btnAddHardWire.Name = "m_btnAddHardWire";
            this.m_btnAddHardWire.UseVisualStyleBackColor = false;
            this.m_btnAddHardWire.Click += new System.EventHandler(this.m_btnAddHardWire_Click);
            // 
            // groupBox4
            // 
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Controls.Add(this.m_btnAddPillar);
            this.groupBox4.Controls.Add(this.m_btnCountPillar);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // m_btnAddPillar
            // 
            resources.ApplyResources(this.m_btnAddPillar, "m_btnAddPillar");
            this.m_btnAddPillar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.m_btnAddPillar.ForeColor = System.Drawing.Color.White;
            this.m_btnAddPillar.Name = "m_btnAddPillar";
            this.m_btnAddPillar.UseVisualStyleBackColor = false;
            this.m_btnAddPillar.Click += new System.EventHandler(this.m_btnAddPillar_Click);
            // 
            // m_btnCountPillar
            // 
            resources.ApplyResources(this.m_btnCountPillar, "m_btnCountPillar");
            this.m_btnCountPillar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.m_btnCountPillar.ForeColor = System.Drawing.Color.White;
            this.m_btnCountPillar.Name = "m_btnCountPillar";
            this.m_btnCountPillar.UseVisualStyleBackColor = false;
            this.m_btnCountPillar.Click += new System.EventHandler(this.m_btnCountPillar_Click);
            // 
            // m_buttonCancel
            // 
            resources.ApplyResources(this.m_buttonCancel, "m_buttonCancel");
            this.m_buttonCancel.BackColor = System.Drawing.Color.DimGray;
            this.m_buttonCancel.ForeColor = System.Drawing.Color.White;
            this.m_buttonCancel.Name = "m_buttonCancel";
            this.m_buttonCancel.UseVisualStyleBackColor = false;
            this.m_buttonCancel.Click += new System.EventHandler(this.m_buttonCancel_Click);
            // 
            // AnpStrutturaleToolsDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_buttonCancel;
            this.ControlBox = false;
            this.Controls.Add(this.m_buttonCancel);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox4);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "AnpStrutturaleToolsDlg";
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button m_btnQuoteFiloFisso;
        private System.Windows.Forms.Button m_buttonCancel;
        private System.Windows.Forms.Button m_btnAddPillar;
        private System.Windows.Forms.Button m_btnAddHardWire;
        private System.Windows.Forms.Button m_btnCountPillar;
        private System.Windows.Forms.Button m_btnFloorWarping;
        private System.Windows.Forms.Button m_btnOrditQuota;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button m_btnAddHardWireNE;
        private System.Windows.Forms.Button m_btnAddHardWireNO;
        private System.Windows.Forms.Button m_btnAddHardWireSE;
        private System.Windows.Forms.Button button4;
    }
}
