using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

using ZenriTra.Properties;

namespace ZenriTra
{
    // Gestori delle voci dei menu contestuali: ciascuno avvia il comando o la dialog che la voce nomina,
    // sull'oggetto del nodo selezionato.
    public partial class AnpPaletteMainUc : UserControl
    {
        private T GetSelectedTag<T>() where T : class
        {
            TreeNode oNode = m_TreeViewMenu.SelectedNode;
            return oNode == null ? null : oNode.Tag as T;
        }

        private bool ConfirmDelete()
        {
            return MessageBox.Show(AnpCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
        }

        private string GetFreeGroupPointsName()
        {
            List<AnpGroupPoints> cGroups;
            Program.AnpDocument.Database.LoadGroupsPointsFromDb(out cGroups);
            int nGroup = cGroups.Count;
            do
            {
                nGroup++;
            }
            while (ExistGroupPoints(AnpCustomResource.lblGroupPoints + nGroup.ToString(), cGroups));
            return AnpCustomResource.lblGroupPoints + nGroup.ToString();
        }

        #region Menu albero (modelli, sezioni del profilo, vasche)

        private void m_MnuCreaModello_Click(object sender, EventArgs e)
        {
            CreateModel();
        }

        private void m_mnuInportGoogle_Click(object sender, EventArgs e)
        {
            GoogleImportPlugin();
        }

        private void provaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // voce di prova: nascosta nel costruttore, non avvia nulla
        }

