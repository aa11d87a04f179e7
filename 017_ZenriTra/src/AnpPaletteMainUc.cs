/*
 * Declares the state held by the AnpPaletteMainUc user control. It holds a public path string and
 * a list of AutoCAD 3D points shared across the process. The rest are the WinForms components that
 * make up the control: a tree view with its image list, many context menus with their items and
 * separators, a save dialog, an open dialog, a tooltip and five picture boxes. None of these
 * declarations creates an object, so every reference field starts as null. Because the class is
 * partial, the private fields can be reached from any other declaration of the same type. The only
 * behaviour declared is an interop binding to the Windows SetDllDirectory function, and its effect
 * covers the whole process, not just this control.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    public partial class AnpPaletteMainUc : UserControl
    {
        /// <summary>
        /// Public and writable by any code holding the control, and null until assigned. Readers
        /// must handle the null case, for example before passing it to Path.Combine, which throws
        /// ArgumentNullException on a null argument.
        /// </summary>
        public string CurAssemblyPath = null;
        /// <summary>
        /// Static, so one list is shared by every instance of AnpPaletteMainUc in the process and
        /// outlives any single control. The null initializer runs once, at type initialization, not
        /// per instance. Point3d is a value type, so the list keeps its own copies of the
        /// coordinates, and changing a point variable later does not alter a stored entry. The list
        /// is null until assigned, so it must be created before anything calls Add on it.
        /// </summary>
        private static List<Point3d> m_cPt3D = null;

        /// <summary>
        /// Holds non-visual components such as ToolTip, ImageList and ContextMenuStrip. Disposing
        /// an IContainer disposes every component added to it, so a component created with this
        /// container as its owner needs no separate Dispose call, while one created without it must
        /// be disposed on its own.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// A ToolStripItem belongs to at most one ToolStrip at a time, so adding an item from one
        /// ContextMenuStrip to another removes it from the first. A ContextMenuStrip appears in one
        /// of two ways: through a control's ContextMenuStrip property, which shows it on
        /// right-click, or through an explicit Show call with a position.
        /// </summary>
        private ContextMenuStrip m_MenuTree;
        /// <summary>
        /// A ToolStripMenuItem raises Click when chosen. Setting Enabled to false greys it out and
        /// suppresses Click, while setting Visible to false removes it from the menu layout.
        /// Checked only draws a mark unless CheckOnClick is true, in which case each click toggles
        /// it.
        /// </summary>
        private ToolStripMenuItem m_MnuCreaModel;
        /// <summary>
        /// A TreeView draws node images only from the ImageList set as its ImageList property. A
        /// node's ImageIndex and ImageKey refer into that list, so reordering or removing images
        /// changes the picture shown by every node that uses an index.
        /// </summary>
        private ImageList m_imgList;
        /// <summary>
        /// The node currently selected is exposed by SelectedNode, which is null when nothing is
        /// selected, so code reacting to it must check for null. Right-clicking a node does not by
        /// itself change SelectedNode, so a context menu opened that way acts on the clicked node
        /// only if SelectedNode was updated first, for example from NodeMouseClick.
        /// </summary>
        private TreeView m_TreeViewMenu;
        /// <summary>
        /// A ToolStripSeparator only draws a dividing line and carries no command. It still
        /// occupies a slot in its strip's Items collection, so index-based access to a menu's items
        /// counts separators too.
        /// </summary>
        private ToolStripSeparator m_MnuSectionsSep1;
        private ToolStripSeparator m_MnuSectionsSep2;
        private ToolStripSeparator m_MnuSectionsSep3;
        private ToolStripSeparator m_MnuSectionsIngSep;
        private ToolStripMenuItem m_MnuTraccePlan;
        private ToolStripMenuItem m_MnuCreaSections;
        private ToolStripMenuItem m_MnuNewSection;
        private ToolStripMenuItem m_MnuRebSectLine;
        private ToolStripMenuItem m_MnuELSectionLine;
        private ToolStripMenuItem m_MnuRinominaSections;
        private ToolStripMenuItem m_MnuSections;
        private ToolStripMenuItem m_MnuDrawSections;
        private ToolStripMenuItem m_MnuRicreaSections;
        private ToolStripMenuItem m_MnuDelSections;
        private ToolStripMenuItem m_mnuSectionsProg;
        private ToolStripMenuItem m_MnuSectionProj;
        private ToolStripMenuItem m_MnuRicreaSectionProj;
        private ToolStripMenuItem m_MnuElSectionProj;
        private ToolStripMenuItem m_MnuIngProg;
        private ToolStripMenuItem m_MnuMovTerra;
        private ToolStripMenuItem m_MnuAreeStRip;
        private ToolStripMenuItem m_MnuDelAreeStRip;
        private ToolStripMenuItem m_MnuTableVolumi;
        private ToolStripMenuItem m_MnuStatoFinale;
        private ToolStripSeparator m_MnuProjSep1;
        private ToolStripMenuItem m_MnuSectStradale;
        private ToolStripSeparator m_MnuSectionsSep4;
        private ToolStripMenuItem m_MnuElIngProg;
        private ToolStripMenuItem m_MnuOrderSections;
        private ToolStripMenuItem m_MnuIngProjSingle;
        /// <summary>
        /// ShowDialog returns DialogResult.OK only when the user confirms a name. On Cancel,
        /// FileName keeps its previous value, so it should be read only after an OK result.
        /// OverwritePrompt defaults to true, so choosing an existing file asks for confirmation
        /// before the dialog returns.
        /// </summary>
        private SaveFileDialog m_cSaveFileDialog;
        private ToolStripMenuItem m_MnuSaveVol;
        private ToolStripMenuItem m_mnuInportGoogle;
        private ContextMenuStrip m_MnuUtility;
        private ToolStripSeparator toolStripSeparator2;
        private ContextMenuStrip m_MnuSurface;
        private ToolStripMenuItem m_mnuColorSurface;
        private ToolStripMenuItem m_MnuModifySurface;
        private ToolStripMenuItem m_mnuSurfInsHide;
        private ToolStripMenuItem m_MnuCurveLivello;
        private ToolStripMenuItem m_mnuParamSurface;
        private ToolStripMenuItem m_mnuStyleSurf;
        private ToolStripMenuItem m_mnuDeleteSurface;
        private ToolStripSeparator m_mnuSurfSeparator1;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripSeparator m_mnuSurfSeparator2;
        private ToolStripSeparator toolStripSeparator7;
        private ContextMenuStrip m_MnuProfile;
        private ToolStripMenuItem m_MnuProprProfile;
        private ToolStripMenuItem m_MnuElProfileDraw;
        private ToolStripMenuItem m_MnuInsProfileProj;
        private ToolStripSeparator m_MnuProfileSep;
        private ToolStripMenuItem m_MnuRebuildProfile;
        private ToolStripMenuItem m_MnuModQuoteProj;
        private ToolStripMenuItem m_MnuElProfileProj;
        private ToolStripMenuItem m_MnuElProfile;
        private ContextMenuStrip m_MnuSpianamento;
        private ToolStripMenuItem m_MnuRidisegnaSbanc;
        private ToolStripMenuItem m_MnuElSbanc;
        private ToolStripMenuItem m_MnuModificaSbanc;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripSeparator toolStripSeparator9;
        private ContextMenuStrip m_MnuPoints;
        private ToolStripMenuItem m_mnuPointsView;
        private ToolStripMenuItem m_mnuPointsElCode;
        private ToolStripSeparator m_mnuPointsSeparator;
        private ToolStripMenuItem m_mnuPointsDelete;
        private ContextMenuStrip m_MnuModel;
        private ToolStripMenuItem m_MnuElModel;
        private ToolStripMenuItem m_MnuSolidifyModel;
        private ToolStripMenuItem m_MnuModModel;
        private ToolStripMenuItem m_mnuPointsCheckText;
        private ToolStripMenuItem m_mnuProfileZoom;
        private ToolStripMenuItem m_mnuDeletePointsName;
        private ToolStripMenuItem m_mnuPointstraslZ;
        private ToolStripMenuItem m_mnuContextHull;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripMenuItem m_mnuProfileMove;
        private ToolStripSeparator m_MnuProfileSep2;
        private ContextMenuStrip m_MnuSurfGradoni;
        private ToolStripMenuItem m_mnuSurfGradDelete;
        private ToolStripMenuItem m_mnuSurfGradModify;
        private ToolStripMenuItem m_MnuNewSubAssemblyProj;
        private ToolStripMenuItem m_mnuLoadDwt;
        private ToolStripSeparator toolStripSeparator4;
        private ContextMenuStrip m_MnuGoogle;
        private ToolStripMenuItem m_mnuGoogleInport;
        private ToolStripMenuItem m_mnuRptError;
        private ToolStripMenuItem m_mnuReDrawProfile;
        private ToolStripMenuItem m_mnuDrawNewSections;
        private ToolStripMenuItem m_mnuRedrawTriangles;
        private ToolStripMenuItem m_MnuAreeStRip2;
        private ToolStripMenuItem m_MnuAreeStRipVinc;
        private ContextMenuStrip m_MnuSpianamenti;
        private ToolStripMenuItem m_mnuCreaSpianamento;
        private ToolStripMenuItem m_mnuCreaSpFromProfile;
        private ToolStripMenuItem m_mnuCreaGradoni;
        private ToolStripMenuItem m_mnuVolumeFromModels;
        private ToolStripMenuItem m_mnuVolumeCumulo;
        private ToolStripMenuItem m_MnuCreaVasca;
        private ToolStripSeparator m_tbSepSectionTipo;
        private ToolStripMenuItem m_MnuAddArgine;
        private ToolStripMenuItem m_mnuDeleteVasca;
        private ToolStripMenuItem m_mnuDelCurveLiv;
        private ToolStripMenuItem provaToolStripMenuItem;
        private ToolStripMenuItem m_mnuInsertSectionTipo;
        private ToolStripMenuItem m_mnuDelSezTipo;
        private ContextMenuStrip m_MnuAssemblies;
        private ToolStripMenuItem m_mnuInsertSection;
        private ToolStripMenuItem m_mnuCreateSection;
        private ContextMenuStrip m_MnuSurfaces;
        private ToolStripMenuItem m_MnuTriangola;
        private ToolStripMenuItem m_mnuInportSurface;
        private ToolStripMenuItem m_mnuCurvrLivTot;
        private ToolStripMenuItem m_mnuSurfaceDsm;
        private ToolStripMenuItem m_mnuDeleteCurveTot;
        private ContextMenuStrip m_MnuPointsGroup;
        private ToolStripMenuItem m_mnuPuntiImportFromModel;
        private ToolStripMenuItem m_mnuPuntiRotoTrasl;
        private ToolStripMenuItem m_mnuPuntiImport;
        /// <summary>
        /// Follows the same result contract as the save dialog: only DialogResult.OK means
        /// FileName, or FileNames when Multiselect is enabled, holds chosen paths. CheckFileExists
        /// defaults to true, so a typed name of a file that does not exist is rejected inside the
        /// dialog before it returns.
        /// </summary>
        private OpenFileDialog openFileDialog1;
        private ToolStripMenuItem m_mnuUtilLayersMng;
        private ToolStripMenuItem m_MnuUtLayerOff;
        private ToolStripMenuItem m_MnuUtLayerOn;
        private ToolStripMenuItem m_MnuUtlCongelaLyr;
        private ToolStripMenuItem m_mnuIsolaLayers;
        private ToolStripMenuItem m_mnuUtilDraw;
        private ToolStripMenuItem m_MnuUtDrawLine;
        private ToolStripMenuItem m_MnuUtDrawPoly;
        private ToolStripMenuItem m_MnuUtDrawPoly3D;
        private ToolStripMenuItem m_MnuUtDrawPolyPend;
        private ToolStripMenuItem m_mnuUtilOther;
        private ToolStripMenuItem m_MnuUtDrawTrac;
        private ToolStripMenuItem m_MnuUtDrawProgr;
        private ToolStripMenuItem m_MnuUtDeleteProgr;
        private ToolStripMenuItem m_MnuUtDrawPend;
        private ContextMenuStrip m_mnuProfileSections;
        private ToolStripMenuItem m_MnuCreaProfile;
        private ToolStripMenuItem m_mnuDrawSurfCorrTotal;
        private ToolStripMenuItem m_mnuDrawSection;
        private ContextMenuStrip m_mnuSezioneMng;
        private ToolStripMenuItem m_mnuRedrawSection;
        private ToolStripMenuItem m_mnuSectionRemarkablePoint;
        private ToolStripMenuItem m_mnuDeleteSection;
        private ToolStripMenuItem m_mnuPropertySection;
        private ToolStripSeparator toolStripSeparator14;
        private ToolStripSeparator toolStripSeparator15;
        private ToolStripSeparator toolStripSeparator16;
        private ContextMenuStrip m_mnuVolume;
        private ToolStripMenuItem m_mnuVolDelete;
        private ToolStripSeparator toolStripSeparator13;
        private ToolStripMenuItem m_mnuVolProprieta;
        private ToolStripMenuItem m_mnuImportPointsFromBlocks;
        private ToolStripMenuItem m_mnuProfilePolyPendenze;
        private ToolStripMenuItem m_mnuProfilePolyPendenzeDel;
        private ToolStripSeparator toolStripSeparator17;
        private ToolStripSeparator toolStripSeparator18;
        private ToolStripMenuItem m_mnuDisegnoProfiloView;
        private ToolStripMenuItem m_mnuEsportaFileXYZ;
        private ToolStripMenuItem m_mnuEstraiContorno;
        private ToolStripMenuItem m_mnuVolumeHorizontal;
        private ToolStripMenuItem m_mnuInsProfiloFognaturaToolStripMenuItem;
        private ToolStripMenuItem m_mnuDelProfiloFognaturaToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator19;
        private ToolStripMenuItem m_mnuProfileFromFile;
        private ContextMenuStrip m_MnuProfileFile;
        private ToolStripMenuItem m_mnuProfiloFileDelete;
        private ToolStripMenuItem m_mnuProfiloFileProprieta;
        private ToolStripMenuItem m_mnuUpdatePoints;
        private ToolStripMenuItem m_mnuReportRototraslazione;
        /// <summary>
        /// One ToolTip component can hold text for many controls through SetToolTip, keyed by
        /// control. Setting text for the same control again replaces the earlier text instead of
        /// adding a second tip.
        /// </summary>
        private ToolTip toolTip1;
        private ToolStripMenuItem m_mnuCreaGruppo;
        private ToolStripMenuItem m_mnuSeparaGruppo;
        private ToolStripSeparator toolStripSeparator21;
        private ToolStripSeparator toolStripSeparator20;
        private ToolStripMenuItem m_mnuVolumiSottoElementi;
        private ToolStripSeparator toolStripSeparator22;
        private ToolStripSeparator toolStripSeparator23;
        private ToolStripMenuItem m_mnuSurfaceUnion;
        private ToolStripSeparator toolStripSeparator25;
        private ToolStripSeparator toolStripSeparator24;
        private ToolStripMenuItem m_mnuProfileGestioneFinche;
        private ToolStripMenuItem m_mnuProprietaPunti;
        private ToolStripMenuItem m_mnuLasToObj;
        private ToolStripMenuItem m_mnuPtsToLas;
        private ToolStripMenuItem m_mnuCloudExportToPts;
        private ContextMenuStrip m_MnuLidar;
        private ToolStripMenuItem m_mnuImportFilesComuni;
        private ToolStripMenuItem impostaCartellaFIleLidarToolStripMenuItem;
        private ToolStripMenuItem m_mnuFileMappaLidarOpen;
        private ToolStripMenuItem apriCartellaFilesComuniToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator29;
        private ToolStripMenuItem importaPuntiToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator30;
        private ToolStripMenuItem m_mnuOpenFolderImageGoogle;
        private ToolStripMenuItem m_mnuImportKml;
        private ToolStripMenuItem m_mnuConfigGoogle;
        private ToolStripMenuItem m_mnuPointsModify;
        private ToolStripSeparator toolStripSeparator32;
        private ToolStripSeparator toolStripSeparator31;
        private ToolStripSeparator toolStripSeparator33;
        private ToolStripMenuItem m_mnuNewGroupPoints;
        private ToolStripSeparator toolStripSeparator34;
        private ToolStripSeparator toolStripSeparator36;
        private ToolStripSeparator toolStripSeparator35;
        private ToolStripSeparator toolStripSeparator37;
        private ToolStripSeparator toolStripSeparator39;
        private ToolStripSeparator toolStripSeparator38;
        private ContextMenuStrip m_MnuTracciati;
        private ToolStripMenuItem m_mnuCreaTracciato;
        private ToolStripMenuItem m_mnuGeneraCollCodici;
        private ToolStripMenuItem m_mnuGgestioneCodici;
        private ToolStripMenuItem m_mnuOrdinaPunti;
        private ToolStripMenuItem m_mnuMappaCodici;
        private ToolStripSeparator toolStripSeparator42;
        private ToolStripSeparator toolStripSeparator43;
        private ToolStripMenuItem m_mnuDeleteCollCodici;
        private ContextMenuStrip m_MnuTracciato;
        private ToolStripMenuItem mnuTrackCurveMng;
        private ToolStripMenuItem m_mnuRedrawTrack;
        private ToolStripMenuItem m_mnuDeleteTrack;
        private ToolStripSeparator toolStripSeparator44;
        private ToolStripMenuItem m_mnuTrackCurveAuto;
        private ToolStripMenuItem m_mnuProfilePoly3d;
        private ToolStripMenuItem m_mnuDrawProfileTracciato;
        private ToolStripMenuItem m_mnuProprietaTracciato;
        private ToolStripSeparator toolStripSeparator45;
        private ToolStripMenuItem m_mnuGroupPointsUnion;
        private ToolStripMenuItem m_mnuDelSectionsProj;
        private ToolStripSeparator toolStripSeparator46;
        private ToolStripMenuItem m_mnuProfiloFileProgr;
        private ContextMenuStrip m_mnuGeoMap;
        private ToolStripMenuItem m_mnuLoadEstrattoMap;
        private ToolStripMenuItem m_mnuGeorefBaricentrica;
        private ToolStripMenuItem m_mnuDrawPointsBlock;
        private ToolStripMenuItem m_mnuImportPntText;
        private ToolStripSeparator toolStripSeparator47;
        private ToolStripMenuItem m_mnuUtilView;
        private ToolStripMenuItem m_mnuViewAlto;
        private ToolStripMenuItem m_mnuViewBasso;
        private ToolStripMenuItem m_mnuViewSin;
        private ToolStripMenuItem m_mnuViewDestra;
        private ToolStripMenuItem m_mnuViewFronte;
        private ToolStripMenuItem m_mnuViewRetro;
        private ToolStripMenuItem m_mnuOrbit;
        private ToolStripSeparator toolStripSeparator48;
        private ToolStripMenuItem m_mnuRedrawIngombri;
        private ToolStripMenuItem m_mnuTableIngonbri;
        private ToolStripMenuItem m_mnuUpdateCoord;
        private ToolStripMenuItem m_mnuExportPoints;
        private ToolStripMenuItem m_mnuHidePoints;
        private ToolStripMenuItem m_mnuRestoreHidePoints;
        private ToolStripSeparator toolStripSeparator51;
        private ToolStripSeparator toolStripSeparator50;
        private ToolStripSeparator toolStripSeparator52;
        private ToolStripMenuItem m_mnuProfileExport;
        private ToolStripMenuItem m_mnuImportPointsFromStrum;
        private ToolStripSeparator toolStripSeparator53;
        private ContextMenuStrip m_MnuOneRender;
        private ToolStripMenuItem m_mnuOneRayView;
        private ToolStripMenuItem m_mnuOneRayExport;
        private ToolStripMenuItem m_mnuDrawSurfaceProj;
        private ToolStripMenuItem m_mnuDelSurfaceProj;
        private ToolStripSeparator toolStripSeparator56;
        private ToolStripMenuItem m_DrawProfileSpezz;
        private ToolStripMenuItem m_SubAreeTerrProj;
        private ToolStripSeparator toolStripSeparator58;
        private ToolStripSeparator toolStripSeparator63;
        private ToolStripMenuItem m_mnuCreaPrintSections;
        private ToolStripSeparator toolStripSeparator62;
        private ContextMenuStrip m_mnuPolylineMng;
        private ToolStripMenuItem m_mnuConvertPoly2Din3D;
        private ToolStripMenuItem m_mnuConvertPoly3Din2D;
        private ToolStripSeparator toolStripSeparator64;
        private ToolStripMenuItem m_mnuUnionPolyies3D;
        private ToolStripMenuItem m_mnuUnionPointsInPoly3D;
        private ToolStripMenuItem m_mnuOffsetPoly3D;
        private ToolStripMenuItem m_mnuEditPoly3D;
        private ToolStripMenuItem m_mnuProjectPolyOnModel;
        private ToolStripSeparator toolStripSeparator65;
        private ToolStripMenuItem m_mnuProjectPointsOnPoly;
        private ToolStripMenuItem m_mnuUnionSameElevation;
        private ToolStripMenuItem m_mnuUnionPointsInDirection;
        private ToolStripSeparator toolStripSeparator66;
        private ToolStripMenuItem m_mnuAreaPolygon;
        private ToolStripSeparator toolStripSeparator67;
        private ToolStripMenuItem m_mnuDividePolygon;
        private ToolStripMenuItem m_mnuUnionPolygon;
        private ToolStripSeparator toolStripSeparator68;
        private ToolStripMenuItem m_mnuRapprScarpate;
        private ToolStripSeparator toolStripSeparator69;
        private ToolStripMenuItem m_muSelectEntitiesInPoly;
        private ToolStripMenuItem m_mnuDelEntitiesInPoly;
        private ContextMenuStrip m_MnuModelsMng;
        private ToolStripMenuItem m_mnuModelOff;
        private ToolStripMenuItem m_mnuModelOn;
        private ToolStripSeparator toolStripSeparator70;
        private ToolStripMenuItem m_mnuRotoModel;
        private ToolStripMenuItem m_mnuReportRoto;
        private ToolStripSeparator toolStripSeparator71;
        private ToolStripMenuItem m_mnuTraslaAsseZ;
        private ToolStripMenuItem m_mnuPointOnTriangles;
        private ToolStripMenuItem m_mnuRouteObjects;
        private ToolStripMenuItem m_mnuPointsDouble;
        private ToolStripMenuItem m_mnuTraslaQuotaZero;
        private ToolStripMenuItem m_mnuSurfacePointonTriangles;
        private ToolStripSeparator toolStripSeparator74;
        private ToolStripMenuItem m_mnuProjectPolyInArc;
        private ToolStripSeparator toolStripSeparator75;
        private ToolStripMenuItem m_mnuDecimaFIle;
        private ToolStripMenuItem m_MnuStatoFinale2;
        private ToolStripMenuItem m_mnuTransfPointsProjInPlan;
        private ToolStripMenuItem m_mnuDrawPointsIntCurveCont;
        private ToolStripMenuItem m_mnuDrawBoundaryProject;
        private ToolStripMenuItem m_mnuExtractVinclesProject;
        private ToolStripSeparator toolStripSeparator76;
        private ToolStripMenuItem m_mnuDrawPointsTraccInPlan;
        private ToolStripMenuItem m_mnuDelPointsTraccInPlan;
        private ToolStripSeparator toolStripSeparator77;
        private ToolStripMenuItem m_mnuDelElProject;
        private ToolStripMenuItem m_mnudrawSurfaceProject;
        private ToolStripMenuItem m_mnuDelSurfProj;
        private ToolStripSeparator m_MnuSectionsSep5;
        private ToolStripMenuItem m_mnuProjectPolyOnCurve;
        private ToolStripMenuItem m_mnuDrawSurfaceProfileUnion;
        private ToolStripSeparator toolStripSeparator79;
        private ToolStripMenuItem m_mnuDrawSectFromPoly;
        private ToolStripSeparator toolStripSeparator72;
        private ToolStripMenuItem m_mnuInsertVincle;
        private ToolStripMenuItem m_mnuCreaSpAngleVbl;
        private ToolStripSeparator toolStripSeparator80;
        private ToolStripMenuItem m_mnuDrawPointsCurveCont;
        private ToolStripMenuItem m_mnuDeleteTriangles;
        private ToolStripSeparator toolStripSeparator82;
        private ToolStripMenuItem m_mnuDelSurfaceVincoli;
        private ToolStripSeparator toolStripSeparator81;
        private ToolStripMenuItem m_mnuDeleteSurfacePoints;
        private ToolStripMenuItem m_mnuVerifyVincles;
        private ToolStripMenuItem m_mnuDelPointsOnBorder;
        private ToolStripMenuItem m_mnuDelElementsProj;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem m_mnuSpCreaSurface;
        private ToolStripMenuItem m_mnuQuoteMng;
        private ToolStripMenuItem m_mnuCreaPolygonFromCircle;
        private ToolStripMenuItem m_mnuInsOtherPolyProj;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem m_mnuDrawProfilePolyProj;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripMenuItem m_mnuRedrawProfFile;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripMenuItem m_mnuMoveTexts;
        private ToolStripMenuItem m_mnuCreaScarpata3D;
        private ContextMenuStrip m_mnuScarpata;
        private ToolStripMenuItem m_mnuDelScarpata;
        private ToolStripSeparator toolStripSeparator26;
        private ToolStripMenuItem m_mnuPropScarpata;
        private ToolStripMenuItem m_mnuIntTriangles;
        private ToolStripMenuItem m_mnuUnionLinesInPoly3d;
        private ToolStripMenuItem m_mnuSurfCalcAreeTriangles;
        private ToolStripSeparator toolStripSeparator27;
        private ToolStripMenuItem m_mnuImportPointsFromLib;
        private ToolStripMenuItem m_mnuPolylineInvert;
        private ToolStripMenuItem m_mnuSurfacesUnion;
        private ToolStripMenuItem m_mnuSaveDwgOneRender;
        private ToolStripSeparator toolStripSeparator28;
        private ToolStripMenuItem m_mnuSaveDwgFromModel;
        private ToolStripSeparator toolStripSeparator41;
        private ToolStripMenuItem m_mnuSplitPolyline;
        private ToolStripMenuItem m_mnuTransferPolyProj;
        private ToolStripSeparator toolStripSeparator49;
        private ToolStripMenuItem trasferisciPolilineaProgettoInPlanimetriaToolStripMenuItem;
        private ContextMenuStrip m_mnuMeshMng;
        private ToolStripMenuItem m_mnuCalcolaSuperficieTriangoli2;
        private ToolStripSeparator toolStripSeparator61;
        private ToolStripMenuItem m_mnuTransfFaceInMesh;
        private ToolStripMenuItem m_mnuDivideModel;
        private ToolStripMenuItem m_mnuIntersectModels2;
        private ToolStripMenuItem m_mnuTransfSolidInMesh;
        private ToolStripSeparator toolStripSeparator54;
        private ToolStripMenuItem m_mnuCreaBandeTriangles;
        private ToolStripMenuItem m_mnuEstrudiPolylines2;
        private ToolStripSeparator toolStripSeparator40;
        private ToolStripSeparator toolStripSeparator55;
        private ToolStripMenuItem m_mnuDrawPendenze;
        private ToolStripMenuItem m_mnuInsertSectionsBlock;
        private ToolStripMenuItem m_MnuElSectProj;
        private ToolStripMenuItem m_MnuNewSubAssembly;
        private ToolStripMenuItem m_MnuInsElementoScarpata;
        private ToolStripSeparator toolStripSeparator57;
        private ToolStripMenuItem m_linkExplodeEntity;
        private ToolStripMenuItem m_mnuDrawProfileTable;
        private ToolStripMenuItem m_mnuProjectPoly3dOnLine;
        private ToolStripSeparator toolStripSeparator59;
        private ToolStripMenuItem m_mnuDrawPolyBersaglio;
        private ToolStripSeparator toolStripSeparator60;
        private ToolStripMenuItem m_mnuImportPointsFromFile;
        private ToolStripSeparator toolStripSeparator73;
        private ToolStripMenuItem m_mnuAreaPerPolygon;
        private ToolStripMenuItem m_mnuModelsIntersect;
        private ToolStripSeparator toolStripSeparator78;
        private ToolStripMenuItem m_mnuCreaSurfIntersModel;
        private ToolStripMenuItem m_mnuInsertBlockOnPolyline;
        private ToolStripMenuItem m_mnuImportObj;
        private ToolStripMenuItem m_mnuImportCloud;
        private ToolStripMenuItem m_mnuRecap;
        private ToolStripSeparator toolStripSeparator83;
        private ToolStripSeparator toolStripSeparator84;
        private ToolStripMenuItem m_mnuTablesVolProfiles;
        private ToolStripMenuItem m_mnuDecimaPoints;
        private ToolStripMenuItem m_mnuCloudPanel;
        private ToolStripMenuItem m_mnuModelCalculateSurfaceTr;
        private ToolStripMenuItem m_mnuLengthEntites;
        private ToolStripMenuItem m_mnuSegsEntites;
        private ToolStripMenuItem m_mnuDelTrianglesBySideLen;
        private ToolStripSeparator toolStripSeparator85;
        private ToolStripMenuItem m_mnuPointsOrient;
        private ToolStripMenuItem m_mnuZoomGroupPoint;
        private ToolStripMenuItem m_mnuExportObjFile;
        private ToolStripMenuItem m_mnuExportParametratura;
        private ToolStripMenuItem m_mnuVolumeSuCurve;
        private ContextMenuStrip m_mnuPix4D;
        private ToolStripMenuItem termoProToolStripMenuItem;
        private ToolStripMenuItem m_mnuDrawPolyline3D;
        private ToolStripMenuItem m_mnuCreaSpFromCloud;
        private ToolStripSeparator toolStripSeparator90;
        private ToolStripSeparator toolStripSeparator91;
        private ContextMenuStrip m_MnuCatasto;
        private ToolStripMenuItem m_mnuWmsCatasto;
        private ToolStripMenuItem m_MnuVisibilityModel;
        private ToolStripMenuItem m_MnuVisibilityModelOff;
        private ToolStripMenuItem m_mnuSolidTools;
        /// <summary>
        /// These five PictureBox fields work as clickable images. A PictureBox cannot receive
        /// focus, so it is reached only with the mouse, not by Tab, Enter or Space. It raises Click
        /// but has none of a Button's behaviour, such as a DialogResult or use as a form's
        /// AcceptButton.
        /// </summary>
        private PictureBox m_btnTracker;
        private PictureBox m_btnMasterMap;
        private PictureBox m_btnReMap;
        private PictureBox m_btnMelbelixFor;
        private PictureBox m_btnInfo;
        private ToolStripMenuItem CutModelAction;
        private ToolStripMenuItem m_MnuCreateSurfaceFromCloud;
        private ToolStripMenuItem exportXRefToolStripMenuItem;
        private ToolStripMenuItem abacoToolStripMenuItem;
        private ToolStripMenuItem profileOnRailToolStripMenuItem;
        private ToolStripMenuItem setCurrentToolStripMenuItem;
        private ToolStripMenuItem mnuExtractDsm;
        private ToolStripMenuItem btnCleanHatchToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem SDAnalisysToolStripMenuItem;
        private ToolStripMenuItem m_mnuEsportaFileWGS;
        private ToolStripMenuItem m_MnuExportModelWGS84;
        private ToolStripMenuItem m_mnuExportObjToFbx;
        private ToolStripMenuItem m_mnuExportMatterSales;
        private ContextMenuStrip m_mnuMobile;
        private ToolStripMenuItem loadFileToolStripMenuItem;
        private ToolStripMenuItem georefCloudToolStripMenuItem;
        private ToolStripMenuItem loadCloudToolStripMenuItem;
        private ToolStripMenuItem costruisciToolStripMenuItem;
        private ToolStripMenuItem m_condividiModelloMenuItem;
        private ToolStripMenuItem manageZoneToolStripMenuItem;
        private ToolStripMenuItem condividiOrtofotoToolStripMenuItem;
        private ToolStripMenuItem m_mnuReshapeSurface;
        private ToolStripSeparator toolStripSeparator86;
        /// <summary>
        /// Declared as a ToolStripSeparator, so whatever its name suggests, it is only a divider
        /// line in its menu. It shows no text and offers the user nothing to choose.
        /// </summary>
        private ToolStripSeparator m_MnuExportModel;
        private ToolStripMenuItem matterBimToolStripMenuItem;
        private ToolStripMenuItem m_mnuComputaModello;
        private ToolStripMenuItem creaSuperficieToolStripMenuItem;
        private ToolStripMenuItem m_mnuWmsCatastoMappe;
        private ToolStripMenuItem gestisciCodiciToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator87;
        private ToolStripMenuItem structuralDrawingToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator88;
        private ToolStripMenuItem m_mnuSurfaceToPointCloud;
        private ToolStripMenuItem mnuPipeTools;
        private ToolStripMenuItem moveCloudToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator89;
        private ToolStripMenuItem toolSMIPPK;
        private ToolStripMenuItem superficieDaLayerToolStripMenu;
        private ToolStripMenuItem toolStripMenuItemOpenFolder;
        private ToolStripMenuItem m_mnuCommand;
        private ToolStripMenuItem blockByModelToolStripMenuItem;
        private ToolStripMenuItem m_mnuExportKml;
        private ToolStripMenuItem commandToolMenuItem;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem mnuBreakAll;
        private ToolStripMenuItem mnuSimplyPolilines;
        private ToolStripMenuItem mnuSimplyPolyline;
        private ToolStripMenuItem m_mnuPropertyBuild;
        private ToolStripMenuItem m_mnuSbancaPolilinea;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripMenuItem toolElevatePolyline;

        /// <summary>
        /// Binds to the Windows kernel32 SetDllDirectory function. That function adds one directory
        /// to the search path used when a native DLL is loaded by name without a full path, for
        /// example through LoadLibrary or on the first call into another DllImport library. The
        /// setting is process-wide, and each call replaces the directory set by the previous one;
        /// passing null restores the default search order. It affects only DLLs loaded after the
        /// call, so it must run before the first call into any library it is meant to locate. It
        /// returns false on failure, and because SetLastError is true, Marshal.GetLastWin32Error
        /// gives the error code immediately after such a call. With no CharSet given, the path is
        /// marshalled as ANSI and the binding resolves to SetDllDirectoryA.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetDllDirectory(string lpPathName);
    }
}
