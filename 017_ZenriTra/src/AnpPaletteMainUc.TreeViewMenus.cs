/*
 * Click handlers for the palette's tree-view context menus and tool menu items, each running one
 * drawing task in the active AutoCAD document. Most handlers read the selected tree node's Tag as
 * a profile, point group or surface, gather input through AnpPromptMng prompts and modal dialogs,
 * and then pass the work to a manager class such as AnpPointsMng, AnpProfileMng, AnpSurfacesMng or
 * AnpModelMng. Prompt helpers return zero when the user picks something, and a handler stops as
 * soon as a prompt or dialog is cancelled. Handlers that add or change groups, profiles or
 * surfaces end by calling InitializeControl, which refreshes the tree. Shared state is limited to
 * the tree's selected node, the save-file dialog and the document held in Program.AnpDocument.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;
using System.Linq;
using System.Drawing;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;

using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Color = Autodesk.AutoCAD.Colors.Color;


namespace ZenriTra
{
    public partial class AnpPaletteMainUc : UserControl
    {
        #region "TREE VIEW"
        /// <summary>
        /// Asks for one 2D or 3D polyline and then runs fence selections along its vertices.
        /// </summary>
        private void selezionaEntitàToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Entity cEntity;
            // Any non-zero return value is treated as nothing found. Only zero continues with
            // the selected entity.
            if (AnpPromptMng.SelectEntity(out cEntity, /*Option*/ "LWPOLYLINE,POLYLINE",
                                            Properties.AnpCustomResource.msgSelPolyline, "") != 0)
            {
                Program.AnpDocument.ActiveEditor.WriteMessage(Properties.AnpCustomResource.msgFoundZero);
                return;
            }

            // The fence selection is repeated a fixed 100 times, each time with the same vertex
            // list read from the picked polyline.
            for (int i = 0; i < 100; i++)
            {
                AnpPromptMng.SelectFence(AnpPolylineMng.GetPoints3DFromPolyline(cEntity.Id));
            }
        }

        /// <summary>
        /// Writes the selected point group to a data file in the local working folder and then runs
        /// the external total-station program on that folder. Nothing happens if no node is
        /// selected or the program path does not exist.
        /// </summary>
        private void esportaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode oNode = m_TreeViewMenu.SelectedNode;
            if (oNode == null)
                return;

            String oTotalStationExePath = AnpCommon.TotalStationExePath;
            if (!File.Exists(oTotalStationExePath))
                return;

            // Elimna vecchio file dati
            String oTotalStationFilePath = AnpCommon.LocalAnalistFolderPath + @"\coordinate.dat";
            if (File.Exists(oTotalStationFilePath))
                File.Delete(oTotalStationFilePath);

            AnpGroupPoints oGroupPoints = oNode.Tag as AnpGroupPoints;
            // A group whose points were never loaded gets them from the drawing layer with the
            // group's name, and it is then added to the document's group list.
            if (oGroupPoints.Points == null || oGroupPoints.Points.Count == 0)
            {
                AnpPointsMng oPointMng = new AnpPointsMng();
                List<AnpPoint> arrPoints;
                oPointMng.GetPointsFromLayer(oGroupPoints.Name, out arrPoints);
                oGroupPoints.Points = arrPoints;
                Program.AnpDocument.Database.GroupPointsList.Add(oGroupPoints);
            }

            // Scrittura file dati per la stazione totale
            TextWriter oWriterDatFile = new StreamWriter(oTotalStationFilePath);
            String sRow = "";
            // Each row is Name|X|Y|Z|Codice, and the Name field and its separator are left out
            // when the name is empty. The "n3" format uses the current culture, so with en-US a
            // point named P1 at (1234.5, 567.25, 12) with code C becomes
            // "P1|1,234.500|567.250|12.000|C".
            foreach (AnpPoint oPoint in oGroupPoints.Points)
            {
                sRow = "";
                if (!String.IsNullOrEmpty(oPoint.Name))
                {
                    sRow = oPoint.Name + "|";
                }

                sRow = sRow + oPoint.Point.X.ToString("n3") + "|";
                sRow = sRow + oPoint.Point.Y.ToString("n3") + "|";
                sRow = sRow + oPoint.Point.Z.ToString("n3");
                sRow = sRow + "|" + oPoint.Codice;

                oWriterDatFile.WriteLine(sRow);
            }

            // The writer must be closed before the external process starts so the file is complete
            // on disk.
            oWriterDatFile.Flush();
            oWriterDatFile.Close();

            // Chiama l'esportazione sulla stazione totale
            ProcessStartInfo oProcessInfo = new ProcessStartInfo();
            oProcessInfo.FileName = oTotalStationExePath;
            // The folder path and the EXPORT keyword are each wrapped in quotes, so a folder path
            // with spaces still arrives as one argument.
            oProcessInfo.Arguments = "\"" + AnpCommon.LocalAnalistFolderPath + "\" " + "\"EXPORT\"";
            // Avvia il Processo
            using (Process oProcessApp = Process.Start(oProcessInfo))
            {
                // Blocks the palette until the external program exits.
                oProcessApp.WaitForExit();
            }

        }

        /// <summary>
        /// Draws the table for the selected profile at a picked point. The export dialog is created
        /// with true here and with false for the file export, and its settings decide the table
        /// rows and whether projected data is used.
        /// </summary>
        private void m_mnuDrawProfileTable_Click(object sender, EventArgs e)
        {
            AnpProfile oNodeProfile = m_TreeViewMenu.SelectedNode.Tag as AnpProfile;
            if (oNodeProfile == null) return;

            AnpProfileExportDlg oDlg = new AnpProfileExportDlg(true);
            if (Application.ShowModalDialog(oDlg) == System.Windows.Forms.DialogResult.Cancel)
                return;

            Point3d StartPoint = Point3d.Origin;
            // Any non-zero result means the point pick was cancelled, and nothing is drawn.
            if (AnpPromptMng.SelectPoint(out StartPoint, "\n" + Properties.AnpCustomResource.msgSelPoinPlot) != 0) return;

            AnpProfileMng oProfileMng = new AnpProfileMng();
            oProfileMng.DrawTableProfile(oNodeProfile, StartPoint, oDlg.Finche, oDlg.IsProfileProj);
        }

        /// <summary>
        /// Exports the selected profile to a text file. The dialog supplies the rows, the field
        /// separator and the projected flag, and the save dialog supplies the target path.
        /// </summary>
        private void esportaProfiloToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AnpProfile oNodeProfile = m_TreeViewMenu.SelectedNode.Tag as AnpProfile;
            if (oNodeProfile == null) return;

            AnpProfileExportDlg oDlg = new AnpProfileExportDlg(false);
            if (Application.ShowModalDialog(oDlg) == System.Windows.Forms.DialogResult.Cancel)
                return;

            // The filter only offers extensions. The file content follows the separator chosen in
            // the dialog, whatever extension is picked.
            m_cSaveFileDialog.Filter = "Csv files|*.csv|Txt files|*.txt|Dat files|*.dat";
            if (m_cSaveFileDialog.ShowDialog() == DialogResult.Cancel)
                return;
            String sOutName = m_cSaveFileDialog.FileName;

            AnpProfileMng oMng = new AnpProfileMng();
            oMng.ExportProfile(sOutName, oNodeProfile, oDlg.Finche, oDlg.Separator, oDlg.IsProfileProj);
        }

        /// <summary>
        /// Imports points into a new group with a unique name made from the group label plus a
        /// number. Counting starts at the number of existing groups plus one and goes up until the
        /// name is unused. For example, with groups labelled 1, 2 and 4, the count is 3, so 4 is
        /// tried first and is taken, and the new group gets 5.
        /// </summary>
        private void importaPuntiDaTotalStationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<AnpGroupPoints> arrGroups;
            Program.AnpDocument.Database.LoadGroupsPointsFromDb(out arrGroups);
            int nGroup = arrGroups.Count;

            do
            {
                nGroup++;
            } while (ExistGroupPoints(Properties.AnpCustomResource.lblGroupPoints + nGroup.ToString(), arrGroups));

            String sCurGroup = Properties.AnpCustomResource.lblGroupPoints + nGroup.ToString();

            AnpPointsMng oPointMng = new AnpPointsMng();
            // False selects the total-station import. The file import below runs the same steps
            // and passes true.
            oPointMng.ImportPointsFromTotalStation(sCurGroup, false);

            // Rebuilds the tree so the new group shows up.
            InitializeControl();
        }

        /// <summary>
        /// Same naming and refresh steps as the total-station import, but the points are read from
        /// a file.
        /// </summary>
        private void m_mnuImportPointsFromFile_Click(object sender, EventArgs e)
        {
            List<AnpGroupPoints> arrGroups;
            Program.AnpDocument.Database.LoadGroupsPointsFromDb(out arrGroups);
            int nGroup = arrGroups.Count;

            do
            {
                nGroup++;
            } while (ExistGroupPoints(Properties.AnpCustomResource.lblGroupPoints + nGroup.ToString(), arrGroups));

            String sCurGroup = Properties.AnpCustomResource.lblGroupPoints + nGroup.ToString();

            AnpPointsMng oPointMng = new AnpPointsMng();
            oPointMng.ImportPointsFromTotalStation(sCurGroup, true);

            InitializeControl();
        }
        /// <summary>
        /// Forwards the click to the render export manager. No input is gathered here.
        /// </summary>
        private void toolStripMenuItem5_Click(object sender, EventArgs e)
        {
            AnpOnreRenderExportMng.ExportForOneRayRT();
        }

        /// <summary>
        /// Forwards the click to the render manager's XML export.
        /// </summary>
        private void toolStripMenuItem6_Click(object sender, EventArgs e)
        {
            AnpOnreRenderExportMng.ExportOneRenderXmlFile();
        }

        /// <summary>
        /// Sorts the triangles of a chosen model onto two new layers, depending on whether each
        /// face lies inside a picked closed polyline. For a model named "road" the layers are
        /// ANP_ROAD_INT, with colour index 40, and ANP_ROAD_EXT, in green.
        /// </summary>
        private void dividiModelloTriangoliToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AnpModelSelDlg oDlg = new AnpModelSelDlg();
            if (Application.ShowModalDialog(oDlg) == System.Windows.Forms.DialogResult.Cancel)
                return;
            AnpModel oModel = oDlg.ModelSel;

            Entity cEntity;
            if (!AnpPromptMng.SelectPolyline(out cEntity, ""))
                return;

            List<Point3d> arrPointClose = AnpPolylineMng.GetPoints3DFromPolyline(cEntity.ObjectId);
            String sCurLayerPrefix = "ANP_" + oModel.Name.ToUpper();
            ObjectId idInteriorLayer, idExternLayer;

            // Layer delle facce interne
            Color layerColor = Color.FromColorIndex(ColorMethod.ByAci, 40);
            AnpLayerMng.Create(sCurLayerPrefix + "_INT", true, layerColor, false, out idInteriorLayer);

            // Layer delle facce esterne
            layerColor = Color.FromColor(System.Drawing.Color.Green);
            AnpLayerMng.Create(sCurLayerPrefix + "_EXT", true, layerColor, false, out idExternLayer);

            List<AnpEntity> arrFaces;
            AnpModelMng.GetFaces3DFromModel(oModel, out arrFaces);

            // The undo marks group every layer change in the loop into one undo step.
            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            foreach (AnpEntity oFace in arrFaces)
            {
                // Faces with fewer than three vertices stay on their current layer.
                if (oFace.Points.Count >= 3)
                {
                    // Only the centroid of the first three vertices is tested against the polygon.
                    // So a face counts as inside when that centroid is inside, even if part of the
                    // face crosses the boundary.
                    Point3d ptBaricentro = AnpUtil.GetBaricentro(oFace.Points[0], oFace.Points[1], oFace.Points[2]);

                    if (AnpUtil.PointInPolygon(ptBaricentro, arrPointClose))
                    {
                        AnpPromptMng.SetLayerEntity(oFace.ObjectId, sCurLayerPrefix + "_INT");
                    }
                    else
                    {
                        AnpPromptMng.SetLayerEntity(oFace.ObjectId, sCurLayerPrefix + "_EXT");
                    }
                }
            }
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
        }

        /// <summary>
        /// Draws the staking points of the selected profile's sections on the plan, showing a wait
        /// cursor while it runs, and then refreshes the tree.
        /// </summary>
        private void disegnaPuntiDiTracciamentoInPlanimetriaToolStripMenuItem_Click(object sender, EventArgs e)
        {

            TreeNode oNode = m_TreeViewMenu.SelectedNode;
            if (oNode == null) return;

            AnpProfile oProfile = oNode.Tag as AnpProfile;

            Cursor = System.Windows.Forms.Cursors.WaitCursor;

            AnpSurfacesMng oSurfacesMng = new AnpSurfacesMng();
            oSurfacesMng.DrawPointsSectionsTracc(oProfile);

            InitializeControl();

            Cursor = System.Windows.Forms.Cursors.Arrow;
        }

        /// <summary>
        /// Clears the group holding the selected profile's projected staking points. The group id
        /// has to be valid and not erased before ClearGroup is called, and otherwise the handler
        /// does nothing.
        /// </summary>
        private void eliminaPuntiTracciamentoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode oNode = m_TreeViewMenu.SelectedNode;
            if (oNode == null) return;
            AnpProfile oProfile = oNode.Tag as AnpProfile;

            if (!oProfile.PointsProjTraccGroupId.IsValid) return;
            if (oProfile.PointsProjTraccGroupId.IsErased) return;

            AnpGroupMng.ClearGroup(oProfile.PointsProjTraccGroupId);
        }

        /// <summary>
        /// Draws the selected profile split to fit a sheet height entered by the user, which
        /// defaults to 297. The height left for the profile is the sheet height minus the heights
        /// of the ground rows, the other rows and a 15-unit margin, all scaled.
        /// </summary>
        private void disegnaProfiloSpezzatoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode oNode = m_TreeViewMenu.SelectedNode;
            if (oNode == null) return;
            AnpProfile oProfile = oNode.Tag as AnpProfile;

            Point3d pt;
            if (AnpPromptMng.SelectPoint(out pt, Properties.AnpCustomResource.msgSelPuntoDisProfSpe) > 0)
                return;

            double dStemma;
            AnpPromptMng.GetValue(297, out dStemma, Properties.AnpCustomResource.msgInsHFoglio);

            // Calcolo finche
            double dHFincheDraw = oProfile.HeightFincheDraw;
            // The scale compares the stored row height with a base of 12.5. For example, a
            // HeightFincheDraw of 25 gives a scale of 2, which makes the margin 30 and leaves 297
            // - hTerr - hProg - 30 for the drawing.
            double dScalaFinche = dHFincheDraw / 12.5;

            // Altezza terreno
            double hFincheTerr = oProfile.Finche.GetAltezzaFincheTerr(dScalaFinche, dHFincheDraw);

            double hProgFinche = oProfile.Finche.GetAltezzaOtherFinche(dScalaFinche, dHFincheDraw, oProfile.IsTracciatoProfile);

            double hErrFinche = 15 * dScalaFinche;

            dStemma = dStemma - hFincheTerr - hProgFinche - hErrFinche;

            AnpProfileMng.DrawprofiloSpezzato(oProfile, pt, dStemma);
        }
        /// <summary>
        /// Joins two polylines whose end vertices meet within 0.1 in X and Y, with Z ignored, into
        /// a single 3D polyline. The new polyline takes the first one's layer and colour index, and
        /// both originals are deleted.
        /// </summary>
        private void unisciPolilinee3DToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Entity cEntity;
            if (AnpPromptMng.SelectEntity(out cEntity, /*Option*/ "LWPOLYLINE,POLYLINE",
                                            Properties.AnpCustomResource.msgSelFirstPoly, "") > 0)
            {
                return;
            }

            Entity cEntity2;
            if (AnpPromptMng.SelectEntity(out cEntity2, /*Option*/ "LWPOLYLINE,POLYLINE",
                                            Properties.AnpCustomResource.msgSelSecondPoly, "") > 0)
            {
                return;
            }

            List<Point3d> pausPoly1 = AnpPolylineMng.GetPoints3DFromPolyline(cEntity.ObjectId);
            List<Point3d> pausPoly2 = AnpPolylineMng.GetPoints3DFromPolyline(cEntity2.ObjectId);
            short color = (short)AnpPolylineMng.GetColorIndexFromPolyline(cEntity.ObjectId);

            // Unisce polilinea
            if (Math.Abs(pausPoly1[0].X - pausPoly2[0].X) <= .1) // 0-0
            {
                if (Math.Abs(pausPoly1[0].Y - pausPoly2[0].Y) <= .1)
                {
                    List<Point3d> pausPolyOut = new List<Point3d>();
                    // Start meets start, so the first polyline is reversed and the second is added
                    // as is. A..B with A..C becomes B..A,A..C.
                    pausPolyOut.AddRange(AnpUtil.InvertList(pausPoly1));
                    pausPolyOut.AddRange(pausPoly2);
                    AnpPromptMng.DrawPolyline3D(pausPolyOut, cEntity.Layer, false, color);
                    AnpPromptMng.DeleteEntity(cEntity.ObjectId);
                    AnpPromptMng.DeleteEntity(cEntity2.ObjectId);
                    return;
                }
            }
            if (Math.Abs(pausPoly1[0].X - pausPoly2[pausPoly2.Count - 1].X) <= .1) // 0-N
            {
                if (Math.Abs(pausPoly1[0].Y - pausPoly2[pausPoly2.Count - 1].Y) <= .1)
                {
                    List<Point3d> pausPolyOut = new List<Point3d>();
                    // Start of the first meets end of the second, so both are reversed. A..B with
                    // C..A gives B..A,A..C.
                    pausPolyOut.AddRange(AnpUtil.InvertList(pausPoly1));
                    pausPolyOut.AddRange(AnpUtil.InvertList(pausPoly2));
                    AnpPromptMng.DrawPolyline3D(pausPolyOut, cEntity.Layer, false, color);
                    AnpPromptMng.DeleteEntity(cEntity.ObjectId);
                    AnpPromptMng.DeleteEntity(cEntity2.ObjectId);
                    return;
                }
            }
            if (Math.Abs(pausPoly1[pausPoly1.Count - 1].X - pausPoly2[0].X) <= .1) // N-0
            {
                if (Math.Abs(pausPoly1[pausPoly1.Count - 1].Y - pausPoly2[0].Y) <= .1)
                {
                    List<Point3d> pausPolyOut = new List<Point3d>();
                    // End meets start, so both are added as they are. A..B with B..C gives
                    // A..B,B..C.
                    pausPolyOut.AddRange(pausPoly1);
                    pausPolyOut.AddRange(pausPoly2);
                    AnpPromptMng.DrawPolyline3D(pausPolyOut, cEntity.Layer, false, color);
                    AnpPromptMng.DeleteEntity(cEntity.ObjectId);
                    AnpPromptMng.DeleteEntity(cEntity2.ObjectId);
                    return;
                }
            }
            if (Math.Abs(pausPoly1[pausPoly1.Count - 1].X - pausPoly2[pausPoly2.Count - 1].X) <= .1) // N-N
            {
                if (Math.Abs(pausPoly1[pausPoly1.Count - 1].Y - pausPoly2[pausPoly2.Count - 1].Y) <= .1)
                {
                    List<Point3d> pausPolyOut = new List<Point3d>();
                    pausPolyOut.AddRange(pausPoly1);
                    // End meets end, so only the second is reversed. A..B with C..B gives
                    // A..B,B..C.
                    pausPolyOut.AddRange(AnpUtil.InvertList(pausPoly2));
                    AnpPromptMng.DrawPolyline3D(pausPolyOut, cEntity.Layer, false, color);
                    AnpPromptMng.DeleteEntity(cEntity.ObjectId);
                    AnpPromptMng.DeleteEntity(cEntity2.ObjectId);
                }
            }
        }

        /// <summary>
        /// Hides the layers of the model chosen in the dialog and regenerates the drawing so the
        /// change shows.
        /// </summary>
        private void modelloOffToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AnpModelSelDlg oDlg = new AnpModelSelDlg();
            if (Application.ShowModalDialog(oDlg) == System.Windows.Forms.DialogResult.Cancel)
                return;

            AnpModelMng.SetVisibility(oDlg.ModelSel, false);

            AnpPromptMng.Regen();
        }

        /// <summary>
        /// Turns on and thaws every layer of the chosen model inside one undo step, then
        /// regenerates so the change shows.
        /// </summary>
        private void modelloOnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AnpModelSelDlg oDlg = new AnpModelSelDlg();
            if (Application.ShowModalDialog(oDlg) == System.Windows.Forms.DialogResult.Cancel)
                return;
            AnpModel oModel = oDlg.ModelSel;

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            foreach (AnpLayer oLayer in oModel.Layers)
            {
                AnpLayerMng.SetVisibility(oLayer.Name, true, false);
                AnpLayerMng.Frozen(oLayer.Name, false);
            }
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();

            AnpPromptMng.Regen();
        }

        /// <summary>
        /// Draws the cut and fill areas of the selected profile's projected sections, and stops if
        /// the sections cannot be collected.
        /// </summary>
        private void disegnaAreeSterroRiportoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode oNode = m_TreeViewMenu.SelectedNode;
            if (oNode == null) return;
            AnpProfile oProfile = oNode.Tag as AnpProfile;

            List<AnpSection> arrSections;
            if (!GetSectionsProj(oProfile, out arrSections))
                return;

            AnpSectionsMng.DrawAreeStRptInSections(oProfile, arrSections);

            InitializeControl();
        }

        /// <summary>
        /// Edits 3D polylines one after another until a selection or the edit dialog is cancelled.
        /// The filter accepts only POLYLINE entities, so lightweight polylines cannot be picked.
        /// Each edited polyline is redrawn on the original layer with the original closed flag, and
        /// the old entity is deleted.
        /// </summary>
        private void editaPolilinea3DToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Entity cEntity;
            while (true)
            {
                if (AnpPromptMng.SelectEntity(out cEntity, /*Option*/ "POLYLINE",
                                                Properties.AnpCustomResource.msgSelPolyline, "") > 0)
                {
                    return;
                }
                String sLayer = cEntity.Layer;
                Boolean closed = (cEntity as Curve).Closed;

                List<Point3d> arrPointsPol = AnpPolylineMng.GetPoints3DFromPolyline(cEntity.ObjectId);

                List<AnpPoint> arrPointsEdit = new List<AnpPoint>();
                // Vertices are wrapped as model points so the dialog can edit them, and it changes
                // the list in place through the ref argument.
                AnpUtil.GetAnpPoints(arrPointsPol, AnpPointType.MODELPOINT, out arrPointsEdit);
               	AnpEditPoly3dDlg oDlg = new AnpEditPoly3dDlg(ref arrPointsEdit, closed);
               	if (Application.ShowModalDialog(oDlg) == System.Windows.Forms.DialogResult.Cancel)
                		return;

                // Disegna polilinea e la cancella quella vecchia
                AnpPromptMng.DeleteEntity(cEntity.ObjectId);
                // The edited list is turned back into plain points before drawing, replacing the
                // vertices that were read before.
                AnpUtil.GetPoints(arrPointsEdit, out arrPointsPol);
                AnpPromptMng.DrawPolyline3D(arrPointsPol, sLayer, false, closed);
            }
        }

        /// <summary>
        /// Opens the print-page dialog for the selected profile's drawn sections. It is modeless,
        /// so the user can keep working in the drawing while it is open.
        /// </summary>
        private void creaPagineStampaSezioniToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode oNode = m_TreeViewMenu.SelectedNode;
            if (oNode == null) return;
            AnpProfile oProfile = oNode.Tag as AnpProfile;

            List<AnpSection> arrSections;
            if (!GetDrawSections(oProfile, false, false, out arrSections)) return;
            // An empty section list shows a warning and no dialog, while a failed collection
            // returns without a message.
            if (arrSections.Count == 0)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrorNoSectIns);
                return;
            }

            Application.ShowModelessDialog(new AnpSectionsPrintDlg(oProfile, arrSections));
        }

        /// <summary>
        /// Finds points in the selected group that lie closer than an entered distance, which
        /// defaults to 0, and lists them in a modeless dialog for handling.
        /// </summary>
        private void gestionePuntiDoppiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode oNode = m_TreeViewMenu.SelectedNode;
            if (oNode == null) return;
            AnpGroupPoints oGroup = oNode.Tag as AnpGroupPoints;

            AnpPointsMng oPointMng = new AnpPointsMng();
            // Reloads the group's points from its drawing layer, so the search uses the current
            // drawing and not an older list.
            oPointMng.GetPointsFromLayer(ref oGroup);

            // Chiedi distanza punti
            double dDist;
            AnpPromptMng.GetValue(0, out dDist, Properties.AnpCustomResource.msgDistMax);

            // Cerca punti ravvicinati
            List<AnpPoint> ptDoppi;
            AnpPointsMng.GetPointsNear(oGroup, dDist, out ptDoppi);
            // When no close points are found, a message is shown and no dialog opens.
            if (ptDoppi.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(Properties.AnpCustomResource.msgNoDoublePointFind);
                return;
            }
            // The sort compares Name, and points without a name sort first.
            ptDoppi.Sort(delegate (AnpPoint cNum1, AnpPoint cNum2)
            { return String.Compare(cNum1.Name, cNum2.Name); });

            Application.ShowModelessDialog(new AnPointsDoppiMngDlg(oGroup, ptDoppi));
        }

        /// <summary>
        /// Opens the Z-translate dialog with true and a null second argument.
        /// </summary>
        private void riduciEntitàAQuota0ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.ShowModalDialog(new AnpUtilTraslaAsseZDlg(true, null));
        }

        /// <summary>
        /// Projects picked points onto the triangles of the selected surface's model, raises them
        /// by an offset and draws them on a layer named after the surface with _OFFSET appended.
        /// The loop continues until a pick fails or the dialog is cancelled.
        /// </summary>
        private void puntoSuTriangoliToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode oNode = m_TreeViewMenu.SelectedNode;
            if (oNode == null) return;
            AnpSurface oSurface = oNode.Tag as AnpSurface;

            AnpModel oModel;
            Program.AnpDocument.Database.GetModel(oSurface.ModelHandle, out oModel);
            Matrix3d ucs = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;

            AnpSurfacesMng oSurfaceMng = new AnpSurfacesMng();
            ZenriTra.Dialogs.Superfici.AnpSurfacePointOnSurfaceDlg oDlg = new ZenriTra.Dialogs.Superfici.AnpSurfacePointOnSurfaceDlg();
            double dMaxOffset = 0;
            double dOffset = 0;
            Point3d pResult = new Point3d();

            oDlg.DrawText = true;
            oDlg.CurLayer = oSurface.Name + "_OFFSET";
            while (true)
            {
                // A failed or cancelled pick on the triangles ends the loop.
                if (!oSurfaceMng.PointOnTrianglesEx1(oModel, out pResult)) return;

                // The offset carries over from the previous pick, so the dialog opens with the
                // last value entered.
                oDlg.Offset = dOffset;
                oDlg.ValueZ = pResult.Z;
                if (oDlg.ShowDialog() == DialogResult.Cancel) return;

                dOffset = oDlg.Offset;
                dMaxOffset = dOffset;

                // The offset is added to Z, so a hit at Z 100.25 with offset 1.5 becomes 101.75.
                // The point is then transformed by the current UCS matrix before it is drawn.
                pResult = new Point3d(pResult.X, pResult.Y, pResult.Z + dMaxOffset);
                pResult = pResult.TransformBy(ucs);
                oSurfaceMng.PointOnTrianglesDraw(pResult, dMaxOffset, oDlg.DrawText, oDlg.CurLayer);
            }
        }

        /// <summary>
        /// Projects a 3D polyline onto an arc. The polyline is divided at a fixed step, and each
        /// division point is carried along its perpendicular to the arc, keeping the point's own Z.
        /// </summary>
        private void proiettaPolilinea3DSuArcoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Selezione polilinea 3d
            Entity cEntity;
            if (AnpPromptMng.SelectEntity(out cEntity, /*Option*/ "POLYLINE",
                                            Properties.AnpCustomResource.msgSelPolyline3D, "") != 0)
            {
                return;
            }

            // Seleziona arco
            Entity cEntity2;
            if (AnpPromptMng.SelectEntity(out cEntity2, /*Option*/ "ARC",
                                             Properties.AnpCustomResource.msgSelArc, "") != 0)
            {
                return;
            }

            double interasse = 0;
            // The step defaults to 10, a cancelled prompt ends the command, and any value of 0 or
            // less is refused with a message.
            if (AnpPromptMng.GetValue(10, out interasse, Properties.AnpCustomResource.msgInsPassoCamp) != 0)
                return;

            if (interasse <= 0.0)
            {
                MessageBox.Show(Properties.AnpCustomResource.msgPassoCampNoZero);
                return;
            }

            List<Point3d> arrPointPoly = AnpPolylineMng.GetPoints3DFromPolyline(cEntity.ObjectId);
            List<AnpPoint> arrPointsDiv;
            AnpPolylineMng.SplitPoly3DArray(interasse, arrPointPoly, false, out arrPointsDiv);

            List<Point3d> points = new List<Point3d>();
            // Each pair of neighbouring division points gives one direction, and only the first
            // point of the pair is projected. So n division points give at most n-1 output points,
            // and the last point is never projected.
            for (int i = 1; i < arrPointsDiv.Count; i++)
            {
                AnpPoint oPoint1 = arrPointsDiv[i - 1];
                AnpPoint oPoint2 = arrPointsDiv[i];
                Point3d pPerp1, pPerp2;

                // The perpendicular reaches 100 units either side of the segment start. An arc farther away
                // than that gives no intersection, and the point is dropped.
                AnpUtil.GetPerpendicolare(oPoint1.Point, oPoint2.Point, oPoint1.Point, 100, out pPerp1, out pPerp2);

                Point3dCollection IntersecCollect = new Point3dCollection();
                // The perpendicular is flattened to Z = 0 so the intersection is worked out in
                // plan.
                Line oLine = new Line(new Point3d(pPerp1.X, pPerp1.Y, 0), new Point3d(pPerp2.X, pPerp2.Y, 0));
                // OnBothOperands counts only crossings that lie within both the arc and the finite
                // line.
                cEntity2.IntersectWith(oLine, Intersect.OnBothOperands, IntersecCollect, new IntPtr(0), new IntPtr(0));

                if (IntersecCollect.Count > 0)
                {
                    // When the line crosses the arc twice, only the first crossing is used. Its X
                    // and Y are kept and Z comes from the polyline point.
                    points.Add(new Point3d(IntersecCollect[0].X, IntersecCollect[0].Y, oPoint1.Point.Z));
                }
            }

            // The projected points are drawn as a new open 3D polyline, and the source polyline
            // and arc stay as they are.
            AnpPromptMng.DrawPolyline3D(points, "", false);

        }

        /// <summary>
        /// Thins out the points of a chosen file, using the file path and minimum distance from the
        /// dialog.
        /// </summary>
        private void decimazioneFIleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AnpPointsDecimatorDlg oDlg = new AnpPointsDecimatorDlg();
            if (Application.ShowModalDialog(oDlg) == System.Windows.Forms.DialogResult.Cancel)
                return;

            AnpPointsMng oPointMng = new AnpPointsMng();
            oPointMng.FileDecimator(oDlg.FilePath, oDlg.DistMin);
        }

        /// <summary>
        /// The dialog carries out the whole task.
        /// </summary>
        private void m_mnuIntModelCurvePolyline_Click(object sender, EventArgs e)
        {
            Application.ShowModalDialog(new AnpIntModelCurvePolylineDlg());
        }

        /// <summary>
        /// Builds or rebuilds a triangulated surface from two or more selected profiles. Layers are
        /// created for each profile's points, constraints and intersection points, plus an optional
        /// border layer and the surface layer. The model is then created or saved with that layer
        /// list, triangulated and saved as a surface.
        /// </summary>
        private void m_mnuDrawSurfaceProfileUnion_Click(object sender, EventArgs e)
        {
            List<AnpProfile> arrProfiles;
            Program.AnpDocument.Database.LoadProfilesFromDb(out arrProfiles);
            // At least two stored profiles must exist before the dialog opens.
            if (arrProfiles.Count <= 1)
            {
                System.Windows.Forms.MessageBox.Show(Properties.AnpCustomResource.msgTwoProfilesRequered);
                return;
            }

            AnpProfileSurfaceUnionDlg oDlg = new AnpProfileSurfaceUnionDlg(arrProfiles);
            if (Application.ShowModalDialog(oDlg) == DialogResult.Cancel)
                return;

            String sSurfaceName = oDlg.SurfaceName;
            AnpSurfacesMng oSurfacesMng = new AnpSurfacesMng();
            AnpSurface oSurface;
            // An existing surface with the entered name is reused, so its colour, borders, group
            // and limits carry over. Otherwise a new default surface supplies those values.
            if (!oSurfacesMng.ExistSurface(sSurfaceName, out oSurface))
            {
                oSurface = new AnpSurface();
            }

            List<AnpProfile> arrProfileSel = oDlg.ProfilesSel;
            AnpBorder oBorder = oDlg.BorderSurface;

            // Creazione layer principali
            List<AnpLayer> arrLayer = new List<AnpLayer>();
            foreach (AnpProfile oProfile in arrProfileSel)
            {
                ObjectId idLayer1, idLayer2, idLayer3;
                // Layer names end in the upper-case profile name, so each profile keeps its own
                // set of three layers.
                String sCurLayerPunt = AnpCommon.LayerCorridorPunti + "_" + oProfile.Name.ToUpper();
                String sCurLayerVInc = AnpCommon.LayerCorridorVincoli + "_" + oProfile.Name.ToUpper();
                String sCurLayerIntP = AnpCommon.LayerPointsIntersez + "_" + oProfile.Name.ToUpper();
                AnpLayerMng.Create(sCurLayerPunt, true, null, false, out idLayer2);
                AnpLayerMng.Create(sCurLayerVInc, true, null, false, out idLayer1);
                AnpLayerMng.Create(sCurLayerIntP, true, null, false, out idLayer3);
                arrLayer.Add(new AnpLayer(sCurLayerPunt, idLayer2));
                arrLayer.Add(new AnpLayer(sCurLayerVInc, idLayer1));
                arrLayer.Add(new AnpLayer(sCurLayerIntP, idLayer3));
            }
            if (oBorder != null)
            {
                String sCurLayerBordo = AnpCommon.LayerSuperficiBordo;
                ObjectId idLayerBordo;
                AnpLayerMng.Create(sCurLayerBordo, true, null, false, out idLayerBordo);
                // The picked border polyline is moved onto the border layer, and that layer
                // becomes part of the model.
                AnpPromptMng.SetLayerEntity(oBorder.PolyId, sCurLayerBordo);

                arrLayer.Add(new AnpLayer(sCurLayerBordo, idLayerBordo));
            }


            ObjectId idLayerModel;
            String sLayerModel = AnpCommon.LayerSuperfici + "_" + sSurfaceName.ToUpper();
            AnpLayerMng.Create(sLayerModel, true, null, false, out idLayerModel);

            arrLayer.Add(new AnpLayer(sLayerModel, idLayerModel));

            // A new model gets the layer list, while an existing model with the same name is saved
            // again with the new list.
            if (!AnpModelMng.ExistModel(sSurfaceName))
            {
                Int64 nHandleNewModel;
                AnpModelMng.CreateModel(sSurfaceName, arrLayer, out nHandleNewModel);
            }
            else
            {
                AnpModel oModel;
                AnpModelMng.GetModelByName(sSurfaceName, out oModel);
                AnpModelMng.SaveModel(sSurfaceName, arrLayer, oModel.ObjectId, true);
            }

            AnpModel oCurModel;
            // The model is read back by name so the triangulation works with the current model and
            // its handle.
            AnpModelMng.GetModelByName(sSurfaceName, out oCurModel);

            // Generazione triangoli
            Program.AnpProgressBar = new AnpProgressBar(Properties.AnpCustomResource.msgCreaTriangles, Properties.AnpCustomResource.msgCreaTrianglesProgr, true, 2, 0);
            Program.AnpProgressBar.Show(Program.MainPalette);

            List<AcadEntity> arrTriangles = new List<AcadEntity>();
            AnpTerrainMng oTerrainMng = new AnpTerrainMng();
            if (!oTerrainMng.CreateSurfaceWithBorders(sLayerModel, oSurface.ColorIndex, oCurModel, oSurface.GroupId, oBorder, oSurface.Borders,
                                                        10000, true, ref arrTriangles, sLayerModel + ".txt", 0, false))
            {
                // If triangulation fails, the progress bar is closed before the error message so
                // it does not stay on screen.
                Program.AnpProgressBar.Close();
                AnpCommon.AnpMessageError(Properties.AnpCustomResource.msgErrTriang);
                Cursor = System.Windows.Forms.Cursors.Arrow;
                return;
            }
            Program.AnpProgressBar.Close();

            // Salva triangoli
            ObjectId idSurface = oSurface.ObjectId;
            // The surface id is passed by ref so SaveSurface can replace it, and the triangles go
            // on the surface layer, tagged with the model handle.
            oTerrainMng.SaveSurface(ref idSurface, sSurfaceName, -1, sLayerModel, arrTriangles, oCurModel.Handle,
                                    oSurface.ColorIndex, sLayerModel + ".txt", oSurface.MaxLato, oSurface.ExcludeTriangles, true, oBorder, oSurface.Borders, true, false, true);

            InitializeControl();
        }

        /// <summary>
        /// Opens the dialog that creates a section from a polyline, starting with a section whose
        /// id is null, and refreshes the tree only when the dialog is confirmed.
        /// </summary>
        private void m_mnuDrawSectFromPoly_Click(object sender, EventArgs e)
        {
            AnpSection oSection = new AnpSection(ObjectId.Null);

            AnpSectionFromPolyDlg oDlg = new AnpSectionFromPolyDlg(oSection);
            if (Application.ShowModalDialog(oDlg) == DialogResult.Cancel)
                return;

            InitializeControl();
        }
        #endregion 
    }
}
