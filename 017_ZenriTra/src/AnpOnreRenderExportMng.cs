/*
 * Exports the triangles of a model chosen by the user from the AutoCAD drawing, as LandXML TIN
 * surfaces, ASCII STL, OBJ (built with Assimp, plus a GLB copy and an FBX), or a DWG of poly-face
 * meshes, and can launch an external renderer on the result. Each entry point loads the models
 * from the drawing database, offers to create one when there are none, and asks for model,
 * background image and output path through a modal dialog before calling a writer. The writers
 * collect faces layer by layer, merge repeated vertices by their formatted coordinate text, and
 * report progress through the shared Program.AnpProgressBar. Each writer creates that bar and must
 * close it on every exit path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using ICSharpCode.SharpZipLib.Zip;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using Scene = Assimp.Scene;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;
using ZenriTra.Properties;
using ZenriTra.Class;
using ZenriTra.Class.AnpManagement;


namespace ZenriTra
{
	/// <summary>
	/// Holds only static methods, so the modal dialogs, the active document and the shared progress
	/// bar set on Program carry all state between calls.
	/// </summary>
	public class AnpOnreRenderExportMng
	{
		#region Export for 1Ray-RT
		/// <summary>
		/// Writes an OBJ or STL through the interactive ExportObjFile and opens it in the external
		/// renderer found through its registered application path. An empty path means the user
		/// cancelled, so nothing is launched.
		/// </summary>
		public static void ExportForOneRayRT()
		{
			// export the obj file
			string csExportedFile = AnpOnreRenderExportMng.ExportObjFile();
			if (string.IsNullOrEmpty(csExportedFile)) {
				return;
			}

			// check if Onerayrt.exe is present in this PC
			RegistryKey oLocalMRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\onerayrt.exe");
			if (oLocalMRegKey == null) {
				AnpCommon.GoToUrl("https://www.render-vendor.example/en/software-solutions/architectural-visualization-software");
				return;
			}

			// The "path" value holds the install folder, not the executable, which is why the file
			// name is appended below; a missing or empty value is treated the same as a missing
			// key.
			string orToolPath = Convert.ToString(oLocalMRegKey.GetValue("path"));
			if (string.IsNullOrEmpty(orToolPath))	{
				AnpCommon.GoToUrl("https://www.render-vendor.example/en/software-solutions/architectural-visualization-software");
				return;
			}

			// launch OneRayRT
			orToolPath += @"\onerayrt.exe";

			// The exported file is wrapped in quotes so that paths with spaces reach the renderer
			// as one argument, followed by the -zup and -single-instance flags.
			string csArguments = " " + "\"" + csExportedFile + "\"" + " \"-zup\" \"-single-instance\"";
			// The working directory is the "onerayrt_Data\Plugins" folder beside the executable,
			// derived from the full executable path built just above.
			string csPluginPath = Path.Combine(Path.GetDirectoryName(orToolPath), "onerayrt_Data\\Plugins");
			// UseShellExecute must stay true for the "runas" verb to raise the elevation prompt;
			// with shell execution the process cannot have its streams redirected.
			Process exportProc = new Process() {
				StartInfo = new ProcessStartInfo() {
					FileName = orToolPath,
					Arguments = csArguments,
					UseShellExecute = true,
					CreateNoWindow = true,
					WorkingDirectory = csPluginPath,
					Verb = "runas" // run Onerayrt as an administrator
				}
			};

			// Start returns without waiting for the renderer; if the user refuses the elevation
			// prompt, Start throws a Win32Exception that is not caught here.
			exportProc.Start();
		}
		#endregion
		#region Export for OneRender
		/// <summary>
		/// Applica il rendering con OneRender
		/// </summary>
		public static void ExportForOneRender()
		{
			List<AnpModel> modelsList;
			Program.AnpDocument.Database.LoadModelsFromDb(out modelsList);
			// With no model stored, CreateModel lets the user make one; a false result aborts,
			// otherwise the list is reloaded so the dialog below sees the new model.
			if (!modelsList.Any()) {
				if (!AnpModelMng.CreateModel()) {
					return;
				}
				Program.AnpDocument.Database.LoadModelsFromDb(out modelsList);
			}

			// finestra di dialogo di acquisizione delle info
			AnOneRenderExportDlg oDlg = new AnOneRenderExportDlg(modelsList);
			// Cancelling here stops before any file is written or any process is started.
			if (AcAp.ShowModalDialog(oDlg) == DialogResult.Cancel) {
				return;
			}

			// The selected model and the optional background raster both come from the dialog
			// after it closes with OK; the background may be null.
			AnpModel modelSel = oDlg.ModelSel;
			AnpRasterImage modelBackground = oDlg.ModelBackground;

			// get OneRender path
			string pluginFileNameExe = AnpCommon.OneRenderExePath;
			// The renderer path is checked before the DWG is written, so a missing executable
			// leaves the fixed DWG path untouched.
			if (!File.Exists(pluginFileNameExe)) {
				MessageBox.Show(AnpCustomResource.msgOneRayNotFind);
				return;
			}

			// Scrittura file Dwg
			AnpOnreRenderExportMng.ExportOneRenderDwgFile(AnpCommon.OneRenderDwgFilePath, modelSel, modelBackground);

			// launch OneRender
			Process exportProc = new Process() { StartInfo = { FileName = pluginFileNameExe, Verb = "Open", Arguments = "/l \"" + AnpCommon.OneRenderDwgFilePath + "\"", WindowStyle = ProcessWindowStyle.Normal } };
			// The renderer receives "/l" and the quoted fixed DWG path written just above; the
			// process is started and not awaited.
			exportProc.Start();
		}
		/// <summary>
		/// Esporta l'xml di OneRender di rendering
		/// don't apply to a transformed coord
		/// </summary>
		public static void ExportOneRenderXmlFile()
		{
			// Same load-or-create step as the other entry points: the model list must be non-empty
			// before the dialog is built.
			List<AnpModel> modelsList;
			Program.AnpDocument.Database.LoadModelsFromDb(out modelsList);
			if (!modelsList.Any()) {
				if (!AnpModelMng.CreateModel()) {
					return;
				}
				Program.AnpDocument.Database.LoadModelsFromDb(out modelsList);
			}

			// finestra di dialogo di acquisizione delle info
			AnOneRenderExportDlg oDlg = new AnOneRenderExportDlg(modelsList);
			if (AcAp.ShowModalDialog(oDlg) == DialogResult.Cancel) {
				return;
			}

			// The save dialog proposes the active drawing's name without its extension; the filter
			// fixes the extension to .xml.
			SaveFileDialog oSfDlg = new SaveFileDialog();
			oSfDlg.Filter = "File Xml (*.xml)|*.xml";
			oSfDlg.FileName = Path.GetFileNameWithoutExtension(Program.AnpDocument.ActiveDocument.Name);
			if (oSfDlg.ShowDialog() == DialogResult.Cancel) {
				return;
			}

			AnpModel selModel = oDlg.ModelSel;
			string csFileImageDetail = oDlg.ImageDetailPath;
			AnpRasterImage modelBackground = oDlg.ModelBackground;
			// The bool result is not used here; ExportLandXmlFile already shows its own message
			// when no layer held any triangle.
			ExportLandXmlFile(oSfDlg.FileName, selModel, modelBackground, csFileImageDetail);
		}
		/// <summary>
		/// Esporta il Dwg compatibile con OneRender
		/// </summary>
		internal static void ExportOneRenderDwgFile()
		{
			// Interactive wrapper of the DWG writer: the same model selection as above, then a
			// free target path instead of the fixed one used for the renderer.
			List<AnpModel> modelsList;
			Program.AnpDocument.Database.LoadModelsFromDb(out modelsList);
			if (!modelsList.Any()) {
				if (!AnpModelMng.CreateModel()) {
					return;
				}
				Program.AnpDocument.Database.LoadModelsFromDb(out modelsList);
			}

			// finestra di dialogo di acquisizione delle info
			AnOneRenderExportDlg oDlg = new AnOneRenderExportDlg(modelsList);
			if (AcAp.ShowModalDialog(oDlg) == DialogResult.Cancel) {
				return;
			}

			SaveFileDialog oSfDlg = new SaveFileDialog();
			oSfDlg.Filter = "File Dwg (*.dwg)|*.dwg";
			if (oSfDlg.ShowDialog() == DialogResult.Cancel) {
				return;
			}

			string csFilePath = oSfDlg.FileName;
			AnpModel selModel = oDlg.ModelSel;
			AnpRasterImage modelBackground = oDlg.ModelBackground;
			// Calls the overload below with the user's path; that overload deletes any existing
			// file at that path first.
			ExportOneRenderDwgFile(csFilePath, selModel, modelBackground);
		}
		/// <summary>
		/// Writes a DWG holding the model's faces as poly-face meshes, then removes from the
		/// drawing the temporary entities created for it.
		/// </summary>
		internal static void ExportOneRenderDwgFile(string csFilePath, AnpModel cModelSel, AnpRasterImage cImageBack)
		{
			if (File.Exists(csFilePath)) {
				File.Delete(csFilePath);
			}

			// The document lock covers creation of the temporary meshes, the save and their
			// deletion, because all three change the active database.
			using (DocumentLock dl = Program.AnpDocument.ActiveDocument.LockDocument()) {
				List<AnpEntity> tempEntList;
				// Converts the model's faces into poly-face meshes and returns them in
				// tempEntList; entities flagged IsNew are those created by this call.
				AnpFacesMng.TrasformFaces3dInPolyFaceMesh(cModelSel, false, out tempEntList);
				AnpPromptMng.SaveDwgOneRender(csFilePath, tempEntList, cImageBack, cModelSel.Layers);

				// delete tempEntityList
				foreach (AnpEntity ent in tempEntList) {
					// Only entities flagged IsNew are deleted, so any entity in the list that
					// already existed in the drawing stays there.
					if (ent.IsNew)
						AnpPromptMng.DeleteEntity(ent.ObjectId);
				}
			}
		}
		/// <summary>
		/// Writes one LandXML file with a Surface element for every layer of the model that has at
		/// least one face. Returns false, after a message, when no layer had faces; the file is
		/// still written with only the empty root element.
		/// </summary>
		public static bool ExportLandXmlFile(string csXmlFile, AnpModel cModel, AnpRasterImage cImageBack, string csFileImageDetail)
		{
			if (!File.Exists(csXmlFile)) {
				File.Delete(csXmlFile);
			}
			// lista dei layers di disegno
			List<AnpLayer> layerList = cModel.Layers;

			// progress bar di scansione dei layers
			AnpProgressBar apb = new AnpProgressBar(AnpCustomResource.m_ExpInOneRay, AnpCustomResource.m_ExpInOneRayInProgr, true, layerList.Count, layerList.Count);
			// The bar is stored on Program because GetTrianglesFromLayer and XmlSurfaceWriter
			// update it through Program.ProgressBarChanged and ProgressBarChanged2 rather than
			// through a parameter.
			Program.AnpProgressBar = apb;
			apb.Show(Program.MainPalette);

			XmlTextWriter xmlw;
			// Creazione writer file Xml
			xmlw = new XmlTextWriter(csXmlFile, null);
			xmlw.WriteStartDocument();
			xmlw.WriteStartElement("LandXML");

			// viene scritta la definizione delle superfici
			bool isAFace = false;
			// The reference point is shared by every layer through ref; XmlSurfaceWriter sets it
			// from the first face point, but with bMoveCoord false the coordinates are written
			// unshifted.
			Point3d orignPoint = Point3d.Origin;
			foreach (AnpLayer cLayer in layerList) {
				// leggo le facce nel livello
				List<Face> facesList;
				// The bool result is ignored; the face count decides whether the layer gets a
				// Surface element.
				GetTrianglesFromLayer(cLayer.Name, out facesList);

				if (facesList.Count != 0) {
					isAFace = true;
					XmlSurfaceWriter(cLayer, facesList, cImageBack, csFileImageDetail, ref xmlw, ref orignPoint, false);
				}
			}

			// WriteEndDocument closes the LandXML element and any element still open before the
			// file is closed.
			xmlw.WriteEndDocument();
			xmlw.Close();
			Program.AnpProgressBar.Close();
			// isAFace is true as soon as one layer had faces, so a single populated layer is
			// enough for a true result.
			if (!isAFace) {
				MessageBox.Show(AnpCustomResource.msgNoTriangleFind);
				return false;
			}
			return true;
		}
		/// <summary>
		/// Writes an ASCII STL of the given faces, using each face's stored normal. A face is
		/// skipped when either its points or its normal cannot be read; only the first three points
		/// are written, so a four-sided face loses its fourth vertex.
		/// </summary>
		public static bool ExportStl(string csFile, List<Face> cFacesList)
		{
			if (string.IsNullOrEmpty(csFile))
				return false;

			try {
				StreamWriter sw = new StreamWriter(csFile);
				// An ASCII STL must open with a "solid" line and end with a matching "endsolid"
				// line, written after the loop.
				sw.WriteLine("solid MeshModel - data__2015 created by Melbelix");
				// The progress bar is reset to the face count before the loop; it is only updated
				// every 1000 written facets.
				Program.ProgressBarChanged(AnpCustomResource.m_msgExpTrInProgr, true, cFacesList.Count);
				int nPerc = 0;

				// lettura triangoli
				foreach (Face ent in cFacesList) {
					List<Point3d> directPointsList = new List<Point3d>();
					Vector3d normal;

					if (AnpPromptMng.GetPointsFromFace(ent, out directPointsList) && AnpPromptMng.GetNormalFromFace(ent, out normal)) {
						// Normals and vertices use f8, eight decimals, in the invariant culture.
						string csToWrite = " facet normal " + normal.X.ToString("f8", CultureInfo.InvariantCulture) + " " + normal.Y.ToString("f8", CultureInfo.InvariantCulture) + " " + normal.Z.ToString("f8", CultureInfo.InvariantCulture);
						sw.WriteLine(csToWrite);

						sw.WriteLine("  outer loop");

						csToWrite = "   vertex " + directPointsList[0].X.ToString("f8", CultureInfo.InvariantCulture) + " " + directPointsList[0].Y.ToString("f8", CultureInfo.InvariantCulture) + " " + directPointsList[0].Z.ToString("f8", CultureInfo.InvariantCulture);
						sw.WriteLine(csToWrite);

						csToWrite = "   vertex " + directPointsList[1].X.ToString("f8", CultureInfo.InvariantCulture) + " " + directPointsList[1].Y.ToString("f8", CultureInfo.InvariantCulture) + " " + directPointsList[1].Z.ToString("f8", CultureInfo.InvariantCulture);
						sw.WriteLine(csToWrite);

						csToWrite = "   vertex " + directPointsList[2].X.ToString("f8", CultureInfo.InvariantCulture) + " " + directPointsList[2].Y.ToString("f8", CultureInfo.InvariantCulture) + " " + directPointsList[2].Z.ToString("f8", CultureInfo.InvariantCulture);
						sw.WriteLine(csToWrite);

						sw.WriteLine("  endloop");
						sw.WriteLine(" endfacet");

						// nPerc counts only written facets, so skipped faces do not advance the
						// progress display.
						nPerc++;
						if (nPerc % 1000 == 0)
							Program.ProgressBarChanged2(AnpCustomResource.msgTrianglesInProgr, false, nPerc);
					}
				}
				sw.WriteLine("endsolid  - data__2015 created by Melbelix");
				sw.Close();
			}
			catch (System.Exception ex) {
				MessageBox.Show(ex.Message);
				return false;
			}
			return true;
		}
		/// <summary>
		/// Collects the faces of one layer in two passes: 3DFACE entities first, then the faces
		/// exploded from every poly-face mesh on the layer. Returns false when the layer yields no
		/// face, with an empty, non-null list.
		/// </summary>
		public static bool GetTrianglesFromLayer(string csLayerName, out List<Face> cTriangles)
		{
			cTriangles = new List<Face>();

			#region Legge 3DFACE
			// lettura facce 3Dface nel layer di esportazione
			ObjectId[] facesIdArray;
			// The entity type filter selects 3DFACE objects on the named layer; their ids fill
			// facesIdArray.
			AnpLayerMng.GetEntIdArrayFromLayer(csLayerName, "3DFACE", out facesIdArray);

			Program.ProgressBarChanged(AnpCustomResource.msgTrianglesInProgr, true, facesIdArray.Length);

			// conto triangoli
			DBObject oDbObj;
			int nCount = 0;
			foreach (ObjectId oid in facesIdArray) {
				nCount++;
				// Progress is updated every 1000 ids, counting every id read, including those that
				// are not faces.
				if (nCount % 1000 == 0)
					Program.ProgressBarChanged2(AnpCustomResource.msgTrianglesInProgr, false, nCount);

				AnpPromptMng.GetEntityById(oid, out oDbObj);
				// The as cast drops any object that is not a Face, so a failed lookup only skips
				// that id.
				Face face = oDbObj as Face;
				if (face != null) {
					cTriangles.Add(face);
				}
			}
			#endregion

			#region Legge PolymeshFace
			// lettura facce poli mesh nel layer di esportazione
			ObjectId[] PmshObjIdsArray;
			// This query returns both POLYLINE and 3DFACE ids; the PolyFaceMesh check below
			// discards the 3DFACEs and plain polylines, so faces already read above are not added
			// twice.
			AnpLayerMng.GetEntIdArrayFromLayer(csLayerName, "POLYLINE, 3DFACE", out PmshObjIdsArray);

			Program.ProgressBarChanged(AnpCustomResource.msgTrianglesInProgr, true, facesIdArray.Length);

			// conto triangoli
			nCount = 0;
			foreach (ObjectId oid in PmshObjIdsArray) {
				nCount++;
				if (nCount % 1000 == 0)
					Program.ProgressBarChanged2(AnpCustomResource.msgTrianglesInProgr, false, nCount);

				AnpPromptMng.GetEntityById(oid, out oDbObj);
				if (oDbObj is PolyFaceMesh) {
					PolyFaceMesh pmesh = oDbObj as PolyFaceMesh;
					DBObjectCollection exDbObjList = new DBObjectCollection();
					// Explode fills the collection with new objects that are not added to the
					// database; for a poly-face mesh these are Face entities, one per face record.
					pmesh.Explode(exDbObjList);

					// A mesh that explodes into nothing is skipped without stopping the loop.
					if (exDbObjList == null || exDbObjList.Count == 0)
						continue;

					foreach (DBObject facesOd in exDbObjList) {
						Face face = facesOd as Face;
						if (face != null) {
							cTriangles.Add(face);
						}
					}
				}
			}
			#endregion

			// Callers in this class test the list's Count rather than this return value.
			if (cTriangles.Count == 0)
				return false;

			return true;
		}
		/// <summary>
		/// Scrittura superfici nell'xml landxml 
		/// </summary>
		static void XmlSurfaceWriter(
			AnpLayer cLayer,
			List<Face> cFacesList,
			AnpRasterImage cImageBack,
			string csFileImageDetail,
			ref XmlTextWriter cXmlWriter,
			ref Point3d cPointRef,
			bool bMoveCoord
			)
		{
			// voxelTable maps a point's coordinate text to its 1-based id as text, so points equal
			// to two decimals share one id: 1.004 and 1.001 both become "1.00" and get the same
			// id.
			Hashtable voxelTable = new Hashtable();
			ArrayList faceArray = new ArrayList();

			// a fine file Face Table
			Program.ProgressBarChanged(AnpCustomResource.m_msgExpTrInProgr, true, cFacesList.Count);

			// scrittura Faces
			int nPerc2 = 0;
			foreach (Face entity in cFacesList) {
				nPerc2++;
				if (nPerc2 % 1000 == 0)
					Program.ProgressBarChanged2(AnpCustomResource.m_msgExpTrInProgr, false, nPerc2);

				List<Point3d> directPointsList;
				if (AnpPromptMng.GetPointsFromFace(entity, out directPointsList)) {
					string csFaceRow = "";

					// The first readable face point becomes the reference while it is still the
					// origin; it only changes the coordinates when bMoveCoord is true.
					if (cPointRef == Point3d.Origin)
						cPointRef = directPointsList[0];

					#region Point1
					double dx = directPointsList[0].X;
					double dy = directPointsList[0].Y;
					double dz = directPointsList[0].Z;
					if (bMoveCoord) {
						dx = directPointsList[0].X - cPointRef.X;
						dy = directPointsList[0].Y - cPointRef.Y;
						dz = directPointsList[0].Z - cPointRef.Z;
					}

					string csPoint1 = dx.ToString("f2") + " " + dy.ToString("f2") + " " + dz.ToString("f2");
					if (!voxelTable.Contains(csPoint1)) {
						// Ids are assigned as Count + 1, so the first three new points get 1, 2
						// and 3 in the order they are met.
						int nIndex = voxelTable.Count + 1;
						voxelTable.Add(csPoint1, nIndex.ToString());
					}
					// csFaceRow starts with the id of point 0; the next two blocks append points 2
					// and then 1, so points A, B, C give the row "idA idC idB" with the winding
					// reversed.
					csFaceRow = (string)voxelTable[csPoint1];
					#endregion

					#region Point3
					dx = directPointsList[2].X;
					dy = directPointsList[2].Y;
					dz = directPointsList[2].Z;
					if (bMoveCoord) {
						dx = directPointsList[2].X - cPointRef.X;
						dy = directPointsList[2].Y - cPointRef.Y;
						dz = directPointsList[2].Z - cPointRef.Z;
					}

					string csPoint2 = dx.ToString("f2") + " " + dy.ToString("f2") + " " + dz.ToString("f2");
					if (!voxelTable.Contains(csPoint2)) {
						int nIndex = voxelTable.Count + 1;
						voxelTable.Add(csPoint2, nIndex.ToString());
					}
					csFaceRow = csFaceRow + " " + (string)voxelTable[csPoint2];
					#endregion

					#region Point2
					dx = directPointsList[1].X;
					dy = directPointsList[1].Y;
					dz = directPointsList[1].Z;
					if (bMoveCoord) {
						dx = directPointsList[1].X - cPointRef.X;
						dy = directPointsList[1].Y - cPointRef.Y;
						dz = directPointsList[1].Z - cPointRef.Z;
					}

					string csPoint3 = dx.ToString("f2") + " " + dy.ToString("f2") + " " + dz.ToString("f2");
					if (!voxelTable.Contains(csPoint3)) {
						int nIndex = voxelTable.Count + 1;
						voxelTable.Add(csPoint3, nIndex.ToString());
					}
					csFaceRow = csFaceRow + " " + (string)voxelTable[csPoint3];
					#endregion

					// One face row is stored per readable face; faces whose points cannot be read
					// leave no row.
					faceArray.Add(csFaceRow);
				}
			}

			// Structure written: Surface (named after the layer) containing Definition with
			// surfType TIN, then Pnts and Faces inside Definition.
			cXmlWriter.WriteStartElement("Surface");
			cXmlWriter.WriteAttributeString("name", cLayer.Name);
			cXmlWriter.WriteAttributeString("Type", "SURFACE");
			cXmlWriter.WriteStartElement("Definition");
			cXmlWriter.WriteAttributeString("surfType", "TIN");
			// TextDetail is only written when the detail image file exists on disk.
			if (File.Exists(csFileImageDetail)) {
				cXmlWriter.WriteAttributeString("TextDetail", csFileImageDetail);
			}
			// With a background image its path, insertion point, angle and size are added as
			// attributes, formatted with the English culture.
			if (cImageBack != null) {
				cXmlWriter.WriteAttributeString("TextPath", cImageBack.Path);
				cXmlWriter.WriteAttributeString("TextOX", cImageBack.InsX.ToString(AnpCommon.CultureInfoEN));
				cXmlWriter.WriteAttributeString("TextOY", cImageBack.InsY.ToString(AnpCommon.CultureInfoEN));
				cXmlWriter.WriteAttributeString("TextAng", cImageBack.Angle.ToString(AnpCommon.CultureInfoEN));
				cXmlWriter.WriteAttributeString("TextSX", cImageBack.Width.ToString(AnpCommon.CultureInfoEN));
				cXmlWriter.WriteAttributeString("TextSY", cImageBack.Height.ToString(AnpCommon.CultureInfoEN));
			}

			// punti
			cXmlWriter.WriteStartElement("Pnts");
			// Hashtable key order is not insertion order, so each P element carries its id
			// attribute and readers must match faces to points by id rather than by position.
			foreach (string vCoord in voxelTable.Keys) {
				string nIndex = (string)voxelTable[vCoord];
				cXmlWriter.WriteStartElement("P");
				cXmlWriter.WriteAttributeString("id", nIndex);
				cXmlWriter.WriteString(vCoord);
				cXmlWriter.WriteEndElement();
			}
			cXmlWriter.WriteEndElement();

			// facce
			cXmlWriter.WriteStartElement("Faces");
			// Each F element holds the three ids of one face as space-separated text.
			foreach (string vCoord in faceArray) {
				cXmlWriter.WriteStartElement("F");
				cXmlWriter.WriteString(vCoord);
				cXmlWriter.WriteEndElement();
			}
			cXmlWriter.WriteEndElement();

			// The two closing calls end Definition and Surface; the caller ends the LandXML root.
			cXmlWriter.WriteEndElement();
			cXmlWriter.WriteEndElement();
		}
		#endregion
		#region Export .obj

		/// <summary>
		/// AutoCAD command ANEXPOBJ: asks for model, texture layer and target file, then writes OBJ
		/// or STL according to the chosen filter. Returns the chosen path, or an empty string when
		/// the user cancels any step.
		/// </summary>
		[CommandMethod("ANEXPOBJ")]
		public static string ExportObjFile()
		{
			List<AnpModel> modelsList;
			Program.AnpDocument.Database.LoadModelsFromDb(out modelsList);
			if (!modelsList.Any()) {
				if (!AnpModelMng.CreateModel())
					return string.Empty;
				Program.AnpDocument.Database.LoadModelsFromDb(out modelsList);
			}

			// finestra di dialogo di acquisizione delle info
			AnOneRenderExportDlg oDlg = new AnOneRenderExportDlg(modelsList);
			if (AcAp.ShowModalDialog(oDlg) == DialogResult.Cancel) {
				return string.Empty;
			}

			SaveFileDialog oSfDlg = new SaveFileDialog();
			oSfDlg.Filter = "File Obj (.obj)|*.obj|File STL (.stl)|*.stl"; // filtro di salvataggio
			oSfDlg.FileName = (Path.GetFileNameWithoutExtension(Program.AnpDocument.ActiveDocument.Name));
			if (oSfDlg.ShowDialog() == DialogResult.Cancel) {
				return string.Empty;
			}

			// Any filter index other than 1 goes to the STL branch.
			int type = oSfDlg.FilterIndex; // tipo file selezionato 1 = obj, 2 = stl

			AnpModel selModel = oDlg.ModelSel;
			// The texture layer selected in the dialog supplies the terrain layer name for the OBJ
			// writer.
			var textureLayer = oDlg.TexuturLayerSel;

			if (type == 1) {
				// Without a background image the texture path stays empty, and the OBJ writer then
				// clears the terrain layer name, so no texture is applied.
				string modelBackgroundPath = string.Empty;
				AnpRasterImage modelBackground = oDlg.ModelBackground;
				if (modelBackground != null)
					modelBackgroundPath = modelBackground.Path;

				string errorMsg;
				// The error text is not used here; the writer reports problems on the command line
				// or through its false result.
				ExportObjFile(oSfDlg.FileName, selModel, modelBackgroundPath, out errorMsg, textureLayer.Name);
			}
			else {
				ExportStlFile(oSfDlg.FileName, selModel);
			}

			// The path is returned whatever the writer's result, so ExportForOneRayRT launches the
			// renderer even after a failed write.
			return oSfDlg.FileName;
		}


		/// <summary>
		/// Esporta i triangoli del modello in un file stl.
		/// </summary>
		public static bool ExportStlFile(string csFilePath, AnpModel cModel)
		{
			try {
				// cancella il file se esiste
				if (File.Exists(csFilePath)) {
					File.Delete(csFilePath);
				}

				// lista dei layers di disegno
				List<AnpLayer> layerList = cModel.Layers;

				// progress bar di scansione dei layers
				AnpProgressBar apb = new AnpProgressBar(AnpCustomResource.m_ExpInOneRay, AnpCustomResource.m_ExpInOneRayInProgr, true, layerList.Count, layerList.Count);
				Program.AnpProgressBar = apb;
				apb.Show(Program.MainPalette);

				// Apertura del file di work
				StreamWriter cw = new StreamWriter(csFilePath);
				string csFileName = Path.GetFileNameWithoutExtension(csFilePath);
				// pointRef stays at the origin because StlSurfaceWriter never changes it, so with
				// bMoveCoord true the subtraction leaves coordinates unchanged.
				Point3d pointRef = Point3d.Origin;

				// indice punti
				int nPointNum = 0;
				int createdSurfaces = 0;

				// scrittura .stl
				cw.WriteLine("solid");
				foreach (AnpLayer cLayer in layerList) {
					// leggo le facce nel livello
					List<Face> facesList;
					GetTrianglesFromLayer(cLayer.Name, out facesList);

					if (facesList.Count != 0) {
						createdSurfaces++;
						// createdSurfaces counts layers that contributed faces; zero is what
						// triggers the no-triangles message below.
						StlSurfaceWriter(ref cw, cLayer, facesList, ref pointRef, ref nPointNum, true);
					}
				}
				cw.WriteLine("endsolid");

				cw.Flush();
				cw.Close();
				Program.AnpProgressBar.Close();

				if (createdSurfaces == 0) {
					MessageBox.Show(AnpCustomResource.msgNoTriangleFind);
					return false;
				}
			}
			catch (System.Exception ex) {
				// On failure the stack trace, not the message, is what the user sees.
				MessageBox.Show(ex.StackTrace);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Esportazione nel formato .obj di Mesh e Triangoli del modello.
		/// </summary>
		public static bool ExportObjFile
			(
			string csFilePath,
			AnpModel cModel,
			string csTexturePathName,
			out string csErrore,
			string csTerrainLayerName = "ANP_GOOGLE_EARTH_IMG",
			bool bUseGeoref = false,
			bool bYUp = false
			)
		{
			csErrore = string.Empty;

			// With no texture path the terrain name is cleared, so the later FindIndex only
			// matches a layer with an empty name.
			if (string.IsNullOrEmpty(csTexturePathName))
				csTerrainLayerName = string.Empty;

			try {
				// cancella il file se esiste
				if (File.Exists(csFilePath)) {
					File.Delete(csFilePath);
				}

				// lista dei layers di disegno
				List<AnpLayer> layerList = cModel.Layers;

				// progress bar di scansione dei layers
				AnpProgressBar apb = new AnpProgressBar(AnpCustomResource.m_ExpInOneRay, AnpCustomResource.m_ExpInOneRayInProgr, true, layerList.Count, layerList.Count);
				Program.AnpProgressBar = apb;
				apb.Show(Program.MainPalette);

				// lettura delle mesh
				List<AnpMeshObj> meshesList = new List<AnpMeshObj>();
				// Each layer contributes meshes from plain faces, from poly-face meshes and from
				// faces inside block references, all appended to the same list.
				foreach (var cLayer in layerList) {
					AnpMeshObj.ProcessFace(cLayer, bUseGeoref, ref meshesList);
					AnpMeshObj.ProcessPolyFace(cLayer, bUseGeoref, ref meshesList);
					AnpMeshObj.ProcessBlockFace(cLayer, bUseGeoref, ref meshesList);
				}


				// Aggiorno i colori
				foreach (var meshObj in meshesList) {
					Color col;
					// ColorIndex 256 is AutoCAD's ByLayer value, so such meshes take their layer's
					// color; any other index is read as an ACI color.
					if (meshObj.MeshColor.ColorIndex == 256) {
						col = AnpLayerMng.GetColor(meshObj.Layer.Name);
					}
					else {
						col = Color.FromColorIndex(ColorMethod.ByColor, (short)meshObj.MeshColor.ColorIndex);
					}
					meshObj.MeshColor.Color = col.ColorValue;
				}

				// non ci sono mesh
				if (meshesList == null || meshesList.Count <= 0) {
					csErrore = $"The model {cModel.Name} doesn't contain meshes";
					Program.AnpDocument.ActiveEditor.WriteMessage(csErrore);

					Program.AnpProgressBar.Close();
					return false;
				}
				// Without georeferencing every vertex is turned from Z-up to Y-up as (x, y, z)
				// becoming (x, z, -y): the point (1, 2, 3) becomes (1, 3, -2).
				if (!bUseGeoref) {

					// Ruoto dimensioni prima di calcolare l'origine
					// N.B Non devo però sovrascrivere i miei triangoli originali, quindi aggiungoi qui una lista di servizio. 
					// Questa lista serve solo per ricavare l'origine per il passaggio Zup => Yup
					// I triangoli poi saranno creati di nuova all'interno del metodo.
					List<Point3d> vertexServiceRotation = new List<Point3d>();
					foreach (var m in meshesList) {

						foreach (var f in m.Triangles) {
							var extService = f.GeometricExtents;
							vertexServiceRotation.Add(extService.MaxPoint);
							vertexServiceRotation.Add(extService.MinPoint);
						}
					}

					// calcolo baricentro
					Point3d csPointRef = AnpUtil.GetBaricentro(vertexServiceRotation); // baricentro

					List<Face> rotatedFaces = new List<Face>();

					//Ruoto anche le mesh
					foreach (var m in meshesList) {
						rotatedFaces = new List<Face>();
						foreach (var f in m.Triangles) {
							Face ff = null;
							Point3d v0 = new Point3d(f.GetVertexAt(0).X, f.GetVertexAt(0).Z, -f.GetVertexAt(0).Y);
							Point3d v1 = new Point3d(f.GetVertexAt(1).X, f.GetVertexAt(1).Z, -f.GetVertexAt(1).Y);
							Point3d v2 = new Point3d(f.GetVertexAt(2).X, f.GetVertexAt(2).Z, -f.GetVertexAt(2).Y);
							Point3d v3 = new Point3d(f.GetVertexAt(3).X, f.GetVertexAt(3).Z, -f.GetVertexAt(3).Y);

							// Each face becomes the triangle v0, v1, v2; a 3DFACE stored as a
							// triangle repeats v2 as v3, so the second triangle v0, v2, v3 is only
							// added when the fourth vertex differs.
							ff = new Face(v0, v1, v2, true, true, true, true);
							rotatedFaces.Add(ff);

							//Rendo la faccia quadra
							if (v3 != v2) {
								ff = new Face(v0, v2, v3, true, true, true, true);
								rotatedFaces.Add(ff);
							}
						}
						//Aggiorno la nuova lista di facce
						m.SetRange(rotatedFaces);
					}
				}

				//Se c'è il terreno
				int terrainIndex = meshesList.FindIndex(a => a.Layer.Name == csTerrainLayerName);

				//Indice punti obj
				var pointRef = Point3d.Origin;

				// The Assimp context is disposed at the end of the block, after all exports and
				// the re-import below.
				using (var assimpContext = new Assimp.AssimpContext()) {
					Scene scene = AnpObjManager.BuildScene("AN_ROOT_SCENE_NODE");
					foreach (var mesh in meshesList) {
						// The layer's colored name is set to the mesh's material name before the
						// mesh enters the scene.
						mesh.Layer.ColoredName = mesh.MaterialName;
						AnpObjManager.PutMeshInScene(scene, mesh, ref pointRef);
					}

// [DIAG] #1 — lista materiali con colori
AnpPromptMng.WriteMessage("\n[DIAG] Materiali in scena: " + scene.MaterialCount);
// Writes the material count and each material's diffuse color (R, G, B, A with three decimals) to
// the command line.
for (int dmi = 0; dmi < scene.MaterialCount; dmi++)
{
    var dm = scene.Materials[dmi];
    var dc = dm.ColorDiffuse;
    AnpPromptMng.WriteMessage(
        $"\n  [{dmi}] '{dm.Name}' → " +
        $"R={dc.R:F3} G={dc.G:F3} B={dc.B:F3} A={dc.A:F3}");
}

					// Export GLB
					var glbPath = Path.ChangeExtension(csFilePath, ".glb");
					if (File.Exists(glbPath)) File.Delete(glbPath);
					// A failed GLB write is only reported; the OBJ export carries on.
					bool glbOk = GlbWriter.Write(glbPath, scene);
					if (!glbOk) AnpPromptMng.WriteMessage("\n[EvroTec] GLB write failed");
					else AnpPromptMng.WriteMessage("\n[EvroTec] GLB OK: " + glbPath);

					//Texture sul terreno
					Assimp.Mesh terrainmesh = null;
					// The terrain material gets white diffuse and ambient so the image is not
					// tinted, black specular, and a diffuse texture slot mapped from UVs.
					if (terrainIndex > -1) {

						// cerco il materiale assegnato alla mesh terreno
						var terrainMat = scene.Materials[terrainIndex];
						terrainmesh = scene.Meshes[terrainIndex];

						// la immagino come TextureSlot di tipo diffuse
						var dataSlot = new Assimp.TextureSlot {
							FilePath = csTexturePathName,
							Mapping = Assimp.TextureMapping.FromUV,
							TextureType = Assimp.TextureType.Diffuse
						};

						// assegno il diffuse per la texture
						terrainMat.ColorDiffuse = new Assimp.Color4D(1, 1, 1, 1);
						terrainMat.ColorSpecular = new Assimp.Color4D(0, 0, 0, 1);
						terrainMat.ColorAmbient = new Assimp.Color4D(1, 1, 1, 1);

						// aggiungo lo slot di texture al materiale
						terrainMat.AddMaterialTexture(ref dataSlot,true);
					}


					// Scrivo il primo passaggio
					string csTmpFilePath = Path.Combine(Path.GetTempPath(), "AN_PASS_1.obj");

					//Cancello il file se esiste
					if (File.Exists(csTmpFilePath)) {
						File.Delete(csTmpFilePath);
					}

					// A failed Assimp export closes the bar and returns false before any target
					// file is written.
					if (!assimpContext.ExportFile(scene, csTmpFilePath, "obj")) {
						Program.AnpProgressBar.Close();
						return false;
					}

					//Scrivo il secondo passaggio
					string csTmpFilePath2 = Path.Combine(Path.GetTempPath(), "AN_PASS_2.obj");
					//Cancello il file se esiste
					if (File.Exists(csTmpFilePath2)) {
						File.Delete(csTmpFilePath2);
					}

					// Generate Uv
					int status = 0;
					try {
						// With a terrain layer, UVs are generated into pass 2 so its coordinates
						// can be patched; without one they go straight into the target. A non-zero
						// status is turned into an exception so that both failure kinds take the
						// fallback below.
						if ((status = AnpUtil.GenerateUV(csTmpFilePath, terrainIndex > -1 ? csTmpFilePath2 : csFilePath, 100)) != 0) {
							throw new System.Exception("Fail GenerateUV: "+status);
						}
					}
					catch (System.Exception) {
						// Fallback: terrain handling is dropped and pass 1, without generated UVs,
						// is copied over the target; File.Delete does not throw when the target is
						// absent.
						terrainIndex = -1;
						File.Delete(csFilePath); // cancella il vecchio obj
						File.Copy(csTmpFilePath, csFilePath); //rinomina quello generato
					}

					//Copio le coordinate generate dalla pass2 sulla mesh del terreno (terrainMesh)
					if (terrainIndex > -1) {
						// Pass 2 is re-imported and its terrain mesh, named "N_G_" plus the layer
						// name, gets its first UV channel replaced by the coordinates of the
						// in-memory terrain mesh before being exported over the target.
						var scene2 = assimpContext.ImportFile(csTmpFilePath2);
						var terrainMesh2 = scene2.Meshes.Where(m => m.Name == "N_G_" + csTerrainLayerName).FirstOrDefault();
						if (terrainMesh2 != null) {
							terrainMesh2.TextureCoordinateChannels[0].Clear();
							terrainMesh2.TextureCoordinateChannels[0].AddRange(terrainmesh.TextureCoordinateChannels[0]);
							if (!assimpContext.ExportFile(scene2, csFilePath, "obj")) {
								Program.AnpProgressBar.Close();
								return false;
							}
						}
						else {
							// If the terrain mesh is not found by name, pass 2 is copied to the
							// target unchanged.
							if (File.Exists(csFilePath)) {
								File.Delete(csFilePath); // cancella il vecchio obj
							}
							File.Copy(csTmpFilePath2, csFilePath); //rinomina quello generato
						}
					}
					else {

						//Creo un FBX per le offline
						if (!AnpUtil.ExportFbx(csFilePath)) {
							AnpPromptMng.WriteMessage("\nFailed to generate fbx from " + csFilePath);
						}
						Program.AnpProgressBar.Close();
						// status is non-zero after the fallback, so a status of 3 copies pass 1 to
						// the target and still returns false.
						return status == 0;
					}
				}

				Program.AnpProgressBar.Close();
			}
			catch (System.Exception ex) {
				// Any exception ends with its message in csErrore and false; the finally block
				// closes the bar on every path, including the returns inside the try.
				csErrore = ex.Message;
				return false;
			}
			finally {
				Program.AnpProgressBar.Close();
			}

			return true;
		}

		/// <summary>
		/// Ottiene i punti estremi di una scena
		/// </summary>
		/// <param name="cScene">IMPORTRESULT contenente il file importato</param>
		/// <param name="cMin">Punto di minimo assoluto, vertice inferiore sinistro</param>
		/// <param name="cMax">Punto di massimo assoluto, vertice sup destro</param>
		public static void GetBounding(Scene cScene, ref Assimp.Vector3D cMin, ref Assimp.Vector3D cMax)
		{

			var allVertices = cScene.Meshes.SelectMany(m => m.Vertices);


			double cMinx = allVertices.Min(p => p.X);
			double cMaxx = allVertices.Max(p => p.X);
			double cMiny = allVertices.Min(p => p.Y);
			double cMaxy = allVertices.Max(p => p.Y);
			double cMinz = allVertices.Min(p => p.Z);
			double cMaxz = allVertices.Max(p => p.Z);

			cMin = new Assimp.Vector3D((float)cMinx, (float)cMiny, (float)cMinz);
			cMax = new Assimp.Vector3D((float)cMaxx, (float)cMaxy, (float)cMaxz);
		}

		/// <summary>
		/// Scrittura superficidi un livello layer da ambiente AutoCAD all'interno un file stl
		/// </summary>
		private static void StlSurfaceWriter(
			ref StreamWriter cw,
			AnpLayer cLayer,
			List<Face> cFacesList,
			ref Point3d cPointRef,
			ref int nPointNum,
			bool bMoveCoord
			)
		{
			// Writes each readable face as an STL facet whose normal is (p2 - p0) × (p1 - p0),
			// normalized. The first face in the list decides orientation: if its normal has Z >= 0
			// all normals are kept, otherwise every normal is negated. For p0 (0,0,0), p1 (1,0,0),
			// p2 (0,1,0) the product is (0,0,-1), so all normals are flipped and this face gets
			// (0,0,1). If the first face cannot be read, every normal is flipped; vertices are
			// always written in order 0, 1, 2.
			Point3d dirPoint = new Point3d();

			// a fine file Face Table
			Program.ProgressBarChanged(AnpCustomResource.m_msgExpTrInProgr, true, cFacesList.Count);

			// scrittura Faces
			string csVRow = string.Empty;
			int nPerc2 = 0;

			// lettura delle Mesh
			int faceCount = cFacesList.Count();
			bool wellOriented = false;
			for (int index = 0; index < faceCount; index++) {
				Face entity = cFacesList[index];
				nPerc2++;
				if (nPerc2 % 1000 == 0)
					Program.ProgressBarChanged2(AnpCustomResource.m_msgExpTrInProgr, false, nPerc2);

				List<Point3d> directPointsList;
				if (AnpPromptMng.GetPointsFromFace(entity, out directPointsList)) {
					Vector3d normal = (directPointsList[2] - directPointsList[0]).CrossProduct(directPointsList[1] - directPointsList[0]);
					normal = normal.GetNormal();

					if (index == 0 && normal.Z >= 0) {
						wellOriented = true;
					}
					if (!wellOriented) {
						normal = -normal;
					}

					// Normals use the invariant culture's default number format, so they have no
					// fixed number of decimals.
					string csNormalPoint = "facet normal " + normal.X.ToString(CultureInfo.InvariantCulture) + " " + normal.Y.ToString(CultureInfo.InvariantCulture) + " " + normal.Z.ToString(CultureInfo.InvariantCulture);
					cw.WriteLine(csNormalPoint);
					cw.WriteLine("outer loop");


					for (int i = 0; i < 3; i++) {
						dirPoint = directPointsList[i];
						double dx = dirPoint.X;
						double dy = dirPoint.Y;
						double dz = dirPoint.Z;
						if (bMoveCoord) {
							dx = dirPoint.X - cPointRef.X;
							dy = dirPoint.Y - cPointRef.Y;
							dz = dirPoint.Z - cPointRef.Z;
						}
						// Coordinates use the invariant culture's default ToString, unlike the fixed
						// formats elsewhere.
						csVRow = "vertex " + dx.ToString(CultureInfo.InvariantCulture) + " " + dy.ToString(CultureInfo.InvariantCulture) + " " + dz.ToString(CultureInfo.InvariantCulture);
						cw.WriteLine(csVRow);
					}
					cw.WriteLine("endloop");
					cw.WriteLine("endfacet");
				}
			}
		}
		/// <summary>
		/// Scrittura materiali di un livello layer da ambiente AutoCAD all'interno un file obj
		/// </summary>
		public static AnpCommon.Status ObjMaterialWriter(ref StreamWriter cw, AnpMeshObj cMesh)
		{
			try {
				cw.WriteLine("newmtl " + cMesh.MaterialName);
				cw.WriteLine("Ns 96.078431");
				cw.WriteLine("Ka 1.000000 1.000000 1.000000");

				string csColor = cMesh.KdColor;
				cw.WriteLine(csColor);

				cw.WriteLine("Ks 0.000000 0.000000 0.000000");
				cw.WriteLine("Ke 0.000000 0.000000 0.000000");
				cw.WriteLine("Ni 1.000000");
				cw.WriteLine("d 1.000000");
				cw.WriteLine("illum 2");
				return AnpCommon.Status.Ok;
			}
			catch (System.Exception) {
				return AnpCommon.Status.Error;
			}
		}

		/// <summary>
		/// Scrittura superfici di un livello layer da ambiente AutoCAD all'interno un file obj
		/// </summary>
		public static void ObjSurfaceWriter(
			ref StreamWriter cw,
			AnpLayer cLayer,
			List<Face> cFacesList,
			ref Point3d cPointRef,
			ref int nPointNum,
			bool bMoveCoord, bool bExistTexture
			)
		{
			// vertexDictionary maps a vertex's coordinate text, with four decimals, to its OBJ id,
			// so points equal to four decimals share one vertex line.
			Dictionary<string, string> vertexDictionary = new Dictionary<string, string>();
			ArrayList faceArray = new ArrayList();
			HashSet<Point3d> uvPoints = new HashSet<Point3d>();

			Vector3d normal;
			Point3d dirPoint = new Point3d();

			// a fine file Face Table
			Program.ProgressBarChanged(AnpCustomResource.m_msgExpTrInProgr, true, cFacesList.Count);

			// scrittura Faces
			string csVRow = string.Empty;
			int nPerc2 = 0;
			int faceCount = cFacesList.Count();
			List<Vector3d> normalsList = new List<Vector3d>();
			bool wellOriented = false;
			for (int index = 0; index < faceCount; index++) {
				Face entity = cFacesList[index];
				nPerc2++;
				if (nPerc2 % 1000 == 0) {
					Program.ProgressBarChanged2(AnpCustomResource.m_msgExpTrInProgr, false, nPerc2);
				}

				List<Point3d> directPointsList;
				if (AnpPromptMng.GetPointsFromFace(entity, out directPointsList)) {

					normal = (directPointsList[2] - directPointsList[0]).CrossProduct(directPointsList[1] - directPointsList[0]);
					normal = normal.GetNormal();

					// Orientation is fixed by the face at index 0, as in StlSurfaceWriter: a Z >=
					// 0 normal keeps all normals and the 0, 2, 1 vertex order, otherwise normals
					// are negated and the order is 0, 1, 2.
					if (index == 0 && normal.Z >= 0) {
						wellOriented = true;
					}
					if (!wellOriented) {
						normal = -normal;
					}

					normalsList.Add(normal);
					string csFaceRow = "";

					if (cPointRef == Point3d.Origin)
						cPointRef = directPointsList[0];

					#region Point1
					dirPoint = directPointsList[0];
					double dx = dirPoint.X;
					double dy = dirPoint.Y;
					double dz = dirPoint.Z;
					if (bMoveCoord) {
						dx = dirPoint.X - cPointRef.X;
						dy = dirPoint.Y - cPointRef.Y;
						dz = dirPoint.Z - cPointRef.Z;
					}
					// uvPoints keeps raw, unshifted points in a HashSet, so repeated points enter
					// only once.
					uvPoints.Add(dirPoint);

					string csPoint1 = dx.ToString("f4") + " " + dy.ToString("f4") + " " + dz.ToString("f4");

					// FirstOrDefault returns a pair with a null Key when no key matches, which
					// marks the coordinate text as new; the lookup scans the whole dictionary.
					if (vertexDictionary.FirstOrDefault(fo => fo.Key == csPoint1).Key == null) {
						nPointNum++;
						vertexDictionary.Add(csPoint1, nPointNum.ToString());
					}
					var ind = vertexDictionary[csPoint1];

					// Each corner is written as vertex/texture/normal, with the texture index
					// equal to the vertex id.
					csFaceRow = ind + "/" + ind + "/" + normalsList.Count;
					#endregion

					#region Point3
					if (wellOriented) {
						dirPoint = directPointsList[1];
					}
					else {
						dirPoint = directPointsList[2];
					}

					dx = dirPoint.X;
					dy = dirPoint.Y;
					dz = dirPoint.Z;
					if (bMoveCoord) {
						dx = dirPoint.X - cPointRef.X;
						dy = dirPoint.Y - cPointRef.Y;
						dz = dirPoint.Z - cPointRef.Z;
					}
					uvPoints.Add(dirPoint);

					var csPoint2 = dx.ToString("f4") + " " + dy.ToString("f4") + " " + dz.ToString("f4");
					if (vertexDictionary.FirstOrDefault(fo => fo.Key == csPoint2).Key == null) {
						nPointNum++;
						vertexDictionary.Add(csPoint2, nPointNum.ToString());
					}
					#endregion

					#region Point2
					if (wellOriented) {
						dirPoint = directPointsList[2];
					}
					else {
						dirPoint = directPointsList[1];
					}

					dx = dirPoint.X;
					dy = dirPoint.Y;
					dz = dirPoint.Z;
					if (bMoveCoord) {
						dx = dirPoint.X - cPointRef.X;
						dy = dirPoint.Y - cPointRef.Y;
						dz = dirPoint.Z - cPointRef.Z;
					}
					uvPoints.Add(dirPoint);

					var csPoint3 = dx.ToString("f4") + " " + dy.ToString("f4") + " " + dz.ToString("f4");
					if (vertexDictionary.FirstOrDefault(fo => fo.Key == csPoint3).Key == null) {
						nPointNum++;
						vertexDictionary.Add(csPoint3, nPointNum.ToString());
					}

					ind = vertexDictionary[csPoint3];
					// The "Point2" block's id is appended before the "Point3" block's id, which
					// gives the orders 0, 2, 1 or 0, 1, 2 described above.
					csFaceRow = csFaceRow + " " + ind + "/" + ind + "/" + normalsList.Count;

					ind = vertexDictionary[csPoint2];
					csFaceRow = csFaceRow + " " + ind + "/" + ind + "/" + normalsList.Count;
					#endregion


					faceArray.Add(csFaceRow);
				}
			}

			// vertici
			cw.WriteLine("g " + cLayer.Name);
			foreach (var key in vertexDictionary.Keys) {
				cw.WriteLine("v " + key);
			}

			// Texture coordinates project the raw points onto XY, scaled to 0 to 1 over the
			// layer's extent; with no readable face the HashSet is empty and Min throws.
			double uvMinX = uvPoints.Min(p => p.X);
			double uvDiffX = uvPoints.Max(p => p.X) - uvMinX;
			double uvMinY = uvPoints.Min(p => p.Y);
			double uvDiffY = uvPoints.Max(p => p.Y) - uvMinY;

			// Without a texture the range is stretched to 0 to 10: on an X extent of 0 to 50, X =
			// 25 gives "0.50" with a texture and "5.00" without.
			double uvScaleFactor = bExistTexture ? 1 : 10;

			foreach (var p in uvPoints) {
				double uvIndX = (p.X - uvMinX) / uvDiffX * uvScaleFactor;
				double uvIndY = (p.Y - uvMinY) / uvDiffY * uvScaleFactor;
				cw.WriteLine("vt " + uvIndX.ToString("f2") + " " + uvIndY.ToString("f2"));
			}

			foreach (var n in normalsList) {
				cw.WriteLine("vn " + n.X.ToString("f2") + " " + n.Y.ToString("f2") + " " + n.Z.ToString("f2"));
			}

			// The group uses the layer's colored name as its material, which must match a newmtl
			// name written by ObjMaterialWriter.
			cw.WriteLine("usemtl " + cLayer.ColoredName);
			cw.WriteLine("s off");

			foreach (string cfa in faceArray) {
				cw.WriteLine("f " + cfa);
			}
		}

		/// <summary>
		/// Scrittura superfici di un livello layer da ambiente AutoCAD all'interno un file obj
		/// </summary>
		static void ObjSurfaceWriterArray(
			ref StreamWriter cw,
			AnpLayer cLayer,
			List<Face> cFacesList,
			ref Point3d cPointRef,
			ref int nPointNum,
			bool bMoveCoord,
			out Dictionary<string, string> cVertexList,
			out List<Point3d> cPointsList
			)
		{
			cVertexList = new Dictionary<string, string>();
			ArrayList faceArray = new ArrayList();
			cPointsList = new List<Point3d>();

			// a fine file Face Table
			Program.ProgressBarChanged(AnpCustomResource.m_msgExpTrInProgr, true, cFacesList.Count);

			// scrittura Faces
			int nPerc2 = 0;
			bool wellOriented = false;
			foreach (Face entity in cFacesList) {
				nPerc2++;
				if (nPerc2 % 1000 == 0)
					Program.ProgressBarChanged2(AnpCustomResource.m_msgExpTrInProgr, false, nPerc2);

				List<Point3d> directPointsList;
				if (AnpPromptMng.GetPointsFromFace(entity, out directPointsList)) {
					Vector3d normal = (directPointsList[2] - directPointsList[0]).CrossProduct(directPointsList[1] - directPointsList[0]);
					normal = normal.GetNormal();

					// nPerc2 counts every face, so orientation is only set when the very first
					// face is readable.
					if (nPerc2 == 1 && normal.Z >= 0) {
						wellOriented = true;
					}
					string csFaceRow = "";

					if (cPointRef == Point3d.Origin)
						cPointRef = directPointsList[0];

					#region Point1
					double dx = directPointsList[0].X;
					double dy = directPointsList[0].Y;
					double dz = directPointsList[0].Z;
					if (bMoveCoord) {
						dx = directPointsList[0].X - cPointRef.X;
						dy = directPointsList[0].Y - cPointRef.Y;
						dz = directPointsList[0].Z - cPointRef.Z;
					}
					// cPointsList removes repeated raw points with List.Contains, a linear scan
					// for each point.
					if (!cPointsList.Contains(directPointsList[0])) {
						cPointsList.Add(directPointsList[0]);
					}

					string csPoint = dx.ToString("f4") + " " + dy.ToString("f4") + " " + dz.ToString("f4");

					if (!cVertexList.ContainsKey(csPoint)) {
						nPointNum++;
						cVertexList.Add(csPoint, nPointNum.ToString());
					}
					// Corners are written as vertex/texture/ with an empty normal slot, since this
					// writer emits no vn lines.
					csFaceRow = cVertexList[csPoint] + "/" + cVertexList[csPoint] + "/";
					#endregion

					#region Point2
					Point3d pp;
					if (wellOriented) {
						pp = directPointsList[2];
					}
					else {
						pp = directPointsList[1];
					}
					dx = pp.X;
					dy = pp.Y;
					dz = pp.Z;

					if (bMoveCoord) {
						dx = pp.X - cPointRef.X;
						dy = pp.Y - cPointRef.Y;
						dz = pp.Z - cPointRef.Z;
					}
					if (!cPointsList.Contains(pp)) {
						cPointsList.Add(pp);
					}

					csPoint = dx.ToString("f4") + " " + dy.ToString("f4") + " " + dz.ToString("f4");
					if (!cVertexList.ContainsKey(csPoint)) {
						nPointNum++;
						cVertexList.Add(csPoint, nPointNum.ToString());
					}
					csFaceRow = csFaceRow + " " + cVertexList[csPoint] + "/" + cVertexList[csPoint] + "/";
					#endregion

					#region Point3
					if (wellOriented) {
						pp = directPointsList[1];
					}
					else {
						pp = directPointsList[2];
					}
					dx = pp.X;
					dy = pp.Y;
					dz = pp.Z;

					if (bMoveCoord) {
						dx = pp.X - cPointRef.X;
						dy = pp.Y - cPointRef.Y;
						dz = pp.Z - cPointRef.Z;
					}
					if (!cPointsList.Contains(pp)) {
						cPointsList.Add(pp);
					}

					csPoint = dx.ToString("f4") + " " + dy.ToString("f4") + " " + dz.ToString("f4");
					if (!cVertexList.ContainsKey(csPoint)) {
						nPointNum++;
						cVertexList.Add(csPoint, nPointNum.ToString());
					}
					csFaceRow = csFaceRow + " " + cVertexList[csPoint] + "/" + cVertexList[csPoint] + "/";
					#endregion

					faceArray.Add(csFaceRow);
				}
			}

			// vertici
			cw.WriteLine("g " + cLayer.Name);
			foreach (string vCoord in cVertexList.Keys) {
				cw.WriteLine("v " + vCoord.ToString());
			}

			double uvMinX = cPointsList.Min(p => p.X);
			double uvDiffX = cPointsList.Max(p => p.X) - uvMinX;
			double uvMinY = cPointsList.Min(p => p.Y);
			double uvDiffY = cPointsList.Max(p => p.Y) - uvMinY;

			foreach (var p in cPointsList) {
				// Texture coordinates are always stretched to 0 to 10 over the points' XY extent,
				// like ObjSurfaceWriter without a texture.
				double uvIndX = (p.X - uvMinX) / uvDiffX * 10;
				double uvIndY = (p.Y - uvMinY) / uvDiffY * 10;
				cw.WriteLine("vt " + (uvIndX).ToString("f2") + " " + (uvIndY).ToString("f2"));
			}

			cw.WriteLine("s off");
			foreach (string cfa in faceArray) {
				cw.WriteLine("f " + cfa);
			}
		}
		#endregion
	}
}
