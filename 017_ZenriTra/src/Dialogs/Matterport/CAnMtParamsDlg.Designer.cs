namespace ZenriTra.Dialogs.Matterport
{
    partial class CAnMtParamsDlg
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.NumericUpDown m_numH;
        private System.Windows.Forms.Label m_Label1;
        private System.Windows.Forms.Button BtnOK;
        private System.Windows.Forms.Button button1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_numH = new System.Windows.Forms.NumericUpDown();
            this.m_Label1 = new System.Windows.Forms.Label();
            this.BtnOK = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_numH)).BeginInit();
            this.SuspendLayout();
            // 
            // m_numH
            // 
            this.m_numH.DecimalPlaces = 3;
            this.m_numH.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_numH.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.m_numH.Location = new System.Drawing.Point(206, 130);
            this.m_numH.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.m_numH.Name = "m_numH";
            this.m_numH.Size = new System.Drawing.Size(83, 26);
            this.m_numH.TabIndex = 6;
            this.m_numH.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_numH.UpDownAlign = System.Windows.Forms.LeftRightAlignment.Left;
            // 
            // m_Label1
            // 
            this.m_Label1.AutoSize = true;
            this.m_Label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Label1.Location = new System.Drawing.Point(157, 132);
            this.m_Label1.Name = "m_Label1";
            this.m_Label1.Size = new System.Drawing.Size(43, 20);
            this.m_Label1.TabIndex = 5;
            this.m_Label1.Text = "Elev:";
            // 
            // BtnOK
            // 
            this.BtnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnOK.Location = new System.Drawing.Point(290, 271);
            this.BtnOK.Name = "BtnOK";
            this.BtnOK.Size = new System.Drawing.Size(85, 30);
            this.BtnOK.TabIndex = 7;
            this.BtnOK.Text = "OK";
            this.BtnOK.UseVisualStyleBackColor = true;
            this.BtnOK.Click += new System.EventHandler(this.BtnOK_Click);
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.Location = new System.Drawing.Point(381, 271);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(83, 30);
            this.button1.TabIndex = 8;
            this.button1.Text = "Cancel";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // CAnMtParamsDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(476, 313);
            this.Controls.Add(this.BtnOK);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.m_numH);
            this.Controls.Add(this.m_Label1);
            this.Name = "CAnMtParamsDlg";
            this.Text = "Matterport - Config";
            ((System.ComponentModel.ISupportInitialize)(this.m_numH)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
