namespace ANTarTreeCtrl
{
    partial class ANCompMovModule
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ANCompMovModule));
            this.EdpGridControl = new DevExpress.XtraGrid.GridControl();
            this.MovGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.BtnLen = new System.Windows.Forms.Button();
            this.BtnArea = new System.Windows.Forms.Button();
            this.BtnEDPMov = new System.Windows.Forms.Button();
            this.MisGridControl = new DevExpress.XtraGrid.GridControl();
            this.MisGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.BtnReport = new System.Windows.Forms.Button();
            this.BtnLoadModule = new System.Windows.Forms.Button();
            this.LayoutPanelMovs = new System.Windows.Forms.TableLayoutPanel();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.BtnBlock = new System.Windows.Forms.Button();
            this.CtxMovMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MenuItemLoadModule = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemSaveModule = new System.Windows.Forms.ToolStripMenuItem();
            this.CtxMnuRule = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.instanceTech = new System.Windows.Forms.ToolStripMenuItem();
            this.subInstSelect = new System.Windows.Forms.ToolStripMenuItem();
            this.subInstLayer = new System.Windows.Forms.ToolStripMenuItem();
            this.linearTec = new System.Windows.Forms.ToolStripMenuItem();
            this.subLinearSelect = new System.Windows.Forms.ToolStripMenuItem();
            this.subLinearLayer = new System.Windows.Forms.ToolStripMenuItem();
            this.areaTech = new System.Windows.Forms.ToolStripMenuItem();
            this.subAreaSelect = new System.Windows.Forms.ToolStripMenuItem();
            this.subAreaLayer = new System.Windows.Forms.ToolStripMenuItem();
            this.minusTech = new System.Windows.Forms.ToolStripMenuItem();
            this.btnPrint = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.EdpGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MovGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MisGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MisGridView)).BeginInit();
            this.LayoutPanelMovs.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.CtxMovMenu.SuspendLayout();
            this.CtxMnuRule.SuspendLayout();
            this.SuspendLayout();
            // 
            // EdpGridControl
            // 
            this.LayoutPanelMovs.SetColumnSpan(this.EdpGridControl, 4);
            this.EdpGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EdpGridControl.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.EdpGridControl.Location = new System.Drawing.Point(4, 3);
            this.EdpGridControl.MainView = this.MovGridView;
            this.EdpGridControl.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.EdpGridControl.Name = "EdpGridControl";
            this.EdpGridControl.Size = new System.Drawing.Size(843, 364);
            this.EdpGridControl.TabIndex = 0;
            this.EdpGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.MovGridView});
            this.EdpGridControl.Click += new System.EventHandler(this.MovGridControl_Click);
            // 
            // MovGridView
            // 
            this.MovGridView.DetailHeight = 404;
            this.MovGridView.GridControl = this.EdpGridControl;
            this.MovGridView.Name = "MovGridView";
            this.MovGridView.OptionsBehavior.Editable = false;
            this.MovGridView.OptionsEditForm.PopupEditFormWidth = 933;
            this.MovGridView.OptionsSelection.MultiSelect = true;
            // 
            // BtnLen
            // 
            this.BtnLen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BtnLen.Enabled = false;
            this.BtnLen.Location = new System.Drawing.Point(4, 3);
            this.BtnLen.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.BtnLen.Name = "BtnLen";
            this.BtnLen.Size = new System.Drawing.Size(96, 33);
            this.BtnLen.TabIndex = 2;
            this.BtnLen.Text = "Tecnica";
            this.BtnLen.UseVisualStyleBackColor = true;
            this.BtnLen.Click += new System.EventHandler(this.BtnLen_Click);
            // 
            // BtnArea
            // 
            this.BtnArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BtnArea.Enabled = false;
            this.BtnArea.Location = new System.Drawing.Point(108, 3);
            this.BtnArea.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.BtnArea.Name = "BtnArea";
            this.BtnArea.Size = new System.Drawing.Size(96, 33);
            this.BtnArea.TabIndex = 3;
            this.BtnArea.Text = "Layer";
            this.BtnArea.UseVisualStyleBackColor = true;
            this.BtnArea.Click += new System.EventHandler(this.BtnArea_Click);
            // 
            // BtnEDPMov
            // 
            this.BtnEDPMov.Location = new System.Drawing.Point(4, 5);
            this.BtnEDPMov.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.BtnEDPMov.Name = "BtnEDPMov";
            this.BtnEDPMov.Size = new System.Drawing.Size(88, 27);
            this.BtnEDPMov.TabIndex = 4;
            this.BtnEDPMov.Text = "EDP";
            this.BtnEDPMov.UseVisualStyleBackColor = true;
            this.BtnEDPMov.Click += new System.EventHandler(this.BtnEDPMov_Click);
            // 
            // MisGridControl
            // 
            this.LayoutPanelMovs.SetColumnSpan(this.MisGridControl, 4);
            this.MisGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MisGridControl.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MisGridControl.Location = new System.Drawing.Point(4, 418);
            this.MisGridControl.MainView = this.MisGridView;
            this.MisGridControl.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MisGridControl.Name = "MisGridControl";
            this.MisGridControl.Size = new System.Drawing.Size(843, 365);
            this.MisGridControl.TabIndex = 6;
            this.MisGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.MisGridView});
            // 
            // MisGridView
            // 
            this.MisGridView.DetailHeight = 404;
            this.MisGridView.GridControl = this.MisGridControl;
            this.MisGridView.Name = "MisGridView";
            this.MisGridView.OptionsEditForm.PopupEditFormWidth = 933;
            // 
            // BtnReport
            // 
            this.BtnReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BtnReport.Enabled = false;
            this.BtnReport.Location = new System.Drawing.Point(316, 3);
            this.BtnReport.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.BtnReport.Name = "BtnReport";
            this.BtnReport.Size = new System.Drawing.Size(98, 33);
            this.BtnReport.TabIndex = 7;
            this.BtnReport.Text = "Report";
            this.BtnReport.UseVisualStyleBackColor = true;
            this.BtnReport.Click += new System.EventHandler(this.BtnReport_Click);
            // 
            // BtnLoadModule
            // 
            this.BtnLoadModule.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnLoadModule.Image = ((System.Drawing.Image)(resources.GetObject("BtnLoadModule.Image")));
            this.BtnLoadModule.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.BtnLoadModule.Location = new System.Drawing.Point(859, 5);
            this.BtnLoadModule.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.BtnLoadModule.Name = "BtnLoadModule";
            this.BtnLoadModule.Size = new System.Drawing.Size(20, 30);
            this.BtnLoadModule.TabIndex = 8;
            this.BtnLoadModule.UseVisualStyleBackColor = true;
            this.BtnLoadModule.Click += new System.EventHandler(this.BtnLoadModule_Click);
            // 
            // LayoutPanelMovs
            // 
            this.LayoutPanelMovs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.LayoutPanelMovs.ColumnCount = 4;
            this.LayoutPanelMovs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 31.727379F));
            this.LayoutPanelMovs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 18.096357F));
            this.LayoutPanelMovs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.LayoutPanelMovs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.LayoutPanelMovs.Controls.Add(this.MisGridControl, 0, 2);
            this.LayoutPanelMovs.Controls.Add(this.EdpGridControl, 0, 0);
            this.LayoutPanelMovs.Controls.Add(this.pnlButtons, 0, 1);
            this.LayoutPanelMovs.Location = new System.Drawing.Point(0, 0);
            this.LayoutPanelMovs.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.LayoutPanelMovs.Name = "LayoutPanelMovs";
            this.LayoutPanelMovs.RowCount = 3;
            this.LayoutPanelMovs.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.LayoutPanelMovs.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.LayoutPanelMovs.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.LayoutPanelMovs.Size = new System.Drawing.Size(851, 786);
            this.LayoutPanelMovs.TabIndex = 10;
            // 
            // pnlButtons
            // 
            this.LayoutPanelMovs.SetColumnSpan(this.pnlButtons, 2);
            this.pnlButtons.Controls.Add(this.tableLayoutPanel1);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlButtons.Location = new System.Drawing.Point(3, 373);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(418, 39);
            this.pnlButtons.TabIndex = 8;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.Controls.Add(this.BtnLen, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.BtnArea, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.BtnReport, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.BtnBlock, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(418, 39);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // BtnBlock
            // 
            this.BtnBlock.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BtnBlock.Enabled = false;
            this.BtnBlock.Location = new System.Drawing.Point(212, 3);
            this.BtnBlock.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.BtnBlock.Name = "BtnBlock";
            this.BtnBlock.Size = new System.Drawing.Size(96, 33);
            this.BtnBlock.TabIndex = 10;
            this.BtnBlock.Text = "Block";
            this.BtnBlock.UseVisualStyleBackColor = true;
            this.BtnBlock.Click += new System.EventHandler(this.BtnBlock_Click);
            // 
            // CtxMovMenu
            // 
            this.CtxMovMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemLoadModule,
            this.MenuItemSaveModule});
            this.CtxMovMenu.Name = "CtxMovMenu";
            this.CtxMovMenu.Size = new System.Drawing.Size(145, 48);
            this.CtxMovMenu.Opening += new System.ComponentModel.CancelEventHandler(this.CtxMovMenu_Opening);
            // 
            // MenuItemLoadModule
            // 
            this.MenuItemLoadModule.Name = "MenuItemLoadModule";
            this.MenuItemLoadModule.Size = new System.Drawing.Size(144, 22);
            this.MenuItemLoadModule.Text = "Load Module";
            this.MenuItemLoadModule.Click += new System.EventHandler(this.MenuItemLoadModule_Click);
            // 
            // MenuItemSaveModule
            // 
            this.MenuItemSaveModule.Name = "MenuItemSaveModule";
            this.MenuItemSaveModule.Size = new System.Drawing.Size(144, 22);
            this.MenuItemSaveModule.Text = "Save Module";
            this.MenuItemSaveModule.Click += new System.EventHandler(this.MenuItemSaveModule_Click);
            // 
            // CtxMnuRule
            // 
            this.CtxMnuRule.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.instanceTech,
            this.linearTec,
            this.areaTech,
            this.minusTech});
            this.CtxMnuRule.Name = "MnuMngr";
            this.CtxMnuRule.Size = new System.Drawing.Size(131, 92);
            // 
            // instanceTech
            // 
            this.instanceTech.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.subInstSelect,
            this.subInstLayer});
            this.instanceTech.Name = "instanceTech";
            this.instanceTech.Size = new System.Drawing.Size(130, 22);
            this.instanceTech.Text = "Instanza";
            // 
            // subInstSelect
            // 
            this.subInstSelect.Name = "subInstSelect";
            this.subInstSelect.Size = new System.Drawing.Size(180, 22);
            this.subInstSelect.Text = "Selezione";
            this.subInstSelect.Click += new System.EventHandler(this.subInstSelect_Click);
            // 
            // subInstLayer
            // 
            this.subInstLayer.Name = "subInstLayer";
            this.subInstLayer.Size = new System.Drawing.Size(180, 22);
            this.subInstLayer.Text = "Layer Corrente";
            this.subInstLayer.Click += new System.EventHandler(this.subInstLayer_Click);
            // 
            // linearTec
            // 
            this.linearTec.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.subLinearSelect,
            this.subLinearLayer});
            this.linearTec.Name = "linearTec";
            this.linearTec.Size = new System.Drawing.Size(130, 22);
            this.linearTec.Text = "Lunghezza";
            // 
            // subLinearSelect
            // 
            this.subLinearSelect.Name = "subLinearSelect";
            this.subLinearSelect.Size = new System.Drawing.Size(180, 22);
            this.subLinearSelect.Text = "Selezione";
            this.subLinearSelect.Click += new System.EventHandler(this.subLinearSelect_Click);
            // 
            // subLinearLayer
            // 
            this.subLinearLayer.Name = "subLinearLayer";
            this.subLinearLayer.Size = new System.Drawing.Size(180, 22);
            this.subLinearLayer.Text = "Layer Corrente";
            this.subLinearLayer.Click += new System.EventHandler(this.subLinearLayer_Click);
            // 
            // areaTech
            // 
            this.areaTech.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.subAreaSelect,
            this.subAreaLayer});
            this.areaTech.Name = "areaTech";
            this.areaTech.Size = new System.Drawing.Size(130, 22);
            this.areaTech.Text = "Area";
            // 
            // subAreaSelect
            // 
            this.subAreaSelect.Name = "subAreaSelect";
            this.subAreaSelect.Size = new System.Drawing.Size(151, 22);
            this.subAreaSelect.Text = "Selezione";
            this.subAreaSelect.Click += new System.EventHandler(this.subAreaSelect_Click);
            // 
            // subAreaLayer
            // 
            this.subAreaLayer.Name = "subAreaLayer";
            this.subAreaLayer.Size = new System.Drawing.Size(151, 22);
            this.subAreaLayer.Text = "Layer Corrente";
            this.subAreaLayer.Click += new System.EventHandler(this.subAreaLayer_Click);
            // 
            // minusTech
            // 
            this.minusTech.Name = "minusTech";
            this.minusTech.Size = new System.Drawing.Size(130, 22);
            this.minusTech.Text = "A Detrarre";
            this.minusTech.Click += new System.EventHandler(this.minusTech_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrint.Image = ((System.Drawing.Image)(resources.GetObject("btnPrint.Image")));
            this.btnPrint.Location = new System.Drawing.Point(855, 41);
            this.btnPrint.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(30, 30);
            this.btnPrint.TabIndex = 11;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // ANCompMovModule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.LayoutPanelMovs);
            this.Controls.Add(this.BtnLoadModule);
            this.Controls.Add(this.BtnEDPMov);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "ANCompMovModule";
            this.Size = new System.Drawing.Size(886, 786);
            ((System.ComponentModel.ISupportInitialize)(this.EdpGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MovGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MisGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MisGridView)).EndInit();
            this.LayoutPanelMovs.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.CtxMovMenu.ResumeLayout(false);
            this.CtxMnuRule.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraGrid.GridControl EdpGridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView MovGridView;
        private System.Windows.Forms.Button BtnLen;
        private System.Windows.Forms.Button BtnArea;
        private System.Windows.Forms.Button BtnEDPMov;
        private DevExpress.XtraGrid.GridControl MisGridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView MisGridView;
        private System.Windows.Forms.Button BtnReport;
        private System.Windows.Forms.Button BtnLoadModule;
        private System.Windows.Forms.TableLayoutPanel LayoutPanelMovs;
        private System.Windows.Forms.ContextMenuStrip CtxMovMenu;
        private System.Windows.Forms.ContextMenuStrip CtxMnuRule;
        private System.Windows.Forms.ToolStripMenuItem MenuItemLoadModule;
        private System.Windows.Forms.ToolStripMenuItem MenuItemSaveModule;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button BtnBlock;
        private System.Windows.Forms.ToolStripMenuItem linearTec;
        private System.Windows.Forms.ToolStripMenuItem areaTech;
        private System.Windows.Forms.ToolStripMenuItem minusTech;
        private System.Windows.Forms.ToolStripMenuItem subLinearSelect;
        private System.Windows.Forms.ToolStripMenuItem subLinearLayer;
        private System.Windows.Forms.ToolStripMenuItem subAreaSelect;
        private System.Windows.Forms.ToolStripMenuItem subAreaLayer;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.ToolStripMenuItem instanceTech;
        private System.Windows.Forms.ToolStripMenuItem subInstSelect;
        private System.Windows.Forms.ToolStripMenuItem subInstLayer;
    }
}
