namespace ZenriTra.Dialogs.Spianamenti
{
    partial class AnpReportVolumeCumoloDlg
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
            this.m_txtDescription = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_txtLogo = new System.Windows.Forms.TextBox();
            this.m_btnLogo = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.m_numDislivello = new System.Windows.Forms.NumericUpDown();
            this.m_chkComplete = new System.Windows.Forms.CheckBox();
            this.m_lblInfo = new System.Windows.Forms.Label();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_numDislivello)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.Text = "Descrizione";
            // 
            // m_txtDescription
            // 
            this.m_txtDescription.Location = new System.Drawing.Point(140, 12);
            this.m_txtDescription.Name = "m_txtDescription";
            this.m_txtDescription.Size = new System.Drawing.Size(230, 50);
            this.m_txtDescription.Multiline = true;
            this.m_txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 75);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 20);
            this.label2.Text = "Logo";
            // 
            // m_txtLogo
            // 
            this.m_txtLogo.Location = new System.Drawing.Point(140, 72);
            this.m_txtLogo.Name = "m_txtLogo";
            this.m_txtLogo.Size = new System.Drawing.Size(195, 20);
            // 
            // m_btnLogo
            // 
            this.m_btnLogo.Location = new System.Drawing.Point(340, 71);
            this.m_btnLogo.Name = "m_btnLogo";
            this.m_btnLogo.Size = new System.Drawing.Size(30, 22);
            this.m_btnLogo.Text = "...";
            this.m_btnLogo.UseVisualStyleBackColor = true;
            this.m_btnLogo.Click += new System.EventHandler(this.m_btnLogo_Click);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 105);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 20);
            this.label3.Text = "Dislivello minimo (m)";
            // 
            // m_numDislivello
            // 
            this.m_numDislivello.Location = new System.Drawing.Point(140, 102);
            this.m_numDislivello.DecimalPlaces = 3;
            this.m_numDislivello.Maximum = new decimal(new int[] { 10000000, 0, 0, 196608 });
            this.m_numDislivello.Minimum = new decimal(new int[] { 0, 0, 0, 196608 });
            this.m_numDislivello.Name = "m_numDislivello";
            this.m_numDislivello.Size = new System.Drawing.Size(100, 20);
            // 
            // m_chkComplete
            // 
            this.m_chkComplete.Location = new System.Drawing.Point(12, 135);
            this.m_chkComplete.Name = "m_chkComplete";
            this.m_chkComplete.Size = new System.Drawing.Size(300, 20);
            this.m_chkComplete.Checked = true;
            this.m_chkComplete.UseVisualStyleBackColor = true;
            this.m_chkComplete.Text = "Stampa completa (con dettaglio dei triangoli)";
            // 
            // m_lblInfo
            // 
            this.m_lblInfo.Location = new System.Drawing.Point(12, 160);
            this.m_lblInfo.Name = "m_lblInfo";
            this.m_lblInfo.Size = new System.Drawing.Size(358, 30);
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(214, 198);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(295, 198);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnpReportVolumeCumoloDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 233);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtDescription);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_txtLogo);
            this.Controls.Add(this.m_btnLogo);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_numDislivello);
            this.Controls.Add(this.m_chkComplete);
            this.Controls.Add(this.m_lblInfo);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpReportVolumeCumoloDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Report volume";
            this.m_btnOk.Text = "Stampa";
            this.m_btnCancel.Text = "Chiudi";
            ((System.ComponentModel.ISupportInitialize)(this.m_numDislivello)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtDescription;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox m_txtLogo;
        private System.Windows.Forms.Button m_btnLogo;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown m_numDislivello;
        private System.Windows.Forms.CheckBox m_chkComplete;
        private System.Windows.Forms.Label m_lblInfo;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
