namespace ZenriTra
{
    partial class AnpSectionsSubAssemblyDlg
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

        private void InitializeComponent()
        {
            System.Windows.Forms.Button m_btnOk;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionsSubAssemblyDlg));
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_cmbSectionsStart = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_cmbSectionsEnd = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_ckDrawFinche = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_ckCreateGrad = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.m_numAngleEnd = new System.Windows.Forms.NumericUpDown();
            this.m_numAngleStart = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_cmbSezTipo = new System.Windows.Forms.ComboBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.m_ckCreaGradDex = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.m_numAngleDexEnd = new System.Windows.Forms.NumericUpDown();
            this.m_numAngleDexStart = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleStart)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleDexEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleDexStart)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_cmbSectionsStart
            // 
            this.m_cmbSectionsStart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbSectionsStart.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbSectionsStart, "m_cmbSectionsStart");
            this.m_cmbSectionsStart.Name = "m_cmbSectionsStart";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_cmbSectionsEnd
            // 
            this.m_cmbSectionsEnd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbSectionsEnd.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbSectionsEnd, "m_cmbSectionsEnd");
            this.m_cmbSectionsEnd.Name = "m_cmbSectionsEnd";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_ckDrawFinche
            // 
            resources.ApplyResources(this.m_ckDrawFinche, "m_ckDrawFinche");
            this.m_ckDrawFinche.Name = "m_ckDrawFinche";
            this.m_ckDrawFinche.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_ckCreateGrad);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.m_numAngleEnd);
            this.groupBox1.Controls.Add(this.m_numAngleStart);
            this.groupBox1.Controls.Add(this.label4);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_ckCreateGrad
            // 
            resources.ApplyResources(this.m_ckCreateGrad, "m_ckCreateGrad");
            this.m_ckCreateGrad.Name = "m_ckCreateGrad";
            this.m_ckCreateGrad.UseVisualStyleBackColor = true;
            this.m_ckCreateGrad.CheckedChanged += new System.EventHandler(this.m_ckCreateGrad_CheckedChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Name = "label5";
            // 
            // m_numAngleEnd
            // 
            resources.ApplyResources(this.m_numAngleEnd, "m_numAngleEnd");
            this.m_numAngleEnd.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
            this.m_numAngleEnd.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_numAngleEnd.Name = "m_numAngleEnd";
            this.m_numAngleEnd.Value = new decimal(new int[] { 45, 0, 0, 0 });
            // 
            // m_numAngleStart
            // 
            resources.ApplyResources(this.m_numAngleStart, "m_numAngleStart");
            this.m_numAngleStart.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
            this.m_numAngleStart.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_numAngleStart.Name = "m_numAngleStart";
            this.m_numAngleStart.Value = new decimal(new int[] { 45, 0, 0, 0 });
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_ckDrawFinche);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_cmbSezTipo
            // 
            this.m_cmbSezTipo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbSezTipo.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbSezTipo, "m_cmbSezTipo");
            this.m_cmbSezTipo.Name = "m_cmbSezTipo";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.m_ckCreaGradDex);
            this.groupBox4.Controls.Add(this.label6);
            this.groupBox4.Controls.Add(this.m_numAngleDexEnd);
            this.groupBox4.Controls.Add(this.m_numAngleDexStart);
            this.groupBox4.Controls.Add(this.label7);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // m_ckCreaGradDex
            // 
            resources.ApplyResources(this.m_ckCreaGradDex, "m_ckCreaGradDex");
            this.m_ckCreaGradDex.Name = "m_ckCreaGradDex";
            this.m_ckCreaGradDex.UseVisualStyleBackColor = true;
            this.m_ckCreaGradDex.CheckedChanged += new System.EventHandler(this.m_ckCreaGradDex_CheckedChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Name = "label6";
            // 
            // m_numAngleDexEnd
            // 
            resources.ApplyResources(this.m_numAngleDexEnd, "m_numAngleDexEnd");
            this.m_numAngleDexEnd.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
            this.m_numAngleDexEnd.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_numAngleDexEnd.Name = "m_numAngleDexEnd";
            this.m_numAngleDexEnd.Value = new decimal(new int[] { 45, 0, 0, 0 });
            // 
            // m_numAngleDexStart
            // 
            resources.ApplyResources(this.m_numAngleDexStart, "m_numAngleDexStart");
            this.m_numAngleDexStart.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
            this.m_numAngleDexStart.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_numAngleDexStart.Name = "m_numAngleDexStart";
            this.m_numAngleDexStart.Value = new decimal(new int[] { 45, 0, 0, 0 });
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // AnpSectionsSubAssemblyDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.m_cmbSezTipo);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_cmbSectionsEnd);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cmbSectionsStart);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpSectionsSubAssemblyDlg";
            this.Load += new System.EventHandler(this.AnpSectionProjDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleStart)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleDexEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleDexStart)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.ComboBox m_cmbSectionsStart;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox m_cmbSectionsEnd;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox m_ckDrawFinche;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown m_numAngleEnd;
        private System.Windows.Forms.NumericUpDown m_numAngleStart;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.CheckBox m_ckCreateGrad;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox m_cmbSezTipo;
        private System.Windows.Forms.GroupBox groupBox4;
        public System.Windows.Forms.CheckBox m_ckCreaGradDex;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown m_numAngleDexEnd;
        private System.Windows.Forms.NumericUpDown m_numAngleDexStart;
        private System.Windows.Forms.Label label7;
    }
}
