using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ZenriTra.Properties;

namespace ZenriTra
{
    public partial class AnpPaletteMainUc : UserControl
    {
        // pulsante Analist (logo in basso nella palette)
        private PictureBox m_btnAnalistFor;

        #region Tree dispatchers

        /// <summary>
        /// Menu contestuale del nodo, dalla chiave del nodo. Il menu m_MenuTree è condiviso da più nodi:
        /// per questi GetNodeMenuItems indica le voci da mostrare.
        /// </summary>
        private ContextMenuStrip GetNodeMenu(TreeNode oNode)
        {
            switch (oNode.Name)
            {
                case "Node_Models":
                case "Node_Profile_Section":
                case "Node_Vasca":
                case "Node_Assembly":
                    return m_MenuTree;
                case "Node_Model": return m_MnuModel;
                case "Node_ModelsMng": return m_MnuModelsMng;
                case "Node_Points": return m_MnuPointsGroup;
                case "Node_Point": return m_MnuPoints;
                case "Node_Lidar": return m_MnuLidar;
                case "Node_Surfaces": return m_MnuSurfaces;
                case "Node_Surface": return m_MnuSurface;
                case "Node_Spianamenti": return m_MnuSpianamenti;
                case "Node_Sbanc": return m_MnuSpianamento;
                case "Node_Scarpata": return m_mnuScarpata;
                case "Node_SupGradoni": return m_MnuSurfGradoni;
                case "Node_Volume": return m_mnuVolume;
                case "Node_Tracciati": return m_MnuTracciati;
                case "Node_Tracciato": return m_MnuTracciato;
                case "Node_Profiles": return m_mnuProfileSections;
                case "Node_Profile":
                    AnpProfile cProfile = oNode.Tag as AnpProfile;
                    return (cProfile != null && cProfile.IsFromFile) ? m_MnuProfileFile : m_MnuProfile;
                case "Node_ProfileTracciato": return m_MnuProfile;
                case "Node_Section": return m_mnuSezioneMng;
                case "Node_Assemblies": return m_MnuAssemblies;
                case "Node_GoogleEarth": return m_MnuGoogle;
                case "Node_BingMaps": return m_mnuGeoMap;
                case "Node_WmsCatasto": return m_MnuCatasto;
                case "Node_Utility": return m_MnuUtility;
                case "Node_Polylines": return m_mnuPolylineMng;
                case "Node_MeshMng": return m_mnuMeshMng;
                case "Node_Mobile": return m_mnuMobile;
                case "Node_OneRender": return m_MnuOneRender;
                case "Node_InfraPro": return m_mnuPix4D;
            }
            return null;
        }

        /// <summary>
        /// Voci di m_MenuTree visibili per il nodo (il menu raccoglie le voci di modelli, sezioni del profilo,
        /// vasche e sezioni tipo).
        /// </summary>
        private List<ToolStripItem> GetNodeMenuItems(TreeNode oNode)
        {
            switch (oNode.Name)
            {
                case "Node_Models":
                    return new List<ToolStripItem> { m_MnuCreaModel, m_mnuInportGoogle, abacoToolStripMenuItem };
                case "Node_Profile_Section":
                    return new List<ToolStripItem> { m_MnuTraccePlan, m_MnuSections, m_mnuSectionsProg, m_MnuSectStradale, m_MnuMovTerra, m_MnuStatoFinale, m_MnuStatoFinale2 };
                case "Node_Vasca":
                    return new List<ToolStripItem> { m_MnuAddArgine, m_mnuDeleteVasca };
                case "Node_Assembly":
                    return new List<ToolStripItem> { m_mnuDelSezTipo };
            }
            return null;
        }

        private void m_TreeViewMenu_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            // Il clic destro seleziona il nodo sotto il puntatore prima di aprire il suo menu.
            TreeNode oNode = m_TreeViewMenu.GetNodeAt(e.X, e.Y);
            if (oNode == null)
                return;
            m_TreeViewMenu.SelectedNode = oNode;

            ContextMenuStrip cMenu = GetNodeMenu(oNode);
            if (cMenu == null)
                return;

            List<ToolStripItem> cVisibleItems = GetNodeMenuItems(oNode);
            if (cVisibleItems != null)
            {
                foreach (ToolStripItem cItem in cMenu.Items)
                {
                    cItem.Visible = cVisibleItems.Contains(cItem) && cItem != provaToolStripMenuItem;
                }
            }

            cMenu.Show(m_TreeViewMenu, e.Location);
        }

