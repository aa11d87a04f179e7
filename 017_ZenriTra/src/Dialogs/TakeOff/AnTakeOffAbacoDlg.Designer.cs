namespace ZenriTra.Dialogs.TakeOff
{
    partial class AnTakeOffAbacoDlg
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
            this.m_btnSelect = new System.Windows.Forms.Button();
            this.m_btnClear = new System.Windows.Forms.Button();
            this.m_lvItems = new System.Windows.Forms.ListView();
            this.m_btnPlot = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_btnSelect
            // 
            this.m_btnSelect.Location = new System.Drawing.Point(12, 12);
            this.m_btnSelect.Name = "m_btnSelect";
            this.m_btnSelect.Size = new System.Drawing.Size(150, 23);
            this.m_btnSelect.Text = "Aggiungi oggetti...";
            this.m_btnSelect.UseVisualStyleBackColor = true;
            this.m_btnSelect.Click += new System.EventHandler(this.m_btnSelect_Click);
            // 
            // m_btnClear
            // 
            this.m_btnClear.Location = new System.Drawing.Point(168, 12);
            this.m_btnClear.Name = "m_btnClear";
            this.m_btnClear.Size = new System.Drawing.Size(90, 23);
            this.m_btnClear.Text = "Svuota";
            this.m_btnClear.UseVisualStyleBackColor = true;
            this.m_btnClear.Click += new System.EventHandler(this.m_btnClear_Click);
            // 
            // m_lvItems
            // 
            this.m_lvItems.Location = new System.Drawing.Point(12, 45);
            this.m_lvItems.Name = "m_lvItems";
            this.m_lvItems.Size = new System.Drawing.Size(460, 245);
            this.m_lvItems.FullRowSelect = true;
            this.m_lvItems.HideSelection = false;
            this.m_lvItems.View = System.Windows.Forms.View.Details;
            // 
            // m_btnPlot
            // 
            this.m_btnPlot.Location = new System.Drawing.Point(12, 298);
            this.m_btnPlot.Name = "m_btnPlot";
            this.m_btnPlot.Size = new System.Drawing.Size(110, 23);
            this.m_btnPlot.Text = "Tabella...";
            this.m_btnPlot.UseVisualStyleBackColor = true;
            this.m_btnPlot.Click += new System.EventHandler(this.m_btnPlot_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(397, 298);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnTakeOffAbacoDlg
            // 
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(484, 333);
            this.Controls.Add(this.m_btnSelect);
            this.Controls.Add(this.m_btnClear);
            this.Controls.Add(this.m_lvItems);
            this.Controls.Add(this.m_btnPlot);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnTakeOffAbacoDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Abaco delle quantità";
            this.m_btnCancel.Text = "Chiudi";
            this.m_lvItems.Columns.Add("Layer", 170);
            this.m_lvItems.Columns.Add("Numero", 80);
            this.m_lvItems.Columns.Add("Lunghezza", 100);
            this.m_lvItems.Columns.Add("Area", 100);

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button m_btnSelect;
        private System.Windows.Forms.Button m_btnClear;
        private System.Windows.Forms.ListView m_lvItems;
        private System.Windows.Forms.Button m_btnPlot;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
