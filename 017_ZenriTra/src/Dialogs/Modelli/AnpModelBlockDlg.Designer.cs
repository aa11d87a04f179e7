namespace ZenriTra.Dialogs.Modelli
{
    partial class AnpModelBlockDlg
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
            this.m_lvBlocks = new System.Windows.Forms.ListView();
            this.m_btnSelect = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_lvBlocks
            // 
            this.m_lvBlocks.Location = new System.Drawing.Point(12, 12);
            this.m_lvBlocks.Name = "m_lvBlocks";
            this.m_lvBlocks.Size = new System.Drawing.Size(340, 250);
            this.m_lvBlocks.FullRowSelect = true;
            this.m_lvBlocks.HideSelection = false;
            this.m_lvBlocks.View = System.Windows.Forms.View.Details;
            // 
            // m_btnSelect
            // 
            this.m_btnSelect.Location = new System.Drawing.Point(12, 275);
            this.m_btnSelect.Name = "m_btnSelect";
            this.m_btnSelect.Size = new System.Drawing.Size(110, 23);
            this.m_btnSelect.Text = "Seleziona";
            this.m_btnSelect.UseVisualStyleBackColor = true;
            this.m_btnSelect.Click += new System.EventHandler(this.m_btnSelect_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(277, 275);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnpModelBlockDlg
            // 
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(364, 313);
            this.Controls.Add(this.m_lvBlocks);
            this.Controls.Add(this.m_btnSelect);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpModelBlockDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Blocchi del modello";
            this.m_btnCancel.Text = "Chiudi";
            this.m_lvBlocks.Columns.Add("Blocco", 230);
            this.m_lvBlocks.Columns.Add("Quantità", 90);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListView m_lvBlocks;
        private System.Windows.Forms.Button m_btnSelect;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
