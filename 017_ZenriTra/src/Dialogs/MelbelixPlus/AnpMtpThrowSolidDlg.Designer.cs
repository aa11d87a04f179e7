namespace ZenriTra.Dialogs.MelbelixPlus
{
    partial class AnpMtpThrowSolidDlg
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpMtpThrowSolidDlg));
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.linkProp = new System.Windows.Forms.LinkLabel();
            this.m_txtCloudName = new System.Windows.Forms.TextBox();
            this.m_SelectCloud = new System.Windows.Forms.LinkLabel();
            this.btnOut = new System.Windows.Forms.Button();
            this.Classify = new System.Windows.Forms.Button();
            this.btnPolyLine = new System.Windows.Forms.Button();
            this.btnRectangle = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnOut2 = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnAuto = new System.Windows.Forms.Button();
            this.btnMatterport = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.linkProp);
            this.groupBox1.Controls.Add(this.m_txtCloudName);
            this.groupBox1.Controls.Add(this.m_SelectCloud);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // linkProp
            // 
            resources.ApplyResources(this.linkProp, "linkProp");
            this.linkProp.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.linkProp.Name = "linkProp";
            this.linkProp.TabStop = true;
            this.linkProp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkProp_LinkClicked);
            // 
            // m_txtCloudName
            // 
            resources.ApplyResources(this.m_txtCloudName, "m_txtCloudName");
            this.m_txtCloudName.BackColor = System.Drawing.Color.White;
            this.m_txtCloudName.Name = "m_txtCloudName";
            // 
            // m_SelectCloud
            // 
            resources.ApplyResources(this.m_SelectCloud, "m_SelectCloud");
            this.m_SelectCloud.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_SelectCloud.Name = "m_SelectCloud";
            this.m_SelectCloud.TabStop = true;
            this.m_SelectCloud.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_SelectCloud_LinkClicked);
            // 
            // btnOut
            // 
            resources.ApplyResources(this.btnOut, "btnOut");
            this.btnOut.Name = "btnOut";
            this.btnOut.UseVisualStyleBackColor = true;
            this.btnOut.Click += new System.EventHandler(this.btnOut_Click);
            // 
            // Classify
            // 
            resources.ApplyResources(this.Classify, "Classify");
            this.Classify.Name = "Classify";
            this.Classify.UseVisualStyleBackColor = true;
            this.Classify.Click += new System.EventHandler(this.m_btnDrawRegion_Click);
            // 
            // btnPolyLine
            // 
            resources.ApplyResources(this.btnPolyLine, "btnPolyLine");
            this.btnPolyLine.Name = "btnPolyLine";
            this.btnPolyLine.UseVisualStyleBackColor = true;
            this.btnPolyLine.Click += new System.EventHandler(this.btnPolyLine_Click);
            // 
            // btnRectangle
            // 
            resources.ApplyResources(this.btnRectangle, "btnRectangle");
            this.btnRectangle.Name = "btnRectangle";
            this.btnRectangle.UseVisualStyleBackColor = true;
            this.btnRectangle.Click += new System.EventHandler(this.btnRectangle_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnOut2
            // 
            resources.ApplyResources(this.btnOut2, "btnOut2");
            this.btnOut2.Name = "btnOut2";
            this.btnOut2.UseVisualStyleBackColor = true;
            this.btnOut2.Click += new System.EventHandler(this.btnOut2_Click);
            // 
            // btnExport
            // 
            resources.ApplyResources(this.btnExport, "btnExport");
            this.btnExport.Name = "btnExport";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnAuto
            // 
            resources.ApplyResources(this.btnAuto, "btnAuto");
            this.btnAuto.Name = "btnAuto";
            this.btnAuto.UseVisualStyleBackColor = true;
            this.btnAuto.Click += new System.EventHandler(this.btnAuto_Click);
            // 
            // btnMatterport
            // 
            resources.ApplyResources(this.btnMatterport, "btnMatterport");
            this.btnMatterport.Name = "btnMatterport";
            this.btnMatterport.UseVisualStyleBackColor = true;
            this.btnMatterport.Click += new System.EventHandler(this.btnMatterport_Click);
            // 
            // AnpMtpThrowSolidDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ControlBox = false;
            this.Controls.Add(this.btnMatterport);
            this.Controls.Add(this.btnAuto);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnOut2);
            this.Controls.Add(this.btnOut);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnRectangle);
            this.Controls.Add(this.btnPolyLine);
            this.Controls.Add(this.Classify);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_lblTitolo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "AnpMtpThrowSolidDlg";
            this.ShowIcon = false;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox m_txtCloudName;
        private System.Windows.Forms.LinkLabel m_SelectCloud;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button m_btnDrawRegion;
        private System.Windows.Forms.Button Classify;
        private System.Windows.Forms.Button btnPolyLine;
        private System.Windows.Forms.Button btnRectangle;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnOut;
        private System.Windows.Forms.Button btnOut2;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.LinkLabel linkProp;
        private System.Windows.Forms.Button btnAuto;
        private System.Windows.Forms.Button btnMatterport;
    }
}
