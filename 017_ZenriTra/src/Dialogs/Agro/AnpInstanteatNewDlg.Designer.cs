namespace ZenriTra.Dialogs.Agro
{
    partial class AnpInstanteatNewDlg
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpInstanteatNewDlg));
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnPublish = new System.Windows.Forms.Button();
            this.m_txtSectionName = new System.Windows.Forms.TextBox();
            this.m_txtInstantName = new System.Windows.Forms.TextBox();
            this.m_lblName = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnCancel.Location = new System.Drawing.Point(298, 190);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 31);
            this.m_btnCancel.TabIndex = 4;
            this.m_btnCancel.Text = "Cancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.button3_Click);
            // 
            // m_btnPublish
            // 
            this.m_btnPublish.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnPublish.Location = new System.Drawing.Point(217, 190);
            this.m_btnPublish.Name = "m_btnPublish";
            this.m_btnPublish.Size = new System.Drawing.Size(75, 31);
            this.m_btnPublish.TabIndex = 3;
            this.m_btnPublish.Text = "Publish";
            this.m_btnPublish.UseVisualStyleBackColor = true;
            this.m_btnPublish.Click += new System.EventHandler(this.m_btnPublish_Click);
            // 
            // m_txtSectionName
            // 
            this.m_txtSectionName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_txtSectionName.Location = new System.Drawing.Point(12, 158);
            this.m_txtSectionName.Name = "m_txtSectionName";
            this.m_txtSectionName.Size = new System.Drawing.Size(361, 26);
            this.m_txtSectionName.TabIndex = 2;
            // 
            // m_txtInstantName
            // 
            this.m_txtInstantName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_txtInstantName.Location = new System.Drawing.Point(12, 106);
            this.m_txtInstantName.Name = "m_txtInstantName";
            this.m_txtInstantName.Size = new System.Drawing.Size(361, 26);
            this.m_txtInstantName.TabIndex = 1;
            // 
            // m_lblName
            // 
            this.m_lblName.AutoSize = true;
            this.m_lblName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_lblName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_lblName.Location = new System.Drawing.Point(8, 83);
            this.m_lblName.Name = "m_lblName";
            this.m_lblName.Size = new System.Drawing.Size(126, 20);
            this.m_lblName.TabIndex = 19;
            this.m_lblName.Text = "Instanteat name";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(8, 135);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(107, 20);
            this.label1.TabIndex = 21;
            this.label1.Text = "Section name";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(12, 8);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(340, 66);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 23;
            this.pictureBox1.TabStop = false;
            // 
            // AnpInstanteatNewDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(394, 233);
            this.ControlBox = false;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.m_txtSectionName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtInstantName);
            this.Controls.Add(this.m_lblName);
            this.Controls.Add(this.m_btnPublish);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "AnpInstanteatNewDlg";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Instanteat - New Instanteat";
            this.Load += new System.EventHandler(this.AnpInstanteatNewDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Button m_btnPublish;
        private System.Windows.Forms.TextBox m_txtSectionName;
        private System.Windows.Forms.TextBox m_txtInstantName;
        private System.Windows.Forms.Label m_lblName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
