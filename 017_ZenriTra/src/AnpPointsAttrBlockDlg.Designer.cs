namespace ZenriTra
{
    partial class AnpPointsAttrBlockDlg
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
            this.m_cmbNome = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_cmbQuota = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_cmbDescr = new System.Windows.Forms.ComboBox();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.Text = "Nome punto";
            // 
            // m_cmbNome
            // 
            this.m_cmbNome.Location = new System.Drawing.Point(130, 12);
            this.m_cmbNome.Name = "m_cmbNome";
            this.m_cmbNome.Size = new System.Drawing.Size(160, 21);
            this.m_cmbNome.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbNome.FormattingEnabled = true;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 20);
            this.label2.Text = "Quota punto";
            // 
            // m_cmbQuota
            // 
            this.m_cmbQuota.Location = new System.Drawing.Point(130, 42);
            this.m_cmbQuota.Name = "m_cmbQuota";
            this.m_cmbQuota.Size = new System.Drawing.Size(160, 21);
            this.m_cmbQuota.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbQuota.FormattingEnabled = true;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 20);
            this.label3.Text = "Descrizione punto";
            // 
            // m_cmbDescr
            // 
            this.m_cmbDescr.Location = new System.Drawing.Point(130, 72);
            this.m_cmbDescr.Name = "m_cmbDescr";
            this.m_cmbDescr.Size = new System.Drawing.Size(160, 21);
            this.m_cmbDescr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbDescr.FormattingEnabled = true;
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(134, 108);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(215, 108);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnpPointsAttrBlockDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(304, 143);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cmbNome);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_cmbQuota);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_cmbDescr);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpPointsAttrBlockDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Attributi del blocco";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox m_cmbNome;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox m_cmbQuota;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox m_cmbDescr;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
