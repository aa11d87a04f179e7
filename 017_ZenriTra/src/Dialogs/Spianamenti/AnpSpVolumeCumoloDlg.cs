/*
 * Runs an AutoCAD dialog that measures material piles from a loaded point cloud, one pile per
 * boundary polyline the user picks. Picked boundaries collect in m_cMainSurface, and the calculate
 * button then works through them one by one. For each boundary it keeps the cloud points inside it
 * and thins them. It then builds a terrain surface from the boundary layer alone and a pile
 * surface from the boundary plus those points, and runs a cut-and-fill between the two. All
 * drawing work for a run happens in one transaction that is rolled back if any step leaves the
 * loop early. Each successful volume becomes a grid row, and its CutAndFillContext is kept under
 * the volume name so the report button can rebuild report data for the selected row.
 */
using ZenriTra.Class;
using ZenriTra.Class.Spianamenti;
using ZenriTra.Properties;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.Spianamenti {
    public class AnpSpVolumeCumoloDlg : Form {
		private string m_csLearnLinkIT = "https://docs.example/it/pile-volume/" ;
        private string m_csLearnLinkEN = "https://docs.example/en/pile-volume/";
        /// <summary>
        /// Holds the boundaries picked in SelectBoundaries. DoCalcPileTr walks its Borders list in
        /// order and may replace a border's PolyId with the id of a draped copy, so the list can
        /// change during a run.
        /// </summary>
        private AnpSurface m_cMainSurface;
		/// <summary>
		/// Context of the latest cut-and-fill attempt. It is overwritten for every boundary,
		/// whether or not the calculation succeeds, so after a run it belongs to the last boundary
		/// processed.
		/// </summary>
		private CutAndFillContext m_cContext;
		/// <summary>
		/// Contexts of successful volumes, keyed by the generated volume name. That is the same
		/// string shown in the grid's Name column, which lets DoVolumeReport match a selected row
		/// to its context.
		/// </summary>
		private Dictionary<string, CutAndFillContext> m_cContexts = new Dictionary<string, CutAndFillContext>();
		private IContainer components;
		private Label m_lblTitolo;
		private Button m_btnCalcVolume;
		private Button m_btnCancel;
		private GroupBox groupBox4;
		private Label m_lblBoundaries;
		private LinkLabel m_linkBoundaries;
		private Button m_btnBoundaries;
		private DataGridView m_dGVolumes;
		private CheckBox m_bCheckMinimumQuota;
		private Button m_btnUserGuide;
        private Label m_labelSelectedBoundaries;
        private Button m_btnReport;

        /// <summary>
        /// Opens the dialog on a volume that already exists: the row is shown in the grid and the
        /// calculate button is disabled. A null row gives the same empty dialog as the
        /// parameterless constructor.
        /// </summary>
        public AnpSpVolumeCumoloDlg(AnpVolumeRow cCurVolume) {
            InitializeComponent();
            Init();
            if(cCurVolume == null){
                return;
            }
            List<AnpVolumeRow> cVolumes = new List<AnpVolumeRow>();
            cVolumes.Add(cCurVolume);
            AddTableRow(cVolumes);
            m_btnCalcVolume.Enabled = false;
        }
        /// <summary>
        /// Creates the empty boundary holder and the grid's four columns. Each DataPropertyName
        /// must match a property of AnpVolumeRow for its cells to show values, because AddTableRow
        /// turns off automatic columns. The captions set here replace the designer texts with
        /// resource strings, so this must run after InitializeComponent.
        /// </summary>
        private void Init(){
            m_cMainSurface = new AnpSurface();
            DataGridViewColumn cName = new DataGridViewTextBoxColumn();
            cName.DataPropertyName = "Name";
            cName.Name = ZenriTra.Properties.AnpCustomResource.lblName;
            cName.Width = 250;
            m_dGVolumes.Columns.Add(cName);

            DataGridViewColumn cRiporto = new DataGridViewTextBoxColumn();
            cRiporto.DataPropertyName = "Riporto";
            cRiporto.Name = ZenriTra.Properties.AnpCustomResource.msgRiporto;
            cRiporto.Width = 113;
            cRiporto.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            m_dGVolumes.Columns.Add(cRiporto);

            DataGridViewColumn cScavo1 = new DataGridViewTextBoxColumn();
            cScavo1.DataPropertyName = "Scavo";
            cScavo1.Name = ZenriTra.Properties.AnpCustomResource.msgScavo1;
            cScavo1.Width = 113;
            cScavo1.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            m_dGVolumes.Columns.Add(cScavo1);

            DataGridViewColumn cArea = new DataGridViewTextBoxColumn();
            cArea.DataPropertyName = "Area";
            cArea.Name = ZenriTra.Properties.AnpCustomResource.lblArea;
            cArea.Width = 113;
            cArea.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            m_dGVolumes.Columns.Add(cArea);
            
            m_lblTitolo.Text = ZenriTra.Properties.AnpCustomResource.lblPileVolumetitle;
            m_lblBoundaries.Text = ZenriTra.Properties.AnpCustomResource.lblSlectBoundaries;
            m_linkBoundaries.Text = ZenriTra.Properties.AnpCustomResource.lblSelectPolilines;
            m_bCheckMinimumQuota.Text = ZenriTra.Properties.AnpCustomResource.lblEdgeMinAltitude;

            m_btnCalcVolume.Text = ZenriTra.Properties.AnpCustomResource.msgCalcVol;
            m_btnCancel.Text = ZenriTra.Properties.AnpCustomResource.lblClose;
            m_btnUserGuide.Text = ZenriTra.Properties.AnpCustomResource.lblGuide;
            m_labelSelectedBoundaries.Text = string.Empty;

        }
        /// <summary>
        /// Starts with an empty grid; boundaries must be picked before the calculate button will
        /// run.
        /// </summary>
        public AnpSpVolumeCumoloDlg() {
			InitializeComponent();
            Init();
        }
		/// <summary>
		/// Refuses to start without at least one picked boundary, and shows the message of any
		/// exception, including that one, in a message box. The finally block runs whether or not
		/// the run succeeded: it hides, closes and disposes the shared progress bar, regenerates
		/// the drawing and reinitializes the main palette.
		/// </summary>
		private void m_btnCalcVolume_Click(object sender, EventArgs e) {
            try {
                if(m_cMainSurface.Borders.Count <= 0) throw new Exception("select at least one boundary.");
                DoCalcPileTr();
            }
            catch(Exception cException) {
                System.Windows.Forms.MessageBox.Show(cException.Message);
            }
            finally {
                ZenriTra.Program.AnpProgressBar.Hide();
                Program.AnpProgressBar.Close();
                Program.AnpProgressBar.Dispose();
                AnpPromptMng.Regen();
                Program.MainPalette.InitializeControl();
            }
		}
		private void DoCalcPile2() {
			try {
				List<AnpVolumeRow> cVolumes = new List<AnpVolumeRow>();
				if(!AnpCloudPointsMng.GetCloudPoints(out ObjectId cPoints)) {
					System.Windows.Forms.MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgErrSelecCloud);
					return;
				}
				if(!AnpCloudPointsMng.GetFileName(cPoints, out string csCloudName)) {
					throw new Exception("Error accessing cloud");
				}
			}
			catch(Exception cException) {
				AnpPromptMng.WriteMessage(cException.Message);
			}
		}
		/// <summary>
		/// Processes every picked boundary inside one transaction, which is opened only after the
		/// cloud has loaded; returns before StartTransaction leave nothing to roll back. Rows and
		/// surface models collect in cVolumes and cModels and reach the grid and the combined model
		/// only after the loop ends. A boundary whose cut-and-fill does not return Ok is skipped
		/// without a row. Any other failed step shows a message and leaves the whole method.
		/// </summary>
		private void DoCalcPileTr() {
			// Tracks whether the transaction still needs ending, so the finally block rolls back
			// exactly when neither StopTransaction nor the catch block has already run.
			bool blnTrOpen = false;
			try {
				List<AnpVolumeRow> cVolumes = new List<AnpVolumeRow>();
				if(!AnpCloudPointsMng.GetCloudPoints(out ObjectId cPoints)) {
					System.Windows.Forms.MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgErrSelecCloud);
					return;
				}
				// One-based counter for the current boundary. It suffixes every layer, model and
				// surface name created for that boundary, so the third boundary gets names ending
				// in 3 or -3.
				int n_Surf = 0;
				string csVolName = ZenriTra.Properties.AnpCustomResource.Volume_pile;
				string csPileVolume = ZenriTra.Properties.AnpCustomResource.ANP_VOLUME_PILE;
				string csAllPileVolumes = ZenriTra.Properties.AnpCustomResource.All_Piles_Volumes;
				List<AnpModel> cModels = new List<AnpModel>();
				// The progress bar is sized to the number of boundaries. ProgressBarChanged2
				// reports which boundary is running, and ProgressBarChanged reports stages 1 to 7
				// within it.
				Program.AnpProgressBar = new AnpProgressBar(ZenriTra.Properties.AnpCustomResource.Pile_Volumes, "", false, m_cMainSurface.Borders.Count, m_cMainSurface.Borders.Count);
				Program.AnpProgressBar.DoShow();
				// The loop below reads the cloud through AnpCloudPointsMng.m_cPt3D, so the loader
				// must succeed before any boundary is processed.
				if(AnpCloudPointsMng.InitCloudLoader(cPoints, out string csCloudName) != AnpCommon.Status.Ok) {
					System.Windows.Forms.MessageBox.Show("Error occurs when read Cloud points: " + csCloudName);
					return;
				}
				AnpTransactionMng.StartTransaction();
				blnTrOpen = true;
				foreach(AnpBorder item in m_cMainSurface.Borders) {
					++n_Surf;
					AnpPromptMng.GetEntityByIdTr(item.PolyId, out DBObject cEntity);
					Program.ProgressBarChanged2("Volume " + n_Surf.ToString() + "/" + m_cMainSurface.Borders.Count.ToString(), true, n_Surf);
					Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.msgLetturaPunti, true, 1);
					// Border vertices used in two ways: as the polygon for the inside test, and as
					// the vertex list for the flattened or draped border.
					List<Point3d> cPointsBorder = AnpPolylineMng.GetPoints3DFromPolylineTr(item.PolyId);
					List<Point3d> aenWindowPts = new List<Point3d>();
					List<Point3d> allEnvelopePt = new List<Point3d>();
					// The whole cloud is scanned again for each boundary, so the cost grows with
					// cloud size times the number of boundaries.
					foreach(var pt in AnpCloudPointsMng.m_cPt3D) {
						if(AnpUtil.PointInPolygonAI(pt, cPointsBorder))
							aenWindowPts.Add(pt);
					}
					// Thins the inside points by keeping every step-th one, counting from 1. For
					// example, 10,000 inside points give step 10000/3000 = 3 by integer division,
					// keeping points 3, 6, 9 and so on, 3,333 in all. With 5,999 points the step
					// is still 1 and all are kept, so the sample stays below 6,000. Fewer than
					// 3,000 points are all kept, and with none inside the sample is empty.
					int step = Math.Max(1, (int)(aenWindowPts.Count() / 3000));
					int count = 0;
					foreach(var pt in aenWindowPts) {
						count++;
						if(count % step == 0)
							allEnvelopePt.Add(pt);
					}
					int c_pt = allEnvelopePt.Count;
					ObjectId cBorderId = item.PolyId;
					ObjectId cBoundaryId = ObjectId.Null;
					string csLayerPolyline = ZenriTra.Properties.AnpCustomResource.ANP_TERRAIN_BORDER + n_Surf.ToString();
					// Minimum-altitude mode copies the border flat, at the lowest Z of the sampled
					// points, onto its own layer with color index 3. That layer, not the
					// boundary's own, then feeds both point models. The boundary as picked stays
					// in the drawing untouched.
					if(m_bCheckMinimumQuota.Checked) {
						if(!AnpLayerMng.CreateTransaction(csLayerPolyline, 3, out cBoundaryId)) {
							System.Windows.Forms.MessageBox.Show("Error occurs when create layer: " + csLayerPolyline);
							return;
						}
						// Min throws InvalidOperationException when no cloud point fell inside the
						// boundary; the catch at the end of the method then rolls back the whole
						// run.
						double e_z = allEnvelopePt.Min(p => p.Z);
						List<Point3d> Pt3D = new List<Point3d>();
						foreach(var ppt in cPointsBorder)
							Pt3D.Add(new Point3d(ppt.X, ppt.Y, e_z));
						IAcad3DPolyline acad3DPolylineObject;
						{
							acad3DPolylineObject = AnpPromptMng.DrawPolyline3DTr(Pt3D, csLayerPolyline);
							// The COM object's ObjectID is turned back into a managed ObjectId so
							// the flat border can be handed to AnpBorder further down.
							cBorderId = new ObjectId((IntPtr)acad3DPolylineObject.ObjectID);
						}
					}
					else {
						// Otherwise the border is draped onto the full cloud, not just the sample.
						// On success the picked entity is deleted, a 3D polyline through the
						// draped points is drawn on the same layer, and item.PolyId now points to
						// it, so the boundary list keeps the draped version. If draping fails, the
						// border is used as picked.
						List<Point3d> aspoints;
						if(GetDrapePolylinePoints(AnpCloudPointsMng.m_cPt3D, cPointsBorder, out aspoints)) {
							AnpPromptMng.DeleteEntityTr(item.PolyId);
							IAcad3DPolyline acad3DPolylineObject = AnpPromptMng.DrawPolyline3DTr(aspoints, item.Layer);
							cBorderId = new ObjectId((IntPtr)acad3DPolylineObject.ObjectID);
							item.PolyId = cBorderId;
							// Re-reads cEntity so the Polyline3d test below sees the new draped
							// entity rather than the deleted one.
							AnpPromptMng.GetEntityByIdTr(cBorderId, out cEntity);
						}
					}
					Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.Pile_points_drawing, true, 2);
					// The sampled points are drawn on this layer so that it can be added to the
					// pile point model below.
					string csLayerPoints = ZenriTra.Properties.AnpCustomResource.ANP_PILE_POINTS;
					if(!AnpLayerMng.CreateTransaction(csLayerPoints, out cBoundaryId)) {
						System.Windows.Forms.MessageBox.Show("Error occurs when create layer: " + csLayerPoints);
						return;
					}
					AnpPromptMng.DrawPointsTransaction(allEnvelopePt, csLayerPoints);
					Program.ProgressBarChanged("Terrain Model creating ...", true, 3);
					string csSurfModelTerrain = ZenriTra.Properties.AnpCustomResource.Terrain + "-" + n_Surf.ToString();
					// The terrain point model holds only the border layer; the pile point model
					// below holds the border layer plus the points layer.
					AnpModel cModelTerrain = new AnpModel(csSurfModelTerrain);
					if(!AnpModelMng.CreateModelTransaction(ref cModelTerrain)) {
						System.Windows.Forms.MessageBox.Show("Failed to create " + csSurfModelTerrain + " model");
						return;
					}
					if(m_bCheckMinimumQuota.Checked) { if(!AnpModelMng.AddLayerToModelTr(csLayerPolyline, cModelTerrain)) { System.Windows.Forms.MessageBox.Show("Failed to add polyline to model " + csSurfModelTerrain); return; } }
					else { if(!AnpModelMng.AddLayerToModelTr(item.Layer, cModelTerrain)) { System.Windows.Forms.MessageBox.Show("Failed to add polyline to model " + csSurfModelTerrain); return; } }

					Program.ProgressBarChanged("Pile Model creating ...", true, 4);
					string csSurfModelPile = ZenriTra.Properties.AnpCustomResource.Pile + "-" + n_Surf.ToString();
					AnpModel cModelPile = new AnpModel(csSurfModelPile);
					if(!AnpModelMng.CreateModelTransaction(ref cModelPile)) {
						System.Windows.Forms.MessageBox.Show("Failed to create " + csSurfModelTerrain + " model");
						return;
					}
					if(m_bCheckMinimumQuota.Checked) { if(!AnpModelMng.AddLayerToModelTr(csLayerPolyline, cModelPile)) { System.Windows.Forms.MessageBox.Show("Failed to add polyline to model " + cModelPile); return; } }
					else { if(!AnpModelMng.AddLayerToModelTr(item.Layer, cModelPile)) { System.Windows.Forms.MessageBox.Show("Failed to add polyline to model " + cModelPile); return; } }
					if(!AnpModelMng.AddLayerToModelTr(csLayerPoints, cModelPile)) { System.Windows.Forms.MessageBox.Show("Failed to add points to model" + csSurfModelPile); return; }
					AnpTerrainMng cTerrainMng = new AnpTerrainMng();
					string csNomeSurf = ZenriTra.Properties.AnpCustomResource.TerrainSurface + n_Surf.ToString();
					string csSurfaceLayer = ZenriTra.Properties.AnpCustomResource.ANP_SURFACE_TERRAIN + n_Surf.ToString();
					if(!AnpLayerMng.CreateTransaction(csSurfaceLayer, 3, out cBoundaryId)) {
						System.Windows.Forms.MessageBox.Show("Error occurs when create layer: " + csSurfaceLayer);
						return;
					}
					// IsPolyline is false for a 3D polyline. After a successful drape, cEntity is
					// the new 3D polyline, so the value is false.
					bool blnIsPolyline = true;
					if(cEntity is Polyline3d)
						blnIsPolyline = false;
					// Border handed to the pile surface container as its OUT border; the terrain
					// container gets no border.
					AnpBorder cBorder = new AnpBorder(ZenriTra.Properties.AnpCustomResource.msgContEsterno, //Name
																 cBorderId, //ObjectId
																 AnpBorderType.OUT, //Type
																 blnIsPolyline, //IsPolyline
																 ""); //Layer
					AnpSurface cSurface = new AnpSurface();
					cSurface.Name = csNomeSurf;
					// First surface, built from the terrain point model onto its own layer with
					// color index 3.
					AnpTerrainContext cSurfContainer = new AnpTerrainContext();
					cSurfContainer.Name = csNomeSurf;
					cSurfContainer.Layer = csSurfaceLayer;
					cSurfContainer.ModelToSurf = cModelTerrain;
					cSurfContainer.Surface = cSurface;
					cSurfContainer.ColorIndex = 3;
					// Failure here returns from the loop, rolling back the transaction, and
					// without adding rows for boundaries already computed.
					if(cTerrainMng.CreateSurfaceTr(cSurfContainer) != AnpCommon.Status.Ok) {
						Program.AnpProgressBar.Hide();
						Program.AnpProgressBar.Close();
						AnpCommon.AnpMessageError(ZenriTra.Properties.AnpCustomResource.msgErrorTriangolation);
						Cursor = Cursors.Arrow;
						return;
					}
					string csNomeTerrain = ZenriTra.Properties.AnpCustomResource.Pile_Surface + n_Surf.ToString();
					string csBasecolorLayer = ZenriTra.Properties.AnpCustomResource.ANP_SURFACE_PILE + n_Surf.ToString();
					if(!AnpLayerMng.CreateTransaction(csBasecolorLayer, 1, out cBoundaryId)) {
						System.Windows.Forms.MessageBox.Show("Error occurs when create layer: " + csBasecolorLayer);
						return;
					}
					// Second surface, built from the pile point model onto its own layer with
					// color index 1, with cBorder as its border.
					cSurface = new AnpSurface();
					cSurface.Name = csNomeTerrain;
					cSurfContainer = new AnpTerrainContext();
					cSurfContainer.Name = csNomeTerrain;
					cSurfContainer.Layer = csBasecolorLayer;
					cSurfContainer.ModelToSurf = cModelPile;
					cSurfContainer.Surface = cSurface;
					cSurfContainer.ColorIndex = 1;
					cSurfContainer.Border = cBorder;
					if(cTerrainMng.CreateSurfaceTr(cSurfContainer) != AnpCommon.Status.Ok) {
						Program.AnpProgressBar.Hide();
						Program.AnpProgressBar.Close();
						AnpCommon.AnpMessageError(ZenriTra.Properties.AnpCustomResource.msgErrorTriangolation);
						Cursor = Cursors.Arrow;
						return;
					}

					Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.Terrain_Surface_Model_creating, true, 5);
					// Wraps each surface layer in a model of its own, because the cut-and-fill
					// context takes models: cSurfTerrainModel goes in as Model and cSurfPileModel
					// as ModelProjet.
					string csSurfTerrainModelName = ZenriTra.Properties.AnpCustomResource.TerrainSurface + n_Surf.ToString();
					AnpModel cSurfTerrainModel = new AnpModel(csSurfTerrainModelName);
					if(!AnpModelMng.CreateModelTransaction(ref cSurfTerrainModel)) {
						System.Windows.Forms.MessageBox.Show("Failed to create " + csSurfTerrainModelName + " model");
						return;
					}
					if(!AnpModelMng.AddLayerToModelTr(csSurfaceLayer, cSurfTerrainModel)) {
						System.Windows.Forms.MessageBox.Show("Failed to add Layer to model " + csSurfTerrainModelName);
						return;
					}
					Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.Pile_Surface_Model_creating, true, 6);
					string csSurfPileModelName = "Pile-Surface-" + n_Surf.ToString();
					AnpModel cSurfPileModel = new AnpModel(csSurfPileModelName);
					if(!AnpModelMng.CreateModelTransaction(ref cSurfPileModel)) {
						System.Windows.Forms.MessageBox.Show("Failed to create " + csSurfPileModelName + " model");
						return;
					}
					if(!AnpModelMng.AddLayerToModelTr(csBasecolorLayer, cSurfPileModel)) {
						System.Windows.Forms.MessageBox.Show("Failed to add Layer to model " + csSurfPileModelName);
						return;
					}
					Program.ProgressBarChanged("Pile Volume calculating ...", true, 7);
					AnpSurfacesMng cSurfacesMng = new AnpSurfacesMng();
					string csVolumeName = string.Empty;
					// A new context is made for each boundary, but it is stored in m_cContexts
					// only when VolumeCutAndFillTr returns Ok.
					m_cContext = new CutAndFillContext();
					m_cContext.Model = cSurfTerrainModel;
					m_cContext.ModelProjet = cSurfPileModel;
					m_cContext.DrawHatch = false;
					m_cContext.NumTriangle = false;
					{
						// Takes the first free number above the count of stored volumes. For
						// example, with 4 stored volumes and the name ending in 5 already taken,
						// nTag tries 5 and then 6, so the volume gets suffix 6.
						Program.AnpDocument.Database.LoadVolumiFromDbTr(out List<AnpVolumeModel> cVolumiCollection);
						int nTag = cVolumiCollection.Count;
						do {
							nTag++;
						} while(cSurfacesMng.ExistVolume(csVolName + nTag.ToString(), cVolumiCollection));
						csVolumeName = csVolName + nTag.ToString();
						m_cContext.VolName = csVolumeName;
					}
					// When the new context has no detail file name yet, the file is named after
					// the volume and placed in the drawing's folder with a .dat extension.
					if(string.IsNullOrEmpty(m_cContext.DetailFileName)) {
						string csPath = AnpPromptMng.GetDwgPath();
						m_cContext.DetailFileName = Path.Combine(csPath, csVolumeName + ".dat");
					}
					// Each volume gets its own layer: LayerVolumi, an underscore, then the
					// upper-cased volume name.
					m_cContext.Layer = AnpCommon.LayerVolumi + "_" + csVolumeName.ToUpper();
					m_cContext.IsHorizontal = false;
					m_cContext.QuotaHoriz = 0.0;
					m_cContext.CreateModel = true;
					m_cContext.Type = AnpVolumeType.PILE;
					// On success the context is kept for reports and both surface models join the
					// run's list. A per-pile model combining their layers is created. VolRiporto,
					// VolScavo and Area2D are rounded to three decimals (12.34567 becomes 12.346)
					// and become a grid row. The two point models are then deleted, and the
					// surface models stay.
					if(cSurfacesMng.VolumeCutAndFillTr(m_cContext) == AnpCommon.Status.Ok) {
						m_cContexts[csVolumeName] = m_cContext;
						cModels.Add(cSurfTerrainModel);
						cModels.Add(cSurfPileModel);
						List<AnpLayer> cBaseLayers = new List<AnpLayer>();
						cBaseLayers.AddRange(cSurfTerrainModel.Layers);
						cBaseLayers.AddRange(cSurfPileModel.Layers);
						AnpModelMng.CreateModelTransaction(ZenriTra.Properties.AnpCustomResource.PileVolume + "-" + n_Surf.ToString(), cBaseLayers);
						AnpVolumeRow cRowTable = new AnpVolumeRow(csVolumeName, Math.Round(m_cContext.VolRiporto, 3), Math.Round(m_cContext.VolScavo, 3), Math.Round(m_cContext.Area2D, 3));
						cVolumes.Add(cRowTable);
						AnpModelMng.DeleteModelTr(cModelTerrain);
						AnpModelMng.DeleteModelTr(cModelPile);
						Program.AnpProgressBar.Hide();
						Program.AnpProgressBar.Close();
					}
				}
				// Shows every row from this run at once, replacing whatever the grid held before;
				// a run with no successes leaves the grid empty. One more model then gathers the
				// layers of every successful surface model.
				AddTableRow(cVolumes);
				List<AnpLayer> cBaseLayers1 = new List<AnpLayer>();
				foreach(var cModel in cModels)
					cBaseLayers1.AddRange(cModel.Layers);
				AnpModelMng.CreateModelTransaction(csAllPileVolumes, cBaseLayers1);
				// Reached only when every boundary got through without an early return; each early
				// return above rolls the transaction back.
				AnpTransactionMng.StopTransaction();
				blnTrOpen = false;
			}
			catch(Exception) {
				// Any exception, such as Min on an empty sample, rolls back the whole run here.
				// The caller's finally block still runs afterwards and closes the progress bar.
				AnpTransactionMng.RollbackTransaction();
				blnTrOpen = false;
			}
			finally {
				if(blnTrOpen)
					AnpTransactionMng.RollbackTransaction();
			}
		}
		/// <summary>
		/// Drapes the border onto the cloud through the Fade25DNet library, exchanging points
		/// through two temporary .xyz text files. Every cloud point is written to the first file,
		/// the library loads it, takes the border vertices, and writes its result to the second
		/// file, which is parsed into cDrapePoints. Any exception, including a zero handle from
		/// FadeLoadVertexes, returns false with cDrapePoints null. Both files are deleted
		/// afterwards, and a failed delete is ignored.
		/// </summary>
		private bool GetDrapePolylinePoints(List<Point3d> cCloudPt3D, List<Point3d> cPointsBorder, out List<Point3d> cDrapePoints) {
			cDrapePoints = null;

			string tempPointsFile = System.IO.Path.GetTempFileName() + ".xyz";
			string dropPointsFile = System.IO.Path.GetTempFileName() + ".xyz";

			// Invariant culture is used for both writing and reading, so '.' is always the decimal
			// separator and a system locale that uses commas cannot change the file format.
			var inv = System.Globalization.CultureInfo.InvariantCulture;

			try {
				// Buffer grande per ridurre I/O e lock
				using(var tempFile = new System.IO.FileStream(
						tempPointsFile,
						System.IO.FileMode.Create,
						System.IO.FileAccess.Write,
						System.IO.FileShare.None,
						bufferSize: 1 << 20)) // 1MB
				using(var sw = new System.IO.StreamWriter(
						tempFile,
						new System.Text.UTF8Encoding(false))) { // niente BOM
																// scratch per TryFormat
					Span<char> buf = stackalloc char[64];
					var sb = new System.Text.StringBuilder(1 << 20); // buffer testuale
					int since = 0;

					// Each point becomes one line "X Y Z" with single spaces and a '\n'
					// terminator. The 64-character scratch span is larger than any double needs in
					// its default shortest form.
					foreach(var p in cCloudPt3D) {
						// X
						p.X.TryFormat(buf, out int n1, provider: inv);
						sb.Append(buf.Slice(0, n1)).Append(' ');

						// Y
						p.Y.TryFormat(buf, out int n2, provider: inv);
						sb.Append(buf.Slice(0, n2)).Append(' ');

						// Z
						p.Z.TryFormat(buf, out int n3, provider: inv);
						sb.Append(buf.Slice(0, n3)).Append('\n');

						// Writes the text in batches of 20,000 points to cut the number of writer
						// calls. For example, 45,000 points give writes of 20,000, 20,000 and,
						// after the loop, the remaining 5,000.
						if(++since >= 20000) {
							sw.Write(sb);
							sb.Clear();
							since = 0;
						}
					}
					if(sb.Length > 0)
						sw.Write(sb);
				}

				// The handle returned here is passed to FadeDrapeProcess later, so a zero value is
				// treated as failure before any border vertex is added.
				var parameters = Fade25DNet.Fade25DNet.FadeLoadVertexes(tempPointsFile);
				if(parameters == UIntPtr.Zero)
					throw new Exception("Error saving Triangle Mesh");

				// Aggiungi vertici contorno
				Fade25DNet.Fade25DNet.FadeDrapeBegin();
				// Border vertices are added one at a time, in the border's own order, between
				// FadeDrapeBegin and FadeDrapeProcess.
				foreach(var p3d in cPointsBorder) {
					Fade25DNet.Fade25DNet.FadeAddVtx(p3d.X, p3d.Y, p3d.Z);
				}

				// The library writes its output to dropPointsFile. If that file does not exist
				// afterwards, FileMode.Open below throws and the method returns false.
				Fade25DNet.Fade25DNet.FadeDrapeProcess(parameters, dropPointsFile);

				// Lettura risultati
				var drapePts = new List<Point3d>(Math.Max(16, cPointsBorder.Count));
				using(var tempFile = new System.IO.FileStream(
						dropPointsFile,
						System.IO.FileMode.Open,
						System.IO.FileAccess.Read,
						System.IO.FileShare.Read,
						bufferSize: 1 << 20))
				using(var sr = new System.IO.StreamReader(tempFile, System.Text.Encoding.UTF8)) {
					string? line;
					// Fields are split on single spaces: the first three are X, Y and Z, and
					// anything after a third space is ignored. Lines with fewer than three fields,
					// or with a field that does not parse, are skipped. For example, "10.5 20 3.25
					// 7" gives i1=4, i2=7 and end3=12, so Z is read from "3.25".
					while((line = sr.ReadLine()) != null) {
						var span = line.AsSpan();

						int i1 = span.IndexOf(' ');
						if(i1 < 0) continue;
						int i2 = span[(i1 + 1)..].IndexOf(' ');
						if(i2 < 0) continue;
						i2 = i1 + 1 + i2;

						int i3 = span[(i2 + 1)..].IndexOf(' ');
						int end3 = i3 >= 0 ? (i2 + 1 + i3) : span.Length;

						if(!double.TryParse(span[..i1], System.Globalization.NumberStyles.Float, inv, out double px)) continue;
						if(!double.TryParse(span[(i1 + 1)..i2], System.Globalization.NumberStyles.Float, inv, out double py)) continue;
						if(!double.TryParse(span[(i2 + 1)..end3], System.Globalization.NumberStyles.Float, inv, out double pz)) continue;

						drapePts.Add(new Point3d(px, py, pz));
					}
				}

				cDrapePoints = drapePts;
				return true;
			}
			catch {
				return false;
			}
			finally {
				try { if(System.IO.File.Exists(tempPointsFile)) System.IO.File.Delete(tempPointsFile); } catch { }
				try { if(System.IO.File.Exists(dropPointsFile)) System.IO.File.Delete(dropPointsFile); } catch { }
			}
		}
		/// <summary>
		/// Runs the same per-boundary pipeline as DoCalcPileTr, but with the non-transaction
		/// variant of each call and PointInPolygon for the inside test. It has no draping step: the
		/// border is used as picked unless minimum-altitude mode is on. The terrain surface also
		/// receives the border, and no context is saved in m_cContexts for reports.
		/// </summary>
		private void DoCalcPile() {
            List<AnpVolumeRow> cVolumes = new List<AnpVolumeRow>();
            if (!AnpCloudPointsMng.GetCloudPoints(out ObjectId cPoints)){
                System.Windows.Forms.MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgErrSelecCloud);
                return;
            }
            int n_Surf = 0;
            string csVolName = ZenriTra.Properties.AnpCustomResource.Volume_pile;
            string csPileVolume = ZenriTra.Properties.AnpCustomResource.ANP_VOLUME_PILE;
			string csAllPileVolumes = ZenriTra.Properties.AnpCustomResource.All_Piles_Volumes;
			List<AnpModel> cModels = new List<AnpModel>();
            Program.AnpProgressBar = new AnpProgressBar(ZenriTra.Properties.AnpCustomResource.Pile_Volumes, "", false, m_cMainSurface.Borders.Count, m_cMainSurface.Borders.Count);
            Program.AnpProgressBar.Show();
            if (AnpCloudPointsMng.InitCloudLoader(cPoints, out string csCloudName)!= AnpCommon.Status.Ok){
                System.Windows.Forms.MessageBox.Show("Error occurs when read Cloud points: " + csCloudName);
                return;
            }
            foreach (AnpBorder item in m_cMainSurface.Borders){
                ++n_Surf;
                AnpPromptMng.GetEntityById(item.PolyId, out DBObject cEntity);
                Program.ProgressBarChanged2("Volume " + n_Surf.ToString() + "/" + m_cMainSurface.Borders.Count.ToString(), true, n_Surf);
                Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.msgLetturaPunti, true, 1);
                List<Point3d> cPointsBorder = AnpPolylineMng.GetPoints3DFromPolyline(item.PolyId);
				List<Point3d> aenWindowPts = new List<Point3d>();
				List<Point3d> allEnvelopePt = new List<Point3d>();
				foreach(var pt in AnpCloudPointsMng.m_cPt3D) {
					if(AnpUtil.PointInPolygon(pt, cPointsBorder))
						aenWindowPts.Add(pt);
				}
				int step = Math.Max(1, (int)(aenWindowPts.Count() / 3000));
				int count = 0;
				foreach(var pt in aenWindowPts) {
					count ++;
					if(count % step == 0)
						allEnvelopePt.Add(pt);
				}
				int c_pt = allEnvelopePt.Count;

				ObjectId cBorderId = item.PolyId;
                ObjectId cBoundaryId = ObjectId.Null;
                string csLayerPolyline = ZenriTra.Properties.AnpCustomResource.ANP_TERRAIN_BORDER + n_Surf.ToString();
                if(m_bCheckMinimumQuota.Checked) {
                    if(!AnpLayerMng.Create(csLayerPolyline, 3, out cBoundaryId)) {
                        System.Windows.Forms.MessageBox.Show("Error occurs when create layer: " + csLayerPolyline);
                        return;
                    }
                    double e_z = allEnvelopePt.Min(p => p.Z);
                    List<Point3d> Pt3D = new List<Point3d>();
                    foreach(var ppt in cPointsBorder)
                        Pt3D.Add(new Point3d(ppt.X, ppt.Y, e_z));
                    IAcad3DPolyline acad3DPolylineObject;
                    {
                        acad3DPolylineObject = AnpPromptMng.DrawPolyline3D(Pt3D, csLayerPolyline, false);
                        cBorderId = new ObjectId((IntPtr)acad3DPolylineObject.ObjectID);
                    }
                }
				Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.Pile_points_drawing, true, 2);
				string csLayerPoints = ZenriTra.Properties.AnpCustomResource.ANP_PILE_POINTS;
                if(!AnpLayerMng.Create(csLayerPoints, out cBoundaryId)) {
                    System.Windows.Forms.MessageBox.Show("Error occurs when create layer: " + csLayerPoints);
                    return;
                }
                AnpPromptMng.DrawPoints(allEnvelopePt, csLayerPoints);
                Program.ProgressBarChanged("Terrain Model creating ...", true, 3);
                string csSurfModelTerrain = ZenriTra.Properties.AnpCustomResource.Terrain + "-" + n_Surf.ToString();
                AnpModel cModelTerrain = new AnpModel(csSurfModelTerrain);
                if(!AnpModelMng.CreateModel(ref cModelTerrain)) {
                    System.Windows.Forms.MessageBox.Show("Failed to create " + csSurfModelTerrain + " model");
                    return;
                }
                if(m_bCheckMinimumQuota.Checked) { if(!AnpModelMng.AddLayerToModel(csLayerPolyline, cModelTerrain)) { System.Windows.Forms.MessageBox.Show("Failed to add polyline to model " + csSurfModelTerrain); return; } }
                else { if(!AnpModelMng.AddLayerToModel(item.Layer, cModelTerrain)) { System.Windows.Forms.MessageBox.Show("Failed to add polyline to model " + csSurfModelTerrain); return; } }

                Program.ProgressBarChanged("Pile Model creating ...", true, 4);
                string csSurfModelPile = ZenriTra.Properties.AnpCustomResource.Pile + "-" + n_Surf.ToString();
                AnpModel cModelPile = new AnpModel(csSurfModelPile);
                if(!AnpModelMng.CreateModel(ref cModelPile)) {
                    System.Windows.Forms.MessageBox.Show("Failed to create " + csSurfModelTerrain + " model");
                    return;
                }
                if(m_bCheckMinimumQuota.Checked) { if(!AnpModelMng.AddLayerToModel(csLayerPolyline, cModelPile)) { System.Windows.Forms.MessageBox.Show("Failed to add polyline to model " + cModelPile); return; } }
                else { if(!AnpModelMng.AddLayerToModel(item.Layer, cModelPile)) { System.Windows.Forms.MessageBox.Show("Failed to add polyline to model " + cModelPile); return; } }
                if(!AnpModelMng.AddLayerToModel(csLayerPoints, cModelPile)) { System.Windows.Forms.MessageBox.Show("Failed to add points to model" + csSurfModelPile); return; }
                AnpTerrainMng cTerrainMng = new AnpTerrainMng();
                string csNomeSurf = ZenriTra.Properties.AnpCustomResource.TerrainSurface + n_Surf.ToString();
                string csSurfaceLayer = ZenriTra.Properties.AnpCustomResource.ANP_SURFACE_TERRAIN + n_Surf.ToString();
                if(!AnpLayerMng.Create(csSurfaceLayer, 3, out cBoundaryId)) {
                    System.Windows.Forms.MessageBox.Show("Error occurs when create layer: " + csSurfaceLayer);
                    return;
                }
                bool blnIsPolyline = true;
                if(cEntity is Polyline3d)
                    blnIsPolyline = false;
                AnpBorder cBorder = new AnpBorder(ZenriTra.Properties.AnpCustomResource.msgContEsterno, //Name
                                                             cBorderId, //ObjectId
                                                             AnpBorderType.OUT, //Type
                                                             blnIsPolyline, //IsPolyline
                                                             ""); //Layer
                AnpSurface cSurface = new AnpSurface();
                cSurface.Name = csNomeSurf;
                AnpTerrainContext cSurfContainer = new AnpTerrainContext();
                cSurfContainer.Name = csNomeSurf;
                cSurfContainer.Layer = csSurfaceLayer;
                cSurfContainer.ModelToSurf = cModelTerrain;
                cSurfContainer.Surface = cSurface;
                cSurfContainer.ColorIndex = 3;
                cSurfContainer.Border = cBorder;
                if(cTerrainMng.CreateSurface(cSurfContainer) != AnpCommon.Status.Ok) {
                    Program.AnpProgressBar.Hide();
                    Program.AnpProgressBar.Close();
                    AnpCommon.AnpMessageError(ZenriTra.Properties.AnpCustomResource.msgErrorTriangolation);
                    Cursor = Cursors.Arrow;
                    return;
                }
                string csNomeTerrain = ZenriTra.Properties.AnpCustomResource.Pile_Surface + n_Surf.ToString();
                string csBasecolorLayer = ZenriTra.Properties.AnpCustomResource.ANP_SURFACE_PILE + n_Surf.ToString();
                if(!AnpLayerMng.Create(csBasecolorLayer, 1, out cBoundaryId)) {
                    System.Windows.Forms.MessageBox.Show("Error occurs when create layer: " + csBasecolorLayer);
                    return;
                }
                cSurface = new AnpSurface();
                cSurface.Name = csNomeTerrain;
                cSurfContainer = new AnpTerrainContext();
                cSurfContainer.Name = csNomeTerrain;
                cSurfContainer.Layer = csBasecolorLayer;
                cSurfContainer.ModelToSurf = cModelPile;
                cSurfContainer.Surface = cSurface;
                cSurfContainer.ColorIndex = 1;
                cSurfContainer.Border = cBorder;
                if(cTerrainMng.CreateSurface(cSurfContainer) != AnpCommon.Status.Ok) {
                    Program.AnpProgressBar.Hide();
                    Program.AnpProgressBar.Close();
                    AnpCommon.AnpMessageError(ZenriTra.Properties.AnpCustomResource.msgErrorTriangolation);
                    Cursor = Cursors.Arrow;
                    return;
                }

                Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.Terrain_Surface_Model_creating, true, 5);
                string csSurfTerrainModelName = ZenriTra.Properties.AnpCustomResource.TerrainSurface + n_Surf.ToString();
                AnpModel cSurfTerrainModel = new AnpModel(csSurfTerrainModelName);
                if(!AnpModelMng.CreateModel(ref cSurfTerrainModel)) {
                    System.Windows.Forms.MessageBox.Show("Failed to create " + csSurfTerrainModelName + " model");
                    return;
                }
                if(!AnpModelMng.AddLayerToModel(csSurfaceLayer, cSurfTerrainModel)) {
                    System.Windows.Forms.MessageBox.Show("Failed to add Layer to model " + csSurfTerrainModelName);
                    return;
                }
                Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.Pile_Surface_Model_creating, true, 6);
                string csSurfPileModelName = "Pile-Surface-" + n_Surf.ToString();
                AnpModel cSurfPileModel = new AnpModel(csSurfPileModelName);
                if(!AnpModelMng.CreateModel(ref cSurfPileModel)) {
                    System.Windows.Forms.MessageBox.Show("Failed to create " + csSurfPileModelName + " model");
                    return;
                }
                if(!AnpModelMng.AddLayerToModel(csBasecolorLayer, cSurfPileModel)) {
                    System.Windows.Forms.MessageBox.Show("Failed to add Layer to model " + csSurfPileModelName);
                    return;
                }
                Program.ProgressBarChanged("Pile Volume calculating ...", true, 7);
                AnpSurfacesMng cSurfacesMng = new AnpSurfacesMng();
                string csVolumeName = string.Empty;
                m_cContext = new CutAndFillContext();
                m_cContext.Model = cSurfTerrainModel;
                m_cContext.ModelProjet = cSurfPileModel;
                m_cContext.DrawHatch = false;
                m_cContext.NumTriangle = false;
				{
					Program.AnpDocument.Database.LoadVolumiFromDb(out List<AnpVolumeModel> cVolumiCollection);
					int nTag = cVolumiCollection.Count;
					do {
						nTag++;
                    } while(cSurfacesMng.ExistVolume(csVolName + nTag.ToString(), cVolumiCollection));
					csVolumeName = csVolName + nTag.ToString();
					m_cContext.VolName = csVolumeName;
				}
				if(string.IsNullOrEmpty(m_cContext.DetailFileName)) {
					string csPath = AnpPromptMng.GetDwgPath();
					m_cContext.DetailFileName = Path.Combine(csPath, csVolumeName + ".dat");
				}
				m_cContext.Layer = AnpCommon.LayerVolumi + "_" + csVolumeName.ToUpper();
                m_cContext.IsHorizontal = false;
                m_cContext.QuotaHoriz = 0.0;
                m_cContext.CreateModel = true;
                m_cContext.Type = AnpVolumeType.PILE;
                if(cSurfacesMng.VolumeCutAndFill(m_cContext) == AnpCommon.Status.Ok) {
                    cModels.Add(cSurfTerrainModel);
                    cModels.Add(cSurfPileModel);
                    List<AnpLayer> cBaseLayers = new List<AnpLayer>();
                    cBaseLayers.AddRange(cSurfTerrainModel.Layers);
                    cBaseLayers.AddRange(cSurfPileModel.Layers);
                    AnpModelMng.CreateModel(ZenriTra.Properties.AnpCustomResource.PileVolume + "-" + n_Surf.ToString(), cBaseLayers);
                    AnpVolumeRow cRowTable = new AnpVolumeRow(csVolumeName, Math.Round(m_cContext.VolRiporto, 3), Math.Round(m_cContext.VolScavo, 3), Math.Round(m_cContext.Area2D, 3));
                    cVolumes.Add(cRowTable);
                    AnpModelMng.DeleteModel(cModelTerrain);
                    AnpModelMng.DeleteModel(cModelPile);
                    Program.AnpProgressBar.Hide();
                    Program.AnpProgressBar.Close();
                }
            }
            AddTableRow(cVolumes);
            List<AnpLayer> cBaseLayers1 = new List<AnpLayer>();
            foreach(var cModel in cModels)
                cBaseLayers1.AddRange(cModel.Layers);
            AnpModelMng.CreateModel(csAllPileVolumes, cBaseLayers1);
        }
        /// <summary>
        /// Binds the grid to a new BindingSource over the given list, so the list replaces any rows
        /// shown before instead of adding to them; null leaves the grid unchanged. Only the columns
        /// made in Init appear, because automatic column generation is turned off before binding.
        /// </summary>
        private void AddTableRow(List<AnpVolumeRow> cVolumes) {
            if(cVolumes == null)
                return;
            m_dGVolumes.AutoGenerateColumns = false;
            BindingSource cDataSource = new BindingSource();
            cDataSource.DataSource = cVolumes;
            m_dGVolumes.DataSource = cDataSource;
        }

        /// <summary>
        /// Also reached with Escape, since this button is the form's CancelButton.
        /// </summary>
        private void m_btnCancel_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        private void m_btnHides_Click(object sender, EventArgs e) {
            
        } 
        private void m_btnBoundaries_Click(object sender, EventArgs e) {
            SelectBoundariesEX();
        }
        private void m_linkBoundaries_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            SelectBoundariesEX();
        }
        /// <summary>
        /// Updates the red counter label with the total number of picked boundaries. This happens
        /// even after a failed selection, so the count includes borders added before the failure.
        /// </summary>
        private void SelectBoundariesEX() {
            if (SelectBoundaries() != AnpCommon.Status.Ok)
                MessageBox.Show("Error occurs when select boundaries");
            m_labelSelectedBoundaries.Text = "[ " + m_cMainSurface.Borders.Count.ToString() + " ]";
        }
        /// <summary>
        /// Hides the dialog while the user picks POLYLINE or LWPOLYLINE entities in the drawing,
        /// then shows it again. An empty selection returns Ok with nothing changed. Each new entity
        /// is appended to m_cMainSurface as a HIDE border with its layer, and one already listed
        /// under the same ObjectId is skipped, so picking it twice adds no duplicate. The first
        /// entity of another type stops the loop with Error, keeping the borders added before it.
        /// </summary>
        private AnpCommon.Status SelectBoundaries() {
            try {
                Hide();
                AnpPromptMng.SelectEntities("POLYLINE,LWPOLYLINE", ZenriTra.Properties.AnpCustomResource.msgSelPolyline, out ObjectId[] cPolylines);
                Show();
                if(cPolylines.Length == 0) return AnpCommon.Status.Ok;
                foreach(ObjectId objId in cPolylines) {
                    AnpPromptMng.GetEntityById(objId, out DBObject cEntity);
                    bool blnIsPolyline = true; string csLayer = string.Empty;
                    // Only 3D polylines get IsPolyline false; 2D and lightweight polylines keep
                    // true. All three kinds record their layer.
                    if(cEntity is Polyline3d){
                        csLayer = (cEntity as Polyline3d).Layer;
                        blnIsPolyline = false;
                    }
                    else if(cEntity is Polyline2d) {
                        csLayer = (cEntity as Polyline2d).Layer;
                    }
                    else if(cEntity is Polyline) {
                        csLayer = (cEntity as Polyline).Layer;
                    }
                    else
                        return AnpCommon.Status.Error;
                    if(!m_cMainSurface.Borders.Exists(p => p.PolyId == cEntity.ObjectId)) {
                        AnpBorder cBorder = new AnpBorder(string.Empty, cEntity.ObjectId, AnpBorderType.HIDE, blnIsPolyline, csLayer);
                        m_cMainSurface.Borders.Add(cBorder);
                    }
                }
                InitVolumeTable();
                return AnpCommon.Status.Ok;
            }
            catch(Exception) {
                return AnpCommon.Status.Error;
            } 
        }
        private void InitVolumeTable() {
        }
        /// <summary>
        /// Opens m_csLearnLinkIT through the shell with the Open verb, so the system's default
        /// handler for that address starts; the dialog does not wait for it.
        /// </summary>
        private void m_btnUserGuide_Click(object sender, EventArgs e) {
            var startInfo = new System.Diagnostics.ProcessStartInfo() {
                FileName = m_csLearnLinkIT,
                Verb = "Open",
                UseShellExecute = true,
                WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal
            };
            var proc = new System.Diagnostics.Process {
                StartInfo = startInfo
            };
            proc.Start();
        }
        /// <summary>
        /// Shows a report failure as a message box. DoVolumeReport returns Ok both after a report
        /// and when it only asked the user to select a row, so neither case shows an error.
        /// </summary>
        private void m_btnReport_Click(object sender, EventArgs e) {
            try {
                if(DoVolumeReport() != AnpCommon.Status.Ok)
                    throw new Exception("Error on create report.");
            }
            catch(Exception cException) {
                System.Windows.Forms.MessageBox.Show(cException.Message);
            }            
        }
        /// <summary>
        /// Reports on the first selected row. MultiSelect is off and whole rows are selected, so at
        /// most one row can be selected.
        /// </summary>
        private AnpCommon.Status DoVolumeReport() {
            try {
                var cRows = m_dGVolumes.SelectedRows;
                if(cRows.Count == 0) {
                    System.Windows.Forms.MessageBox.Show("Please select an Instanteat.");
                    return AnpCommon.Status.Ok;
                }
                var cRow = cRows[0];
                if(cRow == null)
                    return AnpCommon.Status.Error;
                AnpVolumeRow cVolume = cRow.DataBoundItem as AnpVolumeRow;
                if(cVolume == null)
                    return AnpCommon.Status.Error;
                // The model names, file and areas come from the context computed for the selected
                // volume, or from m_cContext when none is stored. When no calculation has run in this
                // dialog m_cContext is null and the resulting exception becomes an Error status.
                if(!m_cContexts.TryGetValue(cVolume.Name, out CutAndFillContext cContext))
                    cContext = m_cContext;
                // The report gets the row's own values plus, from the matching context, the two
                // model names, the detail file name and the terrain and project 2D areas. It is
                // shown in a modal dialog, so this method returns only after that dialog closes.
                CPVReport cReport = new CPVReport() {
                    Volume = cVolume,
                    ModelloTerreno = cContext.Model.Name,
                    ModelloProgetto = cContext.ModelProjet.Name,
                    DetailsFileName = cContext.DetailFileName,
                    AreaTerreno = cContext.TerrainArea2D,
                    AreaProgetto = cContext.ProjectArea2D
                };
                AnpReportVolumeCumoloDlg cDlg = new AnpReportVolumeCumoloDlg(cReport);
                cDlg.ShowDialog();
                return AnpCommon.Status.Ok;
            }
            catch(Exception) {
                return AnpCommon.Status.Error;
            }
        }
        /// <summary>
        /// Disposes the designer's component container when there is one, then the form and its
        /// controls through the base class.
        /// </summary>
        protected override void Dispose(bool disposing) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Designer layout of the fixed-size dialog. The label and button texts set here are
        /// replaced by resource strings in Init. With ControlBox off there is no title-bar close
        /// box, so the Close button, which Escape also triggers as the CancelButton, dismisses the
        /// dialog.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpSpVolumeCumoloDlg));
            m_lblTitolo = new Label();
            m_btnCalcVolume = new Button();
            m_btnCancel = new Button();
            groupBox4 = new GroupBox();
            m_labelSelectedBoundaries = new Label();
            m_bCheckMinimumQuota = new CheckBox();
            m_lblBoundaries = new Label();
            m_linkBoundaries = new LinkLabel();
            m_btnBoundaries = new Button();
            m_dGVolumes = new DataGridView();
            m_btnUserGuide = new Button();
            m_btnReport = new Button();
            groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)m_dGVolumes).BeginInit();
            SuspendLayout();
            // 
            // m_lblTitolo
            // 
            m_lblTitolo.AutoSize = true;
            m_lblTitolo.Font = new Font("Microsoft Sans Serif", 12.75F);
            m_lblTitolo.ForeColor = Color.DimGray;
            m_lblTitolo.ImeMode = ImeMode.NoControl;
            m_lblTitolo.Location = new Point(16, 11);
            m_lblTitolo.Margin = new Padding(4, 0, 4, 0);
            m_lblTitolo.Name = "m_lblTitolo";
            m_lblTitolo.Size = new Size(223, 20);
            m_lblTitolo.TabIndex = 197;
            m_lblTitolo.Text = "Volume calculation of a piles";
            // 
            // m_btnCalcVolume
            // 
            m_btnCalcVolume.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_btnCalcVolume.Location = new Point(244, 314);
            m_btnCalcVolume.Margin = new Padding(4);
            m_btnCalcVolume.Name = "m_btnCalcVolume";
            m_btnCalcVolume.Size = new Size(163, 37);
            m_btnCalcVolume.TabIndex = 198;
            m_btnCalcVolume.Text = "Calculates Volume";
            m_btnCalcVolume.UseVisualStyleBackColor = true;
            m_btnCalcVolume.Click += m_btnCalcVolume_Click;
            // 
            // m_btnCancel
            // 
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_btnCancel.Location = new Point(553, 314);
            m_btnCancel.Margin = new Padding(4);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Size = new Size(62, 37);
            m_btnCancel.TabIndex = 199;
            m_btnCancel.Text = "Close";
            m_btnCancel.UseVisualStyleBackColor = true;
            m_btnCancel.Click += m_btnCancel_Click;
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add(m_labelSelectedBoundaries);
            groupBox4.Controls.Add(m_bCheckMinimumQuota);
            groupBox4.Controls.Add(m_lblBoundaries);
            groupBox4.Controls.Add(m_linkBoundaries);
            groupBox4.Controls.Add(m_btnBoundaries);
            groupBox4.Location = new Point(21, 35);
            groupBox4.Margin = new Padding(4);
            groupBox4.Name = "groupBox4";
            groupBox4.Padding = new Padding(4);
            groupBox4.Size = new Size(595, 53);
            groupBox4.TabIndex = 200;
            groupBox4.TabStop = false;
            // 
            // m_labelSelectedBoundaries
            // 
            m_labelSelectedBoundaries.AutoSize = true;
            m_labelSelectedBoundaries.BackColor = Color.Transparent;
            m_labelSelectedBoundaries.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_labelSelectedBoundaries.ForeColor = Color.Red;
            m_labelSelectedBoundaries.ImeMode = ImeMode.NoControl;
            m_labelSelectedBoundaries.Location = new Point(287, 22);
            m_labelSelectedBoundaries.Margin = new Padding(4, 0, 4, 0);
            m_labelSelectedBoundaries.Name = "m_labelSelectedBoundaries";
            m_labelSelectedBoundaries.RightToLeft = RightToLeft.No;
            m_labelSelectedBoundaries.Size = new Size(28, 16);
            m_labelSelectedBoundaries.TabIndex = 175;
            m_labelSelectedBoundaries.Text = "[ n ]";
            // 
            // m_bCheckMinimumQuota
            // 
            m_bCheckMinimumQuota.AutoSize = true;
            m_bCheckMinimumQuota.Location = new Point(323, 21);
            m_bCheckMinimumQuota.Name = "m_bCheckMinimumQuota";
            m_bCheckMinimumQuota.Size = new Size(176, 20);
            m_bCheckMinimumQuota.TabIndex = 174;
            m_bCheckMinimumQuota.Text = "Edge at Minimum Altitude";
            m_bCheckMinimumQuota.UseVisualStyleBackColor = true;
            // 
            // m_lblBoundaries
            // 
            m_lblBoundaries.AutoSize = true;
            m_lblBoundaries.BackColor = Color.Transparent;
            m_lblBoundaries.ForeColor = Color.Black;
            m_lblBoundaries.ImeMode = ImeMode.NoControl;
            m_lblBoundaries.Location = new Point(8, 22);
            m_lblBoundaries.Margin = new Padding(4, 0, 4, 0);
            m_lblBoundaries.Name = "m_lblBoundaries";
            m_lblBoundaries.RightToLeft = RightToLeft.No;
            m_lblBoundaries.Size = new Size(117, 16);
            m_lblBoundaries.TabIndex = 156;
            m_lblBoundaries.Text = "Select Boundaries";
            // 
            // m_linkBoundaries
            // 
            m_linkBoundaries.AutoSize = true;
            m_linkBoundaries.ImeMode = ImeMode.NoControl;
            m_linkBoundaries.LinkColor = Color.FromArgb(39, 91, 177);
            m_linkBoundaries.Location = new Point(175, 22);
            m_linkBoundaries.Margin = new Padding(4, 0, 4, 0);
            m_linkBoundaries.Name = "m_linkBoundaries";
            m_linkBoundaries.Size = new Size(103, 16);
            m_linkBoundaries.TabIndex = 158;
            m_linkBoundaries.TabStop = true;
            m_linkBoundaries.Text = "Select Polylines";
            m_linkBoundaries.LinkClicked += m_linkBoundaries_LinkClicked;
            // 
            // m_btnBoundaries
            // 
            m_btnBoundaries.Image = (Image)resources.GetObject("m_btnBoundaries.Image");
            m_btnBoundaries.ImeMode = ImeMode.NoControl;
            m_btnBoundaries.Location = new Point(140, 16);
            m_btnBoundaries.Margin = new Padding(4);
            m_btnBoundaries.Name = "m_btnBoundaries";
            m_btnBoundaries.Size = new Size(27, 28);
            m_btnBoundaries.TabIndex = 173;
            m_btnBoundaries.UseVisualStyleBackColor = true;
            m_btnBoundaries.Click += m_btnBoundaries_Click;
            // 
            // m_dGVolumes
            // 
            m_dGVolumes.AllowUserToAddRows = false;
            m_dGVolumes.AllowUserToDeleteRows = false;
            m_dGVolumes.AllowUserToResizeRows = false;
            m_dGVolumes.BackgroundColor = Color.White;
            m_dGVolumes.BorderStyle = BorderStyle.None;
            m_dGVolumes.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            m_dGVolumes.Location = new Point(20, 96);
            m_dGVolumes.Margin = new Padding(4);
            m_dGVolumes.MultiSelect = false;
            m_dGVolumes.Name = "m_dGVolumes";
            m_dGVolumes.RowHeadersVisible = false;
            m_dGVolumes.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            m_dGVolumes.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_dGVolumes.Size = new Size(595, 187);
            m_dGVolumes.TabIndex = 201;
            // 
            // m_btnUserGuide
            // 
            m_btnUserGuide.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_btnUserGuide.Location = new Point(21, 314);
            m_btnUserGuide.Margin = new Padding(4);
            m_btnUserGuide.Name = "m_btnUserGuide";
            m_btnUserGuide.Size = new Size(149, 37);
            m_btnUserGuide.TabIndex = 202;
            m_btnUserGuide.Text = "User Guide";
            m_btnUserGuide.UseVisualStyleBackColor = true;
            m_btnUserGuide.Click += m_btnUserGuide_Click;
            // 
            // m_btnReport
            // 
            m_btnReport.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_btnReport.Location = new Point(415, 314);
            m_btnReport.Margin = new Padding(4);
            m_btnReport.Name = "m_btnReport";
            m_btnReport.Size = new Size(130, 37);
            m_btnReport.TabIndex = 203;
            m_btnReport.Text = "Report Volume";
            m_btnReport.UseVisualStyleBackColor = true;
            m_btnReport.Click += m_btnReport_Click;
            // 
            // AnpSpVolumeCumoloDlg
            // 
            AutoScaleMode = AutoScaleMode.None;
            CancelButton = m_btnCancel;
            ClientSize = new Size(629, 364);
            ControlBox = false;
            Controls.Add(m_btnReport);
            Controls.Add(m_btnUserGuide);
            Controls.Add(m_dGVolumes);
            Controls.Add(groupBox4);
            Controls.Add(m_btnCancel);
            Controls.Add(m_btnCalcVolume);
            Controls.Add(m_lblTitolo);
            Font = new Font("Microsoft Sans Serif", 9.75F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Margin = new Padding(4);
            Name = "AnpSpVolumeCumoloDlg";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Melbelix Project - Volume calculation of a pile";
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)m_dGVolumes).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