        private void m_TreeViewMenu_DoubleClick(object sender, EventArgs e)
        {
            TreeNode oNode = m_TreeViewMenu.SelectedNode;
            if (oNode == null)
                return;

            switch (oNode.Name)
            {
                case "Node_Learn_melbelix":
                    AnpCommon.GoToUrl(Settings.Default.g_csCurrentCulture == "it-IT" ? m_csLearnLinkIT : m_csLearnLinkEN);
                    break;
                case "Node_Config":
                    Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpConfigDlg());
                    InitializeControl();
                    break;
                case "Node_Model":
                    m_MnuModModel_Click(sender, e);
                    break;
                case "Node_Point":
                    m_mnuPointsView_Click(sender, e);
                    break;
                case "Node_Surface":
                    m_MnuModifySurface_Click(sender, e);
                    break;
                case "Node_Sbanc":
                    m_MnuModificaSbanc_Click(sender, e);
                    break;
                case "Node_SupGradoni":
                    m_mnuSurfGradModify_Click(sender, e);
                    break;
                case "Node_Profile":
                    m_MnuProprProfile_Click(sender, e);
                    break;
                case "Node_Tracciato":
                    m_mnuProprietaTracciato_Click(sender, e);
                    break;
                case "Node_Models":
                    m_MnuCreaModello_Click(sender, e);
                    break;
                case "Node_Surfaces":
                    CreateSurface();
                    break;
                case "Node_Tracciati":
                    CreaTracciato();
                    break;
                case "Node_GoogleEarth":
                    GoogleImportPlugin();
                    break;
                case "Node_LoadKML":
                    m_mnuImportKml_Click(sender, e);
                    break;
                case "Node_CloudClassify":
                    Program.CmdCloudClassify();
                    break;
                case "Node_Matterport":
                    Program.DoShowMtpView();
                    break;
                case "Node_MappingSearch":
                    Program.ShowCadastralSearchTools();
                    break;
                case "Node_InfraPro_Tools":
                    if (Program.g_cIPToolsDlg == null || Program.g_cIPToolsDlg.IsDisposed)
                    {
                        Program.g_cIPToolsDlg = new Dialogs.InfraPro.CAnpInfraProToolsDlg();
                    }
                    Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(Program.g_cIPToolsDlg);
                    break;
                case "Node_InfraPro_DesignTools":
                    Program.ShowDesignTools();
                    break;
                case "Node_InfraPro_Asset":
                    Program.ShowInfraAssetTools();
                    break;
                case "Node_AgroSenseTools":
                    if (Program.g_cAIToolsDlg == null || Program.g_cAIToolsDlg.IsDisposed)
                    {
                        Program.g_cAIToolsDlg = new Dialogs.Agro.AnpAgroImageToolsDlg();
                    }
                    Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(Program.g_cAIToolsDlg);
                    break;
                case "Node_OneRender":
                    Program.ShowRenderTools();
                    break;
                case "Node_CloudDeploy":
                    OrthoDeploy();
                    break;
                case "Node_LoadOrtoPhoto":
                    // ortofoto georeferenziata dal suo world file
                    openFileDialog1.Filter = "Orthophoto (*.tif;*.tiff)|*.tif;*.tiff";
                    if (openFileDialog1.ShowDialog() == DialogResult.Cancel)
                        break;
                    if (!AnpPromptMng.ImportTifTfwFile(openFileDialog1.FileName, out _, true))
                        AnpPromptMng.WriteMessage(AnpPromptMng.LastError);
                    break;
                case "Node_LoadGeoPhoto":
                    openFileDialog1.Filter = "jpg files|*.jpg;*.jpeg";
                    if (openFileDialog1.ShowDialog() == DialogResult.Cancel)
                        break;
                    AnpPromptMng.ImportExifFile(openFileDialog1.FileName, false);
                    break;
                case "Node_InfraPro_LoadDsm":
                    AnpPromptMng.InserisciDSMtifEx();
                    break;
                case "Node_From_Dsm_To_PointCloud":
                    openFileDialog1.Filter = "DSM/DTM files(*.tif;*.tiff)|*.tif;*.tiff";
                    if (openFileDialog1.ShowDialog() == DialogResult.Cancel)
                        break;
                    if (!AnpPromptMng.FromDsmToPointCLoud(openFileDialog1.FileNames))
                        AnpPromptMng.WriteMessage(AnpPromptMng.LastError);
                    break;
                case "Node_LoadNDVIReflectance":
                    if (AnpPromptMng.InserisciIRtif(Settings.Default.g_cInfraProColorPalette) != AnpCommon.Status.Ok)
                        AnpPromptMng.WriteMessage(AnpPromptMng.LastError);
                    break;
                case "Node_InfraPro_LoadIrReflectance":
                    if (AnpPromptMng.InserisciIRtifEX(Settings.Default.g_cInfraProColorPalette) != AnpCommon.Status.Ok)
                        AnpPromptMng.WriteMessage(AnpPromptMng.LastError);
                    break;
                case "Node_CutOrthophoto":
                    Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(new Dialogs.CDE.AnpPlusTagliaOrtofotoDlg());
                    break;
                case "Node_AgroSmart":
                    AnpCommon.GoToUrl(AnpCommon.AgroSmartPluginFilePath);
                    break;
                case "Node_InfraPro_PreprocessH20T":
                    Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new Dialogs.InfraPro.CAnpInfraProPreprocessH20TDlg());
                    break;
                case "Node_DT_MATTERSALES":
                    m_mnuExportMatterSales_Click(sender, e);
                    break;
                case "Node_DT_SCHELF":
                    Program.DoShowMtpThrowSolid();
                    break;
                case "Node_MappingCatasto":
                    // l'importazione CXF del gestore delle mappe catastali
                    m_mnuWmsCatastoMappe_Click(sender, e);
                    Program.g_cMappingMngrDlg.btnImportCXF_Click(sender, e);
                    break;
                case "Node_MapGoogle":
                    Program.ShowGeoCloudTools();
                    break;
                default:
                    // I nodi che hanno un menu lo aprono anche con il doppio clic.
                    ContextMenuStrip cMenu = GetNodeMenu(oNode);
                    if (cMenu != null && oNode.Nodes.Count == 0)
                    {
                        cMenu.Show(m_TreeViewMenu, oNode.Bounds.Left, oNode.Bounds.Bottom);
                    }
                    break;
            }
        }

        #endregion Tree dispatchers
    }
}
