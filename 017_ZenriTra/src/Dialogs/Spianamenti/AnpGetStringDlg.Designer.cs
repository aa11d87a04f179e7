namespace ZenriTra.Dialogs.Spianamenti
{
    partial class AnpGetStringDlg
    {
        private System.ComponentModel.IContainer components = null;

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
            this.m_lblNewValue = new System.Windows.Forms.Label();
            this.m_txtValue = new System.Windows.Forms.TextBox();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_lblNewValue
            // 
            this.m_lblNewValue.AutoSize = true;
            this.m_lblNewValue.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_lblNewValue.Location = new System.Drawing.Point(62, 68);
            this.m_lblNewValue.Name = "m_lblNewValue";
            this.m_lblNewValue.Size = new System.Drawing.Size(37, 13);
            this.m_lblNewValue.TabIndex = 200;
            this.m_lblNewValue.Text = "Value:";
            // 
            // m_txtValue
            // 
            this.m_txtValue.Location = new System.Drawing.Point(105, 65);
            this.m_txtValue.Name = "m_txtValue";
            this.m_txtValue.Size = new System.Drawing.Size(217, 20);
            this.m_txtValue.TabIndex = 201;
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Location = new System.Drawing.Point(327, 163);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 202;
            this.m_btnCancel.Text = "Cancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(240, 163);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.TabIndex = 203;
            this.m_btnOk.Text = "Ok";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // AnpGetStringDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(414, 199);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_txtValue);
            this.Controls.Add(this.m_lblNewValue);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpGetStringDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Melbelix - Get Value";
            this.Load += new System.EventHandler(this.AnpGetStringDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label m_lblNewValue;
        private System.Windows.Forms.TextBox m_txtValue;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Button m_btnOk;
    }
}
