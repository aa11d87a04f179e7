/*
 * Builds the editor window: a text control with rulers, plus a ribbon whose items call this form's
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using RecentFile;

namespace BeldaLio
{
    public partial class ANTextMainFrm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
		/// <summary>
		/// Components are configured between BeginInit/SuspendLayout and EndInit/ResumeLayout, so
		/// layout runs once at the end.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ANTextMainFrm));
			DevExpress.XtraBars.Ribbon.GalleryItemGroup galleryItemGroup9 = new DevExpress.XtraBars.Ribbon.GalleryItemGroup();
			DevExpress.XtraBars.Ribbon.GalleryItemGroup galleryItemGroup10 = new DevExpress.XtraBars.Ribbon.GalleryItemGroup();
			DevExpress.XtraBars.Ribbon.GalleryItemGroup galleryItemGroup7 = new DevExpress.XtraBars.Ribbon.GalleryItemGroup();
			DevExpress.XtraBars.Ribbon.GalleryItemGroup galleryItemGroup8 = new DevExpress.XtraBars.Ribbon.GalleryItemGroup();
			DevExpress.XtraBars.Ribbon.GalleryItemGroup galleryItemGroup11 = new DevExpress.XtraBars.Ribbon.GalleryItemGroup();
			DevExpress.XtraBars.Ribbon.GalleryItemGroup galleryItemGroup12 = new DevExpress.XtraBars.Ribbon.GalleryItemGroup();
			this.m_sccClient = new DevExpress.XtraEditors.SplitContainerControl();
			this.m_cTextControl = new TXTextControl.TextControl();
			this.m_rbLeft = new TXTextControl.RulerBar();
			this.m_rbTop = new TXTextControl.RulerBar();
			this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
			this.pmAppMain = new DevExpress.XtraBars.Ribbon.ApplicationMenu(this.components);
			this.m_sbiNew = new DevExpress.XtraBars.BarSubItem();
			this.m_biNew = new DevExpress.XtraBars.BarButtonItem();
			this.m_biNewTemplate = new DevExpress.XtraBars.BarButtonItem();
			this.m_sbiOpen = new DevExpress.XtraBars.BarSubItem();
			this.m_biOpen = new DevExpress.XtraBars.BarButtonItem();
			this.m_biOpenTemplate = new DevExpress.XtraBars.BarButtonItem();
			this.m_sbiRecentfiles = new DevExpress.XtraBars.BarSubItem();
			this.m_sbiSave = new DevExpress.XtraBars.BarSubItem();
			this.m_biSaveAs = new DevExpress.XtraBars.BarButtonItem();
			this.m_biExport = new DevExpress.XtraBars.BarButtonItem();
			this.m_biPrint = new DevExpress.XtraBars.BarButtonItem();
			this.m_biExit = new DevExpress.XtraBars.BarButtonItem();
			this.m_icSmall = new DevExpress.Utils.ImageCollection(this.components);
			this.m_biPageSetup = new DevExpress.XtraBars.BarButtonItem();
			this.m_biPrintPreview = new DevExpress.XtraBars.BarButtonItem();
			this.m_biUndo = new DevExpress.XtraBars.BarButtonItem();
			this.m_biRedo = new DevExpress.XtraBars.BarButtonItem();
			this.m_biTaglia = new DevExpress.XtraBars.BarButtonItem();
			this.m_biCopy = new DevExpress.XtraBars.BarButtonItem();
			this.m_biPaste = new DevExpress.XtraBars.BarButtonItem();
			this.m_biDelete = new DevExpress.XtraBars.BarButtonItem();
			this.m_biSelectAll = new DevExpress.XtraBars.BarButtonItem();
			this.m_biFind = new DevExpress.XtraBars.BarButtonItem();
			this.m_biReplace = new DevExpress.XtraBars.BarButtonItem();
			this.m_biHyperLink = new DevExpress.XtraBars.BarButtonItem();
			this.m_biOggetto = new DevExpress.XtraBars.BarButtonItem();
			this.m_biPdf = new DevExpress.XtraBars.BarButtonItem();
			this.m_biHtml = new DevExpress.XtraBars.BarButtonItem();
			this.m_biFile = new DevExpress.XtraBars.BarButtonItem();
			this.m_biImage = new DevExpress.XtraBars.BarButtonItem();
			this.m_biFrameText = new DevExpress.XtraBars.BarButtonItem();
			this.m_biInsertHyperLink = new DevExpress.XtraBars.BarButtonItem();
			this.m_biTarget = new DevExpress.XtraBars.BarButtonItem();
			this.m_biBreak = new DevExpress.XtraBars.BarButtonItem();
			this.m_biDraft = new DevExpress.XtraBars.BarButtonItem();
			this.m_biHeadFoot = new DevExpress.XtraBars.BarButtonItem();
			this.m_sbiZoom = new DevExpress.XtraBars.BarSubItem();
			this.m_biZoom25 = new DevExpress.XtraBars.BarButtonItem();
			this.m_biZoom50 = new DevExpress.XtraBars.BarButtonItem();
			this.m_biZoom75 = new DevExpress.XtraBars.BarButtonItem();
			this.m_biZoom100 = new DevExpress.XtraBars.BarButtonItem();
			this.m_biZoom150 = new DevExpress.XtraBars.BarButtonItem();
			this.m_biZoom200 = new DevExpress.XtraBars.BarButtonItem();
			this.m_biZoom300 = new DevExpress.XtraBars.BarButtonItem();
			this.m_biLayoutPrint = new DevExpress.XtraBars.BarButtonItem();
			this.m_sbiLayout = new DevExpress.XtraBars.BarSubItem();
			this.m_biCarattere = new DevExpress.XtraBars.BarButtonItem();
			this.m_biParagrafo = new DevExpress.XtraBars.BarButtonItem();
			this.m_biTabulazioni = new DevExpress.XtraBars.BarButtonItem();
			this.m_sbiBullets = new DevExpress.XtraBars.BarSubItem();
			this.m_biAttributi = new DevExpress.XtraBars.BarButtonItem();
			this.m_biDecrLevel = new DevExpress.XtraBars.BarButtonItem();
			this.m_biIncrLevel = new DevExpress.XtraBars.BarButtonItem();
			this.m_bi123 = new DevExpress.XtraBars.BarButtonItem();
			this.m_biAbc = new DevExpress.XtraBars.BarButtonItem();
			this.m_biCAbc = new DevExpress.XtraBars.BarButtonItem();
			this.m_biI = new DevExpress.XtraBars.BarButtonItem();
			this.m_biCi = new DevExpress.XtraBars.BarButtonItem();
			this.m_biElenchi = new DevExpress.XtraBars.BarButtonItem();
			this.m_biHeaderFooter = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
			this.m_biImmagine = new DevExpress.XtraBars.BarButtonItem();
			this.m_sbiCasellaTesto = new DevExpress.XtraBars.BarSubItem();
			this.m_biTextFrame = new DevExpress.XtraBars.BarButtonItem();
			this.m_biBorderTextFrame = new DevExpress.XtraBars.BarButtonItem();
			this.m_biColorText = new DevExpress.XtraBars.BarButtonItem();
			this.m_biCorBkgTesto = new DevExpress.XtraBars.BarButtonItem();
			this.m_biColoBkgDoc = new DevExpress.XtraBars.BarButtonItem();
			this.m_sbiTabInsert = new DevExpress.XtraBars.BarSubItem();
			this.m_biTabInsTable = new DevExpress.XtraBars.BarButtonItem();
			this.m_biTabInsColLeft = new DevExpress.XtraBars.BarButtonItem();
			this.m_biTabInsColRight = new DevExpress.XtraBars.BarButtonItem();
			this.m_biTabInsRowAbove = new DevExpress.XtraBars.BarButtonItem();
			this.m_biTabInsRowBelow = new DevExpress.XtraBars.BarButtonItem();
			this.m_sbiTabDelete = new DevExpress.XtraBars.BarSubItem();
			this.m_biTabDelTable = new DevExpress.XtraBars.BarButtonItem();
			this.m_biTabDelCol = new DevExpress.XtraBars.BarButtonItem();
			this.m_biTabDelRow = new DevExpress.XtraBars.BarButtonItem();
			this.m_sbiTabSplit = new DevExpress.XtraBars.BarSubItem();
			this.m_biTabSplitAbove = new DevExpress.XtraBars.BarButtonItem();
			this.m_biTabSplitBelow = new DevExpress.XtraBars.BarButtonItem();
			this.m_sbiTabSelect = new DevExpress.XtraBars.BarSubItem();
			this.m_biTabSelTable = new DevExpress.XtraBars.BarButtonItem();
			this.m_biTabSelRow = new DevExpress.XtraBars.BarButtonItem();
			this.m_biTabSelCell = new DevExpress.XtraBars.BarButtonItem();
			this.m_biTabProperties = new DevExpress.XtraBars.BarButtonItem();
			this.m_biBold = new DevExpress.XtraBars.BarButtonItem();
			this.m_biItalic = new DevExpress.XtraBars.BarButtonItem();
			this.m_biUnderLine = new DevExpress.XtraBars.BarButtonItem();
			this.m_biAlignLeft = new DevExpress.XtraBars.BarButtonItem();
			this.m_biCenter = new DevExpress.XtraBars.BarButtonItem();
			this.m_biAlignRight = new DevExpress.XtraBars.BarButtonItem();
			this.m_biGiustify = new DevExpress.XtraBars.BarButtonItem();
			this.m_biElPuntato = new DevExpress.XtraBars.BarButtonItem();
			this.m_biElNumerato = new DevExpress.XtraBars.BarButtonItem();
			this.m_biColorFont = new DevExpress.XtraBars.BarButtonItem();
			this.gddFontColor = new DevExpress.XtraBars.Ribbon.GalleryDropDown(this.components);
			this.rgbiFont = new DevExpress.XtraBars.RibbonGalleryBarItem();
			this.rgbiFontColor = new DevExpress.XtraBars.RibbonGalleryBarItem();
			this.beiFontSize = new DevExpress.XtraBars.BarEditItem();
			this.repositoryItemSpinEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
			this.bbiFontColorPopup = new DevExpress.XtraBars.BarButtonItem();
			this.popupControlContainer1 = new DevExpress.XtraBars.PopupControlContainer(this.components);
			this.m_biSwitchBetweenHeaderAndFooter = new DevExpress.XtraBars.BarButtonItem();
			this.m_biDefault = new DevExpress.XtraBars.BarButtonItem();
			this.m_biIntFirstPage = new DevExpress.XtraBars.BarButtonItem();
			this.m_biRemove = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonGroup1 = new DevExpress.XtraBars.BarButtonGroup();
			this.barButtonGroup2 = new DevExpress.XtraBars.BarButtonGroup();
			this.barButtonGroup3 = new DevExpress.XtraBars.BarButtonGroup();
			this.barButtonGroup4 = new DevExpress.XtraBars.BarButtonGroup();
			this.m_biSezione = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
			this.galleryDropDown1 = new DevExpress.XtraBars.Ribbon.GalleryDropDown(this.components);
			this.barEditItem1 = new DevExpress.XtraBars.BarEditItem();
			this.repositoryItemFontEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemFontEdit();
			this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
			this.m_biFont = new DevExpress.XtraBars.BarButtonItem();
			this.gddFont = new DevExpress.XtraBars.Ribbon.GalleryDropDown(this.components);
			this.m_icLarge = new DevExpress.Utils.ImageCollection(this.components);
			this.m_rpHome = new DevExpress.XtraBars.Ribbon.RibbonPage();
			this.m_rpgFile = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
			this.m_rpgAppunti = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
			this.m_rpgCarattere = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
			this.m_rpgFormat = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
			this.m_rpgModifica = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
			this.m_rpInserisci = new DevExpress.XtraBars.Ribbon.RibbonPage();
			this.m_rpgInserisci = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
			this.m_rpgTabella = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
			this.m_rpFormato = new DevExpress.XtraBars.Ribbon.RibbonPage();
			this.m_rpgFormato = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
			this.m_rpgView = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
			this.repositoryItemFontEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemFontEdit();
			this.repositoryItemSpinEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
			this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
			this.repositoryItemFontEdit3 = new DevExpress.XtraEditors.Repository.RepositoryItemFontEdit();
			this.repositoryItemSpinEdit3 = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
			this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
			this.repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
			this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
			this.m_pmText = new DevExpress.XtraBars.PopupMenu(this.components);
			this.m_dflMain = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
			this.ColorDialog1 = new System.Windows.Forms.ColorDialog();
			this.m_pmTextFrames = new DevExpress.XtraBars.PopupMenu(this.components);
			this.m_pmImages = new DevExpress.XtraBars.PopupMenu(this.components);
			this.bgFont = new DevExpress.XtraBars.BarButtonGroup();
			this.statusBar1 = new TXTextControl.StatusBar();
			this.barStaticItem1 = new DevExpress.XtraBars.BarStaticItem();
			((System.ComponentModel.ISupportInitialize)(this.m_sccClient)).BeginInit();
			this.m_sccClient.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pmAppMain)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_icSmall)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gddFontColor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.popupControlContainer1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.galleryDropDown1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemFontEdit1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gddFont)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_icLarge)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemFontEdit2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemFontEdit3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_pmText)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_pmTextFrames)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_pmImages)).BeginInit();
			this.SuspendLayout();
			// 
			// m_sccClient
			// 
			resources.ApplyResources(this.m_sccClient, "m_sccClient");
			this.m_sccClient.Name = "m_sccClient";
			// 
			// m_sccClient.Panel1
			// 
			resources.ApplyResources(this.m_sccClient.Panel1, "m_sccClient.Panel1");
			// 
			// m_sccClient.Panel2
			// 
			this.m_sccClient.Panel2.Controls.Add(this.m_cTextControl);
			this.m_sccClient.Panel2.Controls.Add(this.m_rbLeft);
			this.m_sccClient.Panel2.Controls.Add(this.m_rbTop);
			resources.ApplyResources(this.m_sccClient.Panel2, "m_sccClient.Panel2");
			this.m_sccClient.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel2;
			this.m_sccClient.SplitterPosition = 25;
			// 
			// m_cTextControl
			// 
			this.m_cTextControl.BackgroundStyle = TXTextControl.BackgroundStyle.Gray;
			this.m_cTextControl.BorderStyle = TXTextControl.BorderStyle.FixedSingle;
			resources.ApplyResources(this.m_cTextControl, "m_cTextControl");
			this.m_cTextControl.DocumentTargetMarkers = true;
			this.m_cTextControl.Name = "m_cTextControl";
			this.m_cTextControl.PageMargins.Bottom = 79;
			this.m_cTextControl.PageMargins.Left = 79;
			this.m_cTextControl.PageMargins.Right = 79;
			this.m_cTextControl.PageMargins.Top = 79;
			this.m_cTextControl.ViewMode = TXTextControl.ViewMode.Print;
			this.m_cTextControl.HeaderFooterDeactivated += new TXTextControl.HeaderFooterEventHandler(m_tcText_HeaderFooterDeactivated);
			this.m_cTextControl.GotFocus += new System.EventHandler(m_tcText_GotFocus);
			this.m_cTextControl.DocumentLinkClicked += new TXTextControl.DocumentLinkEventHandler(m_tcText_DocumentLinkClicked);
			this.m_cTextControl.HeaderFooterActivated += new TXTextControl.HeaderFooterEventHandler(m_tcText_HeaderFooterActivated);
			this.m_cTextControl.InputPositionChanged += new System.EventHandler(m_tcText_InputPositionChanged);
			this.m_cTextControl.TextFrameRightClicked += new TXTextControl.TextFrameEventHandler(m_tcText_TextFrameRightClicked);
			this.m_cTextControl.HypertextLinkClicked += new TXTextControl.HypertextLinkEventHandler(m_tcText_HypertextLinkClicked);
			this.m_cTextControl.Changed += new System.EventHandler(m_tcText_Changed);
			this.m_cTextControl.MouseDown += new System.Windows.Forms.MouseEventHandler(m_tcText_MouseDown);
			this.m_cTextControl.ImageRightClicked += new TXTextControl.ImageEventHandler(m_tcText_ImageRightClicked);
			// 
			// m_rbLeft
			// 
			this.m_rbLeft.Alignment = TXTextControl.RulerBarAlignment.Left;
			resources.ApplyResources(this.m_rbLeft, "m_rbLeft");
			this.m_rbLeft.Name = "m_rbLeft";
			// 
			// m_rbTop
			// 
			resources.ApplyResources(this.m_rbTop, "m_rbTop");
			this.m_rbTop.Name = "m_rbTop";
			// 
			// ribbon
			// 
			this.ribbon.ApplicationButtonDropDownControl = this.pmAppMain;
			this.ribbon.ApplicationButtonKeyTip = "";
			resources.ApplyResources(this.ribbon, "ribbon");
			this.ribbon.Categories.AddRange(new DevExpress.XtraBars.BarManagerCategory[] {
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("ribbon.Categories"))),
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("ribbon.Categories1"))),
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("ribbon.Categories2"))),
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("ribbon.Categories3"))),
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("ribbon.Categories4"))),
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("ribbon.Categories5"))),
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("ribbon.Categories6")))});
			this.ribbon.Images = this.m_icSmall;
			this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.m_sbiNew,
            this.m_sbiSave,
            this.m_sbiOpen,
            this.m_biPrint,
            this.m_biPageSetup,
            this.m_biPrintPreview,
            this.m_biNew,
            this.m_biNewTemplate,
            this.m_biOpen,
            this.m_biOpenTemplate,
            this.m_sbiRecentfiles,
            this.m_biExit,
            this.m_biExport,
            this.m_biUndo,
            this.m_biRedo,
            this.m_biTaglia,
            this.m_biCopy,
            this.m_biPaste,
            this.m_biDelete,
            this.m_biSelectAll,
            this.m_biFind,
            this.m_biReplace,
            this.m_biHyperLink,
            this.m_biOggetto,
            this.m_biPdf,
            this.m_biHtml,
            this.m_biFile,
            this.m_biImage,
            this.m_biFrameText,
            this.m_biInsertHyperLink,
            this.m_biTarget,
            this.m_biBreak,
            this.m_biDraft,
            this.m_biHeadFoot,
            this.m_sbiZoom,
            this.m_biLayoutPrint,
            this.m_biZoom25,
            this.m_biZoom50,
            this.m_biZoom75,
            this.m_biZoom100,
            this.m_biZoom150,
            this.m_biZoom200,
            this.m_biZoom300,
            this.m_biSaveAs,
            this.m_sbiLayout,
            this.m_biCarattere,
            this.m_biParagrafo,
            this.m_biTabulazioni,
            this.m_sbiBullets,
            this.m_biHeaderFooter,
            this.barButtonItem1,
            this.m_biImmagine,
            this.m_sbiCasellaTesto,
            this.m_biColorText,
            this.m_biCorBkgTesto,
            this.m_biColoBkgDoc,
            this.m_biTextFrame,
            this.m_biBorderTextFrame,
            this.m_biAttributi,
            this.m_biIncrLevel,
            this.m_biDecrLevel,
            this.m_bi123,
            this.m_biAbc,
            this.m_biCAbc,
            this.m_biI,
            this.m_biCi,
            this.m_biElenchi,
            this.m_sbiTabInsert,
            this.m_sbiTabDelete,
            this.m_sbiTabSplit,
            this.m_sbiTabSelect,
            this.m_biTabProperties,
            this.m_biTabInsTable,
            this.m_biTabInsColLeft,
            this.m_biTabInsColRight,
            this.m_biTabInsRowAbove,
            this.m_biTabInsRowBelow,
            this.m_biTabDelTable,
            this.m_biTabDelRow,
            this.m_biTabDelCol,
            this.m_biTabSplitAbove,
            this.m_biTabSplitBelow,
            this.m_biTabSelTable,
            this.m_biTabSelRow,
            this.m_biTabSelCell,
            this.m_biBold,
            this.m_biItalic,
            this.m_biUnderLine,
            this.m_biAlignLeft,
            this.m_biCenter,
            this.m_biAlignRight,
            this.m_biGiustify,
            this.m_biElPuntato,
            this.m_biElNumerato,
            this.m_biColorFont,
            this.rgbiFont,
            this.rgbiFontColor,
            this.beiFontSize,
            this.bbiFontColorPopup,
            this.m_biSwitchBetweenHeaderAndFooter,
            this.m_biDefault,
            this.m_biIntFirstPage,
            this.m_biRemove,
            this.barButtonGroup1,
            this.barButtonGroup2,
            this.barButtonGroup3,
            this.barButtonGroup4,
            this.m_biSezione,
            this.barButtonItem2,
            this.barEditItem1,
            this.barButtonItem3,
            this.m_biFont,
            this.barStaticItem1});
			this.ribbon.LargeImages = this.m_icLarge;
			this.ribbon.MaxItemId = 151;
			this.ribbon.Name = "ribbon";
			this.ribbon.PageHeaderItemLinks.Add(this.barStaticItem1);
			this.ribbon.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.m_rpHome,
            this.m_rpInserisci,
            this.m_rpFormato});
			this.ribbon.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemSpinEdit1,
            this.repositoryItemFontEdit1,
            this.repositoryItemFontEdit2,
            this.repositoryItemSpinEdit2,
            this.repositoryItemTextEdit1,
            this.repositoryItemFontEdit3,
            this.repositoryItemSpinEdit3,
            this.repositoryItemComboBox1,
            this.repositoryItemButtonEdit1});
			this.ribbon.SelectedPage = this.m_rpHome;
			this.ribbon.StatusBar = this.ribbonStatusBar;
			this.ribbon.TransparentEditors = true;
			// 
			// pmAppMain
			// 
			this.pmAppMain.BottomPaneControlContainer = null;
			this.pmAppMain.ItemLinks.Add(this.m_sbiNew);
			this.pmAppMain.ItemLinks.Add(this.m_sbiOpen);
			this.pmAppMain.ItemLinks.Add(this.m_sbiRecentfiles, true);
			this.pmAppMain.ItemLinks.Add(this.m_sbiSave, true);
			this.pmAppMain.ItemLinks.Add(this.m_biExport);
			this.pmAppMain.ItemLinks.Add(this.m_biPrint);
			this.pmAppMain.ItemLinks.Add(this.m_biExit, true);
			this.pmAppMain.Name = "pmAppMain";
			this.pmAppMain.Ribbon = this.ribbon;
			this.pmAppMain.RightPaneControlContainer = null;
			this.pmAppMain.RightPaneWidth = 240;
			this.pmAppMain.ShowRightPane = true;
			// 
			// m_sbiNew
			// 
			resources.ApplyResources(this.m_sbiNew, "m_sbiNew");
			this.m_sbiNew.CategoryGuid = new System.Guid("cdc18c71-03f3-4af9-8fde-468a5ce54da7");
			this.m_sbiNew.Id = 4;
			this.m_sbiNew.ImageIndex = 6;
			this.m_sbiNew.LargeImageIndex = 0;
			this.m_sbiNew.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biNew),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biNewTemplate)});
			this.m_sbiNew.Name = "m_sbiNew";
			// 
			// m_biNew
			// 
			resources.ApplyResources(this.m_biNew, "m_biNew");
			this.m_biNew.CategoryGuid = new System.Guid("cdc18c71-03f3-4af9-8fde-468a5ce54da7");
			this.m_biNew.Id = 11;
			this.m_biNew.ImageIndex = 6;
			this.m_biNew.LargeImageIndex = 0;
			this.m_biNew.Name = "m_biNew";
			this.m_biNew.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(m_biNew_ItemClick);
			// 
			// m_biNewTemplate
			// 
			resources.ApplyResources(this.m_biNewTemplate, "m_biNewTemplate");
			this.m_biNewTemplate.CategoryGuid = new System.Guid("cdc18c71-03f3-4af9-8fde-468a5ce54da7");
			this.m_biNewTemplate.Id = 12;
			this.m_biNewTemplate.Name = "m_biNewTemplate";
			// 
			// m_sbiOpen
			// 
			resources.ApplyResources(this.m_sbiOpen, "m_sbiOpen");
			this.m_sbiOpen.CategoryGuid = new System.Guid("cdc18c71-03f3-4af9-8fde-468a5ce54da7");
			this.m_sbiOpen.Id = 6;
			this.m_sbiOpen.ImageIndex = 7;
			this.m_sbiOpen.LargeImageIndex = 9;
			this.m_sbiOpen.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biOpen),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biOpenTemplate)});
			this.m_sbiOpen.Name = "m_sbiOpen";
			// 
			// m_biOpen
			// 
			resources.ApplyResources(this.m_biOpen, "m_biOpen");
			this.m_biOpen.CategoryGuid = new System.Guid("cdc18c71-03f3-4af9-8fde-468a5ce54da7");
			this.m_biOpen.Id = 15;
			this.m_biOpen.ImageIndex = 7;
			this.m_biOpen.LargeImageIndex = 9;
			this.m_biOpen.Name = "m_biOpen";
			this.m_biOpen.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(m_biOpen_ItemClick);
			// 
			// m_biOpenTemplate
			// 
			resources.ApplyResources(this.m_biOpenTemplate, "m_biOpenTemplate");
			this.m_biOpenTemplate.CategoryGuid = new System.Guid("cdc18c71-03f3-4af9-8fde-468a5ce54da7");
			this.m_biOpenTemplate.Id = 16;
			this.m_biOpenTemplate.Name = "m_biOpenTemplate";
			// 
			// m_sbiRecentfiles
			// 
			resources.ApplyResources(this.m_sbiRecentfiles, "m_sbiRecentfiles");
			this.m_sbiRecentfiles.CategoryGuid = new System.Guid("cdc18c71-03f3-4af9-8fde-468a5ce54da7");
			this.m_sbiRecentfiles.Id = 17;
			this.m_sbiRecentfiles.Name = "m_sbiRecentfiles";
			this.m_sbiRecentfiles.Popup += new System.EventHandler(m_sbiRecentfiles_Popup);
			// 
			// m_sbiSave
			// 
			resources.ApplyResources(this.m_sbiSave, "m_sbiSave");
			this.m_sbiSave.CategoryGuid = new System.Guid("cdc18c71-03f3-4af9-8fde-468a5ce54da7");
			this.m_sbiSave.Id = 5;
			this.m_sbiSave.ImageIndex = 21;
			this.m_sbiSave.LargeImageIndex = 2;
			this.m_sbiSave.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biSaveAs)});
			this.m_sbiSave.Name = "m_sbiSave";
			// 
			// m_biSaveAs
			// 
			resources.ApplyResources(this.m_biSaveAs, "m_biSaveAs");
			this.m_biSaveAs.CategoryGuid = new System.Guid("cdc18c71-03f3-4af9-8fde-468a5ce54da7");
			this.m_biSaveAs.Id = 56;
			this.m_biSaveAs.Name = "m_biSaveAs";
			this.m_biSaveAs.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(m_biSaveAs_ItemClick);
			// 
			// m_biExport
			// 
			resources.ApplyResources(this.m_biExport, "m_biExport");
			this.m_biExport.CategoryGuid = new System.Guid("cdc18c71-03f3-4af9-8fde-468a5ce54da7");
			this.m_biExport.Id = 19;
			this.m_biExport.ImageIndex = 31;
			this.m_biExport.LargeImageIndex = 12;
			this.m_biExport.Name = "m_biExport";
			this.m_biExport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(m_biExport_ItemClick);
			// 
			// m_biPrint
			// 
			resources.ApplyResources(this.m_biPrint, "m_biPrint");
			this.m_biPrint.CategoryGuid = new System.Guid("cdc18c71-03f3-4af9-8fde-468a5ce54da7");
			this.m_biPrint.Id = 7;
			this.m_biPrint.ImageIndex = 9;
			this.m_biPrint.LargeImageIndex = 6;
			this.m_biPrint.Name = "m_biPrint";
			this.m_biPrint.RibbonStyle = ((DevExpress.XtraBars.Ribbon.RibbonItemStyles)((DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithoutText)));
			this.m_biPrint.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(m_biPrint_ItemClick);
			// 
			// m_biExit
			// 
			resources.ApplyResources(this.m_biExit, "m_biExit");
			this.m_biExit.CategoryGuid = new System.Guid("cdc18c71-03f3-4af9-8fde-468a5ce54da7");
			this.m_biExit.Id = 18;
			this.m_biExit.ImageIndex = 22;
			this.m_biExit.LargeImageIndex = 1;
			this.m_biExit.Name = "m_biExit";
			this.m_biExit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(m_biExit_ItemClick);
			// 
			// m_icSmall
			// 
			this.m_icSmall.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("m_icSmall.ImageStream")));
			// 
			// m_biPageSetup
			// 
			resources.ApplyResources(this.m_biPageSetup, "m_biPageSetup");
			this.m_biPageSetup.CategoryGuid = new System.Guid("cdc18c71-03f3-4af9-8fde-468a5ce54da7");
			this.m_biPageSetup.Id = 8;
			this.m_biPageSetup.ImageIndex = 30;
			this.m_biPageSetup.LargeImageIndex = 11;
			this.m_biPageSetup.Name = "m_biPageSetup";
			this.m_biPageSetup.RibbonStyle = ((DevExpress.XtraBars.Ribbon.RibbonItemStyles)((DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithoutText)));
			this.m_biPageSetup.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(m_biPageSetup_ItemClick);
			// 
			// m_biPrintPreview
			// 
			resources.ApplyResources(this.m_biPrintPreview, "m_biPrintPreview");
			this.m_biPrintPreview.CategoryGuid = new System.Guid("cdc18c71-03f3-4af9-8fde-468a5ce54da7");
			this.m_biPrintPreview.Id = 9;
			this.m_biPrintPreview.ImageIndex = 29;
			this.m_biPrintPreview.LargeImageIndex = 10;
			this.m_biPrintPreview.Name = "m_biPrintPreview";
			this.m_biPrintPreview.RibbonStyle = ((DevExpress.XtraBars.Ribbon.RibbonItemStyles)((DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText | DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithoutText)));
			this.m_biPrintPreview.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(m_biPrintPreview_ItemClick);
			// 
			// m_biUndo
			// 
			resources.ApplyResources(this.m_biUndo, "m_biUndo");
			this.m_biUndo.CategoryGuid = new System.Guid("21dfe0cb-4b12-43b4-8306-c2edddf39ae2");
			this.m_biUndo.Id = 20;
			this.m_biUndo.ImageIndex = 11;
			this.m_biUndo.Name = "m_biUndo";
			this.m_biUndo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuEdit_Undo_Click);
			// 
			// m_biRedo
			// 
			resources.ApplyResources(this.m_biRedo, "m_biRedo");
			this.m_biRedo.CategoryGuid = new System.Guid("21dfe0cb-4b12-43b4-8306-c2edddf39ae2");
			this.m_biRedo.Id = 21;
			this.m_biRedo.ImageIndex = 23;
			this.m_biRedo.Name = "m_biRedo";
			this.m_biRedo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuEdit_Redo_Click);
			// 
			// m_biTaglia
			// 
			resources.ApplyResources(this.m_biTaglia, "m_biTaglia");
			this.m_biTaglia.CategoryGuid = new System.Guid("21dfe0cb-4b12-43b4-8306-c2edddf39ae2");
			this.m_biTaglia.Id = 22;
			this.m_biTaglia.ImageIndex = 2;
			this.m_biTaglia.Name = "m_biTaglia";
			this.m_biTaglia.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuEdit_Cut_Click);
			// 
			// m_biCopy
			// 
			resources.ApplyResources(this.m_biCopy, "m_biCopy");
			this.m_biCopy.CategoryGuid = new System.Guid("21dfe0cb-4b12-43b4-8306-c2edddf39ae2");
			this.m_biCopy.Id = 23;
			this.m_biCopy.ImageIndex = 1;
			this.m_biCopy.Name = "m_biCopy";
			this.m_biCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuEdit_Copy_Click);
			// 
			// m_biPaste
			// 
			resources.ApplyResources(this.m_biPaste, "m_biPaste");
			this.m_biPaste.CategoryGuid = new System.Guid("21dfe0cb-4b12-43b4-8306-c2edddf39ae2");
			this.m_biPaste.Id = 24;
			this.m_biPaste.ImageIndex = 8;
			this.m_biPaste.LargeImageIndex = 3;
			this.m_biPaste.Name = "m_biPaste";
			this.m_biPaste.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuEdit_Paste_Click);
			// 
			// m_biDelete
			// 
			resources.ApplyResources(this.m_biDelete, "m_biDelete");
			this.m_biDelete.CategoryGuid = new System.Guid("21dfe0cb-4b12-43b4-8306-c2edddf39ae2");
			this.m_biDelete.Id = 25;
			this.m_biDelete.ImageIndex = 13;
			this.m_biDelete.Name = "m_biDelete";
			this.m_biDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuEdit_Delete_Click);
			// 
			// m_biSelectAll
			// 
			resources.ApplyResources(this.m_biSelectAll, "m_biSelectAll");
			this.m_biSelectAll.CategoryGuid = new System.Guid("21dfe0cb-4b12-43b4-8306-c2edddf39ae2");
			this.m_biSelectAll.Id = 26;
			this.m_biSelectAll.Name = "m_biSelectAll";
			this.m_biSelectAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(m_biSelectAll_ItemClick);
			// 
			// m_biFind
			// 
			resources.ApplyResources(this.m_biFind, "m_biFind");
			this.m_biFind.CategoryGuid = new System.Guid("21dfe0cb-4b12-43b4-8306-c2edddf39ae2");
			this.m_biFind.Id = 27;
			this.m_biFind.ImageIndex = 3;
			this.m_biFind.Name = "m_biFind";
			this.m_biFind.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuEdit_Find_Click);
			// 
			// m_biReplace
			// 
			resources.ApplyResources(this.m_biReplace, "m_biReplace");
			this.m_biReplace.CategoryGuid = new System.Guid("21dfe0cb-4b12-43b4-8306-c2edddf39ae2");
			this.m_biReplace.Id = 28;
			this.m_biReplace.ImageIndex = 14;
			this.m_biReplace.Name = "m_biReplace";
			this.m_biReplace.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuEdit_Replace_Click);
			// 
			// m_biHyperLink
			// 
			resources.ApplyResources(this.m_biHyperLink, "m_biHyperLink");
			this.m_biHyperLink.CategoryGuid = new System.Guid("21dfe0cb-4b12-43b4-8306-c2edddf39ae2");
			this.m_biHyperLink.Id = 29;
			this.m_biHyperLink.Name = "m_biHyperLink";
			this.m_biHyperLink.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuEdit_Hyperlink_Click);
			// 
			// m_biOggetto
			// 
			resources.ApplyResources(this.m_biOggetto, "m_biOggetto");
			this.m_biOggetto.CategoryGuid = new System.Guid("21dfe0cb-4b12-43b4-8306-c2edddf39ae2");
			this.m_biOggetto.Id = 30;
			this.m_biOggetto.Name = "m_biOggetto";
			this.m_biOggetto.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuEdit_Target_Click);
			// 
			// m_biPdf
			// 
			resources.ApplyResources(this.m_biPdf, "m_biPdf");
			this.m_biPdf.CategoryGuid = new System.Guid("21dfe0cb-4b12-43b4-8306-c2edddf39ae2");
			this.m_biPdf.Id = 31;
			this.m_biPdf.ImageIndex = 33;
			this.m_biPdf.Name = "m_biPdf";
			this.m_biPdf.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuOptions_PDF_Click);
			// 
			// m_biHtml
			// 
			resources.ApplyResources(this.m_biHtml, "m_biHtml");
			this.m_biHtml.CategoryGuid = new System.Guid("21dfe0cb-4b12-43b4-8306-c2edddf39ae2");
			this.m_biHtml.Id = 32;
			this.m_biHtml.ImageIndex = 32;
			this.m_biHtml.Name = "m_biHtml";
			this.m_biHtml.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuOptions_HTML_Click);
			// 
			// m_biFile
			// 
			resources.ApplyResources(this.m_biFile, "m_biFile");
			this.m_biFile.CategoryGuid = new System.Guid("beca5cc3-79bd-4ec8-b5db-9090933adcc8");
			this.m_biFile.Id = 33;
			this.m_biFile.ImageIndex = 35;
			this.m_biFile.Name = "m_biFile";
			this.m_biFile.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuInsert_File_Click);
			// 
			// m_biImage
			// 
			resources.ApplyResources(this.m_biImage, "m_biImage");
			this.m_biImage.CategoryGuid = new System.Guid("beca5cc3-79bd-4ec8-b5db-9090933adcc8");
			this.m_biImage.Id = 34;
			this.m_biImage.ImageIndex = 37;
			this.m_biImage.Name = "m_biImage";
			this.m_biImage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuInsert_Image_Click);
			// 
			// m_biFrameText
			// 
			resources.ApplyResources(this.m_biFrameText, "m_biFrameText");
			this.m_biFrameText.CategoryGuid = new System.Guid("beca5cc3-79bd-4ec8-b5db-9090933adcc8");
			this.m_biFrameText.Id = 35;
			this.m_biFrameText.ImageIndex = 38;
			this.m_biFrameText.Name = "m_biFrameText";
			this.m_biFrameText.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuInsert_TextFrame_Click);
			// 
			// m_biInsertHyperLink
			// 
			resources.ApplyResources(this.m_biInsertHyperLink, "m_biInsertHyperLink");
			this.m_biInsertHyperLink.CategoryGuid = new System.Guid("beca5cc3-79bd-4ec8-b5db-9090933adcc8");
			this.m_biInsertHyperLink.Id = 36;
			this.m_biInsertHyperLink.ImageIndex = 36;
			this.m_biInsertHyperLink.Name = "m_biInsertHyperLink";
			this.m_biInsertHyperLink.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuInsert_Hyperlink_Click);
			// 
			// m_biTarget
			// 
			resources.ApplyResources(this.m_biTarget, "m_biTarget");
			this.m_biTarget.CategoryGuid = new System.Guid("beca5cc3-79bd-4ec8-b5db-9090933adcc8");
			this.m_biTarget.Id = 37;
			this.m_biTarget.Name = "m_biTarget";
			this.m_biTarget.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuInsert_Target_Click);
			// 
			// m_biBreak
			// 
			resources.ApplyResources(this.m_biBreak, "m_biBreak");
			this.m_biBreak.CategoryGuid = new System.Guid("beca5cc3-79bd-4ec8-b5db-9090933adcc8");
			this.m_biBreak.Id = 38;
			this.m_biBreak.ImageIndex = 34;
			this.m_biBreak.Name = "m_biBreak";
			this.m_biBreak.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(m_biBreak_ItemClick);
			// 
			// m_biDraft
			// 
			this.m_biDraft.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			resources.ApplyResources(this.m_biDraft, "m_biDraft");
			this.m_biDraft.CategoryGuid = new System.Guid("0c580891-d042-42ec-bbe0-9c651e331edc");
			this.m_biDraft.Id = 40;
			this.m_biDraft.Name = "m_biDraft";
			this.m_biDraft.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuView_Normal_Click);
			// 
			// m_biHeadFoot
			// 
			resources.ApplyResources(this.m_biHeadFoot, "m_biHeadFoot");
			this.m_biHeadFoot.CategoryGuid = new System.Guid("0c580891-d042-42ec-bbe0-9c651e331edc");
			this.m_biHeadFoot.Id = 41;
			this.m_biHeadFoot.Name = "m_biHeadFoot";
			this.m_biHeadFoot.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuView_HeadersAndFooters_Click);
			// 
			// m_sbiZoom
			// 
			resources.ApplyResources(this.m_sbiZoom, "m_sbiZoom");
			this.m_sbiZoom.CategoryGuid = new System.Guid("0c580891-d042-42ec-bbe0-9c651e331edc");
			this.m_sbiZoom.Id = 47;
			this.m_sbiZoom.ImageIndex = 39;
			this.m_sbiZoom.LargeImageIndex = 13;
			this.m_sbiZoom.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biZoom25),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biZoom50),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biZoom75),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biZoom100),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biZoom150),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biZoom200),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biZoom300)});
			this.m_sbiZoom.Name = "m_sbiZoom";
			this.m_sbiZoom.Popup += new System.EventHandler(this.m_sbiLayout_Popup);
			// 
			// m_biZoom25
			// 
			this.m_biZoom25.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			resources.ApplyResources(this.m_biZoom25, "m_biZoom25");
			this.m_biZoom25.CategoryGuid = new System.Guid("0c580891-d042-42ec-bbe0-9c651e331edc");
			this.m_biZoom25.Id = 49;
			this.m_biZoom25.Name = "m_biZoom25";
			this.m_biZoom25.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuView_Zoom_25_Click);
			// 
			// m_biZoom50
			// 
			this.m_biZoom50.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			resources.ApplyResources(this.m_biZoom50, "m_biZoom50");
			this.m_biZoom50.CategoryGuid = new System.Guid("0c580891-d042-42ec-bbe0-9c651e331edc");
			this.m_biZoom50.Id = 50;
			this.m_biZoom50.Name = "m_biZoom50";
			this.m_biZoom50.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuView_Zoom_50_Click);
			// 
			// m_biZoom75
			// 
			this.m_biZoom75.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			resources.ApplyResources(this.m_biZoom75, "m_biZoom75");
			this.m_biZoom75.CategoryGuid = new System.Guid("0c580891-d042-42ec-bbe0-9c651e331edc");
			this.m_biZoom75.Id = 51;
			this.m_biZoom75.Name = "m_biZoom75";
			this.m_biZoom75.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuView_Zoom_75_Click);
			// 
			// m_biZoom100
			// 
			this.m_biZoom100.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			resources.ApplyResources(this.m_biZoom100, "m_biZoom100");
			this.m_biZoom100.CategoryGuid = new System.Guid("0c580891-d042-42ec-bbe0-9c651e331edc");
			this.m_biZoom100.Id = 52;
			this.m_biZoom100.Name = "m_biZoom100";
			this.m_biZoom100.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuView_Zoom_100_Click);
			// 
			// m_biZoom150
			// 
			this.m_biZoom150.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			resources.ApplyResources(this.m_biZoom150, "m_biZoom150");
			this.m_biZoom150.CategoryGuid = new System.Guid("0c580891-d042-42ec-bbe0-9c651e331edc");
			this.m_biZoom150.Id = 53;
			this.m_biZoom150.Name = "m_biZoom150";
			this.m_biZoom150.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuView_Zoom_150_Click);
			// 
			// m_biZoom200
			// 
			this.m_biZoom200.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			resources.ApplyResources(this.m_biZoom200, "m_biZoom200");
			this.m_biZoom200.CategoryGuid = new System.Guid("0c580891-d042-42ec-bbe0-9c651e331edc");
			this.m_biZoom200.Id = 54;
			this.m_biZoom200.Name = "m_biZoom200";
			this.m_biZoom200.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuView_Zoom_200_Click);
			// 
			// m_biZoom300
			// 
			this.m_biZoom300.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			resources.ApplyResources(this.m_biZoom300, "m_biZoom300");
			this.m_biZoom300.CategoryGuid = new System.Guid("0c580891-d042-42ec-bbe0-9c651e331edc");
			this.m_biZoom300.Id = 55;
			this.m_biZoom300.Name = "m_biZoom300";
			this.m_biZoom300.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuView_Zoom_300_Click);
			// 
			// m_biLayoutPrint
			// 
			this.m_biLayoutPrint.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			resources.ApplyResources(this.m_biLayoutPrint, "m_biLayoutPrint");
			this.m_biLayoutPrint.CategoryGuid = new System.Guid("0c580891-d042-42ec-bbe0-9c651e331edc");
			this.m_biLayoutPrint.Down = true;
			this.m_biLayoutPrint.Id = 48;
			this.m_biLayoutPrint.Name = "m_biLayoutPrint";
			this.m_biLayoutPrint.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuView_PageLayout_Click);
			// 
			// m_sbiLayout
			// 
			resources.ApplyResources(this.m_sbiLayout, "m_sbiLayout");
			this.m_sbiLayout.CategoryGuid = new System.Guid("0c580891-d042-42ec-bbe0-9c651e331edc");
			this.m_sbiLayout.Id = 57;
			this.m_sbiLayout.ImageIndex = 12;
			this.m_sbiLayout.LargeImageIndex = 8;
			this.m_sbiLayout.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biDraft),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biLayoutPrint)});
			this.m_sbiLayout.Name = "m_sbiLayout";
			this.m_sbiLayout.Popup += new System.EventHandler(this.m_sbiLayout_Popup);
			// 
			// m_biCarattere
			// 
			resources.ApplyResources(this.m_biCarattere, "m_biCarattere");
			this.m_biCarattere.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_biCarattere.Id = 58;
			this.m_biCarattere.ImageIndex = 44;
			this.m_biCarattere.Name = "m_biCarattere";
			this.m_biCarattere.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_Character_Click);
			// 
			// m_biParagrafo
			// 
			resources.ApplyResources(this.m_biParagrafo, "m_biParagrafo");
			this.m_biParagrafo.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_biParagrafo.Id = 59;
			this.m_biParagrafo.Name = "m_biParagrafo";
			this.m_biParagrafo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_Paragraph_Click);
			// 
			// m_biTabulazioni
			// 
			resources.ApplyResources(this.m_biTabulazioni, "m_biTabulazioni");
			this.m_biTabulazioni.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_biTabulazioni.Id = 60;
			this.m_biTabulazioni.Name = "m_biTabulazioni";
			this.m_biTabulazioni.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_Tabs_Click);
			// 
			// m_sbiBullets
			// 
			resources.ApplyResources(this.m_sbiBullets, "m_sbiBullets");
			this.m_sbiBullets.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_sbiBullets.Id = 61;
			this.m_sbiBullets.LargeImageIndex = 14;
			this.m_sbiBullets.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biAttributi),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biDecrLevel),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biIncrLevel),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_bi123, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biAbc),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biCAbc),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biI),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biCi),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biElenchi)});
			this.m_sbiBullets.Name = "m_sbiBullets";
			// 
			// m_biAttributi
			// 
			resources.ApplyResources(this.m_biAttributi, "m_biAttributi");
			this.m_biAttributi.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_biAttributi.Id = 74;
			this.m_biAttributi.Name = "m_biAttributi";
			this.m_biAttributi.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_BulletsAndNumbering_Attributes_Click);
			// 
			// m_biDecrLevel
			// 
			resources.ApplyResources(this.m_biDecrLevel, "m_biDecrLevel");
			this.m_biDecrLevel.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_biDecrLevel.Id = 76;
			this.m_biDecrLevel.ImageIndex = 42;
			this.m_biDecrLevel.Name = "m_biDecrLevel";
			this.m_biDecrLevel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_BulletsAndNumbering_DecreaseLevel_Click);
			// 
			// m_biIncrLevel
			// 
			resources.ApplyResources(this.m_biIncrLevel, "m_biIncrLevel");
			this.m_biIncrLevel.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_biIncrLevel.Id = 75;
			this.m_biIncrLevel.ImageIndex = 43;
			this.m_biIncrLevel.Name = "m_biIncrLevel";
			this.m_biIncrLevel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_BulletsAndNumbering_IncreaseLevel_Click);
			// 
			// m_bi123
			// 
			resources.ApplyResources(this.m_bi123, "m_bi123");
			this.m_bi123.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_bi123.Id = 77;
			this.m_bi123.Name = "m_bi123";
			this.m_bi123.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_BulletsAndNumbering_ArabicNumbers_Click);
			// 
			// m_biAbc
			// 
			resources.ApplyResources(this.m_biAbc, "m_biAbc");
			this.m_biAbc.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_biAbc.Id = 78;
			this.m_biAbc.Name = "m_biAbc";
			this.m_biAbc.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_BulletsAndNumbering_CapitalLetters_Click);
			// 
			// m_biCAbc
			// 
			resources.ApplyResources(this.m_biCAbc, "m_biCAbc");
			this.m_biCAbc.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_biCAbc.Id = 79;
			this.m_biCAbc.Name = "m_biCAbc";
			this.m_biCAbc.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_BulletsAndNumbering_Letters_Click);
			// 
			// m_biI
			// 
			resources.ApplyResources(this.m_biI, "m_biI");
			this.m_biI.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_biI.Id = 80;
			this.m_biI.Name = "m_biI";
			this.m_biI.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_BulletsAndNumbering_RomanNumbers_Click);
			// 
			// m_biCi
			// 
			resources.ApplyResources(this.m_biCi, "m_biCi");
			this.m_biCi.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_biCi.Id = 81;
			this.m_biCi.Name = "m_biCi";
			this.m_biCi.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_BulletsAndNumbering_SmallRomanNumbers_Click);
			// 
			// m_biElenchi
			// 
			resources.ApplyResources(this.m_biElenchi, "m_biElenchi");
			this.m_biElenchi.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_biElenchi.Id = 82;
			this.m_biElenchi.ImageIndex = 41;
			this.m_biElenchi.Name = "m_biElenchi";
			this.m_biElenchi.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_BulletsAndNumbering_Bullets_Click);
			// 
			// m_biHeaderFooter
			// 
			resources.ApplyResources(this.m_biHeaderFooter, "m_biHeaderFooter");
			this.m_biHeaderFooter.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_biHeaderFooter.Id = 62;
			this.m_biHeaderFooter.Name = "m_biHeaderFooter";
			this.m_biHeaderFooter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_HeadersFooters_Click);
			// 
			// barButtonItem1
			// 
			resources.ApplyResources(this.barButtonItem1, "barButtonItem1");
			this.barButtonItem1.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.barButtonItem1.Id = 63;
			this.barButtonItem1.ImageIndex = 47;
			this.barButtonItem1.Name = "barButtonItem1";
			this.barButtonItem1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_Styles_Click);
			// 
			// m_biImmagine
			// 
			resources.ApplyResources(this.m_biImmagine, "m_biImmagine");
			this.m_biImmagine.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_biImmagine.Id = 64;
			this.m_biImmagine.ImageIndex = 46;
			this.m_biImmagine.Name = "m_biImmagine";
			this.m_biImmagine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_Image_Click);
			// 
			// m_sbiCasellaTesto
			// 
			resources.ApplyResources(this.m_sbiCasellaTesto, "m_sbiCasellaTesto");
			this.m_sbiCasellaTesto.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_sbiCasellaTesto.Id = 65;
			this.m_sbiCasellaTesto.LargeImageIndex = 15;
			this.m_sbiCasellaTesto.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biTextFrame),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biBorderTextFrame)});
			this.m_sbiCasellaTesto.Name = "m_sbiCasellaTesto";
			this.m_sbiCasellaTesto.Popup += new System.EventHandler(this.m_sbiCasellaTesto_Popup);
			// 
			// m_biTextFrame
			// 
			resources.ApplyResources(this.m_biTextFrame, "m_biTextFrame");
			this.m_biTextFrame.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_biTextFrame.Id = 72;
			this.m_biTextFrame.Name = "m_biTextFrame";
			this.m_biTextFrame.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_TextFrame_Click);
			// 
			// m_biBorderTextFrame
			// 
			this.m_biBorderTextFrame.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			resources.ApplyResources(this.m_biBorderTextFrame, "m_biBorderTextFrame");
			this.m_biBorderTextFrame.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_biBorderTextFrame.Down = true;
			this.m_biBorderTextFrame.Id = 73;
			this.m_biBorderTextFrame.Name = "m_biBorderTextFrame";
			this.m_biBorderTextFrame.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_TextFrameMarkerLines_Click);
			// 
			// m_biColorText
			// 
			resources.ApplyResources(this.m_biColorText, "m_biColorText");
			this.m_biColorText.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_biColorText.Id = 69;
			this.m_biColorText.ImageIndex = 45;
			this.m_biColorText.Name = "m_biColorText";
			this.m_biColorText.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_TextColor_Click);
			// 
			// m_biCorBkgTesto
			// 
			resources.ApplyResources(this.m_biCorBkgTesto, "m_biCorBkgTesto");
			this.m_biCorBkgTesto.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_biCorBkgTesto.Id = 70;
			this.m_biCorBkgTesto.ImageIndex = 45;
			this.m_biCorBkgTesto.Name = "m_biCorBkgTesto";
			this.m_biCorBkgTesto.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_TextbackgroundColor_Click);
			// 
			// m_biColoBkgDoc
			// 
			resources.ApplyResources(this.m_biColoBkgDoc, "m_biColoBkgDoc");
			this.m_biColoBkgDoc.CategoryGuid = new System.Guid("7cb47236-0fe9-44b2-a06d-b20f0eaaefb8");
			this.m_biColoBkgDoc.Id = 71;
			this.m_biColoBkgDoc.ImageIndex = 45;
			this.m_biColoBkgDoc.Name = "m_biColoBkgDoc";
			this.m_biColoBkgDoc.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuFormat_DocumentBackgroundColor_Click);
			// 
			// m_sbiTabInsert
			// 
			resources.ApplyResources(this.m_sbiTabInsert, "m_sbiTabInsert");
			this.m_sbiTabInsert.CategoryGuid = new System.Guid("c9d43a0b-84dd-4573-8d0e-f202f73a78d9");
			this.m_sbiTabInsert.Id = 83;
			this.m_sbiTabInsert.ImageIndex = 50;
			this.m_sbiTabInsert.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biTabInsTable),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biTabInsColLeft, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biTabInsColRight),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biTabInsRowAbove, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biTabInsRowBelow)});
			this.m_sbiTabInsert.Name = "m_sbiTabInsert";
			this.m_sbiTabInsert.Popup += new System.EventHandler(this.m_sbiTabInsert_Popup);
			// 
			// m_biTabInsTable
			// 
			resources.ApplyResources(this.m_biTabInsTable, "m_biTabInsTable");
			this.m_biTabInsTable.CategoryGuid = new System.Guid("c9d43a0b-84dd-4573-8d0e-f202f73a78d9");
			this.m_biTabInsTable.Id = 88;
			this.m_biTabInsTable.Name = "m_biTabInsTable";
			this.m_biTabInsTable.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(m_biTabInsTable_ItemClick);
			// 
			// m_biTabInsColLeft
			// 
			resources.ApplyResources(this.m_biTabInsColLeft, "m_biTabInsColLeft");
			this.m_biTabInsColLeft.CategoryGuid = new System.Guid("c9d43a0b-84dd-4573-8d0e-f202f73a78d9");
			this.m_biTabInsColLeft.Id = 89;
			this.m_biTabInsColLeft.Name = "m_biTabInsColLeft";
			this.m_biTabInsColLeft.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(m_biTabInsColLeft_ItemClick);
			// 
			// m_biTabInsColRight
			// 
			resources.ApplyResources(this.m_biTabInsColRight, "m_biTabInsColRight");
			this.m_biTabInsColRight.CategoryGuid = new System.Guid("c9d43a0b-84dd-4573-8d0e-f202f73a78d9");
			this.m_biTabInsColRight.Id = 90;
			this.m_biTabInsColRight.Name = "m_biTabInsColRight";
			this.m_biTabInsColRight.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(m_biTabInsColRight_ItemClick);
			// 
			// m_biTabInsRowAbove
			// 
			resources.ApplyResources(this.m_biTabInsRowAbove, "m_biTabInsRowAbove");
			this.m_biTabInsRowAbove.CategoryGuid = new System.Guid("c9d43a0b-84dd-4573-8d0e-f202f73a78d9");
			this.m_biTabInsRowAbove.Id = 91;
			this.m_biTabInsRowAbove.Name = "m_biTabInsRowAbove";
			this.m_biTabInsRowAbove.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuTable_Insert_RowAbove_Click);
			// 
			// m_biTabInsRowBelow
			// 
			resources.ApplyResources(this.m_biTabInsRowBelow, "m_biTabInsRowBelow");
			this.m_biTabInsRowBelow.CategoryGuid = new System.Guid("c9d43a0b-84dd-4573-8d0e-f202f73a78d9");
			this.m_biTabInsRowBelow.Id = 92;
			this.m_biTabInsRowBelow.Name = "m_biTabInsRowBelow";
			this.m_biTabInsRowBelow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuTable_Insert_RowBelow_Click);
			// 
			// m_sbiTabDelete
			// 
			resources.ApplyResources(this.m_sbiTabDelete, "m_sbiTabDelete");
			this.m_sbiTabDelete.CategoryGuid = new System.Guid("c9d43a0b-84dd-4573-8d0e-f202f73a78d9");
			this.m_sbiTabDelete.Id = 84;
			this.m_sbiTabDelete.ImageIndex = 49;
			this.m_sbiTabDelete.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biTabDelTable),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biTabDelCol),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biTabDelRow)});
			this.m_sbiTabDelete.Name = "m_sbiTabDelete";
			this.m_sbiTabDelete.Popup += new System.EventHandler(this.mnuTable_Delete_Popup);
			// 
			// m_biTabDelTable
			// 
			resources.ApplyResources(this.m_biTabDelTable, "m_biTabDelTable");
			this.m_biTabDelTable.CategoryGuid = new System.Guid("c9d43a0b-84dd-4573-8d0e-f202f73a78d9");
			this.m_biTabDelTable.Id = 93;
			this.m_biTabDelTable.Name = "m_biTabDelTable";
			this.m_biTabDelTable.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuTable_Delete_Table_Click);
			// 
			// m_biTabDelCol
			// 
			resources.ApplyResources(this.m_biTabDelCol, "m_biTabDelCol");
			this.m_biTabDelCol.CategoryGuid = new System.Guid("c9d43a0b-84dd-4573-8d0e-f202f73a78d9");
			this.m_biTabDelCol.Id = 95;
			this.m_biTabDelCol.Name = "m_biTabDelCol";
			this.m_biTabDelCol.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuTable_Delete_Column_Click);
			// 
			// m_biTabDelRow
			// 
			resources.ApplyResources(this.m_biTabDelRow, "m_biTabDelRow");
			this.m_biTabDelRow.CategoryGuid = new System.Guid("c9d43a0b-84dd-4573-8d0e-f202f73a78d9");
			this.m_biTabDelRow.Id = 94;
			this.m_biTabDelRow.Name = "m_biTabDelRow";
			this.m_biTabDelRow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuTable_Delete_Rows_Click);
			// 
			// m_sbiTabSplit
			// 
			resources.ApplyResources(this.m_sbiTabSplit, "m_sbiTabSplit");
			this.m_sbiTabSplit.CategoryGuid = new System.Guid("c9d43a0b-84dd-4573-8d0e-f202f73a78d9");
			this.m_sbiTabSplit.Id = 85;
			this.m_sbiTabSplit.ImageIndex = 48;
			this.m_sbiTabSplit.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biTabSplitAbove),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biTabSplitBelow)});
			this.m_sbiTabSplit.Name = "m_sbiTabSplit";
			// 
			// m_biTabSplitAbove
			// 
			resources.ApplyResources(this.m_biTabSplitAbove, "m_biTabSplitAbove");
			this.m_biTabSplitAbove.CategoryGuid = new System.Guid("c9d43a0b-84dd-4573-8d0e-f202f73a78d9");
			this.m_biTabSplitAbove.Id = 96;
			this.m_biTabSplitAbove.Name = "m_biTabSplitAbove";
			this.m_biTabSplitAbove.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuTable_Split_Above_Click);
			// 
			// m_biTabSplitBelow
			// 
			resources.ApplyResources(this.m_biTabSplitBelow, "m_biTabSplitBelow");
			this.m_biTabSplitBelow.CategoryGuid = new System.Guid("c9d43a0b-84dd-4573-8d0e-f202f73a78d9");
			this.m_biTabSplitBelow.Id = 97;
			this.m_biTabSplitBelow.Name = "m_biTabSplitBelow";
			this.m_biTabSplitBelow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuTable_Split_Below_Click);
			// 
			// m_sbiTabSelect
			// 
			resources.ApplyResources(this.m_sbiTabSelect, "m_sbiTabSelect");
			this.m_sbiTabSelect.CategoryGuid = new System.Guid("c9d43a0b-84dd-4573-8d0e-f202f73a78d9");
			this.m_sbiTabSelect.Id = 86;
			this.m_sbiTabSelect.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biTabSelTable),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biTabSelRow),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_biTabSelCell)});
			this.m_sbiTabSelect.Name = "m_sbiTabSelect";
			this.m_sbiTabSelect.Popup += new System.EventHandler(this.mnuTable_Select_Popup);
			// 
			// m_biTabSelTable
			// 
			resources.ApplyResources(this.m_biTabSelTable, "m_biTabSelTable");
			this.m_biTabSelTable.CategoryGuid = new System.Guid("c9d43a0b-84dd-4573-8d0e-f202f73a78d9");
			this.m_biTabSelTable.Id = 98;
			this.m_biTabSelTable.Name = "m_biTabSelTable";
			this.m_biTabSelTable.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuTable_Select_Table_Click);
			// 
			// m_biTabSelRow
			// 
			resources.ApplyResources(this.m_biTabSelRow, "m_biTabSelRow");
			this.m_biTabSelRow.CategoryGuid = new System.Guid("c9d43a0b-84dd-4573-8d0e-f202f73a78d9");
			this.m_biTabSelRow.Id = 99;
			this.m_biTabSelRow.Name = "m_biTabSelRow";
			this.m_biTabSelRow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuTable_Select_Row_Click);
			// 
			// m_biTabSelCell
			// 
			resources.ApplyResources(this.m_biTabSelCell, "m_biTabSelCell");
			this.m_biTabSelCell.CategoryGuid = new System.Guid("c9d43a0b-84dd-4573-8d0e-f202f73a78d9");
			this.m_biTabSelCell.Id = 100;
			this.m_biTabSelCell.Name = "m_biTabSelCell";
			this.m_biTabSelCell.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuTable_Select_Cell_Click);
			// 
			// m_biTabProperties
			// 
			resources.ApplyResources(this.m_biTabProperties, "m_biTabProperties");
			this.m_biTabProperties.CategoryGuid = new System.Guid("c9d43a0b-84dd-4573-8d0e-f202f73a78d9");
			this.m_biTabProperties.Id = 87;
			this.m_biTabProperties.ImageIndex = 51;
			this.m_biTabProperties.Name = "m_biTabProperties";
			this.m_biTabProperties.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuTable_Properties_Click);
			// 
			// m_biBold
			// 
			this.m_biBold.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			resources.ApplyResources(this.m_biBold, "m_biBold");
			this.m_biBold.CategoryGuid = new System.Guid("f181ce46-9a43-42b1-87dd-fe1204f1f660");
			this.m_biBold.Id = 101;
			this.m_biBold.ImageIndex = 15;
			this.m_biBold.Name = "m_biBold";
			this.m_biBold.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_biBold_ItemClick);
			// 
			// m_biItalic
			// 
			this.m_biItalic.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			resources.ApplyResources(this.m_biItalic, "m_biItalic");
			this.m_biItalic.CategoryGuid = new System.Guid("f181ce46-9a43-42b1-87dd-fe1204f1f660");
			this.m_biItalic.Id = 102;
			this.m_biItalic.ImageIndex = 16;
			this.m_biItalic.Name = "m_biItalic";
			this.m_biItalic.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_biItalic_ItemClick);
			// 
			// m_biUnderLine
			// 
			this.m_biUnderLine.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			resources.ApplyResources(this.m_biUnderLine, "m_biUnderLine");
			this.m_biUnderLine.CategoryGuid = new System.Guid("f181ce46-9a43-42b1-87dd-fe1204f1f660");
			this.m_biUnderLine.Id = 103;
			this.m_biUnderLine.ImageIndex = 17;
			this.m_biUnderLine.Name = "m_biUnderLine";
			this.m_biUnderLine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_biUnderLine_ItemClick);
			// 
			// m_biAlignLeft
			// 
			this.m_biAlignLeft.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			resources.ApplyResources(this.m_biAlignLeft, "m_biAlignLeft");
			this.m_biAlignLeft.CategoryGuid = new System.Guid("f181ce46-9a43-42b1-87dd-fe1204f1f660");
			this.m_biAlignLeft.Id = 104;
			this.m_biAlignLeft.ImageIndex = 55;
			this.m_biAlignLeft.Name = "m_biAlignLeft";
			this.m_biAlignLeft.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_biAlignLeft_ItemClick);
			// 
			// m_biCenter
			// 
			this.m_biCenter.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			resources.ApplyResources(this.m_biCenter, "m_biCenter");
			this.m_biCenter.CategoryGuid = new System.Guid("f181ce46-9a43-42b1-87dd-fe1204f1f660");
			this.m_biCenter.Id = 105;
			this.m_biCenter.ImageIndex = 53;
			this.m_biCenter.Name = "m_biCenter";
			this.m_biCenter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_biCenter_ItemClick);
			// 
			// m_biAlignRight
			// 
			this.m_biAlignRight.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			resources.ApplyResources(this.m_biAlignRight, "m_biAlignRight");
			this.m_biAlignRight.CategoryGuid = new System.Guid("f181ce46-9a43-42b1-87dd-fe1204f1f660");
			this.m_biAlignRight.Id = 106;
			this.m_biAlignRight.ImageIndex = 52;
			this.m_biAlignRight.Name = "m_biAlignRight";
			this.m_biAlignRight.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_biAlignRight_ItemClick);
			// 
			// m_biGiustify
			// 
			this.m_biGiustify.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			resources.ApplyResources(this.m_biGiustify, "m_biGiustify");
			this.m_biGiustify.CategoryGuid = new System.Guid("f181ce46-9a43-42b1-87dd-fe1204f1f660");
			this.m_biGiustify.Id = 107;
			this.m_biGiustify.ImageIndex = 54;
			this.m_biGiustify.Name = "m_biGiustify";
			this.m_biGiustify.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_biGiustify_ItemClick);
			// 
			// m_biElPuntato
			// 
			this.m_biElPuntato.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			resources.ApplyResources(this.m_biElPuntato, "m_biElPuntato");
			this.m_biElPuntato.CategoryGuid = new System.Guid("f181ce46-9a43-42b1-87dd-fe1204f1f660");
			this.m_biElPuntato.Id = 108;
			this.m_biElPuntato.ImageIndex = 41;
			this.m_biElPuntato.Name = "m_biElPuntato";
			this.m_biElPuntato.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_biElPuntato_ItemClick);
			// 
			// m_biElNumerato
			// 
			this.m_biElNumerato.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			resources.ApplyResources(this.m_biElNumerato, "m_biElNumerato");
			this.m_biElNumerato.CategoryGuid = new System.Guid("f181ce46-9a43-42b1-87dd-fe1204f1f660");
			this.m_biElNumerato.Id = 109;
			this.m_biElNumerato.Name = "m_biElNumerato";
			this.m_biElNumerato.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_biElNumerato_ItemClick);
			// 
			// m_biColorFont
			// 
			this.m_biColorFont.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
			this.m_biColorFont.CategoryGuid = new System.Guid("f181ce46-9a43-42b1-87dd-fe1204f1f660");
			this.m_biColorFont.DropDownControl = this.gddFontColor;
			this.m_biColorFont.Id = 111;
			this.m_biColorFont.ImageIndex = 5;
			this.m_biColorFont.Name = "m_biColorFont";
			this.m_biColorFont.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
			this.m_biColorFont.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.iFontColor_ItemClick);
			// 
			// gddFontColor
			// 
			this.gddFontColor.Gallery.Appearance.ItemCaption.Font = new System.Drawing.Font("Tahoma", 6.75F);
			this.gddFontColor.Gallery.Appearance.ItemCaption.Options.UseFont = true;
			this.gddFontColor.Gallery.Appearance.ItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.gddFontColor.Gallery.FilterCaption = "All Colors";
			this.gddFontColor.Gallery.FixedImageSize = false;
			resources.ApplyResources(galleryItemGroup9, "galleryItemGroup9");
			resources.ApplyResources(galleryItemGroup10, "galleryItemGroup10");
			this.gddFontColor.Gallery.Groups.AddRange(new DevExpress.XtraBars.Ribbon.GalleryItemGroup[] {
            galleryItemGroup9,
            galleryItemGroup10});
			this.gddFontColor.Gallery.ImageSize = new System.Drawing.Size(48, 16);
			this.gddFontColor.Gallery.ItemImageLocation = DevExpress.Utils.Locations.Top;
			this.gddFontColor.Gallery.RowCount = 5;
			this.gddFontColor.Gallery.ShowItemText = true;
			this.gddFontColor.Gallery.SizeMode = DevExpress.XtraBars.Ribbon.GallerySizeMode.Both;
			this.gddFontColor.Gallery.ItemClick += new DevExpress.XtraBars.Ribbon.GalleryItemClickEventHandler(this.gddFontColor_Gallery_ItemClick);
			this.gddFontColor.Gallery.CustomDrawItemImage += new DevExpress.XtraBars.Ribbon.GalleryItemCustomDrawEventHandler(this.gddFontColor_Gallery_CustomDrawItemImage);
			this.gddFontColor.Name = "gddFontColor";
			this.gddFontColor.Ribbon = this.ribbon;
			this.gddFontColor.Popup += new System.EventHandler(this.gddFontColor_Popup);
			// 
			// rgbiFont
			// 
			resources.ApplyResources(this.rgbiFont, "rgbiFont");
			this.rgbiFont.CategoryGuid = new System.Guid("f181ce46-9a43-42b1-87dd-fe1204f1f660");
			this.rgbiFont.Gallery.AllowHoverImages = true;
			resources.ApplyResources(galleryItemGroup7, "galleryItemGroup7");
			this.rgbiFont.Gallery.Groups.AddRange(new DevExpress.XtraBars.Ribbon.GalleryItemGroup[] {
            galleryItemGroup7});
			this.rgbiFont.Gallery.ItemClick += new DevExpress.XtraBars.Ribbon.GalleryItemClickEventHandler(this.rgbiFont_Gallery_ItemClick);
			this.rgbiFont.Id = 112;
			this.rgbiFont.Name = "rgbiFont";
			// 
			// rgbiFontColor
			// 
			resources.ApplyResources(this.rgbiFontColor, "rgbiFontColor");
			this.rgbiFontColor.CategoryGuid = new System.Guid("f181ce46-9a43-42b1-87dd-fe1204f1f660");
			resources.ApplyResources(galleryItemGroup8, "galleryItemGroup8");
			this.rgbiFontColor.Gallery.Groups.AddRange(new DevExpress.XtraBars.Ribbon.GalleryItemGroup[] {
            galleryItemGroup8});
			this.rgbiFontColor.Gallery.ItemClick += new DevExpress.XtraBars.Ribbon.GalleryItemClickEventHandler(this.rgbiFontColor_Gallery_ItemClick);
			this.rgbiFontColor.GalleryDropDown = this.gddFontColor;
			this.rgbiFontColor.Id = 113;
			this.rgbiFontColor.Name = "rgbiFontColor";
			// 
			// beiFontSize
			// 
			resources.ApplyResources(this.beiFontSize, "beiFontSize");
			this.beiFontSize.CategoryGuid = new System.Guid("f181ce46-9a43-42b1-87dd-fe1204f1f660");
			this.beiFontSize.Edit = this.repositoryItemSpinEdit1;
			this.beiFontSize.Id = 117;
			this.beiFontSize.Name = "beiFontSize";
			// 
			// repositoryItemSpinEdit1
			// 
			resources.ApplyResources(this.repositoryItemSpinEdit1, "repositoryItemSpinEdit1");
			this.repositoryItemSpinEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.repositoryItemSpinEdit1.IsFloatValue = false;
			this.repositoryItemSpinEdit1.Mask.EditMask = resources.GetString("repositoryItemSpinEdit1.Mask.EditMask");
			this.repositoryItemSpinEdit1.MaxValue = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.repositoryItemSpinEdit1.MinValue = new decimal(new int[] {
            6,
            0,
            0,
            0});
			this.repositoryItemSpinEdit1.Name = "repositoryItemSpinEdit1";
			// 
			// bbiFontColorPopup
			// 
			this.bbiFontColorPopup.ActAsDropDown = true;
			this.bbiFontColorPopup.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
			resources.ApplyResources(this.bbiFontColorPopup, "bbiFontColorPopup");
			this.bbiFontColorPopup.CategoryGuid = new System.Guid("f181ce46-9a43-42b1-87dd-fe1204f1f660");
			this.bbiFontColorPopup.DropDownControl = this.popupControlContainer1;
			this.bbiFontColorPopup.Id = 118;
			this.bbiFontColorPopup.Name = "bbiFontColorPopup";
			// 
			// popupControlContainer1
			// 
			this.popupControlContainer1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			resources.ApplyResources(this.popupControlContainer1, "popupControlContainer1");
			this.popupControlContainer1.Name = "popupControlContainer1";
			this.popupControlContainer1.Ribbon = this.ribbon;
			// 
			// m_biSwitchBetweenHeaderAndFooter
			// 
			resources.ApplyResources(this.m_biSwitchBetweenHeaderAndFooter, "m_biSwitchBetweenHeaderAndFooter");
			this.m_biSwitchBetweenHeaderAndFooter.CategoryGuid = new System.Guid("f181ce46-9a43-42b1-87dd-fe1204f1f660");
			this.m_biSwitchBetweenHeaderAndFooter.Id = 119;
			this.m_biSwitchBetweenHeaderAndFooter.ImageIndex = 57;
			this.m_biSwitchBetweenHeaderAndFooter.Name = "m_biSwitchBetweenHeaderAndFooter";
			this.m_biSwitchBetweenHeaderAndFooter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_biSwitchBetweenHeaderAndFooter_ItemClick);
			// 
			// m_biDefault
			// 
			resources.ApplyResources(this.m_biDefault, "m_biDefault");
			this.m_biDefault.CategoryGuid = new System.Guid("f181ce46-9a43-42b1-87dd-fe1204f1f660");
			this.m_biDefault.Id = 120;
			this.m_biDefault.ImageIndex = 56;
			this.m_biDefault.Name = "m_biDefault";
			this.m_biDefault.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_biDefault_ItemClick);
			// 
			// m_biIntFirstPage
			// 
			resources.ApplyResources(this.m_biIntFirstPage, "m_biIntFirstPage");
			this.m_biIntFirstPage.CategoryGuid = new System.Guid("f181ce46-9a43-42b1-87dd-fe1204f1f660");
			this.m_biIntFirstPage.Id = 121;
			this.m_biIntFirstPage.ImageIndex = 59;
			this.m_biIntFirstPage.Name = "m_biIntFirstPage";
			this.m_biIntFirstPage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_biIntFirstPage_ItemClick);
			// 
			// m_biRemove
			// 
			resources.ApplyResources(this.m_biRemove, "m_biRemove");
			this.m_biRemove.CategoryGuid = new System.Guid("f181ce46-9a43-42b1-87dd-fe1204f1f660");
			this.m_biRemove.Id = 122;
			this.m_biRemove.ImageIndex = 58;
			this.m_biRemove.Name = "m_biRemove";
			this.m_biRemove.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_biRemove_ItemClick);
			// 
			// barButtonGroup1
			// 
			resources.ApplyResources(this.barButtonGroup1, "barButtonGroup1");
			this.barButtonGroup1.Id = 124;
			this.barButtonGroup1.ItemLinks.Add(this.m_biSwitchBetweenHeaderAndFooter);
			this.barButtonGroup1.ItemLinks.Add(this.m_biDefault);
			this.barButtonGroup1.ItemLinks.Add(this.m_biIntFirstPage);
			this.barButtonGroup1.ItemLinks.Add(this.m_biRemove);
			this.barButtonGroup1.Name = "barButtonGroup1";
			// 
			// barButtonGroup2
			// 
			resources.ApplyResources(this.barButtonGroup2, "barButtonGroup2");
			this.barButtonGroup2.Id = 125;
			this.barButtonGroup2.ItemLinks.Add(this.m_biBold);
			this.barButtonGroup2.ItemLinks.Add(this.m_biItalic);
			this.barButtonGroup2.ItemLinks.Add(this.m_biUnderLine);
			this.barButtonGroup2.Name = "barButtonGroup2";
			// 
			// barButtonGroup3
			// 
			resources.ApplyResources(this.barButtonGroup3, "barButtonGroup3");
			this.barButtonGroup3.Id = 126;
			this.barButtonGroup3.ItemLinks.Add(this.m_biAlignLeft);
			this.barButtonGroup3.ItemLinks.Add(this.m_biCenter);
			this.barButtonGroup3.ItemLinks.Add(this.m_biAlignRight);
			this.barButtonGroup3.ItemLinks.Add(this.m_biGiustify);
			this.barButtonGroup3.Name = "barButtonGroup3";
			// 
			// barButtonGroup4
			// 
			resources.ApplyResources(this.barButtonGroup4, "barButtonGroup4");
			this.barButtonGroup4.Id = 127;
			this.barButtonGroup4.ItemLinks.Add(this.m_biElPuntato);
			this.barButtonGroup4.ItemLinks.Add(this.m_biElNumerato);
			this.barButtonGroup4.Name = "barButtonGroup4";
			// 
			// m_biSezione
			// 
			this.m_biSezione.Id = 128;
			this.m_biSezione.Name = "m_biSezione";
			// 
			// barButtonItem2
			// 
			this.barButtonItem2.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
			resources.ApplyResources(this.barButtonItem2, "barButtonItem2");
			this.barButtonItem2.DropDownControl = this.galleryDropDown1;
			this.barButtonItem2.Id = 134;
			this.barButtonItem2.Name = "barButtonItem2";
			this.barButtonItem2.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem2_ItemClick);
			// 
			// galleryDropDown1
			// 
			this.galleryDropDown1.Gallery.Appearance.ItemCaption.Font = new System.Drawing.Font("Tahoma", 9.75F);
			this.galleryDropDown1.Gallery.Appearance.ItemCaption.Options.UseFont = true;
			this.galleryDropDown1.Gallery.Appearance.ItemCaption.Options.UseTextOptions = true;
			this.galleryDropDown1.Gallery.Appearance.ItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.galleryDropDown1.Gallery.Appearance.ItemCaption.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.galleryDropDown1.Gallery.Appearance.ItemDescription.Options.UseTextOptions = true;
			this.galleryDropDown1.Gallery.Appearance.ItemDescription.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.galleryDropDown1.Gallery.Appearance.ItemDescription.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.galleryDropDown1.Gallery.ColumnCount = 1;
			this.galleryDropDown1.Gallery.FixedImageSize = false;
			resources.ApplyResources(galleryItemGroup11, "galleryItemGroup11");
			this.galleryDropDown1.Gallery.Groups.AddRange(new DevExpress.XtraBars.Ribbon.GalleryItemGroup[] {
            galleryItemGroup11});
			this.galleryDropDown1.Gallery.ItemImageLocation = DevExpress.Utils.Locations.Left;
			this.galleryDropDown1.Gallery.RowCount = 6;
			this.galleryDropDown1.Gallery.ShowGroupCaption = false;
			this.galleryDropDown1.Gallery.ShowItemText = true;
			this.galleryDropDown1.Gallery.SizeMode = DevExpress.XtraBars.Ribbon.GallerySizeMode.Vertical;
			this.galleryDropDown1.Gallery.ItemClick += new DevExpress.XtraBars.Ribbon.GalleryItemClickEventHandler(this.gddFont_Gallery_ItemClick);
			this.galleryDropDown1.Gallery.CustomDrawItemText += new DevExpress.XtraBars.Ribbon.GalleryItemCustomDrawEventHandler(this.gddFont_Gallery_CustomDrawItemText);
			this.galleryDropDown1.ItemLinks.Add(this.beiFontSize);
			this.galleryDropDown1.Name = "galleryDropDown1";
			this.galleryDropDown1.Ribbon = this.ribbon;
			// 
			// barEditItem1
			// 
			resources.ApplyResources(this.barEditItem1, "barEditItem1");
			this.barEditItem1.Edit = this.repositoryItemFontEdit1;
			this.barEditItem1.Id = 135;
			this.barEditItem1.Name = "barEditItem1";
			// 
			// repositoryItemFontEdit1
			// 
			resources.ApplyResources(this.repositoryItemFontEdit1, "repositoryItemFontEdit1");
			this.repositoryItemFontEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemFontEdit1.Buttons"))))});
			this.repositoryItemFontEdit1.Name = "repositoryItemFontEdit1";
			// 
			// barButtonItem3
			// 
			resources.ApplyResources(this.barButtonItem3, "barButtonItem3");
			this.barButtonItem3.Id = 138;
			this.barButtonItem3.Name = "barButtonItem3";
			this.barButtonItem3.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem3_ItemClick);
			// 
			// m_biFont
			// 
			this.m_biFont.DropDownControl = this.gddFont;
			resources.ApplyResources(this.m_biFont, "m_biFont");
			this.m_biFont.Id = 148;
			this.m_biFont.ImageIndex = 4;
			this.m_biFont.Name = "m_biFont";
			this.m_biFont.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
			this.m_biFont.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.iFont_ItemClick);
			// 
			// gddFont
			// 
			this.gddFont.Gallery.Appearance.ItemCaption.Font = new System.Drawing.Font("Tahoma", 9.75F);
			this.gddFont.Gallery.Appearance.ItemCaption.Options.UseFont = true;
			this.gddFont.Gallery.Appearance.ItemCaption.Options.UseTextOptions = true;
			this.gddFont.Gallery.Appearance.ItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.gddFont.Gallery.Appearance.ItemCaption.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.gddFont.Gallery.Appearance.ItemDescription.Options.UseTextOptions = true;
			this.gddFont.Gallery.Appearance.ItemDescription.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.gddFont.Gallery.Appearance.ItemDescription.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.gddFont.Gallery.ColumnCount = 1;
			this.gddFont.Gallery.FixedImageSize = false;
			resources.ApplyResources(galleryItemGroup12, "galleryItemGroup12");
			this.gddFont.Gallery.Groups.AddRange(new DevExpress.XtraBars.Ribbon.GalleryItemGroup[] {
            galleryItemGroup12});
			this.gddFont.Gallery.ItemImageLocation = DevExpress.Utils.Locations.Left;
			this.gddFont.Gallery.RowCount = 6;
			this.gddFont.Gallery.ShowGroupCaption = false;
			this.gddFont.Gallery.ShowItemText = true;
			this.gddFont.Gallery.SizeMode = DevExpress.XtraBars.Ribbon.GallerySizeMode.Vertical;
			this.gddFont.Gallery.ItemClick += new DevExpress.XtraBars.Ribbon.GalleryItemClickEventHandler(this.gddFont_Gallery_ItemClick);
			this.gddFont.Gallery.CustomDrawItemText += new DevExpress.XtraBars.Ribbon.GalleryItemCustomDrawEventHandler(this.gddFont_Gallery_CustomDrawItemText);
			this.gddFont.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.beiFontSize),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiFontColorPopup)});
			this.gddFont.Name = "gddFont";
			// 
			// m_icLarge
			// 
			resources.ApplyResources(this.m_icLarge, "m_icLarge");
			this.m_icLarge.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("m_icLarge.ImageStream")));
			// 
			// m_rpHome
			// 
			this.m_rpHome.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.m_rpgFile,
            this.m_rpgAppunti,
            this.m_rpgCarattere,
            this.m_rpgFormat,
            this.m_rpgModifica});
			this.m_rpHome.KeyTip = "";
			this.m_rpHome.Name = "m_rpHome";
			resources.ApplyResources(this.m_rpHome, "m_rpHome");
			// 
			// m_rpgFile
			// 
			this.m_rpgFile.ItemLinks.Add(this.m_sbiNew);
			this.m_rpgFile.ItemLinks.Add(this.m_sbiOpen);
			this.m_rpgFile.ItemLinks.Add(this.m_sbiSave);
			this.m_rpgFile.ItemLinks.Add(this.m_biPrintPreview, true);
			this.m_rpgFile.ItemLinks.Add(this.m_biPrint);
			this.m_rpgFile.ItemLinks.Add(this.m_biPageSetup);
			this.m_rpgFile.KeyTip = "";
			this.m_rpgFile.Name = "m_rpgFile";
			resources.ApplyResources(this.m_rpgFile, "m_rpgFile");
			// 
			// m_rpgAppunti
			// 
			this.m_rpgAppunti.ItemLinks.Add(this.m_biPaste);
			this.m_rpgAppunti.ItemLinks.Add(this.m_biTaglia);
			this.m_rpgAppunti.ItemLinks.Add(this.m_biCopy);
			this.m_rpgAppunti.KeyTip = "";
			this.m_rpgAppunti.Name = "m_rpgAppunti";
			resources.ApplyResources(this.m_rpgAppunti, "m_rpgAppunti");
			// 
			// m_rpgCarattere
			// 
			this.m_rpgCarattere.ItemLinks.Add(this.m_biFont, true);
			this.m_rpgCarattere.ItemLinks.Add(this.barButtonGroup2);
			this.m_rpgCarattere.ItemLinks.Add(this.m_biColorFont);
			this.m_rpgCarattere.KeyTip = "";
			this.m_rpgCarattere.Name = "m_rpgCarattere";
			resources.ApplyResources(this.m_rpgCarattere, "m_rpgCarattere");
			// 
			// m_rpgFormat
			// 
			this.m_rpgFormat.ItemLinks.Add(this.barButtonGroup4);
			this.m_rpgFormat.ItemLinks.Add(this.barButtonGroup3);
			this.m_rpgFormat.ItemLinks.Add(this.barButtonGroup1);
			this.m_rpgFormat.KeyTip = "";
			this.m_rpgFormat.Name = "m_rpgFormat";
			resources.ApplyResources(this.m_rpgFormat, "m_rpgFormat");
			// 
			// m_rpgModifica
			// 
			this.m_rpgModifica.ItemLinks.Add(this.m_biUndo);
			this.m_rpgModifica.ItemLinks.Add(this.m_biRedo);
			this.m_rpgModifica.ItemLinks.Add(this.m_biSelectAll);
			this.m_rpgModifica.ItemLinks.Add(this.m_biFind, true);
			this.m_rpgModifica.ItemLinks.Add(this.m_biReplace);
			this.m_rpgModifica.ItemLinks.Add(this.m_biDelete);
			this.m_rpgModifica.KeyTip = "";
			this.m_rpgModifica.Name = "m_rpgModifica";
			resources.ApplyResources(this.m_rpgModifica, "m_rpgModifica");
			// 
			// m_rpInserisci
			// 
			this.m_rpInserisci.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.m_rpgInserisci,
            this.m_rpgTabella});
			this.m_rpInserisci.KeyTip = "";
			this.m_rpInserisci.Name = "m_rpInserisci";
			resources.ApplyResources(this.m_rpInserisci, "m_rpInserisci");
			// 
			// m_rpgInserisci
			// 
			this.m_rpgInserisci.ItemLinks.Add(this.m_biFile);
			this.m_rpgInserisci.ItemLinks.Add(this.m_biImage);
			this.m_rpgInserisci.ItemLinks.Add(this.m_biFrameText);
			this.m_rpgInserisci.ItemLinks.Add(this.m_biInsertHyperLink, true);
			this.m_rpgInserisci.ItemLinks.Add(this.m_biTarget);
			this.m_rpgInserisci.ItemLinks.Add(this.m_biBreak);
			this.m_rpgInserisci.KeyTip = "";
			this.m_rpgInserisci.Name = "m_rpgInserisci";
			resources.ApplyResources(this.m_rpgInserisci, "m_rpgInserisci");
			// 
			// m_rpgTabella
			// 
			this.m_rpgTabella.ItemLinks.Add(this.m_sbiTabInsert);
			this.m_rpgTabella.ItemLinks.Add(this.m_sbiTabDelete);
			this.m_rpgTabella.ItemLinks.Add(this.m_sbiTabSplit);
			this.m_rpgTabella.ItemLinks.Add(this.m_sbiTabSelect, true);
			this.m_rpgTabella.ItemLinks.Add(this.m_biTabProperties);
			this.m_rpgTabella.KeyTip = "";
			this.m_rpgTabella.Name = "m_rpgTabella";
			resources.ApplyResources(this.m_rpgTabella, "m_rpgTabella");
			// 
			// m_rpFormato
			// 
			this.m_rpFormato.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.m_rpgFormato,
            this.m_rpgView});
			this.m_rpFormato.KeyTip = "";
			this.m_rpFormato.Name = "m_rpFormato";
			resources.ApplyResources(this.m_rpFormato, "m_rpFormato");
			// 
			// m_rpgFormato
			// 
			this.m_rpgFormato.ItemLinks.Add(this.m_biCarattere);
			this.m_rpgFormato.ItemLinks.Add(this.m_biParagrafo);
			this.m_rpgFormato.ItemLinks.Add(this.m_biTabulazioni);
			this.m_rpgFormato.ItemLinks.Add(this.m_sbiBullets, true);
			this.m_rpgFormato.ItemLinks.Add(this.m_biHeaderFooter, true);
			this.m_rpgFormato.ItemLinks.Add(this.barButtonItem1);
			this.m_rpgFormato.ItemLinks.Add(this.m_biImmagine);
			this.m_rpgFormato.ItemLinks.Add(this.m_sbiCasellaTesto, true);
			this.m_rpgFormato.ItemLinks.Add(this.m_biColorText, true);
			this.m_rpgFormato.ItemLinks.Add(this.m_biCorBkgTesto);
			this.m_rpgFormato.ItemLinks.Add(this.m_biColoBkgDoc);
			this.m_rpgFormato.KeyTip = "";
			this.m_rpgFormato.Name = "m_rpgFormato";
			resources.ApplyResources(this.m_rpgFormato, "m_rpgFormato");
			// 
			// m_rpgView
			// 
			this.m_rpgView.ItemLinks.Add(this.m_sbiLayout);
			this.m_rpgView.ItemLinks.Add(this.m_biHeadFoot, true);
			this.m_rpgView.ItemLinks.Add(this.m_biPdf);
			this.m_rpgView.ItemLinks.Add(this.m_biHtml);
			this.m_rpgView.ItemLinks.Add(this.m_sbiZoom, true);
			this.m_rpgView.KeyTip = "";
			this.m_rpgView.Name = "m_rpgView";
			resources.ApplyResources(this.m_rpgView, "m_rpgView");
			// 
			// repositoryItemFontEdit2
			// 
			resources.ApplyResources(this.repositoryItemFontEdit2, "repositoryItemFontEdit2");
			this.repositoryItemFontEdit2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemFontEdit2.Buttons"))))});
			this.repositoryItemFontEdit2.Name = "repositoryItemFontEdit2";
			this.repositoryItemFontEdit2.UseParentBackground = true;
			// 
			// repositoryItemSpinEdit2
			// 
			resources.ApplyResources(this.repositoryItemSpinEdit2, "repositoryItemSpinEdit2");
			this.repositoryItemSpinEdit2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.repositoryItemSpinEdit2.IsFloatValue = false;
			this.repositoryItemSpinEdit2.Mask.EditMask = resources.GetString("repositoryItemSpinEdit2.Mask.EditMask");
			this.repositoryItemSpinEdit2.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.repositoryItemSpinEdit2.MinValue = new decimal(new int[] {
            7,
            0,
            0,
            0});
			this.repositoryItemSpinEdit2.Name = "repositoryItemSpinEdit2";
			this.repositoryItemSpinEdit2.UseParentBackground = true;
			// 
			// repositoryItemTextEdit1
			// 
			resources.ApplyResources(this.repositoryItemTextEdit1, "repositoryItemTextEdit1");
			this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
			this.repositoryItemTextEdit1.UseParentBackground = true;
			// 
			// repositoryItemFontEdit3
			// 
			resources.ApplyResources(this.repositoryItemFontEdit3, "repositoryItemFontEdit3");
			this.repositoryItemFontEdit3.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemFontEdit3.Buttons"))))});
			this.repositoryItemFontEdit3.Name = "repositoryItemFontEdit3";
			this.repositoryItemFontEdit3.UseParentBackground = true;
			// 
			// repositoryItemSpinEdit3
			// 
			resources.ApplyResources(this.repositoryItemSpinEdit3, "repositoryItemSpinEdit3");
			this.repositoryItemSpinEdit3.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.repositoryItemSpinEdit3.IsFloatValue = false;
			this.repositoryItemSpinEdit3.Mask.EditMask = resources.GetString("repositoryItemSpinEdit3.Mask.EditMask");
			this.repositoryItemSpinEdit3.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.repositoryItemSpinEdit3.MinValue = new decimal(new int[] {
            7,
            0,
            0,
            0});
			this.repositoryItemSpinEdit3.Name = "repositoryItemSpinEdit3";
			this.repositoryItemSpinEdit3.UseParentBackground = true;
			this.repositoryItemSpinEdit3.ValueChanged += new System.EventHandler(this.repositoryItemSpinEdit3_ValueChanged);
			this.repositoryItemSpinEdit3.Click += new System.EventHandler(this.repositoryItemSpinEdit3_Click);
			this.repositoryItemSpinEdit3.EditValueChanged += new System.EventHandler(this.repositoryItemSpinEdit3_EditValueChanged);
			// 
			// repositoryItemComboBox1
			// 
			resources.ApplyResources(this.repositoryItemComboBox1, "repositoryItemComboBox1");
			this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox1.Buttons"))))});
			this.repositoryItemComboBox1.Items.AddRange(new object[] {
            resources.GetString("repositoryItemComboBox1.Items"),
            resources.GetString("repositoryItemComboBox1.Items1"),
            resources.GetString("repositoryItemComboBox1.Items2"),
            resources.GetString("repositoryItemComboBox1.Items3"),
            resources.GetString("repositoryItemComboBox1.Items4"),
            resources.GetString("repositoryItemComboBox1.Items5"),
            resources.GetString("repositoryItemComboBox1.Items6"),
            resources.GetString("repositoryItemComboBox1.Items7"),
            resources.GetString("repositoryItemComboBox1.Items8"),
            resources.GetString("repositoryItemComboBox1.Items9"),
            resources.GetString("repositoryItemComboBox1.Items10"),
            resources.GetString("repositoryItemComboBox1.Items11"),
            resources.GetString("repositoryItemComboBox1.Items12"),
            resources.GetString("repositoryItemComboBox1.Items13"),
            resources.GetString("repositoryItemComboBox1.Items14"),
            resources.GetString("repositoryItemComboBox1.Items15"),
            resources.GetString("repositoryItemComboBox1.Items16"),
            resources.GetString("repositoryItemComboBox1.Items17")});
			this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
			this.repositoryItemComboBox1.UseParentBackground = true;
			// 
			// repositoryItemButtonEdit1
			// 
			resources.ApplyResources(this.repositoryItemButtonEdit1, "repositoryItemButtonEdit1");
			this.repositoryItemButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
			this.repositoryItemButtonEdit1.UseParentBackground = true;
			// 
			// ribbonStatusBar
			// 
			this.ribbonStatusBar.ItemLinks.Add(this.m_biSezione);
			resources.ApplyResources(this.ribbonStatusBar, "ribbonStatusBar");
			this.ribbonStatusBar.Name = "ribbonStatusBar";
			this.ribbonStatusBar.Ribbon = this.ribbon;
			// 
			// m_pmText
			// 
			this.m_pmText.ItemLinks.Add(this.m_biCopy);
			this.m_pmText.ItemLinks.Add(this.m_biTaglia);
			this.m_pmText.ItemLinks.Add(this.m_biPaste);
			this.m_pmText.ItemLinks.Add(this.m_biCarattere);
			this.m_pmText.ItemLinks.Add(this.m_biParagrafo);
			this.m_pmText.ItemLinks.Add(this.m_biAttributi);
			this.m_pmText.ItemLinks.Add(this.m_biTabInsTable, true);
			this.m_pmText.ItemLinks.Add(this.m_biTabProperties);
			this.m_pmText.Name = "m_pmText";
			this.m_pmText.Ribbon = this.ribbon;
			// 
			// m_dflMain
			// 
			this.m_dflMain.LookAndFeel.SkinName = "Black";
			// 
			// m_pmTextFrames
			// 
			this.m_pmTextFrames.ItemLinks.Add(this.m_biCopy);
			this.m_pmTextFrames.ItemLinks.Add(this.m_biTaglia);
			this.m_pmTextFrames.ItemLinks.Add(this.m_biPaste);
			this.m_pmTextFrames.ItemLinks.Add(this.m_biTextFrame, true);
			this.m_pmTextFrames.Name = "m_pmTextFrames";
			this.m_pmTextFrames.Ribbon = this.ribbon;
			// 
			// m_pmImages
			// 
			this.m_pmImages.ItemLinks.Add(this.m_biCopy);
			this.m_pmImages.ItemLinks.Add(this.m_biTaglia);
			this.m_pmImages.ItemLinks.Add(this.m_biPaste);
			this.m_pmImages.ItemLinks.Add(this.m_biImmagine, true);
			this.m_pmImages.Name = "m_pmImages";
			this.m_pmImages.Ribbon = this.ribbon;
			// 
			// bgFont
			// 
			resources.ApplyResources(this.bgFont, "bgFont");
			this.bgFont.Id = 0;
			this.bgFont.Name = "bgFont";
			// 
			// statusBar1
			// 
			resources.ApplyResources(this.statusBar1, "statusBar1");
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.TabStop = false;
			// 
			// barStaticItem1
			// 
			resources.ApplyResources(this.barStaticItem1, "barStaticItem1");
			this.barStaticItem1.Id = 150;
			this.barStaticItem1.Name = "barStaticItem1";
			this.barStaticItem1.TextAlignment = System.Drawing.StringAlignment.Near;
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.popupControlContainer1);
			this.Controls.Add(this.m_sccClient);
			this.Controls.Add(this.ribbonStatusBar);
			this.Controls.Add(this.ribbon);
			this.Name = "ANTextMainFrm";
			this.Ribbon = this.ribbon;
			this.StatusBar = this.ribbonStatusBar;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.TxMainForm_Load);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.frmMain_DragDrop);
			this.DragOver += new System.Windows.Forms.DragEventHandler(this.frmMain_DragOver);
			((System.ComponentModel.ISupportInitialize)(this.m_sccClient)).EndInit();
			this.m_sccClient.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pmAppMain)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_icSmall)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gddFontColor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.popupControlContainer1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.galleryDropDown1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemFontEdit1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gddFont)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_icLarge)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemFontEdit2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemFontEdit3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_pmText)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_pmTextFrames)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_pmImages)).EndInit();
			this.ResumeLayout(false);

		}
    }
}
