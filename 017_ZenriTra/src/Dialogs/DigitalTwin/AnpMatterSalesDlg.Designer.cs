namespace ZenriTra.Dialogs.DigitalTwin
{
    partial class AnpMatterSalesDlg
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label lnlUrl;
        private System.Windows.Forms.TextBox TextUrl;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button btnPaste;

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
            this.lnlUrl = new System.Windows.Forms.Label();
            this.TextUrl = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.btnPaste = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // lnlUrl
            this.lnlUrl.AutoSize = true;
            this.lnlUrl.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lnlUrl.Location = new System.Drawing.Point(31, 60);
            this.lnlUrl.Name = "lnlUrl";
            this.lnlUrl.Size = new System.Drawing.Size(34, 21);
            this.lnlUrl.TabIndex = 0;
            this.lnlUrl.Text = "Url:";
            // TextUrl
            this.TextUrl.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TextUrl.Location = new System.Drawing.Point(71, 57);
            this.TextUrl.Name = "TextUrl";
            this.TextUrl.Size = new System.Drawing.Size(474, 29);
            this.TextUrl.TabIndex = 1;
            // btnOk
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOk.Location = new System.Drawing.Point(366, 117);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(89, 39);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // button1
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.Location = new System.Drawing.Point(493, 117);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(89, 39);
            this.button1.TabIndex = 3;
            this.button1.Text = "Cancel";
            this.button1.UseVisualStyleBackColor = true;
            // btnPaste
            this.btnPaste.Image = ZenriTra.Properties.AnpCustomResource.allegare_161;
            this.btnPaste.Location = new System.Drawing.Point(550, 60);
            this.btnPaste.Name = "btnPaste";
            this.btnPaste.Size = new System.Drawing.Size(32, 29);
            this.btnPaste.TabIndex = 4;
            this.btnPaste.UseVisualStyleBackColor = true;
            this.btnPaste.Click += new System.EventHandler(this.btnPaste_Click);
            // AnpMatterSalesDlg
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(594, 168);
            this.Controls.Add(this.btnPaste);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.TextUrl);
            this.Controls.Add(this.lnlUrl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpMatterSalesDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Analist - DigitalTwin - MatterSales";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
