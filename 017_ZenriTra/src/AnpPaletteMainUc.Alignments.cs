/*
 * Implements the main palette's menu actions. These cover importing a KML file as 3D polylines,
 * points and labels, opening the Google image folder, editing and creating point groups, and
 * creating, editing, redrawing and deleting alignments. They also link, map, order and delete
 * point codes, and build profiles from a point cloud or a model. Many handlers take the selected
 * tree node's Tag, cast it to the domain object and pass it to a manager class. Several then
 * rebuild the palette and re-expand the alignments node. New groups, alignments and profiles are
 * named by counting the existing ones and incrementing until the name is free. Drawing edits
 * happen between AnpTransactionMng.StartTransaction and StopTransaction, or inside a locked
 * document with its own transaction.
 */
using ZenriTra.Class;
using ZenriTra.Class.Gis;
using ZenriTra.Class.KmlHelper;
using ZenriTra.Class.Service;
using ZenriTra.Properties;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ZenriTra
{
    public partial class AnpPaletteMainUc : System.Windows.Forms.UserControl
    {
        #region ----------- Kml Import ------------------
        /// <summary>
        /// Imports a KML file and returns the reader's status, falling back to ProcessKml when the
        /// reader does not return Ok. On success, cEntities holds the ids of every polyline,
        /// polygon, point and label drawn. Any nUtmZone passed in is replaced by the code computed
        /// from the file's first coordinates.
        /// </summary>
        private AnpCommon.Status ProcessKml3(string csFile, out List<ObjectId> cEntities, int nUtmZone = 0)
        {
            cEntities = new List<ObjectId>();
            APGEKmlAI cReader = new APGEKmlAI();
            string sKey;
            // The static elevation provider is set before the reader runs, so each import follows
            // the current key check and the Google elevation setting; otherwise it is cleared to
            // null.
            if (APGEKmlAI.VeryfyGoogleKey(out sKey) && Settings.Default.g_bUseElevationGoogleService)
            {
                APGEKmlAI.ElevationProvider = new GoogleElevationProvider(sKey, null);
            }
            else
            {
                APGEKmlAI.ElevationProvider = null;
            }
            // The first coordinate pair in the file chooses the projection for the whole import;
            // if either value is missing the file is rejected with a message and Error.
            var (lon, lat) = KmlHelper.GetFirstCoordinates(csFile);
            if (lon.HasValue && lat.HasValue)
            {
                UtmCalculator.GetZoneNumber(lat.Value);
                nUtmZone = UtmCalculator.GetEpsgCode(lon.Value, lat.Value);
            }
            else
            {
                ShowInvalidKml();
                return AnpCommon.Status.Error;
                // Local function declared after the return; C# allows this, and it only wraps the
                // message box.
                void ShowInvalidKml() => System.Windows.MessageBox.Show("Invalid Kml FIle");
            }
            // The zone is saved before processing, and the same value is passed to the reader so
            // the geometry is projected with it.
            AnpPromptMng.ZoneSave(nUtmZone);
            AnpCommon.Status result = cReader.Process(csFile, nUtmZone);
            if (result == AnpCommon.Status.Ok)
            {
                // Every layer creation and entity insertion below runs in the single transaction
                // opened here and closed by StopTransaction before the zoom.
                AnpTransactionMng.StartTransaction();
                ObjectId Id_layer;
                Color cColor;
                Extents3d? cExt = null;
                // A layer is created only when it is absent and the reader produced at least one
                // item of that kind, so an import with no points adds no point layer.
                if (!AnpLayerMng.ExistTr("ANP_KML_POLYLINE") && cReader.Polylines.Count > 0)
                {
                    cColor = Color.FromRgb(255, 0,0);
                    AnpLayerMng.CreateTransaction("ANP_KML_POLYLINE", cColor.ColorIndex, out Id_layer);
                }
                if (!AnpLayerMng.ExistTr("ANP_KML_POLYGON") && cReader.Polygons.Count > 0)
                {
                    cColor = Color.FromRgb(0, 255, 0);
                    AnpLayerMng.CreateTransaction("ANP_KML_POLYGON", cColor.ColorIndex, out Id_layer);
                }
                if (!AnpLayerMng.ExistTr("ANP_KML_POINT") && cReader.Points.Count > 0)
                {
                    cColor = Color.FromRgb(255, 255, 0);
                    AnpLayerMng.CreateTransaction("ANP_KML_POINT", cColor.ColorIndex, out Id_layer);
                }
                // POLYLINE
                foreach (APGEKmlPolyline cPolyline in cReader.Polylines)
                {
                    // A KML item without its own colour is drawn in RGB black; the layer colour
                    // set above only applies to the layer itself.
                    if (cPolyline.Layercolor != null)
                        cColor = Color.FromRgb(cPolyline.Layercolor.Value.R, cPolyline.Layercolor.Value.G, cPolyline.Layercolor.Value.B);
                    else
                        cColor = Color.FromRgb(0, 0, 0);
                    cPolyline.Layer = "ANP_KML_POLYLINE";
                    ObjectId Id;
                    // Polygons use the same 3D polyline call with the same false flag as
                    // polylines, so both kinds are drawn the same way and differ only by layer.
                    AnpPromptMng.DrawPolyline3DTr(cPolyline.Points, false, cPolyline.Layer, cColor, out Id);
                    cEntities.Add(Id);
                }
                // POLYGON
                foreach (APGEKmlPolygon cPolygon in cReader.Polygons)
                {
                    if (cPolygon.Layercolor != null)
                        cColor = Color.FromRgb(cPolygon.Layercolor.Value.R, cPolygon.Layercolor.Value.G, cPolygon.Layercolor.Value.B);
                    else
                        cColor = Color.FromRgb(0, 0, 0);
                    cPolygon.Layer = "ANP_KML_POLYGON";
                    ObjectId Id;
                    AnpPromptMng.DrawPolyline3DTr(cPolygon.Points, false, cPolygon.Layer, cColor, out Id);
                    cEntities.Add(Id);
                }
                //  POINT
                if (cReader.Points.Count > 0)
                {
                    // Point markers and labels are scaled from the drawn lines: the extents of the
                    // polylines and polygons already in cEntities are merged into one box.
                    foreach (ObjectId elementId in cEntities)
                    {
                        Entity entity = AnpTransactionMng.m_ta.GetObject(elementId, OpenMode.ForRead) as Entity;
                        if (entity != null && !entity.IsErased && entity.Visible)
                        {
                            try
                            {
                                // GeometricExtents can throw for some entities; the empty catch
                                // just leaves such an entity out of the union instead of ending
                                // the import.
                                Extents3d entityExtents = entity.GeometricExtents;
                                if (cExt == null)
                                {
                                    cExt = entityExtents;
                                }
                                else
                                {
                                    cExt = AnpModel.UnionExtents(cExt.Value, entityExtents);
                                }
                            }
                            catch { }
                        }
                    }
                    // The scale is the Y span of the merged box, or 37.5 when no extents were
                    // found, for example when the file has only points. A span of 750 gives
                    // minSize 10, and the fallback gives 0.5.
                    double size = cExt == null ? 37.5 : (cExt.Value.MaxPoint.Y - cExt.Value.MinPoint.Y);
                    double minSize = size / 75.0;
                    // Pdmode and Pdsize are database-wide, so every point entity in the drawing
                    // takes this style and size, not only the imported ones.
                    AnpTransactionMng.m_cCurDB.Pdmode = 34;
                    AnpTransactionMng.m_cCurDB.Pdsize = minSize;
                    foreach (APGEKmlPoint cKmlPoint in cReader.Points)
                    {
                        if (cKmlPoint.Layercolor != null)
                            cColor = Color.FromRgb(cKmlPoint.Layercolor.Value.R, cKmlPoint.Layercolor.Value.G, cKmlPoint.Layercolor.Value.B);
                        else
                            cColor = Color.FromRgb(0, 0, 0);
                        cKmlPoint.Layer = "ANP_KML_POINT";
                        ObjectId Id;
                        AnpPromptMng.DrawPointTransaction(cKmlPoint.Point, cKmlPoint.Layer, cColor, out Id);
                        cEntities.Add(Id);
                        // A label is written only for a non-empty name other than "Unnamed"; the
                        // text layer is created lazily the first time such a point appears.
                        if (!string.IsNullOrEmpty(cKmlPoint.Name) && cKmlPoint.Name != "Unnamed")
                        {
                            if (!AnpLayerMng.ExistTr("ANP_KML_TEXT"))
                            {
                                cColor = Color.FromRgb(255, 255, 255);
                                AnpLayerMng.CreateTransaction("ANP_KML_TEXT", cColor.ColorIndex, out Id_layer);
                            }
                            DBText cText = new DBText();
                            cText.TextString = cKmlPoint.Name;
                            // The label sits right of and below the point. With minSize 10, a
                            // point at (100,200) puts the text at (103,187) with height 10, at the
                            // point's Z.
                            cText.Position = new Point3d(cKmlPoint.Point.X + (0.30 * minSize), cKmlPoint.Point.Y - minSize - (0.30 * minSize), cKmlPoint.Point.Z);
                            cText.Height = minSize;
                            cText.Layer = "ANP_KML_TEXT";
                            AnpPromptMng.InsertText(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_btr, ref cText);
                            cEntities.Add(cText.ObjectId);
                        }
                    }
                }
                // The transaction is closed before ZoomExtents so the zoom sees the committed
                // entities.
                AnpTransactionMng.StopTransaction();
                AnpPromptMng.ZoomExtents();
            }
            else
            {
                return ProcessKml(csFile, out cEntities, nUtmZone);
            }
            return result;
        }
        #endregion
        #region ------------ Gestione men? -------------

        /// <summary>
        /// Starts Windows Explorer from the WINDIR folder with the local Google Earth image folder
        /// as its argument.
        /// </summary>
        private void m_mnuOpenFolderImageGoogle_Click(object sender, EventArgs e)
        {
            string csPathLocalFile = AnpCommon.LocalFolderPathGEImage;

            string windir = System.Environment.GetEnvironmentVariable("WINDIR");

            Process p = new Process();
            p.StartInfo.FileName = windir + @"\explorer.exe";
            p.StartInfo.Arguments = csPathLocalFile;
            p.Start();
        }

        #endregion

        #region ----------- Gestione Points ------------------
        /// <summary>
        /// Modifica coordinate dei punti del database dell'oggetto selezionato nel Tree
        /// </summary>
        private void m_mnuPointsModify_Click(object sender, EventArgs e)
        {
            ModifyPoints();
        }

        /// <summary>
        /// Apre finestra di modifica coordinate punti
        /// </summary>
        private void ModifyPoints()
        {
            // The tree node's Tag gives only the group name. The group is reloaded from the
            // database, and the first group with that name replaces it, or null if none matches.
            TreeNode? cCurrent = m_TreeViewMenu.SelectedNode;
            if (cCurrent == null) return;
            AnpGroupPoints cGrPoints = cCurrent.Tag as AnpGroupPoints;
            if (Program.AnpDocument.Database.LoadGroupsPointsFromDb(out List<AnpGroupPoints> cListGrPoints))
            {
                cGrPoints = cListGrPoints.Where(f => f.Name == cGrPoints.Name).ElementAtOrDefault(0);
            }
            // Only one coordinate dialog can be open: a new one is created and shown modeless only
            // when the current one is not visible; otherwise the user is told it is already open.
            if (!Program.DlgPointsCoordinate.Visible)
            {
                Program.DlgPointsCoordinate = new AnpPointsCoordinateDlg(cGrPoints, true, false);
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(Program.DlgPointsCoordinate);
                return;
            }
            MessageBox.Show(AnpCustomResource.msgViewCoordIsOpen);
        }
        #endregion
        #region ------- Gestione Modello Plan Altimetrico ----------
        /// <summary>
        /// Crea nuovo gruppo punti
        /// </summary>
        private void m_mnuNewGroupPoints_Click(object sender, EventArgs e)
        {
            // The load result is ignored and only the returned list is used. The name number
            // starts at count plus one and climbs until it is free: with groups 1, 2 and 4, the
            // search starts at 4, finds it taken, and settles on 5.
            _ = Program.AnpDocument.Database.LoadGroupsPointsFromDb(out List<AnpGroupPoints> cListGrPoints);
            int nNumLayer = cListGrPoints.Count;
            do
            {
                nNumLayer++;
            }
            while (ExistGroupPoints(AnpCustomResource.lblGroupPoints + nNumLayer.ToString(), cListGrPoints));
            string csLayerName = AnpCustomResource.lblGroupPoints + nNumLayer.ToString();
            // The group starts with a null ObjectId and is only opened in a modeless dialog; this
            // handler adds nothing to the drawing itself.
            AnpPointsCoordinateDlg cDlg = new AnpPointsCoordinateDlg(new AnpGroupPoints(ObjectId.Null, csLayerName), false, false);
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(cDlg);
        }
        #endregion

        #region ----------- Gestione Tracciato ------------------

        /// <summary>
        /// Crea oggetto tracciato, Aggiunge al Database, Crea polyline
        /// </summary>
        public void CreaTracciato()
        {
            // An alignment needs a model. When none exists CreateModel is called, and creating the
            // alignment stops if that returns false.
            _ = Program.AnpDocument.Database.LoadModelsFromDb(out List<AnpModel> cModels);
            if (cModels.Count == 0) if (!CreateModel()) return;
            List<AnpTracciato> nTra = Program.AnpDocument.Database.Tracciati;
            // The alignment name uses the same numbering as point groups, starting from the count
            // of existing alignments.
            int nNumLayer = nTra.Count;
            do
            {
                nNumLayer++;
            }
            while (ExistTrace(AnpCustomResource.lblTrack + nNumLayer.ToString(), nTra));
            string csTrackName = AnpCustomResource.lblTrack + nNumLayer.ToString();
            AnpTracciato cTracciato = new AnpTracciato(ObjectId.Null, 0, csTrackName);
            // The dialog gets the alignment by ref. Only when it is not cancelled and its PolyId
            // resolves to an entity are the curve dialog and polyline creation run; the curve
            // dialog's result is not checked here.
            AnpTracciatoDlg curveDlg = new AnpTracciatoDlg(ref cTracciato, false);
            DialogResult nRes = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(curveDlg);
            if (DialogResult.Cancel == nRes)
            {
                return;
            }
            if (AnpPromptMng.GetEntityById(cTracciato.PolyId, out DBObject cEnt))
            {
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpTracciatoCurveDlg(cTracciato, cEnt as Entity));
                AnpTracciatoMng.CreatePolyTracciato(ref cTracciato);
            }
            // The palette is rebuilt from the database, then the "Node_Tracciati" child of the
            // first root node is expanded; this expects that node to exist after the rebuild.
            Program.MainPalette.InitializeControl();
            m_TreeViewMenu.Nodes[0].Nodes["Node_Tracciati"].ExpandAll();
        }
        /// <summary>
        /// Crea oggetto tracciato, Aggiunge al Database, Crea polyline
        /// </summary>
        private void m_mnuCreaTracciato_Click(object sender, EventArgs e)
        {
            CreaTracciato();
        }

        private void m_mnuTracciatoAddCurva_Click(object sender, EventArgs e)
        {
            // The selected node's Tag is cast to an alignment, and its polyline must still exist
            // in the drawing before the curve dialog can open.
            TreeNode? cCurrent = m_TreeViewMenu.SelectedNode;
            if (cCurrent == null) return;
            AnpTracciato nTra = cCurrent.Tag as AnpTracciato;
            // Disegna elementi curva
            if (!AnpPromptMng.GetEntityById(nTra.PolyId, out DBObject nEnt))
            {
                MessageBox.Show(AnpCustomResource.msgPolyNotValid);
                return;
            }
            // Cancelling the curve dialog leaves the alignment's polyline and the palette as they
            // were; otherwise the polyline is rebuilt and the tree refreshed.
            DialogResult nRes = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpTracciatoCurveDlg(nTra, nEnt as Entity));
            if (DialogResult.Cancel == nRes)
            {
                return;
            }
            AnpTracciatoMng.CreatePolyTracciato(ref nTra);
            Program.MainPalette.InitializeControl();
            m_TreeViewMenu.Nodes[0].Nodes["Node_Tracciati"].ExpandAll();
        }

        private void m_mnuGeneraCollCodici_Click(object sender, EventArgs e)
        {
            TreeNode? node = m_TreeViewMenu.SelectedNode;
            if (node == null) return;
            // GetPointsFromLayer takes the group by ref, so the group whose Name is used
            // afterwards is whatever that call leaves in cGp.
            var cGp = node.Tag as AnpGroupPoints;
            var cPt = new AnpPointsMng();
            var points = cPt.GetPointsFromLayer(ref cGp);
            cPt.CollegaCodiciPunti(cGp.Name, points);
        }

        private void m_mnuGgestioneCodici_Click(object sender, EventArgs e)
        {
            // Opens the code management dialog modally, owned by this palette; its result is
            // discarded.
            _ = new AnpCodeCodesMngDlg().ShowDialog(this);
        }

        private void m_mnuOrdinaPunti_Click(object sender, EventArgs e)
        {
            TreeNode? cNode = m_TreeViewMenu.SelectedNode;
            if (cNode == null) return;
            AnpGroupPoints cGp = cNode.Tag as AnpGroupPoints;
            AnpPointsMng cPt = new AnpPointsMng();
            // The points are read from the group's layer, sorted in place by OrderPoints, and the
            // sorted list is stored on the group and put back into the node's Tag.
            List<AnpPoint> points = cPt.GetPointsFromLayer(ref cGp);
            cPt.OrderPoints(ref points);
            cGp.Points = points;
            cNode.Tag = cGp;
            _ = MessageBox.Show(AnpCustomResource.msgExecSuccess);
        }

        private void m_mnuMappaCodici_Click(object sender, EventArgs e)
        {
            TreeNode? node = m_TreeViewMenu.SelectedNode;
            if (node == null) return;
            var cGp = node.Tag as AnpGroupPoints;
            var cPt = new AnpPointsMng();
            // Blocks for the point codes are drawn from the group and the points just read from
            // its layer.
            var points = cPt.GetPointsFromLayer(ref cGp);
            cPt.DrawCodesBlocks(cGp, points);
        }

        private void m_mnuDeleteCollCodici_Click(object sender, EventArgs e)
        {
            TreeNode? node = m_TreeViewMenu.SelectedNode;
            if (node == null) return;
            var cGp = node.Tag as AnpGroupPoints;
            var cPt = new AnpPointsMng();
            // Code links are removed by group name only; no points are read for this.
            cPt.EliminaCollCodiciPunti(cGp.Name);
        }

        #endregion

        #region ---------------- opzioni ---------------------
        private void m_mnuUnionPointsDirection_Click(object sender, EventArgs e)
        {
            // The user first picks a model; cancelling ends the command before anything is
            // selected.
            AnpModelSelDlg cDlg = new AnpModelSelDlg();
            if (DialogResult.Cancel == Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(cDlg))
            {
                return;
            }
            int nRes;
            Entity cEnt;
            // Selection repeats while SelectEntity returns 1, printing msgFindZero2 each time; 2
            // ends the command, and any other value moves on with the selected entity.
            while (true)
            {
                nRes = AnpPromptMng.SelectEntity(out cEnt, "LWPOLYLINE,POLYLINE", AnpCustomResource.msgSelPolyline);
                if (nRes != 1) break;
                Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgFindZero2);
            }
            if (nRes == 2)// abortito
            {
                return;
            }
            // Any positive return from the distance prompt ends the command; nVal is the distance
            // limit passed on.
            nRes = AnpPromptMng.GetValue(1, out double nVal, AnpCustomResource.msgInsDistMax);
            if (nRes > 0)
            {
                return;
            }
            // The polyline's 3D vertices and the distance go to GetPointsNearPolyline together
            // with the chosen model.
            List<Point3d> cPtSel = AnpPolylineMng.GetPoints3DFromPolyline(cEnt.Id);
            AnpUtil.GetPointsNearPolyline(cDlg.ModelSel, cPtSel, nVal);
        }
        #endregion

        #region ---------------- analisi 3d Tracciato ---------------------

        private void inserisciCurveAutomaticoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode? cCurrent = m_TreeViewMenu.SelectedNode;
            if (cCurrent == null) return;
            AnpTracciato cTrace = cCurrent.Tag as AnpTracciato;
            // Curves are inserted automatically on the selected alignment, then the palette is
            // rebuilt so the tree shows the new curves.
            AnpTracciatoMng.CreateCurveAutomatic(cTrace);
            InitializeControl();
        }

        private void ridisegnaTracciatoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode? cCurrent = m_TreeViewMenu.SelectedNode;
            if (cCurrent == null) return;
            // Redraws the selected alignment, then regenerates the view so the change appears on
            // screen.
            AnpTracciatoMng.ReDrawTracciato(cCurrent.Tag as AnpTracciato);
            AnpPromptMng.Regen();
        }

        /// <summary>
        /// Event handler for a modified entity. It redraws the first alignment whose PolyId matches
        /// the sender's ObjectId, and break keeps it to at most one. A sender that is not an Entity
        /// is ignored.
        /// </summary>
        public void PolyTracciatoModified(object sender, EventArgs e)
        {
            Autodesk.AutoCAD.DatabaseServices.Entity? cEntity = sender as Autodesk.AutoCAD.DatabaseServices.Entity;
            if (cEntity == null) return;
            ObjectId Id = cEntity.ObjectId;
            foreach (AnpTracciato cTrace in Program.AnpDocument.Database.Tracciati)
            {
                if (cTrace.PolyId == Id)
                {
                    AnpTracciatoMng.ReDrawTracciato(cTrace);
                    break;
                }
            }
        }

        private void m_mnuDeleteTrace_Click(object sender, EventArgs e)
        {
            TreeNode? cCurrent = m_TreeViewMenu.SelectedNode;
            if (cCurrent == null) return;
            // Deletion needs a Yes on the warning box. The tree node is removed after
            // DeleteTracciato, without rebuilding the palette.
            if (MessageBox.Show(AnpCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
            {
                return;
            }
            AnpTracciatoMng.DeleteTracciato(cCurrent.Tag as AnpTracciato);
            m_TreeViewMenu.SelectedNode.Remove();
        }

        private void m_mnuProfilePoly3d_Click(object sender, EventArgs e)
        {
            DoProfilePolyFromCloud();
        }

        /// <summary>
        /// Message shown when ProjectionModelLines does not return Ok.
        /// </summary>
        private string GetError { get; set; }
        /// <summary>
        /// Names a new profile and shows the profile dialog, then runs one of two paths. The cloud
        /// path drapes a selected polyline on a point cloud and plots the profile; the model path
        /// projects model lines. Any exception is shown in a message box, and the finally block
        /// always hides the progress bar.
        /// </summary>
        private void DoProfilePolyFromCloud()
        {
            try
            {
                _ = Program.AnpDocument.Database.LoadProfilesFromDb(out List<AnpProfile> cProfiles);
                ObjectId cCloudPoints;
                int nNumWall = cProfiles.Count;
                do
                {
                    nNumWall++;
                }
                while (ExistProfile(AnpCustomResource.lblProfile + nNumWall.ToString(), cProfiles));
                AnpProfileFromFileDlg dlpProfile = new AnpProfileFromFileDlg(new AnpProfile(AnpCustomResource.lblProfile + nNumWall.ToString()), false, false);
                _ = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlpProfile);
                // The dialog result is discarded; the two flags alone choose the branch, and when
                // neither is set only the palette is rebuilt.
                bool useCloud = dlpProfile.IsCloudProfile;
                bool isModel = dlpProfile.IsProjectionModel;
                if (useCloud)
                {
                    // The drawing must have a file path before the cloud is read or exported.
                    if (!AnpPromptMng.ExistDwgPath())
                    {
                        MessageBox.Show("First save current drawing!");
                        Program.AnpProgressBar.Hide();
                        return;
                    }
                    if (AnpPromptMng.SelectEntity(out Entity nPl, "LWPOLYLINE,POLYLINE", AnpCustomResource.msgSelPolyline) > 0)
                    {
                        MessageBox.Show("First select polyline!");
                        return;
                    }
                    Stopwatch cSw = Stopwatch.StartNew();
                    var cPlExt = nPl.Bounds.Value;
                    string cPathCloud = string.Empty;
                    // When more than one cloud object exists, the palette is hidden and focus
                    // moved to the drawing so the user can pick one; it is shown again afterwards,
                    // and a failed pick ends the command.
                    if (AnpCloudPointsMng.CountCloudPoints(out cCloudPoints) > 1)
                    {
                        Hide();
                        AnpPromptMng.SetFocusToActiveDocument();
                        bool bCloudSel = AnpCloudPointsMng.GetCloudPoints(out cCloudPoints);
                        Show();
                        if (!bCloudSel) return;
                    }
                    _ = AnpCloudPointsMng.GetFileName(cCloudPoints, out cPathCloud);
                    if (string.IsNullOrEmpty(cPathCloud))
                    {
                        MessageBox.Show("First select point cloud!");
                        return;
                    }
                    // The XYZ file sits next to the cloud file with its extension changed. It is
                    // exported only when missing, so later runs reuse the existing file.
                    string csCloudFile = Path.ChangeExtension(cPathCloud, "xyz");
                    if (!File.Exists(csCloudFile))
                    {
                        _ = AnpCloudPointsMng.CloudAddId(cCloudPoints.OldIdPtr);
                        if (0 != AnpCloudPointsMng.CloudExportXYZ(csCloudFile))
                        {
                            AnpPromptMng.WriteMessage("Error creating " + csCloudFile);
                            return;
                        }
                    }
                    Program.AnpProgressBar = new AnpProgressBar("Profile creation", "Profile creation in progress", true, 0, 7);
                    Program.AnpProgressBar.Show(Program.MainPalette);
                    Program.ProgressBarChanged2("Reading point cloud", false, 1);
                    m_cPt3D = new List<Point3d>();
                    int j = 0;
                    int nSample = Settings.Default.g_nCloudPointSample;
                    double l = 0;
                    double m = 0;
                    double n = 0;
                    foreach (string line in File.ReadLines(csCloudFile))
                    {
                        if (j > 0 && j % nSample != 0)
                        {
                            j++;
                            continue;
                        }
                        string[] parts = line.Split('\t');
                        if (parts.Length >= 3)
                        {
                            l = Convert.ToDouble(parts[0]);
                            m = Convert.ToDouble(parts[1]);
                            n = Convert.ToDouble(parts[2]);
                            m_cPt3D.Add(new Point3d(l, m, n));
                            j++;
                        }
                    }
                    Program.ProgressBarChanged2("End reading Point cloud", false, 2);
                    _ = m_cPt3D.Min(p => p.X);
                    _ = m_cPt3D.Min(p => p.Y);
                    _ = m_cPt3D.Max(p => p.X);
                    _ = m_cPt3D.Max(p => p.Y);
                    Program.ProgressBarChanged2("Ordering point", false, 3);
                    // Points are sorted by X, then by Y, before the nearest-point searches; the
                    // path is kept in m_csOldCloud with the sorted list.
                    m_cPt3D = m_cPt3D.OrderBy(o => o.X).ThenBy(o => o.Y).ToList();
                    m_csOldCloud = cPathCloud;
                    Console.WriteLine(cSw.ElapsedMilliseconds);
                    cSw.Stop();
                    Program.ProgressBarChanged2("Splitting polyline", false, 4);
                    Autodesk.AutoCAD.ApplicationServices.Document? doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    Database db = doc.Database;
                    Autodesk.AutoCAD.EditorInput.Editor? ed = doc.Editor;
                    // The document is locked because this runs from the palette rather than a
                    // command; the transaction below is nested inside the lock.
                    using var docLock = doc.LockDocument();
                    List<Point3d> PtPoint3d = new List<Point3d>();
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        Curve curve = nPl as Curve;
                        Plane plane = curve.GetPlane();
                        Point3dCollection ptCol = new Point3dCollection();
                        // nInt is the number of samples and nP the step in curve parameter. A
                        // 100-unit polyline with interval 5 gives nInt 20; with EndParam 4, nP is
                        // 0.2, sampling parameters 0, 0.2 … 3.8 and then the end point. Steps are
                        // even in parameter, not necessarily in distance.
                        double nInt = curve.GetDistAtPoint(curve.EndPoint) / Convert.ToDouble(dlpProfile.m_cIntCampionamento.Value);
                        double nLong = curve.EndParam;
                        double nP = nLong / nInt;
                        double nAcum = 0;
                        do
                        {
                            Point3d cPoint3d = curve.GetPointAtParameter(nAcum);
                            ptCol.Add(cPoint3d);
                            nAcum += nP;
                        } while (nAcum < nLong);
                        ptCol.Add(curve.EndPoint);

                        List<Point3d> cPtOrder = new List<Point3d>();
                        foreach (Point3d nP3d in ptCol)
                        {
                            cPtOrder.Add(nP3d);
                        }
                        Program.ProgressBarChanged2("Analyzing point", false, 5);
                        Point3d cPointOut = Point3d.Origin;
                        // Each sample keeps its own X and Y and takes Z from the nearest cloud
                        // point within the minimum distance; samples with no cloud point in range
                        // are dropped.
                        foreach (Point3d nP3d in cPtOrder)
                        {
                            if (AnpUtil.PointCloudGetNearestPoint(m_cPt3D, nP3d, Convert.ToDouble(dlpProfile.m_cDistMin.Value), ref cPointOut))
                            {
                                PtPoint3d.Add(new Point3d(nP3d.X, nP3d.Y, cPointOut.Z));
                            }
                        }
                        // At least two draped points are needed to draw a polyline; with fewer,
                        // the command ends before anything is changed.
                        if (PtPoint3d.Count < 2)
                        {
                            MessageBox.Show("Inconsistents polyline vertex");
                            Program.AnpProgressBar.Hide();
                            return;
                        }
                        Program.ProgressBarChanged2("Drawing new polyline", false, 6);
                        // The draped 3D polyline goes on the source polyline's layer, the source
                        // is deleted, and the transaction is then committed.
                        Acad3DPolyline cPline = AnpPromptMng.DrawPolyline3D(PtPoint3d, nPl.Layer, false);
                        _ = AnpPromptMng.DeleteEntity(nPl.ObjectId);
                        tr.Commit();
                        // The new polyline's COM ObjectID is turned back into an ObjectId so the
                        // profile refers to the draped polyline.
                        dlpProfile.m_cProfile.PolylineId = new ObjectId(new IntPtr(cPline.ObjectID));
                        Program.ProgressBarChanged2("Creating profile", false, 7);
                        Program.AnpProgressBar.Close();
                        Point3d pPtPlot = dlpProfile.m_cProfile.PlotPoint;
                        // A plot point still at the origin counts as unset. The user is asked for
                        // one, any result other than 0 ends the command, and the chosen point is
                        // flattened to Z 0.
                        if (dlpProfile.m_cProfile.PlotPoint == Point3d.Origin)
                        {
                            if (0 != AnpPromptMng.SelectPoint(out pPtPlot, "\n" + AnpCustomResource.msgSelPoinPlot))// abortito
                            {
                                Program.AnpProgressBar.Hide();
                                return;
                            }
                            pPtPlot = new Point3d(pPtPlot.X, pPtPlot.Y, 0);
                        }
                        dlpProfile.CreateProfile(true, pPtPlot, "", false);
                    }
                }
                else if (isModel)
                {
                    // The model branch projects the selected model's lines using the minimum
                    // distance and sampling interval from the dialog; any status other than Ok
                    // shows GetError and ends the command.
                    if (ProjectionModelLines(dlpProfile.SelectedModel, dlpProfile.m_cDistMin.Value, Convert.ToDouble(dlpProfile.m_cIntCampionamento.Value)) != AnpCommon.Status.Ok)
                    {
                        MessageBox.Show(GetError, "ZENRITRA");
                        Program.AnpProgressBar.Hide();
                        return;
                    }

                }
                InitializeControl();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "ZENRITRA");
            }
            finally
            {
                Program.AnpProgressBar.Hide();
            }
        }
        #endregion

    }
}
