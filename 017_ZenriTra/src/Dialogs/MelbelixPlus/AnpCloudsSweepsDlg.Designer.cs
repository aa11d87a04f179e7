namespace ZenriTra.Dialogs.MelbelixPlus
{
    partial class AnpCloudsSweepsDlg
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpCloudsSweepsDlg));
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_cGrid = new System.Windows.Forms.DataGridView();
            this.m_btnActiveFormPolygon = new System.Windows.Forms.Button();
            this.m_txtSearch = new System.Windows.Forms.TextBox();
            this.m_btnSearch = new System.Windows.Forms.Button();
            this.m_btnBrowser = new System.Windows.Forms.Button();
            this.m_txtPrjPath = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_btnOpenFolder = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_btnPickSweep = new System.Windows.Forms.Button();
            this.m_btnHelp = new System.Windows.Forms.Button();
            this.webView21 = new Microsoft.Web.WebView2.WinForms.WebView2();
            this.loadingpanel = new System.Windows.Forms.Panel();
            this.m_lblLoading = new System.Windows.Forms.Label();
            this.m_btnHideAll = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_cGrid)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.webView21)).BeginInit();
            this.loadingpanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Location = new System.Drawing.Point(289, 436);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(91, 32);
            this.m_btnCancel.TabIndex = 1;
            this.m_btnCancel.Text = "Close";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_cGrid
            // 
            this.m_cGrid.AllowUserToAddRows = false;
            this.m_cGrid.AllowUserToDeleteRows = false;
            this.m_cGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_cGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_cGrid.Location = new System.Drawing.Point(6, 48);
            this.m_cGrid.Name = "m_cGrid";
            this.m_cGrid.Size = new System.Drawing.Size(350, 275);
            this.m_cGrid.TabIndex = 4;
            this.m_cGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_cGrid_CellClick);
            this.m_cGrid.RowHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.m_cGrid_RowHeaderMouseClick);
            // 
            // m_btnActiveFormPolygon
            // 
            this.m_btnActiveFormPolygon.Location = new System.Drawing.Point(158, 17);
            this.m_btnActiveFormPolygon.Name = "m_btnActiveFormPolygon";
            this.m_btnActiveFormPolygon.Size = new System.Drawing.Size(96, 26);
            this.m_btnActiveFormPolygon.TabIndex = 5;
            this.m_btnActiveFormPolygon.Text = "Pick Zone";
            this.m_btnActiveFormPolygon.UseVisualStyleBackColor = true;
            this.m_btnActiveFormPolygon.Click += new System.EventHandler(this.m_btnActiveFormPolygon_Click);
            // 
            // m_txtSearch
            // 
            this.m_txtSearch.Location = new System.Drawing.Point(9, 18);
            this.m_txtSearch.Name = "m_txtSearch";
            this.m_txtSearch.Size = new System.Drawing.Size(100, 25);
            this.m_txtSearch.TabIndex = 0;
            this.m_txtSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_txtSearch_KeyDown);
            // 
            // m_btnSearch
            // 
            this.m_btnSearch.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_btnSearch.Image = ((System.Drawing.Image)(resources.GetObject("m_btnSearch.Image")));
            this.m_btnSearch.Location = new System.Drawing.Point(115, 17);
            this.m_btnSearch.Name = "m_btnSearch";
            this.m_btnSearch.Size = new System.Drawing.Size(31, 26);
            this.m_btnSearch.TabIndex = 8;
            this.m_btnSearch.UseVisualStyleBackColor = true;
            this.m_btnSearch.Click += new System.EventHandler(this.m_btnSearch_Click);
            // 
            // m_btnBrowser
            // 
            this.m_btnBrowser.Location = new System.Drawing.Point(6, 24);
            this.m_btnBrowser.Name = "m_btnBrowser";
            this.m_btnBrowser.Size = new System.Drawing.Size(103, 25);
            this.m_btnBrowser.TabIndex = 9;
            this.m_btnBrowser.Text = "Open Project";
            this.m_btnBrowser.UseVisualStyleBackColor = true;
            this.m_btnBrowser.Click += new System.EventHandler(this.m_btnBrowser_Click);
            // 
            // m_txtPrjPath
            // 
            this.m_txtPrjPath.Location = new System.Drawing.Point(115, 24);
            this.m_txtPrjPath.Name = "m_txtPrjPath";
            this.m_txtPrjPath.ReadOnly = true;
            this.m_txtPrjPath.Size = new System.Drawing.Size(204, 25);
            this.m_txtPrjPath.TabIndex = 10;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_btnOpenFolder);
            this.groupBox1.Controls.Add(this.m_btnBrowser);
            this.groupBox1.Controls.Add(this.m_txtPrjPath);
            this.groupBox1.Location = new System.Drawing.Point(12, 1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(368, 62);
            this.groupBox1.TabIndex = 11;
            this.groupBox1.TabStop = false;
            // 
            // m_btnOpenFolder
            // 
            this.m_btnOpenFolder.Location = new System.Drawing.Point(325, 23);
            this.m_btnOpenFolder.Name = "m_btnOpenFolder";
            this.m_btnOpenFolder.Size = new System.Drawing.Size(37, 26);
            this.m_btnOpenFolder.TabIndex = 11;
            this.m_btnOpenFolder.Text = ">>";
            this.m_btnOpenFolder.UseVisualStyleBackColor = true;
            this.m_btnOpenFolder.Click += new System.EventHandler(this.m_btnOpenFolder_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_btnPickSweep);
            this.groupBox2.Controls.Add(this.m_cGrid);
            this.groupBox2.Controls.Add(this.m_txtSearch);
            this.groupBox2.Controls.Add(this.m_btnActiveFormPolygon);
            this.groupBox2.Controls.Add(this.m_btnSearch);
            this.groupBox2.Location = new System.Drawing.Point(12, 69);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(368, 329);
            this.groupBox2.TabIndex = 12;
            this.groupBox2.TabStop = false;
            // 
            // m_btnPickSweep
            // 
            this.m_btnPickSweep.Location = new System.Drawing.Point(260, 17);
            this.m_btnPickSweep.Name = "m_btnPickSweep";
            this.m_btnPickSweep.Size = new System.Drawing.Size(96, 26);
            this.m_btnPickSweep.TabIndex = 9;
            this.m_btnPickSweep.Text = "Pick Sweep";
            this.m_btnPickSweep.UseVisualStyleBackColor = true;
            this.m_btnPickSweep.Click += new System.EventHandler(this.m_btnPickSweep_Click);
            // 
            // m_btnHelp
            // 
            this.m_btnHelp.Location = new System.Drawing.Point(12, 436);
            this.m_btnHelp.Name = "m_btnHelp";
            this.m_btnHelp.Size = new System.Drawing.Size(96, 32);
            this.m_btnHelp.TabIndex = 9;
            this.m_btnHelp.Text = "Help";
            this.m_btnHelp.UseVisualStyleBackColor = true;
            this.m_btnHelp.Click += new System.EventHandler(this.m_btnHelp_Click);
            // 
            // webView21
            // 
            this.webView21.AllowExternalDrop = true;
            this.webView21.CreationProperties = null;
            this.webView21.DefaultBackgroundColor = System.Drawing.Color.White;
            this.webView21.Location = new System.Drawing.Point(400, 12);
            this.webView21.Name = "webView21";
            this.webView21.Size = new System.Drawing.Size(665, 386);
            this.webView21.TabIndex = 13;
            this.webView21.ZoomFactor = 1D;
            // 
            // loadingpanel
            // 
            this.loadingpanel.BackColor = System.Drawing.SystemColors.Control;
            this.loadingpanel.Controls.Add(this.m_lblLoading);
            this.loadingpanel.Location = new System.Drawing.Point(400, 12);
            this.loadingpanel.Name = "loadingpanel";
            this.loadingpanel.Size = new System.Drawing.Size(665, 386);
            this.loadingpanel.TabIndex = 14;
            // 
            // m_lblLoading
            // 
            this.m_lblLoading.AutoSize = true;
            this.m_lblLoading.Font = new System.Drawing.Font("Segoe UI Black", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblLoading.ForeColor = System.Drawing.Color.Indigo;
            this.m_lblLoading.Location = new System.Drawing.Point(288, 177);
            this.m_lblLoading.Name = "m_lblLoading";
            this.m_lblLoading.Size = new System.Drawing.Size(105, 25);
            this.m_lblLoading.TabIndex = 0;
            this.m_lblLoading.Text = "Loading...";
            // 
            // m_btnHideAll
            // 
            this.m_btnHideAll.Location = new System.Drawing.Point(12, 404);
            this.m_btnHideAll.Name = "m_btnHideAll";
            this.m_btnHideAll.Size = new System.Drawing.Size(96, 26);
            this.m_btnHideAll.TabIndex = 10;
            this.m_btnHideAll.Text = "Hide all cloud";
            this.m_btnHideAll.UseVisualStyleBackColor = true;
            this.m_btnHideAll.Click += new System.EventHandler(this.m_btnHideAll_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(972, 436);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(91, 32);
            this.button1.TabIndex = 15;
            this.button1.Text = "<< Hide";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // AnpCloudsSweepsDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(1075, 474);
            this.ControlBox = false;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.m_btnHideAll);
            this.Controls.Add(this.loadingpanel);
            this.Controls.Add(this.m_btnHelp);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.webView21);
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "AnpCloudsSweepsDlg";
            this.Text = "Melbelix Project - Cloud sweeps";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AnpCloudsSweepsDlg_FormClosing);
            this.Shown += new System.EventHandler(this.AnpCloudsSweepsDlg_Shown);
            this.VisibleChanged += new System.EventHandler(this.AnpCloudsSweepsDlg_VisibleChanged);
            this.Leave += new System.EventHandler(this.AnpCloudsSweepsDlg_Leave);
            this.MouseLeave += new System.EventHandler(this.AnpCloudsSweepsDlg_MouseLeave);
            ((System.ComponentModel.ISupportInitialize)(this.m_cGrid)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.webView21)).EndInit();
            this.loadingpanel.ResumeLayout(false);
            this.loadingpanel.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.DataGridView m_cGrid;
        private System.Windows.Forms.Button m_btnActiveFormPolygon;
        private System.Windows.Forms.TextBox m_txtSearch;
        private System.Windows.Forms.Button m_btnSearch;
        private System.Windows.Forms.Button m_btnBrowser;
        private System.Windows.Forms.TextBox m_txtPrjPath;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button m_btnHelp;
        private System.Windows.Forms.Button m_btnOpenFolder;
        private System.Windows.Forms.Button m_btnPickSweep;
        private Microsoft.Web.WebView2.WinForms.WebView2 webView21;
        private System.Windows.Forms.Panel loadingpanel;
        private System.Windows.Forms.Label m_lblLoading;
        private System.Windows.Forms.Button m_btnHideAll;
        private System.Windows.Forms.Button button1;
    }
}
