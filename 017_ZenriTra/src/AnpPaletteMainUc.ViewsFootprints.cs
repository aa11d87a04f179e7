/*
 * Palette menu handlers for the main user control. The main routine projects a model's lines and
 * polylines onto a point cloud. It reads the cloud from an XYZ text export, creating the export
 * when it is missing, samples each line and draws a 3D polyline whose heights come from the
 * nearest cloud points. The other handlers open dialogs for the node selected in the tree view,
 * merge point groups, and load and georeference an image. They also build a footprint-width table,
 * recompute section footprints with a configurable rounding and send standard view commands to
 * AutoCAD.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Geometry;

using WForm = System.Windows.Forms.Form;

using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using A = Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;

namespace ZenriTra
{
	partial class AnpPaletteMainUc
	{
		/// <summary>
		/// Returns Ok or Error, and on Error puts the message in GetError. Lines are turned into
		/// sample points spaced dSampling apart along each polyline. Each sample keeps its X and Y
		/// and takes the Z of the nearest cloud point within nDistMin. Each kept sequence of at
		/// least two points is drawn as a 3D polyline on the layer named after the model plus
		/// "_PRJ".
		/// </summary>
		private AnpCommon.Status ProjectionModelLines(AnpModel cSelectedModel, decimal nDistMin, double dSampling)
		{
			GetError = string.Empty;
			Transaction cTrans = null;
			// Declared outside the try so the catch block can report how many entities there were.
			List<List<Point3d>> acPlines = null;
			// 1-based index of the entity being processed, also used in the error text.
			int nLine  = 0;
			try
			{
				// All three parameters must be positive; zero sampling would also divide by zero
				// further down.
				if(cSelectedModel == null || nDistMin <= 0 || dSampling <= 0)
					throw new System.Exception("Invalid Projection Parameters");

				List<AnpLine> acEntity = null;
				AnpModelMng.GetLinesFromModel(cSelectedModel, out acEntity);

				AnpModelMng.GetPolyLineFromModel(cSelectedModel, out acPlines);
				
				List<Point3d> acLinePoints = null;
				foreach(AnpLine acLine in acEntity)
				{
					acLinePoints = new List<Point3d>();
					acLinePoints.Add(acLine.PointStart);
					acLinePoints.Add(acLine.PointEnd);
					// Each simple line becomes a two-point list appended to the polyline list, so
					// lines and polylines go through the same projection loop.
					acPlines.Add(acLinePoints);
				}
				
				if(acPlines.Count() == 0)
					throw new System.Exception("No entitities inside the model");

				// mostro progress bar
				Program.AnpProgressBar = new AnpProgressBar("Profile creation", "Project lines in progress", true, 0, 100);
				Program.AnpProgressBar.Show(Program.MainPalette);
				// recupero nuvola di punti
				string csCloudPointsFole = string.Empty;	
				string csXyzFile = string.Empty;
				// When there is at most one cloud, this id comes from CountCloudPoints and no pick
				// is asked.
				ObjectId cCloudPointsId = new ObjectId();
				// The user is asked to pick only when there is more than one cloud; otherwise the
				// id returned by the count is used. The palette is hidden while the pick happens in
				// the drawing.
				if(AnpCloudPointsMng.CountCloudPoints(out cCloudPointsId) > 1)
				{
					Hide();
					AnpPromptMng.SetFocusToActiveDocument();
					bool bCloudSel = AnpCloudPointsMng.GetCloudPoints(out cCloudPointsId);
					Show();
					if(!bCloudSel)
						throw new System.Exception("Invalid Cloud Selection");
				}
				AnpCloudPointsMng.GetFileName(cCloudPointsId, out csCloudPointsFole);
				if(string.IsNullOrEmpty(csCloudPointsFole))
					throw new System.Exception("First select point cloud!");
				// The XYZ file sits beside the cloud file with the same name, e.g. site.rcs gives
				// site.xyz; an existing export is reused without being regenerated.
				csXyzFile = Path.ChangeExtension( csCloudPointsFole, "xyz");	
				if(!File.Exists(csXyzFile))
				{
					// setto un id di punti nella nuvola
					AnpCloudPointsMng.CloudAddId(cCloudPointsId.OldIdPtr, 0);
					if(AnpCloudPointsMng.CloudExportXYZ(csXyzFile, true) != 0)
						throw new System.Exception("Error creating " + csXyzFile);
				}

				// The nearest-point search later scans this in-memory list, so only a subset of
				// rows is loaded to keep it smaller.
				Program.ProgressBarChanged2("Reading point cloud", false, 1);
				// recupero in punti della nuvola
				m_cPt3D = new List<Point3d>();
				// Row counter used for thinning. It advances on skipped rows and on parsed rows
				// with at least three fields.
				int n = 0;
				// With a step of 10, row 0 is read, rows 1 to 9 are skipped, row 10 is read, and
				// so on, so one row in ten is loaded.
				int nStep = Settings.Default.g_nCloudPointSample;
				double dPtX=0F,dPtY=0F,dPtZ=0F;
	            foreach (string cRow in File.ReadLines(csXyzFile))				
				{
					// The first row is always examined, whatever the step.
					if(n > 0 && (n % nStep) != 0)
					{
						n++;
						continue;
					}
	                // Rows are tab separated, X Y Z first; extra fields are ignored. A row with
	                // fewer than three fields does not advance the counter, so the next row is
	                // examined at the same count.
	                string[] values = cRow.Split('\t');
	                if(values.Length >= 3)
	                {
		                // Invariant culture so a decimal point is expected whatever the Windows
		                // locale.
		                dPtX=Convert.ToDouble(values[0], System.Globalization.CultureInfo.InvariantCulture);
		                dPtY=Convert.ToDouble(values[1], System.Globalization.CultureInfo.InvariantCulture);
		                dPtZ=Convert.ToDouble(values[2], System.Globalization.CultureInfo.InvariantCulture);
		                m_cPt3D.Add( new Point3d(dPtX, dPtY, dPtZ));
		                n++;
					}
	            }
				Program.ProgressBarChanged2("Splitting lines", false, 0);

				A.Document cDoc = AcadApp.DocumentManager.MdiActiveDocument;
				Database cDb = cDoc.Database;
				Editor cEd = cDoc.Editor;
				using (cDoc.LockDocument())
				using (cTrans = cDb.TransactionManager.StartTransaction())
				{
					
					ObjectId cLineId = new ObjectId();
				    AnpLayer AnalistLayer = null;
				    List<Point3d> acPt3d = null;

					// E.g. a model named "road" gives layer "ROAD_PRJ".
					string csLayerName = cSelectedModel.Name.ToUpper() + "_PRJ";
					// Progress share per entity: 3 entities give 33 each. With more than 100
					// entities integer division gives 0, so it is raised to 1.
					int nPercLayer = (100 / acPlines.Count);
					if(nPercLayer <= 0 )
						nPercLayer = 1;
					foreach(List<Point3d> acPoint3dList in acPlines)
					{
						acPt3d = new List<Point3d>();
						Polyline3d acPline3d = AnpPolylineMng.GetPoly3d(acPoint3dList);
						Plane plSlice = acPline3d.GetPlane();

						Point3dCollection acPtCol = new Point3dCollection();
						double dEntLenght = acPline3d.GetDistAtPoint(acPline3d.EndPoint);
						// Number of intervals wanted. E.g. length 100 and sampling 5 give 20.
						double dSample = dEntLenght / dSampling;
						double dEntParam = acPline3d.EndParam;						
						// Converts intervals to a parameter step. With EndParam 3, a four-vertex
						// polyline, and 20 intervals the step is 0.15. Samples fall at 0, 0.15,
						// ... 2.85 and the end point is added, 21 points. When the entity is
						// shorter than dSampling the step exceeds EndParam, and only the start and
						// end points are taken.
						double dStep = dEntParam / dSample;
						double dParam = 0;
						do
						{
							Point3d p = acPline3d.GetPointAtParameter(dParam);
							acPtCol.Add(p);
							dParam = dParam + dStep;
						}while(dParam < dEntParam);
						
						// punto finale
						acPtCol.Add(acPline3d.EndPoint);

						nLine++;
						Program.ProgressBarChanged2("Analyzing point and project Line n. " + nLine.ToString() + " of " + acPlines.Count.ToString(), true, nLine * nPercLayer);
						Point3d pNearest = Point3d.Origin;
						// Same integer split as the per-entity share, applied to the samples of
						// one entity.
						int nPerc = (100 / acPtCol.Count);
						if(nPerc <= 0 )
							nPerc = 1;
						int nCurrPerc = 0;
						foreach(Point3d ptOn in acPtCol)
						{
							// Samples with no cloud point within nDistMin are dropped, so the
							// projected polyline just joins the neighbouring samples across the
							// gap.
							if(AnpUtil.PointCloudGetNearestPoint(m_cPt3D, ptOn, Convert.ToDouble(nDistMin), ref pNearest))
								acPt3d.Add( new Point3d(ptOn.X, ptOn.Y, pNearest.Z));
							Program.ProgressBarChanged2("Analyzing point and project Line n. " + nLine.ToString() + " of " + acPlines.Count.ToString(), false, nCurrPerc * nPerc);
							nCurrPerc++;
						}
						// A polyline needs two vertices, so entities with fewer hits draw nothing
						// and do not trigger layer creation.
						if(acPt3d.Count >= 2)
						{
							// Layer lookup, creation and clearing run only for the first line that
							// is drawn. This empties the layer once per run, before
							// anything is drawn on it.
							if(AnalistLayer == null)
							{
								// creo il layer solo al primo pl non nullo
								if(!AnpLayerMng.GetLayerFromName(csLayerName, out AnalistLayer) || AnalistLayer == null)
								{
									if(!AnpLayerMng.Create(csLayerName, true, null, false, out cLineId))
										throw new System.Exception("Error on create layer");

									if(!AnpLayerMng.GetLayerFromObjectId(cLineId, out AnalistLayer))
										throw new System.Exception("Error on get layer");
								}
								// cancello il layer
								if(!AnpLayerMng.Clear(csLayerName, false))
									throw new System.Exception("Error on cleaning layer");
							}
							if(AnalistLayer == null)
								throw new System.Exception("Error. Inconsistent layer");
							// scrivo il pline
							AnpPromptMng.DrawPolyline3D(acPt3d, AnalistLayer.Name, false);
							n++;
						}
					}
					Program.ProgressBarChanged("Profile creation", false, 100);
   					cTrans.Commit();	

					Program.AnpProgressBar.Close();
				}
            }
			catch (System.Exception ex)
			{
				// E.g. "Error on cleaning layer Error Entity n. 2/5". The entity suffix is added
				// only once the drawing loop has started.
				GetError = ex.Message + (nLine > 0 ? " Error Entity n. " + nLine.ToString() + "/" + (acPlines != null ? acPlines.Count : 0).ToString() : "");
				return AnpCommon.Status.Error;
			}
            finally	
            {
	            // The using block normally disposes the transaction; this covers exits that leave
	            // it undisposed.
	            if( cTrans != null && !cTrans.IsDisposed )
	                cTrans.Dispose();
				Program.AnpProgressBar.Close();
			}
			return AnpCommon.Status.Ok;
		}
		
		// disegna profile tracciato
		private void m_mnuDrawProfileTracciato_Click(object sender, EventArgs e)
		{
			// The selected node's Tag is expected to hold an AnpProfile; the dialog edits it by
			// reference.
			TreeNode node = this.m_TreeViewMenu.SelectedNode;
			if(node == null)
				return;
			AnpProfile cProfile = node.Tag as AnpProfile;
			
			// visualizzo dialog plugin 
			if(DialogResult.Cancel == AcadApp.ShowModalDialog(new AnpTracciatoProfileDlg(ref cProfile)))
				return;
			// Rebuilds the palette contents only when the dialog is confirmed.
			InitializeControl();
		}
		// visualizzo dlg proprietà tracciato
		private void m_mnuProprietaTracciato_Click(object sender, EventArgs e)
		{
			TreeNode node = this.m_TreeViewMenu.SelectedNode;
			if(node == null)
				return;
			AnpTracciato cTracciato = node.Tag as AnpTracciato;
			AnpTracciatoDlg tracciatoDlg = new AnpTracciatoDlg(ref cTracciato, true);
			if( DialogResult.Cancel == AcadApp.ShowModalDialog(tracciatoDlg))
				return;
			
			// After confirming, the tree is rebuilt and the traces branch under the first root
			// node is expanded again so the edited item stays visible.
			Program.MainPalette.InitializeControl();
			m_TreeViewMenu.Nodes[0].Nodes["Node_Tracciati"].ExpandAll();
		}
		// unisce gruppi di punti
		private void m_mnuGroupPointsUnion_Click(object sender, EventArgs e)
		{
			// Merging needs at least two groups; with one or none the handler does nothing.
			List<AnpGroupPoints> acGrPoints;
			Program.AnpDocument.Database.LoadGroupsPointsFromDb(out acGrPoints);
			if(acGrPoints.Count <= 1)
				return;
			AnpPointsSelGroupsRotoDlg dialog = new AnpPointsSelGroupsRotoDlg("", acGrPoints, true);															
			if( DialogResult.Cancel == AcadApp.ShowModalDialog(dialog))
				return;
			
			AnpPointsMng gPointsMng = new AnpPointsMng();
			gPointsMng.UnionGroupPoints(dialog.m_cGrPointsFrom, dialog.m_cGrPointsTo);
			// Only the steps between StartUndoMark and EndUndoMark are grouped for undo; the
			// UnionGroupPoints call above comes before the mark.
			Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
			
			// The destination group chosen in the dialog is removed: its group is cleared and its
			// block deleted. Its points are then added to the source group, which is redrawn with
			// the combined list.
			AnpGroupPoints cGroupToDel = dialog.m_cGrPointsTo;
			AnpGroupMng.ClearGroup(cGroupToDel.GroupId);
			AnpBlockMng.Delete(cGroupToDel.ObjectId);
			
			AnpGroupPoints cGroupToCopy = dialog.m_cGrPointsFrom;
			cGroupToCopy.Points.AddRange(cGroupToDel.Points);
			
			AnpPointsMng.ReDrawPoints(cGroupToCopy, cGroupToCopy.Points);
			
			InitializeControl();
			AnpPromptMng.Regen();
			Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
		}
		// cancella tutte le sezioni profilo
		private void m_mnuDelSectionsProj_Click(object sender, EventArgs e)
		{
			// Shares the handler of the other section-deletion menu entry.
			m_MnuElSectionProj_Click(sender, e);
		}
		// load estratto image
		private void m_mnuLoadEstrattoMap_Click(object sender, EventArgs e)
		{
			string csFilter = "png files|*.png|All files|*.*";
			openFileDialog1.Filter = csFilter;
			if(openFileDialog1.ShowDialog() == DialogResult.Cancel)
				return;
			string csImage = openFileDialog1.FileName;
			ObjectId cLayerId;
			// The image layer is created and then cleared, so loading a new image replaces any
			// earlier one.
			AnpLayerMng.Create(AnpCommon.LayerEstrattiImage, true, null, false, out cLayerId);
			AnpLayerMng.Clear(AnpCommon.LayerEstrattiImage, true);
			// The image is opened only to read its pixel width, which is passed to the insertion
			// at the drawing origin.
			System.Drawing.Image cImage = System.Drawing.Image.FromFile(csImage);
			AnpPromptMng.InsertRasterImage(csImage, Point3d.Origin, AnpCommon.LayerEstrattiImage, cImage.Size.Width, 0);
			AnpPromptMng.ZoomExtents();
		}
		// georeferenzia estratto
		private void m_mnuGeorefBaricentrica_Click(object sender, EventArgs e)
		{
			ObjectId blockId;
			// The block and the stored point pairs and extents are passed to a modeless dialog
			// that carries out the georeferencing.
			AnpBlockMng.CreateBlock("ANP_ESTRATTO_BLOCCO", out blockId);
			List<AnpPairPoints> acPtPairs;
			double dEstrMinX;
			double dEstrMaxY;
			Program.AnpDocument.Database.LoadEstrattoDataFromDb(out acPtPairs, out dEstrMinX, out dEstrMaxY);
					
			// visualizzo dialog plugin georef
			AcadApp.ShowModelessDialog(new AnpGeorefBaricentricaDlg(blockId, acPtPairs, dEstrMinX, dEstrMaxY));
		}
		/// <summary>
		/// Builds a table of footprint widths and area for the selected profile and inserts it at a
		/// picked point. The width of a section is the sum of its left and right footprint values,
		/// and sections with zero width are ignored.
		/// </summary>
		private void m_mnuTableLunghIngombri_Click(object sender, EventArgs e)
		{
			TreeNode node = this.m_TreeViewMenu.SelectedNode;
			if(node == null)
				return;
			AnpProfile cProfile = node.Tag as AnpProfile;
			// ottengo le sezioni del profilo
			List<AnpSection> acSectionsProf;
			Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out acSectionsProf);

			// traccio le planimetrie ingombro che mi servono per calcoli
			double dIngRightMax = 0;
			// Start value for the minimum search. If no section has a nonzero width the table
			// shows 0 as the maximum and 99000 as the minimum.
			double dIngRightMin = 99000;
			foreach(AnpSection cSect in acSectionsProf)
			{
				double dIng = cSect.IngombroLeft + cSect.IngombroRigth;
				if(dIng != 0)
				{
					if( dIngRightMax < dIng)
						dIngRightMax = dIng;
					if( dIngRightMin > dIng)
						dIngRightMin = dIng;
				}
			}

			// calcolo area e lunghezza
			AnpSurfacesMng cConvertUcs = new AnpSurfacesMng();
			double dAreaTotal = 0;
			double dLenTotal = 0;
			double dIngVml = 0;
			// Walks consecutive pairs of sections. A pair is skipped if either section has no
			// footprint on both sides.
			for (int n = 1; n < acSectionsProf.Count; n++)
			{
				AnpSection x = acSectionsProf[n - 1];
				AnpSection y = acSectionsProf[n];
				if(x.IngombroLeft == 0 && x.IngombroRigth == 0)
					continue;
				if(y.IngombroLeft == 0 && y.IngombroRigth == 0)
					continue;

				// The four footprint ends of the two sections are moved from section coordinates
				// onto the plan using the profile's drawing scales.
				Point2d pt1 = new Point2d(x.AssePointSection.X -x.IngombroLeft, x.AssePointSection.Y);
				Point3d pt1_3d = cConvertUcs.TransferSectPointOnPlan(pt1, x, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
				Point2d pt2 = new Point2d(x.AssePointSection.X + x.IngombroRigth, x.AssePointSection.Y);
				Point3d pt2_3d = cConvertUcs.TransferSectPointOnPlan(pt2, x, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);

				Point2d pt3 = new Point2d(y.AssePointSection.X - y.IngombroLeft, y.AssePointSection.Y);
				Point3d pt3_3d = cConvertUcs.TransferSectPointOnPlan(pt3, y, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
				Point2d pt4 = new Point2d(y.AssePointSection.X + y.IngombroRigth, y.AssePointSection.Y);
				Point3d pt4_3d = cConvertUcs.TransferSectPointOnPlan(pt4, y, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);

				// The order pt1, pt2, pt4, pt3 walks the outline of the strip between the two
				// sections without crossing itself, and the ring is closed by repeating pt1.
				List<Point3d> acPt3dList = new List<Point3d>() {pt1_3d, pt2_3d, pt4_3d, pt3_3d , pt1_3d};
				double dArea = AnpPolylineMng.GetArea2d(acPt3dList);
				dAreaTotal += dArea;
				// Length is measured between the sections' axis points in plan, not along the
				// footprint edges.
				double dLen = x.AssePointLine.DistanceTo(y.AssePointLine);
				dLenTotal += dLen;
			}
			if(dLenTotal != 0)
				dIngVml = dAreaTotal / dLenTotal;

			// recupero punto di inserimento
			Point3d PickPt;
			int nRes = AnpPromptMng.SelectPoint(out PickPt, "\n" + ZenriTra.Properties.AnpCustomResource.msgSelPoinPlot);
			// A nonzero result from the point prompt, e.g. a cancelled pick, ends the handler
			// before anything is drawn.
			if(nRes != 0)
				return;
			using(Program.AnpDocument.ActiveDocument.LockDocument())
			{	
				// creo e scrivo il layer
				string csLayerName = AnpCommon.LayerIngombroTab;
				ObjectId blkRecId;
				AnpLayerMng.Create(csLayerName, true, null, false, out blkRecId);
				A.Document acDoc = AcadApp.DocumentManager.MdiActiveDocument;
				Database acCurDb = acDoc.Database;
				using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
				{
					// Open the Block table for read
					BlockTable acBlkTbl;
					acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;

					// Open the Block table record Model space for write
					BlockTableRecord acBlkTblRec;
					acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
						OpenMode.ForWrite) as BlockTableRecord;
				
					double dTxtHeight = 1.7;
					Autodesk.AutoCAD.Colors.Color cRedColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, 1);
					// Rows 0 to 4 and columns 0 and 1 are filled below. Row 0 holds the title and
					// rows 1 to 4 hold min, max, mean width and total area, with values in red.
					Table tab = AnpPromptMng.InsertTable(new Point3d(PickPt.X, PickPt.Y, 0), csLayerName, 5, 2, 2, 28, acBlkTblRec, acCurDb);
					tab.SetAlignment(0,0,CellAlignment.MiddleCenter);	
					tab.SetTextHeight(0,0, dTxtHeight);
					tab.SetValue(0, 0 , ZenriTra.Properties.AnpCustomResource.msgTabIngombro);
					tab.SetMargin(0, 0, CellMargins.Bottom, 1);
					tab.SetMargin(0, 0, CellMargins.Top, 1);
					
					tab.SetAlignment(1,0,CellAlignment.MiddleLeft);	
					tab.SetTextHeight(1,0, dTxtHeight);
					tab.SetValue(1, 0 , ZenriTra.Properties.AnpCustomResource.msgLargMinIngombro);
					tab.SetMargin(1, 0, CellMargins.Bottom, 1);
					tab.SetMargin(1, 0, CellMargins.Top, 1);
					tab.SetAlignment(1,1,CellAlignment.MiddleRight);
					
					tab.SetContentColor(1, 1, cRedColor);
					tab.SetTextHeight(1,1, dTxtHeight);
					// Values are rounded to two decimals and formatted with the current culture.
					tab.SetValue(1, 1 , Math.Round(dIngRightMin, 2).ToString() + "m ");

					tab.SetAlignment(2,0,CellAlignment.MiddleLeft);	
					tab.SetTextHeight(2,0, dTxtHeight);
					tab.SetValue(2, 0 , ZenriTra.Properties.AnpCustomResource.msgLargMaxIngombro);
					tab.SetMargin(2, 0, CellMargins.Bottom, 1);
					tab.SetMargin(2, 0, CellMargins.Top, 1);

					tab.SetAlignment(2,1,CellAlignment.MiddleRight);

					tab.SetContentColor(2, 1, cRedColor);
					tab.SetTextHeight(2,1, dTxtHeight);
					tab.SetValue(2, 1 , Math.Round(dIngRightMax, 2).ToString() +"m ");

					tab.SetAlignment(3,0,CellAlignment.MiddleLeft);	
					tab.SetTextHeight(3,0, dTxtHeight);
					tab.SetValue(3, 0 , ZenriTra.Properties.AnpCustomResource.msgLargMediaIngombro);
					tab.SetMargin(3, 0, CellMargins.Bottom, 1);
					tab.SetMargin(3, 0, CellMargins.Top, 1);
					
					tab.SetAlignment(3,1,CellAlignment.MiddleRight);
					
					tab.SetContentColor(3, 1, cRedColor);
					tab.SetTextHeight(3,1, dTxtHeight);
					tab.SetValue(3, 1 , Math.Round(dIngVml, 2).ToString() +"m ");

					tab.SetAlignment(4,0,CellAlignment.MiddleLeft);	
					tab.SetTextHeight(4,0, dTxtHeight);
					tab.SetValue(4, 0 , ZenriTra.Properties.AnpCustomResource.msgLargTotalIngombro);
					tab.SetMargin(4, 0, CellMargins.Bottom, 1);
					tab.SetMargin(4, 0, CellMargins.Top, 1);
					tab.SetAlignment(4,1,CellAlignment.MiddleRight);

					tab.SetContentColor(4, 1, cRedColor);
					tab.SetTextHeight(4,1, dTxtHeight);
					tab.SetValue(4, 1 , Math.Round(dAreaTotal, 2).ToString() +"mq ");

					acTrans.Commit();
				}
			}
		}
		// visualizza i punti con o senza blocco
		private void m_mnuDrawPointsBlock_Click(object sender, EventArgs e)
		{
			TreeNode node = this.m_TreeViewMenu.SelectedNode;
			if(node == null)
				return;
			AnpGroupPoints cGrPoints = node.Tag as AnpGroupPoints;
			// Stores the menu's checked state in the group and also persists it as XData "1" or
			// "0" on the group object, so it survives reloading.
			cGrPoints.DrawBlockPoint = m_mnuDrawPointsBlock.Checked;
			node.Tag = cGrPoints;
			if(cGrPoints.DrawBlockPoint)
				Program.AnpDocument.Database.SetXData(cGrPoints.ObjectId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_DRAWBLOCK", "1");
			else
				Program.AnpDocument.Database.SetXData(cGrPoints.ObjectId, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_DRAWBLOCK", "0");
		}
		// visualizza menu pol generatrici raccordo scarpate
		private void m_mnuPolyRapprScarpate_Click(object sender, EventArgs e)
		{
			AnpPolylineMng.DrawEscarp();
		}
		// importa punti da file di testo
		private void m_mnuImportPntText_Click(object sender, EventArgs e)
		{
			List<AnpModel> acModels;
			Program.AnpDocument.Database.LoadModelsFromDb(out acModels);
			// Points need a model. When none exists the user can create one, and a No answer or a
			// failed creation stops the import.
			if(acModels.Count == 0)
			{
				if( DialogResult.No == MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgNoModelCreate, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
					return;
				if(!CreateModel())
					return;
			}
			List<AnpGroupPoints> acGrPoints;
			Program.AnpDocument.Database.LoadGroupsPointsFromDb(out acGrPoints);
			// Looks for the first unused default group name after the current count. E.g. with 3
			// groups it tries the label plus 4, then 5, until ExistGroupPoints reports the name
			// free.
			int n = acGrPoints.Count;
			do {
				n++;
			} while(ExistGroupPoints(ZenriTra.Properties.AnpCustomResource.lblGroupPoints + n.ToString() , acGrPoints));
			AcadApp.ShowModalDialog(new AnpPointsImpModelDlg( ZenriTra.Properties.AnpCustomResource.lblGroupPoints + n.ToString(), true ));
		}
		// Attiva gestore visuale 3d 
		private void m_mnuOrbit_Click(object sender, EventArgs e)
		{
			// The leading apostrophe runs the orbit transparently. The underscore uses the English
			// command name whatever the AutoCAD language, and the hyphen in the view commands
			// selects the command-line version.
			AnpPromptMng.SendToAcadCommand("'_3DFOrbit ");
		}
		// Aspetto di alto 
		private void m_mnuViewAlto_Click(object sender, EventArgs e)
		{
			AnpPromptMng.SendToAcadCommand("_-view _top ");
		}
		// Aspetto di basso 
		private void m_mnuViewBasso_Click(object sender, EventArgs e)
		{
			AnpPromptMng.SendToAcadCommand("_-view _bottom ");
		}
		// Aspetto di sinistra 
		private void m_mnuViewSin_Click(object sender, EventArgs e)
		{
			AnpPromptMng.SendToAcadCommand("_-view _left ");
		}
		// Aspetto di destra
		private void m_mnuViewDestra_Click(object sender, EventArgs e)
		{
			AnpPromptMng.SendToAcadCommand("_-view _right ");
		}
		// Aspetto di fronte
		private void m_mnuViewFronte_Click(object sender, EventArgs e)
		{
			AnpPromptMng.SendToAcadCommand("_-view _front ");
		}
		// Aspetto di retro
		private void m_mnuViewRetro_Click(object sender, EventArgs e)
		{
			AnpPromptMng.SendToAcadCommand("_-view _back ");
		}
	
		// visualizza dlg rotazione e traslazione modello
		private void m_mnuRotoModello_Click(object sender, EventArgs e)
		{
			List<AnpGroupPoints> acGroupPoints;
			Program.AnpDocument.Database.LoadGroupsPointsFromDb(out acGroupPoints);
			List<AnpModel> acModels;
			Program.AnpDocument.Database.LoadModelsFromDb(out acModels);
			// A rotation needs at least one model; otherwise a warning is shown.
			if(acModels.Count < 1)
			{
				AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrNoModel);
				return;
			}
			
			AnpSelModelForRotoDlg dialogSelPrj = new AnpSelModelForRotoDlg(acModels, acGroupPoints);
			if( DialogResult.Cancel == AcadApp.ShowModalDialog(dialogSelPrj))
				return;	

			AnpModelRotraslateDlg dialogResult = new AnpModelRotraslateDlg(dialogSelPrj.m_cModelSel, dialogSelPrj.m_cGrPointsTo, dialogSelPrj.m_cPointsToList);
			
			// The modeless dialog is parented to the AutoCAD main window through its handle.
			AcadApp.ShowModelessDialog((new WindowWrapper((IntPtr)((AcadApp.AcadApplication as AcadApplication).HWND))), dialogResult);		
		}
		// Report rotazione traslazione
		private void m_mnuReportRotoModello_Click(object sender, EventArgs e)
		{
			List<ObjectId> acBlocks;
			// Only the first block with this name is read; if none is found nothing is shown.
			if(AnpBlockMng.GetBlocks("ANP_UTILITY_ROTOINFO", out acBlocks))
			{
				double dAngle;
				double dArea;
				double dTollerance;
				double dScale;
				List<AnpPoint> acPtsFrom;
				List<AnpPoint> acPtsTo;
				string csMsgFrom;
				string csMsgTo;
				// The message strings are produced by the call but not passed to the result
				// dialog.
				Program.AnpDocument.Database.GetRotoInfo(acBlocks[0], ZenriTra.Properties.AnpCustomResource.msgRotoTraslaModel, 
				                                         out dAngle, out dArea, out dTollerance, out dScale, 
				                                         out acPtsFrom, out acPtsTo, 
				                                         out csMsgFrom, out csMsgTo);
  				
				AcadApp.ShowModalDialog( new AnpPointsRotResultDlg(acPtsFrom, acPtsTo, dAngle, dArea, dTollerance, dScale));
			}
		}

		// voce menu aggiorna ingombri
		private void ridisegnaIngombriToolStripMenuItem_Click(object sender, EventArgs e)
		{
			TreeNode node = this.m_TreeViewMenu.SelectedNode;
			if(node == null)
				return;
			AnpProfile cProfile = node.Tag as AnpProfile;

			ObjectId[] aEntityIds;
			// Looks among all polylines for the left and right footprint polylines whose XData
			// holds this profile's handle. If several match, the last one found is kept.
			AnpPromptMng.GetEntitiesIdByType("LWPOLYLINE,POLYLINE", out aEntityIds);
			ObjectId IdIngSin = ObjectId.Null;
			ObjectId IdIngRit = ObjectId.Null;
			foreach(ObjectId idEnt in aEntityIds)
			{
				string csHandle;
				if(Program.AnpDocument.Database.GetXData(idEnt, AnpCommon.AppXDataName, "ANP_SECTION_POLYPLANING_LEFT", out csHandle))
				{
					if(csHandle == cProfile.Handle.ToString())
					{
						IdIngSin = idEnt;
					}
				}
				if(Program.AnpDocument.Database.GetXData(idEnt, AnpCommon.AppXDataName, "ANP_SECTION_POLYPLANING_RIGHT", out csHandle))
				{
					if(csHandle == cProfile.Handle.ToString())
					{
						IdIngRit = idEnt;
					}
				}
			}
			
			List<AnpSection> acSectionsProf;
			Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out acSectionsProf);
			
			// Rounding mode from settings; empty means "0", which leaves distances unrounded.
			string csArrotIngombri = Settings.Default.g_csArrotIngombri;
			if(string.IsNullOrEmpty(csArrotIngombri))
				csArrotIngombri = "0";
			foreach(AnpSection cSect in acSectionsProf)
			{
				DBObject cEntAsse;
				AnpPromptMng.GetEntityById(cSect.LineId, out cEntAsse);
				// The section's axis line is intersected with each footprint polyline. The
				// footprint is the plan distance from the axis point to the first intersection,
				// rounded to three decimals and then to the configured mode. A side with no
				// intersection keeps its previous value.
				Point3dCollection acPtCol = AnpPolylineMng.IntersectWith(IdIngSin, cEntAsse as Line);
				if(acPtCol.Count > 0)
				{
					Point2d pt1 = new Point2d(cSect.AssePointLine.X, cSect.AssePointLine.Y);
					Point2d pt2 = new Point2d(acPtCol[0].X, acPtCol[0].Y);
					double dIngDist = Math.Round(pt1.GetDistanceTo(pt2), 3);
					dIngDist = ArrotIngombro(csArrotIngombri, dIngDist);
					cSect.IngombroLeft = dIngDist;
				}
				acPtCol = AnpPolylineMng.IntersectWith(IdIngRit, cEntAsse as Line);
				if(acPtCol.Count > 0)
				{
					Point2d pt1 = new Point2d(cSect.AssePointLine.X, cSect.AssePointLine.Y);
					Point2d pt2 = new Point2d(acPtCol[0].X, acPtCol[0].Y);
					double dIngDist = Math.Round(pt1.GetDistanceTo(pt2), 3);
					dIngDist = ArrotIngombro(csArrotIngombri, dIngDist);
					cSect.IngombroRigth = dIngDist;
				}
			}
			// salvo il risultato
			AnpSectionsMng cSectMgn = new AnpSectionsMng();
			// Redraws the footprints of the profile from the updated sections, which is also where
			// the new values are saved.
			cSectMgn.DrawSectionsIngombro(cProfile, acSectionsProf, true, false, cProfile.Sections.DrawDiffQuoteIng);
		}
		/// <summary>
		/// Rounds a footprint distance by mode. "10" keeps one decimal, "100" rounds to a whole
		/// unit, "50" rounds up to the next half unit, and any other value returns the distance
		/// unchanged.
		/// </summary>
		private double ArrotIngombro(string csArrot, double dDist)
		{
			if(csArrot == "10")
					dDist = Math.Round(dDist, 1);
			if(csArrot == "50")		
			{
				// For mode "50", 3.2 becomes 3.5, 3.7 becomes 4 and 3.5 or 3.0 stay as they are,
				// so the result never falls below the input.
				double INTdDist = Math.Floor(dDist);
				double REMdDist = dDist - INTdDist;
				if(REMdDist > 0.5)
					dDist = (INTdDist + 1);
				else if(REMdDist < 0.5 && REMdDist != 0)
					dDist = (INTdDist + 0.5);
			}
			else if(csArrot == "100")	
				dDist = Math.Round(dDist);
			return dDist;
		}
	}	
}
