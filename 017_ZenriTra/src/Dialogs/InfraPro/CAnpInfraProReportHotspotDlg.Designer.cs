namespace ZenriTra.Dialogs.InfraPro
{
    partial class CAnpInfraProReportHotspotDlg
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_buttonReport;
        private System.Windows.Forms.Button m_buttonCancel;
        private System.Windows.Forms.TextBox m_txtImplantCode;
        private System.Windows.Forms.TextBox m_txtFlightCode;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TreeView m_treeZone;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtNote;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button m_btnScreenCapture;
        private System.Windows.Forms.TextBox m_cFlightDate;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CAnpInfraProReportHotspotDlg));
            this.m_buttonReport = new System.Windows.Forms.Button();
            this.m_buttonCancel = new System.Windows.Forms.Button();
            this.m_txtImplantCode = new System.Windows.Forms.TextBox();
            this.m_txtFlightCode = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.m_treeZone = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.m_txtNote = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_btnScreenCapture = new System.Windows.Forms.Button();
            this.m_cFlightDate = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // m_buttonReport
            // 
            this.m_buttonReport.BackColor = System.Drawing.SystemColors.Highlight;
            this.m_buttonReport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_buttonReport.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_buttonReport.ForeColor = System.Drawing.Color.White;
            this.m_buttonReport.Image = ((System.Drawing.Image)(resources.GetObject("m_buttonReport.Image")));
            this.m_buttonReport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_buttonReport.Location = new System.Drawing.Point(488, 443);
            this.m_buttonReport.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_buttonReport.Name = "m_buttonReport";
            this.m_buttonReport.Size = new System.Drawing.Size(94, 55);
            this.m_buttonReport.TabIndex = 26;
            this.m_buttonReport.Text = "Print";
            this.m_buttonReport.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_buttonReport.UseVisualStyleBackColor = false;
            this.m_buttonReport.Click += new System.EventHandler(this.m_buttonReport_Click);
            // 
            // m_buttonCancel
            // 
            this.m_buttonCancel.BackColor = System.Drawing.Color.Orange;
            this.m_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_buttonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_buttonCancel.ForeColor = System.Drawing.Color.White;
            this.m_buttonCancel.Image = ((System.Drawing.Image)(resources.GetObject("m_buttonCancel.Image")));
            this.m_buttonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_buttonCancel.Location = new System.Drawing.Point(590, 443);
            this.m_buttonCancel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_buttonCancel.Name = "m_buttonCancel";
            this.m_buttonCancel.Size = new System.Drawing.Size(94, 55);
            this.m_buttonCancel.TabIndex = 25;
            this.m_buttonCancel.Text = "Close";
            this.m_buttonCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_buttonCancel.UseVisualStyleBackColor = false;
            // 
            // m_txtImplantCode
            // 
            this.m_txtImplantCode.Location = new System.Drawing.Point(22, 39);
            this.m_txtImplantCode.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_txtImplantCode.Name = "m_txtImplantCode";
            this.m_txtImplantCode.Size = new System.Drawing.Size(197, 26);
            this.m_txtImplantCode.TabIndex = 27;
            // 
            // m_txtFlightCode
            // 
            this.m_txtFlightCode.Location = new System.Drawing.Point(227, 39);
            this.m_txtFlightCode.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_txtFlightCode.Name = "m_txtFlightCode";
            this.m_txtFlightCode.Size = new System.Drawing.Size(200, 26);
            this.m_txtFlightCode.TabIndex = 28;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(440, 14);
            this.label12.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(44, 20);
            this.label12.TabIndex = 32;
            this.label12.Text = "Date";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(223, 14);
            this.label11.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(87, 20);
            this.label11.TabIndex = 31;
            this.label11.Text = "Flight code";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(18, 14);
            this.label10.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(101, 20);
            this.label10.TabIndex = 30;
            this.label10.Text = "Implant code";
            // 
            // m_treeZone
            // 
            this.m_treeZone.ImageIndex = 0;
            this.m_treeZone.ImageList = this.imageList1;
            this.m_treeZone.Location = new System.Drawing.Point(22, 199);
            this.m_treeZone.Name = "m_treeZone";
            this.m_treeZone.SelectedImageIndex = 0;
            this.m_treeZone.Size = new System.Drawing.Size(661, 236);
            this.m_treeZone.TabIndex = 225;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "selection(1).png");
            this.imageList1.Images.SetKeyName(1, "target(1).png");
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(18, 70);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 20);
            this.label1.TabIndex = 226;
            this.label1.Text = "Note";
            // 
            // m_txtNote
            // 
            this.m_txtNote.Location = new System.Drawing.Point(22, 92);
            this.m_txtNote.Multiline = true;
            this.m_txtNote.Name = "m_txtNote";
            this.m_txtNote.Size = new System.Drawing.Size(662, 69);
            this.m_txtNote.TabIndex = 227;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(18, 173);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(141, 20);
            this.label2.TabIndex = 228;
            this.label2.Text = "Sampled Hotspots";
            // 
            // m_btnScreenCapture
            // 
            this.m_btnScreenCapture.BackColor = System.Drawing.Color.OliveDrab;
            this.m_btnScreenCapture.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnScreenCapture.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_btnScreenCapture.ForeColor = System.Drawing.Color.White;
            this.m_btnScreenCapture.Image = ((System.Drawing.Image)(resources.GetObject("m_btnScreenCapture.Image")));
            this.m_btnScreenCapture.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_btnScreenCapture.Location = new System.Drawing.Point(22, 443);
            this.m_btnScreenCapture.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_btnScreenCapture.Name = "m_btnScreenCapture";
            this.m_btnScreenCapture.Size = new System.Drawing.Size(169, 55);
            this.m_btnScreenCapture.TabIndex = 229;
            this.m_btnScreenCapture.Text = "Screen Capture";
            this.m_btnScreenCapture.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_btnScreenCapture.UseVisualStyleBackColor = false;
            this.m_btnScreenCapture.Click += new System.EventHandler(this.m_btnScreenCapture_Click);
            // 
            // m_cFlightDate
            // 
            this.m_cFlightDate.Location = new System.Drawing.Point(444, 39);
            this.m_cFlightDate.Name = "m_cFlightDate";
            this.m_cFlightDate.Size = new System.Drawing.Size(122, 26);
            this.m_cFlightDate.TabIndex = 230;
            // 
            // CAnpInfraProReportHotspotDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_buttonCancel;
            this.ClientSize = new System.Drawing.Size(696, 512);
            this.ControlBox = false;
            this.Controls.Add(this.m_cFlightDate);
            this.Controls.Add(this.m_btnScreenCapture);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_treeZone);
            this.Controls.Add(this.m_txtNote);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtImplantCode);
            this.Controls.Add(this.m_txtFlightCode);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.m_buttonReport);
            this.Controls.Add(this.m_buttonCancel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CAnpInfraProReportHotspotDlg";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "InfraPro Report";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
