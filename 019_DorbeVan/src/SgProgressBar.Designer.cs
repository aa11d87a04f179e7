namespace DorbeVan
{
    partial class SgProgressBar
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SgProgressBar));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_cLblTitle = new System.Windows.Forms.Label();
            this.m_cLblSubTitle = new System.Windows.Forms.Label();
            this.m_ProgrBarSub = new System.Windows.Forms.ProgressBar();
            this.panel11 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.m_ProgrBarPrinc = new System.Windows.Forms.ProgressBar();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.LightSteelBlue;
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.m_btnCancel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_cLblTitle
            // 
            resources.ApplyResources(this.m_cLblTitle, "m_cLblTitle");
            this.m_cLblTitle.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLblTitle.Name = "m_cLblTitle";
            // 
            // m_cLblSubTitle
            // 
            resources.ApplyResources(this.m_cLblSubTitle, "m_cLblSubTitle");
            this.m_cLblSubTitle.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLblSubTitle.Name = "m_cLblSubTitle";
            // 
            // m_ProgrBarSub
            // 
            resources.ApplyResources(this.m_ProgrBarSub, "m_ProgrBarSub");
            this.m_ProgrBarSub.Maximum = 5;
            this.m_ProgrBarSub.Name = "m_ProgrBarSub";
            // 
            // panel11
            // 
            this.panel11.BackColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.panel11, "panel11");
            this.panel11.Name = "panel11";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            // 
            // m_ProgrBarPrinc
            // 
            this.m_ProgrBarPrinc.BackColor = System.Drawing.SystemColors.ControlLightLight;
            resources.ApplyResources(this.m_ProgrBarPrinc, "m_ProgrBarPrinc");
            this.m_ProgrBarPrinc.Maximum = 5;
            this.m_ProgrBarPrinc.Name = "m_ProgrBarPrinc";
            // 
            // SgProgressBar
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.m_ProgrBarPrinc);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel11);
            this.Controls.Add(this.m_ProgrBarSub);
            this.Controls.Add(this.m_cLblSubTitle);
            this.Controls.Add(this.m_cLblTitle);
            this.Controls.Add(this.panel1);
            this.Cursor = System.Windows.Forms.Cursors.AppStarting;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SgProgressBar";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.Load += new System.EventHandler(this.AnpProgressBar_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AnpProgressBar_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AnpProgressBar_FormClosing);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Label m_cLblTitle;
        public System.Windows.Forms.Label m_cLblSubTitle;
        public System.Windows.Forms.ProgressBar m_ProgrBarSub;
        private System.Windows.Forms.Panel panel11;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel2;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        public System.Windows.Forms.ProgressBar m_ProgrBarPrinc;
    }
}
