/*
 * Computes the area of each triangular 3D face taken from a layer or a model, can label each
 * triangle in the drawing, and passes a per-triangle table and the total to an external report
 * program through two XML files and a template. The same partial class also builds corridor
 * surfaces for a profile: it collects projected border polylines, points and constraint lines from
 * the profile's groups, triangulates them per border, saves the result into a model and stores
 * group, model and surface handles as xdata on the profile. Other helpers move a model's faces
 * onto a new layer, turn section and projection polylines into point groups, compute height
 * differences against a section polyline, and draw projected section borders and points into
 * profile groups that are created once and then extended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using ZenriTra.Properties;
using Autodesk.AutoCAD.Interop;
using AcIntComOLD = Autodesk.AutoCAD.Interop.Common;


namespace ZenriTra
{
    internal partial class AnpSurfacesMng
    {
        /// <summary>
        /// Calcola la superficie di ogni triangolo di una ModelFace del Modello
        /// </summary>
        /// <param name="csLayerToProcess">layer su cui cercare il modello</param>
        public static void  CalculateTrianglesSurface(string csLayerToProcess)
        {
        
            // Any exception in the body is caught here, rolled back and shown as a message, so the
            // caller never sees it.
            try
            {
            List<AnpEntity>    cFacesList;
                // If the faces cannot be read, the method returns without any message; an empty
                // but valid list is reported below.
                if (!AnpModelMng.GetFaces3DFromLayer(csLayerToProcess, out cFacesList))
                    return;
                // se lista vuota
                if (cFacesList.Count == 0)
                {
                    MessageBox.Show(AnpCustomResource.msgNoModelValidSurface + csLayerToProcess);
                    return;
                }

                // Columns are added by caption only, so all three hold strings: triangle name,
                // formatted area and formatted running total.
                DataSet cANDataset = new DataSet();
                DataTable cANTable = new DataTable("@Table1$");
                cANTable.Columns.Add(AnpCustomResource.lblName);
                cANTable.Columns.Add(AnpCustomResource.lblArea);
                cANTable.Columns.Add(AnpCustomResource.lblAreaTot);
                cANDataset.Tables.Add(cANTable);

                // The transaction opened here is closed on every exit: stopped on Cancel or at the
                // end of the loop, rolled back in the catch.
                AnpTransactionMng.StartTransaction();

                string csTextLayer = "ANP_AREA_SUR_TEXT";
                ObjectId nLayerTestId;
                // The label layer is created (color index 1) and cleared before the user is asked,
                // so this step takes effect even if the user then picks No.
                AnpLayerMng.CreateLayerTr(csTextLayer, 1, out nLayerTestId);
                AnpLayerMng.ClearTr(csTextLayer, true);

                // Yes computes and draws labels, No only computes the table and report, Cancel
                // stops the transaction and returns.
                DialogResult cDlgResult = System.Windows.Forms.MessageBox.Show(AnpCustomResource.msgDrawSurfaceText, "Analist", System.Windows.Forms.MessageBoxButtons.YesNoCancel);
                if (cDlgResult == DialogResult.Cancel)
                {
                    AnpTransactionMng.StopTransaction();
                    return;
                }

                bool bDrawSurface = false;
                if (cDlgResult == DialogResult.Yes)
                    bDrawSurface = true;

                double dTotalArea = 0;
                int nIdx = 1;

                // Calcolo l'area di ogni triangolo
                foreach (AnpEntity cFace in cFacesList)
                {
                    // Triangles of 0.01 or less are skipped before the index is used, so names
                    // stay consecutive over kept triangles and skipped ones add nothing to the
                    // total.
                    double dAreaTriangolo = cFace.GetAreaTriangolo();
                    if (dAreaTriangolo <= (0.01))
                        // I triangoli troppo piccoli hanno nessun valore reale
                        // ma vanno eliminati perchè provocano errori nell'addTable
                        // per concavità del bordo
                        continue;

                    dTotalArea += dAreaTriangolo;
                    // Only the first three points are used, so each face is treated as a triangle
                    // and needs at least three points.
                    Point3d cBaricentro = AnpUtil.GetBaricentro(cFace.Points[0], cFace.Points[1], cFace.Points[2]);
                    // The area is rounded to 3 decimals and then formatted with the digit count
                    // from settings, e.g. 12.34567 with 2 digits gives 12.346 and then "12.35";
                    // with 4 digits it gives "12.3460". Group separators follow the current
                    // culture.
                    string csText = Math.Round(dAreaTriangolo, 3).ToString("n" + Settings.Default.g_nNumCifre.ToString());
                    if (bDrawSurface)
                    {
                        // The area label is placed 0.3 below the barycenter and the triangle name
                        // on it, both 0.25 high, so the two texts do not overlap.
                        Point3d cPointText = new Point3d(cBaricentro.X, cBaricentro.Y - 0.3, cBaricentro.Z);
                        AnpPromptMng.DrawTextTr(csText, cPointText, 0.25, csTextLayer, 0);
                        AnpPromptMng.DrawTextTr("Tr" + nIdx.ToString(), cBaricentro, 0.25, csTextLayer, 0);
                    }

                    DataRow cANRow = cANTable.NewRow();
                    cANRow[0] = "Tr" + nIdx.ToString();
                    cANRow[1] = csText;
                    // The third column holds the running total up to this row, e.g. areas 2.5 and
                    // 1.25 give totals 2.5 then 3.75.
                    cANRow[2] = Math.Round(dTotalArea, 3).ToString("n" + Settings.Default.g_nNumCifre.ToString());

                    cANTable.Rows.Add(cANRow);
                    nIdx += 1;
                }

                // The transaction is closed before the editor message and the report, so the
                // report step runs outside it.
                AnpTransactionMng.StopTransaction();

                // The editor total is rounded to 3 decimals only, not formatted with the settings
                // digit count used in the table.
                AnpPromptMng.EditorWriteMessage(AnpCustomResource.lblAreaTotale + Math.Round(dTotalArea, 3) + "\n");

                DoPrintReport(cANDataset, dTotalArea);
            }
            catch (System.Exception ex)
            {
                // Rollback is also reached when the failure happened before the transaction was
                // started.
                AnpTransactionMng.RollbackTransaction();
                AnpPromptMng.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// Writes the dataset and the total to XML files in a local folder, then launches the
        /// external program with the template path; it returns early, without launching, when
        /// either the program or the template is missing.
        /// </summary>
        private static void DoPrintReport(DataSet cDS, double dArea)
        {
            string csANTextWordPath = "";
            // Outside the OEM application the Acad-specific program path is used; inside the OEM
            // application the plain path is used.
            if (!Program.AnpDocument.IsAutocadOEMApplication)
            {
                csANTextWordPath = AnpCommon.ANTextWordPathAcad;

            }
            else
            {
                csANTextWordPath = AnpCommon.ANTextWordPath;
            }

	        if (!File.Exists(csANTextWordPath))
	        {
		        MessageBox.Show(AnpCustomResource.msgANWordNotFind);
		        return;
	        }

            // The folder is created on demand; both XML files in it are overwritten on every run.
            if (!System.IO.Directory.Exists(AnpCommon.LocalFolderPath + "\\BeldaLio"))
            {
                System.IO.Directory.CreateDirectory(AnpCommon.LocalFolderPath + "\\BeldaLio");
            }
            // The table rows, including their formatted strings, are written as the dataset's XML.
            cDS.WriteXml(AnpCommon.LocalFolderPath + "\\BeldaLio\\Tables.xml");

            // Istanzia un DOM document object.
            XmlDocument cXmlDoc = new XmlDocument();

            // Create the XML document declaratio   
            XmlDeclaration cXmlDec = cXmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);

            // Create the root element  
            XmlElement cXmlRoot = cXmlDoc.CreateElement("ANLSXML");
            // The declaration is inserted while the document still has no root element, so it ends
            // up first and the root is appended after it.
            cXmlDoc.InsertBefore(cXmlDec, cXmlDoc.DocumentElement);
            cXmlDoc.AppendChild(cXmlRoot);

            // Create the 'NAME' element and add it under the root   
            XmlElement cXmlCount = cXmlDoc.CreateElement("NAME");
            // The root holds one NAME element whose value attribute is the "@Totale$" key and
            // whose text is the formatted total.
            cXmlCount.SetAttribute("value", "@Totale$");
            cXmlRoot.AppendChild(cXmlCount);

            // Add a text node to the 'NAME' element - the value  
            XmlText cXmlCountText = cXmlDoc.CreateTextNode(
                Math.Round(dArea, 3).ToString("n" + Settings.Default.g_nNumCifre.ToString()));
            // The total text uses the same rounding and digit-count format as the table cells.
            cXmlCount.AppendChild(cXmlCountText);

            //Salvo il file XML
            string csValuesXMLPath = AnpCommon.LocalFolderPath + "\\BeldaLio\\values.xml";
            // values.xml is saved before the template check, so both XML files exist even when the
            // program is not launched.
            cXmlDoc.Save(csValuesXMLPath);
            // Pending Windows Forms messages are processed before the template check and the
            // launch.
            System.Windows.Forms.Application.DoEvents();

            string csDoc = AnpCommon.TemplateSuperficiTr;
            if (!File.Exists(csDoc))
            {
                System.Windows.Forms.MessageBox.Show("The file doesn't exist " + csDoc);
                return;
            }


            ProcessStartInfo cPsi = new ProcessStartInfo();
            cPsi.FileName = csANTextWordPath;
            // The template path is quoted so that a path with spaces reaches the program as one
            // argument.
            cPsi.Arguments = "\"" + csDoc + "\"";
            // The using block only releases the Process object; the method does not wait for the
            // launched program to exit.
            using (Process pRun = System.Diagnostics.Process.Start(cPsi))
	        {
	        }
        }



        /// <summary>
        /// Calcola la superficie di ogni triangolo di una ModelFace del Modello
        /// </summary>
        /// <param name="cModelSel">Modello dal quale prendere le facce</param>
        public static void  CalculateTrianglesSurface(AnpModel cModelSel)
        {
            // Unlike the layer overload, the result of GetFaces3DFromModel is not checked, and
            // exceptions are rethrown after rollback instead of being shown.
            List<AnpEntity> cFacesList;
            AnpModelMng.GetFaces3DFromModel(cModelSel, out cFacesList);

            // se lista vuota
            if (cFacesList.Count == 0)
            {
                MessageBox.Show (AnpCustomResource.msgNoModelValidSurface + cModelSel.Name);
                return;
            }


            // The dataset is built before the transaction starts, so nothing here needs rollback
            // if it fails.
            DataSet cANDataset = new DataSet();
            DataTable cANTable = new DataTable("@Table1$");
            cANTable.Columns.Add(AnpCustomResource.lblName);
            cANTable.Columns.Add(AnpCustomResource.lblArea);
            cANTable.Columns.Add(AnpCustomResource.lblAreaTot);
            cANDataset.Tables.Add(cANTable);

            double dTotalArea = 0;
            // The transaction starts before the try, so the catch always has an open transaction
            // to roll back.
            AnpTransactionMng.StartTransaction();
            try
            {

            // The same label layer as the layer-based overload is created and cleared, so labels
            // from either overload are removed by the next run.
            string csTextLayer = "ANP_AREA_SUR_TEXT";
            ObjectId nLayerTestId;
            AnpLayerMng.CreateLayerTr(csTextLayer, 1, out nLayerTestId);
            AnpLayerMng.ClearTr(csTextLayer, true);

            
            // Only Cancel is tested: both Yes and No go on and draw labels.
            if (MessageBox.Show(AnpCustomResource.msgDrawSurfaceText, "Analist", MessageBoxButtons.YesNoCancel) == DialogResult.Cancel)
            {
                AnpTransactionMng.StopTransaction();
                return;
            }

            int nIdx = 1;

            // Calcolo l'area di ogni triangolo
            foreach (AnpEntity cFace in cFacesList)
            {
                double dAreaTriangolo = cFace.GetAreaTriangolo();
                // The same 0.01 threshold as the layer overload drops tiny triangles from the
                // total, the table and the numbering.
                if (dAreaTriangolo <= (0.01))
                    // I triangoli troppo piccoli hanno nessun valore reale
                    // ma vanno eliminati perchè provocano errori nell'addTable
                    // per concavità del bordo
                    continue;

                dTotalArea += dAreaTriangolo;
                Point3d cBaricentro = AnpUtil.GetBaricentro(cFace.Points[0], cFace.Points[1], cFace.Points[2]);
                string csText = Math.Round(dAreaTriangolo, 3).ToString("n" + Settings.Default.g_nNumCifre.ToString());
                // Labels here are larger (height 0.7) and the area text sits 0.9 below the
                // barycenter.
                Point3d cPointText = new Point3d(cBaricentro.X, cBaricentro.Y - 0.9, cBaricentro.Z);
                AnpPromptMng.DrawTextTransaction(csText, cPointText, 0.7, 0, csTextLayer);
                AnpPromptMng.DrawTextTransaction("Tr" + nIdx.ToString(), cBaricentro, 0.7, 0, csTextLayer);

                DataRow cANRow = cANTable.NewRow();
                cANRow[0] = "Tr" + nIdx.ToString();
                cANRow[1] = csText;
                cANRow[2] = Math.Round(dTotalArea, 3).ToString("n" + Settings.Default.g_nNumCifre.ToString());

                cANTable.Rows.Add(cANRow);
                nIdx += 1;
            }

            AnpTransactionMng.StopTransaction();
            }
            catch
            {
                AnpTransactionMng.RollbackTransaction();
                throw;
            }

            // dTotalArea is declared outside the try so the total is still available here; this
            // message and the report run after the transaction and outside the catch.
            AnpPromptMng.EditorWriteMessage(AnpCustomResource.lblAreaTotale + Math.Round(dTotalArea, 3) + "\n");

            DoPrintReport(cANDataset, dTotalArea);
        }

        /// <summary>
        /// Builds the final-state corridor surface of a profile from its four stored groups:
        /// projected borders, projected points, intersection points and constraint lines. Each
        /// border gets its own triangulation and saved surface; without borders a single unbounded
        /// triangulation is made. All produced entities go into one corridor group, and its handle
        /// and the master surface handle are stored as xdata on the profile.
        /// </summary>
        public void DrawSurfProjSectToSect(AnpProfile cProfile)
        {
            Group cBordoGroup;
            AnpGroupMng.GetGroup(cProfile.BordoProjGroupId, out cBordoGroup);
            Group cPointsProjGroup; 
            AnpGroupMng.GetGroup(cProfile.PointsProjGroupId, out cPointsProjGroup);
            Group cPointsIntersGroup;
            AnpGroupMng.GetGroup(cProfile.PointsIntersGroupId, out cPointsIntersGroup);
            Group cFutureLinesGroup;
            AnpGroupMng.GetGroup(cProfile.FutureLinesGroupId, out cFutureLinesGroup);

            List<ObjectId> cBordoIdsList;
            // Each polyline in the border group that yields at least one point becomes an OUT
            // border carrying its 3D vertex list.
            AnpGroupMng.GetGroupEnties(cBordoGroup, out cBordoIdsList);
            List<AnpBorder> cBordersList = new List<AnpBorder>();
            foreach (ObjectId nId in cBordoIdsList)
            {
                List<Point3d> cPointsList = AnpPolylineMng.GetPoints3DFromPolyline(nId);
                if (cPointsList.Count > 0)
                {
                    AnpBorder cBorder = new AnpBorder("", nId, AnpBorderType.OUT, false, "");
                    cBorder.PointsList = cPointsList;
                    cBordersList.Add(cBorder);
                }
            }

            List<ObjectId> cTriPointObjIds;
            AnpGroupMng.GetGroupEnties(cPointsProjGroup, out cTriPointObjIds);

            List<ObjectId> cPoiintInterObjIds;
            AnpGroupMng.GetGroupEnties(cPointsIntersGroup, out cPoiintInterObjIds);
            // Projected and intersection points are merged into one id list, so both sets feed the
            // same triangulation.
            cTriPointObjIds.AddRange(cPoiintInterObjIds);

            List<Point3d> cTriPointsList = new List<Point3d>();
            foreach (ObjectId nObjId in cTriPointObjIds)
            {
                DBObject cDBObj;
                AnpPromptMng.GetEntityById(nObjId, out cDBObj);
                // Only DBPoint objects give positions; other entities in the groups are ignored.
                if (cDBObj is DBPoint)
                {
                    cTriPointsList.Add(((DBPoint)cDBObj).Position);
                }
            }

            List<ObjectId> cFutureLinesObjIds;
            AnpGroupMng.GetGroupEnties(cFutureLinesGroup, out cFutureLinesObjIds);
            List<AnpLine> cLineList = new List<AnpLine>();
            foreach (ObjectId nObjId in cFutureLinesObjIds)
            {
                DBObject cDBObj;
                AnpPromptMng.GetEntityById(nObjId, out cDBObj);
                // Only Line objects of the constraint-line group are kept, as start and end pairs.
                if (cDBObj is Line)
                {
                    Line cLine = cDBObj as Line;
                    cLineList.Add(new AnpLine(cLine.StartPoint, cLine.EndPoint));
                }
            }

            AnpTerrainMng cTerrainMng = new AnpTerrainMng();
            // The corridor layer name is the common prefix plus the upper-cased profile name.
            string csLayerCorridorName = AnpCommon.LayerCorridor + "_" + cProfile.Name.ToUpper();
            ObjectId cLyrSurfId;
            AnpLayerMng.Create(csLayerCorridorName, true, null, false, out cLyrSurfId);

            string csModelName = AnpCustomResource.msgSupStatoFin + cProfile.Name;
            long nModelHandle;
            // The model is created or updated before triangulation, so its handle can be passed to
            // each SaveSurface call.
            CreateModelProj(cProfile, csModelName, csLayerCorridorName, cLyrSurfId, out nModelHandle);


            List<AcIntComOLD.AcadEntity> cEntitiesList = new List<AcIntComOLD.AcadEntity>();
            // cInterBorders stays empty and is passed to every Triangulate and SaveSurface call.
            List<AnpBorder> cInterBorders = new List<AnpBorder>();


            // non abbiamo history che dobbiamo recuperare, quindi
            // recuperiamo solo il riferimento alla superficie generale già posto nella prima opzione dei corridoi con materiali
            ObjectId nMasterId = cProfile.CorridorId;

            if (cBordersList.Count > 0)
            {
                int nSurfIdx = 1;
                // A single border uses index -1 and unsuffixed names; with several borders indexes
                // start at 1, e.g. three borders give suffixes _1, _2 and _3.
                if (cBordersList.Count == 1)
                    nSurfIdx = -1; // serve per compatibilità con caso con multibordo 

                foreach (AnpBorder cPrgBorder in cBordersList)
                {
                    List<Point3d> cBordoPList = cPrgBorder.PointsList;
                    List<AnpLine> cLineBList = new List<AnpLine>();
                    // The border's own segments are combined with all constraint lines, so every
                    // border's triangulation receives the full set of constraint lines.
                    AnpPolylineMng.GetLinesFromPolyline(cBordoPList, true, out cLineBList);
                    cLineBList.AddRange(cLineList);

                    string csModelNameW = csModelName;
                    string csLayerCorridorNameW = csLayerCorridorName;
                    if (cBordersList.Count > 1)
                    {
                        csModelNameW = csModelNameW + "_" + nSurfIdx.ToString();
                        csLayerCorridorNameW = csLayerCorridorNameW + "_" + nSurfIdx.ToString();
                    }

                    // A fresh entity list per border keeps each saved surface limited to its own
                    // triangles, while the shared list collects them all for the group.
                    List<AcIntComOLD.AcadEntity> cEntitiesListW = new List<AcIntComOLD.AcadEntity>();
                    cTerrainMng.Triangulate(csLayerCorridorNameW, (short)1, cTriPointsList, cLineBList, cBordoPList, false,
                        cInterBorders, 250, true, ref cEntitiesListW, true, false, false);
                    cEntitiesList.AddRange(cEntitiesListW);

                    cTerrainMng.SaveSurface(ref nMasterId, csModelNameW, nSurfIdx, csLayerCorridorNameW, cEntitiesListW, nModelHandle,
                                                (short)1,
                                                "",
                                                80, false, false, cPrgBorder, cInterBorders, true, false, true);

                    nSurfIdx += 1;
                }
            }
            else
            {
                // With no borders the shared entity list is filled directly and no border is
                // passed to Triangulate or SaveSurface.
                cTerrainMng.Triangulate(csLayerCorridorName, (short)1, cTriPointsList, cLineList, null, false,
                    cInterBorders, 250, true, ref cEntitiesList, true, false, false);

                cTerrainMng.SaveSurface(ref nMasterId, csModelName, -1, csLayerCorridorName, cEntitiesList, nModelHandle,
                        (short)1,
                        "",
                        80, false, false, null, cInterBorders, true, false, true);
            }


            // One group holds the entities of every border's surface; its handle is stored under
            // ANP_PROFILE_CORRIDORGPID.
            AcIntComOLD.AcadGroup cCorridorGroup = AnpGroupMng.CreateGroup(cProfile.GroupName + "_CORRIDOR", cEntitiesList);

            long nHCorridorGroup;
            AnpPromptMng.GetHandleByObjectId(cCorridorGroup.ObjectID, out nHCorridorGroup);

            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_CORRIDORGPID", nHCorridorGroup.ToString());

            long nCorridorHandle;
            AnpPromptMng.GetHandleByObjectId(nMasterId, out nCorridorHandle);
            // The handle of the master surface id, as left by the last SaveSurface call, is stored
            // under ANP_PROFILE_CORRIDORID.
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_CORRIDORID", nCorridorHandle.ToString());
        }

        // se provo a usare AnpModelMng.SaveModel per la principale mi dà sempre errore sul ModelName, quindi lo salvo direttamente qui
        private void CreateModelProj(AnpProfile cProfile, string csModelName, string csLayer, ObjectId cLyrSurfId, out long nModelHandle)
        {
            // Creates the four profile-suffixed layers, adds them with the surface layer to the
            // model's layer list, then creates a new model or saves over the profile's existing
            // one, and stores the model handle as xdata.
            ObjectId cBlayerId, cPlayerId, cPointIdLayId, cSectWprjLayId;
            
            string csLayerIntersPoints = AnpCommon.LayerBordoProg + "_" + cProfile.Name.ToUpper();
            string csLayerSectOutPoints = AnpCommon.LayerCorridorPunti + "_" + cProfile.Name.ToUpper();
            string csLayerIntersVincoli = AnpCommon.LayerCorridorVincoli + "_" + cProfile.Name.ToUpper();
            string csLayerPointsIntersName = AnpCommon.LayerPointsIntersez + "_" + cProfile.Name.ToUpper();
            
            AnpLayerMng.Create(csLayerIntersPoints, true, null, false, out cPlayerId);
            AnpLayerMng.Create(csLayerSectOutPoints, true, null, false, out cBlayerId);
            AnpLayerMng.Create(csLayerIntersVincoli, true, null, false, out cSectWprjLayId);
            AnpLayerMng.Create(csLayerPointsIntersName, true, null, false, out cPointIdLayId);

            List<AnpLayer> cLayersList = new List<AnpLayer>();
            cLayersList.Add(new AnpLayer(csLayerIntersPoints, cPlayerId));
            cLayersList.Add(new AnpLayer(csLayerSectOutPoints, cBlayerId));
            cLayersList.Add(new AnpLayer(csLayerIntersVincoli, cSectWprjLayId));
            cLayersList.Add(new AnpLayer(csLayerPointsIntersName, cPointIdLayId));
            cLayersList.Add(new AnpLayer(csLayer, cLyrSurfId));

            nModelHandle = 0;
            // A missing or erased corridor model triggers creation; otherwise the existing model
            // is saved in place and its handle is read back from its id.
            if (cProfile.CorridorModelId.IsNull || cProfile.CorridorModelId.IsErased)
            {
                    AnpModelMng.CreateModel(csModelName, cLayersList, out nModelHandle);
            }
            else
            {
                AnpModelMng.SaveModel(csModelName, cLayersList, cProfile.CorridorModelId, true);
                AnpPromptMng.GetHandleByObjectId(cProfile.CorridorModelId, out nModelHandle);

            }
                

            // The handle is written on both paths, so the profile always points at the model just
            // created or updated.
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_CORRIDORMODELID", nModelHandle.ToString());
        }



        public long ImportSurfaceFromModel(string csLayerName, short nColorIndex, AnpModel cModel, ref List<AcIntComOLD.AcadEntity> cEntitiesList)
        {
            // The document is locked for the whole import because layers and entities are changed
            // from this code.
            Autodesk.AutoCAD.ApplicationServices.Document cDoc = Program.AnpDocument.ActiveDocument;
            using (cDoc.LockDocument())
            {

                List<AnpLayer> cLayersList = cModel.Layers;
                ObjectId cSurfaceModelLayId;
                // il layer contenente materiale intersezione aperto normale per non interferire colle le entita dell'anteprima poste in questo layer
                AnpLayerMng.Create(csLayerName, true, null, false, out cSurfaceModelLayId);
                // The target layer is modified after creation to carry the requested color index.
                AnpLayerMng.Modify(csLayerName, false, false, Color.FromColorIndex(ColorMethod.ByLayer, nColorIndex), false);
                Autodesk.AutoCAD.DatabaseServices.Database cDb = cDoc.Database;

                // Target layers are read from the model before the new layer is added, so only
                // faces already in the model are collected.
                HashSet<string> cTargetLayers = AnpModel.GetTargetLayers(cModel.Layers);
                HashSet<Type> cSelTypes = new HashSet<Type> { typeof(Face) };
                List<DBObject> cModelEntitiesList = AnpLayerMng.GetEntitiesByTypeAndLayer(cTargetLayers, cSelTypes);

                // Every Face found is moved onto the new layer in one transaction; on an exception
                // the message is written and the transaction is disposed without Commit, so none
                // of the moves are kept.
                using (Autodesk.AutoCAD.DatabaseServices.Transaction cTr = cDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        foreach (DBObject cObj in cModelEntitiesList)
                        {
                            Entity cE = cTr.GetObject(cObj.ObjectId, OpenMode.ForWrite) as Entity;
                            if (cE != null)
                                cE.LayerId = cSurfaceModelLayId;
                        }
                        cTr.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        AnpPromptMng.WriteMessage(ex.Message);
                    }
                }

                AnpLayer cModelIntersLayer;
                AnpLayerMng.GetLayerFromName(csLayerName, out cModelIntersLayer);
                // The new layer is added to the model's layer list and the model is saved with it,
                // so later reads of the model include the moved faces.
                cLayersList.Add(cModelIntersLayer);
                AnpModelMng.SaveModel(cModel.Name, cLayersList, cModel.ObjectId, false);

                return cModel.Handle;
            }
        }

        /// <summary>
        /// Maps each usable section to its point groups; sections whose section polyline is invalid
        /// or erased get no entry, and a section listed twice makes Hashtable.Add throw.
        /// </summary>
        private void GetSectionsGroups(List<AnpSection> cSectionsList, out Hashtable cSectionsHT)
        {
            using (AnpSectionsMng cSectionMng = new AnpSectionsMng())
            {
            cSectionsHT = new Hashtable();
            foreach (AnpSection cSection in cSectionsList)
            {
                if (!cSection.PolylineSectionId.IsValid || cSection.PolylineSectionId.IsErased)
                    continue;

                List<Point3d> cSectPointsList = AnpPolylineMng.GetPoints3DFromPolyline(cSection.PolylineSectionId);

                // Without a usable projection polyline, the section points become one group with
                // index 0, all typed as profile points.
                if (!cSection.PolylineProjId.IsValid || cSection.PolylineProjId.IsErased)
                {
                    List<AnpPoint> cPointsSection1 = new List<AnpPoint>();
                    foreach (Point3d cPoint in cSectPointsList)
                    {
                        cPointsSection1.Add(new AnpPoint("", cPoint, AnpPointType.PROFILEPOINT));
                    }
                    List<AnpGroupPoints> cGroups1 = new List<AnpGroupPoints>();
                    AnpGroupPoints cAnpGroup1 = new AnpGroupPoints(0, cPointsSection1);
                    cGroups1.Add(cAnpGroup1);
                    cSectionsHT.Add(cSection, cGroups1);
                    continue;
                }


                List<Point3d> cSectPProjPointsList = AnpPolylineMng.GetPoints3DFromPolyline(cSection.PolylineProjId);
                if (cSectPProjPointsList.Count > 0)
                {
                    // The projection is reversed when its first X is greater than its last, so it
                    // runs from lower to higher X at its ends.
                    if (cSectPProjPointsList[0].X > cSectPProjPointsList[cSectPProjPointsList.Count - 1].X)
                    {
                        cSectPProjPointsList = AnpUtil.InvertList(cSectPProjPointsList);
                    }
                }
                
                // se l'ultimo punto è sullo stessa asse della profondità assoluta allora la cross tra la retta rappresentata dall'ultima
                // quota e la profondità assoluta e il punto stesso, e non un segmento retta come per tutti gli altri punti
                // per questo sposto questo ultimo punto di 0.01 quindi piccolo valore, sempre di una quota rispetto all'ultimo 
                // rendendo così la cross una retta
                int nPointCount = cSectPProjPointsList.Count;
                // The last two vertices are read here, so the projection polyline needs at least
                // two of them. If the last X is within 0.01 of the previous one (or below it), the
                // last X is set to the previous X plus 0.01, e.g. 10.000 and 10.005 give 10.01; Y
                // is kept and Z becomes 0.
                if (cSectPProjPointsList[cSectPProjPointsList.Count - 1].X - cSectPProjPointsList[nPointCount - 2].X <= 0.01)
                {
                    cSectPProjPointsList[cSectPProjPointsList.Count - 1] = new Point3d (cSectPProjPointsList[cSectPProjPointsList.Count - 2].X + 0.01,
                        cSectPProjPointsList[cSectPProjPointsList.Count - 1].Y, 0);
                }
                
                List<AcIntComOLD.AcadEntity> cObjectsList = new List<AcIntComOLD.AcadEntity>();
                List<AnpGroupPoints> cGroups;
                double dW, dD;
                // The hatch routine is called with false and used for the point groups it returns;
                // the object list and the two doubles are not used afterwards.
                cSectionMng.DrawHatchSterroRiporto(cSection.Name, cSectPointsList, cSectPProjPointsList,
                                                    ref cObjectsList, false, out cGroups, out dW, out dD);

                cSectionsHT.Add(cSection, cGroups);
            }
            }
        }

        /// <summary>
        /// Same mapping as the overload above, but projection polyline ids come from the given
        /// table and only the first id is used, with no reversal or end adjustment.
        /// </summary>
        private void GetSectionsGroups(List<AnpSection> cSectionsList, Hashtable cSectionsPolyProjHT, out Hashtable cSectionsHT)
        {
            using (AnpSectionsMng cSectionMng = new AnpSectionsMng())
            {
            cSectionsHT = new Hashtable();
            foreach (AnpSection cSection in cSectionsList)
            {
                if (!cSection.PolylineSectionId.IsValid || cSection.PolylineSectionId.IsErased)
                    continue;

                List<Point3d> cSectPointsList = AnpPolylineMng.GetPoints3DFromPolyline(cSection.PolylineSectionId);

                // Every section with a usable section polyline must have a list in
                // cSectionsPolyProjHT; an empty list or an invalid first id falls back to a single
                // group of section points.
                List<ObjectId> cPolyId = (List<ObjectId>)cSectionsPolyProjHT[cSection];
                if (cPolyId.Count == 0 || (!cPolyId[0].IsValid || cPolyId[0].IsErased))
                {

                    List<AnpPoint> cPointsSection1 = new List<AnpPoint>();
                    foreach (Point3d cPoint in cSectPointsList)
                    {
                        cPointsSection1.Add(new AnpPoint("", cPoint, AnpPointType.PROFILEPOINT));
                    }
                    List<AnpGroupPoints> cGroups1 = new List<AnpGroupPoints>();
                    AnpGroupPoints cAnpGroup1 = new AnpGroupPoints(0, cPointsSection1);
                    cGroups1.Add(cAnpGroup1);
                    cSectionsHT.Add(cSection, cGroups1);
                    continue;
                }


                List<Point3d> cSectPProjPointsList = AnpPolylineMng.GetPoints3DFromPolyline(cPolyId[0]);

                List<AcIntComOLD.AcadEntity> cObjectsList = new List<AcIntComOLD.AcadEntity>();
                List<AnpGroupPoints> cGroups;
                double dW, dD;
                cSectionMng.DrawHatchSterroRiporto(cSection.Name, cSectPointsList, cSectPProjPointsList,
                                                    ref cObjectsList, false, out cGroups, out dW, out dD);

                cSectionsHT.Add(cSection, cGroups);
            }
            }
        }

        /// <summary>
        /// Flattens the groups into one list, skipping points already added as judged by
        /// List.Contains, and sets each point's height difference against the section polyline.
        /// </summary>
        private void GetPointsFromGroups(List<AnpGroupPoints> cGroups1, Polyline2d cPolySect, double dScectScaleY, out List<AnpPoint> cPointsSection1)
        {
            cPointsSection1 = new List<AnpPoint>();
            for (int nGroup1 = 0; nGroup1 < cGroups1.Count; nGroup1++)
            {
                AnpGroupPoints cGroup1 = cGroups1[nGroup1];
                for (int nPoint1 = 0; nPoint1 < cGroup1.Points.Count; nPoint1++)
                {
                    AnpPoint cPoint = cGroup1.Points[nPoint1];
                    if (cPointsSection1.Contains(cPoint))
                        continue;

                    // A vertical line through the point is built and, with ExtendBoth, both it and
                    // the polyline are treated as unbounded, so the ±1000 length does not limit
                    // the search.
                    Line cLine = new Line(new Point3d(cPoint.Point.X, cPoint.Point.Y - 1000, cPoint.Point.Z),
                                          new Point3d(cPoint.Point.X, cPoint.Point.Y + 1000, cPoint.Point.Z));
                    Point3dCollection cPointCol = new Point3dCollection();

                    cPolySect.IntersectWith(cLine, Intersect.ExtendBoth, cPointCol, new IntPtr(0), new IntPtr(0));
                    if (cPointCol != null && cPointCol.Count > 0)
                    {
                        // Only the first intersection is used: e.g. point Y 105, intersection Y
                        // 102 and scale 10 give DiffQuota 30. With no intersection DiffQuota keeps
                        // its previous value.
                        cPoint.DiffQuota = (cPoint.Point.Y - cPointCol[0].Y) * dScectScaleY;
                    }

                    cPointsSection1.Add(cPoint);
                }
            }
        }

        /// <summary>
        /// Returns false, without creating layers, when the current layer is not drawable;
        /// otherwise draws the projected borders and points through the overload with the extra
        /// arguments and returns true.
        /// </summary>
        public bool DrawBorderSectionsProj(AnpModel cModel, AnpProfile cProfile, bool bDrawPolyline, bool bDrawPoints, bool bGetModelPoints, 
            string csMessage, List<AnpSection> cSectionsList)
        {
            AnpSectionsMng cSectionMng = new AnpSectionsMng();

            List<AcIntComOLD.AcadEntity> cPolyLinesList = new List<AcIntComOLD.AcadEntity>();
            List<AcIntComOLD.AcadEntity> cPointsList = new List<AcIntComOLD.AcadEntity>();

            if (!AnpPromptMng.IsCurrentLayerDrawable())
                return false;

            // creazione layers se non esistono //
            string csLayerIntersPoints = AnpCommon.LayerBordoProg + "_" + cProfile.Name.ToUpper();
            ObjectId cPlayerId;
            AnpLayerMng.Create(csLayerIntersPoints, true, null, false, out cPlayerId);

            string csLayerPointsIntersName = AnpCommon.LayerPointsIntersez + "_" + cProfile.Name.ToUpper();
            ObjectId cPointIdLayId;
            AnpLayerMng.Create(csLayerPointsIntersName, true, null, false, out cPointIdLayId);

            Document cDoc = Program.AnpDocument.ActiveDocument;
            using (cDoc.LockDocument())
            {
                List<Point3d> cBordoProgPointsList;
                List<Point3d> cTriPointsList;
                // The overload fills the polyline list and returns the border points and the
                // triangulation points used for the filtering below.
                DrawBorderSectionsProj(cModel, cProfile, cSectionsList, csLayerIntersPoints,
                    ref cPolyLinesList, bDrawPolyline, bGetModelPoints, 
                    csMessage, out cBordoProgPointsList, out cTriPointsList);

                if (bDrawPoints)
                {
                    foreach (Point3d cPTri in cTriPointsList)
                    {
                        bool bFound = false;
                        foreach (Point3d cPBPoint in cBordoProgPointsList)
                        {
                            // A triangulation point is drawn only if no border point is within
                            // 0.02 on all three axes, e.g. (10.00, 5.00, 1.00) against (10.01,
                            // 5.015, 0.99) counts as found and is not drawn.
                            if ((Math.Abs(cPTri.X - cPBPoint.X) < 0.02) && 
                                (Math.Abs(cPTri.Y - cPBPoint.Y) < 0.02) &&
                                (Math.Abs(cPTri.Z - cPBPoint.Z) < 0.02))
                            {
                                bFound = true;
                                break;
                            }
                        }
                        if (!bFound)
                        {
                            AcIntComOLD.AcadPoint cPoint = AnpPromptMng.DrawPoint(cPTri, csLayerPointsIntersName);
                            cPointsList.Add((AcIntComOLD.AcadEntity)cPoint);
                        }
                    }

                }

                if (bDrawPolyline)
                {
                    long nHBordoProg;
                    // A still valid border group is extended, so polylines from earlier runs stay
                    // in it; otherwise a new _BORDOPROJ group is created. Either handle is then
                    // stored as xdata.
                    if (cProfile.BordoProjGroupId != ObjectId.Null && cProfile.BordoProjGroupId.IsValid && 
                       !cProfile.BordoProjGroupId.IsErased)
                    {
                        AnpGroupMng.AddItems(cProfile.BordoProjGroupId, cPolyLinesList);
                        AnpPromptMng.GetHandleByObjectId(cProfile.BordoProjGroupId, out nHBordoProg);
                    }
                    else
                    {
                        AcIntComOLD.AcadGroup cGroup = AnpGroupMng.CreateGroup(cProfile.GroupName + "_BORDOPROJ", cPolyLinesList);
                        AnpPromptMng.GetHandleByObjectId(cGroup.ObjectID, out nHBordoProg);
                    }
                    Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_BORDOPROJGPID", nHBordoProg.ToString());
                }

                if (bDrawPoints)
                {
                    long nHPointsInters;
                    // The points group follows the same rule: an existing valid group is extended,
                    // otherwise a _POINTSINTERS group is created. When bDrawPoints is false, this
                    // group and its xdata are left untouched.
                    if (cProfile.PointsIntersGroupId != ObjectId.Null && cProfile.PointsIntersGroupId.IsValid && 
                        !cProfile.PointsIntersGroupId.IsErased)
                    {
                        AnpGroupMng.AddItems(cProfile.PointsIntersGroupId, cPointsList);
                        AnpPromptMng.GetHandleByObjectId(cProfile.PointsIntersGroupId, out nHPointsInters);
                    }
                    else
                    {
                        AcIntComOLD.AcadGroup cPointIntersGroup = AnpGroupMng.CreateGroup(cProfile.GroupName + "_POINTSINTERS", cPointsList);
                        AnpPromptMng.GetHandleByObjectId(cPointIntersGroup.ObjectID, out nHPointsInters);
                    }
                    Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_POINTSINTERSGPID", nHPointsInters.ToString());
                }
            }
            return true;
        }


    }


}
