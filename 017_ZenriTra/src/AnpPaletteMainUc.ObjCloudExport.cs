/*
 * Handles the palette's menu and button clicks for mesh import, grid and point-cloud export,
 * triangle filtering, model visibility and several AutoCAD commands. Most handlers read the tree
 * view's selected node, cast its Tag to the model, surface or point group they act on, and pass it
 * to a manager class or a dialog. The grid export samples face heights onto a lattice with 1.0
 * spacing and writes them as index/height text. The cloud export writes XYZ or PTS files and can
 * go on to build a mesh from the PTS output. Shared state lives in the m_cPt3D field and on
 * Program, which holds the progress bar and the cached solid-tools dialog.
 */
using ZenriTra.Class;
using ZenriTra.Class.AcadUtility;
using ZenriTra.Dialogs;
using ZenriTra.Dialogs.Superfici;
using ZenriTra.Dialogs.TakeOff;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Accoremgd = Autodesk.AutoCAD.Runtime;
using Acmgd = Autodesk.AutoCAD.ApplicationServices;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
namespace ZenriTra
{
	public partial class AnpPaletteMainUc : UserControl
	{
		/// <summary>
		/// The filter index picks the path: 3 loads an STL onto layer MODEL_STL and returns before
		/// any dialog, while 1, 2 and 4 go through the OBJ import dialog. An exception is shown in
		/// a message box and not passed on to AutoCAD.
		/// </summary>
		private void importaFileobjToolStripMenuItem_Click(object sender, EventArgs e)
		{
			bool centerToZero = false;
			try
			{
				string fileFilter = "Obj files(Y Up)|*.obj|Obj files(Z Up)|*.obj|Stl|*.stl|All files|*.*";
				openFileDialog1.Filter = fileFilter;
				if (openFileDialog1.ShowDialog() == DialogResult.Cancel)
				{
					return;
				}
				string FILE_NAME = openFileDialog1.FileName;
				bool flipZ = false;
				// Filter index 2 sets flipZ here, but on every OBJ path the dialog's FlipZ value
				// replaces it at the assignment below.
				if (openFileDialog1.FilterIndex == 2)
				{
					flipZ = true;
				}
				if (openFileDialog1.FilterIndex == 3)
				{
					AnpLayerMng.CreateLayer("MODEL_STL", 2, out var _, false);
					if (!AnpTrianglesMng.LoadStl("MODEL_STL", FILE_NAME))
					{
						AnpPromptMng.WriteMessage(AnpTrianglesMng.LastError);
					}
					return;
				}
				ZenriTra.Dialogs.Superfici.AnpSurfaceImportObjDlg cDlg = new ZenriTra.Dialogs.Superfici.AnpSurfaceImportObjDlg();
				if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(cDlg) == DialogResult.Cancel)
				{
					return;
				}
				flipZ = cDlg.FlipZ;
				double scale = cDlg.Scale2;
				// A zero or negative scale from the dialog falls back to 1.0, so the loader never
				// receives a non-positive factor.
				if (scale <= 0.0)
				{
					scale = 1.0;
				}
				centerToZero = cDlg.CenterToZero;
				Point3d insertionPoint = Point3d.Origin;
				if (centerToZero)
				{
					// A positive status from SelectPoint means no point was obtained, and the
					// insertion point goes back to the origin; a picked point is passed to the
					// loader as the insertion point.
					if (AnpPromptMng.SelectPoint(out insertionPoint, ZenriTra.Properties.AnpCustomResource.msgSelPoints) > 0)
					{
						insertionPoint = Point3d.Origin;
					}
				}
				string TemporaryPath;
				// Any status other than Ok stops here without a regen or zoom; the temporary path
				// output is not used by this handler.
				if (ZenriTra.Class.AnpManagement.AnpObjManager.LoadObj(openFileDialog1.FileName, flipZ, scale, insertionPoint, out TemporaryPath, "") != AnpCommon.Status.Ok)
				{
					return;
				}
				AnpPromptMng.Regen();
				// Zoom extents runs only when the mesh was not placed at a picked point.
				if (!centerToZero)
				{
					AnpPromptMng.ZoomExtents();
				}
			}
			catch (Exception exception)
			{
				MessageBox.Show(exception.Message);
			}
		}

