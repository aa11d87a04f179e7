namespace ZenriTra
{
    public partial class AnpPaletteMainUc
    {
        private void InitializeComponentPart2()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpPaletteMainUc));
            resources.ApplyResources(this.m_MnuInsElementoScarpata, "m_MnuInsElementoScarpata");
            this.m_MnuInsElementoScarpata.Name = "m_MnuInsElementoScarpata";

            this.m_MnuInsElementoScarpata.Click += new System.EventHandler(this.m_MnuInsElementoScarpata_Click);
            // 
            // m_mnuInsertSectionsBlock
            // 
            resources.ApplyResources(this.m_mnuInsertSectionsBlock, "m_mnuInsertSectionsBlock");
            this.m_mnuInsertSectionsBlock.Name = "m_mnuInsertSectionsBlock";

            this.m_mnuInsertSectionsBlock.Click += new System.EventHandler(this.m_mnuInsertSectionsBlock_Click);
            // 
            // toolStripSeparator18
            // 
            resources.ApplyResources(this.toolStripSeparator18, "toolStripSeparator18");
            this.toolStripSeparator18.Name = "toolStripSeparator18";
            // 
            // m_mnuInsertSectionTipo
            // 
            resources.ApplyResources(this.m_mnuInsertSectionTipo, "m_mnuInsertSectionTipo");
            this.m_mnuInsertSectionTipo.Name = "m_mnuInsertSectionTipo";

            this.m_mnuInsertSectionTipo.Click += new System.EventHandler(this.inserisciSezioneTipoToolStripMenuItem_Click);
            // 
            // m_MnuSectionsSep2
            // 
            resources.ApplyResources(this.m_MnuSectionsSep2, "m_MnuSectionsSep2");
            this.m_MnuSectionsSep2.Name = "m_MnuSectionsSep2";
            // 
            // m_MnuMovTerra
            // 
            resources.ApplyResources(this.m_MnuMovTerra, "m_MnuMovTerra");
            this.m_MnuMovTerra.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MnuAreeStRip,
            this.m_MnuAreeStRip2,
            this.m_MnuAreeStRipVinc,
            this.m_MnuDelAreeStRip,
            this.toolStripSeparator25,
            this.m_SubAreeTerrProj,
            this.toolStripSeparator58,
            this.m_MnuTableVolumi,
            this.m_MnuSaveVol,
            this.toolStripSeparator24,
            this.m_mnuVolumiSottoElementi});
            this.m_MnuMovTerra.Name = "m_MnuMovTerra";
            // 
            // m_MnuAreeStRip
            // 
            resources.ApplyResources(this.m_MnuAreeStRip, "m_MnuAreeStRip");
            this.m_MnuAreeStRip.Name = "m_MnuAreeStRip";

            this.m_MnuAreeStRip.Click += new System.EventHandler(this.m_MnuAreeStRip_Click);
            // 
            // m_MnuAreeStRip2
            // 
            resources.ApplyResources(this.m_MnuAreeStRip2, "m_MnuAreeStRip2");
            this.m_MnuAreeStRip2.Name = "m_MnuAreeStRip2";

            this.m_MnuAreeStRip2.Click += new System.EventHandler(this.m_MnuAreeStRip2_Click);
            // 
            // m_MnuAreeStRipVinc
            // 
            resources.ApplyResources(this.m_MnuAreeStRipVinc, "m_MnuAreeStRipVinc");
            this.m_MnuAreeStRipVinc.Name = "m_MnuAreeStRipVinc";

            this.m_MnuAreeStRipVinc.Click += new System.EventHandler(this.m_MnuAreeStRipVinc_Click);
            // 
            // m_MnuDelAreeStRip
            // 
            resources.ApplyResources(this.m_MnuDelAreeStRip, "m_MnuDelAreeStRip");
            this.m_MnuDelAreeStRip.Name = "m_MnuDelAreeStRip";

            this.m_MnuDelAreeStRip.Click += new System.EventHandler(this.m_MnuDelAreeStRip_Click);
            // 
            // toolStripSeparator25
            // 
            resources.ApplyResources(this.toolStripSeparator25, "toolStripSeparator25");
            this.toolStripSeparator25.Name = "toolStripSeparator25";
            // 
            // m_SubAreeTerrProj
            // 
            resources.ApplyResources(this.m_SubAreeTerrProj, "m_SubAreeTerrProj");
            this.m_SubAreeTerrProj.Name = "m_SubAreeTerrProj";

            this.m_SubAreeTerrProj.Click += new System.EventHandler(this.disegnaAreeSterroRiportoToolStripMenuItem_Click);
            // 
            // toolStripSeparator58
            // 
            resources.ApplyResources(this.toolStripSeparator58, "toolStripSeparator58");
            this.toolStripSeparator58.Name = "toolStripSeparator58";
            // 
            // m_MnuTableVolumi
            // 
            resources.ApplyResources(this.m_MnuTableVolumi, "m_MnuTableVolumi");
            this.m_MnuTableVolumi.Name = "m_MnuTableVolumi";

            this.m_MnuTableVolumi.Click += new System.EventHandler(this.m_MnuStampa_Click);
            // 
            // m_MnuSaveVol
            // 
            resources.ApplyResources(this.m_MnuSaveVol, "m_MnuSaveVol");
            this.m_MnuSaveVol.Name = "m_MnuSaveVol";

            this.m_MnuSaveVol.Click += new System.EventHandler(this.m_MnuSaveVol_Click);
            // 
            // toolStripSeparator24
            // 
            resources.ApplyResources(this.toolStripSeparator24, "toolStripSeparator24");
            this.toolStripSeparator24.Name = "toolStripSeparator24";
            // 
            // m_mnuVolumiSottoElementi
            // 
            resources.ApplyResources(this.m_mnuVolumiSottoElementi, "m_mnuVolumiSottoElementi");
            this.m_mnuVolumiSottoElementi.Name = "m_mnuVolumiSottoElementi";

            this.m_mnuVolumiSottoElementi.Click += new System.EventHandler(this.m_mnuVolumiSottoElementi_Click);
            // 
            // m_MnuSectionsSep5
            // 
            resources.ApplyResources(this.m_MnuSectionsSep5, "m_MnuSectionsSep5");
            this.m_MnuSectionsSep5.Name = "m_MnuSectionsSep5";
            // 
            // m_MnuStatoFinale
            // 
            resources.ApplyResources(this.m_MnuStatoFinale, "m_MnuStatoFinale");
            this.m_MnuStatoFinale.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuDrawSurfaceProj,
            this.m_mnuDelElementsProj,
            this.m_mnuDelSurfaceProj});
            this.m_MnuStatoFinale.Name = "m_MnuStatoFinale";
            // 
            // m_mnuDrawSurfaceProj
            // 
            resources.ApplyResources(this.m_mnuDrawSurfaceProj, "m_mnuDrawSurfaceProj");
            this.m_mnuDrawSurfaceProj.Name = "m_mnuDrawSurfaceProj";

            this.m_mnuDrawSurfaceProj.Click += new System.EventHandler(this.m_mnuDrawSuperficieDiProgetto_Click);
            // 
            // m_mnuDelElementsProj
            // 
            resources.ApplyResources(this.m_mnuDelElementsProj, "m_mnuDelElementsProj");
            this.m_mnuDelElementsProj.Name = "m_mnuDelElementsProj";

            this.m_mnuDelElementsProj.Click += new System.EventHandler(this.m_MnuElProintsProj_Click);
            // 
            // m_mnuDelSurfaceProj
            // 
            resources.ApplyResources(this.m_mnuDelSurfaceProj, "m_mnuDelSurfaceProj");
            this.m_mnuDelSurfaceProj.Name = "m_mnuDelSurfaceProj";

            this.m_mnuDelSurfaceProj.Click += new System.EventHandler(this.m_mnuDeleteSuperficieDiProgetto_Click);
            // 
            // m_MnuSectionsSep3
            // 
            resources.ApplyResources(this.m_MnuSectionsSep3, "m_MnuSectionsSep3");
            this.m_MnuSectionsSep3.Name = "m_MnuSectionsSep3";
            // 
            // m_MnuStatoFinale2
            // 
            resources.ApplyResources(this.m_MnuStatoFinale2, "m_MnuStatoFinale2");
            this.m_MnuStatoFinale2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuTransfPointsProjInPlan,
            this.m_mnuExtractVinclesProject,
            this.m_mnuDrawPointsIntCurveCont,
            this.m_mnuDrawBoundaryProject,
            this.toolStripSeparator1,
            this.m_mnuDelElProject,
            this.toolStripSeparator76,
            this.m_mnuDrawPointsTraccInPlan,
            this.m_mnuDelPointsTraccInPlan,
            this.toolStripSeparator77,
            this.m_mnudrawSurfaceProject,
            this.m_mnuDelSurfProj});
            this.m_MnuStatoFinale2.Name = "m_MnuStatoFinale2";
            // 
            // m_mnuTransfPointsProjInPlan
            // 
            resources.ApplyResources(this.m_mnuTransfPointsProjInPlan, "m_mnuTransfPointsProjInPlan");
            this.m_mnuTransfPointsProjInPlan.Name = "m_mnuTransfPointsProjInPlan";

            this.m_mnuTransfPointsProjInPlan.Click += new System.EventHandler(this.m_MnuCreaSurface_Click);
            // 
            // m_mnuExtractVinclesProject
            // 
            resources.ApplyResources(this.m_mnuExtractVinclesProject, "m_mnuExtractVinclesProject");
            this.m_mnuExtractVinclesProject.Name = "m_mnuExtractVinclesProject";

            this.m_mnuExtractVinclesProject.Click += new System.EventHandler(this.m_mnuExtractFutureLines_Click);
            // 
            // m_mnuDrawPointsIntCurveCont
            // 
            resources.ApplyResources(this.m_mnuDrawPointsIntCurveCont, "m_mnuDrawPointsIntCurveCont");
            this.m_mnuDrawPointsIntCurveCont.Name = "m_mnuDrawPointsIntCurveCont";

            this.m_mnuDrawPointsIntCurveCont.Click += new System.EventHandler(this.m_MnuCreaPointsBordo_Click);
            // 
            // m_mnuDrawBoundaryProject
            // 
            resources.ApplyResources(this.m_mnuDrawBoundaryProject, "m_mnuDrawBoundaryProject");
            this.m_mnuDrawBoundaryProject.Name = "m_mnuDrawBoundaryProject";

            this.m_mnuDrawBoundaryProject.Click += new System.EventHandler(this.m_MnuCreaBordoProj_Click);
            // 
            // toolStripSeparator1
            // 
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // m_mnuDelElProject
            // 
            resources.ApplyResources(this.m_mnuDelElProject, "m_mnuDelElProject");
            this.m_mnuDelElProject.Name = "m_mnuDelElProject";

            this.m_mnuDelElProject.Click += new System.EventHandler(this.m_MnuElProintsProj_Click);
            // 
            // toolStripSeparator76
            // 
            resources.ApplyResources(this.toolStripSeparator76, "toolStripSeparator76");
            this.toolStripSeparator76.Name = "toolStripSeparator76";
            // 
            // m_mnuDrawPointsTraccInPlan
            // 
            resources.ApplyResources(this.m_mnuDrawPointsTraccInPlan, "m_mnuDrawPointsTraccInPlan");
            this.m_mnuDrawPointsTraccInPlan.Name = "m_mnuDrawPointsTraccInPlan";

            this.m_mnuDrawPointsTraccInPlan.Click += new System.EventHandler(this.disegnaPuntiDiTracciamentoInPlanimetriaToolStripMenuItem_Click);
            // 
            // m_mnuDelPointsTraccInPlan
            // 
            resources.ApplyResources(this.m_mnuDelPointsTraccInPlan, "m_mnuDelPointsTraccInPlan");
            this.m_mnuDelPointsTraccInPlan.Name = "m_mnuDelPointsTraccInPlan";

            this.m_mnuDelPointsTraccInPlan.Click += new System.EventHandler(this.eliminaPuntiTracciamentoToolStripMenuItem_Click);
            // 
            // toolStripSeparator77
            // 
            resources.ApplyResources(this.toolStripSeparator77, "toolStripSeparator77");
            this.toolStripSeparator77.Name = "toolStripSeparator77";
            // 
            // m_mnudrawSurfaceProject
            // 
            resources.ApplyResources(this.m_mnudrawSurfaceProject, "m_mnudrawSurfaceProject");
            this.m_mnudrawSurfaceProject.Name = "m_mnudrawSurfaceProject";

            this.m_mnudrawSurfaceProject.Click += new System.EventHandler(this.m_mnuDrawSurfProjSectToSect_Click);
            // 
            // m_mnuDelSurfProj
            // 
            resources.ApplyResources(this.m_mnuDelSurfProj, "m_mnuDelSurfProj");
            this.m_mnuDelSurfProj.Name = "m_mnuDelSurfProj";

            this.m_mnuDelSurfProj.Click += new System.EventHandler(this.eliminaSuperficieDiProgettoToolStripMenuItem_Click);
            // 
            // m_mnuInportGoogle
            // 
            resources.ApplyResources(this.m_mnuInportGoogle, "m_mnuInportGoogle");
            this.m_mnuInportGoogle.Name = "m_mnuInportGoogle";

            this.m_mnuInportGoogle.Click += new System.EventHandler(this.m_mnuInportGoogle_Click);
            // 
            // m_MnuAddArgine
            // 
            resources.ApplyResources(this.m_MnuAddArgine, "m_MnuAddArgine");
            this.m_MnuAddArgine.Name = "m_MnuAddArgine";

            this.m_MnuAddArgine.Click += new System.EventHandler(this.m_MnuAddArgine_Click);
            // 
            // m_mnuDeleteVasca
            // 
            resources.ApplyResources(this.m_mnuDeleteVasca, "m_mnuDeleteVasca");
            this.m_mnuDeleteVasca.Name = "m_mnuDeleteVasca";

            this.m_mnuDeleteVasca.Click += new System.EventHandler(this.m_mnuDeleteVasca_Click);
            // 
            // m_mnuDelSezTipo
            // 
            resources.ApplyResources(this.m_mnuDelSezTipo, "m_mnuDelSezTipo");
            this.m_mnuDelSezTipo.Name = "m_mnuDelSezTipo";

            this.m_mnuDelSezTipo.Click += new System.EventHandler(this.m_mnuDelSezTipo_Click);
            // 
            // provaToolStripMenuItem
            // 
            resources.ApplyResources(this.provaToolStripMenuItem, "provaToolStripMenuItem");
            this.provaToolStripMenuItem.Name = "provaToolStripMenuItem";

            this.provaToolStripMenuItem.Click += new System.EventHandler(this.provaToolStripMenuItem_Click);
            // 
            // abacoToolStripMenuItem
            // 
            resources.ApplyResources(this.abacoToolStripMenuItem, "abacoToolStripMenuItem");
            this.abacoToolStripMenuItem.Name = "abacoToolStripMenuItem";

            this.abacoToolStripMenuItem.Click += new System.EventHandler(this.abacoToolStripMenuItem_Click);
            // 
            // m_TreeViewMenu
            // 
            resources.ApplyResources(this.m_TreeViewMenu, "m_TreeViewMenu");
            this.m_TreeViewMenu.BackColor = System.Drawing.Color.White;
            this.m_TreeViewMenu.HideSelection = false;
            this.m_TreeViewMenu.ImageList = this.m_imgList;
            this.m_TreeViewMenu.Name = "m_TreeViewMenu";
            this.m_TreeViewMenu.ShowRootLines = false;
            this.toolTip1.SetToolTip(this.m_TreeViewMenu, resources.GetString("m_TreeViewMenu.ToolTip"));
            this.m_TreeViewMenu.DoubleClick += new System.EventHandler(this.m_TreeViewMenu_DoubleClick);
            this.m_TreeViewMenu.MouseLeave += new System.EventHandler(this.m_TreeViewMenu_MouseLeave);
            this.m_TreeViewMenu.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_TreeViewMenu_MouseMove);
            this.m_TreeViewMenu.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_TreeViewMenu_MouseUp);
            // 
            // m_cSaveFileDialog
            // 
            this.m_cSaveFileDialog.FileName = "file";
            resources.ApplyResources(this.m_cSaveFileDialog, "m_cSaveFileDialog");
            // 
            // m_MnuUtility
            // 
            resources.ApplyResources(this.m_MnuUtility, "m_MnuUtility");
            this.m_MnuUtility.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemOpenFolder,
            this.commandToolMenuItem,
            this.m_mnuLoadDwt,
            this.toolStripSeparator7,
            this.m_mnuUtilDraw,
            this.toolStripSeparator2,
            this.m_mnuUtilLayersMng,
            this.toolStripSeparator47,
            this.m_mnuUtilView,
            this.toolStripSeparator4,
            this.m_mnuUtilOther});
            this.m_MnuUtility.Name = "m_MnuUtility";
            this.toolTip1.SetToolTip(this.m_MnuUtility, resources.GetString("m_MnuUtility.ToolTip"));
            // 
            // toolStripMenuItemOpenFolder
            // 
            resources.ApplyResources(this.toolStripMenuItemOpenFolder, "toolStripMenuItemOpenFolder");
            this.toolStripMenuItemOpenFolder.Name = "toolStripMenuItemOpenFolder";

            this.toolStripMenuItemOpenFolder.Click += new System.EventHandler(this.toolStripMenuItemOpenFolder_Click);
            // 
            // commandToolMenuItem
            // 
            resources.ApplyResources(this.commandToolMenuItem, "commandToolMenuItem");
            this.commandToolMenuItem.Name = "commandToolMenuItem";

            this.commandToolMenuItem.Click += new System.EventHandler(this.commandToolMenuItem_Click);
            // 
            // m_mnuLoadDwt
            // 
            resources.ApplyResources(this.m_mnuLoadDwt, "m_mnuLoadDwt");
            this.m_mnuLoadDwt.Name = "m_mnuLoadDwt";

            this.m_mnuLoadDwt.Click += new System.EventHandler(this.m_mnuLoadDwt_Click);
            // 
            // toolStripSeparator7
            // 
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            // 
            // m_mnuUtilDraw
            // 
            resources.ApplyResources(this.m_mnuUtilDraw, "m_mnuUtilDraw");
            this.m_mnuUtilDraw.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MnuUtDrawLine,
            this.m_MnuUtDrawPoly,
            this.m_MnuUtDrawPoly3D,
            this.m_MnuUtDrawPolyPend,
            this.btnCleanHatchToolStripMenuItem});
            this.m_mnuUtilDraw.Name = "m_mnuUtilDraw";
            // 
            // m_MnuUtDrawLine
            // 
            resources.ApplyResources(this.m_MnuUtDrawLine, "m_MnuUtDrawLine");
            this.m_MnuUtDrawLine.Name = "m_MnuUtDrawLine";

            this.m_MnuUtDrawLine.Click += new System.EventHandler(this.m_MnuUtDrawLine_Click);
            // 
            // m_MnuUtDrawPoly
            // 
            resources.ApplyResources(this.m_MnuUtDrawPoly, "m_MnuUtDrawPoly");
            this.m_MnuUtDrawPoly.Name = "m_MnuUtDrawPoly";

            this.m_MnuUtDrawPoly.Click += new System.EventHandler(this.m_MnuUtDrawPoly_Click);
            // 
            // m_MnuUtDrawPoly3D
            // 
            resources.ApplyResources(this.m_MnuUtDrawPoly3D, "m_MnuUtDrawPoly3D");
            this.m_MnuUtDrawPoly3D.Name = "m_MnuUtDrawPoly3D";

            this.m_MnuUtDrawPoly3D.Click += new System.EventHandler(this.m_MnuUtDrawPoly3D_Click);
            // 
            // m_MnuUtDrawPolyPend
            // 
            resources.ApplyResources(this.m_MnuUtDrawPolyPend, "m_MnuUtDrawPolyPend");
            this.m_MnuUtDrawPolyPend.Name = "m_MnuUtDrawPolyPend";

            this.m_MnuUtDrawPolyPend.Click += new System.EventHandler(this.m_MnuUtDrawPolyPend_Click);
            // 
            // btnCleanHatchToolStripMenuItem
            // 
            resources.ApplyResources(this.btnCleanHatchToolStripMenuItem, "btnCleanHatchToolStripMenuItem");
            this.btnCleanHatchToolStripMenuItem.Name = "btnCleanHatchToolStripMenuItem";

            this.btnCleanHatchToolStripMenuItem.Click += new System.EventHandler(this.btnCleanHatchToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // m_mnuUtilLayersMng
            // 
            resources.ApplyResources(this.m_mnuUtilLayersMng, "m_mnuUtilLayersMng");
            this.m_mnuUtilLayersMng.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MnuUtLayerOff,
            this.m_MnuUtLayerOn,
            this.m_MnuUtlCongelaLyr,
            this.m_mnuIsolaLayers,
            this.setCurrentToolStripMenuItem});
            this.m_mnuUtilLayersMng.Name = "m_mnuUtilLayersMng";
            // 
            // m_MnuUtLayerOff
            // 
            resources.ApplyResources(this.m_MnuUtLayerOff, "m_MnuUtLayerOff");
            this.m_MnuUtLayerOff.Name = "m_MnuUtLayerOff";

            this.m_MnuUtLayerOff.Click += new System.EventHandler(this.m_MnuUtLayerOff_Click);
            // 
            // m_MnuUtLayerOn
            // 
            resources.ApplyResources(this.m_MnuUtLayerOn, "m_MnuUtLayerOn");
            this.m_MnuUtLayerOn.Name = "m_MnuUtLayerOn";

            this.m_MnuUtLayerOn.Click += new System.EventHandler(this.m_MnuUtLayerOn_Click);
            // 
            // m_MnuUtlCongelaLyr
            // 
            resources.ApplyResources(this.m_MnuUtlCongelaLyr, "m_MnuUtlCongelaLyr");
            this.m_MnuUtlCongelaLyr.Name = "m_MnuUtlCongelaLyr";

            this.m_MnuUtlCongelaLyr.Click += new System.EventHandler(this.m_MnuUtlCongelaLyr_Click);
            // 
            // m_mnuIsolaLayers
            // 
            resources.ApplyResources(this.m_mnuIsolaLayers, "m_mnuIsolaLayers");
            this.m_mnuIsolaLayers.Name = "m_mnuIsolaLayers";

            this.m_mnuIsolaLayers.Click += new System.EventHandler(this.isolaLayersToolStripMenuItem_Click);
            // 
            // setCurrentToolStripMenuItem
            // 
            resources.ApplyResources(this.setCurrentToolStripMenuItem, "setCurrentToolStripMenuItem");
            this.setCurrentToolStripMenuItem.Name = "setCurrentToolStripMenuItem";

            this.setCurrentToolStripMenuItem.Click += new System.EventHandler(this.setCurrentToolStripMenuItem_Click);
            // 
            // toolStripSeparator47
            // 
            resources.ApplyResources(this.toolStripSeparator47, "toolStripSeparator47");
            this.toolStripSeparator47.Name = "toolStripSeparator47";
            // 
            // m_mnuUtilView
            // 
            resources.ApplyResources(this.m_mnuUtilView, "m_mnuUtilView");
            this.m_mnuUtilView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuOrbit,
            this.toolStripSeparator48,
            this.m_mnuViewAlto,
            this.m_mnuViewBasso,
            this.m_mnuViewSin,
            this.m_mnuViewDestra,
            this.m_mnuViewFronte,
            this.m_mnuViewRetro});
            this.m_mnuUtilView.Name = "m_mnuUtilView";
            // 
            // m_mnuOrbit
            // 
            resources.ApplyResources(this.m_mnuOrbit, "m_mnuOrbit");
            this.m_mnuOrbit.Name = "m_mnuOrbit";
            this.m_mnuOrbit.Click += new System.EventHandler(this.m_mnuOrbit_Click);
            // 
            // toolStripSeparator48
            // 
            resources.ApplyResources(this.toolStripSeparator48, "toolStripSeparator48");
            this.toolStripSeparator48.Name = "toolStripSeparator48";
            // 
            // m_mnuViewAlto
            // 
            resources.ApplyResources(this.m_mnuViewAlto, "m_mnuViewAlto");
            this.m_mnuViewAlto.Name = "m_mnuViewAlto";
            this.m_mnuViewAlto.Click += new System.EventHandler(this.m_mnuViewAlto_Click);
            // 
            // m_mnuViewBasso
            // 
            resources.ApplyResources(this.m_mnuViewBasso, "m_mnuViewBasso");
            this.m_mnuViewBasso.Name = "m_mnuViewBasso";
            this.m_mnuViewBasso.Click += new System.EventHandler(this.m_mnuViewBasso_Click);
            // 
            // m_mnuViewSin
            // 
            resources.ApplyResources(this.m_mnuViewSin, "m_mnuViewSin");
            this.m_mnuViewSin.Name = "m_mnuViewSin";
            this.m_mnuViewSin.Click += new System.EventHandler(this.m_mnuViewSin_Click);
            // 
            // m_mnuViewDestra
            // 
            resources.ApplyResources(this.m_mnuViewDestra, "m_mnuViewDestra");
            this.m_mnuViewDestra.Name = "m_mnuViewDestra";
            this.m_mnuViewDestra.Click += new System.EventHandler(this.m_mnuViewDestra_Click);
            // 
            // m_mnuViewFronte
            // 
            resources.ApplyResources(this.m_mnuViewFronte, "m_mnuViewFronte");
            this.m_mnuViewFronte.Name = "m_mnuViewFronte";
            this.m_mnuViewFronte.Click += new System.EventHandler(this.m_mnuViewFronte_Click);
            // 
            // m_mnuViewRetro
            // 
            resources.ApplyResources(this.m_mnuViewRetro, "m_mnuViewRetro");
            this.m_mnuViewRetro.Name = "m_mnuViewRetro";
            this.m_mnuViewRetro.Click += new System.EventHandler(this.m_mnuViewRetro_Click);
            // 
            // toolStripSeparator4
            // 
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            // 
            // m_mnuUtilOther
            // 
            resources.ApplyResources(this.m_mnuUtilOther, "m_mnuUtilOther");
            this.m_mnuUtilOther.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MnuUtDrawProgr,
            this.m_MnuUtDeleteProgr,
            this.toolStripSeparator21,
            this.m_MnuUtDrawPend,
            this.m_MnuUtDrawTrac,
            this.toolStripSeparator57,
            this.m_linkExplodeEntity,
            this.toolStripSeparator87,
            this.m_mnuCreaGruppo,
            this.m_mnuSeparaGruppo,
            this.exportXRefToolStripMenuItem,
            this.toolStripSeparator20,
            this.structuralDrawingToolStripMenuItem});
            this.m_mnuUtilOther.Name = "m_mnuUtilOther";
            // 
            // m_MnuUtDrawProgr
            // 
            resources.ApplyResources(this.m_MnuUtDrawProgr, "m_MnuUtDrawProgr");
            this.m_MnuUtDrawProgr.Name = "m_MnuUtDrawProgr";

            this.m_MnuUtDrawProgr.Click += new System.EventHandler(this.m_MnuUtDrawProgr_Click);
            // 
            // m_MnuUtDeleteProgr
            // 
            resources.ApplyResources(this.m_MnuUtDeleteProgr, "m_MnuUtDeleteProgr");
            this.m_MnuUtDeleteProgr.Name = "m_MnuUtDeleteProgr";

            this.m_MnuUtDeleteProgr.Click += new System.EventHandler(this.m_MnuUtDeleteProgr_Click);
            // 
            // toolStripSeparator21
            // 
            resources.ApplyResources(this.toolStripSeparator21, "toolStripSeparator21");
            this.toolStripSeparator21.Name = "toolStripSeparator21";
            // 
            // m_MnuUtDrawPend
            // 
            resources.ApplyResources(this.m_MnuUtDrawPend, "m_MnuUtDrawPend");
            this.m_MnuUtDrawPend.Name = "m_MnuUtDrawPend";

            this.m_MnuUtDrawPend.Click += new System.EventHandler(this.m_MnuUtDrawPend_Click);
            // 
            // m_MnuUtDrawTrac
            // 
            resources.ApplyResources(this.m_MnuUtDrawTrac, "m_MnuUtDrawTrac");
            this.m_MnuUtDrawTrac.Name = "m_MnuUtDrawTrac";

            this.m_MnuUtDrawTrac.Click += new System.EventHandler(this.m_MnuUtDrawTrac_Click);
            // 
            // toolStripSeparator57
            // 
            resources.ApplyResources(this.toolStripSeparator57, "toolStripSeparator57");
            this.toolStripSeparator57.Name = "toolStripSeparator57";
            // 
            // m_linkExplodeEntity
            // 
            resources.ApplyResources(this.m_linkExplodeEntity, "m_linkExplodeEntity");
            this.m_linkExplodeEntity.Name = "m_linkExplodeEntity";

            this.m_linkExplodeEntity.Click += new System.EventHandler(this.m_linkExplodeEntity_Click);
            // 
            // toolStripSeparator87
            // 
            resources.ApplyResources(this.toolStripSeparator87, "toolStripSeparator87");
            this.toolStripSeparator87.Name = "toolStripSeparator87";
            // 
            // m_mnuCreaGruppo
            // 
            resources.ApplyResources(this.m_mnuCreaGruppo, "m_mnuCreaGruppo");
            this.m_mnuCreaGruppo.Name = "m_mnuCreaGruppo";

            this.m_mnuCreaGruppo.Click += new System.EventHandler(this.m_mnuCreaGruppo_Click);
            // 
            // m_mnuSeparaGruppo
            // 
            resources.ApplyResources(this.m_mnuSeparaGruppo, "m_mnuSeparaGruppo");
            this.m_mnuSeparaGruppo.Name = "m_mnuSeparaGruppo";

            this.m_mnuSeparaGruppo.Click += new System.EventHandler(this.m_mnuSeparaGruppo_Click);
            // 
            // exportXRefToolStripMenuItem
            // 
            resources.ApplyResources(this.exportXRefToolStripMenuItem, "exportXRefToolStripMenuItem");
            this.exportXRefToolStripMenuItem.Name = "exportXRefToolStripMenuItem";

            this.exportXRefToolStripMenuItem.Click += new System.EventHandler(this.exportXRefToolStripMenuItem_Click);
            // 
            // toolStripSeparator20
            // 
            resources.ApplyResources(this.toolStripSeparator20, "toolStripSeparator20");
            this.toolStripSeparator20.Name = "toolStripSeparator20";
            // 
            // structuralDrawingToolStripMenuItem
            // 
            resources.ApplyResources(this.structuralDrawingToolStripMenuItem, "structuralDrawingToolStripMenuItem");
            this.structuralDrawingToolStripMenuItem.Name = "structuralDrawingToolStripMenuItem";

            this.structuralDrawingToolStripMenuItem.Click += new System.EventHandler(this.structuralDrawingToolStripMenuItem_Click);
            // 
            // m_mnuCommand
            // 
            resources.ApplyResources(this.m_mnuCommand, "m_mnuCommand");
            this.m_mnuCommand.Name = "m_mnuCommand";

            this.m_mnuCommand.Click += new System.EventHandler(this.commandToolStripMenuItem_Click);
            // 
            // m_MnuSurface
            // 
            resources.ApplyResources(this.m_MnuSurface, "m_MnuSurface");
            this.m_MnuSurface.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuRedrawTriangles,
            this.m_mnuReshapeSurface,
            this.m_mnuSurfInsHide,
            this.m_mnuInsertVincle,
            this.m_mnuIntTriangles,
            this.m_mnuDelTrianglesBySideLen,
            this.m_mnuEstraiContorno,
            this.m_mnuSurfSeparator1,
            this.m_mnuSurfacePointonTriangles,
            this.toolStripSeparator88,
            this.m_mnuSurfaceToPointCloud,
            this.toolStripSeparator74,
            this.m_MnuCurveLivello,
            this.m_mnuParamSurface,
            this.m_mnuColorSurface,
            this.toolStripSeparator5,
            this.m_mnuStyleSurf,
            this.toolStripSeparator9,
            this.m_mnuSurfCalcAreeTriangles,
            this.toolStripSeparator27,
            this.m_mnuRptError,
            this.toolStripSeparator82,
            this.m_mnuDeleteSurfacePoints,
            this.m_mnuDelPointsOnBorder,
            this.m_mnuVerifyVincles,
            this.m_mnuDelSurfaceVincoli,
            this.m_mnuDelCurveLiv,
            this.m_mnuDeleteTriangles,
            this.toolStripSeparator81,
            this.m_mnuDeleteSurface,
            this.m_mnuSurfSeparator2,
            this.m_MnuModifySurface});
            this.m_MnuSurface.Name = "m_MnuSurface";
            this.toolTip1.SetToolTip(this.m_MnuSurface, resources.GetString("m_MnuSurface.ToolTip"));
            // 
            // m_mnuRedrawTriangles
            // 
            resources.ApplyResources(this.m_mnuRedrawTriangles, "m_mnuRedrawTriangles");
            this.m_mnuRedrawTriangles.Name = "m_mnuRedrawTriangles";

            this.m_mnuRedrawTriangles.Click += new System.EventHandler(this.m_mnuRedrawTriangles_Click);
            // 
            // m_mnuReshapeSurface
            // 
            resources.ApplyResources(this.m_mnuReshapeSurface, "m_mnuReshapeSurface");
            this.m_mnuReshapeSurface.Name = "m_mnuReshapeSurface";

            this.m_mnuReshapeSurface.Click += new System.EventHandler(this.m_mnuReshapeSurface_Click);
            // 
            // m_mnuSurfInsHide
            // 
            resources.ApplyResources(this.m_mnuSurfInsHide, "m_mnuSurfInsHide");
            this.m_mnuSurfInsHide.Name = "m_mnuSurfInsHide";

            this.m_mnuSurfInsHide.Click += new System.EventHandler(this.m_mnuInsertBuco_Click);
            // 
            // m_mnuInsertVincle
            // 
            resources.ApplyResources(this.m_mnuInsertVincle, "m_mnuInsertVincle");
            this.m_mnuInsertVincle.Name = "m_mnuInsertVincle";

            this.m_mnuInsertVincle.Click += new System.EventHandler(this.inserisciVincoloToolStripMenuItem_Click);
            // 
            // m_mnuIntTriangles
            // 
            resources.ApplyResources(this.m_mnuIntTriangles, "m_mnuIntTriangles");
            this.m_mnuIntTriangles.Name = "m_mnuIntTriangles";

            this.m_mnuIntTriangles.Click += new System.EventHandler(this.m_mnuIntTriangles_Click);
            // 
            // m_mnuDelTrianglesBySideLen
            // 
            resources.ApplyResources(this.m_mnuDelTrianglesBySideLen, "m_mnuDelTrianglesBySideLen");
            this.m_mnuDelTrianglesBySideLen.Name = "m_mnuDelTrianglesBySideLen";

            this.m_mnuDelTrianglesBySideLen.Click += new System.EventHandler(this.m_mnuDelTrianglesBySideLen_Click);
            // 
            // m_mnuEstraiContorno
            // 
            resources.ApplyResources(this.m_mnuEstraiContorno, "m_mnuEstraiContorno");
            this.m_mnuEstraiContorno.Name = "m_mnuEstraiContorno";

            this.m_mnuEstraiContorno.Click += new System.EventHandler(this.m_mnuEstraiContorno_Click);
            // 
            // m_mnuSurfSeparator1
            // 
            resources.ApplyResources(this.m_mnuSurfSeparator1, "m_mnuSurfSeparator1");
            this.m_mnuSurfSeparator1.Name = "m_mnuSurfSeparator1";
            // 
            // m_mnuSurfacePointonTriangles
            // 
            resources.ApplyResources(this.m_mnuSurfacePointonTriangles, "m_mnuSurfacePointonTriangles");
            this.m_mnuSurfacePointonTriangles.Name = "m_mnuSurfacePointonTriangles";

            this.m_mnuSurfacePointonTriangles.Click += new System.EventHandler(this.puntoSuTriangoliToolStripMenuItem_Click);
            // 
            // toolStripSeparator88
            // 
            resources.ApplyResources(this.toolStripSeparator88, "toolStripSeparator88");
            this.toolStripSeparator88.Name = "toolStripSeparator88";
            // 
            // m_mnuSurfaceToPointCloud
            // 
            resources.ApplyResources(this.m_mnuSurfaceToPointCloud, "m_mnuSurfaceToPointCloud");
            this.m_mnuSurfaceToPointCloud.Name = "m_mnuSurfaceToPointCloud";

            this.m_mnuSurfaceToPointCloud.Click += new System.EventHandler(this.m_mnuSurfaceToPointCloud_Click);
            // 
            // toolStripSeparator74
            // 
            resources.ApplyResources(this.toolStripSeparator74, "toolStripSeparator74");
            this.toolStripSeparator74.Name = "toolStripSeparator74";
            // 
            // m_MnuCurveLivello
            // 
            resources.ApplyResources(this.m_MnuCurveLivello, "m_MnuCurveLivello");
            this.m_MnuCurveLivello.Name = "m_MnuCurveLivello";

            this.m_MnuCurveLivello.Click += new System.EventHandler(this.m_MnuCurveLivello_Click);
            // 
            // m_mnuParamSurface
            // 
            resources.ApplyResources(this.m_mnuParamSurface, "m_mnuParamSurface");
            this.m_mnuParamSurface.Name = "m_mnuParamSurface";

            this.m_mnuParamSurface.Click += new System.EventHandler(this.m_mnuParamSurface_Click);
            // 
            // m_mnuColorSurface
            // 
            resources.ApplyResources(this.m_mnuColorSurface, "m_mnuColorSurface");
            this.m_mnuColorSurface.Name = "m_mnuColorSurface";

            this.m_mnuColorSurface.Click += new System.EventHandler(this.m_mnuColorSurface_Click);
            // 
            // toolStripSeparator5
            // 
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            // 
            // m_mnuStyleSurf
            // 
            resources.ApplyResources(this.m_mnuStyleSurf, "m_mnuStyleSurf");
            this.m_mnuStyleSurf.Name = "m_mnuStyleSurf";

            this.m_mnuStyleSurf.Click += new System.EventHandler(this.m_mnuLayersSurfMng_Click);
            // 
            // toolStripSeparator9
            // 
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            // 
            // m_mnuSurfCalcAreeTriangles
            // 
            resources.ApplyResources(this.m_mnuSurfCalcAreeTriangles, "m_mnuSurfCalcAreeTriangles");
            this.m_mnuSurfCalcAreeTriangles.Name = "m_mnuSurfCalcAreeTriangles";

            this.m_mnuSurfCalcAreeTriangles.Click += new System.EventHandler(this.calcolaSuperficieTriangoliToolStripMenuItem_Click);
            // 
            // toolStripSeparator27
            // 
            resources.ApplyResources(this.toolStripSeparator27, "toolStripSeparator27");
            this.toolStripSeparator27.Name = "toolStripSeparator27";
            // 
            // m_mnuRptError
            // 
            resources.ApplyResources(this.m_mnuRptError, "m_mnuRptError");
            this.m_mnuRptError.Name = "m_mnuRptError";

            this.m_mnuRptError.Click += new System.EventHandler(this.m_mnuRptError_Click);
            // 
            // toolStripSeparator82
            // 
            resources.ApplyResources(this.toolStripSeparator82, "toolStripSeparator82");
            this.toolStripSeparator82.Name = "toolStripSeparator82";
            // 
            // m_mnuDeleteSurfacePoints
            // 
            resources.ApplyResources(this.m_mnuDeleteSurfacePoints, "m_mnuDeleteSurfacePoints");
            this.m_mnuDeleteSurfacePoints.Name = "m_mnuDeleteSurfacePoints";

            this.m_mnuDeleteSurfacePoints.Click += new System.EventHandler(this.m_mnuDeleteSurfacePoints_Click);
            // 
            // m_mnuDelPointsOnBorder
            // 
            resources.ApplyResources(this.m_mnuDelPointsOnBorder, "m_mnuDelPointsOnBorder");
            this.m_mnuDelPointsOnBorder.Name = "m_mnuDelPointsOnBorder";

            this.m_mnuDelPointsOnBorder.Click += new System.EventHandler(this.m_mnuDelPointsOnBorder_Click);
            // 
            // m_mnuVerifyVincles
            // 
            resources.ApplyResources(this.m_mnuVerifyVincles, "m_mnuVerifyVincles");
            this.m_mnuVerifyVincles.Name = "m_mnuVerifyVincles";

            this.m_mnuVerifyVincles.Click += new System.EventHandler(this.m_mnuVerifyVincles_Click);
            // 
            // m_mnuDelSurfaceVincoli
            // 
            resources.ApplyResources(this.m_mnuDelSurfaceVincoli, "m_mnuDelSurfaceVincoli");
            this.m_mnuDelSurfaceVincoli.Name = "m_mnuDelSurfaceVincoli";

            this.m_mnuDelSurfaceVincoli.Click += new System.EventHandler(this.m_mnuDelSurfaceVincoli_Click);
            // 
            // m_mnuDelCurveLiv
            // 
            resources.ApplyResources(this.m_mnuDelCurveLiv, "m_mnuDelCurveLiv");
            this.m_mnuDelCurveLiv.Name = "m_mnuDelCurveLiv";

            this.m_mnuDelCurveLiv.Click += new System.EventHandler(this.m_mnuDelCurveLiv_Click);
            // 
            // m_mnuDeleteTriangles
            // 
            resources.ApplyResources(this.m_mnuDeleteTriangles, "m_mnuDeleteTriangles");
            this.m_mnuDeleteTriangles.Name = "m_mnuDeleteTriangles";

            this.m_mnuDeleteTriangles.Click += new System.EventHandler(this.m_mnuDeleteTriangles_Click);
            // 
            // toolStripSeparator81
            // 
            resources.ApplyResources(this.toolStripSeparator81, "toolStripSeparator81");
            this.toolStripSeparator81.Name = "toolStripSeparator81";
            // 
            // m_mnuDeleteSurface
            // 
            resources.ApplyResources(this.m_mnuDeleteSurface, "m_mnuDeleteSurface");
            this.m_mnuDeleteSurface.Name = "m_mnuDeleteSurface";

            this.m_mnuDeleteSurface.Click += new System.EventHandler(this.m_mnuDeleteSurface_Click);
            // 
            // m_mnuSurfSeparator2
            // 
            resources.ApplyResources(this.m_mnuSurfSeparator2, "m_mnuSurfSeparator2");
            this.m_mnuSurfSeparator2.Name = "m_mnuSurfSeparator2";
            // 
            // m_MnuModifySurface
            // 
            resources.ApplyResources(this.m_MnuModifySurface, "m_MnuModifySurface");
            this.m_MnuModifySurface.Name = "m_MnuModifySurface";

            this.m_MnuModifySurface.Click += new System.EventHandler(this.m_MnuModifySurface_Click);
            // 
            // m_MnuProfile
            // 
            resources.ApplyResources(this.m_MnuProfile, "m_MnuProfile");
            this.m_MnuProfile.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuDrawProfileTracciato,
            this.m_mnuReDrawProfile,
            this.m_mnuProfileGestioneFinche,
            this.m_MnuElProfileDraw,
            this.m_MnuElProfile,
            this.m_MnuProfileSep,
            this.m_MnuInsProfileProj,
            this.m_MnuRebuildProfile,
            this.m_MnuModQuoteProj,
            this.m_MnuElProfileProj,
            this.toolStripSeparator17,
            this.m_mnuInsProfiloFognaturaToolStripMenuItem,
            this.m_mnuDelProfiloFognaturaToolStripMenuItem,
            this.toolStripSeparator8,
            this.m_mnuInsOtherPolyProj,
            this.m_mnuTransferPolyProj,
            this.toolStripSeparator6,
            this.m_mnuProfilePolyPendenze,
            this.m_mnuProfilePolyPendenzeDel,
            this.m_MnuProfileSep2,
            this.m_mnuProfileZoom,
            this.m_mnuDisegnoProfiloView,
            this.m_mnuProfileMove,
            this.toolStripSeparator56,
            this.m_DrawProfileSpezz,
            this.toolStripSeparator52,
            this.m_mnuDrawProfileTable,
            this.m_mnuProfileExport,
            this.toolStripSeparator19,
            this.m_MnuProprProfile});
            this.m_MnuProfile.Name = "contextMenuStrip1";
            this.toolTip1.SetToolTip(this.m_MnuProfile, resources.GetString("m_MnuProfile.ToolTip"));
            // 
            // m_mnuDrawProfileTracciato
            // 
            resources.ApplyResources(this.m_mnuDrawProfileTracciato, "m_mnuDrawProfileTracciato");
            this.m_mnuDrawProfileTracciato.Name = "m_mnuDrawProfileTracciato";

            this.m_mnuDrawProfileTracciato.Click += new System.EventHandler(this.m_mnuDrawProfileTracciato_Click);
            // 
            // m_mnuReDrawProfile
            // 
            resources.ApplyResources(this.m_mnuReDrawProfile, "m_mnuReDrawProfile");
            this.m_mnuReDrawProfile.Name = "m_mnuReDrawProfile";

            this.m_mnuReDrawProfile.Click += new System.EventHandler(this.m_mnuReDrawProfile_Click);
            // 
            // m_mnuProfileGestioneFinche
            // 
            resources.ApplyResources(this.m_mnuProfileGestioneFinche, "m_mnuProfileGestioneFinche");
            this.m_mnuProfileGestioneFinche.Name = "m_mnuProfileGestioneFinche";

            this.m_mnuProfileGestioneFinche.Click += new System.EventHandler(this.m_mnuProfileGestioneFinche_Click);
            // 
            // m_MnuElProfileDraw
            // 
            resources.ApplyResources(this.m_MnuElProfileDraw, "m_MnuElProfileDraw");
            this.m_MnuElProfileDraw.Name = "m_MnuElProfileDraw";

            this.m_MnuElProfileDraw.Click += new System.EventHandler(this.m_MnuElProfileDraw_Click);
            // 
            // m_MnuElProfile
            // 
            resources.ApplyResources(this.m_MnuElProfile, "m_MnuElProfile");
            this.m_MnuElProfile.Name = "m_MnuElProfile";

            this.m_MnuElProfile.Click += new System.EventHandler(this.m_MnuElProfile_Click);
            // 
            // m_MnuProfileSep
            // 
            resources.ApplyResources(this.m_MnuProfileSep, "m_MnuProfileSep");
            this.m_MnuProfileSep.Name = "m_MnuProfileSep";
            // 
            // m_MnuInsProfileProj
            // 
            resources.ApplyResources(this.m_MnuInsProfileProj, "m_MnuInsProfileProj");
            this.m_MnuInsProfileProj.Name = "m_MnuInsProfileProj";

            this.m_MnuInsProfileProj.Click += new System.EventHandler(this.m_MnuInsProfileProj_Click);
            // 
            // m_MnuRebuildProfile
            // 
            resources.ApplyResources(this.m_MnuRebuildProfile, "m_MnuRebuildProfile");
            this.m_MnuRebuildProfile.Name = "m_MnuRebuildProfile";

            this.m_MnuRebuildProfile.Click += new System.EventHandler(this.m_MnuRebuildProfile_Click);
            // 
            // m_MnuModQuoteProj
            // 
            resources.ApplyResources(this.m_MnuModQuoteProj, "m_MnuModQuoteProj");
            this.m_MnuModQuoteProj.Name = "m_MnuModQuoteProj";

            this.m_MnuModQuoteProj.Click += new System.EventHandler(this.m_MnuModQuoteProj_Click);
            // 
            // m_MnuElProfileProj
            // 
            resources.ApplyResources(this.m_MnuElProfileProj, "m_MnuElProfileProj");
            this.m_MnuElProfileProj.Name = "m_MnuElProfileProj";

            this.m_MnuElProfileProj.Click += new System.EventHandler(this.m_MnuElProfileProj_Click);
            // 
            // toolStripSeparator17
            // 
            resources.ApplyResources(this.toolStripSeparator17, "toolStripSeparator17");
            this.toolStripSeparator17.Name = "toolStripSeparator17";
            // 
            // m_mnuInsProfiloFognaturaToolStripMenuItem
            // 
            resources.ApplyResources(this.m_mnuInsProfiloFognaturaToolStripMenuItem, "m_mnuInsProfiloFognaturaToolStripMenuItem");
            this.m_mnuInsProfiloFognaturaToolStripMenuItem.Name = "m_mnuInsProfiloFognaturaToolStripMenuItem";

            this.m_mnuInsProfiloFognaturaToolStripMenuItem.Click += new System.EventHandler(this.m_mnuInsProfiloFognaturaToolStripMenuItem_Click);
            // 
            // m_mnuDelProfiloFognaturaToolStripMenuItem
            // 
            resources.ApplyResources(this.m_mnuDelProfiloFognaturaToolStripMenuItem, "m_mnuDelProfiloFognaturaToolStripMenuItem");
            this.m_mnuDelProfiloFognaturaToolStripMenuItem.Name = "m_mnuDelProfiloFognaturaToolStripMenuItem";

            this.m_mnuDelProfiloFognaturaToolStripMenuItem.Click += new System.EventHandler(this.m_mnuDelProfiloFognaturaToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            // 
            // m_mnuInsOtherPolyProj
            // 
            resources.ApplyResources(this.m_mnuInsOtherPolyProj, "m_mnuInsOtherPolyProj");
            this.m_mnuInsOtherPolyProj.Name = "m_mnuInsOtherPolyProj";

            this.m_mnuInsOtherPolyProj.Click += new System.EventHandler(this.m_mnuInsOtherPolyProj_Click);
            // 
            // m_mnuTransferPolyProj
            // 
            resources.ApplyResources(this.m_mnuTransferPolyProj, "m_mnuTransferPolyProj");
            this.m_mnuTransferPolyProj.Name = "m_mnuTransferPolyProj";

            this.m_mnuTransferPolyProj.Click += new System.EventHandler(this.m_mnuTransferPolyProj_Click);
            // 
            // toolStripSeparator6
            // 
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            // 
            // m_mnuProfilePolyPendenze
            // 
            resources.ApplyResources(this.m_mnuProfilePolyPendenze, "m_mnuProfilePolyPendenze");
            this.m_mnuProfilePolyPendenze.Name = "m_mnuProfilePolyPendenze";

            this.m_mnuProfilePolyPendenze.Click += new System.EventHandler(this.m_mnuProfilePolyPendenze_Click);
            // 
            // m_mnuProfilePolyPendenzeDel
            // 
            resources.ApplyResources(this.m_mnuProfilePolyPendenzeDel, "m_mnuProfilePolyPendenzeDel");
            this.m_mnuProfilePolyPendenzeDel.Name = "m_mnuProfilePolyPendenzeDel";

            this.m_mnuProfilePolyPendenzeDel.Click += new System.EventHandler(this.m_mnuProfilePolyPendenzeDel_Click);
            // 
            // m_MnuProfileSep2
            // 
            resources.ApplyResources(this.m_MnuProfileSep2, "m_MnuProfileSep2");
            this.m_MnuProfileSep2.Name = "m_MnuProfileSep2";
            // 
            // m_mnuProfileZoom
            // 
            resources.ApplyResources(this.m_mnuProfileZoom, "m_mnuProfileZoom");
            this.m_mnuProfileZoom.Name = "m_mnuProfileZoom";

            this.m_mnuProfileZoom.Click += new System.EventHandler(this.m_mnuProfileZoom_Click);
            // 
            // m_mnuDisegnoProfiloView
            // 
            resources.ApplyResources(this.m_mnuDisegnoProfiloView, "m_mnuDisegnoProfiloView");
            this.m_mnuDisegnoProfiloView.Name = "m_mnuDisegnoProfiloView";

            this.m_mnuDisegnoProfiloView.Click += new System.EventHandler(this.m_mnuDisegnoProfiloView_Click);
            // 
            // m_mnuProfileMove
            // 
            resources.ApplyResources(this.m_mnuProfileMove, "m_mnuProfileMove");
            this.m_mnuProfileMove.Name = "m_mnuProfileMove";

            this.m_mnuProfileMove.Click += new System.EventHandler(this.m_mnuProfileMove_Click);
            // 
            // toolStripSeparator56
            // 
            resources.ApplyResources(this.toolStripSeparator56, "toolStripSeparator56");
            this.toolStripSeparator56.Name = "toolStripSeparator56";
            // 
            // m_DrawProfileSpezz
            // 
            resources.ApplyResources(this.m_DrawProfileSpezz, "m_DrawProfileSpezz");
            this.m_DrawProfileSpezz.Name = "m_DrawProfileSpezz";

            this.m_DrawProfileSpezz.Click += new System.EventHandler(this.disegnaProfiloSpezzatoToolStripMenuItem_Click);
            // 
            // toolStripSeparator52
            // 
            resources.ApplyResources(this.toolStripSeparator52, "toolStripSeparator52");
            this.toolStripSeparator52.Name = "toolStripSeparator52";
            // 
            // m_mnuDrawProfileTable
            // 
            resources.ApplyResources(this.m_mnuDrawProfileTable, "m_mnuDrawProfileTable");
            this.m_mnuDrawProfileTable.Name = "m_mnuDrawProfileTable";

            this.m_mnuDrawProfileTable.Click += new System.EventHandler(this.m_mnuDrawProfileTable_Click);
            // 
            // m_mnuProfileExport
            // 
            resources.ApplyResources(this.m_mnuProfileExport, "m_mnuProfileExport");
            this.m_mnuProfileExport.Name = "m_mnuProfileExport";

            this.m_mnuProfileExport.Click += new System.EventHandler(this.esportaProfiloToolStripMenuItem_Click);
            // 
            // toolStripSeparator19
            // 
            resources.ApplyResources(this.toolStripSeparator19, "toolStripSeparator19");
            this.toolStripSeparator19.Name = "toolStripSeparator19";
            // 
            // m_MnuProprProfile
            // 
            resources.ApplyResources(this.m_MnuProprProfile, "m_MnuProprProfile");
            this.m_MnuProprProfile.Name = "m_MnuProprProfile";

            this.m_MnuProprProfile.Click += new System.EventHandler(this.m_MnuProprProfile_Click);
            // 
            // m_MnuSpianamento
            // 
            resources.ApplyResources(this.m_MnuSpianamento, "m_MnuSpianamento");
            this.m_MnuSpianamento.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MnuRidisegnaSbanc,
            this.m_MnuElSbanc,
            this.toolStripSeparator3,
            this.m_mnuSpCreaSurface,
            this.toolStripSeparator10,
            this.m_MnuModificaSbanc});
            this.m_MnuSpianamento.Name = "contextMenuStrip1";
            this.toolTip1.SetToolTip(this.m_MnuSpianamento, resources.GetString("m_MnuSpianamento.ToolTip"));
            // 
            // m_MnuRidisegnaSbanc
            // 
            resources.ApplyResources(this.m_MnuRidisegnaSbanc, "m_MnuRidisegnaSbanc");
            this.m_MnuRidisegnaSbanc.Name = "m_MnuRidisegnaSbanc";
            this.m_MnuRidisegnaSbanc.Click += new System.EventHandler(this.m_MnuRidisegnaSbanc_Click);
            // 
            // m_MnuElSbanc
            // 
            resources.ApplyResources(this.m_MnuElSbanc, "m_MnuElSbanc");
            this.m_MnuElSbanc.Name = "m_MnuElSbanc";
            this.m_MnuElSbanc.Click += new System.EventHandler(this.m_MnuElSbanc_Click);
            // 
            // toolStripSeparator3
            // 
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // 
            // m_mnuSpCreaSurface
            // 
            resources.ApplyResources(this.m_mnuSpCreaSurface, "m_mnuSpCreaSurface");
            this.m_mnuSpCreaSurface.Name = "m_mnuSpCreaSurface";
            this.m_mnuSpCreaSurface.Click += new System.EventHandler(this.m_mnuSpCreaSurface_Click);
            // 
            // toolStripSeparator10
            // 
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            // 
            // m_MnuModificaSbanc
            // 
            resources.ApplyResources(this.m_MnuModificaSbanc, "m_MnuModificaSbanc");
            this.m_MnuModificaSbanc.Name = "m_MnuModificaSbanc";
            this.m_MnuModificaSbanc.Click += new System.EventHandler(this.m_MnuModificaSbanc_Click);
            // 
            // m_MnuPoints
            // 
            resources.ApplyResources(this.m_MnuPoints, "m_MnuPoints");
            this.m_MnuPoints.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuPointsView,
            this.m_mnuPointsModify,
            this.m_mnuHidePoints,
            this.m_mnuRestoreHidePoints,
            this.m_mnuPointsDouble,
            this.m_mnuDecimaPoints,
            this.toolStripSeparator85,
            this.m_mnuPointsOrient,
            this.m_mnuZoomGroupPoint,
            this.toolStripSeparator32,
            this.m_mnuUpdatePoints,
            this.toolStripSeparator51,
            this.m_mnuDrawPointsBlock,
            this.toolStripSeparator50,
            this.m_mnuPointsElCode,
            this.m_mnuDeletePointsName,
            this.m_mnuPointsCheckText,
            this.toolStripSeparator31,
            this.m_mnuOrdinaPunti,
            this.m_mnuPointstraslZ,
            this.toolStripSeparator42,
            this.m_mnuGeneraCollCodici,
            this.m_mnuDeleteCollCodici,
            this.m_mnuMappaCodici,
            this.m_mnuContextHull,
            this.toolStripSeparator43,
            this.m_mnuReportRototraslazione,
            this.toolStripSeparator33,
            this.m_mnuEsportaFileWGS,
            this.m_mnuEsportaFileXYZ,
            this.m_mnuExportPoints,
            this.m_mnuPointsSeparator,
            this.m_mnuPointsDelete});
            this.m_MnuPoints.Name = "m_MnuPoints";
            this.toolTip1.SetToolTip(this.m_MnuPoints, resources.GetString("m_MnuPoints.ToolTip"));
            // 
            // m_mnuPointsView
            // 
            resources.ApplyResources(this.m_mnuPointsView, "m_mnuPointsView");
            this.m_mnuPointsView.Name = "m_mnuPointsView";

            this.m_mnuPointsView.Click += new System.EventHandler(this.m_mnuPointsView_Click);
            // 
            // m_mnuPointsModify
            // 
            resources.ApplyResources(this.m_mnuPointsModify, "m_mnuPointsModify");
            this.m_mnuPointsModify.Name = "m_mnuPointsModify";

            this.m_mnuPointsModify.Click += new System.EventHandler(this.m_mnuPointsModify_Click);
            // 
            // m_mnuHidePoints
            // 
            resources.ApplyResources(this.m_mnuHidePoints, "m_mnuHidePoints");
            this.m_mnuHidePoints.Name = "m_mnuHidePoints";

            this.m_mnuHidePoints.Click += new System.EventHandler(this.nascondiPuntiToolStripMenuItem_Click);
            // 
            // m_mnuRestoreHidePoints
            // 
            resources.ApplyResources(this.m_mnuRestoreHidePoints, "m_mnuRestoreHidePoints");
            this.m_mnuRestoreHidePoints.Name = "m_mnuRestoreHidePoints";

            this.m_mnuRestoreHidePoints.Click += new System.EventHandler(this.ripristinaPuntiNascostiToolStripMenuItem_Click);
            // 
            // m_mnuPointsDouble
            // 
            resources.ApplyResources(this.m_mnuPointsDouble, "m_mnuPointsDouble");
            this.m_mnuPointsDouble.Name = "m_mnuPointsDouble";

            this.m_mnuPointsDouble.Click += new System.EventHandler(this.gestionePuntiDoppiToolStripMenuItem_Click);
            // 
            // m_mnuDecimaPoints
            // 
            resources.ApplyResources(this.m_mnuDecimaPoints, "m_mnuDecimaPoints");
            this.m_mnuDecimaPoints.Name = "m_mnuDecimaPoints";

            this.m_mnuDecimaPoints.Click += new System.EventHandler(this.m_mnuDecimaPoints_Click);
            // 
            // toolStripSeparator85
            // 
            resources.ApplyResources(this.toolStripSeparator85, "toolStripSeparator85");
            this.toolStripSeparator85.Name = "toolStripSeparator85";
            // 
            // m_mnuPointsOrient
            // 
            resources.ApplyResources(this.m_mnuPointsOrient, "m_mnuPointsOrient");
            this.m_mnuPointsOrient.Name = "m_mnuPointsOrient";

            this.m_mnuPointsOrient.Click += new System.EventHandler(this.m_mnuPointsOrient_Click);
            // 
            // m_mnuZoomGroupPoint
            // 
            resources.ApplyResources(this.m_mnuZoomGroupPoint, "m_mnuZoomGroupPoint");
            this.m_mnuZoomGroupPoint.Name = "m_mnuZoomGroupPoint";

            this.m_mnuZoomGroupPoint.Click += new System.EventHandler(this.m_mnuZoomGroupPoint_Click);
            // 
            // toolStripSeparator32
            // 
            resources.ApplyResources(this.toolStripSeparator32, "toolStripSeparator32");
            this.toolStripSeparator32.Name = "toolStripSeparator32";
            // 
            // m_mnuUpdatePoints
            // 
            resources.ApplyResources(this.m_mnuUpdatePoints, "m_mnuUpdatePoints");
            this.m_mnuUpdatePoints.Name = "m_mnuUpdatePoints";

            this.m_mnuUpdatePoints.Click += new System.EventHandler(this.m_mnuReloadPoints_Click);
            // 
            // toolStripSeparator51
            // 
            resources.ApplyResources(this.toolStripSeparator51, "toolStripSeparator51");
            this.toolStripSeparator51.Name = "toolStripSeparator51";
            // 
            // m_mnuDrawPointsBlock
            // 
            resources.ApplyResources(this.m_mnuDrawPointsBlock, "m_mnuDrawPointsBlock");
            this.m_mnuDrawPointsBlock.CheckOnClick = true;
            this.m_mnuDrawPointsBlock.Name = "m_mnuDrawPointsBlock";

            this.m_mnuDrawPointsBlock.Click += new System.EventHandler(this.m_mnuDrawPointsBlock_Click);
            // 
            // toolStripSeparator50
            // 
            resources.ApplyResources(this.toolStripSeparator50, "toolStripSeparator50");
            this.toolStripSeparator50.Name = "toolStripSeparator50";
            // 
            // m_mnuPointsElCode
            // 
            resources.ApplyResources(this.m_mnuPointsElCode, "m_mnuPointsElCode");
            this.m_mnuPointsElCode.Name = "m_mnuPointsElCode";

            this.m_mnuPointsElCode.Click += new System.EventHandler(this.m_mnuPointsElCode_Click);
            // 
            // m_mnuDeletePointsName
            // 
            resources.ApplyResources(this.m_mnuDeletePointsName, "m_mnuDeletePointsName");
            this.m_mnuDeletePointsName.Name = "m_mnuDeletePointsName";

            this.m_mnuDeletePointsName.Click += new System.EventHandler(this.m_mnuDeletePointsName_Click);
            // 
            // m_mnuPointsCheckText
            // 
            resources.ApplyResources(this.m_mnuPointsCheckText, "m_mnuPointsCheckText");
            this.m_mnuPointsCheckText.Name = "m_mnuPointsCheckText";

            this.m_mnuPointsCheckText.Click += new System.EventHandler(this.m_mnuPointsCheckText_Click);
            // 
            // toolStripSeparator31
            // 
            resources.ApplyResources(this.toolStripSeparator31, "toolStripSeparator31");
            this.toolStripSeparator31.Name = "toolStripSeparator31";
            // 
            // m_mnuOrdinaPunti
            // 
            resources.ApplyResources(this.m_mnuOrdinaPunti, "m_mnuOrdinaPunti");
            this.m_mnuOrdinaPunti.Name = "m_mnuOrdinaPunti";

            this.m_mnuOrdinaPunti.Click += new System.EventHandler(this.m_mnuOrdinaPunti_Click);
            // 
            // m_mnuPointstraslZ
            // 
            resources.ApplyResources(this.m_mnuPointstraslZ, "m_mnuPointstraslZ");
            this.m_mnuPointstraslZ.Name = "m_mnuPointstraslZ";

            this.m_mnuPointstraslZ.Click += new System.EventHandler(this.m_mnuPointstraslZ_Click);
            // 
            // toolStripSeparator42
            // 
            resources.ApplyResources(this.toolStripSeparator42, "toolStripSeparator42");
            this.toolStripSeparator42.Name = "toolStripSeparator42";
            // 
            // m_mnuGeneraCollCodici
            // 
            resources.ApplyResources(this.m_mnuGeneraCollCodici, "m_mnuGeneraCollCodici");
            this.m_mnuGeneraCollCodici.Name = "m_mnuGeneraCollCodici";

            this.m_mnuGeneraCollCodici.Click += new System.EventHandler(this.m_mnuGeneraCollCodici_Click);
            // 
            // m_mnuDeleteCollCodici
            // 
            resources.ApplyResources(this.m_mnuDeleteCollCodici, "m_mnuDeleteCollCodici");
            this.m_mnuDeleteCollCodici.Name = "m_mnuDeleteCollCodici";

            this.m_mnuDeleteCollCodici.Click += new System.EventHandler(this.m_mnuDeleteCollCodici_Click);
            // 
            // m_mnuMappaCodici
            // 
            resources.ApplyResources(this.m_mnuMappaCodici, "m_mnuMappaCodici");
            this.m_mnuMappaCodici.Name = "m_mnuMappaCodici";

            this.m_mnuMappaCodici.Click += new System.EventHandler(this.m_mnuMappaCodici_Click);
            // 
            // m_mnuContextHull
            // 
            resources.ApplyResources(this.m_mnuContextHull, "m_mnuContextHull");
        }
    }
}
