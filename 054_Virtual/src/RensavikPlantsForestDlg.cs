/*
 * Edits a forest region in an AutoCAD drawing and fills it with tree blocks on its own layer. A
 * region has a polyline boundary, grid step and jitter values, and a weighted list of tree types.
 * The constructor loads the region's stored values, and its TREEFOREST tree list from layer XData,
 * into the controls. CreateForest can be reached from polyline selection, the m_btnPointInPoly
 * button or OK. It creates the layer, rebuilds the 100-slot tree lookup, clears old blocks and
 * inserts trees on a jittered grid, then writes the settings back as VIRTUAL XData. m_cRegion is
 * the shared state and is updated in place with the entity, layer and tree count.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Management;
using System.Windows.Forms;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Virtual
{
	public class RensavikPlantsForestDlg : Form
	{
		/// <summary>
		/// The region being edited; SelectPolyline and CreateForest write the polyline id, layer
		/// name, layer id and tree count into it.
		/// </summary>
		private RensavikRegion m_cRegion;
		/// <summary>
		/// Lookup filled by CreateTreeCollection with each tree item repeated by its percentage, so
		/// it holds 100 entries once percentages are balanced; GetTree indexes it with a value from
		/// 0 to 99.
		/// </summary>
		private ArrayList m_csListTree;
		private IContainer components;
		private Button m_cBtnSelPolyLine;
		private Label label1;
		private Button m_cBtnOk;
		private Button m_btnPointInPoly;
		private Label m_lblArea;
		private Label m_lblStepX;
		private Label m_lblStepY;
		private Label m_lblRndY;
		private Label m_lblRndX;
		private Label m_lblTreeIns;
		private NumericUpDown m_NumStepX;
		private NumericUpDown m_NumStepY;
		private NumericUpDown m_NumRndX;
		private NumericUpDown m_NumRndY;
		private Label m_lblAreaValue;
		private Label m_lblTreeInsValue;
		private ListView m_ListTree;
		private ColumnHeader m_ColName;
		private ColumnHeader m_ColPerc;
		private LinkLabel m_cLinkInsertRegion;
		private Label m_lblTitolo;
		private GroupBox groupBox1;
		private Label m_cLblName;
		private TextBox m_cTxtName;
		private ContextMenuStrip m_MenuTree;
		private ToolStripMenuItem m_MnuItemElimina;
		private Label label2;
		private Label label4;
		private PictureBox pictureBox5;
		private Panel panel9;
		private LinkLabel m_cLblSelPoly;
		private Panel panel5;
		
		/// <summary>
		/// The controls must exist before LoadParameter copies region values into them, so
		/// InitializeComponent runs first; m_csListTree stays empty until a forest is generated.
		/// </summary>
		public RensavikPlantsForestDlg(ref RensavikRegion cRegion)
		{
			this.InitializeComponent();
			this.m_csListTree = new ArrayList();
			this.m_cRegion = cRegion;
			ObjectId forestId = cRegion.GetEntityId();
			this.LoadParameter();
		}
		
		/// <summary>
		/// Sets the owner's cursor back to the arrow once this dialog loads.
		/// </summary>
		private void RensavikPlantsForestDlg_Load(object sender, EventArgs e)
		{
			if (this.Owner != null)
			{
				this.Owner.Cursor = Cursors.Arrow;
			}
		}
		
		/// <summary>
		/// Copies the region's stored settings into the controls. The four NumericUpDown boxes have
		/// a Minimum of 1, so a stored value below that, or above the Maximum set from resources,
		/// makes the Value setter throw. When the region's entity is a polyline, its area is shown
		/// rounded to a whole number and polyline selection is locked.
		/// </summary>
		private void LoadParameter()
		{
			ObjectId forestId = this.m_cRegion.GetEntityId();
			if (forestId.IsValid)
			{
				this.m_cLblSelPoly.Text = RensavikCustomResource.lblSelPolyline;
			}
			this.m_cTxtName.Text = this.m_cRegion.Name;
			this.m_NumRndX.Value = (Decimal)this.m_cRegion.m_dRX;
			this.m_NumRndY.Value = (Decimal)this.m_cRegion.m_dRY;
			this.m_NumStepX.Value = (Decimal)this.m_cRegion.m_nStepX;
			this.m_NumStepY.Value = (Decimal)this.m_cRegion.m_nStepY;
			this.m_lblTreeInsValue.Text = this.m_cRegion.NumberTree.ToString();
			DBObject ent;
			RensavikPromptMng.GetEntityById(this.m_cRegion.GetEntityId(), out ent);
			Polyline poly = ent as Polyline;
			if (poly != null)
			{
				this.m_cLblSelPoly.Text = RensavikCustomResource.lblSelPolyline;
				this.m_lblAreaValue.Text = Math.Round(poly.Area, 0).ToString();
				this.m_cBtnSelPolyLine.Enabled = false;
				this.m_cLblSelPoly.Enabled = false;
			}
			// The tree list is restored only when the region already has a layer, because the
			// TREEFOREST string is stored on that layer.
			if (this.m_cRegion.LayerId.IsValid)
			{
				string csData = "";
				if (Program.LandDocument.Database.GetXData(this.m_cRegion.LayerId, "VIRTUAL", "TREEFOREST", out csData))
				{
					this.LoadTreeList(csData);
				}
			}
			// The count of tree blocks found on the region's layer replaces the NumberTree value
			// shown a few lines above.
			RensavikLayerMngr cMng = new RensavikLayerMngr();
			int nbNumber = cMng.GetBlocksNumberFromLayer(this.m_cRegion.LayerName, RensavikCommon.TreesBlockName);
			this.m_lblTreeInsValue.Text = nbNumber.ToString();
		}
		
		/// <summary>
		/// Rebuilds the list from the alternating path and percent fields written by
		/// CreateXDataFromTree, reading two fields per row, so the string must hold whole pairs.
		/// For "X\Oak\oak.dwg;60" one row shows "oak.dwg" with 60, and its item gets FileName
		/// "oak.dwg" and FolderName "Oak". Convert.ToInt32 throws on a percent field that is not a
		/// number.
		/// </summary>
		private void LoadTreeList(string csData)
		{
			this.m_ListTree.Items.Clear();
			string[] rowSplit = csData.Split(new char[]
			                                 {
			                                 	';'
			                                 });
			int nRows = rowSplit.Length;
			for (int j = 0; j < nRows; j += 2)
			{
				string csFileName = rowSplit[j];
				
				int nPer = Convert.ToInt32(rowSplit[j+1]);
				
				RensavikTreeItem cTreeItem = new RensavikTreeItem();
				cTreeItem.m_nPerc = nPer;
				cTreeItem.m_csPathName = csFileName;
				if (!string.IsNullOrEmpty(csFileName))
				{
					cTreeItem.FileName = Path.GetFileName(csFileName);
					DirectoryInfo dirInfo = Directory.GetParent(csFileName);
					cTreeItem.FolderName = dirInfo.Name;
				}
				
				ListViewItem lvItem = new ListViewItem(Path.GetFileName(csFileName));
				this.m_ListTree.Items.Add(lvItem);
				lvItem.Tag = cTreeItem;
				lvItem.SubItems.Add(nPer.ToString());
			}
		}
		
		private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
		{
			this.SelectPolyline();
		}
		
		/// <summary>
		/// Hides the dialog while the user picks in the drawing and shows it again on every exit. A
		/// return of 1 shows an error, and a return of 2 returns with no message. Only an entity
		/// whose runtime type name is exactly Polyline is accepted; any other type, including
		/// derived ones, is rejected. A polyline for which ObjectIsUsed returns true is refused.
		/// </summary>
		private void SelectPolyline()
		{
			this.Visible = false;
			this.m_lblAreaValue.Text = "";
			Entity ent;
			int ret = RensavikPromptMng.SelectEntity(out ent, "POLYLINE,LWPOLYLINE", "\n" + RensavikCustomResource.msgSelPoly);
			if (ret == 1)
			{
				MessageBox.Show(RensavikCustomResource.msgPoly2DSelNotCorrect);
				this.Visible = true;
				return;
			}
			if (ret == 2)
			{
				this.Visible = true;
				return;
			}
			Polyline poly = ent.GetType().FullName == "Autodesk.AutoCAD.DatabaseServices.Polyline" ? (Polyline)ent : null;
			if (poly == null)
			{
				MessageBox.Show(RensavikCustomResource.msgPoly2DSelNotCorrect);
				this.Visible = true;
				return;
			}
			
			ObjectId objId = poly.ObjectId;
			bool alredyUsed = RensavikPromptMng.ObjectIsUsed(objId);
			if (alredyUsed)
			{
				MessageBox.Show(RensavikCustomResource.msgPolylineAlredyUsed);
				this.Visible = true;
				return;
			}
			// The region takes the polyline before any forest exists; with an empty name, building
			// waits for OK or the m_btnPointInPoly button.
			this.m_cRegion.SetEntityId(objId);
			this.m_lblAreaValue.Text = Math.Round(poly.Area, 0).ToString();
			this.m_cLblSelPoly.Text = RensavikCustomResource.lblSelPolyline;
			
			
			if (this.m_cTxtName.Text == "")
			{
				this.Visible = true;
				return;
			}
			
			// alredyUsed is reused here to hold whether CreateForest succeeded; on success the
			// name and boundary controls are locked.
			alredyUsed = this.CreateForest(this.m_cTxtName.Text);
			if (alredyUsed)
			{
				this.m_cTxtName.Enabled = false;
				this.m_cBtnSelPolyLine.Enabled = false;
				this.m_cLblSelPoly.Enabled = false;
				
			}
			this.Visible = true;
		}
		
		/// <summary>
		/// OK cancels instead when the polyline is missing or erased. A region without a layer
		/// generates the forest first and the dialog stays open if that fails. A region that
		/// already has a layer only saves its settings and does not regenerate trees.
		/// </summary>
		private void m_cBtnOk_Click(object sender, EventArgs e)
		{
			ObjectId forestId = this.m_cRegion.GetEntityId();
			if (!forestId.IsValid || forestId.IsErased)
			{
				this.DialogResult = DialogResult.Cancel;
				base.Close();
				return;
			}
			if (this.m_cTxtName.Text == "")
			{
				MessageBox.Show(RensavikCustomResource.msgNameForestRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			if (!this.m_cRegion.LayerId.IsValid && !this.CreateForest(this.m_cTxtName.Text))
			{
				return;
			}
			this.SaveXData();
			Program.UCScenaPanel.InizializeControl();
			this.DialogResult = DialogResult.OK;
			base.Close();
		}
		
		/// <summary>
		/// Writes the dialog values as VIRTUAL XData on the region layer, one key per setting, plus
		/// REGIONPID on the polyline holding the layer name, which ties the boundary to its layer.
		/// Step and jitter are cast to int, dropping any fraction (2.5 becomes 2). Callers run this
		/// only after CreateForest has set LayerId.
		/// </summary>
		private void SaveXData()
		{
			Program.LandDocument.Database.SetXData(this.m_cRegion.LayerId, "VIRTUAL", "REGION", this.m_cRegion.LayerName);
			Program.LandDocument.Database.SetXData(this.m_cRegion.LayerId, "VIRTUAL", "REGIONSTEPX", ((int)this.m_NumStepX.Value).ToString());
			Program.LandDocument.Database.SetXData(this.m_cRegion.LayerId, "VIRTUAL", "REGIONSTEPY", ((int)this.m_NumStepY.Value).ToString());
			Program.LandDocument.Database.SetXData(this.m_cRegion.LayerId, "VIRTUAL", "REGIONRNDX", ((int)this.m_NumRndX.Value).ToString());
			Program.LandDocument.Database.SetXData(this.m_cRegion.LayerId, "VIRTUAL", "REGIONRNDY", ((int)this.m_NumRndY.Value).ToString());
			Program.LandDocument.Database.SetXData(this.m_cRegion.LayerId, "VIRTUAL", "REGIONNT", this.m_cRegion.NumberTree.ToString());
			Program.LandDocument.Database.SetXData(this.m_cRegion.LayerId, "VIRTUAL", "REGIONNAME", this.m_cTxtName.Text);
			Program.LandDocument.Database.SetXData(this.m_cRegion.GetEntityId(), "VIRTUAL", "REGIONPID", this.m_cRegion.LayerName);
		}
		
		private void m_cBtnAnnulla_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			base.Close();
		}
		
		private void CreateTrees()
		{
			DBObject ent;
			RensavikPromptMng.GetEntityById(this.m_cRegion.GetEntityId(), out ent);
			Polyline poly = ent as Polyline;
			if (poly == null)
			{
				MessageBox.Show(RensavikCustomResource.msgPolylineNotSel);
				return;
			}
			RensavikPolygon cPoly = new RensavikPolygon();
			cPoly.CreateFromPoly(poly);
			System.Windows.Forms.ListView.ListViewItemCollection items = this.m_ListTree.Items;
			foreach (ListViewItem it in items)
			{
			}
		}
		
		/// <summary>
		/// Serialises the list as alternating path and percent fields separated by ';', the format
		/// LoadTreeList reads. Rows A at 60 and B at 40 give "A;60;B;40", and an empty list gives
		/// "".
		/// </summary>
		private string CreateXDataFromTree()
		{
			string csData = "";
			int nItems = this.m_ListTree.Items.Count;
			if (nItems == 0)
			{
				return "";
			}
			ListViewItem lvItem = null;
			RensavikTreeItem treeItem = null;
			for (int j = 0; j < nItems; j++)
			{
				lvItem = this.m_ListTree.Items[j];
				treeItem = (lvItem.Tag as RensavikTreeItem);
				if (j > 0)
				{
					csData += ';';
				}
				csData += string.Format("{0};{1}", treeItem.m_csPathName, treeItem.m_nPerc);
			}
			return csData;
		}
		
		/// <summary>
		/// Makes the percentages total 100 and builds the lookup used by GetTree. A single row is
		/// forced to 100. Otherwise the last row gets what the earlier rows leave: after 30 and 50
		/// it becomes 20. If the earlier rows exceed 100, a message is shown and false is returned.
		/// The lookup then holds 30 references to the first row, 50 to the second and 20 to the
		/// third. CreateForest ensures at least one row before calling.
		/// </summary>
		private bool CreateTreeCollection()
		{
			this.m_csListTree.Clear();
			int nItems = this.m_ListTree.Items.Count;
			if (nItems == 1)
			{
				ListViewItem lvItem = this.m_ListTree.Items[0];
				RensavikTreeItem treeItem = lvItem.Tag as RensavikTreeItem;
				treeItem.m_nPerc = 100;
			}
			else
			{
				ListViewItem lvItem = null;
				RensavikTreeItem treeItem = null;
				int percentages = 0;
				for (int i = 0; i < nItems - 1; i++)
				{
					lvItem = this.m_ListTree.Items[i];
					treeItem = (lvItem.Tag as RensavikTreeItem);
					percentages += treeItem.m_nPerc;
				}
				if (percentages > 100)
				{
					MessageBox.Show(RensavikCustomResource.msgTreeDistrNotCorrect);
					return false;
				}
				lvItem = this.m_ListTree.Items[nItems - 1];
				treeItem = (lvItem.Tag as RensavikTreeItem);
				treeItem.m_nPerc = 100 - percentages;
			}
			int dCur = 0;
			int dTot = 0;
			foreach (ListViewItem lvItem in this.m_ListTree.Items)
			{
				RensavikTreeItem treeItem = lvItem.Tag as RensavikTreeItem;
				dCur = treeItem.m_nPerc;
				for (int i = dTot; i < dTot + dCur; i++)
				{
					this.m_csListTree.Add(treeItem);
				}
				dTot += dCur;
			}
			return true;
		}
		
		/// <summary>
		/// Picks a tree type with probability proportional to its percentage, since Next(100)
		/// yields 0 to 99 over the 100-entry lookup.
		/// </summary>
		private RensavikTreeItem GetTree(Random cCurRnd)
		{
			int c = cCurRnd.Next(100);
			RensavikTreeItem treeItem = this.m_csListTree[c] as RensavikTreeItem;
			return treeItem;
		}
		
		/// <summary>
		/// Needs a name and a live polyline; when the polyline is missing or erased, the selection
		/// controls are re-enabled so one can be picked. After a successful CreateForest the dialog
		/// closes.
		/// </summary>
		private void m_btnPointInPoly_Click(object sender, EventArgs e)
		{
			if (this.m_cTxtName.Text == "")
			{
				MessageBox.Show(RensavikCustomResource.msgNameForestRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			ObjectId id = this.m_cRegion.GetEntityId();
			if (!id.IsValid || id.IsErased)
			{
				MessageBox.Show(RensavikCustomResource.msgPolylineNotSel, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				this.m_cLblSelPoly.Text = RensavikCustomResource.lblSelect;
				this.m_cLblSelPoly.Enabled = true;
				this.m_cBtnSelPolyLine.Enabled = true;
				return;
			}
			bool ret = this.CreateForest(this.m_cTxtName.Text);
			if (ret)
			{
				this.m_cTxtName.Enabled = false;
				this.m_cBtnSelPolyLine.Enabled = false;
				this.m_cLblSelPoly.Enabled = false;
				Close();
			}
		}

		/// <summary>
		/// Builds the forest for the region's polyline and returns false at the first step that
		/// fails. The tree list must have a row, and the user is asked for one if it is empty. The
		/// layer must be created, the tree block file must exist and the percentages must be valid
		/// before existing block references on the layer are cleared. So a failed check leaves
		/// earlier trees in place, while a failed clear only warns and generation continues.
		/// </summary>
		private bool CreateForest(string csName)
		{
			RensavikLayerMngr cLayMng = new RensavikLayerMngr();
			DBObject ent;
			RensavikPromptMng.GetEntityById(this.m_cRegion.GetEntityId(), out ent);
			Polyline poly = ent as Polyline;
			if (poly == null)
			{
				this.Cursor = Cursors.Arrow;
				MessageBox.Show(RensavikCustomResource.msgPolylineNotSel);
				this.m_cLblSelPoly.Text = RensavikCustomResource.lblSelect;
				this.m_cLblSelPoly.Enabled = true;
				this.m_cBtnSelPolyLine.Enabled = true;
				return false;
			}
			
			string layerName = this.m_cRegion.LayerName;
			// A region with no layer yet gets a new layer name built from the "RENSAVIK-FRT-" prefix
			// and the forest name.
			if (string.IsNullOrEmpty(layerName))
			{
				layerName = cLayMng.GetNewLayerName("RENSAVIK-FRT-", csName);
			}
			
			if (this.m_ListTree.Items.Count == 0)
			{
				System.Windows.Forms.Application.DoEvents();
				bool isOk = this.InsertTreeType();
				if (!isOk)
				{
					return false;
				}
			}
			ObjectId layerId;
			if (!cLayMng.Create(layerName, true, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 128, 0), false, out layerId))
			{
				MessageBox.Show(RensavikCustomResource.msgLayerNotCreate + " " + layerName);
				return false;
			}
			// LayerName and LayerId are stored before the block file and percentages are checked,
			// so a later failure still leaves the region pointing at this layer.
			this.m_cRegion.LayerName = layerName;
			this.m_cRegion.LayerId = layerId;
			
			
			string csBlockPath = RensavikCommon.TreePathName;
			if (!File.Exists(csBlockPath))
			{
				MessageBox.Show(string.Format(RensavikCustomResource.msgFileNotExist, csBlockPath));
				Editor cEd = Program.LandDocument.ActiveEditor as Editor;
				cEd.WriteMessage(string.Format(RensavikCustomResource.msgFileNotExist, csBlockPath));
				return false;
			}
			this.Cursor = Cursors.WaitCursor;
			bool ok = this.CreateTreeCollection();
			if (!ok)
			{
				this.Cursor = Cursors.Arrow;
				return false;
			}
			
			Type TypeObjectToErase = typeof(BlockReference);
			if (!cLayMng.Clear(layerName, TypeObjectToErase))
			{
				MessageBox.Show(RensavikCustomResource.msgLayerEntNotRemove + " " + layerName);
			}
			RensavikPolygon cPoly = new RensavikPolygon();
			cPoly.CreateFromPoly(poly);
			int nStepX = (int)this.m_NumStepX.Value;
			int nStepY = (int)this.m_NumStepY.Value;
			int dRX = (int)this.m_NumRndX.Value;
			int dRY = (int)this.m_NumRndY.Value;
			
			// The grid starts at the lower-left corner of the polyline's extents and spans its
			// width and height; PointIn drops points outside the polygon.
			Extents3d ext = poly.GeometricExtents;
			Point3d pt = ext.MinPoint;
			double dWidth = ext.MaxPoint.X - ext.MinPoint.X;
			double dHeight = ext.MaxPoint.Y - ext.MinPoint.Y;
			Point3d cPoint = pt;
			
			// Both generators are seeded from the same tick value. rndX goes to InsertTrees as
			// cCurRnd and picks tree types; secondRandom goes as rnd and drives the position
			// jitter.
			Random rndX = new Random((int)DateTime.Now.Ticks);
			Random secondRandom = new Random((int) DateTime.Now.Ticks);
			
			int count = this.InsertTrees(dWidth, dHeight, nStepX, nStepY, secondRandom, rndX, dRX, dRY, cPoint, cPoly, layerName);
			
			this.m_lblTreeInsValue.Text = Convert.ToString(count);
			this.m_cRegion.NumberTree = count;
			
			// The list, with percentages rebalanced by CreateTreeCollection, is saved as
			// TREEFOREST and redisplayed by RefreshListTree.
			string xData = this.CreateXDataFromTree();
			
			Program.LandDocument.Database.SetXData(this.m_cRegion.LayerId, "VIRTUAL", "TREEFOREST", xData);
			RensavikPromptMng.EditorWriteMessage("\nCreated " + count.ToString() + " trees");
			this.RefreshListTree();
			RensavikUtil.AcSetFocus();
			SaveXData();
			this.Cursor = Cursors.Arrow;
			
			return true;
		}

		/// <summary>
		/// Counts jittered grid points inside the polygon, used only as the progress bar total.
		/// Each pass adds the step and then the ++, so points are nStepX + 1 apart, and the bound
		/// is tested before the step is added. For width 100 and step 25, x takes 25, 51, 77 and
		/// 103. Jitter is Next(2r) - r/2 with integer division, so for r = 20 it runs from -10 to
		/// 29. InsertTrees draws fresh offsets, so its count can differ from this one.
		/// </summary>
		private int GetNumberTree(double dWidth, double dHeight, int nStepX, int nStepY, Random rnd, int dRX, int dRY, Point3d cPoint, RensavikPolygon cPoly)
		{
			int nRet = 0;

			for (int x = 0; x < dWidth; x++)
			{
				x += nStepX;
				for (int y = 0; y < dHeight; y++)
				{
					y += nStepY;
					double nRndX = rnd.Next(dRX * 2) - dRX / 2;
					double nRndY = rnd.Next(dRY * 2) - dRY / 2;
					Point3d ptBlock = new Point3d(cPoint.X + x + nRndX, cPoint.Y + y + nRndY, 0);
					if (cPoly.PointIn(ptBlock))
					{
						nRet++;
					}
				}
			}
			
			return nRet;
		}
		
		/// <summary>
		/// Walks the same grid as GetNumberTree and inserts a tree block at each jittered point
		/// inside the polygon. Each block is tagged with the chosen tree's path, folder and file
		/// name as XData. The form is disabled and a progress window shown for the run, and finally
		/// closes it and re-enables the form. On cancel or exception, Clear is called for block
		/// references on the layer, and the count becomes 0 when that succeeds.
		/// </summary>
		private int InsertTrees(double dWidth, double dHeight, int nStepX, int nStepY, Random rnd, Random cCurRnd, 
		                               int dRX, int dRY, Point3d cPoint, RensavikPolygon cPoly, string csLayername)
		{
			int nTrees = this.GetNumberTree(dWidth, dHeight, nStepX, nStepY, rnd, dRX, dRY, cPoint, cPoly);
			RensavikBlocksMng cBlkMng = new RensavikBlocksMng();
			string csBlockPath = RensavikCommon.TreePathName;
			System.Windows.Forms.Application.DoEvents();
			
			RensavikProgressBar cProg = new RensavikProgressBar(RensavikCustomResource.lblCreateForest, RensavikCustomResource.lblNumbTreeCreate + "0 di " + nTrees.ToString(), true, nTrees);
			cProg.Show(this);
			this.Enabled = false;
			System.Windows.Forms.Application.DoEvents();
			
			int nCount = 0;
			try
			{
				bool isExternalInterrupted = false;
				for (int x = 0; x < dWidth; x++)
				{
					if (isExternalInterrupted)
					{
						break;
					}
					x += nStepX;
					
					for (int y = 0; y < dHeight; y++)
					{
						// Cancel is polled on each inner step; the inner break sets
						// isExternalInterrupted so the outer loop stops on its next pass.
						if (cProg.CancelExecute)
						{
							isExternalInterrupted = true;
							break;
						}
						y += nStepY;
						double nRndX = rnd.Next(dRX * 2) - dRX / 2;
						double nRndY = rnd.Next(dRY * 2) - dRY / 2;
						Point3d ptBlock = new Point3d(cPoint.X + x + nRndX, cPoint.Y + y + nRndY, 0);
						if (cPoly.PointIn(ptBlock))
						{
							ObjectId blockId;
							cBlkMng.InsertBlk(ptBlock, RensavikCommon.TreesBlockName, csBlockPath, csLayername, out blockId);
							if (blockId != ObjectId.Null)
							{
								RensavikTreeItem TreeItem = this.GetTree(cCurRnd);
								Program.LandDocument.Database.SetXData(blockId, "VIRTUAL", "BLOCKTREE", TreeItem.m_csPathName);
								Program.LandDocument.Database.SetXData(blockId, "VIRTUAL", "BLOCKTREEF", TreeItem.FolderName);
								Program.LandDocument.Database.SetXData(blockId, "VIRTUAL", "BLOCKTREEFN", TreeItem.FileName);
								// The subtitle and bar show nCount before it is incremented;
								// DoEvents lets the progress window process its messages,
								// including a cancel request.
								cProg.SetSubTitle(RensavikCustomResource.lblNumbTreeCreate + nCount.ToString() + RensavikCustomResource.lbldi + nTrees.ToString());
								cProg.SetProgressBarValue(nCount);
								System.Windows.Forms.Application.DoEvents();
							}
							nCount++;
						}
					}
				}
				
				if (isExternalInterrupted)
				{
					RensavikLayerMngr cLayMng = new RensavikLayerMngr();
					cProg.SetSubTitle(RensavikCustomResource.msgDelElemCreate);
					Type TypeObjectToErase = typeof(BlockReference);
					if (!cLayMng.Clear(csLayername, TypeObjectToErase))
					{
						MessageBox.Show(RensavikCustomResource.msgLayerEntNotRemove + " " + csLayername);
					}
					else
					{
						nCount = 0;
					}
				}
				
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
				RensavikLayerMngr cLayMng = new RensavikLayerMngr();
				cProg.SetSubTitle(RensavikCustomResource.msgDelElemCreate);
				Type TypeObjectToErase = typeof(BlockReference);
				if (!cLayMng.Clear(csLayername, TypeObjectToErase))
				{
					MessageBox.Show(RensavikCustomResource.msgLayerEntNotRemove + " " + csLayername);
				}
				else
				{
					nCount = 0;
				}
			}
			finally
			{
				cProg.Close();
				cProg.Dispose();
				this.Enabled = true;
			}
			
			return nCount;
		}
		
		/// <summary>
		/// Copies each item's current percentage into the second column, picking up the last row's
		/// value set by CreateTreeCollection.
		/// </summary>
		private void RefreshListTree()
		{
			RensavikTreeItem treeItem;
			foreach (ListViewItem lvItem in this.m_ListTree.Items)
			{
				treeItem = (RensavikTreeItem)lvItem.Tag;
				lvItem.SubItems[1].Text = treeItem.m_nPerc.ToString();
			}
			this.m_ListTree.Refresh();
		}
		
		/// <summary>
		/// Assumes that any owner is a RensavikSceneMngDlg; it is told which kind of object the dialog
		/// was editing.
		/// </summary>
		private void RensavikForestDlg_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (this.Owner != null)
			{
				((RensavikSceneMngDlg)this.Owner).FormForestClosed("REGION");
				RensavikUtil.AcSetFocus();
			}
		}
		
		private void m_cLinkInsertRegion_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.InsertTreeType();
		}
		
		/// <summary>
		/// Adds one tree type from RensavikTreeDlg. Its percentage is limited so the list total does not
		/// pass 100. With 70 already used, a request of 50 becomes 30, and with 100 used it becomes
		/// 0.
		/// </summary>
		private bool InsertTreeType()
		{
			this.Cursor = Cursors.WaitCursor;
			RensavikTreeItem cTree = new RensavikTreeItem();
			RensavikTreeDlg dlg = new RensavikTreeDlg(cTree, true);
			if (dlg.ShowDialog(this) == DialogResult.Cancel)
			{
				this.Cursor = Cursors.Arrow;
				return false;
			}
			this.Cursor = Cursors.Arrow;
			
			int dPerc = this.GetPercTree();
			if (dPerc == 100)
			{
				cTree.m_nPerc = 0;
			}
			else if (dPerc + cTree.m_nPerc > 100)
			{
				cTree.m_nPerc = 100 - dPerc; 
			}

			cTree = dlg.GetTree();
			string csFileName = Path.GetFileName(cTree.m_csPathName);
			ListViewItem item = new ListViewItem(csFileName);
			this.m_ListTree.Items.Add(item);
			item.SubItems.Add(cTree.m_nPerc.ToString());
			item.Tag = cTree;
			return true;
		}
		
		/// <summary>
		/// Sums the percentages of all rows; with rows at 40 and 30 it returns 70.
		/// </summary>
		private int GetPercTree()
		{
			int nPerc = 0;
			RensavikTreeItem cTree;
			ListView.ListViewItemCollection items = this.m_ListTree.Items;
			foreach (ListViewItem item in items)
			{
				cTree = item.Tag as RensavikTreeItem;
				nPerc += cTree.m_nPerc;
			}
			return nPerc;
		}
		
		/// <summary>
		/// Edits the selected row through RensavikTreeDlg. numPer is the total of every other row:
		/// the full sum minus this row's current value. With this row at 70 and another at 50,
		/// numPer is 50, and 50 + 70 exceeds 100, so the row is cut to 50. If the others already
		/// total 100, it becomes 0. Only the row's text columns are updated here, and its Tag is
		/// left as it was.
		/// </summary>
		private void m_ListTree_DoubleClick(object sender, EventArgs e)
		{
			if (this.m_ListTree.SelectedItems.Count == 0)
			{
				return;
			}
			ListViewItem lvItem = this.m_ListTree.SelectedItems[0];
			RensavikTreeItem cTree = lvItem.Tag as RensavikTreeItem;
			this.Cursor = Cursors.WaitCursor;
			RensavikTreeDlg dlg = new RensavikTreeDlg(cTree, true);
			if (dlg.ShowDialog(this) == DialogResult.Cancel)
			{
				this.Cursor = Cursors.Arrow;
				return;
			}
			this.Cursor = Cursors.Arrow;
			int dPerc = cTree.m_nPerc;
			int numPer = this.GetPercTree() - dPerc;
			if (numPer == 100)
			{
				cTree.m_nPerc = 0;
			}
			else if (numPer + cTree.m_nPerc > 100)
			{
				cTree.m_nPerc = 100 - numPer; 
			}
			cTree = dlg.GetTree();
			string csFileName = Path.GetFileName(cTree.m_csPathName);

			lvItem.Text = csFileName;
			lvItem.SubItems[1].Text = cTree.m_nPerc.ToString();
			this.m_ListTree.Refresh();
		}
		
		/// <summary>
		/// Asks for confirmation and removes the selected row; with MultiSelect off there is at
		/// most one. Remaining percentages are not adjusted here, because CreateTreeCollection
		/// rebalances the last row at the next generation.
		/// </summary>
		private void m_MnuItemElimina_Click(object sender, EventArgs e)
		{
			if (this.m_ListTree.SelectedItems.Count == 0)
			{
				return;
			}
			DialogResult ret = MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
			if (ret == DialogResult.No)
			{
				return;
			}
			ListViewItem lvItem = this.m_ListTree.SelectedItems[0];
			this.m_ListTree.Items.Remove(lvItem);
			this.m_ListTree.Refresh();
		}
		
		
		private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.SelectPolyline();
		}
		
		/// <summary>
		/// The components container owns the context menu strip, so it is disposed along with the
		/// form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Creates the controls and wires their events, with layout and text applied from
		/// resources. The four NumericUpDown boxes get a Minimum of 1, which keeps the steps
		/// positive and passes Next at least 2 for the jitter. The Load and FormClosing handlers
		/// are attached here, so the constructor must call this before anything else.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikPlantsForestDlg));
			this.m_cBtnSelPolyLine = new Button();
			this.m_cBtnOk = new Button();
			this.m_btnPointInPoly = new Button();
			this.m_NumStepX = new NumericUpDown();
			this.m_NumStepY = new NumericUpDown();
			this.m_NumRndX = new NumericUpDown();
			this.m_NumRndY = new NumericUpDown();
			this.m_lblAreaValue = new Label();
			this.m_lblTreeInsValue = new Label();
			this.m_ListTree = new ListView();
			this.m_ColName = new ColumnHeader();
			this.m_ColPerc = new ColumnHeader();
			this.m_MenuTree = new ContextMenuStrip(this.components);
			this.m_MnuItemElimina = new ToolStripMenuItem();
			this.m_cLinkInsertRegion = new LinkLabel();
			this.groupBox1 = new GroupBox();
			this.m_lblTreeIns = new Label();
			this.m_lblArea = new Label();
			this.label1 = new Label();
			this.m_cTxtName = new TextBox();
			this.m_lblTitolo = new Label();
			this.m_lblRndY = new Label();
			this.m_lblRndX = new Label();
			this.m_lblStepY = new Label();
			this.m_lblStepX = new Label();
			this.m_cLblName = new Label();
			this.label4 = new Label();
			this.label2 = new Label();
			this.pictureBox5 = new PictureBox();
			this.panel9 = new Panel();
			this.m_cLblSelPoly = new LinkLabel();
			this.panel5 = new Panel();
			((ISupportInitialize)this.m_NumStepX).BeginInit();
			((ISupportInitialize)this.m_NumStepY).BeginInit();
			((ISupportInitialize)this.m_NumRndX).BeginInit();
			((ISupportInitialize)this.m_NumRndY).BeginInit();
			this.m_MenuTree.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((ISupportInitialize)this.pictureBox5).BeginInit();
			this.panel9.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(this.label2, "label2");
			this.label2.ForeColor = System.Drawing.Color.DimGray;
			this.label2.Name = "label2";
			resources.ApplyResources(this.label4, "label4");
			this.label4.ForeColor = System.Drawing.Color.DimGray;
			this.label4.Name = "label4";
			resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
			this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
			this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
			this.m_cBtnSelPolyLine.Click += new EventHandler(this.m_cBtnSelPolyLine_Click);
			this.m_cBtnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
			resources.ApplyResources(this.m_cBtnOk, "m_cBtnOk");
			this.m_cBtnOk.Name = "m_cBtnOk";
			this.m_cBtnOk.UseVisualStyleBackColor = true;
			this.m_cBtnOk.Click += new EventHandler(this.m_cBtnOk_Click);
			this.m_btnPointInPoly.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
			resources.ApplyResources(this.m_btnPointInPoly, "m_btnPointInPoly");
			this.m_btnPointInPoly.Name = "m_btnPointInPoly";
			this.m_btnPointInPoly.UseVisualStyleBackColor = true;
			this.m_btnPointInPoly.Click += new EventHandler(this.m_btnPointInPoly_Click);
			this.m_NumStepX.BackColor = Color.White;
			resources.ApplyResources(this.m_NumStepX, "m_NumStepX");
			this.m_NumStepX.Minimum = new decimal(new int[]
			                                      {
			                                      	1,
			                                      	0,
			                                      	0,
			                                      	0
			                                      });
			this.m_NumStepX.Name = "m_NumStepX";
			this.m_NumStepX.Value = new decimal(new int[]
			                                    {
			                                    	250,
			                                    	0,
			                                    	0,
			                                    	65536
			                                    });
			this.m_NumStepY.BackColor = Color.White;
			resources.ApplyResources(this.m_NumStepY, "m_NumStepY");
			this.m_NumStepY.Minimum = new decimal(new int[]
			                                      {
			                                      	1,
			                                      	0,
			                                      	0,
			                                      	0
			                                      });
			this.m_NumStepY.Name = "m_NumStepY";
			this.m_NumStepY.Value = new decimal(new int[]
			                                    {
			                                    	250,
			                                    	0,
			                                    	0,
			                                    	65536
			                                    });
			this.m_NumRndX.BackColor = Color.White;
			resources.ApplyResources(this.m_NumRndX, "m_NumRndX");
			this.m_NumRndX.Minimum = new decimal(new int[]
			                                     {
			                                     	1,
			                                     	0,
			                                     	0,
			                                     	0
			                                     });
			this.m_NumRndX.Name = "m_NumRndX";
			this.m_NumRndX.Value = new decimal(new int[]
			                                   {
			                                   	20,
			                                   	0,
			                                   	0,
			                                   	65536
			                                   });
			this.m_NumRndY.BackColor = Color.White;
			resources.ApplyResources(this.m_NumRndY, "m_NumRndY");
			this.m_NumRndY.Minimum = new decimal(new int[]
			                                     {
			                                     	1,
			                                     	0,
			                                     	0,
			                                     	0
			                                     });
			this.m_NumRndY.Name = "m_NumRndY";
			this.m_NumRndY.Value = new decimal(new int[]
			                                   {
			                                   	20,
			                                   	0,
			                                   	0,
			                                   	65536
			                                   });
			resources.ApplyResources(this.m_lblAreaValue, "m_lblAreaValue");
			this.m_lblAreaValue.ForeColor = System.Drawing.Color.ForestGreen;
			this.m_lblAreaValue.Name = "m_lblAreaValue";
			resources.ApplyResources(this.m_lblTreeInsValue, "m_lblTreeInsValue");
			this.m_lblTreeInsValue.ForeColor = System.Drawing.Color.ForestGreen;
			this.m_lblTreeInsValue.Name = "m_lblTreeInsValue";
			this.m_ListTree.AutoArrange = false;
			this.m_ListTree.BackColor = Color.White;
			this.m_ListTree.Columns.AddRange(new ColumnHeader[]
			                                 {
			                                 	this.m_ColName,
			                                 	this.m_ColPerc
			                                 });
			this.m_ListTree.ContextMenuStrip = this.m_MenuTree;
			resources.ApplyResources(this.m_ListTree, "m_ListTree");
			this.m_ListTree.FullRowSelect = true;
			this.m_ListTree.GridLines = true;
			this.m_ListTree.MultiSelect = false;
			this.m_ListTree.Name = "m_ListTree";
			this.m_ListTree.UseCompatibleStateImageBehavior = false;
			this.m_ListTree.View = View.Details;
			this.m_ListTree.DoubleClick += new EventHandler(this.m_ListTree_DoubleClick);
			resources.ApplyResources(this.m_ColName, "m_ColName");
			resources.ApplyResources(this.m_ColPerc, "m_ColPerc");
			this.m_MenuTree.Items.AddRange(new ToolStripItem[]
			                               {
			                               	this.m_MnuItemElimina
			                               });
			this.m_MenuTree.Name = "m_MenuForest";
			resources.ApplyResources(this.m_MenuTree, "m_MenuTree");
			this.m_MnuItemElimina.Name = "m_MnuItemElimina";
			resources.ApplyResources(this.m_MnuItemElimina, "m_MnuItemElimina");
			this.m_MnuItemElimina.Click += new EventHandler(this.m_MnuItemElimina_Click);
			resources.ApplyResources(this.m_cLinkInsertRegion, "m_cLinkInsertRegion");
			this.m_cLinkInsertRegion.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
			this.m_cLinkInsertRegion.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
			this.m_cLinkInsertRegion.Name = "m_cLinkInsertRegion";
			this.m_cLinkInsertRegion.TabStop = true;
			this.m_cLinkInsertRegion.LinkClicked += new LinkLabelLinkClickedEventHandler(this.m_cLinkInsertRegion_LinkClicked);
			this.groupBox1.Controls.Add(this.m_lblTreeIns);
			this.groupBox1.Controls.Add(this.m_lblArea);
			this.groupBox1.Controls.Add(this.m_lblTreeInsValue);
			this.groupBox1.Controls.Add(this.m_lblAreaValue);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			this.m_lblTreeIns.ForeColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.m_lblTreeIns, "m_lblTreeIns");
			this.m_lblTreeIns.Name = "m_lblTreeIns";
			this.m_lblArea.ForeColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.m_lblArea, "m_lblArea");
			this.m_lblArea.Name = "m_lblArea";
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			this.m_cTxtName.BackColor = Color.White;
			resources.ApplyResources(this.m_cTxtName, "m_cTxtName");
			this.m_cTxtName.Name = "m_cTxtName";
			resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
			this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
			this.m_lblTitolo.Name = "m_lblTitolo";
			this.m_lblRndY.ForeColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.m_lblRndY, "m_lblRndY");
			this.m_lblRndY.Name = "m_lblRndY";
			this.m_lblRndX.ForeColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.m_lblRndX, "m_lblRndX");
			this.m_lblRndX.Name = "m_lblRndX";
			this.m_lblStepY.ForeColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.m_lblStepY, "m_lblStepY");
			this.m_lblStepY.Name = "m_lblStepY";
			this.m_lblStepX.ForeColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.m_lblStepX, "m_lblStepX");
			this.m_lblStepX.Name = "m_lblStepX";
			resources.ApplyResources(this.m_cLblName, "m_cLblName");
			this.m_cLblName.Name = "m_cLblName";
			this.pictureBox5.Cursor = Cursors.Arrow;
			resources.ApplyResources(this.pictureBox5, "pictureBox5");
			this.pictureBox5.Name = "pictureBox5";
			this.pictureBox5.TabStop = false;
			this.panel9.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
			this.panel9.Controls.Add(this.m_cLblSelPoly);
			this.panel9.Controls.Add(this.m_cBtnSelPolyLine);
			this.panel9.Controls.Add(this.label1);
			resources.ApplyResources(this.panel9, "panel9");
			this.panel9.Name = "panel9";
			resources.ApplyResources(this.m_cLblSelPoly, "m_cLblSelPoly");
			this.m_cLblSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
			this.m_cLblSelPoly.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
			this.m_cLblSelPoly.Name = "m_cLblSelPoly";
			this.m_cLblSelPoly.TabStop = true;
			this.m_cLblSelPoly.LinkClicked += new LinkLabelLinkClickedEventHandler(this.m_cLblSelPoly_LinkClicked);
			this.panel5.BackColor = System.Drawing.Color.Gainsboro;
			resources.ApplyResources(this.panel5, "panel5");
			this.panel5.Name = "panel5";
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			base.Controls.Add(this.panel5);
			base.Controls.Add(this.panel9);
			base.Controls.Add(this.pictureBox5);
			base.Controls.Add(this.groupBox1);
			base.Controls.Add(this.label4);
			base.Controls.Add(this.m_lblTitolo);
			base.Controls.Add(this.label2);
			base.Controls.Add(this.m_ListTree);
			base.Controls.Add(this.m_cLinkInsertRegion);
			base.Controls.Add(this.m_NumRndY);
			base.Controls.Add(this.m_NumRndX);
			base.Controls.Add(this.m_NumStepY);
			base.Controls.Add(this.m_NumStepX);
			base.Controls.Add(this.m_lblRndY);
			base.Controls.Add(this.m_lblRndX);
			base.Controls.Add(this.m_cTxtName);
			base.Controls.Add(this.m_btnPointInPoly);
			base.Controls.Add(this.m_lblStepY);
			base.Controls.Add(this.m_lblStepX);
			base.Controls.Add(this.m_cLblName);
			base.Controls.Add(this.m_cBtnOk);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			base.Name = "RensavikPlantsForestDlg";
			this.ShowInTaskbar = false;
			this.Load += new EventHandler(this.RensavikPlantsForestDlg_Load);
			base.FormClosing += new FormClosingEventHandler(this.RensavikForestDlg_FormClosing);
			((ISupportInitialize)this.m_NumStepX).EndInit();
			((ISupportInitialize)this.m_NumStepY).EndInit();
			((ISupportInitialize)this.m_NumRndX).EndInit();
			((ISupportInitialize)this.m_NumRndY).EndInit();
			this.m_MenuTree.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((ISupportInitialize)this.pictureBox5).EndInit();
			this.panel9.ResumeLayout(false);
			this.panel9.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
