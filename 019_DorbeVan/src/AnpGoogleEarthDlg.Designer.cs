namespace DorbeVan
{
    partial class AnpGoogleEarthDlg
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpGoogleEarthDlg));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.opzioniToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuStatusBar = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuGrid = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuAtmosph = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuNavigation = new System.Windows.Forms.ToolStripMenuItem();
            this.layersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuTerr = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuRoad = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuBuild = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuBorder = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_mnuModify = new System.Windows.Forms.ToolStripMenuItem();
            this.m_pnlSearch = new System.Windows.Forms.Panel();
            this.m_cBtnVai = new System.Windows.Forms.Button();
            this.m_txtLocation = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.m_pnlLeft = new System.Windows.Forms.Panel();
            this.m_NumLong = new System.Windows.Forms.NumericUpDown();
            this.m_NumLat = new System.Windows.Forms.NumericUpDown();
            this.button1 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.m_cTxtLong = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_cTxtLat = new System.Windows.Forms.TextBox();
            this.m_txtDescription = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.m_pnlGoogle = new System.Windows.Forms.Panel();
            this.m_cWebBrowserGe = new System.Windows.Forms.WebBrowser();
            this.menuStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.m_pnlSearch.SuspendLayout();
            this.m_pnlLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumLong)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumLat)).BeginInit();
            this.m_pnlGoogle.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.opzioniToolStripMenuItem,
            this.layersToolStripMenuItem});
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // opzioniToolStripMenuItem
            // 
            this.opzioniToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuStatusBar,
            this.m_mnuGrid,
            this.m_mnuAtmosph,
            this.m_mnuNavigation});
            this.opzioniToolStripMenuItem.Name = "opzioniToolStripMenuItem";
            resources.ApplyResources(this.opzioniToolStripMenuItem, "opzioniToolStripMenuItem");
            // 
            // m_mnuStatusBar
            // 
            this.m_mnuStatusBar.Checked = true;
            this.m_mnuStatusBar.CheckOnClick = true;
            this.m_mnuStatusBar.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_mnuStatusBar.Name = "m_mnuStatusBar";
            resources.ApplyResources(this.m_mnuStatusBar, "m_mnuStatusBar");
            this.m_mnuStatusBar.CheckStateChanged += new System.EventHandler(this.m_mnuStatusBar_CheckStateChanged);
            // 
            // m_mnuGrid
            // 
            this.m_mnuGrid.CheckOnClick = true;
            this.m_mnuGrid.Name = "m_mnuGrid";
            resources.ApplyResources(this.m_mnuGrid, "m_mnuGrid");
            this.m_mnuGrid.CheckStateChanged += new System.EventHandler(this.m_mnuGrid_CheckStateChanged);
            // 
            // m_mnuAtmosph
            // 
            this.m_mnuAtmosph.Checked = true;
            this.m_mnuAtmosph.CheckOnClick = true;
            this.m_mnuAtmosph.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_mnuAtmosph.Name = "m_mnuAtmosph";
            resources.ApplyResources(this.m_mnuAtmosph, "m_mnuAtmosph");
            this.m_mnuAtmosph.CheckStateChanged += new System.EventHandler(this.m_mnuAtmosph_CheckStateChanged);
            // 
            // m_mnuNavigation
            // 
            this.m_mnuNavigation.Checked = true;
            this.m_mnuNavigation.CheckOnClick = true;
            this.m_mnuNavigation.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_mnuNavigation.Name = "m_mnuNavigation";
            resources.ApplyResources(this.m_mnuNavigation, "m_mnuNavigation");
            this.m_mnuNavigation.CheckStateChanged += new System.EventHandler(this.m_mnuNavigation_CheckStateChanged);
            // 
            // layersToolStripMenuItem
            // 
            this.layersToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuTerr,
            this.m_mnuRoad,
            this.m_mnuBuild,
            this.m_mnuBorder});
            this.layersToolStripMenuItem.Name = "layersToolStripMenuItem";
            resources.ApplyResources(this.layersToolStripMenuItem, "layersToolStripMenuItem");
            // 
            // m_mnuTerr
            // 
            this.m_mnuTerr.Checked = true;
            this.m_mnuTerr.CheckOnClick = true;
            this.m_mnuTerr.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_mnuTerr.Name = "m_mnuTerr";
            resources.ApplyResources(this.m_mnuTerr, "m_mnuTerr");
            this.m_mnuTerr.CheckStateChanged += new System.EventHandler(this.m_mnuTerr_CheckStateChanged);
            // 
            // m_mnuRoad
            // 
            this.m_mnuRoad.Checked = true;
            this.m_mnuRoad.CheckOnClick = true;
            this.m_mnuRoad.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_mnuRoad.Name = "m_mnuRoad";
            resources.ApplyResources(this.m_mnuRoad, "m_mnuRoad");
            this.m_mnuRoad.CheckStateChanged += new System.EventHandler(this.m_mnuRoad_CheckStateChanged);
            // 
            // m_mnuBuild
            // 
            this.m_mnuBuild.CheckOnClick = true;
            this.m_mnuBuild.Name = "m_mnuBuild";
            resources.ApplyResources(this.m_mnuBuild, "m_mnuBuild");
            this.m_mnuBuild.CheckStateChanged += new System.EventHandler(this.m_mnuBuild_CheckStateChanged);
            // 
            // m_mnuBorder
            // 
            this.m_mnuBorder.Checked = true;
            this.m_mnuBorder.CheckOnClick = true;
            this.m_mnuBorder.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_mnuBorder.Name = "m_mnuBorder";
            resources.ApplyResources(this.m_mnuBorder, "m_mnuBorder");
            this.m_mnuBorder.CheckStateChanged += new System.EventHandler(this.m_mnuBorder_CheckStateChanged);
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
            this.m_pnlSearch.Controls.Add(this.m_cBtnVai);
            this.m_pnlSearch.Controls.Add(this.m_txtLocation);
            this.m_pnlSearch.Controls.Add(this.label8);
            this.m_pnlSearch.Controls.Add(this.label4);
            this.m_pnlSearch.Name = "m_pnlSearch";
            // 
            // m_cBtnVai
            // 
            resources.ApplyResources(this.m_cBtnVai, "m_cBtnVai");
            this.m_cBtnVai.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.m_cBtnVai.Name = "m_cBtnVai";
            this.m_cBtnVai.UseVisualStyleBackColor = true;
            this.m_cBtnVai.Click += new System.EventHandler(this.m_cBtnVai_Click);
            // 
            // m_txtLocation
            // 
            resources.ApplyResources(this.m_txtLocation, "m_txtLocation");
            this.m_txtLocation.Name = "m_txtLocation";
            this.m_txtLocation.TextChanged += new System.EventHandler(this.m_txtLocation_TextChanged);
            this.m_txtLocation.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_txtLocation_KeyUp_1);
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
            this.m_pnlLeft.Controls.Add(this.m_NumLong);
            this.m_pnlLeft.Controls.Add(this.m_NumLat);
            this.m_pnlLeft.Controls.Add(this.button1);
            this.m_pnlLeft.Controls.Add(this.label2);
            this.m_pnlLeft.Controls.Add(this.m_cTxtLong);
            this.m_pnlLeft.Controls.Add(this.label1);
            this.m_pnlLeft.Controls.Add(this.m_cTxtLat);
            this.m_pnlLeft.Controls.Add(this.m_txtDescription);
            this.m_pnlLeft.Controls.Add(this.label5);
            this.m_pnlLeft.Name = "m_pnlLeft";
            this.m_pnlLeft.MouseEnter += new System.EventHandler(this.m_pnlLeft_MouseEnter);
            // 
            // m_NumLong
            // 
            this.m_NumLong.DecimalPlaces = 10;
            resources.ApplyResources(this.m_NumLong, "m_NumLong");
            this.m_NumLong.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.m_NumLong.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.m_NumLong.Name = "m_NumLong";
            this.m_NumLong.ValueChanged += new System.EventHandler(this.m_NumLong_ValueChanged);
            // 
            // m_NumLat
            // 
            this.m_NumLat.DecimalPlaces = 10;
            resources.ApplyResources(this.m_NumLat, "m_NumLat");
            this.m_NumLat.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.m_NumLat.Minimum = new decimal(new int[] {
            90,
            0,
            0,
            -2147483648});
            this.m_NumLat.Name = "m_NumLat";
            this.m_NumLat.ValueChanged += new System.EventHandler(this.m_NumLat_ValueChanged);
            // 
            // button1
            // 
            this.button1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.button1, "button1");
            this.button1.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_cTxtLong
            // 
            resources.ApplyResources(this.m_cTxtLong, "m_cTxtLong");
            this.m_cTxtLong.Name = "m_cTxtLong";
            this.m_cTxtLong.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_cTxtLat
            // 
            resources.ApplyResources(this.m_cTxtLat, "m_cTxtLat");
            this.m_cTxtLat.Name = "m_cTxtLat";
            this.m_cTxtLat.ReadOnly = true;
            // 
            // m_txtDescription
            // 
            resources.ApplyResources(this.m_txtDescription, "m_txtDescription");
            this.m_txtDescription.BackColor = System.Drawing.Color.Transparent;
            this.m_txtDescription.ForeColor = System.Drawing.Color.DimGray;
            this.m_txtDescription.Name = "m_txtDescription";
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
            // m_cWebBrowserGe
            // 
            resources.ApplyResources(this.m_cWebBrowserGe, "m_cWebBrowserGe");
            this.m_cWebBrowserGe.MinimumSize = new System.Drawing.Size(20, 20);
            this.m_cWebBrowserGe.Name = "m_cWebBrowserGe";
            this.m_cWebBrowserGe.ScrollBarsEnabled = false;
            this.m_cWebBrowserGe.Url = new System.Uri("", System.UriKind.Relative);
            // 
            // AnpGoogleEarthDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_pnlSearch);
            this.Controls.Add(this.m_pnlLeft);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.m_pnlGoogle);
            this.MainMenuStrip = this.menuStrip1;
            this.MinimizeBox = false;
            this.Name = "AnpGoogleEarthDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.AnGetPointsDlg_Load);
            this.MouseEnter += new System.EventHandler(this.AnpGoogleEarthDlg_MouseEnter);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.m_pnlSearch.ResumeLayout(false);
            this.m_pnlSearch.PerformLayout();
            this.m_pnlLeft.ResumeLayout(false);
            this.m_pnlLeft.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumLong)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumLat)).EndInit();
            this.m_pnlGoogle.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Panel m_pnlGoogle;
        private System.Windows.Forms.WebBrowser m_cWebBrowserGe;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem opzioniToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem layersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_mnuStatusBar;
        private System.Windows.Forms.ToolStripMenuItem m_mnuGrid;
        private System.Windows.Forms.ToolStripMenuItem m_mnuAtmosph;
        private System.Windows.Forms.ToolStripMenuItem m_mnuNavigation;
        private System.Windows.Forms.ToolStripMenuItem m_mnuTerr;
        private System.Windows.Forms.ToolStripMenuItem m_mnuRoad;
        private System.Windows.Forms.ToolStripMenuItem m_mnuBuild;
        private System.Windows.Forms.ToolStripMenuItem m_mnuBorder;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem m_mnuModify;
        private System.Windows.Forms.Panel m_pnlLeft;
        private System.Windows.Forms.Panel m_pnlSearch;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox m_txtLocation;
        private System.Windows.Forms.Label m_txtDescription;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button m_cBtnVai;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox m_cTxtLong;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_cTxtLat;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.NumericUpDown m_NumLat;
        private System.Windows.Forms.NumericUpDown m_NumLong;
    }
}
