using System.Windows.Forms;

namespace ZenriTra
{
	public partial class AnpPaletteMainUc : System.Windows.Forms.UserControl
	{
		#region Codice generato da Progettazione Windows Form
		/// <summary>
		/// Metodo necessario per il supporto della finestra di progettazione. Non modificare
		/// il contenuto del metodo con l'editor di codice.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(ZenriTra.AnpPaletteMainUc));
			this.m_imgList = new System.Windows.Forms.ImageList(components);
			this.m_MenuTree = new System.Windows.Forms.ContextMenuStrip(components);
			this.m_MnuCreaModel = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuTraccePlan = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuCreaSections = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuNewSection = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuRebSectLine = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuELSectionLine = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuRinominaSections = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuSectionsSep1 = new System.Windows.Forms.ToolStripSeparator();
			this.m_MnuSections = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuDrawSections = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDrawNewSections = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuRicreaSections = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator63 = new System.Windows.Forms.ToolStripSeparator();
			this.m_MnuOrderSections = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuCreaPrintSections = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator62 = new System.Windows.Forms.ToolStripSeparator();
			this.m_MnuDelSections = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuSectionsIngSep = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuSectionsProg = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuSectionProj = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuRicreaSectionProj = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuElSectionProj = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuProjSep1 = new System.Windows.Forms.ToolStripSeparator();
			this.m_MnuIngProg = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuIngProjSingle = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuRedrawIngombri = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuTableIngonbri = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuElIngProg = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuSectionsSep4 = new System.Windows.Forms.ToolStripSeparator();
			this.m_MnuSectStradale = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuNewSubAssemblyProj = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDelSectionsProj = new System.Windows.Forms.ToolStripMenuItem();
			this.m_tbSepSectionTipo = new System.Windows.Forms.ToolStripSeparator();
			this.m_MnuNewSubAssembly = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuElSectProj = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuInsElementoScarpata = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuInsertSectionsBlock = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuInsertSectionTipo = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuSectionsSep2 = new System.Windows.Forms.ToolStripSeparator();
			this.m_MnuMovTerra = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuAreeStRip = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuAreeStRip2 = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuAreeStRipVinc = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuDelAreeStRip = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator25 = new System.Windows.Forms.ToolStripSeparator();
			this.m_SubAreeTerrProj = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator58 = new System.Windows.Forms.ToolStripSeparator();
			this.m_MnuTableVolumi = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuSaveVol = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator24 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuVolumiSottoElementi = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuSectionsSep5 = new System.Windows.Forms.ToolStripSeparator();
			this.m_MnuStatoFinale = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDrawSurfaceProj = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDelElementsProj = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDelSurfaceProj = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuSectionsSep3 = new System.Windows.Forms.ToolStripSeparator();
			this.m_MnuStatoFinale2 = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuTransfPointsProjInPlan = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuExtractVinclesProject = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDrawPointsIntCurveCont = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDrawBoundaryProject = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuDelElProject = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator76 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuDrawPointsTraccInPlan = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDelPointsTraccInPlan = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator77 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnudrawSurfaceProject = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDelSurfProj = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuInportGoogle = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuAddArgine = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDeleteVasca = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDelSezTipo = new System.Windows.Forms.ToolStripMenuItem();
			this.provaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.abacoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_TreeViewMenu = new System.Windows.Forms.TreeView();
			this.m_cSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.m_MnuUtility = new System.Windows.Forms.ContextMenuStrip(components);
			this.toolStripMenuItemOpenFolder = new System.Windows.Forms.ToolStripMenuItem();
			this.commandToolMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuLoadDwt = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuUtilDraw = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuUtDrawLine = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuUtDrawPoly = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuUtDrawPoly3D = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuUtDrawPolyPend = new System.Windows.Forms.ToolStripMenuItem();
			this.btnCleanHatchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuUtilLayersMng = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuUtLayerOff = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuUtLayerOn = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuUtlCongelaLyr = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuIsolaLayers = new System.Windows.Forms.ToolStripMenuItem();
			this.setCurrentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator47 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuUtilView = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuOrbit = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator48 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuViewAlto = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuViewBasso = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuViewSin = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuViewDestra = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuViewFronte = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuViewRetro = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuUtilOther = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuUtDrawProgr = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuUtDeleteProgr = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator21 = new System.Windows.Forms.ToolStripSeparator();
			this.m_MnuUtDrawPend = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuUtDrawTrac = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator57 = new System.Windows.Forms.ToolStripSeparator();
			this.m_linkExplodeEntity = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator87 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuCreaGruppo = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuSeparaGruppo = new System.Windows.Forms.ToolStripMenuItem();
			this.exportXRefToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator20 = new System.Windows.Forms.ToolStripSeparator();
			this.structuralDrawingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuCommand = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuSurface = new System.Windows.Forms.ContextMenuStrip(components);
			this.m_mnuRedrawTriangles = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuReshapeSurface = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuSurfInsHide = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuInsertVincle = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuIntTriangles = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDelTrianglesBySideLen = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuEstraiContorno = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuSurfSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuSurfacePointonTriangles = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator88 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuSurfaceToPointCloud = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator74 = new System.Windows.Forms.ToolStripSeparator();
			this.m_MnuCurveLivello = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuParamSurface = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuColorSurface = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuStyleSurf = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuSurfCalcAreeTriangles = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator27 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuRptError = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator82 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuDeleteSurfacePoints = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDelPointsOnBorder = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuVerifyVincles = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDelSurfaceVincoli = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDelCurveLiv = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDeleteTriangles = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator81 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuDeleteSurface = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuSurfSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.m_MnuModifySurface = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuProfile = new System.Windows.Forms.ContextMenuStrip(components);
			this.m_mnuDrawProfileTracciato = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuReDrawProfile = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuProfileGestioneFinche = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuElProfileDraw = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuElProfile = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuProfileSep = new System.Windows.Forms.ToolStripSeparator();
			this.m_MnuInsProfileProj = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuRebuildProfile = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuModQuoteProj = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuElProfileProj = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuInsProfiloFognaturaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDelProfiloFognaturaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuInsOtherPolyProj = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuTransferPolyProj = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuProfilePolyPendenze = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuProfilePolyPendenzeDel = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuProfileSep2 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuProfileZoom = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDisegnoProfiloView = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuProfileMove = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator56 = new System.Windows.Forms.ToolStripSeparator();
			this.m_DrawProfileSpezz = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator52 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuDrawProfileTable = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuProfileExport = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator19 = new System.Windows.Forms.ToolStripSeparator();
			this.m_MnuProprProfile = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuSpianamento = new System.Windows.Forms.ContextMenuStrip(components);
			this.m_MnuRidisegnaSbanc = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuElSbanc = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuSpCreaSurface = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
			this.m_MnuModificaSbanc = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuPoints = new System.Windows.Forms.ContextMenuStrip(components);
			this.m_mnuPointsView = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuPointsModify = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuHidePoints = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuRestoreHidePoints = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuPointsDouble = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDecimaPoints = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator85 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuPointsOrient = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuZoomGroupPoint = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator32 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuUpdatePoints = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator51 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuDrawPointsBlock = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator50 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuPointsElCode = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDeletePointsName = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuPointsCheckText = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator31 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuOrdinaPunti = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuPointstraslZ = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator42 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuGeneraCollCodici = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDeleteCollCodici = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuMappaCodici = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuContextHull = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator43 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuReportRototraslazione = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator33 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuEsportaFileWGS = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuEsportaFileXYZ = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuExportPoints = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuPointsSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuPointsDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuModel = new System.Windows.Forms.ContextMenuStrip(components);
			this.m_MnuExportModelWGS84 = new System.Windows.Forms.ToolStripMenuItem();
			this.m_condividiModelloMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuComputaModello = new System.Windows.Forms.ToolStripMenuItem();
			this.blockByModelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuElModel = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuExportModel = new System.Windows.Forms.ToolStripSeparator();
			this.m_MnuVisibilityModel = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuVisibilityModelOff = new System.Windows.Forms.ToolStripMenuItem();
			this.creaSuperficieToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuSolidifyModel = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
			this.m_MnuModModel = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuSurfGradoni = new System.Windows.Forms.ContextMenuStrip(components);
			this.m_mnuSurfGradDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuSurfGradModify = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuGoogle = new System.Windows.Forms.ContextMenuStrip(components);
			this.m_mnuOpenFolderImageGoogle = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuImportKml = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuExtractDsm = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuGoogleInport = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuConfigGoogle = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuSpianamenti = new System.Windows.Forms.ContextMenuStrip(components);
			this.m_mnuCreaSpianamento = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuSbancaPolilinea = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuCreaSpAngleVbl = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuCreaScarpata3D = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuCreaVasca = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator39 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuCreaGradoni = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator37 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuCreaSpFromProfile = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator38 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuVolumeFromModels = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuVolumeHorizontal = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuVolumeSuCurve = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuVolumeCumulo = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator89 = new System.Windows.Forms.ToolStripSeparator();
			this.superficieDaLayerToolStripMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuAssemblies = new System.Windows.Forms.ContextMenuStrip(components);
			this.m_mnuInsertSection = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuCreateSection = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuSurfaces = new System.Windows.Forms.ContextMenuStrip(components);
			this.m_MnuTriangola = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuCreateSurfaceFromCloud = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuInportSurface = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuCreaSurfIntersModel = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuSurfacesUnion = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuImportObj = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator90 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuCreaSpFromCloud = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator23 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuSurfaceUnion = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuCurvrLivTot = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDeleteCurveTot = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator22 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuSurfaceDsm = new System.Windows.Forms.ToolStripMenuItem();
			this.SDAnalisysToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuPointsGroup = new System.Windows.Forms.ContextMenuStrip(components);
			this.m_mnuNewGroupPoints = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator53 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuPuntiImport = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator34 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuImportCloud = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuRecap = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuCloudPanel = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator83 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuImportPointsFromFile = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuImportPointsFromStrum = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator73 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuPuntiImportFromModel = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuImportPntText = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuImportPointsFromBlocks = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuImportPointsFromLib = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator36 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuUpdateCoord = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator75 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuGroupPointsUnion = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuPuntiRotoTrasl = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDecimaFIle = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuGgestioneCodici = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuLasToObj = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuPtsToLas = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuCloudExportToPts = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator35 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuProprietaPunti = new System.Windows.Forms.ToolStripMenuItem();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.m_mnuProfileSections = new System.Windows.Forms.ContextMenuStrip(components);
			this.m_MnuCreaProfile = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuProfileFromFile = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuProfilePoly3d = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator79 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuDrawSection = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDrawSectFromPoly = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator80 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuDrawSurfCorrTotal = new System.Windows.Forms.ToolStripMenuItem();
			this.profileOnRailToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator72 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuDrawPointsCurveCont = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDrawSurfaceProfileUnion = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator84 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuTablesVolProfiles = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuSezioneMng = new System.Windows.Forms.ContextMenuStrip(components);
			this.m_mnuRedrawSection = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuSectionRemarkablePoint = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDeleteSection = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuPropertySection = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuPropertyBuild = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuVolume = new System.Windows.Forms.ContextMenuStrip(components);
			this.m_mnuVolDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuVolProprieta = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuProfileFile = new System.Windows.Forms.ContextMenuStrip(components);
			this.m_mnuRedrawProfFile = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuProfiloFileProgr = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator49 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuDrawProfilePolyProj = new System.Windows.Forms.ToolStripMenuItem();
			this.trasferisciPolilineaProgettoInPlanimetriaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuProfiloFileDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator46 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuProfiloFileProprieta = new System.Windows.Forms.ToolStripMenuItem();
			this.toolTip1 = new System.Windows.Forms.ToolTip(components);
			this.m_btnTracker = new System.Windows.Forms.PictureBox();
			this.m_btnMasterMap = new System.Windows.Forms.PictureBox();
			this.m_btnReMap = new System.Windows.Forms.PictureBox();
			this.m_btnAnalistFor = new System.Windows.Forms.PictureBox();
			this.m_btnInfo = new System.Windows.Forms.PictureBox();
			this.m_MnuLidar = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_mnuFileMappaLidarOpen = new System.Windows.Forms.ToolStripMenuItem();
			this.importaPuntiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator29 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuImportFilesComuni = new System.Windows.Forms.ToolStripMenuItem();
			this.apriCartellaFilesComuniToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator30 = new System.Windows.Forms.ToolStripSeparator();
			this.impostaCartellaFIleLidarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuTracciati = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_mnuCreaTracciato = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuTracciato = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_mnuRedrawTrack = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuTrackCurveMng = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuTrackCurveAuto = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator45 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuDeleteTrack = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator44 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuProprietaTracciato = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuGeoMap = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_mnuLoadEstrattoMap = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuGeorefBaricentrica = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuOneRender = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_mnuOneRayView = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator41 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuSaveDwgOneRender = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuOneRayExport = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuExportObjFile = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuExportParametratura = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuExportObjToFbx = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuExportMatterSales = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuPolylineMng = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_mnuDrawPolyline3D = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuConvertPoly2Din3D = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuConvertPoly3Din2D = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuExportKml = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator55 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuBreakAll = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSimplyPolilines = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuSimplyPolyline = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDrawPendenze = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator64 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuLengthEntites = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuSegsEntites = new System.Windows.Forms.ToolStripMenuItem();
			this.toolElevatePolyline = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuRapprScarpate = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuInsertBlockOnPolyline = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator68 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuDrawPolyBersaglio = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator60 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuEditPoly3D = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuOffsetPoly3D = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuUnionPolyies3D = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuUnionLinesInPoly3d = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuSplitPolyline = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuPolylineInvert = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator59 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuProjectPoly3dOnLine = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuProjectPolyInArc = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuProjectPolyOnModel = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuProjectPointsOnPoly = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator65 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuUnionPointsInPoly3D = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuUnionSameElevation = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuUnionPointsInDirection = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator66 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuAreaPolygon = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuAreaPerPolygon = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator67 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuCreaPolygonFromCircle = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDividePolygon = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuUnionPolygon = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator69 = new System.Windows.Forms.ToolStripSeparator();
			this.m_muSelectEntitiesInPoly = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuDelEntitiesInPoly = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuModelsMng = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_mnuModelOff = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuModelOn = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator28 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuSaveDwgFromModel = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator70 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuRotoModel = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuReportRoto = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator71 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuModelCalculateSurfaceTr = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuTraslaAsseZ = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuTraslaQuotaZero = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuPointOnTriangles = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuProjectPolyOnCurve = new System.Windows.Forms.ToolStripMenuItem();
			this.CutModelAction = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuRouteObjects = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator78 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuModelsIntersect = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuQuoteMng = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuMoveTexts = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuScarpata = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_mnuDelScarpata = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator26 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuPropScarpata = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuMeshMng = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuPipeTools = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuSolidTools = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuEstrudiPolylines2 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator54 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuTransfSolidInMesh = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuTransfFaceInMesh = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuCreaBandeTriangles = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator61 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuCalcolaSuperficieTriangoli2 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator40 = new System.Windows.Forms.ToolStripSeparator();
			this.m_mnuDivideModel = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuIntersectModels2 = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuPix4D = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.termoProToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_MnuCatasto = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_mnuWmsCatasto = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuWmsCatastoMappe = new System.Windows.Forms.ToolStripMenuItem();
			this.m_mnuMobile = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.loadFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolSMIPPK = new System.Windows.Forms.ToolStripMenuItem();
			this.loadCloudToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.georefCloudToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.moveCloudToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.costruisciToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.manageZoneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.gestisciCodiciToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator86 = new System.Windows.Forms.ToolStripSeparator();
			this.condividiOrtofotoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.matterBimToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator91 = new System.Windows.Forms.ToolStripSeparator();
			this.m_MenuTree.SuspendLayout();
			this.m_MnuUtility.SuspendLayout();
			this.m_MnuSurface.SuspendLayout();
			this.m_MnuProfile.SuspendLayout();
			this.m_MnuSpianamento.SuspendLayout();
			this.m_MnuPoints.SuspendLayout();
			this.m_MnuModel.SuspendLayout();
			this.m_MnuSurfGradoni.SuspendLayout();
			this.m_MnuGoogle.SuspendLayout();
			this.m_MnuSpianamenti.SuspendLayout();
			this.m_MnuAssemblies.SuspendLayout();
			this.m_MnuSurfaces.SuspendLayout();
			this.m_MnuPointsGroup.SuspendLayout();
			this.m_mnuProfileSections.SuspendLayout();
			this.m_mnuSezioneMng.SuspendLayout();
			this.m_mnuVolume.SuspendLayout();
			this.m_MnuProfileFile.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_btnTracker)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_btnMasterMap)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_btnReMap)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_btnAnalistFor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_btnInfo)).BeginInit();
			this.m_MnuLidar.SuspendLayout();
			this.m_MnuTracciati.SuspendLayout();
			this.m_MnuTracciato.SuspendLayout();
			this.m_mnuGeoMap.SuspendLayout();
			this.m_MnuOneRender.SuspendLayout();
			this.m_mnuPolylineMng.SuspendLayout();
			this.m_MnuModelsMng.SuspendLayout();
			this.m_mnuScarpata.SuspendLayout();
			this.m_mnuMeshMng.SuspendLayout();
			this.m_mnuPix4D.SuspendLayout();
			this.m_MnuCatasto.SuspendLayout();
			this.m_mnuMobile.SuspendLayout();
			this.SuspendLayout();
			// m_imgList
			this.m_imgList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.m_imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imgList.ImageStream")));
			this.m_imgList.TransparentColor = System.Drawing.Color.Transparent;
			this.m_imgList.Images.SetKeyName(0, "imgProfile_16x16.bmp");
			this.m_imgList.Images.SetKeyName(1, "imgRebuild_16x16.bmp");
			this.m_imgList.Images.SetKeyName(2, "imgSurface_16x16.bmp");
			this.m_imgList.Images.SetKeyName(3, "imgAnals_16x16.bmp");
			this.m_imgList.Images.SetKeyName(4, "warning_16x16.gif");
			this.m_imgList.Images.SetKeyName(5, "imgSections_16x16.bmp");
			this.m_imgList.Images.SetKeyName(6, "util_16x16.png");
			this.m_imgList.Images.SetKeyName(7, "line.BMP");
			this.m_imgList.Images.SetKeyName(8, "3dpolyline.BMP");
			this.m_imgList.Images.SetKeyName(9, "polyline.BMP");
			this.m_imgList.Images.SetKeyName(10, "noImage.PNG");
			this.m_imgList.Images.SetKeyName(11, "progressiva.bmp");
			this.m_imgList.Images.SetKeyName(12, "imgconfig.bmp");
			this.m_imgList.Images.SetKeyName(13, "utilities_16x16.png");
			this.m_imgList.Images.SetKeyName(14, "imgScarpata_16x16.bmp");
			this.m_imgList.Images.SetKeyName(15, "progressivaCanc.bmp");
			this.m_imgList.Images.SetKeyName(16, "imgSuperfici_16x16.bmp");
			this.m_imgList.Images.SetKeyName(17, "google_16x16.bmp");
			this.m_imgList.Images.SetKeyName(18, "utilities_16x16.png");
			this.m_imgList.Images.SetKeyName(19, "imgLayers.BMP");
			this.m_imgList.Images.SetKeyName(20, "stock_edit-points_16x16.png");
			this.m_imgList.Images.SetKeyName(21, "line_pendenze_16x16.png");
			this.m_imgList.Images.SetKeyName(22, "imgGradone2.bmp");
			this.m_imgList.Images.SetKeyName(23, "SezioneTipo.png");
			this.m_imgList.Images.SetKeyName(24, "anp_volume.bmp");
			this.m_imgList.Images.SetKeyName(25, "map.png");
			this.m_imgList.Images.SetKeyName(26, "tracciato.png");
			this.m_imgList.Images.SetKeyName(27, "the_map.png");
			this.m_imgList.Images.SetKeyName(28, "OneRender.png");
			this.m_imgList.Images.SetKeyName(29, "layers_stack.png");
			this.m_imgList.Images.SetKeyName(30, "layers_group.png");
			this.m_imgList.Images.SetKeyName(31, "imgSuperficiProj.bmp");
			this.m_imgList.Images.SetKeyName(32, "mesh.png");
			this.m_imgList.Images.SetKeyName(33, "models.png");
			this.m_imgList.Images.SetKeyName(34, "cube.png");
			this.m_imgList.Images.SetKeyName(35, "imgAgroSENSE.png");
			this.m_imgList.Images.SetKeyName(36, "imgInfraPro.png");
			this.m_imgList.Images.SetKeyName(37, "imgService.png");
			this.m_imgList.Images.SetKeyName(38, "imgCloud.png");
			this.m_imgList.Images.SetKeyName(39, "imgCaricaOrtofoto.png");
			this.m_imgList.Images.SetKeyName(40, "imgHotspot.png");
			this.m_imgList.Images.SetKeyName(41, "imgReport.png");
			this.m_imgList.Images.SetKeyName(42, "ImgInfraProProcessPrj.png");
			this.m_imgList.Images.SetKeyName(43, "imgPix4D.png");
			this.m_imgList.Images.SetKeyName(44, "imgHELP2.png");
			// m_MenuTree
			resources.ApplyResources(this.m_MenuTree, "m_MenuTree");
			this.m_MenuTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MnuCreaModel,
            this.m_MnuTraccePlan,
            this.m_MnuSectionsSep1,
            this.m_MnuSections,
            this.m_MnuSectionsIngSep,
            this.m_mnuSectionsProg,
            this.m_MnuSectionsSep4,
            this.m_MnuSectStradale,
            this.m_MnuSectionsSep2,
            this.m_MnuMovTerra,
            this.m_MnuSectionsSep5,
            this.m_MnuStatoFinale,
            this.m_MnuSectionsSep3,
            this.m_MnuStatoFinale2,
            this.m_mnuInportGoogle,
            this.m_MnuAddArgine,
            this.m_mnuDeleteVasca,
            this.m_mnuDelSezTipo,
            this.provaToolStripMenuItem,
            this.abacoToolStripMenuItem});
			this.m_MenuTree.Name = "m_MenuForest";
			this.toolTip1.SetToolTip(this.m_MenuTree, resources.GetString("m_MenuTree.ToolTip"));
			// m_MnuCreaModel
			resources.ApplyResources(this.m_MnuCreaModel, "m_MnuCreaModel");
			this.m_MnuCreaModel.Name = "m_MnuCreaModel";
			this.m_MnuCreaModel.Click += new System.EventHandler(this.m_MnuCreaModello_Click);
			// m_MnuTraccePlan
			resources.ApplyResources(this.m_MnuTraccePlan, "m_MnuTraccePlan");
			this.m_MnuTraccePlan.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MnuCreaSections,
            this.m_MnuNewSection,
            this.m_MnuRebSectLine,
            this.m_MnuELSectionLine,
            this.m_MnuRinominaSections});
			this.m_MnuTraccePlan.Name = "m_MnuTraccePlan";
			// m_MnuCreaSections
			resources.ApplyResources(this.m_MnuCreaSections, "m_MnuCreaSections");
			this.m_MnuCreaSections.Name = "m_MnuCreaSections";
			this.m_MnuCreaSections.Click += new System.EventHandler(this.m_MnuCreaSection_Click);
			// m_MnuNewSection
			resources.ApplyResources(this.m_MnuNewSection, "m_MnuNewSection");
			this.m_MnuNewSection.Name = "m_MnuNewSection";
			this.m_MnuNewSection.Click += new System.EventHandler(this.m_MnuNewSection_Click);
			// m_MnuRebSectLine
			resources.ApplyResources(this.m_MnuRebSectLine, "m_MnuRebSectLine");
			this.m_MnuRebSectLine.Name = "m_MnuRebSectLine";
			this.m_MnuRebSectLine.Click += new System.EventHandler(this.m_mnuRebSectLine_Click);
			// m_MnuELSectionLine
			resources.ApplyResources(this.m_MnuELSectionLine, "m_MnuELSectionLine");
			this.m_MnuELSectionLine.Name = "m_MnuELSectionLine";
			this.m_MnuELSectionLine.Click += new System.EventHandler(this.m_MnuELSectionLine_Click);
			// m_MnuRinominaSections
			resources.ApplyResources(this.m_MnuRinominaSections, "m_MnuRinominaSections");
			this.m_MnuRinominaSections.Name = "m_MnuRinominaSections";
			this.m_MnuRinominaSections.Click += new System.EventHandler(this.m_MnuRicreaSections_Click);
			// m_MnuSectionsSep1
			resources.ApplyResources(this.m_MnuSectionsSep1, "m_MnuSectionsSep1");
			this.m_MnuSectionsSep1.Name = "m_MnuSectionsSep1";
			// m_MnuSections
			resources.ApplyResources(this.m_MnuSections, "m_MnuSections");
			this.m_MnuSections.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MnuDrawSections,
            this.m_mnuDrawNewSections,
            this.m_MnuRicreaSections,
            this.toolStripSeparator63,
            this.m_MnuOrderSections,
            this.m_mnuCreaPrintSections,
            this.toolStripSeparator62,
            this.m_MnuDelSections});
			this.m_MnuSections.Name = "m_MnuSections";
			// m_MnuDrawSections
			resources.ApplyResources(this.m_MnuDrawSections, "m_MnuDrawSections");
			this.m_MnuDrawSections.Name = "m_MnuDrawSections";
			this.m_MnuDrawSections.Click += new System.EventHandler(this.m_MnuDrawSections_Click);
			// m_mnuDrawNewSections
			resources.ApplyResources(this.m_mnuDrawNewSections, "m_mnuDrawNewSections");
			this.m_mnuDrawNewSections.Name = "m_mnuDrawNewSections";
			this.m_mnuDrawNewSections.Click += new System.EventHandler(this.m_mnuDrawNewSections_Click);
			// m_MnuRicreaSections
			resources.ApplyResources(this.m_MnuRicreaSections, "m_MnuRicreaSections");
			this.m_MnuRicreaSections.Name = "m_MnuRicreaSections";
			this.m_MnuRicreaSections.Click += new System.EventHandler(this.m_MnuRicreaSections_Click_1);
			// toolStripSeparator63
			resources.ApplyResources(this.toolStripSeparator63, "toolStripSeparator63");
			this.toolStripSeparator63.Name = "toolStripSeparator63";
			// m_MnuOrderSections
			resources.ApplyResources(this.m_MnuOrderSections, "m_MnuOrderSections");
			this.m_MnuOrderSections.Name = "m_MnuOrderSections";
			this.m_MnuOrderSections.Click += new System.EventHandler(this.m_MnuOrderSections_Click);
			// m_mnuCreaPrintSections
			resources.ApplyResources(this.m_mnuCreaPrintSections, "m_mnuCreaPrintSections");
			this.m_mnuCreaPrintSections.Name = "m_mnuCreaPrintSections";
			this.m_mnuCreaPrintSections.Click += new System.EventHandler(this.creaPagineStampaSezioniToolStripMenuItem_Click);
			// toolStripSeparator62
			resources.ApplyResources(this.toolStripSeparator62, "toolStripSeparator62");
			this.toolStripSeparator62.Name = "toolStripSeparator62";
			// m_MnuDelSections
			resources.ApplyResources(this.m_MnuDelSections, "m_MnuDelSections");
			this.m_MnuDelSections.Name = "m_MnuDelSections";
			this.m_MnuDelSections.Click += new System.EventHandler(this.m_MnuDelSections_Click);
			// m_MnuSectionsIngSep
			resources.ApplyResources(this.m_MnuSectionsIngSep, "m_MnuSectionsIngSep");
			this.m_MnuSectionsIngSep.Name = "m_MnuSectionsIngSep";
			// m_mnuSectionsProg
			resources.ApplyResources(this.m_mnuSectionsProg, "m_mnuSectionsProg");
			this.m_mnuSectionsProg.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MnuSectionProj,
            this.m_MnuRicreaSectionProj,
            this.m_MnuElSectionProj,
            this.m_MnuProjSep1,
            this.m_MnuIngProg,
            this.m_MnuIngProjSingle,
            this.m_mnuRedrawIngombri,
            this.m_mnuTableIngonbri,
            this.m_MnuElIngProg});
			this.m_mnuSectionsProg.Name = "m_mnuSectionsProg";
			// m_MnuSectionProj
			resources.ApplyResources(this.m_MnuSectionProj, "m_MnuSectionProj");
			this.m_MnuSectionProj.Name = "m_MnuSectionProj";
			this.m_MnuSectionProj.Click += new System.EventHandler(this.m_MnuSectionProj_Click);
			// m_MnuRicreaSectionProj
			resources.ApplyResources(this.m_MnuRicreaSectionProj, "m_MnuRicreaSectionProj");
			this.m_MnuRicreaSectionProj.Name = "m_MnuRicreaSectionProj";
			this.m_MnuRicreaSectionProj.Click += new System.EventHandler(this.m_MnuRicreaSectionProj_Click);
			// m_MnuElSectionProj
			resources.ApplyResources(this.m_MnuElSectionProj, "m_MnuElSectionProj");
			this.m_MnuElSectionProj.Name = "m_MnuElSectionProj";
			this.m_MnuElSectionProj.Click += new System.EventHandler(this.m_MnuElSectionProj_Click);
			// m_MnuProjSep1
			resources.ApplyResources(this.m_MnuProjSep1, "m_MnuProjSep1");
			this.m_MnuProjSep1.Name = "m_MnuProjSep1";
			// m_MnuIngProg
			resources.ApplyResources(this.m_MnuIngProg, "m_MnuIngProg");
			this.m_MnuIngProg.Name = "m_MnuIngProg";
			this.m_MnuIngProg.Click += new System.EventHandler(this.m_MnuIngProg_Click);
			// m_MnuIngProjSingle
			resources.ApplyResources(this.m_MnuIngProjSingle, "m_MnuIngProjSingle");
			this.m_MnuIngProjSingle.Name = "m_MnuIngProjSingle";
			this.m_MnuIngProjSingle.Click += new System.EventHandler(this.m_MnuIngProjSingle_Click);
			// m_mnuRedrawIngombri
			resources.ApplyResources(this.m_mnuRedrawIngombri, "m_mnuRedrawIngombri");
			this.m_mnuRedrawIngombri.Name = "m_mnuRedrawIngombri";
			this.m_mnuRedrawIngombri.Click += new System.EventHandler(this.ridisegnaIngombriToolStripMenuItem_Click);
			// m_mnuTableIngonbri
			resources.ApplyResources(this.m_mnuTableIngonbri, "m_mnuTableIngonbri");
			this.m_mnuTableIngonbri.Name = "m_mnuTableIngonbri";
			this.m_mnuTableIngonbri.Click += new System.EventHandler(this.m_mnuTableLunghIngombri_Click);
			// m_MnuElIngProg
			resources.ApplyResources(this.m_MnuElIngProg, "m_MnuElIngProg");
			this.m_MnuElIngProg.Name = "m_MnuElIngProg";
			this.m_MnuElIngProg.Click += new System.EventHandler(this.m_MnuElIngProg_Click);
			// m_MnuSectionsSep4
			resources.ApplyResources(this.m_MnuSectionsSep4, "m_MnuSectionsSep4");
			this.m_MnuSectionsSep4.Name = "m_MnuSectionsSep4";
			// m_MnuSectStradale
			resources.ApplyResources(this.m_MnuSectStradale, "m_MnuSectStradale");
			this.m_MnuSectStradale.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MnuNewSubAssemblyProj,
            this.m_mnuDelSectionsProj,
            this.m_tbSepSectionTipo,
            this.m_MnuNewSubAssembly,
            this.m_MnuElSectProj,
            this.m_MnuInsElementoScarpata,
            this.m_mnuInsertSectionsBlock,
            this.toolStripSeparator18,
            this.m_mnuInsertSectionTipo});
			this.m_MnuSectStradale.Name = "m_MnuSectStradale";
			// m_MnuNewSubAssemblyProj
			resources.ApplyResources(this.m_MnuNewSubAssemblyProj, "m_MnuNewSubAssemblyProj");
			this.m_MnuNewSubAssemblyProj.Name = "m_MnuNewSubAssemblyProj";
			this.m_MnuNewSubAssemblyProj.Click += new System.EventHandler(this.m_MnuNewSubAssemblyProj_Click);
			// m_mnuDelSectionsProj
			resources.ApplyResources(this.m_mnuDelSectionsProj, "m_mnuDelSectionsProj");
			this.m_mnuDelSectionsProj.Name = "m_mnuDelSectionsProj";
			this.m_mnuDelSectionsProj.Click += new System.EventHandler(this.m_mnuDelSectionsProj_Click);
			// m_tbSepSectionTipo
			resources.ApplyResources(this.m_tbSepSectionTipo, "m_tbSepSectionTipo");
			this.m_tbSepSectionTipo.Name = "m_tbSepSectionTipo";
			// m_MnuNewSubAssembly
			resources.ApplyResources(this.m_MnuNewSubAssembly, "m_MnuNewSubAssembly");
			this.m_MnuNewSubAssembly.Name = "m_MnuNewSubAssembly";
			this.m_MnuNewSubAssembly.Click += new System.EventHandler(this.m_MnuNewSectionProj_Click);
			// m_MnuElSectProj
			resources.ApplyResources(this.m_MnuElSectProj, "m_MnuElSectProj");
			this.m_MnuElSectProj.Name = "m_MnuElSectProj";
			this.m_MnuElSectProj.Click += new System.EventHandler(this.m_MnuElSectProj_Click);
            InitializeComponentPart2();
            InitializeComponentPart3();
            InitializeComponentPart4();
        }
		#endregion
    }
}
