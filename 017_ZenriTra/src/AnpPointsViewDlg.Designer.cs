namespace ZenriTra
{
    partial class AnpPointsViewDlg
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
            this.m_lvPoints.Columns.Add("Nome", 90);
            this.m_lvPoints.Columns.Add("X", 100);
            this.m_lvPoints.Columns.Add("Y", 100);
            this.m_lvPoints.Columns.Add("Z", 70);
            this.m_lvPoints.Columns.Add("Codice", 56);
            this.m_lvPoints.DoubleClick += new System.EventHandler(this.m_lvPoints_DoubleClick);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(357, 275);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Chiudi";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // AnpPointsViewDlg
            // 
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(444, 313);
            this.Controls.Add(this.m_lvPoints);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpPointsViewDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Vista punti";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ListView m_lvPoints;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
