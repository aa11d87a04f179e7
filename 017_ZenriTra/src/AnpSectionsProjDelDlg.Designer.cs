namespace ZenriTra
{
    partial class AnpSectionsProjDelDlg
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.Windows.Forms.Button m_btnOk;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionsProjDelDlg));
            this.m_ckSelAll = new System.Windows.Forms.CheckBox();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_cLVSections = new System.Windows.Forms.ListView();
            this.m_cColNomeEntita = new System.Windows.Forms.ColumnHeader();
            m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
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
            // m_ckSelAll
            // 
            resources.ApplyResources(this.m_ckSelAll, "m_ckSelAll");
            this.m_ckSelAll.Name = "m_ckSelAll";
            this.m_ckSelAll.UseVisualStyleBackColor = true;
            this.m_ckSelAll.CheckedChanged += new System.EventHandler(this.m_ckSelAll_CheckedChanged);
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_cLVSections
            // 
            resources.ApplyResources(this.m_cLVSections, "m_cLVSections");
            this.m_cLVSections.BackColor = System.Drawing.Color.White;
            this.m_cLVSections.CheckBoxes = true;
            this.m_cLVSections.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_cColNomeEntita});
            this.m_cLVSections.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLVSections.FullRowSelect = true;
            this.m_cLVSections.GridLines = true;
            this.m_cLVSections.HideSelection = false;
            this.m_cLVSections.MultiSelect = false;
            this.m_cLVSections.Name = "m_cLVSections";
            this.m_cLVSections.UseCompatibleStateImageBehavior = false;
            this.m_cLVSections.View = System.Windows.Forms.View.Details;
            // 
            // m_cColNomeEntita
            // 
            resources.ApplyResources(this.m_cColNomeEntita, "m_cColNomeEntita");
            // 
            // AnpSectionsProjDelDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_ckSelAll);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_cLVSections);
            this.Name = "AnpSectionsProjDelDlg";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox m_ckSelAll;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.ListView m_cLVSections;
        private System.Windows.Forms.ColumnHeader m_cColNomeEntita;
    }
}
