/*
 * Handles the palette tree's context-menu commands for point groups, profiles, surfaces and
 * volumes in the active AutoCAD drawing. Most handlers read the selected tree node's Tag as a
 * model object, pass it to the layer, prompt and point manager classes, and then redraw entities
 * or rebuild the tree with InitializeControl. ReloadGroupPoints is the shared step that rereads a
 * group's points from its layer, puts the group back into the document database's list by
 * ObjectId, and optionally redraws it. Both volume commands delete an error log, pick the first
 * free "Volume" name, show a dialog, and then show the log if it has content.
 * ProjectionPointsOnCLoud samples a user-drawn grid against a point cloud's XYZ export and inserts
 * plan points, optionally building a model and a surface from them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;

using System.ComponentModel;

using ZenriTra.Dialogs;
using ZenriTra.Dialogs.Superfici;
using ZenriTra.JigClasses;
using ZenriTra.Properties;

using AcadColor = Autodesk.AutoCAD.Interop.Common.AcadColor;
using ACAD_MOD_Image = Autodesk.AutoCAD.Interop.AcadObject;
using Exception = System.Exception;

namespace ZenriTra
{
    public partial class AnpPaletteMainUc : UserControl
    {

        /// <summary>
        /// Rereads every child group of the selected node. A single prompt decides for all children
        /// whether their entities are redrawn, and the tree is rebuilt at the end.
        /// </summary>
        private void rileggiGruppiDiPuntiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode oNode = m_TreeViewMenu.SelectedNode; 
            if (oNode == null)
                return;

            bool bRedraw = true;
            // Answering No still refreshes each group's point data but leaves the drawn entities
            // as they are.
            if (MessageBox.Show(Properties.AnpCustomResource.msgRedrawPoints, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                bRedraw = false;
            
            // Only the children are processed, not the selected node itself. A node with no
            // children skips the loop but still reaches InitializeControl.
            foreach (TreeNode oNd in oNode.Nodes)
            {
                AnpGroupPoints? cGrPoints = oNd.Tag as AnpGroupPoints;
                // ReloadGroupPoints changes the group object's Points and passes the same instance
                // back through the ref parameter.
                ReloadGroupPoints(ref cGrPoints, bRedraw);
                oNode.Tag = cGrPoints;
            }
            InitializeControl();
        }

        /// <summary>
        /// Reads the points from the layer named after the group and stores them on the group. It
        /// then puts the group into the document's GroupPointsList in place of the entry with the
        /// same ObjectId, lists any points whose Z is zero, and redraws when asked.
        /// </summary>
        private void ReloadGroupPoints(ref AnpGroupPoints? cGrPoints, bool bReDraw)
        {
            AnpPointsMng oMng = new AnpPointsMng();
            List<AnpPoint> newPoints;
            oMng.GetPointsFromLayer(cGrPoints.Name, out newPoints);

            cGrPoints.Points = newPoints;

            // The database's own list is used directly, so the assignment by index below changes
            // the stored list in place.
            List<AnpGroupPoints> cGrPtList = Program.AnpDocument.Database.GroupPointsList;
            for (int i = 0; i < cGrPtList.Count; i++)
            {
                AnpGroupPoints? cGp = cGrPtList[i];
                // The loop stops at the first entry whose ObjectId matches. If no entry matches,
                // the list is left unchanged.
                if (cGp != null && cGp.ObjectId == cGrPoints.ObjectId)
                {
                    cGrPtList[i] = cGrPoints;
                    break;
                }
            }
           

            #region VALORE Z  "0"
            List<string> lstNamePoints = new List<string>();
            foreach (AnpPoint cPoint in newPoints)
            {
                // The comparison is exact, so a point at Z 0.001 is not reported.
                if (cPoint.Z == 0)
                {
                    lstNamePoints.Add(cPoint.Name);
                }
            }

            if (lstNamePoints.Count > 0)
            {
                // The names are joined with commas, so points P1, P7 and P9 are shown as "(P1, P7,
                // P9)." after the resource message.
                string csValue = lstNamePoints[0];
                for (int i = 1; i < lstNamePoints.Count; i++)
                {
                    csValue += ", " + lstNamePoints[i];
                }
                MessageBox.Show(AnpCustomResource.msgFindPointsQZero + " (" + csValue + ")." , "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            #endregion

            if (bReDraw)
            {
                AnpPointsMng.ReDrawPoints(cGrPoints, newPoints);
            }

        }

        /// <summary>
        /// Moves the points the user selects from the group's layer onto a hidden companion layer,
        /// then reloads the group from its layer and redraws it.
        /// </summary>
        private void nascondiPuntiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode oNode = m_TreeViewMenu.SelectedNode;
            if (oNode == null)
                return;

            AnpGroupPoints? cGpoints = oNode.Tag as AnpGroupPoints;

            // The layer name is LayerPunti, an underscore and the group name in upper case, so a
            // group "Nord" uses LayerPunti + "_NORD".
            string csPtLayer = AnpCommon.LayerPunti + "_" + cGpoints.Name.ToUpper();
            
            ObjectId[] oIds;
            // The selection is filtered by this layer name and by the POINT entity type.
            AnpPromptMng.SelectEntities(csPtLayer, "POINT", AnpCustomResource.msgSelPoint, out oIds);

            ObjectId idLayer;
            string csHiddenLayerName = csPtLayer + AnpCustomResource.LayerHidden;
            // The hidden layer is the group layer name plus a resource suffix. It is created if
            // needed and then modified with true as the last argument. The restore handler passes
            // false before it moves points back and true again afterwards.
            AnpLayerMng.Create(csHiddenLayerName, true, null, true, out idLayer);
            AnpLayerMng.Modify(csHiddenLayerName, false, false, null, true);

            DBObject? oPoint;
            foreach (ObjectId oId in oIds)
            {
                AnpPromptMng.GetEntityById(oId, out oPoint);
                // The entity layer is upper-cased before the compare. Since csPtLayer is already
                // upper case, points whose layer differs only in case are moved too.
                if ((oPoint as Entity).Layer.ToUpper() == csPtLayer)
                {
                    AnpPromptMng.SetLayerEntity(oId, csHiddenLayerName);
                }
            }

            // Reloading rereads the group's points from its layer and redraws them, so the group
            // reflects the moved points.
            ReloadGroupPoints(ref cGpoints, true);
        }


        /// <summary>
        /// Reverses the hide command: points the user picks on the hidden layer go back to the
        /// group layer. The hidden layer is modified with false before the move and with true after
        /// it.
        /// </summary>
        private void ripristinaPuntiNascostiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode oNode = m_TreeViewMenu.SelectedNode;
            if (oNode == null)
                return;

            AnpGroupPoints? cGpoints = oNode.Tag as AnpGroupPoints;

            string csPtLayer = AnpCommon.LayerPunti + "_" + cGpoints.Name.ToUpper();
            string csPtHidden = csPtLayer + AnpCustomResource.LayerHidden;
            
            ObjectId idLayer;
            AnpLayerMng.Create(csPtHidden, true, null, true, out idLayer);
            AnpLayerMng.Modify(csPtHidden, false, false, null, false);

            ObjectId[] idPoints;
            // This selection is restricted only to POINT entities. The layer test in the loop
            // decides which of them are moved.
            AnpPromptMng.SelectEntities("POINT", AnpCustomResource.msgSelPointsToRecover, out idPoints);

            DBObject? oPoint;
            foreach (ObjectId oId in idPoints)
            {
                AnpPromptMng.GetEntityById(oId, out oPoint);
                // Unlike the hide handler, this compare is case-sensitive, so only points on a
                // layer named exactly csPtHidden move back.
                if ((oPoint as Entity).Layer == csPtHidden)
                {
                    AnpPromptMng.SetLayerEntity(oId, csPtLayer);
                }
            }

            AnpLayerMng.Modify(csPtHidden, false, false, null, true);

            ReloadGroupPoints(ref cGpoints, true);
        }

        /// <summary>
        /// Opens a modeless list of the selected group's points. Program.DlgPointsView has to hold
        /// an instance already, because Visible is read before anything is assigned here.
        /// </summary>
        private void ViewPoints()
        {
            
            TreeNode oNode = m_TreeViewMenu.SelectedNode; 
            if (oNode == null)
                return;

            AnpGroupPoints cGrPoints = oNode.Tag as AnpGroupPoints;

            if (!Program.DlgPointsView.Visible)
            {
                // A new dialog bound to the current group replaces the stored one each time the
                // previous one is not visible.
                Program.DlgPointsView = new AnpPointsViewDlg(cGrPoints);
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(Program.DlgPointsView);
            }
            else
                MessageBox.Show(AnpCustomResource.msgViewPointsListOpen);

        }

        /// <summary>
        /// Clears every layer returned for the group's "_CODICI" name prefix, except layers whose
        /// name starts with that prefix followed by "_N_". For group "A", a layer ending
        /// "_A_CODICI_N_1" is kept and one ending "_A_CODICI_X" is cleared.
        /// </summary>
        private void m_mnuPointsElCode_Click(object sender, EventArgs e)
        {
            TreeNode oNode = m_TreeViewMenu.SelectedNode; 
            if (oNode == null)
                return;

            AnpGroupPoints cGrPoints = oNode.Tag as AnpGroupPoints;

            string csPrefixLayerCodeName = AnpCommon.LayerPunti + "_" + cGrPoints.Name.ToUpper()+ "_CODICI";

            List<AnpLayer> cLyrs;
            AnpLayerMng.GetLayersFromName(csPrefixLayerCodeName, out cLyrs);
            foreach (AnpLayer item in cLyrs)
            {
                if (!item.Name.StartsWith(csPrefixLayerCodeName + "_N_"))
                    AnpLayerMng.Clear(item.Name, true);
            }
        }

        /// <summary>
        /// Isolates the layers of the objects the user selects. The first of those layers becomes
        /// current and every other layer is hidden, with the work grouped between undo marks so it
        /// undoes as one step.
        /// </summary>
        private void isolaLayersToolStripMenuItem_Click(object sender, EventArgs e) 
        {
            AcadDocument oAcadDoc = Program.AnpDocument.ActiveAcadDocument as AcadDocument;
            oAcadDoc.StartUndoMark();

            List<string> csLyrSelected;
            AnpLayerMng.GetLayersByEntities("", AnpCustomResource.lblSelectObjects, out csLyrSelected);

            List<AnpLayer> cLyrAll;
            // All layers are read before the empty-selection check. An empty selection returns
            // here.
            AnpLayerMng.GetAllLayers(out cLyrAll);

            if (csLyrSelected.Count == 0)
                return;

            // The first selected layer becomes current and its name is written to the command
            // line.
            AnpLayerMng.SetCurrentLayer(csLyrSelected[0]);
            AnpPromptMng.WriteMessage("\n");
            AnpPromptMng.WriteMessage("\nCurrent layer is:" + csLyrSelected[0]);
            

            foreach (AnpLayer oLayer in cLyrAll)
            {
                bool bFind = false;
                // Names are matched exactly and case-sensitively. The nested scan costs the number
                // of layers times the number of selected layers.
                foreach (string csLyr in csLyrSelected)
                {
                    if (csLyr == oLayer.Name)
                    {
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    AnpLayerMng.SetVisibility(oLayer.Name, false, false);
                }
            }


            // Closes the undo group started at the top, so the visibility changes undo together,
            // and regenerates the drawing.
            oAcadDoc.EndUndoMark();
            AnpPromptMng.Regen();
        }

        /// <summary>
        /// Removes the tree node only when the profile delete dialog returns OK. The Tag is cast
        /// with as, so a node that is not a profile passes null to the dialog.
        /// </summary>
        private void m_MnuElProfile_Click(object sender, EventArgs e)
        {
            TreeNode oNode = m_TreeViewMenu.SelectedNode;
            if (oNode == null)
                return;

            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpProfileDeleteDlg(oNode.Tag as AnpProfile)) == DialogResult.OK)
                m_TreeViewMenu.SelectedNode.Remove();
        }
        
        /// <summary>
        /// Loads the point groups and warns if there are none. It then proposes an unused group
        /// name, lets the user choose source and target groups, and opens the roto-translation
        /// dialog modelessly, owned by the AutoCAD main window.
        /// </summary>
        private void m_mnuPuntiRotoTrasl_Click(object sender, EventArgs e)
        {
            List<AnpGroupPoints> groupPointsLst;
            Program.AnpDocument.Database.LoadGroupsPointsFromDb(out groupPointsLst);

            if (groupPointsLst.Count < 1)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgAttNoGrPuntiTrovato);
                return;
            }

            // The name search starts at Count + 1 and goes up until the name is free. With 3
            // groups and lblGroupPoints+"4" already taken, it tries 4, then 5, and stops at 5 if
            // that is free.
            int idx = groupPointsLst.Count;
            do
            {
                idx++;
            } while (ExistGroupPoints(AnpCustomResource.lblGroupPoints + idx.ToString(),groupPointsLst));

            AnpPointsSelGroupsRotoDlg oGroupsRotoTransl = new AnpPointsSelGroupsRotoDlg(AnpCustomResource.lblGroupPoints + idx.ToString(), groupPointsLst, false);  
            DialogResult result = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(oGroupsRotoTransl);
             
            // Any result other than Cancel continues.
            if (result != DialogResult.Cancel)
            {
                // The source point list goes into a local variable so that it can be passed by ref
                // to the roto-translation dialog's constructor.
                var pointsFromList = oGroupsRotoTransl.m_cPointsFromList;
                
                AnpPointsRotraslateDlg dlgRotoTransl = new AnpPointsRotraslateDlg(oGroupsRotoTransl.m_csGroupName,oGroupsRotoTransl.m_cGrPointsFrom, oGroupsRotoTransl.m_cGrPointsTo, ref pointsFromList, oGroupsRotoTransl.m_cPointsToList);

                // The WindowWrapper is built from the AutoCAD application's HWND, which makes the
                // main AutoCAD window the owner of the modeless dialog.
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(new WindowWrapper((IntPtr)
                                                         (((IAcadApplication)(Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication as AcadApplication)).HWND)), dlgRotoTransl);
            }
        }

        /// <summary>
        /// Opens the DSM surface dialog on a new surface that gets a generated name.
        /// </summary>
        private void m_mnuSurfaceDsm_Click(object sender, EventArgs e)
        {
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSurfaceDsmDlg(new AnpSurface {Name = AnpSurface.CreateName()}, true, false));
        }

        /// <summary>
        /// Gathers the raster images in the drawing and builds a surface from them at a fixed
        /// interval of 100. Both a false result and an exception write the same command-line
        /// message, and the exception's details are not kept.
        /// </summary>
        private void DoSurfaceFromDSM()
        {
            try
            {
                List<Autodesk.AutoCAD.DatabaseServices.RasterImage> dsmLyersList = AnpUtil.GetListImageInDrawing(false);
                double oInterval = 100;

                bool result = AnpSurfacesMng.CreateSurfaceFromDsmList(dsmLyersList, oInterval);
                
                if (!result)
                {
                    AnpPromptMng.WriteMessage("Error creating sourface from DSM/DTM");
                }
            }
            catch (Exception)
            {
                AnpPromptMng.WriteMessage("Error creating sourface from DSM/DTM");
            }
        }

        /// <summary>
        /// With no models in the database, the user is asked whether to create one. No stops here,
        /// and Yes stops if CreateModel fails. Otherwise the contour dialog opens with a null
        /// argument.
        /// </summary>
        private void m_mnuCurvrLivTot_Click(object sender, EventArgs e)
        {
            List<AnpModel> modelList;
            Program.AnpDocument.Database.LoadModelsFromDb(out modelList);

            if (modelList.Count == 0)
            {
                DialogResult result = MessageBox.Show(AnpCustomResource.msgNoModelCreate, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (result == DialogResult.No) { return; }
                if (!CreateModel()) { return; }
            }

            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSurfaceCurveLivDlg(null));
        }

        /// <summary>
        /// Opens the text-check dialog for the selected point group.
        /// </summary>
        private void m_mnuPointsCheckText_Click(object sender, EventArgs e)
        {
            TreeNode oNode = m_TreeViewMenu.SelectedNode;
            if (oNode == null)
                return;

            AnpGroupPoints cGrPoints = oNode.Tag as AnpGroupPoints;

            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpPointsCheckTextDlg(cGrPoints));
        }

        /// <summary>
        /// Selects the profile polyline and zooms to the window spanned by its first and last
        /// vertex. A polyline with fewer than two points does nothing.
        /// </summary>
        private void m_mnuProfileZoom_Click(object sender, EventArgs e)
        {
            TreeNode oNode = m_TreeViewMenu.SelectedNode;
            if (oNode == null)
                return;

            AnpProfile cObj = oNode.Tag as AnpProfile;
            // This Origin value is always overwritten by the first vertex before it is used.
            Point3d p1 = Point3d.Origin;

            List<Point3d> points = AnpPolylineMng.GetPoints3DFromPolyline(cObj.PolylineId);
            if (points.Count < 2)
            {
                return;
            }

            p1 = points[0];
            Point3d p2 = points[points.Count - 1];

            AnpPromptMng.SetImpliedSelection(cObj.PolylineId);
            AnpPromptMng.ZoomWindow(p1, p2);
            AnpPromptMng.Regen();
        }

        /// <summary>
        /// Clears the group's "_NOMI" layer, built from LayerPunti, an underscore and the
        /// upper-case group name.
        /// </summary>
        private void m_mnuDeletePointsName_Click(object sender, EventArgs e)
        {
            TreeNode oNode = m_TreeViewMenu.SelectedNode; 
            if (oNode == null)
                return;

            AnpGroupPoints cGrPoints = oNode.Tag as AnpGroupPoints;
            AnpLayerMng.Clear(AnpCommon.LayerPunti + "_" + cGrPoints.Name.ToUpper() + "_NOMI", true);
        }

        /// <summary>
        /// Shifts the Z of every point in the group by a value the user enters. A point at Z 10
        /// with a value of 1.5 ends at 11.5. Any non-zero return from the prompt, such as a cancel,
        /// ends the command.
        /// </summary>
        private void m_mnuPointstraslZ_Click(object sender, EventArgs e)
        {
            TreeNode oNode = m_TreeViewMenu.SelectedNode; ;
            if (oNode == null)
                return;

            double value;
            if (AnpPromptMng.GetValue(0, out value, AnpCustomResource.msgValueDiffQuta) != 0 )
                return;

            AnpGroupPoints cGrPoints = oNode.Tag as AnpGroupPoints;
            List<AnpPoint> cPtList = cGrPoints.Points;
            // When the group has no cached points, they are read from the group's layer instead,
            // and that list is the one shifted and stored.
            if (cGrPoints.Points == null || cGrPoints.Points.Count == 0)
            {
                AnpPointsMng oMng = new AnpPointsMng();
                oMng.GetPointsFromLayer(cGrPoints.Name, out cPtList);
            }

            for (int i = 0; i < cPtList.Count; i++)
            {
                AnpPoint oPoint = cPtList[i];
                Point3d sPoint = new Point3d(oPoint.Point.X, oPoint.Point.Y, oPoint.Point.Z + value);
                oPoint.Point = sPoint;
                // Writing the element back keeps the list correct whether AnpPoint is a class or a
                // struct.
                cPtList[i] = oPoint;
            }
 
            // The shifted list is stored on the group and on the node's Tag before redrawing, so
            // later commands see the new heights.
            cGrPoints.Points = cPtList;
            oNode.Tag = cGrPoints;
            AnpPointsMng.ReDrawPoints(cGrPoints, cPtList);
            
            MessageBox.Show(AnpCustomResource.msgExecSuccess);

        }

        /// <summary>
        /// Computes a convex hull of the group's points, read from the layer when the group holds
        /// none. The points are converted to Point3d before the hull is run.
        /// </summary>
        private void m_mnuContextHull_Click(object sender, EventArgs e)
        {
            TreeNode oNode = m_TreeViewMenu.SelectedNode;
            if (oNode == null)
                return;

            AnpGroupPoints cGrPoints = oNode.Tag as AnpGroupPoints;
            
            List<AnpPoint> cPtList = cGrPoints.Points;
            if (cGrPoints.Points == null || cGrPoints.Points.Count == 0)
            {
                AnpPointsMng oMng = new AnpPointsMng();
                oMng.GetPointsFromLayer(cGrPoints.Name, out cPtList);
            }

            List<Point3d> lst;
            AnpUtil.GetPoints(cPtList, out lst);
            AnpPointsMng oPointMng = new AnpPointsMng();
            oPointMng.convexHull(lst);
        }

        /// <summary>
        /// Runs the model-to-model volume command. It needs a saved drawing and at least two
        /// models. It clears the error log, proposes an unused volume name, shows the volume
        /// dialog, rebuilds the tree, and offers the log if errors were written.
        /// </summary>
        public void CalcolaVolumi()
        {
            if (!AnpPromptMng.IsDocSaved())
            {
                MessageBox.Show("Prima di procedere al calcolo dei volumi, salva il file.");
                // This is the only exit in the method that hides the progress bar.
                Program.AnpProgressBar.Hide();
                return;
            }


            List<AnpModel> modelList;
            Program.AnpDocument.Database.LoadModelsFromDb(out modelList);
            
            // One model or none is not enough, because this calculation compares models.
            if (modelList.Count <= 1)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgAtt2ModRich);
                return;
            }

            // The log is deleted before the dialog runs, so any content read afterwards comes from
            // this run.
            string LOG_ERR_PATH = AnpCommon.ReportTrianglesErrorPath + @"\" + "log_err_volumi.txt";
            
            // remove log file report if exist
            if (System.IO.File.Exists(LOG_ERR_PATH))
            {
                System.IO.File.Delete(LOG_ERR_PATH);
            }

            List<AnpVolumeModel> volumesList;
            Program.AnpDocument.Database.LoadVolumiFromDb(out volumesList);
            
            // The name search starts at Count + 1. With Volume1 to Volume3 stored, it tries
            // Volume4 first and keeps counting while a name exists.
            int i = volumesList.Count;
            do
            {
                i++;
            } while (ExistVolume("Volume" + i.ToString(), volumesList));

            DialogResult result = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSpPrintModelsVolDlg(new AnpVolumeModel("Volume" + i.ToString()), ""));
            // Cancel ends the command before the tree rebuild and before the log check.
            if (result == DialogResult.Cancel )
            {
                return;
            }
            InitializeControl();

            if (!System.IO.File.Exists(LOG_ERR_PATH))
                return;

            // The whole log is read into memory, and the reader is closed explicitly.
            StreamReader stReader = new StreamReader(LOG_ERR_PATH);
            string content = stReader.ReadToEnd();
            stReader.Close();

            // The report dialog opens only when the log has text and the g_ReportErrori setting is
            // on.
            if (!string.IsNullOrEmpty(content) && Settings.Default.g_ReportErrori)
            {
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(new AnpSurfaceReportErrDlg("log_err_volumi.txt"));
            }
        }

        private void m_mnuVolModels_Click(object sender, EventArgs e)
        {
            CalcolaVolumi();

        }

        /// <summary>
        /// Runs the plane volume command with the same log, naming, dialog and report steps as
        /// CalcolaVolumi. It has no saved-drawing check and needs only one model, creating one if
        /// none exists.
        /// </summary>
        private void calcolaVolumiPianoOToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<AnpModel> modelList;
            Program.AnpDocument.Database.LoadModelsFromDb(out modelList);
            // Only zero models triggers CreateModel. One model is enough here.
            if (modelList.Count == 0)
            {
                if (!CreateModel())
                {
                    return;
                }
            }



            string LOG_ERR_PATH = AnpCommon.ReportTrianglesErrorPath + @"\" + "log_err_volumi.txt";
            // remove log file report if exist
            if (System.IO.File.Exists(LOG_ERR_PATH))
            {
                System.IO.File.Delete(LOG_ERR_PATH);
            }


            List<AnpVolumeModel> volumesList;
            Program.AnpDocument.Database.LoadVolumiFromDb(out volumesList);
            
            int i = volumesList.Count;
            do
            {
                i++;
            } while (ExistVolume("Volume" + i.ToString(), volumesList));


            DialogResult result = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSpVolumiHorizDlg(new AnpVolumeModel("Volume" + i.ToString())));
            if (result == DialogResult.Cancel)
            {
                return;
            }

            InitializeControl();

            if (!System.IO.File.Exists(LOG_ERR_PATH))
                return;

            StreamReader stReader = new StreamReader(LOG_ERR_PATH);
            string content = stReader.ReadToEnd();
            stReader.Close();

            if (!string.IsNullOrEmpty(content) && Settings.Default.g_ReportErrori)
            {
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(new AnpSurfaceReportErrDlg("log_err_volumi.txt"));
            }
        }

        /// <summary>
        /// Needs at least one stored profile. It then opens the profile surface-projection dialog
        /// with a null argument and rebuilds the tree.
        /// </summary>
        private void m_mnuCreaSurfFromProfile_Click(object sender, EventArgs e)
        {
            List<AnpProfile> cProfileLst;
            Program.AnpDocument.Database.LoadProfilesFromDb(out cProfileLst);
            if (cProfileLst.Count == 0 )
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgAttNoProfTrov);
                return;
            }
 
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpSpDrawProfileSurfProjDlg(null));
            InitializeControl();

        }

        /// <summary>
        /// Reads the minimum distance and the X and Y sampling steps from the dialog and runs the
        /// cloud projection. The returned status is discarded, so a failure is recorded only in
        /// GetError.
        /// </summary>
        private void m_mnuCreaSurfFromCloud_Click(object sender, EventArgs e)
        {
            AnpSurfacePlaneOnCloud oDlg = new AnpSurfacePlaneOnCloud();

            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(oDlg);

            // DialogResult is read from the dialog object after the modal call has returned.
            if (oDlg.DialogResult == DialogResult.OK)
            {
                // The dialog's numeric Values are converted to double for the projection.
                double distMin = Convert.ToDouble(oDlg.m_cDistMin.Value);
                double xsample = Convert.ToDouble(oDlg.m_NumSampleX.Value);
                double YSample = Convert.ToDouble(oDlg.m_NumSampleY.Value);
                bool bTriangulate = oDlg.m_ckTriangulate.Checked;


                ProjectionPointsOnCLoud(distMin, xsample, YSample, bTriangulate);
            }
        }

        /// <summary>
        /// The user picks a point cloud and drags a rectangle. The cloud's XYZ export is read and a
        /// grid over the rectangle is built. Each grid point takes the Z of a nearby cloud point
        /// within dDistMin. The resulting points go onto the ANP_CLOUD_PLAN_POINTS layer, and
        /// optionally a model and surface are created. It returns Ok or Error, with the message in
        /// GetError.
        /// </summary>
        private AnpCommon.Status ProjectionPointsOnCLoud(double dDistMin, double dXSample, double dYSample, bool bTriangulate)
        {
            // GetError is cleared first, so after the call it holds only this run's message.
            GetError = string.Empty;

            Transaction? tr = null;

            string ActiveLayerName = "ANP_CLOUD_PLAN_POINTS";

            try
            {
                string csOldCloud = string.Empty;
                ObjectId idCloud;
                if (!AnpCloudPointsMng.GetCloudPointsEx(out idCloud))
                    throw new Exception("Error on select Point Cloud");

                string sLayer = string.Empty;
                if (!AnpLayerMng.GetLayerByEntity(idCloud, out sLayer) || string.IsNullOrEmpty(sLayer))
                    throw new Exception("Error on retrive Poin Cloud layer");

                // The cloud's layer is set to 80 transparency for the rectangle jig and back to 0
                // after it. A failed step throws and ends in Error.
                if (!AnpLayerMng.SetLayerTransparency(sLayer, 80))
                    throw new Exception("Error on set Transparency Poin Cloud layer");

                if (!AnJigRectangle.JiggerRectangleDraw_Method())
                    throw new Exception("Error on drawing Area");

                if (!AnpLayerMng.SetLayerTransparency(sLayer, 0))
                    throw new Exception("Error on remove Transparency Poin Cloud layer");

                // The progress bar counts main stages on a range from 0 to 7.
                Program.AnpProgressBar = new AnpProgressBar("Area creation", "Area creation in progress", true, 0, 7);
                Program.AnpProgressBar.DoShow(Program.MainPalette);


                // When the drawing holds more than one cloud, the palette is hidden and the user
                // must pick a cloud again, which replaces idCloud.
                if (AnpCloudPointsMng.CountCloudPoints(out idCloud) > 1)
                {
                    this.Hide();
                    AnpPromptMng.SetFocusToActiveDocument();
                    if (!AnpCloudPointsMng.GetCloudPoints(out idCloud))
                    {
                        throw new Exception("Please select a cloud entity!");
                    }
                }

                AnpCloudPointsMng.GetFileName(idCloud, out csOldCloud);
                if (string.IsNullOrEmpty(csOldCloud))
                    throw new Exception("First select point cloud!");

                // The XYZ file sits beside the cloud file with its extension changed, so
                // "site.rcp" gives "site.xyz".
                string csXYZPath = System.IO.Path.ChangeExtension(csOldCloud, "xyz"); ;
                if (!File.Exists(csXYZPath ))
                {
                    // The export runs only when the .xyz file is missing. An existing file is read
                    // as it is.
                    AnpCloudPointsMng.CloudAddId(idCloud.OldIdPtr, 0);

                    if (AnpCloudPointsMng.CloudExportXYZ(csXYZPath, true) != 0)
                    {
                        throw new Exception("Error creating " + csXYZPath);
                    }
                }

                Program.ProgressBarChanged2("Reading point cloud", false, 1);
                m_cPt3D = new List<Point3d>();
                double X = 0;
                double Y = 0;
                double Z = 0;
                
                foreach (var xyzString in File.ReadLines(csXYZPath))
                {
                    string[] xyz = xyzString.Split('\t');
                    if (xyz.Length >= 3)
                    {
                        X = Convert.ToDouble(xyz[0]);
                        Y = Convert.ToDouble(xyz[1]);
                        Z = Convert.ToDouble(xyz[2]);
                        m_cPt3D.Add(new Point3d(X, Y, Z));
                    }
                }
                Program.ProgressBarChanged2("End reading Point cloud", false, 2);
                // Min and Max throw on an empty list. An XYZ file with no valid lines therefore
                // falls into the catch block and returns Error.
                double minX = m_cPt3D.Min(p => p.X);
                double minY = m_cPt3D.Min(p => p.Y);
                double maxX = m_cPt3D.Max(p => p.X);
                double maxY = m_cPt3D.Max(p => p.Y);

                Program.ProgressBarChanged2("Ordering point", false, 3);
                // The cloud points are sorted by X and then by Y.
                m_cPt3D = m_cPt3D.OrderBy(o => o.X).ThenBy(o => o.Y).ToList();

                // The cloud file name is kept in the m_csOldCloud field.
                m_csOldCloud = csOldCloud;

                Matrix3d ucs = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;
                // Grid points and cloud points are both transformed by the inverse of the current
                // UCS matrix, so the nearest search runs in one frame. Each result is transformed
                // back by the UCS matrix before it is inserted.
                Matrix3d wcsFromUcs = ucs.Inverse();


                // GridCalculate fills this collection with sample points over the jig rectangle,
                // stepping by dXSample and dYSample. A non-Ok status throws.
                Point3dCollection areaPoints = new Point3dCollection();

                //creo i punti da analizzare
                #region SAMPLE MATRIX

                if (AnJigRectangle.GridCalculate(dXSample, dYSample, out areaPoints) != AnpCommon.Status.Ok)
                    throw new Exception("Error on Area calculate");
                #endregion

                Point3dCollection wcsAreaPoints = new Point3dCollection();

                foreach (Point3d item in areaPoints)
                {
                    Point3d point = item.TransformBy(wcsFromUcs);
                    wcsAreaPoints.Add(point);
                }


                Program.AnpProgressBar.SetProgressBarPrincValue(2);
                Program.ProgressBarChanged2("Reading Area points...", false, 100);

                List<Point3d> lstN = new List<Point3d>();
                Extents3d ext = new Extents3d();
                foreach (Point3d item in m_cPt3D)
                {
                    Point3d ptn = item.TransformBy(wcsFromUcs);
                    lstN.Add(ptn);
                    ext.AddPoint(ptn);
                }


                Program.AnpProgressBar.SetProgressBarPrincValue(1);
                Program.ProgressBarChanged2("Reading cloud points...", false, 100);

 
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;
                // The document is locked because entities are added from a palette handler rather
                // than from a command.
                using (doc.LockDocument())
                using (tr = db.TransactionManager.StartTransaction())
                {
                    Point3d cpt =  Point3d.Origin; 
                    int c = 0;
                    List<Point3d> PtList = new List<Point3d>();
 
                    Program.ProgressBarChanged2("Search Cloud nearest Points[" + wcsAreaPoints.Count.ToString() + "]", true, wcsAreaPoints.Count);
 
                    foreach (Point3d tPoint in wcsAreaPoints)
                    {
                        // For each grid point, the nearest cloud point within dDistMin gives the
                        // Z. Grid (10,20) with a cloud match at (10.3,19.8,105.2) yields
                        // (10,20,105.2). Grid points with no match within range produce nothing.
                        if (AnpUtil.PointCloudGetNearestPoint(lstN, tPoint, dDistMin, ref cpt))
                        {
                            Point3d mySolution = new Point3d(tPoint.X, tPoint.Y, cpt.Z);
                            PtList.Add(mySolution.TransformBy(ucs));

                        }
                        // The counter c drives the secondary progress bar, which was set up with
                        // the grid point count as its range.
                        Program.ProgressBarChanged2("Search Cloud nearest Points...", false, c);
                        
                        c++;
                    }

                    // If no grid point found a cloud point, nothing is drawn and the method
                    // returns Error.
                    if (PtList.Count <= 0)
                        throw new Exception("Error, inconsistents surface points");

                    Program.AnpProgressBar.SetProgressBarPrincValue(3);
                    Program.ProgressBarChanged2("Search Cloud nearest Points..", false, 100);

                    Program.ProgressBarChanged2("Drawing paln Points...", false, 0);

                    Point3dCollection lstPc3d = new Point3dCollection(PtList.ToArray());
                    #region LAYER
                    AnpLayer? layer;
                    // An existing ANP_CLOUD_PLAN_POINTS layer is reused. Otherwise the layer is
                    // created and then looked up again by its ObjectId.
                    if (!AnpLayerMng.GetLayerFromName(ActiveLayerName, out layer) || layer == null )
                    {
                        if (!AnpLayerMng.Create(ActiveLayerName, true, null, false, out ObjectId idLayer))
                            throw new Exception("Error on create layer");

                        if (!AnpLayerMng.GetLayerFromObjectId(idLayer, out layer))
                            throw new Exception("Error on get layer");
                    }

                    if (layer == null)
                        throw new Exception("Error. Inconsistent layer");

                    AnpLayerMng.SetCurrentLayer(ActiveLayerName);
                    #endregion

                    AnpPromptMng.InsertPointsEx(layer.Name, lstPc3d,null);
                    // The transaction is committed once the points are inserted.
                    tr.Commit();

                    Program.AnpProgressBar.SetProgressBarPrincValue(4);
                    Program.ProgressBarChanged2("Drawing paln Points...", false, 100);
                     
                    // For triangulation, the progress bar is closed before the modal dialogs. A
                    // model is created from the single plan layer and must return a positive
                    // handle. The surface dialog is then opened on it.
                    if (bTriangulate == true)
                    {
                        Program.AnpProgressBar.Close();

                        List<AnpLayer> cLayerList = new List<AnpLayer>();
                        cLayerList.Add(layer);

                        long lHandle = 0;
                        if (!AnpModelMng.CreateModel(ActiveLayerName,cLayerList, out lHandle) || lHandle <= 0)
                            throw new Exception("Error on create Plan Model");

                       AnpSurface oSurface = new AnpSurface();
                        oSurface.Name = "Surface Cloud Plan";
                        oSurface.ModelHandle = lHandle;

                        AnpSurfaceDlg oSurfDlg = new AnpSurfaceDlg(ref oSurface, false);
                        if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle, oSurfDlg , false) == DialogResult.Cancel)
                        {

                            // Returning inside try still runs the finally block, so the
                            // transaction is disposed and the progress bar is closed.
                            return AnpCommon.Status.Ok;
                        }

                        AnpPromptMng.Regen();
                    }

 
                }
 
            }
            catch (Exception ex)
            {
                GetError = ex.Message;
                return AnpCommon.Status.Error;
            }
            finally
            {
                // The using block already disposes the transaction on a normal exit. The
                // IsDisposed check avoids disposing it twice when the finally block runs.
                if (tr != null && !tr.IsDisposed)
                    tr.Dispose();

                // The progress bar is closed on every exit, including after it was already closed
                // for triangulation.
                Program.AnpProgressBar.Close();
            }

            return AnpCommon.Status.Ok;
        }

    }
}
