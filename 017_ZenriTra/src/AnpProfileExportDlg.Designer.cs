namespace ZenriTra
{
    partial class AnpProfileExportDlg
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
            System.Windows.Forms.Button m_btnCancel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpProfileExportDlg));
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_ckDiffQTerrProj = new System.Windows.Forms.CheckBox();
            this.m_ckDistIncl = new System.Windows.Forms.CheckBox();
            this.m_ckPendGradi = new System.Windows.Forms.CheckBox();
            this.m_ckPendenze = new System.Windows.Forms.CheckBox();
            this.m_ckQuoteTerr = new System.Windows.Forms.CheckBox();
            this.m_ckDistProgr = new System.Windows.Forms.CheckBox();
            this.m_ckDistParz = new System.Windows.Forms.CheckBox();
            this.m_ckPicchetti = new System.Windows.Forms.CheckBox();
            this.m_cmbSeparetor = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.m_rbTerrain = new System.Windows.Forms.RadioButton();
            this.m_rbProject = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.m_pnlSep = new System.Windows.Forms.Panel();
            this.m_btnExport = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.m_pnlSep.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.m_ckDiffQTerrProj);
            this.groupBox1.Controls.Add(this.m_ckDistIncl);
            this.groupBox1.Controls.Add(this.m_ckPendGradi);
            this.groupBox1.Controls.Add(this.m_ckPendenze);
            this.groupBox1.Controls.Add(this.m_ckQuoteTerr);
            this.groupBox1.Controls.Add(this.m_ckDistProgr);
            this.groupBox1.Controls.Add(this.m_ckDistParz);
            this.groupBox1.Controls.Add(this.m_ckPicchetti);
            this.groupBox1.ForeColor = System.Drawing.Color.DimGray;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_ckDiffQTerrProj
            // 
            resources.ApplyResources(this.m_ckDiffQTerrProj, "m_ckDiffQTerrProj");
            this.m_ckDiffQTerrProj.ForeColor = System.Drawing.Color.Black;
            this.m_ckDiffQTerrProj.Name = "m_ckDiffQTerrProj";
            this.m_ckDiffQTerrProj.UseVisualStyleBackColor = true;
            // 
            // m_ckDistIncl
            // 
            resources.ApplyResources(this.m_ckDistIncl, "m_ckDistIncl");
            this.m_ckDistIncl.ForeColor = System.Drawing.Color.Black;
            this.m_ckDistIncl.Name = "m_ckDistIncl";
            this.m_ckDistIncl.UseVisualStyleBackColor = true;
            // 
            // m_ckPendGradi
            // 
            resources.ApplyResources(this.m_ckPendGradi, "m_ckPendGradi");
            this.m_ckPendGradi.ForeColor = System.Drawing.Color.Black;
            this.m_ckPendGradi.Name = "m_ckPendGradi";
            this.m_ckPendGradi.UseVisualStyleBackColor = true;
            // 
            // m_ckPendenze
            // 
            resources.ApplyResources(this.m_ckPendenze, "m_ckPendenze");
            this.m_ckPendenze.ForeColor = System.Drawing.Color.Black;
            this.m_ckPendenze.Name = "m_ckPendenze";
            this.m_ckPendenze.UseVisualStyleBackColor = true;
            // 
            // m_ckQuoteTerr
            // 
            resources.ApplyResources(this.m_ckQuoteTerr, "m_ckQuoteTerr");
            this.m_ckQuoteTerr.Checked = true;
            this.m_ckQuoteTerr.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckQuoteTerr.ForeColor = System.Drawing.Color.Black;
            this.m_ckQuoteTerr.Name = "m_ckQuoteTerr";
            this.m_ckQuoteTerr.UseVisualStyleBackColor = true;
            // 
            // m_ckDistProgr
            // 
            resources.ApplyResources(this.m_ckDistProgr, "m_ckDistProgr");
            this.m_ckDistProgr.Checked = true;
            this.m_ckDistProgr.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckDistProgr.ForeColor = System.Drawing.Color.Black;
            this.m_ckDistProgr.Name = "m_ckDistProgr";
            this.m_ckDistProgr.UseVisualStyleBackColor = true;
            // 
            // m_ckDistParz
            // 
            resources.ApplyResources(this.m_ckDistParz, "m_ckDistParz");
            this.m_ckDistParz.Checked = true;
            this.m_ckDistParz.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckDistParz.ForeColor = System.Drawing.Color.Black;
            this.m_ckDistParz.Name = "m_ckDistParz";
            this.m_ckDistParz.UseVisualStyleBackColor = true;
            // 
            // m_ckPicchetti
            // 
            resources.ApplyResources(this.m_ckPicchetti, "m_ckPicchetti");
            this.m_ckPicchetti.Checked = true;
            this.m_ckPicchetti.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckPicchetti.ForeColor = System.Drawing.Color.Black;
            this.m_ckPicchetti.Name = "m_ckPicchetti";
            this.m_ckPicchetti.UseVisualStyleBackColor = true;
            // 
            // m_cmbSeparetor
            // 
            resources.ApplyResources(this.m_cmbSeparetor, "m_cmbSeparetor");
            this.m_cmbSeparetor.FormattingEnabled = true;
            this.m_cmbSeparetor.Items.AddRange(new object[] {
            resources.GetString("m_cmbSeparetor.Items"),
            resources.GetString("m_cmbSeparetor.Items1"),
            resources.GetString("m_cmbSeparetor.Items2"),
            resources.GetString("m_cmbSeparetor.Items3"),
            resources.GetString("m_cmbSeparetor.Items4"),
            resources.GetString("m_cmbSeparetor.Items5"),
            resources.GetString("m_cmbSeparetor.Items6"),
            resources.GetString("m_cmbSeparetor.Items7"),
            resources.GetString("m_cmbSeparetor.Items8"),
            resources.GetString("m_cmbSeparetor.Items9"),
            resources.GetString("m_cmbSeparetor.Items10"),
            resources.GetString("m_cmbSeparetor.Items11"),
            resources.GetString("m_cmbSeparetor.Items12"),
            resources.GetString("m_cmbSeparetor.Items13"),
            resources.GetString("m_cmbSeparetor.Items14"),
            resources.GetString("m_cmbSeparetor.Items15"),
            resources.GetString("m_cmbSeparetor.Items16"),
            resources.GetString("m_cmbSeparetor.Items17")});
            this.m_cmbSeparetor.Name = "m_cmbSeparetor";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // m_rbTerrain
            // 
            resources.ApplyResources(this.m_rbTerrain, "m_rbTerrain");
            this.m_rbTerrain.Checked = true;
            this.m_rbTerrain.Name = "m_rbTerrain";
            this.m_rbTerrain.TabStop = true;
            this.m_rbTerrain.UseVisualStyleBackColor = true;
            // 
            // m_rbProject
            // 
            resources.ApplyResources(this.m_rbProject, "m_rbProject");
            this.m_rbProject.Name = "m_rbProject";
            this.m_rbProject.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_pnlSep
            // 
            resources.ApplyResources(this.m_pnlSep, "m_pnlSep");
            this.m_pnlSep.Controls.Add(this.label5);
            this.m_pnlSep.Controls.Add(this.m_cmbSeparetor);
            this.m_pnlSep.Name = "m_pnlSep";
            // 
            // m_btnExport
            // 
            resources.ApplyResources(this.m_btnExport, "m_btnExport");
            this.m_btnExport.Name = "m_btnExport";
            this.m_btnExport.UseVisualStyleBackColor = true;
            this.m_btnExport.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // AnpProfileExportDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_btnExport);
            this.Controls.Add(this.m_pnlSep);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_rbProject);
            this.Controls.Add(this.m_rbTerrain);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpProfileExportDlg";
            this.Load += new System.EventHandler(this.AnpProfileExportDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.m_pnlSep.ResumeLayout(false);
            this.m_pnlSep.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox m_ckDistIncl;
        private System.Windows.Forms.CheckBox m_ckPendGradi;
        private System.Windows.Forms.CheckBox m_ckPendenze;
        private System.Windows.Forms.CheckBox m_ckQuoteTerr;
        private System.Windows.Forms.CheckBox m_ckDistProgr;
        private System.Windows.Forms.CheckBox m_ckDistParz;
        private System.Windows.Forms.CheckBox m_ckPicchetti;
        private System.Windows.Forms.ComboBox m_cmbSeparetor;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.RadioButton m_rbTerrain;
        private System.Windows.Forms.RadioButton m_rbProject;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox m_ckDiffQTerrProj;
        private System.Windows.Forms.Panel m_pnlSep;
        private System.Windows.Forms.Button m_btnExport;
    }
}
