using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ReaLTaiizor.Colors;
using ReaLTaiizor.Controls;
using ReaLTaiizor.Child.Crown;
using ReaLTaiizor.Enum.Metro;
using ReaLTaiizor.Helper;
using ReaLTaiizor.Manager;
using ReaLTaiizor.Util;
using System;

namespace Melbelix.RTK.UC
{
    partial class MainUc
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private NightPanel nightPanel2;
        private CrownGroupBox crownGroupBox4;
        private CrownStatusStrip crownStatusStrip3;
        private ToolStripStatusLabel toolStripStatusLabel4;
        private ToolStripStatusLabel ppkStatus;
        private RichTextBox ppkConsole;
        private NightPanel m_pnlMain;
        private DevExpress.XtraMap.ImageLayer imageTilesLayer1;
        private DevExpress.XtraMap.OpenStreetMapDataProvider openStreetMapDataProvider1;
        private DevExpress.XtraMap.VectorItemsLayer vectorItemsLayer1;
        private DevExpress.XtraMap.MapItemStorage mapItemStorage1;
        private CrownDropDownList comboBoxPPKMode;
        private DevExpress.XtraMap.MapControl mapControl;
        private FontAwesome.Sharp.IconButton iconButton1;
        private Label label1;
        private MaterialDivider materialDivider1;
        private Label label2;
        private MaterialDivider materialDivider2;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn FileName;
        private DevExpress.XtraGrid.Columns.GridColumn FileType;
        private DevExpress.XtraGrid.GridControl roverDataFiles;
        private DevExpress.XtraGrid.Views.Grid.GridView roverGridView;
        private ForeverButton btnPpkProcess;
        private ForeverButton btnRoverAddFile;
        private ForeverButton foreverButton1;
        private DevExpress.XtraGrid.GridControl baseDataFiles;
        private DevExpress.XtraGrid.Views.Grid.GridView baseGridView;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
        private MaterialDivider materialDivider3;
        private Label label3;
        private DevExpress.XtraGrid.Columns.GridColumn FileName1;
        private DevExpress.XtraGrid.Columns.GridColumn FieldName1;
        private MaterialTabControl materialTabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private RichTextBox ppkResultText;
        private MaterialTabSelector ppkTabsControl;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Panel ppkRoverInputPanel;
        private System.Windows.Forms.Panel ppkBaseInputPanel;
        private DevExpress.XtraGrid.Columns.GridColumn deleteRoverFile;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit roverFileButtonEdit;
        private DevExpress.XtraGrid.Columns.GridColumn deleteBaseFile;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit baseFileButtonEdit;
        private ReaLTaiizor.Controls.ForeverButton showResultBtn;
        private ReaLTaiizor.Controls.RoyalEllipseButton royalEllipseButton1;
        private ReaLTaiizor.Controls.ForeverButtonSticky foreverButtonSticky1;
        private ReaLTaiizor.Controls.ForeverButtonSticky foreverButtonSticky2;
        private ReaLTaiizor.Controls.ForeverButtonSticky foreverButtonSticky3;
        private ReaLTaiizor.Controls.MetroDivider metroDivider1;
        private ReaLTaiizor.Controls.MetroDivider metroDivider2;
        private ReaLTaiizor.Controls.MetroDivider metroDivider4;
        private ReaLTaiizor.Controls.ForeverButton melbelixButton;
        private ReaLTaiizor.Controls.ForeverButton buttonHelp;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraMap.KeyColorColorizer keyColorColorizer1 = new DevExpress.XtraMap.KeyColorColorizer();
            DevExpress.XtraMap.ArgumentItemKeyProvider argumentItemKeyProvider1 = new DevExpress.XtraMap.ArgumentItemKeyProvider();
            nightPanel2 = new NightPanel();
            buttonHelp = new ReaLTaiizor.Controls.ForeverButton();
            melbelixButton = new ReaLTaiizor.Controls.ForeverButton();
            metroDivider1 = new ReaLTaiizor.Controls.MetroDivider();
            foreverButtonSticky1 = new ReaLTaiizor.Controls.ForeverButtonSticky();
            showResultBtn = new ReaLTaiizor.Controls.ForeverButton();
            ppkBaseInputPanel = new System.Windows.Forms.Panel();
            metroDivider4 = new ReaLTaiizor.Controls.MetroDivider();
            foreverButtonSticky3 = new ReaLTaiizor.Controls.ForeverButtonSticky();
            label3 = new Label();
            foreverButton1 = new ForeverButton();
            baseDataFiles = new DevExpress.XtraGrid.GridControl();
            baseGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
            deleteBaseFile = new DevExpress.XtraGrid.Columns.GridColumn();
            baseFileButtonEdit = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            ppkRoverInputPanel = new System.Windows.Forms.Panel();
            metroDivider2 = new ReaLTaiizor.Controls.MetroDivider();
            foreverButtonSticky2 = new ReaLTaiizor.Controls.ForeverButtonSticky();
            label2 = new Label();
            roverDataFiles = new DevExpress.XtraGrid.GridControl();
            roverGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            FieldName1 = new DevExpress.XtraGrid.Columns.GridColumn();
            FileType = new DevExpress.XtraGrid.Columns.GridColumn();
            deleteRoverFile = new DevExpress.XtraGrid.Columns.GridColumn();
            roverFileButtonEdit = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            btnRoverAddFile = new ForeverButton();
            btnPpkProcess = new ForeverButton();
            label1 = new Label();
            iconButton1 = new FontAwesome.Sharp.IconButton();
            comboBoxPPKMode = new CrownDropDownList();
            crownGroupBox4 = new CrownGroupBox();
            crownStatusStrip3 = new CrownStatusStrip();
            toolStripStatusLabel4 = new ToolStripStatusLabel();
            ppkStatus = new ToolStripStatusLabel();
            ppkConsole = new RichTextBox();
            imageTilesLayer1 = new DevExpress.XtraMap.ImageLayer();
            openStreetMapDataProvider1 = new DevExpress.XtraMap.OpenStreetMapDataProvider();
            vectorItemsLayer1 = new DevExpress.XtraMap.VectorItemsLayer();
            mapItemStorage1 = new DevExpress.XtraMap.MapItemStorage();
            mapControl = new DevExpress.XtraMap.MapControl();
            materialTabControl1 = new MaterialTabControl();
            tabPage1 = new TabPage();
            tabPage2 = new TabPage();
            ppkResultText = new RichTextBox();
            ppkTabsControl = new MaterialTabSelector();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            nightPanel2.SuspendLayout();
            ppkBaseInputPanel.SuspendLayout();
            ((ISupportInitialize)baseDataFiles).BeginInit();
            ((ISupportInitialize)baseGridView).BeginInit();
            ((ISupportInitialize)baseFileButtonEdit).BeginInit();
            ppkRoverInputPanel.SuspendLayout();
            ((ISupportInitialize)roverDataFiles).BeginInit();
            ((ISupportInitialize)roverGridView).BeginInit();
            ((ISupportInitialize)roverFileButtonEdit).BeginInit();
            crownGroupBox4.SuspendLayout();
            crownStatusStrip3.SuspendLayout();
            ((ISupportInitialize)mapControl).BeginInit();
            materialTabControl1.SuspendLayout();
            tabPage1.SuspendLayout();
            tabPage2.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            SuspendLayout();
            // 
            // nightPanel2
            // 
            nightPanel2.AutoScroll = true;
            nightPanel2.Controls.Add(buttonHelp);
            nightPanel2.Controls.Add(melbelixButton);
            nightPanel2.Controls.Add(metroDivider1);
            nightPanel2.Controls.Add(foreverButtonSticky1);
            nightPanel2.Controls.Add(showResultBtn);
            nightPanel2.Controls.Add(ppkBaseInputPanel);
            nightPanel2.Controls.Add(ppkRoverInputPanel);
            nightPanel2.Controls.Add(btnPpkProcess);
            nightPanel2.Controls.Add(label1);
            nightPanel2.Controls.Add(iconButton1);
            nightPanel2.Controls.Add(comboBoxPPKMode);
            nightPanel2.Dock = DockStyle.Fill;
            nightPanel2.ForeColor = Color.FromArgb(250, 250, 250);
            nightPanel2.LeftSideColor = Color.FromArgb(242, 93, 89);
            nightPanel2.Location = new Point(0, 0);
            nightPanel2.Margin = new Padding(0);
            nightPanel2.Name = "nightPanel2";
            nightPanel2.Padding = new Padding(5);
            nightPanel2.RightSideColor = Color.FromArgb(32, 32, 32);
            nightPanel2.Side = NightPanel.PanelSide.Right;
            nightPanel2.Size = new Size(267, 803);
            nightPanel2.TabIndex = 32;
            nightPanel2.Paint += nightPanel2_Paint;
            // 
            // buttonHelp
            // 
            buttonHelp.BackColor = Color.Transparent;
            buttonHelp.BaseColor = Color.DimGray;
            buttonHelp.Cursor = Cursors.Hand;
            buttonHelp.Font = new Font("Segoe UI", 12F);
            buttonHelp.ForeColor = Color.White;
            buttonHelp.Location = new Point(169, 7);
            buttonHelp.Name = "buttonHelp";
            buttonHelp.Rounded = false;
            buttonHelp.Size = new Size(82, 36);
            buttonHelp.TabIndex = 39;
            buttonHelp.Text = "Help";
            buttonHelp.TextColor = Color.White;
            buttonHelp.Click += buttonHelp_Click;
            // 
            // melbelixButton
            // 
            melbelixButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            melbelixButton.BackColor = Color.Transparent;
            melbelixButton.BaseColor = Color.DodgerBlue;
            melbelixButton.Cursor = Cursors.Hand;
            melbelixButton.Font = new Font("Segoe UI", 12F);
            melbelixButton.ForeColor = Color.White;
            melbelixButton.Location = new Point(10, 729);
            melbelixButton.Name = "melbelixButton";
            melbelixButton.Rounded = false;
            melbelixButton.Size = new Size(241, 48);
            melbelixButton.TabIndex = 38;
            melbelixButton.Text = "Apri in Melbelix";
            melbelixButton.TextColor = Color.White;
            melbelixButton.Visible = false;
            melbelixButton.Click += melbelixButton_Click;
            // 
            // metroDivider1
            // 
            metroDivider1.IsDerivedStyle = true;
            metroDivider1.Location = new Point(10, 95);
            metroDivider1.Name = "metroDivider1";
            metroDivider1.Orientation = ReaLTaiizor.Enum.Metro.DividerStyle.Horizontal;
            metroDivider1.Size = new Size(241, 4);
            metroDivider1.Style = ReaLTaiizor.Enum.Metro.Style.Dark;
            metroDivider1.StyleManager = null;
            metroDivider1.TabIndex = 37;
            metroDivider1.Text = "metroDivider1";
            metroDivider1.ThemeAuthor = "Taiizor";
            metroDivider1.ThemeName = "MetroDark";
            metroDivider1.Thickness = 1;
            // 
            // foreverButtonSticky1
            // 
            foreverButtonSticky1.BackColor = Color.Transparent;
            foreverButtonSticky1.BaseColor = Color.SeaGreen;
            foreverButtonSticky1.Enabled = false;
            foreverButtonSticky1.Font = new Font("Segoe UI", 16F);
            foreverButtonSticky1.ForeColor = Color.Black;
            foreverButtonSticky1.Location = new Point(10, 8);
            foreverButtonSticky1.Name = "foreverButtonSticky1";
            foreverButtonSticky1.Rounded = false;
            foreverButtonSticky1.Size = new Size(28, 32);
            foreverButtonSticky1.TabIndex = 36;
            foreverButtonSticky1.Text = "1";
            foreverButtonSticky1.TextColor = Color.White;
            // 
            // showResultBtn
            // 
            showResultBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            showResultBtn.BackColor = Color.Transparent;
            showResultBtn.BaseColor = Color.DodgerBlue;
            showResultBtn.Cursor = Cursors.Hand;
            showResultBtn.Font = new Font("Segoe UI", 12F);
            showResultBtn.ForeColor = Color.White;
            showResultBtn.Location = new Point(10, 730);
            showResultBtn.Name = "showResultBtn";
            showResultBtn.Rounded = false;
            showResultBtn.Size = new Size(241, 48);
            showResultBtn.TabIndex = 34;
            showResultBtn.Text = "Mostra cartella risultati";
            showResultBtn.TextColor = Color.White;
            showResultBtn.Click += showResultBtn_Click;
            // 
            // ppkBaseInputPanel
            // 
            ppkBaseInputPanel.Controls.Add(metroDivider4);
            ppkBaseInputPanel.Controls.Add(foreverButtonSticky3);
            ppkBaseInputPanel.Controls.Add(label3);
            ppkBaseInputPanel.Controls.Add(foreverButton1);
            ppkBaseInputPanel.Controls.Add(baseDataFiles);
            ppkBaseInputPanel.Location = new Point(11, 389);
            ppkBaseInputPanel.Name = "ppkBaseInputPanel";
            ppkBaseInputPanel.Size = new Size(240, 250);
            ppkBaseInputPanel.TabIndex = 33;
            // 
            // metroDivider4
            // 
            metroDivider4.IsDerivedStyle = true;
            metroDivider4.Location = new Point(0, 243);
            metroDivider4.Name = "metroDivider4";
            metroDivider4.Orientation = ReaLTaiizor.Enum.Metro.DividerStyle.Horizontal;
            metroDivider4.Size = new Size(241, 4);
            metroDivider4.Style = ReaLTaiizor.Enum.Metro.Style.Dark;
            metroDivider4.StyleManager = null;
            metroDivider4.TabIndex = 40;
            metroDivider4.Text = "metroDivider4";
            metroDivider4.ThemeAuthor = "Taiizor";
            metroDivider4.ThemeName = "MetroDark";
            metroDivider4.Thickness = 1;
            // 
            // foreverButtonSticky3
            // 
            foreverButtonSticky3.BackColor = Color.Transparent;
            foreverButtonSticky3.BaseColor = Color.SeaGreen;
            foreverButtonSticky3.Enabled = false;
            foreverButtonSticky3.Font = new Font("Segoe UI", 16F);
            foreverButtonSticky3.ForeColor = Color.Black;
            foreverButtonSticky3.Location = new Point(0, 0);
            foreverButtonSticky3.Name = "foreverButtonSticky3";
            foreverButtonSticky3.Rounded = false;
            foreverButtonSticky3.Size = new Size(28, 32);
            foreverButtonSticky3.TabIndex = 38;
            foreverButtonSticky3.Text = "3";
            foreverButtonSticky3.TextColor = Color.White;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 13F);
            label3.ForeColor = Color.WhiteSmoke;
            label3.Location = new Point(36, 3);
            label3.Name = "label3";
            label3.Size = new Size(85, 25);
            label3.TabIndex = 28;
            label3.Text = "Dati Base";
            // 
            // foreverButton1
            // 
            foreverButton1.BackColor = Color.Transparent;
            foreverButton1.BaseColor = Color.DimGray;
            foreverButton1.Cursor = Cursors.Hand;
            foreverButton1.Font = new Font("Segoe UI", 12F);
            foreverButton1.ForeColor = Color.White;
            foreverButton1.Location = new Point(133, 191);
            foreverButton1.Name = "foreverButton1";
            foreverButton1.Rounded = false;
            foreverButton1.Size = new Size(107, 40);
            foreverButton1.TabIndex = 31;
            foreverButton1.Text = "Aggiungi";
            foreverButton1.TextColor = Color.White;
            foreverButton1.Click += BtnBaseAddFile_Click;
            // 
            // baseDataFiles
            // 
            baseDataFiles.Location = new Point(0, 43);
            baseDataFiles.MainView = baseGridView;
            baseDataFiles.Name = "baseDataFiles";
            baseDataFiles.Size = new Size(240, 140);
            baseDataFiles.TabIndex = 30;
            baseDataFiles.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { baseGridView });
            // 
            // baseGridView
            // 
            baseGridView.ActiveFilterEnabled = false;
            baseGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { gridColumn1, gridColumn2, deleteBaseFile });
            baseGridView.GridControl = baseDataFiles;
            baseGridView.Name = "baseGridView";
            baseGridView.OptionsCustomization.AllowColumnMoving = false;
            baseGridView.OptionsCustomization.AllowFilter = false;
            baseGridView.OptionsCustomization.AllowGroup = false;
            baseGridView.OptionsDragDrop.AllowDataReordering = false;
            baseGridView.OptionsDragDrop.AllowSortedDataDragDrop = false;
            baseGridView.OptionsMenu.EnableColumnMenu = false;
            baseGridView.OptionsPrint.PrintGroupFooter = false;
            baseGridView.OptionsSelection.ShowCheckBoxSelectorInColumnHeader = DevExpress.Utils.DefaultBoolean.False;
            baseGridView.OptionsSelection.UseIndicatorForSelection = false;
            baseGridView.OptionsView.ShowGroupPanel = false;
            // 
            // gridColumn1
            // 
            gridColumn1.Caption = "Nome File";
            gridColumn1.FieldName = "Name";
            gridColumn1.Name = "gridColumn1";
            gridColumn1.OptionsColumn.AllowEdit = false;
            gridColumn1.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            gridColumn1.Visible = true;
            gridColumn1.VisibleIndex = 0;
            // 
            // gridColumn2
            // 
            gridColumn2.Caption = "Tipo";
            gridColumn2.FieldName = "FileType";
            gridColumn2.Name = "gridColumn2";
            gridColumn2.OptionsColumn.AllowEdit = false;
            gridColumn2.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            gridColumn2.Visible = true;
            gridColumn2.VisibleIndex = 1;
            // 
            // deleteBaseFile
            // 
            deleteBaseFile.ColumnEdit = baseFileButtonEdit;
            deleteBaseFile.Name = "deleteBaseFile";
            deleteBaseFile.Visible = true;
            deleteBaseFile.VisibleIndex = 2;
            deleteBaseFile.Width = 24;
            // 
            // baseFileButtonEdit
            // 
            baseFileButtonEdit.AutoHeight = false;
            baseFileButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(), new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete) });
            baseFileButtonEdit.Name = "baseFileButtonEdit";
            baseFileButtonEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            baseFileButtonEdit.Click += baseFileButtonEdit_Click;
            // 
            // ppkRoverInputPanel
            // 
            ppkRoverInputPanel.Controls.Add(metroDivider2);
            ppkRoverInputPanel.Controls.Add(foreverButtonSticky2);
            ppkRoverInputPanel.Controls.Add(label2);
            ppkRoverInputPanel.Controls.Add(roverDataFiles);
            ppkRoverInputPanel.Controls.Add(btnRoverAddFile);
            ppkRoverInputPanel.Location = new Point(11, 112);
            ppkRoverInputPanel.Name = "ppkRoverInputPanel";
            ppkRoverInputPanel.Size = new Size(240, 250);
            ppkRoverInputPanel.TabIndex = 32;
            // 
            // metroDivider2
            // 
            metroDivider2.IsDerivedStyle = true;
            metroDivider2.Location = new Point(0, 243);
            metroDivider2.Name = "metroDivider2";
            metroDivider2.Orientation = ReaLTaiizor.Enum.Metro.DividerStyle.Horizontal;
            metroDivider2.Size = new Size(241, 4);
            metroDivider2.Style = ReaLTaiizor.Enum.Metro.Style.Dark;
            metroDivider2.StyleManager = null;
            metroDivider2.TabIndex = 38;
            metroDivider2.Text = "metroDivider2";
            metroDivider2.ThemeAuthor = "Taiizor";
            metroDivider2.ThemeName = "MetroDark";
            metroDivider2.Thickness = 1;
            // 
            // foreverButtonSticky2
            // 
            foreverButtonSticky2.BackColor = Color.Transparent;
            foreverButtonSticky2.BaseColor = Color.SeaGreen;
            foreverButtonSticky2.Enabled = false;
            foreverButtonSticky2.Font = new Font("Segoe UI", 16F);
            foreverButtonSticky2.ForeColor = Color.Black;
            foreverButtonSticky2.Location = new Point(0, 0);
            foreverButtonSticky2.Name = "foreverButtonSticky2";
            foreverButtonSticky2.Rounded = false;
            foreverButtonSticky2.Size = new Size(28, 32);
            foreverButtonSticky2.TabIndex = 37;
            foreverButtonSticky2.Text = "2";
            foreverButtonSticky2.TextColor = Color.White;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 13F);
            label2.ForeColor = Color.WhiteSmoke;
            label2.Location = new Point(36, 3);
            label2.Name = "label2";
            label2.Size = new Size(94, 25);
            label2.TabIndex = 14;
            label2.Text = "Dati Rover";
            // 
            // roverDataFiles
            // 
            roverDataFiles.Location = new Point(0, 42);
            roverDataFiles.MainView = roverGridView;
            roverDataFiles.Name = "roverDataFiles";
            roverDataFiles.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { roverFileButtonEdit });
            roverDataFiles.Size = new Size(240, 140);
            roverDataFiles.TabIndex = 15;
            roverDataFiles.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { roverGridView });
            // 
            // roverGridView
            // 
            roverGridView.ActiveFilterEnabled = false;
            roverGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { FieldName1, FileType, deleteRoverFile });
            roverGridView.GridControl = roverDataFiles;
            roverGridView.Name = "roverGridView";
            roverGridView.OptionsCustomization.AllowColumnMoving = false;
            roverGridView.OptionsCustomization.AllowFilter = false;
            roverGridView.OptionsCustomization.AllowGroup = false;
            roverGridView.OptionsDragDrop.AllowDataReordering = false;
            roverGridView.OptionsDragDrop.AllowSortedDataDragDrop = false;
            roverGridView.OptionsMenu.EnableColumnMenu = false;
            roverGridView.OptionsPrint.PrintGroupFooter = false;
            roverGridView.OptionsSelection.ShowCheckBoxSelectorInColumnHeader = DevExpress.Utils.DefaultBoolean.False;
            roverGridView.OptionsSelection.UseIndicatorForSelection = false;
            roverGridView.OptionsView.ShowGroupPanel = false;
            // 
            // FieldName1
            // 
            FieldName1.Caption = "Nome File";
            FieldName1.FieldName = "Name";
            FieldName1.Name = "FieldName1";
            FieldName1.OptionsColumn.AllowEdit = false;
            FieldName1.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            FieldName1.Visible = true;
            FieldName1.VisibleIndex = 0;
            FieldName1.Width = 88;
            // 
            // FileType
            // 
            FileType.Caption = "Tipo";
            FileType.FieldName = "FileType";
            FileType.Name = "FileType";
            FileType.OptionsColumn.AllowEdit = false;
            FileType.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            FileType.Visible = true;
            FileType.VisibleIndex = 1;
            FileType.Width = 88;
            // 
            // deleteRoverFile
            // 
            deleteRoverFile.ColumnEdit = roverFileButtonEdit;
            deleteRoverFile.Name = "deleteRoverFile";
            deleteRoverFile.Visible = true;
            deleteRoverFile.VisibleIndex = 2;
            deleteRoverFile.Width = 24;
            // 
            // roverFileButtonEdit
            // 
            roverFileButtonEdit.AutoHeight = false;
            roverFileButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete) });
            roverFileButtonEdit.Name = "roverFileButtonEdit";
            roverFileButtonEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            roverFileButtonEdit.Click += roverFileButtonEdit_Click;
            // 
            // btnRoverAddFile
            // 
            btnRoverAddFile.BackColor = Color.Transparent;
            btnRoverAddFile.BaseColor = Color.DimGray;
            btnRoverAddFile.Cursor = Cursors.Hand;
            btnRoverAddFile.Font = new Font("Segoe UI", 12F);
            btnRoverAddFile.ForeColor = Color.White;
            btnRoverAddFile.Location = new Point(134, 190);
            btnRoverAddFile.Name = "btnRoverAddFile";
            btnRoverAddFile.Rounded = false;
            btnRoverAddFile.Size = new Size(107, 40);
            btnRoverAddFile.TabIndex = 27;
            btnRoverAddFile.Text = "Aggiungi";
            btnRoverAddFile.TextColor = Color.White;
            btnRoverAddFile.Click += BtnRoverAddFile_Click;
            // 
            // btnPpkProcess
            // 
            btnPpkProcess.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnPpkProcess.BackColor = Color.Transparent;
            btnPpkProcess.BaseColor = Color.SeaGreen;
            btnPpkProcess.Cursor = Cursors.Hand;
            btnPpkProcess.Font = new Font("Segoe UI", 15F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnPpkProcess.ForeColor = Color.White;
            btnPpkProcess.Location = new Point(11, 665);
            btnPpkProcess.Name = "btnPpkProcess";
            btnPpkProcess.Rounded = false;
            btnPpkProcess.Size = new Size(241, 48);
            btnPpkProcess.TabIndex = 26;
            btnPpkProcess.Text = "Elabora";
            btnPpkProcess.TextColor = Color.White;
            btnPpkProcess.Visible = false;
            btnPpkProcess.Click += btnPpkProcess_Click;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 13F);
            label1.ForeColor = Color.WhiteSmoke;
            label1.Location = new Point(46, 12);
            label1.Name = "label1";
            label1.Size = new Size(82, 25);
            label1.TabIndex = 12;
            label1.Text = "Modalità";
            // 
            // iconButton1
            // 
            iconButton1.BackColor = Color.FromArgb(64, 64, 64);
            iconButton1.Cursor = Cursors.Hand;
            iconButton1.FlatAppearance.BorderSize = 0;
            iconButton1.FlatStyle = FlatStyle.Flat;
            iconButton1.Font = new Font("Segoe UI", 9F);
            iconButton1.IconChar = FontAwesome.Sharp.IconChar.Wrench;
            iconButton1.IconColor = Color.White;
            iconButton1.IconFont = FontAwesome.Sharp.IconFont.Auto;
            iconButton1.IconSize = 26;
            iconButton1.Location = new Point(215, 49);
            iconButton1.Name = "iconButton1";
            iconButton1.Size = new Size(36, 36);
            iconButton1.TabIndex = 9;
            iconButton1.TextImageRelation = TextImageRelation.TextBeforeImage;
            iconButton1.UseVisualStyleBackColor = false;
            iconButton1.Visible = false;
            // 
            // comboBoxPPKMode
            // 
            comboBoxPPKMode.Cursor = Cursors.Hand;
            comboBoxPPKMode.ItemHeight = 26;
            comboBoxPPKMode.Location = new Point(11, 49);
            comboBoxPPKMode.MaxHeight = 400;
            comboBoxPPKMode.Name = "comboBoxPPKMode";
            comboBoxPPKMode.Size = new Size(198, 36);
            comboBoxPPKMode.TabIndex = 8;
            comboBoxPPKMode.SelectedItemChanged += ComboBoxPPKMode_SelectedItemChanged;
            // 
            // crownGroupBox4
            // 
            crownGroupBox4.BackColor = Color.Transparent;
            crownGroupBox4.BackgroundImageLayout = ImageLayout.None;
            crownGroupBox4.BorderColor = Color.Gray;
            crownGroupBox4.Controls.Add(crownStatusStrip3);
            crownGroupBox4.Controls.Add(ppkConsole);
            crownGroupBox4.Dock = DockStyle.Fill;
            crownGroupBox4.FlatStyle = FlatStyle.Flat;
            crownGroupBox4.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point, 1, true);
            crownGroupBox4.ForeColor = Color.WhiteSmoke;
            crownGroupBox4.Location = new Point(0, 603);
            crownGroupBox4.Margin = new Padding(0);
            crownGroupBox4.Name = "crownGroupBox4";
            crownGroupBox4.Size = new Size(656, 200);
            crownGroupBox4.TabIndex = 33;
            crownGroupBox4.TabStop = false;
            crownGroupBox4.Text = "Console Log";
            // 
            // crownStatusStrip3
            // 
            crownStatusStrip3.AutoSize = false;
            crownStatusStrip3.BackColor = Color.FromArgb(60, 63, 65);
            crownStatusStrip3.ForeColor = Color.FromArgb(220, 220, 220);
            crownStatusStrip3.Items.AddRange(new ToolStripItem[] { toolStripStatusLabel4, ppkStatus });
            crownStatusStrip3.Location = new Point(3, 166);
            crownStatusStrip3.Name = "crownStatusStrip3";
            crownStatusStrip3.Padding = new Padding(0, 5, 0, 3);
            crownStatusStrip3.Size = new Size(650, 31);
            crownStatusStrip3.SizingGrip = false;
            crownStatusStrip3.TabIndex = 18;
            crownStatusStrip3.Text = "crownStatusStrip3";
            // 
            // toolStripStatusLabel4
            // 
            toolStripStatusLabel4.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            toolStripStatusLabel4.Name = "toolStripStatusLabel4";
            toolStripStatusLabel4.Size = new Size(45, 18);
            toolStripStatusLabel4.Text = "Status:";
            // 
            // ppkStatus
            // 
            ppkStatus.Name = "ppkStatus";
            ppkStatus.Size = new Size(26, 18);
            ppkStatus.Text = "idle";
            // 
            // ppkConsole
            // 
            ppkConsole.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            ppkConsole.BackColor = Color.Black;
            ppkConsole.BorderStyle = BorderStyle.None;
            ppkConsole.Font = new Font("Consolas", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ppkConsole.ForeColor = SystemColors.ActiveCaption;
            ppkConsole.Location = new Point(2, 26);
            ppkConsole.Name = "ppkConsole";
            ppkConsole.ReadOnly = true;
            ppkConsole.ScrollBars = RichTextBoxScrollBars.Vertical;
            ppkConsole.Size = new Size(644, 137);
            ppkConsole.TabIndex = 17;
            ppkConsole.Text = "";
            // 
            // imageTilesLayer1
            // 
            imageTilesLayer1.DataProvider = openStreetMapDataProvider1;
            openStreetMapDataProvider1.WebRequest += OpenStreetMapDataProvider_WebRequest;
            // 
            // vectorItemsLayer1
            // 
            keyColorColorizer1.ItemKeyProvider = argumentItemKeyProvider1;
            keyColorColorizer1.PredefinedColorSchema = DevExpress.XtraMap.PredefinedColorSchema.Palette;
            vectorItemsLayer1.Colorizer = keyColorColorizer1;
            vectorItemsLayer1.Data = mapItemStorage1;
            vectorItemsLayer1.Name = "VectorLayer";
            // 
            // mapControl
            // 
            mapControl.CenterPoint = new DevExpress.XtraMap.GeoPoint(42D, 13D);
            mapControl.Dock = DockStyle.Fill;
            mapControl.Layers.Add(imageTilesLayer1);
            mapControl.Layers.Add(vectorItemsLayer1);
            mapControl.Location = new Point(3, 3);
            mapControl.MaxZoomLevel = 28D;
            mapControl.MinZoomLevel = 5D;
            mapControl.Name = "mapControl";
            mapControl.NavigationPanelOptions.CoordinatesStyle.Font = new Font("Segoe UI", 10F);
            mapControl.NavigationPanelOptions.Height = 40;
            mapControl.NavigationPanelOptions.ShowMilesScale = false;
            mapControl.NavigationPanelOptions.ShowScrollButtons = false;
            mapControl.NavigationPanelOptions.ShowZoomTrackbar = false;
            mapControl.NavigationPanelOptions.XCoordinatePattern = "{D:8}° {CP}";
            mapControl.NavigationPanelOptions.YCoordinatePattern = "{D:8}° {CP}";
            mapControl.Size = new Size(636, 521);
            mapControl.TabIndex = 35;
            mapControl.ZoomLevel = 5D;
            // 
            // materialTabControl1
            // 
            materialTabControl1.Controls.Add(tabPage1);
            materialTabControl1.Controls.Add(tabPage2);
            materialTabControl1.Depth = 0;
            materialTabControl1.Dock = DockStyle.Fill;
            materialTabControl1.Location = new Point(3, 45);
            materialTabControl1.MouseState = MaterialDrawHelper.MaterialMouseState.HOVER;
            materialTabControl1.Multiline = true;
            materialTabControl1.Name = "materialTabControl1";
            materialTabControl1.SelectedIndex = 0;
            materialTabControl1.Size = new Size(650, 555);
            materialTabControl1.TabIndex = 36;
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(mapControl);
            tabPage1.Location = new Point(4, 24);
            tabPage1.Margin = new Padding(0);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new Padding(3);
            tabPage1.Size = new Size(642, 527);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "Mappa";
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            tabPage2.Controls.Add(ppkResultText);
            tabPage2.Location = new Point(4, 24);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new Padding(3);
            tabPage2.Size = new Size(642, 527);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "Dati";
            tabPage2.UseVisualStyleBackColor = true;
            // 
            // ppkResultText
            // 
            ppkResultText.BackColor = Color.WhiteSmoke;
            ppkResultText.BorderStyle = BorderStyle.None;
            ppkResultText.Dock = DockStyle.Fill;
            ppkResultText.Font = new Font("Consolas", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ppkResultText.ForeColor = SystemColors.ControlDarkDark;
            ppkResultText.Location = new Point(3, 3);
            ppkResultText.Name = "ppkResultText";
            ppkResultText.ReadOnly = true;
            ppkResultText.ScrollBars = RichTextBoxScrollBars.Vertical;
            ppkResultText.Size = new Size(636, 521);
            ppkResultText.TabIndex = 18;
            ppkResultText.Text = "";
            // 
            // ppkTabsControl
            // 
            ppkTabsControl.BackColor = SystemColors.Control;
            ppkTabsControl.BackgroundImageLayout = ImageLayout.None;
            ppkTabsControl.BaseTabControl = materialTabControl1;
            ppkTabsControl.CharacterCasing = MaterialTabSelector.CustomCharacterCasing.Normal;
            ppkTabsControl.Depth = 0;
            ppkTabsControl.Dock = DockStyle.Fill;
            ppkTabsControl.Font = new Font("Roboto", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            ppkTabsControl.HeadAlignment = MaterialTabSelector.Alignment.Left;
            ppkTabsControl.Location = new Point(0, 0);
            ppkTabsControl.Margin = new Padding(0);
            ppkTabsControl.MouseState = MaterialDrawHelper.MaterialMouseState.HOVER;
            ppkTabsControl.Name = "ppkTabsControl";
            ppkTabsControl.Size = new Size(656, 42);
            ppkTabsControl.TabIndex = 37;
            ppkTabsControl.Text = "materialTabSelector1";
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 267F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.Controls.Add(nightPanel2, 0, 0);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 1, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Margin = new Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.Size = new Size(917, 803);
            tableLayoutPanel1.TabIndex = 38;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.ColumnCount = 1;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel2.Controls.Add(ppkTabsControl, 0, 0);
            tableLayoutPanel2.Controls.Add(materialTabControl1, 0, 1);
            tableLayoutPanel2.Controls.Add(crownGroupBox4, 0, 2);
            tableLayoutPanel2.Dock = DockStyle.Fill;
            tableLayoutPanel2.Location = new Point(267, 0);
            tableLayoutPanel2.Margin = new Padding(0);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 3;
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 42F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 200F));
            tableLayoutPanel2.Size = new Size(650, 803);
            tableLayoutPanel2.TabIndex = 33;
            // 
            // MainUc
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            Controls.Add(tableLayoutPanel1);
            MinimumSize = new Size(0, 600);
            Name = "MainUc";
            Size = new Size(917, 803);
            Load += MainUc_Load;
            nightPanel2.ResumeLayout(false);
            nightPanel2.PerformLayout();
            ppkBaseInputPanel.ResumeLayout(false);
            ppkBaseInputPanel.PerformLayout();
            ((ISupportInitialize)baseDataFiles).EndInit();
            ((ISupportInitialize)baseGridView).EndInit();
            ((ISupportInitialize)baseFileButtonEdit).EndInit();
            ppkRoverInputPanel.ResumeLayout(false);
            ppkRoverInputPanel.PerformLayout();
            ((ISupportInitialize)roverDataFiles).EndInit();
            ((ISupportInitialize)roverGridView).EndInit();
            ((ISupportInitialize)roverFileButtonEdit).EndInit();
            crownGroupBox4.ResumeLayout(false);
            crownStatusStrip3.ResumeLayout(false);
            crownStatusStrip3.PerformLayout();
            ((ISupportInitialize)mapControl).EndInit();
            materialTabControl1.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            tabPage2.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
