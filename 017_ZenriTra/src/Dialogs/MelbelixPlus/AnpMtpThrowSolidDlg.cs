/*
 * Turns user-drawn polygons into 3D solids whose heights come from a point cloud, inside an
 * AutoCAD tool window. A cloud is picked or restored from the drawing dictionary, exported to a
 * .cloud file and reduced to a .rid file, whose points are kept in PointsProcess. Classification
 * then extrudes each untagged polygon of the polygon model to a height computed from the cloud
 * points inside it. Each polygon's text tag, height and running index, and each solid's link back
 * to its polygon, are stored as extended data under the TAG_* keys, and reads and writes of them
 * happen between StartTransaction and StopTransaction. An edit button re-extrudes one solid from
 * its polygon, and export writes the tagged polygons' sizes to a semicolon-separated CSV file
 * beside the .rid file.
 */
using ZenriTra.Matterport;
using System.Drawing;
using System.Windows.Forms;
using ZenriTra.Dialogs;
using ZenriTra.Dialogs.Matterport;
using ZenriTra.Properties;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using DB = Autodesk.AutoCAD.DatabaseServices;
using Exception = System.Exception;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace ZenriTra.Dialogs.MelbelixPlus
{
    public partial class AnpMtpThrowSolidDlg : Form
    {
        /// <summary>
        /// Height window passed to the height calculation and to cloud import; DoSetParam loads
        /// both values from application settings.
        /// </summary>
        double CutMinZ = 0;
        double CutMaxZ = 0;
        /// <summary>
        /// Simplification setting read from settings and handed to DoImportClouds when the drawing
        /// has no cloud yet.
        /// </summary>
        int SimpyCloud = 0;
        /// <summary>
        /// Receives the message of the last exception caught by the tag helpers, which themselves
        /// only return false.
        /// </summary>
        string LastError;
        string CloudName;
        /// <summary>
        /// Path of the reduced .rid point file. SetFileRid sets it only when the file exists, so
        /// null means no processed cloud has been loaded yet.
        /// </summary>
        string FileRid= null;
        /// <summary>
        /// When true, DoClassify also saves the points used for each polygon to a per-index .xyz
        /// file beside the .rid file.
        /// </summary>
        bool Spool  = false;

        /// <summary>
        /// Default tag written onto newly classified polygons, chosen with the Out button; at
        /// classification an empty value is replaced by NONE.
        /// </summary>
        string DataTag = "";
        /// <summary>
        /// Extended-data keys: TAG_KEY holds the text tag, TAG_Z the extrusion height and TAG_INDEX
        /// the running index. TAG_REL sits on a solid and holds the decimal handle of its source
        /// polygon.
        /// </summary>
        string TAG_KEY = "MTP_DATATAG";
        string TAG_Z = "MTP_DATATAG_Z";
        string TAG_INDEX = "MTP_INDEX";
        string TAG_REL = "MTP_REL";
        /// <summary>
        /// Highest index assigned so far. DoGetIndex seeds it from the existing polygons, and it is
        /// incremented before each new solid, so indices start at 1 in an empty model.
        /// </summary>
        int CurIndex;
        /// <summary>
        /// Cloud entity chosen in DoSelectCloud; its OldIdPtr is registered before the cloud is
        /// exported.
        /// </summary>
        ObjectId m_cCloudId = ObjectId.Null;
        string PolygonModelName = "ANP_POLYGONS";
        string PolygonLayerName = "ANP_POLYGON";
        string CurSolidLayer = "ANP_SOLID";

        /// <summary>
        /// Full path of the current cloud file; its folder and base name give the .cloud and .rid
        /// paths.
        /// </summary>
        private string m_csFileName { get; set; }
        /// <summary>
        /// Reduction coefficient handed to CloudSimplify when the .rid file is built.
        /// </summary>
        int CoeffRid = 500;
        /// <summary>
        /// Points read from the .rid file; DoClassify refuses to run while this list is empty.
        /// </summary>
        List<Point3d> PointsProcess = new List<Point3d>();
        public AnpMtpThrowSolidDlg()
        {
            // The controls must exist before DoSetParam and InitInterface touch the buttons and
            // the text box.
            InitializeComponent();
            DoSetParam();
            InitInterface();
            // The auto-load button is never shown, so its handler cannot be reached from the
            // window.
            btnAuto.Visible = false;

        }

        /// <summary>
        /// Prepares the drawing layers and the model, then reloads the last used cloud if the
        /// drawing remembers one.
        /// </summary>
        internal void InitInterface()
        {
            btnExport.Enabled = false;
            ObjectId cIdPolygLayer;
            // Creates the polygon layer with color 1 and makes it current, so polylines drawn from
            // this window land on it. Then creates the polygon model over that layer.
            AnpLayerMng.CreateLayer(PolygonLayerName, 1, out cIdPolygLayer);
            AnpLayerMng.SetCurrentLayer(PolygonLayerName);
            AnpModelMng.CreateModel(PolygonModelName, PolygonLayerName);

            ObjectId cIdSolidLayer;
            // The solid layer uses color 2; solids, labels and index blocks are all put on it.
            AnpLayerMng.CreateLayer(CurSolidLayer, 2, out cIdSolidLayer);


            // Classify stays disabled until SetFileRid finds a .rid file.
            Classify.Enabled = false;
            
            // The last chosen cloud path is kept in the drawing dictionary under CUR-CLOUD-MT, so
            // it comes back when the drawing is reopened. If the key is missing, nothing is
            // loaded.
            if (AnpPromptMng.ReadFromDbDictionary("CUR-CLOUD-MT", ref CloudName))
            {
                m_csFileName = CloudName;

                string nomeFile = Path.GetFileNameWithoutExtension(m_csFileName);
                string folder = Path.GetDirectoryName(m_csFileName);
                string csCloudFile = Path.Combine(folder, nomeFile + ".cloud");
                // The .rid file shares the folder and base name of the cloud file; for example,
                // site.pts gives site.rid in the same folder.
                string csFileRid = Path.Combine(folder, nomeFile + ".rid");

                m_txtCloudName.Text = Path.GetFileNameWithoutExtension(m_csFileName);
                SetFileRid(csFileRid);
            }
        }

        /// <summary>
        /// Adopts a .rid file only if it exists on disk: enables Classify, loads its points and
        /// recomputes the next index. A missing file leaves all state unchanged.
        /// </summary>
        private void SetFileRid(string csFile)
        {
            if (!System.IO.File.Exists(csFile))
                return;
            Classify.Enabled = true;
            FileRid = csFile;
            // Cleared first so that points from a previously loaded file are not mixed in.
            PointsProcess.Clear();
            AnpPromptMng.LoadCloudFast(FileRid, ref PointsProcess );
            // Recomputed so that new indices continue after the ones already stored on polygons.
            CurIndex = DoGetIndex();
        }
        /// <summary>
        /// Picks a cloud, remembers its path, and either reuses or rebuilds the .cloud and .rid
        /// files before loading the reduced points.
        /// </summary>
        private void DoSelectCloud()
        {
            // Conteggia il numero totale di punti nei cloud di punti
            int id = AnpCloudPointsMng.CountCloudPoints(out m_cCloudId);
            // With no cloud in the drawing, the import palette is started with the current
            // parameters and selection ends; the user must select again once a cloud exists.
            if (id==0) {
                AnpPaletteCloudUc.DoImportClouds(CutMinZ, CutMaxZ, SimpyCloud);
                return;
            } 
            else if (id > 1)
            {
                // With several clouds, the window is hidden so the user can pick one in the
                // drawing. It is shown again whether or not the pick succeeds, and a failed pick
                // ends selection. With exactly one cloud, the id returned by the count call is
                // used directly.
                Hide();
                AnpPromptMng.SetFocusToActiveDocument();
                if (!AnpCloudPointsMng.GetCloudPoints(out m_cCloudId))
                {
                    Show();
                    return;
                }
                Show();
            }

            // Recupero il nome del nuovo file csv da cubare
            string cFileName;
           
            // Path of the cloud's source file; it is stored in the dictionary so that
            // InitInterface can restore it later.
            AnpCloudPointsMng.GetFileName(m_cCloudId, out cFileName);

            m_txtCloudName.Text = Path.GetFileNameWithoutExtension(cFileName);
            AnpPromptMng.WriteToDbDictionary("CUR-CLOUD-MT", cFileName);
            m_csFileName = cFileName;


            string nomeFile = Path.GetFileNameWithoutExtension(m_csFileName);
            string folder = Path.GetDirectoryName(m_csFileName);
            string csCloudFile = Path.Combine(folder, nomeFile + ".cloud");
            string csFileRid = Path.Combine(folder, nomeFile + ".rid");
            

            // An existing .cloud file means the cloud was exported before. Answering No reuses the
            // existing .rid file, which is loaded only if present, instead of exporting and
            // simplifying again.
            if (System.IO.File.Exists(csCloudFile))
            {
                Classify.Enabled = true;
                DialogResult res = (System.Windows.Forms.MessageBox.Show("Do you want to process the cloud?", "Melbelix", MessageBoxButtons.YesNo, MessageBoxIcon.Question));
                if (res != DialogResult.Yes)
                {
                    SetFileRid(csFileRid);
                    return;
                }
                
            }

            WaitCursor wc = new WaitCursor();
            AnpCloudPointsMng.CloudAddId(m_cCloudId.OldIdPtr, 0);

            // A nonzero return is treated as failure: the message is written and nothing is
            // simplified.
            if (AnpCloudPointsMng.CloudExportXYZ(csCloudFile, true) != 0)
            {
                AnpPromptMng.WriteMessage("Error creating " + csCloudFile);
                return;
            }

            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            // Builds the .rid file from the .cloud file; the call is timed so that its duration
            // can be reported.
            bool bRes = AnpPromptMng.CloudSimplify(csCloudFile, csFileRid, CoeffRid);
            sw.Stop();
            // Integer division reports whole seconds; for example, 2500 ms prints 2 sec.
            AnpPromptMng.WriteMessage($"\nProcess time: {sw.ElapsedMilliseconds / 1000} sec");

            if (!bRes)
            {
                // The exception reaches m_SelectCloud_LinkClicked, which prints it; when the call
                // comes from DoClassify, that method's handler catches it instead.
                throw new System.Exception("\nError of cloud pre-processing  for " + csCloudFile);
            }
            System.Windows.Forms.MessageBox.Show("Completed with success");
            SetFileRid(csFileRid);

        }

        /// <summary>
        /// Exceptions from selection, export and simplification are written to the command line
        /// instead of reaching the form.
        /// </summary>
        private void m_SelectCloud_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                DoSelectCloud();
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// Handler of the Classify button.
        /// </summary>
        private void m_btnDrawRegion_Click(object sender, EventArgs e)
        {
            DoClassify();
        }

        /// <summary>
        /// Shifts a point in X and Y and keeps Z; used to place a label 0.3 units to the right of a
        /// polygon's barycenter.
        /// </summary>
        Point3d OFFXY(Point3d cP, double dX, double dY)
        {
            return new Point3d(cP.X + dX, cP.Y + dY, cP.Z);
        }

        /// <summary>
        /// Returns the largest TAG_INDEX found on the polylines of the polygon model, so that
        /// numbering can resume after it.
        /// </summary>
        int DoGetIndex()
        {
            int iIndex = 0;
            try
            {
                AnpModel cModel = null;
                if (!AnpModelMng.GetModelByName(PolygonModelName, out cModel))
                {
                    throw new System.Exception("Error get model");
                }
                List<DBObject> listLW;
                AnpModelMng.GetEntsFromModel(cModel, "LWPOLYLINE,POLYLINE", out listLW);
                // GetTag reads extended data inside the transaction opened here; the catch also
                // stops it, so a failure leaves no transaction open.
                AnpTransactionMng.StartTransaction();

                foreach (DBObject dbo in listLW)
                {
                     int iTag;
                     // Polylines with no index tag, or with one that fails to parse, are skipped.
                     // For example, indices 2, 7 and 5 give 7, and no tagged polyline gives 0.
                     if (GetTag(dbo.ObjectId, out iTag))
                    {
                        if (iTag > iIndex)
                            iIndex= iTag;
                    }
                }
                AnpTransactionMng.StopTransaction();
                return iIndex;

            }
            catch (System.Exception ex)
            {
                AnpTransactionMng.StopTransaction();
                AnpPromptMng.WriteMessage(ex.Message);
                // Any error, including a missing polygon model, yields 0, so numbering then
                // restarts from 1.
                return 0;
            }


        }

        /// <summary>
        /// Links a solid to its source polygon by writing the polygon handle, as decimal text, into
        /// the solid's TAG_REL extended data. SolidFindFromPolygon and GetObjectRelationTAG read it
        /// back.
        /// </summary>
        bool SetRelationTAG(ObjectId PolyItemID, long hHandle)
        {
            try
            {
                string csTAG = hHandle.ToString();
                if (string.IsNullOrEmpty(csTAG))
                {
                    throw new System.Exception("Invalid Relation TAG");
                }
                if (!Program.AnpDocument.Database.SetXDataTransaction
                    (PolyItemID, AnpCommon.AppXDataName, TAG_REL, csTAG)) return false;

                return true;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Inverse of SetRelationTAG: reads TAG_REL from a solid, parses it as a 64-bit handle and
        /// resolves it to an ObjectId. A missing, empty or non-numeric value, or a handle that does
        /// not resolve, returns false and leaves cPolygonId Null.
        /// </summary>
        bool GetObjectRelationTAG(ObjectId PolyItemID, out ObjectId cPolygonId)
        {
            cPolygonId = ObjectId.Null;
            string csCurTAG = string.Empty;
            try
            {
                if (!Program.AnpDocument.Database.GetXDataTransaction
                    (PolyItemID, AnpCommon.AppXDataName, TAG_REL, out csCurTAG)) return false;

                if (string.IsNullOrEmpty(csCurTAG))
                    return false;
                long hHandle;

                if (!Int64.TryParse( csCurTAG, out hHandle))
                    return false;

                if (!AnpPromptMng.GetObjectIdByHandle(hHandle, out cPolygonId))
                    return false;


                return true;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Writes the text tag. Null or empty becomes NONE, so a tag written here is never empty
        /// and GetTag will then report the polygon as tagged.
        /// </summary>
        bool SetTAG(ObjectId PolyItemID, string csTAG)
        {
            try
            {
                if (string.IsNullOrEmpty(csTAG))
                {
                    csTAG = "NONE";
                }
                if (!Program.AnpDocument.Database.SetXDataTransaction
                    (PolyItemID, AnpCommon.AppXDataName, TAG_KEY, csTAG)) return false;

                return true;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The three SetTAG overloads differ only by key: a string goes to TAG_KEY, a double to
        /// TAG_Z and an int to TAG_INDEX. Overload resolution picks the key from the argument type,
        /// so passing an int height would store it as an index.
        /// </summary>
        bool SetTAG(ObjectId PolyItemID, double dTag)
        {
            try
            {
                // Converted with the current culture; GetTag for a double parses the value back
                // with the same culture.
                string csTAG = Convert.ToString(dTag);
                if (!Program.AnpDocument.Database.SetXDataTransaction
                    (PolyItemID, AnpCommon.AppXDataName, TAG_Z, csTAG)) return false;

                return true;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        bool SetTAG(ObjectId PolyItemID, int dTag)
        {
            try
            {
                string csTAG = Convert.ToString(dTag);
                if (!Program.AnpDocument.Database.SetXDataTransaction
                    (PolyItemID, AnpCommon.AppXDataName, TAG_INDEX, csTAG)) return false;

                return true;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns true only for a non-empty text tag; DoClassify treats false as meaning the
        /// polygon has not been classified yet.
        /// </summary>
        bool GetTag(ObjectId PolyItemID, out string csCurTAG)
        {
            csCurTAG = string.Empty;
            try
            {
                if (!Program.AnpDocument.Database.GetXDataTransaction
                    (PolyItemID, AnpCommon.AppXDataName, TAG_KEY, out csCurTAG)) return false;

                if (string.IsNullOrEmpty(csCurTAG))
                    return false;

                return true;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Reads the height; a missing, empty or unparsable value returns false and leaves dZ at 0.
        /// </summary>
        bool GetTag(ObjectId PolyItemID, out double dZ)
        {
            dZ = 0;
            try
            {

                string csTAG ;
                if (!Program.AnpDocument.Database.GetXDataTransaction
                    (PolyItemID, AnpCommon.AppXDataName, TAG_Z, out csTAG)) return false;

                if (string.IsNullOrEmpty(csTAG))
                    return false;

                dZ = Convert.ToDouble(csTAG);
                return true;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        bool GetTag(ObjectId PolyItemID, out int dZ)
        {
            dZ = 0;
            try
            {
                string csTAG;
                if (!Program.AnpDocument.Database.GetXDataTransaction
                    (PolyItemID, AnpCommon.AppXDataName, TAG_INDEX, out csTAG)) return false;

                if (string.IsNullOrEmpty(csTAG))
                    return false;

                // Parsed as a 16-bit integer, so a value above 32767 throws, is caught here, and
                // returns false.
                dZ = Convert.ToInt16(csTAG);
                return true;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Creates the polygon layer with color 3 and the polygon model when either is missing,
        /// then makes the layer current; any exception yields false.
        /// </summary>
        bool CreateLayerAndModel()
        {
            try
            {
                ObjectId PolygonLayId = ObjectId.Null;
                // layer
                if ( !AnpLayerMng.Exist(PolygonLayerName))
                {
                    AnpLayerMng.Create(PolygonLayerName, 3, out PolygonLayId);
                }
                // Model
                List<ObjectId> PolygonLayIds = new List<ObjectId>();
                PolygonLayIds.Add(PolygonLayId);

                if (!AnpModelMng.ExistModel(PolygonModelName))
                {
                    long hModel;
                    AnpModelMng.CreateModel(PolygonModelName, PolygonLayIds, out hModel);
                }
                //curr layer
                AnpLayerMng.SetCurrentLayer(PolygonLayerName);

                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        private void btnPolyLine_Click(object sender, EventArgs e)
        {
           // Focus moves to the drawing first so that the command string reaches its command line.
           // The polyline is drawn on the current layer, which InitInterface set to the polygon
           // layer.
           AnpPromptMng.SetFocusToActiveDocument();
            AnpPromptMng.SendCommand("_.PLINE ");       
        }

       

        private void btnRectangle_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SetFocusToActiveDocument();
            AnpPromptMng.SendCommand("_.RECTANGLE ");
        }

        /// <summary>
        /// Only hides the window, so FileRid, PointsProcess, DataTag and CurIndex keep their values
        /// until it is shown again.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// Sets the default tag for the next classification; cancelling keeps the previous value.
        /// </summary>
        private void btnOut_Click(object sender, EventArgs e)
        {
            AnMtClassifyDlg dlg = new AnMtClassifyDlg(DataTag);
            if (dlg.ShowDialog() != DialogResult.OK)
                return;

            DataTag = dlg.OutPut;

        }

        /// <summary>
        /// Edits one classified item: resolves the picked solid or polygon to its polygon, lets the
        /// user change its tag and height, then replaces the solid with a new extrusion.
        /// </summary>
        private void btnOut2_Click(object sender, EventArgs e)
        {
            try
            {
                Entity ent;
                // Step 1: Selezione dell'entità
                if (AnpPromptMng.SelectEntity(out ent, "LWPOLYLINE,POLYLINE,3DSOLID",
                    ZenriTra.Properties.AnpCustomResource.msgSelect, "") != 0)
                    return;

                // One transaction spans the lookup, the tag writes, the deletion and the new
                // extrusion. The catch stops it on any error, including the Cancel exception
                // thrown when the dialog is dismissed.
                AnpTransactionMng.StartTransaction();

                Solid3d? cCurSolid = null;

                // When a solid is picked, its TAG_REL leads to the polygon, which becomes ent.
                // When a polygon is picked, its solid is looked up by handle, and the result may
                // be null.
                if (ent as Solid3d!=null)
                {
                    // Case of Solid
                    cCurSolid = ent as Solid3d;
                    ObjectId cPolygonId;

                    if (!GetObjectRelationTAG(ent.ObjectId, out cPolygonId))
                    {
                        throw new System.Exception("\nNo TAG for this solid");
                    }

                    DB.DBObject cPoly;
                    if (!AnpPromptMng.GetEntityByIdTr(cPolygonId, out cPoly))
                    {
                        throw new System.Exception("\nNo Polygon for this solid");
                    }

                    ent = cPoly as Entity;
                }
                else
                {
                    // case of polygon
                    cCurSolid = SolidFindFromPolygon(ent.ObjectId);
                }



                // The edit is refused unless the resolved entity is on the polygon layer or the
                // solid layer.
                if (ent.Layer != PolygonLayerName && ent.Layer != CurSolidLayer)
                {
                    throw new System.Exception("\n Invalid layer");
                }
                string csTag;
                
                // Return values are ignored: a missing tag leaves csTag empty and a missing height
                // leaves dh at 0, and the dialog opens with those values.
                GetTag(ent.ObjectId, out csTag);

                double dh;
                GetTag(ent.ObjectId, out dh);

                

                AnMtClassifyDlg dlg = new AnMtClassifyDlg(csTag);
                dlg.SetH(dh);

                if (dlg.ShowDialog() != DialogResult.OK)
                    throw new System.Exception("\n Cancel");

                dh = dlg.GetH();

                csTag = dlg.OutPut;

                // The tags are written before the old solid is removed and the new one is extruded
                // to dh on the solid layer.
                SetTAG(ent.ObjectId, csTag);
                SetTAG(ent.ObjectId, dh);

                SolidDelete(cCurSolid);

                Solid3d? cNewSolid =
                AnpPromptMng.ExtrudePolylineToSolidTrTAG(ent as Polyline, CurSolidLayer, dh, csTag);


                long hCRel;
                // The new solid gets TAG_REL with the polygon handle so that later edits can find
                // it. If this fails, only a message is printed and the solid stays unlinked.
                if (AnpPromptMng.GetHandleByObjectIdTransaction(ent.ObjectId, out hCRel))
                {
                    if (!SetRelationTAG(cNewSolid.ObjectId, hCRel))
                    {
                        AnpPromptMng.WriteMessage("\nFailed to set Relation");
                    }

                }

                AnpTransactionMng.StopTransaction();

            }
            catch (System.Exception ex)
            {
                AnpTransactionMng.StopTransaction();
                AnpPromptMng.WriteMessage(ex.Message);
            }
        }

        private void SolidDelete(Solid3d cCurSolid)
        {
            AnpPromptMng.DeleteEntityTr(cCurSolid);
        }

        /// <summary>
        /// Finds the solid built from a polygon by scanning every 3DSOLID that carries TAG_REL.
        /// Returns null if the polygon handle cannot be read or no solid matches.
        /// </summary>
        Solid3d? SolidFindFromPolygon(ObjectId objectId)
        {
            long hPolygon;
            if (!AnpPromptMng.GetHandleByObjectIdTr(objectId, out hPolygon))
            {
                AnpPromptMng.WriteMessage("\n Failed to recover handle");
                return null;
            }
            string csTAG = hPolygon.ToString();

            ObjectId[] SolidIds;
            if (!AnpPromptMng.GetEntitiesIdByTypeXDataTr("3DSOLID",
                AnpCommon.AppXDataName, TAG_REL, out SolidIds))
            {
                return null;
            }
            foreach (ObjectId PolyItemID in SolidIds)
            {
                string csCurTAG;
                if (Program.AnpDocument.Database.GetXDataTransaction(PolyItemID, AnpCommon.AppXDataName, TAG_REL, out csCurTAG))
                {
                    // Handles are compared as decimal strings, the same form SetRelationTAG
                    // writes; the first matching solid is returned.
                    if (csCurTAG != csTAG) 
                        continue;

                    return AnpPromptMng.GetEntityByIdTr(PolyItemID) as Solid3d;
                }
            }

            return null;

        }


        /// <summary>
        /// Calcola larghezza e altezza di un poligono rettangolare ruotato
        /// </summary>
        /// <param name="points3d">Lista dei vertici del poligono (Point3d)</param>
        /// <param name="width">Larghezza del poligono</param>
        /// <param name="height">Altezza del poligono</param>
        public void GetPolylineRotatedDimensions(List<Point3d> points3d, out double width, out double height)
        {
            // Works in XY only and drops Z. Rotating the vertices so their principal axis lies
            // along X and then taking the bounding box gives the size of a rotated rectangle. For
            // example, a 4 by 2 rectangle turned 30 degrees yields width 4 and height 2.
            List<Point2d> points =new List<Point2d>();
            foreach (Point3d p in points3d)
            {
                points.Add(new Point2d(p.X, p.Y));
            }

            // Calcola la matrice di rotazione PCA
            Matrix2d rotationMatrix = GetPCARotationMatrix(points);

            // Applica la matrice di rotazione ai vertici del poligono
            List<Point2d> rotatedPoints = points.Select(p => p.TransformBy(rotationMatrix)).ToList();

            // Calcola le dimensioni del rettangolo di delimitazione
            double minX = rotatedPoints.Min(p => p.X);
            double maxX = rotatedPoints.Max(p => p.X);
            double minY = rotatedPoints.Min(p => p.Y);
            double maxY = rotatedPoints.Max(p => p.Y);

            // Calcola larghezza e altezza
            width = maxX - minX;
            // For shapes that are not rectangles, this is the box around the rotated outline;
            // btnExport_Click replaces the height with area divided by width.
            height = maxY - minY;
        }

        /// <summary>
        /// Calcola la matrice di rotazione basata su PCA
        /// </summary>
        /// <param name="points">Lista dei vertici del poligono (Point2d)</param>
        /// <returns>Matrice di rotazione 2D (Matrix2d)</returns>
        private Matrix2d GetPCARotationMatrix(List<Point2d> points)
        {
            // Calcola il centro dei punti
            int n = points.Count;
            // An empty list makes Average throw InvalidOperationException.
            double meanX = points.Average(p => p.X);
            double meanY = points.Average(p => p.Y);

            double sumX2 = 0, sumY2 = 0, sumXY = 0;
            foreach (var point in points)
            {
                double dx = point.X - meanX;
                double dy = point.Y - meanY;
                sumX2 += dx * dx;
                sumY2 += dy * dy;
                sumXY += dx * dy;
            }

            // Calcola i valori propri (eigenvalues)
            sumX2 /= n; // Divide per n per la matrice di covarianza
            // After this division, the three sums are the population covariance entries sxx, syy
            // and sxy of the vertices.
            sumY2 /= n;
            sumXY /= n;

            double trace = sumX2 + sumY2;
            double determinant = sumX2 * sumY2 - sumXY * sumXY;
            // Larger eigenvalue of the 2 by 2 covariance matrix; its eigenvector is (sxy,
            // eigenValue1 - sxx), whose angle Atan2 gives. Example: vertices (0,0) and (2,2) give
            // sxx = syy = sxy = 1, trace 2, determinant 0, eigenvalue 2 and an angle of 45
            // degrees. With sxy 0 and sxx the larger, Atan2(0,0) is 0 and no rotation is applied.
            double eigenValue1 = (trace / 2) + Math.Sqrt((trace * trace / 4) - determinant);

            // Calcola l'angolo di rotazione basato sul valore proprio principale
            double angle = Math.Atan2(eigenValue1 - sumX2, sumXY);

            // Calcola coseno e seno per la matrice di rotazione
            double cos = Math.Cos(-angle);
            // Rotating by minus the angle turns the principal axis onto X; the matrix rows are
            // (cos, -sin) and (sin, cos) in homogeneous form.
            double sin = Math.Sin(-angle);

            // Costruisci la matrice di rotazione

            return new Matrix2d(new double[]  {
                    cos, -sin, 0.0,
                    sin, cos, 0.0,
                    0.0, 0.0, 1.0
                });
        }

        /// <summary>
        /// Writes one CSV row per fully tagged polygon, with rotated width, length, height and
        /// perimeter times height, then opens the folder in Explorer.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SetFocusToActiveDocument();
            try
            {
                AnpModel cModel = null;
                if (!AnpModelMng.GetModelByName(PolygonModelName, out cModel))
                {
                    throw new System.Exception("Error get model");
                }
                List<DBObject> listLW;
                AnpModelMng.GetEntsFromModel(cModel, "LWPOLYLINE,POLYLINE", out listLW);
                AnpTransactionMng.StartTransaction();
                // Cleared so that repeated exports do not append earlier rows.
                CsvEXPData.Clear();
                foreach (DBObject dbo in listLW)
                {
                    List<Point3d> cPoints = AnpPolylineMng.GetPoints3DFromPolyline(dbo.ObjectId);
                    Polyline polyline = AnpPolylineMng.GetPolyline(cPoints);
                    // Closing the rebuilt polyline makes Length the full perimeter and Area the
                    // enclosed area.
                    if (!polyline.Closed)
                    {
                        polyline.Closed = true;
                    }

                    Polyline rectan = polyline;
                    double dH;
                    int dI;
                    string csTag;
                    // Only polygons that carry height, index and text tag together, as DoClassify
                    // writes them, are exported.
                    if (GetTag(dbo.ObjectId, out dH) && GetTag(dbo.ObjectId, out dI) && GetTag(dbo.ObjectId, out csTag))
                    {
                        double width, height;
                        GetPolylineRotatedDimensions(cPoints, out width, out height);
                        // Example: a 4 by 2 rectangle with height 3 gives width 4.00, length 8 / 4
                        // = 2.00, and area 12 * 3 = 36.0, which is the perimeter times the height.
                        height = ((Curve)rectan).Area/ width;

                        double dA = polyline.Length * dH;
                        // Stored as the index, a preformatted middle part with leading and
                        // trailing semicolons, and the tag, so the writer joins them into a row
                        // such as 7;4.00;2.00;3.0;36.0;WALL. Numbers use the current culture's
                        // format.
                        CsvEXPData.Add((dI, $";{width:F2};{height:F2};{dH:F1};{dA:F1};", csTag ?? ""));

                    }

                }

                AnpTransactionMng.StopTransaction();

                // The CSV goes next to the .rid file with .csv appended to its full name, for
                // example site.rid.csv, and it is overwritten on each export.
                using (StreamWriter sw2 = new StreamWriter(FileRid + ".csv"))
                {
                    sw2.WriteLine("Index;Width;Length;Height;Area;Tag");

                    foreach ((int dI, string width, string csTag) in CsvEXPData)
                    {
                        sw2.WriteLine(dI.ToString() + width + csTag);
                    }
                }
                btnExport.Enabled = true;


            }
            catch (System.Exception ex)
            {
                AnpTransactionMng.StopTransaction();
                AnpPromptMng.WriteMessage(ex.Message);
            }
            // Runs whether or not the export succeeded.
            System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + FileRid + ".csv\"");


        }

        private void linkProp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

            // Parameters are reread from settings only when this dialog returns OK.
            AnMtClassifyParamDlg dlg = new AnMtClassifyParamDlg();
            if (dlg.ShowDialog() != DialogResult.OK)
                return;

            DoSetParam();
        }
        /// <summary>
        /// Reads the height window and the simplification value from application settings. A
        /// setting that cannot be converted throws here, including during construction.
        /// </summary>
        void DoSetParam()
        {
            //CutMinZ
            CutMinZ = Convert.ToDouble(Settings.Default.g_CutMinZ);
            //CutMaxZ
            CutMaxZ = Convert.ToDouble(Settings.Default.g_CutMaxZ);
            //SimpyCloud
            SimpyCloud = Convert.ToInt16(Settings.Default.g_SimplyCloud);

        }
        /// <summary>
        /// Extrudes every untagged polygon of the polygon model. The height comes from the cloud
        /// points inside the polygon; each new solid is linked and indexed, and a label and an
        /// index block are added.
        /// </summary>
        void DoClassify()
        {
            AnpPromptMng.SetFocusToActiveDocument();
            try
            {
                // If no .rid file is loaded yet, the user is led through cloud selection first. If
                // a .rid file still does not exist afterwards, classification stops with a
                // message.
                if (string.IsNullOrEmpty(FileRid))
                {
                    // select pointcloud
                    DoSelectCloud();
                }
                if (!System.IO.File.Exists(FileRid))
                {
                    System.Windows.Forms.MessageBox.Show("Please Process first");
                    return;
                }

                if (PointsProcess.Count == 0)
                {
                    throw new System.Exception("\nNo points to process");
                }

                AnpModel cModel = null;
                if (!AnpModelMng.GetModelByName(PolygonModelName, out cModel))
                {
                    throw new System.Exception("Error get model");
                }

                List<(Point3d, string)> IdPoints= new List<(Point3d, string)>();

                List<DBObject> listLW;
                AnpModelMng.GetEntsFromModel(cModel, "LWPOLYLINE,POLYLINE", out listLW);
                // A single transaction covers the tag writes, extrusions and labels for all
                // polygons; the catch stops it on failure.
                AnpTransactionMng.StartTransaction();

                foreach (DBObject dbo in listLW)
                {
                    string csTag;
                    // Polygons that already carry a text tag are skipped, so running
                    // classification again only handles new polygons. Because the tag is written
                    // before a height is found, a polygon whose points give no height is also
                    // skipped on later runs.
                    if (!GetTag(dbo.ObjectId, out csTag))
                    {
                        if (string.IsNullOrEmpty(DataTag))
                        {
                            DataTag = "NONE" ;
                        }
                        SetTAG(dbo.ObjectId, DataTag);

                        
                        List<Point3d> ptPoly = AnpPolylineMng.GetPoints3DFromPolyline(dbo.ObjectId);
                        Polyline polyline = AnpPolylineMng.GetPolyline(ptPoly);
                        if (!polyline.Closed)
                        {
                            polyline.Closed = true;
                        }

                        List<Point3d> ptSel = new List<Point3d>();

                        // Collects into ptSel the cloud points that fall inside the polygon
                        // outline.
                        AnpPromptMng.CheckPointsInPolygon(PointsProcess, ptPoly, ptSel);

                        double dZ;
                        // The height comes from the selected points and the CutMinZ to CutMaxZ
                        // window; when no height results, no solid is made.
                        if ( AnpPromptMng.CalcZFromVector(ptSel, CutMinZ, CutMaxZ, out dZ))
                        {
                            Polyline tempPolyline = polyline;
                            Solid3d? cCurSolid = AnpPromptMng.ExtrudePolylineToSolidTrTAG(tempPolyline, CurSolidLayer, dZ, DataTag);
                            if (cCurSolid!=null)
                            {
                                
                                // The index advances only after a solid exists, so indices stay
                                // consecutive among extruded polygons.
                                CurIndex++;
                                SetTAG(dbo.ObjectId, dZ);
                                SetTAG(dbo.ObjectId, CurIndex);

                                if (Spool) AnpPromptMng.SaveXYZ(ptSel, FileRid + $".{CurIndex}.data.xyz");

                                long hCRel;
                                if (!AnpPromptMng.GetHandleByObjectIdTransaction(dbo.ObjectId, out hCRel))
                                {
                                    AnpPromptMng.WriteMessage("\nError on getting handle");
                                }
                                else
                                {
                                    SetRelationTAG(cCurSolid.ObjectId, hCRel);
                                }
                                
                                Point3d pt3D = AnpPolylineMng.GetBaryFromPolyline(tempPolyline);
                                double dAre = polyline.Length * dZ;
                                IdPoints.Add((pt3D, CurIndex.ToString())); 
                                
                                // The label shows perimeter times height as S and the height as H.
                                // For example, a 4 by 2 rectangle with height 3 shows S:36.0
                                // H:3.0, drawn 0.1 high and 0.3 units right of the barycenter.
                                AnpPromptMng.DrawTextTr($"S:{dAre:F1} H:{dZ:F1}", 
                                    OFFXY(pt3D, 0.3, 0), .1, CurSolidLayer);
                            }

                        }
                    }
                }
                AnpTransactionMng.StopTransaction();

                // Index blocks are inserted after the transaction is stopped, each at a polygon
                // barycenter with its index as text and a size of 0.25.
                foreach ((Point3d cPoint, string csIndex) in IdPoints)
                {
                    AnpCloudPointsMng.AddSweepBlock(cPoint, csIndex, CurSolidLayer, 0.25);
                }

                btnExport.Enabled = true;


            }
            catch (System.Exception ex)
            {
                AnpTransactionMng.StopTransaction();
                AnpPromptMng.WriteMessage(ex.Message);
            }



          
        }

        /// <summary>
        /// Ensures the polygon layer exists, with color 3, and loads polygons from a fixed file
        /// onto it; if loading fails, a message is printed.
        /// </summary>
        private void btnAuto_Click(object sender, EventArgs e)
        {
            if (!AnpLayerMng.Exist(PolygonLayerName))
            {
                ObjectId PolygonLayId = ObjectId.Null;
                AnpLayerMng.Create(PolygonLayerName, 3, out PolygonLayId);
            }


            if (!AnpCloudPointsMng.LoadClassification("C:\\Sviluppo\\MelbelixSupport\\fadeRelease_v2.16.8\\x64\\polygons.dat",PolygonLayerName))
            {
                AnpPromptMng.WriteMessage("\nFailed to load file");

            }

        }

        /// <summary>
        /// Rows collected by btnExport_Click before writing: the index, the formatted measurements
        /// and the tag.
        /// </summary>
        List<(int, string,string)> CsvEXPData = new List<(int, string, string)>();

        private void btnMatterport_Click(object sender, EventArgs e)
        {
            // Opens the viewer through Program.DoShowMtpView; none of this window's state is
            // passed to it.
            Program.DoShowMtpView();

        }
    }
}
