/*
 * Handles the menu commands of a palette user control hosted in AutoCAD. Most handlers act on the
 * node selected in m_TreeViewMenu, whose Tag carries the surface, profile or AnpSpianamento to
 * work on. Others ask for a model through a modal dialog. Each handler collects any further input
 * with AnpPromptMng prompts and hands the real work to manager classes such as AnpSurfacesMng,
 * AnpTerrainMng and AnpPolylineMng. Several handlers group their drawing edits between
 * StartUndoMark and EndUndoMark, and some call InitializeControl or InitializeProfilesNode
 * afterwards to rebuild the tree. A helper at the end scans text lines starting with "v" to
 * compute a coordinate bounding box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows;


using System.Windows.Input;
using System.IO;

using Autodesk.AutoCAD.PointClouds;
using SharpKml.Dom;
using SharpKml.Engine;
using Autodesk.AutoCAD.EditorInput;



namespace ZenriTra
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public partial class AnpPaletteMainUc : UserControl
    {
        

        #region Menu agganci Disegnato - testo

        /// <summary>
        /// Works only when the selected node's Tag is an AnpSurface. The owning model is looked up
        /// from the surface's ModelHandle and passed, together with the surface name, to
        /// AnpSurfacesMng.InsertVincolo.
        /// </summary>
        private void inserisciVincoloToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode oSelNode = m_TreeViewMenu.SelectedNode;
            if (oSelNode is null)
            {
                return;
            }

            AnpSurface oCurrentSurface = oSelNode.Tag as AnpSurface;
            if (oCurrentSurface is null)
            {
                return;
            }

            AnpModel modelOfSurface;
            Program.AnpDocument.Database.GetModel(oCurrentSurface.ModelHandle, out modelOfSurface);

            AnpSurfacesMng.InsertVincolo(oCurrentSurface.Name, modelOfSurface);
        }

        /// <summary>
        /// AutoCAD's Application.ShowModalDialog shows the dialog modal to the AutoCAD main window.
        /// Its DialogResult is not read, so whatever the command does happens inside the dialog.
        /// </summary>
        private void disegnaPuntiIntersezCurveLivContornoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Mostra la finestra
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpIntModelCurvePolylineDlg());
            return;
        }

        private void m_mnuDeleteTriangles_Click(object sender, EventArgs e)
        {
            TreeNode oSelNode = m_TreeViewMenu.SelectedNode;
            if (oSelNode is null)
            {
                return;
            }
            AnpSurface oSurf = oSelNode.Tag as AnpSurface;
           

            // The triangles are removed by clearing the surface's LayerName through
            // AnpLayerMng.Clear. Regen then refreshes the viewport so the erased entities
            // disappear.
            AnpLayerMng.Clear(oSurf.LayerName, true);
            // Ridisegno area autocad
            AnpPromptMng.Regen();
        }

        private void m_mnuDelSurfaceVincoli_Click(object sender, EventArgs e)
        {
            TreeNode oSelNode = m_TreeViewMenu.SelectedNode;
            if (oSelNode is null)
            {
                return;
            }

            AnpSurface oSurfGenerate = oSelNode.Tag as AnpSurface;
            if (oSurfGenerate is null)
            {
                return;
            }

            // Comunico per sicurezza
            DialogResult dlgRes = MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgSureDelAllVincles, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // Only No aborts; the box offers just Yes and No, so any other answer goes on to the
            // deletion.
            if (dlgRes == DialogResult.No) // Se ho premuto NO
            {
                return;
            }

            // The wait cursor stays up while DeleteVinclesSurface runs, and the arrow cursor is
            // set back once it returns.
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            AnpSurfacesMng.DeleteVinclesSurface(oSurfGenerate);

            this.Cursor = System.Windows.Forms.Cursors.Arrow;
        }
        /// <summary>
        /// Uses the same confirm-then-run pattern as the constraint removal above, here passing the
        /// selected surface to AnpSurfacesMng.DeletePointsSurface.
        /// </summary>
        private void m_mnuDeleteSurfacePoints_Click(object sender, EventArgs e)
        {
            TreeNode oSelNode = m_TreeViewMenu.SelectedNode;
            if (oSelNode is null)
            {
                return;
            }

            AnpSurface oSurf = oSelNode.Tag as AnpSurface;
            if (oSurf is null)
            {
                return;
            }

            // Comunico per sicurezza
            DialogResult dlgRes = MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgSureDelAllpoints, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dlgRes == DialogResult.No) // Se ho premuto NO
            {
                return;
            }

            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            AnpSurfacesMng.DeletePointsSurface(oSurf);
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
        }

        private void m_mnuDelPointsOnBorder_Click(object sender, EventArgs e)
        {
            TreeNode oSelNode = m_TreeViewMenu.SelectedNode;
            if (oSelNode is null)
            {
                return;
            }

            AnpSurface oSurf = oSelNode.Tag as AnpSurface;
            if (oSurf is null)
            {
                return;
            }

            // Runs without a confirmation box. A false return from DeletePointsSurfaceOnBorder is
            // reported with the msgPolyContNotFind resource text before the cursor is restored.
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            if (!AnpSurfacesMng.DeletePointsSurfaceOnBorder(oSurf))
            {
                MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgPolyContNotFind);
            }
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
        }
        private void m_mnuVerifyVincles_Click(object sender, EventArgs e)
        {
            TreeNode oSelNode = m_TreeViewMenu.SelectedNode;
            if (oSelNode is null)
            {
                return;
            }

            AnpSurface oSurf = oSelNode.Tag as AnpSurface;
            if (oSurf is null)
            {
                return;
            }

            // Nothing is shown by this handler itself, so any result reporting is left to
            // VerifyVinclesSurface.
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            AnpSurfacesMng.VerifyVinclesSurface(oSurf);
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
        }

        private void m_mnuSpCreaSurface_Click(object sender, EventArgs e)
        {
            TreeNode oSelNode = m_TreeViewMenu.SelectedNode;
            if (oSelNode is null)
            {
                return;
            }

            AnpSpianamento oCurrentSp = oSelNode.Tag as AnpSpianamento;

            // The AnpSpianamento's border polyline must still resolve to a drawing object. If the
            // lookup by PolyBorderId fails, a warning is shown and no surface is built.
            DBObject oEnt;
            if (!AnpPromptMng.GetEntityById(oCurrentSp.PolyBorderId, out oEnt))
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgPoly3dNotFound);
                return;
            }

            // A fresh AnpTerrainMng builds the surface from the AnpSpianamento, and the full tree
            // rebuild that follows lists it.
            AnpTerrainMng oTerrainMng = new AnpTerrainMng();
            oTerrainMng.CreaSurfaceFromSpianamento(oCurrentSp);

            // Aggiorno il colore dell'oggetto superficie nell'albero
            this.InitializeControl();
        }


        #endregion



        #region Menu quote
        /// <summary>
        /// Applies one text height to every DBText and MText collected from the model chosen in
        /// AnpModelSelDlg. Cancelling the dialog leaves all texts untouched.
        /// </summary>
        private void m_mnuQuoteMng_Click(object sender, EventArgs e)
        {
            AnpModelSelDlg oSelDlg = new AnpModelSelDlg();
            DialogResult result = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(oSelDlg);
            if (result == DialogResult.Cancel)
            {
                return;
            }
            AnpModel oModel = oSelDlg.ModelSel;

            double dHeight = 0.0;
            // The prompt offers 1.0 as its default. Only a return code above 1 stops, so codes 0
            // and 1 both continue with dHeight as filled in by GetValue.
            if (AnpPromptMng.GetValue(1.0,out dHeight, ZenriTra.Properties.AnpCustomResource.msgInsertHText) > 1)
            {
                return;
            }

            List<DBText> lTexts;
            List<MText> lMTexts;
            AnpModelMng.GetTextsFromModel(oModel, out lTexts, out lMTexts);
            foreach (DBText oText in lTexts)
            {
                AnpPromptMng.SetTextHeight(oText.ObjectId, dHeight);
            }
            foreach (MText oText in lMTexts)
            {
                AnpPromptMng.SetTextHeight(oText.ObjectId, dHeight);
            }
        }
        #endregion



        #region Menu polylinee profili

        // Crea poligoni da cerchio
        private void m_mnuCreaPolygonFromCircle_Click(object sender, EventArgs e)
        {
            // dNumSides keeps the last answer across loop passes, so each new circle offers the
            // previous side count as its default, starting at 10. The loop ends only when
            // selection returns a code above 0, the entity is not a Circle, or the count is 2 or
            // less.
            double dNumSides = 10;
            while(true)
            {
                Entity oEnt;
                int rit = AnpPromptMng.SelectEntity(out oEnt, "CIRCLE", ZenriTra.Properties.AnpCustomResource.msgSelCircle);
                if (rit > 0)
                {
                    return;
                }
                Circle oCircle = oEnt as Circle;
                if (oCircle == null)
                {
                    return;
                }

                AnpPromptMng.GetValue(dNumSides, out dNumSides, ZenriTra.Properties.AnpCustomResource.msgInsNumSide);
                if (dNumSides <= 2.0)
                {
                    return;
                }

                // The side count is truncated to int, so an answer of 7.9 gives a 7-sided polygon.
                // It is built from the circle's centre and radius and drawn on the circle's layer.
                AnpPromptMng.DrawPolyline(AnpUtil.GetPolygonRegular((int)dNumSides, oCircle.Center, oCircle.Radius, 1), oCircle.Layer, false);
            }
        }
        private void m_mnuInsOtherPolyProj_Click(object sender, EventArgs e)
        {
            TreeNode oSelNode = m_TreeViewMenu.SelectedNode;
            if (oSelNode is null)
            {
                return;
            }

            AnpProfile oProf = oSelNode.Tag as AnpProfile;

            ObjectId[] aPolyIds;
            // Code 1 means nothing was found and prints a message; code 2 returns without output.
            int rit = AnpPromptMng.SelectEntities("LWPOLYLINE,POLYLINE", ZenriTra.Properties.AnpCustomResource.msgSelPolylines, out aPolyIds);
            if (rit == 1)
            {
                Program.AnpDocument.ActiveEditor.WriteMessage(ZenriTra.Properties.AnpCustomResource.msgFoundZero);
                return;
            }
            else if (rit == 2)
            {
                return;
            }

            // New ids are appended to the existing list, and the loop below walks the whole list,
            // so the handle string written afterwards covers every polyline attached so far, not
            // only this selection.
            oProf.OtherPolylinesProj.AddRange(aPolyIds);

            // strIds holds each handle followed by a colon, so handles 120 and 245 give
            // "120:245:". Each polyline also receives the profile's current ScaleYDraw as text
            // under ANP_PROFILE_PLPROJSCALE.
            string strIds = "";
            foreach (ObjectId oPolId in oProf.OtherPolylinesProj)
            {
                long lHandPoly;
                AnpPromptMng.GetHandleByObjectId(oPolId, out lHandPoly);
                strIds += lHandPoly.ToString() + ":";

                // Salvo per ogni poliline di progetto anche la proporzione di lunghezza scalata in y
                Program.AnpDocument.Database.SetXData(oPolId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROJSCALE", oProf.ScaleYDraw.ToString());
            }

            // The handle string is stored on the profile entity itself. The profile is then
            // rebuilt, and its tree branch is refreshed by handle.
            Program.AnpDocument.Database.SetXData(oProf.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_POLIESPROJID", strIds);

            oProf.Rebuild(false, true);
            InitializeProfilesNode(oProf.Handle);
        }
        private void m_mnuRedrawProfFile_Click(object sender, EventArgs e)
        {
            TreeNode oSelNode = m_TreeViewMenu.SelectedNode;
            if (oSelNode is null)
            {
                return;
            }

            AnpProfile oProfile = oSelNode.Tag as AnpProfile;
            if (oProfile is null)
            {
                return;
            }

            // A profile whose PolylineId yields no 3D points is rejected with a message before any
            // point is asked for.
            if (AnpPolylineMng.GetPoints3DFromPolyline(oProfile.PolylineId).Count == 0)
            {
                MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgPolyAlignNotFound);
                return;
            }


            // A PlotPoint equal to Point3d.Origin counts as not set, so a profile placed at 0,0,0
            // is asked for a new point as well.
            Point3d pt = oProfile.PlotPoint;

            // Se il punto di plottaggio non è stato impostato chiedo all'utente di scegliere un punto
            if (oProfile.PlotPoint == Point3d.Origin)
            {
              if (AnpPromptMng.SelectPoint(out pt, "\n" + ZenriTra.Properties.AnpCustomResource.msgSelPoinPlot) != 0)
              {
                return;
              }

              // Setto il punto z a 0 cosi da non avere problemi di spessore dopo
              pt = new Point3d(pt.X, pt.Y, 0);
            }

            // Drawing runs inside a transaction opened through AnpTransactionMng. An exception
            // rolls it back and is not rethrown, and StopTransaction runs in finally on both
            // paths.
            try
            {
              AnpProfileMng oProfMng = new AnpProfileMng();

              AnpTransactionMng.StartTransaction();

              oProfMng.DrawProfileFromPoly3dOneTr(oProfile, oProfile.PolylineId, pt, false);
            }
            catch (System.Exception)
            {
              AnpTransactionMng.RollbackTransaction();
            }
            finally
            {
              AnpTransactionMng.StopTransaction();
            }
        }


        #endregion


        private void AnpPaletteMainUc_Load(object sender, EventArgs e)
        {
        }
        
        #region Functions

        /// <summary>
        /// Moves every DBText and MText of the chosen model by the vector from the first picked
        /// point to the second. For example, picking 10,10 and then 15,12 shifts each text by 5 in
        /// X and 2 in Y. A code above 0 from either prompt aborts before anything moves.
        /// </summary>
        private void m_mnuMoveTexts_Click(object sender, EventArgs e)
        {
            AnpModelSelDlg oSelDlg = new AnpModelSelDlg();
            DialogResult result = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(oSelDlg);
            if (result == DialogResult.Cancel)
            {
                return;
            }
            AnpModel oModel = oSelDlg.ModelSel;

            Point3d ptPart;

            if (AnpPromptMng.SelectPoint(out ptPart, "\n" + ZenriTra.Properties.AnpCustomResource.msgFromPoint) > 0)
            {
                return;
            }
            Point3d pt;
            // This second prompt receives ptPart as its base point.
            if (AnpPromptMng.SelectPoint(out pt, ptPart, "\n" + ZenriTra.Properties.AnpCustomResource.msgToPoint) > 0)
            {
                return;
            }

            List<DBText> lTexts;
            List<MText> lMTexts;
            AnpModelMng.GetTextsFromModel(oModel, out lTexts, out lMTexts);
            foreach (DBText oText in lTexts)
            {
                AnpPromptMng.MoveByEntityId(oText.ObjectId, ptPart, pt);
            }
            foreach (MText oText in lMTexts)
            {
                AnpPromptMng.MoveByEntityId(oText.ObjectId, ptPart, pt);
            }

            AnpPromptMng.Regen();
        }
        #endregion

        #region Scarpate3D

        private void m_mnuCreaScarpata3D_Click(object sender, EventArgs e)
        {
            List<AnpSpianamento> lSp;
            Program.AnpDocument.Database.LoadScarpateFromDb(out lSp);

            // Looks for an unused name. The counter starts at the number of stored AnpSpianamento
            // objects and is raised before each check. With three stored, the suffix 4 is tried
            // first and keeps rising while ExistSbancamento finds the name.
            int i = lSp.Count;
            do
            {
                i++;
            }
            while (this.ExistSbancamento(ZenriTra.Properties.AnpCustomResource.lblScarpata + i.ToString(), lSp));

            // The dialog gets a new AnpSpianamento carrying only that name, with false as its
            // second argument; the properties command passes true for an existing object.
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpScarpataDlg(new AnpSpianamento { Name = ZenriTra.Properties.AnpCustomResource.lblScarpata + i.ToString() }, false));
        }

        private void m_mnuDelScarpata_Click(object sender, EventArgs e)
        {
            TreeNode oSelNode = m_TreeViewMenu.SelectedNode;
            if (oSelNode is null)
            {
                return;
            }

            DialogResult resp = MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (resp == DialogResult.No)
            {
                return;
            }

            AnpSpianamento oCurrentSp = oSelNode.Tag as AnpSpianamento;
            
            // Clearing the group and deleting the block sit inside one undo mark, so a single Undo
            // restores both. The tree node is removed only after both calls return.
            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            AnpGroupMng.ClearGroup(oCurrentSp.GroupId);
            AnpBlockMng.Delete(oCurrentSp.ObjectId);
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
            m_TreeViewMenu.SelectedNode.Remove();
        }
        private void m_mnuPropScarpata_Click(object sender, EventArgs e)
        {
            TreeNode oSelNode = m_TreeViewMenu.SelectedNode;
            if (oSelNode is null)
            {
                return;
            }
            // Opens the same dialog used for creation, on the object held in the selected node's
            // Tag.
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpScarpataDlg(oSelNode.Tag as AnpSpianamento, true));
        }

        #endregion

        #region Triangolazione
 
        private void m_mnuIntTriangles_Click(object sender, EventArgs e)
        {
            TreeNode oSelNode = m_TreeViewMenu.SelectedNode;
            if (oSelNode is null)
            {
                return;
            }

            AnpSurface oSurf = oSelNode.Tag as AnpSurface;

            AnpTerrainMng oTerrain = new AnpTerrainMng();
            // The tree is not refreshed after IntensifyTriangles.
            oTerrain.IntensifyTriangles(oSurf);
        }

        private void m_mnuUnionLinesInPoly3d_Click(object sender, EventArgs e)
        {
            ObjectId[] aArrId;
            int rit = AnpPromptMng.SelectEntities("LINE", ZenriTra.Properties.AnpCustomResource.msgSelLinee, out aArrId);
            if (rit != 0)
            {
                return;
            }

            // Any non-zero selection code, or fewer than two lines, stops the command before
            // anything is drawn.
            if (aArrId.Length <=1)
            {
                return;
            }

            // Only start and end points are copied into AnpLine objects; this handler does not
            // delete the picked lines.
            List<AnpLine> lLinesGiac = new List<AnpLine>();
            foreach (ObjectId oId in aArrId)
            {
                DBObject oEnt;
                AnpPromptMng.GetEntityById(oId, out oEnt);
                Line oL = oEnt as Line;
                lLinesGiac.Add( new AnpLine(oL.StartPoint, oL.EndPoint));
            }



            AnpTerrainMng oMng = new AnpTerrainMng();
            string str = "";
            // OrderLines receives the list by ref, and each pass draws its ptsOut as one 3D
            // polyline with an empty layer string and the value 6. The loop exits only once
            // lLinesGiac is empty, so it depends on OrderLines removing the lines it has consumed.
            while (true)
            {
                List<Point3d> ptsOut;
                oMng.OrderLines(ref lLinesGiac, out ptsOut);

                // Disegno la polylinea 3d
                AnpPromptMng.DrawPolyline3D(ptsOut, str, false, 6);
                
                // Se la lista dei punti di giacitura è vuota ho finito
                if (lLinesGiac.Count == 0)
                {
                    break;
                }
            }
        }

        private void calcolaSuperficieTriangoliToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode oSelNode = m_TreeViewMenu.SelectedNode;
            if (oSelNode is null)
            {
                return;
            }

            AnpSurface oSurf = oSelNode.Tag as AnpSurface;
            AnpModel oModel;

            // The calculation runs on the model owning the selected surface; nothing happens if
            // GetModel cannot resolve the ModelHandle.
            if (Program.AnpDocument.Database.GetModel(oSurf.ModelHandle, out oModel))
            {
                AnpSurfacesMng.CalculateTrianglesSurface(oModel);
            }
        }

        #endregion

        #region Points


        private void m_mnuImportPointsFromLib_Click(object sender, EventArgs e)
        {
            List<AnpGroupPoints> lFromDb;
            Program.AnpDocument.Database.LoadGroupsPointsFromDb(out lFromDb);

            // Finds the first free group-name suffix the same way the scarpata command does. It
            // then walks the POINT entities on layer RilPunti, reading each one's AN_POINT_NAME
            // xdata into strName.
            int i = lFromDb.Count;
            do
            {
                i++;
            }
            while (this.ExistGroupPoints(ZenriTra.Properties.AnpCustomResource.lblGroupPoints + i.ToString(), lFromDb));

            List<DBObject> lPoints;
            AnpLayerMng.GetEntitiesArrayFromLayer("RilPunti", "POINT", out lPoints);
            string strName;
            foreach (DBObject oEnt in lPoints)
            {
                DBPoint oPoint = oEnt as DBPoint;
                Program.AnpDocument.Database.GetXData(oPoint.ObjectId, "NORRIMEX", "AN_POINT_NAME", out strName);
            }
        }
        #endregion



        #region Polylinee di progetto

        
        private void m_mnuPolylineInvert_Click(object sender, EventArgs e)
        {
            Entity oEnt;
            // Any non-zero selection code returns before InvertPolyline is called.
            if (AnpPromptMng.SelectEntity(out oEnt, "LWPOLYLINE,POLYLINE") != 0)
                return;

            AnpPolylineMng.InvertPolyline(oEnt);
        }
        #endregion

        #region SURFACES 

        private void m_mnuSurfacesUnion_Click(object sender, EventArgs e)
        {
            List<AnpSurface> lSurfaces;
            Program.AnpDocument.Database.LoadSurfacesFromDb(out lSurfaces);
            // A union needs at least two stored surfaces; with one or none, a warning appears and
            // no dialog opens.
            if (lSurfaces.Count <= 1)
            {
                MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgSelTwoSurface, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The counter starts at 0 and is raised before the first check, so the first candidate
            // suffix is 1. It keeps rising while ExistSuperficie reports the name as taken.
            int i = 0;
            do
            {
                i++;
            }
            while (this.ExistSuperficie(ZenriTra.Properties.AnpCustomResource.msgUnionSurface + " " + i.ToString(), lSurfaces));

            AnpSurfacesUnion oSurfUDlg = new AnpSurfacesUnion(ZenriTra.Properties.AnpCustomResource.msgSupUnione + i.ToString(), lSurfaces);

            DialogResult result = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(oSurfUDlg);
            if (result == DialogResult.Cancel)
            {
                return;
            }

            // The name, the chosen surfaces and the colour index are read from the dialog after
            // OK. InitializeControl then rebuilds the tree so the new surface is listed.
            AnpSurfacesMng.CreateSurfaceUnion(oSurfUDlg.SurfaceName, oSurfUDlg.SurfacesSel, oSurfUDlg.ColorIndex);

            InitializeControl();
            return;
        }
        #endregion

        #region SOLIDS 
        private void trasformaFaccie3dInPolyFaceMeshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AnpModelSelDlg oDlg = new AnpModelSelDlg();
            DialogResult result = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(oDlg);
            if (result == DialogResult.Cancel)
            {
                return;
            }
            List<AnpEntity> entCreated;
            AnpFacesMng.TrasformFaces3dInPolyFaceMesh(oDlg.ModelSel, true, out entCreated);
        }
        #endregion

        #region TMP
        private void m_mnuSaveDwgOneRender_Click(object sender, EventArgs e)
        {
            AnpOnreRenderExportMng.ExportOneRenderDwgFile();
        }

        /// <summary>
        /// Saves the chosen model's layers into a DWG file picked through a SaveFileDialog limited
        /// to *.dwg. Cancelling either dialog stops the command, and the success box appears only
        /// when SaveDwg returns true.
        /// </summary>
        private void m_mnuSaveDwgFromModel_Click(object sender, EventArgs e)
        {
            AnpModelSelDlg oDlg = new AnpModelSelDlg();
            DialogResult result = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(oDlg);
            if (result == DialogResult.Cancel)
            {
                return;
            }
            List<AnpLayer> rLayers;
            rLayers = oDlg.ModelSel.Layers;

            string strFilter = "Dwg files|*.dwg";
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = strFilter;

            if (saveFileDialog1.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }

            if (AnpPromptMng.SaveDwg(saveFileDialog1.FileName, rLayers))
            {
                MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgFileCreateSuccess);
            }           
            
        }

        private void m_mnuEstrudiPolylines_Click(object sender, EventArgs e)
        {
            AnpModelSelDlg oDlg = new AnpModelSelDlg();
            DialogResult result = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(oDlg);
            if (result == DialogResult.Cancel)
            {
                return;
            }

            List<AnpLayer> rLayer;
            rLayer = oDlg.ModelSel.Layers;

            double dParam;
            // The extrusion height defaults to 1.0, and a return code above 0 aborts.
            int rit = AnpPromptMng.GetValue(1.0, out dParam, ZenriTra.Properties.AnpCustomResource.msgInsertExtrusionHeight);
            if (rit > 0)
            {
                return;
            }

            AnpPromptMng.ExtrudePolylines(rLayer, dParam);
        }

        #endregion



        private void m_mnuSplitPolyline_Click(object sender, EventArgs e)
        {
            int rit;
            Entity oEnt;
            // The selection loop prompts again while code 1 reports nothing found, returns on code
            // 2, and leaves on any other code.
            while (true)
            {
                rit = AnpPromptMng.SelectEntity(out oEnt, "LWPOLYLINE,POLYLINE", ZenriTra.Properties.AnpCustomResource.msgSelPolyline);
                if (rit == 1)
                {
                    Program.AnpDocument.ActiveEditor.WriteMessage(ZenriTra.Properties.AnpCustomResource.msgFindZero);
                    continue;
                }
                else if (rit == 2)
                {
                    return;
                }

                break;
            }

            double dParam;
            // The sampling step defaults to 10.0 and is passed to SplitPolyArray together with the
            // polyline's 3D points.
            rit = AnpPromptMng.GetValue(10.0, out dParam, ZenriTra.Properties.AnpCustomResource.msgPassoCamp);
            if (rit > 0)
            {
                return;
            }

            // Drawing the new 3D polyline on the original's layer and deleting the original happen
            // in one undo mark, so one Undo brings the original back.
            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            List<Point3d> pts = AnpPolylineMng.GetPoints3DFromPolyline(oEnt.ObjectId);

            // Divide una polilnea
            List<Point3d> ptRet;
            AnpPolylineMng.SplitPolyArray(dParam, pts, false, true, out ptRet);

            AnpPromptMng.DrawPolyline3D(ptRet,oEnt.Layer, false);
            AnpPromptMng.DeleteEntity(oEnt);

            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
        }

        private void m_mnuTransferPolyProj_Click(object sender, EventArgs e)
        {
            TreeNode oSelNode = m_TreeViewMenu.SelectedNode;
            if (oSelNode is null)
            {
                return;
            }

            AnpProfile oProfile = oSelNode.Tag as AnpProfile;

            

            ObjectId oPolyId;
            // The stored PolylineProjId is used without asking only when no other project
            // polylines are attached and the id is non-null and valid. Otherwise the user picks
            // one, and it must pass IsPolyProject for this profile.
            if (((oProfile.OtherPolylinesProj.Count == 0) && (!oProfile.PolylineProjId.IsNull && oProfile.PolylineProjId.IsValid)))
            {
                oPolyId = oProfile.PolylineProjId;
            }
            else
            {
                Entity oEnt;
                int rit;
                while (true)
                {
                    rit = AnpPromptMng.SelectEntity(out oEnt, "LWPOLYLINE,POLYLINE", ZenriTra.Properties.AnpCustomResource.msgSelPolyline);
                    if (rit == 1)
                    {
                        Program.AnpDocument.ActiveEditor.WriteMessage(ZenriTra.Properties.AnpCustomResource.msgFindZero);
                        continue;
                    }
                    else if (rit == 2)
                    {
                        return;
                    }
                    break;
                }



                oPolyId = oEnt.ObjectId;

                if (!oProfile.IsPolyProject(oEnt.ObjectId))
                {
                    MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgPointSelNotCorrect);
                    return;
                }
            }
            
            // The projection goes to the layer named by AnpCommon.LayerProfiliProjTransf.
            AnpTerrainMng oTerrain = new AnpTerrainMng();
            oTerrain.ProjectPolyProjOnProfileAlignament(oProfile, oPolyId, AnpCommon.LayerProfiliProjTransf);
        }

        private void trasformaSolidiInMeshPoliedricaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AnpTransfSolidInMeshDlg oDlg = new AnpTransfSolidInMeshDlg();
            DialogResult result = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(oDlg);
            if (result == DialogResult.Cancel)
            {
                return;
            }

            List<ObjectId> aArrId;
            // Every 3DSOLID on the chosen model's layers is converted with the dialog's precision
            // factor and mesh flag. When IsDeleteSolid is set, each solid is deleted right after
            // its own conversion, and the whole run forms one undo step.
            AnpLayerMng.GetEntitiesArrayFromLayers(oDlg.ModelSel.Layers, "3DSOLID", out aArrId);

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            foreach (ObjectId oId in aArrId)
            {
                AnpPromptMng.MeshFromSolid(oId, oDlg.FattPrecisione, oDlg.IsCreateMesh);
                if (oDlg.IsDeleteSolid)
                {
                    AnpPromptMng.DeleteEntity(oId);
                }              
            }
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
        }

        private void creaBandeTriangolariDaPolylineeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AnpPolylinesTriangulateDlg oDlg = new AnpPolylinesTriangulateDlg();
            DialogResult result = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(oDlg);
            if (result == DialogResult.Cancel)
            {
                return;
            }

            AnpModel oModel = oDlg.ModelSel;
            double dOXY = oDlg.OffsetXY;
            double dOZ = oDlg.OffsetZ;
            bool isCreateMesh = oDlg.IsCreateMesh;

            List<ObjectId> aArrId;
            // All 2D and 3D polylines on the model's layers go to TriangulatePolylines together
            // with the dialog's XY and Z offsets and mesh flag, inside one undo mark.
            AnpLayerMng.GetEntitiesArrayFromLayers(oModel.Layers, "LWPOLYLINE,POLYLINE", out aArrId);

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();

            AnpTerrainMng oTerrain = new AnpTerrainMng();
            oTerrain.TriangulatePolylines(aArrId, dOXY, dOZ, isCreateMesh);

            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
        }



        /// <summary>
        /// These handlers delegate straight to helper routines and read nothing from the tree.
        /// </summary>
        private void m_linkExplodeEntity_Click(object sender, EventArgs e)
        {
            AnpPromptMng.ExplodeEntity(true);
        }

        private void m_mnuProjectPoly3dOnLine_Click(object sender, EventArgs e)
        {
            AnpUtil.ProjectsPoly3dOnLine();
        }

        private void m_mnuDrawPolyBersaglio_Click(object sender, EventArgs e)
        {
            AnpUtil.DrawPolyBersaglio();
        }

        private void creaSuperficieIntersezioneModelliToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AnpModelsSelDlg oSelDlg = new AnpModelsSelDlg();
            DialogResult result = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(oSelDlg);
            if (result == DialogResult.Cancel)
            {
                return;
            }
            AnpModel oModel = oSelDlg.ModelSelected;
            AnpModel oModel2 = oSelDlg.ModelSelected2;
            AnpTerrainMng oTerrainMng = new AnpTerrainMng();
            // The two models come from AnpModelsSelDlg, and false is passed as the third argument.
            oTerrainMng.IntersectModels(oModel, oModel2, false);
        }

        private void m_mnuInsertBlockOnPolyline2_Click(object sender, EventArgs e)
        {
            // The trailing space acts as the Enter that submits the command name on the command
            // line.
            AnpPromptMng.SendCommand("APOLYINSBL ");
        }

        #region Read and Write Files

        /// <summary>
        /// Reads every remaining line from reader and returns the bounding box of the coordinates
        /// found on lines whose first space-separated token is "v", taking tokens 1 to 3 as X, Y
        /// and Z.
        /// </summary>
        private bool CalcMinMax(StreamReader reader, out double dMinX, out double dMinY, out double dMinZ, out double dMaxX, out double dMaxY, out double dMaxZ)
        {
            // All outputs are zeroed first so they are assigned on every return path; a null
            // reader returns false with this zero box.
            dMinX = dMinY = dMinZ = dMaxX = dMaxY = dMaxZ = 0.0;

            if (reader == null)
            {
                return false;
            }

            try
            {
                int iCntValue = 0;
                string strLine;

                double dx = 0, dy = 0, dz = 0;
                while ((strLine = reader.ReadLine()) != null)
                {
                    // StringSplitOptions.None keeps empty tokens, so the values must be separated
                    // by single spaces to land at indexes 1, 2 and 3.
                    string[] sArrStr = strLine.Split(new string[]{ " "}, System.StringSplitOptions.None);
                    if (sArrStr[0] != "v")
                    {
                        continue;
                    }

                    dx = AnpCommon.ConvertToDouble(sArrStr[1]);
                    dy = AnpCommon.ConvertToDouble(sArrStr[2]);
                    dz = AnpCommon.ConvertToDouble(sArrStr[3]);

                    // The first vertex sets both min and max, and later vertices only widen the
                    // box. For example, v 1 5 2 followed by v 3 0 4 gives min 1,0,2 and max 3,5,4.
                    if (iCntValue == 0)
                    {
                        dMinX = dMaxX = dx;
                        dMinY = dMaxY = dy;
                        dMinZ = dMaxZ = dz;
                    }
                    else
                    {
                        if (dx < dMinX)
                        {
                            dMinX = dx;
                        }

                        if (dy < dMinY)
                        {
                            dMinY = dy;
                        }

                        if (dz < dMinZ)
                        {
                            dMinZ = dz;
                        }

                        if (dx > dMaxX)
                        {
                            dMaxX = dx;
                        }

                        if (dy > dMaxY)
                        {
                            dMaxY = dy;
                        }

                        if (dz > dMaxZ)
                        {
                            dMaxZ = dz;
                        }
                    }

                    iCntValue++;
                }
            }
            catch (SystemException e)
            {
                // Exceptions derived from SystemException, such as an index error on a "v" line
                // with fewer than three values, show their message and return false.
                MessageBox.Show(e.Message);
                return false;
            }
            finally
            {
                // The reader is closed in finally on success and failure alike, so the caller
                // cannot read from it afterwards.
                reader.Close();
            }

            // A stream with no "v" line still returns true, with the box left at all zeros.
            return true;
        }
        #endregion
    }
}
