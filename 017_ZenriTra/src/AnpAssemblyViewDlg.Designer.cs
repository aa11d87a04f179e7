namespace ZenriTra
{
    partial class AnpAssemblyViewDlg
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
            this.m_btnSelEntities = new System.Windows.Forms.Button();
            this.m_btnSelPoint = new System.Windows.Forms.Button();
            this.m_lblInfo = new System.Windows.Forms.Label();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.Text = "Nome";
            // 
            // m_txtName
            // 
            this.m_txtName.Location = new System.Drawing.Point(120, 12);
            this.m_txtName.Name = "m_txtName";
            this.m_txtName.Size = new System.Drawing.Size(210, 20);
            // 
            // m_btnSelEntities
            // 
            this.m_btnSelEntities.Location = new System.Drawing.Point(12, 42);
            this.m_btnSelEntities.Name = "m_btnSelEntities";
            this.m_btnSelEntities.Size = new System.Drawing.Size(318, 23);
            this.m_btnSelEntities.Text = "Elementi della sezione tipo...";
            this.m_btnSelEntities.UseVisualStyleBackColor = true;
            this.m_btnSelEntities.Click += new System.EventHandler(this.m_btnSelEntities_Click);
            // 
            // m_btnSelPoint
            // 
            this.m_btnSelPoint.Location = new System.Drawing.Point(12, 71);
            this.m_btnSelPoint.Name = "m_btnSelPoint";
            this.m_btnSelPoint.Size = new System.Drawing.Size(318, 23);
            this.m_btnSelPoint.Text = "Punto asse...";
            this.m_btnSelPoint.UseVisualStyleBackColor = true;
            this.m_btnSelPoint.Click += new System.EventHandler(this.m_btnSelPoint_Click);
            // 
            // m_lblInfo
            // 
            this.m_lblInfo.Location = new System.Drawing.Point(12, 102);
            this.m_lblInfo.Name = "m_lblInfo";
            this.m_lblInfo.Size = new System.Drawing.Size(318, 20);
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(174, 138);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(255, 138);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnpAssemblyViewDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(344, 173);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.m_btnSelEntities);
            this.Controls.Add(this.m_btnSelPoint);
            this.Controls.Add(this.m_lblInfo);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpAssemblyViewDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Sezione tipo";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.Button m_btnSelEntities;
        private System.Windows.Forms.Button m_btnSelPoint;
        private System.Windows.Forms.Label m_lblInfo;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
