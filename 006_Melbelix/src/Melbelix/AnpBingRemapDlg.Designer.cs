namespace Melbelix
{
    partial class AnpBingRemapDlg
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpBingRemapDlg));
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
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.m_txtDescription = new System.Windows.Forms.Label();
            this.m_gbRicercaPf = new System.Windows.Forms.GroupBox();
            this.m_cListViewPF = new System.Windows.Forms.ListView();
            this.m_cColNomeEntita = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_cLblPfFound = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.m_cTxtCod = new System.Windows.Forms.TextBox();
            this.m_cTxtAlleg = new System.Windows.Forms.TextBox();
            this.m_cTxtFoglio = new System.Windows.Forms.TextBox();
            this.m_cTxtPf = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_cBtnAssignCoords = new System.Windows.Forms.Button();
            this.m_NumLat = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.m_NumLong = new System.Windows.Forms.NumericUpDown();
            this.m_cTxtLat = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_cTxtLong = new System.Windows.Forms.TextBox();
            this.m_pnlGoogle = new System.Windows.Forms.Panel();
            this.menuStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.m_pnlSearch.SuspendLayout();
            this.m_pnlLeft.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.m_gbRicercaPf.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumLat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumLong)).BeginInit();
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
            this.m_cBtnVai.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(129)))), ((int)(((byte)(177)))));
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
            this.m_pnlLeft.Controls.Add(this.groupBox2);
            this.m_pnlLeft.Controls.Add(this.m_gbRicercaPf);
            this.m_pnlLeft.Controls.Add(this.groupBox1);
            this.m_pnlLeft.Name = "m_pnlLeft";
            this.m_pnlLeft.MouseEnter += new System.EventHandler(this.m_pnlLeft_MouseEnter);
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.m_txtDescription);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.ForeColor = System.Drawing.Color.DimGray;
            this.label5.Name = "label5";
            // 
            // m_txtDescription
            // 
            resources.ApplyResources(this.m_txtDescription, "m_txtDescription");
            this.m_txtDescription.BackColor = System.Drawing.Color.Transparent;
            this.m_txtDescription.ForeColor = System.Drawing.Color.DimGray;
            this.m_txtDescription.Name = "m_txtDescription";
            // 
            // m_gbRicercaPf
            // 
            this.m_gbRicercaPf.Controls.Add(this.m_cListViewPF);
            this.m_gbRicercaPf.Controls.Add(this.m_cLblPfFound);
            this.m_gbRicercaPf.Controls.Add(this.button1);
            this.m_gbRicercaPf.Controls.Add(this.m_cTxtCod);
            this.m_gbRicercaPf.Controls.Add(this.m_cTxtAlleg);
            this.m_gbRicercaPf.Controls.Add(this.m_cTxtFoglio);
            this.m_gbRicercaPf.Controls.Add(this.m_cTxtPf);
            this.m_gbRicercaPf.Controls.Add(this.label9);
            this.m_gbRicercaPf.Controls.Add(this.label7);
            this.m_gbRicercaPf.Controls.Add(this.label6);
            this.m_gbRicercaPf.Controls.Add(this.label3);
            resources.ApplyResources(this.m_gbRicercaPf, "m_gbRicercaPf");
            this.m_gbRicercaPf.Name = "m_gbRicercaPf";
            this.m_gbRicercaPf.TabStop = false;
            // 
            // m_cListViewPF
            // 
            this.m_cListViewPF.BackColor = System.Drawing.Color.White;
            this.m_cListViewPF.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_cColNomeEntita});
            resources.ApplyResources(this.m_cListViewPF, "m_cListViewPF");
            this.m_cListViewPF.ForeColor = System.Drawing.Color.DimGray;
            this.m_cListViewPF.FullRowSelect = true;
            this.m_cListViewPF.GridLines = true;
            this.m_cListViewPF.HideSelection = false;
            this.m_cListViewPF.MultiSelect = false;
            this.m_cListViewPF.Name = "m_cListViewPF";
            this.m_cListViewPF.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_cListViewPF.UseCompatibleStateImageBehavior = false;
            this.m_cListViewPF.View = System.Windows.Forms.View.Details;
            this.m_cListViewPF.SelectedIndexChanged += new System.EventHandler(this.m_cListViewPF_SelectedIndexChanged);
            // 
            // m_cColNomeEntita
            // 
            resources.ApplyResources(this.m_cColNomeEntita, "m_cColNomeEntita");
            // 
            // m_cLblPfFound
            // 
            resources.ApplyResources(this.m_cLblPfFound, "m_cLblPfFound");
            this.m_cLblPfFound.Name = "m_cLblPfFound";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(129)))), ((int)(((byte)(177)))));
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click_1);
            // 
            // m_cTxtCod
            // 
            resources.ApplyResources(this.m_cTxtCod, "m_cTxtCod");
            this.m_cTxtCod.Name = "m_cTxtCod";
            // 
            // m_cTxtAlleg
            // 
            resources.ApplyResources(this.m_cTxtAlleg, "m_cTxtAlleg");
            this.m_cTxtAlleg.Name = "m_cTxtAlleg";
            // 
            // m_cTxtFoglio
            // 
            resources.ApplyResources(this.m_cTxtFoglio, "m_cTxtFoglio");
            this.m_cTxtFoglio.Name = "m_cTxtFoglio";
            // 
            // m_cTxtPf
            // 
            resources.ApplyResources(this.m_cTxtPf, "m_cTxtPf");
            this.m_cTxtPf.Name = "m_cTxtPf";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_cBtnAssignCoords);
            this.groupBox1.Controls.Add(this.m_NumLat);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.m_NumLong);
            this.groupBox1.Controls.Add(this.m_cTxtLat);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.m_cTxtLong);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_cBtnAssignCoords
            // 
            this.m_cBtnAssignCoords.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_cBtnAssignCoords.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.m_cBtnAssignCoords, "m_cBtnAssignCoords");
            this.m_cBtnAssignCoords.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(129)))), ((int)(((byte)(177)))));
            this.m_cBtnAssignCoords.Name = "m_cBtnAssignCoords";
            this.m_cBtnAssignCoords.UseVisualStyleBackColor = true;
            this.m_cBtnAssignCoords.Click += new System.EventHandler(this.button1_Click);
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
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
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
            // m_cTxtLat
            // 
            resources.ApplyResources(this.m_cTxtLat, "m_cTxtLat");
            this.m_cTxtLat.Name = "m_cTxtLat";
            this.m_cTxtLat.ReadOnly = true;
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
            // m_pnlGoogle
            // 
            resources.ApplyResources(this.m_pnlGoogle, "m_pnlGoogle");
            this.m_pnlGoogle.BackColor = System.Drawing.Color.Gainsboro;
            this.m_pnlGoogle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_pnlGoogle.Name = "m_pnlGoogle";
            // 
            // AnpBingRemapDlg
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
            this.Name = "AnpBingRemapDlg";
            this.ShowIcon = false;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AnpGoogleEarthRemapDlg_FormClosed);
            this.Load += new System.EventHandler(this.AnGetPointsDlg_Load);
            this.MouseEnter += new System.EventHandler(this.AnpGoogleEarthDlg_MouseEnter);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.m_pnlSearch.ResumeLayout(false);
            this.m_pnlSearch.PerformLayout();
            this.m_pnlLeft.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.m_gbRicercaPf.ResumeLayout(false);
            this.m_gbRicercaPf.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumLat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumLong)).EndInit();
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
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox m_txtLocation;
        private System.Windows.Forms.Label m_txtDescription;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button m_cBtnVai;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox m_cTxtLong;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox m_cTxtLat;
        public System.Windows.Forms.Button m_cBtnAssignCoords;
        public System.Windows.Forms.NumericUpDown m_NumLat;
        public System.Windows.Forms.NumericUpDown m_NumLong;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox m_gbRicercaPf;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox m_cTxtCod;
        private System.Windows.Forms.TextBox m_cTxtAlleg;
        private System.Windows.Forms.TextBox m_cTxtFoglio;
        private System.Windows.Forms.TextBox m_cTxtPf;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label m_cLblPfFound;
        private System.Windows.Forms.ListView m_cListViewPF;
        private System.Windows.Forms.ColumnHeader m_cColNomeEntita;
        private System.Windows.Forms.GroupBox groupBox2;
    }
}
