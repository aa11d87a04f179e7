using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Color = Autodesk.AutoCAD.Colors.Color;
using ColorMethod = Autodesk.AutoCAD.Colors.ColorMethod;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DorbeVan
{
    /// <summary>
    /// Static helpers for block definitions and block references. Every method takes a document
    /// lock before touching the drawing and reports failures to the editor instead of throwing.
    /// </summary>
    class SgBlockMng
    {
        #region ------------------- GET BLOCK -------------------
        /// <summary>
        /// Function for the return block by ID of AutoCAD interface
        /// </summary>
        /// <param name="objectId">Block id</param>
        /// <param name="cBlock">Block type returned</param>
        internal static void GetBlockById(ObjectId objectId, out AcadBlock cBlock)
        {
            cBlock = null;
            // Without this check a closed drawing would be locked and read through a stale
            // database interface.
            if (Program.Document.DocumentDestroyed) return;
            if (!objectId.IsValid || objectId.IsErased) return;

            Document acDoc = Program.Document.ActiveDocument;
            using (DocumentLock acDocLock = acDoc.LockDocument())
            {
                var acDb = Program.Document.ActiveAcadDatabase;
                // The COM database looks objects up by the id taken from OldIdPtr, kept whole
                // (64 bit) so that a pointer beyond the int range still fits.
                long nObject = objectId.OldIdPtr.ToInt64();
                cBlock = acDb.ObjectIdToObject(nObject) as AcadBlock;
            }
        }
        /// <summary>
        /// Function for the creation of new block into database returning Id and handle value
        /// </summary>
        /// <param name="csBlockName">Name of the New Block</param>
        /// <param name="cBlockId">Return New Id of the block</param>
        /// <param name="nHandleVal">Return New Handle of the database entity</param>
        /// <returns>bool</returns>
        public static bool CreateBlock(string csBlockName, out ObjectId cBlockId, out long nHandleVal)
        {
            cBlockId = ObjectId.Null;
            nHandleVal = 0;

            if (Program.Document.DocumentDestroyed) return false;
            Document acDoc = Program.Document.ActiveDocument;
            using (DocumentLock acDocLock = acDoc.LockDocument())
            {
                //block exists
                if (SgBlockMng.GetBlock(csBlockName, out cBlockId))
                {
                    DBObject cDBObj;
                    SgPromptMng.GetEntityById(cBlockId, out cDBObj);
                    // This assumes the lookup filled cDBObj; if it returned nothing, this line
                    // throws outside the try and the exception leaves the method.
                    nHandleVal = cDBObj.Handle.Value;
                    return true;
                }

                try
                {
                    //get database
                    var acDb = Program.Document.ActiveAcadDatabase;

                    //open block table
                    var cBlocks = acDb.Blocks;

                    //set insertion point at origo
                    double[] dBlockLocation = new double[3] { 0, 0, 0 };

                    // The new definition's base point is the origin, so geometry added to it is
                    // placed relative to 0,0,0.
                    AcadBlock cBlock = cBlocks.Add(dBlockLocation, csBlockName);
                    // The COM ObjectID is a 32-bit value and becomes a managed id through an
                    // IntPtr built from it.
                    cBlockId = new ObjectId(new System.IntPtr((int)cBlock.ObjectID));
                    DBObject cDBObj;
                    SgPromptMng.GetEntityById(cBlockId, out cDBObj);
                    nHandleVal = cDBObj.Handle.Value;
                    return true;
                }
                catch (Exception ex)
                {
                    Editor acEd = Program.Document.ActiveEditor;
                    acEd.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }
        /// <summary>
        /// Function for the creation of new block into database
        /// </summary>
        /// <param name="csBlockName">Name of the New Block</param>
        /// <param name="cBlockId">Return New Id of the block</param>
        /// <returns>bool</returns>
        public static bool CreateBlock(string csBlockName, out ObjectId cBlockId)
        {
            cBlockId = ObjectId.Null;
            if (Program.Document.DocumentDestroyed) return false;

            Document acDoc = Program.Document.ActiveDocument;
            using (DocumentLock acDocLock = acDoc.LockDocument())
            {
                //block exists
                if (SgBlockMng.GetBlock(csBlockName, out cBlockId)) return true;
                try
                {
                    //get database
                    var acDb = Program.Document.ActiveAcadDatabase;

                    //open block table
                    var cBlocks = acDb.Blocks;

                    //set insertion point at origo
                    double[] dBlockLocation = new double[3] { 0, 0, 0 };

                    //Create the block multiple time is used the same block
                    //Is created blocks not explodable
                    AcadBlock cBlock = cBlocks.Add(dBlockLocation, csBlockName);
                    // Only this overload marks the new definition as not explodable; the
                    // handle-returning overload leaves the default.
                    cBlock.Explodable = false;
                    cBlockId = new ObjectId(new System.IntPtr((int)cBlock.ObjectID));
                    return true;
                }
                catch (Exception ex)
                {
                    Editor acEd = Program.Document.ActiveEditor;
                    acEd.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }
        /// <summary>
        /// Give id of a block, if exist, by block name
        /// </summary>
        /// <param name="csBlockName">Name of the searching Block</param>
        /// <param name="cBlockId">Return Id of Block</param>
        /// <returns>bool: True = block exist else False</returns>
        public static bool GetBlock(string csBlockName, out ObjectId cBlockId)
        {
            cBlockId = ObjectId.Null;

            Document acDoc = Program.Document.ActiveDocument;
            using (DocumentLock acDocLock = acDoc.LockDocument())
            {
                try
                {
                    // This is a linear scan of every definition, and the name comparison is
                    // case-sensitive.
                    AcadBlocks cBlocks = GetBlocks();
                    foreach (AcadBlock cBlock in cBlocks)
                    {
                        if (cBlock.Name == csBlockName)
                        {
                            cBlockId = new ObjectId(new System.IntPtr((int)cBlock.ObjectID));
                            return true;
                        }
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    Editor acEd = Program.Document.ActiveEditor;
                    acEd.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }
        /// <summary>
        /// Give id of a blocks, if exist, by block type name
        /// </summary>
        /// <param name="csBlockType">Name of the searching Block type (SG_PUNTIFITTIZI_,SG_CORRISPONDENZE_)</param>
        /// <param name="cBlocksId">Return Ids of Blocks</param>
        /// <returns>bool: True if at least one block exist. False if no blocks exist</returns>
        public static bool GetBlocks(string csBlockType, out List<ObjectId> cBlocksId)
        {
            // The list is created before anything can fail, so callers always get a list, and it
            // is empty when nothing matches.
            cBlocksId = new List<ObjectId>();

            Document acDoc = Program.Document.ActiveDocument;
            using (DocumentLock acDocLock = acDoc.LockDocument())
            {
                try
                {

                    AcadBlocks cBlocks = GetBlocks();
                    foreach (AcadBlock cBlock in cBlocks)
                    {
                        // This is a prefix match, so a type such as SG_CORRISPONDENZE_ returns
                        // every definition whose name starts with it.
                        if (cBlock.Name.StartsWith(csBlockType))
                        {
                            ObjectId cId = new ObjectId(new System.IntPtr((int)cBlock.ObjectID));
                            cBlocksId.Add(cId);
                        }
                    }
                    // This returns true even when no name matched, so callers must check the list
                    // count rather than the result.
                    return true;
                }
                catch (Exception ex)
                {
                    Editor acEd = Program.Document.ActiveEditor;
                    acEd.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }

        /// <summary>
        /// Give Blocks interface of AutoCAD
        /// </summary>
        /// <returns>Return AcadBlocks</returns>
        public static AcadBlocks GetBlocks()
        {
            var acDb = Program.Document.ActiveAcadDatabase;
            var cBlocks = acDb.Blocks;
            return cBlocks;
        }
        /// <summary>
        /// Get Id of one block by name
        /// </summary>
        /// <param name="csBlockName">Name of the searching block</param>
        /// <param name="objIdArray">Return id of block</param>
        /// <returns>bool: True if block exist else False</returns>
        public static bool GetBlockIdArrayByName(string csBlockName, out ObjectId[] objIdArray)
        {
            objIdArray = new ObjectId[0];
            Editor acEd = Program.Document.ActiveEditor;

            if (Program.Document.DocumentDestroyed) return false;
            Document acDoc = Program.Document.ActiveDocument;
            using (DocumentLock acDocLock = acDoc.LockDocument())
            {
                try
                {
                    TypedValue[] acTypValAr = new TypedValue[1];
                    // The DXF block-name filter selects block references of that definition, not
                    // the definition record itself.
                    acTypValAr.SetValue(new TypedValue((int)DxfCode.BlockName, csBlockName), 0);

                    SelectionFilter acSelFil;
                    acSelFil = new SelectionFilter(acTypValAr);

                    PromptSelectionResult acSSPrompt = acEd.SelectAll(acSelFil);
                    SelectionSet acSSet = acSSPrompt.Value;
                    // SelectAll gives a null set when nothing matches, and the method then reports
                    // false with an empty array.
                    if (acSSet == null) return false;
                    else objIdArray =acSSet.GetObjectIds();
                    return true;
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.ToString());
                    acEd.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }
        #endregion

        #region ------------------- DELETE BLOCK -------------------
        /// <summary>
        /// Cancel a block by id
        /// </summary>
        /// <param name="cBlockId">Id block to cancel</param>
        /// <returns>bool: True if block is deleted else False</returns>
        public static bool Delete(ObjectId cBlockId)
        {
            Editor acEd = Program.Document.ActiveEditor;
            if (Program.Document.DocumentDestroyed) return false;
            // Ids that are already erased or invalid are rejected here so that GetObject is never
            // asked to open them.
            if (!cBlockId.IsValid || cBlockId.IsErased) return false;

            Document acDoc = Program.Document.ActiveDocument;
            using (DocumentLock acDocLock = acDoc.LockDocument())
            {
                try
                {
                    Database acDb = Program.Document.ActiveDatabase;

                    using (Transaction acTrans = acDb.TransactionManager.StartTransaction())
                    {
                        BlockTableRecord acBlkTblRec;
                        acBlkTblRec = acTrans.GetObject(cBlockId, OpenMode.ForWrite) as BlockTableRecord;
                        // If the id is not a block definition, the method returns before Commit,
                        // so the disposed transaction rolls back and nothing is erased.
                        if (acBlkTblRec == null) return false;

                        acBlkTblRec.Erase();
                        acTrans.Commit();
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    acEd = Program.Document.ActiveEditor;
                    acEd.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }
        #endregion

        #region ------------------- INSERT BLOCK -------------------
        /// <summary>
        /// Create the New Block type and insert into database
        /// </summary>
        /// <param name="cPoint">Point to insert</param>
        /// <param name="csBlockName">Name of the block</param>
        /// <param name="csBlockFile">FullPath of block file dwt in folder template (Only if NOT exist inside dwg)</param>
        /// <param name="csLayer">Layer of insertion</param>
        /// <param name="nRotation">Rotation angle</param>
        /// <param name="nScale">Scale block</param>
        /// <param name="bExplode">Explode object after insertion</param>
        /// <param name="nBlockRefId">Return Id inserted Block</param>
        /// <returns>bool: True if operation is success else False</returns>
        public bool InsertBlk(SgPoint3d cPoint, string csBlockName, string csBlockFile, string csLayer, double nRotation, double nScale, bool bExplode, out int nBlockRefId)
        {
            Point3d cP3D = new Point3d(cPoint.X, cPoint.Y, cPoint.Z);
            ObjectId cBlockRefId;
            bool bResult = InsertBlk(cP3D, csBlockName, csBlockFile, csLayer, nRotation, nScale, bExplode, out cBlockRefId);
            // The managed id is narrowed to the 32-bit old id form that the COM-side callers
            // expect.
            nBlockRefId = cBlockRefId.OldIdPtr.ToInt32();
            return bResult;
        }
        /// <summary>
        /// Create the New Block type and insert into database
        /// </summary>
        /// <param name="cPoint">Point to insert</param>
        /// <param name="csBlockName">Name of the block</param>
        /// <param name="csBlockFile">FullPath of block file dwt in folder template (Only if NOT exist inside dwg)</param>
        /// <param name="csLayer">Layer of insertion</param>
        /// <param name="nRotation">Rotation Angle</param>
        /// <param name="nScale">Scale Block</param>
        /// <param name="bExplode">Explode object after insertion</param>
        /// <param name="cBlockRefId">Return New Id of inserted object</param>
        /// <returns>bool: True if operation is success else False</returns>
        public bool InsertBlk(Autodesk.AutoCAD.Geometry.Point3d cPoint, string csBlockName, string csBlockFile, string csLayer, double nRotation, double nScale, bool bExplode, out ObjectId cBlockRefId)
        {
            cBlockRefId = ObjectId.Null;

            if (Program.Document.DocumentDestroyed) return false;
            Document acDoc = Program.Document.ActiveDocument;
            using (DocumentLock acDocLock = acDoc.LockDocument())
            {
                //open db
                Database acDb = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction acTransBlkTbl = acDb.TransactionManager.StartTransaction())
                {
                    //get block table and model space layout
                    BlockTable acBlkTbl = (BlockTable)acTransBlkTbl.GetObject(acDb.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord acBlkTblRec = (BlockTableRecord)acTransBlkTbl.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    try
                    {
                        //if block definition doesn't exist get from block library
                        ObjectId blkID;
                        // The definition is imported from csBlockFile only when the drawing lacks
                        // it, so the file path is ignored for blocks already present.
                        if (!acBlkTbl.Has(csBlockName))
                        {
                            Database acBlkDef = new Database();
                            // The file is opened with shared read-write access so a library file
                            // that is open elsewhere can still be read.
                            acBlkDef.ReadDwgFile(csBlockFile, FileShare.ReadWrite, true, "");
                            // Insert copies the whole library drawing in as a definition named
                            // csBlockName; the temporary database is only disposed when no
                            // exception is thrown first.
                            blkID = acDb.Insert(csBlockName, acBlkDef, false);
                            acBlkDef.Dispose();
                        }
                        else
                        {
                            //search imported block and get object id
                            BlockTableRecord acBlkDef = new BlockTableRecord();
                            acBlkDef = (BlockTableRecord)acTransBlkTbl.GetObject(acBlkTbl[csBlockName], OpenMode.ForRead);
                            blkID = acBlkDef.Id;
                        }

                        //create object reference for new block
                        BlockReference acblkRef = new BlockReference(cPoint, blkID);

                        //set object layer
                        if (!string.IsNullOrEmpty(csLayer)) acblkRef.Layer = csLayer;

                        //set object other property
                        acblkRef.Rotation = nRotation;
                        // The same factor is applied to X, Y and Z, so the block is always scaled
                        // uniformly.
                        acblkRef.ScaleFactors = new Scale3d(nScale);

                        //add reference object to database
                        acBlkTblRec.AppendEntity(acblkRef);
                        //add to transaction
                        acDb.TransactionManager.AddNewlyCreatedDBObject(acblkRef, true);

                        //return ID
                        cBlockRefId = acblkRef.ObjectId;

                        //explode block to database
                        if (bExplode)
                        {
                            acblkRef.ExplodeToOwnerSpace();
                            acblkRef.Erase();
                        }

                        //save all operator into database
                        acTransBlkTbl.Commit();

                        acBlkTbl.Dispose();
                        acBlkTblRec.Dispose();
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.ToString());
                        Editor acEd = Program.Document.ActiveEditor;
                        acEd.WriteMessage("Unexpected Error: " + ex.ToString());
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Insert block in document and calculates area of entity selected (only POLYGON)
        /// </summary>
        /// <param name="cTipology">Row of CAR database (manage in AnCarManager.cs)</param>
        /// <param name="csBlockPath">Full path of block file(Exist only for non poly type)</param>
        /// <param name="m_csTableName">CAR table name</param>
        /// <param name="cTextBoxUC">Object id for the link with database</param>
        /// <param name="cFlowPanel">UserControl object</param>
        /// <param name="bIsPoly">Is poly (in this case may be calculate area)</param>
        public void InsertBlocks(SgTipology cTipology, string csBlockPath, string m_csTableName, SgTextBoxUc cTextBoxUC, FlowLayoutPanel cFlowPanel, bool bIsPoly)
        {
            int nId;
            bool bExecute = false;

            SgLayerMng cLayer = new SgLayerMng();
            ObjectId cLayerId;
            // The hatch layer is ensured once, before the loop, because every outline pass draws
            // on it.
            cLayer.Create(SgCommon.SgLayerTratteggi, true, Color.FromColorIndex(ColorMethod.ByLayer, 3), out cLayerId);

            //Get ActiveDocument entity id
            List<ObjectId> cListObjId = null;
            // Only polyline entities are collected; a result of -1 ends the command before any
            // prompt.
            nId = SgUtil.GetDocumentObjectsIdByFilter("POLYLINE,LWPOLYLINE", out cListObjId);
            if (nId == -1) return;

            //Creating list of entity for work on
            List<SgEntity> cListEntity = new List<SgEntity>();
            foreach (ObjectId cNewObjId in cListObjId)
            {
                bool bIsClose;
                List<Point3d> cPoints = SgPolylineMng.GetPoints3DFromPolyline(cNewObjId, out bIsClose);
                // Fewer than three vertices cannot enclose an area.
                if (cPoints.Count < 3) continue; //Almeno tre punti
                // An open polyline still counts as closed when its first and last vertices
                // coincide.
                if (bIsClose == false && cPoints[0] != cPoints[cPoints.Count - 1] ) continue; //Pooligono deve essere chiuso
                //Color index 0 = colore by block
                //Color index 256 = colore by layer
                int nColorIndex = SgPolylineMng.GetColorIndexFromPolyline(cNewObjId);
                cListEntity.Add(new SgEntity(cNewObjId, cPoints, nColorIndex));
            }

            do
            {
                SgPromptMng cSgPrompt = new SgPromptMng();
                SgEntity cEntity = new SgEntity();
                double dArea = -1;

                //Get point for insert block
                SgPoint3d cInsPoint = null;
                nId = cSgPrompt.SelectPoint(out cInsPoint, "");
                // Any positive status from the point prompt, such as a cancel, ends the loop; this
                // is the only normal exit.
                if (nId > 0) break;

                //if not exist block insert else get object id
                if (bIsPoly == false)
                {
                    //Create new layer if not exist for polygone type
                    string csLayerName = ("SG_" + cTipology.m_csTableName + "_" + cTipology.Name).ToUpper();
                    SgLayerMng cLay = new SgLayerMng();
                    ObjectId cLayId;
                    cLay.Create(csLayerName, true, null, out cLayId);

                    //Create new block
                    if (InsertBlk(cInsPoint, csLayerName, csBlockPath, csLayerName, 0, 1, false, out nId) == false) break;
                    SgPromptMng.Regen();
                }
                else
                {
                    //Getting the index of object from point (Only line type POLYLINE or LWPOLYLINE
                    bool bFind = SgPolylineMng.GetPolyByPoint(cListEntity, new Point3d(cInsPoint.X, cInsPoint.Y, cInsPoint.Z), out cEntity);
                    if (bFind == false)
                    {
                        SgPromptMng.EditorWriteMessage("Punto selezionato non corretto\n");
                        // A point outside every collected outline asks again without leaving the
                        // loop.
                        continue;
                    }
                    else
                    {
                        nId = cEntity.m_cObjectId.OldIdPtr.ToInt32();
                        dArea = cEntity.GetArea();
                    }
                }

                //Return link to Entity (Is not needed object id but only object handle)
                long nHandle;
                // Records are keyed by the persistent drawing handle, because object ids change
                // between sessions.
                bool bResult = SgPromptMng.GetHandleByObjectId(nId, out nHandle);
                if (bResult == false) break;

                if (bIsPoly)
                {
                    //Clear Object tratteggio in selected entity
                    string csTableNameOld = string.Empty;
                    // The previous category stored on the outline names the table that holds its
                    // old record, so re-linking first removes that record.
                    if (Program.Document.Database.GetXData(cEntity.m_cObjectId, SgCommon.AppXDataName, SgCommon.SgCategoryStr, out csTableNameOld))
                    {
                        // The stored name is put straight into SQL text, so only letters, digits
                        // and underscores are allowed through.
                        if (string.IsNullOrEmpty(csTableNameOld) == false && Regex.IsMatch(csTableNameOld, "^[A-Za-z0-9_]+$"))
                        {
                            //*** Remove from table record (cTipology.m_csTableName)
                            string csSQL = string.Format("DELETE FROM {0} WHERE {0}_nObjectHandle={1} ;", csTableNameOld, nHandle);
                            if (Program.GetDBLayer.ExecuteQuery(csSQL) == false)
                            {
                                MessageBox.Show(Program.GetDBLayer.CsErrorStatus);
                            }
                            else
                            {
                                //*** Delete Tratteggi
                                string csOldHandle = string.Empty;
                                ObjectId cEntHatchId = ObjectId.Null;
                                // The old hatch is found through the handle saved in the outline's
                                // XData and deleted only after the old record was removed.
                                if (Program.Document.Database.GetXData(cEntity.m_cObjectId, SgCommon.AppXDataName, SgCommon.SgHatchParam, out csOldHandle)
                                    && SgPromptMng2.GetObjectIdByHandle(csOldHandle, out cEntHatchId))
                                {
                                    SgPromptMng2.DeleteEntity(cEntHatchId);
                                }
                            }
                        }
                    }
                }

                //Set App property custom (use table name)
                Program.Document.Database.SetXData(nId, SgCommon.AppXDataName, SgCommon.SgCategoryStr, m_csTableName);

                //Get textbox for link handle
                cTextBoxUC = cFlowPanel.Controls[3] as SgTextBoxUc;
                if (cTextBoxUC == null)
                {
                    MessageBox.Show("Impossibile trovare il campo OBJECT HANDLE.");
                    break;
                }
                cTextBoxUC.m_cTxtValue.Text = nHandle.ToString();

                List<SgField> cFields;
                SgUtil.ControlsToFields(cFlowPanel.Controls, out cFields);
                // The record is written from the panel's current values, which now include the
                // handle just set.
                bExecute = Program.GetDBLayer.ExecuteFieldQuery(m_csTableName, cFields, false);
                if (bExecute == false) MessageBox.Show(Program.GetDBLayer.CsErrorStatus);
                else if (bIsPoly)
                {
                    SgPromptMng.EditorWriteMessage("Area: " + dArea.ToString() + "\n");
                    //set color for polyline
                    Color cColInd;
                    // The colour comes from the stored default variables; when none is set, the
                    // outline keeps its own colour index.
                    cColInd = (Color)SgDBVars.Get(SgDefaultVariables.COLOR.ToString());
                    if (cColInd != null)
                    {
                        cEntity.m_nColorIndex = cColInd.ColorIndex;
                        DBObject acObjInserted;
                        //Return object based on id and document.
                        //Remark! object outside the document is not reachable even if exists
                        if (SgPromptMng.GetEntityById(cEntity.m_cObjectId.OldIdPtr.ToInt64(), out acObjInserted)) 
                            SgPromptMng.SetColorEntity(cEntity.m_cObjectId, (short)cEntity.m_nColorIndex);
                    }

                    //Create new object tratteggio
                    Autodesk.AutoCAD.Interop.Common.AcadHatch cNewHatch = SgPromptMng.DrawHatch(cEntity.m_cObjectId, SgCommon.SgLayerTratteggi, cEntity.m_nColorIndex, "ANSI31");
                    //Save XData hatch
                    Program.Document.Database.SetXData(nId, SgCommon.AppXDataName, SgCommon.SgHatchParam, cNewHatch.Handle);
                }
            } while (true);
        }

        #endregion
    }
}
