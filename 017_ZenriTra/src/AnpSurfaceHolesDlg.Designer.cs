namespace ZenriTra
{
    partial class AnpSurfaceHolesDlg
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
            this.m_rbModel = new System.Windows.Forms.RadioButton();
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.m_rbBorders = new System.Windows.Forms.RadioButton();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_rbModel
            // 
            this.m_rbModel.Location = new System.Drawing.Point(12, 12);
            this.m_rbModel.Name = "m_rbModel";
            this.m_rbModel.Size = new System.Drawing.Size(140, 20);
            this.m_rbModel.Text = "Foro con modello";
            this.m_rbModel.CheckedChanged += new System.EventHandler(this.m_rbModel_CheckedChanged);
            // 
            // m_cmbModelli
            // 
            this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelli.FormattingEnabled = true;
            this.m_cmbModelli.Location = new System.Drawing.Point(160, 12);
            this.m_cmbModelli.Name = "m_cmbModelli";
            this.m_cmbModelli.Size = new System.Drawing.Size(180, 21);
            // 
            // m_rbBorders
            // 
            this.m_rbBorders.Location = new System.Drawing.Point(12, 42);
            this.m_rbBorders.Name = "m_rbBorders";
            this.m_rbBorders.Size = new System.Drawing.Size(328, 20);
            this.m_rbBorders.Text = "Foro con i bordi della superficie";
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(184, 76);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(265, 76);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // AnpSurfaceHolesDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(352, 111);
            this.Controls.Add(this.m_rbModel);
            this.Controls.Add(this.m_cmbModelli);
            this.Controls.Add(this.m_rbBorders);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpSurfaceHolesDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Fori superficie";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RadioButton m_rbModel;
        private System.Windows.Forms.ComboBox m_cmbModelli;
        private System.Windows.Forms.RadioButton m_rbBorders;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
