namespace Melbelix
{
    partial class AnpMicrosoftImpDlg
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Button m_btnGo;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpMicrosoftImpDlg));
            this.button1 = new System.Windows.Forms.Button();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_mnuModify = new System.Windows.Forms.ToolStripMenuItem();
            this.m_pnlSearch = new System.Windows.Forms.Panel();
            this.m_txtLocation = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.m_pnlLeft = new System.Windows.Forms.Panel();
            this.m_txtDescription = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_ckUTM = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_cElevation = new System.Windows.Forms.NumericUpDown();
            this.m_cBtnAssignCoords = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.m_ckTriangle = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_ckImageExp = new System.Windows.Forms.CheckBox();
            this.m_numCamp = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.m_pnlGoogle = new System.Windows.Forms.Panel();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.m_cWebBrowserGe = new Microsoft.Web.WebView2.WinForms.WebView2();
            m_btnGo = new System.Windows.Forms.Button();
            this.contextMenuStrip1.SuspendLayout();
            this.m_pnlSearch.SuspendLayout();
            this.m_pnlLeft.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cElevation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCamp)).BeginInit();
            this.m_pnlGoogle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cWebBrowserGe)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnGo
            // 
            resources.ApplyResources(m_btnGo, "m_btnGo");
            m_btnGo.BackColor = System.Drawing.Color.DarkRed;
            m_btnGo.ForeColor = System.Drawing.Color.White;
            m_btnGo.Name = "m_btnGo";
            m_btnGo.UseVisualStyleBackColor = false;
            m_btnGo.Click += new System.EventHandler(this.m_btnGo_Click);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.BackColor = System.Drawing.Color.DarkGray;
            this.button1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(129)))), ((int)(((byte)(177)))));
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuModify});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // m_mnuModify
            // 
            this.m_mnuModify.Name = "m_mnuModify";
            resources.ApplyResources(this.m_mnuModify, "m_mnuModify");
            // 
            // m_pnlSearch
            // 
            resources.ApplyResources(this.m_pnlSearch, "m_pnlSearch");
            this.m_pnlSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_pnlSearch.Controls.Add(this.button1);
            this.m_pnlSearch.Controls.Add(this.m_txtLocation);
            this.m_pnlSearch.Controls.Add(m_btnGo);
            this.m_pnlSearch.Controls.Add(this.label8);
            this.m_pnlSearch.Controls.Add(this.label4);
            this.m_pnlSearch.Name = "m_pnlSearch";
            // 
            // m_txtLocation
            // 
            resources.ApplyResources(this.m_txtLocation, "m_txtLocation");
            this.m_txtLocation.Name = "m_txtLocation";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.ForeColor = System.Drawing.Color.DimGray;
            this.label8.Name = "label8";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label4.Name = "label4";
            // 
            // m_pnlLeft
            // 
            resources.ApplyResources(this.m_pnlLeft, "m_pnlLeft");
            this.m_pnlLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_pnlLeft.Controls.Add(this.m_txtDescription);
            this.m_pnlLeft.Controls.Add(this.groupBox1);
            this.m_pnlLeft.Controls.Add(this.label5);
            this.m_pnlLeft.Name = "m_pnlLeft";
            this.m_pnlLeft.MouseEnter += new System.EventHandler(this.m_pnlLeft_MouseEnter);
            // 
            // m_txtDescription
            // 
            resources.ApplyResources(this.m_txtDescription, "m_txtDescription");
            this.m_txtDescription.BackColor = System.Drawing.Color.Transparent;
            this.m_txtDescription.ForeColor = System.Drawing.Color.DimGray;
            this.m_txtDescription.Name = "m_txtDescription";
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.m_ckUTM);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.m_cElevation);
            this.groupBox1.Controls.Add(this.m_cBtnAssignCoords);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.m_ckTriangle);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.m_ckImageExp);
            this.groupBox1.Controls.Add(this.m_numCamp);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_ckUTM
            // 
            this.m_ckUTM.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.m_ckUTM, "m_ckUTM");
            this.m_ckUTM.Name = "m_ckUTM";
            this.m_ckUTM.UseVisualStyleBackColor = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label3.Name = "label3";
            // 
            // m_cElevation
            // 
            this.m_cElevation.DecimalPlaces = 2;
            resources.ApplyResources(this.m_cElevation, "m_cElevation");
            this.m_cElevation.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_cElevation.Name = "m_cElevation";
            this.m_cElevation.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // m_cBtnAssignCoords
            // 
            this.m_cBtnAssignCoords.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_cBtnAssignCoords.DialogResult = System.Windows.Forms.DialogResult.None;
            resources.ApplyResources(this.m_cBtnAssignCoords, "m_cBtnAssignCoords");
            this.m_cBtnAssignCoords.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(129)))), ((int)(((byte)(177)))));
            this.m_cBtnAssignCoords.Name = "m_cBtnAssignCoords";
            this.m_cBtnAssignCoords.UseVisualStyleBackColor = true;
            this.m_cBtnAssignCoords.Click += new System.EventHandler(this.m_btnExport_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // m_ckTriangle
            // 
            resources.ApplyResources(this.m_ckTriangle, "m_ckTriangle");
            this.m_ckTriangle.BackColor = System.Drawing.Color.Transparent;
            this.m_ckTriangle.Checked = true;
            this.m_ckTriangle.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckTriangle.Name = "m_ckTriangle";
            this.m_ckTriangle.UseVisualStyleBackColor = false;
            this.m_ckTriangle.CheckedChanged += new System.EventHandler(this.m_ckTriangle_CheckedChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label2.Name = "label2";
            // 
            // m_ckImageExp
            // 
            resources.ApplyResources(this.m_ckImageExp, "m_ckImageExp");
            this.m_ckImageExp.BackColor = System.Drawing.Color.Transparent;
            this.m_ckImageExp.Checked = true;
            this.m_ckImageExp.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckImageExp.Name = "m_ckImageExp";
            this.m_ckImageExp.UseVisualStyleBackColor = false;
            // 
            // m_numCamp
            // 
            resources.ApplyResources(this.m_numCamp, "m_numCamp");
            this.m_numCamp.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_numCamp.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.m_numCamp.Name = "m_numCamp";
            this.m_numCamp.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.ForeColor = System.Drawing.Color.DimGray;
            this.label5.Name = "label5";
            // 
            // m_pnlGoogle
            // 
            resources.ApplyResources(this.m_pnlGoogle, "m_pnlGoogle");
            this.m_pnlGoogle.BackColor = System.Drawing.Color.Gainsboro;
            this.m_pnlGoogle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_pnlGoogle.Controls.Add(this.m_cWebBrowserGe);
            this.m_pnlGoogle.Name = "m_pnlGoogle";
            // 
            // saveFileDialog1
            // 
            resources.ApplyResources(this.saveFileDialog1, "saveFileDialog1");
            // 
            // m_cWebBrowserGe
            // 
            this.m_cWebBrowserGe.AllowExternalDrop = true;
            this.m_cWebBrowserGe.CreationProperties = null;
            this.m_cWebBrowserGe.DefaultBackgroundColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_cWebBrowserGe, "m_cWebBrowserGe");
            this.m_cWebBrowserGe.Name = "m_cWebBrowserGe";
            this.m_cWebBrowserGe.ZoomFactor = 1D;
            // 
            // AnpMicrosoftImpDlg
            // 
            this.AcceptButton = m_btnGo;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_pnlSearch);
            this.Controls.Add(this.m_pnlLeft);
            this.Controls.Add(this.m_pnlGoogle);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpMicrosoftImpDlg";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AnpGoogleEarthImpDlg_FormClosed);
            this.Load += new System.EventHandler(this.AnGetPointsDlg_Load);
            this.MouseEnter += new System.EventHandler(this.AnpGoogleEarthDlg_MouseEnter);
            this.contextMenuStrip1.ResumeLayout(false);
            this.m_pnlSearch.ResumeLayout(false);
            this.m_pnlSearch.PerformLayout();
            this.m_pnlLeft.ResumeLayout(false);
            this.m_pnlLeft.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cElevation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCamp)).EndInit();
            this.m_pnlGoogle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_cWebBrowserGe)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel m_pnlGoogle;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem m_mnuModify;
        private System.Windows.Forms.Panel m_pnlLeft;
        private System.Windows.Forms.Panel m_pnlSearch;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown m_numCamp;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox m_ckTriangle;
        private System.Windows.Forms.CheckBox m_ckImageExp;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox m_txtLocation;
        private System.Windows.Forms.Label m_txtDescription;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button m_cBtnAssignCoords;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown m_cElevation;
        private System.Windows.Forms.CheckBox m_ckUTM;
        private Microsoft.Web.WebView2.WinForms.WebView2 m_cWebBrowserGe;
    }
}
