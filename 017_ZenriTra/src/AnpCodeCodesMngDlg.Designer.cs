namespace ZenriTra
{
    partial class AnpCodeCodesMngDlg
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
            this.m_cmbGroups = new System.Windows.Forms.ComboBox();
            this.m_btnNewGroup = new System.Windows.Forms.Button();
            this.m_lvCodes = new System.Windows.Forms.ListView();
            this.m_btnNewCode = new System.Windows.Forms.Button();
            this.m_btnEditCode = new System.Windows.Forms.Button();
            this.m_btnDelCode = new System.Windows.Forms.Button();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 20);
            this.label1.Text = "Gruppo codici";
            // 
            // m_cmbGroups
            // 
            this.m_cmbGroups.Location = new System.Drawing.Point(110, 12);
            this.m_cmbGroups.Name = "m_cmbGroups";
            this.m_cmbGroups.Size = new System.Drawing.Size(220, 21);
            this.m_cmbGroups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbGroups.FormattingEnabled = true;
            this.m_cmbGroups.SelectedIndexChanged += new System.EventHandler(this.m_cmbGroups_SelectedIndexChanged);
            // 
            // m_btnNewGroup
            // 
            this.m_btnNewGroup.Location = new System.Drawing.Point(340, 11);
            this.m_btnNewGroup.Name = "m_btnNewGroup";
            this.m_btnNewGroup.Size = new System.Drawing.Size(110, 23);
            this.m_btnNewGroup.Text = "Nuovo gruppo...";
            this.m_btnNewGroup.UseVisualStyleBackColor = true;
            this.m_btnNewGroup.Click += new System.EventHandler(this.m_btnNewGroup_Click);
            // 
            // m_lvCodes
            // 
            this.m_lvCodes.Location = new System.Drawing.Point(12, 45);
            this.m_lvCodes.Name = "m_lvCodes";
            this.m_lvCodes.Size = new System.Drawing.Size(318, 230);
            this.m_lvCodes.FullRowSelect = true;
            this.m_lvCodes.HideSelection = false;
            this.m_lvCodes.View = System.Windows.Forms.View.Details;
            // 
            // m_btnNewCode
            // 
            this.m_btnNewCode.Location = new System.Drawing.Point(340, 45);
            this.m_btnNewCode.Name = "m_btnNewCode";
            this.m_btnNewCode.Size = new System.Drawing.Size(110, 23);
            this.m_btnNewCode.Text = "Nuovo codice...";
            this.m_btnNewCode.UseVisualStyleBackColor = true;
            this.m_btnNewCode.Click += new System.EventHandler(this.m_btnNewCode_Click);
            // 
            // m_btnEditCode
            // 
            this.m_btnEditCode.Location = new System.Drawing.Point(340, 74);
            this.m_btnEditCode.Name = "m_btnEditCode";
            this.m_btnEditCode.Size = new System.Drawing.Size(110, 23);
            this.m_btnEditCode.Text = "Modifica...";
            this.m_btnEditCode.UseVisualStyleBackColor = true;
            this.m_btnEditCode.Click += new System.EventHandler(this.m_btnEditCode_Click);
            // 
            // m_btnDelCode
            // 
            this.m_btnDelCode.Location = new System.Drawing.Point(340, 103);
            this.m_btnDelCode.Name = "m_btnDelCode";
            this.m_btnDelCode.Size = new System.Drawing.Size(110, 23);
            this.m_btnDelCode.Text = "Elimina";
            this.m_btnDelCode.UseVisualStyleBackColor = true;
            this.m_btnDelCode.Click += new System.EventHandler(this.m_btnDelCode_Click);
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(294, 288);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(375, 288);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnpCodeCodesMngDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(464, 323);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cmbGroups);
            this.Controls.Add(this.m_btnNewGroup);
            this.Controls.Add(this.m_lvCodes);
            this.Controls.Add(this.m_btnNewCode);
            this.Controls.Add(this.m_btnEditCode);
            this.Controls.Add(this.m_btnDelCode);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpCodeCodesMngDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Gestione codici";
            this.m_lvCodes.Columns.Add("Codice", 100);
            this.m_lvCodes.Columns.Add("Descrizione", 140);
            this.m_lvCodes.Columns.Add("Blocco", 74);
            this.m_lvCodes.DoubleClick += new System.EventHandler(this.m_btnEditCode_Click);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox m_cmbGroups;
        private System.Windows.Forms.Button m_btnNewGroup;
        private System.Windows.Forms.ListView m_lvCodes;
        private System.Windows.Forms.Button m_btnNewCode;
        private System.Windows.Forms.Button m_btnEditCode;
        private System.Windows.Forms.Button m_btnDelCode;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
