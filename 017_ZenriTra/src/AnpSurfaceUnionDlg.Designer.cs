namespace ZenriTra
{
    partial class AnpSurfaceUnionDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.label1 = new System.Windows.Forms.Label();
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_numColor = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.m_cmbModel = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_clbLayers = new System.Windows.Forms.CheckedListBox();
            this.m_chkIncludeSurfaces = new System.Windows.Forms.CheckBox();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_numColor)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.Text = "Nome superficie";
            // 
            // m_txtName
            // 
            this.m_txtName.Location = new System.Drawing.Point(140, 12);
            this.m_txtName.Name = "m_txtName";
            this.m_txtName.Size = new System.Drawing.Size(210, 20);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 20);
            this.label2.Text = "Colore (indice)";
            // 
            // m_numColor
            // 
            this.m_numColor.Location = new System.Drawing.Point(140, 42);
            this.m_numColor.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.m_numColor.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_numColor.Name = "m_numColor";
            this.m_numColor.Size = new System.Drawing.Size(80, 20);
            this.m_numColor.Value = new decimal(new int[] { 3, 0, 0, 0 });
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 20);
            this.label3.Text = "Modello base";
            // 
            // m_cmbModel
            // 
            this.m_cmbModel.Location = new System.Drawing.Point(140, 72);
            this.m_cmbModel.Name = "m_cmbModel";
            this.m_cmbModel.Size = new System.Drawing.Size(210, 21);
            this.m_cmbModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModel.FormattingEnabled = true;
            this.m_cmbModel.SelectedIndexChanged += new System.EventHandler(this.m_cmbModel_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(12, 105);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(120, 20);
            this.label4.Text = "Layer da unire";
            // 
            // m_clbLayers
            // 
            this.m_clbLayers.Location = new System.Drawing.Point(12, 125);
            this.m_clbLayers.Name = "m_clbLayers";
            this.m_clbLayers.Size = new System.Drawing.Size(338, 164);
            this.m_clbLayers.CheckOnClick = true;
            this.m_clbLayers.FormattingEnabled = true;
            // 
            // m_chkIncludeSurfaces
            // 
            this.m_chkIncludeSurfaces.Location = new System.Drawing.Point(12, 295);
            this.m_chkIncludeSurfaces.Name = "m_chkIncludeSurfaces";
            this.m_chkIncludeSurfaces.Size = new System.Drawing.Size(338, 20);
            this.m_chkIncludeSurfaces.UseVisualStyleBackColor = true;
            this.m_chkIncludeSurfaces.Text = "Includi le superfici di progetto";
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(194, 320);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(275, 320);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnpSurfaceUnionDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(364, 353);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_numColor);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_cmbModel);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_clbLayers);
            this.Controls.Add(this.m_chkIncludeSurfaces);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpSurfaceUnionDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Superficie di unione";
            ((System.ComponentModel.ISupportInitialize)(this.m_numColor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown m_numColor;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox m_cmbModel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckedListBox m_clbLayers;
        private System.Windows.Forms.CheckBox m_chkIncludeSurfaces;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
