namespace ZenriTra
{
    partial class AnPointsDoppiMngDlg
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
            this.m_lvPoints = new System.Windows.Forms.ListView();
            this.m_btnZoom = new System.Windows.Forms.Button();
            this.m_btnDelete = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_lvPoints
            // 
            this.m_lvPoints.Location = new System.Drawing.Point(12, 12);
            this.m_lvPoints.Name = "m_lvPoints";
            this.m_lvPoints.Size = new System.Drawing.Size(420, 250);
            this.m_lvPoints.FullRowSelect = true;
            this.m_lvPoints.HideSelection = false;
            this.m_lvPoints.View = System.Windows.Forms.View.Details;
            // 
            // m_btnZoom
            // 
            this.m_btnZoom.Location = new System.Drawing.Point(12, 275);
            this.m_btnZoom.Name = "m_btnZoom";
            this.m_btnZoom.Size = new System.Drawing.Size(90, 23);
            this.m_btnZoom.Text = "Zoom";
            this.m_btnZoom.UseVisualStyleBackColor = true;
            this.m_btnZoom.Click += new System.EventHandler(this.m_btnZoom_Click);
            // 
            // m_btnDelete
            // 
            this.m_btnDelete.Location = new System.Drawing.Point(108, 275);
            this.m_btnDelete.Name = "m_btnDelete";
            this.m_btnDelete.Size = new System.Drawing.Size(90, 23);
            this.m_btnDelete.Text = "Elimina";
            this.m_btnDelete.UseVisualStyleBackColor = true;
            this.m_btnDelete.Click += new System.EventHandler(this.m_btnDelete_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(357, 275);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // AnPointsDoppiMngDlg
            // 
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(444, 313);
            this.Controls.Add(this.m_lvPoints);
            this.Controls.Add(this.m_btnZoom);
            this.Controls.Add(this.m_btnDelete);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnPointsDoppiMngDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Gestione punti doppi";
            this.m_btnCancel.Text = "Chiudi";
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.m_lvPoints.Columns.Add("Nome", 90);
            this.m_lvPoints.Columns.Add("X", 100);
            this.m_lvPoints.Columns.Add("Y", 100);
            this.m_lvPoints.Columns.Add("Z", 70);
            this.m_lvPoints.Columns.Add("Codice", 56);

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListView m_lvPoints;
        private System.Windows.Forms.Button m_btnZoom;
        private System.Windows.Forms.Button m_btnDelete;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
