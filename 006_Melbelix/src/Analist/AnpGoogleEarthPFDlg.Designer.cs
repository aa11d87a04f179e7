namespace Analist
{
    partial class AnpGoogleEarthPFDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpGoogleEarthPFDlg));
            this.button1 = new System.Windows.Forms.Button();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fIleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuSaveImage = new System.Windows.Forms.ToolStripMenuItem();
            this.esciToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.opzioniToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuStatusBar = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuGrid = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuAtmosph = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuNavigation = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuItenScale = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomPianoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.layersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuTerr = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuRoad = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuBuild = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuBorder = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_mnuModify = new System.Windows.Forms.ToolStripMenuItem();
            this.m_pnlSearch = new System.Windows.Forms.Panel();
            this.m_txtRadius = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.m_txtLocation = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.m_pnlLeft = new System.Windows.Forms.Panel();
            this.m_cListViewPF = new System.Windows.Forms.ListView();
            this.comune = new System.Windows.Forms.ColumnHeader();
            this.foglio = new System.Windows.Forms.ColumnHeader();
            this.pf = new System.Windows.Forms.ColumnHeader();
            this.m_pnlGoogle = new System.Windows.Forms.Panel();
            this.m_cWebBrowserGe = new System.Windows.Forms.WebBrowser();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.menuStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.m_pnlSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtRadius)).BeginInit();
            this.m_pnlLeft.SuspendLayout();
            this.m_pnlGoogle.SuspendLayout();
            this.SuspendLayout();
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
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fIleToolStripMenuItem,
            this.opzioniToolStripMenuItem,
            this.layersToolStripMenuItem});
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // fIleToolStripMenuItem
            // 
            this.fIleToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuSaveImage,
            this.esciToolStripMenuItem});
            this.fIleToolStripMenuItem.Name = "fIleToolStripMenuItem";
            resources.ApplyResources(this.fIleToolStripMenuItem, "fIleToolStripMenuItem");
            // 
            // m_mnuSaveImage
            // 
            this.m_mnuSaveImage.Name = "m_mnuSaveImage";
            resources.ApplyResources(this.m_mnuSaveImage, "m_mnuSaveImage");
            this.m_mnuSaveImage.Click += new System.EventHandler(this.m_mnuSaveImage_Click);
            // 
            // esciToolStripMenuItem
            // 
            this.esciToolStripMenuItem.Name = "esciToolStripMenuItem";
            resources.ApplyResources(this.esciToolStripMenuItem, "esciToolStripMenuItem");
            this.esciToolStripMenuItem.Click += new System.EventHandler(this.esciToolStripMenuItem_Click);
            // 
            // opzioniToolStripMenuItem
            // 
            this.opzioniToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuStatusBar,
            this.m_mnuGrid,
            this.m_mnuAtmosph,
            this.m_mnuNavigation,
            this.m_mnuItenScale,
            this.zoomPianoToolStripMenuItem});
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
            this.m_mnuGrid.Click += new System.EventHandler(this.m_mnuGrid_Click);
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
            // m_mnuItenScale
            // 
            this.m_mnuItenScale.Checked = true;
            this.m_mnuItenScale.CheckOnClick = true;
            this.m_mnuItenScale.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_mnuItenScale.Name = "m_mnuItenScale";
            resources.ApplyResources(this.m_mnuItenScale, "m_mnuItenScale");
            this.m_mnuItenScale.CheckStateChanged += new System.EventHandler(this.scalaToolStripMenuItem_CheckStateChanged);
            // 
            // zoomPianoToolStripMenuItem
            // 
            this.zoomPianoToolStripMenuItem.Name = "zoomPianoToolStripMenuItem";
            resources.ApplyResources(this.zoomPianoToolStripMenuItem, "zoomPianoToolStripMenuItem");
            this.zoomPianoToolStripMenuItem.Click += new System.EventHandler(this.zoomPianoToolStripMenuItem_Click);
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
            this.m_mnuTerr.CheckOnClick = true;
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
            this.m_pnlSearch.Controls.Add(this.m_txtRadius);
            this.m_pnlSearch.Controls.Add(this.label1);
            this.m_pnlSearch.Controls.Add(this.button1);
            this.m_pnlSearch.Controls.Add(this.m_txtLocation);
            this.m_pnlSearch.Controls.Add(this.label8);
            this.m_pnlSearch.Controls.Add(this.label4);
            this.m_pnlSearch.Name = "m_pnlSearch";
            // 
            // m_txtRadius
            // 
            resources.ApplyResources(this.m_txtRadius, "m_txtRadius");
            this.m_txtRadius.DecimalPlaces = 1;
            this.m_txtRadius.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.m_txtRadius.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_txtRadius.Name = "m_txtRadius";
            this.m_txtRadius.Value = new decimal(new int[] {
            15,
            0,
            0,
            65536});
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label1.Name = "label1";
            // 
            // m_txtLocation
            // 
            resources.ApplyResources(this.m_txtLocation, "m_txtLocation");
            this.m_txtLocation.Name = "m_txtLocation";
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
            this.m_pnlLeft.Controls.Add(this.m_cListViewPF);
            this.m_pnlLeft.Name = "m_pnlLeft";
            this.m_pnlLeft.MouseEnter += new System.EventHandler(this.m_pnlLeft_MouseEnter);
            // 
            // m_cListViewPF
            // 
            this.m_cListViewPF.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.comune,
            this.foglio,
            this.pf});
            resources.ApplyResources(this.m_cListViewPF, "m_cListViewPF");
            this.m_cListViewPF.FullRowSelect = true;
            this.m_cListViewPF.MultiSelect = false;
            this.m_cListViewPF.Name = "m_cListViewPF";
            this.m_cListViewPF.UseCompatibleStateImageBehavior = false;
            this.m_cListViewPF.View = System.Windows.Forms.View.Details;
            this.m_cListViewPF.DoubleClick += new System.EventHandler(this.m_cListViewPF_DoubleClick);
            // 
            // comune
            // 
            resources.ApplyResources(this.comune, "comune");
            // 
            // foglio
            // 
            resources.ApplyResources(this.foglio, "foglio");
            // 
            // pf
            // 
            resources.ApplyResources(this.pf, "pf");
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
            this.m_cWebBrowserGe.Name = "m_cWebBrowserGe";
            this.m_cWebBrowserGe.ScrollBarsEnabled = false;
            // 
            // saveFileDialog1
            // 
            resources.ApplyResources(this.saveFileDialog1, "saveFileDialog1");
            // 
            // AnpGoogleEarthPFDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_pnlSearch);
            this.Controls.Add(this.m_pnlLeft);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.m_pnlGoogle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "AnpGoogleEarthPFDlg";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AnpGoogleEarthImpDlg_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AnpGoogleEarthImpDlg_FormClosed);
            this.Load += new System.EventHandler(this.AnGetPointsDlg_Load);
            this.MouseEnter += new System.EventHandler(this.AnpGoogleEarthDlg_MouseEnter);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.m_pnlSearch.ResumeLayout(false);
            this.m_pnlSearch.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtRadius)).EndInit();
            this.m_pnlLeft.ResumeLayout(false);
            this.m_pnlGoogle.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel m_pnlGoogle;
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
        private System.Windows.Forms.TextBox m_txtLocation;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ToolStripMenuItem fIleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem esciToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_mnuSaveImage;
        private System.Windows.Forms.ToolStripMenuItem m_mnuItenScale;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.WebBrowser m_cWebBrowserGe;
        private System.Windows.Forms.ToolStripMenuItem zoomPianoToolStripMenuItem;
        private System.Windows.Forms.ListView m_cListViewPF;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ColumnHeader pf;
        private System.Windows.Forms.NumericUpDown m_txtRadius;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ColumnHeader comune;
        private System.Windows.Forms.ColumnHeader foglio;
    }
}
