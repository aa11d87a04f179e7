namespace ZenriTra.Dialogs.Punti
{
    partial class AnpMeshPresetsDlg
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
            this.m_txtFile = new System.Windows.Forms.TextBox();
            this.m_btnFile = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.m_cmbPreset = new System.Windows.Forms.ComboBox();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.Text = "File nuvola (las/laz)";
            // 
            // m_txtFile
            // 
            this.m_txtFile.Location = new System.Drawing.Point(130, 12);
            this.m_txtFile.Name = "m_txtFile";
            this.m_txtFile.Size = new System.Drawing.Size(225, 20);
            // 
            // m_btnFile
            // 
            this.m_btnFile.Location = new System.Drawing.Point(360, 11);
            this.m_btnFile.Name = "m_btnFile";
            this.m_btnFile.Size = new System.Drawing.Size(30, 22);
            this.m_btnFile.Text = "...";
            this.m_btnFile.UseVisualStyleBackColor = true;
            this.m_btnFile.Click += new System.EventHandler(this.m_btnFile_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 20);
            this.label2.Text = "Qualità mesh";
            // 
            // m_cmbPreset
            // 
            this.m_cmbPreset.Location = new System.Drawing.Point(130, 42);
            this.m_cmbPreset.Name = "m_cmbPreset";
            this.m_cmbPreset.Size = new System.Drawing.Size(150, 21);
            this.m_cmbPreset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbPreset.FormattingEnabled = true;
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(234, 78);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(315, 78);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnpMeshPresetsDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(404, 113);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtFile);
            this.Controls.Add(this.m_btnFile);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_cmbPreset);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpMeshPresetsDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Mesh da nuvola di punti";
            this.m_cmbPreset.Items.AddRange(new object[] { "Bassa", "Media", "Alta" });
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtFile;
        private System.Windows.Forms.Button m_btnFile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox m_cmbPreset;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
