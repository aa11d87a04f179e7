namespace ZenriTra
{
    partial class AnpTransfSolidInMeshDlg
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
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

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Button m_btnOk;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpTransfSolidInMeshDlg));
            m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel;
            m_btnCancel = new System.Windows.Forms.Button();
            m_btnModelNew = new System.Windows.Forms.Button();
            m_cmbModelli = new System.Windows.Forms.ComboBox();
            label3 = new System.Windows.Forms.Label();
            m_ckDelSolid3d = new System.Windows.Forms.CheckBox();
            label6 = new System.Windows.Forms.Label();
            m_NumFattPrec = new System.Windows.Forms.NumericUpDown();
            m_ckCreateMesh = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(m_NumFattPrec)).BeginInit();
            SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += m_btnOk_Click;
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            m_btnCancel.Click += m_btnCancel_Click;
            // 
            // m_btnModelNew
            // 
            resources.ApplyResources(m_btnModelNew, "m_btnModelNew");
            m_btnModelNew.Name = "m_btnModelNew";
            m_btnModelNew.Tag = "";
            m_btnModelNew.UseVisualStyleBackColor = true;
            m_btnModelNew.Click += m_btnModelNew_Click;
            // 
            // m_cmbModelli
            // 
            resources.ApplyResources(m_cmbModelli, "m_cmbModelli");
            m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_cmbModelli.FormattingEnabled = true;
            m_cmbModelli.Name = "m_cmbModelli";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // m_ckDelSolid3d
            // 
            resources.ApplyResources(m_ckDelSolid3d, "m_ckDelSolid3d");
            m_ckDelSolid3d.Checked = true;
            m_ckDelSolid3d.CheckState = System.Windows.Forms.CheckState.Checked;
            m_ckDelSolid3d.Name = "m_ckDelSolid3d";
            m_ckDelSolid3d.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            // 
            // m_NumFattPrec
            // 
            resources.ApplyResources(m_NumFattPrec, "m_NumFattPrec");
            m_NumFattPrec.Increment = new decimal(new int[] { 10, 0, 0, 0 });
            m_NumFattPrec.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            m_NumFattPrec.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            m_NumFattPrec.Name = "m_NumFattPrec";
            m_NumFattPrec.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // m_ckCreateMesh
            // 
            resources.ApplyResources(m_ckCreateMesh, "m_ckCreateMesh");
            m_ckCreateMesh.Checked = true;
            m_ckCreateMesh.CheckState = System.Windows.Forms.CheckState.Checked;
            m_ckCreateMesh.Name = "m_ckCreateMesh";
            m_ckCreateMesh.UseVisualStyleBackColor = true;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(m_ckCreateMesh);
            Controls.Add(m_ckDelSolid3d);
            Controls.Add(label6);
            Controls.Add(m_NumFattPrec);
            Controls.Add(m_btnModelNew);
            Controls.Add(m_btnOk);
            Controls.Add(m_btnCancel);
            Controls.Add(m_cmbModelli);
            Controls.Add(label3);
            Name = "AnpTransfSolidInMeshDlg";
            Load += AnpTransfSolidInMeshDlg_Load;
            ((System.ComponentModel.ISupportInitialize)(m_NumFattPrec)).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button m_btnModelNew;
        private System.Windows.Forms.ComboBox m_cmbModelli;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox m_ckDelSolid3d;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown m_NumFattPrec;
        private System.Windows.Forms.CheckBox m_ckCreateMesh;
    }
}