		/// <summary>
		/// Registers entities as the OBJ surface named ANP_OBJ, reusing the existing surface's
		/// object when there is one and otherwise creating a block named with a random suffix in
		/// 0..9999999. The entities become group ANP_OBJ, and the surface metadata (name, group
		/// handle, model handle, colour index, layer and triangle type) is stored as XData on that
		/// one object.
		/// </summary>
		private void SaveSurface(string csLayerName, List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cEntitiesList, AnpModel cModel, short nColorIndex)
		{
			AnpSurface cSur;
			ObjectId cId;
			if (new AnpSurfacesMng().ExistSurface("ANP_OBJ", out cSur))
			{
				cId = cSur.ObjectId;
			}
			else
			{
				AnpBlockMng.CreateBlock("ANP_SUPERFICIE_ANP_OBJ_" + new Random().Next(10000000), out cId, out long _);
			}
			Autodesk.AutoCAD.Interop.Common.AcadGroup Group = AnpGroupMng.CreateGroup("ANP_OBJ", cEntitiesList);
			// The interop group exposes its ObjectID as an integer, which is wrapped in an IntPtr
			// to get a managed ObjectId whose handle can be stored.
			ObjectId GroupId = new ObjectId(new IntPtr(Group.ObjectID));
			Program.AnpDocument.Database.SetXData(cId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_NAME", "ANP_OBJ");
			// The group handle is stored as the decimal string of its value.
			string cha = GroupId.Handle.Value.ToString();
			Program.AnpDocument.Database.SetXData(cId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_GPID", cha);
			Program.AnpDocument.Database.SetXData(cId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_MODEL", cModel.Handle.ToString());
			Program.AnpDocument.Database.SetXData(cId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEX", nColorIndex.ToString());
			Program.AnpDocument.Database.SetXData(cId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_LAYERNAME", csLayerName);
			Program.AnpDocument.Database.SetXData(cId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_TYPE", AnpSurfaceType.TRIANGOLI.ToString());
			AnpModelMng.AddLayerToModel(csLayerName, cModel);
		}

		private void toolStripMenuItem3_Click(object sender, EventArgs e)
		{
			AnpCloudPointsMng.InsertPointCloud();
		}

		private void toolStripMenuItem4_Click(object sender, EventArgs e)
		{
			AnpCloudPointsMng.ExecReCap();
		}

		private void m_mnuTablesVolProfiles_Click(object sender, EventArgs e)
		{
			Program.AnpDocument.Database.LoadProfilesFromDb(out var ProfilesList);
			// Volume tables need at least two profiles; with zero or one the handler stops with a
			// message.
			if (ProfilesList.Count <= 1)
			{
				MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgTwoProfilesRequered);
				return;
			}
			AnpProfilesSelectDlg cSelProfDlg = new AnpProfilesSelectDlg(ProfilesList);
			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(cSelProfDlg) == DialogResult.Cancel)
			{
				return;
			}
			// Only the profiles chosen in the dialog are passed on to the table drawing.
			ProfilesList = cSelProfDlg.ProfilesSel;
			new AnpSectionsMng().DrawTableVolumes(ProfilesList);
		}

		private void m_mnuDecimaPoints_Click(object sender, EventArgs e)
		{
			TreeNode m_SelNode = m_TreeViewMenu.SelectedNode;
			if (m_SelNode != null)
			{
				// The Tag is cast with as, so a node whose Tag is not a point group passes null to
				// DecimaPunti.
				AnpPointsMng.DecimaPunti(m_SelNode.Tag as AnpGroupPoints);
			}
		}

		private void m_mnuCloudPanel_Click(object sender, EventArgs e)
		{
			Program.CmdCloud();
		}

		private void m_mnuLengthEntites_Click(object sender, EventArgs e)
		{
			AnpPolylineMng.CalculateTotalLength();
		}

		private void m_mnuSegsEntites_Click(object sender, EventArgs e)
		{
			if (AnpPolylineMng.SegsLine() != AnpCommon.Status.Ok)
			{
				AnpCommon.AnpMessageWarning("Error on SEGS command.");
			}
		}

		/// <summary>
		/// Deletes triangles of the selected surface's model whose plan size reaches a user-given
		/// limit, 80.0 by default.
		/// </summary>
		private void m_mnuDelTrianglesBySideLen_Click(object sender, EventArgs e)
		{
			TreeNode cSelNode = m_TreeViewMenu.SelectedNode;
			if (cSelNode == null)
			{
				return;
			}
			AnpSurface cSur = cSelNode.Tag as AnpSurface;
			// A positive status from GetValue aborts before anything is deleted.
			if (AnpPromptMng.GetValue(80.0, out var Val, ZenriTra.Properties.AnpCustomResource.msgCancellaTriang) > 0)
			{
				return;
			}
			Program.AnpDocument.Database.GetModel(cSur.ModelHandle, out var cMod);
			AnpModelMng.GetFaces3DFromModel(cMod, out var FaceList);
			if (FaceList.Count == 0)
			{
				base.Cursor = Cursors.Arrow;
				AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgNoTriangleFind);
				return;
			}
			foreach (AnpEntity cEnt in FaceList)
			{
				// Only the first three vertices are used and Z is dropped, so side lengths are
				// measured in plan; p2 and p3 hold vertices 1 and 2.
				Point2d p0 = new Point2d(cEnt.Points[0].X, cEnt.Points[0].Y);
				Point2d p2 = new Point2d(cEnt.Points[1].X, cEnt.Points[1].Y);
				Point2d p3 = new Point2d(cEnt.Points[2].X, cEnt.Points[2].Y);
				// A face is deleted when any side is not strictly shorter than Val. With Val 80,
				// sides 50, 60 and 80 delete the face because 80 < 80 fails, while sides 50, 60
				// and 79.9 keep it.
				if (!(p0.GetDistanceTo(p2) < Val) || !(p0.GetDistanceTo(p3) < Val) || !(p2.GetDistanceTo(p3) < Val))
				{
					AnpPromptMng.DeleteEntity(cEnt.ObjectId);
				}
			}
			AnpPromptMng.Regen();
		}

		private void m_mnuPointsOrient_Click(object sender, EventArgs e)
		{
			TreeNode cSelNode = m_TreeViewMenu.SelectedNode;
			if (cSelNode == null)
			{
				return;
			}
			AnpGroupPoints cGrpPoints = cSelNode.Tag as AnpGroupPoints;
			new AnpPointsMng().GetPointsFromLayer(ref cGrpPoints);
			Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpPointsOrientDlg(cGrpPoints));
		}

		private void m_mnuZoomGroupPoint_Click(object sender, EventArgs e)
		{
			TreeNode cSelNode = m_TreeViewMenu.SelectedNode;
			if (cSelNode == null)
			{
				return;
			}
			AnpGroupPoints cGrpPunti = cSelNode.Tag as AnpGroupPoints;
			AnpPromptMng.ZoomExtentsOnLayer(AnpCommon.LayerPunti + "_" + cGrpPunti.Name.ToUpper(), "POINT", 10);
		}

		private void m_mnuExportObjFile_Click(object sender, EventArgs e)
		{
			AnpOnreRenderExportMng.ExportObjFile();
		}

		/// <summary>
		/// Samples the chosen model's faces onto a rectangular lattice with 1.0 spacing over a
		/// user-picked window and writes one height per node to a text file. Faces from all of the
		/// model's layers are gathered after the file name is chosen, and an empty set stops the
		/// export before the file is opened for writing.
		/// </summary>
		private void m_mnuExportParametratura_Click(object sender, EventArgs e)
		{
			List<AnpEntity> FaceList = new List<AnpEntity>();
			AnpModelSelDlg cSelModDlg = new AnpModelSelDlg();
			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(cSelModDlg) == DialogResult.Cancel)
			{
				return;
			}
			List<AnpLayer> lisLayers = cSelModDlg.ModelSel.Layers;
			Point3d p1;
			// A non-zero status from either pick cancels the export.
			if (AnpPromptMng.SelectPoint(out p1, ZenriTra.Properties.AnpCustomResource.msgDaPunto) != 0)
			{
				return;
			}
			Point3d p2;
			if (AnpPromptMng.SelectCorner(ZenriTra.Properties.AnpCustomResource.msgAPunto, p1, out p2) != 0)
			{
				return;
			}
			string fileFilter = "Txt files|*.txt";
			SaveFileDialog svDlg = new SaveFileDialog();
			svDlg.Filter = fileFilter;
			if (svDlg.ShowDialog() == DialogResult.Cancel)
			{
				return;
			}
			string exportFileName = svDlg.FileName;
			foreach (AnpLayer LAY in lisLayers)
			{
				AnpFacesMng.GetFaces3DFromLayer(LAY.Name, out var FacesList, false);
				FaceList.AddRange(FacesList);
			}
			if (FaceList.Count == 0)
			{
				AnpCommon.AnpMessageWarning("Warning. You have select an invalid model.");
				return;
			}
			double meshLenghtX = 1.0;
			double meshLenghtY = 1.0;
			// The corners may be picked in any order; min and max normalise the window.
			double minX = Math.Min(p1.X, p2.X);
			double maxX = Math.Max(p1.X, p2.X);
			double minY = Math.Min(p1.Y, p2.Y);
			double maxY = Math.Max(p1.Y, p2.Y);
			double width = maxX - minX;
			// Each side is rounded up by adding what is missing to the next multiple of the step.
			// A width of 10.3 has remainder 0.3 and becomes 11.0, giving xCount 11 and 12 nodes
			// along X; an exact width of 10.0 has remainder 0 and also becomes 11.0.
			double huntDivisionXMesh = width % meshLenghtX;
			width += meshLenghtX - huntDivisionXMesh;
			double length = maxY - minY;
			huntDivisionXMesh = length % meshLenghtY;
			double grdLen = length + (meshLenghtY - huntDivisionXMesh);
			int xCount = (int)(width / meshLenghtX);
			int yCount = (int)(grdLen / meshLenghtY);
			// The document stays locked for the whole sampling and writing pass, and the progress
			// bar is closed inside the lock.
			using (Program.AnpDocument.ActiveDocument.LockDocument())
			{
				Program.AnpProgressBar = new AnpProgressBar(ZenriTra.Properties.AnpCustomResource.msgCreaDTM, ZenriTra.Properties.AnpCustomResource.msgCreazSurfaceInProgr, true, 2, 0);
				Program.AnpProgressBar.Show();
				// Nodes are added X-major, with the inner loop over Y. The writing loop walks them
				// in the same order, so baCnt lines up with each (i, j) pair.
				List<Point3d> m_cMeshPts = new List<Point3d>();
				for (int i = 0; i <= xCount; i++)
				{
					for (int j = 0; j <= yCount; j++)
					{
						Point3d pt = new Point3d(minX + (double)i * meshLenghtX, minY + (double)j * meshLenghtY, 0.0);
						m_cMeshPts.Add(pt);
					}
				}
				int maxCount = FaceList.Count;
				// The progress bar advances once per face, so its range is the face count.
				Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.msgLetturaPunti, bStepStart: true, maxCount);
				// bElLoad marks nodes that already have a height. The first face that returns a
				// height for a node keeps it, and later faces skip that node.
				bool[] bElLoad = new bool[m_cMeshPts.Count];
				int cnt = 0;
				foreach (AnpEntity cEnt in FaceList)
				{
					// The face's XY bounding box is a cheap filter: nodes outside it are skipped
					// before the costlier FindElevation call.
					Point3d pBound = AnpUtil.GetMaxPointX(cEnt.Points);
					double faceMaxX = pBound.X;
					pBound = AnpUtil.GetMinPointX(cEnt.Points);
					double faceMinX = pBound.X;
					pBound = AnpUtil.GetMaxPointY(cEnt.Points);
					double faceMaxY = pBound.Y;
					pBound = AnpUtil.GetMinPointY(cEnt.Points);
					double faceMinY = pBound.Y;
					cnt++;
					Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.msgReadPointsInProgr, bStepStart: false, cnt);
					for (int k = 0; k < m_cMeshPts.Count; k++)
					{
						Point3d ptNode = m_cMeshPts[k];
						if (bElLoad[k] || ptNode.X < faceMinX || ptNode.X > faceMaxX || ptNode.Y < faceMinY || ptNode.Y > faceMaxY)
						{
							continue;
						}
						double dElev = AnpFacesMng.FindElevation(cEnt.Points, ptNode);
						// FindElevation returns -9999.0 when it finds no height for the node, and
						// the node then stays unfilled.
						if (dElev != -9999.0)
						{
							m_cMeshPts[k] = new Point3d(ptNode.X, ptNode.Y, dElev);
							bElLoad[k] = true;
						}
					}
				}
				// Unfilled nodes are later written with the lowest sampled height. Nodes whose
				// height is exactly 0.0 are left out of this minimum, so a real zero elevation is
				// ignored here. If every node is 0.0, the minimum falls back to 0.0.
				double dMinElev = m_cMeshPts.Where((Point3d p) => p.Z != 0.0).Select((Point3d p) => p.Z).DefaultIfEmpty(0.0).Min();
				StreamWriter wrt = new StreamWriter(exportFileName);
				// The header gives node counts per axis, one more than xCount and yCount because
				// both loops include their upper bound.
				wrt.WriteLine((xCount + 1) + "," + (yCount + 1));
				int baCnt = 0;
				for (int i = 0; i <= xCount; i++)
				{
					for (int j = 0; j <= yCount; j++)
					{
						Point3d cPt = m_cMeshPts[baCnt];
						double z = cPt.Z;
						if (!bElLoad[baCnt])
						{
							z = dMinElev;
						}
						// Each line holds the grid indices i and j, not coordinates, and the
						// height in invariant culture so the decimal separator is a dot. The node
						// at minX + 3, minY + 5 with height 12.5 writes "3,5,12.5".
						string cline = i + "," + j + "," + z.ToString(System.Globalization.CultureInfo.InvariantCulture);
						wrt.WriteLine(cline);
						baCnt++;
					}
				}
				wrt.Flush();
				wrt.Close();
				Program.AnpProgressBar.Close();
			}
		}

		private void m_mnuVolumeSuCurve_Click(object sender, EventArgs e)
		{
			ZenriTra.Dialogs.Spianamenti.AnpVolumeOnCurveDlg cDlg = new ZenriTra.Dialogs.Spianamenti.AnpVolumeOnCurveDlg();
			// The modeless dialog is owned by the AutoCAD main window, reached through its HWND.
			Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(new WindowWrapper((IntPtr)(Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication as AcadApplication).HWND), cDlg);
		}

		private void m_mnuVolumeCumolo_Click(object sender, EventArgs e)
		{
			// The volume dialog opens only for a saved drawing; otherwise the message asks for a
			// save first and the shared progress bar is hidden.
			if (!AnpPromptMng.IsDocSaved())
			{
				MessageBox.Show("Prima di procedere al calcolo dei volumi, salva il file.");
				Program.AnpProgressBar.Hide();
			}
			else
			{
				ZenriTra.Dialogs.Spianamenti.AnpSpVolumeCumoloDlg cDlg = new ZenriTra.Dialogs.Spianamenti.AnpSpVolumeCumoloDlg();
				Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(new WindowWrapper((IntPtr)(Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication as AcadApplication).HWND), cDlg);
			}
		}

		private void termoProToolStripMenuItem_Click(object sender, EventArgs e)
		{
		}

		private void m_mnuDrawPolyline3D_Click(object sender, EventArgs e)
		{
			// The trailing space acts as Enter on the AutoCAD command line, so the command starts
			// without more input; the command buttons below work the same way.
			AnpPromptMng.SendToAcadCommand("_3dpoly ");
		}

		/// <summary>
		/// Lets the user pick a point on a raster image and opens the tile transform view for the
		/// image under that point.
		/// </summary>
		private void OrthoDeploy()
		{
			AnpPromptMng.SetFocusToActiveDocument();
			if (AnpPromptMng.SelectPoint(out var pt, "Click on orthophoto") > 0)
			{
				return;
			}
			List<Autodesk.AutoCAD.DatabaseServices.RasterImage> imageInDrawing = AnpUtil.GetListImageInDrawing(true);
			Autodesk.AutoCAD.DatabaseServices.RasterImage rasterImage = null;
			// Each image's outline vertices form the polygon for the hit test. The loop does not
			// stop at a match, so where images overlap the last match in the list wins.
			foreach (Autodesk.AutoCAD.DatabaseServices.RasterImage image in imageInDrawing)
			{
				Point3dCollection vertices = image.GetVertices();
				List<Point3d> listPt = new List<Point3d>();
				for (int i = 0; i < vertices.Count; i++)
				{
					listPt.Add(vertices[i]);
				}
				if (AnpUtil.PointInPolygon(pt, listPt))
				{
					rasterImage = image;
				}
			}
			// When no image lies under the point, the active command is cancelled after the
			// message.
			if (rasterImage == null)
			{
				MessageBox.Show("Please select an image");
				AnpPromptMng.EscCommand();
				return;
			}
			GeoTileTransform.GeoTileTransView transView = new GeoTileTransform.GeoTileTransView(rasterImage.Path);
			// The view checks its own settings when it is created; an invalid result ends here
			// with a command-line message.
			if (!transView.IsValid)
			{
				AnpPromptMng.WriteMessage("Invalid enviroment setting");
				return;
			}
			transView.BringToFront();
			transView.Focus();
			Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(transView);
		}

		/// <summary>
		/// Exports the active point cloud in the format chosen by filter index: 1 is tab-separated
		/// XYZ, 2 space-separated XYZ and 3 PTS. The default folder and file name come from the
		/// active drawing's path.
		/// </summary>
		private void m_mnuCloudExportToPts_Click(object sender, EventArgs e)
		{
			try
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.Filter = "XYZ files TAB Sep|*.xyz|XYZ files SPACE Sep|*.xyz|PTS files|*.pts";
				saveFileDialog.DefaultExt = "xyz";
				string csName = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name;
				if (!string.IsNullOrEmpty(csName))
				{
					saveFileDialog.InitialDirectory = Path.GetDirectoryName(csName);
					saveFileDialog.FileName = Path.GetFileNameWithoutExtension(csName);
				}
				if (saveFileDialog.ShowDialog() == DialogResult.Cancel)
				{
					return;
				}
				// Both XYZ choices are exported with tabs, and choice 2 then rewrites the file.
				if (saveFileDialog.FilterIndex == 1 || saveFileDialog.FilterIndex == 2)
				{
					if (AnpCloudPointsMng.ExportXYZ(saveFileDialog.FileName, ForObjM: false) != 0)
					{
						AnpPromptMng.WriteMessage("Error exporting " + saveFileDialog.FileName);
					}
					else
					{
						if (saveFileDialog.FilterIndex == 2)
						{
							string FileName = saveFileDialog.FileName;
							// Reading and writing go through separate files, and the original is
							// replaced only after both streams are closed.
							string tmpFileName = FileName + ".tmp";
							using (StreamReader reader = new StreamReader(FileName))
							{
								using StreamWriter writer = new StreamWriter(tmpFileName);
								for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
								{
									writer.WriteLine(line.Replace("\t", " "));
								}
							}
							File.Delete(FileName);
							File.Move(tmpFileName, FileName);
						}
						// Explorer opens with the exported file selected.
						Process.Start("explorer.exe", "/select, \"" + saveFileDialog.FileName + "\"");
					}
				}
				else
				{
					string tCloudFileName = saveFileDialog.FileName;
					m_cPt3D = new List<Point3d>();
					List<uint> rgbValues = new List<uint>();
					double x = 0.0;
					double y = 0.0;
					double z = 0.0;
					uint R = 0u;
					uint G = 0u;
					uint B = 0u;
					string cloudFileName = string.Empty;
					// With more than one cloud in the drawing, the palette is hidden while the
					// user picks one and shown again afterwards, and a cancelled pick ends the
					// export. With one cloud or none, the id returned by the count is used.
					if (AnpCloudPointsMng.CountCloudPoints(out var cCloudId) > 1)
					{
						Hide();
						AnpPromptMng.SetFocusToActiveDocument();
						bool bPicked = AnpCloudPointsMng.GetCloudPoints(out cCloudId);
						Show();
						if (!bPicked)
						{
							return;
						}
					}
					AnpCloudPointsMng.GetFileName(cCloudId, out cloudFileName);
					if (string.IsNullOrEmpty(cloudFileName))
					{
						MessageBox.Show("First select point cloud!");
					}
					// The PTS output is built from an XYZ file with the same base name beside the
					// cloud's source file. That file is exported from the cloud only when it does
					// not already exist, so an existing one is reused as it is.
					string xyzFileName = Path.ChangeExtension(cloudFileName, "xyz");
					if (!File.Exists(xyzFileName))
					{
						AnpCloudPointsMng.CloudAddId(cCloudId.OldIdPtr, 0);
						if (AnpCloudPointsMng.CloudExportXYZ(xyzFileName, true) != 0)
						{
							AnpPromptMng.WriteMessage("Error creating " + xyzFileName);
							return;
						}
					}
					m_cPt3D = new List<Point3d>();
					string str;
					foreach (string item in File.ReadLines(xyzFileName))
					{
						// Each usable line holds tab-separated x, y, z, R, G and B. Lines with
						// fewer than six fields are skipped, and extra fields are ignored.
						string[] partsPt = item.Split('\t');
						if (partsPt.Length >= 6)
						{
							x = Convert.ToDouble(partsPt[0]);
							y = Convert.ToDouble(partsPt[1]);
							z = Convert.ToDouble(partsPt[2]);
							m_cPt3D.Add(new Point3d(x, y, z));
							R = Convert.ToUInt32(partsPt[3]);
							G = Convert.ToUInt32(partsPt[4]);
							B = Convert.ToUInt32(partsPt[5]);
							rgbValues.Add(R);
							rgbValues.Add(G);
							rgbValues.Add(B);
						}
					}
					// When no points were parsed, no PTS file is written.
					if (m_cPt3D.Count <= 0)
					{
						return;
					}
					StreamWriter wrt = new StreamWriter(tCloudFileName);
					// The PTS file starts with the point count on a line of its own.
					wrt.WriteLine(m_cPt3D.Count);
					int cnt = 0;
					foreach (Point3d cPt in m_cPt3D)
					{
						// rgbValues holds three colour values per point, so cnt advances by 3 and
						// indexes R, G and B in the same order the points were read. The constant
						// 255 fills the fourth column before the colour values.
						str = cPt.X + " " + cPt.Y +" "+cPt.Z+ " 255 " + rgbValues[cnt] + " " + rgbValues[cnt + 1] + " " + rgbValues[cnt + 2];
                        wrt.WriteLine(str);
						cnt += 3;
					}
					wrt.Close();
					// The mesh step runs only when the PTS file exists with content, the user
					// answers Yes and the presets dialog is confirmed.
					if (File.Exists(tCloudFileName) && new FileInfo(tCloudFileName).Length > 0)
					{
						if (MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgPtsToObj, "Analist Project", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.No)
						{
							return;
						}
						string tmpDtmFileName = string.Empty;
						if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new ZenriTra.Dialogs.Punti.AnpMeshPresetsDlg(tCloudFileName)) == DialogResult.Cancel)
						{
							return;
						}
						AnpPointsMng.MeshFromPointCloudCreate(tCloudFileName, out tmpDtmFileName);
					}
				}
			}
			catch (Exception err)
			{
				MessageBox.Show(err.Message, "Analist Project");
			}
		}

		private void m_MnuVisibilityModel_Click(object sender, EventArgs e)
		{
			TreeNode m_SelNode = m_TreeViewMenu.SelectedNode;
			if (m_SelNode != null)
			{
				// Visibility applies to the model in the node's Tag, and Regen refreshes the
				// display.
				AnpModelMng.SetVisibility(m_SelNode.Tag as AnpModel, true);
				AnpPromptMng.Regen();
			}
		}

		private void m_MnuVisibilityModelOff_Click(object sender, EventArgs e)
		{
			TreeNode m_SelNode = m_TreeViewMenu.SelectedNode;
			if (m_SelNode != null)
			{
				AnpModelMng.SetVisibility(m_SelNode.Tag as AnpModel, false);
				AnpPromptMng.Regen();
			}
		}

		private void m_mnuSolidTools_Click(object sender, EventArgs e)
		{
			// The solid-tools dialog is created once and kept on Program, so later clicks show the
			// same instance again with its state.
			if (Program.g_cSolidToolsDlg == null)
			{
				Program.g_cSolidToolsDlg = new ZenriTra.Dialogs.Solid.AnpSolidToolsDlg();
			}
			Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(Program.g_cSolidToolsDlg);
		}

		private void m_btnAnalistFor_Click(object sender, EventArgs e)
		{
			AnpPromptMng.SendToAcadCommand("_norrimex ");
		}

		private void m_btnReMap_Click(object sender, EventArgs e)
		{
			AnpPromptMng.SendToAcadCommand("_remap ");
		}

		private void m_btnTracker_Click(object sender, EventArgs e)
		{
			AnpPromptMng.SendToAcadCommand("_tracker ");
		}

		private void m_btnMasterMap_Click(object sender, EventArgs e)
		{
			AnpPromptMng.SendToAcadCommand("_mastermap ");
		}

		private void m_btnInfo_Click(object sender, EventArgs e)
		{
			Program.CmdInfo();
		}

		/// <summary>
		/// Cuts the chosen model along a picked polyline and puts the result on layer
		/// "&lt;model&gt;_CUT", which is created when missing.
		/// </summary>
		private void CutModelAction_Click(object sender, EventArgs e)
		{
			AnpModelSelDlg cSelModDlg = new AnpModelSelDlg();
			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(cSelModDlg) == DialogResult.Cancel)
			{
				return;
			}
			AnpModel cMod = cSelModDlg.ModelSel;
			int res = AnpPromptMng.SelectEntity(out var acEntity, "LWPOLYLINE,POLYLINE", ZenriTra.Properties.AnpCustomResource.msgSelPolyline, "");
			// Status 1 means no polyline was found and is reported; status 2 ends without a
			// message.
			if (res == 1)
			{
				Program.AnpDocument.ActiveEditor.WriteMessage(" " + ZenriTra.Properties.AnpCustomResource.msgFoundZero);
				return;
			}
			if (res == 2)
			{
				return;
			}
			List<Point3d> lstPt = AnpPolylineMng.GetPoints3DFromPolyline(acEntity.ObjectId);
			// A cut line needs at least two vertices.
			if (lstPt.Count() < 2)
			{
				Program.AnpDocument.ActiveEditor.WriteMessage("Invalid error");
				return;
			}
			string csCutLayerName = cMod.Name + "_CUT";
			if (!AnpLayerMng.GetLayerObjectId(csCutLayerName, out var cId))
			{
				AnpLayerMng.Create(csCutLayerName, true, null, false, out cId);
			}
			AnpTerrainMng.CutPolyOnModel(lstPt, cMod, csCutLayerName);
		}

		private void CreateSurfaceFromPointCloud()
		{
			// The dialog receives a new surface carrying a generated name.
			Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new ZenriTra.Dialogs.Superfici.AnpSurfaceCloudDlg(new AnpSurface
			{
				Name = AnpSurface.CreateName()
			}, true));
		}

		private void m_MnuCreateSurfaceFromCloud_Click(object sender, EventArgs e)
		{
			CreateSurfaceFromPointCloud();
		}

		private void exportXRefToolStripMenuItem_Click(object sender, EventArgs e)
		{
			DoExportXRef();
		}

		private void DoExportXRef()
		{
			// Images are exported before external references.
			AnpUtil.ExportImage();
			AnpUtil.ExportXRef();
		}

		private void abacoToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ZenriTra.Dialogs.TakeOff.AnTakeOffAbacoDlg tfe = new ZenriTra.Dialogs.TakeOff.AnTakeOffAbacoDlg();
			// The WPF dialog is shown with AutoCAD as its parent window.
			WpfHelper.ShowAsDialogWithAutoCADParent(tfe);
		}
	}
}
