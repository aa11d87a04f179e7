/*
 * Handles the palette's tree-view menu commands. Most handlers read m_TreeViewMenu.SelectedNode,
 * cast its Tag to the domain object for that node kind (assembly, section, volume, profile or
 * surface), and pass the work to manager classes or modal dialogs. Destructive actions first ask
 * for confirmation with msgSureDelObjectSel. Several handlers load the models from
 * Program.AnpDocument.Database and call CreateModel when the list is empty, stopping if that
 * fails. Handlers that change the drawing's structure usually end with InitializeControl, or with
 * removing only the affected node. The ASECTION command reaches this code through
 * Program.MainPalette.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Resources;
using System.Runtime.InteropServices;
using System.IO;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;

using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Color = Autodesk.AutoCAD.Colors.Color;
using Acad = Autodesk.AutoCAD.Interop.Common;


namespace ZenriTra
{
    public partial class AnpPaletteMainUc : UserControl
    {
        #region Funzioni eventi nodi modello
        /// <summary>
        /// Deletes the selected type section. After confirmation it blanks the assembly name in the
        /// entity's xdata, deletes the block, then empties and deletes the assembly's group. Last,
        /// it removes only this tree node instead of rebuilding the whole tree.
        /// </summary>
        void m_mnuDelSezTipo_Click(object sender, EventArgs e)
        {
            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null) return;

            AnpAssembly assembly = node.Tag as AnpAssembly;

            if (MessageBox.Show(Properties.AnpCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                return;

            // The undo mark brackets the xdata, block and group changes, so a single undo in the
            // drawing reverts them together.
            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();

            //Cancello Xdata su entità
            Program.AnpDocument.Database.SetXData(assembly.ObjectId, AnpCommon.AppXDataName, "ANP_ASSEMBLY_NAME", "");
            
            // Cancello gruppo e blocco
            AnpBlockMng.Delete(assembly.ObjectId);
            AnpGroupMng.ClearGroup(assembly.GroupId);
            AnpGroupMng.Delete(assembly.GroupId);

            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();

            // The node is removed after the drawing objects are gone, so the tree stays in step
            // with the database without calling InitializeControl.
            m_TreeViewMenu.SelectedNode.Remove();

        }

        void m_mnuInsertSection_Click(object sender, EventArgs e)
        {
            CreateSezioneTipo();
        }

        void m_mnuCreateSection_Click(object sender, EventArgs e)
        {
            // ShowModalDialog returns only when the dialog closes, so the dialog can be disposed
            // right afterwards.
            AnpAssemblyCreateDlg dlg = new AnpAssemblyCreateDlg();
            Application.ShowModalDialog(dlg);
            dlg.Dispose();
        }

        #endregion

        #region funzioni eventi nodi modello digitale terreno
        /// <summary>
        /// Disegna la superficie stradale ferroviaria 
        /// </summary>
        void m_mnuDrawSurfCorrTotal_Click(object sender, EventArgs e)
        {
            // Declared outside the try so the finally block can close the progress dialog if
            // surface creation throws.
            AnpProgressBar2 cProgress = null;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                
                cProgress = new AnpProgressBar2("Creazione Superficie Stradale", "Creazione Superficie Stradale in corso ...");
                Application.ShowModelessDialog(cProgress);

                // The whole corridor and terrain surface is built inside DrawCorridorsAndTerrain,
                // while the modeless progress dialog stays on screen.
                AnpSurfacesMng surfacesMng = new AnpSurfacesMng();
                surfacesMng.DrawCorridorsAndTerrain();

                cProgress.Close();

                // Runs only when drawing finished without an exception, so the palette is rebuilt
                // from the new database state.
                InitializeControl();
                
                this.Cursor = Cursors.Arrow;
            }

            finally
            {
                if (cProgress != null)
                {
                    cProgress.Close();                    
                }
            }
        }

        /// <summary>
        /// Makes sure at least one model exists before opening the point-projection dialog. Here
        /// CreateModel is called straight away, with no prompt, when the model list is empty.
        /// </summary>
        void m_mnuProjPointInPoly_Click(object sender, EventArgs e)
        {
            List<AnpModel> modelsList;

            Program.AnpDocument.Database.LoadModelsFromDb(out modelsList);

            if (modelsList.Count == 0)
            {
                if (CreateModel() == false)
                    return;
            }

            AnpProjectsPointInPolyDlg dlg = new AnpProjectsPointInPolyDlg();
            Application.ShowModalDialog(dlg);
        }

        /// <summary>
        /// Joins user-selected POINT entities into one 3D polyline. Their positions are collected,
        /// reordered in place by OrderPoints, and drawn in that order with an empty layer name.
        /// </summary>
        void m_mnuUnionPointsInPoly_Click(object sender, EventArgs e)
        {
            //User Select Points
            ObjectId[] pointsIds;
            // The "POINT" filter restricts the selection, and the resulting ids are looked up one
            // by one to read each point's position.
            AnpPromptMng.SelectEntities("POINT", Properties.AnpCustomResource.msgSelectPoint, out pointsIds);

            //Insert Points in List
            List<Point3d> points = new List<Point3d>();
            foreach (ObjectId pointId in pointsIds)
            {
                DBPoint point;
                DBObject obj;
                AnpPromptMng.GetEntityById(pointId, out obj);
                point = obj as DBPoint;
                points.Add(point.Position);
            }

            //Riordino punti
            AnpPointsMng.OrderPoints(ref points);

            //Create polyline
            AnpPromptMng.DrawPolyline3D(points, "", false);
        }

        /// <summary>
        /// Unlike the projection command, this one asks with msgNoModelCreate before creating a
        /// model; answering No or a failed CreateModel cancels the command.
        /// </summary>
        void m_mnuPointOnTriangles_Click(object sender, EventArgs e)
        {
            List<AnpModel> modelsList;

            Program.AnpDocument.Database.LoadModelsFromDb(out modelsList);

            if (modelsList.Count == 0)
            {
                if (MessageBox.Show(Properties.AnpCustomResource.msgNoModelCreate, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    return;

                if (CreateModel() == false)
                    return;
            }

            AnpUtilPointOnTrianglesDlg dlg = new AnpUtilPointOnTrianglesDlg();
            Application.ShowModalDialog(dlg);
        }

        #endregion

        #region funzioni eventi nodi profilo sezioni
        void m_mnuDrawSection_Click(object sender, EventArgs e)
        {
            DoCreateSection();
        }
        // Il comando lavora sulla palette del programma (un'istanza nuova del controllo non ha il tree dei modelli)
        [CommandMethod("ASECTION")]
        public static void CmdCreateSection() => Program.MainPalette.DoCreateSection();

        /// <summary>
        /// Starts drawing a new section from the palette or from ASECTION. It needs at least one
        /// model, picks the first unused section name, and opens the single-section dialog on a
        /// new, not yet saved section prefilled from the settings.
        /// </summary>
        public void DoCreateSection()
        {
            //modelli
            List<AnpModel> modelsList;
            Program.AnpDocument.Database.LoadModelsFromDb(out modelsList);
            if (modelsList.Count == 0)
            {
                if (CreateModel() == false)
                    return;
            }

            //progressivo nome
            List<AnpSection> sectionsList;
            Program.AnpDocument.Database.LoadSectionsFromDb(out sectionsList);

            // The name search starts from the number of existing sections. The do-while always
            // increments before testing, so the first candidate is count+1. Example: sections
            // named with numbers 1, 2 and 4 give count 3, so candidate 4 is taken and 5 is chosen.
            int numSect = sectionsList.Count;
            do
            {
                numSect++;
            }
            while (ExistSezione(Properties.AnpCustomResource.msgSezione + numSect.ToString(), sectionsList));

            //dialog
            AnpSectionSingleDraw dlg = new AnpSectionSingleDraw(new AnpSection(ObjectId.Null)
            {
                Name = Properties.AnpCustomResource.msgSezione + numSect.ToString(),
                Profile = {
                            Sections = { ScaleX = (double)Settings.Default.g_dScalaX/1000,
                                         ScaleY = (double)Settings.Default.g_dScalaY/1000,
                                         FontSize = (double)Settings.Default.g_dAltezzaTesto,
                                         HeightFinche = (double)Settings.Default.g_dAltezzaFinche }
                          }
            });
            // The dialog's section has a null ObjectId. Its scales are the scale settings divided
            // by 1000 (a setting of 500 becomes 0.5), and the text and header heights are the
            // settings cast to double.
            Application.ShowModalDialog(dlg);
        }

        /// <summary>
        /// Opens the edit dialog that matches how the section was made: sections built from a
        /// polyline use AnpSectionFromPolyDlg, all others AnpSectionSingleDraw. The tree is then
        /// rebuilt to show any changes.
        /// </summary>
        private void ModificaSezione()
        {
            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null)
                return;

            AnpSection section = node.Tag as AnpSection;

            if (section.IsFromPoly)
                Application.ShowModalDialog(new AnpSectionFromPolyDlg(section));    // form unico
            else
                Application.ShowModalDialog(new AnpSectionSingleDraw(section));     // form unico

            InitializeControl();
        }
        /// <summary>
        /// Redraws the selected section with its stored settings. ProcessAssepointLine is cleared
        /// before drawing.
        /// </summary>
        private void rigeneraSezioneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null)
                return;

            AnpSection section = node.Tag as AnpSection;
            section.ProcessAssepointLine = false;

            List<string> voci = new List<string>();


            // Sections not built from a polyline are drawn from the profile's terrain model. If
            // that model cannot be found, the command stops silently. The corridor model lookup
            // result is not checked, and drawing goes ahead with whatever GetModel outputs.
            if (!section.IsFromPoly)
            {
                AnpModel terrainModel;
                if (Program.AnpDocument.Database.GetModel(section.Profile.ModelHandle, out terrainModel) == false)
                    return;

                AnpModel corridorsModel;
                Program.AnpDocument.Database.GetModel(section.Profile.ModelProjHandle, out corridorsModel);

                //Draw section
                AnpSectionsMng sezioneMng = new AnpSectionsMng();
                sezioneMng.DrawSectionSingle(section, section.Profile, terrainModel, corridorsModel, ref voci);
            }
            else
            {
                // Polyline-based sections are redrawn from their section polyline and starting
                // elevation QuotaStart instead of from the models.
                AnpSectionsMng PolySezioneMng = new AnpSectionsMng();
                PolySezioneMng.DrawSectionFromPolyline(section.PolylineSectionId, section.QuotaStart, section.Profile, section, ref voci);
            }
        }

        /// <summary>
        /// Sets the remarkable points of the selected section. Any status other than Ok shows the
        /// manager's static LastError text.
        /// </summary>
        void SectionRemarkablePoint_Click(object sender, EventArgs e)
        {
            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null)
                return;

            AnpSection section = node.Tag as AnpSection;                                                                      

            AnpSectionsMng sect = new AnpSectionsMng();
            if (sect.RemarkablePointSectionSet(section) != AnpCommon.Status.Ok)
            {
                MessageBox.Show(AnpSectionsMng.LastError, "Analist Project");
            }
        }

        /// <summary>
        /// Runs the section build. On a false result it shows the same static LastError message
        /// used by the remarkable-point command.
        /// </summary>
        private void m_mnuPropertyBuild_Click(object sender, EventArgs e)
        {
            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null)
                return;

            AnpSection section = node.Tag as AnpSection;

            AnpSectionsMng AnpSectMng = new AnpSectionsMng();

            if (!AnpSectMng.Build(section))
            {
                MessageBox.Show(AnpSectionsMng.LastError, "Analist Project");
            }
        }

        /// <summary>
        /// Deletes the selected section after confirmation. The section polyline id is passed only
        /// when the section was built from a polyline; otherwise ObjectId.Null is passed. The tree
        /// node is removed afterwards.
        /// </summary>
        void eliminaSezioneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null)
                return;

            if (MessageBox.Show(Properties.AnpCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                return;
            
            AnpSection section = node.Tag as AnpSection;
            ObjectId linePl= ObjectId.Null;
            if (section.IsFromPoly)
                linePl = section.PolylineSectionId;

            this.Cursor = Cursors.WaitCursor;
            AnpSectionsMng AnpSectMng = new AnpSectionsMng();
            AnpSectMng.DeleteSection(section, true, true, linePl);

            this.Cursor = Cursors.Arrow;

            m_TreeViewMenu.SelectedNode.Remove();
        }

        void proprietàToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ModificaSezione();
        }
        #endregion

        #region funzioni eventi nodi Volume
        /// <summary>
        /// Deletes the selected volume after confirmation. It clears the volume's layers, deletes
        /// its block, and removes the node.
        /// </summary>
        void m_mnuVolDelete_Click(object sender, EventArgs e)
        {
            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null)
                return;

            if (MessageBox.Show(Properties.AnpCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                return;

            AnpVolumeModel volume = node.Tag as AnpVolumeModel;

            // Layer names come from LayerVolumi plus "_" and the upper-cased volume name. For a
            // volume named "v1", the prefix ends in "_V1", and layers with the suffixes _RIPORTO,
            // _STERRO and _TESTI, as well as the bare prefix, are cleared.
            string intLayerElev = AnpCommon.LayerVolumi + "_" + volume.Name.ToUpper();

            AnpLayerMng.Clear(intLayerElev + "_RIPORTO", true);
            AnpLayerMng.Clear(intLayerElev + "_STERRO", true);
            AnpLayerMng.Clear(intLayerElev, true);
            AnpLayerMng.Clear(intLayerElev + "_TESTI", true);

            AnpBlockMng.Delete(volume.ObjectId);


            m_TreeViewMenu.SelectedNode.Remove();
        }

        void m_mnuVolProprieta_Click(object sender, EventArgs e)
        {
            ModificaVolume();
        }

        #endregion

        /// <summary>
        /// Draws plan lines between matching intersection points of consecutive sections of the
        /// selected profile. In each section, its section polyline is intersected with its project
        /// polyline. The n-th intersection of one section is joined to the n-th intersection of the
        /// next.
        /// </summary>
        void m_mnuPolySectionIntersect_Click(object sender, EventArgs e)
        {
            AnpSurfacesMng surfacesMng = new AnpSurfacesMng();

            // nodo profilo selezionato 
            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null) return;
            AnpProfile profile = node.Tag as AnpProfile;

            List<AnpSection> sections;
            GetSections(profile, true, out sections);

            if (sections.Count == 0)
                return;

            // The profile's draw scales are used to map section-space points back onto the plan.
            double scaleX = profile.Sections.ScaleXDraw;
            double scaleY = profile.Sections.ScaleYDraw;

            //ciclo sulle sezioni
            for (int i = 1; i < sections.Count; i++)
            {
                AnpSection sectionPrec = sections[i - 1];
                AnpSection sectionNext = sections[i];
                //poli in sezione
                List<Point3d> pointsEditSect = AnpPolylineMng.GetPoints3DFromPolyline(sectionPrec.PolylineSectionId);
                List<Point3d> pointsEditRef = AnpPolylineMng.GetPoints3DFromPolyline(sectionPrec.PolylineProjId);
                //intersezioni in prima sezione
                List<Point3d> intPoint1;
                AnpPolylineMng.GetIntersectPoints(pointsEditSect, pointsEditRef, out intPoint1);
                //poli in successiva
                List<Point3d> pointsNextSect = AnpPolylineMng.GetPoints3DFromPolyline(sectionNext.PolylineSectionId);
                List<Point3d> pointsNextRef = AnpPolylineMng.GetPoints3DFromPolyline(sectionNext.PolylineProjId);
                //intersezioni in seconda sezione
                List<Point3d> intPoint2;
                AnpPolylineMng.GetIntersectPoints(pointsNextSect, pointsNextRef, out intPoint2);
                for (int j = 0; j < intPoint1.Count; j++)
                {
                    // Intersections are paired by index, so the shorter list sets the count. For
                    // example, 3 intersections in one section and 2 in the next draw lines for j =
                    // 0 and 1, then the loop stops.
                    if (intPoint2.Count < j + 1)
                        break;

                    Point2d intp1 = new Point2d(intPoint1[j].X, intPoint1[j].Y);
                    Point2d intp2 = new Point2d(intPoint2[j].X, intPoint2[j].Y);

                    // Only X and Y of each intersection are kept as a 2D section point before it
                    // is moved to the plan for that section.
                    Point3d pointPlanFrom = surfacesMng.TransferSectPointOnPlan(intp1, sectionPrec, scaleX, scaleY);
                    Point3d pointPlanTo = surfacesMng.TransferSectPointOnPlan(intp2, sectionNext, scaleX, scaleY);

                    AnpPromptMng.DrawLine(pointPlanFrom, pointPlanTo, "");
                }
            }
        }

        /// <summary>
        /// Computes the surface of a model's triangles. It ensures a model exists, then lets the
        /// user pick one. Cancel or no selected model ends the command.
        /// </summary>
        void m_mnuCalcolaSuperficieTriangoli_Click(object sender, EventArgs e)
        {
            List<AnpModel> modelsList;

            Program.AnpDocument.Database.LoadModelsFromDb(out modelsList);

            if (modelsList.Count == 0)
            {
                if (CreateModel() == false)
                    return;
            }

            AnpUtilModelSelDlg dlg = new AnpUtilModelSelDlg();
            if (Application.ShowModalDialog(dlg) == DialogResult.Cancel)
                return;

            AnpModel model = dlg.ModelSelected;
            if (model == null)
                return;

            AnpSurfacesMng.CalculateTrianglesSurface(model);
        }

        /// <summary>
        /// Allarga una polyline 3d costruendo un offset delle singole
        /// sezioni
        /// </summary>
        void m_mnuOffsetPloy3d_Click(object sender, EventArgs e)
        {
            // ent holds the selected polyline and is used later for its ObjectId and layer.
            Entity ent;
            int res;
            // The prompt repeats, writing msgFoundZero each time, while the selection returns
            // Error. A Delete result ends the command, and any other result continues.
            do
            {
                res = AnpPromptMng.SelectEntity(out ent, "POLYLINE", Properties.AnpCustomResource.msgSelPolyline, "");
                if (res == (int)AnpPromptMng.SelResult.Error)
                {
                    Program.AnpDocument.ActiveEditor.WriteMessage(Properties.AnpCustomResource.msgFoundZero);
                }
            }
            while (res == (int)AnpPromptMng.SelResult.Error);

            if (res == (int)AnpPromptMng.SelResult.Delete)
                return;

            Dialogs.Utility.AnpOffsetPoly3dDlg dlg = new Dialogs.Utility.AnpOffsetPoly3dDlg();
          
            // This dialog is shown with WinForms ShowDialog, while other dialogs in this file use
            // Application.ShowModalDialog.
            if (dlg.ShowDialog() != DialogResult.OK)
                return;

            //Layer Dialog
            string cName = dlg.m_cLayerName.Text; cName = cName.TrimEnd();
            if (string.IsNullOrEmpty(cName) == false)
            {
                Color colore = null;
                short cIndex = Convert.ToInt16(dlg.m_nLayerColor.Value);
                if (cIndex != 0) colore = Color.FromColorIndex(ColorMethod.ByLayer, cIndex);
                ObjectId layerId;
                if (AnpLayerMng.Create(cName, true, colore, false, out layerId))
                    AnpLayerMng.SetLayerToEntity(layerId, ent);
            }

            // dist2D and dist3D are read from the dialog's numeric fields and passed on to
            // GetOffsetPoly3D.
            double dist2D = Convert.ToDouble(dlg.m_NumDist2D.Value);
            double dist3D = Convert.ToDouble(dlg.m_NumDist3D.Value);
            // recupero la polilinea da ridisegnare
            bool bChiusa = false;
            // bChiusa starts as false and ends as true if either the source Polyline3d is closed
            // or its first and last vertices coincide.
            DBObject obj;
            // Closure is read from the source polyline when GetEntityById succeeds. The
            // start-equals-end test below can also set the closed flag.
            if (AnpPromptMng.GetEntityById(ent.ObjectId, out obj) == true)
            {
                Polyline3d plSource = obj as Polyline3d;
                if (plSource != null && plSource.Closed)
                    bChiusa = true;
            }

            List<Point3d> points = AnpPolylineMng.GetPoints3DFromPolyline(ent.ObjectId);
            // With constant level checked, every vertex's Z becomes dist3D (for example 12.5), and
            // dist3D is then set to 0. The value therefore acts as a fixed elevation and reaches
            // the offset as 0.
            if (dlg.m_ckCostantLevel.Checked == true)
            {
                for (int i = 0; i < points.Count; i++)
                {
                    Point3d point = points[i];
                    point = new Point3d(point.X, point.Y, dist3D);
                    points[i] = point;
                }
                dist3D = 0;
            }
            // Coincident end points count as closed only with more than two vertices, and only on
            // an exact distance of zero.
            if (points.Count > 2)
            {
                Point3d pStart = points[0];
                Point3d pEnd = points[points.Count - 1];
                // verifico che sia chiusa
                if (pStart.DistanceTo(pEnd) == 0)
                    bChiusa = true;
            }

            // The offset polyline is drawn on the source entity's layer, then that layer and the
            // closed flag worked out above are set again on the new COM object.
            Acad3DPolyline poly3d = AnpPromptMng.DrawPolyline3D(AnpPromptMng.GetOffsetPoly3D(points, dist2D, dist3D), ent.Layer, false);
            //disegno la poly
            poly3d.Layer = ent.Layer;
            //disegno la poly come chiusa
            poly3d.Closed = bChiusa;
        }

        #region funzioni eventi nodi profilo
        /// <summary>
        /// Draws the slope diagram of the selected profile on the LayerProfiliPendenze layer and
        /// groups the drawn entities. It stores the group and polyline handles in the profile's
        /// xdata, then updates the profile's slope texts and rebuilds the tree.
        /// </summary>
        void m_mnuProfilePolyPendenze_Click(object sender, EventArgs e)
        {
            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null)
                return;

            AnpProfile profile = node.Tag as AnpProfile;

            //crea layer
            string layerName = AnpCommon.LayerProfiliPendenze;
            ObjectId layerId;
            AnpLayerMng.Create(layerName, true, null, false, out layerId);
            //disegna pendenze
            List<Acad.AcadEntity> ent = new List<Acad.AcadEntity>();
            ObjectId polylinePendenzeId;
            // DrawPendenze fills ent with the drawn entities and returns the slope polyline id. If
            // it fails, nothing is grouped or stored.
            if (!AnpUtil.DrawPendenze(layerName, profile.ScaleX, profile.ScaleY, 1.2, ref ent, out polylinePendenzeId, true, false))
                return;

            profile.PolylinePendenzeId = polylinePendenzeId;
            //crea un gruppo con tutti gli oggetti
            Acad.AcadGroup group = AnpGroupMng.CreateGroup(profile.GroupName + "_PENDENZE", ent);
            // The COM group's ObjectID is wrapped in an IntPtr to build a managed ObjectId, so its
            // handle can be written to xdata.
            ObjectId groupId = new ObjectId(new IntPtr(group.ObjectID));

            //assegna ad xdata profilo gid e id deil'polyline
            string handleStr = groupId.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXData(profile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PENDENZEGID", handleStr);
            long plHandle;
            AnpPromptMng.GetHandleByObjectId(polylinePendenzeId, out plHandle);
            Program.AnpDocument.Database.SetXData(profile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPENDENZEID", plHandle.ToString());
            //nell'xdata della polylinePendenza salvo la scala x
            Program.AnpDocument.Database.SetXData(polylinePendenzeId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROJSCALE", profile.ScaleYDraw.ToString());

            // aggiorno i testi info del profilo secondo lo stile
            AnpProfileMng profMng = new AnpProfileMng();
            double max, min, media;
            if (profMng.GetPendenze(profile, out max, out min, out media))
            {
                // Slopes are formatted with the "n" format and g_nNumCifre decimals. With 2
                // digits, a value of 3.456 becomes "3.46 %", and the current culture sets the
                // separators.
                int cifre = Settings.Default.g_nNumCifre;
                string strMax = max.ToString("n" + cifre.ToString()) + " %";
                string strMin = min.ToString("n" + cifre.ToString()) + " %";
                string strMedia = media.ToString("n" + cifre.ToString()) + " %";

                AnpPromptMng.SetTextValue(profile.TextPendMinId, strMax);
                AnpPromptMng.SetTextValue(profile.TextPendMaxId, strMin);
                AnpPromptMng.SetTextValue(profile.TextPendMediaId, strMedia);
            }

            InitializeControl();
        }

        /// <summary>
        /// Removes the slope diagram. Confirmation is asked before the selected node is checked.
        /// The slope group is emptied and deleted, then the slope polyline is erased.
        /// </summary>
        void m_mnuProfilePolyPendenzeDel_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(Properties.AnpCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                return;

            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null)
                return;
            AnpProfile profile = node.Tag as AnpProfile;

            AnpGroupMng.ClearGroup(profile.PendenzeGroupId);
            AnpGroupMng.Delete(profile.PendenzeGroupId);
            AnpPromptMng.DeleteEntity(profile.PolylinePendenzeId);
        }

        /// <summary>
        /// Opens the dialog for inserting section blocks along the selected profile. It needs a
        /// valid, non-erased project profile polyline and at least one drawn section, and warns
        /// with a resource message otherwise.
        /// </summary>
        void m_mnuInsertSectionsBlock_Click(object sender, EventArgs e)
        {
            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null)
                return;

            AnpProfile profile = node.Tag as AnpProfile;

            //profilo di progetto deve esistere
            if (profile.PolylineProjId.IsValid == false || profile.PolylineProjId.IsErased == true)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrorNoProfProj);
                return;
            }

            List<AnpSection> sections;
            // A false return from GetDrawSections ends the command without a message; an empty
            // list shows msgErrorNoSectDraw.
            if (!GetDrawSections(profile, false, false, out sections))
                return;
            if (sections.Count == 0)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrorNoSectDraw);
                return;
            }

            Application.ShowModalDialog(new AnpSectionsBlockInsDlg(profile, sections));
        }
        /// <summary>
        /// Zooms to the selected profile's polyline. It runs only when the profile's PointRefId is
        /// valid and not erased, and the polyline has at least two vertices.
        /// </summary>
        void m_mnuDisegnoProfiloView_Click(object sender, EventArgs e)
        {
            AnpProfile profile = m_TreeViewMenu.SelectedNode.Tag as AnpProfile;
            if (profile.PointRefId.IsValid == true)
            {
                if (profile.PointRefId.IsErased == false)
                {
                    List<Point3d> polyPoints = AnpPolylineMng.GetPoints3DFromPolyline(profile.PolylineProfileId);
                    if (polyPoints.Count < 2) return;
                    int last = polyPoints.Count;
                    // The window goes 40 units left of the first vertex, 10 units right of the
                    // last, and 100 above and below them. First (0,0) and last (500,20) give
                    // (-40,-100) to (510,120).
                    Point3d pointMin = new Point3d(polyPoints[0].X - 40, polyPoints[0].Y - 100, 0.0);
                    Point3d pointMax = new Point3d(polyPoints[last - 1].X + 10, polyPoints[last - 1].Y + 100, 0.0);
                    AnpPromptMng.ZoomWindow(pointMin, pointMax);
                }
            }
        }
        #endregion

        #region funzioni eventi nodi surface
        /// <summary>
        /// Extracts the outer contour of a surface layer's 3D faces. It builds base points below
        /// the lowest face vertex and, if the user agrees, draws a base polyline, a strip mesh
        /// between contour and base, and a triangulated base surface.
        /// </summary>
        void m_mnuEstraiContorno_Click(object sender, EventArgs e)
        {
            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null)
                return;

            AnpSurface surface = node.Tag as AnpSurface;
            if (surface == null)
                return;

            // avvio progress bar
            Program.AnpProgressBar = new AnpProgressBar(Properties.AnpCustomResource.msgExtrBound, Properties.AnpCustomResource.msgExtrBoundInProgr, true, 2, 2);
            Program.AnpProgressBar.DoShow();

            //matrice di passaggio rispetto a ucs corrente
            Autodesk.AutoCAD.Geometry.Matrix3d ucsMat = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;
            Autodesk.AutoCAD.Geometry.Matrix3d ucsMatInv = ucsMat.Inverse();

            //// recupero lista grip (Pt3d in UCS world)
            List<AnpEntity> faces;
            AnpFacesMng.GetFaces3DFromLayer(surface.LayerName, out faces, true);

            // estraggo il contorno in un pezzo solo da questa lista di grip
            List<AnpLine> lines;
            // An empty line list means no contour could be extracted, and the message reports that
            // the base already exists.
            AnpFacesMng.ExtractContourn(faces, true, out lines);
            if (lines.Count == 0)
            {
                //chiudo progressbar
                Program.AnpProgressBar.Close();

                // Il contorno esiste già nei vertici della faccia
                MessageBox.Show("It is not possible to extract the contour from " + surface.LayerName + ".\n The basement exists!");

                return;
            }
            //chiudo progressbar
            Program.AnpProgressBar.Close();

            List<Point3d> cPoints = AnpPolylineMng.GetPoints3dFromLines(lines);
            //portiamo in UCS corrente i punti di striscia
            List<Point3d> cStripPoints = new List<Point3d>();
            foreach (Point3d point in cPoints)
                cStripPoints.Add(point.TransformBy(ucsMatInv));

            // elenco punti di base
            List<Point3d> cBasePoints = new List<Point3d>();
            // Fewer than three contour points cannot form a closed perimeter, so the command
            // stops.
            if (cStripPoints.Count(p => true) < 3)
            {
                //chiudo progressbar
                Program.AnpProgressBar.Close();

                // Non ho estratto nessun contorno!
                MessageBox.Show("Error on cPoints count");
                return;
            }
            if (cStripPoints.Count(p => true) > 0)
            {
                // calcolo bounding box delle grip estratte
                List<AnpEntity> gripsModel;
                // The faces are read again, this time with the last argument false, to collect
                // every face vertex for the elevation range.
                if (AnpFacesMng.GetFaces3DFromLayer(surface.LayerName, out gripsModel, false) == false)
                {
                    //chiudo progressbar
                    Program.AnpProgressBar.Close();

                    //Errato layer passato
                    MessageBox.Show("Extend not definied on layer " + surface.LayerName);
                    return;
                }
                List<Point3d> points = AnpFacesMng.GetPointsFromFaces(gripsModel);
                // calcolo bounding box del lavoro corrente
                AnpUtil.TransformBy(ref points, ucsMatInv);
                if (points.Count == 0)
                {
                    //chiudo progressbar
                    Program.AnpProgressBar.Close();

                    MessageBox.Show("Error on AnpUtil.TrasformBy");
                    return;
                }

                double zMin, zMax;
                AnpUtil.GetMinMaxFromPoints(points, out zMin, out zMax);
                // The base is placed 0.01 below the lowest face vertex in UCS. A lowest Z of
                // 102.35 gives base points at 102.34, each keeping the X and Y of its contour
                // point.
                zMin = zMin - 0.01;
                foreach (Point3d point in cStripPoints)
                {
                    Point3d basePoint = new Point3d(point.X, point.Y, zMin);
                    cBasePoints.Add(basePoint);
                }
            }
            if (MessageBox.Show(Properties.AnpCustomResource.msgAskBasement, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                ObjectId layerBase;
                string sLayerMod = surface.LayerName;
                string sLayerBase = surface.LayerName + "_BASE";

                // The base layer is created if needed and emptied, so repeated runs replace any
                // earlier base instead of stacking on it.
                AnpLayerMng.Create(sLayerBase, true, null, false, out layerBase);
                AnpLayerMng.Clear(sLayerBase, true);        //se esiste, vuoto quello esistente


                // converto l'estrazione dall'ucs corrente a quella del mondo
                List<Point3d> cPointsW = new List<Point3d>();
                foreach (Point3d point in cBasePoints)
                    cPointsW.Add(point.TransformBy(ucsMat));

                // disegno il perimetro chiuso a quota delle grip
                Acad3DPolyline poly = AnpPromptMng.DrawPolyline3D(cPointsW, surface.LayerName + "_BASE", false);
                ObjectId polyId = new ObjectId(new IntPtr(poly.ObjectID));

                //disegno la superficie di striscia
                AnpPromptMng.DrawMeshFromStrip(cStripPoints, cBasePoints, sLayerMod, ucsMat);

                // A temporary model named "BASE_MESH" holds only the base layer. Triangulation is
                // told not to clear before it runs.
                AnpModel basementModel = new AnpModel("BASE_MESH");
                basementModel.AddLayer(new AnpLayer(sLayerBase, layerBase));

                AnpTerrainMng terrainMng = new AnpTerrainMng();
                terrainMng.ClearBeforeTriangulate = false;

                List<Acad.AcadEntity> entitiesOut = new List<Acad.AcadEntity>();


                AnpBorder rim = new AnpBorder(Properties.AnpCustomResource.msgContEsterno, polyId, AnpBorderType.OUT, false, "");
                // The border is moved into the current UCS to match the points used in
                // triangulation.
                rim.TransformBy(ucsMatInv);

                double cMinQuota = 50000;   //non cancella minimo
                // The surface is created on the surface layer with the outer border and no inner
                // borders. The output is also named after the layer with a ".txt" suffix.
                terrainMng.CreateSurfaceWithBorders(sLayerMod, 0,
                    basementModel, ObjectId.Null,
                    rim, new List<AnpBorder>(),
                    cMinQuota, false,
                    ref entitiesOut, sLayerMod + ".txt", 0, false);
            }
        }

        #endregion

        /// <summary>
        /// Opens the sewer profile dialog for the selected profile. A PointH1 equal to the origin
        /// triggers a prompt: answering No cancels, and Yes redraws the profile before the dialog
        /// opens.
        /// </summary>
        void m_mnuInsProfiloFognaturaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null)
                return;

            AnpProfile profile = node.Tag as AnpProfile;
            if (profile == null)
                return;

            if (profile.PointH1 == Point3d.Origin)
            {
                if (MessageBox.Show(Properties.AnpCustomResource.msgRedrawProfile, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    return;
                ReDrawProfile(profile);
            }

            Application.ShowModalDialog(new AnpProfileFognatureDlg(profile));
        }

        void m_mnuDelProfiloFognaturaToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Creates a profile from a file. The first free name is chosen like section names:
        /// lblProfile plus a number starting at count+1, incremented while ExistProfile finds it
        /// taken. The tree is rebuilt after the dialog closes.
        /// </summary>
        void m_mnuProfileFromFile_Click(object sender, EventArgs e)
        {
            //legge lista profili
            List<AnpProfile> profiles;
            Program.AnpDocument.Database.LoadProfilesFromDb(out profiles);

            //profilo originale da usare
            int numP = profiles.Count;
            do
            {
                numP++;
            }
            while (ExistProfile(Properties.AnpCustomResource.lblProfile + numP.ToString(), profiles));

            //form
            Application.ShowModalDialog(new AnpProfileFromFileDlg(new AnpProfile(Properties.AnpCustomResource.lblProfile + numP.ToString()), false ,true));

            InitializeControl();
        }

        /// <summary>
        /// Opens the dialog for editing the progressives of the selected profile. The list comes
        /// from GetProgressiveFromProfile using the profile's ScaleYDraw and QuotaRif, and the tree
        /// is rebuilt afterwards.
        /// </summary>
        void m_mnuProfiloFileProgr_Click(object sender, EventArgs e)
        {
            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null)
                return;

            AnpProfile profile = node.Tag as AnpProfile;
            if (profile == null)
                return;

            // extAssis starts false and is passed by ref, so GetProgressiveFromProfile can change
            // it; it is not read again here.
            bool extAssis = false;
            double cScalaX = profile.ScaleYDraw;
            AnpProfileMng profileMng = new AnpProfileMng();
            List<AnpPoint> listaPK = profileMng.GetProgressiveFromProfile(profile, cScalaX, profile.QuotaRif, ref extAssis);

            Application.ShowModalDialog(new AnpProfileModProgrDlg(profile, listaPK));
            InitializeControl();
        }
    }
}