        private void m_MnuAddArgine_Click(object sender, EventArgs e)
        {
            AnpVasca cVasca = GetSelectedTag<AnpVasca>();
            if (cVasca == null)
                return;

            if (cVasca.PolyBaseArgineId.IsNull || cVasca.PolyBaseArgineId.IsErased)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgVascaSelNotValid);
                return;
            }

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            AnpTerrainMng cTerrain = new AnpTerrainMng();
            bool bOk = cTerrain.CreaArgineVasca(cVasca.ObjectId, cVasca.Name, cVasca.PolyBaseArgineId, cVasca.ArgineHeight, cVasca.ArgineWidth,
                                                cVasca.AngleS, cVasca.LayerName, cVasca.ModelProjArginiHandle);
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
            if (!bOk)
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgVascaSelNotValid);

            InitializeControl();
        }

        private void m_mnuDeleteVasca_Click(object sender, EventArgs e)
        {
            AnpVasca cVasca = GetSelectedTag<AnpVasca>();
            if (cVasca == null || !ConfirmDelete())
                return;

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            AnpGroupMng.ClearGroup(cVasca.GroupId);
            AnpBlockMng.Delete(cVasca.ObjectId);
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
            m_TreeViewMenu.SelectedNode.Remove();
        }

        private void m_MnuAreeStRip_Click(object sender, EventArgs e)
        {
            AnpProfile cProfile = GetSelectedTag<AnpProfile>();
            if (cProfile == null)
                return;
            if (!GetSectionsProj(cProfile, out List<AnpSection> cSections))
                return;

            new AnpSurfacesMng().DrawAreeSterroInPlan(cProfile, cSections, true);
            InitializeControl();
        }

        private void m_MnuAreeStRip2_Click(object sender, EventArgs e)
        {
            AnpProfile cProfile = GetSelectedTag<AnpProfile>();
            if (cProfile == null)
                return;
            if (!GetSectionsProj(cProfile, out List<AnpSection> cSections))
                return;

            new AnpSurfacesMng().DrawAreeSterroRiportoTotal(cProfile, cSections);
            InitializeControl();
        }

        private void m_MnuAreeStRipVinc_Click(object sender, EventArgs e)
        {
            AnpProfile cProfile = GetSelectedTag<AnpProfile>();
            if (cProfile == null)
                return;
            if (!GetSectionsProj(cProfile, out List<AnpSection> cSections))
                return;

            new AnpSurfacesMng().DrawAreeSterroInPlanVincoli(cProfile, cSections);
            InitializeControl();
        }

        private void m_mnuExtractFutureLines_Click(object sender, EventArgs e)
        {
            AnpProfile cProfile = GetSelectedTag<AnpProfile>();
            if (cProfile == null)
                return;
            if (!GetSectionsProj(cProfile, out List<AnpSection> cSections))
                return;

            List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cEntities = new List<Autodesk.AutoCAD.Interop.Common.AcadEntity>();
            new AnpSurfacesMng().ExtractFutureLines(cProfile, cSections, ref cEntities);
            AnpPromptMng.Regen();
        }

        private void m_mnuDrawNewSections_Click(object sender, EventArgs e)
        {
            AnpProfile cProfile = GetSelectedTag<AnpProfile>();
            if (cProfile == null)
                return;
            if (!GetNoDrawSections(cProfile, out List<AnpSection> cSections))
                return;
            if (cSections.Count == 0)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrorNoSectDraw);
                return;
            }

            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSectionsDrawDlg(cProfile, cSections));
            InitializeControl();
        }

        #endregion

        #region Modelli

        private void m_MnuElModel_Click(object sender, EventArgs e)
        {
            AnpModel cModel = GetSelectedTag<AnpModel>();
            if (cModel == null || !ConfirmDelete())
                return;

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            AnpModelMng.ClearModel(cModel);
            AnpBlockMng.Delete(cModel.ObjectId);
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
            m_TreeViewMenu.SelectedNode.Remove();
        }

        private void m_MnuExportModel_Click(object sender, EventArgs e)
        {
            AnpModel cModel = GetSelectedTag<AnpModel>();
            if (cModel == null)
                return;

            using (SaveFileDialog cDlg = new SaveFileDialog())
            {
                cDlg.Filter = "Trn files|*.trn|All files|*.*";
                cDlg.FileName = cModel.Name + ".trn";
                if (cDlg.ShowDialog() != DialogResult.OK)
                    return;

                if (!AnpModelMng.WriteFaceToFile(cDlg.FileName, cModel))
                    AnpPromptMng.WriteMessage(cModel.LastError);
            }
        }

        private void m_MnuModModel_Click(object sender, EventArgs e)
        {
            AnpModel cModel = GetSelectedTag<AnpModel>();
            if (cModel == null)
                return;

            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpModelDlg(cModel, false)) == DialogResult.OK)
                InitializeModelsNode();
        }

        private void m_MnuSolidifyModel_Click(object sender, EventArgs e)
        {
            AnpModel cModel = GetSelectedTag<AnpModel>();
            if (cModel == null)
                return;

            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new Dialogs.Modelli.AnpSolidifyModelDlg(cModel));
        }

        #endregion

        #region Punti

        private void m_mnuPuntiImport_Click(object sender, EventArgs e)
        {
            CreateGroupPoints(null);
        }

        private void m_mnuPuntiImportFromModel_Click(object sender, EventArgs e)
        {
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpPointsImpModelDlg(GetFreeGroupPointsName(), false)) == DialogResult.OK)
                InitializeControl();
        }

        private void m_mnuImportPointsFromBlocks_Click(object sender, EventArgs e)
        {
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpPointsImpBlocksDlg(GetFreeGroupPointsName())) == DialogResult.OK)
                InitializeControl();
        }

        private void m_mnuPointsView_Click(object sender, EventArgs e)
        {
            ViewPoints();
        }

        private void m_mnuReloadPoints_Click(object sender, EventArgs e)
        {
            AnpGroupPoints cGrPoints = GetSelectedTag<AnpGroupPoints>();
            if (cGrPoints == null)
                return;

            ReloadGroupPoints(ref cGrPoints, true);
            InitializeControl();
        }

        /// <summary>
        /// Esporta i punti del gruppo in un file di testo "nome x y z" (separatore spazio).
        /// </summary>
        private void m_mnuEsportaFileXYZ_Click(object sender, EventArgs e)
        {
            AnpGroupPoints cGrPoints = GetSelectedTag<AnpGroupPoints>();
            if (cGrPoints == null)
                return;

            using (SaveFileDialog cDlg = new SaveFileDialog())
            {
                cDlg.Filter = "XYZ files|*.xyz|Text files|*.txt|All files|*.*";
                cDlg.FileName = cGrPoints.Name + ".xyz";
                if (cDlg.ShowDialog() != DialogResult.OK)
                    return;

                using (StreamWriter sw = new StreamWriter(cDlg.FileName))
                {
                    foreach (AnpPoint cPoint in cGrPoints.Points)
                    {
                        sw.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1:0.000} {2:0.000} {3:0.000}",
                                                   cPoint.Name, cPoint.Point.X, cPoint.Point.Y, cPoint.Point.Z));
                    }
                }
                AnpPromptMng.WriteMessage("\n" + cDlg.FileName);
            }
        }

        private void m_mnuPointsDelete_Click(object sender, EventArgs e)
        {
            AnpGroupPoints cGrPoints = GetSelectedTag<AnpGroupPoints>();
            if (cGrPoints == null || !ConfirmDelete())
                return;

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            AnpGroupMng.ClearGroup(cGrPoints.GroupId);
            // i layer del gruppo: punti, nomi, quote, codici...
            AnpLayerMng.GetLayersFromName(AnpCommon.LayerPunti + "_" + cGrPoints.Name.ToUpper(), out List<AnpLayer> cLayers);
            foreach (AnpLayer cLayer in cLayers)
            {
                AnpLayerMng.Clear(cLayer.Name, true);
            }
            AnpBlockMng.Delete(cGrPoints.ObjectId);
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
            m_TreeViewMenu.SelectedNode.Remove();
        }

        #endregion

        #region Superfici

        private void m_MnuTriangola_Click(object sender, EventArgs e)
        {
            CreateSurface();
        }

        private void m_mnuInportSurface_Click(object sender, EventArgs e)
        {
            Program.AnpDocument.Database.LoadSurfacesFromDb(out List<AnpSurface> cSurfaces);
            int i = cSurfaces.Count;
            do
            {
                i++;
            }
            while (ExistSuperficie(AnpCustomResource.lblSurface + i.ToString(), cSurfaces));

            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSurfaceInportDlg(AnpCustomResource.lblSurface + i.ToString())) == DialogResult.OK)
                InitializeControl();
        }

        private void m_mnuDeleteCurveTot_Click(object sender, EventArgs e)
        {
            AnpModel cModel;
            if (!AnpModelMng.GetModelByName(AnpCommon.CurveTotModelName, out cModel) || !ConfirmDelete())
                return;

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            AnpModelMng.ClearModel(cModel);
            foreach (AnpLayer cLayer in cModel.Layers)
            {
                AnpLayerMng.DeleteLayer(cLayer.Name);
            }
            AnpBlockMng.Delete(cModel.ObjectId);
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
            InitializeModelsNode();
        }

        private void m_MnuModifySurface_Click(object sender, EventArgs e)
        {
            AnpSurface cSurface = GetSelectedTag<AnpSurface>();
            if (cSurface == null)
                return;

            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSurfaceDlg(ref cSurface, false)) == DialogResult.OK)
                InitializeControl();
        }

        // la dialog superficie, confermata, ritriangola la superficie con i suoi bordi
        private void m_mnuRedrawTriangles_Click(object sender, EventArgs e)
        {
            m_MnuModifySurface_Click(sender, e);
        }

        /// <summary>
        /// Inserisce buchi nella superficie: le polilinee scelte diventano bordi HIDE, poi la superficie si ritriangola.
        /// </summary>
        private void m_mnuInsertBuco_Click(object sender, EventArgs e)
        {
            AnpSurface cSurface = GetSelectedTag<AnpSurface>();
            if (cSurface == null)
                return;

            ObjectId[] cObjIdLst;
            if (AnpPromptMng.SelectEntities("POLYLINE,LWPOLYLINE", AnpCustomResource.msgSelPolylines, out cObjIdLst) != 0 || cObjIdLst.Length == 0)
                return;

            foreach (ObjectId cObjId in cObjIdLst)
            {
                AnpPromptMng.GetEntityById(cObjId, out DBObject cEnt);
                cSurface.Borders.Add(new AnpBorder("", cEnt.ObjectId, AnpBorderType.HIDE, !(cEnt is Polyline3d), ""));
            }

            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSurfaceDlg(ref cSurface, false)) == DialogResult.OK)
                InitializeControl();
        }

        private void m_MnuCurveLivello_Click(object sender, EventArgs e)
        {
            AnpSurface cSurface = GetSelectedTag<AnpSurface>();
            if (cSurface == null)
                return;

            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSurfaceCurveLivDlg(cSurface, true));
            InitializeControl();
        }

        private void m_mnuParamSurface_Click(object sender, EventArgs e)
        {
            AnpSurface cSurface = GetSelectedTag<AnpSurface>();
            if (cSurface == null)
                return;

            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSurfaceParametrDlg(cSurface));
        }

        private void m_mnuColorSurface_Click(object sender, EventArgs e)
        {
            AnpSurface cSurface = GetSelectedTag<AnpSurface>();
            if (cSurface == null)
                return;

            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSurfaceColorDlg(cSurface, false));
        }

        private void m_mnuLayersSurfMng_Click(object sender, EventArgs e)
        {
            AnpSurface cSurface = GetSelectedTag<AnpSurface>();
            if (cSurface == null)
                return;

            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSurfaceStyleDlg(cSurface));
        }

        private void m_mnuRptError_Click(object sender, EventArgs e)
        {
            AnpSurface cSurface = GetSelectedTag<AnpSurface>();
            if (cSurface == null)
                return;

            // il report dei triangoli scartati ha il nome del layer della superficie
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(new AnpSurfaceReportErrDlg(cSurface.LayerName + ".txt"));
        }

        private void m_mnuDelCurveLiv_Click(object sender, EventArgs e)
        {
            AnpSurface cSurface = GetSelectedTag<AnpSurface>();
            if (cSurface == null || !ConfirmDelete())
                return;

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            AnpGroupMng.ClearGroup(cSurface.CurveLivGroupId);
            // il nome base dei layer delle curve è nell'XData della superficie (come in SurfaceDelete)
            Program.AnpDocument.Database.GetXData(cSurface.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_LAYERCURVE", out string csLayerCurve);
            if (!string.IsNullOrEmpty(csLayerCurve))
            {
                AnpLayerMng.Clear(csLayerCurve + "_FOND", true);
                AnpLayerMng.Clear(csLayerCurve + "_INT", true);
                AnpLayerMng.Clear(csLayerCurve + "_FOND_TEXT", true);
            }
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
        }

        private void m_mnuDeleteSurface_Click(object sender, EventArgs e)
        {
            AnpSurface cSurface = GetSelectedTag<AnpSurface>();
            if (cSurface == null || !ConfirmDelete())
                return;

            SurfaceMngr.AnpSurfaceMngr.SurfaceDelete(cSurface);
            m_TreeViewMenu.SelectedNode.Remove();
        }

        #endregion

        #region Spianamenti, vasche, gradoni

        private void m_MnuCreaSbanc_Click(object sender, EventArgs e)
        {
            CreateSpianamento();
        }

        private void creaSpianamentoAngoloVariabileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.AnpDocument.Database.LoadSpianamentiFromDb(out List<AnpSpianamento> cSpianamenti);
            int i = cSpianamenti.Count;
            do
            {
                i++;
            }
            while (ExistSbancamento(AnpCustomResource.lblSpianamento + i.ToString(), cSpianamenti));

            AnpSpianamento cSpianamento = new AnpSpianamento { Name = AnpCustomResource.lblSpianamento + i.ToString() };
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSpianAngVblDlg(cSpianamento, false)) == DialogResult.OK)
                InitializeControl();
        }

        private void m_MnuCreaVasca_Click(object sender, EventArgs e)
        {
            Program.AnpDocument.Database.LoadVascheFromDb(out List<AnpVasca> cVasche);
            int i = cVasche.Count;
            do
            {
                i++;
            }
            while (cVasche.Exists(v => v.Name == "Vasca" + i.ToString()));

            AnpVasca cVasca = new AnpVasca { Name = "Vasca" + i.ToString() };
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpVascaDlg(cVasca, false)) == DialogResult.OK)
                InitializeControl();
        }

        private void m_mnuCreaSurfGradoni_Click(object sender, EventArgs e)
        {
            CreateSurfGradoni();
        }

        /// <summary>
        /// Ridisegna lo sbancamento dalla sua polilinea sul suo modello.
        /// </summary>
        private void m_MnuRidisegnaSbanc_Click(object sender, EventArgs e)
        {
            AnpSpianamento cSpianamento = GetSelectedTag<AnpSpianamento>();
            if (cSpianamento == null)
                return;

            if (!AnpModelMng.GetModelByHandle(cSpianamento.ModelHandle, out AnpModel cModel))
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgModelNotFound);
                return;
            }
            List<Point3d> cPoints = AnpPolylineMng.GetPoints3DFromPolyline(cSpianamento.PolyId);
            if (cPoints.Count < 2)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgPoly3dNotFound);
                return;
            }

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            new AnpTerrainMng().Spianamento(cSpianamento, cPoints, cModel, null);
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
            InitializeControl();
        }

        private void m_MnuElSbanc_Click(object sender, EventArgs e)
        {
            AnpSpianamento cSpianamento = GetSelectedTag<AnpSpianamento>();
            if (cSpianamento == null || !ConfirmDelete())
                return;

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            AnpGroupMng.ClearGroup(cSpianamento.GroupId);
            AnpBlockMng.Delete(cSpianamento.ObjectId);
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
            m_TreeViewMenu.SelectedNode.Remove();
        }

        private void m_MnuModificaSbanc_Click(object sender, EventArgs e)
        {
            AnpSpianamento cSpianamento = GetSelectedTag<AnpSpianamento>();
            if (cSpianamento == null)
                return;

            DialogResult nRes;
            if (cSpianamento.IsMultiAngles)
            {
                nRes = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSpianAngVblDlg(cSpianamento, true));
            }
            else
            {
                Program.AnpDocument.Database.LoadModelsFromDb(out List<AnpModel> cModels);
                nRes = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSpianamentoDlg(cSpianamento, true, cModels));
            }
            if (nRes == DialogResult.OK)
                InitializeControl();
        }

        private void m_mnuSurfGradDelete_Click(object sender, EventArgs e)
        {
            AnpSurfaceGradoni cSurface = GetSelectedTag<AnpSurfaceGradoni>();
            if (cSurface == null || !ConfirmDelete())
                return;

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            AnpGroupMng.ClearGroup(cSurface.GroupId);
            AnpBlockMng.Delete(cSurface.ObjectId);
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
            m_TreeViewMenu.SelectedNode.Remove();
        }

        private void m_mnuSurfGradModify_Click(object sender, EventArgs e)
        {
            AnpSurfaceGradoni cSurface = GetSelectedTag<AnpSurfaceGradoni>();
            if (cSurface == null)
                return;

            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSpSurfGradoniDlg(cSurface, true)) == DialogResult.OK)
                InitializeControl();
        }

        #endregion

        #region Profili

        private void m_MnuCreaProfile_Click(object sender, EventArgs e)
        {
            CreateProfile();
        }

        private void m_mnuReDrawProfile_Click(object sender, EventArgs e)
        {
            AnpProfile cProfile = GetSelectedTag<AnpProfile>();
            if (cProfile == null)
                return;

            ReDrawProfile(cProfile);
        }

        // ricostruisce il profilo marcato da ricostruire (icona 4 nel tree)
        private void m_MnuRebuildProfile_Click(object sender, EventArgs e)
        {
            AnpProfile cProfile = GetSelectedTag<AnpProfile>();
            if (cProfile == null)
                return;

            if (MessageBox.Show(AnpCustomResource.msgRedrawProfile, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                return;
            ReDrawProfile(cProfile);
        }

        private void m_MnuModQuoteProj_Click(object sender, EventArgs e)
        {
            AnpProfile cProfile = GetSelectedTag<AnpProfile>();
            if (cProfile == null)
                return;

            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpQuoteProfDlg(cProfile)) == DialogResult.OK)
                InitializeControl(cProfile.Handle, true);
        }

        private void m_MnuElProfileProj_Click(object sender, EventArgs e)
        {
            AnpProfile cProfile = GetSelectedTag<AnpProfile>();
            if (cProfile == null || !ConfirmDelete())
                return;

            AnpPromptMng.DeleteEntity(cProfile.PolylineProjId);
            InitializeControl(cProfile.Handle, true);
        }

        /// <summary>
        /// Sposta il disegno del profilo (il suo gruppo) dal punto di plottaggio a un punto scelto.
        /// </summary>
        private void m_mnuProfileMove_Click(object sender, EventArgs e)
        {
            AnpProfile cProfile = GetSelectedTag<AnpProfile>();
            if (cProfile == null)
                return;

            Point3d cFrom = cProfile.PlotPoint;
            if (cFrom == Point3d.Origin && AnpPromptMng.SelectPoint(out cFrom, "\n" + AnpCustomResource.msgDaPunto) != 0)
                return;
            if (AnpPromptMng.SelectPoint(out Point3d cTo, "\n" + AnpCustomResource.msgAPunto) != 0)
                return;

            if (!AnpGroupMng.GetGroupEnties(cProfile.GroupId, out List<ObjectId> cEntities))
                return;

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            foreach (ObjectId cId in cEntities)
            {
                AnpPromptMng.MoveEntity(cId, cFrom, cTo);
            }
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
            AnpPromptMng.Regen();
        }

        private void m_MnuProprProfile_Click(object sender, EventArgs e)
        {
            AnpProfile cProfile = GetSelectedTag<AnpProfile>();
            if (cProfile == null)
                return;

            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpProfileDlg(cProfile));
            InitializeControl(cProfile.Handle, true);
        }

        #endregion

        #region Google e catasto

        private void m_mnuGoogleInport_Click(object sender, EventArgs e)
        {
            GoogleImportPlugin();
        }

        private void m_mnuWmsCatasto_Click(object sender, EventArgs e)
        {
            Program.ShowCadastralSearchTools();
        }

        private void m_mnuWmsCatastoMappe_Click(object sender, EventArgs e)
        {
            if (Program.g_cMappingMngrDlg == null)
            {
                Program.g_cMappingMngrDlg = new Class.Mapping.AnMappingMngr();
            }
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(Program.g_cMappingMngrDlg);
        }

        #endregion

        #region Utility

        private void m_mnuLoadDwt_Click(object sender, EventArgs e)
        {
            if (!File.Exists(AnpCommon.DWTFilePath))
            {
                AnpPromptMng.WriteMessage("\n" + AnpCommon.DWTFilePath);
                return;
            }
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.Add(AnpCommon.DWTFilePath);
        }

        private void m_MnuUtDrawLine_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendToAcadCommand("_line ");
        }

        private void m_MnuUtDrawPoly_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendToAcadCommand("_pline ");
        }

        private void m_MnuUtDrawPoly3D_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendToAcadCommand("_3dpoly ");
        }

        private void m_MnuUtDrawPend_Click(object sender, EventArgs e)
        {
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpDrawPendenzeDlg());
        }

        // polilinea 3D con le pendenze: si disegna la 3D e si riportano le pendenze dei tratti
        private void m_MnuUtDrawPolyPend_Click(object sender, EventArgs e)
        {
            m_MnuUtDrawPend_Click(sender, e);
        }

        private void m_MnuUtDrawProgr_Click(object sender, EventArgs e)
        {
            AnpProgressiveMng.DrawProgressivaPolilinea();
        }

        private void m_MnuUtDeleteProgr_Click(object sender, EventArgs e)
        {
            AnpProgressiveMng.DeleteProgressive();
        }

        private void m_MnuUtDrawTrac_Click(object sender, EventArgs e)
        {
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpDrawTracciatoDlg());
        }

        private void m_MnuUtLayerOff_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendToAcadCommand("_layoff ");
        }

        private void m_MnuUtLayerOn_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendToAcadCommand("_layon ");
        }

        private void m_MnuUtlCongelaLyr_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendToAcadCommand("_layfrz ");
        }

        private void m_mnuUtilTraslaAsseZ_Click(object sender, EventArgs e)
        {
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpUtilTraslaAsseZDlg());
        }

        /// <summary>
        /// Area di una polilinea chiusa scelta, scritta sulla riga di comando.
        /// </summary>
        private void m_MnuUtAreaPol_Click(object sender, EventArgs e)
        {
            Entity cEntity;
            if (AnpPromptMng.SelectEntity(out cEntity, "LWPOLYLINE,POLYLINE", AnpCustomResource.msgSelPolyline, "") != 0)
                return;

            Curve cCurve = cEntity as Curve;
            if (cCurve == null)
                return;
            AnpPromptMng.WriteMessage("\nArea: " + cCurve.Area.ToString("0.000"));
        }

        /// <summary>
        /// Aree delle polilinee scelte, una per riga, e il totale.
        /// </summary>
        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            ObjectId[] cIds;
            if (AnpPromptMng.SelectEntities("LWPOLYLINE,POLYLINE", AnpCustomResource.msgSelPolylines, out cIds) != 0)
                return;

            double dTot = 0;
            int n = 0;
            foreach (ObjectId cId in cIds)
            {
                AnpPromptMng.GetEntityById(cId, out DBObject cObj);
                Curve cCurve = cObj as Curve;
                if (cCurve == null)
                    continue;
                n++;
                dTot += cCurve.Area;
                AnpPromptMng.WriteMessage("\n" + n.ToString() + ") Area: " + cCurve.Area.ToString("0.000"));
            }
            AnpPromptMng.WriteMessage("\nTot: " + dTot.ToString("0.000"));
        }

        /// <summary>
        /// Unisce i punti scelti che hanno la stessa quota in polilinee 3D, una per quota.
        /// </summary>
        private void m_mnuUtilUnionPoints_Click(object sender, EventArgs e)
        {
            ObjectId[] pointsIds;
            if (AnpPromptMng.SelectEntities("POINT", AnpCustomResource.msgSelectPoint, out pointsIds) != 0)
                return;

            Dictionary<double, List<Point3d>> cByQuota = new Dictionary<double, List<Point3d>>();
            foreach (ObjectId pointId in pointsIds)
            {
                AnpPromptMng.GetEntityById(pointId, out DBObject obj);
                DBPoint point = obj as DBPoint;
                if (point == null)
                    continue;
                double dQuota = Math.Round(point.Position.Z, 3);
                if (!cByQuota.ContainsKey(dQuota))
                    cByQuota[dQuota] = new List<Point3d>();
                cByQuota[dQuota].Add(point.Position);
            }

            foreach (List<Point3d> cPoints in cByQuota.Values)
            {
                if (cPoints.Count < 2)
                    continue;
                List<Point3d> points = cPoints;
                AnpPointsMng.OrderPoints(ref points);
                AnpPromptMng.DrawPolyline3D(points, "", false);
            }
        }

        /// <summary>
        /// Cancella le entità interne alla polilinea chiusa scelta.
        /// </summary>
        private void m_mnuModelHide_Click(object sender, EventArgs e)
        {
            Entity cEntity;
            if (AnpPromptMng.SelectEntity(out cEntity, "LWPOLYLINE,POLYLINE", AnpCustomResource.msgSelPolyline, "") != 0)
                return;

            Point3dCollection cPolygon = new Point3dCollection(AnpPolylineMng.GetPoints3DFromPolyline(cEntity.Id).ToArray());
            if (cPolygon.Count < 3)
                return;

            PromptSelectionResult cRes = Program.AnpDocument.ActiveEditor.SelectWindowPolygon(cPolygon);
            if (cRes.Status != PromptStatus.OK)
                return;

            ObjectId[] cIds = cRes.Value.GetObjectIds().Where(id => id != cEntity.Id).ToArray();
            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            AnpPromptMng.DeleteEntities(cIds);
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
        }

        #endregion
    }
}
