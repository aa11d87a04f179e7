namespace ZenriTra
{
    partial class AnpModelRotraslateDlg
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
            this.m_cmbPointTo = new System.Windows.Forms.ComboBox();
            this.m_btnPick = new System.Windows.Forms.Button();
            this.m_btnRemove = new System.Windows.Forms.Button();
            this.m_lvPairs = new System.Windows.Forms.ListView();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.Text = "Punto di arrivo";
            // 
            // m_cmbPointTo
            // 
            this.m_cmbPointTo.Location = new System.Drawing.Point(130, 12);
            this.m_cmbPointTo.Name = "m_cmbPointTo";
            this.m_cmbPointTo.Size = new System.Drawing.Size(150, 21);
            this.m_cmbPointTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbPointTo.FormattingEnabled = true;
            // 
            // m_btnPick
            // 
            this.m_btnPick.Location = new System.Drawing.Point(290, 11);
            this.m_btnPick.Name = "m_btnPick";
            this.m_btnPick.Size = new System.Drawing.Size(150, 23);
            this.m_btnPick.Text = "Punto sul modello...";
            this.m_btnPick.UseVisualStyleBackColor = true;
            this.m_btnPick.Click += new System.EventHandler(this.m_btnPick_Click);
            // 
            // m_btnRemove
            // 
            this.m_btnRemove.Location = new System.Drawing.Point(450, 11);
            this.m_btnRemove.Name = "m_btnRemove";
            this.m_btnRemove.Size = new System.Drawing.Size(80, 23);
            this.m_btnRemove.Text = "Rimuovi";
            this.m_btnRemove.UseVisualStyleBackColor = true;
            this.m_btnRemove.Click += new System.EventHandler(this.m_btnRemove_Click);
            // 
            // m_lvPairs
            // 
            this.m_lvPairs.Location = new System.Drawing.Point(12, 45);
            this.m_lvPairs.Name = "m_lvPairs";
            this.m_lvPairs.Size = new System.Drawing.Size(518, 225);
            this.m_lvPairs.FullRowSelect = true;
            this.m_lvPairs.HideSelection = false;
            this.m_lvPairs.View = System.Windows.Forms.View.Details;
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(374, 280);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(455, 280);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnpModelRotraslateDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(544, 313);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cmbPointTo);
            this.Controls.Add(this.m_btnPick);
            this.Controls.Add(this.m_btnRemove);
            this.Controls.Add(this.m_lvPairs);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpModelRotraslateDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Rototraslazione modello";
            this.m_btnOk.Text = "Esegui";
            this.m_btnCancel.Text = "Chiudi";
            this.m_lvPairs.Columns.Add("Punto", 80);
            this.m_lvPairs.Columns.Add("X modello", 72);
            this.m_lvPairs.Columns.Add("Y modello", 72);
            this.m_lvPairs.Columns.Add("Z modello", 62);
            this.m_lvPairs.Columns.Add("X arrivo", 80);
            this.m_lvPairs.Columns.Add("Y arrivo", 80);
            this.m_lvPairs.Columns.Add("Z arrivo", 62);

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox m_cmbPointTo;
        private System.Windows.Forms.Button m_btnPick;
        private System.Windows.Forms.Button m_btnRemove;
        private System.Windows.Forms.ListView m_lvPairs;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
