using System.Windows.Forms;
namespace ZenriTra
{
    partial class AnpPaletteMainUc
    {
        private void InitializeComponentPart3()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpPaletteMainUc));
            // -> $m_mnuContextHull
            this.m_mnuContextHull.Name = "m_mnuContextHull";
            this.m_mnuContextHull.Click += new System.EventHandler(this.m_mnuContextHull_Click);
            // -> $toolStripSeparator43
            resources.ApplyResources(toolStripSeparator43, "toolStripSeparator43");
            this.toolStripSeparator43.Name = "toolStripSeparator43";
            // -> $m_mnuReportRototraslazione
            resources.ApplyResources(m_mnuReportRototraslazione, "m_mnuReportRototraslazione");
            this.m_mnuReportRototraslazione.Name = "m_mnuReportRototraslazione";
            this.m_mnuReportRototraslazione.Click += new System.EventHandler(this.m_mnuReportRototraslazione_Click);
            // -> $toolStripSeparator33
            resources.ApplyResources(toolStripSeparator33, "toolStripSeparator33");
            this.toolStripSeparator33.Name = "toolStripSeparator33";
            // -> $m_mnuEsportaFileWGS
            resources.ApplyResources(m_mnuEsportaFileWGS, "m_mnuEsportaFileWGS");
            this.m_mnuEsportaFileWGS.Name = "m_mnuEsportaFileWGS";
            this.m_mnuEsportaFileWGS.Click += new System.EventHandler(this.m_mnuEsportaFileWGS_Click);
            // -> $m_mnuEsportaFileXYZ
            resources.ApplyResources(m_mnuEsportaFileXYZ, "m_mnuEsportaFileXYZ");
            this.m_mnuEsportaFileXYZ.Name = "m_mnuEsportaFileXYZ";
            this.m_mnuEsportaFileXYZ.Click += new System.EventHandler(this.m_mnuEsportaFileXYZ_Click);
            // -> $m_mnuExportPoints
            resources.ApplyResources(m_mnuExportPoints, "m_mnuExportPoints");
            this.m_mnuExportPoints.Name = "m_mnuExportPoints";
            this.m_mnuExportPoints.Click += new System.EventHandler(this.esportaToolStripMenuItem_Click);
            // -> $m_mnuPointsSeparator
            resources.ApplyResources(m_mnuPointsSeparator, "m_mnuPointsSeparator");
            this.m_mnuPointsSeparator.Name = "m_mnuPointsSeparator";
            // -> $m_mnuPointsDelete
            resources.ApplyResources(m_mnuPointsDelete, "m_mnuPointsDelete");
            this.m_mnuPointsDelete.Name = "m_mnuPointsDelete";
            this.m_mnuPointsDelete.Click += new System.EventHandler(this.m_mnuPointsDelete_Click);
            // -> $m_MnuModel
            resources.ApplyResources(m_MnuModel, "m_MnuModel");
            this.m_MnuModel.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MnuExportModelWGS84,
            this.m_condividiModelloMenuItem,
            this.m_mnuComputaModello,
            this.blockByModelToolStripMenuItem,
            this.m_MnuElModel,
            this.m_MnuExportModel,
            this.m_MnuVisibilityModel,
            this.m_MnuVisibilityModelOff,
            this.creaSuperficieToolStripMenuItem,
            this.m_MnuSolidifyModel,
            this.toolStripSeparator14,
            this.m_MnuModModel});
            this.m_MnuModel.Name = "m_MnuModel";
            this.toolTip1.SetToolTip(this.m_MnuModel, resources.GetString("m_MnuModel.ToolTip"));
            // -> $m_MnuExportModelWGS84
            resources.ApplyResources(m_MnuExportModelWGS84, "m_MnuExportModelWGS84");
            this.m_MnuExportModelWGS84.Name = "m_MnuExportModelWGS84";
            this.m_MnuExportModelWGS84.Click += new System.EventHandler(this.m_MnuExportModelWGS84_Click);
            // -> $m_condividiModelloMenuItem
            resources.ApplyResources(m_condividiModelloMenuItem, "m_condividiModelloMenuItem");
            this.m_condividiModelloMenuItem.Name = "m_condividiModelloMenuItem";
            this.m_condividiModelloMenuItem.Click += new System.EventHandler(this.m_condividiModelloMenuItem_Click);
            // -> $m_mnuComputaModello
            resources.ApplyResources(m_mnuComputaModello, "m_mnuComputaModello");
            this.m_mnuComputaModello.Name = "m_mnuComputaModello";
            this.m_mnuComputaModello.Click += new System.EventHandler(this.m_mnuComputaModello_Click);
            // -> $blockByModelToolStripMenuItem
            resources.ApplyResources(blockByModelToolStripMenuItem, "blockByModelToolStripMenuItem");
            this.blockByModelToolStripMenuItem.Name = "blockByModelToolStripMenuItem";
            this.blockByModelToolStripMenuItem.Click += new System.EventHandler(this.blockByModelToolStripMenuItem_Click);
            // -> $m_MnuElModel
            resources.ApplyResources(m_MnuElModel, "m_MnuElModel");
            this.m_MnuElModel.Name = "m_MnuElModel";
            this.m_MnuElModel.Click += new System.EventHandler(this.m_MnuElModel_Click);
            // -> $m_MnuExportModel
            resources.ApplyResources(m_MnuExportModel, "m_MnuExportModel");
            this.m_MnuExportModel.Name = "m_MnuExportModel";
            this.m_MnuExportModel.Click += new System.EventHandler(this.m_MnuExportModel_Click);
            // -> $m_MnuVisibilityModel
            resources.ApplyResources(m_MnuVisibilityModel, "m_MnuVisibilityModel");
            this.m_MnuVisibilityModel.Name = "m_MnuVisibilityModel";
            this.m_MnuVisibilityModel.Click += new System.EventHandler(this.m_MnuVisibilityModel_Click);
            // -> $m_MnuVisibilityModelOff
            resources.ApplyResources(m_MnuVisibilityModelOff, "m_MnuVisibilityModelOff");
            this.m_MnuVisibilityModelOff.Name = "m_MnuVisibilityModelOff";
            this.m_MnuVisibilityModelOff.Click += new System.EventHandler(this.m_MnuVisibilityModelOff_Click);
            // -> $creaSuperficieToolStripMenuItem
            resources.ApplyResources(creaSuperficieToolStripMenuItem, "creaSuperficieToolStripMenuItem");
            this.creaSuperficieToolStripMenuItem.Name = "creaSuperficieToolStripMenuItem";
            this.creaSuperficieToolStripMenuItem.Click += new System.EventHandler(this.creaSuperficieToolStripMenuItem_Click);
            // -> $m_MnuSolidifyModel
            resources.ApplyResources(m_MnuSolidifyModel, "m_MnuSolidifyModel");
            this.m_MnuSolidifyModel.Name = "m_MnuSolidifyModel";
            this.m_MnuSolidifyModel.Click += new System.EventHandler(this.m_MnuSolidifyModel_Click);
            // -> $toolStripSeparator14
            resources.ApplyResources(toolStripSeparator14, "toolStripSeparator14");
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            // -> $m_MnuModModel
            resources.ApplyResources(m_MnuModModel, "m_MnuModModel");
            this.m_MnuModModel.Name = "m_MnuModModel";
            this.m_MnuModModel.Click += new System.EventHandler(this.m_MnuModModel_Click);
            // -> $m_MnuSurfGradoni
            resources.ApplyResources(m_MnuSurfGradoni, "m_MnuSurfGradoni");
            this.m_MnuSurfGradoni.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuSurfGradDelete,
            this.toolStripSeparator15,
            this.m_mnuSurfGradModify});
            this.m_MnuSurfGradoni.Name = "m_MnuSurfGradoni";
            this.toolTip1.SetToolTip(this.m_MnuSurfGradoni, resources.GetString("m_MnuSurfGradoni.ToolTip"));
            // -> $m_mnuSurfGradDelete
            resources.ApplyResources(m_mnuSurfGradDelete, "m_mnuSurfGradDelete");
            this.m_mnuSurfGradDelete.Name = "m_mnuSurfGradDelete";
            this.m_mnuSurfGradDelete.Click += new System.EventHandler(this.m_mnuSurfGradDelete_Click);
            // -> $toolStripSeparator15
            resources.ApplyResources(toolStripSeparator15, "toolStripSeparator15");
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            // -> $m_mnuSurfGradModify
            resources.ApplyResources(m_mnuSurfGradModify, "m_mnuSurfGradModify");
            this.m_mnuSurfGradModify.Name = "m_mnuSurfGradModify";
            this.m_mnuSurfGradModify.Click += new System.EventHandler(this.m_mnuSurfGradModify_Click);
            // -> $m_MnuGoogle
            resources.ApplyResources(m_MnuGoogle, "m_MnuGoogle");
            this.m_MnuGoogle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuOpenFolderImageGoogle,
            this.m_mnuImportKml,
            this.mnuExtractDsm,
            this.m_mnuGoogleInport,
            this.m_mnuConfigGoogle});
            this.m_MnuGoogle.Name = "m_MnuGoogle";
            this.toolTip1.SetToolTip(this.m_MnuGoogle, resources.GetString("m_MnuGoogle.ToolTip"));
            // -> $m_mnuOpenFolderImageGoogle
            resources.ApplyResources(m_mnuOpenFolderImageGoogle, "m_mnuOpenFolderImageGoogle");
            this.m_mnuOpenFolderImageGoogle.Name = "m_mnuOpenFolderImageGoogle";
            this.m_mnuOpenFolderImageGoogle.Click += new System.EventHandler(this.m_mnuOpenFolderImageGoogle_Click);
            // -> $m_mnuImportKml
            resources.ApplyResources(m_mnuImportKml, "m_mnuImportKml");
            this.m_mnuImportKml.Name = "m_mnuImportKml";
            this.m_mnuImportKml.Click += new System.EventHandler(this.m_mnuImportKml_Click);
            // -> $mnuExtractDsm
            resources.ApplyResources(mnuExtractDsm, "mnuExtractDsm");
            this.mnuExtractDsm.Name = "mnuExtractDsm";
            this.mnuExtractDsm.Click += new System.EventHandler(this.mnuExtractDsm_Click);
            // -> $m_mnuGoogleInport
            resources.ApplyResources(m_mnuGoogleInport, "m_mnuGoogleInport");
            this.m_mnuGoogleInport.Name = "m_mnuGoogleInport";
            this.m_mnuGoogleInport.Click += new System.EventHandler(this.m_mnuGoogleInport_Click);
            // -> $m_mnuConfigGoogle
            resources.ApplyResources(m_mnuConfigGoogle, "m_mnuConfigGoogle");
            this.m_mnuConfigGoogle.Name = "m_mnuConfigGoogle";
            this.m_mnuConfigGoogle.Click += new System.EventHandler(this.m_mnuConfigGoogle_Click);
            // -> $m_MnuSpianamenti
            resources.ApplyResources(m_MnuSpianamenti, "m_MnuSpianamenti");
            this.m_MnuSpianamenti.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuCreaSpianamento,
            this.m_mnuSbancaPolilinea,
            this.m_mnuCreaSpAngleVbl,
            this.m_mnuCreaScarpata3D,
            this.m_MnuCreaVasca,
            this.toolStripSeparator39,
            this.m_mnuCreaGradoni,
            this.toolStripSeparator37,
            this.m_mnuCreaSpFromProfile,
            this.toolStripSeparator38,
            this.m_mnuVolumeFromModels,
            this.m_mnuVolumeHorizontal,
            this.m_mnuVolumeSuCurve,
            this.m_mnuVolumeCumulo,
            this.toolStripSeparator89,
            this.superficieDaLayerToolStripMenu});
            this.m_MnuSpianamenti.Name = "m_MnuSpianamenti";
            this.toolTip1.SetToolTip(this.m_MnuSpianamenti, resources.GetString("m_MnuSpianamenti.ToolTip"));
            // -> $m_mnuCreaSpianamento
            resources.ApplyResources(m_mnuCreaSpianamento, "m_mnuCreaSpianamento");
            this.m_mnuCreaSpianamento.Name = "m_mnuCreaSpianamento";
            this.m_mnuCreaSpianamento.Click += new System.EventHandler(this.m_MnuCreaSbanc_Click);
            // -> $m_mnuSbancaPolilinea
            resources.ApplyResources(m_mnuSbancaPolilinea, "m_mnuSbancaPolilinea");
            this.m_mnuSbancaPolilinea.Name = "m_mnuSbancaPolilinea";
            this.m_mnuSbancaPolilinea.Click += new System.EventHandler(this.m_mnuSbancaPolilinea_Click);
            // -> $m_mnuCreaSpAngleVbl
            resources.ApplyResources(m_mnuCreaSpAngleVbl, "m_mnuCreaSpAngleVbl");
            this.m_mnuCreaSpAngleVbl.Name = "m_mnuCreaSpAngleVbl";
            this.m_mnuCreaSpAngleVbl.Click += new System.EventHandler(this.creaSpianamentoAngoloVariabileToolStripMenuItem_Click);
            // -> $m_mnuCreaScarpata3D
            resources.ApplyResources(m_mnuCreaScarpata3D, "m_mnuCreaScarpata3D");
            this.m_mnuCreaScarpata3D.Name = "m_mnuCreaScarpata3D";
            this.m_mnuCreaScarpata3D.Click += new System.EventHandler(this.m_mnuCreaScarpata3D_Click);
            // -> $m_MnuCreaVasca
            resources.ApplyResources(m_MnuCreaVasca, "m_MnuCreaVasca");
            this.m_MnuCreaVasca.Name = "m_MnuCreaVasca";
            this.m_MnuCreaVasca.Click += new System.EventHandler(this.m_MnuCreaVasca_Click);
            // -> $toolStripSeparator39
            resources.ApplyResources(toolStripSeparator39, "toolStripSeparator39");
            this.toolStripSeparator39.Name = "toolStripSeparator39";
            // -> $m_mnuCreaGradoni
            resources.ApplyResources(m_mnuCreaGradoni, "m_mnuCreaGradoni");
            this.m_mnuCreaGradoni.Name = "m_mnuCreaGradoni";
            this.m_mnuCreaGradoni.Click += new System.EventHandler(this.m_mnuCreaSurfGradoni_Click);
            // -> $toolStripSeparator37
            resources.ApplyResources(toolStripSeparator37, "toolStripSeparator37");
            this.toolStripSeparator37.Name = "toolStripSeparator37";
            // -> $m_mnuCreaSpFromProfile
            resources.ApplyResources(m_mnuCreaSpFromProfile, "m_mnuCreaSpFromProfile");
            this.m_mnuCreaSpFromProfile.Name = "m_mnuCreaSpFromProfile";
            this.m_mnuCreaSpFromProfile.Click += new System.EventHandler(this.m_mnuCreaSurfFromProfile_Click);
            // -> $toolStripSeparator38
            resources.ApplyResources(toolStripSeparator38, "toolStripSeparator38");
            this.toolStripSeparator38.Name = "toolStripSeparator38";
            // -> $m_mnuVolumeFromModels
            resources.ApplyResources(m_mnuVolumeFromModels, "m_mnuVolumeFromModels");
            this.m_mnuVolumeFromModels.Name = "m_mnuVolumeFromModels";
            this.m_mnuVolumeFromModels.Click += new System.EventHandler(this.m_mnuVolModels_Click);
            // -> $m_mnuVolumeHorizontal
            resources.ApplyResources(m_mnuVolumeHorizontal, "m_mnuVolumeHorizontal");
            this.m_mnuVolumeHorizontal.Name = "m_mnuVolumeHorizontal";
            this.m_mnuVolumeHorizontal.Click += new System.EventHandler(this.calcolaVolumiPianoOToolStripMenuItem_Click);
            // -> $m_mnuVolumeSuCurve
            resources.ApplyResources(m_mnuVolumeSuCurve, "m_mnuVolumeSuCurve");
            this.m_mnuVolumeSuCurve.Name = "m_mnuVolumeSuCurve";
            this.m_mnuVolumeSuCurve.Click += new System.EventHandler(this.m_mnuVolumeSuCurve_Click);
            // -> $m_mnuVolumeCumulo
            resources.ApplyResources(m_mnuVolumeCumulo, "m_mnuVolumeCumulo");
            this.m_mnuVolumeCumulo.Name = "m_mnuVolumeCumulo";
            this.m_mnuVolumeCumulo.Click += new System.EventHandler(this.m_mnuVolumeCumolo_Click);
            // -> $toolStripSeparator89
            resources.ApplyResources(toolStripSeparator89, "toolStripSeparator89");
            this.toolStripSeparator89.Name = "toolStripSeparator89";
            // -> $superficieDaLayerToolStripMenu
            resources.ApplyResources(superficieDaLayerToolStripMenu, "superficieDaLayerToolStripMenu");
            this.superficieDaLayerToolStripMenu.Name = "superficieDaLayerToolStripMenu";
            this.superficieDaLayerToolStripMenu.Click += new System.EventHandler(this.superficieDaLayerToolStripMenu_Click);
            // -> $m_MnuAssemblies
            resources.ApplyResources(m_MnuAssemblies, "m_MnuAssemblies");
            this.m_MnuAssemblies.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuInsertSection,
            this.m_mnuCreateSection});
            this.m_MnuAssemblies.Name = "m_MnuAssemblies";
            this.toolTip1.SetToolTip(this.m_MnuAssemblies, resources.GetString("m_MnuAssemblies.ToolTip"));
            // -> $m_mnuInsertSection
            resources.ApplyResources(m_mnuInsertSection, "m_mnuInsertSection");
            this.m_mnuInsertSection.Name = "m_mnuInsertSection";
            this.m_mnuInsertSection.Click += new System.EventHandler(this.m_mnuInsertSection_Click);
            // -> $m_mnuCreateSection
            resources.ApplyResources(m_mnuCreateSection, "m_mnuCreateSection");
            this.m_mnuCreateSection.Name = "m_mnuCreateSection";
            this.m_mnuCreateSection.Click += new System.EventHandler(this.m_mnuCreateSection_Click);
            // -> $m_MnuSurfaces
            resources.ApplyResources(m_MnuSurfaces, "m_MnuSurfaces");
            this.m_MnuSurfaces.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MnuTriangola,
            this.m_MnuCreateSurfaceFromCloud,
            this.m_mnuInportSurface,
            this.m_mnuCreaSurfIntersModel,
            this.m_mnuSurfacesUnion,
            this.m_mnuImportObj,
            this.toolStripSeparator90,
            this.m_mnuCreaSpFromCloud,
            this.toolStripSeparator23,
            this.m_mnuSurfaceUnion,
            this.m_mnuCurvrLivTot,
            this.m_mnuDeleteCurveTot,
            this.toolStripSeparator22,
            this.m_mnuSurfaceDsm,
            this.SDAnalisysToolStripMenuItem});
            this.m_MnuSurfaces.Name = "m_MnuSurfaces";
            this.toolTip1.SetToolTip(this.m_MnuSurfaces, resources.GetString("m_MnuSurfaces.ToolTip"));
            // -> $m_MnuTriangola
            resources.ApplyResources(m_MnuTriangola, "m_MnuTriangola");
            this.m_MnuTriangola.Name = "m_MnuTriangola";
            this.m_MnuTriangola.Click += new System.EventHandler(this.m_MnuTriangola_Click);
            // -> $m_MnuCreateSurfaceFromCloud
            resources.ApplyResources(m_MnuCreateSurfaceFromCloud, "m_MnuCreateSurfaceFromCloud");
            this.m_MnuCreateSurfaceFromCloud.Name = "m_MnuCreateSurfaceFromCloud";
            this.m_MnuCreateSurfaceFromCloud.Click += new System.EventHandler(this.m_MnuCreateSurfaceFromCloud_Click);
            // -> $m_mnuInportSurface
            resources.ApplyResources(m_mnuInportSurface, "m_mnuInportSurface");
            this.m_mnuInportSurface.Name = "m_mnuInportSurface";
            this.m_mnuInportSurface.Click += new System.EventHandler(this.m_mnuInportSurface_Click);
            // -> $m_mnuCreaSurfIntersModel
            resources.ApplyResources(m_mnuCreaSurfIntersModel, "m_mnuCreaSurfIntersModel");
            this.m_mnuCreaSurfIntersModel.Name = "m_mnuCreaSurfIntersModel";
            this.m_mnuCreaSurfIntersModel.Click += new System.EventHandler(this.creaSuperficieIntersezioneModelliToolStripMenuItem_Click);
            // -> $m_mnuSurfacesUnion
            resources.ApplyResources(m_mnuSurfacesUnion, "m_mnuSurfacesUnion");
            this.m_mnuSurfacesUnion.Name = "m_mnuSurfacesUnion";
            this.m_mnuSurfacesUnion.Click += new System.EventHandler(this.m_mnuSurfacesUnion_Click);
            // -> $m_mnuImportObj
            resources.ApplyResources(m_mnuImportObj, "m_mnuImportObj");
            this.m_mnuImportObj.Name = "m_mnuImportObj";
            this.m_mnuImportObj.Click += new System.EventHandler(this.importaFileobjToolStripMenuItem_Click);
            // -> $toolStripSeparator90
            resources.ApplyResources(toolStripSeparator90, "toolStripSeparator90");
            this.toolStripSeparator90.Name = "toolStripSeparator90";
            // -> $m_mnuCreaSpFromCloud
            resources.ApplyResources(m_mnuCreaSpFromCloud, "m_mnuCreaSpFromCloud");
            this.m_mnuCreaSpFromCloud.Name = "m_mnuCreaSpFromCloud";
            this.m_mnuCreaSpFromCloud.Click += new System.EventHandler(this.m_mnuCreaSurfFromCloud_Click);
            // -> $toolStripSeparator23
            resources.ApplyResources(toolStripSeparator23, "toolStripSeparator23");
            this.toolStripSeparator23.Name = "toolStripSeparator23";
            // -> $m_mnuSurfaceUnion
            resources.ApplyResources(m_mnuSurfaceUnion, "m_mnuSurfaceUnion");
            this.m_mnuSurfaceUnion.Name = "m_mnuSurfaceUnion";
            this.m_mnuSurfaceUnion.Click += new System.EventHandler(this.m_mnuSurfaceUnion_Click);
            // -> $m_mnuCurvrLivTot
            resources.ApplyResources(m_mnuCurvrLivTot, "m_mnuCurvrLivTot");
            this.m_mnuCurvrLivTot.Name = "m_mnuCurvrLivTot";
            this.m_mnuCurvrLivTot.Click += new System.EventHandler(this.m_mnuCurvrLivTot_Click);
            // -> $m_mnuDeleteCurveTot
            resources.ApplyResources(m_mnuDeleteCurveTot, "m_mnuDeleteCurveTot");
            this.m_mnuDeleteCurveTot.Name = "m_mnuDeleteCurveTot";
            this.m_mnuDeleteCurveTot.Click += new System.EventHandler(this.m_mnuDeleteCurveTot_Click);
            // -> $toolStripSeparator22
            resources.ApplyResources(toolStripSeparator22, "toolStripSeparator22");
            this.toolStripSeparator22.Name = "toolStripSeparator22";
            // -> $m_mnuSurfaceDsm
            resources.ApplyResources(m_mnuSurfaceDsm, "m_mnuSurfaceDsm");
            this.m_mnuSurfaceDsm.Name = "m_mnuSurfaceDsm";
            this.m_mnuSurfaceDsm.Click += new System.EventHandler(this.m_mnuSurfaceDsm_Click);
            // -> $SDAnalisysToolStripMenuItem
            resources.ApplyResources(SDAnalisysToolStripMenuItem, "SDAnalisysToolStripMenuItem");
            this.SDAnalisysToolStripMenuItem.Name = "SDAnalisysToolStripMenuItem";
            this.SDAnalisysToolStripMenuItem.Click += new System.EventHandler(this.SDAnalisysToolStripMenuItem_Click);
            // -> $m_MnuPointsGroup
            resources.ApplyResources(m_MnuPointsGroup, "m_MnuPointsGroup");
            this.m_MnuPointsGroup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuNewGroupPoints,
            this.toolStripSeparator53,
            this.m_mnuPuntiImport,
            this.toolStripSeparator34,
            this.m_mnuImportCloud,
            this.m_mnuRecap,
            this.m_mnuCloudPanel,
            this.toolStripSeparator83,
            this.m_mnuImportPointsFromFile,
            this.m_mnuImportPointsFromStrum,
            this.toolStripSeparator73,
            this.m_mnuPuntiImportFromModel,
            this.m_mnuImportPntText,
            this.m_mnuImportPointsFromBlocks,
            this.m_mnuImportPointsFromLib,
            this.toolStripSeparator36,
            this.m_mnuUpdateCoord,
            this.toolStripSeparator75,
            this.m_mnuGroupPointsUnion,
            this.m_mnuPuntiRotoTrasl,
            this.m_mnuDecimaFIle,
            this.m_mnuGgestioneCodici,
            this.m_mnuLasToObj,
            this.m_mnuPtsToLas,
            this.m_mnuCloudExportToPts,
            this.toolStripSeparator35,
            this.m_mnuProprietaPunti});
            this.m_MnuPointsGroup.Name = "contextMenuStrip1";
            this.toolTip1.SetToolTip(this.m_MnuPointsGroup, resources.GetString("m_MnuPointsGroup.ToolTip"));
            // -> $m_mnuNewGroupPoints
            resources.ApplyResources(m_mnuNewGroupPoints, "m_mnuNewGroupPoints");
            this.m_mnuNewGroupPoints.Name = "m_mnuNewGroupPoints";
            this.m_mnuNewGroupPoints.Click += new System.EventHandler(this.m_mnuNewGroupPoints_Click);
            // -> $toolStripSeparator53
            resources.ApplyResources(toolStripSeparator53, "toolStripSeparator53");
            this.toolStripSeparator53.Name = "toolStripSeparator53";
            // -> $m_mnuPuntiImport
            resources.ApplyResources(m_mnuPuntiImport, "m_mnuPuntiImport");
            this.m_mnuPuntiImport.Name = "m_mnuPuntiImport";
            this.m_mnuPuntiImport.Click += new System.EventHandler(this.m_mnuPuntiImport_Click);
            // -> $toolStripSeparator34
            resources.ApplyResources(toolStripSeparator34, "toolStripSeparator34");
            this.toolStripSeparator34.Name = "toolStripSeparator34";
            // -> $m_mnuImportCloud
            resources.ApplyResources(m_mnuImportCloud, "m_mnuImportCloud");
            this.m_mnuImportCloud.Name = "m_mnuImportCloud";
            this.m_mnuImportCloud.Click += new System.EventHandler(this.toolStripMenuItem3_Click);
            // -> $m_mnuRecap
            resources.ApplyResources(m_mnuRecap, "m_mnuRecap");
            this.m_mnuRecap.Name = "m_mnuRecap";
            this.m_mnuRecap.Click += new System.EventHandler(this.toolStripMenuItem4_Click);
            // -> $m_mnuCloudPanel
            resources.ApplyResources(m_mnuCloudPanel, "m_mnuCloudPanel");
            this.m_mnuCloudPanel.Name = "m_mnuCloudPanel";
            this.m_mnuCloudPanel.Click += new System.EventHandler(this.m_mnuCloudPanel_Click);
            // -> $toolStripSeparator83
            resources.ApplyResources(toolStripSeparator83, "toolStripSeparator83");
            this.toolStripSeparator83.Name = "toolStripSeparator83";
            // -> $m_mnuImportPointsFromFile
            resources.ApplyResources(m_mnuImportPointsFromFile, "m_mnuImportPointsFromFile");
            this.m_mnuImportPointsFromFile.Name = "m_mnuImportPointsFromFile";
            this.m_mnuImportPointsFromFile.Click += new System.EventHandler(this.m_mnuImportPointsFromFile_Click);
            // -> $m_mnuImportPointsFromStrum
            resources.ApplyResources(m_mnuImportPointsFromStrum, "m_mnuImportPointsFromStrum");
            this.m_mnuImportPointsFromStrum.Name = "m_mnuImportPointsFromStrum";
            this.m_mnuImportPointsFromStrum.Click += new System.EventHandler(this.importaPuntiDaTotalStationToolStripMenuItem_Click);
            // -> $toolStripSeparator73
            resources.ApplyResources(toolStripSeparator73, "toolStripSeparator73");
            this.toolStripSeparator73.Name = "toolStripSeparator73";
            // -> $m_mnuPuntiImportFromModel
            resources.ApplyResources(m_mnuPuntiImportFromModel, "m_mnuPuntiImportFromModel");
            this.m_mnuPuntiImportFromModel.Name = "m_mnuPuntiImportFromModel";
            this.m_mnuPuntiImportFromModel.Click += new System.EventHandler(this.m_mnuPuntiImportFromModel_Click);
            // -> $m_mnuImportPntText
            resources.ApplyResources(m_mnuImportPntText, "m_mnuImportPntText");
            this.m_mnuImportPntText.Name = "m_mnuImportPntText";
            this.m_mnuImportPntText.Click += new System.EventHandler(this.m_mnuImportPntText_Click);
            // -> $m_mnuImportPointsFromBlocks
            resources.ApplyResources(m_mnuImportPointsFromBlocks, "m_mnuImportPointsFromBlocks");
            this.m_mnuImportPointsFromBlocks.Name = "m_mnuImportPointsFromBlocks";
            this.m_mnuImportPointsFromBlocks.Click += new System.EventHandler(this.m_mnuImportPointsFromBlocks_Click);
            // -> $m_mnuImportPointsFromLib
            resources.ApplyResources(m_mnuImportPointsFromLib, "m_mnuImportPointsFromLib");
            this.m_mnuImportPointsFromLib.Name = "m_mnuImportPointsFromLib";
            this.m_mnuImportPointsFromLib.Click += new System.EventHandler(this.m_mnuImportPointsFromLib_Click);
            // -> $toolStripSeparator36
            resources.ApplyResources(toolStripSeparator36, "toolStripSeparator36");
            this.toolStripSeparator36.Name = "toolStripSeparator36";
            // -> $m_mnuUpdateCoord
            resources.ApplyResources(m_mnuUpdateCoord, "m_mnuUpdateCoord");
            this.m_mnuUpdateCoord.Name = "m_mnuUpdateCoord";
            this.m_mnuUpdateCoord.Click += new System.EventHandler(this.rileggiGruppiDiPuntiToolStripMenuItem_Click);
            // -> $toolStripSeparator75
            resources.ApplyResources(toolStripSeparator75, "toolStripSeparator75");
            this.toolStripSeparator75.Name = "toolStripSeparator75";
            // -> $m_mnuGroupPointsUnion
            resources.ApplyResources(m_mnuGroupPointsUnion, "m_mnuGroupPointsUnion");
            this.m_mnuGroupPointsUnion.Name = "m_mnuGroupPointsUnion";
            this.m_mnuGroupPointsUnion.Click += new System.EventHandler(this.m_mnuGroupPointsUnion_Click);
            // -> $m_mnuPuntiRotoTrasl
            resources.ApplyResources(m_mnuPuntiRotoTrasl, "m_mnuPuntiRotoTrasl");
            this.m_mnuPuntiRotoTrasl.Name = "m_mnuPuntiRotoTrasl";
            this.m_mnuPuntiRotoTrasl.Click += new System.EventHandler(this.m_mnuPuntiRotoTrasl_Click);
            // -> $m_mnuDecimaFIle
            resources.ApplyResources(m_mnuDecimaFIle, "m_mnuDecimaFIle");
            this.m_mnuDecimaFIle.Name = "m_mnuDecimaFIle";
            this.m_mnuDecimaFIle.Click += new System.EventHandler(this.decimazioneFIleToolStripMenuItem_Click);
            // -> $m_mnuGgestioneCodici
            resources.ApplyResources(m_mnuGgestioneCodici, "m_mnuGgestioneCodici");
            this.m_mnuGgestioneCodici.Name = "m_mnuGgestioneCodici";
            this.m_mnuGgestioneCodici.Click += new System.EventHandler(this.m_mnuGgestioneCodici_Click);
            // -> $m_mnuLasToObj
            resources.ApplyResources(m_mnuLasToObj, "m_mnuLasToObj");
            this.m_mnuLasToObj.Name = "m_mnuLasToObj";
            this.m_mnuLasToObj.Click += new System.EventHandler(this.m_mnuLasToObj_Click);
            // -> $m_mnuPtsToLas
            resources.ApplyResources(m_mnuPtsToLas, "m_mnuPtsToLas");
            this.m_mnuPtsToLas.Name = "m_mnuPtsToLas";
            this.m_mnuPtsToLas.Click += new System.EventHandler(this.m_mnuPtsToLas_Click);
            // -> $m_mnuCloudExportToPts
            resources.ApplyResources(m_mnuCloudExportToPts, "m_mnuCloudExportToPts");
            this.m_mnuCloudExportToPts.Name = "m_mnuCloudExportToPts";
            this.m_mnuCloudExportToPts.Click += new System.EventHandler(this.m_mnuCloudExportToPts_Click);
            // -> $toolStripSeparator35
            resources.ApplyResources(toolStripSeparator35, "toolStripSeparator35");
            this.toolStripSeparator35.Name = "toolStripSeparator35";
            // -> $m_mnuProprietaPunti
            resources.ApplyResources(m_mnuProprietaPunti, "m_mnuProprietaPunti");
            this.m_mnuProprietaPunti.Name = "m_mnuProprietaPunti";
            this.m_mnuProprietaPunti.Click += new System.EventHandler(this.m_mnuProprietaPunti_Click);
            // -> $openFileDialog1
            resources.ApplyResources(openFileDialog1, "openFileDialog1");
            // -> $m_mnuProfileSections
            resources.ApplyResources(m_mnuProfileSections, "m_mnuProfileSections");
            this.m_mnuProfileSections.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MnuCreaProfile,
            this.m_mnuProfileFromFile,
            this.m_mnuProfilePoly3d,
            this.toolStripSeparator79,
            this.m_mnuDrawSection,
            this.m_mnuDrawSectFromPoly,
            this.toolStripSeparator80,
            this.m_mnuDrawSurfCorrTotal,
            this.profileOnRailToolStripMenuItem,
            this.toolStripSeparator72,
            this.m_mnuDrawPointsCurveCont,
            this.m_mnuDrawSurfaceProfileUnion,
            this.toolStripSeparator84,
            this.m_mnuTablesVolProfiles});
            this.m_mnuProfileSections.Name = "m_mnuProfileSections";
            this.toolTip1.SetToolTip(this.m_mnuProfileSections, resources.GetString("m_mnuProfileSections.ToolTip"));
            // -> $m_MnuCreaProfile
            resources.ApplyResources(m_MnuCreaProfile, "m_MnuCreaProfile");
            this.m_MnuCreaProfile.Name = "m_MnuCreaProfile";
            this.m_MnuCreaProfile.Click += new System.EventHandler(this.m_MnuCreaProfile_Click);
            // -> $m_mnuProfileFromFile
            resources.ApplyResources(m_mnuProfileFromFile, "m_mnuProfileFromFile");
            this.m_mnuProfileFromFile.Name = "m_mnuProfileFromFile";
            this.m_mnuProfileFromFile.Click += new System.EventHandler(this.m_mnuProfileFromFile_Click);
            // -> $m_mnuProfilePoly3d
            resources.ApplyResources(m_mnuProfilePoly3d, "m_mnuProfilePoly3d");
            this.m_mnuProfilePoly3d.Name = "m_mnuProfilePoly3d";
            this.m_mnuProfilePoly3d.Click += new System.EventHandler(this.m_mnuProfilePoly3d_Click);
            // -> $toolStripSeparator79
            resources.ApplyResources(toolStripSeparator79, "toolStripSeparator79");
            this.toolStripSeparator79.Name = "toolStripSeparator79";
            // -> $m_mnuDrawSection
            resources.ApplyResources(m_mnuDrawSection, "m_mnuDrawSection");
            this.m_mnuDrawSection.Name = "m_mnuDrawSection";
            this.m_mnuDrawSection.Click += new System.EventHandler(this.m_mnuDrawSection_Click);
            // -> $m_mnuDrawSectFromPoly
            resources.ApplyResources(m_mnuDrawSectFromPoly, "m_mnuDrawSectFromPoly");
            this.m_mnuDrawSectFromPoly.Name = "m_mnuDrawSectFromPoly";
            this.m_mnuDrawSectFromPoly.Click += new System.EventHandler(this.m_mnuDrawSectFromPoly_Click);
            // -> $toolStripSeparator80
            resources.ApplyResources(toolStripSeparator80, "toolStripSeparator80");
            this.toolStripSeparator80.Name = "toolStripSeparator80";
            // -> $m_mnuDrawSurfCorrTotal
            resources.ApplyResources(m_mnuDrawSurfCorrTotal, "m_mnuDrawSurfCorrTotal");
            this.m_mnuDrawSurfCorrTotal.Name = "m_mnuDrawSurfCorrTotal";
            this.m_mnuDrawSurfCorrTotal.Click += new System.EventHandler(this.m_mnuDrawSurfCorrTotal_Click);
            // -> $profileOnRailToolStripMenuItem
            resources.ApplyResources(profileOnRailToolStripMenuItem, "profileOnRailToolStripMenuItem");
            this.profileOnRailToolStripMenuItem.Name = "profileOnRailToolStripMenuItem";
            this.profileOnRailToolStripMenuItem.Click += new System.EventHandler(this.profileOnRailToolStripMenuItem_Click);
            // -> $toolStripSeparator72
            resources.ApplyResources(toolStripSeparator72, "toolStripSeparator72");
            this.toolStripSeparator72.Name = "toolStripSeparator72";
            // -> $m_mnuDrawPointsCurveCont
            resources.ApplyResources(m_mnuDrawPointsCurveCont, "m_mnuDrawPointsCurveCont");
            this.m_mnuDrawPointsCurveCont.Name = "m_mnuDrawPointsCurveCont";
            this.m_mnuDrawPointsCurveCont.Click += new System.EventHandler(this.disegnaPuntiIntersezCurveLivContornoToolStripMenuItem_Click);
            // -> $m_mnuDrawSurfaceProfileUnion
            resources.ApplyResources(m_mnuDrawSurfaceProfileUnion, "m_mnuDrawSurfaceProfileUnion");
            this.m_mnuDrawSurfaceProfileUnion.Name = "m_mnuDrawSurfaceProfileUnion";
            this.m_mnuDrawSurfaceProfileUnion.Click += new System.EventHandler(this.m_mnuDrawSurfaceProfileUnion_Click);
            // -> $toolStripSeparator84
            resources.ApplyResources(toolStripSeparator84, "toolStripSeparator84");
            this.toolStripSeparator84.Name = "toolStripSeparator84";
            // -> $m_mnuTablesVolProfiles
            resources.ApplyResources(m_mnuTablesVolProfiles, "m_mnuTablesVolProfiles");
            this.m_mnuTablesVolProfiles.Name = "m_mnuTablesVolProfiles";
            this.m_mnuTablesVolProfiles.Click += new System.EventHandler(this.m_mnuTablesVolProfiles_Click);
            // -> $m_mnuSezioneMng
            resources.ApplyResources(m_mnuSezioneMng, "m_mnuSezioneMng");
            this.m_mnuSezioneMng.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuRedrawSection,
            this.m_mnuSectionRemarkablePoint,
            this.m_mnuDeleteSection,
            this.toolStripSeparator16,
            this.m_mnuPropertySection,
            this.m_mnuPropertyBuild});
            this.m_mnuSezioneMng.Name = "m_mnuSezioneMng";
            this.toolTip1.SetToolTip(this.m_mnuSezioneMng, resources.GetString("m_mnuSezioneMng.ToolTip"));
            // -> $m_mnuRedrawSection
            resources.ApplyResources(m_mnuRedrawSection, "m_mnuRedrawSection");
            this.m_mnuRedrawSection.Name = "m_mnuRedrawSection";
            this.m_mnuRedrawSection.Click += new System.EventHandler(this.rigeneraSezioneToolStripMenuItem_Click);
            // -> $m_mnuSectionRemarkablePoint
            resources.ApplyResources(m_mnuSectionRemarkablePoint, "m_mnuSectionRemarkablePoint");
            this.m_mnuSectionRemarkablePoint.Name = "m_mnuSectionRemarkablePoint";
            this.m_mnuSectionRemarkablePoint.Click += new System.EventHandler(this.SectionRemarkablePoint_Click);
            // -> $m_mnuDeleteSection
            resources.ApplyResources(m_mnuDeleteSection, "m_mnuDeleteSection");
            this.m_mnuDeleteSection.Name = "m_mnuDeleteSection";
            this.m_mnuDeleteSection.Click += new System.EventHandler(this.eliminaSezioneToolStripMenuItem_Click);
            // -> $toolStripSeparator16
            resources.ApplyResources(toolStripSeparator16, "toolStripSeparator16");
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            // -> $m_mnuPropertySection
            resources.ApplyResources(m_mnuPropertySection, "m_mnuPropertySection");
            this.m_mnuPropertySection.Name = "m_mnuPropertySection";
            this.m_mnuPropertySection.Click += new System.EventHandler(this.proprietàToolStripMenuItem_Click);
            // -> $m_mnuPropertyBuild
            resources.ApplyResources(m_mnuPropertyBuild, "m_mnuPropertyBuild");
            this.m_mnuPropertyBuild.Name = "m_mnuPropertyBuild";
            this.m_mnuPropertyBuild.Click += new System.EventHandler(this.m_mnuPropertyBuild_Click);
            // -> $m_mnuVolume
            resources.ApplyResources(m_mnuVolume, "m_mnuVolume");
            this.m_mnuVolume.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuVolDelete,
            this.toolStripSeparator13,
            this.m_mnuVolProprieta});
            this.m_mnuVolume.Name = "m_mnuVolume";
            this.toolTip1.SetToolTip(this.m_mnuVolume, resources.GetString("m_mnuVolume.ToolTip"));
            // -> $m_mnuVolDelete
            resources.ApplyResources(m_mnuVolDelete, "m_mnuVolDelete");
            this.m_mnuVolDelete.Name = "m_mnuVolDelete";
            this.m_mnuVolDelete.Click += new System.EventHandler(this.m_mnuVolDelete_Click);
            // -> $toolStripSeparator13
            resources.ApplyResources(toolStripSeparator13, "toolStripSeparator13");
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            // -> $m_mnuVolProprieta
            resources.ApplyResources(m_mnuVolProprieta, "m_mnuVolProprieta");
            this.m_mnuVolProprieta.Name = "m_mnuVolProprieta";
            this.m_mnuVolProprieta.Click += new System.EventHandler(this.m_mnuVolProprieta_Click);
            // -> $m_MnuProfileFile
            resources.ApplyResources(m_MnuProfileFile, "m_MnuProfileFile");
            this.m_MnuProfileFile.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuRedrawProfFile,
            this.m_mnuProfiloFileProgr,
            this.toolStripSeparator49,
            this.m_mnuDrawProfilePolyProj,
            this.trasferisciPolilineaProgettoInPlanimetriaToolStripMenuItem,
            this.toolStripSeparator11,
            this.m_mnuProfiloFileDelete,
            this.toolStripSeparator46,
            this.m_mnuProfiloFileProprieta});
            this.m_MnuProfileFile.Name = "m_MnuProfileFile";
            this.toolTip1.SetToolTip(this.m_MnuProfileFile, resources.GetString("m_MnuProfileFile.ToolTip"));
            // -> $m_mnuRedrawProfFile
            resources.ApplyResources(m_mnuRedrawProfFile, "m_mnuRedrawProfFile");
            this.m_mnuRedrawProfFile.Name = "m_mnuRedrawProfFile";
            this.m_mnuRedrawProfFile.Click += new System.EventHandler(this.m_mnuRedrawProfFile_Click);
            // -> $m_mnuProfiloFileProgr
            resources.ApplyResources(m_mnuProfiloFileProgr, "m_mnuProfiloFileProgr");
            this.m_mnuProfiloFileProgr.Name = "m_mnuProfiloFileProgr";
            this.m_mnuProfiloFileProgr.Click += new System.EventHandler(this.m_mnuProfiloFileProgr_Click);
            // -> $toolStripSeparator49
            resources.ApplyResources(toolStripSeparator49, "toolStripSeparator49");
            this.toolStripSeparator49.Name = "toolStripSeparator49";
            // -> $m_mnuDrawProfilePolyProj
            resources.ApplyResources(m_mnuDrawProfilePolyProj, "m_mnuDrawProfilePolyProj");
            this.m_mnuDrawProfilePolyProj.Name = "m_mnuDrawProfilePolyProj";
            this.m_mnuDrawProfilePolyProj.Click += new System.EventHandler(this.m_MnuInsProfileProj_Click);
            // -> $trasferisciPolilineaProgettoInPlanimetriaToolStripMenuItem
            resources.ApplyResources(trasferisciPolilineaProgettoInPlanimetriaToolStripMenuItem, "trasferisciPolilineaProgettoInPlanimetriaToolStripMenuItem");
            this.trasferisciPolilineaProgettoInPlanimetriaToolStripMenuItem.Name = "trasferisciPolilineaProgettoInPlanimetriaToolStripMenuItem";
            this.trasferisciPolilineaProgettoInPlanimetriaToolStripMenuItem.Click += new System.EventHandler(this.m_mnuTransferPolyProj_Click);
            // -> $toolStripSeparator11
            resources.ApplyResources(toolStripSeparator11, "toolStripSeparator11");
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            // -> $m_mnuProfiloFileDelete
            resources.ApplyResources(m_mnuProfiloFileDelete, "m_mnuProfiloFileDelete");
            this.m_mnuProfiloFileDelete.Name = "m_mnuProfiloFileDelete";
            this.m_mnuProfiloFileDelete.Click += new System.EventHandler(this.m_mnuProfiloFileDelete_Click);
            // -> $toolStripSeparator46
            resources.ApplyResources(toolStripSeparator46, "toolStripSeparator46");
            this.toolStripSeparator46.Name = "toolStripSeparator46";
            // -> $m_mnuProfiloFileProprieta
            resources.ApplyResources(m_mnuProfiloFileProprieta, "m_mnuProfiloFileProprieta");
            this.m_mnuProfiloFileProprieta.Name = "m_mnuProfiloFileProprieta";
            this.m_mnuProfiloFileProprieta.Click += new System.EventHandler(this.m_mnuProfiloFileProprieta_Click);
            toolTip1.ToolTipTitle = "Prova";
            resources.ApplyResources(m_btnTracker, "m_btnTracker");
            m_btnTracker.Cursor = System.Windows.Forms.Cursors.Hand;
            m_btnTracker.Name = "m_btnTracker";
            m_btnTracker.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnTracker, resources.GetString("m_btnTracker.ToolTip"));
            m_btnTracker.Click += new System.EventHandler(this.m_btnTracker_Click);
            resources.ApplyResources(m_btnMasterMap, "m_btnMasterMap");
            m_btnMasterMap.Cursor = System.Windows.Forms.Cursors.Hand;
            m_btnMasterMap.Name = "m_btnMasterMap";
            m_btnMasterMap.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnMasterMap, resources.GetString("m_btnMasterMap.ToolTip"));
            m_btnMasterMap.Click += new System.EventHandler(this.m_btnMasterMap_Click);
            resources.ApplyResources(m_btnReMap, "m_btnReMap");
            m_btnReMap.Cursor = System.Windows.Forms.Cursors.Hand;
            m_btnReMap.Name = "m_btnReMap";
            m_btnReMap.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnReMap, resources.GetString("m_btnReMap.ToolTip"));
            m_btnReMap.Click += new System.EventHandler(this.m_btnReMap_Click);
            resources.ApplyResources(m_btnAnalistFor, "m_btnAnalistFor");
            m_btnAnalistFor.Cursor = System.Windows.Forms.Cursors.Hand;
            m_btnAnalistFor.Name = "m_btnAnalistFor";
            m_btnAnalistFor.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnAnalistFor, resources.GetString("m_btnAnalistFor.ToolTip"));
            m_btnAnalistFor.Click += new System.EventHandler(this.m_btnAnalistFor_Click);
            resources.ApplyResources(m_btnInfo, "m_btnInfo");
            m_btnInfo.Cursor = System.Windows.Forms.Cursors.Hand;
            m_btnInfo.Name = "m_btnInfo";
            m_btnInfo.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnInfo, resources.GetString("m_btnInfo.ToolTip"));
            m_btnInfo.Click += new System.EventHandler(this.m_btnInfo_Click);
            // -> $m_MnuLidar
            resources.ApplyResources(m_MnuLidar, "m_MnuLidar");
            this.m_MnuLidar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuFileMappaLidarOpen,
            this.importaPuntiToolStripMenuItem,
            this.toolStripSeparator29,
            this.m_mnuImportFilesComuni,
            this.apriCartellaFilesComuniToolStripMenuItem,
            this.toolStripSeparator30,
            this.impostaCartellaFIleLidarToolStripMenuItem});
            this.m_MnuLidar.Name = "m_MnuLidar";
            this.toolTip1.SetToolTip(this.m_MnuLidar, resources.GetString("m_MnuLidar.ToolTip"));
            // -> $m_mnuFileMappaLidarOpen
            resources.ApplyResources(m_mnuFileMappaLidarOpen, "m_mnuFileMappaLidarOpen");
            this.m_mnuFileMappaLidarOpen.Name = "m_mnuFileMappaLidarOpen";
            this.m_mnuFileMappaLidarOpen.Click += new System.EventHandler(this.m_mnuFileMappaLidarOpen_Click);
            // -> $importaPuntiToolStripMenuItem
            resources.ApplyResources(importaPuntiToolStripMenuItem, "importaPuntiToolStripMenuItem");
            this.importaPuntiToolStripMenuItem.Name = "importaPuntiToolStripMenuItem";
            this.importaPuntiToolStripMenuItem.Click += new System.EventHandler(this.importaPuntiToolStripMenuItem_Click);
            // -> $toolStripSeparator29
            resources.ApplyResources(toolStripSeparator29, "toolStripSeparator29");
            this.toolStripSeparator29.Name = "toolStripSeparator29";
            // -> $m_mnuImportFilesComuni
            resources.ApplyResources(m_mnuImportFilesComuni, "m_mnuImportFilesComuni");
            this.m_mnuImportFilesComuni.Name = "m_mnuImportFilesComuni";
            this.m_mnuImportFilesComuni.Click += new System.EventHandler(this.m_mnuImportFilesComuni_Click);
            // -> $apriCartellaFilesComuniToolStripMenuItem
            resources.ApplyResources(apriCartellaFilesComuniToolStripMenuItem, "apriCartellaFilesComuniToolStripMenuItem");
            this.apriCartellaFilesComuniToolStripMenuItem.Name = "apriCartellaFilesComuniToolStripMenuItem";
            this.apriCartellaFilesComuniToolStripMenuItem.Click += new System.EventHandler(this.apriCartellaFilesComuniToolStripMenuItem_Click);
            // -> $toolStripSeparator30
            resources.ApplyResources(toolStripSeparator30, "toolStripSeparator30");
            this.toolStripSeparator30.Name = "toolStripSeparator30";
            // -> $impostaCartellaFIleLidarToolStripMenuItem
            resources.ApplyResources(impostaCartellaFIleLidarToolStripMenuItem, "impostaCartellaFIleLidarToolStripMenuItem");
            this.impostaCartellaFIleLidarToolStripMenuItem.Name = "impostaCartellaFIleLidarToolStripMenuItem";
            this.impostaCartellaFIleLidarToolStripMenuItem.Click += new System.EventHandler(this.impostaCartellaFIleLidarToolStripMenuItem_Click);
            // -> $m_MnuTracciati
            resources.ApplyResources(m_MnuTracciati, "m_MnuTracciati");
            this.m_MnuTracciati.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuCreaTracciato});
            this.m_MnuTracciati.Name = "m_MnuTracciati";
            this.toolTip1.SetToolTip(this.m_MnuTracciati, resources.GetString("m_MnuTracciati.ToolTip"));
            // -> $m_mnuCreaTracciato
            resources.ApplyResources(m_mnuCreaTracciato, "m_mnuCreaTracciato");
            this.m_mnuCreaTracciato.Name = "m_mnuCreaTracciato";
            this.m_mnuCreaTracciato.Click += new System.EventHandler(this.m_mnuCreaTracciato_Click);
            // -> $m_MnuTracciato
            resources.ApplyResources(m_MnuTracciato, "m_MnuTracciato");
            this.m_MnuTracciato.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuRedrawTrack,
            this.mnuTrackCurveMng,
            this.m_mnuTrackCurveAuto,
            this.toolStripSeparator45,
            this.m_mnuDeleteTrack,
            this.toolStripSeparator44,
            this.m_mnuProprietaTracciato});
            this.m_MnuTracciato.Name = "m_MnuTracciati";
            this.toolTip1.SetToolTip(this.m_MnuTracciato, resources.GetString("m_MnuTracciato.ToolTip"));
            // -> $m_mnuRedrawTrack
            resources.ApplyResources(m_mnuRedrawTrack, "m_mnuRedrawTrack");
            this.m_mnuRedrawTrack.Name = "m_mnuRedrawTrack";
            this.m_mnuRedrawTrack.Click += new System.EventHandler(this.ridisegnaTracciatoToolStripMenuItem_Click);
            // -> $mnuTrackCurveMng
            resources.ApplyResources(mnuTrackCurveMng, "mnuTrackCurveMng");
            this.mnuTrackCurveMng.Name = "mnuTrackCurveMng";
            this.mnuTrackCurveMng.Click += new System.EventHandler(this.m_mnuTracciatoAddCurva_Click);
            // -> $m_mnuTrackCurveAuto
            resources.ApplyResources(m_mnuTrackCurveAuto, "m_mnuTrackCurveAuto");
            this.m_mnuTrackCurveAuto.Name = "m_mnuTrackCurveAuto";
            this.m_mnuTrackCurveAuto.Click += new System.EventHandler(this.inserisciCurveAutomaticoToolStripMenuItem_Click);
            // -> $toolStripSeparator45
            resources.ApplyResources(toolStripSeparator45, "toolStripSeparator45");
            this.toolStripSeparator45.Name = "toolStripSeparator45";
            // -> $m_mnuDeleteTrack
            resources.ApplyResources(m_mnuDeleteTrack, "m_mnuDeleteTrack");
            this.m_mnuDeleteTrack.Name = "m_mnuDeleteTrack";
            this.m_mnuDeleteTrack.Click += new System.EventHandler(this.m_mnuDeleteTrace_Click);
            // -> $toolStripSeparator44
            resources.ApplyResources(toolStripSeparator44, "toolStripSeparator44");
            this.toolStripSeparator44.Name = "toolStripSeparator44";
            // -> $m_mnuProprietaTracciato
            resources.ApplyResources(m_mnuProprietaTracciato, "m_mnuProprietaTracciato");
            this.m_mnuProprietaTracciato.Name = "m_mnuProprietaTracciato";
            this.m_mnuProprietaTracciato.Click += new System.EventHandler(this.m_mnuProprietaTracciato_Click);
            // -> $m_mnuGeoMap
            resources.ApplyResources(m_mnuGeoMap, "m_mnuGeoMap");
            this.m_mnuGeoMap.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuLoadEstrattoMap,
            this.m_mnuGeorefBaricentrica});
            this.m_mnuGeoMap.Name = "m_mnuGeoMap";
            this.toolTip1.SetToolTip(this.m_mnuGeoMap, resources.GetString("m_mnuGeoMap.ToolTip"));
            // -> $m_mnuLoadEstrattoMap
            resources.ApplyResources(m_mnuLoadEstrattoMap, "m_mnuLoadEstrattoMap");
            this.m_mnuLoadEstrattoMap.Name = "m_mnuLoadEstrattoMap";
            this.m_mnuLoadEstrattoMap.Click += new System.EventHandler(this.m_mnuLoadEstrattoMap_Click);
            // -> $m_mnuGeorefBaricentrica
            resources.ApplyResources(m_mnuGeorefBaricentrica, "m_mnuGeorefBaricentrica");
            this.m_mnuGeorefBaricentrica.Name = "m_mnuGeorefBaricentrica";
            this.m_mnuGeorefBaricentrica.Click += new System.EventHandler(this.m_mnuGeorefBaricentrica_Click);
            // -> $m_MnuOneRender
            resources.ApplyResources(m_MnuOneRender, "m_MnuOneRender");
            this.m_MnuOneRender.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuOneRayView,
            this.toolStripSeparator41,
            this.m_mnuSaveDwgOneRender,
            this.m_mnuOneRayExport,
            this.m_mnuExportObjFile,
            this.toolStripMenuItem1,
            this.m_mnuExportParametratura,
            this.m_mnuExportObjToFbx,
            this.m_mnuExportMatterSales});
            this.m_MnuOneRender.Name = "m_MnuOneRender";
            this.toolTip1.SetToolTip(this.m_MnuOneRender, resources.GetString("m_MnuOneRender.ToolTip"));
            // -> $m_mnuOneRayView
            resources.ApplyResources(m_mnuOneRayView, "m_mnuOneRayView");
            this.m_mnuOneRayView.Name = "m_mnuOneRayView";
            this.m_mnuOneRayView.Click += new System.EventHandler(this.toolStripMenuItem5_Click);
            // -> $toolStripSeparator41
            resources.ApplyResources(toolStripSeparator41, "toolStripSeparator41");
            this.toolStripSeparator41.Name = "toolStripSeparator41";
            // -> $m_mnuSaveDwgOneRender
            resources.ApplyResources(m_mnuSaveDwgOneRender, "m_mnuSaveDwgOneRender");
            this.m_mnuSaveDwgOneRender.Name = "m_mnuSaveDwgOneRender";
            this.m_mnuSaveDwgOneRender.Click += new System.EventHandler(this.m_mnuSaveDwgOneRender_Click);
            // -> $m_mnuOneRayExport
            resources.ApplyResources(m_mnuOneRayExport, "m_mnuOneRayExport");
            this.m_mnuOneRayExport.Name = "m_mnuOneRayExport";
            this.m_mnuOneRayExport.Click += new System.EventHandler(this.toolStripMenuItem6_Click);
            // -> $m_mnuExportObjFile
            resources.ApplyResources(m_mnuExportObjFile, "m_mnuExportObjFile");
            this.m_mnuExportObjFile.Name = "m_mnuExportObjFile";
            this.m_mnuExportObjFile.Click += new System.EventHandler(this.m_mnuExportObjFile_Click);
            // -> $toolStripMenuItem1
            resources.ApplyResources(toolStripMenuItem1, "toolStripMenuItem1");
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // -> $m_mnuExportParametratura
            resources.ApplyResources(m_mnuExportParametratura, "m_mnuExportParametratura");
            this.m_mnuExportParametratura.Name = "m_mnuExportParametratura";
            this.m_mnuExportParametratura.Click += new System.EventHandler(this.m_mnuExportParametratura_Click);
            // -> $m_mnuExportObjToFbx
            resources.ApplyResources(m_mnuExportObjToFbx, "m_mnuExportObjToFbx");
            this.m_mnuExportObjToFbx.Name = "m_mnuExportObjToFbx";
            this.m_mnuExportObjToFbx.Click += new System.EventHandler(this.m_mnuExportObjToFbx_Click);
            // -> $m_mnuExportMatterSales
            resources.ApplyResources(m_mnuExportMatterSales, "m_mnuExportMatterSales");
            this.m_mnuExportMatterSales.Name = "m_mnuExportMatterSales";
            this.m_mnuExportMatterSales.Click += new System.EventHandler(this.m_mnuExportMatterSales_Click);
            // -> $m_mnuPolylineMng
            resources.ApplyResources(m_mnuPolylineMng, "m_mnuPolylineMng");
            this.m_mnuPolylineMng.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuDrawPolyline3D,
            this.m_mnuConvertPoly2Din3D,
            this.m_mnuConvertPoly3Din2D,
            this.m_mnuExportKml,
            this.toolStripSeparator55,
            this.toolStripMenuItem2,
            this.m_mnuDrawPendenze,
            this.toolStripSeparator64,
            this.m_mnuLengthEntites,
            this.m_mnuSegsEntites,
            this.toolElevatePolyline,
            this.m_mnuRapprScarpate,
            this.m_mnuInsertBlockOnPolyline,
            this.toolStripSeparator68,
            this.m_mnuDrawPolyBersaglio,
            this.toolStripSeparator60,
            this.m_mnuEditPoly3D,
            this.m_mnuOffsetPoly3D,
            this.m_mnuUnionPolyies3D,
            this.m_mnuUnionLinesInPoly3d,
            this.m_mnuSplitPolyline,
            this.m_mnuPolylineInvert,
            this.toolStripSeparator59,
            this.m_mnuProjectPoly3dOnLine,
            this.m_mnuProjectPolyInArc,
            this.m_mnuProjectPolyOnModel,
            this.m_mnuProjectPointsOnPoly,
            this.toolStripSeparator65,
            this.m_mnuUnionPointsInPoly3D,
            this.m_mnuUnionSameElevation,
            this.m_mnuUnionPointsInDirection,
            this.toolStripSeparator66,
            this.m_mnuAreaPolygon,
            this.m_mnuAreaPerPolygon,
            this.toolStripSeparator67,
            this.m_mnuCreaPolygonFromCircle,
            this.m_mnuDividePolygon,
            this.m_mnuUnionPolygon,
            this.toolStripSeparator69,
            this.m_muSelectEntitiesInPoly,
            this.m_mnuDelEntitiesInPoly});
            this.m_mnuPolylineMng.Name = "m_MnuOneRender";
            this.toolTip1.SetToolTip(this.m_mnuPolylineMng, resources.GetString("m_mnuPolylineMng.ToolTip"));
            this.m_mnuPolylineMng.Opening += new System.ComponentModel.CancelEventHandler(this.m_mnuPolylineMng_Opening);
            // -> $m_mnuDrawPolyline3D
            resources.ApplyResources(m_mnuDrawPolyline3D, "m_mnuDrawPolyline3D");
            this.m_mnuDrawPolyline3D.Name = "m_mnuDrawPolyline3D";
            this.m_mnuDrawPolyline3D.Click += new System.EventHandler(this.m_mnuDrawPolyline3D_Click);
            // -> $m_mnuConvertPoly2Din3D
            resources.ApplyResources(m_mnuConvertPoly2Din3D, "m_mnuConvertPoly2Din3D");
            this.m_mnuConvertPoly2Din3D.Name = "m_mnuConvertPoly2Din3D";
        }
    }
}
